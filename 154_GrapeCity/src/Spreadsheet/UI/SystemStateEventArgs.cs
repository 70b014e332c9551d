/*
 * Reports a clipboard change as a single flag, which Merge combines by OR with another
 * SystemStateEventArgs. The static full-update instance has that flag set.
 */
namespace GrapeCity.Spreadsheet.UI {
	 
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public  sealed class SystemStateEventArgs : StateEventArgs {
	  
	  private static readonly  SystemStateEventArgs _fullUpdate;
  private bool _clipboard;  static SystemStateEventArgs(){SystemStateEventArgs args=new SystemStateEventArgs();args.Clipboard=true;_fullUpdate=args;}public SystemStateEventArgs():base(false){}private protected override StateEventArgs Merge(StateEventArgs other){
			SystemStateEventArgs  args = other as SystemStateEventArgs;
			if (args != null) {
				Clipboard|=args.Clipboard;
				return this;
			}
			// A null or differently typed argument has no flag to OR in, so the base's full update
			// for any state type is returned instead.
			return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
		}public static SystemStateEventArgs FullUpdateEventArgs{get{return _fullUpdate;}}public sealed override StateType Type{get{return StateType.System;}}
		
		public bool Clipboard{get{return this._clipboard;}set{this._clipboard=value;}}
	}
}
