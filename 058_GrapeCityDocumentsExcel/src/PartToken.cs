/*
 * A token string with a required flag; ColumnPart.Clone copies each one through this member copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PartToken
    {

        public string Token;
        public bool IsRequired;

        public PartToken Clone()
        {
            return (PartToken)MemberwiseClone();
        }
    }
}
