using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // the views' calendar helper, not the global one of 088
    using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;

    #region WeekdaysStyle

    [Serializable]
    [TypeConverter(typeof(WeekdaysStyleConverter))]
    public class WeekdaysStyle : ICloneable
    {
        #region fileds

        DayOfWeekStyle _sunday;
        DayOfWeekStyle _monday;
        DayOfWeekStyle _tuesday;
        DayOfWeekStyle _wednesday;
        DayOfWeekStyle _thursday;
        DayOfWeekStyle _friday;
        DayOfWeekStyle _saturday;

        /// <summary>
        /// Handlers are not serialized. A deserialized instance starts with no subscribers, and the
        /// constructor's hookup of the day styles does not run again.
        /// </summary>
        [NonSerialized]
        PropertyChangedEventHandler _propertyChanged;

        [NonSerialized]
        PropertyChangedEventHandler _dayOfWeekStylePropertyChanged;

        [NonSerialized]
        PropertyChangedEventHandler _dayOfWeekStyleSubStylePropertyChanged;

        #endregion //fileds

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public WeekdaysStyle() :
            this(
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[0], ReflectTitle.None, new SubStyle(SystemColors.Window, Color.Red, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[1], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[2], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[3], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[4], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[5], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None),
                new DayOfWeekStyle(CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[6], ReflectTitle.None, new SubStyle(SystemColors.Window, Color.Blue, false, false), WeekFlags.None)
            )
        {
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="sunday"></param>
        /// <param name="monday"></param>
        /// <param name="tuesday"></param>
        /// <param name="wednesday"></param>
        /// <param name="thursday"></param>
        /// <param name="friday"></param>
        /// <param name="saturday"></param>
        public WeekdaysStyle(DayOfWeekStyle sunday, DayOfWeekStyle monday, DayOfWeekStyle tuesday,
            DayOfWeekStyle wednesday, DayOfWeekStyle thursday, DayOfWeekStyle friday, DayOfWeekStyle saturday)
        {
            // Each day style raises its own PropertyChanged and SubStylePropertyChanged, and this
            // container re-raises them as DayOfWeekStylePropertyChanged and
            // DayOfWeekStyleSubStylePropertyChanged with itself as sender. Null days are allowed
            // and simply get no handlers.
            _sunday = sunday;
            if (_sunday != null)
            {
                _sunday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _sunday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _monday = monday;
            if (_monday != null)
            {
                _monday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _monday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _tuesday = tuesday;
            if (_tuesday != null)
            {
                _tuesday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _tuesday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _wednesday = wednesday;
            if (_wednesday != null)
            {
                _wednesday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _wednesday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _thursday = thursday;
            if (_thursday != null)
            {
                _thursday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _thursday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _friday = friday;
            if (_friday != null)
            {
                _friday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _friday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
            _saturday = saturday;
            if (_saturday != null)
            {
                _saturday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                _saturday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
            }
        }

        /// <summary>
        /// Releases the resources used by the object.
        /// </summary>
        public virtual void Dispose()
        {
            // Detaches from the seven day styles only; this does not dispose them, so their own
            // SubStyle subscriptions stay in place.
            if (_sunday != null)
            {
                _sunday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _sunday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_monday != null)
            {
                _monday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _monday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_tuesday != null)
            {
                _tuesday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _tuesday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_wednesday != null)
            {
                _wednesday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _wednesday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_thursday != null)
            {
                _thursday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _thursday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_friday != null)
            {
                _friday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _friday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
            if (_saturday != null)
            {
                _saturday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                _saturday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
            }
        }

        #region Event
        /// <summary>
        /// プロパティの値が変更されたことを通知するイベント。
        /// </summary>
        internal event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }

        /// <summary>
        /// <see cref="PropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="PropertyChanged"/> イベントのデータ。</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, e);
            }
        }

        /// <summary>
        /// 曜日のスタイルのプロパティの値が変更されたことを通知するイベント。
        /// </summary>
        internal event PropertyChangedEventHandler DayOfWeekStylePropertyChanged
        {
            add
            {
                _dayOfWeekStylePropertyChanged += value;
            }
            remove
            {
                _dayOfWeekStylePropertyChanged -= value;
            }
        }

        /// <summary>
        /// <see cref="DayOfWeekStylePropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="DayOfWeekStylePropertyChanged"/> イベントのデータ。</param>
        protected virtual void OnDayOfWeekStylePropertyChanged(PropertyChangedEventArgs e)
        {
            if (_dayOfWeekStylePropertyChanged != null)
            {
                _dayOfWeekStylePropertyChanged(this, e);
            }
        }

        /// <summary>
        /// <see cref="DayOfWeekStylePropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="DayOfWeekStylePropertyChanged"/> イベントのデータ。</param>
        protected void OnDayOfWeekStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Adapts the day style's event signature and drops the sender, so subscribers always
            // see this container as the sender, not the individual day.
            OnDayOfWeekStylePropertyChanged(e);
        }

        /// <summary>
        /// プロパティの値が変更されたことを通知するイベント。
        /// </summary>
        internal event PropertyChangedEventHandler DayOfWeekStyleSubStylePropertyChanged
        {
            add
            {
                _dayOfWeekStyleSubStylePropertyChanged += value;
            }
            remove
            {
                _dayOfWeekStyleSubStylePropertyChanged -= value;
            }
        }

        /// <summary>
        /// <see cref="DayOfWeekStyleSubStylePropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="DayOfWeekStyleSubStylePropertyChanged"/> イベントのデータ。</param>
        protected virtual void OnDayOfWeekStyleSubStylePropertyChanged(PropertyChangedEventArgs e)
        {
            if (_dayOfWeekStyleSubStylePropertyChanged != null)
            {
                _dayOfWeekStyleSubStylePropertyChanged(this, e);
            }
        }

        /// <summary>
        /// 曜日のスタイルのサブスタイルが変更されたときに実行するイベント ハンドラを定義します。
        /// </summary>
        /// <param name="e">イベントに関する情報。</param>
        public void DayOfWeekStylePropertySubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same adaptation for sub-style changes; the sender is replaced by this container.
            OnDayOfWeekStyleSubStylePropertyChanged(e);
        }

        #endregion //Event

        #region Property

        /// <summary>
        /// 日曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Sunday
        {
            get
            {
                return _sunday;
            }
            set
            {
                // Unhook the old day style first; otherwise a replaced style would keep forwarding
                // its changes into this container. Unlike DayOfWeekStyle.SubStyle there is no
                // same-instance check here, so assigning the current style detaches and reattaches
                // it once and still raises PropertyChanged.
                if (_sunday != null)
                {
                    _sunday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _sunday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _sunday = value;
                if (_sunday != null)
                {
                    _sunday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _sunday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Sunday"));
            }
        }

        /// <summary>
        /// 月曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Monday
        {
            get
            {
                return _monday;
            }
            set
            {
                if (_monday != null)
                {
                    _monday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _monday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _monday = value;
                if (_monday != null)
                {
                    _monday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _monday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Monday"));
            }
        }

        /// <summary>
        /// 火曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Tuesday
        {
            get
            {
                return _tuesday;
            }
            set
            {
                if (_tuesday != null)
                {
                    _tuesday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _tuesday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _tuesday = value;
                if (_tuesday != null)
                {
                    _tuesday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _tuesday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Tuesday"));
            }
        }

        /// <summary>
        /// 水曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Wednesday
        {
            get
            {
                return _wednesday;
            }
            set
            {
                if (_wednesday != null)
                {
                    _wednesday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _wednesday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _wednesday = value;
                if (_wednesday != null)
                {
                    _wednesday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _wednesday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Wednesday"));
            }
        }

        /// <summary>
        /// 木曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Thursday
        {
            get
            {
                return _thursday;
            }
            set
            {
                if (_thursday != null)
                {
                    _thursday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _thursday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _thursday = value;
                if (_thursday != null)
                {
                    _thursday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _thursday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Thursday"));
            }
        }

        /// <summary>
        /// 金曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Friday
        {
            get
            {
                return _friday;
            }
            set
            {
                if (_friday != null)
                {
                    _friday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _friday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _friday = value;
                if (_friday != null)
                {
                    _friday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _friday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Friday"));
            }
        }

        /// <summary>
        /// 土曜日のスタイルを適用します。
        /// </summary>
        public DayOfWeekStyle Saturday
        {
            get
            {
                return _saturday;
            }
            set
            {
                if (_saturday != null)
                {
                    _saturday.PropertyChanged -= OnDayOfWeekStylePropertyChanged;
                    _saturday.SubStylePropertyChanged -= DayOfWeekStylePropertySubStylePropertyChanged;
                }
                _saturday = value;
                if (_saturday != null)
                {
                    _saturday.PropertyChanged += OnDayOfWeekStylePropertyChanged;
                    _saturday.SubStylePropertyChanged += DayOfWeekStylePropertySubStylePropertyChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Saturday"));
            }
        }
        #endregion //Propertyies

        #region Indexer

        /// <summary>
        /// 指定された曜日のスタイルを取得します。
        /// </summary>
        /// <param name="index"><see cref="DayOfWeek"/> の列挙体。</param>
        public DayOfWeekStyle this[DayOfWeek index]
        {
            get
            {
                // Indexed by DayOfWeek with Sunday first, matching the order of the constructor.
                // Values outside the seven defined days return null rather than throwing.
                switch (index)
                {
                    case DayOfWeek.Sunday: // 日曜日
                        return Sunday;
                    case DayOfWeek.Monday: // 月曜日
                        return Monday;
                    case DayOfWeek.Tuesday: // 火曜日
                        return Tuesday;
                    case DayOfWeek.Wednesday: // 水曜日
                        return Wednesday;
                    case DayOfWeek.Thursday: // 木曜日
                        return Thursday;
                    case DayOfWeek.Friday: // 金曜日
                        return Friday;
                    case DayOfWeek.Saturday: // 土曜日
                        return Saturday;
                    default:
                        return null;
                }
            }
        }
        #endregion //Indexer

        #region ICloneable Members
        /// <summary>
        /// 現在のインスタンスのクローンを作成します。
        /// </summary>
        /// <returns>複製された<see cref="WeekdaysStyle"/>オブジェクト。</returns>
        public virtual object Clone()
        {
            // Clones each non-null day, and the constructor then hooks the clones to the new
            // container, so changes to a clone never reach this instance's subscribers.
            return
                new WeekdaysStyle(
                    Sunday == null ? null : (DayOfWeekStyle)Sunday.Clone(),
                    Monday == null ? null : (DayOfWeekStyle)Monday.Clone(),
                    Tuesday == null ? null : (DayOfWeekStyle)Tuesday.Clone(),
                    Wednesday == null ? null : (DayOfWeekStyle)Wednesday.Clone(),
                    Thursday == null ? null : (DayOfWeekStyle)Thursday.Clone(),
                    Friday == null ? null : (DayOfWeekStyle)Friday.Clone(),
                    Saturday == null ? null : (DayOfWeekStyle)Saturday.Clone()
                    );
        }

        #endregion

    }

    #endregion //WeekdaysStyle

    #region DayOfWeekStyle

    /// <summary>
    /// DayOfWeekStyle:DayOfWeekStyle
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(DayOfWeekStyleConverter))]
    public class DayOfWeekStyle : ICloneable
    {
        #region Fileds

        /// <summary>
        /// 指定した日付に対するスタイル。
        /// </summary>
        SubStyle _subStyle;

        /// <summary>
        /// <see cref="ReflectToTitle"/>。
        /// </summary>
        ReflectTitle _reflectToTitle;

        /// <summary>
        /// Flags of certain day of week.
        /// </summary>
        WeekFlags _weekFlags;

        /// <summary>
        /// Marked NonSerialized so subscribers are not persisted with the style. After
        /// deserialization this is null, and the owning WeekdaysStyle has to subscribe again.
        /// </summary>
        [NonSerialized]
        internal PropertyChangedEventHandler PropertyChanged;

        [NonSerialized]
        internal PropertyChangedEventHandler SubStylePropertyChanged;
        #endregion

        #region コンストラクター

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DayOfWeekStyle()
            : this(string.Empty, ReflectTitle.None, null, WeekFlags.None)
        {
        }

        /// <summary>
        /// Hashing goes by reference while Equals compares values, so two equal styles can give
        /// different hash codes; keep this in mind before using DayOfWeekStyle as a dictionary key
        /// or in a hash set.
        /// </summary>
        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            return result;
        }

        private string _dayName = string.Empty;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DayOfWeekStyle(string dayName, ReflectTitle reflectToTitle, SubStyle subStyle, WeekFlags weekFlags)
        {
            _dayName = dayName;
            _reflectToTitle = reflectToTitle;
            _subStyle = subStyle;
            // A null SubStyle is allowed, and the parameterless constructor passes null, but such
            // a style never compares equal under Equals.
            if (_subStyle != null)
            {
                _subStyle.PropertyChanged += OnSubStylePropertyChanged;
            }
            _weekFlags = weekFlags;
        }

        /// <summary>
        /// Releases the resources used by the object.
        /// </summary>
        public void Dispose()
        {
            // Only the SubStyle subscription is removed. Handlers that others have added to this
            // instance's events are left as they are.
            if (_subStyle != null)
            {
                _subStyle.PropertyChanged -= OnSubStylePropertyChanged;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マス目の左上角の文字セルのスタイルを表すインスタンスを取得／設定します。
        /// </summary>
        public SubStyle SubStyle
        {
            get
            {
                return _subStyle;
            }
            set
            {
                // Skip when both are null or the same instance; otherwise re-setting the current
                // SubStyle would add its handler a second time and each sub-style change would
                // then be forwarded twice.
                if (value == null && _subStyle == null || value != null && _subStyle != null && object.ReferenceEquals(_subStyle, value))
                {
                    return;
                }
                // Detach from the outgoing SubStyle before replacing it, so a SubStyle that is no
                // longer held stops raising SubStylePropertyChanged on this day.
                if (_subStyle != null)
                {
                    _subStyle.PropertyChanged -= OnSubStylePropertyChanged;
                }
                _subStyle = value;
                if (_subStyle != null)
                {
                    _subStyle.PropertyChanged += OnSubStylePropertyChanged;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("SubStyle"));
            }
        }

        /// <summary>
        /// Get or sets the string expression of day of week. 
        /// </summary>
        public string DayName
        {
            get
            {
                return _dayName;
            }
            set
            {
                // Events are raised only on real changes, so assigning the same value is silent.
                // DayName is stored as given, and null is accepted.
                if (value != _dayName)
                {
                    _dayName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DayName"));
                }
            }
        }

        /// <summary>
        /// Get or sets when title is moved, regioanl weekdays reflects correspondingly. 
        /// </summary>
        public ReflectTitle ReflectToTitle
        {
            get
            {
                return _reflectToTitle;
            }
            set
            {
                // Rejects casts of integers that are not declared members of ReflectTitle.
                // WeekFlags is not checked in this way, so combined flag values are accepted
                // there.
                if (!Enum.IsDefined(typeof(ReflectTitle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ReflectTitle));
                }
                if (_reflectToTitle != value)
                {
                    _reflectToTitle = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ReflectToTitle"));
                }
            }
        }

        /// <summary>
        /// Get or sets flags of certain day of week. 
        /// </summary>
        public WeekFlags WeekFlags
        {
            get
            {
                return _weekFlags;
            }
            set
            {
                if (_weekFlags != value)
                {
                    _weekFlags = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("WeekFlags"));
                }
            }
        }

        #endregion //Properties

        #region Event
        /// <summary>
        /// <see cref="PropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="PropertyChanged"/> イベントのデータ。</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// <see cref="SubStylePropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="SubStylePropertyChanged"/> イベントのデータ。</param>
        protected virtual void OnSubStylePropertyChanged(PropertyChangedEventArgs e)
        {
            if (SubStylePropertyChanged != null)
            {
                SubStylePropertyChanged(this, e);
            }
        }

        /// <summary>
        /// <see cref="SubStylePropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="SubStylePropertyChanged"/> イベントのデータ。</param>
        protected void OnSubStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Re-raises the SubStyle's change as this day's SubStylePropertyChanged, with this day
            // style as the sender.
            OnSubStylePropertyChanged(e);
        }
        #endregion //Event

        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>複製された<see cref="DayOfWeekStyle"/>オブジェクト。</returns>
        public virtual object Clone()
        {
            return
                new DayOfWeekStyle(
                    _dayName,
                    _reflectToTitle,
                    _subStyle == null ? null : (SubStyle)_subStyle.Clone(),
                    _weekFlags
                    );
        }

        /// <summary>
        /// 指定されたオブジェクトがこのインスタンスと等しいかどうかを示す値を返します。
        /// </summary>
        /// <param name="obj">このインスタンスと比較するオブジェクト。</param>
        /// <returns><paramref name="obj"/> がこのインスタンスと等しい値を保持する <see cref="DayOfWeekStyle"/> の場合は true。それ以外の場合は false。</returns>
        public override bool Equals(object obj)
        {
            // Two styles are equal only when both have a non-null SubStyle; two otherwise
            // identical styles whose SubStyle is null compare unequal, and an instance with a null
            // SubStyle does not equal itself.
            if (obj == null || !(obj is DayOfWeekStyle))
            {
                return false;
            }
            DayOfWeekStyle target = (DayOfWeekStyle)obj;
            if (this.DayName == target.DayName
                && this.ReflectToTitle == target.ReflectToTitle
                && this.SubStyle != null
                && target.SubStyle != null
                && this.SubStyle.Equals(target.SubStyle)
                && this.WeekFlags == target.WeekFlags
                )
            {
                return true;
            }
            return false;
        }
    }

    #endregion //DayOfWeekStyle

    #region WeekdaysStyleConverter

    internal class WeekdaysStyleConverter : TypeConverter
    {
        /// <summary>
        /// 現在の <see cref="WeekdaysStyleConverter"/> を使用して指定した型に値を変換できるかどうかを返します。
        /// </summary>
        /// <param name="destinationType">変換目標のデータ型を表す<see cref="T:System.Type"/>。</param>
        /// <param name="context">書式コンテキスト。</param>
        /// <returns>この変換コンバーターが、指定した型に変換できる場合は true。それ以外の場合は false。</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        // Clone the instance of DayOfWeekStyle.
        private object CloneDayOfWeekStyle(DayOfWeekStyle style)
        {
            if (style == null)
            {
                return null;
            }
            return style.Clone();
        }

        /// <summary>
        /// 指定した値オブジェクトを、指定した型に変換します。
        /// </summary>
        /// <param name="value">変換する <see cref="Object"/>。</param>
        /// <param name="context">書式コンテキスト。</param>
        /// <param name="culture">現在の <see cref="CultureInfo"/>。</param>
        /// <param name="destinationType">変換後のオブジェクトのデータ型。</param>
        /// <returns>変換された<see cref="Object"/>。</returns>
        /// <exception cref="T:ArgumentNullException">destinationType が null 参照です。</exception>
        /// <exception cref="T:NotSupportedException">現在の<see cref="WeekdaysStyleConverter"/>では、<paramref name="value"/> を <paramref name="destinationType"/> に変換できません。</exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // This check must come before the InstanceDescriptor test, so a null type is reported
            // explicitly instead of going to the base converter.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is WeekdaysStyle)
            {
                WeekdaysStyle style = (WeekdaysStyle)value;
                // The seven arguments must follow the constructor's order, Sunday through
                // Saturday, or the generated code would assign styles to the wrong days.
                System.Reflection.MemberInfo member = typeof(WeekdaysStyle).GetConstructor(
                            new Type[] { typeof(DayOfWeekStyle), typeof(DayOfWeekStyle), typeof(DayOfWeekStyle), typeof(DayOfWeekStyle), 
                        typeof(DayOfWeekStyle), typeof(DayOfWeekStyle), typeof(DayOfWeekStyle) });
                // If the seven-argument constructor cannot be found, this falls back to the base
                // conversion, which cannot produce an InstanceDescriptor.
                if (member != null)
                {
                    // Each day is cloned before it goes into the descriptor, so code the designer
                    // generates from it does not share the live instances that are being edited.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(member, new object[]{
                        CloneDayOfWeekStyle(style.Sunday), CloneDayOfWeekStyle(style.Monday), CloneDayOfWeekStyle(style.Tuesday), CloneDayOfWeekStyle(style.Wednesday), 
                        CloneDayOfWeekStyle(style.Thursday), CloneDayOfWeekStyle(style.Friday), CloneDayOfWeekStyle(style.Saturday)});
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    #endregion //WeekdaysStyleConverter

    #region DayOfWeekStyleConverter

    /// <summary>
    /// <see cref="DayOfWeekStyle"/>のコンバーター。
    /// </summary>
    internal class DayOfWeekStyleConverter : TypeConverter
    {
        /// <summary>
        /// 現在の <see cref="DayOfWeekStyleConverter"/> を使用して指定した型に値を変換できるかどうかを返します。
        /// </summary>
        /// <param name="destinationType">変換目標のデータ型を表す<see cref="T:System.Type"/>。</param>
        /// <param name="context">書式コンテキスト。</param>
        /// <returns>この変換コンバーターが、指定した型に変換できる場合は true。それ以外の場合は false。</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 指定した値オブジェクトを、指定した型に変換します。
        /// </summary>
        /// <param name="value">変換する <see cref="Object"/>。</param>
        /// <param name="context">書式コンテキスト。</param>
        /// <param name="culture">現在の <see cref="CultureInfo"/>。</param>
        /// <param name="destinationType">変換後のオブジェクトのデータ型。</param>
        /// <returns>変換された<see cref="Object"/>。</returns>
        /// <exception cref="T:ArgumentNullException">destinationType が null 参照です。</exception>
        /// <exception cref="T:NotSupportedException">現在の<see cref="DayOfWeekStyleConverter"/>では、<paramref name="value"/> を <paramref name="destinationType"/> に変換できません。</exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is DayOfWeekStyle)
            {
                DayOfWeekStyle style = (DayOfWeekStyle)value;
                System.Reflection.MemberInfo member = typeof(DayOfWeekStyle).GetConstructor(
                            new Type[] { typeof(string), typeof(ReflectTitle), typeof(SubStyle), typeof(WeekFlags) });
                if (member != null)
                {
                    // Argument order must match the (dayName, reflectToTitle, subStyle, weekFlags)
                    // constructor that is looked up just above.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(member, new object[] { style.DayName, style.ReflectToTitle, style.SubStyle == null ? null : style.SubStyle.Clone(), style.WeekFlags });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    #endregion //DayOfWeekStyleConverter

    #region YearMonthFormat

    /// <summary>
    /// Represents the year and month format before and after conversion.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(YearMonthFormatConverter))]
    public class YearMonthFormat : INotifyPropertyChanged, ICloneable
    {
        [NonSerialized]
        PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// These defaults must match the DefaultValue attributes on YearFormat and MonthFormat. If
        /// they differ, the designer will treat the constructed values as non-default and serialize
        /// them.
        /// </summary>
        public YearMonthFormat()
            : this("yyy", "MMMM")
        {
        }

        private string _yearFormat=string.Empty;
        private string _monthFormat=string.Empty;

        public YearMonthFormat(string yearFormat, string monthFormat)
        {
            _yearFormat = yearFormat;
            _monthFormat = monthFormat;
        }

        #region Property

        /// <summary>
        /// Gets or sets the year format. 
        /// </summary>
        [DefaultValue("yyy")]
        [TypeConverter(typeof(YearFormatTypeConverter))]
        [SRDescription("YearMonthFormat.YearFormat")]
        public string YearFormat
        {
            get
            {
                // A null set through the setter or the constructor is read back as an empty
                // string, so readers and Clone never see null.
                if (_yearFormat == null)
                {
                    _yearFormat = string.Empty;
                }
                return _yearFormat;
            }
            set
            {
                if (value != _yearFormat)
                {
                    _yearFormat = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("YearFormat"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the month format. 
        /// </summary>
        [DefaultValue("MMMM")]
        [TypeConverter(typeof(MonthFormatTypeConverter))]
        [SRDescription("YearMonthFormat.MonthFormat")]
        public string MonthFormat
        {
            get
            {
                if (_monthFormat == null)
                {
                    _monthFormat = string.Empty;
                }
                return _monthFormat;
            }
            set
            {
                if (value != _monthFormat)
                {
                    _monthFormat = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MonthFormat"));
                }
            }
        }
        #endregion //Property

        #region ICloneable メンバ

        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>複製された <see cref="YearMonthFormat"/> オブジェクト。</returns>
        public object Clone()
        {
            // Copies through the getters, so a null format in the source becomes an empty string
            // in the clone. Event subscribers are not copied.
            return new YearMonthFormat(YearFormat, MonthFormat);
        }

        #endregion

        /// <summary>
        /// <see cref="PropertyChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="PropertyChanged"/> イベントのデータ。</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, e);
            }
        }

        /// <summary>
        /// プロパティの値が変更されたことを通知するイベント。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }
    }
    /// <summary>
    /// Provides a type converter to convert YearFormat objects to and from various other representations.
    /// </summary>
    internal class YearFormatTypeConverter : TypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can provide a list of standard values.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <returns>Not used.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this converter is designed for when provided with a format context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <returns>Not used.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These strings are only the entries the designer offers in its drop-down; because
            // ConvertFrom takes any string, any other format string can still be typed in.
            StandardValuesCollection values = new StandardValuesCollection(new string[] { "yyy", "ggg e" });
            return values;
        }
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter,
        /// using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <param name="sourceType">The origon type.</param>
        /// <returns>true if this converter can perform the conversion.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <param name="culture">A CultureInfo object.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Dereferences the value before testing its type, so a null value throws here instead
            // of reaching the base converter.
            if (value.GetType() == typeof(string))
            {
                return value;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Provides a type converter to convert MonthFormat objects to and from various other representations.
    /// </summary>
    internal class MonthFormatTypeConverter : TypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can provide a list of standard values.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <returns>Not used.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this converter is designed for when provided with a format context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <returns>Not used.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These strings are only the entries the designer offers in its drop-down; any string
            // typed in is passed through unchanged.
            StandardValuesCollection values = new StandardValuesCollection(new string[] { "MMMM", "MMM" });
            return values;
        }
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter,
        /// using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <param name="sourceType">The origon type.</param>
        /// <returns>true if this converter can perform the conversion.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a context for a type converter.</param>
        /// <param name="culture">A CultureInfo object.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A null value throws here from GetType rather than reaching the base converter.
            if (value.GetType() == typeof(string))
            {
                return value;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    #endregion //YearMonthFormat
}
