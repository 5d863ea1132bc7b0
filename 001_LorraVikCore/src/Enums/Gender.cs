namespace LorraVik.Core.Enums
{
    /// <summary>
    /// Numbered from 1: Female is 2, Other 3 and All 4. Zero is no member.
    /// </summary>
    public enum Gender
    {
        Male=1,
        Female,
        Other,
		All
    }
}
