/*
 * Sets up the shared credential connection builder for SQLite with empty user-name and password
 * key lists, so no key in the connection string is treated as a credential.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class SqliteConnectionBuilder : BaseCredentialConnectionBuilder
	{
		public SqliteConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval)
			: base(originalConnectionString, eval, new string[] { }, new string[] { })
		{
		}
	}
}
