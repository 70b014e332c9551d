/*
 * Predefined ellipse shape that can carry text; it holds no state of its own and only reports its
 * visitor method and its shape-type values.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'EllipseShape'.
    /// </summary>
    public class EllipseShape : WorksheetShapeWithText
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="EllipseShape"/> class.
        /// </summary>
        public EllipseShape()
        {
        }

        /// <summary>
        /// Passes the flag straight to the base constructor.
        /// </summary>
        internal EllipseShape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Routes the visitor to its ellipse method, with the caller's argument passed through.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitEllipseShape(this, argument);
        }

        /// <summary>
        /// Ellipse member of ShapeType; the result is never null here.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.Ellipse; }
        }

        /// <summary>
        /// Ellipse member of ST_ShapeType.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType.ellipse; }
        }

        #endregion Base class overrides
    }
}
