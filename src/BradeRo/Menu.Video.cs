/*
 * Provides the Japanese and English captions for the video settings dialog; each property returns
 * its two-element array's entry at LanguageIndex. The captions start with the tab names Basic,
 * Conversion, Memory, Syncro, Log and Licence, then basic options such as log file name, hint
 * decimal places, font choice and text and video encodings. Image processing captions cover
 * dilation and erosion counts, the binarization threshold, the colour extraction range and QR code
 * drawing. The rest cover memory buffer view sizes and their files, playback speed and volume,
 * command sizes for the device and video interfaces, and status, log, reset and update.
 */
using System.Windows.Forms;

namespace BradeRo
{
    // ポリライン動画の名前，菜単で使用
    public static class VideoInfoMenu
    {
        /// <summary>
        /// These six captions name the dialog's sections; each getter reads LanguageIndex when
        /// called, so a language change shows up the next time a caption is fetched.
        /// </summary>
        public static string MenuBase
        {
            get { return gMenuBase[LanguageIndex]; }
        }
        private static readonly string[] gMenuBase =
        {
            "基本",
            "Basic",
        };
        public static string MenuConvert
        {
            get { return gMenuConvert[LanguageIndex]; }
        }
        private static readonly string[] gMenuConvert =
        {
            "変換",
            "Conversion",
        };
        public static string MenuMassBuffer
        {
            get { return gMenuMassBuffer[LanguageIndex]; }
        }
        private static readonly string[] gMenuMassBuffer =
        {
            "ﾒﾓﾘ",
            "Memory",
        };
        public static string MenuSyncro
        {
            get { return gMenuSyncro[LanguageIndex]; }
        }
        private static readonly string[] gMenuSyncro =
        {
            "同期",
            "Syncro",
        };
        public static string MenuLog
        {
            get { return gMenuLog[LanguageIndex]; }
        }
        private static readonly string[] gMenuLog =
        {
            "ﾛｸﾞ",
            "Log",
        };
        public static string MenuLicense
        {
            get { return gMenuLicense[LanguageIndex]; }
        }
        private static readonly string[] gMenuLicense =
        {
            "ﾗｲｾﾝｽ",
            "Licence",
        };
        public static string LogFileStr
        {
            get { return gLogFileStr[LanguageIndex]; }
        }
        private static readonly string[] gLogFileStr =
        {
            "ﾛｸﾞﾌｧｲﾙ名",
            "Log file name",
        };
        public static string HintDigit
        {
            get { return gHintDigit[LanguageIndex]; }
        }
        private static readonly string[] gHintDigit =
        {
            "ﾋﾝﾄ表示の小数点桁数",
            "Number of decimal places in Hint",
        };
        public static string InstalledFont
        {
            get { return gInstalledFont[LanguageIndex]; }
        }
        private static readonly string[] gInstalledFont =
        {
            "ﾌｫﾝﾄ選択で全てのｲﾝｽﾄｰﾙﾌｫﾝﾄを使う",
            "Use all installation fonts in font selection",
        };
        public static string TextEncode
        {
            get { return gTextEncode[LanguageIndex]; }
        }
        private static readonly string[] gTextEncode =
        {
            "文字ｴﾝｺｰﾄﾞ",
            "Font encode",
        };

