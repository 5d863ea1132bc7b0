/*
 * Row for one user in a match feed; it exposes the MatchFeed and derives the avatar URL from it.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Models;
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels.Items
{
    public class UserItemViewModel : BaseItemViewModel
    {
        public UserItemViewModel() : base()
        {

        }

        public UserItemViewModel( MatchFeed user ) : base()
        {
            User = user;

        }

        private MatchFeed mUser;
        public MatchFeed User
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

        #region PROPERTIES

        public string AvatarUrl
        {
            get
            {
                // Uses the first entry of User.Avatar, or empty when there is none; User must be
                // set, and changing User raises no change notification for this property.
                if( User.Avatar != null && User.Avatar.Count > 0 )
                    return User.Avatar[0].AvatarUrl;
                return string.Empty;
            }
        }
        #endregion

    }
}
