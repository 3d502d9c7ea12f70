/*
 * Handles events from the canvas's graph panels, their graph boxes and axis menus. The panel list
 * gGraphPanel and title list gTitlePanel are both indexed by a panel's Id, so each Id is expected
 * to equal the panel's list position. Axis unit, range, colour and font changes update series
 * scales or shared settings, then either redraw or call AxisResize, which gives every panel the
 * largest axis strip and relays the canvas out when that size changes. Plot drags and zooms spread
 * horizontally to sync-enabled panels and vertically to selected panels, which stay hidden until
 * OnPlotSyncEnd restores them. Drag-and-drop either moves a dragged series onto another panel or
 * opens the dropped files.
 */
using BradeRo;

using Utility_AxisMenu = BradeRo.Utility_AxisMenu;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Bitmap = System.Drawing.Bitmap;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using Graphics = System.Drawing.Graphics;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using System.IO;
using System.Numerics;


namespace LanreNia
{
    public partial class GraphCanvas
    {
        #region "Event"

        /// <summary>
        /// Starts a relayout after the shared axis sizes change and must be followed by
        /// AxisResizeEnd. Every panel is flagged ResizeHide and given gAxisX_Height and
        /// gAxisY_Width before SetLayout runs, so the layout pass sees the new strip sizes. The
        /// flags are cleared only after the full redraw in AxisResizeEnd.
        /// </summary>
        private void AxisResizeStart()
        {
            foreach (GraphPanel GraphPanel in gGraphPanel) GraphPanel.ResizeHide = true;

            HideToolCursor();

            foreach (GraphPanel GraphPanel in gGraphPanel)
            {
                GraphPanel.AxisX_Height = gAxisX_Height;
                GraphPanel.AxisY_Width = gAxisY_Width;
            }

            SetLayout(true, -1);
        }

        /// <summary>
        /// Ends the relayout begun in AxisResizeStart by clearing ResizeHide, redrawing every panel
        /// and then showing the tool cursor again. The cursor is hidden at the start and shown at
        /// the end.
        /// </summary>
        private void AxisResizeEnd()
        {
            foreach (GraphPanel GraphPanel in gGraphPanel) GraphPanel.ResizeHide = false;

            DrawAll();

            ShowToolCursor();
        }

        /// <summary>軸単位変換</summary>
        private void OnAxisUnitX(object sender, EventArgs e)
        {
            // The X unit is applied to the whole group returned by GetSameGraph. A null result
            // means there is no group, and the handler then does nothing, not even the process
            // start/end bracket.
            List<GraphPanel> GraphPanels = GetSameGraph((GraphPanel)sender);
            if (GraphPanels == null) return;

            AppInfo.AppSetting.SetProcessStart("AxisUnitChanged");

            string Unit = ((Utility_AxisMenu.EventArgsEx)e).Unit;

            foreach (GraphPanel GraphPanel in GraphPanels) GraphPanel.Series.UnitX = Unit;

            // A new unit can change each panel's axis area, so AxisResize measures all panels
            // again and either redraws the axes or relays out the canvas.
            AxisResize();

            AppInfo.AppSetting.SetProcessEnd("AxisUnitChanged");
        }

        /// <summary>軸単位変換</summary>
        private void OnAxisUnitY(object sender, EventArgs e)
        {
            // Unlike X, the Y unit is set per panel. If the sender's title panel is selected,
            // every selected graph gets the unit; otherwise only the sender does.
            int Id = ((GraphPanel)sender).Id;

            AppInfo.AppSetting.SetProcessStart("AxisUnitChanged");

            Utility_AxisMenu.EventArgsEx eventArgs = (Utility_AxisMenu.EventArgsEx)e;

            if (gTitlePanel[Id].Select)
            {
                foreach (GraphPanel GraphPanel in GetSelectedGraph()) GraphPanel.Series.UnitY = eventArgs.Unit;
            }
            else
            {
                gGraphPanel[Id].Series.UnitY = eventArgs.Unit;
            }

            AxisResize();

            AppInfo.AppSetting.SetProcessEnd("AxisUnitChanged");
        }

