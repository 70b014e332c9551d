/*
 * Describes a path by a list of key/value/unit parameters, a list of labels, two strings (pattern
 * and expression) and a box given by left, top, width and height. The constructor starts both
 * lists empty. Clone gives the copy its own lists so it can be edited apart from the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class PathGeometry
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry> parameters;
    private System.Collections.Generic.List<string> labels;
    private string pattern;
    private string expression;
    private double left;
    private double top;
    private double width;
    private double height;

    public PathGeometry()
    {
      this.labels = new System.Collections.Generic.List<string>();
      parameters = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry>();
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry Clone()
    {
      // MemberwiseClone copies the four doubles and the two strings, so only the lists need
      // rebuilding.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry) this.MemberwiseClone();
      // Each parameter is cloned into a new list, so a clone's parameter can change its value
      // without affecting the source. A null entry would make Clone throw.
      if (this.parameters != null)
      {
        clone.parameters = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry item in this.parameters)
          clone.parameters.Add(item.Clone());
      }
      // Strings are immutable, so copying the references into a new list is enough. For example,
      // labels ["a", "b"] give a new list ["a", "b"] that can grow or shrink on its own.
      if (this.labels != null)
        clone.labels = new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>) this.labels);
      return clone;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry> Parameters
    {
      get => parameters;
      set => parameters = value;
    }

    public System.Collections.Generic.List<string> Labels
    {
      get => labels;
      set => labels = value;
    }

    public string Pattern
    {
      get => pattern;
      set => pattern = value;
    }

    public string Expression
    {
      get => expression;
      set => expression = value;
    }

    public double Left
    {
      get => left;
      set => left = value;
    }

    public double Top
    {
      get => top;
      set => top = value;
    }

    public double Width
    {
      get => width;
      set => width = value;
    }

    public double Height
    {
      get => height;
      set => height = value;
    }
  }
}
