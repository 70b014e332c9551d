/*
 * Holds a product's identity for the license providers: a vendor number, a package number, an
 * identifier string, and web addresses for FAQ, activation and purchase. All values are set once
 * in the constructor and are exposed only through read-only properties. The debugger attributes
 * hide every property, and the numeric and identifier fields, from debugger variable windows.
 */
namespace GrapeCity.Licenses
{
	internal sealed class ProductInfo
	{
		/// <summary>
		/// Both numeric identifiers are ushort, so each is limited to 0 through 65535.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ushort _vendorID;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ushort _packageID;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string _guid;

		private string _webFAQUrl;

		private string _webActivationUrl;

		private string _webShopUrl;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public string WebFAQUrl
		{
			get
			{
				return this._webFAQUrl;
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public string WebActivationUrl
		{
			get
			{
				return this._webActivationUrl;
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public string WebShopUrl
		{
			get
			{
				return this._webShopUrl;
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public ushort VendorID
		{
			get
			{
				return this._vendorID;
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public ushort PackageID
		{
			get
			{
				return this._packageID;
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public string Guid
		{
			get
			{
				return this._guid;
			}
		}

		/// <summary>
		/// No argument is validated, so null or empty strings are stored as given.
		/// AR7BaseLicenseProvider passes 5 and 52 as the numeric identifiers.
		/// </summary>
		public ProductInfo(ushort vendorID, ushort packageID, string guid, string webFAQUrl, string webActivationUrl, string webShopUrl)
		{
			this._vendorID = vendorID;
			this._packageID = packageID;
			this._guid = guid;
			this._webFAQUrl = webFAQUrl;
			this._webActivationUrl = webActivationUrl;
			this._webShopUrl = webShopUrl;
		}
	}
}
