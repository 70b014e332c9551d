/*
 * Reads and writes the externalLink part of an Excel 2007 package, which holds a link to another
 * workbook, an OLE object or a DDE source. Loading runs through per-element callbacks. A
 * link-level element (externalBook, oleLink, ddeLink) gets a reference from the Workbook, adds it
 * to the load manager's WorkbookReferences and pushes it on the context stack. Nested elements
 * find their parent there with ContextStack.Get. A cell element stores its column in
 * _currentColumnIndex, and the v element after it reads that column. Saving picks one of three
 * writers by the runtime type of the context object and wraps the output in an externalLink
 * element.
 */
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.Packaging;
using ST_UnsignedIntegerList=System.Collections.Generic.List<uint>;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>
	/// The constructor is private, so Instance is the only object. Every load callback is static
	/// and reaches per-part data through its partManager argument, that argument's ContextStack and
	/// _currentColumnIndex.
	/// </summary>
	internal sealed class ObjectModelExternalLinkPartManager : ExternalLinkPartManager
	{
		#region Member Variables

		/// <summary>
		/// Column of the cell element being read. LoadCellElement sets it from the cell's A1
		/// reference, and LoadVElement reads it to place the value. It is a short because it is
		/// passed directly as the out column argument of Utilities.ParseA1CellAddress. As a field
		/// of the single Instance, it keeps its last value between parts.
		/// </summary>
		private short _currentColumnIndex;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Maps each SpreadsheetML element to its load callback. oleItem is registered twice, under
		/// the 2007 main namespace and the 2009 namespace, and the bool tells LoadOleItemElement
		/// which reader to use. The container elements ddeItems, oleItems, sheetNames, sheetDataSet
		/// and externalLink get callbacks that do nothing.
		/// </summary>
		private ObjectModelExternalLinkPartManager()
		{
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_cell,		(p) => ObjectModelExternalLinkPartManager.LoadCellElement( p ),       true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_ddeItem,		(p) => ObjectModelExternalLinkPartManager.LoadDdeItemElement( p ),       true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_ddeItems,	ObjectModelExternalLinkPartManager.LoadDdeItemsElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_ddeLink,	ObjectModelExternalLinkPartManager.LoadDdeLinkElement,  true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_externalBook, ObjectModelExternalLinkPartManager.LoadExternalBookElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_externalLink, ObjectModelExternalLinkPartManager.LoadExternalLinkElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_oleItem_SS2007,  (p) => ObjectModelExternalLinkPartManager.LoadOleItemElement( p, false ), true );
			this.RegisterOnElementLoadedCallback( SpreadsheetML2009Main.Namespace, SpreadsheetML2009Main.Element_oleItem_SS2009, (p) => ObjectModelExternalLinkPartManager.LoadOleItemElement( p, true ), true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_oleItems,	ObjectModelExternalLinkPartManager.LoadOleItemsElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_oleLink,	ObjectModelExternalLinkPartManager.LoadOleLinkElement,  true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_row,		ObjectModelExternalLinkPartManager.LoadRowElement,		true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_sheetData, ObjectModelExternalLinkPartManager.LoadSheetDataElement,  true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_sheetDataSet, ObjectModelExternalLinkPartManager.LoadSheetDataSetElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_sheetName, ObjectModelExternalLinkPartManager.LoadSheetNameElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_sheetNames,ObjectModelExternalLinkPartManager.LoadSheetNamesElement, true );
			this.RegisterOnElementLoadedCallback( SpreadsheetMLMain.Namespace, SpreadsheetMLMain.Element_v, ObjectModelExternalLinkPartManager.LoadVElement, true );


			// definedNames inside externalBook are read by the shared helper, and the save side
			// writes them with ObjectModelCommonPartHelpers.SaveDefinedNamesElement.
			ObjectModelCommonPartHelpers.RegisterDefinedNamesElementCallbacks( this );
		}

		#endregion // Constructor

		#region Other Methods

		#region SaveCore

		/// <summary>
		/// Opens externalLink, writes the body that matches the runtime type of context, then
		/// closes externalLink. The type checks run in the order external workbook, OLE link, DDE
		/// link, and the first match wins. For any other context, including null, an empty
		/// externalLink element is written. Returning null means no further work item.
		/// </summary>
		protected override Infragistics.Documents.Core.WorkItem SaveCore( object context )
		{
			SpreadsheetMLMain.WriteExternalLinkElement( this );

			ExternalWorkbookReference externalWorkbookReference = context as ExternalWorkbookReference;
			if ( externalWorkbookReference != null )
			{
				this.SaveExternalBookElement( externalWorkbookReference );
			}
			else
			{
				OleLinkWorkbookReference oleLinkReference = context as OleLinkWorkbookReference;
				if ( oleLinkReference != null )
				{
					this.SaveOleLinkElement( oleLinkReference );
				}
				else
				{
					DdeLinkWorkbookReference ddeLinkReference = context as DdeLinkWorkbookReference;
					if ( ddeLinkReference != null )
					{
						this.SaveDdeLinkElement( ddeLinkReference );
					}
				}
			}

			// Closes the externalLink element opened by WriteExternalLinkElement; each
			// Save*Element helper has already closed its own elements.
			this.XmlWriteManager.WriteEndElement();

			return null;
		} 

		#endregion // SaveCore

		#endregion // Other Methods

		#region Callback Methods

		#region LoadCellElement

		/// <summary>
		/// Only the column is kept from the cell reference, because the row comes from the
		/// enclosing row element. That row's WorksheetReferenceExternalRowValues must be on the
		/// context stack, or the cell is ignored. After the column is parsed, the cell type is
		/// pushed on the context stack.
		/// </summary>
		private static void LoadCellElement( XmlPartManagerBase partManager )
		{
			WorksheetReferenceExternalRowValues rowValues = partManager.ContextStack.Get<WorksheetReferenceExternalRowValues>();
			if ( rowValues == null )
			{
				return;
			}

			string cellReference;
			ST_CellType cellType;
			uint styleIndex;
			SpreadsheetMLMain.ReadCellElement( partManager, out cellReference, out cellType, out styleIndex );

			ObjectModelExternalLinkPartManager manager = (ObjectModelExternalLinkPartManager)partManager;

			int row;
			// The parsed row is discarded; the column written into manager._currentColumnIndex is
			// what the following v element uses.
			Utilities.ParseA1CellAddress( cellReference, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out manager._currentColumnIndex, out row );
            partManager.ContextStack.Push(cellType);
		} 

		#endregion // LoadCellElement

		#region LoadDdeItemElement

		/// <summary>
		/// Adds one DdeItem to the Items of the DdeLinkWorkbookReference found on the context
		/// stack; a ddeItem with no such link there is skipped. The four values are the ones
		/// SaveDdeLinkElement writes.
		/// </summary>
		private static void LoadDdeItemElement( XmlPartManagerBase partManager )
		{
			var ddeLinkReference = partManager.ContextStack.Get<DdeLinkWorkbookReference>();
			if ( ddeLinkReference == null )
			{
				return;
			}

			string name;
			bool ole,
				advise,
				preferPic;
			SpreadsheetMLMain.ReadDdeItemElement( partManager, out name, out ole, out advise, out preferPic );

			ddeLinkReference.Items.Add( new DdeItem( name, ole, advise, preferPic ) );
		}

		#endregion // LoadDdeItemElement

		#region LoadDdeItemsElement

		/// <summary>
		/// Nothing to do for the container; each child ddeItem finds its link through the context
		/// stack.
		/// </summary>
		private static void LoadDdeItemsElement( XmlPartManagerBase partManager )
		{
		} 

		#endregion // LoadDdeItemsElement

		#region LoadDdeLinkElement

		/// <summary>
		/// DDE links are identified by service and topic, not by a package relationship. The
		/// reference from the Workbook is recorded in WorkbookReferences, becomes this part's
		/// LoadedData and is pushed so ddeItem children can find it.
		/// </summary>
		private static void LoadDdeLinkElement( XmlPartManagerBase partManager )
		{
			string service, 
				topic;
			SpreadsheetMLMain.ReadDdeLinkElement( partManager, out service, out topic );

			var manager = GetExcelDocumentManager( partManager );

            var ddeLinkReference = manager.Workbook.GetDdeWorkbookReference(service, topic);

			manager.LoadManager.WorkbookReferences.Add( ddeLinkReference );

			partManager.LoadedData = ddeLinkReference;

			partManager.ContextStack.Push( ddeLinkReference );
		}

		#endregion // LoadDdeLinkElement

		#region LoadExternalBookElement

		/// <summary>
		/// Resolves the relationship ID to the target URI and turns it into a file name with
		/// CleanUri and UnescapeFileName, the reverse of the escaping in SaveExternalBookElement.
		/// If the relationship data is not a Uri, nothing is added. Otherwise the Workbook's
		/// reference for that name is recorded whatever its type. Only an ExternalWorkbookReference
		/// becomes LoadedData and is pushed; for any other kind, the sheetName and sheetData
		/// callbacks find no ExternalWorkbookReference and return.
		/// </summary>
		private static void LoadExternalBookElement( XmlPartManagerBase partManager )
		{
			string relationshipID; 
			SpreadsheetMLMain.ReadExternalBookElement( partManager, out relationshipID );

			var manager = GetExcelDocumentManager( partManager );

			var relationshipData = manager.GetRelationshipDataFromActivePart( relationshipID ) as Uri;

			if ( relationshipData == null )
			{
				return;
			}

			string fileName = Utilities.CleanUri( relationshipData ).ToString();
			fileName = Utilities.UnescapeFileName( fileName );

			var bookReference = manager.Workbook.GetWorkbookReference( fileName );

			manager.LoadManager.WorkbookReferences.Add( bookReference );

			var externalLinkBookReference = bookReference as ExternalWorkbookReference;
			if ( externalLinkBookReference == null )
			{
				return;
			}

			partManager.LoadedData = externalLinkBookReference;

			partManager.ContextStack.Push( externalLinkBookReference );
		}
		
		#endregion // LoadExternalBookElement

		#region LoadExternalLinkElement

		/// <summary>
		/// The root element has nothing read here; its children are handled by their own callbacks.
		/// </summary>
		private static void LoadExternalLinkElement( XmlPartManagerBase partManager )
		{
		} 

		#endregion // LoadExternalLinkElement

		#region LoadRowElement

		/// <summary>
		/// Row numbers are one-based, as the save code adds one when it writes, so one is taken
		/// off before the index is passed to GetRowValues.
		/// </summary>
		private static void LoadRowElement( XmlPartManagerBase partManager )
		{
			// Rows are read only under a WorksheetReferenceExternal on the context stack;
			// otherwise the row is skipped and no row values are pushed for it.
			var worksheetReference = partManager.ContextStack.Get<WorksheetReferenceExternal>();
			if ( worksheetReference == null )
			{
				return;
			}

			uint rowIndex;
			SpreadsheetMLMain.ReadRowElement( partManager, out rowIndex );

			WorksheetReferenceExternalRowValues rowValues = worksheetReference.GetRowValues( (int)rowIndex - 1 );
            // The pushed row values receive each cell's cached value from LoadVElement.
            partManager.ContextStack.Push(rowValues);
		}

		#endregion // LoadRowElement

		#region LoadOleItemElement

		/// <summary>
		/// Adds one OleItem to the OleLinkWorkbookReference on the context stack. is2009Schema
		/// selects the reader for the 2009-namespace element instead of the 2007 one, and both
		/// readers give the same four values.
		/// </summary>
		private static void LoadOleItemElement( XmlPartManagerBase partManager, bool is2009Schema )
		{
			var oleLinkReference = partManager.ContextStack.Get<OleLinkWorkbookReference>();
			if ( oleLinkReference == null )
			{
				return;
			}

			string name;
			bool icon,
				advise,
				preferPic;
			if ( is2009Schema )
			{
				SpreadsheetML2009Main.ReadOleItemElement( partManager, out name, out icon, out advise, out preferPic );
			}
			else
			{
				SpreadsheetMLMain.ReadOleItemElement( partManager, out name, out icon, out advise, out preferPic );
			}

			oleLinkReference.Items.Add( new OleItem( name, icon, advise, preferPic ) );
		}

		#endregion // LoadOleItemElement

		#region LoadOleItemsElement

		/// <summary>
		/// Nothing to do for the container; each child oleItem finds its link through the context
		/// stack.
		/// </summary>
		private static void LoadOleItemsElement( XmlPartManagerBase partManager )
		{
		} 

		#endregion // LoadOleItemsElement

		#region LoadOleLinkElement

		/// <summary>
		/// Resolves the relationship ID to the linked object's URI; if the relationship data is not
		/// a Uri, no reference is created. Otherwise the Workbook supplies the reference for the
		/// ProgID and the cleaned URI. That reference is recorded, set as LoadedData and pushed for
		/// the oleItem children.
		/// </summary>
		private static void LoadOleLinkElement( XmlPartManagerBase partManager )
		{
			string externalLinkRelID, 
				progID;
			SpreadsheetMLMain.ReadOleLinkElement( partManager, out externalLinkRelID, out progID );

			ObjectModelExcelDocumentManager manager = GetExcelDocumentManager( partManager );

			var objectLink = manager.GetRelationshipDataFromActivePart( externalLinkRelID ) as Uri;
			if ( objectLink == null )
			{
				return;
			}

			var oleLinkReference = manager.Workbook.GetOleWorkbookReference( progID, Utilities.CleanUri( objectLink ) );

			manager.LoadManager.WorkbookReferences.Add( oleLinkReference );

			partManager.LoadedData = oleLinkReference;

			partManager.ContextStack.Push( oleLinkReference );
			
		}

		#endregion // LoadOleLinkElement

		#region LoadSheetDataElement

		/// <summary>
		/// The sheetId attribute is passed to GetWorksheetReference with no offset.
		/// SaveExternalBookElement writes the zero-based worksheet index as sheetId, so sheetId 0
		/// maps back to index 0.
		/// </summary>
		private static void LoadSheetDataElement( XmlPartManagerBase partManager )
		{
			var workbookReference = partManager.ContextStack.Get<ExternalWorkbookReference>();
			if ( workbookReference == null )
			{
				return;
			}

			uint sheetID; 
			bool refreshError;
			SpreadsheetMLMain.ReadSheetDataElement( partManager, out sheetID, out refreshError );

			WorksheetReferenceSingle worksheetReference = workbookReference.GetWorksheetReference( (int)sheetID );
            partManager.ContextStack.Push(worksheetReference);
		}

		#endregion // LoadSheetDataElement

		#region LoadSheetDataSetElement

		/// <summary>
		/// Nothing to do for the container; each sheetData finds the workbook reference through the
		/// context stack.
		/// </summary>
		private static void LoadSheetDataSetElement( XmlPartManagerBase partManager )
		{
		}

		#endregion // LoadSheetDataSetElement

		#region LoadSheetNameElement

		/// <summary>
		/// Sheet names are appended in document order. The save side writes them in list order and
		/// numbers each sheetData by its position in the same list.
		/// </summary>
		private static void LoadSheetNameElement( XmlPartManagerBase partManager )
		{
			var externalWorkbook = partManager.ContextStack.Get<ExternalWorkbookReference>();
			if ( externalWorkbook == null )
			{
				return;
			}

			string name; 
			SpreadsheetMLMain.ReadSheetNameElement( partManager, out name );

			externalWorkbook.WorksheetNames.Add( name );
		}

		#endregion // LoadSheetNameElement

		#region LoadSheetNamesElement

		/// <summary>
		/// Nothing to do for the container; each sheetName adds itself to the workbook reference.
		/// </summary>
		private static void LoadSheetNamesElement( XmlPartManagerBase partManager )
		{
		}

		#endregion // LoadSheetNamesElement

		#region LoadVElement

		/// <summary>
		/// LoadVElementHelper converts the v text into a value. The value is stored in the row
		/// values at the column read from the cell element just before it.
		/// </summary>
		private static void LoadVElement( XmlPartManagerBase partManager )
		{
			WorksheetReferenceExternalRowValues rowValues = partManager.ContextStack.Get<WorksheetReferenceExternalRowValues>();
			if ( rowValues == null )
			{
				return;
			}

			ObjectModelExternalLinkPartManager manager = (ObjectModelExternalLinkPartManager)partManager;

			object cellValue = ObjectModelCommonPartHelpers.LoadVElementHelper( partManager, manager._currentColumnIndex );

            rowValues.SetCachedValue(manager._currentColumnIndex, cellValue);
		}

		#endregion // LoadVElement

		#region SaveDdeLinkElement

		/// <summary>
		/// Writes ddeLink with its service and topic, then a ddeItems list with one ddeItem per
		/// item, closing each ddeItem right after writing it. Unlike sheetNames, ddeItems is
		/// written even when Items is empty.
		/// </summary>
		private void SaveDdeLinkElement( DdeLinkWorkbookReference ddeLinkReference )
		{
			ObjectModelExcelDocumentManager documentManager = this.ExcelDocumentManager;
			WorkbookSaveManagerExcel2007 workbookSaveManager = documentManager.SaveManager;
			Workbook workbook = workbookSaveManager.Workbook;

			// Serialize the DDE Link.
			SpreadsheetMLMain.WriteDdeLinkElement( this, ddeLinkReference.Service, ddeLinkReference.Topic );

			// <ddeItems>
			SpreadsheetMLMain.WriteDdeItemsElement( this );
			foreach ( var ddeItem in ddeLinkReference.Items )
			{
				// <ddeItem>
				SpreadsheetMLMain.WriteDdeItemElement( this, ddeItem.Name, ddeItem.Ole, ddeItem.Advise, ddeItem.PreferPic );
				this.XmlWriteManager.WriteEndElement();
			}
			this.XmlWriteManager.WriteEndElement();

			// Closes ddeLink; SaveCore closes externalLink.
			this.XmlWriteManager.WriteEndElement();
		} 

		#endregion // SaveDdeLinkElement

		#region SaveExternalBookElement

		/// <summary>
		/// Builds the URI for the external relationship from FileName, then writes externalBook
		/// with its sheetNames, definedNames and cached cell data. The load callbacks read these
		/// back in the same nesting.
		/// </summary>
		private void SaveExternalBookElement( ExternalWorkbookReference externalWorkbookReference )
		{
			ObjectModelExcelDocumentManager documentManager = this.ExcelDocumentManager;
			WorkbookSaveManagerExcel2007 workbookSaveManager = documentManager.SaveManager;
			Workbook workbook = workbookSaveManager.Workbook;

			// Serialize the link to the other workbook.
			string relationshipData = externalWorkbookReference.FileName;
			string escapedFileName = Utilities.EscapeFileName( relationshipData );
			bool isAbsolute = escapedFileName.StartsWith( "file://" );
			Uri fileUri;
			if ( isAbsolute )
            {
                fileUri = new Uri(escapedFileName, UriKind.Absolute);
            }
            else if (workbookSaveManager.FilePath != null)
            {
				// Try to create a relative path from the saved workbook's path to the path to
				// the other workbook. If the paths do not share a common root, an
				// absolute path will be returned. An absolute path can also be returned for
				// an external workbook not in the same subdirectory or parent directory of the
				// saved workbook.
                if ( Path.IsPathRooted(relationshipData) == false || Path.GetPathRoot( relationshipData ) == Path.GetPathRoot( workbookSaveManager.FilePath ) )
                {
	                string link = PackageUtilities.GetRelativePath(
		                workbookSaveManager.FilePath, externalWorkbookReference.FileName,
		                Utilities.PathDirectorySeparatorChar, true );
	                // Keeps one of two leading slashes, so "//server/x" becomes "/server/x".
	                if ( link.StartsWith( @"//" ) )
		                link = link.Substring( 1 );
                    // Escaped here because GetRelativePath was given the unescaped FileName.
                    fileUri = UriUtilities.CreateRelativeOrAbsoluteURI(Utilities.EscapeFileName(link)); 
                }
                else
                {
                    if ( escapedFileName.StartsWith( "/" ) )
                    {
                        fileUri = UriUtilities.CreateRelativeOrAbsoluteURI( escapedFileName );
                    }
                    else
                    {
	                    if ( !isAbsolute )
							escapedFileName = escapedFileName.Insert( 0, "file:///" );

                        fileUri = new Uri( escapedFileName, UriKind.Absolute );
                    }
                }
            }
			else
			{
				if ( Path.IsPathRooted( escapedFileName ) )
				{
					var origPath = escapedFileName;
					if ( !isAbsolute )
						escapedFileName = escapedFileName.Insert( 0, "file:///" );
					
					try
					{
						fileUri = new Uri( escapedFileName, UriKind.Absolute );
					}
					catch ( System.UriFormatException )
					{
						// Trim off drive name and use the remaining portion of the path as a (root) relative path.
						var rootPath = Path.GetPathRoot( origPath );
						// If there is no root, or the whole path is its own root, the name is kept
						// whole.
						if ( rootPath != null && rootPath != origPath )
						{
							escapedFileName = origPath.Substring( rootPath.Length );
						}

						fileUri = UriUtilities.CreateRelativeOrAbsoluteURI( escapedFileName );
					}
				}
				else
				{
					fileUri = UriUtilities.CreateRelativeOrAbsoluteURI( escapedFileName ); 
				}
			}

			// LoadExternalBookElement resolves this relationship ID back to the same URI.
			string externalBookRelID = documentManager.CreateExternalRelationship( fileUri, documentManager.GetExternalLinkPathRelationshipType() );
			SpreadsheetMLMain.WriteExternalBookElement( this, externalBookRelID );

			// <sheetNames>
			if ( externalWorkbookReference.WorksheetNames.Count > 0 )
			{
				// sheetNames is written only when there are names; the same count also gates
				// sheetDataSet below.
				SpreadsheetMLMain.WriteSheetNamesElement( this );
				foreach ( string worksheetName in externalWorkbookReference.WorksheetNames )
				{
					// <sheetName>
					SpreadsheetMLMain.WriteSheetNameElement( this, worksheetName );
					this.XmlWriteManager.WriteEndElement();
				}
				this.XmlWriteManager.WriteEndElement();
			}

			// <definedNames>
			if ( externalWorkbookReference.NamedReferences.Count > 0 )
			{
                ObjectModelCommonPartHelpers.SaveDefinedNamesElement(this, externalWorkbookReference);
			}


			// <sheetDataSet>
			if ( externalWorkbookReference.WorksheetNames.Count > 0 )
			{
				SpreadsheetMLMain.WriteSheetDataSetElement( this );
				// sheetId is the zero-based position in WorksheetNames. A worksheet reference that
				// is not a WorksheetReferenceExternal gets no sheetData.
				for ( int worksheetIndex = 0; worksheetIndex < externalWorkbookReference.WorksheetNames.Count; worksheetIndex++ )
				{
					WorksheetReferenceExternal worksheetReferenceExternal = externalWorkbookReference.GetWorksheetReference(worksheetIndex) as WorksheetReferenceExternal;
					if ( worksheetReferenceExternal != null )
					{
						// <sheetData>
						SpreadsheetMLMain.WriteSheetDataElement( this, (uint)worksheetIndex, false );
						foreach ( var rowValues in worksheetReferenceExternal.CachedRowValues )
						{
							// <row>
							SpreadsheetMLMain.WriteRowElement( this, (uint)(rowValues.RowIndex + 1) );
							foreach ( var cell in rowValues.CachedValues )
							{
								ST_CellType cellType;
								string valueAsString;
								// Each cached value gives the cell type and the text for its
								// single v element. Every cell is written with style index 0.
								WorkbookSaveManagerExcel2007.GetCellValueInfo(cell.Value, out cellType, out valueAsString);

								// <cell>
								SpreadsheetMLMain.WriteCellElement( this, CellAddress.GetCellReferenceString( rowValues.RowIndex, cell.Key, workbook.CurrentFormat, true, true, -1, -1, false, CellReferenceMode.A1 ), cellType, 0 );

								// <v>
								SpreadsheetMLMain.WriteVElement( this, valueAsString );
								this.XmlWriteManager.WriteEndElement();

								// </cell>
								this.XmlWriteManager.WriteEndElement();
							}

							// </row>
							this.XmlWriteManager.WriteEndElement();
						}

						// </sheetData>
						this.XmlWriteManager.WriteEndElement();

					}
				}

				// </sheetDataSet>
				this.XmlWriteManager.WriteEndElement();
			}

			// Closes externalBook; SaveCore closes externalLink.
			this.XmlWriteManager.WriteEndElement();
		} 

		#endregion // SaveExternalBookElement

		#region SaveOleLinkElement

		/// <summary>
		/// Creates an external relationship to ObjectLink with the OLE object relationship type and
		/// writes its ID with ProgId in oleLink, then the oleItems list. LoadOleLinkElement
		/// resolves that ID back to the URI. oleItems is written even when Items is empty.
		/// </summary>
		private void SaveOleLinkElement( OleLinkWorkbookReference oleLinkReference )
		{
			ObjectModelExcelDocumentManager documentManager = this.ExcelDocumentManager;
			WorkbookSaveManagerExcel2007 workbookSaveManager = documentManager.SaveManager;
			Workbook workbook = workbookSaveManager.Workbook;

			// Serialize the OLE Link.
			string khrId = documentManager.CreateExternalRelationship( oleLinkReference.ObjectLink, documentManager.GetOleObjectRelationshipType() );
			SpreadsheetMLMain.WriteOleLinkElement( this, khrId, oleLinkReference.ProgId );

			// <oleItems>
			SpreadsheetMLMain.WriteOleItemsElement( this );
			foreach ( var oleItem in oleLinkReference.Items )
			{
				// <oleItem>
				SpreadsheetMLMain.WriteOleItemElement( this, oleItem.Name, oleItem.Icon, oleItem.Advise, oleItem.PreferPic );
				this.XmlWriteManager.WriteEndElement();
			}
			this.XmlWriteManager.WriteEndElement();

			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveOleLinkElement

		#endregion // Callback Methods

		#region Properties

		/// <summary>
		/// Casts DocumentManager, so any other manager type throws InvalidCastException.
		/// </summary>
		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get
			{
				return GetExcelDocumentManager( this );
			}
		}

		private static ObjectModelExcelDocumentManager GetExcelDocumentManager( XmlPartManagerBase partManager )
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		} 

		#endregion // Properties

		#region Singleton

		/// <summary>
		/// Created once, and its constructor registers every load callback. All loads share these
		/// registrations and the _currentColumnIndex field.
		/// </summary>
		public static readonly ObjectModelExternalLinkPartManager Instance = new ObjectModelExternalLinkPartManager();

		#endregion // Singleton
	}
}
