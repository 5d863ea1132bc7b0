using Gemslibe.Xamarin.Droid.UI.SwipeCards;
using LorraVik.Droid.Views;

namespace LorraVik.Droid.Controls
{
    /// <summary>
    /// Listens to the main screen's card stack: a card dragged further than the swipe distance is
    /// discarded, and a discarded card runs the swipe command, right for like and left for dislike.
    /// </summary>
    public class CardSwipeListener : CardStack.ICardEventListener
    {
        int mSwipeDistance;
        CardStack mCardStack;

        public CardSwipeListener(int swipeDistancePx, CardStack cardStack)
        {
            mSwipeDistance = swipeDistancePx;
            mCardStack = cardStack;
        }

        public bool SwipeEnd(int direction, float distance)
        {
            return distance > mSwipeDistance;
        }

        /// <summary>
        /// Runs for finger swipes and for the like / dislike buttons, which discard the top card.
        /// </summary>
        public void Discarded(int index, int direction)
        {
            // The stack was inflated by MainView, so its context is that activity.
            var viewModel = ((MainView)mCardStack.Context).ViewModel;
            if (direction == CardStack.SwipeRight)
            {
                viewModel.SwipeRightCommand.Execute();
            }
            else
            {
                viewModel.SwipeLeftCommand.Execute();
            }
        }

        /// <summary>
        /// A tap on the top card clicks it, which raises the card's ItemClick.
        /// </summary>
        public void TopCardTapped()
        {
            mCardStack.TopView?.PerformClick();
        }
    }
}
