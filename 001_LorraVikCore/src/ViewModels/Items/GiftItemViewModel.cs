using LorraVik.Core.Enums;
using MvvmCross.Core.ViewModels;
using System;

namespace LorraVik.Core.ViewModels.Items
{
    /// <summary>
    /// One selectable gift. Its name and image URL are both derived from the GiftType passed to the
    /// constructor.
    /// </summary>
    public class GiftItemViewModel : BaseItemViewModel
    {
        public GiftItemViewModel(GiftType type) : base()
        {
            GiftType = type;
            GiftName = GetNameFromType( type );
            // Lower-cased enum name, e.g. SoupDumpling gives ".../soupdumpling.png". Renaming an
            // enum member changes the image requested.
            GiftUrl = "https://media.example/images/" + type.ToString().ToLower() + ".png";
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


        /// <summary>
        /// Display name for each type. Any unlisted value, including None, falls back to "Matcha
        /// Roll", so new GiftType members need a case here.
        /// </summary>
        private string GetNameFromType( GiftType type )
        {
            switch( type )
            {
                case GiftType.MatchaRoll:
                    return "Matcha Roll";
                case GiftType.Heart:
                    return "Heart";
                case GiftType.SoupDumpling:
                    return "Soup Dumpling";
                case GiftType.RiceBall:
                    return "Rice Ball";
                case GiftType.Sushi:
                    return "Sushi";
                case GiftType.Ramen:
                    return "Ramen";
                case GiftType.Dango:
                    return "Dango";
                case GiftType.GrumpyCat:
                    return "Grumpy Cat";
                case GiftType.Pug:
                    return "Pug";
                case GiftType.Ferrari:
                    return "Ferrari";
                case GiftType.BallerBrick:
                    return "Baller Brick";
                case GiftType.Necklace:
                    return "Necklace";
                default:
                    return "Matcha Roll";
            }
        }
    }
}
