/*
 * Row for someone who liked the current user. The constructor stores whether the viewer has a
 * subscription, the liker's data and its new-like flag, and the display strings for name, avatar,
 * distance and like date are computed from User each time they are read.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Models;

namespace LorraVik.Core.ViewModels.Items
{
    public class WhoLikedMeItemViewModel : BaseItemViewModel
    {
        public WhoLikedMeItemViewModel( bool isSubcription, WhoLikedMeModel user ) : base()
        {
            IsSubcription = isSubcription;
            User = user;
            IsNew = User.IsNewLike;
        }

        private WhoLikedMeModel mUser;
        public WhoLikedMeModel User
        {
            get
            {
                return mUser;
            }

            set
            {
                mUser = value;
                RaisePropertyChanged( () => User );
            }
        }


        public string NameStr
        {
            get
            {
                // FullName and Age joined by a comma and a space, e.g. age 24 gives "X, 24".
                return  string.Format("{0}, {1}",User.FullName,User.Age);

            }
        }

        private bool mIsSubcription;
        public bool IsSubcription
        {
            get
            {
                return mIsSubcription;
            }

            set
            {
                mIsSubcription = value;
                RaisePropertyChanged( () => IsSubcription );
            }
        }

        private bool mIsNew;
        public bool IsNew
        {
            get { return mIsNew; }
            set
            {
                mIsNew = value;
                RaisePropertyChanged( () => IsNew );
            }
        }

        public string AvatarUrl
        {
            get
            {
                // First avatar's URL, or empty when Avatars is null or empty.
                if( User.Avatars != null && User.Avatars.Count > 0 )
                    return User.Avatars[0].AvatarUrl;
                return string.Empty;
            }
        }

        public string DistanceStr
        {
            get
            {
                // Distance is nullable and read through Value, so it must have a value; it is
                // rounded to two decimals, e.g. 3.456 gives "3.46 miles away".
                return string.Format( "{0:0.00} miles away",User.Distance.Value );
            }
        }

        public string CreatedDateStr
        {
            get
            {
                return CaculateTime.CaculateTimeDateTimeToString(User.LikedDate);
            }
        }
    }
}
