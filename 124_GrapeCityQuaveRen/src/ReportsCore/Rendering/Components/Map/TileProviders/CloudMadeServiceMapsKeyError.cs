/*
 * Reports an invalid map-service key as a tile provider failure, with its message taken from the
 * resources.
 */
using System;

using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    class CloudMadeServiceMapsKeyError : TileProviderException
    {
        public CloudMadeServiceMapsKeyError() : base(
            String.Format(Resources.CloudMadeMapsKeyIsInvalid))
        {
        }
    }
}
