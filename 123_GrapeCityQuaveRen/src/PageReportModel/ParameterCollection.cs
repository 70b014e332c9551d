/*
 * Ordered collection of Parameter objects that any caller can create and that adds nothing to
 * Collection<T>.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='ParameterCollection']/*" />
	[Serializable]
	public sealed class ParameterCollection : Collection<Parameter>
	{
        public ParameterCollection() : base() { }
	}
}
