using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    /// <summary>
    /// Control.CtrlProp.xml를 작성하는 클래스
    /// </summary>
    sealed class ControlWriter : PackagePartWriter<Control>
    {
        /// <summary>
        /// Delegate for processing Control
        /// </summary>
        /// <param name="control">Control to Save</param>
        /// <param name="packagePart">Object returned from Package 
        /// related to Control</param>
        /// <param name="context">Export context</param>
        public override void Save(Control control, PackagePart packagePart, ExportContext context)
        {
            using (XmlWriter writer = GetWriter(packagePart))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("formControlPr", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                // The objectType attribute must be written before the control adds its own
                // attributes or child content.
                writer.WriteAttributeString("objectType", OpenXmlHelper.GetObjectType(control, true));
                control.ExportCtrlProp(writer, context);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
