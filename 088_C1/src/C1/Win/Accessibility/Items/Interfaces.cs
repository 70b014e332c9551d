using System.Drawing;
using System.Windows.Forms;
using System.Windows.Automation.Provider;

#nullable disable
namespace C1.Win.Accessibility.Items
{
  /// <summary>
  /// Button exposed to UI Automation, which invokes it through IInvokeProvider and also reads its
  /// accelerator key.
  /// </summary>
  internal interface IUiaButton : IInvokeProvider
  {
    string AcceleratorKey { get; }
  }

  // Combo box and split button as UiaComboBox and UiaSplitButton read them (the ribbon's combo boxes, date pickers and
  // split buttons implement them): written from those callers.
  internal interface IUiaComboBox : IExpandCollapseProvider, ISelectionProvider
  {
  }

  internal interface IUiaSplitButton : IInvokeProvider, IExpandCollapseProvider
  {
  }

  internal interface IUiaToggleButton : IToggleProvider
  {
    string AcceleratorKey { get; }
  }

  /// <summary>
  /// Text box exposed to UI Automation; the members beyond value and text let the provider map
  /// character indexes to screen positions.
  /// </summary>
  internal interface IUiaEdit : IValueProvider, ITextProvider
  {
    int SelectionStart { get; }

    int SelectionLength { get; }

    Rectangle DisplayRectangle { get; }

    Font Font { get; }

    HorizontalAlignment TextAlign { get; }

    int GetCharIndexFromPosition(Point point);

    Point GetPositionFromCharIndex(int charIndex);

    Graphics CreateGraphics();
  }
}
