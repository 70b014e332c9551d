/*
 * Defines the endpoint that asks the stripe collection editor to move the item at a given index
 * down one place. The request carries the view model object and the int Index, and the response
 * carries no data. Because the response is empty, one shared instance, Empty, serves every reply.
 * Its private constructor keeps code outside the class from making other instances.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class MoveDownStripeEndpoint : Endpoint<MoveDownStripeRequest, MoveDownStripeResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveDown";

        protected override MoveDownStripeRequest CreateRequest(IDataPipeReader reader) => new MoveDownStripeRequest(reader);

        protected override MoveDownStripeResponse CreateResponse(IDataPipeReader reader) => new MoveDownStripeResponse(reader);
    }

    public class MoveDownStripeRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveDownStripeRequest(object viewModel, int index)
        {

            // Only the view model is checked; Index is stored as given.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Index = index;
        }

        public MoveDownStripeRequest(IDataPipeReader reader)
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

    /// <summary>
    /// Overrides neither ReadProperties nor WriteProperties, so it puts nothing on the pipe beyond
    /// what Response.Empty writes.
    /// </summary>
    public class MoveDownStripeResponse : Response.Empty
    {
        private MoveDownStripeResponse() { }

        public MoveDownStripeResponse(IDataPipeReader reader)
            : base(reader)
        {
        }

        public static MoveDownStripeResponse Empty { get; } =
            new MoveDownStripeResponse();
    }
}
