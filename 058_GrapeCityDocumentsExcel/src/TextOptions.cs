/*
 * Text option strings such as alias, formula, prefix, suffix, pattern and culture. Clone is a
 * member copy, which gives a separate object since the strings themselves cannot be changed in
 * place.
 */
namespace GrapeCity.Documents.Excel
{
    internal class TextOptions
    {
        public string Alias;
        public string Formula;
        public string Prefix;
        public string Suffix;
        public string Separator;
        public string Pattern;
        public string Culture;
        public string Comment;
        public string Reference;
        public string Source;
        public string Target;

        public TextOptions Clone()
        {
            return (TextOptions)MemberwiseClone();
        }
    }
}
