/*
 * Activity for the matches screen. It only sets view_my_matches as its content once
 * MyMatchesViewModel is attached; its Init has no setup to perform.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Core.ViewModels.Items;
using System.Timers;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class MyMatchesView : BaseView<MyMatchesViewModel>
    {
        
		public void Init()
        {
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.view_my_matches);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Keeps the same order as the other screens: base.OnCreate comes first, and it
            // attaches the view model and the layout.
            Init();
        }
    }
}
