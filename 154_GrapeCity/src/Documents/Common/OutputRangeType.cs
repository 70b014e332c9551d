namespace GrapeCity.Documents.Common
{
    internal enum OutputRangeType
    {
        All = 0,

#if !NOSAD

        PageList = 1,

        PageRange = 2
#endif
    }
}
