/*
 * Exposes the protected-structure query of the sheet collection editor as an endpoint. Its request
 * carries only the view model, and its response carries one boolean.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System.Composition;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Because of [Shared], the composition container hands out one endpoint instance to every
    /// import instead of creating a new one each time.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class GetIsProtectedStructureEndpoint : Endpoint<GetIsProtectedStructureRequest, GetIsProtectedStructureResponse>
    {
        /// <summary>
        /// Both ends match on this exact string, so changing it breaks the pairing with the
        /// counterpart.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetIsProtectedStructure";
        protected override GetIsProtectedStructureRequest CreateRequest(IDataPipeReader reader) => new GetIsProtectedStructureRequest(reader);

        protected override GetIsProtectedStructureResponse CreateResponse(IDataPipeReader reader) => new GetIsProtectedStructureResponse(reader);
    }
}
