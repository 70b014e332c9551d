/*
 * Encoding sources that all resolve to the shared EncodingTable.Quaternary table.
 * MacRomanEncodingName is a single stateless object standing for the standard MacRomanEncoding
 * name, while PredefinedEncodingWrapper keeps whatever PDF object it was given.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class PredefinedEncoding : EncodingSource
	{
		public override EncodingTable GetTable()
		{
			return EncodingTable.Quaternary;
		}

		internal class MacRomanEncodingName : PredefinedEncoding, IPdfName, IPdfObject
		{
			/// <summary>
			/// The constructor is private, so Instance is the only object; its PdfObject setter
			/// discards values and merging returns the instance itself.
			/// </summary>
			private MacRomanEncodingName()
			{
			}

			internal override IPdfObject CloneForMerge(MergeDocumentsData data)
			{
				return this;
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return PdfName.Std.MacRomanEncoding;
				}
				internal set
				{
				}
			}

			PdfName IPdfName.Name
			{
				get
				{
					return PdfName.Std.MacRomanEncoding;
				}
			}

			public static readonly PredefinedEncoding.MacRomanEncodingName Instance = new PredefinedEncoding.MacRomanEncodingName();
		}

		internal class PredefinedEncodingWrapper : PredefinedEncoding
		{
			public PredefinedEncodingWrapper(IPdfObject pdfObject)
			{
				this.pdfObject = pdfObject;
			}

			/// <summary>
			/// Merging yields a wrapper with no PDF object, though GetTable still returns the
			/// Quaternary table.
			/// </summary>
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new PredefinedEncoding.PredefinedEncodingWrapper(null);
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
