/*
 * Collects the user's own gender and the gender they are interested in during sign-up, then stores
 * both in the cached sign-up request and navigates to SignUpStep1ViewModel. Init fills the choice
 * list, the two select commands only ask the attached view to show its pickers, and each gender
 * setter also notifies its display string so bindings stay in step.
 */
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;
using LorraVik.Core.Enums;

namespace LorraVik.Core.ViewModels
{
    public class OtherGenderViewModel : BaseViewModel
    {
        private Gender mYourGender;
        private Gender mInterestedGender;
        private MvxCommand mSelectYourGenderCommand;
        private MvxCommand mSelectInterestedGenderCommand;
        private MvxCommand mContinueCommand;
        /// <summary>
        /// Starts as an empty list rather than null, so bindings read before Init see no choices
        /// instead of failing.
        /// </summary>
        private List<Gender> mGenders = new List<Gender>();
        public OtherGenderViewModel(
            IPlatformService platformService,
            IProgressDialogService progressDialogService,
            IMessageboxService messageboxService,
            ICachingService cachingService,
            IAPIService apiService)
            : base(platformService, progressDialogService, messageboxService, cachingService, apiService)
        {
        }

        /// <summary>
        /// Must be assigned before either select command runs, since both call it without a null
        /// check.
        /// </summary>
        public IOtherGenderView View { get; set; }

        public Gender YourGender
        {
            get { return mYourGender; }
            set 
            {
                mYourGender = value;
                RaisePropertyChanged(() => YourGender);
                // YourGenderStr is derived from YourGender and has no setter of its own, so its
                // change is raised here.
                RaisePropertyChanged(() => YourGenderStr);
            }
        }

        public string YourGenderStr
        {
            get
            {
                // Unknown shows as empty text; any other value uses its enum name, e.g.
                // Gender.Female gives "Female".
                return YourGender == Gender.Unknown ? string.Empty : YourGender.ToString();
            }
        }

        public Gender InterestedGender
        {
            get { return mInterestedGender; }
            set 
            {
                mInterestedGender = value;
                RaisePropertyChanged(() => InterestedGender);
                RaisePropertyChanged(() => InterestedGenderStr);
            }
        }

        public string InterestedGenderStr
        {
            get
            {
                return InterestedGender == Gender.Unknown ? string.Empty : InterestedGender.ToString();
            }
        }

        public List<Gender> Genders
        {
            get { return mGenders; }
            set 
            {
                mGenders = value;
                RaisePropertyChanged(() => Genders);
            }
        }

        /// <summary>
        /// Replaces the list through the setter so bound pickers are notified; Unknown is not
        /// offered as a choice.
        /// </summary>
        public void Init()
        {
            var items = new List<Gender>();

            items.Add(Gender.Male);
            items.Add(Gender.Female);
            items.Add(Gender.Other);

            this.Genders = items;
        }

        public MvxCommand SelectYourGenderCommand
        {
            // Created on first access and reused on every later get.
            get { return mSelectYourGenderCommand ?? (mSelectYourGenderCommand = new MvxCommand(SelectYourGender)); }
        }

        private void SelectYourGender()
        {
            this.View.ShowSelectYourGender();
        }

        public MvxCommand SelectInterestedGenderCommand
        {
            get { return mSelectInterestedGenderCommand ?? (mSelectInterestedGenderCommand = new MvxCommand(SelectInterestedGender)); }
        }

        private void SelectInterestedGender()
        {
            this.View.ShowSelectInterestedGender();
        }

        public MvxCommand ContinueCommand
        {
            get { return mContinueCommand ?? (mContinueCommand = new MvxCommand(Continue)); }
        }

        private void Continue()
        {
            // Copies the current selections as they are, including Unknown if none was picked,
            // before navigating away.
            mCachingService.SignUpRequest.Gender = YourGender;
            mCachingService.SignUpRequest.InterestedInGender = InterestedGender;
            ShowViewModel<SignUpStep1ViewModel>();
        }
    }
}
