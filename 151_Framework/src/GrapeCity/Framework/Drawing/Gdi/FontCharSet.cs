namespace GrapeCity.Framework.Drawing.Gdi
{
    /// <summary>Character sets of a LOGFONT (lfCharSet); Default is DEFAULT_CHARSET.</summary>
    internal enum FontCharSet : byte
    {
        Default = 1,
    }
}
