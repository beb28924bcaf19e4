using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarlaNix
{
    /// <summary>
    /// Conversions between System.Drawing bitmaps, WPF bitmap sources and PNG bytes, and the
    /// colour changes used on icons. A null input gives a null result.
    /// </summary>
    public static class CONVERTER_BITMAP_BYTE
    {
        public static byte[] BitmapSource_to_ByteArray(this BitmapSource bitmapSource)
        {
            if (bitmapSource == null) return null;
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        public static BitmapSource ByteArray_to_BitmapSource(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var image = new BitmapImage();
            using (var ms = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        public static System.Drawing.Bitmap ByteArray_to_Bitmap(this byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            using (var ms = new MemoryStream(bytes))
            using (var decoded = new System.Drawing.Bitmap(ms))
            {
                return new System.Drawing.Bitmap(decoded);
            }
        }

        public static BitmapImage ToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null) return null;
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return (BitmapImage)ByteArray_to_BitmapSource(ms.ToArray());
            }
        }

        public static BitmapSource Bitmap_to_BitmapSource(this System.Drawing.Bitmap bitmap) => ToBitmapImage(bitmap);

        static bool Near(System.Drawing.Color pixel, byte r, byte g, byte b, int tolerance) =>
            Math.Abs(pixel.R - r) <= tolerance && Math.Abs(pixel.G - g) <= tolerance && Math.Abs(pixel.B - b) <= tolerance;

        /// <summary>A 32-bit ARGB copy of the bitmap with each pixel given by the map.</summary>
        static System.Drawing.Bitmap MapPixels(System.Drawing.Bitmap bitmap, Func<System.Drawing.Color, System.Drawing.Color> map)
        {
            var result = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    result.SetPixel(x, y, map(bitmap.GetPixel(x, y)));
            return result;
        }

        /// <summary>
        /// A copy of the bitmap where every pixel whose red, green and blue lie within the
        /// tolerance of the colour's becomes fully transparent.
        /// </summary>
        public static System.Drawing.Bitmap MakeTransparent(System.Drawing.Bitmap bitmap, System.Drawing.Color color, int tolerance) =>
            MapPixels(bitmap, pixel => Near(pixel, color.R, color.G, color.B, tolerance) ? System.Drawing.Color.Transparent : pixel);

        /// <summary>
        /// A copy of the bitmap where every pixel whose red, green and blue lie within the
        /// tolerance of oldColor's takes newColor's, keeping its own transparency.
        /// </summary>
        public static System.Drawing.Bitmap ReplaceColor(System.Drawing.Bitmap bitmap, Color oldColor, Color newColor, int tolerance) =>
            MapPixels(bitmap, pixel => Near(pixel, oldColor.R, oldColor.G, oldColor.B, tolerance)
                ? System.Drawing.Color.FromArgb(pixel.A, newColor.R, newColor.G, newColor.B) : pixel);

        public static class PhotoOptimizer
        {
            /// <summary>
            /// Scales the source to fit inside width x height with its aspect ratio kept.
            /// </summary>
            public static ImageSource BIZ_CREATE_RESIZED_IMAGESOURCE(BitmapSource source, int width, int height)
            {
                double scale = Math.Min(width / (double)source.PixelWidth, height / (double)source.PixelHeight);
                var resized = new TransformedBitmap(source, new ScaleTransform(scale, scale));
                resized.Freeze();
                return resized;
            }
        }

        public class SourceTargetImagesClass
        {
            public BitmapSource SourceBitmapSource { get; set; }
            public BitmapSource SourceNotTransparentBitmapSource { get; set; }
            public BitmapSource TargetBitmapSource { get; set; }
        }
    }
}
