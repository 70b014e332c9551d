/*
 * Declares a read-only IsFixed flag plus Clean and Reset operations.
 */
namespace GrapeCity.Documents.Word
{
    public interface IFixedFormattingBag
    {
        bool IsFixed { get; }

        void Clean();

        void Reset();
    }
}
