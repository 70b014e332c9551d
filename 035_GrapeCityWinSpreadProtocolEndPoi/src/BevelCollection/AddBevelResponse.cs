/*
 * Reply to the bevel add-item call that carries no fields: both overrides are empty, so it puts
 * nothing on the data pipe beyond what Response itself writes.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection
{
    public class AddBevelResponse : Response
    {
        public AddBevelResponse() { }

        public AddBevelResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
        }
    }
}
