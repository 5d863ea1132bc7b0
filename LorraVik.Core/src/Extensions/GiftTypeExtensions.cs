/*
 * Gives each gift type the name shown to the user, with words split by spaces, such as Soup
 * Dumpling for SoupDumpling.
 */
using LorraVik.Core.Enums;

namespace LorraVik.Core.Extensions
{
	public static class GiftTypeExtensions
	{
		public static string GetNameGiftType (this GiftType type)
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
				// Values with no case, such as None or a number cast to the enum, are named Matcha
				// Roll.
				default:
					return "Matcha Roll";
			}
		}
	}
}
