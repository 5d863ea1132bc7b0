/*
 * Profile screen for one character. Init takes the character id and, when it is non-empty, GetData
 * loads the user through the API, sets Profile, copies the stored like or dislike and appends the
 * avatars. The display strings and Has* flags are derived from Profile, which must be loaded
 * before they are read. The like and dislike commands call the API, clear the opposite flag and
 * ask View to animate. The gift and message commands navigate to other screens with the character
 * id.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels.Items;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace LorraVik.Core.ViewModels
{
    public class UserProfileViewModel : BaseViewModel
    {

        public UserProfileViewModel( IPlatformService platformService,
            IProgressDialogService progressDialogService, IMessageboxService messageboxService,
            ICachingService cachingService,IAPIService apiService ) :
            base( platformService, progressDialogService, messageboxService, cachingService, apiService )
        {
        }

        /// <summary>
        /// Set by the platform view; SendLike and SendDislike call it after their request returns.
        /// </summary>
        public IUserProfileView View { get; set; }

        /// <summary>
        /// Id received in Init; the like, dislike, gift and message actions use it.
        /// </summary>
        private string mCharacterId;

        #region PROPERTIES

        /// <summary>
        /// GetData appends to this collection without clearing it.
        /// </summary>
        private ObservableCollection<AvatarModel> mAvatars = new ObservableCollection<AvatarModel>();
        public ObservableCollection<AvatarModel> Avatars
        {
            get
            {
                return mAvatars;
            }

            set
            {
                mAvatars = value;
                RaisePropertyChanged(() => Avatars);
            }
        }

        private UserProfile mProfile;
        public UserProfile Profile
        {
            get { return mProfile; }
            // The *Str properties and the Has* flags are computed from Profile and have no setters,
            // so their change is raised here together with Profile's.
            set
            {
                mProfile = value;
                RaisePropertyChanged(() => Profile);
                RaisePropertyChanged(() => TypeOfAnimeFanStr);
                RaisePropertyChanged(() => ReligionStr);
                RaisePropertyChanged(() => HasFavoriteAnime);
                RaisePropertyChanged(() => HasFavoriteCharacter);
                RaisePropertyChanged(() => HasReligion);
                RaisePropertyChanged(() => HasRace);
                RaisePropertyChanged(() => HasTyeOfAnimeFan);
                RaisePropertyChanged(() => HasFavoriteAnimeSong);
                RaisePropertyChanged(() => HasHomeTown);
            }
        }

        public string TypeOfAnimeFanStr
        {
            get
            {
                // The enum name as text, or empty for AnimeFan.None.
                if (Profile.TypeOfAnimeFan != AnimeFan.None)
                    return Profile.TypeOfAnimeFan.ToString();
                return string.Empty;
            }
        }

        public string ReligionStr
        {
            get
            {
                if (Profile.Religion != Religion.None)
                    return Profile.Religion.ToString();
                return string.Empty;
            }
        }

        private bool mIsLikeSelected;
        /// <summary>
        /// Set from the loaded like state and by the like and dislike commands, and passed on to
        /// the gift screen.
        /// </summary>
        public bool IsLikeSelected
        {
            get { return mIsLikeSelected; }
            set
            {
                mIsLikeSelected = value;
                RaisePropertyChanged(() => IsLikeSelected);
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

        /// <summary>
        /// The Has* flags report which profile fields have content: strings count when they are
        /// non-empty.
        /// </summary>
        public bool HasFavoriteAnime
        {
            get
            {
                return !string.IsNullOrEmpty(Profile.FavoriteAnimeStr);
            }
        }

        public bool HasFavoriteCharacter
        {
            get
            {
                return !string.IsNullOrEmpty(Profile.FavoriteCharacterStr);
            }
        }

        public bool HasReligion
        {
            get
            {
                // Religion and the anime-fan type count as set when they are not None, which
                // matches the *Str properties returning empty for None.
                return Profile.Religion != Religion.None;
            }
        }

        public bool HasRace
        {
            get
            {
                return !string.IsNullOrEmpty(Profile.Race);
            }
        }

        public bool HasTyeOfAnimeFan
        {
            get
            {
                return Profile.TypeOfAnimeFan != AnimeFan.None;
            }
        }

        public bool HasFavoriteAnimeSong
        {
            get
            {
                return !string.IsNullOrEmpty(Profile.FavoriteAnimeSong);
            }
        }

        public bool HasHomeTown
        {
            get
            {
                return !string.IsNullOrEmpty(Profile.Hometown);
            }
        }
        #endregion

        #region INIT
        /// <summary>
        /// Because this is async void, the caller does not wait for the load; a null or empty id
        /// skips loading and leaves Profile null.
        /// </summary>
        public async void Init( string characterid )
        {
            mCharacterId = characterid;
            if ( !string.IsNullOrEmpty( mCharacterId ) )
            {
                await GetData( mCharacterId );
            }
        }
        #endregion

        #region GiftCommand

        private MvxCommand mSendAGiftCommand;

        /// <summary>
        /// Created on first access and cached, so each binding gets the same command instance.
        /// </summary>
        public MvxCommand SendAGiftCommand
        {
            get
            {
                if( mSendAGiftCommand == null )
                {
                    mSendAGiftCommand = new MvxCommand( SendAGift );
                }

                return mSendAGiftCommand;
            }
        }
        #endregion

        private void SendAGift()
        {
            // Property names of the anonymous object must match SendGiftViewModel.Init's
            // parameters, which MvvmCross fills by name; the current like and dislike state is
            // passed so the gift screen starts from it.
            ShowViewModel<SendGiftViewModel>(new { receiverid = mCharacterId,islike = IsLikeSelected, isDislike = IsDislikeSelected });
        }

        #region MessageCommand

        private MvxCommand mSendAMessageCommand;

        public MvxCommand SendAMessageCommand
        {
            get
            {
                if( mSendAMessageCommand == null )
                {
                    mSendAMessageCommand = new MvxCommand( SendAMessage );
                }

                return mSendAMessageCommand;
            }
        }
        #endregion

        private void SendAMessage()
        {
            // MvvmCross passes this to the chat screen as its receiverid parameter.
            ShowViewModel<ChatViewModel>( new { receiverid = mCharacterId } );
        }

        #region PICKLIKECommand
        private MvxCommand mSendLikeCommand;
        public MvxCommand SendLikeCommand
        {
            get
            {
                if( mSendLikeCommand == null )
                {
                    mSendLikeCommand = new MvxCommand( SendLike );
                }

                return mSendLikeCommand;
            }
        }
        #endregion

        /// <summary>
        /// When the character is already liked, this only shows a toast. Otherwise IsLikeSelected
        /// takes the API result, the dislike flag is cleared whatever that result was, and the like
        /// animation plays even if the request failed.
        /// </summary>
        private async void SendLike()
        {
            if( !IsLikeSelected )
            {
                mPlatformService.ShowNetworkIndicator();
                mProgressDialogService.ShowProgressDialog( "" );

                bool like = await mApiService.LikeAction( mCharacterId );

                mPlatformService.HideNetworkIndicator();
                mProgressDialogService.HideProgressDialog();

                IsLikeSelected = like;

                #region Dislike

                if( IsDislikeSelected )
                    IsDislikeSelected = false;

                #endregion


                // Runs after both flags are updated; View must be set.
                View.ShowAnimationLikeOrDislike( true );
            }
            else
            {
                mMessageBoxService.ShowToast( "You already liked this character" );
            }

        }

        #region PICKDISLIKECommand
        private MvxCommand mSendDislikeCommand;
        public MvxCommand SendDislikeCommand
        {
            get
            {
                if( mSendDislikeCommand == null )
                {
                    mSendDislikeCommand = new MvxCommand( SendDislike );
                }

                return mSendDislikeCommand;
            }
        }
        #endregion

        /// <summary>
        /// Mirrors SendLike: the dislike flag takes the API result, any like is cleared, and the
        /// animation is called with false.
        /// </summary>
        private async void SendDislike()
        {
            if( !IsDislikeSelected )
            {
                mPlatformService.ShowNetworkIndicator();
                mProgressDialogService.ShowProgressDialog( "" );

                bool dislike = await mApiService.DislikeAction( mCharacterId );

                mPlatformService.HideNetworkIndicator();
                mProgressDialogService.HideProgressDialog();

                IsDislikeSelected = dislike;

                #region ReLike

                if( IsLikeSelected )
                    IsLikeSelected = false;

                #endregion

                View.ShowAnimationLikeOrDislike( false );
            }
            else
            {
                mMessageBoxService.ShowToast( "You already disliked this character" );
            }
        }

        /// <summary>
        /// The indicators are shown only around the request, and the results are applied after they
        /// are hidden. When the user comes back null, nothing changes.
        /// </summary>
        public async Task GetData( string characterid )
        {
            mPlatformService.ShowNetworkIndicator();
            mProgressDialogService.ShowProgressDialog( "" );

            CharacterModel user = await mApiService.GetUser( characterid );

            mPlatformService.HideNetworkIndicator();
            mProgressDialogService.HideProgressDialog();

            if( user != null )
            {
                Profile = user.Character;
                if( user.LikeDisLike != null )
                {
                    // IsLike must have a value whenever LikeDisLike exists. The two flags are set
                    // as opposites, e.g. IsLike false gives like false and dislike true.
                    IsLikeSelected = user.LikeDisLike.IsLike.Value;
                    IsDislikeSelected = !user.LikeDisLike.IsLike.Value;
                }

                // Profile itself must be non-null here; the avatars are appended to the existing
                // collection.
                if( Profile.Avatars != null )
                {
                    foreach( var item in Profile.Avatars )
                        Avatars.Add( item );
                }
            }
        }

        /// <summary>
        /// Adds nothing beyond the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
