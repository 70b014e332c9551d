/*
 * Keeps the ordered list of MonthData panes for the calendar, along with the display and selection
 * settings that act on them. Most setters do nothing when the value is unchanged. A
 * layout-affecting change calls Owner.RefreshLayout, and a paint-only change repaints the view's
 * client area, but only while the owner is attached. The adding handlers filter each batch of
 * selection dates by MinDate, MaxDate and AllowSelection, and the changed handlers repaint the day
 * cells involved. The private update methods recompute the first visible year and month, write
 * consecutive months into every pane, and push the scroll bar range from
 * GenerateInformationForScrollBar.
 */
namespace GrapeCity.Win.Views {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Globalization;

  using GrapeCity.Win.Calendar;
  using GrapeCity.Win.Common;

  using DataInfo = GrapeCity.Win.Views.CalendarView.CalendarData;
  using DataInfoMonthDataCollection = GrapeCity.Win.Views.CalendarView.CalendarData.MonthDataCollection;
  using DataInfoMonthData = GrapeCity.Win.Views.CalendarView.CalendarData.MonthDataCollection.MonthData;
  using LayoutNCache = GrapeCity.Win.Views.CalendarView.CalendarLayoutNCache;
  using ViewInfo = GrapeCity.Win.Views.CalendarView.CalendarViewInfo;
  using ViewDataInfo = GrapeCity.Win.Views.CalendarView.CalendarViewInfo.CalendarViewDataInfo;
  using ViewDataInfoMonthDataCollection = GrapeCity.Win.Views.CalendarView.CalendarViewInfo.CalendarViewDataInfo.CalendarViewDataInfoMonthDataCollection;
  using ViewDataInfoMonthData = GrapeCity.Win.Views.CalendarView.CalendarViewInfo.CalendarViewDataInfo.CalendarViewDataInfoMonthDataCollection.CalendarViewDataInfoMonthData;

  #region CalendarView

  internal partial class CalendarView : BaseView {
    #region CalendarData

    internal partial class CalendarData : BaseViewData {
      #region MonthDataCollection
      internal partial class MonthDataCollection : CollectionBase {
        #region Public Properties

        /// <summary>
        /// Besides repainting, a change re-runs UpdateFocusDate on the current FocusDate, because
        /// ShowTrailing decides whether IndexOf(DateTime) can match trailing days of neighbouring
        /// months.
        /// </summary>
        public  bool                                    ShowTrailing {
          get { return _showTrailing; }
          set {
            if (value != _showTrailing) {
              _showTrailing = value;
              if (Owner.IsAttached) {
                CalendarView calendarView = Owner.View as CalendarView;
                if (calendarView != null)
                  calendarView.UpdateFocusDate(FocusDate, true);
                // The whole client rectangle is repainted, since trailing cells can appear in
                // every pane.
                Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
              }
            }
          }
        }

        /// <summary>
        /// Styles, SubStyles, TrailingStyle and UseControlStyle pass straight through to Owner and
        /// keep no state in this collection.
        /// </summary>
        public  GrapeCity.Win.Calendar.StyleCollection  Styles {
          get { return Owner.Styles; }
          set { Owner.Styles = value; }
        }

        public  GrapeCity.Win.Calendar.SubStyleCollection SubStyles {
          get { return Owner.SubStyles; }
          set { Owner.SubStyles = value; }
        }

        /// <summary>
        /// Negative values throw; zero is accepted. A change neither repaints nor relayouts.
        /// </summary>
        public  int                                     TipInterval {
          get { return _tipInterval; }
          set { 
            if(value < 0)
              throw new ArgumentException();
            _tipInterval = value;
          }
        }

        /// <summary>
        /// Returns early when both values are null or are the same reference. Otherwise the
        /// PropertyChanged subscription moves from the old style to the new one, so later edits
        /// inside the style object also relayout through TitleStylePropertyChanged.
        /// </summary>
        public  Style                                   TitleStyle {
          get { return _titleStyle; }
          set {
            if(value == null && _titleStyle == null || 
               value != null && _titleStyle != null && (object)_titleStyle == (object)value)
              return;

            if(_titleStyle != null)
              _titleStyle.PropertyChanged -= this.TitleStylePropertyChanged;
            _titleStyle = value;
            if(_titleStyle != null)
              _titleStyle.PropertyChanged += this.TitleStylePropertyChanged;
            Owner.RefreshLayout();
          }
        }

        public  SubStyle                                TrailingStyle {
          get { return Owner.TrailingStyle; }
          set { Owner.TrailingStyle = value; }
        }

        public  bool                                    UseControlStyle {
          get { return Owner.UseControlStyle; }
          set { Owner.UseControlStyle = value; }
        }

        /// <summary>
        /// Compared by reference only. All three event subscriptions move from the old
        /// WeekdaysStyle to the new one before the relayout, so a replaced instance stops driving
        /// this collection.
        /// </summary>
        public  WeekdaysStyle                           Weekdays {
          get { return _weekdays; }
          set {
            if ((object)value != (object)_weekdays) {
							if (_weekdays != null) {
								_weekdays.PropertyChanged -= this.WeekdaysPropertyChanged;
								_weekdays.DayOfWeekStylePropertyChanged -= this.WeekdaysDayOfWeekStylePropertyChanged;
								_weekdays.DayOfWeekStyleSubStylePropertyChanged -= this.WeekdaysDayOfWeekStyleSubStylePropertyChanged;
							}
							_weekdays = value;
							if (_weekdays != null) {
								_weekdays.PropertyChanged += this.WeekdaysPropertyChanged;
								_weekdays.DayOfWeekStylePropertyChanged += this.WeekdaysDayOfWeekStylePropertyChanged;
								_weekdays.DayOfWeekStyleSubStylePropertyChanged += this.WeekdaysDayOfWeekStyleSubStylePropertyChanged;
							}
							Owner.RefreshLayout();
            }
          }
        }

