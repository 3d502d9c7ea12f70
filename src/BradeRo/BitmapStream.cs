/*
 * Keeps one still image and draws it into a plot canvas. A caller loads a Bitmap through
 * SetDataRef, which clears the old state, converts the image to 32-bit colour and stores it twice:
 * once as the untouched original and once as a clone that is drawn. SetConvertType rebuilds the
 * drawn copy from the original with the Utility_VideoConvert list. GetData reads one pixel of the
 * drawn copy at plot coordinates. Draw hands that copy to the static DrawBitmap, which
 * CameraStream and VideoStream also use. DrawBitmap crops the image to the visible clip, flips Y
 * into bitmap rows and scales it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BradeRo
{
    /// <summary>
    /// Serializable with gDrawBitmap32 marked NonSerialized, so a serialized copy carries the
    /// original bitmap, HighQuality and the convert list, but not the converted image.
    /// </summary>
    [Serializable]
    public class BitmapStream : IClone<BitmapStream>
    {
        //****************************************************************************
        //フィールド変数定義
        //****************************************************************************
        [NonSerialized]
        private System.Drawing.Bitmap gDrawBitmap32;
        /// <summary>
        /// Source for every conversion. SetConvertType reads it but never replaces it, so applying
        /// conversion lists one after another always starts from the loaded image and never from a
        /// result that was already converted.
        /// </summary>
        private System.Drawing.Bitmap gOrgBitmap32;

        //高品質設定
        public bool HighQuality = false;

        //変換タイプ
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();



        //****************************************************************************
        //perating System.Drawing.Bitmapconstructor
        //****************************************************************************
        #region "perating System.Drawing.Bitmapconstructor"

        //**********************************************************
        //Perating System.Drawing.Bitmap constructor
        //**********************************************************
        public BitmapStream()
        {
        }

        //**********************************************************
        //Perating System.Drawing.Bitmap Clone
        //**********************************************************
        public BitmapStream Clone()
        {
            // Utility_Object.DeepClone builds the whole copy. No field is patched afterwards,
            // unlike the Clone methods in CameraStream and VideoStream.
            return Utility_Object.DeepClone(this);
        }

        //**********************************************************
        //Perating System.Drawing.Bitmap Clear
        //**********************************************************
        public void Clear()
        {
            // Both bitmaps are disposed before the fields are set to null. The stream owns
            // gOrgBitmap32, which can be the very Bitmap object the caller passed to SetDataRef if
            // ConvertToBitmap32 left that reference in place.
            gDrawBitmap32?.Dispose();
            gOrgBitmap32?.Dispose();
            gConvertType.Clear();

            gDrawBitmap32 = null;
            gOrgBitmap32 = null;
            HighQuality = false;
        }
        #endregion



        //****************************************************************************
        //Properties
        //****************************************************************************
        #region "Properties"

        //現在値
        //Get Current Bitmap
        public System.Drawing.Bitmap CrtBitmap32
        {
            get
            {
                return gDrawBitmap32;
            }
        }

        //Byteサイズ
        //Get Byte size
        public int ByteSize
        {
            get
            {
                int Ret = 0;

                if (gDrawBitmap32 != null)
                {
                    // Assumes 4 bytes per pixel, which holds after the 32-bit conversion in
                    // SetBitmap. For example, 640 × 480 × 4 = 1,228,800. The multiplication is
                    // unchecked int arithmetic.
                    Ret = gDrawBitmap32.Width * gDrawBitmap32.Height * 4;  //System.Drawing.Bitmap32
                }

                return Ret;
            }
        }
        #endregion



        //****************************************************************************
        //Functions
        //****************************************************************************
        #region "Functions"

        //本クラス独自関数

        //**********************************************************
        //変換タイプを使用する項目を取得
        //Get convert type
        //**********************************************************
        public List<VideoConvertType> GetConvertType()
        {
            // Returns the stored list itself, not a copy. A caller that edits it changes what
            // GetConvertType reports, but the drawn image is not rebuilt until SetConvertType runs
            // again.
            return gConvertType;
        }

        //**********************************************************
        //画像変換（グレースケールのみ対応）
        //Convert image in gray scale (support only gray scale)
        //**********************************************************
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            // The incoming list is copied, so later changes the caller makes to it do not leak in.
            // The old drawn bitmap is disposed before Convert writes a new one from gOrgBitmap32
            // through the out parameter, and its Boolean result goes to ThrowException with the
            // VideoError.Convert code.
            try
            {
                //要素異常の場合
                if (ConvertType == null)
                {
                    // A null list is reported as VideoError.NullData, and gConvertType and the
                    // drawn image are left as they were.
                    UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00, null);
                    return;
                }


                //変換タイプ設定
                gConvertType = new List<VideoConvertType>(ConvertType);


                //変換処理
                gDrawBitmap32?.Dispose();


                //変換処理
                UtilityError.ThrowException(Utility_VideoConvert.Convert(gConvertType, gOrgBitmap32, out gDrawBitmap32), VideoError.Convert, ExceptSubCode.enSub01, null);
            }
            catch (Exception Exp)
            {
                if (Exp is UtilityException)
                {
                    // Exceptions already raised through UtilityError pass through unchanged, so
                    // their error code and sub code are kept.
                    throw;
                }

                // Any other failure, for example inside Convert, is reported as
                // VideoError.SetConvertType, with the original exception passed along.
                UtilityError.ThrowException(false, VideoError.SetConvertType, ExceptSubCode.enSub02, Exp);
            }
        }



        //**********************************************************
        //Bitmap設定
        //Set Bitmap
        //**********************************************************
        public bool SetDataRef(System.Drawing.Bitmap Bmp, DataType Type, out double[] DummyX, out double[] DummyY)
        {
            //シーケンスクリア
            Clear();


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
                // A null bitmap leaves the stream empty, because SetDataRef has already cleared
                // it.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //Bitmapを32bit色に変換
            Utility.ConvertToBitmap32(ref Bitmap);


            //指定データ取得ならば
            if (Type != DataType.enDataBitmap)
            {
                // The type is checked only after the 32-bit conversion, so a call with the wrong
                // DataType still converts the bitmap but stores nothing and returns false.
                DummyX = null;
                DummyY = null;
                return false;
            }


            //データ格納として上書き（Viewでの描画用）
            gOrgBitmap32 = Bitmap;
            // The original keeps the bitmap reference, while drawing and conversion work on a
            // clone. Disposing the drawn image in SetConvertType therefore never touches the
            // original.
            gDrawBitmap32 = (Bitmap)Bitmap.Clone();


            //ダミーXYを取得
            DummyX = new double[] { 0.0, 0.0, gDrawBitmap32.Width, gDrawBitmap32.Width };
            // The four corners (0,0), (0,H), (W,H), (W,0) describe the image extent in plot units.
            // For example, a 640 × 480 bitmap gives X {0, 0, 640, 640} and Y {0, 480, 480, 0}.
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
                // With no image loaded, Enabled is false and DataZ is the default value of T.
                DataZ = default;
                Enabled = false;
                return false;
            }


            //ピクセルデータ取得
            byte B = 0, G = 0, R = 0, A = 0;
            // Enabled carries GetBitmapPixel's answer for these coordinates. The method still
            // returns true below whatever Enabled is, so the return value only says that an image
            // exists.
            Enabled = UtilityVideo.GetBitmapPixel(PlotDataX, PlotDataY, gDrawBitmap32, out B, out G, out R, out A);


            //テンプレートはメソッド用で使用しているので、参照渡し
            Utility.ByteToInt32(B, G, R, A, out int Temp);
            // Unboxing needs T to be int or object. Any other type argument throws
            // InvalidCastException here.
            DataZ = (T)(object)Temp;
            return true;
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

            // Nothing is loaded yet, for example before SetDataRef or after Clear.
            if (gDrawBitmap32 == null)
            {
                return false;
            }


            //Bitmap描画
            if (!DrawBitmap(GraphicObj, CanvasScale, HighQuality, gDrawBitmap32))
            {
                return false;
            }

            // True means the image was drawn, or lay entirely outside the visible area.
            return true;
        }

        //Bitmap32画像部品
        //In : グラフィックス, AreaScale, 描画品質, 現在BitmapSource(Bitmap32)
        //Uut : 例外
        public static bool DrawBitmap(Graphics GraphicObj, AreaScale CanvasScale, bool HiQuality, Bitmap SrcData)
        {
            //アサート
            if (GraphicObj == null || CanvasScale == null || SrcData == null)
            {
                // DrawBitmap is static and shared, so it checks its own arguments instead of
                // relying on the caller's checks.
                return false;
            }


            //表示範囲矩形
            RectangleF DestRect = new RectangleF(GraphicObj.VisibleClipBounds.X, GraphicObj.VisibleClipBounds.Y, GraphicObj.VisibleClipBounds.Width, GraphicObj.VisibleClipBounds.Height);


            //元画像矩形
            float OrgX1 = CanvasScale.GetPlotToCanvasX(0.0);
            // Maps the image edges, plot X 0..Width and plot Y 0..Height, to canvas coordinates.
            // The source image is treated as spanning one plot unit per pixel.
            float OrgX2 = CanvasScale.GetPlotToCanvasX(SrcData.Width);
            float OrgY1 = CanvasScale.GetPlotToCanvasY(0.0F);
            float OrgY2 = CanvasScale.GetPlotToCanvasY(SrcData.Height);

            // Uses OrgY2 (plot Y = Height) as the rectangle's top and OrgY1 − OrgY2 as its height.
            // This relies on the canvas Y axis running opposite to plot Y, so that plot Y = Height
            // maps to the smaller canvas Y.
            RectangleF SrcRect = new RectangleF(OrgX1, OrgY2, OrgX2 - OrgX1, OrgY1 - OrgY2);


            //交差個所が存在するか？
            if (Utility.IsCrossRectangle(DestRect, SrcRect))
            {
                //交差個所
                DestRect = RectangleF.Intersect(DestRect, SrcRect);


                //交差個所から、画像元座標に変換
                OrgX1 = (float)CanvasScale.GetCanvasToPlotX(DestRect.X);                //左上X
                // Maps the visible part back to plot units, then turns plot Y into bitmap row
                // numbers, because bitmap rows count downward. For example, with Height 480 and
                // visible plot Y from 100 to 300, OrgY2 becomes 480 − 300 = 180 and OrgY1 becomes
                // 480 − 100 = 380, giving a source rectangle at row 180 that is 200 rows tall.
                OrgX2 = (float)CanvasScale.GetCanvasToPlotX(DestRect.X + DestRect.Width);  //右下X
                OrgY2 = (float)CanvasScale.GetCanvasToPlotY(DestRect.Y);                //左上Y
                OrgY1 = (float)CanvasScale.GetCanvasToPlotY(DestRect.Y + DestRect.Height); //右下Y


                //Y鏡像反転
                OrgY2 = SrcData.Height - OrgY2;
                OrgY1 = SrcData.Height - OrgY1;


                //表示幅で切り取った画像元座標
                SrcRect = new RectangleF(OrgX1, OrgY2, OrgX2 - OrgX1, OrgY1 - OrgY2);


                //描画する画像を拡大縮小する際の品質確認
                PixelOffsetMode PixelOffset = GraphicObj.PixelOffsetMode;
                // The Graphics object belongs to the caller, so its three scaling settings are
                // saved here and put back after DrawImage.
                SmoothingMode Soothing = GraphicObj.SmoothingMode;
                InterpolationMode Interpolation = GraphicObj.InterpolationMode;
                if (HiQuality)
                {
                    // Half pixel offset puts each sample at the pixel centre, so the scaled image
                    // is not shifted by half a pixel against the canvas.
                    GraphicObj.PixelOffsetMode = PixelOffsetMode.Half;
                    GraphicObj.SmoothingMode = SmoothingMode.HighQuality;
                    GraphicObj.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                else
                {
                    GraphicObj.PixelOffsetMode = PixelOffsetMode.Half;
                    GraphicObj.SmoothingMode = SmoothingMode.None;
                    // Nearest-neighbour keeps hard pixel edges when zoomed, so individual pixel
                    // values stay visible. HighQuality switches to bicubic smoothing.
                    GraphicObj.InterpolationMode = InterpolationMode.NearestNeighbor;
                }


                //CanvasScaleの描画領域に表示する
                GraphicObj.DrawImage(SrcData, DestRect, SrcRect, GraphicsUnit.Pixel);


                //終了処理
                GraphicObj.PixelOffsetMode = PixelOffset;
                // Puts back the caller's settings, so drawing this image does not change how later
                // shapes on the same Graphics are rendered.
                GraphicObj.SmoothingMode = Soothing;
                GraphicObj.InterpolationMode = Interpolation;
            }
            else
            {
                // No overlap with the visible area is not an error, so nothing is drawn and true
                // is returned.
                return true;
            }

            return true;
        }
        #endregion
    }
}
