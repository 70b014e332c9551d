namespace GrapeCity.Native
{
    /// <summary>What a rich text layout block holds: a text run, a line break or a picture.</summary>
    internal enum RichTextBlockType
    {
        Run,
        Picture,
        LineBreak,
    }
}
