/*
 * Presents one camera interface over two backends and keeps the open backend in Type and the
 * outcome of the last command in State. OpenWeb or OpenIp picks the backend from
 * AppInfo.AppSetting and sets Type. Play, Pause, Stop, Close and Record switch on Type, so one of
 * the Open methods must succeed first, or those calls fall through to failure. Both backends raise
 * their frame and error events into the same two handlers. These handlers copy the
 * backend-specific event data into MouvieEventArgsEx and re-raise it, again choosing the cast by
 * Type.
 */
using MediaFoundation.Misc;
using System;
using System.Drawing;
using System.IO.Ports;
using System.IO;

namespace BradeRo
{
    /// <summary>
    /// Wraps a MediaFoundation camera backend and an OpenCV camera backend. Type records which one
    /// is open, and the operations route by Type, while the convert and source getters route by Type
    /// and fall back to the app settings when no camera is open.
    /// </summary>
    public class CameraPlayer
    {
        //再生の準備完了
        //Play state
        public enum PlayState
        {
            /// <summary>
            /// enNon is set by Close and enError by any failed open or command. enReady, enStarted,
            /// enPaused and enStopped follow successful Open, Play, Pause and Stop calls.
            /// </summary>
            enNon,
            enReady,
            enStarted,
            enPaused,
            enStopped,
            enError
        }

        public enum PlayType
        {
            /// <summary>
            /// The suffix names the backend: _MF for MF_CameraPlayer and _CV for CV_CameraPlayer.
            /// enNon means no camera is open, and it also makes the convert and bitmap members fall
            /// back to the app settings.
            /// </summary>
            enNon,
            enWeb_MF,
            enWeb_CV,
            enIp_MF,
            enIp_CV
        }


        //再生状態
        //Play type
        public PlayType Type;
        /// <summary>
        /// Public and written by every command, so callers can read the last outcome without
        /// keeping the bool results.
        /// </summary>
        public PlayState State;


        //各動画プレーヤー
        private readonly MF_CameraPlayer gMF_Camera;
        /// <summary>
        /// Both backends are created once in the constructor and never replaced. Only the one that
        /// Type names is driven at any time.
        /// </summary>
        private readonly CV_CameraPlayer gCV_Camera;

        //Disposeフラグ
        private bool gDisposed = false;



        //再生終了
        public event EventHandler NotifyCameraPlayer;

        //エラー終了
        public event EventHandler ErrorCameraPlayer;



        //**********************************************************
        //CameraPlayer Constructor
        //**********************************************************
        public CameraPlayer()
        {
            // Both backends feed the same two handlers, which forward events to subscribers of
            // this class. The handlers choose the event-args cast by Type, not by sender.
            gMF_Camera = new MF_CameraPlayer();
            gMF_Camera.NotifyCameraPlayer += OnNotifyCameraPlayer;
            gMF_Camera.ErrorCameraPlayer += OnErrorCameraPlayer;

            gCV_Camera = new CV_CameraPlayer();
            gCV_Camera.NotifyCameraPlayer += OnNotifyCameraPlayer;
            gCV_Camera.ErrorCameraPlayer += OnErrorCameraPlayer;
        }


        //***********************************************
        //IDisposable
        //***********************************************
        protected virtual void Dispose(bool Disposing)
        {
            // gDisposed makes repeated Dispose calls do nothing. The backends are disposed only on
            // the explicit Dispose path, not from the finalizer.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    gMF_Camera?.Dispose();
                    gCV_Camera?.Dispose();
                }

