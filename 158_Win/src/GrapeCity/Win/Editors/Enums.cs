using System;

namespace GrapeCity.Win.Editors
{
    /// <summary>Whether a side button (e.g. the calculator) shows.</summary>
    public enum ButtonVisibility { NotShown, ShowAlways, ShowOnFocus }

    public enum EditMode { Insert, Overwrite, FixedInsert, FixedOverwrite }

    public enum FlatStyleEx { Standard, Flat, Popup, System }

    /// <summary>What a number editor does with a value past its limits.</summary>
    public enum MaxMinBehavior { AdjustToMaxMin, Clear, Restore, CancelInput, Keep }

    public enum RoundPattern { Truncate, Ceiling, AwayFromZero, Even }

    /// <summary>Which signs a number editor accepts.</summary>
    public enum ValueSignControl { Both, Positive, Negative }

    /// <summary>Which spaces a text editor accepts.</summary>
    public enum AllowSpace { None, Narrow, Wide, Both }

    /// <summary>Whether a maximum length counts characters or (Shift-JIS) bytes.</summary>
    public enum LengthUnit { Char, Byte }

    [Flags]
    public enum AutoCompleteMatchingMode { StartsWith = 1, Contains = 2 }

    public enum DataDisplayType { Text, Image }
}
