/*
 * Request sent for the smart print rules editor's OK click. Its only payload is the view model
 * object, written with WriteObject under the property's own name.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class SmartPrintRuleCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public SmartPrintRuleCollectionOKClickRequest(object viewModel)
        {
            // A null view model fails here with ArgumentNullException, before the request can be
            // written.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// The body is empty, so on this path ViewModel is set only by ReadProperties.
        /// </summary>
        public SmartPrintRuleCollectionOKClickRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // This must use the same name that WriteProperties writes, or the value is lost in the
            // round trip.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
