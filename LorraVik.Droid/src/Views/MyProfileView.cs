/*
 * Profile screen activity. It gives itself to MyProfileViewModel as IMyProfileView, sets
 * view_my_profile and styles the back and edit buttons. The view model can show an image popup
 * through the PopupType overload of ShowPopup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Views;
using LorraVik.Core.Services;
using MvvmCross.Platform;
using Android.Provider;
using LorraVik.Core.Enums;
using Android.Support.V7.App;
using Android.Support.V4.Content;
using LorraVik.Droid.Services;
using Android.Graphics;
using Android.Content;
using Java.IO;
using MvvmCross.Plugins.File;
using LorraVik.Droid.Extensions;
using LorraVik.Droid.Views.Dialogs;

namespace LorraVik.Droid.Views
{
	/// <summary>
	/// AdjustResize shrinks the window above the soft keyboard so fields stay reachable;
	/// StateHidden keeps the keyboard closed when the screen opens.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class MyProfileView : BaseView<MyProfileViewModel>, IMyProfileView
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_edit).SetButtonEffectByFilter();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Set before the layout so the view model can call back into this view.
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_my_profile);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
			Init();
		 }

        public void ShowPopup(string title, string content, string textButton)
        {
        }

        public void ShowPopup(string title, string content, PopupType type, string textButton)
        {
            // Shown on the UI thread, with no action passed for the button.
            RunOnUiThread(() => new ImageDialog(this, Resource.Drawable.popup_image, title, content, textButton, null).Show());
        }
    }
}
