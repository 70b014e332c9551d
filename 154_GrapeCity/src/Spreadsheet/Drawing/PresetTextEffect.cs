namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A text's preset effect (WordArt style): values 0..49 are the indexes of the built-in presets that
    /// TextEffectFormatImpl.CreatePreset builds; Unspecified is the value past them, which IndexTextEffect
    /// answers when a format matches no preset.
    /// </summary>
    public enum PresetTextEffect
    {
        Unspecified = 50,
    }
}
