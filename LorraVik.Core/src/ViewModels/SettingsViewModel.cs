/*
 * Backs a settings screen. The e-mail field is seeded from the cached user profile. Saving sends
 * only a changed e-mail and a matching password to the API, then refreshes the cached profile and
 * closes the view. Logout unregisters the device, removes the stored user data and resets
 * navigation to the landing view, and a third command opens a support e-mail. Each command is
 * created lazily and kept in its field, so bindings get the same instance every time.
 */
using System;
using System.Collections.Generic;
using LorraVik.Core.Services;
using Plugin.Settings;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels
{
	public class SettingsViewModel : BaseViewModel
	{
		string mEmail;
		string mPassword;
		string mConfirmPassword;

		string mail;
		string password;
		private MvxCommand mSaveCommand;
		private MvxCommand mLogoutCommand;
		private MvxCommand mContactSupportCommand;

		public SettingsViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService) 
			: base (platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
			
		}

		public string Email
		{
			get { return mEmail; }
			set { mEmail = value;
				RaisePropertyChanged("Email"); }
		}

		public string Password
		{
			get { return mPassword; }
			set { mPassword = value;
				RaisePropertyChanged("Password"); }
		}

		public string ConfirmPassword
		{
			get { return mConfirmPassword; }
			set { mConfirmPassword = value;
				RaisePropertyChanged("ConfirmPassword"); }
		}

		/// <summary>
		/// Copies the cached profile e-mail, which is the same value Save later compares against to
		/// detect an unchanged address.
		/// </summary>
		public void Init()
		{
			Email = mCachingService.UserProfile.Email;
		}

		#region Commands		
		public MvxCommand SaveCommand
		{
			get {
				mSaveCommand = mSaveCommand ?? new MvxCommand(Save);
				return mSaveCommand;
			}
		}

		async void Save()
		{
			// When nothing has changed (the e-mail matches the cache and both password fields are
			// empty), the view closes with no API call.
			if (Email.Equals(mCachingService.UserProfile.Email) && String.IsNullOrEmpty(Password) && String.IsNullOrEmpty(ConfirmPassword))
			{
				Close(this);
				return;
			}

			// Passwords are compared only if either field has text. For example, "abc" against an
			// empty confirmation shows the mismatch message and returns before any request.
			if (!String.IsNullOrEmpty(Password) || !String.IsNullOrEmpty(ConfirmPassword))
			{
				if (!String.Equals(Password, ConfirmPassword))
				{
					mMessageBoxService.ShowCustom("You passwords do not match.", "Got It", () =>
					{
						return;
					});

					return;
				}
			}

			// Only a changed e-mail and a confirmed password are sent; each is null otherwise.
			mail = null;
			password = null;
			if (!Email.Equals(mCachingService.UserProfile.Email))
			{
				mail = Email;
			}

			if (Password != null && ConfirmPassword != null && Password.Equals(ConfirmPassword))
			{
				password = Password;
			}

			mProgressDialogService.ShowProgressDialog("");
			mPlatformService.ShowNetworkIndicator();

			var result = await mApiService.UpdateSetting(mail, password);
			// On success the profile is fetched again so the cache holds the new e-mail. A null
			// profile leaves the old cached one in place, and dismissing the message closes the
			// view.
			if (result)
			{
				var profile = await mApiService.GetProfile();
				mProgressDialogService.HideProgressDialog();
				mPlatformService.HideNetworkIndicator();

				if (profile != null)
				{
					mCachingService.UserProfile = profile;
				}

				mMessageBoxService.ShowCustom("Your settings have been saved.", "Got It", () => 
				{
					Close(this);
				});
			}

			// This is reached whether or not the update succeeded, so a false result also hides
			// the progress dialog and the indicator.
			mProgressDialogService.HideProgressDialog();
			mPlatformService.HideNetworkIndicator();
		}

		public MvxCommand LogoutCommand
		{
			get {
				mLogoutCommand = mLogoutCommand ?? new MvxCommand(Logout);
				return mLogoutCommand;
			}
		}

		async void Logout()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog("");

			// Logout carries on whatever the deletion returns: the stored "UserData" setting is
			// removed and the navigation stack is cleared.
			var success = await mApiService.DeleteDevice(mPlatformService.GetPlayerId());
			CrossSettings.Current.Remove("UserData");

			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();

			ClearStackAndShowViewModel<LandingViewModel>();
		}

		public MvxCommand ContactSupportCommand
		{
			get
			{
				mContactSupportCommand = mContactSupportCommand ?? new MvxCommand(ContactSupport);
				return mContactSupportCommand;
			}
		}

		/// <summary>
		/// Hands the support address to the platform service, with no view-model state involved.
		/// </summary>
		void ContactSupport()
		{
			mPlatformService.SendEmail("", "", "support@app.example", "");
		}
		#endregion
	}
}
