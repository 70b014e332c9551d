/*
 * Reads and writes one data validation rule. Load unpacks a 32-bit options word into rule kind,
 * error style and flags, builds the matching rule subclass, then reads four message strings, two
 * length-prefixed formulas and a list of cell ranges. It attaches the rule to the current
 * worksheet, using only the ranges that resolve to a region. Save does the reverse for the rule
 * and range list found on the context stack, writing zero formula lengths first and patching each
 * one after its formula is written. Empty messages are stored as a single null character, which
 * the two private helpers convert in each direction.
 */
namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using Infragistics.Documents.Excel.FormulaUtilities;
	using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class DVRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// Without a worksheet the method returns before reading any of the record's bytes.
			Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>( );

			// No worksheet, no Data Validation rule
			if ( worksheet == null )
				return;

			// Bytes array and index pair for reading formulas
			byte[] memoryStream = new byte[ 0 ];
			// The same buffer and position are passed by ref to every read and to LoadFormula
			// below, so these reads must stay in their current order.
			int memoryPosition = 0;

			// Options
			uint options = loadManager.CurrentRecordStream.ReadUInt32FromBuffer(ref memoryStream, ref memoryPosition);

			// Options layout: bits 0-3 validation type, 4-6 error style, 7 the list-string flag, 8
			// allow blank, 9 hide dropdown, 18 show input message, 19 show error message, 20-23
			// operator. For example, 0x00000125 gives type 5, error style (0x20 >> 4) = 2 and
			// allowBlank true.
			DataValidationType validationType = (DataValidationType)( options & 0x0000000F );
			ErrorAlertStyle errorStyle = (ErrorAlertStyle)( ( options & 0x00000070 ) >> 4 );
			bool formulaReferencesOtherWorksheet = ( options & 0x00000080 ) != 0;
			bool allowBlank = ( options & 0x00000100 ) != 0;
			bool hideDropdown = ( options & 0x00000200 ) != 0;
			bool showInputMessage = ( options & 0x00040000 ) != 0;
			bool showErrorMessageOnInvalidValue = ( options & 0x00080000 ) != 0;
			DataValidationOperatorType operatorType = (DataValidationOperatorType)( ( options & 0x00f00000 ) >> 20 );

			// List rules show the dropdown when bit 9 is clear. The five value-based types become
			// a one-constraint rule for the six comparison operators, or a two-constraint rule for
			// Between and NotBetween. Any other type or operator returns without adding a rule;
			// Debug.Fail only reports it in debug builds.
			DataValidationRule rule;
			switch ( validationType )
			{
				case DataValidationType.AnyValue:
					rule = new AnyValueDataValidationRule( );
					break;
				case DataValidationType.List:
					rule = new ListDataValidationRule( ) { ShowDropdown = hideDropdown == false };
					break;
				case DataValidationType.Formula:
					rule = new CustomDataValidationRule( );
					break;
				case DataValidationType.WholeNumber:
				case DataValidationType.Decimal:
				case DataValidationType.Date:
				case DataValidationType.Time:
				case DataValidationType.TextLength:
					switch ( operatorType )
					{
						case DataValidationOperatorType.Equal:
						case DataValidationOperatorType.NotEqual:
						case DataValidationOperatorType.GreaterThan:
						case DataValidationOperatorType.LessThan:
						case DataValidationOperatorType.GreaterThanOrEqual:
						case DataValidationOperatorType.LessThanOrEqual:
							rule = new OneConstraintDataValidationRule( (OneConstraintDataValidationOperator)operatorType, (DataValidationCriteria)validationType );
							break;
						case DataValidationOperatorType.Between:
						case DataValidationOperatorType.NotBetween:
							rule = new TwoConstraintDataValidationRule( (TwoConstraintDataValidationOperator)operatorType, (DataValidationCriteria)validationType );
							break;
						default:
							Debug.Fail( "Unexpected DVRecord.OperatorType.ReadUInt32:  " + operatorType );
							return;
					}
					break;
				default:
					Debug.Fail( "Unexpected DVRecord.ValidationType.ReadUInt32:  " + validationType );
					return;
			}
			// The flags read above are copied onto the rule once it exists, whichever subclass was
			// chosen.
			rule.AllowNullInternal = allowBlank;
			rule.ErrorStyle = (DataValidationErrorStyle)errorStyle;

			rule.ShowInputMessage = showInputMessage;
			rule.ShowErrorMessageForInvalidValue = showErrorMessageOnInvalidValue;

			// Messages
			string inputMessageTitle = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.SixteenBit, ref memoryStream, ref memoryPosition).UnformattedString;
			// Each message string has a 16-bit length prefix and goes through DecodeDVString, so a
			// lone "\0" becomes an empty string.
			DecodeDVString( ref inputMessageTitle );
			rule.InputMessageTitle = inputMessageTitle;

			string errorMessageTitle = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.SixteenBit, ref memoryStream, ref memoryPosition).UnformattedString;
			DecodeDVString( ref errorMessageTitle );
			rule.ErrorMessageTitle = errorMessageTitle;

			string inputMessageDescription = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.SixteenBit, ref memoryStream, ref memoryPosition).UnformattedString;
			DecodeDVString( ref inputMessageDescription );
			rule.InputMessageDescription = inputMessageDescription;

			string errorMessageDescription = loadManager.CurrentRecordStream.ReadFormattedStringFromBuffer(LengthType.SixteenBit, ref memoryStream, ref memoryPosition).UnformattedString;
			DecodeDVString( ref errorMessageDescription );
			rule.ErrorMessageDescription = errorMessageDescription;

			// Formulas
			ushort formulaLength = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref memoryStream, ref memoryPosition);
			// The formula length is a 16-bit value followed by two bytes that are skipped here.
			memoryPosition += 2; // Skip unused bytes

			// The rule's FormulaType decides how the formula tokens are parsed. A zero length is
			// still passed through LoadFormula.
			SingleTargetFormula formula1 = (SingleTargetFormula)loadManager.LoadFormula( rule.FormulaType, formulaLength, ref  memoryStream, ref  memoryPosition );
			rule.SetFormula1( formula1 );
			// When bit 7 is set and the first formula is a single string token, its null
			// characters become commas. For example, "Yes\0No" becomes "Yes,No". This mirrors the
			// comma-to-null step in Save.
			if ( formulaReferencesOtherWorksheet )
			{
				if ( formula1 != null && formula1.PostfixTokenList.Length == 1 )
				{
					StrToken strToken = formula1.PostfixTokenList[ 0 ] as StrToken;
					if ( strToken != null )
						formula1.PostfixTokenList[ 0 ] = new StrToken( strToken.Value.Replace( '\0', ',' ) );
				}
			}

			// The second formula uses the same length-plus-two-bytes layout and is set on the rule
			// even when only one constraint applies.
			ushort formula2Length = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref memoryStream, ref memoryPosition);
			memoryPosition += 2; // Skip unused bytes

			SingleTargetFormula formula2 = (SingleTargetFormula)loadManager.LoadFormula( rule.FormulaType, formula2Length, ref  memoryStream, ref  memoryPosition );
			rule.SetFormula2( formula2 );

			// Cell Addresses
			List<CellAddressRange> ranges = loadManager.CurrentRecordStream.ReadFormulaCellAddressRangeListFromBuffer(ref memoryStream, ref memoryPosition);

			// Add all the ranges to the worksheet
			WorksheetReferenceCollection references = new WorksheetReferenceCollection( worksheet );
			// Ranges whose GetTargetRegion returns null are dropped, so a rule can be added with
			// fewer references than the record lists, or with none.
			foreach ( CellAddressRange range in ranges )
			{
				WorksheetRegion region = range.GetTargetRegion( worksheet );
				if ( region != null )
					references.Add( region );
			}

			// Add the rule to the worksheet and the rule's references
			worksheet.DataValidationRules.AddInternal( rule, references );
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// Save needs both the rule and the pending range list on the context stack. If either
			// is missing, nothing is written.
			DataValidationRule rule = saveManager.ContextStack.Get<DataValidationRule>();

			// No rule, no date validation record
			List<CellAddressRange> evenRef = saveManager.ContextStack.Get<List<CellAddressRange>>();
			if ( rule == null || evenRef == null )
				return;

			ListDataValidationRule listRule = rule as ListDataValidationRule;
			// Passing null to GetFormula1 is how this method obtains the formula to serialize.
			Formula formula1 = rule.GetFormula1( null );

			// Options
			uint options = 0;
			// The options word is built with the same bit positions that Load decodes. The
			// validation type is cast through byte before being OR'd into bits 0-3.
			options |= (byte)rule.ValidationType;
			options |= (uint)rule.ErrorStyle << 4;

			// A list rule whose formula is one literal string is cloned, so the rule's own formula
			// is not modified. The clone has its commas replaced by nulls and bit 7 is set; for
			// example, "Yes,No" is written as "Yes\0No".
			if ( listRule != null && formula1 != null && formula1.PostfixTokenList.Length == 1 && formula1.PostfixTokenList[ 0 ] is StrToken )
			{
				formula1 = formula1.Clone( );
				StrToken token = (StrToken)formula1.PostfixTokenList[ 0 ];
				formula1.PostfixTokenList[ 0 ] = new StrToken( token.Value.Replace( ",", "\0" ) );
				options |= 0x00000080;
			}
			if ( rule.AllowNullInternal )
				options |= 0x00000100;
			// Bit 9 stores the inverse of ShowDropdown, matching the hideDropdown == false test in
			// Load.
			if ( listRule != null && listRule.ShowDropdown == false )
				options |= 0x00000200;
			if ( rule.ShowInputMessage )
				options |= 0x00040000;
			if ( rule.ShowErrorMessageForInvalidValue )
				options |= 0x00080000;

			// The operator occupies bits 20-23. For example, an operator value of 6 adds
			// 0x00600000.
			options |= (uint)rule.OperatorType << 20;

			saveManager.CurrentRecordStream.Write( options );

			// Messages
			string inputTitle = rule.InputMessageTitle;
			EncodeDVString( ref inputTitle );
			saveManager.CurrentRecordStream.Write( inputTitle, LengthType.SixteenBit );

			string errorTitle = rule.ErrorMessageTitle;
			EncodeDVString( ref errorTitle );
			saveManager.CurrentRecordStream.Write( errorTitle, LengthType.SixteenBit );

			string inputDescription = rule.InputMessageDescription;
			// Carriage returns are stripped from the two descriptions but not from the titles
			// before encoding.
			inputDescription = Utilities.RemoveCarriageReturns( inputDescription );
			EncodeDVString( ref inputDescription );
			saveManager.CurrentRecordStream.Write( inputDescription, LengthType.SixteenBit );

			string errorDescription = rule.ErrorMessageDescription;
			errorDescription = Utilities.RemoveCarriageReturns( errorDescription );
			EncodeDVString( ref errorDescription );
			saveManager.CurrentRecordStream.Write( errorDescription, LengthType.SixteenBit );

			// Formulas
			long formula1LengthOffset = saveManager.CurrentRecordStream.Position;
			saveManager.CurrentRecordStream.Write( (ushort)0 );
			saveManager.CurrentRecordStream.Write( (ushort)0 );
			if ( formula1 != null )
			{
				int formula1Length = saveManager.SaveFormula( formula1, false, false, false );
				long currentPos = saveManager.CurrentRecordStream.Position;
				saveManager.CurrentRecordStream.Position = formula1LengthOffset;
				saveManager.CurrentRecordStream.Write( formula1Length );
				saveManager.CurrentRecordStream.Position = currentPos;
			}

			// The second formula uses the same placeholder-then-patch sequence as the first.
			long formula2LengthOffset = saveManager.CurrentRecordStream.Position;
			saveManager.CurrentRecordStream.Write( (ushort)0 );
			saveManager.CurrentRecordStream.Write( (ushort)0 );
			Formula formula2 = rule.GetFormula2( null );
			if ( formula2 != null )
			{
				int formula2Length = saveManager.SaveFormula( formula2, false, false, false );
				long currentPos = saveManager.CurrentRecordStream.Position;
				saveManager.CurrentRecordStream.Position = formula2LengthOffset;
				saveManager.CurrentRecordStream.Write( formula2Length );
				saveManager.CurrentRecordStream.Position = currentPos;
			}

			// Write reports how many ranges it emitted, and those are removed from the front of
			// the shared list. Any ranges not written stay in the list for whoever reads it next.
			int amountWritten = saveManager.CurrentRecordStream.Write( evenRef, false );
			evenRef.RemoveRange( 0, amountWritten );
		}

		#endregion

		#region Private/Internal Methods

		/// <summary>
		/// Only a one-character string consisting of "\0" is changed, to an empty string; every
		/// other string is returned as is.
		/// </summary>
		private static void DecodeDVString( ref string promptBoxTitle )
		{
			// If the string is empty, Excel will save it
			// as a string containing only a null terminating character.
			if ( promptBoxTitle.Length == 1 && promptBoxTitle[ 0 ] == 0 )
				promptBoxTitle = string.Empty;
		}

		/// <summary>
		/// Null and empty strings both become "\0", so a null message reads back as an empty string
		/// after a save and load.
		/// </summary>
		private static void EncodeDVString( ref string promptBoxTitle )
		{
			// If the string is empty, Excel will save it
			// as a string containing only a null terminating character.
			if ( string.IsNullOrEmpty( promptBoxTitle ) )
				promptBoxTitle = "\0";
		}

		#endregion

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.DV; }
		}
		#endregion // Public Properties

		#endregion // Properties

		#region Constructor

		#endregion // Constructor

		#endregion // Methods
	}
}
