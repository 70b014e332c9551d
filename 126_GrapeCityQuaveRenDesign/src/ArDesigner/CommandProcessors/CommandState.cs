using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	/// <summary>
	/// This class is used by the CommandProcessor method called to "query" for
	/// support of that command.
	/// 
	/// A command can choose to report back that it is "visible" but "disabled" using this
	/// class or it can choose to not even appear by returning minimal info in this class.
	/// 
	/// If the Command does not want this object filled in, it just returns NULL as
	/// its return value to the call.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class CommandState
	{
		/// <summary>
		/// This variable returns whether the command is availible for use at this 
		/// moment in time for the selected object (if the Enabled == false, then the command
		/// should (by convention) be rendered in a disabled state to the user.
		/// </summary>
		public readonly bool Enabled;

		/// <summary>
		/// This variable represents the "real" value of the command being queried.
		/// For example: if the command being queried represented a Toggle button,
		/// this value would indicate if the toggle button was currently depressed.
		/// 
		/// Note: None of the values in this property need to be valid if the Command being
		/// queried does not want them to be filled out.
		/// </summary>
		public readonly object Value;

		/// <summary>
		/// This variable returns whether the command is believed to be valid or not.
		/// If Visible == false, then the object doing the querying would report back
		/// null to the original queryStatus(ref ?) call.
		/// 
		/// In effect, if Visible == false, then the conainer is saying that they will
		/// never be able to use this command.
		/// </summary>
		public readonly bool Visible;

		/// <summary>
		/// Costructs an instance with the provided values. Assumes command as visible.
		/// </summary>
		/// <param name="enabled">indicates if the command is enabled</param>
		public CommandState(bool enabled) : this(enabled, null) { }
		/// <summary>
		/// Costructs an instance with the provided values. Assumes command as visible.
		/// </summary>
		/// <param name="enabled">indicates if the command is enabled</param>
		public CommandState(bool enabled, object value) : this(true, enabled, value) { }
		/// <summary>
		/// Costructs an instance with the provided values.
		/// </summary>
		/// <param name="visible">indicates if the command is visible</param>
		/// <param name="enabled">indicates if the command is enabled</param>
		public CommandState(bool visible, bool enabled, object value)
		{
			// All three fields are readonly, so a state cannot change after construction and
			// callers must build a new instance.
			Enabled = enabled;
			Value = value;
			// The shorter constructors always pass true here, so only the three-argument form can
			// produce an invisible state.
			Visible = visible;
		}
	}
}
