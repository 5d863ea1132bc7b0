/*
 * Lets the view model ask the sign-up view to hide the keyboard.
 */
namespace LorraVik.Core.ViewModels
{
	public interface ISignUpStep2View
	{
		void HideKeyboard();
	}
}
