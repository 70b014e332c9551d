/*
 * Configures the shared credential builder for OLE DB strings, which are parsed through a
 * framework OleDbConnectionStringBuilder. The Provider value read from the parsed string drives
 * the behaviour. Jet 4.0 and ACE 12.0 providers keep their password under "Jet OLEDB:Database
 * Password" instead of "Password", and a Jet 4.0 provider also turns off integrated security. The
 * constructor sets SavePassword from the original string, and GetAdvancedProperties exposes a
 * fixed list of Jet-specific keys.
 */
using System;
using System.Data.OleDb;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class OleDbConnectionBuilder : BaseCredentialConnectionBuilder
	{
		/// <summary>
		/// Both names are matched as case-insensitive substrings of the Provider value, so extra
		/// text around the name still matches.
		/// </summary>
		public const string Jet4Provider = "Microsoft.Jet.OLEDB.4.0";
		public const string Ace12Provider = "Microsoft.ACE.OLEDB.12.0";

		private static readonly string[] _usernameKeys =
		{
			"User Id"
		};

		/// <summary>
		/// GetPasswordKey looks up both entries by their exact text, so renaming either one makes
		/// First throw InvalidOperationException.
		/// </summary>
		private static readonly string[] _passwordKeys =
		{
			"Password",
			"Jet OLEDB:Database Password"
		};

		/// <summary>
		/// Holds 28 Jet-specific keys, each with a resource description and an int, bool or string
		/// value type. The second argument is an empty string for every string key and null for
		/// every int or bool key except Max Locks Per File.
		/// </summary>
		private static readonly AdvancedPropertyInfo[] _advancedProperties =
		{
			new AdvancedPropertyInfo("Jet OLEDB:Compact Reclaimed Space Amount", null, CommonResources.OleDbConnectionAdvancedPropertiesCompactReclaimedSpaceAmountDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Connection Control", null, CommonResources.OleDbConnectionAdvancedPropertiesConnectionControlDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Create System Database", null, CommonResources.OleDbConnectionAdvancedPropertiesCreateSystemDatabaseDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Database Locking Mode", "", CommonResources.OleDbConnectionAdvancedPropertiesDatabaseLockingModeDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Database Password", "", CommonResources.OleDbConnectionAdvancedPropertiesDatabasePasswordDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Don't Copy Locale on Compact", null, CommonResources.OleDbConnectionAdvancedPropertiesDontCopyLocateOnCompactDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Encrypt Database", null, CommonResources.OleDbConnectionAdvancedPropertiesEncryptDatabaseDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Engine Type", "", CommonResources.OleDbConnectionAdvancedPropertiesEngineTypeDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Exclusive Async Delay", null, CommonResources.OleDbConnectionAdvancedPropertiesAsyncDelayDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Flush Transaction Timeout", null, CommonResources.OleDbConnectionAdvancedPropertiesTransactionTimeoutDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Global Bulk Transactions", null, CommonResources.OleDbConnectionAdvancedPropertiesGlobalBulkTransactionDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Global Partial Bulk Ops", "", CommonResources.OleDbConnectionAdvancedPropertiesGlobalPartialBulkOnDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Implicit Commit Sync", null, CommonResources.OleDbConnectionAdvancedPropertiesImplicitCommitSyncDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Lock Delay", null, CommonResources.OleDbConnectionAdvancedPropertiesLockDelayDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Lock Retry", null, CommonResources.OleDbConnectionAdvancedPropertiesLockRetryDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Max Buffer Size", null, CommonResources.OleDbConnectionAdvancedPropertiesMaxBufferSizeDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Max Locks Per File", 9500, CommonResources.OleDbConnectionAdvancedPropertiesMaxLockPerFileDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:New Database Password", "", CommonResources.OleDbConnectionAdvancedPropertiesNewDatabasePasswordDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:ODBC Command Time Out", null, CommonResources.OleDbConnectionAdvancedPropertiesOdbcCommandTimeoutDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Page Locks to Table Lock", null, CommonResources.OleDbConnectionAdvancedPropertiesPageLocksToTableLockDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Page Timeout", null, CommonResources.OleDbConnectionAdvancedPropertiesPageTimeoutDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:Recycle Long-Valued Pages", null, CommonResources.OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Registry Path", "", CommonResources.OleDbConnectionAdvancedPropertiesRegistryPathDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Reset ISAM Stats", null, CommonResources.OleDbConnectionAdvancedPropertiesResetISAMStatsDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:Shared Async Delay", null, CommonResources.OleDbConnectionAdvancedPropertiesSharedAsyncPathDescription, typeof(int)),
			new AdvancedPropertyInfo("Jet OLEDB:System Database", "", CommonResources.OleDbConnectionAdvancedPropertiesSystemDatabaseDescription, typeof(string)),
			new AdvancedPropertyInfo("Jet OLEDB:Transaction Commit Mode", null, CommonResources.OleDbConnectionAdvancedPropertiesTransactionCommitModeDescription, typeof(bool)),
			new AdvancedPropertyInfo("Jet OLEDB:User Commit Sync", null, CommonResources.OleDbConnectionAdvancedPropertiesUserCommitSyncDescription, typeof(bool)),
		};

		public OleDbConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService evaluator) : 
			base(originalConnectionString, evaluator, _usernameKeys, _passwordKeys, new OleDbConnectionStringBuilder())
		{
			// This runs after the base constructor, so it reads whatever ConnectionStringBuilder
			// that constructor set up. The result is true only for a valid constant,
			// non-expression string that already holds the password key for its provider. For
			// example, with "Provider=Microsoft.Jet.OLEDB.4.0;Password=x" the check is made
			// against "Jet OLEDB:Database Password", not "Password".
			SavePassword = originalConnectionString != null &&
						   originalConnectionString.IsValid() &&
						   originalConnectionString.IsConstant &&
						   !originalConnectionString.IsExpression &&
						   ConnectionStringBuilder != null &&
						   ConnectionStringBuilder.ContainsKey(GetPasswordKey());

		}

		public override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			// Returns the shared static array itself, not a copy, so a change made by one caller
			// is seen by every OLE DB builder.
			return _advancedProperties;
		}

		public override string GetPasswordKey()
		{
			// For example, Provider "Microsoft.ACE.OLEDB.12.0" gives "Jet OLEDB:Database
			// Password", while a string with no Provider gives "Password".
			if (IsAccessProvider())
			{
				return _passwordKeys.First(x => x == "Jet OLEDB:Database Password");
			}

			return _passwordKeys.First(x => x == "Password");
		}

		public override string GetUsernameKey()
		{
			return "User Id";
		}

		public bool AllowIntegratedSecurity
		{
			get
			{
				// With no parsed builder the provider is null, so integrated security is allowed.
				var provider = ConnectionStringBuilder?.GetValueByKey("Provider");
				if (string.IsNullOrWhiteSpace(provider))
					return true;

				// Only Jet 4.0 blocks it: "Microsoft.ACE.OLEDB.12.0" still returns true, even
				// though IsAccessProvider treats both providers as Access.
				return provider.IndexOf(Jet4Provider, StringComparison.InvariantCultureIgnoreCase) < 0;
			}
		}

		/// <summary>
		/// Returns true when Provider contains either the Jet 4.0 or the ACE 12.0 name, ignoring
		/// case, and false when there is no builder or the Provider is blank.
		/// </summary>
		private bool IsAccessProvider()
		{
			if (ConnectionStringBuilder == null)
				return false;

			string provider = ConnectionStringBuilder.GetValueByKey("Provider");
			if (string.IsNullOrWhiteSpace(provider))
				return false;
			if (provider.IndexOf(Jet4Provider, StringComparison.InvariantCultureIgnoreCase) >= 0)
				return true;
			return provider.IndexOf(Ace12Provider, StringComparison.InvariantCultureIgnoreCase) >= 0;
		}
	}
}
