/*
 * Keeps a list of ShapeConnectInfo records, each linking a mark on one shape (MyInfo) to a point
 * on another shape (OtherInfo), plus a work object that is not serialized and is used only to draw
 * connection markers. Draw collects dot elements for the tip marks and the mouse position into one
 * ShapeTip on the work object, and Erase acts only after a successful Draw. Add appends records
 * and writes each other-end point into the target object's connect element, storing that point's
 * position in OtherIndex. Remove and SetMyInfo delete such points and shift the OtherIndex of the
 * remaining records on the same tip, so that SetOtherInfo, SetMyInfo and UpdateInfo can keep
 * record coordinates and shape data in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BradeRo
{
    /// <summary>
    /// 图形 : 连接
    /// </summary>
    [Serializable]
    public class ShapeConnect
    {
        /// <summary>
        /// 工作图形
        /// </summary>
        [NonSerialized]
        private ShapeObject? gWorkObject = null;

        /// <summary>
        /// 显示 标记
        /// </summary>
        private bool gVisibled = false;

        /// <summary>
        /// 数据
        /// </summary>
        private readonly List<ShapeConnectInfo> gData = new List<ShapeConnectInfo>();


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShapeConnect()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="WorkObject"> 工作图像 </param>
        public ShapeConnect(ShapeObject WorkObject)
        {
            // Only the work object is set; gData keeps its own empty list.
            gWorkObject = WorkObject;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="WorkObject"> 工作图像 </param>
        /// <param name="Data"> 数据 [ 已复制 ] </param>
        public ShapeConnect(ShapeObject WorkObject, List<ShapeConnectInfo>? Data)
        {
            gWorkObject = WorkObject;
            if (Data != null)
            {
                // The field takes the list returned by Utility_List.Copy; when Data is null it
                // keeps its initial empty list.
                gData = Utility_List<ShapeConnectInfo>.Copy(Data);
            }
        }

        #endregion


        #region 复制 清除

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns> 克隆对象 </returns>
        public ShapeConnect Clone()
        {
            // gWorkObject is marked NonSerialized, and it is also cleared explicitly on the clone.
            var item = Utility_Object.DeepClone(this);
            // Only the constructors assign gWorkObject, so Draw on the clone returns false and
            // Erase on it does nothing.
            item.gWorkObject = null;
            return item;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Dropping the work object here also disables Draw and Erase for this instance,
            // because no method other than a constructor sets it again.
            gData.Clear();
            gWorkObject = null;
            gVisibled = false;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public List<ShapeConnectInfo> GetData()
        {
            // Returns the live list, so changes made by the caller affect the records that every
            // other method reads and updates.
            return gData;
        }

        #endregion

        #region 绘制 擦除

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="Info"> 信息 </param>
        /// <param name="Tip"> 提示 </param>
        /// <returns></returns>
        public bool Draw(ShapeInfo? Info, ShapeTip? Tip)
        {
            // Nothing is drawn and gVisibled is left as it was.
            if (gWorkObject == null || Info == null || Tip == null)
            {
                return false;
            }

            if (gWorkObject.GetShape(out var shape))
            {
                List<ShapeElement> elementList = new List<ShapeElement>();
                // The shape's tips are cleared before the new marker tip is added, so a failure
                // further down leaves the shape cleared but without the new markers.
                shape.ClearTip();

                // The pen size is scaled by the DPI factor and truncated; for example, size 6 at
                // scale 1.5 gives 9 and at scale 1.25 gives 7.
                int dotSize = (int)(ShapePen_ConnectMarkTip.Size * AppInfo.AppSetting.DpiScale());
                for (int i = 0; i < Tip.Elements.Count; i++)
                {
                    // Connect-type elements get no markers. ElementsMark is read with the same
                    // index i as Elements, so both lists must have at least as many entries.
                    if (Tip.Elements[i].Type != ShapeElementType.enConnect)
                    {
                        foreach (var item in Tip.ElementsMark[i].MarkCenter)
                        {
                            if (!ShapeElement_Connect.GetData(ShapePen_ConnectMarkTip.Type, dotSize, ShapePen_ConnectMarkTip.Pen, false, new DblPoint(item), out var element))
                            {
                                // One failed marker aborts the whole draw and returns false before
                                // shape.AddData runs.
                                return false;
                            }

                            elementList.AddRange(element!);
                        }
                    }
                }

                // Connection marks use the same pen and size as the element marks above.
                foreach (var item in Tip.ConnectMark)
                {
                    foreach (var item2 in item.MarkCenter)
                    {
                        if (!ShapeElement_Connect.GetData(ShapePen_ConnectMarkTip.Type, dotSize, ShapePen_ConnectMarkTip.Pen, false, new DblPoint(item2), out var element))
                        {
                            return false;
                        }

                        elementList.AddRange(element!);
                    }
                }

                // The mouse marker uses its own pen and size and is added last, at Info.Data.
                dotSize = (int)(ShapePen_ConnectMarkMouse.Size * AppInfo.AppSetting.DpiScale());
                if (!ShapeElement_Connect.GetData(ShapePen_ConnectMarkMouse.Type, dotSize, ShapePen_ConnectMarkMouse.Pen, false, new DblPoint(Info.Data), out var element1))
                {
                    return false;
                }

                elementList.AddRange(element1!);
                // Every marker goes into a single ShapeTip, so the shape gains exactly one tip per
                // successful call.
                var connectTip = new ShapeTip(elementList);
                shape.AddData(connectTip);

                // Bounds are set after the tip is added and before drawing, so the image covers
                // the new markers.
                gWorkObject.SetBounds();

                gWorkObject.DrawImage(ShapeDrawStatus.enNormal);
                gWorkObject.BringToFront();

                // Only this path sets the flag to true, and only Clear sets it back to false, so
                // repeated Erase calls keep erasing.
                gVisibled = true;

                return true;

            }

            // The work object had no shape to draw on.
            return false;
        }

        /// <summary>
        /// 擦除
        /// </summary>
        public void Erase()
        {
            if (gWorkObject == null)
            {
                return;
            }

            // Skips erasing when Draw has not succeeded since construction or the last Clear.
            if (gVisibled)
            {
                gWorkObject.EraseImage();
            }
        }

        #endregion

        #region 数据操作

        /// <summary>
        /// 移除 
        /// </summary>
        /// <param name="Shapes"> 图形 将删除所有的元素 </param>
        /// <param name="Index"> 索引 [6] [Tip可变] </param>
        /// <returns></returns>
        public bool Remove(List<ShapeTips?> Shapes, List<List<bool>> Index)
        {
            // An empty Index returns false without touching gData.
            if (Shapes == null || Index == null || Index.Count == 0)
            {
                return false;
            }

            var isOk = true;
            var removeData = new List<ShapeConnectInfo>();
            for (int i = 0; i < gData.Count; i++)
            {
                // Ids 3 to 8 map to rows 0 to 5 of Index and Shapes; for example, Id 5 with Tip 2
                // reads Index[2][2]. Ids outside that range, or tips beyond a row's length, are
                // out of bounds.
                int myShapeIndex = gData[i].MyInfo.Index.Id - 3;  // Id[3...8]]
                int myTipIndex = gData[i].MyInfo.Index.Tip;       // TipIndex[0...]
                int otherShapeIndex = gData[i].OtherInfo.Index.Id - 3; // Id[3...8]]
                int otherTipIndex = gData[i].OtherInfo.Index.Tip; // TipIndex[0...]
                // A record is removed when the tip at either of its ends is flagged.
                if (Index[myShapeIndex][myTipIndex] || Index[otherShapeIndex][otherTipIndex])
                {
                    // Only the other-end point is deleted from the shape. A failure clears isOk,
                    // but the record is still removed from gData.
                    if (!Remove(Shapes[otherShapeIndex]!, gData[i]))
                    {
                        isOk = false;
                    }

                    // Records are collected and removed after the loop so that the loop's index
                    // over gData stays valid.
                    removeData.Add(gData[i]);
                }
            }

            foreach (var item in removeData)
            {
                gData.Remove(item);
            }

            return isOk;
        }

        /// <summary>
        /// 移除 
        /// </summary>
        /// <param name="Shape"> 图形 </param>
        /// <param name="Info"> 其他信息 </param>
        /// <returns></returns>
        private bool Remove(ShapeTips? Shape, ShapeConnectInfo? Info)
        {
            if (Shape == null || Info == null)
            {
                return false;
            }

            // The tip is looked up by the other end's tip index, because that end holds the
            // connection points.
            if (!Shape.GetTip(Info.OtherInfo.Index.Tip, out var tip))
            {
                return false;
            }

            var isFind = false;
            int findTipIndex;
            // Only the first connect-type element in the tip is used as the holder of connection
            // points.
            for (findTipIndex = 0; findTipIndex < tip!.Elements.Count; findTipIndex++)
            {
                if (tip.Elements[findTipIndex].Type == ShapeElementType.enConnect)
                {
                    isFind = true;

                    break;
                }
            }
            if (!isFind)
            {
                return false;
            }

            // Deletes the point at OtherIndex from that element.
            tip.RemoveData(findTipIndex, Info.OtherIndex);

            // Records on the same other Id and tip whose OtherIndex is above the removed one move
            // down by one to stay aligned; for example, removing index 1 turns 0, 2, 3 into 0, 1,
            // 2. The removed record itself is left in gData for the caller to delete.
            var findResult = gData.FindAll(x => x.OtherInfo.Index.Id == Info.OtherInfo.Index.Id && x.OtherInfo.Index.Tip == Info.OtherInfo.Index.Tip);
            foreach (var item in findResult)
            {
                if (item.OtherIndex > Info.OtherIndex)
                {
                    item.OtherIndex--;
                }
            }

            return true;
        }

        /// <summary>
        /// 添加 
        /// <para>其他点 不保存 结果 需要 获取 ConnectInfo 的 OtherIndex </para>
        /// </summary>
        /// <param name="TargetObject"> 对应的所有的对象 </param>
        /// <param name="ConnectInfo"> 连接信息 </param>
        /// <returns></returns>
        public bool Add(List<ShapeObject> TargetObject, List<ShapeConnectInfo> ConnectInfo)
        {
            if (TargetObject == null || ConnectInfo == null)
            {
                return false;
            }

            // Records are appended first, so the searches below also see earlier records. The
            // check for -1 below skips records that already have a point.
            gData.AddRange(ConnectInfo);

            foreach (var targetObject in TargetObject)
            {
                var result = gData.FindAll(x => x.OtherInfo.Index.Id == targetObject.Id);
                if (result == null || result.Count == 0)
                {
                    continue;
                }

                foreach (var item in result)
                {
                    if (item.OtherIndex != -1)
                    {
                        continue;
                    }

                    // GetConnectElement can fail but still return a tip. In that case a new
                    // connect dot element is created holding just this point, so its OtherIndex is
                    // 0.
                    if (!targetObject.GetConnectElement(item.OtherInfo.Index.Tip, out ShapeTip? tip, out int findElementIndex))
                    {
                        if (tip == null)
                        {
                            // Records appended above stay in gData when this returns false.
                            return false;
                        }

                        var pen = ShapePen_Connect.Pen;
                        var data = new List<DblPoint> { new DblPoint(item.OtherInfo.Data) };
                        if (ShapeElement_Dot.GetData(ShapeElementType.enConnect, pen, false, data, out var element))
                        {
                            tip!.AddData(element!);
                            // If the dot creation fails, OtherIndex stays -1 and the method still
                            // returns true.
                            item.OtherIndex = 0;
                        }
                    }
                    else
                    {
                        tip!.AddData(findElementIndex, item.OtherInfo.Data);
                        // The point is appended, so its index is the last one; for example, an
                        // element that had 3 points now has 4, and OtherIndex becomes 3.
                        item.OtherIndex = tip.Elements[findElementIndex].Data.Count - 1;
                    }
                }
            }



            return true;
        }

        /// <summary>
        /// 设置 其他信息 <para>外部调用</para>
        /// </summary>
        /// <param name="TargetObject"> 对应的所有的对象 </param>
        /// <returns></returns>
        public bool SetOtherInfo(List<ShapeObject> TargetObject)
        {
            if (TargetObject == null)
            {
                return false;
            }

            var isChanged = false;
            foreach (var otherObject in TargetObject)
            {
                // Finds the records whose other end is on this object.
                var result = gData.FindAll(x => x.OtherInfo.Index.Id == otherObject.Id);
                if (result == null || result.Count == 0)
                {
                    continue;
                }

                foreach (var item in result)
                {
                    if (!otherObject.GetConnectElement(item.OtherInfo.Index.Tip, out ShapeTip? tip, out int findElementIndex))
                    {
                        // Any lookup failure or OtherIndex out of range returns false, which looks
                        // the same as "nothing changed". Updates made earlier in the loop remain.
                        return false;
                    }

                    if (item.OtherIndex < 0 || item.OtherIndex >= tip!.Elements[findElementIndex].Data.Count)
                    {
                        return false;
                    }

                    if (item.OtherInfo.Data != tip.Elements[findElementIndex].Data[item.OtherIndex])
                    {
                        // A fresh DblPoint is stored. The method returns true only if at least one
                        // record's point differed from the shape's point.
                        item.OtherInfo.Data = new DblPoint(tip.Elements[findElementIndex].Data[item.OtherIndex]);
                        isChanged = true;
                    }
                }
            }

            return isChanged;
        }

        /// <summary>
        /// 设置 图形信息 <para>外部调用</para>
        /// </summary>
        /// <param name="TargetObject"> 对应的所有的对象 </param>
        /// <param name="_Id"> 发生改变的对象 Id </param>
        /// <returns></returns>
        public bool SetMyInfo(List<ShapeObject> TargetObject, out List<int> _Id)
        {
            if (TargetObject == null)
            {
                _Id = new List<int>();

                return false;
            }

            var isChanged = false;
            var myHaveChangedObject = new List<int>();
            foreach (var myObject in TargetObject)
            {
                var result = gData.FindAll(x => x.MyInfo.Index.Id == myObject.Id);
                if (result == null || result.Count == 0)
                {
                    continue;
                }

                foreach (var info in result)
                {
                    // The tip and the element are looked up by the indices of this record's own
                    // end.
                    if (!myObject.GetTip(info.MyInfo.Index.Tip, out var myTip))
                    {
                        _Id = new List<int>();

                        return false;
                    }

                    if (!myObject.GetElement(info.MyInfo.Index.Tip, info.MyInfo.Index.Element, out var myElement))
                    {
                        _Id = new List<int>();

                        return false;
                    }

                    // Acts only when Mark is inside the element's data and the stored other point
                    // differs from the point at that mark.
                    if (myTip != null && myElement != null &&
                        info.MyInfo.Index.Mark >= 0 && info.MyInfo.Index.Mark < myElement.Data.Count &&
                        info.OtherInfo.Data != myElement.Data[info.MyInfo.Index.Mark])
                    {
                        var otherObject = TargetObject.Find(x => x.Id == info.OtherInfo.Index.Id);
                        if (otherObject == null)
                        {
                            _Id = new List<int>();

                            return false;
                        }

                        if (!otherObject.GetShape(out var otherShape))
                        {
                            _Id = new List<int>();

                            return false;
                        }

                        // With RemoveConnect set and the other object not selected, the connection
                        // is broken instead of followed. gData.Remove is safe here because the
                        // loop runs over the separate list returned by FindAll.
                        if (ShapeConst.RemoveConnect && !otherObject.GetSelect())
                        {
                            if (!Remove(otherShape, info))
                            {
                                _Id = new List<int>();

                                return false;
                            }

                            gData.Remove(info);
                        }
                        else
                        {
                            // Otherwise the own mark moves onto the other point, the tip is
                            // refreshed, and the object Id is recorded.
                            myElement.SetData(info.MyInfo.Index.Mark, info.OtherInfo.Data);
                            myTip.UpdateData();
                            myHaveChangedObject.Add(myObject.Id);
                            isChanged = true;
                        }
                    }
                }
            }

            // Distinct reports each changed object once, even when several of its marks moved.
            // Every failure path returns an empty list.
            _Id = new List<int>(myHaveChangedObject.Distinct());

            return isChanged;
        }

        /// <summary>
        /// 更新信息 <para>外部调用</para>
        /// </summary>
        /// <param name="TargetObject"> 对应的所有的对象 </param>
        public void UpdateInfo(List<ShapeObject> TargetObject)
        {
            // This runs in two passes. The first refreshes the other points from the connect
            // elements using OtherIndex, and the second refreshes the own points by Mark.
            // TargetObject must not be null, and OtherIndex and Mark must lie within the element
            // data, because they are not range-checked here.
            foreach (var info in gData)
            {
                var otherObject = TargetObject.Find(x => x.Id == info.OtherInfo.Index.Id);
                if (otherObject != null)
                {
                    if (otherObject!.GetConnectElement(info.OtherInfo.Index.Tip, out var pTip, out int pFindElementIndex))
                    {
                        info.OtherInfo.Data = pTip!.Elements[pFindElementIndex].Data[info.OtherIndex];
                    }
                }
            }

            foreach (var info in gData)
            {
                // Records whose objects are not in TargetObject, or whose element lookup fails,
                // keep their stored points.
                var myObject = TargetObject.Find(x => x.Id == info.MyInfo.Index.Id);
                if (myObject != null && myObject != null)
                {
                    if (myObject.GetElement(info.MyInfo.Index.Tip, info.MyInfo.Index.Element, out var pElement))
                    {
                        info.MyInfo.Data = pElement!.Data[info.MyInfo.Index.Mark];
                    }
                }
            }
        }

        #endregion
    }
}
