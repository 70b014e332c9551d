/*
 * Asynchronous resource that reports whether it has completed; _load takes a callback that
 * receives the resource.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void AsyncResourceCompleteCallBack(IAsyncResource resource);

    /** @interface*/
    public interface IAsyncResource
    {
        bool _isCompleted();
        void _load(AsyncResourceCompleteCallBack callback);
    }
}
