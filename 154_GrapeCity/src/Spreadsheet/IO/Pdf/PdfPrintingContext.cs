/*
 * Keeps the per-instance state and the embedded icon markup for the PDF printing context, a sealed
 * partial class derived from the spreadsheet PrintingContext. Each icon constant is a complete SVG
 * document on a 20 by 20 viewBox. Its shapes sit inside a group that is offset, usually by 2
 * units, and sometimes rotated about the centre point 10,10, so one arrow or triangle outline
 * gives its up, side and down variants. The other fields hold export options, a page range, a text
 * measurer cached with the font it was created for, an icon font cached with a height, and a tag
 * counter. No methods appear here, so the other parts of the partial class decide how these fields
 * are read and changed. The using aliases bind GdiPathPointType and PdfPathPointType both to
 * System.Byte, so the compiler treats them as one type, and they pin Rectangle, RectangleF and
 * Image to System.Drawing within this file.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

using GdiPathPointType = System.Byte;
using PdfPathPointType = System.Byte;

using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Image = System.Drawing.Image;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    /// <summary>
    /// Provides common methods for all PDF drawing.
    /// </summary>
    internal sealed partial class PdfPrintingContext : GrapeCity.Spreadsheet.Printing.PrintingContext
    {
        #region Conditional Formatting Svg
        /// <summary>
        /// Cached together with _lastMeasuredCfHeight. Nothing in this part assigns either field,
        /// so they start as null and 0.0 until other code of the class sets them.
        /// </summary>
        private Font _lastMeasuredCfIconFont;
        /// <summary>
        /// Stays at its default of 0.0 while _lastMeasuredCfIconFont is still null. That is the
        /// state before any icon measurement has been stored.
        /// </summary>
        private double _lastMeasuredCfHeight;

        /// <summary>
        /// Up arrow made of two paths. The first fills the arrow body, which spans x 0 to 14 and y
        /// 0 to 16. The second uses the nonzero rule, an outer contour and an inner contour, to
        /// draw a darker outline ring around the body. translate(2 2) moves the whole shape to x 2
        /// to 16 and y 2 to 18 inside the 20-unit viewBox.
        /// </summary>
        private const string CfIconSvg_GreenUpArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m4.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#76A797""></path>
      <path d=""m7 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#326F5B"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Uses the same arrow outline as the up arrow, shifted 1 unit right in its own
        /// coordinates. rotate(-270 10 10) turns it 90 degrees clockwise about the viewBox centre.
        /// SVG applies the rightmost transform first, so the translate runs before the rotation,
        /// and the arrow that pointed up now points right.
        /// </summary>
        private const string CfIconSvg_YellowSideArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-270 10 10) translate(2 2)"">
      <path d=""m5.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#EAC282""></path>
      <path d=""m8 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#B89851"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same shifted arrow as the side arrow, but rotate(-180 10 10) turns it half a turn about
        /// the centre so it points down. The body and outline colours match the red family used by
        /// the red circle and red cross icons.
        /// </summary>
        private const string CfIconSvg_RedDownArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-180 10 10) translate(2 2)"">
      <path d=""m5.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#D86344""></path>
      <path d=""m8 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#9E381C"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Geometry is identical to the green up arrow and only the fill colours change to mid and
        /// dark gray. Any change to the arrow path needs to be repeated in every arrow variant,
        /// because each constant carries its own copy.
        /// </summary>
        private const string CfIconSvg_GrayUpArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m4.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#808080""></path>
      <path d=""m7 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#646262"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Gray counterpart of the side arrow. It uses the same shifted path and the same
        /// rotate(-270 10 10), so it points right.
        /// </summary>
        private const string CfIconSvg_GraySideArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-270 10 10) translate(2 2)"">
      <path d=""m5.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#808080""></path>
      <path d=""m8 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#646262"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Gray counterpart of the down arrow. It uses the same shifted path and half-turn rotation
        /// about 10,10.
        /// </summary>
        private const string CfIconSvg_GrayDownArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-180 10 10) translate(2 2)"">
      <path d=""m5.5 8-4.5 4v-5l7-7 7 7v5l-4.5-4v8h-5z"" fill=""#808080""></path>
      <path d=""m8 0 7 7v5l-4.5-4v8h-5v-8l-4.5 4v-5zm0 1.415-6 5.999v2.359l4.5-3.99984384v9.22684384h3v-9.22684384l4.5 3.99984384v-2.358z"" fill=""#646262"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Flag icon. A gray 2-by-16 rectangle forms the pole, and the polygon 3,0 3,9 12,4.5 is a
        /// right-pointing triangle for the cloth. A two-contour path draws the darker border of the
        /// cloth. translate(4 2) offsets the 12-unit-wide drawing further right than the 16-unit
        /// icons.
        /// </summary>
        private const string CfIconSvg_GreenFlag =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(4 2)"">
      <rect fill=""#808080"" x=""0"" y=""0"" width=""2"" height=""16""></rect>
      <polygon fill=""#76A797"" points=""3 0 3 9 12 4.5""></polygon>
      <path d=""M4,1.61803399 L4,7.38196601 L9.76393202,4.5 L4,1.61803399 Z M3,0 L12,4.5 L3,9 L3,0 Z"" fill=""#2B8C5F"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same pole and cloth geometry as the green flag, with yellow fill and orange border
        /// colours.
        /// </summary>
        private const string CfIconSvg_YellowFlag =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(4 2)"">
      <rect fill=""#808080"" x=""0"" y=""0"" width=""2"" height=""16""></rect>
      <polygon fill=""#EAC282"" points=""3 0 3 9 12 4.5""></polygon>
      <path d=""M4,1.61803399 L4,7.38196601 L9.76393202,4.5 L4,1.61803399 Z M3,0 L12,4.5 L3,9 L3,0 Z"" fill=""#EE8815"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same pole and cloth geometry as the green flag, with red fill and border colours.
        /// </summary>
        private const string CfIconSvg_RedFlag =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(4 2)"">
      <rect fill=""#808080"" x=""0"" y=""0"" width=""2"" height=""16""></rect>
      <polygon fill=""#D86344"" points=""3 0 3 9 12 4.5""></polygon>
      <path d=""M4,1.61803399 L4,7.38196601 L9.76393202,4.5 L4,1.61803399 Z M3,0 L12,4.5 L3,9 L3,0 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Filled circle of radius 7 centred at 8,8, plus a ring path. The ring's first contour
        /// runs bottom, right, top, left at radius 7 and its second runs bottom, left, top, right
        /// at radius 8. Because the two wind in opposite directions, the nonzero rule fills only
        /// the band between radius 7 and 8.
        /// </summary>
        private const string CfIconSvg_GreenCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#76A797"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#2B8C5F"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same circle-and-ring construction as the green circle, with yellow fill and orange ring.
        /// </summary>
        private const string CfIconSvg_YellowCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#EAC282"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#EE8815"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Red filled circle with the shared radius 7 to 8 outline ring. Its markup is the same
        /// text as CfIconSvg_RedCircle, so both render alike.
        /// </summary>
        private const string CfIconSvg_RedCircleWithBorder =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#D86344"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Dark gray filled circle with a darker ring. Its markup is the same text as
        /// CfIconSvg_BlackCircle.
        /// </summary>
        private const string CfIconSvg_BlackCircleWithBorder =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#505050"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Traffic light. A dark 16-by-16 square with corner radius 1 forms the housing, and a
        /// green circle of radius 5 sits at its centre 8,8. It has no outline path.
        /// </summary>
        private const string CfIconSvg_GreenTrafficLight =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <rect fill=""#505050"" x=""0"" y=""0"" width=""16"" height=""16"" rx=""1""></rect>
      <circle fill=""#76A797"" cx=""8"" cy=""8"" r=""5""></circle>
    </g>
</svg>";
        /// <summary>
        /// Same housing and radius 5 lamp as the green traffic light, with a yellow lamp.
        /// </summary>
        private const string CfIconSvg_YellowTrafficLight =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <rect fill=""#505050"" x=""0"" y=""0"" width=""16"" height=""16"" rx=""1""></rect>
      <circle fill=""#EAC282"" cx=""8"" cy=""8"" r=""5""></circle>
    </g>
</svg>";
        /// <summary>
        /// Same housing and radius 5 lamp as the green traffic light, with a red lamp.
        /// </summary>
        private const string CfIconSvg_RedTrafficLight =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <rect fill=""#505050"" x=""0"" y=""0"" width=""16"" height=""16"" rx=""1""></rect>
      <circle fill=""#D86344"" cx=""8"" cy=""8"" r=""5""></circle>
    </g>
</svg>";
        /// <summary>
        /// Upward triangle. The polygon 8,2 14,12 2,12 fills the inside. The path's outer contour
        /// runs from a near-zero apex to 15.77,13 and 0.23,13, and with the inner triangle it forms
        /// an orange border about 1 unit thick.
        /// </summary>
        private const string CfIconSvg_YellowTriangle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <polygon fill=""#EAC282"" points=""8 2 14 12 2 12""></polygon>
      <path d=""M8,2 L2,12 L14,12 L8,2 Z M8,0.0563493684 L15.7661904,13 L0.233809621,13 L8,0.0563493684 Z"" fill=""#EE8815"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Diamond, the 16-unit square turned 45 degrees with corners at 0,8 8,0 16,8 and 8,16. Its
        /// border path pairs that outer diamond with an inner one whose corners lie about 1.41
        /// units in, which is 1 unit measured perpendicular to each edge.
        /// </summary>
        private const string CfIconSvg_RedDiamond =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <polygon fill=""#D86344"" points=""0 8 8 0 16 8 8 16""></polygon>
      <path d=""M8,14.5857864 L14.5857864,8 L8,1.41421356 L1.41421356,8 L8,14.5857864 Z M0,8 L8,0 L16,8 L8,16 L0,8 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Green circle with the standard ring, plus a white check mark polygon drawn last so it
        /// sits on top. The check spans roughly x 3 to 13 and y 5 to 13 in the group's coordinates.
        /// </summary>
        private const string CfIconSvg_GreenCheckSymbol =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#76A797"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#2B8C5F"" fill-rule=""nonzero""></path>
      <polygon fill=""#FFFFFF"" fill-rule=""nonzero"" points=""11.5920221 5 13 6.33258796 7.03246119 13 3 8.74772099 4.36999322 7.37390378 6.99230911 10.1391675""></polygon>
    </g>
</svg>";
        /// <summary>
        /// Yellow circle with a white exclamation mark. An inner group offset by 7,3 places a
        /// 2-by-7 bar and a 2-by-2 dot, so the mark spans x 7 to 9 around the circle centre x 8.
        /// The ring is drawn after the mark.
        /// </summary>
        private const string CfIconSvg_YellowExclamationSymbol =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#EAC282"" cx=""8"" cy=""8"" r=""7""></circle>
      <g transform=""translate(7 3)"" fill=""#FFFFFF"">
          <rect x=""0"" y=""0"" width=""2"" height=""7""></rect>
          <rect x=""0"" y=""8"" width=""2"" height=""2""></rect>
      </g>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#EE8815"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Red circle with the standard ring and a white X drawn on top. The X is made of 45-degree
        /// arms meeting at 8,8. This group is offset by 3 units on each axis instead of 2, so the
        /// icon sits one unit lower and further right than the other circles.
        /// </summary>
        private const string CfIconSvg_RedCrossSymbol =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(3, 3)"">
      <circle fill=""#D86344"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
      <path d=""M8,6.54545455 L10.5454545,4 L12,5.45454545 L9.45454545,8 L12,10.5454545 L10.5454545,12 L8,9.45454545 L5.45454545,12 L4,10.5454545 L6.54545455,8 L4,5.45454545 L5.45454545,4 L8,6.54545455 Z"" fill=""#FFFFFF""></path>
    </g>
</svg>";
        /// <summary>
        /// Bare check mark with no circle behind it. The nonzero fill rule is set on the whole
        /// group. The fill polygon and a two-contour outline path both span about 15 by 12 units,
        /// and translate(2 4) centres that shape vertically in the 20-unit box.
        /// </summary>
        private const string CfIconSvg_GreenCheck =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""nonzero"" transform=""translate(2 4)"">
      <polygon fill=""#76A797"" points=""12.1696287 1 14 2.66573495 6.24219954 11 1 5.68465124 2.78099119 3.96737973 6.19000184 7.42395943""></polygon>
      <path d=""M12.0887751,1.09473822 L6.21320926,7.37607139 L2.86352425,3.99623548 L1.11352694,5.67537972 L6.26449858,10.8727159 L13.8872931,2.72349013 L12.0887751,1.09473822 Z M12.0413602,-8.02136135e-14 L15,2.67936713 L6.28146993,12 L0,5.66198982 L2.87791437,2.9005951 L6.1962379,6.24878724 L12.0413602,-8.02136135e-14 Z"" fill=""#2B8C5F""></path>
    </g>
</svg>";
        /// <summary>
        /// Bare exclamation mark. Two yellow rectangles, a 2.4-by-8.89 bar and a 2.4-by-2.67 dot,
        /// sit inside a nested offset of 0.8,0.89. Two orange outline paths frame them: 4 by 10.67
        /// for the bar and 4 by 4.44 for the dot. translate(8 2) keeps the 4-unit-wide mark near
        /// the horizontal centre.
        /// </summary>
        private const string CfIconSvg_YellowExclamation =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(8 2)"">
      <g transform=""translate(0.800000, 0.888889)"" fill=""#EAC282"">
          <rect x=""0"" y=""0"" width=""2.4"" height=""8.88888889""></rect>
          <rect x=""0"" y=""11.3777778"" width=""2.4"" height=""2.66666667""></rect>
      </g>
      <g fill=""#EE8815"" fill-rule=""nonzero"">
          <path d=""M0.8,0.888888889 L0.8,9.77777778 L3.2,9.77777778 L3.2,0.888888889 L0.8,0.888888889 Z M0,0 L4,0 L4,10.6666667 L0,10.6666667 L0,0 Z""></path>
          <path d=""M0.8,12.2666667 L0.8,14.9333333 L3.2,14.9333333 L3.2,12.2666667 L0.8,12.2666667 Z M0,11.3777778 L4,11.3777778 L4,15.8222222 L0,15.8222222 L0,11.3777778 Z""></path>
      </g>
    </g>
</svg>";
        /// <summary>
        /// Bare X. A red fill path has arms 2.18 units across meeting at 7,7. A darker outline path
        /// carries an outer X spanning 0 to 14 and an inner X. The tiny exponent values in that
        /// path are effectively zero and keep its corners on the 0 and 14 edges.
        /// </summary>
        private const string CfIconSvg_RedCross =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(4 3)"">
      <path d=""M7,4.81818182 L10.8181818,1 L13,3.18181818 L9.18181818,7 L13,10.8181818 L10.8181818,13 L7,9.18181818 L3.18181818,13 L1,10.8181818 L4.81818182,7 L1,3.18181818 L3.18181818,1 L7,4.81818182 Z"" fill=""#D86344""></path>
      <path d=""M7,4.8823711 L3.29414942,1.17652052 L1.17652052,3.29414942 L4.8823711,7 L1.17652052,10.7058506 L3.29414942,12.8234795 L7,9.1176289 L10.7058506,12.8234795 L12.8234795,10.7058506 L9.1176289,7 L12.8234795,3.29414942 L10.7058506,1.17652052 L7,4.8823711 Z M10.7058506,7.57172103e-14 L14,3.29414942 L10.2941494,7 L14,10.7058506 L10.7058506,14 L7,10.2941494 L3.29414942,14 L1.88737914e-14,10.7058506 L3.70585058,7 L1.88737914e-14,3.29414942 L3.29414942,7.57172103e-14 L7,3.70585058 L10.7058506,7.57172103e-14 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Arrow pointing up and to the right, with its head corner at 15,1. The first path sets
        /// its own stroke colour, which overrides the group's stroke="none", so the body is both
        /// filled and stroked. The second path adds a darker border through the nonzero rule.
        /// </summary>
        private const string CfIconSvg_YellowUpInclineArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m4.68470413 1-3.68470413 3.68393628 6.26274656.3689147-5.89385933 5.89429802 3.68470414 3.6849784 5.89385933-5.89429801.3688872 6.26217061 3.6836621-3.6839363v-10.3160637z"" stroke=""#EE8815"" fill=""#EAC282""></path>
      <path d=""m15 1v10.3160637l-3.6836621 3.6839363-.3688872-6.26217061-5.89385933 5.89429801-3.68470414-3.6849784 5.89385933-5.89429802-6.26274656-.3689147 3.68470413-3.68393628zm-1 1h-8.902l-1.816 1.816 6.26218547.36950844-6.76118547 6.76149156 2.27 2.271 6.761778-6.7618287.368222 6.2618287 1.817-1.818z"" fill=""#B89851"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same incline arrow, placed one unit nearer the origin and moved by translate(3 3).
        /// rotate(-270 10 10) then turns it 90 degrees clockwise, so an up-right arrow becomes a
        /// down-right arrow.
        /// </summary>
        private const string CfIconSvg_YellowDownInclineArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-270 10 10) translate(3 3)"">
      <path d=""m3.68470413 0-3.68470413 3.68393628 6.26274656.3689147-5.89385932 5.89429804 3.68470413 3.68497838 5.89385932-5.89429801.36888721 6.26217061 3.6836621-3.6839363v-10.3160637z"" stroke=""#EE8815"" fill=""#EAC282""></path>
      <path d=""m14 0v10.3160637l-3.6836621 3.6839363-.36888721-6.26217061-5.89385932 5.89429801-3.68470413-3.68497838 5.89385932-5.89429804-6.26274656-.3689147 3.68470413-3.68393628zm-1 1h-8.902l-1.816 1.816 6.26218547.36950844-6.76118547 6.76149156 2.27 2.271 6.761778-6.7618287.368222 6.2618287 1.817-1.818z"" fill=""#B89851"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Gray version of the up-right incline arrow. It has the same geometry and translate(2 2)
        /// as the yellow one.
        /// </summary>
        private const string CfIconSvg_GrayUpInclineArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m4.68470413 1-3.68470413 3.68393628 6.26274656.3689147-5.89385933 5.89429802 3.68470414 3.6849784 5.89385933-5.89429801.3688872 6.26217061 3.6836621-3.6839363v-10.3160637z"" stroke=""#646262"" fill=""#808080""></path>
      <path d=""m15 1v10.3160637l-3.6836621 3.6839363-.3688872-6.26217061-5.89385933 5.89429801-3.68470414-3.6849784 5.89385933-5.89429802-6.26274656-.3689147 3.68470413-3.68393628zm-1 1h-8.902l-1.816 1.816 6.26218547.36950844-6.76118547 6.76149156 2.27 2.271 6.761778-6.7618287.368222 6.2618287 1.817-1.818z"" fill=""#646262"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Gray down-right incline arrow. It has the same path and rotation as the yellow one, but
        /// translate(2 2) replaces translate(3 3), so its placement differs from the yellow variant
        /// by one unit.
        /// </summary>
        private const string CfIconSvg_GrayDownInclineArrow =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-270 10 10) translate(2 2)"">
      <path d=""m3.68470413 0-3.68470413 3.68393628 6.26274656.3689147-5.89385932 5.89429804 3.68470413 3.68497838 5.89385932-5.89429801.36888721 6.26217061 3.6836621-3.6839363v-10.3160637z"" stroke=""#444242"" fill=""#808080""></path>
      <path d=""m14 0v10.3160637l-3.6836621 3.6839363-.36888721-6.26217061-5.89385932 5.89429801-3.68470413-3.68497838 5.89385932-5.89429804-6.26274656-.3689147 3.68470413-3.68393628zm-1 1h-8.902l-1.816 1.816 6.26218547.36950844-6.76118547 6.76149156 2.27 2.271 6.761778-6.7618287.368222 6.2618287 1.817-1.818z"" fill=""#646262"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Red circle with its ring, built in the same way as the other circles.
        /// </summary>
        private const string CfIconSvg_RedCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#D86344"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#D14538"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Pink circle. The filled circle has radius 8 instead of 7, so its fill reaches the outer
        /// edge of the radius 7 to 8 ring drawn over it.
        /// </summary>
        private const string CfIconSvg_PinkCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#EDB9AB"" cx=""8"" cy=""8"" r=""8""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#CF9F8F"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Light gray circle with a mid gray ring, using the shared circle and ring construction.
        /// </summary>
        private const string CfIconSvg_GrayCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#B1B1B1"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#919191"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Dark gray filled circle with a darker ring.
        /// </summary>
        private const string CfIconSvg_BlackCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#505050"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Quarter-fill circle. A dark circle of radius 7 is drawn first, then a white path
        /// covering every quarter except the top-right one: it runs from the top point 8,1 to the
        /// centre, out to 15,8, and arcs back through the bottom and left. The ring is drawn over
        /// both.
        /// </summary>
        private const string CfIconSvg_CircleWithThreeWhiteQuarters =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#505050"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,1 L8,8 L15,8 C15,11.8659932 11.8659932,15 8,15 C4.13400675,15 1,11.8659932 1,8 C1,4.13400675 4.13400675,1 8,1 Z"" fill=""#FFFFFF""></path>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
      <path d="""" stroke=""#979797""></path>
    </g>
</svg>";
        /// <summary>
        /// White circle first, then a dark path covering the right half, from 8,1 around through
        /// 15,8 to 8,15 and back. This leaves the left two quarters white.
        /// </summary>
        private const string CfIconSvg_CircleWithTwoWhiteQuarters =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#FFFFFF"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,1 C11.8659932,1 15,4.13400675 15,8 C15,11.8659932 11.8659932,15 8,15 L8,1 Z"" fill=""#505050""></path>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
      <path d="""" stroke=""#979797""></path>
    </g>
</svg>";
        /// <summary>
        /// White circle first, then a dark path running from 1,8 to the centre, up to 8,1, and
        /// arcing through right, bottom and left. It covers all but the top-left quarter, which
        /// stays white.
        /// </summary>
        private const string CfIconSvg_CircleWithOneWhiteQuarter =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#FFFFFF"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M1,8 L8,8 L8,1 C11.8659932,1 15,4.13400675 15,8 C15,11.8659932 11.8659932,15 8,15 C4.13400675,15 1,11.8659932 1,8 Z"" fill=""#505050""></path>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
      <path d="""" stroke=""#979797""></path>
    </g>
</svg>";
        /// <summary>
        /// All-white circle with the dark ring. It is the empty end of the quarter-fill series.
        /// </summary>
        private const string CfIconSvg_WhiteCircle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <circle fill=""#FFFFFF"" cx=""8"" cy=""8"" r=""7""></circle>
      <path d=""M8,15 C11.8659932,15 15,11.8659932 15,8 C15,4.13400675 11.8659932,1 8,1 C4.13400675,1 1,4.13400675 1,8 C1,11.8659932 4.13400675,15 8,15 Z M8,16 C3.581722,16 0,12.418278 0,8 C0,3.581722 3.581722,0 8,0 C12.418278,0 16,3.581722 16,8 C16,12.418278 12.418278,16 8,16 Z"" fill=""#333333"" fill-rule=""nonzero""></path>
      <path d="""" stroke=""#979797""></path>
    </g>
</svg>";
        /// <summary>
        /// Signal meter. A dark stepped background path fills a staircase up to x 13. Blue bars sit
        /// at x 1, 4, 7 and 10, each 2 wide, with heights 5, 8, 11 and 14 and a shared bottom at y
        /// 15. This icon fills all four bars blue.
        /// </summary>
        private const string CfIconSvg_SignalMeterWithFourFilledBars =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m0 16v-7h3v-3h3v-3h3v-3h4v16z"" fill=""#727272"" fill-rule=""nonzero""/>
      <path d=""m3 10v5h-2v-5zm3-3v8h-2v-8zm3-3v11h-2v-11zm3-3v14h-2v-14z"" fill=""#4d82b8""/>
    </g>
</svg>";
        /// <summary>
        /// Same background as the four-bar meter. The three shortest bars are blue and the 14-high
        /// bar at x 10 is light gray.
        /// </summary>
        private const string CfIconSvg_SignalMeterWithThreeFilledBars =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m0 16v-7h3v-3h3v-3h3v-3h4v16z"" fill=""#727272"" fill-rule=""nonzero""/>
      <path d=""m3 10v5h-2v-5zm3-3v8h-2v-8zm3-3v11h-2v-11z"" fill=""#4d82b8""/>
      <path d=""m10 1h2v14h-2z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same background as the four-bar meter. The bars at x 1 and 4 are blue and the two
        /// tallest bars are light gray.
        /// </summary>
        private const string CfIconSvg_SignalMeterWithTwoFilledBars =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m0 16v-7h3v-3h3v-3h3v-3h4v16z"" fill=""#727272"" fill-rule=""nonzero""/>
      <path d=""m3 10v5h-2v-5zm3-3v8h-2v-8z"" fill=""#4d82b8""/>
      <path d=""m9 4v11h-2v-11zm3-3v14h-2v-14z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same background as the four-bar meter. Only the shortest bar at x 1 is blue and the
        /// other three are light gray.
        /// </summary>
        private const string CfIconSvg_SignalMeterWithOneFilledBar =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m0 16v-7h3v-3h3v-3h3v-3h4v16z"" fill=""#727272"" fill-rule=""nonzero""/>
      <path d=""m1 10h2v5h-2z"" fill=""#4d82b8""/>
      <path d=""m6 7v8h-2v-8zm3-3v11h-2v-11zm3-3v14h-2v-14z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same background as the four-bar meter, with all four bars light gray. The shortest bar
        /// comes last in the path through a relative move of -9 back to x 1.
        /// </summary>
        private const string CfIconSvg_SignalMeterWithNoFilledBars =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m0 16v-7h3v-3h3v-3h3v-3h4v16z"" fill=""#727272"" fill-rule=""nonzero""/>
      <path d=""m6 7v8h-2v-8zm3-3v11h-2v-11zm3-3v14h-2v-14zm-9 9v5h-2v-5z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Five-point star. The polygon 2 to 14.66 high is filled gold, and a gray path draws the
        /// star's border plus two small notch shapes at the top point and right point.
        /// </summary>
        private const string CfIconSvg_GoldStar =
@"<svg viewBox=""0 0 20 20"">
    <g id=""Ratings1"" stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <polygon fill=""#EAC282"" points=""8 12.5 3.88550323 14.663119 4.67130219 10.0815595 1.34260439 6.83688104 5.94275162 6.16844052 8 2 10.0572484 6.16844052 14.6573956 6.83688104 11.3286978 10.0815595 12.1144968 14.663119""></polygon>
      <path d=""M8,12.0178244 L11.5477923,13.9789957 L10.8702243,9.82516815 L13.7404485,6.88341112 L9.77389615,6.27737584 L8,2.49809866 L6.22610385,6.27737584 L2.25955146,6.88341112 L5.12977573,9.82516815 L4.45220769,13.9789957 L8,12.0178244 Z M14.6890563,5.91116181 L15.4864656,6.0329951 L15.628403,6.49231425 L15.0513922,7.08370549 L13.7404485,6.88341112 L14.6890563,5.91116181 Z M7.41372816,1.24904933 L7.77034042,0.489288617 L8.22965958,0.489288617 L8.58627184,1.24904933 L8,2.49809866 L7.41372816,1.24904933 Z M8,13.2668737 L3.05572809,16 L4,10.2111456 L0,6.11145618 L5.52786405,5.26687371 L8,0 L10.472136,5.26687371 L16,6.11145618 L12,10.2111456 L12.9442719,16 L8,13.2668737 Z"" fill=""#727272"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Half star. The star polygon is filled white, a second path covers only its left half (x
        /// up to 8, the vertical axis through the top point) in gold, and the same gray border is
        /// drawn last.
        /// </summary>
        private const string CfIconSvg_HalfGoldStar =
@"<svg viewBox=""0 0 20 20"">
    <g id=""Ratings1"" stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <polygon fill=""#FFFFFF"" points=""8 12.5 3.88550323 14.663119 4.67130219 10.0815595 1.34260439 6.83688104 5.94275162 6.16844052 8 2 10.0572484 6.16844052 14.6573956 6.83688104 11.3286978 10.0815595 12.1144968 14.663119""></polygon>
      <path d=""M8,2 L8,12.5 L3.88550323,14.663119 L4.67130219,10.0815595 L1.34260439,6.83688104 L5.94275162,6.16844052 L8,2 Z"" id=""Combined-Shape"" fill=""#EAC282""></path>
      <path d=""M8,12.0178244 L11.5477923,13.9789957 L10.8702243,9.82516815 L13.7404485,6.88341112 L9.77389615,6.27737584 L8,2.49809866 L6.22610385,6.27737584 L2.25955146,6.88341112 L5.12977573,9.82516815 L4.45220769,13.9789957 L8,12.0178244 Z M14.6890563,5.91116181 L15.4864656,6.0329951 L15.628403,6.49231425 L15.0513922,7.08370549 L13.7404485,6.88341112 L14.6890563,5.91116181 Z M7.41372816,1.24904933 L7.77034042,0.489288617 L8.22965958,0.489288617 L8.58627184,1.24904933 L8,2.49809866 L7.41372816,1.24904933 Z M8,13.2668737 L3.05572809,16 L4,10.2111456 L0,6.11145618 L5.52786405,5.26687371 L8,0 L10.472136,5.26687371 L16,6.11145618 L12,10.2111456 L12.9442719,16 L8,13.2668737 Z"" fill=""#727272"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Star with a white fill and the same gray border as the gold and half-gold stars.
        /// </summary>
        private const string CfIconSvg_SilverStar =
@"<svg viewBox=""0 0 20 20"">
    <g id=""Ratings1"" stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <polygon fill=""#FFFFFF"" points=""8 12.5 3.88550323 14.663119 4.67130219 10.0815595 1.34260439 6.83688104 5.94275162 6.16844052 8 2 10.0572484 6.16844052 14.6573956 6.83688104 11.3286978 10.0815595 12.1144968 14.663119""></polygon>
      <path d=""M8,12.0178244 L11.5477923,13.9789957 L10.8702243,9.82516815 L13.7404485,6.88341112 L9.77389615,6.27737584 L8,2.49809866 L6.22610385,6.27737584 L2.25955146,6.88341112 L5.12977573,9.82516815 L4.45220769,13.9789957 L8,12.0178244 Z M14.6890563,5.91116181 L15.4864656,6.0329951 L15.628403,6.49231425 L15.0513922,7.08370549 L13.7404485,6.88341112 L14.6890563,5.91116181 Z M7.41372816,1.24904933 L7.77034042,0.489288617 L8.22965958,0.489288617 L8.58627184,1.24904933 L8,2.49809866 L7.41372816,1.24904933 Z M8,13.2668737 L3.05572809,16 L4,10.2111456 L0,6.11145618 L5.52786405,5.26687371 L8,0 L10.472136,5.26687371 L16,6.11145618 L12,10.2111456 L12.9442719,16 L8,13.2668737 Z"" fill=""#727272"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Green upward triangle with a dark green border. It has the same geometry as the yellow
        /// triangle, but translate(2 3) places it one unit lower.
        /// </summary>
        private const string CfIconSvg_GreenUpTriangle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 3)"">
      <polygon fill=""#76A797"" points=""8 2 14 12 2 12""></polygon>
      <path d=""M8,2 L2,12 L14,12 L8,2 Z M8,0.0563493684 L15.7661904,13 L0.233809621,13 L8,0.0563493684 Z"" fill=""#326F5B"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Horizontal dash. A 14-by-2 rounded bar is filled yellow, and a border path pairs an
        /// outer 16-by-4 capsule with an inner 14-by-2 one. translate(0 7) moves the 4-unit-high
        /// shape to y 7 to 11, near mid height.
        /// </summary>
        private const string CfIconSvg_YellowDash =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(0 7)"">
      <rect fill=""#EAC282"" x=""1"" y=""1"" width=""14"" height=""2"" rx=""1""></rect>
      <path d=""M2,1 C1.44771525,1 1,1.44771525 1,2 C1,2.55228475 1.44771525,3 2,3 L14,3 C14.5522847,3 15,2.55228475 15,2 C15,1.44771525 14.5522847,1 14,1 L2,1 Z M2,0 L14,0 C15.1045695,0 16,0.8954305 16,2 C16,3.1045695 15.1045695,4 14,4 L2,4 C0.8954305,4 0,3.1045695 0,2 C0,0.8954305 0.8954305,0 2,0 Z"" fill=""#B89851"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Same triangle and translate(2 3) as the green up triangle, rotated half a turn about
        /// 10,10 so it points down. The colours are red.
        /// </summary>
        private const string CfIconSvg_RedDownTriangle =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""rotate(-180 10 10) translate(2 3)"">
      <polygon fill=""#D86344"" points=""8 2 14 12 2 12""></polygon>
      <path d=""M8,2 L2,12 L14,12 L8,2 Z M8,0.0563493684 L15.7661904,13 L0.233809621,13 L8,0.0563493684 Z"" fill=""#9E381C"" fill-rule=""nonzero""></path>
    </g>
</svg>";
        /// <summary>
        /// Box meter. A dark 15-by-15 square is the background, and four 6-by-6 cells sit in a
        /// 2-by-2 grid at x 2 or 9 and y 2 or 9. This icon fills all four cells blue.
        /// </summary>
        private const string CfIconSvg_FourFilledBoxes =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m1 1h15v15h-15z"" fill=""#727272""/>
      <path d=""m8 9v6h-6v-6zm7 0v6h-6v-6zm-7-7v6h-6v-6zm7 0v6h-6v-6z"" fill=""#4d82b8""/>
    </g>
</svg>";
        /// <summary>
        /// Same grid as the four-box icon, with the top-right cell light gray and the rest blue.
        /// Across the box series, cells turn gray in this order: top-right, then top-left, then
        /// bottom-right.
        /// </summary>
        private const string CfIconSvg_ThreeFilledBoxes =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m1 1h15v15h-15z"" fill=""#727272""/>
      <path d=""m8 9v6h-6v-6zm7 0v6h-6v-6zm-7-7v6h-6v-6z"" fill=""#4d82b8""/>
      <path d=""m9 2h6v6h-6z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same grid as the four-box icon. The bottom row of cells is blue and the top row is light
        /// gray.
        /// </summary>
        private const string CfIconSvg_TwoFilledBoxes =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m1 1h15v15h-15z"" fill=""#727272""/>
      <path d=""m8 9v6h-6v-6zm7 0v6h-6v-6z"" fill=""#4d82b8""/>
      <path d=""m8 2v6h-6v-6zm7 0v6h-6v-6z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same grid as the four-box icon. Only the bottom-left cell is blue and the other three
        /// are light gray.
        /// </summary>
        private const string CfIconSvg_OneFilledBox =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m1 1h15v15h-15z"" fill=""#727272""/>
      <path d=""m2 9h6v6h-6z"" fill=""#4d82b8""/>
      <path d=""m15 9v6h-6v-6zm-7-7v6h-6v-6zm7 0v6h-6v-6z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        /// <summary>
        /// Same grid as the four-box icon, with all four cells light gray. It is the empty end of
        /// the box series.
        /// </summary>
        private const string CfIconSvg_ZeroFilledBoxes =
@"<svg viewBox=""0 0 20 20"">
    <g stroke=""none"" stroke-width=""1"" fill=""none"" fill-rule=""evenodd"" transform=""translate(2 2)"">
      <path d=""m1 1h15v15h-15z"" fill=""#727272""/>
      <path d=""m15 9v6h-6v-6zm-7 0v6h-6v-6zm0-7v6h-6v-6zm7 0v6h-6v-6z"" fill=""#b3b3b3""/>
    </g>
</svg>";
        #endregion


        /// <summary>
        /// Has no access modifier, so it is private by default. It holds the PDF/A conformance
        /// setting and starts at the enum's default value until assigned.
        /// </summary>
        PdfAConformanceLevel _conformanceLevel;
        /// <summary>
        /// Export option flag that starts as false. Nothing in this part sets it.
        /// </summary>
        private bool _includeDocProperties;
        /// <summary>
        /// Export option flag that starts as false. Nothing in this part sets it.
        /// </summary>
        private bool _ignorePrintArea;
        /// <summary>
        /// Lower end of the page range paired with _toPage. Both start at 0, and this part does not
        /// show whether the numbering starts at 0 or 1 or whether the ends are inclusive.
        /// </summary>
        private int _fromPage;
        /// <summary>
        /// Upper end of the page range paired with _fromPage. It also starts at 0.
        /// </summary>
        private int _toPage;

        /// <summary>
        /// Cached text measurer, kept with _lastCreatedTextMeasuredFont, the font it was created
        /// for. Both start as null.
        /// </summary>
        private PdfTextMeasurer _lastCreatedTextMeasurer;
        /// <summary>
        /// Font paired with _lastCreatedTextMeasurer. Replacing one of these fields without the
        /// other would leave the measurer matched to the wrong font.
        /// </summary>
        private Font _lastCreatedTextMeasuredFont;

        /// <summary>
        /// Integer counter that starts at 0. Nothing in this part increments or resets it.
        /// </summary>
        private int _tagId;
    }
}
