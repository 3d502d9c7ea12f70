/*
 * Drives shape drawing on a loaded graph by calling the canvas's and GraphBox's private handlers
 * through App.Call and App.Get with hand-built mouse and key events, then reads the results back
 * from the box's shape list. Each test loads a fresh graph with Load, chooses a Draw mode with
 * Mode, clicks and drags with Mouse and Drag, and asserts on the first ShapeTip of each
 * ShapeObject. End runs in every finally block, so the canvas is emptied even when an assert
 * fails. Expected formula texts are computed from the box's own canvas scale in LineFormula, so
 * they follow whichever graph type was loaded. Mode flips a check each time it is called, so tests
 * call it a second time with the same caption to clear a mode before choosing another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>
    /// Shapes drawn on a graph from the 作図/Draw menu, by the GraphBox mouse and key
    /// handlers as Windows Forms calls them, and the shape context menu.
    /// </summary>
    [ResetProgram]
    public class ShapeTests
    {
        /// <summary>
        /// {0} receives the graph type name; the three rows are the points (1,1), (10,10) and
        /// (100,1000), all positive, which the log-axis cases need for Log10.
        /// </summary>
        private const string Csv = "enGraphXYYY,{0}\r\n,Volt\r\nTime,ch1\r\n1,1\r\n10,10\r\n100,1000\r\n";

        /// <summary>A graph read from CSV text as File > Open reads it; the new graph's box.</summary>
        private static GraphBox Load(string GraphType = "enGraphNormal")
        {
            // Fails at once if the program window has not started, since the file is read onto its
            // canvas.
            Assert.NotNull(App.Form);
            string File_ = Path.Combine(App.NewFolder(), "s.csv");
            File.WriteAllText(File_, string.Format(Csv, GraphType), Encoding.ASCII);
            // The cast to object keeps the path array as the one argument to ReadFile instead of
            // letting it become the argument list.
            App.Call(App.Canvas, "ReadFile", (object)new[] { File_ });
            // The graph just read is the last panel in the canvas's list.
            return Panels().Last().GraphBox;
        }

        private static List<GraphPanel> Panels() => (List<GraphPanel>)App.Get(App.Canvas, "gGraphPanel");

        /// <summary>Clicks a Draw menu item: the check flips, then its handler runs.</summary>
        private static void Mode(Func<string> Caption, string Handler)
        {
            var Menu = (GraphMenu)App.Get(App.Canvas, "gMenu");
            var Btn = (CheckButton)Menu.Shape.Child.Find(x => x.Text == Caption());
            // The check has already changed when the handler is called, as with a real click; a
            // second call with the same caption flips it back.
            Btn.CheckOn = !Btn.CheckOn;
            App.Call(App.Canvas, Handler, Btn, EventArgs.Empty);
        }

        /// <summary>Cancels the mode as Esc does and removes every graph, as the tests found the canvas.</summary>
        private static void End()
        {
            App.Call(App.Canvas, "CancelMenu", (object)null);
            App.Call(App.Canvas, "OnRemoteRemoveAll", null, EventArgs.Empty);
        }

        private static void Mouse(GraphBox Box, string Handler, MouseButtons Button, int X, int Y, int Clicks = 1)
        {
            // The box itself is passed as sender and the wheel delta is always 0; Clicks is 1 for
            // presses, 0 for moves and 2 for the second press of a double-click.
            App.Call(Box, Handler, Box, new MouseEventArgs(Button, Clicks, X, Y, 0));
        }

        private static void Drag(GraphBox Box, int X0, int Y0, int X1, int Y1)
        {
            Mouse(Box, "OnMouseDown", MouseButtons.Left, X0, Y0);
            // Four moves at quarter steps; the product is taken before the division, so the last
            // step lands exactly on the end point, e.g. 50 to 250 gives 100, 150, 200, 250.
            for (int i = 1; i <= 4; i++)
            {
                Mouse(Box, "OnMouseMove", MouseButtons.Left, X0 + (X1 - X0) * i / 4, Y0 + (Y1 - Y0) * i / 4, 0);
            }
            Mouse(Box, "OnMouseUp", MouseButtons.Left, X1, Y1);
        }

        /// <summary>Double-clicks the memo at (X, Y), types the text into its box and clicks away.</summary>
        private static void MemoText(GraphBox Box, int X, int Y, string Text_)
        {
            // The first click selects the memo; the second press with Clicks = 2, together with
            // the double-click event, opens its text box.
            Mouse(Box, "OnMouseDown", MouseButtons.Left, X, Y);
            Mouse(Box, "OnMouseUp", MouseButtons.Left, X, Y);
            Mouse(Box, "OnMouseDown", MouseButtons.Left, X, Y, 2);
            Mouse(Box, "OnMouseDoubleClick", MouseButtons.Left, X, Y, 2);
            Mouse(Box, "OnMouseUp", MouseButtons.Left, X, Y);
            // Single fails unless exactly one text box is visible, so this also checks that the
            // double-click opened one.
            Box.Controls.OfType<TextBoxEx>().Single(x => x.Visible).Text = Text_;
            // The click at (400, 220) lands away from the shapes these tests draw and ends the
            // text edit.
            Mouse(Box, "OnMouseDown", MouseButtons.Left, 400, 220);
            Mouse(Box, "OnMouseUp", MouseButtons.Left, 400, 220);
        }

        private static void Key(GraphBox Box, Keys Key_) => App.Call(Box, "OnKeyDown", Box, new KeyEventArgs(Key_));

        /// <summary>
        /// The list is in drawing order; the front/back test relies on index 0 being the back.
        /// </summary>
        private static List<ShapeObject> Shapes(GraphBox Box) => (List<ShapeObject>)App.Get(Box, "gShapeObjects");

        private static ShapeTip Tip(ShapeObject Obj)
        {
            Obj.GetTips(out List<ShapeTip> Tips);
            // Only the first tip is used; an empty list throws here.
            return Tips[0];
        }

        private static IList<DblPoint> Points(ShapeObject Obj) => Tip(Obj).Elements[0].Data;

        /// <summary>
        /// Single fails if no shape or more than one shape has the name prefix, e.g. the text box
        /// that a fit line adds next to itself.
        /// </summary>
        private static string Text(GraphBox Box, string NamePrefix) => Tip(Shapes(Box).Single(x => x.Name.StartsWith(NamePrefix))).Text;

        /// <summary>
        /// Uses the same digit format as the program's hint text, so the expected strings compare
        /// exactly.
        /// </summary>
        private static string F(double Value) => Value.ToString(AppInfo.AppSetting.GetHintDigit());

        /// <summary>The formula box text FormulaLine should give for a line between two canvas points.</summary>
        private static string LineFormula(GraphBox Box, int X0, int Y0, int X1, int Y1)
        {
            AreaScale S = Box.Series.GetCanvasScaleRef();
            double Dx0 = S.GetCanvasToDataX(X0), Dy0 = S.GetCanvasToDataY(Y0);
            double Dx1 = S.GetCanvasToDataX(X1), Dy1 = S.GetCanvasToDataY(Y1);
            GraphType T = Box.Series.GraphType;
            // On a log axis the formula is in log units; e.g. on LogXY, data (1,1) and (10,1000)
            // become (0,0) and (1,3), giving slope 3, intercept 0 and power 3.
            if (T == GraphType.enGraphLogX || T == GraphType.enGraphLogXY) { Dx0 = Math.Log10(Dx0); Dx1 = Math.Log10(Dx1); }
            if (T == GraphType.enGraphLogY || T == GraphType.enGraphLogXY) { Dy0 = Math.Log10(Dy0); Dy1 = Math.Log10(Dy1); }
            // The horizontal and vertical cases are chosen on the canvas ints, not on data values;
            // a zero-length drag meets the Y0 == Y1 test first and gives "Y=".
            if (Y0 == Y1) { return "Y=" + F(Dy0); }
            if (X0 == X1) { return "X=" + F(Dx0); }
            double Slope = (Dy1 - Dy0) / (Dx1 - Dx0);
            // The intercept is taken at data X = 0 through the first point: Dy0 - Slope * Dx0.
            string Text_ = CommonText.Slope + " " + F(Slope) + "\r\n" + CommonText.Intercept + " " + F(Dy0 - Slope * Dx0);
            if (T == GraphType.enGraphLogY) { Text_ += "\r\n" + CommonText.BaseOfExp + " " + F(Math.Pow(10, Slope)); }
            if (T == GraphType.enGraphLogXY) { Text_ += "\r\n" + CommonText.PowerOfExp + " " + F(Slope); }
            return Text_;
        }

        /// <summary>
        /// The first four rows cover every graph type with the same slanted drag; ending at Y1 =
        /// 200 gives a horizontal line and ending at X1 = 50 a vertical one.
        /// </summary>
        [Theory]
        [InlineData("enGraphNormal", 250, 40)]
        [InlineData("enGraphLogX", 250, 40)]
        [InlineData("enGraphLogY", 250, 40)]
        [InlineData("enGraphLogXY", 250, 40)]
        [InlineData("enGraphNormal", 250, 200)]
        [InlineData("enGraphNormal", 50, 40)]
        public void LineFitBoxShowsTheFormulaOfTheDraggedLine(string GraphType, int X1, int Y1)
        {
            GraphBox Box = Load(GraphType);
            try
            {
                Mode(() => CanvasMenu.MenuShapeLineFit, "OnShapeLineFit");
                Drag(Box, 50, 200, X1, Y1);

                // A fit line makes two shapes, the line at index 0 and its formula text box.
                Assert.Equal(2, Shapes(Box).Count);
                Assert.Equal(ShapeElementType.enLine, Tip(Shapes(Box)[0]).Elements[0].Type);
                Assert.Equal(LineFormula(Box, 50, 200, X1, Y1), Text(Box, "TipLineText"));
            }
            finally { End(); }
        }

        [Fact]
        public void ExpFitBoxShowsATimeConstantOfOneFifthOfTheDraggedSpan()
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeExpFit, "OnShapeExpFit");
                Drag(Box, 50, 200, 250, 40);

                AreaScale S = Box.Series.GetCanvasScaleRef();
                // The expected time constant is 0.2 times the dragged data span in X, measured
                // from the drag start at canvas X 50.
                Func<int, string> Tc = X1 => CommonText.TimeConstant + " " + F((S.GetCanvasToDataX(X1) - S.GetCanvasToDataX(50)) * 0.2);
                Assert.Equal(ShapeElementType.enPolygonExp, Tip(Shapes(Box)[0]).Elements[0].Type);
                Assert.Equal(Tc(250), Text(Box, "TipExpText"));

                // (250, 120) is the right handle: X at the drag end and Y halfway between 200 and
                // 40.
                Drag(Box, 250, 120, 350, 120);          // right handle: the box follows the deform
                Assert.Equal(Tc(350), Text(Box, "TipExpText"));
            }
            finally { End(); }
        }

        /// <summary>
        /// Captions are given as property names, since attribute arguments must be constants, and
        /// are read by reflection when the test runs.
        /// </summary>
        [Theory]
        [InlineData("MenuShapeRectMemo", "OnShapeRectMemo", ShapeElementType.enRectangle, "TipRectMemo")]
        [InlineData("MenuShapeLine", "OnShapeLine", ShapeElementType.enLine, "TipLine")]
        [InlineData("MenuShapeCircle", "OnShapeCircle", ShapeElementType.enArc, "TipCircle")]
        public void DragDrawsTheShapeOfTheChosenMode(string Caption, string Handler, ShapeElementType Type, string Name)
        {
            Func<string> Caption_ = () => (string)typeof(CanvasMenu).GetProperty(Caption).GetValue(null);
            GraphBox Box = Load();
            try
            {
                Mode(Caption_, Handler);
                Drag(Box, 200, 100, 300, 150);
                // This extra click away from the shape must not add a shape, which the Single
                // below checks.
                Mouse(Box, "OnMouseDown", MouseButtons.Left, 400, 220);
                Mouse(Box, "OnMouseUp", MouseButtons.Left, 400, 220);

                // A click without a drag draws nothing.
                ShapeObject Obj = Shapes(Box).Single();
                Assert.Equal(Name, Obj.Name);
                Assert.Equal(Type, Tip(Obj).Elements[0].Type);
                IList<DblPoint> P = Points(Obj);
                // For a circle, points 2 and 3 hold the dragged corners; for a rectangle the
                // second-to-last point is taken as the far corner, and for a line the last point.
                DblPoint First = Type == ShapeElementType.enArc ? P[2] : P[0];
                DblPoint Last = Type == ShapeElementType.enArc ? P[3] : P[P.Count - 1 - (Type == ShapeElementType.enRectangle ? 1 : 0)];
                Assert.Equal(new[] { 200.0, 100, 300, 150 }, new[] { First.X, First.Y, Last.X, Last.Y });
            }
            finally { End(); }
        }

        [Fact]
        public void RectMemoTakesTheTextTypedAfterADoubleClick()
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                MemoText(Box, 250, 125, "memo\r\ntext");

                Assert.Equal("memo\r\ntext", Tip(Shapes(Box).Single()).Text);
                Assert.DoesNotContain(Box.Controls.OfType<TextBoxEx>(), x => x.Visible);
            }
            finally { End(); }
        }

        [Theory]
        [InlineData("MenuShapeAreaSelect", "OnShapeAreaSelect")]
        [InlineData("MenuShapeAreaRemove", "OnShapeAreaRemove")]
        public void AreaDragCatchesOnlyTheShapesWhollyInside(string Caption, string Handler)
        {
            Func<string> Caption_ = () => (string)typeof(CanvasMenu).GetProperty(Caption).GetValue(null);
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                // The area below spans (30,30) to (180,120): the first line lies within it, the
                // second runs past its right edge at 180, and the third lies wholly outside.
                Drag(Box, 50, 50, 100, 80);     // inside
                Drag(Box, 120, 60, 250, 90);    // half inside
                Drag(Box, 300, 150, 400, 200);  // outside
                // Line mode is switched off before the area mode is chosen.
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                Mode(Caption_, Handler);
                Drag(Box, 30, 30, 180, 120);

                if (Handler == "OnShapeAreaSelect")
                {
                    // Only the first line is selected; the half-inside line is not.
                    Assert.Equal(new[] { true, false, false }, Shapes(Box).Select(x => Tip(x).Select));
                }
                else
                {
                    // After removal only the lines starting at X 120 and 300 remain, so only the
                    // wholly inside line was removed.
                    Assert.Equal(new[] { 120.0, 300 }, Shapes(Box).Select(x => Points(x)[0].X));
                }
            }
            finally { End(); }
        }

        /// <summary>Selects the shape at (X, Y) by a click, right-clicks it and clicks a menu entry.</summary>
        private static void ShapeMenu(GraphBox Box, int X, int Y, Func<Utility_ShapeMenu, ToolStripItem> Item)
        {
            // A left click first selects the shape so the right click opens the menu for it.
            Mouse(Box, "OnMouseDown", MouseButtons.Left, X, Y);
            Mouse(Box, "OnMouseUp", MouseButtons.Left, X, Y);
            Mouse(Box, "OnMouseDown", MouseButtons.Right, X, Y);
            Mouse(Box, "OnMouseUp", MouseButtons.Right, X, Y);
            var Menu = (Utility_ShapeMenu)App.Get(Box, "gMenuShape");
            // Fails if the right click did not open the shape menu.
            Assert.True(Menu.Visible);
            Item(Menu).PerformClick();
            Menu.Close();
            App.Pump();
        }

        private static string Style(ShapeTip Tip_, string What)
        {
            ShapePen P = Tip_.ElementsPen;
            switch (What)
            {
                case "Width": return P.Width.ToString();
                // Colors are compared as eight hex digits of ARGB so the expected values fit in
                // attributes.
                case "Color": return P.Color.ToArgb().ToString("X8");
                case "Style": return P.Style.ToString();
                case "Fill": return P.FillColor.ToArgb().ToString("X8");
                case "CapStart": return P.CapStartData.Type.ToString();
                case "CapEnd": return P.CapEndData.Type.ToString();
                case "CapMid": return P.CapMidData.Type.ToString();
                case "FontSize": return Tip_.TextFont.Size.ToString();
                case "FontStyle": return Tip_.TextFont.Style.ToString();
                // Any other name, such as "TextColor", reads the text color.
                default: return Tip_.TextColor.ToArgb().ToString("X8");
            }
        }

        /// <summary>
        /// Right-click on the memo (shape 0) or the line (shape 1) and click one entry of a submenu;
        /// only that shape changes.
        /// </summary>
        [Theory]
        [InlineData(0, "gPen", "gWidth", 2, "Width", "5")]
        [InlineData(0, "gPen", "gColor", 2, "Color", "FFFFFF00")]
        [InlineData(0, "gPen", "gStyle", 2, "Style", "Dot")]
        [InlineData(0, "gPen", "gBackColor", 3, "Fill", "FF8A2BE2")]
        [InlineData(0, "gCap", "gMid", 1, "CapMid", "enRound")]
        [InlineData(0, "gFont", "gSize", 5, "FontSize", "11")]
        [InlineData(0, "gFont", "gColor", 2, "TextColor", "FFFFFF00")]
        [InlineData(0, "gFont", "gStyle", 0, "FontStyle", "Bold")]
        [InlineData(1, "gCap", "gStart", 2, "CapStart", "enCircle")]
        [InlineData(1, "gCap", "gEnd", 7, "CapEnd", "enArrowNarrow")]
        public void ShapeMenuEntryChangesTheRightClickedShape(int Shape, string Group, string Entry, int Index, string What, string Expected)
        {
            // Both shapes are drawn in each case, so a menu entry that touched the wrong shape
            // would show up in the second assert.
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                // A horizontal line at Y 60, well away from the memo at (200,100)-(300,150).
                Drag(Box, 350, 60, 450, 60);
                ShapeTip Other = Tip(Shapes(Box)[1 - Shape]);
                // The other shape's value is taken before the menu click so it can be compared
                // afterwards.
                string OtherBefore = Style(Other, What);

                // Clicks the memo's centre (250,125) or the line's middle (400,60).
                ShapeMenu(Box, Shape == 0 ? 250 : 400, Shape == 0 ? 125 : 60,
                    Menu => ((ToolStripMenuItem)App.Get(App.Get(Menu, Group), Entry)).DropDownItems[Index]);

                Assert.Equal(Expected, Style(Tip(Shapes(Box)[Shape]), What));
                Assert.Equal(OtherBefore, Style(Tip(Shapes(Box)[1 - Shape]), What));
            }
            finally { End(); }
        }

        /// <summary>
        /// After a synced playback has been played and stopped, opening the shape menu stops the
        /// (stopped) playback again; the right-clicked shape stays the menu's target.
        /// </summary>
        [Fact]
        public void ShapeMenuAfterSyncroPlaybackChangesTheShape()
        {
            GraphBox Box = Load();
            CheckButton Play = ((GraphMenu)App.Get(App.Canvas, "gMenu")).Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay);
            try
            {
                Play.CheckOn = true;
                App.Call(App.Canvas, "OnSyncroPlay", Play, EventArgs.Empty);
                // Confirms that playback really started, so the following call stops a running
                // playback.
                Assert.Equal(BradeRo.MF_AudioPlayer.PlayState.Started, ((Syncro)App.Get(App.Canvas, "gSyncro")).GetState());
                Play.CheckOn = false;
                App.Call(App.Canvas, "OnSyncroPlay", Play, EventArgs.Empty);
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                Drag(Box, 350, 60, 450, 60);

                ShapeMenu(Box, 400, 60, Menu => ((ToolStripMenuItem)App.Get(App.Get(Menu, "gCap"), "gEnd")).DropDownItems[7]);

                Assert.Equal("enArrowNarrow", Style(Tip(Shapes(Box)[0]), "CapEnd"));
            }
            finally { End(); }
        }

        /// <summary>The font name list is built from the font set in use; the standard sets list
        /// Windows fonts, so the installed set is used here.</summary>
        [Fact]
        public void ShapeMenuFontNameChangesTheMemoFont()
        {
            GraphBox Box = Load();
            try
            {
                AppInfo.AppSetting.SetFont(true);
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                // Assumes the font menu lists names in the same order as FontFamilies, so its last
                // entry is this name.
                string Name = AppInfo.AppSetting.FontFamilies.Last().Name;
                ShapeMenu(Box, 250, 125, Menu => ((ToolStripMenuItem)App.Get(App.Get(Menu, "gFont"), "gName")).DropDownItems.Cast<ToolStripItem>().Last());

                Assert.Equal(Name, Tip(Shapes(Box).Single()).TextFont.Name);
            }
            finally
            {
                End();
                // Restored after End so later tests use the standard font set.
                AppInfo.AppSetting.SetFont(false);
            }
        }

        /// <summary>
        /// Shapes are drawn in the order memo, circle, line; the line at Y 125 crosses the memo.
        /// (330,125) hits only the line, past the memo's right edge at 300, and moving it to the
        /// back puts it at index 0. (250,140) hits only the memo, 15 px below the line, and moving
        /// it to the top puts it last.
        /// </summary>
        [Theory]
        [InlineData("gBringToBack", 330, 125, new[] { "TipLine", "TipRectMemo", "TipCircle" })]
        [InlineData("gBringToTop", 250, 140, new[] { "TipCircle", "TipLine", "TipRectMemo" })]
        public void ShapeMenuBringsTheShapeToFrontOrBack(string Entry, int X, int Y, string[] Order)
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Mode(() => CanvasMenu.MenuShapeCircle, "OnShapeCircle");
                Drag(Box, 50, 50, 150, 100);
                Mode(() => CanvasMenu.MenuShapeCircle, "OnShapeCircle");
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                Drag(Box, 150, 125, 350, 125);
                ShapeMenu(Box, X, Y, Menu => (ToolStripItem)App.Get(Menu, Entry));

                Assert.Equal(Order, Shapes(Box).Select(x => x.Name));
            }
            finally { End(); }
        }

        [Fact]
        public void MemoMovesResizesAndNudgesWithMouseAndKeysAndDeleteRemovesIt()
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                ShapeObject Memo = Shapes(Box).Single();
                // Points 0 and 2 are the memo's opposite corners.
                Func<double[]> Corners = () => new[] { Points(Memo)[0].X, Points(Memo)[0].Y, Points(Memo)[2].X, Points(Memo)[2].Y };

                // A drag by (20,10) moves both corners: 200,100 to 220,110 and 300,150 to 320,160.
                Drag(Box, 250, 125, 270, 135);          // body: move
                Assert.Equal(new[] { 220.0, 110, 320, 160 }, Corners());
                // (320,160) is the new bottom-right corner; dragging it to (360,190) moves only
                // that corner.
                Drag(Box, 320, 160, 360, 190);          // bottom-right handle: resize
                Assert.Equal(new[] { 220.0, 110, 360, 190 }, Corners());
                Key(Box, Keys.Up);
                Key(Box, Keys.Up);
                Key(Box, Keys.Left);
                // Each arrow key nudges the memo by one canvas unit: two Ups take Y from 110 to
                // 108 and one Left takes X from 220 to 219, for both corners.
                Assert.Equal(new[] { 219.0, 108, 359, 188 }, Corners());

                // Delete removes the memo, which is still selected.
                Key(Box, Keys.Delete);
                Assert.Empty(Shapes(Box));
            }
            finally { End(); }
        }

        [Fact]
        public void DeformingAFitLineUpdatesItsFormula()
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeLineFit, "OnShapeLineFit");
                // The first drag ends at (150,150), so that point is the end handle dragged next.
                Drag(Box, 50, 200, 150, 150);
                Drag(Box, 150, 150, 250, 40);           // end handle
                Assert.Equal(LineFormula(Box, 50, 200, 250, 40), Text(Box, "TipLineText"));

                // (200,80) lies on the line from (50,200) to (250,40); moving it by (20,10) puts
                // the ends at (70,210) and (270,50).
                Drag(Box, 200, 80, 220, 90);            // body: move
                Assert.Equal(LineFormula(Box, 70, 210, 270, 50), Text(Box, "TipLineText"));
            }
            finally { End(); }
        }

        [Fact]
        public void ShapesAreKeptThroughSsgSaveAndOpen()
        {
            GraphBox Box = Load();
            try
            {
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Drag(Box, 200, 100, 300, 150);
                MemoText(Box, 250, 125, "memo");
                // Also sets a pen width on the memo, so width is checked after reopening.
                ShapeMenu(Box, 250, 125, Menu => ((ToolStripMenuItem)App.Get(App.Get(Menu, "gPen"), "gWidth")).DropDownItems[2]);
                Mode(() => CanvasMenu.MenuShapeRectMemo, "OnShapeRectMemo");
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                Drag(Box, 50, 60, 150, 90);
                Mode(() => CanvasMenu.MenuShapeLine, "OnShapeLine");
                Mode(() => CanvasMenu.MenuShapeLineFit, "OnShapeLineFit");
                Drag(Box, 50, 200, 250, 40);
                Mode(() => CanvasMenu.MenuShapeLineFit, "OnShapeLineFit");
                // the first character's place: a reopened box must not scroll its text sideways
                Func<GraphBox, string[]> Describe = B => { B.Refresh(); return Shapes(B).Select(x => Tip(x).Elements[0].Type + " "
                    + string.Join(";", Points(x).Take(3).Select(p => p.X + "," + p.Y)) + " " + Tip(x).Text + " " + Tip(x).ElementsPen.Width + " "
                    + ((TextBox)App.Get(App.Get(Tip(x), "gTextBoxData"), "gTextBox")).GetPositionFromCharIndex(0)).ToArray(); };
                string[] Before = Describe(Box);
                string File_ = Path.Combine(App.NewFolder(), "s.ssg");
                // Writes the panel at index 0 to an .ssg file; the call must report success.
                Assert.True((bool)App.Call(App.Canvas, "WriteFile", File_, new List<int> { 0 }, false));
                // Removing every graph leaves the reopened file as the only panel.
                End();
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", (object)new[] { File_ }));

                Assert.Equal(Before, Describe(Panels().Single().GraphBox));
                // closed by its title's close button; an exception in a window message would end the program
                Exception Thrown = null;
                // Thrown stays null unless an exception reaches Application.ThreadException while
                // the title's close handler runs.
                System.Threading.ThreadExceptionEventHandler Caught = (s, e) => Thrown = e.Exception;
                Application.ThreadException += Caught;
                App.Call(App.Canvas, "OnTitleClose", App.Titles[0], EventArgs.Empty);
                Application.ThreadException -= Caught;
                Assert.Null(Thrown);
            }
            finally { End(); }
        }
    }
}
