/*
 * Defines an abstract hit-test result that stores the drawing object that was hit and leaves
 * equality to subclasses.
 */
namespace GrapeCity.Spreadsheet.Drawing {
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public abstract class HitTestResult : System.IEquatable<HitTestResult>
{
private DrawingObject _drawingObject;
/// <summary>
/// Because this is the only constructor and it is internal, only this assembly can derive from the
/// class.
/// </summary>
internal HitTestResult(DrawingObject drawingObject){ _drawingObject = drawingObject; }
internal DrawingObject VisualHit { get { return _drawingObject; } }
public abstract bool Equals(HitTestResult other);
}

}
