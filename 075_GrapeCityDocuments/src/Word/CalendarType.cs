/*
 * Names calendar systems with explicit integer codes 0 to 14. Gregorian is 0, so an unassigned
 * value reads as Gregorian rather than None, which is 14.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CalendarType
    {
        Gregorian = 0,
        Hijri = 1,
        Umalqura = 2,
        Hebrew = 3,
        Taiwan = 4,
        Japan = 5,
        Thai = 6,
        Korea = 7,
        Saka = 8,
        GregorianTransliteratedEnglish = 9,
        GregorianTransliteratedFrench = 10,
        GregorianUs = 11,
        GregorianMeFrench = 12,
        GregorianArabic = 13,
        None = 14, 
    }
#pragma warning restore 1591
}
