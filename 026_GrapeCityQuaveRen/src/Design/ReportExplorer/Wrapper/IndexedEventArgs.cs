/*
 * Event data carrying the position of an added or removed section or control.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
    internal class IndexedEventArgs : EventArgs
    {
        public IndexedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }
}
