/*
 * Activity for the landing screen. view_landing becomes the content when the view model is set,
 * and Init then gives the help, login, join and privacy buttons the SetButtonEffectByFilter
 * effect.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class LandingView : BaseView<LandingViewModel>
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_help).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_login).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_join_free).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_privacy).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_landing);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Runs after base.OnCreate; before that the layout is not inflated and the four
            // FindViewById calls would return null.
            Init();
        }
    }
}
