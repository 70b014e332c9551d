/*
 * Sits between a PageReport and the Director that reads and writes RDL, handling master-child
 * reports around those calls. Before saving, a merged child report is split back out using the
 * master content service from the owner's site. After loading, the child's master is looked up
 * through the owner's resource locator, and a missing master raises MasterReportNotFoundException.
 * MergeWithMaster and CreateFromMaster load the master from the located stream and either merge it
 * with the child or copy its content placeholders into the child.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.MasterReports;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence
{
	internal sealed class PersistenceFilter
	{
		/// <summary>
		/// Supplies the site, resource locator and current Report used by the methods below.
		/// </summary>
		readonly PageReport _owner;

		public PersistenceFilter(PageReport pageReport)
		{
			if (pageReport == null)
				throw new ArgumentNullException("pageReport");
			_owner = pageReport;
		}

		// splits a merged master-child report back into the child report before it is saved.
		private Report PreSerialization(Report report)
		{
			DiagContext.ReportObjectModel.Assert(report != null, "PersistanceFilter unable to execute preserialization process because the report is null");
			IMasterContentService masterContentService = GetMasterContentService();
			// All three conditions are needed: a master reference, a service from the site, and
			// IsMerged; otherwise the report is saved as given, for example a child that was never
			// merged keeps only its own content.
			if (report.MasterReport.Length > 0 && masterContentService != null && report.IsMerged)
				return MergeUtility.UnmergeCombinedReport(report, masterContentService);
			return report;
		}

		private void PostDeserialization(Report report)
		{
			// Only child reports with a locator look up their master; without a locator loading
			// continues with no check.
			if (report.MasterReport.Length > 0 && _owner.ResourceLocator != null)
			{
				// Called for its effects: it throws MasterReportNotFoundException when the master
				// cannot be resolved and, with a DefaultResourceLocator, records the master's
				// parent URI.
				LocateMasterReport(report.MasterReport);
			}
		}

		private static Report GetMasterReport(Stream stream)
		{
			// reset stream to the beginning so that we read the entire stream
			stream.Position = 0;
			// Reads the stream as UTF-8 text into a new PageReport.
			PageReport masterReport = new PageReport(new StreamReader(stream, Encoding.UTF8));
			return masterReport.Report;
		}

		private Stream LocateMasterReport(string masterReportUri)
		{
			Stream masterReportStream;
			// An empty URI fails early with the same exception type as a failed lookup, ErrorData
			// carrying the URI.
			if (string.IsNullOrEmpty(masterReportUri))
			{
				MasterReportNotFoundException ex = new MasterReportNotFoundException();
				ex.ErrorData = new[] { masterReportUri };
				throw ex;
			}
			try
			{
				// Load the report using the locator built into first report
				var resource = _owner.ResourceLocator.GetResource(new Extensibility.ResourceInfo(masterReportUri));
				if (resource.Value != null)
				{
					var loc = _owner.ResourceLocator as DefaultResourceLocator;
					if (loc != null)
						loc.MasterReportUri = resource.ParentUri;
				}
				masterReportStream = resource.Value;
				if (masterReportStream != null && !masterReportStream.CanSeek)
				{
					//For the web, IO.Stream is not seekable, thus copy the stream
					var ms = new MemoryStream();
					// The copy leaves the MemoryStream positioned at its end; GetMasterReport
					// resets Position to 0 before reading, which is why it does so.
					masterReportStream.CopyTo(ms);
					masterReportStream = ms;
				}

			}
			catch (Exception e)
			{
				// Any exception from the locator or the copy becomes the inner exception, so
				// callers see a single exception type.
				MasterReportNotFoundException ex = new MasterReportNotFoundException(e);
				ex.ErrorData = new[] { masterReportUri };
				throw ex;
			}

			// Covers a locator that returns no stream without throwing.
			if (masterReportStream == null)
			{
				MasterReportNotFoundException ex = new MasterReportNotFoundException();
				ex.ErrorData = new[] { masterReportUri };
				throw ex;
			}

			return masterReportStream;
		}

		private IMasterContentService GetMasterContentService()
		{
			// Without a site PreSerialization gets null and saves the report unchanged.
			if (_owner.Site == null)
			{
				DiagContext.ReportObjectModel.TraceInformation("Uable to get access to the report definition site for saving the master-child report.");
				return null;
			}

			var service = _owner.Site.GetService(typeof(IMasterContentService)) as IMasterContentService;
			DiagContext.ReportObjectModel.Assert(service != null, "Expected to be able to object the master content service from the report defintion.");

			return service;
		}

		private void UpdateMasterContentService(Stream masterReportStream, Report combinedReport)
		{
			// no site -> nothing to do...
			if (_owner.Site == null)
				return;

			//Design mode
			var container = _owner.Site.GetService(typeof(IServiceContainer)) as IServiceContainer;
			DiagContext.ReportObjectModel.Assert(container != null, "Expected to be able to get access to an IDesignerHost.");
			if (container == null)
				return;

			// Parses a separate master instance from the same stream; the merged report arrives
			// separately as combinedReport.
			var masterReport = GetMasterReport(masterReportStream);
			var masterSource = container.GetService(typeof(IMasterContentService)) as IMasterContentService;
			if (masterSource == null)
			{
				// The service is added to the container on the first merge and updated with
				// UpdateReports on later merges.
				container.AddService(typeof(IMasterContentService), new MasterContentService(masterReport, combinedReport));
				return;
			}

			masterSource.UpdateReports(masterReport, combinedReport);
		}

		public void SerializeRoot(Report report, FileInfo file)
		{
			// Unmerging first means a merged master-child report in memory is written as the child
			// alone.
			report = PreSerialization(report);

			Rdl.Persistence.Director director = new Rdl.Persistence.Director(_owner);
			director.SerializeRoot(report, file);
		}

		public void SerializeRoot(Report report, XmlWriter writer)
		{
			report = PreSerialization(report);

			Rdl.Persistence.Director director = new Rdl.Persistence.Director(_owner);
			director.SerializeRoot(report, writer);
		}

		public Report MergeWithMaster()
		{
			Report report = _owner.Report;
			// A report that is not a child, or is already merged, is returned as the owner's
			// report unchanged.
			if (report.MasterReport.Length > 0 && !report.IsMerged)
			{
				string source = report.MasterReport;
				if (_owner.ResourceLocator == null)
				{
					// If Fail returns, the unmerged child report is returned.
					DiagContext.ReportObjectModel.Fail("Expected master report was not found. Unable to load report.");
				}
				else
				{
					var stream = LocateMasterReport(source);
					var masterReport = GetMasterReport(stream);
					DiagContext.ReportObjectModel.Assert(masterReport != null, "The master report for the child report was unexpectedly null");

					MergeUtility.MergeSourceIntoTarget(masterReport, report);
					UpdateMasterContentService(stream, masterReport);

					// The result is the master instance after MergeSourceIntoTarget ran with the
					// master first and the child second, not the child itself.
					report = masterReport;
				}
			}
			return report;
		}

		public void DeserializeRoot(TextReader reader, Action<Report> setter)
		{
			Rdl.Persistence.Director director = new Rdl.Persistence.Director(_owner);
			Debug.Assert(setter != null, "There is no callback method?");
			// The setter runs before PostDeserialization, so the owner already holds the report if
			// the master lookup throws.
			var report = director.DeserializeRoot(reader);
			setter(report);
			PostDeserialization(report);
		}

		public Report DeserializeRoot(FileInfo file)
		{
			Rdl.Persistence.Director director = new Rdl.Persistence.Director(_owner);
			var report = director.DeserializeRoot(file);
			PostDeserialization(report);
			return report;
		}

		public Report CreateFromMaster()
		{
			Report report = _owner.Report;
			// Same guards as MergeWithMaster, but the child stays the result: only content
			// placeholders are copied from the master into it, and the master content service is
			// not updated.
			if (report.MasterReport.Length > 0 && !report.IsMerged)
			{
				string masterReportUri = report.MasterReport;
				if (_owner.ResourceLocator == null)
				{
					DiagContext.ReportObjectModel.Fail("Expected master report was not found. Unable to load report.");
				}
				else
				{
					var stream = LocateMasterReport(masterReportUri);
					var masterReport = GetMasterReport(stream);
					DiagContext.ReportObjectModel.Assert(masterReport != null, "The master report for the child report was unexpectedly null");
					MergeUtility.CopyContentPlaceHolders(masterReport, report);
				}
			}
			return report;
		}
	}
}
