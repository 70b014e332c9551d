/*
 * Turns a PDF encoding entry into an EncodingSource whose GetTable supplies the code-to-glyph
 * table. Wrap sorts the object by kind. The three predefined encoding names map to their own
 * wrappers, and a dictionary becomes a FontFlagsSource that layers differences over a base
 * encoding. Anything else is kept in a RawEncodingWrapper.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class EncodingSource : PdfWrapperBase
	{
		public abstract EncodingTable GetTable();

		// The names the fonts use: the factory and the table.
		internal static EncodingSource Create(EldeRaDocument document, IPdfObject obj) => Wrap(document, obj);
		internal EncodingTable cu() => GetTable();

		/// <summary>
		/// For a predefined name, a plain PdfName gets the shared instance, while any other
		/// IPdfName implementation is wrapped so that exact object stays the one held.
		/// </summary>
		internal static EncodingSource Wrap(EldeRaDocument document, IPdfObject obj)
		{
			IPdfName pdfName = obj as IPdfName;
			EncodingSource result;
			if (pdfName != null)
			{
				if (pdfName.Name == PdfName.Std.WinAnsiEncoding)
				{
					if (pdfName is PdfName)
					{
						result = WinAnsiEncodingBase.WinAnsiEncodingName.Instance;
					}
					else
					{
						result = new WinAnsiEncodingBase.WinAnsiEncodingWrapper(pdfName);
					}
				}
				else if (pdfName.Name == PdfName.Std.StandardEncoding)
				{
					if (pdfName is PdfName)
					{
						result = StandardEncodingBase.StandardEncodingSingleton.Instance;
					}
					else
					{
						result = new StandardEncodingBase.WrappedEncoding(pdfName);
					}
				}
				else if (pdfName.Name == PdfName.Std.MacRomanEncoding)
				{
					if (pdfName is PdfName)
					{
						result = PredefinedEncoding.MacRomanEncodingName.Instance;
					}
					else
					{
						result = new PredefinedEncoding.PredefinedEncodingWrapper(pdfName);
					}
				}
				else
				{
					// Unrecognised names land here too, since only dictionaries are parsed
					// further.
					result = new RawEncodingWrapper(obj);
				}
			}
			else
			{
				IPdfDict pdfDict = obj as IPdfDict;
				if (pdfDict != null)
				{
					result = new FontFlagsSource(pdfDict);
				}
				else
				{
					result = new RawEncodingWrapper(obj);
				}
			}
			return result;
		}

		/// <summary>
		/// Merging yields no copy at this level; FontFlagsSource and WrappedEncoding override it to
		/// supply one.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return null;
		}

		protected EncodingSource()
		{
		}
	}
}
