using System;
using System.ComponentModel;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>Versions of Biff.</summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	[Obsolete( "This enum has been deprecated. Please use FileFormat enum instead." )]
	public enum BiffVersion
	{
		/// <summary>Biff version 7.</summary>
		V7 = 7,
		/// <summary>Biff version 8.</summary>
		V8 = 8
	}

	/// <summary>Types of BOF records.</summary>
	internal enum BofTypes : ushort
	{
		WORKBOOKGLOBALS	= 0x0005,
		VBMODULE		= 0x0006,
		WORKSHEET		= 0x0010,
		CHART			= 0x0020,
		MACROSHEET		= 0x0040,
		WORKSPACEFILE	= 0x0100
	}

	/// <summary>Numbers of built-in styles.</summary>
	internal enum BuiltInStyleNo : byte
	{
		Normal			= 0,
		RowLevelN		= 1,
		ColumnLevelN	= 2,
		Comma			= 3,
		Currency		= 4,
		Percent			= 5,
		Comma0			= 6,
		Currency0		= 7
	}

	/// <summary>Formats of the written file.</summary>
	public enum FileFormat
	{
		/// <summary>Excel 97 and later binary format.</summary>
		Xls = 0,
		/// <summary>Excel 95 binary format.</summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Obsolete( "Doesn't work under .NET Core" )]
		Xls95 = 1,
		/// <summary>Open XML format.</summary>
		Xlsx = 2
	}

	/// <summary>Open XML conformance classes.</summary>
	public enum OpenXmlStandard
	{
		/// <summary>Strict conformance.</summary>
		Strict = 0,
		/// <summary>Transitional conformance.</summary>
		Transitional = 1
	}

	/// <summary>Parts patched when writing transitional Open XML.</summary>
	[Flags]
	[EditorBrowsable( EditorBrowsableState.Never )]
	internal enum OpenXmlTransitionalPatchSettings
	{
		PatchRelationships	= 0x1,
		PatchContentType	= 0x2,
		PatchWorkbook		= 0x4,
		/// <summary>
		/// All is 0x1 | 0x2 | 0x4 = 0x7. A new flag must also be OR'ed into All, or All stops
		/// covering it.
		/// </summary>
		All					= 0x7
	}

	/// <summary>Sides of a cell border.</summary>
	internal enum WhichBorder : byte
	{
		Top			= 0,
		Bottom		= 1,
		Left		= 2,
		Right		= 3,
		Diagonal	= 4
	}

	/// <summary>Option flags of the Window2 record.</summary>
	[Flags]
	internal enum Window2Flags : ushort
	{
		DisplayFormula			= 0x0001,
		DisplayGrid				= 0x0002,
		DisplayRowColHeaders	= 0x0004,
		FreezePanes				= 0x0008,
		DisplayZeroValues		= 0x0010,
		DefaultHeader			= 0x0020,
		IsArabic				= 0x0040,
		DisplayOutline			= 0x0080,
		ForzenNoSplits			= 0x0100,
		IsSelected				= 0x0200,
		/// <summary>
		/// This is the complement of IsSelected within 16 bits (~0x0200 = 0xFDFF). It is a mask for
		/// clearing that bit, not a flag; for example, 0x06B6 &amp; 0xFDFF = 0x04B6.
		/// </summary>
		IsSelectedInverse		= 0xFDFF,
		IsPaged					= 0x0400,
		/// <summary>
		/// This is the complement of IsPaged (~0x0400 = 0xFBFF), a mask for clearing that bit with
		/// AND.
		/// </summary>
		IsPagedInverse			= 0xFBFF,
		/// <summary>
		/// Reserved covers the top five bits, 0xF800, which sit above IsPaged at 0x0400.
		/// </summary>
		Reserved				= 0xF800
	}
}
