/*
 * Gift-sending screen for one receiver. Init receives the receiver id and the current like and
 * dislike state through MvvmCross navigation, then fills the gift grid with a fixed list. The
 * commands send a like, a dislike or a gift through the API service, and each wraps the call in
 * the network indicator and the progress dialog. A successful gift shows a confirmation popup
 * through View and closes the screen, so the platform view must assign View before a gift is sent.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels.Items;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace LorraVik.Core.ViewModels
{
    public class SendGiftViewModel : BaseViewModel
    {

        public SendGiftViewModel( IPlatformService platformService,
            IProgressDialogService progressDialogService, IMessageboxService messageboxService,
            ICachingService cachingService,IAPIService apiService ) :
            base( platformService, progressDialogService, messageboxService, cachingService, apiService )
        {

        }

        /// <summary>
        /// Platform view used to show the confirmation popup; it is set from outside and is not
        /// checked for null.
        /// </summary>
        public ISendGiftView View { get; set; }

        #region PROPERTIES


        /// <summary>
        /// Filled by Init; each item's GiftType is what SendAGift sends.
        /// </summary>
        private ObservableCollection<GiftItemViewModel> mGifts = new ObservableCollection<GiftItemViewModel>();
        public ObservableCollection<GiftItemViewModel> Gifts
        {
            get
            {
                return mGifts;
            }

            set
            {
                mGifts = value;
                RaisePropertyChanged(() => Gifts);
            }
        }

        private string mReceiverId;
        public string ReceiverId
        {
            get { return mReceiverId; }
            set
            {
                mReceiverId = value;
                RaisePropertyChanged(() => ReceiverId);
            }
        }

        private bool mIsLikedSelected;
        public bool IsLikedSelected
        {
            get { return mIsLikedSelected; }
            set
            {
                mIsLikedSelected = value;
                RaisePropertyChanged(() => IsLikedSelected);
            }
        }

        private bool mIsDislikeSelected;
        public bool IsDislikeSelected
        {
            get { return mIsDislikeSelected; }
            set
            {
                mIsDislikeSelected = value;
                RaisePropertyChanged(() => IsDislikeSelected);
            }
        }
        #endregion

        #region INIT
        /// <summary>
        /// Parameter names must match the navigation object's keys (receiverid, islike, isDislike)
        /// so MvvmCross can fill them. Gifts are appended to the existing collection, not replaced,
        /// in this fixed display order.
        /// </summary>
        public void Init( string receiverid, bool islike,bool isDislike )
        {
            ReceiverId = receiverid;
            IsLikedSelected = islike;
            IsDislikeSelected = isDislike;

            Gifts.Add( new GiftItemViewModel(GiftType.MatchaRoll));
            Gifts.Add( new GiftItemViewModel( GiftType.SoupDumpling));
            Gifts.Add( new GiftItemViewModel( GiftType.RiceBall));
            Gifts.Add( new GiftItemViewModel(GiftType.Sushi));
            Gifts.Add( new GiftItemViewModel( GiftType.Ramen));
            Gifts.Add( new GiftItemViewModel(GiftType.Dango));
            Gifts.Add( new GiftItemViewModel( GiftType.GrumpyCat));
            Gifts.Add( new GiftItemViewModel( GiftType.Pug));
            Gifts.Add( new GiftItemViewModel( GiftType.Heart));
            Gifts.Add( new GiftItemViewModel( GiftType.Ferrari));
            Gifts.Add( new GiftItemViewModel( GiftType.BallerBrick));
            Gifts.Add( new GiftItemViewModel( GiftType.Necklace));
        }
        #endregion

        #region LikeActions
        private MvxCommand mLikeCommand;

        /// <summary>
        /// Created on first access and reused afterwards, so every binding gets the same instance;
        /// the other commands follow the same pattern.
        /// </summary>
        public MvxCommand LikeCommand
        {
            get
            {
                if( mLikeCommand == null )
                {
                    mLikeCommand = new MvxCommand( Like );
                }

                return mLikeCommand;
            }
        }

        /// <summary>
        /// When the character is already liked, this only shows a toast. Otherwise IsLikedSelected
        /// takes the API result, so a failed like leaves it false. Unlike Dislike, it does not
        /// clear the dislike flag.
        /// </summary>
        private async void Like()
        {
            if( !IsLikedSelected )
            {
                mPlatformService.ShowNetworkIndicator();
                mProgressDialogService.ShowProgressDialog( "" );

                bool like = await mApiService.LikeAction( ReceiverId );

                mPlatformService.HideNetworkIndicator();
                mProgressDialogService.HideProgressDialog();

                IsLikedSelected = like;
            }
            else
            {
                mMessageBoxService.ShowToast( "You already liked this character" );
            }

        }


        private MvxCommand mDislikeCommand;

        public MvxCommand DislikeCommand
        {
            get
            {
                if( mDislikeCommand == null )
                {
                    mDislikeCommand = new MvxCommand( Dislike );
                }

                return mDislikeCommand;
            }
        }

        /// <summary>
        /// Sets IsDislikeSelected to the API result, then clears any like whatever that result was,
        /// so the like flag is always false after a dislike attempt.
        /// </summary>
        private async void Dislike()
        {
            if( !IsDislikeSelected )
            {
                mPlatformService.ShowNetworkIndicator();
                mProgressDialogService.ShowProgressDialog( "" );

                bool dislike = await mApiService.DislikeAction( ReceiverId );

                mPlatformService.HideNetworkIndicator();
                mProgressDialogService.HideProgressDialog();

                IsDislikeSelected = dislike;

                #region ReLike

                if( IsLikedSelected )
                    IsLikedSelected = false;

                #endregion
            }
            else
            {
                mMessageBoxService.ShowToast( "You already disliked this character" );
            }
        }

        #endregion

        #region Commands

        #region SendAGiftCommand
        /// <summary>
        /// Takes the tapped gift as the command parameter.
        /// </summary>
        private MvxCommand<GiftItemViewModel> mSendAGiftCommand;

        public MvxCommand<GiftItemViewModel> SendAGiftCommand
        {
            get
            {
                if( mSendAGiftCommand == null )
                {
                    mSendAGiftCommand = new MvxCommand<GiftItemViewModel>( SendAGift );
                }

                return mSendAGiftCommand;
            }
        }

        /// <summary>
        /// Sends the gift's enum value as its integer id. On failure the indicators are hidden and
        /// the screen stays open with no message. On success the popup's action is empty and the
        /// screen closes right after the popup is shown.
        /// </summary>
        private async void SendAGift( GiftItemViewModel item )
        {
            mPlatformService.ShowNetworkIndicator();
            mProgressDialogService.ShowProgressDialog( "" );

            bool success = await mApiService.SendGift( ReceiverId, (int)item.GiftType );

            mPlatformService.HideNetworkIndicator();
            mProgressDialogService.HideProgressDialog();

            if( success )
            {
                View.ShowPopup( "Awesome! You sent the gift.","",PopupType.GaveAGift,"Got It", () => { } );
                Close( this );
            }

            #endregion
        }

        #endregion
    }
}
