/*
 * Picks the first real screen after a fixed pause. With saved "UserData" it refreshes the
 * location, registers the device and loads the profile, opening MainViewModel on success and
 * LandingViewModel otherwise. Without saved data, LandingViewModel opens directly.
 */
using System.Threading.Tasks;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using Plugin.Settings;

namespace LorraVik.Core.ViewModels
{
	public class SplashScreenViewModel : BaseViewModel
	{
		public SplashScreenViewModel (IPlatformService platformService,
		    IProgressDialogService progressDialogService,
		    IMessageboxService messageboxService,
		    ICachingService cachingService,
		    IAPIService apiService)
			: base (platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
		}

		public async void Init ()
		{
			// Android waits AppConstants.TimeDelayView first, so its total pause is that value
			// plus 2000 ms.
			if (mPlatformService.OS == OS.Android)
			{
				await Task.Delay (AppConstants.TimeDelayView);
			}
			await Task.Delay (2000);

			var userData = CrossSettings.Current.GetValueOrDefault<string> ("UserData", null);
			if (!string.IsNullOrEmpty(userData))
			{
				var location = await mPlatformService.GetLocation();

				if (location != null) //Check null if access location denied.
				{
					await mApiService.UpdateLocation (location.Latitude, location.Longtitude);
				}

				mApiService.NotifyDevice(mPlatformService.GetPlayerId());
				var userProfile = await mApiService.GetProfile ();
				mPlatformService.HideNetworkIndicator ();
				mProgressDialogService.HideProgressDialog ();
				// A null profile sends the user to landing even though UserData is saved. The
				// profile is cached before navigating, so it is already in the caching service
				// when MainViewModel opens.
				if (userProfile != null)
				{
					mCachingService.UserProfile = userProfile;
					ShowViewModel<MainViewModel> ();

				}
				else
				{
					ShowViewModel<LandingViewModel> ();
				}
			}
			else
			{
				ShowViewModel<LandingViewModel> ();
			}
		}


	}
}
