/*
 * Predefined straight connector shape: it derives from WorksheetShape rather than the text-holding
 * base, reports itself as a connector, and gives its visitor method and shape-type values.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'StraightConnector1Shape' type of <see cref="WorksheetShape"/>.
    /// </summary>
    public class StraightConnector1Shape : WorksheetShape
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="StraightConnector1Shape"/> class.
        /// </summary>
        public StraightConnector1Shape()
        {
        }

        /// <summary>
        /// Forwards the flag to the base constructor unchanged.
        /// </summary>
        internal StraightConnector1Shape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Routes the visitor to its StraightConnector1Shape method with the caller's argument.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitStraightConnector1Shape(this, argument);
        }

        /// <summary>
        /// Overrides the base so this shape counts as a connector, as LineShape does.
        /// </summary>
        internal override bool IsConnector
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// StraightConnector1 member of ShapeType; never null here.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.StraightConnector1; }
        }

        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            // Matching straightConnector1 member of ST_ShapeType, resolved through the using
            // directive.
            get { return ST_ShapeType.straightConnector1; }
        }

        #endregion Base class overrides
    }
}
