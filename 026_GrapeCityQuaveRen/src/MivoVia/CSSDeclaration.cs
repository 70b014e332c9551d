/*
 * Holds the values of one CSS declaration block, split across property groups by topic, and
 * converts between single property values, shorthand text and a serialized declaration string.
 * AppendValue routes each longhand property to its field in a group and records it in an order
 * list. ToString, Count and GetProperty later walk that list in order. Unrecognized properties
 * live in a hashtable under negative keys that share the same order list. A second CSSDeclaration
 * in m_pImportant holds important values: the string form of GetValue consults it first, and Clone
 * and Reset recurse into it.
 */
namespace MivoVia
{
	/// <summary>
	/// This class is a data structure that stores the value of all CSS properties
	/// </summary>
	public class CSSDeclaration
	{
		/// <summary>
		/// Stores font properties
		/// </summary>
		public CSSFont m_pFont;
		/// <summary>
		/// Stores color properties
		/// </summary>
		public CSSColor m_pColor;
		/// <summary>
		/// Stores text properties
		/// </summary>
		public CSSText m_pText;
		/// <summary>
		/// Stores margin properties
		/// </summary>
		public CSSMargin m_pMargin;
		/// <summary>
		/// Stores position properties
		/// </summary>
		public CSSPosition m_pPosition;
		/// <summary>
		/// Stores list properties
		/// </summary>
		public CSSList m_pList;
		/// <summary>
		/// Stores display properties
		/// </summary>
		public CSSDisplay m_pDisplay;
		/// <summary>
		/// Stores table properties
		/// </summary>
		public CSSTable m_pTable;
		/// <summary>
		/// Stores breaks properties
		/// </summary>
		public CSSBreaks m_pBreaks;
		/// <summary>
		/// Stores page properties
		/// </summary>
		public CSSPage m_pPage;
		/// <summary>
		/// Stores content properties
		/// </summary>
		public CSSContent m_pContent;
		/// <summary>
		/// Stores user interface properties
		/// </summary>
		public CSSUserInterface m_pUserInterface;
		/// <summary>
		/// Stores aural properties
		/// </summary>
		public CSSAural m_pAural;
		/// <summary>
		/// Stores line properties
		/// </summary>
		public CSSLine m_pLine;
		/// <summary>
		/// Stores miscellaneous properties
		/// </summary>
		public CSSMisc m_pMisc;
		/// <summary>
		/// Points to another CSSDeclaration that stores important properties
		/// </summary>
		internal CSSDeclaration m_pImportant = null;
		/// <summary>
		/// Stores a list that indicates the order in which the properties were added
		/// </summary>
		internal System.Collections.ArrayList m_alOrder;
		/// <summary>
		/// Stores the unrecognized properties
		/// </summary>
		public System.Collections.Hashtable m_unknownPropTable = new System.Collections.Hashtable(10);

		/// <summary>
		/// Constructor
		/// </summary>
		public CSSDeclaration () {
			// Every instance starts with an empty order list, so Count begins at 0 and AppendValue
			// can record properties straight away.
			m_alOrder = new System.Collections.ArrayList ();
			// The background colour starts with a Null unit, which AppendValueToString treats as
			// unset. Until a value is appended, the Background shorthand and Background_color
			// print nothing for it.
			m_pColor.m_vBackColor.Unit = eCSSUnit.Null;
		}

		/// <summary>
		/// Resets all properties
		/// </summary>
		public void Reset () {
			// Asks each property group to reset its own values; the declaration keeps the same
			// group fields.
			m_pFont.Reset ();
			m_pColor.Reset ();
			m_pText.Reset ();
			m_pMargin.Reset ();
			m_pPosition.Reset ();
			m_pList.Reset ();
			m_pDisplay.Reset ();
			m_pTable.Reset ();
			m_pBreaks.Reset ();
			m_pPage.Reset ();
			m_pContent.Reset ();
			m_pUserInterface.Reset ();
			m_pAural.Reset ();
			// The important declaration is reset rather than dropped. m_pImportant keeps pointing
			// at the same object, so GetValueIsImportant still consults it and reports false for
			// any property whose important value is left Null.
			if ( m_pImportant != null ) m_pImportant.Reset ();
			m_pLine.Reset ();
			m_pMisc.Reset ();
			// Clearing the order list makes Count return 0 and ToString return an empty string,
			// whatever values the groups still hold.
			m_alOrder.Clear ();
			// Emptying the unknown-property table also restarts the negative key sequence of
			// AppendUnknownValue at -2. That is consistent, because the order list that referenced
			// the old keys was just cleared.
			m_unknownPropTable.Clear();
		}

