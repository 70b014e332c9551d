/*
 * Represents a PDF string as raw bytes plus flags that choose hex or literal output and control
 * encryption on write. Text holding non-ASCII characters becomes UTF-16BE with an FE FF marker.
 * Bytes decode either from that form or one byte at a time through a lookup table. Equality and
 * ordering compare bytes alone and ignore flags. PdfStringObject wraps a value as an indirect
 * object, and IPdfStringExt reads either form but refuses encrypted content.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Localization;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Spec
{
	public class PdfString : 
		IPdfString, IReadOnlyList<byte>, IEquatable<PdfString>, IComparable<PdfString>
	{		
	
		/// <summary>
		/// Never null after construction; the indexer, Count and equality read it directly, and
		/// ToArray hands out this same array.
		/// </summary>
		internal byte[] Bytes;

		public PdfString(byte[] value, PdfStringFlags flags)
		{
			if (value == null)
			{
				throw new ArgumentException(nameof(value));
			}
			Bytes = value;
			this.Flags = flags;
		}

		public PdfString(byte[] value)
			: this(value, PdfStringFlags.None)
		{
		}

		/// <summary>
		/// Copies the requested slice. A zero length reuses the array that Empty also holds instead
		/// of allocating, and flags stay None.
		/// </summary>
		public PdfString(byte[] value, int offset, int length)
		{
			if (value == null)
			{
				throw new ArgumentException(nameof(value));
			}
			if (length < 0)
			{
				throw new ArgumentException(nameof(length));
			}
			if (length == 0)
			{
				Bytes = BitFlags.kpk;
				return;
			}
			this.Bytes = new byte[length];
			Buffer.BlockCopy(value, offset, this.Bytes, 0, length);
		}

		public PdfString(string value)
		{
			if (value == null)
			{
				throw new ArgumentException(nameof(value));
			}
			Bytes = StringToBytes(value);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void WriteContent(PdfStreamWriterBase writer)
		{
			// Encryption applies only when neither Encrypted nor NotEncrypt is set.
			var encrypt = (Flags &
				  (PdfStringFlags.Encrypted | PdfStringFlags.NotEncrypt)) == 0;
			if ((Flags & PdfStringFlags.HexFormat) == 0)
			{
				writer.WriteString(Bytes, encrypt);
			}
			else
			{
				writer.WriteHexString(Bytes, encrypt);
			}
		}

		internal void ClearBytes()
		{
			Bytes = BitFlags.kpk;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void WriteEscapedByte(byte value, byte[] result, ref int resultInd)
		{
			switch ((char)value)
			{
				case '\\':
				case '(':
				case ')':
					result[resultInd++] = (byte)'\\';
					result[resultInd++] = value;
					break;
				case '\r':
					result[resultInd++] = (byte)'\\';
					result[resultInd++] = (byte)'r';
					break;
				case '\t':
					result[resultInd++] = (byte)'\\';
					result[resultInd++] = (byte)'t';
					break;
				case '\n':
					result[resultInd++] = (byte)'\\';
					result[resultInd++] = (byte)'n';
					break;
				default:
					result[resultInd++] = value;
					break;
			}
		}

		public PdfStringFlags Flags;

		public static readonly PdfString Empty = new PdfString(BitFlags.kpk);

		public static readonly PdfString Adobe = new PdfString("Adobe");

		public static readonly PdfString Identity = new PdfString("Identity");

		public static readonly PdfString UCS = new PdfString("UCS");

		public static readonly PdfString open = new PdfString("open");

		public static readonly PdfString print = new PdfString("print");

		public static readonly PdfString sRGB = new PdfString("sRGB");

		/// <summary>
		/// Null maps to null, and an empty string maps to the shared Empty instance.
		/// </summary>
		public static PdfString FromString(string s)
		{
			if (s == null)
			{
				return null;
			}
			if (s.Length == 0)
			{
				return PdfString.Empty;
			}

			return new PdfString(s);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string EncodeAsPdfString(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return s;
			}

			var result = new StringBuilder(s.Length);
			foreach (var c in s)
			{
				switch (c)
				{
					case '\\':
					case '(':
					case ')':
						result.Append('\\');
						result.Append(c);
						break;
					case '\r':
						result.Append('\\');
						result.Append('r');
						break;
					case '\t':
						result.Append('\\');
						result.Append('t');
						break;
					case '\n':
						result.Append('\\');
						result.Append('n');
						break;
					default:
						result.Append(c);
						break;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// When DocumentUtilities.ContainsNonAscii is true, the whole string becomes UTF-16BE after
		/// FE FF, giving 2n+2 bytes. For example, "é" becomes FE FF 00 E9. Surrogate pairs are
		/// written as two separate units.
		/// </summary>
		public static byte[] StringToBytes(string s)
		{
			if (DocumentUtilities.ContainsNonAscii(s))
			{
				// UTF16
				var ret = new byte[s.Length * 2 + 2];
				var ind = 0;
				ret[ind++] = 0xFE;
				ret[ind++] = 0xFF;
				for (var i = 0; i < s.Length; i++)
				{
					ret[ind++] = ((byte)(s[i] >> 8));
					ret[ind++] = ((byte)(s[i] & 0xFF));
				}
				return ret;
			}
			return BitFlags.q(s);
		}

		public static string BytesToString(IList<byte> bytes)
		{
			if (bytes == null)
			{
				return null;
			}

			var cn = bytes.Count;
			if (cn <= 0)
			{
				return string.Empty;
			}
			// The marker counts only with an even length. FE FF 00 41 decodes to "A", an
			// odd-length string starting FE FF is decoded byte by byte, and a bare marker gives an
			// empty string.
			if (cn % 2 == 0 && cn >= 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
			{
				// UTF16
				if (cn == 2)
				{
					return string.Empty;
				}
				var ret = new char[cn / 2 - 1];
				var ind = 2;
				var retind = 0;
				while (ind < bytes.Count)
				{
					ret[retind] =
						(char)((bytes[ind] << 8) + bytes[ind + 1]);
					ind += 2;
					retind++;
				}
				return new string(ret);
			}

			var sb = new StringBuilder(bytes.Count);
			for (var i = 0; i < bytes.Count; i++)
			{
				// A missing or empty table entry falls back to the character with the byte's own
				// value.
				var s = EncodingTable.Tertiary.UnicodeStrings[bytes[i]];
				if (string.IsNullOrEmpty(s))
				{
					sb.Append((char)bytes[i]);
				}
				else
				{
					sb.Append(s);
				}
			}
			return sb.ToString();
		}

		public override int GetHashCode()
		{
			return BitFlags.n(this.Bytes, Bytes.Length);
		}

		/// <summary>
		/// Compares bytes as unsigned values, then lengths, so "ab" precedes "abc" and any instance
		/// follows null.
		/// </summary>
		public int CompareTo(PdfString other)
		{
			if (other == null)
			{
				return 1;
			}
			var cnmin = Math.Min(this.Bytes.Length, other.Bytes.Length);
			for (int i = 0; i < cnmin; i++)
			{
				var cmp = Bytes[i] - other.Bytes[i];
				if (cmp != 0)
				{
					return cmp;
				}
			}
			return Bytes.Length - other.Bytes.Length;
		}

		/// <summary>
		/// Length is checked before identity, then the bytes are compared; hex and literal forms of
		/// the same bytes are equal.
		/// </summary>
		public bool Equals(PdfString value)
		{
			if ((value == null) || (value.Bytes.Length != Bytes.Length))
			{
				return false;
			}
			if (object.ReferenceEquals(this, value))
			{
				return true;
			}
			var cn = this.Bytes.Length;
			for (var i = 0; i < cn; i++)
			{
				if (this.Bytes[i] != value.Bytes[i])
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			return this.Equals((obj as PdfString));
		}

		public override string ToString()
		{
			// Hex or encrypted strings show their bytes in angle brackets; others show decoded,
			// unescaped text in parentheses.
			if ((this.Flags &
				(PdfStringFlags.HexFormat | PdfStringFlags.Encrypted)) != 0)
			{
				return '<' + BitFlags.l(Bytes) + '>';
			}
			return '(' + BytesToString(Bytes) + ')';
		}

		public byte this[int index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return this.Bytes[index];
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return this.Bytes.Length;
			}
		}

		/// <summary>
		/// A PdfString is always a direct value. It has no object id, ignores id and load-state
		/// writes, never reports changes, and merging shares the same instance.
		/// </summary>
		bool IPdfObject.Indirect => false;

		PdfObjID IPdfObject.ObjID
		{
			get => PdfObjID.Empty;
			set
			{
			}
		}

		bool IPdfObject.WasLoaded
		{
			get => true; set
			{
			}
		}

		bool IPdfObject.ObjIDGenerated
		{
			get => true;
			set
			{
			}
		}

		bool IPdfObject.Empty => false;

		int IPdfObject.DocID => int.MaxValue;

		bool IPdfObject.IsContentChanged(EldeRaDocument pdfDoc) => false;

		void IPdfObject.ResetContentChanged(EldeRaDocument pdfDoc)
		{
		}

		IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data) => this;

		void IPdfObject.Write(PdfStreamWriterBase w)
		{
			WriteContent(w);
		}

		void IPdfObject.WriteIndirectObject(PdfDocStreamWriter w)
		{
			// A direct string has no object id; PdfStringObject wraps one as an indirect object.
			throw new InvalidOperationException();
		}

		PdfString IPdfString.String => this;

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Bytes.GetEnumerator();
		}

		IEnumerator<byte> IEnumerable<byte>.GetEnumerator()
		{
			return ((IEnumerable<byte>)Bytes).GetEnumerator();
		}
	}
}

namespace GrapeCity.Documents.Pdf.Spec
{
	class PdfStringObject : PdfIndirectObject<PdfString>, IPdfString
	{
		public PdfStringObject(PdfString value) : base(value)
		{
		}

		private protected override PdfIndirectObject<PdfString> CreateEmptyCopy(MergeDocumentsData data) => new PdfStringObject(null);

		public PdfString String => this.Content;
	}
}

namespace GrapeCity.Documents.Pdf.Spec
{
	static class IPdfStringExt
	{
		internal static bool AreEqual(IPdfString first, IPdfString second)
		{
			// Two PdfString values compare by bytes; any other pairing falls back to reference
			// equality.
			if (first is PdfString pda && second is PdfString pdb)
			{
				return pda.Equals(pdb);
			}
			return first == second;
		}

		public static string AsString(this IPdfString ps)
		{
			var s = ps.String;
			if ((s.Flags & PdfStringFlags.Encrypted) != 0)
				throw new PdfSecurityException(Strings.SecurityInvalidOperationPdfStringEncrypted);
			return PdfString.BytesToString(s.Bytes);
		}

		/// <summary>
		/// Returns the internal array itself, so writes to it change this string.
		/// </summary>
		public static byte[] ToArray(this IPdfString ps)
		{
			var s = ps.String;
			if ((s.Flags & PdfStringFlags.Encrypted) != 0)
				throw new Exception(Strings.SecurityInvalidOperationPdfStringEncrypted);
			return s.Bytes;
		}

		/// <summary>
		/// Null and zero-length strings both count as empty.
		/// </summary>
		public static bool IsNullOrEmpty(this IPdfString ips)
		{
			return ips == null || !(ips.String.Count > 0);
		}
	}
}
