/*
 * Marker attribute with no data, allowed only on classes, not inherited, and hidden from editor
 * completion lists.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class TypeDefinitionRequiredAttribute : Attribute
	{
		public TypeDefinitionRequiredAttribute()
		{
		}
	}
}
