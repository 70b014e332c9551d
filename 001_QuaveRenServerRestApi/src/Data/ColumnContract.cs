/*
 * Holds a column's name, database name and whether it is an expression.
 */
namespace QuaveRen.Server.RestApi.Data
{
	public class ColumnContract
	{
		public string Name { get; set; }

		public string DbName { get; set; }

		public bool IsExpression { get; internal set; }
	}
}
