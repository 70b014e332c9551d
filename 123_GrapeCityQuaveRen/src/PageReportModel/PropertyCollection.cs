/*
 * Ordered collection of Property name-value pairs that any caller can create and that adds no
 * extra behavior.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='PropertyCollection']/*" />
	[Serializable]
	public sealed class PropertyCollection : Collection<Property>
	{
        public PropertyCollection() { }
	}
}
