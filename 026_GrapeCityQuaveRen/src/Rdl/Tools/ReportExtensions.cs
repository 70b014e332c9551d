using System;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	/// <summary>
	/// Contains methods that operate on RDL Reports
	/// </summary>
	public static class ReportExtensions
	{

		/// <summary>
		/// Formats a <see cref="Report"/> as RDL string
		/// </summary>
		/// <param name="report">The report to serialize.</param>
		/// <param name="resourceLocator">Describes where to look for resources.</param>
		/// <param name="reportComponentFactory"></param>
		/// <param name="IsSnapShotFilter"></param>
		/// <returns>
		/// A RDL string
		/// </returns>
		public static string ToRdlString(this Report report, ResourceLocator resourceLocator, IReportComponentFactory reportComponentFactory = null, bool IsSnapShotFilter = false)
		{
			// Tab-indented with one tab per level so the saved RDL stays readable.
			var writer = new StringWriter();
			var xmlWrite = new XmlTextWriter(writer)
			{
				Formatting = Formatting.Indented,
				Indentation = 1,
				IndentChar = '\t'
			};
			SaveRdl(report, xmlWrite, resourceLocator, IsSnapShotFilter);
			return writer.ToString();
		}

		/// <summary>
		/// Serializes a <see cref="Report"/> as RDL to the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="report">The <see cref="Report"/> to serialize.</param>
		/// <param name="writer">An <i>open</i> <see cref="XmlWriter"/>.</param>
		/// <param name="resourceLocator">Describes where to look for resources.</param>
		/// <param name="isSnapShotFilter"></param>
		/// <exception cref="ArgumentNullException">xmlWriter is <see langword="null"/>.</exception>
		public static void SaveRdl(this Report report, XmlWriter writer, ResourceLocator resourceLocator, bool isSnapShotFilter = false)
		{
			// The exception names "xmlWriter" rather than the parameter's actual name.
			if (writer == null)
				throw new ArgumentNullException("xmlWriter");
			
			var serializer = new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, null, isSnapShotFilter);
			serializer.SerializeRoot(report, writer);
		}

		/// <summary>
		/// Creates a copy of the specified report.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="resourceLocator">Describes where to look for resources.</param>
		/// <returns>
		/// A copy of report.
		/// </returns>
		public static Report Copy(this Report report, ResourceLocator resourceLocator)
		{
			// Copies by round-tripping through RDL, so the copy shares no objects with the source
			// report.
			using (var stream = new MemoryStream())
			{
				// CloseOutput is false so disposing the writer flushes it but keeps the stream
				// open for reading back.
				using (var writer = XmlWriter.Create(stream, new XmlWriterSettings{Encoding = Encoding.UTF8, CloseOutput = false}))
				{
					SaveRdl(report, writer, resourceLocator);
				}
				// Rewinds the stream so deserialization starts from the first byte written.
				stream.Position = 0;

				using (var reader = new StreamReader(stream))
				{
					return PersistenceFilter.DeserializeRoot(reader, resourceLocator);
				}
			}
		}

        public static Report MergeWithMaster(this Report report, ResourceLocator resourceLocator, GrapeCity.QuaveRen.PageReportModel.IMasterContentService masterContentService = null)
        {
            PersistenceFilter serializer = new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, masterContentService);
            return serializer.MergeWithMaster();
        }

		/// <summary>
		/// Creates a <see cref="Report"/> from a RDL string
		/// </summary>
		/// <param name="rdlText">The RDL XML.</param>
		/// <param name="resourceLocator">Describes where to look for resources.</param>
		/// <returns>
		/// A <see cref="Report"/> object
		/// </returns>
		public static Report FromString(string rdlText, ResourceLocator resourceLocator = null)
		{
			using(var reader = new StringReader(rdlText))
			{
				// Falls back to a default locator when none is given.
				return PersistenceFilter.DeserializeRoot(reader, resourceLocator ?? new DefaultResourceLocator());
			}
		}

		/// <summary>
		/// Sorts the report items in every container in the report.
		/// </summary>
		/// <remarks>ReportItems are sorted in the following ascending order: Top, Left, Name.</remarks>
		/// <param name="report">The report.</param>
		public static void PreSortReport(this Report report)
		{
			PreSortContainer(report.PageHeader);

			PreSortContainer(report.Body);
			PreSortContainer(report.PageFooter);
		}

		/// <summary>
		/// Returns false only for a null container, so callers can tell a non-container item apart.
		/// A container whose ReportItems is null counts as handled and is not sorted.
		/// </summary>
		private static bool PreSortContainer(IRdlContainer container)
		{
			if (container == null)
				return false;

			var reportItems = container.ReportItems;
			if (reportItems == null)
				return true;
			
			container.SortReportItems();

			foreach (var reportItem in reportItems)
			{
				// Nested containers are sorted recursively. A fixed page is not a container, so
				// its pages are sorted separately.
				if (PreSortContainer(reportItem as IRdlContainer))
					continue;

				if (reportItem is FixedPage fixedPage)
				{
					foreach (Page page in fixedPage.Pages)
					{
						PreSortContainer(page);
					}
				}
			}

			return true;
		}
	}
}
