/*
 * Marker attribute with no properties; only its presence on a member carries meaning.
 */
using System;

namespace GrapeCity.QuaveRen.Rdl.Json
{
	internal sealed class KeepEmptyAttribute : Attribute
	{
		public KeepEmptyAttribute()
		{
		}
	}
}
