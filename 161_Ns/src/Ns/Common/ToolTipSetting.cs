using System.Windows.Forms;
using Ns.Common.Data;

namespace Ns.Common;

/// <summary>The tooltips of the product's input controls.</summary>
public static class ToolTipSetting
{
    public enum ControlType { テキストボックス, 日付テキストボックス, 数値テキストボックス, コンボボックス }

    /// <summary>Tooltips show whether or not their form is active.</summary>
    public static void SetToolTipSetting(ToolTip toolTip)
    {
        toolTip.ShowAlways = true;
    }

    /// <summary>
    /// The tooltip of an input: the caller's message. The product's standard texts for each kind
    /// of control and its rules (mandatory, search button) are not in these sources.
    /// </summary>
    public static string GetToolTipMessage(ControlType type, ToolTipDataModel model, string message)
    {
        return message ?? string.Empty;
    }
}
