/*
 * Key and value string pair; Clone is a plain member copy of both strings.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FilterRule
    {
        public string Key;
        public string Value;

        public FilterRule Clone()
        {
            return (FilterRule)MemberwiseClone();
        }
    }
}
