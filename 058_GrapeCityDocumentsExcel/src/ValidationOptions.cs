/*
 * Enabled flag, off by default, with name, formula and comment strings; Clone returns a plain
 * member copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ValidationOptions
    {
        public bool IsEnabled=false;
        public string Name;
        public string Formula;
        public string Comment;

        public ValidationOptions Clone()
        {
            return (ValidationOptions)MemberwiseClone();
        }

    }
}
