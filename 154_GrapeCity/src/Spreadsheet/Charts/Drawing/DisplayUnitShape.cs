/*
 * Builds the drawable label that shows an axis's display unit, such as the scale name, from that
 * axis's display-unit settings. The constructor gets the label's text document, supplies automatic
 * unit text when the default text is empty, centers the first paragraph if it has no alignment,
 * and sets up a rectangular shape. The rotation goes on the shape's transform, and the text body's
 * own rotation is set to zero.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class DisplayUnitShape : DisplayUnitShapeBase
    {
        internal DisplayUnits DisplayUnits;
        
        /// <summary>
        /// The layout comes from the label object inside DisplayUnits, so the DisplayUnits must
        /// have a label, as PaintExtra in ValueAxis checks before building this shape.
        /// </summary>
        internal override ManualLayout CustomLayout => this.DisplayUnits._dispUnitsLbl._layout;

        public DisplayUnitShape(ChartObject chartObject, Axis axis, DisplayUnits displayUnits, double rotation) : base(axis, displayUnits._dispUnitsLbl._spPr)
        {
            _txBody = displayUnits._dispUnitsLbl.GetTextDocument(chartObject.Worksheet.Workbook, chartObject, out var isDefaultText);
            this.DisplayUnits = displayUnits;
            if (isDefaultText && string.IsNullOrEmpty(_txBody.Text))
            {
                // Outside edit-in-place mode, the constructor works on the result of CloneDocument
                // rather than the document it was given before it writes the automatic text.
                if (!_txBody.EditInPlace)
                {
                    _txBody = _txBody.CloneDocument(true, true);
                }
                _txBody.Text = displayUnits.GetAutoDisplayUnitText();
            }
            if (_txBody[0].ParagraphProperties.Alignment == TextAlign.Unspecified)
            {
                _txBody[0].ParagraphProperties.Alignment = TextAlign.Center;
            }
            // NaN means no rotation was given, and the axis then provides its default; for
            // example, PaintExtra passes NaN when the label has no text body properties.
            if (double.IsNaN(rotation))
            {
                rotation = axis.GetDefaultRotation(chartObject);
            }
            var spPr = GetOrCreateShapeProperties();
            spPr._transform2D.Rotation = rotation;
            // The angle is carried only by the shape's transform, which keeps the text body from
            // rotating the text a second time.
            _txBody.BodyProperties.Rotation = 0;
            spPr._autoShapeType = AutoShapeType.Rectangle;
            base.ClipToBounds = true;
        }

        internal Title Title { get; set; }
    }
}
