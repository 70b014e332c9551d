/*
 * Lays out report sections on one page surface as an ordered list of LayoutPiece entries, then
 * renders them. AddSection turns each visible section into a piece and normally calls ReLayout.
 * ReLayout walks the pieces with ReLayoutItem, which moves a shared LayoutState cursor (ypos,
 * vertAvailSpace, curCol) down the page and across columns. Along the way it splits pieces that
 * don't fit, inserts repeated group headers and stops when the page is full. CommitLayout moves
 * ready pieces into m_commitList and OutputLayout renders and removes them; unless locked,
 * ReLayout can also render ready pieces early. Each pass opens a scope with InitSectionBackup and
 * closes it with RestoreFromBackup, swapping per-piece section snapshots in and out of the shared
 * Section objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Internal
{
	internal class SectionLayoutEngine : IDisposable
	{
		/// <summary>
		/// Renders every cross-section control into a temporary list, then inserts those items at
		/// the front of the page's canvas. The page must implement ICanvasItemsModifier for the
		/// insert to work.
		/// </summary>
		public void RenderCrossSectionControls(Page page)
		{
			ReportProcess reportOwner = this.m_process;
			var list = new List<CanvasItem>();
			foreach (CrossSectionControl2 ccsControl in reportOwner.m_report.CrossSectionControls)
			{
				ccsControl.Render(page, m_process.m_report.DeviceInfo, m_process.m_report.TextLayout, m_process.m_report.ImageConverterService, _layoutDrawingLog, list);
			}
			var sectionsCollection = page as ICanvasItemsModifier;
			// Inserting at index i keeps the controls in their own order while placing all of them
			// ahead of items already on the page.
			for (int i = 0; i < list.Count; i++)
				sectionsCollection.InsertCanvasItem(i, list[i]);
		}

		/// <summary>
		/// Starts with empty layout and commit lists, zero base width and a default LayoutState;
		/// the drawing log is built over the report's sections.
		/// </summary>
		public SectionLayoutEngine(ReportProcess reportOwner)
		{
			this.m_bDidOutput = false;
			this.m_process = reportOwner;
			this.m_baseWidth = 0f;
			this.m_commitList = new ArrayList();
			this.m_repeatingItems = new ArrayList();
			this.m_layoutList = new List<LayoutPiece>();
			this.m_ld = default(LayoutState);
			_layoutDrawingLog = new SectionDrawingLog(m_process.m_report.Sections);
		}

		internal RectangleF DestRect
		{
			get
			{
				return this.m_destRect;
			}
		}

		public SectionDrawingLog DrawingLog
		{
			get
			{
				return _layoutDrawingLog;
			}
		}

		public void SetBaseWidth(float val)
		{
            // The layout is marked dirty only when the width really changes, so an unchanged value
            // lets the next ReLayout resume at m_relayoutPosition instead of restarting from the
            // first piece.
            if (this.m_baseWidth != val)
			{
				this.m_ld.m_fDirty = true;
			}
			this.m_baseWidth = val;
		}

		public void SetPageFooterReserve(float val)
		{
			// The reserve is subtracted from the vertical space at the start of each full ReLayout
			// pass, so a change must force that restart.
			if (this.m_pageFooterReserve != val)
			{
				this.m_ld.m_fDirty = true;
			}
			this.m_pageFooterReserve = val;
		}

		/// <summary>
		/// While locked, ReLayout skips its early rendering pass and leaves all output to
		/// OutputLayout.
		/// </summary>
		internal void LockProgressiveOutput(bool flag)
		{
			this.m_lockProgressiveOutput = flag;
		}

		public void SetDidOutput(bool flag)
		{
			this.m_bDidOutput = flag;
		}

		public void ResetIncrementalLayout()
		{
			// A position of zero makes the next ReLayout reset the cursor and rescan the list
			// rather than resume incrementally.
			this.m_ld.m_relayoutPosition = 0;
		}

		/// <summary>
		/// Unlike ClearLayout, this also drops the group repeat references and the cache of
		/// repeated header pieces.
		/// </summary>
		public void Clear()
		{
			this.ClearLayout();
			this.m_runningRepeatRefs = null;
			this.m_repeatRefs = null;
			if (this.m_repeatingItems != null)
			{
				this.m_repeatingItems.Clear();
			}
		}

		public void ClearLayout()
		{
			// Resets used space, empties both the layout and the commit lists and marks the layout
			// dirty.
			this.m_spaceUsed = 0f;
			this.m_ld.m_fDirty = true;
			this.m_layoutList.Clear();
			this.ClearCommitList();
		}

		/// <summary>
		/// Un-commits every piece. Pieces still in the layout list also get m_execID2 set back to
		/// EXECID_DEFAULT (uint.MaxValue), so ReLayout treats them as not yet placed by any pass.
		/// </summary>
		public void ResetCommit()
		{
			int listCount = this.GetListCount();
			for (int i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.m_layoutList[i];
				fy.m_bCommitted = false;
				fy.m_execID2 = 4294967295U;
			}
			listCount = this.m_commitList.Count;
			int num = 0;
			while (num < listCount)
			{
				((LayoutPiece)this.m_commitList[num]).m_bCommitted = false;
				num++;
			}
			this.ResetIncrementalLayout();
		}

		internal float GetLayoutDataYPos()
		{
			return this.m_ld.ypos;
		}

		/// <summary>
		/// Gives the left offset of the current column: column width = (baseWidth - (colCount - 1)
		/// * spacing) / colCount, offset = (width + spacing) * curCol. Example: base width 600, 3
		/// columns, spacing 30 gives width 180, so column 2 starts at 420. Uses the process's
		/// page-layout base width, not this engine's own m_baseWidth.
		/// </summary>
		internal float GetLocationX(ReportProcess process)
		{
			float result;
			if (this.m_ld.bInsideColumnArea)
			{
				result = ((process.m_pageLayout.m_baseWidth - (float)(this.m_ld.colCount - 1) * this.m_ld.colSpacing) / (float)this.m_ld.colCount + this.m_ld.colSpacing) * (float)this.m_ld.curCol;
			}
			else
			{
				result = 0f;
			}
			return result;
		}

		/// <summary>
		/// Moves the pieces of the current pass that are ready or already output from the layout
		/// list into m_commitList, and fixes up group page counts, running repeat references, group
		/// page counters and subreport commits as it goes. Pieces from earlier passes are skipped
		/// and a piece stamped with a later pass ends the scan. Pieces of this pass that are not
		/// ready stay in the list with m_layoutPieceNo reset to 0.
		/// </summary>
		public void CommitLayout()
		{
			// The order matters: reset the resume point, mark dirty so the next ReLayout starts
			// over, open a backup scope, copy the repeat references into the running set that this
			// loop updates, and empty the commit list before it is refilled.
			this.ResetIncrementalLayout();
			this.m_ld.m_fDirty = true;
			this.InitSectionBackup();
			this.CopyRefsToRunningRefs();
			this.ClearCommitList();
			List<Section> subReportSections = new List<Section>();
			List<int> subReportPositions = new List<int>();
			List<uint> subReportInstanceIDs = new List<uint>();
			int i;
			int listCount;
			for (listCount = this.GetListCount(), i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				// A piece qualifies if its pass ID equals the process's, or is EXECID_DEFAULT,
				// which is larger than any pass ID.
				if (fy.m_execID2 >= this.m_process.m_execID2)
				{
					if (fy.m_execID2 != 4294967295U && fy.m_execID2 > this.m_process.m_execID2)
					{
						break;
					}
					Section section = fy.pSection;
					// The section state is snapshotted the first time a piece is committed, so
					// later rendering can restore what the section held at layout time.
					if (!fy.m_bSaved)
					{
						fy.m_SectionData = section.BackupData();
						fy.m_bSaved = true;
					}
					if (fy.m_bReadyForOutput || fy.m_bOutputCompleted)
					{
						// For a group footer, counts are first fixed up with group index -1 and
						// the flag set, then for the footer's own group.
						if (fy.m_sectType == SectionType.GroupFooter)
						{
							this.m_process.FixupGroupPageCounts(fy.m_instanceID, -1, true);
							this.m_process.FixupGroupPageCounts(fy.m_instanceID, fy.pSection.m_groupIndex, false);
							// For a print-at-bottom footer of a nested group, each outer group j
							// is checked at section index groupFootersStartPos + 1 - (groupCount -
							// j - 1). Example: groupCount 3, footers starting at 10, j = 0 gives
							// index 9. If any of these is a visible GroupHeader with non-zero
							// height, or the binding layer reports that the group value did not
							// change, the outer groups are left alone; otherwise each outer
							// group's count is fixed up too.
							if (fy.pSection.m_bPrintAtBottom && fy.pSection.m_groupIndex > 0)
							{
								bool flag = false;
								for (int j = 0; j < fy.pSection.m_groupIndex; j++)
								{
									int num = m_process.groupFootersStartPos + 1 - (m_process.groupCount - j - 1);
									if (num >= 0 && num <= m_process.m_sections.Count)
									{
										GroupHeader groupHeader = m_process.m_sections[num] as GroupHeader;
										if ((groupHeader != null && groupHeader.Visible && groupHeader.Height != 0f) || !m_process.m_report.m_bindingLayer.HasGroupValueChanged(m_process.groupHeadersStartPos + j))
										{
											flag = true;
											break;
										}
									}
								}
								if (!flag)
								{
									for (int k = fy.pSection.m_groupIndex - 1; k >= 0; k--)
									{
										this.m_process.FixupGroupPageCounts(fy.m_instanceID, k, false);
									}
								}
							}
						}
						// m_bGroupEndCount counts hidden group footers whose headers are visible,
						// recorded on this piece by AddSection. The group index comes from the
						// piece's section position: past groupFootersStartPos it is groupCount -
						// (index - start) - 1, otherwise groupCount - (start - index). Example:
						// groupCount 3, start 10: index 12 gives 0, index 8 gives 1. Indexes
						// outside 0..groupCount-1 are skipped.
						if (fy.m_bGroupEndCount != 0)
						{
							int num2 = 0;
							while (num2 < fy.m_bGroupEndCount)
							{
								int groupIndex;
                                int index = this.m_process.m_sections.IndexOf(fy.pSection);
								if (index > this.m_process.groupFootersStartPos)
								{
									groupIndex = this.m_process.groupCount - (index - this.m_process.groupFootersStartPos) - 1;
								}
								else
								{
									groupIndex = this.m_process.groupCount - (this.m_process.groupFootersStartPos - index);
								}
								if (groupIndex >= 0 && groupIndex < this.m_process.groupCount)
								{
									this.m_process.FixupGroupPageCounts(fy.m_instanceID - 1U, -1, true);
									this.m_process.FixupGroupPageCounts(fy.m_instanceID - 1U, groupIndex, false);
								}
								num2++;
							}
						}
						if (fy.m_sectType == SectionType.GroupHeader)
						{
                            if (this.m_runningRepeatRefs != null && this.m_runningRepeatRefs.Length != 0)
							{
                                // The committed header becomes the running reference for its
                                // group, which ProcessColRepeatGH copies when headers repeat at
                                // the top of a column.
                                this.m_runningRepeatRefs[section.m_groupIndex] = fy;
							}
							if (this.m_process.groupPageCounters != null)
							{
								// Only the first piece of a header that is not itself a repeat
								// records the running page number at which its group starts.
								if (!fy.bRepeatPiece && fy.m_splitStart == 0f)
								{
									this.m_process.groupPageCounters[fy.pSection.m_groupIndex] = this.m_process.m_report.GetRunningPageNo();
								}
							}
						}
						// For subreport sections, the piece's snapshot is restored while SR_Commit
						// runs and then resaved. The position and instance ID are kept for the
						// reset pass after the loop.
						if (fy.pSection.HasSubReports())
						{
							bool restore = false;
							if (fy.m_bSaved)
							{
								this.BackupSection(section);
								section.RestoreData(fy.m_SectionData);
								restore = true;
							}
							section.SR_Commit(fy.m_instanceID, fy.m_uniqueID, fy.m_splitStart, fy.m_splitStart + fy.m_splitRange, this.m_page);
							if (restore)
							{
								fy.m_SectionData = section.ResaveData(fy.m_SectionData);
							}
							subReportSections.Add(section);
							subReportPositions.Add(i);
							subReportInstanceIDs.Add(fy.m_instanceID);
						}
						// Removing at i and then decrementing i and listCount keeps the loop on
						// the piece that slid into slot i.
						this.m_commitList.Add(fy);
						this.m_layoutList.RemoveAt(i);
						fy.m_bCommitted = true;
						i--;
						listCount--;
					}
					else
					{
						fy.m_layoutPieceNo = 0;
					}
				}
			}
			// Pieces that directly follow a committed subreport piece and share its instance ID
			// are its continuations that have not been placed yet. Because the committed piece was
			// removed at the recorded index, that index now holds the next piece. Each
			// continuation gets SR_ResetCommit and a fresh snapshot. Any exception from this pass
			// is caught and ignored.
			if (subReportSections.Count != 0)
			{
				try
				{
					for (int sr = 0; sr < subReportInstanceIDs.Count; sr++)
					{
						Section subReportSection = subReportSections[sr];
						uint instanceID = subReportInstanceIDs[sr];
						int layoutCount = this.m_layoutList.Count;
						for (int pos = subReportPositions[sr]; pos < layoutCount; pos++)
						{
							LayoutPiece remaining = this.GetItem(pos);
							if (remaining.m_instanceID != instanceID)
							{
								break;
							}
							subReportSection.SR_ResetCommit(remaining.m_instanceID, remaining.m_uniqueID, this.m_page);
							remaining.m_SectionData = subReportSection.BackupData();
						}
					}
				}
				catch (Exception)
				{
				}
			}
			// Closing order: fix page counts with the fixed instance value shown and the flag set,
			// fix page totals, reset the aggregator's page totals, copy the running references
			// back, set the commit state, then restore the sections and close the backup scope.
			this.m_process.FixupGroupPageCounts(1879048192U, -1, true);
			this.m_process.FixUpPageTotals();
			this.m_process.m_aggregator.ResetPageTotals();
			this.CopyRunningRefsToRefs();
			this.m_bCommitState = true;
			this.RestoreFromBackup();
			this.m_ld.m_fDirty = false;
		}

		/// <summary>
		/// True if any piece still in the layout list comes from a Detail section.
		/// </summary>
		public bool ContainDetailSections()
		{
			for (int i = 0; i < this.m_layoutList.Count; i++)
			{
				if (this.GetItem(i).m_sectType == SectionType.Detail)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when every piece other than page headers and footers is ready for output, so a list
		/// that is empty or holds only page headers or footers also returns true.
		/// </summary>
		public bool LayoutListIsEmpty()
		{
			int listCount = this.GetListCount();
			for (int i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				Section pSection = fy.pSection;
				SectionType type = pSection.Type;
				switch (type)
				{
				case SectionType.PageHeader:
				case SectionType.PageFooter:
					break;
				default:
					if (!fy.m_bReadyForOutput)
					{
						return false;
					}
					break;
				}
			}
			return true;
		}

		public int GetListCount()
		{
			return this.m_layoutList.Count;
		}

		public LayoutPiece GetItem(int index)
		{
			return this.m_layoutList[index];
		}

		public void AddPiece(LayoutPiece piece)
		{
			this.m_layoutList.Add(piece);
		}

		/// <summary>
		/// Renders every committed piece that is ready and removes it from m_commitList; pieces not
		/// yet ready stay for a later call. Returns true if any rendered piece other than a page
		/// header or footer had non-zero height.
		/// </summary>
		public bool OutputLayout()
		{
			bool didOutput = false;
			this.m_ld.m_fDirty = true;
			this.InitSectionBackup();
			int num = this.m_commitList.Count;
			for (int i = 0; i < num; i++)
			{
				LayoutPiece fy = (LayoutPiece)this.m_commitList[i];
				Section pSection = fy.pSection;
				if (fy.m_bReadyForOutput)
				{
                    var PieceHeight = fy.GetPieceHeight();
                    var outRect = new RectangleF();
					if (fy.m_sectType != SectionType.PageHeader && fy.m_sectType != SectionType.PageFooter && PieceHeight != 0f)
					{
						didOutput = true;
					}
					if (!fy.m_bOutputCompleted)
					{
						// The page footer is anchored to the bottom of the destination rectangle.
						// Example: destination bottom 1000 and a piece 50 high gives Y = 950.
						// Other pieces are offset by the destination's top-left corner.
						if (pSection == this.m_process.pPageFooterSection)
						{
							outRect = fy.m_renderRect;
							outRect.Y = this.m_destRect.Bottom - (fy.m_renderRect.Bottom - fy.m_renderRect.Top);
							outRect.Height = fy.m_renderRect.Height;
							outRect.Offset(this.m_destRect.Left, 0f);
						}
						else
						{
							outRect = fy.m_renderRect;
							outRect.Offset(this.m_destRect.Left, this.m_destRect.Top);
						}
						RectangleF bounds = outRect;
						var conditionCtx = new PieceRenderArgs();
						conditionCtx.outRect = outRect;
						conditionCtx.m_page = this.m_page;
						conditionCtx.drawStartPos = fy.m_splitStart;
						conditionCtx.drawEndPos = fy.m_splitStart + PieceHeight;
						// Bit 1 of m_layoutActions gates all rendering; without it the piece is
						// only removed from the commit list.
						if ((fy.m_layoutActions & 1) != 0)
						{
							bool flag = false;
							// BackupSection saves the section's live state once per scope so
							// RestoreFromBackup can put it back after the piece's snapshot has
							// been loaded for drawing.
							if (fy.m_bSaved)
							{
								this.BackupSection(pSection);
								pSection.RestoreData(fy.m_SectionData);
								flag = true;
							}
							this.m_process.m_report.SetTOCActiveSection(pSection);
							// Sections that need a fix-up are queued with the process together
							// with their render arguments instead of being drawn now.
							if (pSection.m_bNeedsFixUp)
							{
								this.m_process.AddFixUp(false, fy, conditionCtx);
							}
							else
							{
								// BeforePrintSection runs only for the first piece of a split
								// section, except that subreport sections get it for every piece.
								if (fy.m_splitStart == 0f || pSection.HasSubReports())
								{
									this.m_process.BeforePrintSection(pSection, conditionCtx);
								}
								pSection.Render(conditionCtx, this.DrawingLog);
								if (pSection.HasSubReports())
								{
									// The subreport target is the destination rectangle narrowed
									// to the piece's X and width, moved down by the piece's render
									// top, with the piece's split range as its height. Drawing is
									// clipped to the piece bounds between SaveClip and
									// RestoreClip.
									var subReportRenderCondition = new SubReportRenderArgs();
									subReportRenderCondition.m_execID = fy.m_instanceID;
									subReportRenderCondition.m_execID2 = fy.m_uniqueID;
									subReportRenderCondition.m_page = this.m_page;
									subReportRenderCondition.m_splitPos = fy.m_splitStart;
									subReportRenderCondition.m_targetRect = this.m_destRect;
									subReportRenderCondition.m_targetRect.X = conditionCtx.outRect.X;
									subReportRenderCondition.m_targetRect.Width = conditionCtx.outRect.Width;
									subReportRenderCondition.m_targetRect.Y += fy.m_renderRect.Top;
									subReportRenderCondition.m_targetRect.Height = fy.m_splitRange;
									subReportRenderCondition.m_bParentAtStartOfPage = true;
									subReportRenderCondition.m_fromFixUp = false;
									DrawCanvas canvas = new DrawCanvas(m_process.m_report.DeviceInfo, m_process.m_report.TextLayout, m_process.m_report.ImageConverterService, m_page);
									canvas.SaveClip();
									var clip = bounds;
									canvas.IntersectClip(clip);
									pSection.SR_Render(subReportRenderCondition);
									canvas.RestoreClip();
								}
								// Subreport cleanup and AfterPrintSection run once per section, on
								// the piece that carries m_bLastPiece.
								if (fy.m_bLastPiece)
								{
									if (pSection.HasSubReports())
									{
										pSection.SR_Cleanup(fy.m_instanceID);
									}
									this.m_process.AfterPrintSection(pSection, conditionCtx);
								}
							}
							if (flag)
							{
								// Resaving keeps changes made while rendering in the piece's
								// snapshot; the section's live state comes back in
								// RestoreFromBackup.
								fy.m_SectionData = pSection.ResaveData(fy.m_SectionData);
							}
						}
					}
					// Removing at i and stepping i and num back keeps the loop on the next
					// committed piece.
					this.m_commitList.RemoveAt(i);
					i--;
					num--;
				}
			}
			if (didOutput)
			{
				this.m_bDidOutput = true;
			}
			// Clears the commit state, closes the backup scope and resets the resume point, so the
			// next ReLayout rescans from the start.
			this.m_bCommitState = false;
			this.RestoreFromBackup();
			this.ResetIncrementalLayout();
			return didOutput;
		}

		internal RectangleF GetDestinationRect()
		{
			return this.m_destRect;
		}

		internal int GetDetailCountForTotals()
		{
			return this.m_ld.pageTotalDetailSectionCount;
		}

		/// <summary>
		/// Sets the page and the destination rectangle, converting the edges to width and height,
		/// and marks the layout dirty if any edge changed, but does not lay out again.
		/// </summary>
		public void SetSurfaceNoLayout(Page page, float left, float top, float right, float bottom)
		{
			this.m_page = page;
			if (this.m_destRect.Left != left || this.m_destRect.Top != top || this.m_destRect.Right != right || this.m_destRect.Bottom != bottom)
			{
				this.m_ld.m_fDirty = true;
			}
			this.m_destRect = new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Same as SetSurfaceNoLayout, then runs ReLayout on the new surface.
		/// </summary>
		public void SetSurface(Page page, float left, float top, float right, float bottom)
		{
			if (this.m_destRect.Left != left || this.m_destRect.Top != top || this.m_destRect.Right != right || this.m_destRect.Bottom != bottom)
			{
				this.m_ld.m_fDirty = true;
			}
			this.m_page = page;
			this.m_destRect = new RectangleF(left, top, right - left, bottom - top);
			this.ReLayout();
		}

		/// <summary>
		/// Un-readies every laid-out piece stamped with the given pass ID.
		/// </summary>
		public void MarkNotReady(uint execID2OfProcess)
		{
			for (int listCount = this.GetListCount(), i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				if (fy.m_execID2 == execID2OfProcess)
				{
					fy.m_bReadyForOutput = false;
				}
			}
		}

		/// <summary>
		/// True only if no content piece in the layout list has a non-zero split range or is still
		/// unready, and no committed content piece has a non-zero split range. Page headers and
		/// footers are ignored in both lists.
		/// </summary>
		public bool IsEmpty()
		{
			int i;
			int listCount;
			for (listCount = this.GetListCount(), i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				Section pSection = fy.pSection;
				if (pSection.Type != SectionType.PageHeader && pSection.Type != SectionType.PageFooter)
				{
					if (fy.m_splitRange != 0f || !fy.m_bReadyForOutput)
					{
						return false;
					}
				}
			}
			listCount = this.m_commitList.Count;
			for (i = 0; i < listCount; i++)
			{
				LayoutPiece fy2 = (LayoutPiece)this.m_commitList[i];
				Section pSection2 = fy2.pSection;
				if (pSection2.Type != SectionType.PageHeader && pSection2.Type != SectionType.PageFooter)
				{
					if (fy2.m_splitRange != 0f)
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool IsPageFull()
		{
			return this.m_ld.m_bPageIsFull;
		}

		public bool DidWeOutputAnything()
		{
			return this.m_bDidOutput;
		}

		/// <summary>
		/// Opens a backup scope: raises the process reentry counter and clears every section's
		/// backup flag and data, so BackupSection takes a fresh snapshot on the first change in
		/// this scope. Each call must be paired with RestoreFromBackup, which lowers the counter.
		/// </summary>
		private void InitSectionBackup()
		{
			ReportProcess process;
			int reentry = (process = this.m_process).reentry + 1;
			process.reentry = reentry;
			for (int i = 0; i < this.m_process.m_sections.Count; i++)
			{
				Section section = this.m_process.m_sections[i];
				section.m_bBackup = false;
				section.m_backupData = null;
			}
		}

		/// <summary>
		/// CopyTo needs m_runningRepeatRefs to be at least as long as m_repeatRefs. AddSection
		/// creates both with groupCount entries. When there are no references, the running set is
		/// cleared too.
		/// </summary>
		private void CopyRefsToRunningRefs()
		{
			if (this.m_repeatRefs == null)
			{
				this.m_runningRepeatRefs = null;
				return;
			}
			this.m_repeatRefs.CopyTo(this.m_runningRepeatRefs, 0);
		}

		private void CopyRunningRefsToRefs()
		{
			if (this.m_runningRepeatRefs == null)
			{
				this.m_repeatRefs = null;
				return;
			}
			this.m_runningRepeatRefs.CopyTo(this.m_repeatRefs, 0);
		}

		private void ClearCommitList()
		{
			this.m_commitList.Clear();
		}

		/// <summary>
		/// Saves the section's live state once per scope, before a piece's snapshot is loaded into
		/// it. Any unsaved piece of the same section also gets a snapshot of the current state
		/// first, so it is not later confused with the state about to be loaded.
		/// </summary>
		private void BackupSection(Section section)
		{
			bool bBackup = section.m_bBackup;
			if (!bBackup)
			{
				Section pSection = section;
				SectionBackupData backupData = section.BackupData();
				pSection.m_backupData = backupData;
				Section pSection2 = section;
				bool m_bBackup = true;
				pSection2.m_bBackup = m_bBackup;
			}
			int listCount = this.GetListCount();
			for (int i = 0; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				if (!fy.m_bSaved && section == fy.pSection)
				{
					fy.m_SectionData = fy.pSection.BackupData();
					fy.m_bSaved = true;
				}
			}
		}

		/// <summary>
		/// Closes the scope opened by InitSectionBackup: lowers reentry and puts back the live
		/// state of every section that BackupSection saved, clearing its flag and data.
		/// </summary>
		private void RestoreFromBackup()
		{
			ReportProcess process;
			int reentry = (process = this.m_process).reentry - 1;
			process.reentry = reentry;
            var listCount = this.m_process.m_sections.Count;
            for (int i = 0; i < listCount; i++)
			{
				Section section = this.m_process.m_sections[i];
				if (section.m_bBackup)
				{
					if (section.m_backupData != null)
					{
						section.RestoreData(section.m_backupData);
						section.m_backupData = null;
					}
					section.m_bBackup = false;
				}
			}
		}

		internal bool IsDirty()
		{
			return this.m_ld.m_fDirty;
		}

		/// <summary>
		/// Restores each piece's running new-column setting from its section, undoing changes made
		/// during layout such as the forced breaks from ProcessColumnGrpKeepTogether.
		/// </summary>
		internal void ResetRunningNewColumnValues()
		{
			for (int listCount = this.GetListCount(), i = 0; i < listCount; i++)
			{
				this.GetItem(i).m_runningNewColumn = this.GetItem(i).pSection.m_newColumn;
			}
		}

		/// <summary>
		/// Lays out the pieces on the current surface, then may render ready pieces early, then
		/// updates totals and snapshots. It either restarts from the top or resumes at
		/// m_relayoutPosition. The outer loop repeats whenever ReLayoutItem reports that it changed
		/// the list. Everything runs inside one backup scope.
		/// </summary>
		internal void ReLayout()
		{
            this.InitSectionBackup();
            
			// Set after the first restart; later passes skip the one-time cleanup, so repeat
			// pieces inserted by the restart are kept and reused.
			var reLayoutCalled = false;
			int listCount;
			int num;
			int i;
			while (true)
			{
				// A dirty layout always restarts from position 0.
				if (this.m_ld.m_fDirty)
				{
					this.m_ld.m_fDirty = false;
					this.m_ld.m_relayoutPosition = 0;
				}
				if (this.m_ld.m_relayoutPosition == 0)
				{
					// g_relayoutCount counts full passes, and only for the main report, not
					// subreports.
					if (!this.m_process.IsSubReport)
					{
						g_relayoutCount++;
					}
					if (!reLayoutCalled)
					{
						this.MarkRepeatingPiecesUnused();
					}
					this.m_spaceUsed = 0f;
					this.m_groupHeaderBottom = 0f;
					// Available space is the destination height minus the footer reserve. Example:
					// height 1000, reserve 80 gives 920; colAvailSpace starts equal to it.
					this.m_ld.vertAvailSpace = this.m_destRect.Bottom - this.m_destRect.Top - this.m_pageFooterReserve;
					this.m_ld.colAvailSpace = this.m_ld.vertAvailSpace;
					this.m_ld.m_bPageIsFull = false;
					this.m_ld.curCol = 0;
					this.m_ld.bStartOfPage = this.m_bStartsAtNewPage;
					this.m_ld.bStartOfColumn = true;
					this.m_ld.bInsideColumnArea = false;
					this.m_ld.grpKeepAllCount = 0;
					this.m_ld.colGrpKeepAllCount = 0;
					this.m_ld.bGrpKeepFirst = false;
					this.m_ld.yColumnStart = 0f;
					this.m_ld.maxColumnPos = 0f;
					this.m_ld.maxLineHeight = 0f;
					this.m_ld.ypos = 0f;
					this.m_ld.pageTotalDetailSectionCount = 0;
					this.m_ld.bMultiColumn = this.m_process.IsMultiColumn();
					this.m_ld.colCount = this.m_process.nColumns;
					this.m_ld.colSpacing = this.m_process.colSpacing;
					this.m_ld.colDir = this.m_process.colDir;
					if (!reLayoutCalled)
					{
						this.CopyRefsToRunningRefs();
					}
				}
				listCount = this.GetListCount();
				num = listCount;
				// Finds the first piece not placed by an earlier pass; it and every piece after it
				// are un-readied and reset to EXECID_DEFAULT. num marks where layout restarts, and
				// pieces before it keep their placement.
				if (this.m_ld.m_relayoutPosition == 0)
				{
					for (i = 0; i < listCount; i++)
					{
						LayoutPiece fy = this.GetItem(i);
						if (fy.m_execID2 >= this.m_process.m_execID2 || fy.m_execID2 == 4294967295U)
						{
							num = i;
							while (i < listCount)
							{
								this.GetItem(i).m_bReadyForOutput = false;
								this.GetItem(i).m_execID2 = 4294967295U;
								i++;
							}
							break;
						}
					}
					// On the first pass, repeat pieces and committed pieces not yet output are
					// removed from the tail. Then split sections are merged back: each remaining
					// piece's range becomes its full remaining height, and following pieces with
					// the same instance ID are removed, passing their last-piece flag back to it.
					if (!reLayoutCalled)
					{
						for (i = num; i < listCount; i++)
						{
							LayoutPiece fy = this.GetItem(i);
							if (fy.bRepeatPiece || fy.m_bCommitted)
							{
								if (!fy.m_bOutputCompleted)
								{
									this.m_layoutList.RemoveAt(i);
									i--;
									listCount--;
								}
							}
						}
						for (i = num; i < listCount; i++)
						{
							LayoutPiece fy = this.GetItem(i);
							if (!fy.m_bOutputCompleted && !fy.m_bPageBreak)
							{
								// Example: height 300, split start 200 gives a range of 100; a
								// start beyond the height clamps the range to 0.
								fy.m_splitRange = fy.m_height - fy.m_splitStart;
								if (fy.m_splitRange < 0f)
								{
									fy.m_splitRange = 0f;
								}
								fy.m_splitPoint = -1f;
								for (int j = i + 1; j < listCount; j--, listCount--, j++)
								{
									if (this.GetItem(j).m_instanceID != fy.m_instanceID)
									{
										break;
									}
									LayoutPiece piece = this.GetItem(j);
									fy.m_bLastPiece = piece.m_bLastPiece;
									this.m_layoutList.RemoveAt(j);
								}
								// A ready piece with nothing left to show is dropped, except group
								// footers, which are kept so their keep-together counting still
								// runs.
								if (this.GetItem(i).m_bReadyForOutput && this.GetItem(i).m_splitRange == 0f && this.GetItem(i).m_sectType != SectionType.GroupFooter)
								{
									this.m_layoutList.RemoveAt(i);
									i--;
									listCount--;
								}
							}
							if (!fy.m_bOutputCompleted)
							{
								fy.m_splitPoint = -1f;
							}
							fy.m_bReadyForOutput = false;
						}
					}
				}
				// Incremental resume continues from the saved index instead of the first unplaced
				// piece.
				if (this.m_ld.m_relayoutPosition != 0)
				{
					num = this.m_ld.m_relayoutPosition;
				}
				bool restart = false;
				// Places pieces until the page is full. A true result from ReLayoutItem means it
				// changed the list (repeated headers or a forced column break), so the pass starts
				// again. listCount is reread because a split inserts its continuation into the
				// list.
				for (i = num; i < listCount; i++)
				{
					if (this.m_ld.m_bPageIsFull)
					{
						break;
					}
					if (this.ReLayoutItem(i))
					{
						reLayoutCalled = true;
						restart = true;
						break;
                    }
                    listCount = this.m_layoutList.Count;
				}
				if (!restart)
				{
					break;
				}
			}
			// Saved so the next call can resume here when the layout is not dirty.
			this.m_ld.m_relayoutPosition = i;
			// Searches backwards for the page footer piece and pins it to the bottom of the
			// destination at full base width. Example: destination height 1000 and a footer 60
			// high gives Y = 940, relative to the destination. The search gives up once more than
			// three ready pieces have been passed.
			if (this.m_process.pPageFooterSection != null)
			{
				int num2 = 0;
				for (int k = this.m_layoutList.Count - 1; k >= 0; k--)
				{
					LayoutPiece fy = this.GetItem(k);
					if (fy.pSection == this.m_process.pPageFooterSection)
					{
						fy = this.GetItem(k);
						fy.m_bReadyForOutput = true;
						fy.m_renderRect.X = 0f;
						fy.m_renderRect.Width = this.m_baseWidth;
						fy.m_renderRect.Y = this.m_destRect.Height - fy.GetPieceHeight();
						fy.m_renderRect.Height = fy.GetPieceHeight();
						Section pSection = fy.pSection;
						if (pSection.SubReportsInProgress())
						{
							SubReportLayoutArgs queryLayoutInfo = default(SubReportLayoutArgs);
							queryLayoutInfo.m_execID = fy.m_instanceID;
							queryLayoutInfo.m_execID2 = fy.m_uniqueID;
							queryLayoutInfo.m_page = this.m_page;
							queryLayoutInfo.m_splitPos = fy.m_splitStart;
							queryLayoutInfo.m_targetRect = this.m_destRect;
							queryLayoutInfo.m_targetRect.Y += this.m_ld.ypos;
							queryLayoutInfo.m_targetRect.Height = this.m_ld.vertAvailSpace;
							// A page footer's subreports are offered the remaining space plus the
							// footer's own height, since the footer sits inside the reserve.
							if (pSection.Type == SectionType.PageFooter)
							{
								queryLayoutInfo.m_targetRect.Height += fy.m_height;
							}
							queryLayoutInfo.m_bParentAtStartOfPage = (this.m_ld.bStartOfPage || pSection.Type == SectionType.PageFooter);
							pSection.SR_QueryLayout(this.m_process.m_report, queryLayoutInfo);
						}
						break;
					}
					if (fy.m_bReadyForOutput)
					{
						num2++;
					}
					if (num2 > 3)
					{
						break;
					}
				}
			}
			// If layout stopped on a ready piece that advances the cursor, used space is the
			// current ypos. In down-across columns it is the tallest column; in across-down
			// columns the current row height is added.
			if (i < listCount && this.GetItem(i).m_bReadyForOutput && (this.GetItem(i).m_layoutActions & 2) != 0)
			{
				this.m_spaceUsed = this.m_ld.ypos;
				if (this.m_ld.bInsideColumnArea)
				{
					if (this.m_ld.colDir == ColumnDirection.DownAcross)
					{
						if (this.m_ld.maxColumnPos > this.m_ld.ypos)
						{
							this.m_spaceUsed = this.m_ld.maxColumnPos;
						}
					}
					else if (this.m_ld.curCol != 0)
					{
						this.m_spaceUsed += this.m_ld.maxLineHeight;
					}
				}
            }
			// Early rendering, skipped when processing is buffered or output is locked. A leading
			// page header is skipped. The first loop handles pieces with saved snapshots; the
			// second handles newly laid-out, unsaved pieces from num on.
			if (!this.m_process.m_bBufferedProcessing && !this.m_lockProgressiveOutput)
			{
				int num4 = 0;
				if (listCount > 0)
				{
					LayoutPiece piece = this.GetItem(0);
					Section pSection = piece.pSection;
					if (pSection.Type == SectionType.PageHeader)
					{
						num4++;
					}
				}
				// Holds the chain of open group headers as (identity, repeat style). A header that
				// appears again cuts the chain back to itself. flag is true while any open header
				// repeats; then, in columns past the first, details and group headers are not
				// rendered early.
				List<KeyValuePair<int, RepeatStyle>> list = new List<KeyValuePair<int, RepeatStyle>>();
				bool flag = false;
				for (; num4 < listCount - 1; num4++)
				{
					LayoutPiece fy = this.GetItem(num4);
					if (fy.m_sectType == SectionType.GroupHeader)
					{
						KeyValuePair<int, RepeatStyle> item = new KeyValuePair<int, RepeatStyle>(fy.pSection.Identity, fy.m_repStyle);
						int num5 = list.IndexOf(item);
						if (num5 != -1)
						{
							flag = false;
							list.RemoveRange(num5, list.Count - num5);
						}
						list.Add(item);
                        if (!flag)
						{
							foreach (KeyValuePair<int, RepeatStyle> entry in list)
							{
								if (entry.Value != RepeatStyle.None)
								{
									flag = true;
									break;
								}
							}
						}
					}
					// A saved piece is rendered early only when it and its successor are ready and
					// the last piece in the list is not yet saved. Page headers and footers are
					// excluded.
					if (listCount > num4 + 1 && fy.m_bReadyForOutput && fy.m_bSaved && this.GetItem(num4 + 1).m_bReadyForOutput && !this.GetItem(listCount - 1).m_bSaved && fy.m_sectType != SectionType.PageHeader && fy.m_sectType != SectionType.PageFooter)
					{
						if (this.m_ld.curCol != 0 && this.m_ld.colCount != 1)
						{
							if (fy.pSection.m_repeatStyle != RepeatStyle.None)
							{
								continue;
							}
							if ((fy.pSection.Type == SectionType.Detail || fy.pSection.Type == SectionType.GroupHeader) && flag)
							{
								continue;
							}
						}
						// A group header is rendered early only if each outer group that has a
						// repeat style has already had a piece output before this one. m stops at
						// the first outer group that fails, so m != groupIndex means skip.
						if (fy.m_sectType == SectionType.GroupHeader)
						{
							int m;
							for (m = 0; m < fy.pSection.m_groupIndex; m++)
							{
								Section pSection2 = this.m_process.m_sections[m + this.m_process.groupHeadersStartPos];
								if (pSection2.m_repeatStyle != RepeatStyle.None)
								{
									int num6;
									for (num6 = 0; num6 < num4; num6++)
									{
										if (this.GetItem(num6).pSection == pSection2 && this.GetItem(num6).m_bOutputCompleted)
										{
											break;
										}
									}
									if (num6 == num4)
									{
										break;
									}
								}
							}
							if (m != fy.pSection.m_groupIndex)
							{
								continue;
							}
						}
						// The piece's snapshot is loaded for drawing and the section's live state
						// fx is put back afterwards. The piece is marked complete even when only a
						// fix-up was queued.
						if (!fy.m_bOutputCompleted && fy.m_bReadyForOutput)
						{
							SectionBackupData fx = null;
							Section pSection = fy.pSection;
							fx = pSection.BackupData();
							if (fy.m_SectionData != null)
							{
								pSection.RestoreData(fy.m_SectionData);
							}
							var conditionCtx = new PieceRenderArgs();
							conditionCtx.outRect = fy.m_renderRect;
							conditionCtx.outRect.Offset(this.m_destRect.Left, this.m_destRect.Top);
							conditionCtx.m_page = this.m_page;
							conditionCtx.drawStartPos = fy.m_splitStart;
							conditionCtx.drawEndPos = fy.m_splitStart + fy.GetPieceHeight();
							if (pSection.m_bNeedsFixUp)
							{
								if (fy.m_SectionData != null)
								{
									fy.m_SectionData = pSection.ResaveData(fy.m_SectionData);
								}
								this.m_process.AddFixUp(false, fy, conditionCtx);
							}
							else if ((fy.m_layoutActions & 1) != 0)
							{
								this.m_process.m_report.SetTOCActiveSection(pSection);
								if (fy.m_splitStart == 0f || pSection.HasSubReports())
								{
									this.m_process.BeforePrintSection(pSection, conditionCtx);
								}
								if (this.m_process.m_aggregator != null && this.m_process.m_sections != null)
								{
									// In this early path, the aggregator applies its level-0 page
									// count for the section before drawing.
									this.m_process.m_aggregator.ApplyLevel0PageCount(this.m_process.m_sections.IndexOf(pSection));
								}
								pSection.Render(conditionCtx, this.DrawingLog);
								if (pSection.HasSubReports())
								{
									var subReportRenderCondition = new SubReportRenderArgs();
									subReportRenderCondition.m_execID = fy.m_instanceID;
									subReportRenderCondition.m_execID2 = fy.m_uniqueID;
									subReportRenderCondition.m_page = this.m_page;
									subReportRenderCondition.m_splitPos = fy.m_splitStart;
									subReportRenderCondition.m_targetRect = this.m_destRect;
									subReportRenderCondition.m_targetRect.X = conditionCtx.outRect.X;
									subReportRenderCondition.m_targetRect.Width = conditionCtx.outRect.Width;
									subReportRenderCondition.m_targetRect.Y += fy.m_renderRect.Top;
									subReportRenderCondition.m_targetRect.Height = fy.m_splitRange;
									subReportRenderCondition.m_bParentAtStartOfPage = true;
									subReportRenderCondition.m_fromFixUp = false;
									DrawCanvas canvas = new DrawCanvas(m_process.m_report.DeviceInfo, m_process.m_report.TextLayout, m_process.m_report.ImageConverterService, m_page);
									canvas.SaveClip();
									var clip = fy.m_renderRect;
									clip.Offset(this.m_destRect.Left, this.m_destRect.Top);
									canvas.IntersectClip(clip);
									pSection.SR_Render(subReportRenderCondition);
									canvas.RestoreClip();
								}
								if (fy.m_bLastPiece)
								{
									if (pSection.HasSubReports())
									{
										pSection.SR_Cleanup(fy.m_instanceID);
									}
									this.m_process.AfterPrintSection(pSection, conditionCtx);
								}
							}
							fy.m_bOutputCompleted = true;
							if (fx != null)
							{
								pSection.RestoreData(fx);
							}
						}
					}
				}
				list.Clear();
				// If any already placed piece underlays the next one, newly laid-out pieces are
				// not rendered early, since a later piece may still overlap it.
				bool flag2 = false;
				for (i = 0; i < num; i++)
				{
					if (this.GetItem(i).pSection.m_bUnderlayNext)
					{
						flag2 = true;
					}
				}
				if (!flag2)
				{
					flag = false;
					for (i = num; i < listCount; i++)
					{
						LayoutPiece fy = this.GetItem(i);
						if (fy.m_sectType == SectionType.GroupHeader)
						{
							KeyValuePair<int, RepeatStyle> item2 = new KeyValuePair<int, RepeatStyle>(fy.pSection.Identity, fy.m_repStyle);
							int num7 = list.IndexOf(item2);
							if (num7 != -1)
							{
								flag = false;
								list.RemoveRange(num7, list.Count - num7);
							}
							list.Add(item2);
							if (!flag)
							{
								foreach (KeyValuePair<int, RepeatStyle> entry in list)
								{
									if (entry.Value != RepeatStyle.None)
									{
										flag = true;
										break;
									}
								}
							}
						}

                        if (fy.m_sectType != SectionType.PageHeader && fy.m_sectType != SectionType.PageFooter)
						{
							if (this.m_ld.curCol != 0 && this.m_ld.colCount != 1)
							{
								if (fy.pSection.m_repeatStyle != RepeatStyle.None)
								{
									continue;
								}
								if ((fy.pSection.Type == SectionType.Detail || fy.pSection.Type == SectionType.GroupHeader) && flag)
								{
									continue;
								}
							}
                            if (fy.pSection.m_repeatStyle == RepeatStyle.None || this.m_ld.curCol == 0)
							{
								if (fy.m_sectType == SectionType.GroupHeader)
								{
									int num8;
									for (num8 = 0; num8 < fy.pSection.m_groupIndex; num8++)
									{
										Section pSection3 = this.m_process.m_sections[num8 + this.m_process.groupHeadersStartPos];
										if (pSection3.m_repeatStyle != RepeatStyle.None)
										{
											int num9;
											for (num9 = 0; num9 < num4; num9++)
											{
												if (this.GetItem(num9).pSection == pSection3 && this.GetItem(num9).m_bOutputCompleted)
												{
													break;
												}
											}
											if (num9 == num4)
											{
												break;
											}
										}
									}
									if (num8 != fy.pSection.m_groupIndex)
									{
										continue;
									}
								}
								// Only unsaved pieces are drawn here; saved ones belong to the
								// first loop. The section body is drawn only when the piece has a
								// non-zero range, while its subreports are still rendered.
								if (!fy.m_bSaved && !fy.m_bOutputCompleted && fy.m_bReadyForOutput)
								{
									Section pSection = fy.pSection;
									var conditionCtx = new PieceRenderArgs();
									conditionCtx.outRect = fy.m_renderRect;
									conditionCtx.outRect.Offset(this.m_destRect.Left, this.m_destRect.Top);
									conditionCtx.m_page = this.m_page;
									conditionCtx.drawStartPos = fy.m_splitStart;
									conditionCtx.drawEndPos = fy.m_splitStart + fy.GetPieceHeight();
									if (pSection.m_bNeedsFixUp)
									{
										this.m_process.AddFixUp(false, fy, conditionCtx);
                                    }
                                    else if ((fy.m_layoutActions & 1) != 0)
									{
										this.m_process.m_report.SetTOCActiveSection(pSection);
										if (fy.m_splitStart == 0f || pSection.HasSubReports())
										{
											this.m_process.BeforePrintSection(pSection, conditionCtx);
										}
										if (fy.m_splitRange != 0f)
										{
											pSection.Render(conditionCtx, this.DrawingLog);
										}
										if (pSection.HasSubReports())
										{
											var subReportRenderCondition2 = new SubReportRenderArgs();
											subReportRenderCondition2.m_execID = fy.m_instanceID;
											subReportRenderCondition2.m_execID2 = fy.m_uniqueID;
											subReportRenderCondition2.m_page = this.m_page;
											subReportRenderCondition2.m_splitPos = fy.m_splitStart;
											subReportRenderCondition2.m_targetRect = this.m_destRect;
											subReportRenderCondition2.m_targetRect.X = conditionCtx.outRect.X;
											subReportRenderCondition2.m_targetRect.Width = conditionCtx.outRect.Width;
											subReportRenderCondition2.m_targetRect.Y += fy.m_renderRect.Top;
											subReportRenderCondition2.m_targetRect.Height = fy.m_splitRange;
											subReportRenderCondition2.m_bParentAtStartOfPage = true;
											subReportRenderCondition2.m_fromFixUp = false;
											DrawCanvas canvas = new DrawCanvas(m_process.m_report.DeviceInfo, m_process.m_report.TextLayout, m_process.m_report.ImageConverterService, m_page);
											canvas.SaveClip();
											var clip2 = fy.m_renderRect;
											clip2.Offset(this.m_destRect.Left, this.m_destRect.Top);
											canvas.IntersectClip(clip2);
											pSection.SR_Render(subReportRenderCondition2);
											canvas.RestoreClip();
										}
										if (fy.m_bLastPiece)
										{
											if (pSection.HasSubReports())
											{
												pSection.SR_Cleanup(fy.m_instanceID);
											}
											this.m_process.AfterPrintSection(pSection, conditionCtx);
										}
									}
									fy.m_bOutputCompleted = true;
									// After early output, the remaining pieces of the same
									// instance are renumbered down by one.
									for (int j = i + 1; j < listCount; j++)
									{
										if (this.GetItem(j).m_instanceID != fy.m_instanceID)
										{
											break;
										}
										this.GetItem(j).m_layoutPieceNo--;
									}
								}
							}
						}
					}
				}
			}
			// Final pass over new pieces: counts ready, non-repeated details for page totals.
			// Content pieces that still need output or carry subreports are snapshotted. The
			// bottom of underlay-next group headers is tracked for SpaceUsed.
			for (i = num; i < listCount; i++)
			{
				LayoutPiece fy = this.GetItem(i);
				if (fy.m_sectType == SectionType.Detail && fy.m_bReadyForOutput && !fy.m_isRepeated)
				{
					this.m_ld.pageTotalDetailSectionCount++;
				}
				if (fy.m_sectType != SectionType.PageHeader && fy.m_sectType != SectionType.PageFooter)
				{
					if (!fy.m_bSaved)
					{
						if (!fy.m_bOutputCompleted || fy.pSection.HasSubReports())
						{
							fy.m_SectionData = fy.pSection.BackupData();
							fy.m_bSaved = true;
						}
					}
				}
				if (fy.m_sectType == SectionType.GroupHeader)
				{
					GroupHeader groupHeader = fy.pSection as GroupHeader;
					if (groupHeader != null && groupHeader.UnderlayNext && this.m_groupHeaderBottom < fy.m_renderRect.Bottom)
					{
						this.m_groupHeaderBottom = CalculateGroupHeaderHeight(fy.m_renderRect.Top + fy.m_height, this.m_destRect);
					}
				}
            }
			this.RestoreFromBackup();
        }

		/// <summary>
		/// Folds a position into the range of one destination height by subtracting the height
		/// repeatedly. Example: height 500 and position 1200 give 700, then 200; a position equal
		/// to the height stays. A height under 0.001 returns min(position, 0) without looping.
		/// </summary>
		internal static float CalculateGroupHeaderHeight(float position, RectangleF destRect)
		{
			double num = (double)destRect.Height;
			double num2 = 0.001;
			if (num < num2)
			{
				return Math.Min(position, 0f);
			}
			while (position > destRect.Height)
			{
				position -= destRect.Height;
			}
			return position;
		}

		/// <summary>
		/// Scans the pieces up to maxIndex. Any unready group header with column keep-together that
		/// is not yet output and has no column break before it is given one: After becomes
		/// BeforeAfter, anything else becomes Before. Returns true and marks the layout dirty only
		/// if a ready group header came earlier in the scan, so the caller restarts and the group
		/// moves to a new column.
		/// </summary>
		private bool ProcessColumnGrpKeepTogether(int maxIndex)
		{
			bool flag = false;
			int num2 = 0;
			for (int i = 0; i <= maxIndex; i++)
			{
				LayoutPiece item = this.GetItem(i);
				if (item.m_bReadyForOutput)
				{
					if (item.m_sectType == SectionType.GroupHeader)
					{
						num2++;
					}
				}
				else if (item.m_sectType == SectionType.GroupHeader && item.m_colKeepTogether && !item.m_bOutputCompleted && item.m_runningNewColumn != NewColumn.Before && item.m_runningNewColumn != NewColumn.BeforeAfter)
				{
					if (item.m_runningNewColumn == NewColumn.After)
					{
						item.m_runningNewColumn = NewColumn.BeforeAfter;
					}
					else
					{
						item.m_runningNewColumn = NewColumn.Before;
					}
					if (num2 > 0)
					{
						flag = true;
					}
				}
			}
			if (flag)
			{
				this.m_ld.m_fDirty = true;
			}
			return flag;
		}

		/// <summary>
		/// Places the piece at pieceIndex at the cursor, splitting it if needed and advancing the
		/// cursor. Returns true when the list changed and ReLayout must restart. Otherwise returns
		/// false, with m_bPageIsFull set if the page ended. Each continue retries the same piece
		/// after a column move, with grpKeepAllCount reset to its value on entry so headers are not
		/// counted twice.
		/// </summary>
		private bool ReLayoutItem(int pieceIndex)
		{
			bool fixedDropTOC = false;
			int originalGrpKeepAllCount = this.m_ld.grpKeepAllCount;
			while (true)
			{
				this.m_ld.grpKeepAllCount = originalGrpKeepAllCount;
				LayoutPiece fy = this.GetItem(pieceIndex);
				Section section = fy.pSection;
				SectionType sectType = fy.m_sectType;
				NewPage newPage = fy.m_newPage;
				NewColumn runningNewColumn = fy.m_runningNewColumn;
				bool keepTogether = fy.m_bKeepTogether;
				GroupKeepTogether grpKeepTogether = fy.m_grpKeepTogether;
				// Repeated page headers are handled first; inserting any of them ends this call
				// with a restart.
				if (this.ProcessPageRepeatGH())
				{
					return true;
				}
				// Counts group keep-together for headers that are not repeats, or repeats at
				// column 0 at the start of a page. Mid-page, FirstDetail sets bGrpKeepFirst, and
				// other keep settings add to grpKeepAllCount for an unsplit visible header (start
				// -1) or a first piece (start 0). Headers nested inside an open keep group also
				// count. While a count is pending, pieces are not marked ready.
				if (sectType == SectionType.GroupHeader && (!fy.bRepeatPiece || (this.m_ld.curCol == 0 && this.m_ld.bStartOfPage)))
				{
					if (grpKeepTogether != GroupKeepTogether.None && !this.m_ld.bStartOfPage)
					{
						if (grpKeepTogether == GroupKeepTogether.FirstDetail)
						{
							this.m_ld.bGrpKeepFirst = true;
						}
						else if ((section.IsVisible() && fy.m_splitStart == -1f) || fy.m_splitStart == 0f)
						{
							this.m_ld.grpKeepAllCount++;
							if (fy.m_colKeepTogether)
							{
								this.m_ld.colGrpKeepAllCount++;
							}
						}
					}
					else if (this.m_ld.grpKeepAllCount > 0 && ((section.IsVisible() && fy.m_splitStart == -1f) || fy.m_splitStart == 0f))
					{
						this.m_ld.grpKeepAllCount++;
						if (fy.m_colKeepTogether)
						{
							this.m_ld.colGrpKeepAllCount++;
						}
					}
				}
                switch (sectType)
				{
				case SectionType.PageHeader:
				case SectionType.PageFooter:
					break;
				default:
					// Page and column breaks are checked only on the first piece of a section. A
					// break-before in the middle of a page ends the page, and repeated pieces are
					// exempt.
					if (fy.m_splitStart == 0f)
					{
						if ((newPage == NewPage.Before || newPage == NewPage.BeforeAfter) && !fy.bRepeatPiece && !this.m_ld.bStartOfPage)
						{
							this.m_ld.m_bPageIsFull = true;
							return false;
						}
						// Break before a column. Down-across: if the column already has content,
						// move to the next column, or end the page from the last one, giving back
						// the space used. Example: column start 100, ypos 400, space 500 gives
						// space 800 at ypos 100. Across-down: finish the row by moving down its
						// height and restart at column 0.
						if (this.m_ld.bMultiColumn && (runningNewColumn == NewColumn.Before || runningNewColumn == NewColumn.BeforeAfter))
						{
							if (!this.m_ld.bStartOfColumn)
							{
								if (this.m_ld.bMultiColumn && !this.m_ld.bInsideColumnArea && (sectType == SectionType.Detail || ((sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter) && fy.m_bColumnLayout)))
								{
									this.m_ld.bInsideColumnArea = true;
									this.m_ld.yColumnStart = this.m_ld.ypos;
									this.m_ld.maxColumnPos = this.m_ld.ypos;
									this.m_ld.maxLineHeight = 0f;
									this.m_ld.curCol = 0;
								}
								if (this.m_ld.colDir == ColumnDirection.DownAcross)
								{
									if (this.m_ld.ypos != this.m_ld.yColumnStart)
									{
										if (this.m_ld.curCol == this.m_ld.colCount - 1)
										{
											this.m_ld.m_bPageIsFull = true;
											return false;
										}
										this.m_ld.curCol++;
										this.m_ld.bStartOfColumn = true;
										if (this.m_ld.ypos > this.m_ld.maxColumnPos)
										{
											this.m_ld.maxColumnPos = this.m_ld.ypos;
										}
										this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
										this.m_ld.ypos = this.m_ld.yColumnStart;
										this.ProcessColRepeatGH(pieceIndex);
										if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
										{
											return true;
										}
										continue;
									}
								}
								else if (this.m_ld.curCol != 0)
								{
									this.m_ld.curCol = 0;
									this.m_ld.vertAvailSpace -= this.m_ld.maxLineHeight;
									this.m_ld.ypos += this.m_ld.maxLineHeight;
									this.m_ld.yColumnStart = this.m_ld.ypos;
									this.ProcessColRepeatGH(pieceIndex);
									continue;
								}
							}
						}
					}
					break;
				}
				// When a piece that is not column-laid-out arrives inside the column area, the
				// area is closed. Down-across resumes below the tallest column (maxColumnPos);
				// across-down resumes below the current row.
				if (this.m_ld.bInsideColumnArea)
				{
					bool flag = false;
                    if (sectType != SectionType.Detail)
					{
						if (sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter)
						{
							if (!fy.m_bColumnLayout)
							{
								flag = true;
							}
						}
						else
						{
							flag = true;
						}
                    }
                    if (flag)
					{
						this.m_ld.bInsideColumnArea = false;
						if (this.m_ld.colDir == ColumnDirection.DownAcross)
						{
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.maxColumnPos;
							this.m_ld.ypos = this.m_ld.maxColumnPos;
							this.m_ld.curCol = 0;
							this.m_ld.bStartOfColumn = true;
						}
						else if (this.m_ld.curCol != 0 || this.m_ld.maxLineHeight != 0f)
						{
							this.m_ld.vertAvailSpace -= this.m_ld.maxLineHeight;
							this.m_ld.ypos += this.m_ld.maxLineHeight;
							this.m_ld.curCol = 0;
							this.m_ld.bStartOfColumn = true;
						}
					}
				}
				// Remembers the height offered to subreports here, so the later query is skipped
				// when the chosen piece height is the same.
				float num2 = -1f;
				fy.m_bSubReportsInProgress = false;
				if (!section.HasSubReports())
				{
					section.RestartSubReports(this.m_process.m_report);
				}
				// Offers the subreports the space below the cursor. The section may change height,
				// so the range grows by the difference. Example: height 200, range 200, section
				// now 260 gives range 260. A zero range with height still left past the split
				// start takes that remainder.
				if (section.HasSubReports() && !fy.m_bOutputCompleted)
				{
					bool restore = false;
					if (fy.m_bSaved)
					{
						this.BackupSection(section);
						section.RestoreData(fy.m_SectionData);
						restore = true;
					}
					if (section.SubReportsNeedLayout())
					{
						SubReportLayoutArgs queryLayoutInfo = default(SubReportLayoutArgs);
                        queryLayoutInfo.m_execID = fy.m_instanceID;
						queryLayoutInfo.m_execID2 = fy.m_uniqueID;
						queryLayoutInfo.m_page = this.m_page;
						queryLayoutInfo.m_splitPos = fy.m_splitStart;
						queryLayoutInfo.m_targetRect = this.m_destRect;
						queryLayoutInfo.m_targetRect.Y += this.m_ld.ypos;
						queryLayoutInfo.m_targetRect.Height = this.m_ld.vertAvailSpace;
						num2 = this.m_ld.vertAvailSpace;
						queryLayoutInfo.m_bParentAtStartOfPage = this.m_ld.bStartOfPage;
						section.SR_QueryLayout(this.m_process.m_report, queryLayoutInfo);
						if (section.HasSubReports() && section.SubReportsInProgress())
						{
							fy.m_bSubReportsInProgress = true;
						}
						fy.m_splitRange += section.Height - fy.m_height;
						fy.m_height = section.Height;
						if (fy.m_splitRange == 0f && fy.m_height - fy.m_splitStart > 0f)
						{
							fy.m_splitRange = fy.m_height - fy.m_splitStart;
						}
					}
					if (restore)
					{
						fy.m_SectionData = section.ResaveData(fy.m_SectionData);
					}
				}
				float pieceHeight = fy.GetPieceHeight();
				// A keep-together piece that doesn't fit, or that has subreports still in
				// progress, moves to the next down-across column if one is left and the column has
				// content; otherwise the page ends. This check is skipped at the top of a column
				// in multi-column down-across layout, except for group sections and report footers
				// that are not column-laid-out.
				if (keepTogether)
				{
					if (this.m_ld.colCount == 1 || !this.m_ld.bStartOfColumn || this.m_ld.colDir != ColumnDirection.DownAcross || (!fy.m_bColumnLayout && (fy.m_sectType == SectionType.GroupHeader || fy.m_sectType == SectionType.GroupFooter || fy.m_sectType == SectionType.ReportFooter)))
					{
						if (!this.m_ld.bStartOfPage && (pieceHeight > this.m_ld.vertAvailSpace || fy.m_bSubReportsInProgress))
						{
							if (this.m_ld.bInsideColumnArea && this.m_ld.colDir == ColumnDirection.DownAcross && this.m_ld.curCol != this.m_ld.colCount - 1 && this.m_ld.ypos != this.m_ld.yColumnStart)
							{
								this.m_ld.curCol++;
								if (this.m_ld.ypos > this.m_ld.maxColumnPos)
								{
									this.m_ld.maxColumnPos = this.m_ld.ypos;
								}
								this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
								this.m_ld.ypos = this.m_ld.yColumnStart;
								this.m_ld.bStartOfColumn = true;
								// Moving to a new column here also counts as the start of a page
								// for later break decisions.
								this.m_ld.bStartOfPage = true;
								if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
								{
									return true;
								}
								this.ProcessColRepeatGH(pieceIndex);
								continue;
							}
							this.m_ld.m_bPageIsFull = true;
							return false;
						}
					}
				}
				// Details, and group sections that are laid out in columns, open the column area
				// at the current ypos.
				if (this.m_ld.bMultiColumn && !this.m_ld.bInsideColumnArea && (sectType == SectionType.Detail || ((sectType == SectionType.GroupHeader || sectType == SectionType.GroupFooter) && fy.m_bColumnLayout)))
				{
					this.m_ld.bInsideColumnArea = true;
					this.m_ld.yColumnStart = this.m_ld.ypos;
					this.m_ld.maxColumnPos = this.m_ld.ypos;
					this.m_ld.maxLineHeight = 0f;
					this.m_ld.curCol = 0;
				}
				bool inFixedDropDecision = false;
				bool DroppedToNewColumn = false;
				float splitPoint = 0f;
				// Already-output pieces keep their earlier split point; only the column-drop and
				// page-end decisions are redone.
				if (fy.m_bOutputCompleted)
				{
					inFixedDropDecision = (fy.m_splitPoint != -1f && fy.m_height > this.m_ld.vertAvailSpace);
					DroppedToNewColumn = (fy.m_height > this.m_ld.vertAvailSpace && this.m_ld.bInsideColumnArea);
					splitPoint = fy.m_splitPoint;
				}
				else if (sectType != SectionType.PageFooter)
				{
					// A split is needed when the piece overruns the space by more than epsilon,
					// has subreports in progress, or has explicit breaks.
					if (pieceHeight - this.m_ld.vertAvailSpace > epsilon || fy.m_bSubReportsInProgress || (section.m_breakList != null && section.m_breakList.Count != 0))
					{
						fixedDropTOC = false;
						section = fy.pSection;
						bool restore = false;
						if (fy.m_bSaved)
						{
							this.BackupSection(section);
							section.RestoreData(fy.m_SectionData);
							restore = true;
						}
						float splitStart = fy.m_splitStart;
						fixedDropTOC = false;
						splitPoint = section.CalcSplitPoint(splitStart, this.m_ld.vertAvailSpace, ref fixedDropTOC);
						// If the first piece can only be split at 0 and the out flag is set, the
						// whole section moves to the next page, unless this is already the start
						// of a page.
						if (splitStart == 0f && fixedDropTOC && splitPoint == 0f && !this.m_ld.bStartOfPage)
						{
							this.m_ld.m_bPageIsFull = true;
							return false;
						}
						bool subReportSplitHandled = false;
						// A pending subreport split position overrides the calculated one when it
						// lies beyond it, or when no split was found. If the gap from the start
						// exceeds the space, the cut is placed at start + space. A subreport split
						// at 0 in mid-page ends the page.
						if (fy.m_bSubReportsInProgress && section.m_subReportSplitPos != -1f)
						{
							if ((splitPoint > section.m_subReportSplitPos && section.m_subReportSplitPos >= fy.m_splitStart) || splitPoint < 0f)
							{
								if (!this.m_ld.bStartOfPage && section.m_subReportSplitPos == 0f)
								{
									this.m_ld.m_bPageIsFull = true;
									return false;
								}
								if (section.m_subReportSplitPos - fy.m_splitStart > this.m_ld.vertAvailSpace)
								{
									splitPoint = fy.m_splitStart + this.m_ld.vertAvailSpace;
								}
								else if (section.m_subReportSplitPos > fy.m_splitStart && (section.m_subReportSplitTopOfReport || splitPoint < 0f))
								{
									splitPoint = section.m_subReportSplitPos;
								}
								subReportSplitHandled = true;
							}
						}
						// A split beyond the piece height by more than epsilon is discarded (-1
						// means no split) when the subreport has already executed, or when the
						// section cannot grow.
						if (!subReportSplitHandled && splitPoint > fy.m_height && Math.Abs(splitPoint - fy.m_height) > epsilon && section.SubReportReadyExecuted)
						{
							splitPoint = -1f;
						}
						if (!section.CanGrow && splitPoint > fy.m_height && Math.Abs(splitPoint - fy.m_height) > epsilon)
						{
							splitPoint = -1f;
						}
						// On a piece taller than the whole destination, a split that would leave
						// more than the fixed 2.7777777 of space unused is rejected with -2.
						if (splitPoint > 0f && this.m_ld.vertAvailSpace - splitPoint > 2.7777777f && !fixedDropTOC && pieceHeight > this.m_destRect.Height)
						{
							splitPoint = -2f;
						}
						// If SmartCut finds a cut at the bottom of the available space, the
						// calculated split is dropped with -2 so the fallback below uses the smart
						// cut. The exception is a subreport split at the top of its report that
						// the cut would reach.
						if (splitPoint > 0f && !fy.m_bKeepTogether && !fixedDropTOC)
						{
							float num3 = section.SmartCut(splitStart + this.m_ld.vertAvailSpace);
							if (fy.m_bSubReportsInProgress && section.m_subReportSplitPos > fy.m_splitStart && section.m_subReportSplitTopOfReport && num3 >= splitPoint)
							{
								num3 = -1f;
							}
							if (num3 != -1f)
							{
								splitPoint = -2f;
							}
						}
						if (splitPoint > 0f)
						{
							fy.m_splitPoint = splitPoint;
							inFixedDropDecision = true;
						}
						else
						{
							// Fallback: take the smart cut, clamped to no earlier than the split
							// start. If it is at the start, nothing fits, so the page ends; in
							// down-across layout with a column still left, the later column-drop
							// code handles it instead.
							float smartCutOrig = section.SmartCut(splitStart + this.m_ld.vertAvailSpace);
							if (smartCutOrig < splitStart)
							{
								smartCutOrig = splitStart;
							}
							if (smartCutOrig != -1f && smartCutOrig != splitStart)
							{
								splitPoint = smartCutOrig;
								if (splitPoint == 0f || splitPoint - splitStart == 0f)
								{
									if (this.m_ld.colDir == ColumnDirection.DownAcross)
									{
										if (this.m_ld.curCol == this.m_ld.colCount - 1)
										{
											this.m_ld.m_bPageIsFull = true;
											if (restore)
											{
												fy.m_SectionData = section.ResaveData(fy.m_SectionData);
											}
											return false;
										}
									}
									else
									{
										this.m_ld.m_bPageIsFull = true;
										if (restore)
										{
											fy.m_SectionData = section.ResaveData(fy.m_SectionData);
										}
										return false;
									}
								}
							}
							else
							{
								// Less than one unit of space left mid-page with a piece that
								// doesn't fit: move to the next down-across column if possible,
								// otherwise end the page.
								if (this.m_ld.vertAvailSpace < 1f && !this.m_ld.bStartOfPage && !this.m_bParentDoesntWrap && fy.GetPieceHeight() > this.m_ld.vertAvailSpace)
								{
									if (this.m_ld.bInsideColumnArea && this.m_ld.colDir == ColumnDirection.DownAcross && this.m_ld.curCol != this.m_ld.colCount - 1 && this.m_ld.ypos != this.m_ld.yColumnStart)
									{
										this.m_ld.curCol++;
										if (this.m_ld.ypos > this.m_ld.maxColumnPos)
										{
											this.m_ld.maxColumnPos = this.m_ld.ypos;
										}
										this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
										this.m_ld.ypos = this.m_ld.yColumnStart;
										this.m_ld.bStartOfColumn = true;
										this.ProcessColRepeatGH(pieceIndex);
										if (restore)
										{
											fy.m_SectionData = section.ResaveData(fy.m_SectionData);
										}
										if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
										{
											return true;
										}
										continue;
									}
									else
									{
										this.m_ld.m_bPageIsFull = true;
										if (restore)
										{
											fy.m_SectionData = section.ResaveData(fy.m_SectionData);
										}
										return false;
									}
								}
								// With no usable cut, the piece is cut exactly at the bottom of
								// the space. Example: height 500, start 0, space 320 gives split
								// 320, so this piece shows 0 to 320 and the rest follows.
								float num4 = fy.m_height - splitStart;
								splitPoint = -1f;
								if (num4 > this.m_ld.vertAvailSpace)
								{
									num4 = this.m_ld.vertAvailSpace;
									splitPoint = splitStart + num4;
								}
							}
							fy.m_splitPoint = splitPoint;
							// An oversized piece ends the page unless more down-across columns
							// remain; either way it is split.
							if (pieceHeight > this.m_ld.vertAvailSpace)
							{
								if (!this.m_ld.bInsideColumnArea || this.m_ld.colDir != ColumnDirection.DownAcross || this.m_ld.curCol == this.m_ld.colCount - 1)
								{
									this.m_ld.m_bPageIsFull = true;
								}
								inFixedDropDecision = true;
							}
						}
						// Subreports are asked again with the height actually chosen for this
						// piece, if it differs from the earlier offer.
						if (inFixedDropDecision && fy.m_splitPoint - fy.m_splitStart != num2 && section.HasSubReports() && !fy.m_bOutputCompleted && section.SubReportsNeedLayout())
						{
							SubReportLayoutArgs queryLayoutInfo = default(SubReportLayoutArgs);
							queryLayoutInfo.m_execID = fy.m_instanceID;
							queryLayoutInfo.m_execID2 = fy.m_uniqueID;
							queryLayoutInfo.m_page = this.m_page;
							queryLayoutInfo.m_splitPos = fy.m_splitStart;
							queryLayoutInfo.m_targetRect = this.m_destRect;
							queryLayoutInfo.m_targetRect.Y += this.m_ld.ypos;
							queryLayoutInfo.m_targetRect.Height = fy.m_splitPoint - fy.m_splitStart;
							queryLayoutInfo.m_bParentAtStartOfPage = this.m_ld.bStartOfPage;
							section.SR_QueryLayout(this.m_process.m_report, queryLayoutInfo);
							fy.m_height = section.Height;
						}
						if (restore)
						{
							fy.m_SectionData = section.ResaveData(fy.m_SectionData);
						}
					}
				}

				// A split inside the column area with columns left does not end the page. The
				// piece is cut, its continuation is inserted after it, and DroppedToNewColumn
				// makes the cursor move to the next column later.
				if (this.m_ld.bInsideColumnArea && inFixedDropDecision && this.m_ld.curCol != this.m_ld.colCount - 1)
				{
					inFixedDropDecision = false;
					DroppedToNewColumn = true;
					if (!fy.m_bSaved)
					{
						fy.m_SectionData = section.BackupData();
						fy.m_bSaved = true;
					}
					if (!fy.m_bOutputCompleted)
					{
						// The continuation gets uniqueID + 1 and piece number + 1, starts at the
						// split point and covers height - split. This piece shrinks to split -
						// start, gets bit 2 so it advances the cursor, and hands its last-piece
						// flag on. Example: height 500, split 320 gives ranges 320 and 180.
						var tempItemR = new LayoutPiece();
						fy.CopyData(tempItemR);
						if (fixedDropTOC)
						{
							// The out flag from CalcSplitPoint marks this piece as a page break,
							// so layout stops after it.
							fy.m_bPageBreak = true;
						}
						tempItemR.m_uniqueID = fy.m_uniqueID + 1U;
						tempItemR.m_layoutPieceNo = (short)(fy.m_layoutPieceNo + 1);
						tempItemR.m_splitPoint = -1f;
						tempItemR.m_splitStart = splitPoint;
						tempItemR.m_splitRange = fy.m_height - splitPoint;
						tempItemR.m_bReadyForOutput = false;
						fy.m_splitRange = splitPoint - fy.m_splitStart;
						fy.m_layoutActions |= 2;
						tempItemR.m_bLastPiece = fy.m_bLastPiece;
						fy.m_bLastPiece = false;
						this.m_layoutList.Insert(pieceIndex + 1, tempItemR);
					}
				}
				else if (inFixedDropDecision && !fy.m_bOutputCompleted)
				{
					var tempItemF = new LayoutPiece();
					fy.CopyData(tempItemF);
					if (fixedDropTOC)
					{
						fy.m_bPageBreak = true;
					}
					tempItemF.m_uniqueID = fy.m_uniqueID + 1U;
					tempItemF.m_layoutPieceNo = (short)(fy.m_layoutPieceNo + 1);
					tempItemF.m_splitPoint = -1f;
					tempItemF.m_splitStart = splitPoint;
					tempItemF.m_splitRange = fy.m_height - splitPoint;
					if (tempItemF.m_splitRange < 0f)
					{
						tempItemF.m_splitRange = 0f;
					}
					tempItemF.m_bReadyForOutput = false;
					fy.m_splitRange = splitPoint - fy.m_splitStart;
					fy.m_layoutActions |= 2;
					tempItemF.m_bLastPiece = fy.m_bLastPiece;
					fy.m_bLastPiece = false;
					this.m_layoutList.Insert(pieceIndex + 1, tempItemF);
				}
				
				if (this.m_ld.bInsideColumnArea)
				{
					// Column width dc = (baseWidth - (colCount - 1) * spacing) / colCount. The
					// last column's width is baseWidth minus its X, which absorbs rounding.
					// Example: 600 wide, 3 columns, spacing 30 gives dc 180 and X values 0, 210
					// and 420.
					float dc = (this.m_baseWidth - (float)(this.m_ld.colCount - 1) * this.m_ld.colSpacing) / (float)this.m_ld.colCount;
					fy.m_renderRect.X = (dc + this.m_ld.colSpacing) * (float)this.m_ld.curCol;
					if (this.m_ld.curCol == this.m_ld.colCount - 1)
					{
						fy.m_renderRect.Width = this.m_baseWidth - fy.m_renderRect.X;
					}
					else
					{
						fy.m_renderRect.Width = dc;
					}
				}
				else
				{
					fy.m_renderRect.X = 0f;
					fy.m_renderRect.Width = this.m_baseWidth;
				}
				// Print-at-bottom pieces sit with their bottom on the bottom of the available
				// space: Y = ypos + space - height. Example: ypos 300, space 400, height 50 gives
				// Y = 650.
				if (fy.pSection.m_bPrintAtBottom)
				{
					float pieceHeightP;
					if (fy.m_splitPoint == -1f)
					{
						pieceHeightP = pieceHeight;
					}
					else
					{
						pieceHeightP = fy.m_splitPoint - fy.m_splitStart;
					}
					fy.m_renderRect.Y = this.m_ld.ypos + this.m_ld.vertAvailSpace - pieceHeightP;
					fy.m_renderRect.Height = pieceHeightP;
				}
				else
				{
					fy.m_renderRect.Y = this.m_ld.ypos;
					if (fy.m_splitPoint == -1f)
					{
						fy.m_renderRect.Height = pieceHeight;
					}
					else
					{
						fy.m_renderRect.Height = fy.m_splitPoint - fy.m_splitStart;
					}
				}
				// Stamps the current pass ID, which CommitLayout and the next ReLayout use to tell
				// new placements from old.
				fy.m_execID2 = this.m_process.m_execID2;
				// Page footers are positioned by ReLayout's footer pass and take no space from the
				// cursor.
				if (sectType == SectionType.PageFooter)
				{
					return false;
				}
				// Non-empty content clears the start-of-column state. Group headers that repeat,
				// carry a keep setting or open a pending keep group do not count.
				switch (sectType)
				{
				case SectionType.GroupHeader:
					if (!fy.m_bRepeating && this.m_ld.grpKeepAllCount == 0 && !this.m_ld.bGrpKeepFirst && fy.m_grpKeepTogether == GroupKeepTogether.None && (fy.m_repStyle & RepeatStyle.All) == RepeatStyle.None && fy.GetPieceHeight() != 0f)
					{
						this.m_ld.bStartOfColumn = false;
					}
					break;
				case SectionType.ReportHeader:
				case SectionType.Detail:
				case SectionType.GroupFooter:
					if (fy.GetPieceHeight() != 0f)
					{
						this.m_ld.bStartOfColumn = false;
					}
					break;
				}
				
				if (sectType == SectionType.GroupHeader && this.m_runningRepeatRefs != null && this.m_runningRepeatRefs.Length != 0)
				{
					this.m_runningRepeatRefs[section.m_groupIndex] = fy;
				}
                // Only pieces with bit 2 that do not underlay the next piece advance the cursor;
                // underlay pieces let the next piece overlap them. Across-down tracks the row
                // height and moves one column right after each piece; past the last column it
                // drops by that height. Example: 3 columns with pieces 40, 60 and 50 high advance
                // ypos by 60.
                if (!section.m_bUnderlayNext && (fy.m_layoutActions & 2) != 0)
				{
					if (!this.m_ld.bInsideColumnArea)
					{
						this.m_ld.ypos += fy.GetPieceHeight();
						this.m_ld.vertAvailSpace -= fy.GetPieceHeight();
					}
					else if (this.m_ld.colDir == ColumnDirection.DownAcross)
					{
						this.m_ld.ypos += fy.GetPieceHeight();
						this.m_ld.vertAvailSpace -= fy.GetPieceHeight();
						if (this.m_ld.ypos > this.m_ld.maxColumnPos)
						{
							this.m_ld.maxColumnPos = this.m_ld.ypos;
						}
						// After the first part of a split is placed, the cursor moves to the next
						// column for the continuation, which is preceded by any repeating column
						// headers. An already-output piece on a clean layout retries at the same
						// index.
						if (DroppedToNewColumn)
						{
							if (this.m_ld.curCol == this.m_ld.colCount - 1)
							{
								this.m_ld.m_bPageIsFull = true;
								return false;
							}
							this.m_ld.curCol++;
							this.m_ld.bStartOfColumn = true;
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
							this.m_ld.ypos = this.m_ld.yColumnStart;
							if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
							{
								return true;
							}
							this.ProcessColRepeatGH(pieceIndex + 1);
							if (fy.m_bOutputCompleted && !this.m_ld.m_fDirty)
							{
								continue;
							}
						}
					}
					else
					{
						if (fy.GetPieceHeight() > this.m_ld.maxLineHeight)
						{
							this.m_ld.maxLineHeight = fy.GetPieceHeight();
						}
						if (DroppedToNewColumn)
						{
							this.m_ld.curCol++;
							this.m_ld.bStartOfColumn = true;
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
							this.m_ld.ypos = this.m_ld.yColumnStart;
							// In across-down layout, a split in the last column leaves curCol
							// equal to colCount, and the page ends below.
							if (this.m_ld.curCol == this.m_ld.colCount)
							{
								inFixedDropDecision = true;
							}
							if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
							{
								return true;
							}
							this.ProcessColRepeatGH(pieceIndex + 1);
						}
						else
						{
							this.m_ld.curCol++;
							this.m_ld.bStartOfColumn = true;
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
							this.m_ld.ypos = this.m_ld.yColumnStart;
							if (this.m_ld.curCol == this.m_ld.colCount)
							{
								this.m_ld.curCol = 0;
								this.m_ld.vertAvailSpace -= this.m_ld.maxLineHeight;
								this.m_ld.ypos += this.m_ld.maxLineHeight;
								this.m_ld.yColumnStart = this.m_ld.ypos;
								this.m_ld.maxLineHeight = 0f;
								if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
								{
									return true;
								}
								this.ProcessColRepeatGH(pieceIndex + 1);
							}
						}
					}
                }
				// Pieces become ready only when no group keep is pending. When a keep is satisfied
				// (the first detail after a FirstDetail header, the footer that closes the last
				// keep-all group) or the NoData event has fired, every earlier unready piece is
				// marked ready and its details are counted.
				bool forceCompleteOutput = false;
				if (this.m_process.m_bDidFireNoData)
				{
					forceCompleteOutput = true;
				}
				if (sectType == SectionType.Detail && this.m_ld.bGrpKeepFirst)
				{
					this.m_ld.bGrpKeepFirst = false;
					if (this.m_ld.grpKeepAllCount == 0)
					{
						forceCompleteOutput = true;
					}
				}
				if (this.m_ld.grpKeepAllCount == 0 && !this.m_ld.bGrpKeepFirst)
				{
					fy.m_bReadyForOutput = true;
				}
				if (fy.m_bReadyForOutput && (fy.m_layoutActions & 2) != 0)
				{
					this.m_spaceUsed = this.m_ld.ypos;
					if (this.m_ld.bInsideColumnArea)
					{
						if (this.m_ld.colDir == ColumnDirection.DownAcross)
						{
							if (this.m_ld.maxColumnPos > this.m_ld.ypos)
							{
								this.m_spaceUsed = this.m_ld.maxColumnPos;
							}
						}
						else if (this.m_ld.curCol != 0)
						{
							this.m_spaceUsed = this.m_ld.yColumnStart + this.m_ld.maxLineHeight;
						}
					}
				}
				// An unsplit footer whose header is visible closes one keep-all group, and one
				// column keep group too if its header keeps columns together.
				if (sectType == SectionType.GroupFooter && this.m_ld.grpKeepAllCount > 0 && fy.m_splitPoint == -1f)
				{
					Section pSection = this.m_process.m_sections[this.m_process.groupHeadersStartPos + section.m_groupIndex];
					if (pSection.IsVisible())
					{
						this.m_ld.grpKeepAllCount--;
						if (pSection.m_columnGrpKeepTogether)
						{
							this.m_ld.colGrpKeepAllCount--;
						}
						if (this.m_ld.grpKeepAllCount == 0)
						{
							forceCompleteOutput = true;
						}
					}
				}
				// Hidden footers recorded on this piece also close keep groups; the count is
				// clamped at 0 and closing the last one releases the pieces.
				if (fy.m_bGroupEndCount != 0 && this.m_ld.grpKeepAllCount > 0)
				{
					this.m_ld.grpKeepAllCount -= fy.m_bGroupEndCount;
					if (this.m_ld.grpKeepAllCount <= 0)
					{
						this.m_ld.grpKeepAllCount = 0;
						if (fy.m_colKeepTogether)
						{
							this.m_ld.colGrpKeepAllCount = 0;
						}
						forceCompleteOutput = true;
					}
				}
				if (forceCompleteOutput)
				{
					for (int j = pieceIndex; j >= 0; j--)
					{
						if (!this.GetItem(j).m_bReadyForOutput)
						{
							if (this.GetItem(j).m_sectType == SectionType.Detail)
							{
								this.m_ld.pageTotalDetailSectionCount++;
							}
							this.GetItem(j).m_bReadyForOutput = true;
						}
					}
					if (fy.m_bReadyForOutput)
					{
						this.m_spaceUsed = this.m_ld.ypos;
						if (this.m_ld.bInsideColumnArea)
						{
							if (this.m_ld.colDir == ColumnDirection.DownAcross)
							{
								if (this.m_ld.maxColumnPos > this.m_ld.ypos)
								{
									this.m_spaceUsed = this.m_ld.maxColumnPos;
								}
							}
							else if (this.m_ld.curCol != 0)
							{
								this.m_spaceUsed += this.m_ld.maxLineHeight;
							}
						}
					}
				}
                // The start-of-page state is cleared by the first non-empty content. Headers
                // repeated on the page and headers still waiting on a keep do not clear it, so a
                // page holding only repeated headers still counts as its start.
                switch (sectType)
				{
				case SectionType.GroupHeader:
					if (!fy.m_bRepeating && this.m_ld.grpKeepAllCount == 0 && !this.m_ld.bGrpKeepFirst && fy.m_grpKeepTogether == GroupKeepTogether.None && (fy.m_repStyle & RepeatStyle.OnPage) == RepeatStyle.None && (fy.m_repStyle & RepeatStyle.OnPageIncludeNoDetail) == RepeatStyle.None && fy.GetPieceHeight() != 0f)
					{
						this.m_ld.bStartOfPage = false;
					}
					break;
				case SectionType.ReportHeader:
				case SectionType.Detail:
				case SectionType.GroupFooter:
				case SectionType.ReportFooter:
                    if (fy.GetPieceHeight() != 0f)
					{
						this.m_ld.bStartOfPage = false;
					}
					break;
				}
				// Exactly zero space after a piece that does not advance the cursor forces a move
				// to the next column, or the end of the page.
				if (this.m_ld.vertAvailSpace == 0f && (fy.m_layoutActions & 2) == 0)
				{
					if (this.m_ld.bInsideColumnArea)
					{
						if (this.m_ld.colDir == ColumnDirection.DownAcross)
						{
							if (this.m_ld.curCol == this.m_ld.colCount - 1)
							{
								this.m_ld.m_bPageIsFull = true;
								return false;
							}
							this.m_ld.curCol++;
							this.m_ld.bStartOfColumn = true;
							if (this.m_ld.ypos > this.m_ld.maxColumnPos)
							{
								this.m_ld.maxColumnPos = this.m_ld.ypos;
							}
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
							this.m_ld.ypos = this.m_ld.yColumnStart;
							if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
							{
								return true;
							}
							this.ProcessColRepeatGH(pieceIndex + 1);
						}
						else
						{
							if (fy.GetPieceHeight() > this.m_ld.maxLineHeight)
							{
								this.m_ld.maxLineHeight = fy.GetPieceHeight();
							}
							if (this.m_ld.vertAvailSpace == 0f)
							{
								this.m_ld.m_bPageIsFull = true;
								return false;
							}
							this.m_ld.curCol++;
							this.m_ld.bStartOfColumn = true;
							this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
							this.m_ld.ypos = this.m_ld.yColumnStart;
							if (this.m_ld.curCol == this.m_ld.colCount)
							{
								this.m_ld.curCol = 0;
								this.m_ld.vertAvailSpace -= this.m_ld.maxLineHeight;
								this.m_ld.ypos += this.m_ld.maxLineHeight;
								this.m_ld.yColumnStart = this.m_ld.ypos;
								this.m_ld.maxLineHeight = 0f;
							}
							if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
							{
								return true;
							}
							this.ProcessColRepeatGH(pieceIndex + 1);
						}
					}
					else
					{
						this.m_ld.m_bPageIsFull = true;
						return false;
					}
				}

				// The page ends when no space is left and no down-across column remains, or when a
				// split was decided and the continuation must go to the next page.
				if ((this.m_ld.vertAvailSpace <= 0f && (!this.m_ld.bMultiColumn || this.m_ld.colDir != ColumnDirection.DownAcross || this.m_ld.curCol == this.m_ld.colCount - 1)) || inFixedDropDecision)
				{
					this.m_ld.m_bPageIsFull = true;
					return false;
				}
				if (fy.m_bPageBreak)
				{
					this.m_ld.m_bPageIsFull = true;
					return false;
				}
                if (sectType != SectionType.PageHeader && sectType != SectionType.PageFooter)
				{
					// True when this piece reaches the end of its section, within 0.001. Only then
					// do break-after, print-at-bottom and new-column-after apply. A piece split
					// across columns in multi-column layout never counts as the end.
					bool flag3 = fy.m_splitStart + fy.m_splitRange >= fy.m_height - 0.001;
					if (this.m_ld.colCount > 1 && DroppedToNewColumn)
					{
						flag3 = false;
					}
					if (flag3)
					{
						// Repeating group headers at the start of a page ignore their break-after
						// settings, so repeated headers do not cause empty pages.
						if (sectType != SectionType.GroupHeader || fy.m_repStyle == RepeatStyle.None || !this.m_ld.bStartOfPage)
						{
							if (newPage == NewPage.After || newPage == NewPage.BeforeAfter)
							{
								this.m_ld.m_bPageIsFull = true;
								return false;
							}
							if (fy.pSection.m_bPrintAtBottom && fy.GetPieceHeight() != 0f && sectType != SectionType.ReportFooter)
							{
								this.m_ld.m_bPageIsFull = true;
								return false;
							}
						}
						if ((runningNewColumn == NewColumn.After || runningNewColumn == NewColumn.BeforeAfter || (fy.pSection.m_bPrintAtBottom && sectType != SectionType.ReportFooter)) && (fy.m_layoutActions & 2) != 0 && (sectType != SectionType.GroupHeader || fy.m_repStyle == RepeatStyle.None || !this.m_ld.bStartOfPage))
						{
							if (this.m_ld.colDir == ColumnDirection.DownAcross)
							{
								if (this.m_ld.ypos != this.m_ld.yColumnStart)
								{
									if (this.m_ld.curCol == this.m_ld.colCount - 1)
									{
										this.m_ld.m_bPageIsFull = true;
										return false;
									}
									this.m_ld.curCol++;
									this.m_ld.bStartOfColumn = true;
									if (this.m_ld.ypos > this.m_ld.maxColumnPos)
									{
										this.m_ld.maxColumnPos = this.m_ld.ypos;
									}
									this.m_ld.vertAvailSpace += this.m_ld.ypos - this.m_ld.yColumnStart;
									this.m_ld.ypos = this.m_ld.yColumnStart;
									if (this.m_ld.colGrpKeepAllCount != 0 && this.ProcessColumnGrpKeepTogether(pieceIndex))
									{
										return true;
									}
									this.ProcessColRepeatGH(pieceIndex + 1);
								}
							}
							else if (this.m_ld.curCol != 0)
							{
								this.m_ld.curCol = 0;
								this.m_ld.vertAvailSpace -= this.m_ld.maxLineHeight;
								this.m_ld.ypos += this.m_ld.maxLineHeight;
								this.m_ld.yColumnStart = this.m_ld.ypos;
								this.m_ld.maxLineHeight = 0f;
								this.ProcessColRepeatGH(pieceIndex + 1);
							}
						}
					}
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Frees every cached repeat piece so GetRepeatingPiece can hand each one out again in this
		/// pass.
		/// </summary>
		private void MarkRepeatingPiecesUnused()
		{
			for (int num = this.m_repeatingItems.Count, i = 0; i < num; i++)
			{
				((RepeatingItem)this.m_repeatingItems[i]).m_bUsed = false;
			}
		}

		/// <summary>
		/// Decides which group headers to repeat at the top of the page and inserts them. It skips
		/// the leading report and page headers, then scans forward: a group footer limits the
		/// candidates to groups up to its index, and a detail means details follow. Group k repeats
		/// if details follow, or for OnPageIncludeNoDetail if a group section of height &gt; 0 at
		/// level k or deeper appears before a closing footer. It is not repeated when that group's
		/// header already appears in the leading run of group headers. Returns true if a visible
		/// copy was inserted.
		/// </summary>
		private bool ProcessPageRepeatGH()
		{
			bool flag = false;
			if (this.m_repeatRefs == null || this.m_repeatRefs.Length == 0)
			{
				return false;
			}
			int num = this.m_process.groupCount;
			int listCount = this.m_layoutList.Count;
			int i = 0;
			while (i < listCount)
			{
				LayoutPiece fy = this.GetItem(i);
				if (fy.m_sectType != SectionType.ReportHeader && fy.m_sectType != SectionType.PageHeader)
				{
					break;
				}
				i++;
			}
			int num2 = i;
			bool flag2 = false;
			for (int j = num2; j < listCount; j++)
			{
				if (this.GetItem(j).m_sectType == SectionType.GroupFooter)
				{
					num = this.GetItem(j).pSection.m_groupIndex + 1;
					break;
				}
				if (this.GetItem(j).m_sectType == SectionType.Detail)
				{
					flag2 = true;
					break;
				}
			}
			bool[] array = new bool[this.m_process.groupCount];
			int k = 0;
			while (k < this.m_process.groupCount)
			{
				array[k] = false;
				k++;
			}
			for (k = 0; k < num; k++)
			{
				bool flag3 = false;
				LayoutPiece fy = this.m_repeatRefs[k];
				if (fy != null && (fy.m_repStyle == RepeatStyle.OnPageIncludeNoDetail || flag2))
				{
					if (fy.m_repStyle != RepeatStyle.None)
					{
						if (fy.m_repStyle == RepeatStyle.OnPageIncludeNoDetail && !flag2)
						{
							for (int l = num2; l < listCount; l++)
							{
								LayoutPiece fy2 = this.GetItem(l);
								if (fy2.pSection.m_groupIndex >= k && (fy2.m_sectType == SectionType.GroupFooter || fy2.m_sectType == SectionType.GroupHeader))
								{
									flag3 = (fy2.pSection.Height > 0f);
								}
								if ((fy2.m_sectType == SectionType.GroupFooter && fy2.pSection.m_groupIndex >= k) || flag3)
								{
									break;
								}
							}
							if (!flag3)
							{
								continue;
							}
						}
						array[k] = true;
					}
					for (int l = num2; l < listCount; l++)
					{
						LayoutPiece fy3 = this.GetItem(l);
						if (fy3.m_sectType != SectionType.GroupHeader)
						{
							break;
						}
						if (fy3.pSection.m_groupIndex == k)
						{
							array[k] = false;
							break;
						}
					}
				}
			}
			for (k = 0; k < num; k++)
			{
				if (array[k])
				{
					int l;
					// Each copy goes after the leading group headers with a level no deeper than
					// its own, keeping outer groups above inner ones.
					for (l = num2; l < listCount; l++)
					{
						LayoutPiece fy4 = this.GetItem(l);
						if (fy4.m_sectType != SectionType.GroupHeader || fy4.pSection.m_groupIndex > k)
						{
							break;
						}
					}
					LayoutPiece fy5 = this.m_repeatRefs[k];
					if (fy5 != null)
					{
						LayoutPiece repeatingPiece = this.GetRepeatingPiece(this.m_process, fy5);
						repeatingPiece.bRepeatPiece = true;
						if (repeatingPiece.pSection.Visible)
						{
							this.m_layoutList.Insert(l, repeatingPiece);
							this.m_ld.m_fDirty = true;
							flag = true;
						}
						listCount++;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Inserts copies of OnColumn repeating headers at layoutIndex when a new column starts,
		/// taken from the running references. Copies are inserted before a group header, a detail,
		/// or a group footer whose section index is below 2 * groupCount - j, where j is the first
		/// group with a repeat style. Before a group header only outer groups are copied, and none
		/// before a level-0 header. Returns the dirty flag, which any insert sets.
		/// </summary>
		private bool ProcessColRepeatGH(int layoutIndex)
		{
			int i = layoutIndex;
			if (this.m_runningRepeatRefs == null || this.m_runningRepeatRefs.Length == 0)
			{
				return false;
			}
			int num2 = this.m_process.groupCount;
			if (layoutIndex < this.m_layoutList.Count)
			{
				int j;
				for (j = 0; j < num2; j++)
				{
					LayoutPiece fy = this.m_runningRepeatRefs[j];
					if (fy != null && fy.m_repStyle != RepeatStyle.None)
					{
						break;
					}
				}
				if (this.GetItem(layoutIndex).m_sectType != SectionType.GroupHeader && this.GetItem(i).m_sectType != SectionType.Detail)
				{
					if (this.GetItem(layoutIndex).m_sectType != SectionType.GroupFooter || j == num2)
					{
						return false;
					}
					int num = 2 * this.m_process.groupCount - j;
					if (this.m_process.m_sections.IndexOf(this.GetItem(layoutIndex).pSection) >= num)
					{
						return false;
					}
				}
				if (this.GetItem(i).m_sectType == SectionType.GroupHeader)
				{
					num2 = this.GetItem(i).pSection.m_groupIndex;
					if (num2 == 0)
					{
						return false;
					}
				}
			}
			for (int k = 0; k < num2; k++)
			{
				LayoutPiece fy2 = this.m_runningRepeatRefs[k];
				if (fy2 != null && (fy2.m_repStyle & RepeatStyle.OnColumn) != RepeatStyle.None)
				{
					LayoutPiece repeatingPiece = this.GetRepeatingPiece(this.m_process, fy2);
					if (repeatingPiece != null && (repeatingPiece.m_repStyle & RepeatStyle.OnColumn) != RepeatStyle.None)
					{
						var fy = new LayoutPiece();
						repeatingPiece.CopyData(fy);
						fy.bRepeatPiece = true;
						fy.m_bLastPiece = repeatingPiece.m_bLastPiece;
						this.m_layoutList.Insert(i, fy);
						i++;
						this.m_ld.m_fDirty = true;
					}
				}
			}
			if (this.m_ld.m_fDirty)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a cached copy of the reference header if one is unused in this pass. Otherwise
		/// builds one: saves the section, loads the reference's snapshot, formats it with
		/// m_bIsRepeating set, records the new height and snapshot, queues any fix-up and puts the
		/// section back. m_autoCount is one more than the last matching cached item's count.
		/// </summary>
		private LayoutPiece GetRepeatingPiece(ReportProcess process, LayoutPiece pRef)
		{
			int num = 0;
			for (int j = 0; j < this.m_repeatingItems.Count; j++)
			{
				RepeatingItem fz = (RepeatingItem)this.m_repeatingItems[j];
				if (fz.m_pReference == pRef && fz.m_pReference.m_instanceID == pRef.m_instanceID)
				{
					num = fz.m_autoCount;
					if (!fz.m_bUsed)
					{
						fz.m_bUsed = true;
						return fz.m_pItem;
					}
				}
			}
			var fz2 = new RepeatingItem();
			fz2.m_pReference = pRef;
			fz2.m_autoCount = num + 1;
			fz2.m_bUsed = true;
			var fy = new LayoutPiece();
			pRef.CopyData(fy);
			fy.bRepeatPiece = true;
			// A repeated header with no column setting gets a column break before it, so the
			// repeat starts its own column.
			if (fy.m_runningNewColumn == NewColumn.None)
			{
				fy.m_runningNewColumn = NewColumn.Before;
			}
			fy.m_bLastPiece = pRef.m_bLastPiece;
			fy.m_bOutputCompleted = false;
			fz2.m_pItem = fy;
			this.BackupSection(fy.pSection);
			SectionBackupData fx = fy.pSection.BackupData();
			if (fy.m_bSaved)
			{
				fy.pSection.RestoreData(fy.m_SectionData);
				pRef.m_SectionData = fy.pSection.BackupData();
				fy.m_SectionData = null;
			}
			fy.pSection.m_bIsRepeating = true;
			this.m_process.FormatSection(fy.pSection);
			this.m_process.m_aggregator.ApplyLevel0PageCount(this.m_process.m_sections.IndexOf(fy.pSection));
			fy.m_height = fy.pSection.Height;
			fy.m_splitRange = fy.m_height;
			fy.m_splitPoint = -1f;
			fy.m_SectionData = fy.pSection.BackupData();
			fy.m_bSaved = true;
			fy.pSection.m_bIsRepeating = false;
			this.m_repeatingItems.Add(fz2);
			if (fy.pSection.m_bNeedsFixUp)
			{
				this.m_process.AddFixUp(true, fz2.m_pItem, default(PieceRenderArgs));
			}
			fy.pSection.RestoreData(fx);
			return fz2.m_pItem;
		}

		internal void AddSection(Section section)
		{
            this.AddSection(section, -1);
		}

		/// <summary>
		/// Every call advances the process instance ID, including calls for invisible sections, so
		/// IDs of visible pieces can skip. A visible section becomes one unsplit piece covering its
		/// full height. The first piece of each group header is kept as that group's repeat
		/// reference. The piece is then laid out, except for a zero-height subreport section that
		/// cannot grow.
		/// </summary>
		internal void AddSection(Section section, int insPos)
		{
			uint instanceID = this.m_process.m_instanceID;
			this.m_process.m_instanceID = instanceID + 1U;
			if (section.Visible)
			{
				this.m_bDidOutput = true;
				var fy = new LayoutPiece();
				fy.m_execID2 = 4294967295U;
				fy.pSection = section;
				fy.m_height = section.Height;
				fy.m_splitPoint = -1f;
				fy.m_splitStart = 0f;
				fy.m_splitRange = fy.m_height;
				fy.m_uniqueID = 0U;
				fy.m_layoutPieceNo = 0;
				fy.m_instanceID = this.m_process.m_instanceID;
				fy.m_layoutActions = section.m_layoutAction;
				fy.m_sectType = section.Type;
				fy.m_newPage = section.m_newPage;
				fy.m_runningNewColumn = section.m_newColumn;
				fy.m_bKeepTogether = section.m_bKeepTogether;
				fy.m_grpKeepTogether = section.m_grpKeepTogether;
				fy.m_colKeepTogether = section.m_columnGrpKeepTogether;
				fy.m_bColumnLayout = section.m_bColumnLayout;
				fy.m_repStyle = section.m_repeatStyle;
				fy.m_bRepeating = section.m_bIsRepeating;
				fy.m_isRepeated = section._isRepeated;
				this.UpdateSectionNewColumnPageForRepeatToFill(fy);
				SectionType sectType = fy.m_sectType;
				if (sectType == SectionType.GroupHeader)
				{
					if (this.m_repeatRefs == null || this.m_repeatRefs.Length == 0)
					{
						this.m_repeatRefs = new LayoutPiece[this.m_process.groupCount];
						this.m_runningRepeatRefs = new LayoutPiece[this.m_process.groupCount];
						for (int i = 0; i < this.m_process.groupCount; i++)
						{
							this.m_repeatRefs[i] = null;
							this.m_runningRepeatRefs[i] = null;
						}
					}
					if (this.m_repeatRefs[section.m_groupIndex] == null)
					{
						this.m_repeatRefs[section.m_groupIndex] = fy;
					}
				}
				if (insPos == -1)
				{
					// A page header goes after any leading report headers and replaces an existing
					// page header there instead of adding a second one.
					if (sectType == SectionType.PageHeader)
					{
						int listCount = this.GetListCount();
						int j;
						for (j = 0; j < listCount; j++)
						{
							if (this.GetItem(j).m_sectType != SectionType.ReportHeader)
							{
								break;
							}
						}
						if (j != listCount && this.GetItem(j).m_sectType == SectionType.PageHeader)
						{
							this.m_layoutList[j] = fy;
						}
						else
						{
							this.m_layoutList.Insert((j == 0) ? 0 : j, fy);
						}
					}
					else
					{
						this.m_layoutList.Add(fy);
					}
				}
				else if (this.GetItem(0).m_sectType == SectionType.ReportHeader || this.GetItem(0).m_sectType == SectionType.PageHeader)
				{
					// With a leading report or page header, insPos counts from the slot after it.
					this.m_layoutList.Insert(1 + insPos, fy);
				}
				else
				{
					this.m_layoutList.Insert(insPos, fy);
				}
				if (section.m_bNeedsFixUp)
				{
					this.m_process.AddFixUp(true, fy, default(PieceRenderArgs));
				}
				if (fy.pSection.HasSubReports() && !fy.pSection.CanGrow && fy.m_height == 0f)
				{
					return;
				}
				this.ReLayout();
			}
			else if (section.Type == SectionType.Detail)
			{
				// A hidden detail only bumps the unqueue count of the last piece.
				int count = this.m_layoutList.Count;
				if (count != 0)
				{
					this.GetItem(count - 1).m_unqueueCount++;
				}
			}
			else if (section.Type == SectionType.GroupFooter)
			{
				// A hidden footer whose header is visible is recorded on the last piece, so
				// keep-together counting and group page counts still close that group.
				int count = this.m_layoutList.Count;
				if (count != 0)
				{
					int headerIndex = this.m_process.groupHeadersStartPos + section.m_groupIndex;
					if (this.m_process.m_sections[headerIndex].IsVisible())
					{
						this.GetItem(count - 1).m_bGroupEndCount++;
						this.m_ld.m_fDirty = true;
					}
				}
			}
		}

		/// <summary>
		/// One-shot adjustment applied only while m_repeatDetailFilled is set and there is exactly
		/// one group. Multi-column: details and headers get a column break before, and footers
		/// without a setting get one after. Single column: the same with page breaks. The flag is
		/// cleared after use.
		/// </summary>
		private void UpdateSectionNewColumnPageForRepeatToFill(LayoutPiece pNewItem)
		{
            if (!this.m_repeatDetailFilled)
            {
				return;
            }
            if (this.m_process.groupCount != 1)
			{
				return;
			}
            Section pSection = pNewItem.pSection;
            if (this.m_process.nColumns > 1)
            {
                if (pSection.Type == SectionType.Detail || pSection.Type == SectionType.GroupHeader)
                {
                    switch (pSection.m_newColumn)
                    {
                        case NewColumn.None:
                            pNewItem.m_runningNewColumn = NewColumn.Before;
                            break;
                        case NewColumn.After:
                            pNewItem.m_runningNewColumn = NewColumn.BeforeAfter;
                            break;
                        default:
                            break;
                    }
                }
                else if (pSection.Type == SectionType.GroupFooter && pSection.m_newColumn == NewColumn.None)
                {
                    pNewItem.m_runningNewColumn = NewColumn.After;
                }
            }
            else
            {
                if (pSection.Type == SectionType.Detail || pSection.Type == SectionType.GroupHeader)
                {
                    switch (pSection.m_newPage)
                    {
                        case NewPage.None:
                            pNewItem.m_newPage = NewPage.Before;
                            break;
                        case NewPage.After:
                            pNewItem.m_newPage = NewPage.BeforeAfter;
                            break;
                        default:
                            break;
                    }
                }
                else if (pSection.Type == SectionType.GroupFooter && pSection.m_newPage == NewPage.None)
                {
                    pNewItem.m_newPage = NewPage.After;
                }
            }
			this.m_repeatDetailFilled = false;
		}

		internal bool IsReportHeaderCompleted()
		{
			return true;
		}

		/// <summary>
		/// Example: height 1000, footer reserve 80, used 600 gives 320 left.
		/// </summary>
		internal float SpaceLeft()
		{
			return this.m_destRect.Height - this.m_pageFooterReserve - this.m_spaceUsed;
		}

		/// <summary>
		/// Returns the larger of the used space and the bottom of underlay-next group headers.
		/// </summary>
		internal float SpaceUsed()
		{
			if (this.m_spaceUsed <= this.m_groupHeaderBottom)
			{
				return this.m_groupHeaderBottom;
			}
			return this.m_spaceUsed;
		}

		public void SetDirty(bool flag)
		{
			this.m_ld.m_fDirty = flag;
		}

		/// <summary>
		/// Saves or restores the engine geometry and layout state to a stream. Fields are written
		/// and read in exactly the same order and types, so both branches must change together. The
		/// commit list is copied to or from pCommitArray by reference; the layout list and
		/// pItemArray are not touched.
		/// </summary>
		public void ExchangePerPiece(Stream pStream, ArrayList pItemArray, ArrayList pCommitArray, bool save)
		{
			if (save)
			{
				var bwriter = new BinaryWriter(pStream);
				bwriter.Write(m_destRect.X);
				bwriter.Write(m_destRect.Y);
				bwriter.Write(m_destRect.Width);
				bwriter.Write(m_destRect.Height);
				bwriter.Write(m_baseWidth);
				bwriter.Write(m_spaceUsed);
				bwriter.Write(m_bDidOutput);
				bwriter.Write(m_bStartsAtNewPage);
				bwriter.Write(m_ld.bGrpKeepFirst);
				bwriter.Write(m_ld.bInsideColumnArea);
				bwriter.Write(m_ld.bMultiColumn);
				bwriter.Write(m_ld.bStartOfColumn);
				bwriter.Write(m_ld.bStartOfPage);
				bwriter.Write(m_ld.colAvailSpace);
				bwriter.Write(m_ld.colCount);
				bwriter.Write((int)m_ld.colDir);
				bwriter.Write(m_ld.colSpacing);
				bwriter.Write(m_ld.curCol);
				bwriter.Write(m_ld.grpKeepAllCount);
				bwriter.Write(m_ld.m_bPageIsFull);
				bwriter.Write(m_ld.m_fDirty);
				bwriter.Write(m_ld.m_relayoutPosition);
				bwriter.Write(m_ld.maxColumnPos);
				bwriter.Write(m_ld.maxLineHeight);
				bwriter.Write(m_ld.pageTotalDetailSectionCount);
				bwriter.Write(m_ld.vertAvailSpace);
				bwriter.Write(m_ld.yColumnStart);
				bwriter.Write(m_ld.ypos);
				bwriter.Write(m_pageFooterReserve);
				bwriter.Write(m_bCommitState);
				bwriter.Write(m_lockProgressiveOutput);
			}
			else
			{
				var breader = new BinaryReader(pStream);
				m_destRect.X = breader.ReadSingle();
				m_destRect.Y = breader.ReadSingle();
				m_destRect.Width = breader.ReadSingle();
				m_destRect.Height = breader.ReadSingle();
				m_baseWidth = breader.ReadSingle();
				m_spaceUsed = breader.ReadSingle();
				m_bDidOutput = breader.ReadBoolean();
				m_bStartsAtNewPage = breader.ReadBoolean();
				m_ld.bGrpKeepFirst = breader.ReadBoolean();
				m_ld.bInsideColumnArea = breader.ReadBoolean();
				m_ld.bMultiColumn = breader.ReadBoolean();
				m_ld.bStartOfColumn = breader.ReadBoolean();
				m_ld.bStartOfPage = breader.ReadBoolean();
				m_ld.colAvailSpace = breader.ReadSingle();
				m_ld.colCount = breader.ReadInt32();
				m_ld.colDir = (ColumnDirection)breader.ReadInt32();
				m_ld.colSpacing = breader.ReadSingle();
				m_ld.curCol = breader.ReadInt32();
				m_ld.grpKeepAllCount = breader.ReadInt32();
				m_ld.m_bPageIsFull = breader.ReadBoolean();
				m_ld.m_fDirty = breader.ReadBoolean();
				m_ld.m_relayoutPosition = breader.ReadInt32();
				m_ld.maxColumnPos = breader.ReadSingle();
				m_ld.maxLineHeight = breader.ReadSingle();
				m_ld.pageTotalDetailSectionCount = breader.ReadInt32();
				m_ld.vertAvailSpace = breader.ReadSingle();
				m_ld.yColumnStart = breader.ReadSingle();
				m_ld.ypos = breader.ReadSingle();
				m_pageFooterReserve = breader.ReadSingle();
				m_bCommitState = breader.ReadBoolean();
				m_lockProgressiveOutput = breader.ReadBoolean();
			}

			int num;
			if (save)
			{
				num = this.m_commitList.Count;
			}
			else
			{
				// When restoring, the current commit list is replaced entirely by the pieces in
				// pCommitArray.
				this.ClearCommitList();
				num = pCommitArray.Count;
			}
			for (int i = 0; i < num; i++)
			{
				LayoutPiece fy;
				if (save)
				{
					fy = (LayoutPiece)this.m_commitList[i];
					pCommitArray.Add(fy);
				}
				else
				{
					fy = (LayoutPiece)pCommitArray[i];
					this.m_commitList.Add(fy);
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Clears and drops the lists and references and disposes the drawing log; the pieces held
		/// in the lists are not disposed one by one.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ArrayList commitList = this.m_commitList;
				if (commitList != null)
				{
					commitList.Clear();
				}
				this.m_commitList = null;
				if (this.m_layoutList != null)
				{
					this.m_layoutList.Clear();
					this.m_layoutList = null;
				}
				if (this.m_runningRepeatRefs != null)
				{
					this.m_runningRepeatRefs = null;
				}
				if (this.m_repeatRefs != null)
				{
					this.m_repeatRefs = null;
				}
				if (this.m_repeatingItems != null)
				{
					this.m_repeatingItems.Clear();
					this.m_repeatingItems = null;
				}
				_layoutDrawingLog.Dispose();
			}
		}

		public void ClearDrawingLog()
        {
            _layoutDrawingLog.Clear();
        }

		/// <summary>
		/// Owning process; it supplies the sections, pass and instance IDs, group positions and the
		/// report services.
		/// </summary>
		private readonly ReportProcess m_process;

		/// <summary>
		/// Set by AddSection for any visible section and by OutputLayout when real content is
		/// drawn.
		/// </summary>
		private bool m_bDidOutput;

		/// <summary>
		/// Height consumed on the page, updated as pieces become ready; SpaceLeft and SpaceUsed
		/// read it.
		/// </summary>
		private float m_spaceUsed;

		/// <summary>
		/// Bottom of the lowest underlay-next group header, folded into one page height by
		/// CalculateGroupHeaderHeight.
		/// </summary>
		private float m_groupHeaderBottom;

		private float m_pageFooterReserve;

		private float m_baseWidth;

		private bool m_lockProgressiveOutput;

		/// <summary>
		/// Cursor and column state for the current pass; reset at the start of each full ReLayout
		/// pass.
		/// </summary>
		private LayoutState m_ld;

		private readonly SectionDrawingLog _layoutDrawingLog;

		/// <summary>
		/// Requests the one-time break adjustment in UpdateSectionNewColumnPageForRepeatToFill for
		/// the next visible section.
		/// </summary>
		internal bool m_repeatDetailFilled;

		/// <summary>
		/// Working copy of the repeat references during a pass, indexed by group; copied to and
		/// from m_repeatRefs around each pass.
		/// </summary>
		private LayoutPiece[] m_runningRepeatRefs;

		/// <summary>
		/// Latest header piece per group index, used for repeating headers on a new page; created
		/// with groupCount entries.
		/// </summary>
		private LayoutPiece[] m_repeatRefs;

		/// <summary>
		/// Cache of RepeatingItem entries so repeated headers are formatted once and reused across
		/// restarts.
		/// </summary>
		private ArrayList m_repeatingItems;

		/// <summary>
		/// Pieces in page order; split sections appear as consecutive pieces sharing an instance
		/// ID.
		/// </summary>
		private List<LayoutPiece> m_layoutList;

		private Page m_page;

		/// <summary>
		/// Destination area on the page; piece render rects are relative to its top-left corner.
		/// </summary>
		private RectangleF m_destRect;

		private const float EMPTY_SPACE_THRESHOLD = 1f;

		private static int g_relayoutCount;

		/// <summary>
		/// Tolerance for height comparisons when deciding whether a piece overruns the space.
		/// </summary>
		private const float epsilon = 1E-06f;

		/// <summary>
		/// Pieces moved out of the layout list by CommitLayout and waiting for OutputLayout.
		/// </summary>
		public ArrayList m_commitList;

		public bool m_bStartsAtNewPage;

		public bool m_bParentDoesntWrap;

		/// <summary>
		/// Pass ID meaning not yet placed; it compares greater than any real pass ID.
		/// </summary>
		public const uint EXECID_DEFAULT = 4294967295U;

		public bool m_bCommitState;

		private struct LayoutState
		{
			/// <summary>
			/// Current column, 0-based; across-down layout briefly lets it reach colCount before
			/// wrapping to a new row.
			/// </summary>
			public int curCol;

			/// <summary>
			/// True until non-empty, non-repeat content is placed; breaks and keep checks are
			/// relaxed while it holds.
			/// </summary>
			public bool bStartOfPage;

			public bool bStartOfColumn;

			public bool bInsideColumnArea;

			public bool bGrpKeepFirst;

			/// <summary>
			/// Number of open keep-all groups; while it is above zero, pieces are not marked ready.
			/// </summary>
			public int grpKeepAllCount;

			public int colGrpKeepAllCount;

			/// <summary>
			/// Top of the current column block; each column move sets ypos back to it.
			/// </summary>
			public float yColumnStart;

			/// <summary>
			/// Lowest point reached by any down-across column, where layout resumes when the column
			/// area closes.
			/// </summary>
			public float maxColumnPos;

			/// <summary>
			/// Tallest piece in the current across-down row.
			/// </summary>
			public float maxLineHeight;

			public float ypos;

			public float vertAvailSpace;

			public float colAvailSpace;

			public int pageTotalDetailSectionCount;

			public bool m_fDirty;

			/// <summary>
			/// Index where an incremental ReLayout resumes; 0 means a full restart.
			/// </summary>
			public int m_relayoutPosition;

			public bool m_bPageIsFull;

			public bool bMultiColumn;

			public int colCount;

			public float colSpacing;

			public ColumnDirection colDir;
		}

		/// <summary>
		/// Arguments for rendering one piece: output rectangle in page units and the range of the
		/// section to draw.
		/// </summary>
		internal struct PieceRenderArgs
		{
			public RectangleF outRect;

			public Page m_page;

			public float drawStartPos;

			public float drawEndPos;
		}

		internal struct SubReportRenderArgs
		{
			public uint m_execID;

			public uint m_execID2;

			public RectangleF m_targetRect;

			public float m_splitPos;

			public bool m_bParentAtStartOfPage;

			public Page m_page;

			public bool m_fromFixUp;
		}

		internal struct SubReportLayoutArgs
		{
			public uint m_execID;

			public uint m_execID2;

			public RectangleF m_targetRect;

			public float m_splitPos;

			public bool m_bParentAtStartOfPage;

			public Page m_page;
		}

		internal class SectionBackupData : IDisposable
		{
			/// <summary>
			/// Number of pieces sharing this snapshot; CopyData raises it, and Dispose lowers it
			/// and frees the stream at zero.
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

			public NewPage m_newPage;

			public float m_Height;

			public MemoryStream m_stream;

			private bool bdisposed;

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Marks the object disposed after the first call, so repeated calls do not lower
			/// refCount again.
			/// </summary>
			protected virtual void Dispose(bool bdisposing)
			{
				if (!this.bdisposed)
				{
					if (bdisposing)
					{
						this.refCount--;
						if (this.refCount == 0 && this.m_stream != null)
						{
							this.m_stream.Dispose();
							this.m_stream = null;
						}
					}
				}
                this.bdisposed = true;
			}
		}

		internal class LayoutPiece : IDisposable
		{
			/// <summary>
			/// New pieces default to being the last piece of their section and not yet placed by
			/// any pass.
			/// </summary>
			public LayoutPiece()
			{
				this.m_bLastPiece = true;
				this.m_execID2 = 4294967295U;
			}

			public RectangleF m_renderRect = RectangleF.Empty;

			public bool m_bSaved;

			public SectionBackupData m_SectionData;

			public bool m_bOutputCompleted;

			public bool m_bCommitted;

			public bool m_bReadyForOutput;

			public Section pSection;

			public uint m_instanceID;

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

			public byte m_layoutActions;

			public int m_unqueueCount;

			public int m_bGroupEndCount;

			public uint m_uniqueID;

			public short m_layoutPieceNo;

			public float m_splitPoint;

			public float m_splitStart;

			public float m_splitRange;

			/// <summary>
			/// Pass that last placed the piece, or EXECID_DEFAULT when unplaced.
			/// </summary>
			public uint m_execID2;

			public bool m_bLastPiece;

			private bool disposed;

			/// <summary>
			/// The height a piece shows on this page is its split range, not the whole section
			/// height.
			/// </summary>
			public float GetPieceHeight()
			{
				return this.m_splitRange;
			}

			public bool NeedsSplit()
			{
				return this.m_splitPoint != -1f;
			}

			/// <summary>
			/// Copies the section settings and the split geometry. The snapshot is shared, with its
			/// refCount raised. uniqueID is set to EXECID_DEFAULT. The render rect, readiness,
			/// commit state, pass ID and last-piece flag are not copied, so callers set what they
			/// need.
			/// </summary>
			public void CopyData(LayoutPiece pDest)
			{
				pDest.m_bOutputCompleted = this.m_bOutputCompleted;
				pDest.m_bSaved = this.m_bSaved;
				if (this.m_bSaved)
				{
					if (this.m_SectionData != null)
					{
						pDest.m_SectionData = this.m_SectionData;
						if (pDest.m_SectionData != null)
						{
							pDest.m_SectionData.refCount++;
						}
						pDest.m_bSaved = true;
					}
				}
				pDest.m_bSubReportsInProgress = this.m_bSubReportsInProgress;
				pDest.m_height = this.m_height;
				pDest.pSection = this.pSection;
				pDest.m_sectType = this.m_sectType;
				pDest.m_newPage = this.m_newPage;
				pDest.m_runningNewColumn = this.m_runningNewColumn;
				pDest.m_bKeepTogether = this.m_bKeepTogether;
				pDest.m_grpKeepTogether = this.m_grpKeepTogether;
				pDest.m_colKeepTogether = this.m_colKeepTogether;
				pDest.m_bColumnLayout = this.m_bColumnLayout;
				pDest.m_bRepeating = this.m_bRepeating;
				pDest.m_repStyle = this.m_repStyle;
				pDest.bRepeatPiece = this.bRepeatPiece;
				pDest.m_isRepeated = this.m_isRepeated;
				pDest.m_instanceID = this.m_instanceID;
				pDest.m_uniqueID = 4294967295U;
				pDest.m_layoutPieceNo = this.m_layoutPieceNo;
				pDest.m_splitPoint = this.m_splitPoint;
				pDest.m_splitStart = this.m_splitStart;
				pDest.m_splitRange = this.m_splitRange;
				pDest.m_layoutActions = this.m_layoutActions;
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Disposing a piece also disposes its section and its snapshot reference.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						Section section = this.pSection;
						if (section != null)
						{
							section.Dispose();
							this.pSection = null;
						}
						if (this.m_SectionData != null)
						{
							this.m_SectionData.Dispose();
							this.m_SectionData = null;
						}
					}
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Cache entry linking a reference header piece to the formatted copy used when that header
		/// repeats; m_bUsed limits each copy to one use per pass.
		/// </summary>
		internal class RepeatingItem : IDisposable
		{
			public LayoutPiece m_pReference;

			public int m_autoCount;

			public bool m_bUsed;

			public LayoutPiece m_pItem;

			private bool disposed;

			public RepeatingItem()
			{
				this.m_pReference = null;
				this.m_pItem = null;
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						LayoutPiece pReference = this.m_pReference;
						if (pReference != null)
						{
							pReference.Dispose();
							this.m_pReference = null;
						}
						if (this.m_pItem != null)
						{
							this.m_pItem.Dispose();
							this.m_pItem = null;
						}
					}
				}
				this.disposed = true;
			}
		}
	}
}
