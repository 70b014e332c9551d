/*
 * Converts a shape's outline into DrawingML line properties by visiting the outline's concrete
 * kind. The outline kinds shown are no outline and solid. Each visit builds a fresh
 * CT_LineProperties, sets its fill, then copies any head and tail line-end settings. The shared
 * Instance holds no state, so one object serves every call.
 */
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal class CT_ShapeOutlineVisitor : IShapeOutlineVisitor<ObjectModelExcelDocumentManager, CT_LineProperties>
    {
        #region Member Variables

        internal static readonly CT_ShapeOutlineVisitor Instance = new CT_ShapeOutlineVisitor();

        #endregion Member Variables

        #region Methods

        /// <summary>
        /// Copies each line-end setting only when the outline has one, so an absent end leaves
        /// HeadEnd or TailEnd unassigned rather than set to null.
        /// </summary>
        static private void PopulateLineEndProperties2007(ShapeOutline outline, CT_LineProperties lineProperties)
        {
            if (outline.HeadEndProperties != null)
            {
                lineProperties.HeadEnd = outline.HeadEndProperties;
            }

            if (outline.TailEndProperties != null)
            {
                lineProperties.TailEnd = outline.TailEndProperties;
            }
        }

        public CT_LineProperties VisitNoOutline(ShapeOutlineNoOutline outline, ObjectModelExcelDocumentManager argument)
        {
            var lineProps = new CT_LineProperties();
            // An explicit no-fill marks the line as not drawn; the end settings are still carried
            // over after it.
            lineProps.Fill = new CT_NoFillProperties();

            CT_ShapeOutlineVisitor.PopulateLineEndProperties2007(outline, lineProps);

            return lineProps;
        }

        public CT_LineProperties VisitSolid(ShapeOutlineSolid outline, ObjectModelExcelDocumentManager argument)
        {
            var lineProps = new CT_LineProperties();
            // Uses the same solid-fill helper as the solid shape fill visitor, so outline colors
            // and fill colors serialize the same way.
            lineProps.Fill = ObjectModelDrawingPartManager.CreateCT_SolidFillProperties(outline.ColorInfo);


            // A width of zero counts as unset, so W stays unassigned instead of recording a zero
            // width.
            if(outline.WidthInternal != 0)
            {
                lineProps.W = new ST_LineWidth(outline.WidthInternal);
            }

            CT_ShapeOutlineVisitor.PopulateLineEndProperties2007(outline, lineProps);

            return lineProps;
        }
        #endregion Methods
    }
}
