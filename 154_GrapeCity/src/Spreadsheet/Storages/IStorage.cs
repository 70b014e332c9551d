/*
 * Internal id-keyed value store with reference counts. Intern and Add return an id, while Remove
 * and IncreaseRefCount adjust counts, with refCount defaulting to one.
 */
namespace GrapeCity.Spreadsheet.Storages
{
    internal interface IStorage<T>
    {
        T Get(int id);

        int Intern(T value, int refCount = 1);

        int Add(T value, int refCount = 1);

        void Remove(int id, int refCount = 1);

        void Update(int id, T newValue);

        void IncreaseRefCount(int id);

        void Shrink();

        int Count { get; }
    }
}
