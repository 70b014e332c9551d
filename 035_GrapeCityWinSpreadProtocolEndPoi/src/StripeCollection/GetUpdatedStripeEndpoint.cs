/*
 * Defines the endpoint that fetches one stripe item again after it has changed, chosen by its
 * position. The request pairs the view model object with an int Index. The response returns that
 * item as a nested StripeItemData. Neither message has a parameterless constructor, so each is
 * made either from its values or from an IDataPipeReader.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class GetUpdatedStripeEndpoint : Endpoint<GetUpdatedStripeRequest, GetUpdatedStripeResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/GetUpdatedItem";

        protected override GetUpdatedStripeRequest CreateRequest(IDataPipeReader reader) => new GetUpdatedStripeRequest(reader);

        protected override GetUpdatedStripeResponse CreateResponse(IDataPipeReader reader) => new GetUpdatedStripeResponse(reader);
    }

    public class GetUpdatedStripeRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public GetUpdatedStripeRequest(object viewModel, int index)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is passed as given, and a negative or too-large value travels over the pipe
            // unchanged.
            Index = index;
        }

        public GetUpdatedStripeRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            // Index is read as a 32-bit integer, matching the int that WriteProperties writes
            // under the same name.
            Index = reader.ReadInt32(nameof(Index));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Index), Index);
        }
    }

    public class GetUpdatedStripeResponse : Response
    {
        public StripeItemData Item { get; private set; }

        /// <summary>
        /// Rejects a null item, so a response built in code always carries one.
        /// </summary>
        public GetUpdatedStripeResponse(StripeItemData item) => Item = item ?? throw new ArgumentNullException(nameof(item));

        public GetUpdatedStripeResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader) => Item = reader.ReadDataPipeObject<StripeItemData>(nameof(Item));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteDataPipeObject(nameof(Item), Item);
    }
}
