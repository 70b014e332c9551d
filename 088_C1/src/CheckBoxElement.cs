/*
 * Checkbox element whose icon follows its check state. Three optional custom icons replace the
 * standard checked, unchecked and indeterminate icons. Each icon setter re-runs SetCheckState with
 * the stored state, so a new icon shows at once.
 */
using C1.Framework;
using System.Windows.Forms;

namespace C1.Win.Input
{
/// <summary>
/// Represents the CheckBox element.
/// </summary>
internal class CheckBoxElement : CheckBoxBase, ICheckableButton, IStyledButton, IStyledComponent, ITextPresentation, IStylable
{
  /// <summary>
  /// Holds the state last passed to SetCheckState. It is Unchecked until SetCheckState is first
  /// called.
  /// </summary>
  CheckState _checkState;
  C1Icon _normalIcon;
  C1Icon _hoverIcon;
  C1Icon _pressedIcon;

  public CheckBoxElement()
  {
    var icon = StandardIcons.CheckBoxIcon;
    icon.Size = UiMetrics.CheckBoxSize;
    SetIcon(icon);
  }

  /// <summary>
  /// Gets or sets the icon shown in the checked state.
  /// </summary>
  public C1Icon NormalIcon
  {
    get => _normalIcon;
    set
    {
      if (_normalIcon != value)
      {
        _normalIcon = value;
        SetCheckState(_checkState);
      }
    }
  }

  /// <summary>
  /// Gets or sets the icon shown in the unchecked state.
  /// </summary>
  public C1Icon HoverIcon
  {
    get => _hoverIcon;
    set
    {
      if (_hoverIcon != value)
      {
        _hoverIcon = value;
        SetCheckState(_checkState);
      }
    }
  }

  /// <summary>
  /// Gets or sets the indeterminate icon.
  /// </summary>
  public C1Icon PressedIcon
  {
    get => _pressedIcon;
    set
    {
      if (_pressedIcon != value)
      {
        _pressedIcon = value;
        SetCheckState(_checkState);
      }
    }
  }

  /// <summary>
  /// Starts from the checked icon and switches to the unchecked or indeterminate icon when needed.
  /// A missing custom icon falls back to the standard one. An icon with an empty size gets the
  /// default checkbox size. The state is stored and the element repainted.
  /// </summary>
  public void SetCheckState(CheckState checkState)
  {
    C1Icon icon = NormalIcon == null ? StandardIcons.CheckBoxIcon : NormalIcon;
    if (checkState == CheckState.Unchecked)
      icon = HoverIcon == null ? StandardIcons.EmptyCheckBoxIcon : HoverIcon;
    else if (checkState == CheckState.Indeterminate)
      icon = PressedIcon == null ? StandardIcons.IndeterminateCheckBoxIcon : PressedIcon;
    if (icon.Size.IsEmpty)
      icon.Size = UiMetrics.CheckBoxSize;
    SetIcon(icon);
    _checkState = checkState;
    this.Invalidate();
  }

  /// <summary>
  /// Indeterminate counts as checked here. Only Unchecked returns false.
  /// </summary>
  protected override bool IsChecked => (_checkState) != CheckState.Unchecked;

  #region IStyledComponent
  /// <summary>
  /// Both explicit members map straight to the pressed and hot flags.
  /// </summary>
  bool IStyledComponent.UseThemeStyles
  {
    get => IsPressed;

    set => IsPressed = value;
  }

  bool IStyledComponent.IsThemed
  {
    get => IsHot;

    set => IsHot = value;
  }

  void IStyledComponent.ResetStyle() => Invalidate();
  #endregion
}
}
