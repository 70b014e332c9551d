/*
 * A plain record of a label, a list of nullable ints, a list of ShapeFormat children and a
 * MetadataGroup. Each setter stores the reference as given, so the caller's list is shared and not
 * copied.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class DrawingObjectInfo
  {
    private string label;
    /// <summary>
    /// Entries are int?, so any position can hold no value. Exposing the list as IReadOnlyList
    /// gives users of this class no Add or indexed set.
    /// </summary>
    private IReadOnlyList<int?> indexes;
    private IReadOnlyList<ShapeFormat> children;
    private MetadataGroup info;

    public string Label
    {
      get => this.label;
      set => this.label = value;
    }

    public IReadOnlyList<int?> Indexes
    {
      get => this.indexes;
      set => this.indexes = value;
    }

    public IReadOnlyList<ShapeFormat> Children
    {
      get => this.children;
      set => this.children = value;
    }

    public MetadataGroup Info
    {
      get => this.info;
      set => this.info = value;
    }
  }
}
