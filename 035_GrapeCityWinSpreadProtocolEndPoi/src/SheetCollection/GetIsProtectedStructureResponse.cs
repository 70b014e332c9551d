/*
 * Returns, as a single boolean, whether the sheet collection's structure is protected. The value
 * is written and read back under the name IsProtectedStructure.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetIsProtectedStructureResponse : Response
    {
        /// <summary>
        /// This is a value type, so no null check applies, and a response whose value was never
        /// assigned reads as false.
        /// </summary>
        public bool IsProtectedStructure { get; private set; }

        public GetIsProtectedStructureResponse(bool isProtectedStructure)
        {
            IsProtectedStructure = isProtectedStructure;
        }

        public GetIsProtectedStructureResponse(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // ReadBoolean pairs with the bool overload of Write below, so changing the property's
            // type means changing both calls.
            IsProtectedStructure = reader.ReadBoolean(nameof(IsProtectedStructure));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write(nameof(IsProtectedStructure), IsProtectedStructure);
        }
    }
}
