// Stand-in for Acr.UserDialogs: each dialog is a DeviceDialog on the device, and its task completes
// when the dialog is answered; toasts and the loading indicator are shown through Device.Show.
// UserDialogs.Init(Func<Activity>) is in the Android part (partial class).
using System;
using System.Globalization;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using FenleFen.Stubs;

namespace Acr.UserDialogs
{
	public interface IUserDialogs
	{
		Task AlertAsync(string message, string title = null, string okText = null);
		Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
		Task<PromptResult> PromptAsync(PromptConfig config);
		Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null);
		IDisposable Toast(string title, TimeSpan? dismissTimer = null);
		void ShowLoading(string title = null);
		void HideLoading();
	}

	public enum InputType
	{
		Default
	}

	public class PromptConfig
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string Placeholder { get; set; }
		public string OkText { get; set; } = "Ok";
		public string CancelText { get; set; } = "Cancel";
		public bool IsCancellable { get; set; }
		public InputType InputType { get; set; }
	}

	public class PromptResult
	{
		public PromptResult(bool ok, string text)
		{
			Ok = ok;
			Text = text;
		}

		public bool Ok { get; }
		public string Text { get; }
	}

	public class DatePromptResult
	{
		public DatePromptResult(bool ok, DateTime selectedDate)
		{
			Ok = ok;
			SelectedDate = selectedDate;
		}

		public bool Ok { get; }
		public DateTime SelectedDate { get; }
	}

	public static partial class UserDialogs
	{
		public static IUserDialogs Instance { get; set; } = new DeviceUserDialogs();
	}

	class DeviceUserDialogs : IUserDialogs
	{
		static async Task<DeviceDialog> Show(DeviceDialog dialog)
		{
			return await Device.Open(dialog).Closed.ConfigureAwait(false);
		}

		public Task AlertAsync(string message, string title = null, string okText = null)
		{
			return Show(new DeviceDialog { Kind = "alert", Title = title, Message = message, OkText = okText ?? "Ok" });
		}

		public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
		{
			var dialog = await Show(new DeviceDialog { Kind = "confirm", Title = title, Message = message, OkText = okText ?? "Ok", CancelText = cancelText ?? "Cancel" });
			return dialog.Ok;
		}

		public async Task<PromptResult> PromptAsync(PromptConfig config)
		{
			var dialog = await Show(new DeviceDialog
			{
				Kind = "prompt",
				Title = config.Title,
				Message = config.Message,
				Placeholder = config.Placeholder,
				OkText = config.OkText,
				CancelText = config.IsCancellable ? config.CancelText : null
			});
			return new PromptResult(dialog.Ok, dialog.Text ?? "");
		}

		/// <summary>The dialog's text starts as the preselected date (today by default, yyyy-MM-dd); the answer's text is the chosen date.</summary>
		public async Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null)
		{
			var date = selectedDate ?? DateTime.Today;
			var dialog = await Show(new DeviceDialog { Kind = "date", Title = title, Text = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), OkText = "Ok", CancelText = "Cancel" });
			var ok = dialog.Ok && DateTime.TryParse(dialog.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
			return new DatePromptResult(ok, date);
		}

		public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
		{
			Device.Show("toast", title);
			// dismissTimer is ignored, and disposing the returned value does not take the toast
			// down, unlike Acr.UserDialogs.
			return Disposable.Empty;
		}

		public void ShowLoading(string title = null)
		{
			Device.Show("loading", title);
		}

		/// <summary>
		/// Does nothing in this stub, so the indicator from ShowLoading stays, unlike
		/// Acr.UserDialogs, which hides it.
		/// </summary>
		public void HideLoading()
		{
		}
	}
}
