/*
 * Defines the endpoint that sends the stripe collection editor's OK click. The request holds only
 * the view model object. The reply is an empty response, so unlike the string collection editor's
 * OK click it carries no completion flag. Request serialization writes and reads the single
 * ViewModel entry.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection
{
    [Shared, ExportEndpoint]
    public class StripeCollectionOKClickEndpoint : Endpoint<StripeCollectionOKClickRequest, StripeCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor/StripeCollectionOKClick";

        protected override StripeCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new StripeCollectionOKClickRequest(reader);

        protected override StripeCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new StripeCollectionOKClickResponse(reader);
    }

    public class StripeCollectionOKClickRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// There is no parameterless constructor, so a request built in code always has a non-null
        /// view model.
        /// </summary>
        public StripeCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public StripeCollectionOKClickRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader) => ViewModel = reader.ReadObject(nameof(ViewModel));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject(nameof(ViewModel), ViewModel);
    }

    public class StripeCollectionOKClickResponse : Microsoft.DotNet.DesignTools.Protocol.Endpoints.Response.Empty
    {
        private StripeCollectionOKClickResponse() { }

        public StripeCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// One shared instance serves every reply, since the response carries no data.
        /// </summary>
        public static StripeCollectionOKClickResponse Empty { get; } = new StripeCollectionOKClickResponse();
    }
}
