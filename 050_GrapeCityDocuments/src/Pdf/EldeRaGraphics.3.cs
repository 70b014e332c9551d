/*
 * Records one nested transparency layer: the graphics it draws into, the enclosing layer, its
 * clip, and the opacity used when it is composited back.
 */
namespace GrapeCity.Documents.Pdf
{
  public partial class EldeRaGraphics
  {
    private class TransparencyLayer
    {
      public EldeRaGraphics Target;
      public TransparencyLayer Parent;
      public ClipRegion Clip;
      public TransparencyGroup Group;
      /// <summary>
      /// Layer edges in the parent's canvas units, rounded outward to whole units.
      /// </summary>
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
      public float Opacity;

      public TransparencyLayer(TransparencyGroup group, TransparencyLayer parent, float opacity)
      {
        Group = group;
        Parent = parent;
        Target = group.Form.Graphics;
        Opacity = opacity;
      }
    }
  }
}
