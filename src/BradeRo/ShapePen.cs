/*
 * Describes how a shape's lines are drawn. ShapePen holds the line width, color, dash style and
 * fill, a separate outline, and three ShapeCapData objects for the start, middle and end of a
 * line. ShapeCapData derives a width W, a height H and the halves W2 and H2 from a cap type and a
 * line width. Every change of Type or Width reruns UpdateData, so these derived values always
 * match the current type and width. ShapePen.Width pushes its value into all three caps, and new
 * pens start from the ShapePen_Transparent settings through Clear.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    [Serializable()]
    public class ShapeCapData
    {
        // 끝 도형
        public enum CapType
        {
            enSquar,                       // 정사각
            enRound,                       // 둥근 정사각
            enCircle,                      // 원
            enRectangle,                   // 직사각
            enReversedTraiangle,           // 역삼각
            enArrowLine,                   // 화살표
            enArrowTraiangle,              // 화살표2
            enArrowNarrow,                 // 좁은 화살표
            enNone,                        // 없음
        };

        private CapType gType;                                 // 종류
        private int gWidth = 1;                                // 선 폭
        /// <summary>
        /// The W, H, W2 and H2 getters return these values as last computed by UpdateData.
        /// </summary>
        private double gW = 4;                                    // 도형의 폭
        private double gH = 8;                                    // 도형의 높이
        private double gW2 = 0;                                    // 도형의 폭의 절반
        private double gH2 = 0;                                    // 도형의 높이의 절반

        // 생성/해제
        public ShapeCapData()
        {
            Clear();
        }

        // 복사
        public ShapeCapData Clone()
        {
            return Utility_Object.DeepClone<ShapeCapData>(this);
        }

        // 데이타 초기화
        public void Clear()
        {
            gType = CapType.enSquar;
            gWidth = 1;
            gW = 4;
            gH = 8;
            gW2 = 0;
            gH2 = 0;
            // With width 1 and the square type, this gives W 2, H 4, W2 0 and H2 0.
            UpdateData();
        }

        // 속성들

        public CapType Type
        {
            get { return gType; }
            set
            {
                gType = value;
                UpdateData();
            }
        }

        public int Width
        {
            get { return gWidth; }
            set
            {
                gWidth = value;
                UpdateData();
            }
        }

        public double W { get { return gW; } }

        public double H { get { return gH; } }

        public double W2 { get { return gW2; } }

        public double H2 { get { return gH2; } }

        // 값 등록
        public void SetData(CapType _Type, int _Width)
        {
            gType = _Type;
            gWidth = _Width;
            // UpdateData recomputes all four sizes from _Width and _Type, so the result matches
            // setting Type and Width separately.
            gW = _Width;
            gH = _Width * 2;
            UpdateData();
        }

        // 도형 데이타 갱신
        private void UpdateData()
        {
            // 도형 폭, 높이
            if (gWidth <= 1)
            {
                // Widths of 1 or less, including 0 and negatives, get a fixed 2 by 4. This keeps
                // gW at least 2 in every case, so the divisions by gW below never divide by zero.
                gW = 2;
                gH = 4;
            }
            else
            {
                // Example: width 5 gives W 5 and H 10, and then W2 = floor(5 / 2) = 2.
                gW = gWidth;
                gH = gWidth * 2;
            }

            // 도형 폭의 절반
            gW2 = Math.Floor(((double)gWidth) / 2);
            if (gW < gW2) gW2 = gW;

            // 도형 높이의 절반
            switch (gType)
            {
                // Square and round caps use W2 as the height half, for example 2 at width 5.
                // Circle, rectangle, reversed triangle and none are not listed, so H2 keeps
                // whatever value it had before.
                case CapType.enSquar:
                case CapType.enRound:
                    gH2 = gW2;
                    break;

                // Scales H by the ratio W2 to W: at width 5 this is 10 * 2 / 5 = 4, and at width 1
                // it is 4 * 0 / 2 = 0.
                case CapType.enArrowLine:
                    gH2 = gH * gW2 / gW;
                    break;

                // Uses the full height rather than half: 10 at width 5, 4 at width 1.
                case CapType.enArrowTraiangle:
                    gH2 = gH;
                    break;

                case CapType.enArrowNarrow:
                    {
                        // Takes two thirds of H, then raises it to the arrow-line value if that is
                        // larger. At width 5, 10 * 2 / 3 ≈ 6.67 beats 4, so H2 is about 6.67.
                        gH2 = gH * 2 / 3;

                        // 비율을 고려
                        double n = gH * gW2 / gW;
                        if (gH2 < n)
                            gH2 = n;
                    }
                    break;
            }
        }
    }

    [Serializable()]
    public class ShapePen : IClone<ShapePen>
    {
        // 도형의 펜
        private int gWidth;                        // 펜 굵기
        private Color gColor;                      // 펜 색
        private DashStyle gStyle;                  // 펜 모양
        private Color gFillColor;                  // 도형 칠하기 색
        private bool gFillMask;                    // 채우기 마스크

        private ShapeCapData gCapStartData = new ShapeCapData();      // 도형의 시작 모양
        private ShapeCapData gCapMidData = new ShapeCapData();        // 도형의 중간 모양
        private ShapeCapData gCapEndData = new ShapeCapData();        // 도형의 끝 모양

        private int gOutLineWidth;                 // 펜 굵기
        private Color gOutLineColor;               // 펜 색
        private DashStyle gOutLineStyle;           // 펜 모양
        private Color gOutLineFillColor;           // 도형 칠하기 색

        // 생성/해제
        public ShapePen()
        {
            Clear();
        }

        // 복사 생성
        public ShapePen(ShapePen _Pen)
        {
            // With null, the constructor returns before calling Clear. Width is then 0, colors are
            // Color.Empty, styles are Solid, FillMask is false, and only the cap objects are set,
            // by their field initializers.
            if (_Pen == null) return;

            // Fields are copied directly, bypassing the Width setter, so the cap widths come from
            // the source caps below, not from gWidth.
            gWidth = _Pen.gWidth;
            gColor = _Pen.gColor;
            gStyle = _Pen.gStyle;
            gFillColor = _Pen.gFillColor;
            gFillMask = _Pen.gFillMask;

            // Each cap goes through its Clone instead of taking the source's reference.
            gCapStartData = _Pen.gCapStartData.Clone();
            gCapMidData = _Pen.gCapMidData.Clone();
            gCapEndData = _Pen.gCapEndData.Clone();

            gOutLineWidth = _Pen.gOutLineWidth;
            gOutLineColor = _Pen.gOutLineColor;
            gOutLineStyle = _Pen.gOutLineStyle;
            gOutLineFillColor = _Pen.gOutLineFillColor;
        }

        // 복사
        public ShapePen Clone()
        {
            return Utility_Object.DeepClone<ShapePen>(this);
        }

        // 클리어
        public void Clear()
        {
            // gWidth is set directly rather than through Width, and the caps are reset to width 1
            // on their own. The two match only while ShapePen_Transparent.PenWidth is 1.
            gWidth = ShapePen_Transparent.PenWidth;
            gColor = ShapePen_Transparent.PenColor;
            gStyle = ShapePen_Transparent.PenStyle;
            gFillColor = ShapePen_Transparent.FillColor;
            gFillMask = false;

            gCapStartData.Clear();
            gCapMidData.Clear();
            gCapEndData.Clear();

            // The outline width is the literal 1, while the outline color, style and fill come
            // from ShapePen_Transparent's main pen settings.
            gOutLineWidth = 1;
            gOutLineColor = ShapePen_Transparent.PenColor;
            gOutLineStyle = ShapePen_Transparent.PenStyle;
            gOutLineFillColor = ShapePen_Transparent.FillColor;
        }

        // 속성들
        public int Width
        {
            get { return gWidth; }
            set
            {
                // Each assignment reruns UpdateData on all three caps; for example, Width = 5
                // gives each cap W 5, H 10 and W2 2. OutLineWidth has no such effect on the caps.
                gWidth = value;
                gCapStartData.Width = gWidth;
                gCapMidData.Width = gWidth;
                gCapEndData.Width = gWidth;
            }
        }

        public Color Color
        {
            get { return gColor; }
            set { gColor = value; }
        }

        public DashStyle Style
        {
            get { return gStyle; }
            set { gStyle = value; }
        }

        public Color FillColor
        {
            get { return gFillColor; }
            set { gFillColor = value; }
        }

        public bool FillMask
        {
            get { return gFillMask; }
            set { gFillMask = value; }
        }

        public ShapeCapData CapStartData
        {
            get { return gCapStartData; }
            // Replaces the cap object without applying the pen's width, so the new cap keeps its
            // own width until Width is set again. Assigning one object to two caps makes them the
            // same object.
            set { gCapStartData = value; }
        }

        public ShapeCapData CapMidData
        {
            get { return gCapMidData; }
            set { gCapMidData = value; }
        }

        public ShapeCapData CapEndData
        {
            get { return gCapEndData; }
            set { gCapEndData = value; }
        }

        public int OutLineWidth
        {
            get { return gOutLineWidth; }
            set { gOutLineWidth = value; }
        }

        public Color OutLineColor
        {
            get { return gOutLineColor; }
            set { gOutLineColor = value; }
        }

        public DashStyle OutLineStyle
        {
            get { return gOutLineStyle; }
            set { gOutLineStyle = value; }
        }

        public Color OutLineFillColor
        {
            get { return gOutLineFillColor; }
            set { gOutLineFillColor = value; }
        }
    }
}
