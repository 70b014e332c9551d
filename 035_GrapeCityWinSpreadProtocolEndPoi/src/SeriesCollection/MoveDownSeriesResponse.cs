/*
 * Carries no properties, so the reply only marks that the move-down call finished.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection
{
    /// <summary>
    /// シリーズエディタの項目を下に移動するレスポンス。
    /// </summary>
    public class MoveDownSeriesResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor makes this cached instance the only one built locally.
        /// </summary>
        public static MoveDownSeriesResponse Empty { get; } = new MoveDownSeriesResponse();

        private MoveDownSeriesResponse() { }
        public MoveDownSeriesResponse(IDataPipeReader reader) : base(reader) { }
    }
}
