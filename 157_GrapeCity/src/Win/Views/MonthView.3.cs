/*
 * Holds one month view's display settings and computes the sizes its layout needs. Most setters
 * compare the new value with the stored one and, on a change, either call RefreshLayout or, when
 * the View is attached, repaint its client area. Setters that take a style or collection move
 * their PropertyChanged or CollectionChanged handler from the old object to the new one, so only
 * the current object triggers refreshes. The Preferred* getters measure text with one shared
 * static Graphics32, then add padding, bevel and border widths; PreferredSize combines them
 * through the grid. GetWeekIndex and GetUnDisplayTrailingDays do week arithmetic, using lookup
 * tables for years outside 1 to 9999.
 */
namespace GrapeCity.Win.Views {
	using GrapeCity.Win.Calendar;
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using GrapeCity.Win.Drawing;
	using System.ComponentModel;

	partial class MonthView {
		/// <summary>
		/// Internal use only
		/// </summary>
		internal partial class MonthData : BaseView.BaseViewData {

			/// <summary>
			/// Get or Set a value indicating the Zoom button is visivle
			/// </summary>
			public virtual bool ShowZoomButton {
				get { return _showZoomButton; }
				set {
					// Options that change cell sizes or areas call RefreshLayout; options that
					// only change how cells look, such as the today mark and its color, just
					// repaint.
					if (_showZoomButton != value) { 
						_showZoomButton = value;
						RefreshLayout();
					}
				}
			}
			/// <summary>
			/// Get or Set a value indicating the mark that indicates today's date is visible
			/// </summary>
			public virtual bool ShowTodayMark {
				get { return _showTodayMark; }
				set {
					if (value != _showTodayMark) {
						_showTodayMark = value;
						// Only an attached data object has a View to repaint; when it is detached
						// the value is just stored.
						if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
					}
				}
			}
			/// <summary>
			/// Get or Set the color of the mark that indicates today's date
			/// </summary>
			public virtual Color TodayMarkColor {
				// Color.Empty means "unset" here, so the getter reports DefaultTodayMarkColor
				// (Brown) and assigning Color.Empty restores the default. The setter compares the
				// raw field, so assigning Brown stores Brown instead of Empty.
				get { if (_todayMarkColor == Color.Empty) return DefaultTodayMarkColor; else return _todayMarkColor; }
				set {
					if (_todayMarkColor != value) {
						_todayMarkColor = value;
						if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
					}
				}
			}
			internal Color DefaultTodayMarkColor {
				get { return Color.Brown; }
			}

			/// <summary>
			/// Get or Set a value indicating the week number is visivle
			/// </summary>
			public virtual bool ShowWeekNumber {
				get { return _showWeekNumber; }
				set {
					if (value != _showWeekNumber) {
						_showWeekNumber = value;
						RefreshLayout();
					}
				}
			}
			/// <summary>
			/// Get or Set a value indicating the is visible
			/// </summary>
			public virtual Rokuyous ShowRokuyou {
				get { return _showRokuyou; }
				set {
					if (value != _showRokuyou) {
						_showRokuyou = value;
						RefreshLayout();
					}
				}
			}

			/// <summary>
			/// Get or Set a value indicating the alignment of the six-day NAS is displayed
			/// </summary>
			public virtual RokuyouAlignment RokuyouAlignment {
				get { return _rokuyouAlignment; }
				set {
					if (value != _rokuyouAlignment) {
						_rokuyouAlignment = value;
						RefreshLayout();
					}
				}
			}

			/// <summary>
			/// Get or Set the magnification of the character string to be displayed as a six-day NAS
			/// </summary>
			public virtual int RokuyouFontScale {
				get { return _rokuyouFontScale; }
				set {
					if (value != _rokuyouFontScale) {
						_rokuyouFontScale = value;
						RefreshLayout();
					}
				}
			}

			/// <summary>
			/// The returned font is new and owned by the caller; GetMaxRokuyouSize disposes it with
			/// a using block.
			/// </summary>
			private Font32 CreateRokuyouFont(Font32 dayFont32) {
				return CreateFontByScale(dayFont32, RokuyouFontScale);
			}

