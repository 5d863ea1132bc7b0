// Stand-in for Mono.Android's Android.Views (View, ViewGroup, Window, the layout inflater reading the
// app's Resources/*.xml), Android.Views.Animations/InputMethods, Android.Util, Android.Widget (the
// widgets layouts name, adapters, Toast) and the support libraries' namespaces (V4 Content/App/View,
// V7 App/Widget): only what the LorraVik Droid app calls, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using AndroidStandIn;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
	public enum WindowFeatures { NoTitle = 1 }
	[Flags] public enum WindowManagerFlags { Fullscreen = 0x400, DrawsSystemBarBackgrounds = int.MinValue }
	[Flags] public enum SoftInput { StateHidden = 2, AdjustResize = 0x10, AdjustPan = 0x20 }

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEvent(MotionEventActions action) { Action = action; }
		public MotionEventActions Action { get; }
	}

	public class Window
	{
		public WindowManagerFlags Flags { get; private set; }
		public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
		/// <summary>
		/// The drawable is dropped here, whereas Android makes it the window's background.
		/// </summary>
		public void SetBackgroundDrawable(Drawable drawable) { }
	}

	public class View : Java.Lang.Object
	{
		static readonly IBinder sWindowToken = new Android.OS.Binder();

		// attrs (from a layout) give the id, visibility, background and MvxBind text.
		public View(Context context, IAttributeSet attrs = null)
		{
			Context = context;
			Attributes = attrs;
			IdName = attrs.Value("id")?.Split('/').Last();
			if (IdName != null) Id = LayoutInflater.GetId(IdName);
			var visibility = attrs.Value("visibility");
			Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (attrs.Value("background") != null) Background = new Drawable();
		}

		public Context Context { get; }
		public IAttributeSet Attributes { get; }
		public int Id { get; set; }
		// The name in the layout's android:id (e.g. btn_back).
		public string IdName { get; set; }
		// The layout's MvxBind text as written (bindings are not evaluated).
		public string BindingText => Attributes.Value("MvxBind");
		public ViewStates Visibility { get; set; }
		public float Alpha { get; set; } = 1f;
		public object Tag { get; set; }
		public ViewGroup Parent { get; internal set; }
		public Drawable Background { get; set; }
		/// <summary>
		/// Every view returns the same token here, even one that is not attached, whereas Android
		/// returns null for a view that is not in a window.
		/// </summary>
		public IBinder WindowToken => sWindowToken;

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;

		public bool HasOnClickListeners => Click != null;

		public bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public bool PerformTouch(MotionEventActions action)
		{
			var args = new TouchEventArgs(new MotionEvent(action));
			Touch?.Invoke(this, args);
			return Touch != null && args.Handled;
		}

		public virtual View FindViewById(int id) => Id == id ? this : null;
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public void Invalidate() { }
		public void StartAnimation(Animation animation) => animation.Start(this);

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(MotionEvent e) { Event = e; }
			public bool Handled { get; set; } = true;
			public MotionEvent Event { get; }
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> mChildren = new List<View>();

		public ViewGroup(Context context, IAttributeSet attrs = null) : base(context, attrs) { }

		public int ChildCount => mChildren.Count;
		public View GetChildAt(int index) => index >= 0 && index < mChildren.Count ? mChildren[index] : null;

		/// <summary>
		/// A child that already has a parent is moved here without complaint, whereas Android's
		/// addView throws IllegalStateException for it.
		/// </summary>
		public void AddView(View child)
		{
			child.Parent?.mChildren.Remove(child);
			mChildren.Add(child);
			child.Parent = this;
		}

		public void RemoveAllViews()
		{
			foreach (var child in mChildren) child.Parent = null;
			mChildren.Clear();
		}

		public override View FindViewById(int id) => Id == id ? this : mChildren.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
	}

	// Builds views from the app's resource files. Register takes the app's Resource class (nested
	// Layout, Animation, Id classes of int ids) and its Resources folder. An element becomes the
	// widget class of its name (a dotted name: that class in any loaded assembly, else its last
	// part), an unknown one a ViewGroup (with children) or a View; include elements are followed.
	public class LayoutInflater
	{
		static readonly Dictionary<string, string> sFolders = new Dictionary<string, string> { { "Layout", "layout" }, { "Animation", "anim" } };
		static readonly Dictionary<int, string> sFiles = new Dictionary<int, string>();
		static readonly Dictionary<string, int> sIds = new Dictionary<string, int>();
		static readonly Dictionary<string, Type> sWidgets = typeof(View).Assembly.GetTypes()
			.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).ToDictionary(t => t.Name);
		static int sNextId = 0x7f0f0000;

		readonly Context mContext;

		LayoutInflater(Context context) { mContext = context; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public static void Register(Type resourceClass, string resourcesDirectory)
		{
			lock (sIds)
			{
				sFiles.Clear();
				sIds.Clear();
				foreach (var nested in resourceClass.GetNestedTypes())
					foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					{
						if (sFolders.TryGetValue(nested.Name, out var folder)) sFiles[(int)field.GetValue(null)] = Path.Combine(resourcesDirectory, folder, field.Name + ".xml");
						else if (nested.Name == "Id") sIds[field.Name] = (int)field.GetValue(null);
					}
			}
		}

		internal static int GetId(string name)
		{
			lock (sIds) return sIds.TryGetValue(name, out var id) ? id : sIds[name] = sNextId++;
		}

		internal static XElement Load(int resource)
			=> sFiles.TryGetValue(resource, out var path) ? XDocument.Load(path).Root : throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Create(Load(resource));
			// With attachToRoot true and a null root, AddView throws here, whereas Android's
			// inflater ignores attachToRoot and returns the new view.
			if (!attachToRoot) return view;
			root.AddView(view);
			return root;
		}

		View Create(XElement element)
		{
			var attrs = new AttributeSet(element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
			if (element.Name.LocalName == "include")
				return Create(Load(sFiles.First(f => f.Value.EndsWith(Path.Combine("layout", attrs.Value("layout").Split('/').Last() + ".xml"))).Key));
			var name = element.Name.LocalName;
			var type = name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null) : null;
			if (type == null && !sWidgets.TryGetValue(name.Split('.').Last(), out type)) type = element.HasElements ? typeof(ViewGroup) : typeof(View);
			var view = (View)Activator.CreateInstance(type, mContext, attrs);
			foreach (var child in element.Elements()) (view as ViewGroup)?.AddView(Create(child));
			return view;
		}
	}
}

