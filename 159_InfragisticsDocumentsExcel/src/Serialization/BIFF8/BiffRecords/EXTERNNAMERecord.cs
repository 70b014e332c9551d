/*
 * Reads and writes external name records that belong to the current external workbook reference.
 * For OLE and DDE link references, Load creates the named reference and adds an item carrying the
 * advise and picture flags. For other references, it creates a named reference scoped to the
 * workbook or to one sheet and sets its formula from the record. Save takes the named reference
 * from the context stack and finds or creates the matching link item to get its flags. It then
 * writes either the name alone, for link and OLE object names, or a one-based sheet index, the
 * name and the formula.
 */
namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Infragistics.Documents.Excel.FormulaUtilities;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class EXTERNNAMERecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// One buffer and position are shared by ref across every read in this method, so the
			// read order is fixed.
			byte[] memoryStream = new byte[ 0 ];
			int memoryPosition = 0;

			// Flag bits: 0 built-in name, 1 advised, 2 prefer picture, 3 OLE.
			ushort bits = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref memoryStream, ref memoryPosition);
			bool isBuiltInName = Utilities.TestBit( bits, 0 );
			bool isAdvised = Utilities.TestBit( bits, 1 );
			bool preferPic = Utilities.TestBit( bits, 2 );
			bool isOle = Utilities.TestBit( bits, 3 );

			// Link names skip four bytes, read a name with an 8-bit length, and create the named
			// reference if it does not exist. OLE items always get false for the OLE flag, while
			// DDE items take it from bit 3.
			if ( loadManager.CurrentExternalWorkbookReference is OleLinkWorkbookReference ||
				loadManager.CurrentExternalWorkbookReference is DdeLinkWorkbookReference )
			{
				loadManager.CurrentRecordStream.ReadUInt32FromBuffer(ref memoryStream, ref memoryPosition);
				string name = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.EightBit, ref memoryStream, ref memoryPosition).UnformattedString;
				loadManager.CurrentExternalWorkbookReference.GetNamedReference( name, loadManager.CurrentExternalWorkbookReference, true );

				// Add the OLE Item or DDE Item
				{
					OleLinkWorkbookReference oleLinkRef = loadManager.CurrentExternalWorkbookReference as OleLinkWorkbookReference;
					if ( oleLinkRef != null )
						oleLinkRef.Items.Add( new OleItem( name, false, isAdvised, preferPic ) );
					else
						( loadManager.CurrentExternalWorkbookReference as DdeLinkWorkbookReference ).Items.Add( new DdeItem( name, isOle, isAdvised, preferPic ) );
				}

			}
			else
			{
				// A sheet index of 0 means the name is scoped to the workbook. Any other value is
				// one-based: for example, 3 selects GetWorksheetReference(2).
				ushort worksheetTableIndex = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref memoryStream, ref memoryPosition);

				loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref memoryStream, ref memoryPosition);

				// Get the reference before it is cleared.
				List<WorkbookReferenceBase> references = loadManager.WorkbookReferences;
				// This branch uses the last entry in WorkbookReferences, not
				// CurrentExternalWorkbookReference, and assumes that list is not empty.
				WorkbookReferenceBase reference = references[ references.Count - 1 ];

				string name = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.EightBit, ref memoryStream, ref memoryPosition).UnformattedString;
				SingleTargetFormula formula = (SingleTargetFormula)loadManager.LoadFormula( FormulaType.Name, ref memoryStream, ref memoryPosition );

				object scope = reference;
				if ( worksheetTableIndex > 0 )
					scope = reference.GetWorksheetReference( worksheetTableIndex - 1 );

				// For built-in names, the first character of the name holds the BuiltInName value,
				// which is then replaced with its text name.
				if ( isBuiltInName ) // The Name is a CHAR representing a BuiltInName in the this case
					name = NamedReferenceBase.NameFromBuiltInName( (BuiltInName)name[ 0 ] );

				// GetNamedReference with true creates the reference when it is missing, and the
				// parsed formula is then assigned to it.
				reference.GetNamedReference( name, scope, true ).SetFormulaInternal( formula );
			}
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// Without a named reference nothing is written. A name with no formula is also
			// skipped, unless it is an OLE or DDE link name.
			NamedReferenceBase namedRef = saveManager.ContextStack.Get<NamedReferenceBase>( );
			bool isLinkName = namedRef is OleLinkNamedReference || namedRef is DdeLinkNamedReference;
			if ( namedRef == null || ( namedRef.FormulaInternal == null && isLinkName == false ) )
				return;

			bool isAdvised = false;
			bool preferPricture = false;
			bool isOle = false;
			bool fOle = false;

			// DdeItem stores isOle and advise & picture preference
			OleLinkNamedReference oleRef = namedRef as OleLinkNamedReference;
			if ( oleRef != null )
			{
				fOle = true;

				OleLinkWorkbookReference linkRef = oleRef.WorkbookReference as OleLinkWorkbookReference;
				if ( linkRef != null )
				{
					// The item is found by name with an invariant, case-insensitive comparison.
					// When none exists, a default item with Advise true is created and added to
					// the link's Items, so saving changes the model.
					OleItem item = linkRef.Items.FirstOrDefault( i => Infragistics.Documents.Core.StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals( i.Name, oleRef.Name ) );
					if ( item == null )
					{
						item = new OleItem( oleRef.Name, false, true, false );
						linkRef.Items.Add( item );
					}
					isAdvised = item.Advise;
					preferPricture = item.PreferPic;
				}
			}
			else if ( namedRef is DdeLinkNamedReference )
			{
				DdeLinkNamedReference ddeNamedRef = (DdeLinkNamedReference)namedRef;
				DdeLinkWorkbookReference linkRef = ddeNamedRef.WorkbookReference as DdeLinkWorkbookReference;
				if ( linkRef != null )
				{
					DdeItem item = linkRef.Items.FirstOrDefault( i => Infragistics.Documents.Core.StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals( i.Name, ddeNamedRef.Name ) );
					if ( item == null )
					{
						// A new DDE item gets the OLE flag only when the name equals
						// "StdDocumentName" exactly, compared case-sensitively.
						item = new DdeItem( ddeNamedRef.Name, ddeNamedRef.Name == "StdDocumentName", false, false );
						linkRef.Items.Add( item );
					}
					isAdvised = item.Advise;
					preferPricture = item.PreferPic;
					isOle = item.Ole;
				}
			}

			string name = namedRef.Name;
			// A built-in name is written as a single character holding its BuiltInName value,
			// which Load converts back.
			if(namedRef.IsBuiltIn)
				name = ( (char)namedRef.BuiltInName ).ToString();

			// Bits 0-3 match what Load reads. Bit 4 is set only for OLE link names, and Load does
			// not test it.
			ushort bits = 0;
			if ( namedRef.IsBuiltIn )
				Utilities.SetBit( ref bits, true, 0 );
			if ( isAdvised )
				Utilities.SetBit( ref bits, true, 1 );
			if ( preferPricture )
				Utilities.SetBit( ref bits, true, 2 );
			if ( isOle )
				Utilities.SetBit( ref bits, true, 3 );
			if ( fOle )
				Utilities.SetBit( ref bits, true, 4 );

			saveManager.CurrentRecordStream.Write( bits );

			// OLE object and link names are written as four zero bytes followed by the name, with
			// no formula.
			if ( namedRef.Type == NameType.OleObject || isLinkName )
			{
				saveManager.CurrentRecordStream.Write( (UInt32)0x0 );			// cf && cce should be 0 for an OLE object
				saveManager.CurrentRecordStream.Write( name, LengthType.EightBit );
			}
			else
			{
				// The sheet index is stored one-based so that 0 can mean workbook scope. For
				// example, FirstWorksheetIndex 2 is written as 3 and read back by Load as sheet 2.
				if ( namedRef.Scope is WorkbookReferenceBase || namedRef.Scope is Workbook )
					saveManager.CurrentRecordStream.Write( (ushort)0 ); // No sheet index for a WorkbookReference scope
				else
					saveManager.CurrentRecordStream.Write( (ushort)( ( (WorksheetReference)namedRef.Scope ).FirstWorksheetIndex + 1 ) );	// Sheet index (one based)

				// This zero fills the ushort that Load reads and discards after the sheet index.
				saveManager.CurrentRecordStream.Write( (ushort)0 ); 
				saveManager.CurrentRecordStream.Write( name, LengthType.EightBit );
				// The formula follows the name, matching the LoadFormula call that comes after the
				// name read in Load.
				saveManager.SaveFormula( namedRef.FormulaInternal, true, true, true );
			}
		}
		#endregion // Public Methods

		#endregion Methods

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.EXTERNNAME; }
		}

		#endregion Public Properties

		#endregion Properties
	}
}
