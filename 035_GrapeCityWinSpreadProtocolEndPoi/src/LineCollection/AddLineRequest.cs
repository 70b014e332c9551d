/*
 * Carries an object and a type string across the data pipe, writing and reading both under keys
 * taken from their property names.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection
{
    public class AddLineRequest : Request
    {
        /// <summary>
        /// Leaves both properties null.
        /// </summary>
        public AddLineRequest() { }
        
        public object ViewModel { get; private set; }
        public string Type { get; private set; }
        
        public AddLineRequest(object viewModel, string type)
        {
            // Only the object is checked for null; Type may be null and is written as it is.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }
        
        public AddLineRequest(IDataPipeReader reader) : base(reader) { }
        
        protected override void ReadProperties(IDataPipeReader reader)
        {
            // nameof makes each property name the pipe key, so renaming ViewModel or Type changes
            // the key on the wire.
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
