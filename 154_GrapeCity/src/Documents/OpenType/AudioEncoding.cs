namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Sample encodings of sound objects (the E entry).
    /// </summary>
    internal enum AudioEncoding
    {
        Raw = 0,
        Pcm = Raw,
        Signed = 1,
        MuLaw = 2,
        Mulaw = MuLaw,
        ALaw = 3
    }
}
