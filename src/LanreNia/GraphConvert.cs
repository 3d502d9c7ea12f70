using BradeRo;
using System.Numerics;

namespace LanreNia
{
    public static class GraphConvertInfoConst
    {
        /// <summary>
        /// The default file layout is X followed by several Y columns.
        /// </summary>
        public const BradeRo.FileType FileFormat = BradeRo.FileType.enGraphXYYY;      //入力および出力ファイルの形式
        /// <summary>
        /// A line counts as data by starting with this word. It is used only by the XY..Y and
        /// XY..XY layouts.
        /// </summary>
        public const string FileFormatWord = "Time";    //データ行頭の文字列。enGraphXYYYとenGraphXYXYで使用
        public const bool TsvCsvIgnoreHeader = false;   //tsvとcsvファイル形式の冒頭行をデータとみなさない

        public const bool PointInterpolation = true;    //点と点の間を繋げるように線形補間する
        public const bool DecimateFile = false;         //ファイル読み込み時に間引きをするフラグ

        /// <summary>
        /// The value is a power of two. At AudioSamplingF = 64000 Hz, each bin spans 64000 / 2048 =
        /// 31.25 Hz, and the top bin is 32000 Hz.
        /// </summary>
        public const int FftLength            = 2048;          //データ整列用のFFT長。使用する関数はPadWithZerosで、overlapはハードコーディング。
        /// <summary>
        /// 256 points is also a power of two. It is the block length for the wavelet conversions.
        /// </summary>
        public const int WaveletLength        = 256;
        public const BradeRo.Utility_Fft.Window 
            WindowFunction = BradeRo.Utility_Fft.Window.enHamming;

        public const bool   MediaDataPCM      = false;         //true:PCMならDataFileを対象、false:時間波形を対象
        /// <summary>
        /// A value of 64000 Hz sets the analysis Nyquist limit at 32000 Hz.
        /// </summary>
        public const double AudioSamplingF    = 64000.0;       //Media(CDaudioは44100Hz)
        public const bool   AnaThresholdAuto  = true;          //waveletの閾値を自動で決める
        /// <summary>
        /// This value is only a starting point while AnaThresholdAuto is true.
        /// </summary>
        public const double AnaThresholdValue = 0;             //waveletの閾値の初期値

        public const double NoiseWidth        = 1E-4;          //NCS1:不要
        /// <summary>
        /// enGraph takes the sample interval from the graph data. FilterSamplingF applies only to
        /// the other modes.
        /// </summary>
        public const BradeRo.FilterSampling 
                      FilterSamplingType       = BradeRo.FilterSampling.enGraph;    //サンプル間隔の決定方法
        /// <summary>
        /// With FilterSamplingF = 10000 Hz, a 500 Hz cutoff is 0.05 of the sampling rate, or 0.1 of
        /// the 5000 Hz Nyquist limit.
        /// </summary>
        public const double FilterCutOff      = 500.0;
        public const double FilterQ           = 1.0;//帯域幅
        public const double FilterBandWidth   = 1.0;//通過帯域幅
        public const double FilterGain        = 5;//ピーキングEQの増減
        public const double FilterSamplingF   = 10000.0; //NCS2 Graph以外
        /// <summary>
        /// An odd tap count gives the linear-phase FIR a whole-sample delay of (61 - 1) / 2 = 30
        /// samples. The same count sets how many points are lost or padded at each end.
        /// </summary>
        public const int FilterFirTap         = 61;            //NCS3
        public const BradeRo.Utility_Fft.Window 
                     FilterFirWindow          = BradeRo.Utility_Fft.Window.enHamming;
    }

    //それを座標系はグラフタイプによって処理が変わる
    public enum GraphConvertType
    {
        /// <summary>
        /// Members after this one are numbered implicitly from 1, and the order must match
        /// BradeRo.GraphConvertType exactly. Inserting or removing an entry here shifts every later
        /// value.
        /// </summary>
        enNon = 0,

        enBinaryLogic,              //データを論理判定。Y=0:Low, Y=0:High。ファイル保存
        enBinaryAnalog,             //データを論理判定。Y=0:Low, Y=0:High, ここまで。
        enBinaryNoiseDetect,        //エッジ検知で閾値を下回るNoisecedaを除去。閾値をMarkerParはユーザが指定。ファイル保存
        enBinaryNoiseRemove,        //HiとLoの間でNotHead,Noise,Tailを除去。閾値はjison指定の固定値。
        enBinaryDutyHi,             //Pulseの面積からデューティ比[%]を算出。保存しない。
        enBinaryDutyLo,             //Pulseの面積からデューティ比[%]を算出。保存しない。
        enBinaryFreqHi,             //Pulseの変化率から周波数[Hz]を算出。保存しない。
        enBinaryFreqLo,             //Pulseの変化率から周波数[Hz]を算出。保存しない。
        enBinaryFreqBoth,           //Pulseの変化率から周波数[Hz]を算出。保存しない。
        enBinaryTriangle,           //Pulseを積分して三角波[A]を算出。ファイル保存
        enBinaryInvert,             //Pulseのデータ部を反転
        enBinaryAccumHi,            //Pulseの積算開始のマーカー座標を登録。保存しない。
        enBinaryAccumLo,            //Pulseの積算開始のマーカー座標を登録。保存しない。
        enBinaryAccumBoth,          //Pulseの積算開始のマーカー座標を登録。保存しない。

