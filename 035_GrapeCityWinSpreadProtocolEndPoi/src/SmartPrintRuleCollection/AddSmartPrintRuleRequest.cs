/*
 * Carries a view model and a type string for an add-rule call across the data pipe. Both values
 * are written and read under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class AddSmartPrintRuleRequest : Request
    {
        public object ViewModel { get; private set; }

        public string Type { get; private set; }

        public AddSmartPrintRuleRequest(
            object viewModel,
            string type)
        {
            // Only the view model is required here; the type is not checked and may be null.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            this.Type = type;
        }

        /// <summary>
        /// Builds the request from the pipe. The body is empty, so ViewModel and Type are assigned
        /// only in ReadProperties.
        /// </summary>
        public AddSmartPrintRuleRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            // The keys come from nameof and must match the ones WriteProperties uses, so renaming
            // a property changes its key on the wire.
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            this.Type = reader.ReadString(nameof(Type));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
            // The type is written after the view model, in the same order ReadProperties reads
            // them.
            writer.Write(nameof(Type), this.Type);
        }
    }
}
