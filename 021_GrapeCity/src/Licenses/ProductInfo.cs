/*
 * A read-only product description: vendor and package IDs, a GUID string, and FAQ, activation and
 * shop URLs. The constructor fills every value once and the getters expose them. The base license
 * provider creates a fresh instance each time its DefaultProductInfo is read.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// 製品情報を提供します。
	/// </summary>
	sealed class ProductInfo{
		#region "フィールド"
		/// <summary>
		/// Unsigned 16-bit, so IDs range from 0 to 65535.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _vendorID;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _packageID;
		/// <summary>
		/// Kept as a string; it is not parsed or checked here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _guid;
		private string _webFAQUrl;
		private string _webActivationUrl;
		private string _webShopUrl;
		#endregion

		#region "プロパティ"
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebFAQUrl
		{
			get { return _webFAQUrl; }
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebActivationUrl
		{
			get { return _webActivationUrl; }
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string WebShopUrl
		{
			get { return _webShopUrl; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort VendorID
		{
			get { return _vendorID; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort PackageID
		{
			get { return _packageID; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Guid
		{
			get { return _guid; }
		}
		#endregion

		/// <summary>
		/// Stores every argument without validation, so null or empty URLs reach the getters
		/// unchanged.
		/// </summary>
		public ProductInfo(ushort vendorID, ushort packageID, string guid, string webFAQUrl, string webActivationUrl, string webShopUrl){
			_vendorID=vendorID;
			_packageID=packageID;
			_guid=guid;
			_webFAQUrl=webFAQUrl;
			_webActivationUrl=webActivationUrl;
			_webShopUrl=webShopUrl;
		}
	}
}
