/*
 * A vertical lookup built on the vector lookup base. The precedent hooks narrow the dependency
 * recorded for the table to the columns that the column index actually reads. For argument index
 * 2, the last node it recorded is flagged AffectToDependencies. ProcessPrecedents adjusts the
 * table's last node and then always hands over to the base implementation.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class VLookupFunctionExpression : VertorLookupFunctionExpression {
		public VLookupFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override bool FindVertical( int rowCount, int columnCount ) {
			return true;
		}

		private protected override void ProcessArgumentPrecedents( EvaluationContext context, int argIndex, Value argumentResult, int fromIndex, int toIndexExclusive ) {
			// Applies only when argument index 2 recorded at least one node.
			if( argIndex == 2 && fromIndex < toIndexExclusive ) {
				context.PrecedentNodes[toIndexExclusive - 1].Flags |= PrecedentFlags.AffectToDependencies;
			}
		}

		private protected override unsafe void ProcessPrecedents( EvaluationContext context, int startIndex, int exprCount, int* precedentLengths ) {
			var table_arraymap = context.GetValue( startIndex + 1 );
			// precedentLengths holds running end offsets, so the node just before
			// precedentLengths[1] is the table's last node, and equal offsets mean no node was
			// recorded.
			var table_precedentIdx = precedentLengths[0];
			var idx_precedentIdx = precedentLengths[1];

			// 依存関係が得られていなければスキップ
			if( idx_precedentIdx != -1 && table_precedentIdx != idx_precedentIdx ) {
				int idx_precedentLastIdx = idx_precedentIdx - 1;
				ref var idx_precedent = ref context.PrecedentNodes[idx_precedentLastIdx];

				// Only a node spanning more than one column is narrowed, so tbl_columnCount is at
				// least 1 below.
				if( idx_precedent.Column != idx_precedent.Column2 ) {
					switch( table_arraymap.ValueType ) {
					case ValueType.Reference:
					case ValueType.AdjustableReference: {
							var idx_value = context.GetValue( startIndex + 2 );
							if( TryGetIndexNumber( context, idx_value, false, out var index ) ) {
								int tbl_columnCount = idx_precedent.Column2 - idx_precedent.Column;
								// tbl_columnCount is Column2 − Column, so a table spanning 4
								// columns allows index 0 to 3.
								if( index >= 0 && index <= tbl_columnCount ) {
									switch( index ) {
									case 0:
										if( tbl_columnCount == 0 ) {
											;
										} else if( ( idx_precedent.Flags & ( PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell ) ) != 0 ) {
											// Nodes flagged Adjustable or AnchorCell are not
											// changed in place; the original is marked
											// ReferenceOnly and a narrowed copy is added instead.
											idx_precedent.Flags |= PrecedentFlags.ReferenceOnly;
											idx_precedentIdx = context.AddPrecedentNode();
											context.PrecedentNodes[idx_precedentIdx].SetValues( idx_precedent.Row, idx_precedent.Column, idx_precedent.Row2, idx_precedent.Column, idx_precedent.Source, idx_precedent.Flags & ~PrecedentFlags.AffectToDependencies );
										} else {
											idx_precedent.Column2 = idx_precedent.Column;
										}
										break;
									case 1:
										// With index 1 and exactly two columns, the node already
										// covers both and is left as it is.
										if( tbl_columnCount == 1 ) {
											;
										} else if( ( idx_precedent.Flags & ( PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell ) ) != 0 ) {
											idx_precedent.Flags |= PrecedentFlags.ReferenceOnly;
											idx_precedentIdx = context.AddPrecedentNode();
											context.PrecedentNodes[idx_precedentIdx].SetValues( idx_precedent.Row, idx_precedent.Column, idx_precedent.Row2, idx_precedent.Column + 1, idx_precedent.Source, idx_precedent.Flags & ~( PrecedentFlags.AffectToDependencies | PrecedentFlags.AbsoluteReference | PrecedentFlags.Unknown0x10000 ) );
										} else {
											idx_precedent.Column2 = idx_precedent.Column + 1;
										}
										break;
									default:
										// For index 2 or more, the node is narrowed to the first
										// column, and a separate single-column node is added at
										// Column + index; the columns between them are not
										// recorded.
										if( ( idx_precedent.Flags & ( PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell ) ) != 0 ) {
											idx_precedent.Flags |= PrecedentFlags.ReferenceOnly;
											idx_precedentIdx = context.AddPrecedentNode();
											context.PrecedentNodes[idx_precedentIdx].SetValues( idx_precedent.Row, idx_precedent.Column, idx_precedent.Row2, idx_precedent.Column, idx_precedent.Source, idx_precedent.Flags & ~( PrecedentFlags.AffectToDependencies | PrecedentFlags.AbsoluteReference | PrecedentFlags.Unknown0x10000 ) );
										} else {
											idx_precedent.Column2 = idx_precedent.Column;
										}
										idx_precedentIdx = context.AddPrecedentNode();
										index += idx_precedent.Column;
										context.PrecedentNodes[idx_precedentIdx].SetValues( idx_precedent.Row, index, idx_precedent.Row2, index, idx_precedent.Source, idx_precedent.Flags & ~( PrecedentFlags.AffectToDependencies | PrecedentFlags.AbsoluteReference | PrecedentFlags.Unknown0x10000 ) );
										break;
									}
								} else {
									// An index outside the table either marks the node
									// ReferenceOnly or removes it entirely.
									if( ( idx_precedent.Flags & ( PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell ) ) != 0 ) {
										idx_precedent.Flags |= PrecedentFlags.ReferenceOnly;
									} else {
										// Removing the node shifts later precedent counts, so the
										// table's end offset and the lengths of the following arguments are decremented.
										context.RemovePrecedent( idx_precedentLastIdx );
										for( int i = 1; i < exprCount; ++i ) {
											precedentLengths[i]--;
										}
									}
								}
							}
							break;
						}
					}
				}
			}
			// The base handling runs on every path, after any narrowing.
			base.ProcessPrecedents( context, startIndex, exprCount, precedentLengths );
		}
	}
}
