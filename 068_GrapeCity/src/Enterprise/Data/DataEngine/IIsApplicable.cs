/*
 * Lets a value tell whether it applies to another of type T.
 */
namespace GrapeCity.Enterprise.Data.DataEngine
{
    internal interface IIsApplicable<T>
    {
        bool IsApplicable(T other);
    }
}
