/*
 * Holds a wavelet result as an X axis, a Y axis and a Z grid indexed [x, y], answers point
 * lookups, and paints it as a colored grid. SetDataRef must be called first: it keeps the caller's
 * arrays (references, not copies) and returns a four-point corner outline. GetData and Draw return
 * false while no data is held. Draw clips to the visible plot range, groups samples into sections
 * about one pixel wide with GetRangeIndex and GetSectionIndex, and keeps the largest Z of each
 * section pair. It then maps that value to a hue and fills one rectangle per section pair over a
 * background fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using BradeRo;

namespace LanreNia
{
    [Serializable()]
    public class WaveletData : IClone<WaveletData>
    {
        #region Variables
        /// <summary>
        /// Axis arrays are read as ascending: range checks treat the first element as the minimum
        /// and the last as the maximum.
        /// </summary>
        private double[]? gPlotDataX;
        private double[]? gPlotDataY;
        /// <summary>
        /// The first dimension follows gPlotDataX and the second follows gPlotDataY; no check ties
        /// its sizes to the axis lengths.
        /// </summary>
        private double[,]? gDataZ;
        #endregion

        #region Constructor
        public WaveletData()
        {
        }
        #endregion

        #region Method
        #region Public
        public WaveletData Clone()
        {
            return Utility_Object.DeepClone(this);
        }
        /// <summary>
        /// Drops the references only; the arrays that were passed to SetDataRef are not touched.
        /// </summary>
        public void Clear()
        {
            gPlotDataX = null;
            gPlotDataY = null;
            gDataZ = null;
        }
        public int ByteSize
        {
            get
            {
                int _ByteSize = 0;
                _ByteSize += Utility.GetArraySize(gPlotDataX);
                _ByteSize += Utility.GetArraySize(gPlotDataY);
                _ByteSize += Utility.GetArraySize(gDataZ);
                return _ByteSize;
            }
        }
        /// <summary>
        /// Validation runs before Clear, so null or empty input keeps the data already held. A
        /// wrong Type is caught after Clear, so it leaves the object empty. Both cases return false
        /// with null dummies.
        /// </summary>
        public bool SetDataRef(double[]? PlotDataX, double[]? PlotDataY, double[,]? DataZ, DataType Type, out double[]? DummyX, out double[]? DummyY)
        {
            if (PlotDataX == null || PlotDataX.Length == 0 || PlotDataY == null || PlotDataY.Length == 0 || DataZ == null || DataZ.Length == 0)
            {
                DummyX = null;
                DummyY = null;
                return false;
            }
            Clear();

            if (Type != DataType.enDataWavelet)
            {
                DummyX = null;
                DummyY = null;
                return false;
            }

            gPlotDataX = PlotDataX;
            gPlotDataY = PlotDataY;
            gDataZ = DataZ;

            // The dummies trace the data's corner rectangle: for X {1, 2, 3} and Y {10, 20} they
            // are X {1, 1, 3, 3} and Y {10, 20, 20, 10}, that is (1,10), (1,20), (3,20), (3,10).
            DummyX = new double[] {gPlotDataX[0], gPlotDataX[0], gPlotDataX.Last(), gPlotDataX.Last()};
            DummyY = new double[] { gPlotDataY[0], gPlotDataY.Last(), gPlotDataY.Last(), gPlotDataY[0] };
            return true;
        }
        /// <summary>
        /// Returns false only when no data is held. A point outside either axis range returns true
        /// with Enabled false and DataZ at its default, so callers must check Enabled to know
        /// whether DataZ is real.
        /// </summary>
        public bool GetData<T>(double PlotDataX, double PlotDataY, out bool Enabled, out T DataZ)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 || gPlotDataY == null || gPlotDataY.Length == 0 ||
                gDataZ == null || gDataZ.Length == 0)
            {
                DataZ = default!;
                Enabled = false;
                return false;
            }

            if (GetDataX(PlotDataX, out int IndexX) == false)
            {
                DataZ = default!;
                Enabled = false;
                return true;
            }

            if (GetDataY(PlotDataY, out int IndexY) == false)
            {
                DataZ = default!;
                Enabled = false;
                return true;
            }

            // The double is boxed and then unboxed into T, so T must be double or object; any
            // other T throws InvalidCastException.
            DataZ = (T)(object)gDataZ[IndexX, IndexY];
            Enabled = true;
            return true;
        }
        /// <summary>
        /// Both ends of the axis are inclusive. A value equal to the last element gets the last
        /// index here; every other in-range value is resolved by Utility.FindGreater.
        /// </summary>
        private bool GetDataX(double PlotDataX, out int IndexX)
        {
            if (PlotDataX < gPlotDataX![0] || PlotDataX > gPlotDataX!.Last())
            {
                IndexX = 0;
                return false;
            }

            if (PlotDataX == gPlotDataX!.Last())
            {
                IndexX = gPlotDataX.Length - 1;
                return true;
            }

            IndexX = Utility.FindGreater(gPlotDataX, PlotDataX);
            return true;
        }
        /// <summary>
        /// Same lookup as GetDataX, on the Y axis.
        /// </summary>
        private bool GetDataY(double PlotDataY, out int IndexY)
        {
            if (PlotDataY < gPlotDataY![0] || PlotDataY > gPlotDataY!.Last())
            {
                IndexY = 0;
                return false;
            }

            if (PlotDataY == gPlotDataY!.Last())
            {
                IndexY = gPlotDataY.Length - 1;
                return true;
            }

            IndexY = Utility.FindGreater(gPlotDataY, PlotDataY);
            return true;
        }
        /// <summary>
        /// Returns false, having drawn nothing, for a null Graphics or scale, no data, a failed
        /// projection, or a data rectangle wholly outside the visible clip bounds.
        /// </summary>
        public bool Draw(Graphics? GraphicObj, AreaScale CanvasScale)
        {
            if (GraphicObj == null || CanvasScale == null)
            {
                return false;
            }

            if (gPlotDataX == null || gPlotDataX.Length == 0 || gPlotDataY == null || gPlotDataY.Length == 0 ||
                gDataZ == null || gDataZ.Length == 0)
            {
                return false;
            }

            if (GetCanvasData(CanvasScale, gPlotDataX, gPlotDataY, gDataZ, out int[]? CanvasDataX, out int[]? CanvasDataY, out int[,]? CanvasDataZ) == false)
            {
                return false;
            }

            //背景色
            Point PF1, PF2;
            // Corners of the projected data extent, taken from the first and last section
            // boundaries on each axis.
            PF1 = new Point(CanvasDataX![0], CanvasDataY!.Last());
            PF2 = new Point(CanvasDataX.Last(), CanvasDataY![0]);
            Point PView1 = new((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
            Point PView2 = new((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);
            
            Color BackColor = Utility.HsvToRgb(GraphConvertInfo.BackColorWavelet_H, GraphConvertInfo.BackColorWavelet_S, GraphConvertInfo.BackColorWavelet_V);
            Rectangle RectSection = Utility.GetRectangle(PF1, PF2);
            Rectangle RectView = Utility.GetRectangle(PView1, PView2);
            // Clipping to VisibleClipBounds keeps the fill inside the drawable area; the same
            // RectView also clips every cell below.
            RectSection.Intersect(RectView);
            if (RectSection.IsEmpty == true)
            {
                return false;
            }

            GraphicObj.FillRectangle(new SolidBrush(BackColor), RectSection);

            // CanvasDataX and CanvasDataY hold one more boundary than there are sections, so each
            // axis has Length - 1 cells, matching the dimensions of CanvasDataZ.
            for (int IndexX = 0; IndexX < CanvasDataX.Length - 1; IndexX++)
            {
                int X1 = CanvasDataX[IndexX];
                int X2 = CanvasDataX[IndexX + 1];
                
                for (int IndexY = 0; IndexY < CanvasDataY!.Length - 1; IndexY++)
                {
                    // Cells whose hue exceeds the background hue are skipped and keep the
                    // background fill. Since hue is 255 - Max * 255, these are the cells with the
                    // lowest maxima.
                    if (CanvasDataZ![IndexX,IndexY] > (int)GraphConvertInfo.BackColorWavelet_H)
                    {
                        continue;
                    }

                    // The cell spans boundaries IndexY to IndexY + 1 on Y and IndexX to IndexX + 1
                    // on X.
                    int Y1 = CanvasDataY[IndexY + 1];
                    int Y2 = CanvasDataY[IndexY];

                    PF1 = new Point(X1, Y1);
                    PF2 = new Point(X2, Y2);
                    // The hue comes straight from CanvasDataZ, with near-full saturation and
                    // value.
                    BackColor = Utility.HsvToRgb(CanvasDataZ[IndexX, IndexY], 0.99, 0.99);
                    RectSection = Utility.GetRectangle(PF1, PF2);
                    RectSection.Intersect(RectView);
                    if (RectSection.IsEmpty == false)
                    {
                        GraphicObj.FillRectangle(new SolidBrush(BackColor), RectSection);
                    }
                }
            }

            return true;
        }
        #endregion

        #region Private
        /// <summary>
        /// Projects the data onto the canvas. It finds the plot range covered by the canvas pixels
        /// and turns it into index ranges. It then splits each range into sections about one pixel
        /// wide and converts section boundaries to canvas positions and section contents to a hue.
        /// </summary>
        private bool GetCanvasData(AreaScale CanvasScale, double[]? SrcDataX, double[]? SrcDataY, double[,]? SrcDataZ, out int[]? DataX, out int[]? DataY, out int[,]? DataZ)
        {
            if (CanvasScale == null || SrcDataX == null || SrcDataX.Length == 0 || SrcDataY == null || SrcDataY.Length == 0 ||
                SrcDataZ == null || SrcDataZ.Length == 0)
            {
                DataX = null;
                DataY = null;
                DataZ = null;
                return false;
            }

            // StartX and EndX are the plot X values at the leftmost and rightmost pixels. DeltaX
            // is the plot width of one pixel, which sets the section width.
            double StartX = CanvasScale.GetCanvasToPlotX(CanvasScale.X);
            double EndX = CanvasScale.GetCanvasToPlotX(CanvasScale.X + CanvasScale.Width - 1);
            double DeltaX = CanvasScale.GetCanvasToPlotX(CanvasScale.X + 1) - StartX;
            if (GetRangeIndex(StartX, EndX, SrcDataX, out int StartIndexX, out int EndIndexX) == false)
            {
                DataX = null;
                DataY = null;
                DataZ = null;
                return false;
            }
            if (GetSectionIndex(StartIndexX, EndIndexX, DeltaX, SrcDataX, out List<int>? SecStartIndexX, out List<int>? SecEndIndexX) == false)
            {
                DataX = null;
                DataY = null;
                DataZ = null;
                return false;
            }

            // On Y the start comes from the bottom pixel row and the end from the top row. DeltaY
            // is the plot height of one pixel row, taken between the top two rows.
            double StartY = CanvasScale.GetCanvasToPlotY(CanvasScale.Y + CanvasScale.Height - 1);
            double EndY = CanvasScale.GetCanvasToPlotY(CanvasScale.Y);
            double DeltaY = EndY - CanvasScale.GetCanvasToPlotY(CanvasScale.Y + 1);
            if (GetRangeIndex(StartY, EndY, SrcDataY, out int StartIndexY, out int EndIndexY) == false)
            {
                DataX = null;
                DataY = null;
                DataZ = null;
                return false;
            }
            if (GetSectionIndex(StartIndexY, EndIndexY, DeltaY, SrcDataY, out List<int>? SecStartIndexY, out List<int>? SecEndIndexY) == false)
            {
                DataX = null;
                DataY = null;
                DataZ = null;
                return false;
            }

            // Boundaries are the canvas position of each section's first sample, plus one closing
            // position at the last section's end sample, giving Count + 1 entries.
            DataX = new int[SecStartIndexX!.Count + 1];
            for (int Index = 0; Index < SecStartIndexX.Count; Index++)
            {
                DataX[Index] = CanvasScale.GetPlotToCanvasX(SrcDataX[SecStartIndexX[Index]]);
            }
            DataX[DataX.Length - 1] = CanvasScale.GetPlotToCanvasX(SrcDataX[SecEndIndexX!.Last()]);

            DataY = new int[SecStartIndexY!.Count + 1];
            for (int Index = 0; Index < SecStartIndexY.Count; Index++)
            {
                DataY[Index] = CanvasScale.GetPlotToCanvasY(SrcDataY[SecStartIndexY[Index]]);
            }
            DataY[DataY.Length - 1] = CanvasScale.GetPlotToCanvasY(SrcDataY[SecEndIndexY!.Last()]);

            DataZ = new int[SecStartIndexX.Count, SecStartIndexY.Count];
            for (int IndexX = 0; IndexX < SecStartIndexX.Count; IndexX++)
            {
                for (int IndexY = 0; IndexY < SecStartIndexY.Count; IndexY++)
                {
                    // A section's end index is excluded here; it is usually also the first sample
                    // of the next section. Z values from 0 to 1 map to 255 down to 0: for example,
                    // Max 0.5 gives (int)127.5 = 127.
                    double Max = double.MinValue;
                    for (int SectionIndexX = SecStartIndexX[IndexX]; SectionIndexX < SecEndIndexX![IndexX]; SectionIndexX++)
                    {
                        for (int SectionIndexY = SecStartIndexY[IndexY]; SectionIndexY < SecEndIndexY![IndexY]; SectionIndexY++)
                        {
                            if (Max < SrcDataZ[SectionIndexX, SectionIndexY])
                            {
                                Max = SrcDataZ[SectionIndexX, SectionIndexY];
                            }
                        }
                    }

                    DataZ[IndexX, IndexY] = (int)(255 - Max * 255);
                }
            }

            return true;
        }
        /// <summary>
        /// Turns a plot range into an index range over SrcData. It fails when the search for Start
        /// returns -1 or the indices end up reversed. A -1 for End is instead replaced by the last
        /// index, so the range runs to the end of the array.
        /// </summary>
        private bool GetRangeIndex(double Start, double End, double[] SrcData, out int StartIndex, out int EndIndex)
        {
            if (SrcData == null || SrcData.Length == 0)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }

            StartIndex = Utility.FindGreater(SrcData, Start);
            if (StartIndex == -1)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }
            // Stepping back one index brings in the sample before the one found, unless the found
            // index is already 0.
            if (StartIndex - 1 >= 0)
            {
                StartIndex -= 1;
            }

            EndIndex = Utility.FindGreater(SrcData, End);
            if (EndIndex == -1)
            {
                EndIndex = SrcData.Length - 1;
            }

            if (StartIndex > EndIndex)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Groups SrcData[StartIndex..EndIndex] into consecutive sections whose values fall in a
        /// window [SectionStart, SectionEnd) of width Delta. For each section it records the first
        /// index and an end index, which is the first index outside the window or EndIndex.
        /// Requires 0 &lt;= StartIndex &lt; EndIndex &lt; Length. The first window begins at
        /// SrcData[StartIndex], so with a positive Delta the first sample opens a section.
        /// </summary>
        private bool GetSectionIndex(int StartIndex, int EndIndex, double Delta, double[]? SrcData, out List<int>? SecStartIndex, out List<int>? SecEndIndex)
        {
            if (SrcData == null || SrcData.Length == 0 || StartIndex < 0 || StartIndex >= SrcData.Length || EndIndex < 0 || 
                EndIndex >= SrcData.Length || StartIndex >= EndIndex)
            {
                SecStartIndex = null;
                SecEndIndex = null;
                return false;
            }

            SecStartIndex = [];
            SecEndIndex = [];
            double SectionStart = SrcData[StartIndex];
            double SectionEnd = SrcData[StartIndex] + Delta;
            bool First = true;

            int FindStart = StartIndex;
            // For SrcData {0, 0.4, 0.8, 1.2, 1.6, 2.0}, indices 0 to 5 and Delta 1: window [0, 1)
            // holds indices 0 to 2, and index 3 (1.2) ends that section. The window then jumps to
            // [1.2, 2.2), and indices 3 to 5 form the second section, giving starts {0, 3} and
            // ends {3, 5}.
            for (int Index = StartIndex; Index <= EndIndex; Index++)
            {
                //구간시작점 찾기
                if (First == true && SectionStart <= SrcData[Index] && SrcData[Index] < SectionEnd)
                {
                    SecStartIndex.Add(Index);
                    SecEndIndex.Add(Index);

                    FindStart = Index;
                    First = false;
                }

                //구간끝점 찾기
                if (First == false)
                {
                    // The end index moves forward on every sample, so when a sample leaves the
                    // window the end points at that sample.
                    SecEndIndex[SecEndIndex.Count - 1] = Index;
                    if (SectionStart <= SrcData[Index] && SrcData[Index] < SectionEnd)
                    {
                        if (Index == EndIndex)
                        {
                            break;
                        }
                        continue;
                    }

                    if (Index == EndIndex)
                    {
                        break;
                    }

                    //탈출조건
                    if (Index == FindStart)
                    {
                        SecStartIndex = null;
                        SecEndIndex = null;
                        return false;
                    }

                    // When the next sample lies above SectionStart + Delta, the window restarts at
                    // the current sample, so with a positive Delta that sample is inside it.
                    // Otherwise the window slides forward by one Delta.
                    if (SectionStart + Delta < SrcData[Index + 1])
                    {
                        SectionStart = SrcData[Index];
                        SectionEnd = SrcData[Index] + Delta;
                    }
                    else
                    {
                        SectionStart += Delta;
                        SectionEnd += Delta;
                    }

                    // Index-- cancels the loop's increment, so the sample that closed the section
                    // is tested again against the new window and can open the next section.
                    First = true;
                    Index--;
                }
            }

            return true;
        }
        #endregion
        #endregion
    }
}
