using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the auto suggest mode.
  /// </summary>
  internal enum AutoSuggestMode
  {
    /// <summary>
    /// Uses the value of the <see cref="C1.Win.Input.C1ComboBox.AutoSuggestMode"/>
    /// to determine the suggesting manner.
    /// </summary>
    Default = 0,
    /// <summary>
    /// Automatically suggests values that start with the input characters.
    /// </summary>
    StartsWith = 1,
    /// <summary>
    /// Automatically suggests values that contain the input characters.
    /// </summary>
    Contains = 2
  }

  internal enum DropDownStyle
  {
    Default = 0,
    DropDownList = 1,
  }

  /// <summary>
  /// Specifies the item's display mode.
  /// </summary>
  internal enum ComboBoxItemMode
  {
    /// <summary>
    /// The same as <see cref="F:ComboBoxItemMode.Html"></see>.
    /// </summary>
    Default,
    /// <summary>
    /// Supports simple html tags such as the ones you would use inside &lt;span&gt;,
    /// but also supports &lt;span&gt; inline text styling with:
    ///  - class (space delimited multiple classes),
    ///  - style (inline CSS),
    ///  - color (html color names or '#RRGGBB'),
    ///  - background (html color names or '#RRGGBB'),
    ///  - size (in points),
    ///  - italic (default false. Possible values are True/False/1/0/Yes/No,
    ///  - bold (default false. Possible values are True/False/1/0/Yes/No),
    ///  - strike (default false. Possible values are True/False/1/0/Yes/No),
    ///  - underline (default false. Possible values are True/False/1/0/Yes/No).
    /// </summary>
    Html,
    /// <summary>
    /// Each item has the same formatting, which is defined by <see cref = "C1.Win.Input.C1ComboBox.HtmlPattern" />
    /// where a pattern can reference properties of the items data source by field name.
    /// </summary>
    HtmlPattern
  }

  /// <summary>
  /// Contract of the combo box editor on top of the shared drop-down editor and drop-down control
  /// contracts.
  /// </summary>
  internal interface IComboBox : C1.Win.Input.Base.IDropDownEditorBase, C1.Win.Input.Base.IDropDownControlBase
  {
    /// <summary>
    /// Specifies the auto suggest mode of C1ComboBox.
    /// </summary>
    AutoSuggestMode AutoSuggestMode { get; set; }

    /// <summary>
    /// Determines whether the selection loops from the last item to the first item or vice versa.
    /// </summary>
    bool AllowSpinLoop { get; set; }

    /// <summary>
    /// Gets the collection of items or binds the C1ComboBox to data.
    /// </summary>
    C1.Win.Input.ComboBoxItemCollection Items { get; }

    /// <summary>
    /// Gets or sets the mode in which C1ComboBox items are displayed.
    /// </summary>
    C1.Win.Input.ComboBoxItemMode ItemMode { get; set; }

    /// <summary>
    /// Gets or sets a pattern of html/css for all items.
    /// </summary>
    string HtmlPattern { get; set; }

    /// <summary>
    /// Gets or sets the currently selected item in the C1ComboBox.
    /// </summary>
    ComboBoxItem SelectedItem { get; set; }

    /// <summary>
    /// Gets a value of the property of the item object identified as the value property by the <see cref="C1.Win.Input.ComboBox.ValueMember"/> property.
    /// </summary>
    object SelectedValue { get; set; }

    /// <summary>
    /// Gets or sets the index specifying the currently selected item.
    /// </summary>
    int SelectedIndex { get; set; }

    /// <summary>
    /// Gets or sets the ImageList to use with C1ComboBox.
    /// </summary>
    /// <remarks>
    /// This property works when <see cref="P:C1.Win.Input.C1ComboBox.ItemMode" /> is <see cref="ComboBoxItemMode.HtmlPattern"/>.
    /// </remarks>
    ImageList ItemsImageList { get; set; }

    /// <summary>
    /// Gets or sets the dataSource attached to C1ComboBox.
    /// </summary>
    object ItemsDataSource { get; set; }

    /// <summary>
    /// Gets or sets the name of the property of the item's datasource object that 
    /// defines what is displayed in C1ComboBox items.
    /// </summary>
    string ItemsDisplayMember { get; set; }

    /// <summary>
    /// Gets or sets the name of the property of the item's datasource object that 
    /// defines the value of the item.
    /// </summary>
    string ItemsValueMember { get; set; }

    /// <summary>
    /// Gets or sets the approximate maximum number of items to show in the drop down list.
    /// </summary>
    int MaxDropDownItems { get; set; }

    /// <summary>
    /// Determines whether tooltip are displayed while hovering items, by default - false.
    /// </summary>
    bool ShowTooltip { get; set; }

    /// <summary>
    /// Determines whether C1ComboBox fires the event SelectedItemChanged.
    /// </summary>
    event EventHandler SelectedItemChanged;

    /// <summary>
    /// Determines whether C1ComboBox fires the event SelectedIndexChanged.
    /// </summary>
    event EventHandler SelectedIndexChanged;

    /// <summary>
    /// Occurs when preparing a tooltip for an item.
    /// </summary>
    event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;

    /// <summary>
    /// Gets or sets the height of drop-down buttons in pixels.
    /// </summary>
    int ItemHeight { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether value should be translated by converter in DesignTime.
    /// </summary>
    bool TranslateValue { get; set; }

    /// <summary>
    /// Sets the specified data source to the <see cref="T:C1.Win.Input.C1ComboBox" />.
    /// </summary>
    /// <param name="dataSource">Specifies a component to bind <see cref="T:C1.Win.Input.C1ComboBox" /> to.</param>
    /// <param name="selectedIndex">Selects the given item.</param>
    void SetItemsDataSource(object dataSource, int selectedIndex = -1);
  }
}
