/*
 * Defines the endpoint that lists the stripe collection editor's items. The request carries the
 * view model object alone. The response returns every item as a StripeItemData array, written and
 * read as a data pipe object array under the name Items. Both messages can be built in code with
 * values, where null is rejected, through the parameterless constructors, which leave the property
 * null, or from a reader on the receiving side.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class GetStripeCollectionEndpoint : Endpoint<GetStripeCollectionRequest, GetStripeCollectionResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/GetItems";

        protected override GetStripeCollectionRequest CreateRequest(IDataPipeReader reader) => new GetStripeCollectionRequest(reader);

        protected override GetStripeCollectionResponse CreateResponse(IDataPipeReader reader) => new GetStripeCollectionResponse(reader);
    }

    public class GetStripeCollectionRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        public GetStripeCollectionRequest()
        {
        }

        public GetStripeCollectionRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public GetStripeCollectionRequest(IDataPipeReader reader)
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

    public class GetStripeCollectionResponse : Response
    {
        public GetStripeCollectionResponse()
        {
        }
        public StripeItemData[] Items { get; private set; }

        /// <summary>
        /// An empty array is accepted; only null is rejected.
        /// </summary>
        public GetStripeCollectionResponse(StripeItemData[] items) => Items = items ?? throw new ArgumentNullException(nameof(items));

        public GetStripeCollectionResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Each element is rebuilt as a StripeItemData, so the element type here has to match the
        /// one WriteProperties writes.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader) => Items = reader.ReadDataPipeObjectArray<StripeItemData>(nameof(Items));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteDataPipeObjectArray(nameof(Items), Items);
    }
}
