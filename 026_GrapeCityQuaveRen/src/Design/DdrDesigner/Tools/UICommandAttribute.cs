using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>Indicates that a method contains code that handles a user interface command.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    public class UICommandAttribute : Attribute
    {
        /// <summary>
        /// Set only in the constructor, so an attribute instance never changes after creation.
        /// </summary>
        private readonly bool isVisible;
        private readonly bool isLatched;
        private readonly string upateStatusCallbackName;
        private readonly string name;
        private readonly string displayName;
        private readonly Guid commandGuid;
        private readonly int commandId;

        /// <summary>Initializes a new instance of the <see cref="UICommandAttribute"/> class.</summary>
        /// <param name="commandGuidString">The unique identifier of the UI command group.</param>
        /// <param name="commandId">The unique identifier of the UI command.</param>
        /// <remarks>
        /// This constructor creates instances of the <see cref="UICommandAttribute"/> class with the
        /// + indicated values; and default values for other fields.
        /// + Name = ""
        /// + DisplayName = ""
        /// + Visible = True
        /// + Latched = False
        /// + UpdateStatusCallback = ""
        /// </remarks>
        public UICommandAttribute(string commandGuidString, int commandId): this(commandGuidString,commandId, string.Empty)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="UICommandAttribute"/> class.</summary>
        /// <param name="commandGuidString">The unique identifier of the UI command group.</param>
        /// <param name="commandId">The unique identifier of the UI command.</param>
        /// <param name="upateStatusCallbackName">The call-back method name that will be used to update the UI command's visual state (such as enabling/disabling the state of a menu item or changing its text label) that is associated with the control.</param>
        /// <remarks>
        /// This constructor creates instances of the <see cref="UICommandAttribute"/> class with the
        /// indicated values; and default values for other fields.
        /// + Name = ""
        /// + DisplayName = ""
        /// + Visible = True
        /// + Latched = False
        /// + UpdateStatusCallback = ""
        /// </remarks>
        public UICommandAttribute(string commandGuidString, int commandId, string upateStatusCallbackName) : this(commandGuidString, commandId, string.Empty, string.Empty, true, false, upateStatusCallbackName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UICommandAttribute"/> class.
        /// </summary>
        /// <param name="commandGuidString">The unique identifier of the UI command group.</param>
        /// <param name="commandId">The unique identifier of the UI command.</param>
        /// <param name="name">The symbolic name of the UI command.</param>
        /// <param name="displayName">The name used to display the UI command on the user interface.</param>
        /// <param name="isVisible">if set to <c>true</c> if the command is visible in the user interface (for example, as a menu item or combo box).</param>
        /// <param name="isLatched">if set to <c>true</c> if the command has an on or off position.</param>
        /// <param name="upateStatusCallbackName">The call-back method name that will be used to update the UI command's visual state (such as enabling/disabling the state of a menu item or changing its text label) that is associated with the control.</param>
        public UICommandAttribute(string commandGuidString, int commandId, string name, string displayName, bool isVisible, bool isLatched, string upateStatusCallbackName)
        {
            // The text must parse as a GUID; new Guid throws ArgumentNullException on null and
            // FormatException on bad text, so a malformed attribute fails when it is constructed.
            commandGuid = new Guid(commandGuidString);
            this.commandId = commandId;
            this.name = name;
            this.displayName = displayName;
            // Stored as given; the shorter constructors pass an empty string, which means no
            // status callback.
            this.upateStatusCallbackName = upateStatusCallbackName;
            this.isVisible = isVisible;
            this.isLatched = isLatched;
        }

        /// <summary>Gets a value indicating whether the UI command is visible in the user interface (for example, as a menu item or combo box).</summary>
        /// <value>true if the the UI command is visible in the user interface (for example, as a menu item or combo box); otherwise, false.</value>
        public bool Visible
        {
            get { return isVisible; }
        }

        /// <summary>Gets a value indicating whether the UI command has an on or off position.</summary>
        /// <value>true if the command has an on or off position; otherwise, false.</value>
        public bool Latched
        {
            get { return isLatched; }
        }

        /// <summary>Gets the call-back method name that will be used to update the UI command's visual state (such as enabling/disabling the state of a menu item or changing its text label) that is associated with the control.</summary>
        /// <value>The call-back method name that will be used to update the UI command's visual state (such as enabling/disabling the state of a menu item or changing its text label) that is associated with the control.</value>
        public string UpateStatusCallbackName
        {
            get { return upateStatusCallbackName; }
        }

        /// <summary>Gets the symbolic name of the UI command.</summary>
        /// <value>The symbolic name of the UI command.</value>
        public string Name
        {
            get { return name; }
        }

        /// <summary>Gets the name that should be used to display the UI command on the user interface.</summary>
        /// <value>The name that should be used to display the UI command on the user interface.</value>
        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>Gets the unique identifier of the UI command group.</summary>
        /// <value>The unique identifier of the UI command group.</value>
        public Guid CommandGuid
        {
            get { return commandGuid; }
        }

        /// <summary>Gets the unique identifier of the UI command.</summary>
        /// <value>The unique identifier of the UI command.</value>
        public int CommandId
        {
            get { return commandId; }
        }
    } 
}
