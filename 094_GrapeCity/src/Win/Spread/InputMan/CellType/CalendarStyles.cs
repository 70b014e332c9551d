using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // The styles and holiday lists of the drop-down calendar, written from the calendar views
    // (094 Win/Views) and the calendar settings (DropDownCalendarInfo) that use them.

    [Serializable]
    public enum AlignHorizontal { NotSet = -1, Left = 0, Right = 1, Center = 2 }

    [Serializable]
    public enum AlignVertical { NotSet = -1, Top = 0, Bottom = 1, Middle = 2 }

    /// <summary>A rule that tells whether a date is a holiday and what kind of day it is.</summary>
    public interface IHoliday
    {
        string Name { get; set; }

        bool IsHoliday(DateTime date);

        DayType TypeOfDay(DateTime date);

        bool IsYearly { get; }
    }

    /// <summary>The look of one part of the calendar: colours, border, bevel, font, text effect and alignment.</summary>
    [Serializable]
    public class Style : ICloneable
    {
        private Color _backColor;
        private Bevel _bevel;
        private Color _borderColor;
        private BorderStyle _borderStyle;
        private Font _font;
        private TextEffect _textEffect;
        private Color _foreColor;
        private AlignHorizontal _textHAlign;
        private AlignVertical _textVAlign;

        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        public Style()
            : this(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat,
                  SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle)
        {
        }

        internal Style(Color backColor, Bevel bevel, Color borderColor, BorderStyle borderStyle, Font font, TextEffect textEffect,
            Color foreColor, AlignHorizontal textHAlign, AlignVertical textVAlign)
        {
            _backColor = backColor;
            _bevel = bevel;
            _borderColor = borderColor;
            _borderStyle = borderStyle;
            _font = font;
            _textEffect = textEffect;
            _foreColor = foreColor;
            _textHAlign = textHAlign;
            _textVAlign = textVAlign;
        }

        /// <summary>Raised when a property takes a new value.</summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { Set(ref _backColor, value, "BackColor"); }
        }

        internal Bevel Bevel
        {
            get { return _bevel; }
            set
            {
                if (_bevel != value)
                {
                    _bevel = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Bevel"));
                }
            }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { Set(ref _borderColor, value, "BorderColor"); }
        }

        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { Set(ref _borderStyle, value, "BorderStyle"); }
        }

        /// <summary>The font; null uses the owner's font.</summary>
        public Font Font
        {
            get { return _font; }
            set
            {
                if (!Equals(_font, value))
                {
                    _font = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Font"));
                }
            }
        }

        public TextEffect TextEffect
        {
            get { return _textEffect; }
            set { Set(ref _textEffect, value, "TextEffect"); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { Set(ref _foreColor, value, "ForeColor"); }
        }

        public AlignHorizontal TextHAlign
        {
            get { return _textHAlign; }
            set { Set(ref _textHAlign, value, "TextHAlign"); }
        }

        public AlignVertical TextVAlign
        {
            get { return _textVAlign; }
            set { Set(ref _textVAlign, value, "TextVAlign"); }
        }

        /// <summary>A copy with the same values and no listeners; the font is shared.</summary>
        public virtual object Clone()
        {
            return new Style(_backColor, _bevel, _borderColor, _borderStyle, _font, _textEffect, _foreColor, _textHAlign, _textVAlign);
        }

        public override bool Equals(object obj)
        {
            Style other = obj as Style;
            return other != null && other._backColor == _backColor && other._bevel == _bevel && other._borderColor == _borderColor
                && other._borderStyle == _borderStyle && Equals(other._font, _font) && other._textEffect == _textEffect
                && other._foreColor == _foreColor && other._textHAlign == _textHAlign && other._textVAlign == _textVAlign;
        }

        public override int GetHashCode()
        {
            return _backColor.GetHashCode() ^ _foreColor.GetHashCode() ^ (int)_borderStyle ^ ((int)_textHAlign << 4) ^ ((int)_textVAlign << 8);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            _propertyChanged?.Invoke(this, e);
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>The colours, weight and underline that mark a kind of day (holiday, selection, trailing days).</summary>
    [Serializable]
    public class SubStyle : ICloneable
    {
        private Color _backColor;
        private Color _foreColor;
        private Color _disabledForeColor;
        private bool _bold;
        private bool _underLine;

        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        public SubStyle()
            : this(SystemColors.Window, SystemColors.WindowText)
        {
        }

        public SubStyle(Color backColor, Color foreColor)
            : this(backColor, foreColor, false, false)
        {
        }

        public SubStyle(Color backColor, Color foreColor, bool bold, bool underLine)
            : this(backColor, foreColor, Color.Empty, bold, underLine)
        {
        }

        public SubStyle(Color backColor, Color foreColor, Color disabledForeColor, bool bold, bool underLine)
        {
            _backColor = backColor;
            _foreColor = foreColor;
            _disabledForeColor = disabledForeColor;
            _bold = bold;
            _underLine = underLine;
        }

        /// <summary>Raised by a setter only when the value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { Set(ref _backColor, value, "BackColor"); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { Set(ref _foreColor, value, "ForeColor"); }
        }

        public Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set { Set(ref _disabledForeColor, value, "DisabledForeColor"); }
        }

        public bool Bold
        {
            get { return _bold; }
            set { Set(ref _bold, value, "Bold"); }
        }

        public bool UnderLine
        {
            get { return _underLine; }
            set { Set(ref _underLine, value, "UnderLine"); }
        }

        /// <summary>A copy with the same values and no listeners.</summary>
        public virtual object Clone()
        {
            return new SubStyle(_backColor, _foreColor, _disabledForeColor, _bold, _underLine);
        }

        public override bool Equals(object obj)
        {
            SubStyle other = obj as SubStyle;
            return other != null && other._backColor == _backColor && other._foreColor == _foreColor
                && other._disabledForeColor == _disabledForeColor && other._bold == _bold && other._underLine == _underLine;
        }

        public override int GetHashCode()
        {
            return _backColor.GetHashCode() ^ _foreColor.GetHashCode() ^ (_bold ? 1 : 0) ^ (_underLine ? 2 : 0);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            _propertyChanged?.Invoke(this, e);
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>Named styles of a calendar.</summary>
    [Serializable]
    public class StyleCollection : BaseKeyCollection
    {
        public new Style this[int index]
        {
            get { return (Style)base[index]; }
        }

        public new Style this[string key]
        {
            get { return (Style)base[key]; }
        }

        /// <summary>Adds the style under the key; a null style is stored as a new default style.</summary>
        public int Add(string key, Style style)
        {
            style = style ?? new Style();
            int index = base.Add(key, style);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, style));
            return index;
        }

        /// <summary>The position of the style in the collection, or -1.</summary>
        public int IndexOf(Style style)
        {
            return ItemList.IndexOf(style);
        }

        public void CopyTo(Style[] array)
        {
            ItemList.CopyTo(array, 0);
        }

        public override void RemoveAt(int index)
        {
            Style style = this[index];
            base.RemoveAt(index);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, style));
        }

        public override void Clear()
        {
            Style[] removed = new Style[Count];
            CopyTo(removed);
            base.Clear();
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, removed));
        }
    }

    /// <summary>Named sub styles of a calendar.</summary>
    [Serializable]
    public class SubStyleCollection : BaseKeyCollection
    {
        public new SubStyle this[int index]
        {
            get { return (SubStyle)base[index]; }
        }

        public new SubStyle this[string key]
        {
            get { return (SubStyle)base[key]; }
        }

        /// <summary>Adds the sub style under the key; a null one is stored as a new default sub style.</summary>
        public int Add(string key, SubStyle subStyle)
        {
            subStyle = subStyle ?? new SubStyle();
            int index = base.Add(key, subStyle);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, subStyle));
            return index;
        }

        /// <summary>The position of the sub style in the collection, or -1.</summary>
        public int IndexOf(SubStyle subStyle)
        {
            return ItemList.IndexOf(subStyle);
        }

        public void CopyTo(SubStyle[] array)
        {
            ItemList.CopyTo(array, 0);
        }

        public override void RemoveAt(int index)
        {
            SubStyle subStyle = this[index];
            base.RemoveAt(index);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, subStyle));
        }

        public override void Clear()
        {
            SubStyle[] removed = new SubStyle[Count];
            CopyTo(removed);
            base.Clear();
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, removed));
        }
    }

    /// <summary>
    /// Holidays and the weekly holidays of the week days, and the kind of day they make a date.
    /// </summary>
    [Serializable]
    public class HolidayCollection : CollectionBase, ICloneable
    {
        private Weekdays _weekdays;

        [NonSerialized]
        private CollectionChangeEventHandler _collectionChanged;

        public HolidayCollection()
            : this(new Weekdays())
        {
        }

        public HolidayCollection(Weekdays weekdays)
        {
            _weekdays = weekdays ?? new Weekdays();
        }

        /// <summary>Raised after holidays are added or removed.</summary>
        public event CollectionChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        /// <summary>Which occurrences of each week day are holidays, and how a holiday on them moves.</summary>
        public Weekdays Weekdays
        {
            get { return _weekdays; }
            set { _weekdays = value ?? new Weekdays(); }
        }

        public IHoliday this[int index]
        {
            get { return (IHoliday)List[index]; }
            set { List[index] = value; }
        }

        public int Add(IHoliday holiday)
        {
            return List.Add(holiday);
        }

        public void Insert(int index, IHoliday holiday)
        {
            List.Insert(index, holiday);
        }

        public int IndexOf(IHoliday holiday)
        {
            return List.IndexOf(holiday);
        }

        public bool Contains(IHoliday holiday)
        {
            return List.Contains(holiday);
        }

        public void Remove(IHoliday holiday)
        {
            List.Remove(holiday);
        }

        /// <summary>
        /// The kind of the date. A forced workday or forced holiday rule wins, then a holiday rule;
        /// otherwise a week day whose weekly holiday covers the date is a DayOfWeekHoliday, and a
        /// day that a holiday on a weekly holiday moves to (Override NextDay or NextWorkDay) is an
        /// OverriddenHoliday. The rule that decided is returned in holiday (null for week days).
        /// </summary>
        public DayType GetTypeOfDay(DateTime date, out object holiday)
        {
            DayType type = GetRuleType(date, out holiday);
            if (type != DayType.Normal)
                return type;
            if (IsWeeklyHoliday(date))
                return DayType.DayOfWeekHoliday;
            return IsMovedHoliday(date) ? DayType.OverriddenHoliday : DayType.Normal;
        }

        public object Clone()
        {
            HolidayCollection clone = new HolidayCollection((Weekdays)_weekdays.Clone());
            foreach (IHoliday holiday in List)
                clone.Add(holiday is ICloneable c ? (IHoliday)c.Clone() : holiday);
            return clone;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            _collectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            _collectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            _collectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, newValue));
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            _collectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        protected override void OnValidate(object value)
        {
            if (!(value is IHoliday))
                throw new ArgumentException("Only holidays can be added.", nameof(value));
        }

        private DayType GetRuleType(DateTime date, out object holiday)
        {
            holiday = null;
            DayType result = DayType.Normal;
            foreach (IHoliday rule in List)
            {
                if (!rule.IsHoliday(date))
                    continue;
                DayType type = rule.TypeOfDay(date);
                if (Rank(type) > Rank(result))
                {
                    result = type;
                    holiday = rule;
                }
            }
            return result;
        }

        private static int Rank(DayType type)
        {
            switch (type)
            {
                case DayType.ForcedWorkday:
                case DayType.ForcedHoliday:
                    return 3;
                case DayType.Holiday:
                case DayType.OverriddenHoliday:
                    return 2;
                case DayType.DayOfWeekHoliday:
                    return 1;
                default:
                    return 0;
            }
        }

        private DayOfWeekHolidayPolicy PolicyOf(DateTime date)
        {
            return _weekdays.AllDaysOfWeek[(int)date.DayOfWeek];
        }

        private bool IsWeeklyHoliday(DateTime date)
        {
            return PolicyOf(date).IsHoliday(date);
        }

        private bool IsHolidayByRule(DateTime date)
        {
            object ignored;
            DayType type = GetRuleType(date, out ignored);
            return type == DayType.Holiday || type == DayType.ForcedHoliday;
        }

        // A holiday that falls on a weekly holiday moves, by its week day's Override, to the next
        // day (NextDay) or to the next day that is no holiday at all (NextWorkDay).
        private bool IsMovedHoliday(DateTime date)
        {
            if (date == DateTime.MinValue.Date)
                return false;
            DateTime previous = date.AddDays(-1);
            if (IsHolidayByRule(previous) && IsWeeklyHoliday(previous))
            {
                HolidayOverride move = PolicyOf(previous).Override;
                if (move == HolidayOverride.NextDay || move == HolidayOverride.NextWorkDay)
                    return true;
            }
            // Walks back over the run of holidays before the date: a holiday on a weekly holiday
            // with NextWorkDay lands on the first day after the run.
            for (DateTime day = previous; day > DateTime.MinValue.Date; day = day.AddDays(-1))
            {
                bool rule = IsHolidayByRule(day);
                bool weekly = IsWeeklyHoliday(day);
                if (!rule && !weekly)
                    return false;
                if (rule && weekly && PolicyOf(day).Override == HolidayOverride.NextWorkDay)
                    return true;
            }
            return false;
        }
    }

    /// <summary>A named holiday list and the sub style its days are drawn with.</summary>
    [Serializable]
    public class HolidayStyle : ICloneable
    {
        private string _name;
        private HolidayCollection _holidays;
        private SubStyle _subStyle;

        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        [NonSerialized]
        private PropertyChangedEventHandler _subStylePropertyChanged;
        [NonSerialized]
        private CollectionChangeEventHandler _holidaysCollectionChanged;

        public HolidayStyle()
            : this(string.Empty, new HolidayCollection(), new SubStyle(SystemColors.Window, Color.Red, false, false))
        {
        }

        /// <summary>A style with the given name and the default colours (iCalendarHelper names one per category).</summary>
        public HolidayStyle(string name)
            : this()
        {
            _name = name;
        }

        public HolidayStyle(string name, HolidayCollection holidays, SubStyle subStyle)
        {
            _name = name;
            Holidays = holidays;
            SubStyle = subStyle;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>Raised when a property of the sub style changes.</summary>
        public event PropertyChangedEventHandler SubStylePropertyChanged
        {
            add { _subStylePropertyChanged += value; }
            remove { _subStylePropertyChanged -= value; }
        }

        /// <summary>Raised when holidays are added to or removed from the list.</summary>
        public event CollectionChangeEventHandler HolidaysCollectionChanged
        {
            add { _holidaysCollectionChanged += value; }
            remove { _holidaysCollectionChanged -= value; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    _propertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        public HolidayCollection Holidays
        {
            get { return _holidays; }
            set
            {
                if (_holidays == value)
                    return;
                if (_holidays != null)
                    _holidays.CollectionChanged -= OnHolidaysCollectionChanged;
                _holidays = value;
                if (_holidays != null)
                    _holidays.CollectionChanged += OnHolidaysCollectionChanged;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs("Holidays"));
            }
        }

        public SubStyle SubStyle
        {
            get { return _subStyle; }
            set
            {
                if (_subStyle == value)
                    return;
                if (_subStyle != null)
                    _subStyle.PropertyChanged -= OnSubStylePropertyChanged;
                _subStyle = value;
                if (_subStyle != null)
                    _subStyle.PropertyChanged += OnSubStylePropertyChanged;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs("SubStyle"));
            }
        }

        /// <summary>A copy with copied holidays and sub style and no listeners.</summary>
        public virtual object Clone()
        {
            return new HolidayStyle(_name, _holidays == null ? null : (HolidayCollection)_holidays.Clone(),
                _subStyle == null ? null : (SubStyle)_subStyle.Clone());
        }

        private void OnSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _subStylePropertyChanged?.Invoke(this, e);
        }

        private void OnHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            _holidaysCollectionChanged?.Invoke(this, e);
        }
    }
}
