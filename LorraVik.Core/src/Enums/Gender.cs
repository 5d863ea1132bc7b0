namespace LorraVik.Core.Enums
{
    /// <summary>
    /// Unknown is 0 (not chosen yet); Male is 1, Female 2, Other 3 and All 4.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male=1,
        Female,
        Other,
		All
    }
}
