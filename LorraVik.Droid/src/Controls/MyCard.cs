using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace LorraVik.Droid.Controls
{
    /// <summary>
    /// One card of the swipe deck, inflated from card.xml. CardsAdapter sets its Tag to the
    /// adapter position and forwards both events.
    /// </summary>
    public class MyCard : FrameLayout
    {
        /// <summary>
        /// Forwarded by CardsAdapter. The deck's swipes reach the view model through
        /// CardSwipeListener, not through this event.
        /// </summary>
        public event Action<string> OnCardSwipeActionEvent;

        /// <summary>
        /// Raised with the card's adapter position when the card is clicked.
        /// </summary>
        public event Action<int> ItemClick;

        public MyCard(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += (sender, args) => ItemClick?.Invoke((int)Tag);
        }
    }
}
