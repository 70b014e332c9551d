/*
 * Drives section-report processing one page at a time. SE_Initialize binds the sections and
 * fetches the first record. RenderPage then calls ProcessPageTillFull, which formats sections into
 * the shared PageLayout until the page is full, and commits and outputs the result either at once
 * or on a later render call. Progress is held in m_phase (1 initialized, 2 report header pending,
 * 3 data, 4 report footer, 5 finishing, 6 done, 99 cancelled) and in sectionPrintIndex, which
 * walks group headers, detail and group footers. Pieces whose totals are not yet known are queued
 * as FixUpRecords and rendered by the FixUp* methods once those totals are complete. Per-instance
 * state is swapped in and out by execution id through CExecEnvironment and CExecPiece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Layout
{
	internal class ProcessReport : IExecReport
	{
		/// <summary>
		/// Per-section scratch arrays, indexed by a control's position in the top-sorted control
		/// list: the new size, whether FlexSize changed it, and the accumulated vertical shift. The
		/// arrays are reused between formats and are only reallocated when a larger control count
		/// is needed.
		/// </summary>
		private class ShiftInfo
		{
			public SizeF[] m_SizeArray;
			public bool[] m_bChangedArray;
			public float[] m_ShiftAmount;
#pragma warning disable CS0649
			public ArrayList m_spans;
#pragma warning restore CS0649
		}

		/// <summary>
		/// Tracks one laid-out piece whose totals are not final yet. Each Incomplete field is a
		/// flag or a bitmask; the FixUp* methods clear it as totals finish, and IsComplete reports
		/// true only when every field is zero.
		/// </summary>
		internal class FixUpRecord
		{
			/// <summary>
			/// One bit per group: a group index g above 0 sets bit 1&lt;&lt;g, and index 0 sets bit
			/// 1. For example, group 2 sets the value 4.
			/// </summary>
			public uint groupIncomplete;
			/// <summary>
			/// Same bit layout as groupIncomplete, for non-running page counts kept per group;
			/// report-wide page counts set reportIncomplete instead.
			/// </summary>
			public uint pageCountIncomplete;
			public byte reportIncomplete;
			public byte pageIncomplete;
			public byte pageCountRunningIncomplete;
			public PageLayout.RegionData region;
			public int sectionIndex;
			public PageLayout.CPiece m_item;
			/// <summary>
			/// A temporary record is never rendered; when it completes, the section's m_bNeedsFixUp
			/// is cleared and the piece's data is resaved.
			/// </summary>
			public bool m_bTemp;
			public FixUpRecord()
			{
				m_item = null;
				m_bTemp = false;
			}
			public bool IsComplete()
			{
				return (pageCountIncomplete == 0 && pageCountRunningIncomplete == 0 && groupIncomplete == 0 &&
						reportIncomplete == 0 && pageIncomplete == 0);
			}
		}

		/// <summary>
		/// Saved processing state for one execution id (m_id): phase, width, print index, data
		/// layer and the layout pieces. ExchangePerInstance writes and reads these fields, and
		/// GetExecPiece holds the per-execID2 pieces.
		/// </summary>
		private class CExecEnvironment
		{
			public uint m_id;
			public readonly ArrayList m_layoutList;

			private readonly ArrayList m_execPieces;

			// Phase
			public int phase;
			// Base Width
			public float baseWidth;
			// Any output at all
			public bool bAnyOutputAtAll;
			// Current Instance ID
			public uint instanceID;
			// section print index
			public int sectionPrintIndex;
			// Subreport end fired
			public bool bSubReportEndFired;
			//datalayer
			public Data.DataLayer dataLayer;
			public CExecEnvironment()
			{
				m_layoutList = new ArrayList();
				m_execPieces = new ArrayList();
			}
			/// <summary>
			/// Linear search by id. When no piece matches, bCreate chooses between returning null
			/// and appending a new empty piece, so each id appears at most once in the list.
			/// </summary>
			public CExecPiece GetExecPiece(uint execid2, bool bCreate)
			{
				int nCount;
				int nStep;
				CExecPiece pPiece = null;
				nCount = m_execPieces.Count;
				for (nStep = 0; nStep < nCount; nStep++)
				{
					pPiece = (CExecPiece)m_execPieces[nStep];
					if (pPiece.m_pid == execid2)
						break;
				}
				if (nStep == nCount)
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
		/// Serialized layout and control state for one execID2. SaveExec2Info fills pStream and
		/// LoadExec2Info reads it. The two total indexes bracket the slice of TotalsForGlobalStored
		/// that was active; -1 means no slice.
		/// </summary>
		private class CExecPiece
		{
			public uint m_pid;
			public readonly ArrayList m_itemArray = new ArrayList();
			public readonly ArrayList m_commitArray = new ArrayList();
			public Stream pStream;
			private int _startTotalIndex = -1;
			private int _endTotalIndex = -1;

			public static CExecPiece Create()
			{
				return new CExecPiece();
			}
			/// <summary>
			/// Disposes any earlier stream before clearing, so SaveExec2Info can refill the same
			/// piece repeatedly.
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

		/// <summary>
		/// Tolerance used in span detection and in the progress check of repeat-to-fill.
		/// </summary>
		private const float Epsilon = 1e-06f;

		/// <summary>
		/// Status values that RenderPage writes to its status argument.
		/// </summary>
		public const int EXECREPORT_INIT = 0;
		public const int EXECREPORT_INPROGRESS = 1;
		public const int EXECREPORT_COMPLETED = 2;
		public const int EXECREPORT_CANCELLED = 3;
		public const int EXECREPORT_COMPLETED_INBUFFER = 4;

		/// <summary>
		/// RenderPage mode flags. RESETCOMMIT, MARKNOTREADY and COMMIT are matched by equality and
		/// act alone. RENDER, BUFFER, ISSTARTOFPAGE and PARENTDOESNTWRAP are tested as bits and can
		/// be combined.
		/// </summary>
		public const int EXECMODE_STARTUP = 0x00000002;
		public const int EXECMODE_ISSTARTOFPAGE = 0x00000004;
		public const int EXECMODE_RESETCOMMIT = 0x00000008;
		public const int EXECMODE_MARKNOTREADY = 0x00000010;
		public const int EXECMODE_COMMIT = 0x00000020;
		public const int EXECMODE_NORMAL = 0x00000000;
		public const int EXECMODE_RENDER = 0x00000040;
		public const int EXECMODE_BUFFER = 0x00000080;
		public const int EXECMODE_PARENTDOESNTWRAP = 0x00000100;

		// class data

		internal SectionReport m_report;
		internal Aggregator m_aggregator;

		/// <summary>
		/// Starts at -1, the same value CheckForOrientationAndMarginsChange uses for a
		/// non-landscape page. The first recalculation therefore happens only for a landscape page
		/// or when the margins differ.
		/// </summary>
		private PageOrientation m_curOrientation = (PageOrientation)(-1);
		internal GraphicsCache graphicsCache;
		public bool m_bDelayedInit;
		public bool m_bAnyOutputAtAll;
		public uint m_execID2;
		public uint m_execID;
		/// <summary>
		/// One CExecEnvironment per execution id, found by GetExecEnv.
		/// </summary>
		private readonly ArrayList m_execInfo = new ArrayList();
		public bool m_bInPageStart;
		private readonly bool m_bInitializeFailed;
		internal bool m_bDataInitializeFired;               // DataInitialize fired, only once
		internal bool m_bOnDemandRecFetched;                // FetchAfterRender: first rec fetched
		internal bool m_bOnDemandFetchResult;               // FetchAfterRender: result of first fetch
		internal int reentry;
		internal SectionCollection m_sections;
		public float m_baseWidth;
		/// <summary>
		/// Filled by BackupRects and applied by RestoreRects before each format, so growth caused
		/// by one record does not carry over to the next.
		/// </summary>
		private readonly Dictionary<ARControl, RectangleF> _controlRectsBackup = new Dictionary<ARControl, RectangleF>();
		private readonly Dictionary<Section, float> _sectionHeightsBackup = new Dictionary<Section, float>();

		/// <summary>
		/// Section indexes found by SetupSectionPointers, or -1 when that section is absent. The
		/// group arithmetic elsewhere treats group headers, detail and group footers as one
		/// contiguous run starting at groupHeadersStartPos.
		/// </summary>
		private int pageHeaderIndex;
		private int pageFooterIndex;
		private int reportHeaderIndex;
		private int reportFooterIndex;
		private int detailPos;
		/// <summary>
		/// Index of the next section the data loop formats. It moves forward through headers,
		/// detail and footers, and jumps back to a group header when a new group starts.
		/// </summary>
		private int sectionPrintIndex;
		internal int groupHeadersStartPos;
		internal int groupCount;
		internal int groupFootersStartPos;
		internal int nColumns;
		internal GrapeCity.QuaveRen.SectionReportModel.Section pPageHeaderSection;
		internal GrapeCity.QuaveRen.SectionReportModel.Section pPageFooterSection;
		internal GrapeCity.QuaveRen.SectionReportModel.Section pReportHeaderSection;
		internal GrapeCity.QuaveRen.SectionReportModel.Section pReportFooterSection;
		/// <summary>
		/// Per-group values that CommitPageCounts subtracts from the running page number.
		/// </summary>
		internal int[] groupPageCounters;

		internal float colSpacing;
		internal GrapeCity.QuaveRen.SectionReportModel.ColumnDirection colDir;
		private SectionCollection _sections;

		public object m_parentReport;												// instance of the ProcessReport

		internal bool m_bDidFireNoData;										// DataInitialize, NoData, etc only once
		private bool m_bSubReportEndFired;										// ReportEnd2 is only once
		internal uint m_instanceID;											// global instance count
		/// <summary>
		/// Instance id taken at construction. SE_Initialize compares m_instanceID against it to
		/// tell a first run from a repeat run.
		/// </summary>
		private readonly uint m_startInstanceID;

		private int m_phase;											// processing phase
		internal PageLayout m_pageLayout;											// page layout object
		/// <summary>
		/// Shared by all instances. It is incremented once in the constructor and again on every
		/// SE_Initialize.
		/// </summary>
		private static uint g_instanceCounter;										// incremental instance count

		private ShiftInfo[] m_shiftArrays;
		internal bool m_bBufferedProcessing;
		/// <summary>
		/// Binding caches for the page header and footer, created in phase 1 and refreshed after
		/// each detail.
		/// </summary>
		private Data.PageBindingCache pageHeaderBindingCache;
		private Data.PageBindingCache pageFooterBindingCache;
		/// <summary>
		/// Created lazily by AddFixUp; every FixUp method returns at once while it is null.
		/// </summary>
		private IList<FixUpRecord> m_fixups;


		/// <summary>
		/// Takes a fresh instance id from the shared counter. Creates the page layout and
		/// aggregator, both bound to this object, and a graphics cache that FlexSize and Render
		/// receive later.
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
			graphicsCache = new GraphicsCache(DataDynamics.QuaveRen.SafeGraphics.CreateReferenceGraphics());
		}

		/// <summary>
		/// Disposes the layout and aggregator and drops both references. The graphics cache is
		/// disposed only when it still holds a Graphics object.
		/// </summary>
		public void Dispose()
		{
			if (m_pageLayout != null)
				m_pageLayout.Dispose();
			if (m_aggregator != null)
				m_aggregator.Dispose();
			m_pageLayout = null;
			m_aggregator = null;

			if (graphicsCache != null && graphicsCache.Graphics != null)
			{
				graphicsCache.Graphics.Dispose();
				graphicsCache.Dispose();
				graphicsCache = null;
			}
		}

		/// <summary>
		/// Setting the width also pushes it to the page layout. ExchangePerInstance and
		/// CheckForOrientationAndMarginsChange write m_baseWidth directly and do not push it.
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

		/// <summary>
		/// Clears the document's pages and rebinds the section pointers; InitializeSubreport calls
		/// this before each subreport run.
		/// </summary>
		internal void InitStep1()
		{
			m_report.Document.Pages.Clear();
			m_sections = m_report.Sections;
			SetupSectionPointers();
		}

		/// <summary>
		/// Scans the sections once and records where each kind sits. Example: [ReportHeader,
		/// PageHeader, GH, GH, Detail, GF, GF, PageFooter, ReportFooter] gives groupHeadersStartPos
		/// 2, groupCount 2, detailPos 4, groupFootersStartPos 5 and sectionPrintIndex 2. Returns
		/// false when there is no detail; column settings, group counters and the print index are
		/// then left untouched.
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
			// For header, footer and detail types, a later section of the same type overwrites the
			// earlier index. Group headers are counted, while group footers only record their
			// first position.
			for (var i = 0; i < m_sections.Count; i++)
			{
				var section = m_sections[i];
				switch (section.Type)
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

			pPageHeaderSection = (pageHeaderIndex == -1) ? null : m_sections[pageHeaderIndex];
			pPageFooterSection = (pageFooterIndex == -1) ? null : m_sections[pageFooterIndex];
			pReportHeaderSection = (reportHeaderIndex == -1) ? null : m_sections[reportHeaderIndex];
			pReportFooterSection = (reportFooterIndex == -1) ? null : m_sections[reportFooterIndex];

			if (detailPos == -1)
				return false;

			if (groupCount != 0)
			{
				groupPageCounters = new int[groupCount];
				for (var i = 0; i < groupCount; i++)
					groupPageCounters[0] = 0;
			}

			var detailSection = m_sections[detailPos];

			nColumns = detailSection.m_columnCount;
			colDir = detailSection.m_colDirection;
			colSpacing = detailSection.m_columnSpacing;

			// Data processing starts at the outermost group header, or at the detail when the
			// report has no groups.
			sectionPrintIndex = groupHeadersStartPos == -1 ? detailPos : groupHeadersStartPos;

			return true;
		}

		private bool IsCancelled()
		{
			return m_report.m_bCancelFlag;
		}

		private void ResetCancel()
		{
			m_report.m_bCancelFlag = false;
		}

		/// <summary>
		/// Prepares a run. It resets per-run flags, runs subreport start-up when needed, binds
		/// sections, backs up geometry, and fetches the first record. It also primes the group
		/// values and moves to phase 1. Returns false when cancelled.
		/// </summary>
		bool IExecReport.SE_Initialize(object parentReport, float left, float top, float right, float bottom)
		{
			m_sections.m_bPrintDetailFlag = false;

			// The constructor leaves m_instanceID equal to m_startInstanceID, and the next line
			// replaces it, so this is false on the first call and true on every later call.
			var bWasInitialized = !(m_instanceID == m_startInstanceID);
			m_parentReport = parentReport;
			m_bDidFireNoData = false;
			m_instanceID = g_instanceCounter++;
			groupPageCounters = null;

			m_pageLayout.m_bCommitState = false;
			m_pageLayout.ResetIncrementalLayout();

			m_bSubReportEndFired = false;

			if (m_report.IsSubReport())
				if (!InitializeSubreport(bWasInitialized))
					return false;	// processed cancel

			SetupSectionPointers();
			BaseWidth = m_report.PrintWidth;
			ResetCancel();

			BackupRects();

			m_aggregator.PrepareTotalsArray();

			// If FetchAfterRender already fetched the first record, its stored result is reused
			// instead of fetching again. No record raises NoData once.
			if (m_bOnDemandRecFetched ? m_bOnDemandFetchResult : m_report.m_dataLayer.GetNextRecord()) { }
			else
			{
				m_report.RaiseNoData();
				m_bDidFireNoData = true;
				if (IsCancelled())
					return false;	// processed cancel
				// Marks the page as having output, so the empty-output check in phase 5 does not
				// raise NoData a second time.
				m_pageLayout.SetDidOutput(true);
			}

			if (IsCancelled())
				return false;	// processed cancel


			PrepareSubReportProxies();

			SetupBindings();
			int nIndex;
			for (nIndex = 0; nIndex < _sections.Count; nIndex++)
			{
				var pSection = _sections[nIndex];
				pSection._bFormatCompleted = false;
			}
			// Assigns each group header its group index and caches its current group value. This
			// keeps the first detail record from being seen as a group change.
			for (nIndex = 0; nIndex < groupCount; nIndex++)
			{
				var pSection = _sections[groupHeadersStartPos + nIndex];
				pSection.m_groupIndex = nIndex;

				// Cache the initial values of group fields.
				m_report.m_bindingLayer.UpdateGroupValue(groupHeadersStartPos + nIndex);
				m_report.m_bindingLayer.CacheGroupValue(groupHeadersStartPos + nIndex);
				m_report.m_bindingLayer.UpdateBoundFields(pSection);
			}
			// Gives footers their group index in reverse order. With groupCount 2 and headers at H
			// and H+1, nIndex 3 gives the footer at H+3 index 2+(2-3)=1, and nIndex 4 gives the
			// footer at H+4 index 0. The innermost footer therefore comes first.
			for (nIndex = groupCount + 1; nIndex <= groupCount * 2; nIndex++)
				_sections[groupHeadersStartPos + nIndex].m_groupIndex = groupCount + (groupCount - nIndex);
			var detail = _sections[detailPos];
			m_report.m_bindingLayer.UpdateBoundFields(detail);

			// also update sections to collect aggregates
			for (nIndex = 0; nIndex < _sections.Count; nIndex++)
			{
				var pSection = _sections[nIndex];
				m_report.Parameters.UpdateBoundFields(pSection);
			}

			// Phase 1 makes the first ProcessPageTillFull call build the page header and footer
			// binding caches.
			m_phase = 1;

			m_pageLayout.Clear();

			return true;		// success
		}

		/// <summary>
		/// Runs the subreport start sequence: state, scripts, ReportStart events and an integrity
		/// check. On a repeat run it restores the saved geometry; on the first run it builds the
		/// cross-section control list instead. DataInitialize is raised at most once per object.
		/// Returns false if any step cancelled.
		/// </summary>
		private bool InitializeSubreport(bool wasExecutedBefore)
		{
			m_bOnDemandFetchResult = false;
			m_bOnDemandRecFetched = false;

			// Subreport InitState
			m_report.m_state = SectionReport.ReportState.InProgress;
			InitStep1();
			ResetCancel();

			m_report.InitializeScriptEngine(false);

			m_report.RaiseReportStart();
			m_report.RaiseReportStartScript();
			m_report.VerifyReportIntegrity();
			if (wasExecutedBefore)
				RestoreRects();
			else
				m_report.FillCrossSectionControlList(m_report.Sections, true);

			if (IsCancelled())
				return false;	// processed cancel

			if (!m_bDataInitializeFired)
			{
				m_bDataInitializeFired = true;
				m_report.RaiseDataInitialize();
			}

			if (IsCancelled())
				return false;	// processed cancel

			m_report.LockShape(true);
			m_report.InitializeSectionScripts();
			// Group page counters
			groupPageCounters = null;
			return true;
		}

		/// <summary>
		/// Height already used in the current layout, as reported by PageLayout.SpaceUsed.
		/// </summary>
		float IExecReport.SE_QueryPos()
		{
			return m_pageLayout.SpaceUsed();
		}

		void IExecReport.SE_Shutdown()
		{
			groupPageCounters = null;

			// Closes the data layer and unlocks the report shape after a run.
			m_report.m_dataLayer.Close();	// In the workbench, document may have files left opened

			m_report.LockShape(false);
		}

		/// <summary>
		/// Switches which instance's state is live. A different execID saves the whole environment
		/// and the current piece, then restores the target or starts an empty layout. The same
		/// execID with a different execID2 only swaps the piece.
		/// </summary>
		void IExecReport.SE_SetExecID(uint execID, uint execID2)
		{
			// uint.MaxValue stands for "no current id": the first ids are simply adopted, and
			// nothing is saved or loaded.
			if (m_execID == uint.MaxValue)
			{
				m_execID = execID;
				m_execID2 = execID2;
			}
			else
			{
				if (m_execID == execID && m_execID2 == execID2)
				{
					return;
				}

				// The current environment and piece are saved before the new ones are looked up,
				// so a later switch back can restore them.
				if (m_execID != execID)
				{
					var pEnv = GetExecEnv(m_execID, true);
					ExchangePerInstance(pEnv, true);
					SaveExec2Info(m_execID, m_execID2);

					// OREPORT-44814
					// In the loop managing the overflowing fields bug 44226, SE_SetExecID is called two times.
					// The first one uses the execID of Nothing. The result is not read. The cache is then cleared.
					// The second is for the same subreport instance. But it doesn't find a previous executionID so
					// nothing is read and the layout will have empty pieces but no errors. The previous executionID
					// must be stored so if later the user uses a valid execID, the previous values will be used and
					// run correctly.
					if (execID == 0xFFFFFF)
					{
						return;
					}

					// Restores the target's saved state when one exists. Otherwise the layout is
					// cleared so the instance starts empty, and an environment is then created so
					// later saves have a place to go.
					pEnv = GetExecEnv(execID, false);
					if (pEnv != null)
						ExchangePerInstance(pEnv, false);
					else
					{
						m_pageLayout.ResetIncrementalLayout();
						m_pageLayout.ClearLayout();
					}
					pEnv = GetExecEnv(execID, true);

					LoadExec2Info(execID, execID2);
					m_execID2 = execID2;
					m_execID = execID;
				}
				else
				{
					// Same instance, different piece: only the piece state moves, and the
					// environment fields stay live.
					SaveExec2Info(m_execID, m_execID2);
					LoadExec2Info(m_execID, execID2);
					m_execID2 = execID2;
				}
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

		/// <summary>
		/// Restores every section that BackupRects recorded.
		/// </summary>
		private void RestoreRects()
		{
			foreach (Section s in this._sections)
				RestoreRects(s);
		}

		/// <summary>
		/// Records each section's height and every engine control's bounds. It also seeds
		/// m_cachedHeight and asks subreports to cache their own bounds.
		/// </summary>
		private void BackupRects()
		{
			this._sectionHeightsBackup.Clear();
			this._controlRectsBackup.Clear();
			foreach (Section s in this._sections)
			{
				this._sectionHeightsBackup[s] = s.Height;
				s.m_cachedHeight = s.Height;
				foreach (ARControl c in s.EngineControls)
					BackupControlRect(c);
			}
		}

		/// <summary>
		/// A null argument restores every section; otherwise only the matching one. Sections that
		/// were never backed up are skipped.
		/// </summary>
		private void RestoreRects(Section section)
		{
			foreach (Section s in this._sections)
			{
				if (section == null || s == section)
					if (this._sectionHeightsBackup.ContainsKey(s))
					{
						s.Height = this._sectionHeightsBackup[s];
						foreach (ARControl c in s.EngineControls)
							RestoreControlRect(c);
					}
			}
		}

		/// <summary>
		/// Lines are stored as endpoints packed into the rectangle fields (X1, Y1, X2, Y2 in X, Y,
		/// Width, Height). RestoreControlRect unpacks them in the same order.
		/// </summary>
		private void BackupControlRect(ARControl control)
		{
			if (control is Line)
			{
				var l = ((Line)control);
				this._controlRectsBackup[control] = new RectangleF(l.X1, l.Y1, l.X2, l.Y2);
			}
			else
			{
				this._controlRectsBackup[control] = control.GetBounds();
				if (control is SubReport)
				{
					((SubReport)control).CacheBounds();
				}
			}
		}

		private void RestoreControlRect(ARControl control)
		{
			var r = this._controlRectsBackup[control];
			if (control is Line)
			{
				var l = (Line)control;
				l.X1 = r.Left;
				l.Y1 = r.Top;
				l.X2 = r.Width;
				l.Y2 = r.Height;
			}
			else
			{
				control.SetBounds(r);
			}
		}

		/// <summary>
		/// Grows the shift array to the section count and the per-section arrays to at least amount
		/// entries. Smaller requests keep the old arrays, and their stale tail entries are never
		/// read.
		/// </summary>
		private void PrepareShiftArray(int sectionIndex, int amount)
		{
			if (m_shiftArrays == null || m_shiftArrays.Length < this._sections.Count)
				m_shiftArrays = new ShiftInfo[this._sections.Count];
			var shiftInfo = m_shiftArrays[sectionIndex];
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
		/// Grows or shrinks the controls of one section and then the section itself. It collects
		/// the visible controls that belong directly to the section, records their original bottom,
		/// and sorts them by top. It then groups overlapping controls into vertical spans, lets
		/// each control resize, shifts later spans by the change, and finally fits the section
		/// height.
		/// </summary>
		private void ProcessFlexSize(GraphicsCache cache, int sectionIndex)
		{
			var section = this._sections[sectionIndex];
			var sectionControlCollection = section.EngineControls;

			var nCount = sectionControlCollection.Count;
			if (nCount == 0)
				return;

			var sectionBottom = 0f;
			var sortedControls = new List<ARControl>(sectionControlCollection.Count);

			foreach (var control in sectionControlCollection)
			{
				// Skips controls owned by another parent, hidden controls and disabled page
				// breaks; they neither move nor count toward the section bottom.
				if (control.Parent != section && control.Parent != null ||
					!control.Visible || (control is PageBreak && !((PageBreak)control).Enabled))
				{
					continue;
				}

				sortedControls.Add(control);

				var rect = control.GetBounds();

				// Normalizes reversed line rectangles so the bottom comparison sees a positive
				// height.
				if (control is Line && !IsVerticalLine((Line)control))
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

				if (rect.Bottom > sectionBottom)
					sectionBottom = rect.Bottom;
			}

			// Spans rely on ascending top order; the comparer compares Location.Y only.
			sortedControls.Sort(ControlTopComparer);
			nCount = sortedControls.Count;
			var spanLoc = new List<int>();
			var spanTop = -1f;
			var spanBottom = -1f;
			int i;
			// Example: A 0–1, B 0.5–2, C 2–3. A opens a span, B overlaps it and extends the span
			// bottom to 2, and C starts at 2, so it opens a new span. spanLoc ends as [2, 3].
			for (i = 0; i < nCount; i++)
			{
				var pControl = sortedControls[i];
				var rc = pControl.GetBounds();
				if (pControl is Line)
				{
					if (rc.Width < 0)
					{
						rc.X += rc.Width;
						rc.Width = -rc.Width;
					}
					if (rc.Height < 0)
					{
						rc.Y += rc.Height;
						rc.Height = -rc.Height;
					}
				}
				if (i == 0)
				{
					spanTop = rc.Top;
					spanBottom = rc.Bottom;
				}
				else if (rc.Top + Epsilon > spanBottom || (rc.Top == spanBottom && spanBottom != spanTop))
				{
					// spanLoc stores the exclusive end index of each span, so the spans cover the
					// control ranges [0, 2) and [2, 3).
					spanLoc.Add(i);
					spanTop = rc.Top;
					spanBottom = rc.Bottom;
				}
				else
				{
					if (rc.Bottom > spanBottom)
						spanBottom = rc.Bottom;
				}
			}
			// Closes the last span at the control count. With no qualifying controls this gives
			// [0].
			spanLoc.Add(i);

			var maxBottom = 0f;
			if (nCount != 0)
			{
				PrepareShiftArray(sectionIndex, nCount);
				var bCommitControls = false;
				var shiftInfo = m_shiftArrays[sectionIndex];
				// Shift amounts and change flags are reset for every control before FlexSize runs,
				// because the arrays are reused from earlier formats.
				for (var index = 0; index < nCount; index++)
				{
					var pControl = sortedControls[index];
					shiftInfo.m_ShiftAmount[index] = 0f;
					var rect = pControl.GetBounds();		// right now
					shiftInfo.m_bChangedArray[index] = false;
					if (pControl.SupportsFlexSize())
					{
						var newSize = rect.Size;
						if (pControl.FlexSize(graphicsCache, ref newSize))
						{
							shiftInfo.m_bChangedArray[index] = true;
							bCommitControls = true;
							shiftInfo.m_SizeArray[index] = newSize;
						}
					}
				}
				// Spans only need shifting when at least one control changed size.
				if (bCommitControls)
					ProcessControlSpans(sortedControls, spanLoc, shiftInfo);
				// Positions are committed when sizes changed, or when the section may resize and
				// maxBottom must be measured. With no controls maxBottom stays 0, so a shrinkable
				// section shrinks to 0.
				if (bCommitControls || section.CanGrow || section.CanShrink)
					CommitControlsLocation(section, sortedControls, shiftInfo, ref maxBottom);
			}
			ProcessSectionFlexSize(section, sectionBottom, maxBottom);
			section.AnchorLines();
		}

		/// <summary>
		/// For each span, compares the original bottom with the new bottom after resizing. Every
		/// control after the span is moved by the difference, and shifts from successive spans add
		/// up. Example: a span that ended at 2 and grows to 3 pushes every later control down by 1.
		/// </summary>
		private static void ProcessControlSpans(IList<ARControl> sortedControls, IList<int> spanLoc, ShiftInfo shiftInfo)
		{
			int spanStart = 0;

			foreach (var end in spanLoc)
			{
				var start = spanStart;
				spanStart = end;

				var bottom = 0f;
				var verticalShift = 0f;
				var spanTop = -1f;

				for (var i = start; i < spanStart; i++)
				{
					var control = sortedControls[i];
					var rect = control.GetBounds();
					if (control is Line)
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

					if (rect.Bottom > bottom)
						bottom = rect.Bottom;

					if (spanTop == -1)
						spanTop = rect.Top;
					else if (rect.Top < spanTop)
						spanTop = rect.Top;

					// A changed control counts with its new height. A changed non-line control of
					// zero height is left out, so it cannot pull verticalShift down.
					if (shiftInfo.m_bChangedArray[i])
					{
						rect.Height = shiftInfo.m_SizeArray[i].Height;
						var delta = rect.Bottom - rect.Top;

						// OREPORT-44879: We must ignore zero heights controls
						if (rect.Bottom > verticalShift && (delta != 0 || (control is Line)))
							verticalShift = rect.Bottom;
					}
					else if (rect.Bottom > verticalShift)
						verticalShift = rect.Bottom;
				}

				// verticalShift ends as 0 only when no control in the span counted, for instance
				// when every one collapsed to zero height. In that case later controls move up by
				// the span's whole extent (bottom minus spanTop).
				if (bottom != verticalShift)
				{
					if (bottom != 0 && verticalShift == 0)
					{
						for (var i = start; i < spanStart; i++)
						{
							var control = sortedControls[i];
							var rect = control.GetBounds();

							if (control is Line)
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
						verticalShift = spanTop;
					}
					// Later controls only; the span's own controls keep any shift from earlier
					// spans.
					for (var i = spanStart; i < sortedControls.Count; i++)
						shiftInfo.m_ShiftAmount[i] += verticalShift - bottom;
				}
			}
		}

		/// <summary>
		/// Orders by the Y of the control's Location; ties keep an unspecified order under
		/// List.Sort.
		/// </summary>
		internal static int ControlTopComparer(ARControl obj1, ARControl obj2)
		{
			return obj1.Location.Y.CompareTo(obj2.Location.Y);
		}

		/// <summary>
		/// Applies the new sizes and the accumulated shifts. When the section can grow or shrink,
		/// it also finds maxBottom, the lowest edge among controls that are not marked below the
		/// section height. Lines shift both Y1 and Y2, and zero-height non-line controls do not
		/// count.
		/// </summary>
		private static void CommitControlsLocation(Section section, IList<ARControl> ysortedList, ShiftInfo shiftInfo, ref float maxBottom)
		{
			var nCount = ysortedList.Count;
			for (var i = 0; i < nCount; i++)
			{
				var element = ysortedList[i];
				if (shiftInfo.m_bChangedArray[i])
					element.Size = shiftInfo.m_SizeArray[i];
				var rect = element.GetBounds();
				if (element is Line)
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

				var shiftAmt = shiftInfo.m_ShiftAmount[i];
				if (shiftAmt != 0)
				{
					if (element is Line)
					{
						var l = ((Line)element);
						l.Y1 += shiftAmt;
						l.Y2 += shiftAmt;
					}
					else
					{
						rect.Offset(0, shiftAmt);
						element.SetBounds(rect);
					}
				}
				if (section.CanGrow || section.CanShrink)
					if (!element.m_bBelowSectionHeight)
						if (element is Line)
							maxBottom = Math.Max(maxBottom, GetLineBottom((Line)element));
						else if (rect.Top != rect.Bottom)
						{
							var bottom = rect.Bottom;
							if (bottom > maxBottom)
								maxBottom = bottom;
						}
			}
		}

		/// <summary>
		/// Bottom is the larger Y of the two endpoints. A non-vertical line adds LineWeight/12/24
		/// so its stroke counts toward the bottom.
		/// </summary>
		internal static float GetLineBottom(Line lineControl)
		{
			var p1 = lineControl.Y1;
			var p2 = lineControl.Y2;

			var lineBottom = (p1 >= p2) ? p1 : p2;

			if (!IsVerticalLine(lineControl))
				lineBottom += lineControl.LineWeight / 12 / 24;

			return lineBottom;
		}

		/// <summary>
		/// Treats a line as vertical when its X endpoints differ by less than 0.01.
		/// </summary>
		internal static bool IsVerticalLine(Line lineControl)
		{
			return Math.Abs(lineControl.X1 - lineControl.X2) < 0.01;
		}

		/// <summary>
		/// Fits the section to maxBottom. Grow-only sections keep the gap that was below their
		/// lowest control: height 2 with controls ending at 1.5 that now end at 3 becomes 3 + 0.5 =
		/// 3.5. A shrinkable section drops the gap: height 2 with maxBottom 1.2 becomes 1.2.
		/// </summary>
		private static void ProcessSectionFlexSize(Section section, float initialMaxBottom, float maxBottom)
		{
			if (!section.CanGrow && !section.CanShrink)
				return;

			var curSectionHeight = section.Height;
			if (section.CanGrow && maxBottom > curSectionHeight)
			{
				var newHeight = maxBottom;
				if (!section.CanShrink)
				{
					// if grow only, preserve the difference
					if (curSectionHeight > initialMaxBottom)
					{
						newHeight += (curSectionHeight - initialMaxBottom);
						if (newHeight < 0)
							newHeight = 0;
					}
				}
				else
				{
					if (!section.CanShrink && (curSectionHeight - initialMaxBottom) > 0)
						newHeight += (curSectionHeight - initialMaxBottom);
				}

				// An unchanged height is not written back.
				if (newHeight == curSectionHeight)
				{
					// Setting the section height to newHeight here causes bug 44801, see ProcessPageTillFull.
					return;
				}
				section.Height = newHeight;
			}
			else if (section.CanShrink && maxBottom < curSectionHeight)
			{
				section.Height = maxBottom;
			}
		}

		internal bool IsSubReport()
		{
			return (m_report.IsSubReport());
		}

		/// <summary>
		/// Dispatches on flags. The three reset, mark and commit modes act alone and return. RENDER
		/// commits and outputs already laid-out content. Any other call lays out a new page, unless
		/// the layout is already committed, and then sets status from the phase.
		/// </summary>
		void IExecReport.RenderPage(Document.Section.Page newPage, float left, float top, float right, float bottom, uint flags, ref uint status)
		{
			if (flags == EXECMODE_RESETCOMMIT)
			{
				m_pageLayout.m_bCommitState = false;
				m_pageLayout.ResetCommit();
				return;
			}

			if (flags == EXECMODE_MARKNOTREADY)
			{
				m_pageLayout.MarkNotReady(m_execID2);
				return;
			}

			if (flags == EXECMODE_COMMIT)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
				return;
			}

			if ((flags & EXECMODE_RENDER) != 0)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
				m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);
				POutputLayout();
				// Raises ReportEnd2 once, for a finished subreport that has nothing left to
				// output.
				if (m_phase == 6 && IsSubReport() && !m_bSubReportEndFired && m_pageLayout.LayoutListIsEmpty())
				{
					m_report.RaiseReportEnd2();
					m_bSubReportEndFired = true;
				}
				return;
			}

			// call all the acions here for making this a page being rendered
			// not a EXECMODE_RENDER call
			if (m_bInitializeFailed)
				throw new ReportException(Resources.ProcessReportException1);

			// Makes newPage the report's current page before any layout work on it.
			m_report.SetCurrentPage(newPage);

			if (!m_pageLayout.m_bCommitState)
			{
				m_pageLayout.LockProgressiveOutput(true);
				m_pageLayout.SetSurfaceNoLayout(newPage, left, top, right, bottom);
				// Buffered processing lays out the page but defers commit and output to a later
				// call.
				m_bBufferedProcessing = (flags & EXECMODE_BUFFER) != 0;

				if ((flags & EXECMODE_ISSTARTOFPAGE) != 0)
					m_pageLayout.m_bStartsAtNewPage = true;
				else
					m_pageLayout.m_bStartsAtNewPage = false;
				m_pageLayout.m_bParentDoesntWrap = (flags & EXECMODE_PARENTDOESNTWRAP) != 0;

				ProcessPageTillFull();

				var nListIndex = m_pageLayout.GetListCount();
				// Pieces still not ready after this pass get execID2 uint.MaxValue; ready pieces
				// are left untouched.
				for (var nIndex = 0; nIndex < nListIndex; nIndex++)
				{
					if (!(m_pageLayout.GetItem(nIndex).m_bReadyForOutput))
						m_pageLayout.GetItem(nIndex).m_execID2 = uint.MaxValue;
				}
			}
			else
			{
				m_pageLayout.SetSurface(newPage, left, top, right, bottom);
			}

			// Without BUFFER, the page is committed and output in the same call.
			if ((flags & EXECMODE_BUFFER) == 0)
			{
				if (!m_pageLayout.m_bCommitState)
					m_pageLayout.CommitLayout();
				POutputLayout();
			}

			// Phase 6 reports completion only after the layout list is empty and the page is not
			// full; otherwise the caller must render again. Phase 99 reports cancellation.
			switch (m_phase)
			{
				case 6:
					if (!m_pageLayout.LayoutListIsEmpty() || m_pageLayout.IsPageFull())
					{
						status = EXECREPORT_INPROGRESS;
						return;
					}
					status = EXECREPORT_COMPLETED;
					// Reaching this point means the layout list is empty, so a subreport raises
					// ReportEnd2 here at most once.
					if (m_phase == 6 && IsSubReport() && !m_bSubReportEndFired)
						if ((flags & EXECMODE_RENDER) != 0 || m_pageLayout.LayoutListIsEmpty()) // after restore
						{
							m_report.RaiseReportEnd2();
							m_bSubReportEndFired = true;
							return;
						}
					break;
				case 99:
					status = EXECREPORT_CANCELLED;
					return;
				default:
					status = EXECREPORT_INPROGRESS;
					break;
			}
		}

		/// <summary>
		/// Outputs the committed layout. Empty output leaves m_bAnyOutputAtAll false and resets the
		/// commit state. After a repeat-to-fill, the detail's data is restored, and PageEnd is
		/// raised every time.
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

			IsSubReport();
			// Repeated details changed the detail's control data, so it is put back before
			// PageEnd.
			if (IsRepeatDetailToFill())
				RestoreControlsDataOnDetail();
			m_report.RaisePageEnd();
		}

		internal bool IsMultiColumn()
		{
			return (nColumns > 1);
		}

		private void PrepareSubReportProxies()
		{
			var sectionCollection = m_report.Sections;
			var sectionCount = m_report.Sections.Count;
			for (var index = 0; index < sectionCount; index++)
				sectionCollection[index].PrepareSubReportProxies();
		}

		private void SetupBindings()
		{
			m_report.m_bindingLayer.SetupBindings();
		}

		/// <summary>
		/// Runs before a section is drawn: anchors lines, updates TOC state and bookmarks, and
		/// fires BeforePrint only while the report is in progress.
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
		/// Counterpart to BeforePrintSection, called after the last piece of a section is drawn.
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
		/// Prepares one section for layout. It resets the layout action to OK, restores the
		/// backed-up geometry and fires Format. It then resizes visible controls and rebuilds the
		/// break list. The layout action that Format sets is copied onto the section.
		/// </summary>
		internal void FormatSection(Section section)
		{
			m_report.m_layoutAction = SectionReport.LayoutAction.rlaOK;

			section.m_bNeedsFixUp = section.m_bGlobalNeedsFixUp;
			if (!section.m_bIsRepeating)
				section.CleanupPendingBookmarks();

			m_report.SetTOCActiveSection(section);
			m_report.SetTOCInfo(m_report.GetRunningPageNo());

			// Page footer geometry is not restored here, because page start and page footer
			// handling manage its height themselves.
			if (section.Type != SectionType.PageFooter)
				RestoreRects(section);

			if (m_report.State == SectionReport.ReportState.InProgress)
			{
				section.FireFormat(m_report, GetCurrentLocation(section));
				section.MarkControlsForBelowSectionHeight();
				section.m_layoutAction = m_report.m_layoutAction;

				if (section.IsVisible())
				{
					// The page footer runs flex sizing for its controls, but its height is put
					// back because its reserved space is already fixed.
					if (section.Type == SectionType.PageFooter)
					{
						var hold = section.Height;
						this.ProcessFlexSize(this.graphicsCache, this.m_sections.IndexOf(section));
						section.Height = hold;
					}
					else
						this.ProcessFlexSize(this.graphicsCache, this.m_sections.IndexOf(section));
				}

				if (section.IsVisible())
				{
					section.SpanListDirty = true;
					section.PrepareBreakList();
				}
			}
		}

		/// <summary>
		/// Location passed to Format: X accumulates up the chain of parent reports, and Y is the
		/// current layout position. The page footer is pinned to the bottom, so a 10-unit page with
		/// a 1-unit footer gives Y 9. The page header is at 0 once pages exist.
		/// </summary>
		private PointF GetCurrentLocation(Section section)
		{
			var rcPage = m_pageLayout.DestRect;
			var curLoc = GetCurrentLocationX(this);
			var curY = m_pageLayout.GetLayoutDataYPos();
			if (section is PageFooter)
			{
				// always point at (PageFooter.Top = Page.Bottom - Height)
				curY = rcPage.Height - section.Height;
			}
			else if (section is PageHeader && m_report.Document.Pages.Count != 0)
			{
				curY = 0;
			}

			return new PointF(curLoc + rcPage.X, curY + rcPage.Y);
		}

		/// <summary>
		/// Recursion ends at a report whose m_parentReport is not a SectionReport.
		/// </summary>
		private float GetCurrentLocationX(ProcessReport process)
		{
			var curLoc = process.m_pageLayout.GetLocationX(process);
			var parentReport = process.m_parentReport as SectionReport;
			if (parentReport == null)
				return curLoc;
			return curLoc + GetCurrentLocationX(parentReport.Process);
		}

		/// <summary>
		/// Fills one page. In order, it handles phase 1 caches, PageStart, orientation, repeating
		/// group headers and carried-over content. It then lays out the report header, the page
		/// header, the data loop in phase 3, the report footer in phase 4 and completion in phase
		/// 5. Every cancel check sets phase 99 and stops.
		/// </summary>
		private void ProcessPageTillFull()
		{
			var bGroupFooterCompleted = false;

			// The first page builds the binding caches for the page header and footer; later pages
			// only refresh the footer from its cache.
			if (m_phase == 1)
			{
				m_phase = 2;
				if (pPageHeaderSection != null)
				{
					//fix bug#42057
					m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
					m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection);

					//Create binding cache for later use
					pageHeaderBindingCache = new Data.PageBindingCache();
					pageHeaderBindingCache.PrepareCache(pPageHeaderSection);
					//Update cache with actual data.
					pageHeaderBindingCache.Update(m_report);
				}

				if (pPageFooterSection != null)
				{
					//Create binding cache for later use
					pageFooterBindingCache = new Data.PageBindingCache();
					pageFooterBindingCache.PrepareCache(pPageFooterSection);
					//Update cache with actual data.
					pageFooterBindingCache.Update(m_report);
				}
			}
			else
			{
				//If bind footer then update footer when restart
				if (pPageFooterSection != null && m_report.m_bindingLayer != null)
					m_report.m_bindingLayer.UpdateBoundFields(pPageFooterSection, pageFooterBindingCache);
			}

			// Heights are captured before PageStart so that handler changes can be written into
			// the backups below; otherwise RestoreRects would undo them.
			var pgHdrHeight = pPageHeaderSection != null ? pPageHeaderSection.Height : 0;
			var pgFtrHeight = pPageFooterSection != null ? pPageFooterSection.Height : 0;

			m_report.RaisePageStart();

			// OREPORT-44718
			// The page start event handler may modify the height of the page header or footer
			if (pPageHeaderSection != null && pgHdrHeight != pPageHeaderSection.Height)
				_sectionHeightsBackup[pPageHeaderSection] = pPageHeaderSection.Height;

			if (pPageFooterSection != null && pgFtrHeight != pPageFooterSection.Height)
				_sectionHeightsBackup[pPageFooterSection] = pPageFooterSection.Height;


			// page start can cancel
			if (IsCancelled())
			{
				m_phase = 99;
				return;
			}

			// Recalculates page geometry before anything is laid out on the new page.
			CheckForOrientationAndMarginsChange();

			// Group headers run their control scripts on every page. Invisible headers that repeat
			// also get Format, so their values stay current.
			for (var i = 0; i < groupCount; i++)
			{
				var pGroupHeaderSection = m_sections[groupHeadersStartPos + i];
				// update for those groups which WILL repeat
				// this does not increment, that happens in
				// RunControlScripts.
				pGroupHeaderSection.RunControlScripts(m_report);
				if (!pGroupHeaderSection.IsVisible() && pGroupHeaderSection.m_repeatStyle != RepeatStyle.None)
					pGroupHeaderSection.FireFormat(m_report, GetCurrentLocation(pGroupHeaderSection));
			}

			m_pageLayout.ResetRunningNewColumnValues();
			m_pageLayout.ReLayout();

			// Relayout can fill the page with pieces carried over from the previous one. Only the
			// page header and footer are added then, and no new data is read.
			if (m_pageLayout.IsPageFull())
			{
				if (PageAllowsPageHeaderFooter())
					ProcessPageHeaderFooter(false);
				if (m_pageLayout.IsReportHeaderCompleted() && PageAllowsPageHeaderFooter())
					ProcessPageFooter(false);
				m_pageLayout.ReLayout();
				if (IsCancelled())
				{
					m_phase = 99;
				}
				return;
			}

			// report header
			if (m_phase == 2)
			{
				// With no report header the run moves straight to data. Otherwise the header is
				// formatted and added once, and phase 3 follows even if it filled the page.
				if (pReportHeaderSection == null)
					m_phase = 3;
				else
				{
					pReportHeaderSection.NewIdentity();
					m_report.m_bindingLayer.UpdateBoundFields(pReportHeaderSection);
					FormatSection(pReportHeaderSection);
					// The flag is true only while AddSection runs, then cleared so the section is
					// formatted again the next time.
					pReportHeaderSection._bFormatCompleted = true;
					if (IsCancelled())
					{
						m_phase = 99;
						return;
					}

					m_pageLayout.AddSection(pReportHeaderSection);
					pReportHeaderSection._bFormatCompleted = false;
					if (IsCancelled())
					{
						m_phase = 99;
						return;
					}

					m_phase = 3;
					if (m_pageLayout.IsPageFull())
						return;
				}
			}

			// The page header is laid out with growth allowed, then the cache is refreshed and
			// rebound so its controls show current data.
			if (PageAllowsPageHeaderFooter())
			{
				ProcessPageHeaderFooter(true); // true, so can grow
				//Update pageheader cache
				if (pPageHeaderSection != null)
				{
					pageHeaderBindingCache.Update(m_report);
					//fix bug#42057
					if (m_report.m_bindingLayer != null)
						m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection, pageHeaderBindingCache);
				}
			}

			// page header complete

			if (IsCancelled())
			{
				m_phase = 99;
				return;
			}

			// Runs one pass and ends at the closing break; the breaks and returns inside leave
			// early. Any report state other than InProgress ends it as cancelled.
			for (; ; )
			{
				if (m_report.State != SectionReport.ReportState.InProgress)
				{
					m_phase = 99;
					break;
				}

				var bReportFooterNext = false;
				if (m_phase == 3)
				{
					m_pageLayout.LockProgressiveOutput(false);
					var bDataCompleted = false;
					// Each pass formats and adds the section at sectionPrintIndex, then moves the
					// index. It stops when the data is exhausted or the page is full.
					while (!bDataCompleted && !m_pageLayout.IsPageFull())
					{
						var nGroupIndex = 0;
						var pSection = m_sections[sectionPrintIndex];
						pSection.NewIdentity();
						var sectionType = pSection.Type;
						if (!pSection._bFormatCompleted)
						{
							// update all controls for detail; group not updated changed for group change, update controls for old group
							//we have to udpate controls in Group and PageHeader each time.
							if (sectionType != SectionType.GroupFooter && sectionType != SectionType.PageHeader)
								m_report.m_bindingLayer.UpdateBoundFields(pSection);
							if (sectionType == SectionType.Detail)
							{
								var hasChanged = false;
								// Before formatting a detail, checks whether any group value
								// changed for the current record. If one did, the detail is
								// skipped and the index moves on to the group footers.
								for (nGroupIndex = 0; nGroupIndex < groupCount; nGroupIndex++)
								{
									hasChanged = m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + nGroupIndex);
									if (hasChanged)
										break;
								}

								if (hasChanged)
								{
									// up updates for next section
									if (!IsGroupFooterExist() && IsRepeatDetailToFill())
										RepeatDetailToFill();
									sectionPrintIndex++;
									continue;
								}
								// update controls here, since this is second peek at record
								if (!m_report.m_dataLayer.NoRecordsAvail)
									m_report.m_bindingLayer.RSUpdateTotals(pSection, m_aggregator.Totals);
								// Cleared before formatting; the EOF checks below need it false to
								// treat the data as finished.
								m_sections.m_bPrintDetailFlag = false; // currently being formatted
							}
							// post aggregates
							m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex);

							// we need to format SubReports again for the next time.
							// see if we need to format group sections or just detail one
							pSection.m_bIsRepeating = false; // set to default first

							// bug 11101
							if (sectionType != SectionType.GroupFooter)
								m_report.m_bindingLayer.UpdateBoundSubReports(pSection);

							FormatSection(pSection);

							// bug 11101
							if (sectionType != SectionType.GroupFooter)
								m_report.m_bindingLayer.UpdateBoundSubReports(pSection);
							// formating done. don't go again

							pSection._bFormatCompleted = true;

							if (sectionType == SectionType.Detail)
							// fix team bug 12259
							{
								// Checked again after Format, because formatting can move the
								// record. The totals just added are undone and marked for
								// re-application, so the detail belongs to the next group.
								var bGroupChanged = false;
								for (var i = 0; i < groupCount; i++)
								{
									if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i))
									{
										if (!m_report.m_dataLayer.NoRecordsAvail)
										{
											m_report.m_bindingLayer.RSUndoUpdateTotals(pSection, m_aggregator.Totals);
											// need to repeat later
											pSection.m_bUpdateTotalsDelayed = true;
										}

										// When the changed group differs from the one found before
										// formatting, that group's level-0 totals are applied as
										// well.
										if (nGroupIndex != i)
											m_aggregator.ApplyLevel0TotalFields(sectionPrintIndex, i);
										sectionPrintIndex++;
										bGroupChanged = true;
										break;
									}
								}
								if (bGroupChanged)
									continue;
							}
						}
						else
						{
							if (sectionType == SectionType.Detail)
							{
								// Totals undone earlier are applied now, when the same detail
								// comes round again with _bFormatCompleted still set.
								if (pSection.m_bUpdateTotalsDelayed)
								{
									pSection.m_bUpdateTotalsDelayed = false;
									m_report.m_bindingLayer.RSUpdateTotals(pSection, m_aggregator.Totals);
								}
							}
						}

						// At end of data, a report without groups ends the loop; otherwise group
						// footers are bound and the index moves on to them.
						if (sectionType == SectionType.Detail && m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
						{
							// no group, some subtotal on detail section, use detail pos
							if (groupCount == 0)
							{
								//fix bug#50444, 50602, 53597
								bDataCompleted = true;
								break;
							}

							for (var i = 0; i < groupCount; i++)
							{
								var pGroupFooterSection = m_sections[groupFootersStartPos + i];
								m_report.m_bindingLayer.UpdateBoundFields(pGroupFooterSection);
								m_report.m_bindingLayer.UpdateBoundSubReports(pGroupFooterSection);
								pGroupFooterSection.RunControlScripts(m_report);
							}
							sectionPrintIndex++;
						}
						else
						{
							if (IsCancelled())
							{
								m_phase = 99;
								return;
							}

							// IsRepeatDetailToFill needs re-evaluated controls properties that include script values
							if (sectionType == SectionType.GroupFooter && IsRepeatDetailToFill())
								RepeatDetailToFill(pSection.Height);

							// _bFormatCompleted is cleared after AddSection so the next visit
							// formats again.
							m_pageLayout.AddSection(pSection);
							pSection._bFormatCompleted = false;	// delayed till output

							if (IsCancelled())
							{
								m_phase = 99;
								return;
							}

							if (m_report.State != SectionReport.ReportState.InProgress)
							{
								m_phase = 99;
								return;
							}

							// Decides the next section: a group header moves on to the next header
							// or the detail; a detail fetches the next record; a group footer
							// either finishes, moves to an outer footer, or goes back to the
							// header of its group.
							switch (sectionType)
							{
								case SectionType.GroupHeader:
									// Caches the group's value, so the detail loop compares later
									// records against this group's start.
									m_report.m_bindingLayer.CacheGroupValue(sectionPrintIndex);
									sectionPrintIndex++;
									break;
								case SectionType.Detail:

									// update group footer now
									for (var i = 0; i < groupCount; i++)
									{
										var pGroupFooterSection = m_sections[groupFootersStartPos + i];
										m_report.m_bindingLayer.UpdateBoundFields(pGroupFooterSection);
										m_report.m_bindingLayer.UpdateBoundSubReports(pGroupFooterSection);
										pGroupFooterSection.RunControlScripts(m_report);
									}

									//if those controls bind to page header/footer, update the again
									if (pageHeaderBindingCache != null)
										pageHeaderBindingCache.Update(m_report);
									if (pageFooterBindingCache != null)
										pageFooterBindingCache.Update(m_report);

									// Without the next-record flag the record is not advanced, and
									// the loop formats the detail again for the same record.
									if ((m_report.m_layoutAction & SectionReport.LayoutAction.rlaNextRec) == 0)
										continue;						// don't do it again

									// save the values of the bound controls and functions to the record
									if (!m_report.m_dataLayer.GetNextRecord())
									{
										if (m_sections.m_bPrintDetailFlag)
											continue;

										// answer the group footer question now.
										if (!IsGroupFooterExist() && IsRepeatDetailToFill())
											RepeatDetailToFill();

										// no group, some subtotal on detail section, use detail pos
										if (groupCount == 0)
										{
											//fix bug#50444, 50602, 53597
											bDataCompleted = true;
											break;
										}
										sectionPrintIndex++;
									}
									else
									{
										// A new record was fetched, so group values are refreshed
										// for the change checks.
										for (var i = 0; i < groupCount; i++)
											m_report.m_bindingLayer.UpdateGroupValue(groupHeadersStartPos + i);
									}
									break;
								case SectionType.GroupFooter:
									{
										// update totals and reset counter
										var nGroup = groupCount - (sectionPrintIndex - groupFootersStartPos) - 1;
										FixUpGroupTotals(nGroup);

										// The outermost footer at end of data ends the data phase
										// and moves to the report footer.
										if (sectionPrintIndex - groupFootersStartPos == groupCount - 1 &&
											m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
										{
											bGroupFooterCompleted = true;
											m_phase = 4;
										}

										if (m_phase == 4)
										{
											bDataCompleted = true;
											break;
										}
										m_aggregator.ResetGroupTotals(nGroup);

										// check if more groups have to be filled
										var bNextGroup = false;
										// Checks only the groups outside this footer's group. For
										// a footer at offset k the bound is groupCount - k - 1,
										// which equals nGroup. A change there moves on to the
										// next, outer footer.
										for (var i = 0; i < groupCount - (sectionPrintIndex - detailPos - 1) - 1; i++)
										{
											if (m_report.m_bindingLayer.HasGroupValueChanged(groupHeadersStartPos + i))
											{
												sectionPrintIndex++;
												bNextGroup = true;
												break;
											}
										}

										if (!bNextGroup)
										{
											// Otherwise, at end of data the index moves on to the
											// next footer, and while data remains it returns to
											// this group's header.
											if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag)
												sectionPrintIndex++;
											else
												sectionPrintIndex = groupHeadersStartPos + nGroup;
										}
									}
									break;
							}
						}
					}

					// post for remaining group sections just to make intent explicit
					if (!bDataCompleted && m_sections != null)
					{
						// Sections not reached on this page get new identities, so they start
						// fresh on the next page.
						var cSections = m_sections.Count;
						for (var i = sectionPrintIndex; i < cSections; i++)
							m_sections[i].NewIdentity();
					}

					// The report footer follows only when data is done and all group footers have
					// been output, or when there are no groups.
					if (m_report.m_dataLayer.EOF && !m_sections.m_bPrintDetailFlag && (bGroupFooterCompleted || groupCount == 0))
					{
						m_phase = 4;
						bReportFooterNext = !m_pageLayout.IsPageFull();
					}

					// A full page gets its footer and ends here; the data loop continues on the
					// next page.
					if (!bReportFooterNext && m_pageLayout.IsPageFull())
					{
						ProcessPageFooter(false);
						if (IsCancelled())
						{
							m_phase = 99;
							break;
						}
						return;
					}
				}

				// detail repeat
				if (!bReportFooterNext && !m_pageLayout.IsPageFull() && m_pageLayout.ContainDetailSections() && !IsGroupFooterExist() && IsRepeatDetailToFill())
					RepeatDetailToFill();

				// report footer
				if (m_phase == 4)
				{
					// The report footer binds, applies its totals and is added once, then phase 5
					// follows.
					if (pReportFooterSection == null)
						m_phase = 5;
					else
					{
						pReportFooterSection.NewIdentity();
						m_report.m_bindingLayer.UpdateBoundFields(pReportFooterSection);
						m_aggregator.ApplyLevel0TotalFields(reportFooterIndex);
						FormatSection(pReportFooterSection);
						if (IsCancelled())
						{
							m_phase = 99;
							break;
						}

						m_pageLayout.AddSection(pReportFooterSection);
						if (IsCancelled())
						{
							m_phase = 99;
							break;
						}

						m_phase = 5;
					}
				}

				// report footer complete

				if (m_phase == 5)
				{
					// relayout
					if (m_pageLayout.IsDirty())
						m_pageLayout.ReLayout();

					// nodata or empty data layer processing
					if (!m_pageLayout.DidWeOutputAnything())
					{
						// No output at all ends the run after raising NoData once;
						// m_bDidFireNoData stops a second raise.
						if (m_bDidFireNoData)
						{
							m_phase = 99;
							break;
						}

						m_report.RaiseNoData();
						m_bDidFireNoData = true;
						m_phase = 99;
						break;
					}

					if (IsCancelled())
					{
						m_phase = 99;
						break;
					}

					// A subreport settles its page and grand totals here and closes its data,
					// because it has no pages of its own to finish later.
					if (IsSubReport())
					{
						FixUpPageTotals();
						m_aggregator.ResetPageTotals();
						FixUpGrandTotals();
						m_report.LockShape(false);
					}

					if (PageAllowsPageHeaderFooter())
						ProcessPageFooter(false);

					if (IsSubReport())
					{
						m_report.m_dataLayer.Close();
						m_report.LockShape(false);
					}

					if (IsCancelled())
					{
						m_phase = 99;
						break;
					}

					// Final pass over all groups, so group fixups still pending can complete.
					for (var nGroup = 0; nGroup < groupCount; nGroup++)
						FixUpGroupTotals(nGroup);

					// Phase 6 marks processing complete; RenderPage keeps returning INPROGRESS
					// until the layout is drained.
					m_phase = 6;
					return;
				}

				// Any other path through the loop ends the page with its footer.
				if (PageAllowsPageHeaderFooter())
					ProcessPageFooter(false);

				if (IsCancelled())
					m_phase = 99;

				// break of forever
				break;
			}
		}

		/// <summary>
		/// Only top-level reports track orientation. When the orientation or the margins differ
		/// from the page's, boundaries are recalculated, and the layout surface and page size are
		/// updated to match.
		/// </summary>
		private void CheckForOrientationAndMarginsChange()
		{
			if (IsSubReport())
				return;
			// may change page orientation for a new page
			var pageOrientation = (PageOrientation)(-1);
			if (m_report.Document.Printer.Landscape)
				pageOrientation = PageOrientation.Landscape;

			var margins = m_report.GetCurrentPageMargins();
			if (m_curOrientation != pageOrientation || !margins.Equals(m_report.m_page.Margins))
			{
				m_baseWidth = m_report.PrintWidth;
				m_report.CalcBoundaries();
				var destRect = m_report.PageRect;
				// The width takes whichever is further right: the page rectangle or the left edge
				// plus the base width.
				destRect.Width = Math.Max(m_report.PageRect.Right, m_report.PageRect.Left + m_baseWidth) - destRect.Left;
				this.m_pageLayout.SetSurface(m_report.m_page, destRect.Left, destRect.Top, destRect.Right, destRect.Bottom);
				m_report.m_page.Orientation = pageOrientation;
				m_report.m_page.Width = m_report.CanvasSize.Width;
				m_report.m_page.Height = m_report.CanvasSize.Height;
				m_report.m_page.Margins.Left = margins.Left;
				m_report.m_page.Margins.Right = margins.Right;
				m_report.m_page.Margins.Top = margins.Top;
				m_report.m_page.Margins.Bottom = margins.Bottom;
				m_curOrientation = pageOrientation;
			}
		}


		private bool PageAllowsPageHeaderFooter()
		{
			return true;
		}

		/// <summary>
		/// Returns the last Detail section, or null when there is none.
		/// </summary>
		private Detail GetDetailSection()
		{
			Section section = null;
			foreach (Section sec in m_sections)
			{
				var type = sec.Type;
				if (type == SectionType.Detail)
					section = sec;
			}
			return section as Detail;
		}

		private bool IsGroupFooterExist()
		{
			var isFound = false;
			SectionType type;

			foreach (Section sec in m_sections)
			{
				type = sec.Type;
				if (type == SectionType.GroupFooter)
					isFound = true;
			}
			return isFound;
		}

		/// <summary>
		/// Enforces the repeat-to-fill limits: an enabled page break, subreports, NewPage or
		/// NewColumn throw. The method dereferences the detail without a null check, so it needs a
		/// detail section.
		/// </summary>
		private bool IsRepeatDetailToFill()
		{
			var detail = GetDetailSection();

			if (detail.RepeatToFill)
			{
				if (detail.HasActivePageBreak())
					throw new Exception(Resources.RepeatToFill_EnabledPageBreak);
				if (detail.HasSubReports())
					throw new Exception(Resources.RepeatToFill_SubReport);
				if (detail.NewPage != NewPage.None)
					throw new Exception(Resources.RepeatToFill_Newpage);
				if (detail.NewColumn != NewColumn.None)
					throw new Exception(Resources.RepeatToFill_NewColumn);
			}

			return detail.RepeatToFill;
		}

		private void RepeatDetailToFill()
		{
			RepeatDetailToFill(0);
		}

		private void RestoreControlsDataOnDetail()
		{
			var detail = GetDetailSection();
			detail.RestoreDataAfterRepeatDetails();
		}

		/// <summary>
		/// Fills the rest of the page with copies of the detail, keeping GFHeight free for a
		/// following group footer. It stops when a copy no longer fits, after 1000 copies, or when
		/// adding one used less than Epsilon of space.
		/// </summary>
		private void RepeatDetailToFill(float GFHeight)
		{
			var detail = GetDetailSection();
			if (detail != null)
			{
				m_pageLayout.m_repeatDetailFilled = false;

				detail._isRepeated = true;
				var numLoops = 0;
				var bSuccessful = true;
				while (bSuccessful && IsRepeatDetailToFill())
				{
					numLoops++;
					detail.NewIdentity();
					FormatSection(detail);
					var spaceLeft = m_pageLayout.SpaceLeft() - GFHeight;
					// Example: 5 units left, 1 reserved for the footer and a detail of 1.5 gives 4
					// > 1.5, so a copy is added; with 1.2 left after reserving, no copy is added.
					bSuccessful = detail.Height < spaceLeft && numLoops < 1000;
					if (bSuccessful)
					{
						detail._bFormatCompleted = true;
						m_pageLayout.AddSection(detail);
						detail._bFormatCompleted = false;
					}
					var spaceLeft1 = m_pageLayout.SpaceLeft() - GFHeight;
					// Stops when adding a copy did not consume space.
					if (spaceLeft - spaceLeft1 < Epsilon)
					{
						break;
					}
				}

				detail._isRepeated = false;
				m_pageLayout.m_repeatDetailFilled = true;
			}
		}

		/// <summary>
		/// Lays out the page header for top-level reports and reserves space for the page footer.
		/// It throws if the header and footer together need the whole page height or more.
		/// </summary>
		private void ProcessPageHeaderFooter(bool bAllowGrowth)
		{
			// allowGrowth lets the section grow (bAllowGrowth is false for page end)
			if (!IsSubReport())						// note this is different from hasregion
			{
				float yReserve = 0;

				if (pPageFooterSection != null && pPageFooterSection.IsVisible())
				{
					RestoreRects(pPageFooterSection);
					if (bAllowGrowth)
						this.ProcessFlexSize(this.graphicsCache, pageFooterIndex);
					yReserve += pPageFooterSection.Height;
				}

				if (pPageHeaderSection != null && pPageHeaderSection.IsVisible())
				{
					ProcessFlexSize(this.graphicsCache, pageHeaderIndex);
					yReserve += pPageHeaderSection.Height;
				}
				if (yReserve >= m_pageLayout.GetDestinationRect().Height)
				{
					var ex = new ReportException(Resources.ProcessReportException2);
					ex.ErrorCode = ReportProcessingError.InvalidReport;
					throw ex;
				}

				// The page header is skipped while the report header is incomplete, or while a
				// pending report header on this page still needs the space that the header and
				// footer would take.
				if (!m_pageLayout.IsReportHeaderCompleted() ||
					(pReportHeaderSection != null && m_phase <= 2 &&
					m_pageLayout.SpaceLeft() <= yReserve)) {; }
				else
				{
					if (pPageHeaderSection != null)
					{
						pPageHeaderSection.NewIdentity();
						// If we aren't at the end of the data, update it
						// otherwise, (eof), handle the caching.
						if (!m_report.m_dataLayer.EOF)
							m_report.m_bindingLayer.UpdateBoundFields(pPageHeaderSection);
						m_aggregator.ApplyLevel0TotalFields(pageHeaderIndex);
						FormatSection(pPageHeaderSection);
						// this has to be here, since the space has been reserved for ph,
						// we want to make sure it will grow when the space is not enough
						// because of the parent's pagefooter region.
						if (bAllowGrowth)
							ProcessFlexSize(this.graphicsCache, pageHeaderIndex);

						pPageHeaderSection._bFormatCompleted = true;
						if (IsCancelled())
						{
							m_pageLayout.SetPageFooterReserve(0);
							return;
						}
						// Incremental layout is reset before adding the header, so it lands at the
						// top of the new page.
						m_pageLayout.ResetIncrementalLayout();
						m_pageLayout.AddSection(pPageHeaderSection);
						pPageHeaderSection._bFormatCompleted = false;
						if (IsCancelled())
						{
							m_pageLayout.SetPageFooterReserve(0);
							return;
						}

						// Reserves the footer's height only while it is visible; an invisible
						// footer reserves 0.
						if (pPageFooterSection != null)
							m_pageLayout.SetPageFooterReserve(pPageFooterSection.IsVisible() ? pPageFooterSection.Height : 0);
					}
				}
			}
		}

		/// <summary>
		/// Adds the page footer at most once per page, and never for subreports. Page totals for
		/// the details on this page are dequeued before formatting. Without bAllowGrowth the footer
		/// keeps the height it had before flex sizing.
		/// </summary>
		private void ProcessPageFooter(bool bAllowGrowth)
		{
			if (pPageFooterSection == null || IsSubReport())
				return;

			// only one per page
			for (var i = m_pageLayout.GetListCount() - 1; i >= 0; i--)
			{
				var item = m_pageLayout.GetItem(i);
				if (item.m_sectType == SectionType.PageFooter)
					return; // A PageFooter already exists. Only one allowed per page.
			}

			pPageFooterSection.NewIdentity();
			// Releases page totals queued for the number of details laid out on this page, before
			// the footer formats.
			m_aggregator.UnQueuePageTotals(m_pageLayout.GetDetailCountForTotals());
			m_aggregator.ApplyLevel0TotalFields(pageFooterIndex);
			FormatSection(pPageFooterSection);
			var initialHeight = pPageFooterSection.Height;
			ProcessFlexSize(this.graphicsCache, pageFooterIndex);
			if (!bAllowGrowth) pPageFooterSection.Height = initialHeight;

			// page end can cancel.  if so, "stop processing this page"
			if (IsCancelled()) return;

			m_pageLayout.AddSection(pPageFooterSection);
			if (pPageFooterSection.IsVisible())
				m_pageLayout.SetPageFooterReserve(pPageFooterSection.Height);
		}

		/// <summary>
		/// Registers a piece whose totals are not final yet. A non-temporary call for a piece that
		/// already has a record reuses that record with the new region. New records back up the
		/// section's data once per piece and set a bit for each pending total type. The page is
		/// registered as delayed on the top-level report.
		/// </summary>
		internal FixUpRecord AddFixUp(bool bTemp, PageLayout.CPiece pItem, PageLayout.RegionData pRegion)
		{
			if (m_fixups == null)
				m_fixups = new List<FixUpRecord>();

			if (!bTemp)
			{
				var nCount = m_fixups.Count;
				int nStep;
				for (nStep = 0; nStep < nCount; nStep++)
				{
					var pListItem1 = m_fixups[nStep].m_item;
					if (pItem == pListItem1)
						break;
				}
				if (nStep != nCount)
				{
					var pRec = m_fixups[nStep];
					pRec.m_bTemp = false; // in case this done on a temp as a permanent record
					pRec.region = pRegion; // this can be a new region
					if (IsSubReport())
						((SectionReport)(m_parentReport)).delayedPages.AddFixUp(pRegion.m_page);
					else
						this.m_report.delayedPages.AddFixUp(pRegion.m_page);
					return pRec;
				}
			}

			var nSectIndex = m_sections.IndexOf(pItem.pSection);

			var pRecord = new FixUpRecord();
			pRecord.m_bTemp = bTemp;
			pRecord.groupIncomplete = 0;
			pRecord.pageCountIncomplete = 0;
			pRecord.pageCountRunningIncomplete = 0;
			pRecord.pageIncomplete = 0;
			pRecord.reportIncomplete = 0;
			pRecord.m_item = pItem;
			pRecord.region = pRegion;
			pRecord.sectionIndex = nSectIndex;

			var pSection = pItem.pSection;

			// The snapshot taken here is what the FixUp methods restore, update and resave later.
			if (!pItem.m_bSaved)
			{
				pItem.m_SectionData = pSection.BackupData();
				pItem.m_bSaved = true;
			}

			if (pSection.m_totalsInfo == null)
				pSection.m_totalsInfo = new ArrayList();

			var nTotals = pSection.m_totalsInfo.Count;
			for (var nID = 0; nID < nTotals; nID++)
			{
				var pInfo = (Aggregator.CTotalInfo)pSection.m_totalsInfo[nID];
				var type = pInfo.GetSMType();
				if (type == SummaryType.GrandTotal)
					pRecord.reportIncomplete = 1;
				if (type == SummaryType.SubTotal)
				{
					// Group index 0 and index 1 use different bits (1 and 2); index 0 and negative
					// indexes both use 1.
					if (pInfo.groupIndex > 0)
						pRecord.groupIncomplete |= (1u << pInfo.groupIndex);
					else
						pRecord.groupIncomplete |= 1;
				}
				else if (type == SummaryType.PageTotal)
					pRecord.pageIncomplete = 1;
				else if (type == SummaryType.PageCount)
				{
					// We do not want to fix up the running pagecount if we are beginning in the middle of a "page" from the parent's view.
					// Otherwise we can get numbers like 0 and 1 as pagecount.
					if (pInfo.GetSMRunning() != 0)
					{
						// A running page count is marked only for the first piece, or when the
						// piece was never split.
						if (pItem.m_splitStart == 0 || pItem.m_splitStart == -1)
							pRecord.pageCountRunningIncomplete = 1;
					}
					else
					{
						if (pInfo.groupIndex != -1)
						{
							if (pInfo.groupIndex > 0)
								pRecord.pageCountIncomplete |= (1u << pInfo.groupIndex);
							else
								pRecord.pageCountIncomplete |= 1;
						}
						else
							pRecord.reportIncomplete = 1;
					}
				}
			}

			// Only permanent records hold their page as delayed; temporary ones never reach
			// OutputFixup.
			if (!bTemp)
			{
				if (IsSubReport())
					((SectionReport)(m_parentReport)).delayedPages.AddFixUp(pRegion.m_page);
				else
					this.m_report.delayedPages.AddFixUp(pRegion.m_page);
			}

			m_fixups.Add(pRecord);
			return pRecord;
		}

		/// <summary>
		/// Completes page counts once a group's pages are known. It only touches pieces already
		/// ready or output, and instances up to instanceID plus page footers. Each record's section
		/// data is swapped in, the counts are committed and resaved, and the live data is restored.
		/// </summary>
		public void FixupGroupPageCounts(uint instanceID, int groupIndex, bool bRunning)
		{
			if (m_fixups == null)
				return;

			var nCount = m_fixups.Count;
			for (var nStep = 0; nStep < nCount; nStep++)
			{
				var pRecord = m_fixups[nStep];

				// Pieces still being laid out are left for a later call.
				if (!pRecord.m_item.m_bReadyForOutput && !pRecord.m_item.m_bOutputCompleted)
					continue;

				var pSection = m_sections[pRecord.sectionIndex];

				if (pRecord.pageCountRunningIncomplete != 0)
				{
					if (bRunning && (pRecord.m_item.m_instanceID <= instanceID || pRecord.m_item.m_sectType == SectionType.PageFooter))
					{
						// The live control data is saved first, so fixing an old piece does not
						// disturb the section currently being formatted.
						var pData = pSection.BackupData();
						pSection.RestoreData(pRecord.m_item.m_SectionData);
						if (pSection.m_bNeedsFixUp && pRecord.pageCountRunningIncomplete != 0)
							CommitPageCounts(pSection.m_totalsInfo, true);
						pRecord.pageCountRunningIncomplete = 0;
						if (pRecord.IsComplete())
						{
							if (pRecord.m_bTemp)
							{
								pSection.m_bNeedsFixUp = false;
								pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
							}
							else
							{
								OutputFixup(pRecord);
							}

							// Removing shifts the later records down, so the step and count are
							// decremented to visit the next record at the same index.
							m_fixups.RemoveAt(nStep);
							nCount--;
							nStep--;
						}
						else
						{
							pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
						}
						pSection.RestoreData(pData);
					}
				}
				if (!bRunning)
				{
					// Same mask rule as AddFixUp: group 0 uses 1 and group 2 uses 4.
					int nMask = 1;
					if (groupIndex > 0)
						nMask = nMask << groupIndex;
					if ((pRecord.pageCountIncomplete & nMask) != 0 &&
						(pRecord.m_item.m_instanceID <= instanceID || pRecord.m_item.m_sectType == SectionType.PageFooter))
					{
						var pData = pSection.BackupData();
						pSection.RestoreData(pRecord.m_item.m_SectionData);
						if (pSection.m_bNeedsFixUp && (pRecord.pageCountIncomplete & nMask) != 0)
							CommitPageCounts(pSection.m_totalsInfo, false);
						pRecord.pageCountIncomplete &= (uint)~nMask;
						if (pRecord.IsComplete())
						{
							if (pRecord.m_bTemp)
							{
								pSection.m_bNeedsFixUp = false;
								pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
							}
							else
							{
								OutputFixup(pRecord);
							}
							m_fixups.RemoveAt(nStep);
							nCount--;
							nStep--;
						}
						else
						{
							pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
						}
						pSection.RestoreData(pData);
					}
				}
			}
		}

		/// <summary>
		/// Commits subtotals for one group into every record waiting on that group's bit, then
		/// outputs or resaves any record that became complete. Example: groupIndex 2 clears mask 4.
		/// </summary>
		public void FixUpGroupTotals(int groupIndex)
		{
			if (m_fixups == null)
				return;
			int nMask = 1;
			if (groupIndex > 0)
				nMask = nMask << groupIndex;
			var nCount = m_fixups.Count;
			for (var nStep = 0; nStep < nCount; nStep++)
			{
				var pRecord = m_fixups[nStep];
				if ((pRecord.groupIncomplete & nMask) != 0)
				{
					var pSection = m_sections[pRecord.sectionIndex];
					var pData = pSection.BackupData();
					pSection.RestoreData(pRecord.m_item.m_SectionData);
					var bSkipCommit = false;
					if (pRecord.m_item.bRepeatPiece &&
						pRecord.m_item.m_repStyle == RepeatStyle.OnPageIncludeNoDetail)
					{
						// One style of reporting snags. Here, a report header has slots, and one of those slots
						// is also duplicated at the top of every page.  Ordinarily, the same snag would happen
						// for all fixups that have the same name as this.  We'll fix only this one explicit type.
						var nListCount = m_pageLayout.GetListCount();
						var i = 0;
						for (; i < nListCount; i++)
						{
							if (m_pageLayout.GetItem(i).m_sectType == SectionType.GroupHeader &&
								m_pageLayout.GetItem(i).m_instanceID != pRecord.m_item.m_instanceID &&
								m_pageLayout.GetItem(i).pSection.m_groupIndex == pRecord.m_item.pSection.m_groupIndex)
							{
								break;
							}
						}
						// The commit is skipped when the loop stopped early, meaning another
						// instance of the same group's header is on the current layout.
						bSkipCommit = i != nListCount;
					}
					if (!bSkipCommit)
						CommitTotalArray(pSection.m_totalsInfo, SummaryType.SubTotal, groupIndex);
					pRecord.groupIncomplete &= (uint)~nMask;
					if (pRecord.IsComplete())
					{
						if (pRecord.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(pRecord);
							// A piece that is not the last one keeps its updated data for the
							// pieces that follow.
							if (!pRecord.m_item.m_bLastPiece)
								pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
						}
						m_fixups.RemoveAt(nStep);
						nCount--;
						nStep--;
					}
					else
					{
						pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
					}
					pSection.RestoreData(pData);
				}
			}
		}

		/// <summary>
		/// Final pass that commits page counts and grand totals into every remaining record and
		/// empties the list.
		/// </summary>
		public void FixUpGrandTotals()
		{
			if (m_fixups == null)
				return;
			var nCount = m_fixups.Count;
			var nStep = 0;
			// The increment runs nCount--, nStep-- and nStep++, so nStep stays 0. Each pass
			// handles the front record, which is then removed, and the loop ends after the
			// original number of records.
			for (; nStep < nCount; nCount--, nStep--, nStep++)
			{
				var pRecord = m_fixups[nStep];
				var pSection = m_sections[pRecord.sectionIndex];
				if (pRecord.m_item.m_SectionData != null)
					pSection.RestoreData(pRecord.m_item.m_SectionData);
				CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageCount);
				CommitTotalArray(pSection.m_totalsInfo, SummaryType.GrandTotal);
				if (pRecord.m_bTemp)
				{
					pSection.m_bNeedsFixUp = false;
					pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
				}
				else
				{
					OutputFixup(pRecord);
				}
				m_fixups.RemoveAt(nStep);
			}
		}

		/// <summary>
		/// Renders a completed permanent piece with its final values. Bit 0 of m_la must be set.
		/// Subreports are rendered into the piece's region, and the last piece fires AfterPrint and
		/// cleanup. The page is then released from the delayed list.
		/// </summary>
		private void OutputFixup(FixUpRecord ptr)
		{
			var pItem = ptr.m_item;
			if ((pItem.m_la & 1) == 0)
				return;
			if (ptr.m_bTemp)
				return;
			var pSection = pItem.pSection;
			m_report.SetTOCActiveSection(pSection);
			// BeforePrint fires only for a piece that starts its section, or when the section has
			// subreports.
			if (pItem.m_splitStart == 0 || pSection.HasSubReports())
				BeforePrintSection(pSection, ptr.region);
			pSection.Render(this.graphicsCache, ptr.region, m_pageLayout.DrawingLog);

			// This is neccesary to mark anchor object into the spatial index which is used for super sorting
			ptr.region.m_page.RefreshPageInTheCache();

			if (pSection.HasSubReports())
			{
				var subRepParms = new PageLayout.SubRepRenderRec();
				subRepParms.m_execID = pItem.m_instanceID;
				subRepParms.m_execID2 = pItem.m_uniqueID;
				subRepParms.m_page = ptr.region.m_page;
				subRepParms.m_splitPos = pItem.m_splitStart;
				subRepParms.m_targetRect = m_pageLayout.GetDestinationRect();

				// The subreport target takes X and width from the region, Y from the layout
				// rectangle offset by the piece, and height from the split range.
				subRepParms.m_targetRect.X = ptr.region.outRect.X;
				subRepParms.m_targetRect.Width = ptr.region.outRect.Width;

				subRepParms.m_targetRect.Y += pItem.m_renderRect.Y;
				subRepParms.m_targetRect.Height = pItem.m_splitRange;

				subRepParms.m_bParentAtStartOfPage = true;
				subRepParms.m_fromFixUp = true;

				pSection.SR_Render(subRepParms);
			}

			if (pItem.m_bLastPiece)
			{
				// Subreport cleanup

				if (pSection.HasSubReports())
					pSection.SR_Cleanup(pItem.m_instanceID);

				AfterPrintSection(pSection, ptr.region);
			}

			if (IsSubReport())
				((SectionReport)(m_parentReport)).delayedPages.RemoveFixUp(ptr.region.m_page);
			else
				this.m_report.delayedPages.RemoveFixUp(ptr.region.m_page);
		}

		/// <summary>
		/// Commits page totals into every record waiting for them, then outputs or resaves each
		/// record that became complete.
		/// </summary>
		public void FixUpPageTotals()
		{
			if (m_fixups == null)
				return;
			var nCount = m_fixups.Count;
			for (var nStep = 0; nStep < nCount; nStep++)
			{
				var pRecord = m_fixups[nStep];
				if (pRecord.pageIncomplete != 0)
				{
					var pSection = m_sections[pRecord.sectionIndex];
					var pData = pSection.BackupData();
					pSection.RestoreData(pRecord.m_item.m_SectionData);
					CommitTotalArray(pSection.m_totalsInfo, SummaryType.PageTotal);
					pRecord.pageIncomplete = 0;
					if (pRecord.IsComplete())
					{
						if (pRecord.m_bTemp)
						{
							pSection.m_bNeedsFixUp = false;
							pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
						}
						else
						{
							OutputFixup(pRecord);
						}
						m_fixups.RemoveAt(nStep);
						nCount--;
						nStep--;
					}
					else
					{
						pRecord.m_item.m_SectionData = pSection.ResaveData(pRecord.m_item.m_SectionData);
					}
					pSection.RestoreData(pData);
				}
			}
		}

		/// <summary>
		/// Writes page counts into controls. A group count is the running page number minus the
		/// group's counter plus 1; page 7 with counter 5 gives 3. The report count is the running
		/// page number plus 1. bRunning selects the running or the non-running totals.
		/// </summary>
		private void CommitPageCounts(IList totalArray, bool bRunning)
		{
			if (totalArray == null)
				return;
			var nCount = totalArray.Count;
			for (var nStep = 0; nStep < nCount; nStep++)
			{
				var pInfo = (Aggregator.CTotalInfo)totalArray[nStep];
				if (pInfo.GetSMType() == SummaryType.PageCount)
				{
					if (pInfo.groupIndex != -1)
					{
						if (bRunning && pInfo.GetSMRunning() != 0)
						{
							var dValue = (double)m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;
							((Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dValue);
						}
						else if (!bRunning && pInfo.GetSMRunning() == 0)
						{
							var dValue = (double)m_report.GetRunningPageNo() - groupPageCounters[pInfo.groupIndex] + 1;
							if (pInfo.Control is ReportInfo)
								((ReportInfo)pInfo.Control).SetPageMValue(dValue);
							else
								((Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dValue);
						}
					}
					else
					{
						if (pInfo.Control is ReportInfo)
						{
							var dValue = m_report.GetRunningPageNo() + 1d;
							((ReportInfo)pInfo.Control).SetPageNValue(dValue);
						}
						else
						{
							var dValue = m_report.GetRunningPageNo() + 1d;
							((Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dValue);
						}
					}
				}
			}
		}

		private void CommitTotalArray(IList totalArray, SummaryType type)
		{
			CommitTotalArray(totalArray, type, -1);
		}

		/// <summary>
		/// Computes the final value of each matching total and writes it to its control. gIndex
		/// filters only subtotals. A GrandTotal pass also takes report-wide page counts.
		/// </summary>
		private void CommitTotalArray(IList totalArray, SummaryType type, int gIndex)
		{
			if (totalArray == null)
				return;
			var nCount = totalArray.Count;
			for (var nStep = 0; nStep < nCount; nStep++)
			{
				var pInfo = (Aggregator.CTotalInfo)totalArray[nStep];
				if (type != SummaryType.SubTotal || gIndex == pInfo.groupIndex)
				{
					if (pInfo.GetSMType() == type ||
						(pInfo.GetSMType() == SummaryType.PageCount && type == SummaryType.GrandTotal))
					{

						var dValue = 0.0d;

						if (pInfo.GetSMType() == SummaryType.PageCount)
						{
							// Group page counts are left to CommitPageCounts.
							if (pInfo.groupIndex != -1)
							{
								continue;
							}

							dValue = m_report.GetRunningPageNo();
						}
						else
						{
							// The summary function comes from the field, then the report info, and
							// defaults to Sum.
							SummaryFunc fcn;
							if (pInfo.m_pField != null)
								fcn = pInfo.m_pField.SummaryFunc;
							else if (pInfo.m_reportInfo != null)
								fcn = pInfo.m_reportInfo.SummaryFunc;
							else
								fcn = SummaryFunc.Sum;

							switch (fcn)
							{
								case SummaryFunc.Sum:
									dValue = pInfo.total;
									break;
								case SummaryFunc.Avg:
									dValue = pInfo.total / pInfo.count;
									break;
								case SummaryFunc.Count:
									dValue = pInfo.count;
									break;
								case SummaryFunc.Min:
									dValue = pInfo.min;
									break;
								case SummaryFunc.Max:
									dValue = pInfo.max;
									break;
								// Sample variance from running sums. Values 2 and 4 give n=2,
								// sum=6, sum of squares=20, so (40-36)/(2*1)=2. Fewer than two
								// values gives 0.
								case SummaryFunc.Var:
									if (pInfo.count <= 1)
									{
										dValue = 0;
									}
									else
									{
										dValue = (pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * (pInfo.count - 1));
									}
									break;
								// Population variance divides by n². The same values give 4/4=1,
								// and an empty total gives 0.
								case SummaryFunc.VarP:
									if (pInfo.count <= 0)
									{
										dValue = 0;
									}
									else
										dValue = (pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * pInfo.count);
									break;
								case SummaryFunc.StdDev:
									if (pInfo.count <= 1)
									{
										dValue = 0;
									}
									else
									{
										dValue = Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * (pInfo.count - 1)));
									}
									break;
								case SummaryFunc.StdDevP:
									if (pInfo.count <= 0)
									{
										dValue = 0;
									}
									else
										dValue = Math.Sqrt((pInfo.count * pInfo.sqTotal - pInfo.total * pInfo.total) / (pInfo.count * pInfo.count));
									break;
								case SummaryFunc.DSum:
									dValue = pInfo.dtotal;
									break;
								case SummaryFunc.DAvg:
									// The D-prefixed functions use the separate dtotal, dcount and
									// dsqTotal sums. Their zero guards test dcount.
									dValue = pInfo.dtotal / pInfo.dcount;
									break;
								case SummaryFunc.DCount:
									dValue = pInfo.dcount;
									break;
								case SummaryFunc.DVar:
									if (pInfo.dcount <= 1)
									{
										dValue = 0;
									}
									else
									{
										dValue = (pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * (pInfo.dcount - 1));
									}
									break;
								case SummaryFunc.DVarP:
									if (pInfo.dcount <= 0)
									{
										dValue = 0;
									}
									else
										dValue = (pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * pInfo.dcount);
									break;
								case SummaryFunc.DStdDev:
									if (pInfo.dcount <= 1)
									{
										dValue = 0;
									}
									else
									{
										dValue = Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * (pInfo.dcount - 1)));
									}
									break;
								case SummaryFunc.DStdDevP:
									if (pInfo.dcount <= 0)
									{
										dValue = 0;
									}
									else
										dValue = Math.Sqrt((pInfo.dcount * pInfo.dsqTotal - pInfo.dtotal * pInfo.dtotal) / (pInfo.dcount * pInfo.dcount));
									break;
								default:
									dValue = 0;
									break;
							}
						}

						// ReportInfo controls take the value as their M value; date totals are
						// converted from an OLE Automation date.
						if (pInfo.Control is ReportInfo)
							((ReportInfo)pInfo.Control).SetPageMValue(dValue);
						else if (pInfo.isDate)
						{
							var dValueF = DateTime.FromOADate(dValue);
							((Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dValueF);
						}
						else
							((Controls.IControlInternal)pInfo.Control).SetDefaultBoundValue(dValue);
					}
				}
			}
		}

		// page management
		private void SaveExec2Info(uint execid, uint execid2)
		{
			// Serializes the live state for one piece into a fresh stream. The page layout writes
			// its part first, then the section count, then each section's control data followed by
			// its totals. The range of active totals is recorded as indexes into
			// TotalsForGlobalStored.
			var pEnv = GetExecEnv(execid, true);
			if (pEnv == null)
				return;
			var pPiece = pEnv.GetExecPiece(execid2, true);

			pPiece.ClearContent();
			pPiece.pStream = new MemoryStream();

			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, true);

			var nCount = m_sections.Count;
			var bw = new BinaryWriter(pPiece.pStream);

			bw.Write(nCount);

			for (var nStep = 0; nStep < nCount; nStep++)
			{
				m_sections[nStep].SaveControlData(pPiece.pStream);
				m_aggregator.SaveTotalsData(bw, nStep);
			}

			if (m_aggregator.Totals != null)
			{
				nCount = m_aggregator.Totals.Count;
				if (nCount > 0)
				{
					pPiece.StartTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[0]);
					pPiece.EndTotalIndex = m_aggregator.TotalsForGlobalStored.IndexOf(m_aggregator.Totals[nCount - 1]);
				}
			}
		}

		/// <summary>
		/// Reads back what SaveExec2Info wrote, in the same order. A missing piece only marks the
		/// layout dirty, so it is laid out again. The stream reference is dropped afterward, so
		/// each save is loaded at most once.
		/// </summary>
		private void LoadExec2Info(uint execID, uint execID2)
		{
			var pEnv = GetExecEnv(execID, false);
			if (pEnv == null)
				return;

			var pPiece = pEnv.GetExecPiece(execID2, false);
			if (pPiece == null)
			{
				m_pageLayout.SetDirty(true);
				return;
			}

			if (pPiece.pStream == null)
				return;

			pPiece.pStream.Seek(0, SeekOrigin.Begin);
			var br = new BinaryReader(pPiece.pStream);

			m_pageLayout.ExchangePerPiece(pPiece.pStream, pPiece.m_itemArray, pPiece.m_commitArray, false);

			// The stored count is read past; the loop uses the current number of sections.
			br.ReadInt32();
			var cSectionsActual = m_sections.Count;

			for (var i = 0; i < cSectionsActual; i++)
			{
				m_sections[i].LoadControlData(pPiece.pStream);
				m_aggregator.LoadTotalsData(br, i);
			}

			pPiece.pStream = null;

			// Rebuilds the active totals from the saved index range; with -1 they stay cleared.
			m_aggregator.Clear();
			var from = pPiece.StartTotalIndex;
			var to = pPiece.EndTotalIndex;
			if (from != -1 && to != -1)
			{
				for (var i = from; i <= to; i++)
				{
					var info = m_aggregator.TotalsForGlobalStored[i];
					m_aggregator.Totals.Add(info);
				}
			}
		}

		/// <summary>
		/// Copies the per-instance fields and the layout pieces between the live object and pEnv;
		/// save chooses the direction. The target list is cleared first, so pieces are moved rather
		/// than appended. Any exception is caught and ignored.
		/// </summary>
		private void ExchangePerInstance(CExecEnvironment pEnv, bool save)
		{
			try
			{
				if (save)
				{
					pEnv.phase = m_phase;
					pEnv.baseWidth = m_baseWidth;
					pEnv.bAnyOutputAtAll = m_bAnyOutputAtAll;
					pEnv.instanceID = m_instanceID;
					pEnv.sectionPrintIndex = sectionPrintIndex;
					pEnv.bSubReportEndFired = m_bSubReportEndFired;
					pEnv.dataLayer = m_report.m_dataLayer;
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
					pEnv.ClearLayoutList();

				int cLayout;
				if (save)
					cLayout = m_pageLayout.GetListCount();
				else
					cLayout = pEnv.m_layoutList.Count;

				for (var i = 0; i < cLayout; i++)
				{
					if (save)
					{
						var pPiece = m_pageLayout.GetItem(i);
						pEnv.m_layoutList.Add(pPiece);
					}
					else
					{
						var pPiece = (PageLayout.CPiece)pEnv.m_layoutList[i];
						m_pageLayout.AddPiece(pPiece);
					}
				}
			}
			catch (Exception )
			{

			}
		}

		/// <summary>
		/// Linear search by execution id; creates and stores a new environment only when bCreate is
		/// set, and otherwise returns null.
		/// </summary>
		private CExecEnvironment GetExecEnv(uint execid1, bool bCreate)
		{
			int nStep;
			CExecEnvironment pEnv = null;
			var nCount = m_execInfo.Count;
			for (nStep = 0; nStep < nCount; nStep++)
			{
				pEnv = (CExecEnvironment)m_execInfo[nStep];
				if (pEnv.m_id == execid1)
					break;
			}
			if (nStep == nCount)
			{
				if (!bCreate)
					return null;
				pEnv = new CExecEnvironment();
				pEnv.m_id = execid1;
				m_execInfo.Add(pEnv);
			}
			return pEnv;
		}

		public void ClearDrawingLog()
		{
			m_pageLayout.ClearDrawingLog();
		}
	}
}
