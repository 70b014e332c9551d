/*
 * An empty reply to the series OK click. It carries no properties, so the caller learns only that
 * the call finished.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタのシリーズコレクションのOKボタンクリックレスポンス。
    /// </summary>
    public class SeriesCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Single cached instance used for locally built replies.
        /// </summary>
        public static SeriesCollectionOKClickResponse Empty { get; } = new SeriesCollectionOKClickResponse();

        private SeriesCollectionOKClickResponse() { }
        public SeriesCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
