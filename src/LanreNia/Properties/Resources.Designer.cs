namespace LanreNia.Properties {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanreNia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての資源検索に対する CurrentUICulture プロパティを
        ///   上書きします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   cross_rm のローカライズされたリソース (byte[]) に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        internal static byte[] cross_rm {
            get {
                object obj = ResourceManager.GetObject("cross_rm", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   finger_grip のローカライズされたリソース (byte[]) に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        internal static byte[] finger_grip {
            get {
                object obj = ResourceManager.GetObject("finger_grip", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   finger_pointer のローカライズされたリソース (byte[]) に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        internal static byte[] finger_pointer {
            get {
                object obj = ResourceManager.GetObject("finger_pointer", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   hand_grip のローカライズされたリソース (byte[]) に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        internal static byte[] hand_grip {
            get {
                object obj = ResourceManager.GetObject("hand_grip", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   hand_pointer のローカライズされたリソース (byte[]) に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        internal static byte[] hand_pointer {
            get {
                object obj = ResourceManager.GetObject("hand_pointer", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
