/*
 * Holds the graph canvas's starting axis sizes, the switch that leaves tool movement to the
 * canvas, the clipboard row limit and a title watermark picked by display language.
 */
using BradeRo;

namespace LanreNia
{
	/// <summary>
	/// グラフキャンバスの定数
	/// </summary>
	public static class GraphCanvasConst
	{
		/// <summary>X軸領域の高さ (初期値、描画時に再計算)</summary>
		public const int AxisX_Height = 40;
		/// <summary>Y軸領域の幅 (初期値、描画時に再計算)</summary>
		public const int AxisY_Width = 60;
		/// <summary>計測バー・カーソルが自分で移動するか (false: キャンバスが同期・近傍点・スクロール・キー移動を行う)</summary>
		public const bool ToolMoveEnabled = false;
		/// <summary>クリップボードのデータ確認で解析する最大行数</summary>
		public const int ClipboardCheckMax = 100;

		/// <summary>タイトル欄が空の時の透かし文字</summary>
		public static string WatermarkText { get { return gWatermarkText[CanvasMenu.LanguageIndex]; } }
		/// <summary>
		/// CanvasMenu.LanguageIndex selects the entry, so index 0 gives the Japanese text and 1 the
		/// English. Any other index throws IndexOutOfRangeException when WatermarkText is read.
		/// </summary>
		private static readonly string[] gWatermarkText = new string[] { "ﾀｲﾄﾙ", "Title" };
	}
}
