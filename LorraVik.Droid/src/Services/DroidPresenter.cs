using Android.Content;
using LorraVik.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Honours the request's presentation flags: ClearStack starts the screen as a new task, so
    /// every screen below it is dropped.
    /// </summary>
    public class DroidPresenter : MvxAndroidViewPresenter
    {
        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);
            if (request.PresentationValues?.ContainsKey(PresentationBundleFlagKeys.ClearStack) == true)
            {
                intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }
            return intent;
        }
    }
}
