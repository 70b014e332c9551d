/*
 * Lays out a section report one page at a time. It finds the header, footer, group and detail
 * sections, steps through data records using a phase counter, formats and flex-sizes each section,
 * and hands the pieces to a PageLayout that commits and outputs them. The host calls SE_Initialize
 * once per execution and then calls RenderPage with a fresh page each time until the status is
 * Completed or Cancelled; SE_Shutdown closes the data. Some totals are unknown when a section is
 * laid out: group, page and grand totals and page counts. For these, a fix-up record keeps a
 * snapshot of the section, and the values are filled in and rendered when the group, page or
 * report ends. SE_SetExecID saves and restores the per-execution phase, layout pieces, control
 * data and totals in memory streams keyed by two execution IDs, so one subreport can run in
 * several parent contexts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Text.Section;
using GrapeCity.QuaveRen.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Utility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using IOStream = System.IO.Stream;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel.Handlers.Initialize.Execution;
using GrapeCity.QuaveRen.SectionReportModel.Handlers.Report;
using GrapeCity.QuaveRen.Export.Html.Section;
using GrapeCity.QuaveRen.Rendering.Formatters;
namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// The phase, print index and section positions live in fields, so each RenderPage call resumes
	/// exactly where the previous page stopped.
	/// </summary>
	internal class ProcessReport : IExecReport
	{

		#region Fields
		/// <summary>
		/// Supplies the sections, data layer, binding layer and events used by every step; it is
		/// set once in the constructor.
		/// </summary>
		internal SectionReport m_report;

		/// <summary>
		/// Accumulates running totals; its Totals list is saved and restored with each second-level
		/// execution piece.
		/// </summary>
		internal Aggregator m_aggregator;

		public bool m_bDelayedInit;
		/// <summary>
		/// Holds the result of the last OutputLayout call, or false when there was nothing to
		/// output; it is saved and restored with each execution environment.
		/// </summary>
		public bool m_bAnyOutputAtAll;

		/// <summary>
		/// Tolerance used when deciding whether a control starts a new vertical band, and when
		/// RepeatDetailToFill decides that an add consumed no space.
		/// </summary>
		private const float Epsilon = .000001f;
		public uint m_execID2;
		/// <summary>
		/// Current first- and second-level execution IDs; SE_SetExecID compares incoming IDs with
		/// these to decide what to save and what to restore.
		/// </summary>
		public uint m_execID;
        public bool m_bInPageStart;
        /// <summary>
        /// When true, a layout call to RenderPage throws a ReportException instead of laying out.
        /// </summary>
        private readonly bool m_bInitializeFailed;

		// this is to speed up the interactive previewer in the case when
		// the data engine has been initialized already.
		internal bool m_bDataInitializeFired; // whether the data initialize event has been fired.
		/// <summary>
		/// When m_bOnDemandRecFetched is set, SE_Initialize takes m_bOnDemandFetchResult as the
		/// outcome of the first record fetch instead of calling GetNextRecord; InitializeSubreport
		/// clears both.
		/// </summary>
		internal bool m_bOnDemandRecFetched;
		internal bool m_bOnDemandFetchResult;
		internal int reentry;

		//These hold the target place where the actual processing should occur.
		internal SectionCollection m_sections;

		/// <summary>
		/// Printable width pushed into the page layout through BaseWidth;
		/// CheckForOrientationAndMarginsChange writes this field directly without going through the
		/// setter.
		/// </summary>
		private float _baseWidth;

		/// <summary>
		/// Positions in m_sections found by SetupSectionPointers, or -1 when that section type is
		/// absent.
		/// </summary>
		private int pageHeaderIndex;
		private int pageFooterIndex;
		private int reportHeaderIndex;
		private int reportFooterIndex;

		private int detailPos;
		/// <summary>
		/// Index of the section phase 3 handles next; it walks from the group headers through the
		/// detail to the group footers and back to a header for the next group.
		/// </summary>
		private int sectionPrintIndex;
		/// <summary>
		/// Group headers are treated as contiguous from groupHeadersStartPos, and group footers
		/// from groupFootersStartPos, with groupCount of each; the index arithmetic in phase 3
		/// depends on that layout.
		/// </summary>
		internal int groupHeadersStartPos;
		internal int groupCount = 0;
		internal int groupFootersStartPos;

		/// <summary>
		/// Column count, direction and spacing copied from the detail section.
		/// </summary>
		internal int nColumns;
		internal Section pPageHeaderSection;
		internal Section pPageFooterSection;
		internal Section pReportHeaderSection;
		internal Section pReportFooterSection;

		/// <summary>
		/// Per-group values subtracted from the running page number to get group page counts; set
		/// to null on each initialization and on shutdown.
		/// </summary>
		internal int[] groupPageCounters;
		internal float colSpacing;
		internal ColumnDirection colDir;
		/// <summary>
		/// Starts at the same -1 value that non-landscape pages use, so a portrait first page
		/// triggers a geometry update only when its margins differ.
		/// </summary>
		private Document.Section.PageOrientation m_curOrientation = unchecked((Document.Section.PageOrientation)(-1));
		/// <summary>
		/// Original control rectangles and section heights captured by BackupRects. Lines store X1,
		/// Y1, X2 and Y2 in the X, Y, Width and Height slots.
		/// </summary>
		private readonly Dictionary<ARControl, System.Drawing.RectangleF> _controlRectsBackup = new Dictionary<ARControl, System.Drawing.RectangleF>();
		private readonly Dictionary<Section, float> _sectionHeightsBackup = new Dictionary<Section, float>();
		/// <summary>
		/// The same collection as m_sections, refreshed by SetupSectionPointers; SE_Initialize and
		/// the rect helpers iterate this one.
		/// </summary>
		private SectionCollection _sections;
		/// <summary>
		/// The parent SectionReport when this report is a subreport; GetCurrentLocationX climbs
		/// through it, and fix-ups register delayed pages with it.
		/// </summary>
		public object m_parentReport;

		/// <summary>
		/// Prevents NoData from being raised twice in one execution.
		/// </summary>
		internal bool m_bDidFireNoData;
		/// <summary>
		/// Makes RaiseReportEnd2 fire only once for a subreport, after its layout list empties.
		/// </summary>
		private bool m_bSubReportEndFired;
		/// <summary>
		/// Receives a fresh number from the static counter on each SE_Initialize; m_startInstanceID
		/// keeps the constructor's number so a rerun can be detected.
		/// </summary>
		internal uint m_instanceID;
		/// <summary>
		/// Tracks progress through the report: 1 before the first page, 2 for the report header, 3
		/// for groups and details, 4 for the report footer, 5 for the final fix-ups and 6 when
		/// done. 99 marks cancellation or a stopped run.
		/// </summary>
		private int m_phase;
		internal PageLayout m_pageLayout;
		/// <summary>
		/// Holds the CExecEnvironment objects, one per first-level execution ID, searched linearly
		/// by GetExecEnv.
		/// </summary>
		private readonly ArrayList m_execInfo = new ArrayList();
		private readonly uint m_startInstanceID;
		/// <summary>
		/// Static, so the instance numbers handed out differ across all ProcessReport objects.
		/// </summary>
		private static uint g_instanceCounter = 0;
		/// <summary>
		/// Per-section ShiftInfo buffers, indexed by section position, reused across
		/// ProcessFlexSize calls.
		/// </summary>
		private ShiftInfo[] m_shiftArrays;
		/// <summary>
		/// Binding caches for the page header and footer; they are created in phase 1 and refreshed
		/// after each detail.
		/// </summary>
		private PageBindingCache pageHeaderBindingCache;
		private PageBindingCache pageFooterBindingCache;
		/// <summary>
		/// Set from the Buffer flag of each layout call to RenderPage.
		/// </summary>
		internal bool m_bBufferedProcessing;

		/// <summary>
		/// Pending totals fix-ups, created lazily; the FixUp methods remove a record once all of
		/// its incomplete flags are cleared.
		/// </summary>
		private IList<FixUpRecord> m_fixups;

		#endregion

		#region Constructor, Disposal, Accessors

		/// <summary>
		/// Takes the next instance number and builds the layout and the aggregator; section
		/// pointers are not set up until InitStep1 or SE_Initialize runs.
		/// </summary>
		public ProcessReport(SectionReport report)
		{
			m_instanceID = g_instanceCounter++;
			m_startInstanceID = m_instanceID;
			m_report = report;
			m_pageLayout = new PageLayout(this);
			m_aggregator = new Aggregator(m_report, this);
			reentry = 0;
			m_bDataInitializeFired = false;
			m_bOnDemandRecFetched = false;
			m_bOnDemandFetchResult = false;
		}

		/// <summary>
		/// Disposes the layout and the aggregator and nulls both fields, so a second Dispose does
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			if (m_pageLayout != null)
				m_pageLayout.Dispose();
			if (m_aggregator != null)
				m_aggregator.Dispose();
			m_pageLayout = null;
			m_aggregator = null;
		}

		public float BaseWidth
		{
			get { return _baseWidth; }
			// Keeps the layout's base width in step with this value.
			set
			{
				_baseWidth     = value;
				m_pageLayout.SetBaseWidth(_baseWidth);
			}
		}

		#endregion

		/// <summary>
		/// Clears pages left from a previous run before locating the sections; subreport
		/// initialization calls it before raising the start events.
		/// </summary>
		internal void InitStep1()
		{
			m_report.Document.Pages.Clear();
			m_sections = m_report.Sections;
			SetupSectionPointers();
		}

		/// <summary>
		/// Scans the sections once. For header, footer and detail types the last occurrence wins;
		/// group headers and footers record only their first position, and headers are counted.
		/// Returns false when there is no detail, leaving the column settings and print index as
		/// they were.
		/// </summary>
		private bool SetupSectionPointers()
		{
			pageHeaderIndex = -1;
			pageFooterIndex = -1;
			reportHeaderIndex = -1;
			reportFooterIndex = -1;
			detailPos = -1;
			groupHeadersStartPos = -1;
			groupFootersStartPos = -1;
			groupCount = 0;
			_sections = m_report.Sections;
			for (int i = 0; i < m_sections.Count; i++)
			{
				switch (m_sections[i].Type)
				{
					case SectionType.ReportHeader:
						reportHeaderIndex = i;
						break;
					case SectionType.ReportFooter:
						reportFooterIndex = i;
						break;
					case SectionType.PageHeader:
						pageHeaderIndex = i;
						break;
					case SectionType.PageFooter:
						pageFooterIndex = i;
						break;
					case SectionType.GroupHeader:
						if (groupHeadersStartPos == -1)
							groupHeadersStartPos = i;
						groupCount++;
						break;
					case SectionType.GroupFooter:
						if (groupFootersStartPos == -1)
							groupFootersStartPos = i;
						break;
					case SectionType.Detail:
						detailPos = i;
						break;
				}
			}
			pPageHeaderSection = pageHeaderIndex == -1 ? null : m_sections[pageHeaderIndex];
			pPageFooterSection = pageFooterIndex == -1 ? null : m_sections[pageFooterIndex];
			pReportHeaderSection = reportHeaderIndex == -1 ? null : m_sections[reportHeaderIndex];
			pReportFooterSection = reportFooterIndex == -1 ? null : m_sections[reportFooterIndex];

			if (detailPos == -1)
				return false;

			if (groupCount != 0)
			{
				// A new int array starts with every element zero.
				groupPageCounters = new int[groupCount];
				for (int i = 0; i < groupCount; i++)
				{
					groupPageCounters[0] = 0;
				}
			}

			Section pDetail = m_sections[detailPos];
			nColumns = pDetail.m_columnCount;
			colDir = pDetail.m_colDirection;
			colSpacing = pDetail.m_columnSpacing;
			// Phase 3 starts at the outermost group header, or at the detail when the report has
			// no groups.
			sectionPrintIndex = groupHeadersStartPos == -1 ? detailPos : groupHeadersStartPos;

			return true;
		}


		// cancelling reporting-related
		bool IsCancelled { get { return m_report.m_bCancelFlag; } }

		void ResetCancel()
		{
			m_report.m_bCancelFlag = false;
		}

		/// <summary>
		/// This function is called each time we attempt to setup
		/// an execution of this report. This could be called multiple
		/// times when an execution is saved in memory and then restarted.
		///
		/// It is called each time a SE_SetExecID() calls restoration of
		/// a particular instance of this report.
		/// </summary>
		/// <param name="parentReport">
		/// The SectionReport that is the parent of this one.
		/// It will be null if this is a top level report.
		/// </param>
		/// <returns>
		/// TRUE, if the ContinueExec() member should be used to continue execution
		/// of this report. FALSE, if the execution has been cancelled and the
		/// exec_shutdown method need to be scheduled.
		/// </returns>
		bool IExecReport.SE_Initialize(object parentReport, string userId, string password, float left, float top, float right,
			float bottom)
		{
			// Reset so that a print-detail request left from an earlier run does not hold back the
			// EOF checks in phase 3.
			m_sections.m_bPrintDetailFlag = false;
			// True when an earlier SE_Initialize already replaced the constructor's instance
			// number, which means this object is being run again.
			bool bInstRestore = m_instanceID != m_startInstanceID;
			m_parentReport = parentReport;
			m_bDidFireNoData = false;
			m_instanceID = g_instanceCounter++;
			groupPageCounters = null;
			m_pageLayout.m_bCommitState = false;
			m_pageLayout.ResetIncrementalLayout();
			m_bSubReportEndFired = false;
			if (m_report.IsSubReport())
			{
				// Subreports run their start events, script setup and rect restore here; a cancel
				// during that returns false.
				if (!InitializeSubreport(bInstRestore)) return false;
			}

			SetupSectionPointers();
			// Goes through the setter so the page layout also receives the report's print width.
			BaseWidth = m_report.PrintWidth;

			ResetCancel();

			// make a copy of the original sections and all of their controls for restoring
			// section's dynamic size and control's dynamic coordinate.
			BackupRects();
			m_aggregator.PrepareTotalsArray();
			// Get the first record ready before starting the execution.

			if (!(!m_bOnDemandRecFetched ? m_report.m_dataLayer.GetNextRecord(userId, password) : m_bOnDemandFetchResult))
			{
				m_report.RaiseNoData();
				m_bDidFireNoData = true;
				if (IsCancelled) return false;
				m_pageLayout.SetDidOutput(true);
			}
			if (IsCancelled) return false;

			PrepareSubReportProxies();

			SetupBindings();

			// Update the group headers and detail

			int i;
			// Clears the formatted flag so every section is formatted again in this run.
			for (i = 0; i < _sections.Count; i++)
			{
				Section pSection = _sections[i];
				pSection._bFormatCompleted = false;
			}

			// Gives each header its group level (0 is the outermost) and caches the first record's
			// group value, so later records can detect a change.
			for (i = 0; i < groupCount; i++)
			{
				Section pSection = _sections[groupHeadersStartPos + i];
				pSection.m_groupIndex = i;
				m_report.m_bindingLayer.UpdateGroupValue(groupHeadersStartPos + i);
				m_report.m_bindingLayer.CacheGroupValue(groupHeadersStartPos + i);
				m_report.m_bindingLayer.UpdateBoundFields(pSection);
			}

			// set up group values in the reverse order so groupfooter calls order is exact reverse of group header order.
			for (i = groupCount + 1; i <= (groupCount * 2); i++)
			{
				_sections[groupHeadersStartPos + i].m_groupIndex = (groupCount) + (groupCount - i);
			}

			var pDetail = _sections[detailPos];
			m_report.m_bindingLayer.UpdateBoundFields(pDetail);

			// Report parameters are bound into every section, not only into the group and detail
			// sections.
			for (i = 0; i < _sections.Count; i++)
			{
				Section pSection = _sections[i];
				m_report.Parameters.UpdateBoundFields(pSection);
			}

			// Phase 1 makes the first layout pass create the page header and footer binding
			// caches.
			m_phase = 1;
			m_pageLayout.Clear();

			return true;
		}

		/// <summary>
		/// Runs the subreport start sequence: script engine, ReportStart events, integrity check,
		/// then either restoring the backed-up rectangles on a rerun or building the cross-section
		/// control list on a first run. After that it raises DataInitialize, locks shapes and sets
		/// up section scripts, returning false if a step cancels.
		/// </summary>
		private bool InitializeSubreport(bool wasExecutedBefore)
		{
			m_bOnDemandFetchResult = false;
			m_bOnDemandRecFetched = false;
			m_report.m_state = SectionReport.ReportState.InProgress;
			InitStep1();

			ResetCancel();

			m_report.InitializeScriptEngine(false);
			m_report.RaiseReportStart();
			m_report.RaiseReportStartScript();

			m_report.VerifyReportIntegrity();

			if (wasExecutedBefore)
			{
				RestoreRects();
			}
			else
				m_report.FillCrossSectionControlList(m_report.Sections, true);

			if (IsCancelled) return false;

			// DataInitialize fires only on the first initialization of this object.
			if (!m_bDataInitializeFired)
			{
				m_bDataInitializeFired = true;
				m_report.RaiseDataInitialize();
			}

			if (IsCancelled) return false;
			m_report.LockShape(true);

			m_report.InitializeSectionScripts();


			groupPageCounters = null;
			return true;
		}

		/// <summary>
		/// Returns how much of the current layout area has been used.
		/// </summary>
		float IExecReport.SE_QueryPos()
		{
			return m_pageLayout.SpaceUsed();
		}

		/// <summary>
		/// Closes the data layer and unlocks shapes; the phase and layout state are left unchanged.
		/// </summary>
		void IExecReport.SE_Shutdown()
		{
			groupPageCounters = null;
			m_report.m_dataLayer.Close();

			m_report.LockShape(false);
		}


		/// <summary>
		/// Switches between saved executions of the same report object. A new first-level ID saves
		/// the whole instance (phase, layout list, data layer) and then restores the target or
		/// starts it empty. A new second-level ID alone swaps only the per-piece streams.
		/// </summary>
		void IExecReport.SE_SetExecID(uint execID, uint execID2)
		{
			//if SetExecID has never been called before then just save IDs - there is restore
			if (m_execID == uint.MaxValue)
			{
				m_execID  = execID;
				m_execID2 = execID2;
				return;

			}
			//if current IDs are the same as new ones we stay on the same execution phase - there is nothing to restore
			if (m_execID == execID && m_execID2 == execID2)
				return;
			if (m_execID != execID)
			{
				//try to find current execution
				CExecEnvironment pEnv = GetExecEnv(m_execID, true);
				//save current environment
				ExchangePerInstance(pEnv, true);
				// The second-level state is always saved before any restore. When the new ID is
				// 0xFFFFFF nothing is loaded, and the stored IDs keep their old values.
				SaveExec2Info(m_execID, m_execID2);
				//if new Exec1ID is not an invalid one then there is restore
				if (execID != 0xFFFFFFu)
				{
					//if new execution already exist - restore values
					if ((pEnv = GetExecEnv(execID, false)) != null)
						ExchangePerInstance(pEnv, false);
					//else clear current execution info and reset commit situation - it is a new execution
					else
					{
						m_pageLayout.ResetIncrementalLayout();
						m_pageLayout.ClearLayout();
					}
					// Makes sure the target environment exists so its second-level pieces can be
					// stored later.
					pEnv = GetExecEnv(execID, true);
					//restore second level execution info
					LoadExec2Info(execID, execID2);
					m_execID2 = execID2;
					m_execID  = execID;
					return;
				}
			}
			else
			{
				// Same first-level execution: only the piece state for the old second-level ID is
				// saved and the state for the new one loaded.
				SaveExec2Info(m_execID, m_execID2);
				LoadExec2Info(m_execID, execID2);
				m_execID2 = execID2;
			}
		}

		void IExecReport.SE_Cleanup(uint execid)
		{
		}

		void IExecReport.SE_SetRecordSource(object rs)
		{
		}

		object IExecReport.SE_GetParams()
		{
			return m_report.Parameters;
		}

		private void RestoreRects()
		{
			foreach (Section section in _sections)
				RestoreRects(section);
		}

		/// <summary>
		/// Records every section height and control rectangle and seeds m_cachedHeight. It runs on
		/// each initialization, so later restores return to the sizes the report had at that point.
		/// </summary>
		private void BackupRects()
		{
			_sectionHeightsBackup.Clear();
			_controlRectsBackup.Clear();

			foreach (Section section in _sections)
			{
				_sectionHeightsBackup[section] = section.Height;
                section.m_cachedHeight = section.Height;
                foreach (ARControl control in section.EngineControls)
				{
					BackupControlRect(control);
				}
			}
		}

		/// <summary>
		/// A null section restores every section; otherwise only the matching one is restored.
		/// Sections without a backup entry are left alone.
		/// </summary>
		private void RestoreRects(Section section)
		{
			foreach (Section value in _sections)
			{
				if (section == null || value == section)
				{
					if (_sectionHeightsBackup.ContainsKey(value))
					{
						value.Height = _sectionHeightsBackup[value];
						foreach (ARControl control in value.EngineControls)
						{
							RestoreControlRect(control);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lines keep their endpoints rather than their bounds, so the endpoints are packed into
		/// the rectangle; subreports also cache their own bounds.
		/// </summary>
		private void BackupControlRect(ARControl control)
		{
			var line = control as Line;
			if (line != null)
			{
				_controlRectsBackup[control] = new RectangleF(line.X1, line.Y1, line.X2, line.Y2);
			}
			else
			{
				_controlRectsBackup[control] = control.GetBounds();
				var subReport = control as SubReport;
				if (subReport != null)
					subReport.CacheBounds();
			}
		}

		/// <summary>
		/// Unpacks lines the same way BackupControlRect packed them. The dictionary indexer throws
		/// KeyNotFoundException for a control that was never backed up.
		/// </summary>
		private void RestoreControlRect(ARControl control)
		{
			RectangleF backup = _controlRectsBackup[control];
			var line = control as Line;
			if (line != null)
			{
				line.X1 = backup.Left;
				line.Y1 = backup.Top;
				line.X2 = backup.Width;
				line.Y2 = backup.Height;
			}
			else
			{
				control.SetBounds(backup);
			}
		}

		/// <summary>
		/// Grows the per-section buffers when needed but never shrinks them, so the arrays can be
		/// longer than the current control count; existing contents are not cleared here.
		/// </summary>
		private void PrepareShiftArray(int sectionIndex, int amount)
		{
			if (m_shiftArrays == null || m_shiftArrays.Length < _sections.Count)
				m_shiftArrays = new ShiftInfo[_sections.Count];
			ShiftInfo shiftInfo = m_shiftArrays[sectionIndex];
			if (shiftInfo == null)
			{
				shiftInfo = new ShiftInfo();
				m_shiftArrays[sectionIndex] = shiftInfo;
			}
			if (shiftInfo.m_SizeArray == null || amount > shiftInfo.m_SizeArray.Length)
			{
				shiftInfo.m_SizeArray = new SizeF[amount];
				shiftInfo.m_bChangedArray = new bool[amount];
				shiftInfo.m_ShiftAmount = new float[amount];
			}
		}

		/// <summary>
		/// Lets controls grow or shrink, moves the controls below them, and resizes the section.
		/// Controls are sorted by top and split into vertical bands. Each band is measured as a
		/// unit, and the change in a band's bottom is added to the shift of every later control.
		/// </summary>
		private void ProcessFlexSize(int sectionIndex)
		{
			Section section = _sections[sectionIndex];
			var controls = section.EngineControls;
			int count = controls.Count;
            if (count == 0)
				return;

			float maxBottom = 0;
			List<ARControl> sortedControls = new List<ARControl>(controls.Count);
			foreach (ARControl control in controls)
			{
				// Only direct children that are visible count, and disabled page breaks are
				// skipped. maxBottom ends as the lowest bottom before flexing, with non-vertical
				// lines normalized for negative sizes.
				if (control.Parent == section || control.Parent == null)
				{
					if (control.Visible)
					{
						PageBreak pageBreakControl = control as PageBreak;
						if (pageBreakControl == null || pageBreakControl.Enabled)
						{
							sortedControls.Add(control);
							RectangleF controlRect = control.GetBounds();
							Line lineControl = control as Line;
							if (lineControl != null && !IsVerticalLine(lineControl))
							{
								if (controlRect.Width < 0) // handle lines which have negative width / height
								{
									controlRect.X += controlRect.Width;
									controlRect.Width = -controlRect.Width;
								}
								if (controlRect.Height < 0)
								{
									controlRect.Y += controlRect.Height;
									controlRect.Height = -controlRect.Height;
								}
							}
							if (controlRect.Bottom > maxBottom)
								maxBottom = controlRect.Bottom;
						}
					}
				}
			}

			sortedControls.Sort(ControlTopComparer);
			count = sortedControls.Count;
			List<int> endLocationList = new List<int>();

			float currentTop = -1, currentBottom = -1;

			int endLocation = 0;

			for (; endLocation < count; endLocation++)
			{
				ARControl control = sortedControls[endLocation];

				RectangleF value = control.GetBounds();
				if (control is Line)
				{
					if (value.Width < 0) // handle lines which have negative width / height
					{
						value.X += value.Width;
						value.Width = -value.Width;
					}
					if (value.Height < 0)
					{
						value.Y += value.Height;
						value.Height = -value.Height;
					}
				}
				// Banding: a control whose top reaches the current band's bottom starts a new
				// band; otherwise it extends the band. For example, A at 0–1, B at 0.5–2 and C at
				// 2–3 give the bands {A,B} and {C}, so endLocationList becomes [2, 3].
				if (endLocation == 0)
				{
					currentTop = value.Top;
					currentBottom = value.Bottom;
				}
				else if (value.Top + Epsilon > currentBottom || (value.Top == currentBottom && currentBottom != currentTop))
				{
					endLocationList.Add(endLocation);
					currentTop = value.Top;
					currentBottom = value.Bottom;
				}
				else if (value.Bottom > currentBottom)
					currentBottom = value.Bottom;
			}
			// The final index closes the last band.
			endLocationList.Add(endLocation);

            float maxContentShift = 0;
			if (count != 0)
			{
				PrepareShiftArray(sectionIndex, count);

				bool bAnyChange = false;

				ShiftInfo shiftInfo = m_shiftArrays[sectionIndex];
				// The shift and changed flag are reset for each control before FlexSize reports
				// its new size.
				for (int i = 0; i < count; i++)
				{
					ARControl control = sortedControls[i];
					shiftInfo.m_ShiftAmount[i] = 0;

					RectangleF oldControlRect = control.GetBounds();
					shiftInfo.m_bChangedArray[i] = false;

					if (control.SupportsFlexSize())
					{
						var newSize = oldControlRect.Size;
						if (control.FlexSize(ref newSize))
						{
							shiftInfo.m_bChangedArray[i] = true;
							bAnyChange = true;
							shiftInfo.m_SizeArray[i] = newSize;
						}
					}
				}

				// Band shifting is needed only when some control changed size.
				if (bAnyChange)
				{
					ProcessControlSpans(sortedControls, endLocationList, shiftInfo);
				}

				// Positions are committed and the content bottom measured when sizes changed or
				// the section can grow or shrink; otherwise maxContentShift stays 0.
				if (bAnyChange || section.CanGrow || section.CanShrink)
				{
					CommitControlsLocation(section, sortedControls, shiftInfo, ref maxContentShift);
				}
			}
            
			// Resizes the section from the bottoms before and after flexing, then re-anchors
			// lines. A shrinkable section with no visible controls drops to zero height.
			ProcessSectionFlexSize(section, maxBottom, maxContentShift);
			section.AnchorLines();
        }

		/// <summary>
		/// Per-control scratch data indexed like the sorted control list: the new size, whether it
		/// changed, and the vertical offset to apply.
		/// </summary>
		private class ShiftInfo
		{
			public SizeF[] m_SizeArray;
			public bool[] m_bChangedArray;
			public float[] m_ShiftAmount;
			public ArrayList m_spans;
		}

		/// <summary>
		/// For each band, compares the lowest bottom before flexing with the lowest after, counting
		/// changed controls at their new height and ignoring zero-height non-lines. If a band's
		/// bottom moves from 3 to 5, every control after the band gets +2 added to its shift.
		/// </summary>
		private static void ProcessControlSpans(IList<ARControl> sortedControls, IList<int> spanLoc, ShiftInfo shiftInfo)
		{
			int startLocationBackup = 0;
			foreach (int endLocation in spanLoc)
			{
				int startLocation = startLocationBackup;
				startLocationBackup = endLocation;
				float oldMaxBottom = 0, maxBottom = 0;
				float top = -1;
				for (int i = startLocation; i < endLocation; i++)
				{
					ARControl control = sortedControls[i];
					RectangleF controlRect = control.GetBounds();
                    if (control is Line)
                    {
                        if (controlRect.Width < 0) // handle lines which have negative width / height
                        {
                            controlRect.X += controlRect.Width;
                            controlRect.Width = -controlRect.Width;
                        }
                        if (controlRect.Height < 0)
                        {
                            controlRect.Y += controlRect.Height;
                            controlRect.Height = -controlRect.Height;
                        }
                    }
                    if (controlRect.Bottom > oldMaxBottom)
						oldMaxBottom = controlRect.Bottom;

					if (top == -1)
						top = controlRect.Top;
					else if (controlRect.Top < top)
						top = controlRect.Top;

					if (shiftInfo.m_bChangedArray[i])
					{
						controlRect.Height = shiftInfo.m_SizeArray[i].Height;
						float height = controlRect.Bottom - controlRect.Top;
                        var line = control as Line;
						if (controlRect.Bottom > maxBottom && (height != 0 || line != null))
							maxBottom = controlRect.Bottom;
					}
					else if (controlRect.Bottom > maxBottom)
						maxBottom = controlRect.Bottom;
				}
				if (oldMaxBottom != maxBottom)

				{
					// When a band collapses completely, its bottom becomes the band top, so later
					// controls move up by the old band height: band 1–3 collapsing gives 1 - 3 =
					// -2. Each control inside the band also gets its distance from the band top
					// added to its own shift.
					if (oldMaxBottom != 0 && maxBottom == 0)
					{
						for (int i = startLocation; i < endLocation; i++)
						{
							ARControl control = sortedControls[i];
							RectangleF controlRect = control.GetBounds();
                            if (control is Line)
                            {
                                if (controlRect.Width < 0) // handle lines which have negative width / height
                                {
                                    controlRect.X += controlRect.Width;
                                    controlRect.Width = -controlRect.Width;
                                }
                                if (controlRect.Height < 0)
                                {
                                    controlRect.Y += controlRect.Height;
                                    controlRect.Height = -controlRect.Height;
                                }
                            }
                            shiftInfo.m_ShiftAmount[i] += controlRect.Top - top;
						}
						maxBottom = top;
					}
					// Shifts accumulate, so a control below several changed bands receives the sum
					// of their changes.
					for (int i = endLocation; i < sortedControls.Count; i++)
					{
						shiftInfo.m_ShiftAmount[i] += maxBottom - oldMaxBottom;
					}
				}
			}
		}

		/// <summary>
		/// Orders by Location.Y. List.Sort is not stable, so controls with equal tops may come out
		/// in either order.
		/// </summary>
		internal static int ControlTopComparer(ARControl obj1, ARControl obj2)
		{
			return obj1.Location.Y.CompareTo(obj2.Location.Y);
		}

		/// <summary>
		/// Applies the new sizes first, then the shifts; lines move both endpoints. When the
		/// section can grow or shrink, maxBottom (passed by ref) becomes the lowest bottom among
		/// controls not marked below the section height, ignoring zero-height non-line controls.
		/// </summary>
		private static void CommitControlsLocation(Section section, IList<ARControl> ysortedList, ShiftInfo shiftInfo,
			ref float maxBottom)
		{
			int count = ysortedList.Count;
			for (int i = 0; i < count; i++)
			{
				ARControl control = ysortedList[i];

				if (shiftInfo.m_bChangedArray[i])
				{
					control.Size = shiftInfo.m_SizeArray[i];
				}

				RectangleF controlRect = control.GetBounds();
				if (control is Line)
				{
					if (controlRect.Width < 0) // handle lines which have negative width / height
					{
						controlRect.X += controlRect.Width;
						controlRect.Width = -controlRect.Width;
					}
					if (controlRect.Height < 0)
					{
						controlRect.Y += controlRect.Height;
						controlRect.Height = -controlRect.Height;
					}
				}
				float shiftAmount = shiftInfo.m_ShiftAmount[i];
				if (shiftAmount != 0)
				{
					var lineControl = control as Line;
					if (lineControl != null)
					{
						lineControl.Y1 += shiftAmount;
						lineControl.Y2 += shiftAmount;
					}
					else
					{
						controlRect.Offset(0, shiftAmount);
						control.SetBounds(controlRect);
					}
				}

				if ((section.CanGrow || section.CanShrink) && !control.m_bBelowSectionHeight)
				{
					var line = control as Line;
					if (line != null)
						maxBottom = Math.Max(maxBottom, GetLineBottom(line));
					else if (controlRect.Top != controlRect.Bottom)
					{
						float controlBottom = controlRect.Bottom;
						if (controlBottom > maxBottom)
							maxBottom = controlBottom;
					}
				}
			}
		}
		/// <summary>
		/// A line's bottom is its lower endpoint; non-vertical lines also add LineWeight divided by
		/// 288.
		/// </summary>
		internal static float GetLineBottom(Line lineControl)
		{
			float bottom = Math.Max(lineControl.Y1, lineControl.Y2);
			if (!IsVerticalLine(lineControl))
				bottom += (float)lineControl.LineWeight / 288;
			return bottom;
		}

		/// <summary>
		/// A line counts as vertical when its X endpoints differ by less than 0.01.
		/// </summary>
		internal static bool IsVerticalLine(Line lineControl)
		{
			return Math.Abs(lineControl.X1 - lineControl.X2) < 0.01;
		}

		/// <summary>
		/// initialMaxBottom is the lowest control bottom before flexing, and maxBottom is the
		/// content bottom after. When growing, a section that cannot shrink keeps its gap below the
		/// content: height 2 with content bottom 1.5 growing to 3 gives 3 + 0.5 = 3.5. Shrinking
		/// sets the height to the content bottom.
		/// </summary>
		private static void ProcessSectionFlexSize(Section section, float initialMaxBottom, float maxBottom)
		{
			if (!section.CanGrow && !section.CanShrink)
				return;

            float oldHeight = section.Height;
            if (section.CanGrow && maxBottom > oldHeight)
			{
				float dHeight = maxBottom;
                if (!section.CanShrink)
                {
                    if (oldHeight > initialMaxBottom)
                    {
                        dHeight += (oldHeight - initialMaxBottom);
                        if (dHeight < 0)
                            dHeight = 0;
                    }
                }
                else
                {
                    if (!section.CanShrink && (oldHeight - initialMaxBottom) > 0)
                    {
                        dHeight += (oldHeight - initialMaxBottom);
                    }
                }

				if (dHeight != oldHeight)
				{
					section.Height = dHeight;
				}
			}
			else if (section.CanShrink && maxBottom < oldHeight)
			{
				section.Height = maxBottom;
            }
		}
        internal bool IsSubReport
        {
            get { return m_report.IsSubReport(); }
        }

		/// <summary>
		/// The RenderPage() member function is called to perform as much execution
		/// as possible without allocation a new page. Each time this function is called,
		/// it should return when there is no more room on the current page.
		/// </summary>
		/// <param name="newPage">
		/// The Page that should be used to perform the layout.
		/// </param>
		/// <param name="left">
		/// Specifies the Left boundary of the layout area.
		/// </param>
		/// <param name="top">
		/// Specifies the Top boundary of the layout area.
		/// </param>
		/// <param name="right">
		/// Specifies the Right boundary of the layout area.
		/// </param>
		/// <param name="bottom">
		/// Specifies the Bottom boundary of the layout area.
		/// </param>
		/// <param name="status">
		/// Return status of the execution - returns Completed if the layout has
		/// been finished. Returns Cancelled if the pageLayout has been cancelled.
		/// And returns InProgress if the pageLayout is not yet finished, but can bee
		/// continued on another page. If the layout is not yet finished, this
		/// function will be called again after a new RenderLayout_t has been allocated
		/// for the next page.
		/// </param>
		/// <param name="flags">
		/// Specifies the action to perform on the passed document page.<para/>
		/// Render - Perform both layout and rendering on the passed document.<para/>
		/// Layout - Perform the layout, don't commit any rendering until
		/// RenderLayout_t "mode" is changed to Commit.<para/>
		/// Commit - Commit to the layout done in last Layout pass, doc no longer
		/// needed.<para/>
		/// ResetCommit - Ignore the last layout pass and reset the layout cycle.<para/>
		/// MarkNotReady - Mark a previously committed layout pass as no longer ready
		/// to be rendered.
		/// </param>
		void IExecReport.RenderPage(Document.Section.Page newPage, float left, float top, float right, float bottom, ExecMode flags, ref ExecStatus status)
		{
			// ResetCommit, MarkNotReady and Commit act only on the layout's commit state, and
			// return without setting status.
			if (flags == ExecMode.ResetCommit)
			{
				m_pageLayout.m_bCommitState = false;
				m_pageLayout.ResetCommit();
				return;
			}
			if (flags == ExecMode.MarkNotReady)
			{
				m_pageLayout.MarkNotReady(m_execID2);
				return;
			}
			if (flags == ExecMode.Commit)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
				return;
			}

			// A Render call only outputs what was laid out earlier; no records are processed here.
			if ((flags & ExecMode.Render) != 0)
			{
				// Output the layout for this page.

				// Commit layout if not committed yet
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();

				m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);

				POutputLayout();

				// A finished subreport raises its end event once its layout list has been fully
				// output.
				if (m_phase == 6 && IsSubReport && !m_bSubReportEndFired)
				{
					if (m_pageLayout.LayoutListIsEmpty())
					{
						m_report.RaiseReportEnd2();
						m_bSubReportEndFired = true;
					}
				}

				return;

			}
			if (m_bInitializeFailed)
			{
				throw new ReportException(Resources.ProcessReportException1);
			}
			else
			{
				m_report.SetCurrentPage(newPage);
			}

			// If the layout is not committed, the page is filled now; a layout committed in an
			// earlier pass only needs its surface set.
			if (!m_pageLayout.m_bCommitState)
			{
				// if we haven't been committed, process the layout until the page is full
				m_pageLayout.LockProgressiveOutput(true);

				m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);
				m_bBufferedProcessing = (flags & ExecMode.Buffer) != 0;

				m_pageLayout.m_bStartsAtNewPage = (flags & ExecMode.IsStartOfPage) != 0 ? true : false;
				m_pageLayout.m_bParentDoesntWrap = (flags & ExecMode.ParentDoesntWrap) != 0;

				ProcessPageTillFull();

				// After we've prepared the page, we need to reset the process blocks so
				// they aren't still ready to be output
				int n = m_pageLayout.GetListCount();
				for (int i = 0; i < n; i++)
				{
					if (!m_pageLayout.GetItem(i).m_bReadyForOutput)
					{
						m_pageLayout.GetItem(i).m_execID2 = uint.MaxValue;
					}
				}
			}
			else
			{
				m_pageLayout.SetSurface(newPage, left, top, right, bottom);
			}

			// Without the Buffer flag, layout and output happen in the same call.
			if ((flags & ExecMode.Buffer) == 0)
			{
				// Commit layout if not committed yet
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();

				POutputLayout();
			}

			// Status follows the phase. Phase 6 is Completed only when the layout list is empty
			// and the page is not full; 99 is Cancelled; any other phase means RenderPage must be
			// called again with a new page.
			switch (m_phase)
			{
				case 6:
					// layout processing is done.
					// Check to see if there are any partially committed
					// blocks in the layout list yet to be rendered
					if (!m_pageLayout.LayoutListIsEmpty() || m_pageLayout.IsPageFull())
					{
						status = ExecStatus.InProgress;
						return;
					}

					status = ExecStatus.Completed;

					if (m_phase == 6 && IsSubReport && !m_bSubReportEndFired)
					{
						if ((flags & ExecMode.Render) != 0 || m_pageLayout.LayoutListIsEmpty())
						{
							m_report.RaiseReportEnd2();
							m_bSubReportEndFired = true;

						}
					}
					break;
				case 99:
					status = ExecStatus.Cancelled;
					break;
				default:
					status = ExecStatus.InProgress;
					break;
			}
		}

		/// <summary>
		/// When nothing is laid out and nothing was output before, the commit state is reset and no
		/// output is reported. PageEnd is raised in both cases.
		/// </summary>
		private void POutputLayout()
		{
			if (m_pageLayout.IsEmpty() && !m_pageLayout.DidWeOutputAnything())
			{
				m_pageLayout.m_bCommitState = false;
				m_bAnyOutputAtAll = false;
			}
			else
				m_bAnyOutputAtAll = m_pageLayout.OutputLayout();

			// "Repeat detail until page full" inside sub-report can cause endless execution
			if (IsRepeatDetailToFill())
				RestoreControlsDataOnDetail();

			m_report.RaisePageEnd();
		}

		internal bool IsMultiColumn()
		{
			return nColumns > 1;
		}


		private void PrepareSubReportProxies()
		{
			foreach (Section section in m_report.Sections)
			{
				section.PrepareSubReportProxies();
			}
		}

		private void SetupBindings()
		{
			m_report.m_bindingLayer.SetupBindings();
		}

		/// <summary>
		/// Anchors lines and sets the TOC info to the running page number before the event. The
		/// event fires only while the report is in progress, with CurrentLocation set to the
		/// region's top-left corner.
		/// </summary>
		internal void BeforePrintSection(Section section, PageLayout.RegionData data)
		{
			section.AnchorLines();
			m_report.SetTOCActiveSection(section);
			m_report.SetTOCInfo(m_report.GetRunningPageNo());
			section.ProcessPendingBookmarks(data.m_page, data.outRect.Top);
			if (m_report.State == SectionReport.ReportState.InProgress)
			{
				section.CurrentLocation = new PointF(data.outRect.X, data.outRect.Y);
				section.FireBeforePrint(m_report);
			}
		}

		/// <summary>
		/// Mirrors BeforePrintSection, but pending bookmarks are processed after the event and the
		/// section's current location is then reset.
		/// </summary>
		internal void AfterPrintSection(Section section, PageLayout.RegionData data)
		{
			m_report.SetTOCActiveSection(section);
			m_report.SetTOCInfo(m_report.GetRunningPageNo());
			if (m_report.State == SectionReport.ReportState.InProgress)
			{
				section.FireAfterPrint(m_report);
				section.ProcessPendingBookmarks(data.m_page, data.outRect.Top);
				section.ResetCurrentLocation();
			}
		}

		/// <summary>
		/// Prepares and formats one section. The layout action is set to 7 before the Format event,
		/// and the value left afterwards is copied to the section; ProcessDetailPhase3 tests its
		/// bit 4. Designed rects are restored first, except for page footers, which
		/// ProcessPageHeaderFooter restores.
		/// </summary>
		internal void FormatSection(Section section)
		{
			m_report.m_layoutAction = 7;
			section.m_bNeedsFixUp = section.m_bGlobalNeedsFixUp;
			if (!section.m_bIsRepeating)
				section.CleanupPendingBookmarks();

			m_report.SetTOCActiveSection(section);
			m_report.SetTOCInfo(m_report.GetRunningPageNo());

			if (section.Type != SectionType.PageFooter) // Restores the sectionSize, which was changed by footer ProcessFlexSize
				RestoreRects(section);

			// Outside the in-progress state, only the preparation above is done.
			if (m_report.State != SectionReport.ReportState.InProgress)
				return;

			section.FireFormat(m_report, GetCurrentLocation(section));
			section.MarkControlsForBelowSectionHeight();
			section.m_layoutAction = m_report.m_layoutAction;

			if (section.IsVisible())
			{
				if (section.Type == SectionType.PageFooter)
				{
					// Let's remember the sectionSize
					var size = section.Height;
					ProcessFlexSize(m_sections.IndexOf(section));
					// Let's restore the sectionSize, which was changed by ProcessFlexSize
					section.Height = size;
				}
				else
				// This work (ProcessFlexSize) has to be finished after
				// the datalayer completes its work, lest its EOF status interfere with
				// DataEngine datasets and calculations
				{
					ProcessFlexSize(m_sections.IndexOf(section));
				}
			}

			// Visible sections rebuild their break list after sizing.
			if (section.IsVisible())
			{
				section.SpanListDirty = true;
				section.PrepareBreakList();
			}
		}

		/// <summary>
		/// X is the sum of the layout X positions up the chain of parent reports. Y is the layout's
		/// current position, except that page footers sit at the bottom of the destination rect and
		/// page headers at 0 once the document has a page. For example, a rect height of 10 and a
		/// footer height of 1 give y 9 before the rect offset is added.
		/// </summary>
		private PointF GetCurrentLocation(Section section)
		{
			var rect = m_pageLayout.DestRect;
			float x = GetCurrentLocationX(this);
			float y = m_pageLayout.GetLayoutDataYPos();
			if (section is PageFooter)
				y = rect.Height - section.Height;
			else if (section is PageHeader && m_report.Document.Pages.Count != 0)
				y = 0;
			return new PointF(x + rect.X, y + rect.Y);
		}

		private float GetCurrentLocationX(ProcessReport process)
		{
			float x = process.m_pageLayout.GetLocationX(process);
			var report = process.m_parentReport as SectionReport;
			if (report != null)
			{
				return x + GetCurrentLocationX(report.Process);
			}
			return x;
		}

		/// <summary>
		/// Runs once per layout pass. It starts the page (PageStart event, orientation, repeating
		/// group headers, page header), then continues the phase machine from where the last page
		/// stopped until the page is full, the report ends or the run is cancelled.
		/// </summary>
		private void ProcessPageTillFull()
		{
			// Phase 1 runs only on the first page and creates the binding caches; later pages
			// refresh the footer bindings from its cache.
			if (m_phase == 1)
			{
				m_phase = 2;
				// format page header
				if (pPageHeaderSection != null)
				{
					m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
					m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection);
					pageHeaderBindingCache = new PageBindingCache();
					pageHeaderBindingCache.PrepareCache(pPageHeaderSection);
					pageHeaderBindingCache.Update(m_report);
				}
				if (pPageFooterSection != null)
				{
					pageFooterBindingCache = new PageBindingCache();
					pageFooterBindingCache.PrepareCache(pPageFooterSection);
					pageFooterBindingCache.Update(m_report);
				}
			}
			else if (pPageFooterSection != null && m_report.m_bindingLayer != null)
			{
				m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection, pageFooterBindingCache);
			}

			// Heights are taken before PageStart so that a height changed by a handler becomes the
			// new backup. If a handler sets the header height from 1 to 1.5, later restores keep
			// 1.5.
			float initialPageHeaderHeight = 0, initialPageFooterHeight = 0;
			if (pPageHeaderSection != null)
				initialPageHeaderHeight = pPageHeaderSection.Height;
			if (pPageFooterSection != null)
				initialPageFooterHeight = pPageFooterSection.Height;

			m_report.RaisePageStart();
			if (pPageHeaderSection != null)
			{
				if (initialPageHeaderHeight != pPageHeaderSection.Height)
					_sectionHeightsBackup[pPageHeaderSection] = pPageHeaderSection.Height;
			}
			if (pPageFooterSection != null)
			{
				if (initialPageFooterHeight != pPageFooterSection.Height)
					_sectionHeightsBackup[pPageFooterSection] = pPageFooterSection.Height;
			}

			if (IsCancelled)
			{
				m_phase = 99;
				return;
			}

			CheckForOrientationAndMarginsChange();

			//Group headers for repeating on next page
			for (int i = 0; i < groupCount; i++)
			{
				var section = m_sections[groupHeadersStartPos + i];
				section.RunControlScripts(m_report);
				// A hidden header that repeats still gets its Format event.
				if (!section.IsVisible() && section.m_repeatStyle != RepeatStyle.None)
					section.FireFormat(m_report, GetCurrentLocation(section));
			}

			m_pageLayout.ResetRunningNewColumnValues();
			// ReLayout can fill the page with pieces carried over from the previous page; in that
			// case only the page header and footer are added and the pass ends.
			m_pageLayout.ReLayout();

			// Check for page full out of page header / page footer callback
			if (m_pageLayout.IsPageFull())
			{
				// this page looks like the new one
				if (PageAllowsPageHeaderFooter) ProcessPageHeaderFooter(false);
				if (m_pageLayout.IsReportHeaderCompleted())
					if (PageAllowsPageHeaderFooter) ProcessPageFooter(false);
				m_pageLayout.ReLayout();
				if (IsCancelled)
				{
					m_phase = 99;
					return;
				}
				return;
			}


			if (m_phase == 2)
			{
				// format report header
				if (pReportHeaderSection == null)
				{
					m_phase = 3;
				}
				else
				{
					// The report header is formatted and added once; its formatted flag is set
					// only around AddSection.
					pReportHeaderSection.NewIdentity();
					m_report.m_bindingLayer.UpdateBoundFields(pReportHeaderSection);
					FormatSection(pReportHeaderSection);
					pReportHeaderSection._bFormatCompleted = true;
					if (IsCancelled)
					{
						m_phase = 99;
						return;
					}
					m_pageLayout.AddSection(pReportHeaderSection);
					pReportHeaderSection._bFormatCompleted = false;
					if (IsCancelled)
					{
						m_phase = 99;
						return;
					}
					m_phase = 3;

					// Check for page full out of report header callback
					if (m_pageLayout.IsPageFull())
					{
						return;
					}
				}
			}

			// The page header is processed on every pass with growth allowed, and then its binding
			// cache is refreshed.
			if (PageAllowsPageHeaderFooter)
			{
				ProcessPageHeaderFooter(true);
				if (pPageHeaderSection != null)
				{
					pageHeaderBindingCache.Update(m_report);

					if (m_report.m_bindingLayer != null)
					{
						m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection, pageHeaderBindingCache);
					}
				}
			}


			if (IsCancelled)
			{
				m_phase = 99;
				return;
			}

			if (m_report.State != SectionReport.ReportState.InProgress)
			{
				m_phase = 99;
				return;
			}


			// bPageFilled is set when data and group footers are finished with space still on the
			// page. The pass then moves on to phase 4 without the page-full footer check or the
			// repeat-to-fill step below.
			bool bPageFilled = false;
			if (m_phase == 3)
			{
				m_pageLayout.LockProgressiveOutput(false);

				bool bAnotherIteration = true;
				bool bGroupFootersDone = false;
				bool readyForFinalChecks = false;

				// ProcessPhase3 returns true when sectionPrintIndex has moved and the loop should
				// start over.
				while (bAnotherIteration)
				{
					bAnotherIteration = ProcessPhase3(ref bGroupFootersDone, out readyForFinalChecks);
				}

				// If phase 3 stopped before its final checks, sections from the print index onward
				// get new identities before the next page.
				if (!readyForFinalChecks && m_sections != null)
				{
					for (int i = sectionPrintIndex, n = m_sections.Count; i < n; i++)
						m_sections[i].NewIdentity();
				}

				if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
				{
					if (bGroupFootersDone || groupCount == 0)
					{
						m_phase = 4;
						// Exhaust any leftover space by repeating details
						// until to fill the page (formerly outside of this
						// loop, now breaking out of the loop to make sure
						// page is full before exiting
						bPageFilled = !m_pageLayout.IsPageFull();
					}
				}

				// A full page gets its footer, and the pass ends.
				if (!bPageFilled && m_pageLayout.IsPageFull())
				{
					ProcessPageFooter(false);
					if (IsCancelled)
					{
						m_phase = 99;
					}
					return;
				}
			}

			if (!bPageFilled && !m_pageLayout.IsPageFull() && m_pageLayout.ContainDetailSections() && !IsGroupFooterExist() && IsRepeatDetailToFill())
				RepeatDetailToFill();

			// The report footer is formatted with level-0 totals applied, then added.
			if (m_phase == 4)
			{
				// print report footer section
				if (pReportFooterSection != null)
				{
					pReportFooterSection.NewIdentity();
					m_report.m_bindingLayer.UpdateBoundFields(pReportFooterSection);
					m_aggregator.ApplyLevel0TotalFields(reportFooterIndex);
					FormatSection(pReportFooterSection);
					// Check for page full out of report header callback
					if (IsCancelled)
					{
						m_phase = 99;
						return;
					}
					m_pageLayout.AddSection(pReportFooterSection);

					// Check for page full out of report footer callback
					if (IsCancelled)
					{
						m_phase = 99;
						return;
					}
				}
				m_phase = 5;
			}

			// Final phase. The layout is re-laid out if dirty, and NoData fires if nothing was
			// ever output. For subreports, page and grand totals are fixed up and the data is
			// closed. The page footer is added, and group totals at every level are fixed up
			// before moving to phase 6.
			if (m_phase == 5)
			{
				if (m_pageLayout.IsDirty())
					m_pageLayout.ReLayout();

				if (!m_pageLayout.DidWeOutputAnything())
				{
					if (!m_bDidFireNoData)
					{
						m_report.RaiseNoData();
						m_bDidFireNoData = true;
					}
					m_phase = 99;
					return;
				}

				if (IsCancelled)
				{
					// Check for page full out of report footer callback
					m_phase = 99;
					return;
				}

				if (IsSubReport)
				{
					FixUpPageTotals();
					m_aggregator.ResetPageTotals();
					FixUpGrandTotals();
					// these types of reports never get closed() so close them
					// now to avoid not having data
					m_report.LockShape(false);
				}

				if (PageAllowsPageHeaderFooter) ProcessPageFooter(false);

				if (IsSubReport)
				{
					m_report.m_dataLayer.Close();
					m_report.LockShape(false);
				}

				if (IsCancelled)
				{
					// Check for page full out of report footer callback
					m_phase = 99;
					return;
				}

				for (int i = 0; i < groupCount; i++)
				{
					FixUpGroupTotals(i);
				}
				m_phase = 6;
				return;
			}

			// Pages that stop in earlier phases still get their page footer.
			if (PageAllowsPageHeaderFooter)
				ProcessPageFooter(false);

			if (IsCancelled)
			{
				// Check for page full out of report footer callback
				m_phase = 99;
				return;
			}
		}

		/// <summary>
		/// Processes the section at sectionPrintIndex repeatedly while the page has room. Returns
		/// true to restart after an index change, and false when the page is full or the final
		/// checks are ready.
		/// </summary>
		private bool ProcessPhase3(ref bool groupFootersDone, out bool readyForFinalChecks)
		{
			readyForFinalChecks = false;
			while (!m_pageLayout.IsPageFull())
			{
				// print group headers, details and group footers
				var section = m_sections[sectionPrintIndex];
                var needAnotherIteration =ProcessSectionPhase3(section, ref groupFootersDone, out readyForFinalChecks);
				if (needAnotherIteration) return true;
				if (readyForFinalChecks) return false;
			}
			return false;
		}

		/// <summary>
		/// Formats the section at the print index if needed, adds it to the layout, then advances.
		/// Headers cache their group value and move on; the detail fetches the next record; footers
		/// fix up totals and choose the next section.
		/// </summary>
		private bool ProcessSectionPhase3(Section section, ref bool groupFootersDone, out bool readyForFinalChecks)
		{
			readyForFinalChecks = false;
			section.NewIdentity();
			SectionType sectType = section.Type;
			if (!section._bFormatCompleted)
			{
				// For Detail and Group headers, we don't want to pre-evaluate
				// some bindings until the section is actually rendered
				if (sectType != SectionType.GroupFooter && sectType != SectionType.PageHeader)
					m_report.m_bindingLayer.UpdateBoundFields(section);
				// The detail is formatted later, in PreProcessDetailPhase3, after the group checks
				// and totals.
				if (sectType != SectionType.Detail)
				{
					PreProcessSectionPhase3(section, sectType);
				}

			}
			bool continueLoop = false;

			if (sectType == SectionType.Detail && PreProcessDetailPhase3(section, out readyForFinalChecks, out continueLoop))
				return true;  // another iteration is needed

			if (readyForFinalChecks || continueLoop)
				return false;

			if(IsCancelled)
			{
				m_phase = 99;
				return false;
			}


			// Before a group footer, details are repeated into the space left above it.
			if (sectType == SectionType.GroupFooter && IsRepeatDetailToFill())
				RepeatDetailToFill(section.Height);

			m_pageLayout.AddSection(section);
			section._bFormatCompleted = false;

			if (IsCancelled)
			{
				m_phase = 99;
				return false;
			}


			if (m_report.State != SectionReport.ReportState.InProgress)
			{
				m_phase = 99;
				return false;
			}

			switch (sectType)
			{
				case SectionType.GroupHeader:
					m_report.m_bindingLayer.CacheGroupValue(sectionPrintIndex);
					sectionPrintIndex++;
					break;
				case SectionType.Detail:
					if (ProcessDetailPhase3(out readyForFinalChecks))
						return true;  // another iteration is needed
					if (readyForFinalChecks)
						return false;
					break;
				case SectionType.GroupFooter:
					readyForFinalChecks = ProcessGroupFooterPhase3();
					groupFootersDone = groupFootersDone | readyForFinalChecks;
					break;
			}
			return false;
		}

		/// <summary>
		/// Applies level-0 totals, then formats. Sections other than group footers update their
		/// bound subreports both before and after the Format event.
		/// </summary>
		private void PreProcessSectionPhase3(Section section, SectionType sectType)
		{
			m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex);
			section.m_bIsRepeating = false;
			if (sectType != SectionType.GroupFooter)
			{
				m_report.m_bindingLayer.UpdateBoundSubReports(section);
			}
			FormatSection(section);
			if (sectType != SectionType.GroupFooter)
			{
				m_report.m_bindingLayer.UpdateBoundSubReports(section);
			}
			section._bFormatCompleted = true;
		}

		/// <summary>
		/// Decides whether the detail can print for the current record. A group change seen before
		/// or after formatting moves the index toward the group footers. At EOF with no
		/// print-detail request, the footers get a final refresh, or final checks begin when there
		/// are no groups.
		/// </summary>
		private bool PreProcessDetailPhase3(Section section, out bool readyForFinalChecks, out bool continueLoop)
		{
			continueLoop = false;
			int i = 0;
			readyForFinalChecks = false;
			if (!section._bFormatCompleted)
			{
				for (i = 0; i < groupCount; i++)
				{
					if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i))
					{
						if ((!IsGroupFooterExist() && IsRepeatDetailToFill()))
							RepeatDetailToFill();

						sectionPrintIndex++;
						return true;  // another iteration is needed
					}
				}

				// BINDINGLAYER:		limit the affect of totals to only those cases
				// where an actual record is available. We don't want the totals
				// to advance when EOF becomes true if no one saw it in the
				// case of a data region scanned past end of data.
				if (!m_report.m_dataLayer.NoRecordsAvail)
				{
					m_report.m_bindingLayer.RSUpdateTotals(section, m_aggregator.Totals);
				}

				// Assume we shouldn't print the detail section by default,
				// and set that it can be true by calling PrintNext from an event
				m_sections.m_bPrintDetailFlag = false;
				PreProcessSectionPhase3(section, SectionType.Detail);
				// The second check happens after Format. The totals just added are undone and
				// marked delayed; the detail keeps its formatted flag, so the else branch below
				// adds the totals when the detail is reached again.
				for (int j = 0; j < groupCount; j++)
				{
					if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + j))
					{
						// we have encountered a grouping break, and
						// we want to revert any aggregate updates
						// made based on the value in the last record before break
						if (!m_report.m_dataLayer.NoRecordsAvail)
						{
							m_report.m_bindingLayer.RSUndoUpdateTotals(section, m_aggregator.Totals);
							section.m_bUpdateTotalsDelayed = true;
						}
						if (i != j)
						{
							m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex, j);
						}
						sectionPrintIndex++;
						return true;  // another iteration is needed
					}
				}
			}
			else
			{
				// If this section was processed earlier
				// we have to update the totals if we couldn't do
				// that before because there was no record ready

				if (section.m_bUpdateTotalsDelayed)
				{
					section.m_bUpdateTotalsDelayed = false;
                    m_report.m_bindingLayer.RSUpdateTotals(section, m_aggregator.Totals);

				}
			}

			if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
			{
				if (groupCount == 0)
				{
					readyForFinalChecks = true;
					return false;
				}
				// to handle EOF gracefully, we need to call the group footers once more
				// with NoRecords set - need to do a Format and Render for this case.
				for (i = 0; i < groupCount; i++)
				{
					Section s = m_sections[groupFootersStartPos + i];
					m_report.m_bindingLayer.UpdateBoundFields(s);
					m_report.m_bindingLayer.UpdateBoundSubReports(s);
					s.RunControlScripts(m_report);
				}
				sectionPrintIndex++;
				continueLoop = true; // this will allow this function to be entered
				// again to process group footers
			}
			return false;
		}

		/// <summary>
		/// Runs after a detail has been added. It refreshes the group footers and page caches with
		/// the current record, then advances the data if bit 4 of the layout action survived the
		/// Format event. A failed fetch ends the details; a successful one updates the group values
		/// for the next change check.
		/// </summary>
		private bool ProcessDetailPhase3(out bool readyForFinalChecks)
		{
			readyForFinalChecks = false;
			for (int i = 0; i < groupCount; i++)
			{
				Section section = m_sections[groupFootersStartPos + i];
				m_report.m_bindingLayer.UpdateBoundFields(section);
				m_report.m_bindingLayer.UpdateBoundSubReports(section);
				section.RunControlScripts(m_report);
			}

			if (pageHeaderBindingCache != null)
				pageHeaderBindingCache.Update(m_report);
			if (pageFooterBindingCache != null)
				pageFooterBindingCache.Update(m_report);

			if ((m_report.m_layoutAction & 4) != 0)
			{
				// We don't care what the returned value is; we just need to beat
				// on the data engine until we get the failure to get another
				// record, which will be EOF and hence OK
				if (!m_report.m_dataLayer.GetNextRecord(null, null))
				{
					if (!m_sections.m_bPrintDetailFlag)
					{
						if ((!IsGroupFooterExist() && IsRepeatDetailToFill()))
							RepeatDetailToFill();

						if (groupCount == 0)
						{
							readyForFinalChecks = true;
							return false;
						}

						sectionPrintIndex++;
						return true;  // another iteration is needed
					}
				}
				else
				{
					for (int i = 0; i < groupCount; i++)
					{
						m_report.m_bindingLayer.UpdateGroupValue(groupHeadersStartPos + i);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Footers are visited inner to outer, so indentLevel counts down. With two groups (headers
		/// H and H+1, detail H+2, footers H+3 and H+4), the footer at H+3 has indentLevel 1 and H+4
		/// has 0. Returns true only when the outermost footer is reached at EOF, which moves to
		/// phase 4.
		/// </summary>
		private bool ProcessGroupFooterPhase3()
		{
			// Group Footer
			int indentLevel = groupCount - (sectionPrintIndex - groupFootersStartPos) - 1;
			FixUpGroupTotals(indentLevel);

			// check for end of page
			if (sectionPrintIndex - groupFootersStartPos == groupCount - 1 && m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
			{
				m_phase = 4;
				return true;  // another iteration is needed
			}

			m_aggregator.ResetGroupTotals(indentLevel);

			// Always             
			// find whether new header to start
			for (int i = 0; i < (groupCount - (sectionPrintIndex - detailPos - 1) - 1); i++)
			{
				if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i))
				{
					sectionPrintIndex++;
					return false;
				}
			}

			// Otherwise it continues to the next footer at EOF, or goes back to this level's
			// header (H+1 in the example) to start the next group.
			if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
				sectionPrintIndex++;
			else
				sectionPrintIndex = groupHeadersStartPos + indentLevel;
			return false;
		}

		private void CheckForOrientationAndMarginsChange()
		{
			if (!IsSubReport)
			{
				bool isLandscape;
				try
				{
					// Any exception from the printer service falls back to the orientation in the
					// page settings.
					isLandscape = m_report.PrinterService.IsLandscape(m_report.PageSettings);
				}
				catch
				{
					isLandscape = m_report.PageSettings.Orientation == Document.Section.PageOrientation.Landscape;
				}

				m_report.PrinterPageSettings = new PrinterPageSettings(isLandscape, m_report.PrinterPageSettings.PaperWidth, m_report.PrinterPageSettings.PaperHeight);
				Document.Section.PageOrientation curOrientation = m_report.PrinterPageSettings.IsLandscape ? Document.Section.PageOrientation.Landscape : unchecked((Document.Section.PageOrientation)(-1));
				Document.Section.Margins marg = m_report.GetCurrentPageMargins();
				// Page geometry is recomputed only when the orientation or margins differ from the
				// last applied ones.
				if (m_curOrientation != curOrientation ||
					!marg.Equals(m_report.m_page.Margins))
				{
					_baseWidth = m_report.PrintWidth;
					m_report.CalcBoundaries();
                    RectangleF pageRect = m_report.PageRect;
					// The page rect is widened to fit the base width: left 1, right 7 and base
					// width 8 give a width of max(7, 9) - 1 = 8.
					pageRect.Width = Math.Max(m_report.PageRect.Right, m_report.PageRect.Left + _baseWidth) - pageRect.Left;
					m_pageLayout.SetSurface(m_report.m_page, pageRect.Left, pageRect.Top, pageRect.Right, pageRect.Bottom);
					m_report.m_page.Orientation = curOrientation;
					m_report.m_page.Width = m_report.CanvasSize.Width;
					m_report.m_page.Height = m_report.CanvasSize.Height;
					m_report.m_page.Margins.Left = marg.Left;
					m_report.m_page.Margins.Right = marg.Right;
					m_report.m_page.Margins.Top = marg.Top;
					m_report.m_page.Margins.Bottom = marg.Bottom;
					m_curOrientation = curOrientation;
				}
			}
		}

		/// <summary>
		/// Always true, so every header and footer guard that uses it passes.
		/// </summary>
		private bool PageAllowsPageHeaderFooter
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the last section of type Detail cast to Detail, or null when there is none.
		/// </summary>
		private Detail GetDetailSection()
		{
			Section detail = null;
			foreach (Section section in m_sections)
			{
				if (section.Type == SectionType.Detail)
					detail = section;
			}
			return detail as Detail;
		}

		private bool IsGroupFooterExist()
		{
			foreach (Section section in m_sections)
			{
				if (section.Type == SectionType.GroupFooter)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Throws when repeat-to-fill is combined with an enabled page break, a subreport, or a
		/// new-page or new-column setting; otherwise returns the flag.
		/// </summary>
		private bool IsRepeatDetailToFill()
		{
			Detail pDetail = GetDetailSection();
			if (pDetail.RepeatToFill)
			{
				if (pDetail.HasActivePageBreak())
					throw (new Exception(Resources.RepeatToFill_EnabledPageBreak));
				if (pDetail.HasSubReports())
					throw (new Exception(Resources.RepeatToFill_SubReport));
				if (pDetail.NewPage != NewPage.None)
					throw (new Exception(Resources.RepeatToFill_Newpage));
				if (pDetail.NewColumn != NewColumn.None)
					throw (new Exception(Resources.RepeatToFill_NewColumn));
			}
			return pDetail.RepeatToFill;
		}

		private void RepeatDetailToFill()
		{
			RepeatDetailToFill(0);
		}

		private void RestoreControlsDataOnDetail()
		{
			GetDetailSection().RestoreDataAfterRepeatDetails();
		}

		/// <summary>
		/// Adds copies of the detail while its height fits in the space left minus GFHeight, for at
		/// most 1000 rounds, and stops once an add consumes less than Epsilon. With space 4,
		/// GFHeight 1 and detail height 1.2, two copies are added (3 then 1.8 available), and the
		/// loop stops at 0.6.
		/// </summary>
		private void RepeatDetailToFill(float GFHeight)
		{
			Detail pDetail = GetDetailSection();
            if (pDetail == null)
                return;
            // The layout's repeat flag stays false and _isRepeated stays set on the detail while
            // copies are being added.
            m_pageLayout.m_repeatDetailFilled = false;
            pDetail._isRepeated = true;
            int rptStep = 0;
            bool repeat = true;
            while (repeat && IsRepeatDetailToFill())
            {
                rptStep++;
                pDetail.NewIdentity();
                FormatSection(pDetail);
                float left = m_pageLayout.SpaceLeft() - GFHeight;
                repeat = pDetail.Height < left && rptStep < 1000;
                if (repeat)
                {
                    pDetail._bFormatCompleted = true;
                    m_pageLayout.AddSection(pDetail);
                    pDetail._bFormatCompleted = false;
                }
                float newSpace = m_pageLayout.SpaceLeft() - GFHeight;
                if (left - newSpace < Epsilon)
                    break;
            }
            pDetail._isRepeated = false;
            m_pageLayout.m_repeatDetailFilled = true;
		}

		/// <summary>
		/// Applies to top-level reports only. Reserves room for the visible page footer and header,
		/// and throws an InvalidReport ReportException if they alone take the whole destination
		/// height. The header is added only after the report header is done, and on the report
		/// header's page only when more space is left than the reserve.
		/// </summary>
		private void ProcessPageHeaderFooter(bool bAllowGrowth)
		{
			if (!IsSubReport)
			{
				float ReservedSpace = 0;
				if (pPageFooterSection != null && pPageFooterSection.IsVisible())
				{
					RestoreRects(pPageFooterSection);
					if (bAllowGrowth)
						ProcessFlexSize(pageFooterIndex);
					ReservedSpace += pPageFooterSection.Height;
				}
				if (pPageHeaderSection != null && pPageHeaderSection.IsVisible())
				{
					ProcessFlexSize(pageHeaderIndex);
					ReservedSpace += pPageHeaderSection.Height;
				}
				if (ReservedSpace >= m_pageLayout.GetDestinationRect().Height)
				{
					throw new ReportException(Resources.ProcessReportException2){ErrorCode = ReportProcessingError.InvalidReport};
				}

				// Print page header
				if (m_pageLayout.IsReportHeaderCompleted())
				{
					if (pReportHeaderSection == null || m_phase > 2 || m_pageLayout.SpaceLeft() > ReservedSpace)
					{
						if (pPageHeaderSection != null)
						{
							pPageHeaderSection.NewIdentity();
							// After EOF the header keeps its last bound values.
							if (!m_report.m_dataLayer.EOF)
								m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
							m_aggregator.ApplyLevel0TotalFields(pageHeaderIndex);
							FormatSection(pPageHeaderSection);
							if (bAllowGrowth)
								ProcessFlexSize(pageHeaderIndex);
							pPageHeaderSection._bFormatCompleted = true;
							// Check for page full out of page header callback
							if (IsCancelled)
							{
								m_pageLayout.SetPageFooterReserve(0);
								return;
							}

							m_pageLayout.ResetIncrementalLayout();

							m_pageLayout.AddSection(pPageHeaderSection);
							pPageHeaderSection._bFormatCompleted = false;
							// Check for page full out of page header callback
							if (IsCancelled)
							{
								m_pageLayout.SetPageFooterReserve(0);
								return;
							}
							// The reserve is the footer height, or 0 when the footer is hidden; a
							// cancel above zeroes it.
							if (pPageFooterSection != null)
								m_pageLayout.SetPageFooterReserve(pPageFooterSection.IsVisible() ? pPageFooterSection.Height : 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the page footer once per page; a footer already in the layout list makes it return
		/// early. Page totals are unqueued for the details counted on this page before formatting,
		/// and growth from flex sizing is undone unless bAllowGrowth is set.
		/// </summary>
		private void ProcessPageFooter(bool bAllowGrowth)
		{
			if (pPageFooterSection == null || IsSubReport) // no page footer for pageless reports
				return;

			int tmp;
			for (tmp = (m_pageLayout.GetListCount() - 1); tmp >= 0; tmp--)
			{
				if (m_pageLayout.GetItem(tmp).m_sectType == SectionType.PageFooter)
					break;
			}
			if (tmp >= 0)
				return;

			// Print page footer
			pPageFooterSection.NewIdentity();
			m_aggregator.UnQueuePageTotals(m_pageLayout.GetDetailCountForTotals());

			m_aggregator.ApplyLevel0TotalFields(pageFooterIndex);
			FormatSection(pPageFooterSection);
			// allow to shrink page footer

			float cachedHeight = pPageFooterSection.Height;
			ProcessFlexSize(pageFooterIndex);
			if (!bAllowGrowth)
				pPageFooterSection.Height = cachedHeight;

			// Check for page full out of page footer callback
			if (IsCancelled)
			{
				return;
			}

			m_pageLayout.AddSection(pPageFooterSection);
			if (pPageFooterSection.IsVisible())
				m_pageLayout.SetPageFooterReserve(pPageFooterSection.Height);
		}

		// Call this to dynamically fix up totals in this process
		// instance.
		internal FixUpRecord AddFixUp(bool bTemp, PageLayout.CPiece pItem, PageLayout.RegionData pRegion)
		{
			if (m_fixups == null)
				m_fixups =  new List<FixUpRecord>();

			FixUpRecord pFixUp;

			if (!bTemp)
			{
				int nFixupCount = m_fixups.Count;
				int j = 0;
				for (; j < nFixupCount; j++)
				{
					PageLayout.CPiece pCurrentItem = m_fixups[j].m_item;
					if (pItem == pCurrentItem)
						break;
				}
				// A non-temporary call for a piece already tracked promotes the existing record
				// rather than adding a second one.
				if (j != nFixupCount)
				{
					pFixUp = m_fixups[j];
					pFixUp.m_bTemp = false;
					pFixUp.region = pRegion;
					// Delayed pages are tracked by the top-level report, which is the parent when
					// this is a subreport.
					if (IsSubReport)
						((SectionReport)m_parentReport).delayedPages.AddFixUp(pRegion.m_page);
					else
						m_report.delayedPages.AddFixUp(pRegion.m_page);
					return pFixUp;
				}
			}

			// Fix up values in passed fixup set

			int nSectionIndex = m_sections.IndexOf(pItem.pSection);
			pFixUp = new FixUpRecord();
			pFixUp.m_bTemp = bTemp;
			pFixUp.groupIncomplete = 0;
			pFixUp.pageCountIncomplete = 0;
			pFixUp.pageCountRunningIncomplete = 0;
			pFixUp.pageIncomplete = 0;
			pFixUp.reportIncomplete = 0;
			pFixUp.m_item = pItem;
			pFixUp.region = pRegion;
			pFixUp.sectionIndex = nSectionIndex;

			Section pSection = pItem.pSection;
			// The section data is snapshot only once per piece, so later fix-ups write into the
			// data as it was when the piece was laid out.
			if (!pItem.m_bSaved)
			{
				pItem.m_SectionData = pSection.BackupData();
				pItem.m_bSaved = true;
			}

			if (pSection.m_totalsInfo == null)
				pSection.m_totalsInfo = new ArrayList();

			int nTotalInfo = pSection.m_totalsInfo.Count;
			int i = 0;
			// Each total sets a flag. Grand totals and report-level page counts mark the report.
			// Sub totals and group page counts set bit 1 << groupIndex (index 2 gives 4; 0 or
			// below gives 1). Page totals mark the page. Running page counts are marked only on
			// the first piece of a split section.
			for (; i < nTotalInfo; i++)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)pSection.m_totalsInfo[i];
                SummaryType smt = pInfo.GetSMType();
                if (smt == SummaryType.GrandTotal)
					pFixUp.reportIncomplete = 1;
                else if (smt == SummaryType.SubTotal)
				{
					if (pInfo.groupIndex > 0)
						pFixUp.groupIncomplete |= (uint)(1 << pInfo.groupIndex);
					else
						pFixUp.groupIncomplete |= 1;
				}
                else if (smt == SummaryType.PageTotal)
					pFixUp.pageIncomplete = 1;
                else if (smt == SummaryType.PageCount)
				{
					if (pInfo.GetSMRunning() != 0)
					{
						if (pItem.m_splitStart == 0 || pItem.m_splitStart == -1.0f)
							pFixUp.pageCountRunningIncomplete = 1;
					}
					else if (pInfo.groupIndex != -1)
					{
						if (pInfo.groupIndex > 0)
							pFixUp.pageCountIncomplete |= (uint)(1 << pInfo.groupIndex);
						else
							pFixUp.pageCountIncomplete |= 1;
					}
					else // page count N
						pFixUp.reportIncomplete = 1;
				}
			}

			if (!bTemp)
			{
				if (IsSubReport)
					((SectionReport)m_parentReport).delayedPages.AddFixUp(pRegion.m_page);
				else
					m_report.delayedPages.AddFixUp(pRegion.m_page);
			}
			m_fixups.Add(pFixUp);

			return pFixUp;
		}

		/// <summary>
		/// Fills page counts into pieces that are ready or already output: running counts when
		/// bRunning is set, otherwise group counts for groupIndex's bit. Pieces from a later
		/// instance are skipped unless they are page footers. Each commit loads the piece's
		/// snapshot, writes the values, saves them back or renders the piece if complete, then puts
		/// the live section data back.
		/// </summary>
		public void FixupGroupPageCounts(uint instanceID, int groupIndex, bool bRunning)
		{
			if (m_fixups == null)
				return;

			int nFixupCount = m_fixups.Count;
			for (int i = 0; i < nFixupCount; i++)
			{
				FixUpRecord ptr = m_fixups[i];
				if (ptr.m_item.m_bReadyForOutput || ptr.m_item.m_bOutputCompleted)
				{
					Section pSection = m_sections[ptr.sectionIndex];
					if ((ptr.pageCountRunningIncomplete != 0) && bRunning)
					{
						if ((ptr.m_item.m_instanceID > instanceID) && (ptr.m_item.m_sectType != SectionType.PageFooter))
							continue;

						PageLayout.CSectionData pSaveData = pSection.BackupData();
						pSection.RestoreData(ptr.m_item.m_SectionData);

						if (pSection.m_bNeedsFixUp && (ptr.pageCountRunningIncomplete != 0))
							CommitPageCounts(pSection.m_totalsInfo, true);

						ptr.pageCountRunningIncomplete = 0;
						if (ptr.IsComplete)
						{
							if (ptr.m_bTemp)
							{
								pSection.m_bNeedsFixUp = false;
								ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
							}
							else
							{
								OutputFixup(ptr);
							}
							// RemoveAt together with i-- and nFixupCount-- keeps the loop on the
							// record that moved into this slot.
							m_fixups.RemoveAt(i);
							nFixupCount--;
							i--;
						}
						else
						{
							ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
						}

						pSection.RestoreData(pSaveData);
					}

					if (!bRunning)
					{
						uint lFlag = 1;
						if (groupIndex > 0)
							lFlag = (uint)(lFlag << groupIndex);
						if ((ptr.pageCountIncomplete & lFlag) != 0)
						{
							if ((ptr.m_item.m_instanceID > instanceID) && (ptr.m_item.m_sectType != SectionType.PageFooter))
								continue;

							PageLayout.CSectionData pSaveData = pSection.BackupData();
							pSection.RestoreData(ptr.m_item.m_SectionData);

							if (pSection.m_bNeedsFixUp && ((ptr.pageCountIncomplete & lFlag) != 0))
								CommitPageCounts(pSection.m_totalsInfo, false);

							ptr.pageCountIncomplete &= ~lFlag;
							if (ptr.IsComplete)
							{
								if (ptr.m_bTemp)
								{
									pSection.m_bNeedsFixUp = false;
									ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
								}
								else
								{
									OutputFixup(ptr);
								}
								m_fixups.RemoveAt(i);
								nFixupCount--;
								i--;
							}
							else
							{
								ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
							}

							pSection.RestoreData(pSaveData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Commits sub totals for groupIndex into every record waiting on that group's bit, using
		/// the same snapshot, commit and restore cycle.
		/// </summary>
		public void FixUpGroupTotals(int groupIndex)
		{
			if (m_fixups == null)
				return;

			int wFlag = 1;
			if (groupIndex > 0)
				wFlag = (wFlag << groupIndex);

			int nFixupCount = m_fixups.Count;
			for (int i = 0; i < nFixupCount; i++)
			{
				FixUpRecord ptr = m_fixups[i];
				if ((ptr.groupIncomplete & wFlag) != 0)
				{
					Section pSection = m_sections[ptr.sectionIndex];

					PageLayout.CSectionData pSaveData = pSection.BackupData();
					pSection.RestoreData(ptr.m_item.m_SectionData);

					bool bAlreadyCommitted = false;

					// For a repeated group header piece with the OnPageIncludeNoDetail style,
					// totals are not committed when another instance of a header for the same
					// group is in the layout list.
					if (ptr.m_item.m_repStyle == RepeatStyle.OnPageIncludeNoDetail && ptr.m_item.bRepeatPiece)
					{
						int nOutputs = m_pageLayout.GetListCount();
						int ii = 0;
						for (; ii < nOutputs; ii++)
						{
							if (m_pageLayout.GetItem(ii).m_sectType == SectionType.GroupHeader &&
								m_pageLayout.GetItem(ii).m_instanceID != ptr.m_item.m_instanceID &&
								m_pageLayout.GetItem(ii).pSection.m_groupIndex == ptr.m_item.pSection.m_groupIndex)
								break;
						}
						if (ii != nOutputs)
							bAlreadyCommitted = true;
					}
					if (!bAlreadyCommitted)
						CommitTotalArray(pSection.m_totalsInfo, SummaryType.SubTotal, groupIndex);

					ptr.groupIncomplete &= (uint)~wFlag;

					if (ptr.IsComplete)
					{
						if (ptr.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(ptr);
							// After output, pieces that are not the last keep their updated data
							// for the pieces that follow.
							if (!ptr.m_item.m_bLastPiece)
								ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
						}
						m_fixups.RemoveAt(i);
						nFixupCount--;
						i--;
					}
					else
					{
						ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
					}
					pSection.RestoreData(pSaveData);
				}
			}
		}

		/// <summary>
		/// Used at the end of a subreport. Every remaining record gets report-level page counts and
		/// grand totals, is resaved or output, and is removed, whatever its flags.
		/// </summary>
		public void FixUpGrandTotals()
		{
			if (m_fixups == null)
				return;

			int nFixupCount = m_fixups.Count;
			for (int i = 0; i < nFixupCount; i++)
			{
				FixUpRecord ptr = m_fixups[i];
				Section pSection = m_sections[ptr.sectionIndex];

				if (ptr.m_item.m_SectionData != null)
					pSection.RestoreData(ptr.m_item.m_SectionData);
				CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageCount);

				CommitTotalArray(pSection.m_totalsInfo, SummaryType.GrandTotal);

				if (ptr.m_bTemp)
				{
					pSection.m_bNeedsFixUp = false;
					ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
				}
				else
				{
					OutputFixup(ptr);
				}
				m_fixups.RemoveAt(i);
				nFixupCount--;
				i--;
			}
		}

		// Actually outputs the page region for a process
		private void OutputFixup(FixUpRecord ptr)
		{
			PageLayout.CPiece pItem = ptr.m_item;

			if ((pItem.m_la & 1) == 0) return;

			if (ptr.m_bTemp)	// can't output this now
				return;

			Section pSection = pItem.pSection;

			m_report.SetTOCActiveSection(pSection);
			if (pItem.m_splitStart == 0 || pSection.HasSubReports())
				BeforePrintSection(pSection, ptr.region);

			pSection.Render(ptr.region, m_pageLayout.DrawingLog);
			ptr.region.m_page.RefreshPageInTheCache();
			// print out subreports if needed
			if (pSection.HasSubReports())
			{
				PageLayout.SubRepRenderRec renderRec = new PageLayout.SubRepRenderRec();
				renderRec.m_execID = pItem.m_instanceID;
				renderRec.m_execID2 = pItem.m_uniqueID;
				renderRec.m_page = ptr.region.m_page;
				renderRec.m_splitPos = pItem.m_splitStart;
				renderRec.m_targetRect = m_pageLayout.GetDestinationRect();
				renderRec.m_targetRect.X = ptr.region.outRect.X;
				renderRec.m_targetRect.Width = ptr.region.outRect.Width;
				renderRec.m_targetRect.Y += pItem.m_renderRect.Y;
				renderRec.m_targetRect.Height = pItem.m_splitRange;
				renderRec.m_bParentAtStartOfPage = true;
				renderRec.m_fromFixUp = true;
				pSection.SR_Render(renderRec);
			}

			if (pItem.m_bLastPiece)
			{
				if (pSection.HasSubReports())
					pSection.SR_Cleanup(pItem.m_instanceID);

				AfterPrintSection(pSection, ptr.region);
			}

			if (IsSubReport)
				((SectionReport)m_parentReport).delayedPages.RemoveFixUp(ptr.region.m_page);
			else
				m_report.delayedPages.RemoveFixUp(ptr.region.m_page);
		}

		/// <summary>
		/// Commits page totals for every record waiting on the page flag; phase 5 calls it for
		/// subreports before the aggregator resets page totals.
		/// </summary>
		public void FixUpPageTotals()
		{
			if (m_fixups == null)
				return;

			int nFixupCount = m_fixups.Count;
			for (int i = 0; i < nFixupCount; i++)
			{
				FixUpRecord ptr = m_fixups[i];
				if (ptr.pageIncomplete != 0)
				{
					Section pSection = m_sections[ptr.sectionIndex];
					PageLayout.CSectionData pSaveData = pSection.BackupData();
					pSection.RestoreData(ptr.m_item.m_SectionData);
					CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageTotal);

					ptr.pageIncomplete = 0;
					if (ptr.IsComplete)
					{
						if (ptr.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(ptr);
						}
						m_fixups.RemoveAt(i);
						nFixupCount--;
						i--;
					}
					else
					{
						ptr.m_item.m_SectionData = pSection.ResaveData(ptr.m_item.m_SectionData);
					}

					pSection.RestoreData(pSaveData);
				}
			}
		}

		/// <summary>
		/// Group page counts are the running page minus the group's stored counter plus 1: running
		/// page 5 with a counter of 3 gives 3. bRunning selects running counts, otherwise
		/// non-running ones. Report-level counts (groupIndex -1) are set in either mode to the
		/// running page + 1.
		/// </summary>
		private void CommitPageCounts(IList totalArray, bool bRunning)
		{
			if (totalArray == null)
				return;

			int nTotalCount = totalArray.Count;
			for (int i = 0; i < nTotalCount; i++)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)totalArray[i];
                SummaryType smt = pInfo.GetSMType();
                if (smt == SummaryType.PageCount)
				{
					if (pInfo.groupIndex != -1)
					{
						if (bRunning && pInfo.GetSMRunning() != 0)
						{
							double newValue = m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;

							((GrapeCity.QuaveRen.Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(newValue);
						}
						else if (!bRunning && pInfo.GetSMRunning() == 0)
						{
							double newValue = m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;

							if (pInfo.Control is ReportInfo)
								((ReportInfo)pInfo.Control).SetPageMValue(newValue);
							else
								((GrapeCity.QuaveRen.Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(newValue);
						}
					}
					else
					{
						double newValue = m_report.GetRunningPageNo() + 1;

						if (pInfo.Control is ReportInfo)
							((ReportInfo) pInfo.Control).SetPageNValue(newValue);
						else
							((GrapeCity.QuaveRen.Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(newValue);
					}
				}
			}
		}

		private void CommitTotalArray(IList totalArray, SummaryType type)
		{
			CommitTotalArray(totalArray, type, -1);
		}

		/// <summary>
		/// Writes the final values of matching totals into their controls; sub totals must match
		/// gIndex. A GrandTotal pass also sets report-level page counts to the running page number;
		/// group page counts are skipped here.
		/// </summary>
		private void CommitTotalArray(IList totalArray, SummaryType type, int gIndex)
		{
			if (totalArray == null)
				return;

			int nTotalCount = totalArray.Count;

			for (int i = 0; i < nTotalCount; i++)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)totalArray[i];
				if (type != SummaryType.SubTotal || gIndex == pInfo.groupIndex)
				{
                    if (pInfo.GetSMType() == type || (pInfo.GetSMType() == SummaryType.PageCount && type == SummaryType.GrandTotal))
					{
						double newValue = 0;
                        if (pInfo.GetSMType() == SummaryType.PageCount)
						{
							if (pInfo.groupIndex != -1)
								continue;
							newValue = m_report.GetRunningPageNo();
						}
						else
						{
						    SummaryFunc smf;
						    if (pInfo.m_pField != null)
								smf = pInfo.m_pField.SummaryFunc;
							else if (pInfo.m_reportInfo != null)
								smf = pInfo.m_reportInfo.SummaryFunc;
                            else smf = SummaryFunc.Sum;
							// Sample variance is (count*sqTotal - total²) / (count*(count-1)), and
							// population variance divides by count² instead. Values 2 and 4 give
							// count 2, total 6 and sqTotal 20, so Var = (40 - 36) / 2 = 2 and VarP
							// = 4 / 4 = 1. The D variants use the d-prefixed accumulators the same
							// way.
							switch (smf)
							{
								case SummaryFunc.Sum:
									newValue = pInfo.total;
									break;
								case SummaryFunc.Avg:
									newValue = pInfo.total / pInfo.count;
									break;
								case SummaryFunc.Count:
									newValue = pInfo.count;
									break;
								case SummaryFunc.Min:
									newValue = pInfo.min;
									break;
								case SummaryFunc.Max:
									newValue = pInfo.max;
									break;
								case SummaryFunc.Var:
									newValue = (pInfo.count <= 1) ? 0.0 : ((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * (pInfo.count - 1)));
									break;
								case SummaryFunc.VarP:
									newValue = (pInfo.count <= 0) ? 0.0 : ((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * pInfo.count));
									break;
								case SummaryFunc.StdDev:
									newValue = (pInfo.count <= 1) ? 0.0 : ((System.Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * (pInfo.count - 1)))));
									break;
								case SummaryFunc.StdDevP:
									newValue = (pInfo.count <= 0) ? 0.0 : ((System.Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * pInfo.count))));
									break;
								case SummaryFunc.DSum:
									newValue = pInfo.dtotal;
									break;
								case SummaryFunc.DAvg:
									newValue = pInfo.dtotal / pInfo.dcount;
									break;
								case SummaryFunc.DCount:
									newValue = pInfo.dcount;
									break;
								case SummaryFunc.DVar:
									newValue = (pInfo.dcount <= 1) ? 0.0 : ((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * (pInfo.dcount - 1)));
									break;
								case SummaryFunc.DVarP:
									newValue = (pInfo.dcount <= 0) ? 0.0 : ((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * pInfo.dcount));
									break;
								case SummaryFunc.DStdDev:
									newValue = (pInfo.dcount <= 1) ? 0.0 : (System.Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * (pInfo.dcount - 1))));
									break;
								case SummaryFunc.DStdDevP:
									newValue = (pInfo.dcount <= 0) ? 0.0 : (System.Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * pInfo.dcount)));
									break;
								default:
									newValue = 0;
									break;
							}
						}
						// ReportInfo controls receive the value as their M value; totals marked as
						// dates are converted from OLE Automation date numbers.
						if (pInfo.Control is ReportInfo)
							((ReportInfo)pInfo.Control).SetPageMValue(newValue);
						else
						{
							if (pInfo.isDate)
							{
								var dt = DateTime.FromOADate(newValue);
								((GrapeCity.QuaveRen.Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dt);
							}
							else
								((GrapeCity.QuaveRen.Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(newValue);
						}
					}
				}

			}
		}

		/// <summary>
		/// Serializes the second-level state into a fresh memory stream: layout pieces first, then
		/// the section count, then each section's control data followed by its totals. The
		/// positions of the first and last live totals in the global stored list are kept so
		/// LoadExec2Info can rebuild Totals.
		/// </summary>
		private void SaveExec2Info(uint execid, uint execid2)
		{
			//get current execution class
			CExecEnvironment pEnv = GetExecEnv(execid, true);
			//if not defined - cancel
			if (pEnv == null)
				return;
			//get current second level execution info
			CExecPiece pPiece = pEnv.GetExecPiece(execid2, true);
			pPiece.ClearContent();
			pPiece.pStream = new System.IO.MemoryStream();
			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, true);
			int nSections = m_sections.Count;
			var writer = new System.IO.BinaryWriter(pPiece.pStream);
			writer.Write(nSections);
			for (int i = 0; i < nSections; i++)
			{
				m_sections[i].SaveControlData(pPiece.pStream);
				m_aggregator.SaveTotalsData(writer, i);
			}

			if (m_aggregator.Totals != null)
			{
				int nTotalCount = m_aggregator.Totals.Count;
				if (nTotalCount > 0)
				{
					pPiece.StartTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[0]);
					pPiece.EndTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[nTotalCount - 1]);
				}
			}
		}

		/// <summary>
		/// Reads the stream in the order SaveExec2Info wrote it; the stored section count is read
		/// and discarded, so the current section count has to match. An unknown piece marks the
		/// layout dirty. The stream is dropped after loading, so each save is restored at most
		/// once, and Totals is rebuilt from the saved index range.
		/// </summary>
		private void LoadExec2Info(uint execID, uint execID2)
		{
			//get current execution class
			CExecEnvironment pEnv = GetExecEnv(execID, false);
			//if not defined - just return
			if (pEnv == null)
				return;
			// get save instance for given ID2
			CExecPiece pPiece = pEnv.GetExecPiece(execID2, false);
			if (pPiece == null)
			{
				m_pageLayout.SetDirty(true);
				return;
			}
			//if no data saved - just return
			if (pPiece.pStream == null)
				return;
			pPiece.pStream.Seek(0, System.IO.SeekOrigin.Begin);
			System.IO.BinaryReader reader = new System.IO.BinaryReader(pPiece.pStream);
			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, false);

			reader.ReadInt32();
			int nSections = m_sections.Count;
			for (int i = 0; i < nSections; i++)
			{
				m_sections[i].LoadControlData(pPiece.pStream);
				m_aggregator.LoadTotalsData(reader, i);
			}
			pPiece.pStream = null;
			m_aggregator.Clear();
			int globalIdxFirst = pPiece.StartTotalIndex;
			int globalIdxLast = pPiece.EndTotalIndex;
			if (globalIdxFirst != -1 && globalIdxLast != -1)
				for (int i = globalIdxFirst; i <= globalIdxLast; i++)
				{
					Aggregator.CTotalInfo pInfo = m_aggregator.TotalsForGlobalStored[i];
					m_aggregator.Totals.Add(pInfo);
				}
		}


		//get execution class while system calls SetExecID
		private CExecEnvironment GetExecEnv(uint execid1, bool bCreate)
		{
			int i;
			CExecEnvironment pEnv = null;
			int count = m_execInfo.Count;
			for (i = 0; i < count; i++)
			{
				pEnv = (CExecEnvironment)m_execInfo[i];
				if (pEnv.m_id == execid1)
					break;
			}
			if (i == count)
			{
				if (!bCreate)
					return null;
				pEnv = new CExecEnvironment();
				pEnv.m_id = execid1;
				m_execInfo.Add(pEnv);
			}
			return pEnv;
		}

		//performs CExecEnvironment<->ProcessReport data exchange
		private void ExchangePerInstance(CExecEnvironment pEnv, bool save)
		{
			try
			{
				if (save)
				{
					pEnv.phase = m_phase;
					pEnv.baseWidth = _baseWidth;
					pEnv.bAnyOutputAtAll = m_bAnyOutputAtAll;
					pEnv.instanceID = m_instanceID;
					pEnv.sectionPrintIndex = sectionPrintIndex;
					pEnv.bSubReportEndFired = m_bSubReportEndFired;
					pEnv.dataLayer = m_report.m_dataLayer;
				}
				else
				{
					m_phase = pEnv.phase;
					_baseWidth = pEnv.baseWidth;
					m_bAnyOutputAtAll = pEnv.bAnyOutputAtAll;
					m_instanceID = pEnv.instanceID;
					sectionPrintIndex = pEnv.sectionPrintIndex;
					m_bSubReportEndFired = pEnv.bSubReportEndFired;
					m_report.m_dataLayer = pEnv.dataLayer;
				}
				//if instance we switch from is already built - just clear CExecEnvironment (not Process) info
				if (!save)
				{
					//clear current layout (after restoration)
					m_pageLayout.ClearLayout();
				}
				else
					pEnv.ClearLayoutList();
				int nCount;
				if (save)
					nCount = m_pageLayout.GetListCount();
				else
					nCount = pEnv.m_layoutList.Count;
				for (int nLayouts = 0; nLayouts < nCount; nLayouts++)
				{
					if (save)
					{
						PageLayout.CPiece pItem = m_pageLayout.GetItem(nLayouts);
						pEnv.m_layoutList.Add(pItem);
					}
					else
					{
						var pItem = (PageLayout.CPiece)pEnv.m_layoutList[nLayouts];
						m_pageLayout.AddPiece(pItem);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		//Happen only in interactive
		public void ClearDrawingLog()
		{
			m_pageLayout.ClearDrawingLog();
		}

		#region Save / Restore of Save/Restore state

		/// <summary>
		/// Pending totals work for one layout piece: per-group bit masks for sub totals and page
		/// counts, and byte flags for the report, page and running page count. IsComplete is true
		/// once all are zero; m_bTemp records are resaved rather than output.
		/// </summary>
		internal class FixUpRecord
		{


			public uint groupIncomplete;
			public uint pageCountIncomplete;
			public byte reportIncomplete;
			public byte pageIncomplete;
			public byte pageCountRunningIncomplete;

            public PageLayout.RegionData region;
			public int sectionIndex;
			public PageLayout.CPiece m_item;
            public bool m_bTemp;

            public FixUpRecord()
            {
                m_item = null;
                m_bTemp = false;
            }

            public bool IsComplete
            {
                get { return pageCountIncomplete == 0 && pageCountRunningIncomplete == 0 && groupIncomplete == 0 && reportIncomplete == 0 && pageIncomplete == 0; }
            }
		}

		/// <summary>
		/// Saved first-level execution state, with its layout pieces and a list of CExecPiece
		/// entries keyed by second-level ID.
		/// </summary>
		private class CExecEnvironment
		{
			public uint m_id;
			public int phase;
			public float baseWidth;
			public bool bAnyOutputAtAll;
			public uint instanceID;
			public int sectionPrintIndex;
			public bool bSubReportEndFired;
			public GrapeCity.QuaveRen.Data.DataLayer dataLayer;
			public readonly ArrayList m_layoutList;
			private readonly ArrayList m_execPieces;
			public CExecEnvironment()
			{
				m_layoutList = new ArrayList();
				m_execPieces = new ArrayList();
			}
			public CExecPiece GetExecPiece(uint execid2, bool bCreate)
			{
				int i;

				CExecPiece pPieces = null;

				int count = m_execPieces.Count;
				for (i = 0; i < count; i++)
				{
					pPieces = (CExecPiece)m_execPieces[i];
					if (pPieces.m_pid == execid2)
						break;
				}
				if (i == count)
				{
					if (!bCreate)
						return null;
					pPieces = CExecPiece.Create();
					pPieces.m_pid = execid2;
					m_execPieces.Add(pPieces);
				}
				return pPieces;
			}

			public void ClearLayoutList()
			{
				m_layoutList.Clear();
			}
		}
		/// <summary>
		/// Saved second-level state: the stream written by SaveExec2Info, the layout item and
		/// commit arrays, and the global total index range, which is -1 when no totals were live.
		/// </summary>
		private class CExecPiece
		{
			public uint m_pid;
			public IOStream pStream;
			public readonly ArrayList m_itemArray = new ArrayList();
			public readonly ArrayList m_commitArray = new ArrayList();

			private int _startTotalIndex = -1;
			private int _endTotalIndex = -1;

			public static CExecPiece Create()
			{
				return new CExecPiece();
			}

			/// <summary>
			/// Disposes the old stream and resets the index range before a new save.
			/// </summary>
			public void ClearContent()
			{
				if (pStream != null)
					pStream.Dispose();
				m_itemArray.Clear();
				m_commitArray.Clear();

				StartTotalIndex = -1;
				EndTotalIndex = -1;
			}

			public int StartTotalIndex
			{
				get { return _startTotalIndex; }
				set { _startTotalIndex = value; }
			}

			public int EndTotalIndex
			{
				get { return _endTotalIndex; }
				set { _endTotalIndex = value; }
			}
		}
		#endregion
	}
}
