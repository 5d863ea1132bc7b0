/*
 * Sign-in screen activity. It sets view_signin once SignInViewModel is attached and applies
 * SetButtonEffectByFilter to btn_back, text1 and btn_login.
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
    public class SignInView : BaseView<SignInViewModel>
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.text1).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_login).SetButtonEffectByFilter();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_signin);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // The three views exist only after base.OnCreate has run OnViewModelSet, so Init comes
            // second.
            Init();
        }
    }
}
