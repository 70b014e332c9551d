/*
 * Formula backed by a parsed token list, rendered to text through Evaluator. When cells, rows,
 * columns or sheets change, it passes the change to the tokens that hold references. The plain and
 * 3D reference tokens are picked out of the list on first use and cached for later calls. Only the
 * parsed form exists here: asking for Data, or converting to absolute, throws
 * NotSupportedException.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal class ParsedFormulaImplementation : FormulaImplementation
	{
		ArrayList tokens;
		ArrayList referenceTokens;
		ArrayList reference3dTokens;
		ExternalDataBlock externalData;

		public ParsedFormulaImplementation( IList tokens, ExternalDataBlock externalData )
		{
			// The list is copied, so later changes to the caller's list do not reach this formula.
			this.tokens = new ArrayList( tokens );
			this.externalData = externalData;
		}

		public override bool IsParsed
		{
			get
			{
				return true;
			}
		}

		public override IList Tokens
		{
			get
			{
				return tokens;
			}
		}

		public override FormulaData Data
		{
			get
			{
				throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InvalidGet" ), "working with unparsed formula" ) );
			}
		}

		public override bool IsEmpty
		{
			get
			{
				return tokens.Count == 0;
			}
		}

		public override string ToString( ReferenceStyle rs, CultureInfo culture )
		{
			// An empty formula gives an empty string rather than a lone equals sign.
			if ( tokens.Count == 0 )
				return "";
			return "=" + Evaluator.EvaluateString( tokens, rs, culture );
		}

		private ArrayList ReferenceTokens
		{
			get
			{
				// Built on the first call from the tokens present at that time; the cached list is
				// not rebuilt afterwards.
				if ( referenceTokens == null )
				{
					referenceTokens = new ArrayList();
					foreach ( Token token in tokens )
					{
						if ( token is ITokenProcessor )
							referenceTokens.Add( token );
					}
				}
				return referenceTokens;
			}
		}

		private ArrayList Reference3dTokens
		{
			get
			{
				if ( reference3dTokens == null )
				{
					reference3dTokens = new ArrayList();
					foreach ( Token token in tokens )
					{
						// Same lazy caching as ReferenceTokens, but for tokens that implement
						// IToken3dProcessor.
						if ( token is IToken3dProcessor )
							reference3dTokens.Add( token );
					}
				}
				return reference3dTokens;
			}
		}

		public override void Insert( CellReference inserted, ShiftDirection shift, bool grow )
		{
			foreach ( ITokenProcessor processor in ReferenceTokens )
				processor.Update( inserted, shift, grow );
		}

		/// <summary>
		/// Deletion never grows a reference, so false is passed.
		/// </summary>
		public override void Delete( CellReference deleted, ShiftDirection shift )
		{
			foreach ( ITokenProcessor processor in ReferenceTokens )
				processor.Update( deleted, shift, false );
		}

		public override void ShiftReferences( int count, ShiftDirection shift )
		{
			// A count of zero or less does nothing; otherwise a block built by CreateShiftBlock
			// from the count and direction goes to each reference token.
			if ( count > 0 )
			{
				CellReference shiftBlock = CreateShiftBlock( count, shift );
				foreach ( ITokenProcessor processor in ReferenceTokens )
					processor.Update( shiftBlock, shift, false );
			}
		}

		/// <summary>
		/// The updated sheet is passed along, so each 3D token changes only when it points at that
		/// sheet.
		/// </summary>
		public override void Insert3d( CellReference inserted, ShiftDirection shift, bool grow, ExternalSheet updated )
		{
			foreach ( IToken3dProcessor processor in Reference3dTokens )
				processor.Update( inserted, shift, grow, updated );
		}

		public override void Delete3d( CellReference deleted, ShiftDirection shift, ExternalSheet updated )
		{
			foreach ( IToken3dProcessor processor in Reference3dTokens )
				processor.Update( deleted, shift, false, updated );
		}

		public override void ShiftReferences3d( int count, ShiftDirection shift, ExternalSheet updated )
		{
			if ( count > 0 )
			{
				CellReference shiftBlock = CreateShiftBlock( count, shift );
				foreach ( IToken3dProcessor processor in Reference3dTokens )
					processor.Update( shiftBlock, shift, false, updated );
			}
		}

		public override void ChangeSheet3d( ExternalSheet oldSheet, ExternalSheet newSheet )
		{
			// When the old and new sheets are the same, nothing happens; otherwise every 3D token
			// on the old sheet is moved to the new one.
			if ( oldSheet != newSheet )
				foreach ( IToken3dProcessor processor in Reference3dTokens )
					if ( processor.ExternalSheet == oldSheet )
						processor.ExternalSheet = newSheet;
		}

		public override bool ContainsSheet3d( ExternalSheet externalSheet )
		{
			// Returns true as soon as any 3D token points at the given sheet.
			if ( Reference3dTokens.Count > 0 )
				foreach ( IToken3dProcessor processor in Reference3dTokens )
					if ( processor.ExternalSheet == externalSheet )
						return true;
			return false;
		}

		public override bool Is3d
		{
			get
			{
				// Any 3D reference token makes the formula 3D.
				return Reference3dTokens.Count > 0;
			}
		}

		public override void ConvertToAbsolute( CellReference.Cell baseCell )
		{
			throw new NotSupportedException();
		}
	}
}
