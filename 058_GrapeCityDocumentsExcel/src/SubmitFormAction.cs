/*
 * An ActionBase2 describing a form submission: a Target string, a list of field definitions, an
 * Enabled flag, four include or exclude flags and a SubmitFormat value. All flags start false and
 * the format starts at its type's default. The Fields list is created once per instance and has no
 * setter, so callers add definitions to it in place.
 */
using GrapeCity.Documents.Pdf.Actions;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal class SubmitFormAction:ActionBase2
    {
        private readonly List<ActionFieldsBase.IFieldDef> fields = new List<ActionFieldsBase.IFieldDef>();

        public List<ActionFieldsBase.IFieldDef> Fields
        {
            get { return fields; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        private bool enabled;

        public SubmitFormAction() { }

        /// <summary>
        /// Only sets Target; every other member keeps its default, and a null target is stored as
        /// is.
        /// </summary>
        public SubmitFormAction(string target)
        {
            Target = target;
        }

        public string Target
        {
            get { return target; }
            set { target = value; }
        }
        private string target;

        public bool IncludeNotes
        {
            get { return includeNotes; }
            set { includeNotes = value; }
        }
        private bool includeNotes;

        public bool IncludeAttachments
        {
            get { return includeAttachments; }
            set { includeAttachments = value; }
        }
        private bool includeAttachments;

        public bool ExcludeEmpty
        {
            get { return excludeEmpty; }
            set { excludeEmpty = value; }
        }
        private bool excludeEmpty;

        public bool IncludeHidden
        {
            get { return includeHidden; }
            set { includeHidden = value; }
        }
        private bool includeHidden;

        public FormFieldSubmitFormatType SubmitFormat
        {
            get { return submitFormat; }
            set { submitFormat = value; }
        }
        private FormFieldSubmitFormatType submitFormat;

    }
}
