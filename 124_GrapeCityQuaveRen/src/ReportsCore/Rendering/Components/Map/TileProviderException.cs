/*
 * Exception subtype that carries only a message, so callers can catch this failure apart from
 * other ApplicationExceptions.
 */
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    internal class TileProviderException: ApplicationException
    {
        public TileProviderException(string message) : base(message)
        {
        }
    }
}