        /// <summary>軸最小値変換</summary>
        private void OnAxisMinValueX(object sender, EventArgs e)
        {
            List<GraphPanel> GraphPanels = GetSameGraph((GraphPanel)sender);
            if (GraphPanels == null) return;

            AppInfo.AppSetting.SetProcessStart("AxisAreaChanged");

            // The group is assumed to share one X range, so the current range is read from the
            // first scale only and then written to every panel in the group.
            List<AreaScale> AreaScales = new List<AreaScale>();

            // One scale per panel, so each index lines up with GraphPanels in the loop below.
            foreach (GraphPanel GraphPanel in GraphPanels) AreaScales.Add(GraphPanel.Series.GetCanvasScaleRef());

            double Value = ((Utility_AxisMenu.EventArgsEx)e).MinValue;

            double X_min = AreaScales[0].PlotMinX;
            double X_max = AreaScales[0].PlotMaxX;
            double Width = X_max - X_min;

            // Rule for a new minimum, traced with the range 0..10. A value equal to the max (10)
            // or above it (15) moves the window and keeps its width, giving 10..20 or 15..25. A
            // value below the max (2 or -5) moves only the min, giving 2..10 or -5..10. This keeps
            // min below max for any finite input.
            if (DoubleUtil.Eq(Value, X_max))
            {
                X_min = Value;
                X_max = X_min + Width;
            }
            else if (Value < X_max)
            {
                X_min = Value;
            }
            else if (Value > X_max)
            {
                X_min = Value;
                X_max = X_min + Width;
            }

            // Pixels per data unit. A 500 px area showing 2..10 gives 500 / 8 = 62.5.
            double Scale_X = AreaScales[0].Width / (X_max - X_min);

            for (int ii = 0; ii < GraphPanels.Count; ii++)
            {
                // The clone keeps the values from before the change. SetBaseCanvasScale compares
                // it with the updated scale to shift and zoom the canvas that is already drawn.
                AreaScale Backup = AreaScales[ii].Clone();
                AreaScales[ii].SetX(AreaScales[ii].X, AreaScales[ii].Width, X_max, X_min, Scale_X);
                // Each curve of a combined panel has its own scale, so all of them get the range.
                GraphPanels[ii].Series.SetCanvasScaleX(X_max, X_min);
                SetBaseCanvasScale(GraphPanels[ii], AreaScales[ii], Backup);
            }

            // All panels of the group are redrawn together after their scales are updated.
            Draw(GraphPanels, true, true);

            AppInfo.AppSetting.SetProcessEnd("AxisAreaChanged");
        }

        /// <summary>軸最小値変換</summary>
        private void OnAxisMinValueY(object sender, EventArgs e)
        {
            int Id = ((GraphPanel)sender).Id;

            AppInfo.AppSetting.SetProcessStart("AxisAreaChanged");

            double MinValue = ((Utility_AxisMenu.EventArgsEx)e).MinValue;

            // The same selection rule as the Y unit: a selected sender applies the minimum to all
            // selected graphs, otherwise only to itself.
            if (gTitlePanel[Id].Select)
            {
                foreach (GraphPanel GraphPanel in GetSelectedGraph()) AxisMinValueY(GraphPanel.Id, MinValue);
            }
            else
            {
                AxisMinValueY(Id, MinValue);
            }

            AppInfo.AppSetting.SetProcessEnd("AxisAreaChanged");
        }

        /// <summary>
        /// Applies the same min rule as the X handler to one panel's Y range. With -1..1, a min of
        /// 0.5 gives 0.5..1, a min of 1 gives 1..3 and a min of 4 gives 4..6. AxisResize runs at
        /// the end of each call, so a multi-panel selection resizes once per panel.
        /// </summary>
        private void AxisMinValueY(int Id, double MinValue)
        {
            AreaScale AreaScales = gGraphPanel[Id].Series.GetCanvasScaleRef();

            double Y_min = AreaScales.PlotMinY;
            double Y_max = AreaScales.PlotMaxY;
            double Height = Y_max - Y_min;

            if (DoubleUtil.Eq(MinValue, Y_max))
            {
                Y_min = MinValue;
                Y_max = Y_min + Height;
            }
            else if (MinValue < Y_max)
            {
                Y_min = MinValue;
            }
            else if (MinValue > Y_max)
            {
                Y_min = MinValue;
                Y_max = Y_min + Height;
            }

            double Scale_Y = AreaScales.Height / (Y_max - Y_min);

            AreaScale Backup = AreaScales.Clone();
            AreaScales.SetY(AreaScales.Y, AreaScales.Height, Y_max, Y_min, Scale_Y);
            // Each curve of a combined panel has its own scale, so all of them get the range.
            gGraphPanel[Id].Series.SetCanvasScaleY(Y_max, Y_min);
            SetBaseCanvasScale(gGraphPanel[Id], AreaScales, Backup);

            AxisResize();
        }

