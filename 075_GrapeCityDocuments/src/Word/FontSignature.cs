using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Holds a font's coverage bitfields: 128 Unicode-range bits in four uints and 64 code-page
	/// bits in two uints.
	/// </summary>
	public class FontSignature
	{
		internal FontSignature(DocumentBase document)
		{
			this.document = document;
			usb = new FixedList<uint>(document, 4, 4, () => 0);
			csb = new FixedList<uint>(document, 2, 2, () => 0);
		}

		internal FontSignature(DocumentBase document, FontSignature s)
		{
			this.document = document;
			usb = new FixedList<uint>(document, s.usb, p => p);
			csb = new FixedList<uint>(document, s.csb, p => p);
		}
		/// <summary>
		/// Gets the document.
		/// </summary>
		public DocumentBase Document => document;

		/// <summary>
		/// Indicates whether this instance is read-only.
		/// </summary>
		public bool IsReadOnly => Document.IsReadOnly;

		/// <summary>
		/// Gets or sets the first 32 bits of Unicode subset bitfield.
		/// </summary>
		public uint UnicodeRange1 { get => usb[0]; set => usb[0] = value; }

		/// <summary>
		/// Gets or sets the second 32 bits of Unicode subset bitfield.
		/// </summary>
		public uint UnicodeRange2 { get => usb[1]; set => usb[1] = value; }

		/// <summary>
		/// Gets or sets the third 32 bits of Unicode subset bitfield.
		/// </summary>
		public uint UnicodeRange3 { get => usb[2]; set => usb[2] = value; }

		/// <summary>
		/// Gets or sets the fourth 32 bits of Unicode subset bitfield.
		/// </summary>
		public uint UnicodeRange4 { get => usb[3]; set => usb[3] = value; }

		/// <summary>
		/// Gets or sets the first 32 bits of the CodePage bitfield.
		/// </summary>
		public uint CodePageRange1 { get => csb[0]; set => csb[0] = value; }

		/// <summary>
		/// Gets or sets the second 32 bits of the CodePage bitfield.
		/// </summary>
		public uint CodePageRange2 { get => csb[1]; set => csb[1] = value; }

		/// <summary>
		/// Determines whether the specified codepage index is supported.
		/// </summary>
		/// <param name="codePageRangeIndex">Index of the codepage (0-63).</param>
		/// <returns><c>true</c> if specified codepage is supported;otherwise, <c>false</c>.</returns>
		public bool TestCodePageRange(int codePageRangeIndex)
		{
			// Index 40 reads bit 8 of the second word. Indexes outside 0-63 are not rejected; the
			// shift count wraps via &31.
			return (csb[codePageRangeIndex < 32 ? 0 : 1] & (1 << (codePageRangeIndex & 31))) != 0;
		}
		/// <summary>
		/// Determines whether the specified Unicode range index is supported.
		/// </summary>
		/// <param name="unicodeRangeIndex">Index of the Unicode range (0-127).</param>
		/// <returns><c>true</c> if specified Unicode range is supported;otherwise, <c>false</c>.</returns>
		public bool TestUnicodeRange(int unicodeRangeIndex)
		{
			// >>5 picks the word and &31 the bit, so index 70 tests bit 6 of UnicodeRange3. An
			// index above 127 falls outside the four words.
			return (usb[unicodeRangeIndex >> 5] & (1 << (unicodeRangeIndex & 31))) != 0;
		}

		/// <summary>
		/// True when either list holds data flagged by Has, which lets unchanged signatures be told
		/// apart.
		/// </summary>
		internal bool HasChanges => usb.IsModified || csb.IsModified;

		private readonly FixedList<uint> usb;
		private readonly FixedList<uint> csb;
		private readonly DocumentBase document;
	}
}
