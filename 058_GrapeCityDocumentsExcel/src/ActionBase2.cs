namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A form field action (script, submit or reset). Actions chain: Next is the action that runs
    /// after this one, null for the last.
    /// </summary>
    internal abstract class ActionBase2
    {
        public ActionBase2 Next { get; set; }
    }
}
