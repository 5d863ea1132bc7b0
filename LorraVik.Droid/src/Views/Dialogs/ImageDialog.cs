using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace LorraVik.Droid.Views.Dialogs
{
    /// <summary>
    /// Popup with an image, a title, a text and one button. The button closes the popup first and
    /// then runs the action; a null action only closes it.
    /// </summary>
    public class ImageDialog : Dialog
    {
        public ImageDialog(Context context, int drawableId, string title, string content, string textButton, Action action) : base(context)
        {
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.dialog_image_popup);

            FindViewById<ImageView>(Resource.Id.dialog_image).SetImageResource(drawableId);
            FindViewById<TextView>(Resource.Id.dialog_title).Text = title;
            FindViewById<TextView>(Resource.Id.dialog_content).Text = content;

            var button = FindViewById<Button>(Resource.Id.dialog_button);
            button.Text = textButton;
            button.Click += (sender, args) =>
            {
                Dismiss();
                action?.Invoke();
            };
        }
    }
}
