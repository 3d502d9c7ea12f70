/*
 * Moves and resizes a group of shape tips from mouse input, using a state machine with three
 * phases. The caller first sets Info (the hit tip, mark and position) and then calls Start. Start
 * picks a DeformState from the select mode and the hit position, flags target tips in gTarget and,
 * for a resize, records a fixed origin and a base size per tip. Each mouse move goes to Cont,
 * which turns the offset from the start position into per-tip diffs and applies moves at once or
 * resizes temporarily. End commits a resize with its final scale and returns to enStandby. All
 * per-tip lists are indexed by tip position within the group passed to Start.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Linq;

namespace BradeRo
{
    /// <summary>
    /// 図形のサイズ変更処理
    /// </summary>
    public class ShapeDeform
    {
        /// <summary>
        /// Each operation has a Start state, set by Start before any movement, and a Cont state,
        /// set once Cont has applied a change. End uses this split to tell whether anything was
        /// changed.
        /// </summary>
        public enum DeformState
        {
            //Start/Endで処理確定
            enStandby,
            //全体移動
            enMoveAllStart,
            enMoveAllCont,
            //サイズ変更
            enResizeStart,
            enResizeCont,
            //任意の点変更
            enMovePointStart,   //始点
            enMovePointCont,    //始点以外
            //任意の線変更
            enMoveLineStart,    //始点
            enMoveLineCont,     //始点以外
        }
        /// <summary>
        /// Result of Start and Cont. When several tips are processed, Cont returns the value from
        /// the last one.
        /// </summary>
        public enum DeformResponse
        {
            enNon,      //何もなし
            enBusy,     //処理中
            enChanged,  //処理中だが、形状に変化があったので描画更新すること
            enError,    //エラー発生中断
        }

        private DeformState gState;
        /// <summary>
        /// Hit information read by Start and the resize helpers. Index.Tip is the active tip,
        /// Position picks the operation and the handle, and GroupFrame selects a group-wide resize.
        /// SetResizeBase may rewrite Position.
        /// </summary>
        private ShapeInfo gInfo = new ShapeInfo();
        private ShapeTips gTips;
        /// <summary>
        /// One flag per tip in gTips; only flagged tips are moved or resized. Start rebuilds it at
        /// the group's size.
        /// </summary>
        private List<bool> gTarget = new();
        //拡大縮小時
        private List<double> gBaseWidth = new();
        private List<double> gBaseHeight = new();
        /// <summary>
        /// The current width and height per tip start as copies of the base values and collect the
        /// mouse diffs in SetWidthHeight. GetScale divides them by the base values to get each
        /// tip's scale.
        /// </summary>
        private List<double> gCrtWidth = new();
        private List<double> gCrtHeight = new();
        /// <summary>
        /// The fixed point per tip that is passed to AffineResize. SetResizeOrigin picks it from
        /// the side opposite the dragged handle.
        /// </summary>
        private List<DblPoint> gOrigin = new();
        //Move時
        private List<DblPoint> gStartPos = new();
        /// <summary>
        /// gStartPos is the reference point per tip that GetDiff measures from. gStartDelta is a
        /// per-tip offset that is added to the first diff after Start and then zeroed.
        /// </summary>
        private readonly List<DblPoint> gStartDelta = new();

        public ShapeDeform() { }
        /// <summary>
        /// Returns to enStandby and replaces the per-tip lists. gStartDelta is left here;
        /// SetStartPos clears it on the next Start.
        /// </summary>
        public void Clear()
        {
            gState = DeformState.enStandby;
            gInfo.Clear();
            gTips = null;
            gTarget = new();
            gBaseWidth = new();
            gBaseHeight = new();
            gCrtWidth = new();
            gCrtHeight = new();
            gOrigin = new();
            gStartPos = new();
        }
        /// <summary>
        /// Setting State directly bypasses Start. In enTipLine mode Start reads it, and any value
        /// other than enStandby makes Start fall back to enStandby instead of beginning an
        /// operation.
        /// </summary>
        public DeformState State { get { return gState; } set { gState = value; } }
        public ShapeInfo Info { get { return gInfo; } set { gInfo = value; } }
        public List<bool> Target { get { return gTarget; } }
        /// <summary>
        /// Write-only: sets every tip's reference point to one position, so later diffs are
        /// measured from it. It only replaces existing entries, so it does nothing before Start has
        /// filled the list.
        /// </summary>
        public DblPoint StartPos
        {
            set
            {
                for (int i = 0; i < gStartPos.Count; i++)
                {
                    gStartPos[i] = value;
                }
            }
        }
        /// <summary>
        /// 移動処理開始
        /// </summary>
        /// <param name="GridInterval">グリッド間隔</param>
        /// <param name="Mode">選択モード</param>
        /// <param name="MousePosition">マウス座標 開始時全体共通の値を入れる 特にサイズ変更時は注意</param>
        /// <param name="ParentMousePosition">マウス座標 個別に補正したアクティブ図形の値</param>
        /// <param name="SenderTipIndex">アクティブ図形のTipIndex</param>
        /// <param name="Sender">アクティブ図形</param>
        /// <param name="MyTipGroup">対象図形グループ</param>
        /// <param name="SelectTipGroup">全体図形グループ origin/base/crtの算出用</param>
        public DeformResponse Start(
            double GridInterval,
            ShapeSelectMode Mode, DblPoint MousePosition, DblPoint ParentMousePosition,
            int SenderTipIndex, ShapeTips Sender, ShapeTips MyTipGroup, List<ShapeTips> SelectTipGroup)
        {
            // Nothing to act on: the state, the targets and the lists are left as they were.
            if (MyTipGroup is null || MyTipGroup.Count == 0 || SelectTipGroup is null || SelectTipGroup.Count == 0) { return DeformResponse.enNon; }

            gTips = MyTipGroup;
            // Every tip starts untargeted, and the mode below flags the ones to change.
            IEnumerable<bool> MyRangeData = Enumerable.Repeat(false, gTips.Count);
            gTarget.Clear();
            gTarget = MyRangeData.ToList();

            switch (Mode)
            {
                case ShapeSelectMode.enTipLine:
                    // Point, line and inner moves act on the active tip only.
                    gTarget[gInfo.Index.Tip] = true;
                    // A Start while an operation is pending cancels it to enStandby rather than
                    // beginning a new one. Positions other than mark, line and inner keep
                    // enStandby, and Cont then returns enNon.
                    if (gState == DeformState.enStandby)
                    {
                        switch (gInfo.Position)
                        {
                            case ShapePosition.enTipMark:
                                gState = DeformState.enMovePointStart;
                                break;
                            case ShapePosition.enTipLine:
                                gState = DeformState.enMoveLineStart;
                                break;
                            case ShapePosition.enTipInner:
                                gState = DeformState.enMoveAllStart;
                                break;
                            default:
                                break;
                        }
                    }
                    else { gState = DeformState.enStandby; }
                    break;
                case ShapeSelectMode.enTipFrame:
                    switch (gInfo.Position)
                    {
                        case ShapePosition.enFrameMark_LeftTop:
                        case ShapePosition.enFrameMark_RightTop:
                        case ShapePosition.enFrameMark_RightBottom:
                        case ShapePosition.enFrameMark_LeftBottom:
                        case ShapePosition.enFrameMark_TopMid:
                        case ShapePosition.enFrameMark_RightMid:
                        case ShapePosition.enFrameMark_BottomMid:
                        case ShapePosition.enFrameMark_LeftMid:
                            // SetTarget runs before SetResizeParam because SetResizeBase reads
                            // gTarget.
                            SetTarget(gInfo.GroupFrame);
                            // Center is passed as false, so a resize begun here keeps the opposite
                            // side fixed. A degenerate size makes this fail, and Start returns
                            // enError without setting a resize state.
                            if (!SetResizeParam(Sender, SelectTipGroup, false))
                            {
                                return DeformResponse.enError;
                            }
                            gState = DeformState.enResizeStart;
                            break;
                        // A hit on a frame edge or the shape body moves all targeted tips instead
                        // of resizing them.
                        case ShapePosition.enFrameLine_Top:
                        case ShapePosition.enFrameLine_Right:
                        case ShapePosition.enFrameLine_Bottom:
                        case ShapePosition.enFrameLine_Left:
                        case ShapePosition.enTipLine:
                        case ShapePosition.enTipInner:
                            SetTarget(gInfo.GroupFrame);
                            gState = DeformState.enMoveAllStart;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            // The active tip is handed to SetStartPos so its mark can be told apart from those of
            // the other tips.
            Sender.GetTip(SenderTipIndex, out ShapeTip MyTip);
            SetStartPos(MyTip, GridInterval, MousePosition, ParentMousePosition);

            // enBusy is returned even when no new state was chosen, so callers read State to learn
            // which operation is running.
            return DeformResponse.enBusy;
        }
        /// <summary>
        /// With GroupFrame every tip is flagged. Otherwise the active tip is flagged, plus each tip
        /// whose selection flag is set.
        /// </summary>
        private void SetTarget(bool GroupFrame)
        {
            for (int i = 0; i < gTips.Count; i++)
            {
                if (GroupFrame) { gTarget[i] = true; }          //アクティブ図形を含めた選択図形すべてをリサイズ対象にする
                else if (gInfo.Index.Tip == i) { gTarget[i] = true; }   //アクティブ図形限定リサイズ
                else { gTarget[i] = gTips.GetSelect(i); }
            }
        }
        /// <summary>
        /// Fills one start position and one start delta per tip. The delta makes the first Cont
        /// move the dragged mark to the cursor or to the grid.
        /// </summary>
        private void SetStartPos(ShapeTip Sender, double GridInterval, DblPoint MousePosition, DblPoint ParentMousePosition)
        {
            gStartPos.Clear();
            gStartDelta.Clear();

            // Any other state leaves both lists empty.
            switch (gState)
            {
                case DeformState.enResizeStart:
                case DeformState.enMovePointStart:
                    for (int i = 0; i < gTips.Count; i++)//グループ数でのループ
                    {
                        // Every tip shares the same start mouse position, so all tips receive
                        // equal diffs.
                        gStartPos.Add(MousePosition);//固定値
                        gStartDelta.Add(new(0, 0));
                    }
                    for (int i = 0; i < gTips.Count; i++)//グループ数でのループ
                    {
                        ShapeIndex MyIndex = gInfo.Index.Clone();
                        MyIndex.Tip = i;
                        // With Index.Mark at -1, or when the tip cannot be read, the deltas stay
                        // zero.
                        if (gTips.GetTip(i, out ShapeTip MyTip) && gInfo.Index.Mark != -1)//データの取り出しに成功かつ操作対象マークあり
                        {
                            bool MyResult;
                            DblPoint MyOutput;
                            // A tip-mark hit reads the point's own position; any other position
                            // reads the frame handle of tip i.
                            if (gInfo.Position == ShapePosition.enTipMark)
                            { MyResult = gTips.GetTipMark(MyIndex, out MyOutput); }
                            else
                            { MyResult = gTips.GetFrameMark(MyIndex, out MyOutput); }
                            if (MyResult)
                            {
                                // For the active tip the delta is the cursor minus the mark. For
                                // example, a mark at (10,10) and a cursor at (12,13) give (2,3),
                                // so the first Cont puts the mark under the cursor.
                                if (Sender is not null && Sender == MyTip)
                                {
                                    gStartDelta[i] = ParentMousePosition - MyOutput;
                                }
                                else
                                {
                                    // Other tips get the offset from their mark to its
                                    // grid-snapped position, so the first diff also snaps their
                                    // marks to the grid.
                                    DblPoint MyInput = Utility.GetGridPosition(MyOutput, GridInterval);
                                    gStartDelta[i] = MyInput - MyOutput;
                                }
                            }
                        }
                    }
                    break;
                case DeformState.enMoveAllStart:
                case DeformState.enMoveLineStart:
                    // Whole-shape and line moves follow the raw mouse offset, with no first-step
                    // correction.
                    for (int i = 0; i < gTips.Count; i++)
                    {
                        gStartPos.Add(MousePosition);
                        gStartDelta.Add(new(0, 0));
                    }
                    break;
                case DeformState.enMoveAllCont:
                case DeformState.enMovePointCont:
                case DeformState.enResizeCont:
                default:
                    break;
            }
        }
        /// <summary>
        /// Fills gOrigin, gBase* and gCrt* with one entry per tip in gTips, because they are read
        /// by tip index. A failing extent lookup returns false part way through, and Start then
        /// reports enError.
        /// </summary>
        private bool SetResizeParam(ShapeTips Sender, List<ShapeTips> SelectTipGroup, bool Center)
        {
            List<DblPoint> MyData = new();
            double MyMaxX = 0, MyMinX = 0, MyMaxY = 0, MyMinY = 0;
            //base属性設定
            gBaseWidth.Clear();
            gBaseHeight.Clear();
            gCrtWidth.Clear();
            gCrtHeight.Clear();
            gOrigin.Clear();
            // Group resize with the full selection: one bounding box is built over every selected
            // group's tip extents, collected as min and max corners and reduced again. Every tip
            // gets the same origin, and Center is forced to false.
            if (SelectTipGroup is not null && gInfo.GroupFrame)//全体図形のリストが割り当てられていて、グループ変更である
            {
                for (int i = 0; i < SelectTipGroup.Count; i++)
                {
                    if (!SelectTipGroup[i].GetMaxMin(ShapeTipComponent.enTip, 0, 0, out MyMaxX, out MyMinX, out MyMaxY, out MyMinY)) { return false; }
                    MyData.Add(new(MyMinX, MyMinY));
                    MyData.Add(new(MyMaxX, MyMaxY));
                }
                if (!Utility.GetMaxMin(MyData, out MyMaxX, out MyMinX, out MyMaxY, out MyMinY)) { return false; }
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (!SetResizeOrigin(MyMaxX, MyMinX, MyMaxY, MyMinY, false)) { return false; }
                }
            }
            else if (gInfo.GroupFrame)//グループ変更指定
            {
                if (!gTips.GetMaxMin(ShapeTipComponent.enTip, 0, 0, out MyMaxX, out MyMinX, out MyMaxY, out MyMinY)) { return false; }
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (!SetResizeOrigin(MyMaxX, MyMinX, MyMaxY, MyMinY, Center)) { return false; }
                }
            }
            else
            {
                // Single-shape resize: each tip gets its own box and its own origin.
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (!gTips.GetMaxMin(ShapeTipComponent.enTip, i, 0, 0, out MyMaxX, out MyMinX, out MyMaxY, out MyMinY)) { return false; }
                    if (!SetResizeOrigin(MyMaxX, MyMinX, MyMaxY, MyMinY, Center)) { return false; }
                }
            }
            // In group mode the base size runs from the fixed side of the overall box to the
            // active tip's dragged side, so scaling moves that edge with the cursor. Otherwise
            // each tip's own box serves as both.
            if (gInfo.GroupFrame)
            {
                if (!Sender.GetMaxMin(ShapeTipComponent.enTip, 0, 0, out double SenderMaxX, out double SenderMinX, out double SenderMaxY, out double SenderMinY)) { return false; }
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (!SetResizeBase(i, MyMaxX, MyMinX, MyMaxY, MyMinY, SenderMaxX, SenderMinX, SenderMaxY, SenderMinY)) { return false; }
                }
            }
            else
            {
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (!gTips.GetMaxMin(ShapeTipComponent.enTip, i, 0, 0, out MyMaxX, out MyMinX, out MyMaxY, out MyMinY)) { return false; }
                    if (!SetResizeBase(i, MyMaxX, MyMinX, MyMaxY, MyMinY, MyMaxX, MyMinX, MyMaxY, MyMinY)) { return false; }
                }
            }
            return true;
        }
        /// <summary>
        /// Picks the fixed point opposite the dragged handle; for example, the left-top handle
        /// fixes (MaxX, MaxY). With Center it is the box centre. A side handle fixes a whole
        /// corner, because the axis it leaves alone keeps scale 1. Unknown positions return false.
        /// </summary>
        private bool SetResizeOrigin(double MaxX, double MinX, double MaxY, double MinY, bool Center)
        {
            if (Center)
            {
                gOrigin.Add(new((MaxX + MinX) / 2, (MaxY + MinY) / 2));
            }
            else
            {
                switch (gInfo.Position)
                {
                    case ShapePosition.enFrameMark_LeftMid: gOrigin.Add(new(MaxX, MaxY)); break;
                    case ShapePosition.enFrameMark_TopMid: gOrigin.Add(new(MaxX, MaxY)); break;
                    case ShapePosition.enFrameMark_RightMid: gOrigin.Add(new(MinX, MinY)); break;
                    case ShapePosition.enFrameMark_BottomMid: gOrigin.Add(new(MinX, MinY)); break;
                    case ShapePosition.enFrameMark_LeftTop: gOrigin.Add(new(MaxX, MaxY)); break;
                    case ShapePosition.enFrameMark_RightTop: gOrigin.Add(new(MinX, MaxY)); break;
                    case ShapePosition.enFrameMark_RightBottom: gOrigin.Add(new(MinX, MinY)); break;
                    case ShapePosition.enFrameMark_LeftBottom: gOrigin.Add(new(MaxX, MinY)); break;
                    default: return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Adds one base and one current width and height for tip Index and tells whether the
        /// resize may go on. For example, LeftMid with a box MaxX of 100 and a sender MinX of 20
        /// gives a width of 80. A 10-unit drag to the left then makes the current width 90, a scale
        /// of 1.125.
        /// </summary>
        private bool SetResizeBase(int Index, double MaxX, double MinX, double MaxY, double MinY, double SenderMaxX, double SenderMinX, double SenderMaxY, double SenderMinY)
        {
            double MyWidth = MaxX - MinX;
            double MyHeight = MaxY - MinY;
            switch (gInfo.Position)
            {
                case ShapePosition.enFrameMark_LeftMid: MyWidth = MaxX - SenderMinX; break;
                case ShapePosition.enFrameMark_TopMid: MyHeight = MaxY - SenderMinY; break;
                case ShapePosition.enFrameMark_RightMid: MyWidth = SenderMaxX - MinX; break;
                case ShapePosition.enFrameMark_BottomMid: MyHeight = SenderMaxY - MinY; break;
                case ShapePosition.enFrameMark_LeftTop: MyWidth = MaxX - SenderMinX; MyHeight = MaxY - SenderMinY; break;
                case ShapePosition.enFrameMark_RightTop: MyWidth = SenderMaxX - MinX; MyHeight = MaxY - SenderMinY; break;
                case ShapePosition.enFrameMark_RightBottom: MyWidth = SenderMaxX - MinX; MyHeight = SenderMaxY - MinY; break;
                case ShapePosition.enFrameMark_LeftBottom: MyWidth = MaxX - SenderMinX; MyHeight = SenderMaxY - MinY; break;
                default: return false;
            }
            // Near-zero extents are set to exactly 0, so the checks below and GetScale's zero
            // guard catch them.
            if (Math.Abs(MyWidth) < DoubleUtil.EPS) { MyWidth = 0; }
            if (Math.Abs(MyHeight) < DoubleUtil.EPS) { MyHeight = 0; }
            // A box with no width and no height cannot be scaled, so nothing is added and the
            // resize fails.
            if (MyWidth == 0 && MyHeight == 0) { return false; }

            bool Enabled = true;
            // Only targeted tips are checked. A side handle on a zero extent along its own axis
            // disables the resize. A corner handle on a flat box becomes the side handle for the
            // axis that still has size, and that new Position holds for later tips and for
            // SetWidthHeight.
            if (gTarget[Index])
            switch (gInfo.Position)
            {
                case ShapePosition.enFrameMark_LeftMid: if (MyWidth == 0) { Enabled = false; }; break;
                case ShapePosition.enFrameMark_TopMid: if (MyHeight == 0) { Enabled = false; }; break;
                case ShapePosition.enFrameMark_RightMid: if (MyWidth == 0) { Enabled = false; }; break;
                case ShapePosition.enFrameMark_BottomMid: if (MyHeight == 0) { Enabled = false; }; break;
                case ShapePosition.enFrameMark_LeftTop:
                    if (MyWidth == 0) { gInfo.Position = ShapePosition.enFrameMark_TopMid; }
                    else if (MyHeight == 0) { gInfo.Position = ShapePosition.enFrameMark_LeftMid; }
                    break;
                case ShapePosition.enFrameMark_RightTop:
                    if (MyWidth == 0) { gInfo.Position = ShapePosition.enFrameMark_TopMid; }
                    else if (MyHeight == 0) { gInfo.Position = ShapePosition.enFrameMark_RightMid; }
                    break;
                case ShapePosition.enFrameMark_RightBottom:
                    if (MyWidth == 0) { gInfo.Position = ShapePosition.enFrameMark_BottomMid; }
                    else if (MyHeight == 0) { gInfo.Position = ShapePosition.enFrameMark_RightMid; }
                    break;
                case ShapePosition.enFrameMark_LeftBottom:
                    if (MyWidth == 0) { gInfo.Position = ShapePosition.enFrameMark_BottomMid; }
                    else if (MyHeight == 0) { gInfo.Position = ShapePosition.enFrameMark_LeftMid; }
                    break;
                default: return false;
            }
            // Untargeted tips never block the resize.
            if (!gTarget[Index]) { Enabled = true; }
            // All four lists are appended even when Enabled is false, which keeps them aligned by
            // index.
            gBaseWidth.Add(MyWidth);
            gBaseHeight.Add(MyHeight);
            gCrtWidth.Add(MyWidth);
            gCrtHeight.Add(MyHeight);

            return Enabled;
        }
        /// <summary>
        /// 移動処理 移動中処理
        /// </summary>
        public DeformResponse Cont(Point MousePosition, Point ParentMousePosition, bool Center)
        {
            // With no operation pending, including after End, nothing happens.
            if (gState == DeformState.enStandby) { return DeformResponse.enNon; }

            // No tip has moved more than EPS from its reference point, so busy is reported without
            // touching any shape.
            if (!GetDiff(MousePosition, out double[] DiffX, out double[] DiffY)) { return DeformResponse.enBusy; }//動いていない

            // Current sizes are updated once for all tips before the loop, and then each targeted
            // tip gets its own scale.
            if (gState == DeformState.enResizeStart || gState == DeformState.enResizeCont) { SetWidthHeight(DiffX, DiffY, Center); }

            // Stays enError if no tip is both targeted and readable; otherwise the last processed
            // tip decides the result.
            DeformResponse MyResponse = DeformResponse.enError;
            for (int i = 0; i < gTarget.Count; i++)//グループ数でのループ
            {
                if (gTips.GetTip(i, out ShapeTip MyTip) && gTarget.Count != 0 && gTarget[i])//対象取得可能かつ要求あり
                {
                    switch (gState)
                    {
                        //変形ステータスを確認する前に、付加情報を見てコントロールを制限する
                        case DeformState.enResizeStart:
                        case DeformState.enResizeCont:
                            // GetScale builds scales for all tips using this tip's DeformDir, but
                            // only entry i is used.
                            GetScale(MyTip.DeformDir, out double[] ScaleX, out double[] ScaleY);
                            MyResponse = ContResize(i, ScaleX[i], ScaleY[i]);
                            break;
                        case DeformState.enMoveAllStart:
                        case DeformState.enMoveAllCont:
                        case DeformState.enMovePointStart:
                        case DeformState.enMovePointCont:
                        case DeformState.enMoveLineStart:
                        case DeformState.enMoveLineCont:
                            // DeformDir limits a move to one axis by zeroing the other part of
                            // this tip's diff.
                            switch (MyTip.DeformDir)
                            {
                                case ShapeDirection.enNon:
                                    // A tip that cannot be deformed is skipped. Tips after it are
                                    // still processed on this event.
                                    MyResponse = DeformResponse.enChanged;//移動なしだが何かしらの変更を行った
                                    continue;
                                case ShapeDirection.enVerticalFree:
                                    DiffX[i] = 0;
                                    break;
                                case ShapeDirection.enHorizontalFree:
                                    DiffY[i] = 0;
                                    break;
                            }
                            // Point and line moves act on gInfo.Index.Tip whatever i is. In
                            // enTipLine mode that is the only targeted tip, so they run once per
                            // event.
                            MyResponse = ContMove(i, DiffX[i], DiffY[i], ParentMousePosition.X, ParentMousePosition.Y);
                            break;
                    }
                }
            }
            return MyResponse;
        }
        /// <summary>
        /// While dragging, resizes use enTemporary with scale current/base measured from the Start
        /// size. End applies the final scale with enUpdate.
        /// </summary>
        private DeformResponse ContResize(int Index, double ScaleX, double ScaleY)
        {
            if (!gTips.AffineResize(Index, ShapeAffineType.enTemporary, gOrigin[Index].X, gOrigin[Index].Y, ScaleX, ScaleY))
            {
                return DeformResponse.enError;
            }
            if (!gTips.UpdateData(Index))
            {
                return DeformResponse.enError;
            }
            // Moving to the Cont state tells End that there is a resize to commit.
            gState = DeformState.enResizeCont;
            return DeformResponse.enChanged;
        }
        private DeformResponse ContMove(int Index, double DiffX, double DiffY, double ParentX, double ParentY)
        {
            switch (gState)
            {
                case DeformState.enMoveAllStart:
                case DeformState.enMoveAllCont:
                    // Moves are applied with enUpdate on every event, so End has nothing left to
                    // commit for them.
                    gTips.AffineMove(Index, ShapeAffineType.enUpdate, DiffX, DiffY, ParentX, ParentY);
                    if (!gTips.UpdateData(Index))
                    {
                        return DeformResponse.enError;
                    }
                    gState = DeformState.enMoveAllCont;
                    break;
                case DeformState.enMovePointStart:
                case DeformState.enMovePointCont:
                    gTips.AffineMove(gInfo.Index.Tip, gInfo.Index.Element, gInfo.Index.Mark, ShapeAffineType.enUpdatePointMove, DiffX, DiffY, ParentX, ParentY);
                    if (!gTips.UpdateData(gInfo.Index.Tip))
                    {
                        return DeformResponse.enError;
                    }
                    gState = DeformState.enMovePointCont;
                    break;
                case DeformState.enMoveLineStart:
                case DeformState.enMoveLineCont:
                    // A line is the segment from point Data to the next point. When Data is the
                    // last index, for example 3 of 4 points, the partner wraps to 0, which is the
                    // closing segment.
                    int LinkMarkID = gInfo.Index.Data + 1;
                    if (!gTips.GetElement(gInfo.Index.Tip, gInfo.Index.Element, out ShapeElement MyElement))
                    { return DeformResponse.enError; }
                    // If the element is null, the partner stays at Data + 1.
                    if (MyElement is not null && MyElement.Data.Count == LinkMarkID) { LinkMarkID = 0; }
                    gTips.AffineMove(gInfo.Index.Tip, gInfo.Index.Element, gInfo.Index.Data, ShapeAffineType.enUpdate, DiffX, DiffY, ParentX, ParentY);
                    gTips.AffineMove(gInfo.Index.Tip, gInfo.Index.Element, LinkMarkID, ShapeAffineType.enUpdate, DiffX, DiffY, ParentX, ParentY);
                    if (!gTips.UpdateData(gInfo.Index.Tip))
                    {
                        return DeformResponse.enError;
                    }
                    gState = DeformState.enMoveLineCont;
                    break;
            }
            return DeformResponse.enChanged;
        }
        /// <summary>
        /// 処理終了
        /// </summary>
        /// <returns>false：何も処理していない</returns>
        public bool End()
        {
            // A Start state means Cont never applied a change, so nothing is committed and false
            // is returned.
            if (gState == DeformState.enStandby
                || gState == DeformState.enMoveAllStart
                || gState == DeformState.enResizeStart
                || gState == DeformState.enMovePointStart
                || gState == DeformState.enMoveLineStart)
            {
                gState = DeformState.enStandby;
                return false;
            }
            // Only a resize needs committing, because its drag was temporary. Scales are
            // recomputed from the latest current sizes.
            if (gState == DeformState.enResizeCont)
            {
                for (int i = 0; i < gTips.Count; i++)
                {
                    if (gTarget.Count != 0 && gTarget[i] && gTips.GetTip(i, out ShapeTip MyTip))
                    {
                        GetScale(MyTip.DeformDir, out double[] ScaleX, out double[] ScaleY);
                        if (!gTips.AffineResize(i, ShapeAffineType.enUpdate, gOrigin[i].X, gOrigin[i].Y, ScaleX[i], ScaleY[i]))
                        {
                            // On failure the method returns with the state still at enResizeCont.
                            return false;
                        }
                        if (!gTips.UpdateData(i)) { return false; }
                    }
                }
            }
            // Move states were already committed by Cont.
            gState = DeformState.enStandby;
            return true;
        }
        /// <summary>
        /// The diff per tip is mouse minus reference plus the one-time delta. For example, a
        /// reference of (50,50), a mouse at (53,50) and a delta of (2,3) give (5,3). Only Start and
        /// the StartPos setter change the reference.
        /// </summary>
        private bool GetDiff(Point MousePosition, out double[] DiffX, out double[] DiffY)
        {
            bool Ans = false;
            DiffX = new double[gTips.Count];
            DiffY = new double[gTips.Count];
            for (int i = 0; i < gTips.Count; i++)
            {
                DiffX[i] = MousePosition.X - gStartPos[i].X + gStartDelta[i].X;
                DiffY[i] = MousePosition.Y - gStartPos[i].Y + gStartDelta[i].Y;
                // The delta is spent after one use, so it is not added again on the next event.
                gStartDelta[i].X = 0;
                gStartDelta[i].Y = 0;
                // Returns true as soon as any tip's diff exceeds EPS on either axis.
                if (Math.Abs(DiffX[i]) > DoubleUtil.EPS || Math.Abs(DiffY[i]) > DoubleUtil.EPS)
                {
                    Ans = true;
                }
            }
            return Ans;
        }
        /// <summary>
        /// Adds each targeted tip's diff to its current size. Left and top handles subtract,
        /// because a drag toward lower coordinates grows the shape.
        /// </summary>
        private void SetWidthHeight(double[] DiffX, double[] DiffY, bool Center)
        {
            for (int i = 0; i < gTips.Count; i++)
            {
                if (gTarget.Count != 0 && gTarget[i])
                {
                    double MyDX, MyDY;
                    // With Center both opposite sides move, so the size changes by twice the diff;
                    // a diff of 5 grows the width by 10.
                    if (Center)
                    { MyDX = DiffX[i] + DiffX[i]; MyDY = DiffY[i] + DiffY[i]; }
                    else
                    { MyDX = DiffX[i]; MyDY = DiffY[i]; }
                    // Side handles change only one of width and height, so the other scale stays
                    // 1. Unknown positions leave both sizes as they are.
                    switch (gInfo.Position)
                    {
                        case ShapePosition.enFrameMark_LeftMid: gCrtWidth[i] -= MyDX; break;
                        case ShapePosition.enFrameMark_TopMid: gCrtHeight[i] -= MyDY; break;
                        case ShapePosition.enFrameMark_RightMid: gCrtWidth[i] += MyDX; break;
                        case ShapePosition.enFrameMark_BottomMid: gCrtHeight[i] += MyDY; break;
                        case ShapePosition.enFrameMark_LeftTop: gCrtWidth[i] -= MyDX; gCrtHeight[i] -= MyDY; break;
                        case ShapePosition.enFrameMark_RightTop: gCrtWidth[i] += MyDX; gCrtHeight[i] -= MyDY; break;
                        case ShapePosition.enFrameMark_RightBottom: gCrtWidth[i] += MyDX; gCrtHeight[i] += MyDY; break;
                        case ShapePosition.enFrameMark_LeftBottom: gCrtWidth[i] -= MyDX; gCrtHeight[i] += MyDY; break;
                    }
                }
            }
        }
        /// <summary>
        /// The scale per tip is current/base on the axes that Direction allows. Untargeted tips and
        /// locked axes keep 1.
        /// </summary>
        private void GetScale(ShapeDirection Direction, out double[] ScaleX, out double[] ScaleY)
        {
            ScaleX = new double[gTips.Count];
            ScaleY = new double[gTips.Count];
            for (int i = 0; i < gTips.Count; i++)
            {
                ScaleX[i] = 1;
                ScaleY[i] = 1;
                if (gTarget.Count != 0 && gTarget[i])
                {
                    switch (Direction)
                    {
                        case ShapeDirection.enFree:
                            // A zero base size keeps the scale at 1 instead of dividing by zero.
                            if (gBaseWidth[i] != 0)
                            {
                                ScaleX[i] = gCrtWidth[i] / gBaseWidth[i];
                            }
                            if (gBaseHeight[i] != 0)
                            {
                                ScaleY[i] = gCrtHeight[i] / gBaseHeight[i];
                            }
                            break;
                        case ShapeDirection.enVerticalFree:
                            if (gBaseHeight[i] != 0)
                            {
                                ScaleY[i] = gCrtHeight[i] / gBaseHeight[i];
                            }
                            break;
                        case ShapeDirection.enHorizontalFree:
                            if (gBaseWidth[i] != 0)
                            {
                                ScaleX[i] = gCrtWidth[i] / gBaseWidth[i];
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Static, so it can map any State value. Point and line moves use the resize drawing
        /// status; only whole moves use enDeformMove.
        /// </summary>
        public static ShapeDrawStatus GetDrawStatus(DeformState State)
        {
            switch (State)
            {
                case DeformState.enStandby: return ShapeDrawStatus.enNormal;
                case DeformState.enMoveAllStart:
                case DeformState.enMoveAllCont: return ShapeDrawStatus.enDeformMove;
                case DeformState.enResizeStart:
                case DeformState.enResizeCont:
                case DeformState.enMovePointStart:
                case DeformState.enMovePointCont:
                case DeformState.enMoveLineStart:
                case DeformState.enMoveLineCont: return ShapeDrawStatus.enDeformResize;
                default: return ShapeDrawStatus.enNormal;
            }
        }
    }
}
