// Stand-in for the phone running the app (Android's main looper, activity manager, window manager and
// the user's hand): one main thread with a message loop, the activity stack, shown dialogs, pending
// camera/gallery requests, and a log of what the user would see. stubs/Device and the tests drive
// the app through AndroidDevice.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using Uri = Android.Net.Uri;

namespace AndroidStandIn
{
	public static class AndroidDevice
	{
		static readonly List<string> sEvents = new List<string>();
		static readonly BlockingCollection<Action> sQueue = new BlockingCollection<Action>();
		static readonly Thread sMain = new Thread(Loop) { IsBackground = true, Name = "main" };
		static readonly List<Activity> sStack = new List<Activity>();
		static readonly List<Dialog> sDialogs = new List<Dialog>();
		static (Activity Caller, int RequestCode, Intent Intent)? sPendingPick;

		static AndroidDevice() => sMain.Start();

		// Each line the user would see (toasts, dialogs, screens, links, e-mails, notifications, crashes).
		public static event Action<string> EventReported;
		public static event Action<string> Logcat;
		public static string[] Events { get { lock (sEvents) return sEvents.ToArray(); } }

		public static void Report(string line)
		{
			lock (sEvents) sEvents.Add(line);
			EventReported?.Invoke(line);
		}

		internal static void WriteLog(string line) => Logcat?.Invoke(line);

		// The GPS fix LocationManager gives while LocationEnabled.
		public static double Latitude { get; set; } = 21.0285;
		public static double Longitude { get; set; } = 105.8542;
		public static bool LocationEnabled { get; set; } = true;
		public static string StorageDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lorravik-device");
		public static string AppDirectory { get; private set; }

		public static bool IsMainThread => Thread.CurrentThread == sMain;
		public static void Post(Action action) => sQueue.Add(action);

		public static void PostDelayed(Action action, long delayMillis)
		{
			if (delayMillis <= 0) Post(action);
			else Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Post(action));
		}

