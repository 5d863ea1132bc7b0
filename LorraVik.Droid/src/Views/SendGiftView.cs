/*
 * Send-gift screen activity. It registers itself as the view model's ISendGiftView, sets
 * view_send_gift, styles the back button and lets the view model show an image popup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.Enums;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Views;
using LorraVik.Droid.Extensions;
using LorraVik.Droid.Views.Dialogs;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class SendGiftView : BaseView<SendGiftViewModel>, ISendGiftView
    {
        public void Init()
        {
            FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_send_gift);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
		}

        public void ShowPopup(string title, string content, PopupType type, string textButton, System.Action action)
        {
            // Builds the dialog on the UI thread and passes it the caller's title, text, button
            // label and action.
            RunOnUiThread(() => new ImageDialog(this, Resource.Drawable.popup_image, title, content, textButton, action).Show());
        }
    }
}
