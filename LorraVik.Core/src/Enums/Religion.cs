namespace LorraVik.Core.Enums
{
    /// <summary>
    /// None is 0, the default; the others are numbered from 1 in declaration order, so Other is
    /// 13. Inserting a member shifts every later value.
    /// </summary>
    public enum Religion
    {
	    None = 0,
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
