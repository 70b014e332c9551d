/*
 * Carries what the page-report runner reads when showing or exporting a report: the store, data
 * parameters, fonts, custom-context factories and a snapshot source. Disposing it runs the
 * holder's cleanup callback. For the holder built by ReportServiceFactory.GetRdlCustomContext,
 * that callback disposes its assembly loader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class ReportRenderContext : IDisposable
	{
        private readonly CustomContextHolder customContext;

        /// <summary>
        /// Null when no holder was supplied.
        /// </summary>
        public Dictionary<string, Func<CustomContextArgs, object>> CustomContext => customContext?.Context;

        public Task SaveToStreamBuffer;
        
        private readonly Func<ReportDataSnapshot> getSnapshot;
        /// <summary>
        /// Each read calls the delegate again; the value is not cached here.
        /// </summary>
        public ReportDataSnapshot Snapshot => getSnapshot();
        
        private readonly ReportStore reportStore;
        public ReportStore ReportStore => reportStore;

        private readonly DataParameter[] dataParameters;
        public DataParameter[] Parameters => dataParameters;
        
        private readonly IFontsFactory fonts;
        public IFontsFactory Fonts => fonts;
        
        public ReportRenderContext(ReportStore reportStore, DataParameter[] dataParameters, Func<ReportDataSnapshot> getSnapshot, CustomContextHolder customContext, IFontsFactory fonts)
        {
            this.reportStore = reportStore;
            this.dataParameters = dataParameters;
            this.getSnapshot = getSnapshot;
            this.customContext = customContext;
            this.fonts = fonts;
        }

        public void Dispose()
        {
            customContext?.DisposeDomain();
        }
    }
}