		/// <summary>
		/// Adds a property and its value to the collection of properties
		/// </summary>
		public void AppendValue ( eCSSProperty aProperty, CSSValue aValue ) {
			// Font Properties
			switch ( aProperty ) {
			// Each block of cases first selects the property group, then an inner switch picks the
			// field. The outer case list and the inner switch must name the same properties, or a
			// listed property falls through without storing anything.
			case    eCSSProperty.Font_family:
			case    eCSSProperty.Font_size:
			case    eCSSProperty.Font_size_adjust:
			case    eCSSProperty.Font_stretch:
			case    eCSSProperty.Font_style:
			case    eCSSProperty.Font_variant:
			case    eCSSProperty.Font_weight:
			case    eCSSProperty.Ddo_font_vertical:
				switch ( aProperty ) {
				case    eCSSProperty.Font_family : m_pFont.m_vFamily = aValue; break;
				case    eCSSProperty.Font_style : m_pFont.m_vStyle = aValue; break;
				case    eCSSProperty.Font_variant : m_pFont.m_vVariant = aValue; break;
				case    eCSSProperty.Font_weight : m_pFont.m_vWeight = aValue; break;
				case    eCSSProperty.Font_size : m_pFont.m_vSize = aValue; break;
				case    eCSSProperty.Font_size_adjust : m_pFont.m_vSizeAdjust = aValue; break;
				case    eCSSProperty.Font_stretch : m_pFont.m_vStretch = aValue; break;
				case eCSSProperty.Ddo_font_vertical: m_pFont.m_vVerticalFont = aValue; break;
				}
				// Leaving the outer switch here still lets the order bookkeeping at the end of the
				// method run for this property.
				break;
			// Color Properties
			case    eCSSProperty.Background_attachment:
			// Colour and background properties, plus Cursor and Opacity, are all stored in the
			// colour group.
			case    eCSSProperty.Background_color:
			case    eCSSProperty.Background_image:
			case    eCSSProperty.Background_repeat:
			case    eCSSProperty.Background_x_position:
			case    eCSSProperty.Background_y_position:
			case    eCSSProperty.Color:
			case    eCSSProperty.Cursor:
			case    eCSSProperty.Opacity:
				switch ( aProperty ) {
				case    eCSSProperty.Color : m_pColor.m_vColor = aValue; break;
				case    eCSSProperty.Background_color : m_pColor.m_vBackColor = aValue; break;
				case    eCSSProperty.Background_image : m_pColor.m_vBackImage = aValue; break;
				case    eCSSProperty.Background_repeat : m_pColor.m_vBackRepeat = aValue; break;
				case    eCSSProperty.Background_attachment : m_pColor.m_vBackAttachment = aValue; break;
				case    eCSSProperty.Background_x_position : m_pColor.m_vBackPositionX = aValue; break;
				case    eCSSProperty.Background_y_position : m_pColor.m_vBackPositionY = aValue; break;
				// Cursor is stored as a linked value list. Appending a single value replaces the
				// head value and cuts off any further entries, so the string form of GetValue then
				// prints only this one cursor.
				case    eCSSProperty.Cursor : m_pColor.m_vlCursor.m_vValue = aValue; m_pColor.m_vlCursor.m_oNext = null; break;
				case eCSSProperty.Opacity: m_pColor.m_vOpacity = aValue; break;
				}
				break;
			// Text Properties
			case    eCSSProperty.Letter_spacing:
			// Text properties, including the wrap mode, shrink-to-fit and kinsoku settings, go to
			// the text group.
			case    eCSSProperty.Line_height:
			case    eCSSProperty.Text_align:
			case    eCSSProperty.Text_decoration:
			case    eCSSProperty.Text_indent:
			case    eCSSProperty.Text_justify:
			case    eCSSProperty.Text_transform:
			case    eCSSProperty.Unicode_bidi:
			case    eCSSProperty.Vertical_align:
			case    eCSSProperty.White_space:
			case    eCSSProperty.Word_spacing:
			case eCSSProperty.Text_shrink_to_fit:
			case eCSSProperty.Text_wrap_mode:                    
			case eCSSProperty.Text_enable_kinsoku:
				switch ( aProperty ) {
				case    eCSSProperty.Word_spacing : m_pText.m_vWordSpacing = aValue; break;
				case    eCSSProperty.Letter_spacing : m_pText.m_vLetterSpacing = aValue; break;
				case    eCSSProperty.Text_decoration : m_pText.m_vDecoration = aValue; break;
				case    eCSSProperty.Vertical_align : m_pText.m_vVerticalAlign = aValue; break;
				case    eCSSProperty.Text_transform : m_pText.m_vTextTransform = aValue; break;
				case    eCSSProperty.Text_align : m_pText.m_vTextAlign = aValue; break;
				case    eCSSProperty.Text_justify : m_pText.m_vTextJustify = aValue; break;
				case    eCSSProperty.Text_indent : m_pText.m_vTextIndent = aValue; break;
				case    eCSSProperty.Unicode_bidi : m_pText.m_vUnicodeBidi = aValue; break;
				case    eCSSProperty.Line_height : m_pText.m_vLineHeight = aValue; break;
				case    eCSSProperty.White_space : m_pText.m_vWhiteSpace = aValue; break;
				case eCSSProperty.Text_shrink_to_fit: m_pText.m_vShrinkToFit = aValue; break;
				case eCSSProperty.Text_wrap_mode:  m_pText.m_vWrapMode = aValue; break;
				case eCSSProperty.Text_enable_kinsoku: m_pText.m_vEnableKinsoku = aValue; break;
				}
				break;
			// Text_shadow
			case    eCSSProperty.Text_shadow_color:
			// The four text shadow parts share the first shadow node inside the text group.
			case    eCSSProperty.Text_shadow_radius:
			case    eCSSProperty.Text_shadow_x:
			case    eCSSProperty.Text_shadow_y:
				switch ( aProperty ) {
				case    eCSSProperty.Text_shadow_color : m_pText.m_pTextShadow.m_vColor = aValue; break;
				case    eCSSProperty.Text_shadow_radius : m_pText.m_pTextShadow.m_vRadius = aValue; break;
				case    eCSSProperty.Text_shadow_x : m_pText.m_pTextShadow.m_vXOffset = aValue; break;
				case    eCSSProperty.Text_shadow_y : m_pText.m_pTextShadow.m_vYOffset = aValue; break;
				}
				// After any shadow part is set, the chain behind the first shadow node is dropped,
				// so a list of several shadows collapses to this one node. The string form of
				// GetValue then loops only once.
				m_pText.m_pTextShadow.m_oNext = null;
				break;
			// Display Properties
			case    eCSSProperty.Clear:
			// Display keywords live in the display group, next to the clip rectangle.
			case    eCSSProperty.Direction:
			case    eCSSProperty.Display:
			case    eCSSProperty.Float:
			case    eCSSProperty.Overflow:
			case    eCSSProperty.Visibility:
				switch ( aProperty ) {
				case    eCSSProperty.Float : m_pDisplay.m_vFloat = aValue; break;
				case    eCSSProperty.Clear : m_pDisplay.m_vClear = aValue; break;
				case    eCSSProperty.Display : m_pDisplay.m_vDisplay = aValue; break;
				case    eCSSProperty.Direction : m_pDisplay.m_vDirection = aValue; break;
				case    eCSSProperty.Visibility : m_pDisplay.m_vVisibility = aValue; break;
				case    eCSSProperty.Overflow : m_pDisplay.m_vOverflow = aValue; break;
				}
				break;
			// Clip
			case    eCSSProperty.Clip_bottom:
			case    eCSSProperty.Clip_left:
			case    eCSSProperty.Clip_right:
			case    eCSSProperty.Clip_top:
				switch ( aProperty ) {
				// Each clip side maps to the matching side of the display group's clip rectangle.
				// The Clip shorthand is printed only when all four are set.
				case    eCSSProperty.Clip_top : m_pDisplay.m_rcClip.m_vTop = aValue; break;
				case    eCSSProperty.Clip_right : m_pDisplay.m_rcClip.m_vRight = aValue; break;
				case    eCSSProperty.Clip_bottom : m_pDisplay.m_rcClip.m_vBottom = aValue; break;
				case    eCSSProperty.Clip_left : m_pDisplay.m_rcClip.m_vLeft = aValue; break;
				}
				break;
			// Margin Properties
			case    eCSSProperty.Margin_bottom:
			case    eCSSProperty.Margin_left:
			case    eCSSProperty.Margin_right:
			case    eCSSProperty.Margin_top:
				switch ( aProperty ) {
				// Margins, padding, border widths, colours, styles and radii are separate
				// four-sided rectangles inside the margin group.
				case    eCSSProperty.Margin_top : m_pMargin.m_rcMargin.m_vTop = aValue; break;
				case    eCSSProperty.Margin_right : m_pMargin.m_rcMargin.m_vRight = aValue; break;
				case    eCSSProperty.Margin_bottom : m_pMargin.m_rcMargin.m_vBottom = aValue; break;
				case    eCSSProperty.Margin_left : m_pMargin.m_rcMargin.m_vLeft = aValue; break;
				}
				break;
			// Padding
			case    eCSSProperty.Padding_bottom:
			case    eCSSProperty.Padding_left:
			case    eCSSProperty.Padding_right:
			case    eCSSProperty.Padding_top:
				switch ( aProperty ) {
				// Padding sides fill the padding rectangle of the same margin group.
				case    eCSSProperty.Padding_top : m_pMargin.m_rcPadding.m_vTop = aValue; break;
				case    eCSSProperty.Padding_right : m_pMargin.m_rcPadding.m_vRight = aValue; break;
				case    eCSSProperty.Padding_bottom : m_pMargin.m_rcPadding.m_vBottom = aValue; break;
				case    eCSSProperty.Padding_left : m_pMargin.m_rcPadding.m_vLeft = aValue; break;
				}
				break;
			// Border
			case    eCSSProperty.Border_bottom_width:
			case    eCSSProperty.Border_left_width:
			case    eCSSProperty.Border_right_width:
			case    eCSSProperty.Border_top_width:
				switch ( aProperty ) {
				// These are the per-side border widths. The Border shorthand later prints only the
				// top width, together with the top style and top colour.
				case    eCSSProperty.Border_top_width : m_pMargin.m_rcBorderWidth.m_vTop = aValue; break;
				case    eCSSProperty.Border_right_width : m_pMargin.m_rcBorderWidth.m_vRight = aValue; break;
				case    eCSSProperty.Border_bottom_width : m_pMargin.m_rcBorderWidth.m_vBottom = aValue; break;
				case    eCSSProperty.Border_left_width : m_pMargin.m_rcBorderWidth.m_vLeft = aValue; break;
				}
				break;
			case    eCSSProperty.Border_bottom_color:
			case    eCSSProperty.Border_left_color:
			case    eCSSProperty.Border_right_color:
			case    eCSSProperty.Border_top_color:
				switch ( aProperty ) {
				// These are the per-side border colours; Border_color prints them only when all
				// four are set.
				case    eCSSProperty.Border_top_color : m_pMargin.m_rcBorderColor.m_vTop = aValue; break;
				case    eCSSProperty.Border_right_color : m_pMargin.m_rcBorderColor.m_vRight = aValue; break;
				case    eCSSProperty.Border_bottom_color : m_pMargin.m_rcBorderColor.m_vBottom = aValue; break;
				case    eCSSProperty.Border_left_color : m_pMargin.m_rcBorderColor.m_vLeft = aValue; break;
				}
				break;
			case    eCSSProperty.Border_bottom_style:
			case    eCSSProperty.Border_left_style:
			case    eCSSProperty.Border_right_style:
			case    eCSSProperty.Border_top_style:
				switch ( aProperty ) {
				// These are the per-side border styles, stored like the widths and colours.
				case    eCSSProperty.Border_top_style : m_pMargin.m_rcBorderStyle.m_vTop = aValue; break;
				case    eCSSProperty.Border_right_style : m_pMargin.m_rcBorderStyle.m_vRight = aValue; break;
				case    eCSSProperty.Border_bottom_style : m_pMargin.m_rcBorderStyle.m_vBottom = aValue; break;
				case    eCSSProperty.Border_left_style : m_pMargin.m_rcBorderStyle.m_vLeft = aValue; break;
				}
				break;
			// Border Radius
			case eCSSProperty.border_radius_topLeft:
			case eCSSProperty.border_radius_topRight:
			case eCSSProperty.border_radius_bottomLeft:
			case eCSSProperty.border_radius_bottomRight:
				switch (aProperty) {
					// Corner radii reuse the four-sided rectangle type. Top-left goes in Top,
					// top-right in Right, bottom-right in Bottom and bottom-left in Left, which is
					// the clockwise order the border_radius shorthand prints.
					case eCSSProperty.border_radius_topLeft: m_pMargin.m_rcBorderRadius.m_vTop = aValue; break;
					case eCSSProperty.border_radius_topRight: m_pMargin.m_rcBorderRadius.m_vRight = aValue; break;
					case eCSSProperty.border_radius_bottomRight: m_pMargin.m_rcBorderRadius.m_vBottom = aValue; break;
					case eCSSProperty.border_radius_bottomLeft: m_pMargin.m_rcBorderRadius.m_vLeft = aValue; break;
				}
				break;
			case eCSSProperty.outline_radius_topLeft:
			case eCSSProperty.outline_radius_topRight:
			case eCSSProperty.outline_radius_bottomLeft:
			case eCSSProperty.outline_radius_bottomRight: switch (aProperty) {
					// Outline radii use the same mapping from corner to side as the border radii
					// above.
					case eCSSProperty.outline_radius_topLeft: m_pMargin.m_rcOutlineRadius.m_vTop = aValue; break;
					case eCSSProperty.outline_radius_topRight: m_pMargin.m_rcOutlineRadius.m_vRight = aValue; break;
					case eCSSProperty.outline_radius_bottomRight: m_pMargin.m_rcOutlineRadius.m_vBottom = aValue; break;
					case eCSSProperty.outline_radius_bottomLeft: m_pMargin.m_rcOutlineRadius.m_vLeft = aValue; break;
				}
				break;
			case eCSSProperty.Float_edge:
			case eCSSProperty.Outline_color:
			case eCSSProperty.Outline_style:
			case eCSSProperty.Outline_width:
				switch (aProperty) {
				// Outline width, colour and style, and Float_edge, are single values in the margin
				// group.
				case eCSSProperty.Outline_width: m_pMargin.m_vOutlineWidth = aValue; break;
				case eCSSProperty.Outline_color: m_pMargin.m_vOutlineColor = aValue; break;
				case eCSSProperty.Outline_style: m_pMargin.m_vOutlineStyle = aValue; break;
				case eCSSProperty.Float_edge: m_pMargin.m_vFloatEdge = aValue; break;
				}
				break;
			// Position Properties
			case    eCSSProperty.Box_sizing:
			case    eCSSProperty.Height:
			case    eCSSProperty.Max_height:
			case    eCSSProperty.Max_width:
			case    eCSSProperty.Min_height:
			case    eCSSProperty.Min_width:
			case    eCSSProperty.Position:
			case    eCSSProperty.Width:
			case    eCSSProperty.Z_index:
				switch ( aProperty ) {
				// Sizing, box model and stacking properties go to the position group.
				case    eCSSProperty.Position : m_pPosition.m_vPosition = aValue; break;
				case    eCSSProperty.Width : m_pPosition.m_vWidth = aValue; break;
				case    eCSSProperty.Min_width : m_pPosition.m_vMinWidth = aValue; break;
				case    eCSSProperty.Max_width : m_pPosition.m_vMaxWidth = aValue; break;
				case    eCSSProperty.Height : m_pPosition.m_vHeight = aValue; break;
				case    eCSSProperty.Min_height : m_pPosition.m_vMinHeight = aValue; break;
				case    eCSSProperty.Max_height : m_pPosition.m_vMaxHeight = aValue; break;
				case    eCSSProperty.Box_sizing : m_pPosition.m_vBoxSizing = aValue; break;
				case eCSSProperty.Z_index: m_pPosition.m_vZIndex = aValue; break;
				}
				break;
			case    eCSSProperty.Bottom:
			case    eCSSProperty.Left:
			case    eCSSProperty.Right:
			case    eCSSProperty.Top:
				switch ( aProperty ) {
				// Top, right, bottom and left offsets fill the position group's offset rectangle.
				case    eCSSProperty.Top : m_pPosition.m_rcOffset.m_vTop = aValue; break;
				case    eCSSProperty.Right : m_pPosition.m_rcOffset.m_vRight = aValue; break;
				case    eCSSProperty.Bottom : m_pPosition.m_rcOffset.m_vBottom = aValue; break;
				case    eCSSProperty.Left : m_pPosition.m_rcOffset.m_vLeft = aValue; break;
				}
				break;
			// List Properties
			case eCSSProperty.List_style_image:
			case eCSSProperty.List_style_position:
			case eCSSProperty.List_style_type:
				switch (aProperty) {
				// List style parts are stored separately; the List_style shorthand prints them in
				// type, position, image order.
				case eCSSProperty.List_style_type: m_pList.m_vType = aValue; break;
				case eCSSProperty.List_style_image: m_pList.m_vImage = aValue; break;
				case eCSSProperty.List_style_position: m_pList.m_vPosition = aValue; break;
				}
				break;
			// Table Properties
			case eCSSProperty.Border_collapse:
			case eCSSProperty.Border_x_spacing:
			case eCSSProperty.Border_y_spacing:
			case eCSSProperty.Caption_side:
			case eCSSProperty.Empty_cells:
			case eCSSProperty.Table_layout:
				switch (aProperty) {
				// Table properties keep the horizontal and vertical border spacing apart.
				// Border_spacing prints the vertical part only when the horizontal one is set.
				case eCSSProperty.Border_collapse: m_pTable.m_vBorderCollapse = aValue; break;
				case eCSSProperty.Border_x_spacing: m_pTable.m_vBorderSpacingX = aValue; break;
				case eCSSProperty.Border_y_spacing: m_pTable.m_vBorderSpacingY = aValue; break;
				case eCSSProperty.Caption_side: m_pTable.m_vCaptionSide = aValue; break;
				case eCSSProperty.Empty_cells: m_pTable.m_vEmptyCells = aValue; break;
				case eCSSProperty.Table_layout: m_pTable.m_vLayout = aValue; break;
				}
				break;
			// Breaks Properties
			case eCSSProperty.Orphans:
			case eCSSProperty.Page:
			case eCSSProperty.Page_break_after:
			case eCSSProperty.Page_break_before:
			case eCSSProperty.Page_break_inside:
			case eCSSProperty.Widows:
				switch (aProperty) {
				// Page-break, widow and orphan properties go to the breaks group.
				case eCSSProperty.Orphans: m_pBreaks.m_vOrphans = aValue; break;
				case eCSSProperty.Widows: m_pBreaks.m_vWidows = aValue; break;
				case eCSSProperty.Page: m_pBreaks.m_vPage = aValue; break;
				case eCSSProperty.Page_break_after: m_pBreaks.m_vPageBreakAfter = aValue; break;
				case eCSSProperty.Page_break_before: m_pBreaks.m_vPageBreakBefore = aValue; break;
				case eCSSProperty.Page_break_inside: m_pBreaks.m_vPageBreakInside = aValue; break;
				}
				break;
			// Page
			case    eCSSProperty.Marks:
			case    eCSSProperty.Size_height:
			case    eCSSProperty.Size_width:
				switch ( aProperty ) {
				// These are the page marks and the two page size dimensions; the Size shorthand
				// needs both dimensions.
				case    eCSSProperty.Marks : m_pPage.m_vMarks = aValue; break;
				case    eCSSProperty.Size_width : m_pPage.m_vSizeWidth = aValue; break;
				case    eCSSProperty.Size_height : m_pPage.m_vSizeHeight = aValue; break;
				}
				break;
			case    eCSSProperty.Content:
			case    eCSSProperty.Counter_increment:
			case    eCSSProperty.Counter_reset:
			case    eCSSProperty.Marker_offset:
			case    eCSSProperty.Quotes_close:
			case    eCSSProperty.Quotes_open:
				switch ( aProperty ) {
				// Content is a linked value list like Cursor: the head takes the new value and
				// later entries are cut off.
				case    eCSSProperty.Content : m_pContent.m_vlContent.m_vValue = aValue;
					m_pContent.m_vlContent.m_oNext = null; break;
				// Only the m_vCounter part is set here. m_vValue is left untouched, and the string
				// form of GetValue prints it after m_vCounter when its unit is not Null.
				case    eCSSProperty.Counter_increment : m_pContent.m_cdCounterIncrement.m_vCounter = aValue; break;
				case    eCSSProperty.Counter_reset : m_pContent.m_cdCounterReset.m_vCounter = aValue; break;
				case    eCSSProperty.Marker_offset : m_pContent.m_vMarkerOffset = aValue; break;
				// Setting either quote mark cuts the quotes chain to its first pair and leaves the
				// other mark of that pair unchanged.
				case    eCSSProperty.Quotes_open : m_pContent.m_Quotes.m_vOpen = aValue; m_pContent.m_Quotes.m_oNext = null; break;
				case    eCSSProperty.Quotes_close : m_pContent.m_Quotes.m_vClose = aValue; m_pContent.m_Quotes.m_oNext = null; break;
				}
				break;
			// User Interface Properties
			case    eCSSProperty.Behavior:
			case    eCSSProperty.Key_equivalent:
			case    eCSSProperty.Resizer:
			case    eCSSProperty.User_focus:
			case    eCSSProperty.User_input:
			case    eCSSProperty.User_modify:
			case    eCSSProperty.User_select:
				switch ( aProperty ) {
				case    eCSSProperty.User_input : m_pUserInterface.m_vUserInput = aValue; break;
				case    eCSSProperty.User_modify : m_pUserInterface.m_vUserModify = aValue; break;
				case    eCSSProperty.User_select : m_pUserInterface.m_vUserSelect = aValue; break;
				// Key_equivalent is also a value list, which this assignment reduces to one entry.
				case    eCSSProperty.Key_equivalent : m_pUserInterface.m_vlKeyEquivalent.m_vValue = aValue;
					m_pUserInterface.m_vlKeyEquivalent.m_oNext = null; break;
				case    eCSSProperty.User_focus : m_pUserInterface.m_vUserFocus = aValue; break;
				case    eCSSProperty.Resizer : m_pUserInterface.m_vResizer = aValue; break;
				case    eCSSProperty.Behavior : m_pUserInterface.m_vBehavior = aValue; break;
				}
				break;
			// Aural Properites
			case    eCSSProperty.Azimuth:
			case    eCSSProperty.Cue_after:
			case    eCSSProperty.Cue_before:
			case    eCSSProperty.Elevation:
			case    eCSSProperty.Pause_after:
			case    eCSSProperty.Pause_before:
			case    eCSSProperty.Pitch:
			case    eCSSProperty.Pitch_range:
			case    eCSSProperty.Play_during:
			case    eCSSProperty.Play_during_flags:
			case    eCSSProperty.Richness:
			case    eCSSProperty.Speak:
			case    eCSSProperty.Speak_header:
			case    eCSSProperty.Speak_numeral:
			case    eCSSProperty.Speak_punctuation:
			case    eCSSProperty.Speech_rate:
			case    eCSSProperty.Stress:
			case    eCSSProperty.Voice_family:
			case    eCSSProperty.Volume:
				switch ( aProperty ) {
				// Each aural property is one field in the aural group; Cue, Pause and Play_during
				// are printed from pairs of these fields.
				case    eCSSProperty.Azimuth : m_pAural.m_vAzimuth = aValue; break;
				case    eCSSProperty.Elevation : m_pAural.m_vElevation = aValue; break;
				case    eCSSProperty.Cue_after : m_pAural.m_vCueAfter = aValue; break;
				case    eCSSProperty.Cue_before : m_pAural.m_vCueBefore = aValue; break;
				case    eCSSProperty.Pause_after : m_pAural.m_vPauseAfter = aValue; break;
				case    eCSSProperty.Pause_before : m_pAural.m_vPauseBefore = aValue; break;
				case    eCSSProperty.Pitch : m_pAural.m_vPitch = aValue; break;
				case    eCSSProperty.Pitch_range : m_pAural.m_vPitchRange = aValue; break;
				case    eCSSProperty.Play_during : m_pAural.m_vPlayDuring = aValue; break;
				case    eCSSProperty.Play_during_flags : m_pAural.m_vPlayDuringFlags = aValue; break;
				case    eCSSProperty.Richness : m_pAural.m_vRichness = aValue; break;
				case    eCSSProperty.Speak : m_pAural.m_vSpeak = aValue; break;
				case    eCSSProperty.Speak_header : m_pAural.m_vSpeakHeader = aValue; break;
				case    eCSSProperty.Speak_numeral : m_pAural.m_vSpeakNumeral = aValue; break;
				case    eCSSProperty.Speak_punctuation : m_pAural.m_vSpeakPunctuation = aValue; break;
				case    eCSSProperty.Speech_rate : m_pAural.m_vSpeechRate = aValue; break;
				case    eCSSProperty.Stress : m_pAural.m_vStress = aValue; break;
				case    eCSSProperty.Voice_family : m_pAural.m_vVoiceFamily = aValue; break;
				case    eCSSProperty.Volume : m_pAural.m_vVolume = aValue; break;
				}
				break;
			// Line Properties
			case eCSSProperty.Ddo_line_color:
			case eCSSProperty.Ddo_line_weight:
			case eCSSProperty.Ddo_line_style:
			case eCSSProperty.Ddo_multi_line:
				switch (aProperty) {
				// Line settings with Ddo_ names have their own line group.
				case eCSSProperty.Ddo_line_color:
					m_pLine.m_vColor = aValue;
					break;
				case eCSSProperty.Ddo_line_style:
					m_pLine.m_vStyle = aValue;
					break;
				case eCSSProperty.Ddo_line_weight:
					m_pLine.m_vWeight = aValue;
					break;
				case eCSSProperty.Ddo_multi_line:
					m_pLine.m_vMulti = aValue;
					break;
				}
				break;
			// Miscellaneous
			case eCSSProperty.Ddo_can_grow:
			case eCSSProperty.Ddo_can_shrink:
			case eCSSProperty.Ddo_char_set:
				switch(aProperty)
				{
					// The Ddo_ grow, shrink and character set settings go to the miscellaneous
					// group.
					case eCSSProperty.Ddo_can_grow:
						m_pMisc.m_vCanGrow = aValue;
						break;
					case eCSSProperty.Ddo_can_shrink:
						m_pMisc.m_vCanShrink = aValue;
						break;
					case eCSSProperty.Ddo_char_set:
						m_pMisc.m_vCharset = aValue;
						break;
				}
				break;
			// Unknown and Count have no storage, so both raise an ApplicationException with
			// resource text CSSException1 and leave the order list unchanged. Named properties
			// that are not recognized are kept through AppendUnknownValue instead.
			case eCSSProperty.Unknown:
				throw new System.ApplicationException (GrapeCity.QuaveRen.Resources.CSSException1);
			case eCSSProperty.Count:
				throw new System.ApplicationException (GrapeCity.QuaveRen.Resources.CSSException1);
			}

			// add the property to the list only if it's value is a "real value" rather than "null"
			if ( aValue.Unit != eCSSUnit.Null ) {
				// Only non-Null values are recorded, and a repeated property moves to the end of
				// the order. Appending a Null value still overwrites the stored field but leaves
				// any earlier order entry in place. ToString then gets an empty string for a
				// single Null value and skips it.
				AddPropertyToOrder((int)aProperty);
			}
		}