        /// <summary>
        /// IndexOf(DateTime) compares the int value of this result with System.DayOfWeek numbers,
        /// where Sunday is 0.
        /// </summary>
        internal GrapeCity.Win.Calendar.DayOfWeek InternalFirstDayOfWeek {
          get {
            // NotSet falls back to the current culture's first day of the week.
            return FirstDayOfWeek == GrapeCity.Win.Calendar.DayOfWeek.NotSet ? (GrapeCity.Win.Calendar.DayOfWeek)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek : FirstDayOfWeek;
          }
        }

        /// <summary>
        /// Only repaints. The today mark does not change layout, so RefreshLayout is not called.
        /// </summary>
        public  bool                        ShowTodayMark {
          get { return _showTodayMark; }
          set {
            if(value != _showTodayMark) {
              _showTodayMark = value;
              if(Owner.IsAttached)
                Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
            }
          }
        }

        public  Color                       TodayMarkColor {
          // Color.Empty means unset, so the getter falls back to Owner.DefaultTodayMarkColor.
          // Assigning Color.Empty restores that default.
          get { return (_todayMarkColor==Color.Empty)?Owner.DefaultTodayMarkColor:_todayMarkColor; }
          set {
            if(_todayMarkColor != value) {
              _todayMarkColor = value;
              if(Owner.IsAttached)
                Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
            }
          }
        }

        /// <summary>
        /// The week number column changes the layout, so a change triggers a full relayout rather
        /// than a repaint.
        /// </summary>
        public  bool                        ShowWeekNumber {
          get { return _showWeekNumber; }
          set {
            if(value != _showWeekNumber) {
              _showWeekNumber = value ;
              Owner.RefreshLayout();
            }
          }
        }

        public  Rokuyous                    ShowRokuyou {
          get { return _showRokuyou; }
          set {
            if(value != _showRokuyou) {
              _showRokuyou = value ;
              Owner.RefreshLayout();
            }
          }
        }

        public  virtual RokuyouAlignment    RokuyouAlignment {
          get { return _rokuyouAlignment; }
          set {
            if(value != _rokuyouAlignment) {
              _rokuyouAlignment = value;
              Owner.RefreshLayout();
            }
          }
        }

        /// <summary>
        /// No range check is made here; any int is stored and triggers a relayout.
        /// </summary>
        public  virtual int                 RokuyouFontScale {
          get { return _rokuyouFontScale; }
          set {
            if(value != _rokuyouFontScale) {
              _rokuyouFontScale = value;
              Owner.RefreshLayout();
            }
          }
        }

        /// <summary>
        /// Uses the same early return and subscription hand-over as TitleStyle, routing style edits
        /// to WeekIndexStylePropertyChanged.
        /// </summary>
        public  Style                       WeekIndexStyle {
          get { return _weekIndexStyle; }
          set {
            if(value == null && _weekIndexStyle == null || 
               value != null && _weekIndexStyle != null && (object)_weekIndexStyle == (object)value)
              return;

            if(_weekIndexStyle != null)
              _weekIndexStyle.PropertyChanged -= this.WeekIndexStylePropertyChanged;
            _weekIndexStyle = value;
            if(_weekIndexStyle != null)
              _weekIndexStyle.PropertyChanged += this.WeekIndexStylePropertyChanged;
            Owner.RefreshLayout();
          }
        }

        /// <summary>
        /// Negative widths throw; zero is accepted. Only an actual change relayouts.
        /// </summary>
        public  int                         WeekIndexWidth {
          get { return _weekIndexWidth; }
          set {
            if(value < 0) {
              throw new ArgumentException();
            }
            if(_weekIndexWidth != value) {
              _weekIndexWidth = value;
              Owner.RefreshLayout();
            }
          }
        }

        /// <summary>
        /// The collection passed in is adopted as is, not copied. Its current dates are saved to an
        /// array and cleared, and they are re-added only after MaxCount and both handlers are
        /// attached. The re-added dates therefore meet the same cap and handlers as later
        /// additions.
        /// </summary>
        internal SelectionCollection        TempSelections {
          get { return _tempSelections; }
          set {
            if(_tempSelections != null) {
              _tempSelections.SelectionAdding -= this.TempSelectionAdding;
              _tempSelections.CollectionChanged -= this.TempSelectionChanged;
              // The detached collection's MaxCount is set back to -1, so it no longer carries this
              // collection's cap.
              _tempSelections.MaxCount = -1;
            }
            if(value != null) {
              DateTime[] _src = new DateTime[value.Count];
              for(int _i = 0; _i < value.Count; _i++)
                _src[_i] = value[_i];
              value.Clear();
              _tempSelections = value;
              _tempSelections.MaxCount = this.MaxSelectionCount;
              _tempSelections.SelectionAdding += this.TempSelectionAdding;
              _tempSelections.CollectionChanged += this.TempSelectionChanged;
              _tempSelections.AddRange(_src);
            }
            else
              _tempSelections = null;
            // Repaints after any assignment, even when the same collection is set again.
            if(Owner.IsAttached)
              Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
          }
        }

        /// <summary>
        /// Values of 1 or less throw, so the cap is at least 2. When Selections already holds more
        /// dates than the new cap, it is sorted before MaxCount is lowered. The same cap is then
        /// written to both Selections and the temp collection.
        /// </summary>
        public  int                         MaxSelectionCount {
          get { return _maxSelectionCount; }
          set { 
            if(value <= 1)
              throw new ArgumentException();
            if(_maxSelectionCount != value) {
              if(Selections.Count > value)
                Selections.Sort();
              _maxSelectionCount = value;
              Selections.MaxCount = value;
              _tempSelections.MaxCount = value;
              if(Owner.IsAttached) {
                Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
              }
            }
          }
        }

