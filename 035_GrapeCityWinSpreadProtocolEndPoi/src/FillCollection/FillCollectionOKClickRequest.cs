/*
 * Sends just the view model when OK is clicked in the fill collection editor. Unlike the other
 * fill requests, it has no parameterless constructor, so it is built either from a non-null view
 * model or from a reader.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection
{
    public class FillCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }

        public FillCollectionOKClickRequest(object viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public FillCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Matches WriteProperties, which writes one ViewModel field.
        /// </summary>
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
