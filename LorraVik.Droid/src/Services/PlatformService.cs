using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using LorraVik.Core;
using LorraVik.Core.Services;
using LorraVik.Droid.Extensions;
using MvvmCross.Platform;
using MvvmCross.Plugins.Network.Reachability;
using Location = LorraVik.Core.Models.Location;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Android's side of the core's platform calls. Preferences live in the "RealMe" shared
    /// preferences, the same file LorraVikApplication stores the OneSignal player id in.
    /// </summary>
    public class PlatformService : IPlatformService
    {
        Context Context => Application.Context;

        LocationManager LocationManager => (LocationManager)Context.GetSystemService(Context.LocationService);

        public OS OS => OS.Android;

        /// <summary>
        /// Android has no network activity indicator, so these do nothing.
        /// </summary>
        public void ShowNetworkIndicator()
        {
        }

        public void HideNetworkIndicator()
        {
        }

        public string GetAppVersion()
        {
            return typeof(PlatformService).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// An id made on first use and kept in the preferences, so it lasts as long as the app's
        /// data.
        /// </summary>
        public string GetDeviceUDID()
        {
            var udid = GetPreference("DeviceUDID");
            if (string.IsNullOrEmpty(udid))
            {
                udid = Guid.NewGuid().ToString();
                SetPreference("DeviceUDID", udid);
            }
            return udid;
        }

        public string GetPreference(string key)
        {
            return Context.GetPreference(key);
        }

        public void SetPreference(string key, string value)
        {
            Context.SetPreference(key, value);
        }

        public bool DetectLocationService()
        {
            return LocationManager.IsProviderEnabled(LocationManager.GpsProvider) || LocationManager.IsProviderEnabled(LocationManager.NetworkProvider);
        }

        public bool IsNetworkAvailable()
        {
            return Mvx.Resolve<IMvxReachability>().IsHostReachable(AppConstants.ApiBaseUrl);
        }

        /// <summary>
        /// The last known fix, GPS before network; null when location is turned off or no fix is
        /// known.
        /// </summary>
        public Task<Location> GetLocation()
        {
            var fix = DetectLocationService() ? LocationManager.GetLastKnownLocation(LocationManager.GpsProvider) ?? LocationManager.GetLastKnownLocation(LocationManager.NetworkProvider) : null;
            return Task.FromResult(fix == null ? null : new Location { Latitude = fix.Latitude, Longtitude = fix.Longitude });
        }

        /// <summary>
        /// Nothing on Android asks for it, so it does nothing.
        /// </summary>
        public void VibrateAndSound()
        {
        }

        public void GoToLocationSettings()
        {
            Context.StartActivity(new Intent("android.settings.LOCATION_SOURCE_SETTINGS").AddFlags(ActivityFlags.NewTask));
        }

        public void OpenLink(string link)
        {
            Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)).AddFlags(ActivityFlags.NewTask));
        }

        /// <summary>
        /// Android registers for pushes through OneSignal's player id (GetPlayerId); no separate
        /// device token is kept.
        /// </summary>
        public string GetDeviceToken()
        {
            return null;
        }

        public string GetPlayerId()
        {
            return GetPreference("PlayerId");
        }

        /// <summary>
        /// Hands the mail to the user's e-mail app through the chooser; an empty cc is left out.
        /// </summary>
        public void SendEmail(string subject, string message, string email, string cc)
        {
            var intent = new Intent(Intent.ActionSend).SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new[] { email });
            if (!string.IsNullOrEmpty(cc))
            {
                intent.PutExtra(Intent.ExtraCc, new[] { cc });
            }
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, message);
            Context.StartActivity(Intent.CreateChooser(intent, "Send email").AddFlags(ActivityFlags.NewTask));
        }
    }
}
