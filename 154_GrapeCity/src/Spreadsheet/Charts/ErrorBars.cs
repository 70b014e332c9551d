/*
 * Holds a chart series' error-bar settings and uses them to widen value-axis ranges and build
 * drawable bar shapes. The settings are the direction, which sides are drawn, how the amount is
 * computed, the end caps, custom plus/minus data and line formatting. UpdateAxisMinMaxValues and
 * CreateShape both call CalculateValueByType, so the per-point plus/minus amounts and the bar's
 * anchor position are worked out the same way for axis scaling and for drawing. Import reads the
 * same settings from a chart XML element that Export writes back. Cloning copies the shape
 * properties but assigns the custom data sources as they are.
 */
using System;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class ErrorBars : IChartFormatOwner, GrapeCity.CalcEngine.ICloneable<ErrorBars>
	{
		/// <summary>
		/// A default instance draws along Y with no end caps; the include mode, value type and
		/// amount keep their default values.
		/// </summary>
		public ErrorBars()
		{
			this._errDir = ErrorBarDirection.Y;
			this._noEndCap = true;
		}

		internal ErrorBars(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount, double negativeAmount)
		{
			this._errDir = direction;
			this._errBarInclude = include;
			this._errValType = type;
			// Custom bars carry one value per side, wrapped in single-element data sources;
			// GetValueFromSource repeats a single value for every point.
			if (type != ErrorBarType.Custom)
			{
				// Only types whose enum offset from FixedValue is at most 2 store amount as the
				// error value; any other type returns with it left at zero.
				if (type - ErrorBarType.FixedValue > 2)
				{
					return;
				}
				this._errorValue = amount;
				return;
			}
			else
			{
				this._minus = new NumberDataSource();
				this._minus.SetSeriesValues(new double[]
				{
					negativeAmount
				});
				this._plus = new NumberDataSource();
				this._plus.SetSeriesValues(new double[]
				{
					amount
				});
				return;
			}
		}

		internal ErrorBars(ErrorBarDirection errorBarrDir, ErrorBarType errorBarType, bool noEndCap, double errorValue, ShapeProperties spPr)
		{
			this._errDir = errorBarrDir;
			this._errValType = errorBarType;
			this._noEndCap = noEndCap;
			this._errorValue = errorValue;
			this._spPr = spPr;
		}

		SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
		{
			return SchemeColor.Default;
		}

		internal ErrorBarDirection ErrorDirection
		{
			get
			{
				return this._errDir;
			}
			set
			{
				this._errDir = value;
			}
		}

		internal double ErrorValue
		{
			get
			{
				return this._errorValue;
			}
			set
			{
				this._errorValue = value;
			}
		}

		internal ErrorBarType ErrorBarType
		{
			get
			{
				return this._errValType;
			}
			set
			{
				this._errValType = value;
			}
		}

		/// <summary>
		/// Maps the stored no-end-cap flag to and from the EndStyleCap enum, so NoCap means the
		/// flag is true.
		/// </summary>
		internal EndStyleCap EndStyle
		{
			get
			{
				if (!this._noEndCap)
				{
					return EndStyleCap.Cap;
				}
				return EndStyleCap.NoCap;
			}
			set
			{
				this._noEndCap = value == EndStyleCap.NoCap;
			}
		}

		public ErrorBars Clone()
		{
			ShapeProperties spPr = this._spPr;
			// The shape properties are cloned with their own Mutable setting, so changing the
			// copy's formatting leaves this instance's formatting alone.
			ErrorBars errorBars = new ErrorBars(this._errDir, this._errValType, this._noEndCap, this._errorValue, (spPr != null) ? spPr.Clone(this._spPr.Mutable) : null);
			errorBars._errBarInclude = this._errBarInclude;
			errorBars._plus = this._plus;
			errorBars._minus = this._minus;
			return errorBars;
		}

		/// <summary>
		/// Widens min and max so every finite point's error bar fits on the value axis. In
		/// percentage-stacked charts, values are divided by the point's positive-minus-negative
		/// total. On a logarithmic axis, a bound is only taken when it is positive.
		/// </summary>
		internal void UpdateAxisMinMaxValues(INumericValues values, double[] stackValues, double[] positiveArr, double[] negativeArr, ref double min, ref double max, bool isPercentage, bool barChart = false, bool isLogarithmic = false)
		{
			double sum = 0.0;
			double sumOfSquares = 0.0;
			int count = values.Count;
			// Deviation types need the mean-based sums first, so they take a pass over the finite
			// points. When stack values are given, the stacked value is used instead of the raw
			// one. For these types count becomes the number of finite points, which also limits
			// the second loop.
			if (this._errValType == ErrorBarType.StandardDeviation || this._errValType == ErrorBarType.StandardError)
			{
				count = 0;
				for (int i = 0; i < values.Count; i++)
				{
					double value = values.GetDoubleValue(i);
					if (!CoreRT.IsInfinityOrNaN(value))
					{
						if (stackValues != null)
						{
							value = stackValues[i];
							if (isPercentage)
							{
								// A total of zero would divide by zero, so the value counts as 0
								// but is still included in the sums and the count.
								double total = positiveArr[i] - negativeArr[i];
								if (total != 0.0)
								{
									value /= total;
								}
								else
								{
									value = 0.0;
								}
							}
						}
						sum += value;
						sumOfSquares += value * value;
						count++;
					}
				}
			}
			for (int j = 0; j < count; j++)
			{
				double value = values.GetDoubleValue(j);
				if (!CoreRT.IsInfinityOrNaN(value))
				{
					double scale;
					if (isPercentage)
					{
						// Points whose percentage total is zero have no defined scale and add
						// nothing to the range.
						scale = positiveArr[j] - negativeArr[j];
						if (scale == 0.0)
						{
							continue;
						}
					}
					else
					{
						scale = 1.0;
					}
					value /= scale;
					double positionValue = (stackValues != null) ? (stackValues[j] / scale) : value;
					double plusValue;
					double minusValue;
					double position;
					// Passing 1/scale as the origin value rescales a fixed amount into the same
					// percentage units as the point; outside percentage mode it stays 1.
					GrapeCity.Spreadsheet.Charts.ErrorBars.CalculateValueByType(this, positionValue, value, sum, sumOfSquares, count, out plusValue, out minusValue, out position, 1.0 / scale, j);
					if (!CoreRT.IsInfinityOrNaN(position))
					{
						if (CoreRT.IsInfinityOrNaN(minusValue) && CoreRT.IsInfinityOrNaN(plusValue))
						{
							continue;
						}
						ErrorBarInclude errBarInclude = this._errBarInclude;
						double upper = position;
						double lower = position;
						if (CoreRT.IsInfinityOrNaN(plusValue))
						{
							upper = double.NaN;
						}
						else
						{
							upper = position + plusValue;
						}
						if (CoreRT.IsInfinityOrNaN(minusValue))
						{
							lower = double.NaN;
						}
						else
						{
							lower = position - minusValue;
						}
						// When Both is asked for but one side is not finite, only the finite side
						// is used, so a NaN never reaches Math.Min or Math.Max.
						if (errBarInclude == ErrorBarInclude.Both)
						{
							if (CoreRT.IsInfinityOrNaN(upper))
							{
								errBarInclude = ErrorBarInclude.NegativeValues;
							}
							else if (CoreRT.IsInfinityOrNaN(lower))
							{
								errBarInclude = ErrorBarInclude.PositiveValues;
							}
						}
						double lowest;
						double highest;
						switch (errBarInclude)
						{
						case ErrorBarInclude.Both:
							lowest = Math.Min(lower, Math.Min(position, upper));
							highest = Math.Max(lower, Math.Max(position, upper));
							break;
						case ErrorBarInclude.PositiveValues:
							lowest = Math.Min(position, upper);
							highest = Math.Max(position, upper);
							break;
						default:
							lowest = Math.Min(position, lower);
							highest = Math.Max(position, lower);
							break;
						}
						if (min > lowest && (!isLogarithmic || lowest > 0.0))
						{
							min = lowest;
						}
						if (max < highest && (!isLogarithmic || highest > 0.0))
						{
							max = highest;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the drawable shape for one point's error bar, or returns null when there is
		/// nothing to draw. Positions are turned into fractions of the plot area by applying the
		/// axis scale and then (scaled - min) / delta. Pixel sizes are those fractions times the
		/// plot width or height. Cap length grows with zoom and DPI: a scale of 1.5 gives capSize 6
		/// and a cap extent of 12.
		/// </summary>
		internal ChartElementShape CreateShape(ChartPaintingContext context, IDrawingContext drawingContext, int pointIndex, Axis valueAxis, double positionValue, double value, double sum, double sum2, int count, double centerPos, double delta, bool reverse, double min, double origin = 1.0, bool vertical = true)
		{
			ErrorBarInclude errorBarInclude = this._errBarInclude;
			ErrorBarDirection errorBarDirection = this._errDir;
			bool noEndCap = this._noEndCap;
			double scale = Utils.ZoomScaleIncludeDpi(drawingContext);
			int capSize = (int)(4.0 * scale);
			double plusValue;
			double minusValue;
			double position;
			GrapeCity.Spreadsheet.Charts.ErrorBars.CalculateValueByType(this, positionValue, value, sum, sum2, count, out plusValue, out minusValue, out position, origin, pointIndex);
			if (CoreRT.IsInfinityOrNaN(minusValue) && CoreRT.IsInfinityOrNaN(plusValue))
			{
				return null;
			}
			// The unscaled position is kept because the plus and minus amounts are in data units
			// and must be added before the axis scale is applied.
			double rawPosition = position;
			position = valueAxis.GetScaleValue(position);
			if (CoreRT.IsInfinityOrNaN(position))
			{
				return null;
			}
			double center = (position - min) / delta;
			double upper = center;
			double lower = center;
			if (CoreRT.IsInfinityOrNaN(plusValue))
			{
				upper = double.NaN;
			}
			else
			{
				// If the scaled end is not finite, the bar end falls back to the center, giving
				// that side zero length instead of dropping the whole bar.
				upper = (valueAxis.GetScaleValue(rawPosition + plusValue) - min) / delta;
				if (CoreRT.IsInfinityOrNaN(upper))
				{
					upper = center;
				}
			}
			if (CoreRT.IsInfinityOrNaN(minusValue))
			{
				lower = double.NaN;
			}
			else
			{
				lower = (valueAxis.GetScaleValue(rawPosition - minusValue) - min) / delta;
				if (CoreRT.IsInfinityOrNaN(lower))
				{
					lower = center;
				}
			}
			if (errorBarInclude == ErrorBarInclude.Both)
			{
				if (CoreRT.IsInfinityOrNaN(upper))
				{
					errorBarInclude = ErrorBarInclude.NegativeValues;
				}
				else if (CoreRT.IsInfinityOrNaN(lower))
				{
					errorBarInclude = ErrorBarInclude.PositiveValues;
				}
			}
			// In a horizontal chart the value axis runs across, so Y-direction bars are drawn as X
			// bars.
			if (!vertical && this._errDir == ErrorBarDirection.Y)
			{
				errorBarDirection = ErrorBarDirection.X;
			}
			// The line format comes from the chart style combined with any explicit shape
			// properties, then gets the chart's color style and a line width scaled for zoom.
			ShapeProperties shapeProperties = context.ChartObject.Style.GetShapeStyle(ChartElement.ErrorBar, context.Worksheet.Workbook.Theme, this._spPr);
			shapeProperties.ApplyChartStyleColor(context.ChartObject.ColorStyle);
			shapeProperties = ShapeProperties.GetLineAdjustedSpPr(shapeProperties, scale);
			ErrorBarsElementShape errorBarsElementShape = new ErrorBarsElementShape(shapeProperties, errorBarInclude, errorBarDirection, noEndCap, reverse);
			if (errorBarDirection == ErrorBarDirection.X)
			{
				double left = center;
				double top = centerPos;
				double bottom = centerPos;
				if (!noEndCap)
				{
					bottom = top + 2.0 * (double)capSize;
				}
				double low;
				double high;
				switch (errorBarInclude)
				{
				case ErrorBarInclude.Both:
					low = Math.Min(lower, Math.Min(center, upper));
					high = Math.Max(lower, Math.Max(center, upper));
					// Sizes are signed: the sign flips when the amount is negative or the axis is
					// reversed, but not both (XOR), so the renderer knows which way to draw each
					// arm.
					errorBarsElementShape._plusSize = (((plusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(upper - center) * context.PlotAreaRect.Width;
					errorBarsElementShape._minusSize = (((minusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(lower - center) * context.PlotAreaRect.Width;
					break;
				case ErrorBarInclude.PositiveValues:
					if (CoreRT.IsInfinityOrNaN(upper))
					{
						return null;
					}
					low = Math.Min(center, upper);
					high = Math.Max(center, upper);
					errorBarsElementShape._plusSize = (((plusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(upper - center) * context.PlotAreaRect.Width;
					break;
				case ErrorBarInclude.NegativeValues:
					if (CoreRT.IsInfinityOrNaN(lower))
					{
						return null;
					}
					low = Math.Min(center, lower);
					high = Math.Max(center, lower);
					errorBarsElementShape._minusSize = (((minusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(lower - center) * context.PlotAreaRect.Width;
					break;
				// Any other include value returns the shape without bounds or sizes.
				default:
					return errorBarsElementShape;
				}
				double span = high - low;
				double width = Math.Max(1E-05, span * context.PlotAreaRect.Width);
				// This sets left to the midpoint of low and high, since center cancels out.
				left += span / 2.0 + low - center;
				left = (reverse ? (1.0 - left) : left);
				errorBarsElementShape.BoundsCore = new Rectangle(left, top, left + width, bottom);
				// _centerPos is where the data point sits within the bar, as a fraction of its
				// span, measured from the low end (the high end when reversed).
				errorBarsElementShape._centerPos = ((span == 0.0) ? 0.0 : Math.Abs(center - (reverse ? high : low)) / span);
			}
			else
			{
				double y = center;
				double left = centerPos;
				double right = centerPos;
				if (!noEndCap)
				{
					right = left + (double)(capSize * 2);
				}
				double low;
				double high;
				switch (errorBarInclude)
				{
				case ErrorBarInclude.Both:
					low = Math.Min(lower, Math.Min(center, upper));
					high = Math.Max(lower, Math.Max(center, upper));
					errorBarsElementShape._plusSize = (((plusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(upper - center) * context.PlotAreaRect.Height;
					errorBarsElementShape._minusSize = (((minusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(lower - center) * context.PlotAreaRect.Height;
					break;
				case ErrorBarInclude.PositiveValues:
					if (CoreRT.IsInfinityOrNaN(upper))
					{
						return null;
					}
					low = Math.Min(center, upper);
					high = Math.Max(center, upper);
					errorBarsElementShape._plusSize = (((plusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(upper - center) * context.PlotAreaRect.Height;
					break;
				case ErrorBarInclude.NegativeValues:
					if (CoreRT.IsInfinityOrNaN(lower))
					{
						return null;
					}
					low = Math.Min(center, lower);
					high = Math.Max(center, lower);
					errorBarsElementShape._minusSize = (((minusValue < 0.0) ^ reverse) ? -1 : 1) * Math.Abs(lower - center) * context.PlotAreaRect.Height;
					break;
				default:
					return errorBarsElementShape;
				}
				double span = high - low;
				// Outside retained graphics mode the span is capped at the full plot height.
				if (!drawingContext.RetainedGraphicsMode)
				{
					span = Math.Min(1.0, span);
				}
				y += span / 2.0 + low - center;
				// Fractions grow upward, but screen y grows downward, so the value is flipped
				// unless the axis is reversed. Example: low 0.2, high 0.6 and center 0.5, not
				// reversed, give span 0.4 and _centerPos = 0.1 / 0.4 = 0.25.
				y = (reverse ? y : (1.0 - y));
				double height = Math.Max(1E-05, span * context.PlotAreaRect.Height);
				errorBarsElementShape.BoundsCore = new Rectangle(left, y, right, y + height);
				errorBarsElementShape._centerPos = ((span == 0.0) ? 0.0 : (Math.Abs(((reverse ? low : high) - center) / span)));
			}
			return errorBarsElementShape;
		}

		/// <summary>
		/// Produces the plus and minus amounts and the anchor position for one point. The anchor
		/// stays at positionValue, except for standard deviation, which moves it to the series
		/// mean. Unknown types leave both amounts NaN, which callers treat as no bar.
		/// </summary>
		internal static void CalculateValueByType(ErrorBars errorBars, double positionValue, double value, double sum, double sum2, int count, out double plusValue, out double minusValue, out double pos, double originValue, int pointIndex)
		{
			pos = positionValue;
			plusValue = (minusValue = double.NaN);
			switch (errorBars._errValType)
			{
			case ErrorBarType.Custom:
				minusValue = GrapeCity.Spreadsheet.Charts.ErrorBars.GetValueFromSource(errorBars._minus, pointIndex);
				plusValue = GrapeCity.Spreadsheet.Charts.ErrorBars.GetValueFromSource(errorBars._plus, pointIndex);
				return;
			case ErrorBarType.FixedValue:
			case ErrorBarType.Percentage:
			{
				// A fixed amount is in data units times originValue. A percentage is taken of the
				// point's own value, so value 50 with _errorValue 10 gives 5 on each side.
				double amount = (errorBars._errValType == ErrorBarType.FixedValue) ? (errorBars._errorValue * originValue) : (value * errorBars._errorValue / 100.0);
				minusValue = amount;
				plusValue = amount;
				return;
			}
			case ErrorBarType.StandardDeviation:
			case ErrorBarType.StandardError:
				// Sample deviation divides by count - 1, so fewer than two points gives no bar.
				if (count < 2)
				{
					plusValue = (minusValue = double.NaN);
					return;
				}
				// Sample standard deviation from running sums, with Math.Max keeping rounding from
				// producing a negative square root. Example: values 2, 4, 6 give count 3, sum 12,
				// sum2 56, (168 - 144) / 6 = 4, deviation 2. Standard deviation multiplies by
				// _errorValue, with the anchor at mean 4. Standard error gives 2 / sqrt(3), about
				// 1.155.
				double deviation = Math.Sqrt(Math.Max(0.0, ((double)count * sum2 - sum * sum) / ((double)count * ((double)count - 1.0))));
				if (errorBars._errValType == ErrorBarType.StandardDeviation)
				{
					deviation *= errorBars._errorValue;
					pos = sum / (double)count;
				}
				else
				{
					deviation /= Math.Sqrt((double)count);
				}
				plusValue = (minusValue = deviation);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// A null or empty source gives NaN. A source with one value applies it to every point.
		/// Otherwise the point's own value is used, and an index past the end gives NaN.
		/// </summary>
		private static double GetValueFromSource(NumberDataSource numberDataSource, int pointIndex)
		{
			NumberData numberData = (numberDataSource != null) ? numberDataSource.Data : null;
			if (numberData != null)
			{
				int count = numberData.Count;
				if (count > 0 && (pointIndex < count || count == 1))
				{
					if (count == 1)
					{
						return numberData.GetDoubleValue(0);
					}
					return numberData.GetDoubleValue(pointIndex);
				}
			}
			return double.NaN;
		}

		/// <summary>
		/// Resets the formatting to the chart style's default for error bars and turns end caps on.
		/// </summary>
		internal void ClearFormats(ChartObject chartObject)
		{
			this._spPr = chartObject.Style.GetChartElementSpPr(ChartElement.ErrorBar, chartObject.Worksheet.Workbook.Theme, true);
			this._noEndCap = false;
		}

		internal ShapeProperties SpPr
		{
			get
			{
				return this._spPr;
			}
		}

		public ShapeProperties ShapeProperties
		{
			get
			{
				return this._spPr;
			}
			set
			{
				this._spPr = value;
			}
		}

		/// <summary>
		/// Error bars carry no text, so the text members of the format-owner contract return null
		/// or do nothing.
		/// </summary>
		public TextDocument TextDocument
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public void SetText(string text, ChartObject chartObject)
		{
		}

		internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			// Reads child elements until the end tag of the enclosing element. Unknown children
			// are skipped so the reader stays in step.
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					switch (reader.LocalName)
					{
					case "errBarType":
						this._errBarInclude = reader.ReadErrorBarType();
						break;
					case "errDir":
						this._errDir = reader.ReadErrorDirection();
						break;
					case "errValType":
						this._errValType = reader.ReadErrorValueType();
						break;
					case "minus":
						(this._minus = new NumberDataSource()).Import(reader, packagePart, context);
						break;
					case "noEndCap":
						this._noEndCap = reader.GetValAttributeAsBoolean(true);
						break;
					case "plus":
						(this._plus = new NumberDataSource()).Import(reader, packagePart, context);
						break;
					case "spPr":
						(this._spPr = new ShapeProperties(false)).Import(reader, packagePart, context, null);
						break;
					case "val":
						this._errorValue = reader.GetValAttributeAsDouble();
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
					}
					break;
				case XmlNodeType.EndElement:
					return;
				}
			}
		}

		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c", bool ignoreErrDir = false)
		{
			// Children are written in a fixed order: errDir, errBarType, errValType, noEndCap,
			// plus, minus, val, spPr. errDir is left out when the caller asks.
			writer.WriteStartElement(prefix, "errBars", null);
			if (!ignoreErrDir)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "errDir", (this._errDir == ErrorBarDirection.X) ? "x" : "y", prefix);
			}
			string val;
			switch (this._errBarInclude)
			{
			case ErrorBarInclude.NegativeValues:
				val = "minus";
				break;
			case ErrorBarInclude.PositiveValues:
				val = "plus";
				break;
			// Any include value other than minus or plus is written as "both".
			default:
				val = "both";
				break;
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "errBarType", val, prefix);
			val = null;
			switch (this._errValType)
			{
			case ErrorBarType.Custom:
				val = "cust";
				break;
			case ErrorBarType.FixedValue:
				val = "fixedVal";
				break;
			case ErrorBarType.StandardDeviation:
				val = "stdDev";
				break;
			case ErrorBarType.StandardError:
				val = "stdErr";
				break;
			default:
				val = "percentage";
				break;
			}
			if (!string.IsNullOrEmpty(val))
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "errValType", val, prefix);
			}
			// noEndCap is written only when caps are drawn.
			if (!this._noEndCap)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "noEndCap", "0", prefix);
			}
			if (this._plus != null)
			{
				this._plus.Export(writer, packagePart, context, parent, "plus", prefix);
			}
			if (this._minus != null)
			{
				this._minus.Export(writer, packagePart, context, parent, "minus", prefix);
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "val", this._errorValue, prefix);
			int blipId = 0;
			ShapeProperties spPr = this._spPr;
			if (spPr != null)
			{
				// A blip id is requested before the shape properties are exported and is passed by
				// reference, so they can use it for any image fill.
				blipId = context.RequestExportedBlipId();
				spPr.Export(writer, packagePart, context, ref blipId, parent, false, "spPr", prefix);
			}
			writer.WriteEndElement();
		}

		public TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			return null;
		}

		public void OnUpdatedText()
		{
		}

		public IChartFormatOwner Parent
		{
			get
			{
				return null;
			}
		}

		public bool CanChangeShapeType
		{
			get
			{
				return false;
			}
		}

		void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
		{
		}

		public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
		{
			return chartObject.Style.GetChartElementSpPr(ChartElement.ErrorBar, theme, true);
		}

		internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
		{
			this._spPr = chartObject.ClearToMatchStyle(this._spPr, ChartElement.ErrorBar, keepCustomSettingsOnly, true, null, true);
		}

		internal void ReplaceChartStyleColor(ChartObject chartObject, Chart chart, Series series)
		{
			if (this._spPr != null)
			{
				// The vary-color pair for the series, asked for with point index -1, picks which
				// style color replaces the automatic one in the current shape properties.
				ValueTuple<int, int> varyColor = chart.GetVaryColor(chartObject, series, -1);
				int item = varyColor.Item1;
				int item2 = varyColor.Item2;
				ChartHelper.ReplaceChartStyleColor(this._spPr, chartObject.GetChartElementSpPr(ChartElement.ErrorBar, chart, null), chartObject.ColorStyle, item, item2);
			}
		}

		private ErrorBarInclude _errBarInclude;

		private ErrorBarDirection _errDir;

		private ErrorBarType _errValType;

		private NumberDataSource _minus;

		private NumberDataSource _plus;

		private bool _noEndCap;

		private ShapeProperties _spPr;

		private double _errorValue;
	}
}
