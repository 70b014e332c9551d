/*
 * Ordered collection of QueryParameter objects whose constructor is internal, so only this
 * assembly creates instances.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='QueryParameterCollection']/*" />
	[Serializable]
	public sealed class QueryParameterCollection : Collection<QueryParameter>
	{
        internal QueryParameterCollection() : base() { }
	}
}
