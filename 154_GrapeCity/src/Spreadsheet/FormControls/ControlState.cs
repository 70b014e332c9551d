namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>The state a form control button is drawn in; Hot and Pressed combine.</summary>
    [System.Flags]
    public enum ControlState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 4,
    }
}
