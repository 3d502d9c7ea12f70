/*
 * Runs per-panel conversions (binarize, log, FFT, sound, wavelet, filter, math, decimate, area) on
 * the targeted graph panels, then refreshes titles, status, the synced X scale and layout through
 * Convert_End. Also handles edge scrolling when the mouse leaves a panel, and uses a WinForms
 * timer that polls the cursor to set each panel's out-of-area hide flag. Loading from files or the
 * clipboard builds GraphSeries, gives them a default canvas scale, aligns synced series to a
 * shared X range and only then registers them and places their shape objects. The state shared
 * across methods is gGraphPanel with gStyle indexed in parallel, gTitlePanel matched by Id, and
 * gTimer. Writing sends CSV, TSV or a bitmap to the clipboard, or data to a file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using BradeRo;

namespace LanreNia
{
	public partial class GraphCanvas : Panel
	{
		#region メソッド
		//===========================================
		// メソッド
		//===========================================
		/// <summary>
		/// プロットデータを２値化（２値化データを２値化）
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_BinaryTrialgle(GraphBox Sender)
		{
			// Each conversion helper below follows the same pattern. It resolves the target
			// panels, converts each one and collects one tip per panel. It stops at the first
			// failing panel and returns false without calling Convert_End, so no panel gets its
			// title, status or scale refreshed.
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// The conversion type is fixed here rather than taken from a caller.
				if (!gp.Convert_BinaryTrialgle(GraphConvertType.enBinaryTriangle, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータを２値化
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_BinaryInvert(GraphBox Sender)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// The type is fixed to enBinaryInvert, as above.
				if (!gp.Convert_BinaryInvert(GraphConvertType.enBinaryInvert, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータを２値化（大津）
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_BinaryAccum(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// Unlike the two binarize helpers above, the caller chooses the exact type
				// variant.
				if (!gp.Convert_BinaryAccum(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータを対数化
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Log(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// The Type from the caller is forwarded unchanged to every selected panel.
				if (!gp.Convert_Log(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータをＦＦＴ変換
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Fft(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// Each panel converts its own series; tips stay in panel order for Convert_End.
				if (!gp.Convert_Fft(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータをサウンド変換
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Sound(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// Same flow as the other helpers; only the panel method differs.
				if (!gp.Convert_Sound(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータをウェーブレット変換
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Wavelet(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// A failure in any panel aborts the whole batch with false.
				if (!gp.Convert_Wavelet(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータをフィルター変換
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Filter(GraphBox Sender, GraphConvertType Type, string ExtraType)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// ExtraType is forwarded as is, together with Type, to every panel.
				if (!gp.Convert_Filter(Type, ExtraType, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータを数学処理
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Math(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// Same per-panel loop; the tip order must match select for Convert_End.
				if (!gp.Convert_Math(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// 数学処理終了時イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnConvert_Math_Arithmetic(object sender, EventArgs e)
		{
			// シリーズメニューを表示
			this.ShowFormInfo(GraphInfoMenu.MenuSeries);
		}

		/// <summary>
		/// プロットデータ間引き
		/// </summary>
		/// <param name="Sender"></param>
		/// <returns></returns>
		private bool Convert_Decimate(GraphBox Sender, GraphConvertType Type)
		{
			List<GraphPanel> select;

			// ターゲットのグラフを取得する
			if (!this.GetConvertTarget(Sender, out select)) { return false; }

			// 変換
			List<GraphTip> removeTips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip tip;
				// Decimation uses the same collect-then-finish flow as the other conversions.
				if (!gp.Convert_Decimate(Type, out tip)) { return false; }
				removeTips.Add(tip);
			}

			// 変換終了処理
			this.Convert_End(select, removeTips);

			return true;
		}

		/// <summary>
		/// プロットデータを指定範囲で変換(ポインターからの操作)
		/// </summary>
		/// <param name="Type"></param>
		/// <returns></returns>
		public bool Convert_Area(GraphConvertType Type)
		{
			// 選択したエリアのみを返す
			List<GraphPanel> select = this.GetSelectedArea();
			// A null selection fails. An empty list still reaches Convert_End with two empty lists
			// and returns true.
			if (select == null) { return false; }

			List<GraphTip> tips = new List<GraphTip>();
			foreach (GraphPanel gp in select)
			{
				GraphTip vtip;
				// Each panel converts only its selected area and returns a tip, which is added at
				// the same index as the panel.
				if (!gp.Convert_Area(Type, out vtip)) { return false; }
				tips.Add(vtip);
			}

			this.Convert_End(select, tips);

			return true;
		}

		/// <summary>
		/// プロットデータを指定範囲で変換(ポインターからの操作)
		/// </summary>
		/// <param name="Type"></param>
		/// <returns></returns>
		public bool Convert_AreaDirect(GraphConvertType Type)
		{
			// 選択したエリアのみを返す
			List<GraphPanel> select = this.GetSelectedArea();
			if (select == null) { return false; }

			// Unlike Convert_Area, no tips are collected and Convert_End is not called, so titles,
			// status and the synced scale are not refreshed here.
			foreach (GraphPanel gp in select)
			{
				if (!gp.Convert_AreaDirect(Type)) { return false; }
			}

			return true;
		}

		/// <summary>
		/// 変換終了処理
		/// </summary>
		/// <param name="GraphPanel"></param>
		/// <param name="RemoveTips"></param>
		private void Convert_End(List<GraphPanel> GraphPanel, List<GraphTip> RemoveTips)
		{
			// Requires RemoveTips to be index-aligned with GraphPanel and at least as long,
			// because the final loop reads RemoveTips[i] for each panel.
			List<GraphSeries> sync = new List<GraphSeries>();
			foreach (GraphPanel gp in GraphPanel)
			{
				// タイトルを変更
				TitlePanel tp = gTitlePanel.Find(x => x.Id == gp.Id);
				// The title panel is looked up by the graph's Id. The result of Find may be null
				// and is passed to SetSubTitle unchecked.
				SetSubTitle(tp, gp);
				SetStatus(gp, false);

				// キャンバススケールを再設定
				sync.AddRange(new List<GraphSeries>() { gp.Series });
			}

			// The converted series are passed both as targets and as exclusions. They are
			// therefore aligned to the X range of the other synced panels. If none remain, or the
			// range cannot be read, they are aligned among their own synced members instead.
			if (!SetCanvasPlotToSyncGraph(sync, sync))
			{
				SetCanvasPlotToMySelf(sync);
			}

			// Layout runs after scaling so panels are placed with their new canvas ranges.
			this.SetLayoutWithUnVisibled(GraphPanel);

			// 不要な「追加ツールチップ」を削除
			for (int i = 0; i < GraphPanel.Count; i++)
			{
				// Each panel's collected tip is handed back to that same panel with a freshly
				// created AreaScale.
				GraphPanel[i].AddTip(RemoveTips[i], new AreaScale());
			}
		}

		/// <summary>
		/// タイトルパネルの途中変更イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTitlePanelChanged(object sender, EventArgs e)
		{
			// The sender is assumed to be a TitlePanel; any other type throws on the cast.
			int senderId = ((TitlePanel)sender).Id;
			string title = ((TitlePanel)sender).Text;
			List<string> subs = ((TitlePanel)sender).GetTextItem();

			GraphPanel gp = gGraphPanel.Find(x => x.Id == senderId);
			// Without a matching panel the method returns before process timing starts, so start
			// and end stay paired.
			if (gp == null) { return; }

			// 処理時間計測
			AppInfo.AppSetting.SetProcessStart("TitlePanelChanged");

			// オブジェクトプロパティを更新
			gp.MainTitle = title;
			// The title and sub-items are copied onto the panel before the series menu is rebuilt
			// from them.
			gp.SubTitle = subs;

			// メニューを更新
			gFormInfo.SetMenuSeries();

			// 処理時間計測
			AppInfo.AppSetting.SetProcessEnd("TitlePanelChanged");
		}

		/// <summary>
		/// グラフ変化時イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSeries(object sender, EventArgs e)
		{
			GraphBox gb = (GraphBox)sender;
			int senderId = gb.Id;

			// One colour per series index, in series order, so the title panel's items can be
			// coloured by position.
			List<Color> colors = new List<Color>();
			for (int i = 0; i < gb.Series.Count; i++)
			{
				colors.Add(gb.Series.GetLineColor(i));
			}

			TitlePanel tp = gTitlePanel.Find(x => x.Id == senderId);
			// The sender may have no title panel; then nothing is recoloured.
			tp?.SetTextItemColor(colors);
		}

		/// <summary>
		/// グラフ削除時イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSeriesRemove(object sender, EventArgs e)
		{
			GraphBox gb = (GraphBox)sender;
			// The whole removal is delegated to RemoveSeries, keyed by the box's Id.
			this.RemoveSeries(gb.Id, -1, true);
		}

		/// <summary>
		/// グラフのＸ方向スクロール
		/// </summary>
		/// <param name="SenderMousePos"></param>
		private bool CanvasScrollH(GraphBox sender, out double Delta, System.Drawing.Point SenderMousePos)
		{
			// Returns false without scrolling when there is no sender or the mouse is still inside
			// it horizontally.
			if (sender == null) { Delta = 0d; return false; }
			// X equal to sender.Width passes this check but matches neither branch below, so
			// nothing moves and true is returned with Delta 0.
			if (0 <= SenderMousePos.X && SenderMousePos.X < sender.Width) { Delta = 0d; return false; }

			Delta = 0d;

			//-------------------------------------
			// 通常表示以外をスクロールさせる
			//-------------------------------------
			double rateX = (double)SenderMousePos.X / (double)sender.Width;					// 比率
			// syncDiff holds the shift taken from the first synced maximized panel. syncChanged
			// then makes later synced panels reuse that shift instead of computing their own.
			double syncDiff = 0d;															// 前後どちらに同期して更にどれだけ(Plot分)移動させるか？
			bool syncChanged = false;														// 前後どちらに同期するか？フラグがONになったら２回目以降は同期の移動量を適用すること

			// 同期しているCanvas全体を計算して移動量と向きを決定
			for (int i = 0; i < this.gGraphPanel.Count; i++)
			{
				// Only maximized panels are scrolled here; the others are handled by the second
				// loop, which excludes maximized panels.
				if (this.gStyle[i] != BoxStyle.enMaximize) { continue; }
				// A synced maximized panel after the first one only follows the shared shift, so
				// synced panels stay in step.
				if (syncChanged && this.gGraphPanel[i].SyncEnabled)
				{
					this.gGraphPanel[i].PlotMoveSync(syncDiff, 0d);
					continue;
				}
				else
				{
					// The mouse offset ratio is mapped onto this panel's width. Example: sender
					// width 400 and mouse X −40 give rateX −0.1; with Graph_Width 600, pos is −60
					// canvas units.
					double pos = rateX * this.gGraphPanel[i].Graph_Width;						// canvas座標での行き先
					//--------
					// 左方向
					//--------
					if (SenderMousePos.X < 0)
					{
						// Left case: Delta is the plot X at the left edge minus the plot X at pos.
						// The panel moves by half of it, so the scroll eases toward the cursor
						// instead of jumping.
						Delta = this.gGraphPanel[i].Series.GetCanvasScaleRef().GetCanvasToPlotX(0);							// 現在位置を取得
						Delta -= this.gGraphPanel[i].Series.GetCanvasScaleRef().GetCanvasToPlotX(pos);						// 移動量を取得
						// Each unsynced maximized panel moves by its own half delta, and its X
						// axis is redrawn.
						this.gGraphPanel[i].PlotMoveSync(Delta / 2, 0);														// 移動(シンクロしていても自分の行き先まで移動)
						this.gGraphPanel[i].DrawAxisX(true);
						if (this.gGraphPanel[i].SyncEnabled)
						{
							// Only a synced panel sets the shared shift; unsynced panels never
							// influence others.
							syncDiff = Delta / 2;
							syncChanged = true;
						} // 行先をセット
					}
					//--------
					// 右方向
					//--------
					else if (SenderMousePos.X > sender.Width)
					{
						// Right case: the same calculation, measured from the right edge
						// (Graph_Width) instead of 0.
						Delta = this.gGraphPanel[i].Series.GetCanvasScaleRef().GetCanvasToPlotX(this.gGraphPanel[i].Graph_Width);	// 現在位置を取得
						Delta -= this.gGraphPanel[i].Series.GetCanvasScaleRef().GetCanvasToPlotX(pos);						// 移動量を取得
						this.gGraphPanel[i].PlotMoveSync(Delta / 2, 0);														// 移動(シンクロしていても自分の行き先まで移動)
						this.gGraphPanel[i].DrawAxisX(true);
						if (this.gGraphPanel[i].SyncEnabled)
						{
							syncDiff = Delta / 2;
							syncChanged = true;
						}																										// 行先をセット
					}
				}
			}

			// Maximize以外の同期
			for (int i = 0; i < this.gGraphPanel.Count; i++)
			{
				// Maximized panels were already moved in the first loop, so only the other styles
				// receive the synced shift here.
				if (this.gStyle[i] != BoxStyle.enMaximize)
				{
					// 同期
					if (syncChanged && this.gGraphPanel[i].SyncEnabled)
					{
						// Synced panels that are not maximized take the shift from the first loop.
						// No shift is applied if no synced maximized panel moved.
						this.gGraphPanel[i].PlotMoveSync(syncDiff, 0);
					}
				}
			}

			// Delta holds the value from the last maximized panel that computed one, or 0 if none
			// did.
			return true;
		}

		/// <summary>
		/// グラフのＹ方向スクロール
		/// </summary>
		/// <param name="SenderMousePos"></param>
		private bool CanvasScrollV(GraphBox sender, out double Delta, System.Drawing.Point SenderMousePos)
		{
			// Vertical scrolling moves only the sender, not any synced panel.
			if (sender == null) { Delta = 0d; return false; }
			// As with X, Y equal to sender.Height gets past this check but moves nothing.
			if (0 <= SenderMousePos.Y && SenderMousePos.Y < sender.Height) { Delta = 0d; return false; }

			Delta = 0d;

			// 送信主をスクロールさせる
			if (SenderMousePos.Y < 0)
			{
				// Delta is the plot Y at the top edge minus the plot Y at the cursor. The sender
				// moves by −Delta/2, easing toward the cursor.
				Delta = sender.Series.GetCanvasScaleRef().GetCanvasToPlotY(0);
				Delta -= sender.Series.GetCanvasScaleRef().GetCanvasToPlotY(SenderMousePos.Y);
				sender.PlotMoveSync(0, -Delta / 2);
				// The axis is looked up as gGraphPanel[sender.Id], which relies on that Id
				// equalling the panel's index in the list.
				this.gGraphPanel[sender.Id].DrawAxisY(true);
			}
			else if (SenderMousePos.Y > sender.Height)
			{
				Delta = sender.Series.GetCanvasScaleRef().GetCanvasToPlotY(sender.Height);
				Delta -= sender.Series.GetCanvasScaleRef().GetCanvasToPlotY(SenderMousePos.Y);
				sender.PlotMoveSync(0, -Delta / 2);
				this.gGraphPanel[sender.Id].DrawAxisY(true);
			}

			return true;
		}

		/// <summary>
		/// マウス場所チェック
		/// </summary>
		private void CheckMousePosition()
		{
			// Counts the panels under the cursor. Panels that do not contain it get OutOfAreaHide
			// set; the panel under it has the flag cleared.
			int cnt = 0;

			for (int i = 0; i < gGraphPanel.Count; i++)
			{
				// The cursor's screen position is converted to this canvas's client coordinates to
				// match panel Bounds.
				if (gGraphPanel[i].Bounds.Contains(this.PointToClient(Cursor.Position)))
				{
					gGraphPanel[i].OutOfAreaHide = false;
					cnt++;
				}
				else
				{
					gGraphPanel[i].OutOfAreaHide = true;
				}
			}

			// 非表示になるタームであれば開始
			if (cnt != 0 && gTimer == null) { this.TimerStart(); }

			// 非表示条件を満たしていない場合終了
			if (cnt == 0 && gTimer != null) { this.TimerStop(); }
		}

		/// <summary>
		/// タイマー開始
		/// </summary>
		private void TimerStart()
		{
			// The null check ensures at most one timer and one Tick handler exist at a time.
			if (this.gTimer == null)
			{
				this.gTimer = new System.Windows.Forms.Timer();
				this.gTimer.Tick += new System.EventHandler(this.OnTimer);
				// gTimerInt sets the polling period in milliseconds, as WinForms Timer.Interval
				// uses.
				this.gTimer.Interval = this.gTimerInt;
				this.gTimer.Start();
			}
		}

		/// <summary>
		/// タイマー停止
		/// </summary>
		private void TimerStop()
		{
			// Can be called when no timer exists. Nulling the field lets TimerStart create a new
			// timer later.
			gTimer?.Stop();
			gTimer?.Dispose();
			gTimer = null;
		}

		/// <summary>
		/// タイマーイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTimer(object sender, EventArgs e)
		{
			// Each tick re-evaluates the cursor, which may also stop this timer.
			this.CheckMousePosition();
		}

		/// <summary>
		/// Recomputes each series' canvas pixel area from the current panel sizes, then refreshes
		/// tips. Panels in styles other than normal or maximized are left unchanged.
		/// </summary>
		private void SetCanvasScaleArea()
		{
			// 複数「Line」が作成されていない場合は、Sync座標の再計算を行わない
			if (gGraphPanel.Count == 0) { return; }

			// グラフエリアの横幅
			int gPanelArea = this.GetGraphAreaWidth();

			for (int i = 0; i < gGraphPanel.Count; i++)
			{
				//-------------
				// １個のグラフ
				//-------------
				if (gStyle[i] == BoxStyle.enNormal)
				{
					// A normal panel takes the shared graph-area width and keeps its current
					// canvas height.
					BradeRo.AreaScale cs = gGraphPanel[i].Series.GetCanvasScaleRef();
					gGraphPanel[i].Series.SetCanvasScaleArea(gPanelArea, cs.Height);
				}
				//-------
				// 最大化
				//-------
				if (gStyle[i] == BoxStyle.enMaximize)
				{
					// A maximized panel uses its own size minus the Y-axis width, and minus the
					// X-axis height when that axis is drawn. Example: 800×500 with axis widths 60
					// and 30 gives 740×470.
					int x = gGraphPanel[i].Width - gAxisY_Width;
					int y = gGraphPanel[i].Height;
					if (gGraphPanel[i].DrawAxisXEnabled) { y -= gAxisX_Height; }
					gGraphPanel[i].Series.SetCanvasScaleArea(x, y);
				}
			}

			// Tips are refreshed after the areas change so that they follow the new scale.
			this.UpdateTip(false);
		}

		/// <summary>
		/// グラフビューエリアの横幅を返す
		/// </summary>
		/// <returns></returns>
		private int GetGraphAreaWidth()
		{
			// Example: Width 800, title width 150 and Y-axis width 50 give 600.
			int ret = this.Width - gTitle_Width - gAxisY_Width;
			// A canvas narrower than the title plus axis yields 1 instead of a negative width.
			// Exactly equal widths still give 0.
			if (this.Width < gTitle_Width + gAxisY_Width) { ret = 1; }
			return ret;
		}

		/// <summary>
		/// 同期対応のプロットに最大Ｘ幅を設定する
		/// </summary>
		/// <param name="CanvasScaleArea">キャンバス座標の再計算要求</param>
		private void SetSyncCanvasScaleToMaxX(bool CanvasScaleArea)
		{
			// Gives every synced series the X range of their combined plot data, unlike
			// SetCanvasPlot, which uses their current canvas ranges.
			List<GraphSeries> sync = new List<GraphSeries>();

			// 同期対象を検索
			foreach (GraphPanel gp in this.gGraphPanel)
			{
				// Only SyncEnabled panels take part.
				if (gp.SyncEnabled) { sync.Add(gp.Series); }
			}

			// 対象がいなければ終了
			if (sync.Count == 0) { return; }

			// プロット最大、最小を取得
			if (Utility_Data.GetPlotMaxMin(sync, out double Max, out double Min, out double Yax, out double Yin))
			{
				// プロットの最大値にグラフを合わせる
				foreach (GraphSeries gl in sync)
				{
					// Only X is changed; each series keeps its own Y scale.
					gl.SetCanvasScaleX(Max, Min);
				}
			}

			// キャンバス座標の再計算
			if (CanvasScaleArea)
			{
				// The areas are recomputed when requested even if the range lookup failed, so
				// pixel sizes still track the panel sizes.
				this.SetCanvasScaleArea();
			}
		}
		#endregion

		#region Method グラフ設定

		#region Method 追加/設定
		/// <summary>
		/// クリップボードを読み込む
		/// </summary>
		/// <returns></returns>
		private bool PasteClipboard()
		{
			// 読み込み
			if (!UtilityGraph.ReadClipboard(out List<string> fileName, out List<GraphData> graphs, new EventHandler(this.RecieveMessage)))
			{
				return false;
			}

			// ファイルからの読み込み
			if (fileName != null)
			{
				// File names take precedence over graph data when the clipboard reader returns
				// both.
				return this.ReadFile(fileName.ToArray());
			}
			// プロットデータの読み込み
			else if (graphs != null)
			{
				// The new panel Ids are not used here.
				return this.AddNewGraph(graphs, out List<int> cid);
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region Method 追加/内・ファイル
		/// <summary>
		/// ファイルを読み込む
		/// </summary>
		/// <param name="FileName">読み込みパス求一覧</param>
		/// <returns>成功:true/失敗:false</returns>
		private bool ReadFile(string[] FileName)
		{
			// ファイルを読み込む(無い項目はnull)
			if (!this.ReadFile(FileName, out List<GraphSeries> gs, out List<List<List<ShapeTip>>> so, out List<List<ShapeConnectInfo>> sc, out List<List<ShapeObjectProperty>> sp))
			{
				// Any file-level failure ends here before graphs are added. Per-file errors inside
				// the loop are skipped instead.
				return false;
			}

			// グラフ追加
			return this.AddNewGraph(gs, so, sc, sp);
		}

		/// <summary>
		/// ファイルを読み込む(データのみ)
		/// </summary>
		/// <param name="FileName">読み込みパス</param>
		/// <returns>成功:true/失敗:false</returns>
		private bool ReadFile(string[] FileName, out List<GraphSeries> ReadData, out List<List<List<ShapeTip>>> ShapeObjs, out List<List<ShapeConnectInfo>> ConnectInfo, out List<List<ShapeObjectProperty>> ShapeObjProperties)
		{
			// Null or empty input fails with all four outputs null. Otherwise the outputs are
			// non-null and true is returned even if no file yields data.
			if (FileName == null || FileName.Length == 0)
			{
				ReadData = null;
				ShapeObjs = null;
				ConnectInfo = null;
				ShapeObjProperties = null;
				return false;
			}

			// The four outputs are parallel: every series added to ReadData gets one entry at the
			// same index in the three shape lists.
			ReadData = new List<GraphSeries>();
			ShapeObjs = new List<List<List<ShapeTip>>>();
			ConnectInfo = new List<List<ShapeConnectInfo>>();
			ShapeObjProperties = new List<List<ShapeObjectProperty>>();
			foreach (string i in FileName)
			{
				// The file type is taken from the extension, via Utility.GetExtension.
				Utility.FileExtension ext = Utility.GetExtension(i);
				if (ext == Utility.FileExtension.enSsg)
				{
					//----------
					// 複数ふくむ
					//----------
					if (GraphBoxFile.ReadFile(i, out List<List<ShapeConnectInfo>> sc, out List<List<ShapeObjectProperty>> sp, out List<List<List<ShapeTip>>> st, out List<List<GraphData>> read) && read != null && read.Count != 0)
					{
						// Empty series inside an SSG file are skipped together with their shape
						// lists, so the lists stay aligned with the series.
						for (int k = 0; k < read.Count; k++)
						{
							// Empty groups inside an SSG file are skipped. sc, sp and st must have
							// at least read.Count entries, because they are indexed with the same
							// k.
							List<GraphData> er = read[k];
							if (er != null && er.Count != 0)
							{
								// Each non-empty group becomes one multi-data series, with its
								// shapes at the same index.
								ReadData.Add(new GraphSeries(er));
								ConnectInfo.Add(sc[k]);
								ShapeObjProperties.Add(sp[k]);
								ShapeObjs.Add(st[k]);
							}
						}
					}
				}
				else if (ext == Utility.FileExtension.enBmp ||
						 ext == Utility.FileExtension.enJpg || 
						 ext == Utility.FileExtension.enPng)
				{
					GraphData data = new GraphData();
					// A bitmap that cannot be set reports ReadBitmapFile and the file is skipped;
					// the error is reported through RecieveMessage.
					if (!data.SetDataRef(new Bitmap(i), GraphType.enGraphNormal, DataType.enDataBitmap))
					{
						GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, GraphError.ReadBitmapFile, null, new EventHandler(this.RecieveMessage));
						continue;
					}
					ReadData.Add(new GraphSeries(new List<GraphData>() { data }));
					// Files without shapes get one-element lists holding null. This keeps the
					// indexes aligned, and AddNewGraph skips null shape entries.
					ConnectInfo.Add(new List<ShapeConnectInfo>() { null });
					ShapeObjProperties.Add(new List<ShapeObjectProperty>() { null });
					ShapeObjs.Add(new List<List<ShapeTip>>() { null });
				}
				else if (
					ext == Utility.FileExtension.enWmv ||
					ext == Utility.FileExtension.enAvi ||
					ext == Utility.FileExtension.enMov ||
					ext == Utility.FileExtension.enMp4)
				{
					GraphData data = new GraphData();
					// A video is set by its path rather than loaded here; a failure reports
					// ReadVideoFile and skips the file.
					if (!data.SetDataRef(i, GraphType.enGraphNormal, DataType.enDataVideo))
					{
						GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, GraphError.ReadVideoFile, null, new EventHandler(this.RecieveMessage));
						continue;
					}
					ReadData.Add(new GraphSeries(new List<GraphData>() { data }));
					ConnectInfo.Add(new List<ShapeConnectInfo>() { null });
					ShapeObjProperties.Add(new List<ShapeObjectProperty>() { null });
					ShapeObjs.Add(new List<List<ShapeTip>>() { null });
				}
				else
				{
					//--------------------
					// 複数パネルのため繰り返し処理
					//--------------------
					// プロット読み込み
					if (!UtilityGraph.ReadFile(i, out List<GraphData> indv, new EventHandler(this.RecieveMessage)) ||
						indv == null || indv.Count == 0) { continue; }

					// Every non-null data item read from a plot file becomes its own single-data
					// series.
					foreach (GraphData id in indv)
					{
						if (id != null)
						{
							ReadData.Add(new GraphSeries(new List<GraphData>() { id }));
							ConnectInfo.Add(new List<ShapeConnectInfo>() { null });
							ShapeObjProperties.Add(new List<ShapeObjectProperty>() { null });
							ShapeObjs.Add(new List<List<ShapeTip>>() { null });
						}
					}
				}
			}

			// Success means only that the input was non-empty; ReadData may still be empty.
			return true;
		}

		/// <summary>
		/// ボックスを含めて新規追加
		/// </summary>
		/// <param name="ReadData"></param>
		/// <param name="ShapeObjs"></param>
		/// <param name="ConnectInfo"></param>
		/// <param name="ShapeObjProperties"></param>
		/// <returns></returns>
		private bool AddNewGraph(List<GraphSeries> ReadData, List<List<List<ShapeTip>>> ShapeObjs, List<List<ShapeConnectInfo>> ConnectInfo, List<List<ShapeObjectProperty>> ShapeObjProperties)
		{
			// Null ReadData is not checked here; the AddNewGraph overload it is passed to rejects
			// it.
			if (ShapeObjs == null || ConnectInfo == null || ShapeObjProperties == null) { return false; }

			// グラフ追加
			if (this.AddNewGraph(ReadData, out List<int> cid))
			{
				// The shape lists are indexed by the same i as cid, so this relies on cid holding
				// one Id per input series in input order.
				for (int i = 0; i < cid.Count; i++)
				{
					// A missing panel aborts with false, but graphs already added stay in place.
					GraphPanel gp = this.gGraphPanel.Find(x => x.Id == cid[i]);
					if (gp == null) { return false; }

					// ボックスデータ存在時は追加
					if (ShapeObjs[i] != null)
					{
						// プロット座標をキャンバス座標に変換
						foreach (List<ShapeTip> st in ShapeObjs[i])
						{
							// Shapes are converted from plot to canvas coordinates using the scale
							// that AddNewGraph has just set. Done before registration, the
							// conversion would use a different scale.
							if (st != null && !GraphBoxFile.GetPlotToCanvas(gp.Series.GetCanvasScaleRef(), st)) { return false; }
						}

						// 再描画するため連結ごと渡して複製する
						gp.GraphBox.SetObject(ShapeObjs[i], ConnectInfo[i], ShapeObjProperties[i]);
					}
				}

				// ステータスを更新
				this.SetStatus();
				// Status is updated once after all shapes are placed.
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 表示グラフを配置する
		/// </summary>
		/// <param name="Graphs">データ</param>
		private bool AddNewGraph(List<GraphData> Graphs, out List<int> Id)
		{
			//--------------
			// エラーチェック
			//--------------
			if (Graphs == null || Graphs.Count == 0)
			{
				// Null or empty input fails with a null Id list.
				Id = null;
				return false;
			}

			// シリーズに変換
			List<GraphSeries> ser = new List<GraphSeries>();
			foreach (GraphData rd in Graphs)
			{
				// Each data item becomes its own single-item series.
				ser.Add(new GraphSeries(new List<GraphData>() { rd }));
			}

			// The resulting Ids come back in the same order as Graphs.
			return this.AddNewGraph(ser, out Id);
		}

		/// <summary>
		/// 表示グラフを配置する
		/// </summary>
		/// <param name="Graphs">データ</param>
		public bool AddNewGraph(List<GraphSeries> Graphs, out List<int> Id)
		{
			//--------------
			// エラーチェック
			//--------------
			if (Graphs == null || Graphs.Count == 0)
			{
				// Same guard as the GraphData overload: the Id list is null on failure.
				Id = null;
				return false;
			}

			// 既定のキャンバス座標を設定
			foreach (GraphSeries gs in Graphs)
			{
				// The default scale comes first; the sync alignment below then overrides only the
				// X range of synced series.
				gs.SetDefaultCanvasScale();
			}

			//-------------------------
			// 同期しているCanvasの合わせる
			//-------------------------
			if (!this.SetCanvasPlotToSyncGraph(Graphs, null))
			{
				// The new series are not yet in gGraphPanel, so the first call aligns them to the
				// existing synced panels. With no synced panel there, the synced new series are
				// aligned among themselves.
				this.SetCanvasPlotToMySelf(Graphs);
			}

			//---------
			// 追加登録
			//---------
			return this.AddGraph(Graphs, out Id);
		}

		/// <summary>
		/// 指定したグラフを指定したプロットに合わせる
		/// </summary>
		/// <param name="Graphs"></param>
		/// <param name="ExceptGraphs"></param>
		/// <returns></returns>
		private bool SetCanvasPlotToSyncGraph(List<GraphSeries> Graphs, List<GraphSeries> ExceptGraphs)
		{
			// 同期しているGraphを合わせる
			List<GraphSeries> sync = new List<GraphSeries>();

			// 同期対象を検索
			foreach (GraphPanel gp in this.gGraphPanel)
			{
				// The reference set is the series of every synced panel currently registered.
				if (gp.SyncEnabled) { sync.Add(gp.Series); }
			}

			// 除外対象を削除
			if (ExceptGraphs != null)
			{
				foreach (GraphSeries es in ExceptGraphs)
				{
					// Excluded series are removed by reference, so a series being realigned does
					// not widen its own reference range.
					sync.Remove(es);
				}
			}

			// プロット座標（最大、最小）を指定
			return this.SetCanvasPlot(sync, Graphs);
		}

		/// <summary>
		/// プロットに合わせる
		/// </summary>
		/// <param name="Graphs"></param>
		/// <returns></returns>
		private bool SetCanvasPlotToMySelf(List<GraphSeries> Graphs)
		{
			// Returns false for empty input, and also when none of the series is synced, because
			// SetCanvasPlot rejects an empty sync list.
			if (Graphs == null || Graphs.Count == 0) { return false; }

			// 同期を合わせる
			List<GraphSeries> sync = new List<GraphSeries>();
			foreach (GraphSeries gs in Graphs)
			{
				// Only synced series contribute to the shared range.
				if (gs.SyncEnabled) { sync.Add(gs); }
			}

			// プロット座標（最大、最小）を指定
			return this.SetCanvasPlot(sync, Graphs);
		}

		#endregion

		#region Method 追加/内・同期キャンバス座標の更新
		/// <summary>
		/// 現在使用している同期グラフのみの最大Xレンジのプロットに、指定グラフをプロット合わせる
		/// </summary>
		/// <param name="SyncGraphs">現在使用している同期グラフ</param>
		/// <param name="Graphs">指定グラフ</param>
		/// <returns>成功:true/失敗:false</returns>
		private bool SetCanvasPlot(List<GraphSeries> SyncGraphs, List<GraphSeries> Graphs)
		{
			// エラーチェック
			if (SyncGraphs == null || SyncGraphs.Count == 0 ||
				Graphs == null || Graphs.Count == 0)
			{
				// An empty reference or target list fails, so callers can fall back to another
				// alignment.
				return false;
			}

			// プロット最大、最小を取得
			if (!Utility_Data.GetCanvasPlotMaxMin(SyncGraphs, out double Max, out double Min, out double Yax, out double Yin))
			{
				// The range comes from the reference series' current canvas scales, not from their
				// raw plot data.
				return false;
			}

			// プロットの最大値にグラフを合わせる
			foreach (GraphSeries gs in Graphs)
			{
				// Unsynced targets keep their own X scale; only synced ones are stretched to the
				// shared Max/Min.
				if (gs.SyncEnabled)
				{
					gs.SetCanvasScaleX(Max, Min);
				}
			}

			return true;
		}

		#endregion

		#region Method 書込み
		/// <summary>
		/// クリップボードに書込む
		/// </summary>
		/// <param name="Type"></param>
		/// <param name="Index"></param>
		/// <param name="SelectArea"></param>
		/// <returns></returns>
		private bool WriteClipboard(WriteType Type, List<int> Index, bool SelectArea)
		{
			// エラーチェック
			if (Index == null || Index.Count == 0)
			{
				// An empty or null index list writes nothing.
				return false;
			}

			switch (Type)
			{
				// CSV and TSV differ only in the separator passed to the writer.
				case WriteType.enCsv: // CSV

					// プロット情報を取得
					if (this.GetGraphData(Index, out List<GraphData> data, out List<string> title, out List<string> header))
					{
						// CheckClipboard runs only after a text write attempt, whatever its
						// result.
						bool ret = UtilityGraph.WriteDataToClipboard(title, data, SelectArea, ",", new EventHandler(this.RecieveMessage));
						CheckClipboard();
						return ret;
					}
					break;

				case WriteType.enTsv: // TSV

					// プロット情報を取得
					if (this.GetGraphData(Index, out List<GraphData> data2, out List<string> title2, out List<string> header2))
					{
						// A tab separator produces TSV from the same data as the CSV case.
						bool ret = UtilityGraph.WriteDataToClipboard(title2, data2, SelectArea, "\t", new EventHandler(this.RecieveMessage));
						CheckClipboard();
						return ret;
					}
					break;
				// The bitmap path returns the write result directly, without calling
				// CheckClipboard.
				case WriteType.enBmp: // 図形情報ビットマップを取得

					// 内容をビットマップに変換する
					if (this.GetGraphBitmap(Index, out Bitmap bmp)) { return UtilityGraph.WriteBmpToClipBoard(bmp, new EventHandler(this.RecieveMessage)); }
					break;
			}

			// Reached when data or bitmap retrieval fails, or the write type is not handled.
			return false;
		}

		/// <summary>
		/// 指定したフォーマットのファイルに書込む
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		private bool WriteFile(string FileName, List<GraphData> Data)
		{
			// ファイル名のチェック
			if (FileName == null || FileName == "") { return false; }
			// The format is chosen by the GraphInfo.DragOutFile setting below, so the name's
			// extension does not pick the writer.
			Utility.FileExtension ext = Utility.GetExtension(FileName);

			// SSG形式で書き込む
			if (GraphInfo.DragOutFile == Utility.FileExtension.enSsg)
			{
				// SSG writing takes parallel per-group lists; here all of Data forms one group.
				List<List<ShapeConnectInfo>> shp = new List<List<ShapeConnectInfo>>();
				List<List<ShapeObjectProperty>> pro = new List<List<ShapeObjectProperty>>();
				List<List<List<ShapeTip>>> st = new List<List<List<ShapeTip>>>();
				
				// A null entry in each shape list means the group is written without shapes.
				shp.Add(null);
				pro.Add(null);
				st.Add(null);
				// Data is wrapped as a single group, matching the single-null shape lists.
				if (!GraphBoxFile.WriteFile(FileName, shp, pro, st, new List<List<GraphData>>() { Data })) { return false; }
			}
			else
			{
				// 説明を作成
				List<string> header = new List<string>();
				// One header per data item, taken from its MainTitle in the same order as Data.
				for (int i = 0; i < Data.Count; i++)
				{
					header.Add(Data[i].MainTitle);
				}

				// A failed text write is reported through RecieveMessage by the writer, and false
				// is returned.
				if (!UtilityGraph.WriteFile(header, FileName, Data, false, new EventHandler(this.RecieveMessage))) { return false; }
			}

			// True means the chosen writer reported success.
			return true;
		}
		#endregion

		#endregion
	}
}
