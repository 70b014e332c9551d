/*
 * Converts table-level formatting between OpenXml wordprocessing elements and the document model.
 * It covers floating position, preferred width, default cell margins, style look options, cell
 * spacing and indentation. Read methods copy only the attributes present in the source onto model
 * objects, converting twips (and, for percent widths, fiftieths) to points. Create methods build
 * OpenXml elements only from directly set model values and return null when nothing is set, so the
 * caller can omit the element. ReadTableElements walks a properties element's children, and
 * ReadTableElement routes each one by local name to these helpers or to the border, shading and
 * margin readers elsewhere in the class.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Linq;
using System.Globalization;
using _ = GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region TablePosition


        #region OpenXml -> Doc
        /// <summary>
        /// Each attribute is copied only when present, so anything absent leaves the destination's
        /// existing value in place. Distances from surrounding text and X/Y offsets are converted
        /// from twips to points.
        /// </summary>
        private void ReadTablePosition(TablePositionProperties source, _.TablePosition dest)
        {
            if (source == null)
                return;
            if (source.BottomFromText != null)
                dest.Distance.Bottom = TwipsToPoints(source.BottomFromText.Value);
            if (source.LeftFromText != null)
                dest.Distance.Left = TwipsToPoints(source.LeftFromText.Value);
            if (source.RightFromText != null)
                dest.Distance.Right = TwipsToPoints(source.RightFromText.Value);
            if (source.TopFromText != null)
                dest.Distance.Top = TwipsToPoints(source.TopFromText.Value);
            if (source.TablePositionX != null)
                dest.Horizontal.Offset = TwipsToPoints(source.TablePositionX.Value);
            if (source.TablePositionY != null)
                dest.Vertical.Offset = TwipsToPoints(source.TablePositionY.Value);
            if (source.HorizontalAnchor != null)
                dest.Horizontal.RelativeTo = (GrapeCity.Documents.Word.TableHorizontalRelativePosition)(source.HorizontalAnchor.Value);
            if (source.VerticalAnchor != null)
                dest.Vertical.RelativeTo = (GrapeCity.Documents.Word.TableVerticalRelativePosition)(source.VerticalAnchor.Value);
            // A present alignment switches the positioning Type to Alignment. When only an offset
            // is given, Type keeps whatever value it already had.
            if (source.TablePositionXAlignment != null)
            {
                dest.Horizontal.Type = _.TablePositionType.Alignment;
                dest.Horizontal.Alignment = (GrapeCity.Documents.Word.TableHorizontalRelativeAlignment)(source.TablePositionXAlignment.Value);
            }
            if (source.TablePositionYAlignment != null)
            {
                dest.Vertical.Type = _.TablePositionType.Alignment;
                dest.Vertical.Alignment = (GrapeCity.Documents.Word.TableVerticalRelativeAlignment)(source.TablePositionYAlignment.Value);
            }
        }
        #endregion
        #region Doc -> OpenXml
        /// <summary>
        /// Reverse of ReadTablePosition. Only directly set values are written, and the properties
        /// object is created lazily by whichever branch fires first. If nothing is set the method
        /// returns null, so no tblpPr element needs to be emitted.
        /// </summary>
        private TablePositionProperties CreateTablePositionProperties(_.TablePosition source)
        {
            TablePositionProperties r = null;
            if (source.HasDirectCellPadding)
            {
                var d = source.Distance;
                if (d.HasDirectBottom)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    // The from-text attributes are 16-bit (Int16Value), so the twips result is
                    // narrowed to short before wrapping. The X/Y offsets below are 32-bit.
                    r.BottomFromText = (Int16Value)(short)PointsToTwips(d.DirectBottom);
                }
                if (d.HasDirectLeft)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.LeftFromText = (Int16Value)(short)PointsToTwips(d.DirectLeft);
                }
                if (d.HasDirectRight)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.RightFromText = (Int16Value)(short)PointsToTwips(d.DirectRight);
                }
                if (d.HasDirectTop)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.TopFromText = (Int16Value)(short)PointsToTwips(d.DirectTop);
                }
            }
            if (source.HasDirectHorizontalPosition)
            {
                var h = source.Horizontal;
                if (h.HasDirectOffset)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.TablePositionX = (Int32Value)PointsToTwips(h.DirectOffset);
                }
                if (h.HasDirectRelativeTo)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.HorizontalAnchor = (DocumentFormat.OpenXml.Wordprocessing.HorizontalAnchorValues)(h.DirectRelativeTo);
                }
                // Alignment is written only while the direct Type is Alignment, so an alignment
                // value kept alongside offset positioning is not emitted. Offset and anchor are
                // written regardless of Type.
                if (h.HasDirectAlignment && h.DirectType == _.TablePositionType.Alignment)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.TablePositionXAlignment = (DocumentFormat.OpenXml.Wordprocessing.HorizontalAlignmentValues)(h.DirectAlignment);
                }
            }
            if (source.HasDirectVerticalPosition)
            {
                var v = source.Vertical;
                if (v.HasDirectOffset)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.TablePositionY = (Int32Value)PointsToTwips(v.DirectOffset);
                }
                if (v.HasDirectRelativeTo)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.VerticalAnchor = (DocumentFormat.OpenXml.Wordprocessing.VerticalAnchorValues)(v.DirectRelativeTo);
                }
                if (v.HasDirectAlignment && v.DirectType == _.TablePositionType.Alignment)
                {
                    if (r == null)
                        r = new TablePositionProperties();
                    r.TablePositionYAlignment = (DocumentFormat.OpenXml.Wordprocessing.VerticalAlignmentValues)(v.DirectAlignment);
                }
            }
            return r;
        }
        #endregion
        #endregion
        #region PreferredWidth

        #region OpenXml -> Doc
        /// <summary>
        /// Type is applied before Width because the meaning of the number depends on DirectType.
        /// For example, with Type pct and "50%", the trimmed text parses to 50 and is stored as-is.
        /// With pct and "2500", the value goes through FiftiethsToPoints. With any other type, the
        /// number is treated as twips. An unparsable or null width leaves Value untouched, since
        /// TryParse returns false.
        /// </summary>
        private void ReadPreferredWidth(TableWidthType source, _.PreferredWidth dest)
        {
            if (source == null)
                return;
            if (source.Type != null)
                dest.Type = (GrapeCity.Documents.Word.PreferredWidthType)(source.Type.Value);
            float f;
            if (source.Width != null && float.TryParse(source.Width.Value?.TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            {
                if (dest.DirectType == _.PreferredWidthType.Percent)
                {
                    if (source.Width.Value.Contains("%"))
                        dest.Value = f;
                    else
                        dest.Value = FiftiethsToPoints(f);
                }
                else
                    dest.Value = TwipsToPoints(f);
            }
        }
        #endregion
        #region Doc -> OpenXml

        /// <summary>
        /// Generic over any TableWidthType subclass so one method serves every width-like element.
        /// The element is created only if a direct type or value exists, otherwise the result is
        /// null. Percent values are written as fiftieths without a '%' suffix, and all other types
        /// are written as twips. That is the form ReadPreferredWidth reads back through its non-'%'
        /// branch.
        /// </summary>
        private f CreateWidthElement<f>(_.PreferredWidth source) where f : TableWidthType, new()
        {
            f r = null;
            if (source.HasDirectType)
            {
                r = new f();
                r.Type = (DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues)(source.DirectType);
            }
            if (source.HasDirectValue)
            {
                if (r == null)
                    r = new f();
                r.Width = (source.DirectType == _.PreferredWidthType.Percent ? PointsToFiftieths(source.DirectValue) : PointsToTwips(source.DirectValue)).ToString(CultureInfo.InvariantCulture);
            }
            return r;
        }
        #endregion
        #endregion
        #region CellPadding

        #region OpenXml -> Doc

        /// <summary>
        /// Hands every child of the margin container to ApplyCellMarginElement, passing clearDests
        /// through unchanged. ReadTableElement calls this with true for tblCellMar.
        /// </summary>
        private void ApplyCellMarginElements(OpenXmlElement source, _.CellPadding dest, bool clearDests)
        {
            foreach (var e in source)
                ApplyCellMarginElement(e, dest, clearDests);
        }
        #endregion
        #region Doc -> OpenXml

        /// <summary>
        /// Builds a margin container of caller-chosen type holding one child per directly set side.
        /// Children are appended in top, left, bottom, right order, each as a Dxa width in twips.
        /// Returns null when no side is set.
        /// </summary>
        private f CreateCellMargins<f>(_.CellPadding source) where f : OpenXmlCompositeElement, new()
        {
            f r = null;
            if (source.HasDirectTop)
            {
                if (r == null)
                    r = new f();
                r.AppendChild(new TopMargin() { Type = TableWidthUnitValues.Dxa, Width = PointsToTwips(source.DirectTop).ToString(CultureInfo.InvariantCulture) });
            }
            if (source.HasDirectLeft)
            {
                if (r == null)
                    r = new f();
                r.AppendChild(new LeftMargin() { Type = TableWidthUnitValues.Dxa, Width = PointsToTwips(source.DirectLeft).ToString(CultureInfo.InvariantCulture) });
            }
            if (source.HasDirectBottom)
            {
                if (r == null)
                    r = new f();
                r.AppendChild(new BottomMargin() { Type = TableWidthUnitValues.Dxa, Width = PointsToTwips(source.DirectBottom).ToString(CultureInfo.InvariantCulture) });
            }
            if (source.HasDirectRight)
            {
                if (r == null)
                    r = new f();
                r.AppendChild(new RightMargin() { Type = TableWidthUnitValues.Dxa, Width = PointsToTwips(source.DirectRight).ToString(CultureInfo.InvariantCulture) });
            }
            return r;
        }
        #endregion
        #endregion
        #region TableStyleOptions

        #region OpenXml -> Doc

        /// <summary>
        /// Starts from TableStyleOptions.Default and returns it unchanged when there is no tblLook
        /// element.
        /// </summary>
        private _.TableStyleOptions ReadTableStyleOptions(TableLook source)
        {
            var options = _.TableStyleOptions.Default;
            if (source == null)
                return options;
            if (source.Val != null)
            {
                // Val is treated as the raw TableStyleOptions bit pattern in hex, and int.Parse
                // throws FormatException on non-hex text. The two XORs invert the band flags, so a
                // set band bit in Val means banding is off. That is the same negative sense as
                // NoHorizontalBand and NoVerticalBand.
                options = (_.TableStyleOptions)int.Parse(source.Val.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                options ^= _.TableStyleOptions.RowBands;
                options ^= _.TableStyleOptions.ColumnBands;
            }
            // The boolean attributes can only add the first/last flags, never remove them. A
            // FirstRow of false therefore does not clear a bit already set by Val.
            if (source.FirstColumn != null && source.FirstColumn)
                options |= _.TableStyleOptions.FirstColumn;
            if (source.FirstRow != null && source.FirstRow)
                options |= _.TableStyleOptions.FirstRow;
            if (source.LastColumn != null && source.LastColumn)
                options |= _.TableStyleOptions.LastColumn;
            if (source.LastRow != null && source.LastRow)
                options |= _.TableStyleOptions.LastRow;
            // The No*Band attributes can only turn banding off. If Val is absent and an attribute
            // is false, the band flag keeps its Default state.
            if (source.NoHorizontalBand != null && source.NoHorizontalBand)
                options &= ~_.TableStyleOptions.RowBands;
            if (source.NoVerticalBand != null && source.NoVerticalBand)
                options &= ~_.TableStyleOptions.ColumnBands;
            return options;
        }
        #endregion
        #region Doc -> OpenXml
        /// <summary>
        /// Writes both forms, the boolean attributes and the hex Val, so readers using either get
        /// the same flags. Banding is expressed negatively in both.
        /// </summary>
        private TableLook CreateTableLook(_.TableStyleOptions source)
        {
            var r = new TableLook()
            {
                FirstColumn = source.HasFlag(_.TableStyleOptions.FirstColumn),
                FirstRow = source.HasFlag(_.TableStyleOptions.FirstRow),
                LastColumn = source.HasFlag(_.TableStyleOptions.LastColumn),
                LastRow = source.HasFlag(_.TableStyleOptions.LastRow),
                NoHorizontalBand = !source.HasFlag(_.TableStyleOptions.RowBands),
                NoVerticalBand = !source.HasFlag(_.TableStyleOptions.ColumnBands)
            };
            // Re-inverts the band flags before encoding Val, so that ReadTableStyleOptions, whose
            // XORs undo this, reproduces the original options. "X4" pads to four uppercase hex
            // digits.
            source = source ^ _.TableStyleOptions.RowBands;
            source = source ^ _.TableStyleOptions.ColumnBands;
            r.Val = ((int)source).ToString("X4", CultureInfo.InvariantCulture);
            return r;
        }
        #endregion
        #endregion

        /// <summary>
        /// Nil means no spacing and yields 0. Dxa parses the string width as twips and converts it
        /// to points. Any other unit, a missing type, or an unparsable width yields null, and the
        /// caller then leaves Spacing unchanged.
        /// </summary>
        private float? ReadCellSpacing(TableWidthType source)
        {
            if (source == null)
                return null;
            if (source.Type == null)
                return null;
            switch (source.Type.Value)
            {
                case TableWidthUnitValues.Nil:
                    return 0;
                case TableWidthUnitValues.Dxa:
                    float f;
                    if (source.Width != null && float.TryParse(source.Width.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                        return TwipsToPoints(f);
                    return null;
            }
            return null;
        }
        /// <summary>
        /// Same pattern as ReadCellSpacing, but Width is already numeric here, so no text parsing
        /// is needed.
        /// </summary>
        private float? ReadDxaWidth(TableWidthDxaNilType source)
        {
            if (source == null)
                return null;
            if (source.Type == null)
                return null;
            switch (source.Type.Value)
            {
                case TableWidthValues.Nil:
                    return 0;
                case TableWidthValues.Dxa:
                    if (source.Width != null)
                        return TwipsToPoints(source.Width.Value);
                    return null;
            }
            return null;
        }
        /// <summary>
        /// Indentation accepts only Nil (returned as 0) or Dxa twips. Other unit types return null
        /// and leave the model's Indent as it was.
        /// </summary>
        private float? ReadIndentation(TableIndentation source)
        {
            if (source == null)
                return null;
            if (source.Type == null)
                return null;
            switch (source.Type.Value)
            {
                case TableWidthUnitValues.Nil:
                    return 0;
                case TableWidthUnitValues.Dxa:
                    if (source.Width != null)
                        return TwipsToPoints(source.Width.Value);
                    return null;
            }
            return null;
        }

        private void ReadTableElements(OpenXmlElement d, _.TableFormatBase f)
        {
            // Only direct children are visited. Nested elements are left to the specific readers.
            foreach (var ce in d.Elements())
            {
                ReadTableElement(ce, f);
            }
        }

        private void ReadTableElement(OpenXmlElement ce, _.TableFormatBase dest)
        {
            // Dispatch is by local name rather than CLR type, and unrecognised names are skipped.
            // The 'as' casts can produce null, which ReadPreferredWidth, ReadCellSpacing,
            // ReadIndentation and ReadTableStyleOptions each handle.
            var localName = ce.LocalName;
            switch (localName)
            {
                case "tblW":
                    ReadPreferredWidth(ce as TableWidth, dest.PreferredWidth);
                    break;
                case "jc":
                    var jc = ce as TableJustification;
                    if (jc?.Val is { } jv)
                    {
                        // Justification maps to the model's TableAlignment by numeric enum value.
                        dest.Alignment = (GrapeCity.Documents.Word.TableAlignment)(jv.Value);
                    }
                    break;
                case "tblCellSpacing":
                    var cs = ReadCellSpacing(ce as TableCellSpacing);
                    // The model stores twice the spacing read from the element. For example, a
                    // value read as 5 points becomes a Spacing of 10.
                    if (cs != null)
                        dest.Spacing = cs.Value * 2;
                    break;
                case "tblInd":
                    var ind = ReadIndentation(ce as TableIndentation);
                    if (ind != null)
                        dest.Indent = ind.Value;
                    break;
                case "tblBorders":
                    ReadTableBorders(ce as TableBorders, dest.Borders);
                    break;
                case "shd":
                    ReadShading(ce as Shading, dest.Shading);
                    break;
                case "tblLayout":
                    var tl = ce as TableLayout;
                    if (tl?.Type is { } t)
                    {
                        // Any layout type other than Autofit sets AllowAutoFit to false. A
                        // tblLayout without a type leaves the property unchanged.
                        dest.AllowAutoFit = t.Value == DocumentFormat.OpenXml.Wordprocessing.TableLayoutValues.Autofit;
                    }
                    break;
                case "tblCellMar":
                    ApplyCellMarginElements(ce as TableCellMarginDefault, dest.Padding, true);
                    break;
                case "tblLook":
                    // The options are replaced wholesale, not merged with earlier ones, so a
                    // tblLook lacking every attribute resets them to Default.
                    dest.StyleOptions = ReadTableStyleOptions(ce as TableLook);
                    break;
            }
        }
    }
}
