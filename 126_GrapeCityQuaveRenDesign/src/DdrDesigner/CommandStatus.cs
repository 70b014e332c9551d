/*
 * Describes a command's state as a struct of flags: whether its group is recognized, whether it is
 * supported, enabled, visible, selected or canceled, and whether execution failed with a message.
 * Every shorter constructor chains into the eight-argument one, which fills unspecified flags with
 * false and the message with string.Empty. The static presets build a new value on each access,
 * and CreateExecutionError is the only member here that sets the error flag.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// Hides the type from editor code completion, though it stays public and usable.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct CommandStatus
	{
		private readonly bool groupKnown;

		private readonly bool commandSupported;

		private readonly bool commandEnabled;

		private readonly bool commandVisible;

		private readonly bool commandSelected;

		private readonly bool commandCanceled;

		private bool hasExecutionError;

		private readonly string errorMessage;

		/// <summary>
		/// This is the only constructor that assigns fields. A default(CommandStatus) skips it, so
		/// every flag is false and ErrorMessage is null rather than empty.
		/// </summary>
		public CommandStatus(bool groupKnown, bool commandSupported, bool commandEnabled, bool commandVisible, bool commandSelected, bool commandCanceled, bool commandExecutionError, string errorMessage)
		{
			this.groupKnown = groupKnown;
			this.commandSupported = commandSupported;
			this.commandEnabled = commandEnabled;
			this.commandVisible = commandVisible;
			this.commandSelected = commandSelected;
			this.commandCanceled = commandCanceled;
			hasExecutionError = commandExecutionError;
			this.errorMessage = errorMessage;
		}

		/// <summary>
		/// Chains with selected, canceled and error all false and an empty message.
		/// </summary>
		public CommandStatus(bool groupKnown, bool commandSupported, bool commandEnabled, bool isVisible)
			: this(groupKnown, commandSupported, commandEnabled, isVisible, commandSelected: false, commandCanceled: false, commandExecutionError: false, string.Empty)
		{
		}

		/// <summary>
		/// Only the group flag is set, so, for example, UnknownGroup ends up with every flag false.
		/// </summary>
		public CommandStatus(bool groupKnown)
			: this(groupKnown, commandSupported: false, commandEnabled: false, isVisible: false)
		{
		}

		public CommandStatus(bool groupKnown, bool commandSupported)
			: this(groupKnown, commandSupported, commandEnabled: false, isVisible: false)
		{
		}

		public CommandStatus(bool groupKnown, bool commandSupported, bool commandEnabled, bool isVisible, bool isSelected)
			: this(groupKnown, commandSupported, commandEnabled, isVisible, isSelected, commandCanceled: false, commandExecutionError: false, string.Empty)
		{
		}

		public bool IsGroupKnown => groupKnown;

		public bool IsSupported => commandSupported;

		public bool IsEnabled => commandEnabled;

		public bool IsVisible => commandVisible;

		public bool IsSelected => commandSelected;

		public bool IsCanceled => commandCanceled;

		public bool HasExecutionErrors => hasExecutionError;

		public string ErrorMessage => errorMessage;

		/// <summary>
		/// Supported and visible but disabled, unlike VisibleCommand, which is also enabled.
		/// </summary>
		public static CommandStatus SupportedCommand => new CommandStatus(groupKnown: true, commandSupported: true, commandEnabled: false, isVisible: true);

		public static CommandStatus UnsupportedCommand => new CommandStatus(groupKnown: true, commandSupported: false, commandEnabled: false, isVisible: false);

		public static CommandStatus VisibleCommand => new CommandStatus(groupKnown: true, commandSupported: true, commandEnabled: true, isVisible: true);

		public static CommandStatus InvisibleCommand => new CommandStatus(groupKnown: true, commandSupported: true, commandEnabled: true, isVisible: false);

		public static CommandStatus UnknownGroup => new CommandStatus(groupKnown: false);

		public static CommandStatus LatchedCommand => new CommandStatus(groupKnown: true, commandSupported: true, commandEnabled: true, isVisible: true, isSelected: true);

		/// <summary>
		/// Supported only: not enabled, not visible, with an empty message.
		/// </summary>
		public static CommandStatus NoError => new CommandStatus(groupKnown: true, commandSupported: true);

		public static CommandStatus CreateExecutionError(string errorMessage)
		{
			// Marks the command enabled and visible with the error flag set, keeping the caller's
			// message unchanged.
			return new CommandStatus(groupKnown: true, commandSupported: true, commandEnabled: true, commandVisible: true, commandSelected: false, commandCanceled: false, commandExecutionError: true, errorMessage);
		}
	}
}
