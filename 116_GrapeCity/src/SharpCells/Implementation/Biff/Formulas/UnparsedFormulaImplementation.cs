/*
 * Wraps a formula kept as its raw stored data, so it can be carried without parsing while still
 * following cell and sheet changes. On first need it scans the data once and keeps a processor for
 * each 2D and each 3D reference or area token found. Insert, delete, shift and absolute-conversion
 * calls go to the 2D processors, while the 3d variants and sheet changes go to the 3D ones. Access
 * to parsed tokens throws, and the text form is a fixed placeholder.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	using System;
	using System.Globalization;
	using System.Collections;

	using GrapeCity.SharpCells.Implementation.Formulas;
	using GrapeCity.SharpCells.Implementation.ExternalData;

	internal class UnparsedFormulaImplementation : FormulaImplementation
	{
		private FormulaData	formulaData;

		/// <summary>
		/// Both lists stay null until CreateTokenProcessors fills them together.
		/// </summary>
		private ArrayList	tokenProcessors;
		private ArrayList	token3dProcessors;
		/// <summary>
		/// Resolves the extern-sheet index of each 3D token to an ExternalSheet during the scan.
		/// </summary>
		private ExternalDataBlock externalData;

		public UnparsedFormulaImplementation( FormulaData d, ExternalDataBlock externalData )
		{
			formulaData = d;
			this.externalData = externalData;
		}
		
		private ArrayList TokenProcessors
		{
			get
			{
				if ( tokenProcessors == null )
					CreateTokenProcessors();
				return tokenProcessors;
			}
		}

		private ArrayList Token3dProcessors
		{
			get
			{
				// Both lists are created together, so checking tokenProcessors alone tells whether
				// token3dProcessors has been built.
				if ( tokenProcessors == null )
					CreateTokenProcessors();
				return token3dProcessors;
			}
		}

		private void CreateTokenProcessors()
		{
			tokenProcessors = new ArrayList();
			token3dProcessors = new ArrayList();

			// Scans token by token until NonToken. Only reference and area tokens, in all the
			// listed variants, get a processor; every other token id is passed over. Each
			// processor receives the formula's data array and the offset one past the scanner's
			// current position.
			FormulaScanner fs = FormulaScanner.GetFormulaScanner( formulaData );
			while ( true )
			{
				FormulaTokenId id = fs.Next(); 
				switch( id )
				{
					case FormulaTokenId.NonToken:
						return;

					case FormulaTokenId.Ref:
					case FormulaTokenId.RefN:
					case FormulaTokenId.RefV:
					case FormulaTokenId.RefNV:
					case FormulaTokenId.RefA:
					case FormulaTokenId.RefNA:
						tokenProcessors.Add( new RefTokenProcessor( formulaData.Data, fs.CurrentPosition + 1 ) );
						break;

					case FormulaTokenId.Area:
					case FormulaTokenId.AreaN:
					case FormulaTokenId.AreaV:
					case FormulaTokenId.AreaNV:
					case FormulaTokenId.AreaA:
					case FormulaTokenId.AreaNA:
						tokenProcessors.Add( new AreaTokenProcessor( formulaData.Data, fs.CurrentPosition + 1) );
						break;
					case FormulaTokenId.Ref3d:
					case FormulaTokenId.Ref3dV:
					case FormulaTokenId.Ref3dA:
						Ref3dTokenProcessor r3d = new Ref3dTokenProcessor( formulaData.Data, fs.CurrentPosition + 1 );
						// The extern-sheet index the processor reports is resolved through
						// externalData now, so ChangeSheet3d and ContainsSheet3d can compare
						// sheets without rescanning.
						r3d.ExternalSheet = externalData.GetExternalSheet( r3d.ExternSheetIndex );
						token3dProcessors.Add( r3d );
						break;
					case FormulaTokenId.Area3d:
					case FormulaTokenId.Area3dV:
					case FormulaTokenId.Area3dA:
						Area3dTokenProcessor a3d = new Area3dTokenProcessor( formulaData.Data, fs.CurrentPosition + 1);
						a3d.ExternalSheet = externalData.GetExternalSheet( a3d.ExternSheetIndex );
						token3dProcessors.Add( a3d );
						break;
				}
			}
		}


		#region IFormulaImplementation Members

		public override string ToString(ReferenceStyle rs, CultureInfo culture)
		{
			return "<Unparsed formula>";
		}

		public override bool IsParsed
		{
			get
			{
				return false;
			}
		}

		public override IList Tokens
		{
			get
			{
				// Token access throws for unparsed formulas, so callers must check IsParsed first.
				throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InvalidUsage" ), "unparsed formula", "parsed formula" ) );
			}
		}

		public override FormulaData Data
		{
			get
			{
				return formulaData;
			}
		}

		public override void Insert(CellReference inserted, ShiftDirection shift, bool grow)
		{
			foreach( ITokenProcessor tp in TokenProcessors )
				tp.Update( inserted, shift, grow );
		}

		public override void Delete(CellReference deleted, ShiftDirection shift)
		{
			// Deletion uses the same Update as insertion, with grow false.
			foreach( ITokenProcessor tp in TokenProcessors )
				tp.Update( deleted, shift, false );
		}

		public override void Insert3d(CellReference inserted, ShiftDirection shift, bool grow, ExternalSheet updated)
		{
			foreach( IToken3dProcessor tp in Token3dProcessors )
				tp.Update( inserted, shift, grow, updated );
		}

		public override void Delete3d(CellReference deleted, ShiftDirection shift, ExternalSheet updated)
		{
			foreach( IToken3dProcessor tp in Token3dProcessors )
				tp.Update( deleted, shift, false, updated );
		}

		public override void ShiftReferences(int count, ShiftDirection shift)
		{
			// A count of zero or less changes nothing. Otherwise CreateShiftBlock builds a block
			// from the count and direction, and it is applied like a deletion without growth.
			if ( count > 0 )
			{
				CellReference shiftBlock = FormulaImplementation.CreateShiftBlock( count, shift );
				foreach( ITokenProcessor tp in TokenProcessors )
					tp.Update( shiftBlock, shift, false );
			}
		}

		public override void ShiftReferences3d(int count, ShiftDirection shift, ExternalSheet updated)
		{
			if ( count > 0 )
			{
				CellReference shiftBlock = FormulaImplementation.CreateShiftBlock( count, shift );
				foreach( IToken3dProcessor tp in Token3dProcessors )
					tp.Update( shiftBlock, shift, false, updated );
			}
		}

		public override void ChangeSheet3d(ExternalSheet oldSheet, ExternalSheet newSheet)
		{
			// Passing the same sheet as old and new does nothing. Otherwise each 3D processor
			// whose sheet equals oldSheet under == is moved to newSheet.
			if ( oldSheet != newSheet )
			{
				foreach( IToken3dProcessor tp in Token3dProcessors )
				{
					if ( tp.ExternalSheet == oldSheet )
						tp.ExternalSheet = newSheet;
				}
			}
		}

		public override bool ContainsSheet3d( ExternalSheet externalSheet )
		{
			// This check, like Is3d, triggers the scan if it has not run yet.
			if ( Token3dProcessors.Count == 0 )
				return false;
			foreach( IToken3dProcessor tp in Token3dProcessors )
				if ( tp.ExternalSheet == externalSheet )
					return true;
			return false;
		}

		public override bool Is3d
		{
			get
			{
				return Token3dProcessors.Count > 0;
			}
		}

		public override bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public override void ConvertToAbsolute(CellReference.Cell baseCell)
		{
			// Only the 2D processors are converted; 3D tokens are left as they are.
			foreach( ITokenProcessor tp in TokenProcessors )
				tp.ConvertToAbsolute( baseCell );
		}


		#endregion
	}
}
