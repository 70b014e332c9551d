/*
 * Builds the shape that draws a value axis's display-units label. The constructor takes the label
 * text from the units label. When auto-rotation is reported and there is no text, it uses the
 * unit's display name instead. It then puts the axis default rotation on the shape transform and
 * sets all four text insets from a margin derived from the label's font size.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts
{
    class DisplayUnitsShapeEx : DisplayUnitShapeBase
    {
        internal AxisUnits Units;

        public DisplayUnitsShapeEx(ChartObject chartObject, Axis axis ,AxisUnits units, ShapeProperties spPr) :
			base(axis, spPr)
		{
            bool autoRotation1;
            _txBody = units._unitsLabel.GetText(chartObject.Worksheet.Workbook, chartObject, out autoRotation1, ChartElement.AxisTitle);
            Units = units;
            if (autoRotation1)
            {
                if (_txBody == null)
                    _txBody = new TextDocument();
                if (_txBody.Text == null)
                {
                    // A document that is not editable in place is cloned first, and the clone gets
                    // the unit text.
                    if (!_txBody.EditInPlace)
                        _txBody = _txBody.CloneDocument(true, true);
                    _txBody.Text = units._unit.GetDisplayAxisUnit();
                }
            }

			// Only an unspecified alignment is replaced with Center; an explicit one is kept.
			if (_txBody[0].ParagraphProperties.Alignment == TextAlign.Unspecified)
				_txBody[0].ParagraphProperties.Alignment = TextAlign.Center;

            if (_shapeProperties == null)
                _shapeProperties = new ShapeProperties(false);
            TextBodyProperties bodyProperties = _txBody.BodyProperties;
			double defaultRotation = axis.GetDefaultRotation(chartObject);
			if (bodyProperties == null)
			{
				bodyProperties = _txBody.BodyProperties = new TextBodyProperties();
			}

			// Rotation is carried by the shape transform alone, so the text body's own rotation is
			// reset to 0.
			_shapeProperties._transform2D.Rotation = defaultRotation;
			bodyProperties.Rotation = 0;

			var dd = DrawingHelper.GetlMargin(DrawingHelper.GetFontSize(chartObject.Worksheet.Workbook, _txBody));
			bodyProperties.InsetLeft = bodyProperties.InsetBottom = bodyProperties.InsetRight = bodyProperties.InsetTop = dd;
		}

		internal Title Title { get; set; }
	}
}
