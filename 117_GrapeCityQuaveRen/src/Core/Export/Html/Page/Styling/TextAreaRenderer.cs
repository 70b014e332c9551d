/*
 * Renders a laid-out text area as HTML by taking the text an ITextRenderer writes for the area's
 * owner, HTML-encoding it, and wrapping it in elements whose CSS reproduces the report's
 * alignment, rotation, horizontal scaling, headings, decoration and vertical writing. RenderArea
 * drives the sequence: it collects the text, gives the area a deferred-content id where needed,
 * then calls the subclass's BeginElement, RenderText, the RenderContent hook and EndElement in
 * that order. RenderText picks between a rotated layout, built with MeasureContent and
 * MeasureRotatedOffset, and the alignment styles from BuildTextStyle. It also adds
 * visibility-toggle and sorting images and, in mail-message mode, writes inline styles instead of
 * shared class names.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling {
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;
	using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
	using GrapeCity.QuaveRen.Core.Rendering.Tools;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.Rendering.Text;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.QuaveRen.ReportsCore.Tools;
	using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

	/// <summary>
	/// Base for HTML renderers of text areas; subclasses supply the enclosing element through
	/// BeginElement and EndElement and may add content through RenderContent.
	/// </summary>
	abstract internal class TextAreaRenderer:AreaRendererBase {
		protected abstract void BeginElement( ILayoutArea layoutArea, IPageContext context, RenderInfo renderInfo, NameValueCollection attributes );
		protected abstract void EndElement( IPageContext context );
		/// <summary>
		/// Areas without a content range, or whose owner has no registered ITextRenderer, produce
		/// no output at all, not even an empty element.
		/// </summary>
		internal override void RenderArea( IPageContext context, ILayoutArea layoutArea, RenderInfo renderInfo ) {
			if( layoutArea.ContentRange==null )
				return;
			IReportItem reportItem = layoutArea.ContentRange.Owner;
			ITextRenderer renderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(reportItem);
			if( renderer==null )
				return;
			StringWriter writer = null;

			try {
				// The renderer writes into an invariant-culture buffer; the text is read only
				// after the writer is closed in the finally block.
				writer = new StringWriter( CultureInfo.InvariantCulture );
				renderer.Render( writer, layoutArea, null );
			}
			finally {
				if( writer!=null )
					writer.Close();
			}

			string text = writer.ToString();

			// PrepareText trims and HTML-encodes the text, or empties it when the paddings leave
			// no room, so everything written later is treated as raw HTML.
			text = PrepareText( text, layoutArea, GetWrapMode( reportItem.Style ) );
			// An empty cell inside a table gets a non-breaking space so the cell still holds
			// content.
			if( text.Length==0 && (renderInfo.Flags & RenderOptions.InTable)!=0 )
				text = "&nbsp;";

			string id = string.Empty;
			// A deferred-content id is only requested on an HtmlPage, for items hidden with delay
			// or for text boxes carrying a visibility or sorting interaction; the returned id
			// becomes the element's id attribute.
			if( context is HtmlPage ) {
				if( context?.MainContext.DeferredContents!=null ) {
					if( reportItem.IsDelayedHidded() ) {
						id = context?.MainContext.DeferredContents.Add( layoutArea, renderInfo, context.PageNumber );
					}
					else {
						if( reportItem is ITextBox ) {
							if( layoutArea.InteractivityAreas?.Any( area => area.EventType==InteractiveEventTypes.Visibility || area.EventType==InteractiveEventTypes.Sorting )==true ) {
								id = context?.MainContext.DeferredContents.Add( layoutArea, renderInfo, context.PageNumber );
							}
						}
					}
				}
			}
			if( !string.IsNullOrWhiteSpace( id ) )
				BeginElement( layoutArea, context, renderInfo, new NameValueCollection() { { "id", id } } );
			else
				BeginElement( layoutArea, context, renderInfo, new NameValueCollection() );
			// RenderText must run between BeginElement and EndElement because it writes into the
			// element the subclass opened.
			RenderText( context, layoutArea, text );
			RenderContent( context, layoutArea );
			EndElement( context );
		}
		/// <summary>
		/// Maps the style's wrap mode, compared case-insensitively, to WrapMode; a null style, an
		/// empty value or any unrecognised value yields WordWrap, so "NoWrap" gives NoWrap and
		/// "Normal" gives WordWrap.
		/// </summary>
		static protected WrapMode GetWrapMode( IStyle style ) {
			if( style==null || string.IsNullOrEmpty( style.WrapMode ) )
				return WrapMode.WordWrap;
			if( string.Equals( "charwrap", style.WrapMode, StringComparison.InvariantCultureIgnoreCase ) )
				return WrapMode.CharWrap;
			if( string.Equals( "nowrap", style.WrapMode, StringComparison.InvariantCultureIgnoreCase ) )
				return WrapMode.NoWrap;
			return WrapMode.WordWrap;
		}
		virtual protected void RenderContent( IPageContext context, ILayoutArea layoutArea ) {
		}
		/// <summary>
		/// Writes document-map and TOC links first, then the text itself, wrapped in up to three
		/// layers: an optional relative outer div for rotation or absolute alignment, the link from
		/// LinkRenderer, and an optional cover element that carries decoration, alignment or
		/// heading styles.
		/// </summary>
		void RenderText( IPageContext context, ILayoutArea layoutArea, string text ) {
			bool renderToggle = layoutArea.InteractivityAreas?.FirstOrDefault( area => area.EventType==InteractiveEventTypes.Visibility )!=null;
			WriteDocumentMapLinks( context, layoutArea, null );
			WriteTocLink( context, layoutArea, null );
			if( !(layoutArea.ContentRange.Owner is ITextItem textItem) )
				return;
			var scaleX = layoutArea.ContentRange is ITextContentRange textContentRange ? textContentRange.ScaleX : 1f;
			// Scaling counts only when scaleX differs from 1 by more than 0.009: 0.995 is rendered
			// unscaled, 0.99 is scaled.
			var isScaled = Math.Abs( scaleX-1f )>0.009;
			var ownerStyle = layoutArea.GetStyle();
			//Rotation
			var cssText = string.Empty;
			var isVertical = false;
			var angle = textItem is ITextBox textBox ? textBox.Style.Angle : 0f;
			// Rotation applies only to text boxes with a non-zero angle and a style, and never in
			// mail-message mode.
			if( ownerStyle!=null && angle!=0f && !context.MainContext.IsMailMessageMode ) {
				// Normalises any angle into 0 to 360, for example -90 becomes (-90+360)%360 = 270;
				// only exactly 90 or 270 counts as vertical.
				angle = ( angle%360f+360f )%360f;
				if( angle==90f || angle==270f )
					isVertical = true;
				var pSumHeight = ownerStyle.PaddingTop.ToTwips()+ownerStyle.PaddingBottom.ToTwips();
				var pSumWidth = ownerStyle.PaddingLeft.ToTwips()+ownerStyle.PaddingRight.ToTwips();
				var alignmentH = StringAlignmentEx.Near;
				var alignmentV = StringAlignmentEx.Near;
				string valign = GetVerticalAlign( ownerStyle, textItem );
				if( !string.IsNullOrEmpty( valign ) && !string.Equals( valign, "top", StringComparison.InvariantCultureIgnoreCase ) ) {
					if( valign.Equals( "middle", StringComparison.InvariantCultureIgnoreCase ) )
						alignmentV = StringAlignmentEx.Center;
					else if( valign.Equals( "bottom", StringComparison.InvariantCultureIgnoreCase ) )
						alignmentV = StringAlignmentEx.Far;
				}
				if( !string.IsNullOrEmpty( ownerStyle.TextAlign ) && !string.Equals( ownerStyle.TextAlign, "left", StringComparison.InvariantCultureIgnoreCase ) ) {
					if( ownerStyle.TextAlign.Equals( "center", StringComparison.InvariantCultureIgnoreCase ) )
						alignmentH = StringAlignmentEx.Center;
					else if( ownerStyle.TextAlign.Equals( "right", StringComparison.InvariantCultureIgnoreCase ) )
						alignmentH = StringAlignmentEx.Far;
				}
				// For vertical text MeasureContent swaps the available width and height, so the
				// measured size is the text's unrotated extent.
				var conSize = MeasureContent( context, layoutArea, text, isVertical );
				// The negated angle goes in because the CSS below rotates by -angle; the box
				// passed in is the area minus its paddings, in twips.
				var res = MeasureRotatedOffset( -angle, alignmentH, alignmentV, new RectangleF( 0f, 0f, layoutArea.Width-pSumWidth, layoutArea.Height-pSumHeight ), conSize, ownerStyle.WritingMode );
				// The outer div is first shifted by the computed offsets and then rotated about
				// its top-left corner, which keeps the rotated text inside the area; an angle of
				// 90 produces rotate(-90deg).
				var transform = string.Format( CultureInfo.InvariantCulture, "translate({0},{1}) rotate({2:0.##}deg)",
					HtmlStyleHelper.RoundByUnits( res.Item1, context.MainContext.Units, true, 1f ), HtmlStyleHelper.RoundByUnits( res.Item2, context.MainContext.Units, true, 1f ), angle==0f?0f:-angle );
				var textAlign = GetHorizontalAlign(ownerStyle, textItem);
				cssText =
					string.Format( CultureInfo.InvariantCulture,
						"width:{0:0.##}pt;height:{1:0.##}pt;transform:{2};transform-origin:left top;text-align:{3};", Length.FromTwips( conSize.Width, Length.Unit.Points ).ToPoints(),
						Length.FromTwips( conSize.Height, Length.Unit.Points ).ToPoints(), transform, textAlign );
			}
			var isAlignStart = false;
			// BuildTextStyle is only consulted when no rotation CSS was produced, so rotated text
			// uses just the text-align set in cssText.
			var alignStyle = string.IsNullOrEmpty( cssText ) ? BuildTextStyle( context, layoutArea, text, isVertical, out isAlignStart, ownerStyle, isScaled, scaleX ) : string.Empty;
			// The left padding leaves room for the toggle image that RenderToggle places at the
			// top-left corner.
			if( renderToggle )
				cssText += ToggleTextLeftPaddingStyle;
			// The outer relative div gives absolutely positioned or rotated content a full-size
			// containing block; it is closed at the end of this method under the same condition.
			if( isAlignStart || !string.IsNullOrEmpty( cssText ) ) {
				// Outside mail mode the shared box styles become a class name from the
				// StyleManager; in mail mode everything is written inline.
				if( !context.MainContext.IsMailMessageMode ) {
					context.BodyWriter.StartDiv( "class", context.MainContext.StyleManager.GetStyleName( "position:relative;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", context.PageNumber ) );
					if( !string.IsNullOrEmpty( cssText ) )
						context.BodyWriter.AddAttribute( "style", cssText );
				}
				else
					context.BodyWriter.StartDiv( "style", cssText+"position:relative;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" );
			}
			var hasSortingItem = layoutArea.InteractivityAreas?.FirstOrDefault( area => area.EventType==InteractiveEventTypes.Sorting )!=null;
			// The callback writes the visible content, and LinkRenderer wraps it with the area's
			// action and the item's bookmark.
			LinkRenderer.RenderLink( context, linked => {
				if( renderToggle )
					RenderToggle( layoutArea, context );
				var fontFamilyOverride = string.Empty;
				// In mail mode the font family is written inline with a serif fallback; names
				// containing anything other than letters are quoted, so Arial stays bare while a
				// name with spaces is put in quotes.
				if( context.MainContext.IsMailMessageMode && ownerStyle is not null && !string.IsNullOrEmpty( ownerStyle.FontFamily ) ) {
					if( !ownerStyle.FontFamily.All( char.IsLetter ) )
						fontFamilyOverride = "font-family:\"" + ownerStyle.FontFamily.CssEncode() + "\", serif;";
					else
						fontFamilyOverride = "font-family:" + ownerStyle.FontFamily.CssEncode() + ", serif;";
				}
				// A positive heading level swaps the cover div for an h element whose font weight
				// is copied from the style and whose size and margin are reset so it looks like
				// plain text.
				var headingLevel = layoutArea.ReportItem.Style.HeadingLevel;
				string headingStyle = headingLevel > 0 ?
					"font-weight:" + CssValueConverter.FontWeight( ownerStyle.FontWeight ) + ";font-size:100%; margin:0px;" : null;
				string coverStyle = GetTextDecoration( ownerStyle )+( hasSortingItem ? "display:inline-block;" : string.Empty );
				// A cover element is needed for scaled text outside mail mode, or whenever
				// decoration, a sorting image or alignment styles have to be applied.
				var useCoverDiv = isScaled&&!context.MainContext.IsMailMessageMode || (!string.IsNullOrEmpty( coverStyle ) || !string.IsNullOrEmpty( alignStyle ));
				if( useCoverDiv ) {
					// Transforms and scaling are written inline rather than as shared class names,
					// as is every style in mail mode.
					var useCss = isScaled || alignStyle.Contains( "transform" );
					if( context.MainContext.IsMailMessageMode ) {
						context.BodyWriter.StartElementWithAttribute( headingLevel > 0 ? "h"+headingLevel.ToString() : "div", "style",
							headingStyle + coverStyle + alignStyle + fontFamilyOverride + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" );
					}
					else if( useCss ) {
						context.BodyWriter.StartElementWithAttribute( headingLevel > 0 ? "h"+headingLevel.ToString() : "div", "style",
							headingStyle + coverStyle + alignStyle + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" );
					}
					else if( !string.IsNullOrEmpty( coverStyle+alignStyle ) ) {
						// Otherwise alignment and decoration get separate class names, with the
						// heading class put in front when there is a heading.
						var style = context.MainContext.StyleManager.GetStyleName( alignStyle, context.PageNumber ) + " " +
						            context.MainContext.StyleManager.GetStyleName( coverStyle + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;",
							            context.PageNumber );
						style = headingLevel > 0 ? context.MainContext.StyleManager.GetStyleName( headingStyle, context.PageNumber ) + " " + style : style;
						context.BodyWriter.StartElementWithAttribute( headingLevel > 0 ? "h" + headingLevel.ToString() : "div", "class", style );
					}
				}
				var isJustify = ownerStyle!=null&&"justify".Equals( ownerStyle.TextAlign, StringComparison.InvariantCultureIgnoreCase );
				// Lines are split on line feeds with stray carriage returns removed, so CRLF and
				// LF text split the same way.
				var lines = text.Split( '\n' ).Select( line => line.Trim( '\r' ) ).ToList();
				// Justified multi-line text puts each line in its own full-width div, and the
				// sorting image follows only the last line.
				if( isJustify && lines.Count>1 ) {
					for( int i = 0; i<lines.Count; i++ ) {
						context.BodyWriter.StartDiv( "width", "100%" );
						if( context.MainContext.IsMailMessageMode )
							context.BodyWriter.AddAttribute( "style", fontFamilyOverride + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" );
						else
							context.BodyWriter.AddAttribute( "class", context.MainContext.StyleManager.GetStyleName( "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", context.PageNumber ) );

						context.BodyWriter.WriteRawContent( lines[i] );
						if( hasSortingItem && i==lines.Count-1 )
							RenderSorting( layoutArea, context );
						context.BodyWriter.EndElement();
					}
				}
				else {
					// Only vertical tb-rl text with an upright mode other than "None" goes through
					// WriteUprightText; everything else is written unchanged.
					if( ownerStyle is IUprightTextStyle uprightTextStyle && "tb-rl".Equals( ownerStyle.WritingMode ) && !"None".Equals( uprightTextStyle.UprightInVerticalText ) ) {
						WriteUprightText( context, text, uprightTextStyle.UprightInVerticalText );
					}
					else {
						context.BodyWriter.WriteRawContent( text );
					}

					if( hasSortingItem ) {
						RenderSorting( layoutArea, context );
					}
				}
				if( useCoverDiv ) {
					context.BodyWriter.EndElement();
				}
			}, layoutArea.GetAction(), textItem.Bookmark, null, null, null, false );
			// Closes the outer div opened above under the same condition.
			if( !string.IsNullOrEmpty( cssText ) | isAlignStart )
				context.BodyWriter.EndElement();
		}
		/// <summary>
		/// Used to keep only those upright matches that contain at least one digit.
		/// </summary>
		static private readonly Regex DigitsRegex = new Regex( @"\d+", RegexOptions.Compiled );
		/// <summary>
		/// Matches a run of digits, dots and commas with optional surrounding brackets, leading
		/// signs and a trailing percent sign.
		/// </summary>
		static private readonly Regex DigitsUprightRegex = new Regex( @"(([\(\[\{]*)(\-|\+)*([\d\.,]+)(%)*([\)\]\}]*))", RegexOptions.Compiled );
		/// <summary>
		/// Same as the digits pattern but also allows ASCII letters directly before and after the
		/// number.
		/// </summary>
		static private readonly Regex DigitsAndLettersUprightRegex = new Regex( @"(([\(\[\{]*)(\-|\+)*([a-zA-Z]*)([\d\.,]+)(%)*([a-zA-Z]*)([\)\]\}]*))", RegexOptions.Compiled );

		/// <summary>
		/// Writes the text with each numeric run wrapped in a span styled for text-combine-upright,
		/// so the run sits horizontally inside vertical text.
		/// </summary>
		private void WriteUprightText( IPageContext context, string text, string uprightMode ) {
			if( string.IsNullOrEmpty( text ) )
				return;
			var styleName = context.MainContext.StyleManager.GetStyleName( "text-combine-upright:all;-webkit-text-combine:horizontal;-ms-text-combine-horizontal:all;", context.PageNumber );
			IEnumerable<Match> matches;
			if( "Digits".Equals( uprightMode ) ) {
				matches = DigitsUprightRegex.Matches( text ).Cast<Match>();
			}
			else {
				matches = DigitsAndLettersUprightRegex.Matches( text ).Cast<Match>();
			}
			// The number pattern can also match punctuation alone, so matches without a digit are
			// dropped; for "No. 12%" the lone "." is discarded and only "12%" is wrapped, after
			// the plain "No. ".
			matches = matches.Where( item => DigitsRegex.IsMatch( item.Value ) ).OrderBy( item => item.Index ).ToArray();
			if( matches.Any() ) {
				var startPos = 0;
				Match previousMatch = null;
				// startPos moves to the end of the previous match, so the text between two matches
				// is written plainly before the next span; the text after the last match is
				// written after the loop.
				foreach( Match match in matches ) {
					if( previousMatch!=null ) {
						startPos = previousMatch.Index+previousMatch.Length;
					}
					context.BodyWriter.WriteRawContent( text.Substring( startPos, match.Index-startPos ) );
					context.BodyWriter.StartElementWithAttribute( "span", "class", styleName );
					context.BodyWriter.WriteRawContent( match.Value );
					context.BodyWriter.EndElement();
					previousMatch = match;
				}
				if( previousMatch!=null ) {
					startPos = previousMatch.Index+previousMatch.Length;
				}
				context.BodyWriter.WriteRawContent( text.Substring( startPos ) );
			}
			else
				context.BodyWriter.WriteRawContent( text );
		}

		const float ToggleTextLeftPadding = 135;

		/// <summary>
		/// 135 twips becomes 6.75pt at 20 twips per point, computed once for every instance.
		/// </summary>
		readonly static string ToggleTextLeftPaddingStyle =
			string.Format( CultureInfo.InvariantCulture, "padding-left:{0}pt;", Length.FromTwips( ToggleTextLeftPadding, Length.Unit.Points ).ToPoints() );

		/// <summary>
		/// Returns the x and y translation, in the units of bounds, that keeps the rotated content
		/// box inside bounds for the given alignment and writing mode.
		/// </summary>
		internal static Tuple<float,float> MeasureRotatedOffset( float angle, StringAlignmentEx horizontalAlignment, StringAlignmentEx verticalAlignment, RectangleF bounds, SizeF contentSize, string writingMode ) {
			angle = ( angle%360f+360f )%360f;
			float width, height;
			// At 90 or 270 degrees the text runs across the box's height, so its width is capped
			// by bounds.Height and its height by bounds.Width.
			if( angle==90f||angle==270f ) {
				width = Math.Min( contentSize.Width, bounds.Height );
				height = Math.Min( contentSize.Height, bounds.Width );
			}
			else {
				width = Math.Min( contentSize.Width, bounds.Width );
				height = Math.Min( contentSize.Height, bounds.Height );
			}
			var path = new PathEx();
			path.AddRectangle( new RectangleF( 0f, 0f, width, height ) );
			path.Transform( System.Numerics.Matrix3x2.CreateRotation( ToRadians( angle ) ) );
			// The bounds of the rotated rectangle can start at a negative X or Y; adding their
			// absolute value moves the content back to the origin before alignment is applied.
			var rotatedBounds = path.GetBounds();
			var offsetY = 0f;
			var offsetX = 0f;
			// For left-to-right writing, Far pushes the box to the right edge: with |X| = 20,
			// bounds width 200 and rotated width 20, offsetX = 20+200-20 = 200.
			if( writingMode=="lr-tb" ) {
				if( horizontalAlignment==StringAlignmentEx.Far ) {
					offsetX = Math.Abs( rotatedBounds.X )+bounds.Width-rotatedBounds.Width;
				}
				else if( horizontalAlignment==StringAlignmentEx.Center ) {
					offsetX = Math.Abs( rotatedBounds.X )+bounds.Width/2f-rotatedBounds.Width/2f;
				}
				else if( horizontalAlignment==StringAlignmentEx.Near ) {
					offsetX = Math.Abs( rotatedBounds.X );
				}
			}
			else {
				// Other writing modes use the same formulas measured from the far side, adding the
				// unrotated width back in.
				if( horizontalAlignment==StringAlignmentEx.Far ) {
					offsetX = Math.Abs( rotatedBounds.X )-rotatedBounds.Width+width;
				}
				else if( horizontalAlignment==StringAlignmentEx.Center ) {
					offsetX = Math.Abs( rotatedBounds.X )-bounds.Width/2f-rotatedBounds.Width/2f+width;
				}
				else if( horizontalAlignment==StringAlignmentEx.Near ) {
					offsetX = Math.Abs( rotatedBounds.X )-bounds.Width+width;
				}
			}
			// Vertical placement works the same way for every writing mode: Near only removes the
			// negative Y, Center adds half the leftover height, Far adds all of it.
			if( verticalAlignment==StringAlignmentEx.Far ) {
				offsetY = Math.Abs( rotatedBounds.Y )+bounds.Height-rotatedBounds.Height;
			}
			else if( verticalAlignment==StringAlignmentEx.Center ) {
				offsetY = Math.Abs( rotatedBounds.Y )+bounds.Height/2f-rotatedBounds.Height/2f;
			}
			else if( verticalAlignment==StringAlignmentEx.Near ) {
				offsetY = Math.Abs( rotatedBounds.Y );
			}
			return new Tuple<float,float>( offsetX,offsetY );
		}

		/// <summary>
		/// Multiplies by an approximation of pi/180.
		/// </summary>
		static float ToRadians( float degrees ) { return degrees*0.0174533f; }

		virtual protected string GetHorizontalAlign( IStyle style, ITextItem textItem ) {
			return ResolveTextAlign( style.TextAlign, style.Direction, textItem as ITextBox );
		}
		virtual protected string GetVerticalAlign( IStyle style, ITextItem textItem ) {
			return style.VerticalAlign;
		}

		/// <summary>
		/// Builds CSS that positions and aligns unrotated text and reports through isAlignStart
		/// whether it uses absolute positioning, which needs the relative outer div from
		/// RenderText; returns an empty string when the area has no style or its item is not a text
		/// item.
		/// </summary>
		virtual protected string BuildTextStyle( IPageContext context, ILayoutArea layoutArea, string text, bool isVertical, out bool isAlignStart, IStyle ownerStyle = null, bool isScaled = false, float scaleX = 1f ) {
			isAlignStart = false;
			var style = layoutArea.GetStyle();
			var textItem = layoutArea.ReportItem as ITextItem;
			if( style==null || textItem==null )
				return string.Empty;
			var builder = new StringBuilder();
			var textAlign = GetHorizontalAlign(style, textItem);
			// DistributeAllLines also justifies the last line, and NormalizeJustify maps both
			// distribute values to "distribute".
			if( string.Equals( textAlign, "justify", StringComparison.InvariantCultureIgnoreCase ) ) {
				builder.AppendFormat( "text-align:{0};width:100%;", textAlign );
				if( style.TextJustify.ToUpperInvariant()=="DISTRIBUTEALLLINES" )
					builder.Append( "text-align-last:justify;" );
				builder.AppendFormat( "text-justify:{0};", NormalizeJustify( style.TextJustify ) );
			}
			var verticalAlign = GetVerticalAlign(style, textItem);
			// In tb-rl writing the axes are swapped: bottom vertical alignment pins the text to
			// the left and right alignment pins it to the bottom.
			if( "tb-rl".Equals( style.WritingMode ) ) {
				if( "bottom".Equals( verticalAlign, StringComparison.InvariantCultureIgnoreCase ) ) {
					isAlignStart = true;
					builder.Append( "position:absolute;left:0;" );
				}
				if( "right".Equals( textAlign, StringComparison.InvariantCultureIgnoreCase ) ) {
					isAlignStart = true;
					builder.Append( "position:absolute;bottom:0;" );
				}
				var isMiddle = "middle".Equals( verticalAlign, StringComparison.InvariantCultureIgnoreCase );
				var isCenter = "center".Equals( textAlign, StringComparison.InvariantCultureIgnoreCase );
				// Middle and center are placed from the measured content, for example an area 2000
				// twips wide with 1000-twip content gets left (2000-1000)/2 = 500 twips before
				// rounding by units.
				if( isMiddle || isCenter ) {
					isAlignStart = true;
					builder.Append( "position:absolute;" );
					var conSize = MeasureContent( context, layoutArea, text, isVertical );
					if( isMiddle ) {
						builder.AppendFormat( "left:{0};", HtmlStyleHelper.RoundByUnits( ( layoutArea.Width-conSize.Width )/2f, context.MainContext.Units, false, 10f ) );
					}
					if( isCenter ) {
						builder.AppendFormat( "top:{0};", HtmlStyleHelper.RoundByUnits( ( layoutArea.Height-conSize.Height )/2f, context.MainContext.Units, false, 10f ) );
						builder.AppendFormat( "width:{0};", HtmlStyleHelper.RoundByUnits( conSize.Width, context.MainContext.Units, true, 10f ) );
						builder.AppendFormat( "text-align:{0};", textAlign );
					}
				}
			}
			else {
				// In horizontal writing, middle and bottom become top at 50% or 100% with an
				// upward translate of the same percentage, for example
				// "top:50%;transform:translateY(-50%);".
				float offsetFactor = 0;
				if( "middle".Equals( verticalAlign, StringComparison.InvariantCultureIgnoreCase ) )
					offsetFactor = 50;
				else if( "bottom".Equals( verticalAlign, StringComparison.InvariantCultureIgnoreCase ) )
					offsetFactor = 100;
				if( offsetFactor>0 ) {
					isAlignStart = true;
					if( !isScaled ) {
						builder.AppendFormat( "position:absolute;top:{0}%;transform:translateY(-{0}%);", offsetFactor );
					}
					else {
						// Scaled text is given a width of the available width divided by scaleX,
						// so after scaleX shrinks it the text fills the area: 1800 twips at 0.9
						// becomes 100pt, drawn at 90pt.
						var pSumWidth = ownerStyle.PaddingLeft.ToTwips()+ownerStyle.PaddingRight.ToTwips();
						var slackWidth = layoutArea.Width-pSumWidth;
						// The anchor of the scale follows the direction, right top for RTL and
						// left top otherwise.
						builder.AppendFormat( CultureInfo.InvariantCulture, "position:absolute;top:{0}%;transform:translateY(-{0}%) scaleX({1});transform-origin:{2};width:{3}pt;", offsetFactor,
							scaleX.ToString( ".####", CultureInfo.InvariantCulture ), ownerStyle.Direction.Equals( "RTL", StringComparison.InvariantCultureIgnoreCase ) ? "right top" : "left top",
							Length.FromTwips( slackWidth/scaleX, Length.Unit.Points ).ToPoints().ToString( ".##", CultureInfo.InvariantCulture ) );
					}
				}
				// Scaled text without vertical offset still needs the scale transform and widened
				// box.
				if( offsetFactor==0&&isScaled ) {
					var pSumWidth = ownerStyle.PaddingLeft.ToTwips()+ownerStyle.PaddingRight.ToTwips();
					var slackWidth = layoutArea.Width-pSumWidth;
					builder.AppendFormat( CultureInfo.InvariantCulture, "transform:scaleX({0});transform-origin:{1};width:{2}pt;",
						scaleX.ToString( ".####", CultureInfo.InvariantCulture ), ownerStyle.Direction.Equals( "RTL", StringComparison.InvariantCultureIgnoreCase ) ? "right top" : "left top",
						Length.FromTwips( slackWidth/scaleX, Length.Unit.Points ).ToPoints().ToString( ".##", CultureInfo.InvariantCulture ) );
				}
				// Unscaled text gets a full-width block so text-align has room to act; scaled text
				// keeps the widened width set above.
				if( !string.IsNullOrEmpty( textAlign ) ) {
					if( ( offsetFactor>0 )&& isScaled )
						builder.AppendFormat( "text-align:{0};", textAlign );
					else if( !isScaled )
						builder.AppendFormat( "text-align:{0};width:100%;", textAlign );
				}
			}
			return builder.ToString();
		}
		/// <summary>
		/// Returns the CSS text-align value in lower case, or null for an empty alignment.
		/// </summary>
		static private string ResolveTextAlign( string textAlign, string direction, ITextBox textBox ) {
			if( string.IsNullOrEmpty( textAlign ) )
				return null;
			var align = textAlign.ToLowerInvariant();
			bool isNumericOrDate = false;
			if( textBox!=null ) {
				isNumericOrDate = HtmlStyleHelper.IsNumericOrDate( textBox.Value );
			}
			// General alignment becomes right for a text box whose value is numeric or a date and
			// left otherwise, before any RTL mirroring.
			if( align.Contains( GeneralAlignment ) ) {
				align = isNumericOrDate ? "right" : "left";
			}
			// In RTL direction left and right are swapped, so "General" with a numeric value and
			// RTL ends up as "left".
			if( "rtl".Equals( direction, StringComparison.OrdinalIgnoreCase ) ) {
				if( align=="left" )
					return "right";
				if( align=="right" )
					return "left";
			}
			return align;
		}

		const string GeneralAlignment = "general";

		/// <summary>
		/// Lower-cases the value, for example "DistributeAllLines" becomes "distribute" and
		/// "InterWord" becomes "interword".
		/// </summary>
		static protected string NormalizeJustify( string textJustify ) {
			var value = textJustify.ToLowerInvariant();
			switch( value ) {
				case "distribute":
				case "distributealllines":
					return "distribute";
			}
			return value;
		}
		/// <summary>
		/// Writes a clickable span holding the toggle image at the area's top-left corner; nothing
		/// is written when the link provider gives no link.
		/// </summary>
		static void RenderToggle( ILayoutArea layoutArea, IPageContext context ) {
			var link = context.MainContext.LinkProvider.VisibilityToggleLink( layoutArea );
			if( !string.IsNullOrEmpty( link ) ) {
				context.BodyWriter.StartElement( "span" );
				context.BodyWriter.AddAttribute( "class", "ar-toggle" );
				context.BodyWriter.AddAttribute( "style", "position:absolute;top:0px;left:0px;cursor:pointer" );
				// The attribute name comes from the link provider, or onclick when it gives none,
				// and is encoded into a valid XML name.
				context.BodyWriter.AddAttribute( XmlConvert.EncodeName( context.MainContext.LinkProvider.DataAttributeName??"onclick" ), link );
				context.BodyWriter.StartElement( "img" );
				var imageLink = context.MainContext.LinkProvider.VisibilityToggleImageLink( layoutArea );
				context.BodyWriter.AddAttribute( "src", imageLink );
				context.BodyWriter.AddStyleAttribute( "padding", HtmlStyleHelper.GetTranslatedLength( 3f, context.MainContext.Units ) );
				context.BodyWriter.EndElement();
				context.BodyWriter.EndElement();
			}
		}
		/// <summary>
		/// Writes the sorting image with its click link; nothing is written when the link provider
		/// gives no link.
		/// </summary>
		static void RenderSorting( ILayoutArea layoutArea, IPageContext context ) {
			var link = context.MainContext.LinkProvider.SortingToggleLink( layoutArea );
			if( !string.IsNullOrEmpty( link ) ) {
				context.BodyWriter.StartElement( "img" );
				context.BodyWriter.AddAttribute( "class", "ar-sorting" );
				context.BodyWriter.AddAttribute( "style", "cursor:pointer" );
				var imageLink = context.MainContext.LinkProvider.SortingToggleImageLink( layoutArea );
				context.BodyWriter.AddAttribute( "src", imageLink );
				context.BodyWriter.AddAttribute( XmlConvert.EncodeName( context.MainContext.LinkProvider.DataAttributeName??"onclick" ), link );
				context.BodyWriter.AddStyleAttribute( "padding", HtmlStyleHelper.GetTranslatedLength( 3f, context.MainContext.Units ) );
				context.BodyWriter.EndElement();
			}
		}
		/// <summary>
		/// Returns the cross-browser CSS for the style's decoration, or an empty string when there
		/// is none.
		/// </summary>
		virtual protected string GetTextDecoration( IStyle style ) {
			if( style==null||string.IsNullOrEmpty( style.TextDecoration ) )
				return string.Empty;
			return CssValueConverter.TextDecorationCrossBrowser( style.TextDecoration );
		}
		/// <summary>
		/// Reads the four paddings in twips, using zero for every side when the area has no style.
		/// </summary>
		virtual protected void GetPaddings( ILayoutArea layoutArea, out float left, out float top, out float right, out float bottom ) {
			IStyle style = layoutArea.GetStyle();
			left = style==null ? 0 : style.PaddingLeft.ToTwips();
			top = style==null ? 0 : style.PaddingTop.ToTwips();
			right = style==null ? 0 : style.PaddingRight.ToTwips();
			bottom = style==null ? 0 : style.PaddingBottom.ToTwips();
		}
		/// <summary>
		/// Measures the text with the metrics provider in the item's text-layout culture, falling
		/// back to the current culture, and returns the size in twips rounded by the output units.
		/// </summary>
		static private SizeF MeasureContent( IPageContext context, ILayoutArea layoutArea, string text, bool isVertical ) {
			var culture = ( layoutArea.ReportItem as IServiceProvider )?.GetService( typeof( ITextLayoutService ) ) is ITextLayoutService tls
				? tls.CurrentCulture
				: CultureInfo.CurrentCulture;
			var style = layoutArea.GetStyle();
			var paddingWidth = style.PaddingLeft.ToTwips()+style.PaddingRight.ToTwips();
			var paddingHeight = style.PaddingTop.ToTwips()+style.PaddingBottom.ToTwips();
			var scaleX = layoutArea.ContentRange is ITextContentRange textContentRange ? textContentRange.ScaleX : 1f;
			// Width is divided by scaleX because scaled text is laid out wider before the scale
			// transform: 1800 twips of space at 0.9 allows 2000 twips.
			var w = ( layoutArea.Width-paddingWidth )/scaleX;
			var h = layoutArea.Height-paddingHeight;
			var measureSize = isVertical ? new SizeF( h, w ) : new SizeF( w, h );
			var fi = new FontInfo( style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration );
			var offset = context.MainContext.MetricsProvider.MeasureString( fi, text, style, measureSize.Width, measureSize.Height, culture );
			return new SizeF( HtmlStyleHelper.RoundByUnits( offset.Width, context.MainContext.Units, true, 1f ).ToTwips(), HtmlStyleHelper.RoundByUnits( offset.Height, context.MainContext.Units, true, 1f ).ToTwips() );
		}
		/// <summary>
		/// Returns an empty string for empty text and for areas whose paddings take up the whole
		/// width or height; otherwise trims trailing whitespace and HTML-encodes the text.
		/// </summary>
		protected string PrepareText( string text, ILayoutArea layoutArea, WrapMode wrapMode ) {
			if( string.IsNullOrEmpty( text ) )
				return string.Empty;
			GetPaddings(layoutArea, out float left, out float top, out float right, out float bottom);
			var horizontal = left+right;
			var vertical = top+bottom;
			if( horizontal>=layoutArea.Width || vertical>=layoutArea.Height )
				return string.Empty;
			text = text.TrimEnd();
			return HtmlWriter.HtmlEncode( text );
		}
		protected TextAreaRenderer() {
		}
	}
}
