using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;

using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;
using LorraVik.Droid.Services;
using MvvmCross.Platform;

using MvvmCross.Droid.Platform;
using LorraVik.Core.Services;
using Android.Views;

namespace LorraVik.Droid.Views
{
    /// <summary>
    /// Base activity for every screen. It sets the transition animations, tracks the current
    /// context, and destroys the view model together with the activity.
    /// </summary>
    public class BaseView<T> : MvxAppCompatActivity<T> where T : BaseViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            // The transition has to be set before base.OnCreate so it applies to this activity's
            // entry animation.
            OverridePendingTransition(Resource.Animation.right_in, Resource.Animation.left_out);
            base.OnCreate(bundle);
            
			Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
			// The current context is reset on create, restart and resume, so services always point
			// at the activity in front.
			Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The reverse animation pair plays when this activity leaves the screen.
            OverridePendingTransition(Resource.Animation.left_in, Resource.Animation.right_out);
        }

        protected override void OnDestroy()
        {
            // The view model is torn down before the activity so it can release anything it holds
            // while the view is still valid.
            ViewModel.Destroy();
            base.OnDestroy();
        }
    }
}
