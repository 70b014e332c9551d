/*
 * Builds a bullet-chart data object from spreadsheet arguments and draws it into a cell with GDI+.
 * The style arguments, from tick unit onward, are converted once into eleven shared value slots by
 * StartEvaluatingFormulaArray. Measure, target, maximum, good, bad and forecast are read per cell
 * in EvaluateCellValue, which merges both sets into a BulletSparklineData. When no array
 * evaluation is active, EvaluateCellValue allocates and frees the slots itself around its reads.
 * The painter singleton is handed to the base constructor; it unwraps the data, scales every value
 * against the larger of measure and maximum, and paints bands, bars, the target line and ticks in
 * layers.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
	// inside the namespace: 154's GrapeCity.Spreadsheet.CalcEngine would hide the engine's (148) CalcEngine
	using CalcEngine = GrapeCity.CalcEngine;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using GrapeCity.CalcEngine;
	using GrapeCity.Core;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Localization;

	using Brush = GrapeCity.Drawing.Brush;
	using ValueType = GrapeCity.CalcEngine.ValueType;

	[AutoLoad(true)]
	public sealed class BulletSparklineFunction : SparklineFunction
	{
		/// <summary>
		/// Argument positions in a call. They match the literal indexes used in
		/// StartEvaluatingFormulaArray, EvaluateCellValue, GetArgumentName and GetArgumentType.
		/// </summary>
		internal const int MeasureIndex = 0;
		internal const int TargetIndex = 1;
		internal const int MaxiIndex = 2;
		internal const int GoodIndex = 3;
		internal const int BadIndex = 4;
		internal const int ForecastIndex = 5;
		internal const int TickUnitIndex = 6;
		internal const int ColorSchemeIndex = 7;
		internal const int VerticalIndex = 8;
		const int MeasureColorIndex = 9;
		const int TargetColorIndex = 10;
		const int MaxiColorIndex = 11;
		const int GoodColorIndex = 12;
		const int BadColorIndex = 13;
		const int ForecastColorIndex = 14;
		const int AllowMeasureOverMaxiIndex = 15;
		internal const int BarSizeIndex = 16;
		/// <summary>
		/// Size of the shared block and the slot offset for each style argument. Each offset equals
		/// its argument index minus 6, so the eleven slots cover arguments 6 to 16, the same count
		/// passed to AllocSharedValue.
		/// </summary>
		const int SharedValueCount = 11;
		const int TickUnitOffset = 0;
		const int ColorSchemeOffset = 1;
		const int VerticalOffset = 2;
		const int MeasureBrushOffset = 3;
		const int TargetBrushOffset = 4;
		const int MaxiBrushOffset = 5;
		const int GoodBrushOffset = 6;
		const int BadBrushOffset = 7;
		const int ForecastBrushOffset = 8;
		const int AllowMeasureOverMaxiOffset = 9;
		const int BarSizeOffset = 10;

		/// <summary>
		/// The numbers 3 and 17 match the three leading value arguments and the seventeen names
		/// given by GetArgumentName. The painter singleton passed here is the object that later
		/// draws the cell.
		/// </summary>
		public BulletSparklineFunction()
			: base("BULLETSPARKLINE", 3, 17, FunctionAttributes.FillRequired | FunctionAttributes.ArrayDimensionsAdjustable, BulletSparklineFunction.BulletSparklinePainter.Instance, false)
		{
		}

		/// <summary>
		/// Fixes the result to a single cell when the measure argument is a scalar, a data object
		/// or an error-to-complex value, so one bullet sparkline is produced; other inputs, such as
		/// references, are sized by the base class.
		/// </summary>
		protected internal override bool CalculateFormulaArrayDimensions(IArguments arguments, out int rowCount, out int columnCount)
		{
			IValue value = arguments[0];
			ValueType valueType = value.ValueType;
			// Relies on the ordering of ValueType members: any type between FLOAT and DATETIME, or
			// between VError and VComplex, counts as a single value.
			if ((valueType >= ValueType.FLOAT && valueType <= ValueType.DATETIME) || valueType == ValueType.Data || (valueType >= ValueType.VError && valueType <= ValueType.VComplex))
			{
				rowCount = 1;
				columnCount = 1;
				return true;
			}
			return base.CalculateFormulaArrayDimensions(arguments, out rowCount, out columnCount);
		}

		/// <summary>
		/// Converts the style arguments once and stores them in eleven shared slots, so every cell
		/// of a formula array reuses the same tick unit, colors and sizes. Must run before
		/// EvaluateCellValue reads the slots and be paired with FinishEvaluatingFormulaArray.
		/// </summary>
		protected internal override void StartEvaluatingFormulaArray(IArguments arguments)
		{
			IEvaluationContext evaluationContext = arguments.EvaluationContext;
			int index = arguments.AllocSharedValue(11);
			// Two thirds, the bar size stored when argument 16 is present but empty; it equals the
			// default set by the BulletSparklineData constructor.
			double value = 0.66666666666666663;
			int count = arguments.Count;
			// Each slot is written only when every earlier optional argument is present. With 9
			// arguments, slots 0 to 2 are filled and slots 3 to 10 are left untouched;
			// EvaluateCellValue skips empty slots, so those properties keep their defaults.
			if (count > 6)
			{
				((IPrimitiveValue)evaluationContext.GetValue(index)).SetValue(((IReadonlyPrimitiveValue)arguments[6]).GetNumber(evaluationContext, true), false);
				if (count > 7)
				{
					SchemeColor args = SparklineFunction.ToSchemeColor(evaluationContext, arguments[7].GetPrimitiveValue(evaluationContext));
					((IPrimitiveValue)evaluationContext.GetValue(index + 1)).SetValue(args, true);
					if (count > 8)
					{
						((IPrimitiveValue)evaluationContext.GetValue(index + 2)).SetValue(((IReadonlyPrimitiveValue)arguments[8]).GetLogical(evaluationContext, true));
						if (count > 9)
						{
							((IPrimitiveValue)evaluationContext.GetValue(index + 3)).SetValue(ToBrush(evaluationContext, arguments[9]), true);
							if (count > 10)
							{
								((IPrimitiveValue)evaluationContext.GetValue(index + 4)).SetValue(ToBrush(evaluationContext, arguments[10]), true);
								if (count > 11)
								{
									((IPrimitiveValue)evaluationContext.GetValue(index + 5)).SetValue(ToBrush(evaluationContext, arguments[11]), true);
									if (count > 12)
									{
										((IPrimitiveValue)evaluationContext.GetValue(index + 6)).SetValue(ToBrush(evaluationContext, arguments[12]), true);
										if (count > 13)
										{
											((IPrimitiveValue)evaluationContext.GetValue(index + 7)).SetValue(ToBrush(evaluationContext, arguments[13]), true);
											if (count > 14)
											{
												((IPrimitiveValue)evaluationContext.GetValue(index + 8)).SetValue(ToBrush(evaluationContext, arguments[14]), true);
												if (count > 15)
												{
													((IPrimitiveValue)evaluationContext.GetValue(index + 9)).SetValue(((IReadonlyPrimitiveValue)arguments[15]).GetLogical(evaluationContext, true));
													if (count > 16)
													{
														IValue value2 = arguments[16];
														// An explicitly empty bar size argument keeps the
														// two-thirds default instead of being read as a
														// number.
														if (value2.ValueType != ValueType.Empty)
														{
															value = ((IReadonlyPrimitiveValue)value2).GetNumber(evaluationContext, true);
														}
														((IPrimitiveValue)evaluationContext.GetValue(index + 10)).SetValue(value, false);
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

		/// <summary>
		/// Releases the slots allocated by StartEvaluatingFormulaArray; after this, the shared
		/// values must not be read.
		/// </summary>
		protected internal override void FinishEvaluatingFormulaArray(IArguments arguments)
		{
			arguments.DeallocSharedValue();
		}

		/// <summary>
		/// Builds one BulletSparklineData per cell. The six value arguments are read directly,
		/// while the style settings come from the shared slots. If bar size is out of range, the
		/// cell gets an error value instead of the data.
		/// </summary>
		protected override void EvaluateCellValue(IArguments arguments, IValue result)
		{
			IEvaluationContext evaluationContext = arguments.EvaluationContext;
			double measure = ((IReadonlyPrimitiveValue)arguments[0]).GetNumber(evaluationContext, true);
			// NaN marks an absent target. The painter tests for NaN and then draws no target line.
			double target = double.NaN;
			IValue value = arguments[1];
			if (value.ValueType != ValueType.Empty)
			{
				target = ((IReadonlyPrimitiveValue)arguments[1]).GetNumber(evaluationContext, true);
			}
			double maxi = ((IReadonlyPrimitiveValue)arguments[2]).GetNumber(evaluationContext, true);
			BulletSparklineFunction.BulletSparklineData data = new BulletSparklineFunction.BulletSparklineData(measure, target, maxi);
			// Good, bad and forecast are read without an emptiness check, unlike target.
			data.Good = ((IReadonlyPrimitiveValue)arguments[3]).GetNumber(evaluationContext, true);
			data.Bad = ((IReadonlyPrimitiveValue)arguments[4]).GetNumber(evaluationContext, true);
			data.Forecast = ((IReadonlyPrimitiveValue)arguments[5]).GetNumber(evaluationContext, true);
			int sharedIndex = arguments.SharedValueIndex;
			int index;
			// A negative index means no array evaluation is in progress. This call then allocates
			// and fills the slots itself, and frees them further down once all slots have been
			// read.
			if (sharedIndex < 0)
			{
				this.StartEvaluatingFormulaArray(arguments);
				index = arguments.SharedValueIndex;
			}
			else
			{
				index = sharedIndex;
			}
			// Each slot is copied into data only when it is not Empty. Absent arguments therefore
			// leave the constructor defaults, or null brushes, in place.
			value = evaluationContext.GetValue(index);
			if (value.ValueType != ValueType.Empty)
			{
				data.TickUnit = ((IReadonlyPrimitiveValue)value).GetNumber(evaluationContext, true);
			}
			value = evaluationContext.GetValue(index + 1);
			if (value.ValueType != ValueType.Empty)
			{
				data.ColorScheme = SparklineFunction.ToSchemeColor(evaluationContext, value);
			}
			value = evaluationContext.GetValue(index + 2);
			if (value.ValueType != ValueType.Empty)
			{
				data.IsVertical = ((IReadonlyPrimitiveValue)value).GetLogical(evaluationContext, true);
			}
			value = evaluationContext.GetValue(index + 3);
			if (value.ValueType != ValueType.Empty)
			{
				// The as cast yields null for any object that is not a Brush, and a null brush
				// makes the painter fall back to its own color.
				data.MeasureBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 4);
			if (value.ValueType != ValueType.Empty)
			{
				data.TargetBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 5);
			if (value.ValueType != ValueType.Empty)
			{
				data.MaxiBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 6);
			if (value.ValueType != ValueType.Empty)
			{
				data.GoodBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 7);
			if (value.ValueType != ValueType.Empty)
			{
				data.BadBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 8);
			if (value.ValueType != ValueType.Empty)
			{
				data.ForecastBrush = (((IReadonlyPrimitiveValue)value).GetObject(evaluationContext, true) as Brush);
			}
			value = evaluationContext.GetValue(index + 9);
			if (value.ValueType != ValueType.Empty)
			{
				data.AllowMeasureOverMaxi = ((IReadonlyPrimitiveValue)value).GetLogical(evaluationContext, true);
			}
			value = evaluationContext.GetValue(index + 10);
			if (value.ValueType != ValueType.Empty)
			{
				data.BarSize = ((IReadonlyPrimitiveValue)value).GetNumber(evaluationContext, true);
			}
			// Frees the slots only when this call allocated them; slots owned by an outer array
			// evaluation stay alive for the remaining cells.
			if (sharedIndex < 0)
			{
				this.FinishEvaluatingFormulaArray(arguments);
			}
			// Bar size must be in (0, 1]. For example, 1 is accepted, while 0 or 1.5 return
			// CalcError.InvalidOperation. The check runs after the slots are released, so no
			// allocation is left behind on the error path.
			if (data.BarSize <= 0.0 || data.BarSize > 1.0)
			{
				((IPrimitiveValue)result).SetValue(CalcError.InvalidOperation);
				return;
			}
			((IPrimitiveValue)result).SetValue(data, true);
		}

		/// <summary>
		/// No argument position is treated as an array parameter.
		/// </summary>
		protected internal override bool IsArrayParameter(int expressionIndex)
		{
			return false;
		}

		/// <summary>
		/// Returns the function description for Japanese, Korean or Chinese, and English for any
		/// other language package.
		/// </summary>
		public override string GetDescription(LanguagePackage languagePackage)
		{
			if (languagePackage == LanguagePackage.Japanese)
			{
				return "ブレットスパークラインを表示する為のデータセットを返します。";
			}
			else if (languagePackage == LanguagePackage.Korean)
			{
				return "이 함수는 글머리 기호 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
			}
			else if (languagePackage == LanguagePackage.Chinese)
			{
				return "此函数返回一个用于描绘子弹迷你图的数据集。";
			}
			return "This function returns a data set used for representing a bullet sparkline.";
		}

		/// <summary>
		/// Uses the same text as GetDescription.
		/// </summary>
		public override string GetDescription2(LanguagePackage languagePackage)
		{
			return this.GetDescription(languagePackage);
		}

		/// <summary>
		/// Names the arguments by position; the names are the same for every language package and
		/// overload.
		/// </summary>
		public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
		{
			switch (index)
			{
			case 0:
				return "measure";
			case 1:
				return "target";
			case 2:
				return "maxi";
			case 3:
				return "good";
			case 4:
				return "bad";
			case 5:
				return "forecast";
			case 6:
				return "tickunit";
			case 7:
				return "colorScheme";
			case 8:
				return "vertical";
			case 9:
				return "measureColor";
			case 10:
				return "targetColor";
			case 11:
				return "maxiColor";
			case 12:
				return "goodColor";
			case 13:
				return "badColor";
			case 14:
				return "forecastColor";
			case 15:
				return "allowMeasureOverMaxi";
			case 16:
				return "barSize";
			// Positions beyond 16 have no name.
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the localized help text for one argument, with English for any language package
		/// other than the three handled explicitly; unknown positions give an empty string.
		/// </summary>
		public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
		{
			if (languagePackage == LanguagePackage.Japanese)
			{
				switch (index)
				{
				case 0:
					return "計測バーの長さを表す数値または参照。「5」、「A1」など。";
				case 1:
					return "目標線の位置を表す数値または参照。「7」、「A2」など。";
				case 2:
					return "スパークラインの最大値を表す数値または参照。「10」、「A3」など。";
				case 3:
					return "「良好」領域の長さを表す数値または参照。「3」、「A4」など。デフォルト値は0です。";
				case 4:
					return "「不十分」領域の長さを表す数値または参照。「1」、「A5」など。デフォルト値は0です。";
				case 5:
					return "予測線の長さを表す数値または参照。「8」、「A6」など。デフォルト値は0です。";
				case 6:
					return "目盛単位を表す数値または参照。「1」、「A7」など。デフォルト値は0です。";
				case 7:
					return "スパークラインの表示色を表す文字列。デフォルト値は「#A0A0A0」です。";
				case 8:
					return "スパークラインを垂直方向に表示するかどうかを示すブール値。デフォルト値はfalseです。";
				case 9:
					return "計測バーの色を表す色文字列。";
				case 10:
					return "目標線の色を表す色文字列。";
				case 11:
					return "「maxi」領域の色を表す色文字列。";
				case 12:
					return "「良好」領域の色を表す色文字列。";
				case 13:
					return "「不十分」領域の色を表す色文字列。";
				case 14:
					return "予測線の色を表す色文字列。";
				case 15:
					return "measureが「maxi」領域を超えることができるかどうかを表すブール値。デフォルト値はfalseです。";
				case 16:
					return "セルの幅または高さに応じてバーの幅または高さをパーセンテージで表す数値。0から1までの範囲内である必要があります。";
				default:
					return string.Empty;
				}
			}
			else if (languagePackage == LanguagePackage.Korean)
			{
				switch (index)
				{
				case 0:
					return "측정 막대의 길이를 나타내는 숫자 또는 참조입니다(예: 5 또는 \"A1\").";
				case 1:
					return "대상 선의 위치를 \u200B\u200B나타내는 번호 또는 참조입니다(예: 7 또는 \"A2\").";
				case 2:
					return "스파크라인의 최대값을 나타내는 숫자 또는 참조입니다(예: 10 또는 \"A3\").";
				case 3:
					return "좋은 막대의 길이를 나타내는 숫자 또는 참조입니다(예: 3 또는 \"A4\"). 기본값은 0입니다.";
				case 4:
					return "잘못된 막대의 길이를 나타내는 숫자 또는 참조입니다(예: 1 또는 \"A5\"). 기본값은 0입니다.";
				case 5:
					return "예측 선의 길이를 나타내는 숫자 또는 참조입니다(예: 8 또는 \"A6\"). 기본값은 0입니다.";
				case 6:
					return "눈금 단위를 나타내는 숫자 또는 참조입니다(예: 1 또는 \"A7\"). 기본값은 0입니다.";
				case 7:
					return "스파크라인을 표시할 색 그룹을 생성하기 위한 색 구성표를 나타내는 문자열입니다. 기본값은 \"#A0A0A0\"입니다.";
				case 8:
					return "스파크라인을 세로로 표시할지 여부를 나타내는 부울입니다. 기본값은 false입니다.";
				case 9:
					return "측정 막대 색상을 나타내는 문자열입니다.";
				case 10:
					return "대상 선의 색상을 나타내는 문자열입니다.";
				case 11:
					return "최대 영역 색상을 나타내는 문자열입니다.";
				case 12:
					return "양호한 영역 색상을 나타내는 문자열입니다.";
				case 13:
					return "잘못된 영역 색상을 나타내는 문자열입니다.";
				case 14:
					return "예측 선 색상을 나타내는 문자열입니다.";
				case 15:
					return "측정이 최대 영역을 초과할 수 있는지 여부를 나타내는 부울입니다. 기본값은 false입니다.";
				case 16:
					return "셀 높이/너비에 따른 막대 너비/높이의 백분율을 나타내는 숫자입니다. (value > 0 && value <= 1)";
				default:
					return string.Empty;
				}
			}
			else if (languagePackage == LanguagePackage.Chinese)
			{
				switch (index)
				{
				case 0:
					return "类型为数字或者引用，表示测量条的长度，例如 5 或者 \"A1\"。";
				case 1:
					return "类型为数值或者引用，表示目标线的位置，例如 7 或者 \"A2\"。";
				case 2:
					return "类型为数值或者引用，表示这个迷你图中的最大值，例如 10 或者 \"A3\"。";
				case 3:
					return "类型为数值或者引用，表示好值条的长度，例如 3 或者 \"A4\"；默认值是0.";
				case 4:
					return "类型为数值或者引用，表示坏值条的长度，例如 1 或者 \"A5\"；默认值是0。";
				case 5:
					return "类型为数值或者引用，表示预测值线的长度，例如 8 或者 \"A6\"；默认值是0。";
				case 6:
					return "类型为数值或者引用，表示刻度单位，例如 1 或者 \"A7\"；默认值是0。";
				case 7:
					return "类型为颜色字符串，表示主体颜色的字符串，主体颜色会生成一组颜色来展示这个迷你图。默认值是 \"#A0A0A0\"。";
				case 8:
					return "类型为布尔值，表示是否让箱线函数迷你图垂直显示；默认值是false，也就是默认是水平显示。";
				case 9:
					return "类型为颜色字符串，表示测量条的颜色。";
				case 10:
					return "类型为颜色字符串，表示目标线的颜色。";
				case 11:
					return "类型为颜色字符串，表示最大值的颜色。";
				case 12:
					return "类型为颜色字符串，表示好值条的颜色。";
				case 13:
					return "类型为颜色字符串，表示坏值条的颜色。";
				case 14:
					return "类型为颜色字符串，表示预测值线的颜色。";
				case 15:
					return "类型为布尔值，表示测量条是否能够超过最大区域，默认值为false。";
				case 16:
					return "类型为数值，表示线形宽度对于单元格高宽的百分比. (数值需大于0且小于等于1)";
				default:
					return string.Empty;
				}
			}
			else
			{
				switch (index)
				{
				case 0:
					return "Number or reference represents length of measure bar, such as 5 or \"A1\".";
				case 1:
					return "Number or reference represents location of target line, such as 7 or \"A2\".";
				case 2:
					return "Number or reference represents maximum value of the sparkline, such as 10 or \"A3\".";
				case 3:
					return "Number or reference represents length of good bar, optional, default value is 0, such as 3 or \"A4\".";
				case 4:
					return "Number or reference represents length of bad bar, optional, default value is 0, such as 1 or \"A5\".";
				case 5:
					return "Number or reference represents length of forecast line, optional, default value is 0, such as 8 or \"A6\".";
				case 6:
					return "Number or reference represents tick unit, optional, default value is 0, such as 1 or \"A7\".";
				case 7:
					return "String represents color scheme for generating a group of color to display the sparkline, default value is \"#A0A0A0\".";
				case 8:
					return "Boolean represents whether to display the sparkline vertically or not, optional, default value is FALSE.";
				case 9:
					return "String that represents the color of measure bar, default value is \"#252525\".";
				case 10:
					return "String that represents the color of target line, default value is \"#A0A0A0\".";
				case 11:
					return "String that represents the maxi area color, default value is \"#A0A0A0\".";
				case 12:
					return "String that represents the good area color, default value is \"#A0A0A0\".";
				case 13:
					return "String that represents the bad area color, default value is \"#CB0000\".";
				case 14:
					return "String that represents the forecast line color, default value is \"#3690BF\".";
				case 15:
					return "Boolean that represents if the measure could exceed maxi area; default value is false.";
				case 16:
					return "Number that represents that the percentage of bar width/height according to the cell height/ width. (value > 0 && value <= 1). Default value is 2/3.";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Declared types: positions 0 to 6 and 16 are numbers, 8 and 15 are logicals, and 7 and 9
		/// to 14, the color arguments, are strings.
		/// </summary>
		public override ValueType GetArgumentType(CalcEngine.Function function, int index, int argCount, int overload = 0)
		{
			switch (index)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 16:
				return ValueType.Number;
			case 8:
			case 15:
				return ValueType.Logical;
			default:
				return ValueType.String;
			}
		}

		/// <summary>
		/// Result object produced by the function and consumed by the painter. The measure is held
		/// by the base NumberCellData and read back through Value; the other doubles default to 0,
		/// brushes to null and flags to false.
		/// </summary>
		internal sealed class BulletSparklineData : NumberCellData
		{
			bool isVertical;

			double target;

			double maximum;

			double good;

			double bad;

			double forecast;

			double tickUnit;

			SchemeColor colorScheme;

			Brush measureBrush;

			Brush targetBrush;

			Brush maxiBrush;

			Brush goodBrush;

			Brush badBrush;

			Brush forecastBrush;

			bool allowMeasureOverMaxi;

			double barSize;

			/// <summary>
			/// Target and maximum are fixed here; their setters are private, so only the remaining
			/// settings can be changed after construction.
			/// </summary>
			public BulletSparklineData(double measure, double target, double maxi) : base(measure)
			{
				this.Target = target;
				this.Maximum = maxi;
				// Default color scheme, the same value the argument help gives as the colorScheme
				// default.
				this.ColorScheme = SchemeColor.CreateArgbColor(unchecked((int)0xFFA0A0A0));
				// Default bar size of two thirds of the cell's cross dimension, kept unless
				// argument 16 supplies another value.
				this.BarSize = 0.66666666666666663;
			}

			public bool IsVertical
			{
				get
				{
					return this.isVertical;
				}
				internal set
				{
					this.isVertical = value;
				}
			}

			public double Target
			{
				get
				{
					return this.target;
				}
				private set
				{
					this.target = value;
				}
			}

			public double Maximum
			{
				get
				{
					return this.maximum;
				}
				private set
				{
					this.maximum = value;
				}
			}

			public double Good
			{
				get
				{
					return this.good;
				}
				internal set
				{
					this.good = value;
				}
			}

			public double Bad
			{
				get
				{
					return this.bad;
				}
				internal set
				{
					this.bad = value;
				}
			}

			public double Forecast
			{
				get
				{
					return this.forecast;
				}
				internal set
				{
					this.forecast = value;
				}
			}

			public double TickUnit
			{
				get
				{
					return this.tickUnit;
				}
				internal set
				{
					this.tickUnit = value;
				}
			}

			public SchemeColor ColorScheme
			{
				get
				{
					return this.colorScheme;
				}
				internal set
				{
					this.colorScheme = value;
				}
			}

			public Brush MeasureBrush
			{
				get
				{
					return this.measureBrush;
				}
				internal set
				{
					this.measureBrush = value;
				}
			}

			public Brush TargetBrush
			{
				get
				{
					return this.targetBrush;
				}
				internal set
				{
					this.targetBrush = value;
				}
			}

			public Brush MaxiBrush
			{
				get
				{
					return this.maxiBrush;
				}
				internal set
				{
					this.maxiBrush = value;
				}
			}

			public Brush GoodBrush
			{
				get
				{
					return this.goodBrush;
				}
				internal set
				{
					this.goodBrush = value;
				}
			}

			public Brush BadBrush
			{
				get
				{
					return this.badBrush;
				}
				internal set
				{
					this.badBrush = value;
				}
			}

			public Brush ForecastBrush
			{
				get
				{
					return this.forecastBrush;
				}
				internal set
				{
					this.forecastBrush = value;
				}
			}

			public bool AllowMeasureOverMaxi
			{
				get
				{
					return this.allowMeasureOverMaxi;
				}
				internal set
				{
					this.allowMeasureOverMaxi = value;
				}
			}

			public double BarSize
			{
				get
				{
					return this.barSize;
				}
				internal set
				{
					this.barSize = value;
				}
			}
		}

		/// <summary>
		/// Draws BulletSparklineData into a cell. A single shared instance exists, created in the
		/// static constructor; the private constructor prevents others.
		/// </summary>
		internal sealed class BulletSparklinePainter : SparklineImageExporter
		{
			/// <summary>
			/// Pixel gap kept at both ends of the bar's length axis.
			/// </summary>
			private const int Margin = 3;

			public static BulletSparklineFunction.BulletSparklinePainter Instance;

			static BulletSparklinePainter()
			{
				Instance = new BulletSparklineFunction.BulletSparklinePainter();
			}

			private BulletSparklinePainter()
			{
			}

			public override bool IsBackgroundSupported
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Returns false only for a VisualizationData that wraps a BulletSparklineData.
			/// Otherwise the cell content stays visible, except for a bare double, which is hidden.
			/// </summary>
			public override bool IsShowCell(object value)
			{
				VisualizationData vd = value as VisualizationData;
				if (vd == null)
				{
					return !(value is double);
				}
				return vd.Value.ValueType != ValueType.Data || !(((IReadonlyPrimitiveValue)vd.Value).GetObject(null, true) is BulletSparklineData);
			}

			/// <summary>
			/// Paints layers in order: the maxi band, good band, bad band, the measure bar, the
			/// forecast bar, the target line and then ticks. Later fills cover earlier ones. It
			/// returns early without drawing when the value is not bullet data, the inset area is
			/// empty or the maximum is zero.
			/// </summary>
			protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext paintingContext, Rectangle rectangle, object value, ref StyleFormat format)
			{
				VisualizationData vd = value as VisualizationData;
				if (vd == null || vd.Value.ValueType != ValueType.Data)
				{
					return;
				}
				BulletSparklineData bulletValue = ((IReadonlyPrimitiveValue)vd.Value).GetObject(null, true) as BulletSparklineData;
				if (bulletValue == null)
				{
					return;
				}
				bool safetyVertical = bulletValue.IsVertical;
				Rectangle drawingRect = rectangle;
				// Insets the cell by the fixed margin along the length axis and by (1 - BarSize) /
				// 2 across it. For a horizontal 100x30 cell with BarSize 2/3, this gives
				// horizontal 3 and vertical round(30 * 1/3 / 2) = 5, leaving a 94x20 area.
				int horizontalMargin = (safetyVertical ? ((int)Math.Round((double)drawingRect.Width * (1.0 - bulletValue.BarSize) / 2.0, MidpointRounding.AwayFromZero)) : Margin);
				int verticalMargin = (safetyVertical ? Margin : ((int)Math.Round((double)drawingRect.Height * (1.0 - bulletValue.BarSize) / 2.0, MidpointRounding.AwayFromZero)));
				drawingRect.Inflate(-horizontalMargin, -verticalMargin);
				// A bar size near 1 combined with a small cell, or a very narrow cell, can leave
				// no area; nothing is then drawn.
				if (drawingRect.Width <= 0 || drawingRect.Height <= 0)
				{
					return;
				}
				double maxi = bulletValue.Maximum;
				// With a zero maximum nothing is drawn, since every length below is scaled against
				// it.
				if (maxi == 0.0)
				{
					return;
				}
				double actual = bulletValue.Value;
				double target = bulletValue.Target;
				double good = bulletValue.Good;
				double bad = bulletValue.Bad;
				double forecast = bulletValue.Forecast;
				SchemeColor color = bulletValue.ColorScheme;
				// Falls back to a fixed RGB color when the scheme holds no color.
				if (color.IsDefault())
				{
					color = SchemeColor.CreateRgbColor(10526880);
				}
				// Brush for out-of-range values and for missing target or bad colors, in the color
				// the argument help gives as the bad-area default. It is created only when one of
				// those cases occurs, and every branch below that assigns it is reached only in
				// such a case, so it is never null where it is used.
				System.Drawing.Brush brushNothing = ((good > maxi || bad > maxi || target > maxi || forecast > maxi || actual > maxi && !bulletValue.AllowMeasureOverMaxi || bulletValue.TargetBrush == null || bulletValue.BadBrush == null) ? new System.Drawing.SolidBrush(paintingContext.ToGdiColor(SchemeColor.CreateArgbColor(unchecked((int)0xFFCB0000)))) : null);
				// Without explicit colors, the maxi band uses the scheme color tinted by 0.33 and
				// the good band by 0.66.
				System.Drawing.Brush brushMaxi = this.CreateBrush(paintingContext, bulletValue.MaxiBrush, ref color, ref drawingRect, 0.33);
				System.Drawing.Brush brushGood;
				// Each value above the maximum is clamped to it and painted with brushNothing. For
				// example, good 12 with maxi 10 draws a full-length good band in the overflow
				// color.
				if ((good > maxi))
				{
					good = maxi;
					brushGood = brushNothing;
				}
				else
				{
					brushGood = this.CreateBrush(paintingContext, bulletValue.GoodBrush, ref color, ref drawingRect, 0.66);
				}
				System.Drawing.Brush brushBad;
				if ((bad > maxi))
				{
					bad = maxi;
					brushBad = brushNothing;
				}
				else
				{
					// With no bad color supplied, the bad band uses brushNothing, which the
					// condition at its creation guarantees to exist.
					brushBad = ((bulletValue.BadBrush != null) ? paintingContext.ToGdiBrush(bulletValue.BadBrush, drawingRect) : brushNothing);
				}
				System.Drawing.Brush brushForecast;
				if ((forecast > maxi))
				{
					forecast = maxi;
					brushForecast = brushNothing;
				}
				else
				{
					// The default forecast color is the one given in the argument help.
					brushForecast = ((bulletValue.ForecastBrush != null) ? paintingContext.ToGdiBrush(bulletValue.ForecastBrush, drawingRect) : new System.Drawing.SolidBrush(paintingContext.ToGdiColor(SchemeColor.CreateArgbColor(unchecked((int)0xFF3690BF)))));
				}
				System.Drawing.Brush brushTarget;
				if ((target > maxi))
				{
					target = maxi;
					brushTarget = brushNothing;
				}
				else
				{
					brushTarget = ((bulletValue.TargetBrush != null) ? paintingContext.ToGdiBrush(bulletValue.TargetBrush, drawingRect) : brushNothing);
				}
				System.Drawing.Brush brushActual;
				// The measure is clamped only when AllowMeasureOverMaxi is false. Otherwise it
				// keeps its value and extends the scale through maxValue.
				if ((actual > maxi && !bulletValue.AllowMeasureOverMaxi))
				{
					actual = maxi;
					brushActual = brushNothing;
				}
				else
				{
					brushActual = ((bulletValue.MeasureBrush != null) ? paintingContext.ToGdiBrush(bulletValue.MeasureBrush, drawingRect) : new System.Drawing.SolidBrush(paintingContext.ToGdiColor(SchemeColor.CreateArgbColor(unchecked((int)0xFF252525)))));
				}
				// Scale end: with measure 15 allowed over maxi 10, maxValue is 15. Otherwise it
				// equals maxi, because the measure was clamped above.
				double maxValue = Math.Max(actual, maxi);
				int totalLength = (safetyVertical ? drawingRect.Height : drawingRect.Width);
				int totalWidth = (safetyVertical ? drawingRect.Width : drawingRect.Height);
				// Vertical bars grow upward from the bottom edge, and horizontal ones grow
				// rightward from the left edge.
				int startValue = (safetyVertical ? drawingRect.Bottom : drawingRect.X);
				int startBarSize = (safetyVertical ? drawingRect.X : drawingRect.Y);
				System.Drawing.Graphics graphics = paintingContext.Graphics;
				System.Drawing.Region oldClip = graphics.Clip;
				// Limits drawing to the cell rectangle; the previous clip is restored at the end.
				graphics.SetClip(rectangle, CombineMode.Intersect);
				// Pixels per value unit. For a 94-pixel length and maxValue 10, this is 9.4, so
				// good 3 becomes round(28.2) = 28 pixels.
				double horizontalUnit = (double)totalLength / maxValue;
				float paintStart = (float)startValue;
				float paintStartBarSize = (float)startBarSize;
				float paintLength = (float)totalLength;
				float paintWidth = (float)totalWidth;
				// When the measure does not exceed maxi, the maxi band fills the whole inset area.
				// Otherwise it is scaled: maxi 10 and measure 20 on 94 pixels give round(10 * 4.7)
				// = 47 pixels.
				if (maxValue == maxi)
				{
					graphics.FillRectangle(brushMaxi, drawingRect);
				}
				else
				{
					paintLength = (int)Math.Round(maxi * horizontalUnit, MidpointRounding.AwayFromZero);
					if (safetyVertical)
					{
						// In vertical mode, each rectangle spans from paintStart - paintLength +
						// 0.5 down to near the bottom start, so its height still equals
						// paintLength.
						graphics.FillRectangle(brushMaxi, paintStartBarSize,
							paintStart - paintLength + 0.5f, paintWidth, paintLength);
					}
					else
					{
						graphics.FillRectangle(brushMaxi, paintStart,
							paintStartBarSize, paintLength, paintWidth);
					}
				}
				// The good and bad bands use the full cross width. Bad is painted after good, so a
				// bad value smaller than good stays visible on top of it.
				paintLength = (int)Math.Round(good * horizontalUnit, MidpointRounding.AwayFromZero);
				if (safetyVertical)
				{
					graphics.FillRectangle(brushGood, paintStartBarSize,
						paintStart - paintLength + 0.5f, paintWidth, paintLength);
				}
				else
				{
					graphics.FillRectangle(brushGood, paintStart,
						paintStartBarSize, paintLength, paintWidth);
				}
				paintLength = (int)Math.Round(bad * horizontalUnit, MidpointRounding.AwayFromZero);
				if (safetyVertical)
				{
					graphics.FillRectangle(brushBad, paintStartBarSize,
						paintStart - paintLength + 0.5f, paintWidth, paintLength);
				}
				else
				{
					graphics.FillRectangle(brushBad, paintStart,
						paintStartBarSize, paintLength, paintWidth);
				}
				paintLength = (int)Math.Round(actual * horizontalUnit, MidpointRounding.AwayFromZero);
				// The measure bar is one third of the cross width and centered. For a width of 18,
				// it is 6 pixels wide, starting 6 pixels in.
				paintWidth = totalWidth / 3f;
				paintStartBarSize = startBarSize + (totalWidth - paintWidth) / 2f;
				if (safetyVertical)
				{
					graphics.FillRectangle(brushActual, paintStartBarSize,
						paintStart - paintLength + 0.5f, paintWidth, paintLength);
				}
				else
				{
					graphics.FillRectangle(brushActual, paintStart,
						paintStartBarSize, paintLength, paintWidth);
				}
				paintLength = (int)Math.Round(forecast * horizontalUnit, MidpointRounding.AwayFromZero);
				// The forecast bar is one ninth of the cross width and centered, drawn over the
				// measure bar.
				paintWidth = totalWidth / 9f;
				paintStartBarSize = startBarSize + (totalWidth - paintWidth) / 2f;
				if (safetyVertical)
				{
					graphics.FillRectangle(brushForecast, paintStartBarSize,
						paintStart - paintLength + 0.5f, paintWidth, paintLength);
				}
				else
				{
					graphics.FillRectangle(brushForecast, paintStart,
						paintStartBarSize, paintLength, paintWidth);
				}
				// The target line spans the full cross width of the inset area at the scaled
				// target position.
				if (!double.IsNaN(target))
				{
					paintLength = (int)Math.Round(target * horizontalUnit, MidpointRounding.AwayFromZero);
					System.Drawing.Pen pen = new System.Drawing.Pen(brushTarget, 1f);
					// The position moves up from the bottom in vertical mode and right from the
					// left edge otherwise.
					float targetPos = paintStart + (safetyVertical ? -paintLength : paintLength) + 0.5f;
					if (safetyVertical)
					{
						graphics.DrawLine(pen, (float)startBarSize, targetPos,
							(float)(drawingRect.Right - 1), targetPos);
					}
					else
					{
						graphics.DrawLine(pen, targetPos, (float)startBarSize,
							targetPos, (float)(drawingRect.Bottom - 1));
					}
					pen.Dispose();
				}
				// Tick marks are drawn only for a positive tick unit.
				double tickPos = bulletValue.TickUnit;
				if (tickPos > 0.0)
				{
					double where = 0;
					// Ticks use the full cell rectangle rather than the inset area. Horizontal
					// ticks run from 95% of the cell height to its bottom, so a 40-pixel-high cell
					// gets ticks from Y+38 to Bottom. Vertical ticks run from the left edge across
					// 5% of the width.
					float begin = (safetyVertical
						? (float)rectangle.X
						: (float)Math.Round(0.95 * (double)rectangle.Height + (double)rectangle.Y, MidpointRounding.AwayFromZero));
					float end = (safetyVertical
						? rectangle.X + (float)Math.Round(0.05 * (double)rectangle.Width, MidpointRounding.AwayFromZero)
						: rectangle.Bottom);
					// The do-while draws a tick at 0 even when the unit exceeds the scale. With
					// maxValue 10 and a unit of 2, ticks fall at 0, 2, 4, 6, 8 and 10.
					do
					{
						float pos = (safetyVertical
							? ((float)startValue - (float)Math.Round(where * horizontalUnit, MidpointRounding.AwayFromZero))
							: ((float)Math.Round(where * horizontalUnit, MidpointRounding.AwayFromZero) + (float)startValue));
						if (safetyVertical)
						{
							graphics.DrawLine(System.Drawing.Pens.Gray, begin, pos, end, pos);
						}
						else
						{
							graphics.DrawLine(System.Drawing.Pens.Gray, pos, begin, pos, end);
						}
						where += tickPos;
					} while (where <= maxValue);
				}
				// Brushes that share brushNothing are skipped so that the shared brush is disposed
				// only once, at the end.
				brushMaxi.Dispose();
				if (brushGood != brushNothing)
				{
					brushGood.Dispose();
				}
				if (brushBad != brushNothing)
				{
					brushBad.Dispose();
				}
				if (brushForecast != brushNothing)
				{
					brushForecast.Dispose();
				}
				if (brushTarget != brushNothing)
				{
					brushTarget.Dispose();
				}
				if (brushActual != brushNothing)
				{
					brushActual.Dispose();
				}
				if (brushNothing != null)
				{
					brushNothing.Dispose();
				}
				// Restores the clip saved before painting.
				graphics.Clip = oldClip;
			}

			/// <summary>
			/// Converts an explicit brush for the given rectangle. Otherwise it builds a solid
			/// brush from the chart color tinted by scale, where a scale of 0 leaves the color
			/// untinted.
			/// </summary>
			private System.Drawing.Brush CreateBrush(FarPoint.Win.Spread.CellType.IPaintingContext paintingContext, Brush brush, ref SchemeColor chartColor, ref Rectangle rectangle, double scale)
			{
				if (brush != null)
				{
					return paintingContext.ToGdiBrush(brush, rectangle);
				}
				SchemeColor color = chartColor;
				if (scale != 0.0)
				{
					color.Apply(ColorTransform.Create(ColorTransformType.Tint, scale));
				}
				return new System.Drawing.SolidBrush(paintingContext.ToGdiColor(color));
			}
		}
	}
}
