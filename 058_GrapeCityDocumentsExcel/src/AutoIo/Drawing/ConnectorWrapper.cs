/*
 * Holds one ConnectorFormat; ShapeContainer creates this wrapper on first assignment to Connector.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ConnectorWrapper
{
  private ConnectorFormat connector;

  public ConnectorFormat Connector
  {
    get => this.connector;
    set => this.connector = value;
  }
}
