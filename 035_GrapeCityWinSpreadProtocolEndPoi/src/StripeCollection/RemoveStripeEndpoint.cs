/*
 * Defines the endpoint that removes the stripe item at a given index from the editor's collection.
 * The request carries the view model object and the int Index of the item to drop, and the reply
 * is an empty response. ReadProperties and WriteProperties handle ViewModel first and Index
 * second, under matching names.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class RemoveStripeEndpoint : Endpoint<RemoveStripeRequest, RemoveStripeResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/RemoveItem";

        protected override RemoveStripeRequest CreateRequest(IDataPipeReader reader) => new RemoveStripeRequest(reader);

        protected override RemoveStripeResponse CreateResponse(IDataPipeReader reader) => new RemoveStripeResponse(reader);
    }

    public class RemoveStripeRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        /// <summary>
        /// Throws ArgumentNullException for a null view model, but accepts any int as the index,
        /// negative values included.
        /// </summary>
        public RemoveStripeRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public RemoveStripeRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    public class RemoveStripeResponse : Response.Empty
    {
        private RemoveStripeResponse() { }

        public RemoveStripeResponse(IDataPipeReader reader)
            : base(reader) { }

        /// <summary>
        /// Shared reply instance. Because the constructor is private, this property and the reader
        /// constructor are the only ways to get a reply.
        /// </summary>
        public static RemoveStripeResponse Empty { get; } = new RemoveStripeResponse();
    }
}
