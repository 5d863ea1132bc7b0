/*
 * Drives the main card-swiping screen. It loads a match feed from the API service into Users, the
 * card stack, and a parallel ViewUser list, and it tracks remaining swipes, subscription state and
 * unread like and match counts. Each swipe removes the front card and reports a like or dislike to
 * the API. Init must run first: it subscribes to messenger messages, registers this object as the
 * in-app purchase view, and then loads data, navigating onward when opened from a push
 * notification. View must be set before any load, since both loaders call View.AddNextCard, and
 * Destroy drops the messenger subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ModernHttpClient;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using LorraVik.Core.Models;
using System.Collections.ObjectModel;
using LorraVik.Core.Messengers;
using LorraVik.Core.ViewModels.Items;
using LorraVik.Core.Services;
using Newtonsoft.Json;
using LorraVik.Core.Enums;

namespace LorraVik.Core.ViewModels
{
    public class MainViewModel : BaseViewModel, IInAppPurchaseManagerView
    {
        /// <summary>
        /// Ids of every user added from any feed response; only the keys matter, as every value
        /// written is true. GetData adds to it without clearing it, so ids seen before a refresh
        /// stay excluded from later GetMoreMatchFeed appends.
        /// </summary>
        private Dictionary<string, bool> mUserStore;
        private IInAppPurchaseService mInAppPurchaseService;

        /// <summary>
        /// Card stack whose first item is the current card: swipes remove Users[0] and ChatClick
        /// targets it.
        /// </summary>
        private ObservableCollection<UserItemViewModel> mUsers = new ObservableCollection<UserItemViewModel>();
        /// <summary>
        /// Filled alongside Users, but swipes remove only from Users, so this list keeps already
        /// swiped cards until the next GetData replaces it.
        /// </summary>
        private List<UserItemViewModel> mViewUser = new List<UserItemViewModel>();

        private int mSwipeCount;
        private bool mIsSubcription;
        private int mCurrentPositionUser;

        private bool mHasMatchesNotify;
        private bool mHasLikeNotify;

        private int mCountMatchesNotify;
        private int mCountLikeNotify;

        private bool mIsEmpty;

        private MvxSubscriptionToken mSubscriptionToken;
        private MvxSubscriptionToken mPushNotificationSubToken;


        public MainViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService,
                               ICachingService cachingService, IAPIService apiService) : base(platformService, progressDialogService, messageboxService, cachingService, apiService)
        {
            mUserStore = new Dictionary<string, bool>();

            // The purchase service is resolved from the Mvx container rather than passed in, so it
            // must be registered before this view model is built.
            mInAppPurchaseService = Mvx.Resolve<IInAppPurchaseService>();
        }

        public IMainView View { get; set; }

        public ObservableCollection<UserItemViewModel> Users 
        {
            get { return mUsers; }
            set
            {
                mUsers = value;
                RaisePropertyChanged(() => Users);
                // Only replacing the whole collection goes through this setter; Add, Remove and
                // Clear do not, which is why the loaders set IsEmpty themselves.
                IsEmpty = mUsers.Count == 0;
            }
        }

        public List<UserItemViewModel> ViewUser
        {
            get { return mViewUser; }
            set
            {
                mViewUser = value;
                RaisePropertyChanged(() => ViewUser);
            }
        }

        public int SwipeCount
        {
            get { return mSwipeCount; }
            set
            {
                mSwipeCount = value;
                RaisePropertyChanged(() => SwipeCount);
                // SwipeCountStr is derived from SwipeCount, so it is raised here to keep bound
                // text in step.
                RaisePropertyChanged(() => SwipeCountStr);
            }
        }

        public string SwipeCountStr 
        { 
            // For example, SwipeCount 7 gives "7/25 swipes left"; the 25 is fixed text and is not
            // read from the server.
            get { return string.Format("{0}/25 swipes left", SwipeCount); }
        }

        public bool IsSubcription
        {
            get { return mIsSubcription; }
            set
            {
                mIsSubcription = value;
                RaisePropertyChanged(() => IsSubcription);
            }
        }

        public int CurrentPositionUser
        {
            get { return mCurrentPositionUser; }
            set
            {
                mCurrentPositionUser = value;
                RaisePropertyChanged(() => CurrentPositionUser);
            }
        }

        public bool HasMatchesNotify
        {
            get { return mHasMatchesNotify; }
            set
            {
                mHasMatchesNotify = value;
                RaisePropertyChanged(() => HasMatchesNotify);
            }
        }

        public bool HasLikeNotify
        {
            get { return mHasLikeNotify; }
            set
            {
                mHasLikeNotify = value;
                RaisePropertyChanged(() => HasLikeNotify);
            }
        }

        public int CountMatchesNotify
        {
            get { return mCountMatchesNotify; }
            set
            {
                mCountMatchesNotify = value;
                RaisePropertyChanged(() => CountMatchesNotify);
            }
        }

        public int CountLikeNotify
        {
            get { return mCountLikeNotify; }
            set
            {
                mCountLikeNotify = value;
                RaisePropertyChanged(() => CountLikeNotify);
            }
        }

        public bool IsEmpty
        {
            get { return mIsEmpty; }
            set
            {
                mIsEmpty = value;
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or observe its failures.
        /// </summary>
        public async void Init()
        {
            RegisterMessenger();
            mInAppPurchaseService.View = this;

            // On the push path, GetData is started but not awaited, so navigation to the
            // notification's screen happens while the feed is still loading. The flag is cleared
            // so a later Init takes the normal path.
            if (CachingService.IsGotoFromPushNotification)
            {
                GetData();
                CachingService.IsGotoFromPushNotification = false;

                // Chat and Gift both open a chat with the notifying character; any other type
                // stays on this screen.
                switch (CachingService.NotificationData.Type)
                {
                    case PushNotificationType.Like:
                        ShowViewModel<WhoLikedMeViewModel>();
                        break;
                    case PushNotificationType.Matches:
                        ShowViewModel<MyMatchesViewModel>();
                        break;
                    case PushNotificationType.Chat:
                    case PushNotificationType.Gift:
                        ShowViewModel<ChatViewModel>(new { receiverid = CachingService.NotificationData.CharacterId });
                        break;
                }
            }
            else
            {
                await GetData();
            }
        }

        #region Commands

        private MvxCommand mMyProfileClickCommand;
        public MvxCommand MyProfileClickCommand
        {
            get
            {
                if (mMyProfileClickCommand == null)
                {
                    mMyProfileClickCommand = new MvxCommand(MyProfileClick);
                }
                return mMyProfileClickCommand;
            }
        }

        private void MyProfileClick()
        {
            ShowViewModel<MyProfileViewModel>();
        }

        private MvxCommand mMyMatchesClickCommand;
        public MvxCommand MyMatchesClickCommand
        {
            get
            {
                if (mMyMatchesClickCommand == null)
                {
                    mMyMatchesClickCommand = new MvxCommand(MyMatchesClick);
                }
                return mMyMatchesClickCommand;
            }
        }

        private void MyMatchesClick()
        {
            // The badge is cleared locally and the server is told to reset unread matches before
            // navigating.
            HasMatchesNotify = false;
            CountMatchesNotify = 0;
            mApiService.ResetUnReadMatches();
            ShowViewModel<MyMatchesViewModel>();
        }

        private MvxCommand mWhoLikedMeClickCommand;
        public MvxCommand WhoLikedMeClickCommand
        {
            get
            {
                if (mWhoLikedMeClickCommand == null)
                {
                    mWhoLikedMeClickCommand = new MvxCommand(WhoLikedMeClick);
                }
                return mWhoLikedMeClickCommand;
            }
        }

        private void WhoLikedMeClick()
        {
            // Same pattern as MyMatchesClick, for the like badge and the server's unread-like
            // count.
            HasLikeNotify = false;
            CountLikeNotify = 0;
            mApiService.ResetUnReadLike();
            ShowViewModel<WhoLikedMeViewModel>();
        }

        private MvxCommand mChatClickCommand;
        public MvxCommand ChatClickCommand
        {
            get
            {
                if (mChatClickCommand == null)
                {
                    mChatClickCommand = new MvxCommand(ChatClick);
                }
                return mChatClickCommand;
            }
        }

        private void ChatClick()
        {
            // Chats with the user on the front card; with an empty stack the command does nothing.
            if (Users.Any())
            {
                ShowViewModel<ChatViewModel>(new { receiverid = Users[0].User.Id });
            }
        }

        private MvxCommand mGotoDiscoverySettingsCommand;
        public MvxCommand GotoDiscoverySettingsCommand
        {
            get
            {
                if (mGotoDiscoverySettingsCommand == null)
                {
                    mGotoDiscoverySettingsCommand = new MvxCommand(GotoDiscoverySettings);
                }
                return mGotoDiscoverySettingsCommand;
            }
        }

        private void GotoDiscoverySettings()
        {
            ShowViewModel<DiscoverySettingsViewModel>();
        }

        private MvxCommand mGetMoreSwipeCommand;
        public MvxCommand GetMoreSwipeCommand
        {
            get
            {
                if (mGetMoreSwipeCommand == null)
                {
                    mGetMoreSwipeCommand = new MvxCommand(GetMoreSwipe);
                }
                return mGetMoreSwipeCommand;
            }
        }

        private void GetMoreSwipe()
        {
            // The purchase starts only from the popup's button callback, and its progress
            // indicators are hidden again in CompletedTransaction.
            View.ShowPopup("Please go premium!", "Upgrade your app to a premium membership ($19.99/mo) to get unlimited swipes, see everyone that has liked you, send messages to anyone and send unlimited gifts.", PopupType.UpgradeNow, "Start 7-Day Free Trial", () =>
                {
                    PurchaseProduct();
                });
        }

        private MvxCommand<UserItemViewModel> mUserItemClickCommand;
        public MvxCommand<UserItemViewModel> UserItemClickCommand
        {
            get
            {
                if (mUserItemClickCommand == null)
                {
                    mUserItemClickCommand = new MvxCommand<UserItemViewModel>(UserItemClick);
                }
                return mUserItemClickCommand;
            }
        }

        private void UserItemClick(UserItemViewModel item)
        {
            // The tapped card's user id is passed as the characterid navigation parameter.
            ShowViewModel<UserProfileViewModel>(new { characterid = item.User.Id});
        }

        private MvxCommand mLikeCommand;
        public MvxCommand LikeCommand
        {
            get
            {
                if (mLikeCommand == null)
                {
                    mLikeCommand = new MvxCommand(Like);
                }
                return mLikeCommand;
            }
        }

        private void Like()
        {
            // Only asks the view to animate the front card away, with false for a like; no list
            // change or API call happens here.
            View.SwipeCard(false);
        }

        private MvxCommand mDislikeCommand;
        public MvxCommand DislikeCommand
        {
            get
            {
                if (mDislikeCommand == null)
                {
                    mDislikeCommand = new MvxCommand(Dislike);
                }
                return mDislikeCommand;
            }
        }

        private void Dislike()
        {
            // The same view call with true, for a dislike.
            View.SwipeCard(true);
        }

        private MvxCommand mSwipeLeftCommand;
        public MvxCommand SwipeLeftCommand
        {
            get
            {
                if (mSwipeLeftCommand == null)
                {
                    mSwipeLeftCommand = new MvxCommand(SwipeLeft);
                }
                return mSwipeLeftCommand;
            }
        }

        /// <summary>
        /// Ignored entirely when the stack is empty or no swipes remain, so SwipeCount never goes
        /// below zero through this path.
        /// </summary>
        private void SwipeLeft()
        {
            if (!Users.Any() || SwipeCount <= 0)
                return;

            // The guard above ensures a front card exists, so removedItem is not null here.
            var removedItem = Users.FirstOrDefault();
            var id = removedItem.User.Id;
            Users.Remove(removedItem);

            SwipeCount--;


            //dislike user
            mApiService.DislikeAction(id);

           

            // Refill threshold. For example, with 4 cards and SwipeCount 10, one swipe leaves 3
            // cards and 9 swipes, and because 3 is three or fewer a fetch starts. The fetch is not
            // awaited, so the swipe returns at once.
            if (Users.Count <= 3)
            {
                GetMoreMatchFeed();
            }
        }

        private MvxCommand mSwipeRightCommand;
        public MvxCommand SwipeRightCommand
        {
            get
            {
                if (mSwipeRightCommand == null)
                {
                    mSwipeRightCommand = new MvxCommand(SwipeRight);
                }
                return mSwipeRightCommand;
            }
        }

        /// <summary>
        /// Mirror of SwipeLeft, reporting a like instead of a dislike.
        /// </summary>
        private void SwipeRight()
        {
            if (!Users.Any() || SwipeCount <= 0)
                return;

            var removedItem = Users.FirstOrDefault();
            var id = removedItem.User.Id;
            Users.Remove(removedItem);

            SwipeCount--;


            //like user
            mApiService.LikeAction(id);

            
            if (Users.Count <= 3)
            {
                GetMoreMatchFeed();
            }
        }
        #endregion

        #region APIs

        /// <summary>
        /// Full reload. Indicators are hidden before the result is checked, so a null response
        /// still clears them and leaves the current cards and counts untouched.
        /// </summary>
        public async Task GetData()
        {
            mProgressDialogService.ShowProgressDialog("");
            mPlatformService.ShowNetworkIndicator();
            var response = await mApiService.GetMatchFeed();
            mProgressDialogService.HideProgressDialog();
            mPlatformService.HideNetworkIndicator();

            if (response != null)
            {
                // Both lists are replaced rather than merged, and the card position restarts at 0.
                Users.Clear();
                ViewUser.Clear();
                CurrentPositionUser = 0;

                
                foreach (var item in response.MatchFeeds)
                {
                    // Recording the id lets GetMoreMatchFeed skip this user later.
                    mUserStore[item.Id] = true;
                    Users.Add(new UserItemViewModel(item));
                }

                IsEmpty = !Users.Any();

                // A copy of the list, so at this point ViewUser holds the same item instances as
                // Users.
                ViewUser = Users.ToList();
                // A trial counts as subscribed just like premium. The server's swipe count
                // overwrites any local decrements made since the last fetch.
                IsSubcription = response.Character.Subcription.IsPremium || response.Character.Subcription.IsTrial;
                SwipeCount = response.Character.Subcription.Swipes;
                View.AddNextCard();

                CountLikeNotify = response.Character.UnreadLikes;
                CountMatchesNotify = response.Character.UnreadMatches;

                // Badges show only when the server reports at least one unread item.
                HasLikeNotify = CountLikeNotify > 0;
                HasMatchesNotify = CountMatchesNotify > 0;
            }
        }

        /// <summary>
        /// Background top-up used after swipes; it shows no progress dialog and calls the same feed
        /// endpoint as GetData.
        /// </summary>
        public async Task GetMoreMatchFeed()
        {
            var response = await mApiService.GetMatchFeed();
            if (response != null)
            {
                foreach (var item in response.MatchFeeds)
                {
                    // Users already seen in any earlier response are skipped, so repeated feeds do
                    // not duplicate cards.
                    if (!mUserStore.ContainsKey(item.Id))
                    {
                        Users.Add(new UserItemViewModel(item));
                        // ViewUser gets its own UserItemViewModel for the feed item, separate from
                        // the instance added to Users.
                        ViewUser.Add(new UserItemViewModel(item));
                        mUserStore[item.Id] = true;
                    }
                }

                IsSubcription = response.Character.Subcription.IsPremium || response.Character.Subcription.IsTrial;
                // As in GetData, the swipe count and subscription state are reset from the
                // server's values on every top-up.
                SwipeCount = response.Character.Subcription.Swipes;
                IsEmpty = !Users.Any();
                // The view is told to add a card even when no new users were appended.
                View.AddNextCard();
            }
        }

        //Purchase Product
        private void PurchaseProduct()
        {
            // The indicators shown here stay up until CompletedTransaction hides them.
            mProgressDialogService.ShowProgressDialog("");
            mPlatformService.ShowNetworkIndicator();
            // Always buys the first configured product id.
            mInAppPurchaseService.PurchaseProduct(AppConstants.ProductIds[0]);
        }
        
        #endregion

        #region Message Delegate

        protected void RegisterMessenger()
        {
            // Both subscriptions deliver on the main thread, so handlers can update bound
            // properties directly. The tokens are kept in fields so they can be unsubscribed
            // later.
            mSubscriptionToken = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<ViewModelActionMessage>(HandleViewModelAction);
            mPushNotificationSubToken = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<PushNotificationActionMessage>(HandlePushNotification);
        }

        /// <summary>
        /// The null checks and the clearing of each token make repeated calls harmless.
        /// </summary>
        private void UnrigisterMessenger()
        {
            if(mSubscriptionToken != null)
            {
                Mvx.Resolve<IMvxMessenger>().Unsubscribe<ViewModelActionMessage>(mSubscriptionToken);
                mSubscriptionToken = null;
            }
            if (mPushNotificationSubToken != null)
            {
                Mvx.Resolve<IMvxMessenger>().Unsubscribe<PushNotificationActionMessage>(mPushNotificationSubToken);
                mPushNotificationSubToken = null;
            }
        }

        private async void HandleViewModelAction(ViewModelActionMessage msg)
        {
            // Messages addressed to other view model types are ignored.
            if (msg.Action.ViewModelType == typeof(MainViewModel))
            {
                switch (msg.Action.ActionType)
                {
                    case ViewModelActionType.RefreshData:
                        // A refresh runs the full GetData, including the progress dialog.
                        await GetData();
                        break;
                    case ViewModelActionType.UpdateLike:
                        // Counts are bumped locally without a refetch; the next GetData replaces
                        // them with the server's values.
                        HasLikeNotify = true;
                        CountLikeNotify++;
                        break;
                    case ViewModelActionType.UpdateMatches:
                        HasMatchesNotify = true;
                        CountMatchesNotify++;
                        break;
                    case ViewModelActionType.TokenExpired:
                        // An expired token clears the navigation stack and returns to the landing
                        // screen.
                        ClearStackAndShowViewModel<LandingViewModel>();
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same type-to-screen mapping as the push path in Init, for notifications that
        /// arrive while this screen is alive.
        /// </summary>
        private async void HandlePushNotification(PushNotificationActionMessage data)
        {
            switch (data.Data.Type)
            {
                case PushNotificationType.Like:
                    ShowViewModel<WhoLikedMeViewModel>();
                    break;
                case PushNotificationType.Matches:
                    ShowViewModel<MyMatchesViewModel>();
                    break;
                case PushNotificationType.Chat:
                case PushNotificationType.Gift:
                    ShowViewModel<ChatViewModel>(new { receiverid = data.Data.CharacterId });
                    break;
            }
        }

        #endregion

        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribing here stops message handlers from running on a destroyed view model.
            UnrigisterMessenger();
        }

        #region Implement IInAppPurchaseManagerView

        /// <summary>
        /// The info argument is not used; the method only hides the indicators shown by
        /// PurchaseProduct, and subscription state is not refreshed here.
        /// </summary>
        public void CompletedTransaction(string info)
        {
            mProgressDialogService.HideProgressDialog();
            mPlatformService.HideNetworkIndicator();
        }

        #endregion
    }

}
