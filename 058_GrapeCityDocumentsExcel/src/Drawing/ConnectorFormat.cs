/*
 * Exposes a ConnectorConnections core as the public connector format: the style, each end's
 * attached shape and the numbered connection site on it. Attaching passes the target's ShapeData
 * to the core. Reading an attached shape back goes through the core's ChartObjectHolder and its
 * Extension.
 */
using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ConnectorFormat : ExtensionFactory, IConnectorFormat
  {
    private ConnectorConnections Core
    {
      get => owner as ConnectorConnections;
      set => owner = value;
    }

    public bool BeginConnected => Core.HasStartShape;

    public IShape BeginConnectedShape => Core.StartShape == null ? null : ((ChartObjectHolder)Core.StartShape).Extension as ShapeBase2;

    public int BeginConnectionSite { get => Core.StartSite; internal set => Core.StartSite = value; }

    public bool EndConnected => Core.HasEndShape;

    public IShape EndConnectedShape => Core.EndShape == null ? null : ((ChartObjectHolder)Core.EndShape).Extension as IShape;

    public int EndConnectionSite { get => Core.EndSite; internal set => Core.EndSite = value; }

    public ConnectorType Type { get => Core.Style; set => Core.Style = value; }

    public void BeginConnect(IShape connectedShape, int connectionSite)
    {
      // The connected shape must be a ShapeBase2, since only its ShapeData is handed to the core;
      // EndConnect does the same for the end.
      Core.AttachStart((connectedShape as ShapeBase2).ShapeData, connectionSite);
    }

    public void BeginDisconnect()
    {
      Core.DetachStart();
    }

    public void EndConnect(IShape connectedShape, int connectionSite)
    {
      Core.AttachEnd((connectedShape as ShapeBase2).ShapeData, connectionSite);
    }

    public void EndDisconnect()
    {
      Core.DetachEnd();
    }
  }
}
