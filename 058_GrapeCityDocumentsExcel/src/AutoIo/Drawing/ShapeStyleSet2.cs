/*
 * Holds four independent references: a ReflectionEffect, a ReflectionSettings, a HyperlinkTarget
 * and a HyperlinkSettings, behind properties named Geometry, Line, Fill and Effects. ShapeInfo
 * creates one on demand and reads and writes these four through its own properties of the same
 * names.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeStyleSet2
  {
    private ReflectionEffect _Geometry;
    private ReflectionSettings _Line;
    private HyperlinkTarget _Fill;
    private HyperlinkSettings _Effects;
    public ReflectionEffect Geometry
    {
      get
      {
        return _Geometry;
      }
      set
      {
        _Geometry = value;
      }
    }

    public ReflectionSettings Line
    {
      get
      {
        return _Line;
      }
      set
      {
        _Line = value;
      }
    }

    public HyperlinkTarget Fill
    {
      get
      {
        return _Fill;
      }
      set
      {
        _Fill = value;
      }
    }

    public HyperlinkSettings Effects
    {
      get
      {
        return _Effects;
      }
      set
      {
        _Effects = value;
      }
    }
  }
}
