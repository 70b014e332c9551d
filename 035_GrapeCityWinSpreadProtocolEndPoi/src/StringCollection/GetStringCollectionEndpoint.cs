/*
 * Defines the endpoint that fetches the string collection editor's items, along with its request
 * and response messages. The request sends only the view model object. The response returns the
 * items as one Text string rather than an array. Each message can be built directly by the sender
 * or rebuilt from an IDataPipeReader on the receiving side, where ReadProperties mirrors
 * WriteProperties name for name.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection
{
    [Shared, ExportEndpoint]
    public class GetStringCollectionEndpoint : Endpoint<GetStringCollectionRequest, GetStringCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StringCollectionEditor/GetItems";

        protected override GetStringCollectionRequest CreateRequest(IDataPipeReader reader) => new GetStringCollectionRequest(reader);

        protected override GetStringCollectionResponse CreateResponse(IDataPipeReader reader) => new GetStringCollectionResponse(reader);
    }

    public class GetStringCollectionRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// The parameterless constructor leaves ViewModel null; only the view model constructor
        /// enforces a non-null value.
        /// </summary>
        public GetStringCollectionRequest()
        {
        }

        public GetStringCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetStringCollectionRequest(IDataPipeReader reader)
            : base(reader)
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

    public class GetStringCollectionResponse : Response
    {
        /// <summary>
        /// Leaves Text null; only the string constructor rejects null.
        /// </summary>
        public GetStringCollectionResponse()
        {
        }
        public string Text { get; private set; }

        public GetStringCollectionResponse(string text) => Text = text ?? throw new ArgumentNullException(nameof(Text));

        public GetStringCollectionResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Reads Text under the same name WriteProperties uses, so renaming one side breaks the
        /// round trip.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader) => Text = reader.ReadString(nameof(Text));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.Write(nameof(Text), Text);
    }
}
