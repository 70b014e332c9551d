/*
 * Internal event data carrying an array of dates that handlers may replace through the settable
 * Dates property.
 */
using System;

namespace GrapeCity.Win.Calendar {
    internal class SelectionAddingEventArgs : EventArgs {
        private DateTime[] _dates;

        public SelectionAddingEventArgs(DateTime[] dates) {
            _dates = dates;
        }

        public DateTime[] Dates {
            get { return _dates; }
            set { _dates = value; }
        }
    }
}
