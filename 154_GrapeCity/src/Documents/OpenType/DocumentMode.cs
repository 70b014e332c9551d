namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Write state of a document: idle (mutable), saving, finishing a save, or writing between StartDoc and EndDoc. The other names are those its callers use for the same states.
    /// </summary>
    internal enum DocumentMode
    {
        Idle = 0,
        None = Idle,
        Mutable = Idle,
        a = Idle,
        Saving = 1,
        Finalizing = 2,
        StartDoc = 3,
        StartEndDoc = StartDoc,
        c = StartDoc
    }
}
