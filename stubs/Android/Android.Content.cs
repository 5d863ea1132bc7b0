// Stand-in for Mono.Android's Android.Content (Context, Intent, shared preferences kept in memory for
// the life of the process), Android.Content.PM/Res, Android.Net, Android.OS, Android.Provider,
// Android.Locations, Android.Database and the Java bindings (Java.Lang, Java.IO, Android.Runtime):
// only what the LorraVik Droid app calls, written from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0 }
	[Flags] public enum ActivityFlags { ClearTask = 0x8000, NewTask = 0x10000000, SingleTop = 0x20000000 }
	public enum TrimMemory { RunningModerate = 5, RunningLow = 10, RunningCritical = 15, UiHidden = 20, Background = 40, Moderate = 60, Complete = 80 }

	public interface IComponentCallbacks
	{
		void OnConfigurationChanged(Configuration newConfig);
		void OnLowMemory();
	}

	public interface IComponentCallbacks2 : IComponentCallbacks { void OnTrimMemory(TrimMemory level); }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method", NotificationService = "notification", LocationService = "location";
		static readonly ConcurrentDictionary<string, Java.Lang.Object> sServices = new ConcurrentDictionary<string, Java.Lang.Object>();

		public virtual Context ApplicationContext => App.Application.Context;
		public Resources Resources { get; } = new Resources();
		public AssetManager Assets { get; } = new AssetManager();
		public ContentResolver ContentResolver { get; } = new ContentResolver();
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
		public virtual void StartActivity(Intent intent) => AndroidDevice.StartActivity(this, intent, -1);

		public Java.IO.File GetExternalFilesDir(string type)
		{
			var dir = new Java.IO.File(AndroidDevice.StorageDirectory, type ?? "files");
			dir.Mkdirs();
			return dir;
		}

		public Java.Lang.Object GetSystemService(string name) => sServices.GetOrAdd(name, n =>
			n == InputMethodService ? new Views.InputMethods.InputMethodManager()
			: n == NotificationService ? new App.NotificationManager()
			: n == LocationService ? new Locations.LocationManager() : (Java.Lang.Object)null);
	}

	public class ContentResolver
	{
		/// <summary>
		/// This reads the Uri's path as a local file whatever its scheme, unlike Android, which
		/// resolves content: Uris through their provider.
		/// </summary>
		public Stream OpenInputStream(Net.Uri uri) => File.Exists(uri.Path) ? File.OpenRead(uri.Path) : throw new Java.IO.FileNotFoundException(uri.Path);
		// This phone has no content providers: its gallery answers file: Uris, which Android's resolver answers with null too.
		public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
	}

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionSendto = "android.intent.action.SENDTO", ActionPick = "android.intent.action.PICK",
			ActionGetContent = "android.intent.action.GET_CONTENT", ActionChooser = "android.intent.action.CHOOSER",
			ExtraEmail = "android.intent.extra.EMAIL", ExtraCc = "android.intent.extra.CC", ExtraSubject = "android.intent.extra.SUBJECT",
			ExtraText = "android.intent.extra.TEXT", ExtraIntent = "android.intent.extra.INTENT";

		public Intent() { }
		public Intent(string action, Net.Uri uri = null) { Action = action; Data = uri; }
		public Intent(Context packageContext, Type type) { ComponentType = type; }

		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public string Type { get; private set; }
		public ActivityFlags Flags { get; set; }
		public Type ComponentType { get; }
		public Bundle Extras { get; } = new Bundle();

		/// <summary>
		/// The title is dropped in this stub; Android passes it to the chooser as its title extra.
		/// </summary>
		public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target);
		public Intent SetData(Net.Uri data) { Data = data; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, string[] value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		Intent Put(string name, object value) { Extras.Put(name, value); return this; }
		public string GetStringExtra(string name) => Extras.Get(name) as string;
		public IParcelable GetParcelableExtra(string name) => Extras.Get(name) as IParcelable;
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
		void Apply();
	}

	// A named preferences file in memory, kept across app restarts in this process. An editor's
	// changes wait for Commit or Apply; a null value removes the key.
	sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> sFiles = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
		ConcurrentDictionary<string, string> mValues;
		readonly Dictionary<string, string> mChanges = new Dictionary<string, string>();

		internal static SharedPreferences Get(string name) => new SharedPreferences { mValues = sFiles.GetOrAdd(name, _ => new ConcurrentDictionary<string, string>()) };
		internal static void ClearAll() => sFiles.Clear();
		public string GetString(string key, string defValue) => mValues.TryGetValue(key, out var value) ? value : defValue;
		public ISharedPreferencesEditor Edit() => new SharedPreferences { mValues = mValues };
		public ISharedPreferencesEditor PutString(string key, string value) { mChanges[key] = value; return this; }
		public ISharedPreferencesEditor Remove(string key) => PutString(key, null);
		public void Apply() => Commit();

		public bool Commit()
		{
			foreach (var change in mChanges)
				if (change.Value == null) mValues.TryRemove(change.Key, out _);
				else mValues[change.Key] = change.Value;
			return true;
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Portrait = 1, SensorPortrait = 7 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2 }
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object { }

	public class Resources
	{
		public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
		public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }
	}

	public class AssetManager
	{
		public Stream Open(string fileName)
		{
			var path = Path.Combine(AndroidDevice.AppDirectory ?? ".", "Assets", fileName);
			return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object, IParcelable
	{
		readonly string mText;
		Uri(string text) { mText = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
		public string Path => System.Uri.TryCreate(mText, UriKind.Absolute, out var u) ? (u.IsFile ? u.LocalPath : u.AbsolutePath) : mText;
		public override string ToString() => mText;
	}
}

namespace Android.OS
{
	public interface IParcelable { }
	public interface IBinder { }
	public class Binder : Java.Lang.Object, IBinder { }

	public class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
		public object Get(string key) => mValues.TryGetValue(key, out var value) ? value : null;
		public void Put(string key, object value) => mValues[key] = value;
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output";
		public static class Images { public static class Media { public static Net.Uri ExternalContentUri { get; } = Net.Uri.Parse("content://media/external/images/media");
			public static class InterfaceConsts { public const string Data = "_data"; } } }
	}
}

namespace Android.Database
{
	public interface ICursor : IDisposable
	{
		bool MoveToFirst();
		int GetColumnIndexOrThrow(string columnName);
		string GetString(int columnIndex);
	}
}

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps", NetworkProvider = "network";
		/// <summary>
		/// Every provider answers the same device-wide switch here, while Android reports GPS and
		/// network separately.
		/// </summary>
		public bool IsProviderEnabled(string provider) => AndroidDevice.LocationEnabled;
		/// <summary>
		/// Every provider gives the same fix, built fresh on each call; Android returns null for a
		/// provider that has no cached fix.
		/// </summary>
		public Location GetLastKnownLocation(string provider)
			=> AndroidDevice.LocationEnabled ? new Location { Latitude = AndroidDevice.Latitude, Longitude = AndroidDevice.Longitude } : null;
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
}

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object() { }
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public virtual void Dispose() { }
	}

	public static class Thread { public const int NormPriority = 5; }

	public class Throwable : System.Exception
	{
		public Throwable(string message = null) : base(message) { }
		public void PrintStackTrace() => Android.Util.Log.Error("System.err", ToString());
	}

	public class Exception : Throwable { public Exception(string message = null) : base(message) { } }
	public class RuntimeException : Exception { public RuntimeException(string message = null) : base(message) { } }
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception { public IOException(string message = null) : base(message) { } }
	public class FileNotFoundException : IOException { public FileNotFoundException(string message = null) : base(message) { } }

	public class File : Java.Lang.Object
	{
		public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
		public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
		public File(File parent, string child) : this(parent.AbsolutePath, child) { }

		public string AbsolutePath { get; }
		public string Path => AbsolutePath;
		public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
		public bool Mkdirs() => !Exists() && System.IO.Directory.CreateDirectory(AbsolutePath).Exists;
		public override string ToString() => AbsolutePath;

		public bool Delete()
		{
			var exists = System.IO.File.Exists(AbsolutePath);
			System.IO.File.Delete(AbsolutePath);
			return exists;
		}

		public static File CreateTempFile(string prefix, string suffix, File directory = null)
		{
			// There is no check on the prefix here, whereas Java's createTempFile throws
			// IllegalArgumentException for a prefix under three characters.
			var file = new File(directory?.AbsolutePath ?? System.IO.Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.AbsolutePath));
			System.IO.File.WriteAllBytes(file.AbsolutePath, new byte[0]);
			return file;
		}
	}
}
