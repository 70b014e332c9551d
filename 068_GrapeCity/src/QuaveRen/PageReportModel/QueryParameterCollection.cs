/*
 * A list of QueryParameter items. Its internal constructor limits creation to this assembly.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public sealed class QueryParameterCollection : Collection<QueryParameter>
    {
        internal QueryParameterCollection()
        {
        }
    }
}
