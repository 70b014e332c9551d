/*
 * Translates section-report settings (controls, fonts, borders, lines, summaries, data fields,
 * rich text, formats) into page-report model values, mostly as ExpressionInfo strings or Length
 * values. Each method is a stateless static helper that a caller uses per control, and several
 * feed each other: ConvertCommonProperties chains location conversion, border conversion and
 * visibility, and DataFieldToExpression relies on GetFieldNamesFromExpression to find names to
 * rewrite. Values that cannot be mapped fall back to a default such as "Inherit", "Center" or
 * "RoundRect" and raise a Trace warning rather than an exception. Geometry is converted from
 * inches through twips, and negative coordinates are clamped or clipped to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Resources;
using System.Diagnostics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Imports.Rpx;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using System.Globalization;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static class ReportConverter
	{
		/// <summary>
		/// Fallback value for border style and width when the source has no border, has no
		/// thickness variant or is unrecognized.
		/// </summary>
		private const string Inherit = "Inherit";
		/// <summary>
		/// Used by InchesToLength: 0.5 inch becomes 720 twips.
		/// </summary>
		private const int TwipsPerInch = 1440;
		private const int PointsPerInch = 72;
		private const float CmsPerInch = 2.54f;
		private const float PointsPerUnit = 0.864f;

		/// <summary>
		/// The three converters below pass the enum member name straight through as the expression
		/// text.
		/// </summary>
		internal static ExpressionInfo ConvertWrapMode( WrapMode wrapMode )
		{
			return ExpressionInfo.FromString( wrapMode.ToString() );
		}

		internal static ExpressionInfo ConvertAlignment( TextAlignment textAlignment )
		{
			return ExpressionInfo.FromString( textAlignment.ToString() );
		}

		internal static ExpressionInfo ConvertVerticalAlignment( VerticalTextAlignment textAlignment )
		{
			return ExpressionInfo.FromString( textAlignment.ToString() );
		}

		/// <summary>
		/// Rewrites a summarized data field as a RunningValue or Globals expression whose scope
		/// comes from summaryType and summaryRunning. Fields without "Fields!", and a summaryType
		/// of None, come back unchanged. Example: "=Fields!Amount.Value" with Sum, SubTotal and
		/// group "Group1" gives =RunningValue(Fields!Amount.Value,Sum, "Group1").
		/// </summary>
		internal static ExpressionInfo ConvertSummaries( ExpressionInfo dataField, SummaryFunc summaryFunc, string summaryGroup, SummaryRunning summaryRunning, SummaryType summaryType, string itemName )
		{
			if ( dataField.Expression.IndexOf( "Fields!" ) == -1 )
				return dataField;
			// Drops the first character of the expression text, the leading '=', so the field can
			// be embedded inside the RunningValue call.
			string field = dataField.ToString().Substring( 1 );
			if ( summaryType != SummaryType.None )
			{
				// Page counts ignore the field and map to page-number globals; an unknown running
				// mode falls back to the current page number.
				if ( summaryType == SummaryType.PageCount )
				{
					switch ( summaryRunning )
					{
						case SummaryRunning.None: //Overall page, Section running sum
							return "=Globals!TotalPages";
						case SummaryRunning.All: //Overall page, All running sum
							return "=Globals!PageNumber";
						case SummaryRunning.Group: //Overall page, Group running sum
							return "=Globals!PageNumberInSection";
						default:
							Trace.TraceWarning( Strings.SummaryNotSupported, itemName );
							return "=Globals!PageNumber";
					}
				}
				else if ( summaryType == SummaryType.PageTotal )
				{
					// All three running modes produce the same expression, scoped to the page
					// number; only an unknown mode keeps the original field.
					switch ( summaryRunning )
					{
						case SummaryRunning.None: //Page, Section running sum
							return "=RunningValue(" + field + "," + summaryFunc + ", Globals!PageNumber)";
						case SummaryRunning.All: //Page, All running sum
							return "=RunningValue(" + field + "," + summaryFunc + ", Globals!PageNumber)"; //There is no difference in AR8
						case SummaryRunning.Group: //Page, Group running sum
							return "=RunningValue(" + field + "," + summaryFunc + ", Globals!PageNumber)";
						default:
							Trace.TraceWarning( Strings.SummaryNotSupported, itemName );
							return dataField;
					}
				}
				else if ( summaryType == SummaryType.GrandTotal )
				{
					// A scope of Nothing aggregates over the whole report; All and Group still
					// emit that expression but log a warning.
					switch ( summaryRunning )
					{
						case SummaryRunning.None: //Report, Section running sum
							return "=RunningValue(" + field + "," + summaryFunc + ", Nothing)";
						case SummaryRunning.All: //Report, All running sum
							Trace.TraceWarning( Strings.SummaryNotSupported, itemName );
							return "=RunningValue(" + field + "," + summaryFunc + ", Nothing)"; //There is no difference in AR8
						case SummaryRunning.Group: //Report, Group running sum
							Trace.TraceWarning( Strings.SummaryNotSupported, itemName );
							return "=RunningValue(" + field + "," + summaryFunc + ", Nothing)";
						default:
							Trace.TraceWarning( Strings.SummaryNotSupported, itemName );
							return dataField;
					}
				}
				else if ( summaryType == SummaryType.SubTotal )
				{
					// With no group name, the whole dataset is used as the aggregate scope.
					var dataSetName = string.IsNullOrEmpty( summaryGroup ) ? "DataSet1" : summaryGroup; //for whole report DataSet1 is used
					return "=RunningValue(" + field + "," + summaryFunc + ", \"" + dataSetName + "\")";
				}
			}
			return dataField;
		}

		/// <summary>
		/// Fills each of the four sides of the style. Style and width are always written, but a
		/// color only for sides that have a line, so sides without a border keep their existing
		/// color.
		/// </summary>
		internal static void ConvertBorder( Border border, Style style, string itemName )
		{
			if ( border.TopStyle != BorderLineStyle.None )
			{
				style.BorderStyle.Top = ConvertBorderStyle( border.TopStyle, itemName );
				style.BorderColor.Top = ConvertColor( border.TopColor );
			}
			else
			{
				style.BorderStyle.Top = ConvertBorderStyle( border.TopStyle, itemName );
			}
			style.BorderWidth.Top = ConvertBorderWidth( border.TopStyle );
			style.BorderStyle.Bottom = ConvertBorderStyle( border.BottomStyle, itemName );
			if ( border.BottomStyle != BorderLineStyle.None )
			{
				style.BorderColor.Bottom = ConvertColor( border.BottomColor );
			}
			style.BorderWidth.Bottom = ConvertBorderWidth( border.BottomStyle );
			style.BorderStyle.Left = ConvertBorderStyle( border.LeftStyle, itemName );
			if ( border.LeftStyle != BorderLineStyle.None )
			{
				style.BorderColor.Left = ConvertColor( border.LeftColor );
			}
			style.BorderWidth.Left = ConvertBorderWidth( border.LeftStyle );
			style.BorderStyle.Right = ConvertBorderStyle( border.RightStyle, itemName );
			if ( border.RightStyle != BorderLineStyle.None )
			{
				style.BorderColor.Right = ConvertColor( border.RightColor );
			}
			style.BorderWidth.Right = ConvertBorderWidth( border.RightStyle );
		}

		internal static ExpressionInfo ConvertColor( Color color )
		{
			// Named and hex colors pass through as returned. The rgb branch rewrites "rgb(10, 20,
			// 255)" by removing "rgb(" and ")", splitting it into three parts and formatting
			// "#0a14ff", which is then upper-cased to "#0A14FF".
			var output = ColorTranslator.ToHtml(color).ToString();
			if ( output.StartsWith( "rgb" ) )
			{
				// color in form rgb(r, g, b)
				output = output.Remove( 0, 4 );
				output = output.Remove( output.Length - 1, 1 );
				// int.Parse accepts the leading space left after each comma.
				string[] split = output.Split( new[] { ',' }, 3 );
				// QuaveRen 8 supported only HEX colors
				output = string.Format( CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}", int.Parse( split[0], CultureInfo.InvariantCulture ), int.Parse( split[1], CultureInfo.InvariantCulture ), int.Parse( split[2], CultureInfo.InvariantCulture ) );
				output = output.ToUpper( CultureInfo.InvariantCulture );
			}

			return ExpressionInfo.FromString( output );
		}

		/// <summary>
		/// Thick variants collapse to their base style name; the thickness is carried separately by
		/// ConvertBorderWidth.
		/// </summary>
		internal static ExpressionInfo ConvertBorderStyle( BorderLineStyle borderLineStyle, string itemName )
		{
			string borderStyle;
			switch ( borderLineStyle )
			{
				case BorderLineStyle.None:
					borderStyle = Inherit;
					break;
				case BorderLineStyle.Solid:
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ExtraThickSolid:
					borderStyle = "Solid";
					break;
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					borderStyle = "Double";
					break;
				case BorderLineStyle.DashDot:
				case BorderLineStyle.ThickDashDot:
					borderStyle = "DashDot";
					break;
				case BorderLineStyle.Dash:
				case BorderLineStyle.ThickDash:
					borderStyle = "Dashed";
					break;
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.ThickDashDotDot:
					borderStyle = "DashDotDot";
					break;
				case BorderLineStyle.Dot:
				case BorderLineStyle.ThickDot:
					borderStyle = "Dotted";
					break;
				default:
					borderStyle = Inherit;
					Trace.TraceWarning( Strings.BorderStyleNotRecognized, itemName );
					break;
			}

			return ExpressionInfo.FromString( borderStyle );
		}

		/// <summary>
		/// Only thick styles get an explicit width: 2pt for the thick variants and 4pt for
		/// ExtraThickSolid; everything else inherits.
		/// </summary>
		internal static ExpressionInfo ConvertBorderWidth( BorderLineStyle borderLineStyle )
		{
			string borderWidth = Inherit;
			switch ( borderLineStyle )
			{
				case BorderLineStyle.ThickSolid:
				case BorderLineStyle.ThickDouble:
				case BorderLineStyle.ThickDash:
				case BorderLineStyle.ThickDashDot:
				case BorderLineStyle.ThickDot:
				case BorderLineStyle.ThickDashDotDot:
					borderWidth = "2pt";
					break;
				case BorderLineStyle.ExtraThickSolid:
					borderWidth = "4pt";
					break;
			}

			return ExpressionInfo.FromString( borderWidth );
		}

		/// <summary>
		/// Sets default border width, color and style for a line. The width is half the source
		/// weight in points, clamped to the range .25pt to 20pt: weight 1 gives .5pt, and weight 60
		/// gives 30pt, clamped to 20pt.
		/// </summary>
		internal static void ConvertLineStyle( Style style, Color lineColor, LineStyle lineStyle, float lineWeight, string itemName )
		{
			Length linewidthMin = SectionLineWeightToPoints( lineWeight );
			if ( linewidthMin < (Length) ".25pt" )
				linewidthMin = (Length) ".25pt";
			if ( linewidthMin > (Length) "20pt" )
				linewidthMin = (Length) "20pt";
			style.BorderWidth.Default = ExpressionInfo.FromString( linewidthMin.ToString( CultureInfo.InvariantCulture ) );
			style.BorderColor.Default = ConvertColor( lineColor );

			string borderStyle;
			switch ( lineStyle )
			{
				case LineStyle.Transparent:
					borderStyle = "Transparent";
					break;
				case LineStyle.Solid:
					borderStyle = "Solid";
					break;
				case LineStyle.DashDot:
					borderStyle = "DashDot";
					break;
				case LineStyle.Dash:
					borderStyle = "Dashed";
					break;
				case LineStyle.DashDotDot:
					borderStyle = "DashDotDot";
					break;
				case LineStyle.Dot:
					borderStyle = "Dotted";
					break;
				case LineStyle.Double:
					borderStyle = "Double";
					break;
				default:
					borderStyle = Inherit;
					Trace.TraceWarning( Strings.BorderStyleNotRecognized, lineStyle );
					break;
			}
			style.BorderStyle.Default = ExpressionInfo.FromString( borderStyle );
		}

		internal static ExpressionInfo ConvertDirection( bool rightToLeft )
		{
			if ( rightToLeft )
				return ExpressionInfo.FromString( "RTL" );
			else
				return ExpressionInfo.FromString( "LTR" );
		}

		internal static ExpressionInfo ConvertMinCondenseRate( int minCondenseRate )
		{
			return ExpressionInfo.FromString( minCondenseRate.ToString() );
		}

		/// <summary>
		/// Copies name, geometry, border and visibility from a source control. Lines need
		/// endpoint-based geometry, so they take a separate path from other controls.
		/// </summary>
		internal static void ConvertCommonProperties( ARControl arControl, ReportItem reportItem, Length width, bool arrangeByWidth )
		{
			reportItem.Name = arControl.Name;
			if ( arControl is SectionReportModel.Line )
				ConvertLineLocationProperties( (SectionReportModel.Line) arControl, (PageReportModel.Line) reportItem );
			else
				ConvertLocationProperties( arControl, reportItem );
			// Keeps the item inside the container width: with a width of 6in, an item at left 5in
			// and 2in wide is shrunk to 1in; an item at left 7in is moved to 6in and its width
			// becomes 0.
			if ( arrangeByWidth )
			{
				if ( reportItem.Left > width )
					reportItem.Left = width;
				if ( reportItem.Left + reportItem.Width > width )
					reportItem.Width = width - reportItem.Left;
			}

			ConvertBorder( arControl.Border, reportItem.Style, arControl.Name );
			// Hidden is the inverse of Visible, stored as the text "True" or "False".
			reportItem.Visibility.Hidden = ExpressionInfo.FromString( ( !arControl.Visible ).ToString() );
		}

		/// <summary>
		/// Clips negative endpoint coordinates first, then takes Top and Left from the endpoint
		/// with the smaller Y. Width keeps the sign of the X change from that upper point to the
		/// lower one, and Height is the absolute Y difference.
		/// </summary>
		internal static void ConvertLineLocationProperties( SectionReportModel.Line srline, PageReportModel.Line prline )
		{
			CropOutside( srline );
			if ( srline.Y1 < srline.Y2 )
			{
				prline.Top = InchesToLength( srline.Y1 );
				prline.Left = InchesToLength( srline.X1 );
				prline.Width = InchesToLength( srline.X2 - srline.X1 );
				prline.Height = InchesToLength( Math.Abs( srline.Y2 - srline.Y1 ) );
			}
			else if ( srline.Y2 < srline.Y1 )
			{
				prline.Top = InchesToLength( srline.Y2 );
				prline.Left = InchesToLength( srline.X2 );
				prline.Width = InchesToLength( srline.X1 - srline.X2 );
				prline.Height = InchesToLength( Math.Abs( srline.Y1 - srline.Y2 ) );
			}
			else
				ConvertLocationProperties( srline, prline );
		}

		/// <summary>
		/// Moves any endpoint with a negative X or Y onto the zero axis along the line itself. The
		/// slopes from the original deltas stay valid because clipping along the line keeps its
		/// direction. Example: from (-1, 0) to (1, 2), the slope is 1 and ros is -1, so the first
		/// point becomes (0, 1), which lies on y = x + 1.
		/// </summary>
		private static void CropOutside( SectionReportModel.Line line )
		{
			var dx = Math.Abs( line.X2 - line.X1 );
			var dy = Math.Abs( line.Y2 - line.Y1 );
			float x = dx, y = dy;

			float fx, fy;
			// Vertical and horizontal lines get a slope of zero instead of dividing by zero; for
			// them only the clamped coordinate changes.
			if ( x != 0 )
				fy = y / x;
			else
				fy = 0.0f;
			fx = y == 0 ? 0 : x / y;
			// These signs orient each slope so the shift of the other coordinate goes toward the
			// opposite endpoint.
			var ros = Math.Sign( line.Y1 - line.Y2 );
			var ron = Math.Sign( line.Y2 - line.Y1 );
			var cos = Math.Sign( line.X1 - line.X2 );
			var con = Math.Sign( line.X2 - line.X1 );
			(line.X1, line.Y1) = GetPointInBounds( line.X1, line.Y1, fy * ros );
			(line.Y1, line.X1) = GetPointInBounds( line.Y1, line.X1, fx * cos );
			(line.X2, line.Y2) = GetPointInBounds( line.X2, line.Y2, fy * ron );
			(line.Y2, line.X2) = GetPointInBounds( line.Y2, line.X2, fx * con );
		}

		/// <summary>
		/// Leaves the point alone when the first coordinate is non-negative; otherwise sets it to
		/// zero and shifts the second coordinate by k times the overshoot.
		/// </summary>
		private static (float X, float Y) GetPointInBounds( float x, float y, float k )
		{
			if ( x >= 0 )
			{
				return (x, y);
			}
			else
			{
				return (0, y + k * x);
			}
		}

		/// <summary>
		/// Negative top and left are clamped to zero without adjusting height or width, so the item
		/// shifts rather than shrinks.
		/// </summary>
		internal static void ConvertLocationProperties( ARControl arControl, ReportItem reportItem )
		{
			Length top = InchesToLength( arControl.Top );
			Length left = InchesToLength( arControl.Left );
			if ( left < Length.Zero )
				left = Length.Zero;
			if ( top < Length.Zero )
				top = Length.Zero;
			reportItem.Top = top;
			reportItem.Left = left;
			reportItem.Height = InchesToLength( arControl.Height );
			reportItem.Width = InchesToLength( arControl.Width );
		}
		/// <summary>
		/// Assigns z-indexes in control order, restarting at 0 for each section. Controls that were
		/// not converted are skipped and do not use up an index.
		/// </summary>
		internal static void ConvertZLevel( IEnumerable<Section> sections, Dictionary<ARControl, ReportItem> convertedItems )
		{
			foreach ( Section section in sections )
			{
				var zLevel = 0;
				foreach ( ARControl arControl in section.Controls )
				{
					if ( !convertedItems.ContainsKey( arControl ) )
					{
						continue;
					}
					convertedItems[arControl].ZIndex = zLevel++;
				}
			}
		}

		/// <summary>
		/// Bold and italic are only set when present, leaving other values untouched. The size is
		/// rounded to two decimals by FloatToPoints.
		/// </summary>
		internal static void ConvertFont( Font font, Style style, string itemName )
		{
			style.FontFamily = ExpressionInfo.FromString( font.Name );
			style.FontSize = FloatToPoints( font.SizeInPoints );
			if ( font.Bold )
				style.FontWeight = ExpressionInfo.FromString( "Bold" );
			if ( font.Italic )
				style.FontStyle = ExpressionInfo.FromString( "Italic" );

			if ( font.Underline )
				style.TextDecoration = ExpressionInfo.FromString( "Underline" );
			if ( font.Strikeout )
				style.TextDecoration = ExpressionInfo.FromString( "LineThrough" );
			// Only one text decoration can be stored, so when both underline and strikeout are
			// set, LineThrough wins and a warning records the lost underline.
			if ( font.Underline && font.Strikeout )
			{
				style.TextDecoration = ExpressionInfo.FromString( "LineThrough" );
				Trace.TraceWarning( Strings.UnderlineAndStrikeout, itemName, "LineThrough" );
			}
		}

		internal static ExpressionInfo ConvertTextJustify( TextJustify textJustify )
		{
			switch ( textJustify )
			{
				case TextJustify.Auto:
					return ExpressionInfo.FromString( "Auto" );
				case TextJustify.Distribute:
					return ExpressionInfo.FromString( "Distribute" );
				case TextJustify.DistributeAllLines:
					return ExpressionInfo.FromString( "DistributeAllLines" );
				default:
					Trace.TraceWarning( Strings.UnknownTextJustifyValue, textJustify, TextJustify.Auto );
					return ExpressionInfo.FromString( "Auto" );
			}
		}

		internal static ExpressionInfo ConvertShapeStyle( ShapeType style, string itemName )
		{
			switch ( style )
			{
				case ShapeType.Rectangle:
					return ExpressionInfo.FromString( "Rectangle" );
				case ShapeType.Ellipse:
					return ExpressionInfo.FromString( "Ellipse" );
				case ShapeType.RoundRect:
					return ExpressionInfo.FromString( "RoundRect" );
				default:
					Trace.TraceWarning( Strings.UnknownShapeType, style, "RoundRect", itemName );
					return ExpressionInfo.FromString( "RoundRect" );
			}
		}

		/// <summary>
		/// Each corner that has a value is a percentage of half the side length: a 1-inch side
		/// gives 36pt, so 50% becomes 18pt. Corners without a value stay unset.
		/// </summary>
		internal static RoundingRadius ConvertCornerRadius( CornersRadius cornerRadius, float sideInches )
		{
			var roundingRadius = new RoundingRadius();
			float points = ReportConverter.InchesToPoints( sideInches ) / 2f;
			if ( cornerRadius.Default.HasValue )
				roundingRadius.Default = GetRoundingRadius( cornerRadius.Default.Value, points );
			if ( cornerRadius.TopLeft.HasValue )
				roundingRadius.TopLeft = GetRoundingRadius( cornerRadius.TopLeft.Value, points );
			if ( cornerRadius.TopRight.HasValue )
				roundingRadius.TopRight = GetRoundingRadius( cornerRadius.TopRight.Value, points );
			if ( cornerRadius.BottomLeft.HasValue )
				roundingRadius.BottomLeft = GetRoundingRadius( cornerRadius.BottomLeft.Value, points );
			if ( cornerRadius.BottomRight.HasValue )
				roundingRadius.BottomRight = GetRoundingRadius( cornerRadius.BottomRight.Value, points );
			return roundingRadius;
		}

		private static ExpressionInfo GetRoundingRadius( float roundingPercent, float points )
		{
			return ExpressionInfo.FromString( Convert.ToString( roundingPercent / 100f * points, CultureInfo.InvariantCulture ) + "pt" );
		}

		/// <summary>
		/// Zoom keeps the aspect ratio (FitProportional) and Stretch fills the box (Fit); anything
		/// unrecognized becomes AutoSize with a warning.
		/// </summary>
		internal static ImageSizing ConvertImageSizing( SizeModes sizeMode, string itemName )
		{
			switch ( sizeMode )
			{

				case SizeModes.Clip:
					return ImageSizing.Clip;
				case SizeModes.Zoom:
					return ImageSizing.FitProportional;
				case SizeModes.Stretch:
					return ImageSizing.Fit;
				default:
					Trace.TraceWarning( Strings.UnknownSizingMode, sizeMode, ImageSizing.AutoSize, itemName );
					return ImageSizing.AutoSize;
			}
		}

		/// <summary>
		/// Maps each corner or center position to a horizontal and vertical pair; unlisted
		/// positions are centered with a warning.
		/// </summary>
		internal static void ConvertPictureAlignment( PictureAlignment pictureAlignment, PageReportModel.Image image, string itemName )
		{
			switch ( pictureAlignment )
			{
				case PictureAlignment.TopLeft:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Left" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Top" );
					break;
				case PictureAlignment.TopRight:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Right" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Top" );
					break;
				case PictureAlignment.Center:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Center" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Middle" );
					break;
				case PictureAlignment.BottomLeft:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Left" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Bottom" );
					break;
				case PictureAlignment.BottomRight:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Right" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Bottom" );
					break;
				default:
					image.HorizontalAlignment = ExpressionInfo.FromString( "Center" );
					image.VerticalAlignment = ExpressionInfo.FromString( "Middle" );
					Trace.TraceWarning( Strings.UnknownPictureAlignment, pictureAlignment, "Center", itemName );
					break;
			}
		}

		/// <summary>
		/// Adds the background color as a new entry at the end of the RTF color table, then points
		/// every \highlight0 at it. With two \red entries already present, the new entry has index
		/// 3 (index 0 is the automatic entry before the first ';'), so \highlight0 becomes
		/// \highlight3.
		/// </summary>
		internal static string FixRtf( string rtf, Color backgroundColor )
		{
			// The pattern does not cross line breaks, so it takes the color table group up to the
			// last '}' on its line. If there is no table, the RTF is returned unchanged.
			var highlightsDescription = Regex.Match( rtf, @"{\\colortbl ;.*}" ).ToString();
			if ( !string.IsNullOrEmpty( highlightsDescription ) )
			{
				int colorCount = Regex.Matches( highlightsDescription, @"\\red" ).Count;
				string highlightToAdd = string.Format( "\\red{0}\\green{1}\\blue{2}", backgroundColor.R, backgroundColor.G, backgroundColor.B );
				string newHighlightsDescription = highlightsDescription.Replace( ";}", ";" + highlightToAdd + ";}" );
				rtf = rtf.Replace( highlightsDescription, newHighlightsDescription );
				// The preceding non-backslash character, captured and put back as $1, keeps an
				// escaped backslash followed by "highlight0" from being rewritten.
				rtf = Regex.Replace( rtf, @"([^\\])(\\highlight0)", "$1\\highlight" + "" + ( colorCount + 1 ) );
			}
			return rtf;
		}

		/// <summary>
		/// Converts RTF to HTML and registers its images as embedded images. Slashes in image keys
		/// become underscores, and the HTML references are rewritten the same way so they still
		/// match: "img/pic.jpg" becomes "img_pic.jpg".
		/// </summary>
		internal static string RtfToHtml( string rtf, string imagesPrefix, EmbeddedImageCollection embeddedImages )
		{
			var conversionResult = Rtf2Html.RtfToHtmlConverter.RtfToHtml( rtf, imagesPrefix, true );
			foreach ( var image in conversionResult.Content )
			{
				var embeddedImage = new EmbeddedImage();
				embeddedImage.Name = image.Key.Replace( "/", "_" );
				// An image whose name is already in the collection is not added again; the
				// existing entry is kept.
				if( !(embeddedImages.Any( img => img.Name == embeddedImage.Name )))
				{
					embeddedImage.MIMEType = GetMimeType( Path.GetExtension( embeddedImage.Name ) );
					embeddedImage.ImageData = Convert.ToBase64String( image.Value );
					embeddedImages.Add( embeddedImage );
				}
			}
			return conversionResult.Html.Replace( $"{imagesPrefix}/", $"{imagesPrefix}_" );
		}

		/// <summary>
		/// The extension check ignores case, and an empty or unlisted extension defaults to PNG.
		/// </summary>
		private static string GetMimeType( string extension )
		{
			if ( !string.IsNullOrEmpty( extension ) )
			{
				var ext = extension.ToLowerInvariant();
				switch ( ext )
				{
					case ".jpeg":
					case ".jpg":
						return "image/jpeg";
					case ".bmp":
						return "image/bmp";
					case ".emf":
						return "image/x-emf";
				}
			}
			return "image/png";
		}

		/// <summary>
		/// Adds the XHTML namespace and language attributes to a plain "&lt;html&gt;" tag and
		/// prefixes the XHTML 1.0 Transitional doctype. An opening tag that already has attributes
		/// is left as is.
		/// </summary>
		internal static string HtmlToXHtml( string html )
		{
			var modifiedHtml = html.Replace( "<html>", "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\" lang=\"en\">" );
			return "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/xhtml1-transitional.dtd\">" + modifiedHtml;
		}

		internal static string ConvertBarcodeAlignment( StringAlignment alignment, string itemName )
		{
			switch ( alignment )
			{
				case StringAlignment.Near:
					return "Left";
				case StringAlignment.Center:
					return "Center";
				case StringAlignment.Far:
					return "Right";
				default:
					Trace.TraceWarning( Strings.UnknownBarcodeAlignment, alignment, itemName, "Center" );
					return "Center";
			}
		}

		/// <summary>
		/// Named format names are matched case-insensitively and mapped to .NET format strings.
		/// Null or empty returns an empty string, and any other text passes through unchanged as a
		/// custom format.
		/// </summary>
		internal static string ConvertArFormat( string outputFormat )
		{
			if ( string.IsNullOrEmpty( outputFormat ) )
				return string.Empty;
			switch ( outputFormat.ToLower() )
			{
				case "fixed":
					return "0.00";
				case "general number":
				case "general date":
					return "G";
				case "standard":
					return "N2";
				case "currency":
					return "C";
				case "scientific":
					return "E";
				case "medium date":
				case "long date":
					return "D";
				case "medium time":
				case "long time":
					return "T";
				case "short date":
					return "d";
				case "short time":
					return "t";
				case "percent":
					return "0.00%";
			}
			return outputFormat;
		}

		/// <summary>
		/// Extracts candidate field and parameter names from an expression. Example:
		/// "xpath:Orders/Total * 2 + \"abc\"" becomes "xpath:Orders|Total*2+", which splits into
		/// "xpath:Orders|Total" and "2"; only the name is kept, and it is restored to
		/// "xpath:Orders/Total".
		/// </summary>
		internal static string[] GetFieldNamesFromExpression( string expression )
		{
			//clear constants
			string expressionWithoutStrings = Regex.Replace( expression, "\".*?\"", string.Empty );

			//clear spaces
			string expressionWithoutSpaces = expressionWithoutStrings.Replace( " ", string.Empty );

			//separate first expression part
			string firstExpressionPart = Regex.Replace( expressionWithoutSpaces, @"(xpath:\w*?)/(\w*)", @"$1|$2" );

			// '!' is a separator, so "Fields!Amount" yields "Fields" and "Amount". Only tokens
			// starting with a letter or '@' survive, which drops numbers.
			string[] parameters = firstExpressionPart.Split( new[] { '+', '-', '*', '/', '&', '!', '>', '<', '=' }, StringSplitOptions.RemoveEmptyEntries ).Where( s => char.IsLetter( s[0] ) || s[0] == '@' ).ToArray();
			for ( int i = 0; i < parameters.Length; i++ )
			{
				if ( parameters[i].StartsWith( "xpath:" ) )
					parameters[i] = parameters[i].Replace( '|', '/' );
			}

			//cut function params
			int j = 0;
			// Keeps only the part before the first dot, so "Qty.Value" becomes "Qty".
			while ( j < parameters.Length )
			{
				if ( parameters[j].Contains( "." ) )
					parameters[j] = parameters[j].Substring( 0, parameters[j].IndexOf( '.' ) );

				j++;
			}

			return parameters;
		}

		internal static Length InchesToLength( float inches )
		{
			return Length.FromTwips( inches * ReportConverter.TwipsPerInch, Length.Unit.Inches );
		}

		internal static float InchesToPoints( float inches )
		{
			return ReportConverter.PointsPerInch * inches;
		}

		internal static float InchesToCm( float inches )
		{
			return ReportConverter.CmsPerInch * inches;
		}

		/// <summary>
		/// Scales by the PointsPerUnit constant.
		/// </summary>
		internal static float UnitsToPoints( float units )
		{
			return ReportConverter.PointsPerUnit * units;
		}

		/// <summary>
		/// Rounds to two decimals and always uses '.' as the separator: 10.456 becomes "10.46pt".
		/// </summary>
		internal static ExpressionInfo FloatToPoints( float floatPoints )
		{
			return ExpressionInfo.FromString( Convert.ToString( (float) Math.Round( floatPoints, 2 ), CultureInfo.InvariantCulture ) + "pt" );
		}

		internal static Length SectionLineWeightToPoints( float weight )
		{
			// weight in AR8 is value of borderwidth
			return new Length( ( weight / 2 ).ToString( CultureInfo.InvariantCulture ) + "pt" );
		}

		/// <summary>
		/// Rewrites each name found in the field text into an expression reference and prefixes
		/// '='. Example: "Price * Qty" becomes "=Fields!Price.Value * Fields!Qty.Value". A null or
		/// empty field is returned as is, without '='.
		/// </summary>
		internal static ExpressionInfo DataFieldToExpression( string dataField, string itemName, bool isXmlDatasource = false )
		{
			if ( !string.IsNullOrEmpty( dataField ) )
			{
				string[] parameters = GetFieldNamesFromExpression( dataField );

				if ( isXmlDatasource )
				{
					//in case of XmlDataSource first parameter is 'from' and the last is 'path'
					//all other parameters are 'predicate'
					parameters = parameters.Length > 0 ? new[] {parameters.Last()} : parameters;
				}

				//select parameters that contain x-paths to data fields and parameters
				foreach ( var parameter in parameters )
				{
					// Attribute names become an item lookup: "@id" becomes
					// Fields.Item("@id").Value.
					if (parameter.Contains("@")) //@AttributeName
					{							
						dataField = dataField.Replace(parameter, "Fields.Item(\"" + parameter + "\").Value");
					}
					else if ( ReportConverter.DataFieldIsXpathParameter( parameter ) )
					{
						// "xpath:Orders/Total" keeps the text after the first slash
						// ("Fields!Total.Value"); without a slash, only the "xpath:" prefix is
						// dropped.
						dataField = dataField.Replace(
							parameter, "Fields!" + parameter.Substring(
								parameter.Contains("/")
									? (parameter.IndexOf('/') + 1)
									: ("xpath:".Length)
								) + ".Value");
					}
					else if (ReportConverter.DataFieldIsReportParameter(parameter))
					{							
						// "param:Year" becomes "Parameters!Year.Value".
						dataField = dataField.Replace(parameter, "Parameters!" + parameter.Substring("param:".Length) + ".Value");
					}
					else if (isXmlDatasource)
					{
						// For XML sources the whole field is replaced by a reference to the last
						// name, discarding the rest of the text.
						dataField = "Fields!" + parameter + ".Value";
					}
					else //All other
					{
						dataField = dataField.Replace(parameter, "Fields!" + parameter + ".Value");
					}
				}

				// An expression that already starts with '=' is not prefixed a second time.
				if ( !dataField.StartsWith( "=" ) )
				{
					dataField = "=" + dataField;
				}
			}

			return ExpressionInfo.FromString( dataField );
		}

		internal static ExpressionInfo DoubleToExpression( double value )
		{
			if ( double.IsNaN( value ) )
				return ExpressionInfo.EmptyString;
			// Uses the invariant culture, so the decimal separator is always a period.
			// NaN becomes an empty expression.
			return ExpressionInfo.FromString( value.ToString( CultureInfo.InvariantCulture ) );
		}

		internal static string ReportParameterNameFromKey( string parameterKey )
		{
			// Strips the "param:" prefix when present and returns the key unchanged otherwise.
			return parameterKey.StartsWith( "param:" ) ? parameterKey.Substring( "param:".Length ) : parameterKey;
		}

		internal static bool DataFieldIsXpathParameter( string dataField )
		{
			return !string.IsNullOrEmpty( dataField ) && dataField.StartsWith( "xpath:" );
		}

		internal static bool DataFieldIsReportParameter( string dataField )
		{
			return !string.IsNullOrEmpty( dataField ) && dataField.StartsWith( "param:" );
		}

		/// <summary>
		/// Unlike the two checks above, these two require a non-null string; they are exact
		/// opposites of each other.
		/// </summary>
		internal static bool DataFieldIsReference( string dataField )
		{
			return !dataField.StartsWith( "=" );
		}

		internal static bool DataFieldIsExpression( string dataField )
		{
			return dataField.StartsWith( "=" );
		}

		/// <summary>
		/// Builds a name by dropping everything before the first letter (modifier letters excluded)
		/// and then replacing each character that is not a letter, digit, mark or connector with
		/// '_'. Example: "12 Total Sales!" becomes "Total_Sales_"; a string with no letter becomes
		/// empty.
		/// </summary>
		internal static string RemoveInvalidNameCharacters( string sourceString )
		{
			//remove invalid characters from beginning of string
			var leftNameCharacterRegex = new Regex( @"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*",
				RegexOptions.IgnorePatternWhitespace );
			var leftNameString = leftNameCharacterRegex.Match( sourceString ).ToString();

			//remove invalid characters that were found further in string
			var nameCharacterRegex = new Regex( @"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]",
				RegexOptions.IgnorePatternWhitespace );

			return nameCharacterRegex.Replace( leftNameString, "_" );
		}

		/// <summary>
		/// Negative values become 0 with a warning. NaN fails the &gt;= 0 test, so it also becomes
		/// 0 with a warning.
		/// </summary>
		internal static float ProcessValue( float value, string propertyName, string controlName )
		{
			if ( value >= 0 )
				return value;
			Trace.TraceWarning( Strings.ValueValidationOccured, propertyName, controlName, value );
			return 0;
		}


	}
}
