using Android.App;
using LorraVik.Core.Services;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// One ProgressDialog at a time, on the activity in front. A show while one is up keeps that
    /// one; a hide with none up does nothing.
    /// </summary>
    public class ProgressDialogService : IProgressDialogService
    {
        ProgressDialog mProgressDialog;

        IDroidService DroidService => Mvx.Resolve<IDroidService>();

        public void ShowProgressDialog(string message = "")
        {
            DroidService.RunOnUiThread(() =>
            {
                if (mProgressDialog == null || !mProgressDialog.IsShowing)
                {
                    mProgressDialog = ProgressDialog.Show(DroidService.CurrentContext, null, message);
                }
            });
        }

        public void HideProgressDialog()
        {
            DroidService.RunOnUiThread(() =>
            {
                mProgressDialog?.Dismiss();
                mProgressDialog = null;
            });
        }
    }
}
