/*
 * Asks an IAggregateDataProvider which aggregate applies to the field an expression names, falling
 * back to NoAggregate when there is no provider or no field name.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;
    public static class AggregateDataProviderExtension
    {
        /// <summary>
        /// Unassigned here, so it holds the enum's default value.
        /// </summary>
        public static AggregateFunction NoAggregate;
        public static AggregateFunction ResolveAggregateFunction(this IAggregateDataProvider provider, ExpressionInfo expr)
        {
            if (provider == null)
                return NoAggregate;
            var name = expr.GetFieldName();
            if (name != null)
            {
                return provider.GetAggregateFunction(name);
            }
            return NoAggregate;
        }
    }
}
