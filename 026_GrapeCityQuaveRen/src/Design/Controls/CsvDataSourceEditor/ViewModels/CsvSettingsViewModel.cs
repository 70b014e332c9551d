/*
 * Edits a CSV connection string through bindable properties and keeps a live preview of the file's
 * first rows. Each setter writes into the shared CsvConnectionString and raises PropertyChanged,
 * and a handler added in the constructor reruns UpdatePreview for any property except
 * PreviewTable. The Columns list mirrors its additions, deletions and resets into the connection
 * string before refreshing the preview. Separator and qualifier properties hold display keys from
 * PredefinedValues and store the raw characters. GetFromPreview copies names or whole column
 * definitions from the preview back into Columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.Data;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels
{
	internal class CsvSettingsViewModel : ViewModelBase
	{
		/// <summary>
		/// Resolves CSV paths through the resource locator when one is given, falling back to the
		/// file system.
		/// </summary>
		private class CsvFileResourceProvider : ICsvResourceProvider
		{
			private readonly ResourceLocator _resourceLocator;
			private Stream _resource;

			public CsvFileResourceProvider(ResourceLocator resourceLocator)
			{
				_resourceLocator = resourceLocator;
			}

			public bool IsExists(string path)
			{
				// With a path and a locator, existence means the locator returned a non-null
				// stream, which is disposed at once; any exception counts as missing. Otherwise
				// File.Exists decides, and it returns false for a null or empty path.
				if (!string.IsNullOrEmpty(path) && _resourceLocator != null)
				{
					try
					{
						var resource = _resourceLocator.GetResource(new ResourceInfo(path, ResourceType.Csv));
						using (var stream = resource.Value)
							return stream != null;
					}
					catch (Exception)
					{
						return false;
					}
				}
				return File.Exists(path);
			}

			public Stream OpenRead(string path)
			{
				// A null locator or a null resource stream falls back to opening the file
				// read-only; FileShare.ReadWrite lets it open while another process holds it for
				// writing.
				return _resourceLocator?.GetResource(new ResourceInfo(path, ResourceType.Csv)).Value ?? File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
		}

		/// <summary>
		/// The preview reads at most 500 columns and 20 rows, so wide or long files stay cheap to
		/// show.
		/// </summary>
		private const int MaxPreviewColCount = 500;
		private const int MaxPreviewRowCount = 20;

		public static class PredefinedValues
		{
			/// <summary>
			/// Keys are localized display names and values the raw strings stored in the connection
			/// string; the first enumerated key of each dictionary is the default chosen by
			/// SetDefaultsToDelimited.
			/// </summary>
			public static Dictionary<string, string> ColumnSeparators = new Dictionary<string, string>
			{
				{CommonResources.CsvColumnSeparators_Comma, ","},
				{CommonResources.CsvColumnSeparators_Semicolon, ";"},
				{CommonResources.CsvColumnSeparators_Tab, "\t"},
				{CommonResources.CsvColumnSeparators_Space, " "},
			};

			public static Dictionary<string, string> RowSeparators = new Dictionary<string, string>
			{
				{CommonResources.CsvRowSeparator_CRLF, "\r\n"},
				{CommonResources.CsvRowSeparator_CR, "\r"},
				{CommonResources.CsvRowSeparator_LF, "\n"},
			};

			public static Dictionary<string, string> TextQualifiers = new Dictionary<string, string>
			{
				{CommonResources.CsvTextQualifiers_Quotes, "\""},
				{CommonResources.CsvTextQualifiers_SingleQuotes, "'"},
			};
		}

		internal enum CsvDataType
		{
			Fixed,
			Delimited
		}


		/// <summary>
		/// Set while several properties change together, so each setter's preview refresh returns
		/// early and the preview runs once afterwards.
		/// </summary>
		private bool _supressPreview;
		private bool _getFromPreviewEnabled;
		private bool _okEnabled;
		private readonly CsvConnectionString _csvConnectionString;
		private readonly BindingList<CsvColumnViewModel> _columns = new BindingList<CsvColumnViewModel>();
		private string _columnSeparator;
		private string _rowSeparator;
		private string _textQualifier;
		private CsvDataType _dataType;
		private DataTable _table;

		public CsvSettingsViewModel(CsvConnectionString csvConnectionString, ResourceLocator resourceLocator = null)
		{
			if (csvConnectionString == null)
				throw new ArgumentNullException("csvConnectionString");

			ResourceProvider = new CsvFileResourceProvider(resourceLocator);

			_csvConnectionString = csvConnectionString;
			_columnSeparator = GetPredefinedKey(csvConnectionString.ColumnsSeparator, PredefinedValues.ColumnSeparators);
			_rowSeparator = GetPredefinedKey(csvConnectionString.RowsSeparator, PredefinedValues.RowSeparators);
			_textQualifier = GetPredefinedKey(csvConnectionString.TextQualifier, PredefinedValues.TextQualifiers);
			// Going through the DataType setter fills empty separators with defaults; since
			// Columns is still empty and neither ListChanged nor the preview handler is attached
			// yet, the connection string's columns survive and are wrapped next.
			if (_csvConnectionString.Columns.Count == 0 || _csvConnectionString.Columns.All(c => c.Width == 0))
				DataType = CsvDataType.Delimited;
			else
				_dataType = CsvDataType.Fixed;
			InitializeCsvColumns();
			UpdatePreview();
			// Attached only after the first preview; PreviewTable is skipped because UpdatePreview
			// sets it, which would otherwise recurse without end.
			PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName != "PreviewTable") UpdatePreview();
			};
			GetFromPreviewEnabled = !string.IsNullOrEmpty(_csvConnectionString.Path) && ResourceProvider.IsExists(_csvConnectionString.Path);
		}

		public ICsvResourceProvider ResourceProvider { get; set; }

		public CsvConnectionString CsvConnectionString
		{
			get { return _csvConnectionString;}
		}

		public bool GetFromPreviewEnabled
		{
			get { return _getFromPreviewEnabled; }
			private set
			{
				if (_getFromPreviewEnabled == value)
					return;
				_getFromPreviewEnabled = value;
				OnPropertyChanged("GetFromPreviewEnabled");
			}
		}

		public bool OkEnabled
		{
			get { return _okEnabled; }
			private set
			{
				if (_okEnabled == value)
					return;
				_okEnabled = value;
				OnPropertyChanged("OkEnabled");
			}
		}

		public string Path
		{
			get
			{
				return _csvConnectionString.Path;
			}
			set
			{
				if (_csvConnectionString.Path == value)
					return;
				_csvConnectionString.Path = value;
				// The path is stored first, so the Reset raised here clears the connection
				// string's columns and previews the new file without column definitions.
				Columns.Clear();
				OnPropertyChanged("Path");
				GetFromPreviewEnabled = !string.IsNullOrEmpty(_csvConnectionString.Path) && ResourceProvider.IsExists(_csvConnectionString.Path);
			}
		}

		public Encoding Encoding
		{
			get { return _csvConnectionString.Encoding; }
			set
			{
				var current = _csvConnectionString.Encoding;
				// Two nulls count as equal; a non-null current value is compared with Equals, so
				// switching from null to an encoding still raises the change.
				if ((current == null && value == null) ||
					(current != null && current.Equals(value)))
					return;
				_csvConnectionString.Encoding = value;
				OnPropertyChanged("Encoding");
			}
		}

		public uint DataStartLine
		{
			get { return _csvConnectionString.DataStartLine; }
			set
			{
				if (_csvConnectionString.DataStartLine == value)
					return;
				_csvConnectionString.DataStartLine = value;
				OnPropertyChanged("DataStartLine");
			}
		}

		public BindingList<CsvColumnViewModel> Columns
		{
			get { return _columns; }
		}

		private void InitializeCsvColumns()
		{
			foreach(var column in _csvConnectionString.Columns)
				_columns.Add(new CsvColumnViewModel(column));
			// Keeps the connection string's column list in step by index; for ItemDeleted
			// BindingList reports the removed position in NewIndex. Any other change type only
			// refreshes the preview.
			_columns.ListChanged += (sender, args) =>
				{
					switch (args.ListChangedType)
					{
						case ListChangedType.ItemAdded:
							_csvConnectionString.Columns.Add(_columns[args.NewIndex].Column);
							break;
						case ListChangedType.ItemDeleted:
							_csvConnectionString.Columns.RemoveAt(args.NewIndex);
							break;
						case ListChangedType.Reset:
							_csvConnectionString.Columns.Clear();
							break;
					}
					UpdatePreview();
				};
		}

		#region CsvDesignerViewModel members
		public string ColumnsSeparator
		{
			get { return _columnSeparator; }
			set
			{
				if (_columnSeparator == value)
					return;
				_columnSeparator = value;
				// The display key is translated to its raw string; an unknown key is stored as
				// typed, and an empty key becomes null.
				_csvConnectionString.ColumnsSeparator = GetPredefinedValue(value, PredefinedValues.ColumnSeparators);
				OnPropertyChanged("ColumnsSeparator");
			}
		}

		public string RowSeparator
		{
			get { return _rowSeparator; }
			set
			{
				if (_rowSeparator == value)
					return;
				_rowSeparator = value;
				_csvConnectionString.RowsSeparator = GetPredefinedValue(value, PredefinedValues.RowSeparators);
				OnPropertyChanged("RowSeparator");
			}
		}

		public System.Globalization.CultureInfo Locale
		{
			// Reading the locale when none is set stores the current culture into the connection
			// string, so it is saved from then on.
			get { return _csvConnectionString.Locale ?? (_csvConnectionString.Locale = System.Globalization.CultureInfo.CurrentCulture); }
			set
			{
				var current = _csvConnectionString.Locale;
				if ((current == null && value == null) ||
					(current != null && current.Equals(value)))
					return;
				_csvConnectionString.Locale = value;
				OnPropertyChanged("Locale");
			}
		}

		public bool JoinRowsSeparators
		{
			get { return _csvConnectionString.JoinRowsSeparators; }
			set
			{
				if (_csvConnectionString.JoinRowsSeparators == value)
					return;
				_csvConnectionString.JoinRowsSeparators = value;
				OnPropertyChanged("JoinRowsSeparators");
			}
		}

		public bool JoinColumnsSeparators
		{
			get { return _csvConnectionString.JoinColumnsSeparators; }
			set
			{
				if (_csvConnectionString.JoinColumnsSeparators == value)
					return;
				_csvConnectionString.JoinColumnsSeparators = value;
				OnPropertyChanged("JoinColumnsSeparators");
			}
		}

		public string TextQualifier
		{
			get { return _textQualifier; }
			set
			{
				if (_textQualifier == value)
					return;
				_textQualifier = value;
				_csvConnectionString.TextQualifier = GetPredefinedValue(value, PredefinedValues.TextQualifiers);
				OnPropertyChanged("TextQualifier");
			}
		}

		public bool HasHeaders
		{
			get { return _csvConnectionString.HasHeaders; }
			set
			{
				if (_csvConnectionString.HasHeaders == value)
					return;
				_csvConnectionString.HasHeaders = value;
				OnPropertyChanged("HasHeaders");
			}
		}

		public CsvDataType DataType
		{
			get { return _dataType; }
			set
			{
				if (_dataType == value)
					return;

				_dataType = value;
				// Fixed width clears every delimiter setting; delimited drops all columns so the
				// reader can take them from the file, then fills in default separators.
				if (value == CsvDataType.Fixed)
					ClearDelimitedValues();
				else
				{
					Columns.Clear();
					SetDefaultsToDelimited();
				}
				OnPropertyChanged("DataType");
				// AllowAddRemoveColumns depends on DataType, so bound controls are told to re-read
				// it as well.
				OnPropertyChanged<bool>(() => AllowAddRemoveColumns);
			}
		}

		public bool AllowAddRemoveColumns
		{
			get { return _dataType == CsvDataType.Fixed; }
		}

		public DataTable PreviewTable
		{
			get { return _table; }
			set
			{
				_table = value;
				// OK is allowed only when the preview produced at least one column.
				OkEnabled = value != null && value.Columns.Count > 0;
				OnPropertyChanged("PreviewTable");
			}
		}

		internal void UpdatePreview()
		{
			// Without an existing file there is nothing to show, and the last preview stays in
			// place.
			if (_supressPreview || !ResourceProvider.IsExists(Path))
				return;

			DataTable previewTable;
			try
			{
				previewTable = GetPreviewData(_csvConnectionString.ToString(), MaxPreviewColCount, MaxPreviewRowCount);
			}
			catch
			{
				previewTable = null;
			}


			// A failed or empty parse is retried with no headers and both separators set to a
			// newline, so each line should come back as one field; if that also throws, an empty
			// table is shown, which disables OK.
			if (previewTable == null || previewTable.Rows.Count == 0)
			{
				try
				{
					var cs = new CsvConnectionString(_csvConnectionString.ToString())
					{
						HasHeaders = false,
						ColumnsSeparator = "\n",
						RowsSeparator = "\n",
					};
					previewTable = GetPreviewData(cs.ToString(), MaxPreviewColCount, MaxPreviewRowCount);
				}
				catch
				{
					previewTable = new DataTable();
				}
			}
			
			PreviewTable = previewTable;
		}

		private DataTable GetPreviewData(string connectionString, int maxColCount = int.MaxValue, int maxRowCount = int.MaxValue)
		{
			var resultTable = new DataTable();
			using (var csvDataSource = new CsvDataReader(connectionString, ResourceProvider.OpenRead))
			{
				// Columns beyond 500 are not read; the column name loses its commas while Caption
				// keeps the original text, and GetFromPreview reads Caption.
				var columns =
					Enumerable.Range(0, Math.Min(maxColCount, csvDataSource.FieldCount))
						.Select(i => csvDataSource.GetName(i))
						.Select(x => new DataColumn(x.Replace(",", "")) {Caption = x}) // Remove ',' char as allowed in column's Name but not allowed in field's Name 
						.ToArray();
				resultTable.Columns.AddRange(columns);

				// The row count is checked before Read, so the reader is never advanced past the
				// 20th row.
				while (resultTable.Rows.Count < maxRowCount && csvDataSource.Read())
				{
					var newRow = resultTable.NewRow();
					for (var i = 0; i < resultTable.Columns.Count; i++)
					{
						newRow[i] = csvDataSource.GetValue(i);
					}
					resultTable.Rows.Add(newRow);
				}
			}
			return resultTable;
		}

		private void ClearDelimitedValues()
		{
			// The setters below would each trigger a preview; with the flag set they do not, and
			// the caller's own notifications refresh it once.
			_supressPreview = true;
			// An empty key maps to null in the connection string, so each delimiter is removed
			// rather than set to an empty string.
			ColumnsSeparator = string.Empty;
			RowSeparator = string.Empty;
			TextQualifier = string.Empty;
			JoinColumnsSeparators = false;
			JoinRowsSeparators = false;
			_supressPreview = false;
		}

		private void SetDefaultsToDelimited()
		{
			_supressPreview = true;
			// Headers are switched on only when both separators were empty, as after leaving fixed
			// width, so a user's earlier choice is kept otherwise.
			if (string.IsNullOrEmpty(ColumnsSeparator) && string.IsNullOrEmpty(RowSeparator))
				HasHeaders = true;
			if (string.IsNullOrEmpty(ColumnsSeparator))
				ColumnsSeparator = (PredefinedValues.ColumnSeparators.Keys).First();
			if (string.IsNullOrEmpty(RowSeparator))
				RowSeparator = (PredefinedValues.RowSeparators.Keys).First();
			if (string.IsNullOrEmpty(TextQualifier))
				TextQualifier = (PredefinedValues.TextQualifiers.Keys).First();
			_supressPreview = false;
		}

		private string GetPredefinedKey(string value, Dictionary<string, string> predefinedValues)
		{
			if (value == null)
				return string.Empty;
			// For example "\t" returns its display key, a custom "|" is returned unchanged, and
			// null becomes an empty string so the bound text is never null.
			return predefinedValues.ContainsValue(value) ? predefinedValues.First(x => x.Value == value).Key : value;
		}

		private string GetPredefinedValue(string key, Dictionary<string, string> predefinedValues)
		{
			// The reverse of GetPredefinedKey: empty gives null, a known key gives its raw string,
			// anything else is used as the raw value.
			if (key == string.Empty)
				return null;
			return predefinedValues.ContainsKey(key) ? predefinedValues[key] : key;
		}

		public void GetFromPreview()
		{
			if (PreviewTable == null)
				return;
			// With headers and a matching column count, only names are copied, keeping existing
			// types and widths.
			if (HasHeaders && Columns.Count == PreviewTable.Columns.Count)
			{
				for (int i = 0; i < Columns.Count; ++i)
					Columns[i].Name = PreviewTable.Columns[i].Caption;
				return;
			}
			if (DataType == CsvDataType.Delimited || PreviewTable.Columns.Count == 1) //If DataType == Fixed and there is only one column no width could be defined
			{
				// The preview columns are copied first because clearing Columns raises a Reset
				// that reruns the preview and may replace PreviewTable.
				var tableColumns = PreviewTable.Columns.OfType<DataColumn>().ToArray();
				Columns.Clear();
				foreach (DataColumn tableColumn in tableColumns)
				{
					var viewModel = new CsvColumnViewModel(new CsvConnectionString.Column
					{
						Name = tableColumn.Caption,
						Type = ConvertType(tableColumn.DataType)
					});
					Columns.Add(viewModel);
				}
			}
		}

		/// <summary>
		/// Types other than bool, DateTime, float, double and int, such as long or decimal, fall
		/// back to String.
		/// </summary>
		private static CsvConnectionString.ColumnType ConvertType(Type dataType)
		{
			if (dataType == typeof(bool))
				return CsvConnectionString.ColumnType.Boolean;
			if(dataType == typeof(DateTime))
				return CsvConnectionString.ColumnType.DateTime;
			if(dataType == typeof(float) || dataType == typeof(double))
				return CsvConnectionString.ColumnType.Float;
			if(dataType == typeof(int))
				return CsvConnectionString.ColumnType.Integer;
			return CsvConnectionString.ColumnType.String;
		}
		#endregion
	}
}
