/*
 * Predefined shape of the irregularSeal2 kind that can carry text; it keeps no state and only
 * reports its visitor method and its shape-type values.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'IrregularSeal2Shape'.
    /// </summary>
    public class IrregularSeal2Shape : WorksheetShapeWithText
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="IrregularSeal2Shape"/> class.
        /// </summary>
        public IrregularSeal2Shape()
        {
        }

        /// <summary>
        /// Forwards the flag to the base constructor unchanged.
        /// </summary>
        internal IrregularSeal2Shape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Sends the visitor to its IrregularSeal2Shape method, keeping the caller's argument.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitIrregularSeal2Shape(this, argument);
        }

        /// <summary>
        /// IrregularSeal2 member of ShapeType; never null for this class.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.IrregularSeal2; }
        }

        /// <summary>
        /// Matching irregularSeal2 member of ST_ShapeType.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType.irregularSeal2; }
        }

        #endregion Base class overrides
    }
}
