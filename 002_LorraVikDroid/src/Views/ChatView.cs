using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using LorraVik.Droid.Views.Dialogs;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Core.ViewModels.Items;
using Android.Views;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	/// <summary>
	/// StateHidden keeps the keyboard closed when the chat opens.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ChatView : BaseView<ChatViewModel>
    {
        /// <summary>
        /// Must run after SetContentView in OnViewModelSet, otherwise FindViewById returns null.
        /// </summary>
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter("#66000000");
			FindViewById(Resource.Id.btn_replies).SetButtonEffectByFilter("#66000000");
			var btn = FindViewById(Resource.Id.btn_settings);
			btn.SetButtonEffectByFilter("#66000000");

			btn.Click += (sender, args) => 
			{
				// A new dialog is built on each tap, and the report and block actions currently do
				// nothing.
				var dialog = new ChatSettingsDialog(this);

				dialog.ReportUserClick += () => { };

				dialog.BlockUserClick += () => { };

				dialog.Show();
			};
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_chat);
         	
        }

        /// <summary>
        /// base.OnCreate sets the view model and content view, so Init has to come after it.
        /// </summary>
        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
		}
    }
}
