/*
 * Turns a drillthrough click in a server-run page report into a viewer action by asking the
 * DrillthroughAction subscriber for the target report model, rather than loading the target
 * locally as the base model does. Any exception, including the one thrown for a null drillthrough,
 * goes to the error handler and yields no action.
 */
using System;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Page
{
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal class ArsPageDocumentModel : RdlxDocumentModel
    {
        public event DrillthroughActionEventHandler DrillthroughAction;
        public ArsPageDocumentModel(PageDocument document, IRenderingExtensionInternal renderingExtension): base(document, renderingExtension)
        {
        }

        protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                if (drillthrough == null)
                {
                    throw new ArgumentNullException("drillthrough");
                }
            
                // With no subscriber there is no way to open the target, so null is returned
                // without reporting an error.
                if (DrillthroughAction != null)
                {
                    var r = new DrillthroughActionEventHandlerArgs(){ Drillthrough = drillthrough};
                    return new DrillthroughAction(this.DrillthroughAction(this, r));
                }
            }
            catch (Exception e)
            {
                errorHandler.HandleError(e);
            }
            return null;
        }
    }
}
