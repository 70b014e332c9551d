namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// Represents the current status of an Command object.
	/// </summary>
	/// <remarks>
	/// CommandStatus objects are used to store the current status of a Command.
	/// Refer to OLE doccumentation for information on Commands.
	/// </remarks>
	public struct CommandStatus
	{
		#region Private Fields

		/// <summary>
		/// No member changes these fields after construction. default(CommandStatus) has every flag
		/// false and a null ErrorMessage, unlike UnknownGroup, whose message is empty.
		/// </summary>
		private readonly bool groupKnown;
		private readonly bool commandSupported;
		private readonly bool commandEnabled;
		private readonly bool commandVisible;
		private readonly bool commandSelected;
		private readonly bool commandCanceled;
		private bool hasExecutionError;
		private readonly string errorMessage;

		#endregion Private Fields

		#region Constructors

		/// <overloads>
		/// Create a new instance of a CommandStatus object.
		/// </overloads>
		public CommandStatus(
				bool groupKnown,
				bool commandSupported,
				bool commandEnabled,
				bool commandVisible,
				bool commandSelected,
				bool commandCanceled,
				bool commandExecutionError,
				string errorMessage)
		{
			// Every shorter constructor passes false for the flags it omits and an empty
			// ErrorMessage.
			this.groupKnown = groupKnown;
			this.commandSupported = commandSupported;
			this.commandEnabled = commandEnabled;
			this.commandVisible = commandVisible;
			this.commandSelected = commandSelected;
			this.commandCanceled = commandCanceled;
			this.hasExecutionError = commandExecutionError;
			this.errorMessage = errorMessage;
		}

		/// <overloads>
		/// Create a new instance of a CommandStatus object.
		/// </overloads>
		public CommandStatus(bool groupKnown, bool commandSupported, bool commandEnabled, bool isVisible) :
			this(groupKnown, commandSupported, commandEnabled, isVisible, false, false, false, string.Empty)
		{
		}

		/// <overloads>
		/// Create a new instance of a CommandStatus object.
		/// </overloads>
		public CommandStatus(bool groupKnown) :
			this(groupKnown, false, false, false)
		{
		}

		/// <overloads>
		/// Create a new instance of a CommandStatus object.
		/// </overloads>
		public CommandStatus(bool groupKnown, bool commandSupported) :
			this(groupKnown, commandSupported, false, false)
		{
		}

		/// <overloads>
		/// Create a new instance of a CommandStatus object.
		/// </overloads>
		public CommandStatus(bool groupKnown, bool commandSupported, bool commandEnabled, bool isVisible, bool isSelected) :
			this(groupKnown, commandSupported, commandEnabled, isVisible, isSelected, false, false, string.Empty)
		{
		}

		#endregion Constructors

		#region Properties - Public

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the command's group is supported.
		/// </summary>
		public bool IsGroupKnown
		{
			get
			{
				return this.groupKnown;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the command is supported.
		/// </summary>
		public bool IsSupported
		{
			get
			{
				return this.commandSupported;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the command is enabled.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return this.commandEnabled;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the command is visible.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return this.commandVisible;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the command is selected.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return this.commandSelected;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if the scriptcommand request was canceled.
		/// </summary>
		public bool IsCanceled
		{
			get
			{
				return this.commandCanceled;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// Determines if there were errors during the execution of the command.
		/// </summary>
		public bool HasExecutionErrors
		{
			get
			{
				return this.hasExecutionError;
			}
		}

		/// <overloads>
		/// Retrieve information about a Command.
		/// </overloads>
		/// <summary>
		/// The error message generated when the execution of the command failed.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
		}

		#endregion Properties - Public

		#region Static Methods

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for supported commands.
		/// </summary>
		public static CommandStatus SupportedCommand
		{
			get
			{
				// Supported and visible but disabled.
				return new CommandStatus(true, true, false, true);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for unsupported commands.
		/// </summary>
		public static CommandStatus UnsupportedCommand
		{
			get
			{
				// Group known, but the command is not supported, enabled or visible.
				return new CommandStatus(true, false, false, false);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for visible commands.
		/// </summary>
		public static CommandStatus VisibleCommand
		{
			get
			{
				// Supported, enabled and visible.
				return new CommandStatus(true, true, true, true);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for invisible commands.
		/// </summary>
		public static CommandStatus InvisibleCommand
		{
			get
			{
				// Supported and enabled but not visible.
				return new CommandStatus(true, true, true, false);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for unknown command groups.
		/// </summary>
		public static CommandStatus UnknownGroup
		{
			get
			{
				// Only the group is unknown; every other flag is false.
				return new CommandStatus(false);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for selected commands.
		/// </summary>
		public static CommandStatus LatchedCommand
		{
			get
			{
				// Like VisibleCommand, with IsSelected also set.
				return new CommandStatus(true, true, true, true, true);
			}
		}

		/// <overloads>
		/// Retrieves predefined Status Objects.
		/// </overloads>
		/// <summary>
		/// Returns the predefined objects for commands without errors.
		/// </summary>
		public static CommandStatus NoError
		{
			get
			{
				// Supported, but disabled and not visible; only the error flag and message are at
				// their defaults.
				return new CommandStatus(true, true);
			}
		}

		/// <summary>
		/// Creates an CommandStatus with ExecutionError set and appropriate error message.
		/// </summary>
		public static CommandStatus CreateExecutionError(string errorMessage)
		{
			// Enabled and visible, with the error flag set and the given message, which may be
			// null.
			return new CommandStatus(true, true, true, true, false, false, true, errorMessage);
		}
		#endregion
	}
}
