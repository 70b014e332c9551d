/*
 * Holds the vendor code, package code and GUID string that together name one licensed product,
 * fixed at construction and exposed only through getters. The edition components in the license
 * provider build one of these on each read to describe their edition.
 */
using System;
using System.Diagnostics;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	[ObfuscateNamespaceTo("#ar")]
	internal sealed class ProductInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _vendorCode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _packageCode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _guid;

		/// <summary>
		/// No check is made on the values; a null or empty GUID is stored as given.
		/// </summary>
		public ProductInfo(ushort vendorCode, ushort packageCode, string guid)
		{
			_vendorCode = vendorCode;
			_packageCode = packageCode;
			_guid = guid;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort VendorCode
		{
			get
			{
				return _vendorCode;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort PackageCode
		{
			get
			{
				return _packageCode;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Guid
		{
			get
			{
				return _guid;
			}
		}
	}
}
