/*
 * Presents a ConnectorShape core as a public auto shape. It always reports being a connector of
 * type AutoShape, hands out its connection settings through a ConnectorFormat wrapper, and wraps
 * each copy in the same class.
 */
using System;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class AutoShapeConnector : ShapeBase2
  {
    internal ConnectorShape Core
    {
      get => owner as ConnectorShape;
      set => owner = value;
    }

    public override IConnectorFormat ConnectorFormat => GetOrCreateExtension<ConnectorFormat>(Core.ConnectorFormat);

    public override bool Connector => true;
    public override ShapeType Type => ShapeType.AutoShape;

    public override IShape Duplicate()
    {
      return GetOrCreateExtension<AutoShapeConnector>(Core.Duplicate());
    }
  }
}