                gDisposed = true;
            }
        }

        //デストラクタの完全性を高めるためにDispose(Disposing As Boolean)があるはず
        ~CameraPlayer()
        {
            // On the finalizer path Disposing is false, so the backends are not touched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has no work left, so it is suppressed.
            System.GC.SuppressFinalize(this);
        }




        //***********************************************
        //各クラスプロパティを返却
        //***********************************************
        //原画像クラス
        public System.Drawing.Bitmap SrcBitmap
        {
            get
            {
                // The backends are readonly and assigned in the constructor, so this guard only
                // returns null if a constructor call failed.
                if (gMF_Camera == null || gCV_Camera == null)
                {
                    return null;
                }


                // The open camera's backend is used; with no camera open, the MediaFoundation
                // backend wins if either the web camera setting or the IP camera setting selects it.
                if (Type == PlayType.enWeb_MF || Type == PlayType.enIp_MF || (Type == PlayType.enNon && (AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enMediaFoundation || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enMediaFoundation)))
                {
                    return gMF_Camera.SrcBitmap;
                }
                else if (Type == PlayType.enWeb_CV || Type == PlayType.enIp_CV || AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enOpenCv || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enOpenCv)
                {
                    // Reached for the CV camera types or, with no camera open, when neither
                    // setting names MediaFoundation but one names OpenCv. For example,
                    // WebCamEncorder = OpenCv with IpCamEncorder = OpenCv picks this branch.
                    return gCV_Camera.SrcBitmap;
                }


                // With no camera open and neither setting naming MediaFoundation or OpenCv, there
                // is no source bitmap.
                return null;
            }
        }




        //**********************************************************
        //GetConvertType
        //変換タイプを使用する項目を取得
        //Get convert type
        //**********************************************************
        public System.Collections.Generic.List<VideoConvertType> GetConvertType()
        {
            if (gMF_Camera == null || gCV_Camera == null)
            {
                return null;
            }


            if (Type == PlayType.enWeb_MF || Type == PlayType.enIp_MF || (Type == PlayType.enNon && (AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enMediaFoundation || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enMediaFoundation)))
            {
                // Uses the same routing rule as SrcBitmap, so the list returned belongs to the
                // backend whose SrcBitmap callers see.
                return gMF_Camera.GetConvertType();
            }
            else if (Type == PlayType.enWeb_CV || Type == PlayType.enIp_CV || AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enOpenCv || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enOpenCv)
            {
                return gCV_Camera.GetConvertType();
            }


            return null;
        }

        //**********************************************************
        //SetConvertType
        //画像変換（グレーまたはカラーに変換可能）
        //Convert image in gray or color
        //**********************************************************
        public void SetConvertType(System.Collections.Generic.List<VideoConvertType> ConvertType)
        {
            if (gMF_Camera == null || gCV_Camera == null)
            {
                return;
            }


            if (Type == PlayType.enWeb_MF || Type == PlayType.enIp_MF || (Type == PlayType.enNon && (AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enMediaFoundation || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enMediaFoundation)))
            {
                // The list goes only to the backend chosen by the routing rule. The other backend
                // keeps its previous convert settings.
                gMF_Camera.SetConvertType(ConvertType);
            }
            else if (Type == PlayType.enWeb_CV || Type == PlayType.enIp_CV || AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enOpenCv || AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enOpenCv)
            {
                gCV_Camera.SetConvertType(ConvertType);
            }
        }




        //----------------------------------------------------

        //**********************************************************
        //WebCam接続
        //Webcam
        //**********************************************************
        //指定のキャプチャデバイス接続
        #region "ウェブカメラ開始"
        public bool OpenWeb(int WebCamIndex, MF_Codec DeviceOutputCodec, out Bitmap Bitmap32)
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null || WebCamIndex < 0)
            {
                // A negative device index is rejected before any backend is touched, and the
                // camera is left marked as not open.
                Type = PlayType.enNon;
                State = PlayState.enError;
                Bitmap32 = null;
                return false;
            }


            //タイプと動画プレーヤー
            if (AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enMediaFoundation)
            {
                //デバイス系形式
                if (gMF_Camera.Open(WebCamIndex, DeviceOutputCodec, out Bitmap32))
                {
                    // MediaFoundation takes the codec the device should output, while the OpenCv
                    // path below opens the device by index alone.
                    Type = PlayType.enWeb_MF;
                    State = PlayState.enReady;
                    return true;
                }
            }
            else if (AppInfo.AppSetting.WebCamEncorder == VideoEncorder.enOpenCv)
            {
                //デバイス系形式
                if (gCV_Camera.Open(WebCamIndex, out Bitmap32))
                {
                    // Type records the backend, so Play, Pause, Stop, Record and Close later reach
                    // the OpenCv player.
                    Type = PlayType.enWeb_CV;
                    State = PlayState.enReady;
                    return true;
                }
            }


            // Reached when the chosen backend fails to open, or when WebCamEncorder names neither
            // backend. Bitmap32 is reset here even if the backend's Open had set it.
            Type = PlayType.enNon;
            State = PlayState.enError;
            Bitmap32 = null;
            return false;
        }
        #endregion

        //指定IpURLカメラに接続
        #region "IPカメラ開始"
        public bool OpenIp(string IpUrl, out Bitmap Bitmap32)
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null || IpUrl == null || IpUrl == "")
            {
                // A null or empty URL is rejected without touching either backend.
                Type = PlayType.enNon;
                State = PlayState.enError;
                Bitmap32 = null;
                return false;
            }


            //タイプと動画プレーヤー
            if (AppInfo.AppSetting.IpCamEncorder != VideoEncorder.enMediaFoundation && AppInfo.AppSetting.IpCamEncorder == VideoEncorder.enOpenCv)
            {
                // Only the OpenCv backend opens IP cameras here. With IpCamEncorder set to
                // MediaFoundation the method ends in the failure branch below.
                if (gCV_Camera.Open(IpUrl, out Bitmap32))
                {
                    Type = PlayType.enIp_CV;
                    State = PlayState.enReady;
                    return true;
                }
            }


            // Any failure leaves Type as enNon, so later commands fall through to enError.
            Type = PlayType.enNon;
            State = PlayState.enError;
            Bitmap32 = null;
            return false;
        }
        #endregion




        //----------------------------------------------------

        //**********************************************************
        //処理退避app
        //Stream object
        //**********************************************************
        //終了処理
        #region "終了処理"
        public void Close()
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null)
            {
                // With a backend missing, Close only marks the error and does not touch Type.
                State = PlayState.enError;
                return;
            }


            //処理しながら終了
            State = PlayState.enNon;
            // State is already enNon, but Type keeps its value, so a later Play goes to the same
            // backend again. With Type enNon no backend is closed.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    gMF_Camera.Close();
                    break;
                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    gCV_Camera.Close();
                    break;
            }

        }
        #endregion


        //再生開始
        #region "再生開始"
        public bool Play()
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null)
            {
                State = PlayState.enError;
                return false;
            }


            // A Type of enNon matches no case and falls through to the error state below.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    if (gMF_Camera.Play())
                    {
                        State = PlayState.enStarted;
                        return true;
                    }
                    break;

                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    if (gCV_Camera.Play())
                    {
                        State = PlayState.enStarted;
                        return true;
                    }
                    break;
            }


            // Reached when the backend's Play returned false or no camera is open.
            State = PlayState.enError;
            return false;
        }
        #endregion


        //一時停止
        #region "一時停止"
        public bool Pause()
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null)
            {
                State = PlayState.enError;
                return false;
            }


            // Pause follows the same routing as Play. Only a true result from the backend moves
            // State to enPaused.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    if (gMF_Camera.Pause())
                    {
                        State = PlayState.enPaused;
                        return true;
                    }
                    break;

                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    if (gCV_Camera.Pause())
                    {
                        State = PlayState.enPaused;
                        return true;
                    }
                    break;
            }


            // Reached when the backend refused to pause or Type is enNon. Either way State becomes
            // enError.
            State = PlayState.enError;
            return false;
        }
        #endregion



        //再生終了
        #region "再生終了"
        public bool Stop()
        {
            //アサート
            if (gMF_Camera == null || gCV_Camera == null)
            {
                State = PlayState.enError;
                return false;
            }


            // Stop uses the same routing. The backend stays open, and only Close releases it.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    if (gMF_Camera.Stop())
                    {
                        State = PlayState.enStopped;
                        return true;
                    }
                    break;

                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    if (gCV_Camera.Stop())
                    {
                        State = PlayState.enStopped;
                        return true;
                    }
                    break;
            }


            // Reached when the backend refused to stop or Type is enNon. Either way State becomes
            // enError.
            State = PlayState.enError;
            return false;
        }

        #endregion



        //録画
        #region "録画"
        public bool Record(string FileName)
        {
            // Record does not change State on any path, unlike the other commands.
            if (gMF_Camera == null || gCV_Camera == null)
            {
                return false;
            }
            if (FileName == null || FileName == "")
            {
                return false;
            }


            //拡張子からMF_CodecとFourCCを取得
            if (!UtilityVideo.GetFourCC(FileName, out MF_Codec WriterOutputCodec, out byte[] FourCC))
            {
                // The output format comes from the file name's extension. An extension GetFourCC
                // cannot map stops recording before any backend is called.
                return false;
            }


            //動画プレーヤー
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    // MediaFoundation records with the MF_Codec from GetFourCC, and OpenCv with
                    // the FourCC bytes. True means the request was handed on; the backend's own
                    // result is not checked.
                    gMF_Camera.Record(FileName, WriterOutputCodec);
                    return true;
                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    gCV_Camera.Record(FileName, FourCC);
                    return true;
            }

            // With no camera open there is no backend to record, so the call fails.
            return false;
        }
        #endregion


        //表示イベント受信
        private void OnNotifyCameraPlayer(object sender, EventArgs e)
        {
            // The cast below depends on Type matching the backend that raised the event. With Type
            // enNon nothing is forwarded.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    MF_VideoPlayer.EventArgsEx InfoMF = (MF_VideoPlayer.EventArgsEx)e;

                    // Only time, frame, error text and the end flag are copied, so ProgressMax and
                    // ProgressCrt stay 0 in camera events.
                    MouvieEventArgsEx ExpTempMF = new MouvieEventArgsEx
                    {
                        CrtTime100ns = InfoMF.CrtTime100ns,
                        Bitmap32 = InfoMF.Bitmap32,
                        Error = InfoMF.Error,
                        EndInvoke = InfoMF.EndInvoke
                    };

                    // The original sender, the backend, is passed on rather than this wrapper.
                    NotifyCameraPlayer?.Invoke(sender, ExpTempMF);

                    break;


                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    CV_VideoPlayer.EventArgsEx InfoCV = (CV_VideoPlayer.EventArgsEx)e;

                    MouvieEventArgsEx ExpTempCV = new MouvieEventArgsEx
                    {
                        CrtTime100ns = InfoCV.CrtTime100ns,
                        Bitmap32 = InfoCV.Bitmap32,
                        Error = InfoCV.Error,
                        EndInvoke = InfoCV.EndInvoke
                    };

                    NotifyCameraPlayer?.Invoke(sender, ExpTempCV);

                    break;
            }
        }

        //エラー通知イベント受信
        private void OnErrorCameraPlayer(object sender, EventArgs e)
        {
            // Error events are routed by Type in the same way, so an error raised while Type is
            // enNon reaches no subscriber.
            switch (Type)
            {
                case PlayType.enWeb_MF:
                case PlayType.enIp_MF:
                    MF_VideoPlayer.EventArgsEx InfoMF = (MF_VideoPlayer.EventArgsEx)e;

                    MouvieEventArgsEx ExpTempMF = new MouvieEventArgsEx
                    {
                        CrtTime100ns = InfoMF.CrtTime100ns,
                        Bitmap32 = InfoMF.Bitmap32,
                        Error = InfoMF.Error,
                        EndInvoke = InfoMF.EndInvoke
                    };

                    // Subscribers to ErrorCameraPlayer get the same MouvieEventArgsEx shape as
                    // frame events and can read Error from it.
                    ErrorCameraPlayer?.Invoke(sender, ExpTempMF);

                    break;


                case PlayType.enWeb_CV:
                case PlayType.enIp_CV:
                    CV_VideoPlayer.EventArgsEx InfoCV = (CV_VideoPlayer.EventArgsEx)e;

                    MouvieEventArgsEx ExpTempCV = new MouvieEventArgsEx
                    {
                        CrtTime100ns = InfoCV.CrtTime100ns,
                        Bitmap32 = InfoCV.Bitmap32,
                        Error = InfoCV.Error,
                        EndInvoke = InfoCV.EndInvoke
                    };

                    ErrorCameraPlayer?.Invoke(sender, ExpTempCV);

                    break;
            }
        }
    }
}