		/// <summary>
		/// Drops a property id from the order list without touching its stored value. The value is
		/// still readable through GetValue but is no longer counted or serialized. An id not in the
		/// list is ignored, and ids added through AddPropertyToOrder appear at most once, so one
		/// removal is enough.
		/// </summary>
		internal void Remove ( int ePropId ) {
			// IndexOf compares the boxed ints by value, so the int id passed here matches the
			// boxed id stored earlier.
			int	nIndex = m_alOrder.IndexOf( ePropId );
			if ( nIndex != -1 ) m_alOrder.RemoveAt( nIndex );
		}

		/// <summary>
		/// Moves a property id to the end of the order list, adding it if absent. For an order of
		/// 5, 9, 12, adding 9 gives 5, 12, 9, and adding 7 gives 5, 9, 12, 7. Known property ids
		/// and the negative unknown-property keys share this list.
		/// </summary>
		internal void AddPropertyToOrder ( int ePropId ) {
			// The list is created on demand, so the method also works when the order list is null.
			if ( m_alOrder == null ) m_alOrder = new System.Collections.ArrayList();
			// remove <aProperty> from its previous location and add it 
			// to the end of the Property List
			int	nIndex = m_alOrder.IndexOf( ePropId );
			if ( nIndex != -1 ) m_alOrder.RemoveAt( nIndex );
			m_alOrder.Add( ePropId );
		}

		/// <summary>
		/// Adds an unrecognized property to the list of properties
		/// </summary>
		/// <param name="sPropertyName"></param>
		/// <param name="sPropertyValue"></param>
		public void AppendUnknownValue(string sPropertyName, string sPropertyValue)
		{
			// Stores a property that has no enum value as a name and value pair and records it in
			// the order list. Each call creates a new entry, so the same name appended twice
			// appears twice in ToString output. The value is kept as raw text and is not parsed.
			UnknownProp	tagUProp = new UnknownProp();
		
			// unknown property keys are negative
			// starting with -2 since the parser uses -1 as the eof
			tagUProp.iPropKey = (-2 - m_unknownPropTable.Count);
			tagUProp.sPropName = sPropertyName;
			tagUProp.sPropValue = sPropertyValue;
			// Keys come from the table's current size: an empty table gives -2, then -3, -4 and so
			// on. Each new key is therefore below all existing ones as long as entries are only
			// added or the whole table is cleared. Hashtable.Add throws if a key is already
			// present.
			m_unknownPropTable.Add(tagUProp.iPropKey, tagUProp);
			// The negative key goes into the shared order list, which is how ToString later finds
			// this entry and prints it as name: value.
			AddPropertyToOrder(tagUProp.iPropKey);
		}

		/// <summary>
		/// Deprecated method used for important property
		/// </summary>
		/// <param name="aProperty"></param>
		public void SetValueImportant ( eCSSProperty aProperty ) {}

