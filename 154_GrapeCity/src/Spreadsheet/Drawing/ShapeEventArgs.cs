using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// What happened to the shapes of a <see cref="ShapeEventArgs"/>.
    /// </summary>
    public enum ShapeChangeType
    {
        Create,
        Delete,
        Change,
        Move,
        Resize,
        MoveOrSize,
        Selection,
        /// <summary>A shape's text editor opened or closed (no shape when it closed).</summary>
        Edit,
        EditFormula,
        /// <summary>The user clicked a shape that has an action (macro or handler).</summary>
        Action,
        /// <summary>The user used a form control that has an action.</summary>
        ControlAction,
        /// <summary>A shape became a shape of another kind.</summary>
        InstanceTypeChanged,
        /// <summary>A shape's alternative text (title, description) changed.</summary>
        DescriptionChanged,
        FlipChanged,
        RotationChanged,
        // The ribbon's names for the values above.
        Added = Create,
        Deleted = Delete,
        SelectionChanged = Selection,
        LayoutChanged = MoveOrSize,
        InplaceEditorChanged = Edit,
        FormulaEditorChanged = EditFormula,
    }

    /// <summary>
    /// Provides data for <see cref="UI.UIManager.ShapeChanged"/> and a shape's Action event: one shape,
    /// or the first <c>count</c> objects of an array (callers hand over their working arrays).
    /// </summary>
    public class ShapeEventArgs : EventArgs
    {
        private readonly IShape _shape;
        private readonly DrawingObject[] _shapes;
        private readonly ShapeChangeType _type;
        private readonly string _name;

        /// <summary>An event about no shape that a drawing tool is told by name (e.g. "StartAnnotationMode").</summary>
        public ShapeEventArgs(string name)
        {
            _name = name;
            _type = ShapeChangeType.Change;
        }

        /// <summary>
        /// Gets the name the event was made with, or null.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        public ShapeEventArgs(IShape shape, ShapeChangeType type)
        {
            _shape = shape;
            _type = type;
        }

        public ShapeEventArgs(DrawingObject[] shapes, ShapeChangeType type)
            : this(shapes, shapes != null ? shapes.Length : 0, type)
        {
        }

        public ShapeEventArgs(DrawingObject[] shapes, int count, ShapeChangeType type)
        {
            _type = type;
            if (shapes == null || count <= 0)
            {
                _shapes = new DrawingObject[0];
                return;
            }
            _shapes = new DrawingObject[count];
            Array.Copy(shapes, _shapes, count);
            // A single object reads as the shape of the event too.
            if (count == 1)
                _shape = _shapes[0] as IShape;
        }

        /// <summary>
        /// Gets what happened.
        /// </summary>
        public ShapeChangeType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the shape the event is about, or null when it is about several objects (or none).
        /// </summary>
        public IShape Shape
        {
            get { return _shape; }
        }

        /// <summary>
        /// Gets the objects the event is about; empty for an event about one shape.
        /// </summary>
        public DrawingObject[] Shapes
        {
            get { return _shapes ?? new DrawingObject[0]; }
        }
    }
}
