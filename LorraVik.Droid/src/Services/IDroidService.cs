using System;
using Android.Content;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// What the Droid services share about the running app: the screen in front and whether the
    /// main screen exists.
    /// </summary>
    public interface IDroidService
    {
        /// <summary>
        /// The activity in front. BaseView sets it on create, restart and resume; it is cleared
        /// when that activity is destroyed.
        /// </summary>
        Context CurrentContext { get; set; }

        /// <summary>
        /// True while a main screen is alive (created and not yet destroyed), so its view model is
        /// subscribed to push notification messages.
        /// </summary>
        bool IsMainScreenRunning { get; set; }

        /// <summary>
        /// Runs the action on the main thread: at once when called there, else posted to it.
        /// </summary>
        void RunOnUiThread(Action action);
    }
}
