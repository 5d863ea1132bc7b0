using System.Collections.Generic;
using LorraVik.Core.Services;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels
{
	/// <summary>
	/// Base of every screen's view model: the five shared services, going back, and showing a
	/// screen on a cleared stack.
	/// </summary>
	public class BaseViewModel : MvxViewModel
	{
		protected IPlatformService mPlatformService;
		protected IProgressDialogService mProgressDialogService;
		protected IMessageboxService mMessageBoxService;
		protected ICachingService mCachingService;
		protected IAPIService mApiService;

		public BaseViewModel (IPlatformService platformService,
			IProgressDialogService progressDialogService,
			IMessageboxService messageboxService,
			ICachingService cachingService,
			IAPIService apiService)
		{
			mPlatformService = platformService;
			mProgressDialogService = progressDialogService;
			mMessageBoxService = messageboxService;
			mCachingService = cachingService;
			mApiService = apiService;
		}

		private MvxCommand mGoBackCommand;
		public MvxCommand GoBackCommand
		{
			get { return mGoBackCommand ?? (mGoBackCommand = new MvxCommand (GoBack)); }
		}

		/// <summary>
		/// Closes this screen; screens that ask before leaving override it.
		/// </summary>
		protected virtual void GoBack ()
		{
			Close (this);
		}

		/// <summary>
		/// The view calls this when it is destroyed; overrides release subscriptions and sockets.
		/// </summary>
		public virtual void Destroy ()
		{
		}

		/// <summary>
		/// Shows T with the clear-stack flag, so the presenter drops every screen below it.
		/// </summary>
		protected void ClearStackAndShowViewModel<T> () where T : IMvxViewModel
		{
			ShowViewModel<T> (presentationBundle: new MvxBundle (new Dictionary<string, string> { { PresentationBundleFlagKeys.ClearStack, "" } }));
		}
	}
}
