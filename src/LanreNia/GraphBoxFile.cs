/*
 * Saves and loads a set of graphs, with their drawn shapes and the connections between shapes, as
 * one binary-serialized file. WriteFile flattens each graph's GraphData series, ShapeConnectInfo
 * list and ShapeTip/ShapeElement tree into the nested stream classes. On the way it converts
 * element points from canvas to plot coordinates, using the canvas scale of each graph's first
 * series, and then serializes the root GraphsStream. ReadFile deserializes through GraphBinder,
 * which only lets the listed types be created, and rebuilds the same per-graph lists, with null
 * where a graph's connects or shapes could not be converted. Writing stops unless CheckEnum finds
 * each stored enum's member names unchanged, and GetPlotToCanvas turns read-back plot coordinates
 * into canvas coordinates in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Static converter between the in-memory graph and shape objects and the serializable stream
    /// classes nested inside it; the methods shown use no instance state.
    /// </summary>
    [Serializable()]
    public class GraphBoxFile
    {
        /// <summary>
        /// Root object of a file. ReadFile accepts it only when Version is 1, and WriteFile leaves
        /// Version at its default of 1. GraphsData has one entry per graph, in the same order as
        /// the outer lists given to WriteFile.
        /// </summary>
        [Serializable()]
        private class GraphsStream
        {
            public int Version = 1;
            public GraphStream[] GraphsData;
        }


        /// <summary>
        /// Per-graph record whose three arrays are filled separately. WriteFile always builds
        /// GraphData, but it sets Connect or ShapeData to null when that graph's connects or shapes
        /// fail to convert. ReadFile turns those nulls back into null list entries.
        /// </summary>
        [Serializable()]
        private class GraphStream
        {
            public GraphDataStream[] GraphData;
            public ShapeObjStream[] ShapeData;
            public ConnectStream[] Connect;
        }

        /// <summary>
        /// One data series of a graph. WriteFile stores the arrays returned by PlotDataX_Ref and
        /// PlotDataY_Ref in this object as they are, and ReadFile hands the deserialized arrays to
        /// SetDataRef.
        /// </summary>
        [Serializable()]
        private class GraphDataStream
        {
            public GraphType GraphType;
            public DataType DataType;
            public string MainTitle = "";
            public string SubTitle = "";
            public double[] DataX;
            public double[] DataY;
        }

        /// <summary>
        /// Field-for-field copy of a ShapeIndex; each field is -1 until it is assigned.
        /// </summary>
        [Serializable()]
        public class IndexStream
        {
            public int Id = -1;
            public int Tip = -1;
            public int Element = -1;
            public int Data = -1;
            public int Mark = -1;
        }

        /// <summary>
        /// One connection, holding the index record of this side, the index record of the other
        /// side and OtherIndex, all copied unchanged to and from ShapeConnectInfo.
        /// </summary>
        [Serializable()]
        public class ConnectStream
        {
            public IndexStream MyInfoIndex;
            public IndexStream OtherInfoIndex;
            public int OtherIndex = -1;
        }

        /// <summary>
        /// Serialized ShapeCapData; Read_Cap_Type1 rebuilds it through SetData(Type, Width).
        /// </summary>
        [Serializable()]
        public class CapStream
        {
            public ShapeCapData.CapType Type;
            public int Width = 1;
        }

        /// <summary>
        /// Serialized ShapePen. Read_PenData_Type1 needs all three caps. Write_PenStream returns
        /// null instead of a pen with a missing cap, so any PenStream it produces has all three.
        /// </summary>
        [Serializable()]
        public class PenStream
        {
            public int Width = 1;
            public Color Color = Color.Black;
            public DashStyle Style = DashStyle.Solid;
            public Color FillColor = Color.Black;
            public bool FillMask = false;
            public CapStream CapStartData;
            public CapStream CapMidData;
            public CapStream CapEndData;
            public int OutLineWidth = 1;
            public Color OutLineColor = Color.Black;
            public DashStyle OutLineStyle = DashStyle.Solid;
            public Color OutLineFillColor = Color.Black;
        }

        /// <summary>
        /// One drawable element. PlotDataX[i] and PlotDataY[i] together form point i, stored in
        /// plot coordinates by GetCanvasToPlot. Read_Element_Type1 rejects arrays that are empty or
        /// of different lengths.
        /// </summary>
        [Serializable()]
        public class ElementStream
        {
            public ShapeElementType Type;
            public PenStream PenData;
            public bool PenIsFill;
            public double[] PlotDataX;
            public double[] PlotDataY;
        }

        /// <summary>
        /// Serialized ShapeTip. The font is split into name, size and style and rebuilt with new
        /// Font on read. The four pens may be null, because neither side checks the pen results.
        /// Elements must hold at least one entry.
        /// </summary>
        [Serializable()]
        public class TipStream
        {
            public ShapeTextType TextType;
            public ShapeDirection DeformDir = ShapeDirection.enFree;
            public Bitmap BackImage;
            public bool BackImageStretch;
            public string Name = "";
            public string Text = "";
            public string FontName = "";
            public float FontSize;
            public FontStyle FontStyle;
            public Color TextColor = Color.Black;
            public PenStream TipMarkPen;
            public PenStream FramePen;
            public PenStream FrameMarkPen;
            public PenStream ConnectMarkTipPen;
            public ElementStream[] Elements;
        }

        /// <summary>
        /// Serialized shape object: the ShapeObjectProperty flags plus the tips, which must be
        /// non-empty for Read_ShapeTips_Type1 to accept it.
        /// </summary>
        [Serializable()]
        public class ShapeObjStream
        {
            public ShapeSelectMode SelectMode;
            public TipStream[] Tips;
            public bool GroupEnable = true;
            public bool Selectable = true;
            public bool Connectable = true;
        }


        // 読み込み可能な型をグラフファイルで使う型に限定
        private sealed class GraphBinder : SerializationBinder
        {
            /// <summary>
            /// List that BindToType checks against: the stream classes and their arrays, the enums
            /// stored in them, and the framework types that appear in their fields. A type that a
            /// stream field needs but that is not listed here makes every file containing it fail
            /// to load.
            /// </summary>
            private static readonly Type[] StreamTypes = new Type[]
            {
                typeof(GraphsStream),
                typeof(GraphStream),
                typeof(GraphStream[]),
                typeof(GraphDataStream),
                typeof(GraphDataStream[]),
                typeof(IndexStream),
                typeof(ConnectStream),
                typeof(ConnectStream[]),
                typeof(CapStream),
                typeof(PenStream),
                typeof(ElementStream),
                typeof(ElementStream[]),
                typeof(TipStream),
                typeof(TipStream[]),
                typeof(ShapeObjStream),
                typeof(ShapeObjStream[]),
                typeof(GraphType),
                typeof(DataType),
                typeof(ShapeCapData.CapType),
                typeof(ShapeElementType),
                typeof(ShapeTextType),
                typeof(ShapeDirection),
                typeof(ShapeSelectMode),
                typeof(Color),
                typeof(DashStyle),
                typeof(FontStyle),
                typeof(Bitmap),
                typeof(string),
                typeof(double[]),
                typeof(byte[]),
            };

            /// <summary>
            /// Resolves a serialized type name by comparing it with each listed type's full name
            /// and its assembly's simple name, so version, culture and key in assemblyName play no
            /// part. Any other type throws SerializationException, which stops Deserialize and
            /// makes ReadFile return false.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string Name = new AssemblyName(assemblyName).Name;
                foreach (Type Crt in StreamTypes)
                {
                    if (Crt.FullName == typeName && Crt.Assembly.GetName().Name == Name)
                    {
                        return Crt;
                    }
                }
                throw new SerializationException(typeName);
            }
        }




        public const int GraphVersion = 1;


        /// <summary>
        /// Loads a file written by WriteFile into four parallel outer lists, one entry per graph.
        /// It returns false with all four outputs null when the name is empty, the file is missing,
        /// the version is not 1 or any step throws, including a type rejected by GraphBinder. A
        /// graph whose connects or shapes cannot be read gets a null entry instead of failing the
        /// whole read. Shape points come back in plot coordinates, exactly as stored.
        /// </summary>
        public static bool ReadFile(string FileName, out List<List<ShapeConnectInfo>> DstConnect, out List<List<ShapeObjectProperty>> DstObjectProperty, out List<List<List<ShapeTip>>> DstShapeObj, out List<List<GraphData>> DstData)
        {
            FileStream SrcFileStream = null;

            try
            {
                // ファイル存在チェック
                if (FileName == "" || !File.Exists(FileName))
                {
                    DstConnect = null;
                    DstObjectProperty = null;
                    DstShapeObj = null;
                    DstData = null;
                    return false;
                }

                BinaryFormatter BinaryFormatter1 = new BinaryFormatter();
                // Without a binder, Deserialize would create whatever types the file names; with
                // GraphBinder only the types in StreamTypes can be created.
                BinaryFormatter1.Binder = new GraphBinder();

                // ファイルストリーム
                SrcFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

                // デシリアライズ
                GraphsStream CrtGraphs;
                // The cast throws if the root object is not a GraphsStream, and the catch below
                // reports that as false.
                CrtGraphs = (GraphsStream)BinaryFormatter1.Deserialize(SrcFileStream);

                // グラフ
                GraphStream CrtGraph;
                List<GraphData> Graph;
                GraphDataStream Data;
                GraphData Cur;

                // Series are rebuilt before the version is checked, but an unsupported version
                // still discards them, because the method then returns null outputs.
                DstData = new List<List<GraphData>>();
                // If GraphsData or a graph's GraphData is null, this loop throws, and the catch
                // turns that into a false return.
                for (int i = 0; i < CrtGraphs.GraphsData.Length; i++)
                {
                    CrtGraph = CrtGraphs.GraphsData[i];
                    Graph = new List<GraphData>();
                    for (int j = 0; j < CrtGraph.GraphData.Length; j++)
                    {
                        Data = CrtGraph.GraphData[j];
                        Cur = new GraphData
                        {
                            MainTitle = Data.MainTitle,
                            SubTitle = Data.SubTitle,
                        };
                        // SetDataRef receives the deserialized arrays as they are, together with
                        // the stored graph type and data type.
                        Cur.SetDataRef(Data.DataX, Data.DataY, Data.GraphType, Data.DataType);
                        Graph.Add(Cur);
                    }
                    DstData.Add(Graph);
                }

                // コネクト、図形
                DstConnect = new List<List<ShapeConnectInfo>>();
                DstObjectProperty = new List<List<ShapeObjectProperty>>();
                DstShapeObj = new List<List<List<ShapeTip>>>();
                // Only format version 1 is understood; any other value takes the else branch and
                // fails the read.
                if (CrtGraphs.Version == 1)
                {
                    List<ShapeConnectInfo> Connect;
                    List<List<ShapeTip>> Tips;
                    List<ShapeObjectProperty> ObjectProperty;

                    // コネクト
                    for (int i = 0; i < CrtGraphs.GraphsData.Length; i++)
                    {
                        // A failed connect read adds a null placeholder, so DstConnect[i] still
                        // belongs to graph i.
                        if (!Read_Connect_Type1(CrtGraphs.GraphsData[i].Connect, out Connect))
                        {
                            DstConnect.Add(null);
                            continue;
                        }

                        DstConnect.Add(Connect);
                    }

                    // タイプ1、図形読み込み
                    for (int i = 0; i < CrtGraphs.GraphsData.Length; i++)
                    {
                        // Properties and tips are added or nulled together, so DstObjectProperty
                        // and DstShapeObj stay aligned with each other and with DstData.
                        if (!Read_ShapeObj_Type1(CrtGraphs.GraphsData[i].ShapeData, out ObjectProperty, out Tips))
                        {
                            DstObjectProperty.Add(null);
                            DstShapeObj.Add(null);
                            continue;
                        }

                        DstObjectProperty.Add(ObjectProperty);
                        DstShapeObj.Add(Tips);
                    }
                }
                else
                {
                    // サポート外のバージョン
                    DstConnect = null;
                    DstObjectProperty = null;
                    DstShapeObj = null;
                    DstData = null;
                    return false;
                }

                return true;
            }
            catch
            {
                // Every exception ends here, from opening the file through a binder rejection to a
                // null field. The out parameters must be assigned before returning, so all four
                // are set to null.
                DstConnect = null;
                DstObjectProperty = null;
                DstShapeObj = null;
                DstData = null;
                return false;
            }
            finally
            {
                // The stream is still null if the method returned or threw before opening it, so
                // only an opened stream is closed.
                if (SrcFileStream != null)
                {
                    SrcFileStream.Close();
                }
            }
        }


        /// <summary>
        /// Saves the graphs in one file. SrcData and SrcShapeObj must be non-empty and of equal
        /// length. SrcConnect and SrcObjectProperty are indexed by the same graph index, so they
        /// need at least as many entries, and each graph needs a first GraphData to supply the
        /// canvas scale. Connects or shapes that fail to convert are saved as null for that graph
        /// rather than failing the write. False comes from the argument and enum checks or from a
        /// serialization or file error.
        /// </summary>
        public static bool WriteFile(string FileName, List<List<ShapeConnectInfo>> SrcConnect, List<List<ShapeObjectProperty>> SrcObjectProperty, List<List<List<ShapeTip>>> SrcShapeObj, List<List<GraphData>> SrcData)
        {
            if (FileName == "" || SrcData == null || SrcShapeObj == null || SrcData.Count == 0 || SrcShapeObj.Count == 0 || SrcData.Count != SrcShapeObj.Count)
            {
                return false;
            }

            // 列挙型の要素数一致をチェック
            if (!CheckEnum<GraphType>())
            {
                return false;
            }
            if (!CheckEnum<DataType>())
            {
                return false;
            }

            // アレイ作成
            GraphStream[] GraphStreams;
            // One GraphStream per graph; the loops below fill Connect and ShapeData later.
            GraphStreams = new GraphStream[SrcData.Count];

            List<GraphData> CrtData;
            GraphDataStream[] CrtGraph;
            GraphDataStream CrtData1;
            GraphData CrtData2;

            for (int i = 0; i < SrcData.Count; i++)
            {
                CrtData = SrcData[i];
                CrtGraph = new GraphDataStream[CrtData.Count];
                for (int j = 0; j < CrtData.Count; j++)
                {
                    CrtData2 = CrtData[j];
                    CrtData1 = new GraphDataStream
                    {
                        GraphType = CrtData2.GraphType,
                        DataType = CrtData2.DataType,
                        MainTitle = CrtData2.MainTitle,
                        SubTitle = CrtData2.SubTitle,
                        DataX = CrtData2.PlotDataX_Ref,
                        DataY = CrtData2.PlotDataY_Ref,
                    };
                    CrtGraph[j] = CrtData1;
                }
                GraphStreams[i] = new GraphStream
                {
                    GraphData = CrtGraph,
                };
            }

            GraphsStream CrtGraphs;
            // Version keeps its field default of 1, the only value ReadFile accepts.
            CrtGraphs = new GraphsStream
            {
                GraphsData = GraphStreams
            };




            // コネクト
            for (int j = 0; j < SrcShapeObj.Count; j++)
            {
                // The loop runs to SrcShapeObj.Count, so SrcConnect needs an entry per graph. A
                // null or empty entry makes Write_Connect return false and leaves Connect null for
                // that graph.
                if (!Write_Connect(SrcConnect[j], out CrtGraphs.GraphsData[j].Connect))
                {
                    CrtGraphs.GraphsData[j].Connect = null;
                }
            }

            for (int j = 0; j < SrcShapeObj.Count; j++)
            {
                // Graph j's shapes are converted from canvas to plot coordinates with the canvas
                // scale of SrcData[j][0], the first series of that graph.
                if (!Write_ShapeObjStream(SrcData[j][0].GetCanvasScaleRef(), SrcShapeObj[j], SrcObjectProperty[j], out CrtGraphs.GraphsData[j].ShapeData))
                {
                    // The public Write_ShapeObjStream can return false after it has already
                    // assigned a partly filled array, so the result is cleared here and nothing is
                    // stored for that graph.
                    CrtGraphs.GraphsData[j].ShapeData = null;
                }
            }



            // データ書き込み
            FileStream DstFileStream = null;
            try
            {
                MemoryStream DstMemoryStream = new MemoryStream();
                BinaryFormatter BinaryFormatter1 = new BinaryFormatter();

                // 一応メモリストリームにデータを書き出して
                BinaryFormatter1.Serialize(DstMemoryStream, CrtGraphs);

                // ファイルに書きだし
                // FileMode.Create replaces any existing file of that name, so it is opened only
                // once the data has been serialized.
                DstFileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);
                // WriteTo copies the whole memory buffer into the file in one call.
                DstMemoryStream.WriteTo(DstFileStream);

                return true;
            }
            catch
            {
                // Serialization errors, such as a non-serializable object reachable from a stream
                // field, and file errors both end here as false.
                return false;
            }
            finally
            {
                if (DstFileStream != null)
                {
                    DstFileStream.Close();
                }
            }
        }






        #region 図形シリアライズタイプ1



        // 読み込み_図形
        public static bool Read_ShapeObj_Type1(ShapeObjStream[] SrcShapeObjStream, out List<ShapeObjectProperty> DstObjectProperty, out List<List<ShapeTip>> DstTips)
        {
            if (SrcShapeObjStream == null || SrcShapeObjStream.Length == 0)
            {
                DstObjectProperty = null;
                DstTips = null;
                return false;
            }

            DstObjectProperty = new List<ShapeObjectProperty>();
            DstTips = new List<List<ShapeTip>>();
            ShapeObjectProperty CrtDataS;
            List<ShapeTip> CrtData;
            for (int i = 0; i < SrcShapeObjStream.Length; i++)
            {
                if (!Read_ShapeTips_Type1(SrcShapeObjStream[i], out CrtDataS, out CrtData))
                {
                    DstObjectProperty = null;
                    DstTips = null;
                    return false;
                }
                DstObjectProperty.Add(CrtDataS);
                DstTips.Add(CrtData);
            }
            return true;
        }


        // 書き込み_図形
        public static bool Write_ShapeObjStream(AreaScale CanvasScale, List<List<ShapeTip>> SrcTips, List<ShapeObjectProperty> SrcObjectProperty, out ShapeObjStream[] DstShapeObjStream)
        {
            if (CanvasScale == null || SrcTips == null || SrcTips.Count == 0)
            {
                DstShapeObjStream = null;
                return false;
            }

            DstShapeObjStream = new ShapeObjStream[SrcTips.Count];
            ShapeObjStream MyShapeObjStream;
            for (int i = 0; i < SrcTips.Count; i++)
            {
                if (!Write_ShapeObjStream(CanvasScale, SrcTips[i], SrcObjectProperty[i], out MyShapeObjStream))
                {
                    return false;
                }
                DstShapeObjStream[i] = MyShapeObjStream;
            }
            return true;
        }






        #region ShapeObj

        // 読み込み_図形
        private static bool Read_ShapeTips_Type1(ShapeObjStream SrcShapeObjStream, out ShapeObjectProperty DstObjectProperty, out List<ShapeTip> DstTips)
        {
            if (SrcShapeObjStream == null || SrcShapeObjStream.Tips == null || SrcShapeObjStream.Tips.Length == 0)
            {
                DstObjectProperty = null;
                DstTips = null;
                return false;
            }

            DstObjectProperty = new ShapeObjectProperty
            {
                GroupEnable = SrcShapeObjStream.GroupEnable,
                Selectable = SrcShapeObjStream.Selectable,
                Connectable = SrcShapeObjStream.Connectable,
                SelectMode = SrcShapeObjStream.SelectMode
            };

            DstTips = new List<ShapeTip>();

            ShapeTip MyTips;
            for (int i = 0; i < SrcShapeObjStream.Tips.Length; i++)
            {
                if (!Read_Tip_Type1(SrcShapeObjStream.Tips[i], out MyTips))
                {
                    DstObjectProperty = null;
                    DstTips = null;
                    return false;
                }
                DstTips.Add(MyTips);
            }

            return true;
        }


        // 書き込み_図形
        private static bool Write_ShapeObjStream(AreaScale SrcCanvasScale, List<ShapeTip> SrcTips, ShapeObjectProperty SrcObjectProperty, out ShapeObjStream DstShapeObjStream)
        {
            if (SrcTips == null)
            {
                DstShapeObjStream = null;
                return false;
            }

            // 列挙型の要素数一致をチェック
            if (!CheckEnum<ShapeSelectMode>())
            {
                DstShapeObjStream = null;
                return false;
            }

            // 書き込み枠作成
            DstShapeObjStream = new ShapeObjStream
            {
                GroupEnable = SrcObjectProperty.GroupEnable,
                Selectable = SrcObjectProperty.Selectable,
                Connectable = SrcObjectProperty.Connectable,
                SelectMode = SrcObjectProperty.SelectMode,
                Tips = new TipStream[SrcTips.Count],
            };
            for (int i = 0; i < SrcTips.Count; i++)
            {
                if (!Write_TipStream(SrcCanvasScale, SrcTips[i], out DstShapeObjStream.Tips[i]))
                {
                    DstShapeObjStream = null;
                    return false;
                }
            }
            return true;
        }
        #endregion



        #region Tip


        // 読み込み_ティップ
        private static bool Read_Tip_Type1(TipStream SrcTipStream, out ShapeTip DstTip)
        {
            if (SrcTipStream == null || SrcTipStream.Elements == null || SrcTipStream.Elements.Length == 0)
            {
                DstTip = null;
                return false;
            }

            List <ShapeElement> DstElements;
            DstElements = new List<ShapeElement>();
            ShapeElement MyElement;
            for (int i = 0; i < SrcTipStream.Elements.Length; i ++)
            {
                if (!Read_Element_Type1(SrcTipStream.Elements[i], out MyElement))
                {
                    DstTip = null;
                    return false;
                }
                DstElements.Add(MyElement);
            }
            DstTip = new ShapeTip(DstElements)
            {
                TextType = SrcTipStream.TextType,
                DeformDir = SrcTipStream.DeformDir,
                Name = SrcTipStream.Name,
                Text = SrcTipStream.Text,
                TextColor = SrcTipStream.TextColor,
            };
            DstTip.SetBackImage(SrcTipStream.BackImage, SrcTipStream.BackImageStretch);
            // The font is recreated from name, size and style only, the three font values the
            // stream holds.
            DstTip.TextFont = new Font(SrcTipStream.FontName, SrcTipStream.FontSize, SrcTipStream.FontStyle);

            // マーク
            ShapePen MyPen;
            Read_PenData_Type1(SrcTipStream.TipMarkPen, out MyPen);
            DstTip.SetPen(ShapeTipComponent.enTipMark, MyPen);

            // フレーム
            Read_PenData_Type1(SrcTipStream.FramePen, out MyPen);
            DstTip.SetPen(ShapeTipComponent.enFrame, MyPen);

            // フレームマーク
            Read_PenData_Type1(SrcTipStream.FrameMarkPen, out MyPen);
            DstTip.SetPen(ShapeTipComponent.enFrameMark, MyPen);

            // 接続マーク
            Read_PenData_Type1(SrcTipStream.ConnectMarkTipPen, out MyPen);
            DstTip.SetPen(ShapeTipComponent.enConnectMark, MyPen);


            return true;
        }


        // 書き込み_ティップ
        private static bool Write_TipStream(AreaScale SrcCanvasScale, ShapeTip SrcTip, out TipStream DstTipStream)
        {
            if (SrcTip == null || SrcTip.Elements == null || SrcTip.Elements.Count == 0)
            {
                DstTipStream = null;
                return false;
            }

            // 列挙型の要素数一致をチェック
            if (!CheckEnum<ShapeTextType>())
            {
                DstTipStream = null;
                return false;
            }
            if (!CheckEnum<ShapeDirection>())
            {
                DstTipStream = null;
                return false;
            }

            // 書き込み枠作成
            DstTipStream = new TipStream
            {
                TextType = SrcTip.TextType,
                DeformDir = SrcTip.DeformDir,
                BackImage = SrcTip.BackImage_Ref,
                BackImageStretch = SrcTip.BackImageStretch,
                Name = SrcTip.Name,
                Text = SrcTip.Text,
                FontName = SrcTip.TextFont.Name,
                FontSize = SrcTip.TextFont.Size,
                FontStyle = SrcTip.TextFont.Style,
                TextColor = SrcTip.TextColor,
            };

            // マーク
            Write_PenStream(SrcTip.TipMarkPen, out DstTipStream.TipMarkPen);

            // フレーム
            Write_PenStream(SrcTip.FramePen, out DstTipStream.FramePen);

            // フレームマーク
            Write_PenStream(SrcTip.FrameMarkPen, out DstTipStream.FrameMarkPen);

            // 接続マーク
            Write_PenStream(SrcTip.ConnectMarkTipPen, out DstTipStream.ConnectMarkTipPen);

            // エレメント
            DstTipStream.Elements = new ElementStream[SrcTip.Elements.Count];
            for (int i = 0; i < SrcTip.Elements.Count; i++)
            {
                if (!Write_ElementStream(SrcCanvasScale, SrcTip.Elements[i], out DstTipStream.Elements[i]))
                {
                    DstTipStream = null;
                    return false;
                }
            }
            return true;
        }
        #endregion





        #region Element


        // 読み込み_エレメント
        private static bool Read_Element_Type1(ElementStream SrcElementStream, out ShapeElement DstElement)
        {
            if (SrcElementStream == null)
            {
                DstElement = null;
                return false;
            }

            // エラーケース
            if (
                SrcElementStream.PlotDataX == null || SrcElementStream.PlotDataY == null ||
                SrcElementStream.PlotDataX.Length == 0 || SrcElementStream.PlotDataY.Length == 0 ||
                SrcElementStream.PlotDataX.Length != SrcElementStream.PlotDataY.Length
                )
            {
                DstElement = null;
                return false;
            }

            List<DblPoint> Data = new List<DblPoint>();
            ShapePen MyPen;
            for (int i = 0; i < SrcElementStream.PlotDataX.Length; i++)
            {
                Data.Add(new DblPoint(SrcElementStream.PlotDataX[i], SrcElementStream.PlotDataY[i]));
            }
            // The points are built before the pen is checked; a missing pen discards them and
            // fails the element.
            if (!Read_PenData_Type1(SrcElementStream.PenData, out MyPen))
            {
                DstElement = null;
                return false;
            }

            DstElement = new ShapeElement(SrcElementStream.Type, Data, MyPen, SrcElementStream.PenIsFill);
            return true;
        }


        // 書き込み_エレメント
        private static bool Write_ElementStream(AreaScale SrcCanvasScale, ShapeElement SrcElement, out ElementStream DstElementStream)
        {
            if (SrcCanvasScale == null || SrcElement == null)
            {
                DstElementStream = null;
                return false;
            }

            // 列挙型の要素数一致をチェック
            if (!CheckEnum<ShapeElementType>())
            {
                DstElementStream = null;
                return false;
            }

            // 書き込み枠作成
            DstElementStream = new ElementStream
            {
                Type = SrcElement.Type,
                PenIsFill = SrcElement.PenIsFill,
            };

            PenStream MyPen;
            if (!Write_PenStream(SrcElement.PenData, out MyPen))
            {
                DstElementStream = null;
                return false;
            }
            DstElementStream.PenData = MyPen;

            // 内部座標への変換
            return GetCanvasToPlot(SrcCanvasScale, SrcElement, DstElementStream);
        }
        #endregion


        #region Pen


        // 読み込み_ペン
        private static bool Read_PenData_Type1(PenStream SrcPenStream, out ShapePen DstPen)
        {
            if (SrcPenStream == null)
            {
                DstPen = null;
                return false;
            }

            DstPen = new ShapePen
            {
                Width = SrcPenStream.Width,
                Color = SrcPenStream.Color,
                Style = SrcPenStream.Style,
                FillColor = SrcPenStream.FillColor,
                FillMask = SrcPenStream.FillMask,
                OutLineWidth = SrcPenStream.OutLineWidth,
                OutLineColor = SrcPenStream.OutLineColor,
                OutLineStyle = SrcPenStream.OutLineStyle,
                OutLineFillColor = SrcPenStream.OutLineFillColor,
            };

            ShapeCapData MyCap;
            if (!Read_Cap_Type1(SrcPenStream.CapStartData, out MyCap))
            {
                DstPen = null;
                return false;
            }
            DstPen.CapStartData = MyCap;
            if (!Read_Cap_Type1(SrcPenStream.CapMidData, out MyCap))
            {
                DstPen = null;
                return false;
            }
            DstPen.CapMidData = MyCap;
            if (!Read_Cap_Type1(SrcPenStream.CapEndData, out MyCap))
            {
                DstPen = null;
                return false;
            }
            DstPen.CapEndData = MyCap;
            return true;
        }


        // 書き込み_ペン
        private static bool Write_PenStream(ShapePen SrcPen, out PenStream DstPenStream)
        {
            if (SrcPen == null)
            {
                DstPenStream = null;
                return false;
            }

            DstPenStream = new PenStream
            {
                Width = SrcPen.Width,
                Color = SrcPen.Color,
                Style = SrcPen.Style,
                FillColor = SrcPen.FillColor,
                FillMask = SrcPen.FillMask,
                OutLineWidth = SrcPen.OutLineWidth,
                OutLineColor = SrcPen.OutLineColor,
                OutLineStyle = SrcPen.OutLineStyle,
                OutLineFillColor = SrcPen.OutLineFillColor,
            };

            CapStream MyCap;
            if (!Write_CapStream(SrcPen.CapStartData, out MyCap))
            {
                DstPenStream = null;
                return false;
            }
            DstPenStream.CapStartData = MyCap;
            if (!Write_CapStream(SrcPen.CapMidData, out MyCap))
            {
                DstPenStream = null;
                return false;
            }
            DstPenStream.CapMidData = MyCap;
            if (!Write_CapStream(SrcPen.CapEndData, out MyCap))
            {
                DstPenStream = null;
                return false;
            }
            DstPenStream.CapEndData = MyCap;
            return true;
        }
        #endregion


        #region Cap


        // 読み込み_キャップ
        private static bool Read_Cap_Type1(CapStream SrcCapStream, out ShapeCapData DstCap)
        {
            if (SrcCapStream == null)
            {
                DstCap = null;
                return false;
            }

            DstCap = new ShapeCapData();
            DstCap.SetData(SrcCapStream.Type, SrcCapStream.Width);
            return true;
        }


        // 書き込み_キャップ
        private static bool Write_CapStream(ShapeCapData SrcCap, out CapStream DstCapStream)
        {
            if (SrcCap == null)
            {
                DstCapStream = null;
                return false;
            }

            // 列挙型の要素数一致をチェック
            if (!CheckEnum<ShapeCapData.CapType>())
            {
                DstCapStream = null;
                return false;
            }

            DstCapStream = new CapStream
            {
                Type = SrcCap.Type,
                Width = SrcCap.Width
            };
            return true;
        }
        #endregion
        #endregion




        #region コネクト



        // 読み込み
        public static bool Read_Connect_Type1(ConnectStream[] SrcConnectStream, out List<ShapeConnectInfo> DstConnect)
        {
            if (SrcConnectStream == null || SrcConnectStream.Length == 0)
            {
                DstConnect = null;
                return false;
            }

            DstConnect = new List<ShapeConnectInfo>();
            ShapeConnectInfo CrtConnect;
            for (int i = 0; i < SrcConnectStream.Length; i ++)
            {
                if (!Read_Connect_Type1(SrcConnectStream[i], out CrtConnect))
                {
                    DstConnect = null;
                    return false;
                }
                DstConnect.Add(CrtConnect);
            }
            return true;
        }


        // 読み込み
        private static bool Read_Connect_Type1(ConnectStream SrcConnectStream, out ShapeConnectInfo DstConnect)
        {
            if (SrcConnectStream == null)
            {
                DstConnect = null;
                return false;
            }

            DstConnect = new ShapeConnectInfo
            {
                MyInfo = new ShapeInfo
                {
                    Index = new ShapeIndex
                    {
                        Id = SrcConnectStream.MyInfoIndex.Id,
                        Tip = SrcConnectStream.MyInfoIndex.Tip,
                        Element = SrcConnectStream.MyInfoIndex.Element,
                        Data = SrcConnectStream.MyInfoIndex.Data,
                        Mark = SrcConnectStream.MyInfoIndex.Mark,
                    }
                },
                OtherInfo = new ShapeInfo
                {
                    Index = new ShapeIndex
                    {
                        Id = SrcConnectStream.OtherInfoIndex.Id,
                        Tip = SrcConnectStream.OtherInfoIndex.Tip,
                        Element = SrcConnectStream.OtherInfoIndex.Element,
                        Data = SrcConnectStream.OtherInfoIndex.Data,
                        Mark = SrcConnectStream.OtherInfoIndex.Mark,
                    }
                },
                OtherIndex = SrcConnectStream.OtherIndex
            };

            return true;
        }


        // 書き込み
        public static bool Write_Connect(List<ShapeConnectInfo> SrcConnect, out ConnectStream[] DstConnectStream)
        {
            if (SrcConnect == null || SrcConnect.Count == 0)
            {
                DstConnectStream = null;
                return false;
            }

            DstConnectStream = new ConnectStream[SrcConnect.Count];
            for (int i  = 0; i < SrcConnect.Count; i ++)
            {
                if (!Write_Connect(SrcConnect[i], out DstConnectStream[i]))
                {
                    DstConnectStream = null;
                    return false;
                }
            }


            return true;
        }


        // 書き込み
        private static bool Write_Connect(ShapeConnectInfo SrcConnect, out ConnectStream DstConnectStream)
        {
            if (SrcConnect == null)
            {
                DstConnectStream = null;
                return false;
            }

            DstConnectStream = new ConnectStream
            {
                MyInfoIndex = new IndexStream
                {
                    Id = SrcConnect.MyInfo.Index.Id,
                    Tip = SrcConnect.MyInfo.Index.Tip,
                    Element = SrcConnect.MyInfo.Index.Element,
                    Data = SrcConnect.MyInfo.Index.Data,
                    Mark = SrcConnect.MyInfo.Index.Mark,
                },
                OtherInfoIndex = new IndexStream
                {
                    Id = SrcConnect.OtherInfo.Index.Id,
                    Tip = SrcConnect.OtherInfo.Index.Tip,
                    Element = SrcConnect.OtherInfo.Index.Element,
                    Data = SrcConnect.OtherInfo.Index.Data,
                    Mark = SrcConnect.OtherInfo.Index.Mark,
                },
                OtherIndex = SrcConnect.OtherIndex
            };
            return true;
        }

        #endregion 



        #region 内部処理



        // 列挙型の定義数チェック
        public static bool CheckEnum<T>()
        {
            string[,] GraphType = new string[,]
            {
                { "enGraphNon", "enGraphNormal", "enGraphNormalChangingPoint", "enGraphLogX", "enGraphLogY", "enGraphLogXY" }
            };
            string[,] DataType = new string[,]
            {
                { "enDataNon", "enDataBinaryPulse", "enDataBinaryTriangle", "enDataBinary", "enDataNormal", "enDataWavelet", "enDataBitmap", "enDataCamera", "enDataVideo" }
            };
            string[,] ShapeElementType = new string[,]
            {
                { "enNon", "enDot", "enConnect", "enLine", "enRectangle", "enPolygon", "enClosedPolygon", "enArc", "enPolygonExp" }
            };
            string[,] ShapeTextType = new string[,]
            {
                { "enNon", "enText" }
            };
            string[,] ShapeDirection = new string[,]
            {
                { "enNon", "enFree", "enVerticalFree", "enHorizontalFree" }
            };
            string[,] ShapeCapType = new string[,]
            {
                { "enSquar", "enRound", "enCircle", "enRectangle", "enReversedTraiangle", "enArrowLine", "enArrowTraiangle", "enArrowNarrow", "enNone" }
            };
            string[,] ShapeSelectMode = new string[,]
            {
                { "enNon", "enTipLine", "enTipFrame", "enText" }
            };


            // The list is chosen by exact type match, and all the local arrays are built again on
            // every call.
            if (typeof(T) == typeof(GraphType))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(GraphType));
                return CheckEnum(GraphType, Crt);
            }
            else if (typeof(T) == typeof(DataType))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(DataType));
                return CheckEnum(DataType, Crt);
            }
            else if (typeof(T) == typeof(ShapeElementType))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(ShapeElementType));
                return CheckEnum(ShapeElementType, Crt);
            }
            else if (typeof(T) == typeof(ShapeTextType))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(ShapeTextType));
                return CheckEnum(ShapeTextType, Crt);
            }
            else if (typeof(T) == typeof(ShapeDirection))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(ShapeDirection));
                return CheckEnum(ShapeDirection, Crt);
            }
            else if (typeof(T) == typeof(ShapeCapData.CapType))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(ShapeCapData.CapType));
                return CheckEnum(ShapeCapType, Crt);
            }
            else if (typeof(T) == typeof(ShapeSelectMode))
            {
                string[] Crt;
                Crt = Enum.GetNames(typeof(ShapeSelectMode));
                return CheckEnum(ShapeSelectMode, Crt);
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Treats the first row of Define as a multiset of expected names: the counts must match,
        /// each current name that is found removes one copy, and any name left over is a mismatch.
        /// For example, expected {enNon, enText} against current {enNon, enText} empties the list
        /// and returns true. Against {enNon, enTexts} the counts agree but enText remains, so it
        /// returns false. Order is not compared.
        /// </summary>
        private static bool CheckEnum(string[,] Define, string[] Crt)
        {
            // Only single-row definitions are accepted; the row count is checked before the row is
            // flattened into Tmp.
            if (Define.GetLength(0) != 1)
            {
                return false;
            }

            List<string> Tmp = new List<string>();
            for (int i = 0; i < Define.GetLength(1); i++)
            {
                Tmp.Add(Define[0, i]);
            }
            if (Tmp.Count != Crt.Length)
            {
                // 定義数が異なる
                return false;
            }
            for (int i = 0; i < Crt.Length; i++)
            {
                if (Tmp.Contains(Crt[i]))
                {
                    // Remove drops only the first matching copy, so a name repeated in Define must
                    // appear as often in Crt to cancel out.
                    Tmp.Remove(Crt[i]);
                }
            }
            if (Tmp.Count != 0)
            {
                // 定義した要素で一部が不一致
                return false;
            }

            return true;
        }

        // 内部座標をキャンバスに変換
        public static bool GetPlotToCanvas(AreaScale CanvasScale, List<ShapeTip> Tips)
        {
            if (Tips == null)
            {
                return false;
            }
            for (int i = 0; i < Tips.Count; i++)
            {
                if (!GetPlotToCanvas(CanvasScale, Tips[i]))
                {
                    return false;
                }
            }
            return true;
         }

        /// <summary>
        /// Tip.Elements must be non-null; its elements are converted in order.
        /// </summary>
        private static bool GetPlotToCanvas(AreaScale CanvasScale, ShapeTip Tip)
        {
            if (Tip == null)
            {
                return false;
            }
            for (int i = 0; i < Tip.Elements.Count; i++)
            {
                if (!GetPlotToCanvas(CanvasScale, Tip.Elements[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps OrgData through the scale, copies the result into Data, then calls AffineReset(1,
        /// 1, 0, 0). For an arc only points 2 and 3 are mapped and copied, leaving points 0 and 1
        /// as they are, which matches what GetCanvasToPlot stored. For other types the loop runs to
        /// Data.Count but also indexes OrgData, so OrgData needs at least as many points.
        /// </summary>
        private static bool GetPlotToCanvas(AreaScale CanvasScale, ShapeElement Element)
        {
            if (CanvasScale == null || Element == null)
            {
                return false;
            }

            if (Element.Type == ShapeElementType.enArc)
            {
                // 円弧は中心と、X軸上の１点とY軸上の１点が座標情報
                Element.OrgData[2].X = CanvasScale.GetPlotToCanvasX(Element.OrgData[2].X);
                Element.OrgData[2].Y = CanvasScale.GetPlotToCanvasY(Element.OrgData[2].Y);
                Element.OrgData[3].X = CanvasScale.GetPlotToCanvasX(Element.OrgData[3].X);
                Element.OrgData[3].Y = CanvasScale.GetPlotToCanvasY(Element.OrgData[3].Y);
                Element.Data[2].X = Element.OrgData[2].X;
                Element.Data[2].Y = Element.OrgData[2].Y;
                Element.Data[3].X = Element.OrgData[3].X;
                Element.Data[3].Y = Element.OrgData[3].Y;
            }
            else
            {
                for (int i = 0; i < Element.Data.Count; i++)
                {
                    Element.OrgData[i].X = CanvasScale.GetPlotToCanvasX(Element.OrgData[i].X);
                    Element.OrgData[i].Y = CanvasScale.GetPlotToCanvasY(Element.OrgData[i].Y);
                    Element.Data[i].X = Element.OrgData[i].X;
                    Element.Data[i].Y = Element.OrgData[i].Y;
                }
            }
            Element.AffineReset(1, 1, 0, 0);
            return true;
        }


        // キャンバスの値を内部座標に変換
        private static bool GetCanvasToPlot(AreaScale SrcCanvasScale, ShapeElement SrcElement, ElementStream DstElementStream)
        {
            if (SrcCanvasScale == null || SrcElement == null || DstElementStream == null)
            {
                return false;
            }

            // The arrays are sized from Data, so the stored points are the element's current Data
            // values, not OrgData.
            DstElementStream.PlotDataX = new double[SrcElement.Data.Count];
            DstElementStream.PlotDataY = new double[SrcElement.Data.Count];

            // Example: a four-point arc stores points 0 and 1 exactly as they are in Data and maps
            // only points 2 and 3 through GetCanvasToPlotX/Y, while a four-point line maps all
            // four.
            if (SrcElement.Type == ShapeElementType.enArc)
            {
                // 円弧は中心と、X軸上の１点とY軸上の１点が座標情報
                for (int i = 0; i < SrcElement.Data.Count; i++)
                {
                    DstElementStream.PlotDataX[i] = SrcElement.Data[i].X;
                    DstElementStream.PlotDataY[i] = SrcElement.Data[i].Y;
                }

                // Indices 2 and 3 are overwritten after the raw copy, so an arc needs at least
                // four points; with fewer these lines throw IndexOutOfRangeException.
                DstElementStream.PlotDataX[2] = SrcCanvasScale.GetCanvasToPlotX(DstElementStream.PlotDataX[2]);
                DstElementStream.PlotDataY[2] = SrcCanvasScale.GetCanvasToPlotY(DstElementStream.PlotDataY[2]);
                DstElementStream.PlotDataX[3] = SrcCanvasScale.GetCanvasToPlotX(DstElementStream.PlotDataX[3]);
                DstElementStream.PlotDataY[3] = SrcCanvasScale.GetCanvasToPlotY(DstElementStream.PlotDataY[3]);
            }
            else
            {
                for (int i = 0; i < SrcElement.Data.Count; i++)
                {
                    DstElementStream.PlotDataX[i] = SrcCanvasScale.GetCanvasToPlotX(SrcElement.Data[i].X);
                    DstElementStream.PlotDataY[i] = SrcCanvasScale.GetCanvasToPlotY(SrcElement.Data[i].Y);
                }
            }
            return true;
        }
        #endregion
    }
}
