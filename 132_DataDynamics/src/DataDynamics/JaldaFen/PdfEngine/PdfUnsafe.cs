using System;
using System.Runtime.InteropServices;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// PdfUnsafe has GDI API Call declarations
	/// </summary>
	internal sealed class PdfUnsafe
	{
		/// <summary>
		/// This member in GDI is used to indicate error in GDI font table
		/// operations.
		/// </summary>
		public const uint GDI_ERROR = 0xFFFFFFFF;

		//Gdi32 DLL API Calls Declarations

		/// <summary>
		/// GetOutlineTextMetrics
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetOutlineTextMetricsA", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern uint GetOutlineTextMetrics(System.IntPtr hdc, uint size, System.IntPtr lplf);

		/// <summary>
		/// Used to select font in device context.
		/// </summary>
		/// <param name="hdc">Device context</param>
		/// <param name="obj">Font object</param>
		/// <returns>Return nonzero, if are successful, otherwise return 0</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

		/// <summary>
		/// Deletes a logical pen, brush, font, bitmap, region, or palette,
		/// freeing all system resources associated with the object. After the
		/// object is deleted, the specified handle is no longer valid.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr DeleteObject(IntPtr hObject);

		/// <summary>
		/// Gets font data for font in device context.
		/// </summary>
		/// <param name="hdc">Device context</param>
		/// <param name="dwTable">Table for which to return font data<para/>
		/// This parameter can be 0 to indicate that font data should be
		/// returned starting at the beginning of the font file.</param>
		/// <param name="dwOffset">Offset from the beginning of the font file
		/// identified by the dwTable parameter. If the <paramref name="data"/> 
		/// parameter is null, then the return value is the size of the buffer
		/// that should be used to retrieve the requested information.</param>
		/// <param name="data">Pointer to a buffer to receive font data.<para/>
		/// If this parameter is IntPtr.Zero, the return value is the total size
		/// of font data that should be used to retrieve the requested information.</param>
		/// <param name="cbData">Length, in bytes, of the font data stored at
		/// the location identified by the data parameter</param>
		[DllImport("gdi32.dll", EntryPoint = "GetFontData")]
		public static extern uint GetFontDataSize(IntPtr hdc, int dwTable, int dwOffset, IntPtr data, int cbData);

		/// <summary>
		/// Gets font data for font in device context.<para/>
		/// Overload of <see cref="GetFontDataSize"/>
		/// </summary>
		/// <param name="hdc">Device context</param>
		/// <param name="dwTable">Table for which to return font data.<para/> 
		/// This parameter can be 0 to indicate that font data should be
		/// returned starting at the beginning of the font file.</param>
		/// <param name="dwOffset">Offset from the beginning of the font file
		/// identified by the dwTable parameter. If the <paramref name="data"/> 
		/// parameter is null, then the return value is the size of the buffer
		/// that should be used to retrieve the requested information.</param>
		/// <param name="data">Byte array which contains font data.<para/>
		///  If this parameter has null, the return value is the total size of 
		/// the font data that should be used to retrieve the requested information.</param>
		/// <param name="cbData">Length, in bytes, of the font data stored at
		/// the location identified by the data parameter</param>
		[DllImport("gdi32.dll", EntryPoint = "GetFontData")]
		public static extern uint GetFontData(IntPtr hdc, int dwTable, int dwOffset, [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, int cbData);

		/// <summary>
		/// Field order and types mirror the native LOGFONT layout, so reordering or retyping a
		/// field shifts every later offset. CharSet.Auto marshals the face name as UTF-16 on
		/// Windows.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public class LOGFONT {
			public int   lfHeight;
			public int   lfWidth;
			public int   lfEscapement;
			public int   lfOrientation;
			public int   lfWeight;
			public byte  lfItalic;
			public byte  lfUnderline;
			public byte  lfStrikeOut;
			public byte  lfCharSet;
			public byte  lfOutPrecision;
			public byte  lfClipPrecision;
			public byte  lfQuality;
			public byte  lfPitchAndFamily;
			/// <summary>
			/// The face name is marshalled inline as a fixed 32-character buffer, and longer names
			/// are truncated to fit.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
			public string lfFaceName = string.Empty;
		}

		/// <summary>
		/// The ten bytes must stay in this order, because they are embedded by value inside
		/// OUTLINETEXTMETRICA and any change shifts the fields after them.
		/// </summary>
		internal struct PANOSE {
			[MarshalAs(UnmanagedType.I1)]
			internal byte bFamilyType;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bSerifStyle;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bWeight;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bProportion;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bContrast;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bStrokeVariation;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bArmStyle;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bLetterform;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bMidline;
			[MarshalAs(UnmanagedType.I1)]
			internal byte bXHeight;
		}

		/// <summary>
		/// Four Unicode-subset words followed by two code-page words, filled in by
		/// Win32GetTextCharsetInfo.
		/// </summary>
		internal struct FONTSIGNATURE {
			public uint fsUsb1;
			public uint fsUsb2;
			public uint fsUsb3;
			public uint fsUsb4;
			public uint fsCsb1;
			public uint fsCsb2;
		}

		/// <summary>
		/// Used to identify the Windows character set that a font was created with.
		/// Used with GetTextCharsetInfo() and TranslateCharsetInfo().
		/// </summary>
		public enum FontCharSet: byte
		{
			ANSI_CHARSET        = 0,
			DEFAULT_CHARSET     = 1,
			SYMBOL_CHARSET      = 2,
			SHIFTJIS_CHARSET    = 0x80,
			HANGEUL_CHARSET     = 0x81,
			/// <summary>
			/// This has the same value as HANGEUL_CHARSET, so converting 0x81 to a name returns
			/// whichever the runtime picks, not a fixed one.
			/// </summary>
			HANGUL_CHARSET      = 0x81,
			GB2312_CHARSET      = 0x86,
			CHINESEBIG5_CHARSET = 0x88,
			OEM_CHARSET         = 0xFF,
			JOHAB_CHARSET       = 0x82,
			HEBREW_CHARSET      = 0xB1,
			ARABIC_CHARSET      = 0xB2,
			GREEK_CHARSET       = 0xA1,
			TURKISH_CHARSET     = 0xA2,
			VIETNAMESE_CHARSET  = 0xA3,
			THAI_CHARSET        = 0xDE,
			EASTEUROPE_CHARSET  = 0xEE,
			RUSSIAN_CHARSET     = 0xCC,
			MAC_CHARSET         = 0x4D,
			BALTIC_CHARSET      = 0xBA,
		}

		/// <summary>
		/// This matches the ANSI form of TEXTMETRIC, where the character fields are single bytes.
		/// The wide form uses two-byte characters and would not line up with these fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		internal struct TextMetric { 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmHeight; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmAscent; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmDescent; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmInternalLeading; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmExternalLeading; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmAveCharWidth; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmMaxCharWidth; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmWeight; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmOverhang; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmDigitizedAspectX; 
			[MarshalAs(UnmanagedType.I4)]
			internal int tmDigitizedAspectY; 
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmFirstChar;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmLastChar;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmDefaultChar;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmBreakChar;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmItalic;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmUnderlined;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmStruckOut;
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmPitchAndFamily;
			/// <summary>
			/// Any padding after tmCharSet comes from the default sequential layout, and the
			/// outline struct depends on it to place otmFiller correctly.
			/// </summary>
			[MarshalAs(UnmanagedType.I1)]
			internal byte tmCharSet;
		}
	
		internal struct structPoint {
			[MarshalAs(UnmanagedType.I4)]
			internal int x;			
			[MarshalAs(UnmanagedType.I4)]
			internal int y;
		}
		internal struct  structRect {
			[MarshalAs(UnmanagedType.I4)]
			internal int left;
			[MarshalAs(UnmanagedType.I4)]
			internal int top;
			[MarshalAs(UnmanagedType.I4)]
			internal int right;
			[MarshalAs(UnmanagedType.I4)]
			internal int bottom;
		}

		/// <summary>
		/// This must match what GetOutlineTextMetricsA writes into the buffer. The four trailing
		/// IntPtr fields hold byte offsets from the start of the buffer to the name strings, not
		/// real pointers, so the buffer has to be kept and read relative to its base.
		/// </summary>
		internal struct OUTLINETEXTMETRICA {
			/// <summary>
			/// Callers normally first query with a zero size to get the required byte count, which
			/// includes the string data that follows the struct.
			/// </summary>
			internal uint otmSize; 
			internal TextMetric otmTextMetrics; 
			internal byte otmFiller; 
			internal PANOSE otmPanoseNumber; 
			internal uint otmfsSelection; 
			internal uint otmfsType; 
			internal int otmsCharSlopeRise; 
			internal int otmsCharSlopeRun; 
			internal int otmItalicAngle; 
			internal uint otmEMSquare; 
			internal int otmAscent; 
			internal int otmDescent; 
			internal uint otmLineGap; 
			internal uint otmsCapEmHeight; 
			internal uint otmsXHeight; 
			internal structRect otmrcFontBox; 
			internal int otmMacAscent; 
			internal int otmMacDescent; 
			internal uint otmMacLineGap; 
			internal uint otmusMinimumPPEM; 
			internal structPoint otmptSubscriptSize; 
			internal structPoint otmptSubscriptOffset; 
			internal structPoint otmptSuperscriptSize; 
			internal structPoint otmptSuperscriptOffset; 
			internal uint otmsStrikeoutSize; 
			internal int otmsStrikeoutPosition; 
			internal int otmsUnderscoreSize; 
			internal int otmsUnderscorePosition; 
			/// <summary>
			/// On 64-bit processes this field widens to 8 bytes while the native offset stays 4
			/// bytes, so the marshalled layout is sensitive to pointer size.
			/// </summary>
			internal IntPtr otmpFamilyName; 
			internal IntPtr otmpFaceName; 
			internal IntPtr otmpStyleName; 
			internal IntPtr otmpFullName; 
		}

		/// <summary>
		/// This returns the charset value, and fills lpSig only when it is not null. dwFlags must
		/// be zero.
		/// </summary>
		[DllImport("gdi32", EntryPoint = "GetTextCharsetInfo", CharSet=CharSet.Ansi)]
		internal static extern int Win32GetTextCharsetInfo(IntPtr hDC, 
			ref FONTSIGNATURE lpSig, uint dwFlags);

		/// <summary>
		/// The returned HFONT is owned by the caller and must be released with DeleteObject, for
		/// example by wrapping it in PdfUtil.SafeGdiObject.
		/// </summary>
		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFontIndirect(
			[In, MarshalAs(UnmanagedType.LPStruct)] LOGFONT lplf);

		/// <summary>
		/// GetCharacterPlacement displays a string, using the currently
		/// selected font, to retrieve character placement pixel widths.
		/// </summary>
		/// <param name="dev">handle to the device context.</param>
		/// <param name="text">pointer to the input string.</param>
		/// <param name="count">number of characters in the string.</param>
		/// <param name="max">maximum extent ( in logical units ) for justification of the string. ( https://learn.microsoft.com/en-us/windows/win32/gdi/glossary-of-terms )</param>
		/// <param name="results">pointer to a GCPRESULTS structure.</param>
		/// <param name="flags">determines how the operating system provides information about a string. ( http://msdn.microsoft.com/en-us/library/dd144794%28VS.85%29.aspx )</param>
		[DllImport("gdi32.dll", EntryPoint = "GetCharacterPlacementW")]
		public static extern int GetCharacterPlacement(
			IntPtr dev,
			[In, MarshalAs(UnmanagedType.LPTStr)]
			string text,
			int count,
			int max,
			[ In, Out ]
			ref GcpResults results,
			GcpFlags flags
			);

		/// <summary>
		/// Values match the native GCP_* flags and are ORed together. Error and FliMask are masks
		/// for reading results from GetFontLanguageInfo rather than request flags.
		/// </summary>
		[Flags]
		public enum GcpFlags: uint {
			DBCS             = 0x0001,
			ReOrder          = 0x0002,
			UseKerning       = 0x0008,
			GlyphShape       = 0x0010,
			Ligate           = 0x0020,
			Diacritic        = 0x0100,
			Kashida          = 0x0400,
			Error            = 0x8000,
			Justify          = 0x00010000,
			FliGlyphs        = 0x00040000,
			ClassIn          = 0x00080000,
			MaxExtent        = 0x00100000,
			JustifyIn        = 0x00200000,
			DisplayZWG       = 0x00400000,
			SymSwapOff       = 0x00800000,
			NumericOverride  = 0x01000000,
			NeutralOverride  = 0x02000000,
			NumericsLatin    = 0x04000000,
			NumericsLocal    = 0x08000000,
			FliMask          = 0x0000103F,
		}

		/// <summary>
		/// StructSize must be set to the marshalled size before the call, or GDI rejects the
		/// struct. Each IntPtr array, when not zero, must point to unmanaged memory with room for
		/// GlyphCount entries.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct GcpResults
		{
			public int StructSize;     // size of structure
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string OutString;   // string for glyphs
			public IntPtr Order;       // reordering indices
			public IntPtr Dx;          // distances from one character to next, can be NULL
			public IntPtr CaretPos;    // caret positions, can be NULL
			public IntPtr Class;       // character classifications, can be NULL
			public IntPtr Glyphs;      // glyph indices
			/// <summary>
			/// On input this is the capacity of the Glyphs array. On output GDI replaces it with
			/// the number of glyphs actually produced.
			/// </summary>
			public Int32 GlyphCount;   // maximum number of glyphs generated
			public Int32 MaxFit;       // maximum number of characters that will fit
		}

		/// <summary>
		/// GetFontLanguageInfo
		/// </summary>
		[DllImport("gdi32")]
		public static extern int GetFontLanguageInfo(IntPtr dev);
	}
}