        /// <summary>軸最大値変換</summary>
        private void OnAxisMaxValueX(object sender, EventArgs e)
        {
            // Mirror of the X minimum handler, again with the group sharing the first panel's
            // range.
            List<GraphPanel> GraphPanels = GetSameGraph((GraphPanel)sender);
            if (GraphPanels == null) return;

            AppInfo.AppSetting.SetProcessStart("AxisAreaChanged");

            List<AreaScale> AreaScales = new List<AreaScale>();

            foreach (GraphPanel GraphPanel in GraphPanels) AreaScales.Add(GraphPanel.Series.GetCanvasScaleRef());

            double Value = ((Utility_AxisMenu.EventArgsEx)e).MaxValue;

            double X_min = AreaScales[0].PlotMinX;
            double X_max = AreaScales[0].PlotMaxX;
            double Width = X_max - X_min;

            // Rule for a new maximum, traced with 0..10. A value equal to the min (0) or below it
            // (-3) moves the window and keeps the width, giving -10..0 or -13..-3. A value above
            // the min (6) moves only the max, giving 0..6.
            if (DoubleUtil.Eq(Value, X_min))
            {
                X_max = Value;
                X_min = X_max - Width;
            }
            else if (Value < X_min)
            {
                X_max = Value;
                X_min = X_max - Width;
            }
            else if (Value > X_min)
            {
                X_max = Value;
            }

            double Scale_X = AreaScales[0].Width / (X_max - X_min);

            for (int ii = 0; ii < GraphPanels.Count; ii++)
            {
                AreaScale Backup = AreaScales[ii].Clone();
                AreaScales[ii].SetX(AreaScales[ii].X, AreaScales[ii].Width, X_max, X_min, Scale_X);
                // Each curve of a combined panel has its own scale, so all of them get the range.
                GraphPanels[ii].Series.SetCanvasScaleX(X_max, X_min);
                SetBaseCanvasScale(GraphPanels[ii], AreaScales[ii], Backup);
            }

            Draw(GraphPanels, true, true);

            AppInfo.AppSetting.SetProcessEnd("AxisAreaChanged");
        }

        /// <summary>軸最大値変換</summary>
        private void OnAxisMaxValueY(object sender, EventArgs e)
        {
            int Id = ((GraphPanel)sender).Id;

            AppInfo.AppSetting.SetProcessStart("AxisAreaChanged");

            AreaScale AreaScales = gGraphPanel[Id].Series.GetCanvasScaleRef();

            double MaxValue = ((Utility_AxisMenu.EventArgsEx)e).MaxValue;

            if (gTitlePanel[Id].Select)
            {
                foreach (GraphPanel GraphPanel in GetSelectedGraph()) AxisMaxValueY(GraphPanel.Id, MaxValue);
            }
            else
            {
                AxisMaxValueY(Id, MaxValue);
            }

            AppInfo.AppSetting.SetProcessEnd("AxisAreaChanged");
        }

        /// <summary>
        /// Applies the maximum rule to one panel's Y range. With 0..4, a max of 2 gives 0..2 and a
        /// max of -1 gives -5..-1. The scale is then updated and the canvas adjusted as in
        /// AxisMinValueY.
        /// </summary>
        private void AxisMaxValueY(int Id, double MaxValue)
        {
            AreaScale AreaScales = gGraphPanel[Id].Series.GetCanvasScaleRef();

            double Y_min = AreaScales.PlotMinY;
            double Y_max = AreaScales.PlotMaxY;
            double Height = Y_max - Y_min;

            if (DoubleUtil.Eq(MaxValue, Y_min))
            {
                Y_max = MaxValue;
                Y_min = Y_max - Height;
            }
            else if (MaxValue < Y_min)
            {
                Y_max = MaxValue;
                Y_min = Y_max - Height;
            }
            else if (MaxValue > Y_min)
            {
                Y_max = MaxValue;
            }

            double Scale_Y = AreaScales.Height / (Y_max - Y_min);

            AreaScale Backup = AreaScales.Clone();
            AreaScales.SetY(AreaScales.Y, AreaScales.Height, Y_max, Y_min, Scale_Y);
            // Each curve of a combined panel has its own scale, so all of them get the range.
            gGraphPanel[Id].Series.SetCanvasScaleY(Y_max, Y_min);
            SetBaseCanvasScale(gGraphPanel[Id], AreaScales, Backup);

            AxisResize();
        }

        /// <summary>軸バック色変換</summary>
        private void OnAxisBackColorX(object sender, EventArgs e)
        {
            // The X axis colour is global: it is stored in AxisInfoX and applied to every panel.
            // Only panels for which SetBackColorX returns true have their X axis redrawn.
            AppInfo.AppSetting.SetProcessStart("AxisBackChanged");

            ColorDialog.EventArgsEx EventArgsEx = (ColorDialog.EventArgsEx)e;

            AppInfo.AppSetting.AxisInfoX.BackColor = EventArgsEx.Color;

            foreach (GraphPanel GraphPanel in gGraphPanel) if (GraphPanel.SetBackColorX(EventArgsEx.Color)) GraphPanel.DrawAxisX(true);

            AppInfo.AppSetting.SetProcessEnd("AxisBackChanged");
        }

