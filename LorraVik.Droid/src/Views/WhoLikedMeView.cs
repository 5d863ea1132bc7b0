/*
 * The screen behind WhoLikedMeViewModel, in portrait. It hands itself to its view model as View
 * and inflates its layout, and once created it gives its back and trial buttons their pressed
 * effect. The view model asks it for popups through ShowPopup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using LorraVik.Core.Enums;
using LorraVik.Core.ViewModels;
using LorraVik.Droid.Extensions;
using LorraVik.Droid.Views.Dialogs;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class WhoLikedMeView : BaseView<WhoLikedMeViewModel>, IWhoLikedMeView
    {
        /// <summary>
        /// Tints the back and trial buttons; the list is bound.
        /// </summary>
        public void Init()
        {
            FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_start_trial).SetButtonEffectByFilter();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_who_liked_me);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
        }

        public void ShowPopup(string title, string content, PopupType type, string textButton)
        {
            // RunOnUiThread lets the view model ask for a popup from a background task; each popup
            // shows the popup_image drawable.
            RunOnUiThread(() => new ImageDialog(this, Resource.Drawable.popup_image, title, content, textButton, null).Show());
        }
    }
}
