/*
 * Holds one static, process-wide IWebRequestHandler. The property takes no lock; SyncRoot is
 * provided for callers to lock on.
 */
namespace GrapeCity.Documents.Excel
{
    static class RequestHandlerHolder
    {
        public static readonly object SyncRoot = new object();
        static IWebRequestHandler handler;
        public static IWebRequestHandler RequestHandler
        {
            get { return handler; }
            set { handler = value; }
        }
    }
}
