namespace VelneNo.Common
{
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class StringConsts : GrapeCity.QuaveRen.Design.Editor.StringConsts
    {
        public StringConsts() { }
    }
}