        /// <summary>
        /// Unlike most layout setters here, this one relayouts only while the owner is attached.
        /// </summary>
        public FlatStyle  FlatStyle
        {
          get { return _flatStyle; }
          set 
          {
            if(_flatStyle != value)
            {
              _flatStyle = value;
              if(Owner.IsAttached)
              {
                Owner.RefreshLayout();
              }
            }
          }
        }

        /// <summary>
        /// A header format change only repaints; layout is not recomputed.
        /// </summary>
        public  virtual bool                UseHeaderFormat {
          get { return _useHeaderFormat; }
          set {
            if(_useHeaderFormat != value) {
              _useHeaderFormat = value;
              if(Owner.IsAttached)
                Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
            }
          } 
        }

        /// <summary>
        /// Showing or hiding notes changes the layout, so a change triggers RefreshLayout.
        /// </summary>
        public  bool                ShowNotes {
          get { return _showNotes; }
          set {
            if (value != _showNotes) {
              _showNotes = value;
              this.Owner.RefreshLayout();
            }
          }
        }

        /// <summary>
        /// NoteArea, DefaultNoteStyle, NoteStyles and Notes are read-only properties returning the
        /// stored instances.
        /// </summary>
        public  NoteArea            NoteArea {
          get { return _noteArea; }
        }

        public  NoteStyle           DefaultNoteStyle {
          get { return _defaultNoteStyle; }
        }

        public  CalendarNoteStyleCollection     NoteStyles {
          get { return _noteStyles; }
        }

        public  CalendarNoteCollection          Notes {
          get { return _notes; }
        }

        #endregion
        #region Events

        /// <summary>
        /// Every change to notes, note styles, the note area or the default note style leads to a
        /// full relayout, whatever the action or element.
        /// </summary>
        private void NotesCollectionChanged ( object sender , CollectionChangeEventArgs e ) {
          this.Owner.RefreshLayout();
        }

        private void NoteStylesCollectionChanged ( object sender , CollectionChangeEventArgs e ) {
          this.Owner.RefreshLayout();
        }

        private void NoteAreaPropertyChanged ( object sender , PropertyChangedEventArgs e ) {
          this.Owner.RefreshLayout();
        }

        private void DefaultNoteStylePropertyChanged ( object sender , PropertyChangedEventArgs e ) {
          this.Owner.RefreshLayout();
        }

        /// <summary>
        /// Rewrites e.Dates for the temp selection. Dates outside MinDate..MaxDate are dropped. In
        /// Holiday mode, Normal and ForcedWorkday days are dropped; in Workday mode, the four
        /// holiday day types are dropped; other AllowSelection values apply only the range check. A
        /// null or empty array is left untouched, and the result may be an empty array.
        /// </summary>
        public  void TempSelectionAdding(object sender, SelectionAddingEventArgs e) {
          if(e.Dates == null || e.Dates.Length == 0)  return;

          DateTime _date;
          HolidayStyle _hStyle = null;
          object _rule = null;

          System.Collections.ArrayList _src = new System.Collections.ArrayList(e.Dates);

          for(int _i = 0; _i < _src.Count; _i++) {
            _date = (DateTime)_src[_i];
            if(_date > MaxDate || _date < MinDate) {
              _src.RemoveAt(_i);
              // The index steps back after RemoveAt because the next element shifts into the freed
              // slot. For example, removing index 2 of 5 moves the old index 3 to 2, and without
              // the step back it would be skipped.
              _i--;
              continue;
            }
            // Every date's day type is taken from the first MonthData, whatever month the date is
            // in, so at least one pane must exist. _hStyle is passed by ref and reused across
            // iterations.
            GrapeCity.Win.Calendar.DayType _dayType = this[0].GetTypeOfDay(_date, ref _hStyle, out _rule);
            if(AllowSelection == AllowSelection.Holiday &&
              (_dayType == DayType.ForcedWorkday ||
               _dayType == DayType.Normal
               ) ||
              AllowSelection == AllowSelection.Workday && (
               _dayType == DayType.ForcedHoliday ||
               _dayType == DayType.Holiday ||
               _dayType == DayType.DayOfWeekHoliday ||
               _dayType == DayType.OverriddenHoliday
               )) {
              _src.RemoveAt(_i);
              _i--;
              continue;
            }
          }

          DateTime[] _dates = new DateTime[_src.Count];
          for(int _i = 0; _i < _src.Count; _i++)
            _dates[_i] = (DateTime)_src[_i];
          // The filtered array replaces the caller's, so only surviving dates reach the
          // collection.
          e.Dates = _dates;
        }

        /// <summary>
        /// Nothing is repainted while the view reports DirectDrawMerge.
        /// </summary>
        public  void TempSelectionChanged(object sender, CollectionChangeEventArgs e) {
          if(Owner.IsAttached) {

						if (((CalendarView)Owner.View).DirectDrawMerge)
							return;

						// A single DateTime element repaints just that day's cell. Any other
						// element is cast to DateTime[], and the whole Lines.Bounds of each
						// affected pane is repainted.
						if(e.Element is DateTime) {
              int _index = IndexOf((DateTime)e.Element);
              if(_index != -1)
                this[_index].View.Refresh(this[_index].GetDayUnitRectangle((DateTime)e.Element), false, true, true);
            }
            else {
              DateTime[] _tempDates = (DateTime[])e.Element;
              int _index = -1;
              for(int _i = 0; _i < _tempDates.Length; _i++) {
                // A pane is refreshed only when its index differs from the previous date's. For
                // dates in January, January, February, January, the January pane is refreshed
                // twice and the February pane once; dates in no pane give -1 and are skipped.
                if(_index != IndexOf(_tempDates[_i])) {
                  _index = IndexOf(_tempDates[_i]);
                  if(_index != -1)
                    this[_index].View.Refresh(this[_index].Lines.Bounds, true, true, true);
                }
              }
            }
          }
        }

