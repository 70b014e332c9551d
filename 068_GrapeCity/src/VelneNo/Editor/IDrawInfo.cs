/*
 * Resettable bundle of draw details: text, selection flag, style and TextStyle, character, line,
 * gutter image and page.
 */
namespace VelneNo.Editor
{
    using VelneNo.Syntax;
    using System;

    internal interface IDrawInfo
    {
        void Reset();

        string Text { get; set; }
        bool Selection { get; set; }
        short Style { get; set; }
        int Char { get; set; }
        int Line { get; set; }
        int GutterImage { get; set; }
        TextStyle TextStyle { get; set; }
        int Page { get; set; }
    }
}
