/*
 * Loads the Proxima Nova font files from the app's assets on first request. Each Typeface is then
 * cached in a static dictionary keyed by style name, so every style is read from disk only once.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace LorraVik.Droid.Extensions
{
    public static class TypefaceHelper
    {
        static readonly Dictionary<string, Typeface> mTypefaces = new Dictionary<string, Typeface>();
        public const string TextBold = "ProximaNova-Bold";
        public const string TextRegular = "ProximaNova-Regular";
        public const string TextLight = "ProximaNova-Light";
        public const string TextSemiBold = "ProximaNova-SemiBold";

        public static Typeface GeTypeface(Context context, string type = "")
        {
            // A null or empty name means the regular style.
            if (string.IsNullOrEmpty(type))
            {
                type = TextRegular;
            }

            if (mTypefaces.ContainsKey(type))
            {
                return mTypefaces[type];
            }

            Typeface tf;

            switch (type)
            {
            case TextBold:
                {
                    tf = Typeface.CreateFromAsset(context.Assets, "fonts/ProximaNova-Bold.otf");
                    mTypefaces.Add(TextBold, tf);
                    break;
                }
            case TextLight:
                {
                    tf = Typeface.CreateFromAsset(context.Assets, "fonts/ProximaNova-Light.otf");
                    mTypefaces.Add(TextLight, tf);
                    break;
                }
            case TextSemiBold:
                {
                    tf = Typeface.CreateFromAsset(context.Assets, "fonts/ProximaNova-Semibold.otf");
                    mTypefaces.Add(TextSemiBold, tf);
                    break;
                }
            // Any unrecognized name falls back to the regular font. It is cached under
            // TextRegular, not under the name passed in.
            default:
                {
                    tf = Typeface.CreateFromAsset(context.Assets, "fonts/ProximaNova-Regular.otf");
                    // The indexer is used because TextRegular may already be cached when an
                    // unknown name arrives; Add would throw on that duplicate key.
                    mTypefaces[TextRegular] = tf;
                    break;
                }
            }

            return tf;
        }
    }
}
