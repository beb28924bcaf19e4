using System.Windows;
using System.Windows.Controls;

namespace GarlaNix
{
	public partial class QuaberexImageEx:UserControl
	{
        /// <summary>
        /// The routed-event name "DeleteClick" must be unique for this owner type. A second
        /// registration with the same name and owner throws when the type initialises.
        /// </summary>
        public static readonly RoutedEvent __DeleteLClickEvent = EventManager.RegisterRoutedEvent(
            "DeleteClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));

        /// <summary>
        /// This CLR wrapper stores handlers on the element itself. A handler added here can be
        /// removed with RemoveHandler on __ClearClickEvent, and the reverse also works.
        /// </summary>
        public event RoutedEventHandler BizClearClicked
        {
            add { AddHandler(__ClearClickEvent, value); }
            remove { RemoveHandler(__ClearClickEvent, value); }
        }

        #region DELETE

        

        /// <summary>
        /// ClearClick Routed Event
        /// </summary>
        public static readonly RoutedEvent __ClearClickEvent = EventManager.RegisterRoutedEvent(
            "ClearClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));

        /// <summary>
        /// Occurs when the Button is released.
        /// </summary>
        public event RoutedEventHandler BizDeleteClicked
        {
            add { AddHandler(__DeleteLClickEvent, value); }
            remove { RemoveHandler(__DeleteLClickEvent, value); }
        }
        #endregion

        #region ADD
        // Create a custom routed event by first registering a RoutedEventID
        /// <summary>
        /// AddClick Routed Event
        /// </summary>
        public static readonly RoutedEvent __AddLClickEvent = EventManager.RegisterRoutedEvent(
            "AddClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));


        /// <summary>
        /// Occurs when the Button is released.
        /// </summary>
        public event RoutedEventHandler BizAddClicked
        {
            add { AddHandler(__AddLClickEvent, value); }
            remove { RemoveHandler(__AddLClickEvent, value); }
        }
        #endregion

        #region EDIT

        // Create a custom routed event by first registering a RoutedEventID
        /// <summary>
        /// EditClick Routed Event
        /// </summary>
        public static readonly RoutedEvent __EditClickEvent = EventManager.RegisterRoutedEvent(
            "EditClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));

        /// <summary>
        /// Occurs when the Button is released.
        /// </summary>
        public event RoutedEventHandler BizEditClicked
        {
            add { AddHandler(__EditClickEvent, value); }
            remove { RemoveHandler(__EditClickEvent, value); }
        }
        #endregion




        #region ROTATE
        // Create a custom routed event by first registering a RoutedEventID
        /// <summary>
        /// BizRotateClick Routed Event
        /// </summary>
        public static readonly RoutedEvent __RotateClickEvent = EventManager.RegisterRoutedEvent(
            "RotateClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));

        public event RoutedEventHandler BizRotateClicked
        {
            add { AddHandler(__RotateClickEvent, value); }
            remove { RemoveHandler(__RotateClickEvent, value); }
        }
        #endregion

        #region CHANGE COLOR
        // Create a custom routed event by first registering a RoutedEventID
        /// <summary>
        /// BizChangeColorClick Routed Event
        /// </summary>
        public static readonly RoutedEvent __ChangeColorClickEvent = EventManager.RegisterRoutedEvent(
            "ChangeColorClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));

        public event RoutedEventHandler BizChangeColorClicked
        {
            add { AddHandler(__ChangeColorClickEvent, value); }
            remove { RemoveHandler(__ChangeColorClickEvent, value); }
        }
        #endregion

        #region CROP
        /// <summary>
        /// CropClick has no CLR event wrapper. Hosts subscribe with
        /// AddHandler(QuaberexImageEx.__CropClickEvent, ...) or by the routed-event name in XAML.
        /// </summary>
        public static readonly RoutedEvent __CropClickEvent = EventManager.RegisterRoutedEvent(
            "CropClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));
        #endregion
        #region TRANSPARENT
        /// <summary>
        /// TransparentClick has no CLR event wrapper either, so subscribe through AddHandler with
        /// this field.
        /// </summary>
        public static readonly RoutedEvent __TransparentClickEvent = EventManager.RegisterRoutedEvent(
            "TransparentClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexImageEx));




        /// <summary>
        /// Raises the ClearClick event.
        /// </summary>
        protected virtual void RaiseClearClickEvent()
        {
            // Bubble routing raises the event on this control first, then on each ancestor until a
            // handler sets Handled.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__ClearClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the RotateClick event.
        /// </summary>
        protected virtual void RaiseRotateClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__RotateClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the DeleteClick event.
        /// </summary>
        protected virtual void RaiseDeleteClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__DeleteLClickEvent);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Crops the image and raises the CropClick event.
        /// </summary>
        protected virtual void RaiseCropClickEvent()
        {
            // The decode can yield null. In that case ImageBin is left as it was, but the event
            // below still fires, so handlers cannot assume a crop took place.
            using var bmp = thisIMAGECLASS.ImageBin.ByteArray_to_Bitmap();

            if (bmp != null)
            {
                // This round trip through BitmapSource keeps ImageBin in the same byte encoding
                // that the other edit paths write.
                using var cropped = bmp.AutoCrop() as System.Drawing.Bitmap;
                thisIMAGECLASS.ImageBin = cropped.Bitmap_to_BitmapSource().BitmapSource_to_ByteArray();
            }

            // The event is raised after ImageBin is replaced, so handlers see the cropped bytes.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__CropClickEvent);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Makes white transparent and raises the TransparentClick event.
        /// </summary>
        protected virtual void RaiseTransparentClickEvent()
        {


            using var original_BMP = thisIMAGECLASS.ImageBin.ByteArray_to_Bitmap();
            if (original_BMP != null)
            {
                // Only pixels exactly equal to Color.White, with RGB 255,255,255, become
                // transparent. Near-white pixels stay opaque.
                original_BMP.MakeTransparent(System.Drawing.Color.White);
                thisIMAGECLASS.ImageBin = (original_BMP.Bitmap_to_BitmapSource()).BitmapSource_to_ByteArray();
            }

            // This is raised whether or not the decode succeeded.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__TransparentClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the AddClick event.
        /// </summary>
        protected virtual void RaiseAddClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__AddLClickEvent);
            RaiseEvent(newEventArgs);
        }
        /// <summary>
        /// Raises the EditClick event.
        /// </summary>
        protected virtual void RaiseEditClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__EditClickEvent);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Changes the color and raises the ChangeColorClick event.
        /// </summary>
        protected virtual void RaiseChangeColorlickEvent()
        {
            // ChangeColor updates ImageBin and BackImage before any handler runs. If it throws,
            // the event is never raised.
            ChangeColor();
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexImageEx.__ChangeColorClickEvent);
            RaiseEvent(newEventArgs);
        }
    }
    #endregion
}
