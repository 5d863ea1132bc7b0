/*
 * Dialogs and toasts shown from shared code. The two-option and three-option calls return the
 * user's choice asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace LorraVik.Core.Services
{
	public interface IMessageboxService
	{
		void Show(string title, string message);
		void Show(string title, string message, string okText, Action okAction);
		/// <summary>
		/// Returns the choice as a bool.
		/// </summary>
		Task<bool> ShowTwoOptions(string title, string message, string cancelOption, string yesOption);
		/// <summary>
		/// Returns the choice as an int; the mapping is set by the implementation.
		/// </summary>
		Task<int> ShowThreeOptions(string title, string message, string cancelOption, string firstOption, string secondOption);
		void ShowToast(string message);
		void ShowCustom(string title, string oktext, Action action);
		void ShowCustomTwoOption(string title, string cancelText, string okText, Action cancelAction, Action okAction);
	}
}
