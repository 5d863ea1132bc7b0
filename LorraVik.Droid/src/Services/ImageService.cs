using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Provider;
using LorraVik.Core.Services;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Starts the camera or the gallery for a result from the activity in front. BaseView's
    /// OnActivityResult turns the answer into JPEG bytes and completes the pending task.
    /// </summary>
    public class ImageService : IImageService
    {
        public const int SelectPictureRequestCode = 1001;
        public const int TakePictureRequestCode = 1002;

        /// <summary>
        /// The pending gallery pick.
        /// </summary>
        public TaskCompletionSource<byte[]> Tcs { get; set; }

        /// <summary>
        /// The pending camera capture.
        /// </summary>
        public TaskCompletionSource<byte[]> Tcss { get; set; }

        /// <summary>
        /// The file the camera writes the capture to.
        /// </summary>
        public Java.IO.File PhotoFile { get; set; }

        Activity CurrentActivity => (Activity)Mvx.Resolve<IDroidService>().CurrentContext;

        public Task<byte[]> TakePicture()
        {
            var activity = CurrentActivity;
            PhotoFile = Java.IO.File.CreateTempFile("photo", ".jpg", activity.GetExternalFilesDir("Pictures"));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(PhotoFile));
            Tcss = new TaskCompletionSource<byte[]>();
            activity.StartActivityForResult(intent, TakePictureRequestCode);
            return Tcss.Task;
        }

        public Task<byte[]> SelectFromLibrary()
        {
            var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            Tcs = new TaskCompletionSource<byte[]>();
            CurrentActivity.StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), SelectPictureRequestCode);
            return Tcs.Task;
        }
    }
}
