/*
 * Shows the users who liked the signed-in user and gates opening their profiles on the cached
 * trial or premium subscription. Init loads the list, subscribes to ViewModelActionMessage so a
 * RefreshData action aimed at this type reloads it, and registers itself with the in-app purchase
 * service. PurchaseProduct shows progress UI, which CompletedTransaction hides when the service
 * calls back. Destroy removes the messenger subscription.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Messengers;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels.Items;
using Flurl.Http;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorraVik.Core.ViewModels
{
	public class WhoLikedMeViewModel : BaseViewModel, IInAppPurchaseManagerView
	{
		private IInAppPurchaseService mInAppPurchaseService;
		private ObservableCollection<WhoLikedMeItemViewModel> mUsers = new ObservableCollection<WhoLikedMeItemViewModel>();
		/// <summary>
		/// True only when the user has a trial or premium subscription and the list is not empty;
		/// SelectUser branches on it.
		/// </summary>
		private bool mIsSubcription;
		private bool mIsEmpty;
		public WhoLikedMeViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, 
		                           IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService) :
		base(platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
			mInAppPurchaseService = Mvx.Resolve<IInAppPurchaseService>();
		}

		public IWhoLikedMeView View
		{
			get;
			set;
		}

		public ObservableCollection<WhoLikedMeItemViewModel> Users
		{
			get
			{
				return this.mUsers;
			}
			set
			{
				this.mUsers = value;
				RaisePropertyChanged("Users");
			}
		}

		public bool IsSubcription
		{
			get
			{
				return this.mIsSubcription;
			}
			set
			{
				this.mIsSubcription = value;
				RaisePropertyChanged("IsSubcription");
			}
		}

		public bool IsEmpty
		{
			get
			{
				return this.mIsEmpty;
			}
			set
			{
				this.mIsEmpty = value;
				RaisePropertyChanged("IsEmpty");
			}
		}

		public async void Init()
		{
			await GetData();

			RegisterMessenger();

			mInAppPurchaseService.View = this;
		}

		private MvxCommand mStartTrialCommand;
		public MvxCommand StartTrialCommand
		{
			get
			{
				return mStartTrialCommand ?? (mStartTrialCommand = new MvxCommand(StartTrial));
			}
		}

		private void StartTrial()
		{
			// In app purchase
			PurchaseProduct();
		}

		private MvxCommand<WhoLikedMeItemViewModel> mSelectUserCommand;
		public MvxCommand<WhoLikedMeItemViewModel> SelectUserCommand
		{
			get
			{
				return mSelectUserCommand ?? (mSelectUserCommand = new MvxCommand<WhoLikedMeItemViewModel>(SelectUser));
			}
		}

		private void SelectUser(WhoLikedMeItemViewModel item)
		{
			// Subscribed users open the profile after a new like is marked read. Other users see a
			// thank-you popup, and the screen and every item switch to subscribed locally without
			// any purchase or API call.
			if (IsSubcription)
			{
				if (item.IsNew)
				{
					// The flag is cleared locally, and the read update that follows is not
					// awaited.
					item.IsNew = false;
					// update read
					mApiService.UpdateReadLikes(item.User.Id);
				}

				ShowViewModel<UserProfileViewModel>(new
				{
					characterid = item.User.Id
				});
			}
			else
			{
				View.ShowPopup("Domo arigato", "Thank you for starting your free trial", PopupType.ThankForUpgrade, "Got It");

				IsSubcription = true;

				foreach (var user in Users)
				{
					user.IsSubcription = true;
				}
			}
			return;
		}

		public async Task GetData()
		{
			mProgressDialogService.ShowProgressDialog("");
			mPlatformService.ShowNetworkIndicator();

			var response = await mApiService.GetWhoLikedMe();

			mProgressDialogService.HideProgressDialog();
			mPlatformService.HideNetworkIndicator();

			// If either the response or the cached profile is null, the existing list is left
			// unchanged.
			if (response != null && mCachingService.UserProfile != null)
			{
				Users.Clear();

				foreach (var model in response)
				{
					// Every item gets the same subscription flag, taken from the cached profile.
					Users.Add(new WhoLikedMeItemViewModel(mCachingService.UserProfile.Subcription.IsTrial || mCachingService.UserProfile.Subcription.IsPremium, model));
				}

				IsEmpty = !Users.Any();

				// For example, a premium user with zero likes gets IsEmpty true and IsSubcription
				// false.
				IsSubcription = (mCachingService.UserProfile.Subcription.IsTrial || mCachingService.UserProfile.Subcription.IsPremium) && !IsEmpty;
			}
		}

		private void PurchaseProduct()
		{
			mProgressDialogService.ShowProgressDialog("");
			mPlatformService.ShowNetworkIndicator();

			// Buys the first configured product id; the progress UI stays up until
			// CompletedTransaction.
			mInAppPurchaseService.PurchaseProduct(AppConstants.ProductIds[0]);
		}

		private MvxSubscriptionToken mSubscriptionToken;
		private void RegisterMessenger()
		{
			// The handler runs on the main thread, and the token is kept so Destroy can
			// unsubscribe.
			mSubscriptionToken = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<ViewModelActionMessage>(HandleAction);
		}

		private async void HandleAction(ViewModelActionMessage obj)
		{
			// Messages aimed at other view model types, such as the MyMatchesViewModel refreshes
			// from the chat screen, are ignored.
			if (obj.Action.ViewModelType == typeof(WhoLikedMeViewModel))
			{
				switch (obj.Action.ActionType)
				{
					case ViewModelActionType.RefreshData:
						await GetData();
						break;
				}
			}
		}

		private void UnrigisterMessenger()
		{
			if (mSubscriptionToken != null)
			{
				Mvx.Resolve<IMvxMessenger>().Unsubscribe<ViewModelActionMessage>(mSubscriptionToken);
				mSubscriptionToken = null;
			}
		}

		public override void Destroy()
		{
			base.Destroy();

			UnrigisterMessenger();
		}

		/// <summary>
		/// Called back by the in-app purchase service; it only hides the indicators shown by
		/// PurchaseProduct.
		/// </summary>
		public void CompletedTransaction(string info)
		{
			mProgressDialogService.HideProgressDialog();
			mPlatformService.HideNetworkIndicator();

		}


	}
}
