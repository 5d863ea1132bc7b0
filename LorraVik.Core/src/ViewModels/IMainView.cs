/*
 * Main view callbacks: popups that carry an action, plus card deck control, where SwipeCard's flag
 * chooses left.
 */
using System;
using LorraVik.Core.Enums;

namespace LorraVik.Core.ViewModels
{
    public interface IMainView
    {
		void ShowPopup(string title, string content, PopupType type, string textButton, Action action);
	    void AddNextCard();
	    void SwipeCard(bool isLeft);
    }
}
