/*
 * Evaluates, copies and serializes the classic conditional-format rules: average, top/bottom N,
 * cell-value comparisons, text begins/ends/contains, blanks, errors, duplicate/unique, expression
 * and time-period rules. Construction seeds per-type defaults, and the Top10 setters keep value
 * slot 0 in step with rank, bottom and percent through UpdateTop10Value. IsMatchedInternal handles
 * one cell at a time: it dispatches on _ruleType, reads rule operands through
 * matchingData._splitableObj.GetValueInternal and the cell through RefreshCellValue, and clears
 * context._calcError on its failure paths. Export writes a cfRule element, ExportExtension writes
 * an x14 cfRule with a built formula for text rules, and ImportExtraData records an imported dxf
 * id. _bottom_aboveAverage and _rank_Or_stdDev are each shared by two public properties, so their
 * meaning depends on the rule type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using ValueType = GrapeCity.CalcEngine.ValueType;
using ConditionalObject = GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, GrapeCity.Spreadsheet.CfExecutedResult>.ConditionalObject;

#nullable restore

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// The base class of differential format condition rule which is stylish classic.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ClassicCfRule :
		BuiltInCfRule,
		IDxf
	{
		/// <summary>
		/// Names for the operator attribute. Export indexes this array by (int)Operator, so the
		/// entries must stay in the enum's numeric order. Slot 0 is null, and the text rules use
		/// the fixed slots 9 to 12.
		/// </summary>
		static string[] _operatorNames = {
			null,
			"between",
			"notBetween",
			"equal",
			"notEqual",
			"greaterThan",
			"lessThan",
			"greaterThanOrEqual",
			"lessThanOrEqual",
			"containsText",
			"notContains",
			"beginsWith",
			"endsWith"
		};

		/// <summary>
		/// Names for the timePeriod attribute. Export indexes this array by (int)_dateOperator, so
		/// the order must follow the TimePeriods values.
		/// </summary>
		static string[] _timePeriodNames = {
			"today",
			"yesterday",
			"last7Days",
			"thisWeek",
			"lastWeek",
			"lastMonth",
			"tomorrow",
			"nextWeek",
			"nextMonth",
			"thisMonth",
		};

		/// <summary>
		/// Constructs an instance of the ClassicCfRule class by its ClassicCfRuleType, and DifferentialFormat.
		/// </summary>
		/// <param name="ruleType">The rule type of this rule.</param>
		/// <param name="formatting">The DifferentialFormat of this rule.</param>
		public ClassicCfRule( ClassicCfRuleType ruleType, DifferentialFormat? formatting = null ) :
			base( (BaseFormatConditionType)ruleType, true )
		{
			// Null is allowed here. The Formatting getter creates a format on first access, while
			// ApplyFormat and Export skip a rule whose format was never created.
			this._formatting = formatting;

			// Seeds the per-type defaults only after the base constructor has set _ruleType,
			// because InitializeDefaults switches on it.
			this.InitializeDefaults( );
		}

		/// <summary>
		/// Used for rules built with an explicit stylish flag. No format is attached; it is created
		/// later through Formatting, IDxf.DxfId or ImportExtraData.
		/// </summary>
		internal ClassicCfRule( BaseFormatConditionType ruleType, bool stylish ) : base( ruleType, stylish )
		{
			this.InitializeDefaults( );
		}

		/// <summary>
		/// Copy constructor reached through CloneInternal. It does not call InitializeDefaults, so
		/// the values copied by the base constructor are not overwritten with defaults.
		/// </summary>
		internal ClassicCfRule( ClassicCfRule originRule, ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine, bool ignoreFormatting = false ) :
			base( originRule, targetConditionalObject, originEngine, targetEngine, ignoreFormatting )
		{
		}

		/// <summary>
		/// Only the Average, Top10 and CellIs rule types get defaults; every other type keeps the
		/// base state.
		/// </summary>
		private void InitializeDefaults( )
		{
			switch( this._ruleType )
			{
			case BaseFormatConditionType.Average:
				// The flag means "above" for Average. Slots 0 and 1 hold the average and the
				// standard deviation that IsMatchedInternal reads back by index 0 and 1.
				this._bottom_aboveAverage = true;
				this._value1 = CfValue.Average;
				this._value2 = CfValue.Stdev;
				break;
			case BaseFormatConditionType.Top10:
				// The default rank is 10. Because Bottom is still false, UpdateTop10Value stores
				// slot 0 with a LARGE type.
				this._rank_Or_stdDev = 10;
				this.UpdateTop10Value( );
				break;
			case BaseFormatConditionType.CellIs:
				this._operator = Operator.BeginsWith;
				break;
			}
		}

		/// <summary>
		/// Gets the DifferentialFormat object of this rule.
		/// </summary>
		public DifferentialFormat Formatting
		{
			get
			{
				// An id of int.MinValue marks a format with no dxf id. Export and ExportExtension
				// test for it before they write dxfId or a dxf element.
				if( this._formatting == null )
				{
					this._formatting = new DifferentialFormat( this.FormatConditions.DifferentialFormats, int.MinValue );
				}

				return this._formatting;
			}
		}

		/// <summary>
		/// Gets the ClassicCfRuleType of this rule.
		/// </summary>
		public ClassicCfRuleType RuleType
		{
			// This cast assumes ClassicCfRuleType and BaseFormatConditionType share numeric
			// values, as the public constructor assumes when it casts the other way.
			get { return (ClassicCfRuleType)this._ruleType; }
		}

		/// <summary>
		/// Gets or sets the operator of this rule.
		/// </summary>
		public Operator Operator
		{
			get { return this._operator; }
			set { this._operator = value; }
		}

		/// <summary>
		/// Gets or sets the TimePeriods of this rule.
		/// </summary>
		public TimePeriods DateOperator
		{
			get { return this._dateOperator; }
			set { this._dateOperator = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether get the trend of Top10 rule.
		/// </summary>
		public bool Bottom
		{
			// Reads the same field as AboveAverage, so on an Average rule this returns the above
			// flag.
			get { return this._bottom_aboveAverage; }
			set
			{
				// Writes only on Top10 rules and only on a real change, so slot 0 is rebuilt only
				// when its type has to change.
				if( this._ruleType == BaseFormatConditionType.Top10 && this._bottom_aboveAverage != value )
				{
					this._bottom_aboveAverage = value;
					this.UpdateTop10Value( );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether get the trend of Average rule.
		/// </summary>
		public bool AboveAverage
		{
			// The setter is ignored unless the rule type is Average, while the getter returns the
			// shared field for any type.
			get { return this._bottom_aboveAverage; }
			set
			{
				if( this._ruleType == BaseFormatConditionType.Average )
				{
					this._bottom_aboveAverage = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether get equals included flag of Average rule.
		/// </summary>
		public bool EqualsIncluded
		{
			// Only used when StdDev is 0: IsMatchedInternal then picks a strict or an inclusive
			// comparison, and Export writes equalAverage.
			get { return this._equalsIncluded; }
			set { this._equalsIncluded = value; }
		}

		/// <summary>
		/// Gets or sets the stdDev of Average rule.
		/// </summary>
		public int StdDev
		{
			// Shares _rank_Or_stdDev with Rank. Unlike Rank, this setter writes the field for any
			// rule type and does not rebuild slot 0.
			get { return this._rank_Or_stdDev; }
			set { this._rank_Or_stdDev = value; }
		}

		/// <summary>
		/// Gets or sets the rank of Top10 rule.
		/// </summary>
		public int Rank
		{
			get { return this._rank_Or_stdDev; }
			set
			{
				// Ignored for rule types other than Top10 and for an unchanged value, so slot 0 is
				// only rebuilt when the rank really changes.
				if( this._rank_Or_stdDev != value && this._ruleType == BaseFormatConditionType.Top10 )
				{
					this.SetTop10Rank( value );
				}
			}
		}

		/// <summary>
		/// Skips the rule-type check that Rank does, so the caller must make sure the rule is Top10
		/// before it rebuilds slot 0.
		/// </summary>
		internal void SetTop10Rank( int rank )
		{
			this._rank_Or_stdDev = rank;
			this.UpdateTop10Value( );
		}

		/// <summary>
		/// Rebuilds value slot 0 from the rank, choosing the value type from Bottom and IsPercent.
		/// For example, rank 10 with Bottom false and IsPercent true gives the numeric 10 with
		/// LargePercentType.
		/// </summary>
		private void UpdateTop10Value( )
		{
			CfValue value;

			if( this._bottom_aboveAverage )
			{
				value = CfValue.FromPrimitiveValue( this._rank_Or_stdDev, CfValueType.Numeric );
				// Bottom rules store the rank with a SMALL value type, top rules with LARGE (the percent
				// forms for percent rules): CfValue.GetCalcEngineExpression makes the boundary of them.
				value._type = this._isPercent ? CfValue.SmallPercentType : CfValue.SmallType;
				this.SetValue( 0, value );
			}
			else
			{
				value = CfValue.FromPrimitiveValue( this._rank_Or_stdDev, CfValueType.Numeric );
				value._type = this._isPercent ? CfValue.LargePercentType : CfValue.LargeType;
				this.SetValue( 0, value );
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether return that the rule is percent or not.
		/// </summary>
		public bool IsPercent
		{
			get { return _isPercent; }
			set
			{
				// The value type of slot 0 depends on this flag only for Top10 rules, so only
				// those rules are rebuilt here.
				if( this._isPercent != value )
				{
					this._isPercent = value;

					if( this._ruleType == BaseFormatConditionType.Top10 )
					{
						this.UpdateTop10Value( );
					}
				}
			}
		}

		/// <summary>
		/// Each case either returns its result or breaks to the shared check at the end, where a
		/// pending calculation error turns a match into false. The failure paths reset
		/// context._calcError to 0 so that an error raised while evaluating does not leak to the
		/// next evaluation.
		/// </summary>
		internal override bool IsMatchedInternal( ref MatchData matchingData )
		{
			var context = matchingData._evaluationContext;
			PrimitiveValue value1;
			Criteria criteria;

			switch( this._ruleType )
			{
			case BaseFormatConditionType.Average:
				{
					// Reads the average from slot 0. The standard deviation in slot 1 is only
					// evaluated when the multiplier is nonzero.
					matchingData.RefreshCellValue( );

					double avg = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 )._number;
					double stdDev;

					if( this._rank_Or_stdDev != 0 )
					{
						stdDev = matchingData._splitableObj.GetValueInternal( ref matchingData, 1 )._number;

						if( !this._bottom_aboveAverage )
						{
							// The deviation is negated for below-average rules, so the same sum
							// moves the bound below the average.
							stdDev = -stdDev;
						}
					}
					else
					{
						stdDev = 0;
					}

					// For example, with an average of 50, a deviation of 10 and StdDev 2, the
					// bound is 70 above the average (cells >= 70 match) and 30 below it (cells <=
					// 30 match). With StdDev 0 the bound is the average itself.
					double v = avg + stdDev * this._rank_Or_stdDev;

					// Only numeric cells can match. Text, empty, boolean and error cells fall
					// through to false.
					if( matchingData._cellValue._valueType == ValueType.Double )
					{
						if( this._rank_Or_stdDev != 0 )
						{
							if( !this._bottom_aboveAverage )
							{
								return matchingData._cellValue._number <= v;
							}
							else
							{
								return matchingData._cellValue._number >= v;
							}
						}
						else
						{
							// With no deviation the comparison is strict, unless EqualsIncluded
							// admits cells equal to the average.
							if( !this._bottom_aboveAverage )
							{
								if( !this._equalsIncluded )
								{
									return matchingData._cellValue._number < v;
								}
								else
								{
									return matchingData._cellValue._number <= v;
								}
							}
							else
							{
								if( !this._equalsIncluded )
								{
									return matchingData._cellValue._number > v;
								}
								else
								{
									return matchingData._cellValue._number >= v;
								}
							}
						}
					}

					return false;
				}
			case BaseFormatConditionType.Top10:
				{
					matchingData.RefreshCellValue( );

					if( matchingData._cellValue._valueType == ValueType.Double )
					{
						// A 100 percent rule matches every numeric cell without evaluating slot 0.
						if( this._isPercent && this._rank_Or_stdDev == 100 )
						{
							return true;
						}
						else
						{
							// Slot 0, built by UpdateTop10Value, evaluates to the threshold number
							// that the cell is compared against.
							PrimitiveValue rankValue = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 );

							// A NoValue error from the threshold is treated as a match, not as a
							// failure.
							if( rankValue._valueType == ValueType.Error &&
								rankValue._error == CalcError.NoValue )
							{
								return true;
							}
							else
							{
								double rank = rankValue._number;

								// Top rules keep cells at or above the threshold; bottom rules
								// keep cells at or below it.
								if( !this._bottom_aboveAverage )
								{
									return matchingData._cellValue._number >= rank;
								}
								else
								{
									return matchingData._cellValue._number <= rank;
								}
							}
						}
					}

					return false;
				}
			// The standalone text rule types share their helpers with the matching CellIs
			// operators below. The last argument of MatchesBeginsOrEndsWith selects the ends-with
			// form.
			case BaseFormatConditionType.BeginsWith:
				return MatchesBeginsOrEndsWith( ref matchingData, context, false );
			case BaseFormatConditionType.EndsWith:
				return MatchesBeginsOrEndsWith( ref matchingData, context, true );
			case BaseFormatConditionType.ContainsText:
				return MatchesContainsText( ref matchingData, context );
			case BaseFormatConditionType.DoesNotContainsText:
				return MatchesDoesNotContainText( ref matchingData, context );
			case BaseFormatConditionType.CellIs:
				{
					Operator @operator = this._operator;

					switch( @operator )
					{
					case Operator.ContainsText:
						return MatchesContainsText( ref matchingData, context );
					case Operator.DoesNotContainsText:
						return MatchesDoesNotContainText( ref matchingData, context );
					case Operator.BeginsWith:
						return MatchesBeginsOrEndsWith( ref matchingData, context, false );
					case Operator.EndsWith:
						return MatchesBeginsOrEndsWith( ref matchingData, context, true );
					case Operator.Between:
						matchingData.RefreshCellValue( );

						// The rule values are compared against the cell. With CompareTo's usual
						// sign convention, a positive product means the cell lies on the same side
						// of both bounds, which is outside. For bounds 10 and 20, a cell of 15
						// gives -1 times 1, so it stays, and a cell of 25 gives -1 times -1, so it
						// fails. The bounds may be in either order, and a cell equal to a bound
						// gives 0, which counts as inside.
						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) * matchingData._splitableObj.GetValueInternal( ref matchingData, 1 ).CompareTo( context, matchingData._cellValue ) > 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.NotBetween:
						matchingData.RefreshCellValue( );

						// The inverse of Between: a product of 0 or less, meaning inside or on a
						// bound, is rejected.
						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) * matchingData._splitableObj.GetValueInternal( ref matchingData, 1 ).CompareTo( context, matchingData._cellValue ) <= 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.Equal:
						matchingData.RefreshCellValue( );

						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) != 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.DoesNotEqual:
						matchingData.RefreshCellValue( );

						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) == 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.GreaterThan:
						matchingData.RefreshCellValue( );

						// The comparison reads rule value against cell, so each test is inverted.
						// Here, rule >= cell means the cell is not greater.
						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) >= 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.GreaterThanOrEqual:
						matchingData.RefreshCellValue( );

						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) > 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.LessThan:
						matchingData.RefreshCellValue( );

						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) <= 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					case Operator.LessThanOrEqual:
						matchingData.RefreshCellValue( );

						if( matchingData._splitableObj.GetValueInternal( ref matchingData, 0 ).CompareTo( context, matchingData._cellValue ) < 0 )
						{
							context._calcError = 0;
							return false;
						}

						break;
					// Operators not listed above never match.
					default:
						context._calcError = 0;
						return false;
					}

					// A comparison that passes falls through to the shared error check, so an
					// error raised by CompareTo still yields false.
					break;
				}
			case BaseFormatConditionType.ContainsBlank:
				matchingData.RefreshCellValue( );

				// The cell counts as blank when it is empty or a string that is whitespace only.
				// Any other value type, errors included, fails.
				switch( matchingData._cellValue._valueType )
				{
				case ValueType.Empty:
					break;
				case ValueType.String:
					if( !string.IsNullOrWhiteSpace( matchingData._cellValue._text ) )
					{
						context._calcError = 0;
						return false;
					}
					break;
				default:
					context._calcError = 0;
					return false;
				}

				break;
			case BaseFormatConditionType.ContainsNoBlank:
				matchingData.RefreshCellValue( );

				// This is the mirror of ContainsBlank. Numbers, booleans and errors all count as
				// not blank.
				switch( matchingData._cellValue._valueType )
				{
				case ValueType.Empty:
					context._calcError = 0;
					return false;
				case ValueType.String:
					if( string.IsNullOrWhiteSpace( matchingData._cellValue._text ) )
					{
						context._calcError = 0;
						return false;
					}
					break;
				default:
					break;
				}

				break;
			case BaseFormatConditionType.ContainsErrors:
				matchingData.RefreshCellValue( );

				// Returns directly, without the shared error check at the end.
				return matchingData._cellValue._valueType == ValueType.Error;
			case BaseFormatConditionType.ContainsNoErrors:
				matchingData.RefreshCellValue( );

				return matchingData._cellValue._valueType != ValueType.Error;
			case BaseFormatConditionType.DuplicateValues:
			case BaseFormatConditionType.UniqueValues:
				{
					// Counts how many cells across all references match this cell's value. As soon
					// as the count passes one, the answer is known: true for a duplicate rule and
					// false for a unique rule. The outcome depends on every cell in the
					// references, not just this one.
					this.ConditionalFormatting.ListenAllCellValueChanges( );
					matchingData.RefreshCellValue( );

					bool isDuplicateCheck = this._ruleType == BaseFormatConditionType.DuplicateValues;
					criteria = matchingData._criteria;
					var cellValue = matchingData._cellValue;

					bool isEmptyCriteria;

					if( cellValue._valueType == ValueType.String )
					{
						var text = cellValue._text;

						if( !( isEmptyCriteria = text.Length == 0 ) )
						{
							// TRUE or FALSE text returns at once, which is a match for a duplicate
							// rule and a miss for a unique rule, with no scan.
							if( string.Equals( text, BuiltInDatas.FALSE, StringComparison.OrdinalIgnoreCase ) )
							{
								return isDuplicateCheck;
							}
							else if( string.Equals( text, BuiltInDatas.TRUE, StringComparison.OrdinalIgnoreCase ) )
							{
								return isDuplicateCheck;
							}
							else
							{
								// The text is parsed as an equality criterion. isEmptyCriteria
								// records whether that criterion would also match empty cells,
								// because empty cells are counted by area below rather than read.
								criteria.Parse( context, text, Criteria.DefaultOperator.Equals );
								isEmptyCriteria = criteria.IsEmptyMatched( );
							}
						}
						else
						{
							// An empty string gets an Equal criterion and keeps isEmptyCriteria
							// true, so empty cells in the ranges count as matches.
							criteria.Operator = CriteriaOperatorType.Equal;
						}
					}
					else
					{
						if( matchingData._cellValue._valueType == ValueType.Empty )
						{
							// An empty cell is neither a duplicate nor a unique value.
							return false;
						}

						isEmptyCriteria = false;

						criteria.Operator = CriteriaOperatorType.Equal;
						// Non-text cells are matched by equality on their own value.
						cellValue.AssignValue( criteria.Value );
					}

					Value? value = null;

					ColumnDataJumper jumper = default( ColumnDataJumper );
					int matchedCount = 0;
					var references = matchingData.References;
					var targetWorksheet = matchingData.Worksheet;
					// Each reference is treated as a RangeReference. Empty stretches are counted
					// by arithmetic on their size, and populated columns are scanned block by
					// block.
					for( int referenceIndex = 0, referencesLen = references.Length; referenceIndex < referencesLen; referenceIndex++ )
					{
						var reference = (RangeReference)references[referenceIndex];
						int column = reference.Column;
						int columnLast = reference.Column2;

						var firstColumnData = jumper.Init( targetWorksheet,
							column, columnLast,
							reference.Row, reference.Row2,
							false, true );

						// A columnIndex of -1 means the range holds no column data at all.
						int columnIndex = firstColumnData == null ? -1 : firstColumnData.ColumnIndex;

						if( columnIndex == -1 || columnIndex > columnLast )
						{
							if( !isEmptyCriteria )
							{
								continue;
							}
							else if( ( matchedCount += reference.RowCount * reference.ColumnCount ) > 1 )
							{
								return isDuplicateCheck;
							}
						}
						else if( isEmptyCriteria && columnIndex != column )
						{
							// The columns before the first populated column are empty. For
							// example, with a reference over columns 2 to 5, the first data in
							// column 4 and 10 rows, this adds 20.
							if( ( matchedCount += ( reference.RowCount * ( columnIndex - column ) ) ) > 1 )
							{
								return isDuplicateCheck;
							}
						}

						// Walks the blocks of the current column and then steps to the next
						// populated column, until columnLast is reached.
						while( true )
						{
							if( jumper.MoveNextBlock( ) )
							{
								switch( jumper.DataType )
								{
								case ColumnData.DataType.Empty:

									// With an empty-matching criterion, the block's length is
									// added, and the scan continues only while the total is
									// exactly one.
									if( !isEmptyCriteria ||
										( matchedCount += jumper.Length ) == 1 )
									{
										continue;
									}
									else
									{
										// Every early return from inside a block first releases
										// the column's interned strings when the jumper used data
										// binding.
										if( jumper._isUsedDataBinding )
										{
											jumper.ColumnData.ReleaseInternedStrings( );
										}

										return isDuplicateCheck;
									}
								case ColumnData.DataType.Int32:
									{
										int[] int32s = jumper.GetInt32Array( );
										// Typed blocks are read straight from the backing array,
										// from ArrayIndex for Length elements. The second match
										// ends the scan.
										for( int end = jumper.ArrayIndex + jumper.Length, i = jumper.ArrayIndex; i < end; i++ )
										{
											if( criteria.IsMatched( int32s[ i ], context ) &&
												( matchedCount = ++matchedCount ) != 1 )
											{
												if( jumper._isUsedDataBinding )
												{
													jumper.ColumnData.ReleaseInternedStrings( );
												}

												return isDuplicateCheck;
											}
										}
									}

									continue;
								case ColumnData.DataType.Single:
									{
										float[] singles = jumper.GetFloatArray( );

										for( int end = jumper.ArrayIndex + jumper.Length, i = jumper.ArrayIndex; i < end; i++ )
										{
											if( criteria.IsMatched( singles[ i ], context ) &&
												( matchedCount = ++matchedCount ) != 1 )
											{
												if( jumper._isUsedDataBinding )
												{
													jumper.ColumnData.ReleaseInternedStrings( );
												}

												return isDuplicateCheck;
											}
										}
									}

									continue;
								case ColumnData.DataType.Double:
									{
										double[] doubles = jumper.GetDoubleArray( );

										for( int end = jumper.ArrayIndex + jumper.Length, i = jumper.ArrayIndex; i < end; i++ )
										{
											if( criteria.IsMatched( doubles[ i ], context ) &&
												( matchedCount = ++matchedCount ) != 1 )
											{
												if( jumper._isUsedDataBinding )
												{
													jumper.ColumnData.ReleaseInternedStrings( );
												}

												return isDuplicateCheck;
											}
										}
									}

									continue;
								case ColumnData.DataType.String:
									{
										var sharedStrTable = targetWorksheet._workbook._sharedStrings;
										var stringStorage = sharedStrTable._stringStorage;
										var richTextStorage = sharedStrTable._richTextStorage;

										int[] strIndices = jumper.GetInt32Array( );

										for( int end = jumper.ArrayIndex + jumper.Length, i = jumper.ArrayIndex; i < end; i++ )
										{
											string strValue;

											// String blocks hold indices into the shared string
											// table. A negative index i refers to rich text at ~i,
											// so -1 maps to 0 and -3 maps to 2.
											var index = strIndices[ i ];

											if( index < 0 )
											{
												var richText = richTextStorage.Get( ~index );
												strValue = richText.Text;
											}
											else
											{
												strValue = stringStorage.Get( index );
											}

											if( criteria.IsMatched( strValue, context ) &&
												( matchedCount = ++matchedCount ) != 1 )
											{
												if( jumper._isUsedDataBinding )
												{
													jumper.ColumnData.ReleaseInternedStrings( );
												}

												return isDuplicateCheck;
											}
										}
									}

									continue;
								case ColumnData.DataType.Boolean:
									// Boolean blocks are skipped unless the cell itself could
									// equal a boolean. Otherwise they fall to the cell-by-cell
									// handling below.
									if( matchingData._cellValue._valueType != ValueType.Empty &&
										matchingData._cellValue._valueType != ValueType.Boolean )
									{
										continue;
									}

									break;
								case ColumnData.DataType.Char:
									// Char blocks are likewise skipped unless the cell is text.
									// Block types not named in this switch also fall through to
									// the cell-by-cell handling.
									if( matchingData._cellValue._valueType != ValueType.Empty &&
										matchingData._cellValue._valueType != ValueType.String )
									{
										continue;
									}

									break;
								}

								#region General Handling

								// A single Value is allocated on first need and reused for every
								// row read. SetErrorDirect(0) clears any error that matching
								// raised, on both the return path and the normal path.
								value = value ?? new Value( );

								for( int row = jumper.RowIndex; row <= jumper.RowIndex2; row++ )
								{
									matchingData.GetCellValue( row, columnIndex, value );

									if( criteria.IsMatched( value, context ) &&
										( matchedCount = ++matchedCount ) != 1 )
									{
										context.SetErrorDirect( 0 );
										if( jumper._isUsedDataBinding )
										{
											jumper.ColumnData.ReleaseInternedStrings( );
										}

										return isDuplicateCheck;
									}
								}

								context.SetErrorDirect( 0 );
								#endregion

								continue;
							}

							// Runs once the current column has no more blocks.
							firstColumnData = jumper.MoveNextNonEmptyColumn( );

							if( columnIndex == columnLast )
							{
								break;
							}

							if( firstColumnData == null )
							{
								if( !isEmptyCriteria )
								{
									break;
								}
								else if( ( matchedCount += ( reference.RowCount * ( columnLast + 1 - columnIndex ) ) ) <= 1 )
								{
									break;
								}
								else
								{
									return isDuplicateCheck;
								}
							}

							int newColumnIndex = firstColumnData.ColumnIndex;

							if( newColumnIndex == -1 )
							{
								// A column index of -1 from the jumper is treated as one past the
								// range.
								newColumnIndex = ( columnLast + 1 );
							}

							if( isEmptyCriteria && newColumnIndex > columnIndex + 1 )
							{
								// Skipped columns between two populated ones count as empty. For
								// example, moving from column 2 to column 5 with 10 rows adds 30.
								if( ( matchedCount += ( reference.RowCount * ( newColumnIndex - columnIndex ) ) ) > 1 )
								{
									return isDuplicateCheck;
								}
							}

							columnIndex = newColumnIndex;
						}
					}

					// When the scan ends with no early return, there was at most one match. A
					// duplicate rule fails, and a unique rule passes only when its own value was
					// found once.
					return !isDuplicateCheck && matchedCount != 0;
				}
			case BaseFormatConditionType.Expression:
				{
					value1 = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 );

					// The expression in slot 0 is converted to a logical value. False or an error
					// means no match.
					if( !value1.GetLogical( context, true ) )
					{
						context._calcError = 0;
						return false;
					}

					break;
				}
			case BaseFormatConditionType.TimePeriod:
				{
					matchingData.RefreshCellValue( );

					bool isPeriodMatched = false;

					// Each period uses a shared matcher from DynamicFilter. SetCoreValue is called
					// with this worksheet just before IsMatched tests the cell's numeric value. A
					// period not listed leaves isPeriodMatched false.
					switch( this._dateOperator )
					{
					case TimePeriods.Last7Days:
						{
							var cascadeur = DynamicFilter.Last7DaysFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.LastMonth:
						{
							var cascadeur = DynamicFilter.LastMonthFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.LastWeek:
						{
							var cascadeur = DynamicFilter.LastWeekFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.NextMonth:
						{
							var cascadeur = DynamicFilter.NextMonthFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.NextWeek:
						{
							var cascadeur = DynamicFilter.NextWeekFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.ThisMonth:
						{
							var cascadeur = DynamicFilter.ThisMonthFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.ThisWeek:
						{
							var cascadeur = DynamicFilter.ThisWeekFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.Today:
						{
							var cascadeur = DynamicFilter.TodayFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.Tomorrow:
						{
							var cascadeur = DynamicFilter.TomorrowFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					case TimePeriods.Yesterday:
						{
							var cascadeur = DynamicFilter.YesterdayFilterCascadeur;
							cascadeur.Matcher.SetCoreValue( matchingData.Worksheet, 0d, null );
							isPeriodMatched = cascadeur.Matcher.IsMatched( matchingData.Worksheet, matchingData._cellValue.GetNumber( context, true ) );
							break;
						}
					}

					if( !isPeriodMatched )
					{
						context._calcError = 0;
						return false;
					}

					break;
				}
			// Rule types with no case here never match.
			default:
				context._calcError = 0;
				return false;
			}

			// Shared exit for cases that break: an error raised during evaluation cancels the
			// match and is cleared.
			if( context._calcError != 0 )
			{
				context._calcError = 0;
				return false;
			}

			return true;
		}

		/// <summary>
		/// An empty rule value matches every cell, and a rule value that is not text matches none.
		/// The cell is turned into text with ToString, and booleans become "true" or "false".
		/// </summary>
		private static bool MatchesBeginsOrEndsWith( ref MatchData matchingData, SpreadEvaluationContext context, bool endsWith )
		{
			PrimitiveValue value1 = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 );

			if( value1._valueType == ValueType.Empty )
			{
				return true;
			}
			else if( value1._valueType != ValueType.String )
			{
				return false;
			}

			matchingData.RefreshCellValue( );

			string text;

			switch( matchingData._cellValue._valueType )
			{
			case ValueType.String:
				text = matchingData._cellValue._text;
				break;
			case ValueType.Double:
				text = matchingData._cellValue._number.ToString( );
				break;
			case ValueType.DateTime:
				text = matchingData._cellValue._date.ToString( );
				break;
			case ValueType.TimeSpan:
				text = matchingData._cellValue._timeSpan.ToString( );
				break;
			case ValueType.Boolean:
				text = matchingData._cellValue._boolean ? "true" : "false";
				break;
			case ValueType.Empty:
				// An empty cell matches only when the rule text is null or empty.
				if( string.IsNullOrEmpty( value1._text ) )
				{
					return true;
				}
				return false;
			default:
				return false;
			}

			var criteria = Criteria.Default;
			string pattern = Wildcard.EscapeWilcard( value1._text );

			// The rule text becomes a wildcard pattern with * appended for begins-with or
			// prepended for ends-with. For example, "ab" becomes "ab*" or "*ab", and the cell text
			// is then matched with equality.
			criteria.Parse( context, endsWith ? "*" + pattern : pattern + "*", Criteria.DefaultOperator.Equals );
			return criteria.IsMatched( text, context );
		}

		/// <summary>
		/// Unlike begins/ends-with, this reads the cell first and formats numbers, dates and time
		/// spans with GetText in the evaluation context.
		/// </summary>
		private static bool MatchesContainsText( ref MatchData matchingData, SpreadEvaluationContext context )
		{
			matchingData.RefreshCellValue( );

			PrimitiveValue value1 = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 );

			switch( value1._valueType )
			{
			case ValueType.Empty:
				// An empty rule value matches any cell that is not empty, and an error rule value
				// matches nothing.
				if( matchingData._cellValue._valueType == ValueType.Empty )
				{
					return false;
				}
				return true;
			case ValueType.Error:
				return false;
			}

			string valueText;

			switch( matchingData._cellValue._valueType )
			{
			case ValueType.String:
				valueText = matchingData._cellValue._text;

				// An empty string cell never contains the text.
				if( string.IsNullOrEmpty( valueText ) )
				{
					return false;
				}
				break;
			case ValueType.Double:
			case ValueType.DateTime:
			case ValueType.TimeSpan:
				valueText = matchingData._cellValue.GetText( matchingData.EvaluationContext, true );
				break;
			case ValueType.Boolean:
				valueText = matchingData._cellValue._boolean ? "true" : "false";
				break;
			default:
				return false;
			}

			var criteria = Criteria.Default;

			// The contains pattern is built from the rule value's text and matched as equality
			// against the cell text.
			criteria.Parse( context, Criteria.BuildContainsWildcard( value1.GetText( matchingData.EvaluationContext, true ) ), Criteria.DefaultOperator.Equals );
			return criteria.IsMatched( valueText, context );
		}

		/// <summary>
		/// The mirror of MatchesContainsText: an empty rule value matches only empty cells, and an
		/// error rule value or a cell of another type counts as not containing the text.
		/// </summary>
		private static bool MatchesDoesNotContainText( ref MatchData matchingData, SpreadEvaluationContext context )
		{
			matchingData.RefreshCellValue( );

			PrimitiveValue value1 = matchingData._splitableObj.GetValueInternal( ref matchingData, 0 );

			switch( value1._valueType )
			{
			case ValueType.Empty:
				if( matchingData._cellValue._valueType == ValueType.Empty )
				{
					return true;
				}
				return false;
			case ValueType.Error:
				return true;
			}

			string valueText;

			switch( matchingData._cellValue._valueType )
			{
			case ValueType.String:
				valueText = matchingData._cellValue._text;
				break;
			case ValueType.Double:
			case ValueType.DateTime:
			case ValueType.TimeSpan:
				valueText = matchingData._cellValue.GetText( matchingData.EvaluationContext, true );
				break;
			case ValueType.Boolean:
				valueText = matchingData._cellValue._boolean ? "true" : "false";
				break;
			default:
				return true;
			}

			var criteria = Criteria.Default;

			// The "<>" prefix negates the contains pattern inside the criterion. Empty strings are
			// not special-cased here.
			criteria.Parse( context, "<>" + Criteria.BuildContainsWildcard( value1.GetText( matchingData.EvaluationContext, true ) ), Criteria.DefaultOperator.Equals );
			return criteria.IsMatched( valueText, context );
		}

		protected internal override void ApplyFormat( ref MatchData matchData, ref StyleFormat result )
		{
			// Only a format already created is applied. The Formatting getter is avoided so that
			// evaluation does not create one.
			if( this._formatting != null )
			{
				Styles.Composite( ref result, this._formatting, BorderSides.Default, true );
				// The format's border sides are stored in ExtraDataInt32 on the match data after
				// compositing.
				matchData.ExtraDataInt32 = (int)this._formatting.GetBorderSides( );
			}
		}

		protected internal override CfRule Clone( ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine )
		{
			// A normal clone keeps the formatting; ignoreFormatting is passed through to the base
			// copy constructor.
			return this.CloneInternal( targetConditionalObject, originEngine, targetEngine, false );
		}

		/// <summary>
		/// Virtual, so a subclass can return its own type while Clone stays the same.
		/// </summary>
		internal virtual CfRule CloneInternal( ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine, bool ignoreFormatting )
		{
			return new ClassicCfRule( this, targetConditionalObject, originEngine, targetEngine, ignoreFormatting );
		}

		internal sealed override bool CanExportDirectly( )
		{
			// Returns false only for text rules, direct or through CellIs text operators, whose
			// first value is an expression. Every other case returns true, including
			// ContainsErrors and DuplicateValues.
			switch( this._ruleType )
			{
			case BaseFormatConditionType.BeginsWith:
			case BaseFormatConditionType.ContainsText:
			case BaseFormatConditionType.EndsWith:
			case BaseFormatConditionType.DoesNotContainsText:
				return this._value1._expression == null;
			case BaseFormatConditionType.CellIs:
				switch( this._operator )
				{
				case Operator.ContainsText:
				case Operator.DoesNotContainsText:
				case Operator.BeginsWith:
				case Operator.EndsWith:
					return this._value1._expression == null;
				}
				break;
			case BaseFormatConditionType.ContainsErrors:
			case BaseFormatConditionType.DuplicateValues:
				break;
			default:
				return true;
			}

			return true;
		}

		/// <summary>
		/// Writes the attributes in a fixed order: dxfId when one is assigned, priority,
		/// stopIfTrue, id, then the type and rule-specific attributes. Formula child elements come
		/// last. writeValueFormula is cleared for rules that carry their condition in attributes or
		/// in a generated formula.
		/// </summary>
		internal sealed override void Export( System.Xml.XmlWriter writer, ExportContext exportContext, IExtensibleObject<Worksheet>? extensionProvider, string id = null )
		{
			writer.WriteStartElement( "cfRule" );

			if( this._formatting != null && this._formatting._dxfId != int.MinValue )
			{
				writer.WriteAttributeString( "dxfId", this._formatting._dxfId.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
			}

			writer.WriteAttributeString( "priority", this._priority.ToString( SpreadsheetHelper.InvariantCultureInfo ) );

			if( this._stopIfTrue )
			{
				writer.WriteAttributeString( "stopIfTrue", "1" );
			}

			if( id != null )
			{
				writer.WriteAttributeString( "id", id );
			}

			bool writeValueFormula = true;
			bool isBetween = false;

			switch( this._ruleType )
			{
			case BaseFormatConditionType.BeginsWith:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 1 ] );
				// Standalone text rules write a fixed operator from _operatorNames; slot 11 is
				// "beginsWith". The literal text goes into the text attribute when there is a
				// primitive value.
				writer.WriteAttributeString( "operator", _operatorNames[ 11 ] );
				if( this._value1._primitiveValue != null )
				{
					writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
				}
				break;
			case BaseFormatConditionType.EndsWith:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 8 ] );
				writer.WriteAttributeString( "operator", _operatorNames[ 12 ] );
				if( this._value1._primitiveValue != null )
				{
					writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
				}
				break;
			case BaseFormatConditionType.ContainsText:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 6 ] );
				writer.WriteAttributeString( "operator", _operatorNames[ 9 ] );
				if( this._value1._primitiveValue != null )
				{
					writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
				}
				break;
			case BaseFormatConditionType.DoesNotContainsText:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 12 ] );
				writer.WriteAttributeString( "operator", _operatorNames[ 10 ] );
				if( this._value1._primitiveValue != null )
				{
					writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
				}
				break;
			case BaseFormatConditionType.CellIs:
				switch( this._operator )
				{
				case Operator.BeginsWith:
					// CellIs text operators write only the type here. Their operator attribute
					// comes from the shared write after the switch, because isBetween stays false.
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 1 ] );
					if( this._value1._primitiveValue != null )
					{
						writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
					}
					break;
				case Operator.EndsWith:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 8 ] );
					if( this._value1._primitiveValue != null )
					{
						writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
					}
					break;
				case Operator.ContainsText:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 6 ] );
					if( this._value1._primitiveValue != null )
					{
						writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
					}
					break;
				case Operator.DoesNotContainsText:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 12 ] );
					if( this._value1._primitiveValue != null )
					{
						writer.WriteAttributeString( "text", this._value1._primitiveValue._text );
					}
					break;
				case Operator.Between:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 4 ] );
					// Between and NotBetween write their operator now and set isBetween, which
					// skips the shared operator write and later emits two formulas.
					writer.WriteAttributeString( "operator", _operatorNames[ 1 ] );
					isBetween = true;
					break;
				case Operator.NotBetween:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 4 ] );
					writer.WriteAttributeString( "operator", _operatorNames[ 2 ] );
					isBetween = true;
					break;
				default:
					writer.WriteAttributeString( "type", CF_RULE_TYPES[ 4 ] );
					break;
				}

				if( !isBetween )
				{
					// Every other CellIs operator takes its name by its integer value, relying on
					// the order of _operatorNames.
					writer.WriteAttributeString( "operator", _operatorNames[ (int)this._operator ] );
				}
				break;
			case BaseFormatConditionType.Average:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 0 ] );

				// aboveAverage is written only when it is false, and equalAverage only with a zero
				// deviation, matching how IsMatchedInternal uses these fields.
				if( !this._bottom_aboveAverage )
				{
					writer.WriteAttributeString( "aboveAverage", "0" );
				}

				if( this._equalsIncluded && this._rank_Or_stdDev == 0 )
				{
					writer.WriteAttributeString( "equalAverage", "1" );
				}

				if( this._rank_Or_stdDev != 0 )
				{
					writer.WriteAttributeString( "stdDev", this._rank_Or_stdDev.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
				}

				writeValueFormula = false;
				break;
			case BaseFormatConditionType.TimePeriod:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 10 ] );
				writer.WriteAttributeString( "timePeriod", _timePeriodNames[ (int)this._dateOperator ] );
				// The formula is built from null text, anchored at the formula engine's context
				// row and column.
				writer.WriteElementString( "formula", this.GetBackwardCompatibleFormula( null, exportContext._formulaEngine.ContextRow, exportContext._formulaEngine.ContextColumn ) );
				writeValueFormula = false;
				break;
			case BaseFormatConditionType.Top10:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 13 ] );

				if( this._bottom_aboveAverage )
				{
					writer.WriteAttributeString( "bottom", "1" );
				}

				if( this._isPercent )
				{
					writer.WriteAttributeString( "percent", "1" );
				}

				// rank is always written, while bottom and percent appear only when they are set.
				writer.WriteAttributeString( "rank", this._rank_Or_stdDev.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
				writeValueFormula = false;
				break;
			case BaseFormatConditionType.ContainsBlank:
			case BaseFormatConditionType.ContainsNoBlank:
			case BaseFormatConditionType.ContainsErrors:
			case BaseFormatConditionType.ContainsNoErrors:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ (int)this._ruleType ] );
				writer.WriteElementString( "formula", this.GetBackwardCompatibleFormula( null, exportContext._formulaEngine.ContextRow, exportContext._formulaEngine.ContextColumn ) );
				writeValueFormula = false;
				break;
			case BaseFormatConditionType.DuplicateValues:
			case BaseFormatConditionType.UniqueValues:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ (int)this._ruleType ] );
				writeValueFormula = false;
				break;
			default:
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ (int)this._ruleType ] );
				break;
			}

			if( isBetween )
			{
				// Each bound is written as the unparsed expression, an invariant-culture number,
				// or text converted through GetBackwardCompatibleFormula.
				if( this._value1._expression != null )
				{
					writer.WriteElementString( "formula", exportContext._formulaEngine.Unparse( this._value1._expression ) );
				}
				else if( this._value1._primitiveValue != null )
				{
					if( this._value1._primitiveValue._valueType == ValueType.Double )
					{
						writer.WriteElementString( "formula", this._value1._primitiveValue._number.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
					}
					else
					{
						writer.WriteElementString( "formula", this.GetBackwardCompatibleFormula( this._value1._primitiveValue._text, exportContext._formulaEngine.ContextRow, exportContext._formulaEngine.ContextColumn ) );
					}
				}

				if( this._value2._expression != null )
				{
					writer.WriteElementString( "formula", exportContext._formulaEngine.Unparse( this._value2._expression ) );
				}
				else if( this._value2._primitiveValue != null )
				{
					if( this._value2._primitiveValue._valueType == ValueType.Double )
					{
						writer.WriteElementString( "formula", this._value2._primitiveValue._number.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
					}
					else
					{
						writer.WriteElementString( "formula", this.GetBackwardCompatibleFormula( this._value2._primitiveValue._text, exportContext._formulaEngine.ContextRow, exportContext._formulaEngine.ContextColumn ) );
					}
				}
			}
			else if( writeValueFormula )
			{
				// A single value formula is written; dates and time spans use the invariant
				// culture so the output does not depend on the current locale.
				if( this._value1._expression != null )
				{
					writer.WriteElementString( "formula", exportContext._formulaEngine.Unparse( this._value1._expression ) );
				}
				else if( this._value1._primitiveValue != null )
				{
					if( this._value1._primitiveValue._valueType == ValueType.Double )
					{
						writer.WriteElementString( "formula", this._value1._primitiveValue._number.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
					}
					else if( this._value1._primitiveValue._valueType == ValueType.DateTime )
					{
						writer.WriteElementString( "formula", this._value1._primitiveValue._date.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
					}
					else if( this._value1._primitiveValue._valueType == ValueType.TimeSpan )
					{
						writer.WriteElementString( "formula", Convert.ToString( this._value1._primitiveValue._timeSpan, SpreadsheetHelper.InvariantCultureInfo ) );
					}
					else
					{
						writer.WriteElementString( "formula", this.GetBackwardCompatibleFormula( this._value1._primitiveValue._text, exportContext._formulaEngine.ContextRow, exportContext._formulaEngine.ContextColumn ) );
					}
				}
			}

			writer.WriteEndElement( );
		}

		/// <summary>
		/// Builds the x14 form of a text rule. The formula is written in a pooled StringBuilder,
		/// anchored at the top-left cell of the rule's references, and the unparsed value
		/// expression is written as a second formula.
		/// </summary>
		internal override void ExportExtension( System.Xml.XmlWriter writer, ExportContext exportContext, Guid id )
		{
			string valueFormulaStr = null;
			var formulaBuilder = GrapeCity.StringBuilderCache.Acquire(64);

			ArrayHelper.FindTopLeft(this._conditionalObj._refs, out int row, out int column);

			writer.WriteStartElement( "x14", "cfRule", null );

			writer.WriteAttributeString( "id", OpenXmlHelper.ToString( id, false ) );

			BaseFormatConditionType textRuleType = this._ruleType;

			// CellIs text operators are mapped to the equivalent text rule type so that both forms
			// share one formula builder.
			if( textRuleType == BaseFormatConditionType.CellIs )
			{
				switch( this._operator )
				{
				case Operator.ContainsText:
					textRuleType = BaseFormatConditionType.ContainsText;
					break;
				case Operator.DoesNotContainsText:
					textRuleType = BaseFormatConditionType.DoesNotContainsText;
					break;
				case Operator.BeginsWith:
					textRuleType = BaseFormatConditionType.BeginsWith;
					break;
				case Operator.EndsWith:
					textRuleType = BaseFormatConditionType.EndsWith;
					break;
				}
			}

			switch( textRuleType )
			{
			case BaseFormatConditionType.BeginsWith:
			case BaseFormatConditionType.EndsWith:
				{
					// LEFT($A23,LEN(A$18))=A$18
					// RIGHT($A23,LEN(A$18))=A$18

					bool isBeginsWith = textRuleType == BaseFormatConditionType.BeginsWith;

					writer.WriteAttributeString( "operator", isBeginsWith ? _operatorNames[ 11 ] : _operatorNames[ 12 ] );
					writer.WriteAttributeString( "type", isBeginsWith ? CF_RULE_TYPES[ 1 ] : CF_RULE_TYPES[ 8 ] );

					// Produces LEFT(<anchor>,LEN(<value>))=<value>, or RIGHT for ends-with, where
					// <value> is the unparsed first expression and is reused as the second
					// formula.
					formulaBuilder.Append( isBeginsWith ? "LEFT(" : "RIGHT(" );
					FormulaEngine.UnparseA1Reference( row, column, formulaBuilder );
					formulaBuilder.Append( ",LEN(" );
					formulaBuilder.Append( valueFormulaStr = exportContext._formulaEngine.Unparse(this._value1._expression) );
					formulaBuilder.Append( "))=" );
					formulaBuilder.Append( valueFormulaStr );
					break;
				}
			case BaseFormatConditionType.ContainsText:
				writer.WriteAttributeString( "operator", _operatorNames[ 9 ] );
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 6 ] );
				// Produces NOT(ISERROR(SEARCH(<value>,<anchor>))), so a found position means a
				// match.
				formulaBuilder.Append( "NOT(ISERROR(SEARCH(" );
				formulaBuilder.Append( valueFormulaStr = exportContext._formulaEngine.Unparse( _value1._expression ) );
				formulaBuilder.Append( ',' );
				FormulaEngine.UnparseA1Reference( row, column, formulaBuilder );
				formulaBuilder.Append( ")))" );
				break;
			case BaseFormatConditionType.DoesNotContainsText:

				// ISERROR(SEARCH(" ", $A42))

				writer.WriteAttributeString( "operator", _operatorNames[ 10 ] );
				writer.WriteAttributeString( "type", CF_RULE_TYPES[ 12 ] );
				formulaBuilder.Append( "ISERROR(SEARCH(" );
				formulaBuilder.Append( valueFormulaStr = exportContext._formulaEngine.Unparse( _value1._expression ) );
				formulaBuilder.Append( ',' );
				FormulaEngine.UnparseA1Reference( row, column, formulaBuilder );
				formulaBuilder.Append( "))" );
				break;
			}

			writer.WriteAttributeString( "priority", this._priority.ToString( SpreadsheetHelper.InvariantCultureInfo ) );

			// stopIfTrue is written only for rules that CanExportDirectly rejects.
			if (this._stopIfTrue && !CanExportDirectly( ) )
			{
				writer.WriteAttributeString( "stopIfTrue", "1" );
			}

			// Export formula content.
			writer.WriteStartElement("xm", "f", null);
			// GetStringAndRelease returns the builder to the cache, so the builder must not be
			// used after this line.
			writer.WriteString(GrapeCity.StringBuilderCache.GetStringAndRelease(formulaBuilder));
			writer.WriteEndElement();

			writer.WriteStartElement( "xm", "f", null );
			writer.WriteString( valueFormulaStr );
			writer.WriteEndElement( );

			// The dxf element is always written; it is filled only when the format has an assigned
			// id.
			writer.WriteStartElement( "x14", "dxf", null );

			if( this._formatting != null && this._formatting._dxfId != int.MinValue )
			{
				StylesWriter.WriteDxf( writer, this.FormatConditions._worksheet._workbook._styles._workbookStyleStorage, this.FormatConditions._worksheet._workbook._styles._workbookStyleStorage._differentialFormats, exportContext, this._formatting._dxfId );
			}

			writer.WriteEndElement( );

			// End of cfRule.
			writer.WriteEndElement( );
		}

		internal override void ImportExtraData( System.Xml.XmlReader reader, ImportContext context )
		{
			// int.MinValue means no dxf was read, in which case the rule keeps its current format.
			int dxfId = OpenXmlHelper.ReadDxf( reader, context, context.DifferentialFormats );

			if( dxfId != int.MinValue )
			{
				ref int[] dxfIdMapper = ref context.DifferentialFormatIDMapper;

				// Add dxf ID mapping.

				int mapperLength;

				if( ( mapperLength = context.DxfIDMapperLength ) == dxfIdMapper.Length )
				{
					// When the mapper is full, its capacity doubles, with a minimum of 1. For
					// example, length 0 grows to 1 and length 4 grows to 8.
					Array.Resize( ref dxfIdMapper, Math.Max( 1, mapperLength << 1 ) );
				}

				dxfIdMapper[ mapperLength ] = dxfId;

				context.DxfIDMapperLength++;

				// The reversed-colors tracker is set up only when styles are not flattened and the
				// imported id is outside the tracked range.
				if( !context.Workbook._styles.IsFlattenStyles && dxfId >= context.DxfIDReversedArrayLength )
				{
					context.EnsureReversedColorsDxfTracker( );
				}

				// The new format stores the mapper slot index, not the raw dxf id; the slot holds
				// the raw id.
				this._formatting = new DifferentialFormat( context.DifferentialFormats, int.MinValue ) { _dxfId = mapperLength };
			}
		}

		int IDxf.DxfId
		{
			get
			{
				var differentialFormat = this._formatting;

				// Reports int.MinValue when no format exists, the same marker used for an
				// unassigned id.
				return differentialFormat == null ? int.MinValue : differentialFormat._dxfId;
			}
			set
			{
				var differentialFormat = this._formatting;

				if( differentialFormat == null )
				{
					// Setting an id on a rule with no format creates one with that id; otherwise
					// the id is forwarded to the existing format.
					this._formatting = new DifferentialFormat( this.FormatConditions.DifferentialFormats, value );
				}
				else
				{
					((IDxf)differentialFormat).DxfId = value;
				}
			}
		}

		Worksheet IDxf.Worksheet
		{
			get
			{
				// The worksheet comes from the owning conditional object, not from
				// FormatConditions.
				return this._conditionalObj.GetWorksheet( );
			}
		}
	}
}
