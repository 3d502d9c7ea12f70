using System;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    /// <summary>
    /// 外枠の描画設定（左・上・右・下のペンと表示有無）
    /// <br/>Utility_Draw.DrawFrame draws each enabled edge with its own pen. All edges start
    /// enabled, width 1, solid, in CommonColor.FrameColor1; callers recolour them.
    /// </summary>
    [Serializable()]
    public class Utility_FramePen : IClone<Utility_FramePen>
    {
        // 各辺のペン
        private Utility_Pen gLeftPen = new Utility_Pen(1, CommonColor.FrameColor1, DashStyle.Solid);
        private Utility_Pen gTopPen = new Utility_Pen(1, CommonColor.FrameColor1, DashStyle.Solid);
        private Utility_Pen gRightPen = new Utility_Pen(1, CommonColor.FrameColor1, DashStyle.Solid);
        private Utility_Pen gBottomPen = new Utility_Pen(1, CommonColor.FrameColor1, DashStyle.Solid);
        // 各辺の表示有無
        private bool gLeftEnabled = true;
        private bool gTopEnabled = true;
        private bool gRightEnabled = true;
        private bool gBottomEnabled = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Utility_FramePen()
        {
        }

        //----
        // ペン
        //----
        public Utility_Pen LeftPen
        {
            get { return gLeftPen; }
            set { gLeftPen = value; }
        }
        public Utility_Pen TopPen
        {
            get { return gTopPen; }
            set { gTopPen = value; }
        }
        public Utility_Pen RightPen
        {
            get { return gRightPen; }
            set { gRightPen = value; }
        }
        public Utility_Pen BottomPen
        {
            get { return gBottomPen; }
            set { gBottomPen = value; }
        }

        //----
        // 表示有無
        //----
        public bool LeftEnabled
        {
            get { return gLeftEnabled; }
            set { gLeftEnabled = value; }
        }
        public bool TopEnabled
        {
            get { return gTopEnabled; }
            set { gTopEnabled = value; }
        }
        public bool RightEnabled
        {
            get { return gRightEnabled; }
            set { gRightEnabled = value; }
        }
        public bool BottomEnabled
        {
            get { return gBottomEnabled; }
            set { gBottomEnabled = value; }
        }

        /// <summary>
        /// コピーを出力（ペンも複製する）
        /// </summary>
        /// <returns></returns>
        public Utility_FramePen Clone()
        {
            return new Utility_FramePen
            {
                gLeftPen = gLeftPen?.Clone(),
                gTopPen = gTopPen?.Clone(),
                gRightPen = gRightPen?.Clone(),
                gBottomPen = gBottomPen?.Clone(),
                gLeftEnabled = gLeftEnabled,
                gTopEnabled = gTopEnabled,
                gRightEnabled = gRightEnabled,
                gBottomEnabled = gBottomEnabled
            };
        }

        /// <summary>
        /// 同じ設定か比較する（4 辺のペンと表示有無。null は不一致）
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool CheckSame(Utility_FramePen Data)
        {
            if (Data == null) { return false; }
            if (gLeftEnabled != Data.gLeftEnabled) { return false; }
            if (gTopEnabled != Data.gTopEnabled) { return false; }
            if (gRightEnabled != Data.gRightEnabled) { return false; }
            if (gBottomEnabled != Data.gBottomEnabled) { return false; }
            if (!SamePen(gLeftPen, Data.gLeftPen)) { return false; }
            if (!SamePen(gTopPen, Data.gTopPen)) { return false; }
            if (!SamePen(gRightPen, Data.gRightPen)) { return false; }
            if (!SamePen(gBottomPen, Data.gBottomPen)) { return false; }
            return true;
        }

        /// <summary>
        /// ペンの比較（両方 null なら一致）
        /// </summary>
        private static bool SamePen(Utility_Pen Pen1, Utility_Pen Pen2)
        {
            if (Pen1 == null) { return Pen2 == null; }
            return Pen1.CheckSame(Pen2);
        }
    }
}
