/*
 * Shared plumbing for every screen activity. The lifecycle overrides keep
 * IDroidService.CurrentContext on the activity in front and play the slide animations.
 * OnActivityResult turns a gallery pick or camera photo into a rotated byte array, scaled through
 * NewResizeBitmap when a side exceeds 640, and completes the matching task source on ImageService.
 * OnDestroy releases a pending gallery request and destroys the view model.
 */
using Android.App;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;

using LorraVik.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;
using LorraVik.Droid.Services;
using MvvmCross.Platform;

using MvvmCross.Droid.Platform;
using LorraVik.Core.Services;
using Android.Views;
using LorraVik.Droid.Extensions;

namespace LorraVik.Droid.Views
{
    /// <summary>
    /// Base activity for every screen. It sets the transition animations, tracks the current
    /// context, hands camera and gallery results to ImageService's pending task, and destroys the
    /// view model together with the activity.
    /// </summary>
    public class BaseView<T> : MvxAppCompatActivity<T> where T : BaseViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Called before base.OnCreate so this animation pair applies to the transition that
            // opens the activity.
            OverridePendingTransition(Resource.Animation.right_in, Resource.Animation.left_out);
            base.OnCreate(bundle);
            
			// Lets the window draw the status bar and navigation bar backgrounds itself.
			Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
			Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // CurrentContext is set again on restart and on resume because another activity may
            // have taken it while this one was hidden. The service then works with the activity
            // the user actually sees.
            Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Mvx.Resolve<IDroidService>().CurrentContext = this;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The reverse animation pair is applied to the transition that leaves this activity.
            OverridePendingTransition(Resource.Animation.left_in, Resource.Animation.right_out);
        }

        protected override void OnDestroy()
        {
            // A gallery request still waiting when the activity goes away is completed with null,
            // so its awaiter is not left hanging. The camera source Tcss is not touched here.
            this.SetImageResult(null);
            // The view model is destroyed before the base teardown, while the activity still
            // exists.
            ViewModel.Destroy();
            base.OnDestroy();
        }

        /// <summary>
        /// Acts only when the registered IImageService is the concrete ImageService and a request
        /// is pending. TrySetResult does not throw on a source that is already completed, and
        /// clearing Tcs makes later results for the same request do nothing.
        /// </summary>
        void SetImageResult(byte[] result)
        {
            if (Mvx.Resolve<IImageService>() is ImageService imageService && imageService.Tcs != null)
            {
                imageService.Tcs.TrySetResult(result);
                imageService.Tcs = null;
            }
        }

        /// <summary>
        /// Camera counterpart of SetImageResult; it handles Tcss in the same way.
        /// </summary>
        void SetTakePictureResult(byte[] rs)
        {
            if (Mvx.Resolve<IImageService>() is ImageService imageService && imageService.Tcss != null)
            {
                imageService.Tcss.TrySetResult(rs);
                imageService.Tcss = null;
            }
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Results other than Ok, such as a cancelled picker, complete neither task source in
            // this method.
            if(resultCode == Result.Ok)
            {
                if(requestCode == ImageService.SelectPictureRequestCode)
                {
                    // Missing picker data, or a different IImageService implementation, completes
                    // the gallery request with null.
                    if (!(Mvx.Resolve<IImageService>() is ImageService imageService) || data == null)
                    {
                        this.SetImageResult(null);
                        return;
                    }
                    try
                    {
                        var bm = Android.Graphics.BitmapFactory.DecodeStream(ContentResolver.OpenInputStream(data.Data));
                        // The EXIF tag is read from the file path behind the content URI. A
                        // missing tag returns 0, and in that case the rotation below is skipped.
                        var orientation = new Android.Media.ExifInterface(this.GetRealPathFromUri(data.Data)).GetAttributeInt(Android.Media.ExifInterface.TagOrientation, 0);
                        int rotationAngle = BitmapExtensions.ExifToDegrees((Android.Media.Orientation)orientation);

                        Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
                        if (orientation != 0)
                        {
                            matrix.PreRotate(rotationAngle);
                            // CreateBitmap with the rotation matrix returns a new, rotated bitmap;
                            // true turns on filtering during the transform.
                            bm = Android.Graphics.Bitmap.CreateBitmap(bm, 0, 0, bm.Width, bm.Height, matrix, true);
                        }

                        // If either side is over 640, the bitmap goes through NewResizeBitmap with
                        // a 640×640 bound: 1280×720 is resized, while 640×480 is used as is. Both
                        // bitmaps are recycled once their bytes are taken, which frees their pixel
                        // memory.
                        if (bm.Width > 640 || bm.Height > 640)
                        {
                            var resizeBm = bm.NewResizeBitmap(640, 640);
                            var bytes = resizeBm.Bytes();
                            bm.Recycle();
                            resizeBm.Recycle();
                            this.SetImageResult(bytes);
                        }
                        else
                        {
                            var bytes = bm.Bytes();
                            bm.Recycle();
                            this.SetImageResult(bytes);
                        }


                    }
                    catch (Java.IO.FileNotFoundException e)
                    {
                        // FileNotFoundException derives from IOException, so this clause has to
                        // stay above the broader one. Both clauses end the request with null.
                        e.PrintStackTrace();
                        this.SetImageResult(null);
                    }
                    catch (Java.IO.IOException e)
                    {
                        Android.Util.Log.Error("Select Photo", "Failed to get Exif data", e);
                        this.SetImageResult(null);
                    }
                }
                else if(requestCode == ImageService.TakePictureRequestCode)
                {
                    // The camera path reads the PhotoFile that ImageService holds for the capture,
                    // not the intent data.
                    if (Mvx.Resolve<IImageService>() is ImageService imageService)
                    {
                        if (imageService.PhotoFile != null)
                        {
                            var bm = Android.Graphics.BitmapFactory.DecodeFile(imageService.PhotoFile.AbsolutePath);
                            var orientation = new Android.Media.ExifInterface(imageService.PhotoFile.AbsolutePath).GetAttributeInt(Android.Media.ExifInterface.TagOrientation, 0);
                            int rotationAngle = BitmapExtensions.ExifToDegrees((Android.Media.Orientation)orientation);

                            Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
                            if (orientation != 0)
                            {
                                matrix.PreRotate(rotationAngle);
                                bm = Android.Graphics.Bitmap.CreateBitmap(bm, 0, 0, bm.Width, bm.Height, matrix, true);
                            }

                            // A file that could not be decoded ends the camera request with null.
                            if (bm == null)
                            {
                                SetTakePictureResult(null);
                                return;
                            }
                            // Landscape results are turned 90 degrees clockwise so the photo comes
                            // out portrait: 4000×3000 becomes 3000×4000.
                            if(bm.Width > bm.Height)
                            {
                                Android.Graphics.Matrix matrix1 = new Android.Graphics.Matrix();
                                matrix1.PostRotate(90f);
                                var bm1 = Android.Graphics.Bitmap.CreateBitmap(bm, 0, 0, bm.Width, bm.Height, matrix1, true);
                                bm.Recycle();
                                bm = bm1;
                            }
                            
                            if (bm != null)
                            {
                                // The same 640 limit applies as on the gallery path. After the
                                // bytes are taken, the capture file is deleted and PhotoFile is
                                // cleared, so the next capture starts without it.
                                if (bm.Width > 640 || bm.Height > 640)
                                {
                                    var resizeBm = bm.NewResizeBitmap(640, 640);
                                    var bytes = resizeBm.Bytes();
                                    bm.Recycle();
                                    resizeBm.Recycle();
                                    imageService.PhotoFile.Delete();
                                    imageService.PhotoFile = null;
                                    this.SetTakePictureResult(bytes);
                                }
                                else
                                {
                                    var bytes = bm.Bytes();
                                    bm.Recycle();
                                    imageService.PhotoFile.Delete();
                                    imageService.PhotoFile = null;
                                    this.SetTakePictureResult(bytes);
                                }
                            }
                            else
                            {
                                SetTakePictureResult(null);
                            }
                        }
                        else
                        {
                            // With no capture file, or with a different IImageService
                            // implementation, the camera request completes with null.
                            SetTakePictureResult(null);
                        }
                    }
                    else
                    {
                        SetTakePictureResult(null);
                    }
                }
            }            
        }
    }
}
