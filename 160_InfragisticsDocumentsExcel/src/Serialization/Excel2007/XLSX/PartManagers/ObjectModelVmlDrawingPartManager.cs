/*
 * Reads and writes a worksheet's legacy VML drawing part, which holds cell comment notes and
 * form-control shapes. On load, the raw part bytes are first stored with the load manager. Then
 * the element callbacks registered in the constructor walk the XML: the root element pushes a list
 * of LegacyShapeData onto the ContextStack, each shape or shapetype element pushes its own data
 * object, and child elements fill fields of whatever object ContextStack.Get returns. On save,
 * either a LegacyDrawingHFInfo context's stored VML bytes are copied out with their images, or the
 * worksheet's shapes are turned into LegacyShapeData by the nested visitor and written as
 * shapetypes followed by shapes. Each Save helper opens an element through a namespace writer and
 * closes it with WriteEndElement, so nested helpers must run between those two calls.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.Core;
using System.Globalization;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

#endregion // Using directives

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>
	/// Has no instance fields of its own. All per-load and per-save state lives in the base part
	/// manager (ContextStack, PartStream, XmlWriteManager, LoadedData), which is why one shared
	/// instance can serve every call.
	/// </summary>
	internal sealed class ObjectModelVmlDrawingPartManager : VmlDrawingPartManager
	{
		#region static fields

		/// <summary>
		/// The constructor is private, so this field holds the only instance and the callback
		/// registrations below run once for the type.
		/// </summary>
		public static readonly ObjectModelVmlDrawingPartManager Instance = new ObjectModelVmlDrawingPartManager();

		#endregion // static fields

		#region Constructors

		private ObjectModelVmlDrawingPartManager()
			: base( false )
		{
			// Each registration maps a namespace-qualified element name to a static loader. The
			// root element is keyed by its bare name; the rest are keyed by the VML, Office or
			// Excel namespace URI plus a slash and the local name. An element without an entry
			// here is not copied into LegacyShapeData and is left to GetUnknownElementAction.
			RegisterOnElementLoadedCallback( "xml", LoadXmlElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/imagedata", LoadImageDataElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/path", LoadPathElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/shadow", LoadShadowElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/shape", LoadShapeElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/shapetype", LoadShapetypeElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:vml/stroke", LoadStrokeElement, true );

			// The lock element can belong to either a shape or a shapetype, so its loader checks
			// both data types on the ContextStack.
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:office/lock", LoadLockElement, true );

			// These Excel-namespace elements are the children that SaveClientDataElement writes
			// inside ClientData. Each loader stores one value on the current LegacyShapeData so
			// that the matching Save helper can write it back.
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Anchor", LoadAnchorElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/AutoFill", LoadAutoFillElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/AutoLine", LoadAutoLineElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/AutoPict", LoadAutoPictElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/CF", LoadCFElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Checked", LoadCheckedElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/ClientData", LoadClientDataElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/ColHidden", LoadColHiddenElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Column", LoadColumnElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/DefaultSize", LoadDefaultSizeElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/DropLines", LoadDropLinesElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/DropStyle", LoadDropStyleElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Dx", LoadDxElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/FirstButton", LoadFirstButtonElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/FmlaLink", LoadFmlaLinkElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/FmlaMacro", LoadFmlaMacroElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/FmlaRange", LoadFmlaRangeElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Inc", LoadIncElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/LCT", LoadLCTElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/MapOCX", LoadMapOCXElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Max", LoadMaxElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Min", LoadMinElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/MoveWithCells", LoadMoveWithCellsElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/NoThreeD", LoadNoThreeDElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Page", LoadPageElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/PrintObject", LoadPrintObjectElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/RowHidden", LoadRowHiddenElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Row", LoadRowElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Sel", LoadSelElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/SelType", LoadSelTypeElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/SizeWithCells", LoadSizeWithCellsElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/TextHAlign", LoadTextHAlignElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/TextVAlign", LoadTextVAlignElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Val", LoadValElement, true );
			RegisterOnElementLoadedCallback( "urn:schemas-microsoft-com:office:excel/Visible", LoadVisibleElement, true );
		}

		#endregion // Constructors

		#region Base class overrides

		#region GetUnknownElementAction

		/// <summary>
		/// Returns the UnknownElementAction based on the specified strict element name.
		/// </summary>
		/// <param name="strictElementName">The element name in its strict mode.</param>
		/// <returns>UnknownElementAction based on the specified strict element name</returns>
		public override UnknownElementAction GetUnknownElementAction( string strictElementName )
		{
			// A textbox is not parsed field by field. It is kept whole as an UnknownStructure,
			// which OnUnknownStructureLoaded attaches to the current shape so the exact markup can
			// be written back on save.
			if ( strictElementName == "urn:schemas-microsoft-com:vml/textbox" )
				return UnknownElementAction.LoadAsUnknownStructureAndListenToInnerContent;

			return base.GetUnknownElementAction( strictElementName );
		}

		#endregion // GetUnknownElementAction

		#region Load

		/// <summary>
		/// Starts the loading process of this <see cref="XmlPartManagerBase"/> instance.
		/// </summary>
		public override WorkItem<object> Load()
		{
			// Both variables refer to the same document manager object; loadManager is used only
			// to reach LoadManager and ActivePart below.
			ObjectModelExcelDocumentManager excelDocumentManager = this.ExcelDocumentManager,
				loadManager = excelDocumentManager;
			// Reading the whole part into a byte array consumes the stream, so the position has to
			// be restored or the stream replaced before base.Load parses it.
			byte[] vmldrawing = Infragistics.Documents.Core.Utilities.StreamToArray(this.PartStream);

			
			// Keeps a raw copy of the drawing under the active part's URI string, so the untouched
			// VML bytes stay available apart from the parsed shape data.
			loadManager.LoadManager.LegacyDrawingDocuments.Add(loadManager.ActivePart.Uri.ToString(), vmldrawing);

			// Any exception from CanSeek or from setting Position is swallowed here. The check
			// after the try block decides from the stream's state whether it can be reused.
			try
			{
				if (this.PartStream.CanSeek)
					this.PartStream.Position = 0;
			}
			catch { }

			// If the stream could not be rewound to the start, a MemoryStream over the copied
			// bytes takes its place. For example, with a forward-only stream CanSeek is false, so
			// the parser reads from the byte array instead.
			if (false == this.PartStream.CanSeek || this.PartStream.Position != 0)
				this.PartStream = new System.IO.MemoryStream(vmldrawing);

			// Parsing now starts at offset 0 and fires the registered callbacks in document order.
			return base.Load();
		}

		#endregion // Load

		#region OnUnknownStructureLoaded

		/// <summary>
		/// Raised when an UnknownStructure is completely read and its RootElement is closed
		/// </summary>
		/// <param name="unknownStructure">Reference to the newly loaded UnknownStructure</param>
		public override void OnUnknownStructureLoaded( UnknownStructure unknownStructure )
		{
			// The element name is compared in its strict qualified form, the same form used as
			// keys in the constructor's registrations.
			string strictName = unknownStructure.RootElement.ElementName.GetStrictQualifiedName( this.DocumentManager );

			switch ( strictName )
			{
				case "urn:schemas-microsoft-com:vml/textbox":
					{
						// A textbox outside any loaded shape has no LegacyShapeData to attach to.
						// It is dropped here instead of going to the base handling.
						var shapeData = this.ContextStack.Get<LegacyShapeData>();

						if ( null == shapeData )
							return;

						// SaveClientDataElement writes this structure back verbatim when
						// TextBoxCache is non-null.
						shapeData.TextBoxCache = unknownStructure;
					}
					break;
				default:
					{
						base.OnUnknownStructureLoaded( unknownStructure );
					}
					break;
			}
		}

		#endregion // OnUnknownStructureLoaded

		#region SaveCore

		/// <summary>
		/// Saves the given context into the PartStream. This method is called once to write each root element for each PartManager.
		/// </summary>
		/// <param name="context">The content to be saved.</param>
		/// <returns>A <see cref="WorkItem"/> that represents the asynchronous operation.</returns>
		protected override WorkItem SaveCore( object context )
		{
			// Two save modes, chosen by the context type. A LegacyDrawingHFInfo context writes
			// stored bytes plus image parts and returns an asynchronous work item; any other
			// context builds the XML from the worksheet's shapes and returns null.
			var excelDocumentManager = this.ExcelDocumentManager;

			// In this mode the VML content is copied byte for byte, so no XML is generated and the
			// parsed shape fields are used only to locate images.
			if ( context is LegacyDrawingHFInfo )
			{
				LegacyDrawingHFInfo vmlContext = context as LegacyDrawingHFInfo;

				// save the vml file content
				this.PartStream.Write( vmlContext.VmlDocumentContent, 0, vmlContext.VmlDocumentContent.Length );

				// save the images
				return Async.ForEach( vmlContext.ShapeData, shapeData =>
					{
						// A shape with no image gets null from the lambda, so only shapes that
						// carry an ImageHolder produce an image part.
						var imageHolder = shapeData.ImageHolder;

						if ( null == imageHolder )
							return null;

						// The image part is created under shapeData.ImageId, which
						// LoadImageDataElement set from the imagedata src relationship id. The
						// copied VML bytes can then still resolve their references.
						return excelDocumentManager.CreateImagePart( imageHolder.Image, imageHolder.PreferredFormat, shapeData.ImageId );
					} );
			}
			else
			{
				// Output comes from the List<WorksheetShape> that SaveXmlElement finds on the
				// ContextStack; the context argument itself is not used on this path.
				this.SaveXmlElement( excelDocumentManager.SaveManager );
				return null;
			}
		}

		#endregion // SaveCore

		#region ShouldWriteXmlDeclaration

		/// <summary>
		/// True if this part manager's SaveCore method needs to write xml declaration. False otherwise.
		/// </summary>
		protected override bool ShouldWriteXmlDeclaration { get { return false; } }

		#endregion // ShouldWriteXmlDeclaration

		#endregion // Base class overrides

		#region Methods

		#region Static methods

		#region LoadAnchorElement

		/// <summary>
		/// Parses the comma-separated Anchor text into the eight slots of shapeData.AnchorData.
		/// SaveAnchorElement writes those slots back joined with ", ".
		/// </summary>
		private static void LoadAnchorElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string anchorText;
			ExcelNamespace.ReadAnchorElement( partManager, out anchorText );
			// The element text may carry surrounding whitespace, which is trimmed before
			// splitting.
			anchorText = anchorText.Trim();

			// For example, "1, 15, 0, 2, 3, 15, 3, 16" splits into eight parts, and each is
			// trimmed and parsed, giving AnchorData = {1, 15, 0, 2, 3, 15, 3, 16}.
			var parts = anchorText.Split( ',' );
			const int PART_COUNT = 8;

			// Text with any other number of parts leaves AnchorData as it was.
			if ( parts.Length != PART_COUNT )
				return;

			for ( int i = 0; i < PART_COUNT; ++i )
			{
				var part = parts[i];
				part = part.Trim();
				int partValue;

				// Parsing stops at the first part that is not an integer. Slots assigned in
				// earlier iterations keep the values just stored.
				if ( false == Int32.TryParse( part, out partValue ) )
					return;

				shapeData.AnchorData[i] = partValue;
			}

		}

		#endregion // LoadAnchorElement

		#region LoadAutoFillElement

		/// <summary>
		/// Same pattern as the other Excel-namespace loaders: find the current LegacyShapeData,
		/// return if none, read the element and store the value. The Save helper writes the element
		/// only when this nullable field has a value.
		/// </summary>
		private static void LoadAutoFillElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool autoFillValue;
			ExcelNamespace.ReadAutoFillElement( partManager, out autoFillValue );
			shapeData.AutoFill = autoFillValue;
		}

		#endregion // LoadAutoFillElement

		#region LoadAutoLineElement

		/// <summary>
		/// Stores AutoLine. SaveAutoLineElement writes it back only when a value was set here or
		/// elsewhere.
		/// </summary>
		private static void LoadAutoLineElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool autoLineValue;
			ExcelNamespace.ReadAutoLineElement( partManager, out autoLineValue );
			shapeData.AutoLine = autoLineValue;
		}

		#endregion // LoadAutoLineElement

		#region LoadAutoPictElement

		/// <summary>
		/// Stores AutoPict, which SaveClientDataElement writes near the end of the ClientData
		/// children.
		/// </summary>
		private static void LoadAutoPictElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool autoPictValue;
			ExcelNamespace.ReadAutoPictElement( partManager, out autoPictValue );
			shapeData.AutoPict = autoPictValue;
		}

		#endregion // LoadAutoPictElement

		#region LoadCFElement

		/// <summary>
		/// Reads the CF element as an ST_CF value; SaveCFElement writes CF.Value back only when CF
		/// has a value.
		/// </summary>
		private static void LoadCFElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			ST_CF cfValue;
			ExcelNamespace.ReadCFElement( partManager, out cfValue );
			shapeData.CF = cfValue;
		}

		#endregion // LoadCFElement

		#region LoadCheckedElement

		/// <summary>
		/// Checked is read as an int and written back by SaveCheckedElement only when it has a
		/// value.
		/// </summary>
		private static void LoadCheckedElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int checkedValue;
			ExcelNamespace.ReadCheckedElement( partManager, out checkedValue );
			shapeData.Checked = checkedValue;
		}

		#endregion // LoadCheckedElement

		#region LoadClientDataElement

		/// <summary>
		/// The ClientData element carries the object type, which is stored here. For cell comments
		/// written on save, the visitor sets ST_ObjectType.Note instead.
		/// </summary>
		private static void LoadClientDataElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			ST_ObjectType objectTypeValue;
			ExcelNamespace.ReadClientDataElement( partManager, out objectTypeValue );
			shapeData.ObjectType = objectTypeValue;
		}

		#endregion // LoadClientDataElement

		#region LoadColHiddenElement

		/// <summary>
		/// For cell comments, this loaded value is replaced on save by the column's hidden state
		/// computed in VisitWorksheetCellComment.
		/// </summary>
		private static void LoadColHiddenElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool colHiddenValue;
			ExcelNamespace.ReadColHiddenElement( partManager, out colHiddenValue );
			shapeData.ColHidden = colHiddenValue;
		}

		#endregion // LoadColHiddenElement

		#region LoadColumnElement

		/// <summary>
		/// Column is the zero-based index that the visitor also derives from ColumnIndexInternal
		/// for cell comments.
		/// </summary>
		private static void LoadColumnElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int columnValue;
			ExcelNamespace.ReadColumnElement( partManager, out columnValue );
			shapeData.Column = columnValue;
		}

		#endregion // LoadColumnElement

		#region LoadDefaultSizeElement

		/// <summary>
		/// Stores DefaultSize; omitted on save when it has no value.
		/// </summary>
		private static void LoadDefaultSizeElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool defaultSizeValue;
			ExcelNamespace.ReadDefaultSizeElement( partManager, out defaultSizeValue );
			shapeData.DefaultSize = defaultSizeValue;
		}

		#endregion // LoadDefaultSizeElement

		#region LoadDropLinesElement

		/// <summary>
		/// DropLines is an int; the Save helper writes it only when it has a value.
		/// </summary>
		private static void LoadDropLinesElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int droplinesValue;
			ExcelNamespace.ReadDropLinesElement( partManager, out droplinesValue );
			shapeData.DropLines = droplinesValue;
		}

		#endregion // LoadDropLinesElement

		#region LoadDropStyleElement

		/// <summary>
		/// DropStyle is kept as raw text. SaveDropStyleElement skips it when it is null or empty.
		/// </summary>
		private static void LoadDropStyleElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string dropstyleValue;
			ExcelNamespace.ReadDropStyleElement( partManager, out dropstyleValue );
			shapeData.DropStyle = dropstyleValue;
		}

		#endregion // LoadDropStyleElement

		#region LoadDxElement

		/// <summary>
		/// Stores Dx as an int for the Save helper to write back when set.
		/// </summary>
		private static void LoadDxElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int dxValue;
			ExcelNamespace.ReadDxElement( partManager, out dxValue );
			shapeData.Dx = dxValue;
		}

		#endregion // LoadDxElement

		#region LoadFirstButtonElement

		/// <summary>
		/// Stores FirstButton; written back only when it has a value.
		/// </summary>
		private static void LoadFirstButtonElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool firstButtonValue;
			ExcelNamespace.ReadFirstButtonElement( partManager, out firstButtonValue );
			shapeData.FirstButton = firstButtonValue;
		}

		#endregion // LoadFirstButtonElement

		#region LoadFmlaLinkElement

		/// <summary>
		/// A missing value is normalised to an empty string. SaveFmlaLinkElement treats empty like
		/// null, so an empty link is not written back.
		/// </summary>
		private static void LoadFmlaLinkElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string fmlalinkValue;
			ExcelNamespace.ReadFmlaLinkElement( partManager, out fmlalinkValue );
			shapeData.FmlaLink = fmlalinkValue ?? string.Empty;
		}

		#endregion // LoadFmlaLinkElement

		#region LoadFmlaMacroElement

		/// <summary>
		/// The macro text is parsed into a Formula object here, so on save it is serialised again
		/// through saveManager.GetSerializableFormula rather than copied as text.
		/// </summary>
		private static void LoadFmlaMacroElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string fmlamacroValue;
			ExcelNamespace.ReadFmlaMacroElement( partManager, out fmlamacroValue );

			// Ignore any exceptions that relate to the formula parsing.
			try
			{
				// If anything in this block throws, FmlaMacro is left unset and
				// SaveFmlaMacroElement then writes no FmlaMacro element.
				var excelDocumentManager = GetExcelDocumentManager( partManager );
				var workbook = excelDocumentManager.Workbook;

				// The context uses the worksheet on the ContextStack, invariant culture and A1
				// reference mode, with -1 passed where this call takes an integer.
				FormulaContext formulaContext = FormulaParser.CreateFormulaContext( workbook, partManager.ContextStack.Get<Worksheet>(), null, -1, System.Globalization.CultureInfo.InvariantCulture, CellReferenceMode.A1, FormulaType.R1C1 );

				// The text is passed by reference, so any preprocessing changes the string that
				// Formula.Parse receives on the next line.
				WorkbookLoadManagerExcel2007.PreprocessLoadedFormula( ref fmlamacroValue );

				// External references resolve against the load manager's ordered external
				// reference list.
				shapeData.FmlaMacro = Formula.Parse( fmlamacroValue, FormulaType.R1C1, formulaContext, excelDocumentManager.LoadManager.OrderedExternalReferences );	
			}
			catch (Exception)
			{
			}
		}

		#endregion // LoadFmlaMacroElement

		#region LoadFmlaRangeElement

		/// <summary>
		/// Same empty-string normalisation as FmlaLink; the Save helper skips null or empty.
		/// </summary>
		private static void LoadFmlaRangeElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string fmlarangeValue;
			ExcelNamespace.ReadFmlaRangeElement( partManager, out fmlarangeValue );
			shapeData.FmlaRange = fmlarangeValue ?? string.Empty;
		}

		#endregion // LoadFmlaRangeElement

		#region LoadImageDataElement

		/// <summary>
		/// Resolves the imagedata src relationship id to a loaded image. The image is written again
		/// as an image part in the LegacyDrawingHFInfo save path.
		/// </summary>
		private static void LoadImageDataElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string alt, blackLevel, chromaKeyText, cliptype, cliptowrap, croptext, cropBottomText, cropLeftText,
				cropRightText;
			bool? grayscaleValue, bilevelValue;
			string cropTopText, detectMouseClickText, gain, gamma, iconName, idText;
			float? movieValue;
			bool? lockedValue;
			float? lockExtValue;
			string src, opacityText, titleText, movieText;
			VmlNamespace.ReadImagedataElement( partManager, out alt, out blackLevel, 
				out chromaKeyText, out cliptype, out cliptowrap, out croptext, out cropBottomText, out cropLeftText,
				out cropRightText, out grayscaleValue, out bilevelValue, out cropTopText, out detectMouseClickText, out gain,
				out gamma, out iconName, out idText, out movieValue, out lockedValue, out lockExtValue,
				out src, out opacityText, out titleText, out movieText );

			// Without a src attribute there is no relationship to follow, so no image is attached.
			if ( null == src )
				return;

			// The cast is direct, so this throws if the part manager's DocumentManager is not an
			// ObjectModelExcelDocumentManager.
			var excelDocumentManager = GetExcelDocumentManager( partManager );

			// when loading "new" document the relationship will not yet exist
			// so we ignore it.

			var imageData = excelDocumentManager.GetRelationshipDataFromActivePart( src ) as ImageData;

			// The relationship may be missing or point to non-image data, as the comment above
			// notes; either way, ImageId and ImageHolder stay unset.
			if ( null == imageData )
				return;

			// The relationship id is kept so the image part can be recreated under the same id on
			// save.
			shapeData.ImageId = src;
			shapeData.ImageHolder = XlsxUtilities.GetImageHolder( imageData );
		}

		#endregion // LoadImageDataElement

		#region LoadIncElement

		private static void LoadIncElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int incValue;
			ExcelNamespace.ReadIncElement( partManager, out incValue );
			shapeData.Inc = incValue;
		}

		#endregion // LoadIncElement

		#region LoadLCTElement

		/// <summary>
		/// LCT is kept as raw text and written back only when non-empty.
		/// </summary>
		private static void LoadLCTElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string lctValue;
			ExcelNamespace.ReadLCTElement( partManager, out lctValue );
			shapeData.LCT = lctValue;
		}

		#endregion // LoadLCTElement

		#region LoadLockElement

		/// <summary>
		/// The lock element is accepted inside either a shape or a shapetype; it is ignored only
		/// when neither is on the ContextStack.
		/// </summary>
		private static void LoadLockElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();
			// Both lookups are made because the same office:lock element appears under v:shapetype
			// and under v:shape.
			var shapeTypeData = partManager.ContextStack.Get<LegacyShapeTypeData>();

			if ( null == shapeData && null == shapeTypeData )
				return;

			ST_Ext? ext;
			bool? position, selection, grouping, ungrouping, rotation;
			bool? cropping, verticies, adjusthandles, text, aspectratio, shapetype;

			OfficeNamespace.ReadLockElement( partManager, out ext, out position, out selection, out grouping, out ungrouping,
				out rotation, out cropping, out verticies, out adjusthandles, out text, out aspectratio, out shapetype );

			// Of the twelve lock attributes read above, only Ext, ShapeType and Rotation are kept.
			// SaveLockElement passes null for the rest.
			var lockData = new LegacyShapeLockData();

			// When both data objects are found, the shapetype takes the lock and the shape gets
			// nothing.
			if ( null != shapeTypeData )
				shapeTypeData.LockElement = lockData;
			else if ( null != shapeData )
				shapeData.LockElement = lockData;

			lockData.Ext = ext;
			lockData.ShapeType = shapetype;
			lockData.Rotation = rotation;
		}

		#endregion // LoadLockElement

		#region LoadMapOCXElement

		/// <summary>
		/// Stores MapOCX; omitted on save when unset.
		/// </summary>
		private static void LoadMapOCXElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool mapOCXValue;
			ExcelNamespace.ReadMapOCXElement( partManager, out mapOCXValue );
			shapeData.MapOCX = mapOCXValue;
		}

		#endregion // LoadMapOCXElement

		#region LoadMaxElement

		/// <summary>
		/// Max and Min below are ints written back only when they have values.
		/// </summary>
		private static void LoadMaxElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int maxValue;
			ExcelNamespace.ReadMaxElement( partManager, out maxValue );
			shapeData.Max = maxValue;
		}

		#endregion // LoadMaxElement

		#region LoadMinElement

		private static void LoadMinElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int minValue;
			ExcelNamespace.ReadMinElement( partManager, out minValue );
			shapeData.Min = minValue;
		}

		#endregion // LoadMinElement

		#region LoadMoveWithCellsElement

		/// <summary>
		/// MoveWithCells is also rewritten on save by VisitWorksheetShape according to the shape's
		/// PositioningMode.
		/// </summary>
		private static void LoadMoveWithCellsElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool movewithcellsValue;
			ExcelNamespace.ReadMoveWithCellsElement( partManager, out movewithcellsValue );
			shapeData.MoveWithCells = movewithcellsValue;
		}

		#endregion // LoadMoveWithCellsElement

		#region LoadNoThreeDElement

		/// <summary>
		/// Stores NoThreeD, the second-to-last element SaveClientDataElement may write.
		/// </summary>
		private static void LoadNoThreeDElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool noThreeDValue;
			ExcelNamespace.ReadNoThreeDElement( partManager, out noThreeDValue );
			shapeData.NoThreeD = noThreeDValue;
		}

		#endregion // LoadNoThreeDElement

		#region LoadPageElement

		/// <summary>
		/// Page is an int, stored as read.
		/// </summary>
		private static void LoadPageElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int pageValue;
			ExcelNamespace.ReadPageElement( partManager, out pageValue );
			shapeData.Page = pageValue;
		}

		#endregion // LoadPageElement

		#region LoadPathElement

		/// <summary>
		/// As with the lock element, a path may belong to a shapetype or a shape, and the shapetype
		/// wins when both are on the ContextStack.
		/// </summary>
		private static void LoadPathElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();
			var shapeTypeData = partManager.ContextStack.Get<LegacyShapeTypeData>();

			if ( null == shapeData && null == shapeTypeData )
				return;

			string altText, limoText, textboxrectText, v;
			bool? fillokValue, strokeokValue, shadowokValue, textpathokValue;
			bool? gradientshapeokValue;
			bool? pathTextFlowValue, pathTextPathValue;
			ST_ConnectType? connecttypeValue;
			string gradientpointsText, textBoxText;
			bool? extrusionValue;

			VmlNamespace.ReadPathElement( partManager, out altText, out limoText, out textboxrectText, out v, out fillokValue, out strokeokValue,
				out shadowokValue, out textpathokValue, out gradientshapeokValue, out pathTextFlowValue, out pathTextPathValue, out connecttypeValue,
				out gradientpointsText, out textBoxText, out extrusionValue );

			// Only six of the path attributes are kept; SavePathElement writes null for the other
			// positions.
			var pathData = new LegacyShapePathData();

			if ( null != shapeTypeData )
				shapeTypeData.PathElement = pathData;
			else if ( null != shapeData )
				shapeData.PathElement = pathData;

			pathData.ShadowOk = shadowokValue;
			// The extrusion flag read from the path is kept in ExtrusionOk and passed back in the
			// last argument of WritePathElement on save.
			pathData.ExtrusionOk = extrusionValue;
			pathData.StrokeOk = strokeokValue;
			pathData.FillOk = fillokValue;
			pathData.GradientShapeOk = gradientshapeokValue;
			pathData.ConnectType = connecttypeValue;
		}

		#endregion // LoadPathElement

		#region LoadPrintObjectElement

		/// <summary>
		/// Stores PrintObject; omitted on save when unset.
		/// </summary>
		private static void LoadPrintObjectElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool printObjectValue;
			ExcelNamespace.ReadPrintObjectElement( partManager, out printObjectValue );
			shapeData.PrintObject = printObjectValue;
		}

		#endregion // LoadPrintObjectElement

		#region LoadRowElement

		/// <summary>
		/// Row is the row index, which VisitWorksheetCellComment replaces with the cell's RowIndex
		/// for comments.
		/// </summary>
		private static void LoadRowElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int rowValue;
			ExcelNamespace.ReadRowElement( partManager, out rowValue );
			shapeData.Row = rowValue;
		}

		#endregion // LoadRowElement

		#region LoadRowHiddenElement

		/// <summary>
		/// For comments, this is replaced on save by the worksheet's hidden state for the comment's
		/// row.
		/// </summary>
		private static void LoadRowHiddenElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool rowHiddenValue;
			ExcelNamespace.ReadRowHiddenElement( partManager, out rowHiddenValue );
			shapeData.RowHidden = rowHiddenValue;
		}

		#endregion // LoadRowHiddenElement

		#region LoadSelElement

		/// <summary>
		/// Sel is read as an int. On save, whether it is written is decided by the SelType check in
		/// SaveSelElement.
		/// </summary>
		private static void LoadSelElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int selValue;
			ExcelNamespace.ReadSelElement( partManager, out selValue );
			shapeData.Sel = selValue;
		}

		#endregion // LoadSelElement

		#region LoadSelTypeElement

		/// <summary>
		/// SelType is kept as raw text.
		/// </summary>
		private static void LoadSelTypeElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string selTypeValue;
			ExcelNamespace.ReadSelTypeElement( partManager, out selTypeValue );
			shapeData.SelType = selTypeValue;
		}

		#endregion // LoadSelTypeElement

		#region LoadShadowElement

		/// <summary>
		/// The shadow's attributes are read only to consume the element; none of them are stored.
		/// </summary>
		private static void LoadShadowElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string id;
			bool? on;
			ST_ShadowType? type;
			bool? obscured;
			string color, color2, offset, offset2, opacity, origin, matrix;

			VmlNamespace.ReadShadowElement( partManager, out id, out on, out type, out obscured, out color, out color2,
				out offset, out offset2, out opacity, out origin, out matrix );

			// Only the presence of a shadow is recorded. SaveShadowElement later writes a fixed
			// shadow description instead of the loaded attributes.
			shapeData.HasShadow = true;
		}

		#endregion // LoadShadowElement

		#region LoadShapeElement

		/// <summary>
		/// Each v:shape starts a new LegacyShapeData, which receives the values from every loader
		/// that runs for its child elements.
		/// </summary>
		private static void LoadShapeElement( XmlPartManagerBase partManager )
		{
			// The list was pushed by LoadXmlElement, so a shape outside the root element is
			// ignored.
			var shapeDataList = partManager.ContextStack.Get<List<LegacyShapeData>>();

			if ( null == shapeDataList )
				return;

			string idText, styleText, hrefText, targetText, classText, titleText, altText, coordsizeText,
				coordoriginText, wrapcoordsText;
			bool? printValue;
			string spidText;
			bool? onedValue;
			string regroupidText;
			bool? doubleclicknotifyValue, buttonValue, userhiddenValue, bulletValue, hrValue, hrstdValue, hrnoshadeValue;
			float? hrpctValue;
			ST_HrAlign? hralignValue;
			bool? allowincellValue, allowoverlapValue, userdrawnValue;
			string bordertopcolorText, borderleftcolorText, borderbottomcolorText, borderrightcolorText,
				dgmlayoutText, dgmnodekindText, dgmlayoutmruText;
			ST_InsetMode? insetmodeValue;
			string chromakeyText;
			bool? filledValue;
			string fillcolorText, opacityText;
			bool? strokedValue;
			string strokecolorText, strokeweightText;
			bool? insetpenValue;
			float? sptValue;
			ST_ConnectorType? connectortypeValue;
			ST_BWMode? bwmodeValue, bwpureValue, bwnormalValue;
			bool? forcedashValue, oleiconValue, oleValue, preferrelativeValue, cliptowrapValue, clipValue;
			string typeText, pathText, adjText, equationxmlText, gfxdataText;

			// Every attribute is read, but only the id, type, style, spid, stroked, strokecolor
			// and insetmode values are kept on the new shape data.
			VmlNamespace.ReadShapeElement( partManager, out idText, out styleText, out hrefText, out targetText, out classText,
				out titleText, out altText, out coordsizeText, out coordoriginText, out wrapcoordsText, out printValue, out spidText,
				out onedValue, out regroupidText, out doubleclicknotifyValue, out buttonValue, out userhiddenValue, out bulletValue,
				out hrValue, out hrstdValue, out hrnoshadeValue, out hrpctValue, out hralignValue, out allowincellValue,
				out allowoverlapValue, out userdrawnValue, out bordertopcolorText, out borderleftcolorText, out borderbottomcolorText,
				out borderrightcolorText, out dgmlayoutText, out dgmnodekindText, out dgmlayoutmruText, out insetmodeValue,
				out chromakeyText, out filledValue, out fillcolorText, out opacityText, out strokedValue, out strokecolorText,
				out strokeweightText, out insetpenValue, out sptValue, out connectortypeValue, out bwmodeValue, out bwpureValue,
				out bwnormalValue, out forcedashValue, out oleiconValue, out oleValue, out preferrelativeValue, out cliptowrapValue,
				out clipValue, out typeText, out pathText, out adjText, out equationxmlText, out gfxdataText );

			// The fields kept here are the ones SaveShapeElement passes to WriteShapeElement. The
			// fill values are recomputed from the shape's resolved fill on save, not taken from
			// these attributes.
			var shapeData = new LegacyShapeData();
			shapeData.ShapeId = idText;
			shapeData.Type = typeText;
			shapeData.Style = styleText;
			shapeData.SpId = spidText;
			shapeData.Stroked = strokedValue;
			shapeData.StrokeColor = strokecolorText;
			shapeData.InsetMode = insetmodeValue;
			// Adding to the list that is also LoadedData makes the shape visible to code reading
			// the loaded part data.
			shapeDataList.Add( shapeData );
			// Pushing the new data object makes it the object the child-element loaders find
			// through ContextStack.Get.
			partManager.ContextStack.Push( shapeData );
		}

		#endregion // LoadShapeElement

		#region LoadShapetypeElement

		private static void LoadShapetypeElement( XmlPartManagerBase partManager )
		{
			// A shapetype outside the root element is skipped, so no LegacyShapeTypeData is pushed
			// for it.
			var shapeDataList = partManager.ContextStack.Get<List<LegacyShapeData>>();

			if ( null == shapeDataList )
				return;

			string idText, styleText, hrefText, targetText, classText, titleText, altText, coordsizeText,
				coordoriginText, wrapcoordsText;
			bool? printValue;
			string spidText;
			bool? onedValue;
			string regroupidText;
			bool? doubleclicknotifyValue, buttonValue, userhiddenValue, bulletValue, hrValue, hrstdValue, hrnoshadeValue;
			float? hrpctValue;
			ST_HrAlign? hralignValue;
			bool? allowincellValue, allowoverlapValue, userdrawnValue;
			string bordertopcolorText, borderleftcolorText, borderbottomcolorText, borderrightcolorText,
				dgmlayoutText, dgmnodekindText, dgmlayoutmruText;
			ST_InsetMode? insetmodeValue;
			string chromakeyText;
			bool? filledValue;
			string fillcolorText, opacityText;
			bool? strokedValue;
			string strokecolorText, strokeweightText;
			bool? insetpenValue;
			float? sptValue;
			ST_ConnectorType? connectortypeValue;
			ST_BWMode? bwmodeValue, bwpureValue, bwnormalValue;
			bool? forcedashValue, oleiconValue, oleValue, preferrelativeValue, cliptowrapValue, clipValue;
			string adjText, pathText, masterText;

			// The attributes are consumed but not kept. On save, SaveXmlElement builds new
			// shapetype data instead of reusing loaded shapetypes.
			VmlNamespace.ReadShapetypeElement( partManager, out idText, out styleText, out hrefText, out targetText, out classText,
				out titleText, out altText, out coordsizeText, out coordoriginText, out wrapcoordsText, out printValue, out spidText,
				out onedValue, out regroupidText, out doubleclicknotifyValue, out buttonValue, out userhiddenValue, out bulletValue,
				out hrValue, out hrstdValue, out hrnoshadeValue, out hrpctValue, out hralignValue, out allowincellValue,
				out allowoverlapValue, out userdrawnValue, out bordertopcolorText, out borderleftcolorText, out borderbottomcolorText,
				out borderrightcolorText, out dgmlayoutText, out dgmnodekindText, out dgmlayoutmruText, out insetmodeValue,
				out chromakeyText, out filledValue, out fillcolorText, out opacityText, out strokedValue, out strokecolorText,
				out strokeweightText, out insetpenValue, out sptValue, out connectortypeValue, out bwmodeValue, out bwpureValue,
				out bwnormalValue, out forcedashValue, out oleiconValue, out oleValue, out preferrelativeValue, out cliptowrapValue,
				out clipValue, out adjText, out pathText, out masterText );

			// The pushed object lets the stroke, path and lock loaders detect that they are inside
			// a shapetype.
			partManager.ContextStack.Push( new LegacyShapeTypeData() );
		}

		#endregion // LoadShapetypeElement

		#region LoadSizeWithCellsElement

		private static void LoadSizeWithCellsElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			bool value;
			ExcelNamespace.ReadSizeWithCellsElement( partManager, out value );
			shapeData.SizeWithCells = value;
		}

		#endregion // LoadSizeWithCellsElement

		#region LoadStrokeElement

		private static void LoadStrokeElement( XmlPartManagerBase partManager )
		{
			// Despite its variable name, this looks up LegacyShapeTypeData, so a stroke element is
			// recorded only when a shapetype is on the ContextStack.
			var shapeData = partManager.ContextStack.Get<LegacyShapeTypeData>();

			if ( null == shapeData )
				return;

			string idText, adjText;
			bool? forcedashValue;
			string filltypeText, angleText;
			ST_StrokeLineStyle? linestyleValue;
			decimal? weightValue;
			ST_StrokeJoinStyle? joinstyleValue;
			ST_StrokeEndCap? endcapValue;
			string colorText, opacityText;
			ST_FillType? fillType;
			string srcText, relidText;
			ST_ImageAspect? imageAspectValue;
			string idText2;
			bool? oleTypeValue;
			ST_StrokeArrowType? startArrowType;
			ST_StrokeArrowWidth? startArrowWidth;
			ST_StrokeArrowLength? startArrowLength;
			ST_StrokeArrowType? endArrowType;
			ST_StrokeArrowWidth? endArrowWidth;
			ST_StrokeArrowLength? endArrowLength;
			string linkText, colorText2;
			bool? detectmouseclickValue;
			string startArrowText;
			bool? onValue;
			string insetpen;

			VmlNamespace.ReadStrokeElement( partManager, out idText, out forcedashValue, out adjText, out filltypeText,
				out angleText, out linestyleValue, out weightValue, out joinstyleValue, out endcapValue, out colorText, out fillType,
				out opacityText, out imageAspectValue, out srcText, out oleTypeValue, out relidText, out startArrowType, out startArrowWidth, out startArrowLength,
				out endArrowType, out endArrowWidth, out endArrowLength, out idText2, out linkText, out colorText2, out detectmouseclickValue,
				out startArrowText, out onValue, out insetpen );
				
			// Only JoinStyle survives from all the stroke attributes; SaveStrokeElement passes
			// null for every other position.
			shapeData.StrokeElement = new LegacyShapeStrokeData()
				{
					JoinStyle = joinstyleValue,
				};
				
		}

		#endregion // LoadStrokeElement

		#region LoadTextHAlignElement

		private static void LoadTextHAlignElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string text;
			ExcelNamespace.ReadTextHAlignElement( partManager, out text );
			// A null value becomes an empty string. SaveTextHAlignElement tests only for null, so
			// a loaded TextHAlign element is always written back, even when empty.
			shapeData.TextHAlign = text ?? string.Empty;
		}

		#endregion // LoadTextHAlignElement

		#region LoadTextVAlignElement

		private static void LoadTextVAlignElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			string text;
			ExcelNamespace.ReadTextVAlignElement( partManager, out text );
			// Same rule as TextHAlign: after loading, TextVAlign is never null, so it is always
			// saved.
			shapeData.TextVAlign = text ?? string.Empty;
		}

		#endregion // LoadTextVAlignElement

		#region LoadValElement

		private static void LoadValElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;

			int value;
			ExcelNamespace.ReadValElement( partManager, out value );
			// Val is an int written back only when it has a value.
			shapeData.Val = value;
		}

		#endregion // LoadValElement

		#region LoadVisibleElement

		private static void LoadVisibleElement( XmlPartManagerBase partManager )
		{
			var shapeData = partManager.ContextStack.Get<LegacyShapeData>();

			if ( null == shapeData )
				return;
			
			bool value;
			ExcelNamespace.ReadVisibleElement( partManager, out value );
			// For worksheet shapes, the visitor later sets Visible to null, so this loaded value
			// is not written back for them; for comments it is replaced by the comment's own
			// Visible.
			shapeData.Visible = value;
		}

		#endregion // LoadVisibleElement

		#region LoadXmlElement

		/// <summary>
		/// Runs for the root element and creates the list that LoadShapeElement and
		/// LoadShapetypeElement look for, so it must run before any shape is loaded.
		/// </summary>
		private static void LoadXmlElement( XmlPartManagerBase partManager )
		{
			// A fresh list is created for each root element, so shapes from a previous part are
			// not mixed in.
			var shapeDataList = new List<LegacyShapeData>();

			// We need to attach this list to LoadedData so that UnknownStructures can find
			// us and we can add them to the UnknownStructure cache at post load time.
			partManager.LoadedData = shapeDataList;

			// Pushing the list onto the ContextStack is how LoadShapeElement later finds where to
			// add each shape.
			partManager.ContextStack.Push( shapeDataList );
		}

		#endregion // LoadXmlElement

		#endregion // Static methods

		#region Instance methods

		#region SaveAnchorElement

		private void SaveAnchorElement( LegacyShapeData shapeData )
		{
			// The eight anchor integers are joined with ", "; for example {1, 15, 0, 2, 3, 15, 3,
			// 16} becomes "1, 15, 0, 2, 3, 15, 3, 16", which LoadAnchorElement can parse back.
			ExcelNamespace.WriteAnchorElement( this, String.Join<int>( ", ", shapeData.AnchorData ) );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveAnchorElement

		#region SaveAutoFillElement

		/// <summary>
		/// This and the similar Save helpers below write nothing for a null field, so an element
		/// that was absent on load stays absent on save.
		/// </summary>
		private void SaveAutoFillElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.AutoFill.HasValue )
				return;

			ExcelNamespace.WriteAutoFillElement( this, shapeData.AutoFill.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveAutoFillElement

		#region SaveAutoLineElement

		private void SaveAutoLineElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.AutoLine.HasValue )
				return;

			ExcelNamespace.WriteAutoLineElement( this, shapeData.AutoLine.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveAutoLineElement

		#region SaveAutoPictElement

		private void SaveAutoPictElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.AutoPict.HasValue )
				return;

			ExcelNamespace.WriteAutoPictElement( this, shapeData.AutoPict.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveAutoPictElement

		#region SaveCFElement

		private void SaveCFElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.CF.HasValue )
				return;

			ExcelNamespace.WriteCFElement( this, shapeData.CF.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveCFElement

		#region SaveCheckedElement

		private void SaveCheckedElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Checked.HasValue )
				return;

			ExcelNamespace.WriteCheckedElement( this, shapeData.Checked.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveCheckedElement

		#region SaveClientDataElement

		private void SaveClientDataElement( WorkbookSaveManagerExcel2007 saveManager, LegacyShapeData shapeData )
		{
			// Opens ClientData with the object type. Everything written by the calls below, up to
			// the final WriteEndElement, is nested inside it, in this fixed order.
			ExcelNamespace.WriteClientDataElement( this, shapeData.ObjectType );

			// Path and lock are written only when the shape data holds them; each helper returns
			// at once on null.
			this.SavePathElement( shapeData.PathElement );
			this.SaveLockElement( shapeData.LockElement );

			// The textbox markup saved on load is replayed unchanged at this point in the output.
			if ( null != shapeData.TextBoxCache )
				this.XmlWriteManager.WriteUnknownStructure( shapeData.TextBoxCache );

			this.SaveMoveWithCellsElement( shapeData );
			this.SaveSizeWithCellsElement( shapeData );
			// Anchor has no HasValue check, so an Anchor element is written for every shape, using
			// whatever AnchorData holds.
			this.SaveAnchorElement( shapeData );
			this.SaveRowElement( shapeData );
			this.SaveColumnElement( shapeData );
			this.SaveVisibleElement( shapeData );
			this.SaveRowHiddenElement( shapeData );
			this.SaveColHiddenElement( shapeData );
			this.SaveDefaultSizeElement( shapeData );
			this.SavePrintObjectElement( shapeData );
			this.SaveAutoFillElement( shapeData );
			this.SaveAutoLineElement( shapeData );
			this.SaveValElement( shapeData );
			this.SaveMinElement( shapeData );
			this.SaveMaxElement( shapeData );
			this.SaveIncElement( shapeData );
			this.SavePageElement( shapeData );
			this.SaveDxElement( shapeData );
			this.SaveCFElement( shapeData );
			this.SaveAutoPictElement( shapeData );
			this.SaveMapOCXElement( shapeData );
			this.SaveFmlaLinkElement( shapeData );
			// Only this helper needs the save manager, because the macro formula must be converted
			// back to serialisable text.
			this.SaveFmlaMacroElement( saveManager, shapeData );
			this.SaveFmlaRangeElement( shapeData );
			this.SaveSelElement( shapeData );
			this.SaveSelTypeElement( shapeData );
			this.SaveLCTElement( shapeData );
			this.SaveDropStyleElement( shapeData );
			this.SaveDropLinesElement( shapeData );
			this.SaveTextHAlignElement( shapeData );
			this.SaveTextVAlignElement( shapeData );
			this.SaveCheckedElement( shapeData );
			this.SaveNoThreeDElement( shapeData );
			this.SaveFirstButtonElement( shapeData );
			

			// Closes the ClientData element opened by WriteClientDataElement at the start of this
			// method.
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveClientDataElement

		#region SaveColHiddenElement

		private void SaveColHiddenElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.ColHidden.HasValue )
				return;

			ExcelNamespace.WriteColHiddenElement( this, shapeData.ColHidden.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveColHiddenElement

		#region SaveColumnElement

		private void SaveColumnElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Column.HasValue )
				return;

			ExcelNamespace.WriteColumnElement( this, shapeData.Column.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveColumnElement

		#region SaveDefaultSizeElement

		private void SaveDefaultSizeElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.DefaultSize.HasValue )
				return;

			ExcelNamespace.WriteDefaultSizeElement( this, shapeData.DefaultSize.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveDefaultSizeElement

		#region SaveDropLinesElement

		private void SaveDropLinesElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.DropLines.HasValue )
				return;

			ExcelNamespace.WriteDropLinesElement( this, shapeData.DropLines.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveDropLinesElement

		#region SaveDropStyleElement

		/// <summary>
		/// Checks for null or empty, not HasValue, because DropStyle is a string.
		/// </summary>
		private void SaveDropStyleElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.DropStyle ) )
				return;

			ExcelNamespace.WriteDropStyleElement( this, shapeData.DropStyle );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveDropStyleElement

		#region SaveDxElement

		private void SaveDxElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Dx.HasValue )
				return;

			ExcelNamespace.WriteDxElement( this, shapeData.Dx.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveDxElement

		#region SaveFirstButtonElement

		private void SaveFirstButtonElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.FirstButton.HasValue ) return;

			ExcelNamespace.WriteFirstButtonElement( this, shapeData.FirstButton.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveFirstButtonElement

		#region SaveFmlaLinkElement

		/// <summary>
		/// The loader stores string.Empty for a missing value, so this check stops an empty
		/// FmlaLink element from being written.
		/// </summary>
		private void SaveFmlaLinkElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.FmlaLink ) )
				return;

			ExcelNamespace.WriteFmlaLinkElement( this, shapeData.FmlaLink );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveFmlaLinkElement

		#region SaveFmlaMacroElement

		/// <summary>
		/// FmlaMacro is null when the loader's formula parse failed or no FmlaMacro element was
		/// loaded, and then nothing is written.
		/// </summary>
		private void SaveFmlaMacroElement( WorkbookSaveManagerExcel2007 saveManager, LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( null == shapeData.FmlaMacro )
				return;

			// GetSerializableFormula turns the Formula object back into the form
			// WriteFmlaMacroElement accepts.
			ExcelNamespace.WriteFmlaMacroElement( this, saveManager.GetSerializableFormula( shapeData.FmlaMacro ) );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveFmlaMacroElement

		#region SaveFmlaRangeElement

		private void SaveFmlaRangeElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.FmlaRange ) )
				return;

			ExcelNamespace.WriteFmlaRangeElement( this, shapeData.FmlaRange );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveFmlaRangeElement

		#region SaveIncElement

		private void SaveIncElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Inc.HasValue )
				return;

			ExcelNamespace.WriteIncElement( this, shapeData.Inc.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveIncElement

		#region SaveLCTElement

		private void SaveLCTElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.LCT ) )
				return;

			ExcelNamespace.WriteLCTElement( this, shapeData.LCT );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveLCTElement

		#region SaveLockElement

		/// <summary>
		/// Writes only Ext, Rotation and ShapeType; the null positions match the lock attributes
		/// that LoadLockElement does not keep.
		/// </summary>
		private void SaveLockElement( LegacyShapeLockData lockData )
		{
			if ( null == lockData )
				return;

			OfficeNamespace.WriteLockElement( this, lockData.Ext, null, null, null, null,
				lockData.Rotation, null, null, null, null, null, lockData.ShapeType );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveLockElement

		#region SaveMapOCXElement

		/// <summary>
		/// Stores nothing when MapOCX was never set, matching the other optional ClientData
		/// children.
		/// </summary>
		private void SaveMapOCXElement( LegacyShapeData shapeData )
		{
			// do not persist it if it's default value is not changed
			if ( false == shapeData.MapOCX.HasValue )
				return;

			ExcelNamespace.WriteMapOCXElement( this, shapeData.MapOCX.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveMapOCXElement

		#region SaveMaxElement

		private void SaveMaxElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Max.HasValue )
				return;

			ExcelNamespace.WriteMaxElement( this, shapeData.Max.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveMaxElement

		#region SaveMinElement

		private void SaveMinElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Min.HasValue )
				return;

			ExcelNamespace.WriteMinElement( this, shapeData.Min.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveMinElement

		#region SaveMoveWithCellsElement

		private void SaveMoveWithCellsElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.MoveWithCells.HasValue )
				return;

			ExcelNamespace.WriteMoveWithCellsElement( this, shapeData.MoveWithCells.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveMoveWithCellsElement

		#region SaveNoThreeDElement

		private void SaveNoThreeDElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.NoThreeD.HasValue )
				return;

			ExcelNamespace.WriteNoThreeDElement( this, shapeData.NoThreeD.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveNoThreeDElement

		#region SavePageElement

		private void SavePageElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Page.HasValue )
				return;

			ExcelNamespace.WritePageElement( this, shapeData.Page.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SavePageElement

		#region SavePathElement

		/// <summary>
		/// Called for both shapes and shapetypes, since either may own a path element.
		/// </summary>
		private void SavePathElement( LegacyShapePathData pathData )
		{
			if ( null == pathData )
				return;

			// The argument positions follow ReadPathElement's out parameters: FillOk, StrokeOk,
			// ShadowOk, GradientShapeOk, ConnectType and, last, ExtrusionOk.
			VmlNamespace.WritePathElement( this, null, null, null, null, pathData.FillOk,
				pathData.StrokeOk, pathData.ShadowOk, null, pathData.GradientShapeOk, null, null,
				pathData.ConnectType, null, null, pathData.ExtrusionOk );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SavePathElement

		#region SavePrintObjectElement

		private void SavePrintObjectElement( LegacyShapeData shapeData )
		{
			// do not persist it if it's default value is not changed
			if ( false == shapeData.PrintObject.HasValue )
				return;

			ExcelNamespace.WritePrintObjectElement( this, shapeData.PrintObject.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SavePrintObjectElement

		#region SaveRowElement

		private void SaveRowElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Row.HasValue )
				return;

			ExcelNamespace.WriteRowElement( this, shapeData.Row.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveRowElement

		#region SaveRowHiddenElement

		private void SaveRowHiddenElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.RowHidden.HasValue )
				return;

			ExcelNamespace.WriteRowHiddenElement( this, shapeData.RowHidden.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveRowHiddenElement

		#region SaveSelElement

		private void SaveSelElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.SelType ) )
				return;

			ExcelNamespace.WriteSelElement( this, shapeData.Sel );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveSelElement

		#region SaveSelTypeElement

		private void SaveSelTypeElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( string.IsNullOrEmpty( shapeData.SelType ) )
				return;

			ExcelNamespace.WriteSelTypeElement( this, shapeData.SelType );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveSelTypeElement

		#region SaveShadowElement

		/// <summary>
		/// Writes a fixed shadow regardless of the loaded attributes, which LoadShadowElement
		/// discards: shadow on, single type, obscured, colour "black".
		/// </summary>
		private void SaveShadowElement()
		{
			VmlNamespace.WriteShadowElement( this, null, true, ST_ShadowType.Single, true, "black",
				null, null, null, null, null, null );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveShadowElement

		#region SaveShapeElement

		/// <summary>
		/// Writes one v:shape with its shadow and ClientData children. Fill attributes are derived
		/// here from the shape's resolved fill rather than from loaded values.
		/// </summary>
		private void SaveShapeElement( WorkbookSaveManagerExcel2007 saveManager, LegacyShapeData shapeData)
		{
			// Stays null unless the resolved fill is solid, in which case the colour is resolved
			// against the workbook and converted to HTML colour text.
			string fillcolor = null;

			// Reading Shape assumes the data object is bound to a worksheet shape before this
			// call.
			var fill = shapeData.Shape.FillResolved as ShapeFillSolid;

			if ( null != fill )
				fillcolor = Utilities.ColorToHtml(
					Utilities.ToNative(
					fill.ColorInfo.GetResolvedColor( saveManager.Workbook ) ) );

			// filled is false only for a no-fill shape; for any other fill it stays null and is
			// passed as null.
			bool? filled = null;

			if ( shapeData.Shape.FillResolved is ShapeFillNoFill )
				filled = false;

			// Besides the fill values, only ShapeId, Style, SpId, InsetMode, Stroked, StrokeColor
			// and Type come from the shape data; every other attribute is passed as null or
			// default.
			VmlNamespace.WriteShapeElement( this, shapeData.ShapeId, shapeData.Style, null, null, null, null, null, null, null, null, null,
				shapeData.SpId, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, shapeData.InsetMode, null, filled,
				fillcolor, null, shapeData.Stroked, shapeData.StrokeColor, null, default(bool?), default(float?), default(ST_ConnectorType?),
				default(ST_BWMode?), default(ST_BWMode?), default(ST_BWMode?), default(bool?), default(bool?),
				default(bool?), default(bool?), default(bool?), default(bool?), shapeData.Type, null, null, null, null );

			// HasShadow is set by LoadShadowElement or, for every comment, by
			// VisitWorksheetCellComment.
			if ( shapeData.HasShadow )
				this.SaveShadowElement();

			// ClientData must be written before the shape element is closed below, because it is a
			// child of the shape.
			this.SaveClientDataElement( saveManager, shapeData );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveShapeElement

		#region SaveShapetypeElement

		/// <summary>
		/// Writes a shapetype from the data built in SaveXmlElement. Its stroke, path and lock
		/// children are written only when set, and the shapetype is then closed.
		/// </summary>
		private void SaveShapetypeElement( LegacyShapeTypeData shapeTypeData )
		{
			// Only Id, Coordsize, Spt and Path are taken from the data; all other attribute
			// positions are null or default.
			VmlNamespace.WriteShapetypeElement( this, shapeTypeData.Id, null, null, null, null, null, null,
				shapeTypeData.Coordsize, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, shapeTypeData.Spt, default( ST_ConnectorType? ), default( ST_BWMode? ),
				default( ST_BWMode? ), default( ST_BWMode? ), default( bool? ), default( bool? ), default( bool? ),
				default( bool? ), default( bool? ), default( bool? ), null, shapeTypeData.Path, null );

			// Child order is stroke, then path, then lock. Each helper skips a null child.
			this.SaveStrokeElement( shapeTypeData.StrokeElement );
			this.SavePathElement( shapeTypeData.PathElement );
			this.SaveLockElement( shapeTypeData.LockElement );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveShapetypeElement

		#region SaveSizeWithCellsElement

		private void SaveSizeWithCellsElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.SizeWithCells.HasValue )
				return;

			ExcelNamespace.WriteSizeWithCellsElement( this, shapeData.SizeWithCells.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveSizeWithCellsElement

		#region SaveStrokeElement

		private void SaveStrokeElement( LegacyShapeStrokeData strokeData )
		{
			if ( null == strokeData )
				return;

			// JoinStyle is the only stroke attribute written, matching the only one
			// LoadStrokeElement keeps.
			VmlNamespace.WriteStrokeElement( this, null, null, null, null, null, null, null, strokeData.JoinStyle,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null );

			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveStrokeElement

		#region SaveTextHAlignElement

		private void SaveTextHAlignElement( LegacyShapeData shapeData )
		{
			// Only null is skipped, so an empty alignment string still produces an element.
			if ( null == shapeData.TextHAlign )
				return;

			ExcelNamespace.WriteTextHAlignElement( this, shapeData.TextHAlign );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveTextHAlignElement

		#region SaveTextVAlignElement

		private void SaveTextVAlignElement( LegacyShapeData shapeData )
		{
			if ( null == shapeData.TextVAlign )
				return;

			ExcelNamespace.WriteTextVAlignElement( this, shapeData.TextVAlign );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveTextVAlignElement

		#region SaveValElement

		private void SaveValElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Val.HasValue )
				return;

			ExcelNamespace.WriteValElement( this, shapeData.Val.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveValElement

		#region SaveVisibleElement

		private void SaveVisibleElement( LegacyShapeData shapeData )
		{
			// do not persist it if its default value is not changed
			if ( false == shapeData.Visible.HasValue )
				return;

			ExcelNamespace.WriteVisibleElement( this, shapeData.Visible.Value );
			this.XmlWriteManager.WriteEndElement();
		}
		#endregion // SaveVisibleElement

		#region SaveXmlElement

		/// <summary>
		/// Builds the whole VML document for the worksheet's shapes: collects shape data, decides
		/// which shapetypes are needed, then writes the root element, the shapetypes and the
		/// shapes.
		/// </summary>
		private void SaveXmlElement( WorkbookSaveManagerExcel2007 saveManager )
		{
			// The worksheet shapes must have been pushed onto the ContextStack by the caller.
			// Without them nothing at all is written, not even the root element.
			var shapeList = this.ContextStack.Get<List<WorksheetShape>>();

			if ( null == shapeList )
				return;

			var legacyShapeDataList = new List<LegacyShapeData>();
			bool hasComment = false;
			bool hasShape = false;

			// Only two kinds of shapes are written: UnknownShape instances, which reuse the
			// LegacyShapeData kept from load, and cell comments, which get fresh data. Any other
			// shape is skipped.
			foreach ( var shape in shapeList )
			{
				UnknownShape unchangedShape = shape as UnknownShape;
				LegacyShapeData shapeData = null;

				// Reusing the loaded data keeps the fields read from the file, such as
				// TextBoxCache and ClientData values, before the visitor updates it from the
				// object model.
				if ( null != unchangedShape )
					shapeData = (LegacyShapeData)unchangedShape.ShapeData2007;
				else if ( shape is WorksheetCellComment )
						shapeData = new LegacyShapeData();

				// hasComment and hasShape decide below which shapetypes are written, so a
				// shapetype appears only when a shape will reference it.
				if ( null != shapeData )
				{
					if ( shape is WorksheetCellComment )
						hasComment = true;
					else
						hasShape = true;

					// The visitor writes the object model's current state into the shape data,
					// overriding loaded values such as anchor, visibility and row or column.
					shape.Accept( UpdateLegacyShapeData.Instance, shapeData );
					legacyShapeDataList.Add( shapeData );
				}

			}

			// Shapetype data is rebuilt on every save; loaded shapetypes are never reused.
			var shapetDataList = new List<LegacyShapeTypeData>();

			// This shapetype id is the one VisitWorksheetCellComment puts, prefixed with '#', in
			// the Type of every comment shape.
			if ( hasComment )
			{
				// create _x0000_t202 shape type
				var textBoxShapeTypeData = new LegacyShapeTypeData()
					{
						Id = "_x0000_t202",
						Coordsize = "21600,21600",
						Spt = 202,
						Path = "m,l,21600r21600,l21600,xe",
						StrokeElement = new LegacyShapeStrokeData()
							{
								JoinStyle = ST_StrokeJoinStyle.Miter,
							},
						PathElement = new LegacyShapePathData()
						   {
							   GradientShapeOk = true,
							   ConnectType = ST_ConnectType.Rect,
						   },
					};

				shapetDataList.Add( textBoxShapeTypeData );
			}

			// Written whenever at least one non-comment shape was collected. Unlike the comment
			// shapetype, it carries a lock element and sets its path flags to false.
			if ( hasShape )
			{
				// create _x0000_t201 shape type
				var textBoxShapeTypeData = new LegacyShapeTypeData()
					{
						Id = "_x0000_t201",
						Coordsize = "21600,21600",
						Spt = 201,
						Path = "m,l,21600r21600,l21600,xe",
						StrokeElement = new LegacyShapeStrokeData()
							{
								JoinStyle = ST_StrokeJoinStyle.Miter,
							},
						PathElement = new LegacyShapePathData()
						{
							ShadowOk = false,
							ExtrusionOk = false,
							StrokeOk = false,
							FillOk = false,
							ConnectType = ST_ConnectType.Rect,
						},
						LockElement = new LegacyShapeLockData()
						{
							Ext = ST_Ext.Edit,
							ShapeType = true,
						}
					};

				shapetDataList.Add( textBoxShapeTypeData );
			}

			// Opens the root element; the shapetypes and shapes below are nested inside it until
			// the final WriteEndElement.
			EmptyNamespace.WriteXmlElement( this, null, null);

			// Declares the Excel namespace on the root element so the ClientData children written
			// later can use it.
			this.XmlWriteManager.WriteNamespaceDeclaration( ExcelNamespace.Instance, false );

			// All shapetypes are written before any shape, so shapes that reference a shapetype
			// come after its definition.
			shapetDataList.ForEach( s => SaveShapetypeElement( s ) );
			legacyShapeDataList.ForEach( s => SaveShapeElement( saveManager, s ) );

			// Closes the root element opened by WriteXmlElement.
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveXmlElement

		#endregion // Instance methods

		#endregion // Methods

		#region Properties

		#region ExcelDocumentManager

		/// <summary>
		/// Typed view of the base DocumentManager; the cast throws if the part is used with a
		/// different document manager type.
		/// </summary>
		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return GetExcelDocumentManager( this ); }
		}

		private static ObjectModelExcelDocumentManager GetExcelDocumentManager( XmlPartManagerBase partManager )
		{
			// Shared with the static loaders, which receive only an XmlPartManagerBase and so
			// cannot use the instance property.
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion // ExcelDocumentManager

		#endregion // Properties

		#region Nested classes

		#region UpdateLegacyShapeData class

		/// <summary>
		/// Visitor that copies a worksheet shape's current state into a LegacyShapeData before it
		/// is written. SaveXmlElement calls it through shape.Accept with the target data as the
		/// argument; both visit methods return true.
		/// </summary>
		public class UpdateLegacyShapeData : WorksheetShapeVisitor<LegacyShapeData, bool>
		{
			#region static fields

			/// <summary>
			/// The visitor has no fields, so one shared instance is used for every shape.
			/// </summary>
			public static readonly UpdateLegacyShapeData Instance = new UpdateLegacyShapeData();

			#endregion // static fields

			#region Constructor

			private UpdateLegacyShapeData()
			{
			}

			#endregion // Constructor

			#region Base class overrides

			#region VisitWorksheetCellComment

			/// <summary>
			/// Fills the note-specific fields from the comment's cell and worksheet. A null shape
			/// data or a cell with no worksheet leaves the data unchanged.
			/// </summary>
			public override bool VisitWorksheetCellComment( WorksheetCellComment value, LegacyShapeData shapeData )
			{
				if ( null == shapeData )
					return true;

				// The worksheet is needed to ask whether the comment's row and column are hidden.
				var worksheet = value.Cell.Worksheet;

				if ( null == worksheet )
					return true;

				// ColHidden and RowHidden reflect the worksheet at save time, not values loaded
				// from the file.
				shapeData.ColHidden = worksheet.IsColumnHidden( value.Cell.ColumnIndexInternal );
				shapeData.Column = (int)value.Cell.ColumnIndexInternal;
				shapeData.RowHidden = worksheet.IsRowHidden( value.Cell.RowIndex );
				shapeData.Row = value.Cell.RowIndex;
				shapeData.HasShadow = true;
				shapeData.InsetMode = ST_InsetMode.Auto;
				shapeData.ObjectType = ST_ObjectType.Note;
				// References the shapetype id that SaveXmlElement writes when hasComment is true.
				shapeData.Type = "#_x0000_t202";

				// Runs the base handling after the note fields are set; any Visible value it
				// stores is replaced by the assignment that follows.
				base.VisitWorksheetCellComment( value, shapeData );

				// this value is "Lazy loaded" so we make sure it's loaded correctly and we're not overwriting it
				shapeData.Visible = value.Visible;

				return true;
			}

			#endregion // VisitWorksheetCellComment

			#region VisitWorksheetShape

			/// <summary>
			/// Fills the fields shared by all worksheet shapes: anchor, spid, visibility through
			/// the style string, linked cell and positioning flags.
			/// </summary>
			public override bool VisitWorksheetShape( WorksheetShape value, LegacyShapeData shapeData )
			{
				if ( null == shapeData )
					return true;

				// The eight anchor integers later written by SaveAnchorElement come from the
				// shape's current position.
				shapeData.InitializeAnchorData( value );

				// For example, a ShapeId of 1025 gives the spid "_x0000_s1025".
				shapeData.SpId = "_x0000_s" + (int)value.ShapeId;

				// Clearing Visible means SaveVisibleElement writes no Visible element for the
				// shape; hidden state goes into the style string instead.
				shapeData.Visible = null;

				// if the Shape or anything up its ancestor chain is hidden mark 
				// the ShapeStyle to so that it is not visible when excel loads it
				if ( false == value.Visible || false == shapeData.VisibleResolved )
				{
					// A null style is treated as empty; for example, a null style ends up as just
					// "visibility:hidden".
					string shapeStyle = shapeData.Style ?? "";

					// Any existing visibility declaration is removed first, so the hidden one is
					// never added twice.
					int visibilityColonIndex = shapeStyle.IndexOf( "visibility:" );

					// first remove any existing hidden style
					if ( 0 <= visibilityColonIndex )
					{
						// For example, "position:absolute;visibility:visible;width:10pt" loses
						// "visibility:visible;" and then becomes
						// "position:absolute;width:10pt;visibility:hidden" after the separator and
						// the new declaration are appended.
						var semiColonIndex = shapeStyle.IndexOf( ";", visibilityColonIndex );

						// the semicolon after the visibility style may be omitted
						if ( semiColonIndex < 0 )
							shapeStyle = shapeStyle.Remove( visibilityColonIndex );
						else
							shapeStyle = shapeStyle.Remove( visibilityColonIndex, semiColonIndex - visibilityColonIndex + 1 );
					}

					// if there are non-empty styles we need to add a semi-colon terminator
					if ( shapeStyle.Length > 0 )
						shapeStyle += ";";

					// now append the visibility style to the end of it
					shapeStyle += "visibility:hidden";

					// reset the style
					shapeData.Style = shapeStyle;
				}

				// A linked cell is written as an A1 reference with the three false flags passed to
				// ToString.
				if ( value.FormulaLinkCell != null )
				{
					// A linked cell whose Row is null cannot be written, so the link is removed
					// from the shape itself, changing the object model and not only the saved
					// data.
					if ( value.FormulaLinkCell.Row != null )
						shapeData.FmlaLink = value.FormulaLinkCell.ToString( CellReferenceMode.A1, false, false, false );
					else
						value.FormulaLinkCell = null;
				}

				// Each mode sets the two flags that SaveClientDataElement writes only when they
				// hold a value. A null flag therefore means the element is omitted.
				switch ( value.PositioningMode )
				{
					// Both flags are set to true, so both MoveWithCells and SizeWithCells elements
					// are written.
					case ShapePositioningMode.DontMoveOrSizeWithCells:
						{
							shapeData.MoveWithCells = true;
							shapeData.SizeWithCells = true;
						}
						break;
					// Only SizeWithCells is written for this mode.
					case ShapePositioningMode.MoveWithCells:
						{
							shapeData.MoveWithCells = null;
							shapeData.SizeWithCells = true;
						}
						break;
					// Any mode not listed above is treated like MoveAndSizeWithCells, and neither
					// element is written.
					case ShapePositioningMode.MoveAndSizeWithCells:
					default:
						{
							shapeData.MoveWithCells = null;
							shapeData.SizeWithCells = null;
						}
						break;
				}

				return true;
			}

			#endregion // VisitWorksheetShape

			#endregion // Base class overrides
		}

		#endregion // UpdateLegacyShapeData class

		#endregion // Nested classes
	}
}
