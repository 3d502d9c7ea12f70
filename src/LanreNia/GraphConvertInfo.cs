/*
 * Holds the program's graph-conversion settings as process-wide static state: file-format options,
 * FFT/wavelet and threshold parameters, the registered conversion types and the filter lists.
 * Initializaion resets every value and rebuilds the lists. It must build the conversion table
 * first, because each IIR and FIR filter is named by looking up its conversion type in that table.
 * Callers then find filters by name or by conversion type, add and remove extra filters under a
 * no-duplicate-name rule, and use ClearBase, ClearConvert and ClearFilter to reset one group at a
 * time.
 */
using System;
using System.Collections.Generic;
using BradeRo;

namespace LanreNia
{
    public static class GraphConvertInfo
    {
        // ファイルフォーマット
        public static FileType FileFormat = FileType.enGraphXYYY;
        /// <summary>
        /// The field initializers here match the values Initializaion and the Clear methods assign.
        /// A changed default has to be edited in each place, or a reset will not restore the
        /// startup state.
        /// </summary>
        public static string FileFormatWord = "Time";
        public static bool TsvCsvIgnoreHeader = false;
        public static bool PointInterpolation = true;
        public static bool DecimateFile = false;

        // CSVデータ変換用パラメータ
        public static int FftLength = 2048;
        public static int WaveletLength = 256;
        public static Utility_Fft.Window WindowFunction = Utility_Fft.Window.enHamming;
        public static bool MediaDataPCM = false;
        /// <summary>
        /// 64E3 is 64000; ClearConvert and Initializaion restore this same value.
        /// </summary>
        public static double AudioSamplingF = 64E3;
        public static bool AnaThresholdAuto = true;
        public static double AnaThresholdValue = 0.0;
        public static double NoiseWidth = 0.0001;

        // フィルター用パラメータ
        public static List<FilterIir> FiltersIir = null;
        /// <summary>
        /// Like FiltersIir above, this list is null until its Create method runs. The Get methods
        /// return null while a list is unset, but ClearFilter does not check for null.
        /// </summary>
        public static List<FilterFir> FiltersFir = null;
        public static List<FilterExtra> FiltersExtra = null;

        // 変換グループ
        public static List<GraphConvertItem> ConvertItems = null;

        // Wavelet
        public static double BackColorWavelet_H = 250.0;
        /// <summary>
        /// Together with _H above and _V below, these three doubles are reset only by
        /// Initializaion. ClearBase and ClearConvert leave them unchanged.
        /// </summary>
        public static double BackColorWavelet_S = 0.99;
        public static double BackColorWavelet_V = 0.99;

