/*
 * Draws calendar notes inside the day cells of a month view, finds which note or overflow button
 * lies under a point, and provides shared helpers for painting cells. DrawNote works on a note
 * whose rectangle is already laid out. It resolves the note's effective style through GetNoteStyle
 * and GetNoteStyleCore, then paints the background, then an optional image that narrows the
 * remaining bounds, then the text. GetNotesDataByDay gathers a day's notes from active holiday
 * styles, an overridden holiday and the date's own notes. GetNoteDataFromPoint and GetNotesBounds
 * hand that list and the note-area rectangle to CalculateNoteBounds to lay out the visible notes
 * and the more button. The lower helpers strip border and bevel widths off a cell rectangle before
 * filling it and drawing text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Common;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Views.Drawing;
using System.Linq;

namespace GrapeCity.Win.Views
{
    internal partial class MonthView
    {
        internal partial class MonthData : BaseViewData
        {
            /// <summary>
            /// Paints the overflow button as a gray box with three 2x2 dots centred on it, 4 pixels
            /// apart. For example, a centre of (50,20) puts the dots at x = 45, 49 and 53, covering
            /// x 45 to 54. A dot that would not lie fully inside the button is skipped, so a narrow
            /// button shows fewer dots or none. The border is drawn last so it sits on top of the
            /// fill.
            /// </summary>
            private static void DrawMoreNotesButton(Graphics32 g32, Rectangle moreNotesButtonBounds, Color foreColor)
            {
                g32.FillRectangle(Color.FromArgb(216, 216, 216), moreNotesButtonBounds);

                int centerX = moreNotesButtonBounds.Left + moreNotesButtonBounds.Width / 2;
                int centerY = moreNotesButtonBounds.Top + moreNotesButtonBounds.Height / 2;
                Rectangle[] dotsRect =
                {
                    new Rectangle(centerX - 5, centerY - 1, 2, 2),
                    new Rectangle(centerX - 1, centerY - 1, 2, 2),
                    new Rectangle(centerX + 3, centerY - 1, 2, 2)
                };
                foreach (var dotRect in dotsRect)
                    if (moreNotesButtonBounds.Contains(dotRect))
                        g32.FillRectangle(foreColor, dotRect);

                g32.DrawRectangle(Color.FromArgb(205, 205, 205), moreNotesButtonBounds);
            }

            /// <summary>
            /// Draws one laid-out note. The background covers the whole NoteRectangle, and the
            /// content is drawn inside it. Because the image step takes noteBounds by ref and can
            /// shrink it, the image must be drawn before the text so the text starts to the right
            /// of the image.
            /// </summary>
            public void DrawNote(Graphics32 g32, NoteData noteData, Color backColor, Color foreColor)
            {
                NoteStyle noteStyle = GetNoteStyle(noteData, backColor, foreColor);

                // →背景色
                DrawNoteBackground(g32, noteData.NoteRectangle, noteStyle, backColor);

                Rectangle noteBounds = noteData.NoteRectangle;
                // Insets the content by 2 pixels on the left and right and 1 pixel on the top and
                // bottom; a 100x20 note gives a 96x18 content area.
                noteBounds.Inflate(-2, -1);
                if (noteBounds.Width <= 0 || noteBounds.Height <= 0) return;

                // →画像
                IntPtr noteClipState = g32.Save();
                if (noteData.Note.NoteDisplayMode == NoteDisplayMode.Image
                    || noteData.Note.NoteDisplayMode == NoteDisplayMode.ImageWithText)
                {
                    Image image = noteData.Note.Image;
                    bool disabled = !IsValidDate(noteData.Date);
                    // The disabled flag dims the image when the date is outside MinDate..MaxDate
                    // or when the calendar is disabled.
                    DrawNoteImage(g32, noteData, noteStyle, ref noteBounds, image, disabled);
                }

                g32.Restore(noteClipState);

                // Checks again because the image may have used all the width, leaving nothing for
                // text.
                if (noteBounds.Width <= 0 || noteBounds.Height <= 0) return;

                // →ノートテキスト
                noteClipState = g32.Save();
                if (noteData.Note.NoteDisplayMode == NoteDisplayMode.Text
                    || noteData.Note.NoteDisplayMode == NoteDisplayMode.ImageWithText)
                {
                    DrawNoteText(g32, noteData, noteStyle, noteBounds);
                }
                g32.Restore(noteClipState);
            }

            /// <summary>
            /// Chooses between a rounded gradient bar and a flat fill. Always gives the bar. Hover
            /// gives the bar only if the mouse cursor, converted to view coordinates, is inside the
            /// note at paint time, so the result changes with the mouse position. Never and any
            /// other value give a flat fill in the style's back color.
            /// </summary>
            private void DrawNoteBackground(Graphics32 g32, Rectangle noteRectangle,
                NoteStyle noteStyle, Color backColor)
            {
                bool isButtonDraw = false;

                switch (noteStyle.BarDisplayMode)
                {
                    case BarDisplayMode.Always:
                        isButtonDraw = true;
                        break;
                    case BarDisplayMode.Hover:
                        Point mousePoint = View.PointScreenToView(Control.MousePosition);
                        isButtonDraw = noteRectangle.Contains(mousePoint);
                        break;
                    case BarDisplayMode.Never:
                        break;
                    default:
                        break;
                }

                // →背景色
                if (isButtonDraw)
                {
                    // If the note area has its own back color that is neither empty nor
                    // transparent, it replaces the caller's color as one end of the gradient.
                    if (!NoteArea.BackColor.IsEmpty && NoteArea.BackColor != Color.Transparent)
                        backColor = NoteArea.BackColor;

                    // Draws the bar with a corner radius of 2 and a fixed outline color, shading
                    // between the chosen back color and the style's back color.
                    RoundedGradientButtonHelper.DrawRoundedGradientButton(g32, noteRectangle, 2, Color.FromArgb(176, 196, 222),
                        backColor, noteStyle.BackColor);
                }
                else
                {
                    g32.FillRectangle(noteStyle.BackColor, noteRectangle);
                }
            }

            /// <summary>
            /// Reserves room for the image at the left of noteBounds and draws it clipped to the
            /// original content bounds. The size comes from the style's ImageSize, or else from the
            /// image itself; if either dimension is not positive, the method returns without
            /// reserving space. Otherwise the text area starts imageSize.Width + 2 pixels further
            /// right: a left edge of 10 and a 16-pixel image put the text at 28. This reservation
            /// happens even when the image is not a drawable Bitmap.
            /// </summary>
            private void DrawNoteImage(Graphics32 g32, NoteData noteData, NoteStyle noteStyle,
                ref Rectangle noteBounds, Image image, bool disabled)
            {
                Size imageSize = noteStyle.ImageSize;
                if (imageSize.IsEmpty)
                    imageSize = (image != null) ? image.Size : Size.Empty;
                if (imageSize.Width <= 0 || imageSize.Height <= 0)
                    return;

                Rectangle clipBounds = noteBounds;
                Rectangle imageBounds = new Rectangle(noteBounds.Location, imageSize);
                noteBounds = Rectangle.FromLTRB(
                    noteBounds.Left + imageSize.Width + 2,
                    noteBounds.Top,
                    noteBounds.Right,
                    noteBounds.Bottom);

                Bitmap bmp = image as Bitmap;
                if (bmp == null || bmp.Width <= 0 || bmp.Height <= 0)
                    return;

                // Remembers the current clip so it can be restored after it is narrowed to the
                // content bounds, which keeps oversized images inside the note.
                var CurClip = g32.ClipHandle;

                g32.IntersectClip(clipBounds);

                // None draws the image at its natural size anchored at the top-left of
                // imageBounds. Stretch fills imageBounds and ignores the aspect ratio.
                if (noteStyle.ImageLayoutMode == ImageLayoutMode.None)
                {
                    ImageHelper.Draw(g32, bmp, imageBounds,
                        AlignHorizontal.NotSet, AlignVertical.NotSet, Color.Empty,
                        ImageSizeMode.Normal, false, disabled);
                }
                else if (noteStyle.ImageLayoutMode == ImageLayoutMode.Stretch)
                {
                    ImageHelper.Draw(g32, bmp, imageBounds, ImageSizeMode.StretchImage, disabled);
                }
                else
                {
                    Size drawSize = Size.Empty;
                    // The fit modes keep the aspect ratio, scale one side to the box and centre
                    // the result. For example, a 16x16 box with a 32x16 image under FitToHeight
                    // gives a draw size of 32x16 and an offset of (16-32)/2 = -8, so the image
                    // spills equally to both sides and the clip trims it.
                    if (noteStyle.ImageLayoutMode == ImageLayoutMode.FitToHeight)
                    {
                        // Multiplies before dividing so integer division loses as little precision
                        // as possible.
                        drawSize = new Size(imageBounds.Height * image.Width / image.Height,
                            imageBounds.Height);
                    }
                    else if (noteStyle.ImageLayoutMode == ImageLayoutMode.FitToWidth)
                    {
                        drawSize = new Size(
                            imageBounds.Width,
                            imageBounds.Width * image.Height / image.Width);
                    }

                    imageBounds.Offset((imageBounds.Width - drawSize.Width) / 2,
                        (imageBounds.Height - drawSize.Height) / 2);
                    imageBounds.Size = drawSize;

                    ImageHelper.Draw(g32, bmp, imageBounds, ImageSizeMode.StretchImage, disabled);
                }

                g32.ClipHandle = CurClip;
            }

            /// <summary>
            /// Draws the text on one line, left-aligned and centred vertically. With AutoEllipsis
            /// set, wrapping is turned off and overflowing text is cut at a character and ended
            /// with "...". Otherwise the text is drawn as a single line without an ellipsis.
            /// </summary>
            private void DrawNoteText(
                Graphics32 g32, NoteData noteData, NoteStyle noteStyle, Rectangle noteBounds)
            {
                // Returns early on empty text, so an ImageWithText note without text shows only
                // its image.
                if (string.IsNullOrEmpty(noteData.Text)) return;

                TextFormat strFormat = new TextFormat
                {
                    AlignHorizontal = AlignHorizontal.Left,
                    AlignVertical = AlignVertical.Middle,
                };

                if (NoteArea.AutoEllipsis)
                {
                    strFormat.Trimming = TextTrimming.EllipsisCharacter;
                    strFormat.FormatFlags = GrapeCity.Win.Drawing.TextFormatFlags.NoWrap;
                    TextHelper.DrawEllipsis(
                        g32, noteData.Text, noteData.NoteFont32, noteBounds, strFormat, noteStyle.ForeColor, "...");
                }
                else
                {
                    g32.DrawStringSingleLine(noteData.Text, noteData.NoteFont32, noteBounds, strFormat, noteStyle.ForeColor);
                }
            }

            /// <summary>
            /// Resolves a note's final colors, starting from the style built by GetNoteStyleCore.
            /// An empty back color falls back to the note area's back color, then to the caller's.
            /// For an invalid date, the foreground is set to the style's disabled color or to
            /// system gray text, overriding any foreground the style set. Only after that does an
            /// empty foreground take the caller's color. GetNoteSize passes empty colors because it
            /// needs only the image size.
            /// </summary>
            public NoteStyle GetNoteStyle(NoteData noteData, Color backColor, Color foreColor)
            {
                NoteStyle noteStyle = GetNoteStyleCore(noteData.Note);

                if (noteStyle.BackColor == Color.Empty)
                {
                    if (NoteArea.BackColor != Color.Empty)
                        noteStyle.BackColor = NoteArea.BackColor;
                    else
                        noteStyle.BackColor = backColor;
                }

                bool date_is_valid = IsValidDate(noteData.Date);
                if (!date_is_valid)
                    noteStyle.ForeColor =
                        noteStyle.DisabledForeColor.IsEmpty ? SystemColors.GrayText : noteStyle.DisabledForeColor;

                if (noteStyle.ForeColor == Color.Empty)
                    noteStyle.ForeColor = foreColor;
                return noteStyle;
            }

            /// <summary>
            /// Picks the style in this order: a named style found in NoteStyles and not null; the
            /// note's own NoteStyle; DefaultNoteStyle; a new NoteStyle. Each result is a Clone or a
            /// new instance, never the stored object. A name that does not resolve falls through to
            /// the next choice.
            /// </summary>
            private NoteStyle GetNoteStyleCore(CalendarNote note)
            {
                NoteStyle noteStyle = null;

                if (note.NoteStyleName != null)
                {
                    if (NoteStyles.IsContain(note.NoteStyleName))
                    {
                        noteStyle = NoteStyles[note.NoteStyleName];
                        if (noteStyle != null)
                            return (NoteStyle)noteStyle.Clone();
                    }
                }

                if (note.NoteStyle != null)
                {
                    noteStyle = (NoteStyle)note.NoteStyle.Clone();
                }
                else
                {
                    if (DefaultNoteStyle == null)
                        noteStyle = new NoteStyle();
                    else
                        noteStyle = (NoteStyle)DefaultNoteStyle.Clone();
                }

                return noteStyle;
            }

            /// <summary>
            /// Returns false whenever the calendar is disabled. Otherwise it compares year, month
            /// and day one field at a time, so both bounds are inclusive and time of day is
            /// ignored. A date on MaxDate's day but later in that day still counts as valid.
            /// </summary>
            public bool IsValidDate(DateTime date)
            {
                bool enabled = InnerCalendar.Enabled;
                if (enabled)
                {
                    var year = date.Year;
                    var month = date.Month;
                    var day = date.Day;
                    if (year < MinDate.Year || (year == MinDate.Year && month < MinDate.Month) ||
                        (year == MinDate.Year && month == MinDate.Month && day < MinDate.Day)
                        || year > MaxDate.Year || (year == MaxDate.Year && month > MaxDate.Month) ||
                        (year == MaxDate.Year && month == MaxDate.Month && day > MaxDate.Day))
                    {
                        enabled = false;
                    }
                }

                return enabled;
            }

            /// <summary>
            /// Computes a note's preferred size, adding 4 pixels of width and 2 of height around
            /// its content. ImageWithText adds 6 pixels of width: the 2-pixel gap used in
            /// DrawNoteImage plus the 4. For example, 40x13 text with a 16x16 image gives 62x18. A
            /// null note or an unknown display mode gives Size.Empty.
            /// </summary>
            private Size GetNoteSize(NoteData noteData, Font32 noteFont32)
            {
                Size noteSize = Size.Empty;

                if (noteData == null || noteData.Note == null)
                    return noteSize;

                Size imageSize = Size.Empty;
                Size textSize = Size.Empty;
                textSize = GetNoteTextSize(noteData, noteFont32);

                if (noteData.Note.NoteDisplayMode == NoteDisplayMode.Image
                    || noteData.Note.NoteDisplayMode == NoteDisplayMode.ImageWithText)
                {
                    NoteStyle noteStyle = GetNoteStyle(noteData, Color.Empty, Color.Empty);
                    imageSize = noteStyle.ImageSize;
                    if (imageSize.IsEmpty && noteData.Note.Image != null)
                        imageSize = noteData.Note.Image.Size;
                    // Falls back to 16x16 when no image size is known, so image notes keep a fixed
                    // size even without an image.
                    if (imageSize.IsEmpty)
                        imageSize = new Size(16, 16);
                }

                switch (noteData.Note.NoteDisplayMode)
                {
                    case NoteDisplayMode.Text:
                        return new Size(textSize.Width + 4, textSize.Height + 2);
                    case NoteDisplayMode.Image:
                        return new Size(imageSize.Width + 4, imageSize.Height + 2);
                    case NoteDisplayMode.ImageWithText:
                        return new Size(textSize.Width + imageSize.Width + 6, Math.Max(textSize.Height, imageSize.Height) + 2);
                    default:
                        return Size.Empty;
                }
            }

            /// <summary>
            /// When the text is empty, it measures "0" so the height matches the font's line, then
            /// sets the width to 0. An empty note therefore still takes up a row of height.
            /// </summary>
            private Size GetNoteTextSize(NoteData noteData, Font32 noteFont32)
            {
                Size textSize = Size.Empty;

                string strDisp = noteData.Text;
                if (string.IsNullOrEmpty(strDisp))
                    strDisp = "0";

                textSize = Graphics32.MeasureStringSingleLine(strDisp, noteFont32);

                if (string.IsNullOrEmpty(noteData.Text))
                    textSize.Width = 0;

                return textSize;
            }

            /// <summary>
            /// Splits the cell so the note area gets whatever is left after PreferredDayUnitSize is
            /// reserved on the opposite side. For example, a 100x60 cell at (0,0) with a 30x20 day
            /// unit and Right alignment gives (30,0,70,60), before the note area's Padding is taken
            /// off. An unrecognised alignment throws.
            /// </summary>
            public Rectangle GetNoteAreaBounds(Rectangle clientRectangle)
            {
                Size dayUnitSize = PreferredDayUnitSize;
                Rectangle noteAreaBounds;

                switch (NoteArea.NoteAreaAlignment)
                {
                    case NoteAreaAlignment.Left:
                        noteAreaBounds = new Rectangle(clientRectangle.X, clientRectangle.Y,
                            clientRectangle.Width - dayUnitSize.Width, clientRectangle.Height);
                        break;
                    case NoteAreaAlignment.Right:
                        noteAreaBounds = new Rectangle(clientRectangle.X + dayUnitSize.Width, clientRectangle.Y,
                            clientRectangle.Width - dayUnitSize.Width, clientRectangle.Height);
                        break;
                    case NoteAreaAlignment.Top:
                        noteAreaBounds = new Rectangle(clientRectangle.X, clientRectangle.Y,
                            clientRectangle.Width, clientRectangle.Height - dayUnitSize.Height);
                        break;
                    case NoteAreaAlignment.Bottom:
                        noteAreaBounds = new Rectangle(clientRectangle.X, clientRectangle.Y + dayUnitSize.Height,
                            clientRectangle.Width, clientRectangle.Height - dayUnitSize.Height);
                        break;
                    default:
                        throw new NotImplementedException(SR.GetString("Exception.InvalideEnum"));
                }

                Padding padding = NoteArea.Padding;
                return Rectangle.FromLTRB(
                    noteAreaBounds.Left + padding.Left,
                    noteAreaBounds.Top + padding.Top,
                    noteAreaBounds.Right - padding.Right,
                    noteAreaBounds.Bottom - padding.Bottom
                );
            }

            /// <summary>
            /// Returns the note under the point, or null when notes are hidden or the point is over
            /// the more button or over nothing.
            /// </summary>
            public NoteData GetNoteUnderPoint(DateTime date, Point location)
            {
                if (!InnerCalendar.ShowNotes) return null;

                var unitRC = GetDayUnitRectangle(date);

                IList<NoteData> notesInToolTip;
                NoteData noteData;
                var dayUnitState = GetNoteDataFromPoint(unitRC, date, location, out noteData, out notesInToolTip);
                if (dayUnitState == UnderPoint.Note)
                    return noteData;

                return null;
            }

            /// <summary>
            /// Rebuilds the day's note list and layout on every call, using the same font chain as
            /// drawing so hit areas match the drawn notes. The more button is checked first, and
            /// only a hit on it fills notesInToolTip with the overflow notes. Visible notes are
            /// then tested in list order, and the first one that contains the point wins.
            /// </summary>
            public UnderPoint GetNoteDataFromPoint(Rectangle unitRectangle, DateTime date, Point location,
                out NoteData noteData,
                out IList<NoteData> notesInToolTip)
            {
                noteData = null;
                notesInToolTip = null;

                var noteDatumList = GetNotesDataByDay(date);
                if (noteDatumList == null || noteDatumList.Count == 0)
                    return UnderPoint.Nothing;

                Rectangle noteRect = GetRectangleForNotes(unitRectangle);
                if (noteRect.Width <= 0 || noteRect.Height <= 0)
                    return UnderPoint.Nothing;

                GrapeCity.Win.Drawing.Font32 dayFontTemp;
                Style dayStyle = GetDayStyle(true, out dayFontTemp);
                // The note font is derived from the day style's font. Both fonts are created on
                // each call and are disposed in the finally block, even if layout throws.
                GrapeCity.Win.Drawing.Font32 noteFont32 = CreateNoteFont(dayFontTemp);
                try
                {
                    var notesShown = new List<NoteData>();
                    var notesInToolTipLocal = new List<NoteData>();
                    Rectangle moreNotesButtonRect;
                    CalculateNoteBounds(noteRect, noteFont32, noteDatumList, notesShown, notesInToolTipLocal,
                        out moreNotesButtonRect);

                    if (!moreNotesButtonRect.IsEmpty && moreNotesButtonRect.Contains(location))
                    {
                        notesInToolTip = notesInToolTipLocal;
                        return UnderPoint.MoreButton;
                    }

                    for (int i = 0; i < notesShown.Count; i++)
                    {
                        if (notesShown[i].NoteRectangle.Contains(location))
                        {
                            noteData = notesShown[i];
                            return UnderPoint.Note;
                        }
                    }
                }
                finally
                {
                    if (noteFont32 != null)
                        noteFont32.Dispose();
                    if (dayFontTemp != null)
                        dayFontTemp.Dispose();
                }

                return UnderPoint.Nothing;
            }

            /// <summary>
            /// Returns the rectangles of the notes that fit, with the more button set by
            /// CalculateNoteBounds. Returns null when the note area has no room or no note is
            /// shown.
            /// </summary>
            public List<Rectangle> GetNotesBounds(Rectangle unitRectangle, DateTime date,
                out Rectangle moreButton)
            {
                List<Rectangle> notesBounds = null;
                moreButton = Rectangle.Empty;

                Rectangle noteRect = GetRectangleForNotes(unitRectangle);
                if (noteRect.Width <= 0 || noteRect.Height <= 0)
                    return notesBounds;
                GrapeCity.Win.Drawing.Font32 dayFontTemp;
                Style dayStyle = GetDayStyle(true, out dayFontTemp);
                GrapeCity.Win.Drawing.Font32 noteFont32 = CreateNoteFont(dayFontTemp);

                IList<NoteData> noteDatumList = GetNotesDataByDay(date);

                if (noteDatumList.Count > 0)
                {
                    List<NoteData> notesShown = new List<NoteData>();
                    List<NoteData> notesInToolTip = new List<NoteData>();
                    CalculateNoteBounds(
                        noteRect, noteFont32, noteDatumList, notesShown, notesInToolTip, out moreButton);

                    notesBounds = GetNotesBoundsCore(notesShown);
                }
                noteFont32?.Dispose();
                dayFontTemp?.Dispose();

                return notesBounds;
            }

            /// <summary>
            /// Returns null instead of an empty list, so callers must check for null.
            /// </summary>
            private List<Rectangle> GetNotesBoundsCore(IList<NoteData> notesShown)
            {
                if (notesShown.Count < 1)
                    return null;

                var notesBounds = new List<Rectangle>();

                for (int i = 0; i < notesShown.Count; i++)
                    notesBounds.Add(notesShown[i].NoteRectangle);

                return notesBounds;
            }

            /// <summary>
            /// Removes the note area's border from each side: 1 pixel for FixedSingle, 2 for
            /// Fixed3D, 0 otherwise.
            /// </summary>
            private Rectangle GetRectangleForNotes(Rectangle unitRectangle)
            {
                Rectangle rect = GetNoteAreaBounds(unitRectangle);

                int borderWidth = NoteArea.BorderStyle == BorderStyle.FixedSingle
                    ? 1 : NoteArea.BorderStyle == BorderStyle.Fixed3D ? 2 : 0;
                rect.Inflate(-borderWidth, -borderWidth);

                return rect;
            }

            /// <summary>
            /// Collects notes in a fixed order: each active holiday style, then the overridden
            /// holiday, then the date's own notes. Layout and hit-testing receive the list in this
            /// order. Notes that come from holiday styles are stamped with the queried date so that
            /// validity and style checks use the displayed day.
            /// </summary>
            private IList<NoteData> GetNotesDataByDay(DateTime date)
            {
                var notesData = new List<NoteData>();

                foreach (String styleName in InnerCalendar.ActiveHolidayStyles)
                {
                    IList<NoteData> noteDatumList = Notes.GetNotesDataFromHolidayStyle(date, styleName);
                    if (noteDatumList.Count > 0)
                    {
                        foreach (var noteData in noteDatumList)
                        {
                            noteData.Date = date;
                            (notesData).Add(noteData);

                        }
                    }
                }
                HolidayStyle holidayStyle = null;
                object holiday;
                // GetTypeOfDay fills holidayStyle, and this method reads it only for an
                // OverriddenHoliday.
                DayType dayType = GetTypeOfDay(date, ref holidayStyle, out holiday);
                if (dayType == DayType.OverriddenHoliday)
                {
                    IHoliday tempHoliday2;
                    if (holidayStyle.Holidays.GetOverriddenHoliday(date, out tempHoliday2))
                    {
                        IList<NoteData> noteDatumList =
                            Notes.GetOverrideNotesDataFromHolidayStyle(holidayStyle, tempHoliday2);
                        if (noteDatumList.Count > 0)
                        {
                            foreach (var noteData in noteDatumList)
                            {
                                noteData.Date = date;
                                (notesData).Add(noteData);
                            }
                        }
                    }
                }

                // A null or empty result from Notes[date] adds nothing.
                IList<CalendarNote> notes = Notes[date];
                if (notes != null && notes.Count > 0)
                {
                    foreach (CalendarNote calendarNote in notes)
                        notesData.Add(new NoteData() {Note = calendarNote, Text = calendarNote.Text, Date = date});
                }

                return notesData;
            }

            /// <summary>
            /// True only when the whole owner chain exists, the control is attached, and the draw
            /// mode is OwnerDrawDay or OwnerDrawDayAndMonth.
            /// </summary>
            private bool OwnerDrawDay
            {
                get
                {
                    if (Owner != null && Owner.Owner != null && Owner.Owner.IsAttached)
                    {
                        CalendarDrawMode drawMode = Owner.Owner.DrawMode;
                        return drawMode == CalendarDrawMode.OwnerDrawDay ||
                               drawMode == CalendarDrawMode.OwnerDrawDayAndMonth;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Null when View or its Container is missing, when the container is not an
            /// IContainerAdapter, or when its control is not a GcCalendar.
            /// </summary>
            private GcCalendar InnerCalendar
                => View?.Container != null && View.Container is IContainerAdapter adapter
                    ? adapter.Control as GcCalendar
                    : null;

            /// <summary>
            /// Takes the border and then the absolute bevel width off each side, returning Empty as
            /// soon as nothing is left. For example, a 20x20 cell with Fixed3D and a bevel of -3
            /// becomes 16x16 and then 10x10.
            /// </summary>
            private Rectangle InnerGetClientRectangle(BorderStyle borderStyle, Bevel bevel, Rectangle bounds)
            {
                int borderWidth = borderStyle == BorderStyle.FixedSingle ? 1 : borderStyle == BorderStyle.Fixed3D ? 2 : 0;
                bounds.Inflate(-borderWidth, -borderWidth);

                if (bounds.Width <= 0 || bounds.Height <= 0) return Rectangle.Empty;

                int bevelWidth = bevel.Width < 0 ? -bevel.Width : bevel.Width;
                bounds.Inflate(-bevelWidth, -bevelWidth);

                if (bounds.Width <= 0 || bounds.Height <= 0) return Rectangle.Empty;

                return bounds;
            }

            /// <summary>
            /// Paints a cell in this order: background, text, optional today mark, optional focus.
            /// It stops after the background if no interior remains. With drawToday set, the
            /// rectangle returned by DrawTodayCore replaces borderRect, and focus is drawn only if
            /// that rectangle is not empty.
            /// </summary>
            private void DrawInternalStyle(Graphics32 g32, Color backColor, Color foreColor, Color borderColor,
                BorderStyle borderStyle, Bevel bevel, Font32 font32, TextFormat textFormat, Rectangle rectangle,
                string text, bool isBackGrid, bool drawFocus, bool isRaised, bool drawToday)
            {
                Rectangle borderRect = DrawBackgroundCore(g32, backColor, borderColor, borderStyle, bevel, rectangle, isBackGrid);

                if (borderRect == Rectangle.Empty) return;

                DrawTextCore(g32, borderRect, text, font32, foreColor, textFormat);

                if (drawToday)
                    borderRect = DrawTodayCore(g32, borderRect);

                if (!borderRect.IsEmpty & drawFocus)
                    DrawFocusRectangleCore(g32, borderRect, backColor, bevel, isRaised);
            }

            /// <summary>
            /// Draws the edges on the outer rectangle, then the bevel just inside the border, then
            /// fills what remains. The fill is a 50% hatch of two system light colors when
            /// isBackGrid is set, and backColor otherwise. Returns the interior for the text and
            /// focus steps.
            /// </summary>
            private Rectangle DrawBackgroundCore(Graphics32 g32, Color backColor, Color borderColor,
                BorderStyle borderStyle, Bevel bevel, Rectangle rectangle, bool isBackGrid)
            {
                g32.DrawEdges(rectangle, borderStyle, borderColor);
                int borderWidth = borderStyle == BorderStyle.FixedSingle ? 1 : borderStyle == BorderStyle.Fixed3D ? 2 : 0;
                rectangle.Inflate(-borderWidth, -borderWidth);

                if (rectangle.Width <= 0 || rectangle.Height <= 0) return Rectangle.Empty;

                BevelHelper.Draw(g32, rectangle, bevel);
                int bevelWidth = bevel.Width < 0 ? -bevel.Width : bevel.Width;
                rectangle.Inflate(-bevelWidth, -bevelWidth);
                if (rectangle.Width <= 0 || rectangle.Height <= 0) return Rectangle.Empty;

                if (isBackGrid)
                {
                    g32.FillHatchRectangle(PatternBrush32.Percent50, rectangle, SystemColors.ControlLight,
                        SystemColors.ControlLightLight);
                }
                else
                {
                    g32.FillRectangle(backColor, rectangle);
                }

                return rectangle;
            }

            private void DrawTextCore(Graphics32 g32, Rectangle rectangle, string text, Font32 font32,
                Color foreColor, TextFormat textFormat)
            {
                // Leaves a 3-pixel margin on each side, so a cell under 7 pixels in either
                // dimension gets no text.
                rectangle.Inflate(-3, -3);
                if (rectangle.Width <= 0 || rectangle.Height <= 0) return;

                g32.DrawStringSingleLine(text, font32, rectangle, textFormat, foreColor);
            }
        }
    }
}
