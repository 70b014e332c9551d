/*
 * Base import hook whose members all do nothing: each resolve method returns false and the
 * completion and removal methods are empty, so a subclass overrides only the cases it handles.
 */
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    internal class ImportResolver
    {
        /// <summary>
        /// Construction is open only to this assembly and to derived classes, so a plain instance
        /// serves as the do-nothing default.
        /// </summary>
        protected internal ImportResolver()
        {
        }

        public virtual bool ResolveElement(PackagePart packagePart, ImportContext context, object contextObject, XmlReader contextReader)
        {
            return false;
        }

        public virtual bool ResolveAttribute(string elementName, ImportContext context, object contextObject, XmlReader contextReader)
        {
            return false;
        }

        public virtual void CompleteReadingElement(string elementName, ImportContext context, object contextObject)
        {
        }

        internal virtual bool ResolveDrawing(PackagePart packagePart, ImportContext context, string prefix, string rId, Worksheet worksheet)
        {
            return false;
        }

        internal virtual void RemoveDrawing(ImportContext context, Worksheet worksheet)
        {
        }
    }
}
