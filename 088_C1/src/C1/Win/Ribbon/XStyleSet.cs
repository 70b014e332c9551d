/*
 * Builds one table of layout and paint styles per control, holding one Style per member of
 * fourteen style enums. The constructor allocates only the arrays the control type uses: a
 * RibbonControl2 gets six ribbon-side arrays, any other control gets the status-bar array, and
 * both get seven shared arrays. ApplyStyles reads the control's current theme tables and font,
 * converts logical sizes to device units, and creates each Style. It stores each one through a
 * typed indexer that stamps the enum member's name on it. Until ApplyStyles first runs, every slot
 * is null and the cached heights are zero.
 */
namespace C1.Win.Ribbon
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Text;

    using C1.Framework;

    /// <summary>
    /// EditorBrowsableState.Never keeps the class out of IntelliSense member lists. The class is
    /// public but its only constructor is internal, so code outside the assembly can receive an
    /// instance but cannot create one.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XStyleSet
    {
        /// <summary>
        /// Holds the member names of each style enum, read once when the type is initialized. Each
        /// indexer setter uses the enum's integer value as a position in the matching array.
        /// Because Enum.GetNames returns names ordered by value, the stamped name matches the
        /// member only while the enum's values run 0, 1, 2 and so on with no gaps. A value at or
        /// beyond the array length throws IndexOutOfRangeException.
        /// </summary>
        private static string[] formAreaNames = System.Enum.GetNames(typeof(XFormAreaStyles));
        private static string[] ribbonNames = System.Enum.GetNames(typeof(XRibbonStyles));
        private static string[] appMenuNames = System.Enum.GetNames(typeof(XAppMenuStyles));
        private static string[] backStageViewNames = System.Enum.GetNames(typeof(XBackStageViewStyles));
        private static string[] qatNames = System.Enum.GetNames(typeof(XQatStyles));
        private static string[] groupNames = System.Enum.GetNames(typeof(XGroupStyles));
        private static string[] statusBarNames = System.Enum.GetNames(typeof(XStatusBarStyles));
        private static string[] commonNames = System.Enum.GetNames(typeof(XCommonStyles));
        private static string[] elementNames = System.Enum.GetNames(typeof(XElementStyles));
        private static string[] comboEditNames = System.Enum.GetNames(typeof(XComboEditStyles));
        private static string[] dropDownNames = System.Enum.GetNames(typeof(XDropDownStyles));
        private static string[] galleryNames = System.Enum.GetNames(typeof(XGalleryStyles));
        private static string[] calendarNames = System.Enum.GetNames(typeof(XCalendarStyles));
        private static string[] menuNames = System.Enum.GetNames(typeof(XMenuStyles));

        /// <summary>
        /// Cached line heights in device pixels. Each is the Height of the matching theme font plus
        /// the converted two-unit padding computed in ApplyStyles. These fields, sampleFont and
        /// sampleFontSize are written only by ApplyStyles, so they keep their default zero or null
        /// until it runs.
        /// </summary>
        internal int textHeight;
        internal int groupTextHeight;
        internal int menuBoldHeight;
        internal int menuHeaderHeight;
        internal Font sampleFont;
        internal float sampleFontSize;
        /// <summary>
        /// Device height for the simplified content area. ApplyStyles starts it from the theme's
        /// SimplifiedContentAreaHeight constant. Only for RibbonControl2 does it then subtract the
        /// Padding height of TabPagesArea and TabContentArea, so the value depends on those two
        /// paddings being set before the subtraction.
        /// </summary>
        internal int contentAreaHeight;
        /// <summary>
        /// Set once by the constructor and never reassigned. It decides which arrays exist, and
        /// ApplyStyles reads from it the theme, the base font and every logical-to-device
        /// conversion.
        /// </summary>
        private IRibbonControl _control;
        /// <summary>
        /// The theme ApplyStyles last built from. It keeps its default value until the first call.
        /// </summary>
        private RibbonThemeStyle _currentStyle;
        /// <summary>
        /// One array per style enum, indexed by the enum's integer value. An array the control type
        /// does not use stays null, so its indexer throws NullReferenceException on get or set.
        /// That covers the six ribbon-side indexers on a control that is not RibbonControl2, and
        /// the status-bar indexer on a RibbonControl2.
        /// </summary>
        private Style[] _formAreaStyles;
        private Style[] _ribbonStyles;
        private Style[] _appMenuStyles;
        private Style[] _backStageViewStyles;
        private Style[] _qatStyles;
        private Style[] _groupStyles;
        private Style[] _statusBarStyles;
        private Style[] _commonStyles;
        private Style[] _elementStyles;
        private Style[] _comboEditStyles;
        private Style[] _dropDownStyles;
        private Style[] _galleryStyles;
        private Style[] _calendarStyles;
        private Style[] _menuStyles;

        /// <summary>
        /// Only allocates the arrays; no Style exists until ApplyStyles runs, so every getter
        /// returns null before then. The RibbonControl2 test here must stay in step with the one in
        /// ApplyStyles, because that method writes into exactly the arrays this branch creates.
        /// </summary>
        internal XStyleSet(IRibbonControl control)
        {
            _control = control;
            if (control is RibbonControl2)
            {
                _formAreaStyles = new Style[formAreaNames.Length];
                _ribbonStyles = new Style[ribbonNames.Length];
                _appMenuStyles = new Style[appMenuNames.Length];
                _backStageViewStyles = new Style[appMenuNames.Length];
                _qatStyles = new Style[qatNames.Length];
                _groupStyles = new Style[groupNames.Length];
            }
            else
            {
                _statusBarStyles = new Style[statusBarNames.Length];
            }
            // These seven arrays are allocated for every control type because ApplyStyles fills
            // them outside its RibbonControl2 branch.
            _commonStyles = new Style[commonNames.Length];
            _elementStyles = new Style[elementNames.Length];
            _comboEditStyles = new Style[comboEditNames.Length];
            _dropDownStyles = new Style[dropDownNames.Length];
            _galleryStyles = new Style[galleryNames.Length];
            _calendarStyles = new Style[calendarNames.Length];
            _menuStyles = new Style[menuNames.Length];
        }

        /// <summary>
        /// Every indexer carries the same IndexerName, because C# requires all indexers of one type
        /// to share one compiled name. The overloads are told apart only by their enum parameter
        /// type. The getter returns whatever is stored, which is null for a slot ApplyStyles has
        /// not filled.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XFormAreaStyles styleElement]
        {
            get { return this._formAreaStyles[(int)styleElement]; }
            // The setter writes the slot's enum member name onto the style before storing it. If
            // one Style object is assigned to two slots, it keeps the name of the later
            // assignment. Assigning null throws NullReferenceException at the Name write, and the
            // slot is left unchanged.
            set
            {
                int index = (int)styleElement;
                value.Name = formAreaNames[index];
                this._formAreaStyles[index] = value; 
            }
        }

        /// <summary>
        /// This indexer is usable only when the control is RibbonControl2. For any other control
        /// the backing array is null.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XRibbonStyles styleElement]
        {
            get { return this._ribbonStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = ribbonNames[index];
                this._ribbonStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XAppMenuStyles styleElement]
        {
            get { return this._appMenuStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = appMenuNames[index];
                this._appMenuStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XBackStageViewStyles styleElement]
        {
            get { return this._backStageViewStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = backStageViewNames[index];
                this._backStageViewStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XQatStyles styleElement]
        {
            get { return this._qatStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = qatNames[index];
                this._qatStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XGroupStyles styleElement]
        {
            get { return this._groupStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = groupNames[index];
                this._groupStyles[index] = value;
            }
        }

        /// <summary>
        /// This indexer works only for controls that are not RibbonControl2. In the RibbonControl2
        /// case the constructor never allocates the status-bar array.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XStatusBarStyles styleElement]
        {
            get { return this._statusBarStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = statusBarNames[index];
                this._statusBarStyles[index] = value;
            }
        }

        /// <summary>
        /// The shared indexers from here down work for every control type, because their arrays are
        /// always allocated.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XCommonStyles styleElement]
        {
            get { return this._commonStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = commonNames[index];
                this._commonStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XElementStyles styleElement]
        {
            get { return this._elementStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = elementNames[index];
                this._elementStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XComboEditStyles styleElement]
        {
            get { return this._comboEditStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = comboEditNames[index];
                this._comboEditStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XDropDownStyles styleElement]
        {
            get { return this._dropDownStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = dropDownNames[index];
                this._dropDownStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XGalleryStyles styleElement]
        {
            get { return this._galleryStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = galleryNames[index];
                this._galleryStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XCalendarStyles styleElement]
        {
            get { return this._calendarStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = calendarNames[index];
                this._calendarStyles[index] = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("al")]
        internal Style this[XMenuStyles styleElement]
        {
            get { return this._menuStyles[(int)styleElement]; }
            set
            {
                int index = (int)styleElement;
                value.Name = menuNames[index];
                this._menuStyles[index] = value;
            }
        }

        /// <summary>
        /// Returns the theme recorded by the last ApplyStyles call. Comparing it with the control's
        /// RibbonStyle shows whether the stored styles predate the control's current theme.
        /// </summary>
        internal RibbonThemeStyle RibbonStyle
        {
            get { return this._currentStyle; }
        }

        /// <summary>
        /// Returns the control passed to the constructor; the field behind it is never reassigned.
        /// </summary>
        internal IRibbonControl RibbonControl
        {
            get { return _control; }
        }

        /// <summary>
        /// Rebuilds every style: each call creates new Style objects and overwrites the slots, so a
        /// Style reference fetched before the call still holds the earlier settings. The theme is
        /// read once at the top, so all styles from one pass come from the same theme. Every size
        /// goes through the control's LogicalToDeviceUnits or LogicalToDeviceThickness at call
        /// time, so calling the method again after the control's scale changes gives re-converted
        /// values.
        /// </summary>
        internal void ApplyStyles()
        {
            // colorSet, brushSet and constSet are shorthands for the theme's sub-tables. Some
            // later lines index style.ConstSet, style.FontSet or style.FlagSet directly, which
            // reads the same data.
            RibbonThemeStyle style = _control.RibbonStyle;
            StyleColorSet colorSet = style.ColorSet;
            StyleBrushSet brushSet = style.BrushSet;
            StyleConstSet constSet = style.ConstSet;
            // The theme is recorded before any style is built, so RibbonStyle already reports it
            // while the rest of the method runs.
            _currentStyle = style;

            // Every theme font below comes from GetFont applied to this base font. Changing the
            // control's Font and calling ApplyStyles again therefore changes every text style and
            // cached height.
            Font baseFont = _control.Font;
            // This padding is added to each of the four cached text heights. Worked example: if
            // the conversion returns 3 and the text font's Height is 20, textHeight becomes 23.
            int padding = ((ISupportDpi)_control).LogicalToDeviceUnits(2);

            // Each font is read together with its padding flag from FlagSet. Wherever a style uses
            // that font, it also takes the same flag as its FontPadding, so the cached height and
            // the style's text settings rest on one font.
            var textFont = style.FontSet[StyleFont.Text].GetFont(baseFont);
            var textFontPadding = style.FlagSet[StyleFlag.TextFontPadding];
            this.textHeight = textFont.Height + padding;
            var groupTextFont = style.FontSet[StyleFont.GroupText].GetFont(baseFont);
            var groupTextFontPadding = style.FlagSet[StyleFlag.GroupTextFontPadding];
            this.groupTextHeight = groupTextFont.Height + padding;
            var boldFont = style.FontSet[StyleFont.MenuBold].GetFont(baseFont);
            var boldFontPadding = style.FlagSet[StyleFlag.MenuBoldFontPadding];
            this.menuBoldHeight = boldFont.Height + padding;
            var headerFont = style.FontSet[StyleFont.MenuHeader].GetFont(baseFont);
            var headerFontPadding = style.FlagSet[StyleFlag.MenuHeaderFontPadding];
            this.menuHeaderHeight = headerFont.Height + padding;
            // sampleFontSize comes from SizeInPoints, so it is measured in points, unlike the
            // pixel heights above.
            this.sampleFont = style.FontSet[StyleFont.FontSample].GetFont(baseFont);
            this.sampleFontSize = sampleFont.SizeInPoints;
            // This is the starting value only. The RibbonControl2 branch later takes off two inner
            // paddings; other controls keep the full converted constant.
            this.contentAreaHeight = _control.LogicalToDeviceUnits(style.ConstSet[StyleConst.SimplifiedContentAreaHeight]);

            // One variable holds each DynamicStyle in turn. Every new DynamicStyle assignment
            // replaces the previous one, so a style must be frozen with its own instance before
            // the variable is reassigned.
            DynamicStyle ds_fs;
            // The RibbonControl2 branch fills the form-area, ribbon, app-menu, backstage, QAT and
            // group slots. The else branch fills only status-bar slots. Each branch writes only
            // into arrays the constructor created for that control type.
            if (_control is RibbonControl2)
            {
                // form area
                var st_fs_0 = new Style(this);
                // Most styles follow the same steps: create with this set passed in, set the
                // properties, store through the indexer, which names the style, and then call
                // Freeze in some cases. Styles with no Freeze call, such as WindowButton below,
                // are stored as they are.
                st_fs_0.ImageScaling = ImageScaling.Stretch;
                this[XFormAreaStyles.FormIcon] = st_fs_0;

                // Freeze runs after the style is stored, so the style already carries its slot
                // name when it is frozen. DynamicStyle.Empty is passed for styles to which this
                // method gives no brush, border or color.
                st_fs_0.Freeze(DynamicStyle.Empty);

                var st_fs_1 = new Style(this);
                st_fs_1.VerticalAlignment = Alignment.Near;
                // Only the left and top padding are set, taken from the theme's FormIconOffsetX
                // and FormIconOffsetY constants and converted together with the two zero values.
                st_fs_1.Padding = _control.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetX], constSet[StyleConst.FormIconOffsetY], 0, 0);

                this[XFormAreaStyles.FormIconArea] = st_fs_1;

                st_fs_1.Freeze(DynamicStyle.Empty);

                var st_fs_2 = new Style(this);
                st_fs_2.HorizontalAlignment = Alignment.Spread;
                st_fs_2.VerticalAlignment = Alignment.Spread;

                this[XFormAreaStyles.WindowCaptionArea] = st_fs_2;

                st_fs_2.Freeze(DynamicStyle.Empty);

                var st_fs_3 = new Style(this);
                st_fs_3.VerticalAlignment = Alignment.Near;

                this[XFormAreaStyles.WindowButtonArea] = st_fs_3;

                st_fs_3.Freeze(DynamicStyle.Empty);

                var st_fs_4 = new Style(this);
                st_fs_4.BackImageAlignment = ImageAlignment.CenterCenter;
                st_fs_4.BackImageScaling = ImageScaling.Clip;

                this[XFormAreaStyles.WindowButton] = st_fs_4;

                // ribbon
                var st_q_0 = new Style(this);
                // The ribbon root uses the shared text font with its padding flag. Its
                // DynamicStyle gets the ConfigToolBarBackground brush, the same brush that
                // TabScrollableArea and ConfigToolBar receive below.
                st_q_0.Font = textFont;
                st_q_0.FontPadding = textFontPadding;
                st_q_0.HorizontalAlignment = Alignment.Spread;

                this[XRibbonStyles.Ribbon] = st_q_0;
                ds_fs = new DynamicStyle(st_q_0);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.ConfigToolBarBackground);
                st_q_0.Freeze(ds_fs);

                var st_q_1 = new Style(this);
                st_q_1.BackImageScaling = ImageScaling.Clip;
                st_q_1.BackImageAlignment = ImageAlignment.RightTop;

                this[XRibbonStyles.RibbonHeaderArea] = st_q_1;

                var st_q_2 = new Style(this);
                st_q_2.Padding = _control.LogicalToDeviceUnits(1, 1, 0, 1);    // 280318 - align to form

                this[XRibbonStyles.RibbonBottomArea] = st_q_2;

                var st_q_3 = new Style(this);
                this[XRibbonStyles.TabScrollableArea] = st_q_3;
                // TabScrollableArea's DynamicStyle gets the same ConfigToolBarBackground brush
                // provider as the ribbon root, fetched from the brush set again rather than
                // shared.
                ds_fs = new DynamicStyle(st_q_3);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.ConfigToolBarBackground);
                st_q_3.Freeze(ds_fs);

                //--------------------------------relate to tab
                var st_q_4 = new Style(this);
                // The padding is 5 units left and right. The top comes from the theme's
                // TabGroupTopLineHeight and the bottom from TabGroupBottomPadding, and all four
                // values are converted in one call. A theme with a larger top-line constant
                // therefore gives a taller context group header.
                st_q_4.Padding = _control.LogicalToDeviceUnits(5, constSet[StyleConst.TabGroupTopLineHeight], 5, constSet[StyleConst.TabGroupBottomPadding]);
                st_q_4.HorizontalAlignment = Alignment.Center;
                st_q_4.VerticalAlignment = Alignment.Center;

                // this padding will decide both tab area height and tab header height
                this[XRibbonStyles.ContextTabGroup] = st_q_4;


                // place holder for spreading
                var st_q_40 = new Style(this);
                this[XRibbonStyles.ContextTabPlace] = st_q_40;

                var st_q_5 = new Style(this);
                // HotkeyPrefix.None means an ampersand in a context group title is drawn as-is,
                // with no access-key underline. The tab text styles below use Show instead.
                st_q_5.Font = style.FontSet[StyleFont.TabGroup].GetFont(baseFont);
                st_q_5.FontPadding = style.FlagSet[StyleFlag.TabGroupFontPadding];
                st_q_5.HotkeyPrefix = HotkeyPrefix.None;
                st_q_5.WordWrap = false;
                this[XRibbonStyles.TabGroupText] = st_q_5;

                var st_q_6 = new Style(this);
                st_q_6.VerticalAlignment = Alignment.Spread;

                this[XRibbonStyles.TabArea] = st_q_6;

                st_q_6.Freeze(DynamicStyle.Empty);

                var st_q_7 = new Style(this);
                // Tab padding is 12 units left and right and 2 units top and bottom. ChildSpacing
                // adds 2 units horizontally between the tab's children, with no vertical gap.
                st_q_7.Padding = _control.LogicalToDeviceUnits(12, 2, 12, 2);
                st_q_7.ChildSpacing = _control.LogicalToDeviceUnits(new Size(2, 0));
                st_q_7.VerticalAlignment = Alignment.Center;

                // this padding will decide both tab area height and tab header height
                this[XRibbonStyles.Tab] = st_q_7;

                var st_q_8 = new Style(this);
                // TabText, TabHotText and TabSelectedText differ only in the theme font each one
                // reads. All three share the TabTextFontPadding flag, centering, hotkey display
                // and no word wrap.
                st_q_8.Font = style.FontSet[StyleFont.TabText].GetFont(baseFont);
                st_q_8.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
                st_q_8.HorizontalAlignment = Alignment.Center;
                st_q_8.VerticalAlignment = Alignment.Center;
                st_q_8.HotkeyPrefix = HotkeyPrefix.Show;
                st_q_8.WordWrap = false;
                this[XRibbonStyles.TabText] = st_q_8;

                var st_q_9 = new Style(this);
                st_q_9.Font = style.FontSet[StyleFont.TabHotText].GetFont(baseFont);
                st_q_9.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
                st_q_9.HorizontalAlignment = Alignment.Center;
                st_q_9.VerticalAlignment = Alignment.Center;
                st_q_9.HotkeyPrefix = HotkeyPrefix.Show;
                st_q_9.WordWrap = false;
                this[XRibbonStyles.TabHotText] = st_q_9;

                var st_q_10 = new Style(this);
                st_q_10.Font = style.FontSet[StyleFont.TabSelectedText].GetFont(baseFont);
                st_q_10.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
                st_q_10.HorizontalAlignment = Alignment.Center;
                st_q_10.VerticalAlignment = Alignment.Center;
                st_q_10.HotkeyPrefix = HotkeyPrefix.Show;
                st_q_10.WordWrap = false;
                this[XRibbonStyles.TabSelectedText] = st_q_10;

                var st_q_11 = new Style(this);
                st_q_11.ImageAlignment = ImageAlignment.CenterCenter;
                st_q_11.ImageScaling = ImageScaling.Stretch;

                this[XRibbonStyles.TabImage] = st_q_11;

                // outer
                var st_q_12 = new Style(this);
                // TabPagesArea gets its corners from ContentAreaCorners. Its margins are built
                // from the ContentAreaMarginsLeftRight and ContentAreaMarginsTopBottom constants
                // and then converted as a Thickness.
                st_q_12.VerticalAlignment = Alignment.Spread;
                st_q_12.HorizontalAlignment = Alignment.Near;
                st_q_12.Padding = _control.LogicalToDeviceUnits(0, 0, 0, 1);     // 280318 - align to form
                st_q_12.Corners = (Corners)constSet[StyleConst.ContentAreaCorners];
                st_q_12.Margins = _control.LogicalToDeviceThickness(new Thickness(constSet[StyleConst.ContentAreaMarginsLeftRight], constSet[StyleConst.ContentAreaMarginsTopBottom]));

                this[XRibbonStyles.TabPagesArea] = st_q_12;

                ds_fs = new DynamicStyle(st_q_12);
                //292981, show boarder in some cases to increase contrast
                if (style.FlagSet[StyleFlag.ContentAreaBorder])
                {
                    // When ContentAreaBorder is set, the border is one unit on every side;
                    // otherwise only the bottom edge gets one unit. Either way, the border color
                    // comes from TabBorder and the background from the brush set's TabBackground2.
                    ds_fs.Border = _control.LogicalToDeviceUnits(1, 1, 1, 1);
                }
                else
                {
                    ds_fs.Border = _control.LogicalToDeviceUnits(0, 0, 0, 1);
                }
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.TabBackground2);

                st_q_12.Freeze(ds_fs);

                // This takes TabPagesArea's vertical padding off contentAreaHeight; its border and
                // margins are not subtracted. Worked example, if Padding.Height totals the top and
                // bottom values: a converted constant of 60 with padding 0 top and 1 bottom drops
                // to 59 here, and TabContentArea's top padding of 3 later brings it to 56.
                contentAreaHeight -= st_q_12.Padding.Height;

                var st_q_13 = new Style(this);
                st_q_13.HorizontalAlignment = Alignment.Spread;

                this[XRibbonStyles.TabContentBackgroundArea] = st_q_13;
                ds_fs = new DynamicStyle(st_q_13);
                // This background comes from the color set's TabBackground provider. TabPagesArea
                // above uses the brush set's TabBackground2 instead.
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.TabBackground);
                st_q_13.Freeze(ds_fs);

                var st_q_14 = new Style(this);
                st_q_14.VerticalAlignment = Alignment.Far;
                st_q_14.HorizontalAlignment = Alignment.Spread;
                st_q_14.Margins = (Thickness)constSet[StyleConst.TabArrowMargins];
                this[XRibbonStyles.TabArrowPanel] = st_q_14;

                st_q_14.Freeze(DynamicStyle.Empty);

                var st_q_15 = new Style(this);
                st_q_15.VerticalAlignment = Alignment.Center;
                st_q_15.HorizontalAlignment = Alignment.Center;
                st_q_15.Padding = _control.LogicalToDeviceUnits(7, 4, 7, 4);
                // Corner rounding is the theme's SmallElementCorners constant cast to Corners.
                // Most small elements below use the same constant, so one theme value sets their
                // rounding together.
                st_q_15.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
                this[XRibbonStyles.TabArrowButton] = st_q_15;

                var st_q_16 = new Style(this);
                st_q_16.VerticalAlignment = Alignment.Center;
                st_q_16.HorizontalAlignment = Alignment.Center;
                this[XRibbonStyles.TabArrow] = st_q_16;

                var st_q_17 = new Style(this);
                st_q_17.Padding = _control.LogicalToDeviceUnits(0, 3, 0, 0);
                st_q_17.VerticalAlignment = Alignment.Far;
                st_q_17.HorizontalAlignment = Alignment.Near;
                this[XRibbonStyles.TabContentArea] = st_q_17;
                st_q_17.Freeze(DynamicStyle.Empty);

                // The second subtraction from contentAreaHeight. Both subtractions must follow the
                // Padding assignments they read; placed before them, they would subtract whatever
                // padding a new Style starts with.
                contentAreaHeight -= st_q_17.Padding.Height;

                //--------------------
                // popup tab space
                //--------------------
                var st_q_18 = new Style(this);
                // TabPopup repeats TabPagesArea's corner constant, border choice, border color and
                // background for the popup form of the tab pages. It adds the shared text font and
                // its own padding of 3 units top and 1 unit bottom.
                st_q_18.Font = textFont;
                st_q_18.FontPadding = textFontPadding;
                st_q_18.Padding = _control.LogicalToDeviceUnits(0, 3, 0, 1);

                st_q_18.Corners = (Corners)constSet[StyleConst.ContentAreaCorners];

                st_q_18.Margins = new Thickness(constSet[StyleConst.ContentAreaMarginsLeftRight], constSet[StyleConst.ContentAreaMarginsTopBottom]);
                st_q_18.VerticalAlignment = Alignment.Far;
                st_q_18.HorizontalAlignment = Alignment.Spread;

                this[XRibbonStyles.TabPopup] = st_q_18;

                ds_fs = new DynamicStyle(st_q_18);
                //292981, show boarder in some cases to increase contrast
                if (style.FlagSet[StyleFlag.ContentAreaBorder])
                {
                    ds_fs.Border = _control.LogicalToDeviceUnits(1, 1, 1, 1);
                }
                else
                {
                    ds_fs.Border = _control.LogicalToDeviceUnits(0, 0, 0, 1);
                }
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.TabBackground2);

                st_q_18.Freeze(ds_fs);

                var st_q_19 = new Style(this);
                st_q_19.Font = textFont;
                st_q_19.FontPadding = textFontPadding;
                st_q_19.Padding = _control.LogicalToDeviceUnits(1, 3, 1, 1);

                // A corner value is set only when DropDownCorners is on, and it is the integer 2
                // cast to Corners. Without the flag, GroupPopup keeps the corners a new Style
                // starts with.
                if (style.FlagSet[StyleFlag.DropDownCorners])
                {
                    st_q_19.Corners = (Corners)2;
                }

                st_q_19.HorizontalAlignment = Alignment.Near;
                st_q_19.VerticalAlignment = Alignment.Spread;

                this[XRibbonStyles.GroupPopup] = st_q_19;

                ds_fs = new DynamicStyle(st_q_19);
                ds_fs.Border = (Thickness)_control.LogicalToDeviceUnits(1);
                // The group popup has a one-unit border in the GroupPopupBorder color and the
                // brush set's GroupPopupBackground brush.
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.GroupPopupBorder);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.GroupPopupBackground);

                st_q_19.Freeze(ds_fs);

                //-----------------------------------
                // config tool bar
                //-----------------------------------
                var st_q_20 = new Style(this);
                st_q_20.HorizontalAlignment = Alignment.Near;
                st_q_20.VerticalAlignment = Alignment.Near;
                // The horizontal ChildSpacing is the theme's ToolBarChildSpacing constant.
                // TopToolBar, BottomToolBar and the shared ToolBar style use the same constant, so
                // one theme value spaces the items of all four toolbars.
                st_q_20.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));
                // The top padding reuses ContentAreaMarginsTopBottom, the constant that also sets
                // the content area's vertical margins.
                st_q_20.Padding = _control.LogicalToDeviceUnits(0, constSet[StyleConst.ContentAreaMarginsTopBottom], 0, 1);      // 280318 - align to form

                this[XRibbonStyles.ConfigToolBar] = st_q_20;

                ds_fs = new DynamicStyle(st_q_20);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.ConfigToolBarBackground);

                st_q_20.Freeze(ds_fs);


                var st_q_21 = new Style(this);
                st_q_21.VerticalAlignment = Alignment.Near;
                st_q_21.Padding = _control.LogicalToDeviceUnits(0, 0, 0, 1);       // 280318 - align to form

                this[XRibbonStyles.ChildButtonArea] = st_q_21;

                st_q_21.Freeze(DynamicStyle.Empty);

                //-----------------------------------
                // top tool bar
                //-----------------------------------
                var st_q_22 = new Style(this);
                st_q_22.HorizontalAlignment = Alignment.Near;
                st_q_22.VerticalAlignment = Alignment.Near;
                // The top toolbar gets the same alignment and child spacing as ConfigToolBar but
                // no padding and no background brush; it is frozen empty.
                st_q_22.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));

                this[XRibbonStyles.TopToolBar] = st_q_22;

                st_q_22.Freeze(DynamicStyle.Empty);

                //-----------------------------------
                // bottom tool bar
                //-----------------------------------
                var st_q_23 = new Style(this);
                st_q_23.HorizontalAlignment = Alignment.Near;
                st_q_23.VerticalAlignment = Alignment.Near;
                // The bottom toolbar is set up exactly like the top toolbar, as a separate object
                // in its own slot.
                st_q_23.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));

                this[XRibbonStyles.BottomToolBar] = st_q_23;

                st_q_23.Freeze(DynamicStyle.Empty);
                //-----------------------------------
                // app menu
                //-----------------------------------
                var st_bj_0 = new Style(this);
                st_bj_0.HorizontalAlignment = Alignment.Spread;

                this[XAppMenuStyles.AppMenu] = st_bj_0;

                st_bj_0.Freeze(DynamicStyle.Empty);

                var st_bj_2 = new Style(this);
                st_bj_2.Padding = _control.LogicalToDeviceUnits(0, 0, 1, 0);

                this[XAppMenuStyles.AppMenuArea] = st_bj_2;
                st_bj_2.Freeze(DynamicStyle.Empty);

                var st_bj_3 = new Style(this);
                // AppButton and AppPaneButton get identical padding, child spacing and centering.
                // They are separate Style objects, so either slot can be changed without affecting
                // the other.
                st_bj_3.Padding = _control.LogicalToDeviceUnits(10, 2, 12, 2);  // 280318 - align to form
                st_bj_3.ChildSpacing = _control.LogicalToDeviceUnits(new Size(2, 0));
                st_bj_3.VerticalAlignment = Alignment.Center;

                this[XAppMenuStyles.AppButton] = st_bj_3;

                // PaneButton
                var st_bj_16 = new Style(this);
                st_bj_16.Padding = _control.LogicalToDeviceUnits(10, 2, 12, 2);  // 280318 - align to form
                st_bj_16.ChildSpacing = _control.LogicalToDeviceUnits(new Size(2, 0));
                st_bj_16.VerticalAlignment = Alignment.Center;

                this[XAppMenuStyles.AppPaneButton] = st_bj_16;

                var st_bj_4 = new Style(this);
                // AppButtonText and AppButtonHotText differ only in the theme font. Both use the
                // AppButtonTextFontPadding flag, a margin of 4 units left and 2 units right, and
                // no word wrap.
                st_bj_4.Font = style.FontSet[StyleFont.AppButtonText].GetFont(baseFont);
                st_bj_4.FontPadding = style.FlagSet[StyleFlag.AppButtonTextFontPadding];
                st_bj_4.HorizontalAlignment = Alignment.Center;
                st_bj_4.VerticalAlignment = Alignment.Center;
                st_bj_4.HotkeyPrefix = HotkeyPrefix.Show;
                st_bj_4.Margins = _control.LogicalToDeviceUnits(4, 0, 2, 0);
                st_bj_4.WordWrap = false;

                this[XAppMenuStyles.AppButtonText] = st_bj_4;

                var st_bj_5 = new Style(this);
                st_bj_5.Font = style.FontSet[StyleFont.AppButtonHotText].GetFont(baseFont);
                st_bj_5.FontPadding = style.FlagSet[StyleFlag.AppButtonTextFontPadding];
                st_bj_5.HorizontalAlignment = Alignment.Center;
                st_bj_5.VerticalAlignment = Alignment.Center;
                st_bj_5.HotkeyPrefix = HotkeyPrefix.Show;
                st_bj_5.Margins = _control.LogicalToDeviceUnits(4, 0, 2, 0);
                st_bj_5.WordWrap = false;

                this[XAppMenuStyles.AppButtonHotText] = st_bj_5;

                var st_bj_6 = new Style(this);
                // margin to align icon & text for app menu
                st_bj_6.Margins = _control.LogicalToDeviceThickness(new Thickness(2, 0));
                this[XAppMenuStyles.AppButtonImage] = st_bj_6;

                // menu
                var st_bj_7 = new Style(this);
                st_bj_7.HorizontalAlignment = Alignment.Near;
                st_bj_7.VerticalAlignment = Alignment.Near;

                // The DropDownCorners flag rounds the app menu's top area with TopCorners(2) here
                // and its bottom area with BottomCorners(2) further down. Without the flag, both
                // areas keep the default corners.
                if (style.FlagSet[StyleFlag.DropDownCorners])
                {
                    st_bj_7.Corners = RibbonHelpers.TopCorners(2);
                }
                this[XAppMenuStyles.AppMenuTopArea] = st_bj_7;

                var st_bj_8 = new Style(this);
                st_bj_8.VerticalAlignment = Alignment.Spread;
                st_bj_8.HorizontalAlignment = Alignment.Spread;

                this[XAppMenuStyles.AppMenuMiddleArea] = st_bj_8;

                st_bj_8.Freeze(DynamicStyle.Empty);

                var st_bj_9 = new Style(this);
                st_bj_9.HorizontalAlignment = Alignment.Spread;

                this[XAppMenuStyles.AppMenuLeftRightPane] = st_bj_9;

                st_bj_9.Freeze(DynamicStyle.Empty);

                // item separator
                var st_bj_15 = new Style(this);
                this[XAppMenuStyles.AppMenuVerticalBorder] = st_bj_15;

                ds_fs = new DynamicStyle(st_bj_15);
                // The vertical border paints the DropDownBorder color as its background; it is a
                // filled style, with no border set on it.
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                st_bj_15.Freeze(ds_fs);

                var st_bj_16_1 = new Style(this);
                // The item separator paints the same DropDownBorder color. Its left margin comes
                // from LargeMenuSeparatorLeftPadding, the constant that also indents the backstage
                // ItemSeparator and the menu's LargeItemSeparator.
                st_bj_16_1.Margins = _control.LogicalToDeviceUnits(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);        //310570 - left indent for separators

                this[XAppMenuStyles.AppMenuItemSeparator] = st_bj_16_1;

                ds_fs = new DynamicStyle(st_bj_16_1);
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                st_bj_16_1.Freeze(ds_fs);

                var st_bj_10 = new Style(this);
                st_bj_10.Padding = _control.LogicalToDeviceUnits(1, 4, 4, 4);    // 280318 - align to form
                if (style.FlagSet[StyleFlag.DropDownCorners])
                {
                    st_bj_10.Corners = RibbonHelpers.BottomCorners(2);
                }

                st_bj_10.HorizontalAlignment = Alignment.Far;
                st_bj_10.VerticalAlignment = Alignment.Spread;

                this[XAppMenuStyles.AppMenuBottomArea] = st_bj_10;

                ds_fs = new DynamicStyle(st_bj_10);
                // The bottom area gets a one-unit border in the DropDownBorder color, with no
                // background brush. It is right-aligned by Alignment.Far and stretches vertically.
                ds_fs.Border = (Thickness)_control.LogicalToDeviceUnits(1);
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.DropDownBorder);

                st_bj_10.Freeze(ds_fs);

                var st_bj_11 = new Style(this);
                st_bj_11.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
                this[XAppMenuStyles.AppMenuBottomPane] = st_bj_11;

                st_bj_11.Freeze(DynamicStyle.Empty);

                var st_bj_12 = new Style(this);
                st_bj_12.HorizontalAlignment = Alignment.Near;
                st_bj_12.VerticalAlignment = Alignment.Center;
                st_bj_12.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
                // The bottom button's padding is 3 units on every side except 5 on the right, and
                // its children are spaced 3 units apart.
                st_bj_12.Padding = _control.LogicalToDeviceUnits(3, 3, 5, 3);

                st_bj_12.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
                this[XAppMenuStyles.BottomButton] = st_bj_12;


                // list
                var st_bj_13 = new Style(this);
                st_bj_13.HorizontalAlignment = Alignment.Spread;
                st_bj_13.VerticalAlignment = Alignment.Spread;

                this[XAppMenuStyles.ListItem] = st_bj_13;

                var st_bj_17 = new Style(this);
                st_bj_17.Padding = _control.LogicalToDeviceThickness(new Thickness(0, 1));
                st_bj_17.BackImageScaling = ImageScaling.TileStretchHorizontal;

                this[XAppMenuStyles.ListItemSeparator] = st_bj_17;

                ds_fs = new DynamicStyle(st_bj_17);
                // The list separator uses the same Thickness(0, 1) shape for both Padding and
                // dynamic Border, converted to device units, and is filled with the DropDownBorder
                // color. Its back image tiles and stretches horizontally.
                ds_fs.Border = _control.LogicalToDeviceThickness(new Thickness(0, 1));
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBorder);
                st_bj_17.Freeze(ds_fs);


                var st_bj_14 = new Style(this);
                // The header label and the item label share a left padding of 6 and a top padding
                // of 3 units. The item label adds a bottom padding of 2 instead of 1 and 4-unit
                // spacing between its children.
                st_bj_14.Padding = _control.LogicalToDeviceUnits(6, 3, 4, 1);    // 280318 - align to design ref
                st_bj_14.HorizontalAlignment = Alignment.Near;
                st_bj_14.VerticalAlignment = Alignment.Center;

                this[XAppMenuStyles.ListItemHeaderLabel] = st_bj_14;

                st_bj_14.Freeze(DynamicStyle.Empty);

                var st_bj_18 = new Style(this);
                st_bj_18.Padding = _control.LogicalToDeviceUnits(6, 3, 4, 2);     // 280318 - align to design ref
                st_bj_18.ChildSpacing = _control.LogicalToDeviceUnits(new Size(4, 0));
                st_bj_18.HorizontalAlignment = Alignment.Near;
                st_bj_18.VerticalAlignment = Alignment.Center;

                this[XAppMenuStyles.ListItemLabel] = st_bj_18;

                st_bj_18.Freeze(DynamicStyle.Empty);

                var st_bj_19 = new Style(this);
                st_bj_19.HorizontalAlignment = Alignment.Near;
                st_bj_19.VerticalAlignment = Alignment.Center;
                // ListItemButton gets a 1-unit right margin to go with its own padding and child
                // spacing, and it is not frozen, unlike the two label styles above.
                st_bj_19.Margins = _control.LogicalToDeviceUnits(0, 0, 1, 0);
                // expandable
                st_bj_19.Padding = _control.LogicalToDeviceUnits(4, 3, 4, 2);   // 280318 - align to design ref
                st_bj_19.ChildSpacing = _control.LogicalToDeviceUnits(new Size(4, 0));

                this[XAppMenuStyles.ListItemButton] = st_bj_19;

                var st_i_0 = new Style(this);

                // The backstage array gets its own styles. AppButton and AppPaneButton below
                // repeat the app-menu values, so the two views can be tuned apart.
                this[XBackStageViewStyles.BackstageView] = st_i_0;

                st_i_0.Freeze(DynamicStyle.Empty);

                var st_i_1 = new Style(this);
                // updated padding left from 12 to 10
                st_i_1.Padding = _control.LogicalToDeviceUnits(10, 2, 12, 2);  // 280318 - align to form
                st_i_1.ChildSpacing = _control.LogicalToDeviceUnits(new Size(2, 0));
                st_i_1.VerticalAlignment = Alignment.Center;

                this[XBackStageViewStyles.AppButton] = st_i_1;

                // PaneButton
                var st_i_2 = new Style(this);
                st_i_2.Padding = _control.LogicalToDeviceUnits(10, 2, 12, 2);  // 280318 - align to form
                st_i_2.ChildSpacing = _control.LogicalToDeviceUnits(new Size(2, 0));
                st_i_2.VerticalAlignment = Alignment.Center;

                this[XBackStageViewStyles.AppPaneButton] = st_i_2;

                var st_i_15 = new Style(this);
                st_i_15.Margins = _control.LogicalToDeviceUnits(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);

                this[XBackStageViewStyles.ItemSeparator] = st_i_15;

                ds_fs = new DynamicStyle(st_i_15);
                // Backstage separators paint the AppMenuTabLine color, whereas app-menu separators
                // use DropDownBorder; both take their left margin from the same constant.
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.AppMenuTabLine);
                st_i_15.Freeze(ds_fs);

                var st_i_3 = new Style(this);
                this[XBackStageViewStyles.TopArea] = st_i_3;

                var st_i_4 = new Style(this);
                st_i_4.HorizontalAlignment = Alignment.Spread;
                this[XBackStageViewStyles.LeftPane] = st_i_4;
                // LeftPane and LeftTopPane are set up identically, each spreading horizontally.
                var st_i_4_new = new Style(this);
                st_i_4_new.HorizontalAlignment = Alignment.Spread;
                this[XBackStageViewStyles.LeftTopPane] = st_i_4_new;
                var st_i_5 = new Style(this);
                st_i_5.HorizontalAlignment = Alignment.Spread;
                this[XBackStageViewStyles.RightPane] = st_i_5;

                st_i_5.Freeze(DynamicStyle.Empty);

                var st_i_6 = new Style(this);

                this[XBackStageViewStyles.TabBorder] = st_i_6;

                // bottom
                var st_i_7 = new Style(this);
                // TabBorderPanel centers its content both ways and is built from Thickness(3, 0)
                // converted to device units.
                st_i_7.Padding = _control.LogicalToDeviceThickness(new Thickness(3, 0));
                st_i_7.VerticalAlignment = Alignment.Center;
                st_i_7.HorizontalAlignment = Alignment.Center;

                this[XBackStageViewStyles.TabBorderPanel] = st_i_7;

                st_i_7.Freeze(DynamicStyle.Empty);

                // qat area
                var st_bg_8 = new Style(this);
                // The QAT container styles in this run set only alignment, and sometimes a margin
                // or padding. Each is frozen with DynamicStyle.Empty.
                st_bg_8.VerticalAlignment = Alignment.Center;

                this[XQatStyles.TopQatArea] = st_bg_8;

                st_bg_8.Freeze(DynamicStyle.Empty);

                var st_bg_34 = new Style(this);
                st_bg_34.VerticalAlignment = Alignment.Center;

                this[XQatStyles.QatRowPanel] = st_bg_34;

                st_bg_34.Freeze(DynamicStyle.Empty);

                var st_bg_31 = new Style(this);
                st_bg_31.VerticalAlignment = Alignment.Spread;
                st_bg_31.HorizontalAlignment = Alignment.Spread;

                this[XQatStyles.QatDropDownRowPanel] = st_bg_31;

                st_bg_31.Freeze(DynamicStyle.Empty);

                var st_bg_33 = new Style(this);
                st_bg_33.HorizontalAlignment = Alignment.Spread;
                st_bg_33.VerticalAlignment = Alignment.Center;

                this[XQatStyles.QatDropDownOuter] = st_bg_33;
                st_bg_33.Freeze(DynamicStyle.Empty);

                var st_bg_38 = new Style(this);
                // The drop-down's horizontal padding comes from the theme's QatDropDownPadding
                // constant, and its corners from SmallElementCorners.
                st_bg_38.Padding = _control.LogicalToDeviceThickness(new Thickness(constSet[StyleConst.QatDropDownPadding], 0));
                st_bg_38.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
                st_bg_38.VerticalAlignment = Alignment.Center;

                this[XQatStyles.QatDropDown] = st_bg_38;

                var st_bg_39 = new Style(this);
                st_bg_39.Padding = _control.LogicalToDeviceThickness(new Thickness(2, 0));
                st_bg_39.VerticalAlignment = Alignment.Center;

                this[XQatStyles.QatShevron] = st_bg_39;

                var st_bg_40 = new Style(this);
                this[XQatStyles.QatDropDownArrow] = st_bg_40;

                // left right
                var st_bg_10_new = new Style(this);
                st_bg_10_new.HorizontalAlignment = Alignment.Near;
                st_bg_10_new.VerticalAlignment = Alignment.Spread;
                // The right padding is the theme's QatIndent constant. ShevronPane below uses the
                // same constant as the horizontal spacing between its children.
                st_bg_10_new.Padding = _control.LogicalToDeviceUnits(0, 0, constSet[StyleConst.QatIndent], 0);

                this[XQatStyles.BottomQat] = st_bg_10_new;

                st_bg_10_new.Freeze(DynamicStyle.Empty);

                var st_bg_13 = new Style(this);
                st_bg_13.HorizontalAlignment = Alignment.Near;
                st_bg_13.VerticalAlignment = Alignment.Spread;

                this[XQatStyles.QatOuter] = st_bg_13;

                st_bg_13.Freeze(DynamicStyle.Empty);

                var st_bg_14 = new Style(this);
                st_bg_14.HorizontalAlignment = Alignment.Near;
                st_bg_14.VerticalAlignment = Alignment.Spread;
                st_bg_14.Margins = _control.LogicalToDeviceThickness(new Thickness(2, 0));
                this[XQatStyles.QatLeftRightCell] = st_bg_14;

                st_bg_14.Freeze(DynamicStyle.Empty);

                var st_bg_15 = new Style(this);
                st_bg_15.Padding = _control.LogicalToDeviceThickness(new Thickness(1));
                st_bg_15.ChildSpacing = _control.LogicalToDeviceUnits(new Size(constSet[StyleConst.QatIndent], 0));


                this[XQatStyles.ShevronPane] = st_bg_15;

                st_bg_15.Freeze(DynamicStyle.Empty);

                var st_bg_36 = new Style(this);
                st_bg_36.HorizontalAlignment = Alignment.Near;
                st_bg_36.VerticalAlignment = Alignment.Spread;

                this[XQatStyles.ShevronScrollableStack] = st_bg_36;

                st_bg_36.Freeze(DynamicStyle.Empty);

                var st_bg_21 = new Style(this);

                st_bg_21.Padding = _control.LogicalToDeviceThickness(new Thickness(3, 0));

                this[XQatStyles.Separator] = st_bg_21;

                ds_fs = new DynamicStyle(st_bg_21);
                // The fill color is ItemSeparator. The dynamic border of 3 units left and right
                // and 1 unit bottom is set separately from the 3-unit horizontal padding above.
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
                //292897 - reset border to narrow the space between separator and blank button
                ds_fs.Border = _control.LogicalToDeviceUnits(3, 0, 3, 1);

                st_bg_21.Freeze(ds_fs);

                var st_bg_16 = new Style(this);
                // QAT text uses the shared text font with hotkeys shown, is left-aligned and does
                // not wrap.
                st_bg_16.Font = textFont;
                st_bg_16.FontPadding = textFontPadding;
                st_bg_16.HorizontalAlignment = Alignment.Near;
                st_bg_16.HotkeyPrefix = HotkeyPrefix.Show;
                st_bg_16.WordWrap = false;

                this[XQatStyles.QatText] = st_bg_16;

                var st_bg_19 = new Style(this);
                st_bg_19.ImageScaling = ImageScaling.Clip;
                st_bg_19.ImageAlignment = ImageAlignment.CenterCenter;

                this[XQatStyles.QatButtonImage] = st_bg_19;

                // The flip variant differs from QatButtonImage only by ImageAllowFlip. The common
                // ButtonImage and ButtonImageFlip styles are paired the same way.
                var st_bg_20 = new Style(this);
                st_bg_20.ImageScaling = ImageScaling.Clip;
                st_bg_20.ImageAlignment = ImageAlignment.CenterCenter;
                //flip icons
                st_bg_20.ImageAllowFlip = true;
                this[XQatStyles.QatButtonImageFlip] = st_bg_20;

                //--------------------------
                // group button
                //--------------------------
                // outer
                var st_r_4 = new Style(this);
                st_r_4.VerticalAlignment = Alignment.Spread;
                // The outer group button stretches vertically, with 1 unit of padding on top and 4
                // units at the bottom.
                st_r_4.Padding = _control.LogicalToDeviceUnits(0, 1, 0, 4);

                this[XGroupStyles.GroupButtonOuter] = st_r_4;

                st_r_4.Freeze(DynamicStyle.Empty);

                // inner
                var st_r_5 = new Style(this);
                st_r_5.VerticalAlignment = Alignment.Near;
                st_r_5.HorizontalAlignment = Alignment.Center;
                st_r_5.Padding = _control.LogicalToDeviceUnits(4, 0, 5, 0);
                // Large group buttons take their rounding from the theme's LargeElementCorners
                // constant rather than SmallElementCorners.
                st_r_5.Corners = (Corners)constSet[StyleConst.LargeElementCorners];
                st_r_5.ChildSpacing = _control.LogicalToDeviceUnits(new Size(0, 1)); // 280318 - align inner area to design ref

                this[XGroupStyles.GroupButtonInner] = st_r_5;

                // image area
                var st_r_6 = new Style(this);
                st_r_6.HorizontalAlignment = Alignment.Center;
                st_r_6.VerticalAlignment = Alignment.Center;

                this[XGroupStyles.GroupImageBox] = st_r_6;

                ds_fs = new DynamicStyle(st_r_6);
                // The image box gets a one-unit border in the GroupButtonBoxBorder color and the
                // brush set's GroupButtonBox brush.
                ds_fs.Border = (Thickness)_control.LogicalToDeviceUnits(1);
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.GroupButtonBoxBorder);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.GroupButtonBox);

                st_r_6.Freeze(ds_fs);

                // The variable still holds the image box's DynamicStyle at this point. Assigning a
                // new DynamicStyle between the box's Freeze and this style's Freeze would give
                // GroupImage a different instance.
                var st_r_7 = new Style(this);
                st_r_7.ImageAlignment = ImageAlignment.CenterCenter;


                this[XGroupStyles.GroupImage] = st_r_7;

                // share the same dynamic with box
                st_r_7.Freeze(ds_fs);

                // text
                var st_r_8 = new Style(this);
                st_r_8.Font = textFont;
                st_r_8.FontPadding = textFontPadding;
                // The 4-unit top margin separates the button text from the image area stacked
                // above it in the inner panel.
                st_r_8.Margins = this._control.LogicalToDeviceUnits(0, 4, 0, 0);

                st_r_8.HotkeyPrefix = HotkeyPrefix.Show;
                st_r_8.WordWrap = false;

                this[XGroupStyles.GroupButtonText] = st_r_8;


                //-----------------------------------------------------------------
                // underline
                var st_r_12 = new Style(this);
                st_r_12.Margins = _control.LogicalToDeviceUnits(0, 1, 0, 4);

                this[XGroupStyles.GroupSeparator] = st_r_12;

                ds_fs = new DynamicStyle(st_r_12);
                // The group separator fills with the GroupSeparator color and has margins of 1
                // unit on top and 4 units at the bottom.
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.GroupSeparator);

                st_r_12.Freeze(ds_fs);

                //-----------------------------------
                // center pane
                var st_r_13 = new Style(this);
                st_r_13.VerticalAlignment = Alignment.Spread;
                st_r_13.HorizontalAlignment = Alignment.Center;


                this[XGroupStyles.CenterGroupPane] = st_r_13;

                st_r_13.Freeze(DynamicStyle.Empty);

                //-----------------------------------
                // content area
                //-------------- -----------------
                var st_r_14 = new Style(this);
                st_r_14.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0));
                st_r_14.VerticalAlignment = Alignment.Center;
                st_r_14.ChildSpacing = new Size(0, 1);

                this[XGroupStyles.GroupContentArea] = st_r_14;

                st_r_14.Freeze(DynamicStyle.Empty);


                //-------------- -----------------
                // item separator
                var st_r_15 = new Style(this);
                st_r_15.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0));   // 280318 - align to design ref

                this[XGroupStyles.GroupItemSeparator] = st_r_15;

                ds_fs = new DynamicStyle(st_r_15);
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
                // The dynamic border is 4 units left and right and 7 units top and bottom. It sits
                // around the 4-unit horizontal padding and is filled with the ItemSeparator color.
                ds_fs.Border = _control.LogicalToDeviceUnits(4, 7, 4, 7);
                st_r_15.Freeze(ds_fs);


                //-------------- -----------------
                // hidden item separator
                var st_r_16 = new Style(this);

                // This style sets no property of its own and is frozen empty, so it adds nothing
                // beyond a new Style's starting values.
                this[XGroupStyles.HiddenItemSeparator] = st_r_16;

                st_r_16.Freeze(DynamicStyle.Empty);

                //--------------------------
                // group
                //--------------------------
                // caption
                var st_r_17 = new Style(this);
                st_r_17.HorizontalAlignment = Alignment.Spread;
                st_r_17.VerticalAlignment = Alignment.Spread;

                this[XGroupStyles.GroupCaptionArea] = st_r_17;

                st_r_17.Freeze(DynamicStyle.Empty);

                var st_r_18 = new Style(this);
                st_r_18.HorizontalAlignment = Alignment.Center;
                st_r_18.VerticalAlignment = Alignment.Center;
                // GroupLabelArea and TrimmedLabelArea have the same padding. They differ only in
                // horizontal alignment: Center for the first, Spread for the second.
                st_r_18.Padding = _control.LogicalToDeviceUnits(4, 0, 2, 1);  // 280318 - align with design ref

                this[XGroupStyles.GroupLabelArea] = st_r_18;

                st_r_18.Freeze(DynamicStyle.Empty);

                var st_r_19 = new Style(this);
                st_r_19.HorizontalAlignment = Alignment.Spread;
                st_r_19.VerticalAlignment = Alignment.Center;
                st_r_19.Padding = _control.LogicalToDeviceUnits(4, 0, 2, 1);       // 280318 - align with design ref

                this[XGroupStyles.TrimmedLabelArea] = st_r_19;

                st_r_19.Freeze(DynamicStyle.Empty);

                var st_r_20 = new Style(this);
                // Group labels use groupTextFont and its flag, the same font whose Height went
                // into groupTextHeight.
                st_r_20.Font = groupTextFont;
                st_r_20.FontPadding = groupTextFontPadding;
                st_r_20.HorizontalAlignment = Alignment.Center;
                st_r_20.HotkeyPrefix = HotkeyPrefix.Show;
                st_r_20.WordWrap = false;


                this[XGroupStyles.GroupLabelText] = st_r_20;
                //------------------------
                // the launcher
                var st_r_21 = new Style(this);
                st_r_21.VerticalAlignment = Alignment.Far;

                this[XGroupStyles.LauncherOuter] = st_r_21;

                st_r_21.Freeze(DynamicStyle.Empty);

                var st_r_22 = new Style(this);
                // The launcher's inner padding is a single converted value of 4 cast to Thickness.
                // It shows a centered, clipped back image with small-element corners.
                st_r_22.Padding = (Thickness)this._control.LogicalToDeviceUnits(4);
                st_r_22.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
                st_r_22.BackImageAlignment = ImageAlignment.CenterCenter;
                st_r_22.BackImageScaling = ImageScaling.Clip;

                this[XGroupStyles.LauncherInner] = st_r_22;
            }
            else
            {
                var st_bl_24 = new Style(this);
                // The status bar re-reads the Text font from FontSet, the same theme font as
                // textFont, but sets no FontPadding flag.
                st_bl_24.Font = style.FontSet[StyleFont.Text].GetFont(baseFont);

                this[XStatusBarStyles.StatusBar] = st_bl_24;
                ds_fs = new DynamicStyle(st_bl_24);
                ds_fs.Border = new Thickness(0, 1, 0, 0);
                // The status bar's top border uses the StatusBarBorder color and the brush set's
                // StatusBar brush as background.
                ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.StatusBarBorder);
                ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.StatusBar);
                st_bl_24.Freeze(ds_fs);

                var st_bl_25 = new Style(this);

                st_bl_25.VerticalAlignment = Alignment.Center;
                st_bl_25.HorizontalAlignment = Alignment.Near;

                // wrapper
                this[XStatusBarStyles.NotificationsArea] = st_bl_25;
                st_bl_25.Freeze(DynamicStyle.Empty);

                var st_bl_26 = new Style(this);
                st_bl_26.VerticalAlignment = Alignment.Center;

                this[XStatusBarStyles.ViewControlsArea] = st_bl_26;
                st_bl_26.Freeze(DynamicStyle.Empty);

                //-------------------------
                // separator
                var st_bl_27 = new Style(this);
                this[XStatusBarStyles.AreaSeparator] = st_bl_27;

                st_bl_27.Freeze(DynamicStyle.Empty);
                // area

                var st_bl_28 = new Style(this);
                this[XStatusBarStyles.SizingGrip] = st_bl_28;

                st_bl_28.Freeze(DynamicStyle.Empty);

                // sizing grip area
                var st_bl_29 = new Style(this);
                st_bl_29.VerticalAlignment = Alignment.Spread;
                st_bl_29.HorizontalAlignment = Alignment.Spread;
                // The sizing-grip area stretches both ways, with padding of 2 units left and 8
                // units top.
                st_bl_29.Padding = _control.LogicalToDeviceUnits(2, 8, 0, 0);

                this[XStatusBarStyles.SizingGripArea] = st_bl_29;
                st_bl_29.Freeze(DynamicStyle.Empty);

                // button
                var st_bl_30 = new Style(this);
                st_bl_30.HorizontalAlignment = Alignment.Near;
                st_bl_30.VerticalAlignment = Alignment.Center;
                st_bl_30.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
                // StatusButton, StatusSplitButton and TextArea share padding of 3, 2, 3, 0 and
                // 3-unit child spacing. The split drop-down uses 2 units on the left instead.
                st_bl_30.Padding = _control.LogicalToDeviceUnits(3, 2, 3, 0);

                this[XStatusBarStyles.StatusButton] = st_bl_30;

                // split button
                var st_bl_31 = new Style(this);
                st_bl_31.HorizontalAlignment = Alignment.Near;
                st_bl_31.VerticalAlignment = Alignment.Spread;

                this[XStatusBarStyles.StatusSplit] = st_bl_31;

                // split main button
                var st_bl_32 = new Style(this);
                st_bl_32.HorizontalAlignment = Alignment.Near;
                st_bl_32.VerticalAlignment = Alignment.Center;
                st_bl_32.Padding = _control.LogicalToDeviceUnits(3, 2, 3, 0);
                st_bl_32.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));

                this[XStatusBarStyles.StatusSplitButton] = st_bl_32;

                // split drop down button
                var st_bl_33 = new Style(this);
                st_bl_33.HorizontalAlignment = Alignment.Near;
                st_bl_33.VerticalAlignment = Alignment.Center;
                st_bl_33.Padding = _control.LogicalToDeviceUnits(2, 2, 3, 0);

                this[XStatusBarStyles.StatusSplitDropDown] = st_bl_33;

                // separator
                var st_bl_35 = new Style(this);
                st_bl_35.VerticalAlignment = Alignment.Spread;
                // Separator margins come from the theme's StatusBarSeparatorHorizontalPadding and
                // StatusBarSeparatorVerticalPadding constants, and the fill comes from the
                // StatusBarSeparator color.
                st_bl_35.Margins = this._control.LogicalToDeviceThickness(new Thickness(constSet[StyleConst.StatusBarSeparatorHorizontalPadding], constSet[StyleConst.StatusBarSeparatorVerticalPadding]));

                this[XStatusBarStyles.ItemSeparator] = st_bl_35;

                ds_fs = new DynamicStyle(st_bl_35);
                ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.StatusBarSeparator);

                st_bl_35.Freeze(ds_fs);

                // text area
                var st_bl_34 = new Style(this);
                st_bl_34.HorizontalAlignment = Alignment.Center;
                st_bl_34.VerticalAlignment = Alignment.Center;
                st_bl_34.Padding = _control.LogicalToDeviceUnits(3, 2, 3, 0);
                st_bl_34.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));

                this[XStatusBarStyles.TextArea] = st_bl_34;

                st_bl_34.Freeze(DynamicStyle.Empty);
            }


            //--------------------------
            // common
            //--------------------------
            // tab area, the corner (TRC or BRC)
            var style1 = new Style(this);
            // From here on, styles are built for every control type, because the seven shared
            // arrays always exist.
            style1.HorizontalAlignment = Alignment.Far;
            style1.VerticalAlignment = Alignment.Spread;
            this[XCommonStyles.FarHContents] = style1;

            style1.Freeze(DynamicStyle.Empty);

            // center pane/ resize pane
            var style2 = new Style(this);
            style2.HorizontalAlignment = Alignment.Spread;
            style2.VerticalAlignment = Alignment.Spread;
            this[XCommonStyles.SpreadContents] = style2;

            style2.Freeze(DynamicStyle.Empty);

            var style3 = new Style(this);
            style3.HorizontalAlignment = Alignment.Spread;
            style3.VerticalAlignment = Alignment.Spread;
            // SpreadContentsIndent matches SpreadContents apart from a 4-unit left margin.
            style3.Margins = this._control.LogicalToDeviceUnits(4, 0, 0, 0);

            this[XCommonStyles.SpreadContentsIndent] = style3;

            style3.Freeze(DynamicStyle.Empty);


            // center
            var style4 = new Style(this);
            // The common text styles all use textFont with its padding flag and no word wrap. They
            // differ in alignment, margins and HotkeyPrefix.
            style4.Font = textFont;
            style4.FontPadding = textFontPadding;
            style4.HorizontalAlignment = Alignment.Center;
            style4.HotkeyPrefix = HotkeyPrefix.Show;
            style4.WordWrap = false;
            this[XCommonStyles.CenteredText] = style4;


            var style5 = new Style(this);
            style5.Font = textFont;
            style5.FontPadding = textFontPadding;
            style5.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 0);        // 280318 - removed margin
            style5.HorizontalAlignment = Alignment.Near;
            style5.HotkeyPrefix = HotkeyPrefix.Show;
            style5.WordWrap = false;
            this[XCommonStyles.NormalText] = style5;

            // ConfigText starts from NormalText's settings via Clone, and the indexer then gives
            // the returned object the ConfigText name.
            var style51 = style5.Clone();
            this[XCommonStyles.ConfigText] = style51;

            var style6 = new Style(this);
            style6.Font = textFont;
            style6.FontPadding = textFontPadding;
            style6.HorizontalAlignment = Alignment.Near;
            style6.HotkeyPrefix = HotkeyPrefix.Show;
            style6.WordWrap = false;
            this[XCommonStyles.OuterText] = style6;

            var style7 = new Style(this);
            style7.Font = textFont;
            style7.FontPadding = textFontPadding;
            style7.HorizontalAlignment = Alignment.Near;
            // HotkeyPrefix.Hide removes the ampersand from the drawn text without underlining the
            // next letter. OuterText above uses Show, which underlines it.
            style7.HotkeyPrefix = HotkeyPrefix.Hide;
            style7.WordWrap = false;
            this[XCommonStyles.OuterTextWithHotKey] = style7;

            var style8 = new Style(this);
            style8.ImageAlignment = ImageAlignment.CenterCenter;
            style8.ImageScaling = ImageScaling.Clip;
            style8.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 1);

            // InnerButtonImage and InnerButtonImageFlip carry a 1-unit bottom margin, which
            // ButtonImage and ButtonImageFlip below do not.
            this[XCommonStyles.InnerButtonImage] = style8;

            var style81 = new Style(this);
            style81.ImageAlignment = ImageAlignment.CenterCenter;
            style81.ImageScaling = ImageScaling.Clip;
            style81.ImageAllowFlip = true;
            style81.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 1);
            this[XCommonStyles.InnerButtonImageFlip] = style81;

            var style9 = new Style(this);
            style9.ImageScaling = ImageScaling.Clip;
            style9.ImageAlignment = ImageAlignment.CenterCenter;

            this[XCommonStyles.ButtonImage] = style9;

            var style10 = new Style(this);
            style10.ImageScaling = ImageScaling.Clip;
            style10.ImageAlignment = ImageAlignment.CenterCenter;
            style10.ImageAllowFlip = true;

            this[XCommonStyles.ButtonImageFlip] = style10;

            // These four clones read ButtonImage and ButtonImageFlip back through the getters, so
            // they must come after those two assignments. Placed earlier on a first call, the
            // getters would return null and Clone would throw NullReferenceException.
            this[XCommonStyles.ConfigButtonImage] = this[XCommonStyles.ButtonImage].Clone();

            this[XCommonStyles.ConfigButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            this[XCommonStyles.OuterButtonImage] = this[XCommonStyles.ButtonImage].Clone();

            this[XCommonStyles.OuterButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            //------------------------------
            // root
            var style11 = new Style(this);
            style11.HorizontalAlignment = Alignment.Spread;

            this[XCommonStyles.DropDownToggleGroup] = style11;

            style11.Freeze(DynamicStyle.Empty);

            var style12 = new Style(this);
            style12.BackImageAlignment = ImageAlignment.CenterCenter;
            style12.BackImageScaling = ImageScaling.Clip;
            style12.Padding = this._control.LogicalToDeviceThickness(new Thickness(1, 0));
            this[XCommonStyles.DropDownArrow] = style12;
            // ToolBarArrow starts as a clone of DropDownArrow. OuterDropDownArrow below is built
            // separately with the same three settings.
            this[XCommonStyles.ToolBarArrow] = style12.Clone();

            //-------------------------------
            // bottom menu
            var style13 = new Style(this);
            style13.BackImageAlignment = ImageAlignment.CenterCenter;
            style13.BackImageScaling = ImageScaling.Clip;
            style13.Padding = this._control.LogicalToDeviceThickness(new Thickness(1, 0));
            this[XCommonStyles.OuterDropDownArrow] = style13;

            // tool bar
            var style14 = new Style(this);
            style14.HorizontalAlignment = Alignment.Near;
            style14.VerticalAlignment = Alignment.Spread;
            // The shared toolbar uses the same ToolBarChildSpacing constant as the ribbon toolbars
            // but stretches vertically.
            style14.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));

            this[XCommonStyles.ToolBar] = style14;

            style14.Freeze(DynamicStyle.Empty);

            // separator
            var style15 = new Style(this);
            style15.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0)); //drill to inner separator area, make the area bigger to put border 

            this[XCommonStyles.ToolBarSeparator] = style15;

            ds_fs = new DynamicStyle(style15);
            ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.ItemSeparator);
            ds_fs.Border = _control.LogicalToDeviceUnits(4, 0, 4, 1);   // 280318 - align to design ref

            style15.Freeze(ds_fs);

            // track bar
            var style16 = new Style(this);
            style16.VerticalAlignment = Alignment.Spread;
            style16.Padding = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//reset padding and then decrease height of trackbar #231929

            this[XElementStyles.TrackBarOuter] = style16;

            style16.Freeze(DynamicStyle.Empty);

            var style17 = new Style(this);
            style17.VerticalAlignment = Alignment.Spread;

            this[XElementStyles.TrackBarInner] = style17;

            style17.Freeze(DynamicStyle.Empty);

            var style18 = new Style(this);
            style18.BackImageAlignment = ImageAlignment.CenterCenter;
            style18.BackImageScaling = ImageScaling.Clip;
            // The track-bar button's back image is centered and clipped, with 4-unit horizontal
            // padding. The slider and thumb that follow set little or nothing.
            style18.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0));  // 280318 - align to design ref

            this[XElementStyles.TrackBarButton] = style18;

            var style19 = new Style(this);
            style19.VerticalAlignment = Alignment.Center;
            style19.HorizontalAlignment = Alignment.Near;

            this[XElementStyles.TrackBarSlider] = style19;

            var style20 = new Style(this);

            this[XElementStyles.TrackBarThumb] = style20;

            // progress bar
            var style21 = new Style(this);
            style21.VerticalAlignment = Alignment.Center;
            // The progress bar outer is centered vertically with padding of 2, 1, 2, 0. The inner
            // part takes its padding from the theme's ProgressBarPadding constant.
            style21.Padding = this._control.LogicalToDeviceUnits(2, 1, 2, 0);

            this[XElementStyles.ProgressBarOuter] = style21;

            style21.Freeze(DynamicStyle.Empty);

            var style22 = new Style(this);
            style22.Padding = (Thickness)this._control.LogicalToDeviceUnits(constSet[StyleConst.ProgressBarPadding]);
            style22.Corners = (Corners)constSet[StyleConst.SmallElementCorners];

            this[XElementStyles.ProgressBarInner] = style22;

            var style23 = new Style(this);
            // TileStretch back-image scaling fills the progress part from its back image.
            style23.BackImageScaling = ImageScaling.TileStretch;

            this[XElementStyles.ProgressBarProgress] = style23;


            //-------------------------------------
            // LargeButton
            var style24 = new Style(this);
            style24.HorizontalAlignment = Alignment.Center;
            style24.VerticalAlignment = Alignment.Near;
            style24.Padding = this._control.LogicalToDeviceUnits(3, 3, 3, 1);       // 280318 - align to design ref
            // LargeButton uses padding of 3, 3, 3, 1 and LargeElementCorners, with content
            // centered horizontally and placed near the top.
            style24.Corners = (Corners)constSet[StyleConst.LargeElementCorners];

            this[XElementStyles.LargeButton] = style24;

            //-------------------------------------
            // medium button
            var style25 = new Style(this);
            // MediumButton and SmallButton share alignment and 3-unit child spacing. Medium gets
            // 8-by-3 padding and large-element corners, while Small gets a uniform 3 and
            // small-element corners.
            style25.HorizontalAlignment = Alignment.Near;
            style25.VerticalAlignment = Alignment.Center;
            style25.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
            style25.Padding = this._control.LogicalToDeviceThickness(new Thickness(8, 3)); //25318 align to design ref
            style25.Corners = (Corners)constSet[StyleConst.LargeElementCorners];

            this[XElementStyles.MediumButton] = style25;

            var style26 = new Style(this);
            style26.HorizontalAlignment = Alignment.Near;
            style26.VerticalAlignment = Alignment.Center;
            style26.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
            style26.Padding = (Thickness)this._control.LogicalToDeviceUnits(3); //25318 align to design ref
            style26.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
            this[XElementStyles.SmallButton] = style26;

            // ToolBarButton and ConfigToolBarButton both start from SmallButton's settings via
            // Clone, and each is renamed by its own indexer slot.
            this[XElementStyles.ToolBarButton] = style26.Clone();

            var style27 = style26.Clone();

            this[XElementStyles.ConfigToolBarButton] = style27;

            //-------------------------------------
            // vertical button
            var style28 = new Style(this);
            style28.HorizontalAlignment = Alignment.Center;
            style28.VerticalAlignment = Alignment.Center;
            // The vertical button spaces its children 3 units across and 1 unit down, so stacked
            // content also gets a gap.
            style28.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 1));
            style28.Padding = this._control.LogicalToDeviceThickness(new Thickness(3, 1));

            this[XElementStyles.VerticalButton] = style28;

            //-------------------------------------
            // more button
            var style29 = new Style(this);
            style29.HorizontalAlignment = Alignment.Center;
            style29.VerticalAlignment = Alignment.Center;
            style29.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
            style29.Padding = (Thickness)_control.LogicalToDeviceUnits(8); //25318 align to design ref
            style29.Corners = (Corners)constSet[StyleConst.LargeElementCorners];

            this[XElementStyles.MoreButton] = style29;

            //-------------------------------------
            // textBox with button
            var style30 = new Style(this);
            style30.VerticalAlignment = Alignment.Center;
            style30.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));

            this[XElementStyles.Text2ArrowCell] = style30;

            style30.Freeze(DynamicStyle.Empty);

            var style32 = new Style(this);
            style32.BackImageAlignment = ImageAlignment.CenterCenter;
            style32.BackImageScaling = ImageScaling.Clip;
            //410731 moved margin from padding to margin, the padding would be replaced by the internal padding which caused the overlaping issue
            style32.Margins = _control.LogicalToDeviceUnits(1, 1, 2, 2);
            style32.Corners = (Corners)constSet[StyleConst.SmallElementCorners];

            this[XElementStyles.CheckBoxImage] = style32;

            var style33 = new Style(this);
            style33.Margins = (Thickness)_control.LogicalToDeviceUnits(2);
            // The radio image and its inner image both set Ellipse and a 2-unit margin. The outer
            // one is also centered.
            style33.Ellipse = true;
            style33.HorizontalAlignment = Alignment.Center;
            style33.VerticalAlignment = Alignment.Center;
            this[XElementStyles.RadioButtonImage] = style33;

            var style35 = new Style(this);
            style35.Margins = (Thickness)_control.LogicalToDeviceUnits(2);
            style35.Ellipse = true;
            this[XElementStyles.RadioInnerImage] = style35;

            //-------------------------------
            // for customized style or simple style, where element border is 0, add some padding to separate the split and button
            var style37 = new Style(this);
            style37.HorizontalAlignment = Alignment.Spread;
            style37.VerticalAlignment = Alignment.Near;
            // The test is for exactly zero. Any other ElementBorder value leaves ChildSpacing at
            // the value a new Style starts with.
            if (constSet[StyleConst.ElementBorder] == 0)
            {
                style37.ChildSpacing = _control.LogicalToDeviceUnits(new Size(0, 1));
            }

            style37.Corners = (Corners)constSet[StyleConst.LargeElementCorners];
            this[XElementStyles.LargeSplit] = style37;



            var style38 = new Style(this);
            style38.HorizontalAlignment = Alignment.Center;
            style38.VerticalAlignment = Alignment.Near;

            style38.Padding = this._control.LogicalToDeviceUnits(3, 3, 3, 0);        //25318 align to design ref
            // The two halves of a large split button take TopCorners and BottomCorners of the same
            // LargeElementCorners constant. The button half has a zero bottom padding and the
            // drop-down half a zero top padding.
            style38.Corners = RibbonHelpers.TopCorners(constSet[StyleConst.LargeElementCorners]);

            this[XElementStyles.LargeSplitButton] = style38;


            var style39 = new Style(this);
            style39.HorizontalAlignment = Alignment.Center;
            style39.VerticalAlignment = Alignment.Near;

            style39.Padding = this._control.LogicalToDeviceUnits(3, 0, 3, 1);
            style39.Corners = RibbonHelpers.BottomCorners(constSet[StyleConst.LargeElementCorners]);

            this[XElementStyles.LargeSplitDropDown] = style39;


            var style40 = new Style(this);
            style40.HorizontalAlignment = Alignment.Near;
            style40.VerticalAlignment = Alignment.Spread;
            style40.Corners = (Corners)constSet[StyleConst.LargeElementCorners];

            this[XElementStyles.MediumSplit] = style40;

            var style41 = new Style(this);
            style41.HorizontalAlignment = Alignment.Near;
            style41.VerticalAlignment = Alignment.Center;
            style41.Padding = this._control.LogicalToDeviceThickness(new Thickness(8, 3));        //25318 align to design ref
            style41.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
            // The medium split halves use UniformHorizontalCorners and UniformVerticalCorners of
            // the large constant. The small split halves below use the same helpers with the small
            // constant.
            style41.Corners = RibbonHelpers.UniformHorizontalCorners(constSet[StyleConst.LargeElementCorners]);
            this[XElementStyles.MediumSplitButton] = style41;


            var style42 = new Style(this);
            style42.HorizontalAlignment = Alignment.Near;
            style42.VerticalAlignment = Alignment.Center;
            style42.Padding = this._control.LogicalToDeviceUnits(6, 3, 7, 3);
            style42.Corners = RibbonHelpers.UniformVerticalCorners(constSet[StyleConst.LargeElementCorners]);
            this[XElementStyles.MediumSplitDropDown] = style42;


            var style51_1 = new Style(this);
            style51_1.HorizontalAlignment = Alignment.Center;
            style51_1.VerticalAlignment = Alignment.Near;
            style51_1.Padding = this._control.LogicalToDeviceUnits(3, 1, 3, 0);

            // The vertical split halves carry padding only, with no corners: 3, 1, 3, 0 for the
            // button and 3, 0, 3, 2 for the drop-down.
            this[XElementStyles.VerticalSplitButton] = style51_1;

            var style51_2 = new Style(this);
            style51_2.HorizontalAlignment = Alignment.Center;
            style51_2.VerticalAlignment = Alignment.Near;
            style51_2.Padding = this._control.LogicalToDeviceUnits(3, 0, 3, 2);
            this[XElementStyles.VerticalSplitDropDown] = style51_2;

            //-------------------------------
            // split item part
            var style43 = new Style(this);
            style43.HorizontalAlignment = Alignment.Near;
            style43.VerticalAlignment = Alignment.Spread;
            style43.Corners = (Corners)constSet[StyleConst.SmallElementCorners];

            this[XElementStyles.SmallSplit] = style43;
            // Each small split style is cloned into its toolbar counterparts: SmallSplit into
            // ToolBarSplit, and the button and drop-down halves into the ToolBar and ConfigToolBar
            // versions. Each clone is renamed by its slot.
            this[XElementStyles.ToolBarSplit] = style43.Clone();

            //-------------------------------
            // button part 
            var style44 = new Style(this);
            style44.HorizontalAlignment = Alignment.Near;
            style44.VerticalAlignment = Alignment.Center;
            style44.Padding = (Thickness)this._control.LogicalToDeviceUnits(3);        //25318 align to design ref
            style44.ChildSpacing = _control.LogicalToDeviceUnits(new Size(3, 0));
            style44.Corners = RibbonHelpers.UniformHorizontalCorners(constSet[StyleConst.SmallElementCorners]);
            this[XElementStyles.SmallSplitButton] = style44;
            this[XElementStyles.ToolBarSplitButton] = style44.Clone();
            this[XElementStyles.ConfigToolBarSplitButton] = style44.Clone();

            var style45 = new Style(this);
            style45.HorizontalAlignment = Alignment.Near;
            style45.VerticalAlignment = Alignment.Center;
            style45.Padding = this._control.LogicalToDeviceUnits(2, 3, 3, 3);		//25318 align to design ref
            style45.Corners = RibbonHelpers.UniformVerticalCorners(constSet[StyleConst.SmallElementCorners]);
            this[XElementStyles.SmallSplitDropDown] = style45;
            this[XElementStyles.ToolBarSplitDropDown] = style45.Clone();
            this[XElementStyles.ConfigToolBarSplitDropDown] = style45.Clone();

            //-------------------------------
            //------------------------
            // common
            var style46 = new Style(this);
            style46.HorizontalAlignment = Alignment.Near;
            style46.VerticalAlignment = Alignment.Center;
            style46.Padding = this._control.LogicalToDeviceUnits(0, 0, 1, 0);
            style46.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(3, 0));

            // ComboEdit lays its parts left to right, 3 units apart, with a 1-unit right padding,
            // and is frozen empty.
            this[XComboEditStyles.ComboEdit] = style46;

            style46.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // text box panel
            var style47 = new Style(this);
            style47.Padding = this._control.LogicalToDeviceThickness(new Thickness(3, 1));
            style47.VerticalAlignment = Alignment.Center;
            style47.Corners = (Corners)constSet[StyleConst.SmallElementCorners];

            this[XComboEditStyles.TextBoxPanel] = style47;

            var style48 = new Style(this);
            style48.Padding = (Thickness)this._control.LogicalToDeviceUnits(1);
            style48.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
            style48.VerticalAlignment = Alignment.Spread;

            this[XComboEditStyles.ComboPanel] = style48;

            //-------------------------------
            // text panel
            var style49 = new Style(this);
            style49.Padding = this._control.LogicalToDeviceThickness(new Thickness(2, 0));
            style49.VerticalAlignment = Alignment.Center;

            this[XComboEditStyles.ComboTextPanel] = style49;

            style49.Freeze(DynamicStyle.Empty);

            var style50 = new Style(this);
            style50.HorizontalAlignment = Alignment.Near;
            style50.VerticalAlignment = Alignment.Center;
            style50.Padding = (Thickness)this._control.LogicalToDeviceUnits(3);        //25318 align to design ref
            // The combo drop-down uses UniformVerticalCorners of SmallElementCorners with a
            // uniform 3-unit padding. CalendarDropDown below has padding only.
            style50.Corners = RibbonHelpers.UniformVerticalCorners(constSet[StyleConst.SmallElementCorners]);

            this[XComboEditStyles.ComboDropDown] = style50;

            var style51_3 = new Style(this);
            style51_3.HorizontalAlignment = Alignment.Near;
            style51_3.VerticalAlignment = Alignment.Center;

            style51_3.Padding = this._control.LogicalToDeviceUnits(3, 1, 2, 1);
            this[XComboEditStyles.CalendarDropDown] = style51_3;

            //-------------------------------
            // up down outer panel
            var style55 = new Style(this);
            style55.Padding = (Thickness)this._control.LogicalToDeviceUnits(1);
            style55.Corners = (Corners)constSet[StyleConst.SmallElementCorners];
            style55.VerticalAlignment = Alignment.Center;

            this[XComboEditStyles.UpDownOuterPanel] = style55;

            //-------------------------------
            // text panel
            var style52 = new Style(this);
            style52.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(2, 0));
            style52.Padding = this._control.LogicalToDeviceUnits(2, 0, 0, 0);
            style52.VerticalAlignment = Alignment.Center;

            this[XComboEditStyles.UpDownTextPanel] = style52;

            style52.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // spin panel
            var style53 = new Style(this);
            style53.Corners = RibbonHelpers.UniformVerticalCorners(constSet[StyleConst.SmallElementCorners]);
            style53.Padding = new Thickness(1, 0, 0, 0);

            this[XComboEditStyles.SpinPanel] = style53;

            //-------------------------------
            // spin up panel
            var style54 = new Style(this);
            style54.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0));
            // The spin buttons split the small corner value: SpinUpButton passes it as the first
            // argument of VerticalCorners, and SpinDownButton passes it as the second. The gallery
            // scroll buttons later use the same split with the large constant.
            style54.Corners = RibbonHelpers.VerticalCorners(constSet[StyleConst.SmallElementCorners], 0);
            style54.VerticalAlignment = Alignment.Center;

            this[XComboEditStyles.SpinUpButton] = style54;

            //-------------------------------
            // spin down panel
            var style56 = new Style(this);
            style56.Padding = this._control.LogicalToDeviceThickness(new Thickness(4, 0));
            style56.Corners = RibbonHelpers.VerticalCorners(0, constSet[StyleConst.SmallElementCorners]);
            style56.VerticalAlignment = Alignment.Center;

            this[XComboEditStyles.SpinDownButton] = style56;

            //-------------------------------
            // for wordwrap and hotkeyshowing
            var style57 = new Style(this);
            style57.Font = textFont;
            style57.VerticalAlignment = Alignment.Center;
            style57.HorizontalAlignment = Alignment.Near;
            style57.HotkeyPrefix = HotkeyPrefix.None;
            // Box text shows ampersands as-is, with HotkeyPrefix.None, and never wraps.
            style57.WordWrap = false;

            this[XComboEditStyles.BoxText] = style57;

            var style58 = new Style(this);
            style58.BackImageAlignment = ImageAlignment.CenterCenter;
            style58.BackImageScaling = ImageScaling.Clip;
            style58.Padding = this._control.LogicalToDeviceThickness(new Thickness(1, 0));     // 280318 - align to design ref

            this[XComboEditStyles.SpinUpArrow] = style58;

            var style59 = new Style(this);
            style59.BackImageAlignment = ImageAlignment.CenterCenter;
            style59.BackImageScaling = ImageScaling.Clip;
            style59.Padding = this._control.LogicalToDeviceThickness(new Thickness(1, 0));     // 280318 - align to design ref

            this[XComboEditStyles.SpinDownArrow] = style59;

            //-------------------------------
            // menu combobox
            var style60 = new Style(this);

            style60.HorizontalAlignment = Alignment.Near;
            style60.VerticalAlignment = Alignment.Center;
            style60.Padding = this._control.LogicalToDeviceUnits(2, 0, 0, 0);       // 280318 - align to design ref
            // MenuComboBox and MorePaneComboBox share 6-unit child spacing and a 2-unit left
            // padding. Only the second adds 1 unit top and bottom and is frozen.
            style60.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(6, 0));

            this[XComboEditStyles.MenuComboBox] = style60;

            var style60_1 = new Style(this);

            style60_1.HorizontalAlignment = Alignment.Near;
            style60_1.VerticalAlignment = Alignment.Center;
            style60_1.Padding = this._control.LogicalToDeviceUnits(2, 1, 0, 1);       // 280318 - align to design ref
            style60_1.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(6, 0));

            this[XComboEditStyles.MorePaneComboBox] = style60_1;

            style60_1.Freeze(DynamicStyle.Empty);
            //-------------------------------

            var style61 = new Style(this);
            // Scroll-bar corners come from ScrollBarCorners. The up and down buttons use
            // TopCorners and BottomCorners of that value, and the thumb the full value.
            style61.Corners = (Corners)constSet[StyleConst.ScrollBarCorners];

            this[XDropDownStyles.ScrollBar] = style61;

            ds_fs = new DynamicStyle(style61);
            // The scroll-bar track paints the brush set's ScrollBarTrack brush.
            ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.ScrollBarTrack);

            style61.Freeze(ds_fs);

            var style62 = new Style(this);
            style62.BackImageAlignment = ImageAlignment.CenterCenter;
            style62.BackImageScaling = ImageScaling.Clip;

            this[XDropDownStyles.ScrollArrow] = style62;

            //-------------------------------
            // scroll button up
            var style65 = new Style(this);
            style65.HorizontalAlignment = Alignment.Center;
            style65.VerticalAlignment = Alignment.Center;
            style65.Corners = RibbonHelpers.TopCorners(constSet[StyleConst.ScrollBarCorners]);

            this[XDropDownStyles.ScrollBarButtonUp] = style65;

            var style66 = new Style(this);
            style66.HorizontalAlignment = Alignment.Center;
            style66.VerticalAlignment = Alignment.Center;
            style66.Corners = RibbonHelpers.BottomCorners(constSet[StyleConst.ScrollBarCorners]);

            this[XDropDownStyles.ScrollBarButtonDown] = style66;

            //-------------------------------
            // scroll bar thumb
            var style67 = new Style(this);
            // The thumb's margins are built from the theme's ScrollBarMargins constant and 0, then
            // converted.
            style67.Margins = this._control.LogicalToDeviceThickness(new Thickness(constSet[StyleConst.ScrollBarMargins], 0));

            style67.Corners = (Corners)constSet[StyleConst.ScrollBarCorners];

            this[XDropDownStyles.ScrollBarThumb] = style67;

            //-------------------------------
            // scroll bar page
            var style68 = new Style(this);
            this[XDropDownStyles.ScrollBarPage] = style68;

            //-------------------------------
            // panel
            var style63 = new Style(this);
            style63.HorizontalAlignment = Alignment.Center;
            style63.VerticalAlignment = Alignment.Near;
            style63.Padding = this._control.LogicalToDeviceUnits(0, 3, 0, 0);
            // Both grip panels show the standard north-south sizing cursor. They differ only in
            // top padding: 3 units here and 2 for the top panel.
            style63.Cursor = Cursors.SizeNS;

            this[XDropDownStyles.ComboGripPanel] = style63;

            style63.Freeze(DynamicStyle.Empty);

            var style64 = new Style(this);
            style64.HorizontalAlignment = Alignment.Center;
            style64.VerticalAlignment = Alignment.Near;
            style64.Padding = this._control.LogicalToDeviceUnits(0, 2, 0, 0);
            style64.Cursor = Cursors.SizeNS;

            this[XDropDownStyles.ComboGripTopPanel] = style64;

            style64.Freeze(DynamicStyle.Empty);

            var style63_1 = new Style(this);
            this[XDropDownStyles.ComboGripHandle] = style63_1;

            //-------------------------------
            // panel
            var style69 = new Style(this);
            style69.HorizontalAlignment = Alignment.Near;
            style69.VerticalAlignment = Alignment.Center;
            style69.Padding = this._control.LogicalToDeviceUnits(0, 0, 1, 0);	//25318 align to design ref

            this[XDropDownStyles.ComboItem] = style69;

            // panel
            var style70 = new Style(this);
            style70.Font = textFont;
            style70.FontPadding = textFontPadding;
            // Combo item text is left-aligned with a 1-unit top margin. It shows ampersands as-is
            // and does not wrap.
            style70.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);
            style70.HorizontalAlignment = Alignment.Near;
            style70.HotkeyPrefix = HotkeyPrefix.None;
            style70.WordWrap = false;

            this[XDropDownStyles.ComboItemText] = style70;

            //-------------------------------
            // image cell
            var style71 = new Style(this);
            style71.Padding = this._control.LogicalToDeviceUnits(4, 4, 3, 4);	//25318 align to design ref

            this[XDropDownStyles.OptionalImageCell] = style71;

            style71.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // label cell
            var style72 = new Style(this);
            style72.HorizontalAlignment = Alignment.Near;
            style72.VerticalAlignment = Alignment.Center;
            // ComboLabelCell and ComboLabel2Cell differ only in padding: 3, 2, 2, 2 against 4, 2,
            // 2, 1.
            style72.Padding = this._control.LogicalToDeviceUnits(3, 2, 2, 2);	//25318 align to design ref

            this[XDropDownStyles.ComboLabelCell] = style72;

            style72.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // label cell
            var style73 = new Style(this);
            style73.HorizontalAlignment = Alignment.Near;
            style73.VerticalAlignment = Alignment.Center;
            style73.Padding = this._control.LogicalToDeviceUnits(4, 2, 2, 1);	//25318 align to design ref

            this[XDropDownStyles.ComboLabel2Cell] = style73;

            style73.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // this style is shared by outer pane/container and it won't be used as a item
            var style74 = new Style(this);
            style74.HorizontalAlignment = Alignment.Spread;

            this[XDropDownStyles.Panel] = style74;

            style74.Freeze(DynamicStyle.Empty);

            //-------------------------------
            // panel separator
            var style75 = new Style(this);
            style75.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 1);
            this[XDropDownStyles.PanelSeparator] = style75;

            ds_fs = new DynamicStyle(style75);
            // The panel separator fills with the DropDownItemSeparator color, between 1-unit top
            // and bottom margins.
            ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            style75.Freeze(ds_fs);

            //-----------------------------
            // gallery
            var style76 = new Style(this);

            this[XGalleryStyles.Gallery] = style76;

            style76.Freeze(DynamicStyle.Empty);

            //-----------------------------
            // outer panel
            var style77 = new Style(this);
            // The outer panel's margins are built from 1 and the theme's ExpandedGalleryPadding
            // constant. Its border is one unit in the BoxBorder color, over the DropDownBackground
            // color.
            style77.Margins = this._control.LogicalToDeviceThickness(new Thickness(1, constSet[StyleConst.ExpandedGalleryPadding]));
            style77.Corners = (Corners)constSet[StyleConst.LargeElementCorners];

            this[XGalleryStyles.OuterPanel] = style77;

            ds_fs = new DynamicStyle(style77);
            ds_fs.Border = (Thickness)_control.LogicalToDeviceUnits(1);
            ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.BoxBorder);
            ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownBackground);

            style77.Freeze(ds_fs);

            var style78 = new Style(this);
            style78.BackImageAlignment = ImageAlignment.CenterCenter;
            style78.BackImageScaling = ImageScaling.Clip;
            style78.Margins = this._control.LogicalToDeviceUnits(0, 1, 1, 0);
            // The up-scroll and drop-down buttons round opposite ends with VerticalCorners of
            // LargeElementCorners. The down-scroll button between them sets no corners.
            style78.Corners = RibbonHelpers.VerticalCorners(constSet[StyleConst.LargeElementCorners], 0);

            this[XGalleryStyles.UpScrollButton] = style78;

            var style79 = new Style(this);
            style79.BackImageAlignment = ImageAlignment.CenterCenter;
            style79.BackImageScaling = ImageScaling.Clip;
            style79.Margins = this._control.LogicalToDeviceUnits(0, 0, 1, 0);

            this[XGalleryStyles.DownScrollButton] = style79;

            var style80 = new Style(this);
            style80.BackImageAlignment = ImageAlignment.CenterCenter;
            style80.BackImageScaling = ImageScaling.Clip;
            style80.Margins = this._control.LogicalToDeviceUnits(0, 0, 1, 1);
            style80.Corners = RibbonHelpers.VerticalCorners(0, constSet[StyleConst.LargeElementCorners]);

            this[XGalleryStyles.DropDownButton] = style80;
            //---------------------------------
            // grip panel
            var style81_1 = new Style(this);
            style81_1.BackImageAlignment = ImageAlignment.CenterCenter;
            style81_1.BackImageScaling = ImageScaling.Clip;
            style81_1.Padding = (Thickness)this._control.LogicalToDeviceUnits(1);

            this[XGalleryStyles.GripHandle] = style81_1;

            var style82 = new Style(this);
            // GripPanel pins its content far on both axes, while TopGripPanel is far horizontally,
            // near vertically, and adds a 1-unit padding.
            style82.HorizontalAlignment = Alignment.Far;
            style82.VerticalAlignment = Alignment.Far;

            this[XGalleryStyles.GripPanel] = style82;

            style82.Freeze(DynamicStyle.Empty);

            //---------------------------------
            // top grip panel
            var style83 = new Style(this);
            style83.HorizontalAlignment = Alignment.Far;
            style83.VerticalAlignment = Alignment.Near;
            style83.Padding = (Thickness)this._control.LogicalToDeviceUnits(1);

            this[XGalleryStyles.TopGripPanel] = style83;

            style83.Freeze(DynamicStyle.Empty);

            //---------------------------------
            var style84 = new Style(this);
            style84.HorizontalAlignment = Alignment.Spread;
            style84.VerticalAlignment = Alignment.Spread;

            this[XGalleryStyles.ItemOuter] = style84;

            //---------------------------------
            var style85 = new Style(this);
            style85.HorizontalAlignment = Alignment.Center;
            style85.VerticalAlignment = Alignment.Center;
            style85.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(2, 0));
            // Gallery item inner content is centered, with a uniform 4-unit margin and 2-unit
            // horizontal spacing between children.
            style85.Margins = (Thickness)this._control.LogicalToDeviceUnits(4);

            this[XGalleryStyles.ItemInner] = style85;

            //--------------------------
            // calendar
            var style86 = new Style(this);
            style86.Padding = (Thickness)this._control.LogicalToDeviceUnits(2);

            this[XCalendarStyles.PaneGrid] = style86;

            style86.Freeze(DynamicStyle.Empty);

            var style87 = new Style(this);
            style87.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 3);
            style87.Padding = (Thickness)this._control.LogicalToDeviceUnits(2);
            style87.HorizontalAlignment = Alignment.Center;
            style87.VerticalAlignment = Alignment.Spread;

            this[XCalendarStyles.Header] = style87;

            ds_fs = new DynamicStyle(style87);
            // The calendar header paints the brush set's CalendarHeader brush and leaves a 3-unit
            // bottom margin.
            ds_fs.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.CalendarHeader);

            style87.Freeze(ds_fs);


            var style88 = new Style(this);
            style88.Font = textFont;
            style88.FontPadding = textFontPadding;
            style88.HorizontalAlignment = Alignment.Center;
            style88.VerticalAlignment = Alignment.Center;

            this[XCalendarStyles.HeaderText] = style88;

            ds_fs = new DynamicStyle(style88);
            // Header text takes its ForeColor from the color set's CalendarHeaderText entry,
            // indexed directly rather than through a brush.
            ds_fs.ForeColor = colorSet[StyleColor.CalendarHeaderText];

            style88.Freeze(ds_fs);

            var style89 = new Style(this);
            style89.Padding = this._control.LogicalToDeviceUnits(5, 5, 6, 5);

            style89.VerticalAlignment = Alignment.Center;

            this[XCalendarStyles.PrevButton] = style89;

            style89.Freeze(DynamicStyle.Empty);

            var style90 = new Style(this);
            // The previous and next buttons mirror each other's padding, 5, 5, 6, 5 against 6, 5,
            // 5, 5, and share one arrow style below.
            style90.Padding = this._control.LogicalToDeviceUnits(6, 5, 5, 5);
            style90.VerticalAlignment = Alignment.Center;

            this[XCalendarStyles.NextButton] = style90;

            style90.Freeze(DynamicStyle.Empty);

            var style91 = new Style(this);
            style91.BackImageAlignment = ImageAlignment.CenterCenter;
            style91.BackImageScaling = ImageScaling.Clip;

            this[XCalendarStyles.PrevNextArrow] = style91;

            var style92 = new Style(this);
            style92.Font = textFont;
            style92.FontPadding = textFontPadding;
            style92.Padding = this._control.LogicalToDeviceUnits(4, 1, 4, 2);
            style92.HorizontalAlignment = Alignment.Far;
            style92.VerticalAlignment = Alignment.Center;
            style92.WordWrap = false;

            this[XCalendarStyles.DayHeader] = style92;

            ds_fs = new DynamicStyle(style92);
            // Day headers have a one-unit bottom border in the DropDownItemSeparator color and
            // text in CalendarText. They are right-aligned with Far.
            ds_fs.Border = this._control.LogicalToDeviceUnits(0, 0, 0, 1);
            ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);
            ds_fs.ForeColor = colorSet[StyleColor.CalendarText];

            style92.Freeze(ds_fs);

            var style93 = new Style(this);
            style93.Font = textFont;
            style93.FontPadding = textFontPadding;
            style93.Padding = this._control.LogicalToDeviceUnits(0, 2, 4, 2);
            style93.HorizontalAlignment = Alignment.Far;
            style93.VerticalAlignment = Alignment.Center;
            style93.WordWrap = false;

            this[XCalendarStyles.Day] = style93;

            // Day, DayToday and DayTrail are built with identical settings as three separate
            // objects, so each day state can be restyled alone.
            var style93_1 = new Style(this);
            style93_1.Font = textFont;
            style93_1.FontPadding = textFontPadding;
            style93_1.Padding = this._control.LogicalToDeviceUnits(0, 2, 4, 2);
            style93_1.HorizontalAlignment = Alignment.Far;
            style93_1.VerticalAlignment = Alignment.Center;
            style93_1.WordWrap = false;

            this[XCalendarStyles.DayToday] = style93_1;

            var style93_2 = new Style(this);
            style93_2.Font = textFont;
            style93_2.FontPadding = textFontPadding;
            style93_2.Padding = this._control.LogicalToDeviceUnits(0, 2, 4, 2);
            style93_2.HorizontalAlignment = Alignment.Far;
            style93_2.VerticalAlignment = Alignment.Center;
            style93_2.WordWrap = false;

            this[XCalendarStyles.DayTrail] = style93_2;

            var style94 = new Style(this);
            style94.HorizontalAlignment = Alignment.Spread;
            style94.VerticalAlignment = Alignment.Spread;

            this[XCalendarStyles.DayCell] = style94;

            var style95 = new Style(this);
            style95.HorizontalAlignment = Alignment.Spread;
            style95.VerticalAlignment = Alignment.Spread;

            this[XCalendarStyles.DayCellFocused] = style95;

            var style96 = new Style(this);
            style96.Padding = this._control.LogicalToDeviceUnits(0, 4, 0, 0);
            style96.HorizontalAlignment = Alignment.Center;

            this[XCalendarStyles.BottomCell] = style96;

            ds_fs = new DynamicStyle(style96);
            // The bottom cell's one-unit top border uses the same DropDownItemSeparator color as
            // the day-header line.
            ds_fs.Border = this._control.LogicalToDeviceUnits(0, 1, 0, 0);
            ds_fs.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);

            style96.Freeze(ds_fs);

            var style97 = new Style(this);
            style97.VerticalAlignment = Alignment.Center;
            style97.ChildSpacing = this._control.LogicalToDeviceUnits(new Size(6, 0));

            this[XCalendarStyles.TodayDemo] = style97;

            style97.Freeze(DynamicStyle.Empty);

            var style98 = new Style(this);
            style98.Font = textFont;
            style98.FontPadding = textFontPadding;
            style98.HorizontalAlignment = Alignment.Center;
            style98.VerticalAlignment = Alignment.Center;

            this[XCalendarStyles.TodayDemoText] = style98;

            ds_fs = new DynamicStyle(style98);
            // The today-demo text uses the CalendarText color, centered both ways.
            ds_fs.ForeColor = colorSet[StyleColor.CalendarText];

            style98.Freeze(ds_fs);

            //------------------------
            // menu root
            var style99 = new Style(this);
            style99.HorizontalAlignment = Alignment.Spread;
            style99.VerticalAlignment = Alignment.Center;
            // A menu item stretches horizontally, is centered vertically and has a uniform 2-unit
            // padding.
            style99.Padding = (Thickness)this._control.LogicalToDeviceUnits(2);

            this[XMenuStyles.MenuItem] = style99;


            var style90_1 = new Style(this);

            style90_1.Padding = (Thickness)this._control.LogicalToDeviceUnits(2);
            style90_1.HorizontalAlignment = Alignment.Near;
            style90_1.VerticalAlignment = Alignment.Near;

            this[XMenuStyles.MenuImageCell] = style90_1;

            style90_1.Freeze(DynamicStyle.Empty);

            var style91_1 = new Style(this);
            style91_1.HorizontalAlignment = Alignment.Center;
            style91_1.VerticalAlignment = Alignment.Center;

            style91_1.BackImageAlignment = ImageAlignment.CenterCenter;
            style91_1.BackImageScaling = ImageScaling.Clip;

            style91_1.Padding = (Thickness)this._control.LogicalToDeviceUnits(2);

            this[XMenuStyles.MenuToggleImageCell] = style91_1;

            //-------------------------
            // menu item
            var style95_1 = new Style(this);
            style95_1.HorizontalAlignment = Alignment.Near;
            style95_1.VerticalAlignment = Alignment.Center;
            // The label, shortcut and submenu-arrow cells get different left and right padding: 7
            // and 6, 8 and 2, 7 and 5. The shortcut cell is right-aligned with Far and never
            // wraps.
            style95_1.Padding = this._control.LogicalToDeviceUnits(7, 0, 6, 0);	//25318 align to design ref

            this[XMenuStyles.MenuLabelCell] = style95_1;

            style95_1.Freeze(DynamicStyle.Empty);

            //-------------------------
            // menu item
            var style96_1 = new Style(this);
            style96_1.HorizontalAlignment = Alignment.Far;
            style96_1.VerticalAlignment = Alignment.Center;
            style96_1.Padding = this._control.LogicalToDeviceUnits(8, 0, 2, 0);	//25318 align to design ref
            style96_1.WordWrap = false;

            this[XMenuStyles.MenuShortcutCell] = style96_1;

            style96_1.Freeze(DynamicStyle.Empty);

            //-------------------------
            // menu item
            var style100 = new Style(this);
            style100.VerticalAlignment = Alignment.Center;

            style100.Padding = this._control.LogicalToDeviceUnits(7, 1, 5, 0);	//25318 align to design ref

            this[XMenuStyles.SubmenuArrowCell] = style100;

            style100.Freeze(DynamicStyle.Empty);

            var style101 = new Style(this);

            style101.BackImageAlignment = ImageAlignment.CenterCenter;
            style101.BackImageScaling = ImageScaling.Clip;
            this[XMenuStyles.SubmenuArrowElement] = style101;

            //-------------------------
            // split
            var style102 = new Style(this);
            style102.HorizontalAlignment = Alignment.Spread;
            style102.VerticalAlignment = Alignment.Spread;
            this[XMenuStyles.MenuSplit] = style102;

            //-------------------------
            // split main button
            var style103 = new Style(this);
            style103.HorizontalAlignment = Alignment.Near;
            style103.VerticalAlignment = Alignment.Center;
            // The split button's padding is 2, 2, 1, 2 and the drop-down's is 0, 2, 2, 2, so the
            // two halves meet with 1 unit on the button side and none on the drop-down side.
            style103.Padding = this._control.LogicalToDeviceUnits(2, 2, 1, 2);	//25318 align to design ref

            this[XMenuStyles.MenuSplitButton] = style103;

            style103.Freeze(DynamicStyle.Empty);

            // split drop down button
            var style104 = new Style(this);
            style104.VerticalAlignment = Alignment.Center;
            style104.Padding = this._control.LogicalToDeviceUnits(0, 2, 2, 2);	//25318 align to design ref

            this[XMenuStyles.MenuSplitDropDown] = style104;

            //-------------------------
            // menu item
            var style106 = new Style(this);
            style106.Font = textFont;
            style106.FontPadding = textFontPadding;
            // LabelText, LabelBoldText, MenuText and BoldText all share the 1-unit top margin.
            // They differ only in font, textFont or boldFont with its flag, and in HotkeyPrefix,
            // Hide or Show.
            style106.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//125318 align to design ref
            style106.HorizontalAlignment = Alignment.Near;
            style106.HotkeyPrefix = HotkeyPrefix.Hide;
            style106.WordWrap = false;

            this[XMenuStyles.LabelText] = style106;

            //-------------------------
            // hot key
            var style108 = new Style(this);
            style108.Font = boldFont;
            style108.FontPadding = boldFontPadding;
            style108.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//125318 align to design ref
            style108.HorizontalAlignment = Alignment.Near;
            style108.HotkeyPrefix = HotkeyPrefix.Show;
            style108.WordWrap = false;

            this[XMenuStyles.LabelBoldText] = style108;

            //-------------------------
            // hot key
            var style110 = new Style(this);
            style110.Font = textFont;
            style110.FontPadding = textFontPadding;
            style110.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//125318 align to design ref
            style110.HorizontalAlignment = Alignment.Near;
            style110.HotkeyPrefix = HotkeyPrefix.Show;
            style110.WordWrap = false;

            this[XMenuStyles.MenuText] = style110;


            //-------------------------
            // bold text
            var style112 = new Style(this);
            style112.Font = boldFont;
            style112.FontPadding = boldFontPadding;
            style112.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//125318 align to design ref
            style112.HorizontalAlignment = Alignment.Near;
            style112.HotkeyPrefix = HotkeyPrefix.Hide;
            style112.WordWrap = false;

            this[XMenuStyles.BoldText] = style112;

            //-------------------------
            // header text
            var style121 = new Style(this);
            // Header text uses headerFont with its flag, the font behind menuHeaderHeight, plus
            // padding of 2, 3, 0, 1.
            style121.Font = headerFont;
            style121.FontPadding = headerFontPadding;
            style121.Padding = this._control.LogicalToDeviceUnits(2, 3, 0, 1);
            style121.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);	//125318 align to design ref
            style121.HorizontalAlignment = Alignment.Near;
            style121.HotkeyPrefix = HotkeyPrefix.Show;
            style121.WordWrap = false;

            this[XMenuStyles.HeaderText] = style121;


            var style115 = new Style(this);
            style115.Padding = this._control.LogicalToDeviceUnits(5, 2, 4, 2); 	//25318 align to design ref
            style115.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 1);	//125318 align to design ref
            style115.HorizontalAlignment = Alignment.Near;
            style115.VerticalAlignment = Alignment.Center;

            this[XMenuStyles.HeaderPanel] = style115;

            //-------------------------
            // scrollable stack
            var style116 = new Style(this);
            style116.HorizontalAlignment = Alignment.Spread;
            style116.VerticalAlignment = Alignment.Near;

            this[XMenuStyles.ScrollableStack] = style116;

            style116.Freeze(DynamicStyle.Empty);

            //-------------------------
            // scrollable stack button
            var style117 = new Style(this);
            style117.HorizontalAlignment = Alignment.Center;
            style117.VerticalAlignment = Alignment.Center;

            this[XMenuStyles.StackScrollButton] = style117;

            var style118 = new Style(this);
            style118.Margins = this._control.LogicalToDeviceUnits(0, 0, 1, 0);

            // The four scroll-arrow styles each carry a single 1-unit margin on one side: right,
            // left, bottom or top.
            this[XMenuStyles.StackScrollArrowHPrev] = style118;

            var style119 = new Style(this);
            style119.Margins = this._control.LogicalToDeviceUnits(1, 0, 0, 0);

            this[XMenuStyles.StackScrollArrowHNext] = style119;

            var style120 = new Style(this);
            style120.Margins = this._control.LogicalToDeviceUnits(0, 0, 0, 1);

            this[XMenuStyles.StackScrollArrowVPrev] = style120;

            var style120_1 = new Style(this);
            style120_1.Margins = this._control.LogicalToDeviceUnits(0, 1, 0, 0);

            this[XMenuStyles.StackScrollArrowVNext] = style120_1;

            var style122 = new Style(this);
            style122.VerticalAlignment = Alignment.Near;
            this[XMenuStyles.LargeImagePanel] = style122;

            style122.Freeze(DynamicStyle.Empty);

            var style123 = new Style(this);
            style123.HorizontalAlignment = Alignment.Near;
            style123.VerticalAlignment = Alignment.Center;
            style123.Padding = this._control.LogicalToDeviceUnits(4, 3, 8, 2);	//25318 align to design ref

            this[XMenuStyles.LargeLabelCell] = style123;

            style123.Freeze(DynamicStyle.Empty);

            var style124 = new Style(this);
            style124.HorizontalAlignment = Alignment.Near;
            style124.Padding = this._control.LogicalToDeviceUnits(4, 0, 2, 4);	//25318 align to design ref

            this[XMenuStyles.DescriptionCell] = style124;

            style124.Freeze(DynamicStyle.Empty);

            var style125 = new Style(this);
            style125.Font = textFont;
            style125.FontPadding = textFontPadding;
            style125.HotkeyPrefix = HotkeyPrefix.None;
            // DescriptionElement is the one menu text style with WordWrap on; it also shows
            // ampersands as-is.
            style125.WordWrap = true;

            this[XMenuStyles.DescriptionElement] = style125;


            //------------------------
            // item separator
            var style126 = new Style(this);
            // The separator margins are left equals the MenuSeparatorLeftPadding constant, 1 on
            // top, 0 on the right and 1 at the bottom. For example, a constant of 30 gives a
            // logical margin of 30, 1, 0, 1 before conversion.
            Size ps = new Size(constSet[StyleConst.MenuSeparatorLeftPadding], 1);
            style126.Margins = this._control.LogicalToDeviceUnits(ps.Width, 1, 0, ps.Height);
            this[XMenuStyles.ItemSeparator] = style126;
            ds_fs = new DynamicStyle(style126);
            ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            style126.Freeze(ds_fs);

            // 310570 - large item separator
            var style127 = new Style(this);
            // The large separator reuses ps with LargeMenuSeparatorLeftPadding, so only the left
            // margin differs from ItemSeparator. Both fill with DropDownItemSeparator.
            ps = new Size(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 1);
            style127.Margins = this._control.LogicalToDeviceUnits(ps.Width, 1, 0, ps.Height);
            this[XMenuStyles.LargeItemSeparator] = style127;
            ds_fs = new DynamicStyle(style127);
            ds_fs.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.DropDownItemSeparator);
            style127.Freeze(ds_fs);
            // These clones read the common ButtonImage and ButtonImageFlip slots, which were
            // overwritten earlier in this same call. They therefore copy the current theme's
            // styles, and they must stay after the common image styles are assigned.
            this[XMenuStyles.AppSubButtonImage] = this[XCommonStyles.ButtonImage].Clone();

            this[XMenuStyles.AppSubButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

            var style125_1 = new Style(this);
            style125_1.HorizontalAlignment = Alignment.Spread;
            style125_1.VerticalAlignment = Alignment.Center;
            style125_1.Padding = this._control.LogicalToDeviceUnits(2, 2, 1, 2);

            // AppSubSplitButton stretches horizontally, with padding of 2, 2, 1, 2, and is frozen
            // empty.
            this[XMenuStyles.AppSubSplitButton] = style125_1;

            style125_1.Freeze(DynamicStyle.Empty);

            // The menu button images are cloned from the same common image styles as the app
            // sub-button images. This is the last step, so every slot this call fills is in place
            // when the method returns.
            this[XMenuStyles.MenuButtonImage] = this[XCommonStyles.ButtonImage].Clone();

            this[XMenuStyles.MenuButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

        }
    }
}
