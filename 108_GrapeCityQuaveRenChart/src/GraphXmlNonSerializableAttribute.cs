using System;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Attribute that is used for allow Graph XML serializer skip unsupported properties without throwing an exception.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class GraphXmlNonSerializableAttribute : Attribute
	{
	}
}
