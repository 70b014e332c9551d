/*
 * Computes running summaries (sum, average, count, minimum, maximum, variance, standard deviation
 * and their distinct-value forms) for summary text boxes and report info controls in a section
 * report. PrepareTotalsArray scans every section and builds one TotalsItem per qualifying control,
 * adding it to both Totals and TotalsForGlobalStored. Values reach an item's counters directly
 * through AddNew/DAddNew or through a queue that UnQueuePageTotals later releases, and counters
 * are reset per page or per group. Level 0 items have their result written into their control by
 * ApplyLevel0TotalFields; other items are recorded in the section's m_totalsInfo, and the section
 * is flagged for fix-up.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Internal
{
	internal class TotalsManager
	{
		#region Totals
		/// <summary>
		/// Accumulator for one summary control. It keeps sum, sum of squares, count, min and max so
		/// that every SummaryFunc can be derived at output time without storing the individual
		/// values.
		/// </summary>
		internal class TotalsItem
		{
			//
			// public members
			//
			public int		sectionIndex;	// index of section that the control reside
			public TextBox			m_pField;
			public ReportInfo	m_reportInfo;
			public SummaryType	m_smType;
			public SummaryRunning	m_smRunning;
			/// <summary>
			/// -1 also stays the value for a PageCount item with no group; PrepareTotalsArrayItem
			/// maps header and footer positions to the same group number.
			/// </summary>
			public int		groupIndex;		// -1 for all
			/// <summary>
			/// PrepareTotalsArrayItem starts every item at -1 and sets 0 only for items whose value
			/// is applied directly by ApplyLevel0TotalFields.
			/// </summary>
			public int		level;			// 0 for level 0

			public bool			bDistinct;
			/// <summary>
			/// Set by each DAddNew to say whether its distinct key was new, so UndoDAddNew knows
			/// whether to back out the distinct counters as well.
			/// </summary>
			public bool			bWasNewHashEntry;	// used for undo

			/// <summary>
			/// Sum of squares; together with total and count it gives the variances without a
			/// second pass over the data.
			/// </summary>
			public double		sqTotal;
			public double		total;
			public double		count;
			public double		min;
			/// <summary>
			/// prevmin and prevmax hold the value replaced the last time a new minimum or maximum
			/// was recorded (0 after the first update); UndoAddNew restores from them.
			/// </summary>
			public double		prevmin;
			public double		max;
			public double		prevmax;

			/// <summary>
			/// The d-prefixed counters take each distinct key only once, while the plain counters
			/// above take every value.
			/// </summary>
			public double		dsqTotal;
			public double		dtotal;
			public double		dcount;

			/// <summary>
			/// Distinct keys seen so far. StringDictionary stores keys in lower case, so keys
			/// differing only in case count as one.
			/// </summary>
			private StringDictionary	m_pHash;
			/// <summary>
			/// While true, the next AddNew or DAddNew starts the counters from that value instead
			/// of adding to them, so min and max begin at the first real value rather than at 0.
			/// </summary>
			private bool		bFirstUpdate;

			// queue
			private ArrayList	m_queue;
			/// <summary>
			/// Distinct keys parallel to m_queue: entry i of this list belongs to value i of
			/// m_queue.
			/// </summary>
			private ArrayList	m_dqueue;

			public ARControl Control;
			public bool isDate;

			// constructor
			public TotalsItem()
			{
				Reset();
			}

			// functions
			public void	Reset()
			{
				// Clears queued values too; use ResetCounters when queued values must survive into
				// the next period.
				bFirstUpdate = true;

				total = 0;
				sqTotal = 0;
				count = 0;
				min = 0;
				max = 0;
				if(m_pHash != null)
					m_pHash.Clear();

				dsqTotal = 0;
				dtotal = 0;
				dcount = 0;

				if(m_queue != null)
					m_queue.Clear();
				if(m_dqueue != null)
					m_dqueue.Clear();
			}

			// this functions resets the actual counters
			// does not affect queued values
			public void	ResetCounters()
			{
				bFirstUpdate = true;

				total = 0;
				sqTotal = 0;
				count = 0;
				min = 0;
				max = 0;
				if(m_pHash != null)
					m_pHash.Clear();

				dsqTotal = 0;
				dtotal = 0;
				dcount = 0;
			}

			/// <summary>
			/// Example: after values 2 and 4, total is 6, sqTotal is 20, count is 2, min 2, max 4.
			/// </summary>
			public void	AddNew(double val)
			{
				if(bFirstUpdate)
				{
					total = val;
					sqTotal = val*val;
					count = 1;
					prevmin = 0;
					min = val;
					prevmax = 0;
					max = val;
					bFirstUpdate = false;
				}
				else
				{
					sqTotal += val*val;
					total += val;
					count++;
					if(val < min)
					{
						prevmin = min;
						min = val;
					}
					if(val > max)
					{
						prevmax = max;
						max = val;
					}
				}
			}

			/// <summary>
			/// Reverses the sums and count exactly; min and max go back to prevmin and prevmax.
			/// </summary>
			public void	UndoAddNew(double val)
			{
				sqTotal -= val*val;
				total -= val;
				count--;
				min = prevmin;
				max = prevmax;
			}

			/// <summary>
			/// Defers a value; it does not reach the counters until UnQueueVal releases it.
			/// </summary>
			public void	QueueVal(double val)
			{
				if(m_queue == null)
					m_queue = new ArrayList();

				m_queue.Add(val);
			}

			/// <summary>
			/// The bFirstUpdate check must happen before AddNew runs at the end, because AddNew
			/// clears that flag.
			/// </summary>
			public void	DAddNew(double val, string distinctValue)
			{
				if(bFirstUpdate)
				{
					// The hash is created lazily here; if the first value came through plain
					// AddNew instead, m_pHash stays null and later calls skip the distinct
					// counters.
					if(m_pHash == null)
						m_pHash = new StringDictionary();

					m_pHash.Add(distinctValue, null);
					dsqTotal = val * val;
					dtotal = val;
					dcount = 1;
					bWasNewHashEntry = true;
				}
				else
				{
					if(m_pHash != null)
					{
						if(!m_pHash.ContainsKey(distinctValue))
						{
							m_pHash.Add(distinctValue, null);
							bWasNewHashEntry = true;
							dsqTotal += val * val;
							dtotal += val;
							dcount++;
						}
						else
							bWasNewHashEntry = false;
					}
				}

				// Every value, repeated key or not, also goes into the plain counters.
				AddNew(val);
			}

			public void	UndoDAddNew(double val, string dval)
			{
				if(bWasNewHashEntry)
				{
					dsqTotal -= val*val;
					dtotal -= val;
					dcount--;

					m_pHash.Remove(dval);
				}

				UndoAddNew(val);
			}

			/// <summary>
			/// Releases the oldest queued values first. amount is capped at the queue length; a
			/// null or empty queue does nothing.
			/// </summary>
			public void	UnQueueVal(int amount)
			{
				if(m_queue == null)
					return;

				if(m_queue.Count == 0)
					return;

				if(amount > m_queue.Count)
					amount = m_queue.Count;

				// Distinct items use the parallel key list; without it the values go to the plain
				// counters only.
				if(bDistinct && m_dqueue != null)
				{
					for(int i = 0; i < amount; ++i)
					{
						DAddNew((double)m_queue[i], (string)m_dqueue[i]);
					}
					// Removing after the loop keeps indexes i aligned between the two lists while
					// they are read.
					m_queue.RemoveRange(0, amount);
					m_dqueue.RemoveRange(0, amount);
				}
				else
				{
					for(int i = 0; i < amount; ++i)
					{
						AddNew((double)m_queue[i]);
					}
					m_queue.RemoveRange(0, amount);
				}
			}

			/// <summary>
			/// Drops the most recently queued value; val is not read.
			/// </summary>
			public void	UndoQueueVal(double val)
			{
				m_queue.RemoveAt(m_queue.Count - 1);
			}

			/// <summary>
			/// The key is queued before the value, keeping both lists the same length.
			/// </summary>
			public void	DQueueVal(double val, string dval)
			{
				if(m_dqueue == null)
					m_dqueue = new ArrayList();

				m_dqueue.Add(dval);
				QueueVal(val);
			}

			public void	UndoDQueueVal(double val, string dval)
			{
				m_dqueue.RemoveAt(m_dqueue.Count - 1);
				UndoQueueVal(val);
			}

			public bool GetCountNullValuesCR11787()
			{
				if(m_pField != null && m_pField.CountNullValues)
					return true;
				return false;
			}
			/// <summary>
			/// True only for a TextBox-based Count or DCount whose DataField is null or empty;
			/// items built from a ReportInfo always give false.
			/// </summary>
			public bool IsCountWithoutDataField()
			{
				if (m_pField == null) return false;
				if(m_pField.SummaryFunc != SummaryFunc.Count &&
					m_pField.SummaryFunc != SummaryFunc.DCount)
					return false;

				return string.IsNullOrEmpty(m_pField.DataField);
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
			/// Reference fields (m_pHash, m_queue, m_dqueue) are shared with the clone, not
			/// duplicated; scalar counters are copied.
			/// </summary>
			public TotalsItem Clone()
			{
				return new TotalsItem
				{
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
					isDate = isDate
				};
			}
		}
		#endregion

		//
		// private memebrs
		//
		private SectionReport m_report;
		private ReportProcess m_process;

		/// <summary>
		/// Both lists receive the same items through AddItemToTotals; Clear empties only Totals, so
		/// TotalsForGlobalStored keeps its entries.
		/// </summary>
		private List<TotalsItem> _totals;
		private List<TotalsItem> _totalsForGlobalStored;

		public TotalsManager(SectionReport report, ReportProcess process)
		{
			m_report = report;
			m_process = process;
		}

		/// <summary>
		/// Also empties the lists, which affects any other holder of these same list instances
		/// obtained through the properties.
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
			if(_totalsForGlobalStored != null)
			{
				_totalsForGlobalStored.Clear();
				_totalsForGlobalStored = null;
			}
		}
		#region Property
		internal List<TotalsItem> Totals
		{
			get { return _totals; }
			set { _totals = value; }
		}
		internal List<TotalsItem> TotalsForGlobalStored
		{
			get { return _totalsForGlobalStored; }
			set { _totalsForGlobalStored = value; }
		}
		#endregion

		// find all totals and prepare totals array
		//   to be used only at the beginning of report processing
		public void PrepareTotalsArray()
		{
			// Empties both lists first so that calling this again does not add duplicate items.
			ClearItemFromTotals();

			int count = m_process.m_sections.Count;

			for (int i = 0; i < count; i++)
			{
				PrepareTotalsArrayItem(i);
			}
		}
		public void SaveTotalsData(BinaryWriter writer, int sectionIndex)
		{
		}
		public void LoadTotalsData(BinaryReader reader, int sectionIndex)
		{
		}

		public void PrepareTotalsArrayItem(int sectionIndex)
		{
			string	group;
			Section	sectionObj;

			sectionObj = m_process.m_sections[sectionIndex];
			ArrayList oldInfo = sectionObj.m_totalsInfo;

			// Existing per-section records are dropped so the section is rebuilt from its
			// controls.
			if(oldInfo != null)
				sectionObj.m_totalsInfo.Clear();
			sectionObj.m_bGlobalNeedsFixUp = false;
			sectionObj.m_bNeedsFixUp = false;
			for(int i = 0, j = sectionObj.Controls.Count; i < j; i++)
			{
				ARControl ctl = sectionObj.Controls[i];
				TextBox textBox = ctl as TextBox;
				ReportInfo reportInfo = ctl as ReportInfo;

				// only process TextBox with SummaryType or ReportInfo
				if((textBox == null && reportInfo == null) || 
					(textBox != null && textBox.SummaryType == SummaryType.None) ||
					(reportInfo != null && reportInfo.SummaryType == SummaryType.None))
					continue;

				SummaryType smType;
				if(textBox != null)
					smType = textBox.SummaryType;
				else
					smType = reportInfo.SummaryType;

				if(textBox != null)
					group = textBox.SummaryGroup;
				else
					group = reportInfo.SummaryGroup;

				// A SubTotal with no group has nothing to subtotal over and gets no item.
				if ((group == null || group.Length == 0) && 
					smType == SummaryType.SubTotal)
					continue;

				TotalsItem ptrField = new TotalsItem();
				bool bGlobal = false;

				// level
				ptrField.level = -1;
				ptrField.Control = ctl;
				// field or reportinfo
				if(textBox == null)
					ptrField.m_reportInfo = reportInfo;
				else
					ptrField.m_pField = textBox;

				// smType
				ptrField.m_smType = smType;

				// smRunning
				if(textBox == null)
				{
					ptrField.m_smRunning = SummaryRunning.All;
					// Any non-null group, even an empty string, makes a ReportInfo group-running.
					if(group != null)
						ptrField.m_smRunning = SummaryRunning.Group;
					if (sectionObj.Type == SectionType.ReportHeader)
						ptrField.m_smRunning = SummaryRunning.None;
				}
				else
				{
					ptrField.m_smRunning = textBox.SummaryRunning;
				}

				// A running GrandTotal in the page footer is treated as a page total. From here
				// the local smType still holds the declared type while ptrField.m_smType may
				// differ, and later checks use one or the other.
				if (ptrField.m_smType == SummaryType.GrandTotal &&
					ptrField.m_smRunning != SummaryRunning.None &&
					sectionObj.Type == SectionType.PageFooter)
				{
					ptrField.m_smType = SummaryType.PageTotal;
				}

				// sectionIndex
				ptrField.sectionIndex = sectionIndex;

				// groupIndex
				ptrField.groupIndex = -1;
				// The group name is looked up among the sections; a name that is set but not found
				// raises a ReportException naming the control.
				if(smType == SummaryType.SubTotal || smType == SummaryType.PageCount)
				{
					// group index
					int groupItem = m_process.m_sections.IndexOf(group);
					if(groupItem == -1)
					{
						if(group != null && group.Length != 0)
							throw new ReportException(string.Format(Resources.AggergatorException1, group) + string.Format("Please check Control '{0}'", ctl.Name));

						// no grouping
						if(smType == SummaryType.SubTotal)
							ptrField.groupIndex = 0;
					}
					else
					{
						// Footer indexes are mirrored, so the footer matching a header gets the
						// same group number. With groupCount 3, the first footer maps to 2.
						if(groupItem >= m_process.groupFootersStartPos)
							ptrField.groupIndex = (m_process.groupCount - 1 - (groupItem - m_process.groupFootersStartPos));
						else
							ptrField.groupIndex = (groupItem - m_process.groupHeadersStartPos);
					}
				}

				// global handling
				if(ptrField.GetSMRunning() != SummaryRunning.None)
				{
					// A running summary in the report header is marked global and skipped below,
					// so it is never added to the totals lists.
					if(sectionObj.Type == SectionType.ReportHeader)
						bGlobal = true;
					else if(ptrField.GetSMType() == SummaryType.PageCount)
					{
						// Only a TextBox page count running over all pages is applied directly; a
						// ReportInfo page count stays at level -1.
						if(reportInfo == null && ptrField.GetSMRunning() == SummaryRunning.All)
							ptrField.level = 0;
					}
					else if(sectionObj.Type == SectionType.PageFooter && 
						ptrField.GetSMType() == SummaryType.PageTotal)
					{
						// ignore page total in the page footer
					}
					else
						ptrField.level = 0;
				}
				else
				{
					switch(sectionObj.Type)
					{
						case SectionType.GroupFooter:
							// Example with groupCount 3: the footer at groupFootersStartPos + 1
							// has its own group number 1, so SubTotals keyed to group 1 or 2
							// become level 0 there and a SubTotal keyed to group 0 does not.
							if(smType == SummaryType.SubTotal &&
								ptrField.groupIndex >= m_process.groupCount - 1 - (sectionIndex - m_process.groupFootersStartPos))
							{
								ptrField.level = 0;
							}
							break;

						case SectionType.PageFooter:
							if(smType == SummaryType.PageTotal)
								ptrField.level = 0;
							break;

						case SectionType.ReportHeader:
						case SectionType.PageHeader:
						case SectionType.GroupHeader:
						case SectionType.Detail:
						case SectionType.ReportFooter:
						default:
							break;
					}

					if(ptrField.level != 0)
						sectionObj.m_bGlobalNeedsFixUp = true;
				}

				// This continue also skips adding the item to Totals.
				if (bGlobal)
					continue;

				// Items not applied directly are recorded in the section and the section is
				// flagged for fix-up.
				if (ptrField.level != 0)
				{
					sectionObj.m_bGlobalNeedsFixUp = true;
					if(sectionObj.m_totalsInfo == null)
						sectionObj.m_totalsInfo = new ArrayList();

					if (reportInfo != null)
					{
						// A ReportInfo is recorded only when HasPageNString reports true.
						if (reportInfo.HasPageNString())
							sectionObj.m_totalsInfo.Add(ptrField);
					}
					else
						sectionObj.m_totalsInfo.Add(ptrField);
				}

				// distinct
				SummaryFunc func;
				if (textBox != null)
					func = textBox.SummaryFunc;
				else if (reportInfo != null)
					func = reportInfo.SummaryFunc;
				else
					func = SummaryFunc.Sum;
				// Only the D-prefixed functions use the distinct counters and the parallel key
				// queue.
				switch (func)
				{
					case SummaryFunc.DSum:
					case SummaryFunc.DAvg:
					case SummaryFunc.DCount:
					case SummaryFunc.DStdDev:
					case SummaryFunc.DStdDevP:
					case SummaryFunc.DVar:
					case SummaryFunc.DVarP:
						ptrField.bDistinct = true;
						break;
					default:
						ptrField.bDistinct = false;
						break;
				}

				// The lists are created only when a qualifying control exists, so Totals stays
				// null for a report without summaries and the other methods return early.
				if(Totals == null)
					Totals = new List<TotalsItem>();

				if(TotalsForGlobalStored == null)
					TotalsForGlobalStored = new List<TotalsItem>();

				// add to totals array
				if(reportInfo != null)
				{
					// If parameters of ReportInfo are free from page number - then ignore the totals of this reference
					if(reportInfo.HasPageNString())
						AddItemToTotals(ptrField);

					// A second item with running None is added for the HasPageMString case. The
					// source item has not been used yet, so its hash and queues are still null and
					// each copy will allocate its own.
					if (reportInfo.HasPageMString())
					{
						sectionObj.m_bGlobalNeedsFixUp = true;
						TotalsItem newField = ptrField.Clone();
						newField.m_smRunning = SummaryRunning.None;
						AddItemToTotals(newField);

						// sectionObj.m_totalsInfo is created earlier only when level is not 0.
						if (sectionObj.m_totalsInfo == null)
							sectionObj.m_totalsInfo = new ArrayList();
						sectionObj.m_totalsInfo.Add(newField);
					}
				}
				else
				{
					AddItemToTotals(ptrField);
				}
			} // for(int i = 0, j = sectionObj.Controls.Count; i < j; i++)
		}

		// reset page totals
		public void ResetPageTotals()
		{
			if(Totals == null)
				return;

			int fc = Totals.Count;
			for(int i = 0; i < fc; i++)
			{
				TotalsItem field = Totals[i];
				// Only non-running page totals are reset; ResetCounters keeps queued values so
				// they are counted on the next page.
				if(field.GetSMRunning() == SummaryRunning.None)
				{
					SummaryType smType = field.GetSMType();
					if(smType != SummaryType.PageTotal)
						continue;
					field.ResetCounters();
				}
			}	// for(int i = 0; i < fc; i++)
		}
		// reset group totals
		public void ResetGroupTotals(int level)
		{
			if(Totals == null)
				return;

			int fc = Totals.Count;
			for(int i = 0; i < fc; i++)
			{
				TotalsItem field = Totals[i];
				// Reset also empties the queues. PageCount items with no group keep groupIndex -1
				// and are never matched by a level of 0 or more.
				if(field.groupIndex == level)
					field.Reset();
			}	// for(int i = 0; i < fc; i++)
		}

		public void ApplyLevel0TotalFields(int sectionIndex)
		{
			ApplyLevel0TotalFields(sectionIndex, -1);
		}
		// apply level 0 total fields
		// if baseGroupIndex != -1, only process the groups starting at baseGroupIndex
		//   this is used in group footer/header anchor handling
		public void ApplyLevel0TotalFields(int secIndex, int baseGroupIndex)
		{
			if(Totals == null)
				return;

			int fc = Totals.Count;
			for(int i = 0; i < fc; i++)
			{
				TotalsItem field = Totals[i];
				if(field.level != 0)
					continue;
				if(field.sectionIndex != secIndex)
					continue;

				double val;

				// page count
				if (field.GetSMType() == SummaryType.PageCount)
				{
					// The page count shown is the running page number plus one.
					val = m_report.GetRunningPageNo() + 1;
				}
				else
				{
					SummaryFunc func;
					if (field.m_pField != null)
						func = field.m_pField.SummaryFunc;
					else if (field.m_reportInfo != null)
						func = field.m_reportInfo.SummaryFunc;
					else
						func = SummaryFunc.Sum;
					switch (func)
					{
						case SummaryFunc.Sum:
							val = field.total;
							break;
						case SummaryFunc.Avg:
							// With no values, total and count are both 0, so Avg gives NaN in
							// double arithmetic.
							val = field.total / field.count;
							break;
						case SummaryFunc.Count:
							val = field.count;
							break;
						case SummaryFunc.Min:
							val = field.min;
							break;
						case SummaryFunc.Max:
							val = field.max;
							break;
						case SummaryFunc.Var:
							// Variance from the running sums: values 2 and 4 give count 2, total
							// 6, sqTotal 20, so Var = (2*20 - 36) / (2*1) = 2 and VarP = 4 / 4 =
							// 1.
							if (field.count <= 1)
								val = 0;
							else
								val = (field.count * field.sqTotal - field.total * field.total) / (field.count * (field.count - 1));
							break;
						case SummaryFunc.VarP:
							if (field.count <= 0)
								val = 0;
							else
								val = (field.count * field.sqTotal - field.total * field.total) / (field.count * field.count);
							break;
						case SummaryFunc.StdDev:
							if (field.count <= 1)
								val = 0;
							else
								val = Math.Sqrt((field.count * field.sqTotal - field.total * field.total) / (field.count * (field.count - 1)));
							break;
						case SummaryFunc.StdDevP:
							if (field.count <= 0)
								val = 0;
							else
								val = Math.Sqrt((field.count * field.sqTotal - field.total * field.total) / (field.count * field.count));
							break;
						case SummaryFunc.DSum:
							val = field.dtotal;
							break;
						case SummaryFunc.DAvg:
							// With no distinct values, dtotal and dcount are both 0, so DAvg gives
							// NaN.
							val = field.dtotal / field.dcount;
							break;
						case SummaryFunc.DCount:
							val = field.dcount;
							break;
						case SummaryFunc.DVar:
							if (field.dcount <= 1)
								val = 0;
							else
								val = (field.dcount * field.dsqTotal - field.dtotal * field.dtotal) / (field.dcount * (field.dcount - 1));
							break;
						case SummaryFunc.DVarP:
							if (field.dcount <= 0)
								val = 0;
							else
								val = (field.dcount * field.dsqTotal - field.dtotal * field.dtotal) / (field.dcount * field.dcount);
							break;
						case SummaryFunc.DStdDev:
							if (field.dcount <= 1)
								val = 0;
							else
								val = Math.Sqrt((field.dcount * field.dsqTotal - field.dtotal * field.dtotal) / (field.dcount * (field.dcount - 1)));
							break;
						case SummaryFunc.DStdDevP:
							if (field.dcount <= 0)
								val = 0;
							else
								val = Math.Sqrt((field.dcount * field.dsqTotal - field.dtotal * field.dtotal) / (field.dcount * field.dcount));
							break;
						default:
							val = 0;
							break;
					}
					// In anchor handling, a group-running item whose group is at or below
					// baseGroupIndex shows 0 instead of its accumulated value.
					if (baseGroupIndex != -1 &&
						field.GetSMRunning() == SummaryRunning.Group &&
						baseGroupIndex <= field.groupIndex)
					{
						val = 0;
					}
				}

				if(field.isDate)
				{
					// A date summary is accumulated as OLE Automation date numbers and converted
					// back here before being shown.
					DateTime dt = DateTime.FromOADate(val);
					((IControlInternal)field.Control).SetDefaultBoundValue(dt);
				}
				else
					((IControlInternal)field.Control).SetDefaultBoundValue(val);
			} // for(int i = 0; i < fc; i++)
		}

		/// <summary>
		/// Refreshes only level 0 page counts running over all pages in the given section, leaving
		/// every other total unchanged.
		/// </summary>
		public void ApplyLevel0PageCount(int secIndex)
		{
			if(Totals == null)
				return;

			int fc = Totals.Count;
			for(int i = 0; i < fc; i++)
			{
				TotalsItem field = Totals[i];
				if(field.level != 0)
					continue;
				if(field.sectionIndex != secIndex)
					continue;
				if(field.GetSMType() != SummaryType.PageCount ||
					field.GetSMRunning() != SummaryRunning.All)
					continue;

				double val = m_report.GetRunningPageNo() + 1;
				((IControlInternal)field.Control).SetDefaultBoundValue(val);
			} // for(int i = 0; i < fc; i++)
		}

		// Unqueue page totals
		public void UnQueuePageTotals(int amount)
		{
			if(Totals == null)
				return;

			int fc = Totals.Count;
			for(int i = 0; i < fc; i++)
			{
				TotalsItem field = Totals[i];
				SummaryType smType = field.GetSMType();

				// Running GrandTotals share the page-total queue, so both are released together.
				if(smType == SummaryType.PageTotal ||
					(field.GetSMType() == SummaryType.GrandTotal &&
					field.GetSMRunning() != SummaryRunning.None))
					field.UnQueueVal(amount);
			}	// for(int i = 0; i < fc; i++)
		}

		//
		// this is to be called when starting report generation
		// clear all totals data
		// 
		// this assume totals array has been prepared (by PrepareTotalsArray)
		//
		public void Clear()
		{
			if(Totals == null)
				return;

			Totals.Clear();
		}

		/// <summary>
		/// Both lists hold the same instance, so a change through one list is seen through the
		/// other.
		/// </summary>
		private void AddItemToTotals(TotalsItem ptr)
		{
			Totals.Add(ptr);
			TotalsForGlobalStored.Add(ptr);
		}
		private void ClearItemFromTotals()
		{
			if (Totals != null)
			{
				Totals.Clear();
			}
			if (TotalsForGlobalStored != null)
			{
				TotalsForGlobalStored.Clear();
			}
		}
	}
}
