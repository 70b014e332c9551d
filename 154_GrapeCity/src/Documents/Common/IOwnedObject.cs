/*
 * Lets an object expose a settable, nullable reference to its owner.
 */
namespace GrapeCity.Documents.Common
{
    public interface IOwnedObject
    {
        object? Owner { get; set; }
    }
}
