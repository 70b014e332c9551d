/*
 * String-keyed cache that can be switched off, with typed reads and a clear operation.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface ICache
    {
        bool IsEnabled { get; set; }
        bool TryAddValue(string key, object value);
        T GetValue<T>(string key) where T : class;
        void ClearValues();
    }
}
