/*
 * Registers the operation for the series editor's OK button. The view model is sent in
 * SeriesCollectionOKClickRequest, and the reply is a data-free SeriesCollectionOKClickResponse.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクションのOKボタンクリックエンドポイント。
    /// </summary>
    [Shared, ExportEndpoint]
    public class SeriesCollectionOKClickEndpoint : Endpoint<SeriesCollectionOKClickRequest, SeriesCollectionOKClickResponse>
    {
        /// <summary>
        /// Unlike the item operations, this name ends in a button action rather than an item verb;
        /// callers must send it exactly.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.SeriesEditor/SeriesCollectionOKClick";
        protected override SeriesCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new SeriesCollectionOKClickRequest(reader);
        protected override SeriesCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new SeriesCollectionOKClickResponse(reader);
    }
}
