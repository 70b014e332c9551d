/*
 * Supplies MySQL credential key names to the shared credential builder, accepting several aliases
 * for the user name and the password. GetUsernameKey and GetPasswordKey report which alias the
 * current connection string uses, and the base is given null as its builder argument.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class MySqlConnectionBuilder : BaseCredentialConnectionBuilder
	{
		private static readonly string[] _usernameKeys =
			{"UserID", "User Id", "Username", "Uid", "User name", "User"};

		private static readonly string[] _passwordKeys =
			{"Password", "Password1", "pwd", "pwd1"};

		public MySqlConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval) :
			base(originalConnectionString, eval, MySqlConnectionBuilder._usernameKeys,
				MySqlConnectionBuilder._passwordKeys, null)
		{
		}

		public override string GetPasswordKey()
		{
			return GetCurrentKeyByKeyType(MySqlConnectionBuilder._passwordKeys, KeyType.Password);
		}

		public override string GetUsernameKey()
		{
			return GetCurrentKeyByKeyType(MySqlConnectionBuilder._usernameKeys, KeyType.Username);
		}

		/// <summary>
		/// Returns the first key, in list order, that the key comparer classifies as the wanted
		/// type and that the parsed string contains. With no parsed builder or no match it falls
		/// back to keys[0]. For example, a string holding only "Uid=root" yields "Uid" when the
		/// earlier aliases are absent, and an empty string yields "UserID".
		/// </summary>
		private string GetCurrentKeyByKeyType(string[] keys, KeyType type)
		{
			if (ConnectionStringBuilder != null)
			{
				for (int i = 0; i < keys.Length; i++)
				{
					if (ConnectionStringBuilder.GetKeyComparer().GetKeyType(keys[i]) == type)
					{
						if (ConnectionStringBuilder.ContainsKey(keys[i]))
							return keys[i];
					}
				}
			}

			return keys[0];
		}
	}
}
