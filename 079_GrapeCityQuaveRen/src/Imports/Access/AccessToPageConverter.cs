using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls;
using GrapeCity.QuaveRen.Imports.Access.CustomControls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Group = GrapeCity.QuaveRen.Imports.Access.CustomControls.Group;
using Band = GrapeCity.QuaveRen.Imports.Access.CustomControls.Band;
using BandedList = GrapeCity.QuaveRen.Imports.Access.CustomControls.BandedList;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;

namespace GrapeCity.QuaveRen.Imports.Access
{
	internal class AccessToPageConverter
	{
		#region Constants

		private const string DATASET_NAME = "DataSet1";
		private const string DATASOURCE_NAME = "DataSource1";
		private const string INCHES = "in";
		private const string GROUP_NAME = "Group";
		private const string GROUP_LIST_NAME = "listOuter";
		private const string GROUPING_NAME = "_Details_Group";
		private const string DATA_PROVIDER = "OLEDB";
		private const string CONNECTION_STRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
		private const string CONNECTION_STRING_07 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
		private const string ZERO_INCHES = "0in";
		private const string ONE_POINT = "1pt";

		#endregion

		private readonly AccessApplication _accessDataBase;
		private readonly FileInfo _databaseFile;
		private bool _controlsAdded;
		private bool _inPageHeaderFooterMode;
		private PageReport _targetReport;
		private bool _isFpl;
		private IRdlContainer _mainContainer;
		private AccessReport _managedAccessReport;
		private string _detailSectionName;
		private StringDictionary _globalObjectCollection;
		private StringDictionary _parameters;
		private StringDictionary _pageHeaderFooterObjectSuppliment;
		private BandedList _bandedList;
		private DirectoryInfo _imageDirectory;
		private string _reportName;

		/// <summary>
		/// The constructor of the AccessToPageConverter class.
		/// </summary>
		/// <param name="database">Database object.</param>
		/// <param name="databaseFile">Database file.</param>
		public AccessToPageConverter(AccessApplication database, FileInfo databaseFile)
		{
			_accessDataBase = database;
			_databaseFile = databaseFile;
		}

		public event Func<int, bool> Progress;

		#region Report conversion methods

		/// <summary>
		/// Converts an Access report to a target project.
		/// </summary>
		/// <param name="reportName">Access report name.</param>
		/// <param name="isFpl">Should report be opened for creating Fixed Page layout reports.</param>
		/// <returns>RDL report.</returns>
		public PageReport ConvertReport(string reportName, bool isFpl)
		{
			// The record source is read through its own report open, which is closed before
			// conversion starts.
			string recordSource;
			using (var report = _accessDataBase.OpenReport(reportName))
			{
				recordSource = report.RecordSource;
			}
			recordSource = ConvertUtils.ConvertRecordSource(recordSource);

			Trace.WriteLine(string.Format(Strings.FoundReportMessage, reportName));
			_controlsAdded = false;
			_parameters = new StringDictionary();
			_targetReport = new PageReport
			{
				Report = { Name = reportName }
			};
			_imageDirectory = null;
			_reportName = reportName;

			Trace.WriteLine(string.Format(Strings.ProcessingReportMessage, reportName));

			// This must run before any control is copied, because it creates the field dictionary
			// that CopyControls and BuildParametersAndGlobalObjects use.
			CopyDataInfo(recordSource, _databaseFile);
			_isFpl = isFpl;
			_mainContainer = _targetReport.Report.Body;
			// In fixed page mode the body holds one FixedPage with a single page, and items are
			// added to that page instead of the body.
			if (isFpl)
			{
				var fpl = new FixedPage();
				fpl.Pages.Add(new Page());
				_targetReport.Report.Body.ReportItems.Add(fpl);
				_mainContainer = fpl.Pages[0];
			}

			try
			{
				_managedAccessReport = _accessDataBase.OpenReport(reportName);
				CopyWatermark();
				// Page settings must come before the sections, because CopyReportsBL sizes the
				// banded list from Report.Width.
				CopyPageSettings();
				CopyReportsBL();
				// This runs last because it only applies to a page header or footer that the
				// section copy created.
				SetPageHeaderFooterVisibility();
				return _targetReport;
			}
			catch (AccessWrapperException e)
			{
				throw new AccessImportException(e.Message, e);
			}
			finally
			{
				if (_managedAccessReport != null)
				{
					_managedAccessReport.Dispose();
				}
				// The temporary folder of exported images lives only for this conversion and is
				// removed even if the conversion fails.
				if (_imageDirectory != null && _imageDirectory.Exists)
				{
					try
					{
						_imageDirectory.Delete(true);
					}
					catch (IOException e)
					{
						throw new AccessImportException(Strings.ImageDirectoryDeleteException, e);
					}
				}
			}
		}

		/// <summary>
		/// [Obsolete] Copies the report header, body and footer with the old methodology of nested lists.
		/// </summary>
		private void CopyReportsNestedLists()
		{
			float top = 0;
			// report header
			if (IsThereSection(SectionIndex.ReportHeader))
			{
				var header = new Container();
				top = CopyHeaderFooter(header, SectionIndex.ReportHeader, "");
				_mainContainer.ReportItems.Add(header);
			}

			// body
			var body = new List { Top = top + INCHES };
			float bodyHeight = RecursiveGroupCopy(body, SectionIndex.GroupHeader1);
			body.Height = bodyHeight + INCHES;
			top += bodyHeight;
			_mainContainer.ReportItems.Add(body);

			_targetReport.Report.Body.Height = new Length(bodyHeight + INCHES);
			if (_isFpl)
			{
				_targetReport.Report.PageWidth = _targetReport.Report.Width + _targetReport.Report.LeftMargin + _targetReport.Report.RightMargin;
				_targetReport.Report.PageHeight = _targetReport.Report.Body.Height + _targetReport.Report.TopMargin + _targetReport.Report.BottomMargin;
			}
			// report footer
			if (IsThereSection(SectionIndex.ReportFooter))
			{
				var footer = new Container { Top = top + INCHES };
				CopyHeaderFooter(footer, SectionIndex.ReportFooter, "");
				_mainContainer.ReportItems.Add(footer);
			}

			// page header
			if (!_isFpl && IsThereSection(SectionIndex.PageHeader))
			{
				_targetReport.Report.PageHeader = new PageHeaderFooter();
				CopyPageHeaderFooter(SectionIndex.PageHeader);
			}

			// page footer
			if (!_isFpl && IsThereSection(SectionIndex.PageFooter))
			{
				_targetReport.Report.PageFooter = new PageHeaderFooter();
				CopyPageHeaderFooter(SectionIndex.PageFooter);
			}
		}

		/// <summary>
		/// Copies the report sections the banded list way.
		/// </summary>
		private void CopyReportsBL()
		{
			_bandedList = new BandedList("BandedList1");
			_bandedList.DataSetName = DATASET_NAME;

			//report header
			if (IsThereSection(SectionIndex.ReportHeader))
			{
				CopyHeaderFooterBL(_bandedList.Header, SectionIndex.ReportHeader, "");
				Trace.WriteLine(Strings.ReportHeaderCopiedMessage);
			}

			// Group 0 always exists so the recursive copy has a group to fill, even when there is
			// no group level.
			_bandedList.Groups.Add(new Group());
			RecursiveGroupCopyBL(_bandedList.Groups[0], SectionIndex.GroupHeader1);
			Trace.WriteLine(Strings.ReportGroupsCopiedMessage);

			//report footer
			if (IsThereSection(SectionIndex.ReportFooter))
			{
				CopyHeaderFooterBL(_bandedList.Footer, SectionIndex.ReportFooter, "");
				Trace.WriteLine(Strings.ReportFooterCopiedMessage);
			}

			//page header
			if (!_isFpl && IsThereSection(SectionIndex.PageHeader))
			{
				_targetReport.Report.PageHeader = new PageHeaderFooter();
				CopyPageHeaderFooterBL(SectionIndex.PageHeader);
				Trace.WriteLine(Strings.PageHeaderCopiedMessage);
			}

			//page footer
			if (!_isFpl && IsThereSection(SectionIndex.PageFooter))
			{
				_targetReport.Report.PageFooter = new PageHeaderFooter();
				CopyPageHeaderFooterBL(SectionIndex.PageFooter);
				Trace.WriteLine(Strings.ReportFooterCopiedMessage);
			}

			// The banded list takes the report width, and the body takes the height of the banded
			// list.
			_bandedList.Width = _targetReport.Report.Width;
			_targetReport.Report.Body.Height = _bandedList.Height;
			if (_isFpl)
			{
				// For fixed pages, the page size is the content plus the margins, replacing any
				// paper size set earlier.
				_targetReport.Report.PageWidth = _targetReport.Report.Width + _targetReport.Report.LeftMargin + _targetReport.Report.RightMargin;
				_targetReport.Report.PageHeight = _targetReport.Report.Body.Height + _targetReport.Report.TopMargin + _targetReport.Report.BottomMargin;
			}
			_mainContainer.ReportItems.Add(_bandedList.CustomReportItem);
		} 