        /// <summary>軸バック色変換</summary>
        private void OnAxisBackColorY(object sender, EventArgs e)
        {
            // The Y axis colour follows the selection rule and, unlike X, is not written to the
            // shared settings.
            int Id = ((GraphPanel)sender).Id;

            AppInfo.AppSetting.SetProcessStart("AxisBackChanged");

            ColorDialog.EventArgsEx EventArgsEx = (ColorDialog.EventArgsEx)e;

            if (gTitlePanel[Id].Select)
            {
                foreach (GraphPanel GraphPanel in GetSelectedGraph()) if (GraphPanel.SetBackColorY(EventArgsEx.Color)) GraphPanel.DrawAxisY(true);
            }
            else
            {
                if (gGraphPanel[Id].SetBackColorY(EventArgsEx.Color)) gGraphPanel[Id].DrawAxisY(true);
            }

            AppInfo.AppSetting.SetProcessEnd("AxisBackChanged");
        }

        /// <summary>バック色変換</summary>
        private void OnBackColor(object sender, EventArgs e)
        {
            // The sender here is a GraphBox, and its Id picks the panel whose LT area is
            // recoloured and redrawn.
            int Id = ((GraphBox)sender).Id;

            AppInfo.AppSetting.SetProcessStart("AxisBackChanged");

            ColorDialog.EventArgsEx EventArgsEx = (ColorDialog.EventArgsEx)e;

            if (gGraphPanel[Id].SetBackColorLT(EventArgsEx.Color)) gGraphPanel[Id].DrawAxisLT(true);

            AppInfo.AppSetting.SetProcessEnd("AxisBackChanged");
        }

        /// <summary>軸フォント変換</summary>
        private void OnAxisFontX(object sender, EventArgs e)
        {
            // The X axis font is global. The old TextFont is disposed before it is replaced, and
            // ExpFont is built one point smaller, so a size of 10 gives 9.
            AppInfo.AppSetting.SetProcessStart("AxisFontChanged");

            ToolStrip_FontMenu.EventArgsEx EventArgsEx = (ToolStrip_FontMenu.EventArgsEx)e;

            AppInfo.AppSetting.AxisInfoX.TextFont?.Dispose();
            AppInfo.AppSetting.AxisInfoX.TextFont = new Font(EventArgsEx.Name, (float)EventArgsEx.Size, EventArgsEx.Style);

            // A size of 1 or less gives ExpFont an em size of zero or less, which the Font
            // constructor rejects with an ArgumentException.
            AppInfo.AppSetting.AxisInfoX.ExpFont = new Font(EventArgsEx.Name, (float)EventArgsEx.Size - 1f, EventArgsEx.Style);

            AppInfo.AppSetting.AxisInfoX.TextColor = EventArgsEx.Color;

            foreach (GraphPanel GraphPanel in gGraphPanel) GraphPanel.SetFontX(EventArgsEx.Name, (float)EventArgsEx.Size, EventArgsEx.Style, EventArgsEx.Color);

            AxisResize();

            AppInfo.AppSetting.SetProcessEnd("AxisFontChanged");
        }

        /// <summary>軸フォント変換</summary>
        private void OnAxisFontY(object sender, EventArgs e)
        {
            // Same as the X font handler, but for AxisInfoY and each panel's Y axis.
            AppInfo.AppSetting.SetProcessStart("AxisFontChanged");

            ToolStrip_FontMenu.EventArgsEx EventArgsEx = (ToolStrip_FontMenu.EventArgsEx)e;

            AppInfo.AppSetting.AxisInfoY.TextFont?.Dispose();
            AppInfo.AppSetting.AxisInfoY.TextFont = new Font(EventArgsEx.Name, (float)EventArgsEx.Size, EventArgsEx.Style);

            AppInfo.AppSetting.AxisInfoY.ExpFont = new Font(EventArgsEx.Name, (float)EventArgsEx.Size - 1f, EventArgsEx.Style);

            AppInfo.AppSetting.AxisInfoY.TextColor = EventArgsEx.Color;

            foreach (GraphPanel GraphPanel in gGraphPanel) GraphPanel.SetFontY(EventArgsEx.Name, (float)EventArgsEx.Size, EventArgsEx.Style, EventArgsEx.Color);

            AxisResize();

            AppInfo.AppSetting.SetProcessEnd("AxisFontChanged");
        }

