/*
 * Holds the latest camera frame for drawing and keeps a reference to a CameraPlayer it receives
 * from the caller. SetDataRef takes the player and a first bitmap, clears the old state and stores
 * a 32-bit clone of that bitmap. SetImage32 then replaces the frame as new ones arrive. Event
 * subscriptions and convert types are passed through to the player, and SetConvertType re-converts
 * the player's source bitmap into the drawn frame. Drawing and pixel reads reuse BitmapStream's
 * logic, applied to the current frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;


namespace BradeRo
{
    /// <summary>
    /// The player is NonSerialized, so a serialized copy holds only the current frame, HighQuality
    /// and the convert list.
    /// </summary>
    [Serializable]
    public class CameraStream : IClone<CameraStream>
    {
        //****************************************************************************
        //フィールド変数定義
        //****************************************************************************
        [NonSerialized]
        private CameraPlayer gPlayer;

        /// <summary>
        /// The frame that Draw, GetData and ByteSize use. SetImage32 replaces it, and
        /// SetConvertType rebuilds it from the player's source bitmap.
        /// </summary>
        private System.Drawing.Bitmap gDrawBitmap32;

        //高品質設定
        public bool HighQuality = false;

        //変換タイプ
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();



        //****************************************************************************
        //Constructor
        //****************************************************************************
        #region "Constructor"

        //**********************************************************
        //CameraStream constructor
        //**********************************************************
        public CameraStream()
        {
        }

        //**********************************************************
        //CameraStream Clone
        //**********************************************************
        public CameraStream Clone()
        {
            CameraStream Ret;

            // Clears gPlayer on the copy whatever DeepClone produced, so a clone can never drive
            // or dispose the live camera.
            Ret = Utility_Object.DeepClone(this);
            if (Ret != null)
            {
                Ret.gPlayer = null;
            }

            return Ret;
        }

        //**********************************************************
        //CameraStream Clear
        //**********************************************************
        public void Clear()
        {
            // The stream disposes the player it was given, so once a player is passed to
            // SetDataRef the stream owns it.
            gPlayer?.Dispose();
            gDrawBitmap32?.Dispose();
            gConvertType.Clear();


            gPlayer = null;
            gDrawBitmap32 = null;
            HighQuality = false;
        }
        #endregion



        //****************************************************************************
        // プロパティ
        //****************************************************************************
        #region "プロパティ"

        //プレイヤーを返却
        public CameraPlayer Player
        {
            get
            {
                // Null until SetDataRef succeeds in storing a player, and again after Clear.
                return gPlayer;
            }
        }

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
                    // For example, a 1280 × 720 frame gives 1280 × 720 × 4 = 3,686,400 bytes. The
                    // multiplication is unchecked int arithmetic.
                    Ret = gDrawBitmap32.Width * gDrawBitmap32.Height * 4;  //System.Drawing.Bitmap32
                }

                return Ret;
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
        public event EventHandler NotifyCameraPlayer
        {
            add
            {
                // Handlers added while no player is set are dropped silently, so subscriptions
                // must come after SetDataRef. A later SetDataRef disposes the old player, and
                // handlers attached to it do not move to the new one.
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.NotifyCameraPlayer += value;
            }

            remove
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.NotifyCameraPlayer -= value;
            }
        }

        //Playerイベント登録
        //Player event
        public event EventHandler ErrorCameraPlayer
        {
            add
            {
                // Same forwarding as NotifyCameraPlayer: no player means the handler is dropped.
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.ErrorCameraPlayer += value;
            }

            remove
            {
                if (gPlayer == null)
                {
                    return;
                }

                gPlayer.ErrorCameraPlayer -= value;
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

            // Reports the player's list, not the local gConvertType copy.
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
                    // With no player there is no source bitmap to convert, so the call is reported
                    // as VideoError.NullData with sub code enSub00.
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
                // The local copy and the player both get the new list, so GetConvertType (which
                // asks the player) matches what was applied here.
                gPlayer.SetConvertType(ConvertType);


                //変換処理
                gDrawBitmap32?.Dispose();


                //変換処理
                UtilityError.ThrowException(Utility_VideoConvert.Convert(gConvertType, gPlayer.SrcBitmap, out gDrawBitmap32), VideoError.Convert, ExceptSubCode.enSub02, null);

            }
            catch (Exception Exp)
            {
                // UtilityExceptions raised inside the try are rethrown as they are. Other
                // exceptions are wrapped below under VideoError.SetConvertType.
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
        public bool SetDataRef(CameraPlayer Player, System.Drawing.Bitmap Bmp, DataType Type, out double[] DummyX, out double[] DummyY)
        {
            //アサート
            if (Player == null)
            {
                // A null player is rejected before Clear, so the stream keeps its current player
                // and frame.
                DummyX = null;
                DummyY = null;
                return false;
            }

            //シーケンスクリア
            Clear();
            // The player is stored before the bitmap is checked, so it stays attached even when
            // SetBitmap returns false.
            gPlayer = Player;


            //Bitmap取得
            return SetBitmap(Bmp, Type, out DummyX, out DummyY);
        }

        //-------------------------------------------

        //新規Bitmapを生成せず、現在のBitmapを使うためrefを明記
        private bool SetBitmap(Bitmap Bitmap, DataType Type, out double[] DummyX, out double[] DummyY)
        {
            //なにもなければ返信False
            if (Bitmap == null)
            {
                // Without a first bitmap there is nothing to draw yet, but the player set by
                // SetDataRef remains.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //Bitmapを32bit色に変換
            Utility.ConvertToBitmap32(ref Bitmap);


            //指定データ取得ならば
            if (Type != DataType.enDataCamera)
            {
                // Only camera data is accepted here. Other DataType values leave no frame, and the
                // converted bitmap is not kept.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //データ格納として上書き（Viewでの描画用）
            gDrawBitmap32 = (Bitmap)Bitmap.Clone();


            //ダミーXYを取得
            DummyX = new double[] { 0.0, 0.0, gDrawBitmap32.Width, gDrawBitmap32.Width };
            // The corners span the frame in plot units. For example, 1280 × 720 gives X {0, 0,
            // 1280, 1280} and Y {0, 720, 720, 0}.
            DummyY = new double[] { 0.0, gDrawBitmap32.Height, gDrawBitmap32.Height, 0.0 };


            return true;
        }



        //**********************************************************
        //現在値Z取得後処理
        //Get display value
        //**********************************************************
        public bool GetData<T>(double PlotDataX, double PlotDataY, out bool Enabled, out T DataZ)
        {
            //アサート
            if (gDrawBitmap32 == null)
            {
                // With no frame yet, Enabled is false and DataZ is the default of T.
                DataZ = default;
                Enabled = false;
                return false;
            }


            //ピクセルデータ取得
            byte B = 0, G = 0, R = 0, A = 0;
            Enabled = UtilityVideo.GetBitmapPixel(PlotDataX, PlotDataY, gDrawBitmap32, out B, out G, out R, out A);


            //テンプレートはメソッド用で使用しているので、参照渡し
            Utility.ByteToInt32(B, G, R, A, out int Temp);
            // T must be int or object, or the unboxing cast throws InvalidCastException.
            DataZ = (T)(object)Temp;
            return true;
        }


        //**********************************************************
        //画像セット
        //Set image
        //**********************************************************
        public void SetImage32(System.Drawing.Bitmap Bitmap32)
        {
            //32bit形式でなければ戻る
            if (Bitmap32.PixelFormat != PixelFormat.Format32bppRgb && Bitmap32.PixelFormat != PixelFormat.Format32bppArgb)
            {
                // Frames that are not 32 bpp RGB or ARGB are ignored, so the previous frame stays
                // on screen.
                return;
            }


            //表示配列格納
            gDrawBitmap32 = Bitmap32;
        }




        //**********************************************************
        //Draw
        //**********************************************************
        public bool Draw(Graphics GraphicObj, AreaScale CanvasScale)
        {
            //アサート
            if (GraphicObj == null || CanvasScale == null)
            {
                // Draw fails if no Graphics object or canvas scale is given.
                return false;
            }

            if (gDrawBitmap32 == null)
            {
                return false;
            }


            //Bitmap描画
            if (!BitmapStream.DrawBitmap(GraphicObj, CanvasScale, HighQuality, gDrawBitmap32))
            {
                // Cropping, Y flip and scaling quality are handled by BitmapStream.DrawBitmap,
                // with this stream's HighQuality flag.
                return false;
            }

            return true;
        }
        #endregion
    }
}
