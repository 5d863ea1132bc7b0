/*
 * Single callback: true shows the like animation, false the dislike animation.
 */
namespace LorraVik.Core.ViewModels
{
    public interface IUserProfileView
    {
        void ShowAnimationLikeOrDislike(bool isLike);
    }
}
