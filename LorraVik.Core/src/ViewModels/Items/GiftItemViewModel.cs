/*
 * Represents one selectable gift in a list. The constructor derives the display name and the image
 * URL from the GiftType, and each property setter raises a change notification so bound views
 * refresh.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Extensions;
using MvvmCross.Core.ViewModels;
using System;

namespace LorraVik.Core.ViewModels.Items
{
    public class GiftItemViewModel : BaseItemViewModel
    {
        public GiftItemViewModel(GiftType type) : base()
        {
            GiftType = type;
            GiftName = type.GetNameGiftType();
            // The image URL is the media root plus the lowercased enum name, e.g.
            // GiftType.SoupDumpling gives MediaUrl + "soupdumpling.png".
            GiftUrl = AppConstants.MediaUrl + type.ToString().ToLower() + ".png";
        }

        private GiftType mGiftType;
        public GiftType GiftType
        {
            get
            {
                return mGiftType;
            }

            set
            {
                mGiftType = value;
                RaisePropertyChanged( () => GiftType );
            }
        }

        private string mGiftName;
        public string GiftName
        {
            get
            {
                return mGiftName;
            }

            set
            {
                mGiftName = value;
                RaisePropertyChanged( () => GiftName );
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
    }
}
