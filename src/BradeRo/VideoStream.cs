/*
 * Represents a video file as a plot layer. SetDataRef checks the path, clears old state, creates a
 * VideoPlayer, opens the file and returns the frame size as corner coordinates. SetTime100ns asks
 * the player for the frame at a time, and SetImage32 stores the delivered frame and its time. Draw
 * renders that frame through BitmapStream.DrawBitmap and stamps the stored time in the top-left
 * corner. Convert types, events, frame rates and file export are passed through to the player, and
 * every pass-through is inert while no player exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using MediaFoundation.Misc;

namespace BradeRo
{
    /// <summary>
    /// The player is NonSerialized, so a serialized copy keeps the frame, time, quality flag and
    /// convert list without the open file.
    /// </summary>
    [Serializable]
    public class VideoStream : IClone<VideoStream>
    {
        //****************************************************************************
        //フィールド変数定義
        //****************************************************************************
        [NonSerialized]
        private VideoPlayer gPlayer;

        /// <summary>
        /// The frame last passed to SetImage32 or rebuilt by SetConvertType. Draw needs both this
        /// and a player.
        /// </summary>
        private System.Drawing.Bitmap gDrawBitmap32;

        //現在時間[100ns]
        private long gCrtTime100ns;

        //高品質設定
        public bool HighQuality = true;

        //変換タイプ
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();



        //****************************************************************************
        //Constructor
        //****************************************************************************
        #region "Constructor"

        //**********************************************************
        //VideoStream constructor
        //**********************************************************
        public VideoStream()
        {
        }

        //**********************************************************
        //VideoStream Clone
        //**********************************************************
        public VideoStream Clone()
        {
            VideoStream Ret;

            Ret = Utility_Object.DeepClone(this);
            if (Ret != null)
            {
                // The copy never shares or reopens the file player, so it cannot control playback
                // or dispose the original's player.
                Ret.gPlayer = null;
            }

            return Ret;
        }

        //**********************************************************
        //VideoStream Clear
        //**********************************************************
        public void Clear()
        {
            // Disposes the player and frame before dropping them. HighQuality ends up false even
            // though a new instance starts with true.
            gPlayer?.Dispose();
            gDrawBitmap32?.Dispose();
            gConvertType.Clear();


            gPlayer = null;
            gDrawBitmap32 = null;
            gCrtTime100ns = 0;
            HighQuality = false;
        }
        #endregion



        //****************************************************************************
        // プロパティ
        //****************************************************************************
        #region "プロパティ"

        //現在値
        public System.Drawing.Bitmap CrtBitmap32
        {
            get
            {
                return gDrawBitmap32;
            }
        }

        //Byteサイズ
        public int ByteSize
        {
            get
            {
                int Ret = 0;

                if (gDrawBitmap32 != null)
                {
                    Ret = gDrawBitmap32.Width * gDrawBitmap32.Height * 4;  //System.Drawing.Bitmap32
                }

                return Ret;
            }
        }

        //ファイル名
        public string FileName
        {
            get
            {
                if (gPlayer == null)
                {
                    // Without a player these getters return fixed values: an empty name,
                    // LastTime100ns of -1 and FrameRate of 0.
                    return "";
                }

                return gPlayer.FileName;
            }
        }

        //最終時間
        public long LastTime100ns
        {
            get
            {
                if (gPlayer == null)
                {
                    return -1;
                }

                return gPlayer.LastTime100ns;
            }
        }

        //フレームレート
        public double FrameRate
        {
            get
            {
                if (gPlayer == null)
                {
                    return 0;
                }

                return gPlayer.FrameRate;
            }
        }

        //フレームレート
        public double RecordFrameRate
        {
            set
            {
                if (gPlayer == null)
                {
                    // Frame-rate setters do nothing while no player exists, so the values must be
                    // set after SetDataRef.
                    return;
                }

                gPlayer.RecordFrameRate = value;
            }
        }

        //フレームレート
        public double PlayFrameRate
        {
            set
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.PlayFrameRate = value;
            }
        }
        #endregion



        //****************************************************************************
        // 関数
        //****************************************************************************
        #region "関数"

        //本クラス独自関数

        //**********************************************************
        //Playerイベント登録
        //Player event
        //**********************************************************
        public event EventHandler NotifyVideoPlayer
        {
            add
            {
                // Handlers added before SetDataRef are dropped, and those on a player that Clear
                // disposes are not carried over to the next player.
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.NotifyVideoPlayer += value;
            }

            remove
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.NotifyVideoPlayer -= value;
            }
        }

        //Playerイベント登録
        //Player event
        public event EventHandler ErrorVideoPlayer
        {
            add
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.ErrorVideoPlayer += value;
            }

            remove
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.ErrorVideoPlayer -= value;
            }
        }

        //**********************************************************
        //変換タイプを使用する項目を取得
        //Get convert type
        //**********************************************************
        public List<VideoConvertType> GetConvertType()
        {
            if (gPlayer == null)
            {
                return null;
            }

            // Asks the player, not the local gConvertType copy.
            return gPlayer.GetConvertType();
        }

        //**********************************************************
        //画像変換（グレースケールのみ対応）
        //Convert image in gray scale (support only gray scale)
        //**********************************************************
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            try
            {
                //アサート
                if (gPlayer == null)
                {
                    // Without a player there is no source frame, so the call is reported as
                    // VideoError.NullData.
                    UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00, null);
                    return;
                }

                if (ConvertType == null)
                {
                    UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub01, null);
                    return;
                }


                //変換タイプ設定
                gConvertType = new List<VideoConvertType>(ConvertType);
                // The list is stored locally and sent to the player, then the player's SrcBitmap
                // is re-converted into the drawn frame.
                gPlayer.SetConvertType(ConvertType);


                //変換処理
                gDrawBitmap32?.Dispose();


                //変換処理
                UtilityError.ThrowException(Utility_VideoConvert.Convert(gConvertType, gPlayer.SrcBitmap, out gDrawBitmap32), VideoError.Convert, ExceptSubCode.enSub02, null);

            }
            catch (Exception Exp)
            {
                if (Exp is UtilityException)
                {
                    throw;
                }

                UtilityError.ThrowException(false, VideoError.SetConvertType, ExceptSubCode.enSub03, Exp);
            }
        }


        //**********************************************************
        //データ取得設定(Play初期化された時に呼び出され、メソッドの戻り値がTrueならばPlayする)
        //Set stream
        //**********************************************************
        public bool SetDataRef(string FileName, DataType Type, MF_Codec ReaderOutputCodec, out double[] DummyX, out double[] DummyY)
        {
            //パスが存在しなければ
            if (FileName == null || FileName == "" || !File.Exists(FileName))
            {
                //返信無し
                DummyX = null;
                // The path is checked before Clear, so a missing file leaves the current video
                // loaded.
                DummyY = null;
                return false;
            }


            //シーケンスクリア
            Clear();


            //指定データ取得ならば
            if (Type != DataType.enDataVideo)
            {
                // From here on the old state is gone, so a wrong DataType leaves the stream empty
                // with no player.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //動画読み出しクラスのnew生成が普通だと思うが、クラスインスタンスのフィールド変数で保持している動画ストリーム用のビットマップに格納している
            //このため、勝手にインスタンス破棄が出来ない。メモリリークの原因になるかと思う。
            gPlayer = new VideoPlayer();


            //クラス所初期化
            if (!gPlayer.Open(FileName, ReaderOutputCodec))
            {
                // A failed Open returns false, but the new player stays in gPlayer. Later calls
                // then depend on that player's Error flag.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //ダミーXYを取得
            DummyX = new double[] { 0.0, 0.0, gPlayer.Width, gPlayer.Width };
            // The corners come from the player's frame size. For example, a 1920 × 1080 file gives
            // X {0, 0, 1920, 1920} and Y {0, 1080, 1080, 0}.
            DummyY = new double[] { 0.0, gPlayer.Height, gPlayer.Height, 0.0 };


            return true;
        }


        //**********************************************************
        //画像取得位置の時間を取得後処理
        //Set time to get image of move
        //**********************************************************
        public bool SetTime100ns(long CrtTime100ns, long OrgOffset100ns)
        {
            //プレーヤーがないなら終了
            if (gPlayer == null || gPlayer.Error)
            {
                // A player whose Error flag is set refuses seeks, just as when no player exists.
                return false;
            }


            //一度描画する
            if (gDrawBitmap32 == null)
            {
                // Before the first frame arrives, SendImage is requested once so something can be
                // drawn before the seek result.
                gPlayer.SendImage();
            }


            //基本はこちら
            gPlayer.SetTime(CrtTime100ns, OrgOffset100ns);


            // True means the seek was requested. The frame itself arrives later through
            // SetImage32.
            return true;
        }


        //**********************************************************
        //画像セット
        //Set image
        //**********************************************************
        public void SetImage32(System.Drawing.Bitmap Bitmap32, long CrtTime100ns)
        {
            //32bit形式でなければ戻る
            if (Bitmap32.PixelFormat != PixelFormat.Format32bppRgb && Bitmap32.PixelFormat != PixelFormat.Format32bppArgb)
            {
                // Only 32 bpp RGB or ARGB frames are kept. Others are ignored, and their time is
                // not stored either.
                return;
            }


            //表示配列格納
            gDrawBitmap32 = Bitmap32;

            //現在時間を格納
            gCrtTime100ns = CrtTime100ns;
        }


        //**********************************************************
        //現在時間を取得
        //Get current time
        //**********************************************************
        public bool GetTime100ns(out long CrtTime100ns)
        {
            //プレーヤーがなければなし
            if (gPlayer == null || gPlayer.Error)
            {
                CrtTime100ns = 0;
                return false;
            }


            //現在時間取得
            CrtTime100ns = gPlayer.CrtTime100ns;
            // Reads the player's own clock, which can differ from gCrtTime100ns, the time of the
            // frame last stored.
            return true;
        }

        //**********************************************************
        //現在値Z取得後処理
        //Get display value
        //**********************************************************
        public bool GetData<T>(double PlotDataX, double PlotDataY, out bool Enabled, out T DataZ)
        {
            //ピクセルデータ取得
            byte B = 0, G = 0, R = 0, A = 0;
            // Unlike BitmapStream and CameraStream, there is no check for a missing frame before
            // the pixel read. The method returns true even when Enabled is false.
            Enabled = UtilityVideo.GetBitmapPixel(PlotDataX, PlotDataY, gDrawBitmap32, out B, out G, out R, out A);


            //テンプレートはメソッド用で使用しているので、参照渡し
            Utility.ByteToInt32(B, G, R, A, out int Temp);
            // T must be int or object, otherwise the unboxing cast throws InvalidCastException.
            DataZ = (T)(object)Temp;
            return true;
        }



        //**********************************************************
        //WMVと同じ形に並べ替えたビットマップをファイルに出力する
        //Output mouvie image bitmap file 
        //**********************************************************
        public bool FileWrite(string FileName, EventHandler MessageEvent)
        {
            // アサートをしてリターンでif文の入れ子をキャンセルする
            try
            {
                //動画用クラスにファイル出力を命令
                if (gPlayer == null || gPlayer.Error)
                {
                    // No player, or a player with its Error flag set, is reported as
                    // VideoError.NullData before any file is written.
                    UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }


                // The result and any progress messages through MessageEvent come from the player's
                // own FileWrite.
                return gPlayer.FileWrite(FileName, MessageEvent);

            }
            catch (Exception Exp)
            {
                if (Exp is UtilityException)
                {
                    throw;
                }

                // Other failures are wrapped as VideoError.FileWrite. The return false after it is
                // reached only if ThrowException returns.
                UtilityError.ThrowException(false, VideoError.FileWrite, ExceptSubCode.enSub01, Exp);

                return false;
            }
        }




        //**********************************************************
        //Draw
        //**********************************************************
        public bool Draw(Graphics GraphicObj, AreaScale CanvasScale)
        {
            //アサート
            if (GraphicObj == null || CanvasScale == null)
            {
                return false;
            }


            if (gPlayer == null || gDrawBitmap32 == null)
            {
                // Without a player the stored frame is not drawn, even if one is still held.
                return false;
            }


            //Bitmap描画
            if (!BitmapStream.DrawBitmap(GraphicObj, CanvasScale, HighQuality, gDrawBitmap32))
            {
                return false;
            }


            //現在時間をウォーターマークで描画
            double SrvalTime_sec = gCrtTime100ns / (double)PlayerConst.PlayTimeUnit;

            // The frame time is turned into seconds by dividing by PlayerConst.PlayTimeUnit, then
            // formatted as seconds and milliseconds. Whole minutes are dropped, so 75.5 s shows as
            // "15.500".
            string Str;
            if (SrvalTime_sec < 0)
            {
                // TimeSpan custom formats do not print a sign, so a negative time is formatted as
                // its absolute value with "-" put in front. For example, -2.25 s shows as
                // "-02.250".
                Str = "-" + TimeSpan.FromSeconds(-SrvalTime_sec).ToString(@"ss\.fff");
            }
            else
            {
                Str = TimeSpan.FromSeconds(SrvalTime_sec).ToString(@"ss\.fff");
            }

            // The font is disposed when drawing ends. The white box sized by GetStringRect keeps
            // the black text readable over the frame.
            using (Font MyFont = new Font(CommonText.FontName, 9))
            {
                Utility.GetStringRect(GraphicObj, Str, MyFont, null, out Rectangle StringRect);
                GraphicObj.FillRectangle(new SolidBrush(Color.White), StringRect);
                // The stamp is drawn at canvas (0,0), the top-left corner of the Graphics,
                // whatever the image position or zoom.
                GraphicObj.DrawString(Str, MyFont, new SolidBrush(Color.Black), 0, 0);
            }
            return true;
        }
        #endregion
    }
}
