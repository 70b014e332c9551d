namespace GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    /// <summary>
    /// Carries the editor's view model to the get-items operation. It is serialized as a plain
    /// object under the key ViewModel.
    /// </summary>
    public class GetLabelAreaCollectionRequest : Request
    {
        public object ViewModel { get; private set; }

        public GetLabelAreaCollectionRequest()
        {
        }

        public GetLabelAreaCollectionRequest(object viewModel)
        {
            // A caller building the request in code must pass a view model, because null throws
            // ArgumentNullException. The parameterless constructor leaves ViewModel null instead.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetLabelAreaCollectionRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // The key comes from nameof, just as in WriteProperties, so the written and read names
            // always agree.
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
