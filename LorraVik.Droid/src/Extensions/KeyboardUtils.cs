/*
 * Hides the soft keyboard whenever the user touches any view in a tree except a text field. Touch
 * handlers are attached recursively to every view present when the method is called.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace LorraVik.Droid.Extensions
{
    public static class KeyboardUtils
    {
        public static void SetupHideKeyboard(this View view, Activity activity)
        {
            // Set up touch listener for non-text box views to hide keyboard.
            if (!(view is EditText))
            {
                view.Touch += (sender, args) =>
                {
                    // Hiding needs the window token of the view that currently has focus; if
                    // nothing has focus, nothing is done.
                    var v = activity.CurrentFocus;
                    if (v != null)
                    {
                        HideKeyboardFromWindow(activity, v.WindowToken);
                    }
                    // The touch is not consumed, so the touched view still handles it.
                    args.Handled = false;
                };
            }

            // Recurses into children, so views added to the tree later get no handler.
            if (view is ViewGroup)
            {
                for (var i = 0; i < ((ViewGroup)view).ChildCount; i++)
                {
                    SetupHideKeyboard(((ViewGroup)view).GetChildAt(i), activity);
                }
            }
        }

        public static void HideKeyboardFromWindow(this Activity activity, IBinder windowToken)
        {
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
        }
    }
}
