using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Binds a section report's controls to the current record while the report runs: each control
	/// whose DataField names a field, calculated field or parameter gets that value (an "=" field
	/// is an expression, which the section's control scripts evaluate); group headers compare the
	/// value of their DataField with the value they were printed with to find group breaks; and the
	/// summary text boxes and report infos accumulate the records' values into their totals.
	/// </summary>
	internal sealed class BindingLayer : IDisposable
	{
		private SectionReport _report;

		/// <summary>The controls of each section that take a field's value, by section.</summary>
		private readonly Dictionary<Section, List<ARControl>> _bindings = new Dictionary<Section, List<ARControl>>();

		/// <summary>The group value of the current record, by section index.</summary>
		private readonly Dictionary<int, object> _groupValues = new Dictionary<int, object>();

		/// <summary>What the last update of the totals added, so it can be taken back.</summary>
		private readonly Dictionary<Aggregator.CTotalInfo, TotalEntry> _lastEntries = new Dictionary<Aggregator.CTotalInfo, TotalEntry>();

		private struct TotalEntry
		{
			public double Value;
			public string DistinctValue;
			public bool Queued;
		}

		public BindingLayer(SectionReport report)
		{
			_report = report;
		}

		public void Dispose()
		{
			_bindings.Clear();
			_groupValues.Clear();
			_lastEntries.Clear();
			_report = null;
		}

		/// <summary>
		/// Lists, for each section, the controls bound to a field (summaries take their values from
		/// the totals, expressions from the section's scripts).
		/// </summary>
		public void SetupBindings()
		{
			_bindings.Clear();
			_groupValues.Clear();
			_lastEntries.Clear();
			foreach (Section section in _report.Sections)
			{
				var bound = new List<ARControl>();
				foreach (ARControl control in section.Controls)
				{
					if (control is SubReport || !IsFieldName(control.DataField))
						continue;
					var textBox = control as TextBox;
					if (textBox != null && textBox.SummaryType != SummaryType.None)
						continue;
					if (control is ReportInfo)
						continue;
					bound.Add(control);
				}
				_bindings[section] = bound;
			}
		}

		public void UpdateBoundFields(Section section)
		{
			UpdateBoundFields(section, null);
		}

		/// <summary>
		/// Gives the section's bound controls the values of the current record, or, with a cache,
		/// the values the cache took for the page (page header and footer).
		/// </summary>
		public void UpdateBoundFields(Section section, PageBindingCache cache)
		{
			List<ARControl> bound;
			if (section == null || !_bindings.TryGetValue(section, out bound))
				return;
			foreach (var control in bound)
			{
				object value = cache != null ? cache.GetFieldValue(control.DataField) : GetValue(control.DataField);
				((IControlInternal)control).SetDefaultBoundValue(value);
				var barcode = control as Barcode;
				if (barcode != null && IsFieldName(barcode.SupplementDataField))
				{
					object supplement = cache != null ? cache.GetFieldValue(barcode.SupplementDataField) : GetValue(barcode.SupplementDataField);
					((IControlInternal)control).SetSecondaryBoundValue(supplement);
				}
			}
		}

		/// <summary>Takes the group value of the current record for the group header at the index.</summary>
		public void UpdateGroupValue(int index)
		{
			var section = _report.Sections[index];
			string dataField = (section as GroupHeader)?.DataField;
			if (string.IsNullOrEmpty(dataField))
			{
				_groupValues.Remove(index);
				return;
			}
			_groupValues[index] = dataField.StartsWith("=", StringComparison.Ordinal)
				? section.RunGroupValueScript()
				: GetValue(dataField.Trim());
		}

		/// <summary>Keeps the current group value as the one the group header printed with.</summary>
		public void CacheGroupValue(int index)
		{
			object value;
			_groupValues.TryGetValue(index, out value);
			_report.Sections[index].m_savedGroupValue = value;
		}

		/// <summary>
		/// Whether the current record's group value differs from the one the group header printed
		/// with. A group header without a DataField never breaks.
		/// </summary>
		public bool HasGroupValueChanged(int index)
		{
			object current;
			if (!_groupValues.TryGetValue(index, out current))
				return false;
			object saved = _report.Sections[index].m_savedGroupValue;
			if (current == null || saved == null)
				return current != saved;
			return !current.Equals(saved) && !string.Equals(Convert.ToString(current, CultureInfo.InvariantCulture),
				Convert.ToString(saved, CultureInfo.InvariantCulture), StringComparison.Ordinal);
		}

		/// <summary>
		/// Adds the current record's values to the totals. Totals of the page footer take the
		/// values in a queue, released for the details that stay on the page.
		/// </summary>
		public void RSUpdateTotals(Section section, List<Aggregator.CTotalInfo> totals)
		{
			_lastEntries.Clear();
			if (totals == null)
				return;
			foreach (var total in totals)
			{
				if (total.GetSMType() == SummaryType.PageCount)
					continue;
				TotalEntry entry;
				if (!TryGetTotalValue(total, out entry))
					continue;
				entry.Queued = IsQueued(total);
				if (entry.Queued)
				{
					if (total.bDistinct)
						total.DQueueVal(entry.Value, entry.DistinctValue);
					else
						total.QueueVal(entry.Value);
				}
				else if (total.bDistinct)
				{
					total.DAddNew(entry.Value, entry.DistinctValue);
				}
				else
				{
					total.AddNew(entry.Value);
				}
				_lastEntries[total] = entry;
			}
		}

		/// <summary>Takes back what the last <see cref="RSUpdateTotals"/> added.</summary>
		public void RSUndoUpdateTotals(Section section, List<Aggregator.CTotalInfo> totals)
		{
			if (totals == null)
				return;
			foreach (var total in totals)
			{
				TotalEntry entry;
				if (!_lastEntries.TryGetValue(total, out entry))
					continue;
				if (entry.Queued)
				{
					if (total.bDistinct)
						total.UndoDQueueVal(entry.Value, entry.DistinctValue);
					else
						total.UndoQueueVal(entry.Value);
				}
				else if (total.bDistinct)
				{
					total.UndoDAddNew(entry.Value, entry.DistinctValue);
				}
				else
				{
					total.UndoAddNew(entry.Value);
				}
			}
			_lastEntries.Clear();
		}

		/// <summary>
		/// Gives the section's subreports bound to a field the field's node list as their XML data
		/// (applied when the subreport's report is set).
		/// </summary>
		public void UpdateBoundSubReports(Section section)
		{
			foreach (ARControl control in section.Controls)
			{
				var subReport = control as SubReport;
				if (subReport == null || !IsFieldName(subReport.DataField))
					continue;
				var nodes = GetValue(subReport.DataField) as XmlNodeList;
				if (nodes == null)
					continue;
				subReport.DelayedBindingObject = nodes;
				if (subReport.Report != null)
					subReport.Report = subReport.Report;
			}
		}

		private static bool IsFieldName(string dataField)
		{
			return !string.IsNullOrEmpty(dataField) && !dataField.StartsWith("=", StringComparison.Ordinal);
		}

		private object GetValue(string name)
		{
			object value;
			_report.OnGetNamedValue(name, out value);
			return value;
		}

		private bool IsQueued(Aggregator.CTotalInfo total)
		{
			var section = _report.Sections[total.sectionIndex];
			return section.Type == SectionType.PageFooter
				&& (total.GetSMType() == SummaryType.PageTotal
					|| (total.GetSMType() == SummaryType.GrandTotal && total.GetSMRunning() != SummaryRunning.None));
		}

		/// <summary>
		/// The number a record adds to a total: its field's value (a date as an OLE date), 1 for a
		/// count without a field, 0 for an empty value that the count includes. Records whose value
		/// is empty or not a number add nothing, except to counts.
		/// </summary>
		private bool TryGetTotalValue(Aggregator.CTotalInfo total, out TotalEntry entry)
		{
			entry = new TotalEntry();
			if (total.IsCountWithoutDataField())
			{
				entry.Value = 1;
				entry.DistinctValue = string.Empty;
				return true;
			}
			string dataField = total.Control.DataField;
			if (string.IsNullOrEmpty(dataField))
				return false;
			object value = dataField.StartsWith("=", StringComparison.Ordinal)
				? GetControlValue(total.Control)
				: GetValue(dataField);
			bool isCount = total.m_pField != null &&
				(total.m_pField.SummaryFunc == SummaryFunc.Count || total.m_pField.SummaryFunc == SummaryFunc.DCount);
			if (value == null || value is DBNull || (value is string && ((string)value).Length == 0))
			{
				if (!total.GetCountNullValuesCR11787())
					return false;
				entry.Value = 0;
				entry.DistinctValue = string.Empty;
				return true;
			}
			entry.DistinctValue = Convert.ToString(value, CultureInfo.InvariantCulture);
			if (value is DateTime)
			{
				total.isDate = true;
				entry.Value = ((DateTime)value).ToOADate();
				return true;
			}
			if (value is IConvertible && !(value is string) && !(value is char))
			{
				try
				{
					entry.Value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
				}
			}
			double number;
			if (double.TryParse(entry.DistinctValue, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
			{
				entry.Value = number;
				return true;
			}
			if (isCount)
			{
				entry.Value = 0;
				return true;
			}
			return false;
		}

		/// <summary>The value a summary control's expression gave it for the current record.</summary>
		private static object GetControlValue(ARControl control)
		{
			var textBox = control as TextBox;
			return textBox != null ? textBox.Value : null;
		}
	}
}