        // 初期化
        public static void Initializaion()
        {
            // 基本
            FileFormat = FileType.enGraphXYYY;
            FileFormatWord = "Time";
            TsvCsvIgnoreHeader = false;
            PointInterpolation = true;
            DecimateFile = false;

            FftLength = 2048;
            WaveletLength = 256;
            WindowFunction = Utility_Fft.Window.enHamming;
            MediaDataPCM = false;
            AudioSamplingF = 64E3;
            AnaThresholdAuto = true;
            AnaThresholdValue = 0.0;
            NoiseWidth = 0.0001;

            // CreateConvert must run before CreateIirFilter and CreateFirFilter. Those methods
            // name each filter through GetConvertName, which returns "" while ConvertItems is
            // null. With the order reversed, every IIR and FIR filter would get the name "", and
            // lookups by name would then always return the first filter in the list.
            CreateConvert();

            CreateIirFilter();
            CreateFirFilter();
            CreateExtraFilter();

            // Wavelet
            BackColorWavelet_H = 250.0;
            BackColorWavelet_S = 0.99;
            BackColorWavelet_V = 0.99;
        }
        /// <summary>
        /// Replaces FiltersIir with a new list of eight IIR filters, so any state on the previous
        /// filters is discarded. Each filter's Name is the display name of its conversion type.
        /// GetFilterIir(GraphConvertType) depends on that match to find them again. The three flags
        /// are passed as given: the first is true for BandPass, Notch and Peaking, the second for
        /// the other five, and the third for LowShelf, HiShelf and Peaking.
        /// </summary>
        public static void CreateIirFilter()
        {
            FiltersIir = new List<FilterIir>();
            FilterIir filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirLowPass), false, true, false);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirHiPass), false, true, false);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirBandPass), true, false, false);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirNotch), true, false, false);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirLowShelf), false, true, true);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirHiShelf), false, true, true);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirPeaking), true, false, true);
            FiltersIir.Add(filterIir);
            filterIir = new FilterIir(GetConvertName(GraphConvertType.enFilterIirAllPass), false, true, false);
            FiltersIir.Add(filterIir);
        }
        /// <summary>
        /// Replaces FiltersFir with four FIR filters named from their conversion types, as
        /// CreateIirFilter does. The flag is true only for BandPass and Notch.
        /// </summary>
        public static void CreateFirFilter()
        {
            FiltersFir = new List<FilterFir>();
            FilterFir filterFir = new FilterFir(GetConvertName(GraphConvertType.enFilterFirLowPass), false);
            FiltersFir.Add(filterFir);
            filterFir = new FilterFir(GetConvertName(GraphConvertType.enFilterFirHiPass), false);
            FiltersFir.Add(filterFir);
            filterFir = new FilterFir(GetConvertName(GraphConvertType.enFilterFirBandPass), true);
            FiltersFir.Add(filterFir);
            filterFir = new FilterFir(GetConvertName(GraphConvertType.enFilterFirNotch), true);
            FiltersFir.Add(filterFir);
        }
        /// <summary>
        /// Starts with an empty list. Extra filters come only from the AddFilterExtra overloads, so
        /// calling this drops every extra filter added so far.
        /// </summary>
        public static void CreateExtraFilter()
        {
            FiltersExtra = new List<FilterExtra>();
        }
        /// <summary>
        /// Resets only the file-format fields. The conversion parameters, filters, conversion table
        /// and wavelet colour are left as they are.
        /// </summary>
        public static void ClearBase()
        {
            FileFormat = FileType.enGraphXYYY;
            FileFormatWord = "Time";
            TsvCsvIgnoreHeader = false;
            PointInterpolation = true;
            DecimateFile = false;
        }
        /// <summary>
        /// Resets the FFT, wavelet-length, window, audio and threshold parameters to the same
        /// defaults as the field initializers. Filters and file-format fields are not touched.
        /// </summary>
        public static void ClearConvert()
        {
            FftLength = 2048;
            WaveletLength = 256;
            WindowFunction = Utility_Fft.Window.enHamming;
            MediaDataPCM = false;
            AudioSamplingF = 64E3;
            AnaThresholdAuto = true;
            AnaThresholdValue = 0.0;
            NoiseWidth = 0.0001;
        }
        /// <summary>
        /// Requires all three filter lists to be non-null, so it can only run after Initializaion
        /// or the three Create methods. Otherwise the first foreach throws NullReferenceException.
        /// </summary>
        public static void ClearFilter()
        {
            // The IIR and FIR filters stay in their lists and keep their names; only their own
            // Clear runs. Lookups by type still work afterwards.
            foreach (FilterIir filter in FiltersIir)
            {
                filter.Clear();
            }
            foreach (FilterFir filter in FiltersFir)
            {
                filter.Clear();
            }
            foreach (FilterExtra filter in FiltersExtra)
            {
                filter.Clear();
            }
            // Unlike the IIR and FIR lists, the extra filters are cleared and then removed, so the
            // list is empty when this method returns.
            FiltersExtra.Clear();
        }
        /// <summary>
        /// List.Find returns the first filter whose Name equals the argument, using ordinal,
        /// case-sensitive string equality, or null if none matches. It also returns null while the
        /// list is unset.
        /// </summary>
        public static FilterIir GetFilterIir(string Name)
        {
            if (FiltersIir == null) return null;
            return FiltersIir.Find(x => x.Name == Name);
        }
        /// <summary>
        /// Uses the same first-match, case-sensitive lookup as GetFilterIir(string).
        /// </summary>
        public static FilterFir GetFilterFir(string Name)
        {
            if (FiltersFir == null) return null;
            return FiltersFir.Find(x => x.Name == Name);
        }
        /// <summary>
        /// AddFilterExtra relies on this lookup to reject duplicates. Because those names are
        /// unique, at most one extra filter can match.
        /// </summary>
        public static FilterExtra GetFilterExtra(string Name)
        {
            if (FiltersExtra == null) return null;
            return FiltersExtra.Find(x => x.Name == Name);
        }
        /// <summary>
        /// Turns the type into its display name and searches by that name. If the type is not in
        /// ConvertItems, the name is "", and the search then matches only a filter whose Name is
        /// "". That happens when the filters were built before the conversion table.
        /// </summary>
        public static FilterIir GetFilterIir(GraphConvertType Type)
        {
            if (FiltersIir == null) return null;
            string name = GetConvertName(Type);
            return FiltersIir.Find(x => x.Name == name);
        }
        /// <summary>
        /// Works the same way as GetFilterIir(GraphConvertType), against the four FIR filters.
        /// </summary>
        public static FilterFir GetFilterFir(GraphConvertType Type)
        {
            if (FiltersFir == null) return null;
            string name = GetConvertName(Type);
            return FiltersFir.Find(x => x.Name == name);
        }
        /// <summary>
        /// Passes each element to the single-filter overload, so null elements and duplicate names
        /// are skipped one by one. For example, a list [A, A, B] adds A once and then B, with no
        /// error.
        /// </summary>
        public static void AddFilterExtra(List<FilterExtra> Filter)
        {
            if (Filter == null || Filter.Count == 0) return;
            foreach (FilterExtra filterExtra in Filter)
            {
                AddFilterExtra(filterExtra);
            }
        }
        /// <summary>
        /// Does nothing if the list has not been created or the filter is null. A name already
        /// present makes this a silent no-op, so the filter registered first keeps the name.
        /// </summary>
        public static void AddFilterExtra(FilterExtra Filter)
        {
            if (FiltersExtra == null || Filter == null) return;
            // The caller's object is stored as is, not copied, so later changes to it show up in
            // FiltersExtra.
            if (GetFilterExtra(Filter.Name) == null)
            {
                FiltersExtra.Add(Filter);
            }
        }
        /// <summary>
        /// Builds the FilterExtra only after the name check passes. A duplicate name therefore
        /// never constructs an object, and the passed A and B arrays are ignored.
        /// </summary>
        public static void AddFilterExtra(string Name,double SamplingF,double[] A,double[] B)
        {
            if (FiltersExtra == null) return;
            if (GetFilterExtra(Name) == null)
            {
                FiltersExtra.Add(new FilterExtra(Name, SamplingF, A, B));
            }
        }
        /// <summary>
        /// Since AddFilterExtra keeps names unique, removing the first match removes the only
        /// filter with that name. An unknown name or an unset list leaves everything unchanged.
        /// </summary>
        public static void RemoveFilterExtra(string Name)
        {
            if (FiltersExtra == null) return;
            FilterExtra filterExtra = GetFilterExtra(Name);
            if (filterExtra != null)
            {
                FiltersExtra.Remove(filterExtra);
            }
        }
        /// <summary>
        /// Rebuilds the table that maps each GraphConvertType to a group, a display name and a
        /// symbol. GetConvertGroup, GetConvertName and GetConvertSymbol all read it. The filter
        /// Create methods also read it to name their filters, so a type added here without a
        /// matching filter still has a name but no filter.
        /// </summary>
        public static void CreateConvert()
        {
            ConvertItems = new List<GraphConvertItem>();
            // The enNon entry has an empty group, name and symbol, so for enNon the Get methods
            // return "" just as they do for an unregistered type.
            GraphConvertItem item = new GraphConvertItem(GraphConvertType.enNon, "", "", "");
            ConvertItems.Add(item);

            // Binary
            item = new GraphConvertItem(GraphConvertType.enBinaryLogic, GraphConvertName.GroupBinary, GraphConvertName.BinaryLogic, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryAnalog, GraphConvertName.GroupBinary, GraphConvertName.BinaryAnalog, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryNoiseDetect, GraphConvertName.GroupBinary, GraphConvertName.BinaryNoiseDetect, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryNoiseRemove, GraphConvertName.GroupBinary, GraphConvertName.BinaryNoiseRemove, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryDutyHi, GraphConvertName.GroupBinary, GraphConvertName.BinaryDutyHi, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryDutyLo, GraphConvertName.GroupBinary, GraphConvertName.BinaryDutyLo, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryFreqHi, GraphConvertName.GroupBinary, GraphConvertName.BinaryFreqHi, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryFreqLo, GraphConvertName.GroupBinary, GraphConvertName.BinaryFreqLo, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryFreqBoth, GraphConvertName.GroupBinary, GraphConvertName.BinaryFreqBoth, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryTriangle, GraphConvertName.GroupBinary, GraphConvertName.BinaryTriangle, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryInvert, GraphConvertName.GroupBinary, GraphConvertName.BinaryInvert, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryAccumHi, GraphConvertName.GroupBinary, GraphConvertName.BinaryAccumHi, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryAccumLo, GraphConvertName.GroupBinary, GraphConvertName.BinaryAccumLo, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enBinaryAccumBoth, GraphConvertName.GroupBinary, GraphConvertName.BinaryAccumBoth, "");
            ConvertItems.Add(item);

            // LOG
            item = new GraphConvertItem(GraphConvertType.enLogX, GraphConvertName.GroupLog, GraphConvertName.LogX, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enLogY, GraphConvertName.GroupLog, GraphConvertName.LogY, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enLogXY, GraphConvertName.GroupLog, GraphConvertName.LogXY, "");
            ConvertItems.Add(item);

            // FFT
            item = new GraphConvertItem(GraphConvertType.enFft_A, GraphConvertName.GroupFft, GraphConvertName.Fft_A, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFft_C, GraphConvertName.GroupFft, GraphConvertName.Fft_C, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFft_Z, GraphConvertName.GroupFft, GraphConvertName.Fft_Z, "");
            ConvertItems.Add(item);

            // SPL
            item = new GraphConvertItem(GraphConvertType.enSoundLaFast, GraphConvertName.GroupSound, GraphConvertName.SoundLaFast, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enSoundLaSlow, GraphConvertName.GroupSound, GraphConvertName.SoundLaSlow, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enSoundLcFast, GraphConvertName.GroupSound, GraphConvertName.SoundLcFast, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enSoundLcSlow, GraphConvertName.GroupSound, GraphConvertName.SoundLcSlow, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enSoundLzFast, GraphConvertName.GroupSound, GraphConvertName.SoundLzFast, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enSoundLzSlow, GraphConvertName.GroupSound, GraphConvertName.SoundLzSlow, "");
            ConvertItems.Add(item);

            // Wavelet
            item = new GraphConvertItem(GraphConvertType.enWavelet_A, GraphConvertName.GroupWavelet, GraphConvertName.Wavelet_A, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enWavelet_C, GraphConvertName.GroupWavelet, GraphConvertName.Wavelet_C, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enWavelet_Z, GraphConvertName.GroupWavelet, GraphConvertName.Wavelet_Z, "");
            ConvertItems.Add(item);

            // Filter
            item = new GraphConvertItem(GraphConvertType.enFilterIirLowPass, GraphConvertName.GroupFilter, GraphConvertName.FilterIirLowPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirHiPass, GraphConvertName.GroupFilter, GraphConvertName.FilterIirHiPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirBandPass, GraphConvertName.GroupFilter, GraphConvertName.FilterIirBandPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirNotch, GraphConvertName.GroupFilter, GraphConvertName.FilterIirNotch, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirLowShelf, GraphConvertName.GroupFilter, GraphConvertName.FilterIirLowShelf, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirHiShelf, GraphConvertName.GroupFilter, GraphConvertName.FilterIirHiShelf, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirPeaking, GraphConvertName.GroupFilter, GraphConvertName.FilterIirPeaking, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterIirAllPass, GraphConvertName.GroupFilter, GraphConvertName.FilterIirAllPass, "");
            ConvertItems.Add(item);

            // FilterEx
            item = new GraphConvertItem(GraphConvertType.enFilterFirLowPass, GraphConvertName.GroupFilterEx, GraphConvertName.FilterFirLowPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterFirHiPass, GraphConvertName.GroupFilterEx, GraphConvertName.FilterFirHiPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterFirBandPass, GraphConvertName.GroupFilterEx, GraphConvertName.FilterFirBandPass, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterFirNotch, GraphConvertName.GroupFilterEx, GraphConvertName.FilterFirNotch, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enFilterExtra, GraphConvertName.GroupFilterEx, GraphConvertName.FilterExtra, "");
            ConvertItems.Add(item);

            // Math
            item = new GraphConvertItem(GraphConvertType.enMath_TimeIntegral, GraphConvertName.GroupMath, GraphConvertName.Math_TimeIntegral, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_TimeDiff, GraphConvertName.GroupMath, GraphConvertName.Math_TimeDiff, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Integral, GraphConvertName.GroupMath, GraphConvertName.Math_Integral, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Diff, GraphConvertName.GroupMath, GraphConvertName.Math_Diff, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Arithmetic, GraphConvertName.GroupMath, GraphConvertName.Math_Arithmetic, "");
            ConvertItems.Add(item);
            // Only the five Math entries from Add to XY get a symbol. Every other entry passes "",
            // so GetConvertSymbol returns "" for them.
            item = new GraphConvertItem(GraphConvertType.enMath_Add, GraphConvertName.GroupMath, GraphConvertName.Math_Add, GraphConvertName.Math_Add_Symbol);
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Sub, GraphConvertName.GroupMath, GraphConvertName.Math_Sub, GraphConvertName.Math_Sub_Symbol);
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Mul, GraphConvertName.GroupMath, GraphConvertName.Math_Mul, GraphConvertName.Math_Mul_Symbol);
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_Div, GraphConvertName.GroupMath, GraphConvertName.Math_Div, GraphConvertName.Math_Div_Symbol);
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enMath_XY, GraphConvertName.GroupMath, GraphConvertName.Math_XY, GraphConvertName.Math_XY_Symbol);
            ConvertItems.Add(item);

            // Decimate
            item = new GraphConvertItem(GraphConvertType.enDecimate, GraphConvertName.GroupDecimate, GraphConvertName.Decimate, "");
            ConvertItems.Add(item);

            // Area
            item = new GraphConvertItem(GraphConvertType.enAreaRemove, GraphConvertName.GroupArea, GraphConvertName.AreaRemove, "");
            ConvertItems.Add(item);
            item = new GraphConvertItem(GraphConvertType.enAreaFill, GraphConvertName.GroupArea, GraphConvertName.AreaFill, "");
            ConvertItems.Add(item);
        }
        /// <summary>
        /// Scans ConvertItems for the first entry with this type. It returns "" when the table is
        /// unset or the type is missing, so callers cannot tell a missing type from enNon.
        /// </summary>
        public static string GetConvertGroup(GraphConvertType _Type)
        {
            if (ConvertItems == null) return "";
            GraphConvertItem item = ConvertItems.Find(x => x.Type == _Type);
            if (item == null) return "";
            return item.Group;
        }
        /// <summary>
        /// The filter lists use the result of this lookup as their names. If the Name of a filter
        /// type's entry is changed here, the filters that already exist keep their old names until
        /// CreateIirFilter or CreateFirFilter runs again, and GetFilterIir/GetFilterFir by type
        /// will miss them.
        /// </summary>
        public static string GetConvertName(GraphConvertType _Type)
        {
            if (ConvertItems == null) return "";
            GraphConvertItem item = ConvertItems.Find(x => x.Type == _Type);
            if (item == null) return "";
            return item.Name;
        }
        /// <summary>
        /// Non-empty only for the Math operators registered with a symbol. Every other type, and
        /// every lookup while the table is unset, returns "".
        /// </summary>
        public static string GetConvertSymbol(GraphConvertType _Type)
        {
            if (ConvertItems == null) return "";
            GraphConvertItem item = ConvertItems.Find(x => x.Type == _Type);
            if (item == null) return "";
            return item.Symbol;
        }
    }
}
