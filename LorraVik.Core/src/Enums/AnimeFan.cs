namespace LorraVik.Core.Enums
{
	/// <summary>
	/// None is 0, the default; the others are numbered from 1. Other has no explicit value and
	/// becomes 8.
	/// </summary>
	public enum AnimeFan
	{
		None = 0,
		Cosplayer = 1,
		Weaboo = 2,
		Otaku = 3,
		NormalFan = 4,
		Newbie = 5,
		Waifu = 6,
		Fujoshi = 7,
		Other
	}
}
