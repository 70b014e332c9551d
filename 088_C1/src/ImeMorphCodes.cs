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
        Automatic = 0x08000000,
    }

    /// <summary>The CLSCTX value ImeService creates the language object with (CLSCTX_SERVER).</summary>
    enum ClassContext
    {
        InProcessServer = 0x1,
        LocalServer = 0x4,
        RemoteServer = 0x10,
        Server = InProcessServer | LocalServer | RemoteServer,
    }

    /// <summary>The input scope ImeExtender passes to SetInputScope (the InputScope values of inputscope.h, cast from
    /// InputScopeNameValue).</summary>
    enum InputScopeKind
    {
        Default = 0,
    }

    /// <summary>The result of IFELanguage.GetJMorphResult (msime.h MORRSLT); the unions are read through their first member.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    struct MorphResult
    {
        public uint Size;
        public IntPtr Output;
        public ushort OutputLength;
        public IntPtr Reading;
        public ushort ReadingLength;
        public IntPtr InputPositions;
        public IntPtr OutputWordIndexes;
        public IntPtr ReadingWordIndexes;
        public IntPtr MonoRubyPositions;
        public IntPtr WordDescriptors;
        public int WordDescriptorCount;
        public IntPtr Private;
    }

    /// <summary>One word of a morphological result (msime.h WDD).</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    struct WordDescriptor
    {
        public ushort DisplayPosition;
        public ushort ReadPosition;
        public ushort DisplayLength;
        public ushort ReadLength;
        public uint Reserved1;
        public ushort PartOfSpeech;
        public ushort Flags;
        public IntPtr Reserved;
    }
}
