/*
 * Implements a spreadsheet formula function that sorts numbers into histogram bins, and a cell
 * painter that draws the result. EvaluateCellValue collects numbers from the first argument and
 * reads up to eight optional arguments for bin and style settings. It then builds either
 * fixed-width continuous bins or one bin per distinct value, and stores a SparklineOptions object
 * as the cell's custom value. At paint time, HistogramSparklinePainter takes that object back out
 * of the cell's VisualizationData and draws bars scaled to MaxCount, with edges and optional
 * labels. IsShowCell hides the ordinary cell content whenever such an object is present.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
	[AutoLoad(true)]
	public sealed class HistogramSparklineFunction : SparklineFunction
	{
		/// <summary>
		/// Result object that evaluation produces and the painter consumes. It holds the bins as
		/// the inherited Values plus the settings parsed from the optional arguments; the field
		/// defaults apply when an argument is omitted or empty.
		/// </summary>
		internal sealed class SparklineOptions : global::ArrayValue<HistogramBin>
		{
			private System.Boolean paintLabel;

			private global::GrapeCity.Drawing.Brush barColor;

			private global::GrapeCity.Spreadsheet.Font labelFont;

			private global::GrapeCity.Drawing.Pen edgeColor;

			/// <summary>
			/// Largest count among the bins. Each bar's height is its count divided by this value,
			/// so the fullest bin fills the whole bar area.
			/// </summary>
			private System.Double maxCount;

			private System.Boolean continuous = true;

			/// <summary>
			/// Width of a continuous bin in data units; EvaluateCellValue replaces a non-positive
			/// input with 1.
			/// </summary>
			private System.Double binWidth = 1.0;

			/// <summary>
			/// Fraction of each slot a bar covers, kept within (0, 1] by EvaluateCellValue; at 1
			/// neighbouring bars touch.
			/// </summary>
			private System.Double barWidth = 1.0;

			public System.Boolean Continuous
			{
				get
				{
					return continuous;
				}
				set
				{
					continuous = value;
				}
			}

			public System.Boolean PaintLabel
			{
				get
				{
					return this.paintLabel;
				}
				set
				{
					this.paintLabel = value;
				}
			}

			public System.Double BinWidth
			{
				get
				{
					return this.binWidth;
				}
				set
				{
					this.binWidth = value;
				}
			}

			public System.Double BarWidth
			{
				get
				{
					return this.barWidth;
				}
				set
				{
					this.barWidth = value;
				}
			}

			public global::GrapeCity.Drawing.Brush BarColor
			{
				get
				{
					return this.barColor;
				}
				set
				{
					this.barColor = value;
				}
			}

			public global::GrapeCity.Spreadsheet.Font LabelFont
			{
				get
				{
					return this.labelFont;
				}
				set
				{
					this.labelFont = value;
				}
			}

			public global::GrapeCity.Drawing.Pen EdgeColor
			{
				get
				{
					return this.edgeColor;
				}
				set
				{
					this.edgeColor = value;
				}
			}

			public System.Double MaxCount
			{
				get
				{
					return this.maxCount;
				}
				set
				{
					this.maxCount = value;
				}
			}

			/// <summary>
			/// Starts with no bins; EvaluateCellValue assigns Values once binning is done.
			/// </summary>
			public SparklineOptions() : base(null)
			{
			}
		}

		/// <summary>
		/// One bar of the histogram. In continuous mode Left and Right are the bin edges; in
		/// discrete mode both hold the single value the bin counts.
		/// </summary>
		[System.Diagnostics.DebuggerDisplayAttribute("{Left}-{Right}: {Bin}")]
		internal struct HistogramBin
		{
			/// <summary>
			/// Kept as a double and increased by one for each value placed in the bin.
			/// </summary>
			public System.Double Count;

			public System.Double Left;

			public System.Double Right;

			public HistogramBin(System.Double count, System.Double left, System.Double right)
			{
				this.Count = count;
				Left = left;
				this.Right = right;
			}
		}

		internal sealed class HistogramSparklinePainter : SparklineFunction.SparklineImageExporter
		{
			/// <summary>
			/// Pixels trimmed from every side of the cell before bars and labels are laid out.
			/// </summary>
			private const System.Int32 CellPadding = 3;

			/// <summary>
			/// Point size used when the label font sets none, before zoom scaling.
			/// </summary>
			internal const System.Int32 DefaultFontSize = 9;

			/// <summary>
			/// The one painter shared by every cell, passed to the base constructor; the private
			/// constructor prevents other instances.
			/// </summary>
			public static HistogramSparklineFunction.HistogramSparklinePainter Instance = new HistogramSparklineFunction.HistogramSparklinePainter();

			public override System.Boolean IsBackgroundSupported
			{
				get
				{
					return false;
				}
			}

			private HistogramSparklinePainter()
			{
			}

			/// <summary>
			/// Returns false only when the value is VisualizationData holding a custom value that
			/// is a SparklineOptions, so the histogram replaces the cell's own content. Values that
			/// are not VisualizationData are shown unless they are doubles.
			/// </summary>
			public override System.Boolean IsShowCell(System.Object value)
			{
				VisualizationData visualizationData = value as VisualizationData;
				if (visualizationData != null)
				{
					IValue cellValue = visualizationData.Value;
					return cellValue.ValueType != global::GrapeCity.CalcEngine.ValueType.Custom || !((cellValue as IReadonlyPrimitiveValue).GetObject((IEvaluationContext)null, true) is SparklineOptions);
				}
				return !(value is System.Double);
			}

			/// <summary>
			/// Draws one histogram: it trims the padding, optionally fits labels, then draws a
			/// filled, outlined bar per bin across equal-width slots.
			/// </summary>
			protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, System.Object value, ref StyleFormat format)
			{
				VisualizationData visualizationData = value as VisualizationData;
				if (visualizationData == null)
				{
					return;
				}
				// Each check below stops painting when the cell does not hold histogram options
				// with a bins array.
				IValue cellValue = visualizationData.Value;
				if (cellValue.ValueType != global::GrapeCity.CalcEngine.ValueType.Custom)
				{
					return;
				}
				SparklineOptions options = (cellValue as IReadonlyPrimitiveValue).GetObject((IEvaluationContext)null, true) as SparklineOptions;
				if (options == null)
				{
					return;
				}
				HistogramBin[] bins = options.Values;
				if (bins == null)
				{
					return;
				}
				System.Drawing.Rectangle rectangle = bounds;
				// Shrinks the area by the padding on all four sides; a cell too small for that
				// draws nothing.
				rectangle.Inflate(-CellPadding, -CellPadding);
				if (rectangle.Width <= 0 || rectangle.Height <= 0)
				{
					return;
				}
				System.Drawing.Graphics graphics = context.Graphics;
				// Saves the graphics state and clips to the cell so no bar or label reaches a
				// neighbouring cell; the state is restored at the end.
				System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
				graphics.SetClip(bounds, System.Drawing.Drawing2D.CombineMode.Intersect);
				System.Int32 binCount = bins.Length;
				// Every bin gets an equal slot, e.g. a 100-pixel area with 4 bins gives 25-pixel
				// slots.
				System.Single slotWidth = (System.Single)rectangle.Width / (System.Single)binCount;
				System.Drawing.Rectangle barArea = rectangle;
				System.Int32 labelHeight = 0;
				System.Boolean paintLabel = options.PaintLabel;
				System.String[] labels;
				System.Drawing.Font font;
				if (paintLabel)
				{
					global::GrapeCity.Spreadsheet.Font labelFont = options.LabelFont;
					// Records whether a size was set before the cell's font is merged in, so the
					// default size applies only when the option itself gave none.
					System.Boolean hasSize = labelFont.IsSet(FontAttributes.Size);
					labelFont.Merge(format.Font, labelFont.IsEmpty());
					if (!hasSize)
					{
						labelFont.Size = DefaultFontSize;
					}
					// Scales the size by zoom and DPI so labels keep their proportion to the cell.
					labelFont.Size *= context.ZoomFactorIncludeDpi;
					font = context.ToGdiFont(labelFont, true);
					System.Int32 fontHeight = font.Height;
					// Labels may take at most a third of the padded height. A larger font is
					// shrunk in proportion, e.g. with a 30-pixel area the limit is 10, so a
					// size-12 font 15 pixels tall becomes size 8.
					System.Int32 maxFontHeight = rectangle.Height / 3;
					if (fontHeight > maxFontHeight)
					{
						System.Drawing.Font scaledFont = new System.Drawing.Font(font.FontFamily, (System.Single)(labelFont.Size * (System.Double)maxFontHeight / (System.Double)fontHeight), font.Style, font.Unit, font.GdiCharSet);
						font.Dispose();
						font = scaledFont;
					}
					System.Boolean continuous = options.Continuous;
					labels = new System.String[binCount];
					for (System.Int32 i = 0; i < binCount; i++)
					{
						// Continuous bins are labelled "[left,right]" and discrete bins by their
						// value.
						System.String text = (!continuous) ? bins[i].Left.ToString() : System.String.Concat("[", bins[i].Left, ",", bins[i].Right, "]");
						System.Drawing.SizeF textSize = graphics.MeasureString(text, font);
						labelHeight = System.Math.Max(labelHeight, (System.Int32)System.Math.Ceiling(textSize.Height));
						// If any label is wider than its slot, or leaves no room for bars, labels
						// are dropped for every bin, so either all of them show or none does.
						if (System.Math.Ceiling(textSize.Width) > (System.Int32)slotWidth || labelHeight + 3 >= rectangle.Height)
						{
							paintLabel = false;
							labelHeight = 0;
							break;
						}
						labels[i] = text;
					}
				}
				else
				{
					labels = null;
					labelHeight = 0;
					font = null;
				}
				// A 3-pixel strip is always reserved below the bars; with labels it grows to hold
				// the text.
				System.Int32 labelAreaHeight = labelHeight + 3;
				barArea.Height -= labelAreaHeight;
				global::GrapeCity.Drawing.Brush barColor = options.BarColor;
				// A solid colour converts once for the whole area and is reused. Other brush kinds
				// convert per bar with the bar's own rectangle so each fill fits its bar.
				System.Drawing.Brush sharedBrush = (options.BarColor is global::GrapeCity.Drawing.SolidColorBrush) ? context.ToGdiBrush(barColor, barArea, (System.Drawing.Drawing2D.GraphicsPath)null) : null;
				System.Double maxCount = options.MaxCount;
				System.Single barWidthRatio = (System.Single)options.BarWidth;
				// Example: a 25-pixel slot with BarWidth 0.8 gives a 20-pixel bar, centred with a
				// 2.5-pixel offset.
				System.Single barWidth = slotWidth * barWidthRatio;
				System.Single barOffset = (slotWidth - barWidth) / 2f;
				System.Drawing.StringFormat stringFormat;
				if (paintLabel)
				{
					stringFormat = new System.Drawing.StringFormat();
					stringFormat.LineAlignment = System.Drawing.StringAlignment.Far;
					stringFormat.Alignment = System.Drawing.StringAlignment.Center;
				}
				else
				{
					stringFormat = null;
				}
				global::GrapeCity.Drawing.Pen edgeColor = options.EdgeColor;
				// As with the fill, only a solid edge gets one shared pen; otherwise a pen is made
				// per bar.
				System.Boolean hasSolidEdge = edgeColor != null && edgeColor.Brush is global::GrapeCity.Drawing.SolidColorBrush;
				System.Drawing.Pen sharedPen = (hasSolidEdge ? context.ToGdiPen(edgeColor, barArea) : null);
				System.Drawing.Brush labelBrush = null;
				System.Drawing.Brush defaultBarBrush = null;
				System.Boolean disposeLabelBrush = false;
				for (System.Int32 i = 0; i < binCount; i++)
				{
					// Height is proportional to count, e.g. count 2 of maxCount 3 in a 40-pixel
					// area gives 26.67, rounded to 27.
					System.Single barHeight = (System.Single)(bins[i].Count / maxCount * (System.Double)barArea.Height);
					System.Single barLeft = (System.Single)i * slotWidth + barOffset + (System.Single)barArea.X;
					System.Int32 left = (System.Int32)System.Math.Round(barLeft, System.MidpointRounding.AwayFromZero);
					System.Int32 height = (System.Int32)System.Math.Round(barHeight, System.MidpointRounding.AwayFromZero);
					// Width is the rounded right edge minus the rounded left edge, so neighbouring
					// bars meet without gaps or overlap from separate rounding; a zero result is
					// widened to 1.
					System.Int32 width = (System.Int32)System.Math.Round(barLeft + barWidth, System.MidpointRounding.AwayFromZero) - left;
					if (width == 0)
					{
						width = 1;
					}
					// Bars stand on the bottom of the bar area and grow upward.
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(left, barArea.Bottom - height, width, height);
					if (height > 0)
					{
						// When the bar colour converts to no brush, a brush of the default bar
						// colour is made once and reused for the rest of the bars.
						System.Drawing.Brush fillBrush = sharedBrush ?? context.ToGdiBrush(barColor, rect, (System.Drawing.Drawing2D.GraphicsPath)null);
						if (fillBrush == null)
						{
							if (defaultBarBrush == null)
							{
								defaultBarBrush = new System.Drawing.SolidBrush(context.ToGdiColor(SchemeColor.CreateArgbColor(DefaultBarColor)));
							}
							fillBrush = defaultBarBrush;
						}
						graphics.FillRectangle(fillBrush, rect);
						// Only brushes made for a single bar are disposed here; the shared and
						// default brushes are disposed after the loop.
						if (sharedBrush == null && fillBrush != defaultBarBrush)
						{
							fillBrush.Dispose();
						}
					}
					// A per-bar pen is also made when no edge colour was given; if conversion
					// yields none, a 1-pixel pen of the default edge colour is used. Either one is
					// disposed once its bar is drawn.
					System.Drawing.Pen edgePen = sharedPen ?? context.ToGdiPen(edgeColor, rect);
					if (edgePen == null)
					{
						edgePen = new System.Drawing.Pen(context.ToGdiColor(SchemeColor.CreateArgbColor(DefaultEdgeColor)), 1f);
					}
					if (height > 0)
					{
						graphics.DrawRectangle(edgePen, rect);
					}
					else if (width > 0)
					{
						// A bin with zero height is drawn as a line along the baseline so empty
						// bins stay visible; its end point is at least half a pixel past the
						// start, so a 1-pixel bar still gets a mark.
						System.Single y = rect.Y;
						graphics.DrawLine(edgePen, (System.Single)rect.X, y, System.Math.Max((System.Single)(rect.Right - 1), (System.Single)rect.X + 0.5f), y);
					}
					if (sharedPen == null)
					{
						edgePen.Dispose();
					}
					if (!paintLabel)
					{
						continue;
					}
					// The label box spans the whole slot, not only the bar, and sits under the bar
					// area. The string format centres the text horizontally and aligns it to the
					// bottom.
					System.Drawing.Rectangle layoutRectangle = new System.Drawing.Rectangle((System.Int32)System.Math.Round(barLeft - barOffset, System.MidpointRounding.AwayFromZero), rect.Bottom, (System.Int32)slotWidth, labelAreaHeight);
					// The label brush is made on the first label and reused for all the others.
					if (labelBrush == null)
					{
						global::GrapeCity.Spreadsheet.Color foreColor = options.LabelFont.Color;
						if (foreColor.IsNoDefinedColor())
						{
							labelBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(BlackColor));
							disposeLabelBrush = true;
						}
						else
						{
							global::GrapeCity.Spreadsheet.IWorkbook workbook = (context.Worksheet as global::GrapeCity.Spreadsheet.ISheet).Workbook;
							// A defined label colour is turned into ARGB through the workbook's
							// colour manager before it becomes a GDI brush.
							labelBrush = new System.Drawing.SolidBrush(context.ToGdiColor(SchemeColor.CreateArgbColor(workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, foreColor).ToArgb())));
							disposeLabelBrush = true;
						}
					}
					graphics.DrawString(labels[i], font, labelBrush, layoutRectangle, stringFormat);
				}
				// Only brushes and pens made here are disposed; the label brush is disposed only
				// when it was made here.
				defaultBarBrush?.Dispose();
				sharedBrush?.Dispose();
				if (disposeLabelBrush)
				{
					labelBrush.Dispose();
				}
				font?.Dispose();
				stringFormat?.Dispose();
				sharedPen?.Dispose();
				// Restores the clip and other state saved before drawing.
				graphics.Restore(state);
			}
		}

		/// <summary>
		/// Positions of the formula arguments, matching the order used by GetArgumentName and
		/// EvaluateCellValue.
		/// </summary>
		internal const System.Int32 DataRangeIndex = 0;

		internal const System.Int32 ContinuousIndex = 1;

		internal const System.Int32 PaintLabelIndex = 2;

		internal const System.Int32 ScaleIndex = 3;

		internal const System.Int32 BarWidthIndex = 4;

		internal const System.Int32 BarColorIndex = 5;

		internal const System.Int32 LabelFontStyleIndex = 6;

		internal const System.Int32 LabelColorIndex = 7;

		internal const System.Int32 EdgeColorIndex = 8;

		/// <summary>
		/// ARGB fill used when the bar brush converts to none.
		/// </summary>
		internal const System.Int32 DefaultBarColor = -10773547;

		/// <summary>
		/// ARGB edge colour used when the edge pen converts to none.
		/// </summary>
		internal const System.Int32 DefaultEdgeColor = -4144960;

		/// <summary>
		/// Label colour used when the label font defines no colour, and the colour set during
		/// evaluation when no label colour argument is given.
		/// </summary>
		internal const System.Int32 BlackColor = -16777216;

		internal const System.String FunctionName = "HISTOGRAMSPARKLINE";

		/// <summary>
		/// Chooses the text by comparing the language package; any other package gets the English
		/// description.
		/// </summary>
		public override System.String GetDescription(LanguagePackage languagePackage)
		{
			if (languagePackage == LanguagePackage.Japanese)
			{
				return "ヒストグラムスパークラインを表示する為のデータセットを返します。";
			}
			if (languagePackage == LanguagePackage.Korean)
			{
				return "이 함수는 히스토그램 스파크라인을 나타내는 데 사용되는 데이터 세트를 반환합니다.";
			}
			if (languagePackage == LanguagePackage.Chinese)
			{
				return "此函数返回一个用于描绘直方迷你图的数据集。";
			}
			return "This function returns a data set used for representing a histogram sparkline.";
		}

		/// <summary>
		/// Names depend only on position, not on language; an index outside 0 to 8 gives an empty
		/// string.
		/// </summary>
		public override System.String GetArgumentName(LanguagePackage languagePackage, System.Int32 index, System.Int32 argsCount, System.Int32 overload = 0)
		{
			return index switch
			{
				0 => "dataRange", 
				1 => "continuous", 
				2 => "paintLabel", 
				3 => "scale", 
				4 => "barWidth", 
				5 => "barColor", 
				6 => "labelFontStyle", 
				7 => "labelColor", 
				8 => "edgeColor", 
				_ => System.String.Empty, 
			};
		}

		/// <summary>
		/// Chooses the language by the package's Name; an unrecognized name falls back to the
		/// English texts, and an unknown index gives an empty string.
		/// </summary>
		public override System.String GetArgumentDescription(LanguagePackage languagePackage, System.Int32 index)
		{
			switch (languagePackage.Name)
			{
			case "Japanese":
				return index switch
				{
					0 => new System.Text.StringBuilder("データソースの範囲を指定します。範囲をサポートします。").AppendLine("calc arrayおよびcalc referenceをサポートします。").ToString(), 
					1 => new System.Text.StringBuilder("（オプション）ヒストグラムスパークラインの種類を指定します。").AppendLine("trueの場合、スパークラインが連続ヒストグラムです。").AppendLine("falseの場合、スパークラインが離散ヒストグラムです。").AppendLine("デフォルト値はtrueです。")
						.ToString(), 
					2 => "（オプション）trueの場合、スパークラインがデータラベルをペイントします。デフォルト値はfalseです。", 
					3 => "（オプション）ビンの幅を指定します。ヒストグラムの種類が連続型の場合に役立ちます。デフォルト値はfalseです。", 
					4 => new System.Text.StringBuilder("（オプション）棒の幅を指定します。デフォルト値は1です。").AppendLine("棒幅 = auto calc width *barWidth").AppendLine("値の範囲：0 < 値 ≤ 1")
						.ToString(), 
					5 => new System.Text.StringBuilder("（オプション）棒の色を指定します。デフォルト値は「5B9BD5」です。").AppendLine("CSS colorプロパティをサポートします。").ToString(), 
					6 => new System.Text.StringBuilder("（オプション）データラベルのフォントのスタイルを指定します。デフォルト値は9pt Calibriです。").AppendLine("CSS fontプロパティをサポートします。font - style、font - weight、font - size、font - familyをサポートします。")
						.ToString(), 
					7 => new System.Text.StringBuilder("（オプション）データラベルのフォントの色を指定します。デフォルト値は黒色(#00000)です。").AppendLine("CSS color文字列をサポートします。").ToString(), 
					8 => new System.Text.StringBuilder("（オプション）エッジの色を指定します。デフォルト値はシルバー色(#C0C0C0)です。").AppendLine("CSS colorプロパティをサポートします。").ToString(), 
					_ => System.String.Empty, 
				};
			case "Korean":
				return index switch
				{
					0 => "범위 또는 계산 배열입니다. 예: \"A1:C6\" 또는 \"{1,2,2,3,3}\". 셀 값이 유효한 숫자가 아니면 무시됩니다.", 
					1 => "(선택 사항) true이면 히스토그램이 연속합니다. false이면 히스토그램이 분리됩니다.", 
					2 => "(선택 사항) 데이터 레이블을 표시할지 여부를 나타내는 부울입니다.", 
					3 => "(선택 사항) 히스토그램이 연속할 때 데이터 빈 생성 너비를 나타내는 숫자입니다. (값 > 0)", 
					4 => "(선택 사항) 평균 막대 너비에 따라 막대 너비의 비율을 나타내는 숫자입니다. (값 > 0 && 값 <= 1)", 
					5 => "(선택 사항) 막대 색을 나타내는 문자열입니다.", 
					6 => "(선택 사항) 데이터 레이블 글꼴 스타일을 나타내는 문자열입니다. 이 매개 변수는 사용자 정의 글꼴 스타일, 글꼴 두께, 글꼴 패밀리, 글꼴 크기를 지원합니다.", 
					7 => "(선택 사항) 데이터 레이블 글꼴 색을 나타내는 문자열로, CSS 색을 지원합니다.", 
					8 => "(선택 사항) 막대 가장자리의 색을 나타내는 문자열입니다.", 
					_ => System.String.Empty, 
				};
			case "Chinese":
				return index switch
				{
					0 => "这是一片区域或者计算数组,例如 \"A1:C6\" ， \"{1,2,2,3,3}\". 如果一个单元格的值是非法的, 它将被忽略。", 
					1 => " (可选)  如果此值为true，那么这个直方图是连续的。如果此值为false，那么这个直方图是离散的。", 
					2 => " (可选)  布尔型，此值指代是否展示数据标签。", 
					3 => " (可选)  数字类型，代表直方图是连续时的数据分箱宽度。（值必须大于0）。", 
					4 => " (可选)  数字类型，代表直方图条块宽度的百分比（根据平均条形宽度）（0 < 数值 < 1）。", 
					5 => " (可选)  字符串类型，代表条块的颜色。", 
					6 => " (可选)  字符串类型，代表数据标签字体样式，此参数支持定制字体倾斜样式，字体粗细，字体，字体大小。", 
					7 => " (可选)  字符串类型，代表数据标签字体颜色，支持CSS颜色格式。", 
					8 => " (可选)  字符串类型，代表条块边框的颜色。", 
					_ => System.String.Empty, 
				};
			default:
				return index switch
				{
					0 => "The range of data sources. It only supports a range.\nIt supports calc array and calc reference.", 
					1 => "If it's true, the sparkline is a continuous histogram.\nIf it's false, the sparkline is a discrete histogram.\nThe default value is true.\nIt's a boolean type.", 
					2 => "When it's true, the sparkline will paint the data label.\nThe default value is false.\nIt's a boolean type.", 
					3 => "When the histogram type is continuous, this parameter is useful.\nThis value indicates the bin width.\nThe default value is 1.\nIt's a number type.\nIt needs to be more than 0.", 
					4 => "This value indicates the bar width.\nThe bar width = auto calc width  * barWidth. \nIt's a number type.\nThe default value is 1.\nThe value range of this is 0 < value ≤ 1", 
					5 => "This value indicates the color of the bar.\nThe default value is '5B9BD5',\nIt supports CSS color property.", 
					6 => "This value indicates the font style of the data label font.\nThe default value is 9pt Caribli.\nIt supports CSS font property, But it only supports font-style, font-weight, font-size, font-family.", 
					7 => "This value indicates the font color of data label font.\nthe default is black(#00000)\nIt supports CSS color string.", 
					8 => "This value indicates the color of the edge.\nThe default value is 'silver'(#C0C0C0).\nIt supports CSS color property.", 
					_ => System.String.Empty, 
				};
			}
		}

		/// <summary>
		/// Expected types by position: a reference for the data, logicals for the two flags,
		/// numbers for bin and bar width, and text for the colour and font arguments.
		/// </summary>
		public override global::GrapeCity.CalcEngine.ValueType GetArgumentType(global::GrapeCity.CalcEngine.Function function, System.Int32 index, System.Int32 argCount, System.Int32 overload = 0)
		{
			return index switch
			{
				0 => global::GrapeCity.CalcEngine.ValueType.CalcReference, 
				1 => global::GrapeCity.CalcEngine.ValueType.Logical, 
				2 => global::GrapeCity.CalcEngine.ValueType.Logical, 
				3 => global::GrapeCity.CalcEngine.ValueType.Number, 
				4 => global::GrapeCity.CalcEngine.ValueType.Number, 
				_ => global::GrapeCity.CalcEngine.ValueType.Text, 
			};
		}

		/// <summary>
		/// Only the data range is taken as an array; the other arguments are single values.
		/// </summary>
		protected internal override System.Boolean IsArrayParameter(System.Int32 argIndex)
		{
			return argIndex == 0;
		}

		/// <summary>
		/// Registers the function with one required argument and up to nine in total, zero-based,
		/// painted by the shared painter.
		/// </summary>
		public HistogramSparklineFunction()
			: base("HISTOGRAMSPARKLINE", 1, 9, FunctionAttributes.FunctionBaseIndexZero, HistogramSparklinePainter.Instance, false)
		{
		}

		protected override void EvaluateCellValue(global::GrapeCity.CalcEngine.IArguments arguments, global::GrapeCity.CalcEngine.IValue result)
		{
			// With no numbers collected, the method returns and leaves the result as it is.
			System.Double[] values = CollectNumbers(arguments, DataRangeIndex, 0.0, false);
			if (values == null)
			{
				return;
			}
			global::GrapeCity.CalcEngine.IEvaluationContext evaluationContext = arguments.EvaluationContext;
			System.Int32 count = arguments.Count;
			SparklineOptions options = new SparklineOptions();
			// Each later argument is read only when the formula supplies it, and an empty argument
			// keeps the default.
			if (count > 1)
			{
				global::GrapeCity.CalcEngine.IValue value = arguments[ContinuousIndex];
				if (value.ValueType != global::GrapeCity.CalcEngine.ValueType.Empty)
				{
					options.Continuous = (value as global::GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetLogical(evaluationContext, true);
				}
				if (count > 2)
				{
					value = arguments[PaintLabelIndex];
					if (value.ValueType != global::GrapeCity.CalcEngine.ValueType.Empty)
					{
						options.PaintLabel = (value as global::GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetLogical(evaluationContext, true);
					}
					if (count > 3)
					{
						value = arguments[ScaleIndex];
						if (value.ValueType != global::GrapeCity.CalcEngine.ValueType.Empty)
						{
							options.BinWidth = (value as global::GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetNumber(evaluationContext, true);
							// A zero or negative bin width falls back to 1 instead of raising an
							// error.
							if (options.BinWidth <= 0.0)
							{
								options.BinWidth = 1.0;
							}
						}
						if (count > 4)
						{
							value = arguments[BarWidthIndex];
							if (value.ValueType != global::GrapeCity.CalcEngine.ValueType.Empty)
							{
								System.Double number = (value as global::GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetNumber(evaluationContext, true);
								// A bar width outside (0, 1] makes the formula return #NUM.
								if (number <= 0.0 || number > 1.0)
								{
									((global::GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(CalcError.Num);
									return;
								}
								options.BarWidth = number;
							}
							if (count > 5)
							{
								options.BarColor = ToBrush(evaluationContext, arguments[BarColorIndex]);
								if (count > 6)
								{
									// The label style argument may yield no text format; the
									// colour argument that follows is applied to whichever form
									// the label font takes.
									global::GrapeCity.Drawing.TextFormat textFormat = SparklineFunction.ToTextFormat(evaluationContext, arguments[LabelFontStyleIndex]);
									if (count > 7)
									{
										global::GrapeCity.Drawing.Brush brush = ToBrush(evaluationContext, arguments[LabelColorIndex]);
										if (brush != null)
										{
											// With a colour but no style, the label font is an
											// empty font carrying only that colour.
											if (textFormat == null)
											{
												global::GrapeCity.Spreadsheet.IWorkbook workbook = SparklineFunction.GetWorkbook(evaluationContext);
												global::GrapeCity.Spreadsheet.Font font = global::GrapeCity.Spreadsheet.Font.Empty;
												font.Color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, global::SparklineShapes.GetBrushSchemeColor(brush));
												options.LabelFont = font;
											}
											else
											{
												textFormat.Fill = brush;
											}
										}
										if (count > 8)
										{
											options.EdgeColor = ToPen(evaluationContext, arguments[EdgeColorIndex]);
										}
									}
									else
									{
										// When the formula stops after the style argument, the
										// label colour is set to black.
										if (textFormat != null)
										{
											textFormat.Fill = new global::GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateRgbColor(0));
										}
										else
										{
											global::GrapeCity.Spreadsheet.Font empty = global::GrapeCity.Spreadsheet.Font.Empty;
											empty.Color = global::GrapeCity.Spreadsheet.Color.FromArgb(BlackColor);
											options.LabelFont = empty;
										}
									}
									// When a style was given, the font built from it, with any
									// fill set above, replaces the LabelFont chosen earlier.
									if (textFormat != null)
									{
										options.LabelFont = global::SparklineShapes.CreateSpreadsheetFont(SparklineFunction.GetWorkbook(evaluationContext), textFormat);
									}
								}
							}
						}
					}
				}
			}
			global::GrapeCity.CalcEngine.CalcHelper.MinMax(values, out var min, out var max);
			System.Int32 valueCount = values.Length;
			HistogramBin[] bins;
			System.Double maxCount;
			if (options.Continuous)
			{
				System.Double binWidth = options.BinWidth;
				// Continuous bin edges fall on multiples of the bin width, from floor(min/w)*w to
				// ceil(max/w)*w. Bounds that do not fit in an Int32 return #NUM.
				System.Double bound = System.Math.Floor(min / binWidth);
				if (bound < -2147483648.0 || bound > 2147483647.0)
				{
					((global::GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(CalcError.Num);
					return;
				}
				System.Int32 firstBin = (System.Int32)bound;
				System.Double start = (System.Double)firstBin * binWidth;
				bound = System.Math.Ceiling(max / binWidth);
				if (bound < -2147483648.0 || bound > 2147483647.0)
				{
					((global::GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(CalcError.Num);
					return;
				}
				System.Int32 lastBin = (System.Int32)bound;
				// At least one bin is kept when min and max share an edge, e.g. all values 5 with
				// width 1 give first and last bin 5 and one bin [5,6].
				System.Int32 binCount = System.Math.Max(1, lastBin - firstBin);
				bins = new HistogramBin[binCount];
				System.Double left = start;
				System.Double right = start + binWidth;
				bins[0].Left = left;
				bins[0].Right = right;
				// Each right edge is computed as start plus a whole multiple of the width, and
				// each left edge copies the previous right edge.
				for (System.Int32 i = firstBin + 1; i < lastBin; i++)
				{
					System.Int32 index = i - firstBin;
					bins[index].Left = right;
					right = start + (System.Double)(index + 1) * binWidth;
					bins[index].Right = right;
				}
				System.Int32 lastIndex = binCount - 1;
				for (System.Int32 j = 0; j < valueCount; j++)
				{
					System.Double item = values[j];
					// Example: values {1,2,2,3,3} with width 1 give start 1 and bins [1,2] and
					// [2,3]. The value 3 maps to index 2, which is capped at the last bin, 1.
					System.Int32 index = System.Math.Min(lastIndex, (System.Int32)((item - start) / binWidth));
					// A value lying on an inner left edge moves to the bin below, so every bin
					// covers (left, right] except the first, which also holds min. In the example
					// above, both 2s go to bin 0, giving counts 3 and 2.
					if (index > 0 && item == bins[index].Left)
					{
						index--;
					}
					bins[index].Count++;
				}
				// The largest count becomes the divisor for bar heights.
				maxCount = bins[0].Count;
				for (System.Int32 j = 1; j < bins.Length; j++)
				{
					if (maxCount < bins[j].Count)
					{
						maxCount = bins[j].Count;
					}
				}
			}
			else
			{
				System.Collections.Generic.List<HistogramBin> list = new System.Collections.Generic.List<HistogramBin>();
				// Sorting puts equal values next to each other, so each run becomes one bin.
				System.Array.Sort(values);
				maxCount = 0.0;
				for (System.Int32 i = 0; i < valueCount; i++)
				{
					System.Double item = values[i];
					System.Int32 itemCount = 1;
					for (; i < valueCount - 1 && values[i + 1] == item; i++)
					{
						itemCount++;
					}
					// Example: sorted {1,2,2,3,3} gives bins 1 (count 1), 2 (count 2) and 3 (count
					// 2), with maxCount 2.
					list.Add(new HistogramBin(itemCount, item, item));
					if (maxCount < (System.Double)itemCount)
					{
						maxCount = itemCount;
					}
				}
				bins = list.ToArray();
			}
			// The options object, with its bins and max count, becomes the cell's custom value,
			// which PaintCell and IsShowCell later read back.
			options.Values = bins;
			options.MaxCount = maxCount;
			((global::GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue((System.Object)options, true);
		}
	}
}
