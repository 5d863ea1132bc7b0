/*
 * Drives the second sign-up screen, where the user enters a name and picks an age from 18 to 80,
 * which Init fills in. Finish validates the pair and signs up, taking email, password, avatar and
 * the two genders from the request cached by the earlier step. On success, HandleUser saves the
 * token and expiry to settings, sends location and player id, loads the profile, caches it and
 * moves to MainViewModel. Init must run before the age list is shown, and View must be set before
 * FinishCommand runs.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.Validators;
using FluentValidation.Results;

namespace LorraVik.Core.ViewModels
{
    public class SignUpStep2ViewModel : BaseViewModel
    {
        public SignUpStep2ViewModel(IPlatformService platformService,
            IProgressDialogService progressDialogService,
            IMessageboxService messageboxService,
            ICachingService cachingService,
            IAPIService apiService
        ) : base(platformService, progressDialogService, messageboxService, cachingService, apiService) { }

        /// <summary>
        /// Finish calls HideKeyboard on it first, so a null View throws before any sign-up work.
        /// </summary>
        public ISignUpStep2View View { get; set; }

        string mYourName;
        int mYourAge;
        /// <summary>
        /// Starts empty and Init appends to it, so calling Init twice repeats every age.
        /// </summary>
        List<int> mAges = new List<int>();

        MvxCommand<int> mAgeItemClickCommand;
        MvxCommand mFinishCommand;
        MvxCommand mGotoTermOfServiceCommand;

        public string YourName
        {
            get
            {
                return mYourName;
            }
            set
            {
                mYourName = value;
                RaisePropertyChanged(() => YourName);
            }
        }

        public int YourAge
        {
            get
            {
                return mYourAge;
            }
            set
            {
                mYourAge = value;
                RaisePropertyChanged(() => YourAge);
                // AgeStr is derived from YourAge, so its binding must be refreshed here too.
                RaisePropertyChanged(() => AgeStr);
            }
        }

        public List<int> Ages
        {
            get
            {
                return mAges;
            }
            set
            {
                mAges = value;
                RaisePropertyChanged(() => Ages);
            }
        }

        public string AgeStr
        {
            get
            {
                // The default 0 means no pick yet and shows as empty text; 25 shows as "25".
                if(YourAge <= 0)
                {
                    return string.Empty;
                }
                return YourAge.ToString();
            }
        }

        public void Init()
        {
            // Adds 18 through 80 inclusive, 63 entries, through the getter, so no change
            // notification is raised for them.
            for(var i = 18; i < 81; i++)
            {
                Ages.Add(i);
            }
        }

        public MvxCommand<int> AgeItemClickCommand
        {
            get
            {
                // Built on first access and then reused for every later binding.
                if( mAgeItemClickCommand == null)
                {
                    mAgeItemClickCommand = new MvxCommand<int>(AgeItemClick);
                }
                return mAgeItemClickCommand;
            }
        }
        async void AgeItemClick(int age)
        {
            YourAge = age;
        }

        public MvxCommand FinishCommand
        {
            get
            {
                if(mFinishCommand == null)
                {
                    mFinishCommand = new MvxCommand(Finish);
                }
                return mFinishCommand;
            }
        }
        async void Finish()
        {
            View.HideKeyboard();

            // Indicators go up before validation so both branches meet the hide calls at the end.
            mPlatformService.ShowNetworkIndicator();
            mProgressDialogService.ShowProgressDialog(string.Empty);

            SignUpStep2Object signUpObject = new SignUpStep2Object
            {
                FullName = YourName,
                Age = YourAge,
            };

            SignUpStep2Validator signUpValidator = new SignUpStep2Validator();
            ValidationResult result = signUpValidator.Validate(signUpObject);

            // Only the first validation error is shown to the user.
            if (result.IsValid)
            {
                // The cached SignUpRequest must already hold the earlier step's data; its gender
                // values are passed as ints.
                var userData = await mApiService.SignUp(
                    mCachingService.SignUpRequest.Email,
                    mCachingService.SignUpRequest.Password,
                    YourName,
                    YourAge,
                    mCachingService.SignUpRequest.AvatarUrl,
                    (int)mCachingService.SignUpRequest.Gender,
                    (int)mCachingService.SignUpRequest.InterestedInGender
                );

                // A null response skips HandleUser, leaving the user on this screen once the
                // indicators are hidden.
                if (userData != null)
                {
                    // Exp goes through the DateTime(long) constructor, so it is read as ticks: 0
                    // gives DateTime.MinValue.
                    await HandleUser(userData.Token, new DateTime(userData.Exp));
                }
            }
            else
            {
                mMessageBoxService.ShowToast(result.Errors[0].ErrorMessage);
            }
            // When HandleUser ran, these repeat its own hide calls.
            mPlatformService.HideNetworkIndicator();
            mProgressDialogService.HideProgressDialog();
        }

        public MvxCommand GotoTermOfServiceCommand
        {
            get
            {
                if(mGotoTermOfServiceCommand == null)
                {
                    mGotoTermOfServiceCommand = new MvxCommand(GotoTermOfService);
                }
                return mGotoTermOfServiceCommand;
            }
        }
        void GotoTermOfService()
        {
            mPlatformService.OpenLink("https://terms.example/lorraviks/");
        }

        async Task HandleUser(string token, DateTime expdate)
        {
            // Token and expiry are saved before any later call can fail; ToLocalTime treats the
            // unspecified-kind expiry as UTC.
            Plugin.Settings.CrossSettings.Current.AddOrUpdateValue<string>("UserData", token);
            Plugin.Settings.CrossSettings.Current.AddOrUpdateValue<DateTime>("UserExp", expdate.ToLocalTime());

            Location location = await mPlatformService.GetLocation();

            // Location is optional; without one the update is skipped and sign-up still goes on.
            if (location != null)
            {
                await mApiService.UpdateLocation(location.Latitude, location.Longtitude);
            }

            mApiService.NotifyDevice(mPlatformService.GetPlayerId());

            UserProfile userProfile = await mApiService.GetProfile();

            mPlatformService.HideNetworkIndicator();
            mProgressDialogService.HideProgressDialog();

            // Navigation happens only with a loaded profile, which is cached first for use by
            // later screens.
            if (userProfile != null)
            {
                mCachingService.UserProfile = userProfile;
                ShowViewModel<MainViewModel>();
            }
        }
    }
}