        #endregion

        /// <summary>
        /// Casts the stored entry to MonthData; an index outside 0..Count-1 throws from the
        /// underlying ArrayList.
        /// </summary>
        public  DataInfoMonthDataCollection.MonthData this[int index] {
          get {
            return (MonthData)InnerList[index];
          }
        }

        #region Internal Methods

        /// <summary>
        /// Writes the backing field directly, so no cell is repainted and SelectedDateChanged is
        /// not raised, unlike OnOneSelectionModeDateChanged.
        /// </summary>
        public  void                InternalSetSelectedDate(DateTimeEx newValue){
          _selectedDate = newValue;
        }

        #endregion

        #region CalendarData events

        public  void TitleStylePropertyChanged(object sender, PropertyChangedEventArgs e) {
          Owner.RefreshLayout();
        }

        public  void WeekIndexStylePropertyChanged(object sender, PropertyChangedEventArgs e) {
          Owner.RefreshLayout();
        }

        /// <summary>
        /// Applies the same range and AllowSelection filtering as TempSelectionAdding, this time to
        /// dates being added to Selections.
        /// </summary>
        public  void SelectionsSelectionAdding(object sender, SelectionAddingEventArgs e) {
          if(e.Dates == null || e.Dates.Length == 0)  return;

          DateTime _date;
          HolidayStyle _hStyle = null;
          object _rule = null;

          System.Collections.ArrayList _src = new System.Collections.ArrayList(e.Dates);

          for(int _i = 0; _i < _src.Count; _i++) {
            _date = (DateTime)_src[_i];
            if(_date > MaxDate || _date < MinDate) {
              _src.RemoveAt(_i);
              _i--;
              continue;
            }
            GrapeCity.Win.Calendar.DayType _dayType = this[0].GetTypeOfDay(_date, ref _hStyle, out _rule);
						if (AllowSelection == AllowSelection.Holiday && 
              (_dayType == DayType.ForcedWorkday || 
               _dayType == DayType.Normal
               ) ||
              AllowSelection == AllowSelection.Workday && (
               _dayType == DayType.ForcedHoliday ||
               _dayType == DayType.Holiday ||
               _dayType == DayType.DayOfWeekHoliday ||
               _dayType == DayType.OverriddenHoliday
               )) {
              _src.RemoveAt(_i);
              _i--;
              continue;
            }
          }

          DateTime[] _dates = new DateTime[_src.Count];
          for (int _i = 0; _i < _src.Count; _i++)
            _dates[_i] = (DateTime)_src[_i];
          e.Dates = _dates;
        }

