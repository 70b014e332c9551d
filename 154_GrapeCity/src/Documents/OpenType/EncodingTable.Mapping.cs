/*
 * Maps the 256 single-byte codes of a simple encoding to glyph names and to one-character Unicode
 * strings, with a reverse lookup from glyph name to code. Codes start as .notdef with no text, Add
 * fills them in, and the lookups read the arrays that Add keeps in step.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
	internal partial class EncodingTable
	{
		private static readonly Dictionary<string, char> GlyphToCharMap;

		public readonly string[] GlyphNames = new string[256];

		public readonly Dictionary<string, byte> CodeByName = new Dictionary<string, byte>();

		public readonly string[] UnicodeStrings = new string[256];

		/// <summary>
		/// Every code starts with no text except 9, 10 and 13, which decode as tab, line feed and
		/// carriage return.
		/// </summary>
		public EncodingTable()
		{
			for (int code = 0; code < 256; code++)
			{
				this.GlyphNames[code] = ".notdef";
				this.UnicodeStrings[code] = null;
			}
			this.UnicodeStrings[9] = new string('\t', 1);
			this.UnicodeStrings[10] = new string('\n', 1);
			this.UnicodeStrings[13] = new string('\r', 1);
		}

		/// <summary>
		/// If a name is added again for another code, CodeByName moves to the newer code. A name
		/// missing from GlyphToCharMap leaves its code with no text.
		/// </summary>
		public void Add(byte code, string glyphName)
		{
			this.GlyphNames[(int)code] = glyphName;
			this.CodeByName[glyphName] = code;
			char c;
			if (GlyphToCharMap.TryGetValue(glyphName, out c))
			{
				this.UnicodeStrings[(int)code] = new string(c, 1);
				return;
			}
			this.UnicodeStrings[(int)code] = null;
		}

		/// <summary>
		/// Returns the Unicode text, not the glyph name; a code above 255 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public bool TryGetGlyphName(uint code, out string text)
		{
			text = this.UnicodeStrings[(int)code];
			return text != null;
		}

		/// <summary>
		/// The scan returns the lowest matching code, so if codes 65 and 200 both give "A", 65
		/// wins; length is always one.
		/// </summary>
		public bool TryGetCode(string text, out uint code, out int length)
		{
			for (int index = 0; index < 256; index++)
			{
				if (this.UnicodeStrings[index] == text)
				{
					code = (uint)index;
					length = 1;
					return true;
				}
			}
			code = 0U;
			length = 0;
			return false;
		}
	}
}
