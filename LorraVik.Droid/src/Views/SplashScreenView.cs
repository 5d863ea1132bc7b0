using Android.App;
using Android.Content.PM;
using Android.OS;
using LorraVik.Core.ViewModels;

namespace LorraVik.Droid.Views
{
	/// <summary>
	/// The launcher screen. Its view model waits, then opens main or landing; NoHistory keeps the
	/// splash out of the back stack.
	/// </summary>
	[Activity(MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class SplashScreenView : BaseView<SplashScreenViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_splash_screen);
        }
    }
}
