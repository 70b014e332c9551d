using System;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Specifies that property is non-serializable into XML.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public sealed class GraphXmlNonSerializableAttribute : Attribute
	{
	}
}
