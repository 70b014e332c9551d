/*
 * Declares the static state of this partial encoding-table class: one shared lookup from
 * glyph-name strings to characters, and six shared read-only table instances.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	using System.Collections.Generic;

	internal partial class EncodingTable
	{
		/// <summary>
		/// Keyed by glyph name; being static, it is shared by every EncodingTable instance.
		/// </summary>
		private static readonly Dictionary<string, char> glyphNameToChar;
		public static readonly EncodingTable Table1;
		public static readonly EncodingTable Table2;
		public static readonly EncodingTable Table3;
		public static readonly EncodingTable Table4;
		public static readonly EncodingTable Table5;
		public static readonly EncodingTable Table6;
	}
}
