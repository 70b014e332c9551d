/*
 * Sets a worksheet's zoom percentage; zero or a negative value turns on zoom-to-fit instead.
 * SaveUndoStateCore records the previous scale and fit mode, and Undo restores both with one
 * SetZoom call.
 */
namespace GrapeCity.Spreadsheet.Commands;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public sealed class ZoomScaleCommand : Command
{
    private int m_zoomScale;
    private int oldZoomScale;
    private bool oldZoomToFit;

    public override Command Clone()
    {
        // Returns the same instance, so clones share the saved scale and fit state.
        return this;
    }

    public ZoomScaleCommand(
        Worksheet worksheet,
        int zoomScale
        )
    : base(worksheet)
    {
        m_zoomScale = zoomScale;
    }

    public override string ToString()
    {
        return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.View.Zoom");
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
        Worksheet worksheet = targetWorksheet;
        if (m_zoomScale <= 0)
        {
            ((ISheetView)worksheet._view).ZoomToFit = true;
        }
        else
        {
            // The scale is applied only if it differs or fit mode is on. For example, asking for
            // 100 when the view is already at 100 without fit changes nothing and fails.
            if ((worksheet._view.ZoomScale != m_zoomScale)
                || ((ISheetView)worksheet._view).ZoomToFit
                )
            {
                worksheet._view.ZoomScale = m_zoomScale;
                // If the view's stored scale does not end up equal to the request, the command is
                // reported as failed.
                if (worksheet._view._zoomScale != m_zoomScale)
                {
                    commandResult = CommandResult.Failed;
                }
            }
            else
            {
                commandResult = CommandResult.Failed;
            }
        }

        // On redo the result is always replaced with success and a scroll action, overriding any
        // failure above.
        if (redo)
        {
            commandResult = new CommandResult(
                true,
                CommandActions.Scroll,
                targetWorksheet);
        }
    }

    public override CommandResult Undo(bool fireEvent)
    {
        Worksheet worksheet = targetWorksheet;
        worksheet.View.SetZoom(oldZoomScale, oldZoomToFit, true);
        return new CommandResult(
            true,
            CommandActions.Scroll,
            targetWorksheet);
    }

    protected internal override void SaveUndoStateCore()
    {
        Worksheet worksheet = targetWorksheet;
        oldZoomScale = worksheet.View.ZoomScale;
        oldZoomToFit = worksheet.View.ZoomToFit;
    }
}
