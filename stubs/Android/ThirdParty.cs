// Stand-ins for the Droid app's third-party libraries: UniversalImageLoader (loads a file or http
// image into an ImageView), OneSignal (player id, notification handlers, and the device's hooks to
// deliver pushes), Calligraphy (default font path), Crittercism (no-op), the swipe-card library
// (CardStack, CardStackAdapter) and Google Play billing (unpaid unless a test says otherwise). Only
// what the app calls, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;
using Com.OneSignal.Abstractions;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Process;

namespace UniversalImageLoader.Core.Assist { public enum QueueProcessingType { Fifo, Lifo } }

namespace UniversalImageLoader.Core.Process { public interface IBitmapProcessor { Bitmap Process(Bitmap bitmap); } }

namespace UniversalImageLoader.Core
{
	public class ImageLoaderConfiguration
	{
		internal int MaxWidth = int.MaxValue, MaxHeight = int.MaxValue;

		public class Builder
		{
			readonly ImageLoaderConfiguration mConfig = new ImageLoaderConfiguration();

			public Builder(Context context) { }

			public Builder MemoryCacheExtraOptions(int maxImageWidthForMemoryCache, int maxImageHeightForMemoryCache)
			{
				mConfig.MaxWidth = maxImageWidthForMemoryCache;
				mConfig.MaxHeight = maxImageHeightForMemoryCache;
				return this;
			}

			public Builder DiskCacheExtraOptions(int maxImageWidthForDiskCache, int maxImageHeightForDiskCache, IBitmapProcessor processorForDiskCache) => this;
			public Builder ThreadPoolSize(int threadPoolSize) => this;
			public Builder ThreadPriority(int threadPriority) => this;
			public Builder TasksProcessingOrder(QueueProcessingType tasksProcessingType) => this;
			public Builder MemoryCacheSize(int memoryCacheSize) => this;
			public Builder MemoryCacheSizePercentage(int availableMemoryPercent) => this;
			public Builder DiskCacheSize(int maxCacheSize) => this;
			public Builder DiskCacheFileCount(int maxFileCount) => this;
			public Builder WriteDebugLogs() => this;
			public ImageLoaderConfiguration Build() => mConfig;
		}
	}

	public class ImageLoader
	{
		static readonly HttpClient sHttp = new HttpClient();
		ImageLoaderConfiguration mConfig;

		public static ImageLoader Instance { get; } = new ImageLoader();

		public void Init(ImageLoaderConfiguration configuration) => mConfig = mConfig ?? configuration;

		// Fetches the image (http(s) URL, file: Uri or path) off the main thread, scales it down to the
		// configured cap and sets it on the view, unless the view was given another image meanwhile.
		public void DisplayImage(string uri, ImageView imageView)
		{
			var config = mConfig ?? throw new InvalidOperationException("ImageLoader must be init with configuration before using");
			imageView.LoadingUri = uri;
			if (string.IsNullOrEmpty(uri))
			{
				imageView.SetImageDrawable(null);
				return;
			}
			Task.Run(async () =>
			{
				var bytes = uri.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? await sHttp.GetByteArrayAsync(uri) : File.ReadAllBytes(Android.Net.Uri.Parse(uri).Path);
				var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) ?? throw new IOException("not an image");
				var scale = Math.Min(1.0, Math.Min((double)config.MaxWidth / bitmap.Width, (double)config.MaxHeight / bitmap.Height));
				if (scale < 1) bitmap = Bitmap.CreateScaledBitmap(bitmap, (int)(bitmap.Width * scale), (int)(bitmap.Height * scale), true);
				AndroidDevice.Post(() => { if (imageView.LoadingUri == uri) imageView.SetImageBitmap(bitmap); });
			}).ContinueWith(t => Log.Warn("ImageLoader", uri + ": " + t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
		}
	}
}

namespace Com.OneSignal.Abstractions
{
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public class OSNotificationPayload
	{
		public string notificationID, title, body;
		public Dictionary<string, object> additionalData = new Dictionary<string, object>();
	}

	public class OSNotification
	{
		public bool isAppInFocus, shown;
		public int androidNotificationId;
		public OSNotificationPayload payload;
	}

	public class OSNotificationOpenedResult { public OSNotification notification; }
}

namespace Com.OneSignal
{
	public class OneSignal
	{
		static readonly string sPlayerId = Guid.NewGuid().ToString();
		OSInFocusDisplayOption mInFocus = OSInFocusDisplayOption.InAppAlert;
		Action<OSNotificationOpenedResult> mOpened;
		Action<OSNotification> mReceived;
		int mNextId;

		public static OneSignal Current { get; } = new OneSignal();
		public static string PlayerId => sPlayerId;
		public Builder StartInit(string appId) => new Builder { mOwner = this };
		public void IdsAvailable(Action<string, string> idsAvailable) => AndroidDevice.Post(() => idsAvailable(sPlayerId, "token-" + sPlayerId));
		internal void Reset() { mOpened = null; mReceived = null; }

		// Device side: a push arrives while the app runs. It shows in the status bar unless the app is
		// in front and displays pushes otherwise; then the received handler runs.
		public void Receive(OSNotificationPayload payload) => AndroidDevice.Post(() =>
		{
			var notification = new OSNotification { payload = payload, isAppInFocus = AndroidDevice.Current != null };
			if (notification.shown = !notification.isAppInFocus || mInFocus == OSInFocusDisplayOption.Notification)
				new NotificationManager().Notify(notification.androidNotificationId = ++mNextId, new Android.Support.V4.App.NotificationCompat.Builder(null).SetContentTitle(payload.title).SetContentText(payload.body).Build());
			mReceived?.Invoke(notification);
		});

