/*
 * Names a group of ControlGroup options. ControlSet.Entries lists OptionGroup objects.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class OptionGroup
    {
        private string name;
        /// <summary>
        /// Options is stored by reference and stays null until set. Its order is whatever the
        /// caller supplies.
        /// </summary>
        private IReadOnlyList<ControlGroup> options;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public IReadOnlyList<ControlGroup> Options
        {
            get
            {
                return this.options;
            }

            set
            {
                this.options = value;
            }
        }
    }
}
