/*
 * Holds one report's import settings for binding in a Windows UI, raising PropertyChanged when the
 * output format, banded list mode or DvChart choice changes. Changing the output format also
 * clears banded list mode when the format lacks the Page flag. Name and Import are plain
 * properties and raise no notification.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Imports.Win
{
    internal class Report : INotifyPropertyChanged
    {
        public string Name { get; set; }

        public bool Import { get; set; }

        private OutputFormats _outputFormat;

        public OutputFormats OutputFormat
        {
            get { return _outputFormat; }
            set
            {
                // Only real changes act, so setting the same format raises no events and leaves
                // banded list mode alone.
                if (_outputFormat != value)
                {
                    _outputFormat = value;
                    NotifyPropertyChanged(nameof(OutputFormat));
                    NotifyPropertyChanged(nameof(UseBandedListMode));
                    // Writes the backing field directly, after the events above were raised, so no
                    // separate UseBandedListMode event comes from this reset.
                    if (!UseBandedListModeEnabled)
                    {
                        _useBandedListMode = false;
                    }
                }
            }
        }

        private bool _useBandedListMode;

        public bool UseBandedListMode
        {
            get
            {
                return _useBandedListMode;
            }
            set
            {
                if (_useBandedListMode != value)
                {
                    _useBandedListMode = value;
                    NotifyPropertyChanged(nameof(UseBandedListMode));
                }
            }
        }

        /// <summary>
        /// Starts as true, so a new report uses DvChart until it is switched off.
        /// </summary>
        private bool _useDvChart = true;
        public bool UseDvChart
        {
            get { return _useDvChart; }
            set
            {
                if (_useDvChart != value)
                {
                    _useDvChart = value;
                    NotifyPropertyChanged(nameof(UseDvChart));
                }
            }
        }

        public bool UseBandedListModeEnabled
        {
            get
            {
                // Tests OutputFormats as bit flags: any format with the Page bit set enables
                // banded list mode, even when combined with other bits.
                return (OutputFormat & OutputFormats.Page) != 0;
            }
        }

        /// <summary>
        /// Property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property changed notification.
        /// </summary>
        /// <param name="p"> Name of changed property </param>
        private void NotifyPropertyChanged(string p)
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
        }

    }
}
