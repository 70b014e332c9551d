/*
 * Declares text drawing options: how hotkey prefixes are shown, combinable layout flags, and
 * trimming modes.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal enum HotkeyPrefix
    {
        None = 0,
        Show = 1,
        Hide = 2,
    }


    [Flags]
    internal enum StringFormatFlags
    {
        /// <summary>
        /// Each flag has its own bit, so for example MultiLine | WordWrap is 0x0A00.
        /// </summary>
        Nothing = 0,
        DirectionRightToLeft = 0x0001,
        LineLimit = 0x0100,
        MultiLine = 0x0200,
        NoWrap = 0x0400,
        WordWrap = 0x0800,
        RightToLeft = 0x1000,
        Vertical = 0x2000,
        NoClip = 0x4000,
        ExpandTabs = 0x8000,
    }

    internal enum StringTrimming
    {
        None = 0,
        Character = 1,
        Word = 2,
        EllipsisCharacter = 3,
        EllipsisWord = 4,
        EllipsisPath = 5,
    }
}
