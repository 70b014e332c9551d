/*
 * Pool of asynchronous resources in which load takes one resource, completed reports the pool
 * state, and wait takes a callback that receives the pool.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void AsyncResourcePoolCompleteCallBack(IAsyncResourcePool resourcePool);
    
    /** @interface */
    public interface IAsyncResourcePool
    {
        bool completed { get; }
        void load(IAsyncResource resource);
        void wait(AsyncResourcePoolCompleteCallBack callback);
    }
}
