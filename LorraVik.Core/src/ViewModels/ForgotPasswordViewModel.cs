/*
 * Lets a user request a password reset by email. The bound Email is checked with IsValidEmail,
 * then the API's ResetPassword is awaited while a network indicator and progress dialog are shown.
 * A true result brings up a confirmation message whose button navigates to sign-in; an invalid
 * address gets a toast instead.
 */
using System;
using FluentValidation.Results;
using LorraVik.Core.Extensions;
using LorraVik.Core.Services;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels
{
	public class ForgotPasswordViewModel : BaseViewModel
	{
		private string mEmail;

		private MvxCommand mSubmitCommand;

		public ForgotPasswordViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService) : base(platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
		}

		public string Email
		{
			get { return mEmail; }
			set { mEmail = value; RaisePropertyChanged(() => Email); }
		}
		public void Init()
		{
		}

		public MvxCommand SubmitCommand
		{
			get
			{
				// Created on first read and reused, so bindings always get the same command
				// instance.
				mSubmitCommand = mSubmitCommand ?? new MvxCommand(Submit);
				return mSubmitCommand;
			}
		}

		private async void Submit()
		{
			if (Email.IsValidEmail())
			{
				mPlatformService.ShowNetworkIndicator();
				mProgressDialogService.ShowProgressDialog("");

				var result = await mApiService.ResetPassword(Email);

				// Both indicators are hidden whether or not the reset succeeded; a false result
				// shows no message at all.
				mPlatformService.HideNetworkIndicator();
				mProgressDialogService.HideProgressDialog();

				if (result)
				{
					mMessageBoxService.ShowCustom("We just sent you an email to reset your password.", "Got it", () => {
						ShowViewModel<SignInViewModel>();
					});
				}
			}
			else
			{
				mMessageBoxService.ShowToast("Please enter valid email");
			}
		}
	}
}
