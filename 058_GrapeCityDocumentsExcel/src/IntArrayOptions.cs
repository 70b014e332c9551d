/*
 * Turns Count into an int array and Sorted into its own bool, both hiding the ListOptions members
 * of the same names.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class IntArrayOptions:ListOptions
    {
        public int[] Count
        {
            get { return this.countValues; }
            set { this.countValues = value; }
        }
        private int[] countValues;

        public bool Sorted
        {
            get { return this.sortedValues; }
            set { this.sortedValues = value; }
        }
        private bool sortedValues;

        public override ElementStyle Clone()
        {
            IntArrayOptions clone = (IntArrayOptions)base.Clone();
            // The shallow base copy leaves both objects on one array; copying, say, {3,1,2} into a
            // new array lets the clone change entries independently. A null Count stays null.
            if (this.Count != null)
            {
                clone.Count = new int[this.Count.Length];
                Array.Copy(this.Count, clone.Count, this.Count.Length);
            }
            return clone;
        }
    }
}
