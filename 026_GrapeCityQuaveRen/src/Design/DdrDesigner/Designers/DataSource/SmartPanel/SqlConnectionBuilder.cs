/*
 * Holds the settings of a SQL Server connection string as key/value pairs. It parses constant
 * connection strings into those pairs and builds a string back from them. Five known keys each
 * have one other spelling, such as Data Source and Server, and the indexer resolves either
 * spelling to whichever one is stored. Keys that match a property from GetProperties are routed to
 * that property instead of the dictionary. Initialize must run before the indexer or the parser,
 * because it creates both dictionaries.
 */
using System;
using System.Globalization;
using System.Collections.Specialized;
using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Text;
using GrapeCity.QuaveRen.Design.Resources;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	#region class SqlConnectionBuilder
	internal sealed class SqlConnectionBuilder : ConnectionBuilder, IAdvancedConnectionBuilder
	{
		#region enums & constants
		/// <summary>
		/// This is the value type of the Trusted_Connection advanced property, which defaults to
		/// No.
		/// </summary>
		internal enum TrustedConnection { Yes, No }
		#endregion

		#region fields
		/// <summary>
		/// StringDictionary ignores case and stores keys in lower case. As a result, a parsed
		/// "Server=abc" is written back as "server=abc;".
		/// </summary>
		private StringDictionary _connectionStringValues;
		/// <summary>
		/// Each name maps to its partner in both directions.
		/// </summary>
		private StringDictionary _alternateKeyNameLookup;
		private bool _savePassword = false;
		public const string LocalNameKey = "Workstation ID";
		public const string AttachDbFileKey = "Initial File Name";
		/// <summary>
		/// This array and KeyNameAlternatives pair up by index and must stay the same length,
		/// because the loop reads both with the first array's indices.
		/// </summary>
		private string[] KeyNames = new string[]
		{
			"Data Source",
			"Password",
			"Initial Catalog",
			"Integrated Security",
			"Initial File Name",
		};
		private string[] KeyNameAlternatives = new string[]
		{
			"Server",
			"PWD",
			"Database",
			"Trusted_Connection",
			"AttachDBFilename",
		};
		#endregion

		#region ctors
		public SqlConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
			: base(originalConnectionString, serviceProvider)
		{
		}
		#endregion

		#region overrides
		/// <summary>
		/// Any values held before this call are discarded along with the old dictionaries.
		/// </summary>
		public override void Initialize()
		{
			_connectionStringValues = new StringDictionary();
			_alternateKeyNameLookup = new StringDictionary();
			PopulateAlternateKeyLookup();
		}

		private void PopulateAlternateKeyLookup()
		{
			for (int i = 0; i < KeyNames.Length; ++i)
			{
				string defaultKeyName = KeyNames[i];
				string alternateKeyName = KeyNameAlternatives[i];

				_alternateKeyNameLookup[defaultKeyName] = alternateKeyName;
				// Both directions are stored, so "PWD" gives "Password" and "Password" gives
				// "PWD".
				_alternateKeyNameLookup[alternateKeyName] = defaultKeyName;
			}
		}

		public override string this[string key]
		{
			get
			{
				// The key is looked up in this order: the exact key, then its partner spelling if
				// that is what is stored, then a property of that name. If none matches, the
				// result is an empty string. For example, after storing "Server=abc", this["Data
				// Source"] returns "abc".
				if (_connectionStringValues.ContainsKey(key))
				{
					return _connectionStringValues[key];
				}
				if (ContainsAlternateKeyName(key))
				{
					var defaultKeyName = _alternateKeyNameLookup[key];
					return _connectionStringValues[defaultKeyName];
				}
				else
				{
					var fieldProperty = GetProperties()[key];
					if (fieldProperty != null)
					{
						object val = fieldProperty.GetValue(this);
						if (val != null)
						{
							return Convert.ToString(val);
						}
					}
					return string.Empty;
				}
			}
			set
			{
				// A non-empty value stores or updates the entry, and a null or empty value removes
				// it.
				if (value != null && value.Length > 0)
				{
					// Setting any value replaces a non-constant expression with an empty constant,
					// so the expression itself is lost.
					if (!ConnectionString.IsConstant)
					{
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					}

					if (_connectionStringValues.ContainsKey(key))
					{
						_connectionStringValues[key] = value;
						OnConnectionPropertyChanged();
					}
					else if (ContainsAlternateKeyName(key))
					{
						var defaultKeyName = _alternateKeyNameLookup[key];
						_connectionStringValues[defaultKeyName] = value;
						OnConnectionPropertyChanged();
					}
					else
					{
						PropertyDescriptor fieldProperty = GetProperties()[key];
						if (fieldProperty != null)
						{
							if (value.Length > 0)
							{
								fieldProperty.SetValue(this, value);
							}
							else
							{
								fieldProperty.ResetValue(this);
							}
						}
						else
						{
							// An unknown key with no matching property is kept under its own
							// spelling.
							_connectionStringValues[key] = value;
						}
						OnConnectionPropertyChanged();
					}
				}
				else
				{
					// When nothing matches and there is no property of that name, nothing changes
					// and no change notification is raised.
					if (_connectionStringValues.ContainsKey(key))
					{
						_connectionStringValues.Remove(key);
						OnConnectionPropertyChanged();
					}
					else if (ContainsAlternateKeyName(key))
					{
						var defaultKeyName = _alternateKeyNameLookup[key];
						_connectionStringValues.Remove(defaultKeyName);
						OnConnectionPropertyChanged();
					}
					else
					{
						PropertyDescriptor fieldProperty = GetProperties()[key];
						if (fieldProperty != null)
						{
							if (value.Length > 0)
							{
								fieldProperty.SetValue(this, value);
							}
							else
							{
								fieldProperty.ResetValue(this);
							}
							OnConnectionPropertyChanged();
						}
					}
				}
			}
		}

		public override bool SavePassword
		{
			get
			{
				return _savePassword;
			}
			set
			{
				// The change notification is raised only when the value actually changes.
				if (value != _savePassword)
				{
					_savePassword = value;
					OnConnectionPropertyChanged();
				}
			}
		}

		/// <summary>
		/// This is true only when the key has a partner and that partner is the spelling stored.
		/// Callers check the key itself first.
		/// </summary>
		private bool ContainsAlternateKeyName(string key)
		{
			if (_alternateKeyNameLookup.ContainsKey(key))
			{
				var defaultKeyName = _alternateKeyNameLookup[key];
				return _connectionStringValues.ContainsKey(defaultKeyName);
			}
			return false;
		}
		#endregion

		#region Connection String Build & Parse implementation
		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			// Values and advanced properties are cleared before the IsConstant check, so a
			// non-constant expression leaves the builder empty.
			_connectionStringValues.Clear();
			ResetAdvancedProperties();

			// Parse only constant expressions
			if (!connectionString.IsConstant)
				return;

			string tmpCS = EvaluateExpressionAsString(connectionString);
			// Values containing ';' are not handled; only the first '=' separates a key from its
			// value, so "a=b=c" yields "b=c" for "a".
			string[] CSvalues = tmpCS.Split(';');
			foreach (string nameValue in CSvalues)
			{
				// Segments without '=' are skipped, such as the empty segment after a trailing
				// ';'.
				if (nameValue.Contains("="))
				{
					string[] splitted = nameValue.Split(new char[] { '=' }, 2);
					if (splitted.Length >= 1)
					{
						string key = splitted[0];
						if (!string.IsNullOrEmpty(key))
						{
							// Only the key is trimmed. For example, " Server = abc" gives the key
							// "Server" and the value " abc".
							key = key.Trim();
						}
						string val = (splitted.Length == 2 ? splitted[1] : string.Empty);
						SetConnectionProperty(key, val);
					}
				}
			}
		}

		public override ExpressionInfo BuildConnectionString()
		{
			var sb = new StringBuilder();

			// Keys come back in lower case and in hash order, not in the order they were parsed.
			foreach (string key in _connectionStringValues.Keys)
			{
				// An entry is left out unless SavePassword is set when its key, or its partner
				// spelling, equals PasswordKey ignoring case. A key with no partner gets null
				// here, which never matches.
				if (string.Compare(key, PasswordKey, true, CultureInfo.InvariantCulture) == 0 ||
					string.Compare(_alternateKeyNameLookup[key], PasswordKey, true, CultureInfo.InvariantCulture) == 0)
				{
					if (!SavePassword)
					{
						continue;
					}
				}

				// The value is read back through the indexer, and each pair ends with ';'.
				string connectionPair = string.Format("{0}={1};", key, this[key]);
				sb.Append(connectionPair);
			}

			// The advanced properties are appended after all the key/value pairs.
			sb.Append(BuildAdvancedConnectionPropertiesString());

			return ExpressionInfo.FromString(sb.ToString(0, sb.Length));
		}

		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			// Each entry gives a name, a default value, a description resource and the value's
			// type.
			return new AdvancedPropertyInfo[]
			{
				new AdvancedPropertyInfo("Trusted_Connection", TrustedConnection.No, CommonResources.SqlConnectionAdvancedPropertiesTrustedConnectionDescription, typeof(SqlConnectionBuilder.TrustedConnection)),
				new AdvancedPropertyInfo("Current Language", "", CommonResources.SqlConnectionAdvancedPropertiesCurrentLanguageDescription, typeof(string)),
				new AdvancedPropertyInfo("Network Address", "", CommonResources.SqlConnectionAdvancedPropertiesNetworkAddressDescription, typeof(string)),
				new AdvancedPropertyInfo("Network Library", null, CommonResources.SqlConnectionAdvancedPropertiesNetworkLibraryDescription, typeof(string)),
				new AdvancedPropertyInfo("Use Procedure for Prepare", "", CommonResources.SqlConnectionAdvancedPropertiesUseProcedureDescription, typeof(bool)),
				new AdvancedPropertyInfo("Auto Translate", true, CommonResources.SqlConnectionAdvancedPropertiesAutoTranslateDescription, typeof(bool)),
				new AdvancedPropertyInfo("Packet Size", 4096, CommonResources.SqlConnectionAdvancedPropertiesPacketSizeDescription, typeof(int)),
				new AdvancedPropertyInfo("Application Name", "", CommonResources.SqlConnectionAdvancedPropertiesApplicationNameDescription, typeof(string)),
				new AdvancedPropertyInfo(LocalNameKey, "", CommonResources.SqlConnectionAdvancedPropertiesWorkstationIDDescription, typeof(string))
			};
		}
		#endregion
	}
	#endregion
}
