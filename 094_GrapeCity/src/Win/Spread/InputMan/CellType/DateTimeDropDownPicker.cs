/*
 * Implements a drop-down picker that puts a date scroll picker and a time scroll picker behind two
 * painted tabs, inside one nested control. Until CreateRootView builds that nested
 * ScrollDateTimePicker, the outer properties keep their values in private fields or in the base
 * class. SyncPropertiesToChildViews later copies those values down. After that, property setters
 * write to both child pickers, and getters read the date picker. The nested control measures and
 * paints the tab strip and switches the shown child when a tab is clicked. It re-places and
 * resizes the children on every layout, size or font change. DateTime joins the date part of one
 * child with the time part of the other.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Win.Spread.InputMan;
    using GrapeCity.Win.Views;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
    using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;

    /// <summary>
    /// Represents Date and Time DropDownPicker
    /// </summary>
    public class DateTimeDropDownPicker : DropDownPicker
    {
        /// <summary>
        /// Only hands the date view to the base class. The nested control is not created here, so
        /// the guarded properties fall back to their cached values until CreateRootView runs.
        /// </summary>
        internal DateTimeDropDownPicker( DateView dateView )
            : base( dateView )
        {
        }

        /// <summary>
        /// Stays null until CreateRootView. Scroll checks for null. DateTime, Picker,
        /// InitRootViewSize and the RootView event handlers use this field directly, so they rely
        /// on the root view already existing.
        /// </summary>
        private ScrollDateTimePicker _scrollDateTimePicker;

        /// <summary>
        /// Gets or sets the type of ScrollField(s) that are displayed.
        /// </summary>
        [SRDescription( "DropDownPicker.ShowPickers" )]
        [DefaultValue( PickerDisplayOptions.Both )]
        public PickerDisplayOptions ShowPickers
        {
            get
            {
                // Before the child views are ready, the value lives in _showPickers.
                // SyncPropertiesToChildViews pushes it to the nested control later.
                if( IsChildViewsNotReady() )
                {
                    return _showPickers;
                }

                return _scrollDateTimePicker.ShowPickers;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    _showPickers = value;
                    return;
                }

                _scrollDateTimePicker.ShowPickers = value;
            }
        }

        /// <summary>
        /// Holds ShowPickers only for the period before the nested control exists. After that, the
        /// nested control's own field is the one that counts.
        /// </summary>
        private PickerDisplayOptions _showPickers;

        /// <summary>
        /// Gets or sets the background color of the picker.
        /// </summary>
        [SRDescription( "DropDownPicker.BackColor" )]
        public override Color BackColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.BackColor;
                }

                // Getters read only the date picker because every setter below writes the same
                // value to both pickers. The two children are therefore expected to stay equal.
                return _scrollDateTimePicker.DatePicker.BackColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.BackColor = value;
                    return;
                }

                // Once the view exists the value goes only to the children and not to
                // base.BackColor. The base value keeps whatever was set before creation.
                _scrollDateTimePicker.DatePicker.BackColor = value;
                _scrollDateTimePicker.TimePicker.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected item.
        /// </summary>
        [SRDescription( "DropDownPicker.SelectedBackColor" )]
        public override Color SelectedBackColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.SelectedBackColor;
                }

                // Same split as BackColor: read from the date picker, write to both pickers.
                return _scrollDateTimePicker.DatePicker.SelectedBackColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.SelectedBackColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.SelectedBackColor = value;
                _scrollDateTimePicker.TimePicker.SelectedBackColor = value;
            }
        }


        /// <summary>
        /// Gets or sets the background color of the picker buttons.
        /// </summary>
        [SRDescription( "DropDownPicker.ButtonBackColor" )]
        public override Color ButtonBackColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.ButtonBackColor;
                }

                return _scrollDateTimePicker.DatePicker.ButtonBackColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.ButtonBackColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.ButtonBackColor = value;
                _scrollDateTimePicker.TimePicker.ButtonBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the picker buttons.
        /// </summary>
        [SRDescription( "DropDownPicker.ButtonForeColor" )]
        public override Color ButtonForeColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.ButtonForeColor;
                }

                return _scrollDateTimePicker.DatePicker.ButtonForeColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.ButtonForeColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.ButtonForeColor = value;
                _scrollDateTimePicker.TimePicker.ButtonForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of a picker control.
        /// </summary>
        [SRDescription( "DropDownPicker.FlatStyle" )]
        [DefaultValue( FlatStyle.Standard )]
        public override FlatStyle FlatStyle
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.FlatStyle;
                }

                // FlatStyle follows the shared pattern: cached in the base class before creation,
                // then mirrored on both children.
                return _scrollDateTimePicker.DatePicker.FlatStyle;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.FlatStyle = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.FlatStyle = value;
                _scrollDateTimePicker.TimePicker.FlatStyle = value;
            }
        }

        /// <summary>
        /// Gets and sets the foreground color of the picker.
        /// </summary>
        [SRDescription( "DropDownPicker.ForeColor" )]
        public override Color ForeColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.ForeColor;
                }

                return _scrollDateTimePicker.DatePicker.ForeColor;
            }

            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.ForeColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.ForeColor = value;
                _scrollDateTimePicker.TimePicker.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border color of the selected item.
        /// </summary>
        [SRDescription( "DropDownPicker.SelectedBorderColor" )]
        public override Color SelectedBorderColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.SelectedBorderColor;
                }

                return _scrollDateTimePicker.DatePicker.SelectedBorderColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.SelectedBorderColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.SelectedBorderColor = value;
                _scrollDateTimePicker.TimePicker.SelectedBorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border color of the single border.
        /// </summary>
        [SRDescription( "DropDownPicker.SingleBorderColor" )]
        public override Color SingleBorderColor
        {
            get
            {
                // Unlike the other colors, the getter always reads the base value, even after the
                // children exist. The nested tab border color is only ever written from here.
                return base.SingleBorderColor;
            }
            set
            {
                // Any non-empty color whose alpha is below 255 is rejected, while Color.Empty
                // passes. For example, Color.FromArgb(128, 255, 0, 0) throws, but opaque red is
                // accepted.
                if( value.IsEmpty == false && value.A < 255 )
                {
                    throw new ArgumentException( SR.GetString( "ArgumentException.ColorException", "SingleBorderColor" ) );
                }

                // The base value is stored before the readiness check, so it is kept in both
                // states and is also forwarded to TabBorderColor once the nested control exists.
                base.SingleBorderColor = value;

                if( IsChildViewsNotReady() )
                {
                    return;
                }

                _scrollDateTimePicker.TabBorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected item.
        /// </summary>
        [SRDescription( "DropDownPicker.SelectedForeColor" )]
        public override Color SelectedForeColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.SelectedForeColor;
                }

                return _scrollDateTimePicker.DatePicker.SelectedForeColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.SelectedForeColor = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.SelectedForeColor = value;
                _scrollDateTimePicker.TimePicker.SelectedForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the selection.
        /// </summary>
        [SRDescription( "DropDownPicker.SelectionRenderMode" )]
        public override SelectionRenderMode SelectionRenderMode
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return base.SelectionRenderMode;
                }

                return _scrollDateTimePicker.DatePicker.SelectionRenderMode;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    base.SelectionRenderMode = value;
                    return;
                }

                _scrollDateTimePicker.DatePicker.SelectionRenderMode = value;
                _scrollDateTimePicker.TimePicker.SelectionRenderMode = value;
            }
        }

        /// <summary>
        /// Sets or gets a Color containing the tabText fore color.
        /// </summary>
        [SRDescription( "DropDownPicker.TabForeColor" )]
        public Color TabForeColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    // An empty cached color is reported as the nested control's default tab text
                    // color instead of as Empty.
                    if( Color.Empty == _tabForeColor )
                    {
                        return ScrollDateTimePicker.DEFAULT_TABFORECOLOR;
                    }

                    return _tabForeColor;
                }

                return _scrollDateTimePicker.TabForeColor;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    _tabForeColor = value;
                    return;
                }

                _scrollDateTimePicker.TabForeColor = value;
            }
        }

        /// <summary>
        /// Only the date part of one child and the time part of the other are used, and
        /// milliseconds are dropped. For example, a date picker on day 5 of month 3 and a time
        /// picker at 14:30:15 give that day at 14:30:15.000.
        /// </summary>
        internal override DateTime DateTime
        {
            get
            {
                DateTime date = _scrollDateTimePicker.DatePicker.DateTime;
                DateTime time = _scrollDateTimePicker.TimePicker.DateTime;
                return new DateTime( date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second );
            }

            set
            {
                // UpdateScrollFields receives the whole value before the individual fields are
                // assigned. Scroll field indexes 0, 1 and 2 are year, month and day here, and
                // hour, minute and second on the time picker.
                _scrollDateTimePicker.DatePicker.Picker.UpdateScrollFields( value );
                _scrollDateTimePicker.DatePicker.Picker.ScrollFields[0].Value = value.Year.ToString();
                _scrollDateTimePicker.DatePicker.Picker.ScrollFields[1].Value = value.Month.ToString();
                _scrollDateTimePicker.DatePicker.Picker.ScrollFields[2].Value = value.Day.ToString();

                // Field values are plain unpadded integer strings, so 7 minutes becomes "7".
                _scrollDateTimePicker.TimePicker.Picker.ScrollFields[0].Value = value.Hour.ToString();
                _scrollDateTimePicker.TimePicker.Picker.ScrollFields[1].Value = value.Minute.ToString();
                _scrollDateTimePicker.TimePicker.Picker.ScrollFields[2].Value = value.Second.ToString();
            }
        }

        /// <summary>
        /// Cached tab text color used before the nested control exists. SyncPropertiesToChildViews
        /// copies it down.
        /// </summary>
        private Color _tabForeColor = ScrollDateTimePicker.DEFAULT_TABFORECOLOR;

        /// <summary>
        /// Gets or sets the header background color.
        /// </summary>
        [SRDescription( "DropDownPicker.HeaderBackColor" )]
        public Color HeaderBackColor
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    if( Color.Empty == _headerBackColor )
                    {
                        // An empty cached header color is reported as the Windows Forms default
                        // control back color.
                        return System.Windows.Forms.Control.DefaultBackColor;
                    }

                    return _headerBackColor;
                }

                return _scrollDateTimePicker.HeaderBackColor;
            }
            set
            {
                // Same opacity rule as SingleBorderColor: a non-empty color with alpha below 255
                // throws, before any value is stored.
                if( value.IsEmpty == false && value.A < 255 )
                {
                    throw new ArgumentException( SR.GetString( "ArgumentException.ColorException", "HeaderBackColor" ) );
                }

                if( IsChildViewsNotReady() )
                {
                    _headerBackColor = value;
                    return;
                }

                _scrollDateTimePicker.HeaderBackColor = value;
            }
        }
        /// <summary>
        /// Cached header color used until the nested control exists. In the nested control this
        /// value becomes the control's own BackColor.
        /// </summary>
        private Color _headerBackColor = ScrollDateTimePicker.DEFAULT_HEADERBACKCOLOR;

        /// <summary>
        /// Gets or custom tab text for Date tab
        /// </summary>
        [SRDescription( "DropDownPicker.DateTabText" )]
        public string DateTabText
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return _dateTabText;
                }

                return _scrollDateTimePicker.DateTabText;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    _dateTabText = value;
                    return;
                }

                _scrollDateTimePicker.DateTabText = value;
            }
        }
        /// <summary>
        /// Cached date tab caption, which starts as the resource-loaded default text.
        /// </summary>
        private string _dateTabText = ScrollDateTimePicker.DEFAULT_DATETABTEXT;

        /// <summary>
        /// Gets or custom tab text for Time tab
        /// </summary>
        [SRDescription( "DropDownPicker.TimeTabText" )]
        public string TimeTabText
        {
            get
            {
                if( IsChildViewsNotReady() )
                {
                    return _timeTabText;
                }

                return _scrollDateTimePicker.TimeTabText;
            }
            set
            {
                if( IsChildViewsNotReady() )
                {
                    _timeTabText = value;
                    return;
                }

                _scrollDateTimePicker.TimeTabText = value;
            }
        }
        /// <summary>
        /// Cached time tab caption, which starts as the resource-loaded default text.
        /// </summary>
        private string _timeTabText = ScrollDateTimePicker.DEFAULT_TIMETABTEXT;

        /// <summary>
        /// Returns the scroll-field picker of whichever child is currently shown, so base-class
        /// behaviour acts on the visible tab. This has no null check, so it needs the root view to
        /// exist.
        /// </summary>
        internal override ScrollFieldPicker Picker
        {
            get
            {
                return _scrollDateTimePicker.CurrentPicker.Picker;
            }
        }

        /// <summary>
        /// Pushes every cached value into the nested control after the base sync. Inherited
        /// appearance values come through the public getters. This class's own cached values come
        /// from the private fields.
        /// </summary>
        internal override void SyncPropertiesToChildViews()
        {
            base.SyncPropertiesToChildViews();
            // ShowPickers is applied first. Its setter rebuilds the child list only when the mode
            // actually changes.
            _scrollDateTimePicker.ShowPickers = _showPickers;
            _scrollDateTimePicker.DatePicker.BackColor = BackColor;
            _scrollDateTimePicker.TimePicker.BackColor = BackColor;
            _scrollDateTimePicker.DatePicker.SelectedBackColor = SelectedBackColor;
            _scrollDateTimePicker.TimePicker.SelectedBackColor = SelectedBackColor;
            _scrollDateTimePicker.DatePicker.ButtonBackColor = ButtonBackColor;
            _scrollDateTimePicker.TimePicker.ButtonBackColor = ButtonBackColor;
            _scrollDateTimePicker.DatePicker.ButtonForeColor = ButtonForeColor;
            _scrollDateTimePicker.TimePicker.ButtonForeColor = ButtonForeColor;
            _scrollDateTimePicker.DatePicker.FlatStyle = FlatStyle;
            _scrollDateTimePicker.TimePicker.FlatStyle = FlatStyle;
            _scrollDateTimePicker.DatePicker.ForeColor = ForeColor;
            _scrollDateTimePicker.TimePicker.ForeColor = ForeColor;
            _scrollDateTimePicker.DatePicker.SelectedBorderColor = SelectedBorderColor;
            _scrollDateTimePicker.TimePicker.SelectedBorderColor = SelectedBorderColor;
            // The single border color is reused as the color of the tab outline.
            _scrollDateTimePicker.TabBorderColor = SingleBorderColor;
            _scrollDateTimePicker.DatePicker.SelectedForeColor = SelectedForeColor;
            _scrollDateTimePicker.TimePicker.SelectedForeColor = SelectedForeColor;
            _scrollDateTimePicker.DatePicker.SelectionRenderMode = SelectionRenderMode;
            _scrollDateTimePicker.TimePicker.SelectionRenderMode = SelectionRenderMode;
            _scrollDateTimePicker.TabForeColor = _tabForeColor;
            _scrollDateTimePicker.HeaderBackColor = _headerBackColor;
            _scrollDateTimePicker.DateTabText = _dateTabText;
            _scrollDateTimePicker.TimeTabText = _timeTabText;
            // Both children get the picker's Font so their scroll fields match in size.
            _scrollDateTimePicker.TimePicker.Font = Font;
            _scrollDateTimePicker.DatePicker.Font = Font;
        }

        /// <summary>
        /// Mouse wheel input can arrive before the nested control is built, so it is ignored in
        /// that case. Otherwise it goes to the currently shown child.
        /// </summary>
        internal override void Scroll( MouseEventArgs e )
        {
            if( _scrollDateTimePicker == null )
            {
                return;
            }

            _scrollDateTimePicker.Scroll( e );
        }

        /// <summary>
        /// This is the point where _scrollDateTimePicker becomes non-null. Both children's root
        /// views are created before it is returned, so later size and sync calls can use
        /// DatePicker.RootView and TimePicker.RootView.
        /// </summary>
        internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateRootView()
        {
            _scrollDateTimePicker = new ScrollDateTimePicker( OwnerDateView );
            _scrollDateTimePicker.CreateChildViews();

            return _scrollDateTimePicker;
        }

        /// <summary>
        /// The default size is scaled by the ratio of measured font heights, and the tab strip
        /// height is added unscaled. For example, a font height of 24 against a default of 16 gives
        /// 1.5, so a width of 200 becomes 300. Equal heights skip the division entirely. The int
        /// casts truncate.
        /// </summary>
        internal override System.Drawing.Size GetPreferredSize()
        {
            if( MeasureFontHeight( Font ) == MeasureFontHeight( DEFAULT_FONT ) )
            {
                return new Size( DEFAULT_SIZE.Width, DEFAULT_SIZE.Height + GetTabHeight() );
            }
            double scale = ( double )MeasureFontHeight( Font ) / MeasureFontHeight( DEFAULT_FONT );
            return new Size( ( int )( DEFAULT_SIZE.Width * scale ), ( int )( DEFAULT_SIZE.Height * scale ) + GetTabHeight() );
        }

        /// <summary>
        /// Before the view exists, the height comes from a font measurement. After creation it
        /// comes from the nested control, which reports 0 unless both pickers are shown.
        /// </summary>
        private int GetTabHeight()
        {
            if( IsChildViewsNotReady() )
            {
                return MeasureTabHeightWithoutView();
            }

            return _scrollDateTimePicker.TabHeight;
        }

        /// <summary>
        /// Measures a placeholder string on a 1×1 bitmap only to get the line height of Font. It
        /// then adds 5 + 2*5 = 15 pixels, scaled vertically for DPI. For example, a 15-pixel line
        /// at 100% scaling gives 30.
        /// </summary>
        private int MeasureTabHeightWithoutView()
        {
            using(var bmp = new System.Drawing.Bitmap(1,1))
            using (var g = Graphics.FromImage(bmp))
            {
                var height = (int)g.MeasureString("DUMMY", Font).Height;

                return height + DpiHelper.ScaleY(5 + 2 * 5);
            }
        }

        /// <summary>
        /// Sizes both children from DEFAULT_SIZE, minus the tab strip and borders as computed by
        /// the nested control.
        /// </summary>
        internal override void InitRootViewSize()
        {
            _scrollDateTimePicker.UpdateDateAndTimePickerSize( DEFAULT_SIZE );
        }

        /// <summary>
        /// The nested control manages its own Children in UpdateShowPickers, so nothing is added
        /// here.
        /// </summary>
        internal override void AddChildrenForRootView()
        {
            //do nothing
        }

        /// <summary>
        /// Font changes on the root view are forwarded to both children.
        /// </summary>
        internal override void RootView_FontChanged( object sender, EventArgs e )
        {
            _scrollDateTimePicker.DatePicker.Font = Font;
            _scrollDateTimePicker.TimePicker.Font = Font;
        }

        /// <summary>
        /// Every resize of the root view resizes both children, so the hidden child keeps the same
        /// size as the shown one.
        /// </summary>
        internal override void RootView_SizeChanged( object sender, EventArgs e )
        {
            _scrollDateTimePicker.UpdateDateAndTimePickerSize( RootView.Size );
        }

        /// <summary>
        /// The ShouldSerializeX and ResetX pairs follow the Windows Forms designer naming
        /// convention for properties without a fixed default. They compare through the public
        /// getters, so they work before and after the child views exist.
        /// </summary>
        private bool ShouldSerializeTabForeColor()
        {
            return TabForeColor != ScrollDateTimePicker.DEFAULT_TABFORECOLOR;
        }

        private void ResetTabForeColor()
        {
            TabForeColor = ScrollDateTimePicker.DEFAULT_TABFORECOLOR;
        }

        private bool ShouldSerializeHeaderBackColor()
        {
            return HeaderBackColor != ScrollDateTimePicker.DEFAULT_HEADERBACKCOLOR;
        }

        private void ResetHeaderBackColor()
        {
            HeaderBackColor = ScrollDateTimePicker.DEFAULT_HEADERBACKCOLOR;
        }

        private bool ShouldSerializeDateTabText()
        {
            return DateTabText != ScrollDateTimePicker.DEFAULT_DATETABTEXT;
        }

        private void ResetDateTabText()
        {
            DateTabText = ScrollDateTimePicker.DEFAULT_DATETABTEXT;
        }

        private bool ShouldSerializeTimeTabText()
        {
            return TimeTabText != ScrollDateTimePicker.DEFAULT_TIMETABTEXT;
        }

        private void ResetTimeTabText()
        {
            TimeTabText = ScrollDateTimePicker.DEFAULT_TIMETABTEXT;
        }

        /// <summary>
        /// The picker is serialized if the base class or any of the tab and header settings differ
        /// from their defaults. For ShowPickers, the default is Both.
        /// </summary>
        internal override bool ShouldSerializeSelf()
        {
            return base.ShouldSerializeSelf() ||
                ShouldSerializeTabForeColor() ||
                ShouldSerializeHeaderBackColor() ||
                ShouldSerializeTimeTabText() ||
                ShouldSerializeDateTabText() ||
                ( ShowPickers != PickerDisplayOptions.Both )
                ;
        }

        /// <summary>
        /// Defaults are restored through the property setters, so they reach the nested control
        /// when it exists and the caches when it does not.
        /// </summary>
        internal override void ResetSelf()
        {
            base.ResetSelf();
            ResetTabForeColor();
            ResetHeaderBackColor();
            ResetTimeTabText();
            ResetDateTabText();
            ShowPickers = PickerDisplayOptions.Both;
        }

        /// <summary>
        /// Custom control that hosts exactly one child root view at a time and paints a two-tab
        /// header above it when both pickers are shown. It routes mouse clicks on the tabs and
        /// wheel scrolling to the current child.
        /// </summary>
        internal class ScrollDateTimePicker : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
        {
            internal const PickerDisplayOptions DEFAULT_SHOWPICKERS = PickerDisplayOptions.Both;
            /// <summary>
            /// The tab captions and colors are static fields read when the type is initialized. The
            /// instance fields below and the outer class take their defaults from them.
            /// </summary>
            internal static string DEFAULT_DATETABTEXT = SR.GetString( "DateTimeDropDownPicker.DateTabText" );
            internal static string DEFAULT_TIMETABTEXT = SR.GetString( "DateTimeDropDownPicker.TimeTabText" );
            internal static Color DEFAULT_TABFORECOLOR = SystemColors.WindowText;
            internal static Color DEFAULT_HEADERBACKCOLOR = SystemColors.Control;
            internal static Color DEFAULT_TABBORDERCOLOR = SystemColors.WindowFrame;
            private DateView _dateView;

            /// <summary>
            /// The first tab's top-left corner is fixed at 5 DPI-scaled pixels. The second tab's
            /// location and both tab sizes are recomputed in UpdateTabSizeAndLocation during every
            /// layout.
            /// </summary>
            private Point _tabLocation1 = new Point( DpiHelper.ScaleX(5), DpiHelper.ScaleY(5) );
            private Point _tabLocation2;
            private Size _tabSize1;
            private Size _tabSize2;
            private string _tabText1 = DEFAULT_DATETABTEXT;
            private string _tabText2 = DEFAULT_TIMETABTEXT;
            private Color _tabForeColor = DEFAULT_TABFORECOLOR;
            private Color _tabBorderColor = DEFAULT_TABBORDERCOLOR;

            private DateDropDownPicker _datePicker;
            private TimeDropDownPicker _timePicker;
            /// <summary>
            /// The shown child, which receives scrolling and supplies the outer Picker property.
            /// </summary>
            private DropDownPicker _currentPicker;
            /// <summary>
            /// Remembers which tab was last chosen in Both mode. Switching to a single picker and
            /// back restores that tab instead of always returning to the date tab.
            /// </summary>
            private DropDownPicker _pickerInBoth;
            private PickerDisplayOptions _showPickers;
            /// <summary>
            /// Subtracted twice from each child dimension and used as the child offset when
            /// children are positioned and sized.
            /// </summary>
            private int _borderWidth;

            /// <summary>
            /// Only marks the control as non-selectable. The date and time children are created by
            /// the DateView constructor.
            /// </summary>
            public ScrollDateTimePicker()
            {
                this.SetStyle(ControlStyles.Selectable,false);
            }

            public int TabHeight
            {
                get
                {
                    // Only Both mode shows a tab strip, so every other mode reports 0 height.
                    if (_showPickers == PickerDisplayOptions.Both)
                    {
                        // The height comes from the fixed text "Date" measured with TextRenderer,
                        // plus 10 scaled pixels, plus the tab's top offset. GetTabSize measures
                        // the real caption with Graphics.MeasureString, so the two heights can
                        // differ.
                        var tabTextSize = TextRenderer.MeasureText("Date", this.Font);

                        var tabHeight = tabTextSize.Height + DpiHelper.ScaleY(5 + 5); // 上下留5像素空间

                        return _tabLocation1.Y + tabHeight;
                    }

                    return 0;
                }
            }

            [DefaultValue(PickerDisplayOptions.Both)]
            public PickerDisplayOptions ShowPickers
            {
                get { return _showPickers; }
                set
                {
                    // Setting the same mode again does nothing. OnLayout calls UpdateShowPickers
                    // directly so that the children are still re-placed.
                    if( _showPickers != value )
                    {
                        UpdateShowPickers( value );
                    }
                }
            }

            public DropDownPicker CurrentPicker
            {
                get { return _currentPicker; }
            }

            public DateDropDownPicker DatePicker
            {
                get
                {
                    return _datePicker;
                }
            }

            public TimeDropDownPicker TimePicker
            {
                get
                {
                    return _timePicker;
                }
            }

            public Color TabForeColor
            {
                get
                {
                    // An empty stored color is reported as the default tab text color.
                    if( _tabForeColor == Color.Empty )
                    {
                        return DEFAULT_TABFORECOLOR;
                    }
                    return _tabForeColor;
                }
                set
                {
                    // The control repaints only when the color actually changes.
                    if( _tabForeColor != value )
                    {
                        _tabForeColor = value;
                        Refresh();
                    }
                }
            }

            public Color TabBorderColor
            {
                get
                {
                    return _tabBorderColor;
                }
                set
                {
                    if( _tabBorderColor == value )
                    {
                        return;
                    }
                    _tabBorderColor = value;
                    Refresh();
                }
            }

            public Color HeaderBackColor
            {
                get
                {
                    // The header color is the control's own BackColor. DrawTab1 and DrawTab2 use
                    // it to fill the unselected tab.
                    return BackColor;
                }
                set
                {
                    BackColor = value;
                    Refresh();
                }
            }

            public string DateTabText
            {
                get
                {
                    return _tabText1;
                }
                set
                {
                    // There is no equality check. Tab widths depend on the caption, so a new
                    // layout runs before the repaint.
                    _tabText1 = value;
                    PerformLayout();
                    Refresh();
                }
            }

            public string TimeTabText
            {
                get
                {
                    return _tabText2;
                }
                set
                {
                    _tabText2 = value;
                    PerformLayout();
                    Refresh();
                }
            }

            public ScrollDateTimePicker(DateView dateView)
            {
                // Both children share the same DateView.
                _dateView = dateView;

                _datePicker = new DateDropDownPicker(dateView);
                _timePicker = new TimeDropDownPicker(dateView);

                // Each child's Border content is emptied when a Border exists, which leaves the
                // outline around the tabs to DrawTabBorder.
                if( _datePicker.Border != null )
                {
                    _datePicker.Border.Children.Clear();
                }

                if( _timePicker.Border != null )
                {
                    _timePicker.Border.Children.Clear();
                }

                // The date tab starts both as the shown child and as the remembered Both-mode tab.
                _currentPicker = _datePicker;
                _pickerInBoth = _datePicker;

                this.SizeChanged += new EventHandler( ScrollDateTimePicker_SizeChanged );
                this.FontChanged += new EventHandler( ScrollDateTimePicker_FontChanged );

                this.SetStyle(ControlStyles.Selectable, false);

                BackColor = DEFAULT_HEADERBACKCOLOR;
            }

            public void Scroll( MouseEventArgs e )
            {
                // Delegates wheel scrolling to the visible child only.
                _currentPicker.Scroll( e );
            }

            public void UpdateDateAndTimePickerSize( Size size )
            {
                // The tab strip is reserved only in Both mode. It uses _tabSize1, so before the
                // first layout only the tab's top offset is subtracted.
                int tabHeight = 0;

                if( _showPickers == PickerDisplayOptions.Both )
                {
                    tabHeight = _tabSize1.Height + _tabLocation1.Y;
                }

                // Both children get the same size. For example, a 200×180 control with a 30-pixel
                // strip and a border of 0 gives each child 200×150.
                DatePicker.RootView.Size = new Size( size.Width - 2 * _borderWidth, size.Height - tabHeight - 2 * _borderWidth );
                TimePicker.RootView.Size = new Size( size.Width - 2 * _borderWidth, size.Height - tabHeight - 2 * _borderWidth );
            }

            protected override void OnMouseDown( MouseEventArgs e )
            {
                base.OnMouseDown( e );
                // Tabs are only painted and clickable in Both mode.
                if( _showPickers != PickerDisplayOptions.Both )
                {
                    return;
                }

                // Rectangle.Contains excludes the right edge, and tab 2 starts exactly at tab 1's
                // right edge, so a click hits at most one tab.
                if( PointInTab1( e.Location ) )
                {
                    SelectDatePicker();
                }

                if( PointInTab2( e.Location ) )
                {
                    SelectTimePicker();
                }

                // The control repaints after every click in Both mode, even when no tab was hit.
                Refresh();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Tabs are painted after the base paint so they appear on top of the background.
                DrawTab(e);
            }
            private void SelectDatePicker()
            {
                // Both fields are updated so the choice survives later layouts, which restore
                // _pickerInBoth in UpdateBoth.
                _pickerInBoth = _datePicker;
                _currentPicker = _datePicker;

                // The child list is cleared first so only one root view is ever hosted at a time.
                Children.Clear();
                Children.Add(_datePicker.RootView);
                UpdateBoth();
            }

            private void SelectTimePicker()
            {
                _pickerInBoth = _timePicker;
                _currentPicker = _timePicker;

                Children.Clear();
                Children.Add(_timePicker.RootView);
                UpdateBoth();
            }

            private bool PointInTab1( Point point )
            {
                // Uses the rectangle computed by the last layout. Before the first layout the size
                // is empty, so nothing matches.
                Rectangle r = new Rectangle( _tabLocation1, _tabSize1 );
                return r.Contains( point );
            }

            private bool PointInTab2( Point point )
            {
                Rectangle r = new Rectangle( _tabLocation2, _tabSize2 );
                return r.Contains( point );
            }

            /// <summary>
            /// 假设tab控件，不画DateDropDownPicker 和 TimeDropDownPicker上面的那部分边框，直接画tab控件的四条边
            /// </summary>
            /// <param name="e"></param>
            private void DrawTabBorder(PaintEventArgs e)
            {
                // Outlines the selected tab and the top edge of the child area, leaving a gap
                // under the selected tab so it looks joined to the panel below. The five lines
                // are: a left segment up to the tab, the tab's left side, its top, its right side,
                // and a right segment to the control width.
                Point startPoint = _tabLocation1;
                Point endPoint = new Point(_tabLocation1.X + _tabSize1.Width, _tabLocation1.Y);
                if (_currentPicker == _timePicker)
                {
                    startPoint = _tabLocation2;
                    endPoint = new Point(_tabLocation2.X + _tabSize2.Width, _tabLocation2.Y);
                }

                using (Pen pen = GetBorderPen())
                {
                    // The child area's top edge is taken from the date picker's location minus one
                    // pixel. In Both mode this is the same for both children, because UpdateBoth
                    // places them at the same point.
                    e.Context.GdiplusGraphics.DrawLine(pen, new Point(_borderWidth, _datePicker.RootView.Location.Y - 1), new Point(startPoint.X, _datePicker.RootView.Location.Y - 1));
                    e.Context.GdiplusGraphics.DrawLine(pen, startPoint, new Point(startPoint.X, _datePicker.RootView.Location.Y - 1));
                    e.Context.GdiplusGraphics.DrawLine(pen, startPoint, endPoint);
                    e.Context.GdiplusGraphics.DrawLine(pen, endPoint, new Point(endPoint.X, _datePicker.RootView.Location.Y - 1));
                    e.Context.GdiplusGraphics.DrawLine(pen, new Point(endPoint.X, _datePicker.RootView.Location.Y - 1), new Point(Width - 2 * _borderWidth, _datePicker.RootView.Location.Y - 1));
                }
            }

            /// <summary>
            /// 绘制两个Tab坐标
            /// </summary>
            /// <param name="e"></param>
            private void DrawTab(PaintEventArgs e)
            {
                // Fills and captions are drawn before the border so the outline is not painted
                // over.
                DrawTab1(e);
                DrawTab2(e);
                DrawTabBorder(e);
            }

            /// <summary>
            /// 绘制第一个Tab
            /// </summary>
            /// <param name="e"></param>
            private void DrawTab1( PaintEventArgs e )
            {
                if( _showPickers != PickerDisplayOptions.Both )
                {
                    return;
                }
                // The selected tab takes the date picker's scroll-field back color so it blends
                // with the panel below it. When the time tab is selected, this tab uses the header
                // color.
                Color bgColor = _datePicker.Picker.BackColor;
                if( _currentPicker == _timePicker )
                {
                    bgColor = this.BackColor;
                }

                using( Brush bgBrush = new SolidBrush( bgColor ) )
                {
                    using( Brush foreBrush = new SolidBrush( GetTab1ForeColor() ) )
                    {
                        e.Context.GdiplusGraphics.FillRectangle( bgBrush, new Rectangle( _tabLocation1, _tabSize1 ) );
                        e.Context.GdiplusGraphics.DrawString( _tabText1, Font, foreBrush, GetTabText1Location(e) );
                    }
                }
            }
            /// <summary>
            /// 绘制第二个Tab
            /// </summary>
            /// <param name="e"></param>
            private void DrawTab2( PaintEventArgs e )
            {
                if( _showPickers != PickerDisplayOptions.Both )
                {
                    return;
                }

                // This mirrors DrawTab1: the time tab matches the time picker only while it is the
                // current child.
                Color bgColor = _timePicker.Picker.BackColor;
                if( _currentPicker == _datePicker )
                {
                    bgColor = this.BackColor;
                }

                using( Brush bgBrush = new SolidBrush( bgColor ) )
                {
                    using( Brush foreBrush = new SolidBrush( GetTab2ForeColor() ) )
                    {
                        e.Context.GdiplusGraphics.FillRectangle( bgBrush, new Rectangle( _tabLocation2, _tabSize2 ) );
                        e.Context.GdiplusGraphics.DrawString( _tabText2, Font, foreBrush, GetTabText2Location(e) );
                    }
                }
            }

            private Point GetTabText1Location( PaintEventArgs e )
            {
                // Centers the caption within the tab. For example, a 60-pixel tab with 30 pixels
                // of text starts the text 15 pixels from the tab's left edge. Tabs are sized from
                // the same text plus padding, so the offset is not negative.
                SizeF textSize = MeasureTabText(e.Context.GdiplusGraphics, _tabText1);
                int x = _tabLocation1.X + ( _tabSize1.Width - ( int )textSize.Width ) / 2;
                int y = _tabLocation1.Y + ( _tabSize1.Height - ( int )textSize.Height ) / 2;

                return new Point( x, y );
            }

            private SizeF MeasureTabText( Graphics g, string tabText )
            {
                // Null or empty text is measured as a placeholder so the line height is kept, and
                // then its width is reported as 0. An empty caption therefore still gets a
                // full-height tab containing only padding.
                var needClearWidth = false;
                if (string.IsNullOrEmpty(tabText))
                {
                    needClearWidth = true;
                    tabText = "DUMMY";
                }

                var sizeF = g.MeasureString(tabText, Font);

                if (needClearWidth)
                    sizeF.Width = 0f;

                return sizeF;
            }

            private Point GetTabText2Location( PaintEventArgs e )
            {
                SizeF textSize = MeasureTabText(e.Context.GdiplusGraphics, _tabText2);
                int x = _tabLocation2.X + ( _tabSize2.Width - ( int )textSize.Width ) / 2;
                int y = _tabLocation2.Y + ( _tabSize2.Height - ( int )textSize.Height ) / 2;

                return new Point( x, y );
            }

            private void ScrollDateTimePicker_SizeChanged( object sender, EventArgs e )
            {
                // A layout recomputes the tab rectangles and re-places the children for the new
                // size.
                this.PerformLayout();
            }

            private void ScrollDateTimePicker_FontChanged( object sender, EventArgs e )
            {
                // The children follow this control's font, and the tabs are re-measured because
                // their sizes depend on it.
                this._timePicker.Font = this.Font;
                this._datePicker.Font = this.Font;
                this.PerformLayout();
            }

            private void UpdateShowPickers( PickerDisplayOptions value )
            {
                _showPickers = value;
                // The child list is rebuilt on every call. Any value other than the three handled
                // modes leaves _currentPicker unchanged, but it is still added back.
                Children.Clear();
                if( value == PickerDisplayOptions.DatePicker )
                {
                    UpdateDatePicker();
                }
                else if( value == PickerDisplayOptions.TimePicker )
                {
                    UpdateTimePicker();
                }
                else if( value == PickerDisplayOptions.Both )
                {
                    UpdateBoth();
                }
                Children.Add( _currentPicker.RootView );
            }

            private void UpdateDatePicker()
            {
                // The mode is no longer Both at this point, so the size includes no tab strip and
                // the child fills the area inside the border.
                UpdateDateAndTimePickerSize( this.Size );
                _datePicker.RootView.Location = new Point( _borderWidth, _borderWidth );
                _currentPicker = _datePicker;
            }
            private void UpdateTimePicker()
            {
                UpdateDateAndTimePickerSize( this.Size );

                _timePicker.RootView.Location = new Point( _borderWidth, _borderWidth );
                _currentPicker = _timePicker;
            }
            private void UpdateBoth()
            {
                // Both children are placed just below the tab strip before resizing, and the
                // remembered tab becomes current. This depends on _tabSize1 from the latest
                // UpdateTabSizeAndLocation.
                int tabHeight = _tabSize1.Height + _tabLocation1.Y;
                _datePicker.RootView.Location = new Point( _borderWidth, tabHeight - _borderWidth );
                _timePicker.RootView.Location = new Point( _borderWidth, tabHeight - _borderWidth );
                UpdateDateAndTimePickerSize( this.Size );
                _currentPicker = _pickerInBoth;
            }

            protected override void OnContainerChanged( EventArgs e )
            {
                base.OnContainerChanged( e );

                // GetTabSize needs the container's window handle to measure text. Layout is
                // therefore deferred until that handle exists.
                System.Windows.Forms.Control containerControl = Container as System.Windows.Forms.Control;
                if( containerControl == null )
                {
                    return;
                }

                if( containerControl.IsHandleCreated )
                {
                    PerformLayout();
                }
                else
                {
                    // Waits for the handle to be created, then runs layout once from
                    // containerControl_HandleCreated.
                    containerControl.HandleCreated += new EventHandler( containerControl_HandleCreated );
                }
            }

            void containerControl_HandleCreated( object sender, EventArgs e )
            {
                // Ignores a handle creation from a container that this control has since left.
                if( sender != Container )
                {
                    return;
                }

                System.Windows.Forms.Control containerControl = sender as System.Windows.Forms.Control;
                // The handler is unsubscribed so the deferred layout runs only once. Removing a
                // new delegate with the same target and method detaches the original one.
                containerControl.HandleCreated -= new EventHandler( containerControl_HandleCreated );
                PerformLayout();
            }

            protected override void OnLayout(EventArgs e)
            {
                base.OnLayout(e);
                // Tab sizes must be updated before UpdateShowPickers, because UpdateBoth and
                // UpdateDateAndTimePickerSize read _tabSize1.
                UpdateTabSizeAndLocation();
                UpdateShowPickers(_showPickers);
            }

            private void UpdateTabSizeAndLocation()
            {
                // Both tabs are given the taller of the two heights. Tab 2 starts where tab 1
                // ends, so a 50-pixel tab 1 at x = 5 puts tab 2 at x = 55.
                _tabSize1 = GetTabSize(_tabText1);
                _tabSize2 = GetTabSize(_tabText2);
                //保证两个Tab高度一致.
                int tabHeight = Math.Max(_tabSize1.Height, _tabSize2.Height);
                _tabSize1 = new Size(_tabSize1.Width, tabHeight);
                _tabSize2 = new Size(_tabSize2.Width, tabHeight);
                _tabLocation2 = new Point(_tabLocation1.X + _tabSize1.Width, _tabLocation1.Y);
            }


            private Pen GetBorderPen()
            {
                // A new pen is returned on every call, and the caller disposes it with a using
                // block.
                return new Pen(_tabBorderColor);
            }

            private Color GetTab1ForeColor()
            {
                // Both tab captions use the same color, whichever tab is selected.
                return _tabForeColor;
            }

            private Color GetTab2ForeColor()
            {
                return _tabForeColor;
            }

            /// <summary>
            /// 获取Tab的大小
            /// </summary>
            /// <param name="text"></param>
            /// <returns>tab大小.</returns>
            private Size GetTabSize(string text)
            {
                // Without a container there is nothing to measure against, so the tab collapses to
                // Size.Empty until OnContainerChanged triggers a new layout.
                System.Windows.Forms.Control containerControl = Container as System.Windows.Forms.Control;
                if( containerControl == null )
                {
                    return Size.Empty;
                }

                SizeF textSize;
                using( Graphics g = Graphics.FromHwnd( containerControl.Handle ) )
                {
                    textSize = MeasureTabText( g, text );
                }

                // Adds 20 pixels of horizontal and 10 pixels of vertical padding, both DPI-scaled.
                // For example, 36×15 text gives a 56×25 tab at 100% scaling.
                return new Size( ( int )textSize.Width + DpiHelper.ScaleX(2 * 10), ( int )textSize.Height + DpiHelper.ScaleY( 5 * 2 ) );
            }

           


            /// <summary>
            /// Builds each child's root view and children. CreateRootView calls this right after
            /// construction, before any size or location is assigned to DatePicker.RootView or
            /// TimePicker.RootView.
            /// </summary>
            internal void CreateChildViews()
            {
                DatePicker.CreateRootViewAndIntializeChildViews();
                TimePicker.CreateRootViewAndIntializeChildViews();
            }
        }
    }
}
