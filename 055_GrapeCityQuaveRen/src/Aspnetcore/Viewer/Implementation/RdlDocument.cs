/*
 * Carries a rendered page report's store, its parameter values, a snapshot getter and an optional
 * custom context. SaveToStreamBuffer is assigned by other code, and DocumentsStore.RemoveDocument
 * waits on it before releasing the document's buffer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class RdlDocument : IDisposable
    {
        private readonly CustomContext _customContext;

        public Dictionary<string, Func<CustomContextArgs, object>> CustomContext => _customContext?.Context;

        public Task SaveToStreamBuffer;
        private readonly Func<ReportDataSnapshot> _getSnapshot;

        /// <summary>
        /// Calls the getter on every read; nothing is cached here.
        /// </summary>
        public ReportDataSnapshot Snapshot => _getSnapshot();

        public RdlDocument(
            ReportStore reportStore,
            DataParameter[] dataParameters,
            Func<ReportDataSnapshot> getSnapshot,
            CustomContext customContext
        )
        {
            ReportStore = reportStore;
            Parameters = dataParameters;
            _getSnapshot = getSnapshot;
            _customContext = customContext;
        }

        /// <summary>
        /// Holds instance of report store
        /// </summary>
        public ReportStore ReportStore { get; }

        /// <summary>
        /// Holds report parameter values
        /// </summary>
        public DataParameter[] Parameters { get; }

        /// <summary>
        /// Runs only the custom context's cleanup; with no context it does nothing.
        /// </summary>
        public void Dispose()
        {
            _customContext?.DisposeDomain();
        }
    }
}
