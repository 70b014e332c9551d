/*
 * Supplies a SectionReport's group names, field and parameter names, and style names to callers
 * through IReportMetadata. Reading field names opens the report's data layer, so the first
 * successful read is cached. Report events on calculated fields, parameters and the data source
 * clear the cache flag, so the next read rebuilds the list.
 */
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Internal
{
	internal class ReportMetadataProvider : IReportMetadata
	{
		private readonly SectionReport _report;

		private string[] _cachedNames;
		/// <summary>
		/// While false, _cachedNames is kept but ignored until the next rebuild.
		/// </summary>
		private bool _fieldsCached;

		public ReportMetadataProvider(SectionReport report)
		{
			_report = report;
			_fieldsCached = false;
		}

		#region IReportMetadata Members

		bool IReportMetadata.IsActive
		{
			get
			{
				// Only an XML data source reports inactive; every other source, including none,
				// counts as active.
				if (_report.DataSource is XMLDataSource)
					return false;
				return true;
			}
		}

		string[] IReportMetadata.GroupNames
		{
			get
			{
				int naSectionsCount = _report.Sections.Count;
				int groupNameCount = 0;
				// The first pass counts group sections so the second pass can fill an exactly
				// sized array in section order.
				for (int i = 0; i < naSectionsCount; i++)
				{
					switch (_report.Sections[i].Type)
					{
						case GrapeCity.QuaveRen.Document.Section.SectionType.GroupInstance:
							groupNameCount++;
							break;
					}
				}

				string[] names = new string[groupNameCount];

				int nNamesCount = 0;
				for (int i = 0; i < naSectionsCount; i++)
				{
					SectionReportModel.Section nSection = _report.Sections[i];
					if (nSection.Type == Document.Section.SectionType.GroupInstance)
						names[nNamesCount++] = nSection.Name;
				}

				return names;
			}
		}

		string[] IReportMetadata.RelationalFieldNames
		{
			get
			{
				bool opened = false;
				try
				{
					// not to open the data layer that opened already
					if (_fieldsCached)
					{
						return _cachedNames;
					}

					// Set before opening, so the finally block closes the layer if reading fields
					// fails partway.
					opened = true;
					_report.OpenDataLayer();

					Data.FieldCollection fc = _report.AllFields();
					SectionReportModel.ParameterCollection param = _report.Parameters;
					int reportParamsCount = param.Count;
					int count = fc.Count;
					string[] data = new string[count + reportParamsCount];
					int index = 0;
					for (index = 0; index < count; index++)
					{
						data[index] = fc[index].Name;
					}

					for (int i = 0; i < reportParamsCount; i++)
					{
						// Parameters follow the fields with a prefix. For example, fields A and B
						// plus parameter P give ["A", "B", "param:P"].
						data[index++] = "param:" + param[i].Key;
					}

					_report.CloseDataLayer();
					// Cleared after the explicit close, so the finally block does not close the
					// layer a second time.
					opened = false;
					_fieldsCached = true;
					_cachedNames = data;

					_report.CalculatedFields.Modified += CalculatedFields_Modified;
					_report.CalculatedFields.Loaded += CalculatedFields_Modified;
					_report.CalculatedFields.Cleared += CalculatedFields_Modified;
					_report.DataSourceChanged += OnDataSourceChanged;
					_report.Parameters.Modified += Parameters_Modified;
					_report.Parameters.Cleared += Parameters_Modified;
					_report.Parameters.Loaded += Parameters_Modified;

					return data;
				}
				catch
				{
				}
				finally
				{
					if (opened)
						_report?.CloseDataLayer();
				}

				// Reached only after an exception, which is swallowed so callers get null rather
				// than an error.
				return null;
			}
		}

		string[] IReportMetadata.ReportClassNames
		{
			get
			{
				try
				{
					SectionReportModel.StyleSheet styles = _report.StyleSheet;
					int naStylesCount = styles.Count;
					string[] names = new string[naStylesCount];
					for (int i = 0; i < naStylesCount; i++)
						names[i] = styles[i].Name;
					return names;
				}
				catch
				{
				}
				return null;
			}
		}

		public void Reset()
		{
			_fieldsCached = false;
		}

		private void OnDataSourceChanged(object sender, System.EventArgs e)
		{
			_fieldsCached = false;
		}

		private void CalculatedFields_Modified(object sender, System.EventArgs e)
		{
			_fieldsCached = false;
		}

		private void Parameters_Modified(object sender, System.EventArgs e)
		{
			_fieldsCached = false;
		}

		#endregion
	}
}
