/*
 * Signs a user in. Email and Password are wrapped in a SignInObject and checked by
 * SignInValidator, then the API's SignIn is awaited behind a network indicator and progress
 * dialog. A response hands its token and expiry to HandleUser, which stores them in CrossSettings,
 * sends location and device id, loads the profile into the caching service and navigates to the
 * main screen. A separate command opens the forgot-password screen.
 */
using System;
using System.Threading.Tasks;
using LorraVik.Core.Models;
using FluentValidation.Results;
using LorraVik.Core.Services;
using LorraVik.Core.Validators;
using MvvmCross.Core.ViewModels;
using Plugin.Settings;

namespace LorraVik.Core.ViewModels
{
	public class SignInViewModel : BaseViewModel
	{
		private string mEmail;
		private string mPassword;

		private MvxCommand mSubmitCommand;
		private MvxCommand mForgotPasswordCommand;

		public SignInViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService)
			: base(platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
		}

		public string Email
		{
			get { return mEmail; }
			set { mEmail = value; RaisePropertyChanged(() => Email); }
		}

		public string Password
		{
			get { return mPassword; }
			set { mPassword = value; RaisePropertyChanged(() => Password); }
		}

		public void Init()
		{
		}

		public MvxCommand SubmitCommand
		{
			get
			{
				mSubmitCommand = mSubmitCommand ?? new MvxCommand(Submit);
				return mSubmitCommand;
			}
		}

		private async void Submit()
		{
			var viewModel = new SignInObject { Email = Email, Password = Password };
			var validator = new SignInValidator();
			var result = validator.Validate(viewModel);

			if (result.IsValid)
			{
				mPlatformService.ShowNetworkIndicator();
				mProgressDialogService.ShowProgressDialog("");

				var response = await mApiService.SignIn(Email, Password);

				if (response != null)
				{
					// Exp goes to the DateTime(long) constructor, so it is read as ticks; the
					// resulting Unspecified-kind value is treated as UTC by ToLocalTime in
					// HandleUser.
					await HandleUser(response.Token, new DateTime(response.Exp));
				}
				else
				{
					mMessageBoxService.ShowCustom("We couldn't verify your login info. Check our email and password!", "Got it", () => { });
				}

				mPlatformService.HideNetworkIndicator();
				mProgressDialogService.HideProgressDialog();
			}
			else
			{
				// Only the first validation error is shown, even when several fields fail.
				mMessageBoxService.ShowToast(result.Errors[0].ErrorMessage);
			}
		}

		public MvxCommand ForgotPasswordCommand
		{
			get
			{
				mForgotPasswordCommand = mForgotPasswordCommand ?? new MvxCommand(ForgotPassword);
				return mForgotPasswordCommand;
			}
		}

		private void ForgotPassword()
		{
			ShowViewModel<ForgotPasswordViewModel>();
		}

		private async Task HandleUser(string token, DateTime expDate)
		{
			CrossSettings.Current.AddOrUpdateValue("UserData", token);
			CrossSettings.Current.AddOrUpdateValue("UserExp", expDate.ToLocalTime());

			var location = await mPlatformService.GetLocation();
			if (location != null)
				await mApiService.UpdateLocation(location.Latitude, location.Longtitude);

			// Not awaited, so the profile request does not wait for it.
			mApiService.NotifyDevice(mPlatformService.GetPlayerId());

			UserProfile profile = await mApiService.GetProfile();

			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();

			// With no profile the indicators are already hidden but no navigation happens, leaving
			// the user on the sign-in screen.
			if (profile != null)
			{
				mCachingService.UserProfile = profile;

				ShowViewModel<MainViewModel>();
			}
		}
	}
}
