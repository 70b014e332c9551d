using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Represent product information.
	/// </summary>
	[SmartAssembly.Attributes.ObfuscateNamespaceToAttribute("#ar")]
	internal sealed class ProductInfo
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _vendorCode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _packageCode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _guid;

		#endregion Fields
		/// <summary>
		/// Initializes a new instance of the <see cref="ProductInfo"/> class.
		/// </summary>
		/// <param name="vendorCode">Vendor code.</param>
		/// <param name="packageCode">Package code.</param>
		/// <param name="guid">A globally unique identifier of the product.</param>
		public ProductInfo(ushort vendorCode, ushort packageCode, string guid)
		{
			// The vendor code, package code and GUID are held as given with no validation; the
			// package code is the value matched against the registry SAPackage number, e.g. 7261
			// for Standard.
			_vendorCode = vendorCode;
			_packageCode = packageCode;
			_guid = guid;
		}

		#region Properties

		/// <summary>
		/// Get vendor code.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort VendorCode
		{
			get { return _vendorCode; }
		}
		/// <summary>
		/// Get package code.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort PackageCode
		{
			get { return _packageCode; }
		}
		/// <summary>
		/// Get globally unique identifier of the product.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Guid
		{
			get { return _guid; }
		}

		#endregion Properties
	}
}
