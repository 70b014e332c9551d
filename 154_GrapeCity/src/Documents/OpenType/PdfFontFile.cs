/*
 * Wraps an embedded font file stream and parses it on demand as a Type 1 program. The stream's
 * Length1 and Length2 entries tell Type1Font how the binary divides into the program's portions.
 * The result, null included, is cached behind its own flag bit.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using w = GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class PdfFontFile : EmbeddedFont
	{
		/// <summary>
		/// Bits 4 and 5 (values 16 and 32) follow the base class's 2, 4 and 8, so each flag owns a
		/// separate bit.
		/// </summary>
		private protected const int FlagType1Parsed = 1 << 4;
		private protected const int FlagBit5 = 1 << 5;
		#region object model

		internal PdfFontFile(PdfStreamObjectBase fontFile): base(fontFile)
		{
		}

		internal static PdfFontFile Create(EldeRaDocument doc, PdfStreamObjectBase fontFile)
		{
			var res = new PdfFontFile(fontFile);
			// Copies the stream's /Subtype into the base field, so the inherited FontSubtype
			// reports it.
			res.subtypeName = res.Subtype;
			return res;
		}

		private protected override w.PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
		{
			return new PdfFontFile(null);
		}

		private protected bool Type1Parsed
		{
			get { return BitFlags.f(m_PdfFlags, FlagType1Parsed); }
			set { BitFlags.g(ref m_PdfFlags, FlagType1Parsed, value); }
		}
		#endregion

		private Type1Font type1Font;

		public Type1Font GetType1Font()
		{
			if (Type1Parsed) return type1Font;
			Type1Parsed = true;
			type1Font = null;
			var length1 = Length1;
			var length2 = Length2;
			// Both lengths must be present, and Length3 is not read. A stream of two bytes or
			// less, or a short read, yields null.
			if (length1 != null && length2 != null)
			{
				byte[] binary = null;
				using (var src = GetPdfStream())
				{
					if (src != null)
					{
						var size = (int) src.Length;
						if (size > 2)
						{
							binary = new byte[size];
							if (src.Read(binary, 0, size) != size)
								binary = null;
						}
					}
				}

				if (binary != null)
				{
					type1Font = new Type1Font(binary, (int) length1, (int) length2);
				}
			}

			return type1Font;
		}

		/// <summary>
		/// Hides the base Subtype: it reads and writes /Subtype in the dictionary directly and
		/// ignores the stored name.
		/// </summary>
		public PdfName Subtype
		{
			get { return m_PdfObject.Get<PdfName>(PdfName.Std.Subtype); }
			set { m_PdfObject.Set(PdfName.Std.Subtype, value); }
		}

		public int? Length1
		{
			get { return m_PdfObject.GetInt(PdfName.Std.Length1); }
			set
			{
				// Writes only on change, so assigning the same value again leaves the dictionary
				// untouched.
				if (Length1 != value)
				{
					m_PdfObject.SetInt(PdfName.Std.Length1, value);
				}
			}
		}

		public int? Length2
		{
			get { return m_PdfObject.GetInt(PdfName.Std.Length2); }
			set
			{
				if (Length2 != value)
				{
					m_PdfObject.SetInt(PdfName.Std.Length2, value);
				}
			}
		}

		public int? Length3
		{
			get { return m_PdfObject.GetInt(PdfName.Std.Length3); }
			set
			{
				if (Length3 != value)
				{
					m_PdfObject.SetInt(PdfName.Std.Length3, value);
				}
			}
		}
	}
}
