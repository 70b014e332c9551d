using System;
using System.ComponentModel;

namespace C1.Win.Ribbon
{

    #region AppMenu

    /// <summary>
    /// The explicit numbers fix the values of this public enum regardless of member order.
    /// </summary>
    public enum AppMenuAppearance
    {
        Default = 0,
        Compact = 1
    }
    #endregion

    /// <summary>
    /// None is 0, so a field of this type that was never set reads as None.
    /// </summary>
    internal enum FormButtonStyle
	{
		None,
		Minimize,
		Maximize,
		Close,
		Help,
		MinimizeChild,
		RestoreChild,
		CloseChild
	}
	/// <summary>
	/// This is a separate type from the drop-down alignment used by
	/// IDropDownControlBase.DropDownAlign, and the two do not convert implicitly.
	/// </summary>
	internal enum DropDownAlignment
	{
		Default,
		Left,
		Center,
		Right
	}
	/// <summary>
	/// Specifies the alignment of the text descriptions with the respect to the thumbnails.
	/// </summary>
	internal enum GalleryItemTextImageRelation
	{
		/// <summary>
		/// The text description is displayed above the thumbnail.
		/// </summary>
		ImageAboveText,
		/// <summary>
		/// The text description is displayed before the thumbnail.
		/// </summary>
		ImageBeforeText,
		/// <summary>
		/// The text description is displayed after the thumbnail.
		/// </summary>
		ImageAfterText
	}
	/// <summary>
	/// Specifies the background image layout as defined in
    /// System.Windows.Forms.ImageLayout.
    /// </summary>
    public enum BackgroundImageLayout
    {
		/// <summary>
		/// The image is placed as the uper left corner of the element.
		/// </summary>
		None,
		/// <summary>
		/// The image is repeated as many times as necessary to cover the background of the element.
		/// </summary>
		Tile,
		/// <summary>
		/// The image is placed in the center of the element.
		/// </summary>
		Center,
		/// <summary>
		/// The image is stretched to fit the entire element.
		/// </summary>
		Stretch,
		/// <summary>
		/// The image is stretched to fit the element.
		/// </summary>
		Zoom,
		/// <summary>
		/// Extends the image to cover the entire element.
		/// </summary>
		TileStretch
	}

	/// <summary>
	/// Specifies how the QAT is being changed.
	/// </summary>
	public enum QatItemAction
	{
		/// <summary>
		/// An item is added to the QAT.
		/// </summary>
		ItemAdded,
		/// <summary>
		/// An item is removed from the QAT.
		/// </summary>
		ItemRemoved,
		/// <summary>
		/// The QAT is reset to QAT items as defined at design time.
		/// </summary>
		Reset
    }

    /// <summary>
    /// Specifies the mode in which the ribbon item is displayed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum GroupSizing
    {
        /// <summary>
        /// Full is 0, so HasFlag(Full) is always true and cannot detect it. Compare with ==
        /// instead. The other single states are distinct bits even though the type has no Flags
        /// attribute.
        /// </summary>
        Full = 0,
        TrimGroupCaption = 1,
        Medium = 2,
        Small = 4,
        CollapsedGalleries = 8,
        Collapsed = 16,
        ExtendedGallery = 32,
        ExtendedCollapsedGallery = 64,
        /// <summary>
        /// 14 = Medium (2) | Small (4) | CollapsedGalleries (8).
        /// </summary>
        MediumToCG = 14,
        /// <summary>
        /// 12 = Small (4) | CollapsedGalleries (8).
        /// </summary>
        SmallToCG = 12,
    }
    /// <summary>
    /// Specifies the color of a contextual tab group.
    /// </summary>
    public enum ContextualTabColor
    {
        /// <summary>
        /// The color of the tab group is blue.
        /// </summary>
        Blue,
        /// <summary>
        /// The color of the tab group is cyan.
        /// </summary>
        Cyan,
        /// <summary>
        /// The color of the tab group is green.
        /// </summary>
        Green,
        /// <summary>
        /// The color of the tab group is orange.
        /// </summary>
        Orange,
        /// <summary>
        /// The color of the tab group is red.
        /// </summary>
        Red,
        /// <summary>
        /// The color of the tab group is violet.
        /// </summary>
        Violet,
        /// <summary>
        /// The color of the tab group is yellow.
        /// </summary>
        Yellow
    }
    /// <summary>
    /// Specifies the item size.
    /// </summary>
    internal enum ItemSize
    {
        /// <summary>
        /// Item should get its size information from the ribbon level.
        /// </summary>
        Auto,
        /// <summary>
        /// Item has its own size information.
        /// </summary>
        Large
    }
    /// <summary>
    /// Specifies the value that controls the placement of the dropdown.
    /// </summary>
    public enum PlacementMode
    {
        /// <summary>
        /// Default.
        /// </summary>
        Default,
        /// <summary>
        /// The dropdown is placed below the control.
        /// </summary>
        Bottom,
        /// <summary>
        /// The dropdown is placed below the cursor.
        /// </summary>
        MousePoint,
        /// <summary>
        /// The dropdown is palced to the right of the control.
        /// </summary>
        Right
    }

