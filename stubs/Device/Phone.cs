// Stand-in for the phone (the device): starts the backend stand-in on a free port of 127.0.0.1, points the
// app at it, starts the LorraVik Droid app on the Android stand-ins (AndroidDevice) and does the user's part:
// typing into bound fields (set), tapping bound buttons and list items (do), both also inside a list item,
// dialogs, pictures, back, pushes, the network, the swipe cards and the lists. Program drives it from
// standard input; tests use it in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using Android.App;
using AndroidStandIn;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Gemslibe.Xamarin.Droid.UI.SwipeCards;
using LorraVik.Core;
using LorraVik.Core.Services;
using LorraVik.Server;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Network.Reachability;

namespace LorraVik.Device
{
	public sealed class Phone : IDisposable
	{
		readonly List<string> mLines = new List<string>();
		readonly Action<string> mEcho;
		bool mOffline;

		Phone(Action<string> echo)
		{
			mEcho = echo;
			Server = BackendServer.Start(0);
			AppConstants.ApiBaseUrl = Server.ApiBaseUrl;
			AppConstants.ChatServerUrl = Server.ChatUrl;
			AppConstants.MediaUrl = Server.ImagesUrl;
			AndroidDevice.EventReported += OnEvent;
		}

		public BackendServer Server { get; }
		/// <summary>Every device event line (screens, toasts, dialogs, links, e-mails, crashes…) since Start.</summary>
		public List<string> Events { get; } = new List<string>();
		public object ViewModel => AndroidDevice.Invoke(() => (AndroidDevice.Current as IMvxAndroidView)?.ViewModel);

		/// <summary>A fresh phone (no stored data) with the server and the app started; echo gets each line as it comes.</summary>
		public static Phone Start(Action<string> echo = null)
		{
			AndroidDevice.ClearData();
			var phone = new Phone(echo);
			phone.Launch();
			phone.Settle();
			return phone;
		}

