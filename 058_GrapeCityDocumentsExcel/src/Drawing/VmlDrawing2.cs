/*
 * Holds VML shapes in groups, each tagged with a drawing kind, and answers queries across all
 * groups: counting, filtering by kind, finding by cell and removing by id. The Has properties and
 * GetShapes rebuild a list on every call.
 */
namespace GrapeCity.Documents.Excel.Drawing {
internal class VmlDrawing2 {
/// <summary>
/// Null until ShapeGroups is first read or set. Clone reads this field directly, so an untouched
/// drawing clones with null groups.
/// </summary>
private System.Collections.Generic.List<VmlDrawing3> shapeGroups;
private System.Collections.Generic.IReadOnlyCollection<int> shapeIds;
public string ShapeLayoutXml { get { return shapeLayoutXml; } set { shapeLayoutXml = value; } }
private string shapeLayoutXml = "<o:shapelayout v:ext=\"edit\">\n<o:idmap v:ext=\"edit\" data=\"1\"/>\n</o:shapelayout> ";
public System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlDrawing3> ShapeGroups { get { if ((shapeGroups == null)) { shapeGroups = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlDrawing3>(); } return shapeGroups; } set { shapeGroups = value; } }
/// <summary>
/// Builds the whole filtered list just to test whether it is empty.
/// </summary>
public bool HasComments {get { return this.GetShapes(GrapeCity.Documents.Excel.Drawing.VmlDrawingKind.CommentsVmlDrawing).Count > 0; }}
public bool HasControls {get { return this.GetShapes(GrapeCity.Documents.Excel.Drawing.VmlDrawingKind.ControlVmlDrawing).Count > 0; }}
public bool HasGraphics {get { return this.GetShapes(GrapeCity.Documents.Excel.Drawing.VmlDrawingKind.GraphicVmlDrawing).Count > 0; }}
public System.Collections.Generic.IReadOnlyCollection<int> ShapeIds { get { return shapeIds; } set { shapeIds = value; } }
internal int CountShapes() {
int count = 0;
foreach (GrapeCity.Documents.Excel.Drawing.VmlDrawing3 group in ShapeGroups) { count += group.Shapes.Count; }
return count;
}
/// <summary>
/// Returns a new list in group-then-shape order. Adding to it or removing from it leaves the groups
/// unchanged, but the shapes are the same objects.
/// </summary>
internal System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlShape> GetShapes(GrapeCity.Documents.Excel.Drawing.VmlDrawingKind kind) {
System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlShape> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlShape>();
foreach (GrapeCity.Documents.Excel.Drawing.VmlDrawing3 group in ShapeGroups) {if (group.DrawingKind == kind) { foreach (GrapeCity.Documents.Excel.Drawing.VmlShape shape in group.Shapes) { result.Add(shape); } }}
return result;
}
/// <summary>
/// Both loops run backwards so that RemoveAt does not skip the next item. Any group left empty is
/// dropped, even one of another kind that was already empty before the call.
/// </summary>
internal void RemoveShapes(GrapeCity.Documents.Excel.Drawing.VmlDrawingKind kind, string id) {
for (int i = ShapeGroups.Count - 1; i >= 0; i -= 1) {
GrapeCity.Documents.Excel.Drawing.VmlDrawing3 group = ShapeGroups[i];
if ((group.DrawingKind == kind)) { for (int j = group.Shapes.Count - 1; j >= 0; j -= 1) { if ((group.Shapes[j].Id == id)) { group.Shapes.RemoveAt(j); } } }
if ((group.Shapes.Count == 0)) { ShapeGroups.RemoveAt(i); }
}
}
/// <summary>
/// Returns the first shape in group order whose Row and Column both match, or null if none does.
/// </summary>
internal GrapeCity.Documents.Excel.Drawing.VmlShape FindShape(int row, int column) {
foreach (GrapeCity.Documents.Excel.Drawing.VmlDrawing3 group in ShapeGroups) {foreach (GrapeCity.Documents.Excel.Drawing.VmlShape shape in group.Shapes) { if ((((shape.Row == row) && (shape.Column == column)))) { return shape; } }}
return null;
}
/// <summary>
/// MemberwiseClone shares ShapeIds and the layout string with the original. Only the group list is
/// rebuilt, with each group copied through its own Clone.
/// </summary>
public GrapeCity.Documents.Excel.Drawing.VmlDrawing2 Clone() {
GrapeCity.Documents.Excel.Drawing.VmlDrawing2 copy = ((GrapeCity.Documents.Excel.Drawing.VmlDrawing2)(MemberwiseClone()));
if ((shapeGroups != null)) { copy.shapeGroups = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.VmlDrawing3>(); foreach (GrapeCity.Documents.Excel.Drawing.VmlDrawing3 group in shapeGroups) { copy.shapeGroups.Add(group.Clone()); } }
return copy;
}
}
}
