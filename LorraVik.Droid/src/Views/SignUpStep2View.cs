/*
 * Second sign-up step. The activity shows view_signup_second, styles btn_back and btn_add, and
 * hands itself to SignUpStep2ViewModel so the view model can close the keyboard through
 * HideKeyboard.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Graphics.Drawables;
using Android.Views;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class SignUpStep2View : BaseView<SignUpStep2ViewModel>, ISignUpStep2View
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_add).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_signup_second);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
		}

        public void HideKeyboard()
        {
            // CurrentFocus is null when no view holds focus, and then there is nothing to hide.
            // Otherwise the focused view's window token tells HideKeyboardFromWindow which window
            // to act on.
            if (CurrentFocus != null)
            {
                this.HideKeyboardFromWindow(CurrentFocus.WindowToken);
            }
        }
    }
}
