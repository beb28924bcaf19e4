// Stand-in for Imazen.WebP (a wrapper of the native libwebp, not served): the decoding is handed to the
// managed decoder Sdcb.SimdCodecs.Webp, so no native library is loaded.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Sdcb.SimdCodecs.Webp;

namespace Imazen.WebP.Extern
{
    public static class LoadLibrary
    {
        /// <summary>The managed decoder needs no native library: nothing to load.</summary>
        public static bool EnsureLoadedByPath(string fullPath, bool throwException) => true;
    }
}

namespace Imazen.WebP
{
    public class SimpleDecoder
    {
        public Bitmap DecodeFromBytes(byte[] data, long length)
        {
            var bytes = length == data.Length ? data : data[..(int)length];
            var info = WebpDecoder.ReadInfo(bytes);
            var rgba = new byte[info.Width * info.Height * 4];
            WebpDecoder.DecodeTo(bytes, rgba);
            for (int i = 0; i < rgba.Length; i += 4) (rgba[i], rgba[i + 2]) = (rgba[i + 2], rgba[i]);
            var bitmap = new Bitmap(info.Width, info.Height, PixelFormat.Format32bppArgb);
            var lockData = bitmap.LockBits(new Rectangle(0, 0, info.Width, info.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < info.Height; y++)
                Marshal.Copy(rgba, y * info.Width * 4, lockData.Scan0 + y * lockData.Stride, info.Width * 4);
            bitmap.UnlockBits(lockData);
            return bitmap;
        }
    }
}
