/*
 * Builds the worksheet's VML drawing model and attaches it to the sheet, then records linked
 * images in the workbook. WriteTo obtains a parsed root from a VmlDrawingPart. BuildDrawing turns
 * each entry described as "shape" into a VmlShape through CreateShape, and groups the shapes by
 * kind. CreateShape passes each child definition to a builder chosen by its Note. WriteTo then
 * hands each group to the sheet object that matches its kind. For those groups it calls
 * RegisterLinkedImages, which uses FindImageData to share one image object per matching shape
 * through Workbook.DrawingsByKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;
using ImageModel = GrapeCity.Documents.Excel.Drawing.OOModels.ImageData;

namespace GrapeCity.Documents.Excel.Reader
{
  /// <summary>
  /// Reads one worksheet's VML drawing and keeps the sheet and workbook context that every later
  /// step writes into.
  /// </summary>
  internal class VmlDrawingReader : JsonPartReader
  {
    /// <summary>
    /// Sheet that receives the built drawing in WriteTo.
    /// </summary>
    private readonly Worksheet3 _sheet;
    /// <summary>
    /// Result of the last BuildDrawing call; it stays null when the part had no root.
    /// </summary>
    private Drawing.VmlDrawing2 _vmlDrawing;

    public VmlDrawingReader(Worksheet3 sheet, WorkbookContext workbook)
    {
      _sheet = sheet;
      // The workbook context supplies DrawingsByKey, which RegisterLinkedImages fills.
      Workbook = workbook;
    }

    public override void WriteTo(Stream stream)
    {
      // The part is created here, and its Root is read only after Write has run on the stream.
      AutoIo.VmlDrawingPart part = new AutoIo.VmlDrawingPart();
      part.Write(stream);
      AutoIo.VmlDrawing.VmlDrawingPart root = part.Root;
      // A null result means there was no root, so nothing is attached to the sheet.
      _vmlDrawing = BuildDrawing(root);
      if (_vmlDrawing == null)
      {
        return;
      }
      _sheet.Events.VmlDrawing = _vmlDrawing;
      // Each group holds the shapes of one VmlDrawingKind. BuildDrawing makes at most one group
      // per kind, so each branch below runs at most once per call.
      foreach (var group in _vmlDrawing.ShapeGroups)
      {
        switch (group.DrawingKind)
        {
          case Drawing.VmlDrawingKind.CommentsVmlDrawing:
            // The direct cast throws InvalidCastException if Pictures is not a
            // SheetCommentManager.
            SheetCommentManager comments = (SheetCommentManager)_sheet.Pictures;
            comments.Drawings = _vmlDrawing;
            if (comments.Drawings.HasComments)
            {
              RegisterLinkedImages(root.Header, group.Shapes);
            }
            break;
          case Drawing.VmlDrawingKind.GraphicVmlDrawing:
            // Only one target gets the drawing: a protected sheet takes precedence over a sheet
            // with filters. If neither applies, the drawing is not stored here, but its images can
            // still be registered below.
            if (_sheet.IsProtected)
            {
              _sheet.Charts.DrawingPart = _vmlDrawing;
            }
            else if (_sheet.HasFilters)
            {
              PageLayout pageLayout = (PageLayout)_sheet.PageSetup;
              // A fresh PictureSettings replaces any earlier one before the drawing is set as its
              // Format.
              pageLayout.Picture = new PictureSettings();
              pageLayout.Picture.Format = _vmlDrawing;
            }
            if (_vmlDrawing.HasGraphics)
            {
              RegisterLinkedImages(root.Header, group.Shapes);
            }
            break;
          case Drawing.VmlDrawingKind.ControlVmlDrawing:
            _sheet.Events.VmlDrawing = _vmlDrawing;
            if (_vmlDrawing.HasControls)
            {
              RegisterLinkedImages(root.Header, group.Shapes);
            }
            break;
          // Auto-shape groups are built but not attached to anything, and their images are not
          // registered.
          case Drawing.VmlDrawingKind.AutoShapeVmlDrawing:
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Links each header rectangle to the image object of the shape it names, keyed by a relative
    /// target path. Rectangles with an empty Top, and targets that don't start with "../", are
    /// skipped.
    /// </summary>
    private void RegisterLinkedImages(VmlHeader header, List<Drawing.VmlShape> shapes)
    {
      if (header != null && header.Rectangles != null)
      {
        foreach (VmlBounds bounds in header.Rectangles)
        {
          if (!string.IsNullOrEmpty(bounds.Top))
          {
            // Top names the source that a shape's fill comment or image encoding must match.
            ImageModel imageData = FindImageData(shapes, bounds.Top);
            string target = bounds.Bottom;
            if (target.StartsWith("../"))
            {
              // Removes the three-character "../" prefix, so "../media/image1.png" becomes the key
              // "media/image1.png".
              target = target.Substring(3);
              List<ImageModel> images;
              // Rectangles with the same target share one list, so each match is appended to it
              // and earlier entries are kept.
              if (!Workbook.DrawingsByKey.TryGetValue(target, out images))
              {
                images = new List<ImageModel>();
                Workbook.DrawingsByKey.Add(target, images);
              }
              images.Add(imageData);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the image object of the first shape whose fill Comment or image encoding equals
    /// sourcePath, or null if none matches. Within one shape, the fill is checked before the image
    /// data.
    /// </summary>
    private ImageModel FindImageData(List<Drawing.VmlShape> shapes, string sourcePath)
    {
      foreach (var shape in shapes)
      {
        if (shape != null)
        {
          if (shape.Protection != null && shape.Protection.Comment != null && shape.Protection.Comment.Equals(sourcePath))
          {
            // The image object is created on first lookup and stored on the shape. The caller
            // therefore receives the same instance the shape holds, and later lookups for that
            // shape return it again.
            if (shape.Protection.Geometry == null)
            {
              shape.Protection.Geometry = new ImageModel();
            }
            return shape.Protection.Geometry;
          }
          if (shape.ImageData != null && shape.ImageData.encoding != null
              && shape.ImageData.encoding.Equals(sourcePath))
          {
            if (shape.ImageData.picture == null)
            {
              shape.ImageData.picture = new ImageModel();
            }
            return shape.ImageData.picture;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Converts the parsed root into a VmlDrawing2 with one shape group per kind, and returns null
    /// when there is no root.
    /// </summary>
    private Drawing.VmlDrawing2 BuildDrawing(AutoIo.VmlDrawing.VmlDrawingPart root)
    {
      Drawing.VmlDrawing2 drawing = new Drawing.VmlDrawing2();
      if (root == null)
      {
        return null;
      }

      Dictionary<Drawing.VmlDrawingKind, List<Drawing.VmlShape>> groups = new Dictionary<Drawing.VmlDrawingKind, List<Drawing.VmlShape>>();
      if (root.Shapes != null && root.Shapes.Count > 0)
      {
        foreach (AutoIo.VmlDrawing.ShapeOptions options in root.Shapes)
        {
          if (options != null)
          {
            // The comparison is exact and case-sensitive, so only entries described exactly as
            // "shape" are read.
            if ("shape".Equals(options.Description))
            {
              Drawing.VmlShape shape = null;
              // The options are non-null here, so CreateShape returns a shape with its definitions
              // already applied, including ClientInfo.
              shape = CreateShape(options);

              // A title counts only if ClientInfo exists and its Title is non-empty.
              bool hasTitle = shape.GetClientInfo() != null && !string.IsNullOrEmpty(shape.GetClientInfo().Title);

              // Shapes of any kind other than these four are dropped.
              switch (shape.ShapeKind)
              {
                case Drawing.VmlDrawingKind.CommentsVmlDrawing:
                case Drawing.VmlDrawingKind.GraphicVmlDrawing:
                case Drawing.VmlDrawingKind.ControlVmlDrawing:
                case Drawing.VmlDrawingKind.AutoShapeVmlDrawing:
                  // A group is opened only by a shape without a title. Example: titled A then
                  // untitled B of the same kind gives a group holding only B. After the group
                  // exists, titled shapes are added as well.
                  if (!groups.ContainsKey(shape.ShapeKind))
                  {
                    if (!hasTitle)
                    {
                      groups.Add(shape.ShapeKind, new List<Drawing.VmlShape> { shape });
                    }
                  }
                  else
                  {
                    List<Drawing.VmlShape> shapes = null;
                    groups.TryGetValue(shape.ShapeKind, out shapes);
                    shapes.Add(shape);
                  }

                  break;
              }
            }
          }
        }
      }
      foreach (var group in groups)
      {
        // Each group's list becomes the Shapes of a new VmlDrawing3.
        drawing.ShapeGroups.Add(new Drawing.VmlDrawing3() { DrawingKind = group.Key, Shapes = group.Value });
      }

      return drawing;
    }

    /// <summary>
    /// Builds text box options whose WrapMode is copied from the definition's Vertical value. A
    /// null definition gives null.
    /// </summary>
    private Drawing.TextBoxOptions CreateTextBox(ShapeDefinition definition)
    {
      Drawing.TextBoxOptions textBox = new Drawing.TextBoxOptions();
      if (definition == null)
      {
        return null;
      }

      textBox.WrapMode = definition.Vertical;

      return textBox;
    }

    /// <summary>
    /// Maps a fill definition onto ShapeOptions. Enum fields fall back to their stated defaults
    /// when the text does not parse.
    /// </summary>
    private Drawing.ShapeOptions CreateFill(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      Drawing.ShapeOptions fill = new Drawing.ShapeOptions();
      fill.Anchor = ValueConversions.ParseEnum<Drawing.FillKind>(definition.Shade, Drawing.FillKind.solid);

      fill.AltText = definition.Text;

      // A Caption containing "f" has its last character dropped and the rest parsed as an integer:
      // "45875f" gives ZOrder 45875. If the rest fails to parse, ZOrder is left unchanged.
      if (!string.IsNullOrEmpty(definition.Caption) && definition.Caption.Contains("f"))
      {
        if (int.TryParse(definition.Caption.Substring(0, definition.Caption.Length - 1), out int fixedValue))
        {
          fill.ZOrder = fixedValue;
        }
      }
      else
      {
        // This runs with the invariant number format. A null or empty Caption fails to
        // parse, so ZOrder keeps its default.
        if (double.TryParse(definition.Caption, NumberStyles.Float, CultureInfo.InvariantCulture, out double fraction))
        {
          // A plain fraction is scaled by 65536 and truncated: "0.5" gives 32768, and "0.3" gives
          // 19660.
          fill.ZOrder = (int)(fraction * 65536);
        }
      }

      fill.Name = definition.Opacity;
      fill.Formula = definition.Size;
      // Angle is parsed with the invariant culture; text that does not parse leaves Rotation at
      // its default.
      if (double.TryParse(definition.Angle, NumberStyles.Float, CultureInfo.InvariantCulture, out double angle))
      {
        fill.Rotation = angle;
      }

      fill.Fill = definition.Tint;
      fill.Shadow = definition.Skew;
      fill.TextFrame = ValueConversions.ParseEnum<Drawing.ShadingMode>(definition.Scale, Drawing.ShadingMode.none);
      fill.Style = definition.Help;
      fill.Theme = definition.Spread;
      // Distance goes through ParseTrueFalse. CreateLock parses one field with ParseVmlBool
      // instead, so the two helpers are not interchangeable.
      fill.IsPrintable = VmlDrawingLoader.ParseTrueFalse(definition.Distance);
      fill.Comment = definition.Tooltip;

      return fill;
    }

    /// <summary>
    /// Returns a nullable struct, so a null definition can yield no stroke. Any other definition
    /// yields a value, even when none of its fields parse.
    /// </summary>
    private Drawing.LineFormat2? CreateStroke(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      Drawing.LineFormat2 stroke = new Drawing.LineFormat2();
      if (!string.IsNullOrEmpty(definition.Caption))
      {
        string weightText = definition.Caption;
        // The last character of Caption is dropped before integer parsing: "5f" gives Weight 5. If
        // the remainder is not an integer, Weight keeps its default.
        if (int.TryParse(weightText.Substring(0, weightText.Length - 1), out int weight))
        {
          stroke.Weight = weight;
        }
      }
      // The enum fields are parsed only for non-empty text; otherwise they keep the struct's
      // defaults rather than the parse fallbacks.
      if (!string.IsNullOrEmpty(definition.Alignment))
      {
        stroke.CompoundStyle = ValueConversions.ParseEnum<Drawing.LineCompoundStyle>(definition.Alignment, Drawing.LineCompoundStyle.single);
      }
      if (!string.IsNullOrEmpty(definition.Margin))
      {
        stroke.DashStyle = ValueConversions.ParseEnum<Drawing.LineDashStyle2>(definition.Margin, Drawing.LineDashStyle2.solid);
      }

      return stroke;
    }

    private Drawing.TextFormat2 CreateShadow(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      // Only Color and Mode are copied, both as raw text.
      Drawing.TextFormat2 shadow = new Drawing.TextFormat2();
      shadow.Color = definition.Text;
      shadow.Mode = definition.Padding;
      return shadow;
    }

    private Drawing.DisplayOptions CreateLock(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      // editMode is copied as text. AllowMove uses ParseTrueFalse and ShowFormulas uses
      // ParseVmlBool.
      Drawing.DisplayOptions options = new Drawing.DisplayOptions();
      options.editMode = definition.Info;
      options.AllowMove = VmlDrawingLoader.ParseTrueFalse(definition.Border);
      options.ShowFormulas = VmlDrawingLoader.ParseVmlBool(definition.BorderRadius);

      return options;
    }

    /// <summary>
    /// Builds link info from a text box definition: the address comes from Weight, four
    /// comma-separated parts come from Dash, and div text comes from ApplyDivText.
    /// </summary>
    private Drawing.LinkInfo CreateTextLink(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      Drawing.LinkInfo link = new Drawing.LinkInfo();
      link.Address = definition.Weight;
      string inset = definition.Dash;
      if (!string.IsNullOrEmpty(inset))
      {
        string[] parts = inset.Split(new char[] { ',' });
        // Only exactly four parts are used: "a,b,c,d" sets ScreenTip a, TargetFrame b, Text c and
        // Label d. Any other count leaves all four unset.
        if (parts.Length == 4)
        {
          link.ScreenTip = parts[0];
          link.TargetFrame = parts[1];
          link.Text = parts[2];
          link.Label = parts[3];
        }
      }
      ApplyDivText(link, definition.ShapeEntries);
      return link;
    }

    /// <summary>
    /// Copies the Saturation of each "div" entry into SubAddress, so the last such entry wins.
    /// </summary>
    private void ApplyDivText(Drawing.LinkInfo link, IReadOnlyList<ShapeEntry> entries)
    {
      foreach (ShapeEntry entry in entries)
      {
        if (entry != null && entry.Label == "div")
        {
          link.SubAddress = entry.Saturation;
        }
      }
    }

    /// <summary>
    /// Returns null when Tooltip is null, and the image file name is then discarded. FindImageData
    /// only matches shapes whose ImageData is non-null.
    /// </summary>
    private Drawing.ShapeImageData CreateImageData(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }
      Drawing.ShapeImageData imageData = new Drawing.ShapeImageData();
      imageData.encoding = definition.Tooltip;
      imageData.fileName = definition.Help;
      if (imageData.encoding == null)
      {
        return null;
      }
      return imageData;
    }

    /// <summary>
    /// Maps each known client data child, by its case-sensitive Label, onto a NoteFormat field.
    /// Labels that are not listed are ignored, and a repeated label overwrites the earlier value,
    /// except for MultiSel and ListItem, which append.
    /// </summary>
    private Drawing.NoteFormat CreateClientData(ShapeDefinition definition)
    {
      if (definition == null)
      {
        return null;
      }

      Drawing.NoteFormat clientData = new Drawing.NoteFormat();
      clientData.Text = definition.Caps;

      foreach (ShapeEntry entry in definition.ShapeEntries)
      {
        if (entry == null)
        {
          continue;
        }

        switch (entry.Label)
        {
          // These labels act as flags: their presence alone sets the field, and any child value is
          // not read.
          case "MoveWithCells":
            clientData.Resizable = false;
            break;
          case "SizeWithCells":
            clientData.Movable = false;
            break;

          case "Anchor":
            // Value-bearing labels read only their first child, and are skipped when there are no
            // children, leaving the field unchanged.
            if (HasItems(entry.Shapes))
            {
              clientData.Border = Drawing.AnchorRecord.Parse(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "Locked":
            if (HasItems(entry.Shapes))
            {
              clientData.Visible = VmlDrawingLoader.ParseTrueFalse(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "LockText":
            if (HasItems(entry.Shapes))
            {
              clientData.IsEnabled = ValueConversions.IsTrueValue(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "AutoFill":
            if (HasItems(entry.Shapes))
            {
              clientData.AutoSize = ValueConversions.IsTrueValue(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "TextHAlign":
            if (HasItems(entry.Shapes))
            {
              clientData.HorizontalAlign = ValueConversions.ParseEnum<HorizontalAlignment>(entry.Shapes.FirstOrDefault()?.TextValue, HorizontalAlignment.General);
            }
            break;
          case "TextVAlign":
            if (HasItems(entry.Shapes))
            {
              clientData.VerticalAlign = ValueConversions.ParseEnum<VerticalAlignment>(entry.Shapes.FirstOrDefault()?.TextValue, VerticalAlignment.Top);
            }
            break;
          case "Row":
            if (HasItems(entry.Shapes))
            {
              // ToNullableInt gives null for a child that is not an integer, and that null
              // replaces any earlier value.
              clientData.Left = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Column":
            if (HasItems(entry.Shapes))
            {
              clientData.Top = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Visible":
            // Visible differs from the other value-bearing labels: with no child it still sets
            // Bold to true instead of leaving it unchanged.
            if (HasItems(entry.Shapes))
            {
              clientData.Bold = ValueConversions.IsTrueValue(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            else
            {
              clientData.Bold = true;
            }
            break;
          case "PrintObject":
            if (HasItems(entry.Shapes))
            {
              clientData.HasFrame = ValueConversions.IsTrueValue(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "FmlaMacro":
            if (HasItems(entry.Shapes))
            {
              clientData.Tag = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "AutoLine":
            if (HasItems(entry.Shapes))
            {
              clientData.IsReadOnly = ValueConversions.IsTrueValue(entry.Shapes.FirstOrDefault()?.TextValue);
            }
            break;
          case "FmlaLink":
            if (HasItems(entry.Shapes))
            {
              clientData.Format = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "FmlaPict":
            if (HasItems(entry.Shapes))
            {
              clientData.Title = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "FmlaRange":
            if (HasItems(entry.Shapes))
            {
              clientData.Suffix = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;

          case "Checked":
            if (HasItems(entry.Shapes))
            {
              var isChecked = entry.Shapes[0].ToNullableInt();
              // Unlike the other integer fields, Opacity is written only when the value parses, so
              // an unparsable Checked keeps the earlier value.
              if (isChecked.HasValue)
              {
                clientData.Opacity = isChecked.Value;
              }
            }
            break;
          case "Val":
            if (HasItems(entry.Shapes))
            {
              clientData.MarginLeft = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Min":
            if (HasItems(entry.Shapes))
            {
              clientData.MarginTop = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Max":
            if (HasItems(entry.Shapes))
            {
              clientData.MarginRight = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Inc":
            if (HasItems(entry.Shapes))
            {
              clientData.ColumnSpan = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Page":
            if (HasItems(entry.Shapes))
            {
              clientData.RowSpan = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Dx":
            if (HasItems(entry.Shapes))
            {
              clientData.Column = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "Sel":
            if (HasItems(entry.Shapes))
            {
              clientData.Row = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "NoThreeD2":
            clientData.ShowBorder = false;
            break;
          case "NoThreeD":
            clientData.Wrap = true;
            break;
          case "FirstButton":
            clientData.Italic = true;
            break;
          case "Horiz":
            clientData.Underline = true;
            break;
          case "SelType":
            if (HasItems(entry.Shapes))
            {
              clientData.Font = ValueConversions.ParseEnum<Forms.ListSelectionMode>(entry.Shapes.FirstOrDefault()?.TextValue, Forms.ListSelectionMode.Single);
            }
            break;
          case "LCT":
            if (HasItems(entry.Shapes))
            {
              clientData.FontColor = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "DropStyle":
            if (HasItems(entry.Shapes))
            {
              clientData.FontName = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "DropLines":
            if (HasItems(entry.Shapes))
            {
              clientData.Width = entry.Shapes[0].ToNullableInt();
            }
            break;
          case "CF":
            if (HasItems(entry.Shapes))
            {
              clientData.Hint = entry.Shapes.FirstOrDefault()?.TextValue;
            }
            break;
          case "AutoPict":
            clientData.Rotated = true;
            break;
          case "DDE":
            clientData.Selected = true;
            break;
          case "Camera":
            clientData.Focused = true;
            break;
          case "Disabled":
            clientData.Active = true;
            break;
          case "Cancel":
            clientData.ShowHeader = true;
            break;
          case "Default":
            clientData.ShowFooter = true;
            break;
          case "Dismiss":
            clientData.Snap = true;
            break;
          case "Help":
            clientData.Grouped = true;
            break;
          case "MultiSel":
            if (HasItems(entry.Shapes))
            {
              string selection = entry.Shapes[0]?.TextValue;
              // The converter turns the selection text into integers that are appended, so several
              // MultiSel entries add to the same Indexes list.
              clientData.Indexes.AddRange(ValueConverter<string, List<int>, IntListConverter>.Instance.ConvertTo(selection));
            }
            break;
          case "ListItem":
            // Each non-null child adds its text to Lines in document order, so repeated entries
            // accumulate.
            foreach (var item in entry.Shapes)
            {
              if (item != null)
              {
                clientData.Lines.Add(item.TextValue);
              }
            }
            break;
        }
      }

      return clientData;
    }

    /// <summary>
    /// Dispatches each definition, by its Note, to the matching builder and stores the result on
    /// the shape. A later definition with the same Note replaces the earlier result, and unknown
    /// Notes and signature lines are skipped.
    /// </summary>
    private void ApplyDefinitions(Drawing.VmlShape shape, IReadOnlyList<ShapeDefinition> definitions)
    {
      if (definitions == null)
      {
        return;
      }

      foreach (ShapeDefinition definition in definitions)
      {
        if (definition == null)
        {
          continue;
        }

        switch (definition.Note)
        {
          case "signatureline":
            continue;
          case "fill":
            shape.Protection = CreateFill(definition);
            continue;
          case "stroke":
            Drawing.LineFormat2? stroke = CreateStroke(definition);
            // Null definitions were skipped above, so CreateStroke returns a value here and
            // Hyperlink is always replaced for "stroke".
            if (!stroke.HasValue)
            {
              continue;
            }
            shape.Hyperlink = stroke.Value;
            continue;
          case "shadow":
            shape.TextSettings = CreateShadow(definition);
            continue;
          case "path":
            shape.TextBox = CreateTextBox(definition);
            continue;
          case "lock":
            shape.Anchor = CreateLock(definition);
            continue;
          case "textbox":
            shape.TextStyle = CreateTextLink(definition);
            continue;
          case "ClientData":
            shape.ClientInfo = CreateClientData(definition);
            continue;
          case "imagedata":
            // This can store null when the definition has no Tooltip, clearing an earlier image.
            shape.ImageData = CreateImageData(definition);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Copies the shape's own attributes, then applies its child definitions. A null options gives
    /// null.
    /// </summary>
    private Drawing.VmlShape CreateShape(AutoIo.VmlDrawing.ShapeOptions options)
    {
      Drawing.VmlShape shape = new Drawing.VmlShape();
      if (options == null)
      {
        return null;
      }
      shape.Id = options.Alias;
      shape.Name = options.Created;
      // ShapeKind decides which group BuildDrawing places the shape in.
      shape.ShapeKind = VmlDrawingLoader.ParseShapeType(options.Title);
      shape.Style = VmlDrawingLoader.ParseShapeStyle(options.Subtitle);
      shape.FillColor = options.Author;
      shape.StrokeColor = options.Keywords;
      shape.Size = Drawing.CssLength.Parse(options.Category);

      shape.PositioningMode = options.Manager;
      shape.IsVisible = VmlDrawingLoader.ParseVmlBool(options.Comments);
      shape.IsEnabled = VmlDrawingLoader.ParseVmlBool(options.Company);

      // This runs last, so the child definitions fill the fill, stroke, client data and image
      // fields after the plain attributes are set.
      ApplyDefinitions(shape, options.ShapeDefinitions);

      return shape;
    }

    /// <summary>
    /// True only for a non-null list with at least one item. CreateClientData uses it before
    /// reading the first child.
    /// </summary>
    private bool HasItems(IReadOnlyList<JsonShapeItem> items)
    {
      if (items != null && items.Count > 0)
      {
        return true;
      }
      return false;
    }

  }
}
