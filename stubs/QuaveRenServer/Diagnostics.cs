// Stand-in for the report server's trace sources (QuaveRen.Server.Diagnostics.DiagContext): each
// writes to System.Diagnostics.Trace under its name.
using System.Diagnostics;

namespace QuaveRen.Server.Diagnostics
{
    public sealed class DiagSource
    {
        readonly TraceSource _source;

        public DiagSource(string name)
        {
            _source = new TraceSource(name, SourceLevels.Warning);
        }

        public void TraceError(string format, params object[] args) => _source.TraceEvent(TraceEventType.Error, 0, format, args);
        public void TraceWarning(string format, params object[] args) => _source.TraceEvent(TraceEventType.Warning, 0, format, args);
        public void TraceVerbose(string format, params object[] args) => _source.TraceEvent(TraceEventType.Verbose, 0, format, args);
    }

    public static class DiagContext
    {
        public static readonly DiagSource Global = new DiagSource("Global");
        public static readonly DiagSource ReportService = new DiagSource("ReportService");
        public static readonly DiagSource RestApi = new DiagSource("RestApi");
        public static readonly DiagSource Runner = new DiagSource("Runner");
        public static readonly DiagSource Storage = new DiagSource("Storage");
    }
}
