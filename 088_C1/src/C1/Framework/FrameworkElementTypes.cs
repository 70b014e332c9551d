using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// Moved from FrameworkTypes.cs: the framework interfaces that name Element, kept apart from the enums there.
namespace C1.Framework
{
    internal interface IDropDownForm : IDisposable
    {
        bool Visible { get; set; }
        bool Focusable { get; set; }
        bool InternalFocusMovement { get; set; }
        bool IsDisposed { get; }
        void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi);
        void Close();
        void CloseForm();
        void OpenForm();
    }

    internal interface IDropDownOwner
    {
        DropDownAlignment DropDownAlign { get; }
        int GapHeight { get; }
        Control HostControl { get; }
        bool IsRightToLeft { get; }
        bool IsClosing { get; set; }
        IDropDownForm DropDownForm { get; }
        bool StickDropDownToSideBorder { get; }
        void CloseForm();
        Control GetFocusableControl();
        void HandleDropDownClosed();
        void HandleDropDownOpened();
        /// <summary>
        /// Handles changes from the drop-down; clickedElement is the element that was clicked.
        /// </summary>
        void OnPostChanges(Element clickedElement);
    }

    internal interface IDropDownOwnerExtended : IDropDownOwner
    {
        Element ContentElement { get; }
    }

    public interface IView
    {
        int DeviceDpi { get; }
        bool HandleElementFocus { get; set; }
        Element FocusedElement { get; }
        bool Focused { get; }
        bool Focus(Element e);
        Element Element { get; set; }
        Rectangle GetBounds(Element e);
        Rectangle GetBounds(Element e, bool contentArea, bool clip);
        void CheckHover();
        void ResetDisabledElement();
        bool IsInputKey(Control ctl, Keys keyData);
        Element HitTest();
        void Invalidate(Element element);
        void Update();
        /// <summary>
        /// Scales a logical value by DeviceDpi; at 144 dpi, for example, 10 becomes 15.
        /// </summary>
        int LogicalToDeviceUnits(int value);
    }
}

namespace C1.Framework.Accessibility
{
    internal interface IAccessibleElement
    {
        Element Element { get; }
        AccessibleObject AccessibleObject { get; }
        AccessibleRole Role { get; }
        string Name { get; }
        string Value { get; set; }
        AccessibleStates State { get; }
        List<IAccessibleElement> Children { get; }
        string DefaultAction { get; }
        void DoDefaultAction();
        void Focus();
    }

    internal interface IAccessibleElementsHolder
    {
        List<IAccessibleElement> GetAccessibleElements();
    }
}
