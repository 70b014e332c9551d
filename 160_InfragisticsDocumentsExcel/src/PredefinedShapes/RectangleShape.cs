/*
 * Predefined rectangle shape that can carry text; it keeps no state and only reports its visitor
 * method and the shape-type values for both enumerations.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'RectangleShape' type of <see cref="WorksheetShape"/>.
    /// </summary>
    public class RectangleShape : WorksheetShapeWithText
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="RectangleShape"/> class.
        /// </summary>
        public RectangleShape()
        {
        }

        /// <summary>
        /// Forwards the flag to the base constructor unchanged.
        /// </summary>
        internal RectangleShape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Sends the visitor to its rectangle method with the caller's argument.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitRectangleShape(this, argument);
        }

        /// <summary>
        /// Rectangle member of ShapeType; this class returns a value.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.Rectangle; }
        }

        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            // In ST_ShapeType the rectangle member is named rect.
            get { return ST_ShapeType.rect; }
        }

        #endregion Base class overrides
    }
}
