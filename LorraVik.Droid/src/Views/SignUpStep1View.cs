/*
 * First sign-up step. The activity shows view_signup_first for SignUpStep1ViewModel and gives
 * btn_back and btn_plus the shared button effect.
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
    public class SignUpStep1View : BaseView<SignUpStep1ViewModel>
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_plus).SetButtonEffectByFilter();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_signup_first);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Placed after base.OnCreate because the layout is inflated inside it.
            Init();

		}
    }
}
