/*
 * Maps an expression to the aggregate function that a provider assigns to the expression's field
 * name, returning NoAggregate when the provider is null or no field name is found.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;

	public static class AggregateDataProviderExtension
	{
		public static AggregateFunction NoAggregate;

		public static AggregateFunction
		ResolveAggregateFunction(
			this IAggregateDataProvider provider,
			ExpressionInfo expr
		)
		{
			if (provider == null)
				return NoAggregate;

			var fieldName = expr.GetFieldName();
			if (fieldName != null)
				return provider.GetAggregateFunction(fieldName);

			return NoAggregate;
		}
	}
}
