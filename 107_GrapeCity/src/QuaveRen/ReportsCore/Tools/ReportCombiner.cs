/*
 * Merges several page reports into one combined report, in one of two ways. The classic path
 * builds a host report whose body stacks one subreport per child, served from a shared resource
 * locator, and lifts the child parameters into the host. The multi-section path copies each child,
 * moves its data sources, data sets, parameters, classes, images, report items and groupings into
 * one report, renaming them on collision, then rewrites every expression through an XML round trip
 * and appends the child's sections. Reports are queued with the add, insert and remove methods,
 * and BuildReport reads `Mode` and the queue to pick the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Combiner for PageReport.
	/// </summary>
	public class ReportCombiner
	{
		/// <summary>
		/// Maps each aggregate name to the index of its scope argument, which is also the number of
		/// arguments before it. So `Sum` takes its scope at index 1, and `CountRows` takes it at
		/// index 0.
		/// </summary>
		private static Dictionary<string, int> ScopedFunctions = new Dictionary<string, int>()
		{
			{ "AggregateIf", 3 },
			{ "Avg", 1 },
			{ "Count", 1 },
			{ "CountDistinct", 1 },
			{ "CountRows", 0 },
			{ "DistinctSum", 2 },
			{ "First", 1 },
			{ "Last", 1 },
			{ "Max", 1 },
			{ "Median", 1 },
			{ "Min", 1 },
			{ "Mode", 1 },
			{ "RunningValue", 2 },
			{ "StDev", 1 },
			{ "StDevP", 1 },
			{ "Sum", 1 },
			{ "Var", 1 },
			{ "VarP", 1 },
		};

		/// <summary>
		/// RDL element names that count as data regions when deciding whether an expression text
		/// sits inside one.
		/// </summary>
		private static HashSet<string> DataRegions = new HashSet<string>() { "FixedPage", "Table", "Tablix", "Matrix", "List", "Chart" };

		/// <summary>
		/// Shared counter used to number page-break and subreport names, and as the first suffix
		/// tried for report names. Only BuildClassicReport resets it.
		/// </summary>
		private int _count;
		/// <summary>
		/// Queued reports in combine order, each paired with its own placement options.
		/// </summary>
		private readonly List<Tuple<PageReport, LocationOptions>> _reports;
		/// <summary>
		/// One inch, used as the default step, as the host's starting width and body height, and as
		/// each subreport's height.
		/// </summary>
		private readonly Length UnitStep = "1in";
		/// <summary>
		/// Running vertical position in the host body. Each page break and subreport is placed at
		/// this value.
		/// </summary>
		private Length _lastBottom;
		/// <summary>
		/// All four margins start at zero, so ConfigureParentPage takes the first child's margins
		/// unless SetMargin gave nonzero values.
		/// </summary>
		private Length _topMargin = "0in";
		private Length _bottomMargin = "0in";
		private Length _rightMargin = "0in";
		private Length _leftMargin = "0in";

		/// <summary>
		/// Method for combining reports into single report .
		/// </summary>
		public CombineMode Mode { get; set; } = CombineMode.ReportSections;

		/// <summary>
		/// Step between reports in combined report.
		/// </summary>
		public Length DefaultStep { get; set; }

		/// <summary>
		/// Create instance of <see cref="ReportCombiner"/>
		/// </summary>
		public ReportCombiner()
		{
			_reports = new List<Tuple<PageReport, LocationOptions>>();
			_lastBottom = Length.Zero;
			// With no other setting, reports are spaced one inch apart.
			DefaultStep = UnitStep;
		}

		/// <summary>
		/// Set margins in combined report.
		/// </summary>
		/// <param name="top">Top margin in combined report.</param>
		/// <param name="right">Right margin in combined report.</param>
		/// <param name="bottom">Bottom margin in combined report.</param>
		/// <param name="left">Left margin in combined report.</param>
		public void SetMargin(Length top, Length right, Length bottom, Length left)
		{
			_topMargin = top;
			_rightMargin = right;
			_bottomMargin = bottom;
			_leftMargin = left;
		}

		/// <summary>
		/// Set margins in combined report.
		/// </summary>
		/// <param name="topAndBottom">Top and bottom margins in combined report.</param>
		/// <param name="rightAndLeft">Right and left margins in combined report.</param>
		public void SetMargin(Length topAndBottom, Length rightAndLeft)
		{
			_topMargin = topAndBottom;
			_rightMargin = rightAndLeft;
			_bottomMargin = topAndBottom;
			_leftMargin = rightAndLeft;
		}

		/// <summary>
		/// Set margins in combined report.
		/// </summary>
		/// <param name="all">All margins in combined report.</param>
		public void SetMargin(Length all)
		{
			_topMargin = all;
			_rightMargin = all;
			_bottomMargin = all;
			_leftMargin = all;
		}

		/// <summary>
		/// Clear reports list.
		/// </summary>
		public void Clear()
		{
			_reports.Clear();
		}

		/// <summary>
		/// Insert report to reports list at specified index.
		/// </summary>
		/// <param name="index">The index at which item should be inserted.</param>
		/// <param name="report">Report that should be inserted.</param>
		/// <param name="options">Location options for inserted report.</param>
		public void Insert(int index, PageReport report, LocationOptions options = default)
		{
			// Follows `List.Insert` rules, so an index outside 0..Count throws.
			_reports.Insert(index, new Tuple<PageReport, LocationOptions>(report, options));
		}

		/// <summary>
		/// Add report to reports list.
		/// </summary>
		/// <param name="report">Report that should be inserted.</param>
		/// <param name="options">Location options for inserted report.</param>
		public void AddReport(PageReport report, LocationOptions options = default)
		{
			_reports.Add(new Tuple<PageReport, LocationOptions>(report, options));
		}

		/// <summary>
		/// Add range of reports to reports list.
		/// </summary>
		/// <param name="reports">Reports that should be inserted.</param>
		/// <param name="options">Location options for inserted reports.</param>
		public void AddRange(IEnumerable<PageReport> reports, LocationOptions options = default)
		{
			// Every report in the range gets the same options value.
			_reports.AddRange(reports.Select(report => new Tuple<PageReport, LocationOptions>(report, options)));
		}

		/// <summary>
		/// Removes the report item at the specified index.
		/// </summary>
		/// <param name="index">The index at which item should be removed.</param>
		public void RemoveAt(int index)
		{
			_reports.RemoveAt(index);
		}

		/// <summary>
		/// Removes the all report items by report.
		/// </summary>
		/// <param name="report">The report which should be removed.</param>
		public int RemoveAll(PageReport report)
		{
			return _reports.RemoveAll(tuple => tuple.Item1 == report);
		}

		/// <summary>
		/// Build combined report.
		/// </summary>
		/// <returns>Combined report.</returns>
		public PageReport BuildReport()
		{
			// SubReports mode still takes the multi-section path when any queued report is a
			// dashboard. Any other enum value throws.
			return Mode switch
			{
				CombineMode.ReportSections => BuildMultiSectionReport(),
				CombineMode.SubReports => HasDashBoards ? BuildMultiSectionReport() : BuildClassicReport(),
				_ => throw new ArgumentOutOfRangeException()
			};
		}

		/// <summary>
		/// Builds the host report, in which each queued child becomes a subreport stacked
		/// vertically, with an optional page break before it.
		/// </summary>
		private PageReport BuildClassicReport()
		{
			// Counters are reset so a second build numbers items from 1 again and starts stacking
			// at the top.
			_count = 0;
			_lastBottom = Length.Zero;
			var resourceLocator = new ReportResourceLocator();
			var combineReport = new PageReport()
			{
				ResourceLocator = resourceLocator,
			};

			// The host starts at one inch wide and one inch tall, and ConfigureParentPage later
			// sets its page size.
			combineReport.Report.Width = UnitStep;
			combineReport.Report.Body.Height = UnitStep;
			combineReport.Report.TopMargin = _topMargin;
			combineReport.Report.BottomMargin = _bottomMargin;
			combineReport.Report.RightMargin = _rightMargin;
			combineReport.Report.LeftMargin = _leftMargin;
			var uniqueNames = new HashSet<string>();
			for (int i = 0; i < _reports.Count; i++)
			{
				// Worked example with a DefaultStep of 1in and zero gaps. Child 0 sits at 0 to
				// 1in. Child 1 gets 1in + 0 + 1in, so it sits at 2in to 3in.
				var gap = i == 0 ? Length.Zero : DefaultStep;
				_lastBottom = _lastBottom + _reports[i].Item2.Gap + gap;
				// A break is added when the options ask for one, or when this child and the
				// previous one are both fixed-page reports. The break shares the top of the
				// subreport that follows it.
				if (_reports[i].Item2.PageBreakBefore
					|| (i > 0 && _reports[i].Item1.Report.IsFixedPageReport && _reports[i - 1].Item1.Report.IsFixedPageReport
					))
				{
					combineReport.Report.Body.ReportItems.Add(CreatePageBreak(_lastBottom));
				}
				var childReport = _reports[i].Item1;
				// The locator registers the child under this unique name, and the subreport refers
				// to it by the same name.
				var childReportName = GenerateNameForReport(childReport, uniqueNames);
				resourceLocator.AddReport(childReportName, childReport);
				// Page setup is copied only while the counter is still zero. That happens only on
				// the first child, and only if no page break was created before it.
				if (_count == 0)
					ConfigureParentPage(combineReport.Report, childReport.Report);
				AddSubReport(combineReport.Report, childReport.Report, childReportName);
			}
			return combineReport;
		}

		/// <summary>
		/// Copies the child's page size and orientation to the host. The child's margins are
		/// adopted only when they differ from the host's and the host's margins are all zero.
		/// </summary>
		private void ConfigureParentPage(Report parentReport, Report childReport)
		{
			// configure size
			parentReport.PageHeight = childReport.PageHeight;
			parentReport.PageWidth = childReport.PageWidth;
			parentReport.PaperOrientation = childReport.PaperOrientation;

			// configure margin
			if (EqualMargins(parentReport, childReport))
				return;
			// Margins set through SetMargin take priority over the child's margins.
			if (!EmptyMargins(parentReport))
				return; 
			parentReport.TopMargin = childReport.TopMargin;
			parentReport.BottomMargin = childReport.BottomMargin;
			parentReport.LeftMargin = childReport.LeftMargin;
			parentReport.RightMargin = childReport.RightMargin;
		}

		/// <summary>
		/// Builds a zero-size container whose PageBreakAtEnd forces a new page at the given
		/// position. It also advances the shared name counter.
		/// </summary>
		private Container CreatePageBreak(Length top)
		{
			return new Container
			{
				Top = top,
				Width = Length.Zero,
				Height = Length.Zero,
				PageBreakAtEnd = true,
				Name = string.Format("Pagebreak{0}", ++_count)
			};
		}

		/// <summary>
		/// Appends a subreport for the child at the running position, then advances the position
		/// past it.
		/// </summary>
		private void AddSubReport(Report parentReport, Report childReport, string childReportName)
		{
			// Uses the full printable width of the host page, so it depends on the page size that
			// ConfigureParentPage already copied.
			var width = parentReport.PageWidth - parentReport.LeftMargin - parentReport.RightMargin;

			var newSubreport = new Subreport
			{
				Top = _lastBottom,
				Width = width,
				Height = UnitStep,
				Name = string.Format("Subreport{0}", ++_count),
				ReportName = childReportName

			};
			// The next item starts directly under this subreport, plus whatever gap the next loop
			// iteration adds.
			_lastBottom = newSubreport.Top + newSubreport.Height;
			// Parameters are linked before the subreport joins the host body, and each new host
			// parameter is added to the host at that point.
			LinkParameters(parentReport, childReport, newSubreport);

			parentReport.Body.ReportItems.Add(newSubreport);
		}

		private bool EqualMargins(Report parentReport, Report childReport)
		{
			if (parentReport.TopMargin == childReport.TopMargin &&
				parentReport.BottomMargin == childReport.BottomMargin &&
				parentReport.LeftMargin == childReport.LeftMargin &&
				parentReport.RightMargin == childReport.RightMargin)
				return true;
			return false;
		}

		/// <summary>
		/// True when the four margins add up to zero length.
		/// </summary>
		private bool EmptyMargins(Report report)
		{
			return (report.TopMargin + report.BottomMargin + report.LeftMargin + report.RightMargin).IsZero;
		}

		/// <summary>
		/// Adds a host parameter for each child parameter and binds the subreport parameter to it.
		/// Name clashes with host parameters already added, including those from earlier children,
		/// are resolved by numbering.
		/// </summary>
		private void LinkParameters(Report parentReport, Report childReport, Subreport newSubreport)
		{
			foreach (var param in childReport.ReportParameters)
			{
				var count = 1;

				// The suffix counter starts at 1, so if `Year` is taken the name tries `Year1`,
				// then `Year2`, and so on.
				ReportParameter p = new ReportParameter()
				{
					Name = GenerateName(param.Name, (name) => { return parentReport.ReportParameters.Any(p => p.Name == name); }, () => { return $"{param.Name}{count++}"; }),
					Prompt = param.Prompt,
					Nullable = param.Nullable,
					Multiline = param.Multiline,
					DataType = param.DataType,
					Hidden = param.Hidden,
					DateOnly = param.DateOnly,
					AllowBlank = param.AllowBlank,
					MultiValue = param.MultiValue,
					ValidValues = param.ValidValues,
					DefaultValue = param.DefaultValue,
					SelectAllValue = param.SelectAllValue,
				};
				// The host gets no data sets, so valid values or defaults drawn from a data set
				// are replaced with empty ones.
				if (!string.IsNullOrEmpty(p.ValidValues.DataSetReference.DataSetName))
				{
					p.ValidValues = new ValidValues();
				}
				if (!string.IsNullOrEmpty(p.DefaultValue.DataSetReference.DataSetName))
				{
					p.DefaultValue = new DefaultValue();
				}
				parentReport.ReportParameters.Add(p);
				// The subreport parameter keeps the child's original name and reads the value of
				// the host parameter, which may have been renamed.
				newSubreport.Parameters.Add(new Parameter()
				{
					Name = param.Name,
					Value = (ExpressionInfo)("=Parameters!" + p.Name + ".Value"),
				});
			}
		}

		/// <summary>
		/// Calls `iteration` until `condition` rejects the current name. If the first name already
		/// passes, it is returned unchanged.
		/// </summary>
		private string GenerateName(string name, Predicate<string> condition, Func<string> iteration)
		{
			while (condition(name))
			{
				var newName = iteration();
				name = newName;
			}

			return name;
		}

		/// <summary>
		/// The base name comes from the file's full name, or the report name, or `Report` when
		/// neither is set. The condition calls `HashSet.Add`, so a candidate that passes is also
		/// reserved in the set.
		/// </summary>
		private string GenerateNameForReport(PageReport childReport, HashSet<string> uniqueNames)
		{
			var childReportNameBase = childReport.ReportFile != null ? CreateValidClrIdentifier(childReport.ReportFile.FullName) : (string.IsNullOrEmpty(childReport.ReportName) ? "Report" : CreateValidClrIdentifier(childReport.ReportName));
			var reportNameSuffix = _count;
			// Worked example with base `Report` already in the set and `_count` at 3. The next try
			// is `Report3`, then `Report4`, until Add succeeds.
			return GenerateName(childReportNameBase, name => { return !uniqueNames.Add(name); }, () => { return $"{childReportNameBase}{reportNameSuffix++}"; });
		}

		/// <summary>
		/// Replaces each character that is not a letter or digit with `_`. For example,
		/// `1Sales.rdlx` becomes `Sales_rdlx`. Empty or null input returns null.
		/// </summary>
		private static string CreateValidClrIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier)) return null;

			var stringBuilder = new StringBuilder();

			for (var charIndex = 0; charIndex < identifier.Length; charIndex++)
			{
				var validChar = identifier[charIndex];

				if (charIndex == 0)
				{
					// Only the very first character is tested for a digit or underscore and
					// dropped. The next character is never tested this way.
					if (char.IsDigit(validChar) || validChar == '_') continue;
				}

				var @char = char.IsLetterOrDigit(validChar) ? validChar : '_';
				stringBuilder.Append(@char);
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// True when any queued report has a custom property whose value is `Dashboard`, whatever
		/// the property's name.
		/// </summary>
		private bool HasDashBoards => _reports.Any(reports => reports.Item1.Report.CustomProperties.Any(x => x.Value == "Dashboard"));

		/// <summary>
		/// Same test required of every report. On an empty queue this is true.
		/// </summary>
		private bool AllDashBoards => _reports.All(reports => reports.Item1.Report.CustomProperties.Any(x => x.Value == "Dashboard"));

		/// <summary>
		/// Merges all queued reports into one multi-section report. Each child's parts are renamed
		/// on collision, and its expressions and references are rewritten to the new names.
		/// </summary>
		private PageReport BuildMultiSectionReport()
		{
			var resultReport = new Report();
			// An empty queue yields a blank report with no resource locator assigned.
			if (_reports.Count == 0)
			{
				return new PageReport(resultReport);
			}

			// Reports that use a master report are rejected, as are queues that mix dashboards
			// with other reports.
			if (_reports.Any(reports => !string.IsNullOrEmpty(reports.Item1.Report.MasterReport)))
			{
				throw new NotSupportedException(Resources.ExceptionNotSupportedReportsWithMaster);
			}

			if (HasDashBoards && !AllDashBoards)
				throw new NotSupportedException(Resources.ExceptionNotSupportedDashboardsCombination);

			if (AllDashBoards)
				resultReport.CustomProperties.Add(new CustomPropertyDefinition("ViewerType", "Dashboard"));

			// Themes, embedded style sheets and the style sheet source come only from the first
			// report. Code comes from the first report whose code is not empty.
			foreach (var theme in _reports[0].Item1.Report.Themes)
			{
				resultReport.Themes.Add(theme);
			}
			resultReport.Code = _reports.Select(x => x.Item1.Report.Code).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
			foreach (var styleSheet in _reports[0].Item1.Report.EmbeddedStyleSheets)
			{
				resultReport.EmbeddedStyleSheets.Add(new EmbeddedStyleSheet()
				{
					Name = styleSheet.Name,
					Data = styleSheet.Data
				});
			}

			resultReport.StyleSheetSource = _reports[0].Item1.Report.StyleSheetSource;
			resultReport.StyleSheetValue = _reports[0].Item1.Report.StyleSheetValue;

			var reportItemsNames = new HashSet<string>();
			var groupingNames = new HashSet<string>();
			var combinedResourceLocator = new ReportResourceLocator();
			// Report names and report item names share `reportItemsNames`, so a child report name
			// never collides with an item name.
			foreach (var report in _reports.Select(t => t.Item1))
			{
				// A copy is edited, so the queued report is left untouched. The combined locator
				// still serves the original report under its generated name.
				var childReport = report.Report.Copy(report.ResourceLocator);

				var childReportName = GenerateNameForReport(report, reportItemsNames);
				combinedResourceLocator.AddReport(childReportName, report);

				childReport.Upgrade();

				// Each merge returns a replacer for the renames it made, applied later to every
				// expression of this child.
				var replaceExpressionInstances = MergeClasses(resultReport, childReport);
				var replaceExpressionParameteres = MergeParameters(resultReport, childReport);

				// A child data source is reused, not added, when it matches an existing source by
				// name, reference, transaction and connection properties. A reference containing
				// `Parameters` never matches. Only the compare result 0 counts as a match.
				var datasetNames = AddToCollection(resultReport.DataSources, childReport.DataSources,
					ds => ds.Name,
					(ds, name) => ds.Name = name,
					Comparer<DataSource>.Create((x, y) =>
					{
						if (x.Name == y.Name
							&& !x.DataSourceReference.Contains("Parameters")
							&& x.DataSourceReference == y.DataSourceReference
							&& x.Transaction == y.Transaction
							&& x.ConnectionProperties.ConnectString == y.ConnectionProperties.ConnectString
							&& x.ConnectionProperties.Prompt == y.ConnectionProperties.Prompt
							&& x.ConnectionProperties.DataProvider == y.ConnectionProperties.DataProvider
							&& x.ConnectionProperties.IntegratedSecurity == y.ConnectionProperties.IntegratedSecurity)
						{
							return 0;
						}
						return -1;
					}));
				// Data sets get no comparer, so every one is added and renamed on clash, for
				// example `DataSet1` to `DataSet1_2`.
				var dataSetsMap = AddToCollection(resultReport.DataSets, childReport.DataSets,
					ds => ds.Name,
					(ds, name) => ds.Name = name);
				var replaceExpressionDatasets = DataSetsReplacer(dataSetsMap);
				// An embedded image is reused when name, MIME type and data all match. Otherwise
				// it is added, with a new name if needed.
				var imageNames = AddToCollection(resultReport.EmbeddedImages, childReport.EmbeddedImages,
					image => image.Name,
					(image, s) => image.Name = s,
					Comparer<EmbeddedImage>.Create((x, y) =>
					{
						if (x.Name == y.Name && x.MIMEType == y.MIMEType && x.ImageData == y.ImageData)
						{
							return 0;
						}
						return -1;
					}));
				// These data set and data source objects are the same instances AddToCollection
				// placed into the result. Rewriting them here updates the merged report.
				foreach (var dataSet in childReport.DataSets)
				{
					if (datasetNames.TryGetValue(dataSet.Query.DataSourceName, out var newDataSetName))
					{
						dataSet.Query.DataSourceName = newDataSetName;
					}
					dataSet.Query.CommandText = dataSet.Query.CommandText.Replace(replaceExpressionParameteres);
				}

				foreach (var dataSource in childReport.DataSources)
				{
					dataSource.ConnectionProperties.ConnectString = dataSource.ConnectionProperties.ConnectString.Replace(replaceExpressionParameteres);
				}

				var reportItemsMap = new Dictionary<string, string>();
				var groupingsMap = new Dictionary<string, string>();
				// Report item names are made unique across all children. Only renamed items enter
				// `reportItemsMap`, which drives the expression and reference rewrites below.
				foreach (var reportItem in childReport.GetAllReportItems())
				{
					var oldName = reportItem.Name;
					bool GetUniqueReportItemName(string s)
					{
						return !reportItemsNames.Contains(s);
					}
					var newName = MakeUniq(oldName, GetUniqueReportItemName);
					if (newName != oldName)
					{
						reportItemsMap.Add(oldName, newName);
						reportItem.Name = newName;
					}
					reportItemsNames.Add(newName);

					foreach (var grouping in GetAllGroupings(reportItem))
					{
						if (grouping != null && !string.IsNullOrEmpty(grouping.Name))
						{
							bool GetUniqueGroupingName(string s)
							{
								return !groupingNames.Contains(s);
							}
							var oldGroupingName = grouping.Name;
							var newGroupingName = oldGroupingName;
							// Within one child, a grouping name repeated on several items maps to
							// one new name. Across children, the name is made unique against every
							// grouping name already taken.
							if (groupingsMap.TryGetValue(oldGroupingName, out var gName))
							{
								newGroupingName = gName;
							}
							else
							{
								newGroupingName = MakeUniq(oldGroupingName, GetUniqueGroupingName);
								groupingsMap.Add(oldGroupingName, newGroupingName);
							}
							if (newGroupingName != oldGroupingName)
							{
								grouping.Name = newGroupingName;
							}
							groupingNames.Add(newGroupingName);
						}
					}

					// Localized resources for the old item are copied into the result under the
					// new item name.
					foreach (var localization in childReport.LocalizationResources)
					{
						var locale = localization.Key;
						var resources = localization.Value.GetResourcesByItemName(oldName);
						foreach (var @resource in resources)
						{
							// Keeps the text from the first `.` onward. So with the item renamed
							// to `TextBox1_2`, `TextBox1.Value` becomes `TextBox1_2.Value`.
							var newResourceId = newName + @resource.Key.Substring(@resource.Key.IndexOf('.'));
							resultReport.LocalizationResources[locale].AddResourceValue(newResourceId, @resource.Value);
						}
					}
				}

				var replaceExpressionReportItems = ReportItemsReplacer(reportItemsMap);
				var replaceExpressionGroupings = GroupingsReplacer(groupingsMap);
				// The renames are applied to every `=` expression in the child's RDL, in a fixed
				// order: parameters, data sets, report items, groupings, class instances. The
				// returned report replaces `childReport`, so later edits go to the reloaded copy.
				childReport = ReplaceExpressions(childReport, report.ResourceLocator, args =>
				{
					var expr = args.Expression
						.Replace(replaceExpressionParameteres)
						.Replace(replaceExpressionDatasets)
						.Replace(replaceExpressionReportItems)
						.Replace(replaceExpressionGroupings)
						.Replace(replaceExpressionInstances);
					// Outside a data region, an aggregate with no scope argument gets the child's
					// first data set as its scope. The name is mapped through dataSetsMap when
					// present, and otherwise used as is.
					if (!args.IsInDataRegion)
					{
						if (childReport.DataSets.Count > 0)
						{
							if (!dataSetsMap.TryGetValue(childReport.DataSets[0].Name, out var dsName))
							{
								dsName = childReport.DataSets[0].Name;
							}
							var dataSetName = dsName;
							expr = expr.Replace(AddDefaultDataSets(dataSetName));
						}
					}
					return expr;
				});

				// Fixes name-based references that are not expressions, on the reloaded items,
				// using the same rename maps.
				foreach (var reportItem in childReport.GetAllReportItems())
				{
					switch (reportItem)
					{
						case OverflowPlaceHolder overflowPh:
							{
								if (overflowPh.OverflowName != null
									&& reportItemsMap.TryGetValue(overflowPh.OverflowName, out var newOverflowName))
								{
									overflowPh.OverflowName = newOverflowName;
								}
								break;
							}
						case CustomReportItem customReportItem:
							{
								if (customReportItem.CustomData != null)
								{
									if (!string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
									{
										if (dataSetsMap.TryGetValue(customReportItem.CustomData.DataSetName, out var dsName))
										{
											customReportItem.CustomData.DataSetName = dsName;
										}
									}
									else if (childReport.DataSets.Count > 0
										 && customReportItem.Parent.Flatten(x => x.Parent).All(x => !((x is DataRegion) || (x is CustomReportItem customItem1 && customItem1.CustomData != null))))
									{
										// A custom item with data but no data set is bound to the
										// child's first data set, but only when no ancestor is a
										// data region or a custom item with data.
										customReportItem.CustomData.DataSetName = childReport.DataSets[0].Name;
									}
								}
								// Rewrites item references inside the custom item's XML once for
								// each renamed item in this child.
								reportItemsMap.ToList().ForEach(names => UpdateInnerXml(customReportItem, names.Key, names.Value));
								break;
							}

						case DataRegion dataRegion:
							{
								if (dataRegion.OverflowName != null && reportItemsMap.TryGetValue(dataRegion.OverflowName, out var newName))
								{
									dataRegion.OverflowName = newName;
								}

								if (!string.IsNullOrEmpty(dataRegion.DataSetName))
								{
									if (dataSetsMap.TryGetValue(dataRegion.DataSetName, out var newDataSetName))
									{
										dataRegion.DataSetName = newDataSetName;
									}
								}
								else if (childReport.DataSets.Count > 0 && dataRegion.Parent.Flatten(x => x.Parent).All(x => !((x is DataRegion) || (x is CustomReportItem customItem1 && customItem1.CustomData != null))))
								{
									// Same default binding as for custom items, for data regions
									// with no data set and no data-bound ancestor.
									dataRegion.DataSetName = childReport.DataSets[0].Name;
								}
								break;
							}

						// Only embedded images refer to the image collection by name, so only
						// those follow an image rename.
						case Image image:
							if (image.Source == ImageSource.Embedded
							 && image.Value != null
							 && imageNames.TryGetValue((string)image.Value, out var newImageName))
							{
								image.Value = newImageName;
							}
							break;
						default:
							continue;
					}
				}

				// The section name is prefixed with the generated report name, for example
				// `Report_Section1`.
				foreach (var section in childReport.ReportSections)
				{
					section.Name = childReportName + "_" + section.Name;
					resultReport.ReportSections.Add(section);
				}
			}

			// The combined locator maps each generated report name to its original queued report.
			return new PageReport(resultReport) { ResourceLocator = combinedResourceLocator };
		}

		/// <summary>
		/// Parses the XML and changes every ReportItemReference `Name` attribute and every
		/// OverflowName text equal to `oldName`, then serializes the document back. Empty XML is
		/// left unchanged.
		/// </summary>
		private static void UpdateInnerXml(CustomReportItem customReportItem, string oldName, string newName)
		{
			if (string.IsNullOrEmpty(customReportItem.InnerXml))
				return;

			var doc = new XmlDocument();

			doc.LoadXml(customReportItem.InnerXml);

			foreach (XmlNode xmlNode in doc.GetElementsByTagName("ReportItemReference"))
			{
				if (xmlNode.Attributes != null
					&& xmlNode.Attributes["Name"].Value == oldName)
					xmlNode.Attributes["Name"].Value = newName;
			}

			foreach (XmlNode xmlNode in doc.GetElementsByTagName("OverflowName"))
			{
				if (xmlNode.InnerText == oldName)
					xmlNode.InnerText = newName;
			}

			using (var stream = new MemoryStream())
			{
				doc.Save(stream);
				stream.Position = 0;

				using (var sr = new StreamReader(stream))
				{
					customReportItem.InnerXml = sr.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Gathers every grouping owned directly by one report item. Entries may be null or
		/// unnamed, and the caller skips those.
		/// </summary>
		private static IList<Grouping> GetAllGroupings(ReportItem reportItem)
		{
			var result = new List<Grouping>();

			if (reportItem is List list)
				result.Add(list.Grouping);
			if (reportItem is FixedPage fixedPage)
				result.Add(fixedPage.Grouping);
			if (reportItem is Map map)
				result.AddRange(map.MapDataRegions.Select(dr => dr.MapMember?.Group));
			if (reportItem is Table table)
			{
				if (table.Details != null)
					result.Add(table.Details.Grouping);

				if (table.TableGroups != null)
					result.AddRange(table.TableGroups.Select(tg => tg.Grouping));
			}
			if (reportItem is Tablix tablix)
			{
				result.AddRange(GetAllTablixMembers(tablix.TablixRowHierarchy.TablixMembers).Select(m => m.Grouping));
				result.AddRange(GetAllTablixMembers(tablix.TablixColumnHierarchy.TablixMembers).Select(m => m.Grouping));
			}
			if (reportItem is Matrix matrix)
			{
				result.AddRange(matrix.RowGroupings.Select(cg => cg.DynamicRows.Grouping));
				result.AddRange(matrix.ColumnGroupings.Select(cg => cg.DynamicColumns.Grouping));
			}
			if (reportItem is Chart chart)
			{
				result.AddRange(chart.CategoryGroupings.Select(cg => cg.DynamicCategories.Grouping));
				result.AddRange(chart.SeriesGroupings.Select(sg => sg.DynamicSeries.Grouping));
			}
			// Custom item groupings come from both the column and row data groupings, nested ones
			// included.
			if (reportItem is CustomReportItem cri)
			{
				if (cri.CustomData != null)
				{
					AddDataGrouping(result, cri.CustomData.DataColumnGroupings);
				}
				if (cri.CustomData != null)
				{
					AddDataGrouping(result, cri.CustomData.DataRowGroupings);
				}
			}
			return result;
		}

		/// <summary>
		/// Walks nested data groupings recursively and adds each level's groupings. A null
		/// collection ends that branch.
		/// </summary>
		private static void AddDataGrouping(List<Grouping> groupings, DataGroupingCollection dataGroupings)
		{
			if (dataGroupings == null)
				return;
			groupings.AddRange(dataGroupings.Select(dg => dg.Grouping));
			foreach (var item in dataGroupings.Select(dg => dg.DataGroupings))
			{
				AddDataGrouping(groupings, item);
			}
		}

		/// <summary>
		/// Lazy depth-first walk that returns every member at every nesting level. It uses an
		/// explicit stack, so siblings come out in reverse order.
		/// </summary>
		private static IEnumerable<TablixMember> GetAllTablixMembers(TablixItems<TablixMember> tablixMembers)
		{
			if (tablixMembers == null)
				yield break;
			var tablixMembersStack = new Stack<TablixMember>();
			foreach (var tablixMember in tablixMembers)
			{
				tablixMembersStack.Push(tablixMember);
			}
			while (tablixMembersStack.Count > 0)
			{
				var member = tablixMembersStack.Pop();
				yield return member;
				if (member.TablixMembers == null)
					continue;
				foreach (var m in member.TablixMembers)
				{
					tablixMembersStack.Push(m);
				}
			}
		}

		/// <summary>
		/// Builds a replacer that appends a scope argument to an unqualified aggregate. It applies
		/// only when the argument count equals the scope index, meaning no scope was given. For
		/// example, `Sum(x)` becomes `Sum(x, "DataSet1")`, and `CountRows()` gets the name as its
		/// only argument.
		/// </summary>
		private Func<ExpressionInfo, ExpressionInfo> AddDefaultDataSets(string dataSetName)
		{
			return e =>
			{
				if (e is FunctionExpressionInfo function
					&& (function.Qualifier is null)
					&& ScopedFunctions.TryGetValue(function.MethodName, out var posOfDataSetName)
					&& function.Arguments.Length == posOfDataSetName)
				{
					return function.AddArgument(
						new ConstantExpressionInfo("", dataSetName, default(ExpressionResultType), true));
				}
				return e;
			};
		}

		/// <summary>
		/// Every child parameter is added. A clash gets a new name, and the returned replacer
		/// rewrites references to it.
		/// </summary>
		private Func<ExpressionInfo, ExpressionInfo> MergeParameters(Report resultReport, Report childReport)
		{
			var parametersMap = AddToCollection(resultReport.ReportParameters, childReport.ReportParameters,
				p => p.Name,
				(p, name) => p.Name = name);
			return ParametersReplacer(parametersMap);
		}

		/// <summary>
		/// Code modules are added only if the result lacks them. Class instances are renamed on
		/// clash and `Code.&lt;instance&gt;` references are rewritten.
		/// </summary>
		private Func<ExpressionInfo, ExpressionInfo> MergeClasses(Report resultReport, Report childReport)
		{
			foreach (var codeModule in childReport.CodeModules.OfType<string>().Where(x => !resultReport.CodeModules.Contains(x)))
			{
				resultReport.CodeModules.Add(codeModule);
			}

			var instancesMap = AddToCollection(resultReport.Classes, childReport.Classes,
				@class => @class.InstanceName,
				(@class, newName) => @class.InstanceName = newName);
			return InstancesReplacer(instancesMap);
		}

		/// <summary>
		/// Matches `Code.&lt;name&gt;`, where `Code` has no qualifier of its own, and swaps in the
		/// mapped instance name.
		/// </summary>
		private static Func<ExpressionInfo, ExpressionInfo> InstancesReplacer(Dictionary<string, string> map)
		{
			return e =>
			{
				if (e is IdentifierExpressionInfo expr
				&& expr.Qualifier is IdentifierExpressionInfo { Identifier: "Code", Qualifier: null }
				&& map.TryGetValue(expr.Identifier, out var newInstanceName))
				{
					return new IdentifierExpressionInfo("", expr.ResultType, expr.Qualifier, newInstanceName);
				}
				return e;
			};
		}

		/// <summary>
		/// Matches collection-item access such as `Parameters!Year`. This is a call with an empty
		/// method name on an unqualified identifier equal to `collectionName`, whose first argument
		/// is a mapped string constant.
		/// </summary>
		private static Func<ExpressionInfo, ExpressionInfo> DictionaryItemReplacer(string collectionName, Dictionary<string, string> namesMap)
		{
			return e =>
			{
				if (e is FunctionExpressionInfo expr
				&& expr.Qualifier is IdentifierExpressionInfo qualifier
				&& qualifier.Qualifier is null
				&& qualifier.Identifier == collectionName
				&& expr.MethodName == ""
				&& expr.Arguments[0] is ConstantExpressionInfo constant
				&& constant.Value is string itemName
				&& namesMap.TryGetValue(itemName, out var newItemName))
				{
					// The rebuilt call keeps only the renamed constant as its argument.
					return new FunctionExpressionInfo("", expr.ResultType, expr.Qualifier, expr.MethodName, new ExpressionInfo[]
					{
						new ConstantExpressionInfo("", newItemName,constant.ResultType,constant.IsExpression),
					});
				}
				return e;
			};
		}

		/// <summary>
		/// Handles both the `ReportItems!Name` form, through the dictionary replacer, and the
		/// one-argument call form `ReportItems("Name")`.
		/// </summary>
		private static Func<ExpressionInfo, ExpressionInfo> ReportItemsReplacer(Dictionary<string, string> reportItemsMap)
		{
			Func<ExpressionInfo, ExpressionInfo> rep1 = DictionaryItemReplacer("ReportItems", reportItemsMap);
			return e =>
			{
				ExpressionInfo exp = rep1(e);
				if (exp is FunctionExpressionInfo expr
					&& (expr.Qualifier is null)
					&& expr.MethodName == "ReportItems" && expr.Arguments.Length == 1
					&& expr.Arguments[0] is ConstantExpressionInfo constant
					&& constant.Value is string itemName
					&& reportItemsMap.TryGetValue(itemName, out var newItemName))
				{
					return new FunctionExpressionInfo("", exp.ResultType, null, expr.MethodName, new[] { new ConstantExpressionInfo("", newItemName, constant.ResultType, constant.IsExpression) });
				}
				return exp;
			};
		}

		private static Func<ExpressionInfo, ExpressionInfo> ParametersReplacer(Dictionary<string, string> parametersMap)
		{
			return DictionaryItemReplacer("Parameters", parametersMap);
		}

		/// <summary>
		/// Renames the scope argument of an unqualified aggregate when that argument is a constant
		/// naming a renamed data set.
		/// </summary>
		private static Func<ExpressionInfo, ExpressionInfo> DataSetsReplacer(Dictionary<string, string> dataSetsMap)
		{
			return expr =>
			{
				if (expr is FunctionExpressionInfo funcExpr &&
					(funcExpr.Qualifier == null) &&
					ScopedFunctions.TryGetValue(funcExpr.MethodName, out var posOfDataSetName) &&
					funcExpr.Arguments.Length > (posOfDataSetName))
				{
					var arg = funcExpr.Arguments[posOfDataSetName] as ConstantExpressionInfo;
					// A null constant is looked up as `"0"`. Only the scope argument is replaced,
					// and all other arguments are kept as they are.
					if (arg != null && dataSetsMap.TryGetValue((arg.Value?.ToString() ?? "0"), out var dataSetName))
					{
						var newArgs = new ExpressionInfo[(funcExpr.Arguments.Length)];
						for (var i = 0; i < newArgs.Length; ++i)
							newArgs[i] = (i != posOfDataSetName) ? funcExpr.Arguments[i] : new ConstantExpressionInfo("", dataSetName, arg.ResultType, arg.IsExpression);
						return new FunctionExpressionInfo("", funcExpr.ResultType, funcExpr.Qualifier, funcExpr.MethodName, newArgs);
					}
				}
				return expr;
			};
		}

		/// <summary>
		/// Same rewrite as DataSetsReplacer, for scope arguments that name a renamed grouping.
		/// </summary>
		private static Func<ExpressionInfo, ExpressionInfo> GroupingsReplacer(Dictionary<string, string> groupingsMap)
		{
			return expr =>
			{
				if (expr is FunctionExpressionInfo funcExpr &&
					(funcExpr.Qualifier == null) &&
					ScopedFunctions.TryGetValue(funcExpr.MethodName, out var garamIndex) &&
					funcExpr.Arguments.Length > (garamIndex))
				{
					var arg = funcExpr.Arguments[garamIndex] as ConstantExpressionInfo;
					if (arg != null && groupingsMap.TryGetValue((arg.Value?.ToString() ?? "0"), out var grouping))
					{
						var newArgs = new ExpressionInfo[(funcExpr.Arguments.Length)];
						for (var i = 0; i < newArgs.Length; ++i)
							newArgs[i] = (i != garamIndex) ? funcExpr.Arguments[i] : new ConstantExpressionInfo("", grouping, arg.ResultType, arg.IsExpression);
						return new FunctionExpressionInfo("", funcExpr.ResultType, funcExpr.Qualifier, funcExpr.MethodName, newArgs);
					}
				}
				return expr;
			};
		}

		/// <summary>
		/// Moves items from `src` into `targetCollection`, renaming on clash, and returns a map
		/// from old to new names. Unrenamed items and items skipped as comparer matches add no map
		/// entry.
		/// </summary>
		private Dictionary<string, string> AddToCollection<T>(ICollection<T> targetCollection, IEnumerable<T> src, Func<T, string> getName, Action<T, string> setName, IComparer<T> comparer = null)
		{
			var map = new Dictionary<string, string>();
			foreach (var p in src)
			{
				// An item that compares equal to one already in the target is dropped, and the
				// existing item is used in its place.
				if (comparer != null)
				{
					var added = false;
					foreach (var p1 in targetCollection)
					{
						if (comparer.Compare(p, p1) == 0)
						{
							added = true;
							break;
						}
					}
					if (added)
						continue;
				}

				var oldName = getName(p);
				// Uniqueness is checked against names already in the target, including items added
				// earlier in this same loop.
				var newName = MakeUniq(oldName, s => targetCollection.All(p1 => s != getName(p1)));
				if (newName != oldName)
				{
					map.Add(oldName, newName);
					setName(p, newName);
				}
				targetCollection.Add(p);
			}
			return map;
		}

		/// <summary>
		/// Returns the name unchanged if free. Otherwise it tries `_2`, `_3` and so on. For
		/// example, if `Amount` and `Amount_2` are taken, the result is `Amount_3`.
		/// </summary>
		private static string MakeUniq(string paramName, Func<string, bool> isUniq)
		{
			if (isUniq(paramName))
			{
				return paramName;
			}
			for (int suffix = 2; suffix < int.MaxValue; ++suffix)
			{
				var ret = paramName + "_" + suffix;
				if (isUniq(ret))
				{
					return ret;
				}
			}
			// Reached only if every numbered suffix up to `int.MaxValue` is taken.
			return paramName + Guid.NewGuid().ToString().Replace("-", "_");
		}

		/// <summary>
		/// Serializes the report to RDL, passes each text node that starts with `=` to `replace`,
		/// and reloads the edited XML as a new report object.
		/// </summary>
		private static Report ReplaceExpressions(Report report, ResourceLocator resourceLocator, Func<ExpressionArgs, ExpressionInfo> replace)
		{
			var ms1 = new MemoryStream();
			using (var writer = XmlWriter.Create(ms1))
			{
				report.SaveRdl(writer, resourceLocator, false);
			}

			var doc = new XmlDocument();
			doc.Load(new MemoryStream(ms1.ToArray()));
			// IsInDataRegion is true when any ancestor element's name is in DataRegions.
			foreach (var t in doc.SelectNodes(".//text()").OfType<XmlText>())
			{
				if (t.Value.StartsWith("="))
				{
					t.Value = (string)replace(new ExpressionArgs
					{
						IsInDataRegion = ((XmlNode)t).Flatten(x => x.ParentNode).OfType<XmlElement>().Any(x => DataRegions.Contains(x.Name)),
						Expression = t.Value
					});
				}
			}
			var ms2 = new MemoryStream();
			doc.Save(ms2);
			ms2.Dispose();
			using (var reader = new StreamReader(new MemoryStream(ms2.ToArray())))
			{
				// The caller must use the returned report, because edits to the earlier object no
				// longer reach it.
				return PersistenceFilter.Load(reader, resourceLocator, true);
			}
		}

		/// <summary>
		/// Input for one expression rewrite: the expression text and whether it lies inside a data
		/// region.
		/// </summary>
		private struct ExpressionArgs
		{
			public bool IsInDataRegion;
			public ExpressionInfo Expression;
		}
	}
}
