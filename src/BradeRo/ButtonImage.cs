/*
 * Draws a small vector icon for one button type onto a caller-supplied Graphics. The first switch
 * builds the icon as a list of PointF arrays in button coordinates and sets centerX/centerY. A
 * shared loop then scales every point about that center and shifts it by the offsets. The second
 * switch, keyed on the same type, checks the expected array count and lengths and strokes or fills
 * them. Both switches must agree on the order and size of the arrays, because the drawing stage
 * indexes them by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    /// <summary>
    /// Stateless helper: every call builds its own points, brush and pens, so calls do not affect
    /// each other except through the SmoothingMode left on the Graphics.
    /// </summary>
    public static class ButtonImage
    {
        //==========================================================================================
        // 기능        : 버튼 그래픽 오브젝트를 화면에 표시한다.
        // 입력        : GraphicObj = Graphics 오브젝트
        //               Type = 버튼 타입
        //               Width = 버튼 폭
        //               Height = 버튼 높이
        //               Scale = 비트맵 너비에 대해서 그림 크기 축소 비율(0 < Scale <= 1)
        //               OffsetX = 비트맵 X-방향 오프셋
        //               OffsetY = 비트맵 Y-방향 오프셋
        //               PenColor = 그림을 그리는 펜 색상
        //               FillColor = 버튼 배경 색상
        // 출력        : 
        // 작성일      : 2019.9.9
        // 수정일      : 2019.9.9
        //==========================================================================================
        public static void Draw(Graphics GraphicObj, SmallButton.DrawType Type, int Width, int Height, float Scale, float OffsetX, float OffsetY, Color PenColor, Color FillColor)
        {
            // Only the close cross uses this width. The other types create pens of width 1 or 4.
            const float penThickness = 2;

            // 그리기 버튼이 아니면 공백처리
            if (Type == SmallButton.DrawType.enNon) return;

            // 버튼 그림을 위한 기본 도형 데이터 작성한다.
            List<PointF[]> lstDrawPoint = new List<PointF[]>();

            // Shared scratch variables for the case blocks. Each block assigns them before it
            // reads them.
            PointF[] DrawPoint;
            Point[] DrawPoint2;
            int Start;
            // Stays 0 for a type the first switch does not handle. The list then stays empty and
            // the second switch draws nothing.
            float centerX = 0;
            float centerY = 0;
            // 버튼 타입에 따른 그림그리기
            switch (Type)
            {
                // Two diagonals inset by one pixel. For 16x16 they run (1,1)-(15,15) and
                // (1,15)-(15,1).
                case SmallButton.DrawType.enClose:

                    DrawPoint = new PointF[2];
                    DrawPoint[0] = new PointF(1, 1);
                    DrawPoint[1] = new PointF(Width - 1, Height - 1);
                    lstDrawPoint.Add(DrawPoint);

                    DrawPoint = new PointF[2];
                    DrawPoint[0] = new PointF(1, Height - 1);
                    DrawPoint[1] = new PointF(Width - 1, 1);
                    lstDrawPoint.Add(DrawPoint);

                    // Width / 2 is integer division done before the float conversion. For Width 15
                    // the center is 7, not 7.5.
                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Array 0 is the top strip, from y 1 to 4, which is filled later. Array 1 is the
                // body from y 4 to Height-1, which is only outlined.
                case SmallButton.DrawType.enMaximize:

                    // A fixed pixel height, applied before scaling, so it shrinks with Scale like
                    // every other coordinate.
                    float MaximizeHeight = 4;

                    DrawPoint = new PointF[4];
                    DrawPoint[0] = new PointF(1, 1);
                    DrawPoint[1] = new PointF(Width - 1, 1);
                    DrawPoint[2] = new PointF(Width - 1, MaximizeHeight);
                    DrawPoint[3] = new PointF(1, MaximizeHeight);
                    lstDrawPoint.Add(DrawPoint);

                    DrawPoint = new PointF[4];
                    DrawPoint[0] = new PointF(1, MaximizeHeight);
                    DrawPoint[1] = new PointF(Width - 1, MaximizeHeight);
                    DrawPoint[2] = new PointF(Width - 1, Height - 1);
                    DrawPoint[3] = new PointF(1, Height - 1);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // A single strip 4 pixels high against the bottom edge. It is filled and outlined.
                case SmallButton.DrawType.enMinimize:

                    float MinimizeHeight = 4;

                    DrawPoint = new PointF[4];
                    DrawPoint[0] = new PointF(1, Height - MinimizeHeight);
                    DrawPoint[1] = new PointF(Width - 1, Height - MinimizeHeight);
                    DrawPoint[2] = new PointF(Width - 1, Height - 1);
                    DrawPoint[3] = new PointF(1, Height - 1);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Uses float arithmetic, so nothing is truncated. For 13x13, (Width-1f) is 12,
                // giving apex (6,3) and base (2,9)-(10,9).
                case SmallButton.DrawType.enArrowUp:

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF((Width - 1f) / 2, (Height - 1f) / 4);
                    DrawPoint[1] = new PointF((Width - 1f) / 6, (Height - 1f) * 3 / 4);
                    DrawPoint[2] = new PointF((Width - 1f) * 5 / 6, (Height - 1f) * 3 / 4);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Vertical mirror of the up arrow: apex at three quarters of the height, base at
                // one quarter.
                case SmallButton.DrawType.enArrowDown:

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF((Width - 1f) / 2, (Height - 1f) * 3 / 4);
                    DrawPoint[1] = new PointF((Width - 1f) / 6, (Height - 1f) / 4);
                    DrawPoint[2] = new PointF((Width - 1f) * 5 / 6, (Height - 1f) / 4);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Base at x = 3/4 spanning 1/6 to 5/6 of the height, apex at x = 1/4 on the middle
                // line. For 13x13 that is (9,2), (9,10), (3,6).
                case SmallButton.DrawType.enArrowLeft:

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF((Width - 1f) * 3 / 4, (Height - 1f) / 6);
                    DrawPoint[1] = new PointF((Width - 1f) * 3 / 4, (Height - 1f) * 5 / 6);
                    DrawPoint[2] = new PointF((Width - 1f) / 4, (Height - 1f) / 2);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                case SmallButton.DrawType.enArrowRight:

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF((Width - 1f) / 4, (Height - 1f) / 6);
                    DrawPoint[1] = new PointF((Width - 1f) / 4, (Height - 1f) * 5 / 6);
                    DrawPoint[2] = new PointF((Width - 1f) * 3 / 4, (Height - 1f) / 2);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Two vertical segments at one and two thirds of the width, all in integer
                // division. For 15x15 the bars sit at x 5 and 10, running from y 3 to 12.
                case SmallButton.DrawType.enPause:

                    DrawPoint = new PointF[2];
                    DrawPoint[0] = new PointF(Width / 3, Height / 5);
                    DrawPoint[1] = new PointF(Width / 3, Height - Height / 5);
                    lstDrawPoint.Add(DrawPoint);

                    DrawPoint = new PointF[2];
                    DrawPoint[0] = new PointF(Width * 2 / 3, Height / 5);
                    DrawPoint[1] = new PointF(Width * 2 / 3, Height - Height / 5);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Stores only the two corners of a bounding box. The drawing stage turns them into
                // an ellipse rectangle. For 20x20 the corners are (4,4) and (16,16).
                case SmallButton.DrawType.enRecord:

                    DrawPoint = new PointF[2];
                    DrawPoint[0] = new PointF(Width / 5, Height / 5);
                    DrawPoint[1] = new PointF(Width * 4 / 5, Height * 4 / 5);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Coordinates are computed as integer Points, so every division truncates, and are
                // then copied into PointF arrays. Array 0 is the bar and array 1 is the triangle,
                // as the drawing stage expects.
                case SmallButton.DrawType.enStepFwd:

                    DrawPoint2 = new Point[4];
                    // Bar spans x Width/6 to Width/3. For 24x24 that is x 4..8 and y 4..20.
                    Start = Width / 6;
                    DrawPoint2[0] = new Point(Start, Height / 6);
                    DrawPoint2[1] = new Point(Start + Width / 6, Height / 6);
                    DrawPoint2[2] = new Point(Start + Width / 6, Height * 5 / 6);
                    DrawPoint2[3] = new Point(Start, Height * 5 / 6);

                    var DrawPoint3 = new Point[3];
                    // The triangle starts Width/4 to the right of the bar's right edge. For 24 it
                    // starts at 8+6 = 14, with its tip at x 20 and y 12.
                    Start = DrawPoint2[1].X + Width / 4;
                    DrawPoint3[0] = new Point(Start, Height / 6);
                    DrawPoint3[1] = new Point((Start + Width / 3), Height / 2);
                    DrawPoint3[2] = new Point(Start, Height * 5 / 6);

                    DrawPoint = new PointF[4];
                    DrawPoint[0] = new PointF(DrawPoint2[0].X, DrawPoint2[0].Y);
                    DrawPoint[1] = new PointF(DrawPoint2[1].X, DrawPoint2[1].Y);
                    DrawPoint[2] = new PointF(DrawPoint2[2].X, DrawPoint2[2].Y);
                    DrawPoint[3] = new PointF(DrawPoint2[3].X, DrawPoint2[3].Y);
                    lstDrawPoint.Add(DrawPoint);

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF(DrawPoint3[0].X, DrawPoint3[0].Y);
                    DrawPoint[1] = new PointF(DrawPoint3[1].X, DrawPoint3[1].Y);
                    DrawPoint[2] = new PointF(DrawPoint3[2].X, DrawPoint3[2].Y);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;

                // Mirror of enStepFwd: the triangle is placed first on the left, and the bar
                // follows. The list is still filled bar first, then triangle, to match the length
                // checks.
                case SmallButton.DrawType.enStepBack:

                    // Reuses the DrawPoint3 variable declared in the enStepFwd section. All switch
                    // sections share one scope, and this line assigns it before use.
                    DrawPoint3 = new Point[3];
                    Start = Width / 6;
                    DrawPoint3[0] = new Point((Start + Width / 3), Height / 6);
                    DrawPoint3[1] = new Point(Start, Height / 2);
                    DrawPoint3[2] = new Point((Start + Width / 3), Height * 5 / 6);

                    DrawPoint2 = new Point[4];
                    // For Width 24: Start 4, so the triangle spans x 4..12. The bar then starts at
                    // 12+6 = 18 and ends at 22.
                    Start = DrawPoint3[0].X + Width / 4;
                    DrawPoint2[0] = new Point(Start, Height / 6);
                    DrawPoint2[1] = new Point(Start + Width / 6, Height / 6);
                    DrawPoint2[2] = new Point(Start + Width / 6, Height * 5 / 6);
                    DrawPoint2[3] = new Point(Start, Height * 5 / 6);

                    DrawPoint = new PointF[4];
                    DrawPoint[0] = new PointF(DrawPoint2[0].X, DrawPoint2[0].Y);
                    DrawPoint[1] = new PointF(DrawPoint2[1].X, DrawPoint2[1].Y);
                    DrawPoint[2] = new PointF(DrawPoint2[2].X, DrawPoint2[2].Y);
                    DrawPoint[3] = new PointF(DrawPoint2[3].X, DrawPoint2[3].Y);
                    lstDrawPoint.Add(DrawPoint);

                    DrawPoint = new PointF[3];
                    DrawPoint[0] = new PointF(DrawPoint3[0].X, DrawPoint3[0].Y);
                    DrawPoint[1] = new PointF(DrawPoint3[1].X, DrawPoint3[1].Y);
                    DrawPoint[2] = new PointF(DrawPoint3[2].X, DrawPoint3[2].Y);
                    lstDrawPoint.Add(DrawPoint);

                    centerX = Width / 2;
                    centerY = Height / 2;
                    break;
            }

            // 버튼 그림을 정렬 한다.
            for (var GdIdx = 0; GdIdx < lstDrawPoint.Count; GdIdx++)
            {
                for (var PdIdx = 0; PdIdx < lstDrawPoint[GdIdx].Length; PdIdx++)
                {
                    // Writes through the array element itself. PointF is a struct, so copying it
                    // into a local first would leave the list unchanged.
                    lstDrawPoint[GdIdx][PdIdx].X = ((lstDrawPoint[GdIdx][PdIdx].X - centerX) * Scale) + centerX + OffsetX;
                    lstDrawPoint[GdIdx][PdIdx].Y = ((lstDrawPoint[GdIdx][PdIdx].Y - centerY) * Scale) + centerY + OffsetY;
                }
            }

            // GDI 리소스 작성한다.
            var gFillColor = new SolidBrush(FillColor);

            // 버튼 그림을 화면에 표시한다.
            switch (Type)
            {
                case SmallButton.DrawType.enClose:

                    // The count and length checks guard the fixed indexes below against a shape
                    // list of the wrong size.
                    if (lstDrawPoint.Count == 2 && lstDrawPoint[0].Length == 2 && lstDrawPoint[1].Length == 2)
                    {
                        using (var Pen1 = new Pen(PenColor, penThickness) { Alignment = PenAlignment.Center })
                        {
                            // SmoothingMode is set on the caller's Graphics and not restored, so
                            // it carries over to later drawing on the same object.
                            GraphicObj.SmoothingMode = SmoothingMode.AntiAlias;
                            GraphicObj.DrawLine(Pen1, lstDrawPoint[0][0], lstDrawPoint[0][1]);
                            GraphicObj.DrawLine(Pen1, lstDrawPoint[1][0], lstDrawPoint[1][1]);
                        }
                    }
                    break;

                case SmallButton.DrawType.enMaximize:

                    if (lstDrawPoint.Count == 2)
                    {
                        using (var Pen1 = new Pen(PenColor, 1) { Alignment = PenAlignment.Center })
                        {
                            GraphicObj.SmoothingMode = SmoothingMode.None;
                            // Only the top strip is filled. The body rectangle stays unfilled and
                            // shows whatever is beneath.
                            GraphicObj.FillPolygon(gFillColor, lstDrawPoint[0]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[0]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[1]);
                        }
                    }
                    break;

                case SmallButton.DrawType.enMinimize:

                    if (lstDrawPoint.Count == 1)
                    {
                        using (var Pen1 = new Pen(PenColor, 1) { Alignment = PenAlignment.Center })
                        {
                            GraphicObj.SmoothingMode = SmoothingMode.None;
                            GraphicObj.FillPolygon(gFillColor, lstDrawPoint[0]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[0]);
                        }
                    }
                    break;

                case SmallButton.DrawType.enArrowUp:
                case SmallButton.DrawType.enArrowDown:
                case SmallButton.DrawType.enArrowLeft:
                case SmallButton.DrawType.enArrowRight:
                    // The four arrow types share one triangle path and differ only in the points
                    // built earlier.
                    if (lstDrawPoint.Count == 1)
                    {
                        using (var Pen1 = new Pen(PenColor, 1) { Alignment = PenAlignment.Center })
                        {
                            GraphicObj.SmoothingMode = SmoothingMode.AntiAlias;
                            GraphicObj.FillPolygon(gFillColor, lstDrawPoint[0]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[0]);
                        }
                    }
                    break;

                case SmallButton.DrawType.enPause:

                    if (lstDrawPoint.Count == 2 && lstDrawPoint[0].Length == 2 && lstDrawPoint[1].Length == 2)
                    {
                        // A width of 4 gives the bars their thickness. The segment ends come from
                        // the one-fifth insets computed earlier.
                        using (Pen Pen1 = new Pen(PenColor, 4) { Alignment = PenAlignment.Center })
                        {
                            GraphicObj.SmoothingMode = SmoothingMode.None;
                            GraphicObj.DrawLine(Pen1, lstDrawPoint[0][0], lstDrawPoint[0][1]);
                            GraphicObj.DrawLine(Pen1, lstDrawPoint[1][0], lstDrawPoint[1][1]);
                        }
                    }
                    break;

                case SmallButton.DrawType.enRecord:

                    if (lstDrawPoint.Count == 1 && lstDrawPoint[0].Length == 2)
                    {
                        using (var Pen1 = new Pen(PenColor, 1) { Alignment = PenAlignment.Center })
                        {
                            GraphicObj.SmoothingMode = SmoothingMode.None;
                            // The first corner serves as the top-left, and the absolute corner
                            // differences give the size. Both corners were scaled about the
                            // center, so for 20x20 with Scale 0.5 the 12x12 circle becomes 6x6.
                            GraphicObj.FillEllipse(gFillColor, lstDrawPoint[0][0].X, lstDrawPoint[0][0].Y, Math.Abs(lstDrawPoint[0][0].X - lstDrawPoint[0][1].X), Math.Abs(lstDrawPoint[0][0].Y - lstDrawPoint[0][1].Y));
                            GraphicObj.DrawEllipse(Pen1, lstDrawPoint[0][0].X, lstDrawPoint[0][0].Y, Math.Abs(lstDrawPoint[0][0].X - lstDrawPoint[0][1].X), Math.Abs(lstDrawPoint[0][0].Y - lstDrawPoint[0][1].Y));
                        }
                    }
                    break;

                case SmallButton.DrawType.enStepFwd:
                case SmallButton.DrawType.enStepBack:
                    if (lstDrawPoint.Count == 2 && lstDrawPoint[0].Length == 4 && lstDrawPoint[1].Length == 3)
                    {
                        using (var Pen1 = new Pen(PenColor, 1) { Alignment = PenAlignment.Center })
                        {
                            // The axis-aligned bar is drawn with anti-aliasing off. The triangle
                            // that follows is drawn with it on, and that mode stays set when the
                            // method returns.
                            GraphicObj.SmoothingMode = SmoothingMode.None;
                            GraphicObj.FillPolygon(gFillColor, lstDrawPoint[0]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[0]);
                            GraphicObj.SmoothingMode = SmoothingMode.AntiAlias;
                            GraphicObj.FillPolygon(gFillColor, lstDrawPoint[1]);
                            GraphicObj.DrawPolygon(Pen1, lstDrawPoint[1]);
                        }
                    }

                    break;
            }

            // Disposes the one brush. Each pen is released by its own using block.
            gFillColor.Dispose();
        }
    }
}
