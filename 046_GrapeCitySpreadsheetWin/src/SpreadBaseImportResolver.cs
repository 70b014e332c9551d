/*
 * Hooks into OpenXml import for attribute, element, drawing and end-of-element resolution. Every
 * override here forwards its arguments unchanged to ImportResolver and returns the base result, so
 * import behaves exactly as the base resolver does.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using System.Xml;

namespace GrapeCity.Spreadsheet.Win
{
    class SpreadBaseImportResolver : ImportResolver
    {
        public override bool ResolveAttribute(string elementName, ImportContext context, object contextObject, XmlReader contextReader)
        {
            return base.ResolveAttribute(elementName, context, contextObject, contextReader);
        }

        public override void CompleteReadingElement(string elementName, ImportContext context, object contextObject)
        {
            base.CompleteReadingElement(elementName, context, contextObject);
        }

        public override bool ResolveElement(PackagePart packagePart, ImportContext context, object contextObject, XmlReader contextReader)
        {
            return base.ResolveElement(packagePart, context, contextObject, contextReader);
        }

        /// <summary>
        /// Forwards the prefix, rId and worksheet unchanged; because the class and method are not
        /// sealed, a subclass can override drawing handling here.
        /// </summary>
        internal override bool ResolveDrawing(PackagePart packagePart, ImportContext context, string prefix, string rId, Worksheet worksheet)
        {
            return base.ResolveDrawing(packagePart, context, prefix, rId, worksheet);
        }

        internal override void RemoveDrawing(ImportContext context, Worksheet worksheet)
        {
            base.RemoveDrawing(context, worksheet);
        }
    }
}