		/// <summary>
		/// Copies the watermark image to a background image.
		/// </summary>
		private void CopyWatermark()
		{
			// A missing path or "(none)" means the report has no watermark.
			var path = _managedAccessReport.Picture as string;
			if (string.IsNullOrEmpty(path) || (path == "(none)")) return;

			var image = new Image { Name = _targetReport.Report.Name };
			// This runs before the PicturePages check, so an embedded watermark is exported even
			// when it is then not used.
			ConvertCommonImageProperties(_managedAccessReport, image);

			var backgroundImage = _targetReport.Report.Body.Style.BackgroundImage;
			// Page selection: 0=all,1=hide on first,2=hide on other,3=show on first only
			if (_managedAccessReport.PicturePages != 0) return;

			backgroundImage.Source = image.Source;
			backgroundImage.Value = image.Value;
			backgroundImage.MIMEType = image.MIMEType;
			if (!_managedAccessReport.PictureTiling)
			{
				backgroundImage.BackgroundRepeat = ExpressionInfo.FromString("NoRepeat");
			}
			Trace.WriteLine(Strings.WatermarkCopiedMessage);
		}

		/// <summary>
		/// Copies the page setting to the target report.
		/// </summary>
		private void CopyPageSettings()
		{
			AccessPrinter accessPrinter = null;
			try
			{
				accessPrinter = _managedAccessReport.OpenPrinter();
				// Lengths from Access are in twips, 1440 to the inch.
				_targetReport.Report.TopMargin = Length.FromTwips(accessPrinter.TopMargin, Length.Unit.Inches);
				_targetReport.Report.BottomMargin = Length.FromTwips(accessPrinter.BottomMargin, Length.Unit.Inches);
				_targetReport.Report.LeftMargin = Length.FromTwips(accessPrinter.LeftMargin, Length.Unit.Inches);
				_targetReport.Report.RightMargin = Length.FromTwips(accessPrinter.RightMargin, Length.Unit.Inches);

				if (!_isFpl)
				{
					_targetReport.Report.Body.Columns = Convert.ToInt32(accessPrinter.ColumnCount);
					_targetReport.Report.Body.ColumnSpacing = Length.FromTwips(accessPrinter.ColumnSpacing, Length.Unit.Inches);
				}

				Length reportWidth = Length.FromTwips(_managedAccessReport.Width, Length.Unit.Inches);
				// A printer set to a non-default size uses the column width as the report width
				// instead of the report's own width.
				if (!accessPrinter.IsDefaultSize)
				{
					reportWidth = Length.FromTwips(accessPrinter.ColumnWidth, Length.Unit.Inches);
				}
				_targetReport.Report.Width = reportWidth;
				ConvertPaperSize(accessPrinter.PaperSize);

				Trace.WriteLine(Strings.PageSettingsCopiedMessage);
			}
			catch
			{
				Trace.TraceError(Strings.PrinterInaccessibleMessage);
				_targetReport.Report.Width = new Length("6.5in");
			}
			finally
			{
				if (accessPrinter != null) accessPrinter.Dispose();
			}
		}

		/// <summary>
		/// Copies a page header or footer.
		/// </summary>
		private void CopyPageHeaderFooter(SectionIndex sectionIndex)
		{
			_inPageHeaderFooterMode = true;
			using (var accessPageHeaderFooter = _managedAccessReport.OpenSection(sectionIndex))
			{
				var pageHeaderFooter = (sectionIndex == SectionIndex.PageHeader) ? _targetReport.Report.PageHeader : _targetReport.Report.PageFooter;
				pageHeaderFooter.Height = Length.FromTwips(accessPageHeaderFooter.Height, Length.Unit.Inches);
				pageHeaderFooter.Style.BackgroundColor = ConvertColor(accessPageHeaderFooter.BackColor);
				using (var controls = _managedAccessReport.OpenControlCollection())
				{
					CopyControls(controls, pageHeaderFooter.ReportItems, sectionIndex, "");
				}
			}
			_inPageHeaderFooterMode = false;
		}

		/// <summary>
		/// Copies a page header or footer for the banded list.
		/// </summary>
		private void CopyPageHeaderFooterBL(SectionIndex sectionIndex)
		{
			_inPageHeaderFooterMode = true;
			using (var accessPageHeaderFooter = _managedAccessReport.OpenSection(sectionIndex))
			{
				PageHeaderFooter pageHeaderFooter;
				if (sectionIndex == SectionIndex.PageHeader)
				{
					_targetReport.Report.PageHeader = new PageHeaderFooter();
					pageHeaderFooter = _targetReport.Report.PageHeader;
				}
				else
				{
					_targetReport.Report.PageFooter = new PageHeaderFooter();
					pageHeaderFooter = _targetReport.Report.PageFooter;
				}

				pageHeaderFooter.Height = Length.FromTwips(accessPageHeaderFooter.Height, Length.Unit.Inches);
				pageHeaderFooter.Style.BackgroundColor = ConvertColor(accessPageHeaderFooter.BackColor);
				using (var controls = _managedAccessReport.OpenControlCollection())
				{
					CopyControls(controls, pageHeaderFooter.ReportItems, sectionIndex, "");
				}
			}
			_inPageHeaderFooterMode = false;
		}

		/// <summary>
		/// Copies a header or footer.
		/// </summary>
		private float CopyHeaderFooter(Container parentRect, SectionIndex sectionIndex, string groupListName)
		{
			float height;
			using (var accessHeaderFooter = _managedAccessReport.OpenSection(sectionIndex))
			{
				// Repeating group headers need the detail section's name, which is recorded here
				// when it is not yet known.
				if (sectionIndex.IsGroupHeader && accessHeaderFooter.RepeatSection && string.IsNullOrEmpty(_detailSectionName))
				{
					using (var detailSection = _managedAccessReport.OpenSection(SectionIndex.Detail))
					{
						_detailSectionName = detailSection.Name;
					}
				}

				height = ConvertCommonSectionProperties(accessHeaderFooter, parentRect);
				ConvertForceNewPageRect(accessHeaderFooter.ForceNewPage, parentRect);

				using (var controls = _managedAccessReport.OpenControlCollection())
				{
					CopyControls(controls, parentRect.ReportItems, sectionIndex, groupListName);
				}
			}
			return height;
		}

		/// <summary>
		/// Copies a header or footer for the banded list.
		/// </summary>
		private void CopyHeaderFooterBL(Band parentBand, SectionIndex sectionIndex, string groupListName)
		{
			using (var accessHeaderFooter = _managedAccessReport.OpenSection(sectionIndex))
			{
				if (sectionIndex.IsGroupHeader)
				{
					// Group header bands are header/footer bands, which is why they can repeat on
					// each new page.
					var headerBand = (HeaderFooterBand)parentBand;
					headerBand.RepeatOnNewPage = accessHeaderFooter.RepeatSection; // section - repeat header
				}

				ConvertCommonSectionPropertiesBL(accessHeaderFooter, parentBand);
				ConvertForceNewPageBL(accessHeaderFooter.ForceNewPage, parentBand);
				parentBand.KeepTogether = accessHeaderFooter.KeepTogether;

				using (var controls = _managedAccessReport.OpenControlCollection())
				{
					CopyControls(controls, parentBand.ReportItems, sectionIndex, groupListName, sectionIndex == SectionIndex.Detail ? Progress : null);
				}
			}
		}

		/// <summary>
		/// Copies a detail.
		/// </summary>
		private float CopyDetail(List parentList, string groupListName)
		{
			float height;
			using (var accessHeaderFooter = _managedAccessReport.OpenSection(SectionIndex.Detail))
			{
				_detailSectionName = accessHeaderFooter.Name;
				height = ConvertCommonSectionProperties(accessHeaderFooter, parentList);
				ConvertForceNewPageList(accessHeaderFooter.ForceNewPage, parentList);
				using (var controls = _managedAccessReport.OpenControlCollection())
				{
					CopyControls(controls, parentList.ReportItems, SectionIndex.Detail, groupListName, Progress);
				}
				parentList.KeepTogether = accessHeaderFooter.KeepTogether; // Section - keep together for each record/column
			}

			parentList.DataSetName = DATASET_NAME;

			return height;
		}

