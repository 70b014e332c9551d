/*
 * Defines the request and response for the OK action of a named-style collection editor. The
 * request carries only the view-model object, written and read under the name ViewModel. The
 * response derives from Response.Empty, has no fields, and exposes a single static Empty instance.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using System;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection
{
	
    public class NamedStyleCollectionOKClickRequest : Request
    {
        public object ViewModel { get; private set; }
		
        public NamedStyleCollectionOKClickRequest(object viewModel)
        {
            // Null is refused here; the reader constructor stores whatever ReadObject returns.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public NamedStyleCollectionOKClickRequest(IDataPipeReader reader) : base(reader) { }
		
        protected override void ReadProperties(IDataPipeReader reader)
        {
            ViewModel = reader.ReadObject(nameof(ViewModel));
        }
		
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ViewModel), ViewModel);
        }
    }
	
    public class NamedStyleCollectionOKClickResponse : Response.Empty
    {
        /// <summary>
        /// Private, so code outside the class gets an instance from Empty or the reader
        /// constructor.
        /// </summary>
        private NamedStyleCollectionOKClickResponse() : base() { }
		
        public static NamedStyleCollectionOKClickResponse Empty { get; } = new NamedStyleCollectionOKClickResponse();

        public NamedStyleCollectionOKClickResponse(IDataPipeReader reader) : base(reader) { }
    }
}
