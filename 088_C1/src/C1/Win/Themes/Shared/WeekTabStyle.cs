/*
 * Three enums with identical members, each mapping Office2007 to 0 and Office2016 to 1.
 */
namespace C1.Win.Themes.Shared
{
    internal enum WeekTabStyle
    {
        Office2007 = 0,
        Office2016 = 1,
    }

    internal enum WeekTabStyle1
    {
        Office2007 = 0,
        Office2016 = 1,
    }

    internal enum WeekTabStyle2
    {
        Office2007 = 0,
        Office2016 = 1,
    }
}
