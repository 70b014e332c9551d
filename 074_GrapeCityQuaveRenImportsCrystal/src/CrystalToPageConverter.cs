/*
 * Builds a QuaveRen PageReport from one Crystal Reports file. ConvertReport loads the file,
 * creates a data source, data set and parameters from the report's database and data definition,
 * then walks the areas in order. It turns each area into a band of one banded list through the
 * band builder classes, opening and closing groups as group headers and footers arrive. Builders
 * report problems through LogImportMessage, and the collected messages are traced when conversion
 * ends. The Crystal document and target report are held in fields only for one call and are
 * replaced by the next.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// This class allows to convert Crystal Reports files to QuaveRen PageReport-based report
	/// </summary>
	internal sealed class CrystalToPageConverter : IMessageLogger
	{
		/// <summary>
		/// These shared names tie the banded list and the data set to the data source created in
		/// ConvertDataSource.
		/// </summary>
		private const string DATASET_NAME = "DataSet1";
		private const string DATASOURCE_NAME = "DataSource1";

		private readonly ArrayList _messages;
		private ReportDocument _currentCrReport;
		private PageReport _targetReport;
		private readonly string _provider;
		/// <summary>
		/// Converted once from the constructor's string and assigned as the connection string of
		/// each data source this instance creates.
		/// </summary>
		private readonly ExpressionInfo _connectionString;
		private readonly string _sqlQuery;
		/// <summary>
		/// Counter for generated group names. It is reset to 1 at the start of each conversion, so
		/// groups are named Group1, Group2 and so on.
		/// </summary>
		private int _groupId;

		/// <summary>
		/// Initializes a new instance of the <see cref="CrystalToPageConverter" /> class.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="sqlQuery">The SQL query.</param>
		public CrystalToPageConverter(string provider, string connectionString, string sqlQuery)
		{
			_messages = new ArrayList();
			_provider = provider;
			_connectionString = ExpressionInfo.FromString(connectionString);
			_sqlQuery = sqlQuery;
		}

		/// <summary>
		/// Converts the report.
		/// </summary>
		/// <param name="reportFile">The report file.</param>
		/// <param name="isFpl">The parameter that specify the fixed page layout need to be used</param>
		/// <returns></returns>
		public PageReport ConvertReport(FileInfo reportFile, bool isFpl)
		{
			try
			{
				// Resetting on every call lets one instance convert several files without carrying
				// over messages or group numbering.
				_messages.Clear();
				_groupId = 1;

				_targetReport = new PageReport();
				_targetReport.Report.Name = Path.GetFileNameWithoutExtension(reportFile.Name);

				// The Crystal document is disposed on leaving this block, so everything that reads
				// it must run inside.
				using (_currentCrReport = new ReportDocument())
				{
					_currentCrReport.Load(reportFile.FullName);

					ConvertDataSource();
					ConvertReportItems(isFpl);
				}

				foreach (ImportMessage message in _messages)
				{
					Trace.WriteLine(message.Message);
				}
				return _targetReport;
			}
			catch (IOException)
			{
				// I/O errors and import errors, including a user abort from the progress callback,
				// propagate unchanged. Any other exception is wrapped, with its message prefixed.
				throw;
			}
			catch (CrystalImportException)
			{
				throw;
			}
			catch (Exception exc)
			{
				throw new CrystalImportException("Report Conversion Failed: " + exc.Message, exc);
			}
		}

		private void ConvertReportItems(bool isFpl)
		{
			// Crystal page content width is in twips. It becomes the report width in inches and
			// also the width of the banded list.
			_targetReport.Report.Width = Length.FromTwips((float)_currentCrReport.PrintOptions.PageContentWidth, Length.Unit.Inch);
			var bandedList = new BandedList("ParentBandedList")
			{
				DataSetName = DATASET_NAME,
				Width = _targetReport.Report.Width
			};

			CopySections(bandedList, isFpl);
			// Read after CopySections so the height reflects the bands it assigned.
			_targetReport.Report.Body.Height = bandedList.Height;
			// Fixed page mode sizes the page to the banded list and places the list on the single
			// page of a FixedPage. Otherwise the list goes straight into the body.
			if (isFpl)
			{
				_targetReport.Report.PageWidth = bandedList.Width;
				_targetReport.Report.PageHeight = bandedList.Height;
				var fpl = new GrapeCity.QuaveRen.PageReportModel.FixedPage();
				fpl.Pages.Add(new GrapeCity.QuaveRen.PageReportModel.Page());
				_targetReport.Report.Body.ReportItems.Add(fpl);
				fpl.Pages[0].ReportItems.Add(bandedList.CustomReportItem);
			}
			else
			{
				_targetReport.Report.Body.ReportItems.Add(bandedList.CustomReportItem);
			}
		}

		/// <summary>
		/// Subscribers receive a completion percentage and return false to abort.
		/// </summary>
		private Func<int, bool> _propgress;
		/// <summary>
		/// Progress event. Allows monitoring of Crystal Reports conversion progress.
		/// </summary>
		/// <returns>
		/// If true - continue converion, otherwise conversion will be aborted
		/// Sends a percent of coversion completed as param
		/// </returns>
		public event Func<int, bool> Progress
		{
			// Uses the same compare-and-swap retry loop as CrystalConverter, so concurrent
			// subscriptions do not lose handlers.
			add
			{
				Func<int, bool> handler;
				do
				{
					handler = _propgress;
					Func<int, bool> combination = (Func<int, bool>)Delegate.Combine(handler, value);
					if (Interlocked.CompareExchange(ref _propgress, combination, handler) == handler)
						return;
				}
				while (true);
			}
			remove
			{
				Func<int, bool> handler;
				do
				{
					handler = _propgress;
					Func<int, bool> combination = (Func<int, bool>)Delegate.Remove(handler, value);
					if (Interlocked.CompareExchange(ref _propgress, combination, handler) == handler)
						return;
				}
				while (true);
			}
		}

		private void CopySections(BandedList bandedList, bool isFpl)
		{
			int currentGroupIndex = 0;
			Areas areas = _currentCrReport.ReportDefinition.Areas;
			int areasCount = areas.Count;
			int currentAreaIndex = 0;
			// Reports currentAreaIndex as a percentage of all areas using integer division. With 6
			// areas, after 4 it sends 4 * 100 / 6 = 66. A false return throws, and ConvertReport
			// passes that exception through unwrapped.
			Action callProgress = () =>
			{
				if (_propgress != null)
				{
					if (!_propgress(currentAreaIndex * 100 / areasCount))
						throw new CrystalImportException("Import aborted");
				}
			};
			// Sends 0 before the first area, then once more after each area, ending at 100.
			callProgress();
			foreach (Area area in areas)
			{
				switch (area.Kind)
				{
					case AreaSectionKind.PageHeader:
						// Page header and footer are dropped in fixed page mode. Otherwise they
						// become the report's page header or footer, not bands of the list.
						if (!isFpl)
						{
							var headerFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
							headerFooterBuilder.BuildBand(area, false);
							_targetReport.Report.PageHeader = headerFooterBuilder.ConvertToPageHeaderFooter();
						}
						break;
					case AreaSectionKind.ReportHeader:
						var reportHeaderBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						reportHeaderBuilder.BuildBand(area, isFpl);
						bandedList.Header = reportHeaderBuilder.Band;
						break;
					// A group header opens a new group at the next index, and a footer closes the
					// innermost open one. For headers G1, G2 followed by two footers, the first
					// footer decrements the index to 1 and fills Groups[1], and the second fills
					// Groups[0].
					case AreaSectionKind.GroupHeader:
						CreateAndAddGroup(bandedList);
						var groupHeaderBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						groupHeaderBuilder.BuildBand(area, isFpl);
						bandedList.Groups[currentGroupIndex].Header = groupHeaderBuilder.Band;
						currentGroupIndex++;
						break;
					case AreaSectionKind.Detail:
						var detailBuilder = new DetailBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						detailBuilder.BuildBand(area, isFpl);
						bandedList.Detail = detailBuilder.Band;
						break;
					case AreaSectionKind.GroupFooter:
						currentGroupIndex--;
						// A negative index means more footers than headers so far, and it is
						// logged as a group mismatch.
						if (currentGroupIndex < 0)
						{
							LogImportMessage(MessageSeverity.Error, Resources.GroupMismatch());
						}
						var groupFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						groupFooterBuilder.BuildBand(area, isFpl);
						bandedList.Groups[currentGroupIndex].Footer = groupFooterBuilder.Band;
						break;
					case AreaSectionKind.ReportFooter:
						var reportFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						reportFooterBuilder.BuildBand(area, isFpl);
						bandedList.Footer = reportFooterBuilder.Band;
						break;
					case AreaSectionKind.PageFooter:
						if (!isFpl)
						{
							var pageFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
							pageFooterBuilder.BuildBand(area, false);
							_targetReport.Report.PageFooter = pageFooterBuilder.ConvertToPageHeaderFooter();
						}
						break;
					// Other area kinds are skipped with a warning but still count toward progress.
					default:
						LogImportMessage(MessageSeverity.Warning, Resources.AreaSectionKindNotSupported(area.Kind.ToString()));
						break;
				}
				currentAreaIndex++;
				callProgress();
			}
			// A nonzero count after all areas means some group header had no matching footer.
			if (currentGroupIndex != 0)
			{
				LogImportMessage(MessageSeverity.Error, Resources.GroupMismatch());
			}
		}

		private void CreateAndAddGroup(BandedList bandedList)
		{
			var group = new CustomControls.Group("Group" + _groupId.ToString());
			_groupId += 1;
			// Groups.Count before the add is this group's position, so the nth group header is
			// paired with the nth group name field. That field's condition formula name becomes
			// the group expression.
			string groupTargetField = _currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.FormulaName;
			bool isSortOrdefFound = false;
			group.GroupExpression = Helper.ConvertToExpression(groupTargetField, this);

			// Only record sort fields on the same formula name set the group's sorting. Ascending
			// and descending map directly, and other directions are logged. Each matching sort
			// field adds its own sort entry.
			foreach (SortField sortField in _currentCrReport.DataDefinition.SortFields)
			{
				if (sortField.Field.FormulaName == groupTargetField && sortField.SortType == SortFieldType.RecordSortField)
				{
					isSortOrdefFound = true;
					switch (sortField.SortDirection)
					{
						case SortDirection.AscendingOrder:
							group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Asc));
							break;
						case SortDirection.DescendingOrder:
							group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Desc));
							break;
						default:
							LogImportMessage(MessageSeverity.Warning, Resources.SortOrderNotImported(sortField.SortDirection.ToString(), groupTargetField));
							break;
					}
				}
			}
			// Without a matching sort field, the group keeps no sorting and a warning is logged.
			if (!isSortOrdefFound)
			{
				LogImportMessage(MessageSeverity.Warning, Resources.SortOrderNotFound(groupTargetField));
			}

			// Grouping on a field that is not a database field only draws a warning, and the group
			// is still added.
			if (_currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.Kind != FieldKind.DatabaseField)
			{
				LogImportMessage(MessageSeverity.Warning, Resources.GroupNameFieldWarning(groupTargetField));
			}
			bandedList.Groups.Add(group);
		}

		private void ConvertDataSource()
		{
			//create data source
			var dataSource = new DataSource
			{
				Name = DATASOURCE_NAME,
				ConnectionProperties = {DataProvider = _provider, ConnectString = _connectionString}
			};
			_targetReport.Report.DataSources.Add(dataSource);

			//create data set
			var dataSet = new DataSet {Name = DATASET_NAME, Query = {DataSourceName = DATASOURCE_NAME, CommandText = ExpressionInfo.FromString(_sqlQuery)}};
			// Fields come only from the first table of the Crystal database, each named and bound
			// to the column of the same name. A report with no tables yields a data set with the
			// query but no fields.
			if (_currentCrReport.Database.Tables.Count > 0)
			{
				foreach (FieldDefinition fd in _currentCrReport.Database.Tables[0].Fields)
				{
					dataSet.Fields.Add(new Field(fd.Name, fd.Name, null));
				}
			}

			//create report parameters
			foreach (ParameterFieldDefinition field in _currentCrReport.DataDefinition.ParameterFields)
			{
				// Each parameter is nullable and keeps the Crystal prompt text under a cleaned
				// name. No type or default value is set.
				string parameterName = Helper.RemoveInvalidNameCharacters(field.ParameterFieldName);
				var parameter = new ReportParameter
				{
					Name = parameterName,
					Nullable = true,
					Prompt = field.PromptText
				};
				_targetReport.Report.ReportParameters.Add(parameter);
			}
			_targetReport.Report.DataSets.Add(dataSet);
		}

		/// <summary>
		/// Adds message to message list
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <param name="messageText">The message text.</param>
		public void LogImportMessage(MessageSeverity severity, string messageText)
		{
			// Messages are only collected here and traced at the end of ConvertReport. The list is
			// cleared at the start of each conversion.
			_messages.Add(new ImportMessage(severity, messageText));
		}
	}
}
