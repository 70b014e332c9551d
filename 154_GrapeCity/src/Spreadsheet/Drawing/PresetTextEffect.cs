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
        Style1 = 0, Style2, Style3, Style4, Style5, Style6, Style7, Style8, Style9, Style10,
        Style11, Style12, Style13, Style14, Style15, Style16, Style17, Style18, Style19, Style20,
        /// <summary>Takes the WordArt style off (next free number).</summary>
        ClearWordArt = 51,
    }
}
