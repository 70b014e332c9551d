using System;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    /// <summary>
    /// TileProviderException is thrown when a network or data error occurs. 
    /// </summary>
    internal class TileProviderException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the TileProviderException class.
        /// </summary>
        public TileProviderException(string message)
            : base(message) {}
    }
}


namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    /// <summary>
    /// Specified exception contains instruction for fixing such situation.
    /// </summary>
    internal class BingServiceMapsKeyError : TileProviderException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BingServiceMapsKeyError() : base(DdrResources.GetString(DdrResources.ResourceKey.BingMapsKeyIsInvalid, "12")) {}
    }

    /// <summary>
    /// Specified exception contains instruction for fixing such situation.
    /// </summary>
    internal class CloudMadeServiceMapsKeyError : TileProviderException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CloudMadeServiceMapsKeyError() : base(DdrResources.GetString(DdrResources.ResourceKey.CloudMadeMapsKeyIsInvalid, "12")) {}
    }
}
