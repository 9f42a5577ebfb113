namespace status10.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動的に生成されました
    // クラスを書き直すには、ResGen を実行して .ResX ファイルを変更するか、または VS.NET にプロジェクトを再ロードしてください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("status10.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        ///   graph_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string graph {
            get {
                return ResourceManager.GetString("graph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   largegraph_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string largegraph {
            get {
                return ResourceManager.GetString("largegraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   magic_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string magic {
            get {
                return ResourceManager.GetString("magic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   sounddata.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string sounddata {
            get {
                return ResourceManager.GetString("sounddata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   status_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string status {
            get {
                return ResourceManager.GetString("status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   tempname_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string tempname {
            get {
                return ResourceManager.GetString("tempname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   unitname_data.txt のようなローカライズされた文字列を検索します。
        /// </summary>
        internal static string unitname {
            get {
                return ResourceManager.GetString("unitname", resourceCulture);
            }
        }
    }
}
