/*
 * Turns a page's ordered stream of canvas items into a flat list of PageObject text records whose
 * rectangles are in twips. BuildPageObjects walks the items in order: state items (clip, font,
 * alignment, pen, colors, section, control and direction info) update an ExportContext, and the
 * text items that follow read that state, so the item order decides each object's font and colors.
 * Text positions have the page margins removed, are shifted by the context offset, and are
 * converted from inches to twips. Table items are handed to TableHandler, which calls back into
 * BuildPageObjects once per cell with a new context.
 */
using System.Collections.Generic;
using System.Drawing;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Export.Xml.Section
{
	internal class CanvasItemHandler
	{
		/// <summary>
		/// Returns objects in canvas order; only text-bearing items and tables add entries. A new
		/// ExportContext and font index are created per call, so state set on one page or table
		/// cell does not leak into another.
		/// </summary>
		internal static IList<PageObject> BuildPageObjects ( CanvasItemHandlerContext handlerContext )
		{
			var context = new ExportContext ( handlerContext.CurrentPage );

			// The capacity is only a starting size, since a single table item can add many
			// objects.
			var pageObjects = new List<PageObject> ( handlerContext.CurrentPage.CanvasItems.Count );
			// Kept beside the context so each PageObject can record the selected index; it is 0
			// until a SelectFont item appears.
			short fontIndex = 0;

			foreach ( var item in handlerContext.CurrentPage.CanvasItems )
			{
				switch ( item.Type )
				{
					case CanvasType.ResetContext:
						context.Reset();
						continue;
					case CanvasType.IntersectClip:
						var ic = item as IntersectClip;
						context.IntersectClipRect( ic.Rectangle );
						continue;
					case CanvasType.PushClipRect:
						context.PushClipRect();
						continue;
					case CanvasType.PopClipRect:
						context.PopClipRect();
						continue;
					case CanvasType.SelectFont:
						fontIndex =
							( item as SelectFont ).FontIndex;
						context.SelectFont( fontIndex );
						continue;
					case CanvasType.AlignLeft:
						context.TextAlignment = TextAlignment.Left;
						continue;
					case CanvasType.AlignRight:
						context.TextAlignment = TextAlignment.Right;
						continue;
					case CanvasType.AlignCenter:
						context.TextAlignment = TextAlignment.Center;
						continue;
					case CanvasType.AlignJustify:
						context.TextAlignment = TextAlignment.Justify;
						continue;
					case CanvasType.AlignTop:
						context.VerticalTextAlignment = VerticalTextAlignment.Top;
						continue;
					case CanvasType.AlignBottom:
						context.VerticalTextAlignment = VerticalTextAlignment.Bottom;
						continue;
					case CanvasType.AlignMiddle:
						context.VerticalTextAlignment = VerticalTextAlignment.Middle;
						continue;
					case CanvasType.PenWidth:
						var width = item as PenWidth;
						context.PenThickness = width.PenThickness;
						continue;
					case CanvasType.PenStyle:
						var style = item as PenStyle;
						context.PenStyle = style.Style;
						continue; 

					case CanvasType.ForeColor:
						var foreColorItem = item as ForeColor;
						context.ForeColor = foreColorItem.Color;
						continue;
					case CanvasType.BackColor:
						var backColorItem = item as BackColor;
						context.BackColor = backColorItem.Color;
						continue;
					case CanvasType.TextAngle:
						var angle = item as TextAngle;
						context.TextAngle = angle.Angle;
						continue;
					case CanvasType.BackStyleTransparent:
						context.BackStyleTransparent = true;
						continue;
					case CanvasType.BackStyleOpaque:
						context.BackStyleTransparent = false;
						continue;
					// TextOut has only a point, so a nominal 1 by 0.1 inch box is built there, and
					// it is not tested against the clip. E.g. location (2, 3), margins 0.5 and a
					// zero offset give (1.5, 2.5), which becomes twips (2160, 3600, 1440, 144).
					case CanvasType.TextOut:
						{
							var textOutItem = item as TextOut;
							var pageObject = new PageObject
											 {
												 FontIndex = fontIndex,
												 ForeColor = context.ForeColor,
												 BackColor = context.BackColor,
												 Alignment = context.TextAlignment,
												 Font = context.Font
											 };

							var rect = RectangleF.Empty;
							rect.Location = textOutItem.Location;
							rect.Width = 1f;
							rect.Height = 0.1f;
							// Subtracting the margins makes positions relative to the printable
							// area; the offset is added after that.
							rect.X -= handlerContext.CurrentPage.Margins.Left;
							rect.Y -= handlerContext.CurrentPage.Margins.Top;
							rect.Offset( handlerContext.PageObjectOffset );
							pageObject.Rect = InchesBoundsToTwipsBounds( rect );

							pageObject.Text = textOutItem.Text;
							pageObject.Length = textOutItem.Text.Length;
							pageObject.Hyperlink = string.Empty;
							pageObjects.Add( pageObject );
						}
						continue;
					case CanvasType.DrawText:
						var textItem = item as DrawText;
						// The text is dropped only when OutsideRect reports its bounds as outside
						// the active clip; otherwise it is kept at its full bounds.
						if ( context.IsClipActive && CanvasUtils.OutsideRect( context.ClipRect, textItem.Bounds.X, textItem.Bounds.Y, textItem.Bounds.Width, textItem.Bounds.Height ) )
						{
							continue;
						}

						var pageObject2 = new PageObject
										 {
											 FontIndex = fontIndex,
											 ForeColor = context.ForeColor,
											 BackColor = context.BackColor,
											 Alignment = context.TextAlignment,
											 Font = context.Font
										 };
						// RectangleF is a struct, so this adjusts a local copy and leaves the
						// item's bounds unchanged.
						var locationBounds = textItem.Bounds;
						locationBounds.X -= handlerContext.CurrentPage.Margins.Left;
						locationBounds.Y -= handlerContext.CurrentPage.Margins.Top;
						locationBounds.Offset( handlerContext.PageObjectOffset );

						pageObject2.Text = textItem.Text;
						pageObject2.Length = textItem.Text.Length;
						pageObject2.Rect = InchesBoundsToTwipsBounds( locationBounds );
						pageObject2.Hyperlink = string.Empty;

						pageObjects.Add( pageObject2 );

						continue;
					// Each cell's contents are exported recursively, and the results are appended
					// at this point in canvas order.
					case CanvasType.Table:
						var tablePageObjects = TableHandler.PageObjectsFromTable (
							item as Table,
							handlerContext );

						pageObjects.AddRange ( tablePageObjects );
						continue;
					case CanvasType.SectionInfo:
						var si = item as SectionInfo;
						if ( si == null )
							continue;

						// Section and control info only label the context; the matching End items
						// clear them.
						context.SectionType = si.SectionType;

						continue;

					case CanvasType.SectionInfoEnd:
						context.SectionType = SectionType.None;
						context.SectionName = null;

						continue;
					case CanvasType.ControlInfo:
						var ci = item as ControlInfo;
						if ( ci == null )
							continue;

						context.ControlType = ci.ControlType;
						context.ControlName = ci.Name;
						continue;
						// Right-to-left is also cleared here, so a RightToLeft item lasts only
						// until the current control ends.
						case CanvasType.ControlInfoEnd:
						context.ControlType = default( ControlType );
						context.ControlName = null;
						context.RightToLeft = false;
						continue;
					case CanvasType.RightToLeft:
						var rtlItem = item as RTL;
					if ( rtlItem == null )
					  continue;
						context.RightToLeft = true;

					continue;

					// The flag is cleared only when the item is an RTL instance.
					case CanvasType.LeftToRight:
						var rtlItem2 = item as RTL;
						if ( rtlItem2 != null )
						{
							context.RightToLeft = false;
						}

						continue;
					// The four item kinds share one wrapped-text path; each supplies bounds and
					// text, and only DrawTextLink supplies a hyperlink.
					case CanvasType.DrawText2:
					case CanvasType.DrawTextLink:
					case CanvasType.InputFieldCheckBox:
					case CanvasType.InputFieldText:
						string link = string.Empty;
						string text = string.Empty;
						RectangleF bounds = RectangleF.Empty;

						var drawTextItem = item as DrawText2;
						var drawTextLinkItem = item as DrawTextLink;
						var inputFieldCheckItem = item as InputFieldCheckBoxItem;
						var inputFieldTextItem = item as InputFieldTextItem;
						if ( drawTextItem != null )
						{
							bounds = drawTextItem.Bounds;
							text = drawTextItem.Text;
						}
						else if ( drawTextLinkItem != null )
						{
							bounds = drawTextLinkItem.Bounds;
							link = drawTextLinkItem.Link;
							text = drawTextLinkItem.Text;
						}
						else if ( inputFieldCheckItem != null )
						{
							bounds = inputFieldCheckItem.Bounds;
							// A checked box is exported as a single check-mark character; an
							// unchecked one has empty text and so becomes one empty line.
							text = inputFieldCheckItem.Checked ? "\x2714" : string.Empty;
						}
						else if ( inputFieldTextItem != null )
						{
							bounds = inputFieldTextItem.Bounds;
							text = inputFieldTextItem.Text;
						}

						// The built text layout has no clip band, so lines of partly clipped text
						// are not trimmed to the visible part.
						if ( context.IsClipActive && CanvasUtils.OutsideRect( context.ClipRect, bounds.X, bounds.Y, bounds.Width, bounds.Height ) )
						{
							continue;
						}

						// Stays 0 when the text is treated as clipped; otherwise it is the line
						// height, which InchesToTwips converts below.
						var lineSpacingPt = 0f;
						string[] lines;
#region Hack!!!
						{
							// The layout parameters copy the context's text settings with
							// MultiLine forced on, so TrimTextLines breaks the text as the box
							// would.
							var twp = new TextLayoutParams
											  { 
											  Padding = new PaddingEx( context.Padding.Left, context.Padding.Top, context.Padding.Right, context.Padding.Bottom ),
											  TextAngle = context.TextAngle,
											  WrapMode = context.WrapMode,
											  EnableKinsoku = context.EnableKinsoku,
											  HorizontalAlignment = context.TextAlignment,
											  VerticalAlignment = context.VerticalTextAlignment,
											  IsRtl = context.RightToLeft,
											  CharacterSpacing = context.CharacterSpacing,
											  LineSpacing = context.LineSpacing,
											  IsVertical = context.VerticalText,
											  MultiLine = true
											  };

							// The bounds width is divided by the context's horizontal scale before
							// layout; the height is passed unscaled.
							var textWidth = bounds.Width / context.ScaleX;
							lines = handlerContext.TextLayout.TrimTextLines( text, context.Font, textWidth, bounds.Height, twp ).Strings;

							// A null or empty result becomes one empty line, so the single-line
							// branch still emits an object.
							if ( lines == null || lines.Length == 0 )
							{
								lines = new[] { string.Empty };
							}

							// The padding is removed before any clip is applied, so the exported
							// box covers only the text area.
							var textBounds = CanvasUtils.DeflateRect( bounds, context.Padding );

							var clip = false;
							if ( context.IsClipActive )
							{
								if ( CanvasUtils.OutsideRect( context.ClipRect, bounds.Left, bounds.Top, bounds.Width, bounds.Height ) )
								{
									lineSpacingPt = 0;
									clip = true;
								}
								else if ( !CanvasUtils.InsideRect( context.ClipRect, bounds.Left, bounds.Top, bounds.Width, bounds.Height ) )
								{
									// For partly visible text, only the clipped part of the padded
									// bounds is kept.
									textBounds.Intersect( context.ClipRect );
								}
							}
							if ( !clip )
							{
								// The padded, and possibly clipped, box replaces the item bounds
								// for everything below.
								bounds = textBounds;
								// Leading added by Textbox
								lineSpacingPt = context.Font.SizeInPoints / 72f + context.LineSpacing;
							}
						}
						// E.g. a 12 pt font with LineSpacing 0 gives 12 / 72 = 0.1667, which
						// becomes 240 twips.
						var lineSpacingTwips = InchesToTwips( lineSpacingPt );
#endregion

						bounds.X -= handlerContext.CurrentPage.Margins.Left;
						bounds.Y -= handlerContext.CurrentPage.Margins.Top;
						bounds.Offset( handlerContext.PageObjectOffset );
						var twipsBounds = InchesBoundsToTwipsBounds(bounds);

						if ( lines.Length == 1 )
						{
							// Find Top of single line:
							int lineTop;

							switch ( context.VerticalTextAlignment )
							{
								case VerticalTextAlignment.Top:
									lineTop = twipsBounds.Top;
									break;

								case VerticalTextAlignment.Middle:
									lineTop = twipsBounds.Top +
											  ( twipsBounds.Height - lineSpacingTwips ) / 2;
									break;

								case VerticalTextAlignment.Bottom:
									lineTop = twipsBounds.Top +
											  ( twipsBounds.Height - lineSpacingTwips );
									break;

								// Any other alignment value is placed like Top.
								default:
									lineTop = twipsBounds.Top;
									break;
							}
							PageObject textOut =
								new PageObject
								{
									Rect = new Rectangle( twipsBounds.X, lineTop, twipsBounds.Width, lineSpacingTwips ),
									FontIndex = fontIndex,
									Font = context.Font,
									ForeColor = context.ForeColor,
									BackColor = context.BackColor,
									Alignment = context.TextAlignment,
									Text = lines[ 0 ],
									Length = lines[ 0 ].Length,
									Hyperlink = link
								};

							pageObjects.Add( textOut );
						}
						else
						{
							// The lines are joined with no separator into one object that spans
							// the whole box, and Length counts the joined characters.
							var n = lines.Length;
							var sb = new System.Text.StringBuilder();
							for ( var i = 0; i < n; ++i )
							{
								sb.Append( lines[ i ] );
							}
							var textOut =
								new PageObject
								{
									Rect = twipsBounds,
									FontIndex = fontIndex,
									Font = context.Font,
									ForeColor = context.ForeColor,
									BackColor = context.BackColor,
									Alignment = context.TextAlignment,
									Text = sb.ToString(),
									Length = sb.Length,
									Hyperlink = link
								};
							pageObjects.Add( textOut );
						}

						continue;
				}
			}

			return pageObjects;
		}


		/// <summary>
		/// Divides each value by 1440 twips per inch, e.g. 2160 becomes 1.5.
		/// </summary>
		internal static RectangleF TwipsBoundsToInchesBounds ( Rectangle boundsInInches )
		{
			var x = boundsInInches.X / 1440f;
			var y = boundsInInches.Y / 1440f;
			var width = boundsInInches.Width / 1440f;
			var height = boundsInInches.Height / 1440f;

			return new RectangleF ( x, y, width, height );
		}

		/// <summary>
		/// Multiplies by 1440 and truncates toward zero through the int cast, so 0.0004 inch gives
		/// 0 here, while InchesToTwips rounds it to 1.
		/// </summary>
		internal static Rectangle InchesBoundsToTwipsBounds ( RectangleF boundsInInches )
		{
			var x = ( int ) ( boundsInInches.X * 1440 );
			var y = ( int ) ( boundsInInches.Y * 1440 );
			var width = ( int ) ( boundsInInches.Width * 1440 );
			var height = ( int ) ( boundsInInches.Height * 1440 );

			return new Rectangle ( x, y, width, height );
		}


		internal static float TwipsToInches ( int twips )
		{
			return System.Convert.ToSingle ( twips / 1440f );
		}

		/// <summary>
		/// Convert.ToInt32 rounds to the nearest integer, with halves going to the even value,
		/// instead of truncating.
		/// </summary>
		internal static int InchesToTwips ( float inches )
		{
			return System.Convert.ToInt32 ( inches * 1440 );
		}

		internal static int PixelsToTwips ( float pixels, float dpi )
		{
			// pixels / dpi gives inches, so 96 px at 96 dpi is 1440 twips; a zero dpi makes the
			// value infinite or NaN, and Convert.ToInt32 throws OverflowException for that.
			return System.Convert.ToInt32 ( ( float ) pixels / ( float ) dpi * 1440 );
		}

		/// <summary>
		/// Holds the fixed inputs for one BuildPageObjects call: the page whose items are walked,
		/// an offset in inches added after the margins are removed, and the layout service, which
		/// is passed on to nested tables.
		/// </summary>
		internal class CanvasItemHandlerContext
		{
			public readonly IFilteredPage CurrentPage;
			public readonly PointF PageObjectOffset;
			public readonly ITextLayoutService TextLayout;

			public CanvasItemHandlerContext ( IFilteredPage currentPage, PointF pageObjectOffset, ITextLayoutService textLayout )
			{
				CurrentPage = currentPage;
				PageObjectOffset = pageObjectOffset;
				TextLayout = textLayout;
			}
		}
	}
}
