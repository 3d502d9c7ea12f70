/*
 * Keeps the geometry of drawable shapes and turns it into drawing, hit testing and bounding boxes.
 * ShapeElement holds each point twice: as original coordinates in gOrgData and as shown
 * coordinates in gData, with one affine matrix per point in gAffineMat. Every move, resize or
 * reset edits a matrix and then sets the shown point to that matrix times the original point.
 * ShapeMark places DPI-scaled squares or circles around a list of centers, and ShapeFrame keeps
 * the axis-aligned box around a point set as four corners. All three record in a visibility flag
 * whether their last Draw succeeded, and Detect with the enUnVisibled mask refuses hits while that
 * flag is off, so Draw has to run before such detection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


namespace BradeRo
{
    #region-----ShapePoints-----
    /// <summary>
    /// Serializable point list; ShapeMark uses one per mark for two opposite corners, and
    /// ShapeFrame uses one for its four corners.
    /// </summary>
    [Serializable]
    public class ShapePoints
    {
        /// <summary>
        /// Public and replaceable: ShapeMark.SetData and ShapeFrame.SetData assign a new list here
        /// instead of filling the existing one.
        /// </summary>
        public List<DblPoint> Data = new List<DblPoint>();

        public ShapePoints()
        {
        }

        public ShapePoints Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        public void Clear()
        {
            Data.Clear();
        }
    }
    #endregion


    #region-----ShapeMark-----
    /// <summary>
    /// Draws a square or circle of fixed, DPI-scaled size around each given center and reports
    /// which one contains a point. SetData builds the marks, Draw paints them and sets gVisibled,
    /// and Detect uses square hit areas rebuilt from gMarkCenter rather than the drawn boxes.
    /// </summary>
    [Serializable]
    public class ShapeMark : IClone<ShapeMark>
    {
        /// <summary>
        /// True once Draw has painted at least one mark; ClearPoint and CanvasCleared reset it, and
        /// Detect with enUnVisibled refuses hits while it is false.
        /// </summary>
        private bool gVisibled = false;
        /// <summary>
        /// One ShapePoints per mark holding its top-left and bottom-right corners, kept
        /// index-aligned with gMarkCenter so index i in either list refers to the same mark.
        /// </summary>
        private readonly List<ShapePoints> gMark = new List<ShapePoints>();
        private readonly List<DblPoint> gMarkCenter = new List<DblPoint>();
        /// <summary>
        /// Style and size start as the transparent pen and the tip-mark type and size; Clear
        /// returns to these same defaults.
        /// </summary>
        private ShapePen gPenData = ShapePen_Transparent.Pen;
        private ShapeElementType gType = ShapePen_TipMark.Type;
        /// <summary>
        /// Edge length before DPI scaling; both SetData and GetDetectedMarkArea multiply it by the
        /// current DpiScale.
        /// </summary>
        private int gSize = ShapePen_TipMark.Size;

        public ShapeMark()
        {
        }

        /// <summary>
        /// Stores a new ShapePen built from the given one, not the caller's instance.
        /// </summary>
        public ShapeMark(ShapePen _Pen, ShapeElementType _Type, int _Size)
        {
            gPenData = new ShapePen(_Pen);
            gType = _Type;
            gSize = _Size;
        }

        public ShapeMark Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        public void Clear()
        {
            gPenData = ShapePen_Transparent.Pen;
            gType = ShapePen_TipMark.Type;
            gSize = ShapePen_TipMark.Size;
            ClearPoint();
        }

        /// <summary>
        /// Drops marks, centers and visibility but keeps pen, type and size, so SetData can rebuild
        /// the marks in the current style.
        /// </summary>
        private void ClearPoint()
        {
            gVisibled = false;
            foreach (var iVar in gMark)
            {
                iVar.Clear();
            }
            gMark.Clear();
            gMarkCenter.Clear();
        }

        /// <summary>
        /// Read-only view, so callers cannot add a center without a matching mark in gMark.
        /// </summary>
        public IList<DblPoint> MarkCenter { get { return gMarkCenter.AsReadOnly(); } }

        public void SetPen(ShapePen _Pen)
        {
            gPenData = new ShapePen(_Pen);
        }

        /// <summary>
        /// Replaces all marks with one per given point; returns false and keeps the old marks when
        /// the list is null or empty.
        /// </summary>
        public bool SetData(List<DblPoint> _Point)
        {
            if (_Point == null || _Point.Count == 0)
                return false;

            // Truncated to int, so gSize 7 with DpiScale 1.5 gives an edge of 10 (10.5 cut down).
            int size = (int)(gSize * AppInfo.AppSetting.DpiScale());

            ClearPoint();
            foreach (var iVar in _Point)
            {
                // size / 2 is integer division. With size 10, a center at (100, 50) gives corners
                // (95, 45) and (105, 55). With an odd size such as 7, the half is 3 and the box is
                // only 6 wide.
                DblPoint p1 = new DblPoint(iVar.X - size / 2, iVar.Y - size / 2);
                DblPoint p2 = new DblPoint(iVar.X + size / 2, iVar.Y + size / 2);
                var LoData = new List<DblPoint>() { p1, p2 };
                var LoPoint = new ShapePoints() { Data = LoData };
                gMark.Add(LoPoint);
                // Keeps the center itself so GetDetectedMarkArea can build hit areas without
                // reading the corners.
                gMarkCenter.Add(iVar);
            }
            return true;
        }

        public void CanvasCleared()
        {
            gVisibled = false;
        }

        /// <summary>
        /// Paints every mark at the given offset with the stored pen. Returns false when there are
        /// no marks, or at the first mark the helper fails to draw, in which case the later marks
        /// stay undrawn.
        /// </summary>
        public bool Draw(double OffsetX, double OffsetY, Graphics GraphicObj)
        {
            if (gMark.Count == 0)
                return false;

            // Reset first, so a Draw that fails on the very first mark leaves the marks counted as
            // not shown.
            gVisibled = false;

            for (int i = 0; i < gMark.Count; i++)
            {
                switch (gType)
                {
                    // Expands the two stored corners into four, in the order top-left, top-right,
                    // bottom-right, bottom-left, which is the same corner order ShapeFrame stores
                    // for ShapeElement_Rectangle.Draw.
                    case ShapeElementType.enRectangle:
                        {
                            var LoPoints = new List<DblPoint>
                            {
                                new DblPoint(gMark[i].Data[0].X, gMark[i].Data[0].Y),
                                new DblPoint(gMark[i].Data[1].X, gMark[i].Data[0].Y),
                                new DblPoint(gMark[i].Data[1].X, gMark[i].Data[1].Y),
                                new DblPoint(gMark[i].Data[0].X, gMark[i].Data[1].Y)
                            };
                            if (!ShapeElement_Rectangle.Draw(OffsetX, OffsetY, LoPoints, gPenData, GraphicObj))
                                return false;
                        }
                        break;
                    case ShapeElementType.enArc:
                        {
                            // The circle helper gets the two box corners directly, copied into a
                            // new list rather than the stored one.
                            var LoPoints = new List<DblPoint>(gMark[i].Data);
                            if (!ShapeElement_Arc.DrawCircle(OffsetX, OffsetY, LoPoints, gPenData, GraphicObj))
                                return false;
                        }
                        break;
                }
                // Set after every pass through the switch, including for a gType that matches
                // neither case.
                gVisibled = true;
            }
            return true;
        }

        /// <summary>
        /// Writes to DetectInfo.Index.Mark the index of the first mark whose hit area contains (X,
        /// Y), or -1. Returns false without touching DetectInfo when there are no marks or
        /// DetectInfo is null.
        /// </summary>
        public bool Detect(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gMark.Count == 0 || DetectInfo == null)
                return false;

            // With the enUnVisibled mask, marks that the last Draw did not paint cannot be hit.
            if (MaskType == ShapeMaskType.enUnVisibled && !gVisibled)
            {
                DetectInfo.Index.Mark = -1;
                return false;
            }

            if (!GetDetectedMarkArea(OffsetX, OffsetY, out var LoDetectData))
            {
                DetectInfo.Index.Mark = -1;
                return false;
            }

            // The first match wins, so where hit areas overlap the lower index is reported.
            for (int i = 0; i < LoDetectData.Count; i++)
            {
                // X and Y are truncated to int and compared against areas that already include the
                // offset, so they must be given in the same shifted coordinates used for drawing.
                if (LoDetectData[i].Contains((int)X, (int)Y))
                {
                    DetectInfo.Index.Mark = i;
                    return true;
                }
            }

            DetectInfo.Index.Mark = -1;
            return false;
        }

        /// <summary>
        /// Bounding box of all mark corners shifted by the offset. With no marks, or when
        /// Utility.GetMaxMin fails, the outputs are reset by Utility.ClearMaxMin and false is
        /// returned.
        /// </summary>
        public bool GetMaxMin(double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (gMark.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
            var LoData = new List<DblPoint>();
            foreach (var iVar in gMark)
            {
                // Two corners per mark are enough, because they are opposite corners of an
                // axis-aligned box.
                LoData.Add(new DblPoint(iVar.Data[0].X + OffsetX, iVar.Data[0].Y + OffsetY));
                LoData.Add(new DblPoint(iVar.Data[1].X + OffsetX, iVar.Data[1].Y + OffsetY));
            }
            if (!Utility.GetMaxMin(LoData, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one square hit area per center, shifted by the offset; DetectData is null and the
        /// result is false when there are no marks.
        /// </summary>
        private bool GetDetectedMarkArea(double OffsetX, double OffsetY, out List<Rectangle> DetectData)
        {
            if (gMark.Count == 0)
            {
                DetectData = null;
                return false;
            }

            DetectData = new List<Rectangle>();

            // The hit square is the DPI-scaled mark size widened by the pen width; for example,
            // gSize 20, DpiScale 1 and pen width 2 give 22.
            int size = (int)(gSize * AppInfo.AppSetting.DpiScale()) + gPenData.Width;
            // Compares the unscaled gSize. When it is below ShapeConst.DetectSize, the whole size,
            // pen width included, is replaced by that minimum.
            if (gSize < ShapeConst.DetectSize)
                size = ShapeConst.DetectSize;

            foreach (var iVar in gMarkCenter)
            {
                // With size 22, center (100, 50) and offset (10, 0), the square starts at (99,
                // 39): 100 - 11 + 10 and 50 - 11 + 0, truncated to int.
                var LoDetect = new Rectangle((int)(iVar.X - size / 2 + OffsetX), (int)(iVar.Y - size / 2 + OffsetY), size, size);
                DetectData.Add(LoDetect);
            }

            return true;
        }
    }
    #endregion


    #region-----ShapeFrame-----
    /// <summary>
    /// Keeps the axis-aligned bounding box of a point set as four corners and draws and hit-tests
    /// it through the rectangle helpers. Each public method except the pen and clear calls first
    /// checks that exactly four corners are stored, so an empty or cleared frame returns false.
    /// </summary>
    [Serializable]
    public class ShapeFrame : IClone<ShapeFrame>
    {
        /// <summary>
        /// Set by a successful Draw; Detect with enUnVisibled and DetectCrossPoint both require it.
        /// </summary>
        private bool gVisibled = false;
        /// <summary>
        /// readonly fixes only the ShapePoints reference; SetData still replaces its Data list.
        /// </summary>
        private readonly ShapePoints gFrame = new ShapePoints();
        private ShapePen gPenData = ShapePen_Transparent.Pen;

        public ShapeFrame()
        {
        }

        public ShapeFrame(ShapePen _Pen)
        {
            gPenData = new ShapePen(_Pen);
        }

        public ShapeFrame Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        public void Clear()
        {
            gPenData = ShapePen_Transparent.Pen;
            ClearPoint();
        }

        /// <summary>
        /// Keeps the pen; only the corners and the visibility flag are dropped.
        /// </summary>
        private void ClearPoint()
        {
            gVisibled = false;
            gFrame.Clear();
        }

        public void SetPen(ShapePen _Pen)
        {
            gPenData = new ShapePen(_Pen);
        }

        /// <summary>
        /// Needs at least two points; returns false and keeps the old frame when there are fewer or
        /// when Utility.GetMaxMin fails.
        /// </summary>
        public bool SetData(List<DblPoint> _Point)
        {
            if (_Point == null || _Point.Count < 2)
                return false;

            if (!Utility.GetMaxMin(_Point, out double MaxX, out double MinX, out double MaxY, out double MinY))
                return false;

            ClearPoint();
            // The corner order is (MinX, MinY), (MaxX, MinY), (MaxX, MaxY), (MinX, MaxY), and
            // GetMaxMin below reads the extents back by these positions. For example, points (3,
            // 8) and (1, 2) give (1, 2), (3, 2), (3, 8), (1, 8).
            gFrame.Data = new List<DblPoint>()
            {
                new DblPoint(MinX, MinY),
                new DblPoint(MaxX, MinY),
                new DblPoint(MaxX, MaxY),
                new DblPoint(MinX, MaxY),
            };
            return true;
        }

        public void CanvasCleared()
        {
            gVisibled = false;
        }

        public bool Draw(double OffsetX, double OffsetY, Graphics GraphicObj)
        {
            if (gFrame.Data.Count != 4)
                return false;

            // Cleared before drawing, so a failed draw leaves the frame counted as hidden.
            gVisibled = false;
            if (!ShapeElement_Rectangle.Draw(OffsetX, OffsetY, gFrame.Data, gPenData, GraphicObj))
                return false;
            gVisibled = true;

            return true;
        }

        /// <summary>
        /// Passes DetectInfo.Index.Data straight to the rectangle helper as its out parameter, so
        /// on that path the index comes only from the helper.
        /// </summary>
        public bool Detect(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gFrame.Data.Count != 4 || DetectInfo == null)
                return false;

            if (MaskType == ShapeMaskType.enUnVisibled && !gVisibled)
            {
                DetectInfo.Index.Data = -1;
                return false;
            }

            return ShapeElement_Rectangle.Detect(OffsetX, OffsetY, gFrame.Data, gPenData, X, Y, out DetectInfo.Index.Data);
        }

        /// <summary>
        /// Only a frame shown by the last Draw yields a cross point; the rectangle helper adjusts X
        /// and Y by ref.
        /// </summary>
        public bool DetectCrossPoint(double OffsetX, double OffsetY, int DataIndex, ref double X, ref double Y)
        {
            if (gFrame.Data.Count != 4 || !gVisibled)
                return false;

            return ShapeElement_Rectangle.DetectCrossPoint(OffsetX, OffsetY, gFrame.Data, DataIndex, ref X, ref Y);
        }

        /// <summary>
        /// Reads the extents directly from the corner order SetData stores instead of scanning the
        /// points; unlike ShapeMark.GetMaxMin, it applies no offset.
        /// </summary>
        public bool GetMaxMin(out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (gFrame.Data.Count != 4)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            MaxX = gFrame.Data[1].X;
            MinX = gFrame.Data[0].X;
            MaxY = gFrame.Data[2].Y;
            MinY = gFrame.Data[0].Y;
            return true;
        }
    }
    #endregion


    #region-----ShapeElement-----
    /// <summary>
    /// One shape of a given type. Its editing methods keep gData, gOrgData and gAffineMat
    /// index-aligned, and each transform sets gData[i] to a matrix times gOrgData[i] in homogeneous
    /// form (x, y, 1). gDataEnabled guards nearly every method: it turns true in the private
    /// SetData and false when the last point is removed or ClearPoint runs.
    /// </summary>
    [Serializable]
    public class ShapeElement : IClone<ShapeElement>
    {
        #region-----Value field-----
        private ShapeElementType gType;                                     //Shape type
        private ShapePen gPenData = ShapePen_Transparent.Pen;               //Drawing pen
        /// <summary>
        /// When true, SetPen sets the pen's Color to its FillColor.
        /// </summary>
        private bool gPenIsFill;                                            //Is fill pen

        private bool gDataEnabled;                                          //Is element data available
        private bool gVisibled;                                             //Is element displayed
        private List<DblPoint> gData = new List<DblPoint>();                //Element data
        /// <summary>
        /// Points the matrices act on; moves and resizes change only gData and the matrices, while
        /// ResetByData copies gData back into this list.
        /// </summary>
        private List<DblPoint> gOrgData = new List<DblPoint>();             //Element original data
        /// <summary>
        /// Each matrix is read as 3 x 3, with the linear part in [0,0], [0,1], [1,0], [1,1] and the
        /// translation in [0,2], [1,2]. An arc gets four matrices; other types get one per point.
        /// </summary>
        private List<Matrix<double>> gAffineMat = new List<Matrix<double>>();//Element affine matrix
        #endregion


        #region-----Construction / Destruction-----
        public ShapeElement()
        {
        }

        /// <summary>
        /// Builds a loaded element; when the pen or data is null, or the data is empty, the element
        /// stays disabled.
        /// </summary>
        public ShapeElement(ShapeElementType _Type, List<DblPoint> _Data, ShapePen _Pen, bool _PenIsFill)
        {
            SetData(_Type, _Pen, _PenIsFill, _Data);
        }

        public ShapeElement Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        /// <summary>
        /// Clears the current pen object in place, then drops type, points, matrices and both
        /// flags.
        /// </summary>
        public void Clear()
        {
            gPenData.Clear();
            gPenIsFill = false;
            ClearPoint();
        }

        /// <summary>
        /// Also resets gType to enNon, so afterwards every type switch in this class falls to its
        /// default branch.
        /// </summary>
        private void ClearPoint()
        {
            gType = ShapeElementType.enNon;
            gData.Clear();
            gOrgData.Clear();
            gAffineMat.Clear();
            gDataEnabled = false;
            gVisibled = false;
        }
        #endregion


        #region-----Property-----
        public ShapeElementType Type { get { return gType; } }
        /// <summary>
        /// Hands out a new ShapePen built from the stored one, not the stored instance.
        /// </summary>
        public ShapePen PenData { get { return new ShapePen(gPenData); } }
        public bool PenIsFill { get { return gPenIsFill; } }
        /// <summary>
        /// The lists cannot be changed through these views, but the DblPoint items are the stored
        /// objects.
        /// </summary>
        public IList<DblPoint> Data { get { return gData.AsReadOnly(); } }
        public IList<DblPoint> OrgData { get { return gOrgData.AsReadOnly(); } }
        public IList<Matrix<double>> AffineMat { get { return gAffineMat.AsReadOnly(); } }

        public bool DataEnabled { get { return gDataEnabled; } }

        /// <summary>
        /// Draw also overwrites this with the result of each draw.
        /// </summary>
        public bool Visibled { get { return gVisibled; } set { gVisibled = value; } }
        #endregion


        #region-----Public setting method-----
        /// <summary>
        /// A non-fill pen is taken in for every type except enConnect, which keeps its pen. A fill
        /// pen is taken in for any type and then drawn in its fill color.
        /// </summary>
        public void SetPen(ShapePen _Pen)
        {
            if (!gPenIsFill && gType != ShapeElementType.enConnect)
            {
                //Deep copying
                var LoPenData = new ShapePen(_Pen);
                gPenData.Clear();
                gPenData = LoPenData;
            }

            // This separate check lets a fill element of any type, enConnect included, take the
            // new pen.
            if (gPenIsFill)
            {
                var LoPenData = new ShapePen(_Pen);
                gPenData.Clear();
                gPenData = LoPenData;
                gPenData.Color = gPenData.FillColor;
            }
        }

        /// <summary>
        /// Changes the stored pen in place, so the change lasts until SetPen or SetData replaces
        /// the pen.
        /// </summary>
        public void SetFillMask(bool Mask)
        {
            gPenData.FillMask = Mask;
        }

        /// <summary>
        /// Loads type, pen and points into separate copies for gData and gOrgData. Each point gets
        /// the start matrix from Matrix&lt;double&gt;.GetUnit(3, 1), the same one AddData,
        /// SetData(int) and ResetByData use.
        /// </summary>
        private bool SetData(ShapeElementType _Type, ShapePen _PenData, bool _PenIsFill, List<DblPoint> _Data)
        {
            if (_PenData == null || _Data == null || _Data.Count == 0)
                return false;

            // Cleared first, so matrices from an earlier load do not remain in gAffineMat.
            ClearPoint();

            gType = _Type;
            //Deep copying
            gPenData = _PenData.Clone();
            gPenIsFill = _PenIsFill;
            gData = Utility_List<DblPoint>.Copy(_Data);
            gOrgData = Utility_List<DblPoint>.Copy(_Data);
            gDataEnabled = true;

            // An arc gets exactly four matrices whatever its point count. Points from index 4 on
            // are never transformed by Affine, and AffineResize recomputes gData[4].X separately.
            int size = gOrgData.Count;
            if (gType == ShapeElementType.enArc)
                size = 4;

            for (int i = 0; i < size; i++)
            {
                gAffineMat.Add(new Matrix<double>(Matrix<double>.GetUnit(3, 1)));
            }
            return true;
        }

        /// <summary>
        /// Appends to all three lists at once to keep them index-aligned. It is refused for arcs
        /// and for a disabled element, so an element emptied by RemoveData cannot be refilled this
        /// way.
        /// </summary>
        public bool AddData(DblPoint _Data)
        {
            if (!gDataEnabled)
                return false;
            if (gType == ShapeElementType.enArc)
                return false;

            //Deep copying
            gData.Add(new DblPoint(_Data));
            gOrgData.Add(new DblPoint(_Data));
            gAffineMat.Add(new Matrix<double>(Matrix<double>.GetUnit(3, 1)));
            return true;
        }

        /// <summary>
        /// Removes the same index from all three lists; refused for arcs. Removing the last point
        /// disables the element.
        /// </summary>
        public bool RemoveData(int DataIndex)
        {
            if (!gDataEnabled)
                return false;
            if (gType == ShapeElementType.enArc)
                return false;
            if (DataIndex < 0 || DataIndex >= gData.Count)
                return false;

            gData.RemoveAt(DataIndex);
            gOrgData.RemoveAt(DataIndex);
            gAffineMat.RemoveAt(DataIndex);
            if (gData.Count == 0)
                gDataEnabled = false;
            return true;
        }

        /// <summary>
        /// Replaces one point and restarts its matrix, so the new point becomes both the original
        /// and the shown position. The bound uses gAffineMat.Count, which limits an arc to its
        /// first four points.
        /// </summary>
        public bool SetData(int DataIndex, DblPoint _Data)
        {
            if (!gDataEnabled)
                return false;
            if (DataIndex < 0 || DataIndex >= gAffineMat.Count)
                return false;

            //Deep copying
            gData[DataIndex] = new DblPoint(_Data);
            gOrgData[DataIndex] = new DblPoint(_Data);
            gAffineMat[DataIndex] = new Matrix<double>(Matrix<double>.GetUnit(3, 1));
            return true;
        }

        /// <summary>
        /// Gets the tip-mark points from the helper for the element's type; enConnect and unlisted
        /// types return enNon, null and false.
        /// </summary>
        public bool GetTipMarkData(out ShapeElementType _Type, out List<DblPoint> _Data)
        {
            if (!gDataEnabled)
            {
                _Type = ShapeElementType.enNon;
                _Data = null;
                return false;
            }

            _Type = gType;
            switch (gType)
            {
                case ShapeElementType.enDot:
                    return ShapeElement_Dot.GetTipMarkData(this, out _Data);
                case ShapeElementType.enLine:
                    return ShapeElement_Line.GetTipMarkData(this, out _Data);
                case ShapeElementType.enRectangle:
                    return ShapeElement_Rectangle.GetTipMarkData(this, out _Data);
                case ShapeElementType.enPolygon:
                    return ShapeElement_Polygon.GetTipMarkData(this, out _Data);
                case ShapeElementType.enClosedPolygon:
                    return ShapeElement_ClosedPolygon.GetTipMarkData(this, out _Data);
                case ShapeElementType.enArc:
                    return ShapeElement_Arc.GetTipMarkData(this, out _Data);
                case ShapeElementType.enPolygonExp:
                    return ShapeElement_PolygonExp.GetTipMarkData(this, out _Data);
                default:
                    _Type = ShapeElementType.enNon;
                    _Data = null;
                    return false;
            }
        }

        /// <summary>
        /// Same dispatch for connection marks; enConnect again falls to the default branch.
        /// </summary>
        public bool GetConnectMarkData(out ShapeElementType _Type, out List<DblPoint> _Data)
        {
            if (!gDataEnabled)
            {
                _Type = ShapeElementType.enNon;
                _Data = null;
                return false;
            }

            _Type = gType;
            switch (gType)
            {
                case ShapeElementType.enDot:
                    return ShapeElement_Dot.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enLine:
                    return ShapeElement_Line.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enRectangle:
                    return ShapeElement_Rectangle.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enPolygon:
                    return ShapeElement_Polygon.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enClosedPolygon:
                    return ShapeElement_ClosedPolygon.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enArc:
                    return ShapeElement_Arc.GetConnectMarkData(this, out _Data);
                case ShapeElementType.enPolygonExp:
                    return ShapeElement_PolygonExp.GetConnectMarkData(this, out _Data);
                default:
                    _Type = ShapeElementType.enNon;
                    _Data = null;
                    return false;
            }
        }

        /// <summary>
        /// Bakes the current shown points into the originals and restarts every matrix. gData stays
        /// where it is, and later transforms start from it. Unlike most methods here, it does not
        /// check gDataEnabled.
        /// </summary>
        public void ResetByData()
        {
            gOrgData = Utility_List<DblPoint>.Copy(gData);
            gAffineMat = new List<Matrix<double>>();
            int size = gOrgData.Count;
            if (gType == ShapeElementType.enArc)
                size = 4;

            for (int i = 0; i < size; i++)
            {
                gAffineMat.Add(new Matrix<double>(Matrix<double>.GetUnit(3, 1)));
            }
        }
        #endregion


        #region-----Public draw method-----
        public bool Draw(double OffsetX, double OffsetY, Graphics GraphicObj)
        {
            if (!gDataEnabled)
                return false;

            //If the drawing action fails (out of display range)
            //it will jump out immediately and does not determine the element data correctly.
            gVisibled = DrawElement(OffsetX, OffsetY, GraphicObj);
            return gVisibled;
        }

        /// <summary>
        /// enConnect shares the dot drawing; types without a case are never drawn and so stay
        /// hidden after Draw.
        /// </summary>
        private bool DrawElement(double OffsetX, double OffsetY, Graphics GraphicObj)
        {
            if (!gDataEnabled)
                return false;

            switch (gType)
            {
                case ShapeElementType.enDot:        //20230130 (DrawPointAsLine) 由点改为线端(竖排,不含MaskSize)
                    return ShapeElement_Dot.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enConnect:
                    return ShapeElement_Dot.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enLine:
                    return ShapeElement_Line.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enRectangle:
                    return ShapeElement_Rectangle.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enPolygon:
                    return ShapeElement_Polygon.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enClosedPolygon:
                    return ShapeElement_ClosedPolygon.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enArc:
                    return ShapeElement_Arc.Draw(OffsetX, OffsetY, this, GraphicObj);
                case ShapeElementType.enPolygonExp:
                    return ShapeElement_PolygonExp.Draw(OffsetX, OffsetY, this, GraphicObj);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Overwrites every matrix with a plain scale and translation, dropping earlier moves,
        /// resizes and off-diagonal terms, then recomputes all shown points. For example, ScaleX 2,
        /// ScaleY 2, OffsetX 10 and OffsetY 0 map the original point (5, 3) to (20, 6).
        /// </summary>
        public bool AffineReset(double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            if (!gDataEnabled)
                return false;

            foreach (Matrix<double> Mat in gAffineMat)
            {
                Mat.Data[0, 0] = ScaleX;
                Mat.Data[1, 1] = ScaleY;
                Mat.Data[0, 1] = 0;
                Mat.Data[1, 0] = 0;

                Mat.Data[0, 2] = OffsetX;
                Mat.Data[1, 2] = OffsetY;
            }

            // Recomputes only after all matrices are set, using the stored matrices themselves.
            for (int i = 0; i < gAffineMat.Count; i++)
            {
                Affine(i, gAffineMat[i]);
            }
            return true;
        }

        /// <summary>
        /// Changes every stored matrix for a canvas view change. With ResetCanvasScale false, a
        /// shown point p becomes (p - offset) * scale; with true, it becomes p / scale + offset, so
        /// the two branches undo each other. For example, ScaleX 2 and OffsetX 10 turn x 30 into
        /// (30 - 10) * 2 = 40, and the true branch then gives 40 / 2 + 10 = 30.
        /// </summary>
        public bool AffineSet(bool ResetCanvasScale, double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            if (!gDataEnabled)
                return false;

            foreach (Matrix<double> Mat in gAffineMat)
            {
                // The order matters: resizing before moving here, and moving before resizing
                // below, is what makes the branches inverses.
                if (ResetCanvasScale)
                {
                    AffineResize(Mat, 0, 0, 1 / ScaleX, 1 / ScaleY);
                    AffineMove(Mat, OffsetX, OffsetY);
                }
                else
                {
                    AffineMove(Mat, -OffsetX, -OffsetY);
                    AffineResize(Mat, 0, 0, ScaleX, ScaleY);
                }
            }

            for (int i = 0; i < gAffineMat.Count; i++)
            {
                Affine(i, gAffineMat[i]);
            }

            return true;
        }

        /// <summary>
        /// Moves every point with the same shift. It stops at the first failing point, leaving the
        /// earlier points already moved, and covers four points for an arc.
        /// </summary>
        public bool AffineMove(ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (!gDataEnabled)
                return false;

            int size = gAffineMat.Count;
            if (gType == ShapeElementType.enArc)
                size = 4;
            for (int i = 0; i < size; i++)
            {
                if (!AffineMove(i, AffineType, DiffX, DiffY, ParentX, ParentY))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for a disabled element, an index outside the matrices, or an arc index of
        /// 4 or more.
        /// </summary>
        public bool AffineMove(int DataIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (!gDataEnabled)
                return false;
            if (DataIndex < 0 || DataIndex >= gAffineMat.Count)
                return false;
            if (gType == ShapeElementType.enArc && DataIndex >= 4)
                return false;

            // For enUpdate, enOrgMove and enUpdatePointMove the stored matrix is changed, so the
            // move persists. enTemporary moves a clone, so gData shows the moved point but the
            // next Affine from gAffineMat drops that move.
            Matrix<double> LoAffine;
            switch (AffineType)
            {
                case ShapeAffineType.enUpdate:
                case ShapeAffineType.enOrgMove:
                case ShapeAffineType.enUpdatePointMove:
                    LoAffine = gAffineMat[DataIndex];
                    // When dragging an arc point, the shift comes from
                    // ShapeElement_Utility.GetArcPointMove, given ParentX and ParentY + DiffY. The
                    // incoming DiffX is not passed, and the returned point replaces both shifts.
                    // If the helper fails, nothing moves.
                    if (gType == ShapeElementType.enArc && AffineType == ShapeAffineType.enUpdatePointMove)
                    {
                        if (!ShapeElement_Utility.GetArcPointMove(DataIndex, 0, 0, this, ParentX, ParentY + DiffY, out var LoPoint))
                            return false;
                        DiffX = LoPoint.X;
                        DiffY = LoPoint.Y;
                    }
                    AffineMove(LoAffine, DiffX, DiffY);
                    break;
                default:
                    LoAffine = gAffineMat[DataIndex].Clone();
                    AffineMove(LoAffine, DiffX, DiffY);
                    break;
            }

            // Recomputes the shown point from the original with either the stored matrix or the
            // temporary clone.
            if (!Affine(DataIndex, LoAffine))
                return false;
            return true;
        }

        /// <summary>
        /// Adding to the translation column shifts the shown point by exactly (DiffX, DiffY) at any
        /// scale, because Affine adds [0,2] and [1,2] after the linear part.
        /// </summary>
        private void AffineMove(Matrix<double> Mat, double DiffX, double DiffY)
        {
            Mat.Data[0, 2] += DiffX;
            Mat.Data[1, 2] += DiffY;
        }

        /// <summary>
        /// Scales every point about (OriginX, OriginY), stopping at the first failure with the
        /// earlier points already scaled.
        /// </summary>
        public bool AffineResize(ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (!gDataEnabled)
                return false;

            int size = gAffineMat.Count;
            if (gType == ShapeElementType.enArc)
                size = 4;
            for (int i = 0; i < size; i++)
            {
                if (!AffineResize(i, AffineType, OriginX, OriginY, ScaleX, ScaleY))
                    return false;
            }

            // For an arc, the fifth entry's X is recomputed by GetArcRotate from the scaled
            // points. This needs at least five points and runs only here, not in a single-point
            // resize or in moves.
            if (gType == ShapeElementType.enArc)
                gData[4].X = ShapeElement_Utility.GetArcRotate(this);

            return true;
        }

        /// <summary>
        /// Same index checks as the single-point AffineMove.
        /// </summary>
        public bool AffineResize(int DataIndex, ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (!gDataEnabled)
                return false;
            if (DataIndex < 0 || DataIndex >= gAffineMat.Count)
                return false;
            if (gType == ShapeElementType.enArc && DataIndex >= 4)
                return false;

            // Same persistence rule as in AffineMove. enUpdate, enOrgMove and enUpdatePointMove
            // keep the scale in gAffineMat. enTemporary scales a clone just to refresh gData.
            Matrix<double> LoAffine;
            switch (AffineType)
            {
                case ShapeAffineType.enUpdate:
                case ShapeAffineType.enOrgMove:
                case ShapeAffineType.enUpdatePointMove:
                    LoAffine = gAffineMat[DataIndex];
                    AffineResize(LoAffine, OriginX, OriginY, ScaleX, ScaleY);
                    break;
                default:
                    LoAffine = gAffineMat[DataIndex].Clone();
                    AffineResize(LoAffine, OriginX, OriginY, ScaleX, ScaleY);
                    break;
            }

            // Applied to the matrix Affine uses next, so a stored matrix is corrected for good,
            // and a clone only for this recompute.
            CheckMatScale(ScaleX, ScaleY, LoAffine);

            if (!Affine(DataIndex, LoAffine))
                return false;
            return true;
        }

        /// <summary>
        /// Scales about an origin by shifting the translation to it, scaling the diagonal and
        /// translation, and shifting back: t' = (t - o) * s + o. For example, with tx 10, origin 4
        /// and scale 2, tx becomes 16 and [0,0] goes from 1 to 2. Original x 3, shown at 13, then
        /// lands at 2 * 3 + 16 = 22, which equals (13 - 4) * 2 + 4.
        /// </summary>
        private void AffineResize(Matrix<double> Mat, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            Mat.Data[0, 2] -= OriginX;
            Mat.Data[1, 2] -= OriginY;

            Mat.Data[0, 0] *= ScaleX;
            Mat.Data[1, 1] *= ScaleY;

            Mat.Data[0, 2] *= ScaleX; //[0,2]=tx
            Mat.Data[1, 2] *= ScaleY; //[1,2]=ty

            Mat.Data[0, 2] += OriginX;
            Mat.Data[1, 2] += OriginY;
        }

        /// <summary>
        /// Sets gData[DataIndex] to Mat times (orgX, orgY, 1), keeping the first two rows. It never
        /// stores Mat in gAffineMat, so the caller decides whether the change persists.
        /// </summary>
        private bool Affine(int DataIndex, Matrix<double> Mat)
        {
            if (!gDataEnabled)
                return false;
            if (DataIndex < 0 || DataIndex >= gAffineMat.Count)
                return false;

            switch (gType)
            {
                // A line transforms only its first two points; higher indexes return false.
                case ShapeElementType.enLine:
                    {
                        if (DataIndex >= 2)
                            return false;
                        double[,] Source = new double[3, 1] { { gOrgData[DataIndex].X }, { gOrgData[DataIndex].Y }, { 1 } };
                        double[,] Result = Mat.Mul(Source);
                        gData[DataIndex].X = Result[0, 0];
                        gData[DataIndex].Y = Result[1, 0];
                    }
                    break;
                // Rectangles, like arcs below, are limited to four points.
                case ShapeElementType.enRectangle:
                    {
                        if (DataIndex >= 4)
                            return false;
                        double[,] Source = new double[3, 1] { { gOrgData[DataIndex].X }, { gOrgData[DataIndex].Y }, { 1 } };
                        double[,] Result = Mat.Mul(Source);
                        gData[DataIndex].X = Result[0, 0];
                        gData[DataIndex].Y = Result[1, 0];
                    }
                    break;
                case ShapeElementType.enPolygon:
                // Polygons are limited only by the number of original points.
                case ShapeElementType.enClosedPolygon:
                    {
                        if (DataIndex >= gOrgData.Count)
                            return false;
                        double[,] Source = new double[3, 1] { { gOrgData[DataIndex].X }, { gOrgData[DataIndex].Y }, { 1 } };
                        double[,] Result = Mat.Mul(Source);
                        gData[DataIndex].X = Result[0, 0];
                        gData[DataIndex].Y = Result[1, 0];
                    }
                    break;
                case ShapeElementType.enArc:
                    {
                        if (DataIndex >= 4)
                            return false;
                        double[,] Source = new double[3, 1] { { gOrgData[DataIndex].X }, { gOrgData[DataIndex].Y }, { 1 } };
                        double[,] Result = Mat.Mul(Source);
                        gData[DataIndex].X = Result[0, 0];
                        gData[DataIndex].Y = Result[1, 0];
                    }
                    break;
                // Dots, enConnect, enPolygonExp and any other type have no limit beyond the matrix
                // count checked above.
                case ShapeElementType.enDot:
                default:
                    {
                        double[,] Source = new double[3, 1] { { gOrgData[DataIndex].X }, { gOrgData[DataIndex].Y }, { 1 } };
                        double[,] Result = Mat.Mul(Source);
                        gData[DataIndex].X = Result[0, 0];
                        gData[DataIndex].Y = Result[1, 0];
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 矩阵精度问题:ScaleX/ScaleY负数转正数时差0.0002,导致当取镜头边界时'一拉就到底'!故解决如下
        /// </summary>
        private void CheckMatScale(double ScaleX, double ScaleY, Matrix<double> Mat)
        {
            // A diagonal term whose magnitude has fallen below EPS is replaced by EPS with the
            // sign of the requested scale, rounded through float. The term therefore stays
            // non-zero, and a later resize can still grow it. For example, ScaleX -1 leaving [0,0]
            // at 0 sets it to -EPS, while ScaleX 0 gives +EPS.
            double EPS = DoubleUtil.EPS;
            double LoFixX = EPS;

            if (ScaleX < 0)
                LoFixX = -LoFixX;
            double LoFixY = EPS;
            if (ScaleY < 0)
                LoFixY = -LoFixY;

            if (Math.Abs(Mat.Data[0, 0]) < EPS)
                Mat.Data[0, 0] = (float)LoFixX;
            if (Math.Abs(Mat.Data[1, 1]) < EPS)
                Mat.Data[1, 1] = (float)LoFixY;
        }
        #endregion


        #region-----Public detect method-----
        /// <summary>
        /// Returns false without changing DetectInfo when the element is disabled or DetectInfo is
        /// null. Otherwise Index.Data ends as the hit index or -1.
        /// </summary>
        public bool Detect(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (!gDataEnabled || DetectInfo == null)
                return false;

            if (MaskType == ShapeMaskType.enUnVisibled && !gVisibled)
            {
                DetectInfo.Index.Data = -1;
                return false;
            }

            if (DetectElement(OffsetX, OffsetY, X, Y, DetectInfo))
                return true;

            DetectInfo.Index.Data = -1;
            return false;
        }

        /// <summary>
        /// Each helper writes the hit index straight into DetectInfo.Index.Data; enConnect elements
        /// and types without a case are never hit.
        /// </summary>
        private bool DetectElement(double OffsetX, double OffsetY, double X, double Y, ShapeInfo DetectInfo)
        {
            if (!gDataEnabled || DetectInfo == null)
                return false;

            bool flag = false;
            switch (gType)
            {
                case ShapeElementType.enDot:
                    flag = ShapeElement_Dot.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enConnect:
                    flag = false;
                    break;
                case ShapeElementType.enLine:
                    flag = ShapeElement_Line.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enRectangle:
                    flag = ShapeElement_Rectangle.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enPolygon:
                    flag = ShapeElement_Polygon.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enClosedPolygon:
                    flag = ShapeElement_ClosedPolygon.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enArc:
                    flag = ShapeElement_Arc.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
                case ShapeElementType.enPolygonExp:
                    flag = ShapeElement_PolygonExp.Detect(OffsetX, OffsetY, this, X, Y, out DetectInfo.Index.Data);
                    break;
            }
            return flag;
        }

        /// <summary>
        /// Only shown elements give a cross point. The dot and arc helpers ignore DataIndex, and
        /// the helper adjusts X and Y by ref.
        /// </summary>
        public bool DetectCrossPoint(double OffsetX, double OffsetY, int DataIndex, ref double X, ref double Y)
        {
            if (!gDataEnabled || !gVisibled)
                return false;

            switch (gType)
            {
                case ShapeElementType.enDot:
                    return ShapeElement_Dot.DetectCrossPoint(OffsetX, OffsetY, this, ref X, ref Y);
                case ShapeElementType.enConnect:
                    return false;
                case ShapeElementType.enLine:
                    return ShapeElement_Line.DetectCrossPoint(OffsetX, OffsetY, this, DataIndex, ref X, ref Y);
                case ShapeElementType.enRectangle:
                    return ShapeElement_Rectangle.DetectCrossPoint(OffsetX, OffsetY, this, DataIndex, ref X, ref Y);
                case ShapeElementType.enPolygon:
                    return ShapeElement_Polygon.DetectCrossPoint(OffsetX, OffsetY, this, DataIndex, ref X, ref Y);
                case ShapeElementType.enClosedPolygon:
                    return ShapeElement_ClosedPolygon.DetectCrossPoint(OffsetX, OffsetY, this, DataIndex, ref X, ref Y);
                case ShapeElementType.enArc:
                    return ShapeElement_Arc.DetectCrossPoint(OffsetX, OffsetY, this, ref X, ref Y);
                case ShapeElementType.enPolygonExp:
                    return ShapeElement_PolygonExp.DetectCrossPoint(OffsetX, OffsetY, this, DataIndex, ref X, ref Y);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Bounds come from the helper for the type, with Original passed through and enConnect
        /// using the dot helper. Disabled elements and unlisted types get cleared outputs and
        /// false.
        /// </summary>
        public bool GetMaxMin(bool Original, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (!gDataEnabled)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            switch (gType)
            {
                case ShapeElementType.enDot:
                    return ShapeElement_Dot.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enConnect:
                    return ShapeElement_Dot.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enLine:
                    return ShapeElement_Line.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enRectangle:
                    return ShapeElement_Rectangle.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enPolygon:
                    return ShapeElement_Polygon.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enClosedPolygon:
                    return ShapeElement_ClosedPolygon.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enArc:
                    return ShapeElement_Arc.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                case ShapeElementType.enPolygonExp:
                    return ShapeElement_PolygonExp.GetMaxMin(Original, OffsetX, OffsetY, this, out MaxX, out MinX, out MaxY, out MinY);
                default:
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
            }
        }
        #endregion
    }
    #endregion
}
