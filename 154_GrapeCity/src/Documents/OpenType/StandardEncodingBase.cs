/*
 * Serves the standard encoding: every subclass returns the shared EncodingTable.Secondary.
 * StandardEncodingSingleton stands for the plain name, returns itself when merged and ignores
 * assignments to PdfObject. WrappedEncoding keeps another name object so that same object is what
 * PdfObject returns.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class StandardEncodingBase : EncodingSource
	{
		public override EncodingTable GetTable()
		{
			return EncodingTable.Secondary;
		}

		protected StandardEncodingBase()
		{
		}

		internal class StandardEncodingSingleton : StandardEncodingBase, IPdfName, IPdfObject
		{
			private StandardEncodingSingleton()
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
					return PdfName.Std.StandardEncoding;
				}
				internal set
				{
				}
			}

			PdfName IPdfName.Name
			{
				get
				{
					return PdfName.Std.StandardEncoding;
				}
			}

			public static readonly StandardEncodingSingleton Instance = new StandardEncodingSingleton();
		}

		internal class WrappedEncoding : StandardEncodingBase
		{
			private IPdfObject pdfObject;

			public WrappedEncoding(IPdfObject pdfObject)
			{
				this.pdfObject = pdfObject;
			}

			/// <summary>
			/// The merge copy starts without an object, and PdfObject can be set on it afterwards.
			/// </summary>
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new WrappedEncoding(null);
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
		}
	}
}
