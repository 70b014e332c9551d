/*
 * Extends ElementStyle with list settings: an int Count, Sorted, Distinct and Ordered flags, and a
 * string array of Items. Ordered starts true, the other flags false, Count zero.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ListOptions:ElementStyle
    {
        public int Count
        {
            get { return this.count; }
            set { this.count = value; }
        }
        private int count;

        public bool Sorted
        {
            get { return this.sorted; }
            set { this.sorted = value; }
        }
        private bool sorted;

        public bool Distinct
        {
            get { return this.distinct; }
            set { this.distinct = value; }
        }
        private bool distinct;

        public bool Ordered
        {
            get { return ordered; }
            set { ordered = value; }
        }
        private bool ordered = true;

        public string[] Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
        private string[] items;

        private System.Collections.Generic.List<string> altContentItems = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> contentItems = new System.Collections.Generic.List<string>();
        public override ElementStyle Clone()
        {
            // Starts from the base shallow copy; when AltContent or Content holds a List<string>,
            // its strings are copied into a new list stored in the clone's private altContentItems
            // or contentItems field, and any other type, or null, skips that copy.
            ListOptions clone = (ListOptions)base.Clone();
            if (base.AltContent is List<string>) clone.altContentItems = new List<string>((List<string>)base.AltContent);
            if (Content is List<string>) clone.contentItems = new List<string>((List<string>)Content);
            return clone;
        }
    }
}
