using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using GrapeCity.Win.Views.CalendarView;
using HolidayStyle = GrapeCity.Win.Spread.InputMan.CellType.HolidayStyle;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Contains a list of CalendarNote instances of the Calendar control.
    /// </summary>
    public class CalendarNoteCollection : ICollection, IEnumerable<CalendarNoteItem>
    {
        #region Fields

        private Dictionary<DateTime, List<CalendarNote>> _notesInDate = null;
        private Dictionary<string, List<CalendarNote>> _notesInHolidayStyle = null;
        private CalendarData _calendarData = null;

        #endregion

        #region Events
        internal event CollectionChangeEventHandler CollectionChanged;
        #endregion

        #region Constructor

        internal CalendarNoteCollection(CalendarData calendarData)
        {
            _notesInDate = new Dictionary<DateTime, List<CalendarNote>>();
            _notesInHolidayStyle = new Dictionary<string, List<CalendarNote>>();
            _calendarData = calendarData;
            // The field and the property both hold the same CalendarData. Key lookups and
            // enumeration read only the field, so setting the property later does not change them.
            this.CalendarData = calendarData;
        }

        #endregion

        #region Internal Methods∥Properties

        /// <summary>
        /// Retrieves the notes from list of the specified date.
        /// </summary>
        /// <param name="date">Specifies the date for retrieving the notes.</param>
        /// <returns>A collection of CalendarNote objects which are in the specified date.</returns>
        public IList<CalendarNote> this[DateTime date]
        {
            get
            {
                // Returns null, not an empty list, for a date with no entry. A date whose notes
                // were all removed one at a time keeps its empty list and returns that instead.
                if(_notesInDate.ContainsKey(date.Date))
                {
                    // The read-only wrapper stops callers from adding or removing notes without
                    // the event hooks, but it shows later changes to the stored list.
                    return _notesInDate[date.Date].AsReadOnly();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Retrieves the notes from list of the specified HolidayStyle object.
        /// </summary>
        /// <param name="style">Specifies the HolidayStyle object for retrieving the notes.</param>
        /// <returns>A collection of CalendarNote objects which are in the specified HolidayStyle.</returns>
        public IList<CalendarNote> this[HolidayStyle style]
        {
            get
            {
                string key = GetHolidayStyleKey(style);
                // An unknown style gives a null key; the string indexer's ContainsKey then throws
                // ArgumentNullException rather than returning null.
                return this[key];
            }
        }

        /// <summary>
        /// Retrieves the notes from list of the specified HolidayStyle object.
        /// </summary>
        /// <param name="holidayStyleKey">Specifies the HolidayStyle key for retrieving the notes.</param>
        /// <returns>A collection of CalendarNote objects which are in the specified HolidayStyle.</returns>
        public IList<CalendarNote> this[string holidayStyleKey]
        {
            get
            {
                if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
                {
                    return _notesInHolidayStyle[holidayStyleKey].AsReadOnly();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets or sets the CalendarData object which is bound to this collection.
        /// </summary>
        internal CalendarData CalendarData
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the date's note to the list.
        /// </summary>
        /// <param name="date">Specifies the date that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        public void Add(DateTime date, CalendarNote note)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            // Keys are cut to midnight with date.Date, so any time of day on the same day lands in
            // the same list. Every lookup must cut the same way.
            if(_notesInDate.ContainsKey(date.Date))
            {
                _notesInDate[date.Date].Add(note);
            }
            else
            {
                _notesInDate.Add(date.Date, new List<CalendarNote>() { note });
            }

            // Adding the same note twice, or under two keys, subscribes the handler twice, so one
            // property change raises CollectionChanged twice. A single Remove drops only one
            // subscription.
            note.PropertyChanged += new PropertyChangedEventHandler(NotePropertyChanged);
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// Adds the holiday style's note to the collection.
        /// </summary>
        /// <param name="holidayStyle">Specifies the holiday style that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        /// <param name="showHolidayName">True to display the holiday name; otherwise, false.</param>
        public void Add(HolidayStyle holidayStyle, CalendarNote note, bool showHolidayName)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            if(holidayStyle == null)
            {
                throw new ArgumentNullException("holidayStyle");
            }

            string styleKey = GetHolidayStyleKey(holidayStyle);
            if(String.IsNullOrEmpty(styleKey))
            {
                throw new ArgumentException(SR.GetString("Exception.CalendarNoteCollection.InvalidHolidayStyle"), "holidayStyle");
            }

            Add(styleKey, note, showHolidayName);
        }

        /// <summary>
        /// Adds the holiday style's note to the collection.
        /// </summary>
        /// <param name="holidayStyleKey">Specifies the holiday style key that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        /// <param name="showHolidayName">True to display the holiday name; otherwise, false.</param>
        public void Add(string holidayStyleKey, CalendarNote note, bool showHolidayName)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                throw new ArgumentNullException("holidayStyleKey");
            }

            // The flag is stored on the note itself, so putting the same note under a second style
            // with a different flag changes how it shows under the first style too.
            note.ShowHolidayName = showHolidayName;
            if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
            {
                _notesInHolidayStyle[holidayStyleKey].Add(note);
            }
            else
            {
                _notesInHolidayStyle.Add(holidayStyleKey, new List<CalendarNote>() { note });
            }

            note.PropertyChanged += new PropertyChangedEventHandler(NotePropertyChanged);
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// Adds notes to the list.
        /// </summary>
        /// <param name="date">Specifies the date that the notes assigns to.</param>
        /// <param name="notes">Specifies the CalendarNote objects. This can't be null.</param>
        public void AddRange(DateTime date, CalendarNote[] notes)
        {
            if(notes == null)
            {
                throw new ArgumentNullException("notes");
            }

            // An empty array changes nothing and raises no event, so no date entry is made for it.
            if(notes.Length > 0)
            {
                List<CalendarNote> tempNoteList;
                if(_notesInDate.ContainsKey(date.Date))
                {
                    tempNoteList = _notesInDate[date.Date];
                }
                else
                {
                    tempNoteList = new List<CalendarNote>();
                    _notesInDate.Add(date.Date, tempNoteList);
                }

                // Null items in the array are not checked; a null item is added to the list before
                // the subscription line throws, so the notes before it stay added without a
                // redraw.
                foreach(CalendarNote item in notes)
                {
                    tempNoteList.Add(item);
                    item.PropertyChanged += new PropertyChangedEventHandler(NotePropertyChanged);
                }

                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
        }

        /// <summary>
        /// Adds notes to the list.
        /// </summary>
        /// <param name="holidayStyle">Specifies the holiday style that the note assigns to.</param>
        /// <param name="notes">Specifies the CalendarNote objects. This can't be null.</param>
        /// <param name="showHolidayName">True to display the holiday name; otherwise, false.</param>
        public void AddRange(HolidayStyle holidayStyle, CalendarNote[] notes, bool showHolidayName)
        {
            if(notes == null)
            {
                throw new ArgumentNullException("notes");
            }

            if(holidayStyle == null)
            {
                throw new ArgumentNullException("holidayStyle");
            }

            string styleKey = GetHolidayStyleKey(holidayStyle);
            if(String.IsNullOrEmpty(styleKey))
            {
                throw new ArgumentException(SR.GetString("Exception.CalendarNoteCollection.InvalidHolidayStyle"), "holidayStyle");
            }

            AddRange(styleKey, notes, showHolidayName);
        }

        /// <summary>
        /// Adds notes to the list.
        /// </summary>
        /// <param name="holidayStyleKey">Specifies the holiday style key that the note assigns to.</param>
        /// <param name="notes">Specifies the CalendarNote objects. This can't be null.</param>
        /// <param name="showHolidayName">True to display the holiday name; otherwise, false.</param>
        public void AddRange(string holidayStyleKey, CalendarNote[] notes, bool showHolidayName)
        {
            if(notes == null)
            {
                throw new ArgumentNullException("notes");
            }

            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                throw new ArgumentNullException("holidayStyleKey");
            }

            // An empty array makes no key entry and raises no event.
            if(notes.Length > 0)
            {
                if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
                {
                    IList<CalendarNote> list = _notesInHolidayStyle[holidayStyleKey];
                    foreach(CalendarNote item in notes)
                    {
                        item.ShowHolidayName = showHolidayName;
                        list.Add(item);
                        item.PropertyChanged += new PropertyChangedEventHandler(NotePropertyChanged);
                    }
                }
                else
                {
                    List<CalendarNote> list = new List<CalendarNote>();
                    foreach(CalendarNote item in notes)
                    {
                        item.ShowHolidayName = showHolidayName;
                        list.Add(item);
                        item.PropertyChanged += new PropertyChangedEventHandler(NotePropertyChanged);
                    }

                    // For a new key the dictionary entry is added only after every note is
                    // processed, so a failure partway through leaves no new key behind.
                    _notesInHolidayStyle.Add(holidayStyleKey, list);
                }

                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
        }

        /// <summary>
        /// Removes the date's note from the list.
        /// </summary>
        /// <param name="date">Specifies the date that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        /// <returns>
        /// True if the note has been successfully removed from the list; otherwise, false.
        /// </returns>
        public bool Remove(DateTime date, CalendarNote note)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            if(_notesInDate.ContainsKey(date.Date))
            {
                IList<CalendarNote> list = _notesInDate[date.Date];
                // The handler is detached before the list is searched, so a note that is not in
                // this date's list still loses its subscription. The same note stored under
                // another date or style then stops raising redraws.
                note.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                bool result = list.Remove(note);

                // A redraw is raised whenever the date exists, even if the note was not found and
                // result is false.
                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));

                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes the holiday style's note from the list.
        /// </summary>
        /// <param name="holidayStyle">Specifies the holiday style that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        /// <returns>True if the note has been successfully removed from the list; otherwise, false.</returns>
        public bool Remove(HolidayStyle holidayStyle, CalendarNote note)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            if(holidayStyle == null)
            {
                throw new ArgumentNullException("holidayStyle");
            }

            string styleKey = GetHolidayStyleKey(holidayStyle);
            if(String.IsNullOrEmpty(styleKey))
            {
                throw new ArgumentException(SR.GetString("Exception.CalendarNoteCollection.InvalidHolidayStyle"), "holidayStyle");
            }

            return Remove(styleKey, note);
        }

        /// <summary>
        /// Removes the holiday style's note from the list.
        /// </summary>
        /// <param name="holidayStyleKey">Specifies the holiday style key that the note assigns to.</param>
        /// <param name="note">Specifies the note. This can't be null.</param>
        /// <returns>True if the note has been successfully removed from the list; otherwise, false.</returns>
        public bool Remove(string holidayStyleKey, CalendarNote note)
        {
            if(note == null)
            {
                throw new ArgumentNullException("note");
            }

            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                throw new ArgumentNullException("holidayStyleKey");
            }

            if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
            {
                IList<CalendarNote> list = _notesInHolidayStyle[holidayStyleKey];
                note.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                // As with the date overload, the handler is detached and a redraw raised whether
                // or not the note was in the list.
                bool result = list.Remove(note);

                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));

                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes all date's notes from the list.
        /// </summary>
        /// <param name="date">Specifies the date that the notes assign to.</param>
        public void RemoveRange(DateTime date)
        {
            if(_notesInDate.ContainsKey(date.Date))
            {
                IList<CalendarNote> list = _notesInDate[date.Date];
                // Handlers are detached before the list is cleared, because afterwards the notes
                // can no longer be reached to unsubscribe.
                foreach(CalendarNote item in list)
                {
                    item.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                }
                list.Clear();
                // The key is removed as well as cleared, so the date indexer returns null
                // afterwards.
                _notesInDate.Remove(date.Date);

                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
        }

        /// <summary>
        /// Removes all holiday style's notes from the list.
        /// </summary>
        /// <param name="holidayStyle">Specifies the holiday style that the notes assign to.</param>
        public void RemoveRange(HolidayStyle holidayStyle)
        {
            if(holidayStyle == null)
            {
                throw new ArgumentNullException("holidayStyle");
            }

            string styleKey = GetHolidayStyleKey(holidayStyle);
            if(String.IsNullOrEmpty(styleKey))
            {
                throw new ArgumentException(SR.GetString("Exception.CalendarNoteCollection.InvalidHolidayStyle"), "holidayStyle");
            }

            RemoveRange(styleKey);
        }

        /// <summary>
        /// Removes all holiday style's notes from the list.
        /// </summary>
        /// <param name="holidayStyleKey">Specifies the holiday style key that the notes assign to.</param>
        public void RemoveRange(string holidayStyleKey)
        {
            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                throw new ArgumentNullException("holidayStyleKey");
            }

            if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
            {
                IList<CalendarNote> list = _notesInHolidayStyle[holidayStyleKey];
                foreach(CalendarNote item in list)
                {
                    item.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                }
                list.Clear();
                _notesInHolidayStyle.Remove(holidayStyleKey);

                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
        }

        #endregion

        #region Private Methods

        private string GetHolidayStyleKey(HolidayStyle style)
        {
            // Styles are matched by reference, not by value, so an equal but separate HolidayStyle
            // instance yields null. The first key found wins if one style is stored under two
            // keys.
            foreach(DictionaryEntry de in _calendarData.HolidayStyles)
            {
                if(de.Value == style)
                {
                    return de.Key as string;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty list, never null, for an empty key, a key with no notes, or a date that
        /// no holiday in the style covers.
        /// </summary>
        internal IList<NoteData> GetNotesDataFromHolidayStyle(DateTime date, string holidayStyleKey)
        {
            List<NoteData> list = new List<NoteData>();
            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                return list;
            }

            if(_notesInHolidayStyle.ContainsKey(holidayStyleKey) == false)
            {
                return list;
            }

            // The key is known to be in _notesInHolidayStyle but not checked against
            // HolidayStyles, so this lookup relies on the calendar still holding that key.
            HolidayStyle holidayStyle = _calendarData.HolidayStyles[holidayStyleKey];
            // Only the first holiday in the style that falls on the date supplies the name. The
            // break means a date matched by two holidays still gets each note once, not once per
            // holiday.
            foreach(IHoliday holiday in holidayStyle.Holidays)
            {
                DayType dayType = holiday.TypeofDay(date);
                if(dayType != DayType.None)
                {
                    List<CalendarNote> notesInHolidayStyle = _notesInHolidayStyle[holidayStyleKey];
                    if(notesInHolidayStyle.Count > 0)
                    {
                        GetHolidayNote(holidayStyle, list, holiday, notesInHolidayStyle);
                    }
                    break;
                }
            }

            return list;
        }

        /// <summary>
        /// Unlike GetNotesDataFromHolidayStyle, this does not test whether the holiday applies to
        /// any date; the caller picks the holiday directly.
        /// </summary>
        internal IList<NoteData> GetOverrideNotesDataFromHolidayStyle(HolidayStyle holidayStyle, IHoliday holiday)
        {
            List<NoteData> list = new List<NoteData>();
            if(holidayStyle == null || holiday == null)
            {
                return list;
            }

            string holidayStyleKey = GetHolidayStyleKey(holidayStyle);
            if(String.IsNullOrEmpty(holidayStyleKey))
            {
                return list;
            }

            if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
            {
                List<CalendarNote> notesInHolidayStyle = _notesInHolidayStyle[holidayStyleKey];
                GetHolidayNote(holidayStyle, list, holiday, notesInHolidayStyle);
            }

            return list;
        }

        private static void GetHolidayNote(HolidayStyle holidayStyle, List<NoteData> list, IHoliday holiday, IList<CalendarNote> notes)
        {
            foreach(CalendarNote note in notes)
            {
                // Each call builds new NoteData objects; the caller gets a fresh list and can
                // change it without touching the stored notes.
                NoteData d = new NoteData() { Note = note, IsHolidayNote = true, HolidayStyle = holidayStyle };
                // A holiday with an empty or null name falls back to the note's own text even when
                // ShowHolidayName is set.
                if(note.ShowHolidayName && !String.IsNullOrEmpty(holiday.Name))
                {
                    d.Text = holiday.Name;
                }
                else
                {
                    d.Text = note.Text;
                }
                list.Add(d);
            }
        }

        private void NotePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        internal virtual void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            if(this.CollectionChanged != null) this.CollectionChanged(this, e);
        }

        #endregion

        #region IEnumerable<CalendarNoteItem> メンバ

        /// <summary>
        /// Returns an enumerator that iterates notes associated with CalendarData.
        /// </summary>
        /// <returns>An enumerator that iterates notes associated with CalendarData.</returns>
        public IEnumerator<CalendarNoteItem> GetEnumerator()
        {
            foreach(KeyValuePair<DateTime, List<CalendarNote>> kvp in _notesInDate)
            {
                // Date notes come first in dictionary order, then holiday notes in the order of
                // the calendar's holiday style keys. A holiday key that is no longer in
                // CalendarData.HolidayStyles is skipped here, although its notes stay stored and
                // still count.
                IList<CalendarNote> tempNoteList = kvp.Value;
                if(tempNoteList != null && tempNoteList.Count > 0)
                {
                    foreach(CalendarNote note in tempNoteList)
                    {
                        yield return new CalendarNoteItem(kvp.Key, note, note.ShowHolidayName);
                    }
                }
            }
            // Iterating the calendar's style keys rather than _notesInHolidayStyle ties the
            // holiday part of the order to the calendar's own style list.
            foreach(string holidayStyleKey in _calendarData.HolidayStyles.Keys)
            {
                if(_notesInHolidayStyle.ContainsKey(holidayStyleKey))
                {
                    IList<CalendarNote> tempNoteList = _notesInHolidayStyle[holidayStyleKey];
                    if(tempNoteList != null && tempNoteList.Count > 0)
                    {
                        foreach(CalendarNote note in tempNoteList)
                        {
                            yield return new CalendarNoteItem(holidayStyleKey, note, note.ShowHolidayName);
                        }
                    }
                }
            }
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection Methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Add(CalendarNoteItem item)
        {
            // The key's runtime type picks the overload: DateTime for a date, HolidayStyle or
            // string for a holiday style. For holiday keys the note's current ShowHolidayName is
            // passed, so the flag is kept as it is.
            if(item == null || item.Key == null)
            {
                throw new ArgumentNullException();
            }

            if(item.Key is DateTime)
            {
                this.Add((DateTime)item.Key, item.Note);
            }
            else if(item.Key is HolidayStyle)
            {
                this.Add(item.Key as HolidayStyle, item.Note, item.Note.ShowHolidayName);
            }
            else if(item.Key is string)
            {
                this.Add(item.Key as string, item.Note, item.Note.ShowHolidayName);
            }
            else
            {
                throw new ArgumentException();
            }

        }

        public void Clear()
        {
            foreach(DateTime key in _notesInDate.Keys)
            {
                // Keys are already stored as dates, so key.Date returns the same key.
                IList<CalendarNote> list = _notesInDate[key.Date];
                if(list != null)
                {
                    foreach(CalendarNote note in list)
                    {
                        note.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                    }
                }
                list.Clear();
            }

            foreach(string holidayStyleKey in _notesInHolidayStyle.Keys)
            {
                IList<CalendarNote> list = _notesInHolidayStyle[holidayStyleKey];
                if(list != null)
                {
                    foreach(CalendarNote note in list)
                    {
                        note.PropertyChanged -= new PropertyChangedEventHandler(NotePropertyChanged);
                    }
                }
                list.Clear();
            }

            // The dictionaries are cleared only after the key loops end, because changing a
            // Dictionary while enumerating its Keys throws.
            _notesInDate.Clear();
            _notesInHolidayStyle.Clear();

            // Clear reports Remove, while every other change reports Refresh. Listeners that check
            // Action see the difference.
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, null));
        }

        int ICollection.Count
        {
            get
            {
                // The count covers every stored note, including holiday notes whose key is missing
                // from HolidayStyles. It can therefore be larger than what GetEnumerator yields,
                // and CopyTo sizing by it can leave slots unused.
                int count = 0;
                foreach(KeyValuePair<DateTime, List<CalendarNote>> kvp in _notesInDate)
                {
                    count += kvp.Value.Count;
                }
                foreach(KeyValuePair<string, List<CalendarNote>> kvp in _notesInHolidayStyle)
                {
                    count += kvp.Value.Count;
                }

                return count;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            if(array == null)
            {
                throw new ArgumentNullException("array");
            }

            CalendarNoteItem[] itemArray = array as CalendarNoteItem[];
            if(itemArray == null)
            {
                throw new ArgumentException();
            }

            if(index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Space in the target array is not checked first; a short array throws
            // IndexOutOfRangeException after some items are already written.
            foreach(CalendarNoteItem item in this)
            {
                itemArray[index] = item;
                index++;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                // The collection itself serves as the lock object; no locking is done here.
                return this;
            }
        }

        #endregion
    }
}