namespace Android.Views.Animations
{
	// Ends after its duration, on the main thread; FillAfter keeps its end state.
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public bool FillAfter { get; set; }
		public int ResourceId { get; internal set; }
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		internal void Start(View view) => AndroidDevice.PostDelayed(() =>
		{
			if (FillAfter) Apply(view);
			AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
		}, Duration);

		protected virtual void Apply(View view) { }

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}
	}

	public class AlphaAnimation : Animation
	{
		readonly float mTo;
		public AlphaAnimation(float fromAlpha, float toAlpha) { mTo = toAlpha; }
		/// <summary>
		/// FillAfter sets the view's Alpha property here, whereas Android's AlphaAnimation only
		/// changes how the view is drawn and leaves View.Alpha as it was.
		/// </summary>
		protected override void Apply(View view) => view.Alpha = mTo;
	}

	public static class AnimationUtils
	{
		// Reads the anim file's duration (its root's, else its first child's).
		public static Animation LoadAnimation(Context context, int id)
		{
			var root = LayoutInflater.Load(id);
			var duration = root.DescendantsAndSelf().Select(e => e.Attributes().FirstOrDefault(a => a.Name.LocalName == "duration")?.Value).FirstOrDefault(d => d != null);
			// Only the duration is read here, and the result is always a plain Animation, so
			// fillAfter and the alpha values are lost; Android builds the typed animation the file
			// describes.
			return new Animation { ResourceId = id, Duration = long.TryParse(duration, out var ms) ? ms : 0 };
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
	}
}

namespace Android.Util
{
	public interface IAttributeSet { string GetAttributeValue(string namespaceUri, string name); }

	class AttributeSet : IAttributeSet
	{
		readonly Dictionary<string, string> mValues;
		public AttributeSet(Dictionary<string, string> values) { mValues = values; }
		public string GetAttributeValue(string namespaceUri, string name) => mValues.TryGetValue(name, out var v) ? v : null;
	}

	static class AttributeSetExtensions
	{
		internal static string Value(this IAttributeSet attrs, string name) => attrs?.GetAttributeValue(null, name);
	}

	/// <summary>
	/// The density is fixed at 2 here, whereas Android reports the real screen's density.
	/// </summary>
	public class DisplayMetrics { public float Density { get; } = 2f; }

