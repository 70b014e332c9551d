using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Native.TOM
{
    // The rich edit control's Text Object Model (Windows SDK tom.h): the interfaces TextObjectModel reads a
    // document's runs through, declared in their vtable order up to the last member it calls.

    /// <summary>tomBool values a font property reports.</summary>
    public enum Bool
    {
        False = 0,
        True = -1,
    }

    /// <summary>tomUnderline values ITextFont.Underline reports (tomUndefined for mixed text).</summary>
    public enum Underline
    {
        None = 0,
        Double = 3,
        Undefined = -9999999,
    }

    [ComImport, Guid("8CC497C0-A1DF-11CE-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextDocument
    {
        string Name { get; }
        object Selection { get; }
        int StoryCount { get; }
        object StoryRanges { get; }
        int Saved { get; set; }
        float DefaultTabStop { get; set; }
        void New();
        void Open(ref object pVar, int flags, int codePage);
        void Save(ref object pVar, int flags, int codePage);
        int Freeze();
        int Unfreeze();
        void BeginEditCollection();
        void EndEditCollection();
        int Undo(int count);
        int Redo(int count);
        ITextRange Range(int cp1, int cp2);
    }

    [ComImport, Guid("8CC497C2-A1DF-11CE-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextRange
    {
        string Text { get; set; }
        int Char { get; set; }
        ITextRange Duplicate { get; }
        ITextRange FormattedText { get; set; }
        int Start { get; set; }
        int End { get; set; }
        ITextFont Font { get; set; }
        object Para { get; set; }
        int StoryLength { get; }
        int StoryType { get; }
        void Collapse(int start);
        int Expand(int unit);
    }

    [ComImport, Guid("8CC497C3-A1DF-11CE-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextFont
    {
        ITextFont Duplicate { get; set; }
        int CanChange();
        int IsEqual(ITextFont font);
        void Reset(int value);
        int Style { get; set; }
        Bool AllCaps { get; set; }
        int Animation { get; set; }
        int BackColor { get; set; }
        Bool Bold { get; set; }
        Bool Emboss { get; set; }
        int ForeColor { get; set; }
        Bool Hidden { get; set; }
        Bool Engrave { get; set; }
        Bool Italic { get; set; }
        float Kerning { get; set; }
        int LanguageID { get; set; }
        string Name { get; set; }
        Bool Outline { get; set; }
        float Position { get; set; }
        Bool Protected { get; set; }
        Bool Shadow { get; set; }
        float Size { get; set; }
        Bool SmallCaps { get; set; }
        float Spacing { get; set; }
        Bool StrikeThrough { get; set; }
        Bool Subscript { get; set; }
        Bool Superscript { get; set; }
        Underline Underline { get; set; }
        int Weight { get; set; }
    }

    internal static class NativeMethods
    {
        // EM_GETOLEINTERFACE hands back the control's IRichEditOle and returns nonzero (BOOL); 0 means it failed.
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int SendMessage(HandleRef hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.IUnknown)] out object lParam);
    }
}
