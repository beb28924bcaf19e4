using System;
using System.Drawing;
using System.Windows;
using System.Drawing.Imaging;
using static GarlaNix.CONVERTER_BITMAP_BYTE;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using Imazen.WebP;
using Imazen.WebP.Extern;
using System.IO;
using System.Linq;

namespace GarlaNix
{
	public static class QuaberexImageProcessingExtensions
	{
		/// <summary>
		/// Returns a copy cropped to the bounding box of pixels that are not near-white or not
		/// fully opaque. Returns null when every pixel matches or on error.
		/// </summary>
		public static unsafe System.Drawing.Image AutoCrop(this System.Drawing.Bitmap originalbmp)
		{

			Bitmap bmp = new Bitmap(originalbmp);
			try
			{
				// Convert the source bitmap to 32bpp if needed
				if (System.Drawing.Image.GetPixelFormatSize(bmp.PixelFormat) != 32)
				{
					bmp.Dispose();
					bmp = originalbmp.Clone(new System.Drawing.Rectangle(0, 0, originalbmp.Width, originalbmp.Height),
						System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				}

				// Check if the transformation is possible
				if (System.Drawing.Image.GetPixelFormatSize(bmp.PixelFormat) == 32)
				{
					System.Drawing.Color color = System.Drawing.Color.White; // The color you want to crop

					int rt = 0; // The right edge
					int lt = bmp.Width; // The left edge
					int bm = 0; // The bottom edge
					int tp = bmp.Height; // The top edge

					// Get the bitmap data
					BitmapData bitmapDataSource = bmp.LockBits
					(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
					ImageLockMode.ReadOnly, bmp.PixelFormat);

					// The address of the image data
					byte* pointerScan0 = (byte*)bitmapDataSource.Scan0;
					for (int y = 0; y < bmp.Height; ++y)
					{
						for (int x = 0; x < bmp.Width; x++)
						{
							// Four bytes per pixel in B, G, R, A order; rows are Stride bytes
							// apart, which can exceed Width * 4.
							byte* point = pointerScan0 + (x * 4);

							// Get the color of the pixel
							byte colB = *point; //blue
							byte colG = *(point + 1); //green
							byte colR = *(point + 2); //red
							byte colA = *(point + 3); //alpha (pixel transparency)

							// We need to crop if the color of the pixel
							// differs from the source color
							// or crop if the alpha value of the pixel differs
							// from the alpha value of the source pixel
							if ((color.A > 0 && (Math.Abs(colB - color.B) > 151 ||
								Math.Abs(colG - color.G) > 151 || Math.Abs(colR - color.R) > 151 ||
								colA != color.A)) ||
								(color.A == 0 && colA != 0))
							{
								// rt and bm are exclusive edges: content only in columns 10..19
								// and rows 5..9 gives Rectangle(10, 5, 10, 5).
								if (x < lt)
								{
									lt = x;
								}
								if (x >= rt)
								{
									rt = x + 1;
								}
								if (y < tp)
								{
									tp = y;
								}
								if (y >= bm)
								{
									bm = y + 1;
								}
							}
						}
						// Go next line
						pointerScan0 += bitmapDataSource.Stride;
					}

					// Unlock
					bmp.UnlockBits(bitmapDataSource);
					// The crop result
					if (lt < rt && tp < bm)

					{
						return bmp.Clone(new System.Drawing.Rectangle(lt, tp, rt - lt, bm - tp),
							bmp.PixelFormat);
					}
				}
			} // try
			catch
			{
				// Errors are shown to the user and the method falls through to return null.
				System.Windows.MessageBox.Show("Encoding error, please try another image");
			}
			finally
			{
				// The crop is a copy, so the working copy goes whatever the outcome.
				bmp.Dispose();
			}

			return null;
		}
		/// <summary>
		/// Builds three BitmapSources from the same source bitmap: the original, the
		/// MakeTransparent result and the ReplaceColor result.
		/// </summary>
		public static SourceTargetImagesClass Quaberex_MAKE_CHANGES_TO_ICONS(this Bitmap sourceBitmap, System.Windows.Media.Color targetColor, int colorDifference)

		{

			System.Drawing.Bitmap modifiedBitmap =
				CONVERTER_BITMAP_BYTE.MakeTransparent(sourceBitmap, System.Drawing.Color.FromArgb(0, 0xFF, 0xFF, 0xFF), colorDifference);

			System.Drawing.Bitmap targetbitmap =
				CONVERTER_BITMAP_BYTE.ReplaceColor(sourceBitmap, System.Windows.Media.Color.FromArgb(0x00, 0x00, 0x00, 0x00),
				targetColor, colorDifference);

			return new CONVERTER_BITMAP_BYTE.SourceTargetImagesClass
			{
				SourceBitmapSource = CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(sourceBitmap),
				SourceNotTransparentBitmapSource = CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(modifiedBitmap),
				TargetBitmapSource = CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(targetbitmap)
			};
		}

		/// <summary>
		/// Медленно это Convert BitmapSource to Bitmap...
		/// </summary>
		public static unsafe System.Drawing.Bitmap Quaberex_BitmapSource_To_Bitmap(this System.Windows.Media.Imaging.BitmapSource srs)
		{
			if (srs == null) return null;
			srs.Freeze();

			System.Drawing.Bitmap MyBmp = null;

			int width = srs.PixelWidth;
			int height = srs.PixelHeight;
			// Bits round up to whole bytes: 24 bpp gives 3, 32 gives 4, 1 or 8 gives 1.
			int bytesPerPixel = (srs.Format.BitsPerPixel + 7) / 8;
			// GDI+ rows start on four-byte boundaries.
			int stride = (width * bytesPerPixel + 3) / 4 * 4;
			// Width 5 at 3 bytes is 15 bytes, rounded to stride 16, so 5 rows take 80 bytes.
			byte[] pixels = new byte[height * stride];

			// Copy the bitmap pixels
			srs.CopyPixels(pixels, stride, 0);

			// Each format is tried only for sources of its pixel size. The bitmap made over the
			// pinned pixels is copied before the pin ends, so the result owns its own memory.
			bool bBmp = bytesPerPixel == 4;
			if (bBmp) try
			{
				fixed (byte* p1 = pixels)
				{
					//There is system formatPremultiplied
					//RGB or RGBA
					//RGBA 	DWORD, from LSB: blue, green, red, alpha 	BYTE, from LSB: blue, green, red, alpha 32bppPArgb

					//RGB 	16-bit words, from LSB: blue (5 bits), green (6 bits), red (5 bits) 	BYTE, from LSB: blue, green, red 24bppRgb
					IntPtr ptr1 = new IntPtr(p1);
					// The 4-byte data is read as premultiplied ARGB.
					using (var view = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, ptr1))
						MyBmp = new Bitmap(view);
				}
			}
			catch
			{
				bBmp = false;
			}

			// Only 3-byte sources enter here; a failed 4-byte attempt goes straight to the indexed
			// attempt below.
			if (!bBmp && bytesPerPixel == 3)
			{
				//Попробуем не с прозрачностью
				try
				{
					fixed (byte* p1 = pixels)
					{
						//There is system formatPremultiplied
						//RGB or RGBA
						//RGBA 	DWORD, from LSB: blue, green, red, alpha 	BYTE, from LSB: blue, green, red, alpha 32bppPArgb

						//RGB 	16-bit words, from LSB: blue (5 bits), green (6 bits), red (5 bits) 	BYTE, from LSB: blue, green, red 24bppRgb
						IntPtr ptr1 = new IntPtr(p1);
						using (var view = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, ptr1))
							MyBmp = new Bitmap(view);
					}
					bBmp = true;
				}
				catch
				{
					bBmp = false;
				}
			}

