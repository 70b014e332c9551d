using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Forms
{
  /// <summary>
  /// Specifies the orientation of the scroll bar control and how it resizes.
  /// </summary>
  public enum FormControlOrientation
  {
    /// <summary>
    /// The control is horizontal, wider than its height.
    /// </summary>
    Horizontal,
    /// <summary>
    /// The control is vertical, taller than its width.
    /// </summary>
    Vertical
  }

  /// <summary>
  /// Mixed is the third state; ICheckBox exposes it as a null IsChecked.
  /// </summary>
  internal enum CheckState
  {
    Unchecked,
    Checked,
    Mixed
  }

  internal enum LegacyControlKind
  {
    Button,
    Radio,
    GBox,
    Label,
    Scroll,
    Drop,
    CheckBox,
    Spin,
    List
  }

  /// <summary>
  /// Extend is an alias of Extended, so both names give the same value and one value prints as only
  /// one name.
  /// </summary>
  internal enum ListSelectionMode
  {
    Single,
    Multi,
    Extended,
    Extend = Extended,
    // a mode FormControlShape names; last, so no existing value or default changes
    None
  }
}
