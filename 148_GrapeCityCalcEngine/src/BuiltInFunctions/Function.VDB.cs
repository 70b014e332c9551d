/*
 * Variable declining balance depreciation. Arguments are cost, salvage, an integer life, start and
 * end periods, an optional factor that defaults to 2, and an optional flag that defaults to false.
 * Negative inputs, a life of 0 or less, or an end before the start give #NUM. get_vdb either sums
 * per-period ScGetGDA amounts with the first and last periods weighted by their fractions, or uses
 * ScInterVDB, which moves to straight-line once that amount exceeds the declining amount.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class VdbFunctionExpression : MultiArgumentsFunctionExpression {
		public VdbFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, int startIndex, ref CellValue result, bool rebuild ) {
			var cost = context.Values[startIndex].GetNumber( context, true );
			var salvage = context.Values[startIndex + 1].GetNumber( context, true );
			var life = context.CastToInt( context.Values[startIndex + 2].GetNumber( context, true ) );
			var start = context.Values[startIndex + 3].GetNumber( context, true );
			var end = context.Values[startIndex + 4].GetNumber( context, true );
			double factor = 2.0;
			bool flag = false;
			if( this.ExpressionCount > 5 ) {
				factor = context.Values[startIndex + 5].GetNumber( context, true );
				if( this.ExpressionCount > 6 ) {
					flag = context.Values[startIndex + 6].GetLogical( context, true );
				}
			}
			if( ( cost < 0 ) || ( salvage < 0 ) || ( life <= 0.0 ) || ( start < 0 ) || ( end < 0 ) || ( end < start ) ) {
				context.Error = CalcError.Number;
			} else if( context.Error == CalcError.None ) {
				double n;
				// When cost is below salvage over period 0 to 1, the result is cost − salvage, a
				// negative amount.
				if( ( cost < salvage ) && ( start == 0.0 ) && ( end == 1.0 ) ) {
					n = cost - salvage;
				} else {
					n = get_vdb( cost, salvage, life, start, end, factor, flag );
				}
				result.SetValue( context , n );
			}
		}
		
		/// <summary>
		/// Periods are widened to whole numbers by flooring the start and ceiling the end; the
		/// partial periods are weighted back inside the loop.
		/// </summary>
		private double get_vdb(double cost, double salvage, double life, double start_period, double end_period, double factor, bool flag) {
			double ret;
			double start_int = Math.Floor(start_period);
			double end_int = Math.Ceiling(end_period);
			int i, start, end;
			start = (int)start_int;
			end = (int)end_int;
			ret = 0.0;
			if ( flag ) {   /* use ScGetGDA() for calculation */
				for ( i = start + 1; i <= end; i++ ) {
					double tmp;
					tmp = ScGetGDA(cost, salvage, life, i, factor);
					/* first and last period? */
					if ( i == start + 1 ) {
						// Example: start 0.5 and end 2.5 give weights of 0.5 for i = 1, 1 for i =
						// 2, and 2.5 + 1 − 3 = 0.5 for i = 3.
						tmp *= Math.Min(end_period, start_int + 1.0) - start_period;
					} else if ( i == end ) {
						tmp *= (end_period + 1.0) - end_int;
					}

					ret += tmp;
				}
			} else {        /* use ScInterVDB() for calculation */
				double intEnd = life;

				// A fractional start at or beyond half the life, with a factor above 1, shifts the
				// window back so that it starts at life/2, with the end moved by the same amount
				// and intEnd raised by one.
				if (start_period != Math.Floor(start_period) && factor > 1
					&& (start_period >= life / 2)) {
					double @fixed = start_period - life / 2;
					start_period = life / 2;
					end_period -= @fixed;
					intEnd += 1;
				}

				// Depreciation up to the start is taken off cost first; the window is then
				// depreciated over the remaining life − start periods.
				cost -= ScInterVDB(cost, salvage, life, intEnd, start_period, factor);
				ret = ScInterVDB(cost, salvage, life, life - start_period,
					end_period - start_period, factor);
			}
			return ret;
		}

		internal double ScGetGDA( double fWert, double fRest, double fDauer, double fPeriode, double fFaktor ) {
			double fAlterWert, fNeuerWert;
			// The rate is factor/life; for example, factor 2 and life 10 give 0.2, so period 1 is
			// cost − 0.8·cost. A rate of 1 or more puts all the value in period 1.
			double fAbschreibung = fFaktor / fDauer;
			if( fAbschreibung >= 1.0 ) {
				fAbschreibung = 1.0;
				if( fPeriode == 1.0 ) fAlterWert = fWert;
				else fAlterWert = 0.0;
			} else {
				fAlterWert = fWert * Math.Pow( 1.0 - fAbschreibung, fPeriode - 1.0 );
			}
			fNeuerWert = fWert * Math.Pow( 1.0 - fAbschreibung, fPeriode );
			double fRet;
			if( fNeuerWert < fRest )
				fRet = fAlterWert - fRest;
			else
				fRet = fAlterWert - fNeuerWert;

			// A new value below salvage caps the amount at what is left above salvage; a negative
			// amount is clamped to 0.
			if( fRet < 0.0 ) fRet = 0.0;

			return fRet;
		}

		internal double ScInterVDB( double cost, double salvage, double life, double life1, double period, double factor ) {
			double vdb = 0.0;
			double vdbsyd, vdblin, term;
			double intEnd = Math.Ceiling( period );
			int end = (int)intEnd;

			vdbsyd = cost - salvage;
			bool flag = false;
			vdblin = 0.0;
			for( int i = 1; i <= end; i++ ) {
				if( !flag ) {
					double tmp;
					tmp = ScGetGDA( cost, salvage, life, i, factor );
					// The straight-line amount is the remaining depreciable value divided by the
					// periods left. Once it exceeds the declining amount, flag is set and that
					// amount is reused for every later period.
					vdblin = vdbsyd / ( life1 - ( i - 1 ) );
					if( vdblin > tmp ) {
						term = vdblin;
						flag = true;
					} else {
						term = tmp;
						vdbsyd -= tmp;
					}
				} else {
					term = vdblin;
				}
				// The last period is weighted by its fraction: period 2.5 gives 2.5 + 1 − 3 = 0.5.
				if( i == end )
					term *= period + 1.0 - intEnd;
				vdb += term;
			}
			return vdb;
		}
		internal override int GetAutoFormatting( ICalcWorksheet worksheet, int row, int column, out bool isFromCell ) {
			isFromCell = false;
			return 8;
		}
	}
}
