/*
 * Writes a built-in Type 1 font whose encoding is EncodingTable.Quinary; Create is the entry point
 * and runs Initialize before returning the writer.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class Type1FontWriter : BuiltInFontBase
	{
		protected Type1FontWriter(FontHandler handler) : base(handler)
		{
		}

		protected override EncodingTable GetEncoding()
		{
			return EncodingTable.Quinary;
		}

		public static Type1FontWriter Create(FontHandler handler)
		{
			Type1FontWriter writer = new Type1FontWriter(handler);
			writer.Initialize();
			return writer;
		}
	}
}
