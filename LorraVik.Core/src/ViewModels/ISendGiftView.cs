/*
 * Gift view popup, with the same signature as IMainView.ShowPopup.
 */
using System;
using LorraVik.Core.Enums;

namespace LorraVik.Core.ViewModels
{
	public interface ISendGiftView
	{
        void ShowPopup(string title, string content, PopupType type, string textButton, Action action);
	}
}
