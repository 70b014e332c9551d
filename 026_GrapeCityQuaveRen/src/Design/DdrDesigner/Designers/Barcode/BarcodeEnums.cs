using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
	/// <summary>
	/// Defines correction capability of Micro QR symbols.
	/// </summary>
	public enum MicroQRErrorLevel
	{
		/// <summary>
		/// By default. MicroQRErrorLevel is set to the value depending on the Version property:
		/// L for MicroQR1, MicroQR2, MicroQR3;
		/// M for MicroQR4;
		/// </summary>
		None = -1,
		/// <summary>
		/// L-type error correction - 7% error correction.
		/// </summary>
		L = ErrorLevel.L,
		/// <summary>
		/// M-type error correction - 15% error correction.
		/// </summary>
		M = ErrorLevel.M,
		/// <summary>
		/// Q-type error correction - 25% error correction.
		/// </summary>
		Q = ErrorLevel.Q
	}

	/// <summary>
	/// Defines the micro QR symbol side size.
	/// </summary>
	public enum MicroQRVersion
	{
		/// <summary>
		/// By default. MicroQRVersion is set to the smallest version that can fit data but not less than MicroQR3.
		/// </summary>
		Auto = -1,
		/// <summary>
		/// Micro QR symbol with the size = 11x11 modules.
		/// </summary>
		M1 = 1,
		/// <summary>
		/// Micro QR symbol with the size = 13x13 modules.
		/// </summary>
		M2 = 2,
		/// <summary>
		/// Micro QR symbol with the size = 15x15 modules.
		/// </summary>
		M3 = 3,
		/// <summary>
		/// Micro QR symbol with the size = 17x17 modules.
		/// </summary>
		M4 = 4,
	}

	/// <summary>
	/// Defines the mask used while generating a Micro QR symbol.
	/// </summary>
	public enum MicroQRMask
	{
		/// <summary>
		/// By default. MicroQRMask is set to the value that provides the best symbol density.
		/// </summary>
		Auto = -1,
		/// <summary>
		/// Mask pattern 000.
		/// </summary>
		Mask00 = 0,
		/// <summary>
		/// Mask pattern 001.
		/// </summary>
		Mask01 = 1,
		/// <summary>
		/// Mask pattern 010.
		/// </summary>
		Mask10 = 2,
		/// <summary>
		/// Mask pattern 011.
		/// </summary>
		Mask11 = 3,
	}

	/// <summary>
	/// Defines the correction capability.
	/// </summary>
	public enum ErrorLevel
	{
		/// <summary>
		/// L-type error correction - 7% error correction.
		/// </summary>
		L = 1,
		/// <summary>
		/// M-type error correction - 15% error correction.
		/// </summary>
		M = 0,
		/// <summary>
		/// Q-type error correction - 25% error correction.
		/// </summary>
		Q = 3,
		/// <summary>
		/// H - type error correction - 30% error correction.
		/// </summary>
		H = 2
	}

	/// <summary>
	/// Defines the encodation method for data.
	/// </summary>
	public enum SymbolCompactionMode
	{
		/// <summary>
		/// By default. SymbolCompactionMode is set to the value providing minimal symbol size for specified data.
		/// </summary>
		Auto = 0,
		/// <summary>
		/// Encodes text data.
		/// </summary>
		TextCompactionMode = 1,
		/// <summary>
		/// Encodes numeric data.
		/// </summary>
		NumericCompactionMode = 2,
		/// <summary>
		/// Encodes bytes data.
		/// </summary>
		ByteCompactionMode = 3
	}

	/// <summary>
	/// Defines the PDF417 symbol structure.
	/// </summary>
	public enum SymbolVersion
	{
		/// <summary>
		/// The symbol is created by the columns in the predefined by Symbol columns property number.
		/// </summary>
		ColumnPriorAuto = 0,
		/// <summary>
		/// The symbol is created by the rows in a predefined by Symbol rows property number.
		/// </summary>
		RowPriorAuto = 1,
		/// <summary>
		/// One data column version 1, size X = 11.
		/// </summary>
		Version1X11 = 2,
		/// <summary>
		/// One data column version 1, size X = 14.
		/// </summary>
		Version1X14 = 3,
		/// <summary>
		/// One data column version 1, size X = 17.
		/// </summary>
		Version1X17 = 4,
		/// <summary>
		/// One data column version 1, size X = 20
		/// </summary>
		Version1X20 = 5,
		/// <summary>
		/// One data column version 1, size X = 24.
		/// </summary>
		Version1X24 = 6,
		/// <summary>
		/// One data column version 1, size X = 28
		/// </summary>
		Version1X28 = 7,
		/// <summary>
		/// 2 data column version, size X = 8.
		/// </summary>
		Version2X8 = 8,
		/// <summary>
		/// 2 data column version, size X = 11.
		/// </summary>
		Version2X11 = 9,
		/// <summary>
		/// 2 data column version, size X = 14.
		/// </summary>
		Version2X14 = 10,
		/// <summary>
		/// 2 data column version, size X = 17.
		/// </summary>
		Version2X17 = 11,
		/// <summary>
		/// 2 data column version, size X = 20.
		/// </summary>
		Version2X20 = 12,
		/// <summary>
		/// 2 data column version, size X = 23.
		/// </summary>
		Version2X23 = 13,
		/// <summary>
		/// 2 data column version, size X = 26.
		/// </summary>
		Version2X26 = 14,
		/// <summary>
		/// 3 data column version, size X = 6.
		/// </summary>
		Version3X6 = 15,
		/// <summary>
		/// 3 data column version, size X = 8.
		/// </summary>
		Version3X8 = 16,
		/// <summary>
		/// 3 data column version, size X = 10.
		/// </summary>
		Version3X10 = 17,
		/// <summary>
		/// 3 data column version, size X = 12.
		/// </summary>
		Version3X12 = 18,
		/// <summary>
		/// 3 data column version, size X = 15.
		/// </summary>
		Version3X15 = 19,
		/// <summary>
		/// 3 data column version, size X = 20.
		/// </summary>
		Version3X20 = 20,
		/// <summary>
		/// 3 data column version, size X = 26.
		/// </summary>
		Version3X26 = 21,
		/// <summary>
		/// 3 data column version, size X = 32.
		/// </summary>
		Version3X32 = 22,
		/// <summary>
		/// 3 data column version, size X = 38.
		/// </summary>
		Version3X38 = 23,
		/// <summary>
		/// 3 data column version, size X = 44.
		/// </summary>
		Version3X44 = 24,
		/// <summary>
		/// 4 data column version, size X = 4.
		/// </summary>
		Version4X4 = 25,
		/// <summary>
		/// 4 data column version, size X = 6.
		/// </summary>
		Version4X6 = 26,
		/// <summary>
		/// 4 data column version, size X = 8.
		/// </summary>
		Version4X8 = 27,
		/// <summary>
		/// 4 data column version, size X = 10.
		/// </summary>
		Version4X10 = 28,
		/// <summary>
		/// 4 data column version, size X = 12.
		/// </summary>
		Version4X12 = 29,
		/// <summary>
		/// 4 data column version, size X = 15.
		/// </summary>
		Version4X15 = 30,
		/// <summary>
		/// 4 data column version, size X = 20.
		/// </summary>
		Version4X20 = 31,
		/// <summary>
		/// 4 data column version, size X = 26.
		/// </summary>
		Version4X26 = 32,
		/// <summary>
		/// 4 data column version, size X = 32.
		/// </summary>
		Version4X32 = 33,
		/// <summary>
		/// 4 data column version, size X = 38.
		/// </summary>
		Version4X38 = 34,
		/// <summary>
		/// 4 data column version, size X = 44.
		/// </summary>
		Version4X44 = 35,
	}

	/// <summary>
	/// Defines a barcode composite type
	/// </summary>
	public enum CompositeType
	{
		/// <summary>
		/// CCB stays a valid value but is hidden from IntelliSense and the property grid.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never), Browsable(false)]
		CCB = 2,
		CCA = 1,
		/// <summary>
		/// The component does not have a composite data.
		/// </summary>
		None = 0
	}
}