			/// <summary>
			/// Create the font for notes, scaled from the day font
			/// </summary>
			public Font32 CreateNoteFont(Font32 dayFont32) {
				return CreateFontByScale(dayFont32, NoteArea.NoteFontScale);
			}

			private Font32 CreateFontByScale(Font32 dayFont32, int scale) {
				// The scale is a percentage of the day font size: a 9pt day font at scale 50 gives
				// 4.5pt. At scale 5 the result, 0.45pt, is raised to 1.0pt, and a zero or negative
				// scale also ends at 1.0pt. The clamp keeps Font32 from getting a size below one
				// point.
				float newsize = (dayFont32.Size * scale) / 100.0F;
				if (newsize < 1.0F) {
					newsize = 1.0F;
				}
				return new Font32(dayFont32.Name, newsize,
					dayFont32.Style, dayFont32.CharSet);
			}

			/// <summary>
			/// Get or Set the width of the week-number area
			/// </summary>
			/// <remarks>WeekIndexWidth only works when ShowWeekNumber is True.</remarks>
			public virtual int WeekIndexWidth {
				get { return _weekIndexWidth; }
				set {
					// Negative widths throw; zero is accepted.
					if (value < 0)
						throw new ArgumentException();
					if (_weekIndexWidth != value) {
						_weekIndexWidth = value;
						RefreshLayout();
					}
				}
			}
			/// <summary>
			/// Get or Set the style of the week-number area
			/// </summary>
			public virtual Style WeekIndexStyle {
				get { return _weekIndexStyle; }
				set {
					// Both early returns skip the refresh when nothing changes, either because
					// both values are null or because the same style is assigned again. Otherwise
					// the handler leaves the old style before the field changes, so edits to a
					// style that is no longer assigned do not trigger a layout.
					if ((value == null) && (_weekIndexStyle == null))
						return;
					if ((value != null) && (_weekIndexStyle != null) && (_weekIndexStyle == value))
						return;
					if (_weekIndexStyle != null)
						_weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
					_weekIndexStyle = value;
					if (_weekIndexStyle != null)
						_weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
					RefreshLayout();
				}
			}
			protected internal virtual SelectionCollection TempSelections {
				get { return _tempSelections; }
				set {
					// The collection being replaced loses both handlers and has its MaxCount set
					// to -1 before it is let go.
					if (_tempSelections != null) {
						_tempSelections.SelectionAdding -= new SelectionAddingEventHandler(TempSelectionAdding);
						_tempSelections.CollectionChanged -= new CollectionChangeEventHandler(TempSelectionChanged);
						_tempSelections.MaxCount = -1;
					}
					if (value != null) {
						// The incoming dates are copied out and the collection is cleared before
						// MaxCount and the handlers are set. AddRange then adds them back, so
						// every existing date goes through TempSelectionAdding and the current
						// limit instead of bypassing them.
						DateTime[] ds = new DateTime[value.Count];
						for (int i = 0; i < value.Count; i++)
							ds[i] = value[i];
						value.Clear();
						_tempSelections = value;
						_tempSelections.MaxCount = MaxSelectionCount;
						_tempSelections.SelectionAdding += new SelectionAddingEventHandler(TempSelectionAdding);
						_tempSelections.CollectionChanged += new CollectionChangeEventHandler(TempSelectionChanged);
						_tempSelections.AddRange(ds);
					} else
						_tempSelections = null;
					if (IsAttached)
						View.Refresh(View.ClientRectangle, false, true, true);
				}
			}
			/// <summary>
			/// Get or Set the maximum number of selectable days allowed, as specified in the SelectionCollection property.
			/// </summary>
			public virtual int MaxSelectionCount {
				get { return _maxSelectionCount; }
				set {
					// Values of 1 or less throw, so at least two days are always selectable.
					if (value <= 1) throw new ArgumentException();
					if (_maxSelectionCount != value) {
						// When the current selection holds more dates than the new limit, it is
						// sorted before the limit is applied. The same limit is then pushed to
						// both Selections and TempSelections, so they stay in step.
						if (Selections.Count > value) Selections.Sort();
						_maxSelectionCount = value;
						Selections.MaxCount = value;
						TempSelections.MaxCount = value;
						if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
					}
				}
			}
			/// <summary>
			/// Get or Set the flat style appearance of the MonthView element.
			/// </summary>
			public virtual FlatStyle FlatStyle {
				get { return _flatStyle; }
				set {
					if (_flatStyle != value) {
						_flatStyle = value;
						// Unlike the other layout-affecting setters, FlatStyle calls RefreshLayout
						// only while the data object is attached.
						if (IsAttached)
							RefreshLayout();
					}
				}
			}
			/// <summary>
			/// Get or Set a object value indicating the MonthView element use the PatternFormatInfo object as header format.
			/// </summary>
			public virtual bool UseHeaderFormat {
				get { return _useHeaderFormat; }
				set {
					if (_useHeaderFormat != value) {
						_useHeaderFormat = value;
						if (IsAttached)
							View.Refresh(View.ClientRectangle, false, true, true);
					}
				}
			}
			public virtual bool ShowNotes {
				get { return _showNotes; }
				set {
					if (value != _showNotes) {
						_showNotes = value;
						RefreshLayout();
					}
				}
			}

