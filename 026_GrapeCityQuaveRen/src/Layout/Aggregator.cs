/*
 * Collects the summary (total) controls of every section of a report and keeps the running
 * counters behind them. PrepareTotalsArray walks m_process.m_sections and turns each TextBox or
 * ReportInfo with a SummaryType into a CTotalInfo, deciding its group index and whether its value
 * is applied directly in its own section (level 0) or flagged for later fix-up on the section.
 * During layout, values are fed into each CTotalInfo directly or through its queue, and
 * UnQueuePageTotals moves queued values into the counters. ResetPageTotals and ResetGroupTotals
 * clear counters at page and group boundaries, and ApplyLevel0TotalFields and ApplyLevel0PageCount
 * write the computed result back into the bound controls of a section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Performs calculations for grouping totals in a report..
    /// </summary>
    internal class Aggregator
    {
        /// <summary>
        /// Report that supplies the running page number for PageCount values.
        /// </summary>
        private SectionReport m_report;
        /// <summary>
        /// Layout state that owns the section list and the group header/footer start positions used
        /// to map a section position to a group level.
        /// </summary>
        private ProcessReport m_process;
        /// <summary>
        /// Entries whose counters are reset, unqueued and applied; null until the first summary
        /// control is registered, so every method that reads it checks for null first.
        /// </summary>
        private List<CTotalInfo> _totals;
        /// <summary>
        /// Receives the same CTotalInfo objects as _totals through AddItemToTotals, but Clear()
        /// leaves this list untouched.
        /// </summary>
        private List<CTotalInfo> _totalsForGlobalStored;
        /// <summary>
        /// Both totals lists stay null here and are created on demand by PrepareTotalsArrayItem.
        /// </summary>
        public Aggregator(SectionReport report, ProcessReport process)
        {
            m_report = report;
            m_process = process;
        }

        /// <summary>
        /// Drops the report and process references and empties both lists; the aggregator cannot be
        /// used afterwards because m_process is null.
        /// </summary>
        public void Dispose()
        {
            m_report = null;
            m_process = null;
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

        /// <summary>
        /// Setter replaces the list outright; entries added later by AddItemToTotals go into
        /// whatever list is set here.
        /// </summary>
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
        /// Prepares an array of the summary controls for all sections in the report.
        /// </summary>
        public void PrepareTotalsArray()
        {			
            // Empties both lists so that a repeated call does not register the same controls
            // twice; per-section m_totalsInfo lists are cleared separately for each section below.
            ClearItemFromTotals();
            int i;
            for (i = 0; i <m_process.m_sections.Count; i++)
            {
                PrepareTotalsArrayItem(i);
            }
        }

        public void SaveTotalsData(BinaryWriter writer, int sectionIndex)
        {}
        public void LoadTotalsData(BinaryReader reader, int sectionIndex)
        {}

        /// <summary>
        /// Builds a CTotalInfo for each summary control in one section, sets its group index and
        /// level, registers it in the totals lists and marks the section when some of its values
        /// cannot be applied directly. Throws ReportException when a SubTotal or PageCount names a
        /// summary group that is not in the section list.
        /// </summary>
        public void PrepareTotalsArrayItem(int sectionIndex)
        {
            int itemIndex,
            count;

            Section section;
            ARControl control;
            SectionType type;
            bool bAdd;
            string s = null;

            // The section's fix-up flags and total list are rebuilt from scratch here, so any
            // entry from an earlier call is dropped.
            section = m_process.m_sections[sectionIndex];
            if (section.m_totalsInfo != null)
                section.m_totalsInfo.Clear();
            section.m_bGlobalNeedsFixUp = false;
            section.m_bNeedsFixUp = false;

            type = section.Type;
            count = section.Controls.Count;
            for (itemIndex = 0; itemIndex < count; itemIndex++)
            {
                control = section.Controls[itemIndex];
                // Only TextBox and ReportInfo controls can carry a summary; every other control
                // type is skipped.
                if (control as TextBox != null || control as ReportInfo != null)
                {
                    SummaryType summaryType;

                    if (control as TextBox == null)
                        summaryType = (control as ReportInfo).SummaryType;
                    else
                        summaryType = (control as TextBox).SummaryType;

                    if (summaryType != SummaryType.None)
                    {
                        if (control as TextBox == null)
                            s = (control as ReportInfo).SummaryGroup;
                        else
                            s = (control as TextBox).SummaryGroup;

                        // A SubTotal without a SummaryGroup is skipped entirely; every other
                        // summary type is registered even with no group name.
                        if ((s != null && s.Length > 0) || summaryType != SummaryType.SubTotal)
                        {
                            CTotalInfo ptr;
                            bAdd = false;

                            ptr = new CTotalInfo();
                            // Level -1 means the value is not applied in this section's own pass;
                            // the checks below set 0 when it can be.
                            ptr.level = -1;
                            ptr.Control = control;

                            if (control as TextBox == null)
                                ptr.m_reportInfo = (control as ReportInfo);
                            else
                                ptr.m_pField = (control as TextBox);

                            ptr.m_smType = summaryType;
                            // ReportInfo has no SummaryRunning of its own, so one is derived:
                            // Group when a SummaryGroup string exists (even an empty one), All
                            // when it is null, and None in any section of type Unknown.
                            if (control as TextBox == null)
                            {
                                ptr.m_smRunning = SummaryRunning.All;
                                if (s != null)
                                    ptr.m_smRunning = SummaryRunning.Group;
                                if (type == SectionType.Unknown)
                                    ptr.m_smRunning = SummaryRunning.None;
                            }
                            else
                                ptr.m_smRunning = (control as TextBox).SummaryRunning;

                            // hack for compatibility with 2.0 userguide and vb6 reportwriter.
                            if (ptr.m_smType == SummaryType.GrandTotal
                                && ptr.m_smRunning != SummaryRunning.None
                                && section.Type == SectionType.PageFooter)
                                ptr.m_smType = SummaryType.PageTotal;

                            ptr.sectionIndex = sectionIndex;
                            ptr.groupIndex = -1;
                            // The group is found by looking up the SummaryGroup name in the
                            // section list. For example, with groupCount 3, groupHeadersStartPos 2
                            // and groupFootersStartPos 10, a match at position 3 gives group 1 and
                            // a match at footer position 11 gives 3 - 1 - 1 = 1.
                            if (summaryType == SummaryType.SubTotal || summaryType == SummaryType.PageCount)
                            {
                                // search through the groups for the group with this name
                                int groupPos = m_process.m_sections.IndexOf(s);
                                if (groupPos == -1)
                                {
                                    if (s != null && s.Length > 0)
                                    {
                                        // An unknown non-empty group name is reported with the
                                        // name of the control so the report layout can be
                                        // corrected.
                                        throw new ReportException(string.Format(Resources.AggergatorException1, s) + string.Format("Please check Control '{0}'", control.Name));
                                    }
                                    // default to first group level
                                    if (summaryType == SummaryType.SubTotal)
                                        ptr.groupIndex = 0;
                                }
                                else
                                {
                                    // Footers are laid out in reverse group order, so a footer
                                    // position maps back to its group level counting down from
                                    // groupCount - 1.
                                    if (groupPos >= m_process.groupFootersStartPos)
                                        ptr.groupIndex = m_process.groupCount - 1 - (groupPos - m_process.groupFootersStartPos);
                                    else
                                        ptr.groupIndex = groupPos - m_process.groupHeadersStartPos;
                                }

                                
                            }

                            // Running summaries are applied at level 0 in ordinary sections; in an
                            // Unknown section bAdd becomes true and the entry is not registered at
                            // all.
                            if (ptr.GetSMRunning() != SummaryRunning.None)
                            {
                                if (type == SectionType.Unknown)
                                {
                                    bAdd = true;
                                }
                                else
                                {
                                    // CR2.situation special for DataOnly report: PageCount(Page) 
                                    // should be computed for the whole section, but not for each control.
                                    if (ptr.GetSMType() == SummaryType.PageCount)
                                    {
                                        // A running PageCount is applied directly only on a
                                        // TextBox running over All; ReportInfo page counts stay at
                                        // level -1.
                                        if (control as ReportInfo == null)
                                        {
                                            if (ptr.GetSMRunning() == SummaryRunning.All)
                                            {
                                                ptr.level = 0;
                                            }
                                        }
                                    }
                                    else   // CR2 - non PageCount(Page) item
                                    {
                                        // A running PageTotal in a page footer (which includes a
                                        // running GrandTotal converted above) stays at level -1;
                                        // every other running summary gets level 0.
                                        if (type != SectionType.PageFooter
                                            || (ptr.GetSMType() != SummaryType.PageTotal))
                                        {
                                            ptr.level = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-running summaries are direct only where the section itself
                                // closes their range: a group footer for a SubTotal at or inside
                                // its own group, or the page footer for a PageTotal.
                                switch (type)
                                {
                                    case SectionType.GroupFooter:
                                        // The footer's own group level is computed as in the
                                        // footer mapping above. With groupCount 3,
                                        // groupFootersStartPos 10 and sectionIndex 11 it is 1, so
                                        // SubTotals over group 1 or 2 are direct and one over
                                        // group 0 is not.
                                        if (summaryType == SummaryType.SubTotal
                                            && ptr.groupIndex >= (m_process.groupCount - 1 - (sectionIndex - m_process.groupFootersStartPos)))
                                        {
                                            ptr.level = 0;
                                        }
                                        break;
                                    case SectionType.PageFooter:
                                        if (summaryType
                                            == SummaryType.PageTotal)
                                        {
                                            ptr.level = 0;
                                        }
                                        break;								
                                }
                                // Any non-running summary left off level 0 needs the section's
                                // global fix-up.
                                if (ptr.level != 0)
                                    section.m_bGlobalNeedsFixUp = true;
                            }

                            // Entries with level -1 are listed on the section for fix-up; a
                            // ReportInfo is listed only if HasPageNString returns true.
                            if (bAdd == false)
                            {
                                    if (ptr.level != 0)
                                    {
                                        section.m_bGlobalNeedsFixUp = true;

                                        if (section.m_totalsInfo == null)
                                        {
                                            section.m_totalsInfo = new ArrayList();
                                        }
                                        if (control as ReportInfo != null)
                                        {
                                            if ((control as ReportInfo).HasPageNString())
                                                section.m_totalsInfo.Add(ptr);
                                        }
                                        else
                                            section.m_totalsInfo.Add(ptr);
                                    }

                                SummaryFunc summaryFunction;
                                if (control as TextBox != null)
                                    summaryFunction = (control as TextBox).SummaryFunc;
                                else if (control as ReportInfo != null)
                                    summaryFunction = (control as ReportInfo).SummaryFunc;
                                else									
                                    summaryFunction = SummaryFunc.Sum;

                                // Distinct functions use the hash-based counters, so bDistinct
                                // decides whether queued values go through DAddNew in UnQueueVal.
                                switch (summaryFunction)
                                {
                                    case SummaryFunc.DAvg:
                                    case SummaryFunc.DCount:
                                    case SummaryFunc.DStdDev:
                                    case SummaryFunc.DStdDevP:
                                    case SummaryFunc.DSum:
                                    case SummaryFunc.DVar:
                                    case SummaryFunc.DVarP:
                                        ptr.bDistinct = true;
                                        break;
                                    default:
                                        ptr.bDistinct = false;
                                        break;
                                }

                                // Both lists are created together here because AddItemToTotals
                                // writes to both.
                                if (Totals == null)
                                    Totals = new List<CTotalInfo>();
                                if (TotalsForGlobalStored == null)
                                    TotalsForGlobalStored = new List<CTotalInfo>();

                                // A ReportInfo can register up to two entries: the original one
                                // when HasPageNString is true, and a clone when HasPageMString is
                                // true, so one control may be counted with both its own and a
                                // non-running setting.
                                if (control as ReportInfo != null)
                                {
                                    if ((control as ReportInfo).HasPageNString())
                                    {
                                        AddItemToTotals(ptr);
                                    }
                                    if ((control as ReportInfo).HasPageMString())
                                    {
                                        section.m_bGlobalNeedsFixUp = true;
                                        // create a duplicate, set the Summary Running to None
                                        CTotalInfo newptr = ptr.Clone();
                                        // The clone's running mode is forced to None; because
                                        // Clone copies field references, it uses the same hash and
                                        // queue objects as the original.
                                        newptr.m_smRunning = SummaryRunning.None;
                                        AddItemToTotals(newptr);

                                        if (section.m_totalsInfo == null)
                                            section.m_totalsInfo = new ArrayList();
                                        section.m_totalsInfo.Add(newptr);
                                    }
                                }
                                else
                                {
                                    AddItemToTotals(ptr);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the counters of non-running page totals at a page break; ResetCounters keeps
        /// queued values so they can still be moved in by UnQueuePageTotals.
        /// </summary>
        public void ResetPageTotals()
        {
            if (Totals == null)
                return;
            int i;
            int count;
            CTotalInfo totalInfo;
            count = Totals.Count;
            for (i = 0; i < count; i++)
            {
                totalInfo = Totals[i];
                // Running page totals and running grand totals are not reset here, so they keep
                // accumulating across pages.
                if (totalInfo.GetSMType() == SummaryType.PageTotal && (totalInfo.GetSMRunning() == SummaryRunning.None))
                {
                    totalInfo.ResetCounters();
                }
            }
        }

        /// <summary>
        /// Fully resets every entry whose groupIndex equals level, including its queue; entries
        /// with groupIndex -1 match only when level is -1.
        /// </summary>
        public void ResetGroupTotals(int level)
        {
            if (Totals == null)
                return;
            int i;
            int count;
            CTotalInfo totalInfo;
            count = Totals.Count;
            for (i = 0; i < count; i++)
            {
                totalInfo = Totals[i];
                if (totalInfo.groupIndex == level)
                {
                    totalInfo.Reset();
                }
            }
        }

        /// <summary>
        /// Applies all level 0 entries of the section with no group cut-off.
        /// </summary>
        public void ApplyLevel0TotalFields(int sectionIndex)
        {
            ApplyLevel0TotalFields(sectionIndex, -1);
        }

        /// <summary>
        /// Computes the current value of each level 0 entry registered for secIndex and sets it as
        /// the control's default bound value. When baseGroupIndex is not -1, group-running entries
        /// at or inside that group level are written as 0.
        /// </summary>
        public void ApplyLevel0TotalFields(int secIndex, int baseGroupIndex)
        {
            if (Totals == null)
                return;
            int i;
            int count;
            CTotalInfo totalInfo;
            count = Totals.Count;
            for (i = 0; i < count; i++)
            {
                totalInfo = Totals[i];
                if (totalInfo.level == 0
                    && totalInfo.sectionIndex == secIndex)
                {
                    // Apply total to level0 items

                    double total;

                    // Page counts ignore the counters and use the report's running page number
                    // plus one.
                    if (totalInfo.GetSMType() == SummaryType.PageCount)
                    {
                        total = m_report.GetRunningPageNo() + 1;
                    }
                    else
                    {

                        SummaryFunc summaryFunction;
                        if (totalInfo.m_pField != null)
                            summaryFunction = totalInfo.m_pField.SummaryFunc;
                        else if (totalInfo.m_reportInfo != null)
                            summaryFunction = totalInfo.m_reportInfo.SummaryFunc;
                        else
                            summaryFunction = SummaryFunc.Sum;

                        // The statistics come from the running sums. For the values 2 and 4, count
                        // is 2, total is 6 and sqTotal is 20, so Var is (2*20 - 36) / (2*1) = 2,
                        // VarP is 4 / 4 = 1 and StdDev is the square root of 2.
                        switch (summaryFunction)
                        {
                            case SummaryFunc.Sum:
                                total = totalInfo.total;
                                break;
                            case SummaryFunc.Avg:
                                total = totalInfo.total / totalInfo.count;
                                break;
                            case SummaryFunc.Count:
                                total = totalInfo.count;
                                break;
                            case SummaryFunc.Min:
                                total = totalInfo.min;
                                break;
                            case SummaryFunc.Max:
                                total = totalInfo.max;
                                break;
                            case SummaryFunc.Var:
                                // The sample forms need at least two values and the population
                                // forms at least one; below that 0 is written.
                                if (totalInfo.count <= 1)
                                    total = 0;
                                else
                                    total = (totalInfo.count * totalInfo.sqTotal - totalInfo.total * totalInfo.total) /
                                            (totalInfo.count * (totalInfo.count - 1));
                                break;
                            case SummaryFunc.VarP:
                                if (totalInfo.count <= 0)
                                    total = 0;
                                else
                                    total = (totalInfo.count * totalInfo.sqTotal - totalInfo.total * totalInfo.total) /
                                            (totalInfo.count * totalInfo.count);
                                break;
                            case SummaryFunc.StdDev:
                                if (totalInfo.count <= 1)
                                    total = 0;
                                else
                                    total = Math.Sqrt((totalInfo.count * totalInfo.sqTotal - totalInfo.total * totalInfo.total) / (totalInfo.count * (totalInfo.count - 1)));
                                break;
                            case SummaryFunc.StdDevP:
                                if (totalInfo.count <= 0)
                                    total = 0;
                                else
                                    total = Math.Sqrt((totalInfo.count * totalInfo.sqTotal - totalInfo.total * totalInfo.total) / (totalInfo.count * totalInfo.count));
                                break;
                            case SummaryFunc.DSum:
                                total = totalInfo.dtotal;
                                break;
                            case SummaryFunc.DAvg:
                                total = totalInfo.dtotal / totalInfo.dcount;
                                break;
                            case SummaryFunc.DCount:
                                total = totalInfo.dcount;
                                break;
                            case SummaryFunc.DVar:
                                if (totalInfo.dcount <= 1)
                                    total = 0;
                                else
                                    total = (totalInfo.dcount * totalInfo.dsqTotal - totalInfo.dtotal * totalInfo.dtotal)
                                        /
                                            (totalInfo.dcount * (totalInfo.dcount - 1));
                                break;
                            case SummaryFunc.DVarP:
                                if (totalInfo.dcount <= 0)
                                    total = 0;
                                else
                                    total = (totalInfo.dcount * totalInfo.dsqTotal - totalInfo.dtotal * totalInfo.dtotal)
                                        /
                                            (totalInfo.dcount * totalInfo.dcount);
                                break;
                            case SummaryFunc.DStdDev:
                                if (totalInfo.dcount <= 1)
                                    total = 0;
                                else
                                    total = Math.Sqrt((totalInfo.dcount * totalInfo.dsqTotal - totalInfo.dtotal * totalInfo.dtotal) / (totalInfo.dcount * (totalInfo.dcount - 1)));
                                break;
                            case SummaryFunc.DStdDevP:
                                if (totalInfo.dcount <= 0)
                                    total = 0;
                                else
                                    total = Math.Sqrt((totalInfo.dcount * totalInfo.dsqTotal - totalInfo.dtotal * totalInfo.dtotal) / (totalInfo.dcount * totalInfo.dcount));
                                break;
                            default:
                                total = 0;
                                break;
                        }
                        // For example, with baseGroupIndex 1, a group-running total with
                        // groupIndex 1 or 2 is written as 0, while one with groupIndex 0 keeps its
                        // value.
                        if (baseGroupIndex != -1 && totalInfo.GetSMRunning() == SummaryRunning.Group && baseGroupIndex <= totalInfo.groupIndex)
                            total = 0;

                    }

                    // Date totals are held as OLE Automation date numbers and converted back to a
                    // DateTime before binding.
                    if (totalInfo.isDate)
                    {
                        DateTime date = DateTime.FromOADate(total);
                        ((IControlInternal)totalInfo.Control).SetDefaultBoundValue(date);
                    }
                    else
                        ((IControlInternal)totalInfo.Control).SetDefaultBoundValue(total);
                }
            }
        }

        /// <summary>
        /// Writes only the running-over-All page counts of a section, leaving its other level 0
        /// totals untouched.
        /// </summary>
        public void ApplyLevel0PageCount(int secIndex)
        {
            if (Totals == null)
                return;
            int i;
            int count;
            CTotalInfo totalInfo;
            count = Totals.Count;
            for (i = 0; i < count; i++)
            {
                totalInfo = Totals[i];
                if (totalInfo.level == 0
                    && totalInfo.sectionIndex == secIndex)
                {
                    // Apply total to level0 items

                    if (totalInfo.GetSMType() == SummaryType.PageCount &&
                        totalInfo.GetSMRunning() == SummaryRunning.All)
                    {
                        // Same page number formula as in ApplyLevel0TotalFields.
                        double total;
                        total = m_report.GetRunningPageNo() + 1;

                        ((IControlInternal)totalInfo.Control).SetDefaultBoundValue(total);
                    }
                }
            }
        }

        /// <summary>
        /// Moves up to amount queued values into the counters of every page total and every running
        /// grand total.
        /// </summary>
        public void UnQueuePageTotals(int amount)
        {
            if (Totals == null)
                return;
            int i;
            int count;
            CTotalInfo totalInfo;
            count = Totals.Count;
            for (i = 0; i < count; i++)
            {
                totalInfo = Totals[i];
                // Non-running grand totals and other summary types keep their queue here.
                if (totalInfo.GetSMType() == SummaryType.PageTotal
                    || (totalInfo.GetSMType() == SummaryType.GrandTotal
                        && totalInfo.GetSMRunning() != SummaryRunning.None))
                {
                    totalInfo.UnQueueVal(amount);
                }
            }
        }

        /// <summary>
        /// Empties only Totals; TotalsForGlobalStored and the section lists still hold the entries.
        /// </summary>
        public void Clear()
        {
            if (Totals != null)
                Totals.Clear();
        }

        /// <summary>
        /// Adds the same object to both lists, so a counter change through one list is seen through
        /// the other.
        /// </summary>
        private void AddItemToTotals(CTotalInfo ptr)
        {
            Totals.Add(ptr);
            TotalsForGlobalStored.Add(ptr);
        }

        /// <summary>
        /// Null checks allow this to run before either list has been created.
        /// </summary>
        private void ClearItemFromTotals()
        {
            if (Totals != null)
                Totals.Clear();
            if (TotalsForGlobalStored != null)
                TotalsForGlobalStored.Clear();
        }

        #region CTotalInfo
        /// <summary>
        /// Holds one summary control's settings together with running sums, min/max, distinct-value
        /// sums and queued values that are not yet counted.
        /// </summary>
        internal class CTotalInfo
        {
            public int sectionIndex;
            public TextBox m_pField;
            public ReportInfo m_reportInfo;
            public SummaryType m_smType;
            public SummaryRunning m_smRunning;
            public int groupIndex;
            /// <summary>
            /// 0 when the value is applied directly in its own section, -1 otherwise.
            /// </summary>
            public int level;
            public bool bDistinct;
            /// <summary>
            /// Records whether the last DAddNew added a new distinct key, so UndoDAddNew knows
            /// whether to roll back the distinct sums.
            /// </summary>
            public bool bWasNewHashEntry;
            public double sqTotal;
            public double total;
            public double count;
            public double min;
            /// <summary>
            /// prevmin and prevmax keep the extreme before the last change, allowing a single step
            /// of undo.
            /// </summary>
            public double prevmin;
            public double max;
            public double prevmax;
            public double dsqTotal;
            public double dtotal;
            public double dcount;
            /// <summary>
            /// Set of distinct values seen so far, created on the first DAddNew; StringDictionary
            /// compares keys case-insensitively.
            /// </summary>
            private StringDictionary m_pHash;
            /// <summary>
            /// True until the first value arrives, so that value initializes min and max instead of
            /// being compared with 0.
            /// </summary>
            private bool bFirstUpdate;
            /// <summary>
            /// Values waiting to be counted; m_dqueue holds their distinct keys at the same
            /// indexes.
            /// </summary>
            private ArrayList m_queue;
            private ArrayList m_dqueue;
            public ARControl Control;
            /// <summary>
            /// When true, values are OLE Automation dates and the result is converted back to
            /// DateTime.
            /// </summary>
            public bool isDate;


            /// <summary>
            /// Starts with empty counters; the hash and queues are created on first use.
            /// </summary>
            public CTotalInfo()
            {
                Reset();
            }

            // reset should only be called by certain conditions.
            // Generally you should use ResetCounters
            // or lone pages will always show 0 instead of empty.
            public void Reset()
            {
                // Unlike ResetCounters, this also empties both queues, losing values not yet
                // counted.
                bFirstUpdate = true;
                sqTotal = 0.0;
                total = 0.0;
                count = 0.0;
                min = 0.0;
                max = 0.0;
                if (m_pHash != null)
                    m_pHash.Clear();
                dsqTotal = 0.0;
                dtotal = 0.0;
                dcount = 0.0;
                if (m_queue != null)
                    m_queue.Clear();
                if (m_dqueue != null)
                    m_dqueue.Clear();
            }

            // only reset counters so the values looks right on pages with no additional values of their own.
            public void ResetCounters()
            {
                // Queued values survive, so a later UnQueueVal still adds them to the fresh
                // counters.
                bFirstUpdate = true;
                sqTotal = 0.0;
                total = 0.0;
                count = 0.0;
                min = 0.0;
                max = 0.0;
                if (m_pHash != null)
                    m_pHash.Clear();
                dsqTotal = 0.0;
                dtotal = 0.0;
                dcount = 0.0;
            }

            /// <summary>
            /// Adds one value to sum, sum of squares, count, min and max. For example, adding 5
            /// then 3 leaves total 8, count 2, min 3 with prevmin 5, and max 5.
            /// </summary>
            public void AddNew(double val)
            {
                if (bFirstUpdate)
                {
                    sqTotal = val * val;
                    total = val;
                    count = 1.0;
                    prevmin = 0.0;
                    min = val;
                    prevmax = 0.0;
                    max = val;
                    bFirstUpdate = false;
                }
                else
                {
                    sqTotal += (val * val);
                    total += val;
                    count += 1.0;
                    // Only a new extreme updates prevmin or prevmax, so after 5, 3 and 4 prevmin
                    // is still 5.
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
            /// Reverses the last AddNew only; min and max return to prevmin and prevmax, which
            /// holds just for a single step back.
            /// </summary>
            public void UndoAddNew(double val)
            {
                sqTotal -= (val * val);
                total -= val;
                count -= 1.0;
                min = prevmin;
                max = prevmax;
            }

            /// <summary>
            /// Defers a value instead of counting it at once; UnQueueVal later adds it.
            /// </summary>
            public void QueueVal(double val)
            {
                if (m_queue == null)
                    m_queue = new ArrayList();

                m_queue.Add(val);
            }

            /// <summary>
            /// Counts val in the distinct sums only if distinctValue is new, and always passes it
            /// to AddNew as well, so the plain counters see every value. AddNew clears
            /// bFirstUpdate, so only the first call after a reset takes the first branch.
            /// </summary>
            public void DAddNew(double val, string distinctValue)
            {
                if (bFirstUpdate)
                {
                    if (m_pHash == null)
                        m_pHash = new StringDictionary();

                    // The hash has just been cleared or created here, so this key cannot already
                    // be present.
                    m_pHash.Add(distinctValue, null);

                    dsqTotal = (val * val);
                    dtotal = val;
                    dcount = 1.0;
                    bWasNewHashEntry = true;
                }
                else if (m_pHash != null)
                {
                    // A repeated key leaves the distinct sums as they are; for the keys A, B, A
                    // with values 1, 2, 1, dcount is 2 and dtotal 3, while count is 3 and total 4.
                    if (m_pHash.ContainsKey(distinctValue) == false)
                    {
                        m_pHash.Add(distinctValue, null);
                        bWasNewHashEntry = true;

                        dsqTotal += (val * val);
                        dtotal += val;
                        dcount += 1.0;
                    }
                    else
                    {
                        bWasNewHashEntry = false;
                    }
                }
                AddNew(val);
            }

            /// <summary>
            /// Must directly follow the matching DAddNew, since it relies on bWasNewHashEntry from
            /// that call.
            /// </summary>
            public void UndoDAddNew(double val, string dval)
            {
                if (bWasNewHashEntry)
                {
                    dsqTotal -= (val * val);
                    dtotal -= val;
                    dcount -= 1.0;
                    m_pHash.Remove(dval);
                }
                UndoAddNew(val);
            }

            /// <summary>
            /// Counts the oldest queued values first and removes them from the front of the queue.
            /// </summary>
            public void UnQueueVal(int amount)
            {
                if (m_queue == null)
                    return;
                if (m_queue.Count == 0)
                    return;
                // A request larger than the queue is clamped; with three queued values and amount
                // 5, all three are counted and the queue ends empty.
                if (amount > m_queue.Count)
                    amount = m_queue.Count;
                // The distinct path pairs each value with the key at the same index in m_dqueue,
                // which holds only when values were queued through DQueueVal.
                if (bDistinct && m_dqueue != null)
                {
                    for (int i = 0; i < amount; i++)
                        DAddNew((double)m_queue[i], (string)m_dqueue[i]);
                    m_queue.RemoveRange(0, amount);
                    m_dqueue.RemoveRange(0, amount);
                }
                else
                {
                    for (int i = 0; i < amount; i++)
                        AddNew((double)m_queue[i]);
                    m_queue.RemoveRange(0, amount);
                }
            }

            /// <summary>
            /// Removes the most recently queued value, so it must follow a QueueVal.
            /// </summary>
            public void UndoQueueVal(double val)
            {
                m_queue.RemoveAt(m_queue.Count - 1);
            }

            /// <summary>
            /// The key is queued before the value so both queues grow together and keep matching
            /// indexes.
            /// </summary>
            public void DQueueVal(double val, string dval)
            {
                if (m_dqueue == null)
                    m_dqueue = new ArrayList();
                m_dqueue.Add(dval);
                QueueVal(val);
            }

            /// <summary>
            /// Removes the last key and value together, keeping the two queues aligned.
            /// </summary>
            public void UndoDQueueVal(double val, string dval)
            {
                m_dqueue.RemoveAt(m_dqueue.Count - 1);
                UndoQueueVal(val);
            }

            /// <summary>
            /// Reports the TextBox's CountNullValues setting; entries for ReportInfo always return
            /// false.
            /// </summary>
            public bool GetCountNullValuesCR11787()
            {
                return (m_pField != null && m_pField.CountNullValues);
            }

            /// <summary>
            /// True for a Count or DCount TextBox whose DataField is null or empty.
            /// </summary>
            public bool IsCountWithoutDataField()
            {
                return (m_pField != null
                        && ((m_pField.SummaryFunc == SummaryFunc.Count || m_pField.SummaryFunc == SummaryFunc.DCount)
                            && string.IsNullOrEmpty(m_pField.DataField)));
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
            /// Copies every field; the hash, queues and control are references, so the clone shares
            /// those objects with the original.
            /// </summary>
            public CTotalInfo Clone()
            {
                var res = new CTotalInfo {
                    sectionIndex = sectionIndex,
                    m_pField = m_pField,
                    m_reportInfo = m_reportInfo,
                    m_smType = m_smType,
                    m_smRunning = m_smRunning,
                    groupIndex = groupIndex,
                    level = level,
                    bDistinct = bDistinct,
                    bWasNewHashEntry = bWasNewHashEntry,
                    sqTotal = sqTotal,
                    total = total,
                    count = count,
                    min = min,
                    prevmin = prevmin,
                    max = max,
                    prevmax = prevmax,
                    dsqTotal = dsqTotal,
                    dtotal = dtotal,
                    dcount = dcount,
                    m_pHash = m_pHash,
                    bFirstUpdate = bFirstUpdate,
                    m_queue = m_queue,
                    m_dqueue = m_dqueue,
                    Control = Control,
                    isDate = isDate,
                };
                return res;
            }
        }

        #endregion
    }
}
