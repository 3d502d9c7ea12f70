/*
 * Builds the main graph window in one constructor. It checks a set of enums, initializes the
 * application, conversion and graph settings, loads them from the settings file or falls back to
 * defaults, and loads five cursors from embedded resources. Some settings are then fixed in code.
 * It docks the canvas, message panel, menu and side paddings, runs the designer setup and sets the
 * title. Finally it links the menu and message panel to the canvas and hands the status-bar label
 * and progress bar to AppInfo.AppResource.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// グラフ
    /// </summary>
    public partial class FormGraph : Form
    {
        // 固定部分
        private readonly GraphCanvas graphCanvas;
        private readonly MessagePanel graphMessage;
        private readonly GraphMenu graphMenu;
        // ステータスバー
        private System.ComponentModel.IContainer components;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel stripStatusLabel;
        private ToolStripProgressBar stripStatusProgress;
        // 位置調整
        private readonly Panel leftPadding = new Panel();
        private readonly Panel rightPadding = new Panel();

        /// <summary>
        /// 初期化
        /// </summary>
        public FormGraph()
        {
            // --- Enum を 循環参照チェック ---
            bool bRes = true;
            // Every check runs even after one fails, because bRes is only ever switched to false.
            // A single error box covers any number of failures, and construction continues
            // afterwards.
            if (!GraphBoxFile.CheckEnum<GraphType>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<DataType>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<ShapeElementType>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<ShapeTextType>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<ShapeDirection>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<ShapeCapData.CapType>()) bRes = false;
            if (!GraphBoxFile.CheckEnum<ShapeSelectMode>()) bRes = false;
            if (!InfoFile.CheckEnum<FileType>()) bRes = false;
            if (!InfoFile.CheckEnum<WriteType>()) bRes = false;
            if (!InfoFile.CheckEnum<FontFamiType>()) bRes = false;
            if (!InfoFile.CheckEnum<Utility_Fft.Window>()) bRes = false;
            if (!InfoFile.CheckEnum<DecibelType>()) bRes = false;
            if (!InfoFile.CheckEnum<LanguageType>()) bRes = false;
            if (!bRes) MessageBox.Show("Enum を更新する必要あり", "ｴﾗｰ", MessageBoxButtons.OK, MessageBoxIcon.Error);


            // アプリケーションの設定クラス
            AppInfo.AppSetting.Initializaion();

            // コンバート情報初期化
            GraphConvertInfo.Initializaion();
            VideoConvertInfo.Initializaion();

            // グラフ情報初期化
            GraphInfo.Initializaion();
            VideoInfo.Initializaion();

            // 設定ファイル読み込み
            if (!InfoFile.ReadFile())
            {
                // コンバート情報初期化
                AppInfo.AppSetting.Initializaion();
                GraphConvertInfo.Initializaion();
                VideoConvertInfo.Initializaion();
                // グラフ情報初期化
                GraphInfo.Initializaion();
                VideoInfo.Initializaion();
            }

            // --- カーソル情報 ---
            using (var ms = new MemoryStream(Properties.Resources.cross_rm))
            {
                // Each MemoryStream is disposed as soon as its setter returns, so the setter has
                // to consume the cursor data during the call.
                AppInfo.AppResource.SetCrossCursor(ms);
            }
            using (var ms = new MemoryStream(Properties.Resources.hand_pointer))
            {
                AppInfo.AppResource.SetHandCursor(ms);
            }
            using (var ms = new MemoryStream(Properties.Resources.hand_grip))
            {
                AppInfo.AppResource.SetHandGripCursor(ms);
            }
            using (var ms = new MemoryStream(Properties.Resources.finger_pointer))
            {
                AppInfo.AppResource.SetFingerCursor(ms);
            }
            using (var ms = new MemoryStream(Properties.Resources.finger_grip))
            {
                AppInfo.AppResource.SetFingerGripCursor(ms);
            }

            // 動画エンコーダー
            AppInfo.AppSetting.VideoEncorder = VideoEncorder.enMediaFoundation;
            AppInfo.AppSetting.WebCamEncorder = VideoEncorder.enOpenCv;
            AppInfo.AppSetting.IpCamEncorder = VideoEncorder.enOpenCv;

            // 本体
            Width = 950;
            // InitializeComponent later sets ClientSize to 928 by 444, which replaces this outer
            // size.
            Height = 500;
            graphCanvas = new GraphCanvas();
            FormClosing += graphCanvas.OnClosing;
            graphMessage = new MessagePanel();
            graphMenu = new GraphMenu();
            // WinForms docks controls starting from the last one added. The two 5-pixel paddings
            // therefore take the full height first, and the menu lands above the message panel.
            // The canvas fills what remains between them.
            leftPadding.Width = 5;
            rightPadding.Width = 5;
            leftPadding.Dock = DockStyle.Left;
            rightPadding.Dock = DockStyle.Right;
            graphCanvas.Dock = DockStyle.Fill;
            graphMessage.Dock = DockStyle.Top;
            graphMenu.Dock = DockStyle.Top;
            Controls.Add(graphCanvas);
            Controls.Add(graphMessage);
            Controls.Add(graphMenu);
            Controls.Add(leftPadding);
            Controls.Add(rightPadding);

            // InitializeComponent creates the status-strip fields and sets Text to "Form1". The
            // title and status-bar hand-offs below must therefore come after this call.
            InitializeComponent();
            this.Text = AppInfo.AplAssemblyInfo.Title
                        + "  [ " + AppInfo.AplAssemblyInfo.FileVersion
                        + " ]";
            // ちらつき防止
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // メニューバー
            graphCanvas.InitMenu(graphMenu);
            // The height is read after InitMenu so that the message panel matches the menu as set
            // up there.
            graphMessage.Height = graphMenu.Height;
            graphCanvas.SetMessage(graphMessage);

            // カーソル位置
            AppInfo.AppResource.Progress = stripStatusProgress;
            // The label starts at a placeholder coordinate text, and the progress bar starts at
            // zero.
            AppInfo.AppResource.Label = stripStatusLabel;
            AppInfo.AppResource.LabelText = "(---, ---)";
            AppInfo.AppResource.SetProgress(0, 0);

            // 上マージン
            AppInfo.AppSetting.ShowTypeMesBarV = ShowType.enAnyTime;
            AppInfo.AppSetting.ShowTypeMesBarH = ShowType.enSelected;
            AppInfo.AppSetting.ShowTypeEditBarV = ShowType.enSelected;

            // デバッグ用
            GlobalDebug.Selected = GlobalDebug.Select.enStopWatch;
        }
    }

}
