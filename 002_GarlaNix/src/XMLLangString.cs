/*
 * Holds one language entry (a language code, its native name, a translated string, an icon and a
 * thumbnail) and raises change notifications for data binding. The icon is kept both as bytes and
 * as an ImageSource, and each setter converts into the other so the two stay in step. Only the
 * byte form is XML-serialized because IconSource is ignored, so reading an entry back rebuilds the
 * image through the Icon setter.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace GarlaNix;
public class XMLLangString : INotifyPropertyChanged
{
    private string mLangCodeXX, mLangNative, mTranslated;
    private byte[] mIcon, mThumbNail;
    private ImageSource mIconSource;
    public string LangCodeXX 
    { 
        get => mLangCodeXX; 
        set  
        {
            mLangCodeXX = value;
            RaisePropertyChanged("LangCodeXX");
        }
    }
    public string LangNative 
    {
        get => mLangNative; 
        set  
        {
            mLangNative = value;
            RaisePropertyChanged("LangNative");
        }
    }
    public string Translated 
    {
        get => mTranslated; 
        set  
        {
            mTranslated = value;
            RaisePropertyChanged("Translated");
        }
    }
    public byte[] Icon 
    {
        get => mIcon;
        set
        {
            mIcon = value;
            if (mIcon != null)
            {
                mIconSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(mIcon);
            }
            else
            {
                mIconSource = null;
            }
            RaisePropertyChanged("Icon");
        }
    }
    [System.Xml.Serialization.XmlIgnore]
    public ImageSource IconSource 
    { 
        get => mIconSource; 
        set
        {
            mIconSource = value;
            if (mIconSource != null)
            {
                // This goes through the Icon setter, which replaces mIconSource with the image
                // decoded from these bytes and raises Icon before IconSource is raised below.
                Icon = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(mIconSource as BitmapSource);
            }
            else
            {
                Icon = null;
            }
            RaisePropertyChanged("IconSource");
        }
    }
    public byte[] ThumbNail 
    {
        get => mThumbNail;
        set
        {
            // Unlike the other properties, a thumbnail change raises no PropertyChanged
            // notification.
            mThumbNail = value;
        }
    }
    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler PropertyChanged;
}
