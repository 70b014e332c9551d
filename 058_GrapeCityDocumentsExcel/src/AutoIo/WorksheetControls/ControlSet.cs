/*
 * Gives a label to a list of OptionGroup entries, starting the chain ControlSet, OptionGroup,
 * ControlGroup, Panel that these types build.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class ControlSet
    {
        private string label;
        /// <summary>
        /// Entries stays null until assigned and is stored by reference.
        /// </summary>
        private IReadOnlyList<OptionGroup> entries;

        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                this.label = value;
            }
        }

        public IReadOnlyList<OptionGroup> Entries
        {
            get
            {
                return this.entries;
            }

            set
            {
                this.entries = value;
            }
        }
    }
}
