using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Resources;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
	/// <summary>
	///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	// このクラスは StronglyTypedResourceBuilder クラスを介して自動的に生成されました。
	// メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に 
	// ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode()]
	class Strings {
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;
		internal Strings() {
		}
		#region "プロパティ"
		/// <summary>
		///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager {
		    get {
		        if (object.ReferenceEquals(resourceMan, null)) {
		            System.Resources.ResourceManager temp = new System.Resources.ResourceManager("GrapeCity.Licenses.Strings", typeof(Strings).Assembly);
		            resourceMan = temp;
		        }
		        return resourceMan;
		    }
		}
		/// <summary>
		///   現在のスレッドの CurrentUICulture プロパティをすべて使用して、すべてのリソースの
		///   検索の厳密に型指定されたリソース クラスをオーバーライドします。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture {
		    get {
		        return resourceCulture;
		    }
		    set {
		        resourceCulture = value;
		    }
		}
		/// <summary>
		///  「アセンブリ バージョン：」 に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_AssemblyVersionPrompt {
			get {
				return ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		///  会社名を表すローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_CompanyAddress {
			get {
				return ResourceManager.GetString("About_CompanyAddress", resourceCulture);
			}
		}
		
		/// <summary>
		///  著作権表示を表すローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_CopyRight {
			get {
				return ResourceManager.GetString("About_CopyRight", resourceCulture);
			}
		}
		
		/// <summary>
		///  「{0} のバージョン情報」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_DialogTitle {
			get {
				return ResourceManager.GetString("About_DialogTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///  「ファイル バージョン：」 に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_FileVersionPrompt {
			get {
				return ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		///  「この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_LawInformation {
			get {
				return ResourceManager.GetString("About_LawInformation", resourceCulture);
			}
		}
		
		/// <summary>
		///  「次のユーザーにライセンスされています：」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_LicenseToPrompt {
			get {
				return ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		///  製造元の名前を表すローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_ManufacturerName {
			get {
				return ResourceManager.GetString("About_ManufacturerName", resourceCulture);
			}
		}
		
		/// <summary>
		///  「OK」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_OKButtonCaption {
			get {
				return ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
			}
		}
		
		/// <summary>
		///  「製品シリアル番号:」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_ProductKeyPrompt {
			get {
				return ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		///  「QuaveRen」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_ProductName {
			get {
				return ResourceManager.GetString("About_ProductName", resourceCulture);
			}
		}
		
		/// <summary>
		///  製品シリーズを表すローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_ProductSeries {
			get {
				return ResourceManager.GetString("About_ProductSeries", resourceCulture);
			}
		}
		
		/// <summary>
		///  「製品の詳細情報:」に類似しているローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_VersionPrompt {
			get {
				return ResourceManager.GetString("About_VersionPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		///  Web サイトの URL を表すローカライズされた文字列を検索します。
		/// </summary>
		internal static string About_WebURL {
			get {
				return ResourceManager.GetString("About_WebURL", resourceCulture);
			}
		}
		
		/// <summary>
		///  類似しているローカライズされたリソースを検索します。
		/// </summary>
		internal static System.IO.UnmanagedMemoryStream AboutBoxBackground {
			get {
				return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
			}
		}
		
		/// <summary>
		///  類似しているローカライズされたリソースを検索します。
		/// </summary>
		internal static System.IO.UnmanagedMemoryStream OneGrapeIcon {
			get {
				return ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
			}
		}

		#endregion
	}
}
