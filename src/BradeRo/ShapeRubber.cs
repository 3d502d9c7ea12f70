/*
 * Shows a temporary preview of a shape being drawn on a work ShapeObject. SetData builds the point
 * list from mouse commands: the last point follows the cursor and earlier points are fixed. Draw
 * replaces the work object's tips with one rubber tip built from those points for the current
 * Type, draws it in front and refreshes it and its parent ShapeBox. Erase removes the image once
 * something has been drawn.
 */
using System.Collections.Generic;
using System.Linq;

namespace BradeRo
{
    /// <summary>
    /// 図形要素用Rubber Band
    /// 
    /// 各メソッドの戻り値はエラー判定用
    /// とくにDrawではShapeObject、ShapeTipの取得に失敗することがあるのでtrueで成功を伝える
    /// </summary>
    public class ShapeRubber
    {
        //処理系
        public enum Command
        {
            enNon,
            enStart,
            /// <summary>
            /// Fixes the moving point at Pos and starts a new moving point.
            /// </summary>
            enNextStart,
            enCont,
            enEnd,
        }
        public ShapeElementType Type = ShapeElementType.enNon;
        /// <summary>
        /// Without a work object, SetData and Draw return false and Erase does nothing. Only the
        /// second constructor sets it, and Clear drops it.
        /// </summary>
        private ShapeObject gWorkObject = null;
        public List<DblPoint> Data=new List<DblPoint>();
        public ShapePen PenData = ShapePen_Rubber.Pen;
        /// <summary>
        /// Set by a successful Draw; Erase acts only when it is true.
        /// </summary>
        private bool gVisibled = false;
        public bool DrawEnabled = true;
        public ShapeRubber() { }
        public ShapeRubber(ShapeObject WorkObject)
        {
            gWorkObject = WorkObject;
        }
        public void Clear()
        {
            Data.Clear();
            Type = ShapeElementType.enNon;
            PenData = ShapePen_Rubber.Pen;
            gWorkObject = null;
            gVisibled = false;
        }
        /// <summary>
        /// Starts from an empty list and sets the element type before applying the command.
        /// </summary>
        public bool SetData(Command Cmd, ShapeElementType _Type, DblPoint Pos)
        {
            Data.Clear();
            Type = _Type;
            return SetData(Cmd, Pos);
        }
        public bool SetData(Command Cmd, DblPoint Pos)
        {
            if (gWorkObject is null) { return false; }

            switch (Cmd)
            {
                // The first point stays as the anchor, and the second is the one later commands
                // edit in place.
                case Command.enStart:
                    Data.Add(new(Pos));
                    Data.Add(new(Pos));
                    break;
                case Command.enNextStart:
                    // NextStart, Cont and End all edit the last point, so they need a prior Start;
                    // Last() throws InvalidOperationException on an empty list.
                    Data.Last().X = Pos.X;
                    Data.Last().Y = Pos.Y;
                    Data.Add(new(Pos));
                    break;
                case Command.enCont:
                    Data.Last().X = Pos.X;
                    Data.Last().Y = Pos.Y;
                    break;
                case Command.enEnd:
                    Data.Last().X = Pos.X;
                    Data.Last().Y = Pos.Y;
                    Utility.RemoveSame(Data);
                    break;
                default:
                    return false;
            }
            return true;
        }
        public bool Draw()
        {
            if (gWorkObject is null || !DrawEnabled) { return false; }
            if (!gWorkObject.GetShape(out ShapeTips MyTipGroup)) { return false; }
            List<ShapeElement> ElementGroup = new();
            ShapeElement MyElementData;

            // Existing tips are cleared before each redraw, even when building the element then
            // fails.
            MyTipGroup.ClearTip();

            switch (Type)
            {
                case ShapeElementType.enLine:
                    if (!ShapeElement_Line.GetData(PenData, false, Data, out MyElementData)) { return false; }
                    ElementGroup.Add(MyElementData);
                    break;
                case ShapeElementType.enRectangle:
                // enPolygonExp is previewed as a rectangle built from the same points.
                case ShapeElementType.enPolygonExp:
                    if (!ShapeElement_Rectangle.GetData(PenData, false, Data, out MyElementData)) { return false; }
                    ElementGroup.Add(MyElementData);
                    break;
                case ShapeElementType.enPolygon:
                case ShapeElementType.enClosedPolygon:
                    // Two points preview as a line until a third point makes a polygon; fewer than
                    // two fail.
                    if (Data.Count == 2)
                    {
                        if (!ShapeElement_Line.GetData(PenData, false, Data, out MyElementData)) { return false; }
                        ElementGroup.Add(MyElementData);
                    }
                    else if (Data.Count >= 3)
                    {
                        if (!ShapeElement_Polygon.GetData(PenData, false, Data, out MyElementData)) { return false; }
                        ElementGroup.Add(MyElementData);
                    }
                    else
                    { return false; }
                    break;
                case ShapeElementType.enArc:
                    // The arc is given as the two drawn points plus (0, 360), which previews a
                    // full circle. With fewer than two points, no arc can be previewed.
                    if (Data.Count < 2) { return false; }
                    List<DblPoint> ArcData = new() { Data[0], Data[1], new(0, 360) };
                    if (!ShapeElement_Arc.GetData(PenData, false, ArcData, out MyElementData)) { return false; }
                    ElementGroup.Add(MyElementData);
                    break;
                default:
                    return false;
            }

            ShapeTip MyTip = new(ElementGroup) { RubberTip = true };
            MyTipGroup.AddData(MyTip);
            // SetBounds runs after the tip is added and before DrawImage.
            gWorkObject.SetBounds();
            gWorkObject.DrawImage(ShapeDrawStatus.enNormal);
            gWorkObject.BringToFront();
            gVisibled = true;

            gWorkObject.Refresh();
            ((ShapeBox)gWorkObject.Parent).Refresh();
            return true;
        }
        public void Erase()
        {
            // Does nothing until a Draw has succeeded.
            if (gVisibled)
            {
                gWorkObject?.EraseImage();
                ((ShapeBox)gWorkObject.Parent).Refresh();
            }
        }
    }
}
