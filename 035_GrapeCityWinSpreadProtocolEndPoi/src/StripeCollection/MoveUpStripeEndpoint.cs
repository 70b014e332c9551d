/*
 * Defines the endpoint that asks the stripe collection editor to move the item at a given index up
 * one place, the mirror of the move-down call. The request sends the view model object and an int
 * Index, which are read back in the same order and under the same names they were written. The
 * response has no properties, so a single static Empty instance stands for every reply.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class MoveUpStripeEndpoint : Endpoint<MoveUpStripeRequest, MoveUpStripeResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveUp";

        protected override MoveUpStripeRequest CreateRequest(IDataPipeReader reader) => new MoveUpStripeRequest(reader);

        protected override MoveUpStripeResponse CreateResponse(IDataPipeReader reader) => new MoveUpStripeResponse(reader);
    }

    public class MoveUpStripeRequest : Request
    {
        public object ViewModel { get; private set; }
        public int Index { get; private set; }

        public MoveUpStripeRequest(object viewModel, int index)
        {

            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            // Index is kept as given; the constructor checks only that the view model is non-null.
            Index = index;
        }

        public MoveUpStripeRequest(IDataPipeReader reader)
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

    public class MoveUpStripeResponse : Response.Empty
    {
        private MoveUpStripeResponse() { }

        /// <summary>
        /// Used when the reply is rebuilt from the pipe; code that makes a reply uses Empty
        /// instead.
        /// </summary>
        public MoveUpStripeResponse(IDataPipeReader reader)
            : base(reader) { }

        public static MoveUpStripeResponse Empty { get; } = new MoveUpStripeResponse();
    }
}
