/*
 * Handles the GraphCanvas's user input. Menu commands from the info form build filter response
 * graphs, import and export filter files, and combine series arithmetically. Mouse drags on the
 * row separators resize columns, and drags on title panels reorder graphs. Per-graph tool bars and
 * the cursor are moved and kept in step across synced graphs. gGraphPanel, gTitlePanel and gStyle
 * are parallel lists indexed by graph position. gMouseRowState, gMouseTitleState and
 * gOneClickState carry each drag from mouse down through move to mouse up.
 */
namespace LanreNia
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BradeRo;
    using Excp = BradeRo.ExceptSubCode;
    using GetError = BradeRo.GraphError;

    public partial class GraphCanvas : Panel, IDisposable
    {
        #region "button info menu event"
        /// <summary>
        /// Builds a gain graph and a phase graph for the filter named in the event args and adds
        /// both as new graphs. GetFreqCurve fills both GraphData objects, and its status goes
        /// through UtilityError.ThrowException, so a failure jumps to the catch. The catch reports
        /// the error via RecieveMessage instead of letting it propagate. SetProcessEnd is reached
        /// only on success.
        /// </summary>
        private void OnFilterCurve(object sender, EventArgs e)
        {
            try
            {
                AppSetting.SetProcessStart("FilterCurve");

                // The cast expects the info form's extended args; any other EventArgs type raises
                // InvalidCastException, which the catch reports like any other error.
                FormGraphInfo.EventArgsEx exe = (FormGraphInfo.EventArgsEx)e;
                UtilityError.ThrowException(Utility_GraphConvert.GetFreqCurve(exe.Type, exe.ExtraType, out GraphData Info1, out GraphData Info2, new EventHandler(this.RecieveMessage)), GetError.GetFreqCurve);

                // Titles and units are set after the conversion, so they replace whatever
                // GetFreqCurve set: gain in dB and phase in degrees, both over frequency in Hz.
                Info1.MainTitle = CommonText.Gain;
                Info2.MainTitle = CommonText.Phase;

                Info1.UnitX = "[Hz]";
                Info1.UnitY = "[dB]";
                Info2.UnitX = "[Hz]";
                Info2.UnitY = "[deg]";

                // Both graphs go into one list so AddNewGraph adds them in a single call; the
                // assigned indexes are discarded, and Excp.enSub01 marks this failure point.
                List<GraphData> Info = new List<GraphData>() { Info1, Info2 };
                UtilityError.ThrowException(this.AddNewGraph(Info, out List<int> _), GetError.AddNewGraph, Excp.enSub01);

                AppSetting.SetProcessEnd("FilterCurve");
            }
            catch (Exception exception)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, exception.Message, exception, new EventHandler(this.RecieveMessage));
            }
        }

        /// <summary>
        /// Writes the selected filter to a file the user picks. For the imported (extra) filter
        /// type, the file title is the ExtraType string itself. For built-in types, the title is
        /// the name looked up from the convert type.
        /// </summary>
        private void OnExportFilter(object sender, EventArgs e)
        {
            try
            {
                AppSetting.SetProcessStart("ExportFilter");

                FormGraphInfo.EventArgsEx exe = (FormGraphInfo.EventArgsEx)e;
                string FileTitle;
                if (exe.Type == GraphConvertType.enFilterExtra)
                {
                    FileTitle = exe.ExtraType;
                }
                else
                {
                    FileTitle = GraphConvertInfo.GetConvertName(exe.Type);
                }

                // A null path means the save dialog was cancelled; the method then returns before
                // SetProcessEnd is called.
                string FilePath = this.SaveFilterDialog();
                if (FilePath == null)
                {
                    return;
                }

                // A single title is written, with a comma as the separator argument.
                UtilityError.ThrowException(UtilityGraph.WriteFilterFile(FilePath, new List<string> { FileTitle }, ",", new EventHandler(this.RecieveMessage)), GetError.WriteFilterFile);

                AppSetting.SetProcessEnd("ExportFilter");
            }
            catch (Exception exception)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, exception.Message, exception, new EventHandler(this.RecieveMessage));
            }
        }

        /// <summary>
        /// Reads one or more filter files the user picks and registers the parsed filters with
        /// GraphConvertInfo, so they become available as extra filter types. The dialog runs before
        /// SetProcessStart, so a cancelled import records no process start.
        /// </summary>
        private void OnImportFilter(object sender, EventArgs e)
        {
            try
            {
                string[] FileNames = this.OpenFilterDialog();
                if (FileNames == null || FileNames.Length == 0)
                {
                    return;
                }

                AppSetting.SetProcessStart("ImportFilter");

                // All selected files are read in one call into a single list. If the read fails,
                // the exception skips AddFilterExtra, so nothing from this call is registered.
                UtilityError.ThrowException(UtilityGraph.ReadFilterFile(FileNames, out List<FilterExtra> filter, new EventHandler(this.RecieveMessage)), GetError.WriteFilterFile);

                GraphConvertInfo.AddFilterExtra(filter);

                AppSetting.SetProcessEnd("ImportFilter");
            }
            catch (Exception exception)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, exception.Message, exception, new EventHandler(this.RecieveMessage));
            }
        }

        /// <summary>
        /// Answers the info form's request for candidate series by filling exe.Graphs with the data
        /// of graphs that are both convertible and maximized. The result is written into the args
        /// object, so the raiser reads it after the event returns. There is no try/catch here.
        /// Example: with three graphs where only index 2 is convertible and maximized, IdMaxList is
        /// {2}.
        /// </summary>
        private void OnSeriesRequest(object sender, EventArgs e)
        {
            FormGraphInfo.EventArgsEx exe = (FormGraphInfo.EventArgsEx)e;
            List<int> IdMaxList = new List<int>();

            // gStyle is indexed in parallel with gGraphPanel, so index i names the same graph in
            // both lists.
            for (int i = 0; i < this.gGraphPanel.Count; i++)
            {
                if (!this.gGraphPanel[i].Series.Convertible)
                {
                    continue;
                }
                if (this.gStyle[i] != BoxStyle.enMaximize)
                {
                    continue;
                }
                IdMaxList.Add(i);
            }
            // Only the graph data output is needed; the other two outputs of GetGraphData are
            // discarded.
            this.GetGraphData(IdMaxList, out exe.Graphs, out _, out _);
        }

        /// <summary>
        /// Combines two series by add, subtract, multiply, divide or XY and adds the result as a
        /// new graph. Unless exe.Copy is set, the source series are removed. The two graphs are
        /// normally ones that OnSeriesRequest returned to the form.
        /// </summary>
        private void OnSeriesCalc(object sender, EventArgs e)
        {
            try
            {
                FormGraphInfo.EventArgsEx exe = (FormGraphInfo.EventArgsEx)e;
                // Exactly two graphs are needed; a null list or any other count is reported with
                // the NullData error code.
                if (exe.Graphs == null || exe.Graphs.Count != 2)
                {
                    UtilityError.ThrowException(false, GetError.NullData);
                    return;
                }
                GraphData targetG1 = exe.Graphs[0];
                GraphData targetG2 = exe.Graphs[1];

                // The result is synced only when both inputs are synced.
                bool Sync = false;
                if (targetG1.SyncEnabled && targetG2.SyncEnabled)
                {
                    Sync = true;
                }

                bool SameData = false;
                // Reference equality: the same GraphData can be picked for both operands, for
                // example to add a series to itself, and this flag stops it from being removed
                // twice.
                if (targetG1 == targetG2)
                {
                    SameData = true;
                }

                GraphConvertType Type = exe.Type;
                string Name = GraphConvertInfo.GetConvertName(Type);
                // Only these five types are handled; any other type returns silently before a
                // process is started.
                if (Type == GraphConvertType.enMath_Add || Type == GraphConvertType.enMath_Sub || Type == GraphConvertType.enMath_Mul || Type == GraphConvertType.enMath_Div)
                {
                    AppSetting.SetProcessStart(Name);
                }
                else if (Type == GraphConvertType.enMath_XY)
                {
                    // An XY result pairs one series against the other, so it is never synced,
                    // whatever the inputs' flags.
                    Sync = false;
                    AppSetting.SetProcessStart(Name);
                }
                else
                {
                    return;
                }
                // The error code reported on failure is chosen per operation type by
                // GetConvertError, and Excp.enSub01 marks the conversion step.
                UtilityError.ThrowException(Utility_GraphConvert.Convert_Arithmetic(Type, false, 0, targetG1, targetG2, out GraphData convert, new EventHandler(this.RecieveMessage)), Utility_GraphConvert.GetConvertError(Type), Excp.enSub01);

                string Symbol = GraphConvertInfo.GetConvertSymbol(Type);
                // The default title joins the source subtitles with the operation symbol; for
                // example, subtitles "A" and "B" with symbol "+" give "A+B". The subtitle is
                // always taken from the args, even when it is empty.
                if (exe.MainTitle == null || exe.MainTitle == string.Empty)
                {
                    convert.MainTitle = targetG1.SubTitle + Symbol + targetG2.SubTitle;
                }
                else
                {
                    convert.MainTitle = exe.MainTitle;
                }
                convert.SubTitle = exe.SubTitle;

                // When not copying, the sources are removed before the result is added. If a
                // source cannot be found, the method returns without adding the result. In the
                // second lookup this happens after the first source has already been removed.
                if (!exe.Copy)
                {
                    if (!this.Find(exe.Graphs[0], out int FoundIdx, out int FoundSdx))
                    {
                        return;
                    }
                    this.RemoveSeries(FoundIdx, FoundSdx, false);

                    if (!SameData)
                    {
                        if (!this.Find(exe.Graphs[1], out FoundIdx, out FoundSdx))
                        {
                            return;
                        }
                        this.RemoveSeries(FoundIdx, FoundSdx, false);
                    }
                }

                // The sync flag computed above is applied after the conversion, so it replaces any
                // value the conversion set.
                convert.SyncEnabled = Sync;
                List<GraphData> src = new List<GraphData> { convert };

                // Excp.enSub02 separates a failure while adding the graph from a conversion
                // failure, which uses enSub01.
                UtilityError.ThrowException(this.AddNewGraph(src, out List<int> _), GetError.AddNewGraph, Excp.enSub02);

                AppSetting.SetProcessEnd(Name);
            }
            catch (Exception exception)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, exception.Message, exception, new EventHandler(this.RecieveMessage));
            }
        }

        /// <summary>
        /// Follows the same flow as OnSeriesCalc, but with one series and the constant in
        /// exe.ConstValue. XY is not accepted here because it needs two series. The result keeps
        /// the source's own sync flag.
        /// </summary>
        private void OnSeriesConstCalc(object sender, EventArgs e)
        {
            try
            {
                FormGraphInfo.EventArgsEx exe = (FormGraphInfo.EventArgsEx)e;
                // Exactly one graph is needed; otherwise the NullData error code is reported.
                if (exe.Graphs == null || exe.Graphs.Count != 1)
                {
                    UtilityError.ThrowException(false, GetError.NullData);
                    return;
                }
                GraphData target = exe.Graphs[0];
                bool Sync = target.SyncEnabled;

                GraphConvertType Type = exe.Type;
                string Name = GraphConvertInfo.GetConvertName(Type);
                if (Type == GraphConvertType.enMath_Add || Type == GraphConvertType.enMath_Sub || Type == GraphConvertType.enMath_Mul || Type == GraphConvertType.enMath_Div)
                {
                    AppSetting.SetProcessStart(Name);
                }
                else
                {
                    return;
                }
                UtilityError.ThrowException(Utility_GraphConvert.Convert_ArithmeticConst(Type, false, exe.ConstValue, target, out GraphData convert, new EventHandler(this.RecieveMessage)), Utility_GraphConvert.GetConvertError(Type), Excp.enSub01);

                string Symbol = GraphConvertInfo.GetConvertSymbol(Type);
                if (exe.MainTitle == null || exe.MainTitle == string.Empty)
                {
                    // Example default title: subtitle "S" with symbol "*" and a constant of 2
                    // gives "S*2". The number is formatted by double.ToString, so it follows the
                    // current culture.
                    convert.MainTitle = target.SubTitle + Symbol + exe.ConstValue.ToString();
                }
                else
                {
                    convert.MainTitle = exe.MainTitle;
                }
                convert.SubTitle = exe.SubTitle;

                // When not copying, the source is removed first; if it cannot be found, the
                // computed result is discarded.
                if (!exe.Copy)
                {
                    if (!this.Find(exe.Graphs[0], out int FoundIdx, out int FoundSdx))
                    {
                        return;
                    }
                    this.RemoveSeries(FoundIdx, FoundSdx, false);
                }

                convert.SyncEnabled = Sync;
                List<GraphData> src = new List<GraphData> { convert };

                UtilityError.ThrowException(this.AddNewGraph(src, out List<int> _), GetError.AddNewGraph, Excp.enSub02);

                AppSetting.SetProcessEnd(Name);
            }
            catch (Exception exception)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, exception.Message, exception, new EventHandler(this.RecieveMessage));
            }
        }

        /// <summary>
        /// Opens the info form on its log page.
        /// </summary>
        private void OnLogOpen(object sender, EventArgs e)
        {
            this.ShowFormInfo(GraphInfoMenu.MenuLog);
        }

        #endregion

        #region "canvas event"
        /// <summary>
        /// Takes keyboard focus for the canvas. For any press other than a right click, it stops
        /// automatic canvas behaviour on panels whose DeformHide is set. The finally block records
        /// the press location even on an early return, so the next move compares against it.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Focus is taken before the empty check, so the canvas gets key input even when it
                // holds no graphs.
                this.Focus();

                if (this.gGraphPanel == null || this.gGraphPanel.Count == 0)
                {
                    return;
                }
                if (e.Button == MouseButtons.Right)
                {
                    return;
                }
                foreach (GraphPanel Panel in this.gGraphPanel)
                {
                    if (Panel.DeformHide)
                    {
                        Panel.StopAutoCanvas();
                    }
                }
            }
            finally
            {
                this.gMouseOldPoint = e.Location;
            }
        }

        /// <summary>
        /// Re-checks which graph the pointer is over. Right-button drags are skipped, and so are
        /// move events at the stored location, which filters out repeated messages with no real
        /// motion. The location is stored in finally on every call.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.gGraphPanel == null || this.gGraphPanel.Count == 0)
                {
                    return;
                }
                if (e.Button == MouseButtons.Right)
                {
                    return;
                }
                if (this.gMouseOldPoint == e.Location)
                {
                    return;
                }

                this.CheckMousePosition();
            }
            finally
            {
                this.gMouseOldPoint = e.Location;
            }
        }

        /// <summary>
        /// Only updates the stored mouse location; finally runs whether or not the empty check
        /// returns.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.gGraphPanel == null || this.gGraphPanel.Count == 0)
                {
                    return;
                }
            }
            finally
            {
                this.gMouseOldPoint = e.Location;
            }
        }

        /// <summary>
        /// Handles a click on a graph panel or graph box. Shape and series selections are cleared,
        /// then that graph's selection is toggled, added to the current selection when Shift is
        /// held. Senders of any other type are ignored after the clears. The sender's Id indexes
        /// gTitlePanel directly, so Ids must match list positions.
        /// </summary>
        private void OnOneClickSelect(object sender, EventArgs e)
        {
            if (this.gTitlePanel == null || this.gTitlePanel.Count == 0) { return; }

            this.ClearShapeSelect(sender, e);
            this.ClearSeriesSelect(sender, e);

            int Id;
            // The comparison is exact type equality, so a subclass of GraphPanel or GraphBox falls
            // through to the else branch.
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
            this.Select(Utility.Is_ShiftKey_Pressed(), Id, !this.gTitlePanel[Id].Select);
        }

        #endregion

        #region "row event"
        /// <summary>
        /// Begins a row separator drag. Only from standby does it disable panel resizing, hide the
        /// tool cursor and move to enMoveStart. A press while already in a drag state only updates
        /// the stored point.
        /// </summary>
        private void OnRowMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            if (this.gMouseRowState == GraphMouseState.enStandby)
            {
                //not resize panel
                foreach (GraphPanel Panel in this.gGraphPanel)
                {
                    Panel.ResizeHide = true;
                }

                //change state
                this.HideToolCursor();
                this.gMouseRowState = GraphMouseState.enMoveStart;
            }
            this.gMouseOldPoint = e.Location;
        }

        /// <summary>
        /// On each step of a separator drag, rebuilds the column widths from the separator
        /// positions, then resizes and redraws every graph.
        /// </summary>
        private void OnRowMouseMove(object sender, MouseEventArgs e)
        {
            if (this.gMouseOldPoint == e.Location || e.Button == MouseButtons.Right)
            {
                return;
            }

            switch (this.gMouseRowState)
            {
                case GraphMouseState.enMoveStart:
                case GraphMouseState.enMoveCont:
                    // The last column's width before the rebuild, used later to measure how much
                    // it changed.
                    int OldSize = this.gRowWidth[this.gRowLineCount.Count - 1];

                    // Each column's width is the distance from the previous separator's right edge
                    // to its own right edge. Example: separators ending at 300 and 500 give widths
                    // 300 and 200. On an 800-wide canvas, the last column then gets 800 - 500 =
                    // 300.
                    int PrevRight = 0;
                    // All widths are zeroed first because the last width is computed from Sum(),
                    // which must not include its old value.
                    for (int i = 0; i < this.gRowWidth.Count; i++)
                    {
                        this.gRowWidth[i] = 0;
                    }
                    for (int i = 0; i < this.gRowSeparator.Count; i++)
                    {
                        this.gRowWidth[i] = this.gRowSeparator[i].Bounds.Right - PrevRight;
                        PrevRight = this.gRowSeparator[i].Bounds.Right;
                    }
                    this.gRowWidth[this.gRowLineCount.Count - 1] = this.Width - this.gRowWidth.Sum();

                    // With no zoomed graph, the method returns before switching to enMoveCont or
                    // storing the point. A later mouse up from enMoveStart therefore does not
                    // rebuild the layout.
                    int Idx = this.FindZoomIndex();
                    if (Idx < 0)
                    {
                        return;
                    }
                    // Diff is how much the last column shrank. Example: 300 to 250 gives 50, so
                    // the zoomed graph and its title shift right by 50 and the graph narrows to
                    // 250 minus the title width.
                    int Diff = OldSize - this.gRowWidth[this.gRowLineCount.Count - 1];
                    for (int i = (this.gGraphPanel.Count - 1); i >= 0; i--)
                    {
                        if (i == Idx)
                        {
                            this.gTitlePanel[i].Left += Diff;
                            this.gGraphPanel[i].SetBounds(this.gGraphPanel[i].Bounds.X + Diff, this.gGraphPanel[i].Bounds.Y, this.gRowWidth[this.gRowLineCount.Count - 1] - this.gTitle_Width, this.gGraphPanel[i].Bounds.Height);
                        }
                        else
                        {
                            // Every other graph takes the first column's width minus the title
                            // width and one separator width.
                            this.gGraphPanel[i].Width = this.gRowWidth[0] - this.gTitle_Width - this.gRowSeparator[0].Width;
                        }

                        // The plot area excludes the Y axis width and, when the X axis is drawn,
                        // its height. The scale area must be set before DrawGraph.
                        int WidthNew = this.gGraphPanel[i].Width - this.gAxisY_Width;
                        int HeightNew = this.gGraphPanel[i].Height;
                        if (this.gGraphPanel[i].DrawAxisXEnabled)
                        {
                            HeightNew -= this.gAxisX_Height;
                        }
                        this.gGraphPanel[i].Series.SetCanvasScaleArea(WidthNew, HeightNew);

                        // UpdateTip runs inside the loop, once for each graph.
                        this.UpdateTip(false);

                        this.gGraphPanel[i].DrawGraph();
                    }

                    // The info form's series menu is refreshed after the sizes change.
                    this.gFormInfo.SetMenuSeries();

                    this.gMouseRowState = GraphMouseState.enMoveCont;
                    break;
            }

            this.gMouseOldPoint = e.Location;
        }

        /// <summary>
        /// Ends a row drag according to how far it got, and always returns the state to standby.
        /// </summary>
        private void OnRowMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            switch (this.gMouseRowState)
            {
                // No resize step happened, so panel resizing is re-enabled and the state is reset,
                // but the layout is not rebuilt.
                case GraphMouseState.enMoveStart:
                    //reset resize panel
                    foreach (GraphPanel Panel in this.gGraphPanel)
                    {
                        Panel.ResizeHide = false;
                    }
                    this.gMouseRowState = GraphMouseState.enStandby;
                    break;

                // A real resize happened, so panel resizing is re-enabled and SetLayoutEnd(true)
                // finalizes the new layout.
                case GraphMouseState.enMoveCont:
                    //reset resize panel
                    foreach (GraphPanel Panel in this.gGraphPanel)
                    {
                        Panel.ResizeHide = false;
                    }
                    this.SetLayoutEnd(true);
                    this.gMouseRowState = GraphMouseState.enStandby;
                    break;

                // Any other state is just reset; the panels' ResizeHide flags are left as they
                // are.
                default:
                    this.gMouseRowState = GraphMouseState.enStandby;
                    break;
            }
            this.gMouseOldPoint = e.Location;
        }

        #endregion

        #region "title event"
        /// <summary>
        /// Starts tracking a possible title drag. gOneClickState marks a press that may still turn
        /// out to be a click, and gOneClickStaPoint records where it began so the move handler can
        /// measure the distance.
        /// </summary>
        private void OnTitleMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            this.gOneClickState = GraphMouseState.enMoveStart;

            // The title drag state only advances from standby.
            if (this.gMouseTitleState == GraphMouseState.enStandby)
            {
                this.gMouseTitleState = GraphMouseState.enMoveStart;
            }

            this.gMouseOldPoint = e.Location;
            this.gOneClickStaPoint = e.Location;
        }

        /// <summary>
        /// Once the pointer has moved far enough from the press point, the press is treated as a
        /// drag. The graph and its title move with the mouse. When the pointer enters another
        /// graph's area, the graph is moved to that position in the lists.
        /// </summary>
        private void OnTitleMouseMove(object sender, MouseEventArgs e)
        {
            if (this.gMouseOldPoint == e.Location || e.Button == MouseButtons.Right)
            {
                return;
            }

            if (this.gOneClickState == GraphMouseState.enMoveStart)
            {
                // Either axis alone can start the drag. Example: with gOneClickWidth 5, a press at
                // (10,10) stays a click until x reaches 15 or 5, or y reaches 15 or 5.
                if (Math.Abs(this.gOneClickStaPoint.X - e.X) >= this.gOneClickWidth || Math.Abs(this.gOneClickStaPoint.Y - e.Y) >= this.gOneClickWidth)
                {
                    //change state
                    this.gOneClickState = GraphMouseState.enMoveCont;
                }
            }
            if (this.gOneClickState == GraphMouseState.enMoveStart)
            {
                return;
            }

            int Id = ((TitlePanel)sender).Id;
            switch (this.gMouseTitleState)
            {
                case GraphMouseState.enMoveStart:
                case GraphMouseState.enMoveCont:
                    // Dragging needs more than one graph counted across all rows; otherwise
                    // nothing moves and the state stays enMoveStart.
                    if (this.gRowLineCount.Sum() > 1)
                    {
                        // Brought to the front so the dragged panel and title draw over the
                        // others.
                        this.gGraphPanel[Id].BringToFront();
                        this.gTitlePanel[Id].BringToFront();
                        int Difference_X = 0;
                        // Horizontal movement is applied only when gRowZoom is set; otherwise the
                        // drag moves the graph vertically only.
                        if (this.gRowZoom)
                        {
                            Difference_X = e.Location.X - this.gMouseOldPoint.X;
                        }
                        int Difference_Y = e.Location.Y - this.gMouseOldPoint.Y;
                        this.gGraphPanel[Id].Left += Difference_X;
                        this.gGraphPanel[Id].Top += Difference_Y;
                        this.gTitlePanel[Id].Left += Difference_X;
                        this.gTitlePanel[Id].Top += Difference_Y;

                        // The hit area extends each graph's bounds leftward by the title width, so
                        // hovering over a title counts. The dragged graph itself is skipped, and
                        // the first match wins.
                        int NewIdx = -1;
                        for (int i = 0; i < this.gGraphPanel.Count; i++)
                        {
                            // Cursor.Position is in screen coordinates, so it is converted to this
                            // canvas's client coordinates before the hit test.
                            Point MousePos = this.PointToClient(Cursor.Position);
                            Rectangle Title = new Rectangle(this.gGraphPanel[i].Bounds.X - this.gTitle_Width, this.gGraphPanel[i].Bounds.Y, this.gGraphPanel[i].Bounds.Width + this.gTitle_Width, this.gGraphPanel[i].Bounds.Height);
                            if (Title.Contains(MousePos) == true && Id != i)
                            {
                                NewIdx = i;
                                break;
                            }
                        }
                        if (NewIdx != -1)
                        {
                            // Zoom is cleared on both the dragged graph and the target before they
                            // change places.
                            if (this.gGraphPanel[Id].Zoom == true)
                            {
                                this.gGraphPanel[Id].Zoom = false;
                            }
                            if (this.gGraphPanel[NewIdx].Zoom == true)
                            {
                                this.gGraphPanel[NewIdx].Zoom = false;
                            }

                            // The three parallel lists are changed together so their indexes stay
                            // aligned. Removing and then inserting at NewIdx shifts the graphs in
                            // between by one; for example, moving index 0 to 2 in [A,B,C] gives
                            // [B,C,A].
                            GraphPanel gp = this.gGraphPanel[Id];
                            TitlePanel tp = this.gTitlePanel[Id];
                            BoxStyle st = this.gStyle[Id];
                            this.gGraphPanel.RemoveAt(Id);
                            this.gTitlePanel.RemoveAt(Id);
                            this.gStyle.RemoveAt(Id);
                            this.gGraphPanel.Insert(NewIdx, gp);
                            this.gTitlePanel.Insert(NewIdx, tp);
                            this.gStyle.Insert(NewIdx, st);

                            // Ids are renumbered after the reorder because they are used as list
                            // indexes. The layout is then rebuilt around the moved graph's new
                            // index.
                            this.ResetId();
                            this.SetLayout(true, NewIdx);
                        }

                        this.Refresh();
                        this.gMouseTitleState = GraphMouseState.enMoveCont;
                    }
                    break;
            }

            this.gMouseOldPoint = e.Location;
        }

        /// <summary>
        /// If no drag happened, the press was a click and toggles selection, except on a minimized
        /// graph. After a drag, SetLayout rebuilds the layout to settle panels into their slots.
        /// With a single graph the title state never reaches enMoveCont, so a drag on it ends as a
        /// click.
        /// </summary>
        private void OnTitleMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            switch (this.gMouseTitleState)
            {
                case GraphMouseState.enMoveStart:
                    int Id = ((TitlePanel)sender).Id;
                    if (this.gStyle[Id] != BoxStyle.enMinimize)
                    {
                        this.Select(Utility.Is_ShiftKey_Pressed(), Id, !this.gTitlePanel[Id].Select);
                    }
                    break;

                case GraphMouseState.enMoveCont:
                    this.SetLayout(true);
                    break;
            }
            this.gMouseTitleState = GraphMouseState.enStandby;
            this.gOneClickState = GraphMouseState.enStandby;
            this.gMouseOldPoint = e.Location;
        }
        #endregion

        #region "tool event"
        /// <summary>
        /// Hides the tool cursor while tool bar 1 to 10 is pressed; any other id does nothing.
        /// OnGraphToolMouseUp shows the cursor again.
        /// </summary>
        private void OnGraphToolMouseDown(object sender, EventArgs e)
        {
            int Id = ((Utility_ToolBar)sender).Id;
            switch (Id)
            {
                case 1:
                case 2:
                    this.HideToolCursor();
                    break;

                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    this.HideToolCursor();
                    break;
            }
        }

        /// <summary>
        /// Moves the dragged tool bar or the cursor to the pointer and scrolls the graph box to
        /// follow. Idx is the position in gGraphPanel of the graph box that owns the tool. A tool
        /// with MoveEnabled set is not moved at all.
        /// </summary>
        private void OnGraphToolMouseMove(object sender, EventArgs e)
        {
            Utility_ToolBar senderTool = (Utility_ToolBar)sender;
            int Idx = this.gGraphPanel.IndexOf(this.gGraphPanel.Find(x => x.Id == ((GraphBox)senderTool.Parent).Id));
            if (senderTool.MoveEnabled)
            {
                return;
            }

            GraphBox.EventArgsEx exe = (GraphBox.EventArgsEx)e;
            switch (senderTool.Id)
            {
                // Ids 9 and 10 move the crosshair cursor.
                case 9:
                case 10:
                    this.MoveToolCur(Idx, exe.ScreenPos);
                    break;

                // Once Shift has been seen during a drag, gShiftKeyPressed stays set until mouse
                // up. If Shift is then released, further moves are ignored and the bar stays where
                // it is.
                case 1:
                case 2:
                    if (Utility.Is_ShiftKey_Pressed())
                    {
                        this.gShiftKeyPressed = true;
                    }
                    else if (this.gShiftKeyPressed)
                    {
                        return;
                    }
                    // Nearest-point snapping follows gMesNearest, and the horizontal scroll target
                    // is the tool's canvas start after the move.
                    this.MoveToolMesBarV(this.gMesNearest, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollH((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;
                // Bars 5 and 6 move in sync when the owning graph is synced. Bars 3 and 4 below
                // never sync and scroll vertically instead.
                case 5:
                case 6:
                    this.MoveToolBar(this.gGraphPanel[Idx].SyncEnabled, this.gMesNearest, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollH((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;

                case 3:
                case 4:
                    this.MoveToolBar(false, this.gMesNearest, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollV((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;

                // Ids 7 and 8 are not moved by this handler.
                case 7:
                case 8:
                    break;
            }
        }

        /// <summary>
        /// Uses the same dispatch as the mouse move for bars 1 to 6, but never snaps to the nearest
        /// point and has no Shift handling. Ids 7 to 10 are not moved by key.
        /// </summary>
        private void OnGraphToolMoveByKey(object sender, EventArgs e)
        {
            Utility_ToolBar senderTool = (Utility_ToolBar)sender;
            int Idx = this.gGraphPanel.IndexOf(this.gGraphPanel.Find(x => x.Id == ((GraphBox)senderTool.Parent).Id));

            GraphBox.EventArgsEx exe = (GraphBox.EventArgsEx)e;
            switch (senderTool.Id)
            {
                case 1:
                case 2:
                    this.MoveToolMesBarV(false, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollH((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;
                case 5:
                case 6:
                    this.MoveToolBar(this.gGraphPanel[Idx].SyncEnabled, false, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollH((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;

                case 3:
                case 4:
                    this.MoveToolBar(false, false, senderTool, Idx, exe.ScreenPos);
                    this.CanvasScrollV((GraphBox)senderTool.Parent, out _, new Point((int)senderTool.CanvasStart.X, (int)senderTool.CanvasStart.Y));
                    this.RefreshGraphBox();
                    break;

                case 7:
                case 8:
                    break;
            }
        }
        /// <summary>
        /// Redraws every graph box, so tools moved on other synced graphs show their new positions
        /// too.
        /// </summary>
        private void RefreshGraphBox()
        {
            for (int j = 0; j < this.gGraphPanel.Count; j++)
            {
                this.gGraphPanel[j].RefreshGraphBox();
            }
        }

        /// <summary>
        /// Ends a tool drag: the cursor is shown at the current pointer position and the latched
        /// Shift flag is cleared.
        /// </summary>
        private void OnGraphToolMouseUp(object sender, EventArgs e)
        {
            this.ShowToolCursor();
            this.gShiftKeyPressed = false;
        }

        private void ShowTool()
        {
            foreach (GraphPanel Panel in this.gGraphPanel)
            {
                Panel.GraphTools.Show();
            }
        }

        /// <summary>
        /// The cursor is moved to the current pointer position before it is shown, so it does not
        /// reappear where it was before the drag.
        /// </summary>
        private void ShowToolCursor()
        {
            this.MoveToolCurToCrtPos();
            foreach (GraphPanel Panel in this.gGraphPanel)
            {
                Panel.GraphTools.CursorHide = false;
                Panel.GraphTools.ShowCursor();
            }
        }

        private void HideToolCursor()
        {
            foreach (GraphPanel Panel in this.gGraphPanel)
            {
                Panel.GraphTools.CursorHide = true;
                Panel.GraphTools.HideCursor();
            }
        }

        /// <summary>
        /// A negative id means the pointer is over no graph, and the cursor is left where it is.
        /// </summary>
        private void MoveToolCurToCrtPos()
        {
            int SenderIdx = this.GetMouseOnId();
            if (SenderIdx < 0)
            {
                return;
            }
            this.MoveToolCur(SenderIdx, Cursor.Position);
        }

        /// <summary>
        /// Places the crosshair on the sender graph at the screen point. CurBarV spans the full
        /// graph height at the pointer's X, and CurBarH spans the full width at its Y. Tool 9 on
        /// every other graph then follows the sender's canvas and plot X, and all graph boxes are
        /// refreshed.
        /// </summary>
        private void MoveToolCur(int SenderId, Point ScreenPos)
        {
            Utility_ToolBar Tool = this.gGraphPanel[SenderId].GraphTools.GetTool(9);
            // Tool 9 is the reference cursor; if it is absent or MoveEnabled is set, nothing
            // moves.
            if (Tool == null || Tool.MoveEnabled)
            {
                return;
            }

            Point ClientPos = this.gGraphPanel[SenderId].ScreenToGraphClient(ScreenPos);
            DblPoint Start = new DblPoint(ClientPos.X, 0);
            DblPoint Stop = new DblPoint(ClientPos.X, this.gGraphPanel[SenderId].Graph_Height);
            this.gGraphPanel[SenderId].GraphTools.CurBarV.SetCanvasPosition(Start, Stop);

            Start = new DblPoint(0, ClientPos.Y);
            Stop = new DblPoint(this.gGraphPanel[SenderId].Graph_Width, ClientPos.Y);
            this.gGraphPanel[SenderId].GraphTools.CurBarH.SetCanvasPosition(Start, Stop);

            // The sender's X values are read after its bars are placed, and then passed to
            // MoveSync on each other graph.
            double CanvasX = Tool.CanvasStart.X;
            double PlotX = Tool.PlotStart.X;
            for (int i = 0; i < this.gGraphPanel.Count; i++)
            {
                if (i != SenderId)
                {
                    Tool = this.gGraphPanel[i].GraphTools.GetTool(9);
                    Tool.MoveSync(CanvasX, PlotX);
                }
                this.gGraphPanel[i].RefreshGraphBox();
            }
        }

        /// <summary>
        /// Holding Shift on a synced graph detaches the dragged measurement bar. Its VerticalShowV1
        /// or V2 flag is set on that graph only, and the bar moves unsynced. Without Shift, the
        /// flag is cleared on every graph and the bar moves synced when the owning graph is synced.
        /// Id 1 maps to V1 and any other id to V2. SetToolMesVShow runs before the move so
        /// visibility matches the new flags.
        /// </summary>
        private void MoveToolMesBarV(bool NearestEnabled, Utility_ToolBar SenderTool, int SenderId, Point ScreenPos)
        {
            if (this.gShiftKeyPressed && this.gGraphPanel[SenderId].SyncEnabled)
            {
                if (SenderTool.Id == 1)
                {
                    this.gGraphPanel[SenderId].GraphTools.VerticalShowV1 = true;
                }
                else
                {
                    this.gGraphPanel[SenderId].GraphTools.VerticalShowV2 = true;
                }
                this.SetToolMesVShow();
                this.MoveToolBar(false, NearestEnabled, SenderTool, SenderId, ScreenPos);
            }
            else
            {
                foreach (GraphPanel Panel in this.gGraphPanel)
                {
                    if (SenderTool.Id == 1)
                    {
                        Panel.GraphTools.VerticalShowV1 = false;
                    }
                    else
                    {
                        Panel.GraphTools.VerticalShowV2 = false;
                    }
                }
                this.SetToolMesVShow();
                this.MoveToolBar(this.gGraphPanel[SenderId].SyncEnabled, NearestEnabled, SenderTool, SenderId, ScreenPos);
            }
        }

        /// <summary>
        /// Converts the screen point to plot coordinates through the graph's canvas scale and moves
        /// the tool there. When NearestEnabled is set, the target is first snapped to the nearest
        /// data point.
        /// </summary>
        private void MoveToolBar(bool SyncEnabled, bool NearestEnabled, Utility_ToolBar SenderTool, int SenderId, Point ScreenPos)
        {
            if (SenderTool == null || SenderTool.MoveEnabled)
            {
                return;
            }

            // In synced mode the target comes from the graph under the pointer, or from the sender
            // when the pointer is over no graph, so a drag can cross into other graphs. The result
            // is copied to the same-id tool on every other synced graph, and hints are refreshed
            // on all graphs.
            if (SyncEnabled)
            {
                //synced
                int PointerId = this.GetMouseOnId();
                if (PointerId < 0)
                {
                    PointerId = SenderId;
                }

                Point ClientPos = this.gGraphPanel[PointerId].ScreenToGraphClient(ScreenPos);
                DblPoint Target = new DblPoint() { X = this.gGraphPanel[PointerId].Series.GetCanvasScaleRef().GetCanvasToPlotX(ClientPos.X), Y = this.gGraphPanel[PointerId].Series.GetCanvasScaleRef().GetCanvasToPlotY(ClientPos.Y) };
                if (NearestEnabled == true)
                {
                    // Snapping uses the pointer graph's tool with the same id, because that
                    // graph's data decides the nearest point.
                    Utility_ToolBar tmp = this.gGraphPanel[PointerId].GraphTools.GetTool(SenderTool.Id);
                    this.gGraphPanel[PointerId].GetNearestPoint(tmp, ref Target);
                }

                SenderTool.PlotMove(Target.X, Target.Y);
                // The plot position is read back from the sender after its own PlotMove, and those
                // values are what the other graphs receive.
                double PlotX = SenderTool.PlotStart.X;
                double PlotY = SenderTool.PlotStart.Y;
                for (int j = 0; j < this.gGraphPanel.Count; j++)
                {
                    if (j != SenderId)
                    {
                        if (this.gGraphPanel[j].SyncEnabled == true)
                        {
                            Utility_ToolBar Tool = this.gGraphPanel[j].GraphTools.GetTool(SenderTool.Id);
                            Tool.PlotMove(PlotX, PlotY);
                        }
                    }
                    this.gGraphPanel[j].GraphTools.ShowHintAll();
                }
            }
            else
            {
                //unsynced
                Point ClientPos = this.gGraphPanel[SenderId].ScreenToGraphClient(ScreenPos);
                // In unsynced mode, the conversion, snapping and hint refresh involve only the
                // sender's graph.
                DblPoint Target = new DblPoint() { X = this.gGraphPanel[SenderId].Series.GetCanvasScaleRef().GetCanvasToPlotX(ClientPos.X), Y = this.gGraphPanel[SenderId].Series.GetCanvasScaleRef().GetCanvasToPlotY(ClientPos.Y) };
                if (NearestEnabled == true)
                {
                    this.gGraphPanel[SenderId].GetNearestPoint(SenderTool, ref Target);
                }
                SenderTool.PlotMove(Target.X, Target.Y);

                this.gGraphPanel[SenderId].GraphTools.ShowHintAll();
            }
        }

        /// <summary>
        /// Within each row group, a synced graph shows its vertical bars only when it is first in
        /// the group, or when the graph before it is unsynced or has a detached bar. Unsynced
        /// graphs always show them. Example: three synced graphs with no detached bars get true,
        /// false, false; if the second has V1 set, the third becomes true.
        /// </summary>
        private void SetToolMesVShow()
        {
            for (int i = 0; i < this.gRowGroup.Count; i++)
            {
                for (int j = 0; j < this.gRowGroup[i].Count; j++)
                {
                    if (this.gRowGroup[i][j].SyncEnabled == true)
                    {
                        if (j == 0)
                        {
                            this.gRowGroup[i][j].GraphTools.VerticalShow = true;
                        }
                        else
                        {
                            if (this.gRowGroup[i][j - 1].SyncEnabled == true && this.gRowGroup[i][j - 1].GraphTools.VerticalShowV1 == false && this.gRowGroup[i][j - 1].GraphTools.VerticalShowV2 == false)
                            {
                                this.gRowGroup[i][j].GraphTools.VerticalShow = false;
                            }
                            else
                            {
                                this.gRowGroup[i][j].GraphTools.VerticalShow = true;
                            }
                        }
                    }
                    else
                    {
                        this.gRowGroup[i][j].GraphTools.VerticalShow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same rule to edit bars, but among selected graphs only. A selected synced
        /// graph shows them when it is the first selected one after a start or an unselected graph,
        /// or when the graph before it is unsynced. Example: selected synced, selected synced,
        /// unselected, selected synced gives true, false, unchanged, true.
        /// </summary>
        private void SetToolEditShow()
        {
            int SelectedCnt = 0;
            for (int i = 0; i < this.gRowGroup.Count; i++)
            {
                bool First = true;
                for (int j = 0; j < this.gRowGroup[i].Count; j++)
                {
                    int Id = this.gRowGroup[i][j].Id;

                    if (this.gTitlePanel[Id].Select == false)
                    {
                        First = true;
                        continue;
                    }

                    SelectedCnt++;
                    if (this.gRowGroup[i][j].SyncEnabled == true)
                    {
                        if (First == true)
                        {
                            this.gRowGroup[i][j].GraphTools.EditVerticalShow = true;
                            First = false;
                        }
                        else
                        {
                            if (this.gRowGroup[i][j - 1].SyncEnabled == true)
                            {
                                this.gRowGroup[i][j].GraphTools.EditVerticalShow = false;
                            }
                            else
                            {
                                this.gRowGroup[i][j].GraphTools.EditVerticalShow = true;
                            }
                        }
                    }
                    else
                    {
                        this.gRowGroup[i][j].GraphTools.EditVerticalShow = true;
                    }
                }
            }
        }
        #endregion
        #region "panel event"
        /// <summary>
        /// Stores the X axis height shared by all graphs and starts the axis resize. The event is
        /// ignored when the sender's height already equals the stored value. The sender's Id is
        /// used directly as the index into gGraphPanel.
        /// </summary>
        private void OnAxisResizeX(object sender, EventArgs e)
        {
            int Senderidx = ((GraphPanel)sender).Id;
            if (this.gAxisX_Height == this.gGraphPanel[Senderidx].GraphAxisX.Height)
            {
                return; //y axe axis change
            }

            this.gAxisX_Height = this.gGraphPanel[Senderidx].GraphAxisX.Height;
            this.AxisResizeStart();
        }

        /// <summary>
        /// Mirrors the X handler for the shared Y axis width, ignoring events where the width is
        /// unchanged.
        /// </summary>
        private void OnAxisResizeY(object sender, EventArgs e)
        {
            int Senderidx = ((GraphPanel)sender).Id;
            if (this.gAxisY_Width == this.gGraphPanel[Senderidx].GraphAxisY.Width)
            {
                return;  //x axe axis change
            }

            this.gAxisY_Width = this.gGraphPanel[Senderidx].GraphAxisY.Width;
            this.AxisResizeStart();
        }

        /// <summary>
        /// Both end handlers finish with the same AxisResizeEnd, whichever axis changed.
        /// </summary>
        private void OnAxisResizeEndX(object sender, EventArgs e)
        {
            this.AxisResizeEnd();
        }

        private void OnAxisResizeEndY(object sender, EventArgs e)
        {
            this.AxisResizeEnd();
        }
        #endregion
    }
}
