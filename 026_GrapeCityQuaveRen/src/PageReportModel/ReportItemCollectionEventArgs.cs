/*
 * Immutable event data for ItemAdded and ItemRemoved: the affected item and the index it had at
 * that change.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;

    public class ReportItemCollectionEventArgs : EventArgs
    {
        private readonly ReportItem _value;
        private readonly int _index;
        public ReportItemCollectionEventArgs(int index, ReportItem value)
        {
            _value = value;
            _index = index;
        }

        public ReportItem Value => _value;

        public int Index => _index;
    }
}
