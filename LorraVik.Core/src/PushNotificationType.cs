namespace LorraVik.Core
{
	/// <summary>
	/// Declared in LorraVik.Core, not LorraVik.Core.Enums. Zero is no member.
	/// </summary>
	public enum PushNotificationType
	{
		Matches = 1,
		Chat = 2,
		Like = 3,
		Gift = 4
	}
}
