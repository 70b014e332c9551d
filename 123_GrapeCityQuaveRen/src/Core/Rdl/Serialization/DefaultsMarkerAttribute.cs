/*
 * Declares an empty, sealed attribute whose only meaning is its presence.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class DefaultsMarkerAttribute : Attribute
    {
        /// <summary>
        /// Takes no arguments, so it is applied without any values.
        /// </summary>
        public DefaultsMarkerAttribute()
        {
        }
    }
}
