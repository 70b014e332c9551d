/*
 * Lays out report sections on one page area and then draws them. Each visible section passed to
 * AddSection becomes a CPiece in m_layoutList. ReLayout walks that list from a saved position and
 * calls ReLayoutItem for each piece, which places it at the cursor in m_ld, moves to the next
 * column, splits pieces that do not fit, inserts repeated group headers, and sets the page-full
 * flag. CommitLayout then moves pieces that are ready into m_commitList, updating group page
 * counters and sub-report commit state, and OutputLayout draws those pieces onto the Page and
 * drops them. Each piece keeps a CSectionData snapshot that is swapped into the live section
 * around querying or drawing, and InitSectionBackup and RestoreFromBackup bracket every pass so
 * each live section ends with the state it had before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Data.SSJsonSerializer;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Holds the uncommitted layout list and the committed list for one ProcessReport, plus the
	/// cursor state for laying out the current page; the same instance is reused page after page.
	/// </summary>
	internal class PageLayout : IDisposable
	{
		/// <summary>
		/// Owning report processor; it supplies the section list, group start positions, the
		/// current exec id, page counters and the sub-report and fix-up hooks used below.
		/// </summary>
		private readonly ProcessReport m_process;

		/// <summary>
		/// Set by AddSection for any visible section, and by OutputLayout when a piece other than a
		/// page header or footer had nonzero height; read through DidWeOutputAnything.
		/// </summary>
		private bool m_bDidOutput;

		/// <summary>
		/// Height taken up so far, measured from the top of the destination rectangle; recomputed
		/// from the cursor after placements, and subtracted by SpaceLeft.
		/// </summary>
		private float m_spaceUsed;
		/// <summary>
		/// Bottom of the last underlay-next group header, reduced to within one page height;
		/// SpaceUsed reports whichever of this and m_spaceUsed is larger.
		/// </summary>
		private float m_groupHeaderBottom;

		/// <summary>
		/// Height kept free at the bottom of the page; each full pass subtracts it from the
		/// available space before placing anything.
		/// </summary>
		private float m_pageFooterReserve;

		/// <summary>
		/// Full width that columns are cut from; pieces outside a column area get exactly this
		/// width.
		/// </summary>
		private float m_baseWidth;

		/// <summary>
		/// When true, ReLayout skips drawing pieces early even if processing is unbuffered.
		/// </summary>
		private bool m_lockProgressiveOutput;


		/// <summary>
		/// A struct stored in a field, so the m_ld.x assignments below change it in place; copying
		/// it to a local and writing there would lose the changes.
		/// </summary>
		private RelayoutData m_ld;
		private readonly LayoutDrawingLog _layoutDrawingLog;

		// is the repeat detail space filled?
		internal bool m_repeatDetailFilled;

		// Reference for repeated group header and footers
		private CPiece[] m_runningRepeatRefs;
		/// <summary>
		/// One slot per group index: the group header piece to repeat at the top of a page, read by
		/// ProcessPageRepeatGH; m_runningRepeatRefs is the working copy updated as headers are
		/// placed or committed.
		/// </summary>
		private CPiece[] m_repeatRefs;
		/// <summary>
		/// Cache of RepPiece entries holding formatted repeat copies; a full pass clears their used
		/// flags so each copy can be handed out once again per pass.
		/// </summary>
		private ArrayList m_repeatingItems;

		/// <summary>
		/// Pieces moved here by CommitLayout; OutputLayout draws and removes those that are ready,
		/// and ExchangePerPiece saves and loads this list.
		/// </summary>
		public ArrayList m_commitList;
		/// <summary>
		/// Seeds bStartOfPage at the start of every full layout pass.
		/// </summary>
		public bool m_bStartsAtNewPage;
		/// <summary>
		/// When set, ReLayoutItem does not end the page just because less than
		/// EMPTY_SPACE_THRESHOLD remains.
		/// </summary>
		public bool m_bParentDoesntWrap;
		/// <summary>
		/// Set true at the end of CommitLayout and false at the end of OutputLayout.
		/// </summary>
		public bool m_bCommitState;

		/// <summary>
		/// Marks a piece that has not been placed during any exec; ReLayout resets pieces to it,
		/// ReLayoutItem stamps the process exec id, and CommitLayout compares against both.
		/// </summary>
		public const uint EXECID_DEFAULT = 0xFFFFFFFF;
		/// <summary>
		/// Ordered pieces awaiting placement: leading page header first, then report order, with
		/// each split remainder inserted right after the part it came from.
		/// </summary>
		private List<CPiece> m_layoutList;


		/// <summary>
		/// Page that OutputLayout and early drawing render onto, and that sub-report records carry.
		/// </summary>
		private Page m_page;

		/// <summary>
		/// Absolute page area; render rectangles of pieces are relative to its top-left corner and
		/// are offset by it when drawn.
		/// </summary>
		private RectangleF m_destRect;

		/// <summary>
		/// When less than this remains and the section offers no cut point, the column or page ends
		/// rather than forcing a sliver of the piece in.
		/// </summary>
		private const float EMPTY_SPACE_THRESHOLD = 1.0f;
		/// <summary>
		/// Tolerance for comparing piece heights with the space left, so rounding noise does not
		/// force a split.
		/// </summary>
		private const float epsilon = 1e-06f;

		/// <summary>
		/// Static, so shared by every instance; incremented each time a full pass starts for a
		/// report that is not a sub-report.
		/// </summary>
		static int g_relayoutCount = 0;

		#region functions for drawing log
		/// <summary>
		/// Draw cross section controls. Each control draws a table(s) at position
		/// defined by control location and its size
		/// </summary>
		/// <param name="page">Another name for canvas.</param>
		public void RenderCrossSectionControls(GrapeCity.QuaveRen.Document.Section.Page page)
		{
			// Items from every cross-section control are collected first and then inserted at
			// indices 0, 1, 2 and so on, keeping their order and putting them ahead of items
			// already on the page.
			List<CanvasItem> canvasItems = new List<CanvasItem>();
			foreach (CrossSectionControlBase csc in m_process.m_report.CrossSectionControls)
			{
				csc.Render(page, DrawingLog, canvasItems);
			}

			ICanvasItemsModifier modifier = page;
			for (int i = 0; i < canvasItems.Count; i++)
				modifier.InsertCanvasItem(i, canvasItems[i]);
		}

		#endregion

		/// <summary>
		/// reportOwner must already have its report, because the drawing log is built from that
		/// report's sections.
		/// </summary>
		public PageLayout(ProcessReport reportOwner)
		{
			m_bDidOutput = false;
			m_process = reportOwner;
			m_baseWidth = 0;

			m_commitList = new ArrayList();

			m_repeatingItems = new ArrayList();

			m_layoutList = new List<CPiece>();

			m_ld = new RelayoutData();

			_layoutDrawingLog = new LayoutDrawingLog(m_process.m_report.Sections);
		}


		internal RectangleF DestRect
		{
			get { return m_destRect; }
		}

		public LayoutDrawingLog DrawingLog
		{
			get { return _layoutDrawingLog; }
		}


		/// <summary>
		/// Only a real change marks the layout dirty, so setting the same width again keeps the
		/// incremental relayout position.
		/// </summary>
		public void SetBaseWidth(float val)
		{
			if(m_baseWidth != val)
				m_ld.m_fDirty = true;
			m_baseWidth = val;
		}

		/// <summary>
		/// As with the base width, only a change forces the next ReLayout to start over from the
		/// first piece.
		/// </summary>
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
		/// With position zero, the next ReLayout reinitialises the cursor and re-places every piece
		/// not placed in an earlier exec.
		/// </summary>
		public void ResetIncrementalLayout()
		{
			m_ld.m_relayoutPosition = 0;
		}

		/// <summary>
		/// Unlike ClearLayout, this also drops the repeat references and the cached repeat copies,
		/// so group headers are registered afresh.
		/// </summary>
		public void Clear()
		{
			ClearLayout();
			m_repeatRefs = null;
			m_runningRepeatRefs = null;
			if(m_repeatingItems != null)
				m_repeatingItems.Clear();
		}

		/// <summary>
		/// Dirty so the next ReLayout starts over; repeat references survive so headers can still
		/// repeat on the next page.
		/// </summary>
		public void ClearLayout()
		{
			m_spaceUsed = 0;
			m_ld.m_fDirty = true;
			m_layoutList.Clear();
			ClearCommitList();
		}

		/// <summary>
		/// Unmarks pieces in both lists and resets the exec stamp of layout pieces, so with the
		/// position reset the next ReLayout treats every layout piece as unplaced.
		/// </summary>
		public void ResetCommit()
		{
			int count = m_layoutList.Count;
			int i;
			for( i = 0; i < count; ++i )
			{
				CPiece piece = m_layoutList[i];
				piece.m_bCommitted = false;
				piece.m_execID2 = EXECID_DEFAULT;
			}

			count = m_commitList.Count;
			for( i = 0; i < count; ++i )
			{
				CPiece piece = (CPiece)m_commitList[i];
				piece.m_bCommitted = false;
			}

			ResetIncrementalLayout();
		}
			
		internal float GetLayoutDataYPos()
		{
			return m_ld.ypos;
		}

		/// <summary>
		/// Example with base width 600, 3 columns and spacing 30: each column is (600 - 2 * 30) / 3
		/// = 180 wide, so column 2 starts at (180 + 30) * 2 = 420. Outside a column area it returns
		/// 0; the width comes from the passed process's page layout, the column cursor from this
		/// instance.
		/// </summary>
		internal float GetLocationX(ProcessReport process)
		{
			float x = 0;
			if (m_ld.bInsideColumnArea)
			{
                x = ((process.m_pageLayout.m_baseWidth - (m_ld.colCount - 1) * m_ld.colSpacing) / m_ld.colCount
                    + m_ld.colSpacing) * m_ld.curCol;
			}
			return x;
		}

		/// <summary>
		/// Moves every piece placed in the current exec that is ready or already drawn into
		/// m_commitList, stopping at the first piece stamped with a later exec id; pieces left
		/// behind get their piece number reset. Group page counters, repeat references and
		/// sub-report commit state are updated per committed piece, and the backup bracket returns
		/// live sections to their prior state at the end.
		/// </summary>
		public void CommitLayout()
		{
			ResetIncrementalLayout();
			m_ld.m_fDirty = true;
			
			// Paired with RestoreFromBackup at the end of this method; between them BackupSection
			// saves each live section at most once.
			InitSectionBackup();
			
			// Committed group headers overwrite entries of the running copy, which is copied back
			// into m_repeatRefs once all pieces are processed.
			CopyRefsToRunningRefs();

			ClearCommitList();
			CPiece piece;
			Section section;
			// Three parallel lists, one entry per committed sub-report section: the section, its
			// position in the layout list, and its instance id.
			ArrayList subReportsToCommit = new ArrayList();
			ArrayList subReportsPosToCommit = new ArrayList();
			ArrayList subReportsInstanceIDToCommit = new ArrayList();

			for(  int size = GetListCount(), i2 = 0; i2 < size; ++i2 )
			{
				piece = GetItem( i2 );

				// Unplaced pieces carry EXECID_DEFAULT, the largest uint, so they pass this test
				// too; the inner check stops at the first piece stamped with a later exec, so only
				// current and unplaced pieces are handled and older ones are skipped.
				if( piece.m_execID2 >= m_process.m_execID2 )
				{
					if( piece.m_execID2 != EXECID_DEFAULT && piece.m_execID2 > m_process.m_execID2 )
						break;
					section = piece.pSection;
					// The first time a piece is handled its section state is captured, so later
					// restores return to what this piece saw.
					if(!piece.m_bSaved)
					{
						piece.m_SectionData = section.BackupData();
						piece.m_bSaved = true;
					}
				
					if( piece.m_bReadyForOutput || piece.m_bOutputCompleted )
					{
						if( piece.m_sectType == SectionType.GroupFooter )
						{
							// A group footer ends its group, so FixupGroupPageCounts is called for
							// this instance first with -1 and true, then with the footer's own
							// group index and false.
							m_process.FixupGroupPageCounts( piece.m_instanceID, -1, true );
							m_process.FixupGroupPageCounts(piece.m_instanceID, piece.pSection.m_groupIndex, false);
							// For a print-at-bottom footer of an inner group, the outer groups are
							// updated too, unless some outer group header qualifies in the loop
							// below.
							if (piece.pSection.m_bPrintAtBottom && piece.pSection.m_groupIndex > 0)
							{
								bool fPrevGH = false;
								for (int j = 0; j < piece.pSection.m_groupIndex; j++)
								{
									// check if previous GH section is visible or its value has not changed
									int gh = m_process.groupFootersStartPos + 1 - (m_process.groupCount - j - 1);
									if (gh >= 0 && gh <= m_process.m_sections.Count)
									{
										GroupHeader gh1 = m_process.m_sections[gh] as GroupHeader;
										if (gh1 != null && gh1.Visible && gh1.Height != 0 || !m_process.m_report.m_bindingLayer.HasGroupValueChanged(m_process.groupHeadersStartPos + j))
										{
											fPrevGH = true;
											break;
										}
									}
								}
								// No outer header qualified, so each outer group is updated from
								// the innermost outward.
								if (!fPrevGH)
									for (int j = piece.pSection.m_groupIndex - 1; j >= 0; j--)
										m_process.FixupGroupPageCounts(piece.m_instanceID, j, false);
							}
						}

						// m_bGroupEndCount counts hidden group footers that AddSection folded into
						// this piece. The group index comes from this piece's section position:
						// with groupCount 3 and groupFootersStartPos 10, index 11 gives 3 - 1 - 1
						// = 1 and index 8 gives 3 - 2 = 1. The index does not change inside the
						// loop, so the same two calls repeat once per counted footer.
						if (piece.m_bGroupEndCount != 0)
						{
							for (int beGC = 0; beGC < piece.m_bGroupEndCount; beGC++)
							{
								int index = m_process.m_sections.IndexOf(piece.pSection);
								int groupIndex;
								if (index > m_process.groupFootersStartPos)
								{
									groupIndex = ((m_process.groupCount - 1) - (index - m_process.groupFootersStartPos));

								}
								else
								{
									groupIndex = (m_process.groupCount - (m_process.groupFootersStartPos - index));
								}
								if (groupIndex >= 0 && groupIndex < m_process.groupCount)
								{
									m_process.FixupGroupPageCounts(piece.m_instanceID - 1, -1, true);
									m_process.FixupGroupPageCounts(piece.m_instanceID - 1, groupIndex, false);
								}
							}
						}

						// A committed group header becomes the running repeat reference for its
						// group.
						if( piece.m_sectType == SectionType.GroupHeader )
						{
							// if this is a group header then we may need to 
							// update our repeat reference for the group
							if( m_runningRepeatRefs.Length != 0 )
							{
								m_runningRepeatRefs[ section.m_groupIndex ] = piece;
							}

							if( m_process.groupPageCounters != null )
							{
								// Only a fresh header, neither a repeat copy nor a continuation
								// part, starts its group's page counter at the current running
								// page number.
								if( !piece.bRepeatPiece && piece.m_splitStart == 0 )
								{
									m_process.groupPageCounters[ piece.pSection.m_groupIndex ] = m_process.m_report.GetRunningPageNo();
								}
							}
						}
						// begin commit sub-reports
						if( piece.pSection.HasSubReports() )
						{
							// The piece's snapshot is swapped into the live section for SR_Commit
							// and saved back afterwards, so commit changes stay with the piece
							// while BackupSection keeps the live state for restoring at the end.
							bool resave = false;
							if(piece.m_bSaved)
							{
								BackupSection(section);
								section.RestoreData(piece.m_SectionData);
								resave = true;
							}
							section.SR_Commit( piece.m_instanceID, piece.m_uniqueID, piece.m_splitStart, piece.m_splitStart + piece.m_splitRange, m_page );
							if(resave)
								piece.m_SectionData = section.ResaveData(piece.m_SectionData);
							// The sub-report sections are remembered for a second pass, which runs
							// once the layout list has its final shape.
							subReportsToCommit.Add(section);
							subReportsPosToCommit.Add(i2);
							subReportsInstanceIDToCommit.Add(piece.m_instanceID);
						}
						// Removing at i2 and stepping both i2 and size back keeps the loop on the
						// piece that slid into this slot.
						m_commitList.Add( piece );

						m_layoutList.RemoveAt( i2 );
						piece.m_bCommitted = true;
						i2--;
						size--;
					}
					else
					{
						// The piece stays for the next page, so its piece number starts again from
						// 0.
						piece.m_layoutPieceNo = 0;
					}
				}
			}
			// handle sub-report commits
			if( subReportsToCommit.Count != 0 )
			{
				// For each committed sub-report section, every following piece with the same
				// instance id, starting at the recorded slot, has its sub-report commit reset and
				// takes a fresh snapshot. Any exception ends this pass silently and the remaining
				// entries are not visited.
				try
				{
					int subCount = subReportsInstanceIDToCommit.Count;
					for ( int si = 0; si < subCount; si++ )
					{
						Section subReport = (Section)subReportsToCommit[ si ];
						uint execID = (uint)subReportsInstanceIDToCommit[ si ];
						int listCount = m_layoutList.Count;
						int i2 = (int)subReportsPosToCommit[ si ];
						for ( int i = i2; i < listCount; ++i )
						{
							CPiece piece2 = GetItem( i );
							if( piece2.m_instanceID != execID )
								break;
							subReport.SR_ResetCommit( piece2.m_instanceID, piece2.m_uniqueID, m_page );
							piece2.m_SectionData = subReport.BackupData();
						}
					}
				}
				catch( Exception )
				{
				}
			}

			// get all group footers fixed up properly
			m_process.FixupGroupPageCounts( 0x70000000, -1, true );

			// Page totals are settled for the committed content, then the aggregator's page totals
			// are reset for the next page.
			m_process.FixUpPageTotals();
			m_process.m_aggregator.ResetPageTotals();

			CopyRunningRefsToRefs();

			// The dirty flag is cleared only after the live sections are restored; the position is
			// already zero, so the next ReLayout still starts its cursor from the top.
			m_bCommitState = true;
			RestoreFromBackup();
			m_ld.m_fDirty = false;
		}

		/// <summary>
		/// Only pieces still in the layout list are checked; committed pieces do not count.
		/// </summary>
		public bool ContainDetailSections()
		{
			for(int i = 0; i < m_layoutList.Count; ++i)
			{
				if(GetItem(i).m_sectType == SectionType.Detail)
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when every piece other than a page header or footer is ready for output, which
		/// includes an empty list.
		/// </summary>
		public bool LayoutListIsEmpty()
		{
			for(int size = GetListCount(), i = 0; i < size; ++i)
			{
				CPiece piece = GetItem( i );
				
				switch (piece.pSection.Type)
				{
						case SectionType.PageHeader:
						case SectionType.PageFooter:
						continue;
				}
				
				if(!piece.m_bReadyForOutput)
					return false;
			}
			return true;
		}

		public int GetListCount()
		{
			return( m_layoutList.Count );
		}

		public CPiece GetItem( int index )
		{
			return( m_layoutList[index] );
		}

		public void AddPiece(CPiece piece)
		{
			m_layoutList.Add(piece);
		}

		/// <summary>
		/// Draws each ready piece of the commit list and removes it; unready pieces stay for a
		/// later call. Returns true when a piece other than a page header or footer had nonzero
		/// height.
		/// </summary>
		public bool OutputLayout()
		{
			int i;
			CPiece piece;
			Section section;
			bool bDidOutput = false;
			m_ld.m_fDirty = true;

			InitSectionBackup();

			int count = m_commitList.Count;
			// graphics used to calculate sizes, not to draw on
			Graphics g = SafeGraphics.CreateReferenceGraphics();
			RegionData outputRegionData = default(RegionData);

			for( i = 0; i < count; ++i )
			{
				piece = (CPiece)m_commitList[i];

				section = piece.pSection;
				// Pieces not yet ready are skipped and stay in the commit list.
				if( piece.m_bReadyForOutput )
				{
					float height = piece.GetPieceHeight();
					if(piece.m_sectType != SectionType.PageHeader && piece.m_sectType != SectionType.PageFooter)
					{
						if(height != 0)
							bDidOutput = true;
					}
					// Pieces already drawn early by ReLayout are only removed here, not drawn
					// twice.
					if(!piece.m_bOutputCompleted)
					{
                        // Example: with destination bottom 1000, left 50 and a footer 60 high, the
                        // output rectangle gets Y = 940 and moves 50 to the right.
                        if (section == m_process.pPageFooterSection)
						{
							// Page footers are offset from bottom, not top
							outputRegionData.outRect = piece.m_renderRect;
							outputRegionData.outRect.Y = m_destRect.Bottom - (piece.m_renderRect.Bottom - piece.m_renderRect.Top);
							outputRegionData.outRect.Height = piece.m_renderRect.Height;
							outputRegionData.outRect.Offset(m_destRect.Left, 0);
						}
						else
						{
							outputRegionData.outRect = piece.m_renderRect;
							outputRegionData.outRect.Offset(m_destRect.Left, m_destRect.Top);
						}

						RectangleF drRect = outputRegionData.outRect;

						// set output location/bounds for reportsections
						outputRegionData.m_page = m_page;

						// Only the slice of the section from drawStartPos to drawEndPos is drawn;
						// a part starting at 200 with range 150 draws 200 to 350.
						outputRegionData.drawStartPos = piece.m_splitStart;
						outputRegionData.drawEndPos = piece.m_splitStart + height;

						// Pieces without bit 1 of m_la set are not drawn, but are still removed
						// from the commit list below.
						if( (piece.m_la & 1) != 0 )
						{
							// The live section is backed up once for the pass, then replaced by
							// this piece's snapshot so drawing uses the state captured at layout
							// time.
							bool needsRestore = false;
							if(piece.m_bSaved)
							{
								BackupSection(section);
								section.RestoreData(piece.m_SectionData);
								needsRestore = true;
							}

							m_process.m_report.SetTOCActiveSection(section);

							// Sections flagged m_bNeedsFixUp are handed to AddFixUp instead of
							// being drawn now.
							if(section.m_bNeedsFixUp)
								m_process.AddFixUp( false, piece, outputRegionData );
							else
							{
								// BeforePrintSection fires for the first slice of a section, and
								// for every slice of one with sub-reports.
								if(piece.m_splitStart == 0 || section.HasSubReports())
									m_process.BeforePrintSection(section, outputRegionData);

								section.Render( m_process.graphicsCache, outputRegionData, DrawingLog );
								// handle potential sub-reports
								if( section.HasSubReports() )
								{
									// The sub-report target is the destination rectangle narrowed
									// to the piece's horizontal extent, starting at the piece's
									// top, with height equal to this slice's range.
									SubRepRenderRec subRec = new SubRepRenderRec();
									subRec.m_execID = piece.m_instanceID;
									subRec.m_execID2 = piece.m_uniqueID;
									subRec.m_page = m_page;
									subRec.m_splitPos = piece.m_splitStart;
									subRec.m_targetRect = m_destRect;
									subRec.m_targetRect.X = outputRegionData.outRect.X;
									subRec.m_targetRect.Width = outputRegionData.outRect.Width;
									subRec.m_targetRect.Y += piece.m_renderRect.Top;
									subRec.m_targetRect.Height = piece.m_splitRange;
									subRec.m_bParentAtStartOfPage = true;
									subRec.m_fromFixUp = false;

									// Clipping to the piece's output rectangle keeps sub-report
									// drawing inside it; the clip is restored right after.
									m_page.SaveClip();
									RectangleF subClip = drRect;
									m_page.IntersectClip(subClip);

									section.SR_Render( subRec );

									m_page.RestoreClip();
								}

								// Only the last part of a split section runs sub-report cleanup
								// and AfterPrintSection, so both happen once per section instance.
								if( piece.m_bLastPiece )
								{
									if( section.HasSubReports() )
										section.SR_Cleanup( piece.m_instanceID );
									m_process.AfterPrintSection( section, outputRegionData );
								}
							}

							// The snapshot is saved again so it keeps any state that drawing
							// changed.
							if( needsRestore )
							{
								piece.m_SectionData = section.ResaveData(piece.m_SectionData);
							}
						}
					}

					// Stepping i and count back keeps the loop on the piece that slid into this
					// slot.
					m_commitList.RemoveAt( i );
					i--;
					count--;
				}
			}
			g.Dispose();

			if(bDidOutput)
				m_bDidOutput = true;
			m_bCommitState = false;
			// Live sections are restored and the next ReLayout starts over from the first unplaced
			// piece.
			RestoreFromBackup();
			ResetIncrementalLayout();

			return bDidOutput;
		}

		internal RectangleF GetDestinationRect()
		{
			return m_destRect;
		}

		internal int GetDetailCountForTotals()
		{
			return m_ld.pageTotalDetailSectionCount;
		}

		/// <summary>
		/// Same as SetSurface except that no relayout is run; the layout becomes dirty only when
		/// the rectangle actually changes.
		/// </summary>
		public void SetSurfaceNoLayout(GrapeCity.QuaveRen.Document.Section.Page page, float left, float top, float right, float bottom)
		{
			m_page = page;
			if(m_destRect.Left != left || m_destRect.Top != top || m_destRect.Right != right || m_destRect.Bottom != bottom)
				m_ld.m_fDirty = true;
			m_destRect = new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The relayout runs at once against the new rectangle; if the rectangle did not change it
		/// continues from the saved position.
		/// </summary>
		public void SetSurface(GrapeCity.QuaveRen.Document.Section.Page page, float left, float top, float right, float bottom)
		{
			if(m_destRect.Left != left || m_destRect.Top != top || m_destRect.Right != right || m_destRect.Bottom != bottom)
			{
				m_ld.m_fDirty = true;
			}

			m_page = page;
			m_destRect = new RectangleF(left, top, right - left, bottom - top);

			ReLayout();
		}

		/// <summary>
		/// Unmarks every layout piece stamped with the given exec id so none of them can be
		/// committed.
		/// </summary>
		public void MarkNotReady( uint execID2OfProcess  )
		{
			for(int size = GetListCount(), i = 0; i < size; ++i)
			{
				CPiece piece = GetItem( i );
				if( piece.m_execID2 == execID2OfProcess )
				{
					piece.m_bReadyForOutput = false;
				}
			}
		}

		/// <summary>
		/// True when nothing except page headers and footers has content left: every such layout
		/// piece is ready with zero range, and no committed piece has nonzero range.
		/// </summary>
		public bool IsEmpty()
		{
			int count = GetListCount();
			int i;
			CPiece piece;
			for( i = 0; i < count; ++i )
			{
				piece = GetItem( i );
				
				switch (piece.pSection.Type)
				{
						case SectionType.PageHeader:
						case SectionType.PageFooter:
						continue;
				}
				
				if( piece.m_splitRange != 0 || !piece.m_bReadyForOutput )
					return( false );
			}

			count = m_commitList.Count;
			for( i = 0; i < count; ++i )
			{
				piece = (CPiece)m_commitList[ i ];
				
				switch (piece.pSection.Type)
				{
						case SectionType.PageHeader:
						case SectionType.PageFooter:
						continue;
				}
				
				if( piece.m_splitRange != 0 )
					return( false );
			}
			return( true );
		}

		public bool IsPageFull()
		{
			return( m_ld.m_bPageIsFull );
		}

		public bool DidWeOutputAnything()
		{
			return( m_bDidOutput );
		}

		/// <summary>
		/// Increments the process's reentry counter, which RestoreFromBackup decrements, and clears
		/// every section's backup so the first BackupSection call in this pass captures the state.
		/// </summary>
		void InitSectionBackup()
		{
			m_process.reentry++;

			int count = m_process.m_sections.Count;
			for( int i = 0; i < count; ++i )
			{
				Section section = m_process.m_sections[i];
				section.m_bBackup = false;
				section.m_backupData = null;
			}
		}

		/// <summary>
		/// Copies element by element into the existing array; both arrays are created together by
		/// AddSection with one slot per group.
		/// </summary>
		void CopyRefsToRunningRefs()
		{
			if( m_repeatRefs == null )
				m_runningRepeatRefs = null;
			else
				m_repeatRefs.CopyTo( m_runningRepeatRefs, 0 );
		}

		void CopyRunningRefsToRefs()
		{
			if( m_runningRepeatRefs == null )
				m_repeatRefs = null;
			else
				m_runningRepeatRefs.CopyTo( m_repeatRefs, 0 );
		}

		void ClearCommitList()
		{
			m_commitList.Clear();
		}

		/// <summary>
		/// The first call in a pass saves the live section. Every layout piece of the same section
		/// without a snapshot also takes one now, before a caller replaces the live state with
		/// another piece's snapshot.
		/// </summary>
		void BackupSection( Section section )
		{
			if(!section.m_bBackup)
			{
				section.m_backupData = section.BackupData();
				section.m_bBackup = true;
			}
			int size = m_layoutList.Count;
			for( int i = 0; i < size; ++i )
			{
				CPiece piece = GetItem( i );
				if( !piece.m_bSaved && section == piece.pSection )
				{
					piece.m_SectionData = piece.pSection.BackupData();
					piece.m_bSaved = true;
				}
			}
		}

		/// <summary>
		/// Restores each section that BackupSection saved during this pass and clears its backup,
		/// closing the bracket opened by InitSectionBackup.
		/// </summary>
		void RestoreFromBackup()
		{
			m_process.reentry--;

			int count = m_process.m_sections.Count;
			for( int i = 0; i < count; ++i )
			{
				Section section = m_process.m_sections[ i ];
				if( section.m_bBackup )
				{
					if( section.m_backupData != null )
					{
						section.RestoreData( section.m_backupData );
						section.m_backupData = null;
					}
					section.m_bBackup = false;
				}
			}
		}

		internal bool IsDirty()
		{
			return m_ld.m_fDirty;
		}

		/// <summary>
		/// Undoes the column flags that ProcessColumnGrpKeepTogether forced, taking each piece's
		/// value from its section again.
		/// </summary>
		internal void ResetRunningNewColumnValues()
		{
			for(int size = GetListCount(), i = 0; i < size; ++i)
				GetItem( i ).m_runningNewColumn = GetItem( i ).pSection.m_newColumn;
		}

		/// <summary>
		/// Places pieces until the page is full. A dirty flag or zero position starts a full pass
		/// that resets the cursor, unmarks pieces from the current exec onward and merges split
		/// parts back together. When ReLayoutItem returns true the list changed and the pass
		/// restarts. Afterwards the page footer is pinned, pieces may be drawn early, and snapshots
		/// are taken.
		/// </summary>
		internal void ReLayout()
		{
			int j;
			int count;
			int stopper;
			CPiece piece;
			Section section;
			// Stays true across restarts, so after the first restart the repeat copies and
			// references are not reset again and leftover pieces are not dropped a second time.
			bool bPageIsFull = false;
			RegionData outputRegionData = default(RegionData);

			InitSectionBackup();

			while(true)
			{
				if( m_ld.m_fDirty )
				{
					m_ld.m_fDirty = false;
					m_ld.m_relayoutPosition = 0;
				}
				if( m_ld.m_relayoutPosition == 0 )
				{
					if(!m_process.IsSubReport())
						g_relayoutCount++;
					if(!bPageIsFull)
						MarkRepeatingPiecesUnused();
					m_spaceUsed = 0;
					m_groupHeaderBottom = 0;
					// Example: a destination 900 high with a footer reserve of 80 leaves 820 for
					// content.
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
					m_ld.bMultiColumn = m_process.IsMultiColumn();
					m_ld.colCount = m_process.nColumns;
					m_ld.colSpacing = m_process.colSpacing;
					m_ld.colDir = m_process.colDir;
					if(!bPageIsFull)
						CopyRefsToRunningRefs();
				}
				count = GetListCount();
				stopper = count;
				if( m_ld.m_relayoutPosition == 0 )
				{
					// stopper becomes the first piece that was not placed in an earlier exec; from
					// there on every piece is unmarked and unstamped. If every piece is older,
					// stopper stays at count and nothing is re-placed.
					for( j = 0; j < count; ++j )
					{
						piece = GetItem( j );
						if( piece.m_execID2 >= m_process.m_execID2 || piece.m_execID2 == EXECID_DEFAULT )
						{
							stopper = j;
							for( ; j < count; ++j )
							{
								GetItem( j ).m_bReadyForOutput = false;
								GetItem( j ).m_execID2 = EXECID_DEFAULT;
							}
							break;
						}
					}

					if( !bPageIsFull )
					{
						for( j = stopper; j < count; ++j )
						{
							piece = GetItem( j );
							// Repeat copies and committed pieces that were not drawn yet are
							// dropped, so the pass starts from the original pieces only.
							if( piece.bRepeatPiece || piece.m_bCommitted )
							{
								if( !piece.m_bOutputCompleted )
								{
									m_layoutList.RemoveAt( j );
									j--;
									count--;
								}
							}
						}
						for( j = stopper; j < count; ++j )
						{
							piece = GetItem( j );
							if( !piece.m_bOutputCompleted && !piece.m_bPageBreak )
							{
								// The range covers everything from the split start to the end of
								// the section: height 500 and split start 300 give 200; a negative
								// range is clamped to 0.
								piece.m_splitRange = piece.m_height - piece.m_splitStart;
								if(piece.m_splitRange < 0.0)
									piece.m_splitRange = 0;
								piece.m_splitPoint = -1;
								// The k-- and k++ cancel, so k stays put while count shrinks with
								// each removal; every following part of the same instance is
								// removed and its last-piece flag is taken over, joining the
								// section back into one piece.
								for( int k = j + 1; k < count; k--, count--, k++ )
								{
									if( GetItem( k ).m_instanceID != piece.m_instanceID )
										break;
									CPiece lp = GetItem(k);
									piece.m_bLastPiece = lp.m_bLastPiece;
									m_layoutList.RemoveAt(k);
								}
								// A ready piece with nothing left to draw is dropped, except a
								// group footer, which is kept.
								if( GetItem( j ).m_bReadyForOutput && GetItem( j ).m_splitRange == 0 && GetItem( j ).m_sectType != SectionType.GroupFooter )
								{
									m_layoutList.RemoveAt( j );
									j--;
									count--;
								}
							}
							if( !piece.m_bOutputCompleted )
							{
								// we only handle splitting on one page all other pages begin at the THEAD.
								piece.m_splitPoint = -1;
							}
							piece.m_bReadyForOutput = false;
						}
					}
				}
				if( m_ld.m_relayoutPosition != 0 )
				{
					stopper = m_ld.m_relayoutPosition;
				}
				bool bTryAgain = false;
				for( j = stopper; j < count; ++j )
				{
					if (m_ld.m_bPageIsFull)
						break;
					// A true result means pieces were inserted or column flags changed, so the
					// whole pass restarts; otherwise the count is refreshed because a split may
					// have inserted a part.
					if (ReLayoutItem(j))
					{
						bPageIsFull = true;
						bTryAgain = true;
						break;
					}
					count = m_layoutList.Count;
				}
				if( !bTryAgain )
					break;
			}

			// The next incremental ReLayout resumes at the piece where this one stopped.
			m_ld.m_relayoutPosition = j;
			if( m_process.pPageFooterSection != null )
			{
				// find the page footer section and do a subreport check
				bool fLayoutPageFooter = false;
				int count2 = 0;
				int pf;
				// Searches backward for the page footer piece, giving up once more than three
				// ready pieces have been passed.
				for (pf = m_layoutList.Count - 1; pf >= 0; pf--)
				{
					piece = GetItem(pf);
					if (piece.pSection == m_process.pPageFooterSection)
					{
						fLayoutPageFooter = true;
						break;
					}
					if (piece.m_bReadyForOutput)
						count2++;
					if (count2 > 3)
						break;
				}

				if (fLayoutPageFooter)
				{
					// The footer is pinned to the bottom at full width: a destination 900 high and
					// a footer 60 high give Y = 840.
					piece = GetItem(pf);
					piece.m_bReadyForOutput = true;
					piece.m_renderRect.X = 0;
					piece.m_renderRect.Width = m_baseWidth;
					piece.m_renderRect.Y = m_destRect.Height - piece.GetPieceHeight();
					piece.m_renderRect.Height = piece.GetPieceHeight();
					section = piece.pSection;
					// Sub-reports still running get their layout queried from the cursor down; for
					// a page-footer-type section the footer's own height is added to the space.
					if (section.SubReportsInProgress())
					{
						SubRepQueryRec subRec= default(SubRepQueryRec);
						subRec.m_execID = piece.m_instanceID;
						subRec.m_execID2 = piece.m_uniqueID;
						subRec.m_page = m_page;
						subRec.m_splitPos = piece.m_splitStart;
						subRec.m_targetRect = m_destRect;
						subRec.m_targetRect.Y += m_ld.ypos;
						subRec.m_targetRect.Height = m_ld.vertAvailSpace;
						if (section.Type == SectionType.PageFooter)
							subRec.m_targetRect.Height += piece.m_height;
						subRec.m_bParentAtStartOfPage = m_ld.bStartOfPage || section.Type == SectionType.PageFooter;
						section.SR_QueryLayout(m_process.m_report, subRec);
					}
				}
			}
			// For colDir 0 the used space is the bottom of the deepest column; otherwise, partway
			// through a row, the current row height is added.
			if( j < count && GetItem( j ).m_bReadyForOutput && (GetItem(j).m_la & 2) != 0)
			{
				// calculate how much space we've used so far
				m_spaceUsed = m_ld.ypos;
				if( m_ld.bInsideColumnArea)
				{
					if( (byte)m_ld.colDir == 0 )
					{
						if( m_ld.maxColumnPos > m_ld.ypos )
							m_spaceUsed = m_ld.maxColumnPos;
					} else if(m_ld.curCol != 0)
					{
						m_spaceUsed += m_ld.maxLineHeight;
					}
				}
			}
			// When processing is unbuffered and not locked, pieces that are already settled are
			// drawn now instead of waiting for OutputLayout.
			if( !m_process.m_bBufferedProcessing && !m_lockProgressiveOutput )
			{
				int counted = 0;
				if (count > 0 && GetItem(0).pSection.Type == SectionType.PageHeader)
					++counted;

				// rs is a stack of group headers seen, keyed by section identity and repeat style;
				// seeing one again truncates the stack back to it, and rson is true when any
				// header on the stack has a repeat style.
				List<KeyValuePair<int, RepeatStyle>> rs = new List<KeyValuePair<int, RepeatStyle>>();
				bool rson = false;
				int counted2;
				for( ; counted < count-1; counted++ )
				{
					piece = GetItem(counted);
					if (piece.m_sectType == SectionType.GroupHeader)
					{
						KeyValuePair<int, RepeatStyle> p = new KeyValuePair<int, RepeatStyle>(piece.pSection.Identity, piece.m_repStyle);
						int index = rs.IndexOf(p);
						if (index != -1)
						{
							rson = false;
							rs.RemoveRange(index, rs.Count - index);
						}
						rs.Add(p);
						if (!rson)
						{
							foreach (var e in rs)
							{
								if (e.Value != RepeatStyle.None)
								{
									rson = true;
									break;
								}
							}
						}
					}
					// The loop stops before the last list piece, and a piece is drawn early only
					// if it has a snapshot, the next piece is ready too and the last list piece
					// has no snapshot yet.
					if( count > counted+1 && piece.m_bReadyForOutput && piece.m_bSaved && GetItem(counted+1).m_bReadyForOutput && !GetItem(count-1).m_bSaved && piece.m_sectType != SectionType.PageHeader && piece.m_sectType != SectionType.PageFooter )
					{
						// Past the first column of a multi-column layout, repeating sections, and
						// details or headers under a repeating header, are held back.
						if( m_ld.curCol != 0 && m_ld.colCount != 1)
						{
							if( piece.pSection.m_repeatStyle != RepeatStyle.None)
								continue;
							if( ((piece.pSection.Type == SectionType.Detail) |
								(piece.pSection.Type == SectionType.GroupHeader)) &&
								rson)
								continue;
						}
						// A group header waits until every outer group header with a repeat style
						// has been drawn earlier in the list.
						if( piece.m_sectType == SectionType.GroupHeader )
						{
							int k;

							for( k = 0; k < piece.pSection.m_groupIndex; ++k )
							{
								Section prevSection = m_process.m_sections[k + m_process.groupHeadersStartPos];
								if( prevSection.m_repeatStyle != RepeatStyle.None )
								{
									int n;
									for( n = 0; n < counted; ++n )
									{
										if( GetItem( n ).pSection == prevSection && GetItem( n ).m_bOutputCompleted )
											break;
									}
									if( n == counted )
										break;
								}
							}
							if( k != piece.pSection.m_groupIndex )
							{
								// there's still a group header above this one that needs to be output first
								continue;
							}
						}
						if( !piece.m_bOutputCompleted && piece.m_bReadyForOutput )
						{
							// restore data for this section after it has been output
							CSectionData backupPiece = null;
							section = piece.pSection;
							
							// back up our data because the following full layout pass
							// would otherwise destroy the state at which we resume output
							backupPiece = section.BackupData();
							// The piece's snapshot is swapped in for drawing; backupPiece puts the
							// live state back afterwards.
							if( piece.m_SectionData != null )
								section.RestoreData( piece.m_SectionData );

							outputRegionData.outRect = piece.m_renderRect;
							RectangleF drRect = outputRegionData.outRect;
							outputRegionData.outRect.Offset(m_destRect.Left, m_destRect.Top);

							// set output location/bounds for reportsections
							outputRegionData.m_page = m_page;
							
							outputRegionData.drawStartPos = piece.m_splitStart;
							outputRegionData.drawEndPos = piece.m_splitStart + piece.GetPieceHeight();

							// The snapshot is saved again before the piece is queued with
							// AddFixUp.
							if( section.m_bNeedsFixUp )
							{
								if(piece.m_SectionData != null)
									piece.m_SectionData = section.ResaveData(piece.m_SectionData);
								m_process.AddFixUp( false, piece, outputRegionData );
							}
							else
							{
								if( (piece.m_la & 1) != 0 )
								{
									m_process.m_report.SetTOCActiveSection(section);
									if(piece.m_splitStart == 0 || section.HasSubReports())
										m_process.BeforePrintSection(section, outputRegionData);
                                    // The aggregator gets the section's index before drawing, so
                                    // page-count values apply at the outermost level.
                                    if (m_process.m_aggregator != null && m_process.m_sections != null)
                                    {
                                        m_process.m_aggregator.ApplyLevel0PageCount(m_process.m_sections.IndexOf(section));
                                    }
									section.Render( m_process.graphicsCache, outputRegionData, DrawingLog );
									// handle potential sub-reports
									if( section.HasSubReports() )
									{
										SubRepRenderRec subRec= default(SubRepRenderRec);
										subRec.m_execID = piece.m_instanceID;
										subRec.m_execID2 = piece.m_uniqueID;
										subRec.m_page = m_page;
										subRec.m_splitPos = piece.m_splitStart;
										subRec.m_targetRect = m_destRect;
										subRec.m_targetRect.X = outputRegionData.outRect.X;
										subRec.m_targetRect.Width = outputRegionData.outRect.Width;
										subRec.m_targetRect.Y += piece.m_renderRect.Top;
										subRec.m_targetRect.Height = piece.m_splitRange;
										subRec.m_bParentAtStartOfPage = true;
										subRec.m_fromFixUp = false;
										m_page.SaveClip();
										RectangleF subClip = piece.m_renderRect;
										subClip.Offset(m_destRect.Left, m_destRect.Top);
										m_page.IntersectClip(subClip);
										section.SR_Render( subRec );
										m_page.RestoreClip();
									}

									if( piece.m_bLastPiece )
									{
										if( section.HasSubReports() )
											section.SR_Cleanup( piece.m_instanceID );
										m_process.AfterPrintSection( section, outputRegionData );
									}
								}
							}
							// Marked drawn, so OutputLayout later only removes it and a relayout
							// treats it as already placed.
							piece.m_bOutputCompleted = true;
							if( backupPiece != null )
								section.RestoreData( backupPiece );
						}
					}
				}
				// still need to check this case so we set state properly without DIRTY
				rs.Clear();
				// The second block draws pieces from stopper onward that have no snapshot yet, but
				// only if no earlier piece has an underlay-next section.
				bool ul = false;

				counted2 = 0;
				while(counted2 < stopper)
				{
					if (GetItem(counted2).pSection.m_bUnderlayNext)
					{
						ul = true;
						break;
					}
					++counted2;
				}
				if (!ul)
				{
					rson = false;
					for( counted2 = stopper; counted2 < count; ++counted2 )
					{
						piece = GetItem(counted2);
						if (piece.m_sectType == SectionType.GroupHeader)
						{
							KeyValuePair<int, RepeatStyle> p = new KeyValuePair<int, RepeatStyle>(piece.pSection.Identity, piece.m_repStyle);
							int index = rs.IndexOf(p);
							if (index != -1)
							{
								rson = false;
								rs.RemoveRange(index, rs.Count - index);
							}
							rs.Add(p);
							if (!rson)
							{
								foreach (var e in rs)
								{
									if (e.Value != RepeatStyle.None)
									{
										rson = true;
										break;
									}
								}
							}
						}
						if( piece.m_sectType != SectionType.PageHeader && piece.m_sectType !=SectionType.PageFooter)
						{
							if( m_ld.curCol != 0 && m_ld.colCount != 1)
							{
								if( piece.pSection.m_repeatStyle != RepeatStyle.None)
									continue;
								if( ((piece.pSection.Type == SectionType.Detail) |
									(piece.pSection.Type == SectionType.GroupHeader)) &&
									rson)
									continue;
							}
							// Here repeating sections are also skipped whenever the cursor is past
							// the first column.
							if( piece.pSection.m_repeatStyle != RepeatStyle.None && m_ld.curCol != 0 )
								continue;
							if( piece.m_sectType == SectionType.GroupHeader )
							{
								int k;

								for( k = 0; k < piece.pSection.m_groupIndex; ++k )
								{
									Section prevSection = m_process.m_sections[k + m_process.groupHeadersStartPos];
									if( prevSection.m_repeatStyle != RepeatStyle.None )
									{
										int n;
										for( n = 0; n < counted; ++n )
										{
											if( GetItem( n ).pSection == prevSection && GetItem( n ).m_bOutputCompleted )
												break;
										}
										if( n == counted )
											break;
									}
								}
								if( k != piece.pSection.m_groupIndex )
								{
									// there's still a group header above this one that needs to be output first
									continue;
								}
							}
							// Only pieces without a snapshot are drawn in this block; the first
							// block handled those with one.
							if( !piece.m_bSaved && !piece.m_bOutputCompleted && piece.m_bReadyForOutput)
							{
								section = piece.pSection;

								outputRegionData.outRect = piece.m_renderRect;
								outputRegionData.outRect.Offset(m_destRect.Left, m_destRect.Top);

								// set output location/bounds for reportsections
								outputRegionData.m_page = m_page;
								outputRegionData.drawStartPos = piece.m_splitStart;
								outputRegionData.drawEndPos = piece.m_splitStart + piece.GetPieceHeight();

								if( section.m_bNeedsFixUp )
								{
									m_process.AddFixUp( false, piece, outputRegionData );
								}
								else
								{
									if( (piece.m_la & 1) != 0 )
									{
										m_process.m_report.SetTOCActiveSection(section);
										if(piece.m_splitStart == 0 || section.HasSubReports())
											m_process.BeforePrintSection(section, outputRegionData);
										// A piece with zero range is not drawn, yet its print
										// events and sub-report steps still run.
										if( piece.m_splitRange != 0 )
											section.Render( m_process.graphicsCache, outputRegionData, DrawingLog );
										// handle potential sub-reports
										if( section.HasSubReports() )
										{
											SubRepRenderRec subRec= default(SubRepRenderRec);
											subRec.m_execID = piece.m_instanceID;
											subRec.m_execID2 = piece.m_uniqueID;
											subRec.m_page = m_page;
											subRec.m_splitPos = piece.m_splitStart;
											subRec.m_targetRect = m_destRect;
											subRec.m_targetRect.X = outputRegionData.outRect.X;
											subRec.m_targetRect.Width = outputRegionData.outRect.Width;
											subRec.m_targetRect.Y += piece.m_renderRect.Top;
											subRec.m_targetRect.Height = piece.m_splitRange;
											subRec.m_bParentAtStartOfPage = true;
											subRec.m_fromFixUp = false;
											m_page.SaveClip();
											RectangleF subClip = piece.m_renderRect;
											subClip.Offset(m_destRect.Left, m_destRect.Top);
											m_page.IntersectClip(subClip);
											section.SR_Render( subRec );
											m_page.RestoreClip();
										}

										if( piece.m_bLastPiece )
										{
											if( section.HasSubReports() )
												section.SR_Cleanup( piece.m_instanceID );
											m_process.AfterPrintSection( section, outputRegionData );
										}
									}
								}
								piece.m_bOutputCompleted = true;
								// Later parts of the same instance move down one piece number:
								// parts numbered 1 and 2 become 0 and 1.
								for (int y = counted2 + 1; y < count; ++y)
								{
									if (GetItem(y).m_instanceID != piece.m_instanceID)
										break;
									GetItem(y).m_layoutPieceNo--;
								}
							}
						}
					}
				}
			}
			// We have enough details to determine how much of each page is really filled
			// so that we can determine how much space is available for individual column 
			// headers and footers
			for (j = stopper; j < count; ++j)
			{
				// For each piece from stopper on: ready details that are not repeated are counted
				// for page totals, pieces other than page headers and footers take a snapshot if
				// still undrawn or if they have sub-reports, and underlay-next headers raise
				// m_groupHeaderBottom.
				piece = GetItem(j);
				if ( piece.m_sectType == SectionType.Detail && piece.m_bReadyForOutput && !piece.m_isRepeated )
					m_ld.pageTotalDetailSectionCount++;
				if ( piece.m_sectType !=SectionType.PageHeader && piece.m_sectType !=SectionType.PageFooter)
				{
					if(!piece.m_bSaved)
					{
						if( !piece.m_bOutputCompleted || piece.pSection.HasSubReports() )
						{
							piece.m_SectionData = piece.pSection.BackupData();
							piece.m_bSaved = true;
						}
					}
				}
				if( piece.m_sectType == SectionType.GroupHeader )
				{
					var  gh = piece.pSection as GroupHeader;
					if( gh != null && gh.UnderlayNext && m_groupHeaderBottom < piece.m_renderRect.Bottom )
					{
						// The header's full height from its top is used, reduced into a single
						// page height.
						m_groupHeaderBottom =CalculateGroupHeaderHeight( piece.m_renderRect.Top + piece.m_height, m_destRect );
					}
				}
			}
			RestoreFromBackup();
		}

		/// <summary>
		/// Example with a page 800 high: position 1900 becomes 1100 and then 300, while 800 stays
		/// 800. For a height near zero the result is Math.Min(position, 0), so 0 for any
		/// non-negative position.
		/// </summary>
		internal static float CalculateGroupHeaderHeight(float position, RectangleF destRect)
		{
			// To get empty space to be less than 1 we need to find an offset
			// from the beginning of our page by dividing a current position by 
			// a page height and getting a remainder.
			
			if(destRect.Height < 0.001)
			{
				// if destRect.Height is zero, we can decide that report is
				// single columns and we do not need any precision with
				// empty spaces and offsets
				return Math.Min(position, 0);
			}

			while(position > destRect.Height)
			{
				position -= destRect.Height;
			}            
			
			return position;
		}

		/// <summary>
		/// Forces each unready column-keep-together group header up to maxIndex to start a new
		/// column. The layout becomes dirty and true is returned only if such a change came after
		/// at least one ready group header; changes without one remain but return false.
		/// </summary>
		bool ProcessColumnGrpKeepTogether(int maxIndex)
		{
			int i;
			int countBeforeAdjust = m_layoutList.Count;
			CPiece pPiece;
			int cnt = 0;
			bool bMovedOne = false;
			// cnt counts ready group headers seen so far, including those before the header being
			// forced.
			for( i = 0; i <= maxIndex; ++i )
			{
				pPiece = GetItem( i );
				if( pPiece.m_bReadyForOutput )
				{
					if( pPiece.m_sectType == SectionType.GroupHeader )
						cnt++;
				}
				else
				{
					if( pPiece.m_sectType == SectionType.GroupHeader &&
						pPiece.m_colKeepTogether &&
						!pPiece.m_bOutputCompleted &&
						pPiece.m_runningNewColumn != NewColumn.Before &&
						pPiece.m_runningNewColumn != NewColumn.BeforeAfter)
					{
						// After becomes BeforeAfter so the existing break after the header is
						// kept.
						if( pPiece.m_runningNewColumn == NewColumn.After )
							pPiece.m_runningNewColumn = NewColumn.BeforeAfter;
						else
							pPiece.m_runningNewColumn = NewColumn.Before;
						if( cnt > 0 )
							bMovedOne = true;
					}
				}
			}
			if( bMovedOne )
				m_ld.m_fDirty = true;

			return bMovedOne;
		}

		/// <summary>
		/// Places one piece at the cursor, splitting or moving to the next column as needed. It
		/// returns true only when the list or column flags changed and the caller must restart; a
		/// full page is signalled by setting m_bPageIsFull and returning false. The loop evaluates
		/// the same piece again after a column change.
		/// </summary>
		bool ReLayoutItem(int pieceIndex)
		{
			CPiece ppiece;
			Section section;
			SectionType sectType;
			NewPage newPage;
			NewColumn newColumn;
			bool bKeepTogether;
			GroupKeepTogether grpKeepTogether;
			bool fBlankLine=false;
			float fLineThatRequiredSpace, h;
			bool fSplit;
			bool fTopOfReport;
			bool fSetpos = false;
			// The keep-all count is restored on each loop so counting this header does not repeat
			// when the piece is evaluated again.
			int save_GroupKeepAllCount = m_ld.grpKeepAllCount;
			while( true )
			{
				m_ld.grpKeepAllCount = save_GroupKeepAllCount;
				ppiece = GetItem( pieceIndex );

				section = ppiece.pSection;
				sectType = ppiece.m_sectType;
				newPage = ppiece.m_newPage;
				newColumn = ppiece.m_runningNewColumn;
				bKeepTogether = ppiece.m_bKeepTogether;
				grpKeepTogether = ppiece.m_grpKeepTogether;

				// Repeat headers were inserted at the top of the page, so the caller must restart
				// the pass.
				if( ProcessPageRepeatGH() )
					return( true );

				if( sectType == SectionType.GroupHeader )
				{
					if( !ppiece.bRepeatPiece || ( m_ld.curCol == 0 && m_ld.bStartOfPage ) )
					{
						if( (byte)grpKeepTogether != 0 && !m_ld.bStartOfPage )
						{
							if( grpKeepTogether == GroupKeepTogether.FirstDetail )
								m_ld.bGrpKeepFirst = true;
							else
							{
								// The header counts only when it begins here: visible with split
								// start -1, or split start 0.
								if( ( section.IsVisible() && ppiece.m_splitStart == -1.0f ) || ppiece.m_splitStart == 0.0f )
								{
									m_ld.grpKeepAllCount++;
									if( ppiece.m_colKeepTogether )
										m_ld.colGrpKeepAllCount++;
								}
							}
						}
						else
						{
							// Once a keep-all group is open, even nested headers without the
							// setting are counted.
							if( m_ld.grpKeepAllCount > 0 )
							{
								if( ( section.IsVisible() && ppiece.m_splitStart == -1.0f ) || ppiece.m_splitStart == 0.0f )
								{
									m_ld.grpKeepAllCount++;
									if( ppiece.m_colKeepTogether )
										m_ld.colGrpKeepAllCount++;
								}
							}
						}
					}
				}
				switch (sectType)
				{
						case SectionType.PageHeader:
						case SectionType.PageFooter:
						break;
						
						default:
						// begin handling NewPage and NewColumn SectionNewPage and SectionNewColumn
						if( ppiece.m_splitStart == 0 )
						{
							// Page and column breaks apply only where a piece begins, not to
							// continuation parts.
							if( newPage == NewPage.Before ||
								newPage == NewPage.BeforeAfter )
							{
								// A break before the piece on a page that already has content ends
								// the page.
								if( !ppiece.bRepeatPiece && ( !m_ld.bStartOfPage ) )
								{
									m_ld.m_bPageIsFull = true;
									return(false);
								}
							}

							if( m_ld.bMultiColumn )
							{
								if( newColumn == NewColumn.Before ||
									newColumn == NewColumn.BeforeAfter )
								{
									if( !m_ld.bStartOfColumn )
									{
										if( m_ld.bMultiColumn && !m_ld.bInsideColumnArea )
										{
											if( sectType == SectionType.Detail ||
												( ( sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter )
												&& ppiece.m_bColumnLayout ) )
											{
												m_ld.bInsideColumnArea = true;
												m_ld.yColumnStart = m_ld.ypos;
												m_ld.maxColumnPos = m_ld.ypos;
												m_ld.maxLineHeight = 0;
												m_ld.curCol = 0;
											}
										}
										// With colDir 0 the cursor moves to the next column if the
										// current one has content; in the last column the page
										// ends instead.
										if( (byte)m_ld.colDir == 0 )
										{
											if(  m_ld.ypos != m_ld.yColumnStart )
											{
												if( m_ld.curCol == (m_ld.colCount - 1) )
												{
													m_ld.m_bPageIsFull = true;
													return(false);
												}

												m_ld.curCol++;
												m_ld.bStartOfColumn = true;
												if( m_ld.ypos > m_ld.maxColumnPos )
													m_ld.maxColumnPos = m_ld.ypos;
												// The column's used height is given back: with
												// yColumnStart 100, ypos 400 and 500 available, the
												// cursor returns to 100 with 800 available.
												m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
												m_ld.ypos = m_ld.yColumnStart;

												ProcessColRepeatGH(pieceIndex);
												if( m_ld.colGrpKeepAllCount != 0 )
												{
													bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
													if( fIn )
														return( true );
												}
												continue;
											}
										}
										else
										{
											// Otherwise the current row is closed and the cursor
											// moves down by the tallest height in that row.
											if( m_ld.curCol != 0 )
											{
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
						}
						// end handling NewPage and NewColumn

						break;
				}

				// A non-column piece ends the column area and the cursor returns to full width.
				if( m_ld.bInsideColumnArea )
				{
					// see if we have run out of column-layout items on the current
					// non-cross-band section, we'll return back to full width mode

					bool needsSwitch = false;
					if( sectType != SectionType.Detail )
					{
						if( sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter )
						{
							if( !ppiece.m_bColumnLayout )
								needsSwitch = true;
						}
						else
							needsSwitch = true;
					}
					if( needsSwitch )
					{
						m_ld.bInsideColumnArea = false;
						if( (byte)m_ld.colDir == 0 )
						{
							// Example: ypos 300, deepest column 550 and 400 available give ypos
							// 550 with 150 available.
							m_ld.vertAvailSpace += (m_ld.ypos - m_ld.maxColumnPos);
							m_ld.ypos = m_ld.maxColumnPos;
							m_ld.curCol = 0;
							m_ld.bStartOfColumn = true;
						}
						else
						{
							if( m_ld.curCol != 0 || m_ld.maxLineHeight != 0 )
							{
								m_ld.vertAvailSpace -= m_ld.maxLineHeight;
								m_ld.ypos += m_ld.maxLineHeight;
								m_ld.curCol = 0;
								m_ld.bStartOfColumn = true;
							}
						}
					}
				}

				// -1 means no sub-report query was made for this placement.
				fLineThatRequiredSpace = -1;
				ppiece.m_bSubReportsInProgress = false;
				if( !section.HasSubReports() )
					section.RestartSubReports( m_process.m_report );

				// only query if we're not already done with layout
				if( section.HasSubReports() && !ppiece.m_bOutputCompleted )
				{
					bool restore = false;
					if( ppiece.m_bSaved)
					{
						BackupSection( section );
						section.RestoreData( ppiece.m_SectionData );
						restore = true;
					}
					// Sub-report layout is queried for the space from the cursor down; the change
					// in section height is added to the range, so height and range of 200 become
					// 350 when the section grows to 350.
					if( section.SubReportsNeedLayout() )
					{
						SubRepQueryRec subRec= default(SubRepQueryRec);
						subRec.m_execID = ppiece.m_instanceID;
						subRec.m_execID2 = ppiece.m_uniqueID;
						subRec.m_page = m_page;
						subRec.m_splitPos = ppiece.m_splitStart;
						subRec.m_targetRect = m_destRect;
						subRec.m_targetRect.Y += m_ld.ypos;
						subRec.m_targetRect.Height = m_ld.vertAvailSpace;
						fLineThatRequiredSpace = m_ld.vertAvailSpace;
						subRec.m_bParentAtStartOfPage = m_ld.bStartOfPage;
						section.SR_QueryLayout( m_process.m_report, subRec );
						if( section.HasSubReports() )
						{
							if( section.SubReportsInProgress() )
								ppiece.m_bSubReportsInProgress = true;
						}

						ppiece.m_splitRange += (section.Height - ppiece.m_height);
						ppiece.m_height = section.Height;

						// If the range is still zero while the section extends past the split
						// start, the range covers the rest.
						if( ppiece.m_splitRange == 0 && ppiece.m_height - ppiece.m_splitStart > 0 )
							ppiece.m_splitRange = ppiece.m_height - ppiece.m_splitStart;
					}
					if( restore )
						ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
				}

				float size = ppiece.GetPieceHeight();
				// A keep-together piece that does not fit and is not at the top of the page moves
				// to the next column when it can, or else ends the page.
				if( bKeepTogether )
				{
					if( ( m_ld.colCount == 1 ) ||
						( !m_ld.bStartOfColumn || (byte)m_ld.colDir != 0 || ( !ppiece.m_bColumnLayout && ( sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter || sectType == SectionType.ReportFooter ) ) ) )
					{
						if( !m_ld.bStartOfPage )
						{
							if( size > m_ld.vertAvailSpace || ppiece.m_bSubReportsInProgress )
							{
								if( m_ld.bInsideColumnArea && (byte)m_ld.colDir == 0 &&
									m_ld.curCol != (m_ld.colCount - 1) && m_ld.ypos != m_ld.yColumnStart )
								{
									m_ld.curCol++;
									if( m_ld.ypos > m_ld.maxColumnPos )
										m_ld.maxColumnPos = m_ld.ypos;
									m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
									m_ld.ypos = m_ld.yColumnStart;
									m_ld.bStartOfColumn = true;
									m_ld.bStartOfPage = true;
									if( m_ld.colGrpKeepAllCount != 0 )
									{
										bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
										if( fIn )
											return( true );
									}
									ProcessColRepeatGH(pieceIndex);
									continue;
								}
								m_ld.m_bPageIsFull = true;
								return( false );
							}
						}
					}
				}

				// The first detail, or column-layout group header or footer, opens the column area
				// at the current position.
				if( m_ld.bMultiColumn && !m_ld.bInsideColumnArea )
				{
					if( sectType == SectionType.Detail ||
						( ( sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter )
						&& ppiece.m_bColumnLayout ) )
					{
						m_ld.bInsideColumnArea = true;
						m_ld.yColumnStart = m_ld.ypos;
						m_ld.maxColumnPos = m_ld.ypos;
						m_ld.maxLineHeight = 0;
						m_ld.curCol = 0;
					}
				}

				fSplit = false;
				fTopOfReport = false;
				h = 0;
				// An already drawn piece reuses its split point; nothing is recalculated.
				if( ppiece.m_bOutputCompleted )
				{
					fSplit = ppiece.m_splitPoint != -1 && ppiece.m_height > m_ld.vertAvailSpace;
					fTopOfReport = ppiece.m_height > m_ld.vertAvailSpace && m_ld.bInsideColumnArea;
					h = ppiece.m_splitPoint;
				}
				else if( sectType != SectionType.PageFooter )
				{
					// Splitting is considered when the piece exceeds the space by more than
					// epsilon, has sub-reports in progress, or its section has a break list.
					if( size - m_ld.vertAvailSpace > epsilon ||
						ppiece.m_bSubReportsInProgress ||
						( section.m_breakList != null && section.m_breakList.Count != 0 ) )
					{
						fSetpos = false;
						h = 0;
						section = ppiece.pSection;
						bool restore = false;
						if( ppiece.m_bSaved )
						{
							BackupSection( section );
							section.RestoreData( ppiece.m_SectionData );
							restore = true;
						}

						float pos = ppiece.m_splitStart;
						{
							// h is the split position in section coordinates; the checks below may
							// replace it with -1 or -2 to take the cut path.
							h = section.CalcSplitPoint( pos, m_ld.vertAvailSpace, ref fSetpos );
							if( pos == 0 )
							{
								// force a split if we're at the beginning of the page and we can't split on the next line
								// or nothing will ever fit on the page.
								if( fSetpos && h == 0 && !m_ld.bStartOfPage )
								{
									m_ld.m_bPageIsFull = true;
									return( false );
								}
							}
						}
						bool fSubReportSplit = false;
						// A sub-report split position lying between the split start and h, or any
						// position when h is negative, takes precedence.
						if( ppiece.m_bSubReportsInProgress && section.m_subReportSplitPos != -1 )
						{
							if( ( section.m_subReportSplitPos < h && section.m_subReportSplitPos >= ppiece.m_splitStart)
								|| h < 0 )
							{
								fSubReportSplit = true;
								if( !m_ld.bStartOfPage && section.m_subReportSplitPos == 0 )
								{
									m_ld.m_bPageIsFull = true;
									return( false );
								}
								else if( ( section.m_subReportSplitPos - ppiece.m_splitStart ) > m_ld.vertAvailSpace )
								{
									// Example: split start 100, 300 available and sub-report
									// position 600 give h = 400.
									h = ppiece.m_splitStart + m_ld.vertAvailSpace;
								}
								// we only want to update the split position as long as we can fit on this page
								else if( section.m_subReportSplitPos > ppiece.m_splitStart &&
									( ( section.m_subReportSplitTopOfReport ) || h < 0 ) )
									h = section.m_subReportSplitPos;
							}
						}
						// A split past the section height is dropped when sub-reports have already
						// run.
						if( !fSubReportSplit && h > ppiece.m_height && Math.Abs(h - ppiece.m_height) > epsilon )
						{
							if( section.SubReportReadyExecuted )
								h = -1;
						}
						// A section that cannot grow may not split past its height.
						if( !section.CanGrow && h > ppiece.m_height && Math.Abs(h - ppiece.m_height) > epsilon )
							h = -1;
						// keep us from scaling a full page when we could layout the next line item on the page
						// and pushing the cutoff point to the next page
						if( h > 0 && (m_ld.vertAvailSpace - h) > 2.7777777f &&
							!fSetpos && size > m_destRect.Height )
							h = -2;

						// keep us from splitting a section where we could cutoff at the parent
						if( h > 0 && !ppiece.m_bKeepTogether && !fSetpos)
						{
							// Any result other than -1 turns h into -2, so the cut path below is
							// taken instead.
							float keepup = section.SmartCut( pos + m_ld.vertAvailSpace );
							if( ppiece.m_bSubReportsInProgress && section.m_subReportSplitPos > ppiece.m_splitStart
								&& section.m_subReportSplitTopOfReport && keepup >= h )
								keepup = -1;
							if( keepup != -1 )
								// don't split our subreports if the next line
								// will still fit on the same page
								h = -2;
						}

						// A positive h is used directly as the split point.
						if( h > 0 )
						{
							ppiece.m_splitPoint = h;
							fSplit = true;
						}
						else
						{
							// The cut is clamped to at least the split start; -1 or no progress
							// means no usable cut.
							float ff = section.SmartCut( pos + m_ld.vertAvailSpace );
							if( ff < pos )
								ff = pos;
							if( ff == -1 || ff == pos )
							{
								// Less than EMPTY_SPACE_THRESHOLD left, not at the top of the
								// page, and the piece does not fit: move to the next column or end
								// the page.
								if( m_ld.vertAvailSpace < EMPTY_SPACE_THRESHOLD && 
									!m_ld.bStartOfPage &&
									!m_bParentDoesntWrap && 
									ppiece.GetPieceHeight() > m_ld.vertAvailSpace )
								{
									if( m_ld.bInsideColumnArea && (byte)m_ld.colDir == 0 &&
										m_ld.curCol != (m_ld.colCount - 1) && m_ld.ypos != m_ld.yColumnStart)
									{
										m_ld.curCol++;
										if( m_ld.ypos > m_ld.maxColumnPos )
											m_ld.maxColumnPos = m_ld.ypos;
										m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
										m_ld.ypos = m_ld.yColumnStart;
										m_ld.bStartOfColumn = true;
										ProcessColRepeatGH(pieceIndex);
										if( restore )
											ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
										if( m_ld.colGrpKeepAllCount != 0 )
										{
											bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
											if( fIn )
												return( true );
										}
										continue;
									}
									m_ld.m_bPageIsFull = true;
									if( restore )
										ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
									return( false );
								}
								// Takes what fits: split start 100, height 700 and 250 available
								// give remaining 600, so h = 350. If the rest fits, h stays -1 and
								// no split happens.
								float remaining =  ppiece.m_height - pos;
								h = -1;
								if( remaining > m_ld.vertAvailSpace )
								{
									remaining = m_ld.vertAvailSpace;
									h = pos + remaining;
								}
								if( remaining < 0 )
									remaining = 0;
							}
							else
							{
								// A cut that makes no progress ends the page in the last column
								// with colDir 0, and always in the other direction.
								h = ff;
								if( h == 0 || h - pos == 0 )
								{
									if( (byte)m_ld.colDir == 0 )
									{
										if( m_ld.curCol == (m_ld.colCount - 1) )
										{
											m_ld.m_bPageIsFull = true;
											if( restore )
												ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
											return( false );
										}
									}
									else
									{
										m_ld.m_bPageIsFull = true;
										if( restore )
											ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
										return( false );
									}
								}
							}

							ppiece.m_splitPoint = h;
							// The piece overflows and is split; the page is full unless more
							// columns remain with colDir 0.
							if( size > m_ld.vertAvailSpace )
							{
								if( !m_ld.bInsideColumnArea || (byte)m_ld.colDir != 0 || m_ld.curCol == (m_ld.colCount - 1) )
									m_ld.m_bPageIsFull = true;
								fSplit = true;
							}
						}

						if( fSplit )
						{
							// lay out the subreports again for the reduced space
							if( ppiece.m_splitPoint - ppiece.m_splitStart != fLineThatRequiredSpace && section.HasSubReports() && !ppiece.m_bOutputCompleted && section.SubReportsNeedLayout() )
							{
								// Sub-reports are laid out again for the height actually used,
								// unless that equals the space of the first query.
								SubRepQueryRec subRec= default(SubRepQueryRec);
								subRec.m_execID = ppiece.m_instanceID;
								subRec.m_execID2 = ppiece.m_uniqueID;
								subRec.m_page = m_page;
								subRec.m_splitPos = ppiece.m_splitStart;
								subRec.m_targetRect = m_destRect;
								subRec.m_targetRect.Y += m_ld.ypos;
								subRec.m_targetRect.Height = ppiece.m_splitPoint - ppiece.m_splitStart;
								subRec.m_bParentAtStartOfPage = m_ld.bStartOfPage;
								section.SR_QueryLayout( m_process.m_report, subRec );
								ppiece.m_height = section.Height;
							}
						}
						if( restore )
							ppiece.m_SectionData = section.ResaveData(ppiece.m_SectionData);
					}
				}
				// In a column that is not the last, the first half stays here and the rest goes to
				// a new piece; fTopOfReport makes the cursor move to the next column once this
				// part is placed.
				if( m_ld.bInsideColumnArea && fSplit && m_ld.curCol != m_ld.colCount - 1)
				{
					// Col layout: treat first-half as a new, separate piece.
					// recreate second-half as a new piece that is eligible for Relayout
					fSplit = false;
					fTopOfReport = true;
					if( !ppiece.m_bSaved)
					{
						ppiece.m_SectionData = section.BackupData();
						ppiece.m_bSaved = true;
					}

					if( !ppiece.m_bOutputCompleted)
					{
						CPiece pNewItem = new CPiece();

						// Make copy of the new piece.
						ppiece.CopyData(pNewItem);

						// Make 1st half a new piece and leave the 2nd part to be relayed.
						if( fSetpos )
							ppiece.m_bPageBreak = true;

						// The new part gets the next unique id and piece number: a section 900
						// high cut at 400 leaves this part with range 400 and the new one starting
						// at 400 with range 500.
						pNewItem.m_uniqueID = ppiece.m_uniqueID + 1;
						pNewItem.m_layoutPieceNo = (short)(ppiece.m_layoutPieceNo + 1);
						pNewItem.m_splitPoint = -1;
						pNewItem.m_splitStart = h;
						pNewItem.m_splitRange = ppiece.m_height - h;
						pNewItem.m_bReadyForOutput = false;
						ppiece.m_splitRange = h - ppiece.m_splitStart;
						// Bit 2 makes this part advance the cursor below.
						ppiece.m_la |= 2;

						// copy the last-piece indicator from current to next and then reset it for current.
						pNewItem.m_bLastPiece = ppiece.m_bLastPiece;
						// Only the final part keeps the flag, so sub-report cleanup and
						// AfterPrintSection fire on it alone.
						ppiece.m_bLastPiece = false;

						m_layoutList.Insert( pieceIndex + 1, pNewItem );
					}
				}
				else if( fSplit && !ppiece.m_bOutputCompleted)
				{
					// Split the section.
					// recreate second-half as a new piece that is eligible for Relayout
					CPiece pNewItem = new CPiece();

					// Make copy of the new piece.
					ppiece.CopyData(pNewItem);

					// Make 1st half a new piece and leave the 2nd part to be relayed.
					if( fSetpos )
						ppiece.m_bPageBreak = true;

					pNewItem.m_uniqueID = ppiece.m_uniqueID + 1;
					pNewItem.m_layoutPieceNo = (short)(ppiece.m_layoutPieceNo + 1);
					pNewItem.m_splitPoint = -1;
					pNewItem.m_splitStart = h;
					pNewItem.m_splitRange = ppiece.m_height - h;
					// The remainder is clamped to zero when the cut lies past the section height.
					if( pNewItem.m_splitRange < 0 )
						pNewItem.m_splitRange = 0;
					pNewItem.m_bReadyForOutput = false;
					ppiece.m_splitRange = h - ppiece.m_splitStart;
					ppiece.m_la |= 2;

					// copy the last-piece indicator from current to next and then reset it for current.
					pNewItem.m_bLastPiece = ppiece.m_bLastPiece;
					ppiece.m_bLastPiece = false;

					m_layoutList.Insert( pieceIndex + 1, pNewItem );
				}

				// setting new column layout position

				if( m_ld.bInsideColumnArea )
				{
					// Same geometry as GetLocationX: base width 600, 3 columns and spacing 30 give
					// 180-wide columns starting at 0, 210 and 420.
					float fColWidth = ( m_baseWidth -( m_ld.colCount - 1) * m_ld.colSpacing ) / m_ld.colCount;
					ppiece.m_renderRect.X = ( fColWidth + m_ld.colSpacing ) * m_ld.curCol;
					// The last column runs to the base width, absorbing any rounding.
					if( m_ld.curCol == (m_ld.colCount - 1) )
					{
						ppiece.m_renderRect.Width = m_baseWidth - ppiece.m_renderRect.X;
					}
					else
					{
						ppiece.m_renderRect.Width = fColWidth;
					}
				}
				else
				{
					ppiece.m_renderRect.X = 0;
					ppiece.m_renderRect.Width = m_baseWidth;
				}

				// Print-at-bottom pieces sit flush at the bottom of the space: ypos 200, 600
				// available and height 100 give Y = 700.
				if( ppiece.pSection.m_bPrintAtBottom )
				{
					float sizeToUse;
					if( ppiece.m_splitPoint == -1 )
						sizeToUse = size;
					else
						sizeToUse = ppiece.m_splitPoint - ppiece.m_splitStart;

					ppiece.m_renderRect.Y = m_ld.ypos + m_ld.vertAvailSpace - sizeToUse;
					ppiece.m_renderRect.Height = sizeToUse;
				}
				else
				{
					ppiece.m_renderRect.Y = m_ld.ypos;
					if( ppiece.m_splitPoint == -1 )
						ppiece.m_renderRect.Height = size;
					else
						ppiece.m_renderRect.Height = ppiece.m_splitPoint - ppiece.m_splitStart;
				}

				// The exec stamp is what ReLayout and CommitLayout later compare against the
				// process exec id.
				ppiece.m_execID2 = m_process.m_execID2;

				if( sectType == SectionType.PageFooter )
				{
					// the page footer is not counted as output completed here, otherwise
					// CommitLayout would commit it and the page count would go wrong
					return( false );
				}
				else
				{
					switch (sectType)
					{
							case SectionType.GroupHeader:
							// A group header clears the start-of-column state only if it is not
							// repeating, has no keep-together, no repeat-all style and nonzero
							// height.
							if(!ppiece.m_bRepeating && m_ld.grpKeepAllCount == 0 && !m_ld.bGrpKeepFirst && (byte)ppiece.m_grpKeepTogether == 0 && ((ppiece.m_repStyle & RepeatStyle.All) == 0) && ppiece.GetPieceHeight() != 0 )
								m_ld.bStartOfColumn = false;
							break;
							case SectionType.ReportHeader:
							case SectionType.Detail:
							case SectionType.GroupFooter:
							if( ppiece.GetPieceHeight() != 0 )
								m_ld.bStartOfColumn = false;
							break;
					}
					// The header just placed becomes the running repeat reference for its group.
					if( sectType == SectionType.GroupHeader && m_runningRepeatRefs != null && m_runningRepeatRefs.Length != 0 )
					{
						m_runningRepeatRefs[ section.m_groupIndex ] = ppiece;
					}
					// The cursor advances only for pieces with bit 2 set that do not underlay the
					// next section.
					if( !section.m_bUnderlayNext && ( ppiece.m_la & 2 ) != 0 )
					{
						if( !m_ld.bInsideColumnArea )
						{
							m_ld.ypos += ppiece.GetPieceHeight();
							m_ld.vertAvailSpace -= ppiece.GetPieceHeight();
						}
						else
						{
							if( (byte)m_ld.colDir == 0 )
							{
								m_ld.ypos += ppiece.GetPieceHeight();
								m_ld.vertAvailSpace -= ppiece.GetPieceHeight();
								if( m_ld.ypos > m_ld.maxColumnPos )
									m_ld.maxColumnPos = m_ld.ypos;
								// After a column split with colDir 0 the cursor moves to the next
								// column; in the last column the page ends.
								if(fTopOfReport)
								{
									if( m_ld.curCol == (m_ld.colCount - 1) )
									{
										m_ld.m_bPageIsFull = true;
										return( false );
									}
									m_ld.curCol++;
									m_ld.bStartOfColumn = true;
									m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
									m_ld.ypos = m_ld.yColumnStart;
									if( m_ld.colGrpKeepAllCount != 0 )
									{
										bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
										if( fIn )
											return( true );
									}
									ProcessColRepeatGH(pieceIndex+1);
									// A drawn piece with nothing dirty is evaluated again in the
									// new column.
									if( ppiece.m_bOutputCompleted && !m_ld.m_fDirty )
									{
										continue;
									}
								}
							}
							else
							{
								if( ppiece.GetPieceHeight() > m_ld.maxLineHeight )
									m_ld.maxLineHeight = ppiece.GetPieceHeight();
								// Across the page, a split moves to the next column; passing the
								// last column sets fSplit so the page ends below.
								if( fTopOfReport )
								{
									m_ld.curCol++;
									m_ld.bStartOfColumn = true;
									m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
									m_ld.ypos = m_ld.yColumnStart;
									if( m_ld.curCol == m_ld.colCount )
										fSplit = true;
									if( m_ld.colGrpKeepAllCount != 0 )
									{
										bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
										if( fIn )
											return( true );
									}
									ProcessColRepeatGH(pieceIndex+1);
								}
								else
								{
									m_ld.curCol++;
									m_ld.bStartOfColumn = true;
									m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
									m_ld.ypos = m_ld.yColumnStart;
									// A full row moves the cursor down by its tallest piece: ypos
									// 300 and row height 120 start the next row at 420.
									if( m_ld.curCol == m_ld.colCount )
									{
										m_ld.curCol = 0;
										m_ld.vertAvailSpace -= m_ld.maxLineHeight;
										m_ld.ypos += m_ld.maxLineHeight;
										m_ld.yColumnStart = m_ld.ypos;
										m_ld.maxLineHeight = 0;
										if( m_ld.colGrpKeepAllCount != 0 )
										{
											bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
											if( fIn )
												return( true );
										}
										ProcessColRepeatGH( pieceIndex + 1 );
									}
								}
							}
						}
					}
				}
				break;
			}

			// When fBlankLine is set, every earlier unready piece is released as ready. It is set
			// when no-data fired, at the first detail after a first-detail header with no keep-all
			// group open, and when the keep-all count reaches zero.
			fBlankLine = false;
			if( m_process.m_bDidFireNoData )
				fBlankLine = true;

			if( sectType == SectionType.Detail && m_ld.bGrpKeepFirst )
			{
				m_ld.bGrpKeepFirst = false;
				if( m_ld.grpKeepAllCount == 0 )
					fBlankLine = true;
			}

			// While a keep-together group is open, the piece waits and is released later in one
			// go.
			if( m_ld.grpKeepAllCount == 0 && !m_ld.bGrpKeepFirst)
				ppiece.m_bReadyForOutput = true;
			
			// Across the page, the used space here is the row's top plus its tallest piece.
			if( ppiece.m_bReadyForOutput && ( ppiece.m_la & 2 ) != 0)
			{
				m_spaceUsed = m_ld.ypos;
				if( m_ld.bInsideColumnArea)
				{
					if( (byte)m_ld.colDir == 0 )
					{
						if( m_ld.maxColumnPos > m_ld.ypos )
							m_spaceUsed = m_ld.maxColumnPos;
					} else if (m_ld.curCol != 0)
					{
						m_spaceUsed = m_ld.yColumnStart + m_ld.maxLineHeight;
					}
				}
			}
			// An unsplit group footer closes its keep-all group if the paired header is visible.
			if( sectType == SectionType.GroupFooter && m_ld.grpKeepAllCount > 0 && ppiece.m_splitPoint == -1 )
			{
				// we only need to adjust this here because our control flow structure got convoluted
				int groupHeaderIndex = m_process.groupHeadersStartPos + section.m_groupIndex;
				Section pairedGH = m_process.m_sections[ groupHeaderIndex ];
				if(pairedGH.IsVisible())
				{
					m_ld.grpKeepAllCount--;
					if( pairedGH.m_columnGrpKeepTogether )
						m_ld.colGrpKeepAllCount--;
					if( m_ld.grpKeepAllCount == 0 )
						fBlankLine = true;
				}
			}
			// Hidden footers folded into this piece close groups too; the count is clamped at
			// zero.
			if( ppiece.m_bGroupEndCount != 0 && m_ld.grpKeepAllCount > 0 )
			{
				m_ld.grpKeepAllCount-=ppiece.m_bGroupEndCount;
				if (m_ld.grpKeepAllCount <= 0)
				{
					m_ld.grpKeepAllCount = 0;
					if (ppiece.m_colKeepTogether)
					{
						m_ld.colGrpKeepAllCount = 0;
					}
					fBlankLine = true;
				}
			}
			if( fBlankLine )
			{
				int i;
				// Walks back to the first piece, marking unready pieces ready and counting their
				// details for page totals.
				for( i = pieceIndex; i >= 0; i-- )
				{
					if( !GetItem( i ).m_bReadyForOutput )
					{
						if (GetItem(i).m_sectType == SectionType.Detail)
						m_ld.pageTotalDetailSectionCount++;
						GetItem(i).m_bReadyForOutput = true;
					}
				}
				if( ppiece.m_bReadyForOutput )
				{
					m_spaceUsed = m_ld.ypos;
					if( m_ld.bInsideColumnArea)
					{
						if( (byte)m_ld.colDir == 0 )
						{
							if( m_ld.maxColumnPos > m_ld.ypos )
								m_spaceUsed = m_ld.maxColumnPos;
						} else if (m_ld.curCol != 0)
						{
							m_spaceUsed += m_ld.maxLineHeight;
						}
					}
				}
			}
			// The top-of-page state ends once real content is placed; group headers that repeat on
			// the page do not end it.
			switch (sectType)
			{
					case SectionType.GroupHeader:
					if(!ppiece.m_bRepeating && m_ld.grpKeepAllCount == 0 && !m_ld.bGrpKeepFirst && (byte)ppiece.m_grpKeepTogether == 0 && ((ppiece.m_repStyle & RepeatStyle.OnPage) == 0) && ((ppiece.m_repStyle & RepeatStyle.OnPageIncludeNoDetail) == 0) && ppiece.GetPieceHeight() != 0 )
						m_ld.bStartOfPage = false;
					break;
					case SectionType.ReportHeader:
					case SectionType.Detail:
					if( ppiece.GetPieceHeight() != 0 )
						m_ld.bStartOfPage = false;
					break;
					case SectionType.GroupFooter:
					case SectionType.ReportFooter:
					if( ppiece.GetPieceHeight() != 0 )
						m_ld.bStartOfPage = false;
					break;
			}

			// A piece without bit 2 that exhausts the space moves to the next column or row, or
			// ends the page outside a column area.
			if( m_ld.vertAvailSpace == 0 && ( ppiece.m_la & 2 ) == 0)
			{
				if( m_ld.bInsideColumnArea)
				{
					if( (byte)m_ld.colDir == 0 )
					{
						if( m_ld.curCol == (m_ld.colCount - 1) )
						{
							m_ld.m_bPageIsFull = true;
							return( false );
						}

						m_ld.curCol++;
						m_ld.bStartOfColumn = true;
						if( m_ld.ypos > m_ld.maxColumnPos )
							m_ld.maxColumnPos = m_ld.ypos;
						m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
						m_ld.ypos = m_ld.yColumnStart;
						if( m_ld.colGrpKeepAllCount != 0 )
						{
							bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
							if( fIn )
								return( true );
						}
						ProcessColRepeatGH(pieceIndex+1);
					}
					else
					{
						if( ppiece.GetPieceHeight() > m_ld.maxLineHeight )
							m_ld.maxLineHeight = ppiece.GetPieceHeight();
						// The space is already known to be zero here, so this branch always ends
						// the page.
						if( m_ld.vertAvailSpace == 0 )
						{
							m_ld.m_bPageIsFull = true;
							return( false );
						}

						m_ld.curCol++;
						m_ld.bStartOfColumn = true;
						m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
						m_ld.ypos = m_ld.yColumnStart;
						if( m_ld.curCol == m_ld.colCount )
						{
							m_ld.curCol = 0;
							m_ld.vertAvailSpace -= m_ld.maxLineHeight;
							m_ld.ypos += m_ld.maxLineHeight;
							m_ld.yColumnStart = m_ld.ypos;
							m_ld.maxLineHeight = 0;
						}
						if( m_ld.colGrpKeepAllCount != 0 )
						{
							bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
							if( fIn )
								return( true );
						}
						ProcessColRepeatGH(pieceIndex+1);
					}
				}
				else
				{
					m_ld.m_bPageIsFull = true;
					return( false );
				}
			}
			// The page is full when space ran out in a single column, across the page or in the
			// last column, or when a split is pending.
			if( (m_ld.vertAvailSpace <= 0 && (!m_ld.bMultiColumn || (byte)m_ld.colDir != 0 || m_ld.curCol == (m_ld.colCount - 1)) )
				|| fSplit )
			{
				m_ld.m_bPageIsFull = true;
				return( false );
			}

			// Set on a part split where CalcSplitPoint reported fSetpos.
			if( ppiece.m_bPageBreak )
			{
				m_ld.m_bPageIsFull = true;
				return( false );
			}

			switch (sectType)
			{
					case SectionType.PageHeader:
					case SectionType.PageFooter:
					break;
					
					default:
					// begin handling NewPage and NewColumn SectionNewPage and SectionNewColumn
					bool bAllocated = ppiece.m_splitStart + ppiece.m_splitRange >= ppiece.m_height - 0.001;
					// In a multi-column layout a piece split across columns does not count as
					// reaching the end.
					if( m_ld.colCount > 1 )
					{
						if( fTopOfReport )
							bAllocated = false;
					}

					if( bAllocated )
					{
						// A break after the piece, or a print-at-bottom section other than the
						// report footer, ends the page, unless this is a repeating group header at
						// the top of the page.
						if( sectType != SectionType.GroupHeader || (byte)ppiece.m_repStyle == 0 || !m_ld.bStartOfPage)
						{
							if( newPage == NewPage.After ||
								newPage == NewPage.BeforeAfter )
							{
								m_ld.m_bPageIsFull = true;
								return( false );
							}
							else if( ppiece.pSection.m_bPrintAtBottom && ppiece.GetPieceHeight() != 0 && sectType != SectionType.ReportFooter )
							{
								m_ld.m_bPageIsFull = true;
								return( false );
							}
						}
						// A column break after the piece, or a print-at-bottom section, moves the
						// cursor to the next column or row.
						if( newColumn == NewColumn.After ||
							newColumn == NewColumn.BeforeAfter ||
							(
							ppiece.pSection.m_bPrintAtBottom &&
							sectType != SectionType.ReportFooter))
						{
							if( ( ppiece.m_la & 2 ) != 0 )
							{
								if( sectType != SectionType.GroupHeader || (byte)ppiece.m_repStyle == 0 || !m_ld.bStartOfPage)
								{
									if( (byte)m_ld.colDir == 0 )
									{
										if( m_ld.ypos != m_ld.yColumnStart )
										{
											if( m_ld.curCol == (m_ld.colCount - 1) )
											{
												m_ld.m_bPageIsFull = true;
												return( false );
											}

											m_ld.curCol++;
											m_ld.bStartOfColumn = true;
											if( m_ld.ypos > m_ld.maxColumnPos )
												m_ld.maxColumnPos = m_ld.ypos;
											m_ld.vertAvailSpace += (m_ld.ypos - m_ld.yColumnStart);
											m_ld.ypos = m_ld.yColumnStart;
											if( m_ld.colGrpKeepAllCount != 0 )
											{
												bool fIn = ProcessColumnGrpKeepTogether( pieceIndex );
												if( fIn )
													return( true );
											}
											ProcessColRepeatGH(pieceIndex+1);
										}
									}
									else
									{
										if( m_ld.curCol != 0 )
										{
											m_ld.curCol = 0;
											m_ld.vertAvailSpace -= m_ld.maxLineHeight;
											m_ld.ypos += m_ld.maxLineHeight;
											m_ld.yColumnStart = m_ld.ypos;
											m_ld.maxLineHeight = 0;
											ProcessColRepeatGH(pieceIndex+1);
										}
									}
								}
							}
						}
					}
					// end handling NewPage and NewColumn
					break;
			}
			return( false );
		}

		/// <summary>
		/// Lets GetRepeatingPiece hand out each cached copy once again in the new pass.
		/// </summary>
		void MarkRepeatingPiecesUnused()
		{
			int count = m_repeatingItems.Count;
			for( int i = 0; i < count; ++i )
				((RepPiece)m_repeatingItems[ i ]).m_bUsed = false;
		}

		/// <summary>
		/// Inserts repeat copies of group headers after the leading page header. Only groups up to
		/// the first group footer are considered, and a header is skipped when the page already
		/// begins with that group's header. Returns true if any visible copy was inserted.
		/// </summary>
		bool ProcessPageRepeatGH()
		{
			int i;
			int j;
			int rf;
			int current = m_layoutList.Count;
			bool fAnyChange = false;
			
			if( m_repeatRefs == null || m_repeatRefs.Length == 0 )
				return( false );

			int maxRepeatStyleGroupFooterIndex = m_process.groupCount;

			// Skips the leading page header and any None pieces to find where content starts.
			i = 0;
			CPiece piece;
			while( i < current )
			{
				piece = GetItem( i );
				if( piece.m_sectType == SectionType.PageHeader || piece.m_sectType == SectionType.None )
				{
					i++;
					continue;
				}
				break;
			}
			bool fDetailFound = false;
			for( j = i; j < current; ++j )
			{
				if( GetItem( j ).m_sectType == SectionType.GroupFooter )
				{
					// A group footer limits repetition to its own group and the ones outside it: a
					// footer of group 1 allows groups 0 and 1.
					maxRepeatStyleGroupFooterIndex = GetItem( j ).pSection.m_groupIndex + 1;
					break;
				}
				else if( GetItem( j ).m_sectType == SectionType.Detail )
				{
					fDetailFound=true;
					break;
				}
			}
			// One flag per group marks which headers get a copy.
			bool[] abRepeatUsed = new bool[ m_process.groupCount ];
			for( j = 0; j < m_process.groupCount; ++j )
				abRepeatUsed[ j ] = false;
			for( j = 0; j < maxRepeatStyleGroupFooterIndex; ++j )
			{
				bool atpos = false;
				CPiece pCurRepeatedHeader = m_repeatRefs[ j ];
				if(pCurRepeatedHeader != null)
				{
					if( pCurRepeatedHeader.m_repStyle == RepeatStyle.OnPageIncludeNoDetail || fDetailFound )
					{
						if( pCurRepeatedHeader.m_repStyle != RepeatStyle.None )
						{
							// Without any detail, a header with this style repeats only when a
							// header or footer of its group or an inner one has nonzero height
							// before the first such footer.
							if( pCurRepeatedHeader.m_repStyle == RepeatStyle.OnPageIncludeNoDetail && !fDetailFound )
							{ 
								for( int tzf = i; tzf < current; ++tzf )
								{
									CPiece feet = GetItem( tzf );
									if( feet.pSection.m_groupIndex >= j )
									{
										if( feet.m_sectType == SectionType.GroupFooter || feet.m_sectType == SectionType.GroupHeader)
										{
											atpos = feet.pSection.Height > 0 ? true : false;
										}	
									}
									if( ( feet.m_sectType == SectionType.GroupFooter && feet.pSection.m_groupIndex >= j ) || atpos )
										break;
								}
								if(!atpos)
									continue;
							}
							abRepeatUsed[ j ] = true;
						}
						// If the leading run of group headers already holds this group's header,
						// no copy is made.
						for( int k = i; k < current; ++k )
						{
							CPiece layoutPiece = GetItem( k );
							if( layoutPiece.m_sectType != SectionType.GroupHeader )
								break;
							if( layoutPiece.pSection.m_groupIndex == j )
							{
								// Non-repeating group was already on page
								abRepeatUsed[ j ] = false;
								break;
							}
						}
					}
				}
			}

			for( j = 0; j < maxRepeatStyleGroupFooterIndex; ++j )
			{
				if( abRepeatUsed[ j ] )
				{
					// found repeating group header
					// first find the place to put it			
					for( rf = i; rf < current; ++rf )
					{
						// Ignore Other items in the list
						int cwy = GetItem( rf ).pSection.m_groupIndex;
						// The copy goes after the leading run of group headers whose index is at
						// most j.
						if( GetItem( rf ).m_sectType != SectionType.GroupHeader || cwy > j )
							break;
					}
					CPiece pCurRepeatedHeader = m_repeatRefs[ j ];
					if(pCurRepeatedHeader != null)
					{
						// The copy is cached and formatted once, and is inserted only if its
						// section is visible.
						CPiece repeater = GetRepeatingPiece( m_process, pCurRepeatedHeader );
						repeater.bRepeatPiece = true;
						if( repeater.pSection.Visible)
						{
							m_layoutList.Insert( rf, repeater );
							m_ld.m_fDirty = true;
							fAnyChange = true;
						}
						current++;
					}
				}
			}
			return( fAnyChange );
		}

		/// <summary>
		/// Inserts copies of headers that repeat on each column before the piece at layoutIndex.
		/// Only headers, details, and group footers below a computed section index qualify; before
		/// a header only outer groups repeat. Callers in this file ignore the result.
		/// </summary>
		bool ProcessColRepeatGH( int layoutIndex )
		{
			int current = layoutIndex;
			CPiece piece;
			
			if( m_runningRepeatRefs == null || m_runningRepeatRefs.Length == 0 )
				return( false );

			int maxRepeatStyleGroupFooterIndex = m_process.groupCount;

			if( layoutIndex < m_layoutList.Count )
			{
				int j;
				// j becomes the first group whose running reference has a repeat style, or
				// groupCount if none.
				for( j = 0; j < maxRepeatStyleGroupFooterIndex; ++j )
				{
					CPiece pPage = m_runningRepeatRefs[ j ];
					if( pPage != null && pPage.m_repStyle != RepeatStyle.None)
						break;
				}

				piece = GetItem( layoutIndex );
				if( piece.m_sectType != SectionType.GroupHeader &&
					GetItem(current).m_sectType != SectionType.Detail )
				{
					bool bKeepGoing = false;
					if( piece.m_sectType == SectionType.GroupFooter && j != maxRepeatStyleGroupFooterIndex )
					{
						// there are some things from page that should be on col/col bottom
						int temp = (2 * m_process.groupCount) - j;
						if( m_process.m_sections.IndexOf( piece.pSection) < temp)
							bKeepGoing = true;
					}
					
					if( !bKeepGoing )
						return( false );
				}

				piece = GetItem( current );
				// Before a group header only groups outside it repeat; before the outermost header
				// nothing does.
				if( piece.m_sectType == SectionType.GroupHeader )
				{
					maxRepeatStyleGroupFooterIndex = piece.pSection.m_groupIndex;
					if( maxRepeatStyleGroupFooterIndex == 0 )
						return( false );
				}
			}

			for( int j = 0; j < maxRepeatStyleGroupFooterIndex; ++j )
			{
				CPiece pCurRepeatedHeader = m_runningRepeatRefs[ j ];
				if( pCurRepeatedHeader != null )
				{
					if( ( pCurRepeatedHeader.m_repStyle & RepeatStyle.OnColumn ) != 0 )
					{
						CPiece repeater = GetRepeatingPiece( m_process, pCurRepeatedHeader );

						if( repeater != null )
						{
							if( ( repeater.m_repStyle & RepeatStyle.OnColumn ) != 0 )
							{
								// A fresh piece is inserted each time, so the same cached copy can
								// appear in several columns.
								CPiece insertion = new CPiece();

								repeater.CopyData(insertion);
								// this is only ever used here
								insertion.bRepeatPiece = true;
								insertion.m_bLastPiece = repeater.m_bLastPiece;
								m_layoutList.Insert( current, insertion );
								current++;

								m_ld.m_fDirty = true;
							}
								 
						}
					}
				}
			}
			if( m_ld.m_fDirty )
				return( true );
			return( false );
		}

		/// <summary>
		/// Hands out an unused cached copy made from the same reference piece; otherwise builds
		/// one, formats its section while flagged as repeating, snapshots it, and returns the live
		/// section to its prior state. The counter is one more than the last matching entry's.
		/// </summary>
		CPiece GetRepeatingPiece( ProcessReport process, CPiece pRef )
		{
			int count, i;
			int autoCnt = 0;
			RepPiece repPiece;

			for( count = m_repeatingItems.Count, i = 0; i < count; ++i )
			{
				repPiece = (RepPiece)m_repeatingItems[i];
				if( repPiece.m_pReference == pRef && repPiece.m_pReference.m_instanceID == pRef.m_instanceID )
				{
					autoCnt = repPiece.m_autoCount;
					if( !repPiece.m_bUsed )
					{
						repPiece.m_bUsed=true;
						return( repPiece.m_pItem );
					}
				}
			}

			repPiece = new RepPiece();
			repPiece.m_pReference = pRef;
			repPiece.m_autoCount = autoCnt + 1;
			repPiece.m_bUsed = true;

			CPiece newPiece = new CPiece();

			pRef.CopyData( newPiece );

			newPiece.bRepeatPiece = true;
			if ((byte)newPiece.m_runningNewColumn == 0)
				newPiece.m_runningNewColumn = NewColumn.Before;
			newPiece.m_bLastPiece = pRef.m_bLastPiece;
			newPiece.m_bOutputCompleted = false;

			repPiece.m_pItem = newPiece;

			// The live section is saved first so it can be restored after formatting.
			BackupSection(newPiece.pSection);
			CSectionData section;
			section = newPiece.pSection.BackupData();
			// The reference's own snapshot is loaded into the section and saved again, and the
			// copy drops the shared snapshot before taking its own below.
			if( newPiece.m_bSaved)
			{
				newPiece.pSection.RestoreData( newPiece.m_SectionData );
				pRef.m_SectionData = newPiece.pSection.BackupData();
				newPiece.m_SectionData = null;
			}
			// Formatting runs with the repeating flag set, then the height, range and snapshot are
			// taken from the result.
			newPiece.pSection.m_bIsRepeating = true;
			m_process.FormatSection( newPiece.pSection );
			m_process.m_aggregator.ApplyLevel0PageCount( m_process.m_sections.IndexOf( newPiece.pSection ) );
			newPiece.m_height = newPiece.pSection.Height;
			newPiece.m_splitRange = newPiece.m_height;
			newPiece.m_splitPoint = -1;
			newPiece.m_SectionData = newPiece.pSection.BackupData();
			newPiece.m_bSaved = true;
			newPiece.pSection.m_bIsRepeating = false;
			m_repeatingItems.Add( repPiece );
			if( newPiece.pSection.m_bNeedsFixUp )
			{
				m_process.AddFixUp( true, repPiece.m_pItem, default(RegionData) );
			}
			// The live section goes back to the state captured before formatting.
			newPiece.pSection.RestoreData( section );
			
			return( repPiece.m_pItem );
		}

		internal void AddSection( Section section )
		{
			AddSection( section, -1 );
		}

		/// <summary>
		/// Bumps the instance id even for hidden sections. A hidden detail or group footer only
		/// adjusts the previous piece; a visible section becomes a new piece that is inserted and
		/// triggers a relayout.
		/// </summary>
		internal void AddSection( Section section, int insPos )
		{
			m_process.m_instanceID++;
			CPiece piece;
			SectionType type;

			if( !section.Visible )
			{
				// If there are sub-reports on a hidden detail section, we still have to
				// account for it on the previous piece
				if( section.Type == SectionType.Detail )
				{
					// A hidden detail increments m_unqueueCount on the last piece.
					int current = m_layoutList.Count;
					if( current != 0 )
						GetItem( current-1 ).m_unqueueCount++;
				} else if (section.Type == SectionType.GroupFooter)
				{
					// A hidden footer whose header is visible adds to the last piece's group-end
					// count, which closes keep-all groups and updates page counts later.
					int current = m_layoutList.Count;
					if (current != 0)
					{
						int headerIndex = m_process.groupHeadersStartPos + section.m_groupIndex;
						if (m_process.m_sections[headerIndex].IsVisible())
						{
							GetItem(current - 1).m_bGroupEndCount++;
							m_ld.m_fDirty = true;
						}
					}
				}
				return;
			}

			m_bDidOutput = true;
			
			SpaceLeft();
			piece = new CPiece();

			// The new piece is unplaced until ReLayoutItem stamps it.
			piece.m_execID2 = 0xffffffff;
			piece.pSection = section;
			// note we use the actual height of the section, including the top and bottom margins here
			piece.m_height = section.Height;

			piece.m_splitPoint = -1;
			piece.m_splitStart = 0;
			piece.m_splitRange = piece.m_height;
			piece.m_uniqueID = 0;
			piece.m_layoutPieceNo = 0;
			piece.m_instanceID = m_process.m_instanceID;
			piece.m_la = section.m_layoutAction;
			piece.m_sectType = section.Type;
			piece.m_newPage = section.m_newPage;
			piece.m_runningNewColumn = section.m_newColumn;
			piece.m_bKeepTogether = section.m_bKeepTogether;
			piece.m_grpKeepTogether = section.m_grpKeepTogether;
			piece.m_colKeepTogether = section.m_columnGrpKeepTogether;
			piece.m_bColumnLayout = section.m_bColumnLayout;
			piece.m_repStyle = section.m_repeatStyle;
			piece.m_bRepeating = section.m_bIsRepeating;
			piece.m_isRepeated = section._isRepeated;

			// A pending repeat-to-fill request alters this piece's break flags.
			UpdateSectionNewColumnPageForRepeatToFill(piece);

			type = piece.m_sectType;
			if(type == SectionType.GroupHeader)
			{
				// first one we encounter, set up the references array
				if( m_repeatRefs == null || m_repeatRefs.Length == 0 )
				{
					// Both arrays are created on the first group header, one slot per group.
					m_repeatRefs = new CPiece[ m_process.groupCount ];
					m_runningRepeatRefs = new CPiece[ m_process.groupCount ];
					for( int i = 0; i < m_process.groupCount; ++i )
					{
						m_repeatRefs[ i ] = null;
						m_runningRepeatRefs[ i ] = null;
					}
				}
				// The first header added for each group becomes its repeat reference.
				if( m_repeatRefs[ section.m_groupIndex ] == null )
					m_repeatRefs[ section.m_groupIndex ] = piece;
			}

			if( insPos == -1 )
			{
				// page headers go in front of everything else in the list
				if( type == SectionType.PageHeader )
				{
					// A page header goes after any leading None pieces, replacing a page header
					// already there.
					int i = 0;
					int size = GetListCount();
					for( ; i < size; ++i )
					{
						if( GetItem( i ).m_sectType != SectionType.None )
							break;
					}
					if( i != size && GetItem( i ).m_sectType == SectionType.PageHeader )
					{
						m_layoutList[ i ] = piece;
					}
					else
						m_layoutList.Insert( i == 0 ? 0 : i, piece );
				}
				else
					m_layoutList.Add( piece );
			}
			else
			{
				// insPos counts from after a leading None or page header piece: with a page header
				// first, insPos 2 inserts at index 3.
				type = GetItem( 0 ).m_sectType;
				if( type == SectionType.None || type == SectionType.PageHeader)
					m_layoutList.Insert( 1 + insPos, piece );
				else
					m_layoutList.Insert( insPos, piece );
			}

			// fix up all subreports in FixupList
			if( piece.pSection.m_bNeedsFixUp )
				m_process.AddFixUp( true, piece, default(RegionData) );

			// if the section has subreports and it can't grow and
			// its height is zero - we don't need to do the layout:
			// we don't get empty pixel lines in that case
			if( piece.pSection.HasSubReports() && !piece.pSection.CanGrow && piece.m_height == 0)
				return;

			ReLayout();
		}

		/// <summary>
		/// One-shot: if the flag is set and there is exactly one group, the next piece gets a
		/// forced break, using column flags with several columns and page flags otherwise. Details
		/// and headers break before, footers after, and the flag is then cleared.
		/// </summary>
		void UpdateSectionNewColumnPageForRepeatToFill( CPiece pNewItem )
		{
			if( !m_repeatDetailFilled )
				return;
			
			if( m_process.groupCount != 1 )
				return;
			
			Section section = pNewItem.pSection;
			if( m_process.nColumns > 1 )
			{
				if( section.Type == SectionType.Detail || section.Type == SectionType.GroupHeader )
				{
					if( (byte)section.m_newColumn == 0 )
						pNewItem.m_runningNewColumn = NewColumn.Before;
					else if( section.m_newColumn == NewColumn.After )
						pNewItem.m_runningNewColumn = NewColumn.BeforeAfter;
				}
				else if( section.Type == SectionType.GroupFooter )
				{
					if( (byte)section.m_newColumn == 0 )
						pNewItem.m_runningNewColumn = NewColumn.After;
				}
			}
			else
			{
				if( section.Type == SectionType.Detail || section.Type == SectionType.GroupHeader )
				{
					if( (byte)section.m_newPage == 0 )
						pNewItem.m_newPage = NewPage.Before;
					else if( section.m_newPage == NewPage.After )
						pNewItem.m_newPage = NewPage.BeforeAfter;
				}
				else if( section.Type == SectionType.GroupFooter )
				{
					if( (byte)section.m_newPage == 0 )
						pNewItem.m_newPage = NewPage.After;
				}
			}
			m_repeatDetailFilled = false;
		}

		internal bool IsReportHeaderCompleted()
		{
			return( true );
		}

		/// <summary>
		/// Example: page height 900, reserve 80 and 500 used leave 320.
		/// </summary>
		internal float SpaceLeft()
		{
			return( m_destRect.Height - m_pageFooterReserve - m_spaceUsed);
		}

		/// <summary>
		/// Space under an underlay-next group header counts as used even when the cursor is above
		/// it.
		/// </summary>
		internal float SpaceUsed()
		{
			return ( m_spaceUsed > m_groupHeaderBottom ? m_spaceUsed : m_groupHeaderBottom );
		}

		public void SetDirty( bool flag )
		{
			m_ld.m_fDirty = flag;
		}

		/// <summary>
		/// Writes or reads page size and cursor state, then exchanges the commit list by reference
		/// with pCommitArray. The read order must match the write order exactly.
		/// </summary>
		public void ExchangePerPiece( Stream pStream, ArrayList pItemArray, ArrayList pCommitArray, bool save )
		{
			if( save )
			{
				// The writer and reader are not disposed, so pStream stays open for the caller.
				BinaryWriter bw = new BinaryWriter( pStream );
				bw.Write( m_destRect.X );
				bw.Write( m_destRect.Y );
				bw.Write( m_destRect.Width );
				bw.Write( m_destRect.Height );
				bw.Write( m_baseWidth );
				bw.Write( m_spaceUsed );
				bw.Write( m_bDidOutput );
				bw.Write( m_bStartsAtNewPage );
				bw.Write( m_ld.bGrpKeepFirst );
				bw.Write( m_ld.bInsideColumnArea );
				bw.Write( m_ld.bMultiColumn );
				bw.Write( m_ld.bStartOfColumn );
				bw.Write( m_ld.bStartOfPage );
				bw.Write( m_ld.colAvailSpace );
				bw.Write( m_ld.colCount );
				bw.Write( (int)m_ld.colDir );
				bw.Write( m_ld.colSpacing );
				bw.Write( m_ld.curCol );
				bw.Write( m_ld.grpKeepAllCount );
				bw.Write( m_ld.m_bPageIsFull );
				bw.Write( m_ld.m_fDirty );
				bw.Write( m_ld.m_relayoutPosition );
				bw.Write( m_ld.maxColumnPos );
				bw.Write( m_ld.maxLineHeight );
				bw.Write( m_ld.pageTotalDetailSectionCount );
				bw.Write( m_ld.vertAvailSpace );
				bw.Write( m_ld.yColumnStart );
				bw.Write( m_ld.ypos );
				bw.Write( m_pageFooterReserve );
				bw.Write( m_bCommitState );
				bw.Write( m_lockProgressiveOutput );
			}
			else
			{
				BinaryReader br = new BinaryReader( pStream );
				m_destRect.X = br.ReadSingle();
				m_destRect.Y = br.ReadSingle();
				m_destRect.Width = br.ReadSingle();
				m_destRect.Height = br.ReadSingle();
				m_baseWidth = br.ReadSingle();
				m_spaceUsed = br.ReadSingle();
				m_bDidOutput = br.ReadBoolean();
				m_bStartsAtNewPage = br.ReadBoolean();
				m_ld.bGrpKeepFirst = br.ReadBoolean();
				m_ld.bInsideColumnArea = br.ReadBoolean();
				m_ld.bMultiColumn = br.ReadBoolean();
				m_ld.bStartOfColumn = br.ReadBoolean();
				m_ld.bStartOfPage = br.ReadBoolean();
				m_ld.colAvailSpace = br.ReadSingle();
				m_ld.colCount = br.ReadInt32();
				m_ld.colDir = (ColumnDirection)br.ReadInt32();
				m_ld.colSpacing = br.ReadSingle();
				m_ld.curCol = br.ReadInt32();
				m_ld.grpKeepAllCount = br.ReadInt32();
				m_ld.m_bPageIsFull = br.ReadBoolean();
				m_ld.m_fDirty = br.ReadBoolean();
				m_ld.m_relayoutPosition = br.ReadInt32();
				m_ld.maxColumnPos = br.ReadSingle();
				m_ld.maxLineHeight = br.ReadSingle();
				m_ld.pageTotalDetailSectionCount = br.ReadInt32();
				m_ld.vertAvailSpace = br.ReadSingle();
				m_ld.yColumnStart = br.ReadSingle();
				m_ld.ypos = br.ReadSingle();
				m_pageFooterReserve = br.ReadSingle();
				m_bCommitState = br.ReadBoolean();
				m_lockProgressiveOutput = br.ReadBoolean();
			}

			int listCount;

			if (save)
				listCount = m_commitList.Count;
			else
			{
				// On load the commit list is replaced by the pieces in pCommitArray.
				ClearCommitList();
				listCount = pCommitArray.Count;
			}
			for( int i = 0; i < listCount; ++i )
			{
				CPiece piece;
				if( save )
				{
					piece = (CPiece)m_commitList[ i ];
					pCommitArray.Add( piece );
				}
				else
				{
					piece = (CPiece)pCommitArray[ i ];
					m_commitList.Add( piece );
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Clears and drops the lists and repeat arrays and disposes the drawing log.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(m_commitList != null)
				{
					m_commitList.Clear();
					m_commitList = null;
				}
				if(m_layoutList != null)
				{
					m_layoutList.Clear();
					m_layoutList = null;
				}
				if(m_runningRepeatRefs != null)
				{
					m_runningRepeatRefs = null;
				}
				if(m_repeatRefs != null)
				{
					m_repeatRefs = null;
				}
				if(m_repeatingItems != null)
				{
					m_repeatingItems.Clear();
					m_repeatingItems = null;
				}
				_layoutDrawingLog.Dispose();
			}
		}
		#endregion

		#region Function for LayoutDrawingLog Class

		public void ClearDrawingLog()
		{
			_layoutDrawingLog.Clear();
		}

		#endregion

		//-----------------------------------------------------------------------------
		[SSJsonObject]
		internal class CSectionData : IDisposable
		{
			public object m_savedGroupValue;
			public bool m_bVisible;
			public bool m_bPrintAtBottom;
			public Color m_backColor;

			public bool bFormatCompleted;
			public byte m_layoutAction;

			public bool m_bIsRepeating;
			public bool m_bNeedsFixUp;

			public NewPage m_newPage;
			// added for anchoring
			public float m_Height;

			/// <summary>
			/// Pieces share a snapshot through CopyData, which increments this count; the stream is
			/// disposed only when the count reaches zero.
			/// </summary>
			public int refCount = 1;
			public MemoryStream m_stream;
			#region IDisposable Members
			/// <summary>
			/// Only the first Dispose call on an instance decrements the count.
			/// </summary>
			bool bdisposed;
			/// <summary>
			/// Dispose of this instance
			/// </summary>
			public void Dispose()
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
			protected virtual void Dispose( bool bdisposing )
			{
				if( !bdisposed )
				{
					if( bdisposing )
					{
						--refCount;
						if( refCount == 0 && m_stream != null )
						{
							m_stream.Dispose();
							m_stream = null;
						}
					}
				}
				bdisposed = true;
			}
			#endregion
		}

		//-----------------------------------------------------------------------------
		[SSJsonObject]
		internal class CPiece : IDisposable
		{
			/// <summary>
			/// Whether m_SectionData holds this piece's snapshot of its section.
			/// </summary>
			public bool m_bSaved;
            public CSectionData m_SectionData;

			public bool m_bOutputCompleted;
			public bool m_bCommitted;
			public bool m_bReadyForOutput;

			public Section pSection;
			public uint m_instanceID;
			/// <summary>
			/// Placement relative to the top-left of the destination rectangle.
			/// </summary>
			public RectangleF m_renderRect = RectangleF.Empty;
			public float m_height;
			public bool m_bSubReportsInProgress;

			public SectionType m_sectType;
			public NewPage m_newPage;
			public NewColumn m_runningNewColumn;
			public bool m_bKeepTogether;
			public GroupKeepTogether m_grpKeepTogether;
			public bool m_colKeepTogether;
			public bool m_bColumnLayout;
			public RepeatStyle m_repStyle;
			public bool m_bRepeating;
			public bool bRepeatPiece;
			public bool m_isRepeated;
			public bool m_bPageBreak;
			public byte m_la;
			public int m_unqueueCount;
			public int m_bGroupEndCount;

			public uint m_uniqueID;
			public short m_layoutPieceNo;
			/// <summary>
			/// -1 means no split; otherwise the section position where this part ends.
			/// </summary>
			public float m_splitPoint;
			/// <summary>
			/// Section position where this part begins: a section 900 high split at 400 gives parts
			/// (0, 400) and (400, 500) as start and range.
			/// </summary>
			public float m_splitStart;
			/// <summary>
			/// Height this part draws, returned by GetPieceHeight.
			/// </summary>
			public float m_splitRange;
			/// <summary>
			/// Exec id under which the piece was placed, or EXECID_DEFAULT while unplaced.
			/// </summary>
			public uint m_execID2;
			public bool m_bLastPiece;

			/// <summary>
			/// A new piece counts as the last part and starts unplaced.
			/// </summary>
			public CPiece()
			{
				m_bLastPiece = true;
				m_execID2 = EXECID_DEFAULT;
			}

			private bool disposed;

			/// <summary>
			/// The part's drawn height, not the section's full height.
			/// </summary>
			public float GetPieceHeight()
			{
				return m_splitRange;
			}

			public bool NeedsSplit()
			{
				return m_splitPoint != -1;
			}

			/// <summary>
			/// Copies layout settings and split state and shares the snapshot, raising its count.
			/// The unique id becomes EXECID_DEFAULT, and readiness, committed, render rectangle,
			/// page break, both counts, exec stamp and last-piece flag are not copied, so callers
			/// set what they need.
			/// </summary>
			public void CopyData(CPiece pDest)
			{
				pDest.m_bOutputCompleted = m_bOutputCompleted;
				pDest.m_bSaved = m_bSaved;
				if (m_bSaved && m_SectionData != null)
				{
					pDest.m_SectionData = m_SectionData;
					if(pDest.m_SectionData != null)
						pDest.m_SectionData.refCount++;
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
				pDest.m_uniqueID = EXECID_DEFAULT;
				pDest.m_layoutPieceNo = m_layoutPieceNo;
				pDest.m_splitPoint = m_splitPoint;
				pDest.m_splitStart = m_splitStart;
				pDest.m_splitRange = m_splitRange;

				pDest.m_la = m_la;
			}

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
		};

		//-----------------------------------------------------------------------------
		internal class RepPiece : IDisposable
		{
			/// <summary>
			/// The header piece the copy was made from; matched by reference identity in
			/// GetRepeatingPiece.
			/// </summary>
			public CPiece m_pReference;
			public int m_autoCount;
			/// <summary>
			/// Set when handed out; a full pass clears it so the copy can be used once again.
			/// </summary>
			public bool m_bUsed;
			public CPiece m_pItem;

			private bool disposed;

			public RepPiece()
			{
				m_pReference = null;
				m_pItem = null;
			}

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
		}

		internal struct RegionData
		{
			/// <summary>
			/// Absolute output rectangle on the page.
			/// </summary>
			public RectangleF outRect;
			public Page m_page;
			/// <summary>
			/// drawStartPos and drawEndPos bound the slice of the section to draw, in section
			/// coordinates.
			/// </summary>
			public float drawStartPos;
			public float drawEndPos;
		}

		/// <summary>
		/// Cursor state of one layout pass, reset at the start of each full pass.
		/// </summary>
		private struct RelayoutData
		{
			/// <summary>
			/// Zero-based column under the cursor.
			/// </summary>
			public int curCol;
			public bool bStartOfPage;
			public bool bStartOfColumn;
			public bool bInsideColumnArea;
			public bool bGrpKeepFirst;
			public int grpKeepAllCount;
			public int colGrpKeepAllCount;
			/// <summary>
			/// Top of the current column band, where the next column or row starts.
			/// </summary>
			public float yColumnStart;
			/// <summary>
			/// Bottom of the deepest column so far, used with colDir 0.
			/// </summary>
			public float maxColumnPos;
			/// <summary>
			/// Tallest piece in the current row when filling across the page.
			/// </summary>
			public float maxLineHeight;
			/// <summary>
			/// Cursor position from the top of the destination rectangle.
			/// </summary>
			public float ypos;
			/// <summary>
			/// Height left below the cursor in the current column.
			/// </summary>
			public float vertAvailSpace;
			public float colAvailSpace;
			public int pageTotalDetailSectionCount;
			public bool m_fDirty;
			/// <summary>
			/// Index where incremental relayout resumes; zero means a full pass.
			/// </summary>
			public int m_relayoutPosition;
			public bool m_bPageIsFull;
			public bool bMultiColumn;
			public int colCount;
			public float colSpacing;
			public ColumnDirection colDir;
		}

		/// <summary>
		/// Arguments for querying sub-report layout within a target rectangle.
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
		/// Arguments for drawing sub-reports into a piece's slice of the page.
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
	}
}