		/// <summary>
		/// Retrieves the value of the specified property
		/// </summary>
		public CSSValue GetValue ( eCSSProperty aProperty ) {
			// The result starts as a Null value. Longhand cases return their field directly,
			// except the line group, which assigns result and leaves through the final return.
			var result = new CSSValue( eCSSUnit.Null );
			switch ( aProperty ) {
			// Font Properties
			case    eCSSProperty.Font_family:
			case    eCSSProperty.Font_size:
			case    eCSSProperty.Font_size_adjust:
			case    eCSSProperty.Font_stretch:
			case    eCSSProperty.Font_style:
			case    eCSSProperty.Font_variant:
			case    eCSSProperty.Font_weight:
			case    eCSSProperty.Ddo_font_vertical:
				switch ( aProperty ) {
				case    eCSSProperty.Font_family : result = m_pFont.m_vFamily; return result;
				case    eCSSProperty.Font_style : result = m_pFont.m_vStyle; return result;
				case    eCSSProperty.Font_variant : result = m_pFont.m_vVariant; return result;
				case    eCSSProperty.Font_weight : result = m_pFont.m_vWeight; return result;
				case    eCSSProperty.Font_size : result = m_pFont.m_vSize; return result;
				case    eCSSProperty.Font_size_adjust : result = m_pFont.m_vSizeAdjust; return result;
				case    eCSSProperty.Font_stretch : result = m_pFont.m_vStretch; return result;
				case eCSSProperty.Ddo_font_vertical: result = m_pFont.m_vVerticalFont; return result;
				}
				break;
			// Color Properties
			case    eCSSProperty.Background_attachment:
			case    eCSSProperty.Background_color:
			case    eCSSProperty.Background_image:
			case    eCSSProperty.Background_repeat:
			case    eCSSProperty.Background_x_position:
			case    eCSSProperty.Background_y_position:
			case    eCSSProperty.Color:
			case    eCSSProperty.Cursor:
			case    eCSSProperty.Opacity:
				switch ( aProperty ) {
				case    eCSSProperty.Color : result = m_pColor.m_vColor; return result;
				case    eCSSProperty.Background_color : result = m_pColor.m_vBackColor; return result;
				case    eCSSProperty.Background_image : result = m_pColor.m_vBackImage; return result;
				case    eCSSProperty.Background_repeat : result = m_pColor.m_vBackRepeat; return result;
				case    eCSSProperty.Background_attachment : result = m_pColor.m_vBackAttachment; return result;
				case    eCSSProperty.Background_x_position : result = m_pColor.m_vBackPositionX; return result;
				case    eCSSProperty.Background_y_position : result = m_pColor.m_vBackPositionY; return result;
				// Only the first entry of the cursor list is returned; the string form of GetValue
				// walks the whole list.
				case    eCSSProperty.Cursor : result = m_pColor.m_vlCursor.m_vValue; return result;
				case eCSSProperty.Opacity: result = m_pColor.m_vOpacity; return result;
				}
				break;
			// Text Properties
			case    eCSSProperty.Letter_spacing:
			case    eCSSProperty.Line_height:
			case    eCSSProperty.Text_align:
			case    eCSSProperty.Text_decoration:
			case    eCSSProperty.Text_indent:
			case    eCSSProperty.Text_justify:
			case    eCSSProperty.Text_transform:
			case    eCSSProperty.Unicode_bidi:
			case    eCSSProperty.Vertical_align:
			case    eCSSProperty.White_space:
			case    eCSSProperty.Word_spacing:
			case eCSSProperty.Text_shrink_to_fit:
			case eCSSProperty.Text_wrap_mode:
			case eCSSProperty.Text_enable_kinsoku:
				switch ( aProperty ) {
				case    eCSSProperty.Word_spacing : result = m_pText.m_vWordSpacing; return result;
				case    eCSSProperty.Letter_spacing : result = m_pText.m_vLetterSpacing; return result;
				case    eCSSProperty.Text_decoration : result = m_pText.m_vDecoration; return result;
				case    eCSSProperty.Vertical_align : result = m_pText.m_vVerticalAlign; return result;
				case    eCSSProperty.Text_transform : result = m_pText.m_vTextTransform; return result;
				case    eCSSProperty.Text_align : result = m_pText.m_vTextAlign; return result;
				case    eCSSProperty.Text_justify : result = m_pText.m_vTextJustify; return result;
				case    eCSSProperty.Text_indent : result = m_pText.m_vTextIndent; return result;
				case    eCSSProperty.Unicode_bidi : result = m_pText.m_vUnicodeBidi; return result;
				case    eCSSProperty.Line_height : result = m_pText.m_vLineHeight; return result;
				case    eCSSProperty.White_space : result = m_pText.m_vWhiteSpace; return result;
				case eCSSProperty.Text_shrink_to_fit: result = m_pText.m_vShrinkToFit; return result;
					case eCSSProperty.Text_wrap_mode: result = m_pText.m_vWrapMode; return result;
					case eCSSProperty.Text_enable_kinsoku: result = m_pText.m_vEnableKinsoku; return result;
				}
				break;
			// Text_shadow
			case    eCSSProperty.Text_shadow_color:
			case    eCSSProperty.Text_shadow_radius:
			case    eCSSProperty.Text_shadow_x:
			case    eCSSProperty.Text_shadow_y:
				switch ( aProperty ) {
				case    eCSSProperty.Text_shadow_color : result = m_pText.m_pTextShadow.m_vColor; return result;
				case    eCSSProperty.Text_shadow_x : result = m_pText.m_pTextShadow.m_vXOffset; return result;
				case    eCSSProperty.Text_shadow_y : result = m_pText.m_pTextShadow.m_vYOffset; return result;
				case    eCSSProperty.Text_shadow_radius : result = m_pText.m_pTextShadow.m_vRadius; return result;
				}
				break;
			// Display Properties
			case    eCSSProperty.Clear:
			case    eCSSProperty.Direction:
			case    eCSSProperty.Display:
			case    eCSSProperty.Float:
			case    eCSSProperty.Overflow:
			case    eCSSProperty.Visibility:
				switch ( aProperty ) {
				case    eCSSProperty.Float : result = m_pDisplay.m_vFloat; return result;
				case    eCSSProperty.Clear : result = m_pDisplay.m_vClear; return result;
				case    eCSSProperty.Display : result = m_pDisplay.m_vDisplay; return result;
				case    eCSSProperty.Direction : result = m_pDisplay.m_vDirection; return result;
				case    eCSSProperty.Visibility : result = m_pDisplay.m_vVisibility; return result;
				case    eCSSProperty.Overflow : result = m_pDisplay.m_vOverflow; return result;
				}
				break;
			// Clip
			case    eCSSProperty.Clip_bottom:
			case    eCSSProperty.Clip_left:
			case    eCSSProperty.Clip_right:
			case    eCSSProperty.Clip_top:
				switch ( aProperty ) {
				case    eCSSProperty.Clip_top : result = m_pDisplay.m_rcClip.m_vTop; return result;
				case    eCSSProperty.Clip_right : result = m_pDisplay.m_rcClip.m_vRight; return result;
				case    eCSSProperty.Clip_bottom : result = m_pDisplay.m_rcClip.m_vBottom; return result;
				case    eCSSProperty.Clip_left : result = m_pDisplay.m_rcClip.m_vLeft; return result;
				}
				break;
			// Margin Properties
			case    eCSSProperty.Margin_bottom:
			case    eCSSProperty.Margin_left:
			case    eCSSProperty.Margin_right:
			case    eCSSProperty.Margin_top:
				switch ( aProperty ) {
				case    eCSSProperty.Margin_top : result = m_pMargin.m_rcMargin.m_vTop; return result;
				case    eCSSProperty.Margin_right : result = m_pMargin.m_rcMargin.m_vRight; return result;
				case    eCSSProperty.Margin_bottom : result = m_pMargin.m_rcMargin.m_vBottom; return result;
				case    eCSSProperty.Margin_left : result = m_pMargin.m_rcMargin.m_vLeft; return result;
				}
				break;
			// Padding Properties
			case    eCSSProperty.Padding_bottom:
			case    eCSSProperty.Padding_left:
			case    eCSSProperty.Padding_right:
			case    eCSSProperty.Padding_top:
				switch ( aProperty ) {
				case    eCSSProperty.Padding_top : result = m_pMargin.m_rcPadding.m_vTop; return result;
				case    eCSSProperty.Padding_right : result = m_pMargin.m_rcPadding.m_vRight; return result;
				case    eCSSProperty.Padding_bottom : result = m_pMargin.m_rcPadding.m_vBottom; return result;
				case    eCSSProperty.Padding_left : result = m_pMargin.m_rcPadding.m_vLeft; return result;
				}
				break;
			// Border Properties
			case    eCSSProperty.Border_bottom_width:
			case    eCSSProperty.Border_left_width:
			case    eCSSProperty.Border_right_width:
			case    eCSSProperty.Border_top_width:
				switch ( aProperty ) {
				case    eCSSProperty.Border_top_width : result = m_pMargin.m_rcBorderWidth.m_vTop; return result;
				case    eCSSProperty.Border_right_width : result = m_pMargin.m_rcBorderWidth.m_vRight; return result;
				case    eCSSProperty.Border_bottom_width : result = m_pMargin.m_rcBorderWidth.m_vBottom; return result;
				case    eCSSProperty.Border_left_width : result = m_pMargin.m_rcBorderWidth.m_vLeft; return result;
				}
				break;
			case    eCSSProperty.Border_bottom_color:
			case    eCSSProperty.Border_left_color:
			case    eCSSProperty.Border_right_color:
			case    eCSSProperty.Border_top_color:
				switch ( aProperty ) {
				case    eCSSProperty.Border_top_color : result = m_pMargin.m_rcBorderColor.m_vTop; return result;
				case    eCSSProperty.Border_right_color : result = m_pMargin.m_rcBorderColor.m_vRight; return result;
				case    eCSSProperty.Border_bottom_color : result = m_pMargin.m_rcBorderColor.m_vBottom; return result;
				case    eCSSProperty.Border_left_color : result = m_pMargin.m_rcBorderColor.m_vLeft; return result;
				}
				break;
			case    eCSSProperty.Border_bottom_style:
			case    eCSSProperty.Border_left_style:
			case    eCSSProperty.Border_right_style:
			case    eCSSProperty.Border_top_style:
				switch ( aProperty ) {
				case    eCSSProperty.Border_top_style : result = m_pMargin.m_rcBorderStyle.m_vTop; return result;
				case    eCSSProperty.Border_right_style : result = m_pMargin.m_rcBorderStyle.m_vRight; return result;
				case    eCSSProperty.Border_bottom_style : result = m_pMargin.m_rcBorderStyle.m_vBottom; return result;
				case    eCSSProperty.Border_left_style : result = m_pMargin.m_rcBorderStyle.m_vLeft; return result;
				}
				break;
			// Border Radius
			case eCSSProperty.border_radius_topLeft:
			case eCSSProperty.border_radius_topRight:
			case eCSSProperty.border_radius_bottomLeft:
			case eCSSProperty.border_radius_bottomRight:
				switch (aProperty) {
					// Corners are read back from the rectangle sides where AppendValue stored
					// them.
					case eCSSProperty.border_radius_topLeft: result = m_pMargin.m_rcBorderRadius.m_vTop; return result;
					case eCSSProperty.border_radius_topRight: result = m_pMargin.m_rcBorderRadius.m_vRight; return result;
					case eCSSProperty.border_radius_bottomRight: result = m_pMargin.m_rcBorderRadius.m_vBottom; return result;
					case eCSSProperty.border_radius_bottomLeft: result = m_pMargin.m_rcBorderRadius.m_vLeft; return result;
				}
				break;
			case eCSSProperty.outline_radius_topLeft:
			case eCSSProperty.outline_radius_topRight:
			case eCSSProperty.outline_radius_bottomLeft:
			case eCSSProperty.outline_radius_bottomRight: switch (aProperty) {
					case eCSSProperty.outline_radius_topLeft: result = m_pMargin.m_rcOutlineRadius.m_vTop; return result;
					case eCSSProperty.outline_radius_topRight: result = m_pMargin.m_rcOutlineRadius.m_vRight; return result;
					case eCSSProperty.outline_radius_bottomRight: result = m_pMargin.m_rcOutlineRadius.m_vBottom; return result;
					case eCSSProperty.outline_radius_bottomLeft: result = m_pMargin.m_rcOutlineRadius.m_vLeft; return result;
				}
				break;
			case eCSSProperty.Float_edge:
			case eCSSProperty.Outline_color:
			case eCSSProperty.Outline_style:
			case eCSSProperty.Outline_width:
				switch (aProperty) {
				case eCSSProperty.Outline_width: result = m_pMargin.m_vOutlineWidth; return result;
				case eCSSProperty.Outline_color: result = m_pMargin.m_vOutlineColor; return result;
				case eCSSProperty.Outline_style: result = m_pMargin.m_vOutlineStyle; return result;
				case eCSSProperty.Float_edge: result = m_pMargin.m_vFloatEdge; return result;
				}
				break;
				// Position Properties
			case    eCSSProperty.Box_sizing:
			case    eCSSProperty.Height:
			case    eCSSProperty.Max_height:
			case    eCSSProperty.Max_width:
			case    eCSSProperty.Min_height:
			case    eCSSProperty.Min_width:
			case    eCSSProperty.Position:
			case    eCSSProperty.Width:
			case    eCSSProperty.Z_index:
				switch ( aProperty ) {
				case    eCSSProperty.Position : result = m_pPosition.m_vPosition; return result;
				case    eCSSProperty.Width : result = m_pPosition.m_vWidth; return result;
				case    eCSSProperty.Min_width : result = m_pPosition.m_vMinWidth; return result;
				case    eCSSProperty.Max_width : result = m_pPosition.m_vMaxWidth; return result;
				case    eCSSProperty.Height : result = m_pPosition.m_vHeight; return result;
				case    eCSSProperty.Min_height : result = m_pPosition.m_vMinHeight; return result;
				case    eCSSProperty.Max_height : result = m_pPosition.m_vMaxHeight; return result;
				case    eCSSProperty.Box_sizing : result = m_pPosition.m_vBoxSizing; return result;
				case eCSSProperty.Z_index: result = m_pPosition.m_vZIndex; return result;
				}
				break;
			case    eCSSProperty.Bottom:
			case    eCSSProperty.Left:
			case    eCSSProperty.Right:
			case    eCSSProperty.Top:
				switch ( aProperty ) {
				case    eCSSProperty.Top : result = m_pPosition.m_rcOffset.m_vTop; return result;
				case    eCSSProperty.Right : result = m_pPosition.m_rcOffset.m_vRight; return result;
				case    eCSSProperty.Bottom : result = m_pPosition.m_rcOffset.m_vBottom; return result;
				case    eCSSProperty.Left : result = m_pPosition.m_rcOffset.m_vLeft; return result;
				}
				break;
			// List Properties
			case eCSSProperty.List_style_image:
			case eCSSProperty.List_style_position:
			case eCSSProperty.List_style_type:
				switch (aProperty) {
				case eCSSProperty.List_style_type: result = m_pList.m_vType; return result;
				case eCSSProperty.List_style_image: result = m_pList.m_vImage; return result;
				case eCSSProperty.List_style_position: result = m_pList.m_vPosition; return result;
				}
				break;
			// Table Properties
			case eCSSProperty.Border_collapse:
			case eCSSProperty.Border_x_spacing:
			case eCSSProperty.Border_y_spacing:
			case eCSSProperty.Caption_side:
			case eCSSProperty.Empty_cells:
			case eCSSProperty.Table_layout:
				switch (aProperty) {
				case eCSSProperty.Border_collapse: result = m_pTable.m_vBorderCollapse; return result;
				case eCSSProperty.Border_x_spacing: result = m_pTable.m_vBorderSpacingX; return result;
				case eCSSProperty.Border_y_spacing: result = m_pTable.m_vBorderSpacingY; return result;
				case eCSSProperty.Caption_side: result = m_pTable.m_vCaptionSide; return result;
				case eCSSProperty.Empty_cells: result = m_pTable.m_vEmptyCells; return result;
				case eCSSProperty.Table_layout: result = m_pTable.m_vLayout; return result;
				}
				break;
			// Breaks Properties
			case eCSSProperty.Orphans:
			case eCSSProperty.Page:
			case eCSSProperty.Page_break_after:
			case eCSSProperty.Page_break_before:
			case eCSSProperty.Page_break_inside:
			case eCSSProperty.Widows:
				switch (aProperty) {
				case eCSSProperty.Orphans: result = m_pBreaks.m_vOrphans; return result;
				case eCSSProperty.Widows: result = m_pBreaks.m_vWidows; return result;
				case eCSSProperty.Page: result = m_pBreaks.m_vPage; return result;
				case eCSSProperty.Page_break_after: result = m_pBreaks.m_vPageBreakAfter; return result;
				case eCSSProperty.Page_break_before: result = m_pBreaks.m_vPageBreakBefore; return result;
				case eCSSProperty.Page_break_inside: result = m_pBreaks.m_vPageBreakInside; return result;
				}
				break;
			// Page
			case    eCSSProperty.Marks:
			case    eCSSProperty.Size_height:
			case    eCSSProperty.Size_width:
				switch ( aProperty ) {
				case    eCSSProperty.Marks : result = m_pPage.m_vMarks; return result;
				case    eCSSProperty.Size_width : result = m_pPage.m_vSizeWidth; return result;
				case    eCSSProperty.Size_height : result = m_pPage.m_vSizeHeight; return result;
				}
				break;
			case    eCSSProperty.Content:
			case    eCSSProperty.Counter_increment:
			case    eCSSProperty.Counter_reset:
			case    eCSSProperty.Marker_offset:
			case    eCSSProperty.Quotes_close:
			case    eCSSProperty.Quotes_open:
				switch ( aProperty ) {
				// Content, like Cursor and Key_equivalent, returns only the head of its value
				// list.
				case    eCSSProperty.Content : result = m_pContent.m_vlContent.m_vValue; return result;
				case    eCSSProperty.Counter_increment : result = m_pContent.m_cdCounterIncrement.m_vCounter; return result;
				case    eCSSProperty.Counter_reset : result = m_pContent.m_cdCounterReset.m_vCounter; return result;
				case    eCSSProperty.Marker_offset : result = m_pContent.m_vMarkerOffset; return result;
				case    eCSSProperty.Quotes_open : result = m_pContent.m_Quotes.m_vOpen; return result;
				case    eCSSProperty.Quotes_close : result = m_pContent.m_Quotes.m_vClose; return result;
				}
				break;
			// User Interface Properties
			case    eCSSProperty.Behavior:
			case    eCSSProperty.Key_equivalent:
			case    eCSSProperty.Resizer:
			case    eCSSProperty.User_focus:
			case    eCSSProperty.User_input:
			case    eCSSProperty.User_modify:
			case    eCSSProperty.User_select:
				switch ( aProperty ) {
				case    eCSSProperty.User_input : result = m_pUserInterface.m_vUserInput; return result;
				case    eCSSProperty.User_modify : result = m_pUserInterface.m_vUserModify; return result;
				case    eCSSProperty.User_select : result = m_pUserInterface.m_vUserSelect; return result;
				case    eCSSProperty.Key_equivalent : result = m_pUserInterface.m_vlKeyEquivalent.m_vValue; return result;
				case    eCSSProperty.User_focus : result = m_pUserInterface.m_vUserFocus; return result;
				case    eCSSProperty.Resizer : result = m_pUserInterface.m_vResizer; return result;
				case    eCSSProperty.Behavior : result = m_pUserInterface.m_vBehavior; return result;
				}
				break;
			// Aural Properites
			case    eCSSProperty.Azimuth:
			case    eCSSProperty.Cue_after:
			case    eCSSProperty.Cue_before:
			case    eCSSProperty.Elevation:
			case    eCSSProperty.Pause_after:
			case    eCSSProperty.Pause_before:
			case    eCSSProperty.Pitch:
			case    eCSSProperty.Pitch_range:
			case    eCSSProperty.Play_during:
			case    eCSSProperty.Play_during_flags:
			case    eCSSProperty.Richness:
			case    eCSSProperty.Speak:
			case    eCSSProperty.Speak_header:
			case    eCSSProperty.Speak_numeral:
			case    eCSSProperty.Speak_punctuation:
			case    eCSSProperty.Speech_rate:
			case    eCSSProperty.Stress:
			case    eCSSProperty.Voice_family:
			case    eCSSProperty.Volume:
				switch ( aProperty ) {
				case    eCSSProperty.Azimuth : result = m_pAural.m_vAzimuth; return result;
				case    eCSSProperty.Elevation : result = m_pAural.m_vElevation; return result;
				case    eCSSProperty.Cue_after : result = m_pAural.m_vCueAfter; return result;
				case    eCSSProperty.Cue_before : result = m_pAural.m_vCueBefore; return result;
				case    eCSSProperty.Pause_after : result = m_pAural.m_vPauseAfter; return result;
				case    eCSSProperty.Pause_before : result = m_pAural.m_vPauseBefore; return result;
				case    eCSSProperty.Pitch : result = m_pAural.m_vPitch; return result;
				case    eCSSProperty.Pitch_range : result = m_pAural.m_vPitchRange; return result;
				case    eCSSProperty.Play_during : result = m_pAural.m_vPlayDuring; return result;
				case    eCSSProperty.Play_during_flags : result = m_pAural.m_vPlayDuringFlags; return result;
				case    eCSSProperty.Richness : result = m_pAural.m_vRichness; return result;
				case    eCSSProperty.Speak : result = m_pAural.m_vSpeak; return result;
				case    eCSSProperty.Speak_header : result = m_pAural.m_vSpeakHeader; return result;
				case    eCSSProperty.Speak_numeral : result = m_pAural.m_vSpeakNumeral; return result;
				case    eCSSProperty.Speak_punctuation : result = m_pAural.m_vSpeakPunctuation; return result;
				case    eCSSProperty.Speech_rate : result = m_pAural.m_vSpeechRate; return result;
				case    eCSSProperty.Stress : result = m_pAural.m_vStress; return result;
				case    eCSSProperty.Voice_family : result = m_pAural.m_vVoiceFamily; return result;
				case    eCSSProperty.Volume : result = m_pAural.m_vVolume; return result;
				}
				break;
			// Line Properties
			case eCSSProperty.Ddo_line_color:
			case eCSSProperty.Ddo_line_weight:
			case eCSSProperty.Ddo_line_style:
			case eCSSProperty.Ddo_multi_line:
				switch (aProperty) {
				case eCSSProperty.Ddo_line_color:
					// This group breaks instead of returning, so its value reaches the caller
					// through the final return.
					result = m_pLine.m_vColor;
					break;
				case eCSSProperty.Ddo_line_style:
					result = m_pLine.m_vStyle;
					break;
				case eCSSProperty.Ddo_line_weight:
					result = m_pLine.m_vWeight;
					break;
				case eCSSProperty.Ddo_multi_line:
					result = m_pLine.m_vMulti;
					break;
				}
				break;
			// Miscellaneous
			case eCSSProperty.Ddo_can_grow:
			case eCSSProperty.Ddo_can_shrink:
			case eCSSProperty.Ddo_char_set:
				switch (aProperty)
				{
					case eCSSProperty.Ddo_can_grow:
						result = m_pMisc.m_vCanGrow;
						return result;
					case eCSSProperty.Ddo_can_shrink:
						result = m_pMisc.m_vCanShrink;
						return result;
					case eCSSProperty.Ddo_char_set:
						result = m_pMisc.m_vCharset;
						return result;
				}
				break;
					// Various Groups
			case eCSSProperty.border_radius:
			// Shorthand properties have no single stored value and raise an ApplicationException
			// with resource text CSSException2. Their text form is built by the string overload of
			// GetValue.
			case    eCSSProperty.Background:
			case    eCSSProperty.Background_position:
			case    eCSSProperty.Border:
			case    eCSSProperty.Border_bottom:
			case    eCSSProperty.Border_color:
			case    eCSSProperty.Border_left:
			case    eCSSProperty.Border_right:
			case    eCSSProperty.Border_spacing:
			case    eCSSProperty.Border_style:
			case    eCSSProperty.Border_top:
			case    eCSSProperty.Border_width:
			case    eCSSProperty.Clip:
			case    eCSSProperty.Cue:
			case    eCSSProperty.Font:
			case    eCSSProperty.List_style:
			case    eCSSProperty.Margin:
			case eCSSProperty.Outline:
			case    eCSSProperty.Padding:
			case    eCSSProperty.Pause:
			case    eCSSProperty.Quotes:
			case    eCSSProperty.Size:
			case    eCSSProperty.Text_shadow:
				throw new System.ApplicationException( GrapeCity.QuaveRen.Resources.CSSException2 );
			// Any other id, including Unknown, Count and outline_radius, raises an
			// ApplicationException with resource text CSSException3.
			default:
				throw new System.ApplicationException( GrapeCity.QuaveRen.Resources.CSSException3 );
			}
			// Only the line group, or an inner switch that misses its property, reaches this
			// point. In the second case the Null start value is returned.
			return result;
		}

