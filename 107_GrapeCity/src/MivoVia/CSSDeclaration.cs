/*
 * Stores the value of every CSS property a rule can carry, with one member per property family,
 * and writes those values back out as CSS text. AppendValue sends a property id to the field that
 * holds it and records the id in an order list. GetProperty, Count and ToString walk that list,
 * and GetValue reads a field back. The string overload of GetValue builds shorthand text such as
 * margin or font from the parts. It checks a nested declaration of important values first.
 * Properties with no enum id are kept in a separate table under negative ids, and those ids share
 * the same order list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Internal;

namespace MivoVia
{
	/// <summary>
	/// The CSSDeclaration class represents an object that holds all the properties for a
	/// given CSS object (declaration).
	/// </summary>
	public class CSSDeclaration
    {
        /// <summary>
        /// One member per property family. AppendValue, GetValue and Reset each name these members
        /// directly, and Clone copies each one through its copy constructor. A new family therefore
        /// needs handling in all four places, or it will be skipped by one of them.
        /// </summary>
        public CSSFont m_pFont;
        public CSSColor m_pColor;
        /// <summary>
        /// Besides the plain text properties, this group also holds the text-shadow chain
        /// (m_pTextShadow). The Text_shadow_* cases of AppendValue and GetValue read and write that
        /// chain.
        /// </summary>
        public CSSText m_pText;
        /// <summary>
        /// Holds more than margins: the margin, padding, border width, colour and style rects, the
        /// border and outline radius rects, and the outline and float-edge values all live here.
        /// </summary>
        public CSSMargin m_pMargin;
        /// <summary>
        /// Holds the size and stacking values plus the Top/Right/Bottom/Left offset rect used by
        /// the Top, Right, Bottom and Left properties.
        /// </summary>
        public CSSPosition m_pPosition;
        public CSSList m_pList;
        /// <summary>
        /// Besides the display values, this group holds the clip rect that the Clip_* properties
        /// and the Clip shorthand use.
        /// </summary>
        public CSSDisplay m_pDisplay;
        public CSSTable m_pTable;
        public CSSBreaks m_pBreaks;
        public CSSPage m_pPage;
        public CSSContent m_pContent;
        public CSSUserInterface m_pUserInterface;
        public CSSAural m_pAural;
        public CSSLine m_pLine;
        public CSSMisc m_pMisc;

        /// <summary>
        /// Nested declaration holding the values marked important. The string form of GetValue
        /// consults it first, and GetValueIsImportant only reports true when it exists and has a
        /// non-Null value for the property. Reset clears it but keeps the object. Clone copies it
        /// recursively.
        /// </summary>
        internal CSSDeclaration m_pImportant;
        /// <summary>
        /// Ids of the properties that were set, as boxed ints, in the order they were last
        /// appended. AddPropertyToOrder keeps each id at most once by moving a repeated id to the
        /// end. Unknown properties appear here under negative keys from m_unknownPropTable, so a
        /// negative entry is not a real eCSSProperty value.
        /// </summary>
        internal ArrayList m_alOrder;
        /// <summary>
        /// Maps each negative key handed out by AppendUnknownValue to the CSSUnknownProperty
        /// holding its raw name and value text. ToString looks entries up here when it meets a
        /// negative id in the order list.
        /// </summary>
        public Hashtable m_unknownPropTable = new Hashtable(10);

        /// <summary>
        /// CSSDeclaration constructor
        /// </summary>
        public CSSDeclaration()
		{
			// Only the order list is created here. The background colour is then forced to the
			// Null unit, so GetValue reports it as unset and the Background shorthand leaves it
			// out until a colour is appended. The other family members keep whatever initial
			// values their types give them.
			m_alOrder = new ArrayList();

			//mark the background color as not set.
			m_pColor.m_vBackColor.Unit = eCSSUnit.Null;
		}

        /// <summary>
        /// Resets everything to initial values
        /// </summary>
        public void Reset()
		{
			// Returns every family to its initial values through each group's own Reset, then
			// empties the order list and the unknown table. After this, Count returns 0 and
			// ToString returns an empty string.
			m_pFont.Reset();
			m_pColor.Reset();
			m_pText.Reset();
			m_pMargin.Reset();
			m_pPosition.Reset();
			m_pList.Reset();
			m_pDisplay.Reset();
			m_pTable.Reset();
			m_pBreaks.Reset();
			m_pPage.Reset();
			m_pContent.Reset();
			m_pUserInterface.Reset();
			m_pAural.Reset();

			// The important block is reset in place rather than dropped, so GetImportantValues
			// still returns the same object afterwards, now empty.
			if(m_pImportant != null) 
			{
				m_pImportant.Reset();
			}

			m_pLine.Reset();
			m_pMisc.Reset();

			// Clearing the order list must go with clearing the unknown table. Otherwise the order
			// could still name negative keys whose entries are gone, and ToString would fail when
			// it looks them up. Clearing the table also makes the next unknown key start again at
			// -2.
			m_alOrder.Clear();
            m_unknownPropTable.Clear();
        }

        /// <summary>
        /// Adds a new value to the declaration object
        /// </summary>
        /// <param name="aProperty">Property</param>
        /// <param name="aValue">Value</param>
        public void AppendValue(eCSSProperty aProperty, CSSValue aValue)
		{
			// A two-level switch. The outer cases pick the family, and the inner switch picks the
			// field within it. Properties with no case at all, such as shorthand ids like Border
			// or Font and the outline_radius shorthand, store nothing here. Only Unknown and Count
			// raise an exception.
			switch(aProperty)
			{
				#region CSSFont
				// The font family, including the Ddo_font_vertical extension, is stored field by
				// field. Each new call simply replaces the previous value, so the last one wins.
				case eCSSProperty.Font_family:
				case eCSSProperty.Font_size:
				case eCSSProperty.Font_size_adjust:
				case eCSSProperty.Font_stretch:
				case eCSSProperty.Font_style:
				case eCSSProperty.Font_variant:
				case eCSSProperty.Font_weight:
				case eCSSProperty.Ddo_font_vertical:
					switch(aProperty)
					{
						case eCSSProperty.Font_family:
							m_pFont.m_vFamily = aValue;
							break;
						case eCSSProperty.Font_style:
							m_pFont.m_vStyle = aValue;
							break;
						case eCSSProperty.Font_variant:
							m_pFont.m_vVariant = aValue;
							break;
						case eCSSProperty.Font_weight:
							m_pFont.m_vWeight = aValue;
							break;
						case eCSSProperty.Font_size:
							m_pFont.m_vSize = aValue;
							break;
						case eCSSProperty.Font_size_adjust:
							m_pFont.m_vSizeAdjust = aValue;
							break;
						case eCSSProperty.Font_stretch:
							m_pFont.m_vStretch = aValue;
							break;
						case eCSSProperty.Ddo_font_vertical:
							m_pFont.m_vVerticalFont = aValue;
							break;
					}
					break;
				#endregion //CSSFont

				#region CSSColor
				// Colour and background values, plus Cursor and Opacity, all live in m_pColor. The
				// constructor's Null mark on the background colour is overwritten here when
				// Background_color is appended.
				case eCSSProperty.Background_attachment:
				case eCSSProperty.Background_color:
				case eCSSProperty.Background_image:
				case eCSSProperty.Background_repeat:
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
				case eCSSProperty.Color:
				case eCSSProperty.Cursor:
				case eCSSProperty.Opacity:
					switch(aProperty)
					{
						case eCSSProperty.Color:
							m_pColor.m_vColor = aValue;
							break;
						case eCSSProperty.Background_color:
							m_pColor.m_vBackColor = aValue;
							break;
						case eCSSProperty.Background_image:
							m_pColor.m_vBackImage = aValue;
							break;
						case eCSSProperty.Background_repeat:
							m_pColor.m_vBackRepeat = aValue;
							break;
						case eCSSProperty.Background_attachment:
							m_pColor.m_vBackAttachment = aValue;
							break;
						case eCSSProperty.Background_x_position:
							m_pColor.m_vBackPositionX = aValue;
							break;
						case eCSSProperty.Background_y_position:
							m_pColor.m_vBackPositionY = aValue;
							break;
						// Cursor is stored as a linked list, but only the head is set, and m_oNext
						// is cleared. That drops any cursors chained before, so the string form of
						// GetValue then prints a single entry.
						case eCSSProperty.Cursor:
							m_pColor.m_vlCursor.m_vValue = aValue;
							m_pColor.m_vlCursor.m_oNext = null;
							break;
						case eCSSProperty.Opacity:
							m_pColor.m_vOpacity = aValue;
							break;
					}
					break;
				#endregion //CSSColor

				#region CSSText
				// Text properties, including the Text_shrink_to_fit, Text_wrap_mode and
				// Text_enable_kinsoku extensions, each map one to one onto a field of m_pText.
				case eCSSProperty.Letter_spacing:
				case eCSSProperty.Line_height:
				case eCSSProperty.Text_align:
				case eCSSProperty.Text_decoration:
				case eCSSProperty.Text_indent:
				case eCSSProperty.Text_justify:
				case eCSSProperty.Text_transform:
				case eCSSProperty.Unicode_bidi:
				case eCSSProperty.Vertical_align:
				case eCSSProperty.White_space:
				case eCSSProperty.Word_spacing:
				case eCSSProperty.Text_shrink_to_fit:
				case eCSSProperty.Text_wrap_mode:
				case eCSSProperty.Text_enable_kinsoku:
					switch(aProperty)
					{
						case eCSSProperty.Word_spacing:
							m_pText.m_vWordSpacing = aValue;
							break;
						case eCSSProperty.Letter_spacing:
							m_pText.m_vLetterSpacing = aValue;
							break;
						case eCSSProperty.Text_decoration:
							m_pText.m_vDecoration = aValue;
							break;
						case eCSSProperty.Vertical_align:
							m_pText.m_vVerticalAlign = aValue;
							break;
						case eCSSProperty.Text_transform:
							m_pText.m_vTextTransform = aValue;
							break;
						case eCSSProperty.Text_align:
							m_pText.m_vTextAlign = aValue;
							break;
						case eCSSProperty.Text_justify:
							m_pText.m_vTextJustify = aValue;
							break;
						case eCSSProperty.Text_indent:
							m_pText.m_vTextIndent = aValue;
							break;
						case eCSSProperty.Unicode_bidi:
							m_pText.m_vUnicodeBidi = aValue;
							break;
						case eCSSProperty.Line_height:
							m_pText.m_vLineHeight = aValue;
							break;
						case eCSSProperty.White_space:
							m_pText.m_vWhiteSpace = aValue;
							break;
						case eCSSProperty.Text_shrink_to_fit:
							m_pText.m_vShrinkToFit = aValue;
							break;
						case eCSSProperty.Text_wrap_mode:
							m_pText.m_vWrapMode = aValue;
							break;
						case eCSSProperty.Text_enable_kinsoku:
							m_pText.m_vEnableKinsoku = aValue;
							break;
					}
					break;
				#endregion //CSSText

				#region CSSShadow
				// The four shadow parts are stored on the first shadow of the chain in m_pText.
				// The Text_shadow shorthand output needs all four to be non-Null before it prints
				// anything other than the x offset.
				case eCSSProperty.Text_shadow_color:
				case eCSSProperty.Text_shadow_radius:
				case eCSSProperty.Text_shadow_x:
				case eCSSProperty.Text_shadow_y:
					switch(aProperty)
					{
						case eCSSProperty.Text_shadow_color:
							m_pText.m_pTextShadow.m_vColor = aValue;
							break;
						case eCSSProperty.Text_shadow_radius:
							m_pText.m_pTextShadow.m_vRadius = aValue;
							break;
						case eCSSProperty.Text_shadow_x:
							m_pText.m_pTextShadow.m_vXOffset = aValue;
							break;
						case eCSSProperty.Text_shadow_y:
							m_pText.m_pTextShadow.m_vYOffset = aValue;
							break;
					}
					// Cutting the chain after the head runs for every shadow part. Whatever list
					// existed before, the string form then walks exactly one shadow.
					m_pText.m_pTextShadow.m_oNext = null; //right now we only allow one shadow
					break;
				#endregion //CSSShadow

				#region CSSDisplay
				// Display-related keywords are stored on m_pDisplay. The clip rect, handled in the
				// next block, lives in the same group.
				case eCSSProperty.Clear:
				case eCSSProperty.Direction:
				case eCSSProperty.Display:
				case eCSSProperty.Float:
				case eCSSProperty.Overflow:
				case eCSSProperty.Visibility:
					switch(aProperty)
					{
						case eCSSProperty.Float:
							m_pDisplay.m_vFloat = aValue;
							break;
						case eCSSProperty.Clear:
							m_pDisplay.m_vClear = aValue;
							break;
						case eCSSProperty.Display:
							m_pDisplay.m_vDisplay = aValue;
							break;
						case eCSSProperty.Direction:
							m_pDisplay.m_vDirection = aValue;
							break;
						case eCSSProperty.Visibility:
							m_pDisplay.m_vVisibility = aValue;
							break;
						case eCSSProperty.Overflow:
							m_pDisplay.m_vOverflow = aValue;
							break;
					}
					break;
				#endregion //CSSDisplay

				#region CSSRect -- Clipping
				// Each clip side goes into m_pDisplay.m_rcClip. The Clip shorthand prints
				// rect(...) only when HasRect finds all four sides set.
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
					switch(aProperty)
					{
						case eCSSProperty.Clip_top:
							m_pDisplay.m_rcClip.m_vTop = aValue;
							break;
						case eCSSProperty.Clip_right:
							m_pDisplay.m_rcClip.m_vRight = aValue;
							break;
						case eCSSProperty.Clip_bottom:
							m_pDisplay.m_rcClip.m_vBottom = aValue;
							break;
						case eCSSProperty.Clip_left:
							m_pDisplay.m_rcClip.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Clipping

				#region CSSRect -- Margin
				// Margin sides fill m_rcMargin. The Margin shorthand output requires all four to
				// be non-Null and then prints them in top, right, bottom, left order.
				case eCSSProperty.Margin_bottom:
				case eCSSProperty.Margin_left:
				case eCSSProperty.Margin_right:
				case eCSSProperty.Margin_top:
					switch(aProperty)
					{
						case eCSSProperty.Margin_top:
							m_pMargin.m_rcMargin.m_vTop = aValue;
							break;
						case eCSSProperty.Margin_right:
							m_pMargin.m_rcMargin.m_vRight = aValue;
							break;
						case eCSSProperty.Margin_bottom:
							m_pMargin.m_rcMargin.m_vBottom = aValue;
							break;
						case eCSSProperty.Margin_left:
							m_pMargin.m_rcMargin.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Margin

				#region CSSRect -- Padding
				// Padding sides fill m_rcPadding and follow the same all-four rule as margins when
				// the Padding shorthand is rendered.
				case eCSSProperty.Padding_bottom:
				case eCSSProperty.Padding_left:
				case eCSSProperty.Padding_right:
				case eCSSProperty.Padding_top:
					switch(aProperty)
					{
						case eCSSProperty.Padding_top:
							m_pMargin.m_rcPadding.m_vTop = aValue;
							break;
						case eCSSProperty.Padding_right:
							m_pMargin.m_rcPadding.m_vRight = aValue;
							break;
						case eCSSProperty.Padding_bottom:
							m_pMargin.m_rcPadding.m_vBottom = aValue;
							break;
						case eCSSProperty.Padding_left:
							m_pMargin.m_rcPadding.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Padding

				#region CSSRect -- Border-width
				// Border widths per side. The Border_width shorthand needs all four, while
				// Border_top and the other single-side shorthands read only their own side.
				case eCSSProperty.Border_bottom_width:
				case eCSSProperty.Border_left_width:
				case eCSSProperty.Border_right_width:
				case eCSSProperty.Border_top_width:
					switch(aProperty)
					{
						case eCSSProperty.Border_top_width:
							m_pMargin.m_rcBorderWidth.m_vTop = aValue;
							break;
						case eCSSProperty.Border_right_width:
							m_pMargin.m_rcBorderWidth.m_vRight = aValue;
							break;
						case eCSSProperty.Border_bottom_width:
							m_pMargin.m_rcBorderWidth.m_vBottom = aValue;
							break;
						case eCSSProperty.Border_left_width:
							m_pMargin.m_rcBorderWidth.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Border-width

				#region CSSRect -- Border-color
				// Border colours per side, stored in m_rcBorderColor. The Border and Border_top
				// shorthands both read the top colour.
				case eCSSProperty.Border_bottom_color:
				case eCSSProperty.Border_left_color:
				case eCSSProperty.Border_right_color:
				case eCSSProperty.Border_top_color:
					switch(aProperty)
					{
						case eCSSProperty.Border_top_color:
							m_pMargin.m_rcBorderColor.m_vTop = aValue;
							break;
						case eCSSProperty.Border_right_color:
							m_pMargin.m_rcBorderColor.m_vRight = aValue;
							break;
						case eCSSProperty.Border_bottom_color:
							m_pMargin.m_rcBorderColor.m_vBottom = aValue;
							break;
						case eCSSProperty.Border_left_color:
							m_pMargin.m_rcBorderColor.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Border-color

				#region CSSRect -- Border-style
				// Border styles per side, stored in m_rcBorderStyle. The Border shorthand reads
				// the top style.
				case eCSSProperty.Border_bottom_style:
				case eCSSProperty.Border_left_style:
				case eCSSProperty.Border_right_style:
				case eCSSProperty.Border_top_style:
					switch(aProperty)
					{
						case eCSSProperty.Border_top_style:
							m_pMargin.m_rcBorderStyle.m_vTop = aValue;
							break;
						case eCSSProperty.Border_right_style:
							m_pMargin.m_rcBorderStyle.m_vRight = aValue;
							break;
						case eCSSProperty.Border_bottom_style:
							m_pMargin.m_rcBorderStyle.m_vBottom = aValue;
							break;
						case eCSSProperty.Border_left_style:
							m_pMargin.m_rcBorderStyle.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Border-style

                #region CSSRect -- border-radius
                // Corners are stored in the rect's side fields clockwise: topLeft goes to Top,
                // topRight to Right, bottomRight to Bottom and bottomLeft to Left. GetValue and
                // the border_radius shorthand use the same mapping, so all three places must
                // change together.
                case eCSSProperty.border_radius_topLeft:
                case eCSSProperty.border_radius_topRight:
                case eCSSProperty.border_radius_bottomLeft:
                case eCSSProperty.border_radius_bottomRight:
                    switch (aProperty)
                    {
                        case eCSSProperty.border_radius_topLeft:
                            m_pMargin.m_rcBorderRadius.m_vTop = aValue;
                            break;
                        case eCSSProperty.border_radius_topRight:
                            m_pMargin.m_rcBorderRadius.m_vRight = aValue;
                            break;
                        case eCSSProperty.border_radius_bottomRight:
                            m_pMargin.m_rcBorderRadius.m_vBottom = aValue;
                            break;
                        case eCSSProperty.border_radius_bottomLeft:
                            m_pMargin.m_rcBorderRadius.m_vLeft = aValue;
                            break;
                    }
                    break;
                #endregion //CSSRect -- border-radius

                #region CSSRect -- outline-radius
                // Outline corners use the same clockwise corner-to-side mapping in
                // m_rcOutlineRadius as border radius does.
                case eCSSProperty.outline_radius_topLeft:
                case eCSSProperty.outline_radius_topRight:
                case eCSSProperty.outline_radius_bottomLeft:
                case eCSSProperty.outline_radius_bottomRight:
                    switch (aProperty)
                    {
                        case eCSSProperty.outline_radius_topLeft:
                            m_pMargin.m_rcOutlineRadius.m_vTop = aValue;
                            break;
                        case eCSSProperty.outline_radius_topRight:
                            m_pMargin.m_rcOutlineRadius.m_vRight = aValue;
                            break;
                        case eCSSProperty.outline_radius_bottomRight:
                            m_pMargin.m_rcOutlineRadius.m_vBottom = aValue;
                            break;
                        case eCSSProperty.outline_radius_bottomLeft:
                            m_pMargin.m_rcOutlineRadius.m_vLeft = aValue;
                            break;
                    }
                    break;
                #endregion //CSSRect -- outline-radius

                #region CSSMargin -- Misc
                // Outline width, colour and style and the float edge are single values on
                // m_pMargin rather than rect sides.
                case eCSSProperty.Float_edge:
				case eCSSProperty.Outline_color:
				case eCSSProperty.Outline_style:
				case eCSSProperty.Outline_width:
					switch(aProperty)
					{
						case eCSSProperty.Outline_width:
							m_pMargin.m_vOutlineWidth = aValue;
							break;
						case eCSSProperty.Outline_color:
							m_pMargin.m_vOutlineColor = aValue;
							break;
						case eCSSProperty.Outline_style:
							m_pMargin.m_vOutlineStyle = aValue;
							break;
						case eCSSProperty.Float_edge:
							m_pMargin.m_vFloatEdge = aValue;

							break;
					}
					break;
				#endregion //CSSMargin -- CSSMisc

				#region CSSPosition
				// Size limits, box sizing, positioning scheme and z-index all live on m_pPosition.
				case eCSSProperty.Box_sizing:
				case eCSSProperty.Height:
				case eCSSProperty.Max_height:
				case eCSSProperty.Max_width:
				case eCSSProperty.Min_height:
				case eCSSProperty.Min_width:
				case eCSSProperty.Position:
				case eCSSProperty.Width:
				case eCSSProperty.Z_index:
					switch(aProperty)
					{
						case eCSSProperty.Position:
							m_pPosition.m_vPosition = aValue;
							break;
						case eCSSProperty.Width:
							m_pPosition.m_vWidth = aValue;
							break;
						case eCSSProperty.Min_width:
							m_pPosition.m_vMinWidth = aValue;
							break;
						case eCSSProperty.Max_width:
							m_pPosition.m_vMaxWidth = aValue;
							break;
						case eCSSProperty.Height:
							m_pPosition.m_vHeight = aValue;
							break;
						case eCSSProperty.Min_height:
							m_pPosition.m_vMinHeight = aValue;
							break;
						case eCSSProperty.Max_height:
							m_pPosition.m_vMaxHeight = aValue;
							break;
						case eCSSProperty.Box_sizing:
							m_pPosition.m_vBoxSizing = aValue;
							break;
						case eCSSProperty.Z_index:
							m_pPosition.m_vZIndex = aValue;
							break;
					}
					break;
				#endregion //CSSPosition

				#region CSSRect -- Offset
				// The Top, Right, Bottom and Left offsets share m_pPosition with the size values
				// but sit in its own rect, m_rcOffset.
				case eCSSProperty.Bottom:
				case eCSSProperty.Left:
				case eCSSProperty.Right:
				case eCSSProperty.Top:
					switch(aProperty)
					{
						case eCSSProperty.Top:
							m_pPosition.m_rcOffset.m_vTop = aValue;
							break;
						case eCSSProperty.Right:
							m_pPosition.m_rcOffset.m_vRight = aValue;
							break;
						case eCSSProperty.Bottom:
							m_pPosition.m_rcOffset.m_vBottom = aValue;
							break;
						case eCSSProperty.Left:
							m_pPosition.m_rcOffset.m_vLeft = aValue;
							break;
					}
					break;
				#endregion //CSSRect -- Offset

				#region CSSList
				// The three list-style parts are written separately. The List_style shorthand
				// later joins them in type, position, image order.
				case eCSSProperty.List_style_image:
				case eCSSProperty.List_style_position:
				case eCSSProperty.List_style_type:
					switch(aProperty)
					{
						case eCSSProperty.List_style_type:
							m_pList.m_vType = aValue;
							break;
						case eCSSProperty.List_style_image:
							m_pList.m_vImage = aValue;
							break;
						case eCSSProperty.List_style_position:
							m_pList.m_vPosition = aValue;
							break;
					}
					break;
				#endregion //CSSList

				#region CSSTable
				// Border spacing is kept as separate x and y values. The Border_spacing shorthand
				// prints y only when x is set.
				case eCSSProperty.Border_collapse:
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
				case eCSSProperty.Caption_side:
				case eCSSProperty.Empty_cells:
				case eCSSProperty.Table_layout:
					switch(aProperty)
					{
						case eCSSProperty.Border_collapse:
							m_pTable.m_vBorderCollapse = aValue;
							break;
						case eCSSProperty.Border_x_spacing:
							m_pTable.m_vBorderSpacingX = aValue;
							break;
						case eCSSProperty.Border_y_spacing:
							m_pTable.m_vBorderSpacingY = aValue;
							break;
						case eCSSProperty.Caption_side:
							m_pTable.m_vCaptionSide = aValue;
							break;
						case eCSSProperty.Empty_cells:
							m_pTable.m_vEmptyCells = aValue;
							break;
						case eCSSProperty.Table_layout:
							m_pTable.m_vLayout = aValue;
							break;
					}
					break;
				#endregion //CSSTable

				#region CSSBreak
				// Pagination controls (orphans, widows, named page and the three page-break
				// values) are stored on m_pBreaks.
				case eCSSProperty.Orphans:
				case eCSSProperty.Page:
				case eCSSProperty.Page_break_after:
				case eCSSProperty.Page_break_before:
				case eCSSProperty.Page_break_inside:
				case eCSSProperty.Widows:
					switch(aProperty)
					{
						case eCSSProperty.Orphans:
							m_pBreaks.m_vOrphans = aValue;
							break;
						case eCSSProperty.Widows:
							m_pBreaks.m_vWidows = aValue;
							break;
						case eCSSProperty.Page:
							m_pBreaks.m_vPage = aValue;
							break;
						case eCSSProperty.Page_break_after:
							m_pBreaks.m_vPageBreakAfter = aValue;
							break;
						case eCSSProperty.Page_break_before:
							m_pBreaks.m_vPageBreakBefore = aValue;
							break;
						case eCSSProperty.Page_break_inside:
							m_pBreaks.m_vPageBreakInside = aValue;
							break;
					}
					break;
				#endregion //CSSBreak

				#region CSSPage
				// Page marks and the page size split into width and height. The Size shorthand
				// needs both dimensions before it writes anything.
				case eCSSProperty.Marks:
				case eCSSProperty.Size_height:
				case eCSSProperty.Size_width:
					switch(aProperty)
					{
						case eCSSProperty.Marks:
							m_pPage.m_vMarks = aValue;
							break;
						case eCSSProperty.Size_width:
							m_pPage.m_vSizeWidth = aValue;
							break;
						case eCSSProperty.Size_height:
							m_pPage.m_vSizeHeight = aValue;
							break;
					}
					break;
				#endregion //CSSPage

				#region CSSContent
				// Generated-content values. Several of these fields are heads of linked lists, and
				// appending here never lengthens those lists.
				case eCSSProperty.Content:
				case eCSSProperty.Counter_increment:
				case eCSSProperty.Counter_reset:
				case eCSSProperty.Marker_offset:
				case eCSSProperty.Quotes_close:
				case eCSSProperty.Quotes_open:
					switch(aProperty)
					{
						case eCSSProperty.Content:
							// Only the list head receives the value, and m_oNext is cleared, so a
							// later Content append replaces rather than adds.
							m_pContent.m_vlContent.m_vValue = aValue; //right now we'll except only the first content value specified
							m_pContent.m_vlContent.m_oNext = null;
							break;
						case eCSSProperty.Counter_increment:
							// Only the counter name is written. Any count stored in m_vValue is
							// left as it was, and the string form prints that count after the name
							// when it is non-Null.
							m_pContent.m_cdCounterIncrement.m_vCounter = aValue; //right now we'll except only the first counter value specified
							break;
						case eCSSProperty.Counter_reset:
							m_pContent.m_cdCounterReset.m_vCounter = aValue; //right now we'll except only the first counter value specified
							break;
						case eCSSProperty.Marker_offset:
							m_pContent.m_vMarkerOffset = aValue;
							break;
						case eCSSProperty.Quotes_open:
							m_pContent.m_Quotes.m_vOpen = aValue;
							// Setting either the opening or the closing quote cuts the chain, so
							// only one open/close pair remains for the Quotes shorthand to print.
							m_pContent.m_Quotes.m_oNext = null; //right now we'll except only one quote specified
							break;
						case eCSSProperty.Quotes_close:
							m_pContent.m_Quotes.m_vClose = aValue;
							m_pContent.m_Quotes.m_oNext = null; //right now we'll except only one quote specified
							break;
					}
					break;
				#endregion //CSSContent

				#region CSSUserInterface
				// User-interface values, mostly single fields. Key_equivalent is the exception and
				// is a list.
				case eCSSProperty.Behavior:
				case eCSSProperty.Key_equivalent:
				case eCSSProperty.Resizer:
				case eCSSProperty.User_focus:
				case eCSSProperty.User_input:
				case eCSSProperty.User_modify:
				case eCSSProperty.User_select:
					switch(aProperty)
					{
						case eCSSProperty.User_input:
							m_pUserInterface.m_vUserInput = aValue;
							break;
						case eCSSProperty.User_modify:
							m_pUserInterface.m_vUserModify = aValue;
							break;
						case eCSSProperty.User_select:
							m_pUserInterface.m_vUserSelect = aValue;
							break;
						case eCSSProperty.Key_equivalent:
							// As with Cursor, the head receives the value and the rest of the list
							// is dropped.
							m_pUserInterface.m_vlKeyEquivalent.m_vValue = aValue; //we only accept one string
							m_pUserInterface.m_vlKeyEquivalent.m_oNext = null;
							break;
						case eCSSProperty.User_focus:
							m_pUserInterface.m_vUserFocus = aValue;
							break;
						case eCSSProperty.Resizer:
							m_pUserInterface.m_vResizer = aValue;
							break;
						case eCSSProperty.Behavior:
							m_pUserInterface.m_vBehavior = aValue;
							break;
					}
					break;
				#endregion //CSSUserInterface

				#region CSSAural
				// Aural properties, each mapped one to one onto m_pAural. The Cue, Pause and
				// Play_during shorthands later pair up some of these.
				case eCSSProperty.Azimuth:
				case eCSSProperty.Cue_after:
				case eCSSProperty.Cue_before:
				case eCSSProperty.Elevation:
				case eCSSProperty.Pause_after:
				case eCSSProperty.Pause_before:
				case eCSSProperty.Pitch:
				case eCSSProperty.Pitch_range:
				case eCSSProperty.Play_during:
				case eCSSProperty.Play_during_flags:
				case eCSSProperty.Richness:
				case eCSSProperty.Speak:
				case eCSSProperty.Speak_header:
				case eCSSProperty.Speak_numeral:
				case eCSSProperty.Speak_punctuation:
				case eCSSProperty.Speech_rate:
				case eCSSProperty.Stress:
				case eCSSProperty.Voice_family:
				case eCSSProperty.Volume:
					switch(aProperty)
					{
						case eCSSProperty.Azimuth:
							m_pAural.m_vAzimuth = aValue;
							break;
						case eCSSProperty.Elevation:
							m_pAural.m_vElevation = aValue;
							break;
						case eCSSProperty.Cue_after:
							m_pAural.m_vCueAfter = aValue;
							break;
						case eCSSProperty.Cue_before:
							m_pAural.m_vCueBefore = aValue;
							break;
						case eCSSProperty.Pause_after:
							m_pAural.m_vPauseAfter = aValue;
							break;
						case eCSSProperty.Pause_before:
							m_pAural.m_vPauseBefore = aValue;
							break;
						case eCSSProperty.Pitch:
							m_pAural.m_vPitch = aValue;
							break;
						case eCSSProperty.Pitch_range:
							m_pAural.m_vPitchRange = aValue;
							break;
						case eCSSProperty.Play_during:
							m_pAural.m_vPlayDuring = aValue;
							break;
						case eCSSProperty.Play_during_flags:
							m_pAural.m_vPlayDuringFlags = aValue;
							break;
						case eCSSProperty.Richness:
							m_pAural.m_vRichness = aValue;
							break;
						case eCSSProperty.Speak:
							m_pAural.m_vSpeak = aValue;
							break;
						case eCSSProperty.Speak_header:
							m_pAural.m_vSpeakHeader = aValue;
							break;
						case eCSSProperty.Speak_numeral:
							m_pAural.m_vSpeakNumeral = aValue;
							break;
						case eCSSProperty.Speak_punctuation:
							m_pAural.m_vSpeakPunctuation = aValue;
							break;
						case eCSSProperty.Speech_rate:
							m_pAural.m_vSpeechRate = aValue;
							break;
						case eCSSProperty.Stress:
							m_pAural.m_vStress = aValue;
							break;
						case eCSSProperty.Voice_family:
							m_pAural.m_vVoiceFamily = aValue;
							break;
						case eCSSProperty.Volume:
							m_pAural.m_vVolume = aValue;
							break;
					}
					break;
				#endregion //CSSAural

				#region QuaveRen Properties

				#region CSSLine
				// Line drawing values under the Ddo_ ids are stored on m_pLine. They have no
				// shorthand and print through the default single-value path.
				case eCSSProperty.Ddo_line_color:
				case eCSSProperty.Ddo_line_weight:
				case eCSSProperty.Ddo_line_style:
				case eCSSProperty.Ddo_multi_line:
					switch(aProperty)
					{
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
				#endregion CSSLine

				#region CSSMisc
				// Grow, shrink and character-set values under the Ddo_ ids are stored on m_pMisc.
				case eCSSProperty.Ddo_can_grow:
				case eCSSProperty.Ddo_can_shrink:
				case eCSSProperty.Ddo_char_set:
					switch(aProperty)
					{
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
				#endregion //CSSMisc

				#endregion //ActiveReport Properties

				#region ERROR Properties
				// Unknown and Count are not real properties. Raising here stops them from being
				// recorded in the order list below.
				case eCSSProperty.Unknown:
				case eCSSProperty.Count:
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException1);
					#endregion //ERROR Properties
			}

			// A value whose unit is Null is still stored in its field, but its id is neither added
			// to the order nor removed from it. To drop a property from the order, callers use
			// Remove, which in turn does not clear the stored value.
			if(aValue.Unit != eCSSUnit.Null)
			{
				// Re-appending a property moves it to the end. With an order of [Color, Width],
				// appending Color again gives [Width, Color]. ToString writes properties in this
				// order.
				AddPropertyToOrder((int) aProperty);
			}
		}

        /// <summary>
        /// Removes a property from the order list
        /// </summary>
        /// <param name="ePropId"></param>
        internal void Remove(int ePropId)
        {
            // Because AddPropertyToOrder never stores an id twice, removing the first match
            // removes the only one. An id that isn't present leaves the list unchanged.
            int index = m_alOrder.IndexOf(ePropId);
            if (index != -1)
            {
                m_alOrder.RemoveAt(index);
            }
        }

        //Appends the order array with no duplicates
        internal void AddPropertyToOrder(int ePropId)
        {
            // The constructor already creates the list. This branch only matters if the field was
            // set to null elsewhere, and a fresh list can't contain duplicates.
            if (m_alOrder == null)
            {
                m_alOrder = new ArrayList();
            }
            else
            {
                // remove if there is dups.
                int index = m_alOrder.IndexOf(ePropId);
                // Removing the old entry before adding keeps each id unique and makes the list
                // order reflect the latest append time rather than the first.
                if (-1 != index)
                {
                    m_alOrder.RemoveAt(index);
                }
            }
            //add the property to the order array
            m_alOrder.Add(ePropId);
        }

        /// <summary>
        /// Appends a new value to the Unknown property list
        /// </summary>
        /// <param name="sPropertyName">The unknown property name</param>
        /// <param name="sPropertyValue">The unknown property value</param>
        public void AppendUnknownValue(string sPropertyName, string sPropertyValue)
        {
            // Unknown properties are not validated or parsed. Name and value are kept as raw text
            // and come back verbatim in ToString as "name: value".
            GrapeCity.QuaveRen.Internal.CSSUnknownProperty p = new GrapeCity.QuaveRen.Internal.CSSUnknownProperty();
            // Keys count downward from -2 by table size: the first unknown gets -2, the second -3,
            // and so on. They stay unique because entries are only ever added or cleared together.
            // Appending the same name twice creates two separate entries.
            p.iPropKey = -2 - m_unknownPropTable.Count;
            p.sPropName = sPropertyName;
            p.sPropValue = sPropertyValue;
            m_unknownPropTable.Add(p.iPropKey, p);

            // Going through AddPropertyToOrder places the unknown property in sequence with known
            // ones, so ToString interleaves both in append order.
            AddPropertyToOrder(p.iPropKey);
        }

        /// <summary>
        /// Marks a property as important
        /// </summary>
        /// <param name="aProperty">The property</param>
        public void SetValueImportant(eCSSProperty aProperty)
        {
        }

        /// <summary>
        /// Returns the value belonging to a given property.
        /// </summary>
        /// <param name="aProperty">The property to find</param>
        /// <returns>The value stored for the property</returns>
        public CSSValue GetValue(eCSSProperty aProperty)
        {
            // Reads a stored value with the same two-level switch as AppendValue, so the two must
            // stay in step. For list-valued properties (Cursor, Content, Key_equivalent, Quotes)
            // only the head entry is returned.
            switch (aProperty)
            {
                #region CSSFont
                case eCSSProperty.Font_family:
                case eCSSProperty.Font_size:
                case eCSSProperty.Font_size_adjust:
                case eCSSProperty.Font_stretch:
                case eCSSProperty.Font_style:
                case eCSSProperty.Font_variant:
                case eCSSProperty.Font_weight:
                case eCSSProperty.Ddo_font_vertical:
                    switch (aProperty)
                    {
                        case eCSSProperty.Font_family:
                            return m_pFont.m_vFamily;
                        case eCSSProperty.Font_style:
                            return m_pFont.m_vStyle;
                        case eCSSProperty.Font_variant:
                            return m_pFont.m_vVariant;
                        case eCSSProperty.Font_weight:
                            return m_pFont.m_vWeight;
                        case eCSSProperty.Font_size:
                            return m_pFont.m_vSize;
                        case eCSSProperty.Font_size_adjust:
                            return m_pFont.m_vSizeAdjust;
                        case eCSSProperty.Font_stretch:
                            return m_pFont.m_vStretch;
                        case eCSSProperty.Ddo_font_vertical:
                            return m_pFont.m_vVerticalFont;
                    }
                    break;
                #endregion //CSSFont

                #region CSSColor
                case eCSSProperty.Background_attachment:
                case eCSSProperty.Background_color:
                case eCSSProperty.Background_image:
                case eCSSProperty.Background_repeat:
                case eCSSProperty.Background_x_position:
                case eCSSProperty.Background_y_position:
                case eCSSProperty.Color:
                case eCSSProperty.Cursor:
                case eCSSProperty.Opacity:
                    switch (aProperty)
                    {
                        case eCSSProperty.Color:
                            return m_pColor.m_vColor;
                        case eCSSProperty.Background_color:
                            return m_pColor.m_vBackColor;
                        case eCSSProperty.Background_image:
                            return m_pColor.m_vBackImage;
                        case eCSSProperty.Background_repeat:
                            return m_pColor.m_vBackRepeat;
                        case eCSSProperty.Background_attachment:
                            return m_pColor.m_vBackAttachment;
                        case eCSSProperty.Background_x_position:
                            return m_pColor.m_vBackPositionX;
                        case eCSSProperty.Background_y_position:
                            return m_pColor.m_vBackPositionY;
                        case eCSSProperty.Cursor:
                            // Only the first cursor is returned. The string form of GetValue walks
                            // the whole list instead.
                            return m_pColor.m_vlCursor.m_vValue;
                        case eCSSProperty.Opacity:
                            return m_pColor.m_vOpacity;
                    }
                    break;
                #endregion //CSSColor

                #region CSSText
                case eCSSProperty.Letter_spacing:
                case eCSSProperty.Line_height:
                case eCSSProperty.Text_align:
                case eCSSProperty.Text_decoration:
                case eCSSProperty.Text_indent:
                case eCSSProperty.Text_justify:
                case eCSSProperty.Text_transform:
                case eCSSProperty.Unicode_bidi:
                case eCSSProperty.Vertical_align:
                case eCSSProperty.White_space:
                case eCSSProperty.Word_spacing:
                case eCSSProperty.Text_shrink_to_fit:
                case eCSSProperty.Text_wrap_mode:
                case eCSSProperty.Text_enable_kinsoku:
                    switch (aProperty)
                    {
                        case eCSSProperty.Word_spacing:
                            return m_pText.m_vWordSpacing;
                        case eCSSProperty.Letter_spacing:
                            return m_pText.m_vLetterSpacing;
                        case eCSSProperty.Text_decoration:
                            return m_pText.m_vDecoration;
                        case eCSSProperty.Vertical_align:
                            return m_pText.m_vVerticalAlign;
                        case eCSSProperty.Text_transform:
                            return m_pText.m_vTextTransform;
                        case eCSSProperty.Text_align:
                            return m_pText.m_vTextAlign;
                        case eCSSProperty.Text_justify:
                            return m_pText.m_vTextJustify;
                        case eCSSProperty.Text_indent:
                            return m_pText.m_vTextIndent;
                        case eCSSProperty.Unicode_bidi:
                            return m_pText.m_vUnicodeBidi;
                        case eCSSProperty.Line_height:
                            return m_pText.m_vLineHeight;
                        case eCSSProperty.White_space:
                            return m_pText.m_vWhiteSpace;
                        case eCSSProperty.Text_shrink_to_fit:
                            return m_pText.m_vShrinkToFit;
                        case eCSSProperty.Text_wrap_mode:
                            return m_pText.m_vWrapMode;
                        case eCSSProperty.Text_enable_kinsoku:
                            return m_pText.m_vEnableKinsoku;
                    }
                    break;
                #endregion //CSSText

                #region CSSShadow
                case eCSSProperty.Text_shadow_color:
                case eCSSProperty.Text_shadow_radius:
                case eCSSProperty.Text_shadow_x:
                case eCSSProperty.Text_shadow_y:
                    switch (aProperty)
                    {
                        case eCSSProperty.Text_shadow_color:
                            // The order of these inner cases differs from AppendValue but reads
                            // the same four fields of the first shadow.
                            return m_pText.m_pTextShadow.m_vColor;
                        case eCSSProperty.Text_shadow_x:
                            return m_pText.m_pTextShadow.m_vXOffset;
                        case eCSSProperty.Text_shadow_y:
                            return m_pText.m_pTextShadow.m_vYOffset;
                        case eCSSProperty.Text_shadow_radius:
                            return m_pText.m_pTextShadow.m_vRadius;
                    }
                    break;
                #endregion //CSSShadow

                #region CSSDisplay
                case eCSSProperty.Clear:
                case eCSSProperty.Direction:
                case eCSSProperty.Display:
                case eCSSProperty.Float:
                case eCSSProperty.Overflow:
                case eCSSProperty.Visibility:
                    switch (aProperty)
                    {
                        case eCSSProperty.Float:
                            return m_pDisplay.m_vFloat;
                        case eCSSProperty.Clear:
                            return m_pDisplay.m_vClear;
                        case eCSSProperty.Display:
                            return m_pDisplay.m_vDisplay;
                        case eCSSProperty.Direction:
                            return m_pDisplay.m_vDirection;
                        case eCSSProperty.Visibility:
                            return m_pDisplay.m_vVisibility;
                        case eCSSProperty.Overflow:
                            return m_pDisplay.m_vOverflow;
                    }
                    break;
                #endregion //CSSDisplay

                #region CSSRect -- Clipping
                case eCSSProperty.Clip_bottom:
                case eCSSProperty.Clip_left:
                case eCSSProperty.Clip_right:
                case eCSSProperty.Clip_top:
                    switch (aProperty)
                    {
                        case eCSSProperty.Clip_top:
                            return m_pDisplay.m_rcClip.m_vTop;
                        case eCSSProperty.Clip_right:
                            return m_pDisplay.m_rcClip.m_vRight;
                        case eCSSProperty.Clip_bottom:
                            return m_pDisplay.m_rcClip.m_vBottom;
                        case eCSSProperty.Clip_left:
                            return m_pDisplay.m_rcClip.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Clipping

                #region CSSRect -- Margin
                case eCSSProperty.Margin_bottom:
                case eCSSProperty.Margin_left:
                case eCSSProperty.Margin_right:
                case eCSSProperty.Margin_top:
                    switch (aProperty)
                    {
                        case eCSSProperty.Margin_top:
                            return m_pMargin.m_rcMargin.m_vTop;
                        case eCSSProperty.Margin_right:
                            return m_pMargin.m_rcMargin.m_vRight;
                        case eCSSProperty.Margin_bottom:
                            return m_pMargin.m_rcMargin.m_vBottom;
                        case eCSSProperty.Margin_left:
                            return m_pMargin.m_rcMargin.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Margin

                #region CSSRect -- Padding
                case eCSSProperty.Padding_bottom:
                case eCSSProperty.Padding_left:
                case eCSSProperty.Padding_right:
                case eCSSProperty.Padding_top:
                    switch (aProperty)
                    {
                        case eCSSProperty.Padding_top:
                            return m_pMargin.m_rcPadding.m_vTop;
                        case eCSSProperty.Padding_right:
                            return m_pMargin.m_rcPadding.m_vRight;
                        case eCSSProperty.Padding_bottom:
                            return m_pMargin.m_rcPadding.m_vBottom;
                        case eCSSProperty.Padding_left:
                            return m_pMargin.m_rcPadding.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Padding

                #region CSSRect -- Border width
                case eCSSProperty.Border_bottom_width:
                case eCSSProperty.Border_left_width:
                case eCSSProperty.Border_right_width:
                case eCSSProperty.Border_top_width:
                    switch (aProperty)
                    {
                        case eCSSProperty.Border_top_width:
                            return m_pMargin.m_rcBorderWidth.m_vTop;
                        case eCSSProperty.Border_right_width:
                            return m_pMargin.m_rcBorderWidth.m_vRight;
                        case eCSSProperty.Border_bottom_width:
                            return m_pMargin.m_rcBorderWidth.m_vBottom;
                        case eCSSProperty.Border_left_width:
                            return m_pMargin.m_rcBorderWidth.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Border width

                #region CSSRect -- Border color
                case eCSSProperty.Border_bottom_color:
                case eCSSProperty.Border_left_color:
                case eCSSProperty.Border_right_color:
                case eCSSProperty.Border_top_color:
                    switch (aProperty)
                    {
                        case eCSSProperty.Border_top_color:
                            return m_pMargin.m_rcBorderColor.m_vTop;
                        case eCSSProperty.Border_right_color:
                            return m_pMargin.m_rcBorderColor.m_vRight;
                        case eCSSProperty.Border_bottom_color:
                            return m_pMargin.m_rcBorderColor.m_vBottom;
                        case eCSSProperty.Border_left_color:
                            return m_pMargin.m_rcBorderColor.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Border color

                #region CSSRect -- Border style
                case eCSSProperty.Border_bottom_style:
                case eCSSProperty.Border_left_style:
                case eCSSProperty.Border_right_style:
                case eCSSProperty.Border_top_style:
                    switch (aProperty)
                    {
                        case eCSSProperty.Border_top_style:
                            return m_pMargin.m_rcBorderStyle.m_vTop;
                        case eCSSProperty.Border_right_style:
                            return m_pMargin.m_rcBorderStyle.m_vRight;
                        case eCSSProperty.Border_bottom_style:
                            return m_pMargin.m_rcBorderStyle.m_vBottom;
                        case eCSSProperty.Border_left_style:
                            return m_pMargin.m_rcBorderStyle.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Border style

                #region CSSRect -- border-radius
                case eCSSProperty.border_radius_topLeft:
                case eCSSProperty.border_radius_topRight:
                case eCSSProperty.border_radius_bottomLeft:
                case eCSSProperty.border_radius_bottomRight:
                    switch (aProperty)
                    {
                        case eCSSProperty.border_radius_topLeft:
                            // Reads the corner back through the clockwise mapping used when it was
                            // stored: topLeft from Top, topRight from Right, bottomRight from
                            // Bottom and bottomLeft from Left.
                            return m_pMargin.m_rcBorderRadius.m_vTop;
                        case eCSSProperty.border_radius_topRight:
                            return m_pMargin.m_rcBorderRadius.m_vRight;
                        case eCSSProperty.border_radius_bottomRight:
                            return m_pMargin.m_rcBorderRadius.m_vBottom;
                        case eCSSProperty.border_radius_bottomLeft:
                            return m_pMargin.m_rcBorderRadius.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- border-radius

                #region CSSRect -- outline-radius
                case eCSSProperty.outline_radius_topLeft:
                case eCSSProperty.outline_radius_topRight:
                case eCSSProperty.outline_radius_bottomLeft:
                case eCSSProperty.outline_radius_bottomRight:
                    switch (aProperty)
                    {
                        case eCSSProperty.outline_radius_topLeft:
                            return m_pMargin.m_rcOutlineRadius.m_vTop;
                        case eCSSProperty.outline_radius_topRight:
                            return m_pMargin.m_rcOutlineRadius.m_vRight;
                        case eCSSProperty.outline_radius_bottomRight:
                            return m_pMargin.m_rcOutlineRadius.m_vBottom;
                        case eCSSProperty.outline_radius_bottomLeft:
                            return m_pMargin.m_rcOutlineRadius.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- outline-radius

                #region CSSMargin -- Misc
                case eCSSProperty.Float_edge:
                case eCSSProperty.Outline_color:
                case eCSSProperty.Outline_style:
                case eCSSProperty.Outline_width:
                    switch (aProperty)
                    {
                        case eCSSProperty.Outline_width:
                            return m_pMargin.m_vOutlineWidth;
                        case eCSSProperty.Outline_color:
                            return m_pMargin.m_vOutlineColor;
                        case eCSSProperty.Outline_style:
                            return m_pMargin.m_vOutlineStyle;
                        case eCSSProperty.Float_edge:
                            return m_pMargin.m_vFloatEdge;
                    }
                    break;
                #endregion //CSSMargin -- Misc

                #region CSSPosition
                case eCSSProperty.Box_sizing:
                case eCSSProperty.Height:
                case eCSSProperty.Max_height:
                case eCSSProperty.Max_width:
                case eCSSProperty.Min_height:
                case eCSSProperty.Min_width:
                case eCSSProperty.Position:
                case eCSSProperty.Width:
                case eCSSProperty.Z_index:
                    switch (aProperty)
                    {
                        case eCSSProperty.Position:
                            return m_pPosition.m_vPosition;
                        case eCSSProperty.Width:
                            return m_pPosition.m_vWidth;
                        case eCSSProperty.Min_width:
                            return m_pPosition.m_vMinWidth;
                        case eCSSProperty.Max_width:
                            return m_pPosition.m_vMaxWidth;
                        case eCSSProperty.Height:
                            return m_pPosition.m_vHeight;
                        case eCSSProperty.Min_height:
                            return m_pPosition.m_vMinHeight;
                        case eCSSProperty.Max_height:
                            return m_pPosition.m_vMaxHeight;
                        case eCSSProperty.Box_sizing:
                            return m_pPosition.m_vBoxSizing;
                        case eCSSProperty.Z_index:
                            return m_pPosition.m_vZIndex;
                    }
                    break;
                #endregion //CSSPosition

                #region CSSRect -- Offset
                case eCSSProperty.Bottom:
                case eCSSProperty.Left:
                case eCSSProperty.Right:
                case eCSSProperty.Top:
                    switch (aProperty)
                    {
                        case eCSSProperty.Top:
                            return m_pPosition.m_rcOffset.m_vTop;
                        case eCSSProperty.Right:
                            return m_pPosition.m_rcOffset.m_vRight;
                        case eCSSProperty.Bottom:
                            return m_pPosition.m_rcOffset.m_vBottom;
                        case eCSSProperty.Left:
                            return m_pPosition.m_rcOffset.m_vLeft;
                    }
                    break;
                #endregion //CSSRect -- Offset

                #region CSSList
                case eCSSProperty.List_style_image:
                case eCSSProperty.List_style_position:
                case eCSSProperty.List_style_type:
                    switch (aProperty)
                    {
                        case eCSSProperty.List_style_type:
                            return m_pList.m_vType;
                        case eCSSProperty.List_style_image:
                            return m_pList.m_vImage;
                        case eCSSProperty.List_style_position:
                            return m_pList.m_vPosition;
                    }
                    break;
                #endregion //CSSList

                #region CSSTable
                case eCSSProperty.Border_collapse:
                case eCSSProperty.Border_x_spacing:
                case eCSSProperty.Border_y_spacing:
                case eCSSProperty.Caption_side:
                case eCSSProperty.Empty_cells:
                case eCSSProperty.Table_layout:
                    switch (aProperty)
                    {
                        case eCSSProperty.Border_collapse:
                            return m_pTable.m_vBorderCollapse;
                        case eCSSProperty.Border_x_spacing:
                            return m_pTable.m_vBorderSpacingX;
                        case eCSSProperty.Border_y_spacing:
                            return m_pTable.m_vBorderSpacingY;
                        case eCSSProperty.Caption_side:
                            return m_pTable.m_vCaptionSide;
                        case eCSSProperty.Empty_cells:
                            return m_pTable.m_vEmptyCells;
                        case eCSSProperty.Table_layout:
                            return m_pTable.m_vLayout;
                    }
                    break;
                #endregion //CSSTable

                #region CSSBreak
                case eCSSProperty.Orphans:
                case eCSSProperty.Page:
                case eCSSProperty.Page_break_after:
                case eCSSProperty.Page_break_before:
                case eCSSProperty.Page_break_inside:
                case eCSSProperty.Widows:
                    switch (aProperty)
                    {
                        case eCSSProperty.Orphans:
                            return m_pBreaks.m_vOrphans;
                        case eCSSProperty.Widows:
                            return m_pBreaks.m_vWidows;
                        case eCSSProperty.Page:
                            return m_pBreaks.m_vPage;
                        case eCSSProperty.Page_break_after:
                            return m_pBreaks.m_vPageBreakAfter;
                        case eCSSProperty.Page_break_before:
                            return m_pBreaks.m_vPageBreakBefore;
                        case eCSSProperty.Page_break_inside:
                            return m_pBreaks.m_vPageBreakInside;
                    }
                    break;
                #endregion //CSSBreak

                #region CSSPage
                case eCSSProperty.Marks:
                case eCSSProperty.Size_height:
                case eCSSProperty.Size_width:
                    switch (aProperty)
                    {
                        case eCSSProperty.Marks:
                            return m_pPage.m_vMarks;
                        case eCSSProperty.Size_width:
                            return m_pPage.m_vSizeWidth;
                        case eCSSProperty.Size_height:
                            return m_pPage.m_vSizeHeight;
                    }
                    break;
                #endregion //CSSPage

                #region CSSContent
                case eCSSProperty.Content:
                case eCSSProperty.Counter_increment:
                case eCSSProperty.Counter_reset:
                case eCSSProperty.Marker_offset:
                case eCSSProperty.Quotes_close:
                case eCSSProperty.Quotes_open:
                    switch (aProperty)
                    {
                        case eCSSProperty.Content:
                            // The head of the content list is returned. Values appended through
                            // AppendValue only ever occupy the head.
                            return m_pContent.m_vlContent.m_vValue;
                        case eCSSProperty.Counter_increment:
                            // Returns the counter name only. The count paired with it in m_vValue
                            // is reached only through the string form of GetValue.
                            return m_pContent.m_cdCounterIncrement.m_vCounter;
                        case eCSSProperty.Counter_reset:
                            return m_pContent.m_cdCounterReset.m_vCounter;
                        case eCSSProperty.Marker_offset:
                            return m_pContent.m_vMarkerOffset;
                        case eCSSProperty.Quotes_open:
                            return m_pContent.m_Quotes.m_vOpen;
                        case eCSSProperty.Quotes_close:
                            return m_pContent.m_Quotes.m_vClose;
                    }
                    break;
                #endregion //CSSContent

                #region CSSUserInterface
                case eCSSProperty.Behavior:
                case eCSSProperty.Key_equivalent:
                case eCSSProperty.Resizer:
                case eCSSProperty.User_focus:
                case eCSSProperty.User_input:
                case eCSSProperty.User_modify:
                case eCSSProperty.User_select:
                    switch (aProperty)
                    {
                        case eCSSProperty.User_input:
                            return m_pUserInterface.m_vUserInput;
                        case eCSSProperty.User_modify:
                            return m_pUserInterface.m_vUserModify;
                        case eCSSProperty.User_select:
                            return m_pUserInterface.m_vUserSelect;
                        case eCSSProperty.Key_equivalent:
                            return m_pUserInterface.m_vlKeyEquivalent.m_vValue;
                        case eCSSProperty.User_focus:
                            return m_pUserInterface.m_vUserFocus;
                        case eCSSProperty.Resizer:
                            return m_pUserInterface.m_vResizer;
                        case eCSSProperty.Behavior:
                            return m_pUserInterface.m_vBehavior;
                    }
                    break;
                #endregion //CSSUserInterface

                #region CSSAural
                case eCSSProperty.Azimuth:
                case eCSSProperty.Cue_after:
                case eCSSProperty.Cue_before:
                case eCSSProperty.Elevation:
                case eCSSProperty.Pause_after:
                case eCSSProperty.Pause_before:
                case eCSSProperty.Pitch:
                case eCSSProperty.Pitch_range:
                case eCSSProperty.Play_during:
                case eCSSProperty.Play_during_flags:
                case eCSSProperty.Richness:
                case eCSSProperty.Speak:
                case eCSSProperty.Speak_header:
                case eCSSProperty.Speak_numeral:
                case eCSSProperty.Speak_punctuation:
                case eCSSProperty.Speech_rate:
                case eCSSProperty.Stress:
                case eCSSProperty.Voice_family:
                case eCSSProperty.Volume:
                    switch (aProperty)
                    {
                        case eCSSProperty.Azimuth:
                            return m_pAural.m_vAzimuth;
                        case eCSSProperty.Elevation:
                            return m_pAural.m_vElevation;
                        case eCSSProperty.Cue_after:
                            return m_pAural.m_vCueAfter;
                        case eCSSProperty.Cue_before:
                            return m_pAural.m_vCueBefore;
                        case eCSSProperty.Pause_after:
                            return m_pAural.m_vPauseAfter;
                        case eCSSProperty.Pause_before:
                            return m_pAural.m_vPauseBefore;
                        case eCSSProperty.Pitch:
                            return m_pAural.m_vPitch;
                        case eCSSProperty.Pitch_range:
                            return m_pAural.m_vPitchRange;
                        case eCSSProperty.Play_during:
                            return m_pAural.m_vPlayDuring;
                        case eCSSProperty.Play_during_flags:
                            return m_pAural.m_vPlayDuringFlags;
                        case eCSSProperty.Richness:
                            return m_pAural.m_vRichness;
                        case eCSSProperty.Speak:
                            return m_pAural.m_vSpeak;
                        case eCSSProperty.Speak_header:
                            return m_pAural.m_vSpeakHeader;
                        case eCSSProperty.Speak_numeral:
                            return m_pAural.m_vSpeakNumeral;
                        case eCSSProperty.Speak_punctuation:
                            return m_pAural.m_vSpeakPunctuation;
                        case eCSSProperty.Speech_rate:
                            return m_pAural.m_vSpeechRate;
                        case eCSSProperty.Stress:
                            return m_pAural.m_vStress;
                        case eCSSProperty.Voice_family:
                            return m_pAural.m_vVoiceFamily;
                        case eCSSProperty.Volume:
                            return m_pAural.m_vVolume;
                    }
                    break;
                #endregion //CSSAural

                #region CSSLine
                case eCSSProperty.Ddo_line_color:
                case eCSSProperty.Ddo_line_weight:
                case eCSSProperty.Ddo_line_style:
                case eCSSProperty.Ddo_multi_line:
                    switch (aProperty)
                    {
                        case eCSSProperty.Ddo_line_color:
                            return m_pLine.m_vColor;
                        case eCSSProperty.Ddo_line_style:
                            return m_pLine.m_vStyle;
                        case eCSSProperty.Ddo_line_weight:
                            return m_pLine.m_vWeight;
                        case eCSSProperty.Ddo_multi_line:
                            return m_pLine.m_vMulti;
                    }
                    break;
                #endregion //CSSLine

                #region CSSMisc
                case eCSSProperty.Ddo_can_grow:
                case eCSSProperty.Ddo_can_shrink:
                case eCSSProperty.Ddo_char_set:
                    switch (aProperty)
                    {
                        case eCSSProperty.Ddo_can_grow:
                            return m_pMisc.m_vCanGrow;
                        case eCSSProperty.Ddo_can_shrink:
                            return m_pMisc.m_vCanShrink;
                        case eCSSProperty.Ddo_char_set:
                            return m_pMisc.m_vCharset;
                    }
                    break;
                #endregion //CSSMisc

                #region Shorthand properties
                // Shorthands have no single stored value, so asking for one raises an exception.
                // Their text comes from the string overload of GetValue, which handles these ids
                // before reaching this method. Callers that pass a shorthand id here directly get
                // an exception.
                case eCSSProperty.border_radius:
                case eCSSProperty.Background:
                case eCSSProperty.Background_position:
                case eCSSProperty.Border:
                case eCSSProperty.Border_bottom:
                case eCSSProperty.Border_color:
                case eCSSProperty.Border_left:
                case eCSSProperty.Border_right:
                case eCSSProperty.Border_spacing:
                case eCSSProperty.Border_style:
                case eCSSProperty.Border_top:
                case eCSSProperty.Border_width:
                case eCSSProperty.Clip:
                case eCSSProperty.Cue:
                case eCSSProperty.Font:
                case eCSSProperty.List_style:
                case eCSSProperty.Margin:
                case eCSSProperty.Outline:
                case eCSSProperty.Padding:
                case eCSSProperty.Pause:
                case eCSSProperty.Quotes:
                case eCSSProperty.Size:
                case eCSSProperty.Text_shadow:
                    throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException2);
                #endregion

                // Any id not listed above lands here, including Unknown, Count and outline_radius.
                default:
                    throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException3);
            }

            // Returns an unset value. This is reached only if an outer case label above has no
            // matching inner case.
            return new CSSValue(eCSSUnit.Null);
        }

        /// <summary>
        /// Writes one value into aResult and returns whether anything was written. Callers use the
        /// result to decide whether a separator space follows, which keeps absent parts of a
        /// shorthand from leaving extra spaces in front of later parts.
        /// </summary>
        private bool AppendValueToString(eCSSProperty aProperty, CSSValue aValue, ref StringBuilder aResult)
        {
            // Null marks an unset value. Returning false here is what lets shorthand builders skip
            // missing parts.
            if (aValue.Unit == eCSSUnit.Null)
            {
                return false;
            }

            // Keyword units print fixed words, functional units wrap their string in a function
            // call, and numeric units print an invariant-culture number followed by a suffix.
            switch (aValue.Unit)
            {
                case eCSSUnit.Auto:
                    aResult.Append("auto");
                    break;

                case eCSSUnit.Inherit:
                    aResult.Append("inherit");
                    break;

                case eCSSUnit.None:
                    aResult.Append("none");
                    break;

                case eCSSUnit.Normal:
                    aResult.Append("normal");
                    break;

                // These four units share one path: the opening text picked below, then the raw
                // string, then a closing parenthesis. A URL value of "a.png" prints as url(a.png)
                // with no quoting added.
                case eCSSUnit.URL:
                case eCSSUnit.Attr:
                case eCSSUnit.Counter:
                case eCSSUnit.Counters:
                    switch (aValue.Unit)
                    {
                        case eCSSUnit.URL:
                            aResult.Append("url(");
                            break;
                        case eCSSUnit.Attr:
                            aResult.Append("attr(");
                            break;
                        case eCSSUnit.Counter:
                            aResult.Append("counter(");
                            break;
                        case eCSSUnit.Counters:
                            aResult.Append("counters(");
                            break;
                    }
                    {
                        string Value = aValue.GetStringValue();
                        aResult.Append(Value);
                    }
                    aResult.Append(')');
                    break;

                // Strings are written as stored, without adding quotes or escaping.
                case eCSSUnit.String:
                    {
                        string Value = aValue.GetStringValue();
                        aResult.Append(Value);
                    }
                    break;

                case eCSSUnit.Number:
                    // The invariant culture keeps a dot as the decimal separator, so 1.5 prints as
                    // "1.5" even under a culture that would print "1,5".
                    aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));
                    break;

                case eCSSUnit.Percent:
                    // The stored percentage is a fraction: 0.25 is multiplied by 100 and printed
                    // as "25%".
                    aResult.Append((aValue.GetPercentValue() * 100).ToString(CultureInfo.InvariantCulture));
                    aResult.Append("%");
                    break;

                case eCSSUnit.Integer:
                    // Only Color and Background_color try to turn an integer back into a colour
                    // name. Other properties always print the plain number.
                    if ((aProperty == eCSSProperty.Background_color) || (aProperty == eCSSProperty.Color))
                    {
                        string cp = "";
                        // GetColorName fills cp and returns true when the integer has a name.
                        // Otherwise the decimal integer is printed as a fallback.
                        if (CSSProps.GetColorName(aValue.GetIntValue(), ref cp))
                        {
                            aResult.Append(cp);
                        }
                        else
                        {
                            aResult.Append(aValue.GetIntValue().ToString());
                        }
                    }
                    else
                    {
                        aResult.Append(aValue.GetIntValue());
                    }
                    break;

                case eCSSUnit.Enumerated:
                    {
                        // Text_decoration is the one enumerated property stored as bit flags. Each
                        // set flag is printed as its own keyword rather than being looked up as a
                        // single value.
                        if (eCSSProperty.Text_decoration == aProperty)
                        {
                            int nValue = aValue.GetIntValue();

                            if (nValue != 0)
                            {
                                int nMask;
                                // The mask walks 1, 2, 4, 8. For a value of 5, bit 1 prints its
                                // keyword and leaves 4, so a space follows. Bit 2 is skipped. Bit
                                // 4 prints its keyword and leaves 0, so no space follows. Bits
                                // above 8 are never printed.
                                for (nMask = 1; nMask <= 8; nMask <<= 1)
                                {
                                    if ((nMask & nValue) == nMask)
                                    {
                                        aResult.Append(CSSProps.LookupPropertyValue(aProperty, nMask));
                                        nValue &= ~(nMask);

                                        // A space follows a keyword only while unprinted bits
                                        // remain, so words come out separated by single spaces.
                                        if (nValue != 0)
                                        {
                                            aResult.Append(' ');
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A value of 0 has no bits to walk, so it is looked up directly as
                                // enumerated value 0.
                                aResult.Append(CSSProps.LookupPropertyValue(aProperty, 0)); // support the "none" case
                            }
                        }
                        else
                        {
                            // Every other enumerated property stores an index that CSSProps
                            // translates into its keyword for that property.
                            string Value = CSSProps.LookupPropertyValue(aProperty, aValue.GetIntValue());
                            aResult.Append(Value);
                        }
                    }
                    break;

                default:
                    // Colour units store their text form, so it is printed as is.
                    if (aValue.IsColorUnit())
                    {
                        aResult.Append(aValue.GetStringValue());
                    }
                    else if (aValue.IsLengthUnit())
                    {
                        // The number is written before the suffix. A length unit missing from the
                        // switch below prints as a bare number, and the method still returns true.
                        aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));
                        switch (aValue.Unit)
                        {
                            case eCSSUnit.EM:
                                aResult.Append("em");
                                break;
                            case eCSSUnit.EN:
                                aResult.Append("en");
                                break;
                            case eCSSUnit.XHeight:
                                aResult.Append("ex");
                                break;
                            case eCSSUnit.CapHeight:
                                aResult.Append("cap");
                                break;
                            case eCSSUnit.Char:
                                aResult.Append("ch");
                                break;
                            case eCSSUnit.Pixel:
                                aResult.Append("px");
                                break;
                            case eCSSUnit.Inch:
                                aResult.Append("in");
                                break;
                            case eCSSUnit.Foot:
                                aResult.Append("ft");
                                break;
                            case eCSSUnit.Mile:
                                aResult.Append("mi");
                                break;
                            case eCSSUnit.Millimeter:
                                aResult.Append("mm");
                                break;
                            case eCSSUnit.Centimeter:
                                aResult.Append("cm");
                                break;
                            case eCSSUnit.Meter:
                                aResult.Append("m");
                                break;
                            case eCSSUnit.Kilometer:
                                aResult.Append("km");
                                break;
                            case eCSSUnit.Point:
                                aResult.Append("pt");
                                break;
                            case eCSSUnit.Pica:
                                aResult.Append("pc");
                                break;
                            case eCSSUnit.Didot:
                                aResult.Append("dt");
                                break;
                            case eCSSUnit.Cicero:
                                aResult.Append("cc");
                                break;
                            // No suffix: the number already written stands alone.
                            default:
                                break;
                        }
                    }
                    else if (aValue.IsFrequencyUnit())
                    {
                        // Frequency values print as the number followed by Hz or kHz, for example
                        // 2 Kilohertz prints as "2kHz".
                        aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));
                        switch (aValue.Unit)
                        {
                            case eCSSUnit.Hertz:
                                aResult.Append("Hz");
                                break;
                            case eCSSUnit.Kilohertz:
                                aResult.Append("kHz");
                                break;
                            default:
                                break;
                        }
                    }
                    else if (aValue.IsAngleUnit())
                    {
                        // Angles print with deg, grad or rad, for example 90 Degree prints as
                        // "90deg".
                        aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));
                        switch (aValue.Unit)
                        {
                            case eCSSUnit.Degree:
                                aResult.Append("deg");
                                break;
                            case eCSSUnit.Grad:
                                aResult.Append("grad");
                                break;
                            case eCSSUnit.Radian:
                                aResult.Append("rad");
                                break;
                            default:
                                break;
                        }
                    }
                    else if (aValue.IsTimeUnit())
                    {
                        // Times print with s or ms, for example 250 Milliseconds prints as
                        // "250ms".
                        aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));
                        switch (aValue.Unit)
                        {
                            case eCSSUnit.Seconds:
                                aResult.Append("s");
                                break;
                            case eCSSUnit.Milliseconds:
                                aResult.Append("ms");
                                break;
                            default:
                                break;
                        }
                    }
                    break;

            }
            // Any unit other than Null counts as written, even when the default branch found no
            // matching unit group and appended nothing.
            return true;
        }

        /// <summary>
        /// Fetches the stored value through GetValue(eCSSProperty), so every id reaching this
        /// overload must be one that method accepts. A shorthand or unknown id raises an exception
        /// there.
        /// </summary>
        private bool AppendValueToString(eCSSProperty aProperty, ref StringBuilder aResult)
        {
            CSSValue Value = GetValue(aProperty);
            return AppendValueToString(aProperty, Value, ref aResult);
        }

        /// <summary>
        /// Returns a value for a give property.
        /// </summary>
        /// <param name="aProperty">The property to find</param>
        /// <param name="sValue">The value for for the property to find</param>
        public void GetValue(eCSSProperty aProperty, ref string sValue)
        {
            // The important block takes priority. If it holds a non-Null value for this property,
            // its text is returned and the normal value is ignored.
            bool bImportant = false;
            GetValueIsImportant(aProperty, ref bImportant);

            if (bImportant)
            {
                // The nested declaration renders the whole property itself, including shorthand
                // composition, from its own fields only.
                m_pImportant.GetValue(aProperty, ref sValue);
                return;
            }

            // Every case appends into this one builder, and its contents become sValue at the end.
            // Cases that find nothing to print therefore yield an empty string, which ToString
            // treats as "not set".
            StringBuilder Str = new StringBuilder(20);

            switch (aProperty)
            {
                // Each background part that is present is written followed by a space. The
                // position pair is added only when both axes are set, as "x y".
                case eCSSProperty.Background:
                    if (AppendValueToString(eCSSProperty.Background_color, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Background_image, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Background_repeat, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Background_attachment, ref Str))
                    {
                        Str.Append(' ');
                    }
                    // A single position axis is not enough. If either axis is Null, no position
                    // text is written at all.
                    if ((m_pColor.m_vBackPositionX.Unit != eCSSUnit.Null) && (m_pColor.m_vBackPositionY.Unit != eCSSUnit.Null))
                    {
                        AppendValueToString(eCSSProperty.Background_x_position, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Background_y_position, ref Str);
                    }
                    break;

                // The Border shorthand is rendered from the top side only: top width, top style
                // and top colour, in that order.
                case eCSSProperty.Border:
                    if (AppendValueToString(eCSSProperty.Border_top_width, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Border_top_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Border_top_color, ref Str);
                    break;

                // The y spacing is printed only after an x spacing. A declaration with only y set
                // renders as empty.
                case eCSSProperty.Border_spacing:
                    if (AppendValueToString(eCSSProperty.Border_x_spacing, ref Str))
                    {
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_y_spacing, ref Str);
                    }
                    break;

                // Clip prints as rect(top right bottom left) and only when HasRect finds all four
                // sides set. Otherwise the result is empty.
                case eCSSProperty.Clip:
                    if (HasRect(m_pDisplay.m_rcClip))
                    {
                        Str.Append("rect(");
                        AppendValueToString(eCSSProperty.Clip_top, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Clip_right, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Clip_bottom, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Clip_left, ref Str);
                        Str.Append(")");
                    }
                    break;

                // Both cues must be set, and they print in after-then-before order.
                case eCSSProperty.Cue:
                    if ((m_pAural.m_vCueAfter.Unit != eCSSUnit.Null) && (m_pAural.m_vCueBefore.Unit != eCSSUnit.Null))
                    {
                        AppendValueToString(eCSSProperty.Cue_after, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Cue_before, ref Str);
                    }
                    break;

                // Walks the whole cursor list, printing each value with a single space between
                // entries and none after the last. The do-while prints the head even when it is
                // Null, which adds no text.
                case eCSSProperty.Cursor:
                    {
                        CSSValueList pList = m_pColor.m_vlCursor;
                        bool bLoop = true;
                        do
                        {
                            AppendValueToString(eCSSProperty.Cursor, pList.m_vValue, ref Str);
                            if (null != pList.m_oNext)
                            {
                                pList = (CSSValueList)pList.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                // Nothing is printed unless a font size is set. With size 12 Point, line height
                // 1.5 Number and a family, the text is "12pt/1.5 " followed by the family, with
                // any style, variant, weight and Ddo_font_vertical values written first, each
                // followed by a space.
                case eCSSProperty.Font:
                    if (m_pFont.m_vSize.Unit != eCSSUnit.Null)
                    {
                        if (AppendValueToString(eCSSProperty.Font_style, ref Str))
                        {
                            Str.Append(' ');
                        }
                        if (AppendValueToString(eCSSProperty.Font_variant, ref Str))
                        {
                            Str.Append(' ');
                        }
                        if (AppendValueToString(eCSSProperty.Font_weight, ref Str))
                        {
                            Str.Append(' ');
                        }
                        if (AppendValueToString(eCSSProperty.Ddo_font_vertical, ref Str))
                        {
                            Str.Append(' ');
                        }
                        AppendValueToString(eCSSProperty.Font_size, ref Str);
                        // Line height is attached to the size with a slash and no spaces, and only
                        // when it is set.
                        if (m_pText.m_vLineHeight.Unit != eCSSUnit.Null)
                        {
                            Str.Append('/');
                            AppendValueToString(eCSSProperty.Line_height, ref Str);
                        }
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Font_family, ref Str);
                    }
                    break;

                // Writes type, position and image in that order. Each of the first two is followed
                // by a space when present.
                case eCSSProperty.List_style:
                    if (AppendValueToString(eCSSProperty.List_style_type, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.List_style_position, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.List_style_image, ref Str);
                    break;

                // All four margins must be set. They print as "top right bottom left" without
                // collapsing equal sides, so four 0px values give "0px 0px 0px 0px".
                case eCSSProperty.Margin:
                    if (HasRect(m_pMargin.m_rcMargin))
                    {
                        AppendValueToString(eCSSProperty.Margin_top, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Margin_right, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Margin_bottom, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Margin_left, ref Str);
                    }
                    break;

                // Writes colour, style and width in that order, skipping absent parts.
                case eCSSProperty.Outline:
                    if (AppendValueToString(eCSSProperty.Outline_color, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Outline_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Outline_width, ref Str);
                    break;

                // Same all-four rule and top, right, bottom, left order as Margin, applied to the
                // padding rect.
                case eCSSProperty.Padding:
                    if (HasRect(m_pMargin.m_rcPadding))
                    {
                        AppendValueToString(eCSSProperty.Padding_top, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Padding_right, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Padding_bottom, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Padding_left, ref Str);
                    }
                    break;

                // Both pauses must be set, and they print in after-then-before order.
                case eCSSProperty.Pause:
                    if ((m_pAural.m_vPauseAfter.Unit != eCSSUnit.Null) && (m_pAural.m_vPauseBefore.Unit != eCSSUnit.Null))
                    {
                        AppendValueToString(eCSSProperty.Pause_after, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Pause_before, ref Str);
                    }
                    break;

                // Prints "width height" only when both page-size values are set.
                case eCSSProperty.Size:
                    if ((m_pPage.m_vSizeWidth.Unit != eCSSUnit.Null) && (m_pPage.m_vSizeHeight.Unit != eCSSUnit.Null))
                    {
                        AppendValueToString(eCSSProperty.Size_width, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Size_height, ref Str);
                    }
                    break;

                // A length x offset means a real shadow, and any other unit (such as a keyword) is
                // printed on its own by the else branch.
                case eCSSProperty.Text_shadow:
                    if (m_pText.m_pTextShadow.m_vXOffset.IsLengthUnit())
                    {
                        CSSShadow pShadow = m_pText.m_pTextShadow;
                        pShadow.m_vYOffset = m_pText.m_pTextShadow.m_vYOffset;
                        // A shadow is printed only when colour, radius and both offsets of the
                        // first shadow are all non-Null. With any part missing, the result is
                        // empty.
                        if ((pShadow.m_vColor.Unit != eCSSUnit.Null) && (pShadow.m_vRadius.Unit != eCSSUnit.Null) &&
                          (pShadow.m_vXOffset.Unit != eCSSUnit.Null) && (pShadow.m_vYOffset.Unit != eCSSUnit.Null))
                        {
                            bool bLoop = true;
                            // For each shadow in the chain, the colour, the "x y" offsets and the
                            // radius are each followed by a space, so the text ends with a space.
                            // AppendValue keeps the chain to one shadow.
                            while (bLoop)
                            {
                                if (AppendValueToString(eCSSProperty.Text_shadow_color, pShadow.m_vColor, ref Str))
                                {
                                    Str.Append(' ');
                                }
                                if (AppendValueToString(eCSSProperty.Text_shadow_x, pShadow.m_vXOffset, ref Str))
                                {
                                    Str.Append(' ');
                                    AppendValueToString(eCSSProperty.Text_shadow_y, pShadow.m_vYOffset, ref Str);
                                    Str.Append(' ');
                                }
                                if (AppendValueToString(eCSSProperty.Text_shadow_radius, pShadow.m_vRadius, ref Str))
                                {
                                    Str.Append(' ');
                                }
                                if (pShadow.m_oNext != null)
                                {
                                    pShadow = (CSSShadow)pShadow.m_oNext;
                                }
                                else
                                {
                                    bLoop = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-length x offset is printed by itself, without colour, y offset or
                        // radius.
                        AppendValueToString(eCSSProperty.Text_shadow_x, ref Str);
                    }
                    break;

                // Same both-axes rule as the position inside the Background shorthand.
                case eCSSProperty.Background_position:
                    if ((m_pColor.m_vBackPositionX.Unit != eCSSUnit.Null) && (m_pColor.m_vBackPositionY.Unit != eCSSUnit.Null))
                    {
                        AppendValueToString(eCSSProperty.Background_x_position, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Background_y_position, ref Str);
                    }
                    break;

                // Each single-side border shorthand writes its own side's width, style and colour,
                // each followed by a space when present.
                case eCSSProperty.Border_top:
                    if (AppendValueToString(eCSSProperty.Border_top_width, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Border_top_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Border_top_color, ref Str);
                    break;

                case eCSSProperty.Border_right:
                    if (AppendValueToString(eCSSProperty.Border_right_width, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Border_right_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Border_right_color, ref Str);
                    break;

                case eCSSProperty.Border_bottom:
                    if (AppendValueToString(eCSSProperty.Border_bottom_width, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Border_bottom_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Border_bottom_color, ref Str);
                    break;

                case eCSSProperty.Border_left:
                    if (AppendValueToString(eCSSProperty.Border_left_width, ref Str))
                    {
                        Str.Append(' ');
                    }
                    if (AppendValueToString(eCSSProperty.Border_left_style, ref Str))
                    {
                        Str.Append(' ');
                    }
                    AppendValueToString(eCSSProperty.Border_left_color, ref Str);
                    break;

                // The four-side border shorthands print all four values in top, right, bottom,
                // left order, and only when every side is set.
                case eCSSProperty.Border_color:
                    if (HasRect(m_pMargin.m_rcBorderColor))
                    {
                        AppendValueToString(eCSSProperty.Border_top_color, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_right_color, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_bottom_color, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_left_color, ref Str);
                    }
                    break;

                case eCSSProperty.Border_style:
                    if (HasRect(m_pMargin.m_rcBorderStyle))
                    {
                        AppendValueToString(eCSSProperty.Border_top_style, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_right_style, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_bottom_style, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_left_style, ref Str);
                    }
                    break;

                // Corners print clockwise from top-left: topLeft, topRight, bottomRight,
                // bottomLeft. That matches the Top, Right, Bottom, Left fields they were stored
                // in.
                case eCSSProperty.border_radius:
                    if (HasRect(m_pMargin.m_rcBorderRadius))
                    {
                        AppendValueToString(eCSSProperty.border_radius_topLeft, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.border_radius_topRight, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.border_radius_bottomRight, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.border_radius_bottomLeft, ref Str);
                    }
                    break;

                // outline_radius follows the same all-four clockwise rule in the string form,
                // though GetValue(eCSSProperty) has no case for it.
                case eCSSProperty.outline_radius:
                    if (HasRect(m_pMargin.m_rcOutlineRadius))
                    {
                        AppendValueToString(eCSSProperty.outline_radius_topLeft, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.outline_radius_topRight, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.outline_radius_bottomRight, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.outline_radius_bottomLeft, ref Str);
                    }
                    break;

                case eCSSProperty.Border_width:
                    if (HasRect(m_pMargin.m_rcBorderWidth))
                    {
                        AppendValueToString(eCSSProperty.Border_top_width, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_right_width, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_bottom_width, ref Str);
                        Str.Append(' ');
                        AppendValueToString(eCSSProperty.Border_left_width, ref Str);
                    }
                    break;

                // Walks the content list the same way as Cursor: entries are joined by single
                // spaces.
                case eCSSProperty.Content:
                    {
                        CSSValueList pList = m_pContent.m_vlContent;
                        bool bLoop = true;
                        do
                        {
                            AppendValueToString(eCSSProperty.Content, pList.m_vValue, ref Str);
                            if (null != pList.m_oNext)
                            {
                                pList = (CSSValueList)pList.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                // Each counter name is followed by its count when one is set, and successive
                // counters are separated by a space. With a name and a count of 2 the text is the
                // name, a space, then "2".
                case eCSSProperty.Counter_increment:
                    {
                        CSSCounterData pData = m_pContent.m_cdCounterIncrement;
                        pData.m_vValue = m_pContent.m_cdCounterIncrement.m_vValue;
                        bool bLoop = true;
                        do
                        {
                            // The count is written only if the name printed. A count without a
                            // name is not shown.
                            if (AppendValueToString(eCSSProperty.Counter_increment, pData.m_vCounter, ref Str) &&
                              (pData.m_vValue.Unit != eCSSUnit.Null))
                            {
                                Str.Append(' ');
                                AppendValueToString(eCSSProperty.Counter_increment, pData.m_vValue, ref Str);
                            }
                            if (null != pData.m_oNext)
                            {
                                pData = (CSSCounterData)pData.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                // Counter resets are rendered exactly like increments, from the reset list.
                case eCSSProperty.Counter_reset:
                    {
                        CSSCounterData pData = m_pContent.m_cdCounterReset;
                        pData.m_vValue = m_pContent.m_cdCounterReset.m_vValue;
                        bool bLoop = true;
                        do
                        {
                            if (AppendValueToString(eCSSProperty.Counter_reset, pData.m_vCounter, ref Str) &&
                              (pData.m_vValue.Unit != eCSSUnit.Null))
                            {
                                Str.Append(' ');
                                AppendValueToString(eCSSProperty.Counter_reset, pData.m_vValue, ref Str);
                            }
                            if (null != pData.m_oNext)
                            {
                                pData = (CSSCounterData)pData.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                // Flags are printed only after a Play_during value. Flags on their own render as
                // empty.
                case eCSSProperty.Play_during:
                    if (m_pAural.m_vPlayDuring.Unit != eCSSUnit.Null)
                    {
                        AppendValueToString(eCSSProperty.Play_during, ref Str);
                        if (m_pAural.m_vPlayDuringFlags.Unit != eCSSUnit.Null)
                        {
                            Str.Append(' ');
                            AppendValueToString(eCSSProperty.Play_during_flags, ref Str);
                        }
                    }
                    break;

                // Each quote pair prints as open, space, close, and pairs are separated by a
                // space. AppendValue keeps a single pair.
                case eCSSProperty.Quotes:
                    {
                        CSSQuotes pQuote = m_pContent.m_Quotes;
                        bool bLoop = true;
                        do
                        {
                            AppendValueToString(eCSSProperty.Quotes_open, pQuote.m_vOpen, ref Str);
                            Str.Append(' ');
                            AppendValueToString(eCSSProperty.Quotes_close, pQuote.m_vClose, ref Str);

                            if (null != pQuote.m_oNext)
                            {
                                pQuote = (CSSQuotes)pQuote.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                // Key equivalents are rendered from their list the same way as Cursor.
                case eCSSProperty.Key_equivalent:
                    {
                        CSSValueList pList = m_pUserInterface.m_vlKeyEquivalent;
                        bool bLoop = true;
                        do
                        {
                            AppendValueToString(eCSSProperty.Key_equivalent, pList.m_vValue, ref Str);
                            if (null != pList.m_oNext)
                            {
                                pList = (CSSValueList)pList.m_oNext;
                            }
                            else
                            {
                                bLoop = false;
                            }

                            if (bLoop)
                            {
                                Str.Append(' ');
                            }
                        }
                        while (bLoop);
                    }
                    break;

                //English (en-us)
                case eCSSProperty.Font_size:
                    {

                        string str = null;
                        // Passing false for the user override keeps local number settings from
                        // changing the decimal separator, so 10.5 prints as "10.5".
                        NumberFormatInfo format = new CultureInfo("en-US", false).NumberFormat;
                        str = m_pFont.m_vSize.GetFloatValue().ToString(format);
                        // Percent sizes replace the float text with the fraction times 100, so 1.2
                        // stored prints as "120".
                        if (m_pFont.m_vSize.Unit == eCSSUnit.Percent)
                        {
                            str = (m_pFont.m_vSize.GetPercentValue() * 100).ToString(format);
                        }
                        format = null;
                        // Only the units listed here produce text. Any other unit, or a Null size,
                        // leaves the result empty, and ToString then omits the property.
                        switch (m_pFont.m_vSize.Unit)
                        {
                            case eCSSUnit.EM:
                                Str.Append(str);
                                Str.Append("em");
                                break;
                            case eCSSUnit.Enumerated:
                                // Enumerated sizes map index 0 to 8 onto the absolute keywords
                                // from xx-small up to xx-large, then larger and smaller. An index
                                // outside 0 to 8 prints nothing.
                                switch (m_pFont.m_vSize.GetIntValue())
                                {
                                    case 0:
                                        Str.Append("xx-small");
                                        break;
                                    case 1:
                                        Str.Append("x-small");
                                        break;
                                    case 2:
                                        Str.Append("small");
                                        break;
                                    case 3:
                                        Str.Append("medium");
                                        break;
                                    case 4:
                                        Str.Append("large");
                                        break;
                                    case 5:
                                        Str.Append("x-large");
                                        break;
                                    case 6:
                                        Str.Append("xx-large");
                                        break;
                                    case 7:
                                        Str.Append("larger");
                                        break;
                                    case 8:
                                        Str.Append("smaller");
                                        break;
                                }
                                break;
                            case eCSSUnit.Pixel:
                                Str.Append(str);
                                Str.Append("px");
                                break;
                            case eCSSUnit.XHeight:
                                Str.Append(str);
                                Str.Append("ex");
                                break;
                            case eCSSUnit.Inch:
                                Str.Append(str);
                                Str.Append("in");
                                break;
                            case eCSSUnit.Centimeter:
                                Str.Append(str);
                                Str.Append("cm");
                                break;
                            case eCSSUnit.Millimeter:
                                Str.Append(str);
                                Str.Append("mm");
                                break;
                            case eCSSUnit.Point:
                                Str.Append(str);
                                Str.Append("pt");
                                break;
                            case eCSSUnit.Percent:
                                Str.Append(str);
                                Str.Append("%");
                                break;
                        }
                        str = null;
                    }
                    break;

                // Single-valued properties are written through the generic formatter. An id that
                // GetValue(eCSSProperty) rejects raises its exception here.
                default:
                    AppendValueToString(aProperty, ref Str);
                    break;
            }

            // An empty string is a normal outcome and means there was nothing to print.
            sValue = Str.ToString();
        }

        /// <summary>
        /// Gets the important values for the declarations
        /// </summary>
        /// <param name="pResult">The result</param>
        public void GetImportantValues(ref CSSDeclaration pResult)
        {
            // Hands out the important block itself, not a copy, so changes made through pResult
            // affect this declaration. Without an important block, pResult is set to null.
            if (m_pImportant != null)
            {
                pResult = m_pImportant;
            }
            else
            {
                pResult = null;
            }
        }

        /// <summary>
        /// Gets a bool value indicating if a specific property is important
        /// </summary>
        /// <param name="aProperty">The property to check</param>
        /// <param name="bImportant">The result</param>
        public void GetValueIsImportant(eCSSProperty aProperty, ref bool bImportant)
        {
            CSSDeclaration pImportant = m_pImportant;

            // Importance is judged per property: the important block must exist and hold a
            // non-Null value for this id. This lookup uses GetValue(eCSSProperty), so it accepts
            // the same ids that method does.
            if ((pImportant != null) && (m_pImportant.GetValue(aProperty).Unit != eCSSUnit.Null))
            {
                bImportant = true;
                return;
            }
            bImportant = false;
            return;
        }


        /// <summary>
        /// Gets a bool value indicating if a specific property is important
        /// </summary>
        /// <param name="aProperty">The property to check</param>
        /// <param name="aIsImportant">The result</param>
        public void GetValueIsImportant(string aProperty, ref bool aIsImportant)
        {
            // The name is converted through CSSProps.LookupProperty, then checked exactly like the
            // enum overload.
            eCSSProperty eProperty = CSSProps.LookupProperty(aProperty);
            GetValueIsImportant(eProperty, ref aIsImportant);
        }

        // Returns how many properties there are in this particular declaration
        /// <summary>
        /// How many properties there are in this declaration
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            // Counts entries in the order list, which includes unknown properties and ids appended
            // with Null-free values. It is the upper bound for GetProperty indexes.
            return (m_alOrder != null) ? m_alOrder.Count : 0;
        }

        // Returns a property its index is stored in .
        /// <summary>
        /// Gets a specific property by index
        /// </summary>
        /// <param name="nIndex">The index for the a property to get</param>
        /// <returns>    Returns a property its index is stored in idx. </returns>
        public eCSSProperty GetProperty(int nIndex)
        {
            // Returns ids in append order. Indexes run from 0 to Count() - 1, and ArrayList raises
            // ArgumentOutOfRangeException outside that range. Unknown properties come back as
            // negative values that are not real enum members.
            return (eCSSProperty)((int)m_alOrder[nIndex]);
        }

        public override string ToString()
        {
            // Builds "name: value" pairs in order-list order and joins them with "; ". With two
            // entries the result looks like "a: 1; b: 2", with no trailing separator.
            if (m_alOrder != null)
            {
                // Flatten everything out
                System.Collections.Generic.List<string> oPropertyList = new System.Collections.Generic.List<string>(m_alOrder.Count);

                for (int i = 0; i < m_alOrder.Count; i++)
                {
                    eCSSProperty eProp = (eCSSProperty)((int)m_alOrder[i]);

                    // A negative id is a key into m_unknownPropTable, and its stored name and
                    // value are written verbatim.
                    if (eProp < 0)
                    {
                        // Unknown properties are indexed by negative numbers in the properties list
                        var pit = (GrapeCity.QuaveRen.Internal.CSSUnknownProperty)m_unknownPropTable[(int)eProp];
                        oPropertyList.Add(pit.sPropName + ": " + pit.sPropValue);
                    }
                    else if (eProp >= 0)
                    {
                        string Value = "";
                        //does work for every property.
                        GetValue(eProp, ref Value);

                        // Properties whose string form is empty, for example a Margin with only
                        // three sides set, are left out of the result entirely.
                        if (Value != "")
                        {
                            GetValue(eProp, ref Value);

                            // The property name comes from CSSProps.GetStringValue, so the left
                            // side of each pair is the CSS name rather than the enum identifier.
                            oPropertyList.Add(CSSProps.GetStringValue(eProp) + ": " + Value);
                        }
                    }
                }

                return string.Join("; ", oPropertyList.ToArray());
            }
            return string.Empty;
        }

        /// <summary>
        /// Clones the current CSSDeclaration and returns the clone as a parameter
        /// </summary>
        /// <param name="pClone"></param>
        public void Clone(ref CSSDeclaration pClone)
        {
            // The new instance runs the constructor first, which gives it its own order list.
            // Every family member is then replaced with a copy built from this declaration's
            // member.
            pClone = new CSSDeclaration();
            pClone.m_pFont = new CSSFont(m_pFont);
            pClone.m_pColor = new CSSColor(m_pColor);
            pClone.m_pText = new CSSText(m_pText);
            pClone.m_pMargin = new CSSMargin(m_pMargin);
            pClone.m_pPosition = new CSSPosition(m_pPosition);
            pClone.m_pList = new CSSList(m_pList);
            pClone.m_pDisplay = new CSSDisplay(m_pDisplay);
            pClone.m_pTable = new CSSTable(m_pTable);
            pClone.m_pBreaks = new CSSBreaks(m_pBreaks);
            pClone.m_pPage = new CSSPage(m_pPage);
            pClone.m_pContent = new CSSContent(m_pContent);
            pClone.m_pUserInterface = new CSSUserInterface(m_pUserInterface);
            pClone.m_pAural = new CSSAural(m_pAural);
            pClone.m_pLine = new CSSLine(m_pLine);
            pClone.m_pMisc = new CSSMisc(m_pMisc);
            // The order list holds boxed ints, so a shallow ArrayList.Clone gives the copy an
            // independent order. Reordering one does not reorder the other.
            if (m_alOrder != null)
                pClone.m_alOrder = (ArrayList)m_alOrder.Clone();
            // Hashtable.Clone is shallow: the copy has its own table, but its entries refer to the
            // same CSSUnknownProperty objects as this declaration's table.
            pClone.m_unknownPropTable = (Hashtable)m_unknownPropTable.Clone();
            // The important block is cloned recursively into the copy's own field. Without one,
            // the copy's field stays null as set by its constructor.
            if (m_pImportant != null)
                m_pImportant.Clone(ref pClone.m_pImportant);
        }

        /// <summary>
        /// Reports whether all four sides of a rect are set. The four-side shorthands use it so
        /// they print either all four values or nothing.
        /// </summary>
        private bool HasRect(CSSRect theMember)
        {
            eCSSUnit k = theMember.m_vTop.Unit;
            // The loop body returns on its first pass, so this works as an if. Top, Right and
            // Bottom must be non-Null, and then the result is whether Left is non-Null too. A rect
            // with only Left set returns false.
            while ((k != eCSSUnit.Null) &&
              (theMember.m_vRight.Unit != eCSSUnit.Null) &&
              (theMember.m_vBottom.Unit != eCSSUnit.Null))
            {
                return (theMember.m_vLeft.Unit != eCSSUnit.Null);
            }
            return false;
        }
    }

}
