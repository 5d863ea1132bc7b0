namespace LorraVik.Core.Enums
{
    /// <summary>
    /// None is 0 (no gift); the others are numbered from 1 in declaration order, so Necklace is
    /// 12. Inserting a member shifts every later value.
    /// </summary>
    public enum GiftType
    {
	    None = 0,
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
