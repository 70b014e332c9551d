/*
 * Registers the endpoint run when the line collection editor's OK button is clicked, pairing
 * LineCollectionOKClickRequest with LineCollectionOKClickResponse, both rebuilt from a data pipe
 * reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    [ExportEndpoint]
    [Shared]
    public class LineCollectionOKClickEndpoint : Endpoint<LineCollectionOKClickRequest, LineCollectionOKClickResponse>
    {
        /// <summary>
        /// The endpoint is known only by this fixed string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor/LineCollectionOKClick";
        
        protected override LineCollectionOKClickRequest CreateRequest(IDataPipeReader reader) =>
            new LineCollectionOKClickRequest(reader);
        
        protected override LineCollectionOKClickResponse CreateResponse(IDataPipeReader reader) =>
            new LineCollectionOKClickResponse(reader);
    }
}
