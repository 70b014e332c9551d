/*
 * Holds the settings of a CSV data source editor and keeps a CsvConnectionString builder in step
 * with them. The constructor registers change handlers, fills the lookup tables and assigns
 * defaults, and then copies the path, column separator and header flag straight into the builder.
 * Delimiter and qualifier properties hold display keys from predefined dictionaries, and the
 * handlers translate them into the actual separator strings, with an empty key giving null.
 * Setting Delimited or Fixed to true applies a preset of delimiter and header values.
 * ConnectionString serializes whatever the builder holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class CsvSettingsModel : ActiveModel
	{
		/// <summary>
		/// The smallest accepted start row. Rows are counted from 1 here, while the builder's
		/// DataStartLine counts from 0.
		/// </summary>
		private const uint _startsRowDefaultValue = 1;
		private EncodingInfo[] _encodings;
		private CultureInfo[] _locales;
		private Dictionary<string, string> _textQualifiers;
		private Dictionary<string, string> _rowDelimiters;
		private Dictionary<string, string> _columnDelimiters;

		private bool _delimited;
		private bool _fixed;
		private bool _readFieldsFromFirstRow;
		private string _columnDelimiter;
		private string _rowDelimiter;
		private bool _mergeConsecutiveColumnDelimiters;
		private bool _mergeConsecutiveRowDelimiters;
		private string _uri;
		private string _textQualifier;
		private CultureInfo _locale;
		private EncodingInfo _encoding;
		private uint _dataStarts;

		private readonly CsvConnectionString _builder;
		/// <summary>
		/// Invoked with a callback and a parameter name so that a caller can supply a chosen value.
		/// See SelectFilePathParameter.
		/// </summary>
		private readonly Action<Action<chr>, string> _selectParameterFn;

		public CsvSettingsModel(Action<Action<chr>, string> selectParameterFn)
		{
			_selectParameterFn = selectParameterFn;
			_builder = new CsvConnectionString();
			// Handlers are registered before SetDefaultValue runs, so they are already in place
			// when the defaults are assigned.
			SubscribeToModelChanges();
			SetDefaultValue();
			SetBuilderDefaultValue();
		}

		private void SetBuilderDefaultValue()
		{
			if (_builder is null) return;

			_builder.Path = Uri;
			// The property holds a display key, and the builder gets the separator string mapped
			// to it. A non-blank key missing from the dictionary throws KeyNotFoundException.
			_builder.ColumnsSeparator = string.IsNullOrWhiteSpace(ColumnDelimiter) ? null : _columnDelimiters[ColumnDelimiter];
			_builder.HasHeaders = ReadFieldsFromFirstRow;
		}

		private void SetDefaultValue()
		{
			_encodings = Encoding.GetEncodings();
			_locales = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			_textQualifiers = GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels.CsvSettingsViewModel.PredefinedValues.TextQualifiers;
			_rowDelimiters = GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels.CsvSettingsViewModel.PredefinedValues.RowSeparators;
			_columnDelimiters = GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels.CsvSettingsViewModel.PredefinedValues.ColumnSeparators;

			// Setting Delimited to true runs UpdateValuesToDelimitedMode, which needs the three
			// dictionaries loaded just above. First throws if a preset separator or the utf-8
			// encoding is absent.
			Delimited = true;
			Encoding = _encodings.Where(x => x.Name == ("utf-8")).First();
			Locale = GetDefaultLocale();
			Uri = string.Empty;
			DataStartsRow = _startsRowDefaultValue;
		}

		private CultureInfo GetDefaultLocale()
		{
			if (_locales is null) throw new ArgumentNullException(nameof(_locales));

			// Keeps the current culture only if a specific culture with the same English name
			// exists in the list. Otherwise it falls back to en-US.
			if (_locales.Where(x => x.EnglishName == (CultureInfo.CurrentCulture?.EnglishName)).FirstOrDefault() is not null)
				return CultureInfo.CurrentCulture;

			return _locales.Where(l => l.EnglishName == CultureInfo.GetCultureInfo("en-us").EnglishName).First();
		}

		/// <summary>
		/// Clears every delimiter and qualifier key, so the handlers pass null separators to the
		/// builder, and it turns header reading on.
		/// </summary>
		private void UpdateValuesToFixedMode()
		{
			ColumnDelimiter = string.Empty;
			RowDelimiter = string.Empty;
			TextQualifier = string.Empty;
			MergeConsecutiveColumnDelimiters = false;
			MergeConsecutiveRowDelimiters = false;
			ReadFieldsFromFirstRow = true;
		}

		private void UpdateValuesToDelimitedMode()
		{
			ReadFieldsFromFirstRow = false;

			if (_columnDelimiters != null)
				ColumnDelimiter = _columnDelimiters.Where(x => x.Value == ",").Select(x => x.Key).First();

			if (_rowDelimiters != null)
			{
				RowDelimiter = _rowDelimiters.Where(x => x.Value == "\r\n").Select(x => x.Key).First();
			}

			if (_textQualifiers != null)
			{
				TextQualifier = _textQualifiers.Where(x => x.Value == "'").Select(x => x.Key).First();
			}

			MergeConsecutiveColumnDelimiters = true;
			MergeConsecutiveRowDelimiters = true;
			ReadFieldsFromFirstRow = true;
		}

		public void SelectFilePathParameter()
		{
			// The callback writes the DisplayValue of the object it receives into Uri, using the
			// "Path" parameter name.
			_selectParameterFn(_ =>
			{
				Uri = _.DisplayValue;
			}, "Path");
		}

		private void SubscribeToModelChanges()
		{

			this.Listen(m => m.Uri, () =>
			{
				_builder.Path = Uri;
			});

			this.Listen(m => m.ColumnDelimiter, () =>
			{
				_builder.ColumnsSeparator = string.IsNullOrWhiteSpace(ColumnDelimiter) ? null : _columnDelimiters[ColumnDelimiter];
			});

			this.Listen(m => m.ReadFieldsFromFirstRow, () =>
			{
				_builder.HasHeaders = ReadFieldsFromFirstRow;
			});

			this.Listen(m => m.Locale, () =>
			{
				_builder.Locale = Locale;
			});

			this.Listen(m => m.Encoding, () =>
			{
				_builder.Encoding = _encoding.GetEncoding();
			});

			this.Listen(m => m.TextQualifier, () =>
			{
				_builder.TextQualifier = string.IsNullOrWhiteSpace(TextQualifier) ? null : _textQualifiers[TextQualifier];
			});

			this.Listen(m => m.MergeConsecutiveRowDelimiters, () =>
			{
				_builder.JoinRowsSeparators = MergeConsecutiveRowDelimiters;
			});

			this.Listen(m => m.MergeConsecutiveColumnDelimiters, () =>
			{
				_builder.JoinColumnsSeparators = MergeConsecutiveColumnDelimiters;
			});

			this.Listen(m => m.RowDelimiter, () =>
			{
				_builder.RowsSeparator = string.IsNullOrWhiteSpace(RowDelimiter) ? null : _rowDelimiters[RowDelimiter];
			});

			this.Listen(m => m.DataStartsRow, () =>
			{
				// Converts the 1-based row to the builder's 0-based line. For example, row 1 gives
				// 0 and row 5 gives 4, while 0 is rejected and also gives 0.
				if (!IsValidStartRowValue(DataStartsRow))
					_builder.DataStartLine = 0;
				else
					_builder.DataStartLine = DataStartsRow - 1;
			});
		}

		// returns list of predefined values for Row delimiters
		public string[]? GetRowDelimiters() =>
			_rowDelimiters.Keys.ToArray() ?? Array.Empty<string>();

		// returns list of predefined values for Column delimiters
		public string[]? GetColumnDelimiters() =>
			_columnDelimiters.Keys.ToArray() ?? Array.Empty<string>();

		// returns list of predefined values for Text qualifier
		public string[]? GetTextQualifiers() =>
			_textQualifiers.Keys.ToArray() ?? Array.Empty<string>();

		/// <summary>
		/// Both arrays are empty until SetDefaultValue has filled the fields.
		/// </summary>
		public EncodingInfo[] Encodings => _encodings ?? Array.Empty<EncodingInfo>();

		public CultureInfo[] Locales => _locales ?? Array.Empty<CultureInfo>();

		public string Uri
		{
			get => _uri;
			set
			{
				SetProperty(() => Uri, ref _uri, value);
				RaisePropertyChanged(nameof(Uri));
			}
		}

		public bool Delimited
		{
			get => _delimited;
			set
			{
				SetProperty(() => Delimited, ref _delimited, value);
				RaisePropertyChanged(nameof(Delimited));

				// Only a true value applies the preset. Setting false changes nothing else, and
				// Fixed is not cleared.
				if (value)
					UpdateValuesToDelimitedMode();
			}
		}

		public bool Fixed
		{
			get => _fixed;
			set
			{
				SetProperty(() => Fixed, ref _fixed, value);
				RaisePropertyChanged(nameof(Fixed));

				if (value)
					UpdateValuesToFixedMode();
			}
		}

		public EncodingInfo Encoding
		{
			get => _encoding;
			set
			{
				SetProperty(() => Encoding, ref _encoding, value);
				RaisePropertyChanged(nameof(Encoding));
			}
		}
		public CultureInfo Locale
		{
			get => _locale;
			set
			{
				SetProperty(() => Locale, ref _locale, value);
				RaisePropertyChanged(nameof(Locale));
			}
		}

		public uint DataStartsRow
		{
			get => _dataStarts;
			set
			{
				SetProperty(() => DataStartsRow, ref _dataStarts, value);
				RaisePropertyChanged(nameof(DataStartsRow));
			}
		}

		/// <summary>
		/// Parses user text into a start row and reports whether the text was unusable. "5" gives
		/// (5, false) and "0" gives (1, false). "abc" gives (1, true). "-1" or "99999999999"
		/// overflow and keep the current row with Invalid set to true.
		/// </summary>
		internal (uint Value, bool Invalid) GetValidStartRowValue(string value)
		{
			uint result;
			var invalid = false;
			try
			{
				// Convert.ToUInt32 returns 0 for a null string, so null ends up as (1, false).
				var val = Convert.ToUInt32(value);
				if (!IsValidStartRowValue(val)) val = _startsRowDefaultValue;
				result = val;
			}
			catch (FormatException)
			{
				result = _startsRowDefaultValue;
				invalid = true;
			}
			catch (OverflowException)
			{
				result = _dataStarts;
				invalid = true;
			}
			return (result, invalid);
		}

		internal bool IsValidStartRowValue(uint value)
		{
			// For a uint, this is the only test that can fail, so only 0 is rejected.
			if (value < _startsRowDefaultValue) return false;
			if (value > uint.MaxValue) return false;
			return true;
		}

		public bool ReadFieldsFromFirstRow
		{
			get => _readFieldsFromFirstRow;
			set
			{
				SetProperty(() => ReadFieldsFromFirstRow, ref _readFieldsFromFirstRow, value);
				RaisePropertyChanged(nameof(ReadFieldsFromFirstRow));
			}
		}

		public string ColumnDelimiter
		{
			get => _columnDelimiter;
			set
			{
				SetProperty(() => ColumnDelimiter, ref _columnDelimiter, value);
				RaisePropertyChanged(nameof(ColumnDelimiter));
			}
		}

		public string RowDelimiter
		{
			get => _rowDelimiter;
			set
			{
				SetProperty(() => RowDelimiter, ref _rowDelimiter, value);
				RaisePropertyChanged(nameof(RowDelimiter));
			}
		}

		public string TextQualifier
		{
			get => _textQualifier;
			set
			{
				SetProperty(() => TextQualifier, ref _textQualifier, value);
				RaisePropertyChanged(nameof(TextQualifier));
			}
		}

		public bool MergeConsecutiveRowDelimiters
		{
			get => _mergeConsecutiveRowDelimiters;
			set
			{
				SetProperty(() => MergeConsecutiveRowDelimiters, ref _mergeConsecutiveRowDelimiters, value);
				RaisePropertyChanged(nameof(MergeConsecutiveRowDelimiters));
			}
		}

		public bool MergeConsecutiveColumnDelimiters
		{
			get => _mergeConsecutiveColumnDelimiters;
			set
			{
				SetProperty(() => MergeConsecutiveColumnDelimiters, ref _mergeConsecutiveColumnDelimiters, value);
				RaisePropertyChanged(nameof(MergeConsecutiveColumnDelimiters));
			}
		}

		public CsvConnectionString Builder => _builder;

		/// <summary>
		/// Built on each read from the builder's current state, so it reflects every change already
		/// pushed by the handlers.
		/// </summary>
		public string ConnectionString => _builder.ToString();
	}
}
