/*
 * Main swipe screen. Init fills the CardStack's adapter with the users the view model holds and
 * gives the swipe listener a 100 dp distance. AddNextCard later adds newly loaded users, or
 * restarts the deck after a reload, and SwipeCard discards the top card from code. Card taps pass
 * the tapped user to UserItemClickCommand, and the view model reaches these methods through
 * IMainView.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Java.Lang;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content;
using Android.Provider;
using Android.Graphics;
using Android.Util;
using System.Collections.Specialized;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Support.V7.Widget;
using Gemslibe.Xamarin.Droid.UI.SwipeCards;
using LorraVik.Core.ViewModels.Items;
using System.ComponentModel;
using LorraVik.Droid.Controls;
using Android.Runtime;
using LorraVik.Droid.Extensions;
using LorraVik.Core.Enums;
using LorraVik.Droid.Views.Dialogs;


namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainView : BaseView<MainViewModel>, IMainView
    {
        /// <summary>
        /// Set in Init. AddNextCard and SwipeCard rely on it, so they are usable only after
        /// OnCreate.
        /// </summary>
        CardStack mCardStack;
        /// <summary>
        /// Builds the swipe deck from the Users present at this moment; users loaded later reach
        /// the cards through AddNextCard.
        /// </summary>
        public void Init()
        {
            mCardStack = FindViewById<CardStack>(Resource.Id.container);
            mCardStack.ContentResource = Resource.Layout.card;
            // The listener gets 100 dp converted to pixels, for example 300 px on a screen of
            // density 3.
            mCardStack.CardEventListener = new CardSwipeListener((int)Dp2Px(100), mCardStack);

            var adapter = new CardsAdapter(ApplicationContext, Resource.Layout.card);
            foreach (var user in ViewModel.Users)
            {
                adapter.Add(user);
            }
			adapter.ItemClick += (pos) => {
				// The position is the card's place in the adapter, which keeps swiped cards.
				ViewModel.UserItemClickCommand.Execute((UserItemViewModel)adapter.GetItem(pos));
			};
            // The adapter is assigned after it is filled, so the stack starts with every current
            // user.
            mCardStack.Adapter = adapter;

            ViewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) => {
                switch(args.PropertyName)
                {
                }
            };
            ViewModel.Users.CollectionChanged += (sender, args) => {
                switch(args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        break;
                }
            };
            FindViewById(Resource.Id.btn_main_blue).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_main_purple).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_main_red).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_main_gold).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_main_star).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_chat).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_profile).SetButtonEffectByFilter();
            FindViewById(Resource.Id.btn_settings).SetButtonEffectByFilter();
        }

        private float Dp2Px(float dp)
        {
            // Dip units are multiplied by the display density: 100 dp at density 2.0 gives 200 px.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, Resources.DisplayMetrics);
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Handing the view model this view before the layout exists lets it call AddNextCard,
            // SwipeCard and ShowPopup later.
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_main);
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            Init();
        }
        public void ShowPopup(string title, string content, string textButton, System.Action action)
        {
            // Posted to the UI thread, so the view model may call this from any thread.
            RunOnUiThread(() =>
            {
                var dialog = new ImageDialog(this, Resource.Drawable.popup_image, title, content, textButton, action);

                dialog.Show();
            });
        }

        /// <summary>
        /// Puts the users that are not on cards yet onto the adapter. After a full reload the card
        /// on top shows a user the view model no longer holds, so the deck starts over.
        /// </summary>
        public void AddNextCard()
        {
            RunOnUiThread(() =>
            {
                var adapter = mCardStack.Adapter;
                // Takes a snapshot of every user still in the adapter, swiped ones included.
                // CurrentIndex is the position of the card on top.
                var cards = Enumerable.Range(0, adapter.Count).Select(adapter.GetItem).ToList();
                // Example: the adapter holds u1 to u5 with u4 on top (index 3), and a reload
                // leaves u6 to u8 in Users. Because u4 is missing, the adapter is emptied and set
                // again to restart the stack, and the snapshot is cleared so all three new users
                // are added. When every card has been swiped, CurrentIndex equals the count and
                // nothing is reset.
                if (mCardStack.CurrentIndex < cards.Count && !ViewModel.Users.Contains(cards[mCardStack.CurrentIndex]))
                {
                    adapter.Clear();
                    mCardStack.Adapter = adapter;
                    cards.Clear();
                }
                // Only users absent from the snapshot are appended, in Users order, so a call with
                // no new users adds nothing.
                foreach (var user in ViewModel.Users.Where(user => !cards.Contains(user)))
                {
                    adapter.Add(user);
                }
            });
        }

        /// <summary>
        /// Discards the top card; CardSwipeListener then runs the swipe command.
        /// </summary>
        public void SwipeCard(bool isLeft)
        {
            // CardStack's own direction constants choose the side the card leaves on.
            mCardStack.Discard(isLeft ? CardStack.SwipeLeft : CardStack.SwipeRight);
        }

        public void ShowPopup(string title, string content, PopupType type, string textButton, System.Action action)
        {
            // Shows the same dialog as the other overload, also from the UI thread.
            RunOnUiThread(() => new ImageDialog(this, Resource.Drawable.popup_image, title, content, textButton, action).Show());
        }
    }
}
