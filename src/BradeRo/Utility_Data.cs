/*
 * Combines per-item scales and ranges across a list of IDataOwner items into one overall set of
 * maximum and minimum values. Each method returns false, with outputs set by Utility.ClearMaxMin,
 * when the list is null or empty; the range methods do the same as soon as one item cannot report
 * its range. Out parameters come in the order max X, min X, max Y, min Y.
 */
using System.Linq;
using System.Collections.Generic;

namespace BradeRo
{
    public static class Utility_Data
    {
        // Dataリストからの倍率取得
        public static bool GetCanvasScaleMaxMin<T>(List<T> Data, out double ScaleMaxX, out double ScaleMinX, out double ScaleMaxY, out double ScaleMinY) where T : IDataOwner<T>
        {
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out ScaleMaxX, out ScaleMinX, out ScaleMaxY, out ScaleMinY);
                return false;
            }

            // Collects each item's canvas scale factors; the result spans the largest and smallest
            // pixels per unit among them.
            List<double> Xs = new List<double>();
            List<double> Ys = new List<double>();

            foreach(var Graph in Data)
            {
                Xs.Add(Graph.GetCanvasScaleRef().Scale_X);
                Ys.Add(Graph.GetCanvasScaleRef().Scale_Y);
            }

            // 最大・最小を求めて格納
            if (Xs.Count == 0)
            {
                Utility.ClearMaxMin(out ScaleMaxX, out ScaleMinX, out ScaleMaxY, out ScaleMinY);
                return false;
            }

            // X and Y are reduced separately, so max X and max Y may come from different items.
            ScaleMaxX = Xs.Max<double>();
            ScaleMinX = Xs.Min<double>();
            ScaleMaxY = Ys.Max<double>();
            ScaleMinY = Ys.Min<double>();

            return true;
        }

        public static bool GetCanvasPlotMaxMin<T>(List<T> Data, out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY) where T : IDataOwner<T>
        {
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }

            List<double> MaxXs = new List<double>();
            List<double> MinXs = new List<double>();
            List<double> MaxYs = new List<double>();
            List<double> MinYs = new List<double>();

            foreach (var Graph in Data)
            {
                double MaxX;
                double MinX;
                double MaxY;
                double MinY;
                // One failing item voids the whole result rather than being skipped.
                if (!Graph.GetCanvasPlotMaxMin(out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                    return false;
                }

                MaxXs.Add(MaxX);
                MinXs.Add(MinX);
                MaxYs.Add(MaxY);
                MinYs.Add(MinY);
            }

            if (MaxXs.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }

            // Max of maxes and min of mins give the box enclosing all items, e.g. X ranges 0..10
            // and 5..20 combine to 0..20.
            PlotMaxX = MaxXs.Max<double>();
            PlotMinX = MinXs.Min<double>();
            PlotMaxY = MaxYs.Max<double>();
            PlotMinY = MinYs.Min<double>();

            return true;
        }

        public static bool GetPlotMaxMin<T>(List<T> Data, out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY) where T : IDataOwner<T>
        {
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }

            List<double> MaxXs = new List<double>();
            List<double> MinXs = new List<double>();
            List<double> MaxYs = new List<double>();
            List<double> MinYs = new List<double>();

            foreach (var Graph in Data)
            {
                double MaxX;
                double MinX;
                double MaxY;
                double MinY;
                // Same reduction as GetCanvasPlotMaxMin, but each item is asked for its
                // GetPlotMaxMin range.
                if (!Graph.GetPlotMaxMin(out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                    return false;
                }

                MaxXs.Add(MaxX);
                MinXs.Add(MinX);
                MaxYs.Add(MaxY);
                MinYs.Add(MinY);
            }

            if (MaxXs.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }

            PlotMaxX = MaxXs.Max<double>();
            PlotMinX = MinXs.Min<double>();
            PlotMaxY = MaxYs.Max<double>();
            PlotMinY = MinYs.Min<double>();

            return true;
        }
    }
}
