// Stand-in for Mono.Android's Android.Graphics (Bitmap, BitmapFactory, Matrix, Color, Typeface),
// Android.Graphics.Drawables and Android.Media.ExifInterface: bitmaps hand on to SkiaSharp. Only
// what the LorraVik Droid app calls, written from its callers.
using System;
using System.Globalization;
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }

		public byte A, R, G, B;
		public static Color Transparent => new Color(0);

		/// <summary>
		/// Only #RRGGBB and #AARRGGBB are accepted here; Android's parseColor also takes colour
		/// names such as "red" or "gray", which this stub rejects with ArgumentException.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			var hex = colorString?.Substring(1);
			if (colorString?.StartsWith("#") != true || (hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
				throw new ArgumentException("Unknown color");
			return new Color(unchecked((int)(hex.Length == 6 ? value | 0xFF000000 : value)));
		}
	}

	public static class PorterDuff { public enum Mode { Src, SrcOver, SrcIn, SrcAtop, Multiply } }

	public class ColorFilter : Java.Lang.Object { }

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
		public Color Color { get; }
		public PorterDuff.Mode Mode { get; }
	}

	// A font from the app's assets: the file must exist; its glyphs are not read.
	public class Typeface : Java.Lang.Object
	{
		Typeface(string path) { Path = path; }

		public string Path { get; }

		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			try { mgr.Open(path).Dispose(); }
			catch (Java.IO.FileNotFoundException) { throw new Java.Lang.RuntimeException("Font asset not found " + path); }
			return new Typeface(path);
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		SKBitmap mPixels;

		internal Bitmap(SKBitmap pixels) { mPixels = pixels; }

		public enum CompressFormat { Jpeg, Png, Webp }

		internal SKBitmap Pixels => mPixels ?? throw new Java.Lang.RuntimeException("Canvas: trying to use a recycled bitmap");
		/// <summary>
		/// Width and Height throw here once the bitmap is recycled, whereas Android's Bitmap logs a
		/// warning and still returns the old size.
		/// </summary>
		public int Width => Pixels.Width;
		public int Height => Pixels.Height;
		public bool IsRecycled => mPixels == null;

		public void Recycle()
		{
			mPixels?.Dispose();
			mPixels = null;
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var data = Pixels.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg, quality))
			{
				data?.SaveTo(stream);
				return data != null;
			}
		}

		static SKSamplingOptions Sampling(bool filter) => new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest);

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
			=> new Bitmap(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), Sampling(filter)));

		// The (x, y, width, height) part of source drawn through m, in a bitmap just big enough for it.
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var matrix = m?.Value ?? SKMatrix.Identity;
			var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
			var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
			using (var canvas = new SKCanvas(result))
			using (var image = SKImage.FromBitmap(source.Pixels))
			{
				canvas.Clear(SKColors.Transparent);
				canvas.Translate(-bounds.Left, -bounds.Top);
				canvas.Concat(in matrix);
				canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Sampling(filter));
			}
			return new Bitmap(result);
		}
	}

	// Decodes files and bytes; null when they hold no image (EXIF orientation is not applied).
	public static class BitmapFactory
	{
		public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Wrap(SKBitmap.Decode(pathName)) : null;
		public static Bitmap DecodeStream(Stream stream) => stream == null ? null : Wrap(SKBitmap.Decode(stream));
		/// <summary>
		/// An offset or length outside data throws ArgumentOutOfRangeException from the span here,
		/// whereas Android throws ArrayIndexOutOfBoundsException.
		/// </summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Wrap(SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length)));
		static Bitmap Wrap(SKBitmap pixels) => pixels == null ? null : new Bitmap(pixels);
	}

	public class Matrix : Java.Lang.Object
	{
		internal SKMatrix Value = SKMatrix.Identity;

		public bool PreRotate(float degrees) { Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
		public bool PostRotate(float degrees) { Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
		public bool PostScale(float sx, float sy) { Value = Value.PostConcat(SKMatrix.CreateScale(sx, sy)); return true; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public ColorFilter ColorFilter { get; set; }
		public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
		public void ClearColorFilter() => ColorFilter = null;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}
}

namespace Android.Media
{
	public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

	// An image file's EXIF orientation, read by SkiaSharp's codec.
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";
		readonly int mOrientation;

		public ExifInterface(string filename)
		{
			if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename);
			using (var codec = SKCodec.Create(filename))
				mOrientation = codec == null ? 0 : (int)codec.EncodedOrigin;
		}

		// Orientation only; as the codec tells no tag from "normal", both give defaultValue.
		public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && mOrientation > (int)Orientation.Normal ? mOrientation : defaultValue;
	}
}
