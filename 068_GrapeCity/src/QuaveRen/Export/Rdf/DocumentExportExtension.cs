using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Rdf
{
	/// <summary>
	/// Provides document export to file\stream extension methods implementation.
	/// <remarks>
	/// We cannot change the IDocumentExport interface but can declare default implementation using extension methods.
	/// </remarks>
	/// </summary>
	public static partial class DocumentExportExtension
	{
		/// <summary>
		/// This extension method allows to export the RDL report to file or stream using IDocumentExport filter.
		/// </summary>
		/// <param name="filter">Export filter.</param>
		/// <param name="report">Rdl report to export.</param>
		/// <param name="stream">Output Stream.</param>
		/// <param name="pageRange">Page range.</param>
		public static void Export(this IDocumentExport filter, IReport report, Stream stream, string pageRange = null)
		{
			// The report is first rendered to RDF in memory and reloaded as a section document, so
			// any filter that takes a SectionDocument can export it.
			using (var doc = new SectionDocument())
			{
				var sp = new MemoryStreamProvider();
				var renderExtension = new RdfRenderingExtension();
				// The settings are read from the filter itself, so the filter's Pagination value
				// controls how the report is paginated.
				renderExtension.Render(report, sp, GetRdfRenderSettings(filter));
				using (Stream rs = sp.GetPrimaryStream().OpenStream())
				{
					doc.Load(rs);
				}
				// A null page range is turned into an empty string, which the filters take as the
				// full document.
				filter.Export(doc, stream, pageRange ?? string.Empty);
			}
		}

		/// <summary>
		/// This extension method allows to export the RDL report to file or stream using IDocumentExport filter.
		/// </summary>
		/// <param name="filter">Export filter.</param>
		/// <param name="report">Rdl report to export.</param>
		/// <param name="fileName">Destination file name.</param>
		/// <param name="pageRange">Page range.</param>
		public static void Export(this IDocumentExport filter, IReport report, string fileName, string pageRange = null)
		{
			using (var doc = new SectionDocument())
			{
				var sp = new MemoryStreamProvider();
				var renderExtension = new RdfRenderingExtension();
				renderExtension.Render(report, sp, GetRdfRenderSettings(filter));
				using (Stream rs = sp.GetPrimaryStream().OpenStream())
				{
					doc.Load(rs);
				}
				filter.Export(doc, fileName, pageRange ?? string.Empty);
			}
		}

		/// <summary>
		/// This extension method allows to export the page document to stream using IDocumentExport filter.
		/// </summary>
		/// <param name="filter">Export filter.</param>
		/// <param name="document">Page document to export.</param>
		/// <param name="stream">Output Stream.</param>
		/// <param name="pageRange">Page range.</param>
		public static void Export(this IDocumentExport filter, PageDocument document, Stream stream, string pageRange = null)
		{
			using (var doc = new SectionDocument())
			{
				var sp = new MemoryStreamProvider();
				document.Render(new RdfRenderingExtension(), sp, GetRdfRenderSettings(filter));
				using (Stream rs = sp.GetPrimaryStream().OpenStream())
				{
					doc.Load(rs);
				}
				filter.Export(doc, stream, pageRange ?? string.Empty);
			}
		}

		/// <summary>
		/// This extension method allows to export the RDL report to file or stream using IDocumentExport filter.
		/// </summary>
		/// <param name="filter">Export filter.</param>
		/// <param name="document">Page document to export.</param>
		/// <param name="fileName">Destination file name.</param>
		/// <param name="pageRange">Page range.</param>
		public static void Export(this IDocumentExport filter, PageDocument document, string fileName, string pageRange = null)
		{
			using (var doc = new SectionDocument())
			{
				var sp = new MemoryStreamProvider();
				document.Render(new RdfRenderingExtension(), sp, GetRdfRenderSettings(filter));
				using (Stream rs = sp.GetPrimaryStream().OpenStream())
				{
					doc.Load(rs);
				}
				filter.Export(doc, fileName, pageRange ?? string.Empty);
			}
		}

		/// <summary>
		/// This extension method allows to export the RDL report to file or stream using IDocumentExport filter.
		/// </summary>
		/// <param name="filter">Export filter.</param>
		/// <param name="document">Page document to export.</param>
		/// <param name="stream">Output Stream.</param>
		/// <param name="pageRange">Page range.</param>
		[Obsolete("Don't use this")]
		public static void Export(this IDocumentExport filter, PageDocument document, IOutputHtml stream, string pageRange = null)
		{
			using (var doc = new SectionDocument())
			{
				var sp = new MemoryStreamProvider();
				document.Render(new RdfRenderingExtension(), sp, GetRdfRenderSettings(filter));
				using (Stream rs = sp.GetPrimaryStream().OpenStream())
				{
					doc.Load(rs);
				}
				filter.Export(doc, stream, pageRange ?? string.Empty);
			}
		}

		private static NameValueCollection GetRdfRenderSettings(IDocumentExport filter)
		{
			return new NameValueCollection()
			{
				{"Pagination", GetPropertyValue<IDocumentExport, bool>(filter, "Pagination").ToString()},
				{"ExcelBorders", (filter.GetType().Name == "XlsExport").ToString()}
			};
		}

		private static TProperty GetPropertyValue<TSource, TProperty>(object component, string name)
		{
			if (component == null)
			{
				return (TProperty)default(TProperty);
			}
			
			// This looks up public instance properties only, so an explicitly implemented or
			// non-public Pagination property is not found and the default is used.
			var pi = component.GetType().GetProperty(name);
			if (pi != null)
			{
				return (TProperty)pi.GetValue(component);
			}
			
			return (TProperty)default(TProperty);
		}
	}
}