		// Device side: the user taps a push (for a cold start, start the app first).
		public void Open(OSNotificationPayload payload)
			=> AndroidDevice.Post(() => mOpened?.Invoke(new OSNotificationOpenedResult { notification = new OSNotification { payload = payload, shown = true } }));

		public class Builder
		{
			internal OneSignal mOwner;
			public Builder InFocusDisplaying(OSInFocusDisplayOption displayOption) { mOwner.mInFocus = displayOption; return this; }
			public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) { mOwner.mOpened = handler; return this; }
			public Builder HandleNotificationReceived(Action<OSNotification> handler) { mOwner.mReceived = handler; return this; }
			public void EndInit() { }
		}
	}
}

namespace Calligraphy
{
	public class CalligraphyConfig
	{
		static CalligraphyConfig sDefault;

		public string FontPath { get; private set; }
		public static void InitDefault(CalligraphyConfig config) => sDefault = config;
		public static CalligraphyConfig Get() => sDefault;

		public class Builder
		{
			readonly CalligraphyConfig mConfig = new CalligraphyConfig();
			public Builder SetDefaultFontPath(string defaultFontAssetPath) { mConfig.FontPath = defaultFontAssetPath; return this; }
			public Builder SetFontAttrId(int fontAssetAttrId) => this;
			public CalligraphyConfig Build() => mConfig;
		}
	}

	public static class CalligraphyContextWrapper { public static Context Wrap(Context context) => context; }
}

namespace MvvmCross.Calligraphy
{
	public class CalligraphyMvxAndroidBindingBuilder : MvvmCross.Binding.Droid.MvxAndroidBindingBuilder { }
}

namespace Com.Crittercism.App
{
	public static class Crittercism { public static void Initialize(Context context, string appId) { } }
}

namespace Gemslibe.Xamarin.Droid.UI.SwipeCards
{
	public abstract class CardStackAdapter : ArrayAdapter
	{
		protected CardStackAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		protected CardStackAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
		protected CardStackAdapter(Context context, int resource, int textViewResourceId) : base(context, resource) { }
		protected CardStackAdapter(Context context, int textViewResourceId, Java.Lang.Object[] objects) : base(context, textViewResourceId, objects) { }
		protected CardStackAdapter(Context context, int resource, int textViewResourceId, Java.Lang.Object[] objects) : base(context, resource, objects) { }
		protected CardStackAdapter(Context context, int textViewResourceId, IList<Java.Lang.Object> objects) : base(context, textViewResourceId, objects) { }
		protected CardStackAdapter(Context context, int resource, int textViewResourceId, IList<Java.Lang.Object> objects) : base(context, resource, objects) { }

		public abstract void BindView(int position, View convertView, ViewGroup parent);
	}

	// Shows the adapter's items from CurrentIndex on as up to three cards (the top one is the last
	// child), each inflated from ContentResource. A swipe asks the listener whether it went far
	// enough, then discards the top card.
	public class CardStack : RelativeLayout
	{
		public const int SwipeLeft = 0, SwipeRight = 1;
		readonly Dictionary<int, View> mCards = new Dictionary<int, View>();
		CardStackAdapter mAdapter;

		public CardStack(Context context, IAttributeSet attrs = null) : base(context, attrs) { }

		public int ContentResource { get; set; }
		public ICardEventListener CardEventListener { get; set; }
		public int CurrentIndex { get; private set; }
		public View TopView => GetChildAt(ChildCount - 1);

		public CardStackAdapter Adapter
		{
			get => mAdapter;
			set
			{
				if (mAdapter != null) mAdapter.Changed -= Refresh;
				mAdapter = value;
				CurrentIndex = 0;
				mCards.Clear();
				if (mAdapter != null) mAdapter.Changed += Refresh;
				Refresh();
			}
		}

		void Refresh()
		{
			RemoveAllViews();
			var end = Math.Min(CurrentIndex + 3, mAdapter?.Count ?? 0);
			foreach (var gone in mCards.Keys.Where(p => p < CurrentIndex || p >= end).ToList()) mCards.Remove(gone);
			for (var position = end - 1; position >= CurrentIndex; position--)
			{
				if (!mCards.TryGetValue(position, out var card))
				{
					card = mAdapter.GetView(position, ContentResource == 0 ? null : LayoutInflater.From(Context).Inflate(ContentResource, null), this);
					mAdapter.BindView(position, card, this);
					mCards[position] = card;
				}
				AddView(card);
			}
		}

		// Drags the top card towards direction (SwipeLeft or SwipeRight) by distance pixels and lets go.
		public void PerformSwipe(int direction, float distance)
		{
			if (TopView != null && (CardEventListener?.SwipeEnd(direction, distance) ?? true)) Discard(direction);
		}

		public void PerformTap()
		{
			if (TopView != null) CardEventListener?.TopCardTapped();
		}

		public void Discard(int direction)
		{
			if (mAdapter == null || CurrentIndex >= mAdapter.Count) return;
			var index = CurrentIndex++;
			Refresh();
			CardEventListener?.Discarded(index, direction);
		}

		public interface ICardEventListener
		{
			// The user let go of a dragged card; true discards it.
			bool SwipeEnd(int direction, float distance);
			void Discarded(int index, int direction);
			void TopCardTapped();
		}
	}
}

namespace Android.Billing
{
	// Stand-in for Google Play billing. This phone has no paying account: every purchase is answered
	// unpaid (false) unless a test sets TestPurchasesPaid; the app and the device never set it.
	public class BillingClient
	{
		public BillingClient(Context context) { }
		public static bool TestPurchasesPaid { get; set; }

		public Task<bool> Purchase(Activity activity, string productId)
		{
			AndroidDevice.Report("billing: " + productId + (TestPurchasesPaid ? " paid" : " unpaid"));
			return Task.FromResult(TestPurchasesPaid);
		}
	}
}
