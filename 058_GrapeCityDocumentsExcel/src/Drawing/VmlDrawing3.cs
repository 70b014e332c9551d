/*
 * Represents one VML drawing: its kind, a list of shapes, and the shapetype markup template for
 * that kind. The Template getter picks one of four stored snippets by DrawingKind, while the
 * setter writes only for the comments, graphic and control kinds. Shapes are found by ordinal
 * match on Id or Name, and Clone gives the copy its own list of cloned shapes.
 */
using System.Collections.Generic;
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class VmlDrawing3
  {
    private List<VmlShape> shapes;
    private VmlDrawingKind drawingKind;

    public VmlDrawingKind DrawingKind
    {
      get { return drawingKind; }
      set { drawingKind = value; }
    }

    public string Template
    {
      get
      {
        // Auto-shape drawings and unlisted kinds share pictureShapeType with graphic drawings;
        // linked-picture drawings have their own snippet.
        switch (DrawingKind)
        {
          case VmlDrawingKind.CommentsVmlDrawing:
            return commentsShapeType;
          case VmlDrawingKind.GraphicVmlDrawing:
            return pictureShapeType;
          case VmlDrawingKind.ControlVmlDrawing:
            return controlShapeType;
          case VmlDrawingKind.AutoShapeVmlDrawing:
            return pictureShapeType;
          case VmlDrawingKind.LinkedPictureVmlDrawing:
            return linkedPictureShapeType;
          default:
            return pictureShapeType;
        }
      }
      set
      {
        // Assignments for auto-shape, linked-picture or other kinds are ignored. Setting Template
        // while the kind is GraphicVmlDrawing changes pictureShapeType, which auto-shape and
        // unlisted kinds also read, so DrawingKind must be set before Template.
        switch (DrawingKind)
        {
          case VmlDrawingKind.CommentsVmlDrawing:
            commentsShapeType = value;
            break;
          case VmlDrawingKind.GraphicVmlDrawing:
            pictureShapeType = value;
            break;
          case VmlDrawingKind.ControlVmlDrawing:
            controlShapeType = value;
            break;
        }
      }
    }

    public List<VmlShape> Shapes
    {
      get
      {
        // The list is created on first read; assigning null makes the next read return a new empty
        // list.
        if (shapes == null)
        {
          shapes = new List<VmlShape>();
        }
        return shapes;
      }
      set { shapes = value; }
    }

    /// <summary>
    /// Returns the first shape whose Id matches exactly (case-sensitive), or null. Reading Shapes
    /// here creates the list if it is absent, and a null id matches a shape whose Id is null.
    /// </summary>
    public VmlShape FindById(string id)
    {
      foreach (VmlShape shape in Shapes)
      {
        if (string.Equals(shape.Id, id, StringComparison.Ordinal))
        {
          return shape;
        }
      }
      return null;
    }

    /// <summary>
    /// Runs the same first-match, case-sensitive search on Name, returning null when nothing
    /// matches.
    /// </summary>
    public VmlShape FindByName(string name)
    {
      foreach (VmlShape shape in Shapes)
      {
        if (string.Equals(shape.Name, name, StringComparison.Ordinal))
        {
          return shape;
        }
      }
      return null;
    }

    public VmlDrawing3 Clone()
    {
      // The member copy shares the shape list, so a new list filled with each shape's Clone keeps
      // edits on one drawing from reaching the other. A null list stays null and is created on
      // first read.
      var copy = (VmlDrawing3)MemberwiseClone();
      if (shapes != null)
      {
        copy.shapes = new List<VmlShape>();
        foreach (VmlShape shape in shapes)
        {
          copy.shapes.Add(shape.Clone());
        }
      }
      return copy;
    }

    /// <summary>
    /// Shapetype markup that Template returns for comment drawings; it is kept per instance so the
    /// setter can replace it.
    /// </summary>
    private string commentsShapeType = @"<v:shapetype id=""_x0000_t202"" coordsize=""21600,21600"" o:spt=""202""
path=""m,l,21600r21600,l21600,xe"">
<v:stroke joinstyle = ""miter"" />
<v:path gradientshapeok = ""t"" o:connecttype = ""rect"" />
</v:shapetype> ";

    //picture
    private string pictureShapeType = @"<v:shapetype id=""_x0000_t75"" coordsize=""21600,21600"" o:spt=""75"" o:preferrelative=""t"" path=""m@4@5l@4@11@9@11@9@5xe"" filled=""f"" stroked=""f"">
<v:stroke joinstyle=""miter""/>
<v:formulas>
<v:f eqn=""if lineDrawn pixelLineWidth 0""/>
<v:f eqn=""sum @0 1 0""/>
<v:f eqn=""sum 0 0 @1""/>
<v:f eqn=""prod @2 1 2""/>
<v:f eqn=""prod @3 21600 pixelWidth""/>
<v:f eqn=""prod @3 21600 pixelHeight""/>
<v:f eqn=""sum @0 0 1""/>
<v:f eqn=""prod @6 1 2""/>
<v:f eqn=""prod @7 21600 pixelWidth""/>
<v:f eqn=""sum @8 21600 0""/>
<v:f eqn=""prod @7 21600 pixelHeight""/>
<v:f eqn=""sum @10 21600 0""/>
</v:formulas>
<v:path o:extrusionok=""f"" gradientshapeok=""t"" o:connecttype=""rect""/>
<o:lock v:ext=""edit"" aspectratio=""t""/>
</v:shapetype>";

    //control
    private string controlShapeType = @"  <v:shapetype id=""_x0000_t201"" coordsize=""21600,21600"" o:spt=""201""
  path=""m,l,21600r21600,l21600,xe"">
    <v:stroke joinstyle=""miter""/>
    <v:path shadowok=""f"" o:extrusionok=""f"" strokeok=""f"" fillok=""f"" o:connecttype=""rect""/>
    <o:lock v:ext=""edit"" shapetype=""t""/>
  </v:shapetype>";

    /// <summary>
    /// Holds the same markup as pictureShapeType in a separate field. Only linked-picture drawings
    /// read it, and the Template setter never writes it.
    /// </summary>
    private string linkedPictureShapeType = @"<v:shapetype id=""_x0000_t75"" coordsize=""21600,21600"" o:spt=""75""
  o:preferrelative=""t"" path=""m@4@5l@4@11@9@11@9@5xe"" filled=""f"" stroked=""f"">
        <v:stroke joinstyle=""miter""/>
        <v:formulas>
            <v:f eqn=""if lineDrawn pixelLineWidth 0""/>
            <v:f eqn=""sum @0 1 0""/>
            <v:f eqn=""sum 0 0 @1""/>
            <v:f eqn=""prod @2 1 2""/>
            <v:f eqn=""prod @3 21600 pixelWidth""/>
            <v:f eqn=""prod @3 21600 pixelHeight""/>
            <v:f eqn=""sum @0 0 1""/>
            <v:f eqn=""prod @6 1 2""/>
            <v:f eqn=""prod @7 21600 pixelWidth""/>
            <v:f eqn=""sum @8 21600 0""/>
            <v:f eqn=""prod @7 21600 pixelHeight""/>
            <v:f eqn=""sum @10 21600 0""/>
        </v:formulas>
        <v:path o:extrusionok=""f"" gradientshapeok=""t"" o:connecttype=""rect""/>
        <o:lock v:ext=""edit"" aspectratio=""t""/>
    </v:shapetype>";
  }
}
