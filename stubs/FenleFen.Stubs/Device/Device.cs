// Stand-in for the Android device itself: its storage, network, fingerprint sensor, permissions,
// main (UI) thread, open dialogs and what it shows the user outside the app's screens (toasts,
// opened files, browser, map, share sheet). The device runner and the tests drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FenleFen.Stubs
{
	public static class Device
	{
		public static string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "fenlefen-device");
		public static bool IsConnected { get; set; } = true;
		public static bool HasFingerprint { get; set; }
		public static bool GrantPermissions { get; set; } = true;

		/// <summary>Open dialogs; the last one is on top.</summary>
		public static readonly List<DeviceDialog> Dialogs = new List<DeviceDialog>();

		/// <summary>What the device showed outside the app's screens, e.g. "toast: Verstuurd".</summary>
		public static readonly List<string> Events = new List<string>();

		public static void Show(string kind, string text)
		{
			lock (Events)
				Events.Add(kind + ": " + text);
		}

		public static DeviceDialog Open(DeviceDialog dialog)
		{
			lock (Dialogs)
				Dialogs.Add(dialog);
			return dialog;
		}

		public static DeviceDialog TopDialog
		{
			get { lock (Dialogs) return Dialogs.Count > 0 ? Dialogs[Dialogs.Count - 1] : null; }
		}

		/// <summary>Requests in flight on the device's network; the runner waits for them.</summary>
		static int pending;
		public static int Pending => Volatile.Read(ref pending);
		public static void BeginWork() => Interlocked.Increment(ref pending);
		public static long LastWorkEnded { get; private set; }

		public static void EndWork()
		{
			LastWorkEnded = Environment.TickCount64;
			Interlocked.Decrement(ref pending);
		}

		public static readonly MainLoop MainThread = new MainLoop();

		public static void Reset()
		{
			lock (Dialogs) Dialogs.Clear();
			lock (Events) Events.Clear();
			IsConnected = true;
			GrantPermissions = true;
		}
	}

	/// <summary>
	/// A dialog on the device's screen: Kind is alert, confirm, prompt, date, fingerprint, loading or picker.
	/// Answer closes it.
	/// </summary>
	public class DeviceDialog
	{
		readonly TaskCompletionSource<DeviceDialog> closed = new TaskCompletionSource<DeviceDialog>(TaskCreationOptions.RunContinuationsAsynchronously);

		public string Kind { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public string Placeholder { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }

		/// <summary>After Answer: whether OK was chosen, and the text given (prompt, date, picked file).</summary>
		public bool Ok { get; private set; }
		public string Text { get; set; }

		public Task<DeviceDialog> Closed => closed.Task;

		public void Answer(bool ok, string text = null)
		{
			lock (Device.Dialogs)
				Device.Dialogs.Remove(this);
			Ok = ok;
			if (text != null)
				Text = text;
			closed.TrySetResult(this);
		}

		public override string ToString()
		{
			return $"[{Kind}] {Title} {Message}".Trim() + (OkText != null ? $" ({OkText}" + (CancelText != null ? "/" + CancelText : "") + ")" : "");
		}
	}

	/// <summary>
	/// The device's main thread: work posted to it runs when the runner pumps it, on the runner's thread.
	/// </summary>
	public class MainLoop : SynchronizationContext
	{
		readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
		public Thread Thread { get; private set; }

		/// <summary>How long after the last request the app counts as busy.</summary>
		public static int SettleAfterWork { get; set; } = 1000;

		public bool IsMainThread => Thread == System.Threading.Thread.CurrentThread;

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (queue)
				queue.Enqueue((d, state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (IsMainThread)
				d(state);
			else
			{
				var done = new ManualResetEventSlim();
				Post(s => { try { d(s); } finally { done.Set(); } }, state);
				done.Wait();
			}
		}

		public void Post(Action action) => Post(_ => action(), null);

		/// <summary>
		/// Makes the calling thread the main thread. The pool gets threads enough for the app's background
		/// work at once (the runtime adds threads only every half second or so, longer than a quiet spell).
		/// </summary>
		public void Attach()
		{
			ThreadPool.SetMinThreads(16, 16);
			Thread = System.Threading.Thread.CurrentThread;
			SetSynchronizationContext(this);
		}

		/// <summary>
		/// Runs queued work until nothing is queued (here or on the thread pool) or in flight for a quiet
		/// spell, longer than the app's own short waits (e.g. the menu's 250 ms).
		/// </summary>
		public void RunUntilIdle(int quietMilliseconds = 400, int timeoutMilliseconds = 20000)
		{
			var start = Environment.TickCount64;
			var quietSince = Environment.TickCount64;
			while (Environment.TickCount64 - start < timeoutMilliseconds)
			{
				(SendOrPostCallback, object)? item = null;
				lock (queue)
					if (queue.Count > 0)
						item = queue.Dequeue();
				if (item.HasValue)
				{
					item.Value.Item1(item.Value.Item2);
					quietSince = Environment.TickCount64;
					continue;
				}
				// A request in flight keeps the app busy, and so for a while does what follows it on the thread pool.
				if (Device.Pending > 0 || ThreadPool.PendingWorkItemCount > 0)
					quietSince = Environment.TickCount64;
				else if (Environment.TickCount64 - quietSince >= quietMilliseconds && Environment.TickCount64 - Device.LastWorkEnded >= SettleAfterWork)
					return;
				System.Threading.Thread.Sleep(5);
			}
		}
	}
}
