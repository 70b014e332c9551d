/*
 * Request to set one double collection item to a new value, carrying the view model, the item's
 * Index and the new Value, serialized in that order by both WriteProperties and ReadProperties.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection
{
    public class UpdateDoubleRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Written with writer.Write and read back with ReadDouble; NaN and infinity are not
        /// checked here.
        /// </summary>
        public double Value { get; private set; }

        public UpdateDoubleRequest(object viewModel, int index, double value)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
            Value = value;
        }

        public UpdateDoubleRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
            Value = reader.ReadDouble(nameof(Value));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
            writer.Write(nameof(Value), Value);
        }
    }
}
