/*
 * Wraps a transparency group dictionary, exposing its subtype, its group colour space parsed as a
 * GroupKind, and the Isolated and Knockout flags.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class TransparencyGroupWrapper : PdfDictWrapper
	{
		private const bool ISOLATED_DEFAULT = false;
		private const bool KNOCKOUT_DEFAULT = false;

		internal TransparencyGroupWrapper(IPdfDict pdf)
			: base(pdf)
		{
		}

		/// <summary>
		/// A new group dictionary gets S /Transparency, the subtype that marks it as a transparency
		/// group.
		/// </summary>
		internal TransparencyGroupWrapper()
			: base(new PdfDict())
		{
			m_PdfObject.Set(PdfName.Std.S, PdfName.Std.Transparency);
		}

		internal static TransparencyGroupWrapper Create(EldeRaDocument document,
			IPdfDict pdf)
		{
			return new TransparencyGroupWrapper(pdf);
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mdd)
		{
			return new TransparencyGroupWrapper((IPdfDict)null);
		}

		public PdfName Subtype => m_PdfObject.Get<PdfName>(PdfName.Std.S, true);

		public global::GrapeCity.Documents.Core.GroupKind ColorSpace
		{
			get { return PdfResolveHelpers.GetDictWrapperInline<global::GrapeCity.Documents.Core.GroupKind, IPdfObject>(m_PdfObject, PdfName.Std.CS, null, global::GrapeCity.Documents.Core.GroupKind.Parse); }
			set { m_PdfObject.Set(PdfName.Std.CS, value); }
		}

		public bool Isolated
		{
			get { return m_PdfObject.GetBool(PdfName.Std.I, ISOLATED_DEFAULT); }
			set
			{
				if (Isolated == value)
					return;

				m_PdfObject.SetBool(PdfName.Std.I, value, ISOLATED_DEFAULT);
			}
		}

		public bool Knockout
		{
			get { return m_PdfObject.GetBool(PdfName.Std.K, KNOCKOUT_DEFAULT); }
			set
			{
				if (Knockout == value)
					return;

				m_PdfObject.SetBool(PdfName.Std.K, value, KNOCKOUT_DEFAULT);
			}
		}

	}
}
