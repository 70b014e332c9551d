/*
 * Exposes the wrapped expression string, unchanged, as the identifier.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _IdentifierExpression : _Expression, IIdentifierExpression
	{
		public _IdentifierExpression(string expression) : base(expression)
		{
		}
		public string _identifier { get { return _expression; } }
	}
}
