/*
 * Backs a discovery settings screen. Init fills the fixed distance and gender choice lists, then
 * loads the saved setting from the API into Distance and Gender, whose setters also notify their
 * display strings. On leaving, GoBack asks whether to save: "No" navigates back at once, while
 * "Yes" sends the current values to the API, publishes a refresh request for MainViewModel if that
 * succeeded, and navigates back either way. The network indicator and progress dialog are shown
 * around each API call.
 */
using System;
using System.Collections.Generic;
using LorraVik.Core.Services;
using LorraVik.Core.Models;
using LorraVik.Core.Enums;
using LorraVik.Core.Messengers;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace LorraVik.Core.ViewModels
{
	public class DiscoverySettingsViewModel : BaseViewModel
	{
		#region Constructor

		public DiscoverySettingsViewModel (IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService)
            : base(platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
		}

		#endregion

		#region Presentation Properties

		private int mDistance;

        public int Distance
        {
            get { return mDistance; }

            set
            {
                mDistance = value;

                RaisePropertyChanged ("Distance");

                // DistanceStr is derived from Distance, so it must be raised here too or bound
                // text would stay stale.
                RaisePropertyChanged(() => DistanceStr);
            }
        }

        private Gender mGender;

        public Gender Gender
        {
            get { return mGender; }

            set
            {
                mGender = value;

                RaisePropertyChanged("Gender");

                // GenderStr is derived from Gender and is raised for the same reason.
                RaisePropertyChanged(() => GenderStr);
            }
        }

        public string DistanceStr
        {
            get
            {
                // Zero means no distance limit, so it reads "All Users"; for example, 50 gives "50
                // miles".
                return Distance == 0 ? "All Users" : $"{Distance} miles";
            }
        }

        public string GenderStr
        {
            get
            {
                // Shows the enum member name, so Gender.All reads "All".
                return Gender.ToString();
            }
        }

        public List<int> Distances { get; set;}

        public List<Gender> Genders { get; set;}

        #endregion

        #region Methods

        public async void Init()
        {
            var distances = new List<int>();
            distances.Add(1000);
            distances.Add(500);
            distances.Add(400);
            distances.Add(300);
            distances.Add(200);
            distances.Add(100);
            distances.Add(75);
            distances.Add(50);
            distances.Add(40);
            distances.Add(30);
            distances.Add(20);
            distances.Add(10);
            // Zero is offered as the last choice and displays as "All Users" through DistanceStr.
            distances.Add(0);

            Distances = distances;

            var genders = new List<Gender>();
            genders.Add(Gender.Male);
            genders.Add(Gender.Female);
            genders.Add(Gender.All);

            Genders = genders;

            // Both choice lists are assigned before this point, so they exist while the settings
            // load.
            mPlatformService.ShowNetworkIndicator();
            mProgressDialogService.ShowProgressDialog("");

            var discoverySettings = await mApiService.GetDiscoverySetting();

            mPlatformService.HideNetworkIndicator();
            mProgressDialogService.HideProgressDialog();

            // With no settings returned, Distance and Gender keep their current values.
            if (discoverySettings != null) {
                Distance = discoverySettings.Distance;
                Gender = discoverySettings.InterestedGender;
            }
        }

        #endregion

        #region Commands

        protected override async void GoBack ()
        {
            mMessageBoxService.ShowCustomTwoOption("Do you want to save any changes you made to your discovery settings?", "No", "Yes", () =>
                base.GoBack (), async () =>
            {
                mPlatformService.ShowNetworkIndicator();
                mProgressDialogService.ShowProgressDialog("");
                // Gender is sent as its underlying integer value.
                var success = await mApiService.UpdateDiscoverySettings(Distance, (int)Gender);
                mPlatformService.HideNetworkIndicator();
                mProgressDialogService.HideProgressDialog();

                if (success) {
                    // The message names MainViewModel as its target, so that view model reloads
                    // its data after the save.
                    var action = new ViewModelAction
                    {
                        ActionType = ViewModelActionType.RefreshData,
                        Data = true,
                        ViewModelType = typeof(MainViewModel)
                    };
                    Mvx.Resolve<IMvxMessenger>().Publish(new ViewModelActionMessage(this, action));
                }
                // Runs whether or not the update succeeded.
                base.GoBack();
            });
        }

        #endregion
    }
}
