/*
 * A WPF user control that holds one editable image and keeps it in dependency properties twice: as
 * the ImageSource that is shown and as a byte array for storage or binding. When the user picks a
 * file, the control scales it to BizOptimizedSizePixels, with the other dimension following the
 * aspect ratio. It may recolour the result, and it records the byte size before and after scaling.
 * BizTitle, BizIconColorVisibility and BizAutoChangeColor share state: reading a title of "icon"
 * shows the colour controls, and that visibility plus the auto flag decides whether a loaded file
 * is recoloured at once. Each button handler raises a bubbling routed event so a parent can react.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarlaNix
{
    /// <summary>
    /// Interaction logic for QuaberexImageEditable.xaml  
    /// </summary>
    public partial class QuaberexImageEditable : UserControl
    {

        #region "Events"
        public static readonly System.Windows.DependencyProperty BizImageSourceProperty = DependencyProperty.Register("BizImageSource", typeof(System.Windows.Media.ImageSource), typeof(QuaberexImageEditable), new PropertyMetadata(OnSourceChanged));
        public static readonly System.Windows.DependencyProperty BizImageInBytesProperty = DependencyProperty.Register("BizImageInBytes", typeof(byte[]), typeof(QuaberexImageEditable));
        public static readonly System.Windows.DependencyProperty BizOptimizedSizeInBytesProperty = DependencyProperty.Register("BizOptimizedSizeInBytes", typeof(int), typeof(QuaberexImageEditable));
        public static readonly System.Windows.DependencyProperty BizOptimizedSizeInBytesBeforeProperty = DependencyProperty.Register("BizOptimizedSizeInBytesBefore", typeof(int), typeof(QuaberexImageEditable));
        public static readonly System.Windows.DependencyProperty BizOrdinalNoProperty = DependencyProperty.Register("BizOrdinalNo", typeof(int), typeof(QuaberexImageEditable));
        /// <summary>
        /// Defaults to 100. Without a setting, a 1600×1200 file is passed to the resizer as 133 and
        /// 100.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BizOptimizedSizePixelsProperty = DependencyProperty.Register("BizOptimizedSizePixels", typeof(int), typeof(QuaberexImageEditable), new PropertyMetadata(100));
        public static readonly System.Windows.DependencyProperty BizAutoChangeColorProperty = DependencyProperty.Register("BizAutoChangeColor", typeof(bool), typeof(QuaberexImageEditable));
        /// <summary>
        /// Collapsed by default. Within this control only the BizTitle getter makes it Visible, and
        /// nothing here sets it back to Collapsed.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BizIconColorVisibilityProperty = DependencyProperty.Register("BizIconColorVisibility", typeof(System.Windows.Visibility), typeof(QuaberexImageEditable), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        public static readonly System.Windows.DependencyProperty BizOrdinalNoVisibilityProperty = DependencyProperty.Register("BizOrdinalNoVisibility", typeof(System.Windows.Visibility), typeof(QuaberexImageEditable), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        public static readonly System.Windows.DependencyProperty BizTitLeProperty = DependencyProperty.Register("BizTitle", typeof(string), typeof(QuaberexImageEditable));
        public static readonly System.Windows.DependencyProperty BizIconColorProperty = DependencyProperty.Register("BizIconColor", typeof(string), typeof(QuaberexImageEditable));


        /// <summary>
        /// All five events bubble, so any ancestor can handle them without holding a reference to
        /// this control.
        /// </summary>
        public static readonly RoutedEvent __DeleteLClickEvent =
              EventManager.RegisterRoutedEvent("DeleteClick",
              RoutingStrategy.Bubble, typeof(RoutedEventHandler),
              typeof(QuaberexImageEditable));
        /// <summary>
        /// RotateClick has no CLR event wrapper below. Listeners attach to it with AddHandler and
        /// this field.
        /// </summary>
        public static readonly RoutedEvent __RotateClickEvent =
              EventManager.RegisterRoutedEvent("RotateClick",
              RoutingStrategy.Bubble, typeof(RoutedEventHandler),
              typeof(QuaberexImageEditable));
        public static readonly RoutedEvent __AddLClickEvent =
              EventManager.RegisterRoutedEvent("AddClick",
              RoutingStrategy.Bubble, typeof(RoutedEventHandler),
              typeof(QuaberexImageEditable));
        public static readonly RoutedEvent __EditClickEvent =
              EventManager.RegisterRoutedEvent("EditClick",
              RoutingStrategy.Bubble, typeof(RoutedEventHandler),
              typeof(QuaberexImageEditable));
        public static readonly RoutedEvent __ChangeColorClickEvent =
              EventManager.RegisterRoutedEvent("ChangeColorClick",
              RoutingStrategy.Bubble, typeof(RoutedEventHandler),
              typeof(QuaberexImageEditable));


        public QuaberexImageEditable()
        {
            InitializeComponent();
        }

        public System.Windows.Media.ImageSource BizImageSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(BizImageSourceProperty); }
            // The extra work in this setter runs only when code assigns through the CLR property.
            // Bindings, styles and direct SetValue calls change the dependency property without
            // updating BizOptimizedSizeInBytes. That is why AddButton_Click and
            // RaiseChangeColorlickEvent set the size themselves.
            set
            {
                SetValue(BizImageSourceProperty, value);
                // Stores the length of the image's byte form, or -1 when the converter returns
                // null.
                BizOptimizedSizeInBytes = (CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(value as System.Windows.Media.Imaging.BitmapSource)?.Length ?? -1);
            }

        }
        static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public byte[] BizImageInBytes
        {
            get { return (byte[])GetValue(BizImageInBytesProperty); }
            set { SetValue(BizImageInBytesProperty, value); }
        }

        public int BizOptimizedSizeInBytes
        {
            get { return (int)GetValue(BizOptimizedSizeInBytesProperty); }
            set { SetValue(BizOptimizedSizeInBytesProperty, value); }
        }

        public int BizOptimizedSizeInBytesBefore
        {
            get { return (int)GetValue(BizOptimizedSizeInBytesBeforeProperty); }
            set { SetValue(BizOptimizedSizeInBytesBeforeProperty, value); }
        }

        public int BizOrdinalNo
        {
            get { return (int)GetValue(BizOrdinalNoProperty); }
            set { SetValue(BizOrdinalNoProperty, value); }
        }

        public int BizOptimizedSizePixels
        {
            get { return (int)GetValue(BizOptimizedSizePixelsProperty); }
            set { SetValue(BizOptimizedSizePixelsProperty, value); }
        }

        public bool BizAutoChangeColor
        {
            get { return (bool)GetValue(BizAutoChangeColorProperty); }
            set { SetValue(BizAutoChangeColorProperty, value); }
        }

        public Visibility BizIconColorVisibility
        {
            get { return (Visibility)GetValue(BizIconColorVisibilityProperty); }
            set { SetValue(BizIconColorVisibilityProperty, value); }
        }

        public Visibility BizOrdinalNoVisibility
        {
            get { return (Visibility)GetValue(BizOrdinalNoVisibilityProperty); }
            set { SetValue(BizOrdinalNoVisibilityProperty, value); }
        }

        public string BizTitle
        {
            get
            {
                string _temp = (string)GetValue(QuaberexImageEditable.BizTitLeProperty);
                // Reading the title has a side effect. A value of "icon" in any letter case makes
                // the colour controls visible, which in turn lets AddButton_Click recolour
                // automatically. A null title is returned without change.
                if (_temp?.ToUpper() == "ICON")
                {
                    BizIconColorVisibility = System.Windows.Visibility.Visible;
                }
                return _temp;
            }
            set { SetValue(QuaberexImageEditable.BizTitLeProperty, value); }
        }

        public string BizIconColor
        {
            get { return (string)GetValue(BizIconColorProperty); }
            set { SetValue(BizIconColorProperty, value); }
        }



        /// <summary>
        /// The Add and Edit buttons share this handler; the sender's Name decides which event is
        /// raised. It then loads the picked file and converts it to bytes to measure the size
        /// before scaling. It converts those bytes back to a bitmap, scales it and stores the image
        /// and bytes, recoloured first when the icon rules apply.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            Button s = (Button)sender;
            // Both events go out before the dialog opens, so listeners hear Add or Edit even when
            // the user then cancels.
            if (s.Name == "AddButton")
            {
                RaiseAddClickEvent();
            }
            if (s.Name == "AddButton2")
            {
                RaiseEditClickEvent();
            }
            Microsoft.Win32.OpenFileDialog myDialog = new Microsoft.Win32.OpenFileDialog();
            myDialog.Filter = "Image Files|*.jpg;*.png; *.jpeg; *.gif; *.tif*; *.webp; *.bmp;";

            // A cancelled dialog leaves the current image, bytes and sizes as they were.
            if (myDialog.ShowDialog() == false)
            {
                return;
            }

            // Set on BizImageSource, so the image keeps its binding and Change Color and Remove
            // work on what is shown. SetValue skips the setter's size, which is worked out below.
            SetValue(BizImageSourceProperty, QuaberexImageProcessingExtensions.ImageSource_FromFile(myDialog.FileName));

            byte[] _maBILEDI = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(BizImageSource as System.Windows.Media.Imaging.BitmapSource);
            // 0 here means the converter returned no bytes. It is not the -1 used by the
            // BizImageSource setter.
            BizOptimizedSizeInBytesBefore = _maBILEDI?.Length ?? 0;
            System.Windows.Media.Imaging.BitmapSource _maKayanak_Convert_to_BItmapSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(_maBILEDI);

            // For example, 1600 wide by 1200 high gives 1.333. With 100 pixels, the resizer gets
            // Math.Round(133.3) = 133 and 100.
            double aspectRatio = (_maKayanak_Convert_to_BItmapSource.Width / _maKayanak_Convert_to_BItmapSource.Height);

            var _yeniREsimKaynagi = CONVERTER_BITMAP_BYTE.PhotoOptimizer.BIZ_CREATE_RESIZED_IMAGESOURCE(_maKayanak_Convert_to_BItmapSource, Convert.ToInt32(Math.Round(aspectRatio * BizOptimizedSizePixels, 0)), BizOptimizedSizePixels);

            // Both conditions are needed. Visibility is set by reading an "icon" title, and
            // BizAutoChangeColor is set by the caller. The colour here is always the fixed red,
            // not BizIconColor.
            if (BizIconColorVisibility == System.Windows.Visibility.Visible && BizAutoChangeColor == true)
            {
                //'Sadece ikon olduğu ve kullanıcı rengini seçtiği zaman işleme alacak'
                CONVERTER_BITMAP_BYTE.SourceTargetImagesClass _cevapVeKaynak = QuaberexImageProcessingExtensions.Quaberex_MAKE_CHANGES_TO_ICONS(QuaberexImageProcessingExtensions.Quaberex_BitmapSource_To_Bitmap(_yeniREsimKaynagi as System.Windows.Media.Imaging.BitmapSource), (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff0000"), 20);
                SetValue(BizImageSourceProperty, _cevapVeKaynak.TargetBitmapSource);
                // The recoloured bytes are stored, but the size set after this branch still
                // measures the resized image before recolouring.
                BizImageInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(_cevapVeKaynak.TargetBitmapSource);

            }
            else
            {
                // Stores the bytes of the resized image, which BizOptimizedSizeInBytes below measures.
                SetValue(BizImageInBytesProperty, CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(_yeniREsimKaynagi as System.Windows.Media.Imaging.BitmapSource));
            }
            // This always measures the resized image.
            BizOptimizedSizeInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(_yeniREsimKaynagi as System.Windows.Media.Imaging.BitmapSource)?.Length ?? -1;

        }

        /// <summary>
        /// Clears the image and bytes before raising the event, so delete handlers see the control
        /// already empty. Clearing through the CLR property also runs the BizImageSource size
        /// calculation on null.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            BizImageSource = null;
            BizImageInBytes = null;
            RaiseDeleteClickEvent();

        }

        private void RotateeButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts from the stored bytes, and the rotated bitmap is not written back. Each click
            // therefore shows a 90° turn of the stored image, not of what is on screen. With no
            // stored image there is nothing to turn.
            using System.Drawing.Bitmap _Aresim = CONVERTER_BITMAP_BYTE.ByteArray_to_Bitmap(BizImageInBytes);
            if (_Aresim == null) return;
            _Aresim.RotateFlip(RotateFlipType.Rotate90FlipNone);
            // Only the display element changes. BizImageSource and BizImageInBytes keep the
            // unturned image.
            BackImage.Source = CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(_Aresim);
            RaiseRotateClickEvent();
        }
        /// <summary>
        /// Wrappers let XAML and code attach handlers with += to the routed events registered
        /// above.
        /// </summary>
        public event RoutedEventHandler BizDeleteClicked
        {
            add { AddHandler(QuaberexImageEditable.__DeleteLClickEvent, value); }
            remove { RemoveHandler(QuaberexImageEditable.__DeleteLClickEvent, value); }
        }

        public event RoutedEventHandler BizAddClicked
        {
            add { AddHandler(QuaberexImageEditable.__AddLClickEvent, value); }
            remove { RemoveHandler(QuaberexImageEditable.__AddLClickEvent, value); }
        }

        public event RoutedEventHandler BizEditClicked
        {
            add { AddHandler(QuaberexImageEditable.__EditClickEvent, value); }
            remove { RemoveHandler(QuaberexImageEditable.__EditClickEvent, value); }
        }

        public event RoutedEventHandler BizChangeColorClicked
        {
            add { AddHandler(QuaberexImageEditable.__ChangeColorClickEvent, value); }
            remove { RemoveHandler(QuaberexImageEditable.__ChangeColorClickEvent, value); }
        }
        /// <summary>
        /// The raise helpers are protected virtual, so a subclass can override them to add work or
        /// suppress an event.
        /// </summary>
        protected virtual void RaiseDeleteClickEvent()
        {
            RoutedEventArgs delArgs = new RoutedEventArgs(QuaberexImageEditable.__DeleteLClickEvent);
            this.RaiseEvent(delArgs);
        }
        protected virtual void RaiseRotateClickEvent()
        {
            RoutedEventArgs delArgs = new RoutedEventArgs(QuaberexImageEditable.__RotateClickEvent);
            this.RaiseEvent(delArgs);
        }
        protected virtual void RaiseAddClickEvent()
        {
            RoutedEventArgs delArgs = new RoutedEventArgs(QuaberexImageEditable.__AddLClickEvent);
            this.RaiseEvent(delArgs);
        }

        protected virtual void RaiseEditClickEvent()
        {
            RoutedEventArgs delArgs = new RoutedEventArgs(QuaberexImageEditable.__EditClickEvent);
            this.RaiseEvent(delArgs);
        }

        /// <summary>
        /// Despite its name, this method does more than raise the event. It recolours the current
        /// image with BizIconColor and scales it the same way as AddButton_Click. It stores the
        /// image, bytes and size, and only then raises ChangeColorClick, so handlers see the new
        /// image.
        /// </summary>
        protected virtual void RaiseChangeColorlickEvent()
        {

            // Round-trips the shown image through bytes to get a BitmapSource. A null result stops
            // the method before the event is raised.
            System.Windows.Media.Imaging.BitmapSource _kaynak = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(BizImageSource as System.Windows.Media.Imaging.BitmapSource));
            // With no image there is nothing to recolour.
            if (_kaynak == null) return;

            // Uses the same aspect-ratio rule as AddButton_Click, so an already scaled image keeps
            // its shape. A 133×100 image with 100 pixels stays at 133 and 100.
            double aspectRatio = (_kaynak.Width / _kaynak.Height);

            var _yeniREsimKaynagi = CONVERTER_BITMAP_BYTE.PhotoOptimizer.BIZ_CREATE_RESIZED_IMAGESOURCE(_kaynak, Convert.ToInt32(Math.Round(aspectRatio * BizOptimizedSizePixels, 0)), BizOptimizedSizePixels);
            // BizIconColor must be a string that ColorConverter accepts, such as "#ff0000" or
            // "#80ff0000"; unset, it is the "#ff0000" of the automatic colouring.
            System.Windows.Media.Color _renk = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(BizIconColor ?? "#ff0000");
            CONVERTER_BITMAP_BYTE.SourceTargetImagesClass _cevapVeKaynak = QuaberexImageProcessingExtensions.Quaberex_MAKE_CHANGES_TO_ICONS(QuaberexImageProcessingExtensions.Quaberex_BitmapSource_To_Bitmap(_yeniREsimKaynagi as System.Windows.Media.Imaging.BitmapSource), _renk, 20);
            // Assigning through the CLR property runs its size calculation. The line after next
            // overwrites that size.
            BizImageSource = _cevapVeKaynak.TargetBitmapSource;
            BizImageInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(_cevapVeKaynak.TargetBitmapSource);
            // The size here falls back to 0 when there are no bytes. The BizImageSource setter
            // uses -1 for that case.
            BizOptimizedSizeInBytes = BizImageInBytes?.Length ?? 0;

            RoutedEventArgs delArgs = new RoutedEventArgs(QuaberexImageEditable.__ChangeColorClickEvent);
            this.RaiseEvent(delArgs);
        }

        /// <summary>
        /// Dispatches by the sender's Name to the matching event. For Rotate, Remove, Add and Edit,
        /// this handler only raises events and leaves the image alone. ChangeColor also recolours
        /// the image before its event. A sender that is not a Button throws on the cast.
        /// </summary>
        private void BTN_BACK_Click(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Name == "RotateButton")
            {
                RaiseRotateClickEvent();
            }
            if (((Button)sender).Name == "RemoveButton")
            {
                RaiseDeleteClickEvent();
            }
            if (((Button)sender).Name == "AddButton")
            {
                RaiseAddClickEvent();
            }
            if (((Button)sender).Name == "AddButton2")
            {
                RaiseEditClickEvent();
            }
            if (((Button)sender).Name == "ChangeColor")
            {
                // Routed here only. This is the sole path in this control that recolours with
                // BizIconColor.
                RaiseChangeColorlickEvent();
            }
        }

        #endregion


        private void SearchInternetButton_Click(object sender, RoutedEventArgs e)
        {

            // The address comes from the control's Tag; a null Tag gives an empty string.
            string adres = this.Tag?.ToString() ?? "";

            // A new window opens on each click and is not owned by this control's window. Closing
            // the control does not close it.
            Window window = new Window();
            System.Windows.Controls.WebBrowser browser = new System.Windows.Controls.WebBrowser();

            window.Content = browser;
            browser.Tag = adres;
            browser.Navigate(adres.ToString());

            window.Show();



        }

        /// <summary>
        /// Shows whatever BackImage currently displays, including a turn made by
        /// RotateeButton_Click, not necessarily BizImageSource.
        /// </summary>
        private void ZoomButton_Click(object sender, RoutedEventArgs e)
        {
            // The image is shown at its own size in a dialog over this window.
            MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, new System.Windows.Controls.Image { Source = BackImage.Source, Stretch = System.Windows.Media.Stretch.None });
        }


    }
}
