/*
 * Answers designer queries about a section report: its group header names, its data field and
 * parameter names, and its style names. The field list is costly to build because it opens the
 * data layer. It is therefore cached, and the cache is cleared by event handlers on calculated
 * fields, parameters and the data source. Those handlers are attached on each rebuild.
 */
using System;

using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;

namespace GrapeCity.QuaveRen.Design
{
	public class ReportFieldListProvider : IReportFieldListProvider
	{
		private readonly SectionReport _report;
		private string[] _cachedNames;
		private bool _fieldsCached;

		public ReportFieldListProvider(SectionReport report)
		{
			_report = report;
			_fieldsCached = false;
		}

		#region IReportFieldListProvider Members

		bool IReportFieldListProvider.IsActive
		{
			get
			{
				// An XML data source makes the provider report itself as inactive.
				if (this._report.DataSource is GrapeCity.QuaveRen.Data.XMLDataSource)
				{
					return false;
				}
				return true;
			}
		}

		string[] IReportFieldListProvider.GroupNames
		{
			get
			{
				int cnt = _report.Sections.Count;

				int grcnt = 0;
				// The first pass counts group headers so the array can be sized exactly; the
				// second pass fills it in section order.
				for (int i = 0; i < cnt; i++)
				{
					if (_report.Sections[i].Type == GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader)
						grcnt++;
				}

				string[] names = new string[grcnt];
				int num = 0;
				for (int i = 0; i < cnt; i++)
				{
					Section section = _report.Sections[i];
					if (section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader)
						names[num++] = section.Name;
				}

				return names;
			}
		}

		string[] IReportFieldListProvider.RelationalFieldNames
		{
			get
			{
				try
				{
					if (_fieldsCached)
						return _cachedNames;

					// The data layer is opened only to read AllFields and is closed once the names
					// are copied.
					_report.OpenDataLayer();

					GrapeCity.QuaveRen.Data.FieldCollection fields = _report.AllFields();
					ParameterCollection parameters = _report.Parameters;

					int parametersCount = parameters.Count;

					int count = fields.Count;
					var names = new string[count + parametersCount];

					int i;
					for (i = 0; i < count; i++)
						names[i] = fields[i].Name;

					// Parameter names follow the field names, each with a "param:" prefix. With 3
					// fields and parameters "a" and "b", the array has 5 entries, ending in
					// "param:a" and "param:b".
					for (int j = 0; j < parametersCount; j++)
						names[i++] = "param:" + parameters[j].Key;

					_report.CloseDataLayer();

					_fieldsCached = true;
					_cachedNames = names;

					// Each of these events clears the cache flag, so the next read rebuilds the
					// names.
					_report.CalculatedFields.Modified += new EventHandler(CalculatedFields_Modified);
					_report.CalculatedFields.Loaded += new EventHandler(CalculatedFields_Modified);
					_report.CalculatedFields.Cleared += new EventHandler(CalculatedFields_Modified);
					_report.DataSourceChanged += new EventHandler(OnDataSourceChanged);
					_report.Parameters.Modified += new EventHandler(Parameters_Modified);
					_report.Parameters.Cleared += new EventHandler(Parameters_Modified);
					_report.Parameters.Loaded += new EventHandler(Parameters_Modified);

					return names;
				}
				catch (Exception) { }

				// Any failure while building the list yields null and leaves the cache unset.
				return null;
			}
		}

		string[] IReportFieldListProvider.ReportClassNames
		{
			get
			{
				try
				{
					var stylesheet = _report.StyleSheet;
					int count = stylesheet.Count;
					string[] names = new string[count];
					for (int i = 0; i < count; i++)
						names[i] = stylesheet[i].Name;

					return names;
				}
				catch (Exception) { }

				// Returns null if reading the style sheet throws.
				return null;
			}
		}

		private void OnDataSourceChanged(object sender, EventArgs e)
		{
			_fieldsCached = false;
		}

		private void CalculatedFields_Modified(object sender, EventArgs e)
		{
			_fieldsCached = false;
		}

		private void Parameters_Modified(object sender, EventArgs e)
		{
			_fieldsCached = false;
		}
		#endregion
	}
}
