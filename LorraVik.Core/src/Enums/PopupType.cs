/*
 * Popup kinds, numbered implicitly from GaveAGift at 0 to UpgradeNow at 7.
 */
namespace LorraVik.Core.Enums
{
	public enum PopupType
	{
		GaveAGift,
		NoLike,
		NoMatches,
		NoMoreToShowYou,
		PushNotification,
		SaveProfile,
		ThankForUpgrade,
		UpgradeNow
	}
}
