/*
 * An attribute that carries one settable label string, stored exactly as passed.
 */
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    public class LabelAttribute : Attribute
    {
        private string label;
        public LabelAttribute(string label)
        {
            this.label = label;
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}
