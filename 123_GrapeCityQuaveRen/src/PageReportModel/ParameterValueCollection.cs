/*
 * Ordered collection of ParameterValue objects that any caller can create and that adds nothing to
 * Collection<T>.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='ParameterValueCollection']/*" />
	[Serializable]
    public sealed class ParameterValueCollection : Collection<ParameterValue>
    {
        public ParameterValueCollection() : base() { }
    }
}