        enLogX,                     //X軸のみ対数
        enLogY,                     //Y軸のみ対数
        enLogXY,                    //X,Y軸のみ対数

        enFft_A,                    //対象データをFFT処理。ファイル保存
        enFft_C,                    //対象データをFFT処理。ファイル保存
        enFft_Z,                    //対象データをFFT処理。ファイル保存

        enSoundLaFast,              //対象データの騒音周波数特性(A特性）その場解析資料のみ
        enSoundLaSlow,              //対象データの騒音周波数特性(A特性）その場解析資料のみ
        enSoundLcFast,              //対象データの騒音周波数特性(C特性）その場解析資料のみ
        enSoundLcSlow,              //対象データの騒音周波数特性(C特性）その場解析資料のみ
        enSoundLzFast,              //対象データの騒音周波数特性(フラット）その場解析資料のみ
        enSoundLzSlow,              //対象データの騒音周波数特性(フラット）その場解析資料のみ

        enWavelet_A,                //対象データのcA=A波分を返す。ファイル保存
        enWavelet_C,                //対象データのcC=C波分を返す。その場解析資料のみ
        enWavelet_Z,                //対象データからNoiseの閾値を求め、Parabolaの頂点を返す。その場解析資料のみ

        //本当はフィルターは離散空間での演算なので、2次元ベクトル入力の座標変換は、周波数<0.01HZで行う。
        //バタワースの収束計算がうまくいかない。
        enFilterIirLowPass,         //対象データのIIRローパスフィルター
        enFilterIirHiPass,          //対象データのIIRハイパスフィルター
        enFilterIirBandPass,        //対象データのIIRバンドパスフィルター
        enFilterIirNotch,           //対象データのIIRノッチフィルター
        enFilterIirLowShelf,        //対象データのIIRローシェルブフィルター
        enFilterIirHiShelf,         //対象データのIIRハイシェルブフィルター
        enFilterIirPeaking,         //対象データのIIRピーキングフィルター
        enFilterIirAllPass,         //対象データのIIRオールパスフィルター

        enFilterFirLowPass,         //対象データのFltサンプルからロールオフ特性を計算してFIRローパスフィルター
        enFilterFirHiPass,          //対象データのFltサンプルからロールオフ特性を計算してFIRハイパスフィルター
        enFilterFirBandPass,        //対象データのFltサンプルからロールオフ特性を計算してFIRバンドパスフィルター
        enFilterFirNotch,           //対象データのFltサンプルからロールオフ特性を計算してFIRノッチフィルター
        enFilterExtra,              //FirF特性データファイルを読み込みFIRデジタルフィルターを作成

        enMath_TimeIntegral,        //対象データの時間積分。戻り値は面積。
        enMath_TimeDiff,            //対象データの時間微分。
        enMath_Integral,            //対象データの積分
        enMath_Diff,                //対象データの微積
        enMath_Arithmetic,          //対象データの整列
        enMath_Add,                 //対象データに同じ表示モードを加算。保存しない
        enMath_Sub,                 //対象データに同じ表示モードを減算。保存しない
        enMath_Mul,                 //対象データに同じ表示モードを乗算。保存しない
        enMath_Div,                 //対象データに同じ表示モードを除算。保存しない
        enMath_XY,                  //対象データの表示モードをX2次元に変更して保存

        enDecimate,                 //ファイル保存
        enAreaRemove,               //対象データから範囲指定領域を消去。X2システムではCSVファイルに書き出せない
        enAreaFill                  //対象データから範囲指定領域を基準値に設定しなおす。X2システムではCSVファイルに書き出せない
    }

    //Messageタイプ：Form-->Form
    public enum GraphMessageType 
    {
        Mes_Non = 0,
        Mes_Progress,               //進行状況
        Mes_ProgressEnd,            //進行状況終了
        Mes_Warning,                //警告
        Mes_Error,                  //エラーメッセージ+Tag=1:自身を終了+処理は継続
        Mes_Convert,                //変換開始
    }

    //グラフの変換マウス機能：Form-->Graph
    public enum GraphMouseMode
    {
        enNon = 0,                  //なし
        enNormal,                   //通常
        enEdit,                     //編集
        enShapeLineFit,             //線形近似
        enShapeExpFit,              //指数近似
        enShapeRectMemo,            //メモ
        enShapeLine,                //線分
        enShapeCircle,              //円他
        enShapeAreaSelect,          //範囲選択
        enShapeAreaRemove,          //範囲削除
    }

    //グラフの変換マウスモードの状態
    public enum GraphMouseState 
    { 
        enNon = 0,
        enStandby,
        enMoveStart,
        enMoveCont
    }

}
