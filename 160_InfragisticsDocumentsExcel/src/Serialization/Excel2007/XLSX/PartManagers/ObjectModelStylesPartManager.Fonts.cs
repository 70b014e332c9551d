using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal partial class ObjectModelStylesPartManager : StylesPartManager
    {
        /// <summary>The fonts element: the save manager's fonts, which the xfs refer to by index.</summary>
        private void SaveFontsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteFontsElement(
                this,
                (uint?)saveManager.Fonts.Count);
            saveManager.Fonts.ForEach(f => this.SaveFontElement(f));
            this.XmlWriteManager.WriteEndElement();
        }
    }
}
