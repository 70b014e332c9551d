/*
 * Request for the legend area item list, holding one view-model object that is written and read
 * under the key "ViewModel". Passing null to the object constructor throws ArgumentNullException.
 * The parameterless and reader constructors leave ViewModel unset until ReadProperties assigns it.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection
{
    public class GetLegendAreaCollectionRequest : Request
    {
        public Object ViewModel { get; private set; }

        public GetLegendAreaCollectionRequest()
        {
        }

        public GetLegendAreaCollectionRequest(Object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetLegendAreaCollectionRequest(IDataPipeReader reader) : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
