/*
 * Flags naming settings tabs, which can be combined, e.g. General|Keymapping = 0x0009.
 */
using System;

namespace VelneNo.Editor.Dialogs
{
    [Flags]
    internal enum EditorSettingsTab
    {
        None = 0x0000,
        General = 0x0001,
        Additional = 0x0002,
        FontsAndColors = 0x0004,
        Keymapping = 0x0008
    }
}
