using Android.Content;
using Android.Provider;

namespace LorraVik.Droid.Extensions
{
    public static class ContextExtensions
    {
        /// <summary>
        /// The file behind a picked image: the media store's data column for a content Uri, the
        /// Uri's own path when the resolver has no row for it (a file Uri).
        /// </summary>
        public static string GetRealPathFromUri(this Context context, Android.Net.Uri uri)
        {
            using (var cursor = context.ContentResolver.Query(uri, new[] { MediaStore.Images.Media.InterfaceConsts.Data }, null, null, null))
            {
                if (cursor == null || !cursor.MoveToFirst())
                {
                    return uri.Path;
                }
                return cursor.GetString(cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data));
            }
        }
    }
}
