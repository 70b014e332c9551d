/*
 * Parses, edits and rebuilds OLE DB connection strings, keeping name/value pairs that match no
 * builder property in a case-insensitive string dictionary. ParseConnectionString splits a
 * constant connection string expression on ';' and '=' and passes each pair to
 * SetConnectionProperty. The indexer sends each read and write either to that dictionary or to a
 * property descriptor of the same name. Every change made through the indexer or SavePassword
 * raises OnConnectionPropertyChanged. BuildConnectionString joins the dictionary entries, leaves
 * out the password unless SavePassword is set, and appends the advanced properties string built
 * from the option list GetAdvancedProperties supplies. Initialize must create the dictionary
 * before any parsing, indexing or building.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Specialized;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// OLE DB connection builder.
	/// </summary>
	internal sealed class OleDbConnectionBuilder : ConnectionBuilder, IAdvancedConnectionBuilder
	{
		#region Fields

		/// <summary>
		/// Holds pairs whose names match no builder property; keys are compared ignoring case and
		/// come back in lowercase when enumerated, so BuildConnectionString writes these names in
		/// lowercase.
		/// </summary>
		StringDictionary _connectionStringValues;

		/// <summary>
		/// Decides whether BuildConnectionString writes the password entry; parsing never sets it.
		/// </summary>
		bool _savePassword;

		#endregion

		#region Public Constants

		public const string ProviderKey = "Provider";

		public const string LocationKey = "Location";

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes new instance of OleDbConnectionBuilder class.
		/// </summary>
		/// <param name="originalConnectionString">Original connection string.</param>
		/// <param name="serviceProvider">Service provider.</param>
		public OleDbConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
			: base(originalConnectionString, serviceProvider)
		{
		}
		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Creates the empty pair store; it must run before the indexer, ParseConnectionString or
		/// BuildConnectionString, which all use the dictionary with no null check.
		/// </summary>
		public override void Initialize()
		{
			_connectionStringValues = new StringDictionary();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reads look first in the dictionary, then in a property descriptor of the same name, and
		/// otherwise return an empty string, so a missing key never throws and a null property
		/// value reads as empty.
		/// </summary>
		public override string this[string key]
		{
			get
			{
				if (_connectionStringValues.ContainsKey(key))
					return _connectionStringValues[key];

				// Only names not held in the dictionary reach the descriptor lookup.
				PropertyDescriptor propertyDescriptor = GetProperties()[key];
				if (propertyDescriptor != null)
				{
					object propertyValue = propertyDescriptor.GetValue(this);
					if (propertyValue != null)
						return Convert.ToString(propertyValue);

					return string.Empty;
				}

				return string.Empty;
			}

			set
			{
				if (value != null && value.Length > 0)
				{
					// A non-empty write to a non-constant connection string first replaces it with
					// an empty constant, so later edits build a literal string instead of keeping
					// the expression.
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);

					// An existing dictionary entry is overwritten in place and reported without
					// consulting descriptors.
					if (_connectionStringValues.ContainsKey(key))
					{
						_connectionStringValues[key] = value;

						OnConnectionPropertyChanged();

						return;
					}

					// A new key with no matching descriptor goes into the dictionary, so names the
					// builder has no property for are still written out by BuildConnectionString.
					PropertyDescriptor propertyDescriptor = GetProperties()[key];
					if (propertyDescriptor != null)
					{
						if (value.Length > 0)
							propertyDescriptor.SetValue(this, value);
						else
							propertyDescriptor.ResetValue(this);
					}
					else
					{
						_connectionStringValues[key] = value;
					}

					OnConnectionPropertyChanged();

					return;
				}

				// A null or empty value clears the key. Dictionary entries are removed, descriptor
				// properties are reset to their default, and a key known to neither is ignored
				// without raising a change. This path leaves a non-constant connection string
				// untouched.
				if (_connectionStringValues.ContainsKey(key))
				{
					_connectionStringValues.Remove(key);

					OnConnectionPropertyChanged();

					return;
				}

				PropertyDescriptor pd = GetProperties()[key];
				if (pd != null)
				{
					if (!string.IsNullOrEmpty(value))
						pd.SetValue(this, value);
					else
						pd.ResetValue(this);

					OnConnectionPropertyChanged();

					return;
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
				// Raises the change event only when the flag actually flips, so setting the same
				// value twice notifies once.
				if (value != _savePassword)
				{
					_savePassword = value;

					OnConnectionPropertyChanged();
				}
			}
		}

		#endregion

		#region Public Methods and Operators

		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			// Prior state is cleared before the constant check, so a non-constant expression
			// leaves the builder empty with its advanced properties reset.
			_connectionStringValues.Clear();

			ResetAdvancedProperties();

			if (!connectionString.IsConstant)
				return;

			// For example, "Provider=P; Data Source=x;" splits into "Provider=P", " Data Source=x"
			// and "". The empty tail has no '=' and is skipped, as is any segment without one.
			string[] parametersAndValues = EvaluateExpressionAsString(connectionString).Split(new char[] { ';' });

			foreach (string parameterAndItsValue in parametersAndValues)
			{
				if (parameterAndItsValue.Contains("="))
				{
					string[] tmp = parameterAndItsValue.Split(new char[] { '=' }, 2);
					if (tmp != null && tmp.Length > 0)
					{
						// Only the name is trimmed. " Data Source" becomes "Data Source", while a
						// value such as " x" keeps its leading space. A segment like "=x" passes
						// an empty name.
						string parameter = tmp[0];
						if (!String.IsNullOrEmpty(parameter))
							parameter = parameter.Trim();
						// When a segment holds more than one '=', as in "A=b=c", it splits only at
						// the first '=' and the value keeps the rest, "b=c".
						string parameterValue = tmp.Length == 2 ? tmp[1] : string.Empty;
						// Pairs reach SetConnectionProperty in string order, so a repeated name is
						// applied after its earlier occurrence.
						SetConnectionProperty(parameter, parameterValue);
					}
				}
			}
		}

		public override ExpressionInfo BuildConnectionString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string key in _connectionStringValues.Keys)
			{
				// The password key is matched ignoring case with the invariant culture and dropped
				// unless SavePassword is true. For example, a provider=P entry plus a password
				// entry with SavePassword false yields only "provider=P;" before the advanced
				// part.
				if (String.Compare(key, PasswordKey, true, CultureInfo.InvariantCulture) != 0 || SavePassword)
				{
					// Each pair ends with ';' and its value is read back through the indexer,
					// which finds it in the dictionary. Values are written as they are, without
					// quoting.
					string par = string.Format("{0}={1};", key, this[key]);
					sb.Append(par);
				}
			}

			// Advanced options are appended after the plain pairs, so they come last in the built
			// string.
			sb.Append(BuildAdvancedConnectionPropertiesString());

			return ExpressionInfo.FromString(sb.ToString(0, sb.Length));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a new array on each call listing the Jet OLEDB advanced options. Each entry
		/// carries its default (null, an empty string, or 9500 for Max Locks Per File), a resource
		/// description and its value type.
		/// </summary>
		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return new AdvancedPropertyInfo[]
			{
				new AdvancedPropertyInfo(
					"Jet OLEDB:Compact Reclaimed Space Amount",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesCompactReclaimedSpaceAmountDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Connection Control",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesConnectionControlDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Create System Database",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesCreateSystemDatabaseDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Database Locking Mode",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesDatabaseLockingModeDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Database Password",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesDatabasePasswordDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Don't Copy Locale on Compact",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesDontCopyLocateOnCompactDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Encrypt Database",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesEncryptDatabaseDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Engine Type",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesEngineTypeDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Exclusive Async Delay",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesAsyncDelayDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Flush Transaction Timeout",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesTransactionTimeoutDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Global Bulk Transactions",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesGlobalBulkTransactionDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Global Partial Bulk Ops",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesGlobalPartialBulkOnDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Implicit Commit Sync",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesImplicitCommitSyncDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Lock Delay",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesLockDelayDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Lock Retry",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesLockRetryDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Max Buffer Size",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesMaxBufferSizeDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Max Locks Per File",
					9500,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesMaxLockPerFileDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:New Database Password",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesNewDatabasePasswordDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:ODBC Command Time Out",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesOdbcCommandTimeoutDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Page Locks to Table Lock",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesPageLocksToTableLockDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Page Timeout",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesPageTimeoutDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Recycle Long-Valued Pages",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Registry Path",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesRegistryPathDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Reset ISAM Stats",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesResetISAMStatsDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Shared Async Delay",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesSharedAsyncPathDescription,
					typeof(int)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:System Database",
					"",
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesSystemDatabaseDescription,
					typeof(string)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:Transaction Commit Mode",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesTransactionCommitModeDescription,
					typeof(bool)),
				new AdvancedPropertyInfo(
					"Jet OLEDB:User Commit Sync",
					null,
					GrapeCity.QuaveRen.Design.Resources.CommonResources.OleDbConnectionAdvancedPropertiesUserCommitSyncDescription,
					typeof(bool))
			};
		}

		#endregion
	}
}
