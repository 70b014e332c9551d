/*
 * Carries the view model and a type string that add a fill item across the data pipe. The value
 * constructor serves the sending side and the reader constructor serves the receiving side.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class AddFillRequest : Request
    {
        public object ViewModel { get; private set; }

        public string Type { get; private set; }

        public AddFillRequest() { }

        /// <summary>
        /// A null view model throws ArgumentNullException, but a null type is accepted and stored.
        /// </summary>
        public AddFillRequest(object viewModel, string type)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddFillRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the fields in the order WriteProperties writes them, view model first and then
        /// type, so change both together when adding a field.
        /// </summary>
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
