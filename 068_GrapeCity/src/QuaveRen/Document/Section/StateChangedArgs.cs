using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines the render state of a pagecolumn, section,...
	/// </summary>
	public class StateChangedArgs : EventArgs
	{
		readonly State _state;
		/// <summary>
		/// Create a State Event Args
		/// </summary>
		public StateChangedArgs(State state)
		{
			_state = state;
		}

		/// <summary>
		/// With no state given, the event reports the InProgress state.
		/// </summary>
		public StateChangedArgs()
		{
			_state = State.InProgress;
		}

		public State State
		{
			get
			{
				return _state;
			}
		}

		/// <summary>
		/// Two instances are equal when they carry the same state; GetHashCode is not overridden to
		/// match.
		/// </summary>
		public override bool Equals(object obj)
		{
			var Other = obj as StateChangedArgs;
			return Other != null && Other._state == _state;
		}
	}
}
