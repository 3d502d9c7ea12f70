/*
 * Builds the video view context menu with grid and background colors, a zoom toggle, record and
 * play rate text boxes, and four group menus of image conversions. On each opening it asks the
 * OpeningReq subscriber for the zoom state, rate strings and active conversion list. It then
 * checks the active conversions and refreshes the binary, dilation and erosion labels from
 * VideoConvertInfo. Conversion clicks and changes send a copy of the active list with the toggled
 * type removed or re-added. The stored list itself changes only at the next opening.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace BradeRo
{
	internal class VideoContext : ContextMenuStrip
	{
		private readonly ToolStripMenuEx gGridColor;
		private readonly ToolStripMenuEx gBackColor;
		private readonly ToolStripSeparator gSep_1;
		private readonly ToolStripMenuEx gZoom;
		private readonly ToolStripSeparator gSep_2;
		private readonly ToolStripMenuEx gRecordFps;
		private readonly ToolStripMenuEx gPlayFps;
		private readonly ToolStripSeparator gSep_3;
		private readonly ToolStripMenuEx gConvertReverse, gConvertBinary, gConvertColor, gConvertRecognition;

		public event EventHandler OpeningReq;
		public event EventHandler Click_GridColor, Click_BackColor;
		public event EventHandler Click_Zoom;
		public event EventHandler Click_RecordFps, Click_PlayFps;
		public event EventHandler Changed_Convert, Closed_Convert;
		public event EventHandler Click_Convert;

		/// <summary>
		/// Replaced on opening by the subscriber's list reference and never edited here, since
		/// GetCrtArg hands out copies.
		/// </summary>
		private List<VideoConvertType> gCrtConvertType = new List<VideoConvertType>();
		/// <summary>
		/// These four lists decide which types appear under each group menu and in what order; the
		/// same lists drive both building the children and checking them.
		/// </summary>
		private readonly List<VideoConvertType> gConvertReverseTypes = new List<VideoConvertType> { VideoConvertType.enReverseV, VideoConvertType.enReverseH };
		private readonly List<VideoConvertType> gConvertBinaryTypes = new List<VideoConvertType> { VideoConvertType.enBinary, VideoConvertType.enBinaryLabeling };
		private readonly List<VideoConvertType> gConvertColorTypes = new List<VideoConvertType> { VideoConvertType.enDilation, VideoConvertType.enErosion, VideoConvertType.enGrayscale, VideoConvertType.enInvert, VideoConvertType.enColorExtraction };
		private readonly List<VideoConvertType> gConvertRecognitionTypes = new List<VideoConvertType> { VideoConvertType.enQrCode };
		private ToolStripTextBox gTextRecordFps, gTextPlayFps;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VideoContext()
		{
			Opening += OnOpening;

			gGridColor = new ToolStripMenuEx();
			gBackColor = new ToolStripMenuEx();
			gSep_1 = new ToolStripSeparator();

			gGridColor.Set("", GraphContextMenu.GridColor, 0, false, OnClick_GridColor);
			gBackColor.Set("", GraphContextMenu.BackColor, 0, false, OnClick_BackColor);

			Items.Add(gGridColor);
			Items.Add(gBackColor);
			Items.Add(gSep_1);

			gZoom = new ToolStripMenuEx();
			gSep_2 = new ToolStripSeparator();

			gZoom.Set("", GraphContextMenu.Zoom, 0, false, OnClick_Zoom);

			Items.Add(gZoom);
			Items.Add(gSep_2);

			gRecordFps = new ToolStripMenuEx();
			gPlayFps = new ToolStripMenuEx();
			gSep_3 = new ToolStripSeparator();

			gRecordFps.Set("", VideoContextMenu.RecordFps, 0, false, OnClick_RecordFps);
			gPlayFps.Set("", VideoContextMenu.PlayFps, 0, false, OnClick_PlayFps);

			Items.Add(gRecordFps);
			Items.Add(gPlayFps);
			Items.Add(gSep_3);

			SetMenu_Fps();

			gConvertReverse = new ToolStripMenuEx();
			gConvertBinary = new ToolStripMenuEx();
			gConvertColor = new ToolStripMenuEx();
			gConvertRecognition = new ToolStripMenuEx();

			// Group entries get only the closed callback, so closing a group raises
			// Closed_Convert; the click and change handlers sit on the children added by the
			// SetMenu_ methods.
			gConvertReverse.Set("", VideoConvertName.GroupReverse, 0, false, null, null, OnClosed_Convert);
			gConvertBinary.Set("", VideoConvertName.GroupBinary, 0, false, null, null, OnClosed_Convert);
			gConvertColor.Set("", VideoConvertName.GroupColor, 0, false, null, null, OnClosed_Convert);
			gConvertRecognition.Set("", VideoConvertName.GroupRecognition, 0, false, null, null, OnClosed_Convert);

			Items.Add(gConvertReverse);
			Items.Add(gConvertBinary);
			Items.Add(gConvertColor);
			Items.Add(gConvertRecognition);

			SetMenu_Reverse();
			SetMenu_Binary();
			SetMenu_Color();
			SetMenu_Recognition();
		}

		/// <summary>
		/// メニュー表示
		/// </summary>
		private void OnOpening(object sender, EventArgs e)
		{
			for(int i= 0; i < Items.Count; i++)
			{
				if(Items[i].GetType() == typeof(ToolStripMenuEx))
				{
					((ToolStripMenuEx)Items[i]).Checked = false;
					((ToolStripMenuEx)Items[i]).Enabled = true;
					((ToolStripMenuEx)Items[i]).SetChecked(false);
					((ToolStripMenuEx)Items[i]).SetEnabled(true);
				}
			}

			// The reset loop just enabled these, so disabling must follow it; they return only
			// when a subscriber supplies their state.
			gBackColor.Enabled = false;
			gZoom.Enabled = false;
			if(OpeningReq != null)
			{
				EventArgsEx arg = new EventArgsEx();
				OpeningReq(this, arg);

				gBackColor.Enabled = true;
				gZoom.Enabled = true;
				gZoom.Checked = arg.Zoom;

				gTextRecordFps.TextBox.Text = arg.RecordFpsStr;
				gTextPlayFps.TextBox.Text = arg.PlayFpsStr;

				// Kept by reference, not copied; a subscriber that leaves it unset supplies an
				// empty list, so nothing gets checked.
				gCrtConvertType = arg.ConvertType;
			}
			// Must follow the assignment above; labels are recomputed on each opening so they show
			// the values VideoConvertInfo holds at that moment.
			SetCheck_Convert(gConvertReverse, gConvertReverseTypes);
			SetCheck_Convert(gConvertBinary, gConvertBinaryTypes);
			SetCheck_Convert(gConvertColor, gConvertColorTypes);
			SetCheck_Convert(gConvertRecognition, gConvertRecognitionTypes);

			UpDateMenu_Binary();
			UpDateMenu_Color();
		}

		/// <summary>
		/// For each type, checks the child carrying that type's value in its group when the lookup
		/// in gCrtConvertType yields a non-negative index; it only sets checks, never clears them,
		/// and ignores a null Menu.
		/// </summary>
		public void SetCheck_Convert(ToolStripMenuEx Menu, List<VideoConvertType> ConvertType)
		{
			if (Menu == null) { return; }
			foreach (var type in ConvertType)
			{
				string group = VideoConvertInfo.GetConvertGroup(type);
				int index = gCrtConvertType.IndexOf(gCrtConvertType.Find(x => x == type));
				if (0 <= index)
				{
					Menu.SetChecked(group, (int)type);
				}
			}
		}

		/// <summary>
		/// クリック(グリッド枠)
		/// </summary>
		private void OnClick_GridColor(object sender, EventArgs e)
		{
			Click_GridColor?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// クリック(背景色)
		/// </summary>
		private void OnClick_BackColor(object sender, EventArgs e)
		{
			Click_BackColor?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// クリック(拡大・縮小ボタン)
		/// </summary>
		private void OnClick_Zoom(object sender, EventArgs e)
		{
			ToolStripMenuEx menu = (ToolStripMenuEx)sender;
			EventArgsEx arg = new EventArgsEx() { Zoom = menu.Checked };
			Click_Zoom?.Invoke(this, arg);
		}

		/// <summary>
		/// メニュー追加（RecordFps、PlayFps）
		/// </summary>
		private void SetMenu_Fps()
		{
			gTextRecordFps = new ToolStripTextBox();
			gTextRecordFps.TextBox.TextChanged += OnChangedRecordFps;
			gTextRecordFps.TextBox.KeyPress += OnKeyDownRecordFps;
			gRecordFps.DropDownItems.Add(gTextRecordFps);

			gTextPlayFps = new ToolStripTextBox();
			gTextPlayFps.TextBox.TextChanged += OnChangedPlayFps;
			gTextPlayFps.TextBox.KeyPress += OnKeyDownPlayFps;
			gPlayFps.DropDownItems.Add(gTextPlayFps);
		}

		/// <summary>
		/// クリック（記録周期）
		/// </summary>
		private void OnClick_RecordFps(object sender, EventArgs e)
		{
			((ToolStripTextBox)gRecordFps.DropDownItems[0]).TextBox.Focus();
		}
		/// <summary>
		/// Rates have no lower bound: any text double.TryParse accepts, such as "0" or "-30", shows
		/// normal color and is sent on Enter.
		/// </summary>
		public virtual void OnChangedRecordFps(object sender, EventArgs e)
		{
			if (Double.TryParse(((TextBox)sender).Text, out _))
			{
				((TextBox)sender).BackColor = CommonColor.Text_NormalBackColor;
			}
			else
			{
				((TextBox)sender).BackColor = CommonColor.Text_WarningBackColor;
			}
		}
		public virtual void OnKeyDownRecordFps(object sender, KeyPressEventArgs e)
		{
			// Unparsable text makes Enter do nothing and leaves the menu open; a valid value is
			// sent parsed in RecordFps.
			if (e.KeyChar == '\r' && Double.TryParse(((TextBox)sender).Text, out double val))
			{
				e.Handled = true;
				EventArgsEx arg = new EventArgsEx() { RecordFps = val };
				Click_RecordFps?.Invoke(this, arg);
				Close();
			}
		}

		/// <summary>
		/// クリック（再生周期）
		/// </summary>
		private void OnClick_PlayFps(object sender, EventArgs e)
		{
			((ToolStripTextBox)gPlayFps.DropDownItems[0]).TextBox.Focus();
		}
		public virtual void OnChangedPlayFps(object sender, EventArgs e)
		{
			if (Double.TryParse(((TextBox)sender).Text, out _))
			{
				((TextBox)sender).BackColor = CommonColor.Text_NormalBackColor;
			}
			else
			{
				((TextBox)sender).BackColor = CommonColor.Text_WarningBackColor;
			}
		}
		public virtual void OnKeyDownPlayFps(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && Double.TryParse(((TextBox)sender).Text, out double val))
			{
				e.Handled = true;
				EventArgsEx arg = new EventArgsEx() { PlayFps = val };
				Click_PlayFps?.Invoke(this, arg);
				Close();
			}
		}

		/// <summary>
		/// 引数をリストから取得
		/// </summary>
		private EventArgsEx GetCrtArg()
		{
			// The copy lets each handler add or strip a type without touching gCrtConvertType, so
			// every event in one opening starts from the list received at opening.
			List<VideoConvertType> convType = new List<VideoConvertType>(gCrtConvertType);
			EventArgsEx arg = new EventArgsEx() { ConvertType = convType };
			return arg;
		}

		/// <summary>
		/// メニュー追加（反転）
		/// </summary>
		private void SetMenu_Reverse()
		{
			foreach (var type in gConvertReverseTypes)
			{
				string group = VideoConvertInfo.GetConvertGroup(type);
				string name = VideoConvertInfo.GetConvertName(type);
				// Each child stores its VideoConvertType as an int, which the conversion handlers
				// cast back to learn the type.
				gConvertReverse.AddChild(group, name, (int)type, false, OnClick_Convert, OnChanged_Convert, null);
			}
		}

		/// <summary>
		/// メニュー追加（2値化）
		/// </summary>
		private void SetMenu_Binary()
		{
			foreach (var type in gConvertBinaryTypes)
			{
				string group = VideoConvertInfo.GetConvertGroup(type);
				string name = VideoConvertInfo.GetConvertName(type);
				gConvertBinary.AddChild(group, name, (int)type, false, OnClick_Convert, OnChanged_Convert, null);
			}
		}

		/// <summary>
		/// メニュー追加（画像処理）
		/// </summary>
		private void SetMenu_Color()
		{
			foreach (var type in gConvertColorTypes)
			{
				string group = VideoConvertInfo.GetConvertGroup(type);
				string name = VideoConvertInfo.GetConvertName(type);
				gConvertColor.AddChild(group, name, (int)type, false, OnClick_Convert, OnChanged_Convert, null);
			}
		}

		/// <summary>
		/// メニュー追加（画像認識）
		/// </summary>
		private void SetMenu_Recognition()
		{
			foreach (var type in gConvertRecognitionTypes)
			{
				string group = VideoConvertInfo.GetConvertGroup(type);
				string name = VideoConvertInfo.GetConvertName(type);
				gConvertRecognition.AddChild(group, name, (int)type, false, OnClick_Convert, OnChanged_Convert, null);
			}
		}

		/// <summary>
		/// メニュー文字列更新（2値化）
		/// </summary>
		private void UpDateMenu_Binary()
		{
			List<ToolStripMenuEx> menus = new List<ToolStripMenuEx>();
			gConvertBinary.GetItems(VideoConvertName.GroupBinary, menus);

			// The binary child is found by its type value; e.g. a ThresholdValue of 128 labels it
			// with the conversion name plus "(128)", while automatic mode appends
			// VideoContextMenu.Auto instead.
			ToolStripMenuEx menu = menus.Find(x => x.Value == (int)VideoConvertType.enBinary);
			string menuName = VideoConvertInfo.GetConvertName(VideoConvertType.enBinary);
			if (VideoConvertInfo.ThresholdAuto)
			{
				menu.Text = menuName + VideoContextMenu.Auto;
			}
			else
			{
				menu.Text = menuName + "(" + VideoConvertInfo.ThresholdValue.ToString() + ")";
			}
		}

		/// <summary>
		/// メニュー文字列更新（色）
		/// </summary>
		private void UpDateMenu_Color()
		{
			List<ToolStripMenuEx> menus = new List<ToolStripMenuEx>();
			gConvertColor.GetItems(VideoConvertName.GroupColor, menus);

			ToolStripMenuEx menu;
			string menuName;

			menu = menus.Find(x => x.Value == (int)VideoConvertType.enDilation);
			menuName = VideoConvertInfo.GetConvertName(VideoConvertType.enDilation);
			// A DilationCount of 3 yields the dilation name plus "(3)"; erosion is labeled the
			// same way from ErosionCount.
			menu.Text = menuName + "(" + VideoConvertInfo.DilationCount.ToString() + ")";

			menu = menus.Find(x => x.Value == (int)VideoConvertType.enErosion);
			menuName = VideoConvertInfo.GetConvertName(VideoConvertType.enErosion);
			menu.Text = menuName + "(" + VideoConvertInfo.ErosionCount.ToString() + ")";
		}

		/// <summary>
		/// 項目チェック
		/// </summary>
		private void OnChanged_Convert(object sender, EventArgs e)
		{
			ToolStripMenuEx menu = (ToolStripMenuEx)sender;
			EventArgsEx arg = GetCrtArg();

			VideoConvertType type = (VideoConvertType)menu.Value;
			// Removing until Remove returns false drops every copy, so the type ends up at most
			// once and, when re-added, at the end.
			while (arg.ConvertType.Remove(type)) { }

			// Example: with [enGrayscale, enInvert], changing the unchecked enReverseV item sends
			// [enGrayscale, enInvert, enReverseV]; changing the checked enInvert item sends
			// [enGrayscale].
			if(menu.Checked == false)
			{
				// 現在：未選択状態
				arg.ConvertType.Add(type);
			}
			Changed_Convert?.Invoke(this, arg);
		}
		private void OnClosed_Convert(object sender, EventArgs e)
		{
			EventArgsEx arg = GetCrtArg();
			Closed_Convert?.Invoke(this, arg);
		}
		private void OnClick_Convert(object sender, EventArgs e)
		{
			ToolStripMenuEx menu = (ToolStripMenuEx)sender;
			EventArgsEx arg = GetCrtArg();

			VideoConvertType type = (VideoConvertType)menu.Value;
			while (arg.ConvertType.Remove(type)) { }

			// The opposite test to OnChanged_Convert: the type is kept only when the item is
			// checked, e.g. a checked enDilation clicked with [enDilation, enInvert] sends
			// [enInvert, enDilation].
			if (menu.Checked == true)
			{
				// 現在：選択状態
				arg.ConvertType.Add(type);
			}
			Click_Convert?.Invoke(this, arg);
		}

		/// <summary>
		/// Carries the OpeningReq input (Zoom, RecordFpsStr, PlayFpsStr, ConvertType) and, on user
		/// actions, the single value that changed.
		/// </summary>
		public class EventArgsEx : EventArgs
		{
			public bool Zoom = false;
			public double RecordFps = 0.0;
			public double PlayFps = 0.0;
			public string RecordFpsStr = "";
			public string PlayFpsStr = "";

			public List<VideoConvertType> ConvertType = new List<VideoConvertType>();

			public EventArgsEx() { }
		}
	}
}
