using BradeRo;

namespace LanreNia
{
	/// <summary>
	/// グラフのツールバー
	/// </summary>
	public static class UtilityToolBarGraph
	{
		/// <summary>
		/// グラフのバーID (Utility_ToolsBar の ID)
		/// </summary>
		public enum GraphBarId
		{
			enEditStart = CommonValue.EditBarV1_Id,
			enEditEnd = CommonValue.EditBarV2_Id
		}
	}
}
