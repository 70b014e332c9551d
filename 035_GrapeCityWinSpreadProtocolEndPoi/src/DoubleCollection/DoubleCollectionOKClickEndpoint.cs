/*
 * Exports the shared endpoint named for the double collection editor's OK click, pairing
 * DoubleCollectionOKClickRequest with DoubleCollectionOKClickResponse; CreateRequest and
 * CreateResponse rebuild each from a data pipe reader.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    [Shared, ExportEndpoint]
    public class DoubleCollectionOKClickEndpoint : Endpoint<DoubleCollectionOKClickRequest, DoubleCollectionOKClickResponse>
    {
        /// <summary>
        /// Editing this string renames the endpoint.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor/DoubleCollectionOKClick";
        protected override DoubleCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new DoubleCollectionOKClickRequest(reader);
        protected override DoubleCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new DoubleCollectionOKClickResponse(reader);
    }
}
