/*
 * Backs an editor for a CSV data source: it reads the file through a resource provider, derives
 * column definitions from the reader, and mirrors a bindable column list into the connection
 * string's column collection. Each change to that list is copied into the connection string and
 * then rebuilds a preview table of at most 20 rows. A preview build switches every column type to
 * string so the reader yields raw text, converts each value back to its declared type, records
 * which cells fail, and restores the types in a finally block. A read failure shows an error
 * through the supplied callback and sets a flag. Until a later successful column detection clears
 * it, the flag makes later previews empty.
 */
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.BI.Data.DataProviders.Csv;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design.DataBindingWizard;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class CsvViewModel : ReactiveObject
	{
		/// <summary>
		/// Width given to columns that have no width or a zero width when the data type is String.
		/// </summary>
		public const int MinColumnWidth = 1;
		private CsvConnectionString _csvConnectionString;
		private ICsvCore _csvCoreImplementation;
		private CsvDataType _dataType;
		private Action<string, string, string> _showErrorAction;
		private DataTable _table;
		private bool _hasNoError;
		private BindingList<CsvColumnViewModel> _columns = new BindingList<CsvColumnViewModel>();
		/// <summary>
		/// Maps a preview row index to the set of column indexes whose value failed type
		/// conversion. It is cleared and refilled on every preview build.
		/// </summary>
		private Dictionary<int, HashSet<int>> _invalidIndexes = new Dictionary<int, HashSet<int>>();

		private sealed class Column
		{
			public Column(string name, Type type)
			{
				this.Name = name;
				this.Type = type;
			}

			internal string Name
			{
				get;
				set;
			}

			internal Type Type
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Subscribing before InitializeDataSet lets list changes made during initialization go
		/// through OnColumnsListChanged. A missing ResourceLocator service reaches
		/// CsvCoreImplementation as null because of the as cast.
		/// </summary>
		public CsvViewModel(IServiceProvider serviceProvider, CsvConnectionString connectionStirng, CsvDataType dataType, Action<string, string, string> showErrorAction, IValidator validator) : base(validator)
		{
			if (showErrorAction == null)
				throw new ArgumentNullException(nameof(showErrorAction));
			_showErrorAction = showErrorAction;

			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));
			if (connectionStirng == null)
				throw new ArgumentNullException(nameof(connectionStirng));
			_csvConnectionString = connectionStirng;
			_csvCoreImplementation = new CsvCoreImplementation(serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator);
			_dataType = dataType;
			_hasNoError = true;

			SubscribeOnModelChanges();

			InitializeDataSet();
		}

		/// <summary>
		/// Unions the failing column indexes of all rows and stops early once every column is
		/// flagged, then maps the indexes to connection-string column names. For example, {0:{1},
		/// 3:{1,2}} yields the names of columns 1 and 2.
		/// </summary>
		public IEnumerable<string> GetInvalidColumnNames()
		{
			if (_invalidIndexes == null || _invalidIndexes.Count <= 0 || _csvConnectionString is null || _csvConnectionString.Columns.Count <= 0)
				return new HashSet<string>();

			var indexes = new HashSet<int>();
			foreach (var index in _invalidIndexes.Keys)
			{
				indexes.AddRange(_invalidIndexes[index]);
				if (indexes.Count == _csvConnectionString.Columns.Count)
					break;
			}
			var invalidColumns = new HashSet<string>();
			foreach (var index in indexes)
			{
				invalidColumns.Add(_csvConnectionString.Columns[index].Name);
			}
			return invalidColumns;
		}

		private void InitializeDataSet()
		{
			// When the path does not exist nothing is loaded and PreviewTable stays null, which
			// also turns UpdatePreviewTable into a no-op.
			if (!_csvCoreImplementation.ResourceProvider.IsExists(_csvConnectionString.Path))
				return;

			ClearColumns();

			var resultColumns = GetColumns();
			// The preview columns are built from the names only, while the view models below also
			// carry the detected type.
			var dataColumns = resultColumns.Select(x => Controls.CsvDataSourceEditor.Core.ColumnTypeConverter.ConvertToDataColumn(x.Name)).ToArray();
			_columns.AddRange(resultColumns.Select(x => new CsvColumnViewModel(Controls.CsvDataSourceEditor.Core.ColumnTypeConverter.ConvertToCsvColumn(x.Name, x.Type, _csvCoreImplementation))));

			if (_dataType == CsvDataType.String)
			{
				_columns.Where(c => !c.Width.HasValue || c.Width == 0).ForEach(c => c.Width = MinColumnWidth);
			}
			// Until this assignment _table is null, so list changes raised while filling _columns
			// above do not rebuild the preview.
			PreviewTable = CreateDataTable(dataColumns);
		}

		internal bool HasNoError()
		{
			return _hasNoError;
		}

		internal Dictionary<int, HashSet<int>> InvalidIndexes
		{
			get { return _invalidIndexes; }
		}

		public CsvConnectionString Builder => _csvConnectionString;

		private void SubscribeOnModelChanges()
		{
			_columns.ListChanged += OnColumnsListChanged;
			_columns.AddingNew += OnColumnsAddingNew;
		}

		private void OnColumnsAddingNew(object sender, AddingNewEventArgs e)
		{
			// A row added by a bound grid gets the next free ColumnN name. An empty list yields an
			// empty name.
			var value = new CsvColumnViewModel();
			value.Name = GenerateColumnName(_columns.Select(x => x?.Name));
			if (_dataType == CsvDataType.String)
				value.Width = MinColumnWidth;
			e.NewObject = value;
		}

		/// <summary>
		/// Keeps _csvConnectionString.Columns index-aligned with _columns, since additions and
		/// deletions are applied at the same index.
		/// </summary>
		private void OnColumnsListChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					_csvConnectionString.Columns.Add(_columns[e.NewIndex].Column);
					break;
				case ListChangedType.ItemDeleted:
					_csvConnectionString.Columns.RemoveAt(e.NewIndex);
					break;
				case ListChangedType.Reset:
					_csvConnectionString.Columns.Clear();
					break;
				case ListChangedType.ItemChanged:
					if (string.IsNullOrWhiteSpace(_columns[e.NewIndex].Column.Name))
					{
						if (_dataType == CsvDataType.String)
						{
							// RemoveAt re-enters this handler as ItemDeleted, which removes the
							// matching connection-string column and rebuilds the preview. The
							// outer call then rebuilds it again.
							_columns.RemoveAt(e.NewIndex);
							break;
						}
						_columns[e.NewIndex].Column.Name = GenerateColumnName(_columns.Select(x => x?.Name));
					}
					break;
			}
			// Runs for every change type, Reset included.
			UpdatePreviewTable();
		}

		public BindingList<CsvColumnViewModel> Columns => _columns;

		private void UpdatePreviewTable()
		{
			if (_table == null)
				return;

			if (_csvConnectionString == null)
				return;

			// Names are normalized through GenerateColumnNames before the preview columns are
			// built from the view models.
			UpdateCsvConnectionStringColumns(_csvConnectionString);

			var dataColumns = _columns.Select(x => Controls.CsvDataSourceEditor.Core.ColumnTypeConverter.ConvertToDataColumn(x.Column)).ToArray();
			PreviewTable = CreateDataTable(dataColumns);
		}

		private DataTable CreateDataTable(DataColumn[] columns)
		{
			var resultTable = new DataTable();
			// After an earlier read failure this returns an empty table without opening the file.
			if (!_hasNoError)
				return resultTable;

			CsvConnectionString.ColumnType[] types = null;
			try
			{
				// Saves the declared types and replaces them with String before the connection
				// string is serialized for the reader. The reader then returns text that
				// TryGetValue converts itself.
				types = SetCsvConnectionStringColumnTypesToString();
				using (var reader = new CsvDataReader(_csvConnectionString.ToString(), _csvCoreImplementation.ResourceProvider.OpenRead))
				{
					resultTable.Columns.AddRange(columns);
					int rowIndex = 0;

					// Cleared before reading, so the recorded indexes describe only this preview.
					InvalidIndexes?.Clear();
					while (reader.Read())
					{
						// Created row contains all the types as string and we need to change the types into original types
						var dataRow = resultTable.NewRow();
						var columnIndexes = new HashSet<int>();
						for (int i = 0; i < resultTable.Columns.Count; i++)
						{
							object data;
							// A failed conversion stores the error text in the cell and marks the
							// column index for this row.
							if (!TryGetValue(reader.GetValue(i), types[i], out data))
								columnIndexes.Add(i);
							dataRow[i] = data;
						}
						resultTable.Rows.Add(dataRow);
						if (columnIndexes.Count > 0)
							SetInvalidIndexes(rowIndex, columnIndexes);
						rowIndex++;
						// Caps the preview at 20 rows.
						if (resultTable.Rows.Count >= 20)
							break;
					}
				}
			}
			catch
			{
				ShowError(DataBindingWizardResources.CSVDataSetError, DataBindingWizardResources.CSVInvalidDataSetParameters);
				_hasNoError = false;
				return new DataTable();
			}
			finally
			{
				// Restores the declared types even when reading throws. types stays null only if
				// saving them failed.
				if (types != null && types.Count() > 0)
					SetColumnsTypeToCsvConnectionString(types);
			}
			return resultTable;
		}

		internal void ShowError(string header, string details)
		{
			// Both texts must be non-blank. The dialog title is always the fixed resource string.
			if (string.IsNullOrWhiteSpace(header) || string.IsNullOrWhiteSpace(details))
				return;
			if (_showErrorAction == null)
				return;
			_showErrorAction(DataBindingWizardResources.CSVDataSetErrorTitle, header, details);
		}

		internal void SetInvalidIndexes(int rowIndex, HashSet<int> columnIndexes)
		{
			if (rowIndex < 0)
				return;
			if (columnIndexes.Count < 0)
				return;
			if (_invalidIndexes == null)
				_invalidIndexes = new Dictionary<int, HashSet<int>>();
			// A row already recorded has its column set extended rather than replaced.
			if (_invalidIndexes.ContainsKey(rowIndex))
				_invalidIndexes[rowIndex].AddRange(columnIndexes);
			else
				_invalidIndexes.Add(rowIndex, columnIndexes);
		}

		internal bool TryGetValue(object csvValue, CsvConnectionString.ColumnType columnType, out object value)
		{
			// A null cell shows as an empty string and counts as valid.
			if (csvValue == null)
			{
				value = string.Empty;
				return true;
			}
			try
			{
				// For example, "12" in an Int32 column becomes 12, while "abc" throws and yields
				// the error text with false.
				value = Convert.ChangeType(csvValue, Controls.CsvDataSourceEditor.Core.ColumnTypeConverter.ConvertToSystemType(columnType));
			}
			catch
			{
				value = DataBindingWizardResources.CsvTypeErrorText;
				return false;
			}
			return true;
		}

		private CsvConnectionString.ColumnType[] SetCsvConnectionStringColumnTypesToString()
		{
			if (_csvConnectionString == null)
				throw new ArgumentException(nameof(_csvConnectionString));
			var types = new CsvConnectionString.ColumnType[_csvConnectionString.Columns.Count];
			for (var i = 0; i < _csvConnectionString.Columns.Count; ++i)
			{
				types[i] = _csvConnectionString.Columns[i].Type;
				_csvConnectionString.Columns[i].Type = CsvConnectionString.ColumnType.String;
			}
			return types;
		}

		private void SetColumnsTypeToCsvConnectionString(CsvConnectionString.ColumnType[] types)
		{
			if (_csvConnectionString == null || types == null || types.Length == 0 || _csvConnectionString.Columns.Count <= 0)
				throw new ArgumentException(DataBindingWizardResources.CSVColumnInvalidParameters);
			for (int i = 0; i < _csvConnectionString.Columns.Count; ++i)
			{
				_csvConnectionString.Columns[i].Type = types[i];
			}
		}

		private IEnumerable<Column> GetColumns()
		{
			IEnumerable<Column> result = new List<Column>();
			try
			{
				using (var reader = new CsvDataReader(_csvConnectionString.ToString(), _csvCoreImplementation.ResourceProvider.OpenRead))
				{
					result = CalculateColumns(reader);
				}
			}
			catch
			{
				ShowError(DataBindingWizardResources.CSVDataSetError, DataBindingWizardResources.CSVInvalidDataSetParameters);
				_hasNoError = false;
				return result;
			}
			_hasNoError = true;
			return result;
		}

		private IEnumerable<Column> CalculateColumns(CsvDataReader reader)
		{
			var columns = new List<Column>();
			// Reads at most 500 columns.
			int count = Math.Min(500, reader.FieldCount);

			for (int i = 0; i < count; i++)
			{
				// With headers the reader's field type is kept. Without headers every column is
				// typed as string.
				if (_csvConnectionString.HasHeaders)
				{
					var column = new Column(_csvCoreImplementation.LocalizeDefaultColumnName(reader.GetName(i), _csvConnectionString, PreviewTable == null ? 0 : PreviewTable.Columns.Count, _columns.Count), reader.GetFieldType(i));
					columns.Add(column);
				}
				else
				{
					var column = new Column(_csvCoreImplementation.LocalizeDefaultColumnName(reader.GetName(i), _csvConnectionString, PreviewTable == null ? 0 : PreviewTable.Columns.Count, _columns.Count), typeof(string));
					columns.Add(column);
				}
			}
			//  If there are columns with empty names or with the same name
			//	we should replace that columns with default column name and string data type
			return UpdateInvalidColumns(columns);
		}

		/// <summary>
		/// Compares names case-insensitively. The column itself is counted once, so true means the
		/// name occurs at least twice.
		/// </summary>
		private bool ContainsColumnDuplicates(IEnumerable<Column> columns, Column column)
		{
			if (column == null || columns == null || columns.Count() <= 0)
				return false;
			int amount = 0;
			foreach (var col in columns)
			{
				if (col.Name.ToLower() == column.Name.ToLower())
				{
					amount++;
					if (amount <= 1)
						continue;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Repeatedly finds the first column with a blank or duplicated name, renames it to the
		/// next ColumnN and forces the string type, until none is left. For example, with "A" and
		/// "a" and no ColumnN names, "A" becomes Column1 and "a" is then unique. The renames
		/// persist because the columns are List elements.
		/// </summary>
		private IEnumerable<Column> UpdateInvalidColumns(IEnumerable<Column> columns)
		{
			if (columns == null || columns.Count() <= 0)
				return columns;

			Column invalidColumn;
			do
			{
				invalidColumn = columns.FirstOrDefault(x =>
				{
					if (string.IsNullOrWhiteSpace(x?.Name))
						return true;
					return ContainsColumnDuplicates(columns, x);
				});
				if (invalidColumn != null)
					invalidColumn.Name = GenerateColumnName(columns.Select(x => x.Name));
				if (invalidColumn != null)
					invalidColumn.Type = typeof(string);
			} while (invalidColumn != null);

			return columns;
		}

		/// <summary>
		/// Returns "Column" followed by one more than the highest numeric suffix among names that
		/// match DefaultColumnNameRegex, or Column1 if no name matches. Empty input gives an empty
		/// string.
		/// </summary>
		internal string GenerateColumnName(IEnumerable<string> names)
		{
			if (names == null || names.Count() == 0)
				return string.Empty;

			var autoNames = names.Where(x => x != null && CsvCoreImplementation.DefaultColumnNameRegex.IsMatch(x));

			int index = 1;
			// NameComparer orders numerically, so for matching names Column2 and Column10 the
			// maximum is Column10 and the result is Column11.
			var maxNameNumber = autoNames.Select(x => x).OrderByDescending(x => x, new NameComparer()).FirstOrDefault();
			if (maxNameNumber != null)
				index = Convert.ToInt32(maxNameNumber.Substring("Column".Length, maxNameNumber.Length - "Column".Length)) + 1;
			return "Column" + index;
		}

		private void UpdateCsvConnectionStringColumns(CsvConnectionString connectionString)
		{
			// The generated names are assigned back by position, so the returned sequence must
			// have one name per column.
			var columnNames = connectionString.Columns.Select(x => x.Name).ToArray();

			var names = _csvCoreImplementation.GenerateColumnNames(CommonResources.CsvColumnDefaultName, columnNames).ToArray();
			for (int i = 0; i < connectionString.Columns.Count; i++)
				connectionString.Columns[i].Name = names[i];
		}

		private void ClearColumns()
		{
			// Clearing _columns raises Reset, which already clears the connection-string columns.
			// The explicit clear below also covers the case where no handler runs.
			_columns?.Clear();

			if (_csvConnectionString == null)
				return;
			_csvConnectionString.Columns.Clear();
		}

		public DataTable PreviewTable
		{
			get => _table;
			// SetProperty stores the value and raises the change notification for bound views.
			set => SetProperty(() => PreviewTable, ref _table, value);
		}

		public CsvDataType DataType
		{
			get => _dataType;
			set => SetProperty(() => DataType, ref _dataType, value);
		}

		private class NameComparer : IComparer<string>
		{
			/// <summary>
			/// Compares the integers that follow "Column" and throws if either suffix is not an
			/// integer. It is only applied to names filtered by the regex.
			/// </summary>
			public int Compare(string x, string y)
			{
				bool intX = int.TryParse(x.Substring("Column".Length), out int numberX);
				if (!intX)
					throw new ArgumentException(nameof(x));
				if (!int.TryParse(y.Substring("Column".Length), out int numberY))
					throw new ArgumentException(nameof(y));
				return numberX.CompareTo(numberY);
			}
		}

		/// <summary>
		/// Returns every ColumnType value, for use as the list of choices for a column type.
		/// </summary>
		public Array GetAllowedTypes()
		{
			return Enum.GetValues(typeof(CsvConnectionString.ColumnType));
		}
	}
}
