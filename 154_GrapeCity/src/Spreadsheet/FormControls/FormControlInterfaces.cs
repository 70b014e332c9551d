using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    // The public interfaces of the form controls (buttons, check boxes, option buttons, list and drop-down
    // boxes, scroll bars, spinners, group boxes, labels) and of the drawing's collections of them. The
    // members are those the controls implement explicitly, and the public control members the API
    // wrappers call through them.

    public interface IFormControl : IDrawingObject
    {
        string Text { get; set; }
        /// <summary>Gets or sets the macro run when the control is clicked.</summary>
        string OnClick { get; set; }
        /// <summary>Gets the control's position among the drawing's controls of its kind.</summary>
        int Index { get; }
        bool Display3DShading { get; set; }
        bool LockedText { get; set; }
        bool Enabled { get; set; }
        /// <summary>Gets the shape that holds the control.</summary>
        IShape Shape { get; }
        event EventHandler Click;
    }

    public interface IButton : IFormControl
    {
        bool AutoSize { get; set; }
    }

    public interface ILabel : IFormControl
    {
    }

    public interface ICheckBox : IFormControl
    {
        CheckState CheckState { get; set; }
        string LinkedCell { get; set; }
    }

    public interface IOptionButton : IFormControl
    {
        bool Checked { get; set; }
        IGroupBox GroupBox { get; }
        string LinkedCell { get; set; }
    }

    /// <summary>
    /// A group box; it lists the option buttons it groups.
    /// </summary>
    public interface IGroupBox : IFormControl, IReadonlyArray<IOptionButton>
    {
    }

    public interface IScrollBar : IFormControl
    {
        int Value { get; set; }
        int Min { get; set; }
        int Max { get; set; }
        int SmallChange { get; set; }
        int LargeChange { get; set; }
        string LinkedCell { get; set; }
    }

    public interface ISpinner : IFormControl
    {
        int Value { get; set; }
        int Min { get; set; }
        int Max { get; set; }
        int SmallChange { get; set; }
        string LinkedCell { get; set; }
    }

    public interface IListControl : IFormControl
    {
        int ListIndex { get; set; }
        int Value { get; set; }
        string LinkedCell { get; set; }
        int ListCount { get; }
        string ListFillRange { get; set; }
        void AddItem(string text, int index);
        /// <summary>Replaces the items with entries and returns them.</summary>
        string[] List(string[] entries);
        /// <summary>Replaces the item at index with entry and returns it.</summary>
        string List(int index, string entry);
        void RemoveAllItems();
        void RemoveItem(int index, int count);
    }

    public interface IListBox : IListControl
    {
        SelectionMode MultiSelect { get; set; }
        int[] SelectedItems { get; }
        bool GetSelected(int index);
        void SetSelected(int index, bool selected);
    }

    public interface IDropDown : IListControl
    {
        int DropDownLines { get; set; }
    }

    public interface IButtons : IReadonlyArray<IButton>
    {
        IButton Add(double left, double top, double width, double height);
    }

    public interface ILabels : IReadonlyArray<ILabel>
    {
        ILabel Add(double left, double top, double width, double height);
    }

    public interface ICheckBoxes : IReadonlyArray<ICheckBox>
    {
        ICheckBox Add(double left, double top, double width, double height);
    }

    public interface IOptionButtons : IReadonlyArray<IOptionButton>
    {
        IOptionButton Add(double left, double top, double width, double height);
    }

    public interface IGroupBoxes : IReadonlyArray<IGroupBox>
    {
        IGroupBox Add(double left, double top, double width, double height);
    }

    public interface IScrollBars : IReadonlyArray<IScrollBar>
    {
        IScrollBar Add(double left, double top, double width, double height);
    }

    public interface ISpinners : IReadonlyArray<ISpinner>
    {
        ISpinner Add(double left, double top, double width, double height);
    }

    public interface IListBoxes : IReadonlyArray<IListBox>
    {
        IListBox Add(double left, double top, double width, double height);
    }

    public interface IDropDowns : IReadonlyArray<IDropDown>
    {
        IDropDown Add(double left, double top, double width, double height);
    }
}
