/*
 * Declares the designer protocol endpoint that carries an add-item call for the spread chart
 * collection editor, together with its request message. The endpoint's Name is the key both sides
 * use to route the call, and CreateRequest and CreateResponse rebuild the messages from the data
 * pipe. A request carries the editor's view model object and a type string, which are written and
 * read under matching names.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection
{
    [Shared, ExportEndpoint]
    public class AddSpreadChartEndpoint : Endpoint<AddSpreadChartRequest, AddSpreadChartResponse>
    {
        public override string Name => "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/AddItem";

        protected override AddSpreadChartRequest CreateRequest(IDataPipeReader reader) => new AddSpreadChartRequest(reader);

        protected override AddSpreadChartResponse CreateResponse(IDataPipeReader reader) => new AddSpreadChartResponse(reader);
    }

    public class AddSpreadChartRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        public string Type { get; private set; }

        /// <summary>
        /// The view model must not be null, but type is stored as given, null included.
        /// </summary>
        public AddSpreadChartRequest(object viewModel, string type)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddSpreadChartRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Type = reader.ReadString(nameof(Type));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Type), Type);
        }
    }
}
