/*
 * Records which pivot-table aspects changed, as two flags, for notifications of state type
 * PivotTable. Merge folds another notification of the same class into this one by OR-ing its
 * flags, while a merge with any other kind falls back to the base's full update for any state
 * type.
 */
namespace GrapeCity.Spreadsheet.UI {
	 
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public  sealed class PivotTableStateEventArgs : StateEventArgs {
	  
	  private static readonly  PivotTableStateEventArgs _fullUpdate;
  /// <summary>
  /// The shared full-update instance is built once with both flags set. Merge mutates and returns
  /// this object rather than a new one, so PivotField=true merged with PivotTable=true leaves both
  /// true here.
  /// </summary>
  private bool _pivotTable;  private bool _pivotField;  static PivotTableStateEventArgs(){PivotTableStateEventArgs args=new PivotTableStateEventArgs();args.PivotField=true;args.PivotTable=true;_fullUpdate=args;}public PivotTableStateEventArgs():base(false){}private protected override StateEventArgs Merge(StateEventArgs other){
			PivotTableStateEventArgs  args = other as PivotTableStateEventArgs;
			if (args != null) {
				PivotField|=args.PivotField;PivotTable|=args.PivotTable;
				return this;
			}
			// Null or another state type reaches this line, because `as` yields null for both.
			return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
		}public static PivotTableStateEventArgs FullUpdateEventArgs{get{return _fullUpdate;}}public sealed override StateType Type{get{return StateType.PivotTable;}}
		
		public bool PivotTable{get{return this._pivotTable;}set{this._pivotTable=value;}}
		public bool PivotField{get{return this._pivotField;}set{this._pivotField=value;}}
	}
}
