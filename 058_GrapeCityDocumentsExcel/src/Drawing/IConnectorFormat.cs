/*
 * Describes both ends of a connector, each with a connected flag, a shape and a connection-site
 * index. Those are read-only here, so BeginConnect, EndConnect and the two Disconnect methods are
 * the interface's only way to change them.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IConnectorFormat
    {
        bool BeginConnected { get; }
        IShape BeginConnectedShape { get; }
        int BeginConnectionSite { get; }
        bool EndConnected { get; }
        IShape EndConnectedShape { get; }
        int EndConnectionSite { get; }
        ConnectorType Type { get; set; }
        void BeginConnect(IShape connectedShape, int connectionSite);
        void BeginDisconnect();
        void EndConnect(IShape connectedShape, int connectionSite);
        void EndDisconnect();
    }
}
