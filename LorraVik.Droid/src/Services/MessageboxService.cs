using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using LorraVik.Core.Services;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Messages as AlertDialogs on the activity in front and toasts, always shown on the main
    /// thread. The option prompts cannot be cancelled, so their task always gets the pressed
    /// button.
    /// </summary>
    public class MessageboxService : IMessageboxService
    {
        IDroidService DroidService => Mvx.Resolve<IDroidService>();

        public void Show(string title, string message)
        {
            Show(title, message, "OK", null);
        }

        public void Show(string title, string message, string okText, Action okAction)
        {
            Show(builder => builder.SetTitle(title).SetMessage(message).SetPositiveButton(okText, (s, e) => okAction?.Invoke()));
        }

        /// <summary>
        /// True for the yes option, false for the cancel option.
        /// </summary>
        public Task<bool> ShowTwoOptions(string title, string message, string cancelOption, string yesOption)
        {
            var tcs = new TaskCompletionSource<bool>();
            Show(builder => builder.SetTitle(title).SetMessage(message).SetCancelable(false)
                .SetNegativeButton(cancelOption, (s, e) => tcs.TrySetResult(false))
                .SetPositiveButton(yesOption, (s, e) => tcs.TrySetResult(true)));
            return tcs.Task;
        }

        /// <summary>
        /// 0 for the cancel option, 1 for the first option, 2 for the second.
        /// </summary>
        public Task<int> ShowThreeOptions(string title, string message, string cancelOption, string firstOption, string secondOption)
        {
            var tcs = new TaskCompletionSource<int>();
            Show(builder => builder.SetTitle(title).SetMessage(message).SetCancelable(false)
                .SetNegativeButton(cancelOption, (s, e) => tcs.TrySetResult(0))
                .SetNeutralButton(firstOption, (s, e) => tcs.TrySetResult(1))
                .SetPositiveButton(secondOption, (s, e) => tcs.TrySetResult(2)));
            return tcs.Task;
        }

        public void ShowToast(string message)
        {
            DroidService.RunOnUiThread(() => Toast.MakeText(Application.Context, message, ToastLength.Short).Show());
        }

        /// <summary>
        /// The custom popups carry their text as the title and have no message.
        /// </summary>
        public void ShowCustom(string title, string oktext, Action action)
        {
            Show(builder => builder.SetTitle(title).SetPositiveButton(oktext, (s, e) => action?.Invoke()));
        }

        public void ShowCustomTwoOption(string title, string cancelText, string okText, Action cancelAction, Action okAction)
        {
            Show(builder => builder.SetTitle(title)
                .SetNegativeButton(cancelText, (s, e) => cancelAction?.Invoke())
                .SetPositiveButton(okText, (s, e) => okAction?.Invoke()));
        }

        void Show(Func<AlertDialog.Builder, AlertDialog.Builder> build)
        {
            DroidService.RunOnUiThread(() => build(new AlertDialog.Builder(DroidService.CurrentContext)).Show());
        }
    }
}
