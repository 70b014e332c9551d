/*
 * Wraps a PDF dictionary that describes how optional content is used, exposing its creator info,
 * export, print, view and zoom entries as typed nested wrappers. Each of the five sub-dictionary
 * getters passes its key, the owning document, a factory for a new empty wrapper and a Wrap
 * function to PdfResolveHelpers.GetDictWrapper. Each setter stores the given wrapper under the
 * same key, and each Has property only checks whether that key is present. The nested wrappers
 * keep no document reference, and every setter in them compares with the current value first and
 * returns early when they are equal, so an unchanged assignment never touches the dictionary.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Layers
{
	public class OptionalContentUsage: PdfDictWrapper
	{
		/// <summary>
		/// Owning document, passed to GetDictWrapper when a sub-dictionary is resolved; it is null
		/// for instances made by the public constructor.
		/// </summary>
		internal readonly EldeRaDocument Document;
		internal OptionalContentUsage(EldeRaDocument doc, IPdfDict dict): base(dict)
		{
			this.Document = doc;
		}
		/// <summary>
		/// Starts from a new empty dictionary with no owning document.
		/// </summary>
		public OptionalContentUsage() : this(null, new PdfDict())
		{
		}
		internal static OptionalContentUsage Create(EldeRaDocument doc, IPdfDict dict)
		{
			return new OptionalContentUsage(doc, dict);
		}
		/// <summary>
		/// Supplies the blank instance used during document merging; the merge data is not
		/// consulted.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
		{
			return new OptionalContentUsage(null, null);
		}
		public CreatorInfoDef CreatorInfo
		{
			// The second lambda receives the document but CreatorInfoDef.Wrap ignores it, so the
			// nested wrapper only holds the dictionary.
			get => PdfResolveHelpers.GetDictWrapper<CreatorInfoDef, IPdfDict>(m_PdfObject, PdfName.Std.CreatorInfo, Document, () => new CreatorInfoDef(), (doc, dict) => CreatorInfoDef.Wrap(doc, dict));
			set => IPdfDictExt.Set(this, PdfName.Std.CreatorInfo, value);
		}
		/// <summary>
		/// Checks only that the key exists; unlike CreatorInfo, it never goes through
		/// GetDictWrapper or builds a wrapper.
		/// </summary>
		public bool HasCreatorInfo => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.CreatorInfo);
		public ExportDef Export
		{
			get => PdfResolveHelpers.GetDictWrapper<ExportDef, IPdfDict>(m_PdfObject, PdfName.Std.Export, Document, () => new ExportDef(), (doc, dict) => ExportDef.Wrap(doc, dict));
			set => IPdfDictExt.Set(this, PdfName.Std.Export, value);
		}
		public bool HasExport => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.Export);
		public PrintDef Print
		{
			get => PdfResolveHelpers.GetDictWrapper<PrintDef, IPdfDict>(m_PdfObject, PdfName.Std.Print, Document, () => new PrintDef(), (doc, dict) => PrintDef.Wrap(doc, dict));
			set => IPdfDictExt.Set(this, PdfName.Std.Print, value);
		}
		public bool HasPrint => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.Print);
		public ViewDef View
		{
			get => PdfResolveHelpers.GetDictWrapper<ViewDef, IPdfDict>(m_PdfObject, PdfName.Std.View, Document, () => new ViewDef(), (doc, dict) => ViewDef.Wrap(doc, dict));
			set => IPdfDictExt.Set(this, PdfName.Std.View, value);
		}
		public bool HasView => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.View);
		public ZoomDef Zoom
		{
			get => PdfResolveHelpers.GetDictWrapper<ZoomDef, IPdfDict>(m_PdfObject, PdfName.Std.Zoom, Document, () => new ZoomDef(), (doc, dict) => ZoomDef.Wrap(doc, dict));
			set => IPdfDictExt.Set(this, PdfName.Std.Zoom, value);
		}
		public bool HasZoom => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.Zoom);
		public class CreatorInfoDef: PdfDictWrapper
		{
			internal CreatorInfoDef(IPdfDict dict): base(dict)
			{
			}
			public CreatorInfoDef() : this(new PdfDict())
			{
			}
			/// <summary>
			/// Matches the factory shape GetDictWrapper expects; the document argument is not kept.
			/// </summary>
			internal static CreatorInfoDef Wrap(EldeRaDocument doc, IPdfDict dict)
			{
				return new CreatorInfoDef(dict);
			}
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
			{
				return new CreatorInfoDef(null);
			}
			public string? Creator
			{
				get => this.GetString(PdfName.Std.Creator);
				set
				{
					// Skips the write when the value is unchanged.
					if (Creator == value)
						return;
					this.SetStringNotEmpty(PdfName.Std.Creator, value);
				}
			}
			public string? Subtype
			{
				get => this.GetName(PdfName.Std.Subtype);
				set
				{
					if (Subtype == value)
						return;
					this.SetNameNotEmpty(PdfName.Std.Subtype, value);
				}
			}
		}
		public class ExportDef: PdfDictWrapper
		{
			internal ExportDef(IPdfDict dict): base(dict)
			{
			}
			public ExportDef() : this(new PdfDict())
			{
			}
			internal static ExportDef Wrap(EldeRaDocument doc, IPdfDict dict)
			{
				return new ExportDef(dict);
			}
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
			{
				return new ExportDef(null);
			}
			public PdfEnum<LayerContentState>? ExportState
			{
				// Passes null as the default, so the property reads null when no state is set.
				get => this.GetPdfEnum<LayerContentState>(PdfName.Std.ExportState, null);
				set
				{
					if (ExportState == value)
						return;
					this.SetPdfEnum(PdfName.Std.ExportState, value);
				}
			}
		}
		public class PrintDef: PdfDictWrapper
		{
			internal PrintDef(IPdfDict dict): base(dict)
			{
			}
			public PrintDef() : this(new PdfDict())
			{
			}
			internal static PrintDef Wrap(EldeRaDocument doc, IPdfDict dict)
			{
				return new PrintDef(dict);
			}
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
			{
				return new PrintDef(null);
			}
			/// <summary>
			/// Read and written as a PDF name rather than a string, unlike Creator.
			/// </summary>
			public string? Subtype
			{
				get => this.GetName(PdfName.Std.Subtype);
				set
				{
					if (Subtype == value)
						return;
					this.SetNameNotEmpty(PdfName.Std.Subtype, value);
				}
			}
			public PdfEnum<LayerContentState>? PrintState
			{
				get => this.GetPdfEnum<LayerContentState>(PdfName.Std.PrintState, null);
				set
				{
					if (PrintState == value)
						return;
					this.SetPdfEnum(PdfName.Std.PrintState, value);
				}
			}
		}
		public class ViewDef: PdfDictWrapper
		{
			internal ViewDef(IPdfDict dict): base(dict)
			{
			}
			public ViewDef() : this(new PdfDict())
			{
			}
			internal static ViewDef Wrap(EldeRaDocument doc, IPdfDict dict)
			{
				return new ViewDef(dict);
			}
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
			{
				return new ViewDef(null);
			}
			public PdfEnum<LayerContentState>? ViewState
			{
				get => this.GetPdfEnum<LayerContentState>(PdfName.Std.ViewState, null);
				set
				{
					if (ViewState == value)
						return;
					this.SetPdfEnum(PdfName.Std.ViewState, value);
				}
			}
		}
		public class ZoomDef: PdfDictWrapper
		{
			internal ZoomDef(IPdfDict dict): base(dict)
			{
			}
			public ZoomDef() : this(new PdfDict())
			{
			}
			internal static ZoomDef Wrap(EldeRaDocument doc, IPdfDict dict)
			{
				return new ZoomDef(dict);
			}
			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
			{
				return new ZoomDef(null);
			}
			/// <summary>
			/// Reads and writes pass the same default of 0, so an absent entry reads as 0.
			/// </summary>
			public float Min
			{
				get => this.GetFloat(PdfName.Std.min, 0);
				set
				{
					if (Min == value)
						return;
					this.SetFloat(PdfName.Std.min, value, 0);
				}
			}
			public float Max
			{
				// Defaults to positive infinity, so together with Min = 0 an absent entry reads as
				// an unbounded zoom range.
				get => this.GetFloat(PdfName.Std.max, float.PositiveInfinity);
				set
				{
					if (Max == value)
						return;
					this.SetFloat(PdfName.Std.max, value, float.PositiveInfinity);
				}
			}
		}
	}
}
