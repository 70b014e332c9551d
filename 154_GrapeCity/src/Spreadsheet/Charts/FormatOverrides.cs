/*
 * Holds chart shape-property overrides keyed by integer index, with the dictionary created on the
 * first Add, and reads them from the fmtOvr children of a container element. Lookups return null
 * for negative, unknown or never-added indices, and enumeration yields nothing until an entry
 * exists.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;

#nullable disable
namespace GrapeCity.Spreadsheet.Charts
{
  internal class FormatOverrides : IEnumerable<(int, ShapeProperties)>
  {
    private Dictionary<int, ShapeProperties> _formats;
    /// <summary>
    /// True only after at least one override has been added.
    /// </summary>
    internal bool IsAvailable() => _formats != null && _formats.Count > 0;

    public void Add(int id, ShapeProperties format)
    {
      if (_formats == null) _formats = new Dictionary<int, ShapeProperties>();
      // Dictionary.Add throws if the same id is added twice.
      _formats.Add(id, format);
    }
    public ShapeProperties Get(int id)
    {
      if (id >= 0 && _formats != null)
        return _formats.TryGetValue(id, out var format) ? format : null;
      return null;
    }

    /// <summary>
    /// Reads child elements until the loop reaches its first end element; child elements other than
    /// fmtOvr are skipped.
    /// </summary>
    internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObjectEx chartObject)
    {
      if (!reader.IsEmptyElement)
      {
        while (reader.Read())
        {
          switch (reader.NodeType)
          {
            case XmlNodeType.Element:
              switch (reader.LocalName)
              {
                //https://docs.microsoft.com/en-us/previous-versions/office/developer/office-2007/cc963947(v=office.12)
                case "fmtOvr":
                  
                  // int.Parse throws if idx is missing or is not an integer.
                  var idx = int.Parse(reader.GetAttribute("idx"));
                  var format = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                  // Stores the override in the chart object's FormatOverrides collection.
                  chartObject.FormatOverrides.Add(idx, format);
                  break;

                default:
                  reader.IgnoreReadingElement();
                  break;
              }
              break;
            case XmlNodeType.EndElement:
              return;
          }
        }
      }
    }

    public IEnumerator<(int, ShapeProperties)> GetEnumerator()
    {
      // A null dictionary means nothing was added, so the sequence is empty.
      if (_formats == null)
        yield break;
      foreach (var kvp in _formats)
      {
        yield return (kvp.Key, kvp.Value);
      }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

  }
}
