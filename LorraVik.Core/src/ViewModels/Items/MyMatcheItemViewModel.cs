/*
 * Row for one match in a match list. The constructor taking Matches sets the match, copies its new
 * flag and picks the preview line shown under it, and the Matches setter fills in the gift image
 * and HasGift when a gift is attached. Avatar, date and blocked state are computed from Matches
 * each time they are read, so Matches must be set first; the parameterless constructor leaves it
 * null.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Extensions;
using LorraVik.Core.Models;
using System;
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels.Items
{
    public class MyMatcheItemViewModel : BaseItemViewModel
    {
        public MyMatcheItemViewModel() : base()
        {
            NoticeStr = "Say something!";
        }

        /// <summary>
        /// Preview text precedence is the default prompt, then the latest message (a fixed phrase
        /// for images, otherwise its text), then a gift, which overrides both; e.g. a match with a
        /// text message and GiftType.Heart shows "Sent you a " plus the name from GetNameGiftType.
        /// </summary>
        public MyMatcheItemViewModel( Matches matches ) : base()
        {
            NoticeStr = "Say something!";
            Matches = matches;
            IsNew = Matches.IsNewMatch;
            if( Matches.LatestMessage != null )
            {
                NoticeStr = Matches.LatestMessage.IsImage ?  "Sent you a photo" : Matches.LatestMessage.Text;
            }
            if( Matches.GiftType != GiftType.None )
            {
                NoticeStr =string.Format( "Sent you a {0}",Matches.GiftType.GetNameGiftType() );
            }
        }

        private Matches mMatches;
        public Matches Matches
        {
            get
            {
                return mMatches;
            }

            set
            {
                mMatches = value;
                RaisePropertyChanged(() => Matches);
                // This setter only sets HasGift to true; assigning a match without a gift leaves
                // any earlier gift URL and flag as they were.
                if(Matches.GiftType != GiftType.None)
                {
                    GiftUrl = AppConstants.MediaUrl + Matches.GiftType.ToString().ToLower() + ".png";
                    HasGift = true;
                }
            }
        }

        public string AvatarUrl
        {
            get
            {
                // First avatar's URL, or an empty string when the list is null or empty.
                if( Matches.Avatars != null && Matches.Avatars.Count > 0 )
                    return Matches.Avatars[0].AvatarUrl;
                return string.Empty;
            }
        }

        private bool mIsNew;
        public bool IsNew
        {
            get
            {
                return mIsNew;
            }

            set
            {
                mIsNew = value;
                RaisePropertyChanged( () => IsNew );
            }
        }

        private bool mHasGift;
        public bool HasGift
        {
            get
            {
                return mHasGift;
            }

            set
            {
                mHasGift = value;
                RaisePropertyChanged( () => HasGift );
            }
        }

        private string mGiftUrl;
        public string GiftUrl
        {
            get
            {
                return mGiftUrl;
            }

            set
            {
                mGiftUrl = value;
                RaisePropertyChanged( () => GiftUrl );
            }
        }

        private string mNoticeStr;
        public string NoticeStr
        {
            get
            {
                return mNoticeStr;
            }

            set
            {
                mNoticeStr = value;
                RaisePropertyChanged( () => NoticeStr );
            }
        }

        public string CreatedDateStr
        {
            get
            {
                return CaculateTime.CaculateTimeDateTimeToString(Matches.CreatedDate);
            }
        }

        public bool IsBlocked
        {
            get
            {
                // Blocked when the Blocks collection exists and has at least one entry.
                return Matches.Blocks != null && Matches.Blocks.Any();
            }
        }
    }
}
