/*
 * Names the rule to move down by view model and index. Both values are sent through the data pipe
 * under their property names.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveDownSmartPrintRuleRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public MoveDownSmartPrintRuleRequest(
            object viewModel,
            int index)
        {
            // Null view models throw at once.
            this.ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // The index is stored without a bounds check, so an index past the end is still sent.
            this.Index = index;
        }

        /// <summary>
        /// Builds the request from the pipe; ViewModel and Index are set only by ReadProperties.
        /// </summary>
        public MoveDownSmartPrintRuleRequest(
            IDataPipeReader reader)
                : base(reader)
        {
        }

        protected override void ReadProperties(
            IDataPipeReader reader)
        {
            this.ViewModel = reader.ReadObject(nameof(ViewModel));
            // Reads in write order, the object first and then a 32-bit integer, using the keys
            // from WriteProperties.
            this.Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(
            IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), this.ViewModel);
            writer.Write(nameof(Index), this.Index);
        }
    }
}
