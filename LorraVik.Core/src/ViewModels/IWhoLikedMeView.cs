/*
 * Popup callback matching IMyProfileView's, with no action parameter.
 */
using LorraVik.Core.Enums;

namespace LorraVik.Core.ViewModels
{
	public interface IWhoLikedMeView
	{
		void ShowPopup(string title, string content, PopupType type, string textButton);
	}

}
