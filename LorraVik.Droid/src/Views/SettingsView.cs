/*
 * Settings screen activity. view_settings becomes the content when SettingsViewModel is attached,
 * and Init then applies the button effect to the back, discovery and privacy buttons.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using Android.Graphics.Drawables;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class SettingsView : BaseView<SettingsViewModel>
    {
        public void Init()
        {
            FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_discovery).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_privacy).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_settings);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Must follow base.OnCreate, during which OnViewModelSet inflates the layout these
            // buttons live in.
            Init();
		}
    }
}
