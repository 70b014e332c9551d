/*
 * An ActionBase2 with an Enabled flag, false at start, and a field-definition list created once
 * per instance; with no setter, callers add to that list in place.
 */
using GrapeCity.Documents.Pdf.Actions;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal class ResetFormAction : ActionBase2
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
        public ResetFormAction() { }
    }
}
