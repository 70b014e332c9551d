/*
 * Carries one view model object over the data pipe for the bevel add-item call, built either from
 * a caller's value or from a reader.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection
{
    public class AddBevelRequest : Request
    {
        public object ViewModel { get; private set; }

        public AddBevelRequest(object viewModel)
        {
            // Null is refused only on this path; ReadProperties assigns the result of ReadObject
            // without a check.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public AddBevelRequest(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
}