		/// <summary>
		/// Retrieves the value of a property and appends it to the specified string
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="aValue"></param>
		/// <param name="aResult"></param>
		/// <returns></returns>
		private bool AppendValueToString(eCSSProperty aProperty, CSSValue aValue, ref System.Text.StringBuilder aResult)
		{
			// Appends the text for one value in two steps: first the number or keyword, then a
			// unit suffix or closing bracket. A Null unit appends nothing and returns false, which
			// callers use to decide whether to add a separating space. Every other unit returns
			// true, even one for which neither step appends text.
			eCSSUnit nUnit = aValue.Unit;
			if (nUnit == eCSSUnit.Null)
				return false;

			// Units from String to Counters form the string-like range. The four function forms
			// open their bracket here and the suffix step below closes it.
			if ( eCSSUnit.String <= nUnit && nUnit <= eCSSUnit.Counters ) {
				switch ( nUnit ) {
				case    eCSSUnit.URL : aResult.Append( "url(" ); break;
				case    eCSSUnit.Attr : aResult.Append( "attr(" ); break;
				case    eCSSUnit.Counter : aResult.Append( "counter(" ); break;
				case    eCSSUnit.Counters : aResult.Append( "counters(" ); break;
				}
				// The raw stored string follows the opened bracket, so a URL value prints as url(
				// followed by that string and a closing bracket.
				string	sValue = aValue.GetStringValue();
				aResult.Append( sValue );
			} else if ( eCSSUnit.Integer == nUnit ) {
				// colors
				if ( aProperty == eCSSProperty.Background_color || aProperty == eCSSProperty.Color ) {
					// For Color and Background_color, an integer is first offered to
					// CSSProps.GetColorName. If a name is found it is printed; otherwise the plain
					// decimal number is printed.
					string	sColor = "";
					if ( CSSProps.GetColorName( aValue.GetIntValue(), ref sColor ) ) {
						aResult.Append( sColor );
					} else {
						aResult.Append( aValue.GetIntValue().ToString() );
					}
				} else {
					aResult.Append( aValue.GetIntValue().ToString() );
				}
			} else if ( eCSSUnit.Enumerated == nUnit ) {
				// Text_decoration stores its keywords as bit flags in one integer, and each set
				// bit among 1, 2, 4 and 8 is looked up on its own.
				if ( eCSSProperty.Text_decoration == aProperty ) {
					int	bits = aValue.GetIntValue();
					if ( 0 != bits ) {
						// With bits = 5, the loop prints the keyword for 1 and clears that bit,
						// leaving 4, so it adds a space. It skips 2, then prints the keyword for 4
						// and clears it, leaving 0, so no trailing space is added. Bits above 8
						// are not printed.
						for ( int bit = 1; bit <= 8; bit <<= 1 ) {
							if ( 0 != ( bits & bit ) ) {
								aResult.Append( CSSProps.LookupPropertyValue( aProperty, bit ) );
								// turn off the bit
								bits &= ~bit;
								// put a space between us and our next keyword
								if ( 0 != bits ) aResult.Append( ' ' );
							}
						}
					} else {
						// A decoration value of zero is looked up as value 0 rather than printing
						// nothing.
						aResult.Append( CSSProps.LookupPropertyValue( aProperty, 0 ) );
					}
				} else {
					// Other enumerated values are turned into keyword text by
					// CSSProps.LookupPropertyValue for this property.
					System.String sValue = CSSProps.LookupPropertyValue( aProperty, aValue.GetIntValue() );
					aResult.Append( sValue );
				}
			} else if ( aValue.IsColorUnit() ) {
				// Colour units carry their own text form, which is printed as it is.
				aResult.Append( aValue.GetStringValue() );
			} else if ( eCSSUnit.Percent == nUnit ) {
				// Percentages are stored as fractions: 0.5 prints as 50, and the suffix step adds
				// the %. The invariant culture keeps the decimal separator a dot.
				aResult.Append( (aValue.GetPercentValue() * 100).ToString( System.Globalization.CultureInfo.InvariantCulture ) );
			}              else if ( 90 < (int)nUnit ) {
				// Units whose numeric value exceeds 90, and that no branch above handled, are
				// printed as plain floats, again with a dot as decimal separator.
				aResult.Append( aValue.GetFloatValue().ToString( System.Globalization.CultureInfo.InvariantCulture ) );
			}

			// Units whose numeric value exceeds 300 get the typographic, relative, angle,
			// frequency and time suffixes. All other units go to the second table, which also
			// closes the function brackets opened above.
			if ( 300 < (int)nUnit ) {
				switch ( nUnit ) {
				case    eCSSUnit.Pica : aResult.Append( "pc" ); break;
				case    eCSSUnit.Didot : aResult.Append( "dt" ); break;
				case    eCSSUnit.Cicero : aResult.Append( "cc" ); break;
				case    eCSSUnit.EM : aResult.Append( "em" ); break;
				case    eCSSUnit.EN : aResult.Append( "en" ); break;
				case    eCSSUnit.XHeight : aResult.Append( "ex" ); break;
				case    eCSSUnit.CapHeight : aResult.Append( "cap" ); break;
				case    eCSSUnit.Char : aResult.Append( "ch" ); break;
				case    eCSSUnit.Pixel : aResult.Append( "px" ); break;
				case    eCSSUnit.Degree : aResult.Append( "deg" ); break;
				case    eCSSUnit.Grad : aResult.Append( "grad" ); break;
				case    eCSSUnit.Radian : aResult.Append( "rad" ); break;
				case    eCSSUnit.Hertz : aResult.Append( "Hz" ); break;
				case    eCSSUnit.Kilohertz : aResult.Append( "kHz" ); break;
				case    eCSSUnit.Seconds : aResult.Append( "s" ); break;
				case    eCSSUnit.Milliseconds : aResult.Append( "ms" ); break;
				}
			} else {
				switch ( nUnit ) {
				// Auto, Inherit, None and Normal have no number, so the keyword itself is their
				// whole output.
				case    eCSSUnit.Auto : { aResult.Append( "auto" ); break; }
				case    eCSSUnit.Inherit : { aResult.Append( "inherit" ); break; }
				case    eCSSUnit.None : { aResult.Append( "none" ); break; }
				case    eCSSUnit.Normal : { aResult.Append( "normal" ); break; }

				// These close the bracket opened for the string-like function units, completing
				// forms such as attr( plus the stored string plus ).
				case    eCSSUnit.URL :
				case    eCSSUnit.Attr :
				case    eCSSUnit.Counter :
				case    eCSSUnit.Counters : { aResult.Append( ')' ); break; }

				// Percent and the absolute length units get their suffix after the number; for
				// example, a Point value of 12 prints as 12pt.
				case    eCSSUnit.Percent : { aResult.Append( "%" ); break; }
				case    eCSSUnit.Inch : { aResult.Append( "in" ); break; }
				case    eCSSUnit.Foot : { aResult.Append( "ft" ); break; }
				case    eCSSUnit.Mile : { aResult.Append( "mi" ); break; }
				case    eCSSUnit.Millimeter : { aResult.Append( "mm" ); break; }
				case    eCSSUnit.Centimeter : { aResult.Append( "cm" ); break; }
				case    eCSSUnit.Meter : { aResult.Append( "m" ); break; }
				case    eCSSUnit.Kilometer : { aResult.Append( "km" ); break; }
				case    eCSSUnit.Point : { aResult.Append( "pt" ); break; }
				}
			}
			return true;
		}

