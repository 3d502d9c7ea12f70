/*
 * Collects application-wide information behind one static entry point. AppInfo builds a single
 * AssemblyInfo for the executing assembly, plus one PcInfo, AppResource and AppSetting instance,
 * while its static fields are initialized, and hands each out through a read-only property.
 * AssemblyInfo reads the assembly name and version directly. It pulls the remaining descriptive
 * texts from assembly-level attributes through one generic helper, and that helper falls back to
 * an empty string whenever an attribute is missing.
 */
using System;
using System.Linq;
using System.Reflection;

namespace BradeRo
{
    //------------------------------------------------------------
    /// AppInfo の静的情報クラス
    public static class AppInfo
    {
        //-------------------------------
        public static AssemblyInfo AplAssemblyInfo
        {
            get { return gAplAssemblyInfo; }
        }
        /// <summary>
        /// GetExecutingAssembly returns the assembly that contains this code, so these values
        /// describe the assembly holding AppInfo no matter which assembly reads the property.
        /// </summary>
        private static readonly AssemblyInfo gAplAssemblyInfo = new AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly());
        //-------------------------------
        public static PcInfo PcInfo
        {
            get { return gPcInfo; }
        }
        /// <summary>
        /// Like the assembly info above, this instance is created once during AppInfo's static
        /// initialization, and every property read returns that same object.
        /// </summary>
        private static readonly PcInfo gPcInfo = new PcInfo();
        //-------------------------------
        public static AppResource AppResource
        {
            get { return gAppResource; }
        }
        private static readonly AppResource gAppResource = new AppResource();
        //-------------------------------
        public static AppSetting AppSetting
        {
            get { return gAppSetting; }
        }
        private static readonly AppSetting gAppSetting = new AppSetting();
        ////////////////////////////////////////////////////////////////////////////////
    }

    //------------------------------------------------------------
    /// AssemblyInfo の情報クラス
    public sealed class AssemblyInfo
    {
        /// <summary> アプリケーションのファイル名 </summary>
        public string FileName { get; private set; }

        /// <summary> アプリケーションのバージョン </summary>
        public string Version { get; private set; }
        /// <summary> アプリケーションのファイルバージョン </summary>
        public string FileVersion { get; private set; }
        /// <summary> アプリケーションのタイトル </summary>
        public string Title { get; private set; }
        /// <summary> アプリケーションの説明 </summary>
        public string Description { get; private set; }
        /// <summary> アプリケーションの構成 </summary>
        public string Configuration { get; private set; }
        /// <summary> アプリケーションの会社名 </summary>
        public string Company { get; private set; }
        /// <summary> アプリケーションのプロダクト名 </summary>
        public string Product { get; private set; }
        /// <summary> アプリケーションの著作権情報 </summary>
        public string Copyright { get; private set; }
        /// <summary> アプリケーションの商標 </summary>
        public string Trademark { get; private set; }
        /// <summary> アプリケーションのカルチャー情報 </summary>
        public string Culture { get; private set; }

        //-------------------------
        /// コンストラクタ
        public AssemblyInfo(Assembly assembly)
        {
            //-------------------------
            // ファイル名
            this.FileName = assembly.GetName().Name;

            // アプリケーションのバージョン
            this.Version = assembly.GetName().Version.ToString();

            // その他、情報の取得
            this.FileVersion = GetAttributeName<System.Reflection.AssemblyFileVersionAttribute>(assembly, a => (a.Version));
            // Each call passes a lambda that picks one string out of the matching attribute type;
            // when the assembly carries no such attribute the property becomes an empty string
            // rather than null.
            this.Title = GetAttributeName<System.Reflection.AssemblyTitleAttribute>(assembly, a => (a.Title));
            this.Description = GetAttributeName<System.Reflection.AssemblyDescriptionAttribute>(assembly, a => (a.Description));
            this.Configuration = GetAttributeName<System.Reflection.AssemblyConfigurationAttribute>(assembly, a => (a.Configuration));
            this.Company = GetAttributeName<System.Reflection.AssemblyCompanyAttribute>(assembly, a => (a.Company));
            this.Product = GetAttributeName<System.Reflection.AssemblyProductAttribute>(assembly, a => (a.Product));
            this.Copyright = GetAttributeName<System.Reflection.AssemblyCopyrightAttribute>(assembly, a => (a.Copyright));
            this.Trademark = GetAttributeName<System.Reflection.AssemblyTrademarkAttribute>(assembly, a => (a.Trademark));
            this.Culture = GetAttributeName<System.Reflection.AssemblyCultureAttribute>(assembly, a => (a.Culture));
        }
        /// 情報を取得する汎用メソッド
        private string GetAttributeName<T>(Assembly assembly, Func<T, string> selector) where T : Attribute
        {
            // The inherit flag is true, and if several attributes of type T are present only the
            // first one returned is used.
            var attribute = assembly.GetCustomAttributes(typeof(T), true).Cast<T>().FirstOrDefault();
            if (attribute != null)
            {
                return selector(attribute);
            }
            // Returning an empty string lets callers display or concatenate these values without a
            // null check.
            return "";
        }
        ////////////////////////////////////////////////////////////////////////////////
    }
}
