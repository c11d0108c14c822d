namespace RALVIRIX.ME2.Properties {
    using System;
    
    
    /// <summary>
    ///   指定された型の厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RALVIRIX.ME2.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup に関する現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///    (ビットマップ) に類似した型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap clip_f {
            get {
                object obj = ResourceManager.GetObject("clip_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    (ビットマップ) に類似した型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap clip_t {
            get {
                object obj = ResourceManager.GetObject("clip_t", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   テキストファイルをASCII形式で出力してください。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_ASCII_MSG {
            get {
                return ResourceManager.GetString("ERR_ASCII_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} は表現できない文字です。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_CANNOT_CHAR_MSG {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHAR_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   通信先が見つかりません。PCに接続されているか確認してください。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_DISCNCT_MSG {
            get {
                return ResourceManager.GetString("ERR_DISCNCT_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル名が長すぎます。全角47文字以内、半角96文字以内にして下さい。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_FILE_PATH_OVER {
            get {
                return ResourceManager.GetString("ERR_FILE_PATH_OVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ME2 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_MSG_TITLE {
            get {
                return ResourceManager.GetString("ERR_MSG_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ファイルが開きません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_PLAY_MSG {
            get {
                return ResourceManager.GetString("ERR_PLAY_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印刷に失敗しました に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_PRINT_MSG {
            get {
                return ResourceManager.GetString("ERR_PRINT_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの保存に失敗しました に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_SAVE_MSG {
            get {
                return ResourceManager.GetString("ERR_SAVE_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ファイルが保存されていません。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_SOUND_MSG {
            get {
                return ResourceManager.GetString("ERR_SOUND_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wordは半角48文字以内、文章は720文字以内で入力してください。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERR_TEXT_LEN_MSG {
            get {
                return ResourceManager.GetString("ERR_TEXT_LEN_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   撮影位置 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_CONTENTS {
            get {
                return ResourceManager.GetString("GPS_CONTENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   測地系 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_DATUM {
            get {
                return ResourceManager.GetString("GPS_DATUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付・時分 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_DAY {
            get {
                return ResourceManager.GetString("GPS_DAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///    (ビットマップ) に類似した型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap GPS_f {
            get {
                object obj = ResourceManager.GetObject("GPS_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ポイント名 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_ITEM {
            get {
                return ResourceManager.GetString("GPS_ITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   場所 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_PLACE {
            get {
                return ResourceManager.GetString("GPS_PLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///    (ビットマップ) に類似した型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap GPS_t {
            get {
                object obj = ResourceManager.GetObject("GPS_t", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   登録者 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string GPS_USER {
            get {
                return ResourceManager.GetString("GPS_USER", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon ME2 {
            get {
                object obj = ResourceManager.GetObject("ME2", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon memo_f {
            get {
                object obj = ResourceManager.GetObject("memo_f", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon memo_t {
            get {
                object obj = ResourceManager.GetObject("memo_t", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon sound_t {
            get {
                object obj = ResourceManager.GetObject("sound_t", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon space_f {
            get {
                object obj = ResourceManager.GetObject("space_f", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon unknown {
            get {
                object obj = ResourceManager.GetObject("unknown", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   再生 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WAV_PLAY {
            get {
                return ResourceManager.GetString("WAV_PLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WAV_STOP {
            get {
                return ResourceManager.GetString("WAV_STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マイクから音を録音します。 に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string WAVE_MAKE {
            get {
                return ResourceManager.GetString("WAVE_MAKE", resourceCulture);
            }
        }
    }
}
