using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using Container = GrapeCity.QuaveRen.PageReportModel.Container;
using Rectangle = System.Drawing.Rectangle;
using Image = System.Drawing.Image;
using BackgroundRepeat = GrapeCity.QuaveRen.PageReportModel.BackgroundRepeat;

using Behavior = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using Designers = GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using Tools = GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

	internal static partial class Utils
	{
		

		private static void SetUniqueDataElementName(ReportItem item, IContainer container)
		{
			// A null item, or a container without components, leaves the name untouched.
			if ( item == null || container.Components == null )
			{
				return;
			}

			if ( item.Parent != null )
				return;

			// Only items without a Parent are checked. The set holds the data element names of
			// every ReportItem in the container, and a clash gets a new name from
			// CreateDataElementName based on that set.
			var set = new HashSet<string>(container.Components.OfType<ReportItem>().Select(it => it.DataElementName));
			if ( set.Contains(item.DataElementName) )
			{
				item.DataElementName = PersistenceFilter.CreateDataElementName(set, item);
			}
		}

		// Change Grouping Name in all Expressions
		private static void ChangeGroupingNameInExpressions(ReportItem reportItem, string oldName, string newName)
		{
			// Renaming is a plain substring replace inside each identifier that ReplaceIdentifier
			// visits. For charts, group parents and data values change, but no nested items are
			// visited.
			if ( reportItem is Chart )
			{

				foreach ( CategoryGrouping categoryGrouping in ( reportItem as Chart ).CategoryGroupings )
				{
					categoryGrouping.DynamicCategories.Grouping.Parent = 
						categoryGrouping.DynamicCategories.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
				}

				foreach ( SeriesGrouping seriesGrouping in ( reportItem as Chart ).SeriesGroupings )
				{
					seriesGrouping.DynamicSeries.Grouping.Parent = 
						seriesGrouping.DynamicSeries.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
				}

				foreach ( ChartSeries ser in ( reportItem as Chart ).ChartData )
				{
					foreach ( DataPoint dp in ser.DataPoints )
					{
						foreach ( DataValue dv in dp.DataValues )
						{
							dv.Value = dv.Value.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
						}
					}
				}
			}

			// Table groups are renamed only when Details exists. Items in the detail rows are
			// handled recursively.
			if ( reportItem is Table && ( reportItem as Table ).Details != null )
			{
				// Grouping
				( reportItem as Table ).Details.Grouping.Parent = 
					( reportItem as Table ).Details.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );

				foreach ( TableGroup group in ( reportItem as Table ).TableGroups )
				{
					group.Grouping.Parent = group.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
				}

				// Expressions
				foreach ( TableRow row in ( reportItem as Table ).Details.TableRows )
				{
					foreach ( TableCell cell in row.TableCells )
					{
						foreach ( ReportItem item in cell.ReportItems )
						{
							ChangeGroupingNameInExpressions( item, oldName, newName );
						}
					}
				}
			}

			if ( reportItem is Matrix )
			{
				// Grouping
				foreach ( ColumnGrouping group in ( reportItem as Matrix ).ColumnGroupings )
				{
					group.DynamicColumns.Grouping.Parent = 
						group.DynamicColumns.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
				}

				foreach ( RowGrouping group in ( reportItem as Matrix ).RowGroupings )
				{
					group.DynamicRows.Grouping.Parent = 
						group.DynamicRows.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
				}

				// Expressions
				foreach ( ReportItem item in ( reportItem as Matrix ).ReportItemsInScope )
				{
					ChangeGroupingNameInExpressions( item, oldName, newName );
				}
			}

			if ( reportItem is CustomReportItem )
			{
				// Grouping
				foreach ( DataGrouping group in ( (IScopeDefinition)reportItem ).ChildScopes.Cast<object>().Where( c => c is DataGrouping ).Cast<DataGrouping>() )
				{
					group.Grouping.Parent = group.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );

					// Expressions
					foreach ( ReportItem item in group.ReportItems )
					{
						ChangeGroupingNameInExpressions( item, oldName, newName );
					}
				}

				foreach ( ReportItem item in ( (IScopeDefinition)reportItem ).ReportItemsInScope )
				{
					ChangeGroupingNameInExpressions( item, oldName, newName );
				}
			}

			// For Tablix
			if ( reportItem is Tablix )
			{
				// Grouping
				foreach ( DataGrouping group in ( reportItem as Tablix ).ChildScopes.Cast<object>().Where( c => c is DataGrouping ).Cast<DataGrouping>() )
				{
					group.Grouping.Parent = group.Grouping.Parent.ReplaceIdentifier( s => s.Replace( oldName, newName ) );

					// Expressions
					foreach ( ReportItem item in group.ReportItems )
					{
						ChangeGroupingNameInExpressions( item, oldName, newName );
					}
				}

				// Expressions
				foreach ( ReportItem item in ( reportItem as Tablix ).ReportItemsInScope )
				{
					ChangeGroupingNameInExpressions( item, oldName, newName );
				}
			}

			if ( reportItem is TextBox )
			{
				( reportItem as TextBox ).Value = ( reportItem as TextBox ).Value.ReplaceIdentifier( s => s.Replace( oldName, newName ) );
			}
		}

		// Copy the resources associated with the specified component whose name has been
		// modified from the specified old name to the specified new name.
		private static void CopyItemResources( IDesignerHost designerHost, IComponent component, string oldItemName, string newItemName )
		{
			// Names that differ only by case still count as a change. Identical names copy
			// nothing.
			if ( string.Equals( oldItemName, newItemName, StringComparison.InvariantCulture ) )
				return;

			ReportComponentDesigner designer = designerHost.GetDesigner( component ) as ReportComponentDesigner;
			// Localized values are copied only when the component has a ReportComponentDesigner
			// whose report exists.
			if ( designer != null )
			{
				Report report = designer.ReportDesigner.Report;
				if ( report != null )
				{
					CopyLocalizedValues( report, oldItemName, newItemName );
				}
			}
		}

		internal static bool NameExists( INameCreationService nameCreationService, IContainer container, string name, IComponent component )
		{
			NameCreationService service = nameCreationService as NameCreationService;
			// component is passed only to the concrete NameCreationService. Any other service
			// falls back to the static check by name alone.
			return service == null ? NameCreationService.NameExists( container, name ) : service.CheckNameExists( container, name, component );
		}

		internal static bool NameExists( IEnumerable groupingCollection, string name, IComponent component )
		{
			return NameCreationService.CheckNameExists( groupingCollection, name, component );
		}

		internal static bool NameExists( IEnumerable groupingCollection, string name )
		{
			return NameCreationService.CheckNameExists( groupingCollection, name, null );
		}

		/// <summary>
		/// Deserializes the <see cref="GrapeCity.QuaveRen.PageReportModel.IReportComponent"/> object specified in the form of a <see cref="Stream"/> using
		/// the specified designer host and component serialization service and siting the component onto a real component descriptor.
		/// </summary>
		/// <param name="host">An object that must specify the <see cref="IDesignerHost"/> object with which to associate the serialized
		/// object after it is deserialized.</param>
		/// <param name="serializer">An object that must specify the <see cref="IComponentSerializationService"/> object with which
		/// to deserialize the component.</param>
		/// <param name="fromStream">The <see cref="Stream"/> object that contains the <see cref="GrapeCity.QuaveRen.PageReportModel.IReportComponent"/>
		/// to be deserialized and must specify the stream from which to deserialize the component.</param>
		/// <param name="ownerPropertyDescriptor">An identifier for the owner of the content, typically the descriptor representing a page header or footer.</param>
		/// <returns>The <see cref="GrapeCity.QuaveRen.PageReportModel.IReportComponent"/> object specified in the form of a <see cref="Stream"/>, deserialized
		/// using the specified designer host and component serialization service and sited onto a real component descriptor.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="host"/> is null.-or-<paramref name="serializer"/> is null.-or-<paramref name="fromStream"/> is null.</exception>
		public static IReportComponent DeserializeReportComponent( IDesignerHost host, IComponentSerializationService serializer, Stream fromStream, PropertyDescriptor ownerPropertyDescriptor )
		{
			// Deserialization, including attaching a page header or footer, finishes before the
			// component is sited.
			IReportComponent component = DeserializeReportComponentWithoutSiting( host, serializer, fromStream, ownerPropertyDescriptor );
			SiteReportComponent( host, component );
			return component;
		}

		/// <summary>
		/// Deserializes the <see cref="IReportComponent"/> object specified in the form of a <see cref="Stream"/> using
		/// the specified designer host and component serialization service without siting the component.
		/// </summary>
		/// <param name="host">An object that must specify the <see cref="IDesignerHost"/> object with which to associate the serialized
		/// object after it is deserialized.</param>
		/// <param name="serializer">An object that must specify the <see cref="IComponentSerializationService"/> object with which
		/// to deserialize the component.</param>
		/// <param name="fromStream">The <see cref="Stream"/> object that contains the <see cref="IReportComponent"/> to be deserialized
		/// and must specify the stream from which to deserialize the component.</param>
		/// <param name="ownerPropertyDescriptor">An identifier for the owner of the content, typically the descriptor representing a page header or footer.</param>
		/// <returns>The <see cref="IReportComponent"/> object specified in the form of a <see cref="Stream"/>, deserialized using
		/// the specified designer host and component serialization service without siting.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="host"/> is null.-or-<paramref name="serializer"/> is null.-or-<paramref name="fromStream"/> is null.</exception>
		internal static IReportComponent DeserializeReportComponentWithoutSiting( IDesignerHost host, IComponentSerializationService serializer, Stream fromStream, PropertyDescriptor ownerPropertyDescriptor )
		{
			if ( host == null )
				throw new ArgumentNullException( "host" );
			if ( serializer == null )
				throw new ArgumentNullException( "serializer" );
			if ( fromStream == null )
				throw new ArgumentNullException( "fromStream" );

			// A stream that does not hold an IReportComponent yields null.
			IReportComponent component = serializer.Deserialize( fromStream ) as IReportComponent;
			PageHeaderFooter pageHeaderFooter = component as PageHeaderFooter;
			if ( pageHeaderFooter != null )
			{
				PageReport pageReport = host.RootComponent as PageReport;
				// Without a PageReport root with a Report, or without a descriptor, the header or
				// footer is not attached.
				if ( pageReport != null && pageReport.Report != null && ownerPropertyDescriptor != null )
				{
					// Any owner name other than "PageHeader" assigns the footer.
					if ( ownerPropertyDescriptor.Name == "PageHeader" )
						pageReport.Report.PageHeader = pageHeaderFooter;
					else
						pageReport.Report.PageFooter = pageHeaderFooter;
				}
			}

			return component;
		}

		/// <summary>
		/// Returns a relative path string from a specified path based on another specified path.
		/// </summary>
		/// <param name="path">The path to make relative</param>
		/// <param name="relativeTo">A path used as the base</param>
		/// <returns>An object that is a <see cref="String"/> containing the path to make relative</returns>
		internal static string GetPathRelativeTo( string path,
														  string relativeTo )
		{
			if ( path == null )
				throw new ArgumentNullException( "path" );
			if ( path.Length == 0 )
				throw new ArgumentException( "Empty argument", "path" );
			if ( relativeTo == null )
				throw new ArgumentNullException( "relativeTo" );
			if ( relativeTo.Length == 0 )
				throw new ArgumentException( "Empty argument", "relativeTo" );

			// Paths on different roots, such as two drives, cannot be made relative, so path comes
			// back unchanged.
			if ( !string.Equals( Path.GetPathRoot( path ),
								 Path.GetPathRoot( relativeTo ) ) )
				return path;

			// compare segments of folders
			int length = Math.Min( path.Length, relativeTo.Length );
			// lastCommonRoot ends on the last separator both paths share, or one past the end when
			// the shorter string matches all the way up to a folder boundary; chars are compared
			// one by one, so case matters.
			int lastCommonRoot = -1;

			for ( int index = 0; index < length; index++ )
			{
				if ( path[index] != relativeTo[index] )
					break;

				if ( IsDirectorySeparatorChar( path[index] ) )
					lastCommonRoot = index;
				else if ( length - 1 == index
						  && ( index + 1 == path.Length || IsDirectorySeparatorChar( path[index + 1] ) )
						  && ( index + 1 == relativeTo.Length || IsDirectorySeparatorChar( relativeTo[index + 1] ) ) )
					lastCommonRoot = index + 1;
			}

			// process level directive
			int levelsToGo = 0;
			// Every separator after the common root, plus the final character, counts as one
			// level, so relativeTo is read as a folder. With path "C:\a\b\x.png" and relativeTo
			// "C:\a\c", lastCommonRoot is 4, levelsToGo is 1 and the result is "..\b\x.png". A
			// trailing separator is counted only once.
			for ( int index = lastCommonRoot + 1; index < relativeTo.Length; index++ )
			{
				if ( IsDirectorySeparatorChar( relativeTo[index] ) || index == relativeTo.Length - 1 )
				{
					if ( index > lastCommonRoot )
						levelsToGo++;
				}
			}

			// create relative path
			StringBuilder builder = new StringBuilder();
			for ( int index = 0; index < levelsToGo; index++ )
				builder.Append( ".." ).Append( Path.DirectorySeparatorChar );

			// append the rest of the path
			if ( lastCommonRoot < path.Length )
				builder.Append( path.Substring( lastCommonRoot + 1 ) );

			return builder.ToString();
		}

		internal static string GetAbsolutePath( IServiceProvider serviceProvider, string relativePath )
		{
			// Rooted paths come back unchanged. When the report has no document path, relativePath
			// is also returned as is.
			if ( Path.IsPathRooted( relativePath ) )
				return relativePath;

			IDesignerHost designerHost = serviceProvider.GetService( typeof( IDesignerHost ) ) as IDesignerHost;
			string reportPath = GetReportPath( designerHost );
			if ( reportPath == null )
				return relativePath;

			return Path.Combine( Path.GetDirectoryName( reportPath ), relativePath );
		}

		internal static string GetReportPath( IDesignerHost designerHost )
		{
			// Each step may yield null, and any null ends with a null path.
			var report = designerHost != null ? GetReportFromServiceProvider( designerHost ) : null;
			var reportDesigner = report != null ? designerHost.GetDesigner( report ) as Designers.ReportDesigner : null;
			var docData = reportDesigner != null ? reportDesigner.DocData : null;
			return docData != null ? docData.Path : null;
		}

		private static bool IsDirectorySeparatorChar( char character )
		{
			return character == Path.DirectorySeparatorChar || character == Path.AltDirectorySeparatorChar;
		}

		/// <summary>
		/// transparent specified rectangle through image background
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		/// <param name="image">Image.</param>
		/// <param name="backgroundBounds">Background bounds.</param>
		/// <param name="transparentRectanlge">Transparent rectanlge.</param>
		public static void FillBackgroundThroughRectangle(Graphics graphics, Image image, Rectangle backgroundBounds, Rectangle transparentRectanlge)
		{
			if ( graphics == null )
			{
				Trace.TraceError("Graphics is null");
				return;
			}

			if ( image == null )
			{
				Trace.TraceError("Image is null");
				return;
			}

			// The source rectangle is the target rectangle shifted to background-relative
			// coordinates, so the part of the image under it is redrawn 1:1. With the background
			// at (10,10) and the rectangle at (30,40,50,20), source (20,30,50,20) is drawn at
			// (30,40). The image is neither tiled nor scaled here.
			graphics.DrawImage( image,
				transparentRectanlge.X, transparentRectanlge.Y,
				new Rectangle(transparentRectanlge.X - backgroundBounds.X, transparentRectanlge.Y - backgroundBounds.Y, transparentRectanlge.Width, transparentRectanlge.Height),
				GraphicsUnit.Pixel );
		}

		/// <summary> Draws the image into the specified graphics region clipped by the specified rectangle
		/// </summary>
		/// <param name="graphics">The specified graphics.</param>
		/// <param name="image">The specified image that must be drawn.</param>
		/// <param name="repeatOption">The specified repeat option.</param>
		/// <param name="backgroundBounds">The specified bounds to draw in.</param>
		public static void FillBackground( Graphics graphics, Image image, DdrDesigner.Tools.Enums.BackgroundRepeat repeatOption, Rectangle backgroundBounds )
		{
			// The page designer parses the repeat option into its own enum: Repeat tiles both ways (the model's
			// Default), NoRepeat draws one tile.
			FillBackground(graphics, image,
				repeatOption == DdrDesigner.Tools.Enums.BackgroundRepeat.Repeat ? BackgroundRepeat.Default
				: repeatOption == DdrDesigner.Tools.Enums.BackgroundRepeat.RepeatX ? BackgroundRepeat.RepeatX
				: repeatOption == DdrDesigner.Tools.Enums.BackgroundRepeat.RepeatY ? BackgroundRepeat.RepeatY : BackgroundRepeat.Clip,
				backgroundBounds);
		}

		public static void FillBackground( Graphics graphics, Image image, BackgroundRepeat repeatOption, Rectangle backgroundBounds )
		{
			if (graphics == null)
			{
				Trace.TraceError("Graphics is null");
				return;
			}

			if (image == null)
			{
				Trace.TraceError("Image is null");
				return;
			}

			// Work in inches so the image's own resolution is respected: a 96 px image at 192 dpi
			// covers half an inch whatever the screen dpi.
			var boundsLeftInches = backgroundBounds.Left / graphics.DpiX;
			var boundsTopInches = backgroundBounds.Top / graphics.DpiY;

			var backgroundWidthInches = backgroundBounds.Width / graphics.DpiX;
			var backgroundHeightInches = backgroundBounds.Height / graphics.DpiY;

			var imageWidthInches = image.Width / image.HorizontalResolution;
			var imageHeightInches = image.Height / image.VerticalResolution;

			// Tile counts are rounded up so the last row and column cover what is left. A 250 px
			// high area at 96 dpi is about 2.604 in, so a 1 in high image gives 2 full tiles plus
			// 1, and nCount is 3. Default repeats both ways, RepeatY only down and RepeatX only
			// across. Any other option draws a single tile.
			int nCount;
			if ( repeatOption == BackgroundRepeat.Default || repeatOption == BackgroundRepeat.RepeatY )
			{
				nCount = (int)( backgroundHeightInches / imageHeightInches );
				if ( nCount * imageHeightInches < backgroundHeightInches )
					nCount = nCount + 1;
			}
			else
				nCount = 1;

			int mCount;
			if ( repeatOption == BackgroundRepeat.Default || repeatOption == BackgroundRepeat.RepeatX )
			{
				mCount = (int)( backgroundWidthInches / imageWidthInches );
				if ( mCount * imageWidthInches < backgroundWidthInches )
					mCount = mCount + 1;
			}
			else
				mCount = 1;

			for (int n = 0; n < nCount; n++)
			{
				for (int m = 0; m < mCount; m++)
				{
					var imageLeftInches = boundsLeftInches + m * imageWidthInches;
					var imageTopInches = boundsTopInches + n * imageHeightInches;

					var drawingImageWidthInches = backgroundWidthInches + boundsLeftInches - (imageLeftInches + imageWidthInches);
					var drawingImageHeightInches = backgroundHeightInches + boundsTopInches - (imageTopInches + imageHeightInches);

					// A negative value is the overflow past the right or bottom edge in inches.
					// The clipped branch turns it back into source pixels with the image
					// resolution: 0.396 in over at 96 dpi leaves 96 - 38 = 58 px of a 96 px tile.
					if ( drawingImageWidthInches >= 0 && drawingImageHeightInches >= 0 )
					{
						// This overload draws at the image's physical size, which matches the
						// inch-based tile step.
						graphics.DrawImage( image, imageLeftInches * graphics.DpiX, imageTopInches * graphics.DpiY );
					}
					else
					{
						// draw cut image
						if ( drawingImageWidthInches >= 0 )
							drawingImageWidthInches = image.Width;
						else
							drawingImageWidthInches = image.Width + drawingImageWidthInches * image.HorizontalResolution;

						if ( drawingImageHeightInches >= 0 )
							drawingImageHeightInches = image.Height;
						else
							drawingImageHeightInches = image.Height + drawingImageHeightInches * image.VerticalResolution;

						// The source rectangle is in image pixels. An axis that fits keeps the
						// full image size.
						graphics.DrawImage( image, imageLeftInches * graphics.DpiX, imageTopInches * graphics.DpiY,
							new RectangleF( 0f, 0f, drawingImageWidthInches, drawingImageHeightInches ), GraphicsUnit.Pixel );
					}
				}
			}
		}

		public static bool GreaterThenZero( Length length )
		{
			// The test is strict, so a zero length returns false.
			return length > Length.Zero;
		}

		public static DdrDesigner.Tools.DesignSize EnsureSize( DdrDesigner.Tools.DesignSize size )
		{
			// Each dimension is rounded in its own original unit.
			return new DdrDesigner.Tools.DesignSize( ToDisplayLength( size.Width ), ToDisplayLength( size.Height ) );
		}

        public static T Evaluate<T>(this IExpressionEvaluatorService evaluator, ExpressionInfo exp)
        {
            // default(T) is returned for a null evaluator, an empty expression or a null result.
            return evaluator.Evaluate(exp, default(T));
        }

		public static T Evaluate<T>(this IExpressionEvaluatorService evaluator, ExpressionInfo exp, T defVal)
		{
			if (evaluator == null)
				return defVal;
			if (IsEmptyExpression(exp))
				return defVal;
			// Enums are evaluated as a string that must exactly match a defined member name.
			// Enum.IsDefined is case-sensitive, so any other text gives defVal.
			if (typeof(T).IsEnum)
			{
			    return !(Evaluate<string>(evaluator, exp) is string keys)
			            || !Enum.IsDefined(typeof(T), keys)
			            ? defVal
			            : (T)Enum.Parse(typeof(T), keys);
			}
		    var val = evaluator.Evaluate(exp);
		    if (val == null)
				return defVal;
			// Nullable<T> converts to its underlying type. Conversion uses the invariant culture,
			// and a value that cannot be converted throws instead of falling back to defVal.
			var type = typeof(T);
			var u = Nullable.GetUnderlyingType(type);
			if (u != null)
				type = u;
			if (type == typeof(string))
				return (T)(object)Convert.ToString(val, CultureInfo.InvariantCulture);
			return (T)Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
		}

		public static Length EnsureLength( Length length )
		{
			return ToDisplayLength( length );
		}

		private static Length ToDisplayLength( Length length )
		{
			string unit = string.Empty;
			float value = 0;

			switch ( length.OriginalUnit )
			{
				case Length.Unit.Centimeters:
					unit = "cm";
					value = length.ToCentimeters();
					break;
				case Length.Unit.Inches:
					unit = "in";
					value = length.ToInches();
					break;
				case Length.Unit.Millimeters:
					unit = "mm";
					value = length.ToMillimeters();
					break;
				case Length.Unit.Picas:
					unit = "pc";
					value = length.ToPica();
					break;
				case Length.Unit.Points:
					unit = "pt";
					value = length.ToPoints();
					break;
			}

			// Round to 4 decimals in the original unit and rebuild from invariant text, so the
			// length keeps its unit and a '.' decimal point: 1.23456789in becomes "1.2346in". A
			// unit not listed leaves value 0 and no unit, which gives "0".
			value = (float)Math.Round( value, 4 );

			return new Length( string.Format( CultureInfo.InvariantCulture, "{0}{1}", value, unit ) );
		}

		public static Rectangle Normalize(Rectangle rectangle)
		{
			var result = rectangle;
			// A zero or negative size moves the origin to the other edge: (10,0,-4,5) becomes
			// (6,0,4,5). A zero size stays zero.
			if (result.Width <= 0)
			{
				result.X += result.Width;
				result.Width = -result.Width;
			}
			if (result.Height <= 0)
			{
				result.Y += result.Height;
				result.Height = -result.Height;
			}

			return result;
		}

		public static Rectangle MiddleRect(Rectangle rect1, Rectangle rect2)
		{
			// Each edge is averaged separately. Math.Round rounds halves to even, so 1.5 becomes 2
			// and 2.5 becomes 2.
			var left = (int)Math.Round((rect1.Left + rect2.Left) / 2f);
			var top = (int)Math.Round((rect1.Top + rect2.Top) / 2f);
			var right = (int)Math.Round((rect1.Right + rect2.Right) / 2f);
			var bottom = (int)Math.Round((rect1.Bottom + rect2.Bottom) / 2f);
			return new Rectangle(left, top, right - left, bottom - top);
		}

		internal static bool AreItemsOverlapped( ReportItem childItem, ReportItem secondItem, PointF offset )
		{
			// Items on different layers never overlap. Layer names are compared ignoring case.
			if ( !string.Equals( childItem.LayerName, secondItem.LayerName, StringComparison.InvariantCultureIgnoreCase ) )
				return false;

			Line childLine = childItem as Line;
			Container childContainer = childItem as Container;
			Line secondLine = secondItem as Line;
			Container secondContainer = secondItem as Container;
			// Lines and containers are never reported as overlapping.
			if ( childLine != null || childContainer != null || secondLine != null || secondContainer != null )
				return false;

			// offset moves only childItem, placing it in secondItem's coordinate space. Both
			// rectangles are in twips.
			var childRectangle = new RectangleF(offset.X + childItem.Left.ToTwips(), offset.Y + childItem.Top.ToTwips(),
				childItem.Width.ToTwips(), childItem.Height.ToTwips());
			var secondRectangle = new RectangleF(secondItem.Left.ToTwips(), secondItem.Top.ToTwips(), secondItem.Width.ToTwips(), secondItem.Height.ToTwips());
			return childRectangle.IntersectsWith(secondRectangle);
		}

		public static string GetReportItemTypeName(ReportItem item)
		{
			var customItem = item as CustomReportItem;
			return customItem != null ? customItem.Type : item.GetType().Name;
		}

		private static void Swap<T>(ref T first, ref T second)
		{
			T t = first;
			first = second;
			second = t;
		}

		/// <summary>
		/// Converts points from lefttop - rightbottom to left - top - right - bottom coordinates
		/// </summary>
		/// <param name="topLeft">Point ref</param>
		/// <param name="rightBottom">Point ref</param>
		public static void ConvertToLTRB(ref Point topLeft, ref Point rightBottom)
		{
			int left = topLeft.X;
			int top = topLeft.Y;
			int right = rightBottom.X;
			int bottom = rightBottom.Y;
			// Each axis is swapped on its own, so points (10,2) and (4,8) come back as (4,2) and
			// (10,8).
			if (left > right)
				Swap(ref left, ref right);
			if (top > bottom)
				Swap(ref top, ref bottom);

			topLeft = new Point(left, top);
			rightBottom = new Point(right, bottom);
		}

		internal static FieldCollection GetFieldsFromSchema(ReadOnlyCollection<ISchemaField> schemaFields)
		{
			var tempDataSet = new DataSet();
			foreach (var schemaField in schemaFields)
			{
				// Each schema field name serves as both the field name and the data field, with an
				// empty value expression. The returned collection belongs to a temporary DataSet.
				tempDataSet.Fields.Add(new Field(schemaField.Name, schemaField.Name, ExpressionInfo.FromString(string.Empty)));
			}

			return tempDataSet.Fields;
		}

		internal static bool CanDeleteComponent(IMasterContentService masterContentService, object component)
		{
			// Protected content placeholders are checked first and block deletion.
			if (IsProtectedContentPlaceHolder(masterContentService, component as ReportItem))
				return false;

			return component != null && !(component is Body) && !(component is FixedPage) && !(component is PageDescriptor);
		}

		internal static bool CanCutCopyComponent(IMasterContentService masterContentService, object component)
		{
			if (IsProtectedContentPlaceHolder(masterContentService, component as ReportItem))
				return false;

			// Unlike deletion, page headers and footers cannot be cut or copied.
			return component != null && !(component is Body) && !(component is PageHeaderFooter) && !(component is FixedPage) && !(component is PageDescriptor);
		}

		internal static bool CanLayoutComponent(IDesignerHost host, object component)
		{
			var reportItem = component as ReportItem;
			if (reportItem == null)
				return false;
			if (reportItem.Parent == null)
				return false;
			// Only items placed directly on a Page, or inside a parent whose designer is
			// composite, take part in layout.
			if (!(reportItem.Parent is Page || host.GetDesigner(reportItem.Parent) is IReportItemCompositeDesigner))
				return false;
			return true;
		}

		internal static IReportItemCompositeDesigner GetParentContainerDesigner(IDesignerHost host, ReportItem item)
		{
			var designer = host.GetDesigner(item.Parent) as IReportItemCompositeDesigner;
			// When the parent has no composite designer, the Parent of the item's own designer is
			// tried.
			if (designer == null)
			{
				var itemDesigner = host.GetDesigner(item) as ReportComponentDesigner;
				if (itemDesigner != null)
				{
					designer = itemDesigner.Parent as IReportItemCompositeDesigner;
				}
			}

			return designer;
		}

		internal static IEnumerable<Behavior.Glyph> GetItemGlyphs(IDesignerHost host, IEnumerable<ReportItem> items)
		{
			return items.Select(item => GetGlyph(item)).Where(glyph => glyph != null);
		}

		internal static Behavior.Glyph GetGlyph(ReportComponent item)
		{
			Behavior.Glyph glyph = null;

			Designers.ReportComponentDesigner itemDesigner = GetService<IDesignerHost>(item.Site, "Unable to get IDesignerHost").GetDesigner(item) as Designers.ReportComponentDesigner;
			if (itemDesigner != null)
			{
				glyph = itemDesigner.ControlGlyph;
			}

			return glyph;
		}

		internal static T GetService<T>(IServiceProvider serviceProvider, string errorMessage) where T : class
		{
			// A null provider yields null instead of an exception.
			if (serviceProvider == null)
				return null;

			var service = serviceProvider.GetService(typeof(T)) as T;

			return service;
		}

		public static void DrawDraggedDataObject(IComponent container, Rectangle frame, Type objectType, Color backColor)
		{
			// Lines get their own drag look. Every dragged object gets the shadow afterwards.
			if (objectType == typeof(Line))
				Designers.LineDesigner.LineBodyGlyph.DrawDragged(container, frame, false, false, backColor);
			else
				Behavior.Glyph.DrawDragged(container, frame);

			Behavior.Glyph.DrawShadow(container, frame);
		}
	}
}
