/*
 * Keeps a connection string and a set of editable advanced properties in step, and manages a
 * password that can be left out of the built string. Parsing picks a builder by whether the string
 * is an expression, then, for constant strings, copies each parsed value into the matching
 * property descriptor. Editing a descriptor raises ValueChanged, which writes the value back into
 * the builder under its connection-string key, or removes the key when the value matches the
 * default. Building the string pushes descriptor values into keys that already exist and adds or
 * strips the password. The map from connection-string keys to descriptor names is matched
 * case-insensitively after trimming, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
	internal class BaseCredentialConnectionBuilder : BaseCustomTypeDescriptor, IAdvancedConnectionBuilder, IDisposable
	{
		#region Fields

		private readonly IExpressionEvaluatorService _expressionEvaluatorService;
		/// <summary>
		/// Replaced on each SetConnectionString call; parsing reads it once, and the built result
		/// comes from the builder, not from this field.
		/// </summary>
		private ExpressionInfo _connectionString;
		private readonly string[] _usernameKeys;
		private readonly string[] _passwordKeys;
		/// <summary>
		/// The password kept apart from the builder, so BuildConnectionString can add it back or
		/// leave it out according to _savePassword.
		/// </summary>
		private string _tempPassword;
		private bool _savePassword;
		/// <summary>
		/// Handed to each constant-string builder that ParseConnectionString creates; it is never
		/// used directly here.
		/// </summary>
		private readonly DbConnectionStringBuilder _internalConnectionStringBuilder;
		/// <summary>
		/// Set by ParseConnectionString; Update uses it to decide whether builder values can be
		/// copied back into descriptors.
		/// </summary>
		private ConnectionStringType _connectionStringType;

		#endregion


		#region Events

		/// <summary>
		/// Raised at the end of every parse, after the builder and descriptors have been rebuilt.
		/// </summary>
		public event EventHandler ConnectionStringChanged;

		/// <summary>
		/// Raised after any single value changes, and possibly several times for one edit, because
		/// a descriptor change raises it as well as the caller.
		/// </summary>
		public event EventHandler ConnectionPropertyChanged;

		#endregion


		#region Constructors

		/// <summary>
		/// The key arrays and evaluator are required and the password is saved by default; parsing
		/// runs here, so the object is fully loaded once construction ends.
		/// </summary>
		public BaseCredentialConnectionBuilder(ExpressionInfo originalConnectionString,
			IExpressionEvaluatorService eval,
			string[] usernameKeys,
			string[] passwordKeys,
			DbConnectionStringBuilder connectionStringBuilder = null)
		{
			_connectionString = originalConnectionString;
			_internalConnectionStringBuilder = connectionStringBuilder;
			_usernameKeys = usernameKeys ?? throw new ArgumentNullException(nameof(usernameKeys));
			_passwordKeys = passwordKeys ?? throw new ArgumentNullException(nameof(passwordKeys));
			_savePassword = true;
			_expressionEvaluatorService = eval ?? throw new ArgumentNullException(nameof(eval));

			// ConnectionStringBuilder is still null at this point, so resets done while parsing
			// only raise ConnectionPropertyChanged and write nothing.
			ParseConnectionString(_connectionString);
		}

		#endregion


		#region Properties

		public string this[string key]
		{
			get
			{
				if (key == null)
				{
					return string.Empty;
				}

				// A blank builder value falls back to the descriptor, so an advanced property left
				// at a non-empty default still reports that default.
				return GetConnectionStringParameter(key);
			}
			set
			{
				// With a null key the setter is not guarded the way the getter is.
				SetConnectionStringParameter(key, value, OnConnectionPropertyChanged);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Gets value from connection string by key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private string GetConnectionStringParameter(string key)
		{
			if (ConnectionStringBuilder == null)
			{
				return string.Empty;
			}
			// The key is looked up as given, without mapping it to an advanced property name.
			var csValue = ConnectionStringBuilder.GetValueByKey(key);
			if (!string.IsNullOrWhiteSpace(csValue))
			{
				return csValue;
			}

			// PropertyDescriptorCollection's string indexer matches names case-sensitively, unlike
			// the Find(…, true) calls used by the setters.
			return GetDescriptorValue(key);
		}

		/// <summary>
		/// Gets value from property descriptor 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private string GetDescriptorValue(string key)
		{
			var descriptor = GetProperties()[key];
			if (descriptor != null)
			{
				var value = descriptor.GetValue(this);
				if (value == null)
				{
					return string.Empty;
				}

				return Convert.ToString(value);
			}

			return string.Empty;
		}

		/// <summary>
		/// Sets value from connection string by key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		private void SetConnectionStringParameter(string key, string value, Action propertyChanged)
		{
			if (ConnectionStringBuilder == null)
			{
				return;
			}

			// The old entry is cleared first, so an empty value that resets a descriptor leaves no
			// stale key behind.
			var keyToRemove = ConnectionStringBuilder.ContainsKey(key);
			if (keyToRemove)
			{
				//remove from connection string before assigning property descriptor null value
				ConnectionStringBuilder.RemoveKey(key);
				SafeExecuteAction(propertyChanged);
			}

			// Only keys that the builder's comparer classifies as passwords are kept in
			// _tempPassword.
			StorePassword(key, value);

			//value can be stored as property descriptor (advanced properties)
			var (isMap, mapKey) = MapAdvancedProperty(GetAdvancedPropertiesMap(), key);
			var targetKey = isMap ? mapKey : key;

			// Found ignoring case; when no descriptor matches, the value goes straight into the
			// builder through UpdateKey.
			var descriptor = GetProperties().Find(targetKey, true);

			SetPropertyDescriptorValue(descriptor, value,
				() => ConnectionStringBuilder.UpdateKey(key, value));
			SafeExecuteAction(propertyChanged);
		}

		private void StorePassword(string key, string value)
		{
			var keyType = ConnectionStringBuilder.GetKeyComparer().GetKeyType(key);
			if (keyType == KeyType.Password)
			{
				StorePassword(value);
			}
		}

		private void SetPropertyDescriptorValue(System.ComponentModel.PropertyDescriptor descriptor, string value,
			Action defaultAction)
		{
			if (descriptor is null)
			{
				SafeExecuteAction(defaultAction);
				return;
			}

			// An empty value resets to the default, and through ValueChanged that removes the key
			// from the builder.
			if (value.Length > 0)
			{
				descriptor.SetValue(this, value);
			}
			else
			{
				descriptor.ResetValue(this);
			}
		}

		private void SafeExecuteAction(Action action)
		{
			action?.Invoke();
		}

		#endregion

		#region Public methods

		public void Remove(string key)
		{
			if (ConnectionStringBuilder == null)
			{
				return;
			}

			bool isBuiltInRemoved = ConnectionStringBuilder.RemoveKey(key);

			// Keys with no advanced property end here, and no change event is raised for them.
			var (isMap, mapKey) = MapAdvancedProperty(GetAdvancedPropertiesMap(), key);
			if (!isMap)
			{
				return;
			}
			var targetKey = mapKey;

			var descriptor = GetProperties().Find(targetKey, true);
			if (descriptor is null || !descriptor.CanResetValue(this))
			{
				return;
			}

			// The reset raises ValueChanged, and because the value now equals the default the
			// handler removes the key from the builder again.
			descriptor.ResetValue(this);
			OnConnectionPropertyChanged();
		}

		public bool SavePassword
		{
			get
			{
				return _savePassword;
			}
			set
			{
				if (value == _savePassword)
				{
					return;
				}

				_savePassword = value;
				// Turning saving off removes nothing yet; the password keys are only stripped when
				// BuildConnectionString next runs.
				if (_savePassword)
				{
					SetPassword();
				}
				OnConnectionPropertyChanged();
			}
		}

		public ExpressionInfo ConnectionString
		{
			get
			{
				return BuildConnectionString();
			}
		}

		private void OnConnectionPropertyChanged()
		{
			ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnConnectionStringChanged()
		{
			ConnectionStringChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ResetAdvancedProperties()
		{
			foreach (System.ComponentModel.PropertyDescriptor descriptor in GetProperties())
			{
				// Only descriptors that differ from their default are reset, so each reset raises
				// one ValueChanged.
				if (!descriptor.CanResetValue(this))
				{
					continue;
				}

				descriptor.ResetValue(this);
			}
		}

		public void ParseConnectionString(ExpressionInfo connectionString)
		{
			// The password is cleared before parsing, so a new string without a password key drops
			// the one kept from the previous string.
			_tempPassword = string.Empty;
			// This runs against the previous builder, which is still in place, so its advanced
			// keys are removed before it is replaced.
			ResetAdvancedProperties();

			// A string flagged as an expression but empty is handled as a constant.
			switch (connectionString.IsExpression && !connectionString.IsEmptyString)
			{
				case true:
					{
						_connectionStringType = ConnectionStringType.Expression;
						ConnectionStringBuilder = new CustomExpressionConnectionStringBuilder();
						break;
					}
				default:
					{
						_connectionStringType = ConnectionStringType.Constant;
						ConnectionStringBuilder = new CustomConnectionStringBuilder(_expressionEvaluatorService, _usernameKeys,
							_passwordKeys, _internalConnectionStringBuilder);
						break;
					}
			}

			// Loading runs before DetectSavePassword, so an override can inspect the loaded keys.
			ConnectionStringBuilder.SetConnectionString(connectionString);
			DetectSavePassword();
			if (_connectionStringType == ConnectionStringType.Constant)
			{
				// Only constant strings are copied back into descriptors and searched for a stored
				// password; expression strings keep their descriptors at their defaults.
				UpdatedValuesByConnectionString(ConnectionStringBuilder.BuildConnectionString(), needUpdatePassword: true);
			}

			SafeExecuteAction(OnConnectionStringChanged);
		}

		/// <summary>
		/// Does nothing here; subclasses can override it to set the save-password state from the
		/// parsed string.
		/// </summary>
		protected virtual void DetectSavePassword()
		{
		}

		private void UpdatedValuesByConnectionString(string connectionString, bool needUpdatePassword = true)
		{
			var dbStringBuilder = new DbConnectionStringBuilder();
			try
			{
				// A string that DbConnectionStringBuilder cannot parse leaves every descriptor and
				// the stored password unchanged.
				dbStringBuilder.ConnectionString = connectionString;
			}
			catch
			{
				return;
			}

			foreach (var key in dbStringBuilder.Keys)
			{
				var keyString = key.ToString();
				if (string.IsNullOrWhiteSpace(keyString))
				{
					continue;
				}

				var propertyValue = dbStringBuilder[keyString];
				var stringValue = propertyValue == null ? string.Empty : propertyValue.ToString();
				if (needUpdatePassword)
				{
					StorePassword(keyString, stringValue);
				}

				var (isMap, mapKey) = MapAdvancedProperty(GetAdvancedPropertiesMap(), keyString);
				var targetKey = isMap ? mapKey : keyString;

				var descriptor = GetProperties().Find(targetKey, true);
				// No fallback action is passed, so keys without a descriptor stay only in the
				// builder; setting a descriptor still writes its key back through ValueChanged.
				SetPropertyDescriptorValue(descriptor, stringValue, null);
			}
		}

		/// <summary>
		/// Maps a connection-string key to a descriptor name; for example, with an entry "Conn
		/// Timeout"→"Timeout", the key " conn timeout " returns (true, "Timeout").
		/// </summary>
		private (bool, string) MapAdvancedProperty(IDictionary<string, string> map, string key)
		{
			if (map is null || map.Keys?.Count <= 0)
			{
				return (false, string.Empty);
			}

			foreach (var item in map)
			{
				if (item.Key.Trim().ToLower() != key.Trim().ToLower())
				{
					continue;
				}

				return (true, item.Value);
			}

			return (false, string.Empty);
		}

		/// <summary>
		/// The reverse of MapAdvancedProperty: matches a descriptor name against the map's values
		/// and returns the connection-string key.
		/// </summary>
		private (bool, string) ReverseMapAdvancedProperty(IDictionary<string, string> map, string key)
		{
			if (map is null || map.Values?.Count <= 0)
			{
				return (false, string.Empty);
			}

			foreach (var item in map)
			{

				if (item.Value.Trim().ToLower() != key.Trim().ToLower())
				{
					continue;
				}

				return (true, item.Key);
			}

			return (false, string.Empty);
		}

		/// <summary>
		/// Returning null means descriptor names are used as connection-string keys unchanged.
		/// </summary>
		public virtual IDictionary<string, string> GetAdvancedPropertiesMap()
		{
			return null;
		}

		public virtual ExpressionInfo BuildConnectionString()
		{
			var resultConnectionString = string.Empty;
			if (ConnectionStringBuilder != null)
			{
				// Descriptor values go in first, so the password step below always has the last
				// word on password keys.
				SetAdvancedPropertiesToBuilder();
				if (_savePassword)
				{
					SetPassword();
				}
				else
				{
					RemovePassword();
				}
				resultConnectionString = ConnectionStringBuilder.BuildConnectionString();
			}
			// With no builder, for example after Dispose, the result is built from an empty
			// string.
			return ExpressionInfo.FromString(resultConnectionString);
		}

		private void SetAdvancedPropertiesToBuilder()
		{
			if (ConnectionStringBuilder == null)
			{
				return;
			}
			foreach (System.ComponentModel.PropertyDescriptor descriptor in GetProperties())
			{
				var value = descriptor.GetValue(this)?.ToString();
				var key = descriptor.Name;
				var (isMap, mapKey) = ReverseMapAdvancedProperty(GetAdvancedPropertiesMap(), key);
				if (isMap)
				{
					key = mapKey;
				}

				// Only values that differ from the default and are not blank are written, and only
				// to keys the builder already holds; new keys are added by the ValueChanged
				// handler instead.
				if (descriptor.ShouldSerializeValue(this))
				{
					if (!string.IsNullOrWhiteSpace(value))
					{
						if (string.IsNullOrWhiteSpace(key))
						{
							continue;
						}
						if (ConnectionStringBuilder.ContainsKey(key))
						{
							ConnectionStringBuilder.UpdateKey(key, value);
						}
					}
				}
			}
		}

		private void RemovePassword()
		{
			if (ConnectionStringBuilder == null)
			{
				return;
			}
			// Every password alias is removed, not only the first.
			for (var i = 0; i < _passwordKeys.Length; i++)
			{
				var isKeyRemoved = ConnectionStringBuilder.RemoveKey(_passwordKeys[i]);
			}
		}

		public void StorePassword(string pass)
		{
			_tempPassword = pass;
		}

		public void SetPassword()
		{
			// A blank stored password is never written, so an existing password key in the builder
			// is left as it is.
			if (ConnectionStringBuilder == null ||
				_passwordKeys.Length == 0 ||
				string.IsNullOrWhiteSpace(_tempPassword))
			{
				return;
			}

			// The password is always written under the first password key, even if the parsed
			// string used another alias.
			ConnectionStringBuilder.UpdateKey(GetPasswordKey(), _tempPassword);
		}

		public string GetPassword()
		{
			return _tempPassword;
		}

		public void SetConnectionString(ExpressionInfo connectionString)
		{
			_connectionString = connectionString;
			ParseConnectionString(_connectionString);
		}


		#endregion


		#region Temporary Storage

		protected ICustomConnectionStringBuilder ConnectionStringBuilder;
		#endregion

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			// Event handlers stay attached; afterwards, builder-dependent methods return early or
			// give empty results.
			_connectionString = null;
			ConnectionStringBuilder = null;
		}

		/// <summary>
		/// Custom event handler for property changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			var descriptor = sender as System.ComponentModel.PropertyDescriptor;
			if (descriptor != null)
			{
				if (ConnectionStringBuilder != null)
				{
					// A reset to a null default gives a null value, which matches a null built-in value.
					var value = descriptor.GetValue(this)?.ToString();
					// When no AdvancedPropertyInfo matches, FirstOrDefault returns a default
					// struct whose Value is null, so the default is compared as null.
					var builtInPropertyDescriptor = GetAdvancedProperties().FirstOrDefault(x => x.Name == descriptor.DisplayName).Value;
					string builtInPropertyDescriptorValue = null;
					if (builtInPropertyDescriptor != null)
					{
						builtInPropertyDescriptorValue = builtInPropertyDescriptor.ToString();
					}
					// DisplayName equals Name here because the descriptors are created with no
					// attributes.
					var key = descriptor.DisplayName;
					var (isMap, mapKey) =
						ReverseMapAdvancedProperty(GetAdvancedPropertiesMap(), key);
					if (isMap)
					{
						key = mapKey;
					}

					// A value equal to the declared default is left out of the string entirely
					// instead of being written out explicitly.
					if (builtInPropertyDescriptorValue == value)
					{
						ConnectionStringBuilder.RemoveKey(key);
					}
					else
					{
						ConnectionStringBuilder.UpdateKey(key, value);
					}
				}
			}
			OnConnectionPropertyChanged();
		}

		public void Update()
		{
			switch (_connectionStringType)
			{
				case ConnectionStringType.Expression:
					break;
				// Copies the current builder values into descriptors without touching the stored
				// password, for example after keys were added directly.
				case ConnectionStringType.Constant:
					{
						//Update string, after user added custom parameters
						UpdatedValuesByConnectionString(ConnectionStringBuilder.BuildConnectionString(),
							needUpdatePassword: false);
						break;
					}
			}

			OnConnectionPropertyChanged();
		}

		/// <summary>
		/// Return first key as default username key
		/// </summary>
		/// <returns></returns>
		public virtual string GetUsernameKey()
		{
			// The constructor rejects null arrays, so only an empty array gives an empty key here.
			if (_usernameKeys == null || _usernameKeys.Length == 0)
			{
				return string.Empty;
			}
			return _usernameKeys[0];
		}

		/// <summary>
		/// Return first key as default password key
		/// </summary>
		/// <returns></returns>
		public virtual string GetPasswordKey()
		{
			if (_passwordKeys == null || _passwordKeys.Length == 0)
			{
				return string.Empty;
			}

			return _passwordKeys[0];
		}

		/// <summary>
		/// Expression strings are kept as the builder holds them; only Constant strings are parsed
		/// into descriptor values.
		/// </summary>
		private enum ConnectionStringType
		{
			Expression,
			Constant
		}
	}
}
