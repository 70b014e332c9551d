/*
 * Gives read-only access to the previous and next items, both of type T.
 */
namespace GrapeCity.Documents.Word
{
    public interface IBrowsable<T>
    {
        T Previous { get; }

        T Next { get; }
    }
}