		/// <summary>
		/// [Obsolete] Copies the report recursively with the old methodology of nested lists.
		/// </summary>
		/// <param name="parentGroupList">Parent group list.</param>
		/// <param name="sectionIndex">Section index.</param>
		/// <returns>Height of group.</returns>
		private float RecursiveGroupCopy(List parentGroupList, SectionIndex sectionIndex)
		{
			float height = 0;
			int groupLevel = sectionIndex.GroupLevel;
			if (IsThereGroupLevel(groupLevel))
			{
				string controlSource;
				bool sortOrder;
				int groupOn;
				long groupInterval;
				byte keepTogether;
				using (var groupLevel_ = _managedAccessReport.OpenGroupLevel(groupLevel))
				{
					controlSource = groupLevel_.ControlSource;
					sortOrder = groupLevel_.SortOrder;
					groupOn = groupLevel_.GroupOn;
					groupInterval = groupLevel_.GroupInterval;
					keepTogether = groupLevel_.KeepTogether;
				}

				// converted GroupLevels cannot have the same name
				string elementName = GROUP_NAME + groupLevel;
				string groupListName = GROUP_LIST_NAME + elementName;
				parentGroupList.Name = groupListName;
				parentGroupList.DataSetName = DATASET_NAME;
				parentGroupList.Grouping.Name = elementName + GROUPING_NAME;

				var sortBy = new SortBy
				{
					SortExpression = ConvertToExpression(controlSource, 0, ""),
					Direction = (sortOrder ? SortByDirection.Descending : SortByDirection.Ascending)
				};
				parentGroupList.Sorting.Add(sortBy);

				if (keepTogether == 1) // Group Header - keep together on one page
				{
					parentGroupList.KeepTogether = true;
				}

				parentGroupList.Grouping.GroupExpressions.Add(ConvertToExpressionGroup(controlSource, groupOn, groupInterval));

				if (IsThereSection(sectionIndex)) // group header
				{
					var groupHeader = new Container();
					height += CopyHeaderFooter(groupHeader, sectionIndex, groupListName);
					parentGroupList.ReportItems.Add(groupHeader);
				}

				// copy the child level
				if (IsThereGroupLevel(groupLevel + 1))
				{
					// Nested lists are stacked by their Top offset, which grows by each part's
					// height in inches.
					var childGroupList = new List { Top = height.ToString(CultureInfo.InvariantCulture) + INCHES };
					height += RecursiveGroupCopy(childGroupList, sectionIndex.NextGroupHeaderFooter);
					parentGroupList.ReportItems.Add(childGroupList);
				}
				else if (IsThereSection(SectionIndex.Detail)) // detail
				{
					var detail = new List { Top = height.ToString(CultureInfo.InvariantCulture) + INCHES };
					var detailForAssignment = detail;
					height += CopyDetail(detailForAssignment, groupListName);
					parentGroupList.ReportItems.Add(detail);
				}

				// group footer
				var groupFooterIndex = sectionIndex.NextSection;
				if (IsThereSection(groupFooterIndex)) 
				{
					var groupFooter = new Container { Top = height.ToString(CultureInfo.InvariantCulture) + INCHES };
					var groupFooterForAssignment = groupFooter;
					height += CopyHeaderFooter(groupFooterForAssignment, groupFooterIndex, groupListName);
					parentGroupList.ReportItems.Add(groupFooter);
				}
			}
			else if ((groupLevel == 0) && IsThereSection(SectionIndex.Detail)) // detail
			{
				height += CopyDetail(parentGroupList, "");
			}
			// Unlike the Top values above, the height is formatted with the current culture.
			parentGroupList.Height = (height.ToString() + INCHES);
			return height;
		}

		/// <summary>
		/// Copies the report recursively for the Banded List.
		/// </summary>
		/// <param name="parentGroup">Parent group.</param>
		/// <param name="sectionIndex">Section index.</param>
		private void RecursiveGroupCopyBL(Group parentGroup, SectionIndex sectionIndex)
		{
			int groupLevel = sectionIndex.GroupLevel;
			if (IsThereGroupLevel(groupLevel))
			{
				string controlSource;
				bool sortOrder;
				int groupOn;
				long groupInterval;
				byte keepTogether;
				using (var groupLevel_ = _managedAccessReport.OpenGroupLevel(groupLevel))
				{
					controlSource = groupLevel_.ControlSource;
					sortOrder = groupLevel_.SortOrder;
					groupOn = groupLevel_.GroupOn;
					groupInterval = groupLevel_.GroupInterval;
					keepTogether = groupLevel_.KeepTogether;
				}

				// converted GroupLevels cannot have the same name
				string elementName = GROUP_NAME + groupLevel;
				string groupListName = GROUP_LIST_NAME + elementName;
				parentGroup.Name = groupListName;

				// SortOrder true means descending.
				var sortBy = new SortBy
				{
					SortExpression = ConvertToExpression(controlSource, 0, ""),
					Direction = (sortOrder ? SortByDirection.Descending : SortByDirection.Ascending)
				};
				parentGroup.Sorting.Add(sortBy);

				// A KeepTogether value of 1 keeps the whole group on one page. Other values are
				// not carried over.
				if (keepTogether == 1) // Group Header - keep together on one page
				{
					parentGroup.KeepTogether = true;
				}

				parentGroup.GroupExpression = ConvertToExpressionGroup(controlSource, groupOn, groupInterval);

				if (IsThereSection(sectionIndex)) // group header
				{
					CopyHeaderFooterBL(parentGroup.Header, sectionIndex, groupListName);
				}

				// copy the child level
				if (IsThereGroupLevel(groupLevel + 1))
				{
					_bandedList.Groups.Add(new Group());
					// Each level appends exactly one group, so the group for level n + 1 is at
					// index n + 1.
					RecursiveGroupCopyBL(_bandedList.Groups[groupLevel + 1], sectionIndex.NextGroupHeaderFooter);
				}
				else if (IsThereSection(SectionIndex.Detail)) // detail
				{
					CopyHeaderFooterBL(_bandedList.Detail, SectionIndex.Detail, groupListName);
				}

				// group footer
				var groupFooterIndex = sectionIndex.NextSection;
				if (IsThereSection(groupFooterIndex))
				{
					CopyHeaderFooterBL(parentGroup.Footer, groupFooterIndex, groupListName);
				}
			}
			else if ((groupLevel == 0) && IsThereSection(SectionIndex.Detail)) // detail
			{
				CopyHeaderFooterBL(_bandedList.Detail, SectionIndex.Detail, "");
			}
		}

		/// <summary>
		/// Copies controls.
		/// </summary>
		/// <param name="controlsAccess">The controls of the current section.</param>
		/// <param name="controlsTarget">The controls to copy in target report section.</param>
		/// <param name="sectionIndex">Section index.</param>
		/// <param name="groupListName">The name of the current list.</param>
		private void CopyControls(AccessControlCollection controlsAccess, ReportItemCollection controlsTarget, SectionIndex sectionIndex, string groupListName)
		{
			CopyControls(controlsAccess, controlsTarget, sectionIndex, groupListName, null);
		}