			// Every other pixel size and any failed attempt above ends here. If this also fails,
			// the result is null.
			if (!bBmp)
			{

				//Попробуем иконку без цвета без прозрачности индексная пустая иконка.
				try
				{
					fixed (byte* p1 = pixels)
					{
						IntPtr ptr1 = new IntPtr(p1);
						using (var view = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed, ptr1))
							MyBmp = new Bitmap(view);
					}
				}
				catch
				{
					bBmp = false;
				}
			}

			return MyBmp;



		}

		public static System.Drawing.Bitmap QuaberexBitmapSource_To_Bitmap2(this System.Windows.Media.Imaging.BitmapSource srs)
		{
			int width = srs.PixelWidth;
			int height = srs.PixelHeight;
			int bytesPerPixel = (srs.Format.BitsPerPixel + 7) / 8;
			int stride = (width * bytesPerPixel + 3) / 4 * 4;
			// The GDI+ format follows the source's pixel size; one-byte sources stay 1 bpp.
			var format = bytesPerPixel == 4 ? System.Drawing.Imaging.PixelFormat.Format32bppArgb
				: bytesPerPixel == 3 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : System.Drawing.Imaging.PixelFormat.Format1bppIndexed;

			IntPtr bmpPtr = IntPtr.Zero;
			try
			{
				// The buffer is freed on every path, including when CopyPixels or the Bitmap
				// constructor throws.
				bmpPtr = Marshal.AllocHGlobal(height * stride);

				// Copy the pixels from the BitmapSource to allocated memory
				srs.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), bmpPtr, height * stride, stride);

				// Return a copy that does not depend on the allocated memory
				using (var bitmap = new Bitmap(width, height, stride, format, bmpPtr))
				{
					return new Bitmap(bitmap);
				}
			}
			finally
			{
				if (bmpPtr != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(bmpPtr);
				}
			}
		}
		
		
		public static byte[] Quaberex_Webp_To_ByteArray(this string filenameWebp)
		{
			byte[] bArray = File.ReadAllBytes(filenameWebp);


			byte[] image = new byte[0];
			// The native WebP library is loaded from the application folder before the decoder is
			// used. Decode failures propagate.
			LoadLibrary.EnsureLoadedByPath(AppDomain.CurrentDomain.BaseDirectory + "libwebp.dll", true);
			var decoder = new SimpleDecoder();

			using (var ms = new MemoryStream())
			{
				using (var decoded = decoder.DecodeFromBytes(bArray, bArray.Length))
					decoded.Save(ms, ImageFormat.Png);
				// Read after the decoded bitmap is disposed; the stream already holds the whole
				// PNG.
				image = ms.ToArray();
			}


			return image??new byte[0];
		}
		public static System.Windows.Media.ImageSource ImageSource_FromFile(this string strFullyQualifiedFilename)
		{
			using (FileStream fs = new FileStream(strFullyQualifiedFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				BitmapImage bmp = new BitmapImage();
				fs.Seek(0, SeekOrigin.Begin);
				bmp.BeginInit();
				bmp.CreateOptions = BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile;
				// OnLoad decodes during EndInit, so the stream can be closed on return without
				// breaking the image, and the file is not kept locked.
				bmp.CacheOption = BitmapCacheOption.OnLoad;
				bmp.StreamSource = fs;
				bmp.EndInit();

				return bmp;
			}
		}
	}
}
