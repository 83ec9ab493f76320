// Stand-in for Android.Widget: text fields, buttons, check boxes, images, layouts, lists with adapters, progress and seek bars.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using FenleFen.Stubs;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";

		public TextView(Context context)
			: base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		/// <summary>Setting a different text raises TextChanged and AfterTextChanged.</summary>
		public virtual string Text
		{
			get => text;
			set
			{
				var old = text;
				var now = value ?? "";
				// Setting the text it already has raises no events here, whereas Android's setText
				// notifies its text watchers on every call, even with the same text.
				if (now == old)
					return;
				text = now;
				TextChanged?.Invoke(this, new TextChangedEventArgs(now, 0, old.Length, now.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(now)));
			}
		}

		public string Hint { get; set; }
		public Color? TextColor { get; private set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}

		/// <summary>The keyboard's action key was pressed (Go, Done, ...); unhandled Done closes the keyboard.</summary>
		public virtual void OnEditorAction(ImeAction actionCode)
		{
			var args = new EditorActionEventArgs(false, actionCode);
			EditorAction?.Invoke(this, args);
			// Only an unhandled Done does anything here, and it closes the keyboard; Android's
			// TextView also moves focus to the next or previous field on Next and Previous, which
			// this stub does not do.
			if (!args.Handled && actionCode == ImeAction.Done && InputMethodManager.ShownFor == WindowToken)
				InputMethodManager.ShownFor = null;
		}

		/// <summary>Whether the layout made it a password field (its text is not shown).</summary>
		internal bool IsPassword => Attributes.TryGetValue("android:inputType", out var type) && type.Contains("Password");

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			if (Attributes.TryGetValue("android:text", out var value))
				Text = AppResources.Text(value);
			if (Attributes.TryGetValue("android:hint", out var hint))
				Hint = AppResources.Text(hint);
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId)
			{
				Handled = handled;
				ActionId = actionId;
			}

			public ImeAction ActionId { get; }
			public bool Handled { get; set; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Focusable = true;
		}
	}

	public class Button : TextView
	{
		public Button(Context context)
			: base(context)
		{
		}

		public Button(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context)
			: base(context)
		{
		}

		public CompoundButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		/// <summary>Setting a different state raises CheckedChange.</summary>
		public virtual bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		/// <summary>A tap toggles the state, then runs the click handlers.</summary>
		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			// This always returns true, whereas Android's CompoundButton returns whether a click
			// listener ran.
			return true;
		}

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			if (Attributes.TryGetValue("android:checked", out var value))
				Checked = value == "true";
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context)
			: base(context)
		{
		}

		public CheckBox(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	/// <summary>A radio button: a tap checks it (never unchecks it); its RadioGroup unchecks the others.</summary>
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public override void Toggle()
		{
			if (Checked)
				return;
			if (Parent is RadioGroup group)
				group.Check(Id);
			else
				Checked = true;
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		/// <summary>What the image shows, readable: a file path, a URI or "@drawable/name"; null when empty.</summary>
		public string ImageDescription { get; private set; }

		public Drawable Drawable { get; private set; }

		public void SetImageURI(Android.Net.Uri uri)
		{
			// The image is not loaded, so Drawable stays null, whereas Android decodes the URI
			// into a drawable that the view then shows.
			Drawable = null;
			ImageDescription = uri?.ToString();
		}

		public void SetImageDrawable(Drawable drawable)
		{
			Drawable = drawable;
			ImageDescription = drawable?.ToString();
		}

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			if (Attributes.TryGetValue("android:src", out var src) || Attributes.TryGetValue("app:srcCompat", out src))
				SetImageDrawable(new ResourceDrawable(src));
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context)
			: base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context)
			: base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context)
			: base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public int CheckedRadioButtonId { get; private set; } = -1;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>Checks the radio button with this id and unchecks the others.</summary>
		public void Check(int id)
		{
			for (int i = 0; i < ChildCount; i++)
				if (GetChildAt(i) is RadioButton button)
					button.Checked = button.Id == id;
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId)
			{
				CheckedId = checkedId;
			}

			public int CheckedId { get; }
		}
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public int Max { get; set; } = 100;

		public virtual int Progress
		{
			get => progress;
			set
			{
				var now = Math.Max(0, Math.Min(Max, value));
				if (now == progress)
					return;
				progress = now;
				OnProgressChanged();
			}
		}

		internal virtual void OnProgressChanged()
		{
		}
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressChanged()
		{
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, false));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public class RatingBar : ProgressBar
	{
		float rating;

		public RatingBar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public int NumStars { get; set; } = 5;

		public float Rating
		{
			get => rating;
			set
			{
				// The rating is only clamped to 0 through NumStars and is kept apart from
				// Progress; Android's RatingBar rounds the rating to its step size and stores it
				// as the bar's progress.
				var now = Math.Max(0, Math.Min(NumStars, value));
				if (now == rating)
					return;
				rating = now;
				RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(this, now, false));
			}
		}

		public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

		public class RatingBarChangeEventArgs : EventArgs
		{
			public RatingBarChangeEventArgs(RatingBar ratingBar, float rating, bool fromUser)
			{
				RatingBar = ratingBar;
				Rating = rating;
				FromUser = fromUser;
			}

			public RatingBar RatingBar { get; }
			public float Rating { get; }
			public bool FromUser { get; }
		}
	}

	public interface IAdapter : Android.Runtime.IJavaObject
	{
		int Count { get; }
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter
	{
	}

	/// <summary>Base of list adapters; a list asks it for its rows each time it shows them.</summary>
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public enum ChoiceMode
	{
		None = 0,
		Single = 1,
		Multiple = 2
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		internal abstract IAdapter RawAdapter { get; }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		/// <summary>A tap on a row: runs the ItemClick handlers; true when there were any.</summary>
		public virtual bool PerformItemClick(View view, int position, long id)
		{
			var handler = ItemClick;
			if (handler == null)
				return false;
			handler(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		public bool PerformItemClick(int position)
		{
			var adapter = CheckPosition(position);
			return PerformItemClick(adapter.GetView(position, null, this), position, adapter.GetItemId(position));
		}

		/// <summary>A long press on a row: runs the ItemLongClick handlers; true when one handled it.</summary>
		public bool PerformItemLongClick(int position)
		{
			var adapter = CheckPosition(position);
			var handler = ItemLongClick;
			if (handler == null)
				return false;
			var args = new ItemLongClickEventArgs(true, this, adapter.GetView(position, null, this), position, adapter.GetItemId(position));
			handler(this, args);
			return args.Handled;
		}

		IAdapter CheckPosition(int position)
		{
			var adapter = RawAdapter;
			if (adapter == null || position < 0 || position >= adapter.Count)
				throw new ArgumentOutOfRangeException(nameof(position), $"The list has {adapter?.Count ?? 0} items, there is no item {position}");
			return adapter;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
			{
				Handled = handled;
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		readonly HashSet<int> checkedPositions = new HashSet<int>();

		protected AbsListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public ChoiceMode ChoiceMode { get; set; }

		public bool IsItemChecked(int position) => checkedPositions.Contains(position);

		public void SetItemChecked(int position, bool value)
		{
			if (ChoiceMode == ChoiceMode.None)
				return;
			if (value && ChoiceMode == ChoiceMode.Single)
				checkedPositions.Clear();
			if (value)
				checkedPositions.Add(position);
			else
				checkedPositions.Remove(position);
		}

		/// <summary>With a choice mode, a tap checks the row (single) or toggles it (multiple) before the handlers run.</summary>
		public override bool PerformItemClick(View view, int position, long id)
		{
			if (ChoiceMode == ChoiceMode.Single)
				SetItemChecked(position, true);
			else if (ChoiceMode != ChoiceMode.None)
				SetItemChecked(position, !IsItemChecked(position));
			return base.PerformItemClick(view, position, id);
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public virtual IListAdapter Adapter { get; set; }

		internal override IAdapter RawAdapter => Adapter;

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			// Any other value, such as multipleChoiceModal, gives None here, though Android
			// supports a modal multiple-choice mode.
			if (Attributes.TryGetValue("android:choiceMode", out var mode))
				ChoiceMode = mode == "singleChoice" ? ChoiceMode.Single : mode == "multipleChoice" ? ChoiceMode.Multiple : ChoiceMode.None;
		}
	}
}
