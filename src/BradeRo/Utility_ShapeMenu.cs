/*
 * Runs a right-click menu for drawn shapes, with pen, cap and font sections followed by
 * bring-to-front and send-to-back items. When the menu opens it resets and disables every section,
 * then raises OpeningReq so the host can fill an EventArgsEx with enable flags, the current
 * selection and snapshots of the shapes' pen, font and text colour. Those snapshots are kept in
 * the gSta fields and are never written again until the next opening. Each change or click from a
 * section builds a fresh EventArgsEx from those snapshots with only the chosen property
 * overwritten. Each close sends the snapshots without changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo {
	public class Utility_ShapeMenu : ContextMenuStrip {
		//回り
		private List<ShapeInfo> gSelectedInfo;								//選択情報
		/// <summary>
		/// Common pen snapshot taken from OpeningReq. The pen and cap handlers call Clone on it, so
		/// it must be non-null by the time any pen or cap item fires.
		/// </summary>
		private ShapePen gStaPenDataCommon;									//ペンデータ共通
		/// <summary>
		/// Overwritten on every opening that has an OpeningReq subscriber;
		/// EventArgsEx.TextColorCommon also defaults to Black, so a host that leaves it unset still
		/// gets Black.
		/// </summary>
		private Color gStaTextColorCommon = Color.Black;					//テキスト色共通
		private Font gStaTextFontCommon;									//テキストフォント共通
		/// <summary>
		/// Per-shape pen snapshot. Handlers never assign into this list; they pass it to
		/// Utility_List&lt;ShapePen&gt;.Copy and edit the result.
		/// </summary>
		private List<ShapePen> gStaPenData;									//ペンデータ
		private List<Color> gStaTextColor;									//テキスト色
		/// <summary>
		/// Per-shape font snapshot. Font handlers either Clone each entry or build a new Font from
		/// it, so these instances are never placed in outgoing args.
		/// </summary>
		private List<Font> gStaTextFont;									//テキストフォント
		/// <summary>
		/// Takes this menu's Items collection. The separator added after it in the constructor
		/// divides it from the cap section.
		/// </summary>
		private readonly ToolStrip_PenMenu gPen;							//ペンメニュー
		private readonly ToolStripSeparator gSep_1 = new ToolStripSeparator();
		private readonly ToolStrip_CapMenu gCap;							//キャップメニュー
		private readonly ToolStripSeparator gSep_2 = new ToolStripSeparator();
		private readonly ToolStrip_FontMenu gFont;							//フォントメニュー
		private readonly ToolStripSeparator gSep_3 = new ToolStripSeparator();
		private readonly ToolStripMenuEx gBringToTop;						//最前面メニュー
		private readonly ToolStripMenuEx gBringToBack;						//最背面メニュー

		//イベント
		public event EventHandler OpeningReq;
		/// <summary>
		/// Raised for width, colour, style and back-colour changes alike; a receiver tells them
		/// apart only by which property differs from the snapshot.
		/// </summary>
		public event EventHandler Changed_Pen;
		/// <summary>
		/// Carries the pen snapshot as it was at opening, with nothing overwritten.
		/// </summary>
		public event EventHandler Closed_Pen;
		public event EventHandler Click_Pen;
		public event EventHandler Changed_Cap;
		public event EventHandler Closed_Cap;
		public event EventHandler Click_Cap;
		public event EventHandler Changed_Font;
		public event EventHandler Closed_Font;
		public event EventHandler Click_Font;
		public event EventHandler Click_BringToTop;
		public event EventHandler Click_BringToBack;

		//========================================================
		//	初期化
		//========================================================
		public Utility_ShapeMenu() {
			//イベント
			this.Opening += new CancelEventHandler(OnOpening);

			//-----------
			//	ペン
			//-----------
			gPen = new ToolStrip_PenMenu(this.Items);
			// All four pen change notifications funnel into Changed_Pen, and all four clicks into
			// Click_Pen, through the GetPen*Arg builders.
			gPen.Changed_Width += new EventHandler(OnChanged_PenWidth);
			gPen.Changed_Color += new EventHandler(OnChanged_PenColor);
			gPen.Changed_Style += new EventHandler(OnChanged_PenStyle);
			gPen.Changed_BackColor += new EventHandler(OnChanged_PenBackColor);
			gPen.Closed_Pen += new EventHandler(OnClosed_Pen);
			gPen.Click_Width += new EventHandler(OnClick_PenWidth);
			gPen.Click_Color += new EventHandler(OnClick_PenColor);
			gPen.Click_Style += new EventHandler(OnClick_PenStyle);
			gPen.Click_BackColor += new EventHandler(OnClick_PenBackColor);
			gSep_1 = new ToolStripSeparator();
			this.Items.Add(gSep_1);				//区切り

			//-----------
			//	キャップ
			//-----------
			gCap = new ToolStrip_CapMenu(this.Items);
			// Start, end and mid cap changes all surface as Changed_Cap, with the same pen-data
			// shape as the pen events.
			gCap.Changed_Start += new EventHandler(OnChanged_CapStart);
			gCap.Changed_End += new EventHandler(OnChanged_CapEnd);
			gCap.Changed_Mid += new EventHandler(OnChanged_CapMid);
			gCap.Closed_Cap += new EventHandler(OnClosed_Cap);
			gCap.Click_Start += new EventHandler(OnClick_CapStart);
			gCap.Click_End += new EventHandler(OnClick_CapEnd);
			gCap.Click_Mid += new EventHandler(OnClick_CapMid);
			gSep_2 = new ToolStripSeparator();
			this.Items.Add(gSep_2);				//区切り

			//-----------
			//	フォント
			//-----------
			gFont = new ToolStrip_FontMenu(this.Items);
			// Size, colour, name and style all surface as Changed_Font, and their args carry font
			// and text-colour lists instead of pen data.
			gFont.Changed_Size += new EventHandler(OnChanged_FontSize);
			gFont.Changed_Color += new EventHandler(OnChanged_FontColor);
			gFont.Changed_Name += new EventHandler(OnChanged_FontName);
			gFont.Changed_Style += new EventHandler(OnChanged_FontStyle);
			gFont.Closed_Font += new EventHandler(OnClosed_Font);
			gFont.Click_Size += new EventHandler(OnClick_FontSize);
			gFont.Click_Color += new EventHandler(OnClick_FontColor);
			gFont.Click_Name += new EventHandler(OnClick_FontName);
			gFont.Click_Style += new EventHandler(OnClick_FontStyle);
			gSep_3 = new ToolStripSeparator();
			this.Items.Add(gSep_3);				//区切り

			//-----------
			//	最前面
			//-----------
			gBringToTop = new ToolStripMenuEx();
			// The click is routed to OnClick_BringToTop, which raises Click_BringToTop with
			// default args only.
			gBringToTop.Set("", ShapeContextMenu.BringToTop, 0, false, new EventHandler(OnClick_BringToTop), null, null);
			this.Items.Add(gBringToTop);
			gBringToBack = new ToolStripMenuEx();
			gBringToBack.Set("", ShapeContextMenu.BringToBack, 0, false, new EventHandler(OnClick_BringToBack), null, null);
			this.Items.Add(gBringToBack);
		}
		//========================================================
		//	オープニングイベント
		//========================================================
		private void OnOpening(object sender, EventArgs e) {
			//チェック解除
			for (int cnt = 0; cnt < this.Items.Count; cnt++) {
				// Uses an exact type comparison, so separators and any item of a type derived from
				// ToolStripMenuEx are left untouched by this reset.
				if (this.Items[cnt].GetType() == typeof(ToolStripMenuEx)) {
					((ToolStripMenuEx)this.Items[cnt]).Checked = false;
					((ToolStripMenuEx)this.Items[cnt]).Enabled = true;
					((ToolStripMenuEx)this.Items[cnt]).SetChecked(false);
					((ToolStripMenuEx)this.Items[cnt]).SetEnabled(true);
				}
			}

			//--------------
			//	フォント
			//--------------
			gFont.UpDateMenu_FontName();

			//すべて無効
			gPen.WidthEnabled = false;
			// Every section starts disabled, so with no OpeningReq subscriber the menu opens with
			// all pen, cap, font and bring items greyed out.
			gPen.ColorEnabled = false;
			gPen.StyleEnabled = false;
			gPen.BackColorEnabled = false;
			gCap.StartEnabled = false;
			gCap.EndEnabled = false;
			gCap.MidEnabled = false;
			gFont.SizeEnabled = false;
			gFont.ColorEnabled = false;
			gFont.NameEnabled = false;
			gFont.StyleEnabled = false;
			gBringToTop.Enabled = false;
			gBringToBack.Enabled = false;

			//回りクリア
			gSelectedInfo = null;

			//引数
			if (OpeningReq != null) {
				// A new EventArgsEx has every enable flag set to true, so a subscriber that sets
				// nothing enables every section. The snapshot fields stay null or Black unless the
				// subscriber fills them.
				EventArgsEx arg = new EventArgsEx();
				OpeningReq(this, arg);

				// The host's flags replace the disabled state set just above.
				gPen.WidthEnabled			= arg.PenWidthMenuEnabled;
				gPen.ColorEnabled			= arg.PenColorMenuEnabled;
				gPen.StyleEnabled			= arg.PenStyleMenuEnabled;
				gPen.BackColorEnabled		= arg.PenBackColorMenuEnabled;
				gCap.StartEnabled			= arg.CapStartMenuEnabled;
				gCap.EndEnabled				= arg.CapEndMenuEnabled;
				gCap.MidEnabled				= arg.CapMidMenuEnabled;
				gFont.SizeEnabled			= arg.FontSizeMenuEnabled;
				gFont.ColorEnabled			= arg.FontColorMenuEnabled;
				gFont.NameEnabled			= arg.FontNameMenuEnabled;
				gFont.StyleEnabled			= arg.FontStyleMenuEnabled;
				// One flag governs both bring items.
				gBringToTop.Enabled			= arg.BringMenuEnabled;
				gBringToBack.Enabled		= arg.BringMenuEnabled;

				// Replaces the previous opening's snapshot even when the host leaves these null,
				// so later handlers see only this opening's data.
				gSelectedInfo				= arg.SelectedInfo;
				gStaPenDataCommon			= arg.PenDataCommon;
				gStaTextFontCommon			= arg.TextFontCommon;
				gStaTextColorCommon			= arg.TextColorCommon;
				gStaPenData					= arg.PenData;
				gStaTextFont				= arg.TextFont;
				gStaTextColor				= arg.TextColor;

				//ペンのチェックを付ける
				if (arg.PenData != null && arg.PenData.Count > 0) {
					// Only the first shape's pen decides the current values. If the list is null
					// or empty, the Crt properties are not assigned here.
					gPen.CrtWidth				= arg.PenData[0].Width;
					gPen.CrtColor				= arg.PenData[0].Color;
					gPen.CrtStyle				= arg.PenData[0].Style;
					gPen.CrtBackColor			= arg.PenData[0].FillColor;
					gCap.CrtStart				= arg.PenData[0].CapStartData.Type;
					gCap.CrtEnd					= arg.PenData[0].CapEndData.Type;
					gCap.CrtMid					= arg.PenData[0].CapMidData.Type;
				}
				//フォントのチェックを付ける
				if (arg.TextFont != null && arg.TextFont.Count > 0) {
					// The font section takes size, name and style from the first font entry.
					gFont.CrtSize				= arg.TextFont[0].Size;
					gFont.CrtName				= arg.TextFont[0].Name;
					gFont.CrtStyle				= arg.TextFont[0].Style;
				}
				//テキスト色のチェックを付ける
				if (arg.TextColor != null && arg.TextColor.Count > 0) {
					// The text colour comes from its own list rather than from the Font, so it is
					// set separately.
					gFont.CrtColor				= arg.TextColor[0];
				}
			}

			//【個別】メニューチェック
			if (gSelectedInfo != null) {
				// Check marks are applied only for exactly one selected shape. For example, with
				// two shapes the Crt values still come from shape 0, but SetCheck_* is not called.
				if (gSelectedInfo.Count == 1) {
					gPen.SetCheck_Pen(gPen.CrtWidth, gPen.CrtColor, gPen.CrtStyle, gPen.CrtBackColor);
					gCap.SetCheck_Cap(gCap.CrtStart, gCap.CrtEnd, gCap.CrtMid);
					gFont.SetCheck_Font(gFont.CrtSize, gFont.CrtColor, gFont.CrtName, gFont.CrtStyle);
				}
			}
		}
		//========================================================
		//	ペンメニュー（通知）
		//========================================================
		private void OnChanged_PenWidth(object sender, EventArgs e) {
			// The args hold copies of the opening snapshot, with the new width written into every
			// shape and into the common pen.
			Changed_Pen?.Invoke(this, GetPenWidthArg(e));
		}
		private void OnChanged_PenColor(object sender, EventArgs e) {
			Changed_Pen?.Invoke(this, GetPenColorArg(e));
		}
		private void OnChanged_PenStyle(object sender, EventArgs e) {
			Changed_Pen?.Invoke(this, GetPenStyleArg(e));
		}
		private void OnChanged_PenBackColor(object sender, EventArgs e) {
			Changed_Pen?.Invoke(this, GetPenBackColorArg(e));
		}
		private void OnClosed_Pen(object sender, EventArgs e) {
			// Sends copies of the opening snapshot with nothing overwritten.
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			Closed_Pen?.Invoke(this, arg);
		}
		//========================================================
		//	ペンメニュー（クリック）
		//========================================================
		private void OnClick_PenWidth(object sender, EventArgs e) {
			Click_Pen?.Invoke(this, GetPenWidthArg(e));
		}
		private void OnClick_PenColor(object sender, EventArgs e) {
			Click_Pen?.Invoke(this, GetPenColorArg(e));
		}
		private void OnClick_PenStyle(object sender, EventArgs e) {
			Click_Pen?.Invoke(this, GetPenStyleArg(e));
		}
		private void OnClick_PenBackColor(object sender, EventArgs e) {
			Click_Pen?.Invoke(this, GetPenBackColorArg(e));
		}
		//========================================================
		//	ペン引数の取得
		//========================================================
		private EventArgsEx GetPenWidthArg(EventArgs e) {
			// Builds args from copies of the snapshot and then overwrites one property everywhere.
			// For example, snapshot widths [1, 3] with 2 chosen give PenData widths [2, 2] and
			// PenDataCommon.Width 2.
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			// The cast requires the section to pass its own ToolStrip_PenMenu.EventArgsEx; any
			// other EventArgs type throws InvalidCastException.
			ToolStrip_PenMenu.EventArgsEx arg2 = (ToolStrip_PenMenu.EventArgsEx)e;
			foreach (var data in arg.PenData) {
				data.Width = arg2.Width;
			}
			arg.PenDataCommon.Width = arg2.Width;
			return arg;
		}
		private EventArgsEx GetPenColorArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			ToolStrip_PenMenu.EventArgsEx arg2 = (ToolStrip_PenMenu.EventArgsEx)e;
			// Colour is applied to every shape, whatever colour each had before.
			foreach (var data in arg.PenData) {
				data.Color = arg2.Color;
			}
			arg.PenDataCommon.Color = arg2.Color;
			return arg;
		}
		private EventArgsEx GetPenStyleArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			ToolStrip_PenMenu.EventArgsEx arg2 = (ToolStrip_PenMenu.EventArgsEx)e;
			// Same pattern as width, but applied to Style.
			foreach (var data in arg.PenData) {
				data.Style = arg2.Style;
			}
			arg.PenDataCommon.Style = arg2.Style;
			return arg;
		}
		private EventArgsEx GetPenBackColorArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			ToolStrip_PenMenu.EventArgsEx arg2 = (ToolStrip_PenMenu.EventArgsEx)e;
			foreach (var data in arg.PenData) {
				// The section's back colour is stored as the pen's FillColor.
				data.FillColor = arg2.BackColor;
			}
			arg.PenDataCommon.FillColor = arg2.BackColor;
			return arg;
		}
		//========================================================
		//	キャップメニュー（通知）
		//========================================================
		private void OnChanged_CapStart(object sender, EventArgs e) {
			Changed_Cap?.Invoke(this, GetCapStartArg(e));
		}
		private void OnChanged_CapEnd(object sender, EventArgs e) {
			Changed_Cap?.Invoke(this, GetCapEndArg(e));
		}
		private void OnChanged_CapMid(object sender, EventArgs e) {
			Changed_Cap?.Invoke(this, GetCapMidArg(e));
		}
		private void OnClosed_Cap(object sender, EventArgs e) {
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			Closed_Cap?.Invoke(this, arg);
		}
		//========================================================
		//	キャップメニュー（クリック）
		//========================================================
		private void OnClick_CapStart(object sender, EventArgs e) {
			Click_Cap?.Invoke(this, GetCapStartArg(e));
		}
		private void OnClick_CapEnd(object sender, EventArgs e) {
			Click_Cap?.Invoke(this, GetCapEndArg(e));
		}
		private void OnClick_CapMid(object sender, EventArgs e) {
			Click_Cap?.Invoke(this, GetCapMidArg(e));
		}
		//========================================================
		//	キャップ引数の取得
		//========================================================
		private EventArgsEx GetCapStartArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			// Only the Type of the start cap is replaced; every other member of CapStartData keeps
			// its snapshot value.
			ToolStrip_CapMenu.EventArgsEx arg2 = (ToolStrip_CapMenu.EventArgsEx)e;
			foreach (var data in arg.PenData) {
				data.CapStartData.Type = arg2.Start;
			}
			arg.PenDataCommon.CapStartData.Type = arg2.Start;
			return arg;
		}
		private EventArgsEx GetCapEndArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			ToolStrip_CapMenu.EventArgsEx arg2 = (ToolStrip_CapMenu.EventArgsEx)e;
			foreach (var data in arg.PenData) {
				// Only the end cap's Type changes, in each shape and in the common pen.
				data.CapEndData.Type = arg2.End;
			}
			arg.PenDataCommon.CapEndData.Type = arg2.End;
			return arg;
		}
		private EventArgsEx GetCapMidArg(EventArgs e) {
			var arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				PenData			= Utility_List<ShapePen>.Copy(gStaPenData),				//メニューが開く前の状態（形状ごと）
				PenDataCommon	= gStaPenDataCommon.Clone(),							//メニューが開く前の状態（共通）
			};
			ToolStrip_CapMenu.EventArgsEx arg2 = (ToolStrip_CapMenu.EventArgsEx)e;
			foreach (var data in arg.PenData) {
				// Only the mid cap's Type changes, in each shape and in the common pen.
				data.CapMidData.Type = arg2.Mid;
			}
			arg.PenDataCommon.CapMidData.Type = arg2.Mid;
			return arg;
		}
		//========================================================
		//	フォントメニュー（通知）
		//========================================================
		private void OnChanged_FontSize(object sender, EventArgs e) {
			Changed_Font?.Invoke(this, GetFontSizeArg(e));
		}
		private void OnChanged_FontColor(object sender, EventArgs e) {
			Changed_Font?.Invoke(this, GetFontColorArg(e));
		}
		private void OnChanged_FontName(object sender, EventArgs e) {
			Changed_Font?.Invoke(this, GetFontNameArg(e));
		}
		private void OnChanged_FontStyle(object sender, EventArgs e) {
			Changed_Font?.Invoke(this, GetFontStyleArg(e));
		}
		private void OnClosed_Font(object sender, EventArgs e) {
			// The List<Color> constructor copies the colour values, so later edits to
			// arg.TextColor leave gStaTextColor as it was. It throws if gStaTextColor is null.
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,
				TextFont		= new List<Font>(),				//メニューが開く前の状態（形状ごと）
				TextColor		= new List<Color>(gStaTextColor)//メニューが開く前の状態（形状ごと）
			};
			// Each font is cloned so the receiver gets its own Font instances.
			foreach (Font data in gStaTextFont) {
				arg.TextFont.Add((Font)data.Clone());
			}
			arg.TextFontCommon = (Font)gStaTextFontCommon.Clone();	//メニューが開く前の状態（共通）
			arg.TextColorCommon = gStaTextColorCommon;				//メニューが開く前の状態（共通）
			Closed_Font?.Invoke(this, arg);
		}
		//========================================================
		//	フォントメニュー（クリック）
		//========================================================
		private void OnClick_FontSize(object sender, EventArgs e) {
			Click_Font?.Invoke(this, GetFontSizeArg(e));
		}
		private void OnClick_FontColor(object sender, EventArgs e) {
			Click_Font?.Invoke(this, GetFontColorArg(e));
		}
		private void OnClick_FontName(object sender, EventArgs e) {
			Click_Font?.Invoke(this, GetFontNameArg(e));
		}
		private void OnClick_FontStyle(object sender, EventArgs e) {
			Click_Font?.Invoke(this, GetFontStyleArg(e));
		}
		//========================================================
		//	フォントメニュー（引数の取得）
		//========================================================
		private EventArgsEx GetFontSizeArg(EventArgs e) {
			// Size change. Each shape keeps its own name and style and takes only the new size.
			// For example, fonts [A 9 Bold, B 12 Regular] with 10 chosen become [A 10 Bold, B 10
			// Regular].
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,				//選択の形状
				TextFont		= new List<Font>(),				//メニューが開く前の状態（形状ごと）
				TextColor		= new List<Color>(gStaTextColor)//メニューが開く前の状態（形状ごと）
			};
			ToolStrip_FontMenu.EventArgsEx arg2 = (ToolStrip_FontMenu.EventArgsEx)e;
			foreach (Font data in gStaTextFont) {
				// arg2.Size is cast to float because the Font constructor takes the size as float.
				arg.TextFont.Add(new Font(data.Name, (float)arg2.Size, data.Style));
			}
			// The common font is rebuilt the same way, keeping its name and style.
			arg.TextFontCommon = new Font(gStaTextFontCommon.Name, (float)arg2.Size, gStaTextFontCommon.Style);		//メニューが開く前の状態（共通）
			arg.TextColorCommon = gStaTextColorCommon;																//メニューが開く前の状態（共通）
			return arg;
		}
		private EventArgsEx GetFontColorArg(EventArgs e) {
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,				//選択の形状
				TextFont		= new List<Font>(),				//メニューが開く前の状態（形状ごと）
				TextColor		= new List<Color>(gStaTextColor)//メニューが開く前の状態（形状ごと）
			};
			// Fonts are unchanged for a colour pick and are only cloned.
			foreach (Font data in gStaTextFont) {
				arg.TextFont.Add((Font)data.Clone());
			}
			ToolStrip_FontMenu.EventArgsEx arg2 = (ToolStrip_FontMenu.EventArgsEx)e;
			// Every shape gets the chosen colour. For example, [Red, Blue] with Green chosen
			// become [Green, Green].
			for (int cnt = 0; cnt < arg.TextColor.Count; cnt++) {
				arg.TextColor[cnt] = arg2.Color;
			}
			arg.TextFontCommon = (Font)gStaTextFontCommon.Clone();	//メニューが開く前の状態（共通）
			// The common colour carries the chosen colour, not the snapshot value.
			arg.TextColorCommon = arg2.Color;						//メニューが開く前の状態（共通）
			return arg;
		}
		private EventArgsEx GetFontNameArg(EventArgs e) {
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,				//選択の形状
				TextFont		= new List<Font>(),				//メニューが開く前の状態（形状ごと）
				TextColor		= new List<Color>(gStaTextColor)//メニューが開く前の状態（形状ごと）
			};
			ToolStrip_FontMenu.EventArgsEx arg2 = (ToolStrip_FontMenu.EventArgsEx)e;
			foreach (Font data in gStaTextFont) {
				// Name change. Each shape keeps its own size and style.
				arg.TextFont.Add(new Font(arg2.Name, data.Size, data.Style));
			}
			arg.TextFontCommon = new Font(arg2.Name, gStaTextFontCommon.Size, gStaTextFontCommon.Style);		//メニューが開く前の状態（共通）
			arg.TextColorCommon = gStaTextColorCommon;															//メニューが開く前の状態（共通）
			return arg;
		}
		private EventArgsEx GetFontStyleArg(EventArgs e) {
			EventArgsEx arg = new EventArgsEx() {
				SelectedInfo	= gSelectedInfo,				//選択の形状
				TextFont		= new List<Font>(),				//メニューが開く前の状態（形状ごと）
				TextColor		= new List<Color>(gStaTextColor)//メニューが開く前の状態（形状ごと）
			};
			ToolStrip_FontMenu.EventArgsEx arg2 = (ToolStrip_FontMenu.EventArgsEx)e;
			foreach (Font data in gStaTextFont) {
				// The chosen style replaces each shape's whole FontStyle rather than being
				// combined with it. For example, Bold|Italic with Underline chosen becomes
				// Underline.
				arg.TextFont.Add(new Font(data.Name, data.Size, arg2.Style));
			}
			arg.TextFontCommon = new Font(gStaTextFontCommon.Name, gStaTextFontCommon.Size, arg2.Style);			//メニューが開く前の状態（共通）
			arg.TextColorCommon = gStaTextColorCommon;																//メニューが開く前の状態（共通）
			return arg;
		}
		//========================================================
		//	最前面メニュー
		//========================================================
		private void OnClick_BringToTop(object sender, EventArgs e) {
			// Carries only default values, with no selection or snapshot, so a receiver must get
			// its selection from its own state.
			EventArgsEx arg = new EventArgsEx();
			Click_BringToTop?.Invoke(this, arg);
		}
		//========================================================
		//	最背面メニュー
		//========================================================
		private void OnClick_BringToBack(object sender, EventArgs e) {
			// Same as the bring-to-top case: the args carry default values only.
			EventArgsEx arg = new EventArgsEx();
			Click_BringToBack?.Invoke(this, arg);
		}
		//===============================================================
		//	イベント引数
		//===============================================================
		public class EventArgsEx : EventArgs {
			/// <summary>
			/// The selection set by the OpeningReq subscriber and passed back unchanged in every
			/// change, click and close event.
			/// </summary>
			public List<ShapeInfo> SelectedInfo;				//選択情報一覧
			/// <summary>
			/// Every enable flag defaults to true, so an OpeningReq handler only needs to clear the
			/// ones to disable.
			/// </summary>
			public bool PenWidthMenuEnabled = true;
			public bool PenColorMenuEnabled = true;
			public bool PenStyleMenuEnabled = true;
			public bool PenBackColorMenuEnabled = true;
			public bool CapStartMenuEnabled = true;
			public bool CapEndMenuEnabled = true;
			public bool CapMidMenuEnabled = true;
			public bool FontSizeMenuEnabled = true;
			public bool FontColorMenuEnabled = true;
			public bool FontNameMenuEnabled = true;
			public bool FontStyleMenuEnabled = true;
			/// <summary>
			/// BringMenuEnabled controls both the bring-to-top and bring-to-back items.
			/// </summary>
			public bool BringMenuEnabled = true;
			/// <summary>
			/// Holds the opening snapshot in OpeningReq and close events. In change and click
			/// events it holds the snapshot with the chosen property already applied.
			/// </summary>
			public ShapePen PenDataCommon;					//メニューが開く前の状態（共通）
			public Font TextFontCommon;						//メニューが開く前の状態（共通）
			public Color TextColorCommon = Color.Black;		//メニューが開く前の状態（共通）
			/// <summary>
			/// Per-shape lists. OnOpening reads index 0 of each list to set the check marks.
			/// </summary>
			public List<ShapePen> PenData;					//メニューが開く前の状態（形状ごと）
			public List<Font> TextFont;						//メニューが開く前の状態（形状ごと）
			public List<Color> TextColor;					//メニューが開く前の状態（形状ごと）
			public EventArgsEx() {
			}
		}
	}
}
