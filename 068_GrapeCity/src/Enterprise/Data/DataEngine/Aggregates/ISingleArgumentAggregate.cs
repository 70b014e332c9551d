/*
 * An aggregate fed one value per Accumulate call, whose result is read back through GetValue.
 */
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    public interface ISingleArgumentAggregate
    {
        Variant GetValue();

        void Accumulate(Variant value);
    }
}
