namespace GrapeCity.CalcEngine
{
    public enum WorkbookCompatibility
    {
        /// <summary>
        /// Latest is the same value as Version2 and Default is the same as Version1, so Default is
        /// not Latest.
        /// </summary>
        Version1 = 1,
        Version2 = 2,
        Latest = Version2,
        Default = Version1,
    }
}
