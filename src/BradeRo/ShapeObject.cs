/*
 * Shows a set of shape tips on a transparent PictureBox and turns mouse and key input on it into
 * ShapeBoxMessage notifications, raised through MessageEvent with this object's Id. The control's
 * bounds follow the tips' group frame plus a 2-pixel margin. DrawImage renders the tips into a
 * bitmap and cuts the control's region to the drawn pixels, unless drawing goes to the parent. The
 * current select mode decides which cursor is shown and which messages the mouse handlers send. A
 * one-click state machine tells a click from a drag with a 3-pixel threshold. A ShapeDeform
 * created by DeformStart lives until DeformEndBounds; while it runs, mouse moves and releases
 * report MES_DEFORM_CONT and MES_DEFORM_END with its Info.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// Its shape data, selection mode and deformation state are per instance, and input is reported
    /// only through MessageEvent; nothing here changes another object directly.
    /// </summary>
    public class ShapeObject : PictureBox, IDisposable
    {
        #region 列挙型

        /// <summary>
        /// enStandby is the resting state. A left or middle press sets enMoveStart. A move of at
        /// least gOneClickWidth pixels from the press point promotes it to enMoveCont. Every mouse
        /// up puts it back to enStandby.
        /// </summary>
        public enum OneClickState
        {
            enNon,
            enStandby,
            enMoveStart,
            enMoveCont,
        };
        #endregion // 列挙型

        #region イベント
        /// <summary>
        /// Raised only from SendMessage; with no subscriber the invocation is skipped.
        /// </summary>
        public event EventHandler MessageEvent = null;
        #endregion // イベント

        #region 変数
        /// <summary>
        /// Held as a private clone, both when passed to the constructor and when set or read
        /// through ObjectProperty, so callers never share this instance.
        /// </summary>
        private ShapeObjectProperty gObjectProperty = new ShapeObjectProperty();
        private bool gDrawToParent = ShapeConst.DrawToParent;
        /// <summary>
        /// When false, OnResize skips its redraw. AffineDrawImage and DeformContBounds clear it
        /// around SetBounds, so the bounds change does not trigger an extra enNormal draw before
        /// their own draw.
        /// </summary>
        private bool gResizeDraw = true;
        /// <summary>
        /// When set to enConnect, OnMouseMoveEx tests connectors before shapes.
        /// </summary>
        private ShapeDrawPref gDrawPrefer = ShapeConst.DrawPrefer;

        /// <summary>
        /// Maps cursor types to Cursor objects and back (GetType), which the grip and finger swaps
        /// rely on.
        /// </summary>
        private readonly	ShapeCursor gCursor = new ShapeCursor();

        private ShapeObject.OneClickState gOneClickState = OneClickState.enStandby;
        /// <summary>
        /// Drag threshold in pixels on either axis. A press at (10,10) followed by a move to
        /// (12,10) is still a click; a move to (13,10) starts a drag.
        /// </summary>
        private readonly	int gOneClickWidth = 3;
        /// <summary>
        /// Tip index under the pointer at the last press; negative when no tip was hit.
        /// </summary>
        private int gOneClickIndex = -1;

        /// <summary>
        /// Null after the parameterless constructor or when the tip list was null. DataEnabled
        /// reports this. Count, GetSelect, RemoveData and SetBounds use it without that check, so
        /// they need constructed data.
        /// </summary>
        private ShapeTips gShape;
        /// <summary>
        /// Set by SetSelect and SetFrameSelect. It drives cursor choice and the mouse-down
        /// branches, and it is passed to Draw and to the deformation.
        /// </summary>
        private ShapeSelectMode gSelectMode;
        private ShapeEvent gMouseEventMask;
        /// <summary>
        /// Last mouse location, updated in every mouse handler's finally block; a move to the same
        /// location is ignored.
        /// </summary>
        private Point gMouseOldPoint;
        /// <summary>
        /// Hit-test prefilter in parent coordinates; it is also assigned to Bounds when the control
        /// is not docked Fill.
        /// </summary>
        private Rectangle gDetectArea;

        /// <summary>
        /// Non-null only between DeformStart and DeformEndBounds (or Dispose); all mouse branches
        /// test it before reading State or Info.
        /// </summary>
        private ShapeDeform gDeform;
        /// <summary>
        /// True while a deformation started for another object's Id. During that time this object's
        /// mouse handlers only forward plain mouse messages. DeformEndBounds clears it.
        /// </summary>
        private bool gDeformMask = false;
        /// <summary>
        /// Set when a double click lands on a text-type tip; the next mouse up consumes it and asks
        /// for text selection.
        /// </summary>
        private bool gDblClickMask = false;

        /// <summary>
        /// Set on a press inside the group frame when no tip is selected yet. A move that continues
        /// a deformation clears it. If it survives to the deform-ending mouse up, that up sends
        /// MES_SELECTED for the tip under the pointer.
        /// </summary>
        private bool gFirstSelect;

        private Point gOneClickStaPoint;
        /// <summary>
        /// Whether the tip under the press was already selected at press time. Together with the
        /// selection at release, it decides MES_ONECLICK_UNSELECTED.
        /// </summary>
        private bool gOneClickSelected = false;

        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool gDisposed = false;

        /// <summary>
        /// Copied into every ShapeEventArgs and compared with the Id of selection and deformation
        /// requests; -1 until Create assigns it.
        /// </summary>
        public int Id = -1;
        #endregion // 変数

        #region リセット/破棄
        /// <summary>
        /// Wires no handlers and leaves gShape null, so DataEnabled is false.
        /// </summary>
        public ShapeObject() : base() { }
        /// <summary>
        /// A null tip list returns before Create. No event handlers are then attached and the
        /// object stays without data.
        /// </summary>
        public ShapeObject(int _Id, List<ShapeTip> _Tips, bool _DrawToParent, ShapeObjectProperty _ObjectProperty) : base()
        {
            if (_Tips == null)
            {
                return;
            }
            // Must precede Create, because Create calls SetBounds, which reads gShape.
            gShape = new ShapeTips(_Tips);
            Create(_Id, _DrawToParent, _ObjectProperty);
        }

        // 生成
        private void Create(int _Id, bool _DrawToParent, ShapeObjectProperty _ObjectProperty)
        {
            // A null property keeps the default ShapeObjectProperty created by the field
            // initializer.
            if (_ObjectProperty != null)
            {
                gObjectProperty = _ObjectProperty.Clone();
            }

            Id = _Id;

            gDrawToParent = _DrawToParent;

            // イベントハンドラ追加
            this.MouseDoubleClick += new MouseEventHandler(OnMouseDoubleClick);
            // These handlers pass the control itself as sender. The public Ex methods send the
            // fallback MES_MOUSE_* and double-click messages only when sender == this, so a caller
            // forwarding events with another sender gets just the bool result.
            this.MouseDown += new MouseEventHandler(OnMouseDown);
            this.MouseMove += new MouseEventHandler(OnMouseMove);
            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.KeyUp += new KeyEventHandler(OnKeyUp);


            // 描画イベント
            this.SetStyle(ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);

            // If this changes the control's size, OnResize performs the first draw, because
            // gResizeDraw is still true here.
            SetBounds();

            // Combined with the region set in DrawImage, only drawn shape pixels cover the parent.
            BackColor = Color.Transparent;
        }

        // 領域
        public void SetBounds()
        {
            // Pads the group frame by 2 pixels on each side. A frame of (10,20,100,50) becomes
            // (8,18,104,54).
            gShape.SetGroupFrame(out gDetectArea);

            gDetectArea.X -= 2;
            gDetectArea.Y -= 2;
            gDetectArea.Width += 4;
            gDetectArea.Height += 4;

            // D&D制御中をチェックする
            if (Dock != DockStyle.Fill)
            {
                // サイズ変更発生
                if (Bounds.Width != gDetectArea.Width || Bounds.Height != gDetectArea.Height)
                {
                    // On a size change the current bitmap is detached and disposed before Bounds
                    // is set, so no image of the old size stays shown. OnResize then draws a new
                    // one.
                    Image OldImage = Image;
                    Image = null;
                    OldImage?.Dispose();
                }
                // A Fill-docked control keeps its layout bounds, while gDetectArea is still
                // updated for hit tests.
                Bounds = gDetectArea;
            }
        }
        #endregion // リセット/破棄

        #region リセット/破棄
        /// <summary>
        /// Managed parts are released only on the disposing path, and gDisposed lets base.Dispose
        /// run once.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                if (Disposing)
                {
                    gShape?.Clear();
                    gShape = null;

                    gDeform?.Clear();
                    gDeform = null;
                }
                gDisposed = true;
                base.Dispose(Disposing);
            }
        }
        #endregion // リセット/破棄

        #region キー

        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Key events are forwarded with only the KeyEventArgs filled; this object does not act
            // on keys.
            SendMessage(ShapeBoxMessage.MES_KEY_DOWN, null, null, e);
        }
        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            SendMessage(ShapeBoxMessage.MES_KEY_UP, null, null, e);
        }

        #endregion // キー

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Redraws in normal status unless a caller has suspended it through gResizeDraw.
            if (gResizeDraw)
            {
                DrawImage(ShapeDrawStatus.enNormal);
            }
        }

        // メッセージ送信
        private void SendMessage(ShapeBoxMessage Message, ShapeInfo _Info, MouseEventArgs Org_e, KeyEventArgs Key)
        {
            // MES_NON is a no-op, so callers can pass a computed message without checking it.
            if (Message == ShapeBoxMessage.MES_NON)
            {
                return;
            }

            // The ShapeInfo is cloned and the mouse arguments are rebuilt field by field, so a
            // handler that changes the event data does not change the caller's objects.
            ShapeObjectEventArgs ObjectArgs = new ShapeObjectEventArgs()
            {
                KeyEvent = Key,
                Info = _Info?.Clone()
            };
            if (Org_e != null)
            {
                ObjectArgs.MouseEvent = new MouseEventArgs(Org_e.Button, Org_e.Clicks,
                    Org_e.X, Org_e.Y, Org_e.Delta);
            }
            ShapeEventArgs Args = new ShapeEventArgs
            {
                Id = Id,
                Msg = Message,
                ShapeObjectArgs = ObjectArgs
            };
            MessageEvent?.Invoke(this, Args);
        }

        #region オブジェクトプロパティ

        public ShapeObjectProperty ObjectProperty
        {
            // Both accessors clone. Edits to a returned value have no effect until it is assigned
            // back, and assigning null throws in value.Clone().
            get { return gObjectProperty.Clone(); }
            set { gObjectProperty = value.Clone(); }
        }
        #endregion // オブジェクトプロパティ

        #region 描画先設定
        // データ有効？
        public bool DataEnabled
        {
            get
            {
                // Data exists exactly when gShape is non-null.
                if (gShape == null)
                {
                    return false;
                }
                return true;
            }
        }
        // 親へ描画
        public bool DrawToParent
        {
            // Selects where drawing and text boxes go. When true, text boxes are hosted on Parent
            // and only the Graphics overload of DrawImage paints; when false, the control's own
            // bitmap and this control are used.
            get { return gDrawToParent; }
            set { gDrawToParent = value; }
        }
        #endregion // 描画先

        #region 描画フラグ
        // サイズ変更時の自動再描画
        public bool ResizeDraw
        {
            set { gResizeDraw = value; }
        }

        public ShapeDrawPref DrawPrefer
        {
            set { gDrawPrefer = value; }
        }
        #endregion // 描画フラグ

        #region マスク

        public ShapeEvent MouseEventMask
        {
            get { return gMouseEventMask; }
            set { gMouseEventMask = value; }
        }
        #endregion // マスク

        #region プロパティ
        /// <summary>
        /// No DataEnabled guard; reading it without data throws.
        /// </summary>
        public int Count => gShape.Count;

        #endregion

        #region 選択

        // チップ一式取得
        public List<ShapeTip> GetSelectTip(out List<ShapeInfo> Info)
        {
            // Returns the selected tips, each paired with a ShapeInfo holding this Id and the
            // tip's position in the full list. Tips 0 to 3 with 1 and 3 selected give Tip values 1
            // and 3. Both lists are empty when there is no data or no selection.
            List<ShapeTip> Tips = new List<ShapeTip>();
            Info = new List<ShapeInfo>();

            if (GetTips(out List<ShapeTip> dTips))
            {
                for (int i = 0; i < dTips.Count; i++)
                {
                    if (dTips[i].Select)
                    {
                        ShapeIndex dIndex = new ShapeIndex()
                        {
                            Id = Id,
                            Tip = i
                        };
                        ShapeInfo dInfo = new ShapeInfo
                        {
                            Index = dIndex
                        };
                        Tips.Add(dTips[i]);
                        Info.Add(dInfo);
                    }
                }
            }
            return Tips;
        }

        // 選択中
        public bool GetSelect()
        {
            return gShape.GetSelect();
        }

        // 選択設定
        public void SetSelect(ShapeInfo SelectInfo, bool Shift)
        {
            // SelectInfo and its Index must be non-null.
            SetSelect(SelectInfo.SelectMode, SelectInfo.Index.Id, SelectInfo.Index.Tip, SelectInfo.GroupFrame, Shift);
        }
        /// <summary>
        /// A request may name another object. When _Id differs, enTipLine, enText and non-shift
        /// enTipFrame clear this object's selection, enNon leaves it alone, and shift enTipFrame
        /// keeps it unless the mode is enTipLine.
        /// </summary>
        public void SetSelect(ShapeSelectMode _SelectMode, int _Id, int _TipIndex, bool _GroupSelect, bool Shift)
        {
            // Any open text box is hidden first, whatever the outcome.
            HideTextBox();

            // A non-selectable or masked object drops its whole selection regardless of which Id
            // the request names.
            if (!gObjectProperty.Selectable || gMouseEventMask == ShapeEvent.enEventMask)
            {
                gShape.ClearSelect();
                gSelectMode = ShapeSelectMode.enNon;
                return;
            }
            switch (_SelectMode)
            {
                case ShapeSelectMode.enNon:
                    {
                        if (_Id == Id)
                        {
                            gShape.ClearSelect();
                            gSelectMode = ShapeSelectMode.enNon;
                        }
                        break;
                    }
                case ShapeSelectMode.enTipLine:
                    {
                        gShape.ClearSelect();

                        if (_Id == Id)
                        {
                            gSelectMode = ShapeSelectMode.enTipLine;
                            gShape.SetSelect(_TipIndex);
                        }
                        else
                        {
                            gSelectMode = ShapeSelectMode.enNon;
                        }
                        break;
                    }
                case ShapeSelectMode.enTipFrame:
                    {
                        // シフトキー押下またはSHIFTフラグ
                        if (Utility.Is_ShiftKey_Pressed() | Shift)
                        {
                            // Additive frame selection, triggered by the physical Shift key or the
                            // Shift argument. From enNon or enTipFrame the tip is added. From
                            // enTipLine the line selection is dropped first, so line and frame
                            // selections never coexist.
                            switch (gSelectMode)
                            {
                                case ShapeSelectMode.enNon:
                                case ShapeSelectMode.enTipFrame:
                                    {
                                        if (_Id == Id)
                                        {
                                            SetFrameSelect(_TipIndex, _GroupSelect);
                                        }
                                        break;
                                    }
                                // 同じグループに含まれないチップの線選択を優先しなければならない
                                case ShapeSelectMode.enTipLine:
                                    {
                                        gShape.ClearSelect();
                                        gSelectMode = ShapeSelectMode.enNon;
                                        if (_Id == Id)
                                        {
                                            SetFrameSelect(_TipIndex, _GroupSelect);
                                        }
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // 枠選択で
                            gShape.ClearSelect();
                            if (_Id == Id)
                            {
                                SetFrameSelect(_TipIndex, _GroupSelect);
                            }
                            else
                            {
                                gSelectMode = ShapeSelectMode.enNon;
                            }
                        }
                        break;
                    }
                case ShapeSelectMode.enText:
                    {
                        gShape.ClearSelect();
                        if (_Id == Id)
                        {
                            // Text mode and the tip's selection are set only when the tip's text
                            // box actually appeared.
                            if (ShowTextBox(_TipIndex) == true)
                            {
                                gSelectMode = ShapeSelectMode.enText;
                                gShape.SetSelect(_TipIndex);
                            }
                        }
                        else
                        {
                            gSelectMode = ShapeSelectMode.enNon;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// With GroupEnable, the group frame is marked selected, and the single tip is added only
        /// when a mode is already active and the request is not a group one. Otherwise just the tip
        /// is selected. From enNon with grouping on, the first click selects only the frame. Every
        /// path with data ends in enTipFrame.
        /// </summary>
        private bool SetFrameSelect(int _TipIndex, bool _GroupSelect)
        {
            if (!DataEnabled)
            {
                return false;
            }

            if (gObjectProperty.GroupEnable)
            {
                gShape.GroupFrameSelect = true;

                if (gSelectMode != ShapeSelectMode.enNon && !_GroupSelect)
                {
                    gShape.SetSelect(_TipIndex);
                }
            }
            else
            {
                gShape.SetSelect(_TipIndex);
            }
            gSelectMode = ShapeSelectMode.enTipFrame;

            return true;
        }

        // 選択クリア
        public void ClearSelect(ShapeInfo SelectInfo)
        {
            ClearSelect(SelectInfo.Index.Id, SelectInfo.Index.Tip);
        }
        /// <summary>
        /// Returns false when masked (after clearing everything) or when the request is for another
        /// Id; otherwise clears only the given tip.
        /// </summary>
        public bool ClearSelect(int _Id, int _TipIndex)
        {
            if (!gObjectProperty.Selectable || gMouseEventMask == ShapeEvent.enEventMask)
            {
                gShape.ClearSelect();
                gSelectMode = ShapeSelectMode.enNon;
                return false;
            }

            if (_Id != Id)
            {
                return false;
            }
            gShape.ClearSelect(_TipIndex);

            return true;
        }
        #endregion // 選択

        #region チップ情報取得
        /// <summary>
        /// Hands out the same ShapeTips instance this object draws and hit-tests, so changes
        /// through it take effect here without a copy.
        /// </summary>
        public bool GetShape(out ShapeTips Shape)
        {
            if (!DataEnabled)
            {
                Shape = null;
                return false;
            }
            Shape = gShape;
            return true;
        }
        // チップ構成情報すべて
        public bool GetTips(out List<ShapeTip> Tips)
        {
            // This and the following getters return false with null output when there is no data;
            // otherwise the result comes from gShape.
            if (!DataEnabled)
            {
                Tips = null;
                return false;
            }
            return gShape.GetTips(out Tips);
        }
        // 選択状態チップ構成情報すべて
        public bool GetSelectTips(out List<ShapeTip> Tips)
        {
            if (!DataEnabled)
            {
                Tips = null;
                return false;
            }
            return gShape.GetSelectTips(out Tips);
        }
        // チップ構成情報単体
        public bool GetTip(int TipIndex, out ShapeTip Tip)
        {
            if (!DataEnabled)
            {
                Tip = null;
                return false;
            }
            return gShape.GetTip(TipIndex, out Tip);
        }
        // 図形要素構成情報
        public bool GetElement(int TipIndex, int ElementIndex, out ShapeElement Element)
        {
            if (!DataEnabled)
            {
                Element = null;
                return false;
            }
            return gShape.GetElement(TipIndex, ElementIndex, out Element);
        }
        // コネクト図形要素
        public bool GetConnectElement(int TipIndex, out ShapeTip Tip, out int ElementIndex)
        {
            // Finds the first element of type enConnect. Elements [line, connect] give 1.
            // ElementIndex is also 0 when nothing is found, so only the return value tells a hit
            // at 0 from a miss.
            if (!DataEnabled || !GetTip(TipIndex, out Tip))
            {
                Tip = null;
                ElementIndex = 0;
                return false;
            }
            ElementIndex = 0;
            while (ElementIndex < Tip.Elements.Count)
            {
                if (Tip.Elements[ElementIndex].Type == ShapeElementType.enConnect)
                {
                    return true;
                }
                ElementIndex++;
            }
            ElementIndex = 0;
            return false;
        }
        #endregion // チップ情報取得

        #region 要素編集

        // 描画データ削除
        public int RemoveData(int TipIndex)
        {
            // No data guard. Redraws, but does not recompute bounds, and returns the remaining tip
            // count.
            gShape.RemoveData(TipIndex);
            DrawImage(ShapeDrawStatus.enNormal);
            return gShape.Count;
        }
        // 背景画像設定
        public void SetBackImage(int TipIndex, Bitmap _Bitmap, bool Stretch)
        {
            // Null or zero-sized bitmaps are ignored. No redraw happens here.
            if (_Bitmap == null || _Bitmap.Width == 0 || _Bitmap.Height == 0)
            {
                return;
            }
            if (!GetTip(TipIndex, out ShapeTip Tip))
            {
                return;
            }
            Tip.SetBackImage(_Bitmap, Stretch);
        }
        // ラインペンの設定
        public void SetPen(ShapeTipComponent Target, int TipIndex, ShapePen _Pen)
        {
            // A pen change can change the drawn extent, so bounds are recomputed before the
            // redraw.
            if (!DataEnabled)
            {
                return;
            }

            // 描画構造体
            gShape.SetPen(Target, TipIndex, _Pen);

            // 領域の再作成
            SetBounds();
            DrawImage(ShapeDrawStatus.enNormal);
        }
        #endregion // 要素編集

        #region テキストボックス制御

        // 表示
        public void SetTextBox()
        {
            if (!GetTips(out List<ShapeTip> Tips))
            {
                return;
            }
            // The offsets match DrawImage. Parent hosting uses 0,0 for the first pair, as the
            // Graphics overload draws; own hosting uses -Left,-Top, as the bitmap draw does.
            if (gDrawToParent)
            {
                foreach (ShapeTip dTip in Tips)
                {
                    dTip.SetTextBox(0, 0, -Left, -Top, Parent);
                }
            }
            else
            {
                foreach (ShapeTip dTip in Tips)
                {
                    dTip.SetTextBox(-Left, -Top, -Left, -Top, this);
                }
            }
        }
        /// <summary>
        /// Single-tip version; false for an invalid index or when the tip reports failure.
        /// </summary>
        public bool SetTextBox(int TipIndex)
        {
            if (!GetTip(TipIndex, out ShapeTip Tip))
            {
                return false;
            }
            if (gDrawToParent)
            {
                return Tip.SetTextBox(0, 0, -Left, -Top, Parent);
            }
            else
            {
                return Tip.SetTextBox(-Left, -Top, -Left, -Top, this);
            }
        }

        /// <summary>
        /// Like SetTextBox, but only for tips whose text box is enabled.
        /// </summary>
        public void PasteTextBox()
        {
            if (!GetTips(out List<ShapeTip> Tips))
            {
                return;
            }

            if (gDrawToParent)
            {
                foreach (ShapeTip dTip in Tips)
                {
                    if (dTip.TextBoxEnabled)
                    {
                        dTip.SetTextBox(0, 0, -Left, -Top, Parent);
                    }
                }
            }
            else
            {
                foreach (ShapeTip dTip in Tips)
                {
                    if (dTip.TextBoxEnabled)
                    {
                        dTip.SetTextBox(-Left, -Top, -Left, -Top, this);
                    }
                }
            }
        }
        /// <summary>
        /// Same offset rule as SetTextBox; SetSelect relies on its result before entering enText.
        /// </summary>
        public bool ShowTextBox(int TipIndex)
        {
            if (!GetTip(TipIndex, out ShapeTip Tip))
            {
                return false;
            }
            if (gDrawToParent)
            {
                return Tip.ShowTextBox(0, 0, -Left, -Top);
            }
            else
            {
                return Tip.ShowTextBox(-Left, -Top, -Left, -Top);
            }
        }
        /// <summary>
        /// Both branches make the same call, so the drawing target does not affect hiding.
        /// </summary>
        public void HideTextBox()
        {
            if (!GetTips(out List<ShapeTip> Tips))
            {
                return;
            }

            foreach (ShapeTip dTip in Tips)
            {
                if (gDrawToParent)
                {
                    dTip.HideTextBox();
                }
                else
                {
                    dTip.HideTextBox();
                }
            }
        }
        #endregion テキストボックス制御

        #region フォント

        // 設定
        public void SetFont(int TipIndex, Font TextFont, Color TextColor)
        {
            // Font and color are applied, then a redraw; bounds are not recomputed, so text
            // outside the current frame is clipped.
            if (!DataEnabled)
            {
                return;
            }

            // 描画構造体
            gShape.SetTextFont(TipIndex, TextFont);
            gShape.SetTextColor(TipIndex, TextColor);

            // 再描画
            DrawImage(ShapeDrawStatus.enNormal);
        }
        #endregion // フォント

        #region 描画

        // 本領域に描画
        public void DrawImage(ShapeDrawStatus Status)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return;
            }

            // In parent-drawing mode this returns without rendering for an Id of 3 or more; lower
            // Ids are still rendered into the control's own bitmap.
            if (gDrawToParent)
            {
                if (Id >= 3)
                {
                    return;
                }
            }

            // A zero-sized control is skipped, because a Bitmap cannot have a zero dimension.
            if (Width == 0 || Height == 0)
            {
                return;
            }

            // ビットマップ
            Bitmap Img = new Bitmap(Width, Height);

            // Graphicsオブジェクト
            Graphics GraphicObj = Graphics.FromImage(Img);
            // The own bitmap is drawn without smoothing; anti-aliasing is turned on only in parent
            // mode.
            GraphicObj.PixelOffsetMode = PixelOffsetMode.None;
            GraphicObj.SmoothingMode = SmoothingMode.None;

            // プレビュー描画
            gShape.CanvasCleared();

            // 親に描画
            if (gDrawToParent)
            {
                GraphicObj.SmoothingMode = SmoothingMode.AntiAlias;
                GraphicObj.TextRenderingHint = TextRenderingHint.AntiAlias;
            }

            // 変形状態を描画状態に変換
            if (Status == ShapeDrawStatus.enDeform)
            {
                // enDeform is resolved to the status of the running deformation's state, or to
                // enNormal when none runs.
                if (gDeform == null)
                {
                    Status = ShapeDrawStatus.enNormal;
                }
                else
                {
                    Status = ShapeDeform.GetDrawStatus(gDeform.State);
                }
            }

            // 描画
            gShape.Draw(gSelectMode, -Left, -Top, -Left, -Top, GraphicObj, Status);

            // リージョン
            Rectangle ClientRc;
            // Bounds are clipped to the parent's client area. With Bounds (-10,5,50,40) in a
            // 200x200 parent, ClientRc is (0,5,40,40). In bitmap pixels that gives x from 10 to 51
            // and y from 0 to 41, so the region covers only the visible part.
            if (Parent != null)
            {
                ClientRc = new Rectangle(0, 0, Parent.Width, Parent.Height);
                ClientRc = Rectangle.Intersect(Bounds, ClientRc);
            }
            else
            {
                ClientRc = Bounds;
            }
            Region OldRegion = Region;
            Region = Utility.CreateRegionFromBitmap(Img,
                ClientRc.X - Left + ClientRc.Width + 1, ClientRc.X - Left,
                ClientRc.Y - Top + ClientRc.Height + 1, ClientRc.Y - Top);
            // The old region is disposed only after the new one is assigned, so the control never
            // points at a disposed Region.
            OldRegion?.Dispose();

            // The previous Image is disposed once it has been replaced.
            Image OldImage = Image;
            Image = Img;
            OldImage?.Dispose();

            // The Graphics is disposed after the bitmap has been assigned; the bitmap itself is
            // owned by Image from now on.
            GraphicObj.Dispose();
        }
        // 別のオブジェクトの描画
        public void DrawImage(ShapeDrawStatus Status, Graphics GraphicObj)
        {
            // 親へ描画しない
            if (!gDrawToParent)
            {
                // Paints onto a caller's Graphics, only in parent mode. It overwrites that
                // Graphics' pixel offset, smoothing and text hint settings, and uses 0,0 as the
                // first offset pair.
                return;
            }

            // データ有効チェック
            if (!DataEnabled || GraphicObj == null)
            {
                return;
            }

            GraphicObj.PixelOffsetMode = PixelOffsetMode.None;
            GraphicObj.SmoothingMode = SmoothingMode.AntiAlias;
            GraphicObj.TextRenderingHint = TextRenderingHint.AntiAlias;

            // プレビュー描画
            gShape.CanvasCleared();

            // 変形状態を描画状態に変換
            if (Status == ShapeDrawStatus.enDeform)
            {
                if (gDeform == null)
                {
                    Status = ShapeDrawStatus.enNormal;
                }
                else
                {
                    Status = ShapeDeform.GetDrawStatus(gDeform.State);
                }
            }

            // 描画
            gShape.Draw(gSelectMode, 0d, 0d, -Left, -Top, GraphicObj, Status);
        }
        // 消去
        public void EraseImage()
        {
            // 対象外
            if (Image == null)
            {
                // Without an image there is nothing to erase, and the canvas is left untouched.
                return;
            }

            gShape.CanvasCleared();

            // 消去する
            Region Rg = new Region();
            // An empty region hides the control entirely and stops it from receiving mouse input
            // until DrawImage sets a new one.
            Rg.MakeEmpty();
            Region = Rg;
            Image = null;
        }

        #endregion // 描画

        #region 逆アフィン

        // 自由変形
        public bool AffineSet(bool ResetCanvasScale, double ScaleX, double ScaleY, double OffsetX, double OffsetY)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return false;
            }

            // The steps run in order: transform, then UpdateData, and any failure returns false at
            // once. Bounds and the image are refreshed only when ResetCanvasScale is false.
            if (!gShape.AffineSet(ResetCanvasScale, ScaleX, ScaleY, OffsetX, OffsetY))
            {
                return false;
            }
            if (!gShape.UpdateData())
            {
                return false;
            }
            if (!ResetCanvasScale)
            {
                SetBounds();
                DrawImage(ShapeDrawStatus.enNormal);
            }

            return true;
        }
        /// <summary>
        /// Same move as AffineMove, but redrawn with the deform-move status instead of normal.
        /// </summary>
        public bool CanvasMove(ShapeAffineType AffineType, double DiffX, double DiffY)
        {
            return AffineMove(ShapeDrawStatus.enDeformMove, AffineType, DiffX, DiffY);

        }
        public bool AffineMove(ShapeAffineType AffineType, double DiffX, double DiffY)
        {
            return AffineMove(ShapeDrawStatus.enNormal, AffineType, DiffX, DiffY);
        }
        /// <summary>
        /// A failed transform or data update returns false without touching bounds or the image.
        /// </summary>
        private bool AffineMove(ShapeDrawStatus Status, ShapeAffineType AffineType, double DiffX, double DiffY)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return false;
            }
            if (!gShape.AffineMove(AffineType, DiffX, DiffY, 0d, 0d))
            {
                return false;
            }
            if (!gShape.UpdateData())
            {
                return false;
            }
            AffineDrawImage(Status);
            return true;
        }

        /// <summary>
        /// Same resize as AffineResize, but redrawn with the deform-resize status.
        /// </summary>
        public bool CanvasScale(ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            return AffineResize(ShapeDrawStatus.enDeformResize, AffineType, OriginX, OriginY, ScaleX, ScaleY);
        }
        public bool AffineResize(ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            return AffineResize(ShapeDrawStatus.enNormal, AffineType, OriginX, OriginY, ScaleX, ScaleY);
        }
        private bool AffineResize(ShapeDrawStatus Status, ShapeAffineType AffineType, double OriginX, double OriginY, double ScaleX, double ScaleY)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return false;
            }
            if (!gShape.AffineResize(AffineType, OriginX, OriginY, ScaleX, ScaleY))
            {
                return false;
            }
            if (!gShape.UpdateData())
            {
                return false;
            }
            AffineDrawImage(Status);
            return true;
        }

        // 逆アフィン変換後の再描画
        public void AffineDrawImage(ShapeDrawStatus Status)
        {
            // 再描画を一時ストップする
            gResizeDraw = false;

            // 描画領域再設定
            SetBounds();

            // 描画
            if (!gDrawToParent)
            {
                // Parent-mode objects get new bounds but no redraw here; the resize redraw was
                // suppressed so the only draw uses Status.
                DrawImage(Status);
            }

            // Restored even though SetBounds may have resized the control, so later ordinary
            // resizes redraw again.
            gResizeDraw = true;
        }
        #endregion // 逆アフィン

        #region 位置検出

        // 検出
        public bool DetectShape(int X, int Y, ShapeInfo DetectInfo)
        {
            // A null info returns false without side effects.
            if (DetectInfo == null)
            {
                return false;
            }
            // The info is reset and stamped with this Id and mode before testing. A miss outside
            // the frame keeps that stamp; a miss inside the frame clears it again.
            DetectInfo.Clear();

            DetectInfo.Index.Id = Id;
            DetectInfo.SelectMode = gSelectMode;

            // X and Y are client coordinates of this control; adding Left and Top converts them to
            // the parent coordinates of gDetectArea. A click at (5,5) with Left 100 and Top 50
            // tests (105,55).
            if (!gDetectArea.Contains(X + Left, Y + Top))
            {
                return false; // []枠の外
            }

            if (gShape.Detect(-Left, -Top, X, Y, DetectInfo))
            {
                return true;
            }

            DetectInfo.Clear();

            return false;
        }
        // コネクタ検出
        public bool DetectConnect(int X, int Y, ShapeInfo DetectInfo)
        {
            // Returns before touching DetectInfo when connections are disabled. DetectInfo must be
            // non-null past this point.
            if (!gObjectProperty.Connectable)
            {
                return false;
            }
            DetectInfo.Clear();

            DetectInfo.Index.Id = Id;
            DetectInfo.SelectMode = gSelectMode;

            if (!gDetectArea.Contains(X + Left, Y + Top))
            {
                return false; // []枠の外
            }

            if (gShape.DetectConnect(-Left, -Top, X, Y, DetectInfo))
            {
                return true;
            }

            DetectInfo.Clear();

            return false;
        }
        #endregion // 位置検出

        #region マウス操作イベント

        // ダブルクリック
        protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs org_e)
        {
            OnMouseDoubleClickEx(sender, org_e);
        }
        public bool OnMouseDoubleClickEx(object sender, MouseEventArgs org_e)
        {
            Point Pt = new Point(org_e.X, org_e.Y);

            // While masked, or while another object deforms, a double click is only forwarded.
            if (gMouseEventMask == ShapeEvent.enEventMask || gDeformMask)
            {
                if (sender == this)
                {
                    SendMessage(ShapeBoxMessage.MES_MOUSE_DBLCLICK, null, org_e, null); // 全図形
                }
                return false;
            }
            ShapeInfo Info = new ShapeInfo();
            // A double click on a text-type tip sends nothing now but arms gDblClickMask; the
            // following mouse up requests text selection.
            if (DetectShape(Pt.X, Pt.Y, Info)
                && gShape.GetTip(Info.Index.Tip, out ShapeTip dTip)
                && dTip.TextType == ShapeTextType.enText)
            {
                gDblClickMask = true;
                return false;
            }
            if (sender == this)
            {
                SendMessage(ShapeBoxMessage.MES_MOUSE_DBLCLICK, null, org_e, null); // 全図形
            }
            return false;
        }

        protected virtual void OnMouseDown(object sender, MouseEventArgs org_e)
        {
            OnMouseDownEx(sender, org_e);
        }
        public bool OnMouseDownEx(object sender, MouseEventArgs org_e)
        {
            try
            {
                // Takes focus so the key handlers of this control receive keys.
                Focus();

                // 選択不能
                if (gMouseEventMask == ShapeEvent.enEventMask || gDeformMask)
                {
                    if (sender == this)
                    {
                        SendMessage(ShapeBoxMessage.MES_MOUSE_DOWN, null, org_e, null); // 全図形
                    }
                    return false;
                }

                // 選択
                if (org_e.Button == MouseButtons.Right)
                {
                    // A right press sends nothing and leaves the one-click state as it was; the
                    // finally block still records the location.
                    return false;
                }

                ShapeInfo Info = new ShapeInfo();

                // The hit result is not checked here: a miss leaves Info without data, and
                // SetCursor below then returns false.
                DetectShape(org_e.X, org_e.Y, Info);

                // ワンクリック対策
                gOneClickState = OneClickState.enMoveStart;
                gOneClickIndex = Info.Index.Tip;
                // A negative tip means no hit, and gOneClickSelected then keeps its previous
                // value.
                if (Info.Index.Tip >= 0)
                {
                    gOneClickSelected = gShape.GetSelect(gOneClickIndex);
                }

                // With the left button, SetCursor returns true as soon as anything was hit, so
                // each case really asks "was a tip hit". Other buttons go through the cursor
                // rules.
                switch (gSelectMode)
                {
                    case ShapeSelectMode.enNon:
                        {
                            if (SetCursor(Info, org_e.Button))
                            {
                                // A non-selectable object consumes the press without sending
                                // MES_MOUSE_DOWN.
                                if (!gObjectProperty.Selectable)
                                {
                                    return false;
                                }

                                // グループ選択有効？
                                if (gObjectProperty.GroupEnable)
                                {
                                    Info.GroupFrame = true;
                                }

                                // 選択モードを登録する
                                Info.SelectMode = gObjectProperty.SelectMode;

                                // 図形選択
                                SendMessage(ShapeBoxMessage.MES_SELECTED, Info, org_e, null);

                                // 変形開始
                                SendMessage(ShapeBoxMessage.MES_DEFORM_START, Info, org_e, null);
                                return true; // 図形クリック
                            }
                            break;
                        }
                    case ShapeSelectMode.enTipLine:
                        {
                            if (SetCursor(Info, org_e.Button))
                            {
                                // Clicking a tip that is already line-selected only starts a
                                // deformation; an unselected one is selected first.
                                if (!gShape.GetSelect(Info.Index.Tip))
                                {
                                    Info.SelectMode = ShapeSelectMode.enTipLine;
                                    // 図形選択
                                    SendMessage(ShapeBoxMessage.MES_SELECTED, Info, org_e, null);
                                }
                                // 変形開始
                                SendMessage(ShapeBoxMessage.MES_DEFORM_START, Info, org_e, null);
                                return true; // 図形クリック
                            }
                            break;
                        }
                    case ShapeSelectMode.enTipFrame:
                        {
                            if (SetCursor(Info, org_e.Button))
                            {
                                // 枠内１クリック時
                                if (gShape.SelectCount == 0 && gShape.GroupFrameSelect)
                                {
                                    gFirstSelect = true;
                                    Info.GroupFrame = true;
                                }

                                if (!gShape.GetSelect(Info.Index.Tip))
                                {
                                    // A frame-level hit while the group frame is already selected
                                    // sends no new selection.
                                    if (!(Info.GroupFrame && gShape.GroupFrameSelect))
                                    {
                                        // 図形選択
                                        SendMessage(ShapeBoxMessage.MES_SELECTED, Info, org_e, null);
                                    }
                                }

                                // 変形開始
                                SendMessage(ShapeBoxMessage.MES_DEFORM_START, Info, org_e, null);
                                return true; // 図形クリック
                            }
                            break;
                        }
                }

                // Nothing hit: the press is forwarded as a plain mouse down only when it came from
                // this control.
                if (sender == this)
                {
                    SendMessage(ShapeBoxMessage.MES_MOUSE_DOWN, null, org_e, null); // 全図形
                }

                return false;
            }
            finally
            {
                // Runs on every return path, right-button and masked ones included, so the move
                // deduplication and the drag threshold use this press point.
                gMouseOldPoint = org_e.Location;
                gOneClickStaPoint = org_e.Location;
            }

        }

        // 図形検出
        protected virtual void OnMouseMove(object sender, MouseEventArgs org_e)
        {
            OnMouseMoveEx(sender, org_e, out _);
        }
        public bool OnMouseMoveEx(object sender, MouseEventArgs org_e, out ShapeDrawPref DetectResult)
        {
            try
            {
                // The result is enConnect for a connector hit, enSelect for a shape hit with an
                // action cursor, and enNon otherwise.
                DetectResult = ShapeDrawPref.enNon;

                // A repeated move to the same location returns at once; the finally block rewrites
                // the same point.
                if (gMouseOldPoint == org_e.Location)
                {
                    return false;
                }

                // 検出不能
                if (gMouseEventMask == ShapeEvent.enEventMask || gDeformMask)
                {
                    if (sender == this)
                    {
                        SendMessage(ShapeBoxMessage.MES_MOUSE_MOVE, null, org_e, null); // 全図形
                    }
                    return false;
                }

                // ワンクリック対策
                if (gOneClickState == OneClickState.enMoveStart)
                {
                    // Starting from a press at (10,10), a move to (10,13) reaches the 3-pixel
                    // threshold on Y and counts as a drag.
                    if (Math.Abs(gOneClickStaPoint.X - org_e.X) >= gOneClickWidth
                        || Math.Abs(gOneClickStaPoint.Y - org_e.Y) >= gOneClickWidth)
                    {
                        gOneClickState = OneClickState.enMoveCont;
                    }
                }

                // ワンクリック対策
                if (gOneClickState == OneClickState.enMoveStart)
                {
                    // Within the threshold after a press, moves do nothing: no deformation, no
                    // cursor change, no forwarding.
                    return false;
                }

                switch (gSelectMode)
                {
                    case ShapeSelectMode.enTipLine:
                    case ShapeSelectMode.enTipFrame:
                        {
                            // While a deformation runs, each move reports MES_DEFORM_CONT with the
                            // deformation's Info and clears the pending first-select click.
                            if (gDeform != null)
                            {
                                if (gDeform.State != ShapeDeform.DeformState.enStandby)
                                {
                                    gFirstSelect = false;
                                    SendMessage(ShapeBoxMessage.MES_DEFORM_CONT, gDeform.Info, org_e, null);
                                    return true;
                                }
                            }
                            break;
                        }
                }

                // Hover detection: connectors are tested first only when preferred, otherwise the
                // shape under the pointer picks the cursor.
                ShapeInfo Info = new ShapeInfo();

                // コネクタ優先の場合
                if (gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(org_e.X, org_e.Y, Info))
                {
                    DetectResult = ShapeDrawPref.enConnect;
                    return true;
                }

                DetectShape(org_e.X, org_e.Y, Info);
                // The button is usually None on hover, so the full cursor rules apply. True means
                // the cursor now shows an action.
                if (SetCursor(Info, org_e.Button))
                {
                    DetectResult = ShapeDrawPref.enSelect;
                    return true;
                }

                if (sender == this)
                {
                    SendMessage(ShapeBoxMessage.MES_MOUSE_MOVE, null, org_e, null); // 全図形
                }

                return false;
            }
            finally
            {
                gMouseOldPoint = org_e.Location;
            }
        }

        protected virtual void OnMouseUp(object sender, MouseEventArgs org_e)
        {
            OnMouseUpEx(sender, org_e);
        }
        public bool OnMouseUpEx(object sender, MouseEventArgs org_e)
        {
            try
            {
                // 選択不能
                if (gMouseEventMask == ShapeEvent.enEventMask || gDeformMask)
                {
                    if (sender == this)
                    {
                        SendMessage(ShapeBoxMessage.MES_MOUSE_UP, null, org_e, null); // 全図形
                    }
                    return false;
                }

                // 選択
                if (org_e.Button == MouseButtons.Right)
                {
                    return false;
                }

                ShapeInfo Info = new ShapeInfo();
                // A pending text double click first ends any running deformation, then asks for
                // text selection if the pointer is still over a tip. A miss falls through to the
                // click handling below.
                if (gDblClickMask)
                {
                    gDblClickMask = false;

                    // 図形変形終了
                    if (gDeform != null)
                    {
                        if (gDeform.State != ShapeDeform.DeformState.enStandby)
                        {
                            SendMessage(ShapeBoxMessage.MES_DEFORM_END, gDeform.Info, org_e, null);
                        }
                    }

                    // 文字入力
                    if (DetectShape(org_e.X, org_e.Y, Info))
                    {
                        Info.SelectMode = ShapeSelectMode.enText;
                        SendMessage(ShapeBoxMessage.MES_SELECTED, Info, org_e, null);
                        return true;
                    }
                }

                // ワンクリック対策
                if (gOneClickState == OneClickState.enMoveStart)
                {
                    // A click without drag on a tip that was selected before the press and still
                    // is sends MES_ONECLICK_UNSELECTED, so clicking a selected tip can deselect
                    // it.
                    bool Selected = gShape.GetSelect(gOneClickIndex);
                    if (gOneClickSelected && Selected)
                    {
                        // 選択

                        Info = new ShapeInfo();
                        Info.Index.Id = Id;
                        Info.Index.Tip = gOneClickIndex;

                        SendMessage(ShapeBoxMessage.MES_ONECLICK_UNSELECTED, Info, org_e, null);

                    }

                    // 図形変形終了
                    if (gDeform != null)
                    {
                        if (gDeform.State != ShapeDeform.DeformState.enStandby)
                        {
                            SendMessage(ShapeBoxMessage.MES_DEFORM_END, gDeform.Info, org_e, null);
                        }
                    }

                    // The cursor is refreshed as on hover, because button None gets full cursor
                    // rules instead of the left-button shortcut.
                    DetectShape(org_e.X, org_e.Y, Info);
                    SetCursor(Info, MouseButtons.None);

                    return true;
                }

                // End of a drag. The running deformation is reported as ended, and a surviving
                // first-select click then selects the single tip under the pointer.
                switch (gSelectMode)
                {
                    case ShapeSelectMode.enTipLine:
                    case ShapeSelectMode.enTipFrame:
                        {
                            if (gDeform != null)
                            {
                                if (gDeform.State != ShapeDeform.DeformState.enStandby)
                                {
                                    SendMessage(ShapeBoxMessage.MES_DEFORM_END, gDeform.Info, org_e, null);

                                    // 図形選択

                                    // 枠内１クリック - 複数選択時の単体選択用
                                    Info = new ShapeInfo();
                                    if (gFirstSelect && DetectShape(org_e.X, org_e.Y, Info))
                                    {
                                        gFirstSelect = false;
                                        SendMessage(ShapeBoxMessage.MES_SELECTED, Info, org_e, null);
                                    }

                                    // Info is detected again after MES_SELECTED so the cursor
                                    // reflects the current hit.
                                    DetectShape(org_e.X, org_e.Y, Info);
                                    SetCursor(Info, MouseButtons.None);

                                    return true;
                                }
                            }
                            break;
                        }
                }

                return false;
            }
            finally
            {
                // Runs on every return path. The click state resets and grip cursors revert to
                // their open forms, each change being reported.
                gOneClickState = OneClickState.enStandby;
                gMouseOldPoint = org_e.Location;

                if (ShapeCursorType.enFingerGrip == gCursor.GetType(Cursor))
                {
                    Cursor = gCursor.Get(ShapeCursorType.enFinger);
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                }

                if (ShapeCursorType.enHandGrip == gCursor.GetType(Cursor))
                {
                    Cursor = gCursor.Get(ShapeCursorType.enHand);
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                }
            }
        }

        // カーソルを設定
        private bool SetCursor(ShapeInfo DetectInfo, MouseButtons MouseBtn)
        {
            // Nothing hit: the parent's cursor is restored, taken from GetCursor when the parent
            // is exactly a ShapeBox (not a subclass). A parent is required here.
            if (!DetectInfo.DataEnabled)
            {
                if (Parent.GetType() == typeof(ShapeBox))
                {
                    Cursor = ((ShapeBox)Parent).GetCursor();
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                    return false;
                }
                else
                {
                    Cursor = Parent.Cursor;
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                    return false;
                }
            }
            // For a left press only the hit matters; the cursor stays as it was.
            if (MouseBtn == MouseButtons.Left)
            {
                return true;
            }

            // 枠上に検出された場合は、枠に登録された方向を利用する
            ShapeDirection DetectDir = ShapeDirection.enNon;
            if (DetectInfo.GroupFrame)
            {
                // Group frame: selected tips are used, or all tips when that fails. Their
                // DeformDir values are merged, so one horizontal-free and one vertical-free tip
                // give enFree.
                if (!gShape.GetSelectTips(out List<ShapeTip> Tips) && !GetTips(out Tips))
                {
                    return false;
                }
                bool Horizontal = false;
                bool Vertical = false;
                foreach (ShapeTip dTip in Tips)
                {
                    switch (dTip.DeformDir)
                    {
                        case ShapeDirection.enFree:
                            Horizontal = true;
                            Vertical = true;
                            break;
                        case ShapeDirection.enHorizontalFree:
                            Horizontal = true;
                            break;
                        case ShapeDirection.enVerticalFree:
                            Vertical = true;
                            break;
                    }
                }
                if (Vertical && Horizontal)
                {
                    DetectDir = ShapeDirection.enFree;
                }
                else if (Horizontal)
                {
                    DetectDir = ShapeDirection.enHorizontalFree;
                }
                else if (Vertical)
                {
                    DetectDir = ShapeDirection.enVerticalFree;
                }
            }
            else
            {
                // Single tip: its own direction is used; an invalid index leaves enNon, which
                // later shows the arrow.
                if (gShape.GetTip(DetectInfo.Index.Tip, out ShapeTip Tip))
                {
                    DetectDir = Tip.DeformDir;
                }
            }

            // Modes outside these three, such as enText, pick no cursor and return false.
            switch (gSelectMode)
            {
                case ShapeSelectMode.enNon:
                    {
                        return SetCursorNonMode(DetectDir, DetectInfo);
                    }
                case ShapeSelectMode.enTipLine:
                    {
                        if (gShape.GetSelect(DetectInfo.Index.Tip))
                        {
                            return SetCursorTipMode(DetectDir, DetectInfo);
                        }
                        else
                        {
                            return SetCursorNonMode(DetectDir, DetectInfo);
                        }
                    }
                case ShapeSelectMode.enTipFrame:
                    {
                        return SetCursorFrameMode(DetectDir, DetectInfo);
                    }
            }
            return false;
        }
        private bool SetCursorNonMode(ShapeDirection Direction, ShapeInfo DetectInfo)
        {
            // Without a selection, lines, interiors and connectors show the move cursor; marks and
            // frame positions are not actionable.
            switch (DetectInfo.Position)
            {
                case ShapePosition.enTipLine:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                        return true;
                    }
                case ShapePosition.enTipInner:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                        return true;
                    }
                case ShapePosition.enTipConnect:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// On a line-selected tip, lines and marks show the finger and interiors the move cursor.
        /// </summary>
        private bool SetCursorTipMode(ShapeDirection Direction, ShapeInfo DetectInfo)
        {
            switch (DetectInfo.Position)
            {
                case ShapePosition.enTipLine:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enFinger));
                        return true;
                    }
                case ShapePosition.enTipMark:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enFinger));
                        return true;
                    }
                case ShapePosition.enTipInner:
                    {
                        SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                        return true;
                    }
            }
            return false;
        }
        private bool SetCursorFrameMode(ShapeDirection Direction, ShapeInfo DetectInfo)
        {
            // Frame handles count only on a selected tip or on the group frame. Top-left and
            // bottom-right share the right-down diagonal, and top-right and bottom-left the
            // right-up one. Any other hit on an unselected tip shows the move cursor.
            if (gShape.GetSelect(DetectInfo.Index.Tip) || DetectInfo.GroupFrame)
            {
                switch (DetectInfo.Position)
                {
                    case ShapePosition.enFrameMark_LeftTop:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeRightDown));
                            return true;
                        }
                    case ShapePosition.enFrameMark_TopMid:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeVertical));
                            return true;
                        }
                    case ShapePosition.enFrameMark_RightTop:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeRightUp));
                            return true;
                        }
                    case ShapePosition.enFrameMark_RightMid:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeHorizontal));
                            return true;
                        }
                    case ShapePosition.enFrameMark_RightBottom:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeRightDown));
                            return true;
                        }
                    case ShapePosition.enFrameMark_BottomMid:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeVertical));
                            return true;
                        }
                    case ShapePosition.enFrameMark_LeftBottom:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeRightUp));
                            return true;
                        }
                    case ShapePosition.enFrameMark_LeftMid:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeHorizontal));
                            return true;
                        }
                    case ShapePosition.enFrameLine_Top:
                    case ShapePosition.enFrameLine_Right:
                    case ShapePosition.enFrameLine_Bottom:
                    case ShapePosition.enFrameLine_Left:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                            return true;
                        }
                    case ShapePosition.enTipLine:
                    case ShapePosition.enTipInner:
                        {
                            SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                            return true;
                        }
                }
            }
            else
            {
                SetCursorDirection(Direction, gCursor.Get(ShapeCursorType.enSizeAll));
                return true;
            }
            return false;
        }
        private void SetCursorDirection(ShapeDirection Direction, Cursor NewCursor)
        {
            // The requested cursor is reduced to what Direction allows. With enVerticalFree, a
            // diagonal or move cursor becomes vertical sizing and a horizontal one becomes the
            // arrow; enNon always gives the arrow. A finger stays for every direction except
            // enNon.
            if (ShapeCursorType.enSizeAll == gCursor.GetType(NewCursor)
                || ShapeCursorType.enSizeRightUp == gCursor.GetType(NewCursor)
                || ShapeCursorType.enSizeRightDown == gCursor.GetType(NewCursor))
            {
                switch (Direction)
                {
                    case ShapeDirection.enNon:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                    case ShapeDirection.enFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enVerticalFree:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enSizeVertical);
                            break;
                        }
                    case ShapeDirection.enHorizontalFree:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enSizeHorizontal);
                            break;
                        }
                }
            }
            if (ShapeCursorType.enSizeVertical == gCursor.GetType(NewCursor))
            {
                switch (Direction)
                {
                    case ShapeDirection.enNon:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                    case ShapeDirection.enFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enVerticalFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enHorizontalFree:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                }
            }
            if (ShapeCursorType.enSizeHorizontal == gCursor.GetType(NewCursor))
            {
                switch (Direction)
                {
                    case ShapeDirection.enNon:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                    case ShapeDirection.enFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enVerticalFree:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                    case ShapeDirection.enHorizontalFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                }
            }
            if (ShapeCursorType.enFinger == gCursor.GetType(NewCursor))
            {
                switch (Direction)
                {
                    case ShapeDirection.enNon:
                        {
                            Cursor = gCursor.Get(ShapeCursorType.enArrow);
                            break;
                        }
                    case ShapeDirection.enFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enVerticalFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                    case ShapeDirection.enHorizontalFree:
                        {
                            Cursor = NewCursor;
                            break;
                        }
                }
            }
            // Sent even when none of the branches changed the cursor.
            SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
        }

        #endregion // マウス操作イベント

        #region 変形

        // 変形開始
        public ShapeDeform.DeformResponse DeformStart(ShapeInfo DeformInfo, int GridInterval,
            DblPoint MousePosition, int SenderTipIndex, ShapeTips Sender, List<ShapeTips> SelectTips)
        {
            // データ有効チェック
            if (!DataEnabled || DeformInfo == null)
            {
                // No data or no info gives enNon and leaves any previous deformation in place.
                return ShapeDeform.DeformResponse.enNon;
            }

            // A new start always discards the previous deformation first.
            if (gDeform != null)
            {
                gDeform.Clear();
                gDeform = null;
            }

            ShapeDeform.DeformResponse Response;
            // There are several cases. Id -1 starts nothing. This object's own Id starts its own
            // deformation. Another object's group frame joins only if this object's group frame is
            // selected. Another object's tip joins only if some tip here is selected, using the
            // first one: with tips 2 and 4 selected, Tip becomes 2.
            if (DeformInfo.Index.Id == -1)
            {
                Response = ShapeDeform.DeformResponse.enNon;
            }
            else if (DeformInfo.Index.Id == Id)
            {
                gDeform = new ShapeDeform()
                {
                    Info = DeformInfo.Clone()
                }; // 自分の変形

                Response = ShapeDeform.DeformResponse.enBusy;
            }
            else if (DeformInfo.GroupFrame)
            {
                if (gShape.GroupFrameSelect)
                {
                    gDeform = new ShapeDeform()
                    {
                        Info = DeformInfo.Clone()
                    }; // 枠上で変形を狙う
                    Response = ShapeDeform.DeformResponse.enBusy;
                }
                else
                {
                    Response = ShapeDeform.DeformResponse.enNon;
                }
            }
            else if (DeformInfo.Index.Tip != -1)
            {
                int SelectTip = -1;
                for (int i = 0; i < gShape.Count; i++)
                {
                    if (gShape.GetSelect(i))
                    {
                        SelectTip = i;
                        break;
                    }
                }
                if (SelectTip != -1)
                {
                    gDeform = new ShapeDeform()
                    {
                        Info = DeformInfo.Clone()
                    }; // 図形の変形
                    gDeform.Info.Index.Tip = SelectTip;
                    Response = ShapeDeform.DeformResponse.enBusy;
                }
                else
                {
                    Response = ShapeDeform.DeformResponse.enNon;
                }
            }
            else
            {
                Response = ShapeDeform.DeformResponse.enNon;
            }

            // Set whenever the request names another Id, even when this object does not join, so
            // its mouse handlers go passive until DeformEndBounds.
            gDeformMask = false;
            if (DeformInfo.Index.Id != Id)
            {
                gDeformMask = true;
            }

            if (Response == ShapeDeform.DeformResponse.enNon)
            {
                return Response;
            }

            // The final response comes from ShapeDeform.Start; the earlier value only decided
            // whether to continue.
            Response = ShapeDeform.DeformResponse.enNon;
            if (gDeform != null)
            {
                // The copied Info is re-stamped with this Id, so later MES_DEFORM_CONT and
                // MES_DEFORM_END name this object.
                gDeform.Info.Index.Id = Id;

                // In line mode the open finger turns into the grip while dragging; DeformEnd and
                // mouse up turn it back.
                if (gSelectMode == ShapeSelectMode.enTipLine && ShapeCursorType.enFinger == gCursor.GetType(Cursor))
                {
                    Cursor = gCursor.Get(ShapeCursorType.enFingerGrip);
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                }

                // The start point is converted to parent coordinates: (5,7) with Left 100 and Top
                // 50 gives (105,57).
                DblPoint MouseStaPosition = new DblPoint(MousePosition.X + Left, MousePosition.Y + Top);

                // Without a selection list from the caller, the deformation works on this object's
                // shapes alone.
                if (SelectTips == null || SelectTips.Count == 0)
                {
                    Response = gDeform.Start(GridInterval, gSelectMode,
                        MousePosition, MouseStaPosition, SenderTipIndex, Sender, gShape, new List<ShapeTips>() { gShape });
                }
                else
                {
                    Response = gDeform.Start(GridInterval, gSelectMode,
                        MousePosition, MouseStaPosition, SenderTipIndex, Sender, gShape, SelectTips);
                }

            }

            return Response;
        }

        // 変形継続
        public ShapeDeform.DeformResponse DeformCont(Point MousePosition)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return ShapeDeform.DeformResponse.enNon;
            }

            if (gDeform != null)
            {
                // The current screen cursor, converted to parent client coordinates, is passed
                // alongside the given position, so the parent must be set.
                Point dPoint = Parent.PointToClient(Cursor.Position);

                return gDeform.Cont(MousePosition, dPoint, false);
            }
            return ShapeDeform.DeformResponse.enNon;
        }
        // 変形継続-コンテナ部での相対座標確定
        public void DeformContBounds(Point MousePosition, List<int> ExceptId)
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return;
            }
            if (gDeform != null)
            {
                // 中心位置の更新
                Point StaPoint = PointToScreen(MousePosition);

                // 保持IDと異なった場合（再描画対応）
                if (!ExceptId.Contains(Id))
                {
                    // 枠の再描画
                    gResizeDraw = false;

                    // Objects whose Id is in ExceptId skip the rebound and redraw; ExceptId must
                    // be non-null. The resize redraw is suppressed and replaced by one draw in the
                    // deformation's status.
                    SetBounds();

                    gResizeDraw = true;

                    if (!gDrawToParent)
                    {
                        DrawImage(ShapeDeform.GetDrawStatus(gDeform.State));
                    }
                }

                // The point was taken to screen coordinates before SetBounds could move the
                // control, and is converted back afterwards. StartPos thus names the same screen
                // point in the new client coordinates; a shift of 10 pixels left adds 10 to X.
                gDeform.StartPos = new DblPoint(PointToClient(StaPoint));
            }
        }
        // 変形終了
        public bool DeformEnd()
        {
            // データ有効チェック
            if (!DataEnabled)
            {
                return false;
            }

            bool r = false;
            if (gDeform != null)
            {
                // Returns the deformation's own result and keeps gDeform, which DeformEndBounds
                // discards.
                r = gDeform.End();

                if (gSelectMode == ShapeSelectMode.enTipLine && ShapeCursorType.enFingerGrip == gCursor.GetType(Cursor))
                {
                    Cursor = gCursor.Get(ShapeCursorType.enFinger);
                    SendMessage(ShapeBoxMessage.MES_CURSOR_CHANGED, null, null, null);
                }

            }
            return r;
        }
        // 変形終了-コンテナ部での先行処理
        public bool DeformEndBounds(bool Bounds, ShapeInfo DeformInfo)
        {
            // データ有効チェック
            if (!DataEnabled || DeformInfo == null)
            {
                return false;
            }

            // Here Bounds is the bool parameter, not the control property. It chooses whether the
            // frame is recomputed before the deformation is discarded.
            if (gDeform != null)
            {
                if (Bounds)
                {
                    SetBounds();
                }
                gDeform.Clear();
                gDeform = null;
            }
            // Unmasking and the enDeformEnd redraw happen even when this object had no deformation
            // of its own.
            gDeformMask = false;

            // 変更を確定
            if (!gDrawToParent)
            {
                DrawImage(ShapeDrawStatus.enDeformEnd);
            }

            return true;
        }
        #endregion // 変形
    }
}
