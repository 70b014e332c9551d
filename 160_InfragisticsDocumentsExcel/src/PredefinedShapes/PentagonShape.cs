/*
 * Predefined pentagon shape that can carry text; it keeps no state and only reports its visitor
 * method and its two shape-type values.
 */
using Infragistics.Documents.Excel.PredefinedShapes;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.PredefinedShapes
{
    /// <summary>
    /// Represents a 'PentagonShape'.
    /// </summary>
    public class PentagonShape : WorksheetShapeWithText
    {
        #region Constructor

        /// <summary>
        /// Initializes the new instance of the <see cref="PentagonShape"/> class.
        /// </summary>
        public PentagonShape()
        {
        }

        /// <summary>
        /// Hands the flag to the base constructor as is.
        /// </summary>
        internal PentagonShape(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Double dispatch to the visitor's pentagon method, passing the argument through.
        /// </summary>
        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
        {
            return visitor.VisitPentagonShape(this, argument);
        }

        /// <summary>
        /// Pentagon member of ShapeType; never null here.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ShapeType.Pentagon; }
        }

        /// <summary>
        /// Matching pentagon member of ST_ShapeType.
        /// </summary>
        internal override Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007
        {
            get { return Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType.pentagon; }
        }

        #endregion Base class overrides
    }
}
