using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// Base class for control's accessible object.
    /// </summary>
    internal abstract class C1ControlAccessibleObject : Control.ControlAccessibleObject
    {
        /// <summary>
        /// Initializes a new instance of the C1ControlAccessibleObject class.
        /// </summary>
        /// <param name="ownerControl">The control that owns this accessible object.</param>
        public C1ControlAccessibleObject(Control ownerControl)
            : base(ownerControl)
        {
        }

        /// <summary>
        /// Gets the location and size of the accessible object. 
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // A control without a parent reports empty bounds, because its bounds can only be
                // mapped to the screen through the parent.
                Control parent = this.Owner.Parent;
                if (parent == null)
                    return Rectangle.Empty;

                return parent.RectangleToScreen(this.Owner.Bounds);
            }
        }
        /// <summary>
        /// Gets the accessible role of this accessible object.
        /// </summary>
        public override AccessibleRole Role
        {
            get { return this.Owner.AccessibleRole; }
        }

        /// <summary>
        /// Gets default accessible object name.
        /// </summary>
        protected virtual string DefaultName
        {
            get { return "C1 Control"; }
        }

        /// <summary>
        /// Gets or sets the accessible object name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name falls back from AccessibleName to the control name and then to
                // DefaultName, so it is never empty.
                string accessibleName = this.Owner.AccessibleName;
                if (string.IsNullOrEmpty(accessibleName))
                {
                    accessibleName = this.Owner.Name;
                }

                if (!string.IsNullOrEmpty(accessibleName))
                {
                    return accessibleName;
                }

                return this.DefaultName;
            }

            set
            {
                this.Owner.AccessibleName = value;
            }
        }
        /// <summary>
        /// Gets or sets the accessible object value.
        /// </summary>
        public override string Value
        {
            get { return this.Owner.Text; }
            set { this.Owner.Text = value; }
        }
        /// <summary>
        /// Gets the current state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates state = AccessibleStates.None;

                // Focused is reported only for a control that can take focus.
                if (this.Owner.CanFocus)
                {
                    state |= AccessibleStates.Focusable;
                    if (this.Owner.Focused)
                        state |= AccessibleStates.Focused;
                }

                if (!this.Owner.Visible)
                    state |= AccessibleStates.Invisible;

                return state;
            }
        }

        /// <summary>
        /// Gets accessible elements holder.
        /// </summary>
        public virtual IAccessibleElementsHolder ElementsHolder
        {
            // The base class exposes no children. Subclasses that hold elements override this.
            get { return null; }
        }

        /// <summary>
        /// Retrieves the accessible child object corresponding to the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the accessible child.</param>
        /// <returns>A AccessibleObject that represents the accessible child corresponding
        /// to the specified index.</returns>
        public override AccessibleObject GetChild(int index)
        {
            var children = this.ElementsHolder?.GetAccessibleElements();

            if (children == null || index < 0 || index >= children.Count)
                return null;

            return children[index].AccessibleObject;
        }

        /// <summary>
        /// Retrieves the child object at the specified screen coordinates.
        /// </summary>
        /// <param name="x">The horizontal screen coordinate.</param>
        /// <param name="y">The vertical screen coordinate.</param>
        /// <returns>A AccessibleObject that represents the child object at the given
        /// screen coordinates.</returns>
        public override AccessibleObject HitTest(int x, int y)
        {
            // Children are hit-tested before this control's own bounds, and the first child that
            // answers wins.
            if (ElementsHolder != null)
            {
                var children = this.ElementsHolder.GetAccessibleElements();

                foreach (var child in children)
                {
                    AccessibleObject childResult = child.AccessibleObject.HitTest(x, y);
                    if (childResult != null)
                        return childResult;
                }
            }

            if (this.Bounds.Contains(x, y))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Retrieves the number of children that belong to an accessible object.
        /// </summary>
        /// <returns>The number of children that belong to an accessible object.</returns>
        public override int GetChildCount()
        {
            return this.ElementsHolder?.GetAccessibleElements().Count ?? 0;
        }
    }
}
