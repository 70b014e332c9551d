/*
 * An aggregate that folds in one Variant at a time and reports its value.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    public interface ISingleArgumentAggregate
    {
        Variant GetValue();
        void Accumulate(Variant value);
    }
}
