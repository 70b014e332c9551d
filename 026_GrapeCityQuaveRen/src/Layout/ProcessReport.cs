/*
 * Runs a section report as a phase-driven state machine that fills one page per request and works
 * out totals that are only known later. SE_Initialize prepares bindings and reads the first
 * record. RenderPage then calls ProcessPageTillFull, which formats sections into the shared
 * PageLayout until the page is full, and POutputLayout emits what was laid out. Controls and
 * sections grow or shrink to fit their content, using geometry backed up at initialization as the
 * baseline. Fix-up records keep saved section data for pieces whose subtotals, page totals or page
 * counts are still open, and render those pieces once the values are committed. When one instance
 * serves several executions, SE_SetExecID swaps per-execution state in and out.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Implements IExecReport for one SectionReport. It owns the layout engine, the aggregator and
	/// a GDI graphics cache, and keeps the section index map that the processing loop reads.
	/// </summary>
	internal class ProcessReport : IExecReport
	{
		#region var and const

		/// <summary>
		/// Status codes written to RenderPage's status out parameter. Of these, only INPROGRESS,
		/// COMPLETED and CANCELLED are assigned in this class.
		/// </summary>
		public const int EXECREPORT_INIT = 0;
		public const int EXECREPORT_INPROGRESS = 1;
		public const int EXECREPORT_COMPLETED = 2;
		public const int EXECREPORT_CANCELLED = 3;
		public const int EXECREPORT_COMPLETED_INBUFFER = 4;
		/// <summary>
		/// Flag values for RenderPage's flags argument. RESETCOMMIT, MARKNOTREADY and COMMIT are
		/// matched by equality, so they take effect only when passed alone. RENDER, BUFFER,
		/// ISSTARTOFPAGE and PARENTDOESNTWRAP are tested as bits. STARTUP and NORMAL are not tested
		/// in this class.
		/// </summary>
		public const int EXECMODE_STARTUP = 2;
		public const int EXECMODE_ISSTARTOFPAGE = 4;
		public const int EXECMODE_RESETCOMMIT = 8;
		public const int EXECMODE_MARKNOTREADY = 16;
		public const int EXECMODE_COMMIT = 32;
		public const int EXECMODE_NORMAL = 0;
		public const int EXECMODE_RENDER = 64;
		public const int EXECMODE_BUFFER = 128;
		public const int EXECMODE_PARENTDOESNTWRAP = 256;

		internal SectionReport m_report;
		internal Aggregator m_aggregator;
        internal Drawing.Gdi.GraphicsCache graphicsCache;
	    public bool m_bDelayedInit = false;
		public bool m_bAnyOutputAtAll = false;
	    /// <summary>
	    /// These identify the execution and the piece within it whose state is currently loaded.
	    /// SE_SetExecID compares incoming ids against them to decide what to save and what to load.
	    /// </summary>
	    public uint m_execID2 = 0;
		public uint m_execID = 0;
		public bool m_bInPageStart = false;
		private bool m_bInitializeFailed = false;
		internal bool m_bDataInitializeFired = false;		// script event to be fired once
		/// <summary>
		/// When a record was already fetched on demand, SE_Initialize uses m_bOnDemandFetchResult
		/// instead of calling GetNextRecord again. InitializeSubreport clears both flags at the
		/// start of each subreport run.
		/// </summary>
		internal bool m_bOnDemandRecFetched = false;
		internal bool m_bOnDemandFetchResult = false;
		internal int reentry = 0;
		internal SectionCollection m_sections = null;
		public float m_baseWidth = 0f;
		int pageHeaderIndex, pageFooterIndex, reportHeaderIndex, reportFooterIndex, detailPos, sectionPrintIndex;	// index into SectionCollection
	    /// <summary>
	    /// Each start position is the index of the first GroupHeader or GroupFooter, or -1 if there
	    /// is none. Later code adds a group number to these positions to address group g, so it
	    /// relies on headers and footers each being contiguous.
	    /// </summary>
	    internal int groupHeadersStartPos, groupCount, groupFootersStartPos;
	    internal int nColumns;	// number of columns in band's detail area .... min is 1
		internal Section pPageHeaderSection, pPageFooterSection, pReportHeaderSection, pReportFooterSection;	// shortcut pointers, valid only when sections exist
	    internal int[] groupPageCounters;	// start page of current group header/footer

	    internal float colSpacing;
	    internal ColumnDirection colDir;
        #endregion

		#region Constructor/Destructor
		/// <summary>
		/// Each instance takes a fresh id from the static counter. m_startInstanceID keeps that
		/// first id, which lets SE_Initialize tell a repeat run from the first one. The reference
		/// Graphics created here is the cache that FlexSize receives in ProcessFlexSize.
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
            graphicsCache = new Drawing.Gdi.GraphicsCache(Drawing.Gdi.SafeGraphics.CreateReferenceGraphics());
		}

		/// <summary>
		/// Releases the page layout and the aggregator, then the graphics cache together with its
		/// Graphics. The cache is disposed and cleared only when it still holds a Graphics object.
		/// </summary>
		public void Dispose()
		{
			if (m_pageLayout != null)
				m_pageLayout.Dispose();
			if (m_aggregator != null)
				m_aggregator.Dispose();
			m_pageLayout = null;
			m_aggregator = null;

		    if (graphicsCache != null)
		    {
		        if (graphicsCache.Graphics != null)
		        {
		            graphicsCache.Graphics.Dispose();
		            graphicsCache.Dispose();
		            graphicsCache = null;
		        }
		    }
		}
		#endregion

		#region Web Attributes

		/// <summary>
		/// Setting this property also pushes the width to the page layout.
		/// CheckForOrientationAndMarginsChange writes m_baseWidth directly and hands the new width
		/// to the layout through SetSurface instead.
		/// </summary>
		public float BaseWidth
		{
			get { return m_baseWidth; }
			set
			{
				m_baseWidth = value;
				m_pageLayout.SetBaseWidth(m_baseWidth);
			}
		}
		#endregion Web Attributes

		#region Initialization
		/// <summary>
		/// Clears any pages already in the document and re-reads the section indexes.
		/// InitializeSubreport calls this at the start of every subreport run.
		/// </summary>
		internal void InitStep1()
		{
			m_report.Document.Pages.Clear();
			m_sections = m_report.Sections;
			SetupSectionPointers();
		}

		/// <summary>
		/// Scans the sections once to record the index of each band type and to count group
		/// headers, then caches section references and the detail's column settings. It returns
		/// false, without setting column settings or sectionPrintIndex, when there is no detail.
		/// Example: [ReportHeader, PageHeader, GroupHeader, GroupHeader, Detail, GroupFooter,
		/// GroupFooter, PageFooter, ReportFooter] gives groupHeadersStartPos 2, groupCount 2,
		/// detailPos 4, groupFootersStartPos 5 and sectionPrintIndex 2.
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

			// If a band type occurs more than once, the last index wins. The exception is the
			// group start positions, which keep the first occurrence.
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

			pPageHeaderSection = (pageHeaderIndex == -1 ? null : m_sections[pageHeaderIndex]);
			pPageFooterSection = (pageFooterIndex == -1 ? null : m_sections[pageFooterIndex]);
			pReportHeaderSection = (reportHeaderIndex == -1 ? null : m_sections[reportHeaderIndex]);
			pReportFooterSection = (reportFooterIndex == -1 ? null : m_sections[reportFooterIndex]);


			if (detailPos == -1)
				return false;

			// Allocates one slot per group. CommitPageCounts reads groupPageCounters[groupIndex]
			// as the group's start page when it computes group page counts.
			if (groupCount != 0)
			{
				groupPageCounters = new int[groupCount];
				for (int i = 0; i < groupCount; i++)
				{
					groupPageCounters[0] = 0;
				}
			}
			Section section = m_sections[detailPos];
            nColumns = section.m_columnCount;
            colDir = section.m_colDirection;
            colSpacing = section.m_columnSpacing;


			// Body printing starts at the outermost group header when groups exist, and at the
			// detail otherwise.
			if (groupHeadersStartPos == -1)
				sectionPrintIndex = detailPos;
			else
				sectionPrintIndex = groupHeadersStartPos;

			return true;
		}
		#endregion

		#region Cancelling
		/// <summary>
		/// Cancellation is a flag on the report rather than an interruption, so processing polls it
		/// between stages and stops at the next check.
		/// </summary>
		private bool IsCancelled()
		{
			return m_report.m_bCancelFlag;
		}

		private void ResetCancel()
		{
			m_report.m_bCancelFlag = false;
		}
		#endregion

		#region IExecReport Interface
		/// <summary>
		/// Prepares one execution. It rebuilds the section indexes and backs up section and control
		/// geometry so that later formatting can be undone. It then reads the first record, firing
		/// NoData when there is none, sets up bindings and assigns group indexes. It returns false
		/// on cancellation. On success it leaves m_phase at 1, so the next RenderPage begins with
		/// page header and footer setup.
		/// </summary>
		bool IExecReport.SE_Initialize(object parentReport, float left, float top, float right, float bottom)
		{
			m_sections.m_bPrintDetailFlag = false;

			// The constructor sets both ids to the same value, and this method moves m_instanceID
			// on. A mismatch therefore marks a repeat run, and a subreport then restores saved
			// geometry instead of building its cross-section control list.
			bool isRestart = (this.m_instanceID != this.m_startInstanceID);

			this.m_parentReport = parentReport;
			this.m_bDidFireNoData = false;
			this.m_instanceID = g_instanceCounter++;
			this.groupPageCounters = null;
			this.m_pageLayout.m_bCommitState = false;
			this.m_pageLayout.ResetIncrementalLayout();
			this.m_bSubReportEndFired = false;
			if (this.m_report.IsSubReport())
			{
				if (!InitializeSubreport(isRestart))
					return false;
			}

			this.SetupSectionPointers();
			this.BaseWidth = this.m_report.PrintWidth;
			this.ResetCancel();
			this.BackupRects();
			this.m_aggregator.PrepareTotalsArray();
			// A record fetched on demand before initialization is reused here. Otherwise the first
			// record is read now, so body processing starts positioned on it.
			bool hasData = (!this.m_bOnDemandRecFetched)
				? this.m_report.m_dataLayer.GetNextRecord()
				: this.m_bOnDemandFetchResult;
			// With no data, NoData fires and m_bDidFireNoData is set, and the layout is marked as
			// having output. Because of that mark, the phase-5 check does not raise NoData a
			// second time.
			if (!hasData)
			{
				this.m_report.RaiseNoData();
				this.m_bDidFireNoData = true;
				if (IsCancelled())
					return false;
				this.m_pageLayout.SetDidOutput(true);
			}
			if (IsCancelled())
				return false;
			this.PrepareSubReportProxies();
			this.SetupBindings();
			// Clears the per-section format marker so that the body loop formats each section
			// fresh for this run.
			for (int id = 0; id < this._sections.Count; id++)
			{
				Section section = this._sections[id];
				section._bFormatCompleted = false;
			}
			// Group headers get indexes 0 to groupCount-1 in order. Each group's current value is
			// evaluated and cached, so the first HasGroupValueChanged check compares the first
			// record against itself and reports no change.
			for (int id = 0; id < this.groupCount; id++)
			{
				Section section = this._sections[this.groupHeadersStartPos + id];
				section.m_groupIndex = id;
				this.m_report.m_bindingLayer.UpdateGroupValue(this.groupHeadersStartPos + id);
				this.m_report.m_bindingLayer.CacheGroupValue(this.groupHeadersStartPos + id);

				this.m_report.m_bindingLayer.UpdateBoundFields(section);
			}
			// Numbers the sections after the detail so that each footer gets its header's index.
			// Example, with groupCount 2 and headers at 2 and 3: id 3 gives section 5 the index
			// 2+(2-3)=1, pairing it with inner header 3, and id 4 gives section 6 the index 0,
			// pairing it with outer header 2. This assumes headers, detail and footers sit next to
			// each other.
			for (int id = this.groupCount + 1; id <= this.groupCount * 2; id++)
			{
				this._sections[this.groupHeadersStartPos + id].m_groupIndex = this.groupCount + (this.groupCount - id);
			}
			Section detail = this._sections[this.detailPos];
			this.m_report.m_bindingLayer.UpdateBoundFields(detail);
			// Report parameters are bound into every section, not only into data-bound bands.
			for (int id = 0; id < this._sections.Count; id++)
			{
				Section section = this._sections[id];
				this.m_report.Parameters.UpdateBoundFields(section);
			}
			this.m_phase = 1;
			this.m_pageLayout.Clear();
			return true;
		}

		/// <summary>
		/// Performs the start-up a subreport needs on each run. It resets on-demand fetch state,
		/// rebuilds the indexes, starts the script engine and raises ReportStart. DataInitialize
		/// fires only on the first run, guarded by m_bDataInitializeFired. It returns false when a
		/// handler sets the cancel flag.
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
			// A repeat run puts back the geometry saved by the previous BackupRects. The first run
			// builds the cross-section control list instead.
			if (wasExecutedBefore)
				RestoreRects();
			else
				m_report.FillCrossSectionControlList(m_report.Sections, true);

			if (IsCancelled())
				return false;

			if (!m_bDataInitializeFired)
			{
				m_bDataInitializeFired = true;
				m_report.RaiseDataInitialize();
			}

			if (IsCancelled())
				return false;

			// This shape lock is released by SE_Shutdown and by the subreport branch of phase 5.
			m_report.LockShape(true);
			m_report.InitializeSectionScripts();
			groupPageCounters = null;

			return true;
		}

	    /// <summary>
	    /// Reports how much of the current surface the page layout has already used.
	    /// </summary>
	    float IExecReport.SE_QueryPos()
		{
			return m_pageLayout.SpaceUsed();
		}

		/// <summary>
		/// Ends a run: it drops the group page counters, closes the data layer and releases the
		/// shape lock taken in InitializeSubreport.
		/// </summary>
		void IExecReport.SE_Shutdown()
		{
			groupPageCounters = null;
			m_report.m_dataLayer.Close();
			m_report.LockShape(false);
		}

		/// <summary>
		/// Switches this instance to another execution's state. When m_execID is 0xffffffff, the
		/// new ids are adopted without saving anything. Equal ids return at once. A change of the
		/// first id saves the instance state and the current piece under the old id, then loads the
		/// target environment, or starts an empty layout when that environment has no saved state.
		/// A change of only the second id swaps just the per-piece data.
		/// </summary>
		void IExecReport.SE_SetExecID(uint execID, uint execID2)
		{
			if (m_execID == 0xffffffff)
			{
				m_execID = execID;
				m_execID2 = execID2;
				return;
			}

			if ((m_execID == execID) && (m_execID2 == execID2))
				return;

			if (m_execID != execID)
			{
				CExecEnvironment pEnv = GetExecEnv(m_execID, true);
				ExchangePerInstance(pEnv, true);

				SaveExec2Info(m_execID, m_execID2);

				if (execID != 0xffffff)
				{
					pEnv = GetExecEnv(execID, false);
					if (pEnv != null)
					{
						ExchangePerInstance(pEnv, false);
					}
					else
					{
						// A new execution has no saved layout, so the incremental state and the
						// pieces are cleared instead of loaded.
						m_pageLayout.ResetIncrementalLayout();
						m_pageLayout.ClearLayout();
					}

					pEnv = GetExecEnv(execID, true);
					LoadExec2Info(execID, execID2);

					m_execID2 = execID2;
					m_execID = execID;
					return;
				}
			}
			else
			{
				// Same execution but a different piece: the current piece's layout, control data
				// and totals are saved, and then the requested piece is loaded.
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
			return this.m_report.Parameters;
		}
		#endregion

        //rect backup storage
        private readonly Dictionary<ARControl, RectangleF> _controlRectsBackup = new Dictionary<ARControl, RectangleF>();
        /// <summary>
        /// These dictionaries hold the geometry captured by BackupRects: each section's height, and
        /// each control's bounds or, for lines, its endpoints. RestoreRects copies them back before
        /// a section is formatted again, so growth from an earlier record does not carry over.
        /// </summary>
        private readonly Dictionary<Section, float> _sectionHeightsBackup = new Dictionary<Section, float>();

        #region Rect Backup
	    /// <summary>
	    /// Restores every section. Each call to the per-section overload scans the whole collection
	    /// to find its match.
	    /// </summary>
	    private void RestoreRects()
		{
			foreach (Section section in _sections)
			{
				RestoreRects(section);
			}
		}

		/// <summary>
		/// Replaces any earlier snapshot with the current heights and control bounds, and seeds
		/// m_cachedHeight with the current height. SE_Initialize calls this before any record is
		/// formatted. ProcessPageTillFull later overwrites the page header and footer heights when
		/// PageStart changes them.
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
		/// Restores one section, or every section when passed null. Sections missing from the
		/// backup keep their current geometry.
		/// </summary>
		private void RestoreRects(Section section)
		{
			foreach (Section sect in _sections)
			{
			    if (section == null || sect == section)
			    {
			        if (_sectionHeightsBackup.ContainsKey(sect))
			        {
			            sect.Height = (float) _sectionHeightsBackup[sect];
			            foreach (ARControl control in sect.EngineControls)
			            {
			                RestoreControlRect(control);
			            }
			        }
			    }
			}
		}

		/// <summary>
		/// A line's endpoints are stored in a RectangleF as X1, Y1 in X and Y and X2, Y2 in Width
		/// and Height, not as a bounding box. RestoreControlRect unpacks the same layout.
		/// SubReports also cache their own bounds.
		/// </summary>
		private void BackupControlRect(ARControl control)
		{
			if (control is Line)
			{
				Line l = (Line)control;
			    _controlRectsBackup[control] = new RectangleF(l.X1, l.Y1, l.X2, l.Y2);
			}
			else
			{
			    _controlRectsBackup[control] = control.GetBounds();
			    if (control is SubReport)
			        ((SubReport) control).CacheBounds();
			}
		}

		private void RestoreControlRect(ARControl control)
		{
		    // The dictionary indexer throws for a control that BackupRects did not capture, so
		    // restored controls must have been present at backup time.
		    RectangleF bounds = (RectangleF) _controlRectsBackup[control];
			if (!(control is Line))
			{
				control.SetBounds(bounds);
			}
			else
			{
				Line l = (Line)control;
				l.X1 = bounds.Left;
				l.Y1 = bounds.Top;
				l.X2 = bounds.Width;
				l.Y2 = bounds.Height;
			}
		}
		#endregion

		#region Shift Arrays functions
	    /// <summary>
	    /// Per-section scratch arrays for ProcessFlexSize, indexed by position in the y-sorted
	    /// control list. They hold the flexed size, whether FlexSize changed it, and the vertical
	    /// shift to apply.
	    /// </summary>
	    private class ShiftInfo
		{
			public SizeF[] m_SizeArray; // indexed by SortedControls slot
			public bool[] m_bChangedArray; // indexed into SortedControls
			public float[] m_ShiftAmount; // indexed into SortedControls
			public ArrayList m_spans;
		}

		/// <summary>
		/// Ensures there is a ShiftInfo slot for the section and arrays of at least amount entries.
		/// When the section count outgrows the slot array, all slots are replaced. The per-section
		/// arrays only grow, so entries past the current count can hold values from a larger
		/// earlier call.
		/// </summary>
		private void PrepareShiftArray(int sectionIndex, int amount)
		{
			if (m_shiftArrays == null || m_shiftArrays.Length < _sections.Count)
			{
				m_shiftArrays = new Layout.ProcessReport.ShiftInfo[_sections.Count];
			}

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
		#endregion

		#region Flex Size Section or Control

        /// <summary>
        /// Lets the controls in one section resize to their content, moves the controls below by
        /// the change, and then resizes the section. Controls are sorted by top and grouped into
        /// spans of vertically overlapping controls, then flexed. ProcessControlSpans turns each
        /// span's change of bottom into shifts for the controls after it. Only visible direct
        /// children take part, and disabled page breaks are skipped.
        /// </summary>
        private void ProcessFlexSize(Drawing.Gdi.GraphicsCache cache, int sectionIndex)
		{
			Section section = _sections[sectionIndex];

			// compute needed infomation
			ControlCollection controls = section.EngineControls;
			int nControlCount = controls.Count;
			if (nControlCount == 0)
				return;
			// Design-time bottom of the lowest included control. ProcessSectionFlexSize receives
			// it as initialMaxBottom to keep the section's original empty space below the
			// controls.
			float maxBottom = 0;
			List<ARControl> ySortedList = new List<ARControl>(controls.Count);
			foreach (ARControl c in controls)
			{
				if (c.Parent == section || c.Parent == null)
				{
					if (c.Visible && (!(c is PageBreak) || ((PageBreak)c).Enabled))
					{
						ySortedList.Add(c);

						// determine the maxBottom coordinate or the section, to possibly need to shift the control bands
						RectangleF rect = c.GetBounds();
						// A line's bounds come from its endpoints, so width or height can be
						// negative. Normalising them gives a real top and bottom for the maxBottom
						// test.
						if (c is Line && !IsVerticalLine((Line)c))
						{
							if (rect.Width < 0)
							{
								rect.X += rect.Width;
								rect.Width = -rect.Width;
							}
							if (rect.Height < 0)
							{
								rect.Y += rect.Height;
								rect.Height = -rect.Height;
							}
						}
						if (rect.Bottom > maxBottom)
							maxBottom = rect.Bottom;
					}
				}
			}
			// Sorting by top lets spans be found in one pass. List.Sort is not stable, so controls
			// with equal tops may come in any order.
			ySortedList.Sort(new Comparison<ARControl>(ControlTopComparer));
			nControlCount = ySortedList.Count;

			#region compute span locations
			// compute the datatype that holds the spans
			var spanLoc = new List<int>();
			float spanTop = -1, spanBottom = -1;

			// compute the span locations in SpanLoc[]
			int i = 0;
			// Each spanLoc entry is the index where a new span begins. A control starts a span
			// when its top reaches the current span's bottom; otherwise it may extend that bottom.
			// Example: (top, bottom) pairs (0,1), (0.5,2), (2,3) keep the first two in one span
			// whose bottom extends to 2. Index 2 then starts a new span, giving spanLoc [2, 3]
			// once the count is appended.
			for (; i < nControlCount; ++i)
			{
				// if the control changes qualify a new span increment the counter and store the index
				var cntrl = ySortedList[i];
				var rect = cntrl.GetBounds();
				if (cntrl is Line)
				{
					if (rect.Width < 0)
					{
						rect.X += rect.Width;
						rect.Width = -rect.Width;
					}
					if (rect.Height < 0)
					{
						rect.Y += rect.Height;
						rect.Height = -rect.Height;
					}
				}

				if (i == 0)
				{
					spanTop = rect.Top;
					spanBottom = rect.Bottom;
				}
				else
				{
					// if (Top of a control >= Bottom of a span)
					//		then incremeent the number of spans, and start a new span
					// Otherwise, determine if the current span needs to be extended.
					if (rect.Top + Epsilon > spanBottom || (rect.Top == spanBottom && spanBottom != spanTop))
					{
						spanLoc.Add(i);
						spanTop = rect.Top;
						spanBottom = rect.Bottom;
					}
					else if (rect.Bottom > spanBottom)
						spanBottom = rect.Bottom;
				}
			}

			// set the last controlIndex in the spanLoc list so we know where to stop processing
			spanLoc.Add(i);
			#endregion

			// now process the list again and determine if the width or offset has changed.
			float pos = 0;
			// The count can be zero when every control is hidden or nested. Then pos stays 0, and
			// a section that can shrink ends at height 0.
			if (nControlCount != 0)
			{
				PrepareShiftArray(sectionIndex, nControlCount);

				bool bGotFlex = false;
				ShiftInfo shiftInfo = m_shiftArrays[sectionIndex];

				for (i = 0; i < nControlCount; ++i)
				{
					ARControl cntrl = ySortedList[i];
					// The arrays are reused between calls, so each slot's shift and changed flag
					// is reset here before it is used.
					shiftInfo.m_ShiftAmount[i] = 0;

					RectangleF rect = cntrl.GetBounds();
					shiftInfo.m_bChangedArray[i] = false;
					if (cntrl.SupportsFlexSize())
					{
						SizeF size = rect.Size;
						// size starts as the current size and FlexSize adjusts it through ref. A
						// true result only records the new size, so spans are still measured
						// against the original bounds until CommitControlsLocation applies it.
						if (cntrl.FlexSize(graphicsCache, ref size))
						{
							shiftInfo.m_bChangedArray[i] = true;
							bGotFlex = true;
							shiftInfo.m_SizeArray[i] = size;
						}
					}
				}

				// Without any flexed control, the shifts all stay 0 and span processing is
				// skipped.
				if (bGotFlex)	// got a flex
					ProcessControlSpans(ySortedList, spanLoc, shiftInfo);

				// now move things around
				if (bGotFlex || section.CanGrow || section.CanShrink)
				{
					// The commit also runs for sections that can grow or shrink without any flex.
					// It is the step that computes pos, the new lowest bottom that sizes the
					// section.
					CommitControlsLocation(section, ySortedList, shiftInfo, ref pos);
				}
			}

			// Section height is set only after the controls have moved, and lines are re-anchored
			// last so they follow the final layout.
			ProcessSectionFlexSize(section, maxBottom, pos);
			section.AnchorLines();
		}

		/// <summary>
		/// For each span, compares its original lowest bottom with the bottom after applying flexed
		/// heights, and adds the difference to the shift of every control from the next span on, so
		/// shifts accumulate down the section. Example: a span with bottom 1.0 whose text box grows
		/// to 1.5 adds 0.5 to all later controls. A later span that shrinks by 0.2 then leaves the
		/// controls below it shifted by 0.3.
		/// </summary>
		private static void ProcessControlSpans(IList<ARControl> sortedControls, IList<int> spanLoc, ShiftInfo shiftInfo)
		{
			int start = 0;

			foreach (int end in spanLoc)
			{
				//loop h
				int first = start;
				start = end;

				// Both bottoms start at 0, so a span whose flexed controls all reach height 0 ends
				// with newMaxBottom 0, which triggers the collapse case below.
				float origMaxBottom = 0;
				float newMaxBottom = 0;
				float spanTop = -1;

				for (int i = first; i < start; ++i)
				{
					ARControl cntrl = sortedControls[i];
					RectangleF rect = cntrl.GetBounds();
					if (cntrl is Line)
					{
						if (rect.Width < 0)
						{
							rect.X += rect.Width;
							rect.Width = -rect.Width;
						}
						if (rect.Height < 0)
						{
							rect.Y += rect.Height;
							rect.Height = -rect.Height;
						}
					}

					if (rect.Bottom > origMaxBottom)
						origMaxBottom = rect.Bottom;

					if (spanTop == -1)	// initialize
						spanTop = rect.Top;
					else if (rect.Top < spanTop)
						spanTop = rect.Top;

					if (shiftInfo.m_bChangedArray[i])
					{
						// The flexed height keeps the original top, so heightChange is just the
						// new height. A flexed non-line control of height 0 does not raise
						// newMaxBottom, so a control shrunk away contributes nothing to the span.
						rect.Height = shiftInfo.m_SizeArray[i].Height;

						float heightChange = rect.Bottom - rect.Top;
						if (rect.Bottom > newMaxBottom)
						{
							if (heightChange != 0 || cntrl is Line)	// from auto shrink to 0 height
								newMaxBottom = rect.Bottom;
						}
					}
					else
					{
						if (rect.Bottom > newMaxBottom)
							newMaxBottom = rect.Bottom;
					}
				}

				// calculate the shift across the span
				if (origMaxBottom != newMaxBottom)
				{
					// When the whole span collapsed, each of its controls gets its distance below
					// spanTop added to its shift, and the span is treated as ending at its top.
					// Example: a span from 2 to 3 that collapses shifts later controls by 2 - 3 =
					// -1.
					if (origMaxBottom != 0 && newMaxBottom == 0)
					{
						// item to be shrunk to 0 height.  Shift it back to it's original position
						for (int i = first; i < start; ++i)
						{
							ARControl cntrl = sortedControls[i];
							RectangleF rect = cntrl.GetBounds();
							if (cntrl is Line)
							{
								if (rect.Width < 0)
								{
									rect.X += rect.Width;
									rect.Width = -rect.Width;
								}
								if (rect.Height < 0)
								{
									rect.Y += rect.Height;
									rect.Height = -rect.Height;
								}
							}

							shiftInfo.m_ShiftAmount[i] += rect.Top - spanTop;
						}
						newMaxBottom = spanTop;
					}

					// The loop starts at the first control of the next span. After the last span,
					// start equals the list count, so no further shift is added.
					for (int j = start; j < sortedControls.Count; ++j)
					{
						shiftInfo.m_ShiftAmount[j] += newMaxBottom - origMaxBottom;
					}
				}
			}
		}

		internal static int ControlTopComparer(ARControl obj1, ARControl obj2)
		{
			float y1 = obj1.Location.Y;
			return y1.CompareTo(obj2.Location.Y);
		}

		/// <summary>
		/// Applies the flexed sizes and accumulated shifts. For sections that can grow or shrink,
		/// it also returns through maxBottom the lowest bottom among controls not marked as below
		/// the section height. Zero-height non-line controls are ignored, so a control shrunk to
		/// nothing does not hold the section open. Lines move by shifting both endpoints, because
		/// their bounds are derived from those endpoints.
		/// </summary>
		private static void CommitControlsLocation(
			Section section,
			IList<ARControl> ysortedList,
			ShiftInfo shiftInfo,
			ref float maxBottom)
		{
			int count = ysortedList.Count;
			for (int i = 0; i < count; ++i)
			{
				var control = ysortedList[i];
				if (shiftInfo.m_bChangedArray[i])
					control.Size = shiftInfo.m_SizeArray[i];

				// Bounds are read after the new size is applied, so the offset and the bottom test
				// both use the flexed height.
				var bounds = control.GetBounds();
				if (control is Line)
				{
					if (bounds.Width < 0)
					{
						bounds.X += bounds.Width;
						bounds.Width = -bounds.Width;
					}
					if (bounds.Height < 0)
					{
						bounds.Y += bounds.Height;
						bounds.Height = -bounds.Height;
					}
				}

				float amount = shiftInfo.m_ShiftAmount[i];
				if (amount != 0)
				{
					if (control is Line)
					{
						var lineControl = (Line)control;
						lineControl.Y1 += amount;
						lineControl.Y2 += amount;
					}
					else
					{
						bounds.Offset(0, amount);
						control.SetBounds(bounds);
					}
				}

				if (section.CanGrow || section.CanShrink)
				{
					if (!control.m_bBelowSectionHeight)
					{
						if (control is Line)
						{
							maxBottom = Math.Max(maxBottom, GetLineBottom((Line)control));
						}
						else
						{
							if (bounds.Top != bounds.Bottom)
							{
								float cbottom = bounds.Bottom;
								if (cbottom > maxBottom)
									maxBottom = cbottom;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the lower endpoint plus LineWeight/288 when the line is not vertical. Example:
		/// endpoints at 1.0 and 1.2 with weight 2.88 give 1.21.
		/// </summary>
		internal static float GetLineBottom(Line lineControl)
		{
			float bottom = Math.Max(lineControl.Y1, lineControl.Y2);
			if (!IsVerticalLine(lineControl))
				bottom += lineControl.LineWeight / 288f;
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
		/// Tolerance used both for span detection in ProcessFlexSize and for the no-progress check
		/// in RepeatDetailToFill.
		/// </summary>
		const float Epsilon = 0.000001f;
		/// <summary>
		/// Resizes a section that can grow or shrink to fit maxBottom, the new lowest control
		/// bottom. It grows only when maxBottom exceeds the current height. A section that can grow
		/// but not shrink keeps the empty space that was below its lowest control at design time:
		/// height 2, design bottom 1.5 and new bottom 3 give 3 + 0.5 = 3.5. A section that can grow
		/// and shrink takes maxBottom exactly, and shrinking sets the height to maxBottom.
		/// </summary>
		private static void ProcessSectionFlexSize(Section section, float initialMaxBottom, float maxBottom)
		{
			if (!section.CanGrow && !section.CanShrink)
				return;

			float currentHeight = section.Height;
			if (section.CanGrow && maxBottom > currentHeight)
			{
				float newHeight = maxBottom;
				if (!section.CanShrink)
				{
					if (currentHeight > initialMaxBottom)
					{
						newHeight += currentHeight - initialMaxBottom;
						if (newHeight < 0)
							newHeight = 0;
					}
				}
				else if (!section.CanShrink)
				{
					if (currentHeight - initialMaxBottom > 0)
						newHeight += currentHeight - initialMaxBottom;
				}

				if (newHeight != currentHeight)
					section.Height = newHeight;
			}
			else if (section.CanShrink && maxBottom < currentHeight)
				section.Height = maxBottom;
		}
		#endregion

		#region Misc public methods
		internal bool IsSubReport()
		{
			return m_report.IsSubReport();
		}
		#endregion

		#region Render Page Output
	    /// <summary>
	    /// Handles each page request according to flags. RESETCOMMIT, MARKNOTREADY and COMMIT only
	    /// change the layout's commit state. RENDER commits and outputs what is already laid out.
	    /// Any other value formats sections into newPage through ProcessPageTillFull and, unless
	    /// BUFFER is set, outputs them at once. status reports COMPLETED once phase 6 has nothing
	    /// left, CANCELLED in phase 99, and INPROGRESS otherwise.
	    /// </summary>
	    void IExecReport.RenderPage(Document.Section.Page newPage, float left, float top, float right, float bottom, uint flags, ref uint status)
		{
			if (flags == (uint)EXECMODE_RESETCOMMIT)
			{
				m_pageLayout.m_bCommitState = false;
				m_pageLayout.ResetCommit();
				return;
			}
			else if (flags == (uint)EXECMODE_MARKNOTREADY)
			{
				m_pageLayout.MarkNotReady(m_execID2);
				return;
			}
			else if (flags == (uint)EXECMODE_COMMIT)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
			}

			else if ((flags & ((uint)EXECMODE_RENDER)) != 0)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
				m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);

				POutputLayout();

				// A subreport raises its end event once, and only after every laid-out piece has
				// been output.
				if ((m_phase == 6) && IsSubReport() && !m_bSubReportEndFired && m_pageLayout.LayoutListIsEmpty())
				{
					m_report.RaiseReportEnd2();
					m_bSubReportEndFired = true;
				}
			}
			else
			{
				if (m_bInitializeFailed)
					throw new ReportException(Resources.ProcessReportException1);

				m_report.SetCurrentPage(newPage);

				// Only an uncommitted layout is extended with new sections. A committed layout
				// just receives the new surface through SetSurface.
				if (!m_pageLayout.m_bCommitState)
				{
					m_pageLayout.LockProgressiveOutput(true);

					m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);

					m_bBufferedProcessing = (flags & ((uint)EXECMODE_BUFFER)) != 0;
					if ((flags & ((uint)EXECMODE_ISSTARTOFPAGE)) != 0)
						m_pageLayout.m_bStartsAtNewPage = true;
					else
						m_pageLayout.m_bStartsAtNewPage = false;

					m_pageLayout.m_bParentDoesntWrap = ((flags &
						(uint)EXECMODE_PARENTDOESNTWRAP) != 0);

					ProcessPageTillFull();

					for (int i = 0, nItemCount = m_pageLayout.GetListCount(); i < nItemCount; ++i)
					{
						PageLayout.CPiece pItem = m_pageLayout.GetItem(i);
						if (!pItem.m_bReadyForOutput)
							pItem.m_execID2 = 0xffffffff;
					}
				}
				else
				{
					m_pageLayout.SetSurface(newPage, left, top, right, bottom);
				}

				// Without BUFFER, the page is committed and output in this same call instead of
				// waiting for a later RENDER request.
				if ((flags & ((uint)EXECMODE_BUFFER)) == 0)
				{
					if (!m_pageLayout.m_bCommitState)
						m_pageLayout.CommitLayout();
					POutputLayout();
				}


				switch (m_phase)
				{
					case 6:
						// Phase 6 is reached only after the report footer. The run stays in
						// progress while pieces remain in the layout or the page is full, because
						// those pieces must be output on a later call.
						if (!m_pageLayout.LayoutListIsEmpty() || m_pageLayout.IsPageFull())
							status = (uint)EXECREPORT_INPROGRESS;
						else
						{
							status = (uint)EXECREPORT_COMPLETED;
							if ((m_phase == 6) && IsSubReport() && !m_bSubReportEndFired)
							{
								if (((flags & ((uint)EXECMODE_RENDER)) != 0) ||
								  m_pageLayout.LayoutListIsEmpty())
								{
									m_report.RaiseReportEnd2();
									m_bSubReportEndFired = true;
								}
							}
						}
						break;
					case 99:
						status = (uint)EXECREPORT_CANCELLED;
						break;
					default:
						status = (uint)EXECREPORT_INPROGRESS;
						break;
				}
			}
		}

		/// <summary>
		/// Outputs the committed pieces. When there is nothing at all, it resets the commit state
		/// and records that no output happened. Detail controls are restored after any
		/// repeat-to-fill copies, and PageEnd is raised after each output attempt.
		/// </summary>
		private void POutputLayout()
		{
			if (m_pageLayout.IsEmpty() && !m_pageLayout.DidWeOutputAnything())
			{
				m_pageLayout.m_bCommitState = false;
				m_bAnyOutputAtAll = false;
			}
			else
			{
				m_bAnyOutputAtAll = m_pageLayout.OutputLayout();
			}

			if (IsRepeatDetailToFill())
				RestoreControlsDataOnDetail();

			m_report.RaisePageEnd();
		}

		internal bool IsMultiColumn()
		{
			return (nColumns > 1);
		}
		#endregion

		#region Subreport methods
		/// <summary>
		/// Lets each section prepare its subreport proxies before bindings are set up in
		/// SE_Initialize.
		/// </summary>
		private void PrepareSubReportProxies()
		{
			SectionCollection coll = m_report.Sections;
			int nCount = m_report.Sections.Count;

			for (int i = 0; i < nCount; i++)
			{
				Section section = coll[i];
				section.PrepareSubReportProxies();
			}
		}

		private void SetupBindings()
		{
		    m_report.m_bindingLayer.SetupBindings();
		}
		#endregion

		#region Per Section Processing
		/// <summary>
		/// Called before a section renders. It re-anchors lines, sets the TOC context with the
		/// running page number and places pending bookmarks at the output top. While the report is
		/// in progress, it records where the section lands and fires BeforePrint.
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
		/// Counterpart of BeforePrintSection. Bookmarks are processed after AfterPrint fires, so
		/// entries still pending at that point are placed too, and the recorded location is then
		/// cleared.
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
		/// Runs the Format stage for one section. It restores geometry from the backup (except for
		/// the page footer), fires Format at the section's current location, and, if the section is
		/// still visible, flex-sizes it and rebuilds its break list. m_layoutAction is set to 7
		/// before Format and copied to the section afterwards, so a Format handler can change it.
		/// The body loop tests its 4 bit to decide whether to advance the record.
		/// </summary>
		internal void FormatSection(Section section)
		{
			m_report.m_layoutAction = 7;

			section.m_bNeedsFixUp = section.m_bGlobalNeedsFixUp;
			// A repeating section keeps the bookmarks still pending from its earlier output.
			if (!section.m_bIsRepeating)
				section.CleanupPendingBookmarks();
			m_report.SetTOCActiveSection(section);
			m_report.SetTOCInfo(m_report.GetRunningPageNo());

			if (section.Type != SectionType.PageFooter)
                RestoreRects(section);
			if (m_report.State == SectionReport.ReportState.InProgress)
			{
				section.FireFormat(m_report, GetCurrentLocation(section));
				section.MarkControlsForBelowSectionHeight();
				section.m_layoutAction = m_report.m_layoutAction;
				if (section.IsVisible())
				{
                    // The page footer's height is put back after flexing here. Whether the footer
                    // may grow is decided by ProcessPageFooter and ProcessPageHeaderFooter.
                    if (section.Type == SectionType.PageFooter)
                    {
                        float sectionHeight = section.Height;
                        this.ProcessFlexSize(graphicsCache, this.m_sections.IndexOf(section));
                        section.Height = sectionHeight;
                    }
                    else
                        this.ProcessFlexSize(graphicsCache, this.m_sections.IndexOf(section));
				}
				if (section.IsVisible())
				{
					section.SpanListDirty = true;
					section.PrepareBreakList();
				}
			}
		}

		/// <summary>
		/// Computes the page position handed to Format. X comes from the layout plus each parent
		/// report's offset, and Y from the layout's current position. Page footers sit at the
		/// destination height minus their own height, and page headers at 0 once any page exists.
		/// Example: destination height 10 and footer height 1 give top 9, plus the destination's Y.
		/// </summary>
		private PointF GetCurrentLocation(Section section)
		{
			RectangleF destRect = m_pageLayout.DestRect;
			float left = GetCurrentLocationX(this);
			float top = m_pageLayout.GetLayoutDataYPos();
			if (section is PageFooter)
			{
				top = destRect.Height - section.Height;
			}
			else if (section is PageHeader && m_report.Document.Pages.Count != 0)
			{
				top = 0;
			}
			return new PointF(left + destRect.X, top + destRect.Y);
		}

		/// <summary>
		/// Recurses through m_parentReport for as long as it is a SectionReport, adding each
		/// level's X offset.
		/// </summary>
		private float GetCurrentLocationX(ProcessReport process)
		{
			float result = process.m_pageLayout.GetLocationX(process);
			SectionReport report = process.m_parentReport as SectionReport;
			if (report == null)
				return result;

			return result + GetCurrentLocationX(report.Process); //recursively add resule for every subreport
		}
		#endregion

		#region Section Named Fragments
		/// <summary>
		/// Fills one page by advancing m_phase. Phase 1 caches the page header and footer bindings,
		/// 2 adds the report header, and 3 walks group headers, detail and group footers until the
		/// page is full or the data ends. Phase 4 adds the report footer, and 5 commits the
		/// outstanding totals and the last page footer before moving to 6. Cancellation, or a
		/// report that left InProgress, ends in phase 99. A full page returns with the phase kept,
		/// so the next call resumes where this one stopped.
		/// </summary>
		private void ProcessPageTillFull()
		{
			bool bGotNoData = false;

			if (m_phase == 1)
			{
				m_phase = 2;

				// Page header and footer bindings are cached on the first call. On later pages the
				// page-level fields are refreshed from these caches instead of being rebound.
				if (pPageHeaderSection != null)
				{
					m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
					m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection);
					pageHeaderBindingCache = new Data.PageBindingCache();
					pageHeaderBindingCache.PrepareCache(pPageHeaderSection);
					pageHeaderBindingCache.Update(m_report);
				}
				if (pPageFooterSection != null)
				{
					pageFooterBindingCache = new Data.PageBindingCache();
					pageFooterBindingCache.PrepareCache(pPageFooterSection);
					pageFooterBindingCache.Update(m_report);
				}
			}
			else if (pPageFooterSection != null && m_report.m_bindingLayer != null)
				m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection, pageFooterBindingCache);

			// Heights are captured before PageStart. If a handler changes the page header or
			// footer height, the backup is updated, so later RestoreRects calls keep the new
			// height.
			float pageHeaderHeight = 0f;
			float pageFooterHeight = 0f;
			if (pPageHeaderSection != null)
				pageHeaderHeight = pPageHeaderSection.Height;
			if (pPageFooterSection != null)
				pageFooterHeight = pPageFooterSection.Height;
			m_report.RaisePageStart();
			if (pPageHeaderSection != null && pageHeaderHeight != pPageHeaderSection.Height)
				_sectionHeightsBackup[pPageHeaderSection] = pPageHeaderSection.Height;
			if (pPageFooterSection != null && pageFooterHeight != pPageFooterSection.Height)
				_sectionHeightsBackup[pPageFooterSection] = pPageFooterSection.Height;

			if (!IsCancelled())
			{
				CheckForOrientationAndMarginsChange();

				// Group header control scripts run on each page. Hidden headers with a repeat
				// style still get Format fired here.
				for (int i = 0; i < groupCount; i++)
				{
					Section section = m_sections[groupHeadersStartPos + i];
					section.RunControlScripts(m_report);
					if (!section.IsVisible() && section.m_repeatStyle != RepeatStyle.None)
					{
						section.FireFormat(m_report, GetCurrentLocation(section));
					}
				}

				m_pageLayout.ResetRunningNewColumnValues();

				// If the page is already full after ReLayout, only the page header is added, plus
				// the footer once the report header is complete. The call then returns without
				// formatting new body sections.
				m_pageLayout.ReLayout();
				if (m_pageLayout.IsPageFull())
				{
					if (PageAllowsPageHeaderFooter())
					{
						ProcessPageHeaderFooter(false);
					}
					if (m_pageLayout.IsReportHeaderCompleted() && PageAllowsPageHeaderFooter())
					{
						ProcessPageFooter(false);
					}
					m_pageLayout.ReLayout();
					if (IsCancelled())
						goto L_Cancelled;
					return;
				}

				// The report header is formatted and added once. The phase moves to 3 before the
				// full-page check, so a report header that fills the page is not repeated on the
				// next call.
				if (m_phase == 2)
				{
					if (pReportHeaderSection == null)
						m_phase = 3;
					else
					{
						pReportHeaderSection.NewIdentity();
						m_report.m_bindingLayer.UpdateBoundFields(pReportHeaderSection);
						FormatSection(pReportHeaderSection);
						pReportHeaderSection._bFormatCompleted = true;
						if (IsCancelled())
							goto L_Cancelled;

						m_pageLayout.AddSection(pReportHeaderSection);
						pReportHeaderSection._bFormatCompleted = false;
						if (IsCancelled())
							goto L_Cancelled;
						m_phase = 3;

						if (m_pageLayout.IsPageFull())
							return;
					}
				}

				// Adds the page header for this page and reserves room for the footer, then
				// refreshes the header's page-level values from its binding cache.
				if (PageAllowsPageHeaderFooter())
				{
					ProcessPageHeaderFooter(true);

					if (pPageHeaderSection != null)
					{
						pageHeaderBindingCache.Update(m_report);
						if (m_report.m_bindingLayer != null)
							m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection, pageHeaderBindingCache);
					}
				}

				if (IsCancelled())
					goto L_Cancelled;

				if (m_report.State != SectionReport.ReportState.InProgress)
					goto L_Exit;

				// Body loop. sectionPrintIndex walks through group headers, the detail and group
				// footers. _bFormatCompleted is set between Format and AddSection and cleared
				// after the add, so a section left formatted but not added is not formatted again
				// when the loop reaches it next.
				if (m_phase == 3)
				{
					m_pageLayout.LockProgressiveOutput(false);
					// Print Body
					while (!m_pageLayout.IsPageFull())
					{
						int i = 0;
						Section section = m_sections[sectionPrintIndex];
						section.NewIdentity();
						SectionType eType = section.Type;

						if (!section._bFormatCompleted)
						{
							if (eType != SectionType.GroupFooter && eType != SectionType.PageHeader)
								m_report.m_bindingLayer.UpdateBoundFields(section);

							// Before the detail prints, a group value change on the current record
							// means the footers, which follow the detail, must come first. The
							// index moves on without printing the detail. Otherwise the record is
							// added to the running totals.
							if (eType == SectionType.Detail)
							{
								bool bHasGVChanged = false;
								// Stops at the first changed group. i keeps that group number for
								// the comparison after Format.
								for (i = 0; i < groupCount; ++i)
								{
									bHasGVChanged = m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i);
									if (bHasGVChanged)
										break;
								}

								if (bHasGVChanged)
								{
									// Repeat-to-fill pads here only when there are no group
									// footers. With footers, it runs before each footer further
									// down.
									if (!IsGroupFooterExist() && IsRepeatDetailToFill())
									{
										RepeatDetailToFill();
									}
									sectionPrintIndex++;
									continue;
								}
								else if (!m_report.m_dataLayer.NoRecordsAvail)
								{
									m_report.m_bindingLayer.RSUpdateTotals(section, m_aggregator.Totals);
								}

								m_sections.m_bPrintDetailFlag = false;
							}

							// Level-0 totals are applied before Format, so summary fields show the
							// totals that include this record.
							m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex);

							section.m_bIsRepeating = false;
							// Bound subreports are refreshed on both sides of Format for every
							// section type except group footers.
							if (eType != SectionType.GroupFooter)
							{	// hack to handle suppressed value changes. Group FOOTER has info AR-6328
								m_report.m_bindingLayer.UpdateBoundSubReports(section);
							}
							FormatSection(section);
							if (eType != SectionType.GroupFooter)
							{	// hack to handle suppressed value changes. Group FOOTER has info
								m_report.m_bindingLayer.UpdateBoundSubReports(section);
							}
							section._bFormatCompleted = true;

							// Group values are checked again after Format. If one changed, the
							// totals just added are undone and flagged as delayed, and the detail
							// is left formatted but unprinted while control moves to the footers.
							// When the detail is reached again with _bFormatCompleted still set,
							// the else branch applies the delayed totals instead of formatting
							// again. If the changed group differs from the one seen before Format,
							// that group's level-0 totals are applied.
							if (eType == SectionType.Detail)
							{
								for (int j = 0; j < groupCount; ++j)
								{
									bool hasGVChanged = m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + j);
									if (hasGVChanged)
									{
										if (!m_report.m_dataLayer.NoRecordsAvail)
										{
											m_report.m_bindingLayer.RSUndoUpdateTotals(section, m_aggregator.Totals);
											section.m_bUpdateTotalsDelayed = true;
										}
										if (i != j)
											m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex, j);
										sectionPrintIndex++;
										goto L_continue;
									}
								}
							}
						}
						else if (eType == SectionType.Detail && section.m_bUpdateTotalsDelayed)
						{
							section.m_bUpdateTotalsDelayed = false;
							m_report.m_bindingLayer.RSUpdateTotals(section, m_aggregator.Totals);
						}

						// Data ran out before any detail printed. The footers are bound and their
						// scripts run without being printed, then the index moves past the detail.
						// With no groups, the body ends at once.
						if (eType == SectionType.Detail && m_report.m_dataLayer.EOF &&
							!m_sections.m_bPrintDetailFlag)
						{	// got NoData so can't call GotoNextGroup() without prior attempt to print detail band
							// got NoData before the header at "->This should be processed on a subreport<-" was formatted.
							if (groupCount == 0)
							{
								goto L_out;
							}
							// have to process groupFooters out.
							for (i = 0; i < groupCount; ++i)
							{
								Section pFooter = m_sections[groupFootersStartPos + i];
								//printcallback is required here, to avoid problems with section sorting and script
								m_report.m_bindingLayer.UpdateBoundFields(pFooter);

								m_report.m_bindingLayer.UpdateBoundSubReports(pFooter);

								pFooter.RunControlScripts(m_report);
							}
							sectionPrintIndex++;
						}
						else
						{
							if (IsCancelled())
								goto L_Cancelled;
							// With repeat-to-fill, copies of the detail fill the space above this
							// footer while keeping room for the footer's own height.
							if (eType == SectionType.GroupFooter && IsRepeatDetailToFill())
							{
								RepeatDetailToFill(section.Height);
							}
							m_pageLayout.AddSection(section);
							section._bFormatCompleted = false;
							if (IsCancelled())
								goto L_Cancelled;

							if (m_report.State != SectionReport.ReportState.InProgress)
								goto L_Exit;

							switch (eType)
							{
								// Caching the header's value makes later HasGroupValueChanged
								// calls compare against the value this group was printed with. The
								// index then moves to the next header or to the detail.
								case SectionType.GroupHeader:
									m_report.m_bindingLayer.CacheGroupValue(sectionPrintIndex);
									++sectionPrintIndex;
									break;

								// Footers are bound and their scripts run after each detail, while
								// the current record is still loaded and before the next record is
								// read.
								case SectionType.Detail:

									// Run Detail's footer scripts
									for (i = 0; i < groupCount; ++i)
									{
										Section pFooter = m_sections[groupFootersStartPos + i];
										m_report.m_bindingLayer.UpdateBoundFields(pFooter);
										m_report.m_bindingLayer.UpdateBoundSubReports(pFooter);
										pFooter.RunControlScripts(m_report);
									}

									if (pageHeaderBindingCache != null)
										pageHeaderBindingCache.Update(m_report);
									if (pageFooterBindingCache != null)
										pageFooterBindingCache.Update(m_report);

									// If the Format handler cleared the 4 bit of m_layoutAction,
									// the record is not advanced, and the same detail prints again
									// on the next pass.
									if ((m_report.m_layoutAction & 4) == 0)
										break;

									// With no next record, the index moves to the innermost
									// footer, or the body ends when there are no groups; a set
									// m_bPrintDetailFlag keeps the detail current instead. With a
									// new record, group values are re-evaluated for the change
									// checks before the next detail.
									if (!m_report.m_dataLayer.GetNextRecord())
									{
										if (m_sections.m_bPrintDetailFlag)
											break;
										if (!IsGroupFooterExist() && IsRepeatDetailToFill())
										{
											RepeatDetailToFill();
										}
										if (groupCount == 0)
										{
											goto L_out;
										}
										sectionPrintIndex++;
									}
									else
									{
										for (int j = 0; j < groupCount; ++j)
										{
											m_report.m_bindingLayer.UpdateGroupValue(groupHeadersStartPos + j);
										}
									}
									break;

								// Maps the footer's position to its group number, with the
								// outermost group as 0. Example: with groupCount 2 and footers at
								// 5 and 6, footer 5 gives 2-0-1 = 1, the inner group, and footer 6
								// gives 0. Subtotal fix-ups waiting on that group are then
								// committed.
								case SectionType.GroupFooter:
									int gFooterIndex = groupCount - (sectionPrintIndex - groupFootersStartPos) - 1;
									FixUpGroupTotals(gFooterIndex);

									if (sectionPrintIndex - groupFootersStartPos == groupCount - 1 &&
										m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
									{
										bGotNoData = true;
										m_phase = 4;
									}
									if (m_phase == 4)
										goto L_out;


									// After the group's totals are reset, the loop below checks
									// the groups outside this footer. Footer 5 checks group 0, and
									// footer 6 checks none. A change there means the next footer
									// out must print too.
									m_aggregator.ResetGroupTotals(gFooterIndex);

									// see if any more group footers to process
									for (i = 0; i < groupCount - (sectionPrintIndex - detailPos - 1) - 1; i++)
									{
										if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i))
										{
											++sectionPrintIndex;
											goto L_continue;
										}
									}
									// At end of data, the loop continues outward to the next
									// footer. Otherwise it jumps back to this group's header, so
									// that header and the inner ones print for the new record.
									// Example: after footer 5 (group 1), the index becomes 2 + 1 =
									// 3, the inner header.
									if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
									{
										++sectionPrintIndex;
									}
									else
									{
										sectionPrintIndex = groupHeadersStartPos + gFooterIndex;
									}
									break;
							}
						}

						L_continue:
						; //empty statement - to satisfy label syntax
					}

					// When the page fills, the sections from the current index onward get a new
					// identity before the page is closed.
					if (m_sections != null)
					{
						int sectionsCount = m_sections.Count;
						for (int id = sectionPrintIndex; id < sectionsCount; ++id)
						{
							m_sections[id].NewIdentity();
						}
					}

					// At end of data with no pending detail, the report footer phase follows if
					// there are no groups or the last footer has printed. When room remains,
					// control goes straight to the report footer instead of closing the page.
					L_out:
					if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
					{
						if (bGotNoData || groupCount == 0)
						{
							m_phase = 4;
							// if the detail section, and group footer section is not allowed to grow. then we need to ensure that there is enough room for page footer
							// to be placed on the bottom. 
							if (!m_pageLayout.IsPageFull())
								goto L2;
						}
					}
					// A full page gets its footer and returns with the phase unchanged, so the
					// next call continues the body.
					if (m_pageLayout.IsPageFull())
					{
						ProcessPageFooter(false);
						if (IsCancelled())
							goto L_Cancelled;
						return;
					}
				}

				// Without group footers, repeat-to-fill pads the rest of the page with detail
				// copies once body printing stops on a page that still has room.
				if (!m_pageLayout.IsPageFull()
				  && m_pageLayout.ContainDetailSections() && !IsGroupFooterExist() && IsRepeatDetailToFill())
				{
					RepeatDetailToFill();
				}

				// Phase 4 formats the report footer with the level-0 totals at its own index and
				// adds it, then moves to phase 5.
				L2:
				if (m_phase == 4)
				{
					if (pReportFooterSection == null)
					{
						m_phase = 5;
					}
					else
					{
						pReportFooterSection.NewIdentity();
						m_report.m_bindingLayer.UpdateBoundFields(pReportFooterSection);

						m_aggregator.ApplyLevel0TotalFields(reportFooterIndex);
						
						FormatSection(pReportFooterSection);
						if (IsCancelled())
						{
							goto L_Cancelled;
						}
						m_pageLayout.AddSection(pReportFooterSection);
						if (IsCancelled())
						{
							goto L_Cancelled;
						}
						m_phase = 5;
					}
				}
				// Final step. When nothing was output, NoData fires once, and control falls
				// through to phase 99, which RenderPage reports as cancelled. Otherwise a
				// subreport commits its page and grand totals itself, the page footer is added,
				// and the subtotal fix-ups for each group are committed before the move to phase
				// 6.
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
					}
					else if (!IsCancelled())
					{
						if (IsSubReport())
						{
							FixUpPageTotals();
							m_aggregator.ResetPageTotals();
							FixUpGrandTotals();

							m_report.LockShape(false);
						}

						if (PageAllowsPageHeaderFooter())
						{
							ProcessPageFooter(false);
						}

						if (IsSubReport())
						{
							m_report.m_dataLayer.Close();
							m_report.LockShape(false);
						}

						if (!IsCancelled())
						{
							for (int i = 0; i < groupCount; ++i)
							{
								FixUpGroupTotals(i);
							}

							m_phase = 6;
							return;
						}

						goto L_Cancelled;
					}
				}
				else
				{
					// Phases before 4 end the call here because the page is full. The page footer
					// closes the page, and the phase is kept for the next call.
					if (PageAllowsPageHeaderFooter())
					{
						ProcessPageFooter(false);
					}

					if (IsCancelled())
						goto L_Cancelled;

					return;
				}
			}

			// Cancellation and a report that left InProgress both set phase 99, which RenderPage
			// turns into EXECREPORT_CANCELLED.
			L_Cancelled:
			m_phase = 99;
			return;

			L_Exit:
			m_phase = 99;
		}

		/// <summary>
		/// Runs for top-level reports only. When the printer orientation or the current margins
		/// differ from the stored page, it recomputes the boundaries, resets the layout surface,
		/// and copies size, orientation and margins to m_report.m_page.
		/// </summary>
		private void CheckForOrientationAndMarginsChange()
		{
			if (IsSubReport()) //IsSubReport() determines that report belongs to subreport control
				return;

			PageOrientation newOrientation = PageOrientation.Default;
			if (m_report.Document.Printer.Landscape)
				newOrientation = PageOrientation.Landscape;

			Margins newMargins = m_report.GetCurrentPageMargins();

			if (m_curOrientation != newOrientation || !newMargins.Equals(m_report.m_page.Margins))
			{
				m_baseWidth = m_report.PrintWidth;
				m_report.CalcBoundaries();
				RectangleF newDest = m_report.PageRect;
				// The surface extends at least the print width past its left edge. Example: left
				// 1, right 7 and print width 8 give a width of max(7, 9) - 1 = 8.
				newDest.Width = Math.Max(m_report.PageRect.Right, m_report.PageRect.Left + m_baseWidth) - newDest.Left;

				m_pageLayout.SetSurface(m_report.m_page, newDest.Left, newDest.Top, newDest.Right, newDest.Bottom);
				m_report.m_page.Orientation = newOrientation;

				m_report.m_page.Width = m_report.CanvasSize.Width;
				m_report.m_page.Height = m_report.CanvasSize.Height;

				m_report.m_page.Margins.Left = newMargins.Left;
				m_report.m_page.Margins.Right = newMargins.Right;

				m_report.m_page.Margins.Top = newMargins.Top;
				m_report.m_page.Margins.Bottom = newMargins.Bottom;

				m_curOrientation = newOrientation;
			}
		}

		private bool PageAllowsPageHeaderFooter()
		{
			return true;
		}

		/// <summary>
		/// Returns the last section whose type is Detail, cast to Detail.
		/// </summary>
		private Detail GetDetailSection()
		{
			Section s=null;
			foreach (Section section in m_sections)
			{
				if (section.Type == SectionType.Detail)
					s = section;
			}
			return s as Detail;
		}

		private bool IsGroupFooterExist()
		{
			bool isExist = false;
			foreach (Section section in m_sections)
			{
				if (section.Type == SectionType.GroupFooter)
					isExist = true;
			}
			return isExist;
		}
		/// <summary>
		/// Validates the setting on each call. Repeat-to-fill combined with an enabled page break,
		/// subreports, a new page or a new column setting on the detail throws an exception.
		/// </summary>
		private bool IsRepeatDetailToFill()
		{
			Detail detail = GetDetailSection();
			if (detail.RepeatToFill)
			{
				if (detail.HasActivePageBreak())
				{
					throw new Exception(Resources.RepeatToFill_EnabledPageBreak);
				}
				if (detail.HasSubReports())
				{
					throw new Exception(Resources.RepeatToFill_SubReport);
				}
				if (detail.NewPage != NewPage.None)
				{
					throw new Exception(Resources.RepeatToFill_Newpage);
				}
				if (detail.NewColumn != NewColumn.None)
				{
					throw new Exception(Resources.RepeatToFill_NewColumn);
				}
			}
			return detail.RepeatToFill;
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
		/// Adds formatted copies of the detail while each one fits in the space left minus
		/// GFHeight, the room held for a group footer. The loop stops when a copy does not fit,
		/// after 1000 copies, or when an added copy used less than Epsilon of space. Example: with
		/// 3 units left, detail height 1 and GFHeight 0.5, two copies are added (at 2.5 and 1.5
		/// available), and the third sees 0.5 and stops.
		/// </summary>
		private void RepeatDetailToFill(float GFHeight)
		{
			Detail section = GetDetailSection();
			if (section != null)
			{
				m_pageLayout.m_repeatDetailFilled = false;
				section._isRepeated = true;
				int RFcount = 0;
				bool notFilled = true;
				while (notFilled && IsRepeatDetailToFill())
				{
					RFcount++;
					section.NewIdentity();
					FormatSection(section);
					float spaceLeft = m_pageLayout.SpaceLeft() - GFHeight;
					notFilled = section.Height < spaceLeft && RFcount < 1000;
					if (notFilled)
					{
						section._bFormatCompleted = true;
						m_pageLayout.AddSection(section);
						section._bFormatCompleted = false;
					}
					float spaceLeftAfter = m_pageLayout.SpaceLeft() - GFHeight;
					if (spaceLeft - spaceLeftAfter < Epsilon)
						break;
				}
				section._isRepeated = false;
				m_pageLayout.m_repeatDetailFilled = true;
			}
		}

		/// <summary>
		/// Runs for top-level reports only. It sizes the page footer (flexing it only when
		/// bAllowGrowth is set) and the page header to find the space they need, and throws an
		/// invalid-report error when that fills the destination. Once the layout reports the report
		/// header complete, it formats and adds the page header and reserves room for a visible
		/// footer. Cancellation clears the footer reserve.
		/// </summary>
		private void ProcessPageHeaderFooter(bool bAllowGrowth)
		{
			if (!IsSubReport())
			{
				float nNeededSpace = 0;

				if (pPageFooterSection != null && pPageFooterSection.IsVisible())
				{
					RestoreRects(pPageFooterSection);
					if (bAllowGrowth)
                        ProcessFlexSize(graphicsCache, pageFooterIndex);
					nNeededSpace += pPageFooterSection.Height;
				}

				if (pPageHeaderSection != null && pPageHeaderSection.IsVisible())
				{
                    ProcessFlexSize(graphicsCache, pageHeaderIndex);
					nNeededSpace += pPageHeaderSection.Height;
				}

				// Example: a destination height of 10 with a header of 4 and a footer of 6 gives
				// 10 ≥ 10, so the report is rejected.
				if (nNeededSpace >= m_pageLayout.GetDestinationRect().Height)
					throw new ReportException(Resources.ProcessReportException2)
					{
							ErrorCode = ReportProcessingError.InvalidReport
					};

				if (m_pageLayout.IsReportHeaderCompleted())
				{
					// While the report header is still in phase 2, the page header is added only
					// if the space left exceeds what the header and footer need.
					if (pReportHeaderSection == null || m_phase > 2 || m_pageLayout.SpaceLeft() > nNeededSpace)
					{
						if (pPageHeaderSection != null)
						{
							pPageHeaderSection.NewIdentity();
							if (!m_report.m_dataLayer.EOF)
								m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
							m_aggregator.ApplyLevel0TotalFields(pageHeaderIndex);
							FormatSection(pPageHeaderSection);
							if (bAllowGrowth)
                                ProcessFlexSize(graphicsCache, pageHeaderIndex);
							pPageHeaderSection._bFormatCompleted = true;
							if (IsCancelled())
							{
								m_pageLayout.SetPageFooterReserve(0f);
								return;
							}

							m_pageLayout.ResetIncrementalLayout();
							m_pageLayout.AddSection(pPageHeaderSection);
							pPageHeaderSection._bFormatCompleted = false;
							if (IsCancelled())
							{
								m_pageLayout.SetPageFooterReserve(0f);
								return;
							}

							if (pPageFooterSection != null)
								m_pageLayout.SetPageFooterReserve(pPageFooterSection.IsVisible() ? pPageFooterSection.Height : 0f);
						}
					}
				}
			}
		}


		/// <summary>
		/// Adds the page footer at most once per page, returning if the layout already holds a
		/// footer piece. Page totals queued for this page's details are applied first. The footer
		/// is flexed but gets its pre-flex height back unless bAllowGrowth is true, and every call
		/// in this class passes false.
		/// </summary>
		private void ProcessPageFooter(bool bAllowGrowth)
		{
			if (pPageFooterSection == null || IsSubReport())
				return;

			int nSection;
			for (nSection = m_pageLayout.GetListCount() - 1; nSection >= 0; --nSection)
			{
				if (m_pageLayout.GetItem(nSection).m_sectType == SectionType.PageFooter)
					break;
			}
			if (nSection >= 0)
				return;

			pPageFooterSection.NewIdentity();
			m_aggregator.UnQueuePageTotals(m_pageLayout.GetDetailCountForTotals());
			m_aggregator.ApplyLevel0TotalFields(pageFooterIndex);

			FormatSection(pPageFooterSection);

			float oldHeight = pPageFooterSection.Height;
		    ProcessFlexSize(graphicsCache, pageFooterIndex);

			if (!bAllowGrowth)
				pPageFooterSection.Height = oldHeight;

			if (IsCancelled())
				return;
			m_pageLayout.AddSection(pPageFooterSection);

			if (pPageFooterSection.IsVisible())
				m_pageLayout.SetPageFooterReserve(pPageFooterSection.Height);
		}
		#endregion

		#region FixUp Methods

        /// <summary>
        /// A pending update for a laid-out piece whose summary values are not final yet.
        /// groupIncomplete and pageCountIncomplete are bit masks with bit g for group g, where
        /// indexes of 0 and below use bit 0. The byte fields are 0/1 flags. The record is complete
        /// when all of them are zero, and the piece is then rendered, or resaved for temporary
        /// records.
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

            public bool IsComplete()
            {
                return (pageCountIncomplete == 0 && pageCountRunningIncomplete == 0
                  && groupIncomplete == 0 && reportIncomplete == 0 && pageIncomplete == 0);
            }

        }

        /// <summary>
        /// Saved state of one execution id: the instance fields exchanged by ExchangePerInstance,
        /// the layout pieces, and one CExecPiece per second id.
        /// </summary>
        private class CExecEnvironment
		{
			public uint m_id;
			public readonly System.Collections.ArrayList m_layoutList;
			private readonly System.Collections.ArrayList m_execPieces;

			public int phase;
			public float baseWidth;
			public bool bAnyOutputAtAll;
			public UInt32 instanceID;
			public int sectionPrintIndex;
			public bool bSubReportEndFired;
			public Data.DataLayer dataLayer;

			public CExecEnvironment()
			{
				m_layoutList = new ArrayList();
				m_execPieces = new ArrayList();
			}

			/// <summary>
			/// Linear search by execid2. A missing piece is created and appended when bCreate is
			/// true; otherwise the method returns null.
			/// </summary>
			public CExecPiece GetExecPiece(uint execid2, bool bCreate)
			{
				int index;

				CExecPiece pPiece = null;
				int count = m_execPieces.Count;
				for (index = 0; index < count; ++index)
				{
					pPiece = (CExecPiece)m_execPieces[index];
					if (pPiece.m_pid == execid2)
						break;
				}

				if (index == count)
				{
					if (!bCreate)
						return null;

					pPiece = CExecPiece.Create();
					pPiece.m_pid = execid2;
					m_execPieces.Add(pPiece);
				}

				return pPiece;
			}

			public void ClearLayoutList()
			{
				m_layoutList.Clear();
			}
		}

		/// <summary>
		/// Snapshot of one piece: layout item and commit arrays, a stream with layout, control and
		/// totals data, and the index range of TotalsForGlobalStored in use. The range is -1 to -1
		/// when no totals were stored.
		/// </summary>
		private class CExecPiece
		{
			public readonly ArrayList m_itemArray = new ArrayList();
			public readonly ArrayList m_commitArray = new ArrayList();
			public uint m_pid;
			public Stream pStream;

			public CExecPiece()
			{
			}

			public static CExecPiece Create()
			{
				return new CExecPiece();
			}

			/// <summary>
			/// Disposes the previous stream before SaveExec2Info attaches a new one, and resets the
			/// totals range to -1.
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

			int _startTotalIndex = -1;

			public int StartTotalIndex
			{
				get { return _startTotalIndex; }
				set { _startTotalIndex = value; }
			}

			int _endTotalIndex = -1;

			public int EndTotalIndex
			{
				get { return _endTotalIndex; }
				set { _endTotalIndex = value; }
			}		
		}

		/// <summary>
		/// Registers a fix-up for a layout piece. A non-temporary call reuses an existing record
		/// for the same piece, making it permanent with the new region. A new record backs up the
		/// section data once per piece and sets flags from the section's summary fields: grand
		/// totals and report-level page counts set reportIncomplete, subtotals and group page
		/// counts set group bits, and running page counts are flagged only when m_splitStart is 0
		/// or -1. Permanent fix-ups register their page as delayed.
		/// </summary>
		internal ProcessReport.FixUpRecord AddFixUp(bool bTemp, PageLayout.CPiece pItem, PageLayout.RegionData pRegion)
		{
			if (m_fixups == null)
				m_fixups = new List<ProcessReport.FixUpRecord>();

			ProcessReport.FixUpRecord pFixUp;
			if (!bTemp)
			{
				int fixUpCount = m_fixups.Count;
				int index;
				for (index = 0; index < fixUpCount; ++index)
				{
					PageLayout.CPiece p = m_fixups[index].m_item;
					if (pItem == p)
						break;
				}

				if (index != fixUpCount)
				{
					pFixUp = m_fixups[index];
					pFixUp.m_bTemp = false;
					pFixUp.region = pRegion;
					// A subreport registers the delayed page with its parent report rather than
					// with its own.
					if (IsSubReport())
						((SectionReport)(m_parentReport)).delayedPages.AddFixUp(pRegion.m_page); 
					else
						m_report.delayedPages.AddFixUp(pRegion.m_page);
					return pFixUp;
				}
			}

			int sectionIndex = m_sections.IndexOf(pItem.pSection);

			int j;
			pFixUp = new ProcessReport.FixUpRecord();
			pFixUp.m_bTemp = bTemp;
			pFixUp.groupIncomplete =
				pFixUp.pageCountIncomplete = 0;
			pFixUp.pageCountRunningIncomplete =
				pFixUp.pageIncomplete =
				pFixUp.reportIncomplete = 0;
			pFixUp.m_item = pItem;
			pFixUp.region = pRegion;
			pFixUp.sectionIndex = sectionIndex;

			Section pSection = pItem.pSection;
			if (!pItem.m_bSaved)
			{
				pItem.m_SectionData = pSection.BackupData();
				pItem.m_bSaved = true;
			}

			if (pSection.m_totalsInfo == null)
				pSection.m_totalsInfo = new ArrayList();

			int totalsCount = pSection.m_totalsInfo.Count;
			for (j = 0; j < totalsCount; ++j)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)pSection.m_totalsInfo[j];

				SummaryType type = pInfo.GetSMType();
				if (type == SummaryType.GrandTotal)
					pFixUp.reportIncomplete = 1;
				if (type == SummaryType.SubTotal)
				{
					// Example: a subtotal on group 2 sets bit value 4 (1 << 2), while groups 0 and
					// 1 use values 1 and 2.
					if (pInfo.groupIndex > 0)
						pFixUp.groupIncomplete |= (uint)(1 << pInfo.groupIndex);
					else
						pFixUp.groupIncomplete |= 1;
				}
				else if (type == SummaryType.PageTotal)
					pFixUp.pageIncomplete = 1;
				else if (type == SummaryType.PageCount)
				{
					if (pInfo.GetSMRunning() != 0)
					{
						if (pItem.m_splitStart == 0 || pItem.m_splitStart == -1)
							pFixUp.pageCountRunningIncomplete = 1;
					}
					else
					{
						if (pInfo.groupIndex != -1)
						{
							if (pInfo.groupIndex > 0)
								pFixUp.pageCountIncomplete |= (uint)(1 << pInfo.groupIndex);
							else
								pFixUp.pageCountIncomplete |= 1;
						}
						else
							pFixUp.reportIncomplete = 1;
					}
				}
			}
			if (!bTemp)
			{
				if (IsSubReport())
					((SectionReport)(m_parentReport)).delayedPages.AddFixUp(pRegion.m_page);
				else
					m_report.delayedPages.AddFixUp(pRegion.m_page);
			}

			m_fixups.Add(pFixUp);

			return pFixUp;
		}

	    public void ClearDrawingLog()
	    {
	        m_pageLayout.ClearDrawingLog();
	    }

	    // Update values of page count on group and ReportInfo controls and fixup region
		public void FixupGroupPageCounts(uint instanceID, int groupIndex, bool bRunning)
		{
			if (m_fixups == null)
				return;

			int fixUpCount = m_fixups.Count;
			for (int j = 0; j < fixUpCount; ++j)
			{
				ProcessReport.FixUpRecord pInfo = m_fixups[j];
				if (!(pInfo.m_item.m_bReadyForOutput || pInfo.m_item.m_bOutputCompleted))
					continue;
				Section pSection = m_sections[pInfo.sectionIndex];

				if ((pInfo.pageCountRunningIncomplete != 0) && bRunning)
				{
					if (pInfo.m_item.m_instanceID <= instanceID || pInfo.m_item.m_sectType == SectionType.PageFooter)
					{
						PageLayout.CSectionData pSectionData = pSection.BackupData();
						pSection.RestoreData(pInfo.m_item.m_SectionData);

						if (pSection.m_bNeedsFixUp && pInfo.pageCountRunningIncomplete != 0)
						{
							CommitPageCounts(pSection.m_totalsInfo, true);
						}
						
						pInfo.pageCountRunningIncomplete = 0;

						if (pInfo.IsComplete())
						{
							if (pInfo.m_bTemp)
							{
								pSection.m_bNeedsFixUp = false;
								pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
							}
							else
							{
								OutputFixup(pInfo);
							}

							m_fixups.RemoveAt(j);
							--fixUpCount;
							--j;
						}
						else
						{
							pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
						}

						pSection.RestoreData(pSectionData);
					}
				}

				if (!bRunning)
				{
					int mask = 1;
					// Example: groupIndex 3 gives mask 8, while groupIndex 0 gives mask 1.
					if (groupIndex > 0)
						mask <<= groupIndex;
					if ((pInfo.pageCountIncomplete & mask) != 0)
					{
						if (pInfo.m_item.m_instanceID <= instanceID || pInfo.m_item.m_sectType == SectionType.PageFooter)
						{
							PageLayout.CSectionData pSectionData = pSection.BackupData();
							pSection.RestoreData(pInfo.m_item.m_SectionData);

							if (pSection.m_bNeedsFixUp && (pInfo.pageCountIncomplete & mask) != 0)
							{
								CommitPageCounts(pSection.m_totalsInfo, false);
							}

							pInfo.pageCountIncomplete &= (uint)~mask;
							if (pInfo.IsComplete())
							{
								if (pInfo.m_bTemp)
								{
									pSection.m_bNeedsFixUp = false;
									pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
								}
								else
								{
									OutputFixup(pInfo);
								}

								m_fixups.RemoveAt(j);
								--fixUpCount;
								--j;
							}
							else
							{
								pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
							}

							pSection.RestoreData(pSectionData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Commits subtotals for one group into each fix-up waiting on it, loading the piece's
		/// saved data around the commit. A repeated header piece with OnPageIncludeNoDetail is left
		/// uncommitted when another header instance of the same group is on the page, but its bit
		/// is still cleared. After output, a piece that is not the last part is resaved.
		/// </summary>
		public void FixUpGroupTotals(int groupIndex)
		{
			if (m_fixups == null)
				return;

			int mask = 1;
			if (groupIndex > 0)
				mask <<= groupIndex;

			int count = m_fixups.Count;
			for (int i = 0; i < count; i++)
			{
				ProcessReport.FixUpRecord pInfo = m_fixups[i];
				if ((pInfo.groupIncomplete & mask) != 0)
				{
					Section pSection = m_sections[pInfo.sectionIndex];

					PageLayout.CSectionData pSectionData = pSection.BackupData();
					pSection.RestoreData(pInfo.m_item.m_SectionData);

					if (pInfo.m_item.bRepeatPiece &&
					    pInfo.m_item.m_repStyle == RepeatStyle.OnPageIncludeNoDetail)
					{
						int listCount = m_pageLayout.GetListCount();
						int index;
						for (index = 0; index < listCount; ++index)
						{
						    // don't check SectionData.m_groupIndex when deciding delete fixup
							if (m_pageLayout.GetItem(index).m_sectType == SectionType.GroupHeader &&
								m_pageLayout.GetItem(index).m_instanceID != pInfo.m_item.m_instanceID &&
								m_pageLayout.GetItem(index).pSection.m_groupIndex == pInfo.m_item.pSection.m_groupIndex)
								break;
						}

						if (index != listCount)
							goto L_continue;
					}

					CommitTotalArray(pSection.m_totalsInfo, SummaryType.SubTotal, groupIndex);
					L_continue:
					pInfo.groupIncomplete &= (uint)~mask;
					if (pInfo.IsComplete())
					{
						if (pInfo.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(pInfo);
							if (!pInfo.m_item.m_bLastPiece)
								pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
						}

						m_fixups.RemoveAt(i);
						--count;
						--i;
					}
					else
						pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);

					pSection.RestoreData(pSectionData);
				}
			}
		}

		/// <summary>
		/// Commits report page counts and grand totals for every fix-up present at entry, then
		/// outputs or resaves each one. Each pass handles element 0, removes it and decrements
		/// count. Unlike the other fix-up passes, the section's live data is not backed up and
		/// restored around the commit.
		/// </summary>
		public void FixUpGrandTotals()
		{
			if (m_fixups == null)
				return;

			int count = m_fixups.Count;
			for (int i = 0; i < count; --count)
			{
				ProcessReport.FixUpRecord pInfo = m_fixups[i];
				Section pSection = m_sections[pInfo.sectionIndex];
				if (pInfo.m_item.m_SectionData != null)
					pSection.RestoreData(pInfo.m_item.m_SectionData);
				CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageCount);
				CommitTotalArray(pSection.m_totalsInfo, SummaryType.GrandTotal);
				if (pInfo.m_bTemp)
				{
					pSection.m_bNeedsFixUp = false;
					pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
				}
				else
				{
					OutputFixup(pInfo);
				}

				m_fixups.RemoveAt(i);
			}
		}

		/// <summary>
		/// Renders a completed fix-up's piece into its saved region. Only non-temporary records
		/// whose piece has the 1 bit of m_la set are drawn. The first part, or any part of a
		/// section with subreports, gets BeforePrint. Subreports render into a rectangle built from
		/// the destination and the piece offsets, and the last part gets AfterPrint. The page's
		/// delayed entry is released after drawing.
		/// </summary>
		private void OutputFixup(ProcessReport.FixUpRecord ptr)
		{
			PageLayout.CPiece pItem = ptr.m_item;
			//! (pItem.m_la & 1) - rest of the page
			
			if (((pItem.m_la & 1) == 0) || ptr.m_bTemp)
				return;
			Section pSection = pItem.pSection;
			m_report.SetTOCActiveSection(pSection);
			if (pItem.m_splitStart == 0 || pSection.HasSubReports())
				BeforePrintSection(pSection, ptr.region);

			pSection.Render(graphicsCache, ptr.region, m_pageLayout.DrawingLog);

			ptr.region.m_page.RefreshPageInTheCache();

			if (pSection.HasSubReports())
			{
				PageLayout.SubRepRenderRec r = new PageLayout.SubRepRenderRec();
	
				r.m_execID = pItem.m_instanceID;
				r.m_execID2 = pItem.m_uniqueID;
				r.m_page = ptr.region.m_page;
				r.m_splitPos = pItem.m_splitStart;
				// Example: destination top 1, piece render Y 2 and split range 3 give a subreport
				// area at Y 3 with height 3, taking X and width from the output region.
				r.m_targetRect = m_pageLayout.GetDestinationRect();
				r.m_targetRect.X = ptr.region.outRect.X;
				r.m_targetRect.Width = ptr.region.outRect.Width;
				r.m_targetRect.Y += pItem.m_renderRect.Y;
				r.m_targetRect.Height = pItem.m_splitRange;
				r.m_bParentAtStartOfPage = true;
				r.m_fromFixUp = true;

				pSection.SR_Render(r);
			}

			if (pItem.m_bLastPiece)
			{
				if (pSection.HasSubReports())
					pSection.SR_Cleanup(pItem.m_instanceID);
				
				AfterPrintSection(pSection, ptr.region);
			}

			if (IsSubReport())
				((SectionReport)(m_parentReport)).delayedPages.RemoveFixUp(ptr.region.m_page); 
			else
				m_report.delayedPages.RemoveFixUp(ptr.region.m_page);
		}

		/// <summary>
		/// Commits page totals into every fix-up waiting on them, with the same load and restore of
		/// section data as FixUpGroupTotals.
		/// </summary>
		public void FixUpPageTotals()
		{
			if (m_fixups == null)
				return;

			int count = m_fixups.Count;
			for (int i = 0; i < count; ++i)
			{
				ProcessReport.FixUpRecord pInfo = m_fixups[i];
				if (pInfo.pageIncomplete != 0)
				{
					Section pSection = m_sections[pInfo.sectionIndex];

					PageLayout.CSectionData pSectionData = pSection.BackupData();
					pSection.RestoreData(pInfo.m_item.m_SectionData);
					CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageTotal);
					pInfo.pageIncomplete = 0;
					if (pInfo.IsComplete())
					{
						if (pInfo.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(pInfo);
						}

						m_fixups.RemoveAt(i);
						--i;
						--count;
					}
					else
						pInfo.m_item.m_SectionData = pSection.ResaveData(pInfo.m_item.m_SectionData);

					pSection.RestoreData(pSectionData);
				}
			}
		}

		/// <summary>
		/// Writes page-count values into summary controls. A group count is the number of pages
		/// since the group's start page: running page 7 with a start of 5 gives 3. bRunning selects
		/// running or non-running group counts. Ungrouped counts get the running page plus 1
		/// whatever bRunning is.
		/// </summary>
		private void CommitPageCounts(IList totalArray, bool bRunning)
		{
			if (totalArray == null)
				return;
			int arrayCount = totalArray.Count;
			for (int i = 0; i < arrayCount; ++i)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)totalArray[i];
				if (pInfo.GetSMType() != SummaryType.PageCount)
					continue;

				if (pInfo.groupIndex != -1)
				{
					if (bRunning && (pInfo.GetSMRunning() != 0))
					{
						double val;
						val = m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;
						((IControlInternal)pInfo.Control).SetDefaultBoundValue(val);
					}
					else if (!bRunning && (pInfo.GetSMRunning() == 0))
					{
						double val;
						val = m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;
						if (pInfo.Control is ReportInfo)
						{
							((ReportInfo)pInfo.Control).SetPageMValue(val);
						}
						else
							((IControlInternal)pInfo.Control).SetDefaultBoundValue(val);
					}
					continue;
				}
				else if (pInfo.Control is ReportInfo)	// for PageN's
				{
					double val;
					val = m_report.GetRunningPageNo() + 1;
					((ReportInfo)pInfo.Control).SetPageNValue(val);
					continue;
				}

				{
					double val;
					val = m_report.GetRunningPageNo() + 1;
					((IControlInternal)pInfo.Control).SetDefaultBoundValue(val);
				}
			}
		}

		private void CommitTotalArray(IList totalArray, SummaryType type)
		{
			CommitTotalArray(totalArray, type, -1);
		}

		/// <summary>
		/// Evaluates each matching summary and writes the result to its control. SubTotal matches
		/// only entries of gIndex. A GrandTotal request also picks up ungrouped page counts, which
		/// take the running page number. Sample variance is (n·Σx² − (Σx)²)/(n(n−1)) and population
		/// variance divides by n². Example: values 2 and 4 give count 2, total 6 and sqTotal 20, so
		/// Var = (40−36)/2 = 2 and VarP = 4/4 = 1.
		/// </summary>
		private void CommitTotalArray(IList totalArray, SummaryType type, int gIndex)
		{
			if (totalArray == null)
				return;

			int arrayCount = totalArray.Count;
			for (int i = 0; i < arrayCount; ++i)
			{
				Aggregator.CTotalInfo pInfo = (Aggregator.CTotalInfo)totalArray[i];
				if (type != SummaryType.SubTotal || gIndex == pInfo.groupIndex)
				{
					if (pInfo.GetSMType() == type || (pInfo.GetSMType() == SummaryType.PageCount && type == SummaryType.GrandTotal))
					{
						double val = 0;
						if (pInfo.GetSMType() == SummaryType.PageCount)
						{
							if (pInfo.groupIndex != -1)
								continue;
							val = m_report.GetRunningPageNo();
						}
						else
						{
							// The summary function comes from the bound field, then from the
							// ReportInfo, and defaults to Sum. The D variants read the dtotal and
							// dcount fields instead.
							SummaryFunc func;
							if (pInfo.m_pField != null)
								func = pInfo.m_pField.SummaryFunc;
							else if (pInfo.m_reportInfo != null)
								func = pInfo.m_reportInfo.SummaryFunc;
							else
								func = SummaryFunc.Sum;

							switch (func)
							{
								case SummaryFunc.Sum:
									val = pInfo.total;
									break;
								case SummaryFunc.Avg:
									val = pInfo.total / pInfo.count;
									break;
								case SummaryFunc.Count:
									val = pInfo.count;
									break;
								case SummaryFunc.Min:
									val = pInfo.min;
									break;
								case SummaryFunc.Max:
									val = pInfo.max;
									break;
								case SummaryFunc.Var:
									if (pInfo.count > 1.0)
										val = (pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) /
										  (pInfo.count * (pInfo.count - 1.0));
									else
										val = 0.0;
									break;
								case SummaryFunc.VarP:
									if (pInfo.count > 0.0)
										val = (pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) /
										  (pInfo.count * pInfo.count);
									else
										val = 0.0;
									break;
								case SummaryFunc.StdDev:
									if (pInfo.count > 1.0)
										val = Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) /
										  (pInfo.count * (pInfo.count - 1.0)));
									else
										val = 0.0;
									break;
								case SummaryFunc.StdDevP:
									if (pInfo.count > 0.0)
										val = Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) /
										  (pInfo.count * pInfo.count));
									else
										val = 0.0;
									break;
								case SummaryFunc.DSum:
									val = pInfo.dtotal;
									break;
								case SummaryFunc.DAvg:
									val = pInfo.dtotal / pInfo.dcount;
									break;
								case SummaryFunc.DCount:
									val = pInfo.dcount;
									break;
								case SummaryFunc.DVar:
									if (pInfo.dcount > 1.0)
										val = (pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) /
										  (pInfo.dcount * (pInfo.dcount - 1.0));
									else
										val = 0.0;
									break;
								case SummaryFunc.DVarP:
									if (pInfo.dcount > 0.0)
										val = (pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) /
										  (pInfo.dcount * pInfo.dcount);
									else
										val = 0.0;
									break;
								case SummaryFunc.DStdDev:
									if (pInfo.dcount > 1.0)
										val = Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) /
										  (pInfo.dcount * (pInfo.dcount - 1.0)));
									else
										val = 0.0;
									break;
								case SummaryFunc.DStdDevP:
									if (pInfo.dcount > 0.0)
										val = Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) /
										  (pInfo.dcount * pInfo.dcount));
									else
										val = 0.0;
									break;
								default:
									val = 0.0;
									break;
							}
						}

						// ReportInfo takes the value through SetPageMValue. Date summaries are
						// converted from the OLE Automation date number they were accumulated as.
						if (pInfo.Control is ReportInfo)
						{
							((ReportInfo)pInfo.Control).SetPageMValue(val);
						}
						else if (pInfo.isDate)
						{
							DateTime dtm = DateTime.FromOADate(val);
							((IControlInternal)pInfo.Control).SetDefaultBoundValue(dtm);
						}
						else
						{
							((IControlInternal)pInfo.Control).SetDefaultBoundValue(val);
						}
					}
				}
			}
		}
		#endregion

		#region Save/Restore Exec pieces
		/// <summary>
		/// Serialises the current piece into a new MemoryStream under the execution's environment.
		/// The layout pieces go first, then the section count and, for each section, its control
		/// data and totals. It also records which slice of TotalsForGlobalStored the current Totals
		/// occupy, so that LoadExec2Info can rebuild Totals from that range.
		/// </summary>
		private void SaveExec2Info(UInt32 execid, UInt32 execid2)
		{
			CExecEnvironment pEnv = GetExecEnv(execid, true);
			if (pEnv == null)
				return;

			CExecPiece pPiece = pEnv.GetExecPiece(execid2, true);
			pPiece.ClearContent();
			pPiece.pStream = new MemoryStream();
			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, true);
			int sectionsCount = m_sections.Count;
			// The writer and the section savers share one stream, so LoadExec2Info must read
			// everything back in exactly this order.
			BinaryWriter bw = new BinaryWriter(pPiece.pStream);
			bw.Write(sectionsCount);
			for (int i = 0; i < sectionsCount; ++i)
			{

				m_sections[i].SaveControlData(pPiece.pStream);
				m_aggregator.SaveTotalsData(bw, i);
			}

			if (m_aggregator.Totals != null)
			{
				sectionsCount = m_aggregator.Totals.Count;

				if (sectionsCount > 0)
				{
					pPiece.StartTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[0]);
					pPiece.EndTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[sectionsCount - 1]);
				}
			}
		}

		/// <summary>
		/// Reads back a piece written by SaveExec2Info. An unknown piece marks the layout dirty
		/// instead. The stream is dropped after loading, so a saved piece can be loaded only once
		/// until it is saved again. Totals is cleared and refilled from the stored global range.
		/// </summary>
		private void LoadExec2Info(UInt32 execID, UInt32 execID2)
		{
			CExecEnvironment pEnv = GetExecEnv(execID, false);
			if (pEnv == null)
				return;
			CExecPiece pPiece = pEnv.GetExecPiece(execID2, false);
			if (pPiece == null)
			{
				m_pageLayout.SetDirty(true);
				return;
			}
			if (pPiece.pStream == null)
				return;

			pPiece.pStream.Seek(0, SeekOrigin.Begin);

			BinaryReader br = new BinaryReader(pPiece.pStream);

			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, false);

			// The stored section count is read and discarded. The loop uses the current count, so
			// the section list must be the same as it was at save time.
			br.ReadInt32();

			{
				int sectionsCount = m_sections.Count;
				for (int i = 0; i < sectionsCount; ++i)
				{
					m_sections[i].LoadControlData(pPiece.pStream);
					m_aggregator.LoadTotalsData(br, i);
				}
			}

			pPiece.pStream = null;

			m_aggregator.Clear();

			int start = pPiece.StartTotalIndex;
			int end = pPiece.EndTotalIndex;
			if (start != -1 && end != -1)
			{
				for (int i = start; i <= end; ++i)
				{
					Aggregator.CTotalInfo totalInfo = m_aggregator.TotalsForGlobalStored[i];
					m_aggregator.Totals.Add(totalInfo);
				}
			}
		}

		/// <summary>
		/// With save set, copies the instance fields and the current layout pieces into the
		/// environment. Otherwise it copies them back and refills the cleared layout from the saved
		/// list. The destination list is emptied first in both directions.
		/// </summary>
		private void ExchangePerInstance(CExecEnvironment pEnv, bool save)
		{
			try
			{
				if (save)
				{
					pEnv.phase = this.m_phase;
					pEnv.baseWidth = this.m_baseWidth;
					pEnv.bAnyOutputAtAll = this.m_bAnyOutputAtAll;
					pEnv.instanceID = this.m_instanceID;
					pEnv.sectionPrintIndex = this.sectionPrintIndex;
					pEnv.bSubReportEndFired = this.m_bSubReportEndFired;
					pEnv.dataLayer = this.m_report.m_dataLayer;
				}
				else
				{
					m_phase = pEnv.phase;
					m_baseWidth = pEnv.baseWidth;
					m_bAnyOutputAtAll = pEnv.bAnyOutputAtAll;
					m_instanceID = pEnv.instanceID;
					sectionPrintIndex = pEnv.sectionPrintIndex;
					m_bSubReportEndFired = pEnv.bSubReportEndFired;
					m_report.m_dataLayer = pEnv.dataLayer;
				}

				if (!save)
					m_pageLayout.ClearLayout();
				else
				{
					pEnv.ClearLayoutList();
				}
				PageLayout.CPiece pItem;
				int count;

				if (save)
					count = m_pageLayout.GetListCount();
				else
					count = pEnv.m_layoutList.Count;
				for (int k = 0; k < count; ++k)
				{
					if (save)
					{
						pItem = m_pageLayout.GetItem(k);
						pEnv.m_layoutList.Add(pItem);
					}
					else
					{
						pItem = (PageLayout.CPiece)pEnv.m_layoutList[k];
						m_pageLayout.AddPiece(pItem);
					}
				}
			}
				#pragma warning disable 168
			catch (Exception e)
				#pragma warning restore 168
			{
			}
		}

		/// <summary>
		/// Linear search of m_execInfo by id. A missing environment is created and appended when
		/// bCreate is true; otherwise the method returns null.
		/// </summary>
		private CExecEnvironment GetExecEnv(uint execid1, bool bCreate)
		{
			int index;

			CExecEnvironment pEnv = null;
			int count = m_execInfo.Count;
			for (index = 0; index < count; ++index)
			{
				pEnv = (CExecEnvironment)m_execInfo[index];
				if (pEnv.m_id == execid1)
					break;
			}

			if (index == count)
			{
				if (!bCreate)
					return null;

				pEnv = new CExecEnvironment();
				pEnv.m_id = execid1;
				m_execInfo.Add(pEnv);
			}

			return pEnv;
		}
		#endregion


		#region variables

		/// <summary>
		/// Compared on each page by CheckForOrientationAndMarginsChange to detect a change of
		/// printer orientation.
		/// </summary>
		private PageOrientation m_curOrientation = PageOrientation.Default;

		readonly ArrayList m_execInfo = new ArrayList();

		/// <summary>
		/// Set by SetupSectionPointers and used by SE_Initialize, the geometry backups and flex
		/// sizing. InitStep1 fills m_sections from the same report collection.
		/// </summary>
		private SectionCollection _sections;
		/// <summary>
		/// Processing stage read by RenderPage and ProcessPageTillFull: 1 to 6 as the report
		/// advances, and 99 when cancelled or exited.
		/// </summary>
		private int m_phase = 0;
		internal PageLayout m_pageLayout = null;
		private readonly uint m_startInstanceID;
		/// <summary>
		/// Shared by all instances, so every constructor call and SE_Initialize takes the next id
		/// from one sequence.
		/// </summary>
		private static uint g_instanceCounter=0;
		
		/// <summary>
		/// Created on the first AddFixUp. The fix-up methods return early while it is null.
		/// </summary>
		private List<FixUpRecord> m_fixups = null;
		internal bool m_bBufferedProcessing = false;
		private ShiftInfo[] m_shiftArrays = null;

		public object m_parentReport = null;
		internal bool m_bDidFireNoData = false;
		private bool m_bSubReportEndFired = false;
		internal UInt32 m_instanceID = 0;

		/// <summary>
		/// Built in phase 1 when the page header or footer exists, and updated after each detail so
		/// that page-level fields can be rebound from them.
		/// </summary>
		private Data.PageBindingCache pageHeaderBindingCache;
		private Data.PageBindingCache pageFooterBindingCache;
		#endregion
	}
}
