namespace LorraVik.Core.Enums
{
	/// <summary>
	/// Numbered from 1, so default(AnimeFan) is no member. Other has no explicit value and becomes
	/// 8.
	/// </summary>
	public enum AnimeFan
	{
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
