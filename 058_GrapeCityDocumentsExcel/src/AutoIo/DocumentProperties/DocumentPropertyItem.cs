/*
 * Describes one document property by name, with its value as text, a label, a description and a
 * PropertyValue that records the value's kind. Value and ValueInfo are separate fields, so setting
 * one does not update the other and the two may disagree.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class DocumentPropertyItem
    {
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
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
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
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
        /// <summary>
        /// Null until set; when present, its Kind tells which of its typed string fields was
        /// assigned last.
        /// </summary>
        public PropertyValue ValueInfo
        {
            get
            {
                return valueInfo;
            }
            set
            {
                valueInfo = value;
            }
        }
        private string name;

        private string value;

        private string label;

        private string description;

        private PropertyValue valueInfo;
    }
}
