/*
 * Converts between comma-separated text and a list of integers in both directions, passing null
 * through unchanged and accepting only the C# and Java script languages.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class IntListConverter : ValueConverter<string, List<int>, IntListConverter>
    {
        public override List<int> ConvertTo(string text)
        {
            if (text == null)
            {
                return null;
            }
            // Empty pieces are dropped and any piece that int.TryParse rejects is skipped without
            // error, so "1,,x,3" yields [1, 3].
            return (from a in text.Split(new char[]
            {
                ','
            }, StringSplitOptions.RemoveEmptyEntries)
                    let b = a
                    let c = int.TryParse(b, out var value) ? value : ((int?)null)
                    where c.HasValue
                    select c.Value).ToList();
        }

        public override string ConvertBack(List<int> values)
        {
            if (values == null)
            {
                return null;
            }
            // Writes values without spaces, so [1, 3] becomes "1,3", which ConvertTo reads back as
            // the same list.
            return string.Join(",", values);
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }
}
