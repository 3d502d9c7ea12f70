/*
 * Moves the tip shapes of a GraphBox (shape-tip regions, connections between shapes and shape
 * object properties) to and from the GraphBoxFile stream arrays used for saving. GetTipStream
 * reads them with GraphBox.GetTips and hands them, with a canvas scale, to GraphBoxFile's writers.
 * SetTipObject runs GraphBoxFile's readers, passes each non-empty region list through
 * GraphBoxFile.GetPlotToCanvas, and then installs the result with GraphBox.SetObject. In both
 * directions a null scale argument means the scale from the box's own Series.GetCanvasScaleRef is
 * used instead.
 */
using System.Collections.Generic;

using BradeRo;

namespace LanreNia
{
    public static class UtilityGraphTip
    {
        #region Static

        #region Public
        // GraphBox의 툴팁정보를 스트림으로 가져옴 + 스트림 정보 기본좌표체계변경
        public static bool GetTipStream(GraphPanel SrcGraphPanel, AreaScale? SrcCanvasScale, out GraphBoxFile.ConnectStream[]? DstConnectStream, out GraphBoxFile.ShapeObjStream[]? DstShapeObjStream)
        {
            // Panel overload: forwards the panel's GraphBox with the same scale and outputs.
            return GetTipStream(SrcGraphPanel.GraphBox, SrcCanvasScale, out DstConnectStream, out DstShapeObjStream);
        }
        public static bool GetTipStream(GraphBox SrcGraphBox, AreaScale? SrcCanvasScale, out GraphBoxFile.ConnectStream[]? DstConnectStream, out GraphBoxFile.ShapeObjStream[]? DstShapeObjStream)
        {
            // A null box or a failed GetTips leaves both outputs null and returns false, and
            // nothing is written.
            if (SrcGraphBox == null)
            {
                DstConnectStream = null;
                DstShapeObjStream = null;
                return false;
            }

            if (SrcGraphBox.GetTips(out List<List<ShapeTip>>? _ShapeObj_Region, out List<ShapeConnectInfo>? _Connect, out List<ShapeObjectProperty>? _ObjectProperty) == false)
            {
                DstConnectStream = null;
                DstShapeObjStream = null;
                return false;
            }

            // With no scale given, the scale is taken from the box's Series, so callers can pass
            // only a box.
            if (SrcCanvasScale == null)
            {
                return GetTipStream(SrcGraphBox.Series.GetCanvasScaleRef(), _Connect, _ObjectProperty, _ShapeObj_Region, out DstConnectStream, out DstShapeObjStream);
            }
            return GetTipStream(SrcCanvasScale, _Connect, _ObjectProperty, _ShapeObj_Region, out DstConnectStream, out DstShapeObjStream);
        }
        /// <summary>
        /// Does the actual writing: connections need no scale, while the shape writer takes the
        /// scale along with the regions and properties. It returns true whatever the writers
        /// produce.
        /// </summary>
        private static bool GetTipStream(AreaScale CanvasScale, List<ShapeConnectInfo>? SrcConnect, List<ShapeObjectProperty>? SrcObjectProperty, List<List<ShapeTip>>? SrcShapeObj, out GraphBoxFile.ConnectStream[]? DstConnectStream, out GraphBoxFile.ShapeObjStream[]? DstShapeObjStream)
        {
            GraphBoxFile.Write_Connect(SrcConnect, out DstConnectStream);
            GraphBoxFile.Write_ShapeObjStream(CanvasScale, SrcShapeObj, SrcObjectProperty, out DstShapeObjStream);
            return true;
        }

        //스트림 정보를 GraphBox의 툴팁정보로 설정함 + 스트림 정보 좌표체계변경
        public static bool SetTipObject(GraphPanel SrcGraphPanel, AreaScale? SrcCanvasScale, GraphBoxFile.ConnectStream[]? SrcConnectStream, GraphBoxFile.ShapeObjStream[]? SrcShapeObjStream)
        {
            return SetTipObject(SrcGraphPanel.GraphBox, SrcCanvasScale, SrcConnectStream, SrcShapeObjStream);
        }
        public static bool SetTipObject(GraphBox SrcGraphBox, AreaScale? SrcCanvasScale, GraphBoxFile.ConnectStream[]? SrcConnectStream, GraphBoxFile.ShapeObjStream[]? SrcShapeObjStream)
        {
            // Returns false only for a null box or a failed conversion; otherwise it returns true.
            if (SrcGraphBox == null)
            {
                return false;
            }

            //툴팁 정보 스트림을 객체로 변환
            if (GetTipObject(SrcConnectStream, SrcShapeObjStream, out List<ShapeConnectInfo>? _Connect, out List<ShapeObjectProperty>? _ObjectProperty, out List<List<ShapeTip>>? _ShapeObj_Region) == false)
            {
                return false;
            }

            // With no regions the method returns true before SetObject, so the box is left
            // unchanged even if the streams held connections or properties.
            if (_ShapeObj_Region == null || _ShapeObj_Region.Count == 0)
            {
                return true;
            }

            foreach (List<ShapeTip>? RegionObj in _ShapeObj_Region)
            {
                if (RegionObj == null || RegionObj.Count == 0)
                {
                    continue;
                }

                // Each region is converted with the caller's scale, or with the box's Series scale
                // when none is given. A region whose conversion reports false is not removed and
                // still goes to SetObject.
                if (SrcCanvasScale == null)
                {
                    if (GraphBoxFile.GetPlotToCanvas(SrcGraphBox.Series.GetCanvasScaleRef(), RegionObj) == false)
                    {
                        continue;
                    }
                }
                else
                {
                    if (GraphBoxFile.GetPlotToCanvas(SrcCanvasScale, RegionObj) == false)
                    {
                        continue;
                    }
                }
            }

            // Regions, connections and properties go to the box together, after every region has
            // been through the conversion.
            SrcGraphBox.SetObject(_ShapeObj_Region, _Connect, _ObjectProperty);
            return true;
        }
        /// <summary>
        /// Stream-to-object counterpart of the private GetTipStream: reads connections and shape
        /// objects with the Type1 readers and always returns true.
        /// </summary>
        private static bool GetTipObject(GraphBoxFile.ConnectStream[]? SrcConnectStream, GraphBoxFile.ShapeObjStream[]? SrcShapeObjStream, out List<ShapeConnectInfo>? DstConnect, out List<ShapeObjectProperty>? DstObjectProperty, out List<List<ShapeTip>>? DstShapeTips)
        {
            GraphBoxFile.Read_Connect_Type1(SrcConnectStream, out DstConnect);
            GraphBoxFile.Read_ShapeObj_Type1(SrcShapeObjStream, out DstObjectProperty, out DstShapeTips);
            return true;
        }
        #endregion

        #endregion
    }
}
