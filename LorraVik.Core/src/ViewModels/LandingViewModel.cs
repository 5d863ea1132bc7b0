/*
 * Starts the sign-up flow. Init puts a fresh SignUpRequest in the caching service, and each gender
 * command fills its Gender and InterestedInGender before opening the first sign-up step, which
 * later adds email, password and photo to the same request. The other two commands only navigate,
 * to sign-in or to the other-gender screen, and leave the request untouched.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Services;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels
{
	public class LandingViewModel : BaseViewModel
	{
		public LandingViewModel (IPlatformService platformService,
		                         IProgressDialogService progressDialogService,
		                         IMessageboxService messageboxService,
		                         ICachingService cachingService,
		                         IAPIService apiService)
			: base (platformService, progressDialogService, messageboxService, cachingService, apiService)
		{}

		/// <summary>
		/// Replacing the request discards anything left from an earlier sign-up attempt. The gender
		/// handlers write into this object, so it must exist before they run.
		/// </summary>
		public void Init ()
		{

			mCachingService.SignUpRequest = new SignUpRequest ();
		}

		private MvxCommand mMaleClickCommand;
		public MvxCommand MaleClickCommand
		{
			get
			{
				// The command is created on first access and then reused, so bindings keep getting
				// the same command instance.
				if (mMaleClickCommand == null)
				{
					mMaleClickCommand = new MvxCommand (MaleClick);
				}
				return mMaleClickCommand;
			}
		}

		private void MaleClick ()
		{
			mCachingService.SignUpRequest.Gender = Gender.Male;
			mCachingService.SignUpRequest.InterestedInGender = Gender.Female;
			ShowViewModel<SignUpStep1ViewModel> ();
		}

		private MvxCommand mFemaleClickCommand;
		public MvxCommand FemaleClickCommand
		{
			get
			{
				if (mFemaleClickCommand == null)
				{
					mFemaleClickCommand = new MvxCommand (FemaleClick);
				}
				return mFemaleClickCommand;
			}
		}

		private void FemaleClick ()
		{	
			mCachingService.SignUpRequest.Gender = Gender.Female;
			mCachingService.SignUpRequest.InterestedInGender = Gender.Male;
			ShowViewModel<SignUpStep1ViewModel> ();
		}


		private MvxCommand mGotoSignInCommand;
		public MvxCommand GotoSignInCommand
		{
			get
			{
				if (mGotoSignInCommand == null)
				{
					mGotoSignInCommand = new MvxCommand (GotoSignIn);
				}
				return mGotoSignInCommand;
			}
		}

		private void GotoSignIn ()
		{
			ShowViewModel<SignInViewModel> ();
		}


		private MvxCommand mOtherGenderCommand;
		public MvxCommand OtherGenderCommand
		{
			get
			{
				if (mOtherGenderCommand == null)
				{
					mOtherGenderCommand = new MvxCommand (OtherGender);
				}
				return mOtherGenderCommand;
			}
		}

		/// <summary>
		/// Gender and InterestedInGender stay unset on the request along this path.
		/// </summary>
		private void OtherGender ()
		{
			ShowViewModel<OtherGenderViewModel> ();
		}
	}
}