        /// <summary>
        /// Every panel gets the largest axis area any panel needs, so the plot areas line up. For
        /// example, X heights of 20, 24 and 22 give a shared height of 24. If neither size changes,
        /// only the axes are redrawn; otherwise the sizes are stored and a full relayout runs. With
        /// no panels, Max throws InvalidOperationException.
        /// </summary>
        private void AxisResize()
        {
            List<int> X_Height = new List<int>();
            List<int> Y_Width = new List<int>();

            foreach (GraphPanel GraphPanel in gGraphPanel)
            {
                GraphPanel.GetAxisArea(out int Height, out int Width);

                X_Height.Add(Height);
                Y_Width.Add(Width);
            }

            int Max_Height = X_Height.Max();
            int Max_Width = Y_Width.Max();

            if (gAxisX_Height == Max_Height && gAxisY_Width == Max_Width)
            {
                foreach (GraphPanel GraphPanel in gGraphPanel) GraphPanel.DrawAxis(true);

                return;
            }

            gAxisX_Height = Max_Height;
            gAxisY_Width = Max_Width;

            AxisResizeStart();
            AxisResizeEnd();
        }

        /// <summary>
        /// Turns the change from the old scale to the new one into a pixel shift and a zoom ratio
        /// for the drawn canvas. Example: old X 0..10 at 50 px/unit and new 2..10 give a shift of
        /// (0 - 2) * 50 = -100 px and a ratio of 10 / 8 = 1.25. Y is measured from PlotMaxY rather
        /// than PlotMinY, and its shift is passed negated.
        /// </summary>
        private void SetBaseCanvasScale(GraphPanel GraphPanel, AreaScale NewCanvasScale, AreaScale OldCanvasScale)
        {
            double X_plot_move = (OldCanvasScale.PlotMinX - NewCanvasScale.PlotMinX) * OldCanvasScale.Scale_X;
            double Y_plot_move = (OldCanvasScale.PlotMaxY - NewCanvasScale.PlotMaxY) * OldCanvasScale.Scale_Y;

            double X_plot_scale = (OldCanvasScale.PlotMaxX - OldCanvasScale.PlotMinX) / (NewCanvasScale.PlotMaxX - NewCanvasScale.PlotMinX);
            double Y_plot_scale = (OldCanvasScale.PlotMaxY - OldCanvasScale.PlotMinY) / (NewCanvasScale.PlotMaxY - NewCanvasScale.PlotMinY);

            GraphPanel.CanvasMoveAndScale(X_plot_move, -Y_plot_move, 0, 0, X_plot_scale, Y_plot_scale);
        }

