/*
 * Predefined right triangle shape that can carry text; it keeps no state and only reports its
 * visitor method and the shape-type values used by both enumerations.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'RightTriangleShape' type of <see cref="WorksheetShape"/>.
    /// </summary>
    public class RightTriangleShape : WorksheetShapeWithText
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="RightTriangleShape"/> class.
        /// </summary>
        public RightTriangleShape()
        {
        }

        /// <summary>
        /// Passes the flag straight to the base constructor.
        /// </summary>
        internal RightTriangleShape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Double dispatch to the visitor's right triangle method with the given argument.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitRightTriangleShape(this, argument);
        }

        /// <summary>
        /// RightTriangle member of ShapeType; non-null for this class.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.RightTriangle; }
        }

        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            // In ST_ShapeType the member is the shortened rtTriangle, not a name matching the
            // class.
            get { return Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType.rtTriangle; }
        }

        #endregion Base class overrides
    }
}
