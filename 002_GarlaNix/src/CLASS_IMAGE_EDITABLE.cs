/*
 * Keeps an image both as bytes and as a WPF ImageSource. Setting either one goes through the
 * ImageBin setter, which rebuilds the source from the bytes and announces both properties. The
 * other members are plain settings and raise no change notice.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarlaNix
{
    /// <summary>
    /// One editable image held as bytes, with the settings of its editor. ImageBinSource is kept
    /// in step with ImageBin as XMLLangString keeps IconSource with Icon.
    /// </summary>
    public class CLASS_IMAGE_EDITABLE : INotifyPropertyChanged
    {
        private byte[] mImageBin;
        private ImageSource mImageBinSource;

        public byte[] ImageBin
        {
            get => mImageBin;
            set
            {
                mImageBin = value;
                // Null or empty bytes give a null source, so clearing ImageBin also clears the
                // picture.
                mImageBinSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(mImageBin);
                RaisePropertyChanged("ImageBin");
                RaisePropertyChanged("ImageBinSource");
            }
        }

        public ImageSource ImageBinSource
        {
            get => mImageBinSource;
            // Re-encodes the source as PNG and stores those bytes, so ImageBin ends up as PNG
            // whatever was loaded. A value that is not a BitmapSource stores null.
            set => ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(value as BitmapSource);
        }

        public int SizeInPixels { get; set; }
        public string Title { get; set; }
        public bool ShowOrdinalNo { get; set; }
        public bool AutoChangeColor { get; set; }
        public bool AutoCrop { get; set; }
        public bool IsOptimized { get; set; }
        public int OldSizeInBytes { get; set; }
        public int NewSizeInBytes { get; set; }
        public object Tag { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
