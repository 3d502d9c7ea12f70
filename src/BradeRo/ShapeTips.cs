/*
 * Keeps an ordered collection of ShapeTip objects together with one extra ShapeTip used as a group
 * frame around all of them. It passes selection, styling, editing, transform, drawing, hit-testing
 * and bounds queries on to the individual tips by index. List order doubles as stacking order:
 * Draw paints tips from first to last, while every per-tip hit test and the region test walk from
 * last to first, so the topmost tip wins. Indexed operations check the tip index and return false
 * or do nothing when it is out of range, while element and point indices are mostly left to
 * ShapeTip. The group frame's geometry changes only through SetGroupFrame, which derives it from
 * the tips' current bounds, and it is drawn only when GroupFrameSelect is set and the mode is
 * enTipFrame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace BradeRo
{

    /// <summary>
    /// The ShapeTip objects themselves are handed out by GetTips, GetTip and GetSelectTips, so
    /// changes made through those references act directly on this collection's tips.
    /// </summary>
    [Serializable]
    public class ShapeTips : IClone<ShapeTips>
    {
        /// <summary>
        /// Selection state of the group frame, kept apart from each tip's own Select flag; it gates
        /// drawing of the group frame and makes GetSelect report true even when no tip is selected,
        /// as long as the list is not empty.
        /// </summary>
        private bool gGroupFrameSelect = false;

        /// <summary>
        /// The frame around all tips; the reference never changes, SetGroupFrame replaces its
        /// content with a rectangle element built from the tips' combined bounds, and Clear resets
        /// it.
        /// </summary>
        private readonly ShapeTip gGroupFrame = new ShapeTip();
        /// <summary>
        /// Tips in stacking order, where index 0 is painted first and hit-tested last; not readonly
        /// because SetData swaps in a new list.
        /// </summary>
        private List<ShapeTip> gTips = new List<ShapeTip>();

        //============================================================
        //기본 동작
        public ShapeTips() { }
        /// <summary>
        /// Delegates to SetData, so a null or empty argument leaves the collection empty and each
        /// given tip gets UpdateData called.
        /// </summary>
        public ShapeTips(List<ShapeTip> _Tips)
        { SetData(_Tips); }
        //============================================================


        //============================================================
        //상위 동작
        public ShapeTips Clone()
        { return Utility_Object.DeepClone(this); }
        //============================================================


        //============================================================
        //외부 반환
        public void Clear()
        {
            // Resets the group frame and its flag as well as the tips, which is how Clear differs
            // from ClearTip, which leaves the frame and flag as they were.
            this.gGroupFrame.Clear();
            gGroupFrameSelect = false;

            ClearTip();
        }
        /// <summary>
        /// Clear runs on each tip object before the list is emptied, so references held elsewhere,
        /// for example from GetTips, point at tips that have gone through Clear.
        /// </summary>
        public void ClearTip()
        {
            foreach (ShapeTip _Tip in this.gTips)
                _Tip.Clear();

            gTips.Clear();
        }

        public int Count
        { get { return gTips.Count; } }
        /// <summary>
        /// Builds a new list of selected tip positions in ascending order on every read; for Select
        /// flags [false, true, true] it returns [1, 2]. The group frame flag is not included.
        /// </summary>
        public List<int> SelectIndex
        {
            get
            {
                List<int> Indexs = new List<int>();
                for (int i = 0; i < gTips.Count; i++)
                    if (gTips[i].Select)
                        Indexs.Add(i);

                return Indexs;
            }
        }
        /// <summary>
        /// Counts only tips with Select set; a selected group frame does not add to the count.
        /// </summary>
        public int SelectCount
        {
            get
            {
                int Count = 0;
                foreach (ShapeTip _Tip in gTips)
                    if (_Tip.Select)
                        Count++;

                return Count;
            }
        }
        public bool GroupFrameSelect
        {
            get { return gGroupFrameSelect; }
            set { gGroupFrameSelect = value; }
        }
        //============================================================


        //============================================================
        //내부 반환
        public void ClearSelect()
        {
            // Deselects every tip and the group frame; ClearSelect(int) by contrast touches one
            // tip and leaves GroupFrameSelect alone.
            for (int i = 0; i < gTips.Count; i++)
                gTips[i].Select = false;
            gGroupFrameSelect = false;
        }
        public bool ClearSelect(int TipIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            gTips[TipIndex].Select = false;
            return true;
        }
        /// <summary>
        /// An empty list returns false even if GroupFrameSelect is still set; otherwise a selected
        /// group frame or any selected tip gives true.
        /// </summary>
        public bool GetSelect()
        {
            if (gTips.Count == 0)
                return false;

            if (gGroupFrameSelect)
                return true;

            for (int i = 0; i < gTips.Count; i++)
                if (gTips[i].Select)
                    return true;

            return false;
        }
        public bool GetSelect(int TipIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].Select;
        }
        public bool SetSelect(int TipIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            gTips[TipIndex].Select = true;
            return true;
        }

        /// <summary>
        /// Hands out the internal list itself, not a new one, so adding or removing through it
        /// changes this collection without the checks and UpdateData calls that AddData and
        /// RemoveData apply; returns false with null when empty.
        /// </summary>
        public bool GetTips(out List<ShapeTip> Tips)
        {
            if (gTips.Count == 0)
            {
                Tips = null;
                return false;
            }

            Tips = gTips;
            return true;
        }
        public bool GetTip(int TipIndex, out ShapeTip Tip)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
            {
                Tip = null;
                return false;
            }

            Tip = gTips[TipIndex];
            return true;
        }
        /// <summary>
        /// The returned list is new but holds the same ShapeTip objects. With no tips Tips is null;
        /// with tips but none selected the method returns false and Tips is an empty list rather
        /// than null.
        /// </summary>
        public bool GetSelectTips(out List<ShapeTip> Tips)
        {
            if (gTips.Count == 0)
            {
                Tips = null;
                return false;
            }

            Tips = new List<ShapeTip>();
            for (int i = 0; i < gTips.Count; i++)
                if (gTips[i].Select)
                    Tips.Add(gTips[i]);

            if (Tips.Count == 0)
                return false;
            return true;
        }
        /// <summary>
        /// GetTip already rejects an empty list or a bad tip index; the element index is then
        /// checked against that tip's Elements.
        /// </summary>
        public bool GetElement(int TipIndex, int ElementIndex, out ShapeElement Element)
        {
            if (gTips.Count == 0 || !GetTip(TipIndex, out ShapeTip _Tip))
            {
                Element = null;
                return false;
            }

            if (ElementIndex < 0 || ElementIndex >= _Tip.Elements.Count)
            {
                Element = null;
                return false;
            }

            Element = _Tip.Elements[ElementIndex];
            return true;
        }
        /// <summary>
        /// Each level of the index (tip, element, mark) is checked before it is used to index the
        /// next, and the || chain stops at the first failure, so no lookup runs past a bad level.
        /// The stored point is returned wrapped in a new DblPoint built from it.
        /// </summary>
        public bool GetTipMark(ShapeIndex Index, out DblPoint Data)
        {
            if (gTips.Count == 0
                || Index.Tip < 0 || Index.Tip >= gTips.Count
                || Index.Element < 0 || Index.Element >= gTips[Index.Tip].Elements.Count
                || Index.Mark < 0 || Index.Mark >= gTips[Index.Tip].Elements[Index.Element].Data.Count)
            {
                Data = null;
                return false;
            }

            Data = new DblPoint(gTips[Index.Tip].Elements[Index.Element].Data[Index.Mark]);
            return true;
        }
        /// <summary>
        /// Needs a tip with a FrameMark; Index.Element is ignored because frame marks are addressed
        /// by tip and mark only.
        /// </summary>
        public bool GetFrameMark(ShapeIndex Index, out DblPoint Data)
        {
            if (gTips.Count == 0
                || Index.Tip < 0 || Index.Tip >= gTips.Count
                || gTips[Index.Tip].FrameMark == null
                || Index.Mark < 0)
            {
                Data = null;
                return false;
            }

            if (Index.Mark >= gTips[Index.Tip].FrameMark.MarkCenter.Count)
            {
                Data = null;
                return false;
            }

            Data = new DblPoint(gTips[Index.Tip].FrameMark.MarkCenter[Index.Mark]);
            return true;
        }
        /// <summary>
        /// Reads from the single group frame, so Index.Tip and Index.Element are ignored, and
        /// unlike the other getters it does not require any tips to exist.
        /// </summary>
        public bool GetGroupFrameMark(ShapeIndex Index, out DblPoint Data)
        {
            if (gGroupFrame == null || gGroupFrame.FrameMark == null || gGroupFrame.FrameMark.MarkCenter == null || Index.Mark < 0)
            {
                Data = null;
                return false;
            }

            if (Index.Mark >= gGroupFrame.FrameMark.MarkCenter.Count)
            {
                Data = null;
                return false;
            }

            Data = new DblPoint(gGroupFrame.FrameMark.MarkCenter[Index.Mark]);
            return true;
        }
        //============================================================


        //============================================================
        public void SetPen(ShapeTipComponent Target, ShapePen _Pen)
        {
            // Applies the same pen to the chosen component of every tip through the indexed
            // overload; an empty list is a no-op.
            if (gTips.Count == 0)
                return;

            for (int i = 0; i < gTips.Count; i++)
                SetPen(Target, i, _Pen);
        }
        /// <summary>
        /// Out-of-range indices are ignored silently, as in the text setters below.
        /// </summary>
        public void SetPen(ShapeTipComponent Target, int TipIndex, ShapePen _Pen)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return;

            gTips[TipIndex].SetPen(Target, _Pen);
        }

        /// <summary>
        /// Returns nothing, so a caller cannot tell a bad index from a successful update.
        /// </summary>
        public void SetTextFont(int TipIndex, Font TextFont)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return;

            gTips[TipIndex].TextFont = TextFont;
        }
        public void SetTextColor(int TipIndex, Color TextColor)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return;

            gTips[TipIndex].TextColor = TextColor;
        }
        public void SetText(int TipIndex, string Text)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return;

            gTips[TipIndex].Text = Text;
        }

        //============================================================
        //좌표 배열 변환
        public bool SetData(List<ShapeTip> _Tips)
        {
            // A null or empty argument returns false and keeps the current tips. Otherwise the
            // list is replaced by the result of Utility_List.Copy and every tip gets UpdateData;
            // those results are not checked, so SetData returns true even if one of them fails.
            if (_Tips == null || _Tips.Count == 0)
                return false;

            gTips = Utility_List<ShapeTip>.Copy(_Tips);
            for (int i = 0; i < gTips.Count; i++)
                gTips[i].UpdateData();
            return true;
        }


        /// <summary>
        /// The tip object itself is appended at the top of the stacking order, and UpdateData runs
        /// after adding; its result is ignored, so the tip stays in the list either way.
        /// </summary>
        public bool AddData(ShapeTip _Tip)
        {
            if (_Tip == null)
                return false;

            this.gTips.Add(_Tip);
            _Tip.UpdateData();
            return true;
        }
        /// <summary>
        /// Only the tip index is checked here; adding and validating the element is up to that tip.
        /// </summary>
        public bool AddData(int TipIndex, ShapeElement _Element)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AddData(_Element);
        }
        /// <summary>
        /// The element index and point are passed through to the tip without checks at this level.
        /// </summary>
        public bool AddData(int TipIndex, int ElementIndex, DblPoint _Data)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;


            return gTips[TipIndex].AddData(ElementIndex, _Data);
        }

        /// <summary>
        /// Clear runs on the tip before it is removed, which any other holder of the object will
        /// see; every later tip moves down one index.
        /// </summary>
        public bool RemoveData(int TipIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            gTips[TipIndex].Clear();
            gTips.RemoveAt(TipIndex);
            return true;
        }
        /// <summary>
        /// If the tip has no elements left after the removal, the tip itself is taken out of the
        /// list without a Clear call, and later tip indices shift down. Example: emptying tip 1
        /// among tips 0 to 3 makes the old tip 2 become index 1, so stored indices must be re-read.
        /// </summary>
        public bool RemoveData(int TipIndex, int ElementIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            if(!gTips[TipIndex].RemoveData(ElementIndex))
                return false;

            if (gTips[TipIndex].Elements.Count == 0)
                gTips.RemoveAt(TipIndex);

            return true;
        }
        /// <summary>
        /// After a point is removed, the tip is dropped from the list if its Elements count is
        /// zero, with the same index shift as the element overload.
        /// </summary>
        public bool RemoveData(int TipIndex, int ElementIndex, int DataIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            if (!gTips[TipIndex].RemoveData(ElementIndex, DataIndex))
                return false;

            if (gTips[TipIndex].Elements.Count == 0)
                gTips.RemoveAt(TipIndex);

            return true;
        }

        /// <summary>
        /// Stops at the first tip whose update fails, leaving earlier tips updated and later ones
        /// not; an empty list returns true because the loop never runs.
        /// </summary>
        public bool UpdateData()
        {
            for (int i = 0; i < gTips.Count; i++)
                if (!UpdateData(i))
                    return false;

            return true;
        }
        public bool UpdateData(int TipIndex)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].UpdateData();
        }
        /// <summary>
        /// Builds the group frame in two steps. First, the combined enTip bounds of all tips at
        /// offset 0,0 become the corners of a rectangle element drawn with the group frame pen,
        /// which is stored in gGroupFrame. Then the bounds of the group frame's marks are read back
        /// and returned as an integer Rectangle. Any failed step returns false with an empty
        /// Rectangle, though a failure in the last step comes after the frame data has already been
        /// replaced.
        /// </summary>
        public bool SetGroupFrame(out Rectangle FrameMaxMin)
        {
            {
                if (gTips.Count == 0)
                {
                    FrameMaxMin = new Rectangle();
                    return false;
                }

                double MaxX;
                double MinX;
                double MaxY;
                double MinY;

                if (!GetMaxMin(ShapeTipComponent.enTip, 0, 0, out MaxX, out MinX, out MaxY, out MinY))
                {
                    FrameMaxMin = new Rectangle();
                    return false;
                }

                if (!ShapeElement_Rectangle.GetData(ShapePen_GroupFrame.Pen, false, new List<DblPoint> { new DblPoint(MinX, MinY), new DblPoint(MaxX, MaxY) }, out ShapeElement _Element))
                {
                    FrameMaxMin = new Rectangle();
                    return false;
                }

                gGroupFrame.SetFrameData(new List<ShapeElement> { _Element }, MaxX, MinX, MaxY, MinY);

                if (!GetGroupMaxMin(ShapeTipComponent.enFrameMark, 0, 0, out MaxX, out MinX, out MaxY, out MinY))
                {
                    FrameMaxMin = new Rectangle();
                    return false;
                }

                // The casts truncate and the +1 makes width and height inclusive: MinX 10, MaxX
                // 30, MinY 5, MaxY 15 gives Rectangle(10, 5, 21, 11), while MinX 10.7 and MaxX
                // 20.2 give X 10 and width (int)10.5 = 10.
                FrameMaxMin = new Rectangle((int)MinX, (int)MinY, (int)((MaxX - MinX) + 1), (int)((MaxY - MinY) + 1));
            }
            return true;
        }
        //============================================================



        //============================================================
        //화면 표시
        public void CanvasCleared()
        {
            // Resets the canvas state of every tip and then of the group frame.
            foreach (ShapeTip _Tip in gTips)
                _Tip.CanvasCleared();

            gGroupFrame.CanvasCleared();
        }

        //모드 : 선택, MOVE, RESIZE
        public bool Draw(ShapeSelectMode Mode, double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Graphics GraphicObj, ShapeDrawStatus Status)
        {
            // With no tips nothing is drawn, not even the group frame, and false is returned.
            if (gTips.Count == 0)
                return false;

            // Canvas state is reset for all tips and the group frame before anything is painted in
            // this pass.
            CanvasCleared();
            for (int i = 0; i < gTips.Count; i++)
            {
                // Tip bodies are painted in list order, so later tips cover earlier ones, matching
                // the reverse order used by the hit tests. A failed body draw aborts the pass and
                // leaves the tips already drawn on the canvas.
                if (!Draw(ShapeTipComponent.enTip, i, OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, GraphicObj, Status))
                    return false;

                // Marks and frames are added only in the enNormal and enDeformEnd states, so any
                // other status draws bodies alone. Each decoration is drawn right after its own
                // tip, so a later tip's body can cover an earlier tip's marks.
                if (Status == ShapeDrawStatus.enNormal || Status == ShapeDrawStatus.enDeformEnd)
                {
                    switch (Mode)
                    {
                        case ShapeSelectMode.enNon:
                            break;
                        case ShapeSelectMode.enTipLine:
                            // Decorations get zero region offsets and their results are ignored;
                            // the private Draw returns false for unselected tips, so only selected
                            // tips show marks or frames.
                            Draw(ShapeTipComponent.enTipMark, i, OffsetX, OffsetY, 0, 0, GraphicObj, Status);
                            break;
                        case ShapeSelectMode.enTipFrame:
                            // The frame is drawn first and its marks second, so the marks end up
                            // on top of the frame line.
                            Draw(ShapeTipComponent.enFrame, i, OffsetX, OffsetY, 0, 0, GraphicObj, Status);
                            Draw(ShapeTipComponent.enFrameMark, i, OffsetX, OffsetY, 0, 0, GraphicObj, Status);
                            break;
                    }
                }
            }

            // The group frame is drawn after all tips, above them, and only in enTipFrame mode
            // with GroupFrameSelect set; unlike the per-tip decorations, a failure here makes Draw
            // return false.
            if (Status == ShapeDrawStatus.enNormal || Status == ShapeDrawStatus.enDeformEnd)
            {
                if (gGroupFrameSelect)
                {
                    switch (Mode)
                    {
                        case ShapeSelectMode.enNon:
                            break;
                        case ShapeSelectMode.enTipLine:
                            break;
                        case ShapeSelectMode.enTipFrame:
                            if (!gGroupFrame.Draw(ShapeTipComponent.enFrame, OffsetX, OffsetY, 0, 0, GraphicObj, Status))
                                return false;
                            if (!gGroupFrame.Draw(ShapeTipComponent.enFrameMark, OffsetX, OffsetY, 0, 0, GraphicObj, Status))
                                return false;
                            break;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// enTip is drawn for every tip, while marks, frames and connect marks are drawn only for a
        /// selected tip. Any other component, or an unselected tip, returns false without drawing.
        /// </summary>
        private bool Draw(ShapeTipComponent Target, int TipIndex, double OffsetX, double OffsetY, double RegionOffsetX, double RegionOffsetY, Graphics GraphicObj, ShapeDrawStatus Status)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            switch (Target)
            {
                case ShapeTipComponent.enTip:
                    return gTips[TipIndex].Draw(Target, OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, GraphicObj, Status);
                case ShapeTipComponent.enTipMark:
                case ShapeTipComponent.enFrame:
                case ShapeTipComponent.enFrameMark:
                case ShapeTipComponent.enConnectMark:
                    if (gTips[TipIndex].Select)
                        return gTips[TipIndex].Draw(Target, OffsetX, OffsetY, RegionOffsetX, RegionOffsetY, GraphicObj, Status);
                    break;
            }

            return false;
        }
        //============================================================


        //============================================================
        //CENTER, RESIZE, MOVE
        public bool AffineSet(bool ResetCanvasScale, double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            // Stops at the first tip whose transform fails, leaving earlier tips already
            // transformed, and the caller is not told which tip failed.
            if (gTips.Count == 0)
                return false;

            for (int i = 0; i < gTips.Count; i++)
                if (!gTips[i].AffineSet(ResetCanvasScale, ScaleX, ScaleY, OffsetX, OffsetY))
                    return false;

            return true;
        }


        /// <summary>
        /// Moves every tip by the same difference; as in AffineSet, a failing tip ends the loop
        /// with earlier tips already moved.
        /// </summary>
        public bool AffineMove(ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gTips.Count == 0)
                return false;

            for (int i = 0; i < gTips.Count; i++)
                if (!gTips[i].AffineMove(AffineType, DiffX, DiffY, ParentX, ParentY))
                    return false;

            return true;
        }
        /// <summary>
        /// This overload and the element and data overloads below check only the tip index and hand
        /// the rest to ShapeTip.
        /// </summary>
        public bool AffineMove(int TipIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AffineMove(AffineType, DiffX, DiffY, ParentX, ParentY);
        }
        public bool AffineMove(int TipIndex, int ElementIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AffineMove(ElementIndex, AffineType, DiffX, DiffY, ParentX, ParentY);
        }
        public bool AffineMove(int TipIndex, int ElementIndex, int DataIndex, ShapeAffineType AffineType, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AffineMove(ElementIndex, DataIndex, AffineType, DiffX, DiffY, ParentX, ParentY);
        }

        /// <summary>
        /// Same partial-application rule as AffineMove: tips before a failing one stay resized.
        /// </summary>
        public bool AffineResize(ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (gTips.Count == 0)
                return false;

            for (int i = 0; i < gTips.Count; i++)
                if (!gTips[i].AffineResize(AffineType, OriginX, OriginY, ScaleX, ScaleY))
                    return false;

            return true;
        }
        public bool AffineResize(int TipIndex, ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AffineResize(AffineType, OriginX, OriginY, ScaleX, ScaleY);
        }
        public bool AffineResize(int TipIndex, int ElementIndex, ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
                return false;

            return gTips[TipIndex].AffineResize(ElementIndex, AffineType, OriginX, OriginY, ScaleX, ScaleY);
        }

        //============================================================


        //============================================================
        //DETECT
        public bool Detect(double OffsetX, double OffsetY, double X, double Y, ShapeInfo DetectInfo)
        {
            // Combines two hit tests: DetectAll for marks, frames and tip bodies, and IsInRegion
            // for the inside of a tip. DetectInfo carries the result, and DataEnabled reports
            // whether either test found anything.
            if(gTips.Count == 0 || DetectInfo == null)
                return false;

            bool b1 = this.DetectAll(OffsetX, OffsetY, X, Y, DetectInfo);
            // The region test uses the point truncated to int, so X 12.9 is tested as 12.
            bool b2 = this.IsInRegion(new Point((int)X, (int)Y), out int TipIndex);

            DetectInfo.DataEnabled = b1 || b2;

            // Only an edge hit: DetectAll has already filled DetectInfo, so nothing more is
            // written.
            if (b1 && !b2)
                return true;
            else if (!b1 && b2)
            {
                // Only an inside hit: DetectAll cleared the index on its way out, so the tip
                // index, position enTipInner and the raw point are filled in here.
                DetectInfo.Index.Tip = TipIndex;

                DetectInfo.Position = ShapePosition.enTipInner;
                DetectInfo.Data = new DblPoint(X, Y);
                return true;
            }
            else if(b1 && b2)
            {
                // When both tests hit, an inside hit wins only over a tip-line hit on a tip
                // earlier in the list, that is one drawn beneath it. For example, a line hit on
                // tip 0 inside tip 2 becomes tip 2 enTipInner, while any mark or frame hit keeps
                // priority.
                if (DetectInfo.Position == ShapePosition.enTipLine && TipIndex > DetectInfo.Index.Tip)
                {
                    DetectInfo.Index.Tip = TipIndex;

                    DetectInfo.Position = ShapePosition.enTipInner;
                    DetectInfo.Data = new DblPoint(X, Y);
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Checks in fixed priority: group frame marks, tip marks, tip frame marks, group frame
        /// lines, tip bodies, tip frame lines. The first hit returns, so marks win over the lines
        /// they sit on, and each failing detector clears DetectInfo.Index before the next one runs.
        /// </summary>
        private bool DetectAll(double OffsetX, double OffsetY, double X, double Y, ShapeInfo DetectInfo)
        {
            if(gTips.Count == 0 || DetectInfo == null)
                return false;

            if (DetectGroupFrameMark(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
            {
                // GroupFrame is only ever set to true in this class, so its earlier value stays as
                // it was when another detector is the one that hits.
                DetectInfo.GroupFrame = true;
                return true;
            }

            if (DetectTipMark(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
                return true;

            if (DetectFrameMark(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
                return true;

            if (DetectGroupFrame(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
            {
                DetectInfo.GroupFrame = true;
                return true;
            }

            if (DetectTip(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
                return true;

            if (DetectFrame(OffsetX, OffsetY, X, Y, ShapeMaskType.enUnVisibled, DetectInfo))
                return true;

            return false;
        }
        /// <summary>
        /// Connection hit test using ShapeMaskType.enNon: connect marks first, then tip marks, then
        /// tip bodies. Frames and the group frame are not considered, and DataEnabled is set only
        /// on a hit and left unchanged on a miss.
        /// </summary>
        public bool DetectConnect(double OffsetX, double OffsetY, double X, double Y, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            if (DetectConnectMark(OffsetX, OffsetY, X, Y, ShapeMaskType.enNon, DetectInfo))
            {
                DetectInfo.DataEnabled = true;
                return true;
            }

            if (DetectTipMark(OffsetX, OffsetY, X, Y, ShapeMaskType.enNon, DetectInfo))
            {
                DetectInfo.DataEnabled = true;
                return true;
            }

            if (DetectTip(OffsetX, OffsetY, X, Y, ShapeMaskType.enNon, DetectInfo))
            {
                DetectInfo.DataEnabled = true;
                return true;
            }

            return false;
        }
        private bool DetectTip(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            // Walks from the last tip down so the topmost drawn tip is found first; on no hit the
            // index is cleared, so DetectInfo is not left pointing at tip 0.
            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                // The tip index is written into DetectInfo before the call, so that on a hit the
                // index already names the tip that matched.
                DetectInfo.Index.Tip = i;

                if (gTips[DetectInfo.Index.Tip].Detect(ShapeTipComponent.enTip, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                    return true;
            }

            DetectInfo.Index.ClearIndex();
            return false;
        }
        /// <summary>
        /// Same reverse walk as DetectTip, testing tip marks instead of bodies.
        /// </summary>
        private bool DetectTipMark(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                DetectInfo.Index.Tip = i;

                if (gTips[DetectInfo.Index.Tip].Detect(ShapeTipComponent.enTipMark, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                    return true;
            }

            DetectInfo.Index.ClearIndex();
            return false;
        }
        private bool DetectFrame(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                DetectInfo.Index.Tip = i;

                // A frame hit counts only if its Index.Data maps to one of the four sides;
                // otherwise the search goes on to the next lower tip.
                if (gTips[DetectInfo.Index.Tip].Detect(ShapeTipComponent.enFrame, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                    if (SetFramePosition(DetectInfo))
                        return true;
            }

            DetectInfo.Index.ClearIndex();
            return false;
        }
        /// <summary>
        /// Works like DetectFrame, but the position comes from Index.Mark through
        /// SetFrameMarkPosition.
        /// </summary>
        private bool DetectFrameMark(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                DetectInfo.Index.Tip = i;
                
                if (gTips[DetectInfo.Index.Tip].Detect(ShapeTipComponent.enFrameMark, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                    if (SetFrameMarkPosition(DetectInfo))
                        return true;
            }

            DetectInfo.Index.ClearIndex();
            return false;
        }
        /// <summary>
        /// Same reverse search for connect marks, used only by DetectConnect.
        /// </summary>
        private bool DetectConnectMark(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                DetectInfo.Index.Tip = i;

                if (gTips[i].Detect(ShapeTipComponent.enConnectMark, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                    return true;
            }

            DetectInfo.Index.ClearIndex();
            return false;
        }
        /// <summary>
        /// Tests the single group frame's lines with the same side mapping as tip frames; Index.Tip
        /// is not set here, and DetectAll is what flags GroupFrame.
        /// </summary>
        private bool DetectGroupFrame(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            if (gGroupFrame.Detect(ShapeTipComponent.enFrame, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                if (SetFramePosition(DetectInfo))
                    return true;

            DetectInfo.Index.ClearIndex();
            return false;
        }
        private bool DetectGroupFrameMark(double OffsetX, double OffsetY, double X, double Y, ShapeMaskType MaskType, ShapeInfo DetectInfo)
        {
            if (gTips.Count == 0 || DetectInfo == null)
                return false;

            if (gGroupFrame.Detect(ShapeTipComponent.enFrameMark, OffsetX, OffsetY, X, Y, MaskType, DetectInfo))
                if (SetFrameMarkPosition(DetectInfo))
                    return true;

            DetectInfo.Index.ClearIndex();
            return false;
        }
        /// <summary>
        /// Maps Index.Data to a side, clockwise from the top: 0 Top, 1 Right, 2 Bottom, 3 Left. Any
        /// other value returns false and leaves Position unchanged.
        /// </summary>
        private bool SetFramePosition(ShapeInfo DetectInfo)
        {
            if (DetectInfo == null)
                return false;

            switch (DetectInfo.Index.Data)
            {
                case 0:
                    DetectInfo.Position = ShapePosition.enFrameLine_Top;
                    break;
                case 1:
                    DetectInfo.Position = ShapePosition.enFrameLine_Right;
                    break;
                case 2:
                    DetectInfo.Position = ShapePosition.enFrameLine_Bottom;
                    break;
                case 3:
                    DetectInfo.Position = ShapePosition.enFrameLine_Left;
                    break;
                default:
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Maps Index.Mark to one of eight handles, clockwise from the top-left corner: 0 LeftTop,
        /// 1 TopMid, 2 RightTop, 3 RightMid, 4 RightBottom, 5 BottomMid, 6 LeftBottom, 7 LeftMid.
        /// Any other value returns false.
        /// </summary>
        private bool SetFrameMarkPosition(ShapeInfo DetectInfo)
        {
            if (DetectInfo == null)
                return false;

            switch (DetectInfo.Index.Mark)
            {
                case 0:
                    DetectInfo.Position = ShapePosition.enFrameMark_LeftTop;
                    break;
                case 1:
                    DetectInfo.Position = ShapePosition.enFrameMark_TopMid;
                    break;
                case 2:
                    DetectInfo.Position = ShapePosition.enFrameMark_RightTop;
                    break;
                case 3:
                    DetectInfo.Position = ShapePosition.enFrameMark_RightMid;
                    break;
                case 4:
                    DetectInfo.Position = ShapePosition.enFrameMark_RightBottom;
                    break;
                case 5:
                    DetectInfo.Position = ShapePosition.enFrameMark_BottomMid;
                    break;
                case 6:
                    DetectInfo.Position = ShapePosition.enFrameMark_LeftBottom;
                    break;
                case 7:
                    DetectInfo.Position = ShapePosition.enFrameMark_LeftMid;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the highest index whose tip region contains the point, matching paint order, or
        /// -1 with false when none does.
        /// </summary>
        private bool IsInRegion(Point _Point, out int TipIndex)
        {
            if(gTips.Count == 0)
            {
                TipIndex = -1;
                return false;
            }

            for (int i = gTips.Count - 1; i >= 0; i--)
            {
                if (gTips[i].IsInTipRegion(_Point))
                {
                    TipIndex = i;
                    return true;
                }
            }

            TipIndex = -1;
            return false;
        }
        //============================================================


        //============================================================
        //MAX, MIN
        public bool GetMaxMin(ShapeTipComponent Target, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            // Per-tip bounds are gathered as two corner points each, so three tips yield six
            // points, and Utility.GetMaxMin reduces them to one set of outputs in the order MaxX,
            // MinX, MaxY, MinY. If any tip fails, all outputs are cleared and false is returned
            // rather than that tip being skipped.
            if (gTips.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            List<DblPoint> Points = new List<DblPoint>();
            for (int i = 0; i < gTips.Count; i++)
            {
                if (!GetMaxMin(Target, i, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
                }

                Points.Add(new DblPoint(MinX, MinY));
                Points.Add(new DblPoint(MaxX, MaxY));
            }

            if (!Utility.GetMaxMin(Points, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads only the group frame's bounds, but still returns false with cleared outputs when
        /// there are no tips.
        /// </summary>
        public bool GetGroupMaxMin(ShapeTipComponent Target, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (gTips.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            if (!gGroupFrame.GetMaxMin(false, Target, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            return true;
        }
        public bool GetMaxMin(ShapeTipComponent Target, int TipIndex, double OffsetX, double OffsetY, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (gTips.Count == 0 || TipIndex < 0 || TipIndex >= gTips.Count)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            // Passes false as the first argument to ShapeTip.GetMaxMin, as GetGroupMaxMin does; on
            // failure the outputs are cleared rather than left with the tip's values.
            if (!gTips[TipIndex].GetMaxMin(false, Target, OffsetX, OffsetY, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            return true;
        }
        //============================================================
    }
}
