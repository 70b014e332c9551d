/*
 * Request for the protected-structure query. Its only payload is the view model object, which is
 * written under the property's own name.
 */
namespace GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection
{
    using System;
    using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

    public class GetIsProtectedStructureRequest : Request
    {
        /// <summary>
        /// The setter is private, so the value is set only through the checked constructor or
        /// through ReadProperties.
        /// </summary>
        public object ViewModel { get; private set; }

        public GetIsProtectedStructureRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// The body is empty, so on this path the view model comes only from ReadProperties.
        /// </summary>
        public GetIsProtectedStructureRequest(IDataPipeReader reader) : base(reader)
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
}
