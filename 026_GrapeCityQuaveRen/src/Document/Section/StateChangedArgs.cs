using System;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Arguments for the document's state changed event.
	/// </summary>
	public class StateChangedArgs : EventArgs
	{
		/// <summary>
		/// Equality depends only on this value, so two instances with the same State compare equal.
		/// </summary>
		private readonly State _state;
		/// <summary>
		/// Initializes a new <see cref="StateChangedArgs" /> class with a <see cref="State" />.
		/// </summary>
		public StateChangedArgs(State state)
		{
			_state = state;
		}
		/// <summary>
		/// Initializes a new <see cref="StateChangedArgs" /> class with a state of <b>State.InProgress</b>.
		/// </summary>
		public StateChangedArgs()
		{
			// InProgress is the state used when no state is passed.
			_state = State.InProgress;
		}
		/// <summary>
		/// Describes the state of a document.
		/// </summary>
		public State State { get { return _state; } }
		/// <summary>
		/// Determines whether the provided object is equal to the current <see cref="StateChangedArgs" />.
		/// </summary>
		/// <param name="obj">The object to compare to the current <see cref="StateChangedArgs" /> object.</param>
		public override bool Equals(object obj)
		{
			var o = obj as StateChangedArgs;
			// A null argument or an object of another type is never equal.
			return o != null && o._state == _state;
		}
	}
}
