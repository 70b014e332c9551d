/*
 * Supplies the vector shape for a path icon. It parses the icon's path-data string into segments
 * and appends each one to a new GraphicsPath. VectorIconRenderer then caches that path, fits it to
 * the scaled size and fills it.
 */
#nullable enable
namespace C1.Framework
{
  internal class PathIconRenderer : VectorIconRenderer
  {
    public PathIconRenderer(C1PathIcon icon, int deviceDpi = 96)
      : base((C1VectorIcon) icon, deviceDpi)
    {
    }

    private C1PathIcon? TypedIcon => this.Icon as C1PathIcon;

    public string Data
    {
      get
      {
        C1PathIcon typedIcon = this.TypedIcon;
        return typedIcon == null ? (string) null : typedIcon.Data;
      }
    }

    protected override System.Drawing.Drawing2D.GraphicsPath? CreatePath()
    {
      string data = this.Data;
      // With no data there is no path, and VectorIconRenderer.GetImage then returns null.
      if (string.IsNullOrEmpty(data))
        return (System.Drawing.Drawing2D.GraphicsPath) null;
      System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
      foreach (PathSegment segment in PathDataParser.Parse(data))
        segment.AddToPath(path);
      return path;
    }
  }
}
