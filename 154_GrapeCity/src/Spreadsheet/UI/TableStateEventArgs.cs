/*
 * Records which table settings changed, as eight independent flags, for notifications of state
 * type Table. Merge folds a second TableStateEventArgs into this one flag by flag with OR, so a
 * merged batch keeps every setting that any of its parts marked. Merging with any other kind
 * escalates to the base full update for all state types.
 */
namespace GrapeCity.Spreadsheet.UI {
	 
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public  sealed class TableStateEventArgs : StateEventArgs {
	  
	  private static readonly  TableStateEventArgs _fullUpdate;
  private bool _headerRow;
  private bool _totalRow;
  private bool _bandedRows;
  private bool _firstColumn;
  private bool _lastColumn;
  private bool _bandedColumns;
  private bool _filterButton;
  private bool _name;
  /// <summary>
  /// The full-update instance sets all eight flags. Merge returns this same object after changing
  /// it, so HeaderRow=true merged with Name=true gives both true and leaves the other six false.
  /// </summary>
  static TableStateEventArgs(){TableStateEventArgs args=new TableStateEventArgs();args.HeaderRow=true;args.TotalRow=true;args.BandedRows=true;args.FirstColumn=true;args.LastColumn=true;args.BandedColumns=true;args.FilterButton=true;args.Name=true;_fullUpdate=args;}public TableStateEventArgs():base(false){}private protected override StateEventArgs Merge(StateEventArgs other){
			TableStateEventArgs  args = other as TableStateEventArgs;
			if (args != null) {
				HeaderRow|=args.HeaderRow;TotalRow|=args.TotalRow;BandedRows|=args.BandedRows;FirstColumn|=args.FirstColumn;LastColumn|=args.LastColumn;BandedColumns|=args.BandedColumns;FilterButton|=args.FilterButton;Name|=args.Name;
				return this;
			}
			// Null or any other state type lands here, since `as` yields null for both.
			return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
		}public static TableStateEventArgs FullUpdateEventArgs{get{return _fullUpdate;}}public sealed override StateType Type{get{return StateType.Table;}}
		
		public bool HeaderRow{get{return this._headerRow;}set{this._headerRow=value;}}
		public bool TotalRow{get{return this._totalRow;}set{this._totalRow=value;}}
		public bool BandedRows{get{return this._bandedRows;}set{this._bandedRows=value;}}
		public bool FirstColumn{get{return this._firstColumn;}set{this._firstColumn=value;}}
		public bool LastColumn{get{return this._lastColumn;}set{this._lastColumn=value;}}
		public bool BandedColumns{get{return this._bandedColumns;}set{this._bandedColumns=value;}}
		public bool FilterButton{get{return this._filterButton;}set{this._filterButton=value;}}
		public bool Name{get{return this._name;}set{this._name=value;}}
	}
}
