namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The routing of a connector line. The values are the auto shape type codes of the connector
    /// each kind is created as (straightConnector1, bentConnector3, curvedConnector3), which the
    /// shape commands cast to this type.
    /// </summary>
    public enum ConnectorType
    {
        Straight = 96,
        Elbow = 98,
        Curve = 102
    }
}
