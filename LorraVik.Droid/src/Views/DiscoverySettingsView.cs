/*
 * Activity for the discovery settings screen. Once MvvmCross attaches DiscoverySettingsViewModel
 * the layout is set, and OnCreate then applies the button effect to the back button.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Core.Enums;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class DiscoverySettingsView : BaseView<DiscoverySettingsViewModel>
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The layout is inflated here, inside base.OnCreate, which is why Init can find
            // btn_back afterwards.
            SetContentView(Resource.Layout.view_discovery_settings);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
		 }
    }
}
