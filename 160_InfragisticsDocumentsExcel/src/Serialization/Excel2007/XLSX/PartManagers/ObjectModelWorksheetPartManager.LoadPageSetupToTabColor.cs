/*
 * Copies a set of worksheet XML elements, from page setup through tab color, out of an XLSX
 * worksheet part into the Excel object model. Each static loader receives the base part manager
 * and reads the element's attributes through SpreadsheetMLMain or a related reader. It then writes
 * them either onto an object fetched from the ContextStack (print options, display options, a
 * custom view, conditional format or data validation info) or, after casting to this manager, onto
 * _worksheet. Some loaders push an object (the display options, a row, the horizontal page breaks)
 * so that later handlers can fetch it from the stack. Row loading and the end of sheetData share
 * _firstCustomHeightRowIndex, and sort conditions depend on the region and sort type that
 * LoadSortStateElement stores.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.Excel.Filtering;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
	{
        #region Member Variables

		/// <summary>
		/// Index of the first row read with the customHeight flag; a negative value means no such
		/// row has been seen yet. LoadRowElement records only the first one, and
		/// LoadSheetDataEndElement uses it as the end of the range of earlier rows whose heights it
		/// fills in.
		/// </summary>
		private int _firstCustomHeightRowIndex;

        #endregion // Member Variables

        #region Methods

        #region LoadPageSetupElement

        /// <summary>
        /// Applies pageSetup attributes to whatever PrintOptionsBase is on the context stack, and
        /// does nothing when there is none. Settings that only the concrete PrintOptions type has
        /// are applied only when that type is present.
        /// </summary>
        internal static void LoadPageSetupElement(XmlPartManagerBase partManager)
		{
			PrintOptionsBase printOptions = partManager.ContextStack.Get<PrintOptionsBase>();
			if ( printOptions == null )
				return;

			uint paperSize;
			string binAddressString;
			string printSettingsAddressString;
			uint scaleFactor;
			uint startPageNumber;
			uint fitToPagesWide;
			uint fitToPagesTall;
			ST_PageOrder printPageOrder;
			ST_Orientation printOrientation;
			bool shouldUsePrinterDefaults;
			bool isBlackAndWhite;
			bool isDraft;
			ST_CellComments printCellComments;
			bool shouldUseFirstPageNumber;
			ST_PrintError printErrors;
			uint horizontalDpi;
			uint verticalDpi;
			uint copies;
			string printSettingsFileRelationshipId;
			SpreadsheetMLMain.ReadPageSetupElement(
				partManager,
				out paperSize,
				out binAddressString,
				out printSettingsAddressString,
				out scaleFactor,
				out startPageNumber,
				out fitToPagesWide,
				out fitToPagesTall,
				out printPageOrder,
				out printOrientation,
				out shouldUsePrinterDefaults,
				out isBlackAndWhite,
				out isDraft,
				out printCellComments,
				out shouldUseFirstPageNumber,
				out printErrors,
				out horizontalDpi,
				out verticalDpi,
				out copies,
				out printSettingsFileRelationshipId );

			// The raw code is cast to the enum and kept only if it names a defined member, so an
			// unknown paper size code leaves the current PaperSize unchanged.
			PaperSize paperSizeEnum = ( PaperSize )( int )paperSize;
			if ( Enum.IsDefined(typeof(PaperSize), paperSizeEnum))
				printOptions.PaperSize = paperSizeEnum;

			// Scaling factor, fit-to-pages counts and page order exist only on PrintOptions, so
			// any other PrintOptionsBase skips them.
			if ( printOptions is PrintOptions )
			{
				PrintOptions printOptionsImpl = (PrintOptions)printOptions;
				printOptionsImpl.SetScalingFactor( ( int )scaleFactor, false );
				printOptionsImpl.MaxPagesHorizontally = ( int )fitToPagesWide;
				printOptionsImpl.MaxPagesVertically = ( int )fitToPagesTall;
				printOptionsImpl.PageOrder = XlsxUtilities.ToPageOrder( printPageOrder );
			}

			printOptions.StartPageNumber = ( int )startPageNumber;
			printOptions.Orientation = XlsxUtilities.ToOrientation( printOrientation );
			printOptions.PrintInBlackAndWhite = isBlackAndWhite;
			printOptions.DraftQuality = isDraft;
			printOptions.PrintNotes = XlsxUtilities.ToPrintNotes( printCellComments );
			// The file's useFirstPageNumber flag chooses between the explicit start page number
			// and automatic numbering.
			printOptions.PageNumbering = shouldUseFirstPageNumber ? PageNumbering.UseStartPageNumber : PageNumbering.Automatic;
			printOptions.PrintErrors = XlsxUtilities.ToPrintErrors( printErrors );

			// Resolutions are clamped to the 0..65535 range; for example, a DPI of 70000 is stored
			// as 65535, while 600 passes through unchanged.
			const int unsignedShortMax = 0xFFFF;
			printOptions.Resolution = Math.Max( 0, Math.Min( ( int )horizontalDpi, unsignedShortMax ) );
			printOptions.VerticalResolution = Math.Max( 0, Math.Min( ( int )verticalDpi, unsignedShortMax ) );
			printOptions.NumberOfCopies = ( int )copies;

			// A null or empty relationship id leaves PrinterSettings alone. If the related data is
			// not BinaryData, the 'as' cast yields null, and that null is assigned.
			if ( printSettingsFileRelationshipId != null && printSettingsFileRelationshipId.Length > 0 )
			{
				// Retrieve the data object associated with the printer settings file relationship id.
				BinaryData printerSettingsData = partManager.DocumentManager.GetRelationshipDataFromActivePart( printSettingsFileRelationshipId ) as BinaryData;

				// Set the associated printer settings.
				printOptions.PrinterSettings = printerSettingsData;
			}
		}

		#endregion // LoadPageSetupElement

		#region LoadPageSetUpPrElement

		/// <summary>
		/// Static entry point that casts to this manager type, which throws if a different part
		/// manager is passed, and then runs the instance loader.
		/// </summary>
		private static void LoadPageSetUpPrElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadPageSetUpPrElement();
		}

		private void LoadPageSetUpPrElement()
		{
			bool autoPageBreaks;
			bool fitToPage;
			SpreadsheetMLMain.ReadPageSetUpPrElement( this, out autoPageBreaks, out fitToPage );

			// fitToPage chooses FitToPages scaling; otherwise the sheet uses its scaling factor.
			if ( fitToPage )
				_worksheet.PrintOptions.ScalingType = ScalingType.FitToPages;
			else
				_worksheet.PrintOptions.ScalingType = ScalingType.UseScalingFactor;
		}

		#endregion // LoadPageSetUpPrElement

		#region LoadPaneElement

		/// <summary>
		/// Needs the DisplayOptions that LoadSheetViewElement pushes; without them on the stack,
		/// the pane element is ignored.
		/// </summary>
		private static void LoadPaneElement( XmlPartManagerBase partManager )
		{
			DisplayOptions displayOptions = partManager.ContextStack.Get<DisplayOptions>();
			if ( displayOptions == null )
				return;

			double xSplit;
			double ySplit;
			string topLeftCellAddressString;
			ST_Pane activePane;
			ST_PaneState state;
			SpreadsheetMLMain.ReadPaneElement(
				partManager,
				out xSplit,
				out ySplit,
				out topLeftCellAddressString,
				out activePane,
				out state );

			// Both values stay -1 when no topLeftCell attribute is present, and the checks below
			// then skip the first-visible-cell settings.
			short leftColumn = -1;
			int topRow = -1;
			if(topLeftCellAddressString != null)
				Utilities.ParseA1CellAddress( topLeftCellAddressString, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out leftColumn, out topRow );

			displayOptions.ActivePane = XlsxUtilities.ToPaneLocation( activePane );

			UnfrozenPaneSettings unfrozenPaneSettings;
			// The default case shares the frozen branch, so any state other than Split is loaded
			// as frozen panes.
			switch ( state )
			{
				case ST_PaneState.Frozen:
				case ST_PaneState.FrozenSplit:
				default:
				{
					displayOptions.PanesAreFrozen = true;

					// FrozenSplit is the same as Frozen except that it also asks for the split to
					// be kept if the freeze is removed.
					if ( state == ST_PaneState.FrozenSplit )
						displayOptions.FrozenPaneSettings.KeepSplitIfRemoveFreeze = true;

					FrozenPaneSettings frozenPaneSettings = displayOptions.FrozenPaneSettings;

					// The first visible cell of the right and bottom panes is set only when both
					// the column and the row were parsed.
					if ( leftColumn > -1 && topRow > -1 )
					{
						frozenPaneSettings.FirstColumnInRightPane = leftColumn;
						frozenPaneSettings.FirstRowInBottomPane = topRow;
					}

					// In the frozen state the split offsets are counts of frozen columns and rows,
					// truncated to int; for example, xSplit 2 freezes two columns.
					frozenPaneSettings.FrozenColumns = ( int )xSplit;
					frozenPaneSettings.FrozenRows = ( int )ySplit;
					break;
				}
				case ST_PaneState.Split:
				{
					displayOptions.PanesAreFrozen = false;
					unfrozenPaneSettings = displayOptions.UnfrozenPaneSettings;
					if ( leftColumn > -1 && topRow > -1 )
					{
						unfrozenPaneSettings.FirstColumnInRightPane = leftColumn;
						unfrozenPaneSettings.FirstRowInBottomPane = topRow;
					}

					// In the split state the same xSplit and ySplit values become the left pane
					// width and top pane height instead of counts.
					unfrozenPaneSettings.LeftPaneWidth = ( int )xSplit;
					unfrozenPaneSettings.TopPaneHeight = ( int )ySplit;
					break;
				}
			}
		}

		#endregion // LoadPaneElement

		#region LoadPictureElement

		private static void LoadPictureElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadPictureElement();
		}

		/// <summary>
		/// Loads the sheet background picture. If the relationship does not resolve to ImageData,
		/// the worksheet is left without a background.
		/// </summary>
		private void LoadPictureElement()
		{
			string imageRelationshipId;
			SpreadsheetMLMain.ReadPictureElement( this, out imageRelationshipId );

			ObjectModelExcelDocumentManager manager = this.ExcelDocumentManager;
			ImageData imagePart = manager.GetRelationshipDataFromActivePart( imageRelationshipId ) as ImageData;
			if ( imagePart != null )
			{
				ImageHolder imageHolder = XlsxUtilities.GetImageHolder( imagePart );

				( ( ISheetBackground )_worksheet ).SheetBackground = Utilities.ToBitmap( imageHolder );
				_worksheet.PreferredImageBackgroundFormat = imageHolder.PreferredFormat;
			}
		}

		#endregion // LoadPictureElement

		#region LoadPrintOptionsElement

		/// <summary>
		/// Requires the full PrintOptions type on the context stack, not just PrintOptionsBase.
		/// </summary>
		private static void LoadPrintOptionsElement( XmlPartManagerBase partManager )
		{
			PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>();
			if ( printOptions == null )
				return;

			bool centerPageHorizontally;
			bool centerPageVertically;
			bool printRowAndColumnHeadings;
			bool printGridlines;
			bool printOptionsAllEmpty;
			SpreadsheetMLMain.ReadPrintOptionsElement( partManager, out centerPageHorizontally, out centerPageVertically, out printRowAndColumnHeadings, out printGridlines, out printOptionsAllEmpty );

			printOptions.CenterHorizontally = centerPageHorizontally;
			printOptions.CenterVertically = centerPageVertically;
			printOptions.PrintRowAndColumnHeaders = printRowAndColumnHeadings;
			// Gridline printing is turned on only when both printGridlines and the
			// printOptionsAllEmpty flag returned by the reader are true.
			printOptions.PrintGridlines = printGridlines && printOptionsAllEmpty;
		}

		#endregion // LoadPrintOptionsElement

		#region LoadProtectedRangeElement

		private static void LoadProtectedRangeElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadProtectedRangeElement();
		}

		/// <summary>
		/// Builds one allowed-edit range from a protectedRange element, including its regions,
		/// optional security descriptor and password hash info.
		/// </summary>
		private void LoadProtectedRangeElement()
		{
			string securityDescriptorString;
			string rangeString;
			string name;
			ProtectionValidationInfo passwordHashInfo = null;
			// Two attribute layouts are supported. The strict form carries an algorithm name, a
			// Base64 hash, a Base64 salt and a spin count. The other form carries a single 16-bit
			// password hash.
			if ( SpreadsheetMLMain.ShouldReadStrictSheetProtectionElement( this ) )
			{
				string algorithmName;
				string hashAlgorithmValue;
				string saltValue;
				uint? hashCount;
				SpreadsheetMLMain.ReadProtectedRangeElement(
					this,
					out securityDescriptorString,
					out rangeString,
					out name,
					out algorithmName,
					out hashAlgorithmValue,
					out saltValue,
					out hashCount );

				// Hash info is created only when the hash, the salt and the count are all present;
				// Convert.FromBase64String throws FormatException on malformed Base64 text.
				if ( hashAlgorithmValue != null && saltValue != null && hashCount != null )
				{
					passwordHashInfo = ProtectionValidationInfo.Create(
						algorithmName,
						Convert.FromBase64String( hashAlgorithmValue ),
						Convert.FromBase64String( saltValue ),
						hashCount.Value );
				}
			}
			else
			{
				ST_UnsignedShortHex? passwordHash;
				SpreadsheetMLMain.ReadProtectedRangeElement(
					this,
					out securityDescriptorString,
					out rangeString,
					out name,
					out passwordHash );

				if ( passwordHash != null )
				{
					passwordHashInfo = ProtectionValidationInfo.Create( passwordHash.Value.ToUnsignedShort() );
				}
			}

			// The range is built from the name attribute, and its regions are parsed from the
			// sqref text in A1 mode using the worksheet's culture.
			WorksheetProtectedRange range = new WorksheetProtectedRange( name );

			IList<WorksheetRegion> regions = WorksheetReferenceCollection.GetRegions( _worksheet, rangeString, CellReferenceMode.A1, _worksheet.Culture );

			foreach (WorksheetRegion region in regions)
				range.Ranges.Add( region );

			// A null or empty security descriptor string is skipped.
			if (!string.IsNullOrEmpty( securityDescriptorString) )
				range.InitializeSecurityDescriptor( securityDescriptorString );

			// Assigned even when null, so a range read without a hash gets no pending validation
			// info.
			range.PasswordInfo.PendingValidationInfo = passwordHashInfo;

            _worksheet.Protection.AllowedEditRanges.Add(range);
		}

		#endregion // LoadProtectedRangeElement

		#region LoadProtectedRangesElement

		/// <summary>
		/// Nothing is read from this container element; the per-range work is done in
		/// LoadProtectedRangeElement.
		/// </summary>
		private static void LoadProtectedRangesElement( XmlPartManagerBase partManager )
		{
		}
		#endregion // LoadProtectedRangesElement

		#region LoadRowElement

		private static void LoadRowElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadRowElement();
		}

		/// <summary>
		/// Resolves the target row, applies its style, height, border, hidden and outline
		/// attributes, and pushes it onto the context stack.
		/// </summary>
		private void LoadRowElement()
		{
			uint? rowNum;
			List<string> spans;
			uint styleId;
			bool wasStyleApplied;
			double? height;
			bool isHidden;
			bool exceptionalHeight;
			byte level;
			bool isCollapsed;
			bool isBorderThickTop;
			bool isBorderThickBottom;
			bool showPhonetic;
			SpreadsheetMLMain.ReadRowElement(
				this,
				out rowNum,
				out spans,
				out styleId,
				out wasStyleApplied,
				out height,
				out isHidden,
				out exceptionalHeight,
				out level,
				out isCollapsed,
				out isBorderThickTop,
				out isBorderThickBottom,
				out showPhonetic,
				true );

			ObjectModelExcelDocumentManager documentManager = this.ExcelDocumentManager;
			WorksheetRow row = null;

			WorksheetRowCollection rows = _worksheet.Rows;
			if ( rowNum != null )
			{
				// The r attribute is 1-based and the collection is 0-based, so r="5" maps to
				// rows[4]. LastLoadedIndex is updated so that a following row without r continues
				// after this one.
				row = rows[ ( int )rowNum.Value - 1 ];
				rows.LastLoadedIndex = row.Index;
			}
			else
			{
				// Without r, the index is pre-incremented past every row that already exists. For
				// example, with LastLoadedIndex 4 and rows 5 and 6 already created, the loop
				// checks 5, 6 and 7 and stops at 7, which the indexer then supplies.
				while ( rows.GetIfCreated( ++rows.LastLoadedIndex ) != null )
				{
					
				}

				row = rows[ rows.LastLoadedIndex ];
			}

			// If the row has the "Style Id Specified" attribute, format the row with the provided style Id.
			if ( wasStyleApplied && styleId < documentManager.LoadManager.CellXfs.Count  )
				row.CellFormat.SetFormatting( documentManager.LoadManager.CellXfs[ ( int )styleId ].FormatDataObject );

			// Only the first customHeight row is recorded, because after that the field is no
			// longer negative.
			if ( exceptionalHeight && _firstCustomHeightRowIndex < 0)
				_firstCustomHeightRowIndex = (int)row.Index;

			// If the height attribute is present, give the row the specified height, otherwise, use the default.
			if ( height != null )
			{
				// Row heights are stored in twips in the object model and in points in the file.
				short rowHeightInTwips = ( short )MathUtilities.MidpointRoundingAwayFromZero( height.Value * 20d );
				// A customHeight row is set through the public Height property, while other rows
				// get HeightInternal.
				if ( exceptionalHeight )
				{
					row.Height = rowHeightInTwips;
				}
				else
				{
					row.HeightInternal = rowHeightInTwips;
				}
			}
			else if(_worksheet.HasCustomDefaultRowHeight)
			{
				row.HasCustomHeight = exceptionalHeight;

				if ( _firstCustomHeightRowIndex >= 0 )
					row.HeightInternal = (short)_worksheet.MeasuredRowHeight;
			}

			row.HasThickBottom = isBorderThickBottom;
			row.HasThickTop = isBorderThickTop;
			row.HiddenInternal = isHidden;
			row.OutlineLevel = level;

			// Pushed so that later handlers can fetch this row from the context stack.
			this.ContextStack.Push( row );
		}

		#endregion LoadRowElement

		#region LoadRowBreaksElement

		/// <summary>
		/// The break counts are read but not stored. The horizontal page break collection is pushed
		/// so that the individual break entries can find it.
		/// </summary>
		private static void LoadRowBreaksElement( XmlPartManagerBase partManager )
		{
			PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>();
			if ( printOptions == null )
				return;

			uint manualRowBreakCount;
			uint count;
			SpreadsheetMLMain.ReadRowBreaksElement(
				partManager,
				out manualRowBreakCount,
				out count );

			partManager.ContextStack.Push( printOptions.HorizontalPageBreaks );
		}

		#endregion // LoadRowBreaksElement

		#region LoadSelectionElement

		/// <summary>
		/// Adds one pane selection, with its pane location, active cell and ranges, to the
		/// worksheet selection held by the DisplayOptions on the stack.
		/// </summary>
		private static void LoadSelectionElement( XmlPartManagerBase partManager )
		{
			DisplayOptions displayOptions = partManager.ContextStack.Get<DisplayOptions>();
			if ( displayOptions == null )
				return;

			ST_Pane pane;
			string addresses;
			uint cellRangesId;
			List<string> cellRanges;
			SpreadsheetMLMain.ReadSelectionElement(
				partManager,
				out pane,
				out addresses,
				out cellRangesId,
				out cellRanges );

			WorksheetSelection worksheetSelection = displayOptions.Selection;

			Worksheet worksheet = displayOptions.Worksheet;
			Workbook workbook = worksheet.Workbook;

			WorksheetPaneSelection paneSelection = new WorksheetPaneSelection();

			paneSelection.Location = XlsxUtilities.ToPaneLocation( pane );
			paneSelection.ActiveCellRangesId = ( int )cellRangesId;

			CultureInfo invariantCultureForSerialization = Workbook.InvariantCultureForSerialization;

			// Parse out the column and row index of the active cell.
			int rowIndex;
			short columnIndex;
			// With no active cell address, the active cell defaults to A1 at row 0, column 0.
			if ( addresses != null )
				Utilities.ParseA1CellAddress( addresses, workbook.CurrentFormat, invariantCultureForSerialization, out columnIndex, out rowIndex );
			else
			{
				// By default, the active cell is A1.
				columnIndex = 0;
				rowIndex = 0;
				addresses = "A1";
			}

			// The active cell must be built before the loop below, because the loop reuses
			// rowIndex and columnIndex as output variables.
			paneSelection.ActiveCell = new WorksheetCellAddress( rowIndex, columnIndex );

			// Add the specified ranges to the pane selection.
			if ( cellRanges != null && cellRanges.Count > 0 )
			{
				int lastRowIndex;
				short lastColumnIndex;

				foreach ( string cellRange in cellRanges )
				{
					// Each range is parsed into first and last row and column indexes. Note that
					// the WorksheetRegionAddress constructor takes rows first and then columns:
					// first row, last row, first column, last column.
					Utilities.ParseRegionAddress( cellRange, workbook.CurrentFormat, CellReferenceMode.A1, invariantCultureForSerialization, null, -1, out rowIndex, out columnIndex, out lastRowIndex, out lastColumnIndex );

					paneSelection.Ranges.Add( new WorksheetRegionAddress( rowIndex, lastRowIndex, columnIndex, lastColumnIndex ) );
				}
			}
			else
			{
				// With no sqref list, the selection is the single cell of the active cell; for
				// example, B3 gives the region (2, 2, 1, 1).
				paneSelection.Ranges.Add( new WorksheetRegionAddress( rowIndex, rowIndex, columnIndex, columnIndex ) );
			}

			worksheetSelection.PaneSelections.Add( paneSelection );
		}

		#endregion // LoadSelectionElement

		#region LoadSheetCalcPrElement

		private static void LoadSheetCalcPrElement( XmlPartManagerBase partManager )
		{
			bool fullCalcOnLoad;
			SpreadsheetMLMain.ReadSheetCalcPrElement( partManager, out fullCalcOnLoad );
		}

		#endregion // LoadSheetCalcPrElement

		#region LoadSheetDataElement

		private static void LoadSheetDataElement( XmlPartManagerBase partManager )
		{
			partManager.XmlReadManager.UseFastLoadingForDescendants();
		}

		#endregion // LoadSheetDataElement

		#region LoadSheetDataEndElement

		private static void LoadSheetDataEndElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = (ObjectModelWorksheetPartManager)partManager;
			manager.LoadSheetDataEndElement();
		}

		/// <summary>
		/// Rows loaded before the first customHeight row got no measured height in LoadRowElement,
		/// because the index was still negative at that time. Here the rows from index 0 up to
		/// _firstCustomHeightRowIndex that lack a custom height receive MeasuredRowHeight. For
		/// example, if row 10 is the first customHeight row, row 3 is filled in here.
		/// </summary>
		private void LoadSheetDataEndElement()
		{
			if(_worksheet.HasCustomDefaultRowHeight &&
				_firstCustomHeightRowIndex >= 0)
			{
				// The rows are copied into a list first and then updated in that separate pass.
				IList<WorksheetRow> rows = new List<WorksheetRow>( _worksheet.Rows.GetItemsInRange( 0, _firstCustomHeightRowIndex ) );
				foreach (WorksheetRow row in rows)
				{
					if(!row.HasCustomHeight)
						row.HeightInternal = (short)_worksheet.MeasuredRowHeight;
				}
			}
		}

		#endregion // LoadSheetDataEndElement

		#region LoadSheetFormatPrElement

		private static void LoadSheetFormatPrElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadSheetFormatPrElement();
		}

		private void LoadSheetFormatPrElement()
		{
			double defaultRowHeight;
			uint defaultColumnWidth;
			double? baseColumnWidth;
			bool hasCustomHeight;
			bool isRowHidden;
			bool isBorderThickTop;
			bool isBorderThickBottom;
			byte highestOutlineLevelTouchedOn;
			byte highestOutlineLevelForRows;
			SpreadsheetMLMain.ReadSheetFormatPrElement(
				this,
				out defaultRowHeight,
				out defaultColumnWidth,
				out baseColumnWidth,
				out hasCustomHeight,
				out isRowHidden,
				out isBorderThickTop,
				out isBorderThickBottom,
				out highestOutlineLevelTouchedOn,
				out highestOutlineLevelForRows );

			// When the fractional column width is present, it takes precedence and is applied in
			// character units. The integer width is used only when that value is absent and the
			// integer is nonzero.
			if(baseColumnWidth != null)
			{
				_worksheet.hasExplicitlyLoadedDefaultColumnWidth = true;
				_worksheet.ShouldSaveDefaultColumnWidths256th = true;
				_worksheet.SetDefaultColumnWidth( baseColumnWidth.Value, WorksheetColumnWidthUnit.Character );
			}
			else if ( defaultColumnWidth > 0 )
			{
				_worksheet.SetDefaultColumnWidth( defaultColumnWidth, WorksheetColumnWidthUnit.CharacterPaddingExcluded, true, false );
			}

			// The default row height is applied only when customHeight is set and the height is
			// positive. Unlike LoadRowElement, the points-to-twips conversion here truncates, so
			// 12.78 pt gives 255.6, which becomes 255 rather than 256.
			if ( hasCustomHeight && defaultRowHeight > 0 )
			{
				// Row heights are stored in points in the file and in twips (1/20th of a point) in the object model.
				_worksheet.DefaultRowHeight = ( int )(defaultRowHeight * 20d);
			}

			_worksheet.DefaultRowHasThickBottom = isBorderThickBottom;
			_worksheet.DefaultRowHasThickTop = isBorderThickTop;
			_worksheet.DefaultRowHidden = isRowHidden;
		}

		#endregion // LoadSheetFormatPrElement

		#region LoadSheetPrElement

		private static void LoadSheetPrElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadSheetPrElement();
		}

		private void LoadSheetPrElement()
		{
			bool shouldSynchronizeRows;
			bool shouldSynchronizeColumns;
			string synchronizationReference;
			bool shouldApplyTransitionEvaluation;
			bool shouldApplyTransitionEntry;
			bool isPublished;
			string vbaObjectName;
			bool filterModeOn;
			bool enableFormatConditionsCalculation;
			SpreadsheetMLMain.ReadSheetPrElement(
				this,
				out shouldSynchronizeRows,
				out shouldSynchronizeColumns,
				out synchronizationReference,
				out shouldApplyTransitionEvaluation,
				out shouldApplyTransitionEntry,
				out isPublished,
				out vbaObjectName,
				out filterModeOn,
				out enableFormatConditionsCalculation );

			// Of all the sheetPr attributes, only the VBA object name is copied, and it may be
			// null.
			_worksheet.VBAObjectName = vbaObjectName;
		}

		#endregion // LoadSheetPrElement

		#region LoadSheetProtectionElement

		private static void LoadSheetProtectionElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadSheetProtectionElement();
		}

		/// <summary>
		/// Applies sheetProtection flags and password data to _worksheet.Protection. The hash
		/// handling matches LoadProtectedRangeElement: a strict Base64 hash with salt and count, or
		/// a 16-bit legacy hash.
		/// </summary>
		private void LoadSheetProtectionElement()
		{
			bool sheet;
			bool objects;
			bool scenarios;
			bool formatCells;
			bool formatColumns;
			bool formatRows;
			bool insertColumns;
			bool insertRows;
			bool insertHyperlinks;
			bool deleteColumns;
			bool deleteRows;
			bool selectLockedCells;
			bool sort;
			bool autoFilter;
			bool usePivotTable;
			bool selectUnlockedCells;

			ProtectionValidationInfo passwordHashInfo = null;
			if ( SpreadsheetMLMain.ShouldReadStrictSheetProtectionElement( this ) )
			{
				string hashAlgorithmValue;
				string saltValue;
				string algorithmName;
				uint? hashCount;
				SpreadsheetMLMain.ReadSheetProtectionElement(
					this,
					out algorithmName,
					out hashAlgorithmValue,
					out saltValue,
					out hashCount,
					out sheet,
					out objects,
					out scenarios,
					out formatCells,
					out formatColumns,
					out formatRows,
					out insertColumns,
					out insertRows,
					out insertHyperlinks,
					out deleteColumns,
					out deleteRows,
					out selectLockedCells,
					out sort,
					out autoFilter,
					out usePivotTable,
					out selectUnlockedCells );

				if ( hashAlgorithmValue != null && saltValue != null && hashCount != null )
				{
					passwordHashInfo = ProtectionValidationInfo.Create(
						algorithmName,
						Convert.FromBase64String( hashAlgorithmValue ),
						Convert.FromBase64String( saltValue ),
						hashCount.Value );
				}
			}
			else
			{
				ST_UnsignedShortHex? passwordHash;
				SpreadsheetMLMain.ReadSheetProtectionElement(
					this,
					out passwordHash,
					out sheet,
					out objects,
					out scenarios,
					out formatCells,
					out formatColumns,
					out formatRows,
					out insertColumns,
					out insertRows,
					out insertHyperlinks,
					out deleteColumns,
					out deleteRows,
					out selectLockedCells,
					out sort,
					out autoFilter,
					out usePivotTable,
					out selectUnlockedCells );

				if ( passwordHash != null )
				{
					passwordHashInfo = ProtectionValidationInfo.Create( passwordHash.Value.ToUnsignedShort() );
				}
			}

			WorksheetProtection protection = _worksheet.Protection;

			// A true flag in the file means the action is blocked, so each flag is negated into
			// the matching Allow property.
			protection.AllowEditObjects = !objects;
			protection.AllowEditScenarios = !scenarios;
			protection.AllowFormattingCells = !formatCells;
			protection.AllowFormattingColumns = !formatColumns;
			protection.AllowFormattingRows = !formatRows;
			protection.AllowInsertingColumns = !insertColumns;
			protection.AllowInsertingRows = !insertRows;
			protection.AllowInsertingHyperlinks = !insertHyperlinks;
			protection.AllowDeletingColumns = !deleteColumns;
			protection.AllowDeletingRows = !deleteRows;
			protection.AllowSorting = !sort;
			protection.AllowFiltering = !autoFilter;
			protection.AllowUsingPivotTables = !usePivotTable;
			protection.InitializeSelectionMode( !selectLockedCells, !selectUnlockedCells );

			protection.PasswordInfo.PendingValidationInfo = passwordHashInfo;
			// The sheet counts as protected when any one of the objects, scenarios or sheet flags
			// is set.
			protection.PasswordInfo.InitializeIsProtected( objects || scenarios || sheet );
		}
		#endregion // LoadSheetProtectionElement

		#region LoadSheetViewElement

		private static void LoadSheetViewElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = ( ObjectModelWorksheetPartManager )partManager;
			manager.LoadSheetViewElement();
		}

		/// <summary>
		/// Applies a sheetView element. Only the first one seen by the worksheet sets options, but
		/// every call pushes the display options.
		/// </summary>
		private void LoadSheetViewElement()
		{
			uint workbookViewId;
			bool windowProtection;
			bool showFormulas;
			bool displayGridLines;
			bool displayHeadings;
			bool showZeros;
			bool useRightToLeftOrdering;
			bool tabIsSelected;
			bool showRuler;
			bool showOutlineSymbols;
			bool useDefaultGridColor;
			bool showWhiteSpace;
			ST_SheetViewType displayOptions;
			string firstCellInView;
			uint gridLineColorIndex;
			uint zoomLevelInView;
			uint zoomLevel;
			uint pageBreakPreviewModeZoomLevel;
			uint pageLayoutModeZoomLevel;
			SpreadsheetMLMain.ReadSheetViewElement(
				this,
				out workbookViewId,
				out windowProtection,
				out showFormulas,
				out displayGridLines,
				out displayHeadings,
				out showZeros,
				out useRightToLeftOrdering,
				out tabIsSelected,
				out showRuler,
				out showOutlineSymbols,
				out useDefaultGridColor,
				out showWhiteSpace,
				out displayOptions,
				out firstCellInView,
				out gridLineColorIndex,
				out zoomLevelInView,
				out zoomLevel,
				out pageBreakPreviewModeZoomLevel,
				out pageLayoutModeZoomLevel );

			// Always push the WorksheetDisplayOptions object onto the ContextStack, but add settings below only
			// if the HasLoadedSheetView flag is false. Other elements like the pane and selection elements rely 
			// upon the WorksheetDisplayOptions object.
			WorksheetDisplayOptions displayOptions1 = _worksheet.DisplayOptions;
			this.ContextStack.Push( displayOptions1 );

			if ( _worksheet.HasLoadedSheetView )
				return;

			_worksheet.HasLoadedSheetView = true;

			const uint DefaultGridlineIndex = 64;

			// Only index 64 keeps automatic gridline coloring; any other index turns it off. The
			// index itself is stored in every case.
			if ( gridLineColorIndex != DefaultGridlineIndex )
			{
				displayOptions1.UseAutomaticGridlineColor = false;
			}

			displayOptions1.GridlineColorIndex = ( int )gridLineColorIndex;
			displayOptions1.OrderColumnsRightToLeft = useRightToLeftOrdering;
			displayOptions1.ShowFormulasInCells = showFormulas;
			displayOptions1.ShowGridlines = displayGridLines;
			displayOptions1.ShowOutlineSymbols = showOutlineSymbols;
			displayOptions1.ShowRowAndColumnHeaders = displayHeadings;
			displayOptions1.ShowRulerInPageLayoutView = showRuler;
			displayOptions1.ShowWhitespaceInPageLayoutView = showWhiteSpace;
			displayOptions1.ShowZeroValues = showZeros;
			_worksheet.IsTabSelected = tabIsSelected;

			// The top-left visible cell, such as C4, becomes the first column (2) and first row
			// (3) of the left and top panes.
			if ( firstCellInView != null )
			{
				short firstColumnInLeftPaneCellReference;
				int firstRowInTopPaneCellReference;
				Utilities.ParseA1CellAddress( firstCellInView, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out firstColumnInLeftPaneCellReference, out firstRowInTopPaneCellReference );

				displayOptions1.UnfrozenPaneSettings.FirstColumnInLeftPane = firstColumnInLeftPaneCellReference;
				displayOptions1.UnfrozenPaneSettings.FirstRowInTopPane = firstRowInTopPaneCellReference;
			}

			displayOptions1.View = XlsxUtilities.ToWorksheetView( displayOptions );
			// Each of the three stored zoom levels is passed through EnsureMagnificationIsValid.
			// CurrentMagnificationLevel takes the in-view zoom without that check.
			int zoomValue = ( int )zoomLevel;
			Utilities.EnsureMagnificationIsValid( ref zoomValue );
			displayOptions1.MagnificationInNormalView = zoomValue;
			zoomValue = ( int )pageLayoutModeZoomLevel;
			Utilities.EnsureMagnificationIsValid( ref zoomValue );
			displayOptions1.MagnificationInPageLayoutView = zoomValue;
			zoomValue = ( int )pageBreakPreviewModeZoomLevel;
			Utilities.EnsureMagnificationIsValid( ref zoomValue );
			displayOptions1.MagnificationInPageBreakView = zoomValue;
			displayOptions1.CurrentMagnificationLevel = ( int )zoomLevelInView;
		}

		#endregion // LoadSheetViewElement

		#region LoadSheetViewsElement

		/// <summary>
		/// Nothing is read from the sheetViews container; each sheetView is handled by
		/// LoadSheetViewElement.
		/// </summary>
		private static void LoadSheetViewsElement( XmlPartManagerBase partManager )
		{
		}

		#endregion // LoadSheetViewsElement

		#region LoadSlicerElement

		private static void LoadSlicerElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager manager = (ObjectModelWorksheetPartManager)partManager;
			manager.LoadSlicerElement();
		}

		/// <summary>
		/// A slicer is added only when its relationship resolves to BinaryData; any other data is
		/// skipped.
		/// </summary>
		private void LoadSlicerElement()
		{
			string relationshipId;
			SpreadsheetML2009Main.ReadSlicerElement(this, out relationshipId);

			var doc = this.ExcelDocumentManager;
			var slicerData = doc.GetRelationshipDataFromActivePart(relationshipId) as BinaryData;
			if (slicerData != null)
			{
				this._worksheet.AddSlicer(slicerData);
			}
		}
		#endregion // LoadSlicerElement

		#region LoadSlicerListElement

		private static void LoadSlicerListElement(XmlPartManagerBase partManager)
		{
		}

		#endregion // LoadSlicerListElement

		#region LoadSortConditionElement

		/// <summary>
		/// Adds one sort condition either to the auto-filter's sort settings or to the worksheet's
		/// sort settings, keyed by its offset from the relevant region.
		/// </summary>
		private static void LoadSortConditionElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = (ObjectModelWorksheetPartManager)partManager;
			Worksheet worksheet = manager._worksheet;
			Workbook workbook = worksheet.Workbook;

			// This depends on the SortType that LoadSortStateElement set from the state's
			// column-sort flag.
			bool shouldUseStreamValue = !manager._loadingAutoFilter && worksheet.SortSettings.SortType == WorksheetSortType.Columns;

			string conditionReferenceString;
			bool isDescending;
			ST_SortBy columnSortType;
			string listItems;
			uint? dxfId;
			ST_IconSetType iconSetType;
			uint? iconId;
			SpreadsheetMLMain.ReadSortConditionElement(
				partManager,
				out conditionReferenceString,
				out isDescending,
				out columnSortType,
				out listItems,
				out dxfId,
				out iconSetType,
				out iconId );

			// A condition without a ref attribute is dropped.
			if (string.IsNullOrEmpty( conditionReferenceString ) )
				return;

			ObjectModelExcelDocumentManager documentManager = GetExcelDocumentManager( partManager );

			int referenceRow;
			short referenceColumn;
			int rowNum;
			short colNum;
			// Only the first cell of the ref is used as the key (rowNum and colNum); the last
			// cell's indexes are not used afterwards.
			Utilities.ParseRegionAddress( conditionReferenceString, documentManager.Workbook.CurrentFormat, CellReferenceMode.A1, CultureInfo.InvariantCulture, null, -1, out rowNum, out colNum, out referenceRow, out referenceColumn );

			SortDirection sortDirection = isDescending ? SortDirection.Descending : SortDirection.Ascending;

			SortCondition sortCondition;
			switch (columnSortType)
			{
				case ST_SortBy.FillColor:
					sortCondition = FillSortCondition.CreateFillSortCondition( documentManager.LoadManager, dxfId, sortDirection );
					break;
				case ST_SortBy.FontColor:
					sortCondition = FontColorSortCondition.CreateFontColorSortCondition( documentManager.LoadManager, dxfId, sortDirection );
					break;
				case ST_SortBy.Icon:
					sortCondition = new IconSortCondition( sortDirection == SortDirection.Ascending, iconSetType, iconId );
					break;
				case ST_SortBy.Value:
					// With a customList, the items are split on commas; for example,
					// "Low,Medium,High" gives three list entries.
					if ( listItems == null )
						sortCondition = new OrderedSortCondition( sortDirection );
					else
						sortCondition = new CustomListSortCondition( sortDirection, listItems.Split( new char[] { ',' } ) );

					break;
				// Sort types not listed here add no condition.
				default:
					return;
			}

			// Null if not loaded above
			if ( sortCondition == null )
				return;

			if ( manager._loadingAutoFilter )
			{
				CustomView customView = partManager.ContextStack.Get<CustomView>();
				// The filter settings of a custom view on the context stack are used when one is
				// present; otherwise the worksheet's own settings are used.
				WorksheetFilterSettings filterSettings = customView != null ? customView.GetFilterSettings( worksheet, true ) : worksheet.FilterSettings;

				if ( filterSettings.Region != null )
				{
					// The key is the column offset from the filter region; for example, a ref in
					// column D of a filter starting at column B gives index 2. No condition is
					// added when the region is not set.
					filterSettings.SortSettings.SortConditions.Add( new RelativeIndex( colNum - filterSettings.Region.FirstColumnInternal ), sortCondition );
				}
			}
			else if ( worksheet.SortSettings.Region != null )
			{
				// With Columns sort type, the key is the row offset; otherwise it is the column
				// offset. For example, for a region starting at row 1, a ref at row index 4 gives
				// relative index 3.
				int relativeIndex = shouldUseStreamValue ? rowNum - worksheet.SortSettings.Region.FirstRow : colNum - worksheet.SortSettings.Region.FirstColumnInternal;

				// Add the new sort condition.
				worksheet.SortSettings.SortConditions.Add( new RelativeIndex( relativeIndex ), sortCondition );
			}
		}
		#endregion // LoadSortConditionElement

		#region LoadSortStateElement

		/// <summary>
		/// Applies sortState attributes. Inside an auto-filter, only case sensitivity and sort
		/// method are copied to the filter's sort settings. Otherwise the worksheet's sort type,
		/// options and region are set; LoadSortConditionElement later uses that region and type.
		/// </summary>
		private static void LoadSortStateElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = (ObjectModelWorksheetPartManager)partManager;
			string rangeReference;
			bool isSortByColumnEnabled;
			bool caseSensitive;
			ST_SortMethod sortingLanguage;
			SpreadsheetMLMain.ReadSortStateElement(
				partManager,
				out rangeReference,
				out isSortByColumnEnabled,
				out caseSensitive,
				out sortingLanguage);

			if (string.IsNullOrEmpty( rangeReference ) )
				return;

			Worksheet worksheet = manager._worksheet;
			Workbook workbook = worksheet.Workbook;

			CustomView customView;
			WorksheetFilterSettings settings;

			if ( manager._loadingAutoFilter )
			{
				customView = partManager.ContextStack.Get<CustomView>();
				settings = customView != null ? customView.GetFilterSettings( worksheet, true ) : worksheet.FilterSettings;

				settings.SortSettings.CaseSensitive = caseSensitive;
				settings.SortSettings.SortMethod = sortingLanguage.ToSortMethod();
				return;
			}

			worksheet.SortSettings.SortType = isSortByColumnEnabled ? WorksheetSortType.Columns : WorksheetSortType.Rows;

			worksheet.SortSettings.CaseSensitive = caseSensitive;
			worksheet.SortSettings.SortMethod = sortingLanguage.ToSortMethod();

			int firstRowIndex;
			short firstColumnIndex;
			int lastRowIndex;
			short lastColumnIndex;
			// The range is parsed into indexes and then reformatted as an A1 string, because
			// SetRegion takes a text address.
			Utilities.ParseRegionAddress( rangeReference, workbook.CurrentFormat, CellReferenceMode.A1, CultureInfo.InvariantCulture, null, -1, out firstRowIndex, out firstColumnIndex, out lastRowIndex, out lastColumnIndex );

			WorksheetRegionAddress regionAddress = new WorksheetRegionAddress( firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex );
			worksheet.SortSettings.SetRegion( regionAddress.ToString( false, false, workbook.CurrentFormat, CellReferenceMode.A1, null ), CellReferenceMode.A1 );
		}
		#endregion // LoadSortStateElement

		#region LoadSqrefElement

		/// <summary>
		/// The sqref text goes to the first consumer that claims it, in this order: sparklines, the
		/// conditional format info on the stack (only when this manager type is in use), then the
		/// data validation info. If none matches, nothing happens.
		/// </summary>
		private static void LoadSqrefElement( XmlPartManagerBase partManager )
		{
			if ( SparklinesDeserializer.LoadSqref( partManager ) )
				return;

			ObjectModelWorksheetPartManager manager = partManager as ObjectModelWorksheetPartManager;
			ConditionalFormatInfo formatInfo = manager != null ? manager.ContextStack.Get<ConditionalFormatInfo>() : null;

			if ( formatInfo != null )
			{
				Worksheet worksheet = formatInfo.Worksheet;
				string sqrefString = null;
				Excel2006Main.ReadSqrefElement( partManager, ref sqrefString);

				// The converter returns each item unchanged, so the list holds the raw region
				// address strings that PopulateRegions parses.
				List<string> regionAddresses = XmlNamespaceDefinitionBase.ParseList<string>( sqrefString, new Func<string, string>( 
					delegate( string value )
					{
						return value;
					} ) );

				ConditionalFormatInfo.PopulateRegions( formatInfo, regionAddresses );
				return;
			}

			var tempDVInfo = partManager.ContextStack.Get<DVInfo>();
			if ( tempDVInfo != null )
			{
				// The text is read straight into the validation info's Sqref field, passed by ref.
				Excel2006Main.ReadSqrefElement( partManager, ref tempDVInfo.Sqref );
				return;
			}
		}
		#endregion // LoadSqrefElement

		#region LoadTabColorElement

		/// <summary>
		/// Casts to this manager type and forwards to the instance LoadTabColorElement.
		/// </summary>
		private static void LoadTabColorElement( XmlPartManagerBase partManager )
		{
			ObjectModelWorksheetPartManager manager = (ObjectModelWorksheetPartManager)partManager;
			manager.LoadTabColorElement();
		}

		#endregion // LoadTabColorElement

		#endregion // Methods
	}
}
