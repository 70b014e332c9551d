/*
 * Presents a value axis's display-unit label as a chart element and routes its text, formulas,
 * format, rotation and deletion to the axis. Two axis models are handled: ValueAxis, whose
 * display-unit data lives in _dispUnits, and AxisEx, which exposes AxisUnits and display-unit
 * getters and setters. Other IValueAxis implementations get a null Format and a Delete that does
 * nothing. Layout and shape lookup plug into the base element class through the overrides here.
 * Every successful change ends with NotifyUI, which repaints the chart.
 */
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class DisplayUnitLabel : AxisElementImpl, IDisplayUnitLabel
	{
		private IValueAxis _valueAxis;

		/// <summary>
		/// The base class receives the axis cast to Axis, which is null when the IValueAxis is not
		/// an Axis.
		/// </summary>
		internal DisplayUnitLabel(IValueAxis axis, ChartObject chartObject)
			: base(axis as Axis, chartObject)
		{
			_valueAxis = axis;
		}

		#region Myimpl


		private protected override ManualLayout Layout
		{
			get => _valueAxis.DisplayUnitLayout;
			set => _valueAxis.DisplayUnitLayout = value;
		}
		private protected override bool IsSupportResize => false;
		#endregion

		private protected override ChartElementShape GetShape(ChartShape chartShape)
		{
			return chartShape.FindAxisUnitShape(_valueAxis.Id);
		}

		public string Text
		{
			get => _valueAxis.GetUnitLabel(_chartObject.Worksheet.Workbook, _chartObject);
			set
			{
				_valueAxis.SetUnitLabel(value);
				NotifyUI();
			}
		}

		public string Formula
		{
			// The boolean selects the formula style in both directions: true for the A1 form and
			// false for the R1C1 form.
			get => _valueAxis.GetUnitLabelFormula(true);
			set
			{
				_valueAxis.SetUnitLabelFormula(true, value, _chartObject);
				NotifyUI();
			}
		}

		public string FormulaR1C1
		{
			get => _valueAxis.GetUnitLabelFormula(false);
			set
			{
				_valueAxis.SetUnitLabelFormula(false, value, _chartObject);
				NotifyUI();
			}
		}

		public IChartFormat Format
		{
			get
			{
				switch (_valueAxis)
				{
					case ValueAxis axis: return new ChartFormatImpl(axis._dispUnits, _chartObject);
					case AxisEx axis: return new ChartFormatImpl(axis.AxisUnits, _chartObject);
					default: return null;
				}
			}
		}

		public int Orientation
		{
			get
			{
				// Body properties are found only for a ValueAxis whose display-unit label has a
				// text document; every other case falls back to the axis default rotation.
				TextBodyProperties bodyPr = (_valueAxis as ValueAxis)?._dispUnits?._dispUnitsLbl?.TextDocument?.BodyProperties;
				// Stored rotation has the opposite sign of Orientation, so a stored rotation of 45
				// reads back as -45.
				return -(int)((bodyPr == null || bodyPr.IsRotationUnset) ? ((Axis)_valueAxis).GetDefaultRotation(_chartObject) : bodyPr.Rotation);
			}
			set
			{
				// Angles outside -90..90, axes that are not ValueAxis, and axes without a
				// display-unit label are ignored, and no repaint happens.
				if (value >= -90 && value <= 90)
				{
					ValueAxis axis = _valueAxis as ValueAxis;
					if (axis != null && axis._dispUnits?._dispUnitsLbl != null)
					{
						var dispUnitsLabel = axis._dispUnits._dispUnitsLbl;
						var defaultTxPr = dispUnitsLabel._txPr;
						if (defaultTxPr.BodyProperties == null)
							defaultTxPr.BodyProperties = new();
						// Writes the negated angle to the label's default text properties and,
						// when rich text exists, to its text document too, so both agree; setting
						// Orientation to 30 stores -30.
						defaultTxPr.BodyProperties.Rotation = -value;

						if (dispUnitsLabel._tx != null)
						{
							var txPr = dispUnitsLabel._tx.TextDocument;
							if (txPr != null)
							{
								if (txPr.BodyProperties == null)
									txPr.BodyProperties = new();
								txPr.BodyProperties.Rotation = -value;
							}
						}
						NotifyUI();
					}
				}
			}
		}

		public void Delete()
		{
			switch (_valueAxis)
			{
				case ValueAxis axis:
					// For ValueAxis, only the label is removed; _dispUnits itself is kept.
					if(axis._dispUnits !=null)
					{
						axis._dispUnits._dispUnitsLbl = null;
						NotifyUI();
					}
					break;
				case AxisEx axis:
					// For AxisEx, deleting the label means switching the display unit to None; if
					// it is already None, nothing changes and no repaint occurs.
					if (axis.GetDisplayUnit() != DisplayUnit.None)
					{
						axis.SetDisplayUnit(_chartObject, DisplayUnit.None);
						NotifyUI();
					}
					break;
			}
		}
	}
}
