/*
 * Adapts a list of user view models to swipeable card views. GetView casts the view it is given to
 * MyCard, tags it with its position and forwards the card's swipe-action and click callbacks to
 * the adapter's own OnCardSwipeActionEvent and ItemClick. BindView then fills the name, distance
 * and photo from the item at that position. The constructors only pass their arguments to the base
 * adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using LorraVik.Core.ViewModels.Items;
using Gemslibe.Xamarin.Droid.UI.SwipeCards;

using ImageLoader = UniversalImageLoader.Core.ImageLoader;
using Android.Widget;

namespace LorraVik.Droid.Controls
{
    public class CardsAdapter : CardStackAdapter 
    {
        /// <summary>
        /// Public delegate field rather than an event, so any caller can replace it outright; while
        /// it is null, card clicks are ignored.
        /// </summary>
        public Action<int> ItemClick;

        public event Action<string> OnCardSwipeActionEvent;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The view must be a MyCard: another view type fails this cast, and a null view makes
            // the next line throw.
            var card = (MyCard)convertView;

            card.Tag = position;

            // The lambda reads the adapter's event each time it fires, so subscribers added to the
            // adapter after this card was set up still receive its swipe actions.
            card.OnCardSwipeActionEvent += (string action) =>
            {
                if (this.OnCardSwipeActionEvent != null)
                {
                    this.OnCardSwipeActionEvent(action);
                }
            };

            card.ItemClick += (int i) =>
            {
                if (this.ItemClick != null)
                {
                    this.ItemClick(i);
                }
            };

            return convertView;
        }

        public override void BindView(int position, View convertView, ViewGroup parent)
        {
            var userItemViewModel = (UserItemViewModel)base.GetItem(position);
            var photoImageView = convertView.FindViewById<ImageView>(Resource.Id.photo);
            var nameTextView = convertView.FindViewById<TextView>(Resource.Id.name);
            var distanceTextView = convertView.FindViewById<TextView>(Resource.Id.distance);

            nameTextView.Text = userItemViewModel.User.FullName;
            // A distance of 3.14159 shows as "3.14 miles away"; a null distance leaves the field
            // empty.
            distanceTextView.Text = userItemViewModel.User.Distance == null ? string.Empty : string.Format("{0:0.00} miles away", userItemViewModel.User.Distance.Value);
            // Passes the avatar URL and the target view to the shared image loader instance, which
            // fills the photo view.
            ImageLoader.Instance.DisplayImage(userItemViewModel.AvatarUrl, photoImageView);
        }

        /// <summary>
        /// Constructor the Xamarin runtime uses when it wraps an existing Java object.
        /// </summary>
        public CardsAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public CardsAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
        {
        }

        public CardsAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId)
        {
        }

        public CardsAdapter(Context context, int textViewResourceId, Java.Lang.Object[] objects) : base(context, textViewResourceId, objects)
        {
        }

        public CardsAdapter(Context context, int resource, int textViewResourceId, Java.Lang.Object[] objects) : base(context, resource, textViewResourceId, objects)
        {
        }

        public CardsAdapter(Context context, int textViewResourceId, IList<Java.Lang.Object> objects) : base(context, textViewResourceId, objects)
        {
        }

        public CardsAdapter(Context context, int resource, int textViewResourceId, IList<Java.Lang.Object> objects) : base(context, resource, textViewResourceId, objects)
        {
        }
    }
}
