/*
 * Registers the endpoint run when the line series collection editor's OK button is clicked,
 * pairing LineSeriesCollectionOKClickRequest with LineSeriesCollectionOKClickResponse and
 * rebuilding both from a data pipe reader.
 */
using System.Composition;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection
{
    [ExportEndpoint]
    [Shared]
    public class LineSeriesCollectionOKClickEndpoint : Endpoint<LineSeriesCollectionOKClickRequest, LineSeriesCollectionOKClickResponse>
    {
        /// <summary>
        /// The endpoint is identified only by this fixed string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/LineSeriesCollectionOKClick";
        
        protected override LineSeriesCollectionOKClickRequest CreateRequest(IDataPipeReader reader) =>
            new LineSeriesCollectionOKClickRequest(reader);
        
        protected override LineSeriesCollectionOKClickResponse CreateResponse(IDataPipeReader reader) =>
            new LineSeriesCollectionOKClickResponse(reader);
    }
}
