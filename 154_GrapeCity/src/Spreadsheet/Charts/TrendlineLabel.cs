/*
 * Holds a chart trendline label's settings: manual layout, custom text, number format, shape
 * properties and text properties. Import and Export move these settings to and from a trendlineLbl
 * XML element. At paint time, Paint either wraps the custom text in a shape or builds the equation
 * and R² text from fitted coefficients and rounds each coefficient to four decimals. Layout must
 * then be called with that shape; it places the shape beside its anchor, keeps it inside the plot
 * area or chart, and stores its bounds as plot-area fractions. TrendlineLabelShape is the shape
 * that carries generated text, with exponent ranges set as superscript.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Math = System.Math;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Serves as the format owner for one trendline label; _tx being set or null decides which text
	/// path Paint takes.
	/// </summary>
	internal class TrendlineLabel : IChartFormatOwner
	{
		/// <summary>
		/// Starts with a "General" number format so that Format and Export, which use _numFmt
		/// without a null check, always have a format.
		/// </summary>
		internal TrendlineLabel()
		{
			_numFmt = new LinkedNumberFormat("General", false);
		}

		/// <summary>
		/// Builds a label whose shape and text properties come from the chart style, merged with
		/// the chart area's text format.
		/// </summary>
		internal static TrendlineLabel CreateDefault(ChartObject chartObject)
		{
			var obj = new TrendlineLabel();

			// Set ShapeProperties at first in order to use for coloring font.
			obj.ShapeProperties = chartObject.Style.GetChartElementSpPr(ChartElement.TrendlineLabel, chartObject.Worksheet.Workbook.Theme, true);

			var txPr = chartObject.Style.GetDefaultTextFormat(
				ChartElement.TrendlineLabel, chartObject.Worksheet.Workbook, chartObject, false);
			// With EditInPlace false, Paint clones this document before changing it, so the stored
			// default is left untouched.
			txPr.EditInPlace = false;
			// Gives the style's text format body properties with zero rotation, because Paint and
			// TrendlineLabelShape read BodyProperties.Rotation.
			if (txPr.BodyProperties == null)
			{
				txPr.BodyProperties = new TextBodyProperties();
				txPr.BodyProperties.Rotation = 0d;
			}

			txPr = chartObject.MergeAreaTextFormat(txPr, ChartElement.TrendlineLabel);
			// A new label has no _tx, so the setter stores this document in _txPr.
			obj.TextDocument = txPr;

			return obj;
		}

		#region IChartFormatOwner メンバ

		public IChartFormatOwner Parent => null;

		/// <summary>
		/// Ignores the theme argument and reads the theme from the chart's workbook.
		/// </summary>
		public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
		{
			return chartObject.Style.GetChartElementSpPr(ChartElement.TrendlineLabel, chartObject.Worksheet._workbook.Theme, true);
		}

		public ShapeProperties ShapeProperties
		{
			get { return _spPr; }
			set { _spPr = value; }
		}

		/// <summary>
		/// Prefers the custom text's document when one exists and otherwise falls back to _txPr;
		/// the setter routes a value by the same test.
		/// </summary>
		public TextDocument TextDocument
		{
			get
			{
				if (_tx != null && _tx.TextDocument != null) return _tx.TextDocument;
				return _txPr;
			}
			set
			{
				if (_tx != null && _tx.TextDocument != null)
				{
					_tx.TextDocument = value;
				}
				else
				{
					_txPr = value;
				}
			}
		}

		public bool CanChangeShapeType => false;

		/// <summary>
		/// CanChangeShapeType is false, so this does nothing.
		/// </summary>
		void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
		{
			// Trendline's shape cannot be changed.
		}

		/// <summary>
		/// Writes through the TextDocument property, so the text goes to the custom text's document
		/// when present and to _txPr otherwise; chartObject is unused.
		/// </summary>
		public void SetText(string text, ChartObject chartObject)
		{
			TextDocument.Text = text;
		}

		/// <summary>
		/// Copies each mutable part, so edits to the clone don't reach this label; the cached
		/// display format is copied too.
		/// </summary>
		public TrendlineLabel Clone()
		{
			var clone = new TrendlineLabel();
			clone._layout = _layout?.Clone();
			clone._numFmt = _numFmt; // immutable
			clone._spPr = _spPr?.Clone(_spPr.Mutable);
			clone._tx = (ChartText)_tx?.Clone(true);
			// Keeps the source's EditInPlace flag, so Paint clones or edits the copy the same way
			// as the original.
			clone._txPr = _txPr?.CloneDocument(_txPr.EditInPlace, true);
			clone._displayedTxPr = _displayedTxPr?.Clone();
			return clone;
		}

		#endregion

		#region Import/Export

		#region Import

		/// <summary>
		/// Expects the reader to be on the trendlineLbl start element and reads its children until
		/// the first end element at this level; unknown children are skipped.
		/// </summary>
		internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			while (reader.Read())
			{
				var nodeType = reader.NodeType;
				switch (nodeType)
				{
					case XmlNodeType.Element:
						var name = reader.LocalName;
						switch (name)
						{
							case "layout":
								_layout = reader.ReadManualLayout();
								break;
							case "tx":
								_tx = new ChartText();
								_tx.Import(reader, packagePart, context, false);
								break;
							case "numFmt":
								this._numFmt = reader.ReadNumberFormat(context);
								break;
							case "spPr":
								_spPr = new ShapeProperties(false);
								_spPr.Import(reader, packagePart, context, null);
								break;
							case "txPr":
								_txPr = new TextDocument(true);
								_txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
								break;
							default:
								OpenXmlHelper.IgnoreReadingElement(reader);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Returning here is correct only because every child handler above
						// consumes its own subtree, including that subtree's end element.
						return;
				}
			}
		}
		#endregion

		#region Export

		/// <summary>
		/// Writes the children in a fixed order: layout, tx, numFmt, spPr, txPr. Null optional
		/// parts are left out, but numFmt is always written; rImageId is passed by ref so image ids
		/// keep rising across elements.
		/// </summary>
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "trendlineLbl", null);
			_layout?.Export(writer, packagePart, context, parent, prefix);
			if (_tx != null)
			{
				_tx.Export(writer, packagePart, context, parent, ref rImageId, prefix);
			}
			this._numFmt.Export(writer, prefix);
			if (_spPr != null)
			{
				_spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
			}
			if (_txPr != null)
			{
				_txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
			}
			writer.WriteEndElement();
		}
		#endregion

		#endregion

		/// <summary>
		/// Turns one coefficient into display text: NaN becomes "#N/A", and the "General" format
		/// uses size-aware auto formatting. Any other format goes through _numFmt.
		/// </summary>
		private string Format(ChartPaintingContext context, IDrawingContext drawingContext, double value)
		{
			if (double.IsNaN(value))
			{
				return "#N/A";
			}
			var wb = context.Worksheet._workbook;
			bool general = _numFmt.IsGeneralFormat(wb);
			if (general)
			{
				// If number format of linked source is "General", format value by autoformat.

				TextDocument textFormat = GetTextFormat(context);
				// Auto formatting is driven by the chart width and by the default format of the
				// first paragraph of the displayed text; when it yields null, the plain ToString
				// result is used.
				string s = drawingContext.GetAutoNumberFormatText(
					value, context.ChartSize.Width, textFormat[0].DefaultFormat);
				if (s == null) s = value.ToString();
				return s;
			}
			var result =  _numFmt.Format(wb, value);
			return result.Text;
		}

		/// <summary>
		/// Computes the displayed text format from _txPr on first use only; this class never
		/// recomputes it afterwards, and Clone copies the cached value.
		/// </summary>
		private TextDocument GetTextFormat(ChartPaintingContext context)
		{
			if (_displayedTxPr == null)
			{
				_displayedTxPr = context.GetDisplayTextFormat(
					ChartElement.TrendlineLabel, _txPr);
			}
			return _displayedTxPr;
		}

		// refernce: 
		// https://support.office.com/ja-jp/article/%E3%82%B0%E3%83%A9%E3%83%95%E3%81%AB%E6%95%B0%E5%BC%8F%E3%82%92%E8%A1%A8%E7%A4%BA%E3%81%97%E3%81%BE%E3%81%99-e37c0258-ad26-46f0-9539-80192d9e7e95
		private double RoundCoefficient(double coefficient)
		{
			// Rounds to four decimals with midpoints away from zero; for example, 2.718281 becomes
			// 2.7183 and -0.00004 becomes 0, so Paint drops such tiny terms as zero.
			return Math.Round(coefficient, 4, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Returns a shape for the custom text when _tx is set; otherwise it builds equation and/or
		/// R² text from the coefficients. It returns null when neither dispEq nor dispRSqr adds
		/// text.
		/// </summary>
		internal ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext,
			TrendlineType trendlineType, int order, bool dispEq, bool dispRSqr, double rSquared,
			params double[] coefficients)
		{
			var wb = context.Worksheet._workbook;
			var style = context.ChartObject.Style;
			ShapeProperties spPr = style.GetShapeStyle(ChartElement.TrendlineLabel, wb.Theme, this._spPr);

			ShapeProperties realSpPr = spPr;
			// A pen with no explicit width gets a 0.75 width on a cloned pen inside a mutable copy
			// of the shape properties, so the stored _spPr is not altered.
			Pen line = spPr._lineProperties;
			if (line != null && !line.IsSet(Pen.Attributes.Width))
			{
				line = line.Clone(false, false, true);
				line.Width = 0.75; // Excel default
				realSpPr = spPr.GetMutableSpPr();
				realSpPr._lineProperties = line;
			}
			if (_tx != null)
			{
				var txDoc = _tx.TextDocument;
				if (txDoc == null)
				{
					// When the custom text has no document of its own, a copy of _txPr is used, or
					// an empty document if _txPr is null.
					txDoc = _txPr?.CloneDocument(true, true) ?? new TextDocument();
				}
				else if (!txDoc.EditInPlace)
				{
					// Documents that may not be edited in place are cloned, because the overflow,
					// rotation and padding set below would otherwise change the stored document.
					txDoc = txDoc.CloneDocument(true, true);
				}
				// Text linked to a formula is refreshed from the calc engine before drawing.
				if (_tx.IsAttachedToCalcEngine())
				{
					txDoc.Text = _tx.Text;
				}
				var bodyProp = txDoc.BodyProperties;
				double rotation = bodyProp.Rotation;
				realSpPr = GrapeCity.Spreadsheet.Drawing.ShapeProperties.GetLineAdjustedSpPr(realSpPr, Utils.ZoomScaleIncludeDpi(drawingContext));
				var shape = new ChartElementShape(realSpPr,
					AutoShapeType.Rectangular, ChartElement.TrendlineLabel);
				shape._txBody = txDoc;
				if (bodyProp != null)
				{
					// Vertical text forces 90 degrees and Upward forces -90; any other orientation
					// keeps the body rotation, which is then moved onto the shape transform.
					switch (bodyProp.VerticalText)
					{
						case TextOrientation.Vertical:
							rotation = 90;
							break;

						case TextOrientation.Upward:
							rotation = -90;
							break;
					}
					shape.ShapeProperties._transform2D.Rotation = rotation;
				}
				if (txDoc != null)
				{
					// Body rotation is cleared here because the rotation now lives on the shape's
					// transform, and applying it twice would double the turn.
					txDoc.BodyProperties.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Ellipsis;
					txDoc.BodyProperties.Rotation = 0;
					// テキストフレームのデフォルトの余白は大きいので、小さく調整
					Series.ApplyDefaultPadding(txDoc.BodyProperties);
				}
				var textFrame = ((IShapeBase)shape).TextFrame;
				textFrame.HorizontalAlignment = HorizontalAlignment.Center;
				return shape;
			}

			var sb = StringBuilderCache.Acquire();
			// Each entry is a start index and length in the generated text that is later made
			// superscript.
			var faList = new System.Collections.Generic.List<TupleCore<int, int>>(); // Font Alignment index and length.
			double a; // coefficient.

			if (dispEq)
			{
				sb.Append("y = ");
				string coefficientStr;
				string expStr;
				switch (trendlineType)
				{
					// coefficients[0] is the slope and [1] the intercept; for example, slope 2 and
					// intercept -3 give "y = 2x - 3", slope 1 and intercept 0 give "y = x", and
					// slope 0 and intercept 5 give "y = 5".
					case TrendlineType.Linear:
						double slope = RoundCoefficient(coefficients[0]);
						if (slope != 1 && slope != 0)
						{
							coefficientStr = Format(context, drawingContext, slope);
							sb.Append(coefficientStr);
						}

						a = RoundCoefficient(coefficients[1]);
						if (a != 0)
						{
							if (a > 0)
							{
								expStr = Format(context, drawingContext, a);
								if (slope != 0) sb.Append("x + ");
							}
							else if (slope == 0)
							{
								expStr = Format(context, drawingContext, a);
							}
							else
							{
								expStr = Format(context, drawingContext, -a);
								sb.Append("x - ");
							}
							sb.Append(expStr);
						}
						else
						{
							sb.Append('x');
						}
						break;

					// coefficients[0] multiplies e and [1] is the rate; for example, 3 and 0.2
					// give "y = 3e0.2x", with everything after "e" in the superscript range, and a
					// rate of 1 leaves only "x" raised.
					case TrendlineType.Exponential:
						a = RoundCoefficient(coefficients[0]);
						if (a != 1)
						{
							coefficientStr = Format(context, drawingContext, a);
							sb.Append(coefficientStr);
						}

						sb.Append("e");
						int index = sb.Length;
						a = RoundCoefficient(coefficients[1]);
						if (a != 1)
						{
							expStr = Format(context, drawingContext, a);
							sb.Append(expStr);
						}
						sb.Append("x");
						faList.Add(new TupleCore<int, int>(index, sb.Length - index));
						break;

					// coefficients[0] multiplies ln(x) and [1] is the constant; for example, 2 and
					// -1 give "y = 2ln(x) - 1", where the sign goes into the separator and the
					// absolute value is printed.
					case TrendlineType.Logarithmic:
						a = RoundCoefficient(coefficients[0]);
						if (a != 1)
						{
							coefficientStr = Format(context, drawingContext, a);
							sb.Append(coefficientStr);
						}

						a = RoundCoefficient(coefficients[1]);
						if (a != 0)
						{
							if (a > 0)
							{
								sb.Append("ln(x) + ");
								expStr = Format(context, drawingContext, a);
							}
							else
							{
								sb.Append("ln(x) - ");
								expStr = Format(context, drawingContext, -a);
							}
							sb.Append(expStr);
						}
						else
						{
							sb.Append("ln(x)");
						}
						break;

					// coefficients run from the highest power down, with coefficients[order] as
					// the constant, so the array needs at least order+1 entries. For example,
					// order 2 with 1, -3, 2 gives "y = x2 - 3x + 2", where only the "2" after the
					// first x is superscript; zero terms are skipped.
					case TrendlineType.Polynomial:
						bool isPlusOverFirstTerm = false;
						for (int i = 0; i < order; i++)
						{
							a = RoundCoefficient(coefficients[i]);
							if (a == 0) continue;
							if (isPlusOverFirstTerm) sb.Append(a > 0 ? " + " : " - ");
							if (a != 1)
							{
								expStr = Format(context, drawingContext, isPlusOverFirstTerm ? Math.Abs(a) : a);
								sb.Append(expStr);
							}

							sb.Append("x");
							int orderTmp = order - i;
							if (orderTmp != 1)
							{
								index = sb.Length;
								sb.Append(orderTmp);
								faList.Add(new TupleCore<int, int>(index, sb.Length - index));
							}

							isPlusOverFirstTerm = true;
						}
						a = RoundCoefficient(coefficients[order]);
						if (a == 0) break;
						if (isPlusOverFirstTerm) sb.Append(a > 0 ? " + " : " - ");
						sb.Append(Format(context, drawingContext,
							isPlusOverFirstTerm ? Math.Abs(a) : a));
						break;

					// coefficients[0] multiplies x and [1] is the exponent; for example, 2 and 0.5
					// give "y = 2x0.5" with "0.5" superscript, while an exponent of 1 leaves just
					// "2x".
					case TrendlineType.Power:
						a = RoundCoefficient(coefficients[0]);
						if (a != 1)
						{
							coefficientStr = Format(context, drawingContext, a);
							sb.Append(coefficientStr);
						}

						sb.Append("x");
						index = sb.Length;
						a = RoundCoefficient(coefficients[1]);
						if (a != 1)
						{
							expStr = Format(context, drawingContext, a);
							sb.Append(expStr);
							faList.Add(new TupleCore<int, int>(index, sb.Length - index));
						}
						break;
				}
			}
			// R² goes on its own line after the equation; only the "2" right after "R" is marked
			// for superscript, and the value is rounded to four decimals.
			if (dispRSqr)
			{
				if (dispEq) sb.Append('\n');
				// "R"
				int i = sb.Length;
				sb.Append("R2 = ");
				faList.Add(new TupleCore<int, int>(i + 1, 1));
				sb.Append(Format(context, drawingContext, RoundCoefficient(rSquared)));
			}

			string text = StringBuilderCache.GetStringAndRelease(sb);
			if (!string.IsNullOrEmpty(text))
			{
				var fr = FormatResult.Create(text, DisplayValueStyle.Text, 0);
				TextDocument txPr = this._txPr;
				// A text format that may not be edited in place is cloned before the stroke is
				// applied.
				if (txPr != null && !txPr.EditInPlace)
				{
					txPr = txPr.CloneDocument(true, true);
				}
				// When the label's outline has a non-empty brush, that outline pen is applied to
				// the text as a stroke; a fresh document with zero rotation is created if there is
				// no _txPr.
				if (spPr._lineProperties != null && ReferenceEquals(spPr._lineProperties.Brush, Brush.Empty) == false)
				{
					if (txPr == null)
					{
						txPr = new TextDocument();
						txPr.BodyProperties.Rotation = 0;
					}
					txPr = txPr.ApplyStroke(spPr._lineProperties);
				}
				realSpPr = GrapeCity.Spreadsheet.Drawing.ShapeProperties.GetLineAdjustedSpPr(realSpPr, Utils.ZoomScaleIncludeDpi(drawingContext));
				var result = new TrendlineLabelShape(ref fr, realSpPr, txPr, context.ChartObject);
				int count = faList.Count;
				if (count > 0)
				{
					// One superscript format is applied to each recorded range of the first
					// paragraph; the ranges are offsets into the generated string.
					var fa = new TextFormat();
					fa.SetVerticalAlignment(VerticalTextAlignment.Superscript);
					var para = result.TextDocument[0];
					for (int i = 0; i < count; i++)
					{
						var listitem = faList[i];
						int index = listitem.Item1;
						int length = listitem.Item2;
						para.Format(index, length, fa);
					}
				}
				return result;
			}

			return null;
		}

		/// <summary>
		/// Positions the label with its right edge at the anchor, centred vertically, then clamps
		/// it into the plot area, or into the whole chart when a manual layout exists. BoundsCore
		/// stores left, top, right and bottom as fractions of the plot area, measured from the plot
		/// area's origin.
		/// </summary>
		internal void Layout(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape labelShape,
			Point labelAnchorPoint)
		{
			double angle = labelShape.ShapeProperties._transform2D.Rotation;
			var plotAreaRect = context.PlotAreaRect;
			var boundingBox = new Size(plotAreaRect.Width, plotAreaRect.Height);

			// Textbox of excel can rotate
			if (angle == 90 || angle == -90)
			{
				boundingBox = new Size(-plotAreaRect.Height, plotAreaRect.Width);
			}
			// Auto-sizes the label within the plot-area-sized box, whose sides are exchanged for
			// quarter-turn rotations.
			var autoSize = labelShape.GetAutoSize(drawingContext, context.Worksheet.Drawing, boundingBox);
			// Excer2010:
			// If content will not fit within the plot area, it will be sized to fit
			// within the plot area and centered with respect to its trendline
			var visualShape = drawingContext.CreateVisualShape(labelShape, autoSize);
			// Renderers that can't draw rotated text get rotation zero, both on the shape and in
			// the local angle.
			if (!visualShape.IsSupportRotatedText(context.Worksheet.Workbook))
			{
				angle = labelShape.ShapeProperties._transform2D.Rotation = 0;
			}

			double width, height, left, top;
			var chartSize = context.ChartSize;

			// The anchor is given in plot-area fractions; for example, (0.5, 0.25) on a 400×200
			// plot area at (50, 30) gives the chart point (250, 80).
			var offset = new Point(labelAnchorPoint.X * plotAreaRect.Width, labelAnchorPoint.Y * plotAreaRect.Height);
			offset.Offset(plotAreaRect.X, plotAreaRect.Y);

			if (!double.IsNaN(angle) && angle != 0)
			{
				// label rotates?
				// draw label with NotPlueOutsideEnd, not InsideBase
				width = autoSize.Width;
				height = autoSize.Height;
				left = offset.X - width;
				top = offset.Y - height / 2;

				double rangle = Math.Abs(angle);
				double radians = rangle * Math.PI / 180.0;
				// The extents of the rotated rectangle decide whether the label fits vertically.
				var points = GrapeCity.Drawing.GeometryHelper.Rotate(new Rectangle(new Point(left, top), autoSize), radians);

				double minX, maxX, minY, maxY;
				GrapeCity.Drawing.GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);

				double sinr = Math.Abs(Math.Sin(radians));
				double cosr = Math.Abs(Math.Cos(radians));

				//Adjust height
				if (maxY - minY > boundingBox.Height)
				{
					double height2 = (boundingBox.Height - autoSize.Height * cosr) / sinr;
					autoSize = labelShape.GetAutoSize(
						drawingContext,
						context.Worksheet.Drawing,
						new Size(height2, boundingBox.Height));

					width = autoSize.Width;
					height = autoSize.Height;
					left = offset.X - width;
					top = offset.Y - height / 2;

					points = GrapeCity.Drawing.GeometryHelper.Rotate(new Rectangle(new Point(left, top), autoSize), radians);
					GrapeCity.Drawing.GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);

					if (maxY - minY > boundingBox.Height)
					{
						// now, plot rotation is greater than 45
						height2 = (boundingBox.Height - autoSize.Height * cosr) / sinr;
						autoSize = labelShape.GetAutoSize(
							drawingContext,
							context.Worksheet.Drawing,
							new Size(height2, boundingBox.Height));

						width = autoSize.Width;
						height = autoSize.Height;
						left = offset.X - width;
						top = offset.Y - height / 2;

						points = GrapeCity.Drawing.GeometryHelper.Rotate(new Rectangle(new Point(left, top), autoSize), radians);
						GrapeCity.Drawing.GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);
					}
				}

				// This Rectangle constructor takes left, top, right and bottom, so it holds the
				// rotated extents.
				var bounds = new Rectangle(minX, minY, maxX, maxY);

				//Scale to plotarea size.
				if (bounds.Height > boundingBox.Height)
				{
					// At exactly 90 degrees the height is capped at the box height; other angles
					// solve the reverse relation for the height.
					if (rangle == 90)
					{
						bounds.Height = boundingBox.Height;
					}
					else
					{
						bounds.Height = Math.Min(autoSize.Height, (boundingBox.Height - autoSize.Width * sinr) / cosr);
					}
				}

				// Shifts the extents so their right edge sits back on the anchor's x.
				if (maxX != offset.X) bounds.Offset(offset.X - maxX, 0);

				// Adjust to range
				if (_layout != null)
				{
					bounds.Location = _layout.Move(bounds.Location, new Rectangle(0, 0, chartSize.Width, chartSize.Height));
					top = left = 0;
					maxX = chartSize.Width;
					maxY = chartSize.Height;
				}
				else
				{
					top = plotAreaRect.Top;
					left = plotAreaRect.Left;
					maxY = plotAreaRect.Bottom;
					maxX = plotAreaRect.Right;
				}

				// The label is first pushed right and down to the range's minimum, then pulled
				// back left and up if it overruns the maximum, so the top-left edge wins when the
				// label is larger than the range.
				bounds.X = Math.Max(bounds.X, left);
				bounds.Y = Math.Max(bounds.Y, top);

				if (bounds.Right > maxX) // over
				{
					bounds.X = maxX - bounds.Width;
				}

				if (bounds.Bottom > maxY)
				{
					// over
					if (bounds.Height > boundingBox.Height)
					{
						// When the label is taller than the box, its width is scaled by the same
						// ratio as its height and the right edge is kept in place; for example,
						// bounds 100×300 in a 200-high box become about 66.7×200, shifted right by
						// about 33.3.
						double oldw = bounds.Width;
						bounds.Width /= (bounds.Height / boundingBox.Height);
						bounds.Height = boundingBox.Height;
						bounds.Offset(oldw - bounds.Width, 0);
					}
					bounds.Y = maxY - bounds.Height;
				}

				// The unrotated width×height box is centred on the centre of the adjusted rotated
				// extents.
				double centerX = (bounds.Left + bounds.Right) / 2;
				double centerY = (bounds.Top + bounds.Bottom) / 2;
				left = centerX - width / 2;
				top = centerY - height / 2;
			}
			else
			{
				// draw label with NotPlueOutsideEnd, not InsideBase
				left = offset.X - autoSize.Width;
				top = offset.Y - autoSize.Height / 2;
				double maxY, maxX, minX, minY;

				// Adjust to range
				if (_layout != null)
				{
					var pt = _layout.Move(new Point(left, top), new Rectangle(0, 0, chartSize.Width, chartSize.Height));
					left = pt.X;
					top = pt.Y;
					minX = minY = 0;
					maxX = chartSize.Width;
					maxY = chartSize.Height;
				}
				else
				{
					minY = plotAreaRect.Top;
					minX = plotAreaRect.Left;
					maxY = plotAreaRect.Bottom;
					maxX = plotAreaRect.Right;
				}

				left = Math.Max(left, minX);
				top = Math.Max(top, minY);

				if (left + autoSize.Width > maxX) // over
				{
					left = maxX - autoSize.Width;
				}

				if (top + autoSize.Height > maxY)
				{
					// over
					if (autoSize.Height > boundingBox.Height)
					{
						autoSize.Height = boundingBox.Height;
					}
					top = maxY - autoSize.Height;
				}
			}

			// It is necessary to keep the left coordinate value of the shape small
			// because it may be minus value.
			left -= plotAreaRect.X;
			top -= plotAreaRect.Y;

			width = autoSize.Width / plotAreaRect.Width;
			height = autoSize.Height / plotAreaRect.Height;

			left /= plotAreaRect.Width;
			top /= plotAreaRect.Height;

			// The Rectangle arguments are left, top, right and bottom, all as plot-area fractions.
			labelShape.BoundsCore = new Rectangle(left, top, left + width, top + height);
		}

		public SchemeColor GetAutoColor(ChartObject chartObject)
		{
			return SchemeColor.Default;
		}

		/// <summary>
		/// Starts from the style's default text format and lets the chart prepare it.
		/// </summary>
		public TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			TextDocument doc = chartObject.Style.GetDefaultTextFormat(
				ChartElement.TrendlineLabel, chartObject.Worksheet.Workbook, chartObject, false);
			chartObject.PrepareAutoTextDocument(doc);
			return doc;
		}

		public void OnUpdatedText()
		{
			// nothing
		}

		/// <summary>
		/// Resets shape and text properties toward the chart style, keeping only custom settings
		/// when keepCustomSettingsOnly is true.
		/// </summary>
		internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
		{
			_spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement.TrendlineLabel, keepCustomSettingsOnly);
			_txPr = chartObject.ClearToMatchStyle(_txPr, ChartElement.TrendlineLabel, keepCustomSettingsOnly);
			_tx?.ClearToMatchStyle(chartObject, ChartElement.TrendlineLabel, keepCustomSettingsOnly);
		}

		/// <summary>
		/// Reapplies the chart style to the shape properties, text properties and any custom text.
		/// </summary>
		internal void ApplyChartStyle(ChartObject chartObject)
		{
			_spPr = Series.ApplyChartStyle(_spPr, chartObject, ChartElement.TrendlineLabel);
			_txPr = chartObject.GetChartElementTextDocument(ChartElement.TrendlineLabel, null, _txPr, false);
			_tx?.ApplyChartStyle(chartObject, ChartElement.TrendlineLabel);
		}

		#region Fields

		/// <summary>
		/// A null _layout means there is no manual position, so Layout clamps the label to the plot
		/// area.
		/// </summary>
		internal ManualLayout _layout = null;
		internal LinkedNumberFormat _numFmt;
		private ShapeProperties _spPr;
		/// <summary>
		/// When this is non-null, Paint draws this text instead of generating an equation.
		/// </summary>
		internal ChartText _tx;
		private TextDocument _txPr;
		/// <summary>
		/// Cached result of GetTextFormat, used by Format for auto number formatting.
		/// </summary>
		private TextDocument _displayedTxPr;

		#endregion
	}

	/// <summary>
	/// Shape for generated trendline label text. It takes its text body from the chart's title text
	/// logic, then applies fixed insets, wrapping, overflow and centring, and moves the rotation
	/// onto the shape transform.
	/// </summary>
	internal sealed class TrendlineLabelShape : ChartElementShape
	{
		private Axis _axis;

		public TrendlineLabelShape(
			ref FormatResult formatResult,
			ShapeProperties shapeProperties, TextDocument textDocument,
			ChartObject chartObject)
			: base(shapeProperties, AutoShapeType.Rectangular, ChartElement.TrendlineLabel)
		{
			bool textLocked;
			// When GetText reports textLocked, the formatted equation text is written into the
			// body; otherwise the returned body is kept as it is.
			var txBody = Charts.Title.GetText(chartObject.Worksheet.Workbook, chartObject, null, shapeProperties,
				textDocument, out textLocked, ChartElement.TrendlineLabel);
			this._txBody = txBody;
			if (textLocked)
			{
				txBody.Text = formatResult.Text;
			}

			var bodyProperties = txBody.BodyProperties;
			if (bodyProperties == null)
			{
				txBody.BodyProperties = bodyProperties = new TextBodyProperties();
			}
			// All four insets are set to 4.8, wrapping is on, and vertical overflow is allowed, so
			// a long equation wraps instead of being clipped.
			bodyProperties.InsetLeft = bodyProperties.InsetTop = bodyProperties.InsetRight = bodyProperties.InsetBottom = 4.8;
			bodyProperties.WrapText = true;
			bodyProperties.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Overflow;
			// The rotation comes from the passed text document, not from the body returned by
			// GetText; vertical orientations override it with ±90.
			double rotation = 0;
			if (textDocument != null)
			{
				rotation = textDocument.BodyProperties.Rotation;
			}
			switch (bodyProperties.VerticalText)
			{
				case TextOrientation.Vertical:
					rotation = 90;
					break;

				case TextOrientation.Upward:
					rotation = -90;
					break;
			}
			ShapeProperties._transform2D.Rotation = rotation;
			bodyProperties.Rotation = 0; //ShapePropertiesに移したので、
			var textFrame = ((IShapeBase)this).TextFrame;
			textFrame.HorizontalAlignment = HorizontalAlignment.Center;
		}

		/// <summary>
		/// Hit testing checks against the label's text through the shared label helper.
		/// </summary>
		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect,
			double zoomFactor)
		{
			return LabelShape.HitTestText(this, context, x, y, rect, zoomFactor);
		}
	}
}
