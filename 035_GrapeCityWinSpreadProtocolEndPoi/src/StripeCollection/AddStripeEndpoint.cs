/*
 * Defines the endpoint that asks the stripe collection editor to add an item and returns the new
 * item. The request carries only the view model object. The response carries one StripeItemData,
 * sent as a nested data pipe object so that its own serialization runs inside this message. Each
 * side rebuilds its message from an IDataPipeReader through the reader constructor, and the
 * property names written and read must match.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class AddStripeEndpoint : Endpoint<AddStripeRequest, AddStripeResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/AddItem";

        protected override AddStripeRequest CreateRequest(IDataPipeReader reader) => new AddStripeRequest(reader);

        protected override AddStripeResponse CreateResponse(IDataPipeReader reader) => new AddStripeResponse(reader);
    }

    public class AddStripeRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Leaves ViewModel null, unlike the view model constructor, which throws on null.
        /// </summary>
        public AddStripeRequest()
        {
        }

        public AddStripeRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddStripeRequest(IDataPipeReader reader)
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

    public class AddStripeResponse : Response
    {
        public AddStripeResponse()
        {
        }
        public StripeItemData Item { get; private set; }

        /// <summary>
        /// A null item throws at once, so a response built in code always has an Item to write.
        /// </summary>
        public AddStripeResponse(StripeItemData item) => Item = item ?? throw new ArgumentNullException(nameof(item));

        public AddStripeResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader) => Item = reader.ReadDataPipeObject<StripeItemData>(nameof(Item));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteDataPipeObject(nameof(Item), Item);
    }
}
