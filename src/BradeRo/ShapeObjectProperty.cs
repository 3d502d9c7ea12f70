/*
 * Holds per-shape switches for grouping, selection and connectors, plus the pen hit-test mode; the
 * flags default to true and the mode to enTipFrame, and Clone returns the copy made by
 * Utility_Object.DeepClone.
 */
using System;

namespace BradeRo
{
	/// <summary>
	/// Shape属性
	/// </summary>
	[Serializable]
	public class ShapeObjectProperty : IClone<ShapeObjectProperty>
	{
		// グループを許可する
		public bool GroupEnable = true;
		// 選択可能を許可する
		public bool Selectable = true;
		// コネクタを許可する
		public bool Connectable = true;
		// ペンの当たり判定方法
		public ShapeSelectMode SelectMode = ShapeSelectMode.enTipFrame;

		public ShapeObjectProperty() { }

		/// <summary>
		/// SelectMode is not a parameter here and keeps its field default, enTipFrame.
		/// </summary>
		public ShapeObjectProperty(bool _GroupEnable, bool _Selectable, bool _Connectable)
		{
			GroupEnable = _GroupEnable;
			Selectable = _Selectable;
			Connectable = _Connectable;
		}

		public ShapeObjectProperty Clone()
		{
			return Utility_Object.DeepClone(this)!;
		}
	}
}