		// The folder of the Droid project (Resources, Assets), found above the executable, the working directory or this source file.
		static string AppDirectory([CallerFilePath] string source = "")
		{
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "LorraVik.Droid")))
						return Path.Combine(dir.FullName, "LorraVik.Droid");
			throw new DirectoryNotFoundException("LorraVik.Droid");
		}

		// A new process: static state gone, the app started, then the network state applied again.
		void Launch()
		{
			CachingService.IsGotoFromPushNotification = false;
			CachingService.NotificationData = null;
			AndroidDevice.Start(typeof(LorraVik.Droid.LorraVikApplication).Assembly, AppDirectory());
			AndroidDevice.Post(ApplyNetwork);
		}

		void ApplyNetwork()
		{
			if (Mvx.TryResolve<IMvxReachability>(out var reachability) && reachability is MvxReachability stand)
				stand.Override = mOffline ? false : (bool?)null;
		}

		void OnEvent(string line)
		{
			lock (mLines) Events.Add(line);
			Emit(line);
		}

		void Emit(string line)
		{
			lock (mLines) mLines.Add(line);
			mEcho?.Invoke(line);
		}

		/// <summary>Does one command (see README "Start"), waits until the phone settles, and returns the lines it printed.</summary>
		public string Run(string command)
		{
			int from;
			lock (mLines) from = mLines.Count;
			var words = command.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			var rest = words.Length > 1 ? words[1].Trim() : "";
			var args = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (words.FirstOrDefault())
			{
				case null: case "quit": break;
				case "screen": AndroidDevice.Invoke(ShowScreen); break;
				case "set": Set(rest, args); break;
				case "do": Do(args); break;
				case "press": if (!AndroidDevice.Press(rest)) throw new ArgumentException("no button " + rest); break;
				case "pick": if (!AndroidDevice.Pick(rest)) throw new ArgumentException("nothing asks for a picture"); break;
				case "back": AndroidDevice.Back(); break;
				case "push-open": case "push-receive": Push(words[0] == "push-open", args[0], args[1]); break;
				case "restart": AndroidDevice.Stop(); Launch(); break;
				case "wait": Thread.Sleep(int.Parse(rest)); break;
				case "offline": case "online": mOffline = words[0] == "offline"; AndroidDevice.Invoke(ApplyNetwork); break;
				case "swipe": On<CardStack>(c => c.PerformSwipe(rest == "left" ? CardStack.SwipeLeft : CardStack.SwipeRight, 2000f)); break;
				case "tap-card": On<CardStack>(c => c.PerformTap()); break;
				case "scroll-top": On<Android.Widget.AbsListView>(l => l.SetSelection(0)); break;
				default: throw new ArgumentException("unknown command " + words[0]);
			}
			Settle();
			lock (mLines) return string.Join("\n", mLines.Skip(from));
		}

		// Until the main loop is idle, no progress dialog shows, no request is on its way and no line came for 300 ms (at most 10 s).
		void Settle()
		{
			var end = DateTime.UtcNow.AddSeconds(10);
			var quiet = DateTime.UtcNow;
			var count = -1;
			while (DateTime.UtcNow < end)
			{
				AndroidDevice.WaitIdle();
				int now;
				lock (mLines) now = mLines.Count;
				if (now != count) { count = now; quiet = DateTime.UtcNow; }
				else if (DateTime.UtcNow - quiet > TimeSpan.FromMilliseconds(300) && !AndroidDevice.Dialogs.Any(d => d is ProgressDialog) && !ModernHttpClient.NativeMessageHandler.Busy) return;
				Thread.Sleep(30);
			}
		}

		object CurrentViewModel() => (AndroidDevice.Current as IMvxAndroidView)?.ViewModel ?? throw new InvalidOperationException("no screen");

		static PropertyInfo Property(object owner, string name)
			=> owner.GetType().GetProperty(name) ?? throw new ArgumentException(owner.GetType().Name + " has no " + name);

		// A throw from the app's own code is a crash, as it would be in a click or text handler.
		static void AsApp(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				var root = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				AndroidDevice.Report("crash: " + root.GetType().Name + ": " + root.Message);
			}
		}

		// The screen's view model, or, where the words start "<ListProperty> <index>", that item of its list (skip: 2).
		object Target(string[] args, out int skip)
		{
			var vm = CurrentViewModel();
			skip = 0;
			if (args.Length < 3 || !int.TryParse(args[1], out var index) || !(Property(vm, args[0]).GetValue(vm) is IEnumerable list) || list is string) return vm;
			skip = 2;
			return list.Cast<object>().ElementAt(index);
		}

		void Set(string rest, string[] args) => AndroidDevice.Invoke(() =>
		{
			var vm = Target(args, out var skip);
			var property = Property(vm, args[skip]);
			var words = rest.Split((char[])null, skip + 2, StringSplitOptions.RemoveEmptyEntries);
			var text = words.Length > skip + 1 ? words[skip + 1].Trim() : "";
			var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			var value = type == typeof(string) ? text : text.Length == 0 ? null
				: type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			AsApp(() => property.SetValue(vm, value));
		});

		void Do(string[] args) => AndroidDevice.Invoke(() =>
		{
			var vm = Target(args, out var skip);
			var name = args[skip];
			var command = Property(vm, name).GetValue(vm) as ICommand ?? throw new ArgumentException(name + " is no command");
			var item = skip > 0 || args.Length < 3 ? null : ((IEnumerable)Property(vm, args[1]).GetValue(vm)).Cast<object>().ElementAt(int.Parse(args[2]));
			if (command.CanExecute(item)) AsApp(() => command.Execute(item));
			else Emit("disabled: " + name);
		});

		// The payload as OneSignal hands it: additionalData with PushNotificationData's JSON names. A push
		// opened while no screen is up starts the app first.
		void Push(bool open, string type, string id)
		{
			var kind = (PushNotificationType)Enum.Parse(typeof(PushNotificationType), type, true);
			var payload = new OSNotificationPayload { notificationID = Guid.NewGuid().ToString(), title = "LorraVik", body = kind.ToString() };
			payload.additionalData["type"] = (int)kind;
			payload.additionalData["characterId"] = id;
			if (!open) OneSignal.Current.Receive(payload);
			else
			{
				if (AndroidDevice.Invoke(() => AndroidDevice.Current) == null) { AndroidDevice.Stop(); Launch(); Settle(); }
				OneSignal.Current.Open(payload);
			}
		}

		// The user's finger on the first view of this kind on the screen (the cards, a list).
		void On<T>(Action<T> action) where T : Android.Views.View => AndroidDevice.Invoke(() =>
			action(AndroidDevice.Walk(AndroidDevice.Current?.ContentView).OfType<T>().FirstOrDefault() ?? throw new InvalidOperationException("no " + typeof(T).Name + " on this screen")));

		// The screen and its view model's values: simple values, collections as count and items (objects an item a line), no commands.
		void ShowScreen()
		{
			var vm = CurrentViewModel();
			Emit("current screen: " + AndroidDevice.Current.GetType().Name + " (" + vm.GetType().Name + ")");
			foreach (var p in vm.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !typeof(ICommand).IsAssignableFrom(p.PropertyType)
				&& (!p.PropertyType.IsInterface || typeof(IEnumerable).IsAssignableFrom(p.PropertyType))))
			{
				string value;
				try { value = Show(p.GetValue(vm)); }
				catch (Exception e) { value = "! " + (e.InnerException ?? e).Message; }
				Emit("  " + p.Name + " = " + value);
			}
		}

		static string Show(object value)
		{
			if (value is string text) return "\"" + text + "\"";
			if (value is Array array && array.GetType().GetElementType().IsPrimitive) return array.GetType().GetElementType().Name + "[" + array.Length + "]";
			if (!(value is IEnumerable list)) return Key(value);
			var items = list.Cast<object>().ToList();
			return items.Count + (items.All(Simple) ? " [" + string.Join(", ", items.Select(Key)) + "]"
				: string.Concat(items.Select((item, i) => "\n    " + i + ": " + Key(item))));
		}

		static bool Simple(object value) => value == null || value.GetType().IsPrimitive || value.GetType().IsEnum || value is string || value is decimal || value is DateTime;

		static readonly string[] sKeys = { "Name", "FullName", "Title", "Text", "Message", "Value", "Id", "UserId", "Email" };

		// Simple values as they are; objects by their ToString, else their key property.
		static string Key(object value)
		{
			if (value == null) return "null";
			var type = value.GetType();
			if (Simple(value)) return Convert.ToString(value, CultureInfo.InvariantCulture);
			var text = value.ToString();
			if (text != type.ToString()) return text;
			var key = sKeys.Select(k => type.GetProperty(k)).FirstOrDefault(p => p != null) ?? type.GetProperties().FirstOrDefault(p => p.PropertyType == typeof(string));
			return key == null ? type.Name : type.Name + " " + key.Name + "=" + Key(key.GetValue(value));
		}

		public void Dispose()
		{
			AndroidDevice.EventReported -= OnEvent;
			AndroidDevice.Stop();
			AndroidDevice.ClearData();
			Server.Dispose();
		}
	}
}