	public enum ComplexUnitType { Px = 0, Dip = 1 }

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Dip ? value * metrics.Density : value;
	}

	public static class Log
	{
		/// <summary>
		/// Returns 0 here, whereas Android's Log methods return the number of bytes written.
		/// </summary>
		static int Write(string line) { AndroidDevice.WriteLog(line); return 0; }
		public static int Debug(string tag, string msg) => Write("D/" + tag + ": " + msg);
		public static int Info(string tag, string msg) => Write("I/" + tag + ": " + msg);
		public static int Warn(string tag, string msg) => Write("W/" + tag + ": " + msg);
		public static int Error(string tag, string msg) => Write("E/" + tag + ": " + msg);
		public static int Error(string tag, string msg, Java.Lang.Throwable tr) => Write("E/" + tag + ": " + msg + "\n" + tr);
	}
}

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		string mText;
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { mText = text };
		public void Show() => AndroidDevice.Report("toast: " + mText);
	}

	public class TextView : View
	{
		public TextView(Context context, IAttributeSet attrs = null) : base(context, attrs)
		{
			Text = attrs.Value("text");
			Hint = attrs.Value("hint");
			FontPath = attrs.Value("fontPath") ?? global::Calligraphy.CalligraphyConfig.Get()?.FontPath;
		}

		public string Text { get; set; }
		public string Hint { get; set; }
		public Color TextColor { get; private set; }
		public string FontPath { get; set; }
		public void SetTextColor(Color color) => TextColor = color;
		/// <summary>
		/// A null typeface keeps the previous font here, whereas Android's setTypeface(null) goes
		/// back to the default typeface.
		/// </summary>
		public void SetTypeface(Typeface tf) => FontPath = tf?.Path ?? FontPath;
	}

	public class Button : TextView { public Button(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class EditText : TextView { public EditText(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs = null) : base(context, attrs)
		{
			if (attrs.Value("src") != null) Drawable = new Drawable();
		}

		public Drawable Drawable { get; private set; }
		public int ImageResource { get; private set; }
		// The image the loader fetches for this view; an older fetch does not overwrite it.
		internal string LoadingUri;

		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageResource = 0; }
		public void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));
		public void SetImageResource(int resId) { SetImageDrawable(new Drawable()); ImageResource = resId; }
	}

	public class ImageButton : ImageView { public ImageButton(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class LinearLayout : ViewGroup { public LinearLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class RelativeLayout : ViewGroup { public RelativeLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class FrameLayout : ViewGroup { public FrameLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class ScrollView : FrameLayout { public ScrollView(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class ListView : AbsListView { public ListView(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }

	// Holds no items (bindings are not evaluated): only the first visible position, which a scroll moves.
	public class AbsListView : ViewGroup
	{
		public AbsListView(Context context, IAttributeSet attrs = null) : base(context, attrs) { }

		public int FirstVisiblePosition { get; private set; }
		public event EventHandler<ScrollEventArgs> Scroll;

		// Scrolls this item to the top of the list and tells the Scroll listeners, as a scroll does.
		public void SetSelection(int position)
		{
			if (position < 0) return;
			FirstVisiblePosition = position;
			Scroll?.Invoke(this, new ScrollEventArgs(position));
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(int firstVisibleItem) { FirstVisibleItem = firstVisibleItem; }
			public int FirstVisibleItem { get; }
		}
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		protected BaseAdapter() { }
		protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) { }

		internal event Action Changed;
		public abstract int Count { get; }
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() => Changed?.Invoke();
	}

	public class ArrayAdapter : BaseAdapter
	{
		readonly List<object> mItems = new List<object>();

		public ArrayAdapter(Context context, int resource, IEnumerable<object> objects = null)
		{
			Context = context;
			if (objects != null) mItems.AddRange(objects);
		}

		protected ArrayAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Context Context { get; }
		public override int Count => mItems.Count;
		public virtual object GetItem(int position) => mItems[position];
		public void Add(object item) { mItems.Add(item); NotifyDataSetChanged(); }
		public void Clear() { mItems.Clear(); NotifyDataSetChanged(); }
		/// <summary>
		/// The resource layout is ignored, and a recycled convertView is returned with its old
		/// text, whereas Android's ArrayAdapter inflates that layout and sets the item's text on
		/// every call.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) => convertView ?? new TextView(Context) { Text = GetItem(position)?.ToString() };
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.App.Activity { }
}

namespace Android.Support.V7.Widget
{
	public class CardView : Android.Widget.FrameLayout { public CardView(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
}

namespace Android.Support.V4.View
{
	public static class ViewCompat { public static void SetElevation(Views.View view, float elevation) { } }
}

namespace Android.Support.V4.Content
{
	public static class FileProvider
	{
		/// <summary>
		/// Returns a file Uri and ignores authority, whereas the support library's FileProvider
		/// returns a content Uri under that authority.
		/// </summary>
		public static Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Net.Uri.FromFile(file);
	}
}

namespace Android.Support.V4.App
{
	public static class NotificationCompat
	{
		public class Builder
		{
			readonly Android.App.Notification mNotification = new Android.App.Notification();

			public Builder(Context context) { }

			public Builder SetContentTitle(string title) { mNotification.Title = title; return this; }
			public Builder SetContentText(string text) { mNotification.Text = text; return this; }
			/// <summary>
			/// The icon and the auto-cancel setting are dropped here, whereas Android's builder
			/// stores them in the notification.
			/// </summary>
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetAutoCancel(bool autoCancel) => this;
			public Android.App.Notification Build() => mNotification;
		}
	}
}
