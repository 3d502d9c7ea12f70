/*
 * Defines a rich text box that draws a gray watermark while it is empty and can set its text
 * margins, plus a camera player that runs its capture loop on a separate thread. The player's
 * public calls store a wanted state in gStateRequest, wake the thread through Signal, then poll
 * gState in WaiteState until the thread reaches that state, reports an error or times out. The
 * thread opens the source through OpenCvWrapper and reads frames. It converts each frame with the
 * chosen convert types, may also write it to a file paced by the source frame rate, and raises
 * NotifyCameraPlayer. Failures go through SendError, which raises ErrorCameraPlayer and resets all
 * shared fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;

#pragma warning disable CA1416

namespace BradeRo
{
    #region RichTextBox ex
    /// <summary>
    /// Rich text box that paints a watermark over itself after each 0x0f message while Text is
    /// empty, and sets its text margins from Padding.
    /// </summary>
    public class RichTextBoxEx : RichTextBox, IDisposable
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref Rect lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wparam, ref Point pt);
        /// <summary>
        /// Subscribes its own handler so the box is raised in the z-order whenever it becomes
        /// visible.
        /// </summary>
        public RichTextBoxEx() { VisibleChanged += OnVisibleChanged; }
        /// <summary>
        /// gDisposed makes a second Dispose call a no-op, so base.Dispose runs once.
        /// </summary>
        protected override void Dispose(bool Disposing) { if (!gDisposed) { gDisposed = true; base.Dispose(Disposing); } }
        /// <summary>
        /// Lets the base control handle every message first; the extra drawing happens on top of
        /// what the base produced.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // For message 0x0f the control repaints through OnPaint with a fresh Graphics, then
            // may overlay the watermark.
            if (m.Msg == 0x0f)
            {
                using (var gr = CreateGraphics())
                {
                    OnPaint(new PaintEventArgs(gr, ClientRectangle));
                    // gCompositing stays true between messages 0x010D and 0x010E; during that span
                    // the watermark is suppressed even though Text can still be empty.
                    if (!gCompositing && string.IsNullOrEmpty(Text))
                    {
                        if (!string.IsNullOrEmpty(gWatermarkText))
                        {
                            // Shifted one pixel right and down from the client origin, in the
                            // control's Font and gray.
                            Rectangle rc = ClientRectangle; rc.Offset(1, 1);
                            TextRenderer.DrawText(gr, gWatermarkText, Font, rc, Color.Gray, TextFormatFlags.Default);
                        }
                    }
                }
            }
            // These flags are set after the paint branch, so they only affect later 0x0f messages.
            if (m.Msg == 0x010D) { gCompositing = true; }
            if (m.Msg == 0x010E) { gCompositing = false; }
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            if (gDpi != pe.Graphics.DpiX) { gDpi = pe.Graphics.DpiX; }
        }
        protected virtual void OnVisibleChanged(object sender, System.EventArgs e) { if (Visible) { BringToFront(); } }
        #region Property
        /// <summary>
        /// Setting the text invalidates the control so the watermark change shows at the next
        /// repaint.
        /// </summary>
        public string WatermarkText { get { return gWatermarkText; } set { gWatermarkText = value; Invalidate(); } }
        /// <summary>
        /// The setter adds Utility_TextBox.BasePadding to each axis but the getter returns the
        /// stored sums, so setting (2, 3) and reading back gives (2 + BasePadding, 3 +
        /// BasePadding). SetPadding then applies the new margins at once.
        /// </summary>
        public DblPoint Padding { get { return new DblPoint(gPaddingH, gPaddingV); } set { gPaddingH = value.X + Utility_TextBox.BasePadding; gPaddingV = value.Y + Utility_TextBox.BasePadding; SetPadding(); } }
        #endregion
        /// <summary>
        /// Sends message 0x04DE with a point of (0, 0).
        /// </summary>
        public void ShowTop() { Point Pt = Point.Empty; SendMessage(this.Handle, 0x04DE, IntPtr.Zero, ref Pt); }
        /// <summary>
        /// Builds the text rectangle inset by the padding and sends it as message 0x0B3, using the
        /// current ClientSize; it is not re-run on resize.
        /// </summary>
        private void SetPadding()
        {
            Rect Area = new Rect();
            // Padding is truncated to int, so 4.7 becomes 4. With ClientSize 200x100 and padding
            // 4,4 the rectangle is Left 4, Top 4, Right 196, Bottom 96.
            Area.Left = (int)gPaddingH; Area.Top = (int)gPaddingV; Size Size = ClientSize;
            Area.Right = Size.Width - (int)gPaddingH; Area.Bottom = Size.Height - (int)gPaddingV;
            SendMessage(this.Handle, 0x0B3, IntPtr.Zero, ref Area);
        }
        /// <summary>
        /// The four int fields are declared in the order Left, Top, Right, Bottom and are passed by
        /// ref to SendMessage; Width and Height are properties, not fields, so they add nothing to
        /// the layout.
        /// </summary>
        struct Rect { public int Left; public int Top; public int Right; public int Bottom; public int Width { get { return Right - Left; } set { Right = Left + value; } } public int Height { get { return Bottom - Top; } set { Bottom = Top + value; } } } 
        private double gDpi; 
        private double gPaddingH = Utility_TextBox.BasePadding;
        private double gPaddingV = Utility_TextBox.BasePadding;
        private string gWatermarkText = "";
        private bool gCompositing = false;
        private bool gDisposed = false;
    }
    #endregion

    #region CV_CameraPlayer 
    /// <summary>
    /// Shared limits for the camera player; TimeOut is compared with Stopwatch milliseconds, so
    /// 10000 is ten seconds.
    /// </summary>
    public class CV_CameraPlayerConst
    {
        public const int TimerStandBy = 100;
        public const long TimeOut = 10000;
        /// <summary>
        /// Passed to the reader open calls and to webcam detection as their retry count.
        /// </summary>
        public const int DetectRetryCount = 3;        
    }

    /// <summary>
    /// Camera capture state machine. Public methods run on the caller's thread and hand requests to
    /// the Camera thread through gStateRequest and gCondition. Open must succeed before Play,
    /// Pause, Stop or Record do anything, because each returns early while gWrapper is null.
    /// </summary>
    public class CV_CameraPlayer
    {
        public enum PlayState { enNon, enOpen, enClose, enStandby, enPlay, enPause, enStop, enDispose, enError }
        public enum WriterState { enNon, enOpen, enClose, enWrite }
        public event EventHandler NotifyCameraPlayer;
        public event EventHandler ErrorCameraPlayer;
        private OpenCvWrapper gWrapper = null;
        private PlayState gState = PlayState.enNon;                                  
        /// <summary>
        /// Pending request; the thread copies it into gState at the end of a loop pass and resets
        /// it to enNon.
        /// </summary>
        private PlayState gStateRequest = PlayState.enNon;
        private int gDeviceIndex = -1;
        private string gDeviceUrl = "";        
        private Bitmap gSrcBitmap;
        private long gOldTime100ns = 0;
        private Bitmap gOldBitmap = null;
        private long gPlayStartTime = 0;
        private bool gIpCamera = false;
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();
        private string gFileName = "";
        private byte[] gFileCodec = null;
        private WriterState gFileState = WriterState.enNon;        
        /// <summary>
        /// Starts at count 1. Signal drops it to zero to release the thread's Wait, and the thread
        /// calls Reset to return it to 1 before the next wait.
        /// </summary>
        private CountdownEvent gCondition = new CountdownEvent(1);        
        /// <summary>
        /// Loop condition of Camera; Clear sets it false, so a reset from SendError also ends the
        /// loop.
        /// </summary>
        private bool gThreadEnabled = false;
        private long gNextWrTime100ns = 0;
        /// <summary>
        /// Spacing between written frames in 100 ns ticks, derived from the frame rate when the
        /// writer opens.
        /// </summary>
        private long gWrInterval100ns = 0;
        private bool gDisposed = false;

        public CV_CameraPlayer() { }

        /// <summary>
        /// The finalizer passes false, so it never stops the thread; only an explicit Dispose does.
        /// </summary>
        ~CV_CameraPlayer() { Dispose(false); }

        protected virtual void Dispose(bool Disposing) { if (!gDisposed) { if (Disposing) { Release(); } gDisposed = true; } }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

        private void Release() { DisposeThread(); }

        /// <summary>
        /// Asks the thread to release the wrapper and exit, waits up to TimeOut for enNon, then
        /// frees the wrapper and the wait handle; on timeout or error neither is disposed.
        /// </summary>
        private void DisposeThread()
        {
            if (gWrapper == null) { return; } 
            gStateRequest = PlayState.enDispose; Signal(); 
            if (!WaiteState(PlayState.enNon)) { return; };
            gWrapper?.Dispose(); gCondition.Dispose();
        }

        /// <summary>
        /// Closes any running thread, then returns every field to its initial value and replaces
        /// gCondition with a new count-1 event. It runs both before each Open and inside SendError.
        /// </summary>
        private void Clear()
        {
            Close(); gWrapper?.Dispose(); gWrapper = null; 
            gState = PlayState.enNon; gStateRequest = PlayState.enNon;
            gSrcBitmap = null; gOldTime100ns = 0; gOldBitmap = null;
            gDeviceIndex = -1; gDeviceUrl = "";
            gPlayStartTime = 0; gIpCamera = false; gFileName = ""; gFileCodec = null; gFileState = WriterState.enNon;
            gCondition.Dispose(); gCondition = new CountdownEvent(1);
            gThreadEnabled = false;
            gNextWrTime100ns = 0;
            gWrInterval100ns = 0;
        }

        /// <summary>
        /// Opens a network source. Returns false if the thread does not reach enStandby within
        /// TimeOut or reports an error; an empty Url leaves both the URL and the index unset, so
        /// the thread fails with "Open failed".
        /// </summary>
        public bool Open(string Url, out Bitmap Bitmap32)
        {
            Clear();
            gDeviceIndex = -1; gDeviceUrl = Url;
            gIpCamera = true;
            gState = PlayState.enOpen;
            gThreadEnabled = true;
            Thread Proc = new Thread(new ThreadStart(Camera)); Proc.Start();
            if (!WaiteState(PlayState.enStandby)) { Bitmap32 = null; return false; };
            // The thread sets gOldBitmap to the first frame before entering enStandby, so it is
            // set here; the caller gets its own clone.
            Bitmap32 = (Bitmap)gOldBitmap.Clone();            
            return true;
        }

        /// <summary>
        /// Same as the URL overload but for a local device index; gIpCamera stays false after
        /// Clear, so standby and pause wait on gCondition instead of reading frames.
        /// </summary>
        public bool Open(int DeviceIndex, out Bitmap Bitmap32)
        {
            Clear();
            gDeviceIndex = DeviceIndex; gDeviceUrl = "";            
            gState = PlayState.enOpen;
            gThreadEnabled = true;
            Thread Proc = new Thread(new ThreadStart(Camera)); Proc.Start();
            if (!WaiteState(PlayState.enStandby)) { Bitmap32 = null; return false; };
            Bitmap32 = (Bitmap)gOldBitmap.Clone();            
            return true;
        }

        /// <summary>
        /// The thread handles enClose by disposing the wrapper, setting enNon and exiting, which is
        /// the state waited for here.
        /// </summary>
        public void Close()
        {
            if (gWrapper == null) { return; }            
            gStateRequest = PlayState.enClose; Signal();
            WaiteState(PlayState.enNon);           
        }

        public Bitmap SrcBitmap { get { return gSrcBitmap; } }

        /// <summary>
        /// Both accessors copy the list, so later changes by the caller do not alter the list the
        /// thread reads, and the reverse.
        /// </summary>
        public List<VideoConvertType> GetConvertType() { return new List<VideoConvertType>(gConvertType); }

        public void SetConvertType(List<VideoConvertType> ConvertType) { gConvertType = new List<VideoConvertType>(ConvertType); }

        /// <summary>
        /// Returns true once the thread reports enPlay; in standby or stop, Signal releases a local
        /// camera's wait so the request is seen at once.
        /// </summary>
        public bool Play() 
        {
            if (gWrapper == null) { return false; }            
            gStateRequest = PlayState.enPlay; Signal();
            if (!WaiteState(PlayState.enPlay)) { return false; }            
            return true;
        }

        public bool Pause() 
        {
            if (gWrapper == null) { return false; }            
            gStateRequest = PlayState.enPause; Signal();
            if (!WaiteState(PlayState.enPause)) { return false; }            
            return true;
        }

        public bool Stop() 
        {
            if (gWrapper == null) { return false; }            
            gStateRequest = PlayState.enStop; Signal();
            if (!WaiteState(PlayState.enStop)) { return false; }           
            return true;
        }
  
        /// <summary>
        /// Only stores the target; the thread opens, switches or closes the writer on its next
        /// enPlay pass, so recording starts only while playing.
        /// </summary>
        public void Record(string FileName, byte[] FileCodec)
        {
            if (gWrapper == null) { return; } 
            gFileName = FileName; gFileCodec = (byte[])FileCodec.Clone(); Signal();
        }

        /// <summary>
        /// Releases the thread's wait in the states where it parks. For network cameras in standby,
        /// stop or pause the thread keeps reading frames instead of waiting, so no release is
        /// needed.
        /// </summary>
        public void Signal()
        {
            if (gWrapper == null) { return; }
            switch (gState)
            {
                // The IsSet check skips the call when the count is already zero, because
                // CountdownEvent.Signal throws in that case.
                case PlayState.enStandby: case PlayState.enStop: if (!gIpCamera && !gCondition.IsSet) { gCondition.Signal(); } break;
                case PlayState.enPause: if(!gIpCamera && !gCondition.IsSet) { gCondition.Signal(); } break;
                case PlayState.enNon: gCondition.Signal(); break;
                default: break;
            }
        }

        /// <summary>
        /// Loops on gState until it equals State. Returns false as soon as the thread reports
        /// enError or after TimeOut milliseconds.
        /// </summary>
        private bool WaiteState(PlayState State)
        {
            Stopwatch Watch = new Stopwatch(); Watch.Start();
            while (gState != State)
            {
                if (Watch.ElapsedMilliseconds > CV_CameraPlayerConst.TimeOut) { Watch.Stop(); return false; }
                if (gState == PlayState.enError) { Watch.Stop(); return false; }
            }
            Watch.Stop();
            return true;
        }

        /// <summary>
        /// Thread body. Each pass acts on gState; most states finish by applying a pending
        /// gStateRequest, so a request takes effect only at a pass boundary. Exceptions are turned
        /// into an error event named after the state they occurred in.
        /// </summary>
        private void Camera()
        {
            try
            {
                while (gThreadEnabled)
                {
                    Bitmap Bmp;
                    switch (gState)
                    {
                        case PlayState.enOpen:
                            // Any previous wrapper is replaced; a non-empty URL takes priority
                            // over a device index.
                            gWrapper?.Dispose(); gWrapper = new OpenCvWrapper();
                            if(gDeviceUrl != "")
                            {
                                if (!gWrapper.OpenIpReader(gDeviceUrl, CV_CameraPlayerConst.DetectRetryCount))
                                { SendError("Open failed in OpenIpReader (CameraPlayer)"); return; }
                                // A zero frame rate is replaced by CameraInfo.CamWriteFps, so
                                // FileWrite later divides by a nonzero rate.
                                if (DoubleUtil.Eq(gWrapper.FrameRate, 0)){ gWrapper.SetFrameRate(CameraInfo.CamWriteFps); }
                            }
                            else if(gDeviceIndex != -1) 
                            {
                                if (!gWrapper.OpenWebReader(gDeviceIndex, CV_CameraPlayerConst.DetectRetryCount))
                                { SendError("Open failed in OpenWebReader (CameraPlayer)"); return; }
                                if (DoubleUtil.Eq(gWrapper.FrameRate, 0)) { gWrapper.SetFrameRate(CameraInfo.CamWriteFps); }
                            }
                            else { SendError("Open failed (CameraPlayer)"); return; }
                            // The first frame becomes both gSrcBitmap and a clone held as
                            // gOldBitmap with timestamp 0, which Open hands back to its caller.
                            if(!gWrapper.GetBitmap(out gSrcBitmap)) { SendError("Read failed in GetBitmap (CameraPlayer)"); return; };
                            Bmp = (Bitmap)gSrcBitmap.Clone(); 
                            gOldTime100ns = 0; gOldBitmap = Bmp;
                            gState = PlayState.enStandby; continue;
                        case PlayState.enClose:
                            gWrapper?.Dispose(); gWrapper = null;
                            gState = PlayState.enNon; return;
                        // Any open file is closed. A network camera then reads and drops one frame
                        // per pass, while a local camera sleeps on gCondition until Signal.
                        case PlayState.enStandby:
                        case PlayState.enStop:
                            FileWrite(WriterState.enClose, null);
                            if(gIpCamera) 
                            { if (!BlankReading()) { SendError("Blank Read failed in GetBitmap (CameraPlayer)"); } } 
                            else 
                            {
                                gCondition.Wait(); gCondition.Reset(); 
                            }                            
                            // Requests equal to the current state are ignored and left pending.
                            if(gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {
                                gState = gStateRequest; gStateRequest = PlayState.enNon;
                            }
                            continue;
                        case PlayState.enPlay:
                            if(gWrapper == null) { SendError("Player not ready (CameraPlayer)"); return; }
                            // Reconciles the writer with gFileName. A different name while writing
                            // closes and reopens the file, a closed writer is opened, and an empty
                            // name closes an enabled writer.
                            if(gFileName != "")
                            {
                                if (gWrapper.WrEnabled)
                                {
                                    if (gFileState == WriterState.enWrite && gWrapper.WrFileName != gFileName)
                                    {
                                        FileWrite(WriterState.enClose, null);
                                        if (!FileWrite(WriterState.enOpen, null))
                                        { SendError("Open failed in FileWrite (CameraPlayer)"); return; }
                                    }
                                    else if (gFileState == WriterState.enClose)
                                    {
                                        if (!FileWrite(WriterState.enOpen, null))
                                        { SendError("Open failed in FileWrite (CameraPlayer)"); return; }
                                    }
                                }
                                else
                                {
                                    if (!FileWrite(WriterState.enOpen, null))
                                    { SendError("Open failed in FileWrite (CameraPlayer)"); return; }
                                }
                            }
                            else
                            {
                                if (gWrapper.WrEnabled)
                                {
                                    FileWrite(WriterState.enClose, null);
                                }
                            }
                            // Each pass reads one frame, converts it with the current convert list
                            // and writes it when the writer is enabled. It then publishes the
                            // frame.
                            if(!gWrapper.GetBitmap(out gSrcBitmap)) { SendError("Unable to retrieve image in GetBitmap (CameraPlayer)"); return; }
                            if (!Utility_VideoConvert.Convert(gConvertType, gSrcBitmap, out Bmp, null)) { SendError("Unable to retrieve converted image (CameraPlayer)"); return; } 
                            if(gWrapper.WrEnabled)
                            {
                                if (!FileWrite(gFileState, Bmp)) { SendError("Write failed in FileWrite (CameraPlayer)"); return; }
                            }
                            // The timestamp counts from gPlayStartTime, which only FileWrite's
                            // open sets. Without a recording it stays 0 from Clear, so the value
                            // equals DateTime.Now.Ticks.
                            gOldTime100ns = DateTime.Now.Ticks - gPlayStartTime; gOldBitmap = Bmp;
                            SendImage(gOldTime100ns, Bmp); 
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {
                                gState = gStateRequest; gStateRequest = PlayState.enNon;
                            }
                            continue;
                        // Same parking as standby but leaves any open file as it is.
                        case PlayState.enPause:
                            if(gIpCamera)
                            { if (!BlankReading()) { SendError("Blank Read failed in GetBitmap (CameraPlayer)"); } }
                            else
                            {
                                gCondition.Wait(); gCondition.Reset();
                            }
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {
                                gState = gStateRequest; gStateRequest = PlayState.enNon;
                            }
                            continue;
                        // Reached through DisposeThread. The wrapper is released and enNon is set
                        // before exiting, which lets DisposeThread's wait succeed.
                        case PlayState.enDispose:
                            gWrapper?.Dispose(); gWrapper = null;
                            gState = PlayState.enNon;
                            return;
                        case PlayState.enError:
                            return;
                        case PlayState.enNon:
                            if (!gThreadEnabled) { return; }
                            // Parking here means Signal must always release enNon,
                            // whatever the camera type.
                            gCondition.Wait(); gCondition.Reset();
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {
                                gState = gStateRequest; gStateRequest = PlayState.enNon;                                
                            }
                            break;
                    }
                }
            }
            catch
            {
                // The gState read here may already be enError if SendError ran before the
                // exception.
                switch (gState)
                {
                    case PlayState.enOpen: SendError("Exception occurs in open (CameraPlayer)"); break;
                    case PlayState.enClose: SendError("Exception occurs in close (CameraPlayer)"); break;
                    case PlayState.enStandby: SendError("Exception occurs in standby (CameraPlayer)"); break;
                    case PlayState.enPlay: SendError("Exception occurs in playback (CameraPlayer)"); break;
                    case PlayState.enPause: SendError("Exception occurs in puase (CameraPlayer)"); break;
                    default: SendError("Exception occurs (CameraPlayer)"); break;
                }
            }
        }

        /// <summary>
        /// Reads and discards one frame to keep a network stream drained while nothing is shown;
        /// returns false on a missing wrapper or a failed read.
        /// </summary>
        private bool BlankReading()
        {
            if (gWrapper == null){ return false; }
            Bitmap TmpBmp;
            if(!gWrapper.GetBitmap(out TmpBmp)) { return false; }
            return true;
        }

        /// <summary>
        /// Handles writer open, close and write. Write is paced so at most one frame is stored per
        /// gWrInterval100ns.
        /// </summary>
        private bool FileWrite(WriterState State, Bitmap Bitmap32)
        {
            if (gWrapper == null) { return false; }
            bool Flag = true;
            switch(State)
            {
                case WriterState.enOpen:
                    Flag = gWrapper.OpenWriter(gFileName, gFileCodec, gWrapper.FrameRate, gWrapper.Width, gWrapper.Height);
                    // The state becomes enWrite and the timing is reset even when OpenWriter
                    // fails; the failure only shows in the returned flag.
                    gFileState = WriterState.enWrite;
                    gPlayStartTime = DateTime.Now.Ticks;
                    // PlayerConst.PlayTimeUnit divided by the frame rate, truncated to long. For
                    // 25 fps this is PlayTimeUnit / 25.
                    gWrInterval100ns = (long)(PlayerConst.PlayTimeUnit / gWrapper.FrameRate);
                    gNextWrTime100ns = DateTime.Now.Ticks + gWrInterval100ns;
                    break;
                case WriterState.enClose:
                    gWrapper.CloseWriter();
                    gFileState = WriterState.enClose;
                    break;
                case WriterState.enWrite:
                    // Frames arriving before the next slot are skipped but still report success.
                    if (gNextWrTime100ns > DateTime.Now.Ticks) { return true; }
                    // Snaps the next slot to the interval grid. With an interval of 400000 ticks
                    // and now at 1000123, 1000123 / 400000 * 400000 + 400000 gives 1200000.
                    gNextWrTime100ns = DateTime.Now.Ticks / gWrInterval100ns * gWrInterval100ns + gWrInterval100ns; 
                    Flag = gWrapper.Write(Bitmap32);
                    break;
                default: Flag = false; break;
            }
            return Flag;
        }

        /// <summary>
        /// Raises the error event first, then resets everything through Clear. Clear stops the loop
        /// and leaves gState at enError, so any WaiteState in progress returns false.
        /// </summary>
        private void SendError(string Messsage)
        {
            CV_VideoPlayer.EventArgsEx E = new CV_VideoPlayer.EventArgsEx(); E.Error = Messsage;
            ErrorCameraPlayer?.Invoke(this, E); gWrapper?.Dispose(); gWrapper = null; Clear();
            gState = PlayState.enError;
        }

        /// <summary>
        /// Re-raises the last published frame with its timestamp, or the first frame after Open.
        /// </summary>
        public void SendImage() { SendImage(gOldTime100ns, gOldBitmap); }

        private void SendImage(long TimeStamp100ns, Bitmap Bmp)
        {
            CV_VideoPlayer.EventArgsEx E = new CV_VideoPlayer.EventArgsEx();
            E.CrtTime100ns = TimeStamp100ns; E.Bitmap32 = Bmp;
            NotifyCameraPlayer?.Invoke(this, E);
        }

        /// <summary>
        /// Lists local cameras through a fresh wrapper; returns null when detection fails after
        /// DetectRetryCount attempts.
        /// </summary>
        public static string[] GetDevices() 
        {
            OpenCvWrapper Wrapper = new OpenCvWrapper();
            List<string> Devices;
            if (!Wrapper.GetWebCamera(out Devices, CV_CameraPlayerConst.DetectRetryCount)) { return null; };
            return Devices.ToArray(); 
        }
    }
    #endregion

    #region CV_VideoPlayer 
    /// <summary>
    /// Timing constants for the video player; TimeOut is in milliseconds like the camera player's.
    /// </summary>
    public class CV_VideoPlayerConst
    {
        public const int TimerStandBy = 10;
        public const long TimeOut = 10000;
    }
    #endregion
}
#pragma warning restore CA1416
