using System.Windows.Forms;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// Accessibility object for <see cref="T:C1.Framework.DropDown"/>.
    /// </summary>
    internal class DropDownAccessibleObject : C1ControlAccessibleObject
	{
		private readonly IAccessibleElementsHolder _elementsHolder;

        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownAccessibleObject"/> class that is associated with the specified control.
        /// </summary>
        /// <param name="ownerControl">The control to associate the new AccessibleObject with.</param>
        public DropDownAccessibleObject(XView ownerControl)
			: base(ownerControl)
		{
			// An element that does not implement the holder interface leaves the drop-down without
			// accessible children.
			_elementsHolder = ownerControl.Element as IAccessibleElementsHolder;
		}

        /// <summary>
        /// Gets default accessible object name.
        /// </summary>
        protected override string DefaultName
        {
            get { return "Drop down panel"; }
        }

        /// <summary>
        /// Gets the accessible role of this accessible object. 
        /// </summary>
        public override AccessibleRole Role
        {
            get { return AccessibleRole.Pane; }
        }
        /// <summary>
        /// Gets the current state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            // The panel always reports Expanded and nothing else, since it exists only while
            // shown.
            get { return AccessibleStates.Expanded; }
        }

        /// <summary>
        /// Gets accessible elements holder.
        /// </summary>
        public override IAccessibleElementsHolder ElementsHolder
        {
            get { return _elementsHolder; }
        }
	}
}
