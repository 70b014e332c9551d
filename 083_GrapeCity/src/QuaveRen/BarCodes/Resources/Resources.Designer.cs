namespace GrapeCity.QuaveRen.BarCodes.Resources {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager("GrapeCity.QuaveRen.BarCodes.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース クラスを使用して、すべての検索リソースの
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
        /// Whether an EAN-13 caption shows the check digit the engine adds to a 12-digit value
        /// ("True" or "False"; read by the section report's Barcode control).
        /// </summary>
        internal static string ForceEan13BarcodeChecksumCaption {
            get {
                return ResourceManager.GetString("ForceEan13BarcodeChecksumCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   "自動" に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows-1252 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DefaultBarcodeCodePage {
            get {
                return ResourceManager.GetString("DefaultBarcodeCodePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   1 から 99 の間での調整値です。
        /// </summary>
        internal static string Desc_Code128Options_BarAdjust {
            get {
                return ResourceManager.GetString("Desc_Code128Options_BarAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   3から2500の範囲内でdpi(dots per inch)を指定してください。
        ///指定しない場合は
        ///0を指定します。
        /// </summary>
        internal static string Desc_Code128Options_Dpi {
            get {
                return ResourceManager.GetString("Desc_Code128Options_Dpi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   0.5から100の範囲内でモジュールサイズ(mil)を指定してください。
        ///(1mil=1/1,000inch)
        ///指定しない場合は
        ///0を指定します。
        /// </summary>
        internal static string Desc_Code128Options_ModuleSize {
            get {
                return ResourceManager.GetString("Desc_Code128Options_ModuleSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Code49 型のバーコードでは、複数のバーコードを組み合わせてグループにすることができます。グループにすると、連続したバーコードと見なされ、スキャンできます。グループ化オプションでは、グループにするかどうかを指定します。
        /// </summary>
        internal static string Desc_Code49Options_Grouping {
            get {
                return ResourceManager.GetString("Desc_Code49Options_Grouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ化するためには、複数のコードを識別する必要があります。識別番号はバーコードの先頭の 2 文字(グループ識別文字)に指定します。たとえば、3 つのバーコードが互いに関連した情報を含む場合、この 3 つのバーコードを同一のグループにすることができます。グループ化設定で識別する番号を設定できます。
        /// </summary>
        internal static string Desc_Code49Options_GroupNo {
            get {
                return ResourceManager.GetString("Desc_Code49Options_GroupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ECC 000 - 140」方式は、バーコードに使用する情報の大きさによって自動的に 1 辺 9 から 49 までのいずれかのサイズに設定されます。
        ///シンボル サイズを指定することはできません。
        /// </summary>
        internal static string Desc_DataMatrix_Ecc000_140SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc000_140SymbolSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エンコーディングモードを選択してください。
        ///スキップ文字を挿入したい等の特別な場合を除き、既定値のままでご使用いただくことをお勧めします。
        ///「Text/数値/マルチ」:英数テキスト用、数値用、バイト（1から254）用の3つを混在させるエンコーディングです。
        ///「Byte/1-254」:
        ///0-255の値に従ってエンコードします。
        ///「Text」:
        ///英数（大文字・小文字混在）テキスト用にエンコードします。
        ///「Text大文字」:
        ///英数大文字のみのテキスト用にエンコードします。
        ///「数値」:
        ///数値用にエンコードします。
        /// </summary>
        internal static string Desc_DataMatrix_Ecc200EncodingMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200EncodingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ECC 200」方式は 1 辺 10 から 144 までの 24 種類のうち、無効行を含むモードA、Bあわせて 30 種類から自動で選択されます。
        ///指定したいシンボル サイズがあれば、選択可能です。
        /// </summary>
        internal static string Desc_DataMatrix_Ecc200SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200SymbolSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データマトリクスは、誤り訂正符号方式を 「ECC 000-140」、「ECC 200」のいずれかに設定できます。
        ///「ECC 000-140」は 1 辺 9 から 49 までのどれかのサイズになります。シンボル サイズを外部から指定することはできません（符号化するデータのサイズに応じて自動で設定されます）。
        ///「ECC 200」は 1 辺 10 から 144 までのどれかのサイズになります。シンボル サイズは外部から指定できます。
        ///規格では、符号化に「ECC 000-140」を使用し、マトリクスのサイズを指定して符号化する場合には「ECC 200」を選択するように規定されています。
        /// </summary>
        internal static string Desc_DataMatrix_EccMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_EccMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この値はSIMENSコードのときだけ使用されます。通常は、0を使用してください。
        /// </summary>
        internal static string Desc_DataMatrix_Encoding {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   分割されたコードの識別番号を設定します。
        ///このプロパティから読み込まれるときには、すでに指定されている値の末尾に「1」を加えた値が返されます。
        ///（まだ何も指定されていない場合には「1」が返されます）
        /// </summary>
        internal static string Desc_DataMatrix_FileIdentifier {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_FileIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   分割機能を利用するかどうかを設定します。
        /// </summary>
        internal static string Desc_DataMatrix_StructuredAppend {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructuredAppend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「分割機能を利用する」が{true}のときに適用される値です。
        ///このコードが分割されてできたコードの何番目であるかを設定します。
        /// </summary>
        internal static string Desc_DataMatrix_StructureNumber {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructureNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RSS 複合バーコードでは、バーコードの前に記載されている記号を [タイプ] で指定します。たとえば、「(01)」な ら「01」がタイプです。バーコードリーダから [タイプ] を取得することも可能です。この場合、[タイプ] を次のフォーマットで設定します。
        ///   ']Q3'
        /// </summary>
        internal static string Desc_GS1Composite_Type {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RSS 複合バーコードでは、バーコードの前に記載されている数値を [値] で指定します。たとえば、「(01) 05414359043075」なら「(01)」がタイプで「05414359043075」が値です。
        /// </summary>
        internal static string Desc_GS1Composite_Value {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   4 つのモードから選択してください
        /// </summary>
        internal static string Desc_MaxiCode_Mode {
            get {
                return ResourceManager.GetString("Desc_MaxiCode_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンパクション モードでは、エンコードの処理方法を指定します。次の値が指定できます。
        ///
        ///UseTable:
        ///表コンパクション。半分の文字が大文字(アルファベット）で構成される場合に使用します。このモードは「表モード」ともいいます。
        ///UseNumberic:
        ///数値コンパクション。数字だけの場合に使用します。このモードは「数値モード」ともいいます。
        ///UseByte:
        ///バイト コンパクション。バイナリ デー タまたは 8 ビット文字セット（拡張文字）を扱う場合に使用します。このモードは繰り返し起こるパターンに使用します。 パター ンがまったく繰り返されない場合は、 表コンパクションのほうが効率的です。続けて、異なる 6 つのコード単語にエンコードされた 6 バイトの汎用データ受信機材は、表コンパクションでエンコードされた 6 文字にエンコードできます。 このモードは「バイト モード」ともいいます。
        ///
        /// </summary>
        internal static string Desc_MicroPDF417_CompactionMode {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_CompactionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FileID は、シンボルを複数シンボルで表現する場合に使用します。たとえば、テープ リールのケーブルを識別する UCC 128 保存シンボルの一部として使われます。たいていのアプリケーションでは、この 2 つの数値として Fil eID を指定します。たとえば、FD01 から FD999 は、999 本のケーブルで使われる FileID となります。
        /// </summary>
        internal static string Desc_MicroPDF417_FileID {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_FileID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全体のシンボルセグメント数を未指定から99999999の範囲内で置いてください。
        ///指定しない場合は未指定を指定します。
        /// </summary>
        internal static string Desc_MicroPDF417_SegmentCount {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定したセグメントのインデックスを0から99999の範囲内で設定してください。
        ///指定しない場合は0を指定します。
        /// </summary>
        internal static string Desc_MicroPDF417_SegmentIndex {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   みなシンボルは、m 行 n 列の表です。「M」はシンボル内の行数で 4 ～ 44 の間にあり、「N」はシンボル内の列数で 1 ～ 4 の間にあります。バーコード リーダ用に作られた場合は、シンボルがより大きく含んでいる情報が多いので、コンポーネントは横長になります。
        /// </summary>
        internal static string Desc_MicroPDF417_SymbolVersion {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SymbolVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エンコードタイプを選択してください。
        ///スキップ文字を挿入したい等の特別な場合を除き、既定値のままでご使用いただくことをお勧めします。
        ///最適化マルチ：英数・漢字の混在テキストで、半角/全角を区別します。
        ///半角のみ：英数の半角文字のみをエンコードします。
        ///全角のみ：テキストはShiftJIS（ANSI/Big5）に従いUnicodeから変換され、漢字（全角）としてエンコードされます。
        ///数値のみ：数値のみをエンコードします。
        /// </summary>
        internal static string Desc_microQRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リード・ソロモン符号によって実装される誤り訂正レベルによって、低、中、高の3つのレベルの指定を選択できます。たとえば、誤差レベル「中」では、コードの 15% までのデータ（シンボル 語）の損失が回復できます。
        /// </summary>
        internal static string Desc_microQRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マイクロQRコードがモジュールによってパターンで読むことを妨げられないように、データはビットマスクでモジュールを読み込み中に干渉しがちな黒と白の影響を最小化するために混同、されます。既定値の「自動」では、マスク オプションがマイクロ QR コードの読み取りに最も 適したパターンを産出するように選択されます。
        /// </summary>
        internal static string Desc_microQRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョンは「M1」「M2」「M3」「M4」から選択が可能です。既定は「自動」です。
        ///「M1」：モジュール11*11
        ///「M2」：モジュール13*13
        ///「M3」：モジュール15*15
        ///「M4」：モジュール17*17
        /// </summary>
        internal static string Desc_microQRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シンボル内でコードワードの列数を 2 ～ 30 で設定します。
        /// </summary>
        internal static string Desc_PDF417Options_Column {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リード・ソロモン符号によって実装される誤り訂正レベルによって、0、1、2、3、4 の 5 つのレベルの指定を選択できます。データが読めなくならないように誤り訂正が付加されるため、表内に値があるとバーコードの長さは長くなります。kxレベルを指定すると、データ量に関係なく字数分（kx語）だけ冗長度が増し、エラーが起き難くなります。
        /// </summary>
        internal static string Desc_PDF417Options_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シンボル内でコードワードの行数を 3 ～ 90 で設定します。
        /// </summary>
        internal static string Desc_PDF417Options_Row {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [高速取得モード (トランケーテッド)] を選択すると、バーコードの右端に終端記号を加えない高速モードでバーコードを描画します。このモードではシンボルの右端に終端記号を加えないため、短いバーコードが得られます。[高速取得モード (トランケーテッド)] が選択されているとき、[列] プロパティから指定した水平方向となるコードワードの列数は格納することが推奨される契約した列数と一致しなくなります。[高速取得モード (トランケーテッド)] は、紙の取りこぼしが無い環境で検出器の検出エリアが厳しいときに、速いスキャンを実現するのに使用します。
        /// </summary>
        internal static string Desc_PDF417Options_Type {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ここに指定する言語で表示される文字数が偶数の場合、通常の nibble 値 0000（10 進数の 0）は、nibble 値 0010（10 進数の 2）に変更されてビット ストリームに組み込まれます。こうすることで、別の言語に切り換えるとき、切り換え後の言語部分が nibble で始まるかどうかを判断できるようにします。
        /// </summary>
        internal static string Desc_QRCodeOptions_Connection {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   0 から 15 までの値で設定します。
        ///鎖状に接続する連結数 (1≦x≦16) を表示します。左上の隅から右下に向かって水平行に manner.x の x がつながっているシンボルの番号を記録するために 4 ビットを使用します。
        /// </summary>
        internal static string Desc_QRCodeOptions_ConnectionNumber {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ConnectionNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エンコードタイプを選択してください。
        ///スキップ文字を挿入したい等の特別な場合を除き、既定値のままでご使用いただくことをお勧めします。
        ///最適化マルチ：英数・漢字の混在テキストで、半角/全角を区別します。
        ///半角のみ：英数の半角文字のみをエンコードします。
        ///全角のみ：テキストはShiftJIS（ANSI/Big5）に従いUnicodeから変換され、漢字（全角）としてエンコードされます。
        ///数値のみ：数値のみをエンコードします。
        /// </summary>
        internal static string Desc_QRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リード・ソロモン符号によって実装される誤り訂正レベルによって、低、中、高の3つのレベルの指定を選択できます。たとえば、誤差レベル「中」では、コードの 15% までのデータ（シンボル 語）の損失が回復できます。
        /// </summary>
        internal static string Desc_QRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   QR コードを読み込み中にパターンとモジュール間の間に黒と白の混乱の影響を最小限にするためにビットマスクで相殺することだけを可能にします。それらの規則が完全なスキャナー適合性が危うくないのでなければ、読むことを困難にするパターンが発生するとき成いくつかの効果。7個のビットマスクの選択があり、最適な読みやすさの特性に最もビットストリームエンコード変調をシフトする値として、後者の、効果的です。
        /// </summary>
        internal static string Desc_QRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PDF417 シンボルには、QR コードを複製する 3 つのモードがあります。
        ///「自動選択」では、適宜モード 1 または、モード 2 が選択されます。
        /// </summary>
        internal static string Desc_QRCodeOptions_Model {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョンには、1 から 40 までの整数値を選択できます。
        ///「自動選択」の場合、符号化する情報量に応じて適宜最適な値が設定されますが、大きい値が設定されるとより大きな情報量を符号化できます。
        ///ここに値を入力すると、符号化する情報量に関係なく強制的に入力された値にシンボル サイズが設定されます。
        ///モード1は、31,465文字（大文字・小文字英数半角）までエンコードします。
        ///モード2は、16,383文字（大文字・小文字英数全角・ひらがな・カタカナ・漢字）までエンコードします。
        ///16,383バイトのバイナリデータでも符号化できます。
        ///「モード1」と「連結数」を指定すると、①と②は硬直化されます。
        ///①モード1中で1文字あたりのデータ量は、エンコードによる使用字数や、設定された誤り訂正レベル次第で変わるので注意してください。
        ///②リモートベルディスク（バーコードリーダ用）が単品使用で読めるのは、1連結でバージョン９までです。
        ///バージョン10以上（モード1）や、バージョン8以上（モード2）は、3連結にします。
        /// </summary>
        internal static string Desc_QRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データ量に応じて 2 ～ 12 の値で設定するか、を「-1」を指定するとコンポーネント側で再計算します。
        /// </summary>
        internal static string Desc_RssExpandedStackedOptions_RowCount {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStackedOptions_RowCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bad {0} value.
        /// </summary>
        internal static string Error_BadValue {
            get {
                return ResourceManager.GetString("Error_BadValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   COD49 のグルーピング番号を入力して下さい。
        /// </summary>
        internal static string Error_Code49GroupNo {
            get {
                return ResourceManager.GetString("Error_Code49GroupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///    とバーコードのIMAGEのStrideが一致しませんでした。
        /// </summary>
        internal static string Error_ConvertBitmapStrideError {
            get {
                return ResourceManager.GetString("Error_ConvertBitmapStrideError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not not between 256 and 9999.
        /// </summary>
        internal static string Error_DataMatrixFileIdentifier {
            get {
                return ResourceManager.GetString("Error_DataMatrixFileIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 2 and 16.
        /// </summary>
        internal static string Error_DataMatrixStructureNumber {
            get {
                return ResourceManager.GetString("Error_DataMatrixStructureNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   UPC-E バーコードでは、最初の数は「0」しか指定できません。
        /// </summary>
        internal static string Error_InternalErrorAtoL {
            get {
                return ResourceManager.GetString("Error_InternalErrorAtoL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PDF417 のコードの生成に失敗しました。次の可能性があります。
        ///
        ///a. [行] と [列] の値で、バーコード符号語より小さいバーコードを指定した。
        ///    この場合は、[行] と [列] の値を増やしてください。
        ///
        ///b. [行] と [列] の値で、大きすぎるバーコードを指定した。
        ///    この場合は、[行] と [列] の値を減らすか、または表示する文字数を減らしてください。
        ///
        ///c. 行と列（複合バーコード時には、分割して利用する際の１部分）は、
        ///    アスペクト比（列 /行）が0.2 ～0.6の範囲に収まるように指定してください。
        /// </summary>
        internal static string Error_InternalErrorPDF417CodeConv {
            get {
                return ResourceManager.GetString("Error_InternalErrorPDF417CodeConv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 1 and 2.
        /// </summary>
        internal static string Error_MicroPDF417CompactionMode {
            get {
                return ResourceManager.GetString("Error_MicroPDF417CompactionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 1 and 899.
        /// </summary>
        internal static string Error_MicroPDF417FileID {
            get {
                return ResourceManager.GetString("Error_MicroPDF417FileID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 0 and 99999999.
        /// </summary>
        internal static string Error_MicroPDF417SegmentCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 0 and 99999.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndex {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   This value cannot be over segmentCount.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndexCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndexCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コネクションの位置が、シンボル中央から遠すぎます。
        ///
        ///符号化する文字数を減らすか、
        ///「シンボルの位置補正」プロパティの【右にずらす】にチェックを入れてみてください。
        /// </summary>
        internal static string Error_NoMoreConnection {
            get {
                return ResourceManager.GetString("Error_NoMoreConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コネクションコードのグループ番号の位置が、シンボル中央から遠すぎます。
        ///
        ///「コネクション番号」プロパティの指定値を1増やすか、
        ///符号化する文字数を減らすか、
        ///「シンボルの位置補正」プロパティの【右にずらす】にチェックを入れてみてください。
        /// </summary>
        internal static string Error_NoMoreGroup {
            get {
                return ResourceManager.GetString("Error_NoMoreGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Object reference not set to an instance of an object.
        /// </summary>
        internal static string Error_NotHaveValue {
            get {
                return ResourceManager.GetString("Error_NotHaveValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   これ以上のコネクションコードは使用できません。
        ///
        ///「コネクション番号」プロパティの指定値を小さくするか、
        ///「コネクション番号」プロパティに0を挿入してください。
        /// </summary>
        internal static string Error_OverConnection {
            get {
                return ResourceManager.GetString("Error_OverConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DLLのバーコード処理の内部でエラーが起こりました。
        ///管理者へご連絡ください。
        /// </summary>
        internal static string Error_ParameterError {
            get {
                return ResourceManager.GetString("Error_ParameterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シンボル内でコードワードの列数は 2 ～ 30 でなければなりません。
        /// </summary>
        internal static string Error_PDF417Col {
            get {
                return ResourceManager.GetString("Error_PDF417Col", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー訂正レベルは 0 から 4 まで有効です。
        /// </summary>
        internal static string Error_PDF417ErrorLevel {
            get {
                return ResourceManager.GetString("Error_PDF417ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シンボル内でコードワードの行数は 2 ～ 90 でなければなりません。
        /// </summary>
        internal static string Error_PDF417Row {
            get {
                return ResourceManager.GetString("Error_PDF417Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「シンボルを重ねる」プロパティが「連結」のときに1以上で指定して下さい。
        /// </summary>
        internal static string Error_QRCodeConnectionNo {
            get {
                return ResourceManager.GetString("Error_QRCodeConnectionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Inappropriate value in the "Version".
        /// </summary>
        internal static string Error_QRCodeModel1Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel1Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Inappropriate value in the "Version".
        /// </summary>
        internal static string Error_QRCodeModel2Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel2Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The number specified is not between 2 and 12 or (-1).
        /// </summary>
        internal static string Error_RSSExpandedStackedCount {
            get {
                return ResourceManager.GetString("Error_RSSExpandedStackedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Value is too big.
        /// </summary>
        internal static string Error_TooBigValue {
            get {
                return ResourceManager.GetString("Error_TooBigValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Value(s) is invalid.
        /// </summary>
        internal static string Error_ValueError {
            get {
                return ResourceManager.GetString("Error_ValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Code128 のスキャンオプションを指定したいときは、テキストの先頭に「R」(大文字)を加えて下さい
        ///   (そうでない場合、「R」は普通の文字として Code128 に符号化されます)。「Re」はスキャンの方向を変更します。（左から右、あるいは右から左へ変えます）
        ///   「RF」はバーコードの終わりにチェックデジットを追加します (これは一般的ではありません)。
        /// </summary>
        internal static string Exception_Incorrect_Code128_Selector {
            get {
                return ResourceManager.GetString("Exception_Incorrect_Code128_Selector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The data length is incorrect.
        /// </summary>
        internal static string Exception_Incorrect_Data_Length {
            get {
                return ResourceManager.GetString("Exception_Incorrect_Data_Length", resourceCulture);
            }
        }
    }
}
