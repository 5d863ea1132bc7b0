/*
 * Runs the first sign-up step, where a photo is uploaded as soon as it is picked and the user
 * enters an email and password. Continue requires an uploaded photo URL, validates the fields, and
 * asks the API whether the email is free. Only then does it copy email, password and AvatarUrl
 * into the cached SignUpRequest made by LandingViewModel.Init and move to step two. Delete resets
 * only the local photo state.
 */
using LorraVik.Core.Services;
using LorraVik.Core.Validators;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace LorraVik.Core.ViewModels
{
	public class SignUpStep1ViewModel : BaseViewModel
	{
		private IImageService mImageService;
		public SignUpStep1ViewModel (IPlatformService platformService,
			IProgressDialogService progressDialogService,
			IMessageboxService messageboxService,
			ICachingService cachingService,
			IAPIService apiService)
			: base (platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
			mImageService = Mvx.Resolve<IImageService> ();
		}

		private string mEmail;
		public string Email 
		{
			get { return mEmail; }
			set 
			{
				mEmail = value;
				RaisePropertyChanged("Email");
			}
		}

		private string mPassword;
		public string Password 
		{
			get { return mPassword; }
			set { mPassword = value;
				RaisePropertyChanged("Password");
			}
		}

		private string mAvatarUrl;
		public string AvatarUrl
		{
			get { return mAvatarUrl; }
			set 
			{ 
				mAvatarUrl = value;
				RaisePropertyChanged("AvatarUrl");
			}
		}

		private byte[] mAvatar;
		public byte[] Avatar
		{
			get { return mAvatar; }
			set 
			{ 
				mAvatar = value;
				RaisePropertyChanged("Avatar");
			}
		}

		private bool mHasAvatar;
		public bool HasAvatar
		{
			get { return mHasAvatar; }
			set 
			{ 
				mHasAvatar = value;
				RaisePropertyChanged("HasAvatar");
			}
		}






		public void Init()
		{
			
		}

		private MvxCommand mContinueCommand;
		public MvxCommand ContinueCommand
		{
			get
			{
				if (mContinueCommand == null)
				{
					mContinueCommand = new MvxCommand (Continue);
				}
				return mContinueCommand;
			}
		}



		private async void Continue()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog ("");
			// AvatarUrl is set only after a successful upload, so an empty value means there is no
			// photo. Both indicators are hidden before this early return because the hide calls at
			// the end are skipped.
			if (string.IsNullOrEmpty (AvatarUrl)) 
			{
				mMessageBoxService.ShowCustom ("Hey! Please add a photo of yourself first.","Got it",() => 
					{

					});
				mPlatformService.HideNetworkIndicator ();
				mProgressDialogService.HideProgressDialog ();
				return;
			}
			var model = new SignUpStep1Object
			{
				Email = Email,
				Password = Password
			};
			var validator = new SignUpStep1Validator ();
			var result = validator.Validate (model);
			if (result.IsValid) 
			{
				// This runs only when local validation passes. A false result means the address is
				// taken, and the cached request is left unchanged.
				var valid = await mApiService.ValidateEmail (Email);
				if (valid) 
				{
					mCachingService.SignUpRequest.Email = Email;
					mCachingService.SignUpRequest.Password = Password;
					mCachingService.SignUpRequest.AvatarUrl = AvatarUrl;
					ShowViewModel<SignUpStep2ViewModel> ();
				} 
				else
				{
					mMessageBoxService.ShowCustom ("Sorry, that email is already taken!", "Got it", () => 
						{

						});
				}
			} 
			else
			{
				// Only the first error is shown, so with both fields invalid the user sees one
				// message per tap.
				mMessageBoxService.ShowToast (result.Errors [0].ErrorMessage);
			}
			// Every path except the missing-photo return reaches this point, including the branch
			// that navigates.
			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog ();

		}

		private MvxCommand mAddPhotoCommand;
		public MvxCommand AddPhotoCommand
		{
			get
			{
				if (mAddPhotoCommand == null)
				{
					mAddPhotoCommand = new MvxCommand (AddPhoto);
				}
				return mAddPhotoCommand;
			}
		}

		private async void AddPhoto ()
		{
			// A true result takes a new picture and false opens the library. A null image from
			// either leaves all photo state unchanged.
			var takePhoto = await mMessageBoxService.ShowTwoOptions ("Add a Selfie", "", "Choose from Camera Roll", "Take a pic");
			byte[] avatar = takePhoto ? await mImageService.TakePicture() : await mImageService.SelectFromLibrary();
			if (avatar != null)
			{
				mProgressDialogService.ShowProgressDialog ("");
				mPlatformService.ShowNetworkIndicator ();
				var result = await mApiService.Uploadfile (avatar);
				mProgressDialogService.HideProgressDialog ();
				mPlatformService.HideNetworkIndicator ();
				// A null upload result clears HasAvatar but does not clear AvatarUrl or Avatar
				// from an earlier upload.
				if (result != null) 
				{
					// The server's FileName becomes the URL that Continue later stores in the
					// request.
					AvatarUrl = result.FileName;
					HasAvatar = true;
					Avatar = avatar;
				} 
				else
				{
					HasAvatar = false;
				}
			}
		}

		private MvxCommand mDeleteCommand;
		public MvxCommand DeleteCommand
		{
			get
			{
				if (mDeleteCommand == null)
				{
					mDeleteCommand = new MvxCommand (Delete);
				}
				return mDeleteCommand;
			}
		}

		/// <summary>
		/// Only local properties are reset and no API call is made. The empty AvatarUrl makes
		/// Continue ask for a photo again.
		/// </summary>
		private void Delete ()
		{
			HasAvatar = false;
			AvatarUrl = string.Empty;
			Avatar = null;
		}
	}
}
