/*
 * Tests whether this item applies to another value of type T.
 */
namespace GrapeCity.Enterprise.Data.DataEngine
{
    internal interface IIsApplicable<T>
    {
        bool IsApplicable(T other);
    }
}