		// Runs action on the main thread and waits; its exception is rethrown here.
		public static void Invoke(Action action)
		{
			if (IsMainThread) { action(); return; }
			ExceptionDispatchInfo error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { action(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
				done.Wait();
			}
			error?.Throw();
		}

		public static T Invoke<T>(Func<T> func)
		{
			var result = default(T);
			Invoke(() => { result = func(); });
			return result;
		}

		public static void WaitIdle()
		{
			do Invoke(() => { }); while (sQueue.Count > 0);
		}

		public static bool WaitFor(Func<bool> condition, int timeoutMillis = 10000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
			while (!Invoke(condition))
			{
				if (DateTime.UtcNow > end) return false;
				Thread.Sleep(20);
			}
			return true;
		}

		// Runs posted actions in order (await in app code resumes here); a throw is a crash line.
		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
			foreach (var action in sQueue.GetConsumingEnumerable())
			{
				try { action(); }
				catch (Exception e)
				{
					var root = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
					Report("crash: " + root.GetType().Name + ": " + root.Message);
					WriteLog("E/AndroidRuntime: " + root);
				}
			}
		}

		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => AndroidDevice.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
			public override SynchronizationContext CreateCopy() => this;
		}

		public static Application App => Application.Context as Application;

		// Starts the app as the launcher does: registers its Resource class (files under
		// appDirectory/Resources; assets under appDirectory/Assets), creates its [Application] class,
		// calls OnCreate, then launches the activity marked MainLauncher.
		public static void Start(Assembly appAssembly, string appDirectory) => Invoke(() =>
		{
			AppDirectory = appDirectory;
			var types = appAssembly.GetTypes();
			var resource = types.FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
			if (resource != null) LayoutInflater.Register(resource, System.IO.Path.Combine(appDirectory, "Resources"));
			var appType = types.FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute)) && typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
			var app = (Application)(appType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) }) == null ? Activator.CreateInstance(appType)
				: Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
			Application.Context = app;
			app.OnCreate();
			app.StartActivity(new Intent(app, types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)).AddFlags(ActivityFlags.NewTask));
		});

		// Ends the app's process: activities destroyed; IoC, setup and push handlers reset. Shared
		// preferences and shown notifications stay, as on a phone.
		public static void Stop() => Invoke(() =>
		{
			foreach (var activity in sStack.AsEnumerable().Reverse().ToList()) Destroy(activity);
			lock (sDialogs) sDialogs.Clear();
			sPendingPick = null;
			Application.Context = null;
			MvxAndroidSetupSingleton.Reset();
			Mvx.Reset();
			Com.OneSignal.OneSignal.Current.Reset();
		});

		// Clears the app's stored data (shared preferences), as "clear data" does.
		public static void ClearData() => SharedPreferences.ClearAll();

		public static Activity Current => sStack.LastOrDefault();
		public static Activity[] Activities => sStack.ToArray();

		// An activity class starts (on the loop); a camera or gallery intent for a result waits for
		// Pick; links and e-mails are reported.
		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			if (intent.ComponentType != null)
			{
				Post(() => Launch(intent.ComponentType, intent));
				return;
			}
			var target = intent.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? intent;
			var camera = target.Action == MediaStore.ActionImageCapture;
			if (requestCode >= 0 && from is Activity caller && (camera || target.Action == Intent.ActionPick || target.Action == Intent.ActionGetContent))
				Post(() =>
				{
					sPendingPick = (caller, requestCode, target);
					Report(camera ? "camera opened" : "gallery opened");
					caller.MoveTo(Activity.Created);
				});
			else if (target.Action == Intent.ActionSend || target.Action == Intent.ActionSendto)
				Report($"email: to={Extra(target, Intent.ExtraEmail) ?? target.Data?.ToString()} cc={Extra(target, Intent.ExtraCc)} subject={Extra(target, Intent.ExtraSubject)} text={Extra(target, Intent.ExtraText)}");
			else
				Report((target.Action == Intent.ActionView ? "open link: " : "intent: " + target.Action + " ") + target.Data);
		}

		static string Extra(Intent intent, string key)
		{
			var value = intent.Extras.Get(key);
			return value is string[] list ? string.Join(",", list) : value?.ToString();
		}

		// Honours SingleTop (launch mode or flag), ClearTask and NoHistory.
		static void Launch(Type type, Intent intent)
		{
			var top = Current;
			var clearTask = intent.Flags.HasFlag(ActivityFlags.ClearTask);
			if (!clearTask && top?.GetType() == type && (intent.Flags.HasFlag(ActivityFlags.SingleTop) || type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop))
			{
				Deliver(top, intent);
				return;
			}
			top?.MoveTo(Activity.Started);
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			sStack.Add(activity);
			Report("screen: " + type.Name);
			activity.MoveTo(Activity.Resumed);
			var noHistory = top?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
			foreach (var old in sStack.Where(a => a != activity && (clearTask || (a == top && noHistory))).Reverse().ToList()) Destroy(old);
			if (sStack.Contains(top)) top.MoveTo(Activity.Created);
		}

		static void Deliver(Activity activity, Intent intent)
		{
			activity.Intent = intent;
			activity.OnNewIntent(intent);
			Report("screen: " + activity.GetType().Name);
			activity.MoveTo(Activity.Resumed);
		}

		static void Destroy(Activity activity)
		{
			sStack.Remove(activity);
			activity.IsFinishing = true;
			activity.MoveTo(Activity.Destroyed);
		}

		// The finished activity pauses, the one below comes back, then the finished one is destroyed.
		internal static void Finish(Activity activity)
		{
			var index = sStack.IndexOf(activity);
			if (index < 0) return;
			sStack.RemoveAt(index);
			activity.MoveTo(Activity.Started);
			if (index == sStack.Count && Current != null)
			{
				Report("screen: " + Current.GetType().Name);
				Current.MoveTo(Activity.Resumed);
			}
			activity.MoveTo(Activity.Destroyed);
			if (sStack.Count == 0) Report("app closed");
		}

		// The back key: cancels the top dialog if it allows, else the activity's OnBackPressed.
		public static void Back() => Invoke(() =>
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog == null) Current?.OnBackPressed();
			else if (dialog.Cancelable) dialog.Cancel();
		});

		public static Dialog[] Dialogs { get { lock (sDialogs) return sDialogs.ToArray(); } }

		internal static void DialogShown(Dialog dialog)
		{
			lock (sDialogs) sDialogs.Add(dialog);
			Report(dialog.Describe());
		}

		internal static void DialogDismissed(Dialog dialog) { lock (sDialogs) sDialogs.Remove(dialog); }

		// Presses the button with this text (or view id name) in the top-most dialog that has one,
		// else in the current screen; false when there is none.
		public static bool Press(string text) => Invoke(() =>
			Dialogs.Reverse().Any(d => d.Press(text)) || Tap(Current?.ContentView, text));

		// Taps (touch down, up, then click unless a touch handler took it) the visible clickable view
		// under root whose text or id name is text.
		internal static bool Tap(View root, string text)
		{
			var view = Walk(root).FirstOrDefault(v => v.HasOnClickListeners && (v.IdName == text || string.Equals((v as TextView)?.Text, text, StringComparison.OrdinalIgnoreCase)));
			if (view == null) return false;
			if (!(view.PerformTouch(MotionEventActions.Down) | view.PerformTouch(MotionEventActions.Up))) view.PerformClick();
			return true;
		}

		// root and every visible view under it, depth first.
		public static IEnumerable<View> Walk(View root)
		{
			if (root == null || root.Visibility != ViewStates.Visible) yield break;
			yield return root;
			for (var i = 0; i < ((root as ViewGroup)?.ChildCount ?? 0); i++)
				foreach (var child in Walk(((ViewGroup)root).GetChildAt(i)))
					yield return child;
		}

		public static bool PickPending => sPendingPick != null;

		// Answers the pending camera or gallery request with this image file (null cancels): the
		// camera's output file (MediaStore.ExtraOutput) gets a copy, else the answer's Data is the
		// file's Uri. The caller gets OnActivityResult between its restart and resume.
		public static bool Pick(string file) => Invoke(() =>
		{
			if (sPendingPick == null) return false;
			var (caller, requestCode, intent) = sPendingPick.Value;
			sPendingPick = null;
			Intent data = null;
			if (file != null)
			{
				var path = System.IO.Path.GetFullPath(file);
				if (!System.IO.File.Exists(path)) throw new System.IO.FileNotFoundException(path);
				if (intent.GetParcelableExtra(MediaStore.ExtraOutput) is Uri output) System.IO.File.Copy(path, output.Path, true);
				else data = new Intent().SetData(Uri.FromFile(new Java.IO.File(path)));
			}
			if (caller.IsDestroyed) return true;
			caller.MoveTo(Activity.Started);
			caller.OnActivityResult(requestCode, file == null ? Result.Canceled : Result.Ok, data);
			caller.MoveTo(Activity.Resumed);
			return true;
		});
	}
}
