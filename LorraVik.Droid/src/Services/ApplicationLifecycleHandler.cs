using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using LorraVik.Droid.Views;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Tells DroidService whether a main screen is alive, which decides how an opened push
    /// notification is routed, and drops a destroyed activity from CurrentContext. The other
    /// lifecycle and component callbacks need nothing.
    /// </summary>
    public class ApplicationLifecycleHandler : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IComponentCallbacks2
    {
        int mMainScreens;

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            if (activity is MainView)
            {
                Mvx.Resolve<IDroidService>().IsMainScreenRunning = ++mMainScreens > 0;
            }
        }

        public void OnActivityDestroyed(Activity activity)
        {
            var droidService = Mvx.Resolve<IDroidService>();
            if (activity is MainView)
            {
                droidService.IsMainScreenRunning = --mMainScreens > 0;
            }
            if (droidService.CurrentContext == activity)
            {
                droidService.CurrentContext = null;
            }
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public void OnLowMemory()
        {
        }

        public void OnTrimMemory(TrimMemory level)
        {
        }
    }
}
