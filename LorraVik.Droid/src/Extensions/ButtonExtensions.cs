/*
 * Gives views press feedback through touch handlers. One style dims the view to half opacity on
 * touch down. The other tints its image drawable or its background with a translucent color
 * filter. Both undo the change on release or cancel. The list overloads apply the same effect to
 * each view and skip a null or empty list.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace LorraVik.Droid.Extensions
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// Parsed by Color.ParseColor in #AARRGGBB form, so the leading byte sets the overlay's
        /// alpha.
        /// </summary>
        public const string FilterColor = "#66000000";

        public static void SetButtonEffectsByOpacity(this List<View> views)
        {
            if (views == null || views.Count == 0)
                return;

            foreach (var view in views)
            {
                view.SetButtonEffectByOpacity();
            }
        }

        public static void SetButtonEffectByOpacity(this View view)
        {
            if (view == null)
                return;

            view.Touch += (sender, args) =>
            {
                // Leaving the touch unhandled lets the view's normal click and touch handling
                // still run.
                args.Handled = false;
                switch (args.Event.Action)
                {
                case MotionEventActions.Down:
                    var alphaAnimationDown = new AlphaAnimation(1.0f, 0.5f);
                    // Zero duration with FillAfter makes the alpha change instant and keeps it
                    // after the animation ends.
                    alphaAnimationDown.Duration = 0;
                    alphaAnimationDown.FillAfter = true;
                    view.StartAnimation(alphaAnimationDown);
                    break;
                case MotionEventActions.Up:
                // Cancel restores opacity too, so a gesture taken over by a parent does not leave
                // the view dimmed.
                case MotionEventActions.Cancel:
                    var alphaAnimationUp = new AlphaAnimation(0.5f, 1.0f);
                    alphaAnimationUp.Duration = 0;
                    alphaAnimationUp.FillAfter = true;
                    view.StartAnimation(alphaAnimationUp);
                    break;
                }
            };
        }

        public static void SetButtonEffectsByFilter(this List<View> views, string filterColor = FilterColor)
        {
            if (views == null || views.Count == 0)
                return;

            foreach (var view in views)
            {
                view.SetButtonEffectByFilter(filterColor);
            }
        }

        public static void SetButtonEffectByFilter(this View view, string filterColor = FilterColor)
        {
            if (view == null)
                return;

            view.Touch += (sender, args) =>
            {
                args.Handled = false;
                // An ImageView is tinted through its image drawable; any other view is tinted
                // through its background.
                var imageView = view as ImageView;
                switch (args.Event.Action)
                {
                case MotionEventActions.Down:
                    if (imageView != null)
                    {
                        // Returning exits only this handler, so a view with nothing to tint gets
                        // no effect.
                        if (imageView.Drawable == null)
                            return;

                        // SrcAtop paints the color only over the drawable's non-transparent
                        // pixels. A filterColor that Color.ParseColor cannot read throws here on
                        // the first press.
                        imageView.Drawable.SetColorFilter(Color.ParseColor(filterColor), PorterDuff.Mode.SrcAtop);
                        imageView.Invalidate();
                    }
                    else 
                    {
                        if (view.Background == null)
                            return;
                        
                        view.Background.SetColorFilter(Color.ParseColor(filterColor), PorterDuff.Mode.SrcAtop);
                        view.Invalidate();
                    }
                    break;
                case MotionEventActions.Cancel:
                case MotionEventActions.Up:
                    if (imageView != null)
                    {
                        if (imageView.Drawable != null)
                        {
                            imageView.Drawable.ClearColorFilter();
                            imageView.Invalidate();
                        }
                    }
                    else if (view.Background != null)
                    {
                        view.Background.ClearColorFilter();
                        view.Invalidate();
                    }
                    break;
                }
            };
        }
    }
}
