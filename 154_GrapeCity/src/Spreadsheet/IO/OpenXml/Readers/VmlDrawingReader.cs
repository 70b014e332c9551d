using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  /// <summary>
  /// Reads the legacy (VML) drawing of a sheet: note shapes, whose comment carries the cell of
  /// x:Row/x:Column, and form controls, whose x:ClientData children go to Control.ImportVmlData.
  /// </summary>
  internal class VmlDrawingReader : PackagePartReader<Shape[]>
  {
    /// <summary>
    /// A two-colour pattern fill (the BIFF8 drawing's msofillPattern/msofillTexture, v:fill type "pattern"): the
    /// pattern picture tiled as the caller set it, recoloured by a duotone from the fill colour (the picture's dark
    /// pixels, the duotone's first colour as the themes' darker end) to the background colour (its light pixels).
    /// No file holds a mapping of the pattern pictures to the preset patterns, so the picture itself is kept.
    /// </summary>
    internal static GrapeCity.Drawing.Brush CreateVmlPatternBrush(GrapeCity.Drawing.ImageBrush imageBrush, GrapeCity.Core.SchemeColor foreground, GrapeCity.Core.SchemeColor background)
    {
      imageBrush._x.shadow = new DuotoneEffect { FirstColor = foreground, SecondColor = background };
      return imageBrush;
    }

    public override Shape[] Load(PackagePart packagePart, ImportContext context, Shape[] defaultInstance = null)
    {
      var shapes = new List<Shape>();

      using XmlReader reader = GetReader(packagePart, true, true);
      if(reader.IsEmptyElement)
        return shapes.ToArray();

      while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
      {
        if(reader.NodeType != XmlNodeType.Element)
          continue;

        if(reader.LocalName == "shape")
        {
          Shape shape = ReadShape(reader, context);
          if(shape != null)
            shapes.Add(shape);
        }
        else OpenXmlHelper.IgnoreReadingElement(reader);
      }

      return shapes.ToArray();
    }

    private static Shape ReadShape(XmlReader reader, ImportContext context)
    {
      string id = reader.GetAttribute("id");
      string spid = reader.GetAttribute("spid", "urn:schemas-microsoft-com:office:office") ?? id;
      string style = reader.GetAttribute("style");
      if(reader.IsEmptyElement)
        return null;

      string objectType = null;
      var data = new List<KeyValuePair<string, string>>();
      while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
      {
        if(reader.NodeType != XmlNodeType.Element)
          continue;

        if(reader.LocalName == "ClientData" && !reader.IsEmptyElement)
        {
          objectType = reader.GetAttribute("ObjectType");
          while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
          {
            if(reader.NodeType != XmlNodeType.Element)
              continue;
            string name = reader.LocalName;
            data.Add(new KeyValuePair<string, string>(name, reader.ReadContentText().Trim()));
          }
        }
        else OpenXmlHelper.IgnoreReadingElement(reader);
      }

      Shape shape;
      if(objectType == "Note")
      {
        CellNote note = WorksheetDrawing.CreateCellNoteShape();
        var comment = new Comment(note);
        bool visible = false;
        foreach(var item in data)
        {
          switch(item.Key)
          {
            case "Row": comment.Row = int.Parse(item.Value, CultureInfo.InvariantCulture); break;
            case "Column": comment.Column = int.Parse(item.Value, CultureInfo.InvariantCulture); break;
            // x:Visible is written only for a note that is shown; its absence means hidden.
            case "Visible": visible = OpenXmlHelper.ParseBoolean(item.Value, true); break;
          }
        }
        note._cNvPr._hidden = !visible;
        shape = note;
      }
      else
      {
        FormControl type = GetFormControlType(objectType);
        if(type == FormControl.Unknown)
          return null;
        GetSize(style, out double width, out double height);
        ControlShape controlShape = context.Worksheet.Drawing.GetFormControl(type, width, height);
        if(controlShape == null)
          return null;
        foreach(var item in data)
          controlShape.Control.ImportVmlData(item.Key, item.Value);

        // The DrawingML twin of the control has the number of the VML id ("_x0000_s1025") as its
        // id; its name is the one the caller replaces.
        Shape twin = uint.TryParse(GetShapeNumber(spid), NumberStyles.None, CultureInfo.InvariantCulture, out uint number)
          ? context.Worksheet.Drawing.FindShape(number) : null;
        controlShape._cNvPr._name = twin?.Name ?? spid;
        shape = controlShape;
      }

      foreach(var item in data)
      {
        if(item.Key == "Anchor")
          ReadAnchor(item.Value, shape);
      }

      return shape;
    }

    private static string GetShapeNumber(string spid)
    {
      if(spid == null)
        return null;
      int i = spid.LastIndexOf('s');
      return i < 0 ? spid : spid.Substring(i + 1);
    }

    /// <summary>
    /// x:Anchor: left column, its offset, top row, its offset, right column, its offset, bottom
    /// row, its offset (offsets in pixels, as AnchorPoint keeps them).
    /// </summary>
    private static void ReadAnchor(string text, Shape shape)
    {
      string[] parts = text.Split(',');
      if(parts.Length != 8)
        return;
      var v = new double[8];
      for(int i = 0; i < 8; i++)
        v[i] = double.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
      shape._startAnchorPoint = new AnchorPoint((int)v[2], v[3], (int)v[0], v[1]);
      shape._endAnchorPoint = new AnchorPoint((int)v[6], v[7], (int)v[4], v[5]);
    }

    /// <summary>
    /// Width and height of the VML style ("width:48pt;height:15pt"), in its own unit: only
    /// compared with each other (the scroll bar's orientation).
    /// </summary>
    private static void GetSize(string style, out double width, out double height)
    {
      width = height = 0;
      if(style == null)
        return;
      foreach(string entry in style.Split(';'))
      {
        int colon = entry.IndexOf(':');
        if(colon < 0)
          continue;
        string key = entry.Substring(0, colon).Trim();
        string value = entry.Substring(colon + 1).Trim();
        int end = 0;
        while(end < value.Length && (char.IsDigit(value[end]) || value[end] == '.' || value[end] == '-'))
          end++;
        if(!double.TryParse(value.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
          continue;
        if(key == "width")
          width = number;
        else if(key == "height")
          height = number;
      }
    }

    private static FormControl GetFormControlType(string objectType)
    {
      switch(objectType)
      {
        case "Button": return FormControl.Button;
        case "Checkbox": return FormControl.CheckBox;
        case "GBox": return FormControl.GroupBox;
        case "Label": return FormControl.Label;
        case "List": return FormControl.ListBox;
        case "Radio": return FormControl.OptionButton;
        case "Drop": return FormControl.DropDown;
        case "Spin": return FormControl.Spinner;
        case "Scroll": return FormControl.ScrollBar;
        default: return FormControl.Unknown;
      }
    }
  }
}
