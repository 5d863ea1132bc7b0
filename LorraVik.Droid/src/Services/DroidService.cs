/*
 * Holds the Droid state that the services share, and sends actions to the main thread through the
 * MvvmCross dispatcher.
 */
using System;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    public class DroidService : IDroidService
    {
        public Context CurrentContext { get; set; }

        public bool IsMainScreenRunning { get; set; }

        public void RunOnUiThread(Action action)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
        }
    }
}
