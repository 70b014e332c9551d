namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Which end of a connector: its start (begin) or its end.
    /// </summary>
    public enum ConnectorDirection
    {
        BeginConnector,
        EndConnector,
    }
}
