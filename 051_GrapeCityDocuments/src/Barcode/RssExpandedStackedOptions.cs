/*
 * Holds the row count for stacked expanded RSS symbols, which defaults to 2 and is limited to 1
 * through 11. The string form is "RowCount=N", written only when the count is not the default.
 * ApplyToEngine copies the count to the engine's RSSRowCount.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
    public class RssExpandedStackedOptions : BarCodeOptionsBase
    {
        private const int DEFRSSROWCOUNT = 2;
        private int _rss_row = DEFRSSROWCOUNT;

        public RssExpandedStackedOptions()
        {
        }

        public RssExpandedStackedOptions(string str) : this()
        {
            if (String.IsNullOrEmpty(str))
                return;
            foreach (string f in str.Split(new[] { ',' }))
            {
                // The prefix is matched case-insensitively. The value goes through the RowCount
                // setter, so a count outside 1 through 11 throws here just as it does when
                // assigned directly.
                if (f.Length > 9 && f.Substring(0, 9).ToLower() == "rowcount=")
                    RowCount = Int32.Parse(f.Substring(9));
            }
        }

        /// <summary>
        /// Returns true only when the row count differs from 2.
        /// </summary>
        public bool ShouldSerialize()
        {
            return _rss_row != DEFRSSROWCOUNT;
        }

        /// <summary>
        /// Writes the default directly, so no change notification is raised.
        /// </summary>
        public void Reset()
        {
            _rss_row = DEFRSSROWCOUNT;
        }

        public override string ToString()
        {
            if (RowCount != DEFRSSROWCOUNT)
                return String.Concat("RowCount=", RowCount.ToString());
            return "";
        }

        [DefaultValue(DEFRSSROWCOUNT)]
        public int RowCount
        {
            get { return _rss_row; }
            set
            {
                if (_rss_row != value)
                {
                    // Checked only when the value changes, which means re-assigning the current
                    // count never throws.
                    if (value < 1 || value > 11)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.RSSExpandedStackedCount);
                    _rss_row = value;
                    NotifyChangeValue();
                }
            }
        }

        public override object Clone()
        {
            var options = new RssExpandedStackedOptions();
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// A source of another type, or null, is ignored. The count is copied without the range
        /// check, then a notification is raised.
        /// </summary>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            var opt = source as RssExpandedStackedOptions;
            if (opt == null)
                return;
            _rss_row = opt._rss_row;
            NotifyChangeValue();
        }

        internal override void ApplyToEngine(BarEngine a)
        {
            if (a == null)
                return;
            a.RSSRowCount = RowCount;
        }
    }
}
