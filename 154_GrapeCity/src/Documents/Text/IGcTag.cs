namespace GrapeCity.Documents.Text
{
    /// <summary>A caller's object attached to a text run; formats compare it with Equals.</summary>
    public interface IGcTag
    {
    }
}
