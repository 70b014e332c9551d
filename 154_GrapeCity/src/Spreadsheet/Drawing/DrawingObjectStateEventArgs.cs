using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The drawing object state event args.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DrawingObjectStateEventArgs : StateEventArgs
    {
        /// <summary>
        /// One shared instance that flags selection, every font attribute and every alignment
        /// attribute as changed; callers must not modify it.
        /// </summary>
        static DrawingObjectStateEventArgs _fullUpdateEventArgs;
        static DrawingObjectStateEventArgs()
        {
            _fullUpdateEventArgs = new DrawingObjectStateEventArgs();
            _fullUpdateEventArgs.Selection = true;
            _fullUpdateEventArgs._font = FontAttributes.All;
            _fullUpdateEventArgs._alignment = AlignmentAttributes.All;
        }

        DrawingObject _drawingObject;
        FontAttributes _font;
        AlignmentAttributes _alignment;

        bool _selection;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingObjectStateEventArgs" /> class.
        /// </summary>
        /// <param name="drawingObject">The drawing object.</param>
        public DrawingObjectStateEventArgs(DrawingObject drawingObject = null) : base(false)
        {
            _drawingObject = drawingObject;
        }

        /// <summary>
        /// Gets the drawing object.
        /// </summary>
        public DrawingObject DrawingObject
        {
            get { return _drawingObject; }
        }

        /// <summary>
        /// Two drawing-object notices combine by OR-ing their selection flag and attribute masks
        /// into this instance, which is then returned.
        /// </summary>
        private protected override StateEventArgs Merge(StateEventArgs other)
        {
            DrawingObjectStateEventArgs args2 = (other as DrawingObjectStateEventArgs);
            if (args2 != null)
            {
                Selection = (Selection || args2.Selection);
                _font |= args2._font;
                _alignment |= args2._alignment;
                return this;
            }
            // A notice of any other kind cannot be combined field by field, so the result widens
            // to a full update of every state type.
            return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
        }

        public static DrawingObjectStateEventArgs FullUpdateEventArgs
        {
            get { return _fullUpdateEventArgs; }
        }

        /// <summary>
        /// Gets the state type that the args used to represent.
        /// </summary>
        public override StateType Type
        {
            get { return StateType.DrawingObject; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether selection is changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selection is changed; otherwise, <c>false</c>.
        /// </value>
        public bool Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }

        /// <summary>
        /// Gets or sets the font attributes.
        /// </summary>
        /// <value>
        /// The font attributes.
        /// </value>
        public virtual FontAttributes Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Gets or sets the alignment attributes.
        /// </summary>
        /// <value>
        /// The alignment attributes.
        /// </value>
        public virtual AlignmentAttributes Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
    }
}
