namespace Valtatia.PcsServicePlugins.OpenText.DataStructures
{
    /// <summary>
    /// An EDI message sent back to the buyer: its text is ToString(), and MessageNumber is the SMS
    /// order it answers.
    /// </summary>
    public interface IEdiResponse
    {
        long MessageNumber { get; }
    }
}
