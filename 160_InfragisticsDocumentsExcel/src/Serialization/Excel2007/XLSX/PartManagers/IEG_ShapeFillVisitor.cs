/*
 * Converts each kind of shape fill into a DrawingML fill properties object: image, no fill or
 * solid. The visit methods are explicit interface implementations, so callers reach them only
 * through IShapeFillVisitor. The shared Instance holds no state. Only the image case uses the
 * document manager, which it calls to create the image part.
 */
using System;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    /// <summary>
    /// Converts shape fills to drawing fill properties.
    /// </summary>
    internal class IEG_ShapeFillVisitor : IShapeFillVisitor<ObjectModelExcelDocumentManager, IEG_FillProperties>
    {
        #region Member Variables

        internal static readonly IEG_ShapeFillVisitor Instance = new IEG_ShapeFillVisitor();

        #endregion Member Variables



        #region Methods

        IEG_FillProperties IShapeFillVisitor<ObjectModelExcelDocumentManager, IEG_FillProperties>.VisitImage(ShapeFillImage fill, ObjectModelExcelDocumentManager argument)
        {
            // Blocks on GetResult until the image part exists; only the string half of the
            // returned pair is used, becoming the blip's Embed reference, and the Uri is ignored.
            Tuple<Uri, string> imgInfo = argument.CreateImagePart(fill.Image, null).GetResult();

            return
                new CT_BlipFillProperties
                {                    
                    Blip = 
                        new CT_Blip
                        {
                            Embed = imgInfo.Item2
                        }
                };              
        }

        IEG_FillProperties IShapeFillVisitor<ObjectModelExcelDocumentManager, IEG_FillProperties>.VisitNoFill(ShapeFillNoFill fill, ObjectModelExcelDocumentManager argument)
        {
            return new CT_NoFillProperties();
        }

        IEG_FillProperties IShapeFillVisitor<ObjectModelExcelDocumentManager, IEG_FillProperties>.VisitSolid(ShapeFillSolid fill, ObjectModelExcelDocumentManager argument)
        {
            return ObjectModelDrawingPartManager.CreateCT_SolidFillProperties(fill.ColorInfo);
        }

        #endregion Methods
    }
}
