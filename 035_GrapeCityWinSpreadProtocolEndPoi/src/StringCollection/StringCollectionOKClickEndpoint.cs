/*
 * Defines the endpoint that sends the string collection editor's OK click to the other side and
 * reports whether it finished. The request pairs the view model with the edited Text, and both
 * must be non-null when the request is built in code. The response holds a single Completed flag.
 * Both messages are rebuilt from the data pipe through their reader constructors, and
 * ReadProperties reads the same names, in the same order, that WriteProperties writes.
 */
using GrapeCity.Win.Spread.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection
{
    [Shared, ExportEndpoint]
    public class StringCollectionOKClickEndpoint : Endpoint<StringCollectionOKClickRequest, StringCollectionOKClickResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.StringCollectionEditor/StringCollectionOKClick";

        protected override StringCollectionOKClickRequest CreateRequest(IDataPipeReader reader) => new StringCollectionOKClickRequest(reader);

        protected override StringCollectionOKClickResponse CreateResponse(IDataPipeReader reader) => new StringCollectionOKClickResponse(reader);
    }

    public class StringCollectionOKClickRequest : Request
    {
        public object ViewModel
        {
            get;
            private set;
        }

        public string Text
        {
            get;
            private set;
        }

        public StringCollectionOKClickRequest(object viewModel, string text)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Text = text ?? throw new ArgumentNullException(nameof(Text));
        }

        public StringCollectionOKClickRequest(IDataPipeReader reader)
            : base(reader)
        {
        }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
            Text = reader.ReadString(nameof(Text));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
            writer.Write(nameof(Text), Text);
        }
    }

    public class StringCollectionOKClickResponse : Response
    {
        public bool Completed
        {
            get;
            private set;
        }

        /// <summary>
        /// This constructor is private, so code outside the class can only get a response through
        /// the flag constructor or the reader constructor.
        /// </summary>
        private StringCollectionOKClickResponse()
        {
        }

        public StringCollectionOKClickResponse(bool completed) => Completed = completed;

        public StringCollectionOKClickResponse(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// A missing Completed entry reads back as false, which matches the writer skipping false
        /// values. Only a true flag puts anything on the pipe, so the two methods must stay paired.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader) => Completed = reader.ReadBooleanOrFalse(nameof(Completed));

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteIfNotFalse(nameof(Completed), Completed);
    }
}
