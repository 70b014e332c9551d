/*
 * Keeps a static table of five eras, newest first, each with its start instant, base year and
 * three names. JapaneseCalendar walks the table in order, and the era parts read names from it.
 */
using System;


namespace GrapeCity.Documents.Excel
{
    // 文化形式的记录。
    internal class EraInfo
    {
        // 记录文化形式的完整列表。
        internal static readonly EraInfo[] Eras;

        internal int Id;

        // 进入元年的 DateTime 刻度数。
        internal long StartTicks;

        // 需要在文化形式中用于获取元年的年数的常数。
        internal int BaseYear;

        internal int FirstEraYear;

        internal int MaxEraYear;

        // 文化形式的名称。例： 昭和
        internal readonly string FullName;

        // 文化形式的简短表达形式。
        internal readonly string KanjiAbbreviation;

        // 文化形式的固定名称。例： S
        internal readonly string LatinAbbreviation;


        static EraInfo()
        {
            // Order matters here. Lookups return the first entry whose StartTicks is at or before
            // a date, so entries must stay sorted by descending start.
            Eras = new EraInfo[5];
            Eras[0] = new EraInfo(5, 2019, 5, 1, 2018, 1, 7981, "令和", "令", "R");
            Eras[1] = new EraInfo(4, 1989, 1, 8, 1988, 1, 31, "平成", "平", "H");
            Eras[2] = new EraInfo(3, 1926, 12, 25, 1925, 1, 64, "昭和", "昭", "S");
            Eras[3] = new EraInfo(2, 1912, 7, 30, 1911, 1, 15, "大正", "大", "T");
            Eras[4] = new EraInfo(1, 1868, 1, 1, 1867, 1, 45, "明治", "明", "M");
        }

        internal EraInfo(int id, int year, int month, int day, int baseYear, int firstEraYear, int maxEraYear, string fullName, string kanjiAbbreviation, string latinAbbreviation)
        {
            this.Id = id;
            this.BaseYear = baseYear;
            this.FirstEraYear = firstEraYear;
            this.MaxEraYear = maxEraYear;
            // StartTicks is the start of the given day, so that whole day already belongs to the
            // era, and the previous day belongs to the next entry in the table.
            this.StartTicks = new DateTime(year, month, day).Ticks;
            this.FullName = fullName;
            this.KanjiAbbreviation = kanjiAbbreviation;
            this.LatinAbbreviation = latinAbbreviation;
        }
    }
}
