using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Forms
{
  /// <summary>
  /// Represents different types of form controls.
  /// </summary>
  public enum FormControlType
  {
    /// <summary>
    /// Represents a button type <see cref="IControl"/>.
    /// </summary>
    Button,
    /// <summary>
    /// Represents a check box type <see cref="IControl"/>.
    /// </summary>
    CheckBox,
    /// <summary>
    /// Represents a drop down type <see cref="IControl"/>.
    /// </summary>
    DropDown,
    /// <summary>
    /// Represents a group box type <see cref="IControl"/>.
    /// </summary>
    GroupBox,
    /// <summary>
    /// Represents a label type <see cref="IControl"/>.
    /// </summary>
    Label,
    /// <summary>
    /// Represents a list box type <see cref="IControl"/>.
    /// </summary>
    ListBox,
    /// <summary>
    /// Represents an option button type <see cref="IControl"/>.
    /// </summary>
    OptionButton,
    /// <summary>
    /// Represents a scroll bar type <see cref="IControl"/>.
    /// </summary>
    ScrollBar,
    /// <summary>
    /// Represents a spinner type <see cref="IControl"/>.
    /// </summary>
    Spinner,
  }

  /// <summary>
  /// Represents a button form control.
  /// </summary>
  /// <seealso cref="IControl" />
  /// <seealso cref="IContentControl" />
  public interface IButton : IControl<IButton>, IContentControl
  {
    /// <summary>
    /// Gets or sets the horizontal alignment of the text in the Button control.
    /// </summary>
    /// <value>The horizontal alignment of the text in the Button control.</value>
    HorizontalAlignment HorizontalTextAlignment { get; set; }
    /// <summary>
    /// Gets or sets the angle the text is displayed at within the Button control.
    /// </summary>
    /// <value>
    /// The rotation angle.
    /// </value>
    TickLabelOrientation Orientation { get; set; }
    /// <summary>
    /// Gets or sets the vertical alignment of the text in the Button control.
    /// </summary>
    /// <value>The vertical alignment of the text in the Button control.</value>
    VerticalAlignment VerticalTextAlignment { get; set; }

    /// <summary>
    /// Gets or sets whether the Button control responds to the Escape key.
    /// </summary>
    bool CancelButton { get; set; }
    /// <summary>
    /// Gets or sets whether the Button control is the default button.
    /// </summary>
    bool DefaultButton { get; set; }
    /// <summary>
    /// Gets or sets whether the Button control responds to the Alt+F4 key.
    /// </summary>
    bool DismissButton { get; set; }
    /// <summary>
    /// Gets or sets whether pressing the F1 key while the Button control has focus might display help.
    /// </summary>
    bool HelpButton { get; set; }

  }

  /// <summary>
  /// Represents a cell link form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface ICellLinkControl : IControl
  {
    /// <summary>
    /// Gets or sets whether the control has 3D shading.
    /// </summary>
    bool Display3DShading { get; set; }
    /// <summary>
    /// Gets or sets the worksheet cell that is linked to the value of the current control.
    /// </summary>
    IRange LinkedCell { get; set; }
  }

  /// <summary>
  /// Represents a cell link form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface ICellLinkControl<T> : ICellLinkControl, IControl
  {
    /// <summary>
    /// Gets or sets the value of the control.
    /// </summary>
    T Value { get; set; }
  }

  /// <summary>
  /// Represents a check box form control.
  /// </summary>
  /// <seealso cref="IControl" />
  /// <seealso cref="IContentControl" />
  /// <seealso cref="ICellLinkControl" />
  public interface ICheckBox : IControl<ICheckBox>, IContentControl, ICellLinkControl<bool?>
  {
    /// <summary>
    /// Gets or sets the check box value.
    /// </summary>
    bool? IsChecked { get; set; }
  }

  /// <summary>
  /// Represents a content form control.
  /// </summary>
  public interface IContentControl : IControl
  {
    /// <summary>
    /// Gets or sets whether the text is locked.
    /// </summary>
    bool LockedText { get; set; }
    /// <summary>
    /// Gets or sets the text inside the content control.
    /// </summary>
    string Text { get; set; }
  }

  /// <summary>
  /// Represents a form control.
  /// </summary>
  public interface IControl
  {
    /// <summary>
    /// Gets the parent of the specified form control.
    /// </summary>
    object Parent { get; }
    /// <summary>
    /// Gets the type of the form control.
    /// </summary>
    /// <value>The type of the form control.</value>
    FormControlType FormControlType { get; }
    /// <summary>
    /// Gets or sets whether the form control is enabled.
    /// </summary>
    /// <value>Whether the form control is enabled.</value>
    bool Enabled { get; set; }
    /// <summary>
    /// Gets or sets the Height property.
    /// </summary>
    double Height { get; set; }
    /// <summary>
    /// Gets or sets the Left property of the form control.
    /// </summary>
    double Left { get; set; }
    /// <summary>
    /// Gets or sets whether the object being viewed is locked.
    /// </summary>
    bool Locked { get; set; }
    /// <summary>
    /// Gets or sets how the form control is attached to the cells below it.
    /// </summary>
    GrapeCity.Documents.Excel.Placement Placement { get; set; }
    /// <summary>
    /// Gets or sets whether the object being viewed is printed when the document that contains it is printed.
    /// </summary>
    bool PrintObject { get; set; }
    /// <summary>
    /// Gets or sets the Top property of the form control.
    /// </summary>
    double Top { get; set; }
    /// <summary>
    /// Gets or sets whether the form control is visible.
    /// </summary>
    bool Visible { get; set; }
    /// <summary>
    /// Gets or sets a Double value specifying the Width of the shape.
    /// </summary>
    double Width { get; set; }
    /// <summary>
    /// Gets the z-order position of the form control.
    /// </summary>
    int ZOrder { get; }
    /// <summary>
    /// Gets the range of all shapes behind the forms control.
    /// </summary>
    GrapeCity.Documents.Excel.Drawing.IShapeRange ShapeRange { get; }
    /// <summary>
    /// Moves the specified worksheet item to the front of a range.
    /// </summary>
    bool BringToFront();
    /// <summary>
    /// Deletes the object from the worksheet.
    /// </summary>
    void Delete();
    /// <summary>
    /// Moves the shape or group of shapes to the back of the range.
    /// </summary>
    bool SendToBack();
    /// <summary>
    /// Gets the cell on the object's lower-right corner.
    /// </summary>
    IRange BottomRightCell { get; }
    /// <summary>
    /// Gets or sets the name of the form control.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// Gets the cell on the object's upper-left corner.
    /// </summary>
    IRange TopLeftCell { get; }
  }

  /// <summary>
  /// Represents a collection of Form Controls.
  /// </summary>
  public interface IControlCollection : IReadOnlyList<IControl>
  {
    /// <summary>
    /// Gets the control with the specified name.
    /// </summary>
    /// <value>The <see cref="IControl"/> instance with the specified name.</value>
    IControl this[string name] { get; }

    /// <summary>
    /// Adds a Button Control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    IButton AddButton(double left, double top, double width, double height);

    /// <summary>
    /// Adds a DropDown control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    IDropDown AddDropDown(double left, double top, double width, double height);

    /// <summary>
    /// Adds a CheckBox control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    ICheckBox AddCheckBox(double left, double top, double width, double height);

    /// <summary>
    /// Adds a Spinner control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    ISpinner AddSpinner(double left, double top, double width, double height);

    /// <summary>
    /// Adds a ListBox control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    IListBox AddListBox(double left, double top, double width, double height);

    /// <summary>
    /// Adds an OptionButton control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    IOptionButton AddOptionButton(double left, double top, double width, double height);

    /// <summary>
    /// Adds a GroupBox control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    IGroupBox AddGroupBox(double left, double top, double width, double height);

    /// <summary>
    /// Adds a Label control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    ILabel AddLabel(double left, double top, double width, double height);

    /// <summary>
    /// Adds a ScrollBar control to the Forms collection.
    /// </summary>
    /// <param name="left">The Left property.</param>
    /// <param name="top">The Top property.</param>
    /// <param name="width">The Width property.</param>
    /// <param name="height">The Height property.</param>
    /// <returns>The new FormControl.</returns>
    IScrollBar AddScrollBar(double left, double top, double width, double height);
    /// <summary>
    /// Searches for the specified Forms Control and returns the zero-based index of the first occurrence within the entire collection.
    /// </summary>
    /// <param name="control">The <see cref="IControl"/> instance to locate in the collection. The value can be a null reference.</param>
    /// <returns>The zero-based index of the item found in the collection, if found; otherwise, -1.</returns>
    int IndexOf(IControl control);
    /// <summary>
    /// Deletes all forms controls on the worksheet.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// Represents a form control.
  /// </summary>
  public interface IControl<T> : IControl
      where T : IControl<T>
  {
    /// <summary>
    /// Cuts the control and returns a copy.
    /// </summary>
    T Cut(double left, double top);
    /// <summary>
    /// Copies the control and returns a copy.
    /// </summary>
    T Copy(double left, double top);
    /// <summary>
    /// Duplicates the control.
    /// </summary>
    T Duplicate();
  }

  /// <summary>
  /// Represents a drop down form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface IDropDown : IControl<IDropDown>, ISelector<DropDownItem>
  {
    /// <summary>
    /// Gets or sets the DropDownLines property of the DropDown object.
    /// </summary>
    int DropDownLines { get; set; }
  }

  /// <summary>
  /// Represents a group box form control.
  /// </summary>
  /// <seealso cref="IControl" />
  /// <seealso cref="IContentControl" />
  public interface IGroupBox : IControl<IGroupBox>, IContentControl
  {
    /// <summary>
    /// Gets or sets whether the control has 3D shading.
    /// </summary>
    bool Display3DShading { get; set; }
  }

  /// <summary>
  /// Specifies the fashion of selection in a list.
  /// </summary>
  public enum SelectionMode
  {
    /// <summary>
    /// One item can be selected.
    /// </summary>
    Single,
    /// <summary>
    /// Multiple items can be selected if the user holds down the CTRL key.
    /// </summary>
    Multiple,
    /// <summary>
    /// Multiple items can be selected if the user holds down the SHIFT key.
    /// </summary>
    Extended
  }

  /// <summary>
  /// Represents a list box form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface IListBox : IControl<IListBox>, ISelector<ListBoxItem>
  {
    /// <summary>
    /// Gets or sets the selection mode of the specified list box.
    /// </summary>
    SelectionMode SelectionMode { get; set; }
    /// <summary>
    /// Gets the selected items associated with the specified list box.
    /// </summary>
    ICollection<ListBoxItem> SelectedItems { get; }
  }

  /// <summary>
  /// Represents an option button form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface IOptionButton : IControl<IOptionButton>, IContentControl, ICellLinkControl<bool>
  {
    /// <summary>
    /// Gets the group box the option button is added to.
    /// </summary>
    /// <value>
    /// The <see cref="IGroupBox"/> instance.
    /// </value>
    IGroupBox GroupBox { get; }
    /// <summary>
    /// Gets or sets the option buttons checked state.
    /// </summary>
    bool IsChecked { get; set; }
  }

  /// <summary>
  /// Represents a range form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface IRangeBase : ICellLinkControl<int>
  {
    /// <summary>
    /// Gets or sets the Max property of the form control.
    /// </summary>
    int Max { get; set; }
    /// <summary>
    /// Gets or sets the Min property of the form control.
    /// </summary>
    int Min { get; set; }
    /// <summary>
    /// Gets or sets the SmallChange property of the form control.
    /// </summary>
    int SmallChange { get; set; }
  }
  /// <summary>
  /// Represents a scroll bar form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface IScrollBar : IControl<IScrollBar>, IRangeBase
  {
    /// <summary>
    /// Gets or sets the LargeChange property of the form control.
    /// </summary>
    int LargeChange { get; set; }
    /// <summary>
    /// Gets or sets the Orientation property of the form control.
    /// </summary>
    FormControlOrientation Orientation { get; set; }
  }

  /// <summary>
  /// Represents a selector form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface ISelector : IControl, ICellLinkControl<int>
  {
    /// <summary>
    /// Gets or sets the worksheet range that contains the items for the control's list.
    /// </summary>
    IRange ItemsSourceRange { get; set; }
    /// <summary>
    /// Gets or sets the selected index of the form control.
    /// </summary>
    int SelectedIndex { get; set; }
  }

  /// <summary>
  /// Represents a selector form control.
  /// </summary>
  /// <seealso cref="IControl" />
  public interface ISelector<T> : ISelector
      where T : SelectorItem
  {
    /// <summary>
    /// Gets the items of the selector form control.
    /// </summary>
    IList<T> Items { get; }

    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    /// <value>
    /// The selected item.
    /// </value>
    T SelectedItem { get; set; }
  }
}
