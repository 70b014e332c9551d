/*
 * Configures the shared credential builder for ODBC strings with the single user key "Uid" and
 * password key "Pwd". A new System.Data.Odbc OdbcConnectionStringBuilder is passed as the builder
 * argument, whereas the MySQL and Oracle builders pass null.
 */
using System.Data.Odbc;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class OdbcConnectionBuilder : BaseCredentialConnectionBuilder
	{
		private static readonly string[] _usernameKeys = { "Uid" };
		private static readonly string[] _passwordKeys = { "Pwd" };

		public OdbcConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval) : 
			base(originalConnectionString, eval, _usernameKeys, _passwordKeys, new OdbcConnectionStringBuilder())
		{
		}
	}
}
