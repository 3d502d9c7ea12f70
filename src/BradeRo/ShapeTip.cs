/*
 * Holds one drawable shape made of ShapeElement objects, with the editing aids built from them:
 * per-element tip marks, a bounding frame, eight frame marks, connection marks, an optional
 * background image and a text box. UpdateData rebuilds every aid from the element list. SetData,
 * AddData and RemoveData end by calling it. SetFrameData builds its frame from bounds the caller
 * supplies, and the Affine methods change only the elements. For closed elements, SetTipRegion
 * rasterizes the outlines into a GDI+ Region and caches it with the shape's relative points, so
 * later calls can reuse or shift the region instead of redrawing it. Draw, Detect and GetMaxMin
 * each dispatch on ShapeTipComponent to the matching part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BradeRo
{
    /// <summary>
    /// The fields marked NonSerialized below are the live GDI+ regions and the text box control;
    /// Clone copies the regions itself after DeepClone and leaves the control unset.
    /// </summary>
    [Serializable]
    public class ShapeTip : IClone<ShapeTip>
    {
        private bool gSelect;
        private ShapeTextType gTextType;
        /// <summary>
        /// Owned copy of the bitmap given to SetBackImage; it is disposed whenever it is replaced
        /// or the tip is cleared.
        /// </summary>
        private Bitmap gBackImage;
        /// <summary>
        /// Last stretched copy of the background, sized to the client rectangle at the time.
        /// DrawBackImage reuses it while the shape is moved or resized, and replaces it when a
        /// normal draw or the end of a deformation rescales an image.
        /// </summary>
        private Bitmap gBackImageOld;
        private bool gBackImageStretch;
        /// <summary>
        /// Only stored and returned through DeformDir; no other code in this class reads it.
        /// </summary>
        private ShapeDirection gDeformDir = ShapeDirection.enFree;

        private TextBoxData gTextBoxData = new TextBoxData();

        [NonSerialized]
        private Control gTextBoxControl;

        [NonSerialized]
        private Region gRegClient;

        [NonSerialized]
        private Region gRegBody;

        [NonSerialized]
        private Region gRegGraphicObj;

        /// <summary>
        /// This field and the four after it are the keys CheckSameRegion compares to decide whether
        /// the cached regions can be reused as they are, only shifted, or must be rebuilt.
        /// </summary>
        private DblPoint gRegClientOfs;

        private DblPoint gRegClientOrg;

        private DblPoint gRegDataOrg;

        /// <summary>
        /// Points of the closed elements relative to their common minimum corner, so a shape that
        /// has only moved compares equal.
        /// </summary>
        private List<DblPoint> gRegData;

        private int gRegPenWidth;

        /// <summary>
        /// Rounded bounds of gRegClient; it starts empty, so the width and height checks in the
        /// drawing code fail until a region has been built.
        /// </summary>
        private RectangleF gRegClientRect = new Rectangle();

        /// <summary>
        /// When true, SetTipRegion builds no region and clears any existing one, so no fill,
        /// background or text is drawn.
        /// </summary>
        public bool RubberTip;

        /// <summary>
        /// Set by SetTextBox; nothing in this class sets it back to false.
        /// </summary>
        public bool TextBoxEnabled;

        private List<ShapeElement> gElements = new List<ShapeElement>();

        /// <summary>
        /// One mark per element that supplies tip mark data, so this list can be shorter than
        /// gElements; GetElementIndexOfMark maps a mark back to its element.
        /// </summary>
        private readonly List<ShapeMark> gElementsMark = new List<ShapeMark>();

        private ShapeFrame gFrame = new ShapeFrame();

        /// <summary>
        /// Eight marks on the frame's corners and edge midpoints, built by SetFrameMark or
        /// SetFrameData.
        /// </summary>
        private ShapeMark gFrameMark = new ShapeMark();

        /// <summary>
        /// One mark per element that supplies connect mark data; its indices need not match element
        /// indices.
        /// </summary>
        private readonly List<ShapeMark> gConnectMark = new List<ShapeMark>();

        /// <summary>
        /// The pens for the derived parts start from the ShapePen_* defaults and are replaced
        /// through SetPen; UpdateData builds the marks and the frame with them.
        /// </summary>
        private ShapePen gTipMarkPen = ShapePen_TipMark.Pen;

        private ShapePen gFramePen = ShapePen_Frame.Pen;

        private ShapePen gFrameMarkPen = ShapePen_FrameMark.Pen;

        private ShapePen gConnectMarkTipPen = ShapePen_ConnectMarkTip.Pen;

        public string Name = "";

        public ShapeTip()
        {
            // 何もしない
        }

        /// <summary>
        /// The result of SetData is ignored, so a null or empty list leaves the tip empty.
        /// </summary>
        public ShapeTip(List<ShapeElement> _Elements)
        {
            SetData(_Elements);
        }

        /// <summary>
        /// Returns a deep copy. Each region and the text box data are cloned separately so the copy
        /// owns its own GDI+ objects, and the copy starts without a text box control.
        /// </summary>
        public ShapeTip Clone()
        {
            var Obj = Utility_Object.DeepClone(this);

            if (gRegClient is not null)
            {
                Obj.gRegClient = gRegClient.Clone();
            }

            if (gRegBody is not null)
            {
                Obj.gRegBody = gRegBody.Clone();
            }

            if (gRegGraphicObj is not null)
            {
                Obj.gRegGraphicObj = gRegGraphicObj.Clone();
            }

            if (gTextBoxData is not null)
            {
                Obj.gTextBoxData = gTextBoxData.Clone();
            }

            Obj.gTextBoxControl = null;

            return Obj;
        }

        /// <summary>
        /// Resets the content and every derived part. The pens, Name, RubberTip and the attached
        /// text box control are kept.
        /// </summary>
        public void Clear()
        {
            gSelect = false;

            ClearBackImage();
            ClearTextBox();
            ClearTipRegion();
            ClearElements();
            ClearElementsMark();
            ClearFrame();
            ClearFrameMark();
            ClearConnectMark();
        }

        /// <summary>
        /// Disposes both the original and the stretched cache, because the cache was scaled from
        /// the image being dropped.
        /// </summary>
        private void ClearBackImage()
        {
            gBackImage?.Dispose();
            gBackImageOld?.Dispose();

            gBackImage = null;
            gBackImageOld = null;
        }

        private void ClearTextBox()
        {
            gTextBoxData?.Clear();
        }

        /// <summary>
        /// All three regions go together, so the null checks elsewhere on any one of them imply the
        /// others are gone as well.
        /// </summary>
        private void ClearTipRegion()
        {
            if (gRegClient is not null)
            {
                gRegClient.Dispose();
            }

            gRegClient = null;

            if (gRegBody is not null)
            {
                gRegBody.Dispose();
            }

            gRegBody = null;

            if (gRegGraphicObj is not null)
            {
                gRegGraphicObj.Dispose();
            }

            gRegGraphicObj = null;
        }

        /// <summary>
        /// Each element is cleared before the list is emptied.
        /// </summary>
        private void ClearElements()
        {
            var localEnumerator = gElements.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                Ele.Clear();
            }

            gElements.Clear();
        }

        private void ClearElementsMark()
        {
            var localEnumerator = gElementsMark.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Mark = localEnumerator.Current;
                Mark.Clear();
            }

            gElementsMark.Clear();
        }

        private void ClearFrame()
        {
            gFrame.Clear();
        }

        private void ClearFrameMark()
        {
            gFrameMark.Clear();
        }

        private void ClearConnectMark()
        {
            var localEnumerator = gConnectMark.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Mark = localEnumerator.Current;
                Mark.Clear();
            }

            gConnectMark.Clear();
        }

        public bool Select
        {
            get
            {
                return gSelect;
            }

            set
            {
                gSelect = value;
            }
        }


        public ShapeTextType TextType
        {
            get
            {
                return gTextType;
            }

            set
            {
                gTextType = value;
            }
        }

        public ShapeDirection DeformDir
        {
            get
            {
                return gDeformDir;
            }

            set
            {
                gDeformDir = value;
            }
        }

        /// <summary>
        /// Returns the stored bitmap itself, not a copy, so it stays owned by the tip.
        /// </summary>
        public Bitmap BackImage_Ref
        {
            get
            {
                return gBackImage;
            }
        }
        public bool BackImageStretch
        {
            get
            {
                return gBackImageStretch;
            }
        }

        public RectangleF RegClientRect
        {
            get
            {
                return gRegClientRect;
            }
        }

        public IList<ShapeElement> Elements
        {
            get
            {
                return gElements.AsReadOnly();
            }
        }

        public IList<ShapeMark> ElementsMark
        {
            get
            {
                return gElementsMark.AsReadOnly();
            }
        }

        public ShapeMark FrameMark
        {
            get
            {
                return gFrameMark;
            }
        }

        public IList<ShapeMark> ConnectMark
        {
            get
            {
                return gConnectMark.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns a clone of the pen of the first element whose PenIsFill is false, or null when
        /// there are no elements or every element is a fill.
        /// </summary>
        public ShapePen ElementsPen
        {
            get
            {
                if (gElements.Count != 0)
                {
                    var localEnumerator = gElements.GetEnumerator();
                    while (localEnumerator.MoveNext())
                    {
                        var Ele = localEnumerator.Current;
                        if (!Ele.PenIsFill)
                        {
                            return Ele.PenData.Clone();
                        }
                    }

                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        public Font TextFont
        {
            get
            {
                return gTextBoxData.Font;
            }

            set
            {
                gTextBoxData.Font = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return gTextBoxData.TextColor;
            }

            set
            {
                gTextBoxData.TextColor = value;
            }
        }

        public string Text
        {
            get
            {
                return gTextBoxData.Text;
            }

            set
            {
                // Multi-line before the text goes in: Mono keeps a single-line box's sideways scroll.
                gTextBoxData.Multiline = true;
                gTextBoxData.Text = value;
            }
        }

        public DblPoint TextPadding
        {
            get
            {
                return gTextBoxData.Padding;
            }

            set
            {
                gTextBoxData.Padding = value;
            }
        }

        /// <summary>
        /// The getters for the part pens return clones, so a caller changing the result does not
        /// alter the stored pen.
        /// </summary>
        public ShapePen TipMarkPen
        {
            get
            {
                return gTipMarkPen.Clone();
            }
        }

        public ShapePen FramePen
        {
            get
            {
                return gFramePen.Clone();
            }
        }

        public ShapePen FrameMarkPen
        {
            get
            {
                return gFrameMarkPen.Clone();
            }
        }
        public ShapePen ConnectMarkTipPen
        {
            get
            {
                return gConnectMarkTipPen.Clone();
            }
        }

        public void SetBackImage(Bitmap _Bitmap, bool Stretch)
        {
            // A null or zero-sized bitmap is ignored and the current image stays in place.
            if (_Bitmap is null || _Bitmap.Width == 0 || _Bitmap.Height == 0)
                return;

            // The old image and its stretched cache are dropped before the caller's bitmap is
            // cloned, so the caller keeps ownership of its own bitmap.
            ClearBackImage();
            gBackImage = (Bitmap)_Bitmap?.Clone();
            gBackImageStretch = Stretch;
        }

        /// <summary>
        /// Applies a pen to one part. For the derived parts a clone is also stored, so marks and
        /// frames rebuilt later by UpdateData keep it.
        /// </summary>
        public void SetPen(ShapeTipComponent Target, ShapePen _Pen)
        {
            switch (Target)
            {
                // For the shape itself no pen is stored; each element receives it directly.
                case ShapeTipComponent.enTip:
                    {
                        var localEnumerator = gElements.GetEnumerator();
                        while (localEnumerator.MoveNext())
                        {
                            var Ele = localEnumerator.Current;
                            Ele.SetPen(_Pen);
                        }

                        break;
                    }

                case ShapeTipComponent.enTipMark:
                    {
                        gTipMarkPen = _Pen.Clone();

                        var localEnumerator1 = gElementsMark.GetEnumerator();
                        while (localEnumerator1.MoveNext())
                        {
                            var Mark = localEnumerator1.Current;
                            Mark.SetPen(_Pen);
                        }

                        break;
                    }

                case ShapeTipComponent.enFrame:
                    {
                        gFramePen = _Pen.Clone();
                        gFrame.SetPen(_Pen);
                        break;
                    }

                case ShapeTipComponent.enFrameMark:
                    {
                        gFrameMarkPen = _Pen.Clone();
                        gFrameMark.SetPen(_Pen);
                        break;
                    }

                case ShapeTipComponent.enConnectMark:
                    {
                        gConnectMarkTipPen = _Pen.Clone();

                        var localEnumerator2 = gConnectMark.GetEnumerator();
                        while (localEnumerator2.MoveNext())
                        {
                            var Mark = localEnumerator2.Current;
                            Mark.SetPen(_Pen);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Attaches a text box control and sizes it to the closed area. It fails without a control,
        /// when the text type is enNon, or when SetTipRegion cannot build a region.
        /// </summary>
        public bool SetTextBox(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Control TextBoxControl)
        {
            if (TextBoxControl is null || gTextType == ShapeTextType.enNon)
            {
                return false;
            }

            if (!SetTipRegion(OffsetX, OffsetY, RegionOffsetX, RegionOffsetY))
            {
                return false;
            }

            if (gTextBoxControl is null)
            {
                gTextBoxControl = TextBoxControl;
            }

            gTextBoxData.TextBoxControl = gTextBoxControl;
            gTextBoxData.Multiline = true;
            // This overrides any padding SetTipRegion has just set from the first closed element,
            // and uses the first element of the whole list instead.
            gTextBoxData.Padding = new DblPoint(Elements[0].PenData.Width, Elements[0].PenData.Width);
            // The box gets a copy: gRegBody is disposed whenever the tip's region changes.
            gTextBoxData.Region = gRegBody.Clone();
            // The box is placed at the client rectangle moved by the region and draw offsets, e.g.
            // rect X 50, RegionOffsetX 10, OffsetX 5 gives 50 - 10 + 5 = 45.
            gTextBoxData.Bounds = new Rectangle(
                (int)(gRegClientRect.X - RegionOffsetX + OffsetX),
                (int)(gRegClientRect.Y - RegionOffsetY + OffsetY),
                (int)(gRegClientRect.Width),
                (int)(gRegClientRect.Height));
            TextBoxEnabled = true;

            return true;
        }

        /// <summary>
        /// Uses the region from the last SetTipRegion run without rebuilding it, so it fails until
        /// a region exists, and the box follows that region even if the shape has moved since.
        /// </summary>
        public bool ShowTextBox(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY)
        {
            if (gTextBoxControl is null || gTextType == ShapeTextType.enNon || gRegClient is null)
            {
                return false;
            }

            gTextBoxData.Region = gRegBody.Clone();
            gTextBoxData.Bounds = new Rectangle(
                (int)(gRegClientRect.X - RegionOffsetX + OffsetX),
                (int)(gRegClientRect.Y - RegionOffsetY + OffsetY),
                (int)(gRegClientRect.Width),
                (int)(gRegClientRect.Height));

            gTextBoxData.ShowTextBox();
            gTextBoxData.Focused = true;

            return true;
        }

        /// <summary>
        /// Hides the box and then takes its text through SetText; the result of SetText decides the
        /// return value.
        /// </summary>
        public bool HideTextBox()
        {
            if (gTextType == ShapeTextType.enNon)
            {
                return false;
            }

            gTextBoxData.HideTextBox();
            if (!gTextBoxData.SetText())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the elements with a copy of the given list and rebuilds the marks and frame. A
        /// null or empty list is rejected and leaves the tip unchanged.
        /// </summary>
        public bool SetData(List<ShapeElement> _Tip)
        {
            if (_Tip is null || _Tip.Count == 0)
                return false;

            // The current elements are cleared before the list is swapped out.
            var localEnumerator = gElements.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                Ele.Clear();
            }

            gElements.Clear();
            gElements = Utility_List<ShapeElement>.Copy(_Tip);

            var ret = UpdateData();

            return ret;
        }

        public bool SetFrameData(List<ShapeElement> _Tip, double MaxX, double MinX, double MaxY, double MinY)
        {
            // Overload that takes the group frame pens, mark type, mark size and padding from the
            // ShapePen_GroupFrame and ShapePen_GroupFrameMark defaults.
            var Pen = ShapePen_GroupFrame.Pen;
            var MarkPen = ShapePen_GroupFrameMark.Pen;
            var MarkType = ShapePen_GroupFrameMark.Type;
            var MarkSize = ShapePen_GroupFrameMark.Size;
            var Padding = ShapePen_GroupFrame.Padding;

            var ret = SetFrameData(Pen, MarkPen, MarkType, MarkSize, Padding, _Tip, MaxX, MinX, MaxY, MinY);

            return ret;
        }
        /// <summary>
        /// Builds the frame and frame marks from bounds the caller supplies instead of from the
        /// elements. The element marks and connect marks are not rebuilt, because UpdateData is not
        /// called here.
        /// </summary>
        public bool SetFrameData(ShapePen _Pen, ShapePen _MarkPen, ShapeElementType _MarkType, int _MarkSize, double _Padding, List<ShapeElement> _Tip, double MaxX, double MinX, double MaxY, double MinY)
        {
            if (_Tip is null || _Tip.Count == 0)
                return false;

            // The caller's list is stored as is, not copied, so later changes made through either
            // reference are seen by both.
            gElements = _Tip;

            // The frame is two corners widened by the padding on every side, e.g. X 0 to 100, Y 0
            // to 40 and padding 5 give (-5,-5) and (105,45).
            var PosList = new List<DblPoint>()
            {
                new DblPoint(MinX - _Padding, MinY - _Padding),
                new DblPoint(MaxX + _Padding, MaxY + _Padding)
            };

            gFrame = new ShapeFrame(_Pen);
            gFrame.SetData(PosList);

            // Eight mark positions, running from the minimum corner along the MinY edge and round:
            // corners and edge midpoints. The sample bounds above give (-5,-5), (50,-5), (105,-5),
            // (105,20), (105,45), (50,45), (-5,45), (-5,20).
            var X_C = (MinX + MaxX) / 2.0d;
            var Y_C = (MinY + MaxY) / 2.0d;
            PosList = new List<DblPoint>()
            {
                new DblPoint(MinX - _Padding, MinY - _Padding),
                new DblPoint(X_C, MinY - _Padding),
                new DblPoint(MaxX + _Padding, MinY - _Padding),
                new DblPoint(MaxX + _Padding, Y_C),
                new DblPoint(MaxX + _Padding, MaxY + _Padding),
                new DblPoint(X_C, MaxY + _Padding),
                new DblPoint(MinX - _Padding, MaxY + _Padding),
                new DblPoint(MinX - _Padding, Y_C)
            };

            gFrameMark = new ShapeMark(_MarkPen, _MarkType, _MarkSize);
            gFrameMark.SetData(PosList);

            return true;
        }

        /// <summary>
        /// Appends an element that has usable data and rebuilds the derived parts. A null element
        /// or one whose DataEnabled is false is rejected.
        /// </summary>
        public bool AddData(ShapeElement _Element)
        {
            if (_Element is null || !_Element.DataEnabled)
                return false;

            gElements.Add(_Element);

            return UpdateData();
        }

        /// <summary>
        /// Adds a point to one element. An index out of range or a refused point returns false
        /// without rebuilding anything.
        /// </summary>
        public bool AddData(int ElementIndex, DblPoint _Data)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            if (!gElements[ElementIndex].AddData(_Data))
                return false;

            return UpdateData();
        }

        /// <summary>
        /// Clears and removes one element. Removing the last element still takes effect, but
        /// UpdateData then returns false because its first step rejects an empty list.
        /// </summary>
        public bool RemoveData(int ElementIndex)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            gElements[ElementIndex].Clear();
            gElements.RemoveAt(ElementIndex);

            return UpdateData();
        }

        public bool RemoveData(int ElementIndex, int DataIndex)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            if (!gElements[ElementIndex].RemoveData(DataIndex))
                return false;

            // An element left with no points or no longer DataEnabled is removed from the list.
            if (gElements[ElementIndex].Data.Count == 0 || !gElements[ElementIndex].DataEnabled)
            {
                gElements.RemoveAt(ElementIndex);
            }

            return UpdateData();
        }

        /// <summary>
        /// Rebuilds element marks, frame, frame marks and connect marks in that order, with the
        /// stored pens, the ShapePen_* default types and sizes, and no padding. It stops at the
        /// first failure, so the later parts keep their old state.
        /// </summary>
        public bool UpdateData()
        {
            if (!SetElementsMark(gTipMarkPen, ShapePen_TipMark.Type, ShapePen_TipMark.Size))
                return false;
            if (!SetFrame(gFramePen, 0d))
                return false;
            if (!SetFrameMark(gFrameMarkPen, ShapePen_FrameMark.Type, ShapePen_FrameMark.Size, 0d))
                return false;
            if (!SetConnectMark(gConnectMarkTipPen, ShapePen_ConnectMarkTip.Type, ShapePen_ConnectMarkTip.Size))
                return false;

            return true;
        }

        /// <summary>
        /// The mark type reported by the element is not used; every mark gets _Type. Elements
        /// without tip mark data get no mark.
        /// </summary>
        private bool SetElementsMark(ShapePen _Pen, ShapeElementType _Type, int _Size)
        {
            if (gElements.Count == 0)
                return false;

            ClearElementsMark();

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (gElements[I].GetTipMarkData(out var MarkType, out var Data))
                {
                    var Mark = new ShapeMark(_Pen, _Type, _Size);
                    Mark.SetData(Data);
                    gElementsMark.Add(Mark);
                }
            }

            return true;
        }

        private bool SetFrame(ShapePen _Pen, double _Padding)
        {
            if (gElements.Count == 0)
                return false;

            ClearFrame();

            // Bounds come from the current element data (Original false) with no offset; if any
            // element cannot report bounds, the frame stays cleared.
            if (!GetMaxMin(false, ShapeTipComponent.enTip, 0d, 0d, out double MaxX, out double MinX, out double MaxY, out double MinY))
                return false;


            var PosList = new List<DblPoint>()
            {
                new DblPoint(MinX - _Padding, MinY - _Padding),
                new DblPoint(MaxX + _Padding, MaxY + _Padding)
            };

            gFrame = new ShapeFrame(_Pen);
            gFrame.SetData(PosList);

            return true;
        }

        private bool SetFrameMark(ShapePen _Pen, ShapeElementType _Type, int _Size, double _Padding)
        {
            if (gElements.Count == 0)
                return false;

            ClearFrameMark();

            if (!GetMaxMin(false, ShapeTipComponent.enTip, 0d, 0d, out double MaxX, out double MinX, out double MaxY, out double MinY))
                return false;

            var X_C = (MinX + MaxX) / 2.0d;
            var Y_C = (MinY + MaxY) / 2.0d;

            var PosList = new List<DblPoint>()
            {
                new DblPoint(MinX - _Padding, MinY - _Padding),
                new DblPoint(X_C, MinY - _Padding),
                new DblPoint(MaxX + _Padding, MinY - _Padding),
                new DblPoint(MaxX + _Padding, Y_C),
                new DblPoint(MaxX + _Padding, MaxY + _Padding),
                new DblPoint(X_C, MaxY + _Padding),
                new DblPoint(MinX - _Padding, MaxY + _Padding),
                new DblPoint(MinX - _Padding, Y_C)
            };

            gFrameMark = new ShapeMark(_Pen, _Type, _Size);
            gFrameMark.SetData(PosList);

            return true;
        }

        /// <summary>
        /// Same pattern as SetElementsMark, for connection points; elements that report none are
        /// skipped.
        /// </summary>
        private bool SetConnectMark(ShapePen _Pen, ShapeElementType _Type, int _Size)
        {
            if (gElements.Count == 0)
                return false;

            ClearConnectMark();

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (gElements[I].GetConnectMarkData(out var MarkType, out var Data))
                {
                    var Mark = new ShapeMark(_Pen, _Type, _Size);
                    Mark.SetData(Data);
                    gConnectMark.Add(Mark);
                }
            }

            return true;
        }


        /// <summary>
        /// Marks every element as not visible and passes the notice on to each mark and the frame.
        /// </summary>
        public void CanvasCleared()
        {
            var localEnumerator = gElements.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                Ele.Visibled = false;
            }

            var localEnumerator1 = gElementsMark.GetEnumerator();
            while (localEnumerator1.MoveNext())
            {
                var Mark = localEnumerator1.Current;
                Mark.CanvasCleared();
            }

            gFrame.CanvasCleared();
            gFrameMark.CanvasCleared();

            var localEnumerator2 = gConnectMark.GetEnumerator();
            while (localEnumerator2.MoveNext())
            {
                var Mark = localEnumerator2.Current;
                Mark.CanvasCleared();
            }
        }

        /// <summary>
        /// Draws one part at the given offset and stops at the first part that fails to draw. For
        /// the shape itself, the region fill and background come first, then text, then the element
        /// outlines on top.
        /// </summary>
        public bool Draw(ShapeTipComponent Target, double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Graphics GraphicObj, ShapeDrawStatus Status)
        {
            if (gElements.Count == 0)
                return false;

            switch (Target)
            {
                case ShapeTipComponent.enTip:
                    {
                        // The region is rebuilt or reused on each draw; when no closed element
                        // exists the fill and background are skipped, but the outlines are still
                        // drawn.
                        if (SetTipRegion(OffsetX, OffsetY, RegionOffsetX, RegionOffsetY))
                        {
                            // 非表示状態でもクライアント領域を保持するためにここでFillする
                            if (gRegGraphicObj is not null)
                            {
                                // The fill color comes from the first element, whether or not that
                                // element is closed.
                                using (SolidBrush Brush = new SolidBrush(gElements[0].PenData.FillColor))
                                    GraphicObj.FillRegion(Brush, gRegGraphicObj);
                            }

                            // 背景の図を描画する
                            if (gBackImage is not null)
                            {
                                DrawBackImage(OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, GraphicObj, Status);
                            }
                        }

                        // Every element gets its fill mask set after the region fill and
                        // background have been painted and before the elements draw themselves.
                        var localEnumerator = gElements.GetEnumerator();
                        while (localEnumerator.MoveNext())
                        {
                            var Ele = localEnumerator.Current;
                            Ele.SetFillMask(true);
                        }

                        // Text needs a built region and text that CharEnabled reports as present.
                        if (gRegClient is not null && gTextBoxData.CharEnabled)
                        {
                            DrawText(OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, GraphicObj);
                        }

                        var localEnumerator1 = gElements.GetEnumerator();
                        while (localEnumerator1.MoveNext())
                        {
                            var Ele = localEnumerator1.Current;
                            if (!Ele.Draw(OffsetX, OffsetY, GraphicObj))
                                return false;
                        }

                        break;
                    }

                case ShapeTipComponent.enTipMark:
                    {
                        var localEnumerator = gElementsMark.GetEnumerator();
                        while (localEnumerator.MoveNext())
                        {
                            var Mark = localEnumerator.Current;
                            if (!Mark.Draw(OffsetX, OffsetY, GraphicObj))
                                return false;
                        }

                        break;
                    }

                case ShapeTipComponent.enFrame:
                    {
                        if (!gFrame.Draw(OffsetX, OffsetY, GraphicObj))
                            return false;

                        break;
                    }

                case ShapeTipComponent.enFrameMark:
                    {
                        if (!gFrameMark.Draw(OffsetX, OffsetY, GraphicObj))
                            return false;

                        break;
                    }

                case ShapeTipComponent.enConnectMark:
                    {
                        var localEnumerator = gConnectMark.GetEnumerator();
                        while (localEnumerator.MoveNext())
                        {
                            var Mark = localEnumerator.Current;
                            if (!Mark.Draw(OffsetX, OffsetY, GraphicObj))
                                return false;
                        }

                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Paints the background image, clipped to the closed area, at the client rectangle's
        /// position on the target. When stretching, the source is chosen by draw status so that
        /// moves and live resizes can scale the cached copy instead of the full original.
        /// </summary>
        private void DrawBackImage(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Graphics GraphicObj, ShapeDrawStatus Status)
        {
            // A zero-sized client rectangle means no region, and the bitmap sizes below would be
            // invalid.
            if (gBackImage is null || gRegClientRect.Width == 0f || gRegClientRect.Height == 0f || GraphicObj is null)
            {
                return;
            }

            Bitmap Img;

            // Without stretching, or with no cache yet, the original is always the source.
            if (!gBackImageStretch || gBackImageOld is null)
            {
                Img = gBackImage;
            }
            else
            {
                switch (Status)
                {
                    // On a normal draw the cache is reused only when it already matches the
                    // rectangle, e.g. a 200x100 cache for a 200x100 rectangle; otherwise the
                    // original is rescaled.
                    case ShapeDrawStatus.enNormal:
                        {
                            if (gRegClientRect.Width == gBackImageOld.Width && gRegClientRect.Height == gBackImageOld.Height)
                            {
                                Img = gBackImageOld;
                            }
                            else
                            {
                                Img = gBackImage;
                            }

                            break;
                        }

                    // While moving or resizing, the cache is the source, e.g. a 200x100 cache is
                    // scaled up to a live 240x120 rectangle.
                    case ShapeDrawStatus.enDeformMove:
                    case ShapeDrawStatus.enDeformResize:
                        {
                            Img = gBackImageOld;
                            break;
                        }

                    // At the end of a deformation the original is rescaled for full quality.
                    case ShapeDrawStatus.enDeformEnd:
                        {
                            Img = gBackImage;
                            break;
                        }

                    // Any other status draws nothing.
                    default:
                        {
                            return;
                        }
                }
            }

            Bitmap BGPic;

            if (gBackImageStretch)
            {
                // 拡大縮小を行う場合
                if (Status != ShapeDrawStatus.enDeformMove) // 移動じゃない場合は拡縮する（移動は拡縮が起こらない操作のため）
                {
                    // Nearest-neighbor scaling to the exact client size; e.g. a 240x120 rectangle
                    // gives a 240x120 copy.
                    var ImgTemp = new Bitmap((int)gRegClientRect.Width, (int)gRegClientRect.Height);
                    var G = Graphics.FromImage(ImgTemp);
                    G.InterpolationMode = InterpolationMode.NearestNeighbor;
                    G.DrawImage(Img, 0, 0, (int)(gRegClientRect.Width), (int)(gRegClientRect.Height));
                    Img = ImgTemp;
                    G.Dispose();

                    // Only normal and end-of-deformation results become the new cache, so a resize
                    // preview never replaces it; the cache being replaced has already been drawn
                    // from.
                    if (Status == ShapeDrawStatus.enNormal || Status == ShapeDrawStatus.enDeformEnd)
                    {
                        gBackImageOld?.Dispose();
                        gBackImageOld = ImgTemp;
                    }
                }
            }
            else
            {
                // Not stretching means no cache is needed, so any stale one is freed.
                gBackImageOld?.Dispose();
                gBackImageOld = null;
            }

            // The image is drawn at (0,0) into a bitmap the size of the rectangle and clipped by
            // gRegBody, which shares that origin; without stretching, an image larger than the
            // rectangle is cut at its right and bottom.
            BGPic = new Bitmap((int)gRegClientRect.Width, (int)gRegClientRect.Height);
            var G2 = Graphics.FromImage(BGPic);
            G2.Clip = gRegBody;
            G2.DrawImage(Img, 0, 0);

            GraphicObj.DrawImage(BGPic, (float)(gRegClientRect.X - RegionOffsetX + OffsetX), (float)(gRegClientRect.Y - RegionOffsetY + OffsetY));

            G2.Dispose();
            BGPic.Dispose();

            // Only the temporary scaled copy is freed here; the original and the cache stay owned
            // by the tip.
            if (Img != gBackImageOld && Img != gBackImage)
            {
                Img.Dispose();
            }
        }

        /// <summary>
        /// Maps an index in gElementsMark back to its element by counting only elements that yield
        /// tip mark data, the same test SetElementsMark uses. E.g. if elements 0 and 2 yield marks
        /// and element 1 does not, mark 1 maps to element 2. It returns -1 when no element matches.
        /// </summary>
        private int GetElementIndexOfMark(int MarkIndex)
        {
            for (int I = 0, Count = 0; I < gElements.Count; I++)
            {
                if (gElements[I].GetTipMarkData(out var MarkType, out var Data))
                {
                    if (Count == MarkIndex)
                        return I;
                    Count++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Draws the stored text inside the closed area. The Graphics clip is replaced by the
        /// target-space region, and afterwards the transform and clip are reset, so a clip set by
        /// the caller does not survive.
        /// </summary>
        private void DrawText(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Graphics GraphicObj)
        {
            if (gTextType == ShapeTextType.enNon)
            {
                return;
            }

            if (gRegGraphicObj is null)
            {
                return;
            }

            if (gTextBoxData.CharEnabled && (int)gRegClientRect.Width != 0 && (int)gRegClientRect.Height != 0)
            {
                float X = (float)(gRegClientRect.X - RegionOffsetX + OffsetX);
                float Y = (float)(gRegClientRect.Y - RegionOffsetY + OffsetY);
                GraphicObj.Clip = gRegGraphicObj;
                // Bounds use the same offset arithmetic as the text box, so drawn text and the
                // edit box line up.
                gTextBoxData.Bounds = new Rectangle(
                    (int)(gRegClientRect.X - RegionOffsetX + OffsetX),
                    (int)(gRegClientRect.Y - RegionOffsetY + OffsetY),
                    (int)(gRegClientRect.Width),
                    (int)(gRegClientRect.Height));
                GraphicObj.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                gTextBoxData.Draw(GraphicObj, (int)X, (int)Y);
                GraphicObj.ResetTransform();
                GraphicObj.ResetClip();
            }
        }



        /// <summary>
        /// The Affine methods apply to each element in order and stop at the first failure, leaving
        /// the earlier elements already changed. None of them rebuild marks or the frame; within
        /// this class that happens only through UpdateData.
        /// </summary>
        public bool AffineReset(double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            if (gElements.Count == 0)
                return false;

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (!gElements[I].AffineReset(ScaleX, ScaleY, OffsetX, OffsetY))
                    return false;
            }

            return true;
        }

        public bool AffineSet(bool ResetCanvasScale, double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            if (gElements.Count == 0)
                return false;

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (!gElements[I].AffineSet(ResetCanvasScale, ScaleX, ScaleY, OffsetX, OffsetY))
                    return false;
            }

            return true;
        }

        public bool AffineMove(ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gElements.Count == 0)
                return false;

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (!gElements[I].AffineMove(AffineType, DiffX, DiffY, ParentX, ParentY))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Single-element overloads check the index and return the element's own result.
        /// </summary>
        public bool AffineMove(int ElementIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            return gElements[ElementIndex].AffineMove(AffineType, DiffX, DiffY, ParentX, ParentY);
        }

        public bool AffineMove(int ElementIndex, int DataIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            return gElements[ElementIndex].AffineMove(DataIndex, AffineType, DiffX, DiffY, ParentX, ParentY);
        }

        public bool AffineResize(ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (gElements.Count == 0)
                return false;

            for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
            {
                if (!gElements[I].AffineResize(AffineType, OriginX, OriginY, ScaleX, ScaleY))
                    return false;
            }

            return true;
        }

        public bool AffineResize(int ElementIndex, ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            return gElements[ElementIndex].AffineResize(AffineType, OriginX, OriginY, ScaleX, ScaleY);
        }

        /// <summary>
        /// Hit-tests one part and fills DetectInfo with the hit element, position and point; the
        /// first hit wins. A miss sets all three indices to -1, but the early return for no
        /// elements or a null DetectInfo leaves them untouched.
        /// </summary>
        public bool Detect(ShapeTipComponent Target, double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gElements.Count == 0 || DetectInfo is null)
                return false;

            switch (Target)
            {
                case ShapeTipComponent.enTip:
                    {
                        for (int I = 0, loopTo = gElements.Count - 1; I <= loopTo; I++)
                        {
                            // The element's Detect fills Index.Data, which DetectCrossPoint then
                            // uses to move the reported point onto the line; its result is
                            // ignored, so the raw click point stays on failure.
                            if (gElements[I].Detect(OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                            {
                                DetectInfo.Index.Element = I;
                                DetectInfo.Position = ShapePosition.enTipLine;
                                DetectInfo.Data.X = X;
                                DetectInfo.Data.Y = Y;
                                DetectCrossPoint(OffsetX, OffsetY, DetectInfo.Index.Element, DetectInfo.Index.Data, ref DetectInfo.Data.X, ref DetectInfo.Data.Y);
                                return true;
                            }
                        }

                        break;
                    }

                case ShapeTipComponent.enTipMark:
                    {
                        for (int I = 0, loopTo1 = gElementsMark.Count - 1; I <= loopTo1; I++)
                        {
                            if (gElementsMark[I].Detect(OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                            {
                                // The mark index is turned into an element index, and Index.Mark,
                                // set by the mark's Detect, is used as a point index within that
                                // element; the point is reported in offset coordinates.
                                DetectInfo.Index.Element = GetElementIndexOfMark(I);
                                DetectInfo.Position = ShapePosition.enTipMark;
                                DetectInfo.Data.X = gElements[DetectInfo.Index.Element].Data[DetectInfo.Index.Mark].X;
                                DetectInfo.Data.Y = gElements[DetectInfo.Index.Element].Data[DetectInfo.Index.Mark].Y;
                                DetectInfo.Data.X += OffsetX;
                                DetectInfo.Data.Y += OffsetY;
                                return true;
                            }
                        }

                        break;
                    }

                case ShapeTipComponent.enFrame:
                    {
                        // Frame and frame mark hits leave Position unchanged; a frame hit counts
                        // only if a crossing point on the frame can be found.
                        DetectInfo.Index.Element = 0;
                        if (gFrame.Detect(OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                        {
                            DetectInfo.Index.Element = 0;
                            DetectInfo.Data.X = X;
                            DetectInfo.Data.Y = Y;
                            if (DetectFrameCrossPoint(OffsetX, OffsetY, DetectInfo.Index.Data, ref DetectInfo.Data.X, ref DetectInfo.Data.Y))
                            {
                                return true;
                            }
                        }

                        break;
                    }

                case ShapeTipComponent.enFrameMark:
                    {
                        DetectInfo.Index.Element = 0;
                        if (gFrameMark.Detect(OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                        {
                            DetectInfo.Index.Element = 0;
                            // A frame mark hit reports the centre of the mark that was hit, plus
                            // the offset.
                            DetectInfo.Data.X = gFrameMark.MarkCenter[DetectInfo.Index.Mark].X;
                            DetectInfo.Data.Y = gFrameMark.MarkCenter[DetectInfo.Index.Mark].Y;
                            DetectInfo.Data.X += OffsetX;
                            DetectInfo.Data.Y += OffsetY;
                            return true;
                        }

                        break;
                    }

                case ShapeTipComponent.enConnectMark:
                    {
                        for (int I = 0, loopTo2 = gConnectMark.Count - 1; I <= loopTo2; I++)
                        {
                            if (gConnectMark[I].Detect(OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                            {
                                // Here Index.Element is the position in the connect mark list,
                                // which equals the element index only when every earlier element
                                // produced connect mark data.
                                DetectInfo.Index.Element = I;
                                DetectInfo.Position = ShapePosition.enConnectMark;
                                DetectInfo.Data.X = gConnectMark[DetectInfo.Index.Element].MarkCenter[DetectInfo.Index.Mark].X;
                                DetectInfo.Data.Y = gConnectMark[DetectInfo.Index.Element].MarkCenter[DetectInfo.Index.Mark].Y;
                                DetectInfo.Data.X += OffsetX;
                                DetectInfo.Data.Y += OffsetY;
                                return true;
                            }
                        }

                        break;
                    }
            }

            DetectInfo.Index.Element = -1;
            DetectInfo.Index.Data = -1;
            DetectInfo.Index.Mark = -1;
            return false;
        }

        public bool DetectCrossPoint(double OffsetX, double OffsetY, int ElementIndex, int DataIndex, ref double X, ref double Y)
        {
            if (gElements.Count == 0 || ElementIndex < 0 || ElementIndex >= gElements.Count)
                return false;

            return gElements[ElementIndex].DetectCrossPoint(OffsetX, OffsetY, DataIndex, ref X, ref Y);
        }

        public bool DetectFrameCrossPoint(double OffsetX, double OffsetY, int DataIndex, ref double X, ref double Y)
        {
            return gFrame.DetectCrossPoint(OffsetX, OffsetY, DataIndex, ref X, ref Y);
        }

        /// <summary>
        /// Builds or reuses the three regions covering the closed elements. When only position or
        /// offsets changed, CheckSameRegion shifts the cache; otherwise the outlines are drawn in
        /// black onto a bitmap and turned into a Region. Any failure clears all three regions.
        /// </summary>
        private bool SetTipRegion(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY)
        {
            if (gElements.Count == 0 || RubberTip)
            {
                ClearTipRegion();
                return false;
            }

            var CrtElement = new List<ShapeElement>();

            foreach (var Ele in gElements)
            {
                // && binds tighter than ||, so the 360 test applies only to arcs: rectangles,
                // closed polygons, and arcs whose eighth point has Y equal to 360 count as closed.
                if (Ele.Type == ShapeElementType.enRectangle || Ele.Type == ShapeElementType.enClosedPolygon ||
                    Ele.Type == ShapeElementType.enArc && DoubleUtil.Eq(Ele.Data[7].Y, 360.0d))
                {
                    CrtElement.Add(Ele);
                }
            }

            if (CrtElement.Count == 0)
            {
                ClearTipRegion();
                return false;
            }

            // The out values are computed even on a miss and are stored below as the new cache
            // keys.
            if (CheckSameRegion(OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, CrtElement, out var CrtDataOrg, out var CrtData, out var CrtPenWidth))
                return true;

            var Max_Y = new List<double>();
            var Min_Y = new List<double>();
            var Max_X = new List<double>();
            var Min_X = new List<double>();

            // Bounds are taken with the region offset; any element that cannot report them aborts
            // the build.
            foreach (var Ele in CrtElement)
            {
                if (!Ele.GetMaxMin(false, RegionOffsetX, RegionOffsetY, out double Max_X_ForEle, out double Min_X_ForEle, out double Max_Y_ForEle, out double Min_Y_ForEle))
                {
                    ClearTipRegion();
                    return false;
                }

                Min_X.Add(Min_X_ForEle);
                Min_Y.Add(Min_Y_ForEle);
                Max_X.Add(Max_X_ForEle);
                Max_Y.Add(Max_Y_ForEle);
            }

            // The bitmap starts at (0,0) and reaches 10 past the largest coordinate, rounded away
            // from zero, e.g. max X 189.5 gives 199.5, which rounds to 200. Parts at negative
            // coordinates fall outside it.
            var BMP_Max_X = (int)Math.Round(Max_X.Max() + 10.0d, 0, MidpointRounding.AwayFromZero);
            var BMP_Max_Y = (int)Math.Round(Max_Y.Max() + 10.0d, 0, MidpointRounding.AwayFromZero);

            if (BMP_Max_X <= 0 || BMP_Max_Y <= 0)
                return false;

            var BMP = new Bitmap(BMP_Max_X, BMP_Max_Y);
            var G = Graphics.FromImage(BMP);

            foreach (var Ele in CrtElement)
            {
                // Each element is drawn solid black with no fill mask so that the outline alone
                // marks the area, and the element's own pen is put back afterwards, on the failure
                // path as well.
                var TmpPen_1 = Ele.PenData;
                var TmpPen_2 = Ele.PenData;
                TmpPen_2.Color = Color.Black;
                TmpPen_2.FillColor = Color.Black;
                TmpPen_2.FillMask = false;
                TmpPen_2.Style = DashStyle.Solid;
                Ele.SetPen(TmpPen_2);

                if (!Ele.Draw(RegionOffsetX, RegionOffsetY, G))
                {
                    Ele.SetPen(TmpPen_1);
                    BMP.Dispose();
                    G.Dispose();
                    ClearTipRegion();
                    return false;
                }

                Ele.SetPen(TmpPen_1);
            }

            if (gRegClient is not null)
            {
                gRegClient.Dispose();
            }

            gRegClient = Utility.CreateRegionFromBitmap(BMP, BMP.Width + 1, 0, BMP.Height + 1, 0);

            // Bounds are rounded to whole pixels, e.g. 12.5 becomes 13; an empty result means
            // nothing was drawn inside the bitmap.
            var TmpRect = gRegClient.GetBounds(G);
            BMP.Dispose();
            G.Dispose();

            gRegClientRect.X = (int)Math.Round(TmpRect.X, 0, MidpointRounding.AwayFromZero);
            gRegClientRect.Y = (int)Math.Round(TmpRect.Y, 0, MidpointRounding.AwayFromZero);
            gRegClientRect.Width = (int)Math.Round(TmpRect.Width, 0, MidpointRounding.AwayFromZero);
            gRegClientRect.Height = (int)Math.Round(TmpRect.Height, 0, MidpointRounding.AwayFromZero);

            if ((int)gRegClientRect.Width <= 0 || (int)gRegClientRect.Height <= 0)
            {
                ClearTipRegion();
                return false;
            }

            if (gRegBody is not null)
            {
                gRegBody.Dispose();
            }

            // gRegBody takes the client rectangle's corner as its origin, which DrawBackImage and
            // the text box need.
            gRegBody = gRegClient.Clone();
            gRegBody.Translate(-gRegClientRect.X, -gRegClientRect.Y);

            if (gRegGraphicObj is not null)
            {
                gRegGraphicObj.Dispose();
            }

            // gRegGraphicObj is the copy used on the target surface, moved by the draw offset
            // minus the region offset.
            gRegGraphicObj = gRegClient.Clone();
            gRegGraphicObj.Translate((float)(-RegionOffsetX + OffsetX), (float)(-RegionOffsetY + OffsetY));

            // Stores the keys CheckSameRegion compares on the next call.
            gRegClientOfs = new DblPoint(OffsetX, OffsetY);
            gRegClientOrg = new DblPoint(-RegionOffsetX, -RegionOffsetY);
            gRegDataOrg = CrtDataOrg;
            gRegData = CrtData;
            gRegPenWidth = CrtPenWidth;
            gTextBoxData.Padding = new DblPoint(CrtPenWidth, CrtPenWidth);

            return true;
        }
        /// <summary>
        /// Decides whether the cached regions still fit the closed elements. It normalizes their
        /// points to their minimum corner, e.g. (30,40) and (80,90) become (0,0) and (50,50) with
        /// origin (30,40), and compares them and the pen width with the cache. Same shape means
        /// reuse, with a shift if origin or offsets moved.
        /// </summary>
        private bool CheckSameRegion(double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, List<ShapeElement> CrtElement, out DblPoint CrtDataOrg, out List<DblPoint> CrtData, out int CrtPenWidth)
        {
            CrtData = new List<DblPoint>();

            var localEnumerator = CrtElement.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                var localEnumerator1 = Ele.Data.GetEnumerator();
                while (localEnumerator1.MoveNext())
                {
                    var Data = localEnumerator1.Current;
                    CrtData.Add(new DblPoint(Data.X, Data.Y));
                }
            }

            Utility.GetMaxMin(CrtData, out double XMax, out double XMin, out double YMax, out double YMin);
            CrtDataOrg = new DblPoint(XMin, YMin);

            for (int I = 0, loopTo = CrtData.Count - 1; I <= loopTo; I++)
            {
                CrtData[I].X -= CrtDataOrg.X;
                CrtData[I].Y -= CrtDataOrg.Y;
            }

            // The pen width of the first closed element counts, because a wider pen changes the
            // rasterized area.
            CrtPenWidth = CrtElement[0].PenData.Width;

            // Without cached regions nothing can be reused; the out values are still valid for the
            // caller.
            if (gRegClient is null || gRegBody is null || gRegGraphicObj is null)
            {
                return false;
            }

            // Any difference in point count or in any relative point forces a full rebuild.
            if (gRegData is not null && gRegData.Count == CrtData.Count)
            {
                for (int I = 0, loopTo1 = CrtData.Count - 1; I <= loopTo1; I++)
                {
                    if (gRegData[I] != CrtData[I])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            if (CrtPenWidth != gRegPenWidth)
            {
                return false;
            }

            // Nothing moved: the cache is used unchanged.
            if (gRegClientOfs.X == OffsetX && gRegClientOfs.Y == OffsetY && gRegClientOrg.X == -RegionOffsetX && gRegClientOrg.Y == -RegionOffsetY && gRegDataOrg == CrtDataOrg)
                return true;

            // Shift = data movement minus origin movement. E.g. data origin X from 30 to 50 and
            // RegionOffsetX from 0 to 5 give DiffX_Data 20 and DiffX_Org -5, so the region and
            // rectangle move by 25.
            var DiffX_Org = -RegionOffsetX - gRegClientOrg.X;
            var DiffX_Data = CrtDataOrg.X - gRegDataOrg.X;
            var DiffY_Org = -RegionOffsetY - gRegClientOrg.Y;
            var DiffY_Data = CrtDataOrg.Y - gRegDataOrg.Y;

            gRegClientOfs.X = OffsetX;
            gRegClientOfs.Y = OffsetY;
            gRegClientOrg.X = -RegionOffsetX;
            gRegClientOrg.Y = -RegionOffsetY;
            gRegClientRect.X += (float)(DiffX_Data - DiffX_Org);
            gRegClientRect.Y += (float)(DiffY_Data - DiffY_Org);
            gRegDataOrg = CrtDataOrg;
            gRegData = CrtData;

            // gRegBody needs no change because it is relative to the rectangle corner and the
            // shape itself is unchanged; only gRegClient and its target-space copy move.
            gRegClient.Translate((float)(DiffX_Data - DiffX_Org), (float)(DiffY_Data - DiffY_Org));

            if (gRegGraphicObj is not null)
            {
                gRegGraphicObj.Dispose();
            }

            gRegGraphicObj = gRegClient.Clone();
            gRegGraphicObj.Translate((float)(-RegionOffsetX + OffsetX), (float)(-RegionOffsetY + OffsetY));

            return true;
        }

        /// <summary>
        /// Tests the point against gRegClient, in the coordinates used when the region was
        /// rasterized, not against the target-space copy.
        /// </summary>
        public bool IsInTipRegion(Point _Point)
        {
            if (gElements.Count == 0 || gRegClient is null)
            {
                return false;
            }

            if (gRegClient.IsVisible(_Point))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the bounds of one part; on any failure all four outputs are reset through
        /// Utility.ClearMaxMin and false is returned. Original only matters for elements; marks and
        /// the frame ignore it.
        /// </summary>
        public bool GetMaxMin(bool Original, ShapeTipComponent Target, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            switch (Target)
            {
                case ShapeTipComponent.enTip:
                    {
                        if (GetMaxMin(Original, gElements, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                            return true;
                        break;
                    }

                case ShapeTipComponent.enTipMark:
                    {
                        if (GetMaxMin(gElementsMark, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                            return true;
                        break;
                    }

                case ShapeTipComponent.enFrame:
                    {
                        if (gFrame.GetMaxMin(out MaxX, out MinX, out MaxY, out MinY))
                            return true;
                        break;
                    }

                case ShapeTipComponent.enFrameMark:
                    {
                        if (gFrameMark.GetMaxMin(OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                            return true;
                        break;
                    }

                case ShapeTipComponent.enConnectMark:
                    {
                        if (GetMaxMin(gConnectMark, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                            return true;
                        break;
                    }
            }

            Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
            return false;
        }

        /// <summary>
        /// Joins the bounds of each element by adding its two corners to one list and taking the
        /// extremes, e.g. X ranges 0 to 10 and 5 to 30 give 0 to 30. One failing element fails the
        /// whole call.
        /// </summary>
        private bool GetMaxMin(bool Original, List<ShapeElement> Target, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (Target.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            var TmpPara = new List<DblPoint>();

            var localEnumerator = Target.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                if (!Ele.GetMaxMin(Original, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
                }

                TmpPara.Add(new DblPoint(MinX, MinY));
                TmpPara.Add(new DblPoint(MaxX, MaxY));
            }

            if (!Utility.GetMaxMin(TmpPara, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same merge as the element overload, over marks with an offset.
        /// </summary>
        private bool GetMaxMin(List<ShapeMark> Target, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (Target.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            var TmpPara = new List<DblPoint>();

            var localEnumerator = Target.GetEnumerator();
            while (localEnumerator.MoveNext())
            {
                var Ele = localEnumerator.Current;
                if (!Ele.GetMaxMin(OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
                }

                TmpPara.Add(new DblPoint(MinX, MinY));
                TmpPara.Add(new DblPoint(MaxX, MaxY));
            }

            if (!Utility.GetMaxMin(TmpPara, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            return true;
        }
    }
}