			public virtual NoteArea NoteArea {
				get { return _noteArea; }
				set {
					if (value != _noteArea) {
						_noteArea = value;
						RefreshLayout();
					}
				}
			}
			public virtual NoteStyle DefaultNoteStyle {
				get { return _defaultNoteStyle; }
				set {
					// Both the old and the new style are dereferenced to move the PropertyChanged
					// handler, so neither may be null here.
					if (value != _defaultNoteStyle) {
						// r41056 unsubscript PropertyChanged
						_defaultNoteStyle.PropertyChanged -= new PropertyChangedEventHandler(DefaultNoteStylePropertyChanged);
						_defaultNoteStyle = value;
						// r41056 subscript PropertyChanged
						_defaultNoteStyle.PropertyChanged += new PropertyChangedEventHandler(DefaultNoteStylePropertyChanged);
						RefreshLayout();
					}
				}
			}
			public virtual CalendarNoteStyleCollection NoteStyles {
				get { return _noteStyles; }
				set {
					if (value != _noteStyles) {
						// The collection is swapped by reference, and this setter subscribes to no
						// events on it.
						_noteStyles = value;
						RefreshLayout();
					}
				}
			}
			public virtual CalendarNoteCollection Notes {
				get { return _notes; }
				set {
					if (value != _notes) {
						_notes = value;
						RefreshLayout();
					}
				}
			}
			// r41056 add PropertyChanged
			private void DefaultNoteStylePropertyChanged(object sender, PropertyChangedEventArgs e) {
				// r42586 Perform because BackColor, ForeColor is not reflected as soon as it is changed
				RefreshLayout();
			}

