/*
 * Root of the recognized logical structure. It holds the top-level Elements along with the
 * options, page width, content height and view state given at construction. It ends the
 * GetLogicalStructure chain by returning itself.
 */
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.OpenType;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  public class LogicalStructure : ILogicalStructureNode
  {
    List<Element> m_Items = new List<Element>();

    internal readonly StructureRecognitionOptions options;
    internal readonly float pageWidth;
    internal readonly float pageHeight;
    internal readonly ViewState viewState;

    internal LogicalStructure(StructureRecognitionOptions o, 
      ViewState viewState, float width, float contentHeight)
    {
      this.viewState = viewState;
      this.pageWidth = width;
      this.pageHeight = contentHeight;
      options = o;
    }

    /// <summary>
    /// A linear scan that returns true at the first item of type TS; an empty list gives false.
    /// </summary>
    internal static bool HasItemOfType<TS>(List<LogicalStructureItem> items) where TS : LogicalStructureItem
    {
      foreach (var i in items)
      {
        if (i is TS)
          return true;
      }
      return false;
    }

    public List<Element> Elements => m_Items;

    LogicalStructure ILogicalStructureNode.GetLogicalStructure()
    {
      return this;
    }
  }
}
