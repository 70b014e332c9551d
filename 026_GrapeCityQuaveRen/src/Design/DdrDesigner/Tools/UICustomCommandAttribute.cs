using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>Indicates that a method contains code that handles a custom user interface command.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    public sealed class UICustomCommandAttribute : UICommandAttribute
    {
        /// <summary>
        /// Zero, the value the shorter constructors use, means the command has no parent.
        /// </summary>
        private readonly int _parentCommandId;

        /// <summary>Initializes a new instance of the <see cref="UICustomCommandAttribute"/> class.</summary>
        /// <param name="commandId">The unique identifier of the UI command.</param>
        /// <param name="displayName">The name used to display the UI command on the user interface.</param>
        /// <remarks>
        /// This constructor creates instances of the <see cref="UICustomCommandAttribute"/> class with the
        /// indicated values; and default values for other fields.
        /// + ParentCommandId = 0
        /// + IsVisible = True
        /// + UpdateStatusCallback = ""
        /// </remarks>
        public UICustomCommandAttribute(int commandId, string displayName)
            : this(0, commandId, displayName, true, string.Empty)
        {
        }

        /// <summary>
        /// Same as the parent-id overload with the parent id set to 0.
        /// </summary>
        public UICustomCommandAttribute(int commandId, string displayName, bool isVisible, string upateStatusCallbackName)
            : this(0, commandId, displayName, isVisible, upateStatusCallbackName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UICustomCommandAttribute" /> class.
        /// </summary>
        /// <param name="parentCommandId">The unique identifier of the parent command.</param>
        /// <param name="commandId">The unique identifier of the UI command.</param>
        /// <param name="displayName">The name used to display the UI command on the user interface.</param>
        /// <remarks>
        /// This constructor creates instances of the <see cref="UICustomCommandAttribute" /> class with the
        /// indicated values; and default values for other fields.
        /// + IsVisible = True
        /// + UpdateStatusCallback = ""
        /// </remarks>
        public UICustomCommandAttribute(int parentCommandId, int commandId, string displayName)
            : this(parentCommandId, commandId, displayName, true, string.Empty)
        {
        }

        /// <summary>
        /// Every custom command shares the one fixed command group GUID and is never latched; Name
        /// is null, not the empty string that UICommandAttribute's own shorter constructors use.
        /// </summary>
        public UICustomCommandAttribute(int parentCommandId, int commandId, string displayName, bool isVisible, string upateStatusCallbackName)
            : base("4185e988-b212-48ce-af52-bb4b0d023dd0", commandId, null, displayName, isVisible, false, upateStatusCallbackName)
        {
            _parentCommandId = parentCommandId;
        }

        /// <summary>Gets the unique identifier of the parent command.</summary>
        public int ParentCommandId
        {
            get 
            {
                return _parentCommandId;
            }
        }
    }
}
