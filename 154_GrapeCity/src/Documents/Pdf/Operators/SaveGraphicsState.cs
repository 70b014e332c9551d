/*
 * Represents the operand-less "q" operator, shared through Instance because the constructor is
 * private; it pairs with "Q".
 */
using System.Numerics;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SaveGraphicsState : OperatorBase
  {
    SaveGraphicsState()
      : base()
    {
    }

    public static SaveGraphicsState Instance = new SaveGraphicsState();

    public override string Name
    {
      get { return "q"; }
    }

    public override string Desc
    {
      get { return "Save Graphics State"; }
    }
  }
}
