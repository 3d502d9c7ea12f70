/*
 * Builds the axis context menu: unit, minimum and maximum entries that each open a text box, a
 * background color entry, and font entries supplied by ToolStrip_FontMenu. On every opening it
 * asks the OpeningReq subscriber for the axis state and copies the strings and font settings into
 * the controls. It also keeps the log-scale flag that validation uses. Pressing Enter in a text
 * box raises the matching Click_ event with only the entered value, then closes the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace BradeRo
{
	public class Utility_AxisMenu : ContextMenuStrip
	{
		/// <summary>
		/// Set only on opening from OpeningReq; while true, CheckValue refuses minimum and maximum
		/// entries not above DoubleUtil.EPS.
		/// </summary>
		private bool gLogType = false;


		/// <summary>
		/// Each is the only drop-down item of its entry, which is why the OnClick_ handlers can
		/// reach it as DropDownItems[0].
		/// </summary>
		private ToolStripTextBox gTextUnit;
		private ToolStripTextBox gTextMinValue;
		private ToolStripTextBox gTextMaxValue;

		private readonly ToolStripMenuEx gUnit;
		private readonly ToolStripMenuEx gMinValue;
		private readonly ToolStripMenuEx gMaxValue;
		private readonly ToolStripSeparator gSep_1;

		private readonly ToolStripMenuEx gBackColor;
		private readonly ToolStripSeparator gSep_2;

		private readonly ToolStrip_FontMenu gFont;

		public event EventHandler OpeningReq;
		public event EventHandler Click_Unit;
		public event EventHandler Click_MinValue;
		public event EventHandler Click_MaxValue;
		public event EventHandler Click_BackColor;
		public event EventHandler Changed_Font, Closed_Font, Click_Font;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Utility_AxisMenu()
		{
			// メニュー表示
			Opening += OnOpening;

			// 単位メニュー
			gUnit = new ToolStripMenuEx();
			gUnit.Set("", AxisContextMenu.Unit, 0, false, OnClick_Unit);

			// 最小値メニュー
			gMinValue = new ToolStripMenuEx();
			gMinValue.Set("", AxisContextMenu.Min, 0, false, OnClick_MinValue);

			// 最大値メニュー
			gMaxValue = new ToolStripMenuEx();
			gMaxValue.Set("", AxisContextMenu.Max, 0, false, OnClick_MaxValue);

			// メニュー項目追加
			gSep_1 = new ToolStripSeparator();

			Items.Add(gUnit);
			Items.Add(gMinValue);
			Items.Add(gMaxValue);
			Items.Add(gSep_1);

			// 背景色メニュー
			gBackColor = new ToolStripMenuEx();
			gBackColor.Set("", AxisContextMenu.BackColor, 0, false, OnClick_BackColor);

			// メニュー項目追加
			gSep_2 = new ToolStripSeparator();

			Items.Add(gBackColor);
			Items.Add(gSep_2);

			// フォントメニュー
			gFont = new ToolStrip_FontMenu(Items);
			gFont.Changed_Size += OnChanged_Font;
			gFont.Changed_Color += OnChanged_Font;
			gFont.Changed_Name += OnChanged_Font;
			gFont.Changed_Style += OnChanged_Font;
			gFont.Closed_Font += OnClosed_Font;

			gFont.Click_Size += OnClick_Font;
			gFont.Click_Color += OnClick_Font;
			gFont.Click_Name += OnClick_Font;
			gFont.Click_Style += OnClick_Font;

			// These must run here because OnOpening writes into the text boxes they create.
			SetMenu_Unit();
			SetMenu_MinValue();
			SetMenu_MaxValue();
		}

		/// <summary>
		/// メニュー表示
		/// </summary>
		private void OnOpening(object sender, EventArgs e)
		{
			// The exact GetType comparison resets only plain ToolStripMenuEx items; separators,
			// text boxes and derived types are skipped.
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].GetType() == typeof(ToolStripMenuEx))
				{
					((ToolStripMenuEx)Items[i]).Checked = false;
					((ToolStripMenuEx)Items[i]).Enabled = true;
					((ToolStripMenuEx)Items[i]).SetChecked(false);
					((ToolStripMenuEx)Items[i]).SetEnabled(true);
				}
			}

			gFont.UpDateMenu_FontName();
			// Without a subscriber the text boxes and gLogType keep their previous values, and the
			// font marks are redrawn from the font menu's current settings.
			if (OpeningReq != null)
			{
				EventArgsEx arg = new EventArgsEx()
				{
				};
				OpeningReq(this, arg);

				// gLogType is stored before the text is set because assigning Text raises
				// TextChanged, which recolors the min and max boxes through CheckValue using the
				// new flag; unset fields arrive as defaults, e.g. font size 0.0 and bold style.
				gLogType = arg.LogType;

				gTextUnit.TextBox.Text = arg.Unit;
				gTextMinValue.TextBox.Text = arg.MinValueStr;
				gTextMaxValue.TextBox.Text = arg.MaxValueStr;

				gFont.CrtSize = arg.FontSize;
				gFont.CrtColor = arg.FontColor;
				gFont.CrtName = arg.FontName;
				gFont.CrtStyle = arg.FontStyle;
			}

			gFont.SetCheck_Font(gFont.CrtSize, gFont.CrtColor, gFont.CrtName, gFont.CrtStyle);
		}

		/// <summary>
		/// メニュー追加（単位）
		/// </summary>
		private void SetMenu_Unit()
		{
			gTextUnit = new ToolStripTextBox();
			gTextUnit.TextBox.KeyPress += OnKeyDownUnit;
			gUnit.DropDownItems.Add(gTextUnit);
		}

		/// <summary>
		/// クリック（単位）
		/// </summary>
		private void OnClick_Unit(object sender, EventArgs e)
		{
			((ToolStripTextBox)gUnit.DropDownItems[0]).TextBox.Focus();
		}
		/// <summary>
		/// The unit is not validated, so Enter sends whatever is typed, even an empty string.
		/// </summary>
		public virtual void OnKeyDownUnit(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				EventArgsEx arg = new EventArgsEx() { Unit = ((TextBox)sender).Text };
				Click_Unit?.Invoke(this, arg);
				Close();
			}
		}

		/// <summary>
		/// メニュー追加（最小値）
		/// </summary>
		private void SetMenu_MinValue()
		{
			gTextMinValue = new ToolStripTextBox();
			gTextMinValue.TextBox.TextChanged += OnChangedMinValue;
			gTextMinValue.TextBox.KeyPress += OnKeyDownMinValue;
			gMinValue.DropDownItems.Add(gTextMinValue);
		}

		/// <summary>
		/// クリック（最小値）
		/// </summary>
		private void OnClick_MinValue(object sender, EventArgs e)
		{
			((ToolStripTextBox)gMinValue.DropDownItems[0]).TextBox.Focus();
		}
		public virtual void OnChangedMinValue(object sender, EventArgs e)
		{
			if (CheckValue(((TextBox)sender).Text, out _))
			{
				((TextBox)sender).BackColor = CommonColor.Text_NormalBackColor;
			}
			else
			{
				((TextBox)sender).BackColor = CommonColor.Text_WarningBackColor;
			}
		}
		public virtual void OnKeyDownMinValue(object sender, KeyPressEventArgs e)
		{
			// If the text fails CheckValue, Enter is ignored and the menu stays open; only a valid
			// value is sent, already parsed.
			if (e.KeyChar == '\r' && CheckValue(((TextBox)sender).Text, out double val))
			{
				e.Handled = true;
				EventArgsEx arg = new EventArgsEx() { MinValue = val };
				Click_MinValue?.Invoke(this, arg);
				Close();
			}
		}

		/// <summary>
		/// メニュー追加（最大値）
		/// </summary>
		private void SetMenu_MaxValue()
		{
			gTextMaxValue = new ToolStripTextBox();
			gTextMaxValue.TextBox.TextChanged += OnChangedMaxValue;
			gTextMaxValue.TextBox.KeyPress += OnKeyDownMaxValue;
			gMaxValue.DropDownItems.Add(gTextMaxValue);
		}

		/// <summary>
		/// クリック（最大値）
		/// </summary>
		private void OnClick_MaxValue(object sender, EventArgs e)
		{
			((ToolStripTextBox)gMaxValue.DropDownItems[0]).TextBox.Focus();
		}
		public virtual void OnChangedMaxValue(object sender, EventArgs e)
		{
			if (CheckValue(((TextBox)sender).Text, out _))
			{
				((TextBox)sender).BackColor = CommonColor.Text_NormalBackColor;
			}
			else
			{
				((TextBox)sender).BackColor = CommonColor.Text_WarningBackColor;
			}
		}
		public virtual void OnKeyDownMaxValue(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && CheckValue(((TextBox)sender).Text, out double val))
			{
				e.Handled = true;
				EventArgsEx arg = new EventArgsEx() { MaxValue = val };
				Click_MaxValue?.Invoke(this, arg);
				Close();
			}
		}

		/// <summary>
		/// 値チェック
		/// </summary>
		private bool CheckValue(string Text, out double Value)
		{
			bool ret;
			// Example with log scale on: "0" and "-5" fail and "10" passes; with it off all three
			// pass. Parsing follows double.TryParse with the current culture.
			if (gLogType == true)
			{
				ret = double.TryParse(Text, out Value) && DoubleUtil.EPS < Value;
			}
			else
			{
				ret = double.TryParse(Text, out Value);
			}
			return ret;
		}

		/// <summary>
		/// クリック(背景色)
		/// </summary>
		private void OnClick_BackColor(object sender, EventArgs e)
		{
			Click_BackColor?.Invoke(this, new EventArgsEx());
		}

		private void OnChanged_Font(object sender, EventArgs e) { Changed_Font?.Invoke(this, e); }

		private void OnClosed_Font(object sender, EventArgs e) { Closed_Font?.Invoke(this, e); }

		private void OnClick_Font(object sender, EventArgs e) { Click_Font?.Invoke(this, e); }

		/// <summary>
		/// Serves both directions: OpeningReq fills LogType, Unit, the two limit strings and the
		/// font fields, while each outgoing event sets only its own field.
		/// </summary>
		public class EventArgsEx : EventArgs
		{
			public bool LogType = false;
			public string Unit = "";

			public double MinValue = 0.0;
			public double MaxValue = 0.0;
			public Color BackColor = Color.White;
			public double FontSize = 0.0;
			public Color FontColor = Color.Black;
			public string FontName = "";
			public FontStyle FontStyle = FontStyle.Bold;

			public string MinValueStr = "";
			public string MaxValueStr = "";

			public EventArgsEx() { }
		}
	}
}
