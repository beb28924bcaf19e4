/*
 * Hosts one editable image in a WPF control: a file pick or drop loads pixels, the toolbar
 * handlers rotate, recolor, crop, clear, make transparent or save them, and several then raise a
 * bubbling routed event so a parent can react. The editable model is taken from DataContext in
 * UserControl_Loaded and kept in thisIMAGECLASS. Handlers write their results into its ImageBin as
 * encoded bytes, while BackImage shows the picture. The dependency properties expose image bytes,
 * sizes, flags, title and colour for binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GarlaNix
{
	/// <summary>
	/// Interaction logic for QuaberexImageEx.xaml
	/// </summary>
	public partial class QuaberexImageEx : UserControl
	{
        /// <summary>
        /// Set only in UserControl_Loaded from a CLASS_IMAGE_EDITABLE DataContext and null
        /// otherwise; rotate, recolor, crop, transparency and download dereference it without a
        /// check, so they need Loaded to have run with such a DataContext.
        /// </summary>
        public CLASS_IMAGE_EDITABLE thisIMAGECLASS;

        /// <summary>
        /// Defaults are BizOptimizedSizePixels 100, BizAutoCrop true and Collapsed for both
        /// visibility properties; the rest take their type's default (null, 0 or false).
        /// </summary>
        public static readonly DependencyProperty BizImageSourceProperty = DependencyProperty.Register(nameof(BizImageSource), typeof(System.Windows.Media.ImageSource), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizImageInBytesProperty = DependencyProperty.Register(nameof(BizImageInBytes), typeof(byte[]), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizImageInBytesAsSourceProperty = DependencyProperty.Register(nameof(BizImageInBytesAsSource), typeof(IList<byte>), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizOptimizedSizeInBytesProperty = DependencyProperty.Register(nameof(BizOptimizedSizeInBytes), typeof(int), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizOptimizedSizeInBytesBeforeProperty = DependencyProperty.Register(nameof(BizOptimizedSizeInBytesBefore), typeof(int), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizOrdinalNoProperty = DependencyProperty.Register(nameof(BizOrdinalNo), typeof(int), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizOptimizedSizePixelsProperty = DependencyProperty.Register(nameof(BizOptimizedSizePixels), typeof(int), typeof(QuaberexImageEx), new PropertyMetadata(100));
        public static readonly DependencyProperty BizAutoChangeColorProperty = DependencyProperty.Register(nameof(BizAutoChangeColor), typeof(bool), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizAutoCropProperty = DependencyProperty.Register(nameof(BizAutoCrop), typeof(bool), typeof(QuaberexImageEx), new PropertyMetadata(true));
        public static readonly DependencyProperty BizIconColorVisibilityProperty = DependencyProperty.Register(nameof(BizIconColorVisibility), typeof(System.Windows.Visibility), typeof(QuaberexImageEx), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        public static readonly DependencyProperty BizOrdinalNoVisibilityProperty = DependencyProperty.Register(nameof(BizOrdinalNoVisibility), typeof(System.Windows.Visibility), typeof(QuaberexImageEx), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        public static readonly DependencyProperty BizTitLeProperty = DependencyProperty.Register(nameof(BizTitle), typeof(string), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizIDProperty = DependencyProperty.Register(nameof(BizID), typeof(int), typeof(QuaberexImageEx));
        public static readonly DependencyProperty BizIconColorProperty = DependencyProperty.Register(nameof(BizIconColor), typeof(string), typeof(QuaberexImageEx));


        /// <summary>
        /// Bindings and XAML set the value through SetValue directly, so the byte and size updates
        /// in this setter run only when code assigns the CLR property, as ChangeColor does.
        /// </summary>
        public System.Windows.Media.ImageSource BizImageSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(BizImageSourceProperty); }
            set
            {

                SetValue(BizImageSourceProperty, value);

        // Both lines encode the same BitmapSource; the size is the encoded byte length, or -1 when
        // encoding yields null.
        if (value != null)
        {
            BizImageInBytes = (value as System.Windows.Media.Imaging.BitmapSource).BitmapSource_to_ByteArray();
            BizOptimizedSizeInBytes = ((value as System.Windows.Media.Imaging.BitmapSource).BitmapSource_to_ByteArray())?.Length ?? -1;
        }

    }
}
public static event PropertyChangedEventHandler PropertyChanged;

public byte[] BizImageInBytes
{
    get { return (byte[])GetValue(BizImageInBytesProperty); }

    set
    {

        SetValue(BizImageInBytesProperty, value);

    }

}

public IList<byte> BizImageInBytesAsSource
{
    get { return (IList<byte>)GetValue(BizImageInBytesAsSourceProperty); }

    set
    {

        SetValue(BizImageInBytesAsSourceProperty, value);

    }

}

public int BizOptimizedSizeInBytes
{
    get { return (int)GetValue(BizOptimizedSizeInBytesProperty); }

    set
    {

        SetValue(BizOptimizedSizeInBytesProperty, value);

    }

}

public int BizOptimizedSizeInBytesBefore
{
    get { return (int)GetValue(BizOptimizedSizeInBytesBeforeProperty); }

    set
    {

        SetValue(BizOptimizedSizeInBytesBeforeProperty, value);

    }

}
public int BizOrdinalNo
{
    get { return (int)GetValue(BizOrdinalNoProperty); }

    set
    {

        SetValue(BizOrdinalNoProperty, value);

    }

}

public int BizOptimizedSizePixels
{
    get { return (int)GetValue(BizOptimizedSizePixelsProperty); }

    set
    {

        SetValue(BizOptimizedSizePixelsProperty, value);

    }

}

public bool BizAutoChangeColor
{
    get { return (bool)GetValue(BizAutoChangeColorProperty); }

    set
    {

        SetValue(BizAutoChangeColorProperty, value);

    }

}

public bool BizAutoCrop
{
    get { return (bool)GetValue(BizAutoCropProperty); }

    set
    {

        SetValue(BizAutoCropProperty, value);

    }

}

public System.Windows.Visibility BizIconColorVisibility
{
    get { return (System.Windows.Visibility)GetValue(BizIconColorVisibilityProperty); }

    set
    {

        SetValue(BizIconColorVisibilityProperty, value);

    }

}
public System.Windows.Visibility BizOrdinalNoVisibility
{
    get { return (System.Windows.Visibility)GetValue(BizOrdinalNoVisibilityProperty); }

    set
    {

        SetValue(BizOrdinalNoVisibilityProperty, value);

    }

}



public string BizTitle
{
    get
    {

        var aaa = (string)GetValue(BizTitLeProperty);
        // Reading this getter has a side effect: a title of "icon", in any letter case, makes the
        // colour controls visible.
        if (aaa?.ToUpper() == "ICON")
        {
            BizIconColorVisibility = System.Windows.Visibility.Visible;

        }

        return (aaa);

    }

    set
    {

        SetValue(BizTitLeProperty, value);

    }

}

public int BizID
{
    get
    {
        return (int)GetValue(BizIDProperty);
    }

    set
    {
        SetValue(BizIDProperty, value);
    }
}

public string BizIconColor
{
    get
    {
        return (string)GetValue(BizIconColorProperty);
    }

    set
    {
        SetValue(BizIconColorProperty, value);

    }
}
public QuaberexImageEx()
{
    InitializeComponent();

}

/// <summary>
/// Shared by AddButton and AddButton2: loads a picked file into the model, then raises AddClick or
/// EditClick by the sender's name. Non-webp files pass through optional resize, optional autocrop
/// and optional recolor in that order; a webp file is stored as converted and skips those steps and
/// the events.
/// </summary>
private void AddButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    var BTN = (sender as Button);


    var GBOX1 = new Microsoft.Win32.OpenFileDialog
    {
        Filter = "Image Files|*.jpg;*.png; *.jpeg; *.gif; *.tif*; *.bmp; *.webp;" // Filter files by extension
    };
    byte[] theBytes = new byte[0];
    // A cancelled dialog returns false and leaves the model untouched.
    if (GBOX1.ShowDialog() == false)
    {
        return;
    }
    // Without an editable DataContext, only the display changes, as on a drop.
    if (thisIMAGECLASS == null)
    {
        BackImage.Source = QuaberexImageProcessingExtensions.ImageSource_FromFile(GBOX1.FileName);
        return;
    }

    // The test is case-sensitive and matches ".webp" anywhere in the name, so "a.WEBP" takes the
    // ImageSource path below.
    if (GBOX1.SafeFileName.Contains(".webp"))
    {
        (this.DataContext as CLASS_IMAGE_EDITABLE).ImageBin = QuaberexImageProcessingExtensions.Quaberex_Webp_To_ByteArray(GBOX1.FileName);
        return;

    }
    theBytes = (QuaberexImageProcessingExtensions.ImageSource_FromFile(GBOX1.FileName) as System.Windows.Media.Imaging.BitmapSource).BitmapSource_to_ByteArray();
    // OldSizeInBytes holds the encoded size before any resize; NewSizeInBytes is updated only in
    // the optimized branch.
    this.thisIMAGECLASS.OldSizeInBytes = theBytes?.Length ?? 0;
    if (thisIMAGECLASS.IsOptimized)
    {
        var theImageSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(theBytes);
        // Height is fixed at SizeInPixels and width keeps the aspect ratio, with Width and Height
        // in device-independent units (pixels at 96 DPI). An 800x400 source with SizeInPixels 100
        // gives ratio 2 and a 200x100 result; Math.Round rounds halves to even, so 150.5 becomes
        // 150.
        var ratio = theImageSource.Width / theImageSource.Height;
        var newBitmapSource = CONVERTER_BITMAP_BYTE.PhotoOptimizer.BIZ_CREATE_RESIZED_IMAGESOURCE(theImageSource, Convert.ToInt32(Math.Round(thisIMAGECLASS.SizeInPixels * ratio, 0)), thisIMAGECLASS.SizeInPixels);
        var theOUT = (newBitmapSource as System.Windows.Media.Imaging.BitmapSource).BitmapSource_to_ByteArray();
        thisIMAGECLASS.ImageBin = theOUT;
        thisIMAGECLASS.NewSizeInBytes = theOUT?.Length ?? 0;
    }
    else
    {
        thisIMAGECLASS.ImageBin = theBytes;
    }


    // Cropping works on the bytes just stored, so after an optimized resize it crops the smaller
    // image; ImageBin is replaced only when those bytes decode to a bitmap.
    if (thisIMAGECLASS.AutoCrop)
    {
        using var bmp = thisIMAGECLASS.ImageBin.ByteArray_to_Bitmap();
        if (bmp != null)
        {
            using var cropped = bmp.AutoCrop() as System.Drawing.Bitmap;
            thisIMAGECLASS.ImageBin = cropped.Bitmap_to_BitmapSource().BitmapSource_to_ByteArray();
        }
    }

    // ChangeColor recolors whatever BackImage shows at this moment and overwrites ImageBin with
    // it; the early return means neither AddClick nor EditClick is raised on this path.
    if (thisIMAGECLASS.AutoChangeColor)
    {
        ChangeColor();
        return;

    }











    // Names are compared exactly; any other sender name raises no event.
    if (BTN.Name == "AddButton")
    {
        RaiseAddClickEvent();
    }

    if (BTN.Name == "AddButton2")
    {
        RaiseEditClickEvent();
    }
}

/// <summary>
/// Clears through DataContext rather than thisIMAGECLASS, so it does not depend on Loaded; the
/// display is emptied and ClearClick raised whether or not the DataContext is editable.
/// </summary>
private void RemoveButton_Click(object sender, System.Windows.RoutedEventArgs e)
{

    if (this.DataContext != null)
    {
        if (this.DataContext is CLASS_IMAGE_EDITABLE editable)
        {
            editable.ImageBin = null;
            editable.ImageBinSource = null;
        }

    }

    BackImage.Source = null;

    RaiseClearClickEvent();
}

/// <summary>
/// Round-trips the bitmap through BMP encoding in a memory stream so the copy is decoded separately
/// from source; the seek rewinds the stream that Save left at its end. The caller owns the returned
/// Bitmap and disposes it.
/// </summary>
public static Bitmap CreateBitmapDeepCopy(Bitmap source)
{
    Bitmap clone;
    using (var ms = new System.IO.MemoryStream())
    {
        source.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
        ms.Seek(0, System.IO.SeekOrigin.Begin);
        clone = new Bitmap(ms);
    }
    return clone;
}

/// <summary>
/// Reads pixels from BackImage rather than ImageBin, turns them 90 degrees clockwise (a 300x200
/// image becomes 200x300), stores the result in ImageBin and raises RotateClick; BackImage.Source
/// must be a BitmapSource.
/// </summary>
private void RotateButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    using var bitmap = (BackImage.Source as System.Windows.Media.Imaging.BitmapSource).Quaberex_BitmapSource_To_Bitmap();

    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
    thisIMAGECLASS.ImageBin = (bitmap.Bitmap_to_BitmapSource()).BitmapSource_to_ByteArray();

    RaiseRotateClickEvent();

}





/// <summary>
/// Recolors the displayed image with colorPicker's selected colour, turned into a WPF Color through
/// its string form, then pushes the result to BizImageSource, BizImageInBytes,
/// BizOptimizedSizeInBytes, ImageBin and BackImage in that order. Assigning BizImageSource already
/// sets the byte and size properties; the next two lines set them again, with a size fallback of 0
/// instead of -1.
/// </summary>
private void ChangeColor()
{
    var bitmapImage = (BackImage.Source as System.Windows.Media.Imaging.BitmapSource);
    var theImgSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(bitmapImage.BitmapSource_to_ByteArray());

    double ratio = theImgSource.Width / theImgSource.Height;

    System.Windows.Media.Color newColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorPicker.SelectedColor.ToString());
    var theOUT = QuaberexImageProcessingExtensions.Quaberex_MAKE_CHANGES_TO_ICONS((bitmapImage as System.Windows.Media.Imaging.BitmapSource).Quaberex_BitmapSource_To_Bitmap(), newColor, 20);

    BizImageSource = theOUT.TargetBitmapSource;
    BizImageInBytes = theOUT.TargetBitmapSource.BitmapSource_to_ByteArray();
    BizOptimizedSizeInBytes = (this.BizImageInBytes?.Length ?? 0);
    thisIMAGECLASS.ImageBin = this.BizImageInBytes;
    BackImage.Source = theOUT.TargetBitmapSource;
}



/// <summary>
/// Routes by button name to a raise method only, changing no image, except that ChangeColorX runs
/// ChangeColor before ChangeColorClick is raised. Each name is tested separately, so an unlisted
/// name does nothing.
/// </summary>
private void BTN_BACK_Click(object sender, System.Windows.RoutedEventArgs e)
{
    if ((sender as Button).Name == "RotateButton")
    {
        RaiseRotateClickEvent();
    }
    if ((sender as Button).Name == "RemoveButton")
    {
        RaiseClearClickEvent();
    }
    if ((sender as Button).Name == "DeleteButton")
    {
        RaiseDeleteClickEvent();
    }

    if ((sender as Button).Name == "AddButton")
    {
        RaiseAddClickEvent();
    }

    if ((sender as Button).Name == "AddButton2")
    {
        RaiseEditClickEvent();
    }


    if ((sender as Button).Name == "ChangeColorX")
    {
        RaiseChangeColorlickEvent();
    }

}

/// <summary>
/// The Tag text, or an empty string when Tag is null, becomes the content of a Material Design
/// dialog opened for this control.
/// </summary>
private void SearchInternetButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    var findIcon = (this.Tag?.ToString() ?? "");
    WebBrowser wb = new WebBrowser();

    object param = (object)(findIcon);
    MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, param);
}

private void ZoomButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    // The image is shown at its own size in a dialog over this window.
    MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, new System.Windows.Controls.Image { Source = BackImage.Source, Stretch = System.Windows.Media.Stretch.None });
}

private void DeleteButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    RaiseDeleteClickEvent();
}

/// <summary>
/// The crop itself happens inside RaiseCropClickEvent, before CropClick is raised.
/// </summary>
private void CropButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    RaiseCropClickEvent();
}

/// <summary>
/// The model is captured only here, so a DataContext assigned after Loaded does not reach
/// thisIMAGECLASS.
/// </summary>
private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
{
    if (this.DataContext is CLASS_IMAGE_EDITABLE)
    {
        thisIMAGECLASS = (this.DataContext as CLASS_IMAGE_EDITABLE);

        if (thisIMAGECLASS != null)
        {
            if (thisIMAGECLASS.ImageBin != null)
            {
                QuaberexImageProcessingExtensions.Quaberex_BitmapSource_To_Bitmap(thisIMAGECLASS.ImageBinSource as System.Windows.Media.Imaging.BitmapSource)?.Dispose();
            }

        }

        //TRANSLATE THE TITLE OF THE CONTROL
        if (thisIMAGECLASS?.Title != null)
        {
            // Title is used as a resource key, so TITLE shows the resource with that key and
            // follows later changes to the resource dictionaries.
            this.TITLE.SetResourceReference(TextBlock.TextProperty, thisIMAGECLASS.Title);
        }


    }
}

/// <summary>
/// Writes ImageBin unchanged under the chosen name; the suggested name is image.png, but the bytes
/// stay in whatever encoding ImageBin holds.
/// </summary>
private void DownloadButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    byte[] bytes = thisIMAGECLASS.ImageBin;

    // Configure save file dialog box
    var dlg = new Microsoft.Win32.SaveFileDialog
    {
        FileName = "image.png"
    };

    var filename = dlg.FileName;

    // Show save file dialog box
    if (dlg.ShowDialog() == true)
    {
        // Save document
        filename = dlg.FileName;

        if (!ByteArrayToFile(filename, bytes)) MessageBox.Show("The image was not saved to " + filename);
    }
}
/// <summary>
/// Returns true after writing the whole array to a new or truncated file (FileMode.Create replaces
/// an existing one). Any exception goes to the console and gives false; a null array fails only
/// after the file is created, leaving it empty.
/// </summary>
public bool ByteArrayToFile(string fileName, byte[] byteArray)
{
    try
    {
        using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            fs.Write(byteArray, 0, byteArray.Length);
            return true;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine("Exception caught in process: {0}", ex);
        return false;
    }
}

/// <summary>
/// RaiseTransparentClickEvent turns white pixels transparent in ImageBin before TransparentClick is
/// raised.
/// </summary>
private void TransparentButton_Click(object sender, System.Windows.RoutedEventArgs e)
{
    RaiseTransparentClickEvent();
}

/// <summary>
/// Only the first dropped path is used. With an editable DataContext the bytes go straight into
/// ImageBin, skipping the Add button's resize, crop and recolor steps and raising no event;
/// otherwise the picture is only shown in BackImage.
/// </summary>
private void image1_Drop(object sender, DragEventArgs e)
{
    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

    // When the drop carries no file list, files is null, files?.Count() is null and the comparison
    // is false, so nothing happens.
    if (files?.Count() > 0)
    {
        {
            if (this.DataContext is CLASS_IMAGE_EDITABLE)
            {
                if (files[0].Contains(".webp"))
                {
                    (this.DataContext as CLASS_IMAGE_EDITABLE).ImageBin = (QuaberexImageProcessingExtensions.Quaberex_Webp_To_ByteArray(files[0]));
                }
                else
                {
                    (this.DataContext as CLASS_IMAGE_EDITABLE).ImageBin = (QuaberexImageProcessingExtensions.ImageSource_FromFile(files[0]) as System.Windows.Media.Imaging.BitmapSource).BitmapSource_to_ByteArray();
                }

            }
            else
            {
                BackImage.Source = QuaberexImageProcessingExtensions.ImageSource_FromFile(files[0]);
            }
        }
    }
}

private void image1_DragEnter(object sender, DragEventArgs e)
{
    // If the data can be converted into an image, allow it to be copied, otherwise don't.
    if (e.Data.GetDataPresent(DataFormats.Bitmap))
    {
        e.Effects = DragDropEffects.Copy;
    }
    else
    {
        e.Effects = DragDropEffects.None;
    }
}
}
}
