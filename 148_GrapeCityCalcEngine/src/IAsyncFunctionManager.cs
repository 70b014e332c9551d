/*
 * A single callback that receives the AsyncApplication whose data has changed.
 */
namespace GrapeCity.CalcEngine
{
    public interface IAsyncFunctionManager
    {
        void OnDataChanged(AsyncApplication asyncApplication);
    }
}
