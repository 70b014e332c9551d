/*
 * Memberless marker attribute that may be applied only to properties.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class PropertyMarkerAttribute : Attribute
	{
	}
}