		/// <summary>
		/// Copies controls.
		/// </summary>
		/// <param name="controlsAccess">The controls of the current section.</param>
		/// <param name="controlsTarget">The controls to copy in target report section.</param>
		/// <param name="sectionIndex">Section index.</param>
		/// <param name="groupListName">The name of the current list.</param>
		/// <param name="progress">Callback reporting progress in percent; returning false while collecting the control names aborts the import.</param>
		private void CopyControls(AccessControlCollection controlsAccess, ReportItemCollection controlsTarget, SectionIndex sectionIndex, string groupListName, Func<int, bool> progress)
		{
			// In the first call, total is doubled so progress spans both the registration pass and
			// the copy pass. Example: 50 controls give total 100, with the first pass reporting
			// 0-49% and the second 50-99%.
			int total = controlsAccess.Count;
			int current = 0;
			if (progress != null)
			{
				progress.Invoke(0);
			}

			// Global Object Collection (where control went, ReportItems or Parameters or something else)
			if (!_controlsAdded) // first time
			{
				total += controlsAccess.Count;
				foreach (AccessControlBase control in controlsAccess)
				{
					// Names already taken, usually by data fields, go to the supplement instead,
					// so page headers and footers can still resolve them as controls.
					if (!_globalObjectCollection.ContainsKey(control.Name))
					{
						_globalObjectCollection.Add(control.Name, "ReportItems");
					}
					else
					{
						_pageHeaderFooterObjectSuppliment.Add(control.Name, "ReportItems");
					}
					if (progress != null)
					{
						// Only in this registration pass does a false return from the callback
						// stop the import.
						if (!progress.Invoke(current++ * 100 / total))
						{
							throw new AccessImportException(Strings.ImportAbortedException);
						}
					}
				}
			}
			_controlsAdded = true;

			// iterate through the control collection for this specified section
			foreach (AccessControlBase control in controlsAccess)
			{
				// The collection holds the controls of every section, so only those in the
				// requested section are copied here.
				if (control.Section == sectionIndex)
				{
					if (control is AccessTextbox)
					{
						// textbox
						controlsTarget.Add(CreateRdlTextbox(control as AccessTextbox, groupListName));
					}
					else if (control is AccessCheckbox)
					{
						// checkbox
						controlsTarget.Add(CreateRdlCheckbox(control as AccessCheckbox));
					}
					else if (control is AccessLabel)
					{
						// label
						controlsTarget.Add(CreateRdlLabel(control as AccessLabel));
					}
					else if (control is AccessLine)
					{
						// line
						controlsTarget.Add(CreateRdlLine(control as AccessLine));
					}
					else if (control is AccessRectangle)
					{
						// rectangle
						controlsTarget.Add(CreateRdlRectangle(control as AccessRectangle));
					}
					else if (control is AccessEmbeddedImage)
					{
						// embedded image (not bound)
						controlsTarget.Add(CreateRdlEmbeddedImage(control as AccessEmbeddedImage));
					}
					else if (control is AccessSubreport)
					{
						// subreport
						// in case of Fixed Page Layouts the subreport is reported as not supported
						if (!_isFpl)
						{
							controlsTarget.Add(CreateRdlSubreport(control as AccessSubreport));
						}
						else
						{
							Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, control.GetType().FullName));
						}
					}
					else if (control is AccessPagebreak)
					{
						// pagebreak
						controlsTarget.Add(CreateRdlPagebreak(control as AccessPagebreak));
					}
					else if (control is AccessUnsupportedControl)
					{
						Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, (control as AccessUnsupportedControl).AccessItemName));
					}
					else
					{
						Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, control != null ? control.GetType().FullName : "null"));
					}
				}
				if (progress != null)
				{
					progress.Invoke(current++ * 100 / total);
				}
			}
		}

		private CheckBox CreateRdlCheckbox(AccessCheckbox accessTextbox)
		{
			var checkBox = new CheckBox();
			ConvertCommonControlProperties(accessTextbox, checkBox);
			checkBox.Checked = ExpressionInfo.FromString(accessTextbox.ControlSource);

			// for now set the ZIndex to 20 because this way it looks better (but this part of the code is in
			// cases not written yet if there is no background color checkbox)
			checkBox.ZIndex = 20;

			return checkBox;
		}

		private TextBox CreateRdlTextbox(AccessTextbox accessTextbox, string groupListName)
		{
			var textbox = CreateTextControl(accessTextbox);
			textbox.CanGrow = accessTextbox.CanGrow;
			textbox.CanShrink = accessTextbox.CanShrink; // Only true if not at page bottom (MS Access specific)
			textbox.Style.Format = ExpressionInfo.FromString(ConvertFormat(accessTextbox.ControlSource,
				accessTextbox.Format, accessTextbox.DecimalPlaces));
			textbox.Value = ConvertToExpression(accessTextbox.ControlSource, accessTextbox.RunningSum, groupListName);

			return textbox;
		}

		private static TextBox CreateRdlLabel(AccessLabel accessLabel)
		{
			var textbox = CreateTextControl(accessLabel);
			textbox.Value = ExpressionInfo.FromString(accessLabel.Caption);
			return textbox;
		}

		private static TextBox CreateTextControl(AccessTextControlBase accessTextControl)
		{
			var textbox = new TextBox();
			ConvertCommonControlProperties(accessTextControl, textbox);

			textbox.Style.TextAlign = ConvertTextAlign(accessTextControl.TextAlign);
			textbox.Style.FontFamily = ExpressionInfo.FromString(accessTextControl.FontName);
			textbox.Style.FontSize = ExpressionInfo.FromString(accessTextControl.FontSize.ToString(CultureInfo.InvariantCulture) + "pt");
			textbox.Style.FontWeight = ExpressionInfo.FromString(accessTextControl.FontWeight.ToString());
			if (accessTextControl.FontItalic)
			{
				textbox.Style.FontStyle = ExpressionInfo.FromString("Italic");
			}
			if (accessTextControl.FontUnderline)
			{
				textbox.Style.TextDecoration = ExpressionInfo.FromString("Underline");
			}
			textbox.Style.Color = ConvertColor(accessTextControl.ForeColor);

			if (accessTextControl.Vertical)
			{
				textbox.Style.WritingMode = ExpressionInfo.FromString("tb-rl");
			}
			// for now set the ZIndex to 20 because this way it looks better (but this part of the code is in
			// cases not written yet if there is no background color)
			textbox.ZIndex = 20;

			return textbox;
		}

		private static Line CreateRdlLine(AccessLine lineAccess)
		{
			var lineTarget = new Line();
			ConvertCommonControlProperties(lineAccess, lineTarget);
			if (lineAccess.LineSlant)
			{
				// A slanted line is flipped by moving Top to the bottom edge and giving it a
				// negative height. Example: Top 1in with Height 0.5in becomes Top 1.5in with
				// Height -0.5in.
				lineTarget.Top += lineTarget.Height;
				lineTarget.Height = new Length(ZERO_INCHES) - lineTarget.Height;
			}
			// for now set the ZIndex to 20 because this way it looks better (but this part of the code is in
			// cases not written yet if there is no background color rectangle)
			lineTarget.ZIndex = 20;
			return lineTarget;
		}

		private static Container CreateRdlRectangle(AccessRectangle accessRectangle)
		{
			var rectangleTarget = new Container();
			ConvertCommonControlProperties(accessRectangle, rectangleTarget);
			rectangleTarget.ZIndex = 0;
			return rectangleTarget;
		}

		private Image CreateRdlEmbeddedImage(AccessEmbeddedImage accessImage)
		{
			var image = new Image();
			ConvertCommonControlProperties(accessImage, image);
			ConvertCommonImageProperties(accessImage, image);
			image.ZIndex = 10;
			return image;
		}

		private static Container CreateRdlPagebreak(AccessPagebreak accessPagebreak)
		{
			var container = new Container();
			ConvertCommonControlProperties(accessPagebreak, container);
			// A page break becomes an empty, zero-width container that breaks the page after
			// itself.
			container.Width = Length.Empty;
			container.PageBreakAtEnd = true;
			return container;
		}

		private static Subreport CreateRdlSubreport(AccessSubreport accessSubreport)
		{
			var subreport = new Subreport();
			ConvertCommonControlProperties(accessSubreport, subreport);
			// Only the part after the last dot is kept. Example: "Report.Sub1" gives "Sub1". A
			// name with no dot is kept whole.
			int dotIndex = accessSubreport.SourceObjectName.LastIndexOf(".");
			subreport.ReportName = accessSubreport.SourceObjectName.Substring(dotIndex + 1);
			subreport.ZIndex = 20; // For some reason subreports still need to be brought forwards
			return subreport;
		}

		#endregion
		#region Helper methods

		/// <summary>
		/// Creates a data source and a data set for the RDL report based on the record source parameter.
		/// </summary>
		/// <param name="recordSource">Record source from the Access file.</param>
		/// <param name="databaseFile">Database file.</param>
		private void CopyDataInfo(string recordSource, FileInfo databaseFile)
		{
			// data source
			var dataSource = new DataSource { Name = DATASOURCE_NAME };
			dataSource.ConnectionProperties.DataProvider = DATA_PROVIDER;
			string connectionString = IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString(connectionString + databaseFile.FullName);
			_targetReport.Report.DataSources.Add(dataSource);

			// data set
			var dataSet = new DataSet { Name = DATASET_NAME };
			dataSet.Query.DataSourceName = DATASOURCE_NAME;
			dataSet.Query.CommandText = ExpressionInfo.FromString(recordSource);

			_globalObjectCollection = GetFieldNames(dataSet, recordSource, databaseFile);
			_pageHeaderFooterObjectSuppliment = new StringDictionary();
			_targetReport.Report.DataSets.Add(dataSet);
		}

		private void SetPageHeaderFooterVisibility()
		{
			if (_targetReport.Report.PageHeader != null)
			{
				ConvertPageHeaderFooterVisibility(_targetReport.Report.PageHeader, _managedAccessReport.PageHeader);
			}
			if (_targetReport.Report.PageFooter != null)
			{
				ConvertPageHeaderFooterVisibility(_targetReport.Report.PageFooter, _managedAccessReport.PageFooter);
			}
		}

		private static bool IsAccess2007File(FileSystemInfo info)
		{
			return info.Extension.ToLower(CultureInfo.InvariantCulture).Equals(".accdb");
		}

		private static float ConvertCommonSectionProperties(AccessSection section, ReportItem targetControl)
		{
			targetControl.Name = RemoveInvalidNameCharacters(section.Name);
			ConvertRdlStyle(section, targetControl.Style);
			targetControl.Visibility.Hidden = ConvertVisibleToExpression(section.Visible);

			targetControl.Style.BackgroundColor = ConvertColor(section.BackColor);			
			targetControl.Height = Length.FromTwips(section.Height, Length.Unit.Inches);
			return targetControl.Height.ToInches();
		}

		private static float ConvertCommonSectionPropertiesBL(AccessSection section, Band targetBand)
		{
			targetBand.Height = Length.FromTwips(section.Height, Length.Unit.Inches);
			return targetBand.Height.ToInches();
		}

		private static void ConvertCommonControlProperties(AccessControlBase accessControl, ReportItem targetControl)
		{
			targetControl.Name = RemoveInvalidNameCharacters(accessControl.Name);
			ConvertRdlStyle(accessControl, targetControl.Style);

			targetControl.Visibility.Hidden = ConvertVisibleToExpression(accessControl.Visible);

			var accessBackgroundControl = accessControl as AccessBackgroundControlBase;
			// A BackStyle of 1 means a normal background. Other back styles leave the background
			// color unset.
			if (accessBackgroundControl != null && accessBackgroundControl.BackStyle == 1) // only normal back color
			{
				targetControl.Style.BackgroundColor = ConvertColor(accessBackgroundControl.BackColor);
			}

			targetControl.Left = Length.FromTwips(accessControl.Left, Length.Unit.Inches);
			targetControl.Top = Length.FromTwips(accessControl.Top, Length.Unit.Inches);
			targetControl.Width = Length.FromTwips(accessControl.Width, Length.Unit.Inches);
			targetControl.Height = Length.FromTwips(accessControl.Height, Length.Unit.Inches);
		}

		private void ConvertCommonImageProperties(IAccessImage accessImage, Image targetImage)
		{
			targetImage.Sizing = MapSizeMode(accessImage.SizeMode);
			// Check for embedded image
			var path = accessImage.Picture as string;

			if (string.IsNullOrEmpty(path)) // image is embedded
			{
				// Embedded pictures are exported once per conversion into a temporary folder named
				// by the current ticks, and the later images reuse that folder.
				System.Drawing.Image image = null;
				try
				{
					if (_imageDirectory == null)
					{
						_imageDirectory = new DirectoryInfo(Path.GetTempPath() + DateTime.Now.Ticks.ToString());
						_accessDataBase.ExportXml(_reportName, _imageDirectory);
					}
					var rdlEmbeddedImage = new EmbeddedImage();

					// The export is expected to have written <image name>.bmp into that folder.
					image = System.Drawing.Image.FromFile(string.Format(CultureInfo.InvariantCulture, @"{0}\{1}.bmp", _imageDirectory.FullName, targetImage.Name));
					var stream = new MemoryStream();
					image.Save(stream, ImageFormat.Bmp);
					rdlEmbeddedImage.ImageData = Convert.ToBase64String(stream.ToArray());
					rdlEmbeddedImage.MIMEType = "image/bmp";
					string imageName = RemoveInvalidNameCharacters(targetImage.Name);
					rdlEmbeddedImage.Name = (string)ExpressionInfo.FromString(imageName);

					_targetReport.Report.EmbeddedImages.Add(rdlEmbeddedImage);
					targetImage.Value = ExpressionInfo.FromString(imageName);
					targetImage.Source = ImageSource.Embedded;
					targetImage.MIMEType = ExpressionInfo.FromString(rdlEmbeddedImage.MIMEType);
				}
				// This occurs when the bmp image export fails
				catch (COMException)
				{
					Trace.WriteLine(string.Format(Strings.ImageInformationException, targetImage.Name));
					targetImage.Value = ExpressionInfo.FromString("null");
				}
				// When the image try is successful, but the image has bad information
				catch (OutOfMemoryException e)
				{
					throw new AccessImportException(string.Format(Strings.IncompatibleFormatException, targetImage.Name), e.InnerException);
				}
				// In the unlikely event that something happens with the permissions causing AccessToXml to return
				// a bad filename address
				catch (FileNotFoundException e)
				{
					Console.WriteLine(new AccessImportException(string.Format(Strings.BmpNotFoundException, targetImage.Name), e.InnerException).Message);
				}
				finally
				{
					if (image != null) image.Dispose();
				}
			}
			else // image is bound to a file or a file is used as a watermark
			{
				// A picture that comes from a file becomes a quoted constant expression holding
				// its path.
				targetImage.Value = ExpressionInfo.FromString(string.Format(CultureInfo.InvariantCulture, "=\"{0}\"", path));
			}
		}
		private static void ConvertPageHeaderFooterVisibility(PageHeaderFooter currentPageHeaderFooter, byte pageHeaderFooterVisibility)
		{
			// Settings: 0 = all pages, 1 = not with the report header, 2 = not with the report
			// footer, 3 = neither. Only the first and last page flags exist, so values between can
			// only be approximated.
			switch (pageHeaderFooterVisibility)
			{
				case 1:
					currentPageHeaderFooter.PrintOnLastPage = true;
					break;
				case 2:
					currentPageHeaderFooter.PrintOnFirstPage = true;
					break;
				case 3:
					break;
				default:
					currentPageHeaderFooter.PrintOnFirstPage = true;
					currentPageHeaderFooter.PrintOnLastPage = true;
					break;
			}
			// 0 = All pages, 1 = Not with report header, 2 = Not with report footer, 3 = Neither
			// this assumes that Pages are either "on" or "off", meaning we cannot do something like
			// "All pages except the first page".
		}

		/// <summary>
		/// Creates an valid name from the source string.
		/// </summary>
		/// <param name="sourceString">String to insert.</param>
		/// <returns>Valid name.</returns>
		private static string RemoveInvalidNameCharacters(string sourceString)
		{
			// Code to remove leading numbers from name
			var rx = new Regex(@"
							[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*", RegexOptions.IgnorePatternWhitespace);
			string result = rx.Match(sourceString).ToString();

			// Code to replace invalid characters
			// Replaces any characters that are not found in the unicode definition of Letter. Note: this string is case
			// sensitive. Also, the digits are allowed here as well as underscores.
			rx = new Regex(@"
					[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]", RegexOptions.IgnorePatternWhitespace);
			return rx.Replace(result, "_");
		}

		/// <summary>
		/// A group level counts as present when it can be opened. A wrapper exception means it does
		/// not exist.
		/// </summary>
		private bool IsThereGroupLevel(int groupLevel)
		{
			AccessGroupLevel level = null;
			try
			{
				level = _managedAccessReport.OpenGroupLevel(groupLevel);
				return true;
			}
			catch (AccessWrapperException)
			{
				return false;
			}
			finally
			{
				if (level != null)
				{
					level.Dispose();
				}
			}
		}

		/// <summary>
		/// A section counts as present when it can be opened. A wrapper exception means it does not
		/// exist.
		/// </summary>
		private bool IsThereSection(SectionIndex sectionIndex)
		{
			AccessSection section = null;
			try
			{
				section = _managedAccessReport.OpenSection(sectionIndex);
				return true;
			}
			catch (AccessWrapperException)
			{
				return false;
			}
			finally
			{
				if (section != null)
				{
					section.Dispose();
				}
			}
		}

		/// <summary>
		/// Gets database field names using OLE DB.
		/// </summary>
		/// <param name="dataSet">Target dataset.</param>
		/// <param name="recordSource">The record source.</param>
		/// <param name="databaseFile">Database file.</param>
		/// <returns>Hash table with field names.</returns>
		private static StringDictionary GetFieldNames(DataSet dataSet, string recordSource, FileInfo databaseFile)
		{
			string connectionString = IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
			connectionString += databaseFile.FullName;

			StringDictionary objectCollection = null;
			try
			{
				objectCollection = new StringDictionary();
				using (var connection = new System.Data.OleDb.OleDbConnection(connectionString))
				{
					connection.Open();
					using (var adoCommand = new System.Data.OleDb.OleDbCommand(recordSource, connection))
					{
						// SchemaOnly reads only the column layout, so no data rows are fetched.
						using (var reader = adoCommand.ExecuteReader(System.Data.CommandBehavior.SchemaOnly))
						{
							var schemaTable = reader.GetSchemaTable();
							if (schemaTable == null)
							{
								Trace.WriteLine(Strings.DataSourceSchemaEmptyMessage);
								return objectCollection;
							}

							foreach (System.Data.DataRow row in schemaTable.Rows)
							{
								string columnName = Convert.ToString(row["ColumnName"]);
								// Repeated column names get only one Field, which keeps the
								// dictionary keys unique.
								if (!objectCollection.ContainsKey(columnName))
								{
									dataSet.Fields.Add(new Field(RemoveInvalidNameCharacters(columnName), columnName, null));
									objectCollection.Add(columnName, "Fields");
								}
							}
						}
					}
				}
				Trace.WriteLine(string.Format(Strings.DataSourceFieldsImportedMessage, objectCollection.Count));
			}
			catch (System.Data.OleDb.OleDbException e)
			{
				Trace.TraceError(e.Message);
			}
			catch (InvalidOperationException e)
			{
				Trace.TraceError(e.Message);
			}
			return objectCollection;
		}

		private static void ConvertRdlStyle(AccessCommonBase accessVisualElement, Style targetStyle)
		{
			byte borderStyle = 0;
			byte borderWidth = 1;
			int borderColor = 0;
			var visualValuesWithBorders = accessVisualElement as AccessControlBase;
			if (visualValuesWithBorders != null)
			{
				borderStyle = visualValuesWithBorders.BorderStyle;
				borderWidth = visualValuesWithBorders.BorderWidth;
				borderColor = visualValuesWithBorders.BorderColor;
			}

			bool hasSpecialEffects;
			// A special effect replaces the normal border with a light grey 2pt 3D style.
			targetStyle.BorderStyle.Default = MapBorderStyle(borderStyle, accessVisualElement.SpecialEffect,
				out hasSpecialEffects);
			Length borderWidthLength;
			if (hasSpecialEffects)
			{
				targetStyle.BorderColor.Default = ExpressionInfo.FromString("LightGrey");
				targetStyle.BorderWidth.Default = ExpressionInfo.FromString("2pt");
				borderWidthLength = "2pt";
			}
			else
			{
				targetStyle.BorderColor.Default = ConvertColor(borderColor);
				// A width of 0 means a hairline and is written as 0.25pt. Other widths are written
				// as that many points.
				if (borderWidth == 0)
				{
					targetStyle.BorderWidth.Default = ExpressionInfo.FromString(".25pt");
					borderWidthLength = "0.25pt";
				}
				else
				{
					targetStyle.BorderWidth.Default = ExpressionInfo.FromString(Convert.ToString(borderWidth, CultureInfo.InvariantCulture) + "pt");
					borderWidthLength = Convert.ToString(borderWidth, CultureInfo.InvariantCulture) + "pt";
				}
			}

			var textControl = accessVisualElement as AccessTextControlBase;
			if (textControl != null)
			{
				Length topMarginLength = Length.FromTwips(textControl.TopMargin, Length.Unit.Inches);
				Length bottomMarginLength = Length.FromTwips(textControl.BottomMargin, Length.Unit.Inches);
				Length leftMarginLength = Length.FromTwips(textControl.LeftMargin, Length.Unit.Inches);
				Length rightMarginLength = Length.FromTwips(textControl.RightMargin, Length.Unit.Inches);
				// The text padding starts from the border width minus 2pt and never drops below
				// 1pt. Each side then takes the larger of this and the control's own margin.
				// Example: a 3pt border gives 1pt, and a 60-twip (3pt) top margin beats it, so
				// PaddingTop becomes 3pt.
				Length rtfPaddingLength = borderWidthLength - "2pt";
				if (rtfPaddingLength < ONE_POINT)
				{
					rtfPaddingLength = ONE_POINT;
				}

				targetStyle.PaddingTop = ((rtfPaddingLength >= topMarginLength) ?
					ExpressionInfo.FromString(rtfPaddingLength.ToString()) : ExpressionInfo.FromString(topMarginLength.ToString()));
				targetStyle.PaddingBottom = ((rtfPaddingLength >= bottomMarginLength) ?
					ExpressionInfo.FromString(rtfPaddingLength.ToString()) : ExpressionInfo.FromString(bottomMarginLength.ToString()));
				targetStyle.PaddingLeft = ((rtfPaddingLength >= leftMarginLength) ?
					ExpressionInfo.FromString(rtfPaddingLength.ToString()) : ExpressionInfo.FromString(leftMarginLength.ToString()));
				if (rtfPaddingLength >= rightMarginLength)
				{
					targetStyle.PaddingRight = ExpressionInfo.FromString(rtfPaddingLength.ToString());
				}
				else
				{
					targetStyle.PaddingRight = ExpressionInfo.FromString(rightMarginLength.ToString());
				}
			}
		}

		private static ExpressionInfo MapBorderStyle(byte borderStyle, byte specialEffect, out bool hasSpecialEffects)
		{
			hasSpecialEffects = false;
			string resultBorderStyle;
			switch (specialEffect)
			{
				// A special effect of 0 means a flat border, so the border style decides the
				// result. Dash and dot variants are merged into Dashed and Dotted.
				case 0:
					// QuaveRen has more possible values than Microsoft Access here so no match occurs
					switch (borderStyle)
					{
						case 0:
							resultBorderStyle = "None";
							break;
						case 1:
							resultBorderStyle = "Solid";
							break;
						case 2:
						case 3:
							resultBorderStyle = "Dashed";
							break;
						case 4:
						case 5:
						case 6:
						case 7:
							resultBorderStyle = "Dotted";
							break;
						default:
							resultBorderStyle = "Solid";
							break;
					}
					break;
				case 1:
					resultBorderStyle = "Outset";
					hasSpecialEffects = true;
					break;
				case 2:
					resultBorderStyle = "Inset";
					hasSpecialEffects = true;
					break;
				case 3:
					resultBorderStyle = "Groove";
					hasSpecialEffects = true;
					break;
				default:
					resultBorderStyle = "None";
					hasSpecialEffects = true;
					break;
			}
			return ExpressionInfo.FromString(resultBorderStyle);
		}

		private static ImageSizing MapSizeMode(byte sizeMode)
		{
			switch (sizeMode)
			{
				// Stretch maps to Fit and Zoom to FitProportional. Any other mode becomes
				// AutoSize.
				case 0: // Clip
					return ImageSizing.Clip;
				case 1: // Stretch
					return ImageSizing.Fit;
				case 3: // Zoom
					return ImageSizing.FitProportional;
				default:
					return ImageSizing.AutoSize;
			}
		}

		/// <summary>
		/// Converts Access color to .NET color.
		/// </summary>
		/// <param name="color">Access color.</param>
		/// <returns>.NET color.</returns>
		private static ExpressionInfo ConvertColor(int color)
		{
			// OLE colors store blue in the high byte. A known color is written by name, and any
			// other color as #RRGGBB.
			if (ColorTranslator.FromOle(color).IsNamedColor)
			{
				return ExpressionInfo.FromString(ColorTranslator.FromOle(color).Name);
			}
			return ExpressionInfo.FromString(ColorTranslator.ToHtml(ColorTranslator.FromOle(color)));
		}

		private static ExpressionInfo ConvertVisibleToExpression(bool accessVisible)
		{
			// Access stores visibility while RDL stores hidden, so the value is inverted. Visible
			// true becomes "false".
			return ExpressionInfo.FromString((!accessVisible).ToString().ToLower(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Converts the format from MS Access format to RDL format.
		/// </summary>
		/// <param name="controlSource">Control source.</param>
		/// <param name="format">Name of display format.</param>
		/// <param name="decimalPlaces">Count of decimal places. 255 means auto.</param>
		/// <returns>RDL format.</returns>
		private static string ConvertFormat(string controlSource, string format, byte decimalPlaces)
		{
			string yesNoControl;
			bool needReturn = true;
			// This is done before the switch, so only the named formats match; custom formats keep
			// the MMM change.
			format = format.Replace("mmm", "MMM");
			switch (format)
			{
				case "General Date":
					// For General Date the pattern depends on the source: Date() shows a short
					// date, Time() shows a long time, and anything else shows the general pattern.
					if (controlSource.IndexOf("Date()") > -1)
					{
						return "d";
					}
					else if (controlSource.IndexOf("Time()") > -1)
					{
						return "T";
					}
					else
					{
						return "G";
					}
				case "Long Time":
					return "T";
				case "Medium Time":
					return "t";
				case "Short Time":
					return "HH:mm";
				case "Long Date":
					return "D";
				case "Medium Date":
					return "dd-MMM-yy";
				case "Short Date":
					return "d";
				case "General Number":
					format = "G";
					break;
				case "Currency":
					format = "C";
					break;
				case "Euro":
					return "€0.00";
				case "Fixed":
					format = "F";
					break;
				case "Standard":
					format = "N";
					break;
				case "Percent":
					format = "P";
					break;
				case "Scientific":
					format = "E";
					break;
				case "Yes/No":
					// Every '=' is removed so the source can be placed inside IIF as its
					// condition.
					yesNoControl = controlSource.Replace("=", "");
					return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"Yes\",\"No\")", yesNoControl);
				case "True/False":
					yesNoControl = controlSource.Replace("=", "");
					return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"True\",\"False\")", yesNoControl);
				case "On/Off":
					yesNoControl = controlSource.Replace("=", "");
					return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"On\",\"Off\")", yesNoControl);
				default:
					needReturn = false;
					break;
			}
			if (!needReturn)
			{
				// A decimalPlaces value of 255 means automatic, so the format is kept as it is.
				// For formats not named above, 0 gives "0" and 1-15 give "0." followed by that
				// many zeros (3 gives "0.000"). Other values give an empty format.
				if (decimalPlaces == 255)
				{
					return format;
				}
				else if (decimalPlaces == 0)
				{
					return "0";
				}
				else if (decimalPlaces > 0 && decimalPlaces < 16)
				{
					var sb = new StringBuilder("0.", 17);
					return sb.Append('0', decimalPlaces).ToString();
				}
			}
			else
			{
				if (decimalPlaces == 255)
				{
					return format;
				}
				// Named numeric formats take the count as a precision suffix. Example: Fixed with
				// 2 gives "F2".
				return format + decimalPlaces.ToString(CultureInfo.InvariantCulture);
			}
			return "";
		}

		/// <summary>
		/// Converts the column name to an RDL formatted expression.
		/// </summary>
		/// <param name="controlSource">Control source.</param>
		/// <param name="runningSum">Running sum type used in Access.</param>
		/// <param name="groupListName">Name of list.</param>
		/// <returns>Converted expression.</returns>
		private ExpressionInfo ConvertToExpression(string controlSource, byte runningSum, string groupListName)
		{
			// An empty control source skips the rewriting, and the regex pass below then finds
			// nothing to change.
			if (!string.IsNullOrEmpty(controlSource))
			{ 
				// RunningSum 0 means a plain value, 1 means a running sum within the group list,
				// and any other value means a running sum over the whole data set.
				if (runningSum == 0)
				{
					// A bare field name gets wrapped. Example: "Price" becomes
					// "=Fields!Price.Value". Sources that start with '=' are expressions and are
					// rewritten in place instead.
					if (controlSource[0] != '=')
					{
						controlSource = string.Format(CultureInfo.InvariantCulture, "=Fields!{0}.Value", controlSource);
					}
					else
					{
						ReplaceFields(ref controlSource);
					}
				}
				else if (runningSum == 1) // RunningSum per group
				{
					if (controlSource[0] != '=')
					{
						controlSource = string.Format(CultureInfo.InvariantCulture, "=RunningValue(Fields!{0}.Value, Sum, \"{1}\")", controlSource, groupListName);
					}
					else
					{
						ReplaceRunningFields(ref controlSource, groupListName);
					}
				}
				else // RunningSum overall
				{
					if (controlSource[0] != '=')
					{
						controlSource = string.Format(CultureInfo.InvariantCulture, "=RunningValue(Fields!{0}.Value, Sum, \"{1}\")", controlSource, DATASET_NAME);
					}
					else
					{
						ReplaceRunningFields(ref controlSource, DATASET_NAME);
					}
				}
			}

			// The lazy match stops at the first ".Value", so each Fields!X.Value reference is
			// captured on its own, even when the name contains non-ASCII characters.
			var regexp = new Regex(@"
				Fields\!			# Find the beginning keyword of 'Field!'
				(?<field>.+?)			# Grab all characters and name the word 'field'.  This allows for foreign characters
				\.Value					# Character reading ends at .Value", RegexOptions.IgnorePatternWhitespace);
			// Each field reference is classified and rewritten. A name that is neither a data
			// field nor a control becomes a report parameter.
			foreach (Match field in regexp.Matches(controlSource))
			{
				BuildParametersAndGlobalObjects(field, ref controlSource);
			}

			return ExpressionInfo.FromString(controlSource);
		}

		/// <summary>
		/// Decides whether a referenced name is a data field, a control or a parameter, and
		/// rewrites the reference to match. Names that were never registered are added as
		/// parameters the first time they are seen.
		/// </summary>
		private void BuildParametersAndGlobalObjects(Match field, ref string controlSource)
		{
			string fieldName = field.Groups["field"].ToString();
			if (!_globalObjectCollection.ContainsKey(fieldName))
			{
				_globalObjectCollection.Add(fieldName, "Parameters");
				string parameterName = RemoveInvalidNameCharacters(fieldName);
				// Parameter names are wrapped as P_<name>_. Example: "Start Date" becomes
				// "P_Start_Date_".
				parameterName = string.Format(CultureInfo.InvariantCulture, "P_{0}_", parameterName);
				var parameter = new ReportParameter { Name = parameterName, Nullable = true, Prompt = fieldName };
				_targetReport.Report.ReportParameters.Add(parameter);
				// The query parameter keeps the raw name with an '@' prefix and takes its value
				// from the report parameter.
				var item = new QueryParameter { Name = "@" + fieldName, Value = ExpressionInfo.FromString(string.Format(CultureInfo.CurrentCulture, "=Parameters!{0}.Value", parameterName)) };
				// The first added query parameter also sets the data source name on the query.
				if (_targetReport.Report.DataSets[0].Query.QueryParameters.Count == 0)
				{
					_targetReport.Report.DataSets[0].Query.DataSourceName = DATASOURCE_NAME;
				}
				_targetReport.Report.DataSets[0].Query.QueryParameters.Add(item);
				_parameters.Add(fieldName, parameterName);
			}
			// In a page header or footer, a control whose name duplicates a data field also counts
			// as a control, through the supplement dictionary.
			if (_globalObjectCollection[fieldName] == "ReportItems" ||
				 (_inPageHeaderFooterMode && _pageHeaderFooterObjectSuppliment[fieldName] == "ReportItems"))
			{
				// Control references use the cleaned control name, because control names were
				// cleaned the same way when the items were created.
				controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", fieldName),
					string.Format(CultureInfo.InvariantCulture, "ReportItems!{0}.Value", RemoveInvalidNameCharacters(fieldName)));
			}
			else if (_globalObjectCollection[fieldName] == "Parameters")
			{
				controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", fieldName),
					string.Format(CultureInfo.InvariantCulture, "Parameters!{0}.Value", _parameters[fieldName]));
			}
			else
			{
				// Data fields are referenced by the cleaned name that GetFieldNames gave the
				// Field.
				controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", fieldName),
					string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", RemoveInvalidNameCharacters(fieldName)));
			}
		}

		/// <summary>
		/// Converts the grouping name to an RDL formatted expression.
		/// </summary>
		/// <param name="source">The grouping name from Access.</param>
		/// <param name="groupOn">One of the predefined grouping values for control sources that have datetime value.</param>
		/// <param name="groupInterval">Applied for Access control sources that have text value.</param>
		/// <returns>Expression.</returns>
		private ExpressionInfo ConvertToExpressionGroup(string source, int groupOn, long groupInterval)
		{
			string expression = source;
			if (!string.IsNullOrEmpty(expression))
			{
				// The grouping key is built from the plain converted expression. The date wrappers
				// below strip its leading '=' so the result keeps a single leading '='.
				expression = (string)ConvertToExpression(expression, 0, "");
				if (groupOn == 1) // first n characters
				{
					// Appends a substring call that keeps the first groupInterval characters of
					// the converted expression.
					expression = string.Format(CultureInfo.InvariantCulture, "{0}.substring(0, {1})", expression, groupInterval);
				}
				else if (groupOn == 2) // year in Expression Field
				{
					expression = string.Format(CultureInfo.InvariantCulture, "=Year({0})", expression.Trim('='));
				}
				else if (groupOn == 3) // quarter
				{
					// Adding 4 * Year gives each quarter of each year its own increasing key, so
					// the same quarter in different years is not merged. Example: Q3 of 2021 gives
					// 3 + 8084 = 8087.
					expression = string.Format(CultureInfo.InvariantCulture, "=DatePart(\"q\", {0}) + 4 * Year({0})", expression.Trim('='));
				}
				else if (groupOn == 4) // month
				{
					expression = string.Format(CultureInfo.InvariantCulture, "=Month({0})", expression.Trim('='));
				}
				else if (groupOn == 5) // week
				{
					// Adding 53 * Year gives each week of each year its own key, so week numbers
					// are not merged across years. Example: week 10 of 2020 gives 10 + 107060 =
					// 107070.
					expression = string.Format(CultureInfo.InvariantCulture, "=DatePart(\"ww\", {0}) + 53 * Year({0})", expression.Trim('='));
				}
				else if (groupOn == 6) // day of month
				{
					expression = string.Format(CultureInfo.InvariantCulture, "=Day({0})", expression.Trim('='));
				}
				else if (groupOn == 7) // hour
				{
					expression = string.Format(CultureInfo.InvariantCulture, "=Hour({0})", expression.Trim('='));
				}
				else if (groupOn == 8) // minute
				{
					expression = string.Format(CultureInfo.InvariantCulture, "=Minute({0})", expression.Trim('='));
				}
				else if (groupOn == 9) // interval
				{
					// Values are bucketed by integer division with the group interval. Example:
					// with an interval of 10, the value 47 falls in group 4.
					expression = string.Format(CultureInfo.InvariantCulture, "=Int(({0}) / {1})", expression.Trim('='), groupInterval);
				}
			}

			return ExpressionInfo.FromString(expression);
		}

		/// <summary>
		/// Replaces all of the known fields to the appropriate RDL type.
		/// </summary>
		/// <param name="source">Processing string.</param>
		private static void ReplaceFields(ref string source)
		{
			// [Page] and [Pages] must be replaced before the generic bracket rewrite below.
			// Otherwise they would turn into Fields!Page.Value and Fields!Pages.Value.
			source = source.Replace("[Page]", "Globals.PageNumber");
			source = source.Replace("[Pages]", "Globals.TotalPages");
			// Capital MMM means month in .NET format strings, while lowercase mm means minutes.
			source = source.Replace("mmm", "MMM");
			source = Regex.Replace(source, @"\bNull\b", "System.DBNull.Value");
			// Every '[' becomes "Fields!" and every ']' becomes ".Value". This applies to all
			// bracketed names, including ones that later turn out to be controls or parameters.
			source = source.Replace("[", "Fields!");
			source = source.Replace("]", ".Value");

			// The format names inside the expression are adjusted to match the function used:
			// Date() gives dates, Time() gives times, and anything else gets general patterns.
			if (source.IndexOf("Date()") > -1)
			{
				source = source.Replace("Date()", "Today()");
				source = source.Replace("General Date", "Short Date");
				source = source.Replace("Medium Date", "dd-MMM-yy");
			}
			else if (source.IndexOf("Time()") > -1)
			{
				source = source.Replace("Time()", "TimeOfDay()");
				source = source.Replace("General Date", "Long Time");
				source = source.Replace("Short Time", "HH:mm");
				source = source.Replace("Medium Time", "Short Time");
			}
			else
			{
				source = source.Replace("General Date", "G");
				source = source.Replace("Medium Date", "dd-MMM-yy");
				source = source.Replace("Short Time", "HH:mm");
				source = source.Replace("Medium Time", "Short Time");
			}
		}

		/// <summary>
		/// Replaces all of the known running fields to the appropriate RDL type.
		/// </summary>
		/// <param name="source">Processing string.</param>
		/// <param name="groupListName">Name of list.</param>
		private static void ReplaceRunningFields(ref string source, string groupListName)
		{
			// Only expressions that start with '=' are rewritten; anything else is returned
			// unchanged.
			if (source.IndexOf('=') != 0)
			{
				return;
			}
			ReplaceFields(ref source);

			// Rewrites an aggregate call as RunningValue and adds the aggregate name and scope
			// before the last ')'. Example: "=Sum([Amount])" becomes "=Sum(Fields!Amount.Value)"
			// and then "=RunningValue(Fields!Amount.Value, Sum, "listOuterGroup1")".
			int bracket = source.IndexOf('(');
			if (bracket > 1)
			{
				string lastExpr = source.Substring(1, bracket - 1);
				// Only the leading function name is replaced.
				source = "=RunningValue" + source.Substring(bracket);
				bracket = source.LastIndexOf(')');
				source = source.Insert(bracket, string.Format(", {0}, \"{1}\"", lastExpr, groupListName));
			}
		}

		private static void ConvertForceNewPageRect(byte forceNewPage, Container parentRect)
		{
			switch (forceNewPage)
			{
				case 1:
					parentRect.PageBreakAtStart = true;
					break;
				case 2:
					parentRect.PageBreakAtEnd = true;
					break;
				case 3:
					parentRect.PageBreakAtStart = true;
					parentRect.PageBreakAtEnd = true;
					break;
			}
		}

		private static void ConvertForceNewPageBL(byte forceNewPage, Band parentBand)
		{
			switch (forceNewPage)
			{
				case 1:
					parentBand.PageBreakAtStart = true;
					break;
				case 2:
					parentBand.PageBreakAtEnd = true;
					break;
				case 3:
					parentBand.PageBreakAtStart = true;
					parentBand.PageBreakAtEnd = true;
					break;
			}
		}

		private static void ConvertForceNewPageList(object forceNewPage, List parentList)
		{
			switch ((byte)forceNewPage)
			{
				case 1:
					parentList.PageBreakAtStart = true;
					break;
				case 2: 
					parentList.PageBreakAtEnd = true;
					break;
				case 3:
					parentList.PageBreakAtStart = true;
					parentList.PageBreakAtEnd = true;
					break;
			}
		}

		/// <summary>
		/// Converts the text align to the text align values from the report definition language 1.0.
		/// </summary>
		/// <param name="textAlign">Text align to convert</param>
		/// <returns>Text align for RDL 1.0.</returns>
		private static ExpressionInfo ConvertTextAlign(byte textAlign)
		{
			string newTextAlign;
			switch (textAlign)
			{
				case 1:
					newTextAlign = "Left";
					break;
				case 2:
					newTextAlign = "Center";
					break;
				case 3:
					newTextAlign = "Right";
					break;
				default:
					// Access alignment 0 is general alignment, and unknown values fall back to it
					// too.
					newTextAlign = "General";
					break;
			}
			return ExpressionInfo.FromString(newTextAlign);
		}

		private void ConvertPaperSize(int paperSize)
		{
			Length widthPaper = Length.Empty;
			Length heightPaper = Length.Empty;
			// Paper codes not listed leave the page width and height empty.
			switch (paperSize)
			{
				case 1:		// Letter paper (8.5 inches by 11 inches).
				case 2:		// Letter small paper (8.5 inches by 11 inches).
				case 18:	// Note paper (8.5 inches by 11 inches).
					widthPaper = new Length("8.5in");
					heightPaper = new Length("11in");
					break;
				case 3:		// Tabloid paper (11 inches by 17 inches).
				case 17:	// 11x17 inch sheet.
					widthPaper = new Length("11in");
					heightPaper = new Length("17in");
					break;
				case 4:		// Ledger paper (17 inches by 11 inches).
					widthPaper = new Length("17in");
					heightPaper = new Length("11in");
					break;
				case 5:		// Legal paper (8.5 inches by 14 inches).
					widthPaper = new Length("8.5in");
					heightPaper = new Length("14in");
					break;
				case 6:		// Statement paper (5.5 inches by 8.5 inches).
					widthPaper = new Length("5.5in");
					heightPaper = new Length("8.5in");
					break;
				case 7:		// Executive paper (7.25 inches by 10.5 inches).
					widthPaper = new Length("7.25in");
					heightPaper = new Length("10.5in");
					break;
				case 8:		// A3 paper (297 millimeters by 420 millimeters).
					widthPaper = new Length("297mm");
					heightPaper = new Length("420mm");
					break;
				case 9:		// A4 paper (210 millimeters by 297 millimeters).
				case 10:	// A4 small paper (210 millimeters by 297 millimeters).
					widthPaper = new Length("210mm");
					heightPaper = new Length("297mm");
					break;
				case 11:	// A5 paper (148 millimeters by 210 millimeters).
					widthPaper = new Length("148mm");
					heightPaper = new Length("210mm");
					break;
				case 12:	// B4 paper (250 millimeters by 353 millimeters).
				case 33:	// B4 envelope (250 millimeters by 353 millimeters).
					widthPaper = new Length("250mm");
					heightPaper = new Length("353mm");
					break;
				case 13:	// B5 paper (176 millimeters by 250 millimeters).
				case 34:	// B5 envelope (176 millimeters by 250 millimeters).
					widthPaper = new Length("176mm");
					heightPaper = new Length("250mm");
					break;
				case 14:	// Folio paper (8.5 inches by 13 inches).
					widthPaper = new Length("8.5in");
					heightPaper = new Length("13in");
					break;
				case 15:	// Quarto paper (215 millimeters by 275 millimeters).
					widthPaper = new Length("215mm");
					heightPaper = new Length("275mm");
					break;
				case 16:	// 10x14 inch sheet.
					widthPaper = new Length("10in");
					heightPaper = new Length("14in");
					break;
				case 19:	// Envelope #9 3 7/8 x 8 7/8.
					widthPaper = new Length("3.875in");
					heightPaper = new Length("8.875in");
					break;
				case 20:	// Envelope #10 4 1/8 x 9 1/2.
					widthPaper = new Length("4.125in");
					heightPaper = new Length("9.5in");
					break;
				case 21:	// Envelope #11 4 1/2 x 10 3/8.
					widthPaper = new Length("4.5in");
					heightPaper = new Length("10.375in");
					break;
				case 22:	// Envelope #12 4 3/4 x 11.
					widthPaper = new Length("4.75in");
					heightPaper = new Length("11in");
					break;
				case 23:	// Envelope #14 5 x 11 1/2.
					widthPaper = new Length("5in");
					heightPaper = new Length("11.5in");
					break;
				case 24:	// C size sheet (17 inches by 22 inches).
					widthPaper = new Length("17in");
					heightPaper = new Length("22in");
					break;
				case 25:	// D size sheet (22 inches by 34 inches).
					widthPaper = new Length("22in");
					heightPaper = new Length("34in");
					break;
				case 26:	// E size sheet (34 inches by 44 inches).
					widthPaper = new Length("34in");
					heightPaper = new Length("44in");
					break;
				case 27:	// DL envelope (110 millimeters by 220 millimeters).
					widthPaper = new Length("110mm");
					heightPaper = new Length("220mm");
					break;
				case 28:	// C5 envelope (162 millimeters by 229 millimeters).
					widthPaper = new Length("162mm");
					heightPaper = new Length("229mm");
					break;
				case 29:	// Envelope C3 (324 millimeters by 458 millimeters).
					widthPaper = new Length("324mm");
					heightPaper = new Length("458mm");
					break;
				case 30:	// Envelope C4 (229 millimeters by 324 millimeters).
					widthPaper = new Length("229mm");
					heightPaper = new Length("324mm");
					break;
				case 31:	// Envelope C6 (114 millimeters by 162 millimeters).
					widthPaper = new Length("114mm");
					heightPaper = new Length("162mm");
					break;
				case 32:	// Envelope C65 (114 millimeters by 229 millimeters).
					widthPaper = new Length("114mm");
					heightPaper = new Length("229mm");
					break;
				case 35:	// B6 envelope (176 millimeters by 125 millimeters).
					widthPaper = new Length("176mm");
					heightPaper = new Length("125mm");
					break;
				case 36:	// Italy envelope (110 millimeters by 230 millimeters).
					widthPaper = new Length("110mm");
					heightPaper = new Length("230mm");
					break;
				case 37:	// Monarch envelope (3.875 inches by 7.5 inches).
					widthPaper = new Length("3.875in");
					heightPaper = new Length("7.5in");
					break;
				case 38:	// 6 3/4 envelope (3.625 inches by 6.5 inches).
					widthPaper = new Length("3.625in");
					heightPaper = new Length("6.5in");
					break;
				case 39:	// US standard fanfold paper (14.875 inches by 11 inches).
					widthPaper = new Length("14.875in");
					heightPaper = new Length("11in");
					break;
				case 40:	// German standard fanfold paper (8.5 inches by 12 inches).
					widthPaper = new Length("8.5in");
					heightPaper = new Length("12in");
					break;
				case 41:	// German legal fanfold paper (8.5 inches by 13 inches).
					widthPaper = new Length("8.5in");
					heightPaper = new Length("13in");
					break;
			}
			_targetReport.Report.PageWidth = widthPaper;
			_targetReport.Report.PageHeight = heightPaper;
		}

		#endregion
	} 
}
