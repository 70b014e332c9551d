/*
 * Supplies the Oracle credential keys, "User ID" or "UID" and "Password" or "PWD", to the shared
 * credential builder and reports which alias the current string uses. The base is given null as
 * its builder argument.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class OracleConnectionBuilder : BaseCredentialConnectionBuilder
	{
		private static readonly string[] _usernameKeys = { "User ID", "UID" };
		private static readonly string[] _passwordKeys = { "Password", "PWD" };

		public OracleConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval) : 
			base(originalConnectionString, eval, _usernameKeys, _passwordKeys, null)
		{
		}

		public override string GetPasswordKey()
		{
			return GetCurrentKeyByKeyType(_passwordKeys, KeyType.Password);
		}

		public override string GetUsernameKey()
		{
			return GetCurrentKeyByKeyType(_usernameKeys, KeyType.Username);
		}

		/// <summary>
		/// Walks the list in order and returns the first key that the comparer classifies as the
		/// wanted type and that the parsed string contains; otherwise it returns keys[0]. So
		/// "UID=scott" gives "UID" when "User ID" is absent, and an empty string gives "User ID".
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
