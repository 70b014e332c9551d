/*
 * Request for the light add call, carrying a view-model object and a Type string, both written to
 * the data pipe by name. Only ViewModel is checked for null in the constructor; Type is stored as
 * given, so a null or empty string goes out unchanged.
 */
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection
{
    public class AddLightRequest : Request
    {
        public Object ViewModel { get; private set; }
        public String Type { get; private set; }

        public AddLightRequest()
        {
        }

        public AddLightRequest(Object viewModel, String type)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Type = type;
        }

        public AddLightRequest(IDataPipeReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Reads fields in the same order WriteProperties writes them, ViewModel then Type.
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