        /// <summary>
        /// VideoAspect captions a fixed aspect ratio switch and VideoEncode the video encoding
        /// choice.
        /// </summary>
        public static string VideoAspect
        {
            get { return gVideoAspect[LanguageIndex]; }
        }
        private static readonly string[] gVideoAspect =
        {
            "ﾋﾞﾃﾞｵｱｽﾍﾟｸﾄ比固定",
            "Video fixed aspect",
        };
        public static string VideoEncode
        {
            get { return gVideoEncode[LanguageIndex]; }
        }
        private static readonly string[] gVideoEncode =
        {
            "ﾋﾞﾃﾞｵｴﾝｺｰﾄﾞ",
            "Video encode",
        };
        /// <summary>
        /// Captions the frames-per-second value used when writing camera footage.
        /// </summary>
        public static string CamWriteFps
        {
            get { return gCamWriteFps[LanguageIndex]; }
        }
        private static readonly string[] gCamWriteFps =
        {
            "ｶﾒﾗ映像書込みFPS",
            "Camera writing FPS",
        };
        /// <summary>
        /// Dilation and erosion counts get separate captions with parallel arrays, one per
        /// morphological step.
        /// </summary>
        public static string DilationCount
        {
            get { return gDilationCount[LanguageIndex]; }
        }
        private static readonly string[] gDilationCount =
        {
            "膨張回数",
            "Number of Dilation",
        };
        public static string ErosionCount
        {
            get { return gErosionCount[LanguageIndex]; }
        }
        private static readonly string[] gErosionCount =
        {
            "収縮回数",
            "Number of Erosion",
        };
        /// <summary>
        /// ThresholdAuto labels the automatic binarization threshold choice and ThresholdValue the
        /// threshold itself; in English the latter is just the word Value.
        /// </summary>
        public static string ThresholdAuto
        {
            get { return gThresholdAuto[LanguageIndex]; }
        }
        private static readonly string[] gThresholdAuto =
        {
            "2値化自動閾値",
            "Automatic threshold in binarization",
        };
        public static string ThresholdValue
        {
            get { return gThresholdValue[LanguageIndex]; }
        }
        private static readonly string[] gThresholdValue =
        {
            "閾値",
            "Value",
        };
        /// <summary>
        /// Minimum and maximum colour extraction captions come as a pair describing one range.
        /// </summary>
        public static string ColorExtractionMin
        {
            get { return gColorExtractionMin[LanguageIndex]; }
        }
        private static readonly string[] gColorExtractionMin =
        {
            "色抽出最小",
            "Color extraction Min",
        };
        public static string ColorExtractionMax
        {
            get { return gColorExtractionMax[LanguageIndex]; }
        }
        private static readonly string[] gColorExtractionMax =
        {
            "色抽出最大",
            "Color extraction Max",
        };
        /// <summary>
        /// QrLineWidth's text is just Line width in English, with no mention of QR codes.
        /// </summary>
        public static string QrCodeDraw
        {
            get { return gQrCodeDraw[LanguageIndex]; }
        }
        private static readonly string[] gQrCodeDraw =
        {
            "QRｺｰﾄﾞ描画",
            "Draw QR code",
        };
        public static string QrLineWidth
        {
            get { return gQrLineWidth[LanguageIndex]; }
        }
        private static readonly string[] gQrLineWidth =
        {
            "線幅",
            "Line width",
        };
        /// <summary>
        /// FileBuffer labels the option of using a file as memory; the MassBuffer and MassStrBuffer
        /// groups that follow each pair a view-size caption, a bytes unit suffix and a file name
        /// caption, one group for variables and one for strings.
        /// </summary>
        public static string FileBuffer
        {
            get { return gFileBuffer[LanguageIndex]; }
        }
        private static readonly string[] gFileBuffer =
        {
            "ﾌｧｲﾙをﾒﾓﾘｰとして使う",
            "Use the file as a memory",
        };
        public static string MassBuffer
        {
            get { return gMassBuffer[LanguageIndex]; }
        }
        private static readonly string[] gMassBuffer =
        {
            "変数用ﾋﾞﾕｰｻｲｽﾞ",
            "View size of variable",
        };
        /// <summary>
        /// The unit suffix keeps its parentheses in both languages, and MassStrBufferByte holds
        /// identical texts, so either can label a byte count.
        /// </summary>
        public static string MassBufferByte
        {
            get { return gMassBufferByte[LanguageIndex]; }
        }
        private static readonly string[] gMassBufferByte =
        {
            "(ﾊﾞｲﾄ)",
            "(bytes)",
        };
        /// <summary>
        /// MassBufferName, MassStrBufferName, DeviceCmd and VideoCmd all hold the same File name
        /// texts in separate arrays, so editing one leaves the others unchanged.
        /// </summary>
        public static string MassBufferName
        {
            get { return gMassBufferName[LanguageIndex]; }
        }
        private static readonly string[] gMassBufferName =
        {
            "ﾌｧｲﾙ名",
            "File name",
        };
        public static string MassStrBuffer
        {
            get { return gMassStrBuffer[LanguageIndex]; }
        }
        private static readonly string[] gMassStrBuffer =
        {
            "文字列用ﾋﾞﾕｰｻｲｽﾞ",
            "View size of string",
        };
        public static string MassStrBufferByte
        {
            get { return gMassStrBufferByte[LanguageIndex]; }
        }
        private static readonly string[] gMassStrBufferByte =
        {
            "(ﾊﾞｲﾄ)",
            "(bytes)",
        };
        public static string MassStrBufferName
        {
            get { return gMassStrBufferName[LanguageIndex]; }
        }
        private static readonly string[] gMassStrBufferName =
        {
            "ﾌｧｲﾙ名",
            "File name",
        };
        /// <summary>
        /// The synchronised playback speed caption is followed by labels for its slow and fast ends
        /// and for the speed range.
        /// </summary>
        public static string SyncroTimeRate
        {
            get { return gSyncroTimeRate[LanguageIndex]; }
        }
        private static readonly string[] gSyncroTimeRate =
        {
            "同期再生速度",
            "Playback speed",
        };
        public static string SyncroTimeRateLo
        {
            get { return gSyncroTimeRateLo[LanguageIndex]; }
        }
        private static readonly string[] gSyncroTimeRateLo =
        {
            "低速",
            "Slow",
        };
        public static string SyncroTimeRateHi
        {
            get { return gSyncroTimeRateHi[LanguageIndex]; }
        }
        private static readonly string[] gSyncroTimeRateHi =
        {
            "高速",
            "Fast",
        };
        /// <summary>
        /// The English entry ends with a space, which stays part of the returned caption.
        /// </summary>
        public static string SyncroTimeRateRange
        {
            get { return gSyncroTimeRateRange[LanguageIndex]; }
        }
        private static readonly string[] gSyncroTimeRateRange =
        {
            "速度ﾚﾝｼﾞ",
            "Speed range ",
        };
        /// <summary>
        /// Volume caption with Low and High end labels, laid out like the speed group.
        /// </summary>
        public static string SyncroVolume
        {
            get { return gSyncroVolume[LanguageIndex]; }
        }
        private static readonly string[] gSyncroVolume =
        {
            "音量",
            "Volume",
        };
        public static string SyncroVolumeLo
        {
            get { return gSyncroVolumeLo[LanguageIndex]; }
        }
        private static readonly string[] gSyncroVolumeLo =
        {
            "低",
            "Low",
        };
        public static string SyncroVolumeHi
        {
            get { return gSyncroVolumeHi[LanguageIndex]; }
        }
        private static readonly string[] gSyncroVolumeHi =
        {
            "高",
            "High",
        };
        /// <summary>
        /// Command size captions for the device and the video interfaces, each followed by a File
        /// name caption.
        /// </summary>
        public static string DeviceCmdSize
        {
            get { return gDeviceCmdSize[LanguageIndex]; }
        }
        private static readonly string[] gDeviceCmdSize =
        {
            "ﾃﾞﾊﾞｲｽI/F用ｺﾏﾝﾄﾞｻｲｽﾞ",
            "Command Size for Device I/F",
        };
        public static string DeviceCmd
        {
            get { return gDeviceCmd[LanguageIndex]; }
        }
        private static readonly string[] gDeviceCmd =
        {
            "ﾌｧｲﾙ名",
            "File name",
        };
        public static string VideoCmdSize
        {
            get { return gVideoCmdSize[LanguageIndex]; }
        }
        private static readonly string[] gVideoCmdSize =
        {
            "ﾋﾞﾃﾞｵI/F用ｺﾏﾝﾄﾞｻｲｽﾞ",
            "Command Size for Video I/F",
        };
        public static string VideoCmd
        {
            get { return gVideoCmd[LanguageIndex]; }
        }
        private static readonly string[] gVideoCmd =
        {
            "ﾌｧｲﾙ名",
            "File name",
        };
        /// <summary>
        /// Status and LogFile caption the entries for showing status and the log file; this LogFile
        /// property is unrelated to the LogFile name fields of GraphInfo and VideoInfo and only
        /// shares the name.
        /// </summary>
        public static string Status
        {
            get { return gStatus[LanguageIndex]; }
        }
        private static readonly string[] gStatus =
        {
            "状態表示",
            "Status",
        };
        public static string LogFile
        {
            get { return gLogFile[LanguageIndex]; }
        }
        private static readonly string[] gLogFile =
        {
            "ﾛｸﾞﾌｧｲﾙ表示",
            "Log file",
        };
        /// <summary>
        /// Clear and Ok caption the reset-to-default and update actions; despite the property name,
        /// Ok returns Update in English.
        /// </summary>
        public static string Clear
        {
            get { return gClear[LanguageIndex]; }
        }
        private static readonly string[] gClear =
        {
            "規定値に戻す",
            "Default",
        };
        public static string Ok
        {
            get { return gOk[LanguageIndex]; }
        }
        private static readonly string[] gOk =
        {
            "更新",
            "Update",
        };
        #region フィールド
        /// <summary>
        /// Shared by every caption of this class; 0 selects Japanese and 1 English, and any other
        /// value makes all getters throw IndexOutOfRangeException because each array has two
        /// entries.
        /// </summary>
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
