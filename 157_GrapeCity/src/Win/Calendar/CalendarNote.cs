using System;
using System.ComponentModel;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// A note shown on a calendar day: its text, and whether a holiday's name is shown in its place when the note belongs
    /// to a holiday style. Tells its collection of changes through PropertyChanged. Written from its callers
    /// (CalendarNoteCollection, CalendarNoteItem, the click and draw event arguments).
    /// </summary>
    [Serializable]
    public class CalendarNote : INotifyPropertyChanged
    {
        private string _text = string.Empty;
        private bool _showHolidayName;

        public CalendarNote()
        {
        }

        public CalendarNote(string text)
        {
            _text = text ?? string.Empty;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text != value)
                {
                    _text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        public bool ShowHolidayName
        {
            get { return _showHolidayName; }
            set
            {
                if (_showHolidayName != value)
                {
                    _showHolidayName = value;
                    OnPropertyChanged("ShowHolidayName");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
