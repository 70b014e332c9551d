using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	/// <summary>
	/// Represents the visible, enabled and value state of a command.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class CommandState
	{
		/// <summary> Gets enable state of command </summary>
		public readonly bool Enabled;

		/// <summary> Gets value of command </summary>
		public readonly object Value;

		/// <summary> Gets visible state of command </summary>
		public readonly bool Visible;

		/// <summary>
		/// Initializes a new instance of the ArDesigner.CommandProcessors.CommandState class
		/// </summary>
		/// <param name="enabled">A value indicating whether the command handled by a handler is enabled.</param>
		public CommandState(bool enabled)
			: this(enabled, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ArDesigner.CommandProcessors.CommandState class
		/// </summary>
		/// <param name="enabled">A value indicating whether the command handled by a handler is enabled.</param>
		/// <param name="value">A value of the command handled by a handler</param>
		public CommandState(bool enabled, object value)
			: this(true, enabled, value)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ArDesigner.CommandProcessors.CommandState class
		/// </summary>
		/// <param name="visible">A value indicating whether the command handled by a handler is visible.</param>
		/// <param name="enabled">A value indicating whether the command handled by a handler is enabled.</param>
		/// <param name="value">A value of the command handled by a handler</param>
		public CommandState(bool visible, bool enabled, object value)
		{
			this.Enabled = enabled;
			this.Value = value;
			this.Visible = visible;
		}
	}
}
