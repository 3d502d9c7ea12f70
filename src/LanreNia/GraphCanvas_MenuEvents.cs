/*
 * Handles the graph canvas's context-menu events: display checks, scroll direction, measurement,
 * clipboard copy and paste, shape tools, info, language, zoom and data conversions. Most action
 * handlers wrap their work in AppInfo.AppSetting.SetProcessStart and SetProcessEnd with the same
 * tag. Some handlers only record the end when their work returns true. Menu state is read and
 * written by finding a child of a gMenu group whose Text equals a CanvasMenu constant. Conversions
 * go through OnConvert, which picks a Convert_* helper; each helper resolves target panels with
 * GetConvertTarget, converts every panel and then hands the collected tips to Convert_End.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BradeRo;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using static System.Windows.Forms.AxHost;
using LanreNia.Properties;

namespace LanreNia
{
    public partial class GraphCanvas : Panel, IDisposable
    {
        #region Reset
        /// <summary>
        /// Rebuilds every panel's canvas scale from its data and redraws. Each panel's tip is
        /// detached first and reattached at the end, so the scale changes do not act on live
        /// cursors. The method relies on gGraphPanel keeping the same order and count between the
        /// first and last loops, because tips are matched back by position.
        /// </summary>
        private void DispReDraw()
        {
            // Holds one detached tip per panel, in gGraphPanel order, so the final loop can return
            // the tip at index N to panel N.
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in gGraphPanel)
            {
                // The new tip takes a reference to the series' current canvas scale, and RemoveTip
                // is given that same scale.
                GraphTip Tip = new GraphTip
                {
                    CanvasScale = v.Series.GetCanvasScaleRef()
                };
                v.RemoveTip(Tip, Tip.CanvasScale);
                oTips.Add(Tip);
            }
            //Canvas倍率deault化 
            foreach (var v in gGraphPanel)
            {
                // Wavelet series always get the default scale. Bitmap and video series get a scale
                // fitted to the panel's Graph_Width and Graph_Height only when the Aspect setting
                // is on. Other data types are not touched in this loop; their X range is set in
                // the loops below.
                if (v.Series.DataType == DataType.enDataWavelet)
                {
                    v.Series.SetDefaultCanvasScale();
                }
                else if (v.Series.DataType == DataType.enDataBitmap || v.Series.DataType == DataType.enDataVideo)
                {
                    if (AppInfo.AppSetting.Aspect)
                    {
                        v.Series.SetImageCanvasScale(v.Graph_Width, v.Graph_Height);
                    }
                    else
                    {
                        v.Series.SetDefaultCanvasScale();
                    }
                }
            }
            //同期の最大最小取得
            List<GraphSeries> oSeries = new List<GraphSeries>();
            // Collects the series of every panel with SyncEnabled so they can be given one shared
            // X range.
            foreach (var v in gGraphPanel)
            {
                if (v.SyncEnabled)
                {
                    oSeries.Add(v.Series);
                }
            }
            //同期軸設定
            if (oSeries.Count != 0)
            {
                // One max/min pair is computed over the whole synced group and applied to each
                // synced series. Only the X pair is used here. If GetPlotMaxMin returns false, the
                // synced series keep the scales set above.
                if (Utility_Data.GetPlotMaxMin(oSeries, out double dMax, out double dMin, out double dMaxY, out double dMinY))
                {
                    foreach (var v in oSeries)
                    {
                        v.SetCanvasScaleX(dMax, dMin);
                    }
                }
            }
            //非同期軸設定
            foreach (var v in gGraphPanel)
            {
                // Non-synced panels get an X range from their own data. When Aspect is on, bitmap
                // and video panels are skipped here, so they keep the image-fitted scale set in
                // the earlier loop.
                if (!(v.SyncEnabled))
                {
                    if (AppInfo.AppSetting.Aspect)
                    {
                        if (!(v.Series.DataType == DataType.enDataBitmap || v.Series.DataType == DataType.enDataVideo))
                        {
                            v.Series.GetPlotMaxMin(out double dMax, out double dMin, out double dMaxY, out double dMinY);
                            v.Series.SetCanvasScaleX(dMax, dMin);
                        }
                    }
                    else
                    {
                        v.Series.GetPlotMaxMin(out double dMax, out double dMin, out double dMaxY, out double dMinY);
                        v.Series.SetCanvasScaleX(dMax, dMin);
                    }
                }
            }
            //軸の再設定
            SetCanvasScaleArea();
            //ビデオの再設定
            gSyncro.SyncroVideoMove(GetSyncroGraph(), GetVideoGraph());

            //カーソル再設定
            var iCount = 0;
            // Reattaches the tips in the order they were removed. Passing null as the second
            // argument differs from RemoveTip, which was given the scale.
            foreach (var v in gGraphPanel)
            {
                v.AddTip(oTips[iCount], null);
                iCount++;
            }
            //再描画
            DrawAll();
        }
        #endregion

        #region Markerが選択されているか？
        /// <summary>
        /// Reports whether the Marker display item is checked. Returns false before gMenu exists.
        /// It depends on a Disp child with the MenuDispMarker text being present.
        /// </summary>
        private bool GetMarkerEnabled()
        {
            if (gMenu == null)
            {
                return false;
            }
            else
            {
                return gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispMarker).CheckOn;
            }
        }
        #endregion

        #region Hintが選択されているか？
        /// <summary>
        /// Same lookup as GetMarkerEnabled, but for the Hint display item. Returns false while
        /// gMenu is null.
        /// </summary>
        private bool GetHintEnabled()
        {
            if (gMenu == null)
            {
                return false;
            }
            else
            {
                return gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispHint).CheckOn;
            }
        }
        #endregion

        #region Gridが選択されているか？
        /// <summary>
        /// Same lookup as GetMarkerEnabled, but for the Grid display item. Returns false while
        /// gMenu is null.
        /// </summary>
        private bool GetGridEnabled()
        {
            if (gMenu == null)
            {
                return false;
            }
            else
            {
                return gMenu.Disp.Child.Find(x => x.Text == CanvasMenu.MenuDispGrid).CheckOn;
            }
        }
        #endregion

        #region Scroll
        private void OnScrollOpening(object sender, EventArgs e)
        {
            //なにもしない
        }

        /// <summary>
        /// After the scroll menu closes, focus and a repaint go back to the canvas; the other
        /// menus' Closed handlers do the same.
        /// </summary>
        private void OnScrollClosed(object sender, EventArgs e)
        {
            this.Focus();
            this.Refresh();
        }

        /// <summary>
        /// Runs after the horizontal scroll item is toggled, and reads the resulting check pair. If
        /// the click left both items unchecked, horizontal is checked again. So at least one
        /// direction always stays on, and GraphInfo.ScrollDir is never set to enNon here.
        /// </summary>
        private void OnScrollH(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ScrollH");

            //スクロール方向読込み
            var shapeCheck = GetScrollDir();
            if (shapeCheck == ShapeDirection.enNon)
            {
                shapeCheck = ShapeDirection.enHorizontalFree;
                SetScrollDir(shapeCheck);
            }
            GraphInfo.ScrollDir = shapeCheck;

            AppInfo.AppSetting.SetProcessEnd("ScrollH");
        }

        /// <summary>
        /// Mirrors OnScrollH for the vertical item. When both items end up unchecked, the fallback
        /// is also horizontal, not vertical. Example: only V was checked and the user unchecks it;
        /// the result is H on, V off, and ScrollDir is enHorizontalFree.
        /// </summary>
        private void OnScrollV(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ScrollV");

            //スクロール方向読込み
            var shapeCheck = GetScrollDir();
            if (shapeCheck == ShapeDirection.enNon)
            {
                shapeCheck = ShapeDirection.enHorizontalFree;
                SetScrollDir(shapeCheck);
            }
            GraphInfo.ScrollDir = shapeCheck;

            AppInfo.AppSetting.SetProcessEnd("ScrollV");
        }

        /// <summary>
        /// Maps the two scroll check states to a direction: both checked gives enFree, H only gives
        /// enHorizontalFree, V only gives enVerticalFree, and neither gives enNon.
        /// </summary>
        private ShapeDirection GetScrollDir()
        {
            var H = gMenu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollH).CheckOn;
            var V = gMenu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollV).CheckOn;
            if (H && V)
            {
                return ShapeDirection.enFree;
            }
            else if (H)
            {
                return ShapeDirection.enHorizontalFree;
            }
            else if (V)
            {
                return ShapeDirection.enVerticalFree;
            }
            else
            {
                return ShapeDirection.enNon;
            }
        }

        /// <summary>
        /// The inverse of GetScrollDir: it sets both check items to match Dir. A value outside the
        /// four cases leaves both items unchanged.
        /// </summary>
        private void SetScrollDir(ShapeDirection Dir)
        {
            var H = gMenu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollH);
            var V = gMenu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollV);
            switch (Dir)
            {
                case ShapeDirection.enHorizontalFree:
                    H.CheckOn = true;
                    V.CheckOn = false;
                    break;

                case ShapeDirection.enVerticalFree:
                    H.CheckOn = false;
                    V.CheckOn = true;
                    break;

                case ShapeDirection.enFree:
                    H.CheckOn = true;
                    V.CheckOn = true;
                    break;

                case ShapeDirection.enNon:
                    H.CheckOn = false;
                    V.CheckOn = false;
                    break;
            }
        }
        #endregion

        #region Mes
        private void OnMesOpening(object sender, EventArgs e)
        {
            //なにもしない
        }

        private void OnMesClosed(object sender, EventArgs e)
        {
            this.Focus();
            this.Refresh();
        }

        /// <summary>
        /// The vertical and horizontal measurement-bar items do no work of their own; they only
        /// refresh the status through SetStatus.
        /// </summary>
        private void OnMesBarV(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("MesBarV");

            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("MesBarV");
        }

        private void OnMesBarH(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("MesBarH");

            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("MesBarH");
        }

        /// <summary>
        /// The sender must be a CheckButton. Its new check state is stored in gMesNearest before
        /// SetStatus runs, so the status is built from the updated value.
        /// </summary>
        private void OnMesNearest(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("MesNearest");

            //Nearestを固定する
            gMesNearest = ((CheckButton)sender).CheckOn;

            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("MesNearest");
        }
        #endregion
        #region Copy
        /// <summary>
        /// Runs as the Copy menu opens, so the Paste item is enabled or disabled for the clipboard
        /// contents at that moment.
        /// </summary>
        private void OnCopyOpening(object sender, EventArgs e)
        {
            CheckClipboard();
        }

        private void OnCopyClosed(object sender, EventArgs e)
        {
            this.Focus();
            this.Refresh();
        }

        /// <summary>
        /// Copies the selected graph in the format set in GraphInfo.ClipboardWrite. The end of the
        /// process is recorded only if WriteClipboard returns true.
        /// </summary>
        private void OnCopyData(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("CopyData");

            if (WriteClipboard(GraphInfo.ClipboardWrite, GetSelectedGraphIndex(), false))
            {
                AppInfo.AppSetting.SetProcessEnd("CopyData");
            }
        }

        /// <summary>
        /// Same as OnCopyData, but the format is always bitmap, whatever GraphInfo.ClipboardWrite
        /// says.
        /// </summary>
        private void OnCopyBmp(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("CopyBmp");

            if (WriteClipboard(WriteType.enBmp, GetSelectedGraphIndex(), false))
            {
                AppInfo.AppSetting.SetProcessEnd("CopyBmp");
            }
        }

        /// <summary>
        /// The end tag is recorded only when PasteClipboard returns true.
        /// </summary>
        private void OnCopyPaste(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("CopyPaste");

            if (PasteClipboard())
            {
                AppInfo.AppSetting.SetProcessEnd("CopyPaste");
            }
        }

        /// <summary>
        /// Enables the Paste item only when UtilityGraph.CheckClipboard passes with the
        /// GraphCanvasConst.ClipboardCheckMax limit, and returns that same result.
        /// </summary>
        private bool CheckClipboard()
        {
            if (UtilityGraph.CheckClipboard(GraphCanvasConst.ClipboardCheckMax))
            {
                gMenu.Copy.Child.Find(x => x.Text == CanvasMenu.MenuCopyPaste).Enabled = true;
                return true;
            }
            else
            {
                gMenu.Copy.Child.Find(x => x.Text == CanvasMenu.MenuCopyPaste).Enabled = false;
                return false;
            }
        }
        #endregion

        #region Shape
        #region Shapeメニューの初期化
        private void OnShapeOpening(object sender, EventArgs e)
        {
            //なにもしない
        }

        private void OnShapeClosed(object sender, EventArgs e)
        {
            this.Focus();
            this.Refresh();
        }

        /// <summary>
        /// Each shape handler passes its own menu text to MenuCheck and then refreshes the status.
        /// The seven shape handlers differ only in that text and the process tag.
        /// </summary>
        private void OnShapeLineFit(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeLineFit");

            MenuCheck(CanvasMenu.MenuShapeLineFit);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeLineFit");
        }

        private void OnShapeExpFit(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeExpFit");

            MenuCheck(CanvasMenu.MenuShapeExpFit);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeExpFit");
        }

        private void OnShapeRectMemo(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeRectMemo");

            MenuCheck(CanvasMenu.MenuShapeRectMemo);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeRectMemo");
        }

        private void OnShapeLine(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeLine");

            MenuCheck(CanvasMenu.MenuShapeLine);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeLine");
        }

        private void OnShapeCircle(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeCircle");

            MenuCheck(CanvasMenu.MenuShapeCircle);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeCircle");
        }

        private void OnShapeAreaSelect(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeAreaSelect");

            MenuCheck(CanvasMenu.MenuShapeAreaSelect);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeAreaSelect");
        }

        private void OnShapeAreaRemove(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("ShapeAreaRemove");

            MenuCheck(CanvasMenu.MenuShapeAreaRemove);
            SetStatus();

            AppInfo.AppSetting.SetProcessEnd("ShapeAreaRemove");
        }
        #endregion
        #endregion

        #region Info
        /// <summary>
        /// Opening the Info menu shows the info form at once; there is no submenu choice. It passes
        /// null to ShowFormInfo.
        /// </summary>
        private void OnInfoOpening(object sender, EventArgs e)
        {
            ShowFormInfo(null);
        }

        private void OnInfoClosed(object sender, EventArgs e)
        {
            //なにもしない
        }
        #endregion
        #region Language
        private void OnLangOpening(object sender, EventArgs e)
        {
            //なにもしない
        }

        private void OnLangClosed(object sender, EventArgs e)
        {
            this.Focus();
            this.Refresh();
        }

        /// <summary>
        /// Picking the language that is already active skips the restart and only re-syncs the
        /// checks. Otherwise the form is closed and the new language is stored before the restart
        /// is attempted. If RestartProgram returns false, a RestartProgram error is sent through
        /// GraphMessage.
        /// </summary>
        private void OnLangJpn(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("LangJpn");

            if (AppInfo.AppSetting.Lanuage != LanguageType.enJapanese)
            {
                FormClose();
                AppInfo.AppSetting.Lanuage = LanguageType.enJapanese;
                if (!Utility_Restart.RestartProgram())
                {
                    GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, GraphError.RestartProgram, null, RecieveMessage);
                }
            }

            SetMenuLanguage();

            AppInfo.AppSetting.SetProcessEnd("LangJpn");
        }

        /// <summary>
        /// English counterpart of OnLangJpn, with the same order: close the form, store the
        /// language, try to restart, report a failed restart.
        /// </summary>
        private void OnLangEng(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("LangEng ");

            if (AppInfo.AppSetting.Lanuage != LanguageType.enEnglish)
            {
                FormClose();
                AppInfo.AppSetting.Lanuage = LanguageType.enEnglish;
                if (!Utility_Restart.RestartProgram())
                {
                    GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, GraphError.RestartProgram, null, RecieveMessage);
                }
            }

            SetMenuLanguage();

            AppInfo.AppSetting.SetProcessEnd("LangEng ");
        }

        /// <summary>
        /// Checks exactly one language item. Any setting other than enJapanese checks English, so
        /// the two items are never both on or both off.
        /// </summary>
        private void SetMenuLanguage()
        {
            if (AppInfo.AppSetting.Lanuage == LanguageType.enJapanese)
            {
                gMenu.Lang.Child.Find(x => x.Text == CanvasMenu.MenuLangJpn).CheckOn = true;
                gMenu.Lang.Child.Find(x => x.Text == CanvasMenu.MenuLangEng).CheckOn = false;
            }
            else
            {
                gMenu.Lang.Child.Find(x => x.Text == CanvasMenu.MenuLangJpn).CheckOn = false;
                gMenu.Lang.Child.Find(x => x.Text == CanvasMenu.MenuLangEng).CheckOn = true;
            }
        }
        #endregion

        #region Zoomの反応
        /// <summary>
        /// The sender is cast to GraphBox. Its Zoom value is read before the loop clears the Zoom
        /// flag on every panel. Afterwards at most the sender is zoomed, and gRowZoom matches
        /// whether it is. SetLayoutWithUnVisibled then lays the panels out again for the new state.
        /// </summary>
        private void OnZoom(object sender, EventArgs e)
        {
            var Gb = (GraphBox)sender;
            AppInfo.AppSetting.SetProcessStart("Zoom");
            
            var zoom = Gb.Zoom;
            foreach (var v in gGraphPanel)
            {
                v.Zoom = false;
            }
            if (zoom)
            {
                gRowZoom = true;
                Gb.Zoom = true;
            }
            else
            {
                gRowZoom = false;
            }
            SetLayoutWithUnVisibled(null);

            AppInfo.AppSetting.SetProcessEnd("Zoom");
        }
        #endregion

        #region Convert
        /// <summary>
        /// Dispatches a conversion request. The event args must be a GraphEventArgs and the sender
        /// must be a GraphBox. sTag is the conversion's display name and is used as the process tag
        /// for both start and end. Types with no case leave ret false, so nothing is recorded.
        /// </summary>
        private void OnConvert(object sender, EventArgs e)
        {
            //Sender : GraphBox  Function : GraphPanel
            GraphEventArgs oGe = (GraphEventArgs)e;
            var convertType = oGe.ConvertType;
            var extraType = oGe.ExtraType;
            
            var ret = false;
            var sTag = GraphConvertInfo.GetConvertName(convertType);
            switch (convertType)
            {
                case GraphConvertType.enBinaryLogic:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryLogic((GraphBox)sender);
                    break;
                case GraphConvertType.enBinaryAnalog:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryAnalog((GraphBox)sender);
                    break;
                case GraphConvertType.enBinaryNoiseDetect:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    // Noise detection first runs the binary-to-analog conversion again, because
                    // its results are cleared. Detection runs only if that conversion succeeded,
                    // and the end is recorded only if both succeed.
                    ret = Convert_BinaryAnalog((GraphBox)sender); //計算結果は消去されるので、再計算
                    if (ret)
                    {
                        ret = Convert_BinaryNoise_Detect((GraphBox)sender); //計算結果は消去されるので、再計算
                    }
                    break;
                case GraphConvertType.enBinaryNoiseRemove:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    // Variants within one family (duty, frequency, accumulation, log, FFT, sound,
                    // wavelet and the math operations) share one helper each. The convertType is
                    // passed along so the panel can choose the variant.
                    ret = Convert_BinaryNoiseRemove((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryDutyHi:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Duty((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryDutyLo:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Duty((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryFreqHi:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Freq((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryFreqLo:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Freq((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryFreqBoth:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Freq((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryTriangle:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryTrialgle((GraphBox)sender);
                    break;
                case GraphConvertType.enBinaryInvert:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryInvert((GraphBox)sender);
                    break;
                case GraphConvertType.enBinaryAccumHi:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryAccum((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryAccumLo:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryAccum((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enBinaryAccumBoth:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_BinaryAccum((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enLogX:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Log((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enLogY:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Log((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enLogXY:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Log((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enFft_A:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Fft((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enFft_C:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Fft((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enFft_Z:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Fft((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLaFast:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLaSlow:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLcFast:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLcSlow:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLzFast:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enSoundLzSlow:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Sound((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enWavelet_A:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Wavelet((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enWavelet_C:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Wavelet((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enWavelet_Z:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Wavelet((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enFilterIirLowPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    // Every IIR, FIR and extra filter goes to Convert_Filter, and only filters
                    // also pass the extraType from the event args.
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirHiPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirBandPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirNotch:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirLowShelf:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirHiShelf:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirPeaking:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterIirAllPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterFirLowPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterFirHiPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterFirBandPass:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;
                case GraphConvertType.enFilterFirNotch:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;

                case GraphConvertType.enFilterExtra:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Filter((GraphBox)sender, convertType, extraType);
                    break;

                case GraphConvertType.enMath_TimeIntegral:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Math((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enMath_TimeDiff:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Math((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enMath_Integral:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Math((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enMath_Diff:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Math((GraphBox)sender, convertType);
                    break;
                case GraphConvertType.enMath_Arithmetic:
                    // Arithmetic is passed whole to OnConvert_Math_Arithmetic with the original
                    // sender and args. No start is recorded here, and ret stays false, so no end
                    // is recorded here either.
                    OnConvert_Math_Arithmetic(sender, e);
                    break;
                case GraphConvertType.enDecimate:
                    AppInfo.AppSetting.SetProcessStart(sTag);
                    ret = Convert_Decimate((GraphBox)sender, convertType);
                    break;
            }
            if (ret)
            {
                AppInfo.AppSetting.SetProcessEnd(sTag);
            }
        }

        /// <summary>
        /// Resolves which panels a conversion applies to. When GraphInfo.ConvertSelected is on and
        /// at least one graph is selected, the selection is used. Otherwise the result is a
        /// one-element list holding the gGraphPanel entry whose Id equals the sender's Id.
        /// </summary>
        private bool GetConvertTarget(GraphBox Sender, out List<GraphPanel> Target)
        {
            //個別コンバートか
            if (GraphInfo.ConvertSelected)
            {
                Target = GetSelectedGraph();
                if (Target != null && Target.Count != 0)
                {
                    return true;
                }
            }
            //選択対象がなければ、Senderを対象とする
            Target = new List<GraphPanel>
            {
                gGraphPanel.Find(x => x.Id == Sender.Id)
            };
            if (Target != null && Target.Count != 0)
            {
                return true;
            }
            Target = null;
            return false;
        }

        /// <summary>
        /// Converts each target in order and collects one tip per panel in the same order.
        /// Convert_End redraws with those tips. On the first panel that returns false, the method
        /// returns false without calling Convert_End, and OnConvert then records no end.
        /// </summary>
        private bool Convert_BinaryLogic(GraphBox Sender)
        {
            if (!GetConvertTarget(Sender, out List<GraphPanel> oTarget))
            {
                return false;
            }
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in oTarget)
            {
                if (!(v.Convert_BinaryLogic(GraphConvertType.enBinaryLogic, out GraphTip m_Tip)))
                {
                    return false;
                }
                oTips.Add(m_Tip);
            }
            Convert_End(oTarget, oTips);  //再描画
            return true;
        }

        /// <summary>
        /// Same flow as Convert_BinaryLogic, using the binary-to-analog conversion on each target
        /// panel.
        /// </summary>
        private bool Convert_BinaryAnalog(GraphBox Sender)
        {
            if (!GetConvertTarget(Sender, out List<GraphPanel> oTarget))
            {
                return false;
            }
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in oTarget)
            {
                if (!(v.Convert_BinaryAnalog(GraphConvertType.enBinaryAnalog, out GraphTip m_Tip)))
                {
                    return false;
                }
                oTips.Add(m_Tip);
            }
            Convert_End(oTarget, oTips);  //再描画
            return true;
        }

        /// <summary>
        /// Unlike the other helpers, this one calls no panel conversion and no Convert_End. For
        /// every series index whose data type is binary pulse, it sets the noise width from
        /// GraphConvertInfo.NoiseWidth. Each panel is then drawn with Draw and DrawGraph. An
        /// exception is reported through GraphMessage, and the method still returns true.
        /// </summary>
        private bool Convert_BinaryNoise_Detect(GraphBox Sender)
        {
            try
            {
                if (!GetConvertTarget(Sender, out List<GraphPanel> Target))
                {
                    return false;
                }
                foreach (var v in Target)
                {
                    for (var ii = 0; ii < v.Series.Count; ii++)
                    {
                        if (v.Series.GetDataType(ii) == DataType.enDataBinaryPulse)
                        {
                            v.Series.SetNoiseWidth(ii, GraphConvertInfo.NoiseWidth);
                        }
                    }
                    Draw(v, false, true);
                    v.DrawGraph();
                }
                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, RecieveMessage);
                return true;
            }
        }

        /// <summary>
        /// Same target-and-tip flow as Convert_BinaryLogic. The convert type is passed on to the
        /// panel's noise-removal conversion.
        /// </summary>
        private bool Convert_BinaryNoiseRemove(GraphBox Sender, GraphConvertType Type)
        {
            if (!GetConvertTarget(Sender, out List<GraphPanel> Target))
            {
                return false;
            }
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in Target)
            {
                if (!(v.Convert_BinaryNoiseRemove(Type, out GraphTip Tip)))
                {
                    return false;
                }
                oTips.Add(Tip);
            }
            Convert_End(Target, oTips);  //再描画
            return true;
        }

        /// <summary>
        /// Covers both the high and low duty variants. Type is passed unchanged to each panel's
        /// Convert_BinaryDuty, and tips are collected in target order for Convert_End.
        /// </summary>
        private bool Convert_Duty(GraphBox Sender, GraphConvertType Type)
        {
            //選択対象あり
            if (!GetConvertTarget(Sender, out List<GraphPanel> Target))
            {
                return false;
            }
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in Target)
            {
                if (!(v.Convert_BinaryDuty(Type, out GraphTip Tip)))
                {
                    return false;
                }
                oTips.Add(Tip);
            }
            Convert_End(Target, oTips);  //再描画
            return true;
        }

        /// <summary>
        /// Covers the high, low and both-edge frequency variants through each panel's
        /// Convert_BinaryFreq. It stops at the first panel that fails, before any redraw.
        /// </summary>
        private bool Convert_Freq(GraphBox Sender, GraphConvertType Type)
        {
            //選択対象あり
            if (!GetConvertTarget(Sender, out List<GraphPanel> Target))
            {
                return false;
            }
            List<GraphTip> oTips = new List<GraphTip>();
            foreach (var v in Target)
            {
                if (!(v.Convert_BinaryFreq(Type, out GraphTip Tip)))
                {
                    return false;
                }
                oTips.Add(Tip);
            }
            Convert_End(Target, oTips);  //再描画
            return true;
        }
        #endregion
    }
}
