/*
 * Manages a fixed set of overlay controls on one parent control: two cursor lines, four
 * measurement bars, two editing bars, two arrows that span between paired bars, and eight labels
 * that show the values they mark. Every control is created hidden, and the parent-taking
 * constructor adds all of them to the parent. Move, resize and visibility events on the bars go to
 * handlers that re-place the matching arrow and label. CanvasScale must be set before any bar
 * becomes visible, because the label routines convert plot positions to data values through it,
 * and its Changed event re-extends the bars across the visible plot range. Show, Hide and the
 * hide-state properties derive visibility from ShowEnabled, the ShowType fields and the shared
 * HideStatus flags, while DrawTools copies each visible control's bitmap onto a supplied Graphics.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    //
    // Class : Utility_ToolsBar
    //
    //  ツールバー表示
    //
    //

    /// <summary>
    /// ツールバー表示ユーティリティ
    /// </summary>
    public partial class Utility_ToolsBar<T> where T : IToolOwner<T>, IDisposable
    {
        /// <summary>垂直カーソル</summary>
        public Utility_ToolBar CurBarV = null;
        /// <summary>水平カーソル</summary>
        public Utility_ToolBar CurBarH = null;
        /// <summary>垂直ツールバー1</summary> 
        public Utility_ToolBar MesBarV1 = null;
        /// <summary>垂直ツールバー2</summary> 
        public Utility_ToolBar MesBarV2 = null;
        /// <summary>水平ツールバー1</summary> 
        public Utility_ToolBar MesBarH1 = null;
        /// <summary>水平ツールバー2</summary> 
        public Utility_ToolBar MesBarH2 = null;
        /// <summary>垂直ツールバー1(編集)</summary> 
        public Utility_ToolBar EditBarV1 = null;
        /// <summary>垂直ツールバー2(編集)</summary> 
        public Utility_ToolBar EditBarV2 = null;
        /// <summary>垂直矢印</summary> 
        public Utility_ToolBar MesArrowV = null;
        /// <summary>水平矢印</summary> 
        public Utility_ToolBar MesArrowH = null;
        /// <summary>
        /// True once the vertical arrow has been placed at its default position; while false,
        /// ShowArrowV places it through SetInitPosition(7) instead of keeping its current X.
        /// SetInitPosition() clears both flags so the arrows return to their defaults at the next
        /// Show.
        /// </summary>
        public bool MesArrowV_Init = false;
        public bool MesArrowH_Init = false;
        /// <summary>
        /// Arrow positions as fractions of the parent size: the vertical arrow's X over parent
        /// width, the horizontal arrow's Y over parent height. SetArrow_Pos multiplies them back,
        /// so the arrows keep the same relative place when the parent is resized; for example 0.05
        /// on a 400-pixel-wide parent puts the vertical arrow at X 20. Both stay 0.0 until
        /// SetInitPosition(7) or (8) or a drag sets them.
        /// </summary>
        public double MesArrowV_Ratio = 0.0;
        public double MesArrowH_Ratio = 0.0;
        /// <summary>垂直ツールバー1表示ラベル</summary> 
        public LabelEx HintMesBarV1 = null;
        /// <summary>垂直ツールバー2表示ラベル</summary> 
        public LabelEx HintMesBarV2 = null;
        /// <summary>水平ツールバー1表示ラベル</summary> 
        public LabelEx HintMesBarH1 = null;
        /// <summary>水平ツールバー2表示ラベル</summary> 
        public LabelEx HintMesBarH2 = null;
        /// <summary>垂直矢印表示ラベル</summary> 
        public LabelEx HintMesArrowV = null;
        /// <summary>水平矢印表示ラベル</summary> 
        public LabelEx HintMesArrowH = null;
        /// <summary>垂直ツールバー1表示ラベル(編集)</summary> 
        public LabelEx HintEditBarV1 = null;
        /// <summary>垂直ツールバー2表示ラベル(編集)</summary> 
        public LabelEx HintEditBarV2 = null;
        /// <summary>表示ラベル表示点垂直位置</summary>
        public double HintPosV = 15.0;
        /// <summary>表示ラベル表示点水平位置</summary>
        public double HintPosH = 7.0;

        /// <summary>垂直位置表示</summary>
        private bool gVerticalShow = true;
        /// <summary>垂直ツールバー1垂直位置表示</summary>
        private bool gVerticalShowV1 = false;
        /// <summary>垂直ツールバー2垂直位置表示</summary>
        private bool gVerticalShowV2 = false;
        /// <summary>ツールバー(垂直編集)垂直位置表示</summary>
        private bool gEditVerticalShow = true;

        /// <summary>カーソル非表示</summary>
        public bool CursorHide = false;
        /// <summary>垂直ツールバー表示タイプ</summary>
        public ShowType ShowTypeMesBarV;
        /// <summary>水平ツールバー表示タイプ</summary>
        public ShowType ShowTypeMesBarH = ShowType.enSelected;
        /// <summary>垂直ツールバー(編集)表示タイプ</summary>
        public ShowType ShowTypeEditBarV = ShowType.enSelected;
        /// <summary>ツールバー表示状態</summary>
        private HideStatus gHideStatus = new HideStatus();
        /// <summary>ツールバーを持っているコントロール</summary>
        private Control gParent = null;
        /// <summary>描画領域拡大率</summary>
        private AreaScale gCanvasScale;
        public int Id;

        //
        //  ToolsBar
        //
        #region "Constructors and Finalizers"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Utility_ToolsBar()
        {
            // Builds the ten toolbars and eight labels without adding them to any control.
            // DrawTools can still paint them onto a supplied Graphics, but routines that size or
            // place controls against the parent need the other constructor.
            Create();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Parent"></param>
        public Utility_ToolsBar(Control Parent)
        {
            // Controls are created first even for a null Parent, so every field is non-null on
            // either path. With no Parent the method returns before gParent is set, and nothing is
            // added to a control collection.
            Create();

            if (Parent == null)
            {
                return;
            }
            // gParent is read later by SetInitPosition, the scale handler, the arrow ratios and
            // Dispose, which removes these same eighteen controls from it.
            gParent = Parent;

            //表示コントロールへ登録
            Parent.Controls.Add(MesBarV1);
            Parent.Controls.Add(MesBarH1);
            Parent.Controls.Add(MesBarV2);
            Parent.Controls.Add(MesBarH2);
            Parent.Controls.Add(EditBarV1);
            Parent.Controls.Add(EditBarV2);
            Parent.Controls.Add(MesArrowV);
            Parent.Controls.Add(MesArrowH);
            Parent.Controls.Add(HintMesBarV1);
            Parent.Controls.Add(HintMesBarH1);
            Parent.Controls.Add(HintMesBarV2);
            Parent.Controls.Add(HintMesBarH2);
            Parent.Controls.Add(HintMesArrowV);
            Parent.Controls.Add(HintMesArrowH);
            Parent.Controls.Add(HintEditBarV1);
            Parent.Controls.Add(HintEditBarV2);
            Parent.Controls.Add(CurBarV);
            Parent.Controls.Add(CurBarH);
        }

        //
        //  Create
        //
        /// <summary>
        /// 生成
        /// </summary>
        private void Create()
        {
            // The ids given here are the ones GetTool, SetInitPosition, SetEnabled and Hide switch
            // on: 1-2 vertical measurement bars, 3-4 horizontal ones, 5-6 editing bars, 7-8
            // arrows, 9-10 cursors.
            CurBarV = new Utility_ToolBar(9, Utility_ToolBar.ToolType.enCurV, 6);
            CurBarH = new Utility_ToolBar(10, Utility_ToolBar.ToolType.enCurH, 6);
            MesBarV1 = new Utility_ToolBar(1, Utility_ToolBar.ToolType.enBarV, 6);
            MesBarV2 = new Utility_ToolBar(2, Utility_ToolBar.ToolType.enBarV, 6);
            MesBarH1 = new Utility_ToolBar(3, Utility_ToolBar.ToolType.enBarH, 6);
            MesBarH2 = new Utility_ToolBar(4, Utility_ToolBar.ToolType.enBarH, 6);
            EditBarV1 = new Utility_ToolBar(5, Utility_ToolBar.ToolType.enEditBarV, 6);
            EditBarV2 = new Utility_ToolBar(6, Utility_ToolBar.ToolType.enEditBarV, 6);
            MesArrowV = new Utility_ToolBar(7, Utility_ToolBar.ToolType.enArrowV, 1);
            MesArrowH = new Utility_ToolBar(8, Utility_ToolBar.ToolType.enArrowH, 1);

            // Labels take ids 11 to 18, which GetHint maps back. All are 15 pixels tall, which
            // matters where the arrow-label placement subtracts half or one and a half label
            // heights.
            HintMesBarV1 = new LabelEx()
            {
                Id = 13,
                Height = 15,
                TextPadding = 0
            };
            HintMesBarV2 = new LabelEx()
            {
                Id = 14,
                Height = 15,
                TextPadding = 0
            };
            HintMesBarH1 = new LabelEx()
            {
                Id = 15,
                Height = 15,
                TextPadding = 0
            };
            HintMesBarH2 = new LabelEx()
            {
                Id = 16,
                Height = 15,
                TextPadding = 0
            };
            HintMesArrowV = new LabelEx()
            {
                Id = 11,
                Height = 15,
                TextPadding = 0
            };
            HintMesArrowH = new LabelEx()
            {
                Id = 12,
                Height = 15,
                TextPadding = 0
            };
            HintEditBarV1 = new LabelEx()
            {
                Id = 17,
                Height = 15,
                TextPadding = 0
            };
            HintEditBarV2 = new LabelEx()
            {
                Id = 18,
                Height = 15,
                TextPadding = 0
            };

            //非表示
            CurBarV.Visible = false;
            CurBarH.Visible = false;
            MesBarV1.Visible = false;
            MesBarH1.Visible = false;
            MesBarV2.Visible = false;
            MesBarH2.Visible = false;
            EditBarV1.Visible = false;
            EditBarV2.Visible = false;
            MesArrowV.Visible = false;
            MesArrowH.Visible = false;
            // Labels stay hidden until a ShowHint routine has set their text and position.
            HintMesBarV1.Visible = false;
            HintMesBarH1.Visible = false;
            HintMesBarV2.Visible = false;
            HintMesBarH2.Visible = false;
            HintMesArrowV.Visible = false;
            HintMesArrowH.Visible = false;
            HintEditBarV1.Visible = false;
            HintEditBarV2.Visible = false;

            //ツールバー移動時のイベント生成
            MesBarV1.Move += OnMesBarV1;
            // Each bar routes Move, Resize and VisibleChanged to one handler, so any change of
            // place, size or visibility re-places that bar's label and, for measurement bars, the
            // arrow across the pair. These are attached after the visibility block above, so those
            // assignments reach no handler while gCanvasScale, which the label routines read, is
            // still null.
            MesBarV1.Resize += OnMesBarV1;
            MesBarV1.VisibleChanged += OnMesBarV1;
            MesBarV2.Move += OnMesBarV2;
            MesBarV2.Resize += OnMesBarV2;
            MesBarV2.VisibleChanged += OnMesBarV2;
            MesBarH1.Move += OnMesBarH1;
            MesBarH1.Resize += OnMesBarH1;
            MesBarH1.VisibleChanged += OnMesBarH1;
            MesBarH2.Move += OnMesBarH2;
            MesBarH2.Resize += OnMesBarH2;
            MesBarH2.VisibleChanged += OnMesBarH2;
            EditBarV1.Move += OnEditBarV1;
            EditBarV1.Resize += OnEditBarV1;
            EditBarV1.VisibleChanged += OnEditBarV1;
            EditBarV2.Move += OnEditBarV2;
            EditBarV2.Resize += OnEditBarV2;
            EditBarV2.VisibleChanged += OnEditBarV2;
            // Arrows report drags through MouseMoveArrow rather than Move, so their handlers
            // record the new ratio and refresh the distance label.
            MesArrowV.MouseMoveArrow += OnMouseMoveArrowV;
            MesArrowH.MouseMoveArrow += OnMouseMoveArrowH;

            //横矢印の高さは合わせておく
            MesArrowH.CanvasStart = new DblPoint(0, 30);
            // Both endpoints of the horizontal arrow get Y 30 before any placement. SetArrowH_Pos
            // reuses CanvasStart.Y whenever the arrow is re-spanned from its current height.
            MesArrowH.CanvasEnd = new DblPoint(0, 30);

            // One font is built and each label receives its own Clone, so every label holds a
            // separate Font object while the original is disposed when the using block ends.
            using (Font f = new Font(CommonText.FontName, 9))
            {
                HintMesBarV1.Font = (Font)f.Clone();
                HintMesBarV2.Font = (Font)f.Clone();
                HintMesBarH1.Font = (Font)f.Clone();
                HintMesBarH2.Font = (Font)f.Clone();
                HintMesArrowV.Font = (Font)f.Clone();
                HintMesArrowH.Font = (Font)f.Clone();
                HintEditBarV1.Font = (Font)f.Clone();
                HintEditBarV2.Font = (Font)f.Clone();
            }
            HintMesBarV1.BackColor = CommonColor.Tool_HintBackColor;
            HintMesBarV2.BackColor = CommonColor.Tool_HintBackColor;
            HintMesBarH1.BackColor = CommonColor.Tool_HintBackColor;
            HintMesBarH2.BackColor = CommonColor.Tool_HintBackColor;
            HintMesArrowV.BackColor = CommonColor.Tool_HintBackColor;
            HintMesArrowH.BackColor = CommonColor.Tool_HintBackColor;
            HintEditBarV1.BackColor = CommonColor.Tool_HintBackColor;
            HintEditBarV2.BackColor = CommonColor.Tool_HintBackColor;
        }

        //
        //  Dispose
        //
        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Controls are removed from the parent before they are disposed. The null-conditional
            // calls skip the parent side when the instance was built without one.
            gParent?.Controls.Remove(CurBarV);
            gParent?.Controls.Remove(CurBarH);

            gParent?.Controls.Remove(MesBarV1);
            gParent?.Controls.Remove(MesBarV2);
            gParent?.Controls.Remove(MesBarH1);
            gParent?.Controls.Remove(MesBarH2);
            gParent?.Controls.Remove(EditBarV1);
            gParent?.Controls.Remove(EditBarV2);
            gParent?.Controls.Remove(MesArrowV);
            gParent?.Controls.Remove(MesArrowH);

            gParent?.Controls.Remove(HintMesBarV1);
            gParent?.Controls.Remove(HintMesBarV2);
            gParent?.Controls.Remove(HintMesBarH1);
            gParent?.Controls.Remove(HintMesBarH2);
            gParent?.Controls.Remove(HintMesArrowV);
            gParent?.Controls.Remove(HintMesArrowH);
            gParent?.Controls.Remove(HintEditBarV1);
            gParent?.Controls.Remove(HintEditBarV2);

            // The null-conditional calls tolerate fields that callers have set to null, since all
            // eighteen fields are public and writable.
            CurBarV?.Dispose();
            CurBarH?.Dispose();
            MesBarV1?.Dispose();
            MesBarV2?.Dispose();
            MesBarH1?.Dispose();
            MesBarH2?.Dispose();
            EditBarV1?.Dispose();
            EditBarV2?.Dispose();
            MesArrowV?.Dispose();
            MesArrowH?.Dispose();
            HintMesBarV1?.Dispose();
            HintMesBarV2?.Dispose();
            HintMesBarH1?.Dispose();
            HintMesBarH2?.Dispose();
            HintMesArrowV?.Dispose();
            HintMesArrowH?.Dispose();
            HintEditBarV1?.Dispose();
            HintEditBarV2?.Dispose();

            // Detaching from the scale's Changed event stops that scale from calling
            // OnCanvasScaleChanged on this instance after disposal.
            if (gCanvasScale != null)
            {
                gCanvasScale.Changed -= OnCanvasScaleChanged;
            }

            GC.SuppressFinalize(this);
        }

        //
        //  AddEvent
        //
        /// <summary>
        /// イベントハンドラ追加
        /// </summary>
        /// <param name="Owner"></param>
        public void AddEvent(T Owner)
        {
            // Passes each cursor, bar and label to the per-control AddEvent overload with the same
            // owner. The two arrows are not passed here.
            AddEvent(CurBarV, Owner);
            AddEvent(CurBarH, Owner);

            AddEvent(MesBarV1, Owner);
            AddEvent(MesBarV2, Owner);
            AddEvent(MesBarH1, Owner);
            AddEvent(MesBarH2, Owner);
            AddEvent(EditBarV1, Owner);
            AddEvent(EditBarV2, Owner);

            AddEvent(HintMesBarV1, Owner);
            AddEvent(HintMesBarV2, Owner);
            AddEvent(HintMesBarH1, Owner);
            AddEvent(HintMesBarH2, Owner);
            AddEvent(HintMesArrowV, Owner);
            AddEvent(HintMesArrowH, Owner);
            AddEvent(HintEditBarV1, Owner);
            AddEvent(HintEditBarV2, Owner);
        }

        //
        //  RemoveEvent
        //
        /// <summary>
        /// イベントハンドラ削除
        /// </summary>
        /// <param name="Owner"></param>
        public void RemoveEvent(T Owner)
        {
            // Mirrors AddEvent control for control, so calling it with the same owner undoes that
            // registration. The arrows are left out here as well.
            RemoveEvent(CurBarV, Owner);
            RemoveEvent(CurBarH, Owner);

            RemoveEvent(MesBarV1, Owner);
            RemoveEvent(MesBarV2, Owner);
            RemoveEvent(MesBarH1, Owner);
            RemoveEvent(MesBarH2, Owner);
            RemoveEvent(EditBarV1, Owner);
            RemoveEvent(EditBarV2, Owner);
            RemoveEvent(HintMesBarV1, Owner);
            RemoveEvent(HintMesBarV2, Owner);
            RemoveEvent(HintMesBarH1, Owner);
            RemoveEvent(HintMesBarH2, Owner);
            RemoveEvent(HintMesArrowV, Owner);
            RemoveEvent(HintMesArrowH, Owner);
            RemoveEvent(HintEditBarV1, Owner);
            RemoveEvent(HintEditBarV2, Owner);
        }
        #endregion

        #region "Properties"
        //
        //  CanvasScale
        //
        #region "Property CanvasScale As AreaScale"
        /// <summary>
        /// 描画領域拡大率プロパティセット
        /// </summary>
        public AreaScale CanvasScale
        {
            set
            {
                // The old scale's handler is removed before the scale is replaced. Assigning a new
                // scale, or the same one again, therefore leaves at most one subscription from
                // this instance.
                if (gCanvasScale != null)
                {
                    gCanvasScale.Changed -= OnCanvasScaleChanged;
                }

                // Only the ten toolbars receive the scale. The labels get their text from it
                // through gCanvasScale in the ShowHint routines instead.
                gCanvasScale = value;
                CurBarV.CanvasScale = value;
                CurBarH.CanvasScale = value;

                MesBarV1.CanvasScale = value;
                MesBarV2.CanvasScale = value;
                MesBarH1.CanvasScale = value;
                MesBarH2.CanvasScale = value;
                EditBarV1.CanvasScale = value;
                EditBarV2.CanvasScale = value;

                MesArrowV.CanvasScale = value;
                MesArrowH.CanvasScale = value;

                // A null value detaches from the old scale and leaves nothing subscribed.
                // SetInitPosition and OnCanvasScaleChanged then return without doing anything.
                if (gCanvasScale != null)
                {
                    gCanvasScale.Changed += OnCanvasScaleChanged;
                }
            }
        }
        #endregion

        //
        //  LineBackColor
        //
        #region "Property LineBackColor As Color"
        /// <summary>
        /// ツールバー色プロパティセット
        /// </summary>
        public Color LineBackColor
        {
            set
            {
                // Write-only: the colour goes to the ten toolbars and not to the labels, whose
                // background stays Tool_HintBackColor.
                CurBarV.LineBackColor = value;
                CurBarH.LineBackColor = value;

                MesBarV1.LineBackColor = value;
                MesBarV2.LineBackColor = value;
                MesBarH1.LineBackColor = value;
                MesBarH2.LineBackColor = value;
                EditBarV1.LineBackColor = value;
                EditBarV2.LineBackColor = value;
                MesArrowV.LineBackColor = value;
                MesArrowH.LineBackColor = value;
            }
        }
        #endregion

        //
        //  OutOfAreaHide
        //
        #region "Property OutOfAreaHide As Boolean"
        /// <summary>
        //  ツールバー非表示OutOfArea状態プロパティゲット
        /// </summary>
        public bool OutOfAreaHide
        {
            get
            {
                return gHideStatus.OutOfArea;
            }
            set
            {
                // Setting the current value again returns here, so no Show or Hide runs.
                if (gHideStatus.OutOfArea == value)
                {
                    return;
                }

                // The flag is pushed to the six measurement and editing bars. The cursors and
                // arrows don't get it.
                MesBarV1.OutOfAreaHide = value;
                MesBarV2.OutOfAreaHide = value;
                MesBarH1.OutOfAreaHide = value;
                MesBarH2.OutOfAreaHide = value;
                EditBarV1.OutOfAreaHide = value;
                EditBarV2.OutOfAreaHide = value;
                gHideStatus.OutOfArea = value;

                // Going out of area hides only the horizontal cursor (id 10), and ShowCursor keeps
                // it hidden while the flag is set. Coming back in calls Show, which restores it if
                // CurBarH.ShowEnabled is true and nothing else suppresses it.
                if (gHideStatus.OutOfArea)
                {
                    Hide(10);
                    return;
                }

                Show();
                return;
            }
        }
        #endregion

        //
        //  DeformHide
        //
        #region "Property DeformHide As Boolean"
        /// <summary>
        //  ツールバー非表示移動時状態プロパティゲット
        /// </summary>
        public bool DeformHide
        {
            get
            {
                return gHideStatus.Deform;
            }
            set
            {
                // Unlike the other hide flags, changing Deform neither hides nor shows anything.
                // While true, it makes Show, ShowCursor and the arrow routines return early, so
                // clearing it needs a later Show call to bring the controls back.
                if (gHideStatus.Deform == value)
                {
                    return;
                }

                gHideStatus.Deform = value;
            }
        }
        #endregion

        /// <summary>
        //  ツールバー非表示サイズ変更時状態プロパティゲット
        /// </summary>
        public bool ResizeHide
        {
            get
            {
                return gHideStatus.Resize;
            }
            set
            {
                if (gHideStatus.Resize == value)
                {
                    return;
                }
                gHideStatus.Resize = value;

                // True hides all ten toolbars and eight labels at once. False calls Show, which
                // derives every visibility again from the current flags, so nothing has to
                // remember what was visible before.
                if (gHideStatus.Resize)
                {
                    Hide();
                    return;
                }

                //元通りに表示
                Show();
                return;
            }
        }

        /// <summary>
        //  ツールバー非表示非選択状態プロパティゲット
        /// </summary>
        public bool UnSelectedHide
        {
            get
            {
                return gHideStatus.UnSelected;
            }
            set
            {
                if (gHideStatus.UnSelected == value)
                {
                    return;
                }
                // Show reads UnSelected only for groups whose ShowType is not enAnyTime. Groups
                // set to enAnyTime ignore it.
                gHideStatus.UnSelected = value;

                Show();
            }
        }

        //
        //  VerticalShow
        //
        #region "Property VerticalShow As Boolean"
        /// <summary>
        /// 垂直位置表示プロパティゲット
        /// </summary>
        public bool VerticalShow
        {
            get
            {
                return gVerticalShow;
            }
            set
            {
                if (gVerticalShow == value)
                {
                    return;
                }

                // VerticalShow is the shared switch for both vertical measurement labels and one
                // of the conditions for the horizontal arrow. Show reruns ShowHintAll so the
                // labels follow the new setting.
                gVerticalShow = value;
                Show();
            }
        }
        #endregion

        /// <summary>
        /// 垂直ツールバー1垂直位置表示プロパティゲット
        /// </summary>
        public bool VerticalShowV1
        {
            get
            {
                return gVerticalShowV1;
            }
            set
            {
                if (gVerticalShowV1 == value)
                {
                    return;
                }

                // Either this or VerticalShow lets MesBarV1's label appear; with VerticalShow
                // false and VerticalShowV1 true, only the first vertical bar's label is shown.
                gVerticalShowV1 = value;
                Show();
            }
        }

        /// <summary>
        /// 垂直ツールバー2垂直位置表示プロパティゲット
        /// </summary>
        public bool VerticalShowV2
        {
            get
            {
                return gVerticalShowV2;
            }
            set
            {
                if (gVerticalShowV2 == value)
                {
                    return;
                }

                // Either this or VerticalShow lets MesBarV2's label appear.
                gVerticalShowV2 = value;
                Show();
            }
        }

        /// <summary>
        /// ツールバー(垂直編集)垂直位置表示プロパティゲット
        /// </summary>
        public bool EditVerticalShow
        {
            get
            {
                return gEditVerticalShow;
            }
            set
            {
                if (gEditVerticalShow == value)
                {
                    return;
                }

                // Governs only the two editing-bar labels.
                gEditVerticalShow = value;
                Show();
            }
        }
        #endregion

        //
        //  SetMoveEnabled
        //
        #region "Method SetMoveEnabled"
        /// <summary>
        //  移動許可状態設定
        /// </summary>
        /// <param name="Enabled">
        //  true:移動許可
        /// </param>
        public void SetMoveEnabled(bool Enabled)
        {
            // The two arrows are left out of this setting.
            CurBarV.MoveEnabled = Enabled;
            CurBarH.MoveEnabled = Enabled;
            MesBarV1.MoveEnabled = Enabled;
            MesBarV2.MoveEnabled = Enabled;
            MesBarH1.MoveEnabled = Enabled;
            MesBarH2.MoveEnabled = Enabled;
            EditBarV1.MoveEnabled = Enabled;
            EditBarV2.MoveEnabled = Enabled;
        }
        #endregion

        //
        //  SetInitPosition
        //
        #region "Method SetInitPosition"
        /// <summary>
        /// ツールバー初期位置設定
        /// </summary>
        /// <remarks>
        /// 親コントロールの位置から設定する
        /// </remarks>
        public void SetInitPosition()
        {
            // Resets the two cursors and six bars to fixed offsets around the parent's centre. The
            // arrows are not placed here: clearing their Init flags makes the following Show,
            // through ShowArrowV and ShowArrowH, put each one at its default ratio once its pair
            // of bars is visible.
            SetInitPosition(9);
            SetInitPosition(10);
            SetInitPosition(1);
            SetInitPosition(2);
            SetInitPosition(3);
            SetInitPosition(4);
            SetInitPosition(5);
            SetInitPosition(6);
            MesArrowV_Init = false;
            MesArrowH_Init = false;
            Show();
        }

        /// <summary>
        /// ツールバー初期位置設定
        /// </summary>
        /// <param name="_Id"></param>
        private void SetInitPosition(int _Id)
        {
            // Without a parent or a scale nothing moves. Callers such as ShowArrowV still set
            // their Init flag afterwards.
            if (gParent == null || gCanvasScale == null)
            {
                return;
            }

            double ParentWidth = gParent.Width;
            double ParentHeight = gParent.Height;
            // gParent.Width / 2 is integer division done before the conversion to double, so an
            // odd width rounds down: 401 gives 200.0.
            double CenterX = gParent.Width / 2;
            double CenterY = gParent.Height / 2;

            // For a 400 by 300 parent, CenterX is 200 and CenterY is 150. The vertical cursor then
            // runs at X 200 from Y 0 to 300, MesBarV1 and V2 sit at X 180 and 220, MesBarH1 and H2
            // at Y 135 and 165, and the horizontal cursor at Y 150 across the full width.
            switch (_Id)
            {
                case 9:
                    CurBarV.SetCanvasPosition(new DblPoint(CenterX, 0.0), new DblPoint(CenterX, ParentHeight));
                    break;
                case 10:
                    CurBarH.SetCanvasPosition(new DblPoint(0.0, CenterY), new DblPoint(ParentWidth, CenterY));
                    break;
                case 1:
                    MesBarV1.SetCanvasPosition(new DblPoint(CenterX - 20.0, 0.0), new DblPoint(CenterX - 20.0, ParentHeight));
                    break;
                case 2:
                    MesBarV2.SetCanvasPosition(new DblPoint(CenterX + 20.0, 0.0), new DblPoint(CenterX + 20.0, ParentHeight));
                    break;
                case 3:
                    MesBarH1.SetCanvasPosition(new DblPoint(0.0, CenterY - 15.0), new DblPoint(ParentWidth, CenterY - 15.0));
                    break;
                case 4:
                    MesBarH2.SetCanvasPosition(new DblPoint(0.0, CenterY + 15.0), new DblPoint(ParentWidth, CenterY + 15.0));
                    break;
                case 5:
                    // The editing bars start 20 pixels left or right of centre at the top and end
                    // at CenterX at the bottom; for width 400, EditBarV1 runs from (180, 0) to
                    // (200, 300).
                    EditBarV1.SetCanvasPosition(new DblPoint(CenterX - 20.0, 0.0), new DblPoint(CenterX, ParentHeight));
                    break;
                case 6:
                    EditBarV2.SetCanvasPosition(new DblPoint(CenterX + 20.0, 0.0), new DblPoint(CenterX, ParentHeight));
                    break;
                case 7:
                    // Default arrow places are 5 % of the width for the vertical arrow and 95 % of
                    // the height for the horizontal one; for 400 by 300 that is X 20 and Y 285.
                    // The ratio is stored so SetArrow_Pos keeps that fraction when the parent
                    // resizes.
                    SetArrowV_Pos(gParent.Width * 0.05);
                    MesArrowV_Ratio = 0.05;
                    break;
                case 8:
                    SetArrowH_Pos(gParent.Height * 0.95);
                    MesArrowH_Ratio = 0.95;
                    break;
            }
            return;
        }
        #endregion

        //
        //  SetSyncPosition
        //
        #region "Method SetSyncPosition"
        /// <summary>
        /// ツールバー同期位置設定
        /// </summary>
        /// <param name="Src">元ツールバー</param>
        public void SetSyncPosition(Utility_ToolsBar<T> Src)
        {
            // Copies the plot X positions of the four vertical bars from Src and stretches each
            // from the top to the bottom of this parent in plot units, so two views with the same
            // scale show matching vertical bars. Horizontal bars and cursors keep their own
            // positions.
            if (gCanvasScale == null)
            {
                return;
            }

            double Top = 0.0;
            double Bottom = gParent.Height;

            // Converting canvas rows 0 and parent height to plot Y makes the bars cover exactly
            // the visible height, whatever this view's vertical scale is.
            Top = gCanvasScale.GetCanvasToPlotY(Top);
            Bottom = gCanvasScale.GetCanvasToPlotY(Bottom);

            MesBarV1.SetPlotPosition(
                    new DblPoint(Src.MesBarV1.PlotStart.X, Top),
                    new DblPoint(Src.MesBarV1.PlotEnd.X, Bottom));

            MesBarV2.SetPlotPosition(
                    new DblPoint(Src.MesBarV2.PlotStart.X, Top),
                    new DblPoint(Src.MesBarV2.PlotEnd.X, Bottom));

            EditBarV1.SetPlotPosition(
                    new DblPoint(Src.EditBarV1.PlotStart.X, Top),
                    new DblPoint(Src.EditBarV1.PlotEnd.X, Bottom));

            EditBarV2.SetPlotPosition(
                    new DblPoint(Src.EditBarV2.PlotStart.X, Top),
                    new DblPoint(Src.EditBarV2.PlotEnd.X, Bottom));

            // The arrows are re-spanned afterwards because they take their endpoints from the bars
            // just moved.
            SetArrow_Pos();
        }
        #endregion

        //
        //  DrawTools
        //
        #region "Method DrawTools"
        /// <summary>
        /// ツールバー描画
        /// </summary>
        /// <param name="OffsetX">オフセット位置(X座標)</param>
        /// <param name="OffsetY">オフセット位置(Y座標)</param>
        /// <param name="GraphicObj">描画オブジェクト</param>
        public void DrawTools(int OffsetX, int OffsetY, Graphics GraphicObj)
        {
            // Order sets layering on the target surface: cursors first, then bars and arrows, and
            // labels last, so later images are painted over earlier ones and the labels stay
            // readable.
            DrawTools(OffsetX, OffsetY, GraphicObj, CurBarV);
            DrawTools(OffsetX, OffsetY, GraphicObj, CurBarH);

            DrawTools(OffsetX, OffsetY, GraphicObj, MesBarV1);
            DrawTools(OffsetX, OffsetY, GraphicObj, MesBarV2);
            DrawTools(OffsetX, OffsetY, GraphicObj, MesBarH1);
            DrawTools(OffsetX, OffsetY, GraphicObj, MesBarH2);
            DrawTools(OffsetX, OffsetY, GraphicObj, EditBarV1);
            DrawTools(OffsetX, OffsetY, GraphicObj, EditBarV2);

            DrawTools(OffsetX, OffsetY, GraphicObj, MesArrowV);
            DrawTools(OffsetX, OffsetY, GraphicObj, MesArrowH);

            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesBarV1);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesBarV2);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesBarH1);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesBarH2);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesArrowV);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintMesArrowH);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintEditBarV1);
            DrawTools(OffsetX, OffsetY, GraphicObj, HintEditBarV2);
        }

        /// <summary>
        /// ツールバー描画
        /// </summary>
        /// <param name="OffsetX">オフセット位置(X座標)</param>
        /// <param name="OffsetY">オフセット位置(Y座標)</param>
        /// <param name="GraphicObj">描画オブジェクト</param>
        /// <param name="Tool">表示ツールバー</param>
        public void DrawTools(int OffsetX, int OffsetY, Graphics GraphicObj, Utility_ToolBar Tool)
        {
            // With no Graphics nothing is drawn. Hidden controls and controls without a bitmap are
            // skipped.
            if (GraphicObj == null)
            {
                return;
            }

            if (Tool.Visible && Tool.CanvasBitmap != null)
            {
                // Left and Top are positions inside the parent, so the offsets move them into the
                // target's coordinates; a bar at Left 180 drawn with OffsetX 10 lands at X 190.
                int X = Tool.Left + OffsetX;
                int Y = Tool.Top + OffsetY;
                GraphicObj.DrawImage(Tool.CanvasBitmap, X, Y);
            }
        }

        /// <summary>
        /// 表示ラベル描画
        /// </summary>
        /// <param name="OffsetX">オフセット位置(X座標)</param>
        /// <param name="OffsetY">オフセット位置(Y座標)</param>
        /// <param name="GraphicObj">描画オブジェクト</param>
        /// <param name="Tool">表示ツールバー</param>
        public void DrawTools(int OffsetX, int OffsetY, Graphics GraphicObj, LabelEx Tool)
        {
            if (GraphicObj == null)
            {
                return;
            }

            // Same rule as the toolbar overload: only a visible label with a bitmap is drawn,
            // shifted by the offsets.
            if (Tool.Visible && Tool.CanvasBitmap != null)
            {
                int X = Tool.Left + OffsetX;
                int Y = Tool.Top + OffsetY;
                GraphicObj.DrawImage(Tool.CanvasBitmap, X, Y);
            }
        }
        #endregion

        /// <summary>
        /// ツールバー表示コントロールゲット
        /// </summary>
        /// <param name="_Id"></param>
        /// <returns></returns>
        public Utility_ToolBar GetTool(int _Id)
        {
            // Maps the ids given to the toolbars in Create back to the fields. Label ids 11 to 18
            // and any other number return null.
            switch (_Id)
            {
                case 9:
                    return CurBarV;
                case 10:
                    return CurBarH;

                case 1:
                    return MesBarV1;
                case 2:
                    return MesBarV2;
                case 3:
                    return MesBarH1;
                case 4:
                    return MesBarH2;
                case 5:
                    return EditBarV1;
                case 6:
                    return EditBarV2;
                case 7:
                    return MesArrowV;
                case 8:
                    return MesArrowH;
            }

            return null;
        }

        /// <summary>
        /// ツールバー表示ラベルコントロールゲット
        /// </summary>
        /// <param name="_Id"></param>
        /// <returns></returns>
        private LabelEx GetHint(int _Id)
        {
            // Covers label ids only, so 1 to 10 return null and CheckContain's label test is
            // skipped for toolbar ids.
            switch (_Id)
            {
                case 13:
                    return HintMesBarV1;
                case 14:
                    return HintMesBarV2;
                case 15:
                    return HintMesBarH1;
                case 16:
                    return HintMesBarH2;
                case 11:
                    return HintMesArrowV;
                case 12:
                    return HintMesArrowH;
                case 17:
                    return HintEditBarV1;
                case 18:
                    return HintEditBarV2;
            }

            return null;
        }

        //
        //  CheckContain
        //
        #region "Method CheckContain As Boolean"
        /// <summary>
        /// ツールバー、表示ラベルが無いかチェックする
        /// </summary>
        /// <param name="_Id"></param>
        /// <returns></returns>
        public bool CheckContain(int _Id)
        {
            // True when the mouse pointer is over the control with this id. For toolbars the
            // screen position is converted to the toolbar's own coordinates and tested against its
            // Region; for labels it is converted to the parent's coordinates and tested against
            // Bounds. Hidden controls never match, and an unknown id returns false.
            Utility_ToolBar Tool = GetTool(_Id);
            if (Tool != null && Tool.Visible && Tool.Region.IsVisible(Tool.PointToClient(Cursor.Position)))
            {
                return true;
            }
            LabelEx Label = GetHint(_Id);
            if (Label != null && Label.Visible && Label.Parent != null && Label.Visible)
            {
                if (Label.Bounds.Contains(Label.Parent.PointToClient(Cursor.Position)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        //
        //  OnCanvasScaleChanged
        //
        #region "Method OnCanvasScaleChanged"

        /// <summary>
        /// 描画領域拡大率変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnCanvasScaleChanged(object sender, EventArgs e)
        {
            if (gParent == null || gCanvasScale == null)
            {
                return;
            }

            // Recomputes the plot range now on screen: canvas X 0 to width + 1 and Y 0 to height +
            // 1, one pixel beyond the edge, converted to plot units.
            double DrawLeft = gCanvasScale.GetCanvasToPlotX(0);
            double DrawRight = gCanvasScale.GetCanvasToPlotX(gParent.Width + 1);
            double DrawTop = gCanvasScale.GetCanvasToPlotY(0);
            double DrawBottom = gCanvasScale.GetCanvasToPlotY(gParent.Height + 1);

            //位置を同期する。

            CanvasScaleChangedV(MesBarV1, DrawTop, DrawBottom);
            // Each bar keeps its plot coordinate and only its extent changes. After a zoom or
            // scroll, a bar therefore still marks the same data value while reaching across the
            // whole visible range. The cursors are left to ResizeCursor.
            CanvasScaleChangedV(MesBarV2, DrawTop, DrawBottom);
            CanvasScaleChangedH(MesBarH1, DrawLeft, DrawRight);
            CanvasScaleChangedH(MesBarH2, DrawLeft, DrawRight);
            CanvasScaleChangedV(EditBarV1, DrawTop, DrawBottom);
            CanvasScaleChangedV(EditBarV2, DrawTop, DrawBottom);

            // The arrows follow last, since SetArrow_Pos reads the bars' new canvas positions.
            SetArrow_Pos();
        }
        #endregion

        /// <summary>
        /// 描画領域拡大率変更時カーソル位置同期
        /// </summary>
        public void ResizeCursor()
        {
            // Does for the two cursors what the scale handler does for the bars. It is not
            // subscribed to Changed, so the caller decides when the cursors are re-extended.
            if (gParent == null || gCanvasScale == null)
            {
                return;
            }

            double DrawLeft = gCanvasScale.GetCanvasToPlotX(0);
            double DrawRight = gCanvasScale.GetCanvasToPlotX(gParent.Width + 1);
            double DrawTop = gCanvasScale.GetCanvasToPlotY(0);
            double DrawBottom = gCanvasScale.GetCanvasToPlotY(gParent.Height + 1);

            //垂直ツールバーのカーソルは位置を同期する。
            CanvasScaleChangedV(CurBarV, DrawTop, DrawBottom);

            //水平ツールバーのカーソルは位置を同期する。
            CanvasScaleChangedH(CurBarH, DrawLeft, DrawRight);
        }

        /// <summary>
        /// 描画領域拡大率変更時イベント(垂直ツールバー)
        /// </summary> 
        /// <param name="_Tool">ツールバー</param>
        /// <param name="_Top">位置Top</param>
        /// <param name="_Bottom">位置Bottom</param>
        private void CanvasScaleChangedV(Utility_ToolBar _Tool, double _Top, double _Bottom)
        {
            // Start and end both take PlotStart.X, so the result is a straight vertical bar at
            // that plot X from _Top to _Bottom. This holds even if the end X had differed, as with
            // the editing bars placed by SetInitPosition.
            DblPoint Start = new DblPoint(_Tool.PlotStart.X, _Top);
            DblPoint End = new DblPoint(_Tool.PlotStart.X, _Bottom);
            _Tool.SetPlotPosition(Start, End);
        }

        /// <summary>
        /// 描画領域拡大率変更時イベント(水平ツールバー)
        /// </summary>
        /// <param name="_Tool">ツールバー</param>
        /// <param name="_Left">位置Left</param>
        /// <param name="_Right">位置Right</param>
        private void CanvasScaleChangedH(Utility_ToolBar _Tool, double _Left, double _Right)
        {
            // Likewise, the horizontal bar is levelled at its PlotStart.Y and spans _Left to
            // _Right.
            DblPoint Start = new DblPoint(_Left, _Tool.PlotStart.Y);
            DblPoint End = new DblPoint(_Right, _Tool.PlotStart.Y);
            _Tool.SetPlotPosition(Start, End);
        }

        //
        //  SetEnabled
        //
        #region "Method SetEnabled"
        /// <summary>
        /// ツールバー表示許可状態設定
        /// </summary>
        /// <param name="Tool">計測モード状態</param>
        public void SetEnabled(Utility_ToolEnabled Tool)
        {
            // Applies each flag of Tool and then calls Show once, so visibility, arrows and labels
            // are recomputed together.
            SetEnabled(9, Tool.CurBarV);
            SetEnabled(10, Tool.CurBarH);
            SetEnabled(1, Tool.MesBarV1);
            SetEnabled(2, Tool.MesBarV2);
            SetEnabled(3, Tool.MesBarH1);
            SetEnabled(4, Tool.MesBarH2);
            SetEnabled(5, Tool.EditBarV1);
            SetEnabled(6, Tool.EditBarV2);

            Show();
        }

        /// <summary>
        /// ツールバー表示許可状態設定
        /// </summary>
        /// <param name="_Id">描画属性番号</param>
        /// <param name="_Enabled">表示許可</param>
        /// <remarks>
        /// 描画属性番号によってデバイスに設定する内容が異なります。
        /// 1	: 第1ツールバー(垂直)
        /// 2	: 第2ツールバー(垂直)
        /// 3	: 第1ツールバー(水平)
        /// 4	: 第2ツールバー(水平)
        /// 5	: 第1ツールバー(垂直編集)
        /// 6	: 第2ツールバー(垂直編集)
        /// 9	: カーソル(垂直)
        /// 10	: カーソル(水平)
        /// </remarks>
        private void SetEnabled(int _Id, bool _Enabled)
        {
            // Disabling a vertical measurement bar also disables the horizontal arrow drawn
            // between the two vertical bars, and disabling a horizontal one disables the vertical
            // arrow. ShowArrowV and ShowArrowH set the arrows' ShowEnabled again from the bars at
            // the next Show, unless Resize or Deform is set.
            if (!_Enabled)
            {
                //表示不許可
                switch (_Id)
                {
                    case 9:
                        CurBarV.ShowEnabled = false;
                        break;
                    case 10:
                        CurBarH.ShowEnabled = false;
                        break;

                    case 1:
                        MesBarV1.ShowEnabled = false;
                        MesArrowH.ShowEnabled = false;
                        break;
                    case 2:
                        MesBarV2.ShowEnabled = false;
                        MesArrowH.ShowEnabled = false;
                        break;
                    case 3:
                        MesBarH1.ShowEnabled = false;
                        MesArrowV.ShowEnabled = false;
                        break;
                    case 4:
                        MesBarH2.ShowEnabled = false;
                        MesArrowV.ShowEnabled = false;
                        break;
                    case 5:
                        EditBarV1.ShowEnabled = false;
                        break;
                    case 6:
                        EditBarV2.ShowEnabled = false;
                        break;
                }
                return;
            }

            //表示許可
            switch (_Id)
            {
                // Enabling a control that was disabled moves it back to its default place through
                // SetInitPosition. Enabling one that is already enabled leaves it where it is.
                case 9:
                    if (CurBarV.ShowEnabled == false)
                    {
                        CurBarV.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    CurBarV.ShowEnabled = true;
                    break;
                case 10:
                    if (CurBarH.ShowEnabled == false)
                    {
                        CurBarH.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    CurBarH.ShowEnabled = true;
                    break;

                case 1:
                    if (MesBarV1.ShowEnabled == false)
                    {
                        MesBarV1.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    MesBarV1.ShowEnabled = true;
                    break;
                case 2:
                    if (MesBarV2.ShowEnabled == false)
                    {
                        MesBarV2.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    MesBarV2.ShowEnabled = true;
                    break;
                case 3:
                    if (MesBarH1.ShowEnabled == false)
                    {
                        MesBarH1.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    MesBarH1.ShowEnabled = true;
                    break;
                case 4:
                    if (MesBarH2.ShowEnabled == false)
                    {
                        MesBarH2.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    MesBarH2.ShowEnabled = true;
                    break;
                case 5:
                    if (EditBarV1.ShowEnabled == false)
                    {
                        EditBarV1.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    EditBarV1.ShowEnabled = true;
                    break;
                case 6:
                    if (!EditBarV2.ShowEnabled)
                    {
                        EditBarV2.ShowEnabled = true;
                        SetInitPosition(_Id);
                    }
                    EditBarV2.ShowEnabled = true;
                    break;
            }
        }
        #endregion

        //
        //  Show
        //
        #region "Method Show"
        /// <summary>
        /// ツールバー表示
        /// </summary>
        public void Show()
        {
            // Resize or Deform freezes everything: no visibility changes, and the arrows and
            // labels are not re-placed until both flags are cleared and Show runs again.
            if (gHideStatus.Resize || gHideStatus.Deform)
            {
                return;
            }

            // ShowTypeMesBarV has no initializer, so it starts at the enum's default value, while
            // the other two start at enSelected. enAnyTime shows a bar whenever it is enabled;
            // every other value also hides it while UnSelected is set.
            switch (ShowTypeMesBarV)
            {
                case ShowType.enAnyTime:
                    MesBarV1.Visible = MesBarV1.ShowEnabled;
                    MesBarV2.Visible = MesBarV2.ShowEnabled;
                    break;
                case ShowType.enSelected:
                default:
                    if (gHideStatus.UnSelected)
                    {
                        MesBarV1.Visible = false;
                        MesBarV2.Visible = false;
                    }
                    else
                    {
                        MesBarV1.Visible = MesBarV1.ShowEnabled;
                        MesBarV2.Visible = MesBarV2.ShowEnabled;
                    }
                    break;
            }

            switch (ShowTypeMesBarH)
            {
                case ShowType.enAnyTime:
                    MesBarH1.Visible = MesBarH1.ShowEnabled;
                    MesBarH2.Visible = MesBarH2.ShowEnabled;
                    break;
                case ShowType.enSelected:
                default:
                    if (gHideStatus.UnSelected)
                    {
                        MesBarH1.Visible = false;
                        MesBarH2.Visible = false;
                    }
                    else
                    {
                        MesBarH1.Visible = MesBarH1.ShowEnabled;
                        MesBarH2.Visible = MesBarH2.ShowEnabled;
                    }
                    break;
            }

            switch (ShowTypeEditBarV)
            {
                case ShowType.enAnyTime:
                    EditBarV1.Visible = EditBarV1.ShowEnabled;
                    EditBarV2.Visible = EditBarV2.ShowEnabled;
                    break;
                case ShowType.enSelected:
                default:
                    if (gHideStatus.UnSelected)
                    {
                        EditBarV1.Visible = false;
                        EditBarV2.Visible = false;
                    }
                    else
                    {
                        EditBarV1.Visible = EditBarV1.ShowEnabled;
                        EditBarV2.Visible = EditBarV2.ShowEnabled;
                    }
                    break;
            }

            // Arrows are re-spanned from the stored ratios before ShowArrowV and ShowArrowH decide
            // their visibility, so an arrow that becomes visible appears between the bars' current
            // places. ShowHintAll runs last because the labels read the final visibility and
            // positions.
            SetArrow_Pos();
            ShowCursor();
            ShowArrowV();
            ShowArrowH();
            ShowHintAll();
        }
        #endregion

        //
        //  Hide
        //
        #region "Method Hide"
        /// <summary>
        ///  ツールバー非表示
        /// </summary>
        public void Hide()
        {
            // Hides every toolbar by id, 1 to 10, then all eight labels. ShowEnabled flags are
            // kept, so a later Show brings back exactly the enabled controls.
            Hide(9);
            Hide(10);
            Hide(1);
            Hide(2);
            Hide(3);
            Hide(4);
            Hide(5);
            Hide(6);
            Hide(7);
            Hide(8);

            HintMesBarV1.Visible = false;
            HintMesBarV2.Visible = false;
            HintMesBarH1.Visible = false;
            HintMesBarH2.Visible = false;
            HintMesArrowV.Visible = false;
            HintMesArrowH.Visible = false;
            HintEditBarV1.Visible = false;
            HintEditBarV2.Visible = false;
        }

        /// <summary>
        /// ツールバー非表示
        /// </summary>
        /// <param name="_Id">描画属性番号</param>
        private void Hide(int _Id)
        {
            // Only ids 1 to 10 are valid: GetTool returns null for anything else, and the next
            // line would then throw a NullReferenceException.
            Utility_ToolBar Tool = GetTool(_Id);
            Tool.Visible = false;
        }
        #endregion

        /// <summary>
        /// カーソル表示
        /// </summary>
        public void ShowCursor()
        {
            // The vertical cursor follows ShowEnabled alone. The horizontal one is also kept
            // hidden while OutOfArea is set.
            if (gHideStatus.Resize || gHideStatus.Deform || CursorHide)
            {
                return;
            }

            CurBarV.Visible = CurBarV.ShowEnabled;
            if (gHideStatus.OutOfArea)
            {
                CurBarH.Visible = false;
                return;
            }
            CurBarH.Visible = CurBarH.ShowEnabled;
        }

        /// <summary>
        //  カーソル非表示
        /// </summary>
        public void HideCursor()
        {
            // Hides the cursors without changing ShowEnabled or CursorHide, so a later Show or
            // ShowCursor can bring them back.
            CurBarV.Visible = false;
            CurBarH.Visible = false;
        }

        /// <summary>
        /// 表示ラベル表示
        /// </summary>
        public void ShowHintAll()
        {
            // Each ShowHint routine decides for itself whether its label is shown, so this
            // refreshes all eight in turn.
            ShowHintBarV1();
            ShowHintBarV2();
            ShowHintBarH1();
            ShowHintBarH2();
            ShowHintArrowV();
            ShowHintArrowH();
            ShowHintEditBarV1();
            ShowHintEditBarV2();
        }

        //
        //  ToolBarV1
        //
        #region "Method OnMesBarV1"
        /// <summary>
        /// 垂直ツールバー1表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnMesBarV1(object sender, EventArgs e)
        {
            // A move, resize or visibility change of the first vertical bar changes the horizontal
            // arrow's span and this bar's label, so both are refreshed.
            ShowArrowH();
            ShowHintBarV1();
        }

        /// <summary>
        /// 垂直ツールバー1表示ラベル表示
        /// </summary>
        private void ShowHintBarV1()
        {
            // The label needs the bar enabled and visible, and either the shared VerticalShow or
            // VerticalShowV1; otherwise it is hidden.
            if (!MesBarV1.ShowEnabled || !MesBarV1.Visible || !(gVerticalShow || gVerticalShowV1))
            {
                HintMesBarV1.Visible = false;
                return;
            }

            // The text is the bar's plot X converted to a data value and formatted with the
            // application's hint digit format string.
            string src = gCanvasScale.GetPlotToDataX(MesBarV1.PlotStart.X).ToString(AppInfo.AppSetting.GetHintDigit());

            // When SetText returns false the method stops here, leaving the label's position and
            // visibility unchanged.
            if (!HintMesBarV1.SetText(src))
            {
                return;
            }

            // With both bars visible, the left bar's label goes to its left and the other label to
            // its right, so the labels sit outside the pair. With bars at X 180 and 220, labels 40
            // wide and HintPosH 7, Left becomes 133 and 227. This branch also moves MesBarV2's
            // label.
            if (MesBarV2.Visible)
            {
                if (MesBarV1.Left <= MesBarV2.Left)
                {
                    HintMesBarV1.Left = (int)(MesBarV1.CanvasStart.X - HintMesBarV1.Width - HintPosH);
                    HintMesBarV2.Left = (int)(MesBarV2.CanvasStart.X + HintPosH);
                }
                else
                {
                    HintMesBarV1.Left = (int)(MesBarV1.CanvasStart.X + HintPosH);
                    HintMesBarV2.Left = (int)(MesBarV2.CanvasStart.X - HintMesBarV2.Width - HintPosH);
                }
            }
            else
            {
                // When the first bar is alone, its label goes on its left side.
                HintMesBarV1.Left = (int)(MesBarV1.CanvasStart.X - HintMesBarV1.Width - HintPosH);
            }

            // Every vertical bar label sits at the same height, HintPosV pixels from the top, and
            // BringToFront keeps it above the bars in the parent.
            HintMesBarV1.Top = (int)HintPosV;
            HintMesBarV1.Visible = true;
            HintMesBarV1.BringToFront();
        }
        #endregion

        //
        //  ToolBarV2
        //
        #region "Method OnMesBarV2"
        /// <summary>
        /// 垂直ツールバー2表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnMesBarV2(object sender, EventArgs e)
        {
            // Mirrors OnMesBarV1 for the second vertical bar.
            ShowArrowH();
            ShowHintBarV2();
        }

        /// <summary>
        /// 垂直ツールバー2表示ラベル表示
        /// </summary>
        private void ShowHintBarV2()
        {
            if (!MesBarV2.ShowEnabled || !MesBarV2.Visible || !(gVerticalShow || gVerticalShowV2))
            {
                HintMesBarV2.Visible = false;
                return;
            }

            string src = gCanvasScale.GetPlotToDataX(MesBarV2.PlotStart.X).ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintMesBarV2.SetText(src))
            {
                return;
            }

            // Same pairing rule as ShowHintBarV1, seen from the second bar. When this bar is
            // alone, its label goes on its right side.
            if (MesBarV1.Visible)
            {
                if (MesBarV1.Left <= MesBarV2.Left)
                {
                    HintMesBarV1.Left = (int)(MesBarV1.CanvasStart.X - HintMesBarV1.Width - HintPosH);
                    HintMesBarV2.Left = (int)(MesBarV2.CanvasStart.X + HintPosH);
                }
                else
                {
                    HintMesBarV1.Left = (int)(MesBarV1.CanvasStart.X + HintPosH);
                    HintMesBarV2.Left = (int)(MesBarV2.CanvasStart.X - HintMesBarV2.Width - HintPosH);
                }
            }
            else
            {
                HintMesBarV2.Left = (int)(MesBarV2.CanvasStart.X + HintPosH);
            }

            HintMesBarV2.Top = (int)HintPosV;
            HintMesBarV2.Visible = true;
            HintMesBarV2.BringToFront();
        }
        #endregion

        //
        //  ToolBarH1
        //
        #region "Method OnMesBarH1"
        /// <summary>
        /// 水平ツールバー1表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnMesBarH1(object sender, EventArgs e)
        {
            // A horizontal bar change affects the vertical arrow, which spans between the two
            // horizontal bars, and this bar's label.
            ShowArrowV();
            ShowHintBarH1();
        }

        /// <summary>
        /// 水平ツールバー1表示ラベル表示
        /// </summary>
        private void ShowHintBarH1()
        {
            if (gParent == null)
            {
                return;
            }

            // Unlike the vertical labels, this one depends only on the bar's visibility, with no
            // ShowEnabled or VerticalShow test.
            if (!MesBarH1.Visible)
            {
                HintMesBarH1.Visible = false;
                return;
            }

            // Shows the bar's plot Y converted to a data value.
            string src = gCanvasScale.GetPlotToDataY(MesBarH1.PlotStart.Y).ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintMesBarH1.SetText(src))
            {
                return;
            }

            // The label goes at the right edge, inset by twice HintPosH, and is centred on the
            // bar's Y. For a 400-pixel parent, a 50-wide label and a bar at Y 135, Left is 400 -
            // 50 - 14 = 336 and Top is 135 - 15 / 2 = 128, since the half height rounds down to 7.
            HintMesBarH1.Left = (int)(gParent.Width - HintMesBarH1.Width - HintPosH * 2);
            HintMesBarH1.Top = (int)(MesBarH1.CanvasStart.Y - HintMesBarH1.Height / 2);
            HintMesBarH1.Visible = true;
            HintMesBarH1.BringToFront();
        }
        #endregion

        //
        //  ToolBarH2
        //
        #region "Method OnMesBarH2"
        /// <summary>
        /// 水平ツールバー2表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnMesBarH2(object sender, EventArgs e)
        {
            // Mirrors OnMesBarH1 for the second horizontal bar.
            ShowArrowV();
            ShowHintBarH2();
        }

        /// <summary>
        /// 水平ツールバー2表示ラベル表示
        /// </summary>
        private void ShowHintBarH2()
        {
            if (gParent == null)
            {
                return;
            }

            if (!MesBarH2.Visible)
            {
                HintMesBarH2.Visible = false;
                return;
            }

            // Same data conversion and right-edge placement as ShowHintBarH1.
            string src = gCanvasScale.GetPlotToDataY(MesBarH2.PlotStart.Y).ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintMesBarH2.SetText(src))
            {
                return;
            }

            HintMesBarH2.Left = (int)(gParent.Width - HintMesBarH2.Width - HintPosH * 2);
            HintMesBarH2.Top = (int)(MesBarH2.CanvasStart.Y - HintMesBarH2.Height / 2);
            HintMesBarH2.Visible = true;
            HintMesBarH2.BringToFront();
        }
        #endregion

        //
        //  ToolArrowV
        //
        #region "Method OnMouseMoveArrowV"
        /// <summary>
        /// 垂直矢印マウス移動時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        protected virtual void OnMouseMoveArrowV(object sender, MouseEventArgs e)
        {
            // Stores the dragged arrow's X as a fraction of the parent width, so later
            // SetArrow_Pos calls keep it there; X 40 on a 400 width gives 0.1. The label then
            // follows the arrow.
            if (gParent != null)
            {
                MesArrowV_Ratio = MesArrowV.CanvasStart.X / gParent.Width;
            }
            ShowHintArrowV();
        }

        /// <summary>
        /// 垂直矢印表示
        /// </summary>
        private void ShowArrowV()
        {
            if (gHideStatus.Resize || gHideStatus.Deform)
            {
                return;
            }

            // The arrow needs both horizontal bars enabled and visible. Otherwise it is hidden,
            // its ShowEnabled is cleared, and the label is refreshed so it hides too.
            if (!MesBarH1.ShowEnabled || !MesBarH1.Visible ||
                !MesBarH2.ShowEnabled || !MesBarH2.Visible)
            {
                MesArrowV.Visible = false;
                MesArrowV.ShowEnabled = false;
                ShowHintArrowV();
                return;
            }

            MesArrowV.Visible = true;
            MesArrowV.ShowEnabled = true;

            // The first display places the arrow at its default 5 % ratio. Afterwards it keeps its
            // current X and is re-spanned between the horizontal bars' present Y values.
            if (!MesArrowV_Init)
            {
                SetInitPosition(7);
                MesArrowV_Init = true;
            }
            else
            {
                SetArrowV_Pos(MesArrowV.CanvasStart.X);
            }

            ShowHintArrowV();
        }

        /// <summary>
        /// 垂直矢印表示ラベル表示
        /// </summary>
        private void ShowHintArrowV()
        {
            if (!MesArrowV.Visible)
            {
                HintMesArrowV.Visible = false;
                return;
            }

            // The label shows the distance between the two horizontal bars in data units as an
            // absolute value, so bar order doesn't matter: data Y values 3.5 and 1.25 give 2.25.
            string src = Math.Abs(gCanvasScale.GetPlotToDataY(MesBarH1.PlotStart.Y)
                - gCanvasScale.GetPlotToDataY(MesBarH2.PlotStart.Y)).ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintMesArrowV.SetText(src))
            {
                return;
            }

            SetHintArrowV_Pos();

            HintMesArrowV.Visible = true;
            HintMesArrowV.BringToFront();
        }

        /// <summary>
        /// 垂直矢印表示ラベル表示位置合わせ
        /// </summary>
        private void SetHintArrowV_Pos()
        {
            // The label sits HintPosH pixels right of the arrow line and is centred vertically on
            // the arrow's span within the drawing area.
            HintMesArrowV.Left = (int)(MesArrowV.CanvasStart.X + HintPosH);
            int Start;
            int End;
            // Start and End are ordered so Start is the smaller Y, whichever end of the arrow is
            // which.
            if (MesArrowV.CanvasStart.Y <= MesArrowV.CanvasEnd.Y)
            {
                Start = (int)MesArrowV.CanvasStart.Y;
                End = (int)MesArrowV.CanvasEnd.Y;
            }
            else
            {
                End = (int)MesArrowV.CanvasStart.Y;
                Start = (int)MesArrowV.CanvasEnd.Y;
            }

            // Top and Bottom are the scale's drawing area in canvas pixels.
            int Top = gCanvasScale.Y;
            int Bottom = gCanvasScale.Y + gCanvasScale.Height;

            // An arrow lying wholly above the area hides the label. One that starts above the area
            // and ends inside it has Start raised to Top, and any End past Bottom is lowered to
            // Bottom. Start -40 and End 100 with the area at 0 to 300 give a centre of 50.
            if (Start < Top && End < Top)
            {
                HintMesArrowV.Visible = false;
                return;
            }
            if (Start < Top && End <= Bottom)
            {
                Start = Top;
            }
            if (Start < Top && End > Bottom)
            {
                End = Bottom;
            }
            if (Start >= Top && End > Bottom)
            {
                End = Bottom;
            }
            if (Start >= Bottom && End > Bottom)
            {
                HintMesArrowV.Visible = false;
                return;
            }

            // Centres the label on the remaining span by subtracting half of a 15-pixel label
            // height; with Start 135 and End 165, Top is 150 - 7 = 143.
            HintMesArrowV.Top = (Start + End) / 2 - HintMesArrowH.Height / 2;
        }

        /// <summary>
        /// 垂直矢印表示位置合わせ
        /// </summary>
        /// <param name="X"></param>
        private void SetArrowV_Pos(double X)
        {
            // The arrow runs from the smaller to the larger Y of the two horizontal bars at the
            // given X, and equal Y values take the first branch.
            if (MesBarH1.CanvasStart.Y >= MesBarH2.CanvasStart.Y)
            {
                MesArrowV.SetCanvasPosition(new DblPoint(X, MesBarH2.CanvasStart.Y),
                        new DblPoint(X, MesBarH1.CanvasStart.Y));
                return;
            }
            MesArrowV.SetCanvasPosition(new DblPoint(X, MesBarH1.CanvasStart.Y),
                    new DblPoint(X, MesBarH2.CanvasStart.Y));
        }
        #endregion

        //
        //  ToolArrowH
        //
        #region "Method OnMouseMoveArrowH"
        /// <summary>
        /// 水平矢印マウス移動時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        protected virtual void OnMouseMoveArrowH(object sender, MouseEventArgs e)
        {
            // Stores the dragged arrow's Y as a fraction of the parent height; Y 270 on height 300
            // gives 0.9.
            if (gParent != null)
            {
                MesArrowH_Ratio = MesArrowH.CanvasStart.Y / gParent.Height;
            }
            ShowHintArrowH();
        }

        /// <summary>
        /// 水平矢印表示
        /// </summary>
        private void ShowArrowH()
        {
            if (gHideStatus.Resize || gHideStatus.Deform)
            {
                return;
            }

            // The arrow needs both vertical bars enabled and visible. It also needs at least one
            // of VerticalShow, VerticalShowV1 or VerticalShowV2 to be on.
            if (!MesBarV1.ShowEnabled || !MesBarV1.Visible ||
                    !MesBarV2.ShowEnabled || !MesBarV2.Visible ||
                    !(gVerticalShow || gVerticalShowV1 || gVerticalShowV2))
            {
                MesArrowH.Visible = false;
                MesArrowH.ShowEnabled = false;
                return;
            }

            MesArrowH.Visible = true;
            MesArrowH.ShowEnabled = true;

            // The first display uses the 95 % default ratio. Later displays keep the current Y and
            // re-span between the vertical bars.
            if (!MesArrowH_Init)
            {
                SetInitPosition(8);
                MesArrowH_Init = true;
            }
            else
            {
                SetArrowH_Pos(MesArrowH.CanvasStart.Y);
            }

            ShowHintArrowH();
        }

        /// <summary>
        /// 水平矢印表示ラベル表示
        /// </summary>
        private void ShowHintArrowH()
        {
            if (!MesArrowH.Visible)
            {
                HintMesArrowH.Visible = false;
                return;
            }

            // Shows the distance between the two vertical bars in data units, as an absolute
            // value.
            string src = Math.Abs(gCanvasScale.GetPlotToDataX(MesBarV1.PlotStart.X)
                    - gCanvasScale.GetPlotToDataX(MesBarV2.PlotStart.X)).ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintMesArrowH.SetText(src))
            {
                return;
            }

            SetHintArrowH_Pos();

            HintMesArrowH.Visible = true;
            HintMesArrowH.BringToFront();
        }

        /// <summary>
        /// 水平矢印表示ラベル表示位置合わせ
        /// </summary>
        private void SetHintArrowH_Pos()
        {
            // The label goes above the arrow by one and a half label heights; 15 * 3 / 2 is 22 in
            // integer arithmetic, so an arrow at Y 285 puts the label's Top at 263.
            HintMesArrowH.Top = (int)(MesArrowH.CanvasStart.Y
                    - HintMesArrowH.Height * 3 / 2);
            int Start;
            int End;
            // Start and End are ordered by X and pulled in by CapW at each end, so the label is
            // centred between the arrow's caps rather than its endpoints.
            if (MesArrowH.CanvasStart.X <= MesArrowH.CanvasEnd.X)
            {
                Start = (int)(MesArrowH.CanvasStart.X + MesArrowH.CapW);
                End = (int)(MesArrowH.CanvasEnd.X - MesArrowH.CapW);
            }
            else
            {
                End = (int)(MesArrowH.CanvasStart.X - MesArrowH.CapW);
                Start = (int)(MesArrowH.CanvasEnd.X + MesArrowH.CapW);
            }

            // Left and Right bound the scale's drawing area in canvas pixels, and the same
            // clipping cases as in SetHintArrowV_Pos apply along X.
            int Left = gCanvasScale.X;
            int Right = gCanvasScale.X + gCanvasScale.Width;

            if (Start < Left && End < Left)
            {
                HintMesArrowH.Visible = false;
                return;
            }
            if (Start < Left && End <= Right)
            {
                Start = Left;
            }
            if (Start < Left && End > Right)
            {
                End = Right;
            }
            if (Start >= Left && End > Right)
            {
                End = Right;
            }
            if (Start >= Right && End > Right)
            {
                HintMesArrowH.Visible = false;
                return;
            }

            // Centres the label on the span: with Start 184, End 216 and a 30-wide label, Left is
            // (184 + 216 - 30) / 2 = 185.
            HintMesArrowH.Left = (Start + End - HintMesArrowH.Width) / 2;
        }

        /// <summary>
        /// 水平矢印表示位置合わせ
        /// </summary>
        /// <param name="Y"></param>
        private void SetArrowH_Pos(double Y)
        {
            // The arrow runs from the smaller to the larger X of the two vertical bars at the
            // given Y, and equal X values take the first branch.
            if (MesBarV1.CanvasStart.X <= MesBarV2.CanvasStart.X)
            {
                MesArrowH.SetCanvasPosition(new DblPoint(MesBarV1.CanvasStart.X, Y),
                        new DblPoint(MesBarV2.CanvasStart.X, Y));
                return;
            }
            MesArrowH.SetCanvasPosition(new DblPoint(MesBarV2.CanvasStart.X, Y),
                    new DblPoint(MesBarV1.CanvasStart.X, Y));
        }
        #endregion

        //
        //  ToolBarEditV1
        //
        #region "Method OnEditBarV1"
        /// <summary>
        /// ツールバー(垂直編集)1表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnEditBarV1(object sender, EventArgs e)
        {
            // Editing bars have no arrow, so only the label is refreshed.
            ShowHintEditBarV1();
        }

        /// <summary>
        /// ツールバー(垂直編集)1表示ラベル表示
        /// </summary>
        private void ShowHintEditBarV1()
        {
            // The label is shown only when the bar is enabled and visible and EditVerticalShow is
            // on.
            if (!EditBarV1.ShowEnabled || !EditBarV1.Visible || !gEditVerticalShow)
            {
                HintEditBarV1.Visible = false;
                return;
            }

            // Unlike the measurement labels, this shows the absolute value of the bar's data X, so
            // a bar at data X -2.5 reads 2.5.
            string src = Math.Abs(gCanvasScale.GetPlotToDataX(EditBarV1.PlotStart.X))
                    .ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintEditBarV1.SetText(src))
            {
                return;
            }
            // The label goes to the left of its bar at the HintPosV height; with the bar at X 180,
            // a 40-wide label and HintPosH 7, Left is 133.
            HintEditBarV1.Left = (int)(EditBarV1.CanvasStart.X - HintEditBarV1.Width - HintPosH);
            HintEditBarV1.Top = (int)HintPosV;
            HintEditBarV1.Visible = true;
            HintEditBarV1.BringToFront();
        }
        #endregion

        //
        //  ToolsBarEditV2
        //
        #region "Method OnEditBarV2"
        /// <summary>
        /// ツールバー(垂直編集)2表示変更時イベント
        /// </summary>
        /// <param name="sender" />
        /// <param name="e" />
        private void OnEditBarV2(object sender, EventArgs e)
        {
            // Mirrors OnEditBarV1 for the second editing bar.
            ShowHintEditBarV2();
        }

        /// <summary>
        /// ツールバー(垂直編集)2表示ラベル表示
        /// </summary>
        private void ShowHintEditBarV2()
        {

            if (!EditBarV2.ShowEnabled || !EditBarV2.Visible || !gEditVerticalShow)
            {
                HintEditBarV2.Visible = false;
                return;
            }

            // Same absolute data X and left-side placement as the first editing label.
            string src = Math.Abs(gCanvasScale.GetPlotToDataX(EditBarV2.PlotStart.X))
                    .ToString(AppInfo.AppSetting.GetHintDigit());

            if (!HintEditBarV2.SetText(src))
            {
                return;
            }

            HintEditBarV2.Left = (int)(EditBarV2.CanvasStart.X - HintEditBarV2.Width - HintPosH);
            HintEditBarV2.Top = (int)HintPosV;
            HintEditBarV2.Visible = true;
            HintEditBarV2.BringToFront();
        }
        #endregion

        //
        //  SetArrow_Pos
        //
        #region "Method SetArrow_Pos"
        /// <summary>
        /// 矢印表示位置合わせ
        /// </summary>
        private void SetArrow_Pos()
        {
            // Turns the stored ratios back into canvas positions against the current parent size,
            // then re-centres both arrow labels on the new spans; ratio 0.95 on height 300 gives Y
            // 285. It runs from Show, SetSyncPosition and the scale handler, and needs gParent to
            // be set.
            SetArrowV_Pos(gParent.Width * MesArrowV_Ratio);
            SetArrowH_Pos(gParent.Height * MesArrowH_Ratio);
            SetHintArrowV_Pos();
            SetHintArrowH_Pos();
        }
        #endregion
    }
}
