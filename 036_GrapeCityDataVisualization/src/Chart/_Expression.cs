/*
 * Wraps a raw expression string that is fixed once at construction.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _Expression : IExpression
	{
		public _Expression(string expression)
		{
			_expression = expression;
		}
		public string _expression { get; private set; }
	}
}
