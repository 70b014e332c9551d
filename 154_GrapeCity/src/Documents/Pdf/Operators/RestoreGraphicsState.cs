/*
 * Represents the operand-less "Q" operator; with a private constructor, outside code can only use
 * the shared Instance.
 */
using System.Numerics;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class RestoreGraphicsState : OperatorBase
  {
    RestoreGraphicsState()
      : base()
    {
    }

    public static RestoreGraphicsState Instance = new RestoreGraphicsState();

    public override string Name
    {
      get { return "Q"; }
    }

    public override string Desc
    {
      get { return "Restore Graphics State"; }
    }
  }
}