	/// <summary>
	/// Specifies the format for ribbon combo box editor text box.
	/// </summary>
	internal enum RibbonComboBoxStyle
	{
		/// <summary>
		/// Editing the text in the text box is allowed.
		/// </summary>
		DropDown,
		/// <summary>
		/// Editing the text in the text box is not allowed.
		/// </summary>
		DropDownList
	}

	/// <summary>
	/// Specifies the color of a ribbon tab.
	/// </summary>
	internal enum RibbonTabColor
	{
		/// <summary>
		/// The default color is used.
		/// </summary>
		Default,
		/// <summary>
		/// Default takes 0 here, so each colour is one higher than its ContextualTabColor namesake.
		/// For example, Blue is 1 here but 0 there, so map between the two by name, not by number.
		/// </summary>
		Blue,
		Cyan,
		Green,
		Orange,
		Red,
		Violet,
		Yellow
	}
	/// <summary>
	/// Specifies the icon visual state.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal enum IconVisualState
	{
		/// <summary>
		/// Icon visual state is normal.
		/// </summary>
		Normal,
		/// <summary>
		/// Icon visual state is pressed.
		/// </summary>
		Pressed
	}
	/// <summary>
	/// Specifies the format for the date editor item list.
	/// </summary>
	internal enum RibbonDateFormat
	{
		/// <summary>
		/// Short date format.
		/// </summary>
		ShortDate,
		/// <summary>
		/// Long date format.
		/// </summary>
		LongDate,
		/// <summary>
		/// Month day format.
		/// </summary>
		MonthDay,
		/// <summary>
		/// Year month format.
		/// </summary>
		YearMonth,
		/// <summary>
		/// Custom format defined in Format property.
		/// </summary>
		Custom
	}
	/// <summary>
	/// Specifies the format for the time editor item list.
	/// </summary>
	internal enum RibbonTimeFormat
	{
		/// <summary>
		/// Short time format.
		/// </summary>
		ShortTime,
		/// <summary>
		/// Long time format.
		/// </summary>
		LongTime,
		/// <summary>
		/// Custom format defined in Format property.
		/// </summary>
		Custom
	}
	/// <summary>
	/// Specifies the format for the numeric editor item list.
	/// </summary>
	internal enum RibbonNumberFormat
	{
		/// <summary>
		/// Number format - Currency.
		/// </summary>
		Currency,
		/// <summary>
		/// Number format - Decimal.
		/// </summary>
		Decimal,
		/// <summary>
		/// Number format - Scientific.
		/// </summary>
		Scientific,
		/// <summary>
		/// Number format - FixedPoint.
		/// </summary>
		FixedPoint,
		/// <summary>
		/// Number format - General.
		/// </summary>
		General,
		/// <summary>
		/// Number format - Number.
		/// </summary>
		Number,
		/// <summary>
		/// Number format - Percent.
		/// </summary>
		Percent,
		/// <summary>
		/// Number format - Hexadecimal.
		/// </summary>
		Hexadecimal,
		/// <summary>
		/// Custom format defined in Format property.
		/// </summary>
		Custom
	}
	
