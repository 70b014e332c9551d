using System;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Flags that can be combined; All, 15, sets Style, DataBar, IconSet and HideText together.
  /// </summary>
  [Flags]
  internal enum ConditionalFormatKinds
  {
    /// <summary>
    /// indicate that no cf type is set
    /// </summary>
    None = 0,
    /// <summary>
    ///  normal cell style.
    ///  </summary>
    Style = 1,
    /// <summary>
    ///  Data bar with all properties.
    ///  </summary>
    DataBar = 2,
    /// <summary>
    ///  Icon set which contains all cf icons.
    ///  </summary>
    IconSet = 4,
    /// <summary>
    ///  hide cell text, only show icons.
    ///  </summary>
    HideText = 8,
    /// <summary>
    /// all flags set
    /// </summary>
    All = 15
  }
}
