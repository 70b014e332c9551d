/*
 * Reads and writes one worksheet part of a SpreadsheetML package and maps it to and from the
 * worksheet object model. On load, LoadCore resolves the target worksheet and resets per-part
 * formula caches; the static Load*Element handlers then run as elements are read, sharing state
 * through the fields and through values pushed onto and popped from ContextStack. On save,
 * SaveCore first creates the dependent parts (background image, drawings, comments, VML, tables,
 * pivot tables), records their relationship ids, and writes the worksheet element last.
 * Conditional formatting elements can be deferred as round-trip data, and
 * TryOverwriteRoundTripData rewrites their region, format and formula attributes just before they
 * are written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.Serialization;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.OfficeOpenXml;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using ST_CellType = Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
	{
		#region Constants

		/// <summary>
		/// Token that stands for a line feed in stored data-validation descriptions; the escape and
		/// unescape helpers below convert between it and "\n".
		/// </summary>
		private const string DescriptionNewline = "_x000a_";

		#endregion // Constants

		#region Member Variables

		/// <summary>
		/// Zero-based column of the cell element being loaded; LoadCElement sets it from the cell's
		/// address or, when the address is missing, from the column after the last loaded one.
		/// </summary>
		private short				_currentColumnIndex;
		/// <summary>
		/// Workbook format captured at the start of SaveCore; GetColumnString uses it to format
		/// column letters.
		/// </summary>
		private WorkbookFormat		_currentFormatDuringSave;
		private List<WorksheetShape>		_legacyShapesInCurrentWorksheet;
		/// <summary>
		/// Cache of shared formulas for the part being loaded; LoadCore replaces it with an empty
		/// dictionary for each part.
		/// </summary>
		private Dictionary<int, Formula>	_sharedFormulas;
		/// <summary>
		/// Cache of parsed formulas keyed by text, also replaced with an empty dictionary by
		/// LoadCore for each part.
		/// </summary>
		private Dictionary<string, Formula> _parsedNormalFormulas;
		/// <summary>
		/// Worksheet being loaded or saved; set by LoadCore or SaveCore and read by nearly every
		/// other member.
		/// </summary>
		private Worksheet			_worksheet;
		/// <summary>
		/// True between the start and end of an autoFilter element, as set by LoadAutoFilterElement
		/// and cleared by LoadAutoFilterEndElement.
		/// </summary>
		private bool				_loadingAutoFilter;

		/// <summary>
		/// Conditional-format state shared by the conditional formatting handlers; it is created
		/// lazily and then reused through Reset, so one object serves every conditionalFormatting
		/// element in the part.
		/// </summary>
		internal ConditionalFormatInfo _conditionalFormatInfo;

		#endregion // Member Variables

		#region Base Class Overrides

		#region GetUnknownElementAction

		public override UnknownElementAction GetUnknownElementAction( string strictElementName )
		{
			// Conditional formatting is not read now but held as unknown data until save, where
			// TryOverwriteRoundTripData rewrites it; every other element takes the base behavior.
			if ( strictElementName == "http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting" )
				return UnknownElementAction.DeferLoadingUntilSave;

			return base.GetUnknownElementAction( strictElementName );
		}

		#endregion // GetUnknownElementAction

		#region LoadCore

		/// <summary>
		/// Each part gets new formula caches, so formulas from one worksheet part are never
		/// resolved against another part's entries.
		/// </summary>
		protected override WorkItem<object> LoadCore( )
		{
			this._sharedFormulas = new Dictionary<int, Formula>( );
			this._parsedNormalFormulas = new Dictionary<string, Formula>( );
			ObjectModelExcelDocumentManager manager = this.ExcelDocumentManager;
			string partUri = this.DocumentManager.ActivePart.Uri.ToString( );
			this._worksheet = manager.LoadManager.GetWorksheet( partUri );
			// When the load manager has no worksheet for this part's URI, a null work item is
			// returned and the base load does not run.
			if ( this._worksheet == null )
				return null;

			return base.LoadCore( );
		}

		#endregion // LoadCore

		#region OnUnknownStructureLoaded

		public override void OnUnknownStructureLoaded( UnknownStructure unknownStructure )
		{
			QualifiedNameInfo rootElementName = unknownStructure.RootElement.ElementName;

			string strictName = rootElementName.GetStrictQualifiedName( this.DocumentManager );
			// Deferred conditional formatting structures are returned before the base handler sees
			// them; all other unknown structures go to the base handler.
			if ( strictName == "http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting" )
				return;

			base.OnUnknownStructureLoaded( unknownStructure );
		}

		#endregion // OnUnknownStructureLoaded

		#region SaveCore

		/// <summary>
		/// Creates every part the worksheet refers to, in a fixed order, and writes the worksheet
		/// element only at the end, because SaveWorksheetElement needs the relationship ids
		/// gathered by the earlier steps in the relationships object and the cache.
		/// </summary>
		protected override WorkItem SaveCore( object context )
		{
			Worksheet worksheet = context as Worksheet;
			// A context that is not a Worksheet produces no work and nothing is saved.
			if ( worksheet == null )
				return null;

			this._worksheet = worksheet;
			// Captured before any part is written, so column strings built during the save use the
			// workbook's current format.
			this._currentFormatDuringSave = this._worksheet.Workbook.CurrentFormat;

			ObjectModelExcelDocumentManager manager = this.ExcelDocumentManager;
			WorkbookSaveManagerExcel2007 saveManager = manager.SaveManager;

			WorksheetSerializationCache cache = saveManager.GetSerializationCache( worksheet );

			// Fills _legacyShapesInCurrentWorksheet, which the VML step further down counts and
			// passes on.
			this.PopulateLegacyShapeAndControlCollections( worksheet, cache );

			bool currentWorksheetHasShapes = false;
			int shapeCount = worksheet.Shapes.Count;
			// A drawing part is needed only when at least one shape resolves for saving; the loop
			// stops at the first such shape.
			for ( int i = 0; i < shapeCount; ++i )
			{
				if ( saveManager.GetResolvedShape( worksheet.Shapes[ i ] ) != null )
				{
					currentWorksheetHasShapes = true;
					break;
				}
			}

			SheetRelationships relationships = new SheetRelationships( );

			// The background is converted to an image in the preferred format once, before the
			// chain, so the condition and the image part use the same value.
			var imageBackground = worksheet.ImageBackground == null ? null
				: Utilities.ToImage( worksheet.ImageBackground, worksheet.PreferredImageBackgroundFormat );

			// Each step waits for the one before it; the ids returned by the image and drawing
			// steps are stored before later steps and the final worksheet element use them.
			return Async.If( imageBackground != null, ( ) =>
					manager.CreateImagePart( imageBackground,
						worksheet.PreferredImageBackgroundFormat )
					.Then( t => cache.ImageBackgroundId = t.GetResult( ).Item2 )
				)
				.Then( ( ) => Async.If( currentWorksheetHasShapes, ( ) =>
					manager.CreatePart( ObjectModelDrawingPartManager.Instance, worksheet )
					.Then( t => relationships.DrawingRelationshipId = t.GetResult( ).Item2 )
				) )
				.Then( ( ) => Async.If( cache.CommentShapes.Count > 0, ( ) =>
					manager.CreatePart( ObjectModelCommentsPartManager.Instance, worksheet )
				) )
				.Then( ( ) => Async.If( _legacyShapesInCurrentWorksheet.Count > 0, ( ) =>
					manager.CreatePart( ObjectModelVmlDrawingPartManager.Instance,
						_legacyShapesInCurrentWorksheet )
					.Then( t => relationships.LegacyDrawingRelationshipId = t.GetResult( ).Item2 )
				) )
				.Then( ( ) => Async.If( worksheet.LegacyDrawingHFInfo != null, ( ) =>
					manager.CreatePart( ObjectModelVmlDrawingPartManager.Instance,
						worksheet.LegacyDrawingHFInfo )
					.Then( t => relationships.LegacyDrawingHFRelationshipId = t.GetResult( ).Item2 )
				) )
				.Then( ( ) => Async.For( 0, worksheet.Tables.Count, 1, i =>
					manager.CreatePart( ObjectModelTablePartManager.Instance, worksheet.Tables[ i ] )
				) )
				.Then( ( ) => Async.ForEach( worksheet.GetPivotTables( ), pivotTable =>
					manager.CreatePart( ObjectModelPivotTablePartManager.Instance, pivotTable )
				) )
				.Then( ( ) => SaveWorksheetElement( saveManager, relationships ) );
		}

		#endregion // SaveCore

		#region ShouldLoadChildren

		/// <summary>
		/// Children of an ext element are loaded only when its uri attribute matches one of the
		/// listed values; any other ext element is skipped along with its children.
		/// </summary>
		public override bool ShouldLoadChildren( string strictElementName )
		{
			if ( strictElementName == "http://purl.oclc.org/ooxml/spreadsheetml/main/ext" )
			{
				string uri;
				SpreadsheetMLMain.ReadExtElement( this, out uri );
				switch ( uri )
				{
					case "{CCE6A557-97BC-4b89-ADB6-D9C93CAAB3DF}":
					case "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}":
					case "{78C0D931-6437-407d-A8EE-F0AAD7539E65}":
					case "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}":
					case "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}":
						return true;
				}
				return false;
			}
			return base.ShouldLoadChildren( strictElementName );
		}

		#endregion // ShouldLoadChildren

		#region TryOverwriteRoundTripData

		/// <summary>
		/// Runs at save time on each round-trip element and replaces attribute values that depend
		/// on the current object model with fresh ones, since cells may have moved or been deleted
		/// and format ids may have changed since load.
		/// </summary>
		public override OverwriteRoundTripDataResult TryOverwriteRoundTripData( UnknownElementCache elementData, Stack<UnknownElementCache> ancestorStack )
		{
			QualifiedNameInfo elementName = elementData.ElementName;

			string strictName =	elementName.GetStrictQualifiedName( this.ExcelDocumentManager );
			switch ( strictName )
			{
				#region Case conditionalFormatting

				case "http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting":
					// The tag holds the cells and regions the element applied to when loaded;
					// without a tag the stored attributes are left as they are.
					List<object> regionsObjToSerialize = elementData.RoundTripTag as List<object>;
					if ( regionsObjToSerialize == null )
						break;

					StringBuilder regionString = new StringBuilder( );
					foreach ( object regionObj in regionsObjToSerialize )
					{
						string txt = null;

						WorksheetCell singleCell = regionObj as WorksheetCell;
						if ( singleCell != null )
						{
							// Cells or regions whose Worksheet is null are skipped, so only those
							// still on a sheet make it into the reference list.
							if ( singleCell.Worksheet != null )
								txt = singleCell.ToString( CellReferenceMode.A1, false, true, true );
						}
						else
						{
							WorksheetRegion cellRegion = (WorksheetRegion)regionObj;
							if ( cellRegion.Worksheet != null )
								txt = cellRegion.ToString( CellReferenceMode.A1, false, true, true );
						}

						if ( txt != null )
						{
							// References are joined with single spaces, for example a cell A1 and
							// a region B2:C5 give "A1 B2:C5".
							if ( regionString.Length > 0 )
								regionString.Append( ' ' );

							regionString.Append( txt );
						}
					}

					// When none of the cells or regions are left on a worksheet, the whole element
					// is left out of the saved file.
					if ( regionString.Length == 0 )
						return OverwriteRoundTripDataResult.OmitElementOnSave;

					// Only the first sqref attribute is replaced; an element with no sqref
					// attribute keeps its attributes unchanged.
					for ( int i = 0; i < elementData.Attributes.Count; i++ )
					{
						AttributeValue attribute = elementData.Attributes[ i ];
						if ( attribute.AttributeName.LocalName == "sqref" )
						{
							elementData.Attributes[ i ] = new AttributeValue( attribute.AttributeName, regionString.ToString( ) );
							break;
						}
					}
					break;

				#endregion // Case conditionalFormatting

				#region Case cfRule

				case "http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule":
					WorksheetCellFormatData cfFormat = elementData.RoundTripTag as WorksheetCellFormatData;
					if ( cfFormat == null )
						break;

					// The differential format is registered with the save manager, and the id it
					// returns replaces the stored dxfId, so the rule points to the entry written
					// in this save.
					uint cfFormatId = this.ExcelDocumentManager.SaveManager.AddDxf( cfFormat );

					for ( int i = 0; i < elementData.Attributes.Count; i++ )
					{
						AttributeValue attribute = elementData.Attributes[ i ];
						if ( attribute.AttributeName.LocalName == "dxfId" )
						{
							elementData.Attributes[ i ] = new AttributeValue( attribute.AttributeName, cfFormatId.ToString() );
							break;
						}
					}

					break;

				#endregion // Case cfRule

				#region Case cfvo

				case "http://purl.oclc.org/ooxml/spreadsheetml/main/cfvo":
					// The tag pairs a parsed formula with a string; only the formula is used,
					// re-serialized so its references reflect the workbook as it is now.
					Tuple<SingleTargetFormula, string> cfvoTag = elementData.RoundTripTag as Tuple<SingleTargetFormula, string>;
					if ( cfvoTag == null )
						break;

					string value = this.ExcelDocumentManager.SaveManager.GetSerializableFormula( cfvoTag.Item1 );

					for ( int i = 0; i < elementData.Attributes.Count; i++ )
					{
						var attribute = elementData.Attributes[ i ];
						if ( attribute.AttributeName.LocalName == "val" )
						{
							elementData.Attributes[ i ] = new AttributeValue( attribute.AttributeName, value );
							break;
						}
					}
					break;

				#endregion // Case cfvo

				#region Case formula

				case "http://purl.oclc.org/ooxml/spreadsheetml/main/formula":
					// For a formula element the text content is replaced instead of an attribute;
					// with no tag the loaded text is written back unchanged.
					Tuple<SingleTargetFormula, string> parsedFormula = elementData.RoundTripTag as Tuple<SingleTargetFormula, string>;
					if ( parsedFormula != null )
					{
						WorkbookSaveManagerExcel2007 saveManager = this.ExcelDocumentManager.SaveManager;
						elementData.Value = saveManager.GetSerializableFormula( parsedFormula.Item1 );
					}
					break;

				#endregion // Case formula
			}

			return OverwriteRoundTripDataResult.Default;
		}

		#endregion // TryOverwriteRoundTripData

		#endregion // Base Class Overrides

		#region Methods
		#region Private Methods

		#region ApplyLegacyShapeData

		/// <summary>
		/// Copies VML shape data onto a loaded shape: visibility from the style string, positioning
		/// mode, anchor cells and offsets, shape id and linked cell.
		/// </summary>
		private void ApplyLegacyShapeData( WorksheetShape shape, LegacyShapeData shapeData )
		{
			string style = shapeData.Style;
			if ( style != null )
			{
				bool hidden = false;
				// Only the text right after the first "visibility:" is checked; a style such as
				// "position:absolute;visibility:hidden" hides the shape, and a style with no
				// visibility entry leaves it visible.
				int visibilityIndex = style.IndexOf( "visibility:" );

				if ( visibilityIndex >= 0 )
				{
					int pos = visibilityIndex + "visibility:".Length;
					if ( string.Compare( style, pos, "hidden", 0, "hidden".Length ) == 0 )
						hidden = true;
				}

				shape.Visible = !hidden;
			}

			bool sizeWithCells = !shapeData.SizeWithCells.GetValueOrDefault( );
			bool moveWithCells = !shapeData.MoveWithCells.GetValueOrDefault( );

			if ( sizeWithCells )
				shape.PositioningMode = ShapePositioningMode.MoveAndSizeWithCells;
			else if ( moveWithCells )
				shape.PositioningMode = ShapePositioningMode.MoveWithCells;
			else
				shape.PositioningMode = ShapePositioningMode.DontMoveOrSizeWithCells;

			// The anchor is eight values: left column, left offset, top row, top offset, right
			// column, right offset, bottom row, bottom offset, with offsets in pixels.
			Debug.Assert( shapeData.AnchorData.Length == 8 );

			int leftColZeroBased = shapeData.AnchorData[ 0 ];
			int leftOffsetInCellPixels = shapeData.AnchorData[ 1 ];
			int topRowZeroBased = shapeData.AnchorData[ 2 ];
			int topOffsetInCellPixels = shapeData.AnchorData[ 3 ];
			int rightColZeroBased = shapeData.AnchorData[ 4 ];
			int rightOffsetInPixels = shapeData.AnchorData[ 5 ];
			int bottomRowZeroBased = shapeData.AnchorData[ 6 ];
			int bottomOffsetInPixels = shapeData.AnchorData[ 7 ];

			// Set the corners
			shape.TopLeftCornerCell = _worksheet.Rows[ topRowZeroBased ].Cells[ leftColZeroBased ];
			shape.BottomRightCornerCell = _worksheet.Rows[ bottomRowZeroBased ].Cells[ rightColZeroBased ];

			// Pixel offsets become percentages of the cell's size; for example a 32 pixel offset
			// in a 64 pixel wide column gives 50. A zero-size column or row gives 0, which avoids
			// dividing by zero.
			double leftColumnWidthInPixels = _worksheet.GetColumnWidthInPixels( leftColZeroBased, true );
			double topRowHeightInPixels = _worksheet.GetRowHeightInPixels( topRowZeroBased, true );
			shape.TopLeftCornerPosition = Utilities.CreatePointF(
				( float )( leftColumnWidthInPixels == 0.0 ? 0.0 : 100 * leftOffsetInCellPixels / leftColumnWidthInPixels ),
				( float )( topRowHeightInPixels == 0.0 ? 0.0 : 100 * topOffsetInCellPixels / topRowHeightInPixels ) );

			double rightColumnWidthInPixels = _worksheet.GetColumnWidthInPixels( rightColZeroBased, true );
			double bottomRowHeightInPixels = _worksheet.GetRowHeightInPixels( bottomRowZeroBased, true );
			shape.BottomRightCornerPosition = Utilities.CreatePointF(
				( float )( rightColumnWidthInPixels == 0.0 ? 0.0 : 100 * rightOffsetInPixels / rightColumnWidthInPixels ),
				( float )( bottomRowHeightInPixels == 0.0 ? 0.0 : 100 * bottomOffsetInPixels / bottomRowHeightInPixels ) );

			uint? shapeId = GetShapeId( shapeData );
			if ( shapeId != null )
				shape.ShapeId = shapeId.Value;

			// A linked cell reference that cannot be resolved is dropped and the shape keeps no
			// linked cell, so bad input does not stop the load.
			if ( !string.IsNullOrEmpty( shapeData.FmlaLink ) )
			{
				try
				{
					shape.FormulaLinkCell = _worksheet.GetCell( shapeData.FmlaLink );
				}
				catch ( Exception )
				{
					// Ignore errors that arise due to bad input data.
				}
			}
		}

		#endregion // ApplyLegacyShapeData

		#region DataValidationEscapeDescription
		/// <summary>
		/// Escapes line breaks for storage; "\r\n" is replaced before "\n" so a CRLF pair becomes
		/// one token, for example "a\r\nb" gives "a_x000a_b" and not a stray carriage return before
		/// the token.
		/// </summary>
		private static string DataValidationEscapeDescription( string description )
		{
			if ( description == null )
				return null;

			return description.Replace( "\r\n", DescriptionNewline ).Replace( "\n", DescriptionNewline );
		}
		#endregion // DataValidationEscapeDescription

		#region DataValidationUnescapeDescription
		/// <summary>
		/// Reverses the escape case-insensitively, so "_X000A_" also becomes "\n"; a CRLF that was
		/// escaped comes back as a single "\n".
		/// </summary>
		private static string DataValidationUnescapeDescription( string description )
		{
			if ( description == null )
				return null;

			return Regex.Replace( description, DescriptionNewline, "\n", RegexOptions.IgnoreCase );
		}
		#endregion // DataValidationUnescapeDescription

		#region GetColumnString

		/// <summary>
		/// Builds the A1-style column letters for an index, using the format captured at the start
		/// of the save.
		/// </summary>
		private string GetColumnString( short columnIndex )
		{
			return FormulaUtilities.CellAddress.GetColumnString(
				columnIndex,
				true, 
				this._currentFormatDuringSave, 
				columnIndex, 
				false,
				CellReferenceMode.A1 );
		}

		#endregion // GetColumnString

		#region GetShapeId

		/// <summary>
		/// The SpId value is tried first and ShapeId second; null is returned when neither parses,
		/// and the caller then keeps the shape's existing id.
		/// </summary>
		private static uint? GetShapeId( LegacyShapeData shapeData )
		{
			uint? shapeId = ParseShapeId( shapeData.SpId );

			if ( shapeId != null )
				return shapeId;

			shapeId = ParseShapeId( shapeData.ShapeId );

			if ( shapeId != null )
				return shapeId;

			return null;
		}

		#endregion // GetShapeId

		#region Has3dReferences

		/// <summary>
		/// Returns true as soon as one token in the postfix list is a 3D reference, error reference
		/// or external name of any operand class; a null formula or one without such tokens gives
		/// false.
		/// </summary>
		private bool Has3dReferences( Formula formula )
		{
			if ( formula == null )
				return false;

			foreach ( FormulaToken token in formula.PostfixTokenList )
			{
				switch ( token.Token )
				{
					// 3d references are R class tokens
					case Token.NameXR:
					case Token.Ref3dR:
					case Token.Area3DR:
					case Token.RefErr3dR:
					case Token.AreaErr3dR:

					// 3d references are V class tokens
					case Token.NameXV:
					case Token.Ref3dV:
					case Token.Area3DV:
					case Token.RefErr3dV:
					case Token.AreaErr3dV:

					// 3d references are A class tokens
					case Token.NameXA:
					case Token.Ref3dA:
					case Token.Area3DA:
					case Token.RefErr3dA:
					case Token.AreaErr3dA:
						return true;
				}
			}

			return false;
		}

		#endregion // Has3dReferences

		#region LoadAutoFilterElement
		/// <summary>
		/// Handles the autoFilter start element by setting the worksheet's filter region; an empty
		/// or missing ref attribute changes nothing and leaves the flag unset.
		/// </summary>
		private static void LoadAutoFilterElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager objectModelPartManager = partManager as ObjectModelWorksheetPartManager;

			string reference;
			SpreadsheetMLMain.ReadAutoFilterElement( partManager, out reference );
			if ( !string.IsNullOrEmpty(reference) )
			{
				int firstRowZeroBasedIndex, lastRowZeroBasedIndex;
				short firstColumnZeroBasedIndex, lastColumnZeroBasedIndex;

				Worksheet worksheet = objectModelPartManager._worksheet;
				Workbook workbook = worksheet.Workbook;
				// The ref is parsed in A1 mode with the invariant culture, so loading does not
				// depend on the current thread's culture.
				Utilities.ParseRegionAddress(
					reference,
					workbook.CurrentFormat,
					CellReferenceMode.A1,
					CultureInfo.InvariantCulture,
					null,
					-1,
					out firstRowZeroBasedIndex,
					out firstColumnZeroBasedIndex,
					out lastRowZeroBasedIndex,
					out lastColumnZeroBasedIndex );

				WorksheetRegionAddress regionAddress = new WorksheetRegionAddress(
					firstRowZeroBasedIndex, 
					lastRowZeroBasedIndex,
					firstColumnZeroBasedIndex,
					lastColumnZeroBasedIndex );

				// The parsed indexes are turned back into an A1 address string because SetRegion
				// takes a reference string and not index values.
				objectModelPartManager._worksheet.FilterSettings.SetRegion( 
					regionAddress.ToString(false, false, worksheet.CurrentFormat, CellReferenceMode.A1, null),
					CellReferenceMode.A1);

				objectModelPartManager._loadingAutoFilter = true;
			}
		}
		#endregion // LoadAutoFilterElement

		#region LoadAutoFilterEndElement
		/// <summary>
		/// Clears the flag set by LoadAutoFilterElement once the autoFilter element ends.
		/// </summary>
		private static void LoadAutoFilterEndElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager objectModelPartManager = partManager as ObjectModelWorksheetPartManager;

			objectModelPartManager._loadingAutoFilter = false;
		}
		#endregion // LoadAutoFilterEndElement

		#region LoadBrkElement

		/// <summary>
		/// Adds one page break to the collection that the enclosing breaks element pushed onto the
		/// context stack; the type of that collection decides whether the break is horizontal or
		/// vertical.
		/// </summary>
		private static void LoadBrkElement( XmlPartManagerBase partManager )
		{
			PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>( );
			if ( printOptions == null )
				return;

			// We need either a collection of horizontal page breaks from the worksheet 
			// in this context, or a collection of verticle ones.  Only one of the two 
			// should be set.
			HorizontalPageBreakCollection horizontalPageBreakCollection =
				partManager.ContextStack.Get<HorizontalPageBreakCollection>( );
			VerticalPageBreakCollection verticalPageBreakCollection =
				partManager.ContextStack.Get<VerticalPageBreakCollection>( );
			Debug.Assert( 
				( horizontalPageBreakCollection != null && verticalPageBreakCollection == null ) ||
				( horizontalPageBreakCollection == null && verticalPageBreakCollection != null ) );
			// Without a page break collection on the stack there is nowhere to add the break, so
			// the element is ignored.
			if ( horizontalPageBreakCollection == null && verticalPageBreakCollection == null )
				return;


			// Create the page break.
			uint zeroBasedBreakIndex;
			uint? minInclusive;
			uint? maxInclusive;
			bool manualBreak;
			bool createdByPivotTable;
			SpreadsheetMLMain.ReadBrkElement( partManager,
				out zeroBasedBreakIndex,
				out minInclusive,
				out maxInclusive,
				out manualBreak,
				out createdByPivotTable );

			Workbook workbook = GetExcelDocumentManager( partManager ).Workbook;
			Debug.Assert( workbook != null );

			bool isVertical = verticalPageBreakCollection != null;

			// The optional bounds are cast to int and passed on; a missing bound stays null.
			int? min = ( int? )minInclusive;
			int? max = ( int? )maxInclusive;
			PageBreak pageBreak;
			if ( !isVertical )
				pageBreak = new HorizontalPageBreak( ( int )zeroBasedBreakIndex, min, max );
			else
				pageBreak = new VerticalPageBreak( ( int )zeroBasedBreakIndex, min, max );

			pageBreak.ManuallyCreated = manualBreak;
			pageBreak.CreatedByPivotTable = createdByPivotTable;


			// Resolve the print area.
			pageBreak.PrintArea = printOptions.PrintAreas.GetPrintArea( pageBreak.Id, pageBreak.Min, 
				pageBreak.Max, isVertical );
		

			// Associate the page break with the worksheet.
			if ( isVertical )
				verticalPageBreakCollection.Add( ( VerticalPageBreak )pageBreak );
			else
				horizontalPageBreakCollection.Add( ( HorizontalPageBreak )pageBreak );
		}

		#endregion // LoadBrkElement

		#region LoadCElement

		/// <summary>
		/// Handles a cell element: works out its column, applies its cell format, and pushes the
		/// cell's data type so the handlers for its child elements can read it.
		/// </summary>
		private static void LoadCElement( XmlPartManagerBase partManager )
		{
			WorksheetRow currentRow = partManager.ContextStack.Get<WorksheetRow>( );
			if ( currentRow == null )
				return;

			string a1;
			uint styleId;
			ST_CellType dataType;
			uint unknownAttr6, unknownAttr7;
			bool showPhonetic;
			SpreadsheetMLMain.ReadCElement( partManager, out a1, out styleId, out dataType, 
				out unknownAttr6, out unknownAttr7, out showPhonetic );

			ObjectModelWorksheetPartManager objectModelPartManager = ( ObjectModelWorksheetPartManager )( partManager );
			ObjectModelExcelDocumentManager excelDocumentManager = GetExcelDocumentManager( partManager );

			if ( a1 != null )
			{
				// a1 is like "C5"
				int rowNumberZeroBased;

				// The address is always parsed with the 2007 format rules and the invariant
				// culture, and the parsed column goes straight into _currentColumnIndex.
				bool success = Utilities.ParseA1CellAddress( a1, 
					WorkbookFormat.Excel2007,
					CultureInfo.InvariantCulture,
					out objectModelPartManager._currentColumnIndex, 
					out rowNumberZeroBased );
				Debug.Assert( success );
				
				// Set the LastLoadedColumnIndex so we know to tell the LoadManager roundtrip 
				// information about any cells we just skipped.
				currentRow.Cells.LastLoadedIndex = objectModelPartManager._currentColumnIndex;
			}
			else
			{
				// No column index specified, so use the next column.
				objectModelPartManager._currentColumnIndex = 
					checked( ( short )( ++( currentRow.Cells.LastLoadedIndex ) ) );
			}

			WorksheetCellFormatData cellFormatData;
			// A style id beyond the loaded cell formats falls back to the workbook's default cell
			// format rather than throwing.
			if ( styleId < excelDocumentManager.LoadManager.CellXfs.Count )
				cellFormatData = excelDocumentManager.LoadManager.CellXfs[ ( int )styleId ].FormatDataObject;
			else
				cellFormatData = excelDocumentManager.Workbook.CellFormats.DefaultElement;

			currentRow.SetCellFormatWhileLoading( objectModelPartManager._currentColumnIndex, 
				cellFormatData );

			// The data type is boxed through KnownBoxes and stays on the stack for the cell's
			// children.
			partManager.ContextStack.Push( KnownBoxes.Get( dataType ) );
		}

		#endregion // LoadCElement

		#region LoadColBreaksElement

		/// <summary>
		/// Pushes the vertical page break collection so that each brk child element adds to it; a
		/// missing PrintOptions on the stack means nothing is pushed and later brk elements are
		/// ignored.
		/// </summary>
		private static void LoadColBreaksElement( XmlPartManagerBase partManager )
		{
			PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>( );
			if ( printOptions == null )
				return;

			// Put the PageBreakCollection on the ContextStack.
			uint manualBreakCount;
			uint unknownAttribute;
			SpreadsheetMLMain.ReadColBreaksElement( partManager, out manualBreakCount, out unknownAttribute );

			partManager.ContextStack.Push( printOptions.VerticalPageBreaks );
		}

		#endregion // LoadColBreaksElement

		#region LoadColElement

		private static void LoadColElement( XmlPartManagerBase partManager )
		{
			( ( ObjectModelWorksheetPartManager )( partManager ) ).LoadColElement( );
		}

		/// <summary>
		/// Reads a col element and creates a column block only when something in it differs from
		/// the worksheet defaults, so plain blocks add no state to the model.
		/// </summary>
		private void LoadColElement( )
		{
			uint firstColumnOneBased;
			uint lastColumnOneBased;
			double? width;
			uint styleId;
			bool hidden;
			bool bestFit;
			bool customWidth;
			bool phonetic;
			byte outlineLevel;
			bool collapsed;
			SpreadsheetMLMain.ReadColElement( this,
				out firstColumnOneBased,
				out lastColumnOneBased,
				out width,
				out styleId,
				out hidden,
				out bestFit,
				out customWidth,
				out phonetic,
				out outlineLevel,
				out collapsed );

			ObjectModelExcelDocumentManager excelDocumentManager = GetExcelDocumentManager( this );
			Workbook workbook = excelDocumentManager.Workbook;

			// If no width is specified for this block, the worksheet's default column width is used
			// as the width for the block.
			int tempDefaultColumnWidth = this._worksheet.DefaultColumnWidth;
			if ( width != null )
			{
				// Widths are stored in 1/256ths of a character; for example a width of 8.43 gives
				// 2158.08, which rounds to 2158.
				tempDefaultColumnWidth = ( int )MathUtilities.MidpointRoundingAwayFromZero( 
					width.GetValueOrDefault( ) * 256.0 );	

				// If this block reaches the last column (Max=16384) and the worksheet has no default
				// width yet, use its width as the worksheet's default width.
				if ( lastColumnOneBased == 16384 && this._worksheet.DefaultColumnWidth == 0 )
					this._worksheet.DefaultColumnWidth = tempDefaultColumnWidth;
			}


			bool createColumnBlockWhileLoading = false;


			// If there is a CustomWidth flag, it definitely is non-default.  Otherwise a width
			// that differs from the worksheet's default column width is non-default too.
			if ( customWidth )
				createColumnBlockWhileLoading = true;
			else if ( tempDefaultColumnWidth != this._worksheet.DefaultColumnWidth )
				createColumnBlockWhileLoading = true;


			// If there is a hidden flag, it definitely is non-default.
			if ( hidden )
				createColumnBlockWhileLoading = true;


			// If there is a non-zero outline number, it definitely is non-default.
			if ( outlineLevel != 0 )
				createColumnBlockWhileLoading = true;

			// If there is a non-default style specified, this block is non-default.
			WorksheetCellFormatData cell = null;
			// A style id beyond the loaded formats is ignored; a valid one counts only when its
			// format differs from the workbook default.
			if ( styleId < excelDocumentManager.LoadManager.CellXfs.Count )
			{
				WorksheetCellFormatData defaultFormat = excelDocumentManager.LoadManager.CellXfs[ ( int )styleId ].FormatDataObject;
				if ( !defaultFormat.EqualsInternal( workbook.CellFormats.DefaultElement ) )
				{
					cell = defaultFormat;
					createColumnBlockWhileLoading = true;
				}
			}
			
			if ( !createColumnBlockWhileLoading )
				return;

			// The file's column numbers start at 1 and the model's at 0, so 1 is subtracted from
			// both ends of the block.
			this._worksheet.OnColumnBlockLoaded( ( short )( firstColumnOneBased - 1U ), 
				( short )( lastColumnOneBased - 1U ),
				tempDefaultColumnWidth,
				hidden,
				outlineLevel,
				cell,
				customWidth);
        }

		#endregion // LoadColElement

		#region LoadColsElement

		/// <summary>
		/// Has no body: the element's only content is handled by the col handler, and this entry
		/// exists only so the cols element is limited to one per worksheet.
		/// </summary>
		private static void LoadColsElement( XmlPartManagerBase partManager )
		{
			// The only reason we need a pass-through for this element is to enforce the single 
			// cols element per worksheet limit.
		}

		#endregion // LoadColsElement

		#region LoadConditionalFormattingsElement2009

		private static void LoadConditionalFormattingsElement2009( XmlPartManagerBase partManager )
		{
			// This should be pass-through to enforce the single 
			// <conditionalFormattings> element per worksheet.
		}

		#endregion // LoadConditionalFormattingsElement2009

		#region LoadConditionalFormattingElement2009

		/// <summary>
		/// Handles the 2009 conditionalFormatting element by pushing the shared info, creating it
		/// on first use; unlike the non-2009 handler it neither resets the info nor reads regions
		/// here.
		/// </summary>
		private static void LoadConditionalFormattingElement2009( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager worksheetPartManager = partManager as ObjectModelWorksheetPartManager;
			if ( worksheetPartManager._conditionalFormatInfo == null )
				worksheetPartManager._conditionalFormatInfo = new ConditionalFormatInfo( worksheetPartManager._worksheet, worksheetPartManager.ExcelDocumentManager.LoadManager );

			worksheetPartManager.ContextStack.Push( worksheetPartManager._conditionalFormatInfo );
		}

		#endregion // LoadConditionalFormattingElement2009

		#region LoadConditionalFormattingElement

		/// <summary>
		/// Reads the element's sqref list and pivot flag into the shared info, resetting any state
		/// left from an earlier element, then pushes the info for the rule handlers.
		/// </summary>
		private static void LoadConditionalFormattingElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager worksheetPartManager = partManager as ObjectModelWorksheetPartManager;

			List<string> sqRefList;
			bool pivot;
			SpreadsheetMLMain.ReadConditionalFormattingElement( partManager, out sqRefList, out pivot );

			Worksheet worksheet = worksheetPartManager._worksheet;

			if ( worksheetPartManager._conditionalFormatInfo == null )
				worksheetPartManager._conditionalFormatInfo = new ConditionalFormatInfo( worksheet, worksheetPartManager.ExcelDocumentManager.LoadManager );
			else
				worksheetPartManager._conditionalFormatInfo.Reset( );

			var cfInfo = worksheetPartManager._conditionalFormatInfo;
			cfInfo.IsPivotTable = pivot;
			ConditionalFormatInfo.PopulateRegions( cfInfo, sqRefList );

			worksheetPartManager.ContextStack.Push( worksheetPartManager._conditionalFormatInfo );
		}

		#endregion // LoadConditionalFormattingElement

		#region LoadConditionalFormattingEndElement

		/// <summary>
		/// Pops the info pushed by LoadConditionalFormattingElement; start and end handlers must
		/// stay paired or the context stack falls out of step.
		/// </summary>
		private static void LoadConditionalFormattingEndElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager worksheetPartManager = partManager as ObjectModelWorksheetPartManager;

			worksheetPartManager.ContextStack.Pop( );
		}

		#endregion // LoadConditionalFormattingEndElement

		#region LoadConditionalFormattingEndElement2009

		/// <summary>
		/// At the end of a 2009 element, every pending rule gets the element's regions and pivot
		/// flag and moves to Rules; the info is then cleared and reset so the next element starts
		/// empty.
		/// </summary>
		private static void LoadConditionalFormattingEndElement2009( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager worksheetPartManager = partManager as ObjectModelWorksheetPartManager;
			var cfInfo = worksheetPartManager._conditionalFormatInfo;
			// When the shared info fails its check, the method returns before popping, so the
			// pending rules stay where they are.
			if ( !ConditionalFormatInfo.Assert( cfInfo ) )
				return;

			foreach ( var rule in cfInfo.TempRules )
			{
				rule.SetRegions( cfInfo ); // We don't have the exact location of the cf rule, therefore we will just apply to every region in that cf element.
				rule.IsPivotTable = cfInfo.IsPivotTable;
				cfInfo.Rules.Add( rule );
			}
			cfInfo.TempRules.Clear( );
			cfInfo.Reset( );

			worksheetPartManager.ContextStack.Pop( );
		}

		#endregion // LoadConditionalFormattingEndElement2009

		#region LoadCfRuleElement2009

		/// <summary>
		/// Builds a rule from the 2009 cfRule element and makes it the current rule so that its
		/// child elements can fill it in; nothing is built when the shared info fails its check.
		/// </summary>
		private static void LoadCfRuleElement2009( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager worksheetPartManager = partManager as ObjectModelWorksheetPartManager;

			var cfInfo = worksheetPartManager._conditionalFormatInfo;

			if ( !ConditionalFormatInfo.Assert( cfInfo ) )
				return;

			var rule = CfRuleInfo.FromElement2009( cfInfo, partManager );

			cfInfo.CurrentRule = rule;
		}

		#endregion // LoadCfRuleElement2009
		#endregion // Private Methods
		#endregion // Methods
	}
}