		/// <summary>
		/// Retrieves the value of a property and appends it to the specified string
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="aResult"></param>
		/// <returns></returns>
		private bool AppendValueToString ( eCSSProperty aProperty, ref System.Text.StringBuilder aResult ) {
			// Reads the stored value through GetValue, so this overload accepts only longhand
			// properties; a shorthand id raises CSSException2.
			var pValue = GetValue( aProperty);
			return AppendValueToString( aProperty, pValue, ref aResult );
		}

		/// <summary>
		/// Retrieves the value of the specified property with units as string
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="sValue"></param>
		public void GetValue ( eCSSProperty aProperty, ref string sValue) {
			// Builds the CSS text of a property, including shorthands assembled from their parts.
			// A property that the important declaration has a value for is answered from there, so
			// an important value hides the normal one in this output.
			bool	important = false;
			// When an important declaration exists, this check reads the property through the
			// CSSValue overload of GetValue, which raises an exception for shorthand ids. With no
			// important declaration the check reports false for any id.
			GetValueIsImportant( aProperty, ref important );
			// GetValueIsImportant returns true only when m_pImportant exists, so the delegation
			// always has a target. The delegated call re-runs this method on the important
			// declaration, which checks its own m_pImportant in turn.
			if ( important  ) {
				m_pImportant.GetValue( aProperty, ref sValue);
				return;
			}

			// The parts of a shorthand are written into one builder. A separating space is added
			// only after a part that printed, so unset parts leave no double spaces, though the
			// text can end in a space.
			var result = new  System.Text.StringBuilder( 20 );
			switch ( aProperty ) {
			// Background prints colour, image, repeat and attachment, then the position. With only
			// a colour set, the result is that colour followed by one space.
			case eCSSProperty.Background:
				if ( AppendValueToString( eCSSProperty.Background_color, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Background_image, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Background_repeat, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Background_attachment, ref result ) ) result.Append( ' ' );
				// The position is printed only as a pair; a lone x or y part is left out of the
				// Background text.
				if ( (int) m_pColor.m_vBackPositionX.Unit != (int) eCSSUnit.Null &&
					(int) m_pColor.m_vBackPositionY.Unit != (int) eCSSUnit.Null ) {
					if ( AppendValueToString( eCSSProperty.Background_x_position, ref result ) )
						result.Append( ' ' );
					AppendValueToString( eCSSProperty.Background_y_position, ref result );
				}
				break;
			// Border prints only the top side's width, style and colour, exactly as Border_top
			// does.
			case eCSSProperty.Border:
				if ( AppendValueToString( eCSSProperty.Border_top_width, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Border_top_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Border_top_color, ref result );
				break;
			// The vertical spacing is printed only after a horizontal one, so a vertical part set
			// on its own prints nothing.
			case eCSSProperty.Border_spacing:
				if ( AppendValueToString( eCSSProperty.Border_x_spacing, ref result ) ) {
					result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_y_spacing, ref result );
				}
				break;
			// Clip needs all four sides, checked by HasRect, and prints them as rect(top right
			// bottom left).
			case eCSSProperty.Clip:
				if ( HasRect( m_pDisplay.m_rcClip ) ) {
					result.Append( "rect(" );
					AppendValueToString( eCSSProperty.Clip_top, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Clip_right, ref result );	result.Append( ' ' );
					AppendValueToString( eCSSProperty.Clip_bottom, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Clip_left, ref result ); result.Append( ")" );
				}
				break;
			// Cue needs both parts and prints the after part before the before part.
			case eCSSProperty.Cue:
				if ( (int)m_pAural.m_vCueAfter.Unit != (int)eCSSUnit.Null && (int) m_pAural.m_vCueBefore.Unit != (int) eCSSUnit.Null ) {
					AppendValueToString( eCSSProperty.Cue_after, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Cue_before, ref result );
				}
				break;
			// Walks the cursor chain through m_oNext, putting one space between entries. The loop
			// body runs at least once, so a chain with a Null head still visits that head, which
			// prints nothing.
			case eCSSProperty.Cursor:
				var pCursorVL = m_pColor.m_vlCursor;
				bool cursorMore = true;
				do {
					AppendValueToString( eCSSProperty.Cursor, pCursorVL.m_vValue, ref result );
					if ( pCursorVL.m_oNext == null ) cursorMore = false; else pCursorVL = (CSSValueList) pCursorVL.m_oNext;
					if ( cursorMore ) result.Append( ' ' );
				} while ( cursorMore );
				break;
			// Font prints only when a size is set. The order is style, variant, weight, vertical
			// font, size, an optional slash and line height, a space, and the family. With style,
			// size and family set, the result is those three separated by single spaces.
			case eCSSProperty.Font:
				if ( (int) m_pFont.m_vSize.Unit != (int) eCSSUnit.Null ) {
					if ( AppendValueToString( eCSSProperty.Font_style, ref result ) ) result.Append( ' ' );
					if ( AppendValueToString( eCSSProperty.Font_variant, ref result ) ) result.Append( ' ' );
					if ( AppendValueToString( eCSSProperty.Font_weight, ref result ) ) result.Append( ' ' );
					if (AppendValueToString(eCSSProperty.Ddo_font_vertical, ref result)) result.Append(' ');
					AppendValueToString( eCSSProperty.Font_size, ref result );
					// Line height is joined to the size by a slash without spaces, as in the CSS
					// font shorthand.
					if ( (int) m_pText.m_vLineHeight.Unit != (int) eCSSUnit.Null ) {
						result.Append('/');
						AppendValueToString( eCSSProperty.Line_height, ref result );
					}
					result.Append(' ');
					AppendValueToString( eCSSProperty.Font_family, ref result ); 
				}
				break;
			// Each List_style part is optional, and spaces follow only the parts that printed.
			case eCSSProperty.List_style:
				if ( AppendValueToString( eCSSProperty.List_style_type, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.List_style_position, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.List_style_image, ref result );
				break;
			// Margin is printed only when all four sides are set, in top, right, bottom, left
			// order. Padding, Border_color, Border_style and Border_width follow the same rule.
			case eCSSProperty.Margin:
				if ( HasRect( m_pMargin.m_rcMargin ) ) {
					AppendValueToString( eCSSProperty.Margin_top, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Margin_right, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Margin_bottom, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Margin_left, ref result );
				}
				break;
			// Outline prints colour, style and width, each of them optional.
			case eCSSProperty.Outline:
				if ( AppendValueToString( eCSSProperty.Outline_color, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Outline_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Outline_width, ref result );
				break;
			case eCSSProperty.Padding:
				if ( HasRect( m_pMargin.m_rcPadding ) ) {
					AppendValueToString( eCSSProperty.Padding_top, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Padding_right, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Padding_bottom, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Padding_left, ref result );
				}
				break;
			// Pause, like Cue, needs both parts and prints the after part before the before part.
			case eCSSProperty.Pause:
				if ( (int) m_pAural.m_vPauseAfter.Unit != (int) eCSSUnit.Null && (int)m_pAural.m_vPauseBefore.Unit != (int) eCSSUnit.Null ) {
					AppendValueToString( eCSSProperty.Pause_after, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Pause_before, ref result );
				}
				break;
			// Size needs both page dimensions and prints width then height.
			case eCSSProperty.Size:
				if ( (int) m_pPage.m_vSizeWidth.Unit != (int) eCSSUnit.Null && (int) m_pPage.m_vSizeHeight.Unit != (int)eCSSUnit.Null ) {
					AppendValueToString( eCSSProperty.Size_width, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Size_height, ref result );
				}
				break;
			// When the x offset has a length unit, each node of the shadow chain is printed as
			// colour, x and y offsets, and radius. This happens only when all four parts of the
			// first node are set. Otherwise only the x offset value is printed.
			case eCSSProperty.Text_shadow:
				if ( m_pText.m_pTextShadow.m_vXOffset.IsLengthUnit() ) {
					var pTextShadow = m_pText.m_pTextShadow;
					pTextShadow.m_vYOffset = m_pText.m_pTextShadow.m_vYOffset;

					if ( (int) pTextShadow.m_vColor.Unit != (int) eCSSUnit.Null &&
						(int) pTextShadow.m_vRadius.Unit != (int) eCSSUnit.Null &&
						(int) pTextShadow.m_vXOffset.Unit != (int) eCSSUnit.Null &&
						(int) pTextShadow.m_vYOffset.Unit != (int) eCSSUnit.Null ) {
						bool isMore = true;
						// Each node adds a space after every part that printed, so several shadows
						// come out as one run of parts with spaces between and after them. The
						// loop stops at the first node whose m_oNext is null.
						while (isMore) {
							if ( AppendValueToString( eCSSProperty.Text_shadow_color, pTextShadow.m_vColor, ref result ) )
								result.Append( ' ' );
							if ( AppendValueToString( eCSSProperty.Text_shadow_x, pTextShadow.m_vXOffset, ref result ) ) {
								result.Append( ' ' );
								AppendValueToString( eCSSProperty.Text_shadow_y, pTextShadow.m_vYOffset, ref result );
								result.Append( ' ' );
							}
							if ( AppendValueToString( eCSSProperty.Text_shadow_radius, pTextShadow.m_vRadius, ref result ) )
								result.Append( ' ' );
							if ( pTextShadow.m_oNext == null ) isMore = false; else pTextShadow = (CSSShadow) pTextShadow.m_oNext;
						}
					}
				} else {
					AppendValueToString( eCSSProperty.Text_shadow_x, ref result );
				}
				break;
			// Background_position needs both x and y and prints them with one space between.
			case eCSSProperty.Background_position:
				if ( (int) m_pColor.m_vBackPositionX.Unit != (int) eCSSUnit.Null &&
					(int) m_pColor.m_vBackPositionY.Unit != (int) eCSSUnit.Null ) {
					AppendValueToString( eCSSProperty.Background_x_position, ref result );
					result.Append( ' ' );
					AppendValueToString( eCSSProperty.Background_y_position, ref result );
				}
				break;
			// Each side shorthand prints that side's width, style and colour, skipping unset
			// parts.
			case eCSSProperty.Border_top:
				if ( AppendValueToString( eCSSProperty.Border_top_width, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Border_top_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Border_top_color, ref result );
				break;
			case eCSSProperty.Border_right:
				if ( AppendValueToString( eCSSProperty.Border_right_width, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Border_right_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Border_right_color, ref result );
				break;
			case eCSSProperty.Border_bottom:
				if ( AppendValueToString( eCSSProperty.Border_bottom_width, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Border_bottom_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Border_bottom_color, ref result );
				break;
			case eCSSProperty.Border_left:
				if ( AppendValueToString( eCSSProperty.Border_left_width, ref result ) ) result.Append( ' ' );
				if ( AppendValueToString( eCSSProperty.Border_left_style, ref result ) ) result.Append( ' ' );
				AppendValueToString( eCSSProperty.Border_left_color, ref result );
				break;
			case eCSSProperty.Border_color:
				if ( HasRect( m_pMargin.m_rcBorderColor ) ) {
					AppendValueToString( eCSSProperty.Border_top_color, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_right_color, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_bottom_color, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_left_color, ref result );
				}
				break;
			case eCSSProperty.Border_style:
				if ( HasRect( m_pMargin.m_rcBorderStyle ) ) {
					AppendValueToString( eCSSProperty.Border_top_style, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_right_style, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_bottom_style, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_left_style, ref result );
				}
				break;
			// border_radius prints the corners clockwise from top-left, reading them from the Top,
			// Right, Bottom and Left sides where AppendValue put them. All four must be set.
			case eCSSProperty.border_radius:
				if (HasRect(m_pMargin.m_rcBorderRadius)) {
					AppendValueToString(eCSSProperty.border_radius_topLeft, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.border_radius_topRight, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.border_radius_bottomRight, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.border_radius_bottomLeft, ref result);
				}
				break;
			// outline_radius follows the same four-corner rule. This method is where the shorthand
			// gets its text, since the CSSValue overload of GetValue rejects it.
			case eCSSProperty.outline_radius:
				if (HasRect(m_pMargin.m_rcOutlineRadius))
				{
					AppendValueToString(eCSSProperty.outline_radius_topLeft, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.outline_radius_topRight, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.outline_radius_bottomRight, ref result); result.Append(' ');
					AppendValueToString(eCSSProperty.outline_radius_bottomLeft, ref result);
				}
				break;
			case eCSSProperty.Border_width:
				if ( HasRect( m_pMargin.m_rcBorderWidth ) ) {
					AppendValueToString( eCSSProperty.Border_top_width, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_right_width, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_bottom_width, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Border_left_width, ref result );
				}
				break;
			// Content prints every entry of its value list, separated by single spaces.
			case eCSSProperty.Content:
				var pContentVL = m_pContent.m_vlContent;
				bool contentMore = true;
				do {
					AppendValueToString( eCSSProperty.Content, pContentVL.m_vValue, ref result );
					if (pContentVL.m_oNext == null) contentMore = false; else pContentVL = (CSSValueList) pContentVL.m_oNext;
					if (contentMore) result.Append(' ');
				} while (contentMore);
				break;
			// Each counter node prints its m_vCounter part. Only if that printed and m_vValue is
			// not Null does it add a space and m_vValue. Nodes are separated by one space.
			case eCSSProperty.Counter_increment:
				var pIncrementCD = m_pContent.m_cdCounterIncrement;
				pIncrementCD.m_vValue = m_pContent.m_cdCounterIncrement.m_vValue;
				bool incrementMore = true;
				do {
					if ( AppendValueToString( eCSSProperty.Counter_increment, pIncrementCD.m_vCounter, ref result ) && pIncrementCD.m_vValue.Unit != eCSSUnit.Null ) {
						result.Append( ' ' );
						AppendValueToString( eCSSProperty.Counter_increment, pIncrementCD.m_vValue, ref result );
					}
					if (pIncrementCD.m_oNext == null) incrementMore = false; else pIncrementCD = (CSSCounterData) pIncrementCD.m_oNext;
					if (incrementMore) result.Append(' ');
				} while (incrementMore);
				break;
			// Counter_reset is printed exactly like Counter_increment, from its own chain.
			case eCSSProperty.Counter_reset:
				var pResetCD = m_pContent.m_cdCounterReset;
				pResetCD.m_vValue = m_pContent.m_cdCounterReset.m_vValue;
				bool resetMore = true;
				do {
					if ( AppendValueToString( eCSSProperty.Counter_reset, pResetCD.m_vCounter, ref result ) && pResetCD.m_vValue.Unit != eCSSUnit.Null ) {
						result.Append(' ');
						AppendValueToString( eCSSProperty.Counter_reset, pResetCD.m_vValue, ref result );
					}
					if (pResetCD.m_oNext == null) resetMore = false; else pResetCD = (CSSCounterData) pResetCD.m_oNext;
					if (resetMore) result.Append(' ');
				} while (resetMore);
				break;
			// Play_during prints nothing when unset. Its flags follow after a space only when both
			// are set.
			case eCSSProperty.Play_during:
				if ( m_pAural.m_vPlayDuring.Unit != eCSSUnit.Null ) {
					AppendValueToString( eCSSProperty.Play_during, ref result );
					if ( m_pAural.m_vPlayDuringFlags.Unit != eCSSUnit.Null ) {
						result.Append( ' ' );
						AppendValueToString( eCSSProperty.Play_during_flags, ref result );
					}
				}
				break;
			// Each quote pair prints the open mark, a space and the close mark, with a space
			// between pairs. The space inside a pair is added even when a mark is unset.
			case eCSSProperty.Quotes:
				var pQuotes = m_pContent.m_Quotes;
				bool quoteMore = true;
				do {
					AppendValueToString( eCSSProperty.Quotes_open, pQuotes.m_vOpen, ref result ); result.Append( ' ' );
					AppendValueToString( eCSSProperty.Quotes_close, pQuotes.m_vClose, ref result );
					if ( pQuotes.m_oNext == null ) quoteMore = false; else pQuotes = (CSSQuotes) pQuotes.m_oNext;
					if (quoteMore) result.Append(' ');
				} while (quoteMore);
				break;
			// Key_equivalent prints its value list the same way as Content.
			case eCSSProperty.Key_equivalent:
				var pKeyEquivVL = m_pUserInterface.m_vlKeyEquivalent;
				bool keyEquivMore = true;
				do {
					AppendValueToString( eCSSProperty.Key_equivalent, pKeyEquivVL.m_vValue, ref result );
					if (pKeyEquivVL.m_oNext == null) keyEquivMore = false; else pKeyEquivVL = (CSSValueList) pKeyEquivVL.m_oNext;
					if (keyEquivMore) result.Append(' ');
				} while (keyEquivMore);
				break;
			// Font_size is formatted here instead of through AppendValueToString, with its own
			// unit table and keyword list. Units outside that table, including Null, produce an
			// empty string.
			case eCSSProperty.Font_size:
				string buffer = null;
				// A fixed en-US number format makes the decimal separator a dot whatever the
				// current culture, so 10.5 prints as 10.5 and not 10,5.
				var localeUS = new System.Globalization.CultureInfo("en-US", false);
				var formProvider = localeUS.NumberFormat;
				buffer = m_pFont.m_vSize.GetFloatValue().ToString( formProvider );
				// Percent sizes are stored as fractions, so 1.5 prints as 150 before the % is
				// added.
				if ( m_pFont.m_vSize.Unit == eCSSUnit.Percent ) {
					buffer = ( m_pFont.m_vSize.GetPercentValue() * 100.0f ).ToString( formProvider );
				}
				formProvider = null;

				switch ( m_pFont.m_vSize.Unit ) {
				case    eCSSUnit.EM : {
						result.Append( buffer ); result.Append( "em" );
						break;
					}
				case    eCSSUnit.Enumerated : {
						// Enumerated sizes map to keywords by their integer from 0 to 8; any other
						// integer prints nothing.
						switch ( m_pFont.m_vSize.GetIntValue() ) {
						case    0 : result.Append( "xx-small" ); break;
						case    1 : result.Append( "x-small" ); break;
						case    2 : result.Append( "small" ); break;
						case    3 : result.Append( "medium" ); break;
						case    4 : result.Append( "large" ); break;
						case    5 : result.Append( "x-large" ); break;
						case    6 : result.Append( "xx-large" ); break;
						case    7 : result.Append( "larger" ); break;
						case    8 : result.Append( "smaller" ); break;
						}
						break;
					}
				case    eCSSUnit.Pixel : {
						result.Append( buffer ); result.Append( "px" );
						break;
					}
				case    eCSSUnit.XHeight : {
						result.Append( buffer ); result.Append( "ex" );
						break;
					}
				case    eCSSUnit.Inch : { result.Append( buffer ); result.Append( "in" ); break; }
				case    eCSSUnit.Centimeter : { result.Append( buffer ); result.Append( "cm" ); break; }
				case    eCSSUnit.Millimeter : { result.Append( buffer ); result.Append( "mm" ); break; }
				case    eCSSUnit.Point : { result.Append( buffer ); result.Append( "pt" ); break; }
				case    eCSSUnit.Percent : { result.Append( buffer ); result.Append( "%" ); break; }
				}
				buffer = null;
				break;
			// All remaining properties are single longhands printed by AppendValueToString; a Null
			// value gives an empty string.
			default:
				AppendValueToString( aProperty, ref result );
				break;
			}
			// The string is assigned even when nothing was printed, so callers such as ToString
			// can test for an empty result.
			sValue = result.ToString();
		}

		/// <summary>
		/// Retrieves the value in the important declaration of the CSSDeclaration
		/// </summary>
		/// <param name="pResult"></param>
		public void GetImportantValues ( ref CSSDeclaration pResult ) {
			// Hands out the important declaration itself, not a copy, so changes made through
			// pResult affect this declaration's important values.
			if ( m_pImportant != null ) {
				pResult = m_pImportant;
				return;
			}
			// Without an important declaration the caller receives null.
			pResult = null;
		}

		/// <summary>
		/// Retrieves whether of ont a specific property is important or not
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="bImportant"></param>
		public void GetValueIsImportant ( eCSSProperty aProperty, ref bool bImportant ) {
			// If there are Important rules,
			if ( m_pImportant != null ) {
				// and if a specific property is one of those,
				if ( (int)m_pImportant.GetValue(aProperty).Unit != (int) eCSSUnit.Null) {
					// A property counts as important when the important declaration holds a
					// non-Null value for it. Reading that value uses the CSSValue overload of
					// GetValue, so shorthand ids raise an exception here whenever an important
					// declaration exists.
					bImportant = true;
					return;
				}
				else
				{
					// An important declaration that lacks the property gives false, just as having
					// none does.
					bImportant = false;
					return;
				}
			}

			// if we didn't find it in the important rules, it's not important
			bImportant = false;
			// Without an important declaration, every property is reported as not important.
			return;
		}

		/// <summary>
		/// Turns a property name into its enum value with CSSProps.LookupProperty and answers as
		/// the enum overload does.
		/// </summary>
		public void GetValueIsImportant(string aProperty, ref bool aIsImportant)
		{
			eCSSProperty	eProp = CSSProps.LookupProperty (aProperty);
			GetValueIsImportant(eProp, ref aIsImportant);
		}

		/// <summary>
		/// Returns the number of items added into the CSSDeclaration
		/// </summary>
		/// <returns></returns>
		public int Count () {
			// The count is the length of the order list. It includes unknown properties, and also
			// any property whose value was later set to Null, since AppendValue does not remove
			// order entries.
			if (m_alOrder != null) {
				return m_alOrder.Count;
			}
			return 0;
		}

		/// <summary>
		/// Gets the Css property at the specified index in the CSSDeclaration
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public eCSSProperty GetProperty( int nIndex) {
			// Returns the order entry at nIndex cast to the enum; unknown properties come back as
			// their negative keys. An index outside 0 to Count() - 1 makes the ArrayList indexer
			// throw ArgumentOutOfRangeException.
			return (eCSSProperty)(int)this.m_alOrder[nIndex];
		}

		/// <summary>
		/// Overrides the ToString method
		/// </summary>
		/// <returns></returns>
		public override string ToString () {
			// Serializes the declaration as name: value pairs joined by a semicolon and a space,
			// in the order kept by the order list. For example, two entries give name1: value1;
			// name2: value2.
			if ( m_alOrder == null ) return string.Empty;
			int length = m_alOrder.Count;
			var props = new System.Collections.Generic.List<string>( length );
			for ( int i = 0; i < length; i++ ) {
				int ePropId = (int) m_alOrder[ i ];
				// Negative ids are keys of unrecognized properties, which print their stored name
				// and raw value.
				if ( ePropId < 0 )  {
					UnknownProp tagUProp = (UnknownProp) m_unknownPropTable[ ePropId ];
					props.Add( tagUProp.sPropName + ": " + tagUProp.sPropValue );
				} else {
					eCSSProperty asProp = (eCSSProperty) ePropId;
					if ( -1 < (int) asProp ) {
						string	sValue = "";
						GetValue( asProp, ref sValue );

						// Properties whose text is empty, such as ones whose value was set to Null
						// after being recorded, are left out entirely, so no empty pair or doubled
						// separator appears.
						if ( sValue != "" ) {
							GetValue( asProp, ref sValue );
							props.Add( CSSProps.GetStringValue( asProp ) + ": " + sValue );
						}
					}
				}
			}
			// With an empty order list, or when every property printed empty, the join yields an
			// empty string.
			return System.String.Join( "; ", props.ToArray() );
		}

		/// <summary>
		/// Append this member to a CSSDeclaration
		/// </summary>
		/// <param name="pClone"></param>
		public void Clone (ref CSSDeclaration pClone) {
			// Builds a new declaration and gives each property group a new object made by that
			// group's copy constructor from the source group. The new instance already has an
			// empty order list from its constructor.
			pClone = new CSSDeclaration();
			// make new m_pFont
			pClone.m_pFont = new CSSFont(m_pFont);
			// make new m_pColor
			pClone.m_pColor = new CSSColor(m_pColor);
			// make new m_pText
			pClone.m_pText = new CSSText(m_pText);
			// make new m_pMargin
			pClone.m_pMargin = new CSSMargin(m_pMargin);
			// make new m_pPosition
			pClone.m_pPosition = new CSSPosition(m_pPosition);
			// make new m_pList
			pClone.m_pList = new CSSList(m_pList);
			// make new m_pDisplay
			pClone.m_pDisplay = new CSSDisplay(m_pDisplay);
			// make new m_pTable
			pClone.m_pTable = new CSSTable(m_pTable);
			// make new m_pBreaks
			pClone.m_pBreaks = new CSSBreaks(m_pBreaks);
			// make new m_pPage
			pClone.m_pPage = new CSSPage(m_pPage);
			// make new m_pContent
			pClone.m_pContent = new CSSContent(m_pContent);
			// make new m_pUserInterface
			pClone.m_pUserInterface = new CSSUserInterface(m_pUserInterface);
			// make new m_pAural
			pClone.m_pAural = new CSSAural(m_pAural);
			// make new m_pLine
			pClone.m_pLine = new CSSLine(m_pLine);
			// The miscellaneous group is copied like the others.
			pClone.m_pMisc = new CSSMisc(m_pMisc);
			// If the source has no order list, the clone keeps the empty one made by its
			// constructor. ArrayList.Clone makes a shallow copy, which is enough here because the
			// list holds only boxed ints.
			if (m_alOrder != null)
				pClone.m_alOrder = (System.Collections.ArrayList)m_alOrder.Clone();
			// The unknown-property table is copied shallowly. The clone gets its own table with
			// the same keys and the same stored entries, so adding entries on one side does not
			// change the other table.
			pClone.m_unknownPropTable = (System.Collections.Hashtable)m_unknownPropTable.Clone();
			// The important declaration is cloned recursively, straight into the clone's
			// m_pImportant field. The clone therefore gets its own important declaration instead
			// of sharing this one.
			if (m_pImportant != null)
				m_pImportant.Clone(ref pClone.m_pImportant);
		}

		/// <summary>
		/// Returns true only when all four sides have a non-Null unit. The four-sided shorthands
		/// use it to print either all sides or nothing.
		/// </summary>
		private bool HasRect ( CSSRect theMember ) {
			return ( (int) theMember.m_vTop.Unit != (int) eCSSUnit.Null &&
				(int) theMember.m_vRight.Unit != (int) eCSSUnit.Null &&
				(int) theMember.m_vBottom.Unit != (int) eCSSUnit.Null &&
				(int) theMember.m_vLeft.Unit != (int) eCSSUnit.Null );
		}
	}
}
