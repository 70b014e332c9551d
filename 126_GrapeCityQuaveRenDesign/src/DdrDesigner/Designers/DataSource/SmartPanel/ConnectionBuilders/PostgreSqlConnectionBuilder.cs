/*
 * Sets up the shared credential connection builder for PostgreSQL by passing it the keys that hold
 * the user name and password; the base class does all parsing and building.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class PostgreSqlConnectionBuilder : BaseCredentialConnectionBuilder
	{
		/// <summary>
		/// Either spelling counts as the user-name key.
		/// </summary>
		private static readonly string[] _usernameKeys = { "Username", "User Id" };
		private static readonly string[] _passwordKeys = { "Password" };

		public PostgreSqlConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval)
			: base(originalConnectionString, eval, _usernameKeys, _passwordKeys)
		{
		}
	}
}
