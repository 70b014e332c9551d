using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// The <see cref="SectionDocument.StateChanged"/> event arguments.
	/// </summary>
	public class StateChangedArgs : EventArgs
	{
		private readonly State _state;

		/// <summary>
		/// Creates an instance of the <see cref="StateChangedArgs"/>.
		/// </summary>
		public StateChangedArgs(State state)
		{
			_state = state;
		}

		/// <summary>
		/// Creates an instance of the <see cref="StateChangedArgs"/> with <see cref="State.InProgress"/> state.
		/// </summary>
		public StateChangedArgs() : this(State.InProgress) { }

		/// <summary>
		/// Gets the state of <see cref="LayoutEngine"/>.
		/// </summary>
		public State State
		{
			get { return _state; }
		}

		/// <summary>
		/// Checks for both instances have equal states
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Two arguments are equal only when their State values match. Any non-StateChangedArgs
			// object, including null, compares unequal.
			var other = obj as StateChangedArgs;
			return other != null && other._state == _state;
		}
	}
}
