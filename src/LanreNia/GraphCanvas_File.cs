/*
 * File menu handlers, plus the dialog helpers they use for data and filter files. Reading passes
 * the names from OpenFileDialog to ReadFile. Saving builds a filter from the selected graphs with
 * GetSaveDialogFilter, asks for a name with SaveFileDialog and passes both to WriteFile. Every
 * dialog starts in the shared gAccessPath, while each kind keeps its own last file name and filter
 * index. The Set...Histry helpers update these after an OK, so the next dialog of that kind
 * reopens in the same place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using BradeRo;
using static BradeRo.AppInfo;
using static BradeRo.CommonText;


namespace LanreNia
{
	// データファイル入出力系の処理 ----------------------------------------------
	public partial class GraphCanvas : Panel
	{
		// データファイル選択
		private void OnFileOpening(object sender, EventArgs e)
		{
		}

		private void OnFileClosed(object sender, EventArgs e)
		{
			this.Focus();
			this.Refresh();
		}

		// データ読み込み
		private void OnFileRead(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("FileRead");
			// ReadFile receives null when the dialog is cancelled; the end marker is recorded only
			// when it returns true.
			if(ReadFile(OpenFileDialog()) == true){ AppSetting.SetProcessEnd("FileRead"); }
		}

		// データのセーブ
		private void OnFileWrite(object sender, EventArgs e)
		{
			String fileName;

			AppSetting.SetProcessStart("FileWrite");
			// True selects the save filter with two binary patterns. An empty filter means nothing
			// is selected, and the handler stops before showing a dialog.
			String Filter = GetSaveDialogFilter(true, out List<int> GraphIndex);
			if(Filter == ""){ return; }
			fileName = SaveFileDialog(Filter);

			//--- Save file
			if (WriteFile(fileName, GraphIndex, false) == false){ return; }
			AppSetting.SetProcessEnd("FileWrite");
		}

		/// <summary>
		/// FormClose is called first, then Application.Exit ends the application.
		/// </summary>
		private void OnFileClose(object sender, EventArgs e)
		{
			//--- アプリ終了処理
			FormClose();
			Application.Exit();
		}


		//----- ファイル読込系ユーティリティ --------------------------------------
		private String[] OpenFileDialog()
		{
			// ReadExtension.Val entries 0-1 form the text group, 2-4 sound, 5-8 video and 9-11
			// binary, so Val must hold at least 12 entries. Each group is joined as "*.a;*.b" and
			// used both in the visible label and as the pattern.
			string trgText = "*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[0]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[1]);
			string trgSound = "*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[2]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[3]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[4]);
			string trgVideo = "*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[5]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[6]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[7]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[8]);
			string trgBinary = "*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[9]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[10]) + ";*." + Utility.GetExtensionStr(UtilityGraph.ReadExtension.Val[11]);

			//--- ファイル選択ダイアログの設定
			OpenFileDialog ItemDialog = new OpenFileDialog();
			ItemDialog.InitialDirectory = gAccessPath; 	// 記憶されている最終アクセスにする
			ItemDialog.FileName = gOpenFileHistory;			// 最終アクセスファイルを記憶しておく
			ItemDialog.Multiselect = true;					// 複数選択
			// Label and pattern alternate, separated by '|', giving five entries: text, sound,
			// video, binary and all. The 1-based FilterIndex counts in this order.
			ItemDialog.Filter = TextFile + "(" + trgText + ")|" + trgText + "|" + SoundFile + "(" + trgSound + ")|" + trgSound 
				+ "|" + VideoFile + "(" + trgVideo + ")|" + trgVideo + "|" + BinaryFile + "(" + trgBinary + ")|" + trgBinary + "|" + AllFile + "(*.*)|*.*";
			ItemDialog.FilterIndex = gOpenFileIndex;			// ファイルフィルターの初期値は最終アクセスファイルを記憶しておく
			ItemDialog.Title = OpenFile;
			
			//--- ファイル選択ダイアログを表示し、「OK」ボタンがクリックされたら戻り値 true
			DialogResult ret = ItemDialog.ShowDialog();
			if(ret == DialogResult.OK)
			{
				// With Multiselect on, only the first chosen file updates the stored folder and
				// name, but all names are returned.
				SetOpenFileHistry(ItemDialog.FileNames[0]);
				gOpenFileIndex = ItemDialog.FilterIndex;
				return ItemDialog.FileNames;
			}
			return null;
		}
		/// <summary>
		/// Same as OpenFileDialog but for *.fil filter files, with its own remembered name and
		/// index; gAccessPath is shared with data files.
		/// </summary>
		private String[] OpenFilterDialog()
		{
			//--- ファイル選択ダイアログの設定
			OpenFileDialog ItemDialog = new OpenFileDialog();
			ItemDialog.InitialDirectory = gAccessPath; 	// 記憶されている最終アクセスにする
			ItemDialog.FileName = gOpenFilterHistory;		// 最終アクセスファイルを記憶しておく
			ItemDialog.Multiselect = true;					// 複数選択
			ItemDialog.Filter = FilterFile + "(*.fil)|*.fil";
			ItemDialog.FilterIndex = gOpenFilterIndex;		// ファイルフィルターの初期値は最終アクセスファイルを記憶しておく
			ItemDialog.Title = OpenFile;
			
			//--- ファイル選択ダイアログを表示し、「OK」ボタンがクリックされたら戻り値 true
			DialogResult ret = ItemDialog.ShowDialog();
			if(ret == DialogResult.OK)
			{
				SetOpenFilterHistry(ItemDialog.FileNames[0]);
				gOpenFilterIndex = ItemDialog.FilterIndex;
				return ItemDialog.FileNames;
			}
			return null;
		}


		//----- ファイル書込系ユーティリティ --------------------------------------
		private string GetSaveDialogFilter(bool Ssg, out List<int> GraphIndex)
		{
			string trgText;
			string trgSound;
			string trgVideo;
			string trgBinary;
			string Filter;

			// The selected indices go out through GraphIndex for the later WriteFile call. No
			// selection gives null and an empty filter, which callers treat as a stop.
			GraphIndex = GetSelectedGraphIndex();
			if(GraphIndex == null || GraphIndex.Count == 0){ GraphIndex = null; return ""; }

			if (Ssg == true)
			{
				// SaveExtension entries 0-1 are text, 2 is sound and 3 is binary; when Ssg is
				// true, entry 4 is added to binary. That extra pattern is the only difference
				// between the two branches.
				trgText = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[0]) + ";*." +
					Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[1]);
				trgSound = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[2]);
				trgBinary = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[3]) + ";*." +
					Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[4]);
				Filter = TextFile + "(" + trgText + ")|" + trgText + "|" + SoundFile + "(" + trgSound + ")|" + trgSound + "|" +
					BinaryFile + "(" + trgBinary + ")|" + trgBinary + "|" + AllFile + "(*.*)|*.*";
			}
			else
			{
				trgText = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[0]) + ";*." +
					Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[1]);
				trgSound = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[2]);
				trgBinary = "*." + Utility.GetExtensionStr(UtilityGraph.SaveExtension.Val[3]);
				Filter = TextFile + "(" + trgText + ")|" + trgText + "|" + SoundFile + "(" + trgSound + ")|" + trgSound + "|" +
					BinaryFile + "(" + trgBinary + ")|" + trgBinary + "|" + AllFile + "(*.*)|*.*";
			}

			return Filter;
		}
		/// <summary>
		/// Returns the chosen full path, or null on cancel. Both filters have four entries in the
		/// same order, so the single gSaveFileIndex picks the same kind of entry either way.
		/// </summary>
		private String SaveFileDialog(string Filter)
		{
			//--- ファイル選択ダイアログの設定
			SaveFileDialog ItemDialog = new SaveFileDialog();
			ItemDialog.InitialDirectory = gAccessPath; 	// 記憶されている最終アクセスにする
			ItemDialog.FileName = gSaveFileHistory;		// 最終アクセスファイルを記憶しておく
			ItemDialog.Filter = Filter;
			ItemDialog.FilterIndex = gSaveFileIndex;		// ファイルフィルターの初期値は最終アクセスファイルを記憶しておく
			ItemDialog.Title = SaveFile;
			
			//--- ファイル選択ダイアログを表示し、「OK」ボタンがクリックされたら戻り値 true
			DialogResult ret = ItemDialog.ShowDialog();
			if(ret == DialogResult.OK)
			{
				SetSaveFileHistry(ItemDialog.FileName);
				gSaveFileIndex = ItemDialog.FilterIndex;

				return ItemDialog.FileName;
			}
			return null;
		}
		/// <summary>
		/// Save counterpart for *.fil filter files, with its own remembered name and index.
		/// </summary>
		private String SaveFilterDialog()
		{
			//--- ファイル選択ダイアログの設定
			SaveFileDialog ItemDialog = new SaveFileDialog();
			ItemDialog.InitialDirectory = gAccessPath; 	// 記憶されている最終アクセスにする
			ItemDialog.FileName = gSaveFilterHistory;			// 最終アクセスファイルを記憶しておく
			ItemDialog.Filter = FilterFile + "(*.fil)|*.fil";
			ItemDialog.FilterIndex = gSaveFilterIndex;		// ファイルフィルターの初期値は最終アクセスファイルを記憶しておく
			ItemDialog.Title = SaveFile;
			
			//--- ファイル選択ダイアログを表示し、「OK」ボタンがクリックされたら戻り値 true
			DialogResult ret = ItemDialog.ShowDialog();
			if(ret == DialogResult.OK)
			{
				SetSaveFilterHistry(ItemDialog.FileName);
				gSaveFilterIndex = ItemDialog.FilterIndex;

				return ItemDialog.FileName;
			}
			return null;
		}
		/// <summary>
		/// Null or empty names are ignored. Otherwise the folder goes to the shared gAccessPath and
		/// the bare name to this dialog kind's history, so dir\a.txt sets gAccessPath to dir and
		/// the name to a.txt.
		/// </summary>
		private void SetOpenFileHistry(string fileName)
		{
			if (fileName == null || fileName == "") { return; }
			gAccessPath = Path.GetDirectoryName(fileName);		// ファイル選択入出力の最終アクセスを記憶しておく
			gOpenFileHistory = Path.GetFileName(fileName);	// ファイル選択の最終アクセスファイルを記憶しておく
		}

		private void SetSaveFileHistry(string fileName)
		{
			if (fileName == null || fileName == "") { return; }
			gAccessPath = Path.GetDirectoryName(fileName);
			gSaveFileHistory = Path.GetFileName(fileName);	// ファイル選択の最終アクセスファイルを記憶しておく
		}

		private void SetOpenFilterHistry(string fileName)
		{
			if (fileName == null || fileName == "") { return; }
			gAccessPath = Path.GetDirectoryName(fileName);		// ファイル選択入出力の最終アクセスを記憶しておく
			gOpenFilterHistory = Path.GetFileName(fileName);	// ファイル選択の最終アクセスファイルを記憶しておく
		}

		private void SetSaveFilterHistry(string fileName)
		{
			if (fileName == null || fileName == "") { return; }
			gAccessPath = Path.GetDirectoryName(fileName);		// ファイル選択入出力の最終アクセスを記憶しておく
			gSaveFilterHistory = Path.GetFileName(fileName);	// ファイル選択の最終アクセスファイルを記憶しておく
		}

	}
}
