using System;

/// <summary>
/// The request and mode codes of the IME's morphological query that ImeService passes to INativeTextService.Query (the
/// IFELanguage.GetJMorphResult codes of the Windows SDK's msime.h: FELANG_REQ_* and FELANG_CMODE_*). The type name is the
/// one ImeService uses; it is not the licence interface ILicenseInfo&lt;TProduct&gt;.
/// </summary>
internal interface ILicenseInfo
{
    enum ConversionRequest
    {
        Convert = 0x00010000,
        Reconvert = 0x00020000,
        Reverse = 0x00030000,
    }

    [Flags]
    enum ConversionMode
    {
        MonoRuby = 0x0002,
        PreConvert = 0x0200,
        MergeCandidates = 0x1000,
        BestFirst = 0x4000,
    }
}
