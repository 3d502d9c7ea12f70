/*
 * Groups a list of GraphData series so a chart can treat them as one. Property getters read the
 * first series as representative, while setters, events and most actions go to every series.
 * Drawing is gated by two flags, gDataChanged and gDrawProtected, plus each series' Same check, so
 * DrawGraph repaints only when something changed. The Convert_ methods run one pipeline per
 * convertible series: extract interpolated X/Y into MassBuffers, pass them to
 * Utility_GraphConvert, finish the result in Convert_End, then swap the whole list through
 * SetConvertData. A null list and an empty list are treated alike throughout and yield neutral
 * defaults.
 */
using BradeRo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LanreNia
{
    /// <summary>
    /// Holds the series list and two drawing flags. The list may be null (after the parameterless
    /// constructor or Clear) or empty, and nearly every member opens with the same null-or-empty
    /// guard so both states behave alike. Single-value getters take their answer from gData[0], so
    /// callers see the first series' setting even when later series were changed one at a time
    /// through the index-based setters.
    /// </summary>
    [Serializable]
    public class GraphSeries : IClone<GraphSeries>, IDataOwner<GraphSeries>
    {
        /// <summary>
        /// The series this group owns. Left null by the parameterless constructor and by Clear, and
        /// replaced wholesale by SetConvertData after a conversion. GetReferrenceData hands out
        /// this very list, so outside edits to it show up here without gDataChanged being set.
        /// </summary>
        private List<GraphData> gData = null;
        /// <summary>
        /// Set at the end of a draw when the first series has DeformHide on together with grid or
        /// markers. While it is set, turning DeformHide off makes the next DrawGraph redraw even if
        /// every series reports Same.
        /// </summary>
        private bool gDrawProtected = false;
        /// <summary>
        /// Starts true, so the first DrawGraph on a non-empty series skips the Same check. Only
        /// DrawGraph resets it. Clear, Clone, RemoveData, the video and image setters and the
        /// DataChanged property set it again.
        /// </summary>
        protected bool gDataChanged = true;

        /// <summary>
        /// Leaves gData null, which every member treats as an empty series.
        /// </summary>
        public GraphSeries()
        {

        }

        /// <summary>
        /// Copies the caller's items into a fresh list, so adding to or removing from the caller's
        /// list later does not affect this series; the GraphData objects themselves are shared. A
        /// null argument makes AddRange throw ArgumentNullException.
        /// </summary>
        public GraphSeries(List<GraphData> Data)
        {
            gData = new List<GraphData>();
            gData.AddRange(Data);
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the list reference. That reference is then
        /// replaced with what Utility_List Copy returns. The clone is marked changed and
        /// unprotected, so its first DrawGraph repaints in full instead of comparing Same.
        /// </summary>
        public GraphSeries Clone()
        {
            GraphSeries Info = (GraphSeries)MemberwiseClone();
            Info.gData = Utility_List<GraphData>.Copy(gData);
            Info.gDataChanged = true;
            Info.gDrawProtected = false;
            return Info;
        }

        /// <summary>
        /// Calls Clear on every series, not only on the list, so any other holder of those
        /// GraphData objects (such as a caller of GetReferrenceData) sees them emptied too. Both
        /// flags are reset so a list installed afterwards is drawn fresh. SetConvertData starts
        /// with this call, which means source series are cleared once conversion results replace
        /// them.
        /// </summary>
        public void Clear()
        {
            if (gData != null)
            {
                foreach (GraphData Data in gData) Data.Clear();
            }
            gData?.Clear();
            gData = null;
            gDataChanged = true;
            gDrawProtected = false;
        }
        public int Count
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0;
                return gData.Count;
            }
        }
        /// <summary>
        /// Write-only. Pushes the flag to the container and to every series. On an empty series the
        /// set does nothing, so gDataChanged keeps its old value. Setting false removes the forced
        /// repaint in DrawGraph and leaves the per-series Same check to decide.
        /// </summary>
        public bool DataChanged
        {
            set
            {
                if (gData == null || gData.Count == 0) return;
                gDataChanged = value;
                foreach (GraphData Data in gData) Data.DataChanged = value;
            }
        }
        /// <summary>
        /// Pattern used by the flag, colour, title and range properties below: the getter reports
        /// gData[0] and the setter writes every series. On an empty series the getter returns a
        /// fallback (false here) and a set is dropped, so a value set before any data exists is not
        /// kept.
        /// </summary>
        public bool SyncEnabled
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].SyncEnabled;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.SyncEnabled = value;
            }
        }
        public bool OutOfAreaHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].OutOfAreaHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.OutOfAreaHide = value;
            }
        }
        public bool DeformHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].DeformHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.DeformHide = value;
            }
        }
        public bool ResizeHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].ResizeHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.ResizeHide = value;
            }
        }
        public bool UnSelectedHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].UnSelectedHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.UnSelectedHide = value;
            }
        }
        public bool MinimizeHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].MinimizeHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.MinimizeHide = value;
            }
        }
        public bool AddNewHide
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].AddNewHide;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.AddNewHide = value;
            }
        }
        public string MainTitle
        {
            get
            {
                if (gData == null || gData.Count == 0) return null;
                return gData[0].MainTitle;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.MainTitle = value;
            }
        }
        /// <summary>
        /// Unlike MainTitle, titles are kept per series. The getter builds a new list with one
        /// entry per series, in list order. The setter applies value[i] to series i only when the
        /// counts match, and a list of the wrong length is ignored without error. Example: two
        /// series and a three-item list leave both titles unchanged.
        /// </summary>
        public List<string> SubTitle
        {
            get
            {
                if (gData == null || gData.Count == 0) return null;
                List<string> Title = new List<string>();
                foreach (GraphData Data in gData) Title.Add(Data.SubTitle);
                return Title;
            }
            set
            {
                if (gData == null || gData.Count == 0 || value.Count != gData.Count) return;
                for (int i = 0; i < gData.Count; i++) gData[i].SubTitle = value[i];
            }
        }
        public bool MarkerEnabled
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].MarkerEnabled;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.MarkerEnabled = value;
            }
        }
        public bool GridEnabled
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].GridEnabled;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.GridEnabled = value;
            }
        }
        public GraphType GraphType
        {
            get
            {
                if (gData == null || gData.Count == 0) return GraphType.enGraphNon;
                return gData[0].GraphType;
            }
        }
        public DataType DataType
        {
            get
            {
                if (gData == null || gData.Count == 0) return DataType.enDataNon;
                return gData[0].DataType;
            }
        }
        public Color GridColor
        {
            get
            {
                if (gData == null || gData.Count == 0) return Color.White;
                return gData[0].GridColor;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.GridColor = value;
            }
        }
        public Color BackColor
        {
            get
            {
                if (gData == null || gData.Count == 0) return Color.White;
                return gData[0].BackColor;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.BackColor = value;
            }
        }
        public bool AreaSelected
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                return gData[0].AreaSelected;
            }
        }
        public double AreaPlotMinX
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0d;
                return gData[0].AreaPlotMinX;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.AreaPlotMinX = value;
            }
        }
        public double AreaPlotMaxX
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0d;
                return gData[0].AreaPlotMaxX;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.AreaPlotMaxX = value;
            }
        }
        public Color AreaColor
        {
            get
            {
                if (gData == null || gData.Count == 0) return Color.Transparent;
                return gData[0].AreaColor;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.AreaColor = value;
            }
        }
        /// <summary>
        /// The getter returns the first series' list object directly. The setter hands the same
        /// value to each series, so whether the series end up sharing one list depends on the
        /// GraphData setter.
        /// </summary>
        public List<bool> FrameEnabled
        {
            get
            {
                if (gData == null || gData.Count == 0) return null;
                return gData[0].FrameEnabled;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.FrameEnabled = value;
            }
        }
        /// <summary>
        /// Sums across all series instead of reading the first one, so series of 1000 and 500
        /// points report 1500. The total is accumulated in an int.
        /// </summary>
        public int PointSize
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0;
                int Size = 0;
                foreach (GraphData Data in gData) Size += Data.PointSize;
                return Size;
            }
        }
        /// <summary>
        /// Total of every series' ByteSize, summed the same way as PointSize.
        /// </summary>
        public int ByteSize
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0;
                int Size = 0;
                foreach (GraphData Data in gData) Size += Data.ByteSize;
                return Size;
            }
        }
        /// <summary>
        /// Returns an empty string rather than null for an empty series, unlike MainTitle. The
        /// setter writes the same unit into every series.
        /// </summary>
        public string UnitX
        {
            get
            {
                if (gData == null || gData.Count == 0) return "";
                return gData[0].UnitX;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                for (int i = 0; i < gData.Count; i++) gData[i].UnitX = value;
            }
        }
        public string UnitY
        {
            get
            {
                if (gData == null || gData.Count == 0) return "";
                return gData[0].UnitY;
            }
            set
            {
                if (gData == null || gData.Count == 0) return;
                for (int i = 0; i < gData.Count; i++) gData[i].UnitY = value;
            }
        }

        /// <summary>
        /// Collects each series' last time and returns the largest, so series ending at 4.2 and 5.0
        /// give 5.0. The bool result of GetLastTimeSec is not checked, so every series contributes
        /// whatever it wrote to CrtXD.
        /// </summary>
        public double LastTimeSec
        {
            get
            {
                if (gData == null || gData.Count == 0) return 0d;
                List<double> LastSec = new List<double>();
                foreach (GraphData Data in gData)
                {
                    Data.GetLastTimeSec(out double CrtXD);
                    LastSec.Add(CrtXD);
                }
                return LastSec.Max();
            }
        }

        /// <summary>
        /// True only if every series is convertible, and an empty series is not convertible. The
        /// Convert_ methods do not use this; they check each series and skip the ones that are not
        /// convertible.
        /// </summary>
        public bool Convertible
        {
            get
            {
                if (gData == null || gData.Count == 0) return false;
                foreach (GraphData Data in gData)
                {
                    if (!Data.Convertible) return false;
                }
                return true;
            }
        }
        /// <summary>
        /// The handler is forwarded to each series present at the moment of subscription. Series
        /// installed later by SetConvertData do not receive it, and a subscription made while the
        /// list is null or empty is dropped. Remove likewise reaches only the current series.
        /// </summary>
        public event EventHandler NotifyVideoPlayer
        {
            add
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.NotifyVideoPlayer += value;
            }
            remove
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.NotifyVideoPlayer -= value;
            }
        }

        /// <summary>
        /// Same forwarding rules as NotifyVideoPlayer: the handler reaches only the series present
        /// when add or remove runs.
        /// </summary>
        public event EventHandler ErrorVideoPlayer
        {
            add
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.ErrorVideoPlayer += value;
            }
            remove
            {
                if (gData == null || gData.Count == 0) return;
                foreach (GraphData Data in gData) Data.ErrorVideoPlayer -= value;
            }
        }

        /// <summary>
        /// Returns the live list itself, which may be null, so edits made through it bypass the
        /// change flags here.
        /// </summary>
        public List<GraphData> GetReferrenceData()
        {
            return gData;
        }
        /// <summary>
        /// Goes through Utility_List&lt;GraphData&gt;.Copy instead of handing out gData, for
        /// callers that should not hold the list field.
        /// </summary>
        public List<GraphData> GetClonedData()
        {
            return Utility_List<GraphData>.Copy(gData);
        }

        /// <summary>
        /// Asks the series in order and returns the first time a series reports as valid; later
        /// series are not consulted. Returns 0 with false when no series can answer.
        /// </summary>
        public bool GetCrtTimeSec(out double CrtTimeSec)
        {
            if (gData == null || gData.Count == 0)
            {
                CrtTimeSec = 0d;
                return false;
            }
            foreach (GraphData Data in gData)
            {
                if (Data.GetCrtTimeSec(out CrtTimeSec)) return true;
            }
            CrtTimeSec = 0d;
            return false;
        }


        /// <summary>
        /// The index-based accessors below share one rule: an empty list or an index outside
        /// 0..Count-1 is ignored by setters and answered by getters with a fixed fallback
        /// (enDataNon, width 1, black, enCircle or a null axis).
        /// </summary>
        public DataType GetDataType(int Index)
        {
            if (gData == null || gData.Count == 0) return DataType.enDataNon;
            if (Index < 0 || Index >= gData.Count) return DataType.enDataNon;
            return gData[Index].DataType;
        }

        public void SetNoiseWidth(int Index, double NoiseWidth)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].NoiseWidth = NoiseWidth;
        }

        /// <summary>
        /// Matches by reference identity, so a clone with identical contents is not found. The loop
        /// variable is the out parameter itself, which is why Index is reset to -1 after a full
        /// miss.
        /// </summary>
        public bool Find(GraphData Graph, out int Index)
        {
            if (gData == null || gData.Count == 0)
            {
                Index = -1;
                return false;
            }
            for (Index = 0; Index < gData.Count; Index++)
            {
                if (ReferenceEquals(gData[Index], Graph)) return true;
            }
            Index = -1;
            return false;
        }

        public int GetLineWidth(int Index)
        {
            if (gData == null || gData.Count == 0) return 1;
            if (Index < 0 || Index >= gData.Count) return 1;
            return gData[Index].LineWidth;
        }
        public void SetLineWidth(int Index, int LineWidth)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].LineWidth = LineWidth;
        }

        public Color GetLineColor(int Index)
        {
            if (gData == null || gData.Count == 0) return Color.Black;
            if (Index < 0 || Index >= gData.Count) return Color.Black;
            return gData[Index].LineColor;
        }
        public void SetLineColor(int Index, Color LineColor)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].LineColor = LineColor;
        }

        public ShapeMarkerStyle GetMarkerStyle(int Index)
        {
            if (gData == null || gData.Count == 0) return ShapeMarkerStyle.enCircle;
            if (Index < 0 || Index >= gData.Count) return ShapeMarkerStyle.enCircle;
            return gData[Index].MarkerStyle;
        }
        public void SetMarkerStyle(int Index, ShapeMarkerStyle Style)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].MarkerStyle = Style;
        }

        /// <summary>
        /// Returns the series' own axis object; no copy is made here.
        /// </summary>
        public Utility_Axis GetGraphAxis(int Index)
        {
            if (gData == null || gData.Count == 0) return null;
            if (Index < 0 || Index >= gData.Count) return null;
            return gData[Index].GraphAxis;
        }

        /// <summary>
        /// A negative index means all series: each one is cloned with GraphData.Clone into a new
        /// list. A valid index gives a one-item list holding a clone of that series. An index past
        /// the end gives null and false. Example: index -1 on three series returns three clones in
        /// list order.
        /// </summary>
        public bool GetData(int Index, out List<GraphData> GraphData)
        {
            if (gData == null || gData.Count == 0)
            {
                GraphData = null;
                return false;
            }
            if (Index < 0)
            {
                GraphData = new List<GraphData>();
                foreach (GraphData Data in gData) GraphData.Add(Data.Clone());
                return true;
            }
            if (Index >= gData.Count)
            {
                GraphData = null;
                return false;
            }
            GraphData = new List<GraphData>() { gData[Index].Clone() };
            return true;
        }
        /// <summary>
        /// Clears the removed series before taking it out, and marks the container changed so the
        /// next DrawGraph repaints. Series after the removed one move down by one index.
        /// </summary>
        public void RemoveData(int Index)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].Clear();
            gData.RemoveAt(Index);

            gDataChanged = true;
        }

        /// <summary>
        /// Assigns line colours and marker styles by walking MarkerPalette, and moves to the next
        /// marker style each time the palette wraps. ShapeIndex indexes the palette (bounded by
        /// ShapeCount, the palette size). ColorIndex is cast to ShapeMarkerStyle (bounded by
        /// ColorCount, the number of enum names), and the cast gives the member whose underlying
        /// value equals ColorIndex. Example with an 8-colour palette: series 0 to 7 get palette 0
        /// to 7 with style value 0, and series 8 gets palette 0 with style value 1.
        /// </summary>
        public void SetAutoColor()
        {
            if (gData == null || gData.Count == 0) return;
            int ShapeIndex = 0;
            int ColorIndex = 0;
            int ShapeCount = CommonColor.MarkerPalette.Count;
            int ColorCount = Enum.GetNames(typeof(ShapeMarkerStyle)).Length;
            foreach (GraphData Data in gData)
            {
                Color _ = CommonColor.MarkerPalette[ShapeIndex];
                Data.LineColor = CommonColor.MarkerPalette[ShapeIndex];
                Data.MarkerStyle = (ShapeMarkerStyle)ColorIndex;
                ShapeIndex++;
                // The style changes only when the palette wraps, and it returns to 0 after the
                // last enum name. Colour and style pairs therefore repeat after palette size times
                // style count series.
                if (ShapeIndex >= ShapeCount)
                {
                    ShapeIndex = 0;
                    ColorIndex++;
                    if (ColorIndex >= ColorCount) ColorIndex = 0;
                }
            }
        }
        public bool GetPlayEnabled(int Index)
        {
            if (gData == null || gData.Count == 0) return false;
            if (Index < 0 || Index >= gData.Count) return false;
            return gData[Index].PlayEnabled;
        }
        /// <summary>
        /// Collects the live series objects, not clones, whose PlayEnabled is set. Returns null and
        /// false when the list is empty or no series is enabled, so callers never receive an empty
        /// list.
        /// </summary>
        public bool GetPlayEnabled(out List<GraphData> GraphData)
        {
            if (gData == null || gData.Count == 0)
            {
                GraphData = null;
                return false;
            }
            GraphData = new List<GraphData>();
            for (int i = 0; i < gData.Count; i++)
            {
                if (gData[i].PlayEnabled) GraphData.Add(gData[i]);
            }
            if (GraphData.Count == 0)
            {
                GraphData = null;
                return false;
            }
            return true;
        }
        public void SetPlayEnabled(int Index, bool Enabled)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].PlayEnabled = Enabled;
        }

        public bool GetSeriesSelect(int Index)
        {
            if (gData == null || gData.Count == 0) return false;
            if (Index < 0 || Index >= gData.Count) return false;
            return gData[Index].SelectMarker;
        }
        /// <summary>
        /// Returns the positions of selected series in list order. Gives null and false rather than
        /// an empty list when none is selected.
        /// </summary>
        public bool GetSeriesSelect(out List<int> Index)
        {
            if (gData == null || gData.Count == 0)
            {
                Index = null;
                return false;
            }
            Index = new List<int>();
            for (int i = 0; i < gData.Count; i++)
            {
                if (gData[i].SelectMarker) Index.Add(i);
            }
            if (Index.Count == 0)
            {
                Index = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same selection rule as the index overload, but yields the GraphData objects themselves.
        /// </summary>
        public bool GetSeriesSelect(out List<GraphData> Data)
        {
            if (gData == null || gData.Count == 0)
            {
                Data = null;
                return false;
            }
            Data = new List<GraphData>();
            for (int i = 0; i < gData.Count; i++)
            {
                if (gData[i].SelectMarker) Data.Add(gData[i]);
            }
            if (Data.Count == 0)
            {
                Data = null;
                return false;
            }
            return true;
        }
        public void SetSeriesSelect(int Index, bool Enabled)
        {
            if (gData == null || gData.Count == 0) return;
            if (Index < 0 || Index >= gData.Count) return;
            gData[Index].SelectMarker = Enabled;
        }
        /// <summary>
        /// Deselects every series and reports whether any of them had been selected beforehand.
        /// </summary>
        public bool ClearSeriesSelect()
        {
            if (gData == null || gData.Count == 0) return false;
            bool Selected = false;
            for (int i = 0; i < gData.Count; i++)
            {
                if (gData[i].SelectMarker) Selected = true;
                gData[i].SelectMarker = false;
            }
            return Selected;
        }

        /// <summary>
        /// Passes the time to every series, then marks the container and each series changed. The
        /// next DrawGraph therefore skips the Same comparison and repaints. Times use the 100 ns
        /// units that the parameter names carry.
        /// </summary>
        public void SetVideoTime100ns(long CrtTime100ns, long OrgOffset100ns)
        {
            if (gData == null || gData.Count == 0) return;
            gDataChanged = true;
            foreach (GraphData Data in gData)
            {
                Data.SetVideoTime100ns(CrtTime100ns, OrgOffset100ns);
                Data.DataChanged = true;
            }
        }
        /// <summary>
        /// Hands the same Bitmap object to every series, then marks everything changed in the same
        /// way as SetVideoTime100ns.
        /// </summary>
        public void SetVideoImage(Bitmap Bitmap32, long CrtTime100ns)
        {
            if (gData == null || gData.Count == 0) return;
            gDataChanged = true;
            foreach (GraphData Data in gData)
            {
                Data.SetVideoImage32(Bitmap32, CrtTime100ns);
                Data.DataChanged = true;
            }
        }
        /// <summary>
        /// Forwards the canvas size to every series and marks them all changed, like the video
        /// setters above.
        /// </summary>
        public void SetImageCanvasScale(int CanvasWidth, int CanvasHeight)
        {
            if (gData == null || gData.Count == 0) return;
            gDataChanged = true;
            foreach (GraphData Data in gData)
            {
                Data.SetImageCanvasScale(CanvasWidth, CanvasHeight);
                Data.DataChanged = true;
            }
        }
        /// <summary>
        /// An empty list stands in for null so the loop simply does nothing. The first series that
        /// reports a hit supplies Enabled and DataZ, and later series are not asked. On a miss both
        /// outputs get defaults and the method returns false.
        /// </summary>
        public bool GetImageData<T>(double PlotDataX, double PlotDataY, out bool Enabled, out T DataZ)
        {
            foreach (GraphData Data in gData ?? new List<GraphData>())
            {
                if (Data.GetImageData(PlotDataX, PlotDataY, out Enabled, out DataZ)) return true;
            }
            DataZ = default;
            Enabled = false;
            return false;
        }

        /// <summary>
        /// The first series able to report a frame rate wins; 0 and false when none can.
        /// </summary>
        public bool GetFrameRate(out double FrameRate)
        {
            foreach (GraphData Data in gData ?? new List<GraphData>())
            {
                if (Data.GetFrameRate(out FrameRate)) return true;
            }
            FrameRate = 0d;
            return false;
        }

        /// <summary>
        /// The record and play frame rates are pushed to every series, with no change flag set.
        /// </summary>
        public void SetRecordFrameRate(double RecordFrameRate)
        {
            foreach (GraphData Data in gData ?? new List<GraphData>()) Data.SetRecordFrameRate(RecordFrameRate);
        }

        public void SetPlayFrameRate(double PlayFrameRate)
        {
            foreach (GraphData Data in gData ?? new List<GraphData>()) Data.SetPlayFrameRate(PlayFrameRate);
        }

        /// <summary>
        /// Returns from inside the loop, so only the first series is asked. Returns null when there
        /// is no series.
        /// </summary>
        public List<VideoConvertType> GetConvertType()
        {
            foreach (GraphData Data in gData ?? new List<GraphData>()) return Data.GetConvertType();
            return null;
        }


        /// <summary>
        /// Exceptions that are already UtilityException pass through unchanged. Any other exception
        /// is handed to UtilityError.ThrowException with a false flag, the SetConvertType error
        /// code and the original exception. This matches how the Convert_ steps report a failed
        /// result.
        /// </summary>
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            try
            {
                foreach (GraphData Data in gData ?? new List<GraphData>()) Data.SetConvertType(ConvertType);
            }
            catch (Exception e)
            {
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GraphError.SetConvertType, ExceptSubCode.enSub00, e);
            }
        }
        /// <summary>
        /// Like GetConvertType, only the first series is asked, and the result is null when there
        /// is none.
        /// </summary>
        public Bitmap GetCrtBitmap32()
        {
            foreach (GraphData Data in gData ?? new List<GraphData>()) return Data.GetCrtBitmap32();
            return null;
        }
        /// <summary>
        /// Returns the first series' AreaScale object itself.
        /// </summary>
        public AreaScale GetCanvasScaleRef()
        {
            if (gData == null || gData.Count == 0) return null;
            return gData[0].GetCanvasScaleRef();
        }

        /// <summary>
        /// One scale object per series, in list order, taken from each series without copying.
        /// </summary>
        public List<AreaScale> GetCanvasScaleRefAll()
        {
            if (gData == null || gData.Count == 0) return null;
            List<AreaScale> Scale = new List<AreaScale>();
            foreach (GraphData Data in gData) Scale.Add(Data.GetCanvasScaleRef());
            return Scale;
        }


        /// <summary>
        /// Resets each series to its own default scale and stops at the first series that refuses,
        /// leaving earlier ones already reset. It then widens all series to their common range
        /// through SetCanvasPlotMaxMin so they overlay on one set of axes.
        /// </summary>
        public bool SetDefaultCanvasScale()
        {
            if (gData == null || gData.Count == 0) return false;
            foreach (GraphData Data in gData)
            {
                if (!Data.SetDefaultCanvasScale()) return false;
            }
            return SetCanvasPlotMaxMin();
        }
        /// <summary>
        /// Applies the same X range to every series. A failing series stops the loop, leaving
        /// earlier series changed and later ones untouched.
        /// </summary>
        public bool SetCanvasScaleX(double PlotMaxX, double PlotMinX)
        {
            if (gData == null || gData.Count == 0) return false;
            foreach (GraphData Data in gData)
            {
                if (!Data.SetCanvasScaleX(PlotMaxX, PlotMinX)) return false;
            }
            return true;
        }
        /// <summary>
        /// Y counterpart of SetCanvasScaleX, with the same stop-on-failure order.
        /// </summary>
        public bool SetCanvasScaleY(double PlotMaxY, double PlotMinY)
        {
            if (gData == null || gData.Count == 0) return false;
            foreach (GraphData Data in gData)
            {
                if (!Data.SetCanvasScaleY(PlotMaxY, PlotMinY)) return false;
            }
            return true;
        }
        /// <summary>
        /// Gives every series the same canvas size, stopping at the first series that refuses.
        /// </summary>
        public bool SetCanvasScaleArea(int CanvasWidth, int CanvasHeight)
        {
            if (gData == null || gData.Count == 0) return false;
            foreach (GraphData Data in gData)
            {
                if (!Data.SetCanvasScaleArea(CanvasWidth, CanvasHeight)) return false;
            }
            return true;
        }
        /// <summary>
        /// Computes the union of the current canvas ranges and writes it back to every series,
        /// ignoring their individual results. Example: series A shows X 0..10 and series B shows X
        /// 5..20, so both end up showing 0..20.
        /// </summary>
        public bool SetCanvasPlotMaxMin()
        {
            if (gData == null || gData.Count == 0) return false;
            if (!GetCanvasPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY)) return false;
            foreach (GraphData Data in gData)
            {
                Data.SetCanvasScaleX(PlotMaxX, PlotMinX);
                Data.SetCanvasScaleY(PlotMaxY, PlotMinY);
            }
            return true;
        }
        /// <summary>
        /// Reads each series' current view range from its AreaScale, not its data extent. The
        /// ranges are combined as the maximum of the maxima and the minimum of the minima. On an
        /// empty series Utility.ClearMaxMin fills the outputs and false is returned.
        /// </summary>
        public bool GetCanvasPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY)
        {
            if (gData == null || gData.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }
            List<double> PlotMaxXs = new List<double>();
            List<double> PlotMinXs = new List<double>();
            List<double> PlotMaxYs = new List<double>();
            List<double> PlotMinYs = new List<double>();
            foreach (GraphData Data in gData)
            {
                PlotMaxXs.Add(Data.GetCanvasScaleRef().PlotMaxX);
                PlotMinXs.Add(Data.GetCanvasScaleRef().PlotMinX);
                PlotMaxYs.Add(Data.GetCanvasScaleRef().PlotMaxY);
                PlotMinYs.Add(Data.GetCanvasScaleRef().PlotMinY);
            }
            PlotMaxX = PlotMaxXs.Max();
            PlotMinX = PlotMinXs.Min();
            PlotMaxY = PlotMaxYs.Max();
            PlotMinY = PlotMinYs.Min();
            return true;
        }


        /// <summary>
        /// The instance form passes the live list to the static overload.
        /// </summary>
        public bool GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY)
        {
            return GetPlotMaxMin(gData, out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
        }

        /// <summary>
        /// Combines each series' data extent as reported by GraphData.GetPlotMaxMin.
        /// All-or-nothing: if any series cannot report, the outputs are cleared through
        /// Utility.ClearMaxMin and false is returned even when other series succeeded. Example: Y
        /// ranges -1..1 and 0..5 combine to -1..5.
        /// </summary>
        public static bool GetPlotMaxMin(List<GraphData> Data, out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY)
        {
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }
            List<double> PlotMaxXs = new List<double>();
            List<double> PlotMinXs = new List<double>();
            List<double> PlotMaxYs = new List<double>();
            List<double> PlotMinYs = new List<double>();
            foreach (GraphData _Data in Data)
            {
                if (!_Data.GetPlotMaxMin(out double _PlotMaxX, out double _PlotMinX, out double _PlotMaxY, out double _PlotMinY))
                {
                    Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                    return false;
                }
                PlotMaxXs.Add(_PlotMaxX);
                PlotMinXs.Add(_PlotMinX);
                PlotMaxYs.Add(_PlotMaxY);
                PlotMinYs.Add(_PlotMinY);
            }
            PlotMaxX = PlotMaxXs.Max();
            PlotMinX = PlotMinXs.Min();
            PlotMaxY = PlotMaxYs.Max();
            PlotMinY = PlotMinYs.Min();
            return true;
        }
        /// <summary>
        /// Canvas size, pan and zoom are sent to every series so they all keep the same view. No
        /// change flag is set here, so DrawGraph learns of the change only through each series'
        /// Same check.
        /// </summary>
        public void CanvasRescale(int CanvasWidth, int CanvasHeight)
        {
            if (gData == null || gData.Count == 0) return;
            foreach (GraphData Data in gData) Data.CanvasRescale(CanvasWidth, CanvasHeight);
        }
        public void PlotMove(double PlotDeltaX, double PlotDeltaY)
        {
            if (gData == null || gData.Count == 0) return;
            foreach (GraphData Data in gData) Data.PlotMove(PlotDeltaX, PlotDeltaY);
        }
        public void PlotScale(double PlotPosX, double PlotPosY, double ScaleX, double ScaleY)
        {
            if (gData == null || gData.Count == 0) return;
            foreach (GraphData Data in gData) Data.PlotScale(PlotPosX, PlotPosY, ScaleX, ScaleY);
        }

        /// <summary>
        /// Axis layout is measured from the first series only; the other series are drawn against
        /// the same axes.
        /// </summary>
        public bool GetAxisArea(Graphics GraphicObjX, Graphics GraphicObjY, Graphics GraphicObjLT, List<string> TextLT, List<Point> CanvasPosLT, out int AxisX_Height, out int AxisY_Width)
        {
            if (gData == null || gData.Count == 0)
            {
                AxisX_Height = 0;
                AxisY_Width = 0;
                return false;
            }
            return gData[0].GetAxisArea(GraphicObjX, GraphicObjY, GraphicObjLT, TextLT, CanvasPosLT, out AxisX_Height, out AxisY_Width);
        }
        /// <summary>
        /// Returns true only when a full draw happened. Returns false for an empty list, when
        /// nothing changed, or while the first series hides during resize.
        /// </summary>
        public bool DrawGraph(Graphics GraphicObj)
        {
            if (gData == null || gData.Count == 0) return false;
            // Draws without further checks when the container is marked changed, or when the last
            // draw set protection and the first series no longer hides on deform; && binds tighter
            // than ||. Otherwise every series must report Same for the draw to be skipped.
            if (gDrawProtected && !gData[0].DeformHide || gDataChanged)
            {
                gDataChanged = false;
            }
            else
            {
                bool Same = true;
                for (int i = 0; i < gData.Count; i++)
                {
                    if (!gData[i].Same)
                    {
                        Same = false;
                        break;
                    }
                }
                // No series changed, so nothing is drawn and false tells the caller the old image
                // still stands.
                if (Same) return false;
            }
            // Snapshots each series' Property into PropertyOld before drawing; the following Same
            // checks compare against this snapshot. The snapshot is taken even when ResizeHide
            // then skips the draw.
            for (int i = 0; i < gData.Count; i++) gData[i].PropertyOld = gData[i].Property.Clone();

            // While the first series hides during resize, nothing is drawn, and gDrawProtected
            // keeps its previous value.
            if (gData[0].ResizeHide) return false;
            // The two flags passed to each series mean "not first" and "last". Three series get
            // (false,false), (true,false) and (true,true); a single series gets (false,true).
            for (int i = 0; i < gData.Count; i++)
            {
                if (i == 0)
                {
                    if (i == gData.Count - 1)
                    {
                        gData[i].DrawGraph(GraphicObj, false, true);
                    }
                    else
                    {
                        gData[i].DrawGraph(GraphicObj, false, false);
                    }
                }
                else if (i == gData.Count - 1)
                {
                    gData[i].DrawGraph(GraphicObj, true, true);
                }
                else
                {
                    gData[i].DrawGraph(GraphicObj, true, false);
                }
            }

            // Protection is set when deformation hides the plot but grid or markers are on, so the
            // draw after deform hiding ends is forced.
            if (gData[0].DeformHide && (gData[0].GridEnabled || gData[0].MarkerEnabled))
            {
                gDrawProtected = true;
            }
            else
            {
                gDrawProtected = false;
            }
            // Centre markers are drawn after every series, so they are painted over all the lines.
            DrawCenterMarker(GraphicObj);
            return true;
        }
        public void DrawAxisX(Graphics GraphicObj)
        {
            if (gData == null || gData.Count == 0) return;
            gData[0].DrawAxisX(GraphicObj);
        }
        public void DrawAxisY(Graphics GraphicObj)
        {
            if (gData == null || gData.Count == 0) return;
            gData[0].DrawAxisY(GraphicObj);
        }
        public void DrawAxisLT(Graphics GraphicObj, List<string> Text, List<Point> CanvasPos)
        {
            if (gData == null || gData.Count == 0) return;
            gData[0].DrawAxisLT(GraphicObj, Text, CanvasPos);
        }
        /// <summary>
        /// Expects a non-empty list; its only caller, DrawGraph, runs it after its own guard.
        /// </summary>
        private void DrawCenterMarker(Graphics GraphicObj)
        {
            for (int i = 0; i < gData.Count; i++) gData[i].DrawCenterMarker(GraphicObj);
        }

        /// <summary>
        /// Each series gets its own copy of the mouse position because its GetNearestPoint may move
        /// it. Only the winning series' adjusted position is written back to the caller. Index is
        /// the winner's position in gData, or 0 on failure, which is not the -1 that Find uses.
        /// </summary>
        public bool GetNearestPoint(ref int MousePosX, ref int MousePosY, out double NearestX_D, out double NearestY_D, out int Index)
        {
            if (gData == null || gData.Count == 0)
            {
                NearestX_D = 0d;
                NearestY_D = 0d;
                Index = 0;
                return false;
            }
            List<int> NearestX = new List<int>();
            List<int> NearestY = new List<int>();
            List<double> NearestXD = new List<double>();
            List<double> NearestYD = new List<double>();
            List<double> Length = new List<double>();
            List<int> Indices = new List<int>();

            for (int i = 0; i < gData.Count; i++)
            {
                int X = MousePosX;
                int Y = MousePosY;

                if (gData[i].GetNearestPoint(ref X, ref Y, out double _x, out double _y, out double Length_Pix))
                {
                    NearestX.Add(X);
                    NearestY.Add(Y);
                    NearestXD.Add(_x);
                    NearestYD.Add(_y);
                    Length.Add(Length_Pix);
                    Indices.Add(i);
                }
            }
            if (NearestX.Count == 0)
            {
                NearestX_D = 0d;
                NearestY_D = 0d;
                Index = 0;
                return false;
            }
            //値を確定できる系列データのうち、一番近いものを採用する。
            int index = Length.IndexOf(Length.Min());
            // Length.IndexOf(Length.Min()) picks the first series among equal distances. Example:
            // distances 3.0 and 2.5 pick the second series, and distances 2.5 and 2.5 pick the
            // first.
            if (index < 0)
            {
                NearestX_D = 0d;
                NearestY_D = 0d;
                Index = 0;
                return false;
            }

            MousePosX = NearestX[index];
            MousePosY = NearestY[index];
            NearestX_D = NearestXD[index];
            NearestY_D = NearestYD[index];
            Index = Indices[index];
            return true;
        }
        /// <summary>
        /// The out parameters double as loop temporaries. At the end they are overwritten with the
        /// nearest series' answer, or with 0 when no series answers.
        /// </summary>
        public bool GetNearestPlotX(double MousePlotX, out double NearestPlotX, out double NearestPlotY)
        {
            if (gData == null || gData.Count == 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            List<double> NearestX = new List<double>();
            List<double> NearestY = new List<double>();
            List<double> Length = new List<double>();

            foreach (GraphData Data in gData)
            {
                if (Data.GetNearestPlotX(MousePlotX, out NearestPlotX, out NearestPlotY, out double Length_Pix))
                {
                    NearestX.Add(NearestPlotX);
                    NearestY.Add(NearestPlotY);
                    Length.Add(Length_Pix);
                }
            }
            if (NearestX.Count == 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            //値を確定できる系列データのうち、一番近いものを採用する。
            int index = Length.IndexOf(Length.Min());
            if (index < 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            NearestPlotX = NearestX[index];
            NearestPlotY = NearestY[index];
            return true;
        }
        /// <summary>
        /// Y counterpart of GetNearestPlotX, with the same rule of choosing the smallest pixel
        /// distance.
        /// </summary>
        public bool GetNearestPlotY(double MousePlotY, out double NearestPlotX, out double NearestPlotY)
        {
            if (gData == null || gData.Count == 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            List<double> NearestX = new List<double>();
            List<double> NearestY = new List<double>();
            List<double> Length = new List<double>();

            foreach (GraphData Data in gData)
            {
                if (Data.GetNearestPlotY(MousePlotY, out NearestPlotX, out NearestPlotY, out double Length_Pix))
                {
                    NearestX.Add(NearestPlotX);
                    NearestY.Add(NearestPlotY);
                    Length.Add(Length_Pix);
                }
            }
            if (NearestX.Count == 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            //値を確定できる系列データのうち、一番近いものを採用する。
            int index = Length.IndexOf(Length.Min());
            if (index < 0)
            {
                NearestPlotX = 0d;
                NearestPlotY = 0d;
                return false;
            }
            NearestPlotX = NearestX[index];
            NearestPlotY = NearestY[index];
            return true;
        }
        /// <summary>
        /// Shifts the origin of every series by the same plot delta.
        /// </summary>
        public void EditOrigin(double DeltaPlotX, double DeltaPlotY)
        {
            if (gData == null || gData.Count == 0) return;
            foreach (GraphData Info in gData) Info.EditOrigin(DeltaPlotX, DeltaPlotY);
        }

        /// <summary>
        /// Stops at the first series that refuses, leaving earlier series already changed.
        /// </summary>
        public bool EditSelect(bool Selected, Color SelectedColor)
        {
            if (gData == null || gData.Count == 0) return false;
            foreach (GraphData Info in gData)
            {
                if (!Info.EditSelect(Selected, SelectedColor)) return false;
            }
            return true;
        }

        /// <summary>
        /// Each Convert_ method follows this shape. Series that are not Convertible are skipped,
        /// and so disappear from the result, because SetConvertData replaces the whole list with
        /// the outputs. An exception in any step is reported through MessageEvent and makes the
        /// method return false with gData unchanged, dropping outputs already built. If no series
        /// is convertible, the list becomes empty and the method still returns true.
        /// </summary>
        public bool Convert_BinaryLogic(GraphConvertType Type, EventHandler MessageEvent)
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        // Each step's bool result goes to UtilityError.ThrowException together
                        // with an error code and a sub code that numbers the step: enSub00 for
                        // extraction, enSub01 for conversion, enSub02 for Convert_End.
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        // -1d is passed here, where Convert_BinaryNoiseRemove passes
                        // GraphConvertInfo.NoiseWidth.
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        // The buffers are disposed as soon as the conversion has read them and are
                        // then set to null. The finally block therefore disposes only what an
                        // exception left behind, and nothing is disposed twice.
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        // The binary result keeps the source's X unit and gets a blank Y unit.
                        Output.UnitY = "";
                        OutputData.Add(Output);
                    }
                    catch(Exception e)
                    {
                        // The exception message goes to MessageEvent instead of propagating, so
                        // the caller sees only false.
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            // Replaces all series, which clears the sources, and gives the results one common
            // canvas range.
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Same pipeline as Convert_BinaryLogic, with Convert_AnalogToBinary as the conversion
        /// step.
        /// </summary>
        public bool Convert_BinaryAnalog(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_AnalogToBinary(PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Two-stage pipeline: Convert_LogicToBinary first turns the source into logic buffers,
        /// then Convert_BinaryDuty works on those. A failure in the first stage is reported with
        /// the enBinaryLogic error code, not Type. The sub codes run from enSub00 to enSub03 across
        /// the four steps.
        /// </summary>
        public bool Convert_BinaryDuty(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    // These hold the first stage's output and are disposed right after the second
                    // stage has read them.
                    MassBuffer PosX_Logic = null;
                    MassBuffer PosY_Logic = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        PosX_Logic = new MassBuffer();
                        PosY_Logic = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, PosX_Logic, PosY_Logic, MessageEvent), Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        UtilityError.ThrowException(Utility_GraphConvert.Convert_BinaryDuty(Type, PosX_Logic, PosY_Logic, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub02);
                        PosX_Logic.Dispose();
                        PosY_Logic.Dispose();
                        PosX_Logic = null;
                        PosY_Logic = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub03);

                        Output.UnitX = Data.UnitX;
                        // Duty output is labelled as a percentage; X keeps the source unit.
                        Output.UnitY = "[%]";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                        PosX_Logic?.Dispose();
                        PosY_Logic?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }

        /// <summary>
        /// Same two-stage shape as Convert_BinaryDuty, with Convert_BinaryFreq as the second stage.
        /// Y is labelled in hertz.
        /// </summary>
        public bool Convert_BinaryFreq(GraphConvertType Type, EventHandler MessageEvent)
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    MassBuffer PosX_Logic = null;
                    MassBuffer PosY_Logic = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        PosX_Logic = new MassBuffer();
                        PosY_Logic = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, PosX_Logic, PosY_Logic, MessageEvent), Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        UtilityError.ThrowException(Utility_GraphConvert.Convert_BinaryFreq(Type, PosX_Logic, PosY_Logic, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub02);
                        PosX_Logic.Dispose();
                        PosY_Logic.Dispose();
                        PosX_Logic = null;
                        PosY_Logic = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub03);

                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "[Hz]";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                        PosX_Logic?.Dispose();
                        PosY_Logic?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Two-stage like Convert_BinaryDuty. Convert_BinaryTriangle takes no Type, so Type is used
        /// only to pick the error code.
        /// </summary>
        public bool Convert_BinaryTrialgle(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    MassBuffer PosX_Logic = null;
                    MassBuffer PosY_Logic = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        PosX_Logic = new MassBuffer();
                        PosY_Logic = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, PosX_Logic, PosY_Logic, MessageEvent), Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        UtilityError.ThrowException(Utility_GraphConvert.Convert_BinaryTriangle(PosX_Logic, PosY_Logic, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub02);
                        PosX_Logic.Dispose();
                        PosY_Logic.Dispose();
                        PosX_Logic = null;
                        PosY_Logic = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub03);

                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                        PosX_Logic?.Dispose();
                        PosY_Logic?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Two-stage like Convert_BinaryDuty. The source DataType is passed to
        /// Convert_BinaryInvert, and both units carry over from the source.
        /// </summary>
        public bool Convert_BinaryInvert(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    MassBuffer PosX_Logic = null;
                    MassBuffer PosY_Logic = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        PosX_Logic = new MassBuffer();
                        PosY_Logic = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, PosX_Logic, PosY_Logic, MessageEvent), Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        UtilityError.ThrowException(Utility_GraphConvert.Convert_BinaryInvert(Data.DataType, PosX_Logic, PosY_Logic, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub02);
                        PosX_Logic.Dispose();
                        PosY_Logic.Dispose();
                        PosX_Logic = null;
                        PosY_Logic = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub03);

                        Output.UnitX = Data.UnitX;
                        Output.UnitY = Data.UnitY;
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                        PosX_Logic?.Dispose();
                        PosY_Logic?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Two-stage like Convert_BinaryDuty, with Convert_BinaryAccum as the second stage and a
        /// blank Y unit.
        /// </summary>
        public bool Convert_BinaryAccum(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    MassBuffer PosX_Logic = null;
                    MassBuffer PosY_Logic = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        PosX_Logic = new MassBuffer();
                        PosY_Logic = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(-1d, PosX_Org, PosY_Org, PosX_Logic, PosY_Logic, MessageEvent), Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        UtilityError.ThrowException(Utility_GraphConvert.Convert_BinaryAccum(Type, PosX_Logic, PosY_Logic, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub02);
                        PosX_Logic.Dispose();
                        PosY_Logic.Dispose();
                        PosX_Logic = null;
                        PosY_Logic = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub03);

                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                        PosX_Logic?.Dispose();
                        PosY_Logic?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// enBinaryNoiseDetect is refused at the start with false and no message. The noise width
        /// comes from GraphConvertInfo.NoiseWidth, not from the per-series NoiseWidth set through
        /// SetNoiseWidth.
        /// </summary>
        public bool Convert_BinaryNoiseRemove(GraphConvertType Type, EventHandler MessageEvent)
        {
            if (gData == null || gData.Count == 0) return false;
            if (Type == GraphConvertType.enBinaryNoiseDetect) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_LogicToBinary(GraphConvertInfo.NoiseWidth, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        // KeepScaleY is true here, so the cleaned result keeps the source's Y view
                        // range as well as its X range.
                        UtilityError.ThrowException(Convert_End(true, true, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = Data.UnitY;
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Log conversion: Type selects which axes become logarithmic, and that choice also decides
        /// the units below.
        /// </summary>
        public bool Convert_Log(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Log10(Type, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        // An axis made logarithmic loses its unit, and the other axis keeps the
                        // source unit. A Type not listed here blanks both units.
                        switch (Type)
                        {
                            case GraphConvertType.enLogX: Output.UnitX = ""; Output.UnitY = Data.UnitY; break;
                            case GraphConvertType.enLogY: Output.UnitX = Data.UnitX; Output.UnitY = ""; break;
                            case GraphConvertType.enLogXY: Output.UnitX = ""; Output.UnitY = ""; break;
                            default: Output.UnitX = ""; Output.UnitY = ""; break;
                        }
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// The decibel mode comes from GraphInfo.FftDecibel and is shared by every series.
        /// </summary>
        public bool Convert_Fft(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Fft(Type, PosX_Org, PosY_Org, GraphInfo.FftDecibel, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        // X becomes frequency. Both decibel spectrum types label Y in dB, and any
                        // other mode leaves it blank.
                        Output.UnitX = "[Hz]";
                        switch (GraphInfo.FftDecibel)
                        {
                            case DecibelType.enPowerSpectram: Output.UnitY = "[dB]"; break;
                            case DecibelType.enLinearSpectram: Output.UnitY = "[dB]"; break;
                            default: Output.UnitY = ""; break;
                        }
                        OutputData.Add(Output);
                    }
                    catch(Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Sound pressure conversion: X keeps the source unit and Y is labelled in dB.
        /// </summary>
        public bool Convert_Sound(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_SoundPressure(Type, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "[dB]";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Wavelet conversion: X keeps the source unit and Y is labelled in hertz.
        /// </summary>
        public bool Convert_Wavelet(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Wavelet(Type, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "[Hz]";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// TypeSub is passed through unchanged. KeepScaleY is true, so the filtered curve stays in
        /// the source's Y view range.
        /// </summary>
        public bool Convert_Filter(GraphConvertType Type, string TypeSub, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Filter(Type, TypeSub, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, true, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = Data.UnitY;
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Math conversion: X keeps the source unit and Y is left blank.
        /// </summary>
        public bool Convert_Math(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Math(Type, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = "";
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// The interval comes from GraphInfo.DecimateInterval and is shared by every series. Both
        /// units carry over.
        /// </summary>
        public bool Convert_Decimate(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);
                        UtilityError.ThrowException(Utility_GraphConvert.Convert_Decimate(Type, GraphInfo.DecimateInterval, PosX_Org, PosY_Org, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, false, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);
                        Output.UnitX = Data.UnitX;
                        Output.UnitY = Data.UnitY;
                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Every convertible series must have an area selected. The first one without a selection
        /// makes the method return false before any buffer is made and without a message, dropping
        /// outputs already built.
        /// </summary>
        public bool Convert_Area(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    if (!Data.AreaSelected) return false;
                    // The fill value comes from GraphInfo.AreaFillValue and is the same for every
                    // series.
                    double Value = GraphInfo.AreaFillValue;
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);

                        // The selected bounds are stored in plot coordinates, and each series' own
                        // scale converts them to data X before the edit.
                        double MinX = Data.GetCanvasScaleRef().GetPlotToDataX(Data.AreaPlotMinX);
                        double MaxX = Data.GetCanvasScaleRef().GetPlotToDataX(Data.AreaPlotMaxX);
                        UtilityError.ThrowException(Utility_GraphConvert.GetAreaEdit(Type, Data.GraphType, Data.DataType, PosX_Org, PosY_Org, Value, MinX, MaxX, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;
                        UtilityError.ThrowException(Convert_End(true, true, Data, Output), GraphError.Convert_End, ExceptSubCode.enSub02);

                        Output.UnitX = Data.UnitX;
                        Output.UnitY = Data.UnitY;
                        // The sync setting is carried over to the result; no other conversion here
                        // does this.
                        Output.SyncEnabled = Data.SyncEnabled;

                        OutputData.Add(Output);
                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            SetConvertData(OutputData);
            return true;
        }
        /// <summary>
        /// Edits the series in place. The output's plot data references are assigned back into the
        /// source, and neither Convert_End nor SetConvertData is called, so the list, titles,
        /// scales and change flags stay as they were. A failure part way leaves earlier series
        /// already edited.
        /// </summary>
        public bool Convert_AreaDirect(GraphConvertType Type, EventHandler MessageEvent) 
        {
            if (gData == null || gData.Count == 0) return false;
            List<GraphData> OutputData = new List<GraphData>();
            foreach (GraphData Data in gData)
            {
                if (Data.Convertible)
                {
                    if (!Data.AreaSelected) return false;
                    double Value = GraphInfo.AreaFillValue;
                    MassBuffer PosX_Org = null;
                    MassBuffer PosY_Org = null;
                    try
                    {
                        PosX_Org = new MassBuffer();
                        PosY_Org = new MassBuffer();
                        UtilityError.ThrowException(Data.GetInterpolationData(Data.GraphType, false, PosX_Org, PosY_Org, MessageEvent), GraphError.GetInterpolationData, ExceptSubCode.enSub00);

                        double MinX = Data.GetCanvasScaleRef().GetPlotToDataX(Data.AreaPlotMinX);
                        double MaxX = Data.GetCanvasScaleRef().GetPlotToDataX(Data.AreaPlotMaxX);
                        UtilityError.ThrowException(Utility_GraphConvert.GetAreaEdit(Type, Data.GraphType, Data.DataType, PosX_Org, PosY_Org, Value, MinX, MaxX, out GraphData Output, MessageEvent), Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub01);
                        PosX_Org.Dispose();
                        PosY_Org.Dispose();
                        PosX_Org = null;
                        PosY_Org = null;

                        // Only the data references move across; the Output object itself is not
                        // kept.
                        Data.PlotDataX_Ref = Output.PlotDataX_Ref;
                        Data.PlotDataY_Ref = Output.PlotDataY_Ref;

                    }
                    catch (Exception e)
                    {
                        GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                        return false;
                    }
                    finally
                    {
                        PosX_Org?.Dispose();
                        PosY_Org?.Dispose();
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Finishes a conversion result. Titles are copied, the result gets its own default scale,
        /// and then the source's view range is optionally put back. Every caller passes KeepScaleX
        /// true; KeepScaleY is true only for noise removal, filtering and area editing. Returns
        /// false only for a null source or destination.
        /// </summary>
        private bool Convert_End(bool KeepScaleX, bool KeepScaleY, GraphData SrcData_Ref, GraphData DstData)
        {
            if (SrcData_Ref == null || DstData == null) return false;
            DstData.MainTitle = SrcData_Ref.MainTitle;
            DstData.SubTitle = SrcData_Ref.SubTitle;
            DstData.SetDefaultCanvasScale();
            // The source X range is restored for linear and log-Y results. For enGraphLogX and
            // enGraphLogXY results the X range stays at the default.
            switch (DstData.GraphType)
            {
                case GraphType.enGraphLogY:
                    if (KeepScaleX) DstData.SetCanvasScaleX(SrcData_Ref.GetCanvasScaleRef().PlotMaxX, SrcData_Ref.GetCanvasScaleRef().PlotMinX); break;
                case GraphType.enGraphLogX:
                    break;
                case GraphType.enGraphLogXY:
                    break;
                default:
                    if (KeepScaleX) DstData.SetCanvasScaleX(SrcData_Ref.GetCanvasScaleRef().PlotMaxX, SrcData_Ref.GetCanvasScaleRef().PlotMinX);
                    break;
            }
            if (KeepScaleY) DstData.SetCanvasScaleY(SrcData_Ref.GetCanvasScaleRef().PlotMaxY, SrcData_Ref.GetCanvasScaleRef().PlotMinY);
            SrcData_Ref.SetConvertedProperty(DstData);
            DstData.RemoveSame();
            return true;
        }
        /// <summary>
        /// Calls Clear first, which clears the old GraphData objects and sets gDataChanged, then
        /// installs the outputs and widens them to one common canvas range. An empty SrcData leaves
        /// an empty list, and the false result from SetCanvasPlotMaxMin is not checked.
        /// </summary>
        private void SetConvertData(List<GraphData> SrcData)
        {
            Clear();
            gData = new List<GraphData>();
            gData.AddRange(SrcData);
            SetCanvasPlotMaxMin();
        }
    }
}
