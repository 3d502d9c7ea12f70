using System;
using System.Collections.Generic;

namespace BradeRo
{

    /// <summary>
    /// 图形提示流
    /// </summary>
    [Serializable]
    public class ShapeTipStream
    {
        /// <summary>
        /// Id <para>参考<see cref="ShapeObject.Id"/></para>
        /// </summary>
        public int Id = 0;

        /// <summary>
        /// 索引
        /// </summary>
        public int Index = 0;

        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName = "";

        /// <summary>
        /// 提示名
        /// </summary>
        public string TipName = "";

        /// <summary>
        /// 数据
        /// </summary>
        public ShapeTip TipData = new ShapeTip();

        /// <summary>
        /// 性质
        /// </summary>
        public ShapeObjectProperty ObjectProperty = new ShapeObjectProperty();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShapeTipStream()
        {

        }
    }

    /// <summary>
    /// 图形提示集合流
    /// </summary>
    [Serializable]
    public class ShapeTipsStream
    {
        /// <summary>
        /// 提示流
        /// </summary>
        public List<ShapeTipStream> TipsData = new List<ShapeTipStream>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShapeTipsStream()
        {

        }
    }

    /// <summary>
    /// 图形对象流 <para>借助序列化 和反序列化 保存数据</para>
    /// </summary>
    [Serializable]
    public class ShapeObjectsStream
    {
        /// <summary>
        /// 连接集合
        /// </summary>
        public List<ShapeConnectInfo> Connect = new List<ShapeConnectInfo>();

        /// <summary>
        /// 图形对象集合
        /// </summary>
        public List<ShapeTipsStream> ObjectData = new List<ShapeTipsStream>();
    }
}
