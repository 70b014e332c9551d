/*
 * Lays report sections out on a page area and draws them. AddSection wraps each visible section
 * instance in a CPiece on m_layoutList and calls ReLayout, which walks the list through
 * ReLayoutItem, cutting overflowing pieces in two, inserting repeated group headers and marking
 * pieces ready until the page is full. CommitLayout moves ready pieces to m_commitList, updating
 * group page counters and sub-report state, and OutputLayout renders them onto the Page and drops
 * them. Pieces share SRS.Section objects, so each pass runs between InitSectionBackup and
 * RestoreFromBackup and swaps a piece's saved state in with RestoreData. The cursor in m_ld
 * persists between calls until m_fDirty forces a restart.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using System.Collections;
using System.Collections.Generic;
using DataDynamics.QuaveRen;
using SRS = GrapeCity.QuaveRen.SectionReportModel;
using System.IO;
using GrapeCity.QuaveRen.Controls;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Holds the page area of one ProcessReport: m_layoutList keeps pieces not yet committed, in
	/// layout order, m_commitList keeps pieces waiting to be drawn, and m_repeatingItems caches
	/// formatted copies of repeated group headers across passes.
	/// </summary>
	internal class PageLayout : IDisposable
	{
		#region CSectionData
		/// <summary>
		/// Snapshot of a section's formatted state, produced by BackupData and shared between
		/// pieces; refCount counts the holders, and CopyData raises it when a piece's snapshot is
		/// handed to a copy.
		/// </summary>
		internal class CSectionData : IDisposable
		{
			public CSectionData()
			{
			}

			#region Dispose
			private bool bdisposed = false;

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Only the first disposing call on this object acts: it lowers refCount, and when the
			/// count reaches zero the buffered stream is disposed and cleared.
			/// </summary>
			protected virtual void Dispose(bool bdisposing)
			{
				if (!bdisposed)
				{
					if (bdisposing)
					{
						refCount--;
						if ((refCount == 0) && (m_stream != null))
						{
							m_stream.Dispose();
							m_stream = null;
						}
					}
				}
				bdisposed = true;
			}
			#endregion

			/// <summary>
			/// Starts at 1 for the piece that created the snapshot; CPiece.CopyData adds one for
			/// each piece that shares it.
			/// </summary>
			public int refCount = 1;
			public object m_savedGroupValue;
			public bool m_bVisible;
			public bool m_bPrintAtBottom;
			public Color m_backColor;
			public bool bFormatCompleted;
			public byte m_layoutAction;
			public bool m_bIsRepeating;
			public bool m_bNeedsFixUp;
			public SRS.NewPage m_newPage;
			public float m_Height;
			public MemoryStream m_stream;
		}
		#endregion

		#region CPiece
		/// <summary>
		/// One vertical slice of one section instance. The slice covers m_splitStart to
		/// m_splitStart + m_splitRange of the section's height; m_splitPoint is -1 while no cut has
		/// been chosen. All slices of one AddSection call share m_instanceID, m_uniqueID and
		/// m_layoutPieceNo number the slices, and m_execID2 records the process pass that laid the
		/// piece out.
		/// </summary>
		internal class CPiece : IDisposable
		{
			public bool m_bSaved;
			public CSectionData m_SectionData;
			public bool m_bOutputCompleted;
			public bool m_bCommitted;
			public bool m_bReadyForOutput;
			public SRS.Section pSection;
			public uint m_instanceID;
			public float m_height;
			public bool m_bSubReportsInProgress;
			public RectangleF m_renderRect = RectangleF.Empty;
			public SectionType m_sectType;
			public SRS.NewPage m_newPage;
			public SRS.NewColumn m_runningNewColumn;
			public bool m_bKeepTogether;
			public SRS.GroupKeepTogether m_grpKeepTogether;
			public bool m_colKeepTogether;
			public bool m_bColumnLayout;
			public SRS.RepeatStyle m_repStyle;
			public bool m_bRepeating;
			public bool bRepeatPiece;
			public bool m_isRepeated;
			public bool m_bPageBreak;
			public byte m_la;
			public int m_unqueueCount;
			public int m_bGroupEndCount;
			public uint m_uniqueID;
			public short m_layoutPieceNo;
			public float m_splitPoint;
			public float m_splitStart;
			public float m_splitRange;
			public uint m_execID2;
			public bool m_bLastPiece;

			/// <summary>
			/// A new piece is whole, so it is its own last slice until a split hands the flag to
			/// the following piece; EXECID_DEFAULT marks it as not yet laid out.
			/// </summary>
			public CPiece()
			{
				m_bLastPiece = true;
				m_execID2 = EXECID_DEFAULT;
			}

			/// <summary>
			/// Returns the slice height, not the section height: a 500-high section cut at 300
			/// gives a first piece of 300 and a second piece of 200.
			/// </summary>
			public float GetPieceHeight()
			{
				return m_splitRange;
			}

			public bool NeedsSplit()
			{
				return (m_splitPoint != -1);
			}

			/// <summary>
			/// Copies the layout attributes into a fresh piece. The section snapshot is shared
			/// rather than cloned, so its refCount goes up. m_uniqueID is set to EXECID_DEFAULT and
			/// the ready, committed, last-piece, page-break, render rectangle and group-end
			/// counters are not copied, so callers set the ones they need after the call.
			/// </summary>
			public void CopyData(CPiece pDest)
			{
				pDest.m_bOutputCompleted = m_bOutputCompleted;
				pDest.m_bSaved = m_bSaved;
				if (m_bSaved && m_SectionData != null)
				{
					pDest.m_SectionData = m_SectionData;
					if (pDest.m_SectionData != null) pDest.m_SectionData.refCount++;
					pDest.m_bSaved = true;
				}
				pDest.m_bSubReportsInProgress = m_bSubReportsInProgress;
				pDest.m_height = m_height;
				pDest.pSection = pSection;
				pDest.m_sectType = m_sectType;
				pDest.m_newPage = m_newPage;
				pDest.m_runningNewColumn = m_runningNewColumn;
				pDest.m_bKeepTogether = m_bKeepTogether;
				pDest.m_grpKeepTogether = m_grpKeepTogether;
				pDest.m_colKeepTogether = m_colKeepTogether;
				pDest.m_bColumnLayout = m_bColumnLayout;
				pDest.m_bRepeating = m_bRepeating;
				pDest.m_repStyle = m_repStyle;
				pDest.bRepeatPiece = bRepeatPiece;
				pDest.m_isRepeated = m_isRepeated;
				pDest.m_instanceID = m_instanceID;
				pDest.m_uniqueID = PageLayout.EXECID_DEFAULT;
				pDest.m_layoutPieceNo = m_layoutPieceNo;
				pDest.m_splitPoint = m_splitPoint;
				pDest.m_splitStart = m_splitStart;
				pDest.m_splitRange = m_splitRange;
				pDest.m_la = m_la;
			}

			#region Dispose
			private bool disposed = false;
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Disposes the section object itself and this piece's hold on the shared snapshot.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!disposed)
				{
					if (disposing)
					{
						if (pSection != null)
						{
							pSection.Dispose();
							pSection = null;
						}
						if (m_SectionData != null)
						{
							m_SectionData.Dispose();
							m_SectionData = null;
						}
					}					
				}
				disposed = true;
			}
			#endregion
		}
		#endregion

		#region RepPiece
		/// <summary>
		/// Cache entry for a repeated group header: m_pReference is the group header piece being
		/// repeated, m_pItem the formatted copy placed on pages, m_bUsed marks the copy as already
		/// handed out in the current layout pass, and m_autoCount counts copies made for the same
		/// reference.
		/// </summary>
		internal class RepPiece : IDisposable
		{
			public CPiece m_pReference;
			public int m_autoCount;
			public bool m_bUsed;
			public CPiece m_pItem;

			public RepPiece()
			{
				m_pReference = null;
				m_pItem = null;
			}

			#region Dispose
			private bool disposed = false;
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (!disposed)
				{
					if (disposing)
					{
						if (m_pReference != null)
						{
							m_pReference.Dispose();
							m_pReference = null;
						}
						if (m_pItem != null)
						{
							m_pItem.Dispose();
							m_pItem = null;
						}
					}
				}
				disposed = true;
			}
			#endregion
		}
		#endregion

		#region RegionData
		/// <summary>
		/// Where and what to draw: outRect is in page coordinates, and drawStartPos to drawEndPos
		/// is the band of the section that this slice covers.
		/// </summary>
		internal struct RegionData
		{
			public RectangleF outRect;
			public Page m_page; //output drawing surface.
			public float drawStartPos; //point on the section to start drawing.
			public float drawEndPos;
		}
		#endregion

		#region RelayoutData
		/// <summary>
		/// Cursor of ReLayout and ReLayoutItem. ypos and yColumnStart are measured from the top of
		/// m_destRect; vertAvailSpace is the height still free in the current column; curCol runs
		/// from 0 to colCount - 1. It is reset whenever m_relayoutPosition is 0.
		/// </summary>
		struct RelayoutData
		{
			public int curCol;
			public bool bStartOfPage;
			public bool bStartOfColumn;
			public bool bInsideColumnArea;
			public bool bGrpKeepFirst;
			public int grpKeepAllCount;
			public int colGrpKeepAllCount;
			/// <summary>
			/// Top of the current column band (down-then-across) or of the current row
			/// (across-then-down).
			/// </summary>
			public float yColumnStart;
			/// <summary>
			/// Lowest ypos reached by any column in the band; leaving the column area continues
			/// from here when columns run down then across.
			/// </summary>
			public float maxColumnPos;
			/// <summary>
			/// Tallest piece in the current row when columns run across then down; the row advances
			/// ypos by this amount.
			/// </summary>
			public float maxLineHeight;
			public float ypos;
			public float vertAvailSpace;
			public float colAvailSpace;
			public int pageTotalDetailSectionCount;
			public bool m_fDirty;
			/// <summary>
			/// Index in m_layoutList where the next ReLayout resumes; 0 means start over and
			/// reinitialise the cursor.
			/// </summary>
			public int m_relayoutPosition;
			public bool m_bPageIsFull;
			public bool bMultiColumn;
			public int colCount;
			public float colSpacing;
			public SRS.ColumnDirection colDir;
		}
		#endregion

		#region Records
		/// <summary>
		/// Arguments for SR_QueryLayout: the piece's instance and unique IDs, the area the
		/// sub-reports may use, and whether the parent is at the top of a page.
		/// </summary>
		internal struct SubRepQueryRec
		{
			public uint m_execID;
			public uint m_execID2;
			public RectangleF m_targetRect;
			public float m_splitPos;
			public bool m_bParentAtStartOfPage;
			public Page m_page;
		}

		/// <summary>
		/// Arguments for SR_Render; m_fromFixUp tells whether the render comes from a deferred
		/// fix-up rather than from this class.
		/// </summary>
		internal struct SubRepRenderRec
		{
			public uint m_execID;
			public uint m_execID2;
			public RectangleF m_targetRect;
			public float m_splitPos;
			public bool m_bParentAtStartOfPage;
			public Page m_page;
			public bool m_fromFixUp;
		}
		#endregion

		#region Constants
		/// <summary>
		/// When less than this height is free and no cut point is found, a piece that is not at the
		/// top of the page moves to the next column or page instead of being squeezed.
		/// </summary>
		const float EMPTY_SPACE_THRESHOLD = 1.0F;
		/// <summary>
		/// Tolerance for float comparisons between heights and split points.
		/// </summary>
		const float epsilon = (float)0.000001;
		public const uint
			EXECID_DEFAULT = uint.MaxValue;
		/// <summary>
		/// Passed to FixupGroupPageCounts at the end of CommitLayout to flush every group page
		/// count still pending.
		/// </summary>
		private const uint NOT_VALID_INSTANCE_ID = 0x70000000;
		/// <summary>
		/// Counts full restarts of ReLayout for non-subreport processes; it is static, so all
		/// instances share it.
		/// </summary>
		private static int g_relayoutCount = 0;
		#endregion

		private ProcessReport m_process;

		/// <summary>
		/// Pieces moved here by CommitLayout stay until OutputLayout draws them or ExchangePerPiece
		/// replaces the list.
		/// </summary>
		public ArrayList m_commitList;

		/// <summary>
		/// Seeds m_ld.bStartOfPage on each full relayout, which governs whether keep-together and
		/// new-page rules may push a piece further.
		/// </summary>
		public bool m_bStartsAtNewPage;
		/// <summary>
		/// When set, a tall unsplittable piece in nearly no space is cut at the free height instead
		/// of ending the page.
		/// </summary>
		public bool m_bParentDoesntWrap;
		/// <summary>
		/// True after CommitLayout and false after OutputLayout.
		/// </summary>
		public bool m_bCommitState;

		bool m_bDidOutput;

		/// <summary>
		/// Height occupied by ready pieces; SpaceLeft subtracts it and SpaceUsed compares it with
		/// m_groupHeaderBottom.
		/// </summary>
		private float m_spaceUsed;
		/// <summary>
		/// Bottom of the lowest underlay-next group header, wrapped into the page height by
		/// CalculateGroupHeaderHeight.
		/// </summary>
		private float m_groupHeaderBottom;

		/// <summary>
		/// Height kept free at the bottom for the page footer; it shrinks vertAvailSpace at the
		/// start of every full relayout.
		/// </summary>
		private float m_pageFooterReserve;

		private float m_baseWidth;
		/// <summary>
		/// While set, ReLayout only positions pieces and leaves drawing to OutputLayout.
		/// </summary>
		bool m_lockProgressiveOutput;

		RelayoutData m_ld;

		private Page m_page;

		private readonly LayoutDrawingLog _layoutDrawingLog;

		internal RectangleF DestRect { get { return m_destRect; } }

		internal bool m_repeatDetailFilled = false;

		public LayoutDrawingLog DrawingLog { get { return _layoutDrawingLog; } }

		/// <summary>
		/// Renders every cross-section control into one list, then inserts the items at positions
		/// 0, 1, 2 and so on, so they come before the items already on the page while keeping their
		/// own order.
		/// </summary>
		public void RenderCrossSectionControls(Page page)
		{
			var crossSectionsAreasItems = new List<CanvasItem>();
			foreach (var control in m_process.m_report.CrossSectionControls)
			{
				control.Render(page, DrawingLog, crossSectionsAreasItems);
			}
			var layer = (ICanvasItemsModifier)page;
			for (int i = 0; i < crossSectionsAreasItems.Count; i++)
			{
				layer.InsertCanvasItem(i, crossSectionsAreasItems[i]);
			}
		}

		public PageLayout(ProcessReport reportOwner)
		{
			m_bDidOutput = false;
			m_process = reportOwner;
			m_baseWidth = 0;
			m_commitList = new ArrayList();
			m_repeatingItems = new ArrayList();
			m_layoutList = new List<CPiece> ();
			m_ld = new RelayoutData();
			_layoutDrawingLog = new LayoutDrawingLog(m_process.m_report.Sections);
		}

		/// <summary>
		/// Any change of width marks the layout dirty, because column positions and piece widths
		/// are derived from it.
		/// </summary>
		public void SetBaseWidth(float val)
		{
			if(m_baseWidth != val)
				m_ld.m_fDirty = true;
			m_baseWidth = val;
		}

		public void SetPageFooterReserve(float val)
		{
			if(m_pageFooterReserve != val)
				m_ld.m_fDirty = true;
			m_pageFooterReserve = val;
		}
		internal void LockProgressiveOutput(bool flag)
		{
			m_lockProgressiveOutput = flag;
		}

		public void SetDidOutput(bool flag)
		{
			m_bDidOutput = flag;
		}

		/// <summary>
		/// Makes the next ReLayout rescan from the first piece instead of resuming where the last
		/// one stopped.
		/// </summary>
		public void ResetIncrementalLayout()
		{
			m_ld.m_relayoutPosition = 0;
		}


		/// <summary>
		/// Unlike ClearLayout, also forgets the repeat references and the cached repeat copies, so
		/// group header repetition starts afresh.
		/// </summary>
		public void Clear()
		{
			ClearLayout();

			m_repeatRefs = null;
			m_runningRepeatRefs = null;
			if(m_repeatingItems != null)
				m_repeatingItems.Clear();
		}

		public void ClearLayout()
		{
			m_spaceUsed = 0F;
			m_ld.m_fDirty = true;
			m_layoutList.Clear();
			ClearCommitList();
		}

		/// <summary>
		/// Returns every piece to the uncommitted state; EXECID_DEFAULT on layout pieces makes the
		/// next ReLayout lay them out again.
		/// </summary>
		public void ResetCommit()
		{
			CPiece pPiece;
			int nCount = m_layoutList.Count;

			for (int i = 0; i < nCount; i++)
			{
				pPiece = m_layoutList[i];
				pPiece.m_bCommitted = false;
				pPiece.m_execID2 = PageLayout.EXECID_DEFAULT;
			}

			nCount = m_commitList.Count;

			for (int i = 0; i < nCount; i++)
			{
				pPiece = (CPiece)m_commitList[i];
				pPiece.m_bCommitted = false;
			}

			ResetIncrementalLayout();
		}

		internal float GetLayoutDataYPos()
		{
			return m_ld.ypos;
		}

		/// <summary>
		/// Left edge of the current column. With width 600, 3 columns and spacing 30, each column
		/// is (600 - 60) / 3 = 180 wide and column 2 starts at (180 + 30) * 2 = 420. Outside the
		/// column area it is 0.
		/// </summary>
		internal float GetLocationX(ProcessReport process)
		{
			float locationX = 0;

			if (m_ld.bInsideColumnArea)
			{
				float width = (process.m_pageLayout.m_baseWidth -
					(m_ld.colCount - 1) * m_ld.colSpacing) / m_ld.colCount;
				locationX = (width + m_ld.colSpacing) * m_ld.curCol;
			}

			return locationX;
		}

		/// <summary>
		/// Commits the pieces laid out in the current pass: a piece whose m_execID2 equals the
		/// process's, or is unassigned, moves to m_commitList when it is ready or already drawn,
		/// while other pieces of the pass stay and have m_layoutPieceNo reset to 0. Group page
		/// counters, repeat references and sub-report commit state are updated on the way, and the
		/// dirty flag is set so the next ReLayout starts over.
		/// </summary>
		public void CommitLayout()
		{
			ResetIncrementalLayout();
			m_ld.m_fDirty = true;

			// Pass 1.		
			InitSectionBackup();
			CopyRefsToRunningRefs();

			// Empty the lists.
			//
			ClearCommitList();

			CPiece pPiece;
			SRS.Section section;
			// Create a small array list of sections to publish data on.
			ArrayList subRepPieces = new ArrayList();
			ArrayList startIndexes = new ArrayList();
			ArrayList subRepIds = new ArrayList();

			// Scan through all CPiece elements in m_layoutList
			//
			int nLayoutCount = GetListCount();
			for (int i = 0; i < nLayoutCount; i++)
			{
				pPiece = GetItem(i);
				// Pieces from earlier passes are skipped; the list is ordered by m_execID2, so the
				// first piece from a later pass ends the scan.
				if (pPiece.m_execID2 >= m_process.m_execID2)
				{
					if (pPiece.m_execID2 != PageLayout.EXECID_DEFAULT && pPiece.m_execID2 > m_process.m_execID2)
					{
						break; // since the list will be increasing from here on...
					}

					section = pPiece.pSection;
					// Every piece of the pass gets a snapshot before anything is committed, so
					// later rendering can restore its own formatted state.
					if (!pPiece.m_bSaved)
					{
						pPiece.m_SectionData = section.BackupData();
						pPiece.m_bSaved = true;
					}
					// Commit only sections that are ready for output.
					//
					if (pPiece.m_bReadyForOutput || pPiece.m_bOutputCompleted)
					{
						// A group footer settles the page counts pending for its instance, first
						// for all groups and then for its own group.
						if (pPiece.m_sectType == SectionType.GroupFooter)
						{
							m_process.FixupGroupPageCounts(pPiece.m_instanceID, -1, true);
							m_process.FixupGroupPageCounts(pPiece.m_instanceID, pPiece.pSection.m_groupIndex, false);

							// A print-at-bottom footer of an inner group also settles the counts
							// of its outer groups, but only if no outer group header is visible
							// with non-zero height and every outer group value has changed.
							if (pPiece.pSection.m_bPrintAtBottom && pPiece.pSection.m_groupIndex > 0)
							{
								// Find index of header in m_process->m_sections, traversing up
								// looking for this group header (m_gi + 1) away and checking the visibility.
								// if not visible, then we can print the groupfooter at bottom.

								//// Find previous headers.
								bool bCollisionFound = false;
								for (int nGH = 0; nGH < pPiece.pSection.m_groupIndex; nGH++)
								{
									// Position of the outer group header, counted back from
									// groupFootersStartPos by how far the group lies from the
									// innermost one.
									int nHeaderIndex = m_process.groupFootersStartPos + 1
										- (m_process.groupCount - nGH - 1);
									if ((nHeaderIndex < 0) || (nHeaderIndex > m_process.m_sections.Count))
									{
										continue;
									}
									object pSection = m_process.m_sections[nHeaderIndex] as SRS.GroupHeader;
									if (pSection is SRS.GroupHeader)
									{
										if (((SRS.GroupHeader)pSection).Visible && ((SRS.GroupHeader)pSection).Height != 0)
										{
											bCollisionFound = true;
											// Setting nGH to the group index ends the loop once
											// the continue runs the increment.
											nGH = pPiece.pSection.m_groupIndex;
											continue;
										}
									}
									if (!m_process.m_report.m_bindingLayer.HasGroupValueChanged(m_process.groupHeadersStartPos + nGH))
									{
										bCollisionFound = true;
										nGH = pPiece.pSection.m_groupIndex;
										continue;
									}
								}

								if (!bCollisionFound)
								{
									for (int nGH = pPiece.pSection.m_groupIndex - 1; nGH >= 0; nGH--)
									{
										m_process.FixupGroupPageCounts(pPiece.m_instanceID, nGH, false);
									}
								}
							}
						}
						// m_bGroupEndCount counts invisible group footers that closed after this
						// piece; each one settles the counts of the group derived from this
						// section's position.
						if (pPiece.m_bGroupEndCount != 0)
						{
							for (int i2 = 0; i2 < pPiece.m_bGroupEndCount; i2++)
							{
								int indexOfSection = m_process.m_sections.IndexOf(pPiece.pSection);
								int groupIndex;
								if (indexOfSection > m_process.groupFootersStartPos)
								{
									// With groupCount 2 and groupFootersStartPos 5, a section at
									// index 6 gives group 2 - 1 - 1 = 0 and one at index 7 gives
									// -1, which is skipped; a section at index 3 gives 2 - (5 - 3)
									// = 0.
									groupIndex = (m_process.groupCount - (indexOfSection -
										m_process.groupFootersStartPos) - 1);
								}
								else
								{
									groupIndex = (m_process.groupCount - (m_process.groupFootersStartPos -
										indexOfSection));
								}
								if (groupIndex >= 0 && groupIndex < m_process.groupCount)
								{
									m_process.FixupGroupPageCounts(pPiece.m_instanceID - 1, -1, true);
									m_process.FixupGroupPageCounts(pPiece.m_instanceID - 1,
										groupIndex, false);
								}
							}
						}
						// A committed group header becomes the running repeat reference for its
						// group, and its first unrepeated slice records the page number on which
						// the group starts.
						if (pPiece.m_sectType == SectionType.GroupHeader)
						{
							if (m_runningRepeatRefs.Length != 0)
							{
								m_runningRepeatRefs[section.m_groupIndex] = pPiece;
							}
							if(m_process.groupPageCounters != null)
								if (!pPiece.bRepeatPiece && pPiece.m_splitStart == 0)
									m_process.groupPageCounters[pPiece.pSection.m_groupIndex] = m_process.m_report.GetRunningPageNo();
						}

						// A section with sub-reports commits the sub-report range of this slice,
						// from m_splitStart to m_splitStart + m_splitRange, with the piece's own
						// state loaded, and the result is saved back into the snapshot. The
						// section, list index and instance are remembered for the reset pass
						// below.
						if (pPiece.pSection.HasSubReports())
						{
							bool resetDataFlag = false;

							if (pPiece.m_bSaved)
							{
								BackupSection(section);
								section.RestoreData(pPiece.m_SectionData);
								resetDataFlag = true;
							}

							section.SR_Commit(pPiece.m_instanceID, pPiece.m_uniqueID,
								pPiece.m_splitStart, pPiece.m_splitStart + pPiece.m_splitRange, this.m_page);

							if (resetDataFlag == true)
								pPiece.m_SectionData = section.ResaveData(pPiece.m_SectionData);

							subRepPieces.Add(section);
							// After RemoveAt(i) the pieces that followed shift down to i, so this
							// index marks where the later slices of the same instance now start.
							startIndexes.Add(i);
							subRepIds.Add(pPiece.m_instanceID);
						}

						m_commitList.Add(pPiece);
						// Removing the piece and stepping i and nLayoutCount back keeps the scan
						// on the next piece.
						m_layoutList.RemoveAt(i);
						
						pPiece.m_bCommitted = true;
						i--;
						nLayoutCount--;
					}
					else
					{
						// A piece that stays behind restarts its slice numbering.
						pPiece.m_layoutPieceNo = 0;
					}
				}
			}

			// For each committed sub-report section, the slices of the same instance that directly
			// follow in the layout list have their sub-report commit reset and a new snapshot
			// taken, so they lay out again from the committed state.
			if (subRepPieces.Count != 0)
			{
				try
				{
					int cnt = subRepIds.Count;
					for (int j = 0; j < cnt; j++)
					{
						SRS.Section ptSRSection = (SRS.Section)subRepPieces[j];
						uint execID = (uint)subRepIds[j];
						int startI = (int)startIndexes[j];

						int nLayoutCountI = m_layoutList.Count;
						for (int i = startI; i < nLayoutCountI; i++)
						{
							CPiece pPieceI = GetItem(i);

							// walk through only the sections that are of this subReport
							if (pPieceI.m_instanceID != execID)
							{
								break; // out of the inner for loop.
							}
							ptSRSection.SR_ResetCommit(pPieceI.m_instanceID, pPieceI.m_uniqueID, this.m_page);
							pPieceI.m_SectionData = ptSRSection.BackupData();
						}
					}
				}
				catch (Exception)
				{
				}
			}

			// If there are any groups pages not yet fixed up, fix them up here.
			m_process.FixupGroupPageCounts(NOT_VALID_INSTANCE_ID, -1, true);

			// Resolve totalpages in this 'batch'.
			m_process.FixUpPageTotals();

			// Reset NPage aggregator placeholders
			m_process.m_aggregator.ResetPageTotals();

			// The running references, updated by the committed group headers, become the baseline
			// for the next pass.
			CopyRunningRefsToRefs();

			// Set before RestoreFromBackup, which puts back every section that was overwritten
			// during the commit.
			m_bCommitState = true;
			RestoreFromBackup();
			m_ld.m_fDirty = false;
		}

		public bool ContainDetailSections()
		{
			int n;
			for (n = 0; n < m_layoutList.Count; n++)
			{
				if (GetItem(n).m_sectType == SectionType.Detail)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when every piece other than page headers and footers is ready for output;
		/// an empty list also gives true.
		/// </summary>
		public bool LayoutListIsEmpty()
		{
			int nLayoutCount = GetListCount();
			for (int i = 0; i < nLayoutCount; i++)
			{
				CPiece pPiece = GetItem(i);
				switch (pPiece.pSection.Type)
				{
					case SectionType.PageHeader:
					case SectionType.PageFooter:
						break;
					default:
						if (!pPiece.m_bReadyForOutput)
							return false;
						break;
				}
			}
			return true;
		}

		public int GetListCount()
		{
			return m_layoutList.Count;
		}

		public CPiece GetItem(int index)
		{
			return m_layoutList[index];
		}

		public void AddPiece(CPiece piece)
		{
			m_layoutList.Add(piece);
		}
		
		/// <summary>
		/// Draws each ready piece of the commit list and removes it; pieces not ready stay for a
		/// later call. Returns true when a piece other than a page header or footer with non-zero
		/// height was drawn, and only then sets m_bDidOutput.
		/// </summary>
		public bool OutputLayout()
		{
			int pos, count;
			CPiece pPiece;
			SRS.Section section;
			bool bOut = false;

			m_ld.m_fDirty = true;

			InitSectionBackup();

			count = m_commitList.Count;
			Graphics reference = DataDynamics.QuaveRen.SafeGraphics.CreateReferenceGraphics();
			for (pos = 0; pos < count; pos++)
			{
				pPiece = (CPiece)m_commitList[pos];
				section = pPiece.pSection;
				if (pPiece.m_bReadyForOutput)
				{
					// A zero-height piece, or a page header or footer, is drawn but does not count
					// as output.
					float h = pPiece.GetPieceHeight();
					// mark that we did output something.
					if (pPiece.m_sectType != SectionType.PageHeader &&
						pPiece.m_sectType != SectionType.PageFooter && h != 0)
						bOut = true;

					if (!pPiece.m_bOutputCompleted)
					{
						RegionData rData = new RegionData();
						
						// The page footer sits flush with the bottom of the destination: with
						// m_destRect.Bottom 1000 and a piece from 40 to 90, its rectangle starts
						// at 950 and is 50 high.
						if (section == m_process.pPageFooterSection)
						{
							rData.outRect = pPiece.m_renderRect;
							rData.outRect.Y = this.m_destRect.Bottom - (pPiece.m_renderRect.Bottom - pPiece.m_renderRect.Top);
							rData.outRect.Height = pPiece.m_renderRect.Height;
							rData.outRect.Offset(m_destRect.Left, 0);
						}
						else
						{
							// Other pieces have rectangles relative to the destination's top-left
							// corner, so they are shifted into page coordinates.
							rData.outRect = pPiece.m_renderRect;
							rData.outRect.Offset(m_destRect.Left, m_destRect.Top);
						}
						// Save original rendering area for subreports
						RectangleF rSavedOutRect = rData.outRect;

						rData.m_page = m_page;
						rData.drawStartPos = pPiece.m_splitStart;
						rData.drawEndPos = pPiece.m_splitStart + h;

						// Bit 1 of the layout action gates drawing; a piece without it leaves the
						// commit list undrawn.
						if ((pPiece.m_la & 1) != 0)
						{
							bool restoreBackup = false;
							// The piece's saved state is loaded into the shared section, after
							// BackupSection keeps the section's live state and snapshots other
							// pieces of the same section so RestoreFromBackup can put things back.
							if (pPiece.m_bSaved)
							{
								BackupSection(section);
								section.RestoreData(pPiece.m_SectionData);
								restoreBackup = true;
							}
							m_process.m_report.SetTOCActiveSection(section);
							// A section that needs a fix-up is queued with its region and drawn
							// later.
							if (section.m_bNeedsFixUp)  // delay rendering on this section.
							{
								m_process.AddFixUp(false, pPiece, rData);
							}
							else
							{
								// Before-print runs on the first slice, or on every slice of a
								// sub-report section, and after-print only on the last slice, so a
								// split section fires its print events once.
								if (pPiece.m_splitStart == 0 || section.HasSubReports())
									m_process.BeforePrintSection(section, rData);
								section.Render(m_process.graphicsCache, rData, this.DrawingLog);

								// Also process subreports
								if (section.HasSubReports())
								{
									// Sub-reports get the column's x and width, a top at the
									// destination top plus the piece top, and the slice height;
									// drawing is clipped to the piece's own rectangle.
									SubRepRenderRec rDataRec = new SubRepRenderRec();
									rDataRec.m_execID = pPiece.m_instanceID;
									rDataRec.m_execID2 = pPiece.m_uniqueID;
									rDataRec.m_page = this.m_page;
									rDataRec.m_splitPos = pPiece.m_splitStart;
									rDataRec.m_targetRect = this.m_destRect;
									rDataRec.m_targetRect.X = rData.outRect.X;
									rDataRec.m_targetRect.Width = rData.outRect.Width;
									rDataRec.m_targetRect.Y += pPiece.m_renderRect.Top;
									rDataRec.m_targetRect.Height = pPiece.m_splitRange;
									rDataRec.m_bParentAtStartOfPage = true;
									rDataRec.m_fromFixUp = false;

									this.m_page.SaveClip();
									RectangleF rect = rSavedOutRect;
									this.m_page.IntersectClip(rect);
									section.SR_Render(rDataRec);
									this.m_page.RestoreClip();
								}
								if (pPiece.m_bLastPiece)
								{
									if (section.HasSubReports())
										section.SR_Cleanup(pPiece.m_instanceID);
									m_process.AfterPrintSection(section, rData);
								}
							}
							if (restoreBackup == true)
							{
								// The state after rendering is saved back so a later slice of this
								// section continues from it.
								pPiece.m_SectionData = section.ResaveData(pPiece.m_SectionData);
								// When the last committed piece of a sub-report was cut, the first
								// remaining layout piece has its snapshot resaved from the
								// section's current state so the continuation starts from what was
								// just rendered.
								if (pPiece.NeedsSplit() && (pos == count - 1) && m_layoutList.Count > 0)
								{
									CPiece pPiece0 = m_layoutList[0];

									if (pPiece0.m_sectType != SectionType.PageHeader
										&& pPiece0.m_sectType != SectionType.PageFooter
										&& m_process.m_report.IsSubReport()
										&& !pPiece0.m_bOutputCompleted)
									{
										pPiece0.m_SectionData = pPiece0.pSection.ResaveData(pPiece0.m_SectionData);
										pPiece0.m_bSaved = true;
									}
								}
							}
						}
					}
					// Delete item from m_commitList.
					//
					m_commitList.RemoveAt(pos);
					// RemoveAt shifted the list, so the position and count step back.
					pos--;
					count--;
				}
			}
			reference.Dispose();
			// don't reset didoutput flag if you did not output anything!
			if (bOut)
				m_bDidOutput = true;
			m_bCommitState = false;
			RestoreFromBackup();

			// The next ReLayout rescans the layout list from the start.
			ResetIncrementalLayout();
			return bOut;
		}

		internal RectangleF GetDestinationRect()
		{
			return m_destRect;
		}

		internal int GetDetailCountForTotals()
		{
			return m_ld.pageTotalDetailSectionCount;
		}

		// Layout the subreport sections.
		public void SetSurfaceNoLayout(Page page, float left, float top,float right, float bottom)
		{
			// Same as SetSurface but without running ReLayout; a changed rectangle still marks the
			// layout dirty.
			m_page = page;

			if(m_destRect.Left != left || m_destRect.Top != top ||
				m_destRect.Right != right || m_destRect.Bottom != bottom)
				m_ld.m_fDirty = true;

			m_destRect = new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Layout area in page coordinates; piece render rectangles are relative to its top-left
		/// corner.
		/// </summary>
		RectangleF m_destRect;
		/// <summary>
		/// A changed rectangle forces a full relayout from the first piece; an unchanged one lets
		/// ReLayout resume at m_relayoutPosition.
		/// </summary>
		public void SetSurface(Page page, float left, float top, float right, float bottom)
		{
			if (m_destRect.Left != left || m_destRect.Top != top ||
				m_destRect.Right != right || m_destRect.Bottom != bottom)
				m_ld.m_fDirty = true;

			m_page = page;
			m_destRect = new RectangleF(left, top, right - left, bottom - top);

			ReLayout();
		}

		/// <summary>
		/// Un-readies the pieces laid out in the given pass so they are not committed with it.
		/// </summary>
		public void MarkNotReady(uint execID2OfProcess)
		{
			int nLayoutCount = GetListCount();
			for (int i = 0; i < nLayoutCount; i++)
			{
				CPiece pPiece = GetItem(i);
				if (pPiece.m_execID2 == execID2OfProcess)
					pPiece.m_bReadyForOutput = false;
			}
		}

		/// <summary>
		/// Returns true when nothing with height is pending: every layout piece other than page
		/// headers and footers is ready with a zero range, and every committed one has a zero
		/// range. A list holding only a ready zero-height group footer gives true.
		/// </summary>
		public bool IsEmpty()
		{
			int nLayoutCount = GetListCount();
			for (int i = 0; i < nLayoutCount; i++)
			{
				var pPiece = GetItem(i);
				switch (pPiece.pSection.Type)
				{
					case SectionType.PageHeader:
					case SectionType.PageFooter:
						break;
					default:
						if (!pPiece.m_splitRange.Equals(0) || !pPiece.m_bReadyForOutput)
							return false;
						break;
				}
			}
			int count = m_commitList.Count;
			for (int i = 0; i < count; i++)
			{
				var pPiece = (CPiece)m_commitList[i];
				switch (pPiece.pSection.Type)
				{
					case SectionType.PageHeader:
					case SectionType.PageFooter:
						break;
					default:
						if (!pPiece.m_splitRange.Equals(0))
							return false;
						break;
				}
			}

			return true;
		}

		public bool IsPageFull()
		{
			return m_ld.m_bPageIsFull;
		}

		public bool DidWeOutputAnything()
		{
			return m_bDidOutput;
		}

		/// <summary>
		/// Opens a backup scope: raises the process reentry count and clears each section's backup
		/// so BackupSection saves fresh state. Every call is paired with RestoreFromBackup.
		/// </summary>
		void InitSectionBackup()
		{
			m_process.reentry++;
			int nSectionCount = m_process.m_sections.Count;
			for (int i = 0; i < nSectionCount; i++)
			{
				SRS.Section pSection = m_process.m_sections[i];
				pSection.m_bBackup = false;
				pSection.m_backupData = null;
			}
		}

		/// <summary>
		/// Copies elements into the existing running array, so both arrays are expected to exist
		/// together, as AddSection creates them.
		/// </summary>
		void CopyRefsToRunningRefs()
		{
			if (m_repeatRefs == null)
			{
				m_runningRepeatRefs = null;
			}
			else
			{
				m_repeatRefs.CopyTo(m_runningRepeatRefs, 0);
			}
		}

		void CopyRunningRefsToRefs()
		{
			if (m_runningRepeatRefs == null)
			{
				m_repeatRefs = null;
			}
			else
			{
				m_runningRepeatRefs.CopyTo(m_repeatRefs, 0);
			}
		}

		void ClearCommitList()
		{
			m_commitList.Clear();
		}

		/// <summary>
		/// The first call in a scope keeps the section's live state for RestoreFromBackup. It then
		/// snapshots every layout piece of that section that has none yet, because the RestoreData
		/// that follows would otherwise overwrite state those pieces never saved.
		/// </summary>
		void BackupSection(SRS.Section section)
		{
			if (!section.m_bBackup)
			{
				section.m_backupData = section.BackupData();
				section.m_bBackup = true;
			}

			CPiece pPiece;
			int nLayoutCount = this.m_layoutList.Count;
			for (int i = 0; i < nLayoutCount; i++)
			{
				pPiece = GetItem(i);
				if (!pPiece.m_bSaved && section == pPiece.pSection)
				{
					pPiece.m_SectionData = pPiece.pSection.BackupData();
					pPiece.m_bSaved = true;
				}
			}
		}

		/// <summary>
		/// Closes the backup scope: lowers the reentry count and restores each section saved by
		/// BackupSection during the scope.
		/// </summary>
		void RestoreFromBackup()
		{
			m_process.reentry--;
			int nSectionCount = m_process.m_sections.Count;
			for (int i = 0; i < nSectionCount; i++)
			{
				SRS.Section pSection = m_process.m_sections[i];
				if (pSection.m_bBackup)
				{
					if (pSection.m_backupData != null)
					{
						pSection.RestoreData(pSection.m_backupData);
						pSection.m_backupData = null;
					}
					pSection.m_bBackup = false;
				}
			}
		}

		#region LayoutList
		/// <summary>
		/// Pieces awaiting commit, in layout order; pieces from earlier passes precede those of the
		/// current pass.
		/// </summary>
		private List<CPiece> m_layoutList = new List<CPiece>();
		#endregion

		#region RepeatingItems
		/// <summary>
		/// RepPiece cache; MarkRepeatingPiecesUnused clears the used flags at the start of each
		/// full relayout so GetRepeatingPiece can hand the copies out again.
		/// </summary>
		private ArrayList m_repeatingItems = new ArrayList();
		#endregion

		internal bool IsDirty()
		{
			return m_ld.m_fDirty;
		}

		/// <summary>
		/// ResetRunningNewColumnValues
		/// </summary>
		internal void ResetRunningNewColumnValues()
		{
			// Undoes column breaks added by ProcessColumnGrpKeepTogether or by repeat-to-fill by
			// copying each section's own setting back into its pieces.
			var itemCount = this.GetListCount();
			for (int i = 0; i < itemCount; i++)
			{
				this.GetItem(i).m_runningNewColumn = this.GetItem(i).pSection.m_newColumn;
			}
		}

		/// <summary>
		/// Positions the layout list on the destination. A dirty flag or a zero resume position
		/// reinitialises the cursor; pieces from earlier passes are kept and later ones are reset,
		/// with repeat copies removed and split slices joined again. ReLayoutItem then runs on each
		/// piece until the page is full, and a true result restarts the loop because the list
		/// changed. Afterwards the page footer is pinned, ready pieces may be drawn at once, and
		/// detail counts and snapshots are updated.
		/// </summary>
		internal void ReLayout()
		{
			InitSectionBackup();
			CPiece pPiece;
			SRS.Section section;
			int i, count;
			int startPos;
			bool relayoutRestarted = false;

			while (true)
			{
				// Any change since the last call invalidates the resume position.
				if (m_ld.m_fDirty)
				{
					m_ld.m_fDirty = false;
					m_ld.m_relayoutPosition = 0;
				}

				// If we are at the beginning of the layout - initialize the ld structure.
				//
				if (m_ld.m_relayoutPosition == 0)
				{
					if (!m_process.IsSubReport())
						g_relayoutCount++;

					// After a restart requested by ReLayoutItem, the cache flags and running
					// references are left as the previous round set them.
					if (!relayoutRestarted)
						MarkRepeatingPiecesUnused();

					// If we get here there was some change to the ordering of the sections that
					// would cause a complete recalc.

					// PageLayout setup.
					m_spaceUsed = 0F;
					m_groupHeaderBottom = 0F;

					// Context setup                      
					m_ld.vertAvailSpace = m_destRect.Bottom - m_destRect.Top - m_pageFooterReserve;
					m_ld.colAvailSpace = m_ld.vertAvailSpace;
					m_ld.m_bPageIsFull = false;
					m_ld.curCol = 0;
					m_ld.bStartOfPage = m_bStartsAtNewPage;
					m_ld.bStartOfColumn = true;
					m_ld.bInsideColumnArea = false;
					m_ld.grpKeepAllCount = 0;
					m_ld.colGrpKeepAllCount = 0;
					m_ld.bGrpKeepFirst = false;
					m_ld.yColumnStart = 0;
					m_ld.maxColumnPos = 0;
					m_ld.maxLineHeight = 0;
					m_ld.ypos = 0;
					m_ld.pageTotalDetailSectionCount = 0;

					// Get Multi-Column information.
					m_ld.bMultiColumn = m_process.IsMultiColumn();
					m_ld.colCount = m_process.nColumns;
					m_ld.colSpacing = m_process.colSpacing;
					m_ld.colDir = m_process.colDir;
					if (!relayoutRestarted)
						CopyRefsToRunningRefs();
				}

				// Set up outer loop control variables.
				count = GetListCount();
				// Without a reset below, all pieces count as already placed and the layout loop
				// starts past the end.
				startPos = count;
				if (m_ld.m_relayoutPosition == 0)
				{
					// Scan the items in the layout list.
					// The ones that are ready already and are restarted (uniqueID matches before execID)
					// skip it. All others remove.
					for (i = 0; i < count; i++)
					{
						// Pieces from earlier passes keep their layout; the first piece of the
						// current or a later pass, or not yet assigned, starts the region to lay
						// out, and it and every piece after it become not ready and unassigned.
						pPiece = GetItem(i);
						if (pPiece.m_execID2 >= m_process.m_execID2 ||
							pPiece.m_execID2 == PageLayout.EXECID_DEFAULT)
						{
							// Scanning done. From this point on, Layout the sections
							startPos = i;

							// Mark some of the items as not ready where execid2(generated by Render() matches
							for (; i < count; i++)
							{
								GetItem(i).m_bReadyForOutput = false;
								GetItem(i).m_execID2 = PageLayout.EXECID_DEFAULT;
							}
							break;
						}
					}

					if (!relayoutRestarted)
					{
						// Repeat copies, and committed pieces not yet drawn, are dropped so that
						// layout inserts them again where they now fall.
						for (i = startPos; i < count; i++)
						{
							pPiece = GetItem(i);
							if (pPiece.bRepeatPiece || pPiece.m_bCommitted)
								if (!pPiece.m_bOutputCompleted)
								{
									m_layoutList.RemoveAt(i);
									i--;
									count--;
								}
						}

						// Each piece not yet drawn and not a page break is made whole again: range
						// from its start to the section height, no split point, and the following
						// slices of the same instance removed, handing over their last-piece flag.
						// Slices 0-300 and 300-500 of a 500-high section become one piece of range
						// 500.
						for (i = startPos; i < count; i++)
						{
							pPiece = GetItem(i);
							if (!pPiece.m_bOutputCompleted && !pPiece.m_bPageBreak)
							{
								pPiece.m_splitRange = pPiece.m_height - pPiece.m_splitStart;
								if (pPiece.m_splitRange < 0.0f)
									pPiece.m_splitRange = 0.0f;
								pPiece.m_splitPoint = -1;
								// The increment keeps inner at i + 1 while count drops, so each
								// pass looks at the slice that RemoveAt moved into that position.
								for (int inner = i + 1; inner < count; inner--, count--, inner++)
								{
									if (GetItem(inner).m_instanceID != pPiece.m_instanceID)
									{
										break;
									}
									CPiece pPiece1 = GetItem(inner);
									pPiece.m_bLastPiece = pPiece1.m_bLastPiece;

									m_layoutList.RemoveAt(inner);
								}
								// A ready piece left with no height is dropped, except a group
								// footer.
								if (GetItem(i).m_bReadyForOutput && GetItem(i).m_splitRange == 0 && GetItem(i).m_sectType != SectionType.GroupFooter)
								{
									m_layoutList.RemoveAt(i);
									i--;
									count--;
								}
							}
							// Fix layout of pages with PageBreak sections
							if (!pPiece.m_bOutputCompleted)
								pPiece.m_splitPoint = -1;

							pPiece.m_bReadyForOutput = false;
						}
					}
				}
				// An incremental call resumes where the previous one stopped.
				if (m_ld.m_relayoutPosition != 0)
					startPos = m_ld.m_relayoutPosition;

				bool bRestart = false;
				// The count is re-read after each item because ReLayoutItem may insert a split
				// slice or repeated headers.
				for (i = startPos; i < count; i++)
				{
					if (m_ld.m_bPageIsFull)
					{
						break;
					}
					if (ReLayoutItem(i))
					{
						relayoutRestarted = true;
						bRestart = true;
						break;
					}
					count = m_layoutList.Count;
				}
				if (bRestart)
					continue;
				break;
			}

			// Invoke further rendering on subreports with PageFooter as parent.
			m_ld.m_relayoutPosition = i;
			SubRepQueryRec rec;
			// The page footer is searched from the end of the list; the search gives up once more
			// than three ready pieces lie after it.
			if (m_process.pPageFooterSection != null)
			{
				// 1. Find the index for pageFooterSection.
				int nItemsDrawn = 0, nCount = m_layoutList.Count;
				int footerIndex;
				bool bFooterFound = false;
				for (footerIndex = nCount - 1; footerIndex >= 0; footerIndex--)
				{
					pPiece = GetItem(footerIndex);
					if (pPiece.pSection == m_process.pPageFooterSection)
					{
						bFooterFound = true;
						break;
					}
					if (pPiece.m_bReadyForOutput)
						nItemsDrawn++;
					if (nItemsDrawn > 3)
						break; //no point in searching just to bail out
				}

				if (bFooterFound)
				{
					pPiece = GetItem(footerIndex);
					pPiece.m_bReadyForOutput = true;
					pPiece.m_renderRect.X = 0;
					pPiece.m_renderRect.Width = m_baseWidth;
					// Pinned to the bottom of the destination: with a height of 1000 and a 60-high
					// footer it starts at 940.
					pPiece.m_renderRect.Y = m_destRect.Height - pPiece.GetPieceHeight();
					pPiece.m_renderRect.Height = pPiece.GetPieceHeight();
					section = pPiece.pSection;
					if (section.SubReportsInProgress())
					{
						rec = new SubRepQueryRec();
						rec.m_execID = pPiece.m_instanceID;
						rec.m_execID2 = pPiece.m_uniqueID;
						rec.m_page = this.m_page;
						rec.m_splitPos = pPiece.m_splitStart;
						rec.m_targetRect = this.m_destRect;
						rec.m_targetRect.Y += m_ld.ypos;
						rec.m_targetRect.Height = m_ld.vertAvailSpace;
						// Sub-reports in a page footer may use the remaining free height plus the
						// footer's own height.
						if (section.Type == SectionType.PageFooter)
							rec.m_targetRect.Height += pPiece.m_height;
						rec.m_bParentAtStartOfPage = m_ld.bStartOfPage ||
							(section.Type == SectionType.PageFooter);

						section.SR_QueryLayout(m_process.m_report, rec);
					}
				}
			}

			// 2. Update the used space.
			if (i < count && GetItem(i).m_bReadyForOutput && (GetItem(i).m_la & 2) != 0)
			{
				// When the stopping piece is ready and advances the cursor, the used space is
				// ypos, the deepest column when columns run down, or ypos plus the current row
				// when columns run across.
				m_spaceUsed = m_ld.ypos;
				if (m_ld.bInsideColumnArea)
				{
					if (m_ld.colDir == 0)
					{
						if (m_ld.maxColumnPos > m_ld.ypos)
							m_spaceUsed = m_ld.maxColumnPos;
					}
					else if (m_ld.curCol != 0)
						m_spaceUsed += m_ld.maxLineHeight;
				}
			}

			// Output the pieces as they are layed out -
			if (!m_process.m_bBufferedProcessing && !m_lockProgressiveOutput)
			{
				// Progressive drawing, skipped for buffered processing or when locked. The first
				// pass draws leading pieces that already have a snapshot and are followed by a
				// ready piece, while the list's last piece has none; it starts after a leading
				// page header and stops one short of the end.
				int nRepeatedFooters = 0;
				// If the 1'st item is the page header, then start at 1 not 0
				if ((count > 0) && (GetItem(0).pSection.Type == SectionType.PageHeader))
					nRepeatedFooters++;
				// Stack of (section identity, repeat style) pairs for the group headers seen;
				// meeting the same pair again cuts the stack back to it, and hasRepeatSection
				// tells whether any entry on it repeats.
				List<KeyValuePair<int, SRS.RepeatStyle>> stack = new List<KeyValuePair<int, SRS.RepeatStyle>>();
				bool hasRepeatSection = false;
				for (; nRepeatedFooters < count - 1; nRepeatedFooters++)
				{
					pPiece = GetItem(nRepeatedFooters);
					if (pPiece.m_sectType == SectionType.GroupHeader)
					{
						KeyValuePair<int, SRS.RepeatStyle> value =
							new KeyValuePair<int, SRS.RepeatStyle>(pPiece.pSection.Identity, pPiece.m_repStyle);
						int index = stack.IndexOf(value);
						if (index != -1)
						{
							hasRepeatSection = false;
							stack.RemoveRange(index, stack.Count - index);
						}
						stack.Add(value);
						if (!hasRepeatSection)
							foreach (var pair in stack)
								if (pair.Value != SRS.RepeatStyle.None)
								{
									hasRepeatSection = true;
									break;
								}
					}
					// We do not want to build the next repeat piece if there is a detail section
					// and we are not on the last detail in m_layout etc 
					// (which means we did not fill up the page with the previous detail, and we are still
					// looking to fit multiple pieces on the same page.)
					// we also repeat what did NOT come in from the buffered layout. no point in doing it.
					if (count > nRepeatedFooters + 1)
					{
						// Only a ready, saved piece with a ready successor qualifies, and only
						// while the list's last piece has no snapshot yet.
						if (pPiece.m_bReadyForOutput && pPiece.m_bSaved && GetItem(nRepeatedFooters + 1).m_bReadyForOutput &&
							!GetItem(count - 1).m_bSaved)
						{
							if (pPiece.m_sectType != SectionType.PageHeader && pPiece.m_sectType != SectionType.PageFooter)
							{
								// Outside the first column of a multi-column layout, only pieces
								// that do not repeat are drawn, and then only when they are not
								// details or group headers, or no enclosing group repeats.
								if (m_ld.curCol == 0 || m_ld.colCount == 1 ||
									(pPiece.pSection.m_repeatStyle == SRS.RepeatStyle.None && (
										(pPiece.pSection.Type != SectionType.Detail
										&& pPiece.pSection.Type != SectionType.GroupHeader)
										|| !hasRepeatSection)))
								{
									if (pPiece.m_sectType == SectionType.GroupHeader)
									{
										//find index running repeat ref 
										int grc;
										// A group header is drawn only if every outer group with a
										// repeat style already has a drawn piece among the pieces
										// before it; otherwise grc stops short of the group index
										// and the header is skipped.
										for (grc = 0; grc < pPiece.pSection.m_groupIndex; grc++)
										{
											SRS.Section ptSection = m_process.m_sections[grc + m_process.groupHeadersStartPos];
											if (ptSection.m_repeatStyle != SRS.RepeatStyle.None)
											{
												int itemIndex;
												for (itemIndex = 0; itemIndex < nRepeatedFooters; itemIndex++)
													if (GetItem(itemIndex).pSection == ptSection && GetItem(itemIndex).m_bOutputCompleted)
													{
														break;
													}
												if (itemIndex == nRepeatedFooters) //a higher repeated GH is not output - bail.
												{
													break;
												}
											}
										}
										if (grc != pPiece.pSection.m_groupIndex)
											continue;  //if we bail - go to next piece, don't repeat this one
									}
									if (!pPiece.m_bOutputCompleted && pPiece.m_bReadyForOutput)
									{
										// The section's current state is kept and the piece's
										// snapshot loaded, and the kept state goes back once the
										// piece is drawn.
										CSectionData secData = null;
										section = pPiece.pSection;
										secData = section.BackupData();
										if (pPiece.m_SectionData != null)
											section.RestoreData(pPiece.m_SectionData);

										RegionData rData2 = new RegionData();
										rData2.outRect = pPiece.m_renderRect;
										rData2.outRect.Offset(m_destRect.Left, m_destRect.Top);
										rData2.m_page = this.m_page;
										rData2.drawStartPos = pPiece.m_splitStart;
										rData2.drawEndPos = pPiece.m_splitStart + pPiece.GetPieceHeight();

										// repeating pieces are only applicable to non-fixup sections.
										if (section.m_bNeedsFixUp)
										{
											// resave, just in case.
											if (pPiece.m_SectionData != null)
												pPiece.m_SectionData = section.ResaveData(pPiece.m_SectionData);

											// delay rendering on this section.
											m_process.AddFixUp(false, pPiece, rData2);
										}
										else if ((pPiece.m_la & 1) != 0)
										{
											m_process.m_report.SetTOCActiveSection(section);
											if (pPiece.m_splitStart == 0 || section.HasSubReports())
												m_process.BeforePrintSection(section, rData2);

											// The level-0 page count for this section's index is
											// applied before rendering.
											if (m_process.m_aggregator != null && m_process.m_sections != null)
												m_process.m_aggregator.ApplyLevel0PageCount(m_process.m_sections.IndexOf(section));

											section.Render(m_process.graphicsCache, rData2, this.DrawingLog);

											// Also process subreports
											if (section.HasSubReports())
											{
												SubRepRenderRec rDataRec = new SubRepRenderRec();
												rDataRec.m_execID = pPiece.m_instanceID;
												rDataRec.m_execID2 = pPiece.m_uniqueID;
												rDataRec.m_page = this.m_page;
												rDataRec.m_splitPos = pPiece.m_splitStart;
												rDataRec.m_targetRect = this.m_destRect;
												rDataRec.m_targetRect.X = rData2.outRect.X;
												rDataRec.m_targetRect.Width = rData2.outRect.Width;
												rDataRec.m_targetRect.Y += pPiece.m_renderRect.Top;
												rDataRec.m_targetRect.Height = pPiece.m_splitRange;
												rDataRec.m_bParentAtStartOfPage = true;
												rDataRec.m_fromFixUp = false;
												this.m_page.SaveClip();
												var rect = pPiece.m_renderRect;
												rect.Offset(m_destRect.Left, m_destRect.Top);
												this.m_page.IntersectClip(rect);
												section.SR_Render(rDataRec);
												this.m_page.RestoreClip();
											}

											if (pPiece.m_bLastPiece)
											{
												if (section.HasSubReports())
													section.SR_Cleanup(pPiece.m_instanceID);
												m_process.AfterPrintSection(section, rData2);
											}
										}
										// now restore section to state it was in before (0,0)
										pPiece.m_bOutputCompleted = true;
										// The piece is marked drawn even when it was only queued
										// as a fix-up or its layout action has bit 1 clear.
										if (secData != null)
											section.RestoreData(secData);
									}
								}
							}
						}
					}
				}
				stack.Clear();
				
				// If any piece before the laid-out region underlays the next section, none of the
				// newly laid-out pieces are drawn now.
				bool underlayFlag = false;
				for (i = 0; i < startPos; i++)
				{
					if (GetItem(i).pSection.m_bUnderlayNext)
					{
						underlayFlag = true;
						break;
					}
				}

				if (!underlayFlag)
				{
					hasRepeatSection = false;
					for (i = startPos; i < count; i++)
					{
						pPiece = GetItem(i);
						//
						if (pPiece.m_sectType == SectionType.GroupHeader)
						{
							KeyValuePair<int, SRS.RepeatStyle> value =
								new KeyValuePair<int, SRS.RepeatStyle>(pPiece.pSection.Identity, pPiece.m_repStyle);
							int index = stack.IndexOf(value);
							if (index != -1)
							{
								hasRepeatSection = false;
								stack.RemoveRange(index, stack.Count - index);
							}
							stack.Add(value);
							if (!hasRepeatSection)
								foreach (var pair in stack)
									if (pair.Value != SRS.RepeatStyle.None)
									{
										hasRepeatSection = true;
										break;
									}
						}
						if (pPiece.m_sectType != SectionType.PageHeader && pPiece.m_sectType != SectionType.PageFooter)
						{
							// Besides the first pass's column rule, a section with a repeat style
							// is drawn only at the first column.
							if ((m_ld.curCol == 0 || m_ld.colCount == 1 ||
								(pPiece.pSection.m_repeatStyle == SRS.RepeatStyle.None && (
									(pPiece.pSection.Type != SectionType.Detail &&
									pPiece.pSection.Type != SectionType.GroupHeader)
									|| !hasRepeatSection))) &&
								(pPiece.pSection.m_repeatStyle == SRS.RepeatStyle.None ||
									m_ld.curCol == 0))	// repeat on page at the beginning of a new column only
							{
								if (pPiece.m_sectType == SectionType.GroupHeader)
								{
									//find index running repeat ref 
									int grc;
									for (grc = 0; grc < pPiece.pSection.m_groupIndex; grc++)
									{
										SRS.Section ptSection = m_process.m_sections[grc + m_process.groupHeadersStartPos];
										if (ptSection.m_repeatStyle != SRS.RepeatStyle.None)
										{
											int itemIndex;
											for (itemIndex = 0; itemIndex < nRepeatedFooters; itemIndex++)
												if (GetItem(itemIndex).pSection == ptSection && GetItem(itemIndex).m_bOutputCompleted)
												{
													break;
												}
											if (itemIndex == nRepeatedFooters) //a higher repeated GH is not output - bail.
											{
												break;
											}
										}
									}
									if (grc != pPiece.pSection.m_groupIndex)
										continue;  //if we bail - go to next piece, don't repeat this one
								}
								// This pass draws only pieces that have no snapshot, that is,
								// pieces newly laid out in this call.
								if (!pPiece.m_bSaved && !pPiece.m_bOutputCompleted && pPiece.m_bReadyForOutput)
								{
									section = pPiece.pSection;

									RegionData rData3;
									rData3.outRect = pPiece.m_renderRect;
									rData3.outRect.Offset(m_destRect.Left, m_destRect.Top);
									rData3.m_page = m_page;
									rData3.drawStartPos = pPiece.m_splitStart;
									rData3.drawEndPos = pPiece.m_splitStart + pPiece.GetPieceHeight();

									// repeating pieces are only applicable to non-fixup sections.
									if (section.m_bNeedsFixUp)
									{
										// delay rendering on this section.
										m_process.AddFixUp(false, pPiece, rData3);
									}
									else if ((pPiece.m_la & 1) != 0)
									{
										m_process.m_report.SetTOCActiveSection(section);
										if (pPiece.m_splitStart == 0 || section.HasSubReports())
											m_process.BeforePrintSection(section, rData3);

										// A zero-height slice skips Render, but its print events
										// and sub-reports still run.
										if (pPiece.m_splitRange != 0)
											section.Render(m_process.graphicsCache, rData3, this.DrawingLog);

										// Also process subreports
										if (section.HasSubReports())
										{
											SubRepRenderRec rDataRec = new SubRepRenderRec();
											rDataRec.m_execID = pPiece.m_instanceID;
											rDataRec.m_execID2 = pPiece.m_uniqueID;
											rDataRec.m_page = this.m_page;
											rDataRec.m_splitPos = pPiece.m_splitStart;
											rDataRec.m_targetRect = this.m_destRect;
											rDataRec.m_targetRect.X = rData3.outRect.X;
											rDataRec.m_targetRect.Width = rData3.outRect.Width;
											rDataRec.m_targetRect.Y += pPiece.m_renderRect.Top;
											rDataRec.m_targetRect.Height = pPiece.m_splitRange;
											rDataRec.m_bParentAtStartOfPage = true;
											rDataRec.m_fromFixUp = false;
											m_page.SaveClip();
											var rect = pPiece.m_renderRect;
											rect.Offset(m_destRect.Left, m_destRect.Top);
											m_page.IntersectClip(rect);
											section.SR_Render(rDataRec);
											m_page.RestoreClip();
										}

										if (pPiece.m_bLastPiece)
										{
											if (section.HasSubReports())
												section.SR_Cleanup(pPiece.m_instanceID);
											m_process.AfterPrintSection(section, rData3);
										}
									}

									pPiece.m_bOutputCompleted = true;

									// Later slices of the same instance have their piece number
									// lowered by one after this slice is drawn.
									for (int lastSubreportPiece = i + 1;
										lastSubreportPiece < count;
										lastSubreportPiece++)
									{
										if (GetItem(lastSubreportPiece).m_instanceID != pPiece.m_instanceID)
										{
											break; // out of the inner for loop.
										}
										GetItem(lastSubreportPiece).m_layoutPieceNo--;
									}
								}
							}
						}
					}
				}
			}

			// For the laid-out region: ready details that are not repeated copies count toward the
			// page detail total, pieces other than page headers and footers get a snapshot if they
			// lack one and are not drawn or hold sub-reports, and underlay group headers update
			// m_groupHeaderBottom.
			for (i = startPos; i < count; i++)
			{
				pPiece = GetItem(i);

				// if still not ready for output
				if (pPiece.m_sectType == SectionType.Detail &&
					pPiece.m_bReadyForOutput &&
					!pPiece.m_isRepeated)
				{
					++m_ld.pageTotalDetailSectionCount;
				}

				if (pPiece.m_sectType != SectionType.PageHeader &&
					pPiece.m_sectType != SectionType.PageFooter)
				{
					// Save section data in PageLayout, so that we
					// can restore template stuff also. NOTE that we do not
					// save complete sections on the page - just their undo data
					// (which does not have the underlying template info)
					if (!pPiece.m_bSaved && (!pPiece.m_bOutputCompleted || pPiece.pSection.HasSubReports()))
					{
						pPiece.m_SectionData = pPiece.pSection.BackupData();
						pPiece.m_bSaved = true;
					}
				}
				if(pPiece.m_sectType == SectionType.GroupHeader)
				{
					SRS.GroupHeader gh = pPiece.pSection as SRS.GroupHeader;
					// The header's bottom is wrapped into the page height before it is compared on
					// later pieces.
					if(gh != null && gh.UnderlayNext && m_groupHeaderBottom < pPiece.m_renderRect.Bottom)
						m_groupHeaderBottom = CalculateGroupHeaderHeight(pPiece.m_renderRect.Top + pPiece.m_height, DestRect);
				}
			}
			RestoreFromBackup();
		}

		/// <summary>
		/// Wraps a position into one page height: with a height of 1000, 2350 becomes 350. A height
		/// below 0.001 returns the smaller of the position and 0.
		/// </summary>
		private static float CalculateGroupHeaderHeight(float position, RectangleF destRect)
		{
			if (destRect.Height < 0.001)
				return Math.Min(position, 0);
			while (position > destRect.Height)
				position -= destRect.Height;
			return position;
		}

		/// <summary>
		/// ProcessColumnGrpKeepTogether
		/// </summary>
		/// <param name="maxIndex"></param>
		/// <returns>bool value. If true, then we need to break out and execute sectionreport events.
		/// If false, then continue going.</returns>
		private bool ProcessColumnGrpKeepTogether(int maxIndex)
		{
			// Among pieces up to maxIndex that are not ready, a column-keep-together group header
			// not yet drawn and not already breaking before a column gets a Before break (After
			// becomes BeforeAfter). It returns true and marks the layout dirty only when a ready
			// group header came earlier, which makes ReLayout restart.
			int i;
			int readyItemCount = 0;
			CPiece piece;
			bool bChanged = false;

			// find itemready count (how many items were layed out), and loop thru.
			for (i = 0; i <= maxIndex; i++)
			{
				piece = GetItem(i);
				if (piece.m_bReadyForOutput)
				{
					if (piece.m_sectType == SectionType.GroupHeader)
						++readyItemCount;
					continue;
				}

				if (piece.m_sectType == SectionType.GroupHeader && piece.m_colKeepTogether &&
					!piece.m_bOutputCompleted && piece.m_runningNewColumn!= SRS.NewColumn.Before &&
					piece.m_runningNewColumn != SRS.NewColumn.BeforeAfter)
				{
					// set newColumn for that section to 'before'.
					if (piece.m_runningNewColumn == SRS.NewColumn.After)
						piece.m_runningNewColumn = SRS.NewColumn.BeforeAfter;
					else
						piece.m_runningNewColumn = SRS.NewColumn.Before;
					if (readyItemCount > 0)
						bChanged = true;
				}
			}
			if (bChanged)
				m_ld.m_fDirty = true;

			return bChanged;

		}

		// Arrange the commit list into appropriate layout.
		private bool ReLayoutItem(int pieceIndex)
		{
			// Places the piece at pieceIndex: applies group keep-together counting, new page and
			// new column rules, sub-report queries and cut decisions, sets m_renderRect and
			// m_execID2, and moves the cursor. It returns true only when the list changed so that
			// ReLayout must restart, and false otherwise, with m_bPageIsFull set when nothing more
			// fits. The loop repeats the piece after it moves to another column or row.
			CPiece pPiece;
			SRS.Section pSection;
			SectionType sectionType;
			SRS.NewPage pageAction;
			SRS.NewColumn columnAction;
			bool bKeepTogether;
			SRS.GroupKeepTogether grpKeepTogether;
			float pieceHeight, maxHeight;
			bool bVertOverflow, bColumnOverflow;
			bool bSetGrpKeep = false; // set when the piece is cut at an overflow boundary; the cut piece then forces a page break.
			// Each retry starts from the keep-together count held on entry, so a header is not
			// counted twice after a column move.
			int pOldGrp = m_ld.grpKeepAllCount;

			while (true)
			{
				m_ld.grpKeepAllCount = pOldGrp;
				// Retrieve the data from the CPiece
				//
				pPiece = GetItem(pieceIndex);
				pSection = pPiece.pSection;
				sectionType = pPiece.m_sectType;
				pageAction = pPiece.m_newPage;
				columnAction = pPiece.m_runningNewColumn;
				bKeepTogether = pPiece.m_bKeepTogether;
				grpKeepTogether = pPiece.m_grpKeepTogether;

				// Repeated group headers are inserted first; if any were, the list changed and
				// ReLayout restarts.
				if (ProcessPageRepeatGH())
					return true;

				// A group header opens a keep-together group when not at the top of the page, or
				// joins an open one; a repeat copy counts only as the first thing on the page.
				if (sectionType == SectionType.GroupHeader)
				{
					// a repeating group header that is not first on its page does not count for group keep together.
					if (!pPiece.bRepeatPiece || (m_ld.curCol == 0 && m_ld.bStartOfPage))
					{
						if (grpKeepTogether != SRS.GroupKeepTogether.None &&	//this is set and
							!m_ld.bStartOfPage)						// we are not at the start of a page.
						{
							if (grpKeepTogether == SRS.GroupKeepTogether.FirstDetail)
								m_ld.bGrpKeepFirst = true;
							else if (pSection.IsVisible() && pPiece.m_splitStart == -1 ||
								pPiece.m_splitStart == 0)
							{
								// Counted when the header is visible with no split start or when
								// this is its first slice, since the conditions group as (visible
								// and -1) or 0.
								m_ld.grpKeepAllCount++;
								if (pPiece.m_colKeepTogether)
								{
									m_ld.colGrpKeepAllCount++;
								}
							}
						}
						else if (m_ld.grpKeepAllCount > 0)
						{
							if (pSection.IsVisible() && pPiece.m_splitStart == -1 ||
								pPiece.m_splitStart == 0)
							{
								m_ld.grpKeepAllCount++;
								if (pPiece.m_colKeepTogether)
								{
									m_ld.colGrpKeepAllCount++;
								}
							}
						}
					}
				}

				// Handle NewPage and NewColumn properties
				switch (sectionType)
				{
					case SectionType.PageHeader:
					case SectionType.PageFooter:
						break;
					default:
						// Only the first slice of a section acts on a before break.
						if (pPiece.m_splitStart == 0)
						{
							if (pageAction == SRS.NewPage.Before || pageAction == SRS.NewPage.BeforeAfter)
							{
								// A before page break ends the page unless the layout is already
								// at the top of one or the piece is a repeat copy.
								if (!pPiece.bRepeatPiece && !m_ld.bStartOfPage)
								{
									m_ld.m_bPageIsFull = true;
									return false;
								}
							}

							if (m_ld.bMultiColumn)
								if (columnAction == SRS.NewColumn.Before || columnAction == SRS.NewColumn.BeforeAfter)
								{
									if (!m_ld.bStartOfColumn)
									{
										if (m_ld.bMultiColumn && !m_ld.bInsideColumnArea)
										{
											if (sectionType == SectionType.Detail ||
												((sectionType == SectionType.GroupHeader ||
												sectionType == SectionType.GroupFooter)
												&& pPiece.m_bColumnLayout))
											{
												m_ld.bInsideColumnArea = true;
												m_ld.yColumnStart = m_ld.ypos;

												m_ld.maxColumnPos = m_ld.ypos;
												m_ld.maxLineHeight = 0;
												m_ld.curCol = 0;
											}
										}
										// Columns down then across: a non-empty column moves on to
										// the next, giving back the used height. With column start
										// 100, ypos 400 and 500 free, the next column has 800 free
										// from 100. In the last column the page is full.
										if ((int)m_ld.colDir == 0)
										{
											if (m_ld.ypos != m_ld.yColumnStart)
											{
												if (m_ld.curCol == m_ld.colCount - 1)
												{
													m_ld.m_bPageIsFull = true;
													return false;
												}
												m_ld.curCol++;
												m_ld.bStartOfColumn = true;

												// Record max y position.
												if (m_ld.ypos > m_ld.maxColumnPos)
													m_ld.maxColumnPos = m_ld.ypos;
												// Save becomes available.
												m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);

												// Next line in column.
												m_ld.ypos = m_ld.yColumnStart;
												ProcessColRepeatGH(pieceIndex);
												if (m_ld.colGrpKeepAllCount != 0)
													if (ProcessColumnGrpKeepTogether(pieceIndex))
														return true;
												continue;
											}
										}
										else
										{
											// Skip to next line when we are not at start of layout.
											if (m_ld.curCol != 0)
											{
												// Columns across then down: a partly filled row is
												// closed and the piece starts a new row.
												m_ld.curCol = 0;
												m_ld.vertAvailSpace -= m_ld.maxLineHeight;
												m_ld.ypos += m_ld.maxLineHeight;
												m_ld.yColumnStart = m_ld.ypos;
												ProcessColRepeatGH(pieceIndex);
												continue;
											}
										}
									}
								}
						}
						break;
				}

				// Any piece other than a detail or a column-layout group header or footer leaves
				// the column area.
				if (m_ld.bInsideColumnArea)
				{
					bool bLeaveColumnArea = false;
					switch (sectionType)
					{
						case SectionType.Detail:
							break;
						case SectionType.GroupHeader:
						case SectionType.GroupFooter:
							if (pPiece.m_bColumnLayout == false)
								bLeaveColumnArea = true;
							break;
						default:
							bLeaveColumnArea = true;
							break;
					}
					if (bLeaveColumnArea)
					{
						m_ld.bInsideColumnArea = false;
						if ((int)m_ld.colDir == 0)
						{
							// Continue below the deepest column: with ypos 300, maxColumnPos 450
							// and 500 free, 350 remain from 450.
							m_ld.vertAvailSpace += (m_ld.ypos - m_ld.maxColumnPos);
							m_ld.ypos = m_ld.maxColumnPos;
							m_ld.curCol = 0;
							m_ld.bStartOfColumn = true;
						}
						else
						{
							if (m_ld.curCol != 0 || m_ld.maxLineHeight != 0)
							{
								m_ld.vertAvailSpace -= m_ld.maxLineHeight;
								m_ld.ypos += m_ld.maxLineHeight;
								m_ld.curCol = 0;
								m_ld.bStartOfColumn = true;
							}
						}
					}
				}

				// vertAvail drives the formatting of subreports.
				//
				float fCurVertAvail, fSplit;

				fCurVertAvail = -1.0F;

				// If the section is a subreport, then resolve the output
				// dependency between the subreport and the parent report. 
				//

				if (!pSection.HasSubReports())
					pSection.RestartSubReports();

				pPiece.m_bSubReportsInProgress = false;
				// Sub-reports are asked how much they fill from ypos in the free height, and the
				// piece follows the section's new height: a piece of height and range 100 whose
				// section grows to 250 gets range 250.
				if (pSection.HasSubReports() && !pPiece.m_bOutputCompleted)
				{
					bool resetDataFlag = false;

					if (pPiece.m_bSaved)
					{
						BackupSection(pSection);
						pSection.RestoreData(pPiece.m_SectionData);
						resetDataFlag = true;
					}
					if (pSection.SubReportsNeedLayout())
					{
						SubRepQueryRec rec = new SubRepQueryRec();
						rec.m_execID = pPiece.m_instanceID;
						rec.m_execID2 = pPiece.m_uniqueID;
						rec.m_page = this.m_page;
						rec.m_splitPos = pPiece.m_splitStart;
						rec.m_targetRect = this.m_destRect;
						rec.m_targetRect.Y += m_ld.ypos;
						rec.m_targetRect.Height = m_ld.vertAvailSpace;
						fCurVertAvail = m_ld.vertAvailSpace;
						rec.m_bParentAtStartOfPage = m_ld.bStartOfPage;
						pSection.SR_QueryLayout(m_process.m_report, rec);

						if (pSection.HasSubReports() && pSection.SubReportsInProgress())
							pPiece.m_bSubReportsInProgress = true;

						pPiece.m_splitRange += pSection.Height - pPiece.m_height;
						pPiece.m_height = pSection.Height;

						if (pPiece.m_splitRange == 0 && pPiece.m_height - pPiece.m_splitStart > 0)
							pPiece.m_splitRange = pPiece.m_height - pPiece.m_splitStart;
					}

					if (resetDataFlag == true)
						pPiece.m_SectionData = pSection.ResaveData(pPiece.m_SectionData);
				}

				// Safety val.
				pieceHeight = pPiece.GetPieceHeight();

				// 1. Check if there is enough space for this section.
				if (bKeepTogether &&
					(m_ld.colCount == 1 || !m_ld.bStartOfColumn || (int)m_ld.colDir != 0 ||
					(!pPiece.m_bColumnLayout && (pPiece.m_sectType == SectionType.GroupHeader ||
					pPiece.m_sectType == SectionType.GroupFooter ||
					pPiece.m_sectType == SectionType.ReportFooter))))
				{
					// Keep-together: when not at the top of the page and the piece is taller than
					// the free height or sub-reports are still running, it moves to the next
					// column when columns run down, the column is not empty and not the last;
					// otherwise the page ends.
					if (!m_ld.bStartOfPage)
						if (pieceHeight > m_ld.vertAvailSpace || pPiece.m_bSubReportsInProgress)
						{
							// Goto next Column?
							//
							if (m_ld.bInsideColumnArea && (int)m_ld.colDir == 0 &&
								m_ld.curCol != m_ld.colCount - 1 && m_ld.ypos != m_ld.yColumnStart)
							{
								m_ld.curCol++;
								if (m_ld.ypos > m_ld.maxColumnPos)
									m_ld.maxColumnPos = m_ld.ypos;

								// Save becomes available.
								m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);

								// Next line in column.
								m_ld.ypos = m_ld.yColumnStart;
								m_ld.bStartOfColumn = true;

								// The new column counts as the top of a page for the keep-together
								// and new page rules that follow.
								m_ld.bStartOfPage = true;

								// group keep/keep together interaction.
								if (m_ld.colGrpKeepAllCount != 0)
									if (ProcessColumnGrpKeepTogether(pieceIndex))
										return true;

								ProcessColRepeatGH(pieceIndex);

								continue;
							}
							m_ld.m_bPageIsFull = true;
							return false;
						}
				}

				// Force this piece to stay with the stuff at the start of
				// the column.
				if (m_ld.bMultiColumn && !m_ld.bInsideColumnArea)
				{
					// The first detail or column-layout group piece of a multi-column report opens
					// the column area at the current position.
					if (sectionType == SectionType.Detail ||
						((sectionType == SectionType.GroupHeader ||
						sectionType == SectionType.GroupFooter)
						&& pPiece.m_bColumnLayout))
					{
						m_ld.bInsideColumnArea = true;
						m_ld.yColumnStart = m_ld.ypos;

						m_ld.maxColumnPos = m_ld.ypos;
						m_ld.maxLineHeight = 0;
						m_ld.curCol = 0;
					}
				}

				// Check for available space on this section.
				//
				bVertOverflow = false;
				bColumnOverflow = false;
				fSplit = 0;

				// A piece already drawn is not cut again; it overflows only if it has a split
				// point and no longer fits.
				if (pPiece.m_bOutputCompleted)
				{
					bVertOverflow = (pPiece.m_splitPoint != -1 &&
						pPiece.m_height > m_ld.vertAvailSpace);
					bColumnOverflow = (pPiece.m_height > m_ld.vertAvailSpace &&
						m_ld.bInsideColumnArea);
					fSplit = pPiece.m_splitPoint;
				}
				else
				{
					// Besides the overflow, the section is also split when it has
					// smart pagebreak information.
					if (sectionType != SectionType.PageFooter &&
						(pieceHeight - m_ld.vertAvailSpace > epsilon
						|| pPiece.m_bSubReportsInProgress
						|| (pSection.m_breakList != null && pSection.m_breakList.Count != 0)))
					{
						// A cut is tried when the piece exceeds the free height by more than
						// epsilon, sub-reports are still running, or the section has break
						// positions.
						pSection = pPiece.pSection;

						// Backup here and restore after the cut operation.
						// Cut needs to start from the overflow point.
						bool bResaveData = false;
						if (pPiece.m_bSaved)
						{
							BackupSection(pSection);
							pSection.RestoreData(pPiece.m_SectionData);
							bResaveData = true;
						}

						float sectionStart = pPiece.m_splitStart;

						// Cut.
						bool atOverflowBoundary = false;
						// atOverflowBoundary marks a cut the section found at the overflow
						// boundary; it later makes the piece end its page.
						fSplit = pSection.CalcSplitPoint(sectionStart, m_ld.vertAvailSpace, ref atOverflowBoundary);
						bSetGrpKeep = atOverflowBoundary;

						if (sectionStart == 0)
						{
							// Behaviour when a section cannot be split.
							if (atOverflowBoundary && fSplit == 0 && !m_ld.bStartOfPage)
							{
								// A section that cannot be cut at all and is not at the top of a
								// page moves whole to the next page.
								m_ld.m_bPageIsFull = true;
								return false;
							}
						}

						// if split returns an invalid position as position < 0 then a split was not found.
						if (pPiece.m_bSubReportsInProgress && pSection.m_subReportSplitPos != -1 &&
							((fSplit > pSection.m_subReportSplitPos
							&& pSection.m_subReportSplitPos >= pPiece.m_splitStart) || fSplit < 0))
						{
							// Returned split point from subreport is smaller than available space.
							if (!m_ld.bStartOfPage && pSection.m_subReportSplitPos == 0)
							{
								// This assumes that pieces already laid out
								// will not change.
								m_ld.m_bPageIsFull = true;
								return false;
							}
							// A sub-report split point inside this slice is used when it comes
							// before the computed cut or no cut was found, capped at the free
							// height. With start 0 and 400 free, a sub-report point of 250
							// replaces a cut at 380 when it is at the top of a report, and a point
							// of 600 gives 400.
							if (pSection.m_subReportSplitPos - pPiece.m_splitStart > m_ld.vertAvailSpace)
							{
								fSplit = pPiece.m_splitStart + m_ld.vertAvailSpace;
							}
							else
							{
								if (pSection.m_subReportSplitPos > pPiece.m_splitStart &&
									(pSection.m_subReportSplitTopOfReport || fSplit < 0))
									fSplit = pSection.m_subReportSplitPos;
							}
						}
						else if ((fSplit > pPiece.m_height &&
							Math.Abs(fSplit - pPiece.m_height) > epsilon) && pSection.SubReportReadyExecuted)
						{   // split after subreport end. Fix.
							// A cut below the end of the piece after the sub-report has run is
							// dropped.
							fSplit = -1;
						}

						if (!pPiece.m_bOutputCompleted && !pSection.CanGrow &&
							fSplit > pPiece.m_height && Math.Abs(fSplit - pPiece.m_height) > epsilon)
						{
							// A section that cannot grow is not cut below its own height.
							fSplit = -1;
						}

						// If a large space would remain and the piece is taller than the page,
						// don't split here.
						if (fSplit > 0 && m_ld.vertAvailSpace - fSplit > 2.7777777f
							&& !atOverflowBoundary && pieceHeight > m_destRect.Height)
						{
							// The value -2 discards the cut so the smart-cut branch below is
							// taken.
							fSplit = -2;
						}

						// Prefer a smart cut point when there is one.
						if (fSplit > 0 && !bKeepTogether && !atOverflowBoundary)
						{
							// A smart cut point wins over the plain cut unless the piece keeps
							// together or the cut is at an overflow boundary.
							float nSplit = pSection.SmartCut(sectionStart + m_ld.vertAvailSpace);
							if (pPiece.m_bSubReportsInProgress && pSection.m_subReportSplitPos > pPiece.m_splitStart &&
								pSection.m_subReportSplitTopOfReport && nSplit >= fSplit)
								nSplit = -1; //dont bank
							if (nSplit != -1)
								fSplit = -2;
						}

						if (fSplit > 0)
						{
							pPiece.m_splitPoint = fSplit;
							bVertOverflow = true;
						}
						else
						{
							// Smart Pagebreaking. Any split is preferable to a split
							// at the vert avail space.
							//
							float nCut = pSection.SmartCut(sectionStart + m_ld.vertAvailSpace);

							// A cut above the slice start is raised to the start, which counts as
							// no cut found.
							if (nCut < sectionStart)
								nCut = sectionStart;

							if (nCut == -1 || nCut == sectionStart)
							{
								// With less than the threshold free, not at the top of a page, the
								// parent wrapping and the piece too tall, it moves to the next
								// column when columns run down and the column is used and not the
								// last, or the page ends.
								if (m_ld.vertAvailSpace < EMPTY_SPACE_THRESHOLD && !m_ld.bStartOfPage
									&& !m_bParentDoesntWrap && pPiece.GetPieceHeight() > m_ld.vertAvailSpace)
								{
									if (m_ld.bInsideColumnArea && (int)m_ld.colDir == 0 &&
										m_ld.curCol != m_ld.colCount - 1 && m_ld.ypos != m_ld.yColumnStart)
									{
										m_ld.curCol++;
										if (m_ld.ypos > m_ld.maxColumnPos)
											m_ld.maxColumnPos = m_ld.ypos;
										// Save becomes available.
										m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);

										// Next line in column.
										m_ld.ypos = m_ld.yColumnStart;
										m_ld.bStartOfColumn = true;
										ProcessColRepeatGH(pieceIndex);
										if (bResaveData == true)
											pPiece.m_SectionData = pSection.ResaveData(pPiece.m_SectionData);

										// group keep/keep together interaction.
										if (m_ld.colGrpKeepAllCount != 0)
											if (ProcessColumnGrpKeepTogether(pieceIndex))
												return true;

										continue;
									}
									m_ld.m_bPageIsFull = true;
									if (bResaveData == true)
										pPiece.m_SectionData = pSection.ResaveData(pPiece.m_SectionData);
									return false;
								}
								// No cut point: a piece that fits is not cut; a taller one is cut
								// at the free height, so a 700-high piece starting at 0 with 500
								// free is cut at 500.
								maxHeight = pPiece.m_height - sectionStart;
								fSplit = -1;

								// If we are not on a new page, this will eventually put
								// us on the next page
								if (maxHeight > m_ld.vertAvailSpace)
								{
									maxHeight = m_ld.vertAvailSpace;
									fSplit = sectionStart + maxHeight;
								}
								if (maxHeight < 0.0F)
									maxHeight = 0.0F;
							}
							else
							{
								// found the top level smart pagebreak point.
								fSplit = nCut;
								// A smart cut at the slice start leaves nothing here; when columns
								// run across or this is the last column the page ends.
								if (fSplit == 0 || fSplit - sectionStart == 0)
								{
									if ((int)m_ld.colDir != 0 || m_ld.curCol == m_ld.colCount - 1)
									{
										m_ld.m_bPageIsFull = true;

										if (bResaveData == true)
											pPiece.m_SectionData = pSection.ResaveData(pPiece.m_SectionData);
										return false;
									}
								}
							}
							// The split point is recorded; a piece taller than the free height
							// overflows, and the page is full unless another column follows.
							pPiece.m_splitPoint = fSplit;
							if (pieceHeight > m_ld.vertAvailSpace)
							{
								if ((!m_ld.bInsideColumnArea || (int)m_ld.colDir != 0 ||
									m_ld.curCol == m_ld.colCount - 1))
									m_ld.m_bPageIsFull = true;
								bVertOverflow = true;
							}
						}

						// Requery the subreports if the available space changed.
						if ((bVertOverflow && fSplit - pPiece.m_splitStart != fCurVertAvail) &&
							pSection.HasSubReports() && !pPiece.m_bOutputCompleted && pSection.SubReportsNeedLayout())
						{
							// After a cut the sub-reports are asked again with the slice height,
							// when it differs from the height first queried.
							SubRepQueryRec rec = new SubRepQueryRec();
							rec.m_execID = pPiece.m_instanceID;
							rec.m_execID2 = pPiece.m_uniqueID;
							rec.m_page = this.m_page;
							rec.m_splitPos = pPiece.m_splitStart;
							rec.m_targetRect = this.m_destRect;
							rec.m_targetRect.Y += m_ld.ypos;
							rec.m_targetRect.Height = pPiece.m_splitPoint - pPiece.m_splitStart;
							rec.m_bParentAtStartOfPage = m_ld.bStartOfPage;

							pSection.SR_QueryLayout(m_process.m_report, rec);

							pPiece.m_height = pSection.Height;
						}

						if (bResaveData == true)
							pPiece.m_SectionData = pSection.ResaveData(pPiece.m_SectionData);
					}
				}

				// An overflow inside a column area that is not the last column
				// goes on in the next column.
				if (m_ld.bInsideColumnArea && bVertOverflow != false && m_ld.curCol != m_ld.colCount - 1)
				{
					// In a column area that is not the last column, the overflow goes on in the
					// next column instead of ending the page.
					bVertOverflow = false;
					bColumnOverflow = true;
					// Make this piece not have the smart cut - create a new piece
					if (!pPiece.m_bSaved)
					{
						// The snapshot is taken before the copy so both slices share it.
						pPiece.m_SectionData = pSection.BackupData();
						pPiece.m_bSaved = true;
					}
					if (!pPiece.m_bOutputCompleted)
					{
						// The piece is cut in two: the new slice takes unique ID and piece number
						// plus one, starts at the cut and takes the rest of the height, and the
						// original keeps the band up to the cut. A 700-high piece cut at 500
						// becomes 0-500 and 500-700.
						CPiece pNewPiece = new CPiece();
						pPiece.CopyData(pNewPiece);

						if (bSetGrpKeep)
							pPiece.m_bPageBreak = true;

						pNewPiece.m_uniqueID = pPiece.m_uniqueID + 1;
						pNewPiece.m_layoutPieceNo = (short)(pPiece.m_layoutPieceNo + 1);

						pNewPiece.m_splitPoint = -1;
						pNewPiece.m_splitStart = fSplit;
						pNewPiece.m_splitRange = pPiece.m_height - fSplit;
						pNewPiece.m_bReadyForOutput = false;

						pPiece.m_splitRange = fSplit - pPiece.m_splitStart;

						// Bit 2 makes the original slice advance the cursor when it is placed.
						pPiece.m_la |= 2;

						// the second piece takes over the last piece flag.
						pNewPiece.m_bLastPiece = pPiece.m_bLastPiece;
						pPiece.m_bLastPiece = false;
						// Inserted right after the original, so the outer loop places it next.
						m_layoutList.Insert(pieceIndex + 1, pNewPiece);
					}
				}
				else if (bVertOverflow && !pPiece.m_bOutputCompleted)
				{
					CPiece pNewPiece = new CPiece();
					pPiece.CopyData(pNewPiece);

					if (bSetGrpKeep)
						pPiece.m_bPageBreak = true;

					pNewPiece.m_uniqueID = pPiece.m_uniqueID + 1;
					pNewPiece.m_layoutPieceNo = (short)(pPiece.m_layoutPieceNo + 1);

					pNewPiece.m_splitPoint = -1;
					pNewPiece.m_splitStart = fSplit;
					pNewPiece.m_splitRange = pPiece.m_height - fSplit;
					// A cut below the piece's own height would give a negative rest, so the range
					// is clamped at zero.
					if (pNewPiece.m_splitRange < 0)
						pNewPiece.m_splitRange = 0;
					pNewPiece.m_bReadyForOutput = false;

					pPiece.m_splitRange = fSplit - pPiece.m_splitStart;

					pPiece.m_la |= 2;

					// the second piece takes over the last piece flag.
					pNewPiece.m_bLastPiece = pPiece.m_bLastPiece;
					pPiece.m_bLastPiece = false;
					m_layoutList.Insert(pieceIndex + 1, pNewPiece);
				}

				// Assign layout position.
				if (m_ld.bInsideColumnArea)
				{
					// With width 600, 3 columns and spacing 30, column 2 starts at 420; the last
					// column takes the remaining width, here 180.
					float width = (m_baseWidth - (m_ld.colCount - 1) * m_ld.colSpacing) / m_ld.colCount;

					pPiece.m_renderRect.X = (width + m_ld.colSpacing) * m_ld.curCol;
					if (m_ld.curCol == m_ld.colCount - 1)
						pPiece.m_renderRect.Width = m_baseWidth - pPiece.m_renderRect.X;
					else
						pPiece.m_renderRect.Width = width;
				}
				else
				{
					pPiece.m_renderRect.X = 0;
					pPiece.m_renderRect.Width = m_baseWidth;
				}

				if (pPiece.pSection.m_bPrintAtBottom)
				{
					float nHeight;
					if (pPiece.m_splitPoint == -1)
						nHeight = pieceHeight;
					else
						nHeight = (pPiece.m_splitPoint - pPiece.m_splitStart);
					// Print-at-bottom places the slice flush with the bottom of the free space:
					// ypos 200, 700 free and a 50-high slice give a top of 850.
					pPiece.m_renderRect.Y = m_ld.ypos + m_ld.vertAvailSpace - nHeight;
					pPiece.m_renderRect.Height = nHeight;
				}
				else
				{
					pPiece.m_renderRect.Y = m_ld.ypos;
					if (pPiece.m_splitPoint == -1)
						pPiece.m_renderRect.Height = pieceHeight;
					else
						pPiece.m_renderRect.Height = (pPiece.m_splitPoint - pPiece.m_splitStart);
				}

				// Store the execID2 this layout causes.
				pPiece.m_execID2 = m_process.m_execID2;

				// A page footer is placed but does not move the cursor or end anything else.
				if (sectionType == SectionType.PageFooter)
				{
					return false; // we bail out here - dont process anything else.
				}

				// A non-empty piece ends the top-of-column state, except a group header that
				// repeats, holds or is inside a keep-together group, or has no height, so
				// following pieces still count as starting the column.
				switch (sectionType)
				{
					case SectionType.GroupHeader:
						// or if grpkeep all, as we know there may be more to come on the page.
						if (pPiece.m_bRepeating || m_ld.grpKeepAllCount != 0
							|| m_ld.bGrpKeepFirst || pPiece.m_grpKeepTogether != SRS.GroupKeepTogether.None
							|| (pPiece.m_repStyle & SRS.RepeatStyle.All) != 0 || pPiece.GetPieceHeight() == 0)
						{
							//do not set start of column to false. if it is repeating, will screw it up.
						}
						else
							m_ld.bStartOfColumn = false;
						break;
					case SectionType.ReportHeader:
					case SectionType.Detail:
					case SectionType.GroupFooter:
						if (pPiece.GetPieceHeight() != 0)
							m_ld.bStartOfColumn = false;
						break;
				}

				// The latest placed header of each group becomes its running repeat reference.
				if (sectionType == SectionType.GroupHeader && m_runningRepeatRefs != null &&
					m_runningRepeatRefs.Length != 0)
				{
					m_runningRepeatRefs[pSection.m_groupIndex] = pPiece;
				}

				// Do positional adjustments
				if (!pSection.m_bUnderlayNext && (pPiece.m_la & 2) != 0)
				{
					// A piece moves the cursor only with bit 2 of its layout action set and when
					// it does not underlay the next section.
					if (!m_ld.bInsideColumnArea)
					{
						m_ld.ypos += pPiece.GetPieceHeight();
						m_ld.vertAvailSpace -= pPiece.GetPieceHeight();
					}
					else
					{
						if ((int)m_ld.colDir == 0)
						{
							m_ld.ypos += pPiece.GetPieceHeight();
							m_ld.vertAvailSpace -= pPiece.GetPieceHeight();
							if (m_ld.ypos > m_ld.maxColumnPos)
								m_ld.maxColumnPos = m_ld.ypos;

							// When columns run down, a slice that overflowed into the next column
							// moves the cursor there, giving back the used height; in the last
							// column the page ends.
							if (bColumnOverflow)
							{
								if (m_ld.curCol == m_ld.colCount - 1)
								{
									m_ld.m_bPageIsFull = true;
									return false;
								}
								m_ld.curCol++;
								m_ld.bStartOfColumn = true;
								m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
								m_ld.ypos = m_ld.yColumnStart;
								if (m_ld.colGrpKeepAllCount != 0)
									if (ProcessColumnGrpKeepTogether(pieceIndex))
										return true;
								ProcessColRepeatGH(pieceIndex + 1);

								// a completed piece is laid out again in the next column.
								if (pPiece.m_bOutputCompleted && !m_ld.m_fDirty)
									continue;
							}
						}
						else
						{
							// When columns run across, each piece fills one column of the current
							// row and the tallest sets the row height: pieces of 40, 60 and 50 in
							// three columns close the row with ypos raised by 60.
							if (pPiece.GetPieceHeight() > m_ld.maxLineHeight)
								m_ld.maxLineHeight = pPiece.GetPieceHeight();

							// one line used.
							if (bColumnOverflow)
							{
								m_ld.curCol++;
								m_ld.bStartOfColumn = true;
								m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
								m_ld.ypos = m_ld.yColumnStart;
								if (m_ld.curCol == m_ld.colCount)
									bVertOverflow = true;
								if (m_ld.colGrpKeepAllCount != 0)
									if (ProcessColumnGrpKeepTogether(pieceIndex))
										return true;

								ProcessColRepeatGH(pieceIndex + 1);
							}
							else
							{
								m_ld.curCol++;
								m_ld.bStartOfColumn = true;
								m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
								m_ld.ypos = m_ld.yColumnStart;
								if (m_ld.curCol == m_ld.colCount)
								{
									m_ld.curCol = 0;
									m_ld.vertAvailSpace -= m_ld.maxLineHeight;
									m_ld.ypos += m_ld.maxLineHeight;
									m_ld.yColumnStart = m_ld.ypos;
									m_ld.maxLineHeight = 0;

									if (m_ld.colGrpKeepAllCount != 0)
										if (ProcessColumnGrpKeepTogether(pieceIndex))
											return true;

									ProcessColRepeatGH(pieceIndex + 1);
								}
							}
						}
					}
				}
				break;
			}

			// When set, every earlier piece not yet ready becomes ready, because a pending
			// keep-together or no-data condition has closed.
			bool pushGrpKeepSubsequentLogic = false;
			if (m_process.m_bDidFireNoData)
				pushGrpKeepSubsequentLogic = true;

			if (sectionType == SectionType.Detail && m_ld.bGrpKeepFirst)
			{
				m_ld.bGrpKeepFirst = false;
				if (m_ld.grpKeepAllCount == 0)
					pushGrpKeepSubsequentLogic = true;
			}

			// this section (groupheader here) was fit on the page without causing overflow,
			// SO FIT ALL FOLLOWING SECTIONS INTO THIS PAGE. FALLTHRU ALL THE TIME and DONT
			// export the NPage
			if (m_ld.grpKeepAllCount == 0 && !m_ld.bGrpKeepFirst)
				pPiece.m_bReadyForOutput = true;

			if (pPiece.m_bReadyForOutput && (pPiece.m_la & 2) != 0)
			{
				m_spaceUsed = m_ld.ypos;
				if (m_ld.bInsideColumnArea)
				{
					if ((int)m_ld.colDir == 0)
					{
						if (m_ld.maxColumnPos > m_ld.ypos)
							m_spaceUsed = m_ld.maxColumnPos;
					}
					else if (m_ld.curCol != 0)
						m_spaceUsed = m_ld.yColumnStart + m_ld.maxLineHeight;
				}
			}

			// An unsplit group footer closes its header's keep-together group if that header is
			// visible.
			if (sectionType == SectionType.GroupFooter &&
				m_ld.grpKeepAllCount > 0 && pPiece.m_splitPoint == -1)
			{
				int gi = m_process.groupHeadersStartPos + pSection.m_groupIndex;
				SRS.Section pGHSection = m_process.m_sections[gi];
				if (pGHSection.IsVisible())
				{
					m_ld.grpKeepAllCount--;
					if (pGHSection.m_columnGrpKeepTogether)
					{
						m_ld.colGrpKeepAllCount--;
					}
					if (m_ld.grpKeepAllCount == 0)
						pushGrpKeepSubsequentLogic = true;
				}
			}

			// Invisible footers recorded on this piece close open groups too; the count stops at
			// zero.
			if (pPiece.m_bGroupEndCount != 0 && m_ld.grpKeepAllCount > 0)
			{
				m_ld.grpKeepAllCount -= pPiece.m_bGroupEndCount;
				if (m_ld.grpKeepAllCount <= 0)
				{
					m_ld.grpKeepAllCount = 0;
					if (pPiece.m_colKeepTogether)
						m_ld.colGrpKeepAllCount = 0;
					pushGrpKeepSubsequentLogic = true;
				}
			}

			// If pushGrpKeepSubsequentLogic is true we need to go back and mark
			// the 'not ready for output' stuff as ready for output since we
			// are going to publish this layout..
			if (pushGrpKeepSubsequentLogic)
			{
				// Walks back to the start of the list, making pending pieces ready and counting
				// their details toward the page total.
				for (int goBackLoop = pieceIndex; goBackLoop >= 0; goBackLoop--)
					if (!GetItem(goBackLoop).m_bReadyForOutput)
					{
						// increment total count of detail pieces
						if (GetItem(goBackLoop).m_sectType == SectionType.Detail)
							++m_ld.pageTotalDetailSectionCount;
						GetItem(goBackLoop).m_bReadyForOutput = true;
					}
				if (pPiece.m_bReadyForOutput)
				{
					m_spaceUsed = m_ld.ypos; // reevaluate m_spaceUsed.
					if (m_ld.bInsideColumnArea)
					{
						if ((int)m_ld.colDir == 0)
						{
							if (m_ld.maxColumnPos > m_ld.ypos)
								m_spaceUsed = m_ld.maxColumnPos;
						}
						else if (m_ld.curCol != 0)
							m_spaceUsed += m_ld.maxLineHeight;
					}
				}
			}

			// A non-empty piece ends the top-of-page state, except group headers that repeat on
			// page or belong to a keep-together group.
			switch (sectionType)
			{
				case SectionType.GroupHeader:
					// same as above.
					if (pPiece.m_bRepeating || m_ld.grpKeepAllCount != 0
						|| m_ld.bGrpKeepFirst || pPiece.m_grpKeepTogether != SRS.GroupKeepTogether.None
						|| (pPiece.m_repStyle & SRS.RepeatStyle.OnPage) != 0 ||
						(pPiece.m_repStyle & SRS.RepeatStyle.OnPageIncludeNoDetail) != 0 ||
						pPiece.GetPieceHeight() == 0)
					{
					}
					else
						m_ld.bStartOfPage = false;
					break;
				case SectionType.ReportHeader:
				case SectionType.Detail:
					if (pPiece.GetPieceHeight() != 0)
						m_ld.bStartOfPage = false;
					break;
				case SectionType.GroupFooter:
				case SectionType.ReportFooter:
					if (pPiece.GetPieceHeight() != 0)
						m_ld.bStartOfPage = false;
					break;
			}

			// With no free height and a piece that does not advance, the layout moves to the next
			// column or row, or ends the page outside a column area.
			if (m_ld.vertAvailSpace == 0 && (pPiece.m_la & 2) == 0)
			{
				if (m_ld.bInsideColumnArea)
				{
					if ((int)m_ld.colDir == 0)
					{
						if (m_ld.curCol == m_ld.colCount - 1)
						{
							m_ld.m_bPageIsFull = true;
							return false;
						}
						m_ld.curCol++;
						m_ld.bStartOfColumn = true;

						if (m_ld.ypos > m_ld.maxColumnPos)
							m_ld.maxColumnPos = m_ld.ypos;
						m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
						m_ld.ypos = m_ld.yColumnStart;
						if (m_ld.colGrpKeepAllCount != 0)
							if (ProcessColumnGrpKeepTogether(pieceIndex))
								return true;
						ProcessColRepeatGH(pieceIndex + 1);
					}
					else
					{
						if (pPiece.GetPieceHeight() > m_ld.maxLineHeight)
							m_ld.maxLineHeight = pPiece.GetPieceHeight();

						// column empty
						if (m_ld.vertAvailSpace == 0)
						{
							m_ld.m_bPageIsFull = true;
							return false;
						}

						m_ld.curCol++;
						m_ld.bStartOfColumn = true;
						m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
						m_ld.ypos = m_ld.yColumnStart;

						// row empty
						if (m_ld.curCol == m_ld.colCount)
						{
							m_ld.curCol = 0;
							m_ld.vertAvailSpace -= m_ld.maxLineHeight;
							m_ld.ypos += m_ld.maxLineHeight;
							m_ld.yColumnStart = m_ld.ypos;
							m_ld.maxLineHeight = 0;
						}

						if (m_ld.colGrpKeepAllCount != 0)
							if (ProcessColumnGrpKeepTogether(pieceIndex))
								return true;

						ProcessColRepeatGH(pieceIndex + 1);
					}
				}
				else
				{
					m_ld.m_bPageIsFull = true;
					return false;
				}
			}

			// The page is full when no height is left and no further column can take content, or
			// when the piece overflowed; the conditions group as (no height and no further column)
			// or overflow.
			if (m_ld.vertAvailSpace <= 0 && (!m_ld.bMultiColumn || (int)m_ld.colDir != 0 ||
				m_ld.curCol == m_ld.colCount - 1) || bVertOverflow)
			{
				m_ld.m_bPageIsFull = true;
				return false;
			}

			// Set when a cut was found at an overflow boundary.
			if (pPiece.m_bPageBreak)
			{
				m_ld.m_bPageIsFull = true;
				return false;
			}
			// Force pagebreak after pagefooter.
			//
			switch (sectionType)
			{
				// Ignore constraints on these.
				//
				case SectionType.PageHeader:
				case SectionType.PageFooter:
					break;
				default:
					{
						// True for the slice that reaches the end of its section, within 0.001.
						bool bPageBreak = (pPiece.m_splitStart + pPiece.m_splitRange >= pPiece.m_height - 0.001);

						// A slice carried into the next column is not the end of its section for
						// break purposes.
						if (m_ld.colCount > 1)
						{
							if (bColumnOverflow)
								bPageBreak = false;
						}

						if (bPageBreak)
						{
							if (sectionType != SectionType.GroupHeader || pPiece.m_repStyle == SRS.RepeatStyle.None
								|| !m_ld.bStartOfPage)
							{
								// An after page break, or a non-empty print-at-bottom section
								// other than the report footer, ends the page after its last
								// slice; a repeating group header at the top of a page is exempt.
								if (pageAction == SRS.NewPage.After || pageAction == SRS.NewPage.BeforeAfter)
								{
									m_ld.m_bPageIsFull = true;
									return false;
								}

								if (pPiece.pSection.m_bPrintAtBottom && pPiece.GetPieceHeight() != 0 &&
									sectionType != SectionType.ReportFooter)
								{
									m_ld.m_bPageIsFull = true;
									return false;
								}
							}

							// An after column break, or print-at-bottom outside the report footer,
							// moves the next piece to a new column or row when this piece advances
							// the cursor.
							bool bForceNewColumn;
							switch (columnAction)
							{
								case SRS.NewColumn.After:
								case SRS.NewColumn.BeforeAfter:
									bForceNewColumn = true;
									break;
								default:
									bForceNewColumn = pPiece.pSection.m_bPrintAtBottom && sectionType != SectionType.ReportFooter;
									break;
							}
							if (bForceNewColumn && (pPiece.m_la & 2) != 0)
								// preventing detail in next column until the grp header is all out
								if (sectionType != SectionType.GroupHeader || pPiece.m_repStyle == SRS.RepeatStyle.None
									|| !m_ld.bStartOfPage)
								{
									if ((int)m_ld.colDir == 0)
									{
										if (m_ld.ypos != m_ld.yColumnStart)
										{
											if (m_ld.curCol == m_ld.colCount - 1)
											{
												m_ld.m_bPageIsFull = true;
												return false;
											}
											m_ld.curCol++;
											m_ld.bStartOfColumn = true;

											// Record max y position.
											if (m_ld.ypos > m_ld.maxColumnPos)
												m_ld.maxColumnPos = m_ld.ypos;
											// Save becomes available.
											m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);

											// Next line in column.
											m_ld.ypos = m_ld.yColumnStart;
											if (m_ld.colGrpKeepAllCount != 0)
												if (ProcessColumnGrpKeepTogether(pieceIndex))
													return true;
											ProcessColRepeatGH(pieceIndex + 1);
										}
									}
									else
									{
										if (m_ld.curCol != 0)
										{
											m_ld.curCol = 0;
											m_ld.vertAvailSpace -= m_ld.maxLineHeight;
											m_ld.ypos += m_ld.maxLineHeight;
											m_ld.yColumnStart = m_ld.ypos;
											m_ld.maxLineHeight = 0;
											ProcessColRepeatGH(pieceIndex + 1);
										}
									}
								}
						}
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// Lets GetRepeatingPiece hand out every cached copy again in the new pass.
		/// </summary>
		private void MarkRepeatingPiecesUnused()
		{
			int count = m_repeatingItems.Count;
			for (int i = 0; i < count; ++i)
			{
				RepPiece pRepPiece = (RepPiece)m_repeatingItems[i];
				pRepPiece.m_bUsed = false;
			}
		}

		/// <summary>
		/// Per group index, the group header piece that repeats for that group: m_repeatRefs is the
		/// baseline from the last commit, m_runningRepeatRefs the copy that layout and commit
		/// update. Both are sized to groupCount when the first group header is added.
		/// </summary>
		private CPiece[] m_runningRepeatRefs;
		private CPiece[] m_repeatRefs;

		/// <summary>
		/// Inserts copies of repeated group headers at the top of the page. It skips leading report
		/// and page headers, then scans to the first group footer, which limits the groups
		/// considered, or to the first detail. A group is repeated when its reference has a repeat
		/// style and details follow, or it includes no-detail pages and has content, unless its own
		/// header is already among the leading headers. Returns true when a visible copy was
		/// inserted.
		/// </summary>
		private bool ProcessPageRepeatGH()
		{
			int i, count;
			bool bAdded = false;

			if (m_repeatRefs == null || m_repeatRefs.Length == 0)
				return false;

			// Skip the report and page headers at the start of the layout list.
			int maxGroup = m_process.groupCount;
			count = m_layoutList.Count;
			for (i = 0; i < count; i++)
				if (GetItem(i).m_sectType != SectionType.ReportHeader &&
					GetItem(i).m_sectType != SectionType.PageHeader)
					break;

			int startPost = i;
			// check if detail section
			bool detailFound = false;
			int j;
			for (j = startPost; j < count; j++)
			{
				SectionType type = m_layoutList[j].m_sectType;
				if (type == SectionType.GroupFooter)
				{
					// Groups deeper than the first footer found are not repeated: a footer of
					// group 1 limits repetition to groups 0 and 1.
					maxGroup = m_layoutList[j].pSection.m_groupIndex + 1;
					break;
				}
				if (type == SectionType.Detail)
				{
					detailFound = true;
					break;
				}
			}

			//set all flags to no repeat on page before start of detail.
			bool[] repeatFlags = new bool[m_process.groupCount];
			for (i = 0; i < m_process.groupCount; i++)
				repeatFlags[i] = false;

			for (int repeatCount = 0; repeatCount < maxGroup; repeatCount++)
			{
				bool groupHasContent = false;
				CPiece pRefPiece = m_repeatRefs[repeatCount];
				if (pRefPiece != null)
				{
					if (pRefPiece.m_repStyle == SRS.RepeatStyle.OnPageIncludeNoDetail || detailFound)
					{
						if (pRefPiece.m_repStyle != SRS.RepeatStyle.None)
						{
							// repeatonpageincludenodetail - look for all group footers for this group up till
							// the detail sections.
							if (pRefPiece.m_repStyle == SRS.RepeatStyle.OnPageIncludeNoDetail && !detailFound)
							{
								// Without details, a no-detail repeat needs a header or footer of
								// this or a deeper group with positive height before the first
								// such footer.
								for (int k = startPost; k < count; k++)
								{
									CPiece pTestGF = m_layoutList[k];
									if (pTestGF.pSection.m_groupIndex >= repeatCount)
										if (pTestGF.m_sectType == SectionType.GroupFooter ||
											pTestGF.m_sectType == SectionType.GroupHeader)
											groupHasContent = pTestGF.pSection.Height > 0;
									if ((pTestGF.m_sectType == SectionType.GroupFooter) &&
										pTestGF.pSection.m_groupIndex >= repeatCount || groupHasContent)
										break;
								}
								if (!groupHasContent)
									continue;
							}
							repeatFlags[repeatCount] = true;
						}

						// A header of this group already among the leading headers is the current
						// one, so no copy is needed.
						for (int k = startPost; k < count; k++)
						{
							CPiece pTestGH = m_layoutList[k];
							if (pTestGH.m_sectType != SectionType.GroupHeader)
								break;
							if (pTestGH.pSection.m_groupIndex == repeatCount)
							{
								repeatFlags[repeatCount] = false;  //current on page.
								break;
							}
						}
					}
				}
			}

			for (i = 0; i < maxGroup; i++)
			{
				if (repeatFlags[i])
				{
					//we have to insert the groupheader for that group.
					int idx;
					// The copy goes after the leading group headers of the same or outer groups.
					for (idx = startPost; idx < count; idx++)
					{
						if (m_layoutList[idx].m_sectType != SectionType.GroupHeader ||
							m_layoutList[idx].pSection.m_groupIndex > i)
							break;
					}

					CPiece pRefPiece = m_repeatRefs[i];
					if (pRefPiece != null)
					{
						CPiece pItem = GetRepeatingPiece(m_process, pRefPiece);
						pItem.bRepeatPiece = true;

						// if its invisible then dont put it on the layout list as it will not print 
						// anyway and screw up output. happens in case of overflow.
						if (pItem.pSection.Visible == true)
						{
							m_layoutList.Insert(idx, pItem);
							m_ld.m_fDirty = true;
							bAdded = true;
						}
						count++;
					}
				}
			}

			return bAdded;
		}

		/// <summary>
		/// After a move to a new column or row, inserts at layoutIndex copies of repeat-on-column
		/// headers for outer groups. It acts only when the piece there is a group header or detail,
		/// or a group footer within the repeating groups; for a group header only groups outer to
		/// it count, and group 0 has none. Returns m_fDirty, which each insertion sets.
		/// </summary>
		private bool ProcessColRepeatGH(int layoutIndex)
		{
			int k = layoutIndex;

			if (m_runningRepeatRefs == null || m_runningRepeatRefs.Length == 0)
				return false;

			int i;
			int groupCount = m_process.groupCount;

			if (layoutIndex < m_layoutList.Count)
			{
				// Get repeat Count.
				for (i = 0; i < groupCount; i++)
				{
					CPiece pRun = m_runningRepeatRefs[i];
					if (pRun != null && pRun.m_repStyle != 0)
						break;
				}
				if (GetItem(layoutIndex).m_sectType != SectionType.GroupHeader &&
					GetItem(k).m_sectType != SectionType.Detail)
				{
					if (GetItem(layoutIndex).m_sectType == SectionType.GroupFooter
						&& i != groupCount)
					{
						// With groupCount 3 and the first repeating group at index 1, the limit is
						// 5, and only a footer at a section index below 5 goes on.
						int totalDetailHeaders = 2 * m_process.groupCount - i;
						if (m_process.m_sections.IndexOf(GetItem(layoutIndex).pSection) < totalDetailHeaders)
						{
							// footer of a repeated group - go on.
						}
						else
							return false;
					}
					else
						return false;
				}

				if (GetItem(k).m_sectType == SectionType.GroupHeader)
				{
					// read Group Index for this group header that is being worked on
					groupCount = GetItem(k).pSection.m_groupIndex;
					// If this is the first group, no point checking repeat refs, return
					if (groupCount == 0)
						return false;
				}
			}

			// Move all the repeat onColumn at the end of the new groupheader
			// column.
			for (i = 0; i < groupCount; i++)
			{
				CPiece pRun = m_runningRepeatRefs[i];
				if (pRun != null)
				{
					if ((pRun.m_repStyle & SRS.RepeatStyle.OnColumn) != 0)
					{
						// Find corresponding piece.
						CPiece pPiece = GetRepeatingPiece(m_process, pRun);
						if (pPiece != null && (pPiece.m_repStyle & SRS.RepeatStyle.OnColumn) != 0)
						{
							CPiece pNew = new CPiece();
							pPiece.CopyData(pNew);
							pNew.bRepeatPiece = true;
							pNew.m_bLastPiece = pPiece.m_bLastPiece;

							m_layoutList.Insert(k, pNew);
							++k;
							m_ld.m_fDirty = true;
						}
					}
				}
			}
			if (m_ld.m_fDirty)
				return true;
			return false;
		}

		/// <summary>
		/// Returns a cached copy for this reference and instance that is not yet used in this pass;
		/// otherwise formats a new copy from the reference's state, records it in the cache and
		/// hands it out.
		/// </summary>
		private CPiece GetRepeatingPiece(ProcessReport process, CPiece pRef)
		{
			int count = m_repeatingItems.Count;
			int i;
			RepPiece pRP;

			int nAutoCount = 0;
			for (i = 0; i < count; i++)
			{
				pRP = (RepPiece)m_repeatingItems[i];
				if (pRP.m_pReference == pRef && pRP.m_pReference.m_instanceID == pRef.m_instanceID)
				{
					nAutoCount = pRP.m_autoCount;
					if (!pRP.m_bUsed)
					{
						pRP.m_bUsed = true;
						return pRP.m_pItem;
					}
				}
			}

			pRP = new RepPiece();

			pRP.m_pReference = pRef;
			pRP.m_autoCount = nAutoCount + 1;
			pRP.m_bUsed = true;
			CPiece pPiece = new CPiece();
			pRef.CopyData(pPiece);
			pPiece.bRepeatPiece = true;
			// A copy without a column setting breaks before a column.
			if (pPiece.m_runningNewColumn == SRS.NewColumn.None)
				pPiece.m_runningNewColumn = SRS.NewColumn.Before;
			pPiece.m_bLastPiece = pRef.m_bLastPiece;
			pPiece.m_bOutputCompleted = false;

			pRP.m_pItem = pPiece;

			// The section's live state is kept so it can be put back once the copy is formatted.
			BackupSection(pPiece.pSection);
			CSectionData pSD = pPiece.pSection.BackupData();
			if (pPiece.m_bSaved)
			{
				pPiece.pSection.RestoreData(pPiece.m_SectionData);
				pRef.m_SectionData = pPiece.pSection.BackupData();
				pPiece.m_SectionData = null;
			}

			// The repeating flag is raised only while the section is formatted for the copy.
			pPiece.pSection.m_bIsRepeating = true;

			process.FormatSection(pPiece.pSection);
			process.m_aggregator.ApplyLevel0PageCount(process.m_sections.IndexOf(pPiece.pSection));

			// The copy's height comes from the freshly formatted section and it is laid out whole.
			pPiece.m_height = pPiece.pSection.Height;
			pPiece.m_splitRange = pPiece.m_height;
			pPiece.m_splitPoint = -1;
			pPiece.m_SectionData = pPiece.pSection.BackupData();
			pPiece.m_bSaved = true;
			pPiece.pSection.m_bIsRepeating = false;

			// Add this entry to the repeatlist.
			m_repeatingItems.Add(pRP);

			if (pPiece.pSection.m_bNeedsFixUp)
				process.AddFixUp(true, pRP.m_pItem, default(RegionData));

			// Reset section state.
			pPiece.pSection.RestoreData(pSD);

			// The section's state from before formatting has been put back, so the copy lives only
			// in its snapshot.
			return pRP.m_pItem;
		}

		/// <summary>
		/// Appends the section at the end of the layout.
		/// </summary>
		internal void AddSection(SRS.Section section)
		{
			AddSection(section, -1);
		}

		/// <summary>
		/// Every call takes a new instance ID, even for an invisible section. A visible section
		/// becomes a whole piece carrying its section's layout settings, is placed in the list, is
		/// queued for a fix-up if needed, and triggers ReLayout unless it holds sub-reports, cannot
		/// grow and has zero height.
		/// </summary>
		internal void AddSection(SRS.Section section, int insPos)
		{
			CPiece pNewItem;
			int nLayoutCount;

			// Get the execution ID.
			//
			++m_process.m_instanceID;

			// skip the item if its not visible as there is no use in adding it.
			if (!section.Visible)
			{
				// An invisible detail only increments the unqueue count of the last piece.
				// An invisible group footer increments the group end count of the last piece
				// when its group header is visible.
				if (section.Type == SectionType.Detail)
				{
					// An invisible detail only raises the unqueue count of the last piece.
					nLayoutCount = m_layoutList.Count;
					if (nLayoutCount > 0)
					{
						CPiece prvPiece = GetItem(nLayoutCount - 1);
						prvPiece.m_unqueueCount++;
					}
				}
				else
					if (section.Type == SectionType.GroupFooter)
					{
						// An invisible footer whose group header is visible is recorded on the
						// last piece, where layout and commit use it to close the group.
						nLayoutCount = m_layoutList.Count;
						if (nLayoutCount != 0)
						{
							int gi = m_process.groupHeadersStartPos + section.m_groupIndex;
							if (m_process.m_sections[gi].IsVisible())
							{
								GetItem(nLayoutCount - 1).m_bGroupEndCount++;
								m_ld.m_fDirty = true;
							}
						}
					}
				return;
			}

			// Any visible section counts as output for DidWeOutputAnything.
			m_bDidOutput = true;

			SpaceLeft();

			// Put it on the shortlist.
			//
			pNewItem = new CPiece();
			pNewItem.m_execID2 = EXECID_DEFAULT;
			pNewItem.pSection = section;
			pNewItem.m_height = section.Height;
			pNewItem.m_splitPoint = -1;
			pNewItem.m_splitStart = 0;
			pNewItem.m_splitRange = pNewItem.m_height;
			pNewItem.m_uniqueID = 0;
			pNewItem.m_layoutPieceNo = 0;
			pNewItem.m_instanceID = m_process.m_instanceID;
			pNewItem.m_la = section.m_layoutAction;
			pNewItem.m_sectType = section.Type;
			pNewItem.m_newPage = section.m_newPage;
			pNewItem.m_runningNewColumn = section.m_newColumn;
			pNewItem.m_bKeepTogether = section.m_bKeepTogether;
			pNewItem.m_grpKeepTogether = section.m_grpKeepTogether;
			pNewItem.m_colKeepTogether = section.m_columnGrpKeepTogether;
			pNewItem.m_bColumnLayout = section.m_bColumnLayout;
			pNewItem.m_repStyle = section.m_repeatStyle;
			pNewItem.m_bRepeating = section.m_bIsRepeating;
			pNewItem.m_isRepeated = section._isRepeated;

			// Repeat-to-fill may change the new page or new column settings of this piece.
			UpdateSectionNewColumnPageForRepeatToFill(pNewItem);

			// set repeat refs here.
			SectionType sType = pNewItem.m_sectType;
			// The first header of each group becomes its repeat reference.
			if (sType == SectionType.GroupHeader)
			{
				if (m_repeatRefs == null || m_repeatRefs.Length == 0)
				{
					m_repeatRefs = new CPiece[m_process.groupCount];
					m_runningRepeatRefs = new CPiece[m_process.groupCount];
					for (int i = 0; i < m_process.groupCount; i++)
					{
						m_repeatRefs[i] = null;
						m_runningRepeatRefs[i] = null;
					}
				}
				// the first piece is the reference.
				if (m_repeatRefs[section.m_groupIndex] == null)
					m_repeatRefs[section.m_groupIndex] = pNewItem;
			}

			if (insPos == -1)
			{
				if (sType == SectionType.PageHeader)
				{
					// Skip the report headers; replace an existing page header
					// or insert after the report headers.
					int nCount = GetListCount();
					int i;
					// A page header goes right after the leading report headers, replacing a page
					// header already there.
					for (i = 0; i < nCount; i++)
					{
						if (GetItem(i).m_sectType != SectionType.ReportHeader)
							break;
					}
					if (i != nCount && GetItem(i).m_sectType == SectionType.PageHeader)
						m_layoutList[i] = pNewItem;
					else
						m_layoutList.Insert((i == 0) ? 0 : i, pNewItem);

				}
				else
				{
					// we add it to the last position.
					// to handle reentry issues when user adds his own sections to a section.
					m_layoutList.Add(pNewItem);
				}
			}
			else
			{
				// Positions after a leading report or page header are counted from the piece after
				// it.
				sType = GetItem(0).m_sectType;
				if (sType == SectionType.ReportHeader || sType == SectionType.PageHeader)
					m_layoutList.Insert(1 + insPos, pNewItem);
				else
					m_layoutList.Insert(insPos, pNewItem);
			}

			// Flag for re-render!!
			if (section.m_bNeedsFixUp)
				m_process.AddFixUp(true, pNewItem, default(RegionData));

			// Do the layout, if not a subreport, or - if the subreport, 
			// but is constrained and has zero height as rendering is not complete.
			if (pNewItem.pSection.HasSubReports() && !pNewItem.pSection.CanGrow &&
				pNewItem.m_height == 0)
				return;

			// Positions the new piece and possibly draws it at once.
			ReLayout();
		}

		/// <summary>
		/// Runs once after m_repeatDetailFilled is set, for a report with exactly one group, then
		/// clears the flag. With several columns a detail or group header gets a before column
		/// break (After becomes BeforeAfter) and a footer without one gets After; with one column
		/// the same is done with page breaks.
		/// </summary>
		private void UpdateSectionNewColumnPageForRepeatToFill(CPiece pNewItem)
		{
			// Controls situations where a repeated detail section is filled onto the end of an unfull page
			// and then a detail is added. If we dont do anything, the newcolumn or newpage setting would not
			// be honoured by the analysis: the detail would output onto the page as it would fit, and 
			// newcolumn be skipped since the layout would not know where the detail was initially placed at
			// load time.
			// We need to set newpage/newcolumn on all the pieces, not just the first one.

			if (m_repeatDetailFilled && m_process.groupCount == 1)
			{
				SRS.Section pSection = pNewItem.pSection;
				if (m_process.nColumns > 1)
				{
					if (pSection.Type == SectionType.Detail || pSection.Type == SectionType.GroupHeader)
					{
						if (pSection.m_newColumn == SRS.NewColumn.None)
							pNewItem.m_runningNewColumn = SRS.NewColumn.Before;
						else
							if (pSection.m_newColumn == SRS.NewColumn.After)
								pNewItem.m_runningNewColumn = SRS.NewColumn.BeforeAfter;
					}
					else
					{
						if (pSection.Type == SectionType.GroupFooter)
							if (pSection.m_newColumn == SRS.NewColumn.None)
								pNewItem.m_runningNewColumn = SRS.NewColumn.After;
					}
				}
				else
				{
					if (pSection.Type == SectionType.Detail || pSection.Type == SectionType.GroupHeader)
					{
						if (pSection.m_newPage == SRS.NewPage.None)
							pNewItem.m_newPage = SRS.NewPage.Before;
						else
							if (pSection.m_newPage == SRS.NewPage.After)
								pNewItem.m_newPage = SRS.NewPage.BeforeAfter;
					}
					else if (pSection.Type == SectionType.GroupFooter)
					{
						if (pSection.m_newPage == SRS.NewPage.None)
							pNewItem.m_newPage = SRS.NewPage.After;
					}
				}
				m_repeatDetailFilled = false;
			}
		}

		/// <summary>
		/// IsReportHeaderCompleted
		/// </summary>
		/// <returns>True always - m_layoutdirty is checked while iterating over layout list,
		/// so it should be fine</returns>
		internal bool IsReportHeaderCompleted()
		{
			return true;
		}

		/// <summary>
		/// SpaceLeft
		/// </summary>
		/// <returns></returns>
		internal float SpaceLeft()
		{
			// Free height below the used space: a height of 1000, reserve 80 and 600 used leave
			// 320.
			return (this.m_destRect.Height - m_pageFooterReserve - m_spaceUsed);
		}

		/// <summary>
		/// The larger of the used space and the bottom of an underlay group header.
		/// </summary>
		internal float SpaceUsed()
		{
			if (m_spaceUsed > m_groupHeaderBottom)
				return m_spaceUsed;
			return m_groupHeaderBottom;
		}

		public void SetDirty(bool flag)
		{
			m_ld.m_fDirty = flag;
		}

		/// <summary>
		/// Saves or restores the destination rectangle, widths, flags and the layout cursor in one
		/// fixed order; a reader must use the same order and types. The commit list is then copied
		/// by reference to or from pCommitArray.
		/// </summary>
		public void ExchangePerPiece(Stream pStream, ArrayList pItemArray, ArrayList pCommitArray, bool save)
		{
			BinaryWriter writer = null;
			BinaryReader reader = null;
			// write members
			if (save)
			{
				// Floats, booleans and ints are written in their binary forms, with the column
				// direction as an int.
				writer = new BinaryWriter(pStream);
				// Rendering surface params.

				writer.Write(m_destRect.X);
				writer.Write(m_destRect.Y);
				writer.Write(m_destRect.Width);
				writer.Write(m_destRect.Height);

				writer.Write(m_baseWidth);
				writer.Write(m_spaceUsed);
				writer.Write(m_bDidOutput);
				writer.Write(m_bStartsAtNewPage);

				// misc members
				writer.Write(m_ld.bGrpKeepFirst);
				writer.Write(m_ld.bInsideColumnArea);
				writer.Write(m_ld.bMultiColumn);
				writer.Write(m_ld.bStartOfColumn);
				writer.Write(m_ld.bStartOfPage);
				writer.Write(m_ld.colAvailSpace);
				writer.Write(m_ld.colCount);
				writer.Write((int)m_ld.colDir);
				writer.Write(m_ld.colSpacing);
				writer.Write(m_ld.curCol);
				writer.Write(m_ld.grpKeepAllCount);
				writer.Write(m_ld.m_bPageIsFull);
				writer.Write(m_ld.m_fDirty);
				writer.Write(m_ld.m_relayoutPosition);
				writer.Write(m_ld.maxColumnPos);
				writer.Write(m_ld.maxLineHeight);
				writer.Write(m_ld.pageTotalDetailSectionCount);
				writer.Write(m_ld.vertAvailSpace);
				writer.Write(m_ld.yColumnStart);
				writer.Write(m_ld.ypos);
				writer.Write(m_pageFooterReserve);
				writer.Write(m_bCommitState);
				writer.Write(m_lockProgressiveOutput);
			}
			else
			{
				// read members
				reader = new BinaryReader(pStream);
				// Rendering surface params.
				m_destRect.X = reader.ReadSingle();
				// Each value is read in the order it was written, so any change to one branch
				// needs the same change to the other.
				m_destRect.Y = reader.ReadSingle();
				m_destRect.Width = reader.ReadSingle();
				m_destRect.Height = reader.ReadSingle();

				m_baseWidth = reader.ReadSingle();
				m_spaceUsed = reader.ReadSingle();
				m_bDidOutput = reader.ReadBoolean();
				m_bStartsAtNewPage = reader.ReadBoolean();

				// misc members
				m_ld.bGrpKeepFirst = reader.ReadBoolean();
				m_ld.bInsideColumnArea = reader.ReadBoolean();
				m_ld.bMultiColumn = reader.ReadBoolean();
				m_ld.bStartOfColumn = reader.ReadBoolean();
				m_ld.bStartOfPage = reader.ReadBoolean();
				m_ld.colAvailSpace = reader.ReadSingle();
				m_ld.colCount = reader.ReadInt32();
				m_ld.colDir = (SRS.ColumnDirection)reader.ReadInt32();
				m_ld.colSpacing = reader.ReadSingle();
				m_ld.curCol = reader.ReadInt32();
				m_ld.grpKeepAllCount = reader.ReadInt32();
				m_ld.m_bPageIsFull = reader.ReadBoolean();
				m_ld.m_fDirty = reader.ReadBoolean();
				m_ld.m_relayoutPosition = reader.ReadInt32();
				m_ld.maxColumnPos = reader.ReadSingle();
				m_ld.maxLineHeight = reader.ReadSingle();
				m_ld.pageTotalDetailSectionCount = reader.ReadInt32();
				m_ld.vertAvailSpace = reader.ReadSingle();
				m_ld.yColumnStart = reader.ReadSingle();
				m_ld.ypos = reader.ReadSingle();
				m_pageFooterReserve = reader.ReadSingle();
				m_bCommitState = reader.ReadBoolean();
				m_lockProgressiveOutput = reader.ReadBoolean();
			}

			//// Process CPiece pools here
			int nCount;
			// On restore the current commit list is replaced by the array's pieces.
			if (save)
				nCount = m_commitList.Count;
			else
			{
				ClearCommitList();
				nCount = pCommitArray.Count;
			}

			for (int i = 0; i < nCount; ++i)
			{
				CPiece pData;
				if (save)
				{
					pData = (CPiece)m_commitList[i];
					pCommitArray.Add(pData);
				}
				else
				{
					pData = (CPiece)pCommitArray[i];
					m_commitList.Add(pData);
				}
			}
		}

		#region Dispose

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Drops the lists and repeat references and disposes the drawing log.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_commitList != null)
				{
					m_commitList.Clear();
					m_commitList = null;
				}
				if (m_layoutList != null)
				{
					m_layoutList.Clear();
					m_layoutList = null;
				}
				if (m_runningRepeatRefs != null)
					m_runningRepeatRefs = null;
				if (m_repeatRefs != null)
					m_repeatRefs = null;
				if (m_repeatingItems != null)
				{
					m_repeatingItems.Clear();
					m_repeatingItems = null;
				}
				_layoutDrawingLog.Dispose();
			}
		}
		#endregion Dispose

		/// <summary>
		/// Empties the drawing log shared with section rendering.
		/// </summary>
		public void ClearDrawingLog()
		{
			_layoutDrawingLog.Clear();
		}
	}
}
