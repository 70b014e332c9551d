/*
 * Maps ILegend onto the chart object's Legend model, covering position, manual layout, overlay,
 * text orientation and format access. A manual layout marks the legend as custom. Position reports
 * Custom whenever a layout exists. Choosing Custom freezes the legend's measured rectangle as that
 * layout, and any other position drops the layout. Rotation is stored negated relative to
 * Orientation, and TextOrientation folds rotations of 90 and -90 into Downward and Upward. Most
 * setters end with NotifyUI.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class LegendImpl : ChartElementImpl, ILegend, IChartFormatOwner
	{
		public LegendImpl(ChartObject chartObject)
			: base(chartObject)
		{
		}

		#region IChartFormatOwner
		public IChartFormatOwner Parent => null;

		public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
			=> ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.Legend, null);

		SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
			=> SchemeColor.Default;


		public IChartFormat Format => new ChartFormatImpl(this, _chartObject);
		#endregion

		#region ILegend
		private protected override Rectangle GetElementRect()
		{
			// Measures the chart by painting it with false and returns the legend shape's absolute
			// rectangle; switching to Custom relies on this.
			return _chartObject.PaintMeasuringChart(false).LegendShape.GetAbsoluteRect();
		}

		private protected override bool IsSupportResize => true;

		private protected override ManualLayout Layout
		{
			get => _chartObject.Legend._layout;
			set => _chartObject.Legend._layout = value;
		}

		public LegendPosition Position
		{
			get
			{
				// A manual layout takes precedence over the stored LegendPosition, which remains
				// unchanged underneath.
				if (_chartObject.Legend._layout != null)
					return LegendPosition.Custom;
				return _chartObject.Legend.LegendPosition;
			}
			set
			{
				if (value == LegendPosition.Custom)
				{
					// Already custom: keeps the existing layout and skips the repaint.
					if (_chartObject.Legend._layout != null)
						return;
					// Captures where the legend is drawn now, as a layout relative to a rectangle
					// at the origin with the chart's size.
					_chartObject.Legend._layout = ManualLayout.CreateFromRect(GetElementRect(), new Rectangle(default, _chartObject.Size));
				}
				else
				{
					// Dropping the layout lets the chosen position apply; for example, Custom
					// followed by Bottom clears the layout and stores Bottom.
					if (_chartObject.Legend._layout != null)
						_chartObject.Legend._layout = null;
					_chartObject.Legend.LegendPosition = value;
				}
				NotifyUI();
			}
		}

		public bool IncludeInLayout
		{
			// IncludeInLayout is the inverse of Overlay: setting true stores Overlay false.
			get => !_chartObject.Legend.Overlay;
			set
			{
				_chartObject.Legend.Overlay = !value;
				NotifyUI();
			}
		}

		public ILegendEntries LegendEntries => new LegendEntriesImpl(_chartObject);

		public ShapeProperties ShapeProperties
		{
			get => _chartObject.Legend.ShapeProperties;
			set
			{
				_chartObject.Legend.ShapeProperties = value;
				NotifyUI();
			}
		}
		public TextDocument TextDocument
		{
			get => _chartObject.Legend.TextDocument;
			// No repaint here, unlike the ShapeProperties setter.
			set => _chartObject.Legend.TextDocument = value;
		}

		//ILegend not change shape type
		public bool CanChangeShapeType => default;

		void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
		{
		}

		public double Orientation
		{
			// Needs TextDocument and its BodyProperties to be non-null; a stored rotation of 30
			// reads as Orientation -30.
			get => -TextDocument.BodyProperties.Rotation;
			set
			{
				// Out-of-range angles are ignored without a repaint; a valid angle also resets
				// VerticalText to Horizontal.
				if (value >= -90 && value <= 90)
				{
					TextDocument.BodyProperties.VerticalText = TextOrientation.Horizontal;
					TextDocument.BodyProperties.Rotation = -value;
					NotifyUI();
				}
			}
		}

		public TextOrientation TextOrientation
		{
			get
			{
				var rot = TextDocument.BodyProperties.Rotation;
				// Rotations of 90 and -90 read as Downward and Upward; any other angle reports the
				// stored VerticalText, so 45 with Horizontal reads Horizontal.
				switch (rot)
				{
					case 90: return TextOrientation.Downward;
					case -90: return TextOrientation.Upward;
					default:
						return TextDocument.BodyProperties.VerticalText;
				}
			}
			set
			{
				switch (value)
				{
					case TextOrientation.Downward:
						TextDocument.BodyProperties.Rotation = 90;
						TextDocument.BodyProperties.VerticalText = TextOrientation.Horizontal;
						break;
					case TextOrientation.Upward:
						TextDocument.BodyProperties.Rotation = -90;
						TextDocument.BodyProperties.VerticalText = TextOrientation.Horizontal;
						break;
					default:
						// Every other orientation clears rotation to 0 and keeps the requested
						// mode in VerticalText.
						TextDocument.BodyProperties.Rotation = 0;
						TextDocument.BodyProperties.VerticalText = value;
						break;
				}
				NotifyUI();
			}
		}

		public void SetText(string text, ChartObject chartObject)
		{
			// Writes straight into the legend's text document, with no repaint.
			TextDocument.Text = text;
		}

		public void Delete()
		{
			_chartObject.Legend = null;
			NotifyUI();
		}

		public TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			// Builds a fresh default legend text format from the chart style, then lets the chart
			// object prepare it before it is returned.
			var textDocument = chartObject.Style.GetDefaultTextFormat(ChartElement.Legend, chartObject.Worksheet.Workbook, chartObject, false);
			chartObject.PrepareAutoTextDocument(textDocument);
			return textDocument;
		}

		public void OnUpdatedText()
		{
		}
		#endregion
	}
}
