using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// Element's accessible object.
    /// </summary>
    internal class ElementAccessibleObject : AccessibleObject
    {
        private IAccessibleElement _accessibleElement;

        /// <summary>
        /// Initializes a new instance of the ElementAccessibleObject.
        /// </summary>
        /// <param name="element">The associated element.</param>
        public ElementAccessibleObject(IAccessibleElement element)
        {
            _accessibleElement = element;
        }

        /// <summary>
        /// Gets or sets the accessible object name.
        /// </summary>
        public override string Name
        {
            get { return _accessibleElement.Name; }
            // The element name cannot be changed, so assignments are ignored.
            set { }
        }
        /// <summary>
        /// Gets or sets the accessible object value.
        /// </summary>
        public override string Value
        {
            get { return _accessibleElement.Value; }
            set { _accessibleElement.Value = value; }
        }
        /// <summary>
        /// Gets the accessible role of this accessible object.
        /// </summary>
        public override AccessibleRole Role
        {
            get { return _accessibleElement.Role; }
        }
        /// <summary>
        /// Gets the current state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            get { return _accessibleElement.State; }
        }

        /// <summary>
        /// Gets the location and size of the accessible object.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                Element element = _accessibleElement.Element;

                // Hidden elements, or elements whose host is not an IView, report empty bounds.
                if (element.IsVisible)
                {
                    IView owner = element.HostControl as IView;

                    if (owner != null)
                        return element.HostControl.RectangleToScreen(owner.GetBounds(element));
                }

                return Rectangle.Empty;
            }
        }
        /// <summary>
        /// Gets the parent accessible object.
        /// </summary>
        public override AccessibleObject Parent
        {
            get
            {
                Element parent;
                // The parent is the nearest accessible ancestor element, or the host control when
                // there is none, so elements with no accessible role are skipped over.
                for (parent = _accessibleElement.Element.Parent;
                    parent != null;
                    parent = parent.Parent)
                {
                    var accessible = parent as IAccessibleElement;
                    if (accessible != null)
                        return accessible.AccessibleObject;
                }

                var control = _accessibleElement.Element.HostControl;
                return control == null ? null : control.AccessibilityObject;
            }
        }

        /// <summary>
        /// Gets a description of the default action for an object.
        /// </summary>
        public override string DefaultAction
        {
            get { return _accessibleElement.DefaultAction; }
        }

        /// <summary>
        /// Retrieves the accessible child object corresponding to the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the accessible child.</param>
        /// <returns>A AccessibleObject that represents the accessible child corresponding
        /// to the specified index.</returns>
        public override AccessibleObject GetChild(int index)
        {
            var children = _accessibleElement.Children;

            if (children != null && index >= 0 && index < children.Count)
                return children[index].AccessibleObject;

            return null;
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
            var children = _accessibleElement.Children;

            if (children != null)
            {
                for (int i = 0; i < children.Count; ++i)
                {
                    AccessibleObject childResult = children[i].AccessibleObject.HitTest(x, y);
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
        /// Navigates to another accessible object.
        /// </summary>
        /// <param name="navdir">One of the System.Windows.Forms.AccessibleNavigation values.</param>
        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            AccessibleObject ao = null;
            if (navdir == AccessibleNavigation.FirstChild || navdir == AccessibleNavigation.LastChild)
            {
                var children = _accessibleElement.Children;
                if (children != null && children.Count > 0)
                {
                    ao = navdir == AccessibleNavigation.FirstChild ? children[0].AccessibleObject : children[children.Count - 1].AccessibleObject;
                }
            }
            else
            {
                // Sibling navigation uses the list of the accessible parent. Left, Previous and Up
                // move back, every other direction moves forward, and both stop at the ends.
                var partners = default(List<IAccessibleElement>);
                var parent = this.Parent;

                var aea = parent as ElementAccessibleObject;
                if (aea != null)
                {
                    partners = aea._accessibleElement.Children;
                }
                else
                {
                    var caa = parent as C1.Framework.Accessibility.C1ControlAccessibleObject;
                    if (caa != null && caa.ElementsHolder != null)
                        partners = caa.ElementsHolder.GetAccessibleElements();
                }

                if (partners != null)
                {
                    int thisPos = -1;

                    for (int i = 0; i < partners.Count; i++)
                    {
                        if (this == partners[i].AccessibleObject)
                        {
                            thisPos = i;
                            break;
                        }
                    }

                    if (thisPos >= 0)
                    {
                        if (navdir == AccessibleNavigation.Left || navdir == AccessibleNavigation.Previous || navdir == AccessibleNavigation.Up)
                        {
                            if (thisPos > 0)
                                ao = partners[thisPos - 1].AccessibleObject;
                        }
                        else
                        {
                            if (thisPos < partners.Count - 1)
                                ao = partners[thisPos + 1].AccessibleObject;
                        }
                    }
                }
            }

            return ao;
        }

        /// <summary>
        /// Modifies the selection or moves the keyboard focus of the accessible object.
        /// </summary>
        /// <param name="flags">One of the System.Windows.Forms.AccessibleSelection values.</param>
        public override void Select(AccessibleSelection flags)
        {
            // Taking focus goes to the element itself, and all other selection flags go to the
            // default handling.
            if (((int)flags & (int)AccessibleSelection.TakeFocus) == (int)AccessibleSelection.TakeFocus)
            {
                _accessibleElement.Focus();
            }
            else
            {
                base.Select(flags);
            }
        }

        /// <summary>
        /// Retrieves the number of children that belong to an accessible object.
        /// </summary>
        /// <returns>The number of children that belong to an accessible object.</returns>
        public override int GetChildCount()
        {
            return _accessibleElement.Children?.Count ?? 0;
        }

		/// <summary>
		/// Performs the object's default action.
		/// </summary>
        public override void DoDefaultAction()
		{
			_accessibleElement.DoDefaultAction();
		}
    }
}
