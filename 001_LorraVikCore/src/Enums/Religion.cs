namespace LorraVik.Core.Enums
{
    /// <summary>
    /// Numbered from 1 in declaration order, so Other is 13. Inserting a member shifts every later
    /// value.
    /// </summary>
    public enum Religion
    {
	    Buddhist = 1,
	    Christian,
	    Catholic,
	    Zen,
	    Jewish,
	    Muslim,
	    Sikh,
	    Shinto,
	    Spiritual,
	    Atheist,
	    Hindu,
	    Mormon,
	    Other
    }
}
