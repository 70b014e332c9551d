/*
 * Licensed features as bit flags; each Pro value includes its base feature's bit.
 */
using System;

namespace GrapeCity.Licenses {
    [FlagsAttribute]
    internal enum Features {
        None = 0,

        Engine = 1,
        EnginePro = Engine | 0x2,

        Export = 0x4,
        ExportPro = Export | 0x8,

        WebViewer = 0x10,
        WebDesigner = 0x20,

        WinViewer = 0x40,
        WinDesigner = 0x80,

        EditorPane = 0x100,

        WebFormsViewer = 0x200,

        /// <summary>
        /// 0x1FFF sets the low thirteen bits, covering every feature flag defined here.
        /// </summary>
        Professional = 0x1FFF,
        Standard = Engine | Export | WinViewer | EditorPane,
    }
}