        /// <summary>プロット移動</summary>
        private void OnPlotMoveSync(object sender, EventArgs e)
        {
            // Runs during a plot drag. Synced playback is suspended here and only resumed by
            // SyncroPlaySuspendedEnd in OnPlotSyncEnd, and the tool cursor stays hidden until
            // then.
            GraphBox GraphBox = (GraphBox)sender;
            int Id = GraphBox.Id;

            GraphBox.EventArgsEx EventArgsEx = (GraphBox.EventArgsEx)e;

            gSyncro.SyncroPlaySuspended();

            HideToolCursor();

            // One flag per panel, all false at first, records which panels had their X or Y axis
            // touched. Each panel is then refreshed once at the end, even when it was touched in
            // both passes.
            List<bool> X_Sync = Utility.CreatList<bool>(gGraphPanel.Count, false);
            List<bool> Y_Sync = Utility.CreatList<bool>(gGraphPanel.Count, false);

            // Horizontal pass. If the sender is sync-enabled and may move horizontally, every
            // other sync-enabled panel is hidden and moved by the X delta only. The sender gets no
            // PlotMoveSync but is flagged and has its X axis drawn. The video sync is then moved
            // to match.
            if (GraphBox.SyncEnabled)
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enHorizontalFree)
                {
                    for (int ii = 0; ii < gGraphPanel.Count; ii++)
                    {
                        if (gGraphPanel[ii].SyncEnabled)
                        {
                            if (ii != Id)
                            {
                                gGraphPanel[ii].DeformHide = true;
                                gGraphPanel[ii].PlotMoveSync(EventArgsEx.MovePlotDelta.X, 0);
                            }

                            X_Sync[ii] = true;

                            gGraphPanel[ii].DrawAxisX(false);
                        }
                    }

                    gSyncro.SyncroVideoMove(GetSyncroGraph(), GetVideoGraph());
                }
            }
            else
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enHorizontalFree)
                {
                    X_Sync[Id] = true;

                    gGraphPanel[Id].DrawAxisX(false);
                }
            }

            // Vertical pass, keyed on selection rather than sync. If the sender's title is
            // selected, the other selected panels get the Y delta only.
            if (gTitlePanel[Id].Select)
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enVerticalFree)
                {
                    for (int ii = 0; ii < gGraphPanel.Count; ii++)
                    {
                        if (gTitlePanel[ii].Select)
                        {
                            if (ii != Id)
                            {
                                gGraphPanel[ii].DeformHide = true;
                                gGraphPanel[ii].PlotMoveSync(0, EventArgsEx.MovePlotDelta.Y);
                            }

                            Y_Sync[ii] = true;

                            gGraphPanel[ii].DrawAxisY(false);
                        }
                    }
                }
            }
            else
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enVerticalFree)
                {
                    Y_Sync[Id] = true;

                    gGraphPanel[Id].DrawAxisY(false);
                }
            }

            for (int ii = 0; ii < gGraphPanel.Count; ii++)
            {
                if (X_Sync[ii] || Y_Sync[ii])
                {
                    gGraphPanel[ii].RefreshGraphBox();

                    if (X_Sync[ii]) gGraphPanel[ii].RefreshAxisX();
                    if (Y_Sync[ii]) gGraphPanel[ii].RefreshAxisY();
                }
            }
        }

        /// <summary>プロット尺度</summary>
        private void OnPlotScaleSync(object sender, EventArgs e)
        {
            // Same two-pass structure as OnPlotMoveSync, but for zooming. Other panels are scaled
            // about ScalePlotPos with only the X factor (Y factor 1) in the sync pass and only the
            // Y factor in the selection pass. Playback is not suspended here.
            GraphBox GraphBox = (GraphBox)sender;
            int Id = GraphBox.Id;

            GraphBox.EventArgsEx EventArgsEx = (GraphBox.EventArgsEx)e;

            List<bool> X_Sync = Utility.CreatList<bool>(gGraphPanel.Count, false);
            List<bool> Y_Sync = Utility.CreatList<bool>(gGraphPanel.Count, false);

            if (GraphBox.SyncEnabled)
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enHorizontalFree)
                {
                    for (int ii = 0; ii < gGraphPanel.Count; ii++)
                    {
                        if (gGraphPanel[ii].SyncEnabled)
                        {
                            if (ii != Id)
                            {
                                gGraphPanel[ii].DeformHide = true;
                                gGraphPanel[ii].PlotScaleSync(EventArgsEx.ScalePlotPos.X, EventArgsEx.ScalePlotPos.Y, EventArgsEx.Scale.X, 1);
                            }

                            X_Sync[ii] = true;

                            gGraphPanel[ii].DrawAxisX(false);
                        }
                    }

                    gSyncro.SyncroVideoMove(GetSyncroGraph(), GetVideoGraph());
                }
            }
            else
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enHorizontalFree)
                {
                    X_Sync[Id] = true;

                    gGraphPanel[Id].DrawAxisX(false);
                }
            }

            if (gTitlePanel[Id].Select)
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enVerticalFree)
                {
                    for (int ii = 0; ii < gGraphPanel.Count; ii++)
                    {
                        if (gTitlePanel[ii].Select)
                        {
                            if (ii != Id)
                            {
                                gGraphPanel[ii].DeformHide = true;
                                gGraphPanel[ii].PlotScaleSync(EventArgsEx.ScalePlotPos.X, EventArgsEx.ScalePlotPos.Y, 1, EventArgsEx.Scale.Y);
                            }

                            Y_Sync[ii] = true;

                            gGraphPanel[ii].DrawAxisY(false);
                        }
                    }
                }
            }
            else
            {
                if (GraphBox.MoveDir == ShapeDirection.enFree || GraphBox.MoveDir == ShapeDirection.enVerticalFree)
                {
                    Y_Sync[Id] = true;

                    gGraphPanel[Id].DrawAxisY(false);
                }
            }

            for (int ii = 0; ii < gGraphPanel.Count; ii++)
            {
                if (X_Sync[ii] || Y_Sync[ii])
                {
                    gGraphPanel[ii].RefreshGraphBox();

                    if (X_Sync[ii]) gGraphPanel[ii].RefreshAxisX();
                    if (Y_Sync[ii]) gGraphPanel[ii].RefreshAxisY();
                }
            }
        }

        /// <summary>プロット移動終了</summary>
        private void OnPlotSyncEnd(object sender, EventArgs e)
        {
            int Id = ((GraphBox)sender).Id;

            // Resumes the playback suspended in OnPlotMoveSync, using the current synced and video
            // graphs.
            gSyncro.SyncroPlaySuspendedEnd(GetSyncroGraph(), GetVideoGraph());

            for (int ii = 0; ii < gGraphPanel.Count; ii++)
            {
                // Undoes the hidden state set on the non-sender panels during the drag: synced
                // panels (X) and selected panels (Y). The axes of every sync-enabled panel,
                // including the sender, are then fully redrawn.
                if (ii != Id && (gGraphPanel[ii].SyncEnabled || gTitlePanel[ii].Select))
                {
                    gGraphPanel[ii].DeformHide = false;
                    gGraphPanel[ii].PlotSyncEnd();
                }

                if (gGraphPanel[ii].SyncEnabled) gGraphPanel[ii].DrawAxis(true);
            }

            // Restores the cursor hidden in OnPlotMoveSync.
            ShowToolCursor();
        }

        /// <summary>図形選択</summary>
        private void OnShapeSelect(object sender, EventArgs e)
        {
            // Selecting a shape in one panel clears shape selection in every other panel.
            ClearShapeSelect(sender, e);
        }

        private void ClearShapeSelect(object sender, EventArgs e)
        {
            int Id;

            // The exact type is compared, so a subclass of GraphPanel or GraphBox matches neither
            // branch and nothing is cleared.
            if (sender.GetType() == typeof(GraphPanel))
            {
                Id = ((GraphPanel)sender).Id;
            }
            else if (sender.GetType() == typeof(GraphBox))
            {
                Id = ((GraphBox)sender).Id;
            }
            else
            {
                return;
            }

            foreach (GraphPanel GraphPanel in gGraphPanel) if (GraphPanel.Id != Id) GraphPanel.ClearShapeSelect();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Only FileDrop data is accepted. Both branches allow Copy, and WinForms raises
            // DragDrop only when the effect is not None.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

            if (gDragSeriesId != -1)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // A series drag must also carry FileDrop data to get past this check. While a series
            // drag is active (Id set and cursor built), only an enOk area drops it and every other
            // result is ignored. Otherwise the data is treated as files.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

            if (gDragSeriesId != -1 && gDragSeriesCursor != null)
            {
                switch (CheckSeriesDropArea())
                {
                    case DropCheck.enOk: DropSeries(); break;
                    case DropCheck.enDifferentType: break;
                    case DropCheck.enOutOfArea: break;
                    default: break;
                }
            }
            else
            {
                DropFile(sender, e);
            }
        }

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // During a series drag the custom cursor is shown only over a valid target. Invalid
            // spots inside the form show an arrow, and outside the form the default cursors
            // return.
            if (gDragSeriesId != -1 && gDragSeriesCursor != null)
            {
                switch (CheckSeriesDropArea())
                {
                    case DropCheck.enOk:
                        e.UseDefaultCursors = false;
                        Cursor.Current = gDragSeriesCursor;
                        break;

                    case DropCheck.enDifferentType:
                        e.UseDefaultCursors = false;
                        Cursor.Current = Cursors.Arrow;
                        break;

                    case DropCheck.enOutOfArea:
                        e.UseDefaultCursors = false;
                        Cursor.Current = Cursors.Arrow;
                        break;

                    case DropCheck.enOutOfForm:
                    default:
                        e.UseDefaultCursors = true;
                        break;
                }
            }
            else
            {
                e.UseDefaultCursors = true;
            }
        }

        /// <summary>
        /// Scans the panels in list order, skipping paused ones, and the first panel whose GraphBox
        /// contains the cursor decides the result. A graph type that fails CheckGraphType, or a
        /// target holding wavelet, bitmap or video data, is enDifferentType; otherwise the result
        /// is enOk. The source panel is not excluded here; DropSeries ignores drops onto it.
        /// </summary>
        private DropCheck CheckSeriesDropArea()
        {
            for (int ii = 0; ii < gGraphPanel.Count; ii++)
            {
                if (gStyle[ii] == BoxStyle.ENpause) continue;

                if (gGraphPanel[ii].GraphBox.Bounds.Contains(gGraphPanel[ii].PointToClient(Cursor.Position)))
                {
                    if (!UtilityGraph.CheckGraphType(gGraphPanel[ii].GraphType, gGraphPanel[gDragSeriesId].Series.GraphType))
                    {
                        return DropCheck.enDifferentType;
                    }
                    else if (gGraphPanel[ii].Series.DataType == DataType.enDataWavelet || 
                             gGraphPanel[ii].Series.DataType == DataType.enDataBitmap ||
                             gGraphPanel[ii].Series.DataType == DataType.enDataVideo)
                    {
                        return DropCheck.enDifferentType;
                    }
                    else
                    {
                        return DropCheck.enOk;
                    }
                }
            }

            // No panel is under the cursor, so the screen cursor position is compared with the
            // parent's Bounds to tell "inside the form" from "outside it".
            if (this.Parent.Bounds.Contains(Cursor.Position))
            {
                return DropCheck.enOutOfArea;
            }
            else
            {
                return DropCheck.enOutOfForm;
            }
        }

        private void DropFile(object sender, DragEventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("DropFile");

            string[] FilePath = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            if (FilePath == null || FilePath.Length == 0) return;

            // Only a single dropped bmp, jpg or png file over a shape tip becomes that tip's
            // background image. Any other drop, including several files, falls through to
            // ReadFile.
            if (FilePath.Length == 1)
            {
                if (Utility.GetExtension(FilePath[0]) == Utility.FileExtension.enBmp ||
                    Utility.GetExtension(FilePath[0]) == Utility.FileExtension.enJpg ||
                    Utility.GetExtension(FilePath[0]) == Utility.FileExtension.enPng)
                {
                    if (GetMouseOnTip(out int Id, out ShapeTip ShapeTip))
                    {
                        if (File.Exists(FilePath[0]))
                        {
                            ShapeTip.SetBackImage(new Bitmap(FilePath[0]), true);

                            // The image path is recorded in the file history, and only the panel
                            // that holds the tip is redrawn.
                            SetOpenFileHistry(FilePath[0]);

                            gGraphPanel[Id].DrawGraph();

                            AppInfo.AppSetting.SetProcessEnd("DropFile");

                            return;
                        }
                    }
                }
            }

            // ReadFile gets every dropped path, but only the first path is recorded in the
            // history.
            if (!ReadFile(FilePath)) return;

            SetOpenFileHistry(FilePath[0]);

            AppInfo.AppSetting.SetProcessEnd("DropFile");
        }

        private void DropSeries()
        {
            // Dropping on no panel, or back onto the source panel, does nothing.
            int MouseOnId = GetMouseOnId();
            if (MouseOnId < 0 || MouseOnId >= gGraphPanel.Count) return;
            if (MouseOnId == gDragSeriesId) return;

            AppInfo.AppSetting.SetProcessStart("DropSeries");

            List<GraphData> DropSeries = new List<GraphData>();

            // Each dragged series is cloned and takes the target's sync flag, canvas size and X
            // range. Its Y range becomes the union of both ranges, so a target at -1..1 and a
            // clone at -2..0.5 both get -2..1. Because the target's range is updated inside the
            // loop, it keeps widening with each dragged series.
            foreach (GraphData GraphData in gDragSeries)
            {
                GraphData Clone = GraphData.Clone();
                Clone.SyncEnabled = gGraphPanel[MouseOnId].SyncEnabled;

                AreaScale DropDataScale = gGraphPanel[MouseOnId].Series.GetCanvasScaleRef();
                AreaScale CloneScale = Clone.GetCanvasScaleRef();

                Clone.SetCanvasScaleArea(DropDataScale.Width, DropDataScale.Height);
                Clone.SetCanvasScaleX(DropDataScale.PlotMaxX, DropDataScale.PlotMinX);

                double Y_min = DropDataScale.PlotMinY;
                if (CloneScale.PlotMinY < Y_min) Y_min = CloneScale.PlotMinY;
                double Y_max = DropDataScale.PlotMaxY;
                if (CloneScale.PlotMaxY > Y_max) Y_max = CloneScale.PlotMaxY;

                gGraphPanel[MouseOnId].Series.SetCanvasScaleY(Y_max, Y_min);
                Clone.SetCanvasScaleY(Y_max, Y_min);

                DropSeries.Add(Clone);
            }

            // The prepared clones are cloned once more as they are appended to the target's data
            // list.
            List<GraphData> Series = gGraphPanel[MouseOnId].Series.GetReferrenceData();

            foreach (GraphData Data in DropSeries) Series.Add(Data.Clone());

            TitlePanel TitlePanel = gTitlePanel.Find(x => x.Id == MouseOnId);

            // After the append, the title, title layout and status are refreshed and the target
            // panel is redrawn.
            SetSubTitle(TitlePanel, gGraphPanel[MouseOnId]);

            SetTitlePanelLayout(-1);

            SetStatus();

            Draw(gGraphPanel[MouseOnId], false, true);

            AppInfo.AppSetting.SetProcessEnd("DropSeries");
        }

        private void OnSeriesSelect(object sender, EventArgs e)
        {
            // Selecting a series in one panel clears series selection in every other panel, using
            // the same exact-type sender check as ClearShapeSelect.
            ClearSeriesSelect(sender, e);
        }

        private void ClearSeriesSelect(object sender, EventArgs e)
        {
            int Id;

            if (sender.GetType() == typeof(GraphPanel))
            {
                Id = ((GraphPanel)sender).Id;
            }
            else if (sender.GetType() == typeof(GraphBox))
            {
                Id = ((GraphBox)sender).Id;
            }
            else
            {
                return;
            }

            foreach (GraphPanel GraphPanel in gGraphPanel) if (GraphPanel.Id != Id) GraphPanel.ClearSeriesSelect();
        }

        #endregion
    }
}
