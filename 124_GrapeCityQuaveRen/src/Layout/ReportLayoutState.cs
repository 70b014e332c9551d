/*
 * Holds the state shared while one report is laid out: page counts, sections, metadata, theme
 * count, collation and the cumulative totals store. Constructing it registers its page information
 * service in the report's service container, and Dispose clears the sections and removes that
 * registration again.
 */
using System;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class ReportLayoutState : IDisposable
	{
		public IMetadataDictionary Metadata { get; private set; }

		public IReport Report { get; private set; }
		public ITargetDevice TargetDevice { get; set; }

		public PageInformationServiceImpl PageInformationService { get; private set; }

		public readonly CumulativeTotalImpl.CumulativeStateStore CumulativeStates;

		public int ThemeCount { get; private set; }
		public CollateBy CollateBy { get; private set; }

		public ReportLayoutState(IReport report, ITargetDevice targetDevice)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (targetDevice == null) throw new ArgumentNullException(nameof(targetDevice));

			Report = report;
			TargetDevice = targetDevice;
			Sections = new ReportSections();
			Metadata = new MetadataDictionary(".Root", null);
			PageInformationService = new PageInformationServiceImpl(this);
			PageInformationService.Inject(report);
			// ThemeCount is 0 when the report model is not available as a service.
			ThemeCount = (report.GetService(typeof(Report)) as Report)?.Themes.Count ?? 0;
			CollateBy = Collator.GetCollation(report);

			var store = (ReportStore) report.GetService(typeof(ReportStore));
			// Without a ReportStore the store is built from no expressions, so it tracks no
			// aggregates.
			CumulativeStates = new CumulativeTotalImpl.CumulativeStateStore(store?.GetCumulativeExpressions() ?? Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>());
		}

		private bool _isCompleted;

		public bool IsCompleted
		{
			get => _isCompleted;
			set
			{
				lock (_syncRoot)
				{
					_isCompleted = true;
				}
			}
		}

		private int _pageCount;
		public int PageCount => _pageCount;

		/// <summary>
		/// For example, 10 pages with 3 themes give 30; with 0 themes the count stays at 10.
		/// </summary>
		public int TotalPageCount => _pageCount * Math.Max(1, ThemeCount);

		public void IncrementPageCount()
		{
			// Interlocked keeps increments from being lost if pages are counted from several
			// threads.
			Interlocked.Increment(ref _pageCount);
		}

		public ReportSections Sections { get; private set; }

		private readonly object _syncRoot = new object();

		public void Dispose()
		{
			Sections.Clear();
			PageInformationService.Eject(Report);
		}
	}
}
