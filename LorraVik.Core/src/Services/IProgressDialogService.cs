/*
 * Shows or hides a progress dialog; the message defaults to empty.
 */
namespace LorraVik.Core.Services
{
	public interface IProgressDialogService
	{
        void ShowProgressDialog(string message = "");
        void HideProgressDialog();
    }
}
