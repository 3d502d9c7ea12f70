using System;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// ツールバー表示ユーティリティ (イベントの接続)
    /// </summary>
    public partial class Utility_ToolsBar<T> where T : IToolOwner<T>, IDisposable
    {
        //
        //  AddEvent (Utility_ToolBar)
        //
        /// <summary>
        /// ツールバーのマウス・キーイベントを所有者へ接続
        /// </summary>
        private void AddEvent(Utility_ToolBar Bar, T Owner)
        {
            Bar.MouseDownEx += Owner.OnToolDown;
            Bar.MouseMoveEx += Owner.OnToolMove;
            Bar.MouseUpEx += Owner.OnToolUp;
            Bar.MouseWheelEx += Owner.OnToolWheel;
            Bar.MoveByKey += Owner.OnToolMoveByKey;
            Bar.KeyDownEx += Owner.OnToolKeyDownEx;
        }

        //
        //  AddEvent (LabelEx)
        //
        /// <summary>
        /// ラベルのマウスイベントを所有者へ接続
        /// </summary>
        private void AddEvent(LabelEx Label, T Owner)
        {
            Label.MouseDownEx += Owner.OnToolDown;
            Label.MouseMoveEx += Owner.OnToolMove;
            Label.MouseUpEx += Owner.OnToolUp;
            Label.MouseWheelEx += Owner.OnToolWheel;
        }

        //
        //  RemoveEvent (Utility_ToolBar)
        //
        /// <summary>
        /// ツールバーのマウス・キーイベントを所有者から切断
        /// </summary>
        private void RemoveEvent(Utility_ToolBar Bar, T Owner)
        {
            Bar.MouseDownEx -= Owner.OnToolDown;
            Bar.MouseMoveEx -= Owner.OnToolMove;
            Bar.MouseUpEx -= Owner.OnToolUp;
            Bar.MouseWheelEx -= Owner.OnToolWheel;
            Bar.MoveByKey -= Owner.OnToolMoveByKey;
            Bar.KeyDownEx -= Owner.OnToolKeyDownEx;
        }

        //
        //  RemoveEvent (LabelEx)
        //
        /// <summary>
        /// ラベルのマウスイベントを所有者から切断
        /// </summary>
        private void RemoveEvent(LabelEx Label, T Owner)
        {
            Label.MouseDownEx -= Owner.OnToolDown;
            Label.MouseMoveEx -= Owner.OnToolMove;
            Label.MouseUpEx -= Owner.OnToolUp;
            Label.MouseWheelEx -= Owner.OnToolWheel;
        }
    }
}
