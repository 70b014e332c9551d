/*
 * Replaces ListOptions' int Count with a bool; ListOptions-typed references still see the int.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FlagOptions : ListOptions
    {
        public bool Count
        {
            get { return this.flag; }
            set { this.flag = value; }
        }
        private bool flag;

    }
}
