/*
 * Collects the fixed numbers shared across the ribbon code in one static class: timer and delay
 * intervals, layout sizes and paddings, animation durations stored as long tick counts, default
 * image and item sizes, colors, a localized palette name, and numeric bounds and defaults. Plain
 * numbers are declared const, so the compiler copies their values into each place that uses them.
 * Values built from objects or method calls are static readonly fields, set once when the type is
 * initialized.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Hides the class from editor IntelliSense listings. Being static, it has no instances, and
    /// its members are used directly through the class name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class RibbonConst
    {
        //The design remove\insert group operation will take some time. So we define this interval for delay.
        public const int Design_GroupTimerInterval = 100;

        internal const int ScrollingAnimationShowInterval = 800;
        internal const int GridAnimationInterval = 150;
        internal const int FadingTimerInterval = 100;

        internal const int MenuAnimationInterval = 16;

        internal const int ValueChangedAfterDropdown = 350;

        internal const int GridAnimationIntervalDuringKeyDown = 0;

        internal const int DelayedEventsMinimumIntervalInMilliseconds = 150;

        internal const int FadingStep = 5;
        internal const int FadingWidth = 8;

        internal const int ImageHeight = 40;
        internal const int ImageWidth = 80;

        internal const int BarWidth = 9998;

        internal const int MaxGroupColumn = 2;
        internal const int MaxGroupRow = 2;

        internal const int MaxLargeItemRow = 7;
        internal const int MaxLargeItemColumn = 8;

        internal const int TileMinWidth = 60;

        internal const int LargeItemWidth = 32;

        /// <summary>
        /// pixel size of gap between groups.
        /// </summary>
        internal const int GroupGap = 3;

        internal const int LightControlMapTree_EditTimerInterval = 420;
        internal const int LineItem_InsertHotZoneHeight = 100;
        internal const int LineItem_InsertHotZoneYStart = 0;
        
        internal const int M_ComboBoxWidth = 72;

        internal const int Gallery_DefaultWidth = 100;
        internal const int Gallery_DefaultHeight = 60;
        internal const int Gallery_ItemHeight = 29;
        internal const int Gallery_ScrollButtonWidth = 14;

        internal const int ToolStripTextBox_DefaultWidth = 100;
        internal const int ToolStripTextBox_MinimumWidth = 0;

        internal const int WrapHorizontal_SpaceBetweenItems = 10;

        internal const int DropDownFormWidth = 100;
        internal const int DropDownFormOffset = 0;

        internal const int DropDownFormHeight = 24;

        internal const int DropDownFormItemHeight = 21;

        internal const int DropDownFormMarginX = 5;

        internal const int DropDownFormMarginY = 0;

        internal const int DropDownFormBorderWidth = 0;

        /// <summary>
        /// The three icon heights 16, 20 and 32 match the sides of the square
        /// Ribbon_SmallImageSize, Ribbon_MediumImageSize and Ribbon_LargeImageSize further down, so
        /// changing one set without the other makes them disagree.
        /// </summary>
        internal const int MenuItem_Small_Icon_Height = 16;
        internal const int MenuItem_Middle_Icon_Height = 20;
        internal const int MenuItem_Large_Icon_Height = 32;

        internal const int ToolTipInitialDelay = 500;
        internal const int ToolTipReshowDelay = 150;
        internal const int QatHeight = 22;
        internal const int QatItemSpacing = 6;
        /// <summary>
        /// TabMinWidth and TabMaxWidth form a range of 30 to 50. When changing either value, keep
        /// the minimum no larger than the maximum.
        /// </summary>
        internal const int TabMinWidth = 30;
        internal const int TabMaxWidth = 50;
        internal const int TabHeight = 20;
        internal const int TabPadding = 6;
        internal const int GroupCaptionPadding = 12;
        internal const int ItemPadding = 4;
        internal const int MinimumRibbonWidth = 100;
        internal const int ApplicationButtonWidth = 80;
        internal const int ApplicationMenuLeftPaneWidth = 250;
        internal const int ApplicationMenuItemWidth = 80;
        internal const int ApplicationMenuItemHeight = 70;
        internal const int ApplicationMenuMargin = 5;
        internal const int ApplicationMenuSeparatorHeight = 3;
        internal const int ApplicationMenuRightPaneWidth = 900;
        internal const int MaxNumericValue = 1000000;
        internal const int DefaultPercent = 100;
        internal const int DefaultNumericValue = 0;
        internal const int KeyTipShowDelay = 500;
        internal const int KeyTipHideDelay = 150;
        internal const int KeyTipMargin = 5;
        internal const int KeyTipHeight = 25;
        internal const int KeyTipOffset = 0;
        internal const int ColorPickerWidth = 120;
        internal const int ColorPickerItemSize = 20;
        internal const int FontPickerItemHeight = 26;
        internal const int FontPickerPreviewSize = 18;
        internal const int BorderWidth = 1;
        internal const int CornerRadius = 4;
        internal const int CaptionHeight = 27;
        internal const int MinimumGroupWidth = 60;

        /// <summary>
        /// The four durations rise from Short through Medium and Long to ExtraLong even though they
        /// are declared out of that order. Read as TimeSpan ticks of 100 nanoseconds each, they are
        /// 0.1, 0.15, 0.3 and 0.4 seconds.
        /// </summary>
        internal const long ShortAnimationDurationTicks = 1000000L;
        internal const long LongAnimationDurationTicks = 3000000L;
        internal const long MediumAnimationDurationTicks = 1500000L;
        internal const long ExtraLongAnimationDurationTicks = 4000000L;

        /// <summary>
        /// This cannot be const because its value comes from a property of the localization
        /// strings. It is read once during type initialization and keeps that value afterwards.
        /// </summary>
        internal static readonly string DefaultPaletteName = Localization.Strings.MiscStrings.PaDefault;

        /// <summary>
        /// Because Size is a struct held in a readonly field, reading these fields gives a copy.
        /// Callers therefore cannot change the shared sizes in place.
        /// </summary>
        public static readonly Size Ribbon_SmallImageSize = new Size(16, 16);
        public static readonly Size Ribbon_MediumImageSize = new Size(20, 20);
        public static readonly Size Ribbon_LargeImageSize = new Size(32, 32);

        internal static readonly Size DefaultItemSize = new Size(72, 60);
        /// <summary>
        /// Size.Empty is 0 by 0, so IsEmpty is true for this value.
        /// </summary>
        internal static readonly Size EmptyImageSize = Size.Empty;
        internal static readonly Size SplitButtonArrowSize = new Size(13, 22);

        internal static readonly Color ErrorColor = Color.Red;
        internal static readonly Color DefaultForeColor = Color.Black;

        /// <summary>
        /// Converting decimal.MinValue and decimal.MaxValue to double rounds them to the nearest
        /// double. These bounds are therefore approximate, about ±7.9×10^28, rather than exact
        /// decimal limits.
        /// </summary>
        internal static readonly double MinDecimalValue = Convert.ToDouble(decimal.MinValue);
        internal static readonly double MaxDecimalValue = Convert.ToDouble(decimal.MaxValue);

        /// <summary>
        /// C# allows decimal constants, unlike Size or Color values. The range 0 to 100 with a step
        /// of 1 is the same as the WinForms NumericUpDown defaults.
        /// </summary>
        internal const decimal DefaultIncrement = 1m;
        internal const decimal DefaultMaximum = 100m;
        internal const decimal DefaultMinimum = 0m;
    }
}
