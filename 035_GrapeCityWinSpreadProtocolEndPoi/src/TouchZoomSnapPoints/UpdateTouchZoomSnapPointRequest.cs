/*
 * Request message that sets one touch zoom snap point: the view model object, the int Index of the
 * point, and its new float Value. The values are written and read in the order ViewModel, Index,
 * Value under matching names, and Value is read as a single-precision float.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints
{
    public class UpdateTouchZoomSnapPointRequest : Request
    {
        public object ViewModel { get; private set; }

        public int Index { get; private set; }

        public float Value { get; private set; }

        public UpdateTouchZoomSnapPointRequest(object viewModel, int index, float value)
        {
            // Only the view model is checked for null; Index and Value are stored as given.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
            Value = value;
        }

        public UpdateTouchZoomSnapPointRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
            Value = reader.ReadSingle(nameof(Value));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
            writer.Write(nameof(Value), Value);
        }
    }
}
