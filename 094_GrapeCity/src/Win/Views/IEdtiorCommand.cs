/*
 * Exposes a HasInvalid flag and a settable InvalidStatus bitmask.
 */
namespace GrapeCity.Win.Views
{
    internal interface IEdtiorCommand
    {
        bool HasInvalid { get; }

        InvalidStatus InvalidStatus { get; set; }
    }
}
