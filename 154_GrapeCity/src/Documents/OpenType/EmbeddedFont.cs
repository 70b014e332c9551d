/*
 * Wraps the PDF dictionary of an embedded font program and parses its stream on demand, either as
 * a CFF table or as a Font. Each parse runs at most once: its flag is set before reading, and the
 * result, null included, is cached in a field. The subtype comes from a stored name when one has
 * been given, otherwise from the dictionary's /Subtype, and merging copies that stored name.
 */
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using w = GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;


namespace GrapeCity.Documents.OpenType
{
	internal abstract class EmbeddedFont : w.PdfDictWrapper
	{
		#region object model

		internal EmbeddedFont(IPdfDict obj): base(obj)
		{
		}

		/// <summary>
		/// Masks 2, 4 and 8; PdfFontFile starts its own flags at 1 &lt;&lt; 4, so the bits stay
		/// distinct.
		/// </summary>
		private protected const int FlagCffParsed = 1 << 1;
		private protected const int FlagFontParsed = 1 << 2;
		private protected const int FlagBit3 = 1 << 3;

		private protected override void CopyFromForMerge(w.PdfWrapperBase copyFrom, MergeDocumentsData mergeData)
		{
			base.CopyFromForMerge(copyFrom, mergeData);

			var from = (EmbeddedFont) copyFrom;

			// TrueType and Type1 subtypes are held only in this field, because the FontSubtype
			// setter doesn't write them to the dictionary, so the copy must carry the field
			// itself.
			subtypeName = from.subtypeName;
		}

		private protected bool CffParsed
		{
			get { return BitFlags.f(m_PdfFlags, FlagCffParsed); }
			set { BitFlags.g(ref m_PdfFlags, FlagCffParsed, value); }
		}

		private protected bool FontParsed
		{
			get { return BitFlags.f(m_PdfFlags, FlagFontParsed); }
			set { BitFlags.g(ref m_PdfFlags, FlagFontParsed, value); }
		}
		#endregion

		private protected PdfName subtypeName;
		private CffTable cffTable;
		private Font font;

		public virtual Stream GetFontStream()
		{
			return GetPdfStream();
		}

		public unsafe CffTable GetCffTable()
		{
			if (CffParsed) return cffTable;
			// The flag is set before parsing, so an empty stream or a throwing CffTable
			// constructor leaves null cached, and later calls don't retry.
			CffParsed = true;
			cffTable = null;
			byte[] buf = null;
			using (var stm = GetPdfStream())
			{
				if (stm != null && stm.Length > 0)
				{
					buf = new byte[stm.Length];
					var n = stm.Read(buf, 0, buf.Length);
				}
			}

			if (buf != null)
			{
				// The buffer is pinned only while the CffTable constructor runs.
				fixed (byte* pBuf = buf)
				{
					cffTable = new CffTable(pBuf);
				}
			}
			return cffTable;
		}

		public Font GetFont()
		{
			if (FontParsed == true) return font;
			FontParsed = true;
			font = null;
			using (var stm = GetPdfStream())
			{
				if (stm != null)
				{
					// A stream that Font.FromStream can't parse is swallowed here, which leaves
					// null cached.
					try
					{
						font = Font.FromStream(stm);
						font.Tag = this;
					}
					catch
					{}
				}
			}
			return font;
		}

		/// <summary>The font program's kind: the one given to it, else its stream's /Subtype.</summary>
		public PdfName Subtype
		{
			get => subtypeName ?? (m_PdfObject != null && m_PdfObject.TryGet(PdfName.Std.Subtype, out PdfName s, false) ? s : null);
			set => FontSubtype = value;
		}

		// The names the fonts and font writers use.
		public PdfName FontFileType { get => Subtype; set => FontSubtype = value; }
		internal PdfName d => Subtype;
		internal CffTable a() => GetCffTable();
		internal Font b() => GetFont();
		internal Font CreateNativeFont() => GetFont();
		internal Stream br() => GetFontStream();

		public PdfName FontSubtype
		{
			get { return subtypeName; }
			set
			{
				if (subtypeName != value)
				{
					subtypeName = value;
					// TrueType and Type1 are kept only in the field; any other value is also
					// written to /Subtype.
					if (subtypeName != PdfName.Std.TrueType && subtypeName != PdfName.Std.Type1)
					{
						m_PdfObject.Set(PdfName.Std.Subtype, value);
					}
				}
			}
		}
	}
}
