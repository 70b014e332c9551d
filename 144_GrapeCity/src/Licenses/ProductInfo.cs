/*
 * Immutable record holding a product's identity for licensing: vendor and package numbers, a GUID
 * string and three web links. All values are set once in the constructor and exposed through
 * read-only properties. The vendor, package and GUID values, their properties and the link
 * properties are hidden from debugger views, so they do not appear when a license object is
 * inspected. The constructor passes its arguments through as given, without checks, so null links
 * or an empty GUID are stored as they are.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// プロダクト情報を表すクラスです。
	/// </summary>
	internal sealed class ProductInfo
	{
		/// <summary>
		/// プロダクト情報を初期化します。
		/// </summary>
		/// <param name="vendorID">ベンダー番号</param>
		/// <param name="packageID">パッケージ番号</param>
		/// <param name="guid">プロダクト用GUID</param>
		/// <param name="webFAQUrl">WebFAQのURL</param>
		/// <param name="webActivationUrl">Webライセンス発行画面のURL</param>
		/// <param name="webShopUrl">ショップのURL</param>
		public ProductInfo(ushort vendorID, ushort packageID, string guid, string webFAQUrl, string webActivationUrl, string webShopUrl)
		{
			_vendorID = vendorID;
			_packageID = packageID;
			_guid = guid;
			_webFAQUrl = webFAQUrl;
			_webActivationUrl = webActivationUrl;
			_webShopUrl = webShopUrl;
		}

		/// <summary>
		/// プロダクトのWebFAQ用URLを取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebFAQUrl { get { return _webFAQUrl; } }

		/// <summary>
		/// プロダクトのWebライセンス発行画面用URLを取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebActivationUrl { get { return _webActivationUrl; } }

		/// <summary>
		/// プロダクトのショップ用URLを取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebShopUrl { get { return _webShopUrl; } }

		/// <summary>
		/// プロダクトのベンダー番号を取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort VendorID { get { return _vendorID; } }

		/// <summary>
		/// プロダクトのパッケージ番号を取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort PackageID { get { return _packageID; } }

		/// <summary>
		/// プロダクト用GUIDを取得します。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Guid { get { return _guid; } }

		/// <summary>
		/// The backing fields are never reassigned after construction, so a ProductInfo can be
		/// shared between callers.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _vendorID;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _packageID;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _guid;
		/// <summary>
		/// The URL fields carry no debugger attribute themselves; only their properties are hidden.
		/// </summary>
		private string _webFAQUrl;
		private string _webActivationUrl;
		private string _webShopUrl;
	}
}
