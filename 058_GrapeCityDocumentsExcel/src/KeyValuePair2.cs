/*
 * Key and value string pair; Clone is a plain member copy of both strings.
 */
namespace GrapeCity.Documents.Excel
{
    internal class KeyValuePair2
    {
        public string Key;
        public string Value;

        public KeyValuePair2 Clone()
        {
            return (KeyValuePair2)MemberwiseClone();
        }
    }
}
