namespace SemanticModelDataProvider.Aggregates
{
    using GrapeCity.Enterprise.Data.Expressions.Evaluation;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using System;
    using System.Linq;
    using Resources;

    /// <summary>
    /// The class which will create an aggregate with states stored.
    /// </summary>
    internal static class AggregateFactory
    {
        /// <summary>
        /// The method to create an aggregate by the specified name and states.
        /// </summary>
        /// <param name="function">The aggregate function.</param>
        /// <param name="states">The states for the aggregate</param>
        /// <returns>The aggregate created.</returns>
        internal static Aggregate CreateAggregate(AggregateFunction function, params object[] states)
        {
            if (function == AggregateFunction.Empty)
            {
                throw new ArgumentException(SemanticModelDataProvider.FunctionIsNotAggregateMessage);
            }

            if (states == null)
            {
                throw new ArgumentNullException("states");
            }

            // Each state is wrapped as a Variant before the switch, so a null states array is
            // rejected first, while an empty one still reaches Aggregate.Create.
            Variant[] vState = states.Select(new Func<object, Variant>(Variant.FromObject)).ToArray();

            // Only these five functions can be rebuilt from states; any other value besides Empty
            // fails here with the function named in the message.
            switch (function)
            {
                case AggregateFunction.Avg:
                case AggregateFunction.Count:
                case AggregateFunction.Min:
                case AggregateFunction.Max:
                case AggregateFunction.Sum:
                    return Aggregate.Create(function, vState);
                default:
                    throw new ArgumentException(string.Format(SemanticModelDataProvider.AggregateFunctionIsNotSupportMessage, function));
            }
        }
    }
}
