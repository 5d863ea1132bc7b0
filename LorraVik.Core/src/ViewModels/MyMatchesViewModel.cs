/*
 * Loads the user's matches from the API into a bindable list, sets an empty-state flag, and opens
 * a chat when a match is tapped. Init loads the data first and only then subscribes to
 * ViewModelActionMessage on the main thread. A RefreshData action aimed at this view model type
 * reloads the list, and Destroy removes the subscription.
 */
using LorraVik.Core.Messengers;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels.Items;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace LorraVik.Core.ViewModels
{
	public class MyMatchesViewModel : BaseViewModel
	{
		public MyMatchesViewModel(IPlatformService platformService, 
			IProgressDialogService progressDialogService, 
			IMessageboxService messageboxService, 
			ICachingService cachingService, 
			IAPIService apiService):base(platformService, progressDialogService,messageboxService, cachingService, apiService)
		{
		}

		ObservableCollection<MyMatcheItemViewModel> mMyMatches = new ObservableCollection<MyMatcheItemViewModel>();
		public ObservableCollection<MyMatcheItemViewModel> MyMatches
		{
			get { return mMyMatches; }
			set
			{
				mMyMatches = value;
				RaisePropertyChanged("MyMatches");
			}
		}

		bool mIsEmpty;
		public bool IsEmpty
		{
			get { return mIsEmpty; }
			set
			{
				mIsEmpty = value;
				RaisePropertyChanged("IsEmpty");
			}
		}

		/// <summary>
		/// Init is async void, so callers cannot await it. The subscription starts only after the
		/// first load finishes, so refresh messages sent before then are not received.
		/// </summary>
		public async void Init()
		{
			await GetData ();
			RegisterMessenger ();
		}

		MvxCommand<MyMatcheItemViewModel> mMyMatchItemClickCommand;
		public MvxCommand<MyMatcheItemViewModel> MyMatchItemClickCommand
		{
			get
			{
				if (mMyMatchItemClickCommand == null)
					mMyMatchItemClickCommand = new MvxCommand<MyMatcheItemViewModel>(MyMatchItemClick);
				return mMyMatchItemClickCommand;
			}
		}

		/// <summary>
		/// A match marked new has its flag cleared locally, and the API is told without waiting for
		/// a reply. Navigation then happens at once and passes the match's Id as receiverid.
		/// </summary>
		void MyMatchItemClick(MyMatcheItemViewModel item)
		{
			if (item.IsNew) 
			{
				item.IsNew = false;
				mApiService.UpdateReadMatches (item.Matches.Id);
			}
			ShowViewModel<ChatViewModel> (new {receiverid = item.Matches.Id});
		}

		/// <summary>
		/// If GetMatches returns null, the current list is left as it is. IsEmpty is still worked
		/// out from what remains, so a failed first load leaves IsEmpty true.
		/// </summary>
		public async Task GetData()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog ("");
			var data = await mApiService.GetMatches();
			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();
			if (data != null) 
			{
				MyMatches.Clear ();
				foreach (var item in data) 
				{
					MyMatches.Add (new MyMatcheItemViewModel (item));
				}
			}
			IsEmpty = MyMatches.Count == 0;
		}

		MvxSubscriptionToken mSubscriptionToken;
		void RegisterMessenger()
		{
			// The token is stored so that the subscription stays referenced and
			// UnrigisterMessenger can remove it later.
			mSubscriptionToken = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<ViewModelActionMessage>(HandleAction);
		}

		async void HandleAction(ViewModelActionMessage obj)
		{
			// Messages reach every subscriber, so only those addressed to this view model type are
			// handled. Other action types are ignored.
			if (obj.Action.ViewModelType == typeof(MyMatchesViewModel)) 
			{
				switch (obj.Action.ActionType) 
				{
				    case ViewModelActionType.RefreshData:
						await GetData ();
					    break;
				}
			}
		}

		void UnrigisterMessenger()
		{
			if (mSubscriptionToken != null) 
			{
				Mvx.Resolve<IMvxMessenger> ().Unsubscribe<ViewModelActionMessage>(mSubscriptionToken);
				mSubscriptionToken = null;
			}
		}

        public override void Destroy()
        {
            base.Destroy();
            UnrigisterMessenger();
        }
	}
}
