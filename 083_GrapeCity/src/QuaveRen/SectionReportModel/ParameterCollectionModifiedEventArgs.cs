/*
 * Carries one flag, set at construction, telling whether a collection change involved
 * query-created parameters.
 */
using System;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    public class ParameterCollectionModifiedEventArgs : EventArgs
    {
        readonly bool _queryCreatedModified;
        public ParameterCollectionModifiedEventArgs(bool queryCreatedModified) => _queryCreatedModified = queryCreatedModified;
        public bool QueryCreatedModified => _queryCreatedModified;
    }
}
