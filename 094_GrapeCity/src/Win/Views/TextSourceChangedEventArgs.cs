/*
 * Event data for a change in text content: the full old and new text, plus the changed range given
 * as start position, length in the old text, and the removed and inserted substrings. Its
 * properties match the ones TextChangedTracker exposes. Every property has a public setter with no
 * checks.
 */
using System;

namespace GrapeCity.Win.Views
{
    internal class TextSourceChangedEventArgs : EventArgs
    {
        private string _oldTextSource;

        private string _newTextSource;

        private int _changedPosition;

        private int _changedOffset;

        private string _changedOldText;

        private string _changedNewText;

        public string OldTextSource
        {
            get
            {
                return _oldTextSource;
            }
            set
            {
                _oldTextSource = value;
            }
        }

        public string NewTextSource
        {
            get
            {
                return _newTextSource;
            }
            set
            {
                _newTextSource = value;
            }
        }

        public int ChangedPosition
        {
            get
            {
                return _changedPosition;
            }
            set
            {
                _changedPosition = value;
            }
        }

        /// <summary>
        /// Nothing links ChangedPosition or ChangedOffset to the text values. Whoever fills the
        /// object must keep them consistent.
        /// </summary>
        public int ChangedOffset
        {
            get
            {
                return _changedOffset;
            }
            set
            {
                _changedOffset = value;
            }
        }

        public string ChangedOldText
        {
            get
            {
                return _changedOldText;
            }
            set
            {
                _changedOldText = value;
            }
        }

        public string ChangedNewText
        {
            get
            {
                return _changedNewText;
            }
            set
            {
                _changedNewText = value;
            }
        }
    }
}
