using System;
using System.IO;
using Android.Graphics;
using Android.Media;

namespace LorraVik.Droid.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// The clockwise turn an EXIF orientation asks for; 0 for the flips and for no tag.
        /// </summary>
        public static int ExifToDegrees(Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.Rotate90:
                    return 90;
                case Orientation.Rotate180:
                    return 180;
                case Orientation.Rotate270:
                    return 270;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A new bitmap scaled to fit within width x height, keeping the aspect ratio.
        /// </summary>
        public static Bitmap NewResizeBitmap(this Bitmap bitmap, int width, int height)
        {
            var scale = Math.Min((float)width / bitmap.Width, (float)height / bitmap.Height);
            return Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)), true);
        }

        /// <summary>
        /// The bitmap encoded as JPEG, the form the upload takes.
        /// </summary>
        public static byte[] Bytes(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                return stream.ToArray();
            }
        }
    }
}
