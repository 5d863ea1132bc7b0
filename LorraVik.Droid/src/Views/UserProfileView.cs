/*
 * The screen behind UserProfileViewModel, in portrait, with back, dislike, like, gift and message
 * buttons. Once its view model is set, it registers itself as that view model's View and inflates
 * the profile layout, so the view model can call ShowAnimationLikeOrDislike through
 * IUserProfileView. Once the activity is created, Init gives the five buttons their pressed
 * effect.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using LorraVik.Core.ViewModels;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class UserProfileView : BaseView<UserProfileViewModel>, IUserProfileView
    {
        public void Init()
        {
            FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_dislike).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_like).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_gift).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_message).SetButtonEffectByFilter();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_user_profile);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Init finds its buttons in the content view, so the layout from OnViewModelSet must
            // already be inflated when it runs.
            Init();
        }

        /// <summary>
        /// Shows like_animation while scale_up plays, then hides it again. Like and dislike play
        /// the same animation.
        /// </summary>
        public void ShowAnimationLikeOrDislike(bool isLike)
        {
            var likeAnimation = FindViewById<ImageView>(Resource.Id.like_animation);
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.scale_up);
            // Each call loads a new animation, so each play has exactly one end handler that hides
            // the image.
            animation.AnimationEnd += (sender, args) => likeAnimation.Visibility = ViewStates.Gone;
            likeAnimation.Visibility = ViewStates.Visible;
            likeAnimation.StartAnimation(animation);
        }
    }
}
