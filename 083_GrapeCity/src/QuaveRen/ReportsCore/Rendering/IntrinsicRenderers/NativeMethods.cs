/*
 * Declares gdi32 entry points for drawing text straight onto a device context, with the structs,
 * flags and constants they take. GDI expects a font handle from CreateFontIndirect to be selected
 * into the DC with SelectObject before drawing and released with DeleteObject afterwards. SaveDC
 * and RestoreDC bracket state changes such as graphics mode and world transform.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	internal sealed class NativeMethods
	{
		/// <summary>
		/// The private constructor keeps this static-only holder from being instantiated.
		/// </summary>
		private NativeMethods() { }

		/// <summary>
		/// ExactSpelling binds the wide-character entry point by its exact name. lpString is a raw
		/// pointer, so the caller keeps the buffer alive and pinned. cbCount counts characters or
		/// glyph indices, not bytes.
		/// </summary>
		[DllImport("gdi32.dll", ExactSpelling = true)]
		internal static extern bool ExtTextOutW(IntPtr hdc, int X, int Y, ETOOptions fuOptions, [In] ref RECT lprc, IntPtr lpString, uint cbCount, int[] lpDx);

		#region SelectObject

		[DllImport("gdi32.dll")]
		internal static extern bool SelectObject(IntPtr hdc, IntPtr hgdiobj);

		#endregion

		#region DeleteObject

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteObject(IntPtr hgdiobj);

		#endregion

		#region SetTextColor

		[DllImport("gdi32.dll")]
		internal static extern uint SetTextColor(IntPtr hdc, int crColor);

		#endregion

		#region SetBkMode

		/// <summary>
		/// TRANSPARENT leaves the background behind text untouched, while OPAQUE fills it with the
		/// current background color.
		/// </summary>
		internal const int TRANSPARENT = 1;
		internal const int OPAQUE = 2;

		[DllImport("gdi32.dll")]
		internal static extern int SetBkMode(IntPtr hdc, int iBkMode);

		#endregion

		#region GetGlyphIndices

		/// <summary>
		/// Fills pgi with one glyph index per character of lpsz. The indices can then be drawn by
		/// ExtTextOutW with ETO_GLYPH_INDEX.
		/// </summary>
		[DllImport("gdi32.dll", ExactSpelling = true)]
		internal static extern uint GetGlyphIndicesW(IntPtr hdc, string lpsz, int c, [Out] ushort[] pgi, uint fl);

		#endregion

		#region SetWorldTransform

		[DllImport("gdi32.dll")]
		internal static extern bool SetWorldTransform(IntPtr hdc, [In] ref XFORM lpXform);

		/// <summary>
		/// Field order must match the native struct: eM11, eM12, eM21 and eM22 form the 2x2 linear
		/// part, and eDx and eDy form the translation.
		/// </summary>
		[Serializable]
		public struct XFORM
		{
			public float eM11;
			public float eM12;
			public float eM21;
			public float eM22;
			public float eDx;
			public float eDy;

		}

		#endregion

		#region SaveDC

		/// <summary>
		/// Returns an id for the saved state, or zero on failure. RestoreDC takes that id, or a
		/// negative number counting back from the latest save.
		/// </summary>
		[DllImport("gdi32.dll")]
		internal static extern int SaveDC(IntPtr hdc);

		#endregion

		#region RestoreDC

		[DllImport("gdi32.dll")]
		internal static extern bool RestoreDC(IntPtr hdc, int nSavedDC);

		#endregion

		#region SetGraphicsMode

		/// <summary>
		/// These are GDI mapping-mode values, and MM_MIN, MM_MAX and MM_MAX_FIXEDSCALE alias
		/// entries of that range.
		/// </summary>
		internal static int MM_TEXT = 1;
		internal static int MM_LOMETRIC = 2;
		internal static int MM_HIMETRIC = 3;
		internal static int MM_LOENGLISH = 4;
		internal static int MM_HIENGLISH = 5;
		internal static int MM_TWIPS = 6;
		internal static int MM_ISOTROPIC = 7;
		internal static int MM_ANISOTROPIC = 8;
		internal static int MM_MIN = MM_TEXT;
		internal static int MM_MAX = MM_ANISOTROPIC;
		internal static int MM_MAX_FIXEDSCALE = MM_TWIPS;

		[DllImport("gdi32.dll")]
		internal static extern int SetGraphicsMode(IntPtr hdc, int iMode);

		#endregion

		#region CreateFontIndirect

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFontIndirect([In, MarshalAs(UnmanagedType.LPStruct)] LOGFONT lplf);

		/// <summary>
		/// This is declared as a class, so LPStruct passes it by reference. lfFaceName is marshaled
		/// inline as 32 characters, which leaves room for at most 31 plus the terminator.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName = string.Empty;
		}

		/// <summary>
		/// These are the values for the lfQuality byte of LOGFONT.
		/// </summary>
		public enum FontQuality : byte
		{
			DEFAULT_QUALITY = 0,
			DRAFT_QUALITY = 1,
			PROOF_QUALITY = 2,
			NONANTIALIASED_QUALITY = 3,
			ANTIALIASED_QUALITY = 4,
			CLEARTYPE_QUALITY = 5,
			CLEARTYPE_NATURAL_QUALITY = 6,
		}

		#endregion

		#region Structs

		[Serializable]
		public struct RECT
		{
			public int Left;

			public int Top;

			public int Right;

			public int Bottom;

			public RECT(int left_, int top_, int right_, int bottom_)
			{
				Left = left_;
				Top = top_;
				Right = right_;
				Bottom = bottom_;
			}

			/// <summary>
			/// Height and Width count both edges: Top 10 and Bottom 19 give 10. Rectangle.FromLTRB
			/// gives 9 for the same values, so Size is one larger than the converted rectangle's.
			/// </summary>
			public int Height
			{
				get { return Bottom - Top + 1; }
			}

			public int Width
			{
				get { return Right - Left + 1; }
			}

			public Size Size
			{
				get { return new Size(Width, Height); }
			}

			public Point Location
			{
				get { return new Point(Left, Top); }
			}

			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(Left, Top, Right, Bottom);
			}

			public static RECT FromRectangle(Rectangle rectangle)
			{
				return new RECT(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
			}

			#region overrides

			/// <summary>
			/// XORs Left with shifted copies of Top, Width and Height, so fields differing in only
			/// low bits still change different hash bits.
			/// </summary>
			public override int GetHashCode() => Left ^ ((Top << 13) | (Top >> 19)) ^ ((Width << 26) | (Width >> 6)) ^ ((Height << 7) | (Height >> 25));

			public static implicit operator Rectangle(RECT rect) => Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);

			public static implicit operator RECT(Rectangle rect) => new RECT(rect.Left, rect.Top, rect.Right, rect.Bottom);

			/// <summary>
			/// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			/// </summary>
			public static RECT FromRectangleF(RectangleF rectangle)
			{
				return new RECT((int)Math.Round(rectangle.Left), (int)Math.Round(rectangle.Top), (int)Math.Round(rectangle.Right), (int)Math.Round(rectangle.Bottom));
			}

			#endregion
		}

		/// <summary>
		/// These are flag bits, so options combine with bitwise OR into fuOptions.
		/// </summary>
		[Flags]
		public enum ETOOptions : uint
		{
			ETO_CLIPPED = 0x0004,
			ETO_GLYPH_INDEX = 0x0010,
			ETO_IGNORELANGUAGE = 0x1000,
			ETO_NUMERICSLATIN = 0x0800,
			ETO_NUMERICSLOCAL = 0x0400,
			ETO_OPAQUE = 0x0002,
			ETO_PDY = 0x2000,
			ETO_RTLREADING = 0x0080,
		}
		#endregion
	}
}
