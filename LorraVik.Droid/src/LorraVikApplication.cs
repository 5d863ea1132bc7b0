/*
 * Sets up process-wide services when the Android application starts: lifecycle tracking, a default
 * font and push notifications. OnCreate registers one handler for both activity and component
 * callbacks, configures Calligraphy, then starts OneSignal with callbacks on this class. The
 * player ID arrives asynchronously and is saved to private shared preferences. Pushes that are
 * received or opened have their extra data turned into PushNotificationData, then go out as
 * MvvmCross messenger messages or are parked in CachingService's static fields.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Calligraphy;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json;
using System;
using Android.Util;
using MvvmCross.Platform;
using LorraVik.Core;
using LorraVik.Droid.Services;
using LorraVik.Core.Messengers;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace LorraVik.Droid
{
    [Application]
    public class LorraVikApplication : Application
    {
        /// <summary>
        /// Xamarin.Android needs this handle constructor to create the managed peer of the Java
        /// application object.
        /// </summary>
        public LorraVikApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
      
            // One object gets both registrations, so it sees activity transitions as well as
            // configuration and memory events.
            var handler = new ApplicationLifecycleHandler();
            RegisterActivityLifecycleCallbacks(handler);
            RegisterComponentCallbacks(handler);

            // SetFontAttrId lets a view override the default font through the fontPath attribute.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                .SetDefaultFontPath("fonts/SourceSansPro-Regular.otf")
                .SetFontAttrId(Resource.Attribute.fontPath)
                    .Build());

            // With the Notification option, a push still shows in the system tray while the app is
            // in the foreground.
            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").
                InFocusDisplaying(OSInFocusDisplayOption.Notification).
                HandleNotificationOpened(HandleNotificationOpened).
                HandleNotificationReceived(HandleNotificationReceived).
                EndInit();
            OneSignal.Current.IdsAvailable(IdsAvailable);
        }

        void IdsAvailable(string playerId, string pushToken)
        {
            // Store the Player ID in shared preferences for later use.
            ISharedPreferencesEditor editor = this.GetSharedPreferences("RealMe", FileCreationMode.Private).Edit();
            editor.PutString("PlayerId", playerId);
            // Commit writes synchronously on the calling thread.
            editor.Commit();
        }


        // Fires when a notification is received while the app is running
        static void HandleNotificationReceived(OSNotification notification)
        {
            try
            {
                // The handlers are static, so they resolve services from the Mvx container on each
                // call; a resolution failure is caught and logged below.
                var mDroidService = Mvx.Resolve<IDroidService>();
                var currentActivity = mDroidService.CurrentContext;
                // Likes and matches bump the main screen's badges; other pushes leave them.
                var data = JsonConvert.DeserializeObject<PushNotificationData>(JsonConvert.SerializeObject(notification.payload.additionalData));
                if (data.Type == PushNotificationType.Like || data.Type == PushNotificationType.Matches)
                {
                    // Only two types reach here: Like maps to UpdateLike, anything else to
                    // UpdateMatches.
                    var actionType = data.Type == PushNotificationType.Like ? ViewModelActionType.UpdateLike : ViewModelActionType.UpdateMatches;
                    // Naming MainViewModel as the target lets subscribers ignore actions meant for
                    // other view models.
                    Mvx.Resolve<IMvxMessenger>().Publish(new ViewModelActionMessage(currentActivity, new ViewModelAction { ActionType = actionType, ViewModelType = typeof(MainViewModel) }));
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the push is then dropped.
                Android.Util.Log.Error("HandleNotificationReceived", ex.Message);
            }
        }

        // Fires when a notification is opened by tapping on it.
        static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            var messageBody = result.notification.payload.additionalData;
            // Serializing the payload's additional data and deserializing it again maps its keys
            // onto PushNotificationData's properties.
            PushNotificationData additionalData = JsonConvert.DeserializeObject<PushNotificationData>(JsonConvert.SerializeObject(messageBody));

            try
            {
                var mDroidService = Mvx.Resolve<IDroidService>();
                var currentActivity = mDroidService.CurrentContext;
                // A running main screen routes it at once; otherwise MainViewModel.Init routes it
                // when the main screen opens.
                if (mDroidService.IsMainScreenRunning)
                {
                    Mvx.Resolve<IMvxMessenger>().Publish(new PushNotificationActionMessage(currentActivity, additionalData));
                }
                else
                {
                    // Both fields are set together; the flag marks that the stored data still has
                    // to be routed.
                    CachingService.NotificationData = additionalData;
                    CachingService.IsGotoFromPushNotification = true;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("HandleNotificationOpened", ex.Message);
            }
        }
    }
}
