/*
 * Encoding sources that resolve to the shared EncodingTable.Primary table. WinAnsiEncodingName is
 * the single object standing for the standard WinAnsiEncoding name and discards any value assigned
 * to PdfObject, while WinAnsiEncodingWrapper keeps whatever PDF object it was given.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class WinAnsiEncodingBase : EncodingSource
	{
		public override EncodingTable GetTable()
		{
			return EncodingTable.Primary;
		}

		internal class WinAnsiEncodingName : WinAnsiEncodingBase, IPdfName, IPdfObject
		{
			private WinAnsiEncodingName()
			{
			}

			/// <summary>
			/// Merging reuses the singleton instead of copying it.
			/// </summary>
			internal override IPdfObject CloneForMerge(MergeDocumentsData data)
			{
				return this;
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return PdfName.Std.WinAnsiEncoding;
				}
				internal set
				{
				}
			}

			PdfName IPdfName.Name
			{
				get
				{
					return PdfName.Std.WinAnsiEncoding;
				}
			}

			public static readonly WinAnsiEncodingBase.WinAnsiEncodingName Instance = new WinAnsiEncodingBase.WinAnsiEncodingName();
		}

		internal class WinAnsiEncodingWrapper : WinAnsiEncodingBase
		{
			public WinAnsiEncodingWrapper(IPdfObject pdfObject)
			{
				this.pdfObject = pdfObject;
			}

			/// <summary>
			/// Merging yields a wrapper with no PDF object, though GetTable still returns the
			/// Primary table.
			/// </summary>
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new WinAnsiEncodingBase.WinAnsiEncodingWrapper(null);
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return this.pdfObject;
				}
				internal set
				{
					this.pdfObject = value;
				}
			}

			private IPdfObject pdfObject;
		}
	}
}
