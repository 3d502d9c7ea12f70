/*
 * Drags series out of a graph box as a file. The drag start writes the series to a temporary file,
 * wraps its path in a FileDrop DataObject and builds a cursor from a thumbnail of the series
 * joined to the hand cursor. It then runs DoDragDrop, which blocks until the drag ends. The state
 * in gDragSeriesId, gDragSeries, gDragSeriesFile and gDragSeriesCursor lasts for one drag.
 * CancelSeriesDrag deletes the file and resets that state after the drop or when writing fails.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using BradeRo;
using static BradeRo.AppInfo;


namespace LanreNia
{
	public partial class GraphCanvas : Panel
	{
		// --- ドラッグ処理
		private void OnSeriesDragStart(object sender, EventArgs e)
		{
			GraphBox trgGBox = (GraphBox)sender;

			gDragSeriesId = ((GraphBox)sender).Id;

			//--- ドラッグデータの取得
			GraphBox.EventArgsEx trgEX = (GraphBox.EventArgsEx)e;
			// An empty selection clears the args' GraphData and ends before any file is written.
			if(trgEX.GraphData == null || trgEX.GraphData.Count == 0){ trgEX.GraphData = null; return; }
			gDragSeries = trgEX.GraphData;

			//--- ドラッグファイルの作成(ファイル名：系列名＋各サブタイトル)
			string fileName = TemporaryFolder.GetPath() + "\\" + trgGBox.Series.MainTitle;
			foreach(GraphData item in gDragSeries){ fileName = fileName + "_" + item.SubTitle; }
			gDragSeriesFile = fileName + "." + Utility.GetExtensionStr(GraphInfo.DragOutFile);
			if (WriteFile(gDragSeriesFile, trgEX.GraphData) == false){ CancelSeriesDrag(); trgEX.GraphData = null; return; }

			//--- ドラッグ用データの作成
			string[] s = new string[] { gDragSeriesFile };
			DataObject drag = new DataObject(DataFormats.FileDrop, s);		// Data of drag

			//--- プレビュー用マウスカーソルの表示
			Cursor.Current = AppResource.GetHandGripCursor((double)AppSetting.DpiScale());

			//--- ドラッグ用カーソルの作成
			int x = 0, y = 0;
			Bitmap hand = CustomCursor.CaptureCursor(ref x, ref y);
			int scale = 1;
			// A color cursor counts as scale 2, which halves the hand width used in the layout
			// below.
			if (AppResource.ColorCursor){ scale = 2; }
			int thumW = (int)(100 * AppSetting.DpiScale());
			int thumH = (int)(50 * AppSetting.DpiScale());
			Bitmap source = new Bitmap(thumW, thumH);
			Graphics g = Graphics.FromImage(source);

			// The thumbnail leaves room on the right for the hand. At DPI scale 1.0 with a
			// 32-pixel hand and scale 1, magX maps the box width onto 100 - 32 = 68 pixels, while
			// magY maps the full height onto 50.
			double magX = (double)(thumW - (hand.Width / scale)) / (double)trgGBox.Width;
			double magY = (double)thumH / (double)trgGBox.Height;
			Rectangle drawRegion = new Rectangle(0, 0, thumW - (hand.Width / scale) - 1, thumH - 1);
			Pen edgePen = new Pen(new SolidBrush(gDragSeries[0].LineColor), 1.0f);
			edgePen.DashStyle = DashStyle.Dash;
			SolidBrush backBrush = new SolidBrush(CommonColor.Graph_ThumbnailBackColor);
			g.FillRectangle(backBrush, drawRegion);

			foreach(GraphData item in gDragSeries)
			{
				item.DataChanged = true;
				item.DrawThumbnail(g, magX, magY, drawRegion);
			}
			g.DrawRectangle(edgePen, drawRegion);

			//--- ドラッグ用カーソルの作成
			g.Dispose();
			edgePen.Dispose();
			backBrush.Dispose();
			// The hand is laid over the thumbnail so that its hot spot x lands at the region's
			// right edge. The cursor's hot spot is then set to drawRegion.Width and y to match.
			Utility.SpriteBitmap(source, hand, drawRegion.Width - x, 0);
			if (gDragSeriesCursor != null){ gDragSeriesCursor.Dispose(); }
			x = drawRegion.Width;
			gDragSeriesCursor = CustomCursor.CreateCursor(source, x, y);
			Cursor.Current = gDragSeriesCursor;

			// --- ドラッグ開始
			// A press on a point usually lands on the hint marker, which the pointer-away timer
			// hides during the drag; the box takes the mouse capture so that the button release
			// still ends the drag.
			trgGBox.Capture = true;
			// DoDragDrop returns only when the drag ends, so the CancelSeriesDrag that follows
			// removes the temporary file and cursor whatever the result.
			DoDragDrop(drag, DragDropEffects.All);
			CancelSeriesDrag();
		}
		private void CancelSeriesDrag()
		{
			TemporaryFolder.RemoveFile(gDragSeriesFile);		// 一時ファイルの削除
			if (gDragSeriesCursor != null){ gDragSeriesCursor.Dispose(); };
			gDragSeriesId = -1;
			gDragSeriesCursor = null;
			gDragSeries = null;
			gDragSeriesFile = "";
		}

	}
}
