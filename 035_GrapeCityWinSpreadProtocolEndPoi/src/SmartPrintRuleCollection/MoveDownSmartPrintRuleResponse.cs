/*
 * Reply to moving a smart print rule down. It derives from Response.Empty and holds no properties
 * of its own.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownSmartPrintRuleResponse : Response.Empty
    {
        /// <summary>
        /// Because this constructor is private, code outside the class reuses the shared Empty
        /// instance.
        /// </summary>
        private MoveDownSmartPrintRuleResponse()
        {
        }

        public MoveDownSmartPrintRuleResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Single instance, created once when the type is initialized.
        /// </summary>
        public static MoveDownSmartPrintRuleResponse Empty { get; } = new MoveDownSmartPrintRuleResponse();
    }
}
