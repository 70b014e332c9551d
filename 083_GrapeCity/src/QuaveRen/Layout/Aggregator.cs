/*
 * Gathers running summary figures (sum, count, min, max, variance, standard deviation and their
 * distinct-value forms) for text boxes and report-info controls that have a summary type, and
 * writes the results back into those controls. PrepareTotalsArray walks every section of the
 * process and builds a CTotalInfo for each summarising control. Each entry is evaluated in place
 * (level 0), listed on its section's m_totalsInfo for a later fix-up, or left out entirely when it
 * runs in the report header. Values reach an entry directly through AddNew/DAddNew or through a
 * queue that UnQueueVal drains later, and the Undo methods step the latest addition back.
 * ApplyLevel0TotalFields turns the figures for one section into a value for each control, and
 * ResetPageTotals and ResetGroupTotals clear counters for page totals and for one group index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Holds the summary state for one run. m_report supplies the running page number, and
	/// m_process supplies the section list and the group header and footer start positions.
	/// </summary>
	internal class Aggregator
	{
		#region Data Members

		private SectionReport   m_report;
		private ProcessReport    m_process;
	    /// <summary>
	    /// Every CTotalInfo registered through AddItemToTotals. It is created only when the first
	    /// summary is prepared, so it can be null, and each public loop returns early in that case.
	    /// </summary>
	    private List<CTotalInfo> _totals;
	    /// <summary>
	    /// Receives the same object references as Totals, so a change made through one list is seen
	    /// through the other. Clear() empties only Totals and leaves this list filled.
	    /// </summary>
	    private List<CTotalInfo> _totalsForGlobalStored;
	
		#endregion

		#region Constructors

		public Aggregator(SectionReport report, ProcessReport process)
		{
			this.m_report = report;
			this.m_process = process;

		}
	
		/// <summary>
		/// Drops both back references and empties both lists. After this, Totals is null and the
		/// public loops do nothing, but methods that read m_process or m_report must not be called.
		/// </summary>
		public void Dispose()
		{
			this.m_report = null;
			this.m_process = null;
	        if (_totals != null)
	        {
	            _totals.Clear();
				_totals = null;
	        }
	        if (_totalsForGlobalStored != null)
	        {
	            _totalsForGlobalStored.Clear();
				_totalsForGlobalStored = null;
	        }
		}

		#endregion

	    #region nested classes COLLECTIONS

		/// <summary>
		/// Accumulator for one summarising control. It keeps the plain sums, count, min and max,
		/// plus a second set (d-prefixed) that grows only when a distinct key is new. level 0 marks
		/// entries that ApplyLevel0TotalFields evaluates, level -1 marks all others, and groupIndex
		/// is -1 when the entry is tied to no group.
		/// </summary>
		internal class CTotalInfo
		{
		    public int                               sectionIndex;
		    public TextBox                           m_pField;
		    public ReportInfo                        m_reportInfo;
		    public SummaryType                       m_smType;
		    public SummaryRunning                    m_smRunning;
		    public int                               groupIndex;
		    public int                               level;
		    public bool                              bDistinct;
		    /// <summary>
		    /// Set by each DAddNew so that UndoDAddNew knows whether to back out the distinct
		    /// figures. Only the most recent call is remembered.
		    /// </summary>
		    public bool                              bWasNewHashEntry;
		    public double                            sqTotal;
		    public double                            total;
		    public double                            count;
		    public double                            min;
		    /// <summary>
		    /// Minimum as it stood before the most recent lowering. UndoAddNew restores it, so only
		    /// one step of undo is kept. prevmax works the same way for the maximum.
		    /// </summary>
		    public double                            prevmin;
		    public double                            max;
		    public double                            prevmax;
		    public double                            dsqTotal;
		    public double                            dtotal;
		    public double                            dcount;
		    
		    /// <summary>
		    /// Keys of the distinct values seen so far; only keys matter and the stored values are
		    /// null. StringDictionary stores keys in lower case, so "A" and "a" count as one
		    /// distinct value.
		    /// </summary>
		    private StringDictionary                 m_pHash;
		    /// <summary>
		    /// True until the first value arrives, so that the first value seeds min and max
		    /// instead of being compared with their 0.0 defaults.
		    /// </summary>
		    private bool                             bFirstUpdate;
		    /// <summary>
		    /// Values waiting to be added. m_dqueue holds the matching distinct keys at the same
		    /// indexes.
		    /// </summary>
		    private ArrayList                        m_queue;
		    private ArrayList                        m_dqueue;
		    public ARControl                         Control;
		    /// <summary>
		    /// When set, the computed number is turned into a DateTime with FromOADate before it is
		    /// given to the control.
		    /// </summary>
		    public bool isDate;

		    public CTotalInfo()
			{
				Reset();
			}
			
		    /// <summary>
		    /// Full reset that also empties both queues, so values still waiting are dropped.
		    /// prevmin and prevmax are left alone; the next first update sets them again.
		    /// </summary>
		    public void Reset()
		    {
		        bFirstUpdate = true;
		        sqTotal      = 0.0;
		        total        = 0.0;
		        count        = 0.0;
		        min          = 0.0;
		        max          = 0.0;
		        if (m_pHash != null)
		            m_pHash.Clear();
		        dsqTotal = 0.0;
		        dtotal   = 0.0;
		        dcount   = 0.0;
		        if (m_queue != null)
		            m_queue.Clear();
		        if (m_dqueue != null)
		            m_dqueue.Clear();
		    }

			/// <summary>
			/// Same as Reset but keeps the queues, so values queued and not yet applied still count
			/// after the reset.
			/// </summary>
			public void ResetCounters()
			{
				bFirstUpdate = true;
				sqTotal      = 0.0;
				total        = 0.0;
				count        = 0.0;
				min          = 0.0;
				max          = 0.0;
				if (m_pHash != null)
					m_pHash.Clear();
				dsqTotal = 0.0;
				dtotal   = 0.0;
				dcount   = 0.0;
			}



		    /// <summary>
		    /// Example: 5, 3, 8 gives total 5, sq 25, count 1, min = max = 5 after the first value.
		    /// After 3: total 8, sq 34, count 2, min 3, prevmin 5. After 8: total 16, sq 98, count
		    /// 3, max 8, prevmax 5.
		    /// </summary>
		    public void AddNew(double val)
		    {
		        if (bFirstUpdate)
		        {
		            sqTotal      = val*val;
		            total        = val;
		            count        = 1.0;
		            prevmin      = 0.0;
		            min          = val;
		            prevmax      = 0.0;
		            max          = val;
		            bFirstUpdate = false;
		        }
		        else
		        {
		            sqTotal += val*val;
		            total += val;
		            count++;

			        if (val < min) 
			        {
				        prevmin = min;
			            min = val;
			        }
					if (val > max) 
					{
				        prevmax = max;
						max = val;
					}
		        }
		    }



		    /// <summary>
		    /// Reverses the sums and the count of the last AddNew, then sets min and max back to
		    /// the values saved before their latest change.
		    /// </summary>
		    public void UndoAddNew(double val)
		    {
		        sqTotal -= val*val;
		        total -= val;
		        count--;
		        min = prevmin;
		        max = prevmax;
		    }


		    /// <summary>
		    /// Defers the value. Nothing reaches the totals until UnQueueVal drains it.
		    /// </summary>
		    public void QueueVal(double val)
		    {
		        if (m_queue == null)
		            m_queue = new ArrayList();
		        m_queue.Add(val);
		    }

		    /// <summary>
		    /// Example: keys "a", "b", "a" with values 2, 3, 2 give dtotal 5 and dcount 2, while
		    /// the plain figures give total 7 and count 3.
		    /// </summary>
		    public void DAddNew(double val, string distinctValue)
		    {
		        if (bFirstUpdate)
		        {
		            if (m_pHash == null)
		                m_pHash = new StringDictionary();

		            // Reset and ResetCounters clear the hash whenever bFirstUpdate becomes true
		            // again, so this Add does not meet a key left from an earlier run.
		            m_pHash.Add(distinctValue, null);
		            dsqTotal         = val*val;
		            dtotal           = val;
		            dcount           = 1.0;
		            bWasNewHashEntry = true;
		        }
		        else if (m_pHash != null)
		        {
		            // does this string exist already?
		            if (!m_pHash.ContainsKey(distinctValue))
		            {
		                // if not, add it to the distinct hash list
		                m_pHash.Add(distinctValue, null);
		                bWasNewHashEntry = true;
		                dsqTotal += val*val;
		                dtotal += val;
		                dcount++;
		            }
		            else
		                bWasNewHashEntry = false;
		        }

		        // Must run after the distinct branch, because AddNew clears bFirstUpdate. Calling
		        // it first would send the very first value into the else branch, where no hash
		        // exists yet.
		        AddNew(val);
		    }



		    /// <summary>
		    /// Takes the distinct figures back only if the latest DAddNew saw a new key, and
		    /// removes that key from the hash.
		    /// </summary>
		    public void UndoDAddNew(double val, string dval)
		    {
		        if (bWasNewHashEntry)
		        {
		            dsqTotal -= val*val;
		            dtotal -= val;
		            dcount--;
		            m_pHash.Remove(dval);
		        }

		        UndoAddNew(val);
		    }


		    /// <summary>
		    /// Drains the oldest values first. amount is capped at the queue size, so with 5 queued
		    /// and amount 3 the first three are added and two remain. A negative amount is not
		    /// allowed, since RemoveRange rejects a negative count.
		    /// </summary>
		    public void UnQueueVal(int amount)
		    {
		        if (m_queue == null || m_queue.Count == 0)
		            return;

		        if (amount > m_queue.Count)
		            amount = m_queue.Count;

		        // The distinct path reads both queues at the same index, so m_dqueue must hold at
		        // least as many entries as are taken. If nothing was queued through DQueueVal, the
		        // plain path runs even for a distinct entry.
		        if (bDistinct && m_dqueue != null)
		        {
		            for (int i = 0; i < amount; i++)
		            {
		                DAddNew((double)m_queue[i], (string)m_dqueue[i]);
		            }
		            m_queue.RemoveRange(0, amount);
		            m_dqueue.RemoveRange(0, amount);
		        }
		        else
		        {
		            for (int i = 0; i < amount; i++)
		            {
		                AddNew((double)m_queue[i]);
		            }
		            m_queue.RemoveRange(0, amount);
		        }
		    }



		    /// <summary>
		    /// Removes only the newest queued value; the queue must not be empty.
		    /// </summary>
		    public void UndoQueueVal(double val)
		    {
		        m_queue.RemoveAt(m_queue.Count - 1);
		    }

		    /// <summary>
		    /// The key is stored before QueueVal adds the value, which keeps both queues the same
		    /// length and aligned by index.
		    /// </summary>
		    public void DQueueVal(double val, string dval)
		    {
		        if (m_dqueue == null)
		            m_dqueue = new ArrayList();

		        m_dqueue.Add(dval);
		        QueueVal(val);
		    }



		    /// <summary>
		    /// Removes the newest key and value together, so the two queues stay aligned.
		    /// </summary>
		    public void UndoDQueueVal(double val, string dval)
		    {
		        m_dqueue.RemoveAt(m_dqueue.Count - 1);
		        UndoQueueVal(val);
		    }

		    /// <summary>
		    /// Gives the text box's CountNullValues flag, or false when the entry belongs to a
		    /// report-info control.
		    /// </summary>
		    public bool GetCountNullValuesCR11787()
		    {
		        if (m_pField != null)
		            return m_pField.CountNullValues;
		        else
		            return false;
		    }

		    /// <summary>
		    /// True only for a text box whose function is Count or DCount and whose DataField is
		    /// null or empty.
		    /// </summary>
		    public bool IsCountWithoutDataField()
		    {
		        if (m_pField != null)
		        {
		            if (m_pField.SummaryFunc == SummaryFunc.Count || m_pField.SummaryFunc == SummaryFunc.DCount)
		                return String.IsNullOrEmpty(m_pField.DataField);
		            else
		                return false;
		        }
				return false;
		    }



		    public SummaryType GetSMType()
		    {
		        return m_smType;
		    }



		    public SummaryRunning GetSMRunning()
		    {
		        return m_smRunning;
		    }

			/// <summary>
			/// Field-by-field copy. The hash and the two queue lists are copied as references, so
			/// the clone and the original share those collections.
			/// </summary>
			public CTotalInfo Clone()
			{
				var newObj = new CTotalInfo();
				newObj.sectionIndex = this.sectionIndex;
				newObj.m_pField = this.m_pField;
				newObj.m_reportInfo = this.m_reportInfo;
				newObj.m_smType = this.m_smType;
				newObj.m_smRunning = this.m_smRunning;
				newObj.groupIndex = this.groupIndex;
				newObj.level = this.level;
				newObj.bDistinct = this.bDistinct;
				newObj.bWasNewHashEntry = this.bWasNewHashEntry;
				newObj.sqTotal = this.sqTotal;
				newObj.total = this.total;
				newObj.count = this.count;
				newObj.min = this.min;
				newObj.prevmin = this.prevmin;
				newObj.max = this.max;
				newObj.prevmax = this.prevmax;
				newObj.dsqTotal = this.dsqTotal;
				newObj.dtotal = this.dtotal;
				newObj.dcount = this.dcount;
				newObj.m_pHash = this.m_pHash;
				newObj.bFirstUpdate = this.bFirstUpdate;
				newObj.m_queue = this.m_queue;
				newObj.m_dqueue = this.m_dqueue;
				newObj.Control = this.Control;
				newObj.isDate = this.isDate;
				return newObj;
			}
		}

		#endregion		// COLLECTIONS

		#region Public Methods

		internal List<CTotalInfo> Totals
	    {
	        get { return _totals; }
	        set { _totals = value; }
	    }

	    internal List<CTotalInfo> TotalsForGlobalStored
	    {
	        get { return _totalsForGlobalStored; }
	        set { _totalsForGlobalStored = value; }
	    }

	    /// <summary>
	    /// Both lists are emptied first, so preparing again does not register a control twice.
	    /// Sections are then processed in index order.
	    /// </summary>
	    public void PrepareTotalsArray()
		{
            int nSection;

            ClearItemFromTotals();

            int sectionsSize = this.m_process.m_sections.Count;
            for (nSection = 0; nSection < sectionsSize; nSection++)
                PrepareTotalsArrayItem(nSection);
		}

		public void SaveTotalsData(BinaryWriter writer, int sectionIndex)
		{
		}

		public void LoadTotalsData(BinaryReader reader, int sectionIndex)
		{
		}

		/// <summary>
		/// Rebuilds this section's fix-up list and flags, then creates an entry for each text box
		/// or report-info control whose summary type is not NoSummary.
		/// </summary>
		public void PrepareTotalsArrayItem(int sectionIndex)
		{
			int cC;
		    int numCtrl;
			string sGroupName = null;
		    Section cS = m_process.m_sections[sectionIndex];

		    if(cS.m_totalsInfo != null)
		        cS.m_totalsInfo.Clear();

		    // Cleared here so the flags show only what this pass finds.
		    cS.m_bGlobalNeedsFixUp = false;
			cS.m_bNeedsFixUp       = false;
		    SectionType theSectionType = cS.Type;
		    numCtrl = cS.Controls.Count;
		    for (cC = 0; cC < numCtrl; cC++)
		    {
			    var tb = cS.Controls[cC] as TextBox;
                var ri = cS.Controls[cC] as ReportInfo;
				// Controls of any other type are skipped.
				if (tb != null || ri != null)
				{
				    SummaryType summaryType;

                        summaryType = tb == null ? ri.SummaryType : tb.SummaryType;

				    if (summaryType != SummaryType.NoSummary)
					{
				        if(tb == null)
				            sGroupName = ri.SummaryGroup;
				        else
                            sGroupName = tb.SummaryGroup;

				        // A SubTotal needs a non-empty group name, otherwise no entry is made; any
				        // other summary type is accepted without a group.
				        if ((sGroupName != null && sGroupName.Length > 0) ||
                            summaryType != SummaryType.SubTotal)
					    {
                            //need to add and hook up data structure
						    CTotalInfo totals = new CTotalInfo();
		                    bool bGlobal = false;
		                    // -1 means the entry is not evaluated in place until a rule below sets
		                    // 0.
		                    totals.level = -1;
                            totals.Control = cS.Controls[cC];
                            if (tb == null)
                                totals.m_reportInfo = ri;
                            else
                                totals.m_pField = tb;
                            totals.m_smType = summaryType;
                            // Report-info running mode: All by default, Group when a group name is
                            // set (even an empty one), and None in the report header, which
                            // overrides both.
                            if (tb == null)
                            {
                                totals.m_smRunning = SummaryRunning.All;
                                if (sGroupName != null)
                                    totals.m_smRunning = SummaryRunning.Group;
                                if (theSectionType == SectionType.ReportHeader)
                                    totals.m_smRunning = SummaryRunning.None;
                            }
                            else
                            {
                                totals.m_smRunning = tb.SummaryRunning;
                            }

                            // A running GrandTotal placed in the page footer is handled as a
                            // PageTotal from here on.
                            if (totals.m_smType == SummaryType.GrandTotal &&
                                totals.m_smRunning != SummaryRunning.None && cS.Type == SectionType.PageFooter)
                            {
                                totals.m_smType = SummaryType.PageTotal;
                            }

                            totals.sectionIndex = sectionIndex;
							totals.groupIndex = -1;

		                    //Set up sectionIndex and groupIndex
		                    if (summaryType == SummaryType.SubTotal ||
                                summaryType == SummaryType.PageCount)
		                    {
		                        int n1;

		                        // -1 means no section matched the group name. Headers map by
		                        // position: with headers starting at 2, section 4 gives groupIndex
		                        // 2.
		                        n1 = this.m_process.m_sections.IndexOf(sGroupName);

                                if(n1 == -1)
                                {
                                    // A named group that is not found stops the report with an
                                    // error naming the control. A PageCount with no group keeps
                                    // groupIndex -1.
                                    if (!String.IsNullOrEmpty(sGroupName))
		                                throw new ReportException(String.Format(Resources.AggergatorException1, sGroupName) + String.Format("Please check Control '{0}'", totals.Control.Name));
		                            if (summaryType == SummaryType.SubTotal)
                                        totals.groupIndex = 0;
                                }
		                        else
                                {
                                    // Footers are counted back from groupCount, which makes a
                                    // footer map to the same index as its matching header. For
                                    // example, with groupCount 3 and footers starting at 10,
                                    // section 10 gives 2 and section 12 gives 0.
                                    if (n1 >= this.m_process.groupFootersStartPos)
                                        totals.groupIndex = this.m_process.groupCount - 1 - (n1 - this.m_process.groupFootersStartPos);
                                    else
		                                totals.groupIndex = n1 - this.m_process.groupHeadersStartPos;
                                }
		                    }

                            // Running entries in the report header become global and are not
                            // registered at all. A text-box PageCount running All is evaluated in
                            // place, a page-footer PageTotal stays at -1, and all others get level
                            // 0.
                            if (totals.GetSMRunning() != SummaryRunning.None)
				            {
								if (theSectionType == SectionType.ReportHeader)
					            {
					                bGlobal = true;
					            }
					            else if (totals.GetSMType() == SummaryType.PageCount)
					            {
					                // PageCount should be processed at the beginning of the page in which control is located.
					                if (ri == null && totals.GetSMRunning() == SummaryRunning.All)
					                    totals.level = 0;
					            }
					            else if (!(theSectionType == SectionType.PageFooter &&
					                       totals.GetSMType() == SummaryType.PageTotal))
					            {
					                totals.level = 0;
					            }
					        }
					        else
					        {
					                // Non-running entries get level 0 only in two cases: a
					                // group-footer SubTotal whose groupIndex is at least the
					                // footer's own index, and a page-footer PageTotal. Example:
					                // groupCount 3 and footers from 10 give section 11 own index
					                // 1, so groups 1 and 2 qualify.
					                switch(theSectionType)
					                {
					                    case SectionType.GroupFooter:
											if (summaryType == SummaryType.SubTotal && totals.groupIndex >= this.m_process.groupCount - 1 - (sectionIndex - this.m_process.groupFootersStartPos))
					                            totals.level = 0;
					                        else
					                        {
					                          //Do nothing, since these values are maintained
					                          //for the group footer already
					                        }

					                        break;
					                    case SectionType.PageHeader:
					                        //Do nothing, since summary for current page cannot be controlled by PageHeader
					                        break;
					                    case SectionType.PageFooter:
					                        if (summaryType == SummaryType.PageTotal)
					                            totals.level = 0;
					                        break;
					                    case SectionType.ReportHeader:
					                        //Do nothing, since all values should be calculated by default
					                        break;
					                    case SectionType.ReportFooter:
					                        //Do nothing, since all summary values are already taken care of
					                        break;
					                    case SectionType.Detail:
					                        //Do nothing, since all values can reset at start of each detail
					                        break;
					                    default:
					                        break;
					                }
					            // Any entry not evaluated in place means the section must be fixed
					            // up later.
					            if (totals.level != 0)
					            {
					                cS.m_bGlobalNeedsFixUp = true;
					            }
					        }

				            // A report-info entry is put on the section's fix-up list only when it
				            // has a page-N string.
				            if (!bGlobal)
                            {
                                if (totals.level != 0)
                                {
                                    cS.m_bGlobalNeedsFixUp = true;
                                    if (cS.m_totalsInfo == null)
                                        cS.m_totalsInfo = new ArrayList();

                                    if (ri != null)
                                    {
                                        if (ri.HasPageNString())
                                            cS.m_totalsInfo.Add(totals);
                                    }
                                    else
                                        cS.m_totalsInfo.Add(totals);
                                }

					            SummaryFunc summaryFunc;
					            if (tb != null)
					                summaryFunc = tb.SummaryFunc;
					            else if (ri != null)
                                    summaryFunc = ri.SummaryFunc;
					            else
		                            summaryFunc = SummaryFunc.Sum;

                                // Distinct functions set bDistinct, which UnQueueVal reads to
                                // choose DAddNew over AddNew.
                                switch(summaryFunc)
					            {
									case SummaryFunc.DSum:
									case SummaryFunc.DAvg:
									case SummaryFunc.DCount:
					                case SummaryFunc.DVar:
					                case SummaryFunc.DVarP:
					                case SummaryFunc.DStdDev:
					                case SummaryFunc.DStdDevP:
					                    totals.bDistinct = true;
					                    break;

									default:
										totals.bDistinct = false;
					                    break;
					            }

					            // The lists are created only when the first entry is registered.
					            if (Totals == null)
					                Totals = new List<CTotalInfo>();

					            if (TotalsForGlobalStored == null)
					                TotalsForGlobalStored = new List<CTotalInfo>();
                                // A report-info control with a page-N string registers itself.
                                // With a page-M string it also registers a clone that does not
                                // run, which goes on the section's fix-up list. With neither
                                // string it is not added to Totals.
                                if (ri != null)
                                {
                                    if (ri.HasPageNString())
                                        AddItemToTotals(totals);
                                    if (ri.HasPageMString())
                                    {
                                        cS.m_bGlobalNeedsFixUp = true;
                                        CTotalInfo mtotals = totals.Clone();
                                        mtotals.m_smRunning = SummaryRunning.None;
                                        AddItemToTotals(mtotals);
                                        if (cS.m_totalsInfo == null)
                                            cS.m_totalsInfo = new ArrayList();
                                        cS.m_totalsInfo.Add(mtotals);
                                    }
                                }
                                else
                                AddItemToTotals(totals);

					        }//if(!bGlobal)
					    }//if(...)
					}
				}
			}//for
		}


		/// <summary>
		/// Only non-running page totals are reset. ResetCounters keeps their queued values.
		/// </summary>
		public void ResetPageTotals()
		{
		    if (Totals == null)
		        return;

		    int tC;
		    int numCtrl = Totals.Count;
		    for (tC = 0; tC < numCtrl; tC++)
		    {
		        CTotalInfo t = Totals[tC];
		        if (t.GetSMType() == SummaryType.PageTotal && t.GetSMRunning() == SummaryRunning.None)
		            t.ResetCounters();
		    }
		}

		/// <summary>
		/// Fully resets each entry whose groupIndex equals level, queues included. Entries with
		/// groupIndex -1 are reached only when -1 is passed.
		/// </summary>
		public void ResetGroupTotals(int level)
		{
		    if (Totals == null)
		        return;

		    int tC;
		    int numCtrl = Totals.Count;
		    for (tC = 0; tC < numCtrl; tC++)
		    {
		        CTotalInfo t = Totals[tC];
				if (t.groupIndex == level)
		            t.Reset();
		    }
		}

	    /// <summary>
	    /// -1 turns off the group zeroing in the full overload.
	    /// </summary>
	    public void ApplyLevel0TotalFields(int sectionIndex) => ApplyLevel0TotalFields(sectionIndex, -1);
	    /// <summary>
	    /// Computes a value for each level-0 entry of the section. Example with 5, 3, 8: count 3,
	    /// sq 98, total 16, so Var = (294 - 256) / 6 ≈ 6.33 and VarP = 38 / 9 ≈ 4.22.
	    /// </summary>
	    public void ApplyLevel0TotalFields(int secIndex, int baseGroupIndex)
	    {
	        if (Totals == null)
	            return;

	        int tC;
	        int numCtrl = Totals.Count;
	        for (tC = 0; tC < numCtrl; tC++)
	        {
	            CTotalInfo t = Totals[tC];
	            if (t.level == 0 && t.sectionIndex == secIndex)
	            {
	                double v;
	                if (t.GetSMType() == SummaryType.PageCount)
	                {
	                    // One more than the running page number that m_report returns.
	                    v = (m_report.GetRunningPageNo() + 1);
	                }
	                else
	                {
	                    SummaryFunc summaryFunc;
	                    if (t.m_pField != null)
	                        summaryFunc = t.m_pField.SummaryFunc;
	                    else if (t.m_reportInfo != null)
	                        summaryFunc = t.m_reportInfo.SummaryFunc;
	                    else
	                        summaryFunc = SummaryFunc.Sum;

                        switch(summaryFunc)
	                    {
	                        case SummaryFunc.Sum :
	                            v = t.total;
	                            break;
	                        case SummaryFunc.Avg :
	                            v = t.total/t.count;
	                            break;
	                        case SummaryFunc.Count :
	                            v = t.count;
	                            break;

	                        case SummaryFunc.Min :
	                            v = t.min;
	                            break;
	                        case SummaryFunc.Max :
	                            v = t.max;
	                            break;
	                        case SummaryFunc.Var :
	                            // With one value or none, sample variance has no divisor, so 0 is
	                            // used.
	                            if (t.count <= 1.0)
	                                v = 0.0;
	                            else
	                                v = (t.count*t.sqTotal - t.total*t.total) / (t.count*(t.count-1.0));
	                            break;
	                        case SummaryFunc.VarP :
	                            if (t.count <= 0.0)
	                                v = 0.0;
	                            else
	                                v = (t.count*t.sqTotal - t.total*t.total) / (t.count*t.count);
	                            break;
	                        case SummaryFunc.StdDev :
	                            if (t.count <= 1.0)
	                                v = 0.0;
	                            else
	                                v = Math.Sqrt((t.count*t.sqTotal - t.total*t.total) / (t.count*(t.count-1.0)));
	                            break;
	                        case SummaryFunc.StdDevP :
	                            if (t.count <= 0.0)
	                                v = 0.0;
	                            else
	                                v = Math.Sqrt((t.count*t.sqTotal - t.total*t.total) / (t.count*t.count));
	                            break;

	                        case SummaryFunc.DSum :
	                            v = t.dtotal;
	                            break;
	                        case SummaryFunc.DAvg :
	                            v = t.dtotal/t.dcount;
	                            break;
	                        case SummaryFunc.DCount :
	                            v = t.dcount;
	                            break;
	                        case SummaryFunc.DVar :
	                            if (t.dcount <= 1.0)
	                                v = 0.0;
	                            else
	                                v = (t.dcount*t.dsqTotal - t.dtotal*t.dtotal) / (t.dcount*(t.dcount-1.0));
	                            break;
	                        case SummaryFunc.DVarP :
	                            if (t.dcount <= 0.0)
	                                v = 0.0;
	                            else
	                                v = (t.dcount*t.dsqTotal - t.dtotal*t.dtotal) / (t.dcount*t.dcount);
	                            break;
	                        case SummaryFunc.DStdDev :
	                            if (t.dcount <= 1.0)
	                                v = 0.0;
	                            else
	                                v = Math.Sqrt((t.dcount*t.dsqTotal - t.dtotal*t.dtotal) / (t.dcount*(t.dcount-1.0)));
	                            break;
	                        case SummaryFunc.DStdDevP :
	                            if (t.dcount <= 0.0)
	                                v = 0.0;
	                            else
	                                v = Math.Sqrt((t.dcount*t.dsqTotal - t.dtotal*t.dtotal) / (t.dcount*t.dcount));
	                            break;
	                        default:
	                            v = 0.0;
	                            break;
	                    }
						// Example: with baseGroupIndex 1, group-running entries with groupIndex 1
						// or 2 show 0, and groupIndex 0 keeps its value.
						if (baseGroupIndex != -1 && t.GetSMRunning() == SummaryRunning.Group && baseGroupIndex <= t.groupIndex)
							v = 0.0;
	                }

				    if (t.isDate)
				    {
				        var date = DateTime.FromOADate(v);
				        ((IControlInternal)t.Control).SetDefaultBoundValue(date);
				    }
				    else
				        ((IControlInternal)t.Control).SetDefaultBoundValue(v);
	            }
	        }
	    }

	    /// <summary>
	    /// Pushes only the page number for text-box PageCount entries running All, the ones
	    /// prepared with level 0 for the start of a page.
	    /// </summary>
	    public void ApplyLevel0PageCount(int secIndex)
	    {
	        if (Totals == null)
	            return;

	        int tC;
	        int numCtrl = Totals.Count;
	        for (tC = 0; tC < numCtrl; tC++)
	        {
	            CTotalInfo t = Totals[tC];
                if (t.level == 0 && t.sectionIndex == secIndex && t.GetSMType() == SummaryType.PageCount && t.GetSMRunning() == SummaryRunning.All)
	            {
	                double v = (m_report.GetRunningPageNo() + 1);
                    ((IControlInternal)t.Control).SetDefaultBoundValue(v);
	            }
	        }
	    }

	    public void UnQueuePageTotals(int amount)
	    {
	        if (Totals == null)
	            return;

	        int tC;
	        int numCtrl = Totals.Count;
	        for (tC = 0; tC < numCtrl; tC++)
	        {
	            CTotalInfo t = Totals[tC];
	            // && binds tighter than ||, so this matches any PageTotal, or a GrandTotal whose
	            // running mode is not None.
	            if (t.GetSMType() == SummaryType.PageTotal || t.GetSMType() == SummaryType.GrandTotal && t.GetSMRunning() != SummaryRunning.None)
	                t.UnQueueVal(amount);
	        }
	    }

	    /// <summary>
	    /// Empties only Totals; TotalsForGlobalStored keeps its entries.
	    /// </summary>
	    public void Clear()
	    {
	        if (Totals != null)
	            Totals.Clear();
	    }

		#endregion

	    #region Helper Methods

		/// <summary>
		/// Both lists must already exist. The same object goes into each list.
		/// </summary>
		private void AddItemToTotals(CTotalInfo ptr)
		{
			Totals.Add(ptr);
			TotalsForGlobalStored.Add(ptr);
		}

		/// <summary>
		/// Empties both lists but keeps them allocated.
		/// </summary>
		private void ClearItemFromTotals()
		{
		    if (Totals != null)
			Totals.Clear();
		    if (TotalsForGlobalStored != null)
				TotalsForGlobalStored.Clear();
		}
	    #endregion		// Helper Methods

	}
}
