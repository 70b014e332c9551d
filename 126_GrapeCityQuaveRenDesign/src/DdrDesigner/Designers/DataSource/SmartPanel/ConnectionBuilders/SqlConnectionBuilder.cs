/*
 * Adapts the shared credential connection builder to SQL Server connection strings, backed by
 * SqlConnectionStringBuilder with "User Id" and "Password" as the credential keys. It supplies the
 * advanced-property list and alias map the panel uses. Before building, it drops the credentials
 * when integrated security is on, and it drops a false Persist Security Info entry.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using Microsoft.Data.SqlClient;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class SqlConnectionBuilder : BaseCredentialConnectionBuilder
	{
		private static readonly string[] _usernameKeys = { "User Id" };
		private static readonly string[] _passwordKeys = { "Password" };
		/// <summary>
		/// Advanced properties with their default values and value types; for example, Packet Size
		/// defaults to the int 8000 and Trusted_Connection to false.
		/// </summary>
		private static readonly AdvancedPropertyInfo[] _advancedProperties =
		{
			new AdvancedPropertyInfo(
				"Trusted_Connection",
				false,
				CommonResources.SqlConnectionAdvancedPropertiesTrustedConnectionDescription,
				typeof(bool)),
			new AdvancedPropertyInfo(
				"Current Language",
				"",
				CommonResources.SqlConnectionAdvancedPropertiesCurrentLanguageDescription,
				typeof(string)),
			new AdvancedPropertyInfo(
				"Network Address",
				"",
				CommonResources.SqlConnectionAdvancedPropertiesNetworkAddressDescription,
				typeof(string)),
			new AdvancedPropertyInfo(
				"Network Library",
				"",
				CommonResources.SqlConnectionAdvancedPropertiesNetworkLibraryDescription,
				typeof(string)),
			new AdvancedPropertyInfo(
				"Packet Size",
				8000,
				CommonResources.SqlConnectionAdvancedPropertiesPacketSizeDescription,
				typeof(int)),
			new AdvancedPropertyInfo(
				"Application Name",
				".Net SqlClient Data Provider",
				CommonResources.SqlConnectionAdvancedPropertiesApplicationNameDescription,
				typeof(string)),
			new AdvancedPropertyInfo(
				"Workstation ID",
				"",
				CommonResources.SqlConnectionAdvancedPropertiesWorkstationIDDescription,
				typeof(string))
		};
		/// <summary>
		/// Maps other key spellings to an advanced property name: Server, Address, Addr and Data
		/// Source all resolve to Network Address.
		/// </summary>
		private static readonly IDictionary<string, string> _advancedPropertiesMap = new Dictionary<string, string>
		{
			{"Data Source", "Network Address"},
			{"Server", "Network Address"},
			{"Address", "Network Address"},
			{"Addr", "Network Address"},
			{"Integrated Security", "Trusted_Connection"},
			{"WSID", "Workstation ID"},
			{"App", "Application Name"},
			{"Network", "Network Library"},
			{"Net", "Network Library"}
		};

		public SqlConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval)
			: base(originalConnectionString, eval, _usernameKeys, _passwordKeys, new SqlConnectionStringBuilder())
		{
			// A connection string that already carries a non-blank password starts with
			// SavePassword on.
			SavePassword = ContainsPassword;
		}

		protected override void DetectSavePassword()
		{
			// A stored password forces SavePassword on before the base detection runs.
			if (ContainsPassword) SavePassword = true;
			base.DetectSavePassword();
		}

		public override ExpressionInfo BuildConnectionString()
		{
			if (ConnectionStringBuilder.ContainsKey("Integrated Security"))
			{
				// Matched case-insensitively: "sspi" or "TRUE" turns saving off and strips
				// Password and User Id, while "False" leaves the credentials in place.
				if (ConnectionStringBuilder.GetValueByKey("Integrated Security").ToLower() == "True".ToLower() ||
					ConnectionStringBuilder.GetValueByKey("Integrated Security").ToLower() == "SSPI".ToLower())
				{
					SavePassword = false;

					ConnectionStringBuilder.RemoveKey(GetPasswordKey());
					ConnectionStringBuilder.RemoveKey(GetUsernameKey());
				}
			}

			if (ConnectionStringBuilder.ContainsKey("Persist Security Info"))
			{
				// Only a False value is removed, compared case-insensitively; any other value
				// stays in the built string.
				if (ConnectionStringBuilder.GetValueByKey("Persist Security Info").ToLower() == "False".ToLower())
				{
					ConnectionStringBuilder.RemoveKey("Persist Security Info");
				}
			}
			return base.BuildConnectionString();
		}

		/// <summary>
		/// False when there is no builder, no Password key, or only whitespace as its value.
		/// </summary>
		private bool ContainsPassword =>
					ConnectionStringBuilder?.ContainsKey(GetPasswordKey()) == true &&
							!string.IsNullOrWhiteSpace(ConnectionStringBuilder.GetValueByKey(GetPasswordKey()));

		public override IDictionary<string, string> GetAdvancedPropertiesMap()
		{
			return _advancedPropertiesMap;
		}

		public override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return _advancedProperties;
		}

		/// <summary>
		/// Returns the single entry of _passwordKeys, as the next method does for _usernameKeys.
		/// </summary>
		public override string GetPasswordKey()
		{
			return "Password";
		}
		
		public override string GetUsernameKey()
		{
			return "User Id";
		}
	}
}
