/*
 * Declares internal interfaces that extend base editor contracts: hypertext gains URL style,
 * color, hint and jump-event members; notification gains FirstChanged and LastChanged indexes;
 * spelling gains a spell color. Each Assign copies settings from another instance of the same
 * interface.
 */
using VelneNo.Common;
using VelneNo.Editor.TextSource;
using System.Drawing;

namespace VelneNo.Editor
{
    internal interface IHyperTextEx : IHyperText
    {
        void Assign(IHyperTextEx source);
        void UrlJump(string text);
        void ResetUrlStyle();
        void ResetUrlColor();
        void ResetShowHints();
        bool ShowHints
        {
            get;
            set;
        }
        FontStyle UrlStyle
        {
            get;
            set;
        }
        Color UrlColor
        {
            get;
            set;
        }
        event UrlJumpEvent JumpToUrl;
    }
    internal interface INotifyEx : INotify, IUpdate
    {
        int FirstChanged
        {
            get;
        }
        int LastChanged
        {
            get;
        }
    }
    internal interface ISpellingEx : ISpelling
    {
        void Assign(ISpellingEx source);
        void ResetSpellColor();
        Color SpellColor
        {
            get;
            set;
        }
    }
}