			public virtual StyleCollection Styles {
				get { return _styles; }
				set {
					// Before the old collection is dropped, any of HeaderStyle, TitleStyle or
					// DayStyle that belongs to it is set to null, so nothing keeps pointing into a
					// collection that is no longer assigned. The new collection is not scanned,
					// and the setter neither relayouts nor repaints.
					if (_styles != null) {
						if (_styles.IndexOf(HeaderStyle) != -1)
							HeaderStyle = null;
						if (_styles.IndexOf(TitleStyle) != -1)
							TitleStyle = null;
						if (_styles.IndexOf(DayStyle) != -1)
							DayStyle = null;
						_styles.CollectionChanged -= new CollectionChangeEventHandler(StylesCollectionChanged);
					}
					_styles = value;
					if (_styles != null)
						_styles.CollectionChanged += new CollectionChangeEventHandler(StylesCollectionChanged);
				}
			}
			/// <summary>
			/// Get or Set the substyle collection
			/// </summary>
			public virtual SubStyleCollection SubStyles {
				get { return _subStyles; }
				set {
					// Every sub style taken from the old collection is cleared first: selection,
					// trailing, each day-of-week and each holiday entry. InnerDayOfWeekStyles can
					// return fresh placeholder objects for missing weekdays, so clearing a
					// placeholder's SubStyle has no lasting effect.
					if (_subStyles != null) {
						if (_subStyles.IndexOf(SelectionStyle) != -1)
							SelectionStyle = null;
						if (_subStyles.IndexOf(TrailingStyle) != -1)
							TrailingStyle = null;
						foreach (var dayOfWeekStyle in this.InnerDayOfWeekStyles) {
							if (_subStyles.IndexOf(dayOfWeekStyle.SubStyle) != -1)
								dayOfWeekStyle.SubStyle = null;
						}
						if (HolidayStyles != null) {
							for (int i = 0; i < HolidayStyles.Count; i++)
								if (_subStyles.IndexOf(HolidayStyles[i].SubStyle) != -1)
									HolidayStyles[i].SubStyle = null;
						}

						_subStyles.CollectionChanged -= new CollectionChangeEventHandler(SubStylesCollectionChanged);
					}
					_subStyles = value;
					if (_subStyles != null)
						_subStyles.CollectionChanged += new CollectionChangeEventHandler(SubStylesCollectionChanged);
				}
			}
			/// <summary>
			/// Get or Set the milliseconds to wait before showing the tip. Zero means zero delay and negative value means no tip will be shown
			/// </summary>
			public virtual int TipInterval {
				get { return _tipInterval; }
				set {
					// Negative values throw and zero is accepted; no refresh follows because the
					// value only affects tips.
					if (value < 0)
						throw new ArgumentException();
					_tipInterval = value;
				}
			}
			/// <summary>
			/// Get or Set the style of the title
			/// </summary>
			public virtual Style TitleStyle {
				get { return _titleStyle; }
				set {
					if ((value == null) && (_titleStyle == null))
						return;
					if ((value != null) && (_titleStyle != null) && (_titleStyle == value))
						return;
					if (_titleStyle != null)
						_titleStyle.PropertyChanged -= new PropertyChangedEventHandler(TitleStylePropertyChanged);
					this._titleStyle = value;
					if (_titleStyle != null)
						_titleStyle.PropertyChanged += new PropertyChangedEventHandler(TitleStylePropertyChanged);
					RefreshLayout();
				}
			}
			/// <summary>
			/// Get or Set the style of the leading area
			/// </summary>
			public virtual SubStyle TrailingStyle {
				get { return _trailingStyle; }
				set {
					if ((value == null) && (_trailingStyle == null))
						return;
					if ((value != null) && (_trailingStyle != null) && (_trailingStyle == value))
						return;
					if (_trailingStyle != null)
						_trailingStyle.PropertyChanged -= new PropertyChangedEventHandler(TrailingStylePropertyChanged);
					_trailingStyle = value;
					if (_trailingStyle != null)
						_trailingStyle.PropertyChanged += new PropertyChangedEventHandler(TrailingStylePropertyChanged);
					// The trailing style only changes colors and fonts of cells that are already
					// placed, so the setter repaints without a relayout.
					if (IsAttached)
						View.Refresh(View.ClientRectangle, false, true, true);
				}
			}
			/// <summary>
			/// Get or Set the styles for weekdays headers
			/// </summary>
			public virtual WeekdaysStyle Weekdays
			{
				get { return _weekdays; }
				set
				{
					// All three events are moved together: property changes on the weekdays
					// object, on its day-of-week styles and on their sub styles.
					if (value != _weekdays)
					{
						if (_weekdays != null)
						{
							_weekdays.PropertyChanged -= new PropertyChangedEventHandler(WeekdaysPropertyChanged);
							_weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
							_weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
						}
						_weekdays = value;
						if (_weekdays != null)
						{
							_weekdays.PropertyChanged += new PropertyChangedEventHandler(WeekdaysPropertyChanged);
							_weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
							_weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
						}
						RefreshLayout();
					}
				}
			}
			/// <summary>
			/// Get or Set the year of the week
			/// </summary>
			public int Year
			{
				get { return _year; }
				// No validation and no refresh happen here. GetUnDisplayTrailingDays reads Year
				// and Month, and Month must be 1 to 12 there because it indexes the lookup tables.
				set { _year = value; }
			}
			/// <summary>
			/// Get or Set the month of the week
			/// </summary>
			public int Month
			{
				get { return _month; }
				set { _month = value; }
			}
			public virtual Size PreferredSize {
				get
				{
					// When week numbers are shown, one cell must fit both kinds of content, so
					// each dimension takes the larger value: a 30x20 day and a 26x24 week number
					// give 30x24. The grid size then gets the margins, and its height also gets
					// the header height.
					Size day = PreferredDayUnitSize;
					if (ShowWeekNumber) {
						Size week = PreferredWeekNumberUnitSize;
						day.Width = Math.Max(day.Width, week.Width);
						day.Height = Math.Max(day.Height, week.Height);
					}
					Size grid = InternalLines.PreferredSize(PreferredTitleUnitSize, day, PreferredWeekIndexWidth);
					return new Size(
						grid.Width + MonthMargins.Left + MonthMargins.Right,
						grid.Height + MonthMargins.Top + MonthMargins.Bottom + PreferredHeaderHeight);
				}
			}
			/// <summary>
			/// Get preferred height of the header area
			/// </summary>
			public int PreferredHeaderHeight
			{
				get
				{
					Font32 font;
					Style style = GetHeaderStyle(false, out font);
					int ret;
					if (ShowHeader)
					{
						// The border adds 2 for FixedSingle and 4 for Fixed3D. When the XP theme
						// style applies, Fixed3D counts as 2.
						int size = (style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
							(style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0;
						// A detached object has no View, so it is measured as if no theme were
						// active.
						bool b = IsAttached ? View.IsThemeActived : false;
						if (style.BorderStyle == BorderStyle.Fixed3D && RenderWithXPThemeStyle(b))
							size = 2;
						// The height is the font height plus 8 padding, plus twice the absolute
						// bevel width, plus the border. Example: font height 15, bevel -2 and
						// FixedSingle give 15+8+4+2 = 29. A hidden header returns 0.
						ret = style.Font.Height + 6 + 2;
						ret += (style.Bevel.Width < 0 ? -1 : 1) * 2 * style.Bevel.Width;
						ret += size;
					}
					else ret = 0;
					return ret;
				}
			}
			/// <summary>
			/// The non-short-circuit &amp; evaluates both sides. The result is true only for Popup
			/// or System while a theme is active.
			/// </summary>
			protected virtual bool RenderWithXPThemeStyle(bool isThemeActived) { return (FlatStyle == FlatStyle.Popup || FlatStyle == FlatStyle.System) & isThemeActived; }
			/// <summary>
			/// Get the max preferred width & height of the day title
			/// </summary>
			public Size PreferredTitleUnitSize
			{
				get
				{
					Font32 font;
					// The width is that of the widest of the seven day names. The height is the
					// style font height, or 0 when every name measures zero wide. Padding of 8,
					// twice the absolute bevel and the border are then added to both dimensions.
					// Example: widest name 14, font height 12, bevel 1 and Fixed3D give 14+8+2+4 =
					// 28 by 12+8+2+4 = 26.
					Style style = GetTitleStyle(true, out font);
					Size	size = Size.Empty;
					foreach (var dayOfWeekStyle in InnerDayOfWeekStyles) {
						int width = Graphics32.MeasureStringSingleLine(dayOfWeekStyle.DayName, font).Width;
						if (width > size.Width)
							size.Width = width;
					}
					size.Height = (size.Width == 0) ? 0 : style.Font.Height;
					size.Width += 8;
					size.Height += 8;
					size.Width = size.Width + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Height = size.Height + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Width = size.Width + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					size.Height = size.Height + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					// The font passed out by GetTitleStyle with true is disposed here, as in the
					// other getters that pass true. PreferredHeaderHeight passes false and does
					// not dispose.
					font.Dispose();
					return size;
				}
			}
			/// <summary>
			/// Get the max preferred width & height of the day area
			/// </summary>
			public Size PreferredDayUnitSize
			{
				get
				{
					Font32 font;
					GrapeCity.Win.Calendar.Style style = GetDayStyle(true, out font);
					// The day cell is sized from the sample string ImageAndTextDisplayAreaString,
					// not from real dates.
					Size size = Graphics32.MeasureStringSingleLine(ImageAndTextDisplayAreaString, font);
					if (ShowRokuyou != Rokuyous.None) {
						Size rokuyouSize = GetMaxRokuyouSize(font);
						// Left and Right alignments place the text beside the day, so widths add
						// and heights take the larger. Top and Bottom alignments stack it, so
						// heights add and widths take the larger. With a 20x14 day and 24x10 text,
						// LeftTop gives 44x14 and TopLeft gives 24x24. Alignment values not listed
						// leave the size unchanged.
						switch (RokuyouAlignment) {
							case GrapeCity.Win.Calendar.RokuyouAlignment.LeftTop:
							case GrapeCity.Win.Calendar.RokuyouAlignment.LeftMiddle:
							case GrapeCity.Win.Calendar.RokuyouAlignment.LeftBottom:
							case GrapeCity.Win.Calendar.RokuyouAlignment.RightTop:
							case GrapeCity.Win.Calendar.RokuyouAlignment.RightMiddle:
							case GrapeCity.Win.Calendar.RokuyouAlignment.RightBottom:
								size.Height = Math.Max(size.Height, rokuyouSize.Height);
								size.Width += rokuyouSize.Width;
								break;
							case GrapeCity.Win.Calendar.RokuyouAlignment.TopLeft:
							case GrapeCity.Win.Calendar.RokuyouAlignment.TopCenter:
							case GrapeCity.Win.Calendar.RokuyouAlignment.TopRight:
							case GrapeCity.Win.Calendar.RokuyouAlignment.BottomLeft:
							case GrapeCity.Win.Calendar.RokuyouAlignment.BottomCenter:
							case GrapeCity.Win.Calendar.RokuyouAlignment.BottomRight:
								size.Width = Math.Max(size.Width, rokuyouSize.Width);
								size.Height += rokuyouSize.Height;
								break;
						}
					}


					// The same padding, bevel and border additions as in PreferredTitleUnitSize
					// follow, this time with the day style.
					size.Height += 8;
					size.Width += 8;

					size.Height = size.Height + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Width = size.Width + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Height = size.Height + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					size.Width = size.Width + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					font.Dispose();
					return size;
				}
			}
			private Size GetMaxRokuyouSize(Font32 dayStyleFont32) {
				// The six texts are measured with the scaled font, and the maximum width and the
				// maximum height are taken separately, so they may come from different texts. The
				// font is disposed when the using block ends, before the loop runs.
				Size max = Size.Empty;
				Size[] sizes = new Size[6];
				using (Font32 font32 = CreateRokuyouFont(dayStyleFont32)) {
					sizes[0] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Butsumetsu), font32);
					sizes[1] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Senbu), font32);
					sizes[2] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Senshou), font32);
					sizes[3] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Shakkou), font32);
					sizes[4] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Taian), font32);
					sizes[5] = Graphics32.MeasureStringSingleLine(Calendar.RokuyouHelper.GetRokuyouText(Rokuyous.Tomobiki), font32);
				}
				for (int i = 0; i < sizes.Length; i++) {
					if (max.Width < sizes[i].Width) {
						max.Width = sizes[i].Width;
					}
					if (max.Height < sizes[i].Height) {
						max.Height = sizes[i].Height;
					}
				}
				return max;
			}

			/// <summary>
			/// Get the max preferred width & height of the week-number area
			/// </summary>
			public Size PreferredWeekNumberUnitSize
			{
				get
				{
					Font32 font;
					Style style = GetWeekIndexStyle(true, out font);
					// A week-number cell is measured with the same sample string as a day cell but
					// with the week index style, and no extra text is added.
					Size size = Graphics32.MeasureStringSingleLine(ImageAndTextDisplayAreaString, font);
					size.Height += 8;
					size.Width += 8;
					size.Height = size.Height + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Width = size.Width + ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
					size.Height = size.Height + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					size.Width = size.Width + ((style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
						((style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0));
					font.Dispose();
					return size;
				}
			}
			/// <summary>
			/// 週番号領域の推奨幅を取得します。
			/// </summary>
			public int PreferredWeekIndexWidth {
				get {
					Font32 font;
					Style style = GetWeekIndexStyle(true, out font);
					int width;
					// The width is 0 when week numbers are hidden, but the font is still fetched
					// and disposed. When shown, the text width gets 4 of padding, not 8, then
					// twice the absolute bevel and the border. The WeekIndexWidth property is not
					// read here.
					if (ShowWeekNumber) {
						width = Graphics32.MeasureStringSingleLine(ImageAndTextDisplayAreaString, font).Width + 4;
						width += ((style.Bevel.Width < 0) ? -1 : 1) * style.Bevel.Width * 2;
						width += (style.BorderStyle == BorderStyle.FixedSingle) ? 2 :
							(style.BorderStyle == BorderStyle.Fixed3D) ? 4 : 0;
					} else width = 0;
					font.Dispose();
					return width;
				}
			}
			/// <summary>
			/// DayOfWeekStyleオブジェクトの配列を返します。
			/// (返される配列の長さは常に【7】になります。)
			/// </summary>
			internal DayOfWeekStyle[] InnerDayOfWeekStyles {
				get {
					// 曜日の順番は外部から指定した順番と一致しない可能性がありますので、
					// 一致が保障される日曜日・月曜日・... の順番で配列を返します。
					if (Weekdays != null) {
						// A new array is built on each call. Each missing weekday gets a fresh
						// placeholder named from DayNameResources.Names, indexed 0 for Sunday to 6
						// for Saturday, so changes made to a placeholder are not kept.
						return new DayOfWeekStyle[] {
							// null⇒ReflectTitle.None 設定となるフォーマット
							Weekdays.Sunday == null ? new DayOfWeekStyle(DayNameResources.Names[0], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Sunday,
							Weekdays.Monday == null ? new DayOfWeekStyle(DayNameResources.Names[1], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Monday,
							Weekdays.Tuesday == null ? new DayOfWeekStyle(DayNameResources.Names[2], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Tuesday,
							Weekdays.Wednesday == null ? new DayOfWeekStyle(DayNameResources.Names[3], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Wednesday,
							Weekdays.Thursday == null ? new DayOfWeekStyle(DayNameResources.Names[4], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Thursday,
							Weekdays.Friday == null ? new DayOfWeekStyle(DayNameResources.Names[5], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Friday,
							Weekdays.Saturday == null ? new DayOfWeekStyle(DayNameResources.Names[6], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Saturday
						};
					} else {
						return new DayOfWeekStyle[] {
                            new DayOfWeekStyle(DayNameResources.Names[0], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[1], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[2], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[3], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[4], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[5], ReflectTitle.None, null, WeekFlags.None),
                            new DayOfWeekStyle(DayNameResources.Names[6], ReflectTitle.None, null, WeekFlags.None)
                        };
					}
				}
			}
			/// <summary>
			/// Get the lines of the view, or CalendarControl.DefaultLines when null.
			/// </summary>
			internal GrapeCity.Win.Calendar.Grid InternalLines {
				get {
					// The lookup falls back in three steps: this object's Lines, then the owner's
					// DefaultLines, then this object's own DefaultLines.
					if (Lines != null) return Lines; else {
						if (Owner != null) return Owner.DefaultLines; else return DefaultLines;
					}
				}
			}
			/// <summary>
			/// 32ビットGDI互換描画オブジェクトを取得します。
			/// </summary>
			/// <remarks>
			/// このプロパティは【幅=1,高さ=1】のビットマップを作成するため、
			/// MSHTML上で並べて表示させる場合は使用しないでください。
			/// </remarks>
			public static Graphics32 Graphics32 {
				get {
					// The drawing object is created once on first use and kept in a static field,
					// so every instance measures with the same Graphics32.
					if (_graphics32 == null) {
						// WMF,PNG対策
						Bitmap bmp = new Bitmap(1, 1);
						_graphics32 = Graphics32.FromImage(bmp);
					}
					return _graphics32;
				}
			}

			/// <summary>
			/// Get the index of the week in the year that contains the given day
			/// </summary>
			public static int GetWeekIndex(int year, int month, int day, int firstDayOfWeek, bool first) {
				// Years 0 and 10000 are accepted and use the tables. The day is only checked
				// against 1 to 31, not against the length of the month.
				if (year < 0 || year > 10000 || month < 1 || month > 12 || day < 1 || day > 31)
					throw new ArgumentException();
				int daysBefore = 0;
				if (year == 0 || year == 10000) {
					for (int m = 1; m < month; m++)
						daysBefore += CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[m - 1];
				} else {
					for (int m = 1; m < month; m++)
						daysBefore += DateTime.DaysInMonth(year, m);
				}
				// For the table years, the weekday comes from the first entry of
				// OutsideYearFirstWeekday, the one for January.
				int yearFirstWeekday = (year > 0 && year < 10000) ? (int)new DateTime(year, 1, 1).DayOfWeek :
					CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[0];
				// The offset is the number of days from the first day of the week to 1 January,
				// taken modulo 7. With 1 January on weekday 0 and firstDayOfWeek 1, it is 7-1+0 =
				// 6.
				int offset = (yearFirstWeekday >= firstDayOfWeek) ? yearFirstWeekday - firstDayOfWeek : 7 - firstDayOfWeek + yearFirstWeekday;
				int total = daysBefore + offset + day;
				// With offset 3, 4 January gives total 7 and week 1. On 5 January the total is 8,
				// which gives 8/7+1 = 2, or 1 when first is true. The first flag returns 1 for
				// every total that is not a multiple of 7, whatever the month.
				if (total % 7 == 0)
					return total / 7;
				return first ? 1 : total / 7 + 1;
			}

			/// <summary>
			/// Get the numbers of leading and trailing days that are not displayed
			/// </summary>
			protected void GetUnDisplayTrailingDays(out int pre, out int post) {
				// Dates are laid out as 6 rows of 7, so the leading and trailing cells plus the
				// days of the month always add up to 42.
				int firstDay = (int)InternalFirstDayOfWeek;
				int monthFirstWeekday = (Year > 0 && Year < 10000) ? (int)new DateTime(Year, Month, 1).DayOfWeek :
					CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
				int daysInMonth = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) :
					CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[Month - 1];
				int index = (Owner == null) ? 0 : Owner.IndexOf(this);
				int count = (Owner == null) ? 1 : Owner.Count;
				int leading;
				// A 28-day month that starts on the first day of the week fills exactly four rows.
				// EmptyRows.Both then places a whole empty week before it (pre 7, post 7);
				// otherwise pre is 0 and post is 14.
				if (monthFirstWeekday == firstDay && daysInMonth == 28)
					leading = (EmptyRows == EmptyRows.Both) ? 7 : 0;
				else
					leading = (monthFirstWeekday >= firstDay) ? monthFirstWeekday - firstDay : 7 - firstDay + monthFirstWeekday;
				pre = leading;
				// Example: a 31-day month starting on weekday 3, with the week starting on 0,
				// gives pre 3 and post 42-3-31 = 8.
				post = 42 - pre - daysInMonth;
				// With ShowTrailing on and several months, the first month zeroes pre and the last
				// zeroes post, while middle months keep both. A single month zeroes both. With
				// ShowTrailing off, the computed counts are returned unchanged.
				if (ShowTrailing && count > 1) {
					if (index == 0) pre = 0;
					else if (index == count - 1) post = 0;
				} else if (ShowTrailing && count == 1) {
					pre = 0;
					post = 0;
				}
			}
		}
	}
}
