/*
 * Implements the GAUGEKPISPARKLINE spreadsheet function and the painter that draws its result
 * inside a cell. EvaluateCellValue reads the target, current, minimum and maximum values, then any
 * optional label, font, angle, radius-ratio, gauge-type and color-range arguments. It checks them,
 * packs them into a GaugeKPISparklineData and returns that object as the result, or returns a
 * BadNumber error instead. GaugeKPISparklineCellType later unpacks that object in PaintCell and
 * draws either a circular gauge or, through PaintBar, a vertical or horizontal bar. Both layouts
 * map values linearly from the min–max range onto an angle or a length, fill the color ranges,
 * draw a solid current-value pointer and a dashed target line, and place labels through DrawText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using GrapeCity.Spreadsheet.Localization;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.CellType;
using System.Linq;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
	// inside the namespace: 154's GrapeCity.Spreadsheet.CalcEngine would hide the engine's (148) CalcEngine
	using CalcEngine = GrapeCity.CalcEngine;
	using Color = System.Drawing.Color;
	using FontStyle = System.Drawing.FontStyle;
	/// <summary>
	/// Represents a function to get a data set used for representing a gauge KPI sparkline.
	/// </summary>
	[GrapeCity.Core.AutoLoadAttribute(true)]
	public sealed class GaugeKPISparklineFunction : SparklineFunction
	{
		#region Argument Indexes
		/// <summary>
		/// Positions of the formula's arguments. Indexes 0–3 are the required numbers and 4–13 are
		/// optional settings. Every argument from 14 onward is parsed as its own color range, so
		/// colorRange1 is index 14 and colorRange2 is index 15.
		/// </summary>
		internal const int TargetValueIndex = 0;
		internal const int CurrentValueIndex = 1;
		internal const int MinValueIndex = 2;
		internal const int MaxValueIndex = 3;
		internal const int ShowLabelIndex = 4;
		internal const int TargetLabelIndex = 5;
		internal const int CurrentLabelIndex = 6;
		internal const int MinLabelIndex = 7;
		internal const int MaxLabelIndex = 8;
		internal const int FontArrayIndex = 9;
		internal const int MinAngleIndex = 10;
		internal const int MaxAngleIndex = 11;
		internal const int RadiusRatioIndex = 12;
		internal const int GaugeTypeIndex = 13;
		internal const int ColorRangeIndex = 14;
		#endregion

		#region Gauge Types
		/// <summary>
		/// Allowed values of the gaugeType argument. EvaluateCellValue rejects anything outside 0–2
		/// with BadNumber, and PaintCell sends every type other than CircleGauge to PaintBar.
		/// </summary>
		private const byte CircleGauge = 0;
		private const byte VerticalBarGauge = 1;
		private const byte HorizontalBarGauge = 2;
		#endregion

		#region Default angles
		/// <summary>
		/// Gauge angles are in degrees, with 0 pointing straight up and values growing clockwise,
		/// because the painter subtracts 90 before handing them to GDI+. With -90 to 90 the gauge
		/// is a half circle across the top.
		/// </summary>
		internal const int DefaultMinAngle = -90;
		internal const int DefaultMaxAngle = 90;
		#endregion

		#region Label Types
		/// <summary>
		/// Target value label index to get corresponding font
		/// </summary>
		private const byte TargetValueLabel = 0;
		/// <summary>
		/// Current value label index to get corresponding font
		/// </summary>
		private const byte CurrentValueLabel = 1;
		/// <summary>
		/// Min value label index to get corresponding font
		/// </summary>
		private const byte MinValueLabel = 2;
		/// <summary>
		/// Max value label index to get corresponding font
		/// </summary>
		private const byte MaxValueLabel = 3;
		#endregion

		#region Default values
		/// <summary>
		/// Default color of a color range without a specified color. Light gray color used.(#D3D3D3)
		/// </summary>
		private const int DefaultColorRangeArgb = unchecked((int)0xFFD3D3D3);
		#endregion


		#region Constructor

		/// <summary>
		/// A new instance of the <see cref="GaugeKPISparklineFunction"/> with the specified values.
		/// </summary>
		public GaugeKPISparklineFunction()
			: base("GAUGEKPISPARKLINE", 4, 255, GrapeCity.CalcEngine.FunctionAttributes.ConditionalFormatting, GaugeKPISparklineCellType.Instance, false)
		{
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// When implemented in a derived class, gets a value that indicates whether the function treats the expression in the 
		/// specified expression index as an array parameter.
		/// </summary>
		protected internal override bool IsArrayParameter(int expressionIndex)
		{
		  // Every argument after maxValue (showLabel onward) is treated as an array parameter; the
		  // four required numbers are not.
		  return expressionIndex > MaxValueIndex;
		}

		/// <summary>
		/// When overridden in a derived class, performs the calculation using the specified arguments and returns the result.
		/// </summary>
		/// <param name="arguments">The arguments of this function.</param>
		/// <param name="result">The IPrimitiveValue that this function returns.</param>
		protected override void EvaluateCellValue(CalcEngine.IArguments arguments, CalcEngine.IValue result)
		{
			// The same evaluation context is used for every conversion below and carries the error
			// state that is checked once the required numbers are read.
			var ec = arguments.EvaluationContext;
			int length = arguments.Count;
			
			// The four required numbers are converted first, in argument order, before any
			// optional argument is looked at.
			double targetValue = arguments[TargetValueIndex].GetNumber(ec, true);
			  double currentValue = arguments[CurrentValueIndex].GetNumber(ec, true);
			  double minValue = arguments[MinValueIndex].GetNumber(ec, true);
			  double maxValue = arguments[MaxValueIndex].GetNumber(ec, true);

			// Equal bounds would make the value range zero, and the painter divides by MaxValue -
			// MinValue. Such input skips everything and falls through to the BadNumber result at
			// the end.
			if (maxValue != minValue)
			{
				// The current value goes to the NumberCellData base constructor and is read back
				// later as cellData.Value.
				var cellData = new GaugeKPISparklineData(targetValue, currentValue, minValue, maxValue);
				// This check runs once, after the four required conversions; the optional
				// conversions below are not checked against it here.
				if (ec.Error == CalcEngine.CalcError.None)
				{
					// Each optional argument is read only when the call supplies at least that
					// many arguments, so the nesting stops at the first position past the end. A
					// Missing (empty) argument inside the list keeps the default held by
					// GaugeKPISparklineData and parsing moves on to the next one.
					if (length > ShowLabelIndex)
					{
						CalcEngine.IValue val = arguments[ShowLabelIndex];
									  if (val.ValueType != CalcEngine.ValueType.Missing)
										cellData.ShowLabel = val.GetLogical(ec, true);

						if (length > TargetLabelIndex)
						{
							val = arguments[TargetLabelIndex];
							if (val.ValueType != CalcEngine.ValueType.Missing)
								cellData.TargetLabel = val.GetText(ec, true);

							if (length > CurrentLabelIndex)
							{
								val = arguments[CurrentLabelIndex];
								if (val.ValueType != CalcEngine.ValueType.Missing)
									cellData.CurrentLabel = val.GetText(ec, true);

								if (length > MinLabelIndex)
								{
									val = arguments[MinLabelIndex];
									if (val.ValueType != CalcEngine.ValueType.Missing)
										cellData.MinLabel = val.GetText(ec, true);


									if (length > MaxLabelIndex)
									{
										val = arguments[MaxLabelIndex];
										if (val.ValueType != CalcEngine.ValueType.Missing)
											cellData.MaxLabel = val.GetText(ec, true);


										if (length > FontArrayIndex)
										{
											val = arguments[FontArrayIndex];
											// Fonts are converted by ToFontArray. The painter
											// later indexes the resulting array by label type: 0
											// target, 1 current, 2 min, 3 max.
											if (val.ValueType != CalcEngine.ValueType.Missing)
												cellData.FontArray = ToFontArray(ec, val);

											if (length > MinAngleIndex)
											{
												val = arguments[MinAngleIndex];
												if (val.ValueType != CalcEngine.ValueType.Missing)
												{
													// The min angle is normalized into [-180, 180). For
													// example, 270 % 360 = 270 becomes -90, -200 becomes
													// 160, and 180 becomes -180.
													cellData.MinAngle = (val.GetNumber(ec, true)) % 360;
													if (cellData.MinAngle >= 180)
														cellData.MinAngle -= 360;
													else if (cellData.MinAngle < -180)
														cellData.MinAngle += 360;
												}

												if (length > MaxAngleIndex)
												{
													val = arguments[MaxAngleIndex];
													if (val.ValueType != CalcEngine.ValueType.Missing)
													{
														// The max angle is normalized into (-180, 180],
														// mirroring the min-angle rule: 180 stays 180 and
														// -180 becomes 180. A call with -180 and 180
														// therefore gives a full circle.
														cellData.MaxAngle = val.GetNumber(ec, true) % 360;
														if (cellData.MaxAngle > 180)
															cellData.MaxAngle -= 360;
														else if (cellData.MaxAngle <= -180)
															cellData.MaxAngle += 360;
													}


													if (length > RadiusRatioIndex)
													{
														val = arguments[RadiusRatioIndex];
														if (val.ValueType != CalcEngine.ValueType.Missing)
															cellData.RadiusRatio = val.GetNumber(ec, true);

														if (length > GaugeTypeIndex)
														{
															val = arguments[GaugeTypeIndex];
															if (val.ValueType != CalcEngine.ValueType.Missing)
															{
																// The gauge type is converted to an integer. Any
																// value outside 0–2 ends the evaluation at once with
																// BadNumber, before the later checks run.
																int gaugeType = ec.CastToInt(val.GetNumber(ec, true)); 
																if (gaugeType < CircleGauge || gaugeType > HorizontalBarGauge)
																{
																	result.SetValue(CalcEngine.CalcError.BadNumber);
																	return;
																}
																cellData.GaugeType = (byte)gaugeType;
															}

															if (length > ColorRangeIndex)
															{
																// Every argument from index 14 to the last one
																// becomes one color range; for example, 17 arguments
																// give 3 ranges.
																int colorRangeCount = length - ColorRangeIndex;
																val = arguments[ColorRangeIndex];
																// Ranges are collected only when the first range
																// argument is not Missing. Later Missing entries
																// still go through CreateColorRange and receive its
																// NaN fallback.
																if (val.ValueType != CalcEngine.ValueType.Missing)
																{
																	var items = new ColorRange[colorRangeCount];
																	for (int i = ColorRangeIndex; i < length; i++)
																		items[i - ColorRangeIndex] = CreateColorRange(ec, arguments[i]);
																	cellData.ColorRanges = items;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					//Validate the parameters
					if (cellData.GaugeType != CircleGauge || (cellData.RadiusRatio >= 0 && cellData.RadiusRatio <= 1 && cellData.MinAngle <= cellData.MaxAngle))
					{
						// The radius ratio must lie in 0–1 and MinAngle must not exceed MaxAngle
						// only for circle gauges; bar gauges skip those checks. Both the current
						// and the target value must lie within [min, max], which also rules out a
						// maxValue below minValue. For example, min 0, max 100, current 50 and
						// target 80 pass, while target 120 falls through to BadNumber.
						if (cellData.Value >= minValue && cellData.Value <= maxValue &&
						  cellData.TargetValue >= minValue && cellData.TargetValue <= maxValue &&
						  !HasInvalidColorRange(cellData.ColorRanges, cellData.MinValue, cellData.MaxValue))
						{
							// On success the data object itself becomes the cell result; the
							// painter recovers it with GetObject.
							result.SetValue(cellData, true);
							return;
						}
					}
				}
			}
			// Reached by every failed check above, including an error set while reading the four
			// required numbers.
			result.SetValue(CalcEngine.CalcError.BadNumber);	  
		}

		/// <summary>
		/// A range counts as invalid when it is reversed or reaches past either bound. With bounds
		/// 0–100, the range 20–50 passes, while 50–20 and -5–30 fail. A null list passes. Every
		/// comparison with NaN is false, so a NaN fallback range is not reported here.
		/// </summary>
		private bool HasInvalidColorRange(ColorRange[] colorRanges, double minValue, double maxValue)
		{
			if (colorRanges != null)
			{
				int count = colorRanges.Length;
				for (int i = 0; i < count; i++)
				{
					ColorRange item = colorRanges[i];
					if (item.Start > item.End || item.Start < minValue || item.End > maxValue)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds one range from the first row of an inline array or a cell reference, read as
		/// start, end and color. Any other input gives a NaN range.
		/// </summary>
		internal static ColorRange CreateColorRange(CalcEngine.IEvaluationContext context, CalcEngine.IValue value)
		{
			switch (value.ValueType)
			{
				case CalcEngine.ValueType.VArray:
					CalcEngine.IValuesArray valuesArray = value.GetValuesArray();
					// Inline array form {start, end, color}: it needs at least two columns, and
					// only row 0 is read. When the color column is absent, the default light gray
					// is used.
					if (valuesArray.ColumnCount >= 2)
					{
						double arrayStart = valuesArray[0, 0].GetNumber(context, true);
						double arrayEnd = valuesArray[0, 1].GetNumber(context, true);
						SchemeColor arrayColor;
						if (valuesArray.ColumnCount >= 3)
							arrayColor = ToSchemeColor(context, valuesArray[0, 2]);
						else
							arrayColor = SchemeColor.CreateArgbColor(DefaultColorRangeArgb);
						return new ColorRange(arrayStart, arrayEnd, arrayColor);
					}

					break;

				case CalcEngine.ValueType.Reference:
				case CalcEngine.ValueType.AdjustableReference:
					// The reference form needs at least three columns (Column2 - Column >= 2). A
					// two-cell reference therefore gets the NaN fallback, unlike a two-item inline
					// array.
					CalcEngine.RangeReference range = value.GetAccessibleReference(context, 0);
					int col = range.Column;
					if ((range.Column2 - col) >= 2)
					{
						int row = range.Row;
						CalcEngine.IReferenceSource data = value.GetReferenceSource(context);
						// One scratch value is reused for all three cell reads and is handed back
						// with DeallocValue once the color has been read.
						CalcEngine.IValue v = context.AllocValue();
						data.GetValue(context, row, col, v);
						double start = v.GetNumber(context, true);
						data.GetValue(context, row, col + 1, v);
						double end = v.GetNumber(context, true);
						data.GetValue(context, row, col + 2, v);
						SchemeColor color = ToSchemeColor(context, v);
						context.DeallocValue();
						return new ColorRange(start, end, color);
					}
					break;
			}
			// Any other value type, or too few columns, yields NaN bounds and a default
			// SchemeColor.
			return new ColorRange(double.NaN, double.NaN, new SchemeColor());
		}

		/// <summary>
		/// Gets the description for the function in the specified language package.
		/// </summary>
		/// <param name="languagePackage">The language package for the description.</param>
		/// <returns>The description of the function in the specified language package.</returns>
		public override string GetDescription(LanguagePackage languagePackage)
		{
			// Returns a fixed description per language package; any package other than Japanese,
			// Korean or Chinese gets the English text.
			if(languagePackage == LanguagePackage.Japanese)
			{
				return "ゲージKPIスパークラインを表示する為のデータセットを返します。";
			}
			else if(languagePackage == LanguagePackage.Korean)
			{
				return "이 함수는 게이지 KPI 스파크라인을 나타내는 데 사용되는 데이터 세트를 반환합니다.";
			}
			else if(languagePackage == LanguagePackage.Chinese)
			{
				return "此函数返回一个用于描绘柱形迷你图的数据集。";
			}
			else
			{
				return "This function returns a data set used for representing a gauge KPI sparkline.";
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets the name of an argument in the specified language package, index and the number of its arguments.
		/// </summary>
		/// <param name="languagePackage">The language package.</param>
		/// <param name="index">The index of the argument.</param>
		/// <param name="argsCount">The total number of its arguments.</param>
		/// <param name="overload">The overload index.</param>
		/// <returns>The name of an argument in the specified language package, index and the number of its arguments.</returns>
		public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
		{
			// Indexes 0–13 have fixed names. Everything else is numbered from the first color
			// range, so index 14 gives colorRange1 and index 16 gives colorRange3.
			switch(index)
			{
					case TargetValueIndex:
						return "targetValue";
					case CurrentValueIndex:
						return "currentValue";
					case MinValueIndex:
						return "minValue";
					case MaxValueIndex:
						return "maxValue";
					case ShowLabelIndex:
						return "showLabel";
					case TargetLabelIndex:
						return "targetValueLabel";
					case CurrentLabelIndex:
						return "currentValueLabel";
					case MinLabelIndex:
						return "minValueLabel";
					case MaxLabelIndex:
						return "maxValueLabel";
					case FontArrayIndex:
						return "fontArray";
					case MinAngleIndex:
						return "minAngle";
					case MaxAngleIndex:
						return "maxAngle";
					case RadiusRatioIndex:
						return "radiusRatio";
					case GaugeTypeIndex:
						return "gaugeType";
					default:
						return "colorRange" + ((index - ColorRangeIndex + 1).ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets the description of an argument in the specified language package and index.
		/// </summary>
		/// <param name="languagePackage">The language package.</param>
		/// <param name="index">The index of the argument.</param>
		/// <returns>The description of an argument in the specified language package and index.</returns>
		public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
		{
			// Each language branch has the same structure, and any index past gaugeType falls
			// through to the color-range description.
			if (languagePackage == LanguagePackage.Japanese)
			{
				switch (index)
				{
						case TargetValueIndex:
							return "ゲージKPIスパークラインの目標値です。目標値は、minValueとmaxValueの間の値です。";
						case CurrentValueIndex:
							return "ゲージKPIスパークラインの現在値です。現在値は、minValueとmaxValueの間の値です。";
						case MinValueIndex:
							return "ゲージKPIスパークラインの最小値です。minValueは、maxValueより低いです。";
						case MaxValueIndex:
							return "ゲージKPIスパークラインの最大値です。maxValueは、minValueより高いです。";
						case ShowLabelIndex:
							return "スパークラインで提供されるすべての値のラベルを表示するかどうかを指定します。\nfalseの場合、ラベルが表示されません。\ntrueの場合、セルの寸法に収まるラベルのみを表示します。\nセルには、グラフとラベルの両方を表示するのに十分な幅と高さが必要です。";
						case TargetLabelIndex:
							return "目標値のラベルとして表示される文字列です。";
						case CurrentLabelIndex:
							return "現在値のラベルとして表示される文字列です。";
						case MinLabelIndex:
							return "最小値のラベルとして表示される文字列です。";
						case MaxLabelIndex:
							return "最大値のラベルとして表示される文字列です。";
						case FontArrayIndex:
							return "配列には、4つのラベルタイプの文字列アイテムとしてフォント形式が含まれています。showLabelオプションがtrueである必要があります。";
						case MinAngleIndex:
							return "円型の最小角度値です。minAngleは、maxAngleより低いです。\ngaugeTypeオプションが0（円型）である必要があります。";
						case MaxAngleIndex:
							return "円型の最大角度値です。maxAngleは、minAngleより高いです。\ngaugeTypeオプションが0（円型）である必要があります。";
						case RadiusRatioIndex:
							return "値は、内側の円の半径と外側の円の半径の比率として計算されます。外側の円の半径の値は、セルのサイズによって決定されます。\ngaugeTypeオプションが0（円型）である必要があります。";
						case GaugeTypeIndex:
							return "KPIスパークラインの種類です。\n0 - 円\n1 - 縦棒\n2 - 横棒";
						case ColorRangeIndex:
						default:
							return "指定値の間の色範囲。\nstartValue, endValue, color_string.\nstartValueは範囲の開始値であり、endValueは終了値です。color_stringは指定された2つの値の間の範囲の色です。\nstartValueはendValue未満である必要があり、両方の値はminValueとmaxValueの間にある必要があります。\nminValueからmaxValueまでのデフォルトの色範囲は薄いグレー色で塗りつぶされます。";
					}
			}
			else if (languagePackage == LanguagePackage.Korean)
			{
				switch (index)
					{
						case TargetValueIndex:
							return "Gauge KPI 스파크라인의 대상 값으로, 대상 값의 범위는 minValue와 maxValue 사이입니다.";
						case CurrentValueIndex:
							return "Gauge KPI 스파크라인의 현재 값으로, 현재 값의 범위는 minValue와 maxValue 사이입니다.";
						case MinValueIndex:
							return "Gauge KPI 스파크라인의 최소값으로, minValue는 maxValue보다 작습니다.";
						case MaxValueIndex:
							return "Gauge KPI 스파크라인의 최대값으로, maxValue는 minValue보다 큽니다.";
						case ShowLabelIndex:
							return "targetValue, currentValue, minValue 및 maxValue의 레이블을 표시할지 여부입니다.\nshowLabel이 false이면 레이블이 표시되지 않습니다.\nshowLabel이 true인데 셀 너비가 좁거나 셀 높이가 낮아 레이블 하나를 표시할 수 없는 경우 그래프와 다른 레이블을 표시하고.\n셀의 너비와 높이가 충분히 넓어지고 높아질 때까지 그래프와 레이블을 모두 표시합니다.";
						case TargetLabelIndex:
							return "대상 값에 대해 표시되는 레이블입니다.";
						case CurrentLabelIndex:
							return "현재 값에 대해 표시되는 레이블입니다.";
						case MinLabelIndex:
							return "최소값에 대해 표시되는 레이블입니다.";
						case MaxLabelIndex:
							return "최대값에 대해 표시되는 레이블입니다.";
						case FontArrayIndex:
							return "배열에는 네 가지 레이블 유형에 대한 글꼴 형식이 문자열 항목으로 포함되어 있습니다.";
						case MinAngleIndex:
							return "원 종류의 최소각 값으로, minAngle은 maxAngle보다 작아야 합니다. gaugeType이 0(원 종류)인 경우에만 작동합니다. 기본값은 -90입니다.";
						case MaxAngleIndex:
							return "최대각 값으로, maxAngle은 minAngle보다 커야 합니다. gaugeType이 0(원 종류)인 경우에만 작동합니다. 기본값은 90입니다.";
						case RadiusRatioIndex:
							return "외부 원 반경으로 내부 원 반경을 나눈 값이 radiusRatio(0~1)입니다. 외부 원 반경 값은 셀 크기로 결정됩니다. gaugeType이 0(원 종류)인 경우에만 작동합니다.";
						case GaugeTypeIndex:
							return "KPI 스파크라인 유형으로\n0은 원 종류를\n1은 세로 막대를\n2는 가로 막대를 나타냅니다.";
						case ColorRangeIndex:
						default:
							return "특별한 색상 범위입니다. 첫 번째 항목은 범위의 시작 값이고, 두 번째 항목은 범위의 종료 값입니다.\n세 번째 항목은 startValue ~ endValue 범위의 색입니다.\n시작 값은 종료 값보다 작아야 하고 모두 minValue ~ maxValue 사이에 있어야 합니다. 기본 색 범위는 밝은 회색으로 minValue에서 maxValue까지 채우기입니다.";
					}
			}
			else if (languagePackage == LanguagePackage.Chinese)
			{
				switch (index)
				{
					case TargetValueIndex:
						return "KPI函数迷你图中的目标值,目标值必须在最大值和最小值之间。";
					case CurrentValueIndex:
						return "KPI函数迷你图中的当前值,当前值必须在最大值和最小值之间。";
					case MinValueIndex:
						return "KPI函数迷你图中的最小值,最小值必须小于最大值。";
					case MaxValueIndex:
						return "KPI函数迷你图中的最大值，最大值必须大于最小值。";
					case ShowLabelIndex:
						return "是否显示目标值，当前值，最小值和最大值的标签。如果showLabel是false，迷你图将不会显示标签。如果showLabel是true，同时单元格没有足够的宽度或者没有足够的高度去容纳标签，迷你图将会展示图表和其他标签，直到单元格有足够的宽度和高度的时候才会展示相应的图标和标签，默认是true。";
					case TargetLabelIndex:
						return "目标值标签显示内容。默认值与目标值相同。";
					case CurrentLabelIndex:
						return "当前值标签显示内容，默认值与当前值相同。";
					case MinLabelIndex:
						return "最小值标签显示内容，默认值与最小值相同。";
					case MaxLabelIndex:
						return "最大值标签显示内容，默认值与最大值相同。";
					case FontArrayIndex:
						return "fontArray拥有四项字体属性，他们与CSS字体格式相同，每一项字体属性会匹配目标值，当前值，最小值，最大值。";
					case MinAngleIndex:
						return "圆形样式的最小角度，最小角度必须小于最大角度。只有gaugeType为0（圆形）时才会生效。";
					case MaxAngleIndex:
						return "圆形样式的最大角度，最大角度必须大于最小角度。只有gaugeType为0（圆形）时才会生效。";
					case RadiusRatioIndex:
						return "圆环内径与外径的比例（0<比例<1）,外径的大小取决于单元格大小。只有gaugeType为0（圆形）时才会生效。";
					case GaugeTypeIndex:
						return "KPI迷你图的样式\n0为圆环或者圆形\n1为垂直条形\n2为水平条形。";
					case ColorRangeIndex:
					default:
						return "特殊的颜色范围。第一项是范围开始的值，第二项是范围结束的值，第三项为开始到结束之间范围的颜色。开始值应该小于结束值，同时在最大值与最小值之间，默认颜色的范围在最大值与最小值之间。默认颜色为亮灰色。";
				}
			}
			else 
			{ 
				switch (index)
					{
					case TargetValueIndex:
						return "The target value of the gauge KPI sparkline. The target value is between minValue and maxValue.";
					case CurrentValueIndex:
						return "The current value of the gauge KPI sparkline. The current value is between minValue and maxValue.";
					case MinValueIndex:
						return "The minimum value of the gauge KPI sparkline. The minValue is less than maxValue.";
					case MaxValueIndex:
						return "The maximum value of the gauge KPI sparkline. The maxValue is more than minValue.";
					case ShowLabelIndex:
						return "Specifies whether to show the label of all the values provided in the sparkline.\nIf false, it will not show labels.\nIf true, it will only show the labels which fit inside the cell width and height.\nThe cell should have enough width and height to show both graph and labels.The default value is true.";
					case TargetLabelIndex:
						return "The string to display as target value label.";
					case CurrentLabelIndex:
						return "The string to display as current value label.";
					case MinLabelIndex:
						return "The string to display as minimum value label.";
					case MaxLabelIndex:
						return "The string to display as maximum value label.";
					case FontArrayIndex:
						return "Array contains font format as string items for the four label types.";
					case MinAngleIndex:
						return "The minimum angle value of circle type. The minAnigle should be less than maxAngle. gaugeType\u00A0option must be 0 (circle type).";
					case MaxAngleIndex:
						return "The maximum angle value of circle type. The maxAngle should be bigger than minAngle. gaugeType\u00A0option must be 0 (circle type).";
					case RadiusRatioIndex:
						return "The value is calculated as the ratio of inner circle radius and outer circle radius. The outer circle radius value is decided by the cell size. gaugeType\u00A0option must be 0 (circle type).";
					case GaugeTypeIndex:
						return "The KPI sparkline type.\n0 - Circle\n1 - Vertical Bar\n2 - Horizontal Bar";
					default:
						return "The color range between specified values.\n{startValue, endValue, color_string}\nWhere\u00A0startValue\u00A0is the starting value in a range,\u00A0endValue\u00A0is the ending value in a range, and the\u00A0color_string\u00A0is the color of the range between the two specified value.\nThe\u00A0startValue\u00A0must be less than the\u00A0endValue\u00A0and both the values should be between minValue and maxValue.";
				}
			}
		}

		/// <summary>
		/// Gets the type of the argument at the specified index.
		/// </summary>
		/// <param name="function">The function containing this argument.</param>
		/// <param name="index">The index of the argument.</param>
		/// <param name="argCount">The number of arguments.</param>
		/// <param name="overload">The overload index.</param>
		/// <returns>The type of the argument at the specified index.</returns>
		public override CalcEngine.ValueType GetArgumentType(CalcEngine.Function function, int index, int argCount, int overload = 0)
		{
			// Number is the default type, covering the four required values and minAngle,
			// maxAngle, radiusRatio and gaugeType. Index 14 and beyond are arrays, like fontArray.
			switch (index)
			{
				case ShowLabelIndex:
					return GrapeCity.CalcEngine.ValueType.Logical;
				case TargetLabelIndex:
				case CurrentLabelIndex:
				case MinLabelIndex:
				case MaxLabelIndex:
					return GrapeCity.CalcEngine.ValueType.Text;
				case FontArrayIndex:
							return GrapeCity.CalcEngine.ValueType.VArray;
							default:
							  if (index >= ColorRangeIndex)
								return GrapeCity.CalcEngine.ValueType.VArray;

							  return GrapeCity.CalcEngine.ValueType.Number;

			}
		}

		/// <summary>
		/// Get the argument count of the function to display in Function list and Formala Help.
		/// </summary>
		/// <param name="argsCount">The arguments count.</param>
		/// <param name="overload">The overload index.</param>
		/// <param name="limited">if set to <c>true</c> [limited].</param>
		/// <returns>
		/// The number of arguments.
		/// </returns>
		public override int GetArgumentCount(int argsCount, int overload, out bool limited)
		{
			// With fewer than 15 supplied arguments, the help always lists 15 entries, through
			// colorRange1. From there it offers one slot more than supplied, capped at
			// base.MaxArgs; for example, 16 supplied gives 17. limited becomes true once the
			// supplied count reaches the cap.
			int max = base.MaxArgs;
			limited = max <= argsCount;
			if (argsCount < ColorRangeIndex + 1)
				return ColorRangeIndex + 1;
			
			return Math.Min(max, argsCount + 1);
		}

		#endregion

		/// <summary>
		/// A colored range between a start and an end value.
		/// </summary>
		internal struct ColorRange
		{
			/// <summary>
			/// Start and End are in the gauge's value units, not angles or pixels; NaN in either
			/// marks a range that could not be read.
			/// </summary>
			public double Start;
			public double End;
			public SchemeColor Color;

			public ColorRange(double start, double end, SchemeColor color)
			{
				this.Start = start;
				this.End = end;
				this.Color = color;
			}

			/// <summary>
			/// True when either bound is NaN, the marker CreateColorRange uses for input it cannot
			/// read.
			/// </summary>
			public bool IsNotANumber() => double.IsNaN(this.Start) || double.IsNaN(this.End);
		}

		/// <summary>
		/// The evaluated data of a gauge KPI sparkline.
		/// </summary>
		internal sealed class GaugeKPISparklineData : NumberCellData
		{
			/// <summary>
			/// Label fields start null, and the painter then falls back to the numeric text of the
			/// matching value. The other defaults give a labelled half-circle gauge with no hole
			/// and no color ranges.
			/// </summary>
			private double _targetValue;
			private double _minValue;
			private double _maxValue;
			private string _targetLabel;
			private string _currentLabel;
			private string _minLabel;
			private string _maxLabel;
			private GrapeCity.Spreadsheet.Font[] _fontArray;
			/// <summary>
			/// A ratio of 0 leaves no hole, so the circle gauge is filled as a pie rather than a
			/// ring.
			/// </summary>
			private double _radiusRatio = 0;
			private byte _gaugeType = 0;
			private ColorRange[] _colorRanges = null;
			private bool _showLabel = true;
			private double _minAngle = -90;
			private double _maxAngle = 90;

			/// <summary>
			/// The current value is kept by the NumberCellData base and exposed as Value; only the
			/// target and the bounds are stored here.
			/// </summary>
			public GaugeKPISparklineData(double targetValue, double currentValue, double minValue, double maxValue) : base(currentValue)
			{
				this.MaxValue = maxValue;
				this.MinValue = minValue;
				this.TargetValue = targetValue;
			}

			public double TargetValue
			{
				get => this._targetValue;
				set => this._targetValue = value;
			}

			public double MinValue
			{
				get => this._minValue;
				set => this._minValue = value;
			}

			public double MaxValue
			{
				get => this._maxValue;
				set => this._maxValue = value;
			}

			public bool ShowLabel
			{
				get => this._showLabel;
				set => this._showLabel = value;
			}

			public string TargetLabel
			{
				get => this._targetLabel;
				set => this._targetLabel = value;
			}

			public string CurrentLabel
			{
				get => this._currentLabel;
				set => this._currentLabel = value;
			}

			public string MinLabel
			{
				get => this._minLabel;
				set => this._minLabel = value;
			}

			public string MaxLabel
			{
				get => this._maxLabel;
				set => this._maxLabel = value;
			}

			public GrapeCity.Spreadsheet.Font[] FontArray
			{
				get => this._fontArray;
				set => this._fontArray = value;
			}

			public double MinAngle
			{
				get => this._minAngle;
				set => this._minAngle = value;
			}

			public double MaxAngle
			{
				get => this._maxAngle;
				set => this._maxAngle = value;
			}

			public double RadiusRatio
			{
				get => this._radiusRatio;
				set => this._radiusRatio = value;
			}

			public byte GaugeType
			{
				get => this._gaugeType;
				set => this._gaugeType = value;
			}

			public ColorRange[] ColorRanges
			{
				get => this._colorRanges;
				set => this._colorRanges = value;
			}
		}

		/// <summary>
		/// GaugeKpi sparkline cell painter.
		/// </summary>
		internal sealed class GaugeKPISparklineCellType : SparklineImageExporter
		{
			/// <summary>
			/// Pixels trimmed from each side before the circle layout. A 40x20 cell leaves 34x14,
			/// and a cell 6 pixels or less in either direction is not painted.
			/// </summary>
			private const int CellPadding = 3;

			/// <summary>
			/// The singleton
			/// </summary>
			public static GaugeKPISparklineCellType Instance = new GaugeKPISparklineCellType();

			#region Constructor

			/// <summary>
			/// The private constructor means only the shared Instance exists.
			/// </summary>
			private GaugeKPISparklineCellType()
			{
			}

			#endregion

			#region Properties

			/// <summary>
			/// When overridden in a derived class, gets a value indicating whether the adapter can have a background color when drawing a cell.
			/// </summary>
			public override bool IsBackgroundSupported => false;

			#endregion

			#region Methods

			/// <summary>
			/// When implemented in a derived class, determines to show the renaming cell.
			/// </summary>
			/// <param name="data">The cell value be rendering in cell.</param>
			/// <returns><c>true</c> when show value, otherwise <c>false</c>.</returns>
			public override bool IsShowCell(object data)
			{
				// Returns false only for VisualizationData whose value is error-typed and holds
				// GaugeKPISparklineData, which is the one case PaintCell draws, so the gauge
				// replaces the cell text. Other data is hidden only when it is a double.
				VisualizationData visualizationData = data as VisualizationData;
 
				if (visualizationData != null) 
					return visualizationData.Value.ValueType != GrapeCity.CalcEngine.ValueType.Error || !(visualizationData.Value.GetObject(null, true) is GaugeKPISparklineData); 

				else 
					return !(data is double); 
			}

			/// <summary>
			/// Painting the cell.
			/// </summary>
			/// <param name="paintContext">The context information for painting.</param>
			/// <param name="bounds">Painting bounds</param>
			/// <param name="data">The cell value be rendering in cell.</param>
			/// <param name="styleFormat">Painting formatting style.</param>
			protected override void PaintCell(IPaintingContext paintContext, Rectangle bounds, object data, ref StyleFormat styleFormat)
			{
				GaugeKPISparklineData gaugeData;
 
				Rectangle innerBounds;
 				IValue cellValue;

				// Painting goes on only when the value type is reported as Error and GetObject
				// yields gauge data; every other value returns without drawing.
				VisualizationData visualizationData = data as VisualizationData; 
				if (visualizationData != null)
				{
					cellValue = visualizationData.Value;
					if (cellValue.ValueType == CalcEngine.ValueType.Error)
					{
						if((gaugeData = cellValue.GetObject(null, true) as GaugeKPISparklineData) == null) 
							return; 
					} 
					else {return;}
				}
				else return;

				innerBounds = bounds; 
				// The circle layout works inside these padded bounds, while PaintBar receives the
				// full cell bounds.
				innerBounds.Inflate(-CellPadding, -CellPadding);
				if (innerBounds.Width <= 0 || innerBounds.Height <= 0) 
					return;

				Graphics graphics = paintContext.Graphics;
				// The graphics state is saved so that the clip and smoothing changes are undone on
				// both the bar and the circle return paths.
				var state = graphics.Save();

				graphics.SetClip(bounds, CombineMode.Intersect);
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				// Types 1 and 2 are both drawn by PaintBar, with the flag choosing vertical for
				// type 1.
				if(gaugeData.GaugeType != CircleGauge)
				{
					PaintBar(paintContext, gaugeData, bounds, gaugeData.GaugeType == VerticalBarGauge);
					graphics.Restore(state);
					return;
				}

				// Margins are 15% of the shorter side. For a 100x60 inner area, size is 60 and
				// margin is 9, leaving 82x42 for the gauge.
				int size = Math.Min(innerBounds.Width, innerBounds.Height);
				int margin = (int)Math.Round(0.15 * size, MidpointRounding.AwayFromZero);
				int availableWidth = innerBounds.Width - 2 * margin;
				int availableHeight = innerBounds.Height - 2 * margin;
				float minAngle = (float)gaugeData.MinAngle;
				float maxAngle = (float)gaugeData.MaxAngle;
				float sweep = maxAngle - minAngle;
				// startPosition is the min angle moved into [0, 360), and endPosition adds the
				// sweep to it. With the default -90 and 90 they are 270 and 450, with a sweep of
				// 180.
				float startPosition = (minAngle % 360f + 360f) % 360f;
				float endPosition = startPosition + sweep % 360f;
				//Whether the gauge arc reaches the upper or the lower part of the circle
				bool reachesTop = startPosition <= 70.5 || startPosition >= 315f || endPosition < 70.5 || endPosition >= 315f || sweep > 180f;
				// With the defaults, reachesTop is true because endPosition 450 is at least 315.
				// reachesBottom is false because neither 270 nor 450 lies in 160.5–225 and the
				// sweep is not over 180.
				bool reachesBottom = startPosition >= 160.5 && startPosition <= 225f || endPosition >= 160.5 && endPosition <= 225f || sweep > 180f;
				int radius;
				// If the arc spans both halves, the whole diameter must fit in both directions. If
				// it spans one half, it needs a width of 2r and a height of r. In the 82x42
				// example, radius = min(41, 42) = 41.
				if (reachesTop & reachesBottom)
					radius = Math.Min(availableWidth, availableHeight) / 2;
				else
					radius = Math.Min(availableWidth / 2, availableHeight);
				// The inner radius is the outer radius times the ratio, rounded away from zero; a
				// radius of 41 with ratio 0.5 gives 20.5, rounded to 21.
				int innerRadius = (int)Math.Round(radius * gaugeData.RadiusRatio, MidpointRounding.AwayFromZero);
				// The gaps center the square horizontally and vertically but never drop below the
				// margin. For example, (100 - 82) / 2 = 9 horizontally, and vertically -11 is
				// raised to 9.
				int horizontalGap = Math.Max(margin, (innerBounds.Width - radius * 2) / 2);
				int diameter = radius * 2;
				int verticalGap = Math.Max(margin, (innerBounds.Height - diameter) / 2);
				double range = gaugeData.MaxValue - gaugeData.MinValue;
				double angleRange = maxAngle - minAngle;
				// The box is the full circle's square. It is top-aligned when the arc reaches the
				// top, otherwise bottom-aligned so the drawn half sits on the bottom edge. Parts
				// outside the cell are cut off by the clip set earlier.
				Rectangle gaugeBounds = new Rectangle(innerBounds.X + horizontalGap, reachesTop ? innerBounds.Y + verticalGap : innerBounds.Bottom - verticalGap - diameter, radius * 2, diameter);
				RectangleF holeBounds = gaugeBounds;
				// The hole shrinks by radius - innerRadius on every side. With ratio 0 its size
				// becomes 0, and FillArc then treats it as empty and draws a pie.
				holeBounds.Inflate(innerRadius - radius, innerRadius - radius);
				// The center uses integer division of the box width, so it may sit half a pixel
				// off for odd sizes.
				PointF center = new PointF(gaugeBounds.X + gaugeBounds.Width / 2, gaugeBounds.Y + gaugeBounds.Height / 2);
				// The light gray track covers the whole sweep. Subtracting 90 converts to GDI+
				// angles, where 0 is three o'clock.
				FillArc(graphics, Color.LightGray, gaugeBounds, holeBounds, minAngle - 90f, maxAngle - 90f);

				if (gaugeData.ColorRanges != null)
				{
					for (int i = 0; i < gaugeData.ColorRanges.Length; i++)
					{
						// Each range is clamped to [min, max] and shifted so min maps to 0. With
						// min 0, max 100, the default angles and a range of 25–50, the arc runs
						// from 0.25*180-90 = -45 to 0 in gauge degrees.
						double start = Math.Min(Math.Max(gaugeData.ColorRanges[i].Start, gaugeData.MinValue), gaugeData.MaxValue) - gaugeData.MinValue;
						double end = Math.Min(Math.Max(gaugeData.ColorRanges[i].End, gaugeData.MinValue), gaugeData.MaxValue) - gaugeData.MinValue;
						Color color = paintContext.ToGdiColor(gaugeData.ColorRanges[i].Color);

						float startAngle = (float)(start / range) * (float)angleRange + minAngle;
						float endAngle = (float)(end / range) * (float)angleRange + minAngle;

						FillArc(graphics, color, gaugeBounds, holeBounds, startAngle - 90f, endAngle - 90f);
					}
				}

				Pen pen = new Pen(Color.Gray, 1f);
				pen.DashStyle = DashStyle.Dash;
				pen.DashPattern = new float[] { 4f, 4f };

				// The target is mapped the same way; with min 0, max 100, target 80 and the
				// default angles, the target angle is 0.8*180-90 = 54.
				float targetAngle = (float)((gaugeData.TargetValue - gaugeData.MinValue )/ range) * (float)angleRange + minAngle;
				PointF targetEnd = PointOnCircle(center, radius, targetAngle - 90f);
				// Without a hole, the dashed target line starts at the center; otherwise it spans
				// only the ring between the inner and outer radius.
				if (innerRadius <= 0)
				{
					graphics.DrawLine(pen, center.X, center.Y, targetEnd.X, targetEnd.Y);
				}
				else
				{
					PointF targetStart = PointOnCircle(center, innerRadius, targetAngle - 90f);
					graphics.DrawLine(pen, targetStart.X, targetStart.Y, targetEnd.X, targetEnd.Y);
				}

				// The pointer width scales with the radius but never goes below half a pixel. With
				// radius 41 it is 0.82, and the hub radius is twice that, 1.64.
				float pointerWidth = Math.Max(0.5f, 0.02f * radius);
				pen = new Pen(Color.Black, pointerWidth);
				float hubRadius = 2f * pointerWidth;
				graphics.FillEllipse(Brushes.Black, center.X - hubRadius, center.Y - hubRadius, hubRadius * 2f, hubRadius * 2f);

				// This angle already includes the -90 GDI+ offset, unlike targetAngle.
				float angle = (float)((gaugeData.Value - gaugeData.MinValue) / range) * (float)angleRange + minAngle - 90f;
				// The zoom-corrected extra length is added to radius, which later positions the
				// target and current labels. tempRadius keeps the rim radius for the pointer and
				// the min/max labels.
				float pointerLength = 0.04f * size / paintContext.ZoomFactorIncludeDpi;
				int tempRadius = radius;
				radius += (int)pointerLength;
				// The pointer overshoots the rim by 2% of size, truncated to an integer; size 60
				// adds 1 pixel.
				PointF pointEnd = PointOnCircle(center, tempRadius + (int)(0.02f * size), angle);
				graphics.DrawLine(pen, center.X, center.Y, pointEnd.X, pointEnd.Y);
				if(gaugeData.ShowLabel)
				{
					//Displaying labels only if the showLabel user selected value is true.
					float labelSpace = 0.0f;
					SizeF labelSize;
					string minLabel, maxLabel, valueLabel, targetValueLabel;
					// Empty or null labels fall back to the value's ToString, which formats with
					// the current culture.
					if (string.IsNullOrEmpty(gaugeData.MinLabel))
						minLabel = gaugeData.MinValue.ToString();
					else
						minLabel = gaugeData.MinLabel;

					if (string.IsNullOrEmpty(gaugeData.MaxLabel))
						maxLabel = gaugeData.MaxValue.ToString();
					else
						maxLabel = gaugeData.MaxLabel;

					if (string.IsNullOrEmpty(gaugeData.CurrentLabel))
						valueLabel = gaugeData.Value.ToString();
					else
						valueLabel = gaugeData.CurrentLabel;

					if (string.IsNullOrEmpty(gaugeData.TargetLabel))
						targetValueLabel = gaugeData.TargetValue.ToString();
					else
						targetValueLabel = gaugeData.TargetLabel;

					// When the sweep is a multiple of 360, including zero, the min and max ends
					// coincide. Both labels are then joined with two spaces and drawn once at the
					// min angle.
					if ((maxAngle - minAngle) % 360f == 0f)
					{
						if (string.IsNullOrEmpty(minLabel))
							minLabel = maxLabel;
						else
							minLabel = minLabel + "  " + maxLabel;
						DrawLabel(paintContext, minLabel, minAngle, center, tempRadius, innerBounds, gaugeData.FontArray, MinValueLabel, 12, out labelSize);
						// labelSpace tracks the largest width or height among the labels. It grows
						// even when DrawText skips a label, because the measured size is still
						// returned.
						labelSpace = Math.Max(labelSize.Width, labelSize.Height);
					}
					else
					{
						DrawLabel(paintContext, minLabel, minAngle, center, tempRadius, innerBounds, gaugeData.FontArray, MinValueLabel, 12, out labelSize);
						labelSpace = Math.Max(labelSize.Width, labelSize.Height);
						DrawLabel(paintContext, maxLabel, maxAngle, center, tempRadius, innerBounds, gaugeData.FontArray, MaxValueLabel, 12, out labelSize);
						labelSpace = Math.Max(labelSpace, Math.Max(labelSize.Width, labelSize.Height));
					}

					// Computes radius * |sin(target - min)|, the target point's distance from the
					// line through the min end. If the target is far enough from the min end or
					// from the max end, its label sits at radius; if it is close to both, the
					// label is pushed out by labelSpace. For example, radius 41, labelSpace 15 and
					// a target 10° from min give about 7.1, which is less than 15, so the max end
					// is tested next.
					double OpposAngle = Math.Abs(radius * Math.Sin((targetAngle - minAngle) * Math.PI / 180));
					double bottomGap = radius + labelSpace;
					if (OpposAngle > labelSpace)
					{
						bottomGap = bottomGap - labelSpace;
					}
					else
					{
						OpposAngle = Math.Abs(radius * Math.Sin((targetAngle - maxAngle) * Math.PI / 180));
						if (OpposAngle > labelSpace)
							bottomGap = bottomGap - labelSpace;
					}

					// The target label uses default size 16 and is placed along the target angle
					// at the distance chosen above.
					DrawLabel(paintContext, targetValueLabel, targetAngle, center, bottomGap, innerBounds, gaugeData.FontArray, TargetValueLabel, 16, out labelSize);
					labelSpace = Math.Max(labelSpace, Math.Max(labelSize.Width, labelSize.Height));

					//Displaying current value label next to the gauge center
					if (reachesBottom & reachesTop)
						center.Y = gaugeBounds.Bottom + labelSpace;
					else if (reachesTop)
						center.Y += hubRadius;
					else
						center.Y -= hubRadius;
					// The current label is anchored at the shifted center: below the circle by
					// labelSpace when the arc spans both halves, nudged down by hubRadius when
					// only the top is reached, otherwise nudged up. Angle 180 centers the text
					// below that point and 0 centers it above; the fallback font is bold at size
					// 22.
					DrawLabel(paintContext, valueLabel, reachesTop ? 180 : 0, center, radius, innerBounds, gaugeData.FontArray, CurrentValueLabel, 22, out SizeF textSize);
				}
				// Disposes the black pointer pen and restores the clip and smoothing saved before
				// drawing.
				pen.Dispose();
				graphics.Restore(state);
			}

			/// <summary>
			/// Draws a ring segment as one closed path: the outer arc forward, then the inner arc
			/// in reverse. When the inner bounds are empty it fills a pie instead, with the bounds
			/// truncated to integers.
			/// </summary>
			private void FillArc(Graphics graph, Color color, RectangleF outerBounds, RectangleF innerBounds, float startAngle, float endAngle)
			{
				Brush brush = new System.Drawing.SolidBrush(color); 
				if (!innerBounds.IsEmpty)
				{
					GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
					//Adding outer arc 
					graphicsPath.AddArc(outerBounds, startAngle, endAngle - startAngle); 
					//Adding inner arc in reverse direction
					graphicsPath.AddArc(innerBounds, endAngle, startAngle - endAngle); 
					//To complete the path join last point to the first point of first arc
					graphicsPath.CloseFigure(); 
					graph.FillPath(brush, graphicsPath);
					graphicsPath.Dispose();
				}
				else
					graph.FillPie(brush, Rectangle.Truncate(outerBounds), startAngle, endAngle - startAngle);

				brush.Dispose();
			}

			/// <summary>
			/// Places a label at the given distance along a gauge angle, except the current-value
			/// label, which is drawn at the origin itself. textSize stays zero for empty text.
			/// </summary>
			private void DrawLabel(IPaintingContext paintContext, string labelText, double angle, PointF origin, double distance, RectangleF bounds, GrapeCity.Spreadsheet.Font[] labelFonts, int index, int fontSize, out SizeF textSize)
			{
				textSize = new SizeF(); 
				if (!string.IsNullOrEmpty(labelText))
				{
					PointF pointEnd = origin;
					if(index != CurrentValueLabel)
						pointEnd = PointOnCircle(origin, distance, angle - 90);	
					// GetLabelLayout creates a new StringFormat, which this method disposes after
					// drawing.
					GetLabelLayout(bounds, pointEnd, angle, out var format, out RectangleF rect);

					DrawText(paintContext, labelText, rect, format, labelFonts, index, fontSize, out textSize);
					format.Dispose();
				}

			}

			/// <summary>
			/// Draws one label inside rect, first trying a font from the label's entry in the font
			/// array and otherwise a default font.
			/// </summary>
			private void DrawText(IPaintingContext paintContext, string labelText, RectangleF rect, StringFormat format, GrapeCity.Spreadsheet.Font[] labelFonts, int index, int fontSize, out SizeF txtSize)
			{
				txtSize = new SizeF();
				if (!string.IsNullOrEmpty(labelText))
				{
					System.Drawing.Font font = null;
					// The font array is indexed by label type 0–3. A shorter array, or a
					// conversion that returns null, falls back to the default font.
					if (labelFonts != null && labelFonts.Length > index)	
						font = paintContext.ToGdiFont(labelFonts[index], true);

					if (font == null)
					{
						FontStyle style = index == CurrentValueLabel ? FontStyle.Bold : FontStyle.Regular;
						Workbook workbook = (Workbook)paintContext.Worksheet.Workbook;
						// The fallback font uses the workbook's normal style font name at
						// fontSize; the current-value label is bold.
						font = new System.Drawing.Font(workbook.Styles.GetNormalStyleRef().Font.Name, fontSize, style);
					}
					txtSize = paintContext.Graphics.MeasureString(labelText, font);
					// Text that does not fit is cut to its first word, so "Target 80" becomes
					// "Target". If that still does not fit nothing is drawn, but txtSize keeps the
					// measured size for the caller.
					if ((txtSize.Width > rect.Width) || (txtSize.Height > rect.Height))
					{
						if(labelText.Contains(" "))
						{
							labelText = labelText.Split(' ')[0];
							txtSize = paintContext.Graphics.MeasureString(labelText, font);
						}

						if((txtSize.Width > rect.Width) || (txtSize.Height > rect.Height))
							return;
					}
					// Labels are drawn in gray with the given alignment inside rect.
					Brush brush = new System.Drawing.SolidBrush(Color.Gray);
					paintContext.Graphics.DrawString(labelText, font, brush, rect, format);
					font.Dispose();
					brush.Dispose();
				}
			}

			/// <summary>
			/// Draws the bar gauge inside the full cell bounds, with the value axis running
			/// bottom-to-top for vertical and left-to-right for horizontal.
			/// </summary>
			private void PaintBar(IPaintingContext paintContext, GaugeKPISparklineData gaugeData, RectangleF bounds, bool vertical)
			{
				Graphics graphics = paintContext.Graphics;
				double minValue = gaugeData.MinValue;
				double maxValue = gaugeData.MaxValue;

				// Equal bounds would divide by zero in every position calculation below.
				if (maxValue == minValue) 
					return; 

				// 10% is trimmed from each end of the value axis only.
				float horizontalGap = vertical ? 0f : bounds.Width * 0.1f; 

				float verticalGap = vertical ? bounds.Height * 0.1f : 0f;
				RectangleF rectangleF = bounds;
				// The bar keeps the middle third of the cross direction. For example, a vertical
				// 30x100 cell becomes 30x80 after the gap, then 10 pixels wide.
				rectangleF.Inflate(-horizontalGap, -verticalGap);
				if (vertical)
					rectangleF.Inflate(-rectangleF.Width / 3f, 0f);
				else
					rectangleF.Inflate(0f, -rectangleF.Height / 3f);

				// origin is where minValue sits: the bottom edge for vertical bars, the left edge
				// for horizontal ones. The (vertical ? -1 : 1) factor below makes values grow away
				// from it.
				float origin = vertical ? rectangleF.Bottom : rectangleF.X;
				float crossStart = vertical ? rectangleF.X : rectangleF.Y;
				float length = vertical ? rectangleF.Height : rectangleF.Width;
				float thickness = vertical ? rectangleF.Width : rectangleF.Height;

				//Painting background gray color
				if (vertical)
					graphics.FillRectangle(Brushes.LightGray, crossStart, origin - length, thickness, length); 
				else
					graphics.FillRectangle(Brushes.LightGray, origin, crossStart, length, thickness);

				//Painting range color
				if (gaugeData.ColorRanges != null)
				{
					for (int i = 0; i < gaugeData.ColorRanges.Length; i++)
					{
						// Ranges are not clamped here as they are for the circle; evaluation has
						// already kept them within [min, max].
						double range_s = gaugeData.ColorRanges[i].Start;
						double range_e = gaugeData.ColorRanges[i].End;
						Color color = paintContext.ToGdiColor(gaugeData.ColorRanges[i].Color);
						// xct is the pixel position of the range start and yct its length. With
						// min 0, max 100, a length of 80 and a range of 25–50, xct lies 20 pixels
						// from the origin and yct is 20. A vertical range therefore covers
						// origin-40 to origin-20.
						float xct =(float)(origin + (vertical ? -1 : 1) * length * (range_s - minValue) / (maxValue - minValue));
						float yct = (float)(length * (range_e - range_s) / (maxValue - minValue)) ;
						System.Drawing.Brush rangeBrush = new System.Drawing.SolidBrush(color);
						if (vertical)
							graphics.FillRectangle(rangeBrush, crossStart, xct - yct, thickness, yct);
						else
							graphics.FillRectangle(rangeBrush, xct, crossStart, yct, thickness);

						rangeBrush.Dispose();
					}
				}

				//KPI current value line painting
				var shapeWidth = Math.Max(0.5f, 0.01f * length);
				// The current-value line width is 1% of the bar length, but at least half a pixel.
				Pen pen = new Pen(Color.Black, shapeWidth);

				// Uses the same linear mapping as the ranges. With origin 10, length 80, min 0,
				// max 100 and value 50, a horizontal bar places it at 50.
				float currentValueLocation = (float)(origin + (vertical ? -1 : 1) * length * (gaugeData.Value - minValue) / (maxValue - minValue));
				if (vertical)
					graphics.DrawLine(pen, crossStart, currentValueLocation, crossStart + thickness, currentValueLocation);
				else
					graphics.DrawLine(pen, currentValueLocation, crossStart, currentValueLocation, crossStart + thickness);

				//KPI Target value line painting
				pen = new Pen(paintContext.ToGdiColor(SchemeColor.CreateArgbColor(unchecked((int)0xFF969696))), 1f);
				// The target line is a 1-pixel dashed line, 4 on and 4 off, in a fixed ARGB color.
				pen.DashStyle = DashStyle.Dash;
				pen.DashPattern = new float[] { 4f, 4f };

				float targetValueLocation = (float)(origin + (vertical ? -1 : 1) * length * (gaugeData.TargetValue - minValue) / (maxValue - minValue));
				if (vertical)
					graphics.DrawLine(pen, crossStart, targetValueLocation, crossStart + thickness, targetValueLocation);
				else
					graphics.DrawLine(pen, targetValueLocation, crossStart, targetValueLocation, crossStart + thickness);

				// The label texts fall back to the numeric values exactly as in the circle layout.
				if (gaugeData.ShowLabel)
				{
					string minLabel, maxLabel, valueLabel, targetValueLabel;
					if (string.IsNullOrEmpty(gaugeData.MinLabel))
						minLabel = gaugeData.MinValue.ToString();
					else
						minLabel = gaugeData.MinLabel;

					if (string.IsNullOrEmpty(gaugeData.MaxLabel))
						maxLabel = gaugeData.MaxValue.ToString();
					else
						maxLabel = gaugeData.MaxLabel;

					if (string.IsNullOrEmpty(gaugeData.CurrentLabel))
						valueLabel = gaugeData.Value.ToString();
					else
						valueLabel = gaugeData.CurrentLabel;

					if (string.IsNullOrEmpty(gaugeData.TargetLabel))
						targetValueLabel = gaugeData.TargetValue.ToString();
					else
						targetValueLabel = gaugeData.TargetLabel;

					StringFormat sf = new StringFormat();
					// Near-side labels are aligned toward the bar: right-aligned left of a
					// vertical bar, bottom-aligned above a horizontal bar.
					if (vertical)
					{
						sf.LineAlignment = StringAlignment.Center;
						sf.Alignment = StringAlignment.Far;
					}
					else
					{
						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Far;
					}

					// The min label is centered on the min position on the near side.
					RectangleF rectangleF2 = GetLabelBounds(bounds, origin, crossStart, length, thickness, maxValue, minValue, gaugeData.MinValue, vertical, true);
					DrawText(paintContext, minLabel, rectangleF2, sf, gaugeData.FontArray, MinValueLabel, 12, out SizeF txtSize );

					// fSSize is the larger extent, across the bar, of the min and max labels.
					float fSSize = vertical ? txtSize.Width : txtSize.Height;
					rectangleF2 = GetLabelBounds(bounds, origin, crossStart, length, thickness, maxValue, minValue, gaugeData.MaxValue, vertical, true);
					DrawText(paintContext, maxLabel, rectangleF2, sf, gaugeData.FontArray, MaxValueLabel, 12, out txtSize );

					fSSize = Math.Max(fSSize, vertical ? txtSize.Width : txtSize.Height);
					rectangleF2 = GetLabelBounds(bounds, origin, crossStart, length, thickness, maxValue, minValue, gaugeData.TargetValue, vertical, true);
					// The target label's box is shortened by fSSize, so its Far-aligned text ends
					// before the min/max label column instead of overlapping it.
					if (vertical)
						rectangleF2.Width -= fSSize;
					else
						rectangleF2.Height -= fSSize;
					DrawText(paintContext, targetValueLabel, rectangleF2, sf, gaugeData.FontArray, TargetValueLabel, 16, out txtSize );

					// The current-value label goes on the far side of the bar and is aligned
					// toward it.
					if (vertical)
						sf.Alignment = StringAlignment.Near;
					else
						sf.LineAlignment = StringAlignment.Near;
					rectangleF2 = GetLabelBounds(bounds, origin, crossStart, length, thickness, maxValue, minValue, gaugeData.Value, vertical, false);
					DrawText(paintContext, valueLabel, rectangleF2, sf, gaugeData.FontArray, CurrentValueLabel, 22, out txtSize );

					sf.Dispose();
				}
				pen.Dispose();
			}

			/// <summary>
			/// Returns a box centered on value's position along the bar, reaching from the bar's
			/// side out to the cell edge.
			/// </summary>
			private RectangleF GetLabelBounds(RectangleF bounds, float origin, float crossStart, float length, float thickness, double maxValue, double minValue, double value, bool vertical, bool nearSide)
			{
				//Finding the value indicator BoundingBox
				float val = (float)(origin + (vertical ? -1 : 1) * length * (value - minValue) / (maxValue - minValue));

				// objectEndGap is the distance to the nearer cell edge along the axis, so the box
				// spans val ± gap without leaving the cell. With a horizontal cell spanning 0–100
				// and val = 30, the gap is 30 and the box runs 0–60.
				float objectEndGap = Math.Min(Math.Abs(val - (vertical ? bounds.Bottom : bounds.X)), Math.Abs((vertical ? bounds.Top : bounds.Right) - val));
				val = val - objectEndGap;
				float val3;
				float val4;
				// The near side runs from the cell edge to the bar; the far side runs from the
				// bar's end to the opposite cell edge.
				if (nearSide)
				{
					//Label text placed before the bar.
					val3 = vertical ? bounds.X : bounds.Y;
					val4 = crossStart - val3;
				}
				else
				{
					//Label text placed after the bar.
					val3 = crossStart + thickness;
					val4 = (vertical ? bounds.Right : bounds.Bottom) - val3;
				}

				// Along-axis and cross-axis values swap places between the horizontal and vertical
				// layouts.
				if (!vertical)
				   return new RectangleF(val, val3, 2 * objectEndGap, val4);
				return new RectangleF(val3, val, val4, 2 * objectEndGap);
			}

			/// <summary>
			/// Uses GDI+ screen coordinates, where y points down, so 0° is to the right and 90° is
			/// down. Callers subtract 90 so that gauge angle 0 points up.
			/// </summary>
			private PointF PointOnCircle(PointF center, double radius, double angleDegrees)
			{
				double angle = (angleDegrees * Math.PI) / 180;  // convert to radians
				float x =  (float)(Math.Cos(angle) * radius);  
				float y = (float)(Math.Sin(angle) * radius);
				return new PointF(x + center.X, y + center.Y);
			}
			/// <summary>
			/// Finding string position and alignment based on gauge hand angle
			/// </summary>
			private void GetLabelLayout(RectangleF bounds, PointF point, double angle, out StringFormat format, out RectangleF rect)
			{
				// The angle is in the gauge frame (0 up, clockwise); a negative angle is moved up
				// by 360, so -45 becomes 315.
				format = new StringFormat();
				rect = new RectangleF();
				if (angle < 0)
					angle = 360 + angle;
				angle = angle % 360;
				// Upper-right quadrant: the box runs from the point to the right edge and from the
				// top down to the point, with text anchored bottom-left so it grows outward from
				// the gauge.
				if (angle > 0 && angle < 90)
				{
					rect = new RectangleF(point.X, bounds.Y, bounds.Right - point.X, point.Y - bounds.Y);
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Far;
				}
				else if (angle > 90 && angle < 180)
				{
					// Lower-right quadrant: the box runs right and down from the point, with text
					// anchored top-left.
					rect = new RectangleF(point.X, point.Y, bounds.Right - point.X, bounds.Bottom - point.Y);
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Near;
				}
				else if (angle > 180 && angle < 270)
				{
					// Lower-left quadrant: the box runs left and down from the point, with text
					// anchored top-right.
					rect = new RectangleF(bounds.X, point.Y, point.X - bounds.X, bounds.Bottom - point.Y);
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Near;
				}
				else if (angle > 270 && angle < 360)
				{
					// Upper-left quadrant: the box runs left and up from the point, with text
					// anchored bottom-right.
					rect = new RectangleF(bounds.X, bounds.Y, point.X - bounds.X, point.Y - bounds.Y);
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Far;
				}
				// Exact axis angles override the quadrant rules: 0 centers the text above the
				// point, 90 places it right and below, 180 centers it below, and 270 places it
				// left and below. These are exact comparisons, so any angle no case matches leaves
				// an empty box.
				if (angle == 0)
				{
					rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, point.Y - bounds.Y);
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Far;
				}
				else if (angle == 90)
				{
					rect = new RectangleF(point.X, point.Y, bounds.Right - point.X, bounds.Bottom - point.Y);
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Near;
				}
				else if (angle == 180)
				{
					rect = new RectangleF(bounds.X, point.Y, bounds.Width, bounds.Bottom - point.Y);
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Near;
				}
				else if (angle == 270)
				{
					rect = new RectangleF(bounds.X, point.Y, point.X - bounds.X, bounds.Bottom - point.Y);
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Near;
				}
			}

			#endregion
		}
	}
}
