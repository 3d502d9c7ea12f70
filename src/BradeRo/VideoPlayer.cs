/*
 * Presents one playback interface over two video backends, a Media Foundation player and an OpenCV
 * player, and keeps a table that maps codec enum values to Media Foundation media-type GUIDs.
 * VideoPlayer builds both backends up front and wires both backends' notify and error events to
 * the same pair of handlers. On every property read, setter or method call it reads
 * AppInfo.AppSetting.VideoEncorder to choose which backend receives the call. The event handlers
 * repackage each backend's own EventArgsEx into a MouvieEventArgsEx, so subscribers see one
 * argument type whichever backend is active. MF_CodecItems fills its table lazily on first lookup
 * and answers lookups in either direction, enum to GUID or GUID to enum.
 */
using MediaFoundation;
using MediaFoundation.ReadWrite;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BradeRo
{
    // ********************************************************
    // ビデオプレーヤー
    //
    // ********************************************************
    public class VideoPlayer : IDisposable
    {
        /// <summary>
        /// Both backends live for the whole lifetime of this object and are released together in
        /// Dispose. Any given call reaches only the backend named by the current encoder setting,
        /// so the other one sits idle.
        /// </summary>
        private readonly MF_VideoPlayer gMF_Video = null;
        private readonly CV_VideoPlayer gCV_Video = null;
        // Other variables.
        private bool gDisposed = false;

        /// <summary>
        /// Raised with a MouvieEventArgsEx built from the active backend's arguments; the sender
        /// passed on is the backend object, not this VideoPlayer.
        /// </summary>
        public event EventHandler NotifyVideoPlayer;   // メッセージイベント
        public event EventHandler ErrorVideoPlayer;    // エラーイベント	

        // ------------------------------
        // クラスコンストラクタ
        // ------------------------------
        public VideoPlayer() : base()
        {
            // Subscribing here, before any Open, means notifications produced while opening or
            // playing reach OnNotifyVideoPlayer and OnErrorVideoPlayer.
            gMF_Video = new MF_VideoPlayer();
            gMF_Video.NotifyVideoPlayer += OnNotifyVideoPlayer;	// イベント登録	
            gMF_Video.ErrorVideoPlayer += OnErrorVideoPlayer;	// イベント登録

            // The OpenCV backend is created and subscribed in the same way even when the setting
            // selects Media Foundation. Switching the setting therefore needs no new object, but
            // Open has not been called on the newly selected backend.
            gCV_Video = new CV_VideoPlayer();
            gCV_Video.NotifyVideoPlayer += OnNotifyVideoPlayer;	// イベント登録	
            gCV_Video.ErrorVideoPlayer += OnErrorVideoPlayer;	// イベント登録
        }

        // ------------------------------
        // デストラクタ
        // ------------------------------
        protected virtual void Dispose(bool Disposing)
        {
            // The flag makes a second Dispose call, or a finalizer run after an explicit Dispose,
            // do nothing.
            if (!gDisposed)
            {
                // Only an explicit Dispose releases the backends; on the finalizer path Disposing
                // is false, so the backend objects are left to their own cleanup.
                if (Disposing)
                {
                    gMF_Video?.Dispose();
                    gCV_Video?.Dispose();
                }
                gDisposed = true;
            }
        }
        /// <summary>
        /// Finalizer path: it runs only if Dispose was never called, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~VideoPlayer()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after the backends are released keeps the finalizer from
            // running Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        // プロパティ
        public string FileName
        {   // 動画ファイル名
            // 値を取得する
            get
            {
                // Fallback values differ by member: an empty string here, 0 for sizes, rates and
                // current time, -1 for the last time, null for the bitmap and the convert list,
                // and true for Error. A caller reading Error therefore sees a failure when nothing
                // could answer.
                if (gMF_Video == null || gCV_Video == null)
                    return "";

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    // Each read re-checks the setting, so a value comes from the backend selected
                    // at the moment of the call, not from the one selected when the file was
                    // opened.
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.FileName;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.FileName;
                }

                // Reached when the setting holds an encoder value other than the two handled
                // cases.
                return "";
            }
        }
        /// <summary>
        /// Frame width in pixels as reported by the active backend, or 0 when no backend answers.
        /// </summary>
        public int Width
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return 0;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.Width;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.Width;
                }

                return 0;
            }
        }
        public int Height
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return 0;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.Height;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.Height;
                }

                return 0;
            }
        }
        /// <summary>
        /// Returns whatever bitmap reference the active backend exposes; this wrapper adds no copy
        /// of its own.
        /// </summary>
        public System.Drawing.Bitmap SrcBitmap
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return null;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.SrcBitmap;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.SrcBitmap;
                }

                return null;
            }
        }
        /// <summary>
        /// Frame rate read from the active backend; because the fallback is 0, a caller dividing by
        /// it must test for zero first.
        /// </summary>
        public double FrameRate
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return 0;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.FrameRate;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.FrameRate;
                }

                return 0;
            }
        }
        /// <summary>
        /// Write-only: the value goes only to the active backend, so if the setting changes
        /// afterwards, the newly selected backend does not have it.
        /// </summary>
        public double RecordFrameRate
        {
            set
            {
                if (gMF_Video == null || gCV_Video == null)
                    return;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        gMF_Video.RecordFrameRate = value;
                        break;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        gCV_Video.RecordFrameRate = value;
                        break;
                }
            }
        }
       
        /// <summary>
        /// Write-only like RecordFrameRate, and likewise forwarded only to the backend selected at
        /// the time of the assignment.
        /// </summary>
        public double PlayFrameRate
        {
            set
            {
                if (gMF_Video == null || gCV_Video == null)
                    return;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        gMF_Video.PlayFrameRate = value;
                        break;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        gCV_Video.PlayFrameRate = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Current position in 100-nanosecond units (10,000,000 per second), so 2.5 seconds reads
        /// as 25,000,000.
        /// </summary>
        public Int64 CrtTime100ns
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return 0;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.CrtTime100ns;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.CrtTime100ns;
                }

                return 0;
            }
        }

        /// <summary>
        /// Uses -1 rather than 0 as its fallback, which lets a caller tell "no answer" apart from a
        /// last time of zero.
        /// </summary>
        public Int64 LastTime100ns
        {
            get
            {
                if (gMF_Video == null || gCV_Video == null)
                    return -1;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.LastTime100ns;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.LastTime100ns;
                }

                return -1;
            }
        }
        public bool Error
        {   // エラー状態
            get
            {
                // Reports an error whenever no backend can be asked, so callers can treat true as
                // "do not use this player".
                if (gMF_Video == null || gCV_Video == null)
                    return true;

                // ビデオエンコーダー判定
                switch (AppInfo.AppSetting.VideoEncorder)
                {
                    case VideoEncorder.enMediaFoundation:   // Media Foundation
                        return gMF_Video.Error;

                    case VideoEncorder.enOpenCv:        // OpenCv
                        return gCV_Video.Error;
                }

                return true;
            }
        }
        // 再生タイプ
        public List<VideoConvertType> GetConvertType()
        {
            // Returns null rather than an empty list when no backend answers, so callers must test
            // for null before iterating.
            if (gMF_Video == null || gCV_Video == null)
                return null;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    return gMF_Video.GetConvertType();

                case VideoEncorder.enOpenCv:        // OpenCv
                    return gCV_Video.GetConvertType();
            }

            return null;
        }
        /// <summary>
        /// The list is passed on as the same reference; it is not copied here.
        /// </summary>
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            if (gMF_Video == null || gCV_Video == null)
                return;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    gMF_Video.SetConvertType(ConvertType);
                    break;

                case VideoEncorder.enOpenCv:        // OpenCv
                    gCV_Video.SetConvertType(ConvertType);
                    break;
            }
        }

        // 動画ファイルオープン
        public bool Open(string Url, MF_Codec ReaderOutputCodec)
        {
            // A null or empty Url fails at once without calling either backend.
            if (gMF_Video == null || gCV_Video == null || Url == null || Url == "")
                return false;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    // ReaderOutputCodec reaches only the Media Foundation backend; the OpenCV
                    // branch below opens by path alone and ignores it.
                    return gMF_Video.Open(Url, ReaderOutputCodec);

                case VideoEncorder.enOpenCv:        // OpenCv
                    return gCV_Video.Open(Url);
            }
            // An unknown encoder setting reports failure, the same as a failed open.
            return false;
        }

        /// <summary>
        /// Both times are in 100-nanosecond units and are forwarded unchanged to the active
        /// backend, which decides how the offset is applied.
        /// </summary>
        public void SetTime(Int64 CrtTime100ns, Int64 OrgOffset100ns)
        {
            if (gMF_Video == null || gCV_Video == null)
                return ;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    gMF_Video.SetTime(CrtTime100ns, OrgOffset100ns);
                    break;

                case VideoEncorder.enOpenCv:        // OpenCv
                    gCV_Video.SetTime(CrtTime100ns, OrgOffset100ns);
                    break;
            }
        }

        // キャプチャー画像要求
        public void SendImage()
        {
            // Forwards the request only to the active backend; nothing is returned from this
            // method.
            if (gMF_Video == null || gCV_Video == null)
                return;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    gMF_Video.SendImage();
                    break;

                case VideoEncorder.enOpenCv:        // OpenCv
                    gCV_Video.SendImage();
                    break;
            }
        }
        /// <summary>
        /// Shared handler for both backends' notify events. The cast it performs is chosen by the
        /// current setting, not by the sender, so it expects events only from the backend the
        /// setting selects. An argument of the other backend's type fails the cast with
        /// InvalidCastException.
        /// </summary>
        private void OnNotifyVideoPlayer(object sender, EventArgs e)
        {
            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    {
                        // An explicit cast, not "as", so a mismatched argument type throws instead
                        // of yielding null.
                        MF_VideoPlayer.EventArgsEx mea = (MF_VideoPlayer.EventArgsEx)e;

                        // Mouvie型に変換
                        MouvieEventArgsEx Ne = new MouvieEventArgsEx()
                        {
                            CrtTime100ns = mea.CrtTime100ns,
                            Bitmap32 = mea.Bitmap32,
                            Error = mea.Error,
                            ProgressMax = mea.ProgressMax,
                            ProgressCrt = mea.ProgressCrt,
                            EndInvoke = mea.EndInvoke
                        };
                        // Copies six fields one for one: CrtTime100ns, Bitmap32, Error,
                        // ProgressMax, ProgressCrt and EndInvoke. The null-conditional call skips
                        // the raise when nobody has subscribed.
                        NotifyVideoPlayer?.Invoke(sender, Ne);  // イベント呼び出し	                        
                    }
                    break;

                case VideoEncorder.enOpenCv:        // OpenCv
                    {
                        // Same conversion for the OpenCV argument type, which carries the same six
                        // fields, so subscribers get an identical MouvieEventArgsEx shape from
                        // either backend.
                        CV_VideoPlayer.EventArgsEx cea = (CV_VideoPlayer.EventArgsEx)e;

                        // Mouvie型に変換
                        MouvieEventArgsEx Ne = new MouvieEventArgsEx()
                        {
                            CrtTime100ns = cea.CrtTime100ns,
                            Bitmap32 = cea.Bitmap32,
                            Error = cea.Error,
                            ProgressMax = cea.ProgressMax,
                            ProgressCrt = cea.ProgressCrt,
                            EndInvoke = cea.EndInvoke
                        };
                        NotifyVideoPlayer?.Invoke(sender, Ne);  // イベント呼び出し	
                    }
                    break;
            }
        }
        /// <summary>
        /// Mirrors OnNotifyVideoPlayer field for field but raises ErrorVideoPlayer, so error
        /// subscribers receive the same argument type and the same backend sender, under the same
        /// casting expectation.
        /// </summary>
        private void OnErrorVideoPlayer(object sender, EventArgs e)
        {
            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    {
                        MF_VideoPlayer.EventArgsEx mea = (MF_VideoPlayer.EventArgsEx)e;

                        // Mouvie型に変換
                        MouvieEventArgsEx Ne = new MouvieEventArgsEx()
                        {
                            CrtTime100ns = mea.CrtTime100ns,
                            Bitmap32 = mea.Bitmap32,
                            Error = mea.Error,
                            ProgressMax = mea.ProgressMax,
                            ProgressCrt = mea.ProgressCrt,
                            EndInvoke = mea.EndInvoke
                        };
                        // Raised only if someone has subscribed; otherwise the error goes no
                        // further than this point.
                        ErrorVideoPlayer?.Invoke(sender, Ne);  // イベント呼び出し	
                    }
                    break;

                case VideoEncorder.enOpenCv:        // OpenCv
                    {
                        CV_VideoPlayer.EventArgsEx cea = (CV_VideoPlayer.EventArgsEx)e;

                        // Mouvie型に変換
                        MouvieEventArgsEx Ne = new MouvieEventArgsEx()
                        {
                            CrtTime100ns = cea.CrtTime100ns,
                            Bitmap32 = cea.Bitmap32,
                            Error = cea.Error,
                            ProgressMax = cea.ProgressMax,
                            ProgressCrt = cea.ProgressCrt,
                            EndInvoke = cea.EndInvoke
                        };
                        ErrorVideoPlayer?.Invoke(sender, Ne);  // イベント呼び出し	
                    }
                    break;
            }
        }

        // ビデオファイル書き込み
        public bool FileWrite(string FileName, EventHandler MessageEvent)
        {
            // MessageEvent is handed straight to the backend, and only the OpenCV backend performs
            // a write.
            if (gMF_Video == null || gCV_Video == null)
                return false;

            // ビデオエンコーダー判定
            switch (AppInfo.AppSetting.VideoEncorder)
            {
                // With Media Foundation selected, the call returns false without writing anything,
                // so callers must select OpenCV before writing.
                case VideoEncorder.enMediaFoundation:   // Media Foundation
                    return false;

                case VideoEncorder.enOpenCv:        // OpenCv
                    return gCV_Video.FileWrite(FileName, MessageEvent);
            }
            return false;
        }


    }

    /// <summary>
    /// Static lookup table between MF_Codec values and Media Foundation media-type GUIDs, shared by
    /// every caller in the process.
    /// </summary>
    public static class MF_CodecItems
    {
        /// <summary>
        /// Stays null until the first lookup or an explicit Create call; both GetMediaType
        /// overloads test for null and build the table on demand.
        /// </summary>
        public static List<MF_CodecItem> CodecItems = null;

        /// <summary>
        /// Enum-to-GUID lookup. Example: MF_Codec.enMJPG finds the entry added with
        /// MFMediaType.MJPG, so GuidType becomes MFMediaType.MJPG and S_OK is returned.
        /// </summary>
        public static HResult GetMediaType(MF_Codec Type, out Guid GuidType)
        {
            if (CodecItems == null)
                Create();

            // List.Find scans from the start and returns the first match, so lookup cost grows
            // with the table and entry order decides ties.
            MF_CodecItem item = CodecItems.Find(delegate (MF_CodecItem x) { return x.Type == Type; });
            if (item == null)
            {
                // A value not in the table, such as MF_Codec.enDefault, which Create never adds,
                // yields MFMediaType.Default and E_FAIL. C# requires the out parameter to be
                // assigned on this path as well.
                GuidType = MFMediaType.Default;
                return HResult.E_FAIL;
            }
            GuidType = item.Guid;
            return HResult.S_OK;
        }

        /// <summary>
        /// GUID-to-enum lookup, the reverse of the overload above: MFMediaType.NV12 gives
        /// MF_Codec.enNV12 and S_OK.
        /// </summary>
        public static HResult GetMediaType(Guid GuidType, out MF_Codec Type)
        {
            if (CodecItems == null)
                Create();

            // Matching is on the Guid field; if two entries shared a GUID, the earlier one in
            // Create's order would win.
            MF_CodecItem item = CodecItems.Find(delegate (MF_CodecItem x) { return x.Guid == GuidType; });
            if (item == null)
            {
                // An unknown GUID gives MF_Codec.enDefault with E_FAIL, so callers should check
                // the HResult before trusting Type.
                Type = MF_Codec.enDefault;
                return HResult.E_FAIL;
            }
            Type = item.Type;
            return HResult.S_OK;
        }
        /// <summary>
        /// Replaces CodecItems with a freshly built list on each call, so a later call discards
        /// anything added to the list since the previous one.
        /// </summary>
        public static void Create()
        {
            // Entries are appended in a fixed order, grouped as "Codec", "RGB", "YUV" and "other".
            // That order matters to the first-match lookups and to any code that lists the table.
            CodecItems = new List<MF_CodecItem>();
            MF_CodecItem Item = new MF_CodecItem(MF_Codec.enDV25, "Codec", "DV25", "DV25", MFMediaType.DV25);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDV50, "Codec", "DV50", "DV50", MFMediaType.DV50);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDVC, "Codec", "DVC", "DVC", MFMediaType.DVC);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDVH1, "Codec", "DVH1", "DVH1", MFMediaType.DVH1);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDVHD, "Codec", "DVHD", "DVHD", MFMediaType.DVHD);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDVSD, "Codec", "DVSD", "DVSD", MFMediaType.DVSD);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDVSL, "Codec", "DVSL", "DVSL", MFMediaType.DVSL);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMP4S, "Codec", "MP4S", "MP4S", MFMediaType.MP4S);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMP4V, "Codec", "MP4V", "MP4V", MFMediaType.MP4V);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMJPG, "Codec", "MJPG", "MJPG", MFMediaType.MJPG);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enM4S2, "Codec", "M4S2", "M4S2", MFMediaType.M4S2);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMP43, "Codec", "MP43", "MP43", MFMediaType.MP43);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMPG1, "Codec", "MPG1", "MPG1", MFMediaType.MPG1);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMSS1, "Codec", "MSS1", "MSS1", MFMediaType.MSS1);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMSS2, "Codec", "MSS2", "MSS2", MFMediaType.MSS2);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enWMV1, "Codec", "WMV1", "WMV1", MFMediaType.WMV1);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enWMV2, "Codec", "WMV2", "WMV2", MFMediaType.WMV2);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enWMV3, "Codec", "WMV3", "WMV3", MFMediaType.WMV3);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enWVC1, "Codec", "WVC1", "WVC1", MFMediaType.WVC1);
            CodecItems.Add(Item);
            // For the RGB and YUV rows the Fourcc string can differ from Name, so code that needs
            // the four-character code must read Fourcc rather than reuse Name.
            Item = new MF_CodecItem(MF_Codec.enRGB24, "RGB", "RGB24", "ULRG", MFMediaType.RGB24);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enRGB32, "RGB", "RGB32", "ULRA", MFMediaType.RGB32);
            CodecItems.Add(Item);
            // This row, like every "other" row, leaves Fourcc empty, so code reading Fourcc must
            // handle an empty string.
            Item = new MF_CodecItem(MF_Codec.enARGB32, "RGB", "ARGB32", "", MFMediaType.ARGB32);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enI420, "YUV", "I420", "I420", MFMediaType.I420);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enIYUV, "YUV", "IYUV", "IYUV", MFMediaType.IYUV);
            CodecItems.Add(Item);
            // YUY2, UYVY and YVYU share the same Fourcc string, so Fourcc cannot serve as a unique
            // key back to a single entry.
            Item = new MF_CodecItem(MF_Codec.enYUY2, "YUV", "YUY2", "ULY2", MFMediaType.YUY2);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enUYVY, "YUV", "UYVY", "ULY2", MFMediaType.UYVY);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enYVYU, "YUV", "YVYU", "ULY2", MFMediaType.YVYU);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enAAC, "other", "AAC", "", MFMediaType.AAC);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enADTS, "other", "ADTS", "", MFMediaType.ADTS);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enALAC, "other", "ALAC", "", MFMediaType.ALAC);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDRM, "other", "DRM", "", MFMediaType.DRM);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enDTS, "other", "DTS", "", MFMediaType.DTS);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enFLAC, "other", "FLAC", "", MFMediaType.FLAC);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enH264, "other", "H264", "", MFMediaType.H264);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enH265, "other", "H265", "", MFMediaType.H265);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enHEVC, "other", "HEVC", "", MFMediaType.HEVC);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enHEVC_ES, "other", "HEVC_ES", "", MFMediaType.HEVC_ES);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMPEG, "other", "MPEG", "", MFMediaType.MPEG);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMPEG2, "other", "MPEG2", "", MFMediaType.MPEG2);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMP3, "other", "MP3", "", MFMediaType.MP3);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enMSP1, "other", "MSP1", "", MFMediaType.MSP1);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enNV11, "other", "NV11", "", MFMediaType.NV11);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enNV12, "other", "NV12", "", MFMediaType.NV12);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enO420, "other", "O420", "", MFMediaType.O420);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enP010, "other", "P010", "", MFMediaType.P010);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enP016, "other", "P016", "", MFMediaType.P016);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enP210, "other", "P210", "", MFMediaType.P210);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enP216, "other", "P216", "", MFMediaType.P216);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enVP80, "other", "VP80", "", MFMediaType.VP80);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enVP90, "other", "VP90", "", MFMediaType.VP90);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.env410, "other", "v410", "", MFMediaType.v410);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.env216, "other", "v216", "", MFMediaType.v216);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.env210, "other", "v210", "", MFMediaType.v210);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY41T, "other", "Y41T", "", MFMediaType.Y41T);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY41P, "other", "Y41P", "", MFMediaType.Y41P);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY42T, "other", "Y42T", "", MFMediaType.Y42T);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY210, "other", "Y210", "", MFMediaType.Y210);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY216, "other", "Y216", "", MFMediaType.Y216);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY410, "other", "Y410", "", MFMediaType.Y410);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enY416, "other", "Y416", "", MFMediaType.Y416);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enYV12, "other", "YV12", "", MFMediaType.YV12);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enYVU9, "other", "YVU9", "", MFMediaType.YVU9);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enAYUV, "other", "AYUV", "", MFMediaType.AYUV);
            CodecItems.Add(Item);
            Item = new MF_CodecItem(MF_Codec.enAI44, "other", "AI44", "", MFMediaType.AI44);
            CodecItems.Add(Item);
        }
    }

    /// <summary>
    /// One row of the codec table: the enum value, a display group, a name, a four-character code
    /// string and the Media Foundation GUID.
    /// </summary>
    public class MF_CodecItem
    {
        public Guid Guid;
        /// <summary>
        /// These initializers are overwritten by the only constructor, which sets every field from
        /// its arguments.
        /// </summary>
        public MF_Codec Type = MF_Codec.enDefault;
        public string Group = "";
        public string Name = "";
        public string Fourcc = "";

        /// <summary>
        /// Stores the arguments as given with no checks, so an empty Fourcc or a repeated GUID
        /// passes through unchanged.
        /// </summary>
        public MF_CodecItem(MF_Codec _Type, string _Group, string _Name, string _Fourcc, Guid _Guid)
        {
            Type = _Type;
            Group = _Group;
            Name = _Name;
            Fourcc = _Fourcc;
            Guid = _Guid;
        }
    }

} // ～^～ End of File ～^～
