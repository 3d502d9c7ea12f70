/*
 * Holds the shared, process-wide state and helpers for video handling: progress, message and error
 * notification through a plain EventHandler, camera name lists, image-conversion settings with
 * their defaults, clipboard access, pixel reads, and a file-extension-to-codec lookup. Convert is
 * the central path. It turns a Bitmap into 32-bit form, moves it into an OpenCvWrapper MatData,
 * applies each requested VideoConvertType in list order using the settings held in
 * VideoConvertInfo's static fields, and turns the result back into a 32-bit Bitmap.
 * VideoConvertInfo.Initializaion must run before the name, group and symbol lookups return
 * anything but empty strings. Failures are reported by UtilityError.ThrowException throwing
 * UtilityException; most catch blocks rethrow that type unchanged and wrap any other exception in
 * a new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BradeRo
{
	//*************************************************************************************
	//Video制御用のパブリック属性を記述
	//*************************************************************************************
	#region パブリック属性
	//==============================================
	//処理イベント発生時にコントロールへ通知
	//==============================================
	#region [VideoEventArgs]VideoEventArgs
	public class VideoEventArgs : EventArgs
	{
		/// <summary>
		/// Payload for every notification. CrtCount and MaxCount are filled only by
		/// SendMessage_Progress; MessageStr and Except are filled only by the other two senders.
		/// </summary>
		public VideoMessageType Type;
		public int CrtCount = 0;
		public int MaxCount = 0;
		public string MessageStr = "";
		public Exception Except = null;
	}
	#endregion

	//==============================================
	//メッセージ送信
	//==============================================
	#region [VideoMessage]VideoMessage
	public static class VideoMessage
	{
		/// <summary>
		/// Builds the event data, raises the handler with a null sender when one is given, and
		/// returns the data even when there is no handler, so callers can still read the type and
		/// text.
		/// </summary>
		public static VideoEventArgs SendMessage(
		VideoMessageType Type,
		string MessageStr,
		EventHandler MessageEvent)
		{
			VideoEventArgs e = new VideoEventArgs() { Type = Type, MessageStr = MessageStr };
			if (MessageEvent != null) { MessageEvent(null, e); }
			return e;
		}
		//途中の状態を送る場合
		public static void SendMessage_Progress(
			VideoMessageType Type,
			int Max,
			int Crt,
			EventHandler MessageEvent)
		{
			// Progress is throttled to about ten notifications per run, so most calls send
			// nothing.
			if (MessageEvent == null) { return; } //送信先がない場合はreturn
			VideoEventArgs e = new VideoEventArgs();
			int mesNum = 10;
			// Max is raised to at least 10 so that the step Max / mesNum below is never 0 and the
			// modulo cannot divide by zero. The raised value is what MaxCount reports.
			if (Max < 10) { Max = 10; }
			if (Max < mesNum) { mesNum = Max; }
			// Fires only when Crt is a multiple of the step Max / 10. For example, with Max = 250
			// the step is 25: Crt = 50 sends CrtCount 50, and Crt = 51 sends nothing. With Max =
			// 4, Max becomes 10, the step is 1, and every Crt fires.
			if (Crt % (Max / mesNum) == 0)
			{
				// The first step (Crt = 0) is reported as one tenth of Max rather than 0. With Max
				// = 250, Crt = 0 sends CrtCount 25.
				if ((Crt / (Max / mesNum)) == 0) { e.CrtCount = Max / 10; }
				else { e.CrtCount = Crt; }
				e.Type = Type;
				e.MaxCount = Max;
				if (MessageEvent != null) { MessageEvent(null, e); }
			}
		}
		//エラー（例外）を送る場合
		public static void SendMessage_Error(
			VideoMessageType Type,
			string MessageStr,
			Exception Except,
			EventHandler MessageEvent)
		{
			// Same pattern as SendMessage, but it also carries the exception and does not return
			// the event data.
			VideoEventArgs e = new VideoEventArgs() { Type = Type, MessageStr = MessageStr, Except = Except };
			if (MessageEvent != null) { MessageEvent(null, e); }
		}
	}
	#endregion

	//==============================================
	//カメラ情報格納
	//==============================================
	#region [Code][CameraInfo]カメラ情報格納
	public static class CameraInfo
	{
		/// <summary>
		/// Must be called before the name lists are used, because they stay null until then. It
		/// also queries both device back ends for the cameras currently present.
		/// </summary>
		public static void Initializaion()
		{
			WebName = new List<string>();
			SelectedWebName = new List<string>();
			IpName = new List<string>();
			SelectedIpName = new List<string>();
			MF_WebCamera = MF_CameraData.GetDevices();
			CV_WebCamera = CV_CameraPlayer.GetDevices();
		}
		/// <summary>
		/// Resets only the recording frame rate. The name lists and device arrays are left as they
		/// are.
		/// </summary>
		public static void ClearBase() //初期状態に戻す
		{
			CamWriteFps = 15.0;
		}
		/// <summary>
		/// Each setter stores a new list copied from data, so later changes to the caller's list do
		/// not affect the stored one. A null data makes the List constructor throw.
		/// </summary>
		public static void SetWebName(List<string> data)
		{
			WebName = new List<string>(data);
		}
		public static void SetSelectedWebName(List<string> data)
		{
			SelectedWebName = new List<string>(data);
		}
		public static void SetIpName(List<string> data)
		{
			IpName = new List<string>(data);
		}
		public static void SetSelectedIpName(List<string> data)
		{
			SelectedIpName = new List<string>(data);
		}
		public static List<string> WebName = null;
		public static List<string> SelectedWebName = null;
		public static List<string> IpName = null;
		public static List<string> SelectedIpName = null;
		/// <summary>
		/// Device snapshots taken at Initializaion. They are not refreshed until Initializaion is
		/// called again.
		/// </summary>
		public static MF_CameraDevice[] MF_WebCamera = null;
		public static string[] CV_WebCamera = null;
		/// <summary>
		/// Frame rate used when writing camera video. ClearBase puts it back to 15.0.
		/// </summary>
		public static double CamWriteFps = 15.0;
	}
	#endregion
	//==============================================
	//ビデオ変換情報
	//==============================================
	#region [Code][VideoConvertInfoConst]VideoConvertInfoConst
	public static class VideoConvertInfoConst
	{
		//静的ワーク変数
		public const bool ThresholdRectEnabled = false; //2値化を行う矩形を有効にするか
		/// <summary>
		/// Factory defaults that VideoConvertInfo's fields start with and that ClearConvert
		/// restores. Both colour-extraction bounds default to black.
		/// </summary>
		public const int DilationCount = 10; //膨張コントロールを実行する回数（初期値）
		public const int ErosionCount = 10; //収縮コントロールを実行する回数（初期値）
		public const bool ThresholdAuto = true; //閾値計算を行うか（初期値）
		public const int ThresholdValue = 0; //閾値を手動で入力する場合（初期値）
		public static readonly System.Drawing.Color ColorExtractMin = System.Drawing.Color.FromArgb(0, 0, 0); //色抽出の最小値を指定（初期値）
		public static readonly System.Drawing.Color ColorExtractMax = System.Drawing.Color.FromArgb(0, 0, 0); //色抽出の最大値を指定（初期値）
		public const bool QrDrawFrame = true; //QrCodeの位置を矩形で書くか（初期値）
		public const int QrFrameWidth = 5; //QrCodeの位置を書く矩形の線の太さ（初期値）
		public static readonly System.Drawing.Color QrFrameColor = System.Drawing.Color.FromArgb(255, 0, 0); //QrCodeの位置を書く矩形の色（初期値）
		public const bool QrDrawCode = false; //QrCodeをテキストで書き込むか（初期値）
		public static readonly double QrFontScale = 0.7; //QrCodeをテキストで書き込む時の文字のスケール（初期値）
		public static readonly System.Drawing.Color QrTextColor = System.Drawing.Color.FromArgb(0, 0, 255); //QrCodeをテキストで書き込む時の色（初期値）
	}
	#endregion
	#region [Code][VideoConvertInfo]VideoConvertInfo
	/// <summary>
	/// One row of the conversion lookup table: the enum value plus the group, display name and
	/// symbol strings shown for it.
	/// </summary>
	public class VideoConvertItem
	{
		public VideoConvertType Type = VideoConvertType.enNon;
		public string Group = "";
		public string Name = "";
		public string Symbol = "";
		public VideoConvertItem(
					VideoConvertType _Type,
					string _Group,
					string _Name,
					string _Symbol)
		{
			Type = _Type;
			Group = _Group;
			Name = _Name;
			Symbol = _Symbol;
		}
	}
	/// <summary>
	/// Global, mutable conversion settings read by Utility_VideoConvert.Convert on every call, plus
	/// the lookup table that maps each VideoConvertType to its display strings.
	/// </summary>
	public static class VideoConvertInfo
	{
		public static void Initializaion()
		{
			CreateConvert();
		}
		public static void ClearBase() //初期状態に戻す
		{
		}
		/// <summary>
		/// Restores every tunable setting to its VideoConvertInfoConst default and empties the
		/// threshold rectangle. The lookup table in ConvertItems is left untouched.
		/// </summary>
		public static void ClearConvert()
		{
			gThresholdRectEnabled = VideoConvertInfoConst.ThresholdRectEnabled;
			gThresholdRect = new Rectangle();
			DilationCount = VideoConvertInfoConst.DilationCount;
			ErosionCount = VideoConvertInfoConst.ErosionCount;
			ThresholdAuto = VideoConvertInfoConst.ThresholdAuto;
			ThresholdValue = VideoConvertInfoConst.ThresholdValue;
			ColorExtractMin = VideoConvertInfoConst.ColorExtractMin;
			ColorExtractMax = VideoConvertInfoConst.ColorExtractMax;
			QrDrawFrame = VideoConvertInfoConst.QrDrawFrame;
			QrFrameWidth = VideoConvertInfoConst.QrFrameWidth;
			QrFrameColor = VideoConvertInfoConst.QrFrameColor;
			QrDrawCode = VideoConvertInfoConst.QrDrawCode;
			QrFontScale = VideoConvertInfoConst.QrFontScale;
			QrTextColor = VideoConvertInfoConst.QrTextColor;
		}
		public static void ClearFilter()
		{
		}
		/// <summary>
		/// Only switches the rectangle off. The stored rectangle is kept until the next
		/// SetThresholdRect replaces it.
		/// </summary>
		public static void ClrThresholdRect()
		{
			gThresholdRectEnabled = false;
		}
		public static void SetThresholdRect(Rectangle Rect)
		{
			gThresholdRectEnabled = true;
			gThresholdRect = Rect;
		}
		/// <summary>
		/// When no rectangle is set, the whole bitmap is the area. For example, a 640x480 Bmp gives
		/// (0,0,640,480). Bmp is read only in that case, so a null Bmp fails only when the
		/// rectangle is disabled.
		/// </summary>
		public static Rectangle GetThresholdRect(Bitmap Bmp)
		{ 
			if(gThresholdRectEnabled) 
			{ return gThresholdRect; }
			else
			{ return new Rectangle(0,0, Bmp.Width, Bmp.Height); }
		}
		//VideoConvert関連
		public static void CreateConvert()
		{
			ConvertItems = new List<VideoConvertItem>(){};
			VideoConvertItem Item = new VideoConvertItem(
				VideoConvertType.enNon,
				"",
				"",
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enReverseH,
				VideoConvertName.GroupReverse,
				VideoConvertName.ReverseH,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enReverseV,
				VideoConvertName.GroupReverse,
				VideoConvertName.ReverseV,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enBinary,
				VideoConvertName.GroupBinary,
				VideoConvertName.Binary,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enBinaryLabeling,
				VideoConvertName.GroupBinary,
				VideoConvertName.BinaryLabeling,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enDilation,
				VideoConvertName.GroupColor,
				VideoConvertName.Dilation,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enErosion,
				VideoConvertName.GroupColor,
				VideoConvertName.Erosion,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enGrayscale,
				VideoConvertName.GroupColor,
				VideoConvertName.Grayscale,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enInvert,
				VideoConvertName.GroupColor,
				VideoConvertName.Invert,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enColorExtraction,
				VideoConvertName.GroupColor,
				VideoConvertName.ColorExtraction,
				"");
			ConvertItems.Add(Item);

			Item = new VideoConvertItem(
				VideoConvertType.enQrCode,
				VideoConvertName.GroupRecognition,
				VideoConvertName.QrCode,
				"");
			ConvertItems.Add(Item);
		}
		/// <summary>
		/// The three lookups share one pattern. They return an empty string when the table has not
		/// been built or the type has no row, and otherwise the first row whose Type matches.
		/// </summary>
		public static string GetConvertGroup(VideoConvertType _Type)
		{
			if (ConvertItems == null) { return ""; }
			VideoConvertItem Item = ConvertItems.Find(x => x.Type == _Type);
			if (Item == null) { return ""; }
			return Item.Group;
		}
		public static string GetConvertName(VideoConvertType _Type)
		{
			if (ConvertItems == null) { return ""; }
			VideoConvertItem Item = ConvertItems.Find(x => x.Type == _Type);
			if (Item == null) { return ""; }
			return Item.Name;
		}
		public static string GetConvertSymbol(VideoConvertType _Type)
		{
			if (ConvertItems == null) { return ""; }
			VideoConvertItem Item = ConvertItems.Find(x => x.Type == _Type);
			if (Item == null) { return ""; }
			return Item.Symbol;
		}
		/// <summary>
		/// Private, so it can be changed only through SetThresholdRect, ClrThresholdRect or
		/// ClearConvert. GetThresholdRect reads it.
		/// </summary>
		private static bool gThresholdRectEnabled = VideoConvertInfoConst.ThresholdRectEnabled; //2値化を行う矩形を有効にするか
		private static Rectangle gThresholdRect = new Rectangle(); //2値化を行う矩形（範囲外は0で初期化される事に注意）
		/// <summary>
		/// Number of times one dilation pass is repeated for each enDilation entry in a Convert
		/// call. A value of 0 or less skips the step.
		/// </summary>
		public static int DilationCount = VideoConvertInfoConst.DilationCount; //膨張コントロールを実行する回数
		public static int ErosionCount = VideoConvertInfoConst.ErosionCount; //収縮コントロールを実行する回数
		public static bool ThresholdAuto = VideoConvertInfoConst.ThresholdAuto; //閾値計算を行うか（閾値計算結果を使って2値化を行う場合はtrue）
		/// <summary>
		/// Used only when ThresholdAuto is false.
		/// </summary>
		public static int ThresholdValue = VideoConvertInfoConst.ThresholdValue; //閾値を手動で入力する場合（ThresholdAuto == falseの時に使用される）
		public static Color ColorExtractMin = VideoConvertInfoConst.ColorExtractMin; //色抽出の最小値を指定
		public static Color ColorExtractMax = VideoConvertInfoConst.ColorExtractMax; //色抽出の最大値を指定
		public static bool QrDrawFrame = VideoConvertInfoConst.QrDrawFrame; //QrCodeの位置を矩形で書くか
		public static int QrFrameWidth = VideoConvertInfoConst.QrFrameWidth; //QrCodeの位置を書く矩形の線の太さ
		public static Color QrFrameColor = VideoConvertInfoConst.QrFrameColor; //QrCodeの位置を書く矩形の色
		public static bool QrDrawCode = VideoConvertInfoConst.QrDrawCode; //QrCodeをテキストで書き込むか
		public static double QrFontScale = VideoConvertInfoConst.QrFontScale; //QrCodeをテキストで書き込む時の文字のスケール
		public static Color QrTextColor = VideoConvertInfoConst.QrTextColor; //QrCodeをテキストで書き込む時の色
		/// <summary>
		/// Null until CreateConvert runs (through Initializaion). Until then every Get* lookup
		/// returns an empty string.
		/// </summary>
		public static List<VideoConvertItem> ConvertItems = null;
	}
	#endregion
	//==============================================
	//ビデオ用ユーティリティ
	//==============================================
	#region [Code][UtilityVideo]UtilityVideo
	internal class UtilityVideo
	{
		/// <summary>
		/// SaveExtension and SaveCodec are parallel arrays: the codec at index i goes with the
		/// extension at index i. For example, enAvi maps to enRGB32 and enMp4 maps to enH264.
		/// </summary>
		public static class SaveExtension
		{
			public static Utility.FileExtension[] Val =
				new Utility.FileExtension[] {
				Utility.FileExtension.enWmv,
				Utility.FileExtension.enAvi,
				Utility.FileExtension.enMov,
				Utility.FileExtension.enMp4,
				Utility.FileExtension.enSsv
				};
		}
		public static class SaveCodec
		{
			public static MF_Codec[] Val =
				new MF_Codec[] {
				MF_Codec.enWMV3,
				MF_Codec.enRGB32,
				MF_Codec.enH264,
				MF_Codec.enH264,
				MF_Codec.enH264
				};
		}
		/// <summary>
		/// Extensions accepted when files are read, including file lists taken from the clipboard.
		/// </summary>
		public static class ReadExtension
		{
			public static Utility.FileExtension[] Val =
				new Utility.FileExtension[] {
				Utility.FileExtension.enWmv,
				Utility.FileExtension.enAvi,
				Utility.FileExtension.enMov,
				Utility.FileExtension.enMp4,
				Utility.FileExtension.enSsv
				};
		}
		//クリップボードの内容で読み込むデータを判定
		//文字列データか画像データか判定するのみ
		//データを取り出すものではなく、クリア状態を引き継がないためのもの
		public static bool CheckClipboard()
		{
			try
			{
				System.Windows.Forms.IDataObject DataObject = System.Windows.Forms.Clipboard.GetDataObject();
				//判定
				if (DataObject.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop)) //ファイル情報
				{
					bool Success = false;
					//ファイル拡張子をチェック
					foreach (var FileName in (string[])DataObject.GetData(System.Windows.Forms.DataFormats.FileDrop, false))
					{
						Utility.FileExtension Extension = Utility.GetExtension(FileName);
						if (ReadExtension.Val.Contains(Extension))
						{//対象ファイルがあればOK
							Success = true;
						}
					}
					return Success;
				}
				else if (DataObject.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap)) //ビットマップ情報
				{
					// ThrowException with false always throws. The exception is caught by the
					// catch below, so the caller gets false.
					if (System.Windows.Forms.Clipboard.GetImage() == null) //ビットマップデータ
					{
						UtilityError.ThrowException(false, "", ExceptSubCode.enSub00);
						return false;
					}
					return true;
				}
				return false; //状態変わらず
			}
			catch { return false; } //状態変わらず
		}
		//クリップボードから文字列と画像を取り出す
		public static bool ReadClipboard(
			out List<string> FileName,
			out Bitmap BmpData,
			EventHandler MessageEvent)
		{
			try
			{
				FileName = null;
				BmpData = null;
				System.Windows.Forms.IDataObject DataObject = System.Windows.Forms.Clipboard.GetDataObject();
				//判定
				if (DataObject.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop)) //ファイル情報
				{
					string[] SelectFileData = 
						(string[])DataObject.GetData(System.Windows.Forms.DataFormats.FileDrop, false);
					FileName = new List<string>();
					FileName.AddRange(SelectFileData);
					return true;
				}
				else if (DataObject.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap)) //ビットマップ情報
				{
					BmpData = (Bitmap)System.Windows.Forms.Clipboard.GetImage();
					if (BmpData == null) //ビットマップデータ
					{
						// The thrown exception goes to the catch below, which sends it as an error
						// message and returns false.
						UtilityError.ThrowException(false, VideoError.GetImageData, ExceptSubCode.enSub00);
						return false; //失敗
					}
					return true;
				}
				return true; //状態変わらず
			}
			catch (Exception Ex)
			{
				FileName = null;
				BmpData = null;
				VideoMessage.SendMessage_Error(VideoMessageType.Mes_Error, Ex.Message, Ex, MessageEvent);
				return false; //失敗
			}
		}
		//クリップボードにビットマップデータを書き込む
		public static bool WriteBmpToClipBoard(
			Bitmap SrcBmp,
			EventHandler MessageEvent)
		{
			try
			{
				System.Windows.Forms.Clipboard.Clear();
				System.Windows.Forms.Clipboard.SetDataObject(SrcBmp, true);
				return true; //成功
			}
			catch (Exception Ex)
			{
				VideoMessage.SendMessage_Error(VideoMessageType.Mes_Error, Ex.Message, Ex, MessageEvent);
				return false; //失敗
			}
		}
		////////////////////////////////////////////////////////////////////////////////////
		//32ビットビットマップの画素値をRGBで取得
		public static bool GetBitmapPixel(
			double X,
			double Y,
			Bitmap SrcBitmap,
			out Byte A,
			out Byte R,
			out Byte G,
			out Byte B)
		{
			if (SrcBitmap == null)
			{
				A = 0; R = 0; G = 0; B = 0;
				return false;
			}
			if (SrcBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb &&
					SrcBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb &&
					SrcBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
			{
				A = 0; R = 0; G = 0; B = 0;
				return false;
			}
			
			// The whole bitmap is locked, so every return after this point must call UnlockBits,
			// and each branch below does.
			System.Drawing.Imaging.BitmapData SrcData = SrcBitmap.LockBits(
				new Rectangle(0, 0, SrcBitmap.Width, SrcBitmap.Height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly,
				SrcBitmap.PixelFormat);
			// Casting truncates toward zero, so -0.5 would become pixel 0. Subtracting 1 first
			// makes any negative coordinate land below 0 and be rejected: -0.5 becomes -1.5, then
			// -1.
			if (X < 0.0) {X -= 1;}
			Int32 XCnt = (Int32)(X);
			if (Y < 0.0) {Y -= 1;}
			Int32 YCnt = (SrcBitmap.Height - 1) - (Int32)(Y);
			if (XCnt < 0 || XCnt >= SrcBitmap.Width)
			{
				A = 0; R = 0; G = 0; B = 0;
				SrcBitmap.UnlockBits(SrcData);
				return false;
			}
			if (YCnt < 0 || YCnt >= SrcBitmap.Height)
			{
				A = 0; R = 0; G = 0; B = 0;
				SrcBitmap.UnlockBits(SrcData);
				return false;
			}

			Int32 Crt;
			switch(SrcBitmap.PixelFormat)
			{
				case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
					// The row offset uses Stride rather than Width * 4 because rows can be padded.
					// For 24-bit data the pixel step is 3 bytes, so row padding matters there.
					Crt = (XCnt * 4) + (SrcData.Stride * YCnt);
					B = Marshal.ReadByte(SrcData.Scan0, Crt);
					G = Marshal.ReadByte(SrcData.Scan0, Crt + 1);
					R = Marshal.ReadByte(SrcData.Scan0, Crt + 2);
					// Formats without an alpha channel report the pixel as fully opaque.
					A = 255;
					break;
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
					Crt = (XCnt * 3) + (SrcData.Stride * YCnt);
					B = Marshal.ReadByte(SrcData.Scan0, Crt);
					G = Marshal.ReadByte(SrcData.Scan0, Crt + 1);
					R = Marshal.ReadByte(SrcData.Scan0, Crt + 2);
					A = 255;
					break;
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
					Crt = (XCnt * 4) + (SrcData.Stride * YCnt);
					B = Marshal.ReadByte(SrcData.Scan0, Crt);
					G = Marshal.ReadByte(SrcData.Scan0, Crt + 1);
					R = Marshal.ReadByte(SrcData.Scan0, Crt + 2);
					A = Marshal.ReadByte(SrcData.Scan0, Crt + 3);
					break;
				default:
					B = 0; G = 0; R = 0; A = 0;
					SrcBitmap.UnlockBits(SrcData);
					return false;
			}
			SrcBitmap.UnlockBits(SrcData);
			return true;
		}
		////////////////////////////////////////////////////////////////////////////////////
		//ファイルの拡張子から使用するコーデック名と四文字コードを取得
		public static bool GetFourCC(
			string FileName,
			out MF_Codec FileCodec,
			out Byte[] FourCC)
		{
			List<Utility.FileExtension> CheckExt = new List<Utility.FileExtension>(){
					Utility.FileExtension.enWmv,
					Utility.FileExtension.enAvi,
					Utility.FileExtension.enMov,
					Utility.FileExtension.enMp4,
					Utility.FileExtension.enSsv
					};
			List<MF_Codec> OutCodec = new List<MF_Codec>(){
					MF_Codec.enWMV3,
					MF_Codec.enRGB32,
					MF_Codec.enH264,
					MF_Codec.enH264,
					MF_Codec.enH264
					};
			Byte[][] OutFourCC = new Byte[][]{
					new Byte[]{0x57, 0x4D, 0x56, 0x33},
					new Byte[]{0x4D, 0x4A, 0x50, 0x47},
					new Byte[]{0x48, 0x32, 0x36, 0x34},
					new Byte[]{0x48, 0x32, 0x36, 0x34},
					new Byte[]{0x48, 0x32, 0x36, 0x34}
					};
			Utility.FileExtension fileExt = Utility.GetExtension(FileName);
			// The extension's position in CheckExt selects the matching row of OutCodec and
			// OutFourCC.
			int Cnt = CheckExt.IndexOf(CheckExt.Find(x => x == fileExt));
			if (Cnt < 0)
			{
				// Unknown extensions return false with enDefault and a null FourCC.
				FileCodec = MF_Codec.enDefault;
				FourCC = null;
				return false;
			}
			FileCodec = OutCodec[Cnt];
			FourCC = OutFourCC[Cnt];
			return true;
		}
	}
	#endregion
	//==============================================
	//ビデオ変換情報
	//==============================================
	#region [Code]Utility_VideoConvert

	public static class Utility_VideoConvert
	{
		/// <summary>
		/// Message text in the form "&lt;ConversionErr&gt;:&lt;group&gt;_&lt;name&gt;". A type with
		/// no row, or enNon, gives "&lt;ConversionErr&gt;:_".
		/// </summary>
		public static string GetConvertError(VideoConvertType Type)
		{
			return VideoError.ConversionErr + ":" + 
				VideoConvertInfo.GetConvertGroup(Type) + "_" + 
				VideoConvertInfo.GetConvertName(Type);
		}
		/// <summary>
		/// Reverse lookup from display name to enum value, trying every enum value in declaration
		/// order. Any value without a row has the name "", so an empty Convert matches the first
		/// such value, or the first enum value of all when the table has not been built.
		/// </summary>
		public static bool GetConvertType(string Convert, out VideoConvertType Type)
		{
			VideoConvertType[] allConvert = (VideoConvertType[])Enum.GetValues(typeof(VideoConvertType));
			foreach (VideoConvertType type in allConvert)
			{
				if (Convert == VideoConvertInfo.GetConvertName(type))
				{
					Type = type;
					return true;
				}
			}
			Type = VideoConvertType.enNon;
			return false;
		}
		/// <summary>
		/// In practice failures reach the caller as UtilityException rather than as a false result,
		/// because ThrowException throws and the catch block rethrows that type. Each step works in
		/// place on MatDat, so later entries in ConvertType see the output of earlier ones, and a
		/// repeated entry is applied again.
		/// </summary>
		public static bool Convert(
				List<VideoConvertType> ConvertType,
				Bitmap SrcData,
				out Bitmap DstData32,
				EventHandler MessageEvent = null)
		{
			OpenCvWrapper wOpenCv = null;
			DstData32 = null;
			try
			{
				//領域チェック
				if(SrcData == null)
				{
					DstData32 = null;
					UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00);
					return false;
				}
				//一度32bit化
				bool Success = Utility.GetBitmap32(SrcData, out DstData32);
				// DstData32 is the 32-bit working copy. If no conversions are requested it is
				// returned as is, and OpenCV is never created.
				UtilityError.ThrowException(Success, VideoError.GetBitmap32, ExceptSubCode.enSub01);
				//変換操作がない場合はreturn
				if (ConvertType == null || ConvertType.Count == 0) { return true; }
				wOpenCv = new OpenCvWrapper();
				//32bitのBitmap→MatData変換
				OpenCvWrapper.MatData MatDat;
				Success = wOpenCv.Btimap32ToMatData(DstData32, out MatDat);
				UtilityError.ThrowException(Success, VideoError.Btimap32ToMatData, ExceptSubCode.enSub02);
				Success = false;

				for (int num = 0; num < ConvertType.Count; num++)
				{
					switch (ConvertType[num])
					{
						//左右反転
						case VideoConvertType.enReverseH:
							Success = wOpenCv.ReverseH(ref MatDat);
							UtilityError.ThrowException(Success, VideoError.ReverseH, ExceptSubCode.enSub03);
							break;
						//上下反転
						case VideoConvertType.enReverseV:
							Success = wOpenCv.ReverseV(ref MatDat);
							UtilityError.ThrowException(Success, VideoError.ReverseV, ExceptSubCode.enSub04);
							break;
						//色反転
						case VideoConvertType.enInvert:
							Success = wOpenCv.Invert(ref MatDat);
							UtilityError.ThrowException(Success, VideoError.Invert, ExceptSubCode.enSub05);
							break;
						//膨張コントロール
						case VideoConvertType.enDilation:
							for (int Cnt = 0; Cnt < VideoConvertInfo.DilationCount; Cnt++)
							{
								Success = wOpenCv.Dilation(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.Dilation, ExceptSubCode.enSub06);
							}
							break;
						//収縮コントロール
						case VideoConvertType.enErosion:
							for (int Cnt = 0; Cnt < VideoConvertInfo.ErosionCount; Cnt++)
							{
								Success = wOpenCv.Erosion(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.Erosion, ExceptSubCode.enSub07);
							}
							break;
						//グレースケール化
						case VideoConvertType.enGrayscale:
							// Skipped when the data is already single-channel, so grayscale after
							// binary conversion is a no-op rather than an error.
							if (MatDat.Channel != 1)
							{
								Success = wOpenCv.RgbToGray(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.RgbToGray, ExceptSubCode.enSub08);
							}
							break;
						//2値化
						case VideoConvertType.enBinary:
							// Binary conversion needs a gray image, so colour input is reduced to
							// one channel first.
							if (MatDat.Channel != 1)
							{
								Success = wOpenCv.RgbToGray(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.RgbToGray, ExceptSubCode.enSub09);
							}
							if (VideoConvertInfo.ThresholdAuto)
							{//閾値計算を実行
								Success = wOpenCv.GrayToBinary(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.GrayToBinary, ExceptSubCode.enSub10);
							}
							else
							{//手動で閾値指定
								Success = wOpenCv.GrayToBinaryByThreshold(ref MatDat, VideoConvertInfo.ThresholdValue);
								UtilityError.ThrowException(Success, VideoError.GrayToBinaryByThreshold, ExceptSubCode.enSub11);
							}
							break;
						//2値化&ラベリング
						case VideoConvertType.enBinaryLabeling:
							if (MatDat.Channel != 1)
							{
								Success = wOpenCv.RgbToGray(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.RgbToGray, ExceptSubCode.enSub12);
							}
							if(VideoConvertInfo.ThresholdAuto)
							{//閾値計算を実行
								Success = wOpenCv.GrayToBinary(ref MatDat);
								UtilityError.ThrowException(Success, VideoError.GrayToBinary, ExceptSubCode.enSub13);
							}
							else
							{//手動で閾値指定
								Success = wOpenCv.GrayToBinaryByThreshold(ref MatDat, VideoConvertInfo.ThresholdValue);
								UtilityError.ThrowException(Success, VideoError.GrayToBinaryByThreshold, ExceptSubCode.enSub14);
							}
							Success = wOpenCv.BinaryLabeling(ref MatDat);
							UtilityError.ThrowException(Success, VideoError.BinaryLabeling, ExceptSubCode.enSub15);
							break;
						//色抽出
						case VideoConvertType.enColorExtraction:
							{
								// The bounds must have one byte per channel. One-channel data uses
								// only the R parts of the colours. Three- and four-channel data
								// pass R, G, B in that order, so alpha is never bounded. Any other
								// channel count aborts the conversion.
								Byte[] MinVal = null;
								Byte[] MaxVal = null;
								switch (MatDat.Channel)
								{
									case 1:
										MinVal = new Byte[] { VideoConvertInfo.ColorExtractMin.R };
										MaxVal = new Byte[] { VideoConvertInfo.ColorExtractMax.R };
										break;
									case 3:
									case 4:
										MinVal = new Byte[] {
											VideoConvertInfo.ColorExtractMin.R,
											VideoConvertInfo.ColorExtractMin.G,
											VideoConvertInfo.ColorExtractMin.B
										};
										MaxVal = new Byte[] {
											VideoConvertInfo.ColorExtractMax.R,
											VideoConvertInfo.ColorExtractMax.G,
											VideoConvertInfo.ColorExtractMax.B
										};
										break;
									default:
										UtilityError.ThrowException(false, VideoError.NotCompatibleType, ExceptSubCode.enSub16);
										return false;
								}
								Success = wOpenCv.InRange(ref MatDat, MinVal, MaxVal);
								UtilityError.ThrowException(Success, VideoError.InRange, ExceptSubCode.enSub17);
							}
							break;
						//QrCode検出
						case VideoConvertType.enQrCode:
							Byte[] QrMat;
							Point[] QrPoint;
							// The detected code bytes and corner points are discarded; only the
							// drawing on MatDat, controlled by the Qr settings, reaches the
							// output. Success is forced to true because the call's result is not
							// checked.
							wOpenCv.GetQrCode(
								ref MatDat,
								out QrMat,
								out QrPoint,
								VideoConvertInfo.QrDrawFrame,
								VideoConvertInfo.QrFrameWidth,
								VideoConvertInfo.QrFrameColor,
								VideoConvertInfo.QrDrawCode,
								VideoConvertInfo.QrFontScale,
								VideoConvertInfo.QrTextColor
								);
							Success = true;
							break;
						default:
							UtilityError.ThrowException(false, VideoError.NotCompatibleType, ExceptSubCode.enSub18);
							return false;
					}
					if (!Success)
					{
						UtilityError.ThrowException(false, VideoError.Convert, ExceptSubCode.enSub19);
						break;
					}
				}
				//MatData→32bitのBitmap変換
				Bitmap Bmp32 = DstData32;
				Success = wOpenCv.MatDataToBitmap32(MatDat, out DstData32);
				// The reference check keeps the caller's bitmap alive when GetBitmap32 gave back
				// the same object instead of a new one.
				if (Bmp32 != null && !ReferenceEquals(Bmp32, SrcData)) { Bmp32.Dispose(); }
				UtilityError.ThrowException(Success, VideoError.MatDataToBitmap32, ExceptSubCode.enSub20);
				return true;
			}
			catch (Exception Ex)
			{
				// UtilityException is passed through unchanged so that its specific sub-code
				// survives. Any other exception is wrapped with sub-code 21.
				if (Ex is UtilityException) { throw; }
				DstData32 = null;
				UtilityError.ThrowException(false, VideoError.Convert, ExceptSubCode.enSub21, Ex);
				return false;
			}
			finally
			{
				//OpenCvの後始末
				if (wOpenCv != null) { wOpenCv.Dispose(); }
			}
		}
		//32bitビットマップのビットデータを取る
		private static bool Convert_GetByteData32(
			Bitmap SrcData32,
			out System.Drawing.Imaging.BitmapData SrcBmpData32,
			out Byte[] SrcByteData32)
		{
			try
			{
				//32bitにして行順にデータが格納されている状態にする
				Utility.ConvertToBitmap32(ref SrcData32);
				UtilityError.ThrowException(
					Convert_Lock32(SrcData32, out SrcBmpData32),
					VideoError.Convert_Lock32, ExceptSubCode.enSub00);
				SrcByteData32 = new Byte[SrcBmpData32.Stride * SrcBmpData32.Height];
				Marshal.Copy(SrcBmpData32.Scan0, SrcByteData32, 0, SrcByteData32.Length);
				return true;
			}
			catch (Exception Ex)
			{
				SrcBmpData32 = null;
				SrcByteData32 = null;
				if (Ex is UtilityException) { throw; }
				UtilityError.ThrowException(false, VideoError.GetByteData32, ExceptSubCode.enSub01, Ex);
				return false;
			}
		}
		//元に戻す
		private static bool Convert_SetByteData32(
			Bitmap SrcData32,
			System.Drawing.Imaging.BitmapData SrcBmpData32,
			Byte[] SrcByteData32)
		{
			// Writes the whole buffer back over the locked memory and then unlocks, which ends the
			// pairing started by Convert_GetByteData32. A null argument throws without unlocking.
			try
			{
				if(SrcData32 == null || SrcBmpData32 == null || SrcByteData32 == null)
				{
					UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00);
					return false;
				}
				Marshal.Copy(SrcByteData32, 0, SrcBmpData32.Scan0, SrcByteData32.Length);
				Convert_UnLock32(SrcData32, SrcBmpData32);
				return true;
			}
			catch (Exception Ex)
			{
				if (Ex is UtilityException) { throw; }
				UtilityError.ThrowException(false, VideoError.SetByteData32, ExceptSubCode.enSub01, Ex);
				return false;
			}
		}
		//32bitビットマップをロック
		private static bool Convert_Lock32(Bitmap SrcData32, out System.Drawing.Imaging.BitmapData SrcBmpData32)
		{
			try
			{
				if(SrcData32 == null)
				{
					SrcBmpData32 = null;
					UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00);
					return false;
				}
				// Accepts only the two 32-bit layouts, so every pixel is 4 bytes and the offset
				// arithmetic used elsewhere holds.
				if(SrcData32.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb && 
					SrcData32.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				{
					SrcBmpData32 = null;
					UtilityError.ThrowException(false, VideoError.PixelFormat, ExceptSubCode.enSub01);
					return false;
				}
				System.Drawing.Rectangle SrcRect = new System.Drawing.Rectangle(0, 0, SrcData32.Width, SrcData32.Height);
				SrcBmpData32 = SrcData32.LockBits(SrcRect, System.Drawing.Imaging.ImageLockMode.ReadOnly, SrcData32.PixelFormat);
				return true;
			}
			catch (Exception Ex)
			{
				SrcBmpData32 = null;
				if (Ex is UtilityException) { throw; }
				UtilityError.ThrowException(false, VideoError.Convert_Lock32, ExceptSubCode.enSub02, Ex);
				return false;
			}
		}
		//32bitビットマップのロックをアンロック
		private static bool Convert_UnLock32(Bitmap SrcData32, System.Drawing.Imaging.BitmapData SrcBmpData32)
		{
			try
			{
				if (SrcData32 == null || SrcBmpData32 == null)
				{
					UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00);
					return false;
				}
				SrcData32.UnlockBits(SrcBmpData32);
				return true;
			}
			catch (Exception Ex)
			{
				UtilityError.ThrowException(false, VideoError.Convert_UnLock32, ExceptSubCode.enSub01, Ex);
				return false;
			}
		}
	}
	#endregion
	//==============================================
	//処理失敗の処理内容を記述
	//==============================================
	#region [Code][UtilityException]UtilityException
	[Serializable]
	public class UtilityException : Exception
	{
		public UtilityException() { }
		public UtilityException(string message) : base(message) { }
		public UtilityException(string message, Exception inner) : base(message, inner) { }
		protected UtilityException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) { }
	}
	/// <summary>
	/// Central error helper. Nearly every failure path in this namespace goes through
	/// ThrowException, so UtilityException is the type callers should expect to catch.
	/// </summary>
	public static class UtilityError
	{
		/// <summary>
		/// Field prefixes that frame the two parts of every UtilityException message built below:
		/// the caller's comment and the inner exception's own message.
		/// </summary>
		public const string CommentField = "Comment:";
		public const string OrgMessageField = "OrgMessage:";
		/// <summary>
		/// Does nothing when c is true, so it can follow a call as a one-line check.
		/// Otherwise it always throws a UtilityException. For comment "abc" and a sub-code whose
		/// value is 3, the message is "Comment:abc (SubCode3) OrgMessage:", with the inner
		/// exception's message appended when one is given.
		/// </summary>
		public static void ThrowException(bool c, string ReferencedMessage, ExceptSubCode subCode = ExceptSubCode.enSub00, Exception ThrowException = null)
		{
			if (!c)
			{
				if (ThrowException != null)
				{ throw new UtilityException(CommentField + ReferencedMessage + " (SubCode" + ((int)subCode).ToString() + ") " + OrgMessageField + ThrowException.Message, ThrowException); }
				else
				{ throw new UtilityException(CommentField + ReferencedMessage + " (SubCode" + ((int)subCode).ToString() + ") " + OrgMessageField); }
			}
		}
	}
	#endregion
	#endregion
}
