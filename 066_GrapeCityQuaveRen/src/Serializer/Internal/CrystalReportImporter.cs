/*
 * Converts a Crystal Reports .rpt file into a PageReport. ConvertReport resets the per-run state
 * and loads the file into a ReportDocument. It then builds one data source, one data set and the
 * report parameters, and maps each report area onto a band of a single banded list. CopySections
 * walks the areas in order and keeps a nesting level that group headers raise and group footers
 * lower, while CreateAndAddGroup pairs each new group with the Crystal group field at the same
 * index. Problems found along the way are collected through LogImportMessage and written to trace
 * output at the end, and an optional Progress handler can stop the import by returning false.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Imports.Crystal;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.Imports.Crystal.CustomRDLParsers;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.PageReportModel;
using SortField = CrystalDecisions.CrystalReports.Engine.SortField;
using Group = GrapeCity.QuaveRen.Imports.Crystal.CustomControls.Group;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	/// <summary>
	/// This class converts Crystal Report files (.rpt) to the ActiveReport format report.
	/// </summary>
	internal sealed class CrystalReportImporter : IImportMessageLogger
	{
		/// <summary>
		/// Messages logged during the current conversion. They are cleared at the start of each
		/// ConvertReport call and are only written to trace output, never returned.
		/// </summary>
		private readonly ArrayList _messages;
		/// <summary>
		/// Crystal report loaded by ConvertReport and disposed when its using block ends, so every
		/// method that reads it must run inside that block.
		/// </summary>
		private ReportDocument _currentCrReport;
		private PageReport _targetReport;
		private readonly string _provider;
		private readonly ExpressionInfo _connectionString;
		private readonly string _sqlQuery;
		/// <summary>
		/// Counter for generated group names, reset to 1 for each conversion, so groups are named
		/// Group1, Group2 and so on in the order their headers appear.
		/// </summary>
		private int _groupId;

		/// <summary>
		/// The banded list refers to the data set by this name, and the data set's query refers to
		/// the data source by the name below, which links the three objects together.
		/// </summary>
		private const string DATASET_NAME = "DataSet1";
		private const string DATASOURCE_NAME = "DataSource1";

		public CrystalReportImporter(string provider, string connectionString, string sqlQuery) 
		{			
			_messages = new ArrayList();
			_provider = provider;
			_connectionString = ExpressionInfo.FromString(connectionString);
			_sqlQuery = sqlQuery;
		}

		/// <summary>
		/// This method converts the input Crystal Reports file (.rpt) into an QuaveRen format report.
		/// </summary>
		/// <param name="reportFile">Info about the Crystal Report file (.rpt).</param>
		/// <param name="isFpl">Indicates whether the report items are placed on a fixed page.</param>
		/// <returns>A new instance of the QuaveRen PageReport object.</returns>
		/// <exception cref="Exception">
		///		<para>Thrown when:</para>
		///		<para>- the report file does not exist in its specified path.</para>
		///		<para>- the file is not a Crystal Report file.</para>
		/// </exception>
		public PageReport ConvertReport(FileInfo reportFile, bool isFpl)
		{
			try
			{
				// Resetting these lets the same importer convert several files without carrying
				// over messages or group numbering from an earlier run.
				_messages.Clear();

				_groupId = 1;
				_targetReport = new PageReport();
				_targetReport.Report.Name = Path.GetFileNameWithoutExtension(reportFile.Name);
				using (_currentCrReport = new ReportDocument())
				{
					_currentCrReport.Load(reportFile.FullName);
					ConvertDataSource();
					ConvertReportItems(isFpl);
				}

				foreach (ImportMessage m in _messages)
					Trace.WriteLine(m.Message);

				return _targetReport;
			}
			catch (IOException)
			{
				throw;
			}
			catch (CrystalImportException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CrystalImportException("Report Conversion Failed: " + ex.Message, ex);
			}
		}

		private void ConvertReportItems(bool isFpl)
		{
			Report arReport = _targetReport.Report;
			// PageContentWidth is in twips (1440 per inch), so a value of 10800 gives a report
			// width of 7.5 inches.
			arReport.Width = Length.FromTwips((float)_currentCrReport.PrintOptions.PageContentWidth);
			var lst = new BandedListControl("ParentBandedList") { DataSetName = DATASET_NAME, Width = _targetReport.Report.Width };

			CopySections(lst, isFpl);
			// The body takes its height from the banded list only after CopySections has filled in
			// every band.
			_targetReport.Report.Body.Height = lst.Height;

			// In fixed-page mode the page is sized to the list and the list sits on the single
			// page of a FixedPage; otherwise the list goes straight into the body.
			if (isFpl)
			{
				_targetReport.Report.PageWidth = lst.Width;
				_targetReport.Report.PageHeight = lst.Height;
				var page = new FixedPage();
				page.Pages.Add(new Page());
				_targetReport.Report.Body.ReportItems.Add(page);
				page.Pages[0].ReportItems.Add(lst.CustomReportItem);
			}
			else
				_targetReport.Report.Body.ReportItems.Add(lst.CustomReportItem);
		}

		/// <summary>
		/// Receives a completion percentage; a handler that returns false makes the import throw
		/// CrystalImportException.
		/// </summary>
		public event Func<int, bool> Progress;

		private void CopySections(BandedListControl bandedList, bool isFpl)
		{
			int groupLevel = 0;
			CrystalDecisions.CrystalReports.Engine.Areas rda = _currentCrReport.ReportDefinition.Areas;
			var areasCount = rda.Count;
			int currentAreaIndex = 0;

			// Percent is index*100/areasCount, and the index advances on each call. The lambda
			// runs once before the loop and once after each area, so four areas report 0, 25, 50,
			// 75 and 100.
			Action raiseProgress = () =>
			{
				if (Progress != null)
					if (!Progress(currentAreaIndex++ * 100 / areasCount))
						throw new CrystalImportException("Import aborted");
			};
			raiseProgress();

			foreach (CrystalDecisions.CrystalReports.Engine.Area rdSection in _currentCrReport.ReportDefinition.Areas)
			{
				switch (rdSection.Kind)
				{
					// Page headers and footers are dropped in fixed-page mode; otherwise they are
					// built without fixed layout and converted into the report's own page header
					// or footer.
					case AreaSectionKind.PageHeader:						
						if (isFpl) 
							break;
						var section = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						section.BuildBand(rdSection, false);
						_targetReport.Report.PageHeader = (PageHeaderFooter)section.ConvertToPageHeaderFooter();
						break;
					case AreaSectionKind.ReportHeader:
						var sectionPH = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionPH.BuildBand(rdSection, isFpl);
						bandedList.Header = (HeaderFooterBand)sectionPH.Band;
						break;
					case AreaSectionKind.GroupHeader:
						// The group is appended at index Groups.Count and its header is set at
						// groupLevel. For headers GH1 GH2 followed by footers GF2 GF1, the levels
						// 0 and 1 match group indexes 0 and 1.
						CreateAndAddGroup(bandedList);

						var sectionGH = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionGH.BuildBand(rdSection, isFpl);
						bandedList.Groups[groupLevel].Header = (HeaderFooterBand)sectionGH.Band;
						groupLevel++;
						break;
					case AreaSectionKind.Detail:
						// Detail bands use CrystalFormulaConverter, while every other band kind
						// uses PageHeaderFooterConverter.
						var sectionD = new CrystalFormulaConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionD.BuildBand(rdSection, isFpl);
						bandedList.Detail = (DetailBand)sectionD.Band;
						break;
					case AreaSectionKind.GroupFooter:					
						// The level is lowered before indexing, so each footer attaches to the
						// innermost open group. A footer with no open group logs an error.
						groupLevel--;
						if (groupLevel < 0)
							LogImportMessage(MessageSeverity.Error, CrystalReportsImportResources.groupMismatch);

						var sectionGF = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionGF.BuildBand(rdSection, isFpl);
						bandedList.Groups[groupLevel].Footer = (HeaderFooterBand)sectionGF.Band;
						break;
					case AreaSectionKind.ReportFooter:
						var sectionRF = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionRF.BuildBand(rdSection, isFpl);
						bandedList.Footer = (HeaderFooterBand)sectionRF.Band;
						break;
					case AreaSectionKind.PageFooter:
						if (isFpl) 
							break;
						var sectionPF = new PageHeaderFooterConverter(this, _currentCrReport.DataDefinition.FormulaFields);
						sectionPF.BuildBand(rdSection, false);
						_targetReport.Report.PageFooter = (PageHeaderFooter)sectionPF.ConvertToPageHeaderFooter();
						break;
					default:
						// Any other area kind is skipped with a warning.
						LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.areaSectionKindNotSupported, rdSection.Kind.ToString()));
						break;
				}
				raiseProgress();
			}

			// A non-zero level here means group headers and footers did not pair up.
			if (groupLevel != 0)						
				LogImportMessage(MessageSeverity.Error, CrystalReportsImportResources.groupMismatch);
			
		}

		private void CreateAndAddGroup(BandedListControl bandedList)
		{
			var newGroup = new Group("Group" + _groupId.ToString());
			_groupId++;
			// The Nth group header maps to the Nth Crystal group name field, because Groups.Count
			// still equals the number of groups added before this one.
			string crGroupName = _currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.FormulaName;
			newGroup.GroupExpression = CrystalExpressionConverter.ConvertToExpression(crGroupName, this);

			bool found = false;
			// Only record sort fields on the same formula are considered. found is set even when
			// the direction is unsupported, so the "not found" warning appears only when no
			// matching record sort exists at all.
			foreach (SortField sortField in _currentCrReport.DataDefinition.SortFields)
			{
				if (sortField.Field.FormulaName == crGroupName && sortField.SortType == SortFieldType.RecordSortField)
				{
					found = true;
					switch (sortField.SortDirection)
					{
						case SortDirection.AscendingOrder:
							newGroup.Sorting.Add(new SortBy(newGroup.GroupExpression, SortByDirection.Asc));
							break;
						case SortDirection.DescendingOrder:
							newGroup.Sorting.Add(new SortBy(newGroup.GroupExpression, SortByDirection.Desc));
							break;
						default:
							LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.sortOrderNotImported, sortField.SortDirection.ToString(), crGroupName));
							break;
					}
				}
			}

			if (!found)
				LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.sortOrderNotFound, crGroupName));

			// A condition field that is not a database field only produces a warning; the group is
			// still added.
			if (_currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.Kind != FieldKind.DatabaseField) 
				LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.groupNameFieldWarning, crGroupName));

			// Adding the group last keeps the index used above equal to this group's own position.
			bandedList.Groups.Add(newGroup);
		}

		private void ConvertDataSource()
		{
			var ds = new DataSource();

			ds.Name = DATASOURCE_NAME;
			ds.ConnectionProperties.DataProvider = _provider;
			ds.ConnectionProperties.ConnectString = _connectionString;

			_targetReport.Report.DataSources.Add(ds);

			var rds = new GrapeCity.QuaveRen.PageReportModel.DataSet();
			rds.Name = DATASET_NAME;
			rds.Query.DataSourceName = DATASOURCE_NAME;
			rds.Query.CommandText = ExpressionInfo.FromString(_sqlQuery);


			// Fields come only from the first table, with the field name used both as the field
			// name and as its data field. A report with no tables produces a data set with no
			// fields.
			if (_currentCrReport.Database.Tables.Count > 0)
				foreach (FieldDefinition fd in _currentCrReport.Database.Tables[0].Fields)
				{
					rds.Fields.Add(new GrapeCity.QuaveRen.PageReportModel.Field(fd.Name, fd.Name, null));
				}
			
			// Each Crystal parameter becomes a nullable report parameter carrying a cleaned name
			// and the prompt text; no type or default value is copied.
			foreach (ParameterFieldDefinition parameterField in _currentCrReport.DataDefinition.ParameterFields)
			{
				var pName = CrystalExpressionConverter.RemoveInvalidNameCharacters(parameterField.ParameterFieldName);
				var rdsPara = new ReportParameter();
				rdsPara.Name = pName;
				rdsPara.Nullable = true;
				rdsPara.Prompt = parameterField.PromptText;
				_targetReport.Report.ReportParameters.Add(rdsPara);
			}

			_targetReport.Report.DataSets.Add(rds);
		}		
		
		/// <summary>
		/// Implements IImportMessageLogger, so the converters created in CopySections report their
		/// problems into the same list.
		/// </summary>
		public void LogImportMessage(MessageSeverity severity, string messageText)
		{
			_messages.Add(new ImportMessage(severity, messageText));
		}
	}
} // end namespace GrapeCity.QuaveRen.Serializer.Internal
