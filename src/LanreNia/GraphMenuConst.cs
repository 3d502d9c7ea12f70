using BradeRo;

namespace LanreNia
{
	/// <summary>
	/// グラフメニューバーの定数
	/// </summary>
	public static class GraphMenuConst
	{
		/// <summary>メニューボタンの高さ比 (文字の高さに対する比)</summary>
		public static readonly double MenuBtnRatioH = MenuButtonConst.ChildRatioH;
		/// <summary>メニューボタンの余白 (フォントサイズに対する比)</summary>
		public const double MenuBtnPadding = 2;
	}
}
