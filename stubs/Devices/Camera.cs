// Stand-in for AForge.Video and AForge.Video.DirectShow (a camera is a device and cannot be had here):
// the device list holds one stand-in camera that offers the four frame sizes of the program's quality map
// and, once started, raises NewFrame with frames of the chosen size until it is told to stop.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }
        public Bitmap Frame { get; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;
        bool IsRunning { get; }
        void Start();
        void SignalToStop();
        void WaitForStop();
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString) { Name = name; MonikerString = monikerString; }
        public string Name { get; }
        public string MonikerString { get; }
        public override string ToString() => Name;
    }

    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
            // AForge lists the DirectShow video devices found on the machine; this stub always
            // lists a single device for the video-input category and none for any other.
            if (category == FilterCategory.VideoInputDevice) Add(new FilterInfo("Stand-in camera", "@device:stand-in:camera0"));
        }
    }

    public class VideoCapabilities
    {
        internal VideoCapabilities(int width, int height) { FrameSize = new Size(width, height); }
        public Size FrameSize { get; }
        /// <summary>
        /// Fixed at 10 here, while AForge reports the rate the device offers.
        /// </summary>
        public int AverageFrameRate => 10;
        public override string ToString() => FrameSize.Width + "x" + FrameSize.Height;
    }

    public class VideoCaptureDevice : AForge.Video.IVideoSource
    {
        static readonly VideoCapabilities[] capabilities =
            { new VideoCapabilities(176, 144), new VideoCapabilities(352, 288), new VideoCapabilities(640, 480), new VideoCapabilities(1280, 720) };

        Thread thread;
        volatile bool stopping;

        public VideoCaptureDevice(string deviceMoniker) { Source = deviceMoniker; }

        public string Source { get; }
        public VideoCapabilities VideoResolution { get; set; }
        public VideoCapabilities[] VideoCapabilities => capabilities;
        public event AForge.Video.NewFrameEventHandler NewFrame;
        public bool IsRunning => thread != null && thread.IsAlive;

        public void Start()
        {
            if (IsRunning) return;
            stopping = false;
            thread = new Thread(Run) { IsBackground = true, Name = "Stand-in camera" };
            thread.Start();
        }

        public void SignalToStop() { stopping = true; }
        public void WaitForStop() { thread?.Join(); thread = null; }

        void Run()
        {
            // Frames are drawn, not captured: a grey image with a white bar moving 4 pixels per
            // frame, about every 100 ms.
            var size = (VideoResolution ?? capabilities[0]).FrameSize;
            for (int n = 0; !stopping; n++)
            {
                using (var frame = new Bitmap(size.Width, size.Height))
                {
                    using (var g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.FromArgb(40, 40, 40));
                        int x = n * 4 % Math.Max(1, size.Width);
                        g.FillRectangle(Brushes.White, x, 0, Math.Max(2, size.Width / 20), size.Height);
                    }
                    NewFrame?.Invoke(this, new AForge.Video.NewFrameEventArgs(frame));
                }
                Thread.Sleep(100);
            }
        }
    }
}
