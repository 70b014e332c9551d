/*
 * Predefined line shape: unlike the text-holding shapes it derives from WorksheetShape directly
 * and reports itself as a connector, besides giving its visitor method and shape-type values.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'LineShape' type of <see cref="WorksheetShape"/>.
    /// </summary>
    public class LineShape : WorksheetShape
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="LineShape"/> class.
        /// </summary>
        public LineShape()
        {
        }

        /// <summary>
        /// Forwards the flag to the base constructor unchanged.
        /// </summary>
        internal LineShape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Routes the visitor to its line method with the caller's argument.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitLineShape(this, argument);
        }

        /// <summary>
        /// Overrides the base to mark this shape as a connector.
        /// </summary>
        internal override bool IsConnector
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ShapeType is unqualified here and resolves through the OfficeOpenXml.Core using
        /// directive.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return ShapeType.Line; }
        }

        /// <summary>
        /// Line member of ST_ShapeType.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            get { return ST_ShapeType.line; }
        }

        #endregion Base class overrides
    }
}
