/*
 * Event data holding a start date and an end date, fixed at construction and exposed read-only.
 */
using System;

namespace GrapeCity.Win.Calendar{
    public class ScrolledEventArgs : EventArgs{
        private DateTime _endDate;
        private DateTime _startDate;
        
        public 
            ScrolledEventArgs(DateTime start, DateTime end) {
            _startDate = start;
            _endDate = end;
        }

        public DateTime EndDate{
            get { return _endDate; }
        }

        public DateTime StartDate{
            get { return _startDate; }
        }
    }
}