        /// <summary>
        /// NeedDirectDraw is read once and passed as Refresh's second argument for every repainted
        /// cell. Only the changed day cells are repainted, never whole panes.
        /// </summary>
        public  void SelectionsCollectionChanged(object sender, CollectionChangeEventArgs e) {
          if(Owner.IsAttached) {
                bool _needDirectDraw = ((CalendarView)Owner.View).NeedDirectDraw;
                // In MultiSimple every change action repaints the affected cells. Modes other than
                // MultiSimple and MultiRich repaint nothing here.
                if(SelectionMode == SelectionMode.MultiSimple) {
              if(e.Element is DateTime) {
                int _index = IndexOf((DateTime)e.Element);
                if(_index != -1)
                          this[_index].View.Refresh(this[_index].GetDayUnitRectangle((DateTime)e.Element), _needDirectDraw, true, true);
              }
                else {
                  DateTime[] _tempDates = (DateTime[])e.Element;
                  for(int _i = 0; _i < _tempDates.Length; _i++) {
                    int _index = IndexOf(_tempDates[_i]);
                    if(_index != -1)
                      this[_index].View.Refresh(this[_index].GetDayUnitRectangle(_tempDates[_i]), _needDirectDraw, true, true);
                  }
                }
              } else if(SelectionMode == SelectionMode.MultiRich) {
                  // MultiRich repaints on Add and Remove, but on Refresh only when direct drawing
                  // is not needed; any other action skips repainting.
                  if(e.Action == CollectionChangeAction.Add ||
                    e.Action == CollectionChangeAction.Remove ||
                    (e.Action == CollectionChangeAction.Refresh && !_needDirectDraw)) {
                if(e.Element is DateTime) {
                  int _index = IndexOf((DateTime)e.Element);
                  if(_index != -1)
                            this[_index].View.Refresh(this[_index].GetDayUnitRectangle((DateTime)e.Element), _needDirectDraw, true, true);
                }
                      else {
                  DateTime[] _tempDates = (DateTime[])e.Element;
                  for(int _i = 0; _i < _tempDates.Length; _i++) {
                    int _index = IndexOf(_tempDates[_i]);
                    if(_index != -1)
                              this[_index].View.Refresh(this[_index].GetDayUnitRectangle(_tempDates[_i]), _needDirectDraw, true, true);
                  }
                }
                  }
                }
          }
         // Raised for every selection change, whatever the mode and even when the owner is not
         // attached.
         OnSelectedDateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Weekday and day-of-week style changes both call FiltrateSelectDate on the first pane
        /// before relaying out. Sub-style changes in the next handler only repaint.
        /// </summary>
        public  void WeekdaysPropertyChanged(object sender, PropertyChangedEventArgs e) {
          this[0].FiltrateSelectDate();
          Owner.RefreshLayout();
        }

        public  void WeekdaysDayOfWeekStylePropertyChanged(object sender, PropertyChangedEventArgs e) {
          this[0].FiltrateSelectDate();
          Owner.RefreshLayout();
        }

        public  void WeekdaysDayOfWeekStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e) {
          if(Owner.IsAttached)
            Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Acts only in SelectionMode.One and does nothing at all in other modes. It repaints the
        /// previously selected day's cell and the new one, each only when a pane shows it. A null
        /// original date skips the old-cell repaint.
        /// </summary>
        protected virtual void      OnOneSelectionModeDateChanged(DateTimeEx originalSelectDateEx) {
          if(SelectionMode == SelectionMode.One) {
            if(Owner.IsAttached) {
              bool _needDirectDraw = ((CalendarView)Owner.View).NeedDirectDraw;
              int _oldIndex = originalSelectDateEx == null ? -1 : IndexOf(originalSelectDateEx.BaseDate);
              if(_oldIndex != -1)
                this[_oldIndex].View.Refresh(this[_oldIndex].GetDayUnitRectangle(originalSelectDateEx.BaseDate), _needDirectDraw, true, true);
              int _newIndex = SelectedDate == null ? -1 : IndexOf(SelectedDate.BaseDate);
              if(_newIndex != -1)
                this[_newIndex].View.Refresh(this[_newIndex].GetDayUnitRectangle(SelectedDate.BaseDate), _needDirectDraw, true, true);
            }
            OnSelectedDateChanged(EventArgs.Empty);
          }
        }

        /// <summary>
        /// With no ControlStyle, builds a fresh default from system window colours and the owner's
        /// font, centred both ways. When the style has no font, a clone gets the owner's font,
        /// leaving the shared style unchanged. Otherwise the stored instance itself is returned,
        /// not a copy.
        /// </summary>
        public  Style                         GetControlStyle() {
          if(ControlStyle == null)
            return new Style(SystemColors.Window,
              Bevel.Default,
              SystemColors.WindowFrame, BorderStyle.None,
              Owner.Font, TextEffect.None, SystemColors.WindowText,
              AlignHorizontal.Center, AlignVertical.Middle);
          else if(ControlStyle.Font == null) {
            Style clonedStyle = (Style)ControlStyle.Clone();
            clonedStyle.Font = Owner.Font;
            return clonedStyle;
          }
          else
            return ControlStyle;
        }

        /// <summary>
        /// Adds a <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> instance 
        /// to the end of the <see cref="CalendarView.CalendarData.MonthDataCollection"/>.
        /// </summary>
        /// <param name="monthData">The <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> to add. The value cannot be null.</param>
        /// <returns>The index at which the <paramref name="monthData"/> is added.</returns>
        public int Add(DataInfoMonthDataCollection.MonthData monthData) {
          // A null argument is ignored and -1 is returned. Nothing checks for duplicates, so the
          // same MonthData can be added twice.
          if(monthData == null)
            return - 1;
          // Owner is set before the list add and before OnInserted passes the pane to
          // AddMonthView.
          monthData.Owner = this;
          int index = InnerList.Add(monthData);
          if(index > -1)
            OnInserted(index, monthData);
          return index;
        }

        protected void OnInserted(int index, DataInfoMonthDataCollection.MonthData monthData) {
          // The view is told to create a month view only while the owner is attached.
          if(Owner.IsAttached)
            ((CalendarView)Owner.View).AddMonthView(monthData);
        }

        /// <summary>
        /// Removes the first occurrence of a specified <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> 
        /// from the <see cref="CalendarView.CalendarData.MonthDataCollection"/>.
        /// </summary>
        /// <param name="monthData">The <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> to remove from the collection. The value cannot be null.</param>
        public void Remove(DataInfoMonthDataCollection.MonthData monthData) {
          // The Owner reset and RemoveMonthView still run when the pane was not in the list, since
          // ArrayList.Remove is then a no-op.
          if(monthData == null)
            return;
          InnerList.Remove(monthData);
          monthData.Owner = null;
          OnRemoved(monthData);
        }

        protected void OnRemoved(DataInfoMonthDataCollection.MonthData monthData) {
          if(Owner.IsAttached)
            ((CalendarView)Owner.View).RemoveMonthView(monthData);
        }

        /// <summary>
        /// Works in two modes. In year mode (Count is 12 and FirstMonthInView is set), one step is
        /// one 12-month span starting at FirstMonthInView, and both changes are 1. Otherwise one
        /// step is one month, with InternalScrollRate as the small change and 12 as the large
        /// change. Minimum is 0, maxValue is the count of steps to the last allowed first position,
        /// and currentValue is this[0]'s offset.
        /// </summary>
        protected internal virtual void GenerateInformationForScrollBar(
          out int minValue,
          out int maxValue,
          out int currentValue,
          out int smallChange,
          out int largeChange
        ) {
          minValue = 0;
          smallChange = Count == 12 && (int)FirstMonthInView != 0 ? 1 : this.InternalScrollRate;
          largeChange = Count == 12 && (int)FirstMonthInView != 0 ? 1 : 12;
          int _firstYear, _lastYear,
            _firstMonth, _lastMonth;
          if(Count == 12 && (int)FirstMonthInView != 0) {
            // In year mode, a month before FirstMonthInView belongs to the span that began the
            // previous year. With FirstMonthInView 4 and MinDate in February of year Y, the first
            // span starts in year Y-1.
            _firstYear = MinDate.Month >= (int)FirstMonthInView ? MinDate.Year : MinDate.Year - 1;
            _lastYear = MaxDate.Month >= (int)FirstMonthInView ? MaxDate.Year : MaxDate.Year - 1;
            Months _month = FirstMonthInView;
            _firstMonth = (int)_month;
            _lastMonth = (int)_month;
          }
          else {
            _firstYear = MinDate.Year;
            _firstMonth = MinDate.Month;
            // The last allowed first month lies Count-1 months before MaxDate's month, wrapping
            // into the previous year. With Count 3 and MaxDate in February of year Y, 2-2 is 0,
            // giving December of Y-1.
            if(MaxDate.Month - (Count - 1) < 1) {
              _lastYear = MaxDate.Year - 1;
              _lastMonth = MaxDate.Month - (Count - 1) + 12;
            }
            else {
              _lastYear = MaxDate.Year;
              _lastMonth = MaxDate.Month - (Count - 1);
            }
          }

          // Example in month mode: MinDate in January of Y and the last first month in December of
          // Y give (Y-Y)*12+12-1 = 11 steps.
          maxValue = Count == 12 && (int)FirstMonthInView != 0 ? _lastYear - _firstYear : ( _lastYear - _firstYear ) * 12 + _lastMonth - _firstMonth;
          // Negative results are clamped to 0, which happens when MinDate and MaxDate span fewer
          // months than Count. currentValue is not clamped to maxValue.
          maxValue = maxValue < 0 ? 0 : maxValue;
          currentValue = 
            Count == 12 && (int)FirstMonthInView != 0 
            ? this[0].Year - _firstYear 
            : (this[0].Year - _firstYear)*12 + this[0].Month - _firstMonth;
          currentValue = currentValue < 0 ? 0 : currentValue;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Recomputes the first visible month after Count or FirstMonthInView changes. In year
        /// mode, the span starts at FirstMonthInView in the year that keeps FocusDate inside it:
        /// with FirstMonthInView 4 and FocusDate in March of Y, it starts in April of Y-1. Year
        /// mode applies no MinDate or MaxDate clamp here. Returns true when this[0]'s year or month
        /// changed.
        /// </summary>
        private bool UpdateWhenCountOrFirstMonthInViewChanged() {
          int _firstYear = this[0].Year, _firstMonth = this[0].Month;
          // First, Set first / last, begin.
          // (1) Make sure year/month, print 12 months.
          int _newFirstYear, _newFirstMonth;
          if(Count == 12 && (int)FirstMonthInView != 0) {
            _newFirstYear = 
              FocusDate.Month < (int)FirstMonthInView
              ? FocusDate.Year - 1 
              : FocusDate.Year;
            _newFirstMonth = (int)FirstMonthInView;
          }
          else {
            _newFirstYear = this[0].Year;
            _newFirstMonth = this[0].Month;
            // Example: a first month of November with Count 3 gives 11+2 = 13, which is over 12,
            // so the last month is January of the next year.
            int _newLastYear = ( _newFirstMonth + (Count - 1) ) > 12 ? _newFirstYear + 1 : _newFirstYear;
            int _newLastMonth = ( _newFirstMonth + (Count - 1) ) > 12 ? _newFirstMonth + Count - 1 - 12 : _newFirstMonth + Count - 1;
            if(_newLastYear > MaxDate.Year ||
               _newLastYear == MaxDate.Year && _newLastMonth > MaxDate.Month) {
              _newLastYear = MaxDate.Year;
              _newLastMonth = MaxDate.Month;
              // Update First Year / Month
              if(_newLastMonth - (Count - 1) < 1) {
                _newFirstYear = _newLastYear - 1;
                _newFirstMonth = _newLastMonth - (Count - 1) + 12;
              }
              else {
                _newFirstYear = _newLastYear;
                _newFirstMonth = _newLastMonth - (Count - 1);
              }
            }
            // First Should NOT before MinDate.
            if(_newFirstYear < MinDate.Year ||
               _newFirstYear == MinDate.Year && _newFirstMonth < MinDate.Month) {
              _newFirstYear = MinDate.Year;
              _newFirstMonth = MinDate.Month;
            }
            // Compute Last, See if data in view.
            if(_newFirstMonth + Count - 1 > 12) {
              _newLastYear = _newFirstYear + 1;
              _newLastMonth = _newFirstMonth + Count - 13;
            }
            else {
              _newLastYear = _newFirstYear;
              _newLastMonth = _newFirstMonth + Count - 1;
            }
            // If FocusDate is before First or after Last.
            if(FocusDate.Year < _newFirstYear ||
              (FocusDate.Year == _newFirstYear && FocusDate.Month < _newFirstMonth) ||
              FocusDate.Year > _newLastYear ||
              (FocusDate.Year == _newLastYear && FocusDate.Month > _newLastMonth) ) {
              // Get new First values by focusdate.
              _newFirstYear = FocusDate.Year;
              _newFirstMonth = FocusDate.Month;
              // Compute Last By new First
              if(_newFirstMonth + Count - 1 > 12) {
                _newLastYear = _newFirstYear + 1;
                _newLastMonth = _newFirstMonth + Count - 13;
              }
              else {
                _newLastYear = _newFirstYear;
                _newLastMonth = _newFirstMonth + Count - 1;
              }
              // Last Should NOT after MaxDate.
              if(_newLastYear > MaxDate.Year ||
                _newLastYear == MaxDate.Year && _newLastMonth > MaxDate.Month) {
                _newLastYear = MaxDate.Year;
                _newLastMonth = MaxDate.Month;
                // Update First Year / Month
                if(_newLastMonth - Count + 1 < 1) {
                  _newFirstYear =_newLastYear - 1;
                  _newFirstMonth = _newLastMonth - Count + 13;
                }
                else {
                  _newFirstYear = _newLastYear;
                  _newFirstMonth = _newLastMonth - Count + 1;
                }
              }
              // First Should NOT before MinDate.
              if(_newFirstYear < MinDate.Year ||
                _newFirstYear == MinDate.Year && _newFirstMonth < MinDate.Month) {
                _newFirstYear = MinDate.Year;
                _newFirstMonth = MinDate.Month;
              }
            }
          }
          // Distribute new First values.
          for(int _index = 0; _index < Count; _index++) {
            this[_index].Year = _newFirstYear;
            this[_index].Month = _newFirstMonth;
            if(_newFirstMonth +1 > 12) {
              _newFirstYear++;
              _newFirstMonth = _newFirstMonth + 1 - 12;
            }
            else
              _newFirstMonth++;
          }
          // First, Set first / last, end.
          if(Owner.IsAttached &&
            (ShowNavigator == CalendarNavigators.Buttons ||
            ShowNavigator == CalendarNavigators.ScrollBar )) {
            int minValue, maxValue, currentValue, smallChange, largeChange;
            GenerateInformationForScrollBar(
              out minValue,
              out maxValue,
              out currentValue,
              out smallChange,
              out largeChange
            );
            ( (CalendarView)Owner.View ).SetScrollBar(minValue, maxValue,
              smallChange, largeChange, currentValue);
          }
          // Second, return whether have Updated.
          return this[0].Year != _firstYear || this[0].Month != _firstMonth;
        }

        /// <summary>
        /// Recomputes the first visible month after MinDate or MaxDate changes, starting from the
        /// current span given by GetDateRange. Returns true when this[0]'s year or month changed.
        /// </summary>
        private bool UpdateWhenMaxDateOrMinDateChanged() {
          // First, Set first / last, begin.
          // (1) Make sure year/month, print 12 months.
          int _firstYear, _firstMonth, _lastYear, _lastMonth;
          GetDateRange(out _firstYear, out _firstMonth, out _lastYear, out _lastMonth);
          // In year mode the span's months stay fixed and only the year shifts. Only the first
          // year and month feed the distribution loop, so the else-if branch updates just
          // _firstYear.
          if(Count == 12 && (int)FirstMonthInView != 0) {
            if(_lastYear < MinDate.Year ||
              (_lastYear == MinDate.Year && _lastMonth < MinDate.Month)
            ) {
              // Picks the earliest year whose last month is not before MinDate. With
              // FirstMonthInView 4 (last month March) and MinDate in June of Z, the last year
              // becomes Z+1 and the span runs April of Z to March of Z+1.
              _lastYear = MinDate.Year;
              if(_lastMonth < MinDate.Month)
                _lastYear++;
              if(_lastMonth - (Count - 1) < 1) {
                _firstYear = _lastYear - 1;
                _firstMonth = _lastMonth - (Count - 1) + 12;
              }
              else {
                _firstYear = _lastYear;
                _firstMonth = _lastMonth - (Count - 1);
              }
            }
            else if(_firstYear > MaxDate.Year ||
              (_firstYear == MaxDate.Year && _firstMonth > MaxDate.Month)
            ) {
              // If the span starts after MaxDate, the first year becomes MaxDate's year, or the
              // year before when the first month lies later in the year than MaxDate's month.
              _firstYear = MaxDate.Year;
              if(_firstMonth > MaxDate.Month)
                _firstYear--;
            }
          }
          else {
            // In month mode, the span is first pulled back to end at MaxDate, then pushed forward
            // to start no earlier than MinDate, so MinDate wins on conflict.
            if(_lastYear > MaxDate.Year ||
              (_lastYear == MaxDate.Year && _lastMonth > MaxDate.Month)
            ) {
              _lastYear = MaxDate.Year;
              _lastMonth = MaxDate.Month;
              if(_lastMonth - (Count - 1) < 1) {
                _firstYear = _lastYear - 1;
                _firstMonth = _lastMonth - (Count - 1) + 12;
              }
              else {
                _firstYear = _lastYear;
                _firstMonth = _lastMonth - (Count - 1);
              }
            }
            if(_firstYear < MinDate.Year ||
              (_firstYear == MinDate.Year && _firstMonth < MinDate.Month)
            ) {
              _firstYear = MinDate.Year;
              _firstMonth = MinDate.Month;
            }
          }
          // Distribute new First values.
          int _oldFirstYear = this[0].Year, _oldFirstMonth = this[0].Month;
          int _newFirstYear = _firstYear, _newFirstMonth = _firstMonth;
          for(int _index = 0; _index < Count; _index++) {
            this[_index].Year = _newFirstYear;
            this[_index].Month = _newFirstMonth;
            if(_newFirstMonth + 1 > 12) {
              _newFirstYear++;
              _newFirstMonth = _newFirstMonth + 1 - 12;
            }
            else
              _newFirstMonth++;
          }
          // First, Set first / last, end.
          if(Owner.IsAttached &&
            (ShowNavigator == CalendarNavigators.Buttons ||
            ShowNavigator == CalendarNavigators.ScrollBar )) {
            int minValue, maxValue, currentValue, smallChange, largeChange;
            GenerateInformationForScrollBar(
              out minValue,
              out maxValue,
              out currentValue,
              out smallChange,
              out largeChange
            );
            ( (CalendarView)Owner.View ).SetScrollBar(minValue, maxValue,
              smallChange, largeChange, currentValue);
          }
          // Second, return whether have Updated.
          return _oldFirstYear != this[0].Year || _oldFirstMonth != this[0].Month;
        }

        /// <summary>
        /// Searches for the specified <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> and returns
        /// the zero-based index of the first occurrence within the <see cref="CalendarView.CalendarData.MonthDataCollection"/>.
        /// </summary>
        /// <param name="monthData">The <see cref="CalendarView.CalendarData.MonthDataCollection.MonthData" help="GCCalendar50.chm::/html/T_GrapeCity_Win_Calendar_CalendarView_CalendarData_MonthDataCollection_MonthData.htm"/> to locate in the <see cref="CalendarView.CalendarData.MonthDataCollection" />.</param>
        /// <returns>
        /// The zero-based index of the first occurrence of the <paramref name="monthData"/> parameter within the <see cref="CalendarView.CalendarData.MonthDataCollection"/>, if found; otherwise, -1.
        /// </returns>
        public int IndexOf(DataInfoMonthDataCollection.MonthData monthData) {
          return InnerList.IndexOf(monthData);
        }

        /// <summary>
        /// Reads the first and last panes, so it assumes the list is in month order and non-empty;
        /// with Count 0 the index access throws.
        /// </summary>
        public void GetDateRange(
          out int firstYear,
          out int firstMonth,
          out int lastYear,
          out int lastMonth
        ) {
          firstYear = this[0].Year;
          firstMonth = this[0].Month;
          lastYear = this[Count - 1].Year;
          lastMonth = this[Count - 1].Month;
        }

        /// <summary>
        /// Clamps the date into MinDate..MaxDate; a date before MinDate becomes MinDate. It stores
        /// the result and raises FocusDateChanged only when it differs from FocusDate, returning
        /// true in that case. It does not scroll the panes.
        /// </summary>
        internal bool   SetFocusDate(DateTime focusDate) {
          if(focusDate < MinDate)
            focusDate = MinDate;
          if(focusDate > MaxDate)
            focusDate = MaxDate;
          if(focusDate != FocusDate) {
            _focusDate = focusDate;
            OnFocusDateChanged(EventArgs.Empty);
            return true;
          }
          return false;
        }

        /// <summary>
        /// Returns the first pane whose year and month match the date, so a date in a shown month
        /// maps to that pane even where it also appears as a trailing cell of a neighbour.
        /// Otherwise, when ShowTrailing is on, only the days just before the first pane's month or
        /// just after the last pane's month can match.
        /// </summary>
        public int IndexOf(DateTime date) {
          for(int i = 0; i < Count; i++) {
            if(date.Year == this[i].Year && date.Month == this[i].Month)
              return i;
          }
          if(!ShowTrailing)
            return -1;
          int _startDayOfWeek = (int)InternalFirstDayOfWeek;
          if(date.Year < this[0].Year ||
            (date.Year == this[0].Year && date.Month < this[0].Month)) {
            int _firstDayOfWeek = (int)new DateTime(this[0].Year,
              this[0].Month, 1).DayOfWeek;
            int _daysInMonth = DateTime.DaysInMonth(this[0].Year,
              this[0].Month);
            // Counts the blank cells before day 1 in the pane's grid, which is the weekday
            // distance from the start day, wrapped by 7. A 28-day month starting on the start day
            // fills exactly four rows, so it gets 7 when EmptyRows is 0 and 0 otherwise. Example:
            // start Sunday (0) and the 1st on Wednesday (3) give 3.
            int _emptyDays =
              _startDayOfWeek == _firstDayOfWeek && _daysInMonth == 28
              ? (int)EmptyRows == 0 ? 7 : 0
              : _firstDayOfWeek >= _startDayOfWeek
              ? _firstDayOfWeek - _startDayOfWeek
              : 7 - _startDayOfWeek + _firstDayOfWeek;
            DateTime _tempDateTime = new DateTime(this[0].Year,
              this[0].Month, 1).AddMonths(-1);
            // Those blank cells show the previous month's last days. With 3 blanks and a 31-day
            // previous month, days 29 to 31 (31-3+1 onward) map to pane 0.
            if(_tempDateTime.Year == date.Year &&
              _tempDateTime.Month == date.Month &&
              date.Day >= DateTime.DaysInMonth(_tempDateTime.Year,
              _tempDateTime.Month) - _emptyDays + 1)
              return 0;
          }
          else if(date.Year > this[Count - 1].Year ||
            (date.Year == this[Count - 1].Year &&
            date.Month > this[Count - 1].Month)) {
            int _firstDayOfWeek = (int)new DateTime(this[Count - 1].Year,
              this[Count - 1].Month, 1).DayOfWeek;
            int _daysInMonth = DateTime.DaysInMonth(this[Count - 1].Year,
              this[Count - 1].Month);
            int _emptyDays =
              _startDayOfWeek == _firstDayOfWeek && _daysInMonth == 28
              ? (int)EmptyRows == 0 ? 7 : 0
              : _firstDayOfWeek >= _startDayOfWeek
              ? _firstDayOfWeek - _startDayOfWeek
              : 7 - _startDayOfWeek + _firstDayOfWeek;
            DateTime _tempDateTime = new DateTime(this[Count - 1].Year,
              this[Count - 1].Month, 1).AddMonths(1);
            // The grid has 42 cells (six rows of seven), so the next month fills 42 minus blanks
            // minus days in month. With 3 blanks and 30 days, days 1 to 9 map to the last pane.
            if(date.Year == _tempDateTime.Year &&
              date.Month == _tempDateTime.Month &&
              date.Day <= 42 - _emptyDays - _daysInMonth)
              return Count - 1;
          }
          return -1;
        }

        /// <summary>
        /// Raises FocusDateChanged with this collection as sender, only when there are subscribers.
        /// </summary>
        protected virtual void OnFocusDateChanged(EventArgs e) {
          if(FocusDateChanged != null)
            FocusDateChanged(this, e);
        }

        #endregion
      }
      #endregion
    }
    #endregion
  }

  #endregion
}
