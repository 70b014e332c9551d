/*
 * Holds one CSS declaration block as typed groups of longhand values (font, color, text, box,
 * position and others), plus a table of unrecognised name/value pairs, and turns the block back
 * into CSS text. AppendValue and AppendUnknownValue store values and record each property's id in
 * an order list. GetValue reads one longhand value back. The string overload of GetValue builds
 * longhands into shorthand text through AppendValueToString. A second declaration kept in
 * m_pImportant takes over serialization of any property it holds a value for. ToString walks the
 * order list, so its output follows the order in which properties were last set.
 */
namespace MivoVia
{
	using System;
	using System.Globalization;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Each group field below holds the longhands for one family of properties. Throughout the
	/// class, a value whose Unit is eCSSUnit.Null counts as unset. AppendValueToString, HasRect and
	/// the shorthand builders all use that test to decide what to write, and AppendValue uses it to
	/// decide whether to record a property in the order list.
	/// </summary>
	public class CSSDeclaration
	{
		
		
		/// <summary>
		/// Font longhands, including the vertical-font value set through Ddo_font_vertical.
		/// Font_size is read from here both by the Font shorthand and by the dedicated Font_size
		/// formatter in the string GetValue.
		/// </summary>
		public CSSFont m_pFont;
		/// <summary>
		/// Foreground and background longhands, opacity and the cursor list. Cursor is stored in
		/// this group rather than in m_pUserInterface, so both AppendValue and GetValue route it
		/// here.
		/// </summary>
		public CSSColor m_pColor;
		/// <summary>
		/// Text longhands and the head of the text-shadow chain m_pTextShadow. Line_height is also
		/// read from here when the Font shorthand appends its /line-height part.
		/// </summary>
		public CSSText m_pText;
		/// <summary>
		/// Box longhands. Margin, padding, border width, color and style, and border and outline
		/// radii are each kept as a CSSRect with top, right, bottom and left slots. Outline parts
		/// and float edge are kept as single values.
		/// </summary>
		public CSSMargin m_pMargin;
		/// <summary>
		/// Sizing longhands (width, height and their min and max), box sizing, z-index, the
		/// position scheme, and the top/right/bottom/left offsets held as a CSSRect.
		/// </summary>
		public CSSPosition m_pPosition;
		public CSSList m_pList;
		/// <summary>
		/// Display-related longhands plus the clip rectangle m_rcClip. The Clip shorthand reads
		/// m_rcClip only when all four of its sides are set.
		/// </summary>
		public CSSDisplay m_pDisplay;
		public CSSTable m_pTable;
		public CSSBreaks m_pBreaks;
		public CSSPage m_pPage;
		/// <summary>
		/// Generated-content data: the content value list, the counter increment and reset nodes,
		/// the quote pairs and the marker offset. The string GetValue walks each of these as a
		/// linked chain through m_oNext.
		/// </summary>
		public CSSContent m_pContent;
		/// <summary>
		/// User-interface longhands, including the key-equivalent value list, which is serialized
		/// as a space-separated chain.
		/// </summary>
		public CSSUserInterface m_pUserInterface;
		public CSSAural m_pAural;
		public CSSLine m_pLine;
		public CSSMisc m_pMisc;
		/// <summary>
		/// Stores properties whose names were not recognised. Keys are the negative ids handed out
		/// by AppendUnknownValue, so they can share m_alOrder with eCSSProperty ids. Values are
		/// UnknownProp records holding the original name and value text. ToString casts each entry
		/// back to UnknownProp.
		/// </summary>
		public Hashtable m_unknownPropTable = new Hashtable(10);


		/// <summary>
		/// Second declaration that holds values marked important. GetValueIsImportant consults it,
		/// and the string GetValue hands the whole request to it when it holds a non-Null value for
		/// the property. Within this class it is only read, reset and cloned, never created, so it
		/// stays null unless something else sets it.
		/// </summary>
		internal CSSDeclaration m_pImportant;
		/// <summary>
		/// Boxed int ids in the order they were last set. Non-negative entries are eCSSProperty
		/// values; negative entries are keys into m_unknownPropTable. Each id appears at most once,
		/// because AddPropertyToOrder removes any earlier copy before appending.
		/// </summary>
		internal ArrayList m_alOrder;


		//-------------------------------------------
		public CSSDeclaration()
		{
			// Both static AddRefTable calls run for every declaration constructed, before any of
			// the CSSProps lookups made later by this instance (LookupProperty,
			// LookupPropertyValue, GetColorName, GetStringValue).
			CSSProps.AddRefTable();
			CSSKeywords.AddRefTable();
			m_alOrder = new ArrayList();
			// Marks the background color as explicitly unset. GetValue(Background_color) then
			// yields a Null unit, so the Background shorthand and ToString skip it until
			// AppendValue stores a real color.
			m_pColor.m_vBackColor.Unit = eCSSUnit.Null;
		}
		//-------------------------------------------

