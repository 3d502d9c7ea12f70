/*
 * Holds the application settings object and two static helpers. AppSetting keeps its defaults in
 * field initializers, and Initializaion, ClearBase, ClearMassBuffer and ClearSyncro each write
 * back some of those same values. Initializaion also measures the display DPI and builds the axis
 * styles and the font family list, which depend on the language and installed-font flag set just
 * before. Changing the language pushes its index into many static text tables. TemporaryFolder
 * resolves, and creates if needed, a temp folder beside the executable, which GetTempFile and
 * RemoveTempFiles use for numbered buffer files. GlobalDebug sends timing output to the console
 * and text to an optional RichTextBox; its timer methods act only when enStopWatch is selected.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using Size2 = System.Drawing.Size;
using System.IO.Ports;

namespace BradeRo
{
    //設定
    public class AppSetting
    {
        //コンストラクタ
        public AppSetting()
        {

        }

        //初期化
        public void Initializaion()
        {
            //アプリケーション署名
            AppSyncro = false;

            // The language is applied before CreateAxis and CreateFontFamilies run below, since
            // the font selection reads gLanuage.
            gLanuage = AppSettingConst.Lanuage;
            SetLanguage(gLanuage);
            HintDigit = 6;
            InstalledFont = false;
            FontType = FontFamiType.enStandardJp;
            TextEncode = "shift_jis";
            Aspect = false;
            MF_ReaderCodec = MF_Codec.enYUY2;
            //大容量メモリ
            MassBufDblViewSize = 0;
            MassBufDblName = "MassBuffer";
            MassBufStrViewSize = 0;
            MassBufStrName = "MassStrBuffer";

            //設定
            SyncroTimeRate = 1.0;
            SyncroVolume = 0.5;
            DeviceCmdSize = 10;
            DeviceCmdName = "DeviceCmdmemory";
            VideoCmdSize = 10;
            VideoCmdName = "VideoCmdmemory";

            // CrtDpi is the horizontal DPI of a Graphics over a new 100×100 bitmap; DpiScale
            // divides it by this base.
            DefaultDpi = 96.0;
            Graphics g = Graphics.FromImage(new Bitmap(100, 100));
            CrtDpi = g.DpiX;
            g.Dispose();

            // CreateAxis disposes any existing axis styles before building new ones, so calling
            // Initializaion again replaces them.
            CreateAxis();
            // InstalledFont was set to false above, so this loads the standard family set for the
            // current language.
            CreateFontFamilies();
        }

        /// <summary>
        /// Written directly by the default branch of CreateFontFamilies, which bypasses the
        /// property setter and so does not rerun SetLanguage.
        /// </summary>
        private LanguageType gLanuage = AppSettingConst.Lanuage;
        public LanguageType Lanuage
        {
            get { return gLanuage; }
            // The setter updates the text tables but does not rebuild FontFamilies. Call
            // CreateFontFamilies for that, since SetFont returns early when the installed-font
            // flag is unchanged.
            set { gLanuage = value; SetLanguage(gLanuage); }
        }
        private void SetLanguage(LanguageType _Language)
        {
            // Every table receives the enum's numeric value as an index, so the enum order has to
            // match the order of language entries in each table.
            CommonText.LanguageIndex = (int)_Language;
            GraphConvertName.LanguageIndex = (int)_Language;
            VideoConvertName.LanguageIndex = (int)_Language;
            GraphError.LanguageIndex = (int)_Language;
            VideoError.LanguageIndex = (int)_Language;
            MemoryError.LanguageIndex = (int)_Language;
            GraphWarning.LanguageIndex = (int)_Language;
            VideoWarning.LanguageIndex = (int)_Language;
            CanvasMenu.LanguageIndex = (int)_Language;
            GraphInfoMenu.LanguageIndex = (int)_Language;
            VideoInfoMenu.LanguageIndex = (int)_Language;
            ColorDialogMenu.LanguageIndex = (int)_Language;
            CameraDialogMenu.LanguageIndex = (int)_Language;
            GraphContextMenu.LanguageIndex = (int)_Language;
            VideoContextMenu.LanguageIndex = (int)_Language;
            AxisContextMenu.LanguageIndex = (int)_Language;
            ToolContextMenu.LanguageIndex = (int)_Language;
            ShapeContextMenu.LanguageIndex = (int)_Language;
        }

        //測定値の丸め桁数
        public int HintDigit = 6;
        //フォントの有効化(Falseは標準フォントを使用する)
        public bool InstalledFont;
        public FontFamiType FontType = FontFamiType.enStandardJp;
        //テキスト出力で使用する文字コード
        public string TextEncode = "shift_jis";
        //ビデオキャプチャ画像に対して伸縮処理を行うかどうかの指定(IPカメラのアスペクト比は不明)
        public bool Aspect;
        public MF_Codec MF_ReaderCodec = MF_Codec.enYUY2;
        //大容量メモリ
        public int MassBufDblViewSize = 0;
        public string MassBufDblName = "MassBuffer";
        public int MassBufStrViewSize = 0;
        public string MassBufStrName = "MassStrBuffer";
        //設定
        public double SyncroTimeRate = 1.0;
        public double SyncroVolume = 0.5;
        public int DeviceCmdSize = 10;
        public string DeviceCmdName = "DeviceCmdmemory";
        public int VideoCmdSize = 10;
        public string VideoCmdName = "VideoCmdmemory";
        //同期の有効化
        public bool AppSyncro;
        //ビデオエンコーダ
        public VideoEncorder VideoEncorder;
        public VideoEncorder WebCamEncorder;
        public VideoEncorder IpCamEncorder;

        /// <summary>
        /// All three styles share fonts, text, back and line colours and differ only in frame
        /// colours. X draws left and bottom in FrameColor1 and top and right in FrameColor2, Y
        /// swaps those, and LT uses FrameColor2 for left and top and FrameColor1 for right and
        /// bottom.
        /// </summary>
        private void CreateAxis()
        {
            //ＸY軸の作成
            if (AxisInfoX != null) { AxisInfoX.Dispose(); }
            AxisInfoX = new Utility_AxisInfo
            {
                TextFont = new Font(CommonText.FontName, 9, FontStyle.Regular),
                ExpFont = new Font(CommonText.FontName, 8, FontStyle.Regular),
                TextColor = CommonColor.Axis_TextColor,
                BackColor = CommonColor.Axis_BackColor,
                LinePen = new Utility_Pen(1, CommonColor.Axis_LineColor, System.Drawing.Drawing2D.DashStyle.Solid),
                FramePen = new Utility_FramePen()
            };
            AxisInfoX.FramePen.LeftPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoX.FramePen.TopPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoX.FramePen.RightPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoX.FramePen.BottomPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
            if (AxisInfoY != null) { AxisInfoY.Dispose(); }
            AxisInfoY = new Utility_AxisInfo
            {
                TextFont = new Font(CommonText.FontName, 9, FontStyle.Regular),
                ExpFont = new Font(CommonText.FontName, 8, FontStyle.Regular),
                TextColor = CommonColor.Axis_TextColor,
                BackColor = CommonColor.Axis_BackColor,
                LinePen = new Utility_Pen(1, CommonColor.Axis_LineColor, System.Drawing.Drawing2D.DashStyle.Solid),
                FramePen = new Utility_FramePen()
            };
            AxisInfoY.FramePen.LeftPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoY.FramePen.TopPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoY.FramePen.RightPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoY.FramePen.BottomPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            //左上座標軸
            if (AxisInfoLT != null) { AxisInfoLT.Dispose(); }
            AxisInfoLT = new Utility_AxisInfo
            {
                TextFont = new Font(CommonText.FontName, 9, FontStyle.Regular),
                ExpFont = new Font(CommonText.FontName, 8, FontStyle.Regular),
                TextColor = CommonColor.Axis_TextColor,
                BackColor = CommonColor.Axis_BackColor,
                LinePen = new Utility_Pen(1, CommonColor.Axis_LineColor, System.Drawing.Drawing2D.DashStyle.Solid),
                FramePen = new Utility_FramePen()
            };
            AxisInfoLT.FramePen.LeftPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoLT.FramePen.TopPen = new Utility_Pen(1, CommonColor.FrameColor2, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoLT.FramePen.RightPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
            AxisInfoLT.FramePen.BottomPen = new Utility_Pen(1, CommonColor.FrameColor1, System.Drawing.Drawing2D.DashStyle.Solid);
        }
        public Utility_AxisInfo AxisInfoX;
        public Utility_AxisInfo AxisInfoY;
        public Utility_AxisInfo AxisInfoLT;
        /// <summary>
        /// Chooses between all installed families and a fixed standard set for the language,
        /// records the choice in FontType, and replaces FontFamilies.
        /// </summary>
        public void CreateFontFamilies()
        {
            //解放
            if (FontFamilies != null)
            {
                foreach (FontFamily Fontfamily in FontFamilies)
                {
                    if (Fontfamily != null) { Fontfamily.Dispose(); }
                }
            }
            switch (gLanuage)
            {
                case LanguageType.enJapanese:
                    if (InstalledFont)
                    {
                        FontType = FontFamiType.enInstalled;
                        FontFamilies = Utility.GetFontFamily();
                    }
                    else
                    {
                        //標準フォント(JP)
                        FontType = FontFamiType.enStandardJp;
                        FontFamilies = Utility.GetStandartFontFamilyJp();
                    }
                    break;
                case LanguageType.enEnglish:
                    if (InstalledFont)
                    {
                        FontType = FontFamiType.enInstalled;
                        FontFamilies = Utility.GetFontFamily();
                    }
                    else
                    {
                        //標準フォント(EN)
                        FontType = FontFamiType.enStandardEn;
                        FontFamilies = Utility.GetStandartFontFamilyEn();
                    }
                    break;
                // An unrecognised language falls back to Japanese with the standard set, ignoring
                // InstalledFont.
                default:
                    //規定値になって切り替わる
                    gLanuage = LanguageType.enJapanese;
                    FontType = FontFamiType.enStandardJp;
                    FontFamilies = Utility.GetStandartFontFamilyJp();
                    break;
            }
        }
        public bool GetInstalledFont()
        {
            return InstalledFont;
        }
        public void SetFont(bool Installed)
        {
            // The rebuild is skipped only when a list exists and the flag is unchanged, so the
            // first call always builds.
            if ((FontFamilies != null) && (InstalledFont == Installed)) { return; }
            InstalledFont = Installed;
            CreateFontFamilies();
        }
        public string GetHintDigit()
        {
            // Yields a standard fixed-point format string: HintDigit 6 gives "F6", so 1.5 formats
            // as "1.500000".
            return "F" + HintDigit.ToString();
        }

        //共通
        public List<FontFamily> FontFamilies;
        public ShowType ShowTypeMesBarV = ShowType.enSelected; //積算値の選択バーの表示（全体か選択だけか）
        public ShowType ShowTypeMesBarH = ShowType.enSelected; //評価値の選択バーの表示（全体か選択だけか）
        public ShowType ShowTypeEditBarV = ShowType.enSelected; //編集バーの表示（波形中間位置の表示か選択位置の表示）

        //ウインドウ初期化
        public void ClearBase()
        {
            HintDigit = 6;
            InstalledFont = false;
            FontType = FontFamiType.enStandardJp;
            TextEncode = "shift_jis";
            Aspect = false;
            MF_ReaderCodec = MF_Codec.enYUY2;

            // InstalledFont was just set to false, so this always reloads the standard font set
            // for the current language.
            CreateFontFamilies();
        }

        //大容量メモリ　メッセージ
        public void ClearMassBuffer()
        {
            MassBufDblViewSize = 0;
            MassBufDblName = "MassBuffer";
            MassBufStrViewSize = 0;
            MassBufStrName = "MassStrBuffer";
        }

        //シンクロ　メッセージ
        public void ClearSyncro()
        {
            SyncroTimeRate = 1.0;
            SyncroVolume = 0.5;
            DeviceCmdSize = 10;
            DeviceCmdName = "DeviceCmdmemory";
            VideoCmdSize = 10;
            VideoCmdName = "VideoCmdmemory";
        }

        //テンポラリフォルダ内でまだ存在しないファイル名を探して返す。
        public int TempFileIndex = 0;
        /// <summary>
        /// Probes FileName plus an index, starting at TempFileIndex, until no such file exists.
        /// Example: with "MassBuffer0" present and "MassBuffer1" absent, it returns
        /// temp\MassBuffer1 and leaves the index at 2.
        /// </summary>
        public string GetTempFile(string FileName)
        {
            string TempFile;
            while (true)
            {
                // The index is appended directly to the name, with no separator or extension.
                TempFile = TemporaryFolder.GetPath() + @"\" + FileName + TempFileIndex.ToString();
                if (File.Exists(TempFile) == false)
                {
                    break;
                }
                else
                {
                    TempFileIndex++;
                }
            }
            // The file is not created here, so moving past the returned index stops the next call
            // from handing out the same name before the caller writes it.
            TempFileIndex++;
            return TempFile;
        }

        //テンポラリフォルダの内容消去
        public void RemoveTempFiles()
        {
            string TempPath;
            TempPath = TemporaryFolder.GetPath();
            //指定フォルダ内のファイル一覧を取得する
            foreach (string buf in System.IO.Directory.GetFiles(TempPath, AppInfo.AppSetting.MassBufStrName + @"*.*"))
            {
                TemporaryFolder.RemoveFile(buf);
            }
            foreach (string buf in System.IO.Directory.GetFiles(TempPath, AppInfo.AppSetting.MassBufDblName + @"*.*"))
            {
                TemporaryFolder.RemoveFile(buf);
            }
        }

        //解析開始
        public string CrtProcess = "";
        //進捗通知イベント
        public event EventHandler ProcessStart;
        public event EventHandler ProcessEnd;
        //進捗通知
        public void SetProcessStart(string Prosess)
        {
            // Handlers get no useful arguments (sender is null), so they read CrtProcess to learn
            // which process started.
            CrtProcess = Prosess;
            if (ProcessStart != null)
            {
                ProcessStart(null, new EventArgs());
            }
        }
        public void SetProcessEnd(string Prosess)
        {
            // The suffix lets handlers tell an end from a start, e.g. "Load" becomes "Load_End".
            CrtProcess = Prosess + "_End";
            if (ProcessEnd != null)
            {
                ProcessEnd(null, new EventArgs());
            }
        }

        //画面解像度(DPI)
        public double DefaultDpi = 96.0;
        public double CrtDpi = 96.0;
        /// <summary>
        /// Example: a CrtDpi of 144 gives 1.5.
        /// </summary>
        public double DpiScale()
        {
            return CrtDpi / DefaultDpi;
        }
    }

    public static class TemporaryFolder
    {
        public static string GetPath()
        {
            // The path is rebuilt on every call and the folder is created if missing, so callers
            // can write into the returned path directly.
            string TempFolder = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\temp";
            if (Directory.Exists(TempFolder) == false)
            {
                Directory.CreateDirectory(TempFolder);
            }
            return TempFolder;
        }
        //テンポラリフォルダの内容消去
        public static void RemoveFiles(string Extension)
        {
            // An empty extension would give the pattern "*.", so it is rejected along with null.
            if ((Extension == null) || (Extension == "")) { return; }
            string TempPath;
            TempPath = GetPath();
            //指定フォルダ内のファイル一覧を取得する
            foreach (string buf in System.IO.Directory.GetFiles(TempPath, "*." + Extension))
            {
                RemoveFile(buf);
            }
        }
        /// <summary>
        /// Returns true also when the file is absent, and false only when Exists or Delete throws.
        /// </summary>
        public static bool RemoveFile(string FileName)
        {
            try
            {
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    //デバッグ用　テキスト出力 or　時間
    public static class GlobalDebug
    {
        public enum Select
        {
            /// <summary>ステータール出力</summary>
            enStatus,
            /// <summary>時間　計測参照</summary>
            enStopWatch
        }
        /// <summary>
        /// Defaults to enStatus, under which StartTimer, StopTimer and ShowTimer do nothing.
        /// </summary>
        public static Select Selected = Select.enStatus;
        public static Stopwatch StopWatch = new Stopwatch();
        public static System.Windows.Forms.RichTextBox TextBox = null;
        /// <summary>デバッグ用の任意の数値</summary>
        public static int DebNum = -1;
        public static void StartTimer()
        {
            if (Selected != Select.enStopWatch) { return; }
            // Restart zeroes the elapsed time, so calling this while a measurement is running
            // begins a new interval.
            if (StopWatch.IsRunning == true)
            {
                StopWatch.Restart();
            }
            else
            {
                StopWatch.Start();
            }
        }
        public static void StopTimer()
        {
            if (Selected != Select.enStopWatch) { return; }
            StopWatch.Stop();
        }
        /// <summary>
        /// Works as a lap marker. When the watch is running it prints the elapsed time tagged with
        /// Num and restarts, so each call reports the time since the previous one. When the watch
        /// is stopped it only starts it and prints nothing.
        /// </summary>
        public static void ShowTimer(int Num)
        {
            if (Selected != Select.enStopWatch) { return; }
            if (StopWatch.IsRunning == true)
            {
                StopWatch.Stop();
                // For Num 3 and about 12 ms this prints "3:00:00:00.0123456".
                Console.WriteLine(Num.ToString() + ":{0}", StopWatch.Elapsed.ToString());
                StopWatch.Restart();
            }
            else
            {
                StopWatch.Start();
            }
        }
        /// <summary>
        /// Does nothing until TextBox is assigned; every append also moves input focus to the text
        /// box.
        /// </summary>
        public static void AddText(string _Text)
        {
            if (TextBox == null) { return; }
            TextBox.AppendText(_Text);
            // キャレットを末尾に移動し編集フォーカス
            TextBox.SelectionStart = TextBox.Text.Length;
            TextBox.Focus();
            // キャレットが含まれるようにスクロール
            TextBox.ScrollToCaret();
        }
        public static void OnDebugChanged(object sender, EventArgs e)
        {
            // The sender must be a RichTextBox or the cast throws; text that is not an integer
            // leaves DebNum unchanged.
            if (Int32.TryParse(((System.Windows.Forms.RichTextBox)sender).Text, out int Result) == true)
            {
                DebNum = Result;
            }
        }
    }
}