	/// <summary>
	/// Specifies colors.
	/// </summary>
	internal enum OfficeColorPalette
	{
		/// <summary>
		/// Default palette.
		/// </summary>
		Standard,
		/// <summary>
		/// Highlight palette.
		/// </summary>
		Highlight,
		/// <summary>
		/// Office palette.
		/// </summary>
		Office,
		/// <summary>
		/// Gray Scale palette.
		/// </summary>
		GrayScale,
		/// <summary>
		/// Apex office 2007 palette.
		/// </summary>
		Apex,
		/// <summary>
		/// Aspect office 2007 palette.
		/// </summary>
		Aspect,
		/// <summary>
		/// Civic office 2007 palette.
		/// </summary>
		Civic,
		/// <summary>
		/// Concourse office 2007 palette.
		/// </summary>
		Concourse,
		/// <summary>
		/// Equity office 2007 palette.
		/// </summary>
		Equity,
		/// <summary>
		/// Flow office 2007 palette.
		/// </summary>
		Flow,
		/// <summary>
		/// Foundry office 2007 palette.
		/// </summary>
		Foundry,
		/// <summary>
		/// Median office 2007 palette.
		/// </summary>
		Median,
		/// <summary>
		/// Metro office 2007 palette.
		/// </summary>
		Metro,
		/// <summary>
		/// Module office 2007 palette.
		/// </summary>
		Module,
		/// <summary>
		/// Opulent office 2007 palette.
		/// </summary>
		Opulent,
		/// <summary>
		/// Oriel office 2007 palette.
		/// </summary>
		Oriel,
		/// <summary>
		/// Origin office 2007 palette.
		/// </summary>
		Origin,
		/// <summary>
		/// Paper office 2007 palette.
		/// </summary>
		Paper,
		/// <summary>
		/// Solstice office 2007 palette.
		/// </summary>
		Solstice,
		/// <summary>
		/// Technic office 2007 palette.
		/// </summary>
		Technic,
		/// <summary>
		/// Trek office 2007 palette.
		/// </summary>
		Trek,
		/// <summary>
		/// Urban office 2007 palette.
		/// </summary>
		Urban,
		/// <summary>
		/// Verve office 2007 palette.
		/// </summary>
		Verve
	}
	/// <summary>
	/// None, Suggest and Append are 0 to 2, the same as System.Windows.Forms.AutoCompleteMode.
	/// Casting SuggestAppend (3) from there yields a value with no member here.
	/// </summary>
	internal enum ComboBoxAutoCompleteMode
	{
		/// <summary>
		/// Turns off the AutoComplete functionality.
		/// </summary>
		None,
		/// <summary>
		/// Displays a drop-down.
		/// </summary>
		Suggest,
		/// <summary>
		/// Autocompletes the remainder of the text in the combobox when it recognizes the pattern of a likely entry based on a comparison with entries in the combobox.
		/// </summary>
		Append
    }

    /// <summary>
    /// Gallery items are passed as object, so what GetFocusedItem returns is the value to hand back
    /// to FocusItem. SetVisibleItems takes a count of items.
    /// </summary>
    internal interface IGalleryItemsPanel
    {
        event EventHandler DropDownClosed;
        event EventHandler<SelectedViewChangedEventArgs> SelectedViewChanged;
        event EventHandler LastItemLostFocus;
        event EventHandler SizeChanged;
        void OpeningGallery();
        void ClosingGallery();
        void FocusFirstItem();
        void FocusLastItem();
        object GetFocusedItem();
        bool FocusItem(object selectedItem);
        int GetItemWidth();
        void SetVisibleItems(int visibleItems);
    }
}
