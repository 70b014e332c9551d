/*
 * Carries the view model and the index of the smart print rule to move up. Both values are written
 * in a fixed order and read back in that same order.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class MoveUpSmartPrintRuleRequest : Request
    {
        public object ViewModel { get; private set; }
        /// <summary>
        /// No range check is made here, so any int, including zero or a negative value, is sent
        /// exactly as given.
        /// </summary>
        public int Index { get; private set; }

        public MoveUpSmartPrintRuleRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveUpSmartPrintRuleRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // ViewModel is read before Index, the same order that WriteProperties writes them in.
            // Keep the names and the order matched when adding a field.
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }
}
