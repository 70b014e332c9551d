/*
 * Acknowledges a sheet removal with no properties, so only completion reaches the caller.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    /// <summary>
    /// シートコレクションの要素削除レスポンス。
    /// </summary>
    public class RemoveSheetItemResponse : Response.Empty
    {
        /// <summary>
        /// The private constructor leaves this cached instance as the only locally built one.
        /// </summary>
        public static RemoveSheetItemResponse Empty { get; } = new RemoveSheetItemResponse();

        private RemoveSheetItemResponse() { }
        public RemoveSheetItemResponse(IDataPipeReader reader) : base(reader) { }
    }
}
