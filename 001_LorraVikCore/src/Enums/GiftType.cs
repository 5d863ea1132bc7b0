namespace LorraVik.Core.Enums
{
    /// <summary>
    /// Numbered from 1 in declaration order, so Necklace is 12. Inserting a member shifts every
    /// later value.
    /// </summary>
    public enum GiftType
    {
	    MatchaRoll = 1,
	    SoupDumpling,
	    RiceBall,
	    Sushi,
	    Ramen,
		Dango,
	    GrumpyCat,
	    Pug,
	    Heart,
	    Ferrari,
	    BallerBrick,
	    Necklace
    }
}
