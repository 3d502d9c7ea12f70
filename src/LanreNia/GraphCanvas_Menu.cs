/*
 * Connects a graph canvas to an external menu and message panel, keeping menu state in step with
 * what is shown and selected. InitMenu attaches a canvas handler to each menu event, then starts
 * the menu disabled. SetMenuEnabled switches between the no-graph layout and the graph layout, and
 * SetMenu enables or disables selection-dependent entries. CancelMenu and MenuCheck keep at most
 * one Edit, Shape or Syncro entry checked. SetMenuCloseColor recolours one group's close button
 * from those check states. The message helpers show text, relayout on visibility changes, and
 * write logs together with the current per-graph sizes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// グラフ描画用のパネル
    /// </summary>
    public partial class GraphCanvas : Panel, IDisposable
    {
        #region 外部から利用可能なメソッド
        /// <summary>
        /// メニュークラスの初期化
        /// </summary>
        /// <param name="Menu">GraphMenuインスタンス</param>
        public void InitMenu(GraphMenu Menu)
        {
            // When Menu is null, nothing is assigned or subscribed, and gMenu keeps whatever it
            // already referred to.
            if (Menu != null)
            {
                this.gMenu = Menu;
                // Initializaion runs before any handler is attached, so nothing the menu raises
                // while initialising reaches the canvas handlers. Each call of InitMenu adds every
                // handler again with +=, so calling it twice on one menu makes each handler run
                // twice per event.
                this.gMenu.Initializaion();

                //ファイルメニュー
                this.gMenu.ClickFileOpening += OnFileOpening;
                // Each group follows the same pattern: an Opening and a Closed handler for the
                // group itself, then one handler per item.
                this.gMenu.ClickFileClosed += OnFileClosed;
                this.gMenu.ClickFileRead += OnFileRead;
                this.gMenu.ClickFileWrite += OnFileWrite;
                this.gMenu.ClickFileClose += OnFileClose;

                //選択メニュー
                this.gMenu.ClickSelectOpening += OnSelectOpening;
                this.gMenu.ClickSelectClosed += OnSelectClosed;
                this.gMenu.ClickSelectAll += OnSelectAll;
                this.gMenu.ClickSelectMinimize += OnSelectMinimize;
                this.gMenu.ClickSelectRemove += OnSelectRemove;
                this.gMenu.ClickSelectComb += OnSelectComb;
                this.gMenu.ClickSelectUnComb += OnSelectUnComb;
                this.gMenu.ClickSelectAutoCol += OnSelectAutoCol;
                this.gMenu.ClickSelectSyncOn += OnSelectSyncOn;
                this.gMenu.ClickSelectSyncOff += OnSelectSyncOff;

                //編集メニュー
                this.gMenu.ClickEditOpening += OnEditOpening;
                this.gMenu.ClickEditClosed += OnEditClosed;
                // Each of the three sub-options of Remove (1L, 1R, 12) gets both a Click and a
                // Changed handler, alongside the Click and Closed handlers of the parent entry;
                // Fill, Write and Copy below repeat this shape.
                this.gMenu.ClickEditRemove += OnEditRemoveClick;
                this.gMenu.ClosedEditRemove += OnEditRemoveClosed;
                this.gMenu.ClickEditRemove1L += OnEditRemoveClick1L;
                this.gMenu.ChangedEditRemove1L += OnEditRemove1L;
                this.gMenu.ClickEditRemove1R += OnEditRemoveClick1R;
                this.gMenu.ChangedEditRemove1R += OnEditRemove1R;
                this.gMenu.ClickEditRemove12 += OnEditRemoveClick12;
                this.gMenu.ChangedEditRemove12 += OnEditRemove12;

                //編集メニュー
                this.gMenu.ClickEditFill += OnEditFillClick;
                this.gMenu.ClosedEditFill += OnEditFillClosed;
                this.gMenu.ClickEditFill1L += OnEditFillClick1L;
                this.gMenu.ChangedEditFill1L += OnEditFill1L;
                this.gMenu.ClickEditFill1R += OnEditFillClick1R;
                this.gMenu.ChangedEditFill1R += OnEditFill1R;
                this.gMenu.ClickEditFill12 += OnEditFillClick12;
                this.gMenu.ChangedEditFill12 += OnEditFill12;

                //編集メニュー
                this.gMenu.ClickEditWrite += OnEditWriteClick;
                this.gMenu.ClosedEditWrite += OnEditWriteClosed;
                this.gMenu.ClickEditWrite1L += OnEditWriteClick1L;
                this.gMenu.ChangedEditWrite1L += OnEditWrite1L;
                this.gMenu.ClickEditWrite1R += OnEditWriteClick1R;
                this.gMenu.ChangedEditWrite1R += OnEditWrite1R;
                this.gMenu.ClickEditWrite12 += OnEditWriteClick12;
                this.gMenu.ChangedEditWrite12 += OnEditWrite12;

                //編集メニュー
                this.gMenu.ClickEditCopy += OnEditCopyClick;
                this.gMenu.ClosedEditCopy += OnEditCopyClosed;
                this.gMenu.ClickEditCopy1L += OnEditCopyClick1L;
                this.gMenu.ChangedEditCopy1L += OnEditCopy1L;
                this.gMenu.ClickEditCopy1R += OnEditCopyClick1R;
                this.gMenu.ChangedEditCopy1R += OnEditCopy1R;
                this.gMenu.ClickEditCopy12 += OnEditCopyClick12;
                // The event name ChangednEditCopy12 is used exactly as the menu declares it;
                // renaming either side breaks this subscription.
                this.gMenu.ChangednEditCopy12 += OnEditCopy12;

                // Origin only has two Click handlers and no Closed or Changed handlers;
                // ClickEditOrigin5 is routed to OnEditOriginClick1.
                this.gMenu.ClickEditOrigin += OnEditOriginClick;
                this.gMenu.ClickEditOrigin5 += OnEditOriginClick1;

                //表示メニュー
                this.gMenu.ClickDispOpening += OnDispOpening;
                this.gMenu.ClickDispClosed += OnDispClosed;
                this.gMenu.ClickDispMarker += OnDispMarker;
                this.gMenu.ClickDispCursorH += OnDispCurBarH;
                this.gMenu.ClickDispCursorV += OnDispCurBarV;
                this.gMenu.ClickDispHint += OnDispHint;
                this.gMenu.ClickDispGrid += OnDispGrid;
                // The Reset entry is wired to OnDispReDraw.
                this.gMenu.ClickDispReset += OnDispReDraw;

                //スクロールメニュー
                this.gMenu.ClickScrollOpening += OnScrollOpening;
                this.gMenu.ClickScrollClosed += OnScrollClosed;
                this.gMenu.ClickScrollH += OnScrollH;
                this.gMenu.ClickScrollV += OnScrollV;

                //計測メニュー
                this.gMenu.ClickMesOpening += OnMesOpening;
                this.gMenu.ClickMesClosed += OnMesClosed;
                this.gMenu.ClickMesBarV += OnMesBarV;
                this.gMenu.ClickMesBarH += OnMesBarH;
                this.gMenu.ClickMesNearest += OnMesNearest;

                //コピーメニュー
                this.gMenu.ClickCopyOpening += OnCopyOpening;
                this.gMenu.ClickCopyClosed += OnCopyClosed;
                this.gMenu.ClickCopyData += OnCopyData;
                this.gMenu.ClickCopyBmp += OnCopyBmp;
                this.gMenu.ClickCopyPaste += OnCopyPaste;

                //図形描画メニュー
                this.gMenu.ClickShapeOpening += OnShapeOpening;
                this.gMenu.ClickShapeClosed += OnShapeClosed;
                this.gMenu.ClickShapeLineFit += OnShapeLineFit;
                this.gMenu.ClickShapeExpFit += OnShapeExpFit;
                this.gMenu.ClickShapeRectMemo += OnShapeRectMemo;
                this.gMenu.ClickShapeLine += OnShapeLine;
                this.gMenu.ClickShapeCircle += OnShapeCircle;
                this.gMenu.ClickShapeAreaSelect += OnShapeAreaSelect;
                this.gMenu.ClickShapeAreaRemove += OnShapeAreaRemove;

                //連動同期メニュー
                this.gMenu.ClickSyncroOpening += OnSyncroOpening;
                this.gMenu.ClickSyncroClosed += OnSyncroClosed;
                this.gMenu.ClickSyncroPlay += OnSyncroPlay;
                this.gMenu.ClickSyncroPause += OnSyncroPause;
                this.gMenu.ClickSyncroInfo += OnSyncroInfo;
                this.gMenu.ClickSyncroApp += OnSyncroApp;

                //情報表示メニュー
                this.gMenu.ClickInfoOpening += OnInfoOpening;
                this.gMenu.ClickInfoClosed += OnInfoClosed;

                //言語切替メニュー
                this.gMenu.ClickLangOpening += OnLangOpening;
                this.gMenu.ClickLangClosed += OnLangClosed;
                this.gMenu.ClickLangJpn += OnLangJpn;
                this.gMenu.ClickLangEng += OnLangEng;

                //メニューを無効にしておく。グラフ描画（All clear含む）で有効にする
                SetMenuEnabled(false);
            }
        }

        /// <summary>
        /// メニュー有効/無効の一括設定
        /// </summary>
        /// <param name="_Enabled">有効の場合True, 無効の場合False</param>
        public void SetMenuEnabled(bool _Enabled)
        {
            //以下の順序で表示は決まっている。

            //メニューの有効化or無効化
            if (_Enabled)
            {
                //グラフ表示状態
                //メニューを有効化
                this.gMenu.Enabled = true;

                // Graph-shown state: the whole menu is enabled, and File, Copy, Syncro and Info
                // are passed to SetEnabled with true.
                this.gMenu.SetEnabled(gMenu.File, true);
                this.gMenu.SetEnabled(gMenu.Copy, true);
                this.gMenu.SetEnabled(gMenu.Syncro, true);
                this.gMenu.SetEnabled(gMenu.Info, true);

                // SetMenu must come after gMenu.Enabled is set to true, because SetMenu does
                // nothing while the menu is disabled.
                SetMenu();
            }
            else
            {
                //グラフ非表示状態（初期化直後）
                //メニュー全体を無効化
                this.gMenu.Enabled = false;

                //指定したサブメニューを有効化
                this.gMenu.File.Enabled = true;
                // Order matters here: the group is enabled first, then SetEnabled(..., false) is
                // applied to it, and only afterwards are single children switched back on;
                // reversing the steps would let SetEnabled override the re-enabled entries.
                this.gMenu.SetEnabled(gMenu.File, false);
                // Children are matched by their Text, so these constants must equal the entries'
                // current display text for the lookup to find them. Without a graph, File keeps
                // only Read and Close usable.
                this.gMenu.File.Child.Find(x => x.Text == CanvasMenu.MenuFileRead).Enabled = true;
                this.gMenu.File.Child.Find(x => x.Text == CanvasMenu.MenuFileClose).Enabled = true;

                // Copy keeps only Paste usable while no graph is shown.
                this.gMenu.Copy.Enabled = true;
                this.gMenu.SetEnabled(gMenu.Copy, false);
                this.gMenu.Copy.Child.Find(x => x.Text == CanvasMenu.MenuCopyPaste).Enabled = true;

                // Syncro keeps only the App entry usable while no graph is shown.
                this.gMenu.Syncro.Enabled = true;
                this.gMenu.SetEnabled(gMenu.Syncro, false);
                this.gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp).Enabled = true;

                // Info is enabled as a group, but no child is switched back on after SetEnabled.
                this.gMenu.Info.Enabled = true;
                this.gMenu.SetEnabled(gMenu.Info, false);

                // グラフ非表示状態チェックONにするメニュー
                this.gMenu.ClearCheckOn();
                // ClearCheckOn runs first, so these assignments restore the display toggles from
                // GraphInfo and the nearest-point toggle from gMesNearest. Without that order, the
                // clear would wipe them out.
                this.gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispMarker).CheckOn = GraphInfo.MarkerEnabled;
                this.gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispCurBarH).CheckOn = GraphInfo.CursorHEnabled;
                this.gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispCurBarV).CheckOn = GraphInfo.CursorVEnabled;
                this.gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispHint).CheckOn = GraphInfo.HintEnabled;
                this.gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispGrid).CheckOn = GraphInfo.GridEnabled;
                this.gMenu.Measure.Child.Find(x => x.Text == CanvasMenu.MenuMesNearest).CheckOn = gMesNearest;
                // The scroll entries are reset from the stored GraphInfo.ScrollDir, because
                // ClearCheckOn also cleared them.
                this.SetScrollDir(GraphInfo.ScrollDir);

                //言語メニュー
                this.gMenu.Lang.Enabled = true;
                // The language group is made usable again and its texts are set through
                // SetMenuLanguage.
                this.SetMenuLanguage();

                //連動同期
                if(gRemote!= null)
                {
                    // ClearCheckOn removed the App check, so it is turned back on whenever gRemote
                    // is present.
                    this.gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp).CheckOn = true;
                }
            }
            // Runs in both branches, after every check state has been settled, because the close
            // colours are derived from CheckOn values.
            SetMenuCloseColor();
        }

        /// <summary>
        /// 場合によって取り消しにしたいメニューのイベント
        /// </summary>
        public void SetMenu()
        {
            // Returns without changes when there is no menu or the menu is disabled, so entries
            // set up for the no-graph state are left alone.
            if (gMenu != null && gMenu.Enabled)
            {
                //ファイル出力メニュー
                List<CheckButton> sh1 = new List<CheckButton>()
                {
                    (CheckButton)gMenu.File.Child.Find(x => x.Text == CanvasMenu.MenuFileWrite),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectMinimize),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectRemove),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectComb),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectUnComb),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectAutoCol),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectSyncOn),
                    (CheckButton)gMenu.Select.Child.Find(x => x.Text == CanvasMenu.MenuSelectSyncOff),
                    (CheckButton)gMenu.Copy.Child.Find(x => x.Text == CanvasMenu.MenuCopyData),
                    (CheckButton)gMenu.Copy.Child.Find(x => x.Text == CanvasMenu.MenuCopyBmp)
                };
                // The selection is fetched once and shared by both loops. Null and an empty list
                // are both treated as nothing selected; for example, one selected graph enables
                // all ten entries in sh1 and clears their hints.
                List<GraphPanel> li_Selected = GetSelectedGraph();
                for (int i = 0; i < sh1.Count; i++)
                {
                    // With no selection, these entries show the SelectGraphAndClick hint, while
                    // the Edit entries below show SelectGraph instead.
                    if ((li_Selected == null) || (li_Selected.Count == 0))
                    {
                        sh1[i].Enabled = false;
                        sh1[i].HintText = GraphWarning.SelectGraphAndClick;
                    }
                    else
                    {
                        sh1[i].Enabled = true;
                        sh1[i].HintText = "";
                    }
                }

                //編集メニュー
                List<CheckButton> sh2 = new List<CheckButton>()
                {
                    (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditRemove),
                    (CheckButton)gMenu.Edit.Child.Find(x => x.Text == gMenuEditFill),
                    (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditWrite),
                    (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditCopy),
                    (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditOrigin),
                };
                // The Edit entries follow the same selection rule. The Fill entry is matched
                // against gMenuEditFill rather than a CanvasMenu constant, as in every other
                // lookup of that entry in this file.
                for (int i = 0; i < sh2.Count; i++)
                {
                    if ((li_Selected == null) || (li_Selected.Count == 0))
                    {
                        sh2[i].Enabled = false;
                        sh2[i].HintText = GraphWarning.SelectGraph;
                    }
                    else
                    {
                        sh2[i].Enabled = true;
                        sh2[i].HintText = "";
                    }
                }
            }
        }

        /// <summary>
        /// クローズボタン背景色の計算
        /// </summary>
        private void SetMenuCloseColor()
        {
            // All three close colours are reset first, so at most one group is then marked. The
            // if/else-if chain stops at the first checked entry, testing Edit, then Shape, then
            // Syncro. If Edit Remove and Syncro Play were both checked, only Edit would get
            // MenuSelectColor.
            this.gMenu.Syncro.CloseColor = MenuButtonConst.TopMenuFillColor;
            this.gMenu.Edit.CloseColor = MenuButtonConst.TopMenuFillColor;
            this.gMenu.Shape.CloseColor = MenuButtonConst.TopMenuFillColor;

            // 編集メニュー
            if ((gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditRemove).CheckOn == true) ||
                (gMenu.Edit.Child.Find(x => x.Text == gMenuEditFill).CheckOn == true) ||
                (gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditWrite).CheckOn == true) ||
                (gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditCopy).CheckOn == true) ||
                (gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditOrigin).CheckOn == true))
            {
                // Any one of the five checked Edit entries marks the Edit group.
                gMenu.Edit.CloseColor = CommonColor.MenuSelectColor;
            }
            // 図形描画メニュー
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLineFit).CheckOn == true)
            {
                // Any one of the seven checked Shape entries marks the Shape group; each branch
                // sets the same colour.
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeExpFit).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeRectMemo).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLine).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeCircle).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaSelect).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaRemove).CheckOn == true)
            {
                gMenu.Shape.CloseColor = CommonColor.MenuSelectColor;
            }
            // 連動同期メニュー
            else if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn == true)
            {
                // A checked Play, Pause or App entry marks Syncro, but only when no Edit or Shape
                // entry is checked.
                gMenu.Syncro.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn == true)
            {
                gMenu.Syncro.CloseColor = CommonColor.MenuSelectColor;
            }
            else if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp).CheckOn == true)
            {
                gMenu.Syncro.CloseColor = CommonColor.MenuSelectColor;
            }
        }

        /// <summary>
        /// 該当メニュー以外のチェックを解除する
        /// </summary>
        /// <param name="Menu">該当メニュー</param>
        private void MenuCheck(string Menu)
        {
            // The text is searched in Syncro, Edit and Shape in turn, and each match calls
            // CancelMenu. If the text matches in none of them, nothing is unchecked. If it matches
            // in two groups, CancelMenu runs twice.
            CheckButton MaskBtn;

            // 連動同期メニューをグラブ
            MaskBtn = gMenu.Syncro.Child.Find(x => x.Text == Menu);
            if(MaskBtn != null)
            {
                CancelMenu(MaskBtn);
            }
                    
            // 編集メニューをグラブ
            MaskBtn = gMenu.Edit.Child.Find(x => x.Text == Menu);
            if (MaskBtn != null)
            {
                CancelMenu(MaskBtn);
            }
                
            // 図形描画をグラブ
            MaskBtn = gMenu.Shape.Child.Find(x => x.Text == Menu);
            if (MaskBtn != null)
            {
                CancelMenu(MaskBtn);
            }
        }

        /// <summary>
        /// 該当メニュー以外のチェックを解除する、位置、サイズ計算には影響しない
        /// 自動処理のみ、メニュークリック時の処理は対象外
        /// </summary>
        /// <param name="MaskBtn">該当メニュー</param>
        private void CancelMenu(CheckButton MaskBtn)
        {
            //確認対象メニュー（編集、図形描画、連動同期）
            List<CheckButton> li_CheckButton = new List<CheckButton>()
            {
                // 編集メニュー
                (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditRemove),
                (CheckButton)gMenu.Edit.Child.Find(x => x.Text == gMenuEditFill),
                (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditWrite),
                (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditCopy),
                (CheckButton)gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditOrigin),
                // 図形描画メニュー
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLineFit),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeExpFit),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeRectMemo),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLine),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeCircle),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaSelect),
                (CheckButton)gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaRemove),
                // 連動同期メニュー
                (CheckButton)gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay),
                (CheckButton)gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause),
                (CheckButton)gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp)
            };

            // 該当メニューを取り除く
            if (MaskBtn != null)
            {
                // Only the button to keep is taken out of the list. If MaskBtn is not among the
                // fifteen entries, nothing is removed and every entry is unchecked below.
                li_CheckButton.Remove(MaskBtn);
            }

            // 連動表示はクリックしても処理が走らないので、取消処理を追加する
            CheckButton btn_CheckButton = gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp);
            // App is handled separately when it is not the kept button and is still checked.
            // CancelSyncroApp runs before the loop below clears App's check, so it still sees App
            // checked.
            if (btn_CheckButton != MaskBtn && btn_CheckButton.CheckOn == true)
            {
                CancelSyncroApp();
            }

            // Every remaining Edit, Shape and Syncro entry is unchecked, which leaves at most the
            // kept button checked.
            foreach (CheckButton e in li_CheckButton)
            {
                e.CheckOn = false;
            }
            // The status is refreshed only after all checks have been cleared, so it reflects the
            // final state.
            SetStatus();
        }

        /// <summary>
        /// メッセージパネルの初期化
        /// </summary>
        /// <param name="Message">MessagePanelインスタンス</param>
        public void SetMessage(MessagePanel Message)
        {
            // A null Message leaves gMessage unchanged and adds no button or handler.
            if(Message != null)
            {
                this.gMessage = Message;

                //ログボタン
                this.gMessage.AddButton(
                    new List<string>() { CommonText.Log },
                    new List<EventHandler>() { OnLogOpen });

                //縮小パネルの設定
                this.gMessage.SmallBtn.MaxMin.Enabled = false;
                // The panel is set up in maximised layout within its current Bounds, with no
                // frame, no text padding and its min/max toggle disabled.
                this.gMessage.TextBtnPadding = false;
                this.gMessage.Frame = BorderFrameType.enNon;
                this.gMessage.Set(MaxMinLayout.enMax, this.gMessage.Bounds);

                //メッセージパネルを非表示にする
                this.gMessage.Visible = false;
                // The VisibleChanged handler is attached after the panel has been hidden, so
                // hiding it during setup does not trigger a layout pass.
                this.gMessage.MaxInnerColor = MenuButtonConst.CheckOnColor;
                this.gMessage.VisibleChanged += OnMessageVisibleChanged;
            }
        }
        #endregion 外部から利用可能なメソッド

        #region 内部だけで利用するメソッド
        /// <summary>
        /// メッセージを表示する
        /// </summary>
        private void ShowMessage(string Message)
        {
            // Text is set before the panel is shown and drawn, so the first paint already shows
            // the new message. Showing a hidden panel raises VisibleChanged and therefore a
            // relayout; showing one that is already visible does not.
            this.gMessage.Text = Message;
            this.gMessage.Visible = true;
            this.gMessage.Draw();
        }

        /// <summary>
        /// メッセージパネルのVisibleChangedイベント
        /// </summary>
        private void OnMessageVisibleChanged(object sender, EventArgs e)
        {
            // The canvas layout is recalculated whenever the message panel is shown or hidden,
            // because its visibility changes the space available.
            this.SetLayout(true, -1);
        }

        /// <summary>
        /// ログ情報の表示
        /// </summary>
        /// <param name="MenuText">メニューの名称</param>
        private void ShowFormInfo(string MenuText)
        {
            this.gFormInfo.SelectTab(MenuText);
            this.gFormInfo.Show();
            // Setting TopMost to true and then back to false brings the form to the front without
            // leaving it always on top.
            this.gFormInfo.TopMost = true;
            this.gFormInfo.TopMost = false;
        }

        /// <summary>
        /// ログ情報の追加、サイズの保持も行う
        /// </summary>
        /// <param name="e">例外クラス</param>
        /// <param name="ShowMessage">メニューの名称</param>
        private void AddLog(Exception e, string ShowMessage)
        {
            //ログ情報にグラフサイズを保持する
            SetGraphSize();

            // SetGraphSize runs first, so the log entry is recorded with the graph sizes as they
            // were when the exception occurred.
            gFormInfo.AddLog(e, ShowMessage);
        }

        /// <summary>
        /// 現在のグラフのポイントサイズ、データサイズをGraphInfoに保持する
        /// </summary>
        private void SetGraphSize()
        {
            //各グラフの全データサイズをグローバル変数に記載
            List<int> pointSize = new List<int>();
            // Both lists follow the order of gGraphPanel, so the same index refers to the same
            // graph in each. For example, two graphs with 100 and 250 points give GraphPointSize
            // [100, 250]. With no graphs, both lists are empty.
            List<int> byteSize = new List<int>();
            foreach (var g in gGraphPanel)
            {
                pointSize.Add(g.Series.PointSize);
                byteSize.Add(g.Series.ByteSize);
            }
            // The previous lists are replaced rather than appended to, so GraphInfo only ever
            // holds the latest snapshot.
            GraphInfo.GraphPointSize = pointSize;
            GraphInfo.GraphByteSize = byteSize;

        }
        #endregion 内部だけで利用するメソッド
    }
}
