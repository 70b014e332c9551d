/*
 * Reply to the smart print rules editor's OK click. It derives from Response.Empty and adds no
 * properties.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SmartPrintRuleCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, outside code reuses the shared Empty instance.
        /// </summary>
        private SmartPrintRuleCollectionOKClickResponse()
        {
        }

        public SmartPrintRuleCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Single instance, created once when the type is initialized.
        /// </summary>
        public static SmartPrintRuleCollectionOKClickResponse Empty { get; } = new SmartPrintRuleCollectionOKClickResponse();
    }
}
