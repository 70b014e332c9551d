using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.WinForms.Ribbon;

/// <summary>
/// Provides a <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.IRibbonForm"/> implementation. 
/// </summary>
internal sealed class RibbonFormHandler : RibbonForm, IRibbonForm, FarPoint.Win.Spread.IApplyEvents
{
    /// <summary>
    /// The event for internal use only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler Applying;

    /// <summary>
    /// The event for internal use only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler Applied;

    /// <inheritdoc/>        
    public void OnExecuteCommand(object sender, ExecuteCommandEventArgs e)
    {
        // Only the two designer command names raise events; any other command is ignored.
        switch (e.CommandName)
        {
            case "SpreadDesigner_Applying":
                // The null check skips raising when no handler is attached; both events always
                // pass this form as sender and empty arguments.
                if (Applying != null)
                {
                    Applying(this, EventArgs.Empty);
                }
                break;
            case "SpreadDesigner_Applied":
                if (Applied != null)
                {
                    Applied(this, EventArgs.Empty);
                }
                break;
            default:
                return;
        }
    }

    /// <inheritdoc/>        
    public void OnExecuteCommandCompleted(object sender, ExecuteCommandEventArgs e)
    {
    }
}
