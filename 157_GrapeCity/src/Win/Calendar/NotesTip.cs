/*
 * An owner-drawn tooltip that lists a set of notes for a month view. On popup it stacks the notes
 * top to bottom with padding and a gap between them, stores each note's rectangle on the note, and
 * sizes the tip to fit them. The draw handler paints a tooltip background, then hands each note to
 * the month view's data for drawing. Notes must be set before the tip pops up; with a null or
 * empty list the size is zero and nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Calendar
{
    internal class NotesTip : ToolTip
    {
        private static readonly Padding _padding = new Padding(2);
        private static readonly int _space = 2;

        private MonthView _monthView;
        private IList<NoteData> _notes;
        private Font _font;

        public IList<NoteData> Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        public Font NoteFont
        {
            get { return _font; }
            set { _font = value; }
        }

        public NotesTip(MonthView owner)
        {
            _monthView = owner;
            OwnerDraw = true;
            Popup += new PopupEventHandler(NotesTip_Popup);
            Draw += new DrawToolTipEventHandler(NotesTip_Draw);
        }

        private void NotesTip_Popup(object sender, PopupEventArgs e)
        {
            if (OwnerDraw)
            {
                if (Notes == null || Notes.Count < 1)
                {
                    e.ToolTipSize = Size.Empty;
                    return;
                }

                // With the 2-pixel padding and gap, notes of 50x10 and 30x12 go at (2,2) and
                // (2,14). The total height is 2+10+2+12+2 = 28, and the width is 50+4 = 54.
                int y = _padding.Top;
                int maxWidth = 0;
                for (int i = 0; i < Notes.Count; i++)
                {
                    if (i > 0)
                        y += _space;
                    Size noteSize = Notes[i].NoteSize;
                    // The rectangle is stored on the note itself, so layout must run before
                    // drawing.
                    Notes[i].NoteRectangle = new Rectangle(new Point(_padding.Left, y), noteSize);
                    y += noteSize.Height;
                    maxWidth = Math.Max(noteSize.Width, maxWidth);
                }
                y += _padding.Bottom;
                e.ToolTipSize = new Size(maxWidth + _padding.Horizontal, y);
            }
        }

        private void NotesTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (Notes == null || Notes.Count < 1)
            {
                return;
            }

            if (Application.RenderWithVisualStyles)
            {
                VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                renderer.DrawBackground(e.Graphics, e.Bounds);
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Info, e.Bounds);
                // Width and height are reduced by one so the frame's right and bottom edges stay
                // inside the bounds.
                e.Graphics.DrawRectangle(SystemPens.WindowFrame, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
            }

            Font32 noteFont;
            Style style = _monthView.Data.GetDayStyle(true, out noteFont);
            Font32 dayFont = _monthView.Data.CreateNoteFont(noteFont);

            using (Graphics32 g = Graphics32.FromGraphics(e.Graphics))
            {
                for (int i = 0; i < Notes.Count; i++)
                {
                    // Every note gets the same font before it is drawn.
                    Notes[i].NoteFont32 = dayFont;
                    _monthView.Data.DrawNote(g, Notes[i], Color.Transparent, SystemColors.InfoText);
                }
            }
            // Both fonts are made again on each draw and disposed once all notes are drawn.
            if (noteFont != null)
                noteFont.Dispose();
            if (dayFont != null)
                dayFont.Dispose();
        }
    }
}
