/*
 * Activity for the forgot-password screen. It pairs view_forgot_password with
 * ForgotPasswordViewModel and gives the back button and text1 the shared button effect.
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
    public class ForgotPasswordView : BaseView<ForgotPasswordViewModel>
    {
        public void Init()
        {
            FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.text1).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_forgot_password);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Init follows base.OnCreate because the content view exists only once OnViewModelSet
            // has run inside it.
            Init();
        }
    }
}
