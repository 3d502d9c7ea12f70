/*
 * Holds the fixed drawing settings of the shape editor: general flags and sizes in ShapeConst, and
 * one static class per drawing role (transparent, tip, tip mark, frame, frame mark, group frame,
 * group frame mark, connect, two connect marks, grid, rubber). Each role class keeps a width,
 * color, dash style and fill color, and its Pen getter builds a fresh ShapePen from them on every
 * read. Mark classes also carry an element type and a size, and the grid carries a style and an
 * interval, which callers read apart from the pen. Most of these sizes come from
 * ShapeConst.DetectSize, so changing it moves several of them at once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace BradeRo
{
    /// <summary>
    /// Editor-wide settings. DetectSize sets the size of the tip, frame and group-frame marks and
    /// the group frame padding. The two connect marks use their own fixed size of 8 and do not
    /// follow DetectSize.
    /// </summary>
    public static class ShapeConst
    {
        // 선분
        // - 호의 파라메터
        public static readonly int ArcParamCount = 8;

        public static readonly bool RemoveConnect = true;                // 그래프에서 연결된 선 지우기
        /// <summary>
        /// These two flags are readonly, unlike the Fiexed settings further down, which are plain
        /// static fields shared by the whole process and can be changed at run time.
        /// </summary>
        public static readonly bool DrawToParent = true;                 // 도형을 도형부모에 물리우기

        // 선택가능한 도형이 겹쳤을 경우 선택할 도형
        public static readonly ShapeDrawPref DrawPrefer = ShapeDrawPref.enSelect;       // 그리는 사각형

        // 감지 도형 크기
        public static readonly int DetectSize = 6;
        // 감지 도형 펜 크기
        public static readonly int DetectPenWidth = 1;
        // 감지 도형 펜 색
        public static readonly System.Drawing.Color DetectPenColor = System.Drawing.Color.Red;

        // 그룹 사용
        public static bool FiexedGroupEnable = false;
        // 고정도형 선택가능 사용
        public static bool FiexedSelectable = true;
        // 고정도형 연결가능 사용
        public static bool FiexedConnectable = true;
        // 고정도형 변형 방향
        public static ShapeDirection FiexedDeformDir = ShapeDirection.enFree;                          // 변형 방향

        public static readonly string FiexedShape_Dat = "ShapeFixedTip.dat";
        public static readonly string FiexedShape_Bin = "ShapeFixedTip.bin";

        // 확대/축소 배율
        public static readonly int ScaleInterval = 20;                   // % 간격
    }

    /// <summary>
    /// ShapePen.Clear copies these values into every new pen, so a fresh ShapePen already matches
    /// this class, and changing a value here changes the starting state of every pen.
    /// </summary>
    public static class ShapePen_Transparent
    {
        /// <summary>
        /// Each read builds a new ShapePen whose constructor has already applied these same values,
        /// and the setters below write them again. ShapePen.Clear reads this class's fields, not
        /// this property, so there is no recursion.
        /// </summary>
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                // Going through the Width setter also sets the width of the pen's three cap
                // shapes, which recomputes their sizes.
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Transparent;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색
    }

    /// <summary>
    /// The only pen class here that also sets the outline fields. The others leave the outline at
    /// the ShapePen defaults of width 1, transparent colors and solid style.
    /// </summary>
    public static class ShapePen_Tip
    {
        /// <summary>
        /// A new pen is built on each read, so a caller can change the returned pen without
        /// touching these defaults or any other caller's pen.
        /// </summary>
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                _Pen.OutLineWidth = OutLineWidth;
                _Pen.OutLineColor = OutLineColor;
                _Pen.OutLineStyle = OutLineStyle;
                _Pen.OutLineFillColor = OutLineFillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색

        public static readonly int OutLineWidth = 1;                     // 펜 굵기
        public static readonly System.Drawing.Color OutLineColor = System.Drawing.Color.Black;          // 펜 색
        public static readonly DashStyle OutLineStyle = DashStyle.Solid;              // 펜 모양
        public static readonly System.Drawing.Color OutLineFillColor = System.Drawing.Color.Black;       // 도형 칠하기 색

        /// <summary>
        /// A single Font object, created when the class is first used and shared by every reader.
        /// It is not part of the Pen built above, so callers read it separately.
        /// </summary>
        public static readonly System.Drawing.Font Font = new System.Drawing.Font(CommonText.FontName, 9);    // 글씨 모양
        public static readonly System.Drawing.Color FontColor = System.Drawing.Color.Black;                      // 글씨 색
    }

    /// <summary>
    /// Type and Size describe the mark shape separately from the pen: an arc element whose size is
    /// ShapeConst.DetectSize, which is 6.
    /// </summary>
    public static class ShapePen_TipMark
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.DeepPink;             // 도형 칠하기 색

        public static readonly ShapeElementType Type = ShapeElementType.enArc;            // 그리는 도형
        public static readonly int Size = ShapeConst.DetectSize;                         // 감지 도형 크기
    }

    /// <summary>
    /// Dotted black outline with no fill. Padding is 0 here, against 7 for the group frame.
    /// </summary>
    public static class ShapePen_Frame
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Dot;                    // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색

        public static readonly double Padding = 0;                       // 여유 (프레임보다 도형크기가 크게)
    }

    /// <summary>
    /// Same element type, size and black solid outline as the tip mark, so frame marks differ from
    /// tip marks only in their fill color.
    /// </summary>
    public static class ShapePen_FrameMark
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        /// <summary>
        /// The three-argument FromArgb sets alpha to 255, so the fill is fully opaque.
        /// </summary>
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.FromArgb(180, 20, 10);      // 도형 칠하기 색

        public static readonly ShapeElementType Type = ShapeElementType.enArc;            // 그리는 도형
        public static readonly int Size = ShapeConst.DetectSize;                         // 감지 도형 크기
    }

    /// <summary>
    /// Drawn like the plain frame (dotted, black, no fill) but with a padding derived from
    /// DetectSize.
    /// </summary>
    public static class ShapePen_GroupFrame
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Dot;                    // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색

        /// <summary>
        /// Computed once when the class is initialized: 6 + 1 = 7, widened to double.
        /// </summary>
        public static readonly double Padding = ShapeConst.DetectSize + 1;               // 여유 (프레임보다 도형크기가 크게)
    }

    /// <summary>
    /// The only mark here that uses a rectangle element instead of an arc; it has a white fill and
    /// DetectSize as its size.
    /// </summary>
    public static class ShapePen_GroupFrameMark
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.White;             // 도형 칠하기 색

        public static readonly ShapeElementType Type = ShapeElementType.enRectangle;            // 그리는 도형
        public static readonly int Size = ShapeConst.DetectSize;                         // 감지 도형 크기
    }


    /// <summary>
    /// The widest pen here, at 5. Through ShapePen.Width, each cap of this pen gets W 5, H 10 and
    /// W2 2.
    /// </summary>
    public static class ShapePen_Connect
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 5;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색
    }

    /// <summary>
    /// Outline-only arc mark with a fixed size of 8, independent of DetectSize.
    /// </summary>
    public static class ShapePen_ConnectMarkMouse
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색

        public static readonly ShapeElementType Type = ShapeElementType.enArc;           // 그리는 도형
        public static readonly int Size = 8;                             // 감지 도형 크기
    }

    /// <summary>
    /// Also an arc of size 8, but with a 2-wide white outline around a gray fill, so the two
    /// connect marks differ in pen width, pen color and fill.
    /// </summary>
    public static class ShapePen_ConnectMarkTip
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 2;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.White;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        /// <summary>
        /// Equal red, green and blue values with full alpha give an opaque gray; the grid pen uses
        /// the same value.
        /// </summary>
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.FromArgb(80, 80, 80);      // 도형 칠하기 색

        public static readonly ShapeElementType Type = ShapeElementType.enArc;            // 그리는 도형
        public static readonly int Size = 8;                             // 감지 도형 크기
    }


    /// <summary>
    /// Type enDot and Interval 10 are read separately from Pen, which carries the DashDot line
    /// style.
    /// </summary>
    public static class ShapePen_Grid
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.FromArgb(80, 80, 80);     // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.DashDot;                // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색

        public static readonly ShapeGridStyle Type = ShapeGridStyle.enDot;               // 격자를 그리는 도형
        public static readonly int Interval = 10;                        // 격자 간격
    }

    /// <summary>
    /// A plain 1-wide, solid black pen with no fill. Its pen values are the same as the connect
    /// mouse mark's; only the mark fields differ.
    /// </summary>
    public static class ShapePen_Rubber
    {
        public static ShapePen Pen                                 // 펜들
        {
            get
            {
                ShapePen _Pen = new ShapePen();
                _Pen.Width = PenWidth;
                _Pen.Color = PenColor;
                _Pen.Style = PenStyle;
                _Pen.FillColor = FillColor;
                return _Pen;
            }
        }

        public static readonly int PenWidth = 1;                         // 펜 굵기
        public static readonly System.Drawing.Color PenColor = System.Drawing.Color.Black;              // 펜 색
        public static readonly DashStyle PenStyle = DashStyle.Solid;                  // 펜 모양
        public static readonly System.Drawing.Color FillColor = System.Drawing.Color.Transparent;             // 도형 칠하기 색
    }
}
