/*
 * Reply to the smart print rule removal. It derives from Response.Empty and adds no properties.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class RemoveSmartPrintRuleResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, code outside the class reuses the Empty instance.
        /// </summary>
        private RemoveSmartPrintRuleResponse()
        {
        }

        public RemoveSmartPrintRuleResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Single instance, created once when the type is initialized.
        /// </summary>
        public static RemoveSmartPrintRuleResponse Empty { get; } = new RemoveSmartPrintRuleResponse();
    }
}
