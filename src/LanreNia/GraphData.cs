/*
 * Holds one graph's plot arrays, display properties and canvas scale, and renders them onto a GDI+
 * Graphics surface. Data comes in through the SetDataRef overloads (plain arrays, a wavelet grid,
 * a bitmap or a video file). Each overload stores the X/Y plot arrays by reference, sets the graph
 * type and data type, and calls SetDataChanged. DrawGraph clears the surface, draws image data and
 * the grid, then calls DrawData, which rebuilds the cached integer canvas points only when the
 * data-changed flag is set, the scale differs from the copy saved at the last draw, or no cache
 * exists. That flag, the property snapshot and the saved scale together drive Same, which tells
 * callers whether a redraw is needed. The mouse lookups convert canvas positions into plot units
 * through the same live scale, so they depend on whatever scale the last Set… or move call left
 * behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Fields marked NonSerialized below are excluded from serialization. Clone gives the copy its
    /// own canvas scales and clears the draw, thinned and noise caches, so the copy rebuilds them
    /// at its first draw.
    /// </summary>
    [Serializable]
    public class GraphData : IClone<GraphData>
    {
        //------------------------------------------------------------------------------ 
        //データ
        //------------------------------------------------------------------------------ 
        protected GraphDataProp gProperty = new GraphDataProp();                    //プロパティ
        /// <summary>
        /// Snapshot that Same compares against gProperty. Clear resets it, and the PropertyOld
        /// setter replaces it; nothing else in this class writes it.
        /// </summary>
        private GraphDataProp gPropertyOld = new GraphDataProp();                   //プロパティ(比較用)
        /// <summary>
        /// Held by reference, not copied. SetDataRef and PlotDataX_Ref store the caller's array
        /// itself, and EditOrigin writes into it in place, so changes show up on both sides. Most
        /// methods treat the graph as empty unless this array and gPlotDataY are non-null,
        /// non-empty and equal in length.
        /// </summary>
        private double[] gPlotDataX;                                                //プロットデータ(X)
        private double[] gPlotDataY;                                                //プロットデータ(Y)
        /// <summary>
        /// Forced false for bitmap and video data and for log-X graph types. When it is set false
        /// through the SyncEnabled setter, playback is turned off as well. Together with
        /// gPlayEnabled it decides whether DrawData looks for the center point and whether
        /// DrawCenterMarker draws anything.
        /// </summary>
        private bool gSyncEnabled;                                                  //同期機能 ON/OFF
        /// <summary>
        /// The GraphAxis setter replaces this with a clone after disposing the old one. DrawAxisX,
        /// DrawAxisY and DrawAxisLT overwrite its frame-edge flags before each axis draw.
        /// </summary>
        protected Utility_Axis gGraphAxis;                                          //軸
        /// <summary>
        /// Expression-bodied, so it reads AppInfo.AppSetting again on every access. Changes to the
        /// shared settings (axis defaults, aspect flag, DPI scale, video codec) take effect at the
        /// next call that uses them.
        /// </summary>
        private static AppSetting AppSetting => AppInfo.AppSetting;                 //アプリ設定
        /// <summary>
        /// Which of these three holders is used depends on gProperty.DataType. The matching
        /// SetDataRef overload fills it and returns the X/Y plot arrays through out parameters.
        /// Drawing, value lookup, frame-rate and conversion calls then dispatch to that holder by
        /// DataType.
        /// </summary>
        private readonly WaveletData gWavelet = new WaveletData();                  //ウェーブレットデータ
        private readonly BitmapStream gBitmap = new BitmapStream();                 //BITMAPデータ
        private readonly VideoStream gVideo = new VideoStream();                    //VIDEOデータ

        //------------------------------------------------------------------------------ 
        //付加データ(表示非表示)
        //------------------------------------------------------------------------------ 
        protected HideStatus gHideStatus = new HideStatus();                        //非表示状態

        //------------------------------------------------------------------------------ 
        //付加データ(A↔Bタイトル)
        //------------------------------------------------------------------------------ 
        private string gMainTitle = "";                                             //メインタイトル
        private string gSubTitle = "";                                              //サブタイトル

        //------------------------------------------------------------------------------ 
        //付加データ(オプション)
        //------------------------------------------------------------------------------ 
        public bool gPlayEnabled = true;                                            //再生機能 ON/OFF
        /// <summary>
        /// When true, DrawMarker sends every MidIndex-th marker point into a list instead of
        /// drawing it, and DrawData redraws those points afterwards with an inverted outline. Clone
        /// and Clear both reset it to false.
        /// </summary>
        private bool gSelectMarker;                                                 //特定マーカー

        //------------------------------------------------------------------------------ 
        //付加データ(スケーリング情報)
        //------------------------------------------------------------------------------ 
        [NonSerialized]
        protected AreaScale gCanvasScale = new AreaScale();                         //表示エリアスケール
        /// <summary>
        /// Copy of gCanvasScale taken at the end of each DrawData pass. If the live scale no longer
        /// matches it, DrawData rebuilds the integer points and Same reports false.
        /// </summary>
        [NonSerialized]
        private AreaScale gCanvasScaleOld = new AreaScale();                        //表示エリアスケール(比較用)

        //------------------------------------------------------------------------------ 
        //付加データ(デフォルト)
        //------------------------------------------------------------------------------ 
        [NonSerialized]
        private int[] gDrawDataX;                                                   //描画用データ(X)
        /// <summary>
        /// gDrawDataX and gDrawDataY hold the canvas pixel coordinates that DrawData and
        /// DrawThumbnail draw. Null means they must be rebuilt. DrawThumbnail reads them without
        /// rebuilding, so it relies on an earlier DrawData having filled them.
        /// </summary>
        [NonSerialized]
        private int[] gDrawDataY;                                                   //描画用データ(Y)
        /// <summary>
        /// Thinned plot points that GetCanvasData writes through Convert_Decimate and that
        /// GetCanvasAllData sets to null. GetNearestPlotX and GetNearestPlotY search only these
        /// arrays, so they find something only after a thinned draw has run.
        /// </summary>
        [NonSerialized]
        protected double[] gTempPlotDataX;                                          //間引き後のプロットデータ(X)
        [NonSerialized]
        protected double[] gTempPlotDataY;                                          //間引き後のプロットデータ(Y)
        /// <summary>
        /// Starts true so the first DrawData builds the draw arrays. SetDataChanged sets it,
        /// DrawData clears it after a successful pass, and the DataChanged setter lets callers
        /// force it either way.
        /// </summary>
        protected bool gDataChanged = true;                                         //データ更新フラグ
        /// <summary>
        /// Canvas positions of noise marks. They are filled either by the thinning helper or, for
        /// binary pulse data, by GetCanvasAllData, and DrawNoise draws a red triangle at each one.
        /// </summary>
        [NonSerialized]
        private int[] gNoiseX;                                                      //ノイズ(X)
        [NonSerialized]
        private int[] gNoiseY;                                                      //ノイズ(Y)
        /// <summary>
        /// A value of zero or below disables noise checks in GetCanvasAllData. With a positive
        /// width, sample i is flagged when the X gap to sample i+1 is at most this width. Example:
        /// width 0.001 with samples at 1.0000 and 1.0005 flags the first of the two.
        /// </summary>
        private double gNoiseWidth = -1;                                            //ノイズ幅
        /// <summary>
        /// gCenter records whether DrawData found the line at the horizontal middle of the clip
        /// area. gCenterX and gCenterY hold that canvas point, and DrawCenterMarker draws there.
        /// </summary>
        private bool gCenter;                                                       //中央にあるスケール
        private int gCenterX;                                                       //中央X
        private int gCenterY;                                                       //中央Y

        //------------------------------------------------------------------------------ 
        //ID
        //------------------------------------------------------------------------------
        public Guid GuidValue = Guid.NewGuid();                                     //ユニークID
        //------------------------------------------------------------------------------ 
        //初期化処理
        //------------------------------------------------------------------------------
        public GraphData()
        {
            // The axis info is taken from the shared app settings at construction time. Clear
            // rebuilds it in the same way.
            gGraphAxis = new Utility_Axis(AppSetting.AxisInfoX, AppSetting.AxisInfoY, AppSetting.AxisInfoLT);

            // These three settings match the ones Clear uses for both scales. Only the live scale
            // is set here; gCanvasScaleOld keeps its default construction until the first DrawData
            // copies the live scale into it.
            gCanvasScale.Axis = AreaScale.AxisType.enNormal;                                //軸の表示エリアを通常に設定する
            gCanvasScale.ResizeX = AreaScale.ResizeXType.enLeft;                            //横方向にディスプレイサイズを変更した時は軸の左側を原点にする
            gCanvasScale.ResizeY = AreaScale.ResizeYType.enBottom;                          //縦方向にディスプレイサイズを変更した時は軸の下側を原点にする
        }
        //------------------------------------------------------------------------------ 
        //クローン作成
        //------------------------------------------------------------------------------
        public GraphData Clone()
        {
            // The copy keeps data, properties and axis from DeepClone. The steps below then reset
            // the per-view state: the copy gets its own scale objects, a fresh hide status, no
            // marker selection, and a new Guid so it is not taken for this graph.
            GraphData Value = Utility_Object.DeepClone(this);
            Value.gCanvasScale = gCanvasScale.Clone();                                      //表示スケールはDeepCopyで取れないのでメンバごとにコピーする
            Value.gCanvasScaleOld = gCanvasScaleOld.Clone();

            Value.gHideStatus = new HideStatus();
            Value.gSelectMarker = false;
            Value.GuidValue = Guid.NewGuid();                                               //ユニークIDは新規

            // Cached pixel, thinned and noise arrays are dropped, so the clone's first DrawData
            // rebuilds them from its own scale. ClearNoise also sets the noise width back to -1,
            // so the clone draws no noise marks until NoiseWidth is set again.
            Value.ClearDrawData();                                                          //内部データ
            Value.ClearTemp();
            Value.ClearNoise();

            return Value;
        }
        //------------------------------------------------------------------------------ 
        //初期化処理
        //------------------------------------------------------------------------------
        public void Clear()
        {
            // Brings the object back to the state of a new instance. The media holders are cleared
            // in place rather than replaced, and the final SetDataChanged issues a new Guid and
            // forces the next draw to rebuild.
            gProperty.Clear();
            gPropertyOld.Clear();
            gWavelet?.Clear();
            gBitmap?.Clear();
            gVideo?.Clear();

            gPlotDataX = null;
            gPlotDataY = null;
            gSyncEnabled = false;
            gGraphAxis = new Utility_Axis(AppSetting.AxisInfoX, AppSetting.AxisInfoY, AppSetting.AxisInfoLT);

            gHideStatus = new HideStatus();

            MainTitle = "";
            SubTitle = "";

            gPlayEnabled = true;
            gSelectMarker = false;

            gCanvasScale = new AreaScale() { Axis = AreaScale.AxisType.enNormal, ResizeX = AreaScale.ResizeXType.enLeft, ResizeY = AreaScale.ResizeYType.enBottom };
            gCanvasScaleOld = new AreaScale() { Axis = AreaScale.AxisType.enNormal, ResizeX = AreaScale.ResizeXType.enLeft, ResizeY = AreaScale.ResizeYType.enBottom };

            ClearDrawData();
            ClearTemp();
            ClearNoise();
            ClearCenter();

            // After this, gDataChanged is true and GuidValue is new, so Same returns false and
            // DrawData rebuilds at its next call.
            SetDataChanged();
        }
        //------------------------------------------------------------------------------ 
        //描画データ初期化
        //------------------------------------------------------------------------------
        public void ClearDrawData()
        {
            gDrawDataX = null;
            gDrawDataY = null;
        }
        //------------------------------------------------------------------------------ 
        //一時データ初期化
        //------------------------------------------------------------------------------
        public void ClearTemp()
        {
            gTempPlotDataX = null;
            gTempPlotDataY = null;
        }
        //------------------------------------------------------------------------------ 
        //ノイズデータ初期化
        //------------------------------------------------------------------------------
        public void ClearNoise()
        {
            gNoiseWidth = -1;                                                               //ノイズデータ作成を行わない
            gNoiseX = null;
            gNoiseY = null;
        }
        //------------------------------------------------------------------------------ 
        //中央スケールデータ初期化
        //------------------------------------------------------------------------------
        public void ClearCenter()
        {
            gCenter = false;
            gCenterX = 0;
            gCenterY = 0;
        }
        //------------------------------------------------------------------------------ 
        //プロットデータ(X)：参照専用
        //------------------------------------------------------------------------------
        public double[] PlotDataX_Ref
        {
            // Returns the stored array itself, so callers can read or edit the samples without a
            // copy. The setter accepts any array, including null or one whose length differs from
            // Y; the length checks elsewhere then treat the graph as empty.
            get
            {
                return gPlotDataX;
            }
            set
            {
                gPlotDataX = value;

                SetDataChanged();
            }
        }
        //------------------------------------------------------------------------------ 
        //プロットデータ(Y)：参照専用
        //------------------------------------------------------------------------------
        public double[] PlotDataY_Ref
        {
            get
            {
                return gPlotDataY;
            }
            set
            {
                gPlotDataY = value;

                SetDataChanged();
            }
        }
        //------------------------------------------------------------------------------ 
        //メインタイトル
        //------------------------------------------------------------------------------
        public string MainTitle
        {
            get
            {
                return gMainTitle;
            }
            set
            {
                gMainTitle = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //サブタイトル
        //------------------------------------------------------------------------------
        public string SubTitle
        {
            get
            {
                return gSubTitle;
            }
            set
            {
                gSubTitle = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //プレイヤー再生状態
        //------------------------------------------------------------------------------
        public bool PlayEnabled
        {
            get
            {
                return gPlayEnabled;
            }
            set
            {
                gPlayEnabled = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //マーカー
        //------------------------------------------------------------------------------
        public bool SelectMarker
        {
            get
            {
                return gSelectMarker;
            }
            set
            {
                gSelectMarker = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //サンプリング周波数
        //------------------------------------------------------------------------------
        public double SamplingF
        {
            get
            {
                return gProperty.SamplingF;
            }
            set
            {
                gProperty.SamplingF = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //同期機能 ON/OFF
        //------------------------------------------------------------------------------
        public bool SyncEnabled
        {
            get
            {
                return gSyncEnabled;

            }
            set
            {
                // Bitmap and video graphs cannot be synced: any value is forced to false here, and
                // the next step then turns playback off too. Other data types accept the value,
                // but a false value still switches playback off.
                if (gProperty.DataType == DataType.enDataBitmap || gProperty.DataType == DataType.enDataVideo)
                {
                    value = false;
                }
                gSyncEnabled = value;

                if (!gSyncEnabled)
                {
                    gPlayEnabled = false;                                                   //同期機能がOFFの場合はプレイヤーも機能させない
                }
            }
        }
        //------------------------------------------------------------------------------ 
        //グラフ軸情報
        //------------------------------------------------------------------------------
        public Utility_Axis GraphAxis
        {
            get
            {
                return gGraphAxis;
            }
            set
            {
                // The previous axis is disposed before the clone is stored. An object obtained
                // earlier from the getter should therefore not be used after a new axis is set.
                // The value passed in stays owned by the caller because only its clone is kept.
                if (gGraphAxis != null)
                {
                    gGraphAxis.Dispose();
                }
                gGraphAxis = value.Clone();
            }
        }
        //------------------------------------------------------------------------------ 
        //グラフエリア外非表示
        //------------------------------------------------------------------------------
        public bool OutOfAreaHide
        {
            get
            {
                // OutOfArea and UnSelected are only stored and copied in this class; none of its
                // drawing methods read them.
                return gHideStatus.OutOfArea;
            }
            set
            {
                gHideStatus.OutOfArea = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //グラフ変形中非表示
        //------------------------------------------------------------------------------
        public bool DeformHide
        {
            get
            {
                // Deform stops the grid and ordinary markers from being drawn, but data lines are
                // still drawn, and selected-marker points are still collected.
                return gHideStatus.Deform;
            }
            set
            {
                gHideStatus.Deform = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //グラフリサイズ中非表示
        //------------------------------------------------------------------------------
        public bool ResizeHide
        {
            get
            {
                // Resize makes DrawGraph return before drawing anything, but the axis draw methods
                // ignore it.
                return gHideStatus.Resize;
            }
            set
            {
                gHideStatus.Resize = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //グラフ非選択中非表示
        //------------------------------------------------------------------------------
        public bool UnSelectedHide
        {
            get
            {
                return gHideStatus.UnSelected;
            }
            set
            {
                gHideStatus.UnSelected = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //最小化中非表示
        //------------------------------------------------------------------------------
        public bool MinimizeHide
        {
            get
            {
                // Minimize and AddNew both stop DrawGraph and all three axis draws.
                return gHideStatus.Minimize;
            }
            set
            {
                gHideStatus.Minimize = value;
            }
        }
        //------------------------------------------------------------------------------
        //新規作成中非表示
        //------------------------------------------------------------------------------
        public bool AddNewHide
        {
            get
            {
                return gHideStatus.AddNew;
            }
            set
            {
                gHideStatus.AddNew = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //マーカー
        //------------------------------------------------------------------------------
        public bool MarkerEnabled
        {
            get
            {
                return gProperty.MarkerEnabled;
            }
            set
            {
                gProperty.MarkerEnabled = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //グリッド
        //------------------------------------------------------------------------------
        public bool GridEnabled
        {
            get
            {
                return gProperty.GridEnabled;
            }
            set
            {
                gProperty.GridEnabled = value;
            }
        }
        //------------------------------------------------------------------------------
        //グラフマーカー型
        //------------------------------------------------------------------------------
        public ShapeMarkerStyle MarkerStyle
        {
            get
            {
                return gProperty.MarkerStyle;
            }
            set
            {
                gProperty.MarkerStyle = value;
            }
        }
        //------------------------------------------------------------------------------
        //グラフ型
        //------------------------------------------------------------------------------
        public GraphType GraphType
        {
            // Read-only here. It changes only when a SetDataRef overload calls SetGraphType, which
            // also sets the log flags on the scale and the sync state.
            get
            {
                return gProperty.GraphType;
            }
        }
        //------------------------------------------------------------------------------
        //データ型
        //------------------------------------------------------------------------------
        public DataType DataType
        {
            // Set only by the SetDataRef overloads. Most methods branch on it to choose between
            // line data and the wavelet, bitmap or video holder.
            get
            {
                return gProperty.DataType;
            }
        }
        //------------------------------------------------------------------------------ 
        //ライン幅
        //------------------------------------------------------------------------------
        public int LineWidth
        {
            get
            {
                return gProperty.LinePen.Width;
            }
            set
            {
                gProperty.LinePen.Width = value;
            }
        }
        //------------------------------------------------------------------------------ 
        //ライン色
        //------------------------------------------------------------------------------
        public Color LineColor
        {
            get
            {
                return gProperty.LinePen.Color;
            }
            set
            {
                gProperty.LinePen.Color = value;
            }
        }
        //------------------------------------------------------------------------------
        //グリッド色
        //------------------------------------------------------------------------------
        public Color GridColor
        {
            get
            {
                return gProperty.MainGridPen.Color;
            }
            set
            {
                gProperty.MainGridPen.Color = value;
            }
        }
        //------------------------------------------------------------------------------
        //背景色
        //------------------------------------------------------------------------------
        public Color BackColor
        {
            get
            {
                return gProperty.BackColor;
            }
            set
            {
                gProperty.BackColor = value;
            }
        }
        //------------------------------------------------------------------------------
        //対象領域選択状態
        //------------------------------------------------------------------------------
        public bool AreaSelected
        {
            get
            {
                // A selection counts only when max is strictly greater than min. An empty or
                // reversed range, such as min 5 with max 5, or min 6 with max 3, counts as no
                // selection, and DrawGraph then shades nothing.
                if (gProperty.AreaPlotMaxX > gProperty.AreaPlotMinX)
                    return true;
                else
                    return false;
            }
        }
        //------------------------------------------------------------------------------
        //グラフ最少X(プロット座標)
        //------------------------------------------------------------------------------
        public double AreaPlotMinX
        {
            get
            {
                return gProperty.AreaPlotMinX;
            }
            set
            {
                gProperty.AreaPlotMinX = value;
            }
        }
        //------------------------------------------------------------------------------
        //グラフ最大X(プロット座標)
        //------------------------------------------------------------------------------
        public double AreaPlotMaxX
        {
            get
            {
                return gProperty.AreaPlotMaxX;
            }
            set
            {
                gProperty.AreaPlotMaxX = value;
            }
        }
        //------------------------------------------------------------------------------
        //グラフ最少X(データ座標)
        //------------------------------------------------------------------------------
        public double AreaDataMinX
        {
            get
            {
                // Converts the stored plot-coordinate bound into data coordinates with the current
                // canvas scale, so the result follows the scale's log settings while the stored
                // bound stays the same.
                return gCanvasScale.GetPlotToDataX(gProperty.AreaPlotMinX);
            }
        }
        //------------------------------------------------------------------------------
        //グラフ最大X(データ座標)
        //------------------------------------------------------------------------------
        public double AreaDataMaxX
        {
            get
            {
                return gCanvasScale.GetPlotToDataX(gProperty.AreaPlotMaxX);
            }
        }
        //------------------------------------------------------------------------------
        //対象領域色
        //------------------------------------------------------------------------------
        public Color AreaColor
        {
            get
            {
                return gProperty.AreaColor;
            }
            set
            {
                gProperty.AreaColor = value;
            }
        }
        //------------------------------------------------------------------------------
        //変更検出(プロパティ)
        //------------------------------------------------------------------------------
        public bool Same
        {
            get
            {
                // True only when three things hold: the properties equal the snapshot, no data
                // change is pending, and the live scale equals the one saved at the last DrawData.
                // If any of them differs, the graph needs drawing again.
                if (gPropertyOld.CheckSame(gProperty) && !gDataChanged && gCanvasScale.CheckSame(gCanvasScaleOld))
                {
                    return true;
                }
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //プロパティ
        //------------------------------------------------------------------------------
        public GraphDataProp Property
        {
            get
            {
                return gProperty;
            }
        }
        //------------------------------------------------------------------------------
        //プロパティ(比較用)
        //------------------------------------------------------------------------------
        public GraphDataProp PropertyOld
        {
            set
            {
                // Stores the given object itself, not a copy, so later edits to that object change
                // what Same compares against. Passing in the object returned by Property would
                // make the property half of Same always match.
                gPropertyOld = value;
            }
        }
        //------------------------------------------------------------------------------
        //データ更新フラグ
        //------------------------------------------------------------------------------
        public bool DataChanged
        {
            set
            {
                // Setting false tells DrawData that the cached pixel arrays are current. It will
                // then reuse them unless the scale changed or they are null. Setting true forces a
                // rebuild without changing GuidValue.
                gDataChanged = value;
            }
        }
        //------------------------------------------------------------------------------
        //フレーム枠
        //------------------------------------------------------------------------------
        public List<bool> FrameEnabled
        {
            get
            {
                // Builds a new list on each call in left, top, right, bottom order. Editing the
                // returned list changes nothing until the list is assigned back.
                return new List<bool>
                {
                    gProperty.FramePen.LeftEnabled,
                    gProperty.FramePen.TopEnabled,
                    gProperty.FramePen.RightEnabled,
                    gProperty.FramePen.BottomEnabled
                };
            }
            set
            {
                // Anything other than exactly four entries is ignored with no error. For example,
                // a three-item list leaves all four edges as they were.
                if (value == null || value.Count != 4)
                {
                    return;
                }
                gProperty.FramePen.LeftEnabled = value[0];
                gProperty.FramePen.TopEnabled = value[1];
                gProperty.FramePen.RightEnabled = value[2];
                gProperty.FramePen.BottomEnabled = value[3];
            }
        }
        //------------------------------------------------------------------------------
        //データ数
        //------------------------------------------------------------------------------
        public int PointSize
        {
            get
            {
                // Counts X samples only; the length of Y is not checked here.
                if (gPlotDataX != null)
                {
                    return gPlotDataX.Length;
                }
                return 0;
            }
        }
        //------------------------------------------------------------------------------
        //データサイズ
        //------------------------------------------------------------------------------
        public int ByteSize
        {
            get
            {
                // Adds up the sizes of the plot, thinned and draw arrays plus the three media
                // holders. The noise arrays are not included.
                int Value = 0;

                Value += Utility.GetArraySize(gPlotDataX);
                Value += Utility.GetArraySize(gPlotDataY);
                Value += Utility.GetArraySize(gTempPlotDataX);
                Value += Utility.GetArraySize(gTempPlotDataY);

                Value += Utility.GetArraySize(gDrawDataX);
                Value += Utility.GetArraySize(gDrawDataY);

                Value += gWavelet.ByteSize;

                Value += gBitmap.ByteSize;

                Value += gVideo.ByteSize;

                return Value;
            }
        }
        //------------------------------------------------------------------------------
        //ノイズ幅
        //------------------------------------------------------------------------------
        public double NoiseWidth
        {
            set
            {
                // Takes effect only when the draw arrays are next rebuilt. Setting it does not
                // mark the data as changed, so with unchanged data and scale the old noise marks
                // stay until something else triggers a rebuild.
                gNoiseWidth = value;
            }
        }
        //------------------------------------------------------------------------------
        //選択座標(X)のユニット表記：程度を表す「M(メガ)」等
        //------------------------------------------------------------------------------
        public string UnitX
        {
            get
            {
                return gCanvasScale.UnitX;
            }
            set
            {
                gCanvasScale.UnitX = value;
            }
        }
        //------------------------------------------------------------------------------
        //選択座標(Y)のユニット表記：程度を表す「M(メガ)」等
        //------------------------------------------------------------------------------
        public string UnitY
        {
            get
            {
                return gCanvasScale.UnitY;
            }
            set
            {
                gCanvasScale.UnitY = value;
            }
        }
        //------------------------------------------------------------------------------
        //変換可(グラフ変換用に使用)
        //------------------------------------------------------------------------------
        public bool Convertible
        {
            get
            {
                // Wavelet, bitmap and video graphs cannot be converted; every other data type,
                // including camera and binary pulse, returns true.
                if (gProperty.DataType == DataType.enDataWavelet ||
                    gProperty.DataType == DataType.enDataBitmap ||
                    gProperty.DataType == DataType.enDataVideo)
                {
                    return false;
                }
                return true;
            }
        }
        //------------------------------------------------------------------------------
        //通知イベント：参照専用
        //------------------------------------------------------------------------------
        public event EventHandler NotifyVideoPlayer
        {
            add
            {
                // Add and remove are forwarded straight to gVideo, so this object keeps no handler
                // list of its own, and the subscriptions follow the video holder.
                gVideo.NotifyVideoPlayer += value;
            }
            remove
            {
                gVideo.NotifyVideoPlayer -= value;
            }
        }
        //------------------------------------------------------------------------------
        //エラーイベント：参照専用
        //------------------------------------------------------------------------------
        public event EventHandler ErrorVideoPlayer
        {
            add
            {
                gVideo.ErrorVideoPlayer += value;
            }
            remove
            {
                gVideo.ErrorVideoPlayer -= value;
            }
        }
        //------------------------------------------------------------------------------
        //プロパティ設定(グラフ変換用に使用)
        //------------------------------------------------------------------------------
        public void SetConvertedProperty(GraphData Dst)
        {
            //表示制御
            Dst.OutOfAreaHide = gHideStatus.OutOfArea;
            // The target gets the same six hide flags, so a converted graph hides in the same
            // situations as this one.
            Dst.DeformHide = gHideStatus.Deform;
            Dst.ResizeHide = gHideStatus.Resize;
            Dst.UnSelectedHide = gHideStatus.UnSelected;
            Dst.MinimizeHide = gHideStatus.Minimize;
            Dst.AddNewHide = gHideStatus.AddNew;

            //グラフ設定
            Dst.gProperty.MarkerEnabled = gProperty.MarkerEnabled;
            Dst.gProperty.GridEnabled = gProperty.GridEnabled;
            Dst.gProperty.MarkerStyle = gProperty.MarkerStyle;
            // The pens are cloned so that the two graphs can be restyled independently. Colors and
            // flags are plain values and are simply assigned. Data, graph type, data type, titles
            // and scale are not copied.
            Dst.gProperty.LinePen = gProperty.LinePen.Clone();
            Dst.gProperty.FramePen = gProperty.FramePen.Clone();
            Dst.gProperty.MainGridPen = gProperty.MainGridPen.Clone();
            Dst.gProperty.SubGridPen = gProperty.SubGridPen.Clone();
            Dst.gProperty.BackColor = gProperty.BackColor;
        }
        //------------------------------------------------------------------------------
        //データ変更設定
        //------------------------------------------------------------------------------
        private void SetDataChanged()
        {
            // A new Guid on every data change makes GuidValue identify this data version, not only
            // the object. Anything keyed on it treats the graph as new after each SetDataRef,
            // plot-array assignment, RemoveSame, EditOrigin or Clear.
            gDataChanged = true;

            GuidValue = Guid.NewGuid();
        }
        //------------------------------------------------------------------------------
        //データ設定(プロットデータ):参照渡し
        //------------------------------------------------------------------------------
        public bool SetDataRef(double[] PlotDataX, double[] PlotDataY, GraphType Type, DataType DataType = DataType.enDataNormal)
        {
            // Null, empty or mismatched arrays are rejected and the old data is left untouched.
            // For example, X of length 100 with Y of length 99 returns false with nothing changed.
            if (PlotDataX == null || PlotDataX.Length == 0 ||
                PlotDataY == null || PlotDataY.Length == 0 ||
                PlotDataX.Length != PlotDataY.Length)
            {
                return false;
            }
            // The caller's arrays are kept by reference, not copied.
            gPlotDataX = PlotDataX;
            gPlotDataY = PlotDataY;

            // SetGraphType may switch sync on or off and playback off, based on the graph type
            // alone; for plain data nothing after it overrides that.
            SetGraphType(Type);

            gProperty.DataType = DataType;

            SetDataChanged();

            return true;
        }
        //------------------------------------------------------------------------------
        //データ設定(プロットデータ):参照渡し
        //------------------------------------------------------------------------------
        public bool SetDataRef(double[] PlotWaveX, double[] PlotWaveY, double[,] WaveZ, GraphType Type, DataType DataType)
        {
            // Because these are out arguments, gPlotDataX and gPlotDataY are overwritten with
            // whatever the wavelet holder assigns, even when it returns false.
            if (!gWavelet.SetDataRef(PlotWaveX, PlotWaveY, WaveZ, DataType, out gPlotDataX, out gPlotDataY))
            {
                return false;
            }
            SetGraphType(Type);

            gProperty.DataType = DataType;

            SetDataChanged();

            return true;
        }
        //------------------------------------------------------------------------------
        //データ設定(BITMAPファイル)
        //------------------------------------------------------------------------------
        public bool SetDataRef(Bitmap Bmp, GraphType Type, DataType DataType)
        {
            // As with the wavelet overload, the out arguments replace the plot arrays even when
            // the bitmap holder returns false.
            if (!gBitmap.SetDataRef(Bmp, DataType, out gPlotDataX, out gPlotDataY))
            {
                return false;
            }

            SetGraphType(Type);

            // This comes after SetGraphType because that call turns sync on for normal and log-Y
            // types, and image data must stay unsynced. Playback is left as SetGraphType set it.
            gSyncEnabled = false;

            gProperty.DataType = DataType;

            SetDataChanged();

            return true;
        }
        //------------------------------------------------------------------------------
        //データ設定(VIDEOファイル)
        //------------------------------------------------------------------------------
        public bool SetDataRef(string VideoFileName, GraphType Type, DataType DataType)
        {
            // The codec choice comes from the shared app settings at load time. The out arguments
            // replace the plot arrays even on failure.
            if (!gVideo.SetDataRef(VideoFileName, DataType, AppSetting.MF_ReaderCodec, out gPlotDataX, out gPlotDataY))
            {
                return false;
            }

            SetGraphType(Type);

            gSyncEnabled = false;

            gProperty.DataType = DataType;

            SetDataChanged();

            return true;
        }
        //------------------------------------------------------------------------------
        //描画エリアの中心の時刻(X)取得:[sec]
        //------------------------------------------------------------------------------
        public bool GetCrtTimeSec(out double CrtTimeSec)
        {
            // Bitmap data has no timeline, so it reports time 0 and success.
            if (gProperty.DataType == DataType.enDataBitmap)
            {
                CrtTimeSec = 0;
                return true;
            }
            else if (gProperty.DataType == DataType.enDataVideo)
            {
                // The video time arrives in 100 ns ticks and is divided by
                // PlayerConst.PlayTimeUnit. The converted value is written even when the holder
                // reports failure, and that failure becomes the return value.
                bool Retc = gVideo.GetTime100ns(out long CrtTime100ns);
                CrtTimeSec = (double)CrtTime100ns / (double)PlayerConst.PlayTimeUnit;
                return Retc;
            }
            // For line data the current time is the middle of the visible X range in plot units;
            // for example, a visible range of 2.0 to 6.0 gives 4.0.
            double PlotMaxX = gCanvasScale.PlotMaxX;
            double PlotMinX = gCanvasScale.PlotMinX;
            CrtTimeSec = (PlotMaxX + PlotMinX) / 2;

            return true;
        }
        //------------------------------------------------------------------------------
        //総時間(X)取得:[sec]
        //------------------------------------------------------------------------------
        public bool GetLastTimeSec(out double LastTimeSec)
        {
            if (gProperty.DataType == DataType.enDataBitmap)
            {
                LastTimeSec = 0;
                return true;
            }
            else if (gProperty.DataType == DataType.enDataVideo)
            {
                long LastTime100ns = gVideo.LastTime100ns;
                // A value of -1 from the video holder means no length is known, so the method
                // reports 0 and false.
                if (LastTime100ns == -1)
                {
                    LastTimeSec = 0;
                    return false;
                }
                LastTimeSec = (double)LastTime100ns / (double)PlayerConst.PlayTimeUnit;
                return true;
            }
            // For line data the last X sample is taken as the total time, which fits X data in
            // ascending order. If no plot array is set, Last throws instead of returning false.
            LastTimeSec = gPlotDataX.Last();
            return true;
        }
        //------------------------------------------------------------------------------
        //同一データ削除
        //------------------------------------------------------------------------------
        public void RemoveSame()
        {
            // The arrays are passed by ref, so the helper may replace them with new arrays.
            // References the caller kept from SetDataRef would then no longer be the arrays this
            // graph holds.
            Utility.RemoveSame(ref gPlotDataX, ref gPlotDataY);
            SetDataChanged();
        }
        //------------------------------------------------------------------------------
        //グラフ型設定
        //------------------------------------------------------------------------------
        private void SetGraphType(GraphType Type)
        {
            // Log-X types (log X and log XY) turn both sync and playback off. Normal, step and
            // log-Y types turn sync on and leave playback as it was. Values not listed fall into
            // the default branch and behave like normal.
            gProperty.GraphType = Type;

            switch (gProperty.GraphType)
            {
                case GraphType.enGraphNormal:
                case GraphType.enGraphNormalChangingPoint:
                default:
                    gCanvasScale.PlotIsLogX = false;
                    gCanvasScale.PlotIsLogY = false;

                    gSyncEnabled = true;
                    break;
                case GraphType.enGraphLogX:
                    gCanvasScale.PlotIsLogX = true;
                    gCanvasScale.PlotIsLogY = false;

                    gSyncEnabled = false;
                    gPlayEnabled = false;
                    break;
                case GraphType.enGraphLogY:
                    gCanvasScale.PlotIsLogX = false;
                    gCanvasScale.PlotIsLogY = true;

                    gSyncEnabled = true;
                    break;
                case GraphType.enGraphLogXY:
                    gCanvasScale.PlotIsLogX = true;
                    gCanvasScale.PlotIsLogY = true;

                    gSyncEnabled = false;
                    gPlayEnabled = false;
                    break;
            }
        }
        //------------------------------------------------------------------------------
        //VIDEOデータの時間設定
        //------------------------------------------------------------------------------
        public void SetVideoTime100ns(long CrtTime100ns, long OrgOffset100ns)
        {
            gVideo.SetTime100ns(CrtTime100ns, OrgOffset100ns);
        }
        //------------------------------------------------------------------------------
        //VIDEOデータのImage32設定
        //------------------------------------------------------------------------------
        public void SetVideoImage32(Bitmap Bitmap32, long CrtTime100ns)
        {
            gVideo.SetImage32(Bitmap32, CrtTime100ns);
        }
        //------------------------------------------------------------------------------
        //画像データ用のキャンバス表示エリアの初期化(AreaScaleを設定)
        //------------------------------------------------------------------------------
        public void SetImageCanvasScale(int CanvasWidth, int CanvasHeight)
        {
            // Only bitmap and video graphs are fitted here; other types keep their current scale.
            if (gProperty.DataType != DataType.enDataBitmap && gProperty.DataType != DataType.enDataVideo)
            {
                return;
            }

            if (!GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY))
            {
                return;
            }

            // A zero extent would make the per-axis scale infinite, so it is replaced by
            // DoubleUtil.EPS before dividing.
            double DataX = Math.Abs(PlotMaxX - PlotMinX);
            double DataY = Math.Abs(PlotMaxY - PlotMinY);

            if (DoubleUtil.Eq(DataX, 0))
            {
                DataX = DoubleUtil.EPS;
            }
            if (DoubleUtil.Eq(DataY, 0))
            {
                DataY = DoubleUtil.EPS;
            }

            gCanvasScale.SetX(0, CanvasWidth, PlotMaxX, PlotMinX, (double)CanvasWidth / DataX);
            gCanvasScale.SetY(0, CanvasHeight, PlotMaxY, PlotMinY, (double)CanvasHeight / DataY);

            // The axis with more pixels per unit is reduced to the other axis's scale, so image
            // pixels stay square. Example: a 400x300 canvas over a 200x100 image gives Scale_X 2
            // and Scale_Y 3. Y is reset to scale 2, so its plot range becomes 300/2 = 150 units
            // from PlotMinY, leaving empty space above the image.
            if (gCanvasScale.Scale_X > gCanvasScale.Scale_Y)
            {
                double Scale = gCanvasScale.Scale_Y;
                gCanvasScale.SetX(gCanvasScale.X, gCanvasScale.Width, gCanvasScale.Width / Scale + gCanvasScale.PlotMinX, gCanvasScale.PlotMinX, Scale);
            }
            else if (gCanvasScale.Scale_X < gCanvasScale.Scale_Y)
            {
                double Scale = gCanvasScale.Scale_X;
                gCanvasScale.SetY(gCanvasScale.Y, gCanvasScale.Height, gCanvasScale.Height / Scale + gCanvasScale.PlotMinY, gCanvasScale.PlotMinY, Scale);
            }
        }
        //------------------------------------------------------------------------------
        //プロットデータ座標位置の数値化
        //------------------------------------------------------------------------------
        public bool GetImageData<T>(double PlotDataX, double PlotDataY, out bool Enabled, out T DataZ)
        {
            // The type argument is passed straight through to the holder. Line data always returns
            // false with Enabled false and DataZ set to default.
            switch (gProperty.DataType)
            {
                case DataType.enDataWavelet:
                    return gWavelet.GetData(PlotDataX, PlotDataY, out Enabled, out DataZ);
                case DataType.enDataBitmap:
                    return gBitmap.GetData(PlotDataX, PlotDataY, out Enabled, out DataZ);
                case DataType.enDataVideo:
                    return gVideo.GetData(PlotDataX, PlotDataY, out Enabled, out DataZ);
                default:
                    Enabled = false;
                    DataZ = default;
                    return false;
            }
        }
        //------------------------------------------------------------------------------
        // 画像データ(VIDEOデータ)の再生フレームレート取得
        //------------------------------------------------------------------------------
        public bool GetFrameRate(out double FrameRate)
        {
            // A zero rate counts as unavailable. The zero is still written to FrameRate before
            // false is returned.
            if (gProperty.DataType == DataType.enDataVideo)
            {
                FrameRate = gVideo.FrameRate;
                if (DoubleUtil.Eq(FrameRate, 0))
                {
                    return false;
                }
                return true;
            }
            else
            {
                FrameRate = 0;
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //画像データ(VIDEOデータ)の記録フレームレート設定
        //------------------------------------------------------------------------------
        public void SetRecordFrameRate(double RecordFrameRate)
        {
            // Ignored unless the graph holds video.
            if (gProperty.DataType != DataType.enDataVideo)
            {
                return;
            }

            gVideo.RecordFrameRate = RecordFrameRate;
        }
        //------------------------------------------------------------------------------
        //画像データ(VIDEOデータ)の再生フレームレート設定
        //------------------------------------------------------------------------------
        public void SetPlayFrameRate(double PlayFrameRate)
        {
            // Ignored unless the graph holds video.
            if (gProperty.DataType != DataType.enDataVideo)
            {
                return;
            }

            gVideo.PlayFrameRate = PlayFrameRate;
        }
        //------------------------------------------------------------------------------
        //画像の変換ルール取得
        //------------------------------------------------------------------------------
        public List<VideoConvertType> GetConvertType()
        {
            // Returns null for line and wavelet data, since only the bitmap and video holders have
            // conversion rules.
            if (gProperty.DataType == DataType.enDataBitmap)
            {
                return gBitmap.GetConvertType();
            }
            else if (gProperty.DataType == DataType.enDataVideo)
            {
                return gVideo.GetConvertType();
            }
            return null;
        }
        //------------------------------------------------------------------------------
        //画像の変換ルール設定
        //------------------------------------------------------------------------------
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            try
            {
                if (gProperty.DataType == DataType.enDataBitmap)
                {
                    gBitmap.SetConvertType(ConvertType);
                }
                if (gProperty.DataType == DataType.enDataVideo)
                {
                    gVideo.SetConvertType(ConvertType);
                }
            }
            catch (Exception e)
            {
                // Exceptions that are already UtilityException pass through unchanged. Any other
                // exception is handed to ThrowException along with the SetConvertType error code.
                if (e is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.SetConvertType, ExceptSubCode.enSub00, e);
            }
        }
        //------------------------------------------------------------------------------
        //BitmapがVIDEOかBITMAPの現在時間の取得
        //------------------------------------------------------------------------------
        public Bitmap GetCrtBitmap32()
        {
            // Returns the holder's current 32-bit frame for bitmap or video data, and null for
            // line and wavelet data.
            if (gProperty.DataType == DataType.enDataBitmap)
            {
                return gBitmap.CrtBitmap32;
            }
            else if (gProperty.DataType == DataType.enDataVideo)
            {
                return gVideo.CrtBitmap32;
            }
            return null;
        }
        //------------------------------------------------------------------------------
        //キャンバスの表示スケール取得(参照専用)
        //------------------------------------------------------------------------------
        public AreaScale GetCanvasScaleRef()
        {
            // Returns the live scale object, not a copy, so changes made through it affect drawing
            // and Same at once.
            return gCanvasScale;
        }
        //------------------------------------------------------------------------------
        //キャンバス表示エリアの初期化(AreaScaleを設定する)
        //------------------------------------------------------------------------------
        public bool SetDefaultCanvasScale()
        {
            // Image-like data is fitted tightly, with no padding and no forced origin. Line data
            // is also made to include Y = 0 and gets GraphInfo padding above and below.
            if (gProperty.DataType == DataType.enDataWavelet ||
                gProperty.DataType == DataType.enDataBitmap ||
                gProperty.DataType == DataType.enDataVideo)
            {
                return SetDefaultCanvasScale(false, 0, 0);
            }
            else
            {
                return SetDefaultCanvasScale(true, GraphInfo.PaddingTop, GraphInfo.PaddingBottom);
            }
        }
        //------------------------------------------------------------------------------
        //キャンバス表示エリアの初期化(AreaScaleを設定する)
        //------------------------------------------------------------------------------
        private bool SetDefaultCanvasScale(bool ShowOrigY, double PaddingTop, double PaddingBottom)
        {
            if (!GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY))
            {
                return false;
            }

            // Example: a Y range of 3 to 8 becomes 0 to 8, and a range of -5 to -2 becomes -5 to
            // 0.
            if (ShowOrigY)
            {
                //origin(0,0)を含めたX軸表示を行う
                if (PlotMaxY < 0) PlotMaxY = 0;
                if (PlotMinY > 0) PlotMinY = 0;
            }

            double PlotY = Math.Abs(PlotMaxY - PlotMinY);
            // A flat line would give a zero range. If it lies at zero, the range becomes 0 to 1;
            // otherwise half a unit is added on each side, so samples that all equal 4 give 3.5 to
            // 4.5.
            if (DoubleUtil.Eq(PlotY, 0))
            {
                //グラフが直線の時
                if (DoubleUtil.Eq(PlotMinY, 0))
                {
                    PlotMaxY = 1;
                }
                else
                {
                    PlotMaxY = PlotMaxY + 0.5;
                    PlotMinY = PlotMinY - 0.5;
                }
                PlotY = Math.Abs(PlotMaxY - PlotMinY);
            }
            // Padding is a fraction of the Y range. For example, with a range of 10 and PaddingTop
            // 0.1, the maximum rises by 1. X gets no padding.
            PlotMaxY = PlotMaxY + PlotY * PaddingTop;
            PlotMinY = PlotMinY - PlotY * PaddingBottom;

            //キャンバスエリア
            double CanvasX = Math.Abs(PlotMaxX - PlotMinX);
            double CanvasY = Math.Abs(PlotMaxY - PlotMinY);

            // The scale is set for a nominal 100x100 canvas. A later SetCanvasScaleArea or
            // CanvasRescale with the real size recomputes the pixels per unit from the plot range
            // stored here.
            gCanvasScale.SetX(0, 100, PlotMaxX, PlotMinX, (double)100 / CanvasX);
            gCanvasScale.SetY(0, 100, PlotMaxY, PlotMinY, (double)100 / CanvasY);

            return true;
        }
        //------------------------------------------------------------------------------
        //キャンバス表示エリアをX軸方向に移動(AreaScaleを設定する)
        //------------------------------------------------------------------------------
        public bool SetCanvasScaleX(double PlotMaxX, double PlotMinX)
        {
            try
            {
                // The bounds may come in either order and are swapped if needed. Equal bounds
                // divide by zero in double arithmetic, which gives an infinite scale rather than
                // an exception, so the catch does not turn that case into false.
                if (PlotMaxX < PlotMinX)
                {
                    double tmp = PlotMaxX;
                    PlotMaxX = PlotMinX;
                    PlotMinX = tmp;
                }
                // The current pixel width is kept and the offset is reset to 0. For example, a
                // width of 500 over 10 to 20 gives 50 pixels per unit.
                double Scale = gCanvasScale.Width / (PlotMaxX - PlotMinX);
                gCanvasScale.SetX(0, gCanvasScale.Width, PlotMaxX, PlotMinX, Scale);
                return true;
            }
            catch
            {
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //キャンバス表示エリアをY軸方向に移動(AreaScaleを設定する)
        //------------------------------------------------------------------------------
        public bool SetCanvasScaleY(double PlotMaxY, double PlotMinY)
        {
            try
            {
                if (PlotMaxY < PlotMinY)
                {
                    double tmp = PlotMaxY;
                    PlotMaxY = PlotMinY;
                    PlotMinY = tmp;
                }
                double Scale = gCanvasScale.Height / (PlotMaxY - PlotMinY);
                gCanvasScale.SetY(0, gCanvasScale.Height, PlotMaxY, PlotMinY, Scale);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //------------------------------------------------------------------------------
        //キャンバス表示エリアを移動(AreaScaleを設定する)
        //------------------------------------------------------------------------------
        public bool SetCanvasScaleArea(int CanvasWidth, int CanvasHeight)
        {
            try
            {
                // Sizes of zero or less become 1, so the scales computed below never become zero.
                if (CanvasWidth <= 0)
                {
                    CanvasWidth = 1;
                }
                if (CanvasHeight <= 0)
                {
                    CanvasHeight = 1;
                }

                // With the aspect setting on, images keep their pixels per unit and only the
                // visible plot range grows or shrinks with the canvas; doubling the width shows
                // twice as many units. Line data, and all data when the aspect setting is off,
                // instead stretch the existing plot range to fill the new size.
                if (AppSetting.Aspect)
                {
                    if (gProperty.DataType == DataType.enDataBitmap ||
                        gProperty.DataType == DataType.enDataVideo)
                    {
                        gCanvasScale.SetX(gCanvasScale.X, CanvasWidth, (double)CanvasWidth / gCanvasScale.Scale_X + gCanvasScale.PlotMinX, gCanvasScale.PlotMinX, gCanvasScale.Scale_X);
                        gCanvasScale.SetY(gCanvasScale.Y, CanvasHeight, (double)CanvasHeight / gCanvasScale.Scale_Y + gCanvasScale.PlotMinY, gCanvasScale.PlotMinY, gCanvasScale.Scale_Y);
                    }
                    else
                    {
                        double Scale_X = (double)CanvasWidth / (gCanvasScale.PlotMaxX - gCanvasScale.PlotMinX);
                        double Scale_Y = (double)CanvasHeight / (gCanvasScale.PlotMaxY - gCanvasScale.PlotMinY);
                        gCanvasScale.SetX(0, CanvasWidth, gCanvasScale.PlotMaxX, gCanvasScale.PlotMinX, Scale_X);
                        gCanvasScale.SetY(0, CanvasHeight, gCanvasScale.PlotMaxY, gCanvasScale.PlotMinY, Scale_Y);
                    }
                }
                else
                {
                    double Scale_X = (double)CanvasWidth / (gCanvasScale.PlotMaxX - gCanvasScale.PlotMinX);
                    double Scale_Y = (double)CanvasHeight / (gCanvasScale.PlotMaxY - gCanvasScale.PlotMinY);
                    gCanvasScale.SetX(0, CanvasWidth, gCanvasScale.PlotMaxX, gCanvasScale.PlotMinX, Scale_X);
                    gCanvasScale.SetY(0, CanvasHeight, gCanvasScale.PlotMaxY, gCanvasScale.PlotMinY, Scale_Y);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //最大、最小プロット座標取得
        //------------------------------------------------------------------------------
        public bool GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                Utility.ClearMaxMin(out PlotMaxX, out PlotMinX, out PlotMaxY, out PlotMinY);
                return false;
            }

            PlotMaxX = gPlotDataX.Max();
            PlotMinX = gPlotDataX.Min();
            PlotMaxY = gPlotDataY.Max();
            PlotMinY = gPlotDataY.Min();

            //レンジが0になるとエラーが発生するのでeps分増やす
            if (gPlotDataX.Length == 1)
            {
                // A single sample gives max equal to min. Adding 2 EPS keeps later range divisions
                // away from zero. Several samples with the same value are not widened here.
                PlotMaxX = PlotMaxX + DoubleUtil.EPS * 2;
            }
            if (gPlotDataY.Length == 1)
            {
                PlotMaxY = PlotMaxY + DoubleUtil.EPS * 2;
            }
            return true;
        }
        //------------------------------------------------------------------------------
        //最大、最小データ座標取得
        //------------------------------------------------------------------------------
        public bool GetDataMaxMin(out double DataMaxX, out double DataMinX, out double DataMaxY, out double DataMinY)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                Utility.ClearMaxMin(out DataMaxX, out DataMinX, out DataMaxY, out DataMinY);
                return false;
            }

            // Extremes are picked in plot units first and then converted one at a time through the
            // live scale.
            DataMaxX = gCanvasScale.GetPlotToDataX(gPlotDataX.Max());
            DataMinX = gCanvasScale.GetPlotToDataX(gPlotDataX.Min());
            DataMaxY = gCanvasScale.GetPlotToDataY(gPlotDataY.Max());
            DataMinY = gCanvasScale.GetPlotToDataY(gPlotDataY.Min());

            return true;
        }
        //------------------------------------------------------------------------------
        //キャンバス領域変更時の再スケール
        //------------------------------------------------------------------------------
        public void CanvasRescale(int CanvasWidth, int CanvasHeight)
        {
            gCanvasScale.CanvasRescale(CanvasWidth, CanvasHeight);
        }
        //------------------------------------------------------------------------------
        //プロットデータ移動計算
        //------------------------------------------------------------------------------
        public void PlotMove(double PlotDeltaX, double PlotDeltaY)
        {
            // The signs are flipped before forwarding, so the scale moves by the opposite of the
            // given delta.
            gCanvasScale.PlotMove(-PlotDeltaX, -PlotDeltaY);
        }
        //------------------------------------------------------------------------------
        //プロットデータ拡大縮小計算
        //------------------------------------------------------------------------------
        public void PlotScale(double PlotPosX, double PlotPosY, double ScaleX, double ScaleY)
        {
            gCanvasScale.PlotScale(PlotPosX, PlotPosY, ScaleX, ScaleY);
        }
        //------------------------------------------------------------------------------
        //軸用のグリップ領域取得
        //------------------------------------------------------------------------------
        public bool GetAxisArea(Graphics GraphicObjX, Graphics GraphicObjY, Graphics GraphicObjLT, List<string> TextLT, List<Point> CanvasPosLT,
                                                        out int AxisX_Height, out int AxisY_Width)
        {
            return Utility_Draw.GetAxisArea(GraphicObjX, GraphicObjY, GraphicObjLT, gGraphAxis, gCanvasScale, TextLT, CanvasPosLT, out AxisX_Height, out AxisY_Width);
        }
        //------------------------------------------------------------------------------
        //グラフ描画
        //------------------------------------------------------------------------------
        public virtual void DrawGraph(Graphics GraphicObj, bool OverWrite, bool LastDraw)
        {
            Brush AreaBrush_Object = null;
            try
            {
                // A minimized, newly added or resizing graph draws nothing at all, not even the
                // background.
                if (GraphicObj == null || gHideStatus.Minimize || gHideStatus.AddNew || gHideStatus.Resize)
                {
                    return;
                }
                // A zero scale would collapse every point, so drawing stops before the surface is
                // even cleared.
                if (DoubleUtil.Eq(gCanvasScale.Scale_X, 0) || DoubleUtil.Eq(gCanvasScale.Scale_Y, 0))
                {
                    return;
                }

                // Any clip left by an earlier caller is removed. VisibleClipBounds, which is used
                // below for line clipping and the height of the shaded area, then covers the whole
                // surface.
                GraphicObj.ResetClip();

                // With OverWrite set, clearing, image drawing and the grid are all skipped, so the
                // lines are layered over whatever is already on the surface.
                if (!OverWrite)
                {
                    GraphicObj.Clear(gProperty.BackColor);

                    //画像データの場合はデータ描画の対象とする
                    if (gProperty.DataType == DataType.enDataWavelet)
                    {
                        gWavelet.Draw(GraphicObj, gCanvasScale);
                    }
                    else if (gProperty.DataType == DataType.enDataBitmap)
                    {
                        gBitmap.Draw(GraphicObj, gCanvasScale);
                    }
                    else if (gProperty.DataType == DataType.enDataVideo)
                    {
                        gVideo.Draw(GraphicObj, gCanvasScale);
                    }
                }

                if (!OverWrite)
                {
                    // If the main grid cannot be computed, the method returns before the data
                    // lines are drawn, so a failed grid computation also leaves the lines undrawn.
                    if (!Utility_Draw.GetMainGrid(GraphicObj, gGraphAxis, AxisIntervalY.enIndividual, gCanvasScale,
                                    out List<double> PlotMainGridX,
                                    out List<double> PlotMainGridY,
                                    out List<int> CanvasMainGridX,
                                    out List<int> CanvasMainGridY))
                    {
                        return;
                    }
                    if (!Utility_Draw.GetSubGrid(gCanvasScale, PlotMainGridX, PlotMainGridY,
                                    out List<int> CanvasSubGridX,
                                    out List<int> CanvasSubGridY))
                    {
                        return;
                    }
                    DrawGrid(GraphicObj, gProperty.MainGridPen, gProperty.SubGridPen, CanvasMainGridX, CanvasMainGridY, CanvasSubGridX, CanvasSubGridY);
                }

                //グラフ描画
                if (gProperty.DataType != DataType.enDataWavelet &&
                    gProperty.DataType != DataType.enDataBitmap &&
                    gProperty.DataType != DataType.enDataVideo)
                {
                    // Image-type data is drawn only in the background step above; DrawData handles
                    // every other type.
                    DrawData(GraphicObj);
                }

                // The shaded area spans the full visible height between the two X bounds converted
                // to pixels. LastDraw marks the final pass, so shading and frame are drawn once on
                // top of everything else.
                if (LastDraw && AreaSelected)
                {
                    AreaBrush_Object = new SolidBrush(gProperty.AreaColor);

                    int PosStartX = gCanvasScale.GetPlotToCanvasX(gProperty.AreaPlotMinX);
                    int PosEndX = gCanvasScale.GetPlotToCanvasX(gProperty.AreaPlotMaxX);
                    GraphicObj.FillRectangle(AreaBrush_Object, PosStartX, 0, PosEndX - PosStartX, GraphicObj.VisibleClipBounds.Height);
                }

                if (LastDraw)
                {
                    //前描画
                    Utility_Draw.DrawFrame(GraphicObj, gProperty.FramePen);
                }
            }
            finally
            {
                // The brush exists only when shading ran. Disposing it in finally also covers the
                // early returns.
                AreaBrush_Object?.Dispose();
            }
        }
        //------------------------------------------------------------------------------
        //軸(X)描画
        //------------------------------------------------------------------------------
        public void DrawAxisX(Graphics GraphicObj)
        {
            // Frame edges follow the graph's frame, except the bottom edge, which is always off
            // for the X axis.
            if (gHideStatus.Minimize || gHideStatus.AddNew)
            {
                return;
            }
            gGraphAxis.InfoX.FramePen.LeftEnabled = gProperty.FramePen.LeftEnabled;
            gGraphAxis.InfoX.FramePen.TopEnabled = gProperty.FramePen.TopEnabled;
            gGraphAxis.InfoX.FramePen.RightEnabled = gProperty.FramePen.RightEnabled;
            gGraphAxis.InfoX.FramePen.BottomEnabled = false;
            Utility_Draw.DrawAxisX(GraphicObj, gGraphAxis, gCanvasScale);
        }
        //------------------------------------------------------------------------------
        //軸(Y)描画
        //------------------------------------------------------------------------------
        public void DrawAxisY(Graphics GraphicObj)
        {
            if (gHideStatus.Minimize || gHideStatus.AddNew)
            {
                return;
            }
            // The minimum label interval must be computed first; if that fails, nothing is drawn
            // and the frame flags are left unchanged.
            if (!Utility_Draw.GetMinIntervalY(GraphicObj, gGraphAxis, AxisIntervalY.enIndividual, gCanvasScale, out int MinInterval,
                                out List<double> PlotMainGridY,
                                out List<int> CanvasMainGridY))
            {
                return;
            }
            gGraphAxis.InfoY.FramePen.LeftEnabled = gProperty.FramePen.LeftEnabled;
            gGraphAxis.InfoY.FramePen.TopEnabled = gProperty.FramePen.TopEnabled;
            // The right edge is always off for the Y axis; the other three edges follow the graph
            // frame.
            gGraphAxis.InfoY.FramePen.RightEnabled = false;
            gGraphAxis.InfoY.FramePen.BottomEnabled = gProperty.FramePen.BottomEnabled;
            Utility_Draw.DrawAxisY(GraphicObj, gGraphAxis, MinInterval, gCanvasScale);
        }
        //------------------------------------------------------------------------------
        //軸(LT)描画
        //------------------------------------------------------------------------------
        public void DrawAxisLT(Graphics GraphicObj, List<string> Text, List<Point> CanvasPos)
        {
            //左上の軸は常に表示
            if (gHideStatus.Minimize || gHideStatus.AddNew)
            {
                return;
            }
            // The top-left axis always has left and top edges and never right or bottom, whatever
            // the graph frame is set to.
            gGraphAxis.InfoLT.FramePen.LeftEnabled = true;
            gGraphAxis.InfoLT.FramePen.TopEnabled = true;
            gGraphAxis.InfoLT.FramePen.RightEnabled = false;
            gGraphAxis.InfoLT.FramePen.BottomEnabled = false;
            Utility_Draw.DrawAxisLT(GraphicObj, gGraphAxis, Text, CanvasPos);
        }
        //------------------------------------------------------------------------------
        //グリッド描画
        //------------------------------------------------------------------------------
        protected void DrawGrid(Graphics GraphicObj, Utility_Pen MainGridPen, Utility_Pen SubGridPen,
                                List<int> CanvasMainGridX,
                                List<int> CanvasMainGridY,
                                List<int> CanvasSubGridX,
                                List<int> CanvasSubGridY)
        {
            Pen GridPen_Client = null;
            Pen GridPen_Object = null;
            try
            {
                // If the graph is deforming or the grid is off, the method returns before any pen
                // is created.
                if (gHideStatus.Deform || !gProperty.GridEnabled)
                {
                    return;
                }

                Point ClipLeftTop = new Point((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
                Point ClipRightBottom = new Point((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);
                // The sub grid uses the sub pen and is drawn first, so the main lines lie on top
                // of it.
                GridPen_Client = SubGridPen.GetPen();
                GridPen_Object = MainGridPen.GetPen();

                //サブグリッド描画
                Point Point0, Point1;
                for (int i = 0; i < CanvasSubGridX.Count; i++)
                {
                    // Vertical lines run from y = 0 to the clip bottom, and DrawLine clips them
                    // against the visible rectangle.
                    Point0 = new Point(CanvasSubGridX[i], 0);
                    Point1 = new Point(CanvasSubGridX[i], ClipRightBottom.Y);
                    DrawLine(GraphicObj, GridPen_Client, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                }
                for (int i = 0; i < CanvasSubGridY.Count; i++)
                {
                    Point0 = new Point(0, CanvasSubGridY[i]);
                    Point1 = new Point(ClipRightBottom.X, CanvasSubGridY[i]);
                    DrawLine(GraphicObj, GridPen_Client, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                }

                //グリッド描画
                for (int i = 0; i < CanvasMainGridX.Count; i++)
                {
                    Point0 = new Point(CanvasMainGridX[i], 0);
                    Point1 = new Point(CanvasMainGridX[i], ClipRightBottom.Y);
                    DrawLine(GraphicObj, GridPen_Object, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                }
                // Horizontal main grid lines are drawn only when the Y scale is logarithmic, while
                // vertical main lines are always drawn.
                if (gCanvasScale.PlotIsLogY)
                {
                    for (int i = 0; i < CanvasMainGridY.Count; i++)
                    {
                        Point0 = new Point(0, CanvasMainGridY[i]);
                        Point1 = new Point(ClipRightBottom.X, CanvasMainGridY[i]);
                        DrawLine(GraphicObj, GridPen_Object, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                    }
                }
            }
            finally
            {
                GridPen_Client?.Dispose();
                GridPen_Object?.Dispose();
            }
        }
        //------------------------------------------------------------------------------
        //グラフ描画
        //------------------------------------------------------------------------------
        private bool DrawData(Graphics GraphicObj)
        {
            Pen GraphPen = null;
            try
            {
                if (GraphicObj == null)
                {
                    return false;
                }

                // The pixel arrays are rebuilt when the data changed, the scale moved since the
                // last draw, or no arrays exist yet. GraphInfo.DecimateDisp chooses the thinning
                // path, which also refreshes the thinned arrays and noise marks, over the full
                // per-sample conversion.
                if (gDataChanged || !gCanvasScale.CheckSame(gCanvasScaleOld) || gDrawDataX == null || gDrawDataY == null)
                {
                    if (GraphInfo.DecimateDisp)
                    {
                        if (!GetCanvasData(gPlotDataX, gPlotDataY, ref gDrawDataX, ref gDrawDataY))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!GetCanvasAllData(gPlotDataX, gPlotDataY, ref gDrawDataX, ref gDrawDataY))
                        {
                            return false;
                        }
                    }
                }
                // If a rebuild fails, the method returns before this point, so the next draw tries
                // again. Otherwise the snapshot and flag are updated, and Same can turn true until
                // something changes.
                gCanvasScaleOld = gCanvasScale.Clone();
                gDataChanged = false;

                // A temporarily selected graph is drawn in its highlight color, with the normal
                // line width and dash style.
                if (gProperty.TempSelected)
                {
                    GraphPen = new Pen(gProperty.TempSelectedCol, gProperty.LinePen.Width)
                    {
                        DashStyle = gProperty.LinePen.Style,
                        Alignment = System.Drawing.Drawing2D.PenAlignment.Center
                    };
                }
                else
                {
                    GraphPen = gProperty.LinePen.GetPen();
                }

                Point ClipLeftTop = new Point((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
                Point ClipRightBottom = new Point((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);

                // The center search starts over on every draw, at the horizontal middle of the
                // clip area.
                gCenter = false;
                gCenterX = (int)(GraphicObj.VisibleClipBounds.X + GraphicObj.VisibleClipBounds.Width / 2.0);
                gCenterY = 0;

                Point Point0, Point1, Point2, Point3;
                // MidIndex is the point count divided by 10. With marker selection on, every tenth
                // marker point is collected; with fewer than 10 points it is 0, and every point is
                // collected.
                int MidIndex = gDrawDataX.Length / 10;
                List<Point> SelMarker = new List<Point>();
                int SelMarkerCount = 0;
                switch (gProperty.GraphType)
                {
                    case GraphType.enGraphNormal:
                    case GraphType.enGraphLogX:
                    case GraphType.enGraphLogY:
                    case GraphType.enGraphLogXY:
                        // A single point is drawn as a one-pixel segment so that it still shows
                        // up.
                        if (gDrawDataX.Length == 1)
                        {
                            Point0 = new Point(gDrawDataX[0], gDrawDataY[0]);
                            Point1 = new Point(gDrawDataX[0] + 1, gDrawDataY[0]);
                            DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                            // A marker is placed only when the clipping helper reports code 0 for
                            // that end of the segment.
                            if (Infocode0 == 0)
                            {
                                DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point0);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gDrawDataX.Length - 1; i++)
                            {
                                Point0 = new Point(gDrawDataX[i], gDrawDataY[i]);
                                Point1 = new Point(gDrawDataX[i + 1], gDrawDataY[i + 1]);
                                DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                                if (Infocode0 == 0)
                                {
                                    DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point0);
                                }
                                // Markers go on the start of each segment, plus the end of the
                                // last segment, so each point gets one marker.
                                if (i == gDrawDataX.Length - 2 && Infocode1 == 0)
                                {
                                    DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point1);
                                }

                                if (gSyncEnabled || gPlayEnabled) //動画描画時に中央マークを移動させる
                                {
                                    // The first segment that spans the center column gives the
                                    // center Y by linear interpolation. Segments with equal X are
                                    // skipped to avoid dividing by zero. Example: (100,50) to
                                    // (200,150) with center 150 gives 100*50/100 + 50 = 100.
                                    if (!gCenter && gDrawDataX[i] <= gCenterX && gCenterX <= gDrawDataX[i + 1] && gDrawDataX[i] != gDrawDataX[i + 1])
                                    {
                                        double x0 = gDrawDataX[i];
                                        double y0 = gDrawDataY[i];
                                        double x1 = gDrawDataX[i + 1];
                                        double y1 = gDrawDataY[i + 1];
                                        gCenter = true;
                                        gCenterY = (int)((y1 - y0) * (gCenterX - x0) / (x1 - x0) + y0);
                                    }
                                }
                            }

                            //ノイズマーク描画
                            DrawNoise(GraphicObj);
                        }
                        break;
                    case GraphType.enGraphNormalChangingPoint:
                        if (gDrawDataX.Length == 1)
                        {
                            Point0 = new Point(gDrawDataX[0], gDrawDataY[0]);
                            Point1 = new Point(gDrawDataX[0] + 1, gDrawDataY[0]);
                            DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                            if (Infocode0 == 0)
                            {
                                DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point0);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gDrawDataX.Length - 1; i++)
                            {
                                Point0 = new Point(gDrawDataX[i], gDrawDataY[i]);
                                // A step graph draws each sample as a horizontal run at its own Y
                                // up to the next X, then a vertical jump to the next Y.
                                Point1 = new Point(gDrawDataX[i + 1], gDrawDataY[i]);
                                DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                                Point2 = new Point(gDrawDataX[i + 1], gDrawDataY[i]);
                                Point3 = new Point(gDrawDataX[i + 1], gDrawDataY[i + 1]);
                                DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point2, ref Point3, out int Infocode2, out int Infocode3);
                                if (Infocode0 == 0)
                                {
                                    DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point0);
                                }
                                if (Infocode1 == 0)
                                {
                                    DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point1);
                                }
                                if (i == gDrawDataX.Length - 2 && Infocode3 == 0)
                                {
                                    DrawMarker(GraphicObj, MidIndex, SelMarker, ref SelMarkerCount, Point3);
                                }

                                if (gSyncEnabled || gPlayEnabled) //動画描画時に中央マークを移動させる
                                {
                                    // For steps the center Y is simply the held value, so no
                                    // division happens and segments with equal X are not excluded.
                                    if (!gCenter && gDrawDataX[i] <= gCenterX && gCenterX <= gDrawDataX[i + 1])
                                    {
                                        gCenter = true;
                                        gCenterY = gDrawDataY[i];
                                    }
                                }
                            }

                            //ノイズマーク描画
                            DrawNoise(GraphicObj);
                        }
                        break;
                    default:
                        return false;
                }

                //マーカー描画(後で描く)
                Color SelColor = Color.FromArgb(gProperty.LinePen.Color.ToArgb() ^ 0xffffff);
                // Collected markers are drawn last, with an outline whose RGB bits are the line
                // color's bits inverted and whose alpha is kept; for example, opaque red FFFF0000
                // becomes FF00FFFF.
                if (SelMarker.Count != 0)
                {
                    //アンチエイリアスの影響でマーカーの中央とライン描画の中央がずれるのでOffにして描画する
                    System.Drawing.Drawing2D.SmoothingMode PreSmoothingMode = GraphicObj.SmoothingMode;
                    GraphicObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                    foreach (var Data in SelMarker)
                    {
                        DrawMarker(GraphicObj, gProperty.LinePen.Color, SelColor, Data);
                    }

                    // The previous smoothing mode is restored, so later drawing on the same
                    // surface is not affected.
                    GraphicObj.SmoothingMode = PreSmoothingMode;
                }

                return true;
            }
            finally
            {
                // The pen is disposed on every exit, including the early returns.
                GraphPen?.Dispose();
            }
        }
        //------------------------------------------------------------------------------
        //グラフサムネイル描画
        //------------------------------------------------------------------------------
        public bool DrawThumbnail(Graphics GraphicObj, double ScaleX, double ScaleY, Rectangle Rect)
        {
            // Scales the cached pixel arrays from the last DrawData by the given factors and clips
            // them to Rect; for example, ScaleX 0.25 maps pixel 400 to 100. Markers, noise marks
            // and the center mark are not drawn. Because gDrawDataX is read directly, a call
            // before any DrawData throws.
            Point Point0, Point1, Point2, Point3;
            Pen GraphPen = gProperty.LinePen.GetPen();
            Point ClipLeftTop = new Point(Rect.Left, Rect.Top);
            Point ClipRightBottom = new Point(Rect.Right, Rect.Bottom);
            GraphType Type = gProperty.GraphType;

            switch (Type)
            {
                case GraphType.enGraphNormal:
                case GraphType.enGraphLogX:
                case GraphType.enGraphLogY:
                case GraphType.enGraphLogXY:
                    if (gDrawDataX.Length == 1)
                    {
                        Point0 = new Point((int)(gDrawDataX[0] * ScaleX), (int)(gDrawDataY[0] * ScaleY));
                        Point1 = new Point((int)(gDrawDataX[0] * ScaleX + 1), (int)(gDrawDataY[0] * ScaleY));
                        DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                    }
                    else
                    {
                        for (int i = 0; i < gDrawDataX.Length - 1; i++)
                        {
                            Point0 = new Point((int)(gDrawDataX[i] * ScaleX), (int)(gDrawDataY[i] * ScaleY));
                            Point1 = new Point((int)(gDrawDataX[i + 1] * ScaleX), (int)(gDrawDataY[i + 1] * ScaleY));
                            DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                        }
                    }
                    break;
                case GraphType.enGraphNormalChangingPoint:
                    if (gDrawDataX.Length == 1)
                    {
                        Point0 = new Point((int)(gDrawDataX[0] * ScaleX), (int)(gDrawDataY[0] * ScaleY));
                        Point1 = new Point((int)(gDrawDataX[0] * ScaleX + 1), (int)(gDrawDataY[0] * ScaleY));
                        DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                    }
                    else
                    {
                        for (int i = 0; i < gDrawDataX.Length - 1; i++)
                        {
                            Point0 = new Point((int)(gDrawDataX[i] * ScaleX), (int)(gDrawDataY[i] * ScaleY));
                            Point1 = new Point((int)(gDrawDataX[i + 1] * ScaleX), (int)(gDrawDataY[i] * ScaleY));
                            DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out int Infocode0, out int Infocode1);
                            Point2 = new Point((int)(gDrawDataX[i + 1] * ScaleX), (int)(gDrawDataY[i] * ScaleY));
                            Point3 = new Point((int)(gDrawDataX[i + 1] * ScaleX), (int)(gDrawDataY[i + 1] * ScaleY));
                            DrawLine(GraphicObj, GraphPen, ClipLeftTop, ClipRightBottom, ref Point2, ref Point3, out int Infocode2, out int Infocode3);
                        }
                    }
                    break;
                default:
                    return false;
            }
            GraphPen.Dispose();
            return true;
        }
        //------------------------------------------------------------------------------
        //線描画(2次元空間の処理のためDoubleで計算)
        //------------------------------------------------------------------------------
        private int DrawLine(Graphics GraphicObj, Pen Pen, Point ClipLeftTop, Point ClipRightBottom, ref Point Point0, ref Point Point1, out int EdgeCode0, out int EdgeCode1)
        {
            // Double copies are taken before the integer attempt, since that attempt may change
            // Point0 and Point1 through ref before it fails.
            DblPoint P0 = new DblPoint(Point0);
            DblPoint P1 = new DblPoint(Point1);

            try
            {
                //Intで切り取り計算及び線分ハミ出しの処理
                return Utility.ClippingDrawLine(GraphicObj, Pen, ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out EdgeCode0, out EdgeCode1);
            }
            catch
            {
                //Intの切り取り計算でエラーが発生した為、Doubleで切り取り計算及び線分ハミ出しの処理
                int ret = Utility.ClippingDrawLine(GraphicObj, Pen, ClipLeftTop, ClipRightBottom, ref P0, ref P1, out EdgeCode0, out EdgeCode1);

                // The clipped double end points are cast back to ints, truncating toward zero, so
                // callers get Points just as on the integer path.
                Point0 = new Point((int)P0.X, (int)P0.Y);
                Point1 = new Point((int)P1.X, (int)P1.Y);
                return ret;
            }
        }
        //------------------------------------------------------------------------------
        //マーカー描画
        //------------------------------------------------------------------------------
        private void DrawMarker(Graphics GraphicObj, int SelMarkerInterval, List<Point> SelMarker, ref int SelMarkerCount, Point Data)
        {
            // Sampling for selected markers counts every call, even when ordinary markers are
            // hidden or disabled, so the same points are collected whether or not normal markers
            // show.
            bool DigitalOut = false;
            if (gSelectMarker)
            {
                SelMarkerCount++;
                if (SelMarkerCount >= SelMarkerInterval)
                {
                    SelMarkerCount = 0;
                    DigitalOut = true;
                }
            }

            //イベントデータを出力
            if (DigitalOut && SelMarker != null)
            {
                // A collected point is not drawn now; DrawData draws it afterwards in the
                // highlight style.
                SelMarker.Add(Data);
                return;
            }

            if (gHideStatus.Deform || !gProperty.MarkerEnabled)
            {
                return;
            }

            if (gProperty.TempSelected)
            {
                DrawMarker(GraphicObj, gProperty.TempSelectedCol, Color.Transparent, Data);
            }
            else
            {
                DrawMarker(GraphicObj, gProperty.LinePen.Color, Color.Transparent, Data);
            }
        }
        //------------------------------------------------------------------------------
        //マーカー描画
        //------------------------------------------------------------------------------
        private void DrawMarker(Graphics GraphicObj, Color MarkerColor, Color OutlineColor, Point Data)
        {
            // The marker size is 4 times the DPI scale, truncated, and the box is centered on the
            // point. For example, size 6 at (100,40) starts at (97,37).
            int ImageSize = (int)(4 * AppSetting.DpiScale());
            int CanvasLeft = Data.X - ImageSize / 2;
            int CanvasTop = Data.Y - ImageSize / 2;
            ShapeElement_Utility.DrawMarker(GraphicObj, gProperty.MarkerStyle, MarkerColor, OutlineColor, CanvasLeft, CanvasTop, ImageSize, ImageSize);
        }
        //------------------------------------------------------------------------------
        //ノイズマーク描画
        //------------------------------------------------------------------------------
        private void DrawNoise(Graphics GraphicObj)
        {
            if (GraphicObj == null)
            {
                return;
            }
            // Nothing is drawn unless both noise arrays exist, are non-empty and have the same
            // length.
            if (gNoiseX == null || gNoiseY == null ||
                gNoiseX.Length == 0 || gNoiseY.Length == 0 ||
                gNoiseX.Length != gNoiseY.Length)
            {
                return;
            }

            using (Pen ImagePen = new Pen(gProperty.BackColor, 1))
            {
                int ImageSize = (int)(8 * AppSetting.DpiScale());
                for (int i = 0; i < gNoiseX.Length; i++)
                {
                    // Only marks inside the visible area are drawn.
                    if (GraphicObj.VisibleClipBounds.Contains(gNoiseX[i], gNoiseY[i]))
                    {
                        // The triangle points down, with its tip on the noise position, ImageSize
                        // wide and ImageSize tall. For example, size 8 at (50,60) uses (46,52),
                        // (54,52) and (50,60).
                        Point[] ImagePoint = new Point[] { new Point(gNoiseX[i] - ImageSize / 2, gNoiseY[i] - ImageSize),
                                               new Point(gNoiseX[i] + ImageSize / 2, gNoiseY[i] - ImageSize),
                                               new Point(gNoiseX[i], gNoiseY[i]) };
                        GraphicObj.FillPolygon(new SolidBrush(Color.Red), ImagePoint);
                        GraphicObj.DrawPolygon(ImagePen, ImagePoint);
                    }
                }
            }
        }
        //------------------------------------------------------------------------------
        //中央スケールマーク描画
        //------------------------------------------------------------------------------
        public void DrawCenterMarker(Graphics GraphicObj)
        {
            if (GraphicObj == null)
            {
                return;
            }
            // gCenter is set only by DrawData, so a graph that has not been drawn since its last
            // draw-state reset shows no center mark.
            if (!gCenter)
            {
                return;
            }

            Color BackColor = gProperty.BackColor;
            Color MarkerColor;
            // The play color wins over the sync color. With both off, nothing is drawn even when a
            // center point was found.
            if (gPlayEnabled)
            {
                MarkerColor = CommonColor.Graph_PlayCenterColor;
            }
            else if (gSyncEnabled)
            {
                MarkerColor = CommonColor.Graph_SyncCenterColor;
            }
            else
            {
                return;
            }

            using (Pen ImagePen = new Pen(BackColor, 1))
            {
                int ImageSize = (int)(8 * AppSetting.DpiScale());
                // Same downward triangle as the noise marks, with its tip on the center point
                // found by DrawData.
                Point[] ImagePoint = new Point[] { new Point(gCenterX - ImageSize / 2, gCenterY - ImageSize),
                                           new Point(gCenterX + ImageSize / 2, gCenterY - ImageSize),
                                           new Point(gCenterX, gCenterY) };
                GraphicObj.FillPolygon(new SolidBrush(MarkerColor), ImagePoint);
                GraphicObj.DrawPolygon(ImagePen, ImagePoint);
            }
        }
        //------------------------------------------------------------------------------
        //間引きが必要な場合は表示幅に1ピクセル以下は間引く
        //------------------------------------------------------------------------------
        private bool GetCanvasData(double[] SrcDataX, double[] SrcDataY, ref int[] DataX, ref int[] DataY)
        {
            if (SrcDataX == null || SrcDataX.Length == 0 ||
                SrcDataY == null || SrcDataY.Length == 0 ||
                SrcDataX.Length != SrcDataY.Length)
            {
                DataX = null;
                DataY = null;
                return false;
            }

            // The visible range runs from the first to the last pixel column. Meshwidth is the
            // plot width of one pixel and is passed to the thinning helper together with the noise
            // width.
            double StartData = gCanvasScale.GetCanvasToPlotX(gCanvasScale.X);
            double EndData = gCanvasScale.GetCanvasToPlotX(gCanvasScale.X + gCanvasScale.Width - 1);
            double Meshwidth = gCanvasScale.GetCanvasToPlotX(gCanvasScale.X + 1) - StartData;
            // The index range is widened by one sample on the left, so the segment entering the
            // view from off-screen is included.
            if (!GetRangeIndex(StartData, EndData, SrcDataX, out int StartIndex, out int EndIndex))
            {
                DataX = null;
                DataY = null;
                return false;
            }

            // Also writes the thinned plot arrays and noise positions that GetNearestPlotX/Y and
            // DrawNoise read later.
            return Utility_GraphConvert.Convert_Decimate(gProperty.DataType, true, gCanvasScale, StartIndex, EndIndex, Meshwidth, gNoiseWidth,
                        SrcDataX, SrcDataY, ref DataX, ref DataY, out gTempPlotDataX, out gTempPlotDataY, out gNoiseX, out gNoiseY, null);
        }
        //------------------------------------------------------------------------------
        //表示幅に1ピクセル以下が数個存在する場合は全て描画するために間引かない
        //------------------------------------------------------------------------------
        private bool GetCanvasAllData(double[] SrcDataX, double[] SrcDataY, ref int[] DataX, ref int[] DataY)
        {
            if (SrcDataX == null || SrcDataX.Length == 0 ||
                SrcDataY == null || SrcDataY.Length == 0 ||
                SrcDataX.Length != SrcDataY.Length)
            {
                DataX = null;
                DataY = null;
                return false;
            }

            //ノイズデータのクリア
            gNoiseX = null;
            gNoiseY = null;

            bool NoiseEnabled = false;
            int NoiseTop = 0;
            int NoiseBottom = 1;
            List<int> NoiseX = new List<int>();
            List<int> NoiseY = new List<int>();
            // Noise is checked only for binary pulse data with a positive width. The canvas Y
            // positions of plot values 0 and 1 are passed to the helper as the pulse bounds.
            if (gProperty.DataType == DataType.enDataBinaryPulse && gNoiseWidth > 0)
            {
                NoiseEnabled = true;
                NoiseTop = gCanvasScale.GetPlotToCanvasY(0);
                NoiseBottom = gCanvasScale.GetPlotToCanvasY(1);
            }

            DataX = new int[SrcDataX.Length];
            DataY = new int[SrcDataY.Length];
            for (int i = 0; i < SrcDataX.Length; i++)
            {
                //ノイズ描画の場合はノイズピクセルを格納する
                bool NoiseEnabled_Crt = false;
                if (NoiseEnabled)
                {
                    // The last sample has no successor, so it is never flagged.
                    if (i + 1 < SrcDataX.Length)
                    {
                        if (SrcDataX[i + 1] - SrcDataX[i] <= gNoiseWidth)
                        {
                            NoiseEnabled_Crt = true;
                        }
                    }

                    if (NoiseEnabled_Crt)
                    {
                        Utility_GraphConvert.CheckNoiseData(gCanvasScale, SrcDataX, SrcDataY, i,
                                                            NoiseTop, NoiseBottom, NoiseX, NoiseY);
                    }
                }

                // Every sample is converted, visible or not; DrawLine clips them later.
                DataX[i] = gCanvasScale.GetPlotToCanvasX(SrcDataX[i]);
                DataY[i] = gCanvasScale.GetPlotToCanvasY(SrcDataY[i]);
            }

            if (NoiseEnabled && NoiseX.Count != 0 && NoiseY.Count != 0)
            {
                gNoiseX = NoiseX.ToArray();
                gNoiseY = NoiseY.ToArray();
            }

            // The thinned arrays are cleared, so GetNearestPlotX/Y find nothing while the full
            // path is in use.
            gTempPlotDataX = null;
            gTempPlotDataY = null;
            return true;
        }
        //------------------------------------------------------------------------------
        //間引きが必要な場合は表示幅に1ピクセル以下は間引く：プロットデータ取得
        //------------------------------------------------------------------------------
        private bool GetDecimatePlotData(AreaScale CanvasScale, MassBuffer PlotX, MassBuffer PlotY)
        {
            // Splits the X axis into buckets one pixel wide. Each bucket adds at most four points:
            // its first sample, its minimum and maximum in the order they occurred, and its last
            // sample, so peaks survive thinning. Returns false when the data is missing or nothing
            // was stored.
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                PlotX == null || PlotY == null ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                return false;
            }

            //メッシュ幅
            double PlotStartX = CanvasScale.GetCanvasToPlotX(CanvasScale.X);
            // One canvas pixel in plot units sets the bucket width; for example, 1000 pixels over
            // 0 to 10 gives buckets 0.01 wide.
            double PlotMeshWidth = CanvasScale.GetCanvasToPlotX(CanvasScale.X + 1) - PlotStartX;

            // Max starts at MinValue and min at MaxValue, so the first sample in a bucket sets
            // both.
            DblPoint PlotMaxData = new DblPoint(0, double.MinValue);
            DblPoint PlotMinData = new DblPoint(0, double.MaxValue);
            int MaxIndex = -1;
            int MinIndex = -1;
            bool Exist_Max = false;
            bool Exist_Min = false;
            // While Sansaku is true, the next sample inside the bucket is stored as its first
            // point and its index becomes Start.
            bool Sansaku = true;
            int Start = 0;
            double EndX = gPlotDataX[0] + PlotMeshWidth;

            // The loop also visits the last sample, so the final bucket is stored. That sample is
            // added after the loop if it is not already in the output.
            for (int i = 0; i < gPlotDataX.Length; i++)
            {
                // Samples below EndX belong to the current bucket. The loop continues while they
                // do, except at the final sample, which falls through so the bucket is still
                // stored.
                if (gPlotDataX[i] < EndX)
                {
                    if (Sansaku)
                    {
                        //先頭データ登録
                        PlotX.Add(gPlotDataX[i]);
                        PlotY.Add(gPlotDataY[i]);

                        Sansaku = false;
                        Start = i;
                    }

                    //探索
                    if (PlotMaxData.Y < gPlotDataY[i])
                    {
                        PlotMaxData.X = gPlotDataX[i];
                        PlotMaxData.Y = gPlotDataY[i];

                        Exist_Max = true;
                        MaxIndex = i;
                    }
                    if (PlotMinData.Y > gPlotDataY[i])
                    {
                        PlotMinData.X = gPlotDataX[i];
                        PlotMinData.Y = gPlotDataY[i];

                        Exist_Min = true;
                        MinIndex = i;
                    }

                    if (i != gPlotDataX.Length - 1)
                    {
                        continue;
                    }
                }
                else if (Sansaku)
                {
                    // If the bucket has no samples yet, its end jumps to this sample plus one
                    // width and the same index is checked again, so long gaps are skipped in one
                    // step.
                    EndX = gPlotDataX[i] + PlotMeshWidth;

                    //Xデータがレンジの右端より大きかった為調査用ループに1つ戻る
                    i--;

                    continue;
                }

                //登録
                if (Exist_Max && Exist_Min)
                {
                    // Extremes are stored in the order they occurred, which keeps the signal's
                    // shape. Example: bucket values 3, 9, 1 at indices 0, 1, 2 give MaxIndex 1 and
                    // MinIndex 2, so 9 is stored before 1.
                    if (MaxIndex >= MinIndex) //探索中にMaxIndex == MinIndexになる事は無い
                    {
                        PlotX.Add(PlotMinData.X);
                        PlotY.Add(PlotMinData.Y);
                        PlotX.Add(PlotMaxData.X);
                        PlotY.Add(PlotMaxData.Y);
                    }
                    else
                    {
                        PlotX.Add(PlotMaxData.X);
                        PlotY.Add(PlotMaxData.Y);
                        PlotX.Add(PlotMinData.X);
                        PlotY.Add(PlotMinData.Y);
                    }
                }
                else if (Exist_Max)
                {
                    PlotX.Add(PlotMaxData.X);
                    PlotY.Add(PlotMaxData.Y);
                }
                else if (Exist_Min)
                {
                    PlotX.Add(PlotMinData.X);
                    PlotY.Add(PlotMinData.Y);
                }

                // At a bucket boundary the previous sample, the bucket's last, is also stored. The
                // state is then reset, and the same index is checked again against an end one
                // width further on.
                if (i != gPlotDataX.Length - 1)
                {
                    //最終データ登録
                    if (i - 1 >= 0)
                    {
                        PlotX.Add(gPlotDataX[i - 1]);
                        PlotY.Add(gPlotDataY[i - 1]);
                    }

                    //次の登録用
                    Sansaku = true;
                    PlotMaxData = new DblPoint(0, double.MinValue);
                    PlotMinData = new DblPoint(0, double.MaxValue);
                    Exist_Max = false;
                    Exist_Min = false;

                    if (i == Start) //ここに来る事は無いが無限ループ防止
                    {
                        return false;
                    }
                    else
                    {
                        i--;
                        EndX = EndX + PlotMeshWidth;
                    }
                }
            }

            if (PlotX.Length == 0)
            {
                return false;
            }

            //最終データのみ登録されていない時は登録
            double LastDataX = gPlotDataX.Last();
            double LastDataY = gPlotDataY.Last();
            // The final sample is appended unless it already ends the output, using exact equality
            // on both coordinates.
            if (LastDataX != PlotX.Last() || LastDataY != PlotY.Last())
            {
                PlotX.Add(LastDataX);
                PlotY.Add(LastDataY);
            }
            return true;
        }
        //------------------------------------------------------------------------------
        //最寄りデータ(X,Y)の取得
        //------------------------------------------------------------------------------        
        public bool GetNearestPoint(ref int MousePosX, ref int MousePosY, out double NearestX_D, out double NearestY_D, out double Delta_P)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                NearestX_D = 0;
                NearestY_D = 0;
                Delta_P = 0;
                return false;
            }

            // Image-like and camera data have no line to snap to.
            if (gProperty.DataType == DataType.enDataWavelet ||
                gProperty.DataType == DataType.enDataBitmap ||
                gProperty.DataType == DataType.enDataCamera ||
                gProperty.DataType == DataType.enDataVideo)
            {
                NearestX_D = 0;
                NearestY_D = 0;
                Delta_P = 0;
                return false;
            }

            double MousePlotX = gCanvasScale.GetCanvasToPlotX(MousePosX);
            double MousePlotY = gCanvasScale.GetCanvasToPlotY(MousePosY);
            // The detection radius of MouseDetect pixels is converted to plot units separately for
            // each axis.
            double PlotDetectX = Graph_Default.MouseDetect / gCanvasScale.Scale_X;
            double PlotDetectY = Graph_Default.MouseDetect / gCanvasScale.Scale_Y;

            List<double> NearestPlotX, NearestPlotY;
            // Thinned mode searches interpolated points in an X window around the mouse. Full mode
            // takes raw samples inside the detection box.
            if (GraphInfo.DecimateDisp)
            {
                if (!GetNearestPlotData(MousePlotX, MousePlotY, PlotDetectX, PlotDetectY, out NearestPlotX, out NearestPlotY))
                {
                    NearestX_D = 0;
                    NearestY_D = 0;
                    Delta_P = 0;
                    return false;
                }
            }
            else
            {
                if (!GetNearestAllPlotData(MousePlotX, MousePlotY, PlotDetectX, PlotDetectY, out NearestPlotX, out NearestPlotY))
                {
                    NearestX_D = 0;
                    NearestY_D = 0;
                    Delta_P = 0;
                    return false;
                }
            }

            //キャンバス距離が最短のデータのインデックスを返す
            List<double> Delta = new List<double>();
            for (int i = 0; i < NearestPlotX.Count; i++)
            {
                // Distance is measured in squared canvas pixels, so both axes weigh equally; for
                // example, 3 px and 4 px off gives 25.
                double x = gCanvasScale.GetPlotToCanvasX(NearestPlotX[i]) - gCanvasScale.GetPlotToCanvasX(MousePlotX);
                double y = gCanvasScale.GetPlotToCanvasY(NearestPlotY[i]) - gCanvasScale.GetPlotToCanvasY(MousePlotY);
                Delta.Add(x * x + y * y);
            }
            // Min would throw on an empty list, but both helpers return false rather than an empty
            // list, so at least one candidate exists here.
            int Index = Delta.IndexOf(Delta.Min());
            if (Index < 0)
            {
                NearestX_D = 0;
                NearestY_D = 0;
                Delta_P = 0;
                return false;
            }

            // Delta_P is the squared pixel distance, not the distance itself.
            Delta_P = Delta[Index];

            NearestX_D = gCanvasScale.GetPlotToDataX(NearestPlotX[Index]);
            NearestY_D = gCanvasScale.GetPlotToDataY(NearestPlotY[Index]);

            //最寄りのマウス座標に変更する
            int NearestCanvasX = gCanvasScale.GetDataToCanvasX(NearestX_D);
            int NearestCanvasY = gCanvasScale.GetDataToCanvasY(NearestY_D);
            // The snap is accepted only when the point lies within MouseDetect pixels on each
            // axis. The mouse position is then moved onto it through the ref parameters; otherwise
            // every output is reset to 0.
            if (Math.Abs(NearestCanvasX - MousePosX) < Graph_Default.MouseDetect &&
                Math.Abs(NearestCanvasY - MousePosY) < Graph_Default.MouseDetect)
            {
                MousePosX = NearestCanvasX;
                MousePosY = NearestCanvasY;
                return true;
            }
            else
            {
                NearestX_D = 0;
                NearestY_D = 0;
                Delta_P = 0;
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //最寄りの生成データ(X,Y)の取得
        //------------------------------------------------------------------------------        
        private bool GetNearestPlotData(double PlotX, double PlotY, double DeltaX, double DeltaY,
                                                                out List<double> NearestPlotX, out List<double> NearestPlotY)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                NearestPlotX = null;
                NearestPlotY = null;
                return false;
            }

            //検出の為に生成したデータ配列のインデックスを取得
            if (!GetRangeIndex(PlotX, DeltaX, out int StartIndex, out int EndIndex))
            {
                NearestPlotX = null;
                NearestPlotY = null;
                return false;
            }

            //線補間を行った場合のデータを取得
            //線間データ補間時の最寄りの座標を求める
            if (!GetInterpolationPlotData(StartIndex, EndIndex, gPlotDataX, gPlotDataY, out double[] Plot_Interpolation_X, out double[] Plot_Interpolation_Y))
            {
                NearestPlotX = null;
                NearestPlotY = null;
                return false;
            }

            //線間補間(2次元空間のためプロット座標系で処理)
            NearestPlotX = new List<double>();
            NearestPlotY = new List<double>();
            // The candidates are the samples in the X window (plus one extra on the left), and for
            // step graphs also the corner points. They are filtered by Y distance only, since the
            // window already bounds X.
            for (int i = 0; i < Plot_Interpolation_X.Length; i++)
            {
                if (Math.Abs(Plot_Interpolation_Y[i] - PlotY) < DeltaY)
                {
                    NearestPlotX.Add(Plot_Interpolation_X[i]);
                    NearestPlotY.Add(Plot_Interpolation_Y[i]);
                }
            }

            if (NearestPlotX.Count == 0)
            {
                NearestPlotX = null;
                NearestPlotY = null;
                return false;
            }
            return true;
        }
        //------------------------------------------------------------------------------
        //最寄りの生一次データ(X,Y)の取得
        //------------------------------------------------------------------------------
        private bool GetNearestAllPlotData(double PlotX, double PlotY, double DeltaX, double DeltaY,
                                                                out List<double> NearestX, out List<double> NearestY)
        {
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                NearestX = null;
                NearestY = null;
                return false;
            }

            NearestX = new List<double>();
            NearestY = new List<double>();

            // A box of plus or minus the detection size on each axis, edges included. For example,
            // mouse (5,2) with deltas 0.1 and 0.5 keeps samples with X from 4.9 to 5.1 and Y from
            // 1.5 to 2.5.
            double PlotMaxX = PlotX + DeltaX;
            double PlotMinX = PlotX - DeltaX;
            double PlotMaxY = PlotY + DeltaY;
            double PlotMinY = PlotY - DeltaY;
            for (int i = 0; i < gPlotDataX.Length; i++)
            {
                double DataX = gPlotDataX[i];
                double DataY = gPlotDataY[i];
                if (PlotMinX <= DataX && DataX <= PlotMaxX &&
                    PlotMinY <= DataY && DataY <= PlotMaxY)
                {
                    NearestX.Add(DataX);
                    NearestY.Add(DataY);
                }
            }

            if (NearestX.Count == 0)
            {
                NearestX = null;
                NearestY = null;
                return false;
            }
            return true;
        }
        //------------------------------------------------------------------------------
        //素データ間の補間操作(線データのそのものを処理)
        //グラフ面積の計算や微分処理等の処理時に必要
        //------------------------------------------------------------------------------
        private bool GetInterpolationPlotData(int StartIndex, int EndIndex, double[] SrcPlotX, double[] SrcPlotY,
                                                                out double[] DstPlotX, out double[] DstPlotY)
        {
            if (SrcPlotX == null || SrcPlotX.Length == 0 ||
                SrcPlotY == null || SrcPlotY.Length == 0 ||
                SrcPlotX.Length != SrcPlotY.Length)
            {
                DstPlotX = null;
                DstPlotY = null;
                return false;
            }

            // The indices must form a valid inclusive range within the arrays.
            if (StartIndex > EndIndex || StartIndex < 0 || StartIndex >= SrcPlotX.Length || EndIndex >= SrcPlotX.Length)
            {
                DstPlotX = null;
                DstPlotY = null;
                return false;
            }

            int j = 0;
            // Len is the number of segments. A step graph stores each sample plus the corner at
            // the next X with the same Y, giving 2*Len+1 points. Other types copy Len+1 samples.
            // Example: indices 3 to 5 give Len 2, and the step output X is x3, x4, x4, x5, x5 with
            // Y y3, y3, y4, y4, y5.
            int Len = (EndIndex - StartIndex + 1) - 1;
            if (gProperty.GraphType == GraphType.enGraphNormalChangingPoint)
            {
                DstPlotX = new double[Len * 2 + 1];
                DstPlotY = new double[Len * 2 + 1];

                for (int i = StartIndex; i <= EndIndex - 1; i++)
                {
                    DstPlotX[j] = SrcPlotX[i]; //データ
                    DstPlotY[j++] = SrcPlotY[i];
                    DstPlotX[j] = SrcPlotX[i + 1]; //線補間
                    DstPlotY[j++] = SrcPlotY[i];
                }
            }
            else
            {
                DstPlotX = new double[Len + 1];
                DstPlotY = new double[Len + 1];

                for (int i = StartIndex; i <= EndIndex - 1; i++)
                {
                    DstPlotX[j] = SrcPlotX[i]; //データ
                    DstPlotY[j++] = SrcPlotY[i];
                }
            }

            //end
            DstPlotX[j] = SrcPlotX[EndIndex];
            DstPlotY[j] = SrcPlotY[EndIndex];

            return true;
        }
        //------------------------------------------------------------------------------
        //グラフ領域のDataを取得する(GraphAreaBase用)
        //------------------------------------------------------------------------------        
        public bool GetInterpolationData(GraphType SrcType, bool Decimate, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Builds the source points in temporary buffers, either thinned by pixel with the
            // current scale or as the full arrays, then converts them to data units into the
            // caller's buffers. Each failing step is reported through ThrowException with its own
            // code, and the temporary buffers are disposed in finally.
            MassBuffer TmpDataX = null;
            MassBuffer TmpDataY = null;
            try
            {
                TmpDataX = new MassBuffer();
                TmpDataY = new MassBuffer();

                if (Decimate)
                {
                    UtilityError.ThrowException(GetDecimatePlotData(gCanvasScale, TmpDataX, TmpDataY), GraphError.GetDecimatePlotData, ExceptSubCode.enSub00);
                    return GetInterpolationData(SrcType, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                }
                else
                {
                    if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                        gPlotDataY == null || gPlotDataY.Length == 0 ||
                        gPlotDataX.Length != gPlotDataY.Length)
                    {
                        UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub01);
                        return false;
                    }
                    // AddRange results go to ThrowException with separate sub-codes for X and Y,
                    // so a failure names which axis could not be buffered.
                    UtilityError.ThrowException(TmpDataX.AddRange(gPlotDataX), GraphError.AddRange, ExceptSubCode.enSub02);
                    UtilityError.ThrowException(TmpDataY.AddRange(gPlotDataY), GraphError.AddRange, ExceptSubCode.enSub03);
                    return GetInterpolationData(SrcType, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                }
            }
            catch (Exception e)
            {
                // UtilityException from the steps above passes through unchanged; any other
                // exception is handed to ThrowException with the GetInterpolationData code.
                if (e is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetInterpolationData, ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                TmpDataX?.Dispose();
                TmpDataY?.Dispose();
            }
        }
        //------------------------------------------------------------------------------
        //間引き後の最寄りの座標値の取得
        //------------------------------------------------------------------------------        
        private bool GetInterpolationData(GraphType SrcType, MassBuffer SrcDataX, MassBuffer SrcDataY,
                                                                    MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            try
            {
                if (SrcDataX == null || SrcDataY == null || DstDataX == null || DstDataY == null || SrcDataX.Length != SrcDataY.Length)
                {
                    return false;
                }
                // For step graphs each source point becomes two output points: the point itself
                // and the corner at the next X with the same Y. Both are converted by
                // PlotDataToData using SrcType.
                if (SrcType == GraphType.enGraphNormalChangingPoint)
                {
                    for (int i = 0; i < SrcDataX.Length - 1; i++)
                    {
                        double XData = SrcDataX[i];
                        double YData = SrcDataY[i];
                        double XData2 = SrcDataX[i + 1];
                        double YData2 = SrcDataY[i];

                        if (!UtilityGraph.PlotDataToData(SrcType, ref XData, ref YData))
                        {
                            return false;
                        }
                        if (!UtilityGraph.PlotDataToData(SrcType, ref XData2, ref YData2))
                        {
                            return false;
                        }

                        DstDataX.Add(XData);
                        DstDataY.Add(YData);

                        DstDataX.Add(XData2);
                        DstDataY.Add(YData2);

                        // Progress reports the current index against the total length for each
                        // point. The end message is always sent from finally, even after an early
                        // false or an exception.
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }

                    double LastDataX = SrcDataX.Last();
                    double LastDataY = SrcDataY.Last();
                    if (!UtilityGraph.PlotDataToData(SrcType, ref LastDataX, ref LastDataY))
                    {
                        return false;
                    }
                    // The last source point is added only if it differs from the last output. For
                    // a step graph that last output is normally the final corner, which holds the
                    // previous Y.
                    if (DstDataX.Last() != LastDataX || DstDataY.Last() != LastDataY)
                    {
                        DstDataX.Add(LastDataX);
                        DstDataY.Add(LastDataY);
                    }
                }
                else
                {
                    for (int i = 0; i < SrcDataX.Length; i++)
                    {
                        double XData = SrcDataX[i];
                        double YData = SrcDataY[i];

                        if (!UtilityGraph.PlotDataToData(SrcType, ref XData, ref YData))
                        {
                            return false;
                        }

                        DstDataX.Add(XData);
                        DstDataY.Add(YData);

                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                }
                return true;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }
        //------------------------------------------------------------------------------
        //最寄りのプロット座標値の取得
        //------------------------------------------------------------------------------        
        public bool GetNearestPlotX(double MousePlotX, out double NearestPlotX, out double NearestPlotY, out double DeltaPlotX)
        {
            // Searches only the thinned points from the last thinned draw. The nearest point is
            // chosen by X distance alone, and the first index wins on ties.
            if (gTempPlotDataX == null || gTempPlotDataX.Length == 0 ||
                gTempPlotDataY == null || gTempPlotDataY.Length == 0 ||
                gTempPlotDataX.Length != gTempPlotDataY.Length)
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotX = 0;
                return false;
            }

            double[] DetectX = new double[gTempPlotDataX.Length];
            for (int i = 0; i < gTempPlotDataX.Length; i++)
            {
                DetectX[i] = Math.Abs(gTempPlotDataX[i] - MousePlotX);
            }

            int Index = Array.IndexOf(DetectX, DetectX.Min());
            if (Index < 0)
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotX = 0;
                return false;
            }
            DeltaPlotX = DetectX[Index];

            double PlotDetectX = Graph_Default.MouseDetect / gCanvasScale.Scale_X;
            // Accepted only within MouseDetect pixels converted to plot units. On rejection
            // DeltaPlotX is reset to 0 as well.
            if (DetectX[Index] < PlotDetectX)
            {
                NearestPlotX = gTempPlotDataX[Index];
                NearestPlotY = gTempPlotDataY[Index];
                return true;
            }
            else
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotX = 0;
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //最寄りのプロット座標値の取得
        //------------------------------------------------------------------------------        
        public bool GetNearestPlotY(double MousePlotY, out double NearestPlotX, out double NearestPlotY, out double DeltaPlotY)
        {
            // Works like GetNearestPlotX but by Y distance, so the nearest point in Y may lie
            // anywhere along X.
            if (gTempPlotDataX == null || gTempPlotDataX.Length == 0 ||
                gTempPlotDataY == null || gTempPlotDataY.Length == 0 ||
                gTempPlotDataX.Length != gTempPlotDataY.Length)
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotY = 0;
                return false;
            }

            double[] DetectY = new double[gTempPlotDataY.Length];
            for (int i = 0; i < gTempPlotDataY.Length; i++)
            {
                DetectY[i] = Math.Abs(gTempPlotDataY[i] - MousePlotY);
            }

            int Index = Array.IndexOf(DetectY, DetectY.Min());
            if (Index < 0)
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotY = 0;
                return false;
            }
            DeltaPlotY = DetectY[Index];

            double PlotDetectY = Graph_Default.MouseDetect / gCanvasScale.Scale_Y;
            if (DetectY[Index] < PlotDetectY)
            {
                NearestPlotX = gTempPlotDataX[Index];
                NearestPlotY = gTempPlotDataY[Index];
                return true;
            }
            else
            {
                NearestPlotX = 0;
                NearestPlotY = 0;
                DeltaPlotY = 0;
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //最寄りのデータ座標値の取得
        //------------------------------------------------------------------------------        
        private bool GetRangeIndex(double Target, double Delta, out int StartIndex, out int EndIndex)
        {
            // Maps the window from Target - Delta to Target + Delta onto indices with FindGreater.
            // The start steps back one sample to include the segment crossing the left edge, and
            // if the end search returns -1 the last index is used. A -1 for the left edge returns
            // false.
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }

            StartIndex = Utility.FindGreater(gPlotDataX, Target - Delta);
            if (StartIndex == -1)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }
            if (StartIndex - 1 >= 0)
            {
                StartIndex = StartIndex - 1;
            }

            EndIndex = Utility.FindGreater(gPlotDataX, Target + Delta);
            if (EndIndex == -1)
            {
                EndIndex = gPlotDataX.Length - 1;
            }

            if (StartIndex > EndIndex)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same index search as the overload above, but over any array and with explicit start and
        /// end values; GetCanvasData uses it for the visible X range.
        /// </summary>
        private bool GetRangeIndex(double StartData, double EndData, double[] Data, out int StartIndex, out int EndIndex)
        {
            //数値計算がメイン処理の為高速化を行う
            if (Data == null || Data.Length == 0)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }

            StartIndex = Utility.FindGreater(Data, StartData);
            if (StartIndex == -1)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }
            if (StartIndex - 1 >= 0)
            {
                StartIndex = StartIndex - 1;
            }

            EndIndex = Utility.FindGreater(Data, EndData);
            if (EndIndex == -1)
            {
                EndIndex = Data.Length - 1;
            }

            if (StartIndex > EndIndex)
            {
                StartIndex = 0;
                EndIndex = 0;
                return false;
            }
            return true;
        }
        //------------------------------------------------------------------------------
        //原点補正
        //------------------------------------------------------------------------------        
        public void EditOrigin(double DeltaPlotX, double DeltaPlotY)
        {
            // Shifts every sample in place. Since the arrays are held by reference, the caller's
            // arrays change too. For example, delta (-1, 0.5) turns (3,2) into (2,2.5).
            if (gPlotDataX == null || gPlotDataX.Length == 0 ||
                gPlotDataY == null || gPlotDataY.Length == 0 ||
                gPlotDataX.Length != gPlotDataY.Length)
            {
                return;
            }

            for (int i = 0; i < gPlotDataX.Length; i++)
            {
                gPlotDataX[i] += DeltaPlotX;
                gPlotDataY[i] += DeltaPlotY;
            }

            SetDataChanged();
        }
        //------------------------------------------------------------------------------
        //対象リストラインスタイル
        //------------------------------------------------------------------------------
        public bool EditSelect(bool Selected, Color SelectedColor)
        {
            // Returns whether the selection flag changed. The color is stored on every call, even
            // when the flag did not change, so a caller that skips the redraw on false shows the
            // new color only at the next draw.
            bool Change = true;
            if (gProperty.TempSelected == Selected)
            {
                Change = false;
            }
            gProperty.TempSelected = Selected;
            gProperty.TempSelectedCol = SelectedColor;
            return Change;
        }
    }
}
