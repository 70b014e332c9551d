/*
 * Reply to moving a smart print rule up. It derives from Response.Empty and adds no properties.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpSmartPrintRuleResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, outside code uses the shared Empty instance.
        /// </summary>
        private MoveUpSmartPrintRuleResponse()
        {
        }

        public MoveUpSmartPrintRuleResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Single shared instance, created once when the type is initialized.
        /// </summary>
        public static MoveUpSmartPrintRuleResponse Empty { get; } = new MoveUpSmartPrintRuleResponse();
    }
}
