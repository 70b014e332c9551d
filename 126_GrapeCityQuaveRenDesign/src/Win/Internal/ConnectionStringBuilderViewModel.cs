/*
 * Edits a provider connection string whose values may be expressions over report parameters.
 * ConnectionStringModel marks itself dirty on every change. On the next read of ConnectionString
 * or ConnectionExpression, it clears its ConnectionStringBuilderWrapper and lets a derived Build()
 * refill it. The wrapper handles each value two ways: it evaluates the value against the
 * parameters and writes the result into the real builder, and it keeps the unevaluated text per
 * keyword, which BuildExpression splices back into the builder's own string. ValidatedParameter is
 * one advanced key/value entry, checked for a unique name and for a value that Parent.Validate
 * accepts; ConnectionStringModel hands its own Validate to that view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;


namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// One name/value row of the advanced options. Its validity flags are recomputed when its own
	/// name or value changes, when the sibling list changes, or when any sibling is renamed.
	/// </summary>
	internal class ValidatedParameter : ObservableBase
	{
		private string _name;
		private string _value;
		public readonly KeyMappingViewModel Parent;
		private bool _isValidValue;
		private IEnumerable<ConnectionParameter> _parameters;

		public ValidatedParameter(KeyMappingViewModel parent, IEnumerable<ConnectionParameter> parameters)
		{
			Parent = parent;
			_parameters = parameters;
			// Listening to each sibling's Name lets a rename elsewhere raise or clear this row's
			// duplicate flag. The subscription is kept in Disposables.
			Disposables.Add(Parent.Keys.ObserveList<ValidatedParameter>((key, i) =>
			{
				Validate();
				return key.Listen(x => x.Name, s => Validate());
			}, model => Validate())
			);
		}

		public string Name
		{
			get => _name;
			set
			{
				SetProperty(() => Name, ref _name, value);
				// Runs after the store, so the check sees the new name rather than the old one.
				Validate();
			}
		}

		public void Validate()
		{
			// Skipping the row itself by reference means two rows named "Port" and "PORT" both get
			// flagged, because the comparison ignores case.
			bool validName = Parent.Keys.All(x => ReferenceEquals(x, this) || !StringComparer.OrdinalIgnoreCase.Equals(x.Name, Name));
			IsValidName = validName;
			// The value is an expression. It is evaluated with the parameters' test values, and
			// only the resulting string is checked by Parent.Validate.
			string value = (string)ExpressionEvaluator.EvaluateExpression((ExpressionInfo)Value, _parameters, true);
			IsValidValue = Parent.Validate(Name, value);
		}

		[Browsable(false)]
		public bool IsValidName
		{
			get => _isValidName;
			set => SetProperty(() => IsValidName, ref _isValidName, value);
		}

		private bool _isValidName = true;

		public string Value
		{
			get => _value;
			set
			{
				SetProperty(() => Value, ref _value, value);
				Validate();
			}
		}
		[Browsable(false)]
		public bool IsValidValue
		{
			get => _isValidValue;
			set => SetProperty(() => IsValidValue, ref _isValidValue, value);
		}

		[Browsable(false)]
		public bool IsValid => _isValidName && _isValidValue;
	}

	/// <summary>
	/// Derived classes store their fields through SetBuildProperty and write them into Builder in
	/// Build(). Reads rebuild lazily whenever _needBuild is set.
	/// </summary>
	internal class ConnectionStringModel : ActiveModel, DataSourceViewModelBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Set by every change that may alter the builder; only BuildInternal clears it.
		/// </summary>
		private bool _needBuild;

		protected virtual string AdvancedOptionsTitle { get; }
		public string[] AvailableOptions => GetAvailableOptions();
		protected Action<Action<ParameterChoice>, string> SelectParameterFn { get; }
		public virtual bool CanGoNext { get; }
		public KeyMappingViewModel AdvancedOptions { get; }
		public string ConnectionString
		{
			get
			{
				if (_needBuild)
					BuildInternal();
				return Builder.ConnectionString;
			}
		}

		protected ConnectionStringBuilderWrapper Builder { get; }

		public ExpressionInfo ConnectionExpression
		{
			get
			{
				if (_needBuild)
					BuildInternal();
				return Builder.ConnectionExpression;
			}
		}

		public IDelegateCommand AdvancedOptionsCommand { get; }

		public ConnectionStringModel(DbConnectionStringBuilder builder, Action<Action<ParameterChoice>, string> selectParameterFn, Action<KeyMappingViewModel, string> advancedOptions, IEnumerable<ConnectionParameter> parameters)
		{
			// ReplaceAlias is passed as a delegate, so the wrapper resolves keywords through the
			// derived class's alias map.
			Builder = new ConnectionStringBuilderWrapper(builder, parameters, ReplaceAlias);
			SelectParameterFn = selectParameterFn;
			// AvailableOptions calls the virtual GetAvailableOptions here, during construction,
			// before any derived constructor body has run.
			AdvancedOptions = new KeyMappingViewModel(AvailableOptions, SelectParameterFn, Validate, parameters);
			AdvancedOptionsCommand = new DelegateCommand<KeyMappingViewModel>(options =>
			{
				// Marked dirty after the options callback returns, because the entries may have
				// been edited.
				advancedOptions(AdvancedOptions, AdvancedOptionsTitle); _needBuild = true;
			});
		}

		public virtual bool Validate(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			// Testing a value clears the shared builder, so its built state is lost. The finally
			// block marks it dirty, so the next ConnectionString read rebuilds everything through
			// Build.
			Builder.Reset();
			try
			{
				// Any exception from the builder, such as an unknown keyword or an unconvertible
				// value, reports the entry as invalid.
				Builder[name] = value;
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				_needBuild = true;
			}
		}
		/// <summary>
		/// For derived-class properties that feed Build: raises the change and forces a rebuild on
		/// the next read.
		/// </summary>
		protected void SetBuildProperty<T>(Expression<Func<T>> propertyGetter, ref T holder, T value)
		{
			SetProperty(propertyGetter, ref holder, value);
			_needBuild = true;
		}

		protected virtual string[] GetAvailableOptions() => new string[0];
		protected virtual string ReplaceAlias(string option) => option;
		protected virtual void Build() { }
		/// <summary>
		/// Build always starts on an empty builder, so values left over from Validate or from an
		/// earlier build never reach the result.
		/// </summary>
		private void BuildInternal()
		{
			Builder.Reset();
			Build();
			_needBuild = false;
		}
	}

	internal class ConnectionStringBuilderWrapper
	{
		/// <summary>
		/// A fresh instance of the same builder type, used only to learn how the builder formats a
		/// raw expression text, including any quoting.
		/// </summary>
		private readonly DbConnectionStringBuilder _testValueBuilder;
		private readonly DbConnectionStringBuilder _builder;
		private readonly Type _builderType;
		private IEnumerable<ConnectionParameter> _parameters;
		private const string ParametersSeparator = ";";
		private const string ParameterConcatenationSymbol = "=";
		/// <summary>
		/// Maps each keyword to its unevaluated value text, in the form the builder writes it;
		/// BuildExpression splices these entries back in.
		/// </summary>
		private Dictionary<string, object> _parameterValues;
		private ExpressionInfo _connectionExpression;
		private Func<string, string> _replaceAlias;
		private bool _needBuild;

		public string ConnectionString
		{
			get => _builder.ConnectionString;
		}

		public ExpressionInfo ConnectionExpression
		{
			get
			{
				if (_needBuild)
					_connectionExpression = BuildExpression();
				return _connectionExpression;
			}
		}

		public object this[string name]
		{
			get => _builder[name];
			set => SetValue(name, value);
		}

		public ConnectionStringBuilderWrapper(DbConnectionStringBuilder builder, IEnumerable<ConnectionParameter> parameters, Func<string, string> getAlias)
		{
			_replaceAlias = getAlias;
			_builder = builder;
			_builderType = _builder.GetType();
			_parameters = parameters;
			_parameterValues = new Dictionary<string, object>();
			// Activator.CreateInstance needs a public parameterless constructor on the builder's
			// type; without one, construction throws.
			_testValueBuilder = CreateTestBuilder(_builderType);
		}

		public void Reset()
		{
			_builder.Clear();
			// Both stores are cleared together, so the remembered texts never describe values that
			// are no longer in the builder.
			_parameterValues.Clear();
			_connectionExpression = null;
			_needBuild = true;
		}

		public void Remove(string name)
		{
			if (_builder.ContainsKey(name))
				_builder.Remove(name);
		}

		private ExpressionInfo BuildExpression()
		{

			// The builder's string holds evaluated values. Each segment whose keyword has
			// remembered text becomes key=text; for example, "Data Source=srv;Port=1" with Port →
			// "X" gives "Data Source=srv;Port=X". Other segments keep their evaluated value.
			var expressions = SplitOutsideQuotes(ConnectionString);

			for (int i = 0; i < expressions.Length; i++)
			{
				var ex = expressions[i];
				if (!string.IsNullOrWhiteSpace(ex))
				{
					string parameterName = ex.Substring(0, ex.IndexOf('='));
					// Matching ignores spaces and case, so "DataSource" in the string finds a
					// stored "Data Source".
					string key = _parameterValues.Keys.FirstOrDefault(k => KeywordsAreEqual(k, parameterName));
					if (string.IsNullOrEmpty(key))
						continue;
					expressions[i] = $"{key}{ParameterConcatenationSymbol}{_parameterValues[key]}";
				}
			}
			string expression = string.Join(ParametersSeparator, expressions);

			_needBuild = false;
			return ExpressionInfo.Parse(expression);
		}

		/// <summary>
		/// Splits at ';' only when it falls outside a quoted value. A value counts as quoted when
		/// its first non-space character after '=' is ' or ". For example, A="x;y";B=1 gives
		/// A="x;y" and B=1. Empty segments are dropped.
		/// </summary>
		private static string[] SplitOutsideQuotes(string connectionString)
		{
			var parts = new List<string>();
			var current = new StringBuilder();
			var quote = '\0';
			var state = 0; // 0 - keyword, 1 - value start, 2 - value
			for (int i = 0; i < connectionString.Length; i++)
			{
				var symbol = connectionString[i];
				if (quote != '\0')
				{
					if (symbol == quote)
					{
						// A doubled quote character is kept as both characters, with i skipping
						// the second, and it does not close the quote.
						if (i + 1 < connectionString.Length && connectionString[i + 1] == quote)
							current.Append(connectionString[i++]);
						else
							quote = '\0';
					}
				}
				else if (symbol.ToString() == ParametersSeparator)
				{
					if (current.Length > 0)
						parts.Add(current.ToString());
					current.Clear();
					state = 0;
					continue;
				}
				else if (state == 0 && symbol.ToString() == ParameterConcatenationSymbol)
					state = 1;
				else if (state == 1 && !char.IsWhiteSpace(symbol))
				{
					if (symbol == '"' || symbol == '\'')
						quote = symbol;
					state = 2;
				}
				current.Append(symbol);
			}
			if (current.Length > 0)
				parts.Add(current.ToString());
			return parts.ToArray();
		}

		private void SetValue(string name, object value)
		{
			if (value != null && ExpressionInfo.FromString(value.ToString()).IsNullOrEmpty())
				value = string.Empty;
			// Resolves the builder's own spelling of the key through the alias map and a
			// space-insensitive match; if there is no match, the name is used as given.
			var keyword = TryFindKey(name, out var key) ? key : name;
			// The real builder receives the evaluated test value, while GetPreparedValue below
			// works from the raw text.
			var newValue = ApplyTestValues(value);
			SetValue(keyword, newValue, _builder);
			var result = GetPreparedValue(keyword, value);
			// Text is remembered only while the keyword is still present in the builder. If the
			// write removed it, for example a null value through the indexer, any stale text is
			// dropped.
			if (_builder.Keys.Cast<string>().Any(k => KeywordsAreEqual(k, keyword)) && result != null)
				_parameterValues[keyword] = result;
			else if (_parameterValues.ContainsKey(keyword))
				_parameterValues.Remove(keyword);
			_needBuild = true;
		}

		private static bool KeywordsAreEqual(string keyword1, string keyword2)
		{
			return keyword1.Replace(" ", string.Empty).Equals(keyword2.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase);
		}

		private void SetValue(string propertyName, object value, DbConnectionStringBuilder builder)
		{
			var property = _builderType.GetProperty(propertyName);
			// Typed property setters are preferred, so "30" becomes an int, for example. A null
			// value or an InvalidCast or Format failure falls back to the indexer; other
			// conversion exceptions propagate.
			if (property != null && TryConvertValueToType(value, property.PropertyType, out var convertedValue))
				property.SetValue(builder, convertedValue);
			else
				builder[propertyName] = value;
		}

		private bool TryConvertValueToType(object value, Type convertToType, out object convertedValue)
		{
			convertedValue = null;
			if (value == null)
				return false;

			try
			{
				convertedValue = Convert.ChangeType(value, convertToType);
				return true;
			}
			catch (Exception e) when (e is InvalidCastException || e is FormatException)
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the raw text into the scratch builder and reads it back out of its
		/// ConnectionString, which captures any quoting the builder adds. Non-string values are
		/// returned unchanged. The raw text is returned if the write throws or the keyword isn't
		/// found.
		/// </summary>
		private object GetPreparedValue(string keyword, object value)
		{
			var parameterValue = value as string;
			if (parameterValue == null)
				return value;
			_testValueBuilder.Clear();
			try
			{
				SetValue(keyword, value, _testValueBuilder);
				return ParseConnectionStringValue(keyword, _testValueBuilder.ConnectionString) ?? parameterValue;
			}
			catch
			{
				return parameterValue;
			}
		}

		private object ApplyTestValues(object target)
		{
			if (target is string value)
			{
				if (ExpressionInfo.FromString(value).IsNullOrEmpty())
					return target;
				// A non-empty expression is evaluated against the parameters' test values and
				// reduced to a constant, so the builder receives a concrete value.
				return ExpressionEvaluator.EvaluateExpression((ExpressionInfo)value, _parameters, true).EvalConst(false);
			}
			return target;
		}

		private bool TryFindKey(string propertyName, out string key)
		{
			// ReplaceAlias receives the name with its spaces removed, and each builder key is also
			// compared with its spaces stripped.
			var testProp = _replaceAlias(propertyName.Replace(" ", "")).Replace(" ", "");
			foreach (var k in _builder.Keys)
			{
				if (k.ToString().Replace(" ", "").Equals(testProp, StringComparison.InvariantCultureIgnoreCase))
				{
					key = k.ToString();
					return true;
				}
			}
			key = null;
			return false;
		}

		private static DbConnectionStringBuilder CreateTestBuilder(Type sourceType)
		{
			return Activator.CreateInstance(sourceType) as DbConnectionStringBuilder;
		}

		/// <summary>
		/// Compares non-whitespace characters case-insensitively. For example, "Data Source"
		/// becomes "datasource"; in "Data Source=x" the match completes at the final 'e', the next
		/// '=' is at 11, and the value is read from 12. A mismatch resets the match without
		/// re-testing the current character.
		/// </summary>
		private static string ParseConnectionStringValue(string keyword, string connectionString)
		{
			var keywordAbbreviation = keyword.Replace(" ", "").ToLowerInvariant();
			var j = 0;
			for (int i = 0; i < connectionString.Length; i++)
			{
				var symbol = connectionString[i];
				if (char.IsWhiteSpace(symbol))
					continue;
				if (char.ToLowerInvariant(symbol) != keywordAbbreviation[j++])
				{
					j = 0;
					continue;
				}
				if (j < keywordAbbreviation.Length)
					continue;
				var symbolIndex = connectionString.IndexOf(ParameterConcatenationSymbol, i);
				if (symbolIndex < 0)
					return null;
				return ParseValueFromConnectionString(connectionString, ++symbolIndex);
			}

			return null;
		}

		/// <summary>
		/// Copies from the start index up to the first ';' outside double quotes, or to the end if
		/// there is none. A '"' within one character of the previously counted quote is not
		/// counted, and single quotes are not tracked.
		/// </summary>
		private static string ParseValueFromConnectionString(string connectionString, int startValueIndex)
		{
			var result = new StringBuilder();
			var dValue = -1;
			var quoteCount = 0;
			for (int i = startValueIndex; i < connectionString.Length; i++)
			{
				var symbol = connectionString[i];
				if (symbol == '"')
				{
					if (dValue < 0 || i - dValue >= 2)
					{
						if (quoteCount % 2 == 0)
							quoteCount++;
						else
							quoteCount--;
						dValue = i;
					}
				}

				if (quoteCount == 0 && symbol.ToString() == ParametersSeparator)
					break;
				result.Append(symbol);
			}
			return result.ToString();
		}
	}
}
