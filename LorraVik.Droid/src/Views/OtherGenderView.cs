/*
 * Screen for choosing genders. The view model calls ShowSelectYourGender or
 * ShowSelectInterestedGender through IOtherGenderView. Each opens a list dialog of
 * ViewModel.Genders, and the chosen entry is written to YourGender or InterestedGender.
 */
using System;
using System.Linq;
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

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class OtherGenderView : BaseView<OtherGenderViewModel>, IOtherGenderView
    {
        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_next).SetButtonEffectByFilter();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_other_gender);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
		}

        public void ShowSelectYourGender()
        {
            // Only the title and the target differ per caller; the lambda decides which view model
            // property takes the choice.
            ShowSelectGender("Your gender", gender => ViewModel.YourGender = gender);
        }

        public void ShowSelectInterestedGender()
        {
            ShowSelectGender("Interested in", gender => ViewModel.InterestedGender = gender);
        }

        /// <summary>
        /// Lists ViewModel.Genders; the picked one goes to select.
        /// </summary>
        void ShowSelectGender(string title, Action<Gender> select)
        {
            // Read once, so the labels and the lookup on tap use the same list.
            var genders = ViewModel.Genders;
            new AlertDialog.Builder(this)
                .SetTitle(title)
                .SetItems(genders.Select(gender => gender.ToString()).ToArray(), (sender, args) => select(genders[args.Which]))
                .Show();
        }
    }
}