		public void Reset()
		{
			// Resets every value group in turn. The important declaration is not dropped: it is
			// kept as an object and reset along with the rest, so GetValueIsImportant still
			// consults it afterwards.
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
			if (m_pImportant != null)
				m_pImportant.Reset();
			m_pLine.Reset();
			m_pMisc.Reset();
			// The order list and the unknown table are emptied together so they stay consistent.
			// After this, Count returns 0, ToString returns an empty string, and the next
			// AppendUnknownValue starts its keys again at -2.
			m_alOrder.Clear();
			m_unknownPropTable.Clear();
		}
		//-------------------------------------------
		/// <summary>
		/// Append a new property with its value.
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="aValue"></param>
		public void AppendValue(eCSSProperty aProperty, CSSValue aValue)
		{
			// Two-level dispatch. The outer switch picks the group the property belongs to, and
			// the inner switch picks the field within that group. An id that matches no outer
			// case, such as a shorthand id like Background, stores nothing. It still reaches the
			// order update at the end, so ToString will later serialize it by building it from its
			// longhands.
			switch (aProperty)
			{
				case eCSSProperty.Font_family:
				case eCSSProperty.Font_size:
				case eCSSProperty.Font_size_adjust:
				case eCSSProperty.Font_stretch:
				case eCSSProperty.Font_style:
				case eCSSProperty.Font_variant:
				case eCSSProperty.Font_weight:
				case eCSSProperty.Ddo_font_vertical:
					{
						// Each inner switch repeats labels from its outer case. A property listed
						// in the outer case but missing from the inner one passes through without
						// being stored, yet it is still recorded in the order list. Keep the two
						// label lists identical when adding a property.
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Background_attachment:
				case eCSSProperty.Background_color:
				case eCSSProperty.Background_image:
				case eCSSProperty.Background_repeat:
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
				case eCSSProperty.Color:
				case eCSSProperty.Cursor:
				case eCSSProperty.Opacity:
					{
						switch (aProperty)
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
							case eCSSProperty.Cursor:
								// Cursor is a linked list of values. Storing a single value
								// replaces the head, and setting m_oNext to null discards any
								// further cursors. The Cursor branch of the string GetValue
								// therefore writes exactly one entry after this.
								m_pColor.m_vlCursor.m_vValue = aValue;
								m_pColor.m_vlCursor.m_oNext = null;
								break;
							case eCSSProperty.Opacity:
								m_pColor.m_vOpacity = aValue;
								break;
						}
					}
					break;
		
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
					{
						switch (aProperty)
						{
							case eCSSProperty.Letter_spacing:
								m_pText.m_vLetterSpacing = aValue;
								break;
							case eCSSProperty.Text_decoration:
								m_pText.m_vDecoration = aValue;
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
							case eCSSProperty.Word_spacing:
								m_pText.m_vWordSpacing = aValue;
								break;
							case eCSSProperty.Vertical_align:
								m_pText.m_vVerticalAlign = aValue;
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
					}
					break;
				case eCSSProperty.Text_shadow_color:
				case eCSSProperty.Text_shadow_radius:
				case eCSSProperty.Text_shadow_x:
				case eCSSProperty.Text_shadow_y:
					{
						switch (aProperty)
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
						// Whichever of the four shadow parts is set, the chain of further shadows
						// is cut, leaving a single shadow node. The Text_shadow branch of the
						// string GetValue then walks only that node.
						m_pText.m_pTextShadow.m_oNext = null;
					}
					break;
				case eCSSProperty.Clear:
				case eCSSProperty.Direction:
				case eCSSProperty.Display:
				case eCSSProperty.Float:
				case eCSSProperty.Overflow:
				case eCSSProperty.Visibility:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Clip_top:
								// Clip sides map one-to-one onto the CSSRect slots. The Clip
								// shorthand later writes them in top, right, bottom, left order
								// inside rect().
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
					}
					break;
				case eCSSProperty.Margin_bottom:
				case eCSSProperty.Margin_left:
				case eCSSProperty.Margin_right:
				case eCSSProperty.Margin_top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Margin_top:
								// Margin, padding and border sides all use the same CSSRect
								// layout. The four-side shorthands read the slots back in top,
								// right, bottom, left order.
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
					}
					break;
				case eCSSProperty.Padding_bottom:
				case eCSSProperty.Padding_left:
				case eCSSProperty.Padding_right:
				case eCSSProperty.Padding_top:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Border_bottom_width:
				case eCSSProperty.Border_left_width:
				case eCSSProperty.Border_right_width:
				case eCSSProperty.Border_top_width:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Border_bottom_color:
				case eCSSProperty.Border_left_color:
				case eCSSProperty.Border_right_color:
				case eCSSProperty.Border_top_color:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Border_bottom_style:
				case eCSSProperty.Border_left_style:
				case eCSSProperty.Border_right_style:
				case eCSSProperty.Border_top_style:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.border_radius_topLeft:
				case eCSSProperty.border_radius_topRight:
				case eCSSProperty.border_radius_bottomLeft:
				case eCSSProperty.border_radius_bottomRight:
					{
						switch (aProperty)
						{
							case eCSSProperty.border_radius_topLeft:
								// Corner radii reuse CSSRect slots going clockwise from the
								// top-left corner: topLeft goes in m_vTop, topRight in m_vRight,
								// bottomRight in m_vBottom and bottomLeft in m_vLeft. The
								// border_radius shorthand reads them back in that same order.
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
					}
					break;
				case eCSSProperty.outline_radius_topLeft:
				case eCSSProperty.outline_radius_topRight:
				case eCSSProperty.outline_radius_bottomLeft:
				case eCSSProperty.outline_radius_bottomRight:
					{
						switch (aProperty)
						{
							case eCSSProperty.outline_radius_topLeft:
								// Outline radii use the same corner-to-slot mapping as the border
								// radii above, and the outline_radius shorthand reads them back in
								// the same clockwise order.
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
					}
					break;
				case eCSSProperty.Float_edge:
				case eCSSProperty.Outline_color:
				case eCSSProperty.Outline_style:
				case eCSSProperty.Outline_width:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Box_sizing:
				case eCSSProperty.Height:
				case eCSSProperty.Max_height:
				case eCSSProperty.Max_width:
				case eCSSProperty.Min_height:
				case eCSSProperty.Min_width:
				case eCSSProperty.Position:
				case eCSSProperty.Width:
				case eCSSProperty.Z_index:

					{
						switch (aProperty)
						{
							case eCSSProperty.Box_sizing:
								m_pPosition.m_vBoxSizing = aValue;
								break;
							case eCSSProperty.Height:
								m_pPosition.m_vHeight = aValue;
								break;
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
							case eCSSProperty.Min_height:
								m_pPosition.m_vMinHeight = aValue;
								break;
							case eCSSProperty.Max_height:
								m_pPosition.m_vMaxHeight = aValue;
								break;
							case eCSSProperty.Z_index:
								m_pPosition.m_vZIndex = aValue;
								break;
						}
					}
					break;
				case eCSSProperty.Bottom:
				case eCSSProperty.Left:
				case eCSSProperty.Right:
				case eCSSProperty.Top:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.List_style_image:
				case eCSSProperty.List_style_position:
				case eCSSProperty.List_style_type:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Border_collapse:
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
				case eCSSProperty.Caption_side:
				case eCSSProperty.Empty_cells:
				case eCSSProperty.Table_layout:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Orphans:
				case eCSSProperty.Page:
				case eCSSProperty.Page_break_after:
				case eCSSProperty.Page_break_before:
				case eCSSProperty.Page_break_inside:
				case eCSSProperty.Widows:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Marks:
				case eCSSProperty.Size_height:
				case eCSSProperty.Size_width:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Content:
				case eCSSProperty.Counter_increment:
				case eCSSProperty.Counter_reset:
				case eCSSProperty.Marker_offset:
				case eCSSProperty.Quotes_close:
				case eCSSProperty.Quotes_open:
					{
						switch (aProperty)
						{
							case eCSSProperty.Content:
								// Content behaves like Cursor: storing one value keeps only the
								// head node and drops the rest of the list.
								m_pContent.m_vlContent.m_vValue = aValue;
								m_pContent.m_vlContent.m_oNext = null;
								break;
							case eCSSProperty.Counter_increment:
								// Only the counter name is written. The node's m_vValue, which the
								// counter serialization appends after the name, keeps whatever it
								// held before.
								m_pContent.m_cdCounterIncrement.m_vCounter = aValue;
								break;
							case eCSSProperty.Counter_reset:
								m_pContent.m_cdCounterReset.m_vCounter = aValue;
								break;
							case eCSSProperty.Marker_offset:
								m_pContent.m_vMarkerOffset = aValue;
								break;
							case eCSSProperty.Quotes_open:
								// The open and close quotes share one node. Setting either one
								// keeps the other half of the pair and drops every later pair.
								m_pContent.m_Quotes.m_vOpen = aValue;
								m_pContent.m_Quotes.m_oNext = null;
								break;
							case eCSSProperty.Quotes_close:
								m_pContent.m_Quotes.m_vClose = aValue;
								m_pContent.m_Quotes.m_oNext = null;
								break;
						}
					}
					break;
				case eCSSProperty.Behavior:
				case eCSSProperty.Key_equivalent:
				case eCSSProperty.Resizer:
				case eCSSProperty.User_focus:
				case eCSSProperty.User_input:
				case eCSSProperty.User_modify:
				case eCSSProperty.User_select:
					{
						switch (aProperty)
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
								// The key-equivalent list is cut down to its head in the same way
								// as the other value lists.
								m_pUserInterface.m_vlKeyEquivalent.m_vValue = aValue;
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
					}
					break;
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
					{
						switch (aProperty)
						{
							case eCSSProperty.Azimuth:
								m_pAural.m_vAzimuth = aValue;
								break;
							case eCSSProperty.Cue_after:
								m_pAural.m_vCueAfter = aValue;
								break;
							case eCSSProperty.Cue_before:
								m_pAural.m_vCueBefore = aValue;
								break;
							case eCSSProperty.Elevation:
								m_pAural.m_vElevation = aValue;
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
					}
					break;
				case eCSSProperty.Ddo_line_color:
				case eCSSProperty.Ddo_line_weight:
				case eCSSProperty.Ddo_line_style:
				case eCSSProperty.Ddo_multi_line:
					{
						switch (aProperty)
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
					}
					break;
				case eCSSProperty.Ddo_can_grow:
				case eCSSProperty.Ddo_can_shrink:
				case eCSSProperty.Ddo_char_set:
					{
						switch (aProperty)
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
					}
					break;
				// Unknown and Count are not real properties. Storing them throws before the order
				// list is touched, so the declaration is left unchanged.
				case eCSSProperty.Unknown:
				case eCSSProperty.Count:
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException1);

			}
			// A Null-unit value still overwrites the field above but is not added to the order
			// list. If the property was already recorded, its earlier entry stays, and ToString
			// then serializes it to an empty string and drops it.
			if (aValue.Unit != eCSSUnit.Null)
				AddPropertyToOrder((int)aProperty);
		}

		/// <summary>
		/// Removes the id from the order list only. The stored value, and for a negative id its
		/// m_unknownPropTable entry, both remain, so GetValue still returns the value while Count
		/// and ToString no longer include it. An id that is not in the list is ignored.
		/// </summary>
		internal void Remove(int ePropId)
		{
			int pos;
			pos = m_alOrder.IndexOf(ePropId);
			if (pos != -1)
				m_alOrder.RemoveAt(pos);
		}

		/// <summary>
		/// Keeps each id once and moves it to the end when it is added again. For example, with
		/// order [Color, Width], adding Color gives [Width, Color]. A missing list is created on
		/// demand. An existing list is searched with IndexOf, which compares the boxed ints by
		/// value.
		/// </summary>
		internal void AddPropertyToOrder(int ePropId)
		{
			if (m_alOrder == null)
				m_alOrder = new ArrayList();
			else
			{
				int pos;
				pos = m_alOrder.IndexOf(ePropId);
				if (-1 != pos)
					m_alOrder.RemoveAt(pos);
			}
			m_alOrder.Add(ePropId);
		}
		// Property is not one we know
		public void AppendUnknownValue(string sPropertyName, string sPropertyValue)
		{
			UnknownProp t;

			t = new UnknownProp();
			// Unknown keys count down from -2: the first unknown property gets -2, the second -3,
			// and so on. Keeping them negative lets ToString and GetProperty tell them apart from
			// eCSSProperty ids. Entries are removed only by Reset, which clears the table
			// completely, so the count always grows between Adds and Hashtable.Add never sees a
			// repeated key.
			t.iPropKey = -2 - m_unknownPropTable.Count;
			t.sPropName = sPropertyName;
			t.sPropValue = sPropertyValue;
			// Two unknown properties with the same name get separate keys. Both are kept and both
			// appear in the ToString output.
			m_unknownPropTable.Add(t.iPropKey, t);
			AddPropertyToOrder(t.iPropKey);
		}

		//-------------------------------------------
		public void SetValueImportant(eCSSProperty aProperty)
		{
		}
		//-------------------------------------------
		public CSSValue GetValue(eCSSProperty aProperty)
		{
			// Every accepted id assigns cssValue below. Any other id throws, so the initial Null
			// value never leaks out. For list-shaped data, only the first node is read: the head
			// of Cursor, Content and Key_equivalent, the first quote pair, and the first counter
			// node's name.
			CSSValue cssValue = new CSSValue(eCSSUnit.Null);
			switch (aProperty)
			{
				case eCSSProperty.Font_family:
				case eCSSProperty.Font_size:
				case eCSSProperty.Font_size_adjust:
				case eCSSProperty.Font_stretch:
				case eCSSProperty.Font_style:
				case eCSSProperty.Font_variant:
				case eCSSProperty.Font_weight:
				case eCSSProperty.Ddo_font_vertical:
					{
						switch (aProperty)
						{
							case eCSSProperty.Font_family:
								cssValue = m_pFont.m_vFamily;
								break;
							case eCSSProperty.Font_style:
								cssValue = m_pFont.m_vStyle;
								break;
							case eCSSProperty.Font_variant:
								cssValue = m_pFont.m_vVariant;
								break;
							case eCSSProperty.Font_weight:
								cssValue = m_pFont.m_vWeight;
								break;
							case eCSSProperty.Font_size:
								cssValue = m_pFont.m_vSize;
								break;
							case eCSSProperty.Font_size_adjust:
								cssValue = m_pFont.m_vSizeAdjust;
								break;
							case eCSSProperty.Font_stretch:
								cssValue = m_pFont.m_vStretch;
								break;
							case eCSSProperty.Ddo_font_vertical:
								cssValue = m_pFont.m_vVerticalFont;
								break;
						}
					}
					break;
				case eCSSProperty.Background_attachment:
				case eCSSProperty.Background_color:
				case eCSSProperty.Background_image:
				case eCSSProperty.Background_repeat:
				case eCSSProperty.Background_x_position:
				case eCSSProperty.Background_y_position:
				case eCSSProperty.Color:
				case eCSSProperty.Cursor:
				case eCSSProperty.Opacity:
					{
						switch (aProperty)
						{
							case eCSSProperty.Color:
								cssValue = m_pColor.m_vColor;
								break;
							case eCSSProperty.Background_color:
								cssValue = m_pColor.m_vBackColor;
								break;
							case eCSSProperty.Background_image:
								cssValue = m_pColor.m_vBackImage;
								break;
							case eCSSProperty.Background_repeat:
								cssValue = m_pColor.m_vBackRepeat;
								break;
							case eCSSProperty.Background_attachment:
								cssValue = m_pColor.m_vBackAttachment;
								break;
							case eCSSProperty.Background_x_position:
								cssValue = m_pColor.m_vBackPositionX;
								break;
							case eCSSProperty.Background_y_position:
								cssValue = m_pColor.m_vBackPositionY;
								break;
							case eCSSProperty.Cursor:
								// Only the head of the cursor chain is returned. The string
								// GetValue walks the full chain.
								cssValue = m_pColor.m_vlCursor.m_vValue;
								break;
							case eCSSProperty.Opacity:
								cssValue = m_pColor.m_vOpacity;
								break;
						}
					}
					break;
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
					{
						switch (aProperty)
						{
							case eCSSProperty.Letter_spacing:
								cssValue = m_pText.m_vLetterSpacing;
								break;
							case eCSSProperty.Text_decoration:
								cssValue = m_pText.m_vDecoration;
								break;
							case eCSSProperty.Text_transform:
								cssValue = m_pText.m_vTextTransform;
								break;
							case eCSSProperty.Text_align:
								cssValue = m_pText.m_vTextAlign;
								break;
							case eCSSProperty.Text_justify:
								cssValue = m_pText.m_vTextJustify;
								break;
							case eCSSProperty.Text_indent:
								cssValue = m_pText.m_vTextIndent;
								break;
							case eCSSProperty.Unicode_bidi:
								cssValue = m_pText.m_vUnicodeBidi;
								break;
							case eCSSProperty.Line_height:
								cssValue = m_pText.m_vLineHeight;
								break;
							case eCSSProperty.Word_spacing:
								cssValue = m_pText.m_vWordSpacing;
								break;
							case eCSSProperty.Vertical_align:
								cssValue = m_pText.m_vVerticalAlign;
								break;
							case eCSSProperty.White_space:
								cssValue = m_pText.m_vWhiteSpace;
								break;
							case eCSSProperty.Text_shrink_to_fit:
								cssValue = m_pText.m_vShrinkToFit;
								break;
							case eCSSProperty.Text_wrap_mode:
								cssValue = m_pText.m_vWrapMode;
								break;
							case eCSSProperty.Text_enable_kinsoku:
								cssValue = m_pText.m_vEnableKinsoku;
								break;
						}
					}
					break;
				case eCSSProperty.Text_shadow_color:
				case eCSSProperty.Text_shadow_radius:
				case eCSSProperty.Text_shadow_x:
				case eCSSProperty.Text_shadow_y:
					{
						switch (aProperty)
						{
							case eCSSProperty.Text_shadow_color:
								cssValue = m_pText.m_pTextShadow.m_vColor;
								break;
							case eCSSProperty.Text_shadow_x:
								cssValue = m_pText.m_pTextShadow.m_vXOffset;
								break;
							case eCSSProperty.Text_shadow_y:
								cssValue = m_pText.m_pTextShadow.m_vYOffset;
								break;
							case eCSSProperty.Text_shadow_radius:
								cssValue = m_pText.m_pTextShadow.m_vRadius;
								break;
						}
					}
					break;
				case eCSSProperty.Clear:
				case eCSSProperty.Direction:
				case eCSSProperty.Display:
				case eCSSProperty.Float:
				case eCSSProperty.Overflow:
				case eCSSProperty.Visibility:
					{
						switch (aProperty)
						{
							case eCSSProperty.Float:
								cssValue = m_pDisplay.m_vFloat;
								break;
							case eCSSProperty.Clear:
								cssValue = m_pDisplay.m_vClear;
								break;
							case eCSSProperty.Display:
								cssValue = m_pDisplay.m_vDisplay;
								break;
							case eCSSProperty.Direction:
								cssValue = m_pDisplay.m_vDirection;
								break;
							case eCSSProperty.Visibility:
								cssValue = m_pDisplay.m_vVisibility;
								break;
							case eCSSProperty.Overflow:
								cssValue = m_pDisplay.m_vOverflow;
								break;
						}
					}
					break;
				case eCSSProperty.Clip_bottom:
				case eCSSProperty.Clip_left:
				case eCSSProperty.Clip_right:
				case eCSSProperty.Clip_top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Clip_top:
								cssValue = m_pDisplay.m_rcClip.m_vTop;
								break;
							case eCSSProperty.Clip_right:
								cssValue = m_pDisplay.m_rcClip.m_vRight;
								break;
							case eCSSProperty.Clip_bottom:
								cssValue = m_pDisplay.m_rcClip.m_vBottom;
								break;
							case eCSSProperty.Clip_left:
								cssValue = m_pDisplay.m_rcClip.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.Margin_bottom:
				case eCSSProperty.Margin_left:
				case eCSSProperty.Margin_right:
				case eCSSProperty.Margin_top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Margin_top:
								cssValue = m_pMargin.m_rcMargin.m_vTop;
								break;
							case eCSSProperty.Margin_right:
								cssValue = m_pMargin.m_rcMargin.m_vRight;
								break;
							case eCSSProperty.Margin_bottom:
								cssValue = m_pMargin.m_rcMargin.m_vBottom;
								break;
							case eCSSProperty.Margin_left:
								cssValue = m_pMargin.m_rcMargin.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.Padding_bottom:
				case eCSSProperty.Padding_left:
				case eCSSProperty.Padding_right:
				case eCSSProperty.Padding_top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Padding_top:
								cssValue = m_pMargin.m_rcPadding.m_vTop;
								break;
							case eCSSProperty.Padding_right:
								cssValue = m_pMargin.m_rcPadding.m_vRight;
								break;
							case eCSSProperty.Padding_bottom:
								cssValue = m_pMargin.m_rcPadding.m_vBottom;
								break;
							case eCSSProperty.Padding_left:
								cssValue = m_pMargin.m_rcPadding.m_vLeft;
								break;

						}
					}
					break;
				case eCSSProperty.Border_bottom_width:
				case eCSSProperty.Border_left_width:
				case eCSSProperty.Border_right_width:
				case eCSSProperty.Border_top_width:
					{
						switch (aProperty)
						{
							case eCSSProperty.Border_top_width:
								cssValue = m_pMargin.m_rcBorderWidth.m_vTop;
								break;
							case eCSSProperty.Border_right_width:
								cssValue = m_pMargin.m_rcBorderWidth.m_vRight;
								break;
							case eCSSProperty.Border_bottom_width:
								cssValue = m_pMargin.m_rcBorderWidth.m_vBottom;
								break;
							case eCSSProperty.Border_left_width:
								cssValue = m_pMargin.m_rcBorderWidth.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.Border_bottom_color:
				case eCSSProperty.Border_left_color:
				case eCSSProperty.Border_right_color:
				case eCSSProperty.Border_top_color:
					{
						switch (aProperty)
						{
							case eCSSProperty.Border_top_color:
								cssValue = m_pMargin.m_rcBorderColor.m_vTop;
								break;
							case eCSSProperty.Border_right_color:
								cssValue = m_pMargin.m_rcBorderColor.m_vRight;
								break;
							case eCSSProperty.Border_bottom_color:
								cssValue = m_pMargin.m_rcBorderColor.m_vBottom;
								break;
							case eCSSProperty.Border_left_color:
								cssValue = m_pMargin.m_rcBorderColor.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.Border_bottom_style:
				case eCSSProperty.Border_left_style:
				case eCSSProperty.Border_right_style:
				case eCSSProperty.Border_top_style:
					{
						switch (aProperty)
						{
							case eCSSProperty.Border_top_style:
								cssValue = m_pMargin.m_rcBorderStyle.m_vTop;
								break;
							case eCSSProperty.Border_right_style:
								cssValue = m_pMargin.m_rcBorderStyle.m_vRight;
								break;
							case eCSSProperty.Border_bottom_style:
								cssValue = m_pMargin.m_rcBorderStyle.m_vBottom;
								break;
							case eCSSProperty.Border_left_style:
								cssValue = m_pMargin.m_rcBorderStyle.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.border_radius_topLeft:
				case eCSSProperty.border_radius_topRight:
				case eCSSProperty.border_radius_bottomLeft:
				case eCSSProperty.border_radius_bottomRight:
					{
						switch (aProperty)
						{
							case eCSSProperty.border_radius_topLeft:
								cssValue = m_pMargin.m_rcBorderRadius.m_vTop;
								break;
							case eCSSProperty.border_radius_topRight:
								cssValue = m_pMargin.m_rcBorderRadius.m_vRight;
								break;
							case eCSSProperty.border_radius_bottomRight:
								cssValue = m_pMargin.m_rcBorderRadius.m_vBottom;
								break;
							case eCSSProperty.border_radius_bottomLeft:
								cssValue = m_pMargin.m_rcBorderRadius.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.outline_radius_topLeft:
				case eCSSProperty.outline_radius_topRight:
				case eCSSProperty.outline_radius_bottomLeft:
				case eCSSProperty.outline_radius_bottomRight:
					{
						switch (aProperty)
						{
							case eCSSProperty.outline_radius_topLeft:
								cssValue = m_pMargin.m_rcOutlineRadius.m_vTop;
								break;
							case eCSSProperty.outline_radius_topRight:
								cssValue = m_pMargin.m_rcOutlineRadius.m_vRight;
								break;
							case eCSSProperty.outline_radius_bottomRight:
								cssValue = m_pMargin.m_rcOutlineRadius.m_vBottom;
								break;
							case eCSSProperty.outline_radius_bottomLeft:
								cssValue = m_pMargin.m_rcOutlineRadius.m_vLeft;
								break;
						}
					}
					break;
				case eCSSProperty.Float_edge:
				case eCSSProperty.Outline_color:
				case eCSSProperty.Outline_style:
				case eCSSProperty.Outline_width:
					{
						switch (aProperty)
						{
							case eCSSProperty.Outline_width:
								cssValue = m_pMargin.m_vOutlineWidth;
								break;
							case eCSSProperty.Outline_color:
								cssValue = m_pMargin.m_vOutlineColor;
								break;
							case eCSSProperty.Outline_style:
								cssValue = m_pMargin.m_vOutlineStyle;
								break;
							case eCSSProperty.Float_edge:
								cssValue = m_pMargin.m_vFloatEdge;
								break;
						}
					}
					break;
				case eCSSProperty.Box_sizing:
				case eCSSProperty.Height:
				case eCSSProperty.Max_height:
				case eCSSProperty.Max_width:
				case eCSSProperty.Min_height:
				case eCSSProperty.Min_width:
				case eCSSProperty.Position:
				case eCSSProperty.Width:
				case eCSSProperty.Z_index:

					{
						switch (aProperty)
						{
							case eCSSProperty.Box_sizing:
								cssValue = m_pPosition.m_vBoxSizing;
								break;
							case eCSSProperty.Height:
								cssValue = m_pPosition.m_vHeight;
								break;
							case eCSSProperty.Position:
								cssValue = m_pPosition.m_vPosition;
								break;
							case eCSSProperty.Width:
								cssValue = m_pPosition.m_vWidth;
								break;
							case eCSSProperty.Min_width:
								cssValue = m_pPosition.m_vMinWidth;
								break;
							case eCSSProperty.Max_width:
								cssValue = m_pPosition.m_vMaxWidth;
								break;
							case eCSSProperty.Min_height:
								cssValue = m_pPosition.m_vMinHeight;
								break;
							case eCSSProperty.Max_height:
								cssValue = m_pPosition.m_vMaxHeight;
								break;
							case eCSSProperty.Z_index:
								cssValue = m_pPosition.m_vZIndex;
								break;
						}
					}
					break;
				case eCSSProperty.Bottom:
				case eCSSProperty.Left:
				case eCSSProperty.Right:
				case eCSSProperty.Top:
					{
						switch (aProperty)
						{
							case eCSSProperty.Top:
								cssValue = m_pPosition.m_rcOffset.m_vTop;
								break;
							case eCSSProperty.Right:
								cssValue = m_pPosition.m_rcOffset.m_vRight;
								break;
							case eCSSProperty.Bottom:
								cssValue = m_pPosition.m_rcOffset.m_vBottom;
								break;
							case eCSSProperty.Left:
								cssValue = m_pPosition.m_rcOffset.m_vLeft;
								break;

						}
					}
					break;
				case eCSSProperty.List_style_image:
				case eCSSProperty.List_style_position:
				case eCSSProperty.List_style_type:
					{
						switch (aProperty)
						{
							case eCSSProperty.List_style_type:
								cssValue = m_pList.m_vType;
								break;
							case eCSSProperty.List_style_image:
								cssValue = m_pList.m_vImage;
								break;
							case eCSSProperty.List_style_position:
								cssValue = m_pList.m_vPosition;
								break;
						}
					}
					break;
				case eCSSProperty.Border_collapse:
				case eCSSProperty.Border_x_spacing:
				case eCSSProperty.Border_y_spacing:
				case eCSSProperty.Caption_side:
				case eCSSProperty.Empty_cells:
				case eCSSProperty.Table_layout:
					{
						switch (aProperty)
						{
							case eCSSProperty.Border_collapse:
								cssValue = m_pTable.m_vBorderCollapse;
								break;
							case eCSSProperty.Border_x_spacing:
								cssValue = m_pTable.m_vBorderSpacingX;
								break;
							case eCSSProperty.Border_y_spacing:
								cssValue = m_pTable.m_vBorderSpacingY;
								break;
							case eCSSProperty.Caption_side:
								cssValue = m_pTable.m_vCaptionSide;
								break;
							case eCSSProperty.Empty_cells:
								cssValue = m_pTable.m_vEmptyCells;
								break;
							case eCSSProperty.Table_layout:
								cssValue = m_pTable.m_vLayout;
								break;
						}
					}
					break;
				case eCSSProperty.Orphans:
				case eCSSProperty.Page:
				case eCSSProperty.Page_break_after:
				case eCSSProperty.Page_break_before:
				case eCSSProperty.Page_break_inside:
				case eCSSProperty.Widows:
					{
						switch (aProperty)
						{
							case eCSSProperty.Orphans:
								cssValue = m_pBreaks.m_vOrphans;
								break;
							case eCSSProperty.Widows:
								cssValue = m_pBreaks.m_vWidows;
								break;
							case eCSSProperty.Page:
								cssValue = m_pBreaks.m_vPage;
								break;
							case eCSSProperty.Page_break_after:
								cssValue = m_pBreaks.m_vPageBreakAfter;
								break;
							case eCSSProperty.Page_break_before:
								cssValue = m_pBreaks.m_vPageBreakBefore;
								break;
							case eCSSProperty.Page_break_inside:
								cssValue = m_pBreaks.m_vPageBreakInside;
								break;
						}
					}
					break;
				case eCSSProperty.Marks:
				case eCSSProperty.Size_height:
				case eCSSProperty.Size_width:
					{
						switch (aProperty)
						{
							case eCSSProperty.Marks:
								cssValue = m_pPage.m_vMarks;
								break;
							case eCSSProperty.Size_width:
								cssValue = m_pPage.m_vSizeWidth;
								break;
							case eCSSProperty.Size_height:
								cssValue = m_pPage.m_vSizeHeight;
								break;
						}
					}
					break;
				case eCSSProperty.Content:
				case eCSSProperty.Counter_increment:
				case eCSSProperty.Counter_reset:
				case eCSSProperty.Marker_offset:
				case eCSSProperty.Quotes_close:
				case eCSSProperty.Quotes_open:
					{
						switch (aProperty)
						{
							case eCSSProperty.Content:
								// Returns just the first content value, even when m_oNext links
								// further values.
								cssValue = m_pContent.m_vlContent.m_vValue;
								break;
							case eCSSProperty.Counter_increment:
								cssValue = m_pContent.m_cdCounterIncrement.m_vCounter;
								break;
							case eCSSProperty.Counter_reset:
								cssValue = m_pContent.m_cdCounterReset.m_vCounter;
								break;
							case eCSSProperty.Marker_offset:
								cssValue = m_pContent.m_vMarkerOffset;
								break;
							case eCSSProperty.Quotes_open:
								// Open and close quotes come from the first pair only; later pairs
								// are reachable only through the Quotes shorthand.
								cssValue = m_pContent.m_Quotes.m_vOpen;
								break;
							case eCSSProperty.Quotes_close:
								cssValue = m_pContent.m_Quotes.m_vClose;
								break;
						}
					}
					break;
				case eCSSProperty.Behavior:
				case eCSSProperty.Key_equivalent:
				case eCSSProperty.Resizer:
				case eCSSProperty.User_focus:
				case eCSSProperty.User_input:
				case eCSSProperty.User_modify:
				case eCSSProperty.User_select:
					{
						switch (aProperty)
						{
							case eCSSProperty.User_input:
								cssValue = m_pUserInterface.m_vUserInput;
								break;
							case eCSSProperty.User_modify:
								cssValue = m_pUserInterface.m_vUserModify;
								break;
							case eCSSProperty.User_select:
								cssValue = m_pUserInterface.m_vUserSelect;
								break;
							case eCSSProperty.Key_equivalent:
								// Head value only, as with the other value lists.
								cssValue = m_pUserInterface.m_vlKeyEquivalent.m_vValue;
								break;
							case eCSSProperty.User_focus:
								cssValue = m_pUserInterface.m_vUserFocus;
								break;
							case eCSSProperty.Resizer:
								cssValue = m_pUserInterface.m_vResizer;
								break;
							case eCSSProperty.Behavior:
								cssValue = m_pUserInterface.m_vBehavior;
								break;
						}
					}
					break;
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
					{
						switch (aProperty)
						{
							case eCSSProperty.Azimuth:
								cssValue = m_pAural.m_vAzimuth;
								break;
							case eCSSProperty.Cue_after:
								cssValue = m_pAural.m_vCueAfter;
								break;
							case eCSSProperty.Cue_before:
								cssValue = m_pAural.m_vCueBefore;
								break;
							case eCSSProperty.Elevation:
								cssValue = m_pAural.m_vElevation;
								break;
							case eCSSProperty.Pause_after:
								cssValue = m_pAural.m_vPauseAfter;
								break;
							case eCSSProperty.Pause_before:
								cssValue = m_pAural.m_vPauseBefore;
								break;
							case eCSSProperty.Pitch:
								cssValue = m_pAural.m_vPitch;
								break;
							case eCSSProperty.Pitch_range:
								cssValue = m_pAural.m_vPitchRange;
								break;
							case eCSSProperty.Play_during:
								cssValue = m_pAural.m_vPlayDuring;
								break;
							case eCSSProperty.Play_during_flags:
								cssValue = m_pAural.m_vPlayDuringFlags;
								break;
							case eCSSProperty.Richness:
								cssValue = m_pAural.m_vRichness;
								break;
							case eCSSProperty.Speak:
								cssValue = m_pAural.m_vSpeak;
								break;
							case eCSSProperty.Speak_header:
								cssValue = m_pAural.m_vSpeakHeader;
								break;
							case eCSSProperty.Speak_numeral:
								cssValue = m_pAural.m_vSpeakNumeral;
								break;
							case eCSSProperty.Speak_punctuation:
								cssValue = m_pAural.m_vSpeakPunctuation;
								break;
							case eCSSProperty.Speech_rate:
								cssValue = m_pAural.m_vSpeechRate;
								break;
							case eCSSProperty.Stress:
								cssValue = m_pAural.m_vStress;
								break;
							case eCSSProperty.Voice_family:
								cssValue = m_pAural.m_vVoiceFamily;
								break;
							case eCSSProperty.Volume:
								cssValue = m_pAural.m_vVolume;
								break;
						}
					}
					break;
				case eCSSProperty.Ddo_line_color:
				case eCSSProperty.Ddo_line_weight:
				case eCSSProperty.Ddo_line_style:
				case eCSSProperty.Ddo_multi_line:
					{
						switch (aProperty)
						{
							case eCSSProperty.Ddo_line_color:
								cssValue = m_pLine.m_vColor;
								break;
							case eCSSProperty.Ddo_line_weight:
								cssValue = m_pLine.m_vWeight;
								break;
							case eCSSProperty.Ddo_line_style:
								cssValue = m_pLine.m_vStyle;
								break;
							case eCSSProperty.Ddo_multi_line:
								cssValue = m_pLine.m_vMulti;
								break;
						}
					}
					break;
				case eCSSProperty.Ddo_can_grow:
				case eCSSProperty.Ddo_can_shrink:
				case eCSSProperty.Ddo_char_set:
					{
						switch (aProperty)
						{
							case eCSSProperty.Ddo_can_grow:
								cssValue = m_pMisc.m_vCanGrow;
								break;
							case eCSSProperty.Ddo_can_shrink:
								cssValue = m_pMisc.m_vCanShrink;
								break;
							case eCSSProperty.Ddo_char_set:
								cssValue = m_pMisc.m_vCharset;
								break;
						}
					}
					break;
				// Shorthand ids have no single stored value. Their text is produced by the string
				// GetValue overload, which builds them from longhands. outline_radius is not in
				// this list, so it reaches the default branch instead.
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
					// indentifies objects, not real values
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException2);
				// Every id not handled above, including Unknown and Count, is rejected here.
				default:
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException3);
			}
			return cssValue;
		}
		//-------------------------------------------
		private bool AppendValueToString(eCSSProperty aProperty, CSSValue aValue, ref System.Text.StringBuilder aResult)
		{
			// Returns false and leaves the builder untouched when the value is unset. The
			// shorthand builders use that result to decide whether to write a separating space.
			eCSSUnit eUnit = aValue.Unit;
			if (eCSSUnit.Null == eUnit)
				return false;

			// Relies on the declaration order of eCSSUnit, treating every unit from String through
			// Counters as string-backed. URL, Attr, Counter and Counters open a function name
			// here, and the closing parenthesis is added by the suffix switch below. For example,
			// a URL value a.png becomes url(a.png).
			if (eUnit >= eCSSUnit.String && eUnit <= eCSSUnit.Counters)
			{
				switch (eUnit)
				{
					case eCSSUnit.URL: aResult.Append("url("); break;
					case eCSSUnit.Attr: aResult.Append("attr("); break;
					case eCSSUnit.Counter: aResult.Append("counter("); break;
					case eCSSUnit.Counters: aResult.Append("counters("); break;
				}
				string s = aValue.GetStringValue();
				aResult.Append(s);
			}
			else if (eCSSUnit.Integer == eUnit)
			{
				// Integer colors are written as a name when CSSProps.GetColorName finds one for
				// the integer, and as the plain decimal integer otherwise. Any other property with
				// an Integer unit is always written as the decimal number.
				switch (aProperty)
				{
					case eCSSProperty.Background_color:
					case eCSSProperty.Color:
						string colorName = "";
						if (CSSProps.GetColorName(aValue.GetIntValue(), ref colorName))
							aResult.Append(colorName);
						else
							aResult.Append(aValue.GetIntValue().ToString());
						break;
					default:
						aResult.Append(aValue.GetIntValue().ToString());
						break;
				}
			}
			else if (eCSSUnit.Enumerated == eUnit)
			{
				// text-decoration is stored as a bit set rather than as a single keyword, so it
				// needs its own expansion loop.
				if (eCSSProperty.Text_decoration == aProperty)
				{
					int iValue = aValue.GetIntValue();
					// Zero has no bits set, so the else branch looks it up as a value of its own.
					// Otherwise bits 1, 2, 4 and 8 are tested in ascending order, and each set bit
					// is looked up and written, followed by a space while bits remain. For iValue
					// 5: bit 1 is written with a space (4 remains), bit 2 is skipped, and bit 4 is
					// written with nothing after it.
					if (iValue != 0)
					{
						int i = 1;
						for (; i <= 8; i = i << 1)
						{
							if ((i & iValue) == i)
							{
								aResult.Append(CSSProps.LookupPropertyValue(aProperty, i));
								iValue = iValue & ~i;
								if (iValue != 0)
									aResult.Append(' ');
							}
						}
					}
					else
						aResult.Append(CSSProps.LookupPropertyValue(aProperty, 0));
				}
				else
				{
					// Every other enumerated value maps one integer to one keyword through
					// CSSProps.LookupPropertyValue for this property.
					string s = CSSProps.LookupPropertyValue(aProperty, aValue.GetIntValue());
					aResult.Append(s);
				}
			}
			else if (aValue.IsColorUnit())
			{
				// Color units carry their own text form and are written exactly as returned by
				// GetStringValue.
				aResult.Append(aValue.GetStringValue());
			}
			else if (eCSSUnit.Percent == eUnit)
				aResult.Append((aValue.GetPercentValue() * 100.0f).ToString(CultureInfo.InvariantCulture));
			else if (eUnit >= eCSSUnit.Number)
				aResult.Append(aValue.GetFloatValue().ToString(CultureInfo.InvariantCulture));

			// Percentages are stored as fractions, so 0.5 is written as 50 and gets its % sign
			// here. Plain numbers and lengths use the invariant culture, so the decimal separator
			// is always a period. This switch then adds the unit suffix (12 with Point becomes
			// 12pt) or the keyword for Auto, Inherit, None and Normal. Units not listed, such as
			// Integer, Enumerated and String, get no suffix.
			switch (eUnit)
			{
				case eCSSUnit.Auto: aResult.Append("auto"); break;
				case eCSSUnit.Inherit: aResult.Append("inherit"); break;
				case eCSSUnit.None: aResult.Append("none"); break;
				case eCSSUnit.Normal: aResult.Append("normal"); break;

				case eCSSUnit.URL:
				case eCSSUnit.Attr:
				case eCSSUnit.Counter:
				case eCSSUnit.Counters:
					aResult.Append(')'); break;

				case eCSSUnit.Percent: aResult.Append("%"); break;
				case eCSSUnit.Inch: aResult.Append("in"); break;
				case eCSSUnit.Foot: aResult.Append("ft"); break;
				case eCSSUnit.Mile: aResult.Append("mi"); break;
				case eCSSUnit.Millimeter: aResult.Append("mm"); break;
				case eCSSUnit.Centimeter: aResult.Append("cm"); break;
				case eCSSUnit.Meter: aResult.Append("m"); break;
				case eCSSUnit.Kilometer: aResult.Append("km"); break;
				case eCSSUnit.Point: aResult.Append("pt"); break;
				case eCSSUnit.Pica: aResult.Append("pc"); break;
				case eCSSUnit.Didot: aResult.Append("dt"); break;
				case eCSSUnit.Cicero: aResult.Append("cc"); break;
				case eCSSUnit.EM: aResult.Append("em"); break;
				case eCSSUnit.EN: aResult.Append("en"); break;
				case eCSSUnit.XHeight: aResult.Append("ex"); break;
				case eCSSUnit.CapHeight: aResult.Append("cap"); break;
				case eCSSUnit.Char: aResult.Append("ch"); break;
				case eCSSUnit.Pixel: aResult.Append("px"); break;
				case eCSSUnit.Degree: aResult.Append("deg"); break;
				case eCSSUnit.Grad: aResult.Append("grad"); break;
				case eCSSUnit.Radian: aResult.Append("rad"); break;
				case eCSSUnit.Hertz: aResult.Append("Hz"); break;
				case eCSSUnit.Kilohertz: aResult.Append("kHz"); break;
				case eCSSUnit.Seconds: aResult.Append("s"); break;
				case eCSSUnit.Milliseconds: aResult.Append("ms"); break;
			}

			return true;
		}
		//-------------------------------------------
		private bool AppendValueToString(eCSSProperty aProperty, ref System.Text.StringBuilder aResult)
		{
			// Reads the stored longhand through GetValue, so it throws for any id GetValue
			// rejects. The builders in the string GetValue pass only longhand ids here.
			CSSValue aValue = GetValue(aProperty);
			return AppendValueToString(aProperty, aValue, ref aResult);
		}
		//-------------------------------------------
		/// <summary>
		/// Get the value represented by a given property in CSS syntax.
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="sValue"></param>
		public void GetValue(eCSSProperty aProperty, ref string sValue)
		{
			// An important value replaces the whole result. The important declaration serializes
			// the property itself, and none of this declaration's normal values are mixed in.
			bool bIsImportant = false;
			GetValueIsImportant(aProperty, ref bIsImportant);
			if (bIsImportant)
			{
				m_pImportant.GetValue(aProperty, ref sValue);
				return;
			}

			// On the normal path, every builder below appends to this one builder, and sValue is
			// assigned only once, after the switch.
			System.Text.StringBuilder aResult = new System.Text.StringBuilder(20);

			switch (aProperty)
			{
				// Background writes color, image, repeat and attachment, each followed by a space
				// when present. Position is added only when both its x and y parts are set, as x
				// then y.
				case eCSSProperty.Background:
					{
						if (AppendValueToString(eCSSProperty.Background_color, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Background_image, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Background_repeat, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Background_attachment, ref aResult))
							aResult.Append(' ');
						if (eCSSUnit.Null != m_pColor.m_vBackPositionX.Unit
							&& eCSSUnit.Null != m_pColor.m_vBackPositionY.Unit)
						{
							AppendValueToString(eCSSProperty.Background_x_position, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Background_y_position, ref aResult);
						}
					}
					break;
				// The Border shorthand is built from the top side alone. The right, bottom and
				// left sides are not read here, even if they differ.
				case eCSSProperty.Border:
					{
						if (AppendValueToString(eCSSProperty.Border_top_width, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Border_top_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Border_top_color, ref aResult);
					}
					break;
				case eCSSProperty.Border_spacing:
					{
						// The y spacing is written only after an x spacing. A declaration with
						// only a y spacing produces an empty string.
						if (AppendValueToString(eCSSProperty.Border_x_spacing, ref aResult))
						{
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_y_spacing, ref aResult);
						}
					}
					break;
				case eCSSProperty.Clip:
					{
						// Clip is written only when all four sides are set, as rect(top right
						// bottom left). HasRect makes this all-or-nothing.
						if (HasRect(m_pDisplay.m_rcClip))
						{
							aResult.Append("rect(");
							AppendValueToString(eCSSProperty.Clip_top, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Clip_right, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Clip_bottom, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Clip_left, ref aResult);
							aResult.Append(")");
						}
					}
					break;
				case eCSSProperty.Cue:
					{
						// Cue needs both parts. It writes the after value first, then the before
						// value.
						if (eCSSUnit.Null != m_pAural.m_vCueAfter.Unit
							&& eCSSUnit.Null != m_pAural.m_vCueBefore.Unit)
						{
							AppendValueToString(eCSSProperty.Cue_after, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Cue_before, ref aResult);
						}
					}
					break;
				case eCSSProperty.Cursor:
					{
						// Walks the cursor chain, writing each value with one space between
						// neighbours. The head is always visited; if it is unset it adds nothing,
						// leaving an empty result for a single unset cursor.
						CSSValueList pNext = m_pColor.m_vlCursor;
						bool listValid = true;
						do
						{
							AppendValueToString(eCSSProperty.Cursor, pNext.m_vValue, ref aResult);
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSValueList)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;

				case eCSSProperty.Font:
					{
						// Font is built only when a size exists. Style, variant, weight and
						// vertical each add a trailing space when present. Then come the size,
						// /line-height if set, a space and the family. For example, italic, 12pt,
						// a 14pt line height and family text Arial give italic 12pt/14pt Arial.
						// The size here uses the generic formatter, not the Font_size branch
						// below.
						if (eCSSUnit.Null != m_pFont.m_vSize.Unit)
						{
							if (AppendValueToString(eCSSProperty.Font_style, ref aResult))
								aResult.Append(' ');
							if (AppendValueToString(eCSSProperty.Font_variant, ref aResult))
								aResult.Append(' ');
							if (AppendValueToString(eCSSProperty.Font_weight, ref aResult))
								aResult.Append(' ');
							if (AppendValueToString(eCSSProperty.Ddo_font_vertical, ref aResult))
								aResult.Append(' ');
							AppendValueToString(eCSSProperty.Font_size, ref aResult);
							if (eCSSUnit.Null != m_pText.m_vLineHeight.Unit)
							{
								aResult.Append('/');
								AppendValueToString(eCSSProperty.Line_height, ref aResult);
							}
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Font_family, ref aResult);
						}
					}
					break;

				// list-style parts are written as type, then position, then image, with a space
				// after each present part except the image.
				case eCSSProperty.List_style:
					{
						if (AppendValueToString(eCSSProperty.List_style_type, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.List_style_position, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.List_style_image, ref aResult);
					}
					break;
				case eCSSProperty.Margin:
					{
						// Margin is written only when all four sides are set, in top, right,
						// bottom, left order. Otherwise the result is empty.
						if (HasRect(m_pMargin.m_rcMargin))
						{
							AppendValueToString(eCSSProperty.Margin_top, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Margin_right, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Margin_bottom, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Margin_left, ref aResult);
						}
					}
					break;

				case eCSSProperty.Outline:
					{
						// Outline writes color, style and width in that order, each present part
						// except the width followed by a space.
						if (AppendValueToString(eCSSProperty.Outline_color, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Outline_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Outline_width, ref aResult);
					}
					break;
				case eCSSProperty.Padding:
					{
						// Padding uses the same all-four-sides rule and the same top, right,
						// bottom, left order as Margin.
						if (HasRect(m_pMargin.m_rcPadding))
						{
							AppendValueToString(eCSSProperty.Padding_top, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Padding_right, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Padding_bottom, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Padding_left, ref aResult);
						}
					}
					break;
				case eCSSProperty.Pause:
					{
						// Pause needs both parts and writes the after value before the before
						// value.
						if (eCSSUnit.Null != m_pAural.m_vPauseAfter.Unit
							&& eCSSUnit.Null != m_pAural.m_vPauseBefore.Unit)
						{
							AppendValueToString(eCSSProperty.Pause_after, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Pause_before, ref aResult);
						}
					}
					break;
				case eCSSProperty.Size:
					{
						// Size needs both width and height and writes width first.
						if (eCSSUnit.Null != m_pPage.m_vSizeWidth.Unit
							&& eCSSUnit.Null != m_pPage.m_vSizeHeight.Unit)
						{
							AppendValueToString(eCSSProperty.Size_width, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Size_height, ref aResult);
						}
					}
					break;
				case eCSSProperty.Text_shadow:
					{
						// A length x offset marks a real shadow. It is written only if color,
						// radius and both offsets of the first node are set, and then every node
						// in the chain is written as color, x, y and radius. Any other x offset
						// unit, such as a keyword, is written alone through the else branch.
						if (m_pText.m_pTextShadow.m_vXOffset.IsLengthUnit())
						{
							CSSShadow pShadow = m_pText.m_pTextShadow;
							if (eCSSUnit.Null != pShadow.m_vColor.Unit
								&& eCSSUnit.Null != pShadow.m_vRadius.Unit
								&& eCSSUnit.Null != pShadow.m_vXOffset.Unit
								&& eCSSUnit.Null != pShadow.m_vYOffset.Unit)
							{
								bool listValid = true;
								while (listValid)
								{
									if (AppendValueToString(eCSSProperty.Text_shadow_color, pShadow.m_vColor, ref aResult))
										aResult.Append(' ');
									// The y offset is written only when the x offset was written,
									// so a shadow node never shows a lone y value.
									if (AppendValueToString(eCSSProperty.Text_shadow_x, pShadow.m_vXOffset, ref aResult))
									{
										aResult.Append(' ');
										AppendValueToString(eCSSProperty.Text_shadow_y, pShadow.m_vYOffset, ref aResult);
										aResult.Append(' ');
									}
									if (AppendValueToString(eCSSProperty.Text_shadow_radius, pShadow.m_vRadius, ref aResult))
										aResult.Append(' ');
									// Advances to the next shadow. The m_oNext link is expected to
									// hold a CSSShadow; the cast throws InvalidCastException for
									// anything else.
									if (pShadow.m_oNext == null)
										listValid = false;
									else
										pShadow = (CSSShadow)pShadow.m_oNext;
								}
							}
						}
						else
							AppendValueToString(eCSSProperty.Text_shadow_x, ref aResult);
					}
					break;
				case eCSSProperty.Play_during:
					{
						// Play-during flags are added only after a play-during value. Flags
						// without a value produce nothing.
						if (eCSSUnit.Null != m_pAural.m_vPlayDuring.Unit)
						{
							AppendValueToString(eCSSProperty.Play_during, ref aResult);
							if (eCSSUnit.Null != m_pAural.m_vPlayDuringFlags.Unit)
							{
								aResult.Append(' ');
								AppendValueToString(eCSSProperty.Play_during_flags, ref aResult);
							}
						}
					}
					break;
				case eCSSProperty.Quotes:
					{
						// Each quote node writes its open and close values separated by a space,
						// and nodes are joined by a space. For example, two pairs give open1
						// close1 open2 close2.
						CSSQuotes pNext = m_pContent.m_Quotes;
						bool listValid = true;
						do
						{
							AppendValueToString(eCSSProperty.Quotes_open, pNext.m_vOpen, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Quotes_close, pNext.m_vClose, ref aResult);
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSQuotes)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;
				case eCSSProperty.Background_position:
					{
						// background-position on its own follows the same both-or-nothing rule as
						// the position part of Background.
						if (eCSSUnit.Null != m_pColor.m_vBackPositionX.Unit
							&& eCSSUnit.Null != m_pColor.m_vBackPositionY.Unit)
						{
							AppendValueToString(eCSSProperty.Background_x_position, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Background_y_position, ref aResult);
						}
					}
					break;
				case eCSSProperty.Border_top:
					{
						// Each of the four border-side shorthands writes width, style and color
						// for its side, with a space after each present part except the color.
						if (AppendValueToString(eCSSProperty.Border_top_width, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Border_top_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Border_top_color, ref aResult);
					}
					break;

				case eCSSProperty.Border_right:
					{
						if (AppendValueToString(eCSSProperty.Border_right_width, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Border_right_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Border_right_color, ref aResult);
					}
					break;

				case eCSSProperty.Border_bottom:
					{
						if (AppendValueToString(eCSSProperty.Border_bottom_width, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Border_bottom_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Border_bottom_color, ref aResult);
					}
					break;
				case eCSSProperty.Border_left:
					{
						if (AppendValueToString(eCSSProperty.Border_left_width, ref aResult))
							aResult.Append(' ');
						if (AppendValueToString(eCSSProperty.Border_left_style, ref aResult))
							aResult.Append(' ');
						AppendValueToString(eCSSProperty.Border_left_color, ref aResult);
					}
					break;
				case eCSSProperty.Border_color:
					{
						// Border color needs all four sides and writes them in top, right, bottom,
						// left order.
						if (HasRect(m_pMargin.m_rcBorderColor))
						{
							AppendValueToString(eCSSProperty.Border_top_color, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_right_color, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_bottom_color, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_left_color, ref aResult);
						}
					}
					break;
				case eCSSProperty.Border_style:
					{
						// Border style uses the same all-four-sides rule and order as border
						// color.
						if (HasRect(m_pMargin.m_rcBorderStyle))
						{
							AppendValueToString(eCSSProperty.Border_top_style, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_right_style, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_bottom_style, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_left_style, ref aResult);
						}
					}
					break;
				case eCSSProperty.border_radius:
					{
						// Radii are written only when all four corners are set, read clockwise as
						// topLeft, topRight, bottomRight, bottomLeft from the m_vTop, m_vRight,
						// m_vBottom and m_vLeft slots.
						if (HasRect(m_pMargin.m_rcBorderRadius))
						{
							AppendValueToString(eCSSProperty.border_radius_topLeft, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.border_radius_topRight, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.border_radius_bottomRight, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.border_radius_bottomLeft, ref aResult);
						}
					}
					break;
				case eCSSProperty.outline_radius:
					{
						// Outline radii follow the same all-four-corners rule and clockwise order
						// as border_radius.
						if (HasRect(m_pMargin.m_rcOutlineRadius))
						{
							AppendValueToString(eCSSProperty.outline_radius_topLeft, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.outline_radius_topRight, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.outline_radius_bottomRight, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.outline_radius_bottomLeft, ref aResult);
						}
					}
					break;
				case eCSSProperty.Border_width:
					{
						// Border width uses the same all-four-sides rule and top, right, bottom,
						// left order.
						if (HasRect(m_pMargin.m_rcBorderWidth))
						{
							AppendValueToString(eCSSProperty.Border_top_width, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_right_width, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_bottom_width, ref aResult);
							aResult.Append(' ');
							AppendValueToString(eCSSProperty.Border_left_width, ref aResult);
						}
					}
					break;
				case eCSSProperty.Content:
					{
						// Content is written as its full value chain, space-separated, in list
						// order.
						CSSValueList pNext = m_pContent.m_vlContent;
						bool listValid = true;
						do
						{
							AppendValueToString(eCSSProperty.Content, pNext.m_vValue, ref aResult);
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSValueList)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;
				case eCSSProperty.Counter_increment:
					{
						// Each counter node writes its name and, only if the name was written, its
						// value after a space. Nodes are joined by spaces. For example, c1 with
						// value 2 followed by c2 with no value gives c1 2 c2.
						CSSCounterData pNext = m_pContent.m_cdCounterIncrement;
						pNext.m_vValue = m_pContent.m_cdCounterIncrement.m_vValue;
						bool listValid = true;
						do
						{
							if (AppendValueToString(eCSSProperty.Counter_increment, pNext.m_vCounter, ref aResult))
							{
								if (eCSSUnit.Null != pNext.m_vValue.Unit)
								{
									aResult.Append(' ');
									AppendValueToString(eCSSProperty.Counter_increment, pNext.m_vValue, ref aResult);
								}
							}
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSCounterData)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;
				case eCSSProperty.Counter_reset:
					{
						// Counter reset is serialized node by node exactly like counter increment
						// above.
						CSSCounterData pNext = m_pContent.m_cdCounterReset;
						pNext.m_vValue = m_pContent.m_cdCounterReset.m_vValue;
						bool listValid = true;
						do
						{
							if (AppendValueToString(eCSSProperty.Counter_reset, pNext.m_vCounter, ref aResult))
							{
								if (eCSSUnit.Null != pNext.m_vValue.Unit)
								{
									aResult.Append(' ');
									AppendValueToString(eCSSProperty.Counter_reset, pNext.m_vValue, ref aResult);
								}
							}
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSCounterData)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;
				case eCSSProperty.Key_equivalent:
					{
						// Key equivalents are written as a space-separated chain, in the same way
						// as Cursor and Content.
						CSSValueList pNext = m_pUserInterface.m_vlKeyEquivalent;
						bool listValid = true;
						do
						{
							AppendValueToString(eCSSProperty.Key_equivalent, pNext.m_vValue, ref aResult);
							if (pNext.m_oNext == null)
								listValid = false;
							else
								pNext = (CSSValueList)pNext.m_oNext;
							if (listValid)
								aResult.Append(' ');
						}
						while (listValid);
					}
					break;
				// Font_size has its own formatter instead of the generic one. Numbers use en-US
				// formatting, and only in, cm, mm, pt, %, em, px, ex and enumerated sizes produce
				// text. Any other unit, including Null, leaves the result empty.
				case eCSSProperty.Font_size:
					{
						string str = null;
						NumberFormatInfo format = (new CultureInfo("en-US", false)).NumberFormat;
						// The float text is computed up front for every unit. For Percent it is
						// replaced by the fraction times 100, so 1.5 becomes 150 and then 150%.
						str = m_pFont.m_vSize.GetFloatValue().ToString(format);
						if (m_pFont.m_vSize.Unit == eCSSUnit.Percent)
							str = (m_pFont.m_vSize.GetPercentValue() * 100.0f).ToString(format);
						format = null;
						switch (m_pFont.m_vSize.Unit)
						{
							case eCSSUnit.Enumerated:
								// Enumerated sizes map 0 to xx-small through 6 to xx-large, with 7
								// for larger and 8 for smaller. Any other integer writes nothing.
								switch (m_pFont.m_vSize.GetIntValue())
								{
									case 4:
										aResult.Append("large");
										break;
									case 7:
										aResult.Append("larger");
										break;
									case 3:
										aResult.Append("medium");
										break;
									case 2:
										aResult.Append("small");
										break;
									case 8:
										aResult.Append("smaller");
										break;
									case 5:
										aResult.Append("x-large");
										break;
									case 1:
										aResult.Append("x-small");
										break;
									case 6:
										aResult.Append("xx-large");
										break;
									case 0:
										aResult.Append("xx-small");
										break;
								}
								break;
							case eCSSUnit.Inch:
								aResult.Append(str);
								aResult.Append("in");
								break;
							case eCSSUnit.Centimeter:
								aResult.Append(str);
								aResult.Append("cm");
								break;
							case eCSSUnit.Millimeter:
								aResult.Append(str);
								aResult.Append("mm");
								break;
							case eCSSUnit.Point:
								aResult.Append(str);
								aResult.Append("pt");
								break;
							case eCSSUnit.Percent:
								aResult.Append(str);
								aResult.Append("%");
								break;
							case eCSSUnit.EM:
								aResult.Append(str);
								aResult.Append("em");
								break;
							case eCSSUnit.Pixel:
								aResult.Append(str);
								aResult.Append("px");
								break;
							case eCSSUnit.XHeight:
								aResult.Append(str);
								aResult.Append("ex");
								break;
						}
						str = null;
					}
					break;

				default:
					{
						// Every other property is serialized as its single stored value. Ids that
						// the numeric GetValue rejects, such as Unknown or
						// outline_radius_topLeft's sibling shorthand ids outside its list, throw
						// there.
						AppendValueToString(aProperty, ref aResult);
					}
					break;
			}
			sValue = aResult.ToString();
		}
		//-------------------------------------------
		/// <summary>
		/// Returns a reference to the important part of the declaration. Returns null if none.
		/// </summary>
		/// <param name="pResult"></param>
		public void GetImportantValues(ref CSSDeclaration pResult)
		{
			// Hands back the important declaration object itself rather than a copy, so changes
			// made through pResult affect what this declaration serializes.
			if (m_pImportant != null)
				pResult = m_pImportant;
			else
				pResult = null;
		}
		//-------------------------------------------
		/// <summary>
		/// Returns true if the property has a specific value affected by an "important" flags.
		/// </summary>
		/// <param name="aProperty"></param>
		/// <param name="bImportant"></param>
		public void GetValueIsImportant(eCSSProperty aProperty, ref bool bImportant)
		{
			// The important flag is per value. It is true only when the important declaration
			// exists and holds a non-Null value for the property, and false when that declaration
			// is absent or holds nothing for it.
			if (m_pImportant != null)
			{
				if (eCSSUnit.Null != m_pImportant.GetValue(aProperty).Unit)
					bImportant = true;
				else
					bImportant = false;
			}
			else
				bImportant = false;
		}


		public void GetValueIsImportant(string aProperty, ref bool aIsImportant)
		{
			// Resolves the CSS name to an id through CSSProps.LookupProperty, then applies the
			// same rule as the enum overload.
			eCSSProperty eProperty = CSSProps.LookupProperty(aProperty);
			GetValueIsImportant(eProperty, ref aIsImportant);
		}

		/// <summary>
		/// Count includes entries for unknown properties, because they share the order list with
		/// known ones.
		/// </summary>
		public int Count()
		{
			return (m_alOrder != null ? m_alOrder.Count : 0);
		}
		/// <summary>
		/// Entries for unknown properties come back as negative numbers cast to eCSSProperty rather
		/// than named members. nIndex must be in the range 0 to Count()-1, or the ArrayList indexer
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public eCSSProperty GetProperty(int nIndex)
		{
			return (eCSSProperty)m_alOrder[nIndex];
		}
		/// <summary>
		/// Builds name: value pairs in order-list order and joins them with "; ", with no trailing
		/// separator. For example: color: red; width: 10px; foo: bar.
		/// </summary>
		public override string ToString()
		{
			if (m_alOrder == null)
				return string.Empty;

			int nCnt = m_alOrder.Count;
			var sList = new List<string>(nCnt);
			for (int i = 0; i < nCnt; i++)
			{
				int nType = (int)m_alOrder[i];
				if (nType < 0)
				{
					// A negative id resolves through the unknown table and is written verbatim
					// from the stored name and value text.
					UnknownProp unkProp = (UnknownProp)(m_unknownPropTable[nType]);
					sList.Add(unkProp.sPropName + ": " + unkProp.sPropValue);
				}
				else
				{
					eCSSProperty eProp = (eCSSProperty)nType;
					// Only ids above Unknown are serialized. Values that come out empty are
					// dropped, so unset or Null-stored properties leave no bare name: fragment.
					if (eProp > eCSSProperty.Unknown)
					{
						string sPropValue = "";
						GetValue(eProp, ref sPropValue);
						if (sPropValue != "")
						{
							GetValue(eProp, ref sPropValue);
							// The property name comes from CSSProps.GetStringValue, so the text
							// written depends on that table, not on the enum member's name.
							sList.Add(CSSProps.GetStringValue(eProp) + ": " + sPropValue);
						}
					}
				}
			}

			return string.Join("; ", sList.ToArray());
		}
		/// <summary>
		/// Builds a fresh declaration, which runs the usual constructor setup, then replaces each
		/// value group with one built by that group's copy constructor from this declaration's
		/// group.
		/// </summary>
		public void Clone(ref CSSDeclaration pClone)
		{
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
			// ArrayList.Clone gives the clone its own list of boxed ids, so later
			// AddPropertyToOrder or Remove calls on either declaration leave the other's order
			// unchanged.
			if (m_alOrder != null)
				pClone.m_alOrder = (ArrayList)m_alOrder.Clone();
			// Hashtable.Clone gives the clone its own table. Adding unknown properties to one
			// declaration does not add entries to the other.
			pClone.m_unknownPropTable = (Hashtable)m_unknownPropTable.Clone();
			// The important part is cloned recursively, straight into the clone's m_pImportant
			// field. When this declaration has none, the clone's field stays null.
			if (m_pImportant != null)
				m_pImportant.Clone(ref pClone.m_pImportant);
		}
		//-------------------------------------------Private methods
		/// <summary>
		/// Returns true if this one rect have all left,right,bottom and top member.
		/// </summary>
		/// <param name="theMember"></param>
		/// <returns></returns>
		private bool HasRect(CSSRect theMember)
		{
			// All four sides must be set. The four-side shorthands use this to write either all
			// sides or nothing, so a rectangle with a missing side is never written partially.
			return eCSSUnit.Null != theMember.m_vTop.Unit
				&& eCSSUnit.Null != theMember.m_vRight.Unit
				&& eCSSUnit.Null != theMember.m_vBottom.Unit
				&& eCSSUnit.Null != theMember.m_vLeft.Unit;
		}
	}
	//-------------------------------------------
}
