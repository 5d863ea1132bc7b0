/*
 * Actions numbered implicitly: Update is 0, the default, and TokenExpired is 5.
 */
namespace LorraVik.Core.Messengers
{
    public enum ViewModelActionType
    {
        Update,
        RefreshData,
		SendGift,
		UpdateLike,
		UpdateMatches,
		TokenExpired
	}
}
