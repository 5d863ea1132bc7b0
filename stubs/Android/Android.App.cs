// Stand-in for Mono.Android's Android.App: Application, Activity with its lifecycle (run by
// AndroidStandIn.AndroidDevice), dialogs, notifications and the manifest attributes. Only what the
// LorraVik Droid app calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label, Theme;
		public bool MainLauncher, NoHistory;
		public ScreenOrientation ScreenOrientation;
		public LaunchMode LaunchMode;
		public SoftInput WindowSoftInputMode;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute { public string Label, Theme; }

	public class Application : Context
	{
		internal readonly List<IActivityLifecycleCallbacks> mCallbacks = new List<IActivityLifecycleCallbacks>();

		public Application() { }
		public Application(IntPtr handle, JniHandleOwnership transfer) { }

		public static Context Context { get; internal set; }
		public virtual void OnCreate() { }
		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => mCallbacks.Add(callback);
		// Nothing calls them back: this phone never changes configuration or runs low on memory.
		public void RegisterComponentCallbacks(IComponentCallbacks callback) { }

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivityDestroyed(Activity activity);
		}
	}

	public class Activity : Context
	{
		internal const int Destroyed = -1, Created = 1, Started = 2, Resumed = 3;
		int mState;
		bool mStopped;

		public Intent Intent { get; set; }
		public Window Window { get; } = new Window();
		public View ContentView { get; private set; }
		/// <summary>
		/// This is never set, so it is always null in this stub, unlike Android, which returns the
		/// view that holds focus.
		/// </summary>
		public View CurrentFocus { get; }
		public bool IsFinishing { get; internal set; }
		public bool IsDestroyed => mState < 0;
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
		public View FindViewById(int id) => ContentView?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		/// <summary>
		/// This does nothing in this stub; Android plays the given enter and exit animations on the
		/// next activity switch.
		/// </summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }
		public void StartActivityForResult(Intent intent, int requestCode) => AndroidDevice.StartActivity(this, intent, requestCode);
		public virtual void OnBackPressed() => Finish();

		public void RunOnUiThread(Action action)
		{
			if (AndroidDevice.IsMainThread) action();
			else AndroidDevice.Post(action);
		}

		public virtual void Finish()
		{
			if (!IsFinishing) AndroidDevice.Post(() => AndroidDevice.Finish(this));
			IsFinishing = true;
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnStart() { }
		protected internal virtual void OnRestart() { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnPause() { }
		protected internal virtual void OnStop() { }
		protected internal virtual void OnDestroy() { }
		protected internal virtual void OnNewIntent(Intent intent) { }
		protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		// Steps through the lifecycle to target (Created is stopped, Started is paused).
		internal void MoveTo(int target)
		{
			var callbacks = (Application.Context as Application)?.mCallbacks.ToArray() ?? new Application.IActivityLifecycleCallbacks[0];
			while (mState != target && mState >= 0)
			{
				var up = mState < target;
				switch (up ? ++mState : mState--)
				{
					// OnCreate always gets a null bundle in this stub, while Android passes the
					// saved state when it recreates an activity.
					case Created when up: OnCreate(null); foreach (var c in callbacks) c.OnActivityCreated(this, null); break;
					case Started when up: if (mStopped) OnRestart(); OnStart(); foreach (var c in callbacks) c.OnActivityStarted(this); break;
					case Resumed when up: OnResume(); foreach (var c in callbacks) c.OnActivityResumed(this); break;
					case Resumed: OnPause(); foreach (var c in callbacks) c.OnActivityPaused(this); break;
					case Started: OnStop(); mStopped = true; foreach (var c in callbacks) c.OnActivityStopped(this); break;
					default: mState = Destroyed; OnDestroy(); foreach (var c in callbacks) c.OnActivityDestroyed(this); break;
				}
			}
		}
	}

	// AndroidDevice keeps the shown dialogs so their buttons can be pressed.
	public class Dialog : Java.Lang.Object
	{
		bool mCreated;

		public Dialog(Context context) { Context = context; }

		public Context Context { get; }
		public Window Window { get; } = new Window();
		public View ContentView { get; private set; }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;
		public string Title { get; private set; }
		public event EventHandler DismissEvent;
		/// <summary>
		/// This returns true and changes nothing in this stub; on Android, NoTitle removes the
		/// dialog's title bar.
		/// </summary>
		public bool RequestWindowFeature(int featureId) => true;
		public void SetTitle(string title) => Title = title;
		public void SetCancelable(bool flag) => Cancelable = flag;
		public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
		public void SetContentView(View view) => ContentView = view;
		public T FindViewById<T>(int id) where T : View => (T)ContentView?.FindViewById(id);
		protected virtual void OnCreate(Bundle savedInstanceState) { }
		public void Cancel() => Dismiss();

		public void Show()
		{
			if (!mCreated) OnCreate(null);
			mCreated = true;
			if (!IsShowing) AndroidDevice.DialogShown(this);
			IsShowing = true;
		}

		public void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			AndroidDevice.DialogDismissed(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		// "dialog: " with the title and the texts shown, buttons in brackets.
		internal virtual string Describe()
		{
			var views = AndroidDevice.Walk(ContentView).OfType<TextView>().Where(v => !string.IsNullOrEmpty(v.Text)).ToLookup(v => v.HasOnClickListeners, v => v.Text);
			return Line("dialog: ", new[] { Title }.Concat(views[false]), views[true]);
		}

		internal static string Line(string kind, IEnumerable<string> texts, IEnumerable<string> buttons)
			=> kind + string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))) + (buttons.Any() ? " [" + string.Join(", ", buttons) + "]" : "");

		internal virtual bool Press(string text) => AndroidDevice.Tap(ContentView, text);
	}

	public class AlertDialog : Dialog
	{
		readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> mButtons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

		protected internal AlertDialog(Context context) : base(context) { }

		public string Message { get; private set; }
		public void SetMessage(string message) => Message = message;
		internal override string Describe() => Line(this is ProgressDialog ? "progress: " : "dialog: ", new[] { Title, Message }, mButtons.Select(b => b.Text));

		internal override bool Press(string text)
		{
			var button = mButtons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
			if (button.Text == null) return false;
			// The dialog closes before the handler runs in this stub; Android runs the button's
			// listener first and then dismisses.
			Dismiss();
			button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
			return true;
		}

		public class Builder
		{
			readonly AlertDialog mDialog;
			public Builder(Context context) { mDialog = new AlertDialog(context); }
			public Builder SetTitle(string title) { mDialog.SetTitle(title); return this; }
			public Builder SetMessage(string message) { mDialog.Message = message; return this; }
			public Builder SetCancelable(bool cancelable) { mDialog.SetCancelable(cancelable); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -1, handler);
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -2, handler);
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -3, handler);
			// Each item is pressed like a button; Which is its index.
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { for (var i = 0; i < items.Length; i++) Button(items[i], i, handler); return this; }
			Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler) { mDialog.mButtons.Add((text, which, handler)); return this; }
			public AlertDialog Create() => mDialog;
			public AlertDialog Show() { mDialog.Show(); return mDialog; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { SetCancelable(false); }

		public static ProgressDialog Show(Context context, string title, string message)
		{
			var dialog = new ProgressDialog(context);
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.Show();
			return dialog;
		}
	}

	public class Notification : Java.Lang.Object
	{
		public int Id { get; internal set; }
		public string Title { get; internal set; }
		public string Text { get; internal set; }
	}

	// The status bar: a notification stays (across app restarts) until cancelled.
	public class NotificationManager : Java.Lang.Object
	{
		static readonly List<Notification> sShown = new List<Notification>();

		public Notification[] GetActiveNotifications() { lock (sShown) return sShown.ToArray(); }

		public void Notify(int id, Notification notification)
		{
			Cancel(id, false);
			notification.Id = id;
			lock (sShown) sShown.Add(notification);
			AndroidDevice.Report($"notification #{id}: {notification.Title} | {notification.Text}");
		}

		public void Cancel(int id) => Cancel(id, true);

		void Cancel(int id, bool report)
		{
			int removed;
			lock (sShown) removed = sShown.RemoveAll(n => n.Id == id);
			if (removed > 0 && report) AndroidDevice.Report($"notification #{id} cancelled");
		}
	}
}
