/*
 * Turns a STACKEDSPARKLINE formula into a data object and paints that object as a stacked bar
 * inside a cell. EvaluateCellValue collects the numeric points and up to thirteen optional
 * arguments into a StackedSparklineData, derives Maximum and Minimum from the positive total, and
 * stores the object as the result. The StackedSparklineRenderer singleton, handed to the base
 * class in the constructor, unwraps that data in PaintCell, lays the positive values end to end
 * between Minimum and Maximum, and then draws any target lines. NaN in the line, range and
 * text-size fields marks an option as not supplied, and both halves rely on that convention.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
	[GrapeCity.Core.AutoLoad(true)]
	public sealed class StackedSparklineFunction : SparklineFunction
	{
		/// <summary>
		/// Positions of the formula arguments. EvaluateCellValue, GetArgumentName,
		/// GetArgumentDescription and GetArgumentType all use these same indices as literal
		/// numbers, so moving an argument means changing every one of them.
		/// </summary>
		internal const int ArgPoints = 0;

		internal const int ArgColorRange = 1;

		internal const int ArgLabelRange = 2;

		internal const int ArgMaximum = 3;

		internal const int ArgTargetRed = 4;

		internal const int ArgTargetGreen = 5;

		internal const int ArgTargetBlue = 6;

		internal const int ArgTargetYellow = 7;

		internal const int ArgColor = 8;

		internal const int ArgHighlightPosition = 9;

		internal const int ArgVertical = 10;

		internal const int ArgTextOrientation = 11;

		internal const int ArgTextSize = 12;

		internal const int ArgMinimum = 13;

		/// <summary>
		/// Packed ARGB fallback fill, used by the renderer when the data's Color is default; each
		/// segment gets a different tint of it.
		/// </summary>
		internal const int DefaultColor = -10197916;

		/// <summary>
		/// Label height in pixels, used when the textSize argument is omitted and TextSize stays
		/// NaN.
		/// </summary>
		private const double DefaultTextSize = 10d;

		internal const string FunctionName = @"STACKEDSPARKLINE";

		/// <summary>
		/// Registers the function name and hands the shared StackedSparklineRenderer instance to
		/// the base class.
		/// </summary>
		public StackedSparklineFunction()
			: base(@"STACKEDSPARKLINE", 1, 14, (GrapeCity.CalcEngine.FunctionAttributes)4611686018427387904L, StackedSparklineFunction.StackedSparklineRenderer.Instance, false)
		{
		}

		/// <summary>
		/// Only points, colorRange and labelRange (indices 0 to 2) are treated as arrays; every
		/// later argument is a single value.
		/// </summary>
		protected internal override bool IsArrayParameter(int argIndex)
		{
			return argIndex <= 2;
		}

		/// <summary>
		/// Returns without touching result when the points cannot be collected, and returns the
		/// engine's error value when the color range fails. Otherwise it stores a
		/// StackedSparklineData, even when no optional argument is passed.
		/// </summary>
		protected override void EvaluateCellValue(GrapeCity.CalcEngine.IArguments arguments, GrapeCity.CalcEngine.IValue result)
		{
			double[] values;
			StackedSparklineFunction.StackedSparklineData data;
			GrapeCity.CalcEngine.IEvaluationContext evaluationContext;
			int count;
			double total;
			GrapeCity.CalcEngine.IValue item;
			// A null result from CollectNumbers ends evaluation and leaves result as the caller
			// supplied it.
			values = this.CollectNumbers(arguments, 0, 0, false);
			if (values == null)
			{
				return;
			}
			// The data starts with NaN sentinels, so each optional argument below that is omitted
			// or has value type 0 keeps its "not given" state.
			data = new StackedSparklineFunction.StackedSparklineData(values);
			evaluationContext = arguments.EvaluationContext;
			count = arguments.Count;
			// Each optional argument is read only when the call has more arguments than its index,
			// so trailing arguments can be dropped. A middle argument whose value type is 0 is
			// skipped as well.
			if (count > 1)
			{
				bool hasError;
				// One brush is requested per point. If GetBrushes reports an error, the whole
				// formula evaluates to the engine's error value instead of a partial sparkline.
				data.Brushes = this.GetBrushes(arguments, 1, values.Length, out hasError);
				if (hasError)
				{
					((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(evaluationContext.Error);
					return;
				}
				if (count > 2)
				{
					// Labels are fetched without the values.Length that is passed for brushes. The
					// renderer draws a label only when its index is inside the array, so any
					// length works.
					data.Labels = this.GetStrings(arguments, 2, -1);
					if (count > 3)
					{
						item = arguments[3];
						if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
						{
							data.Maximum = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
						}
						if (count > 4)
						{
							item = arguments[4];
							if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
							{
								data.RedLine = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
							}
							if (count > 5)
							{
								item = arguments[5];
								if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
								{
									data.GreenLine = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
								}
								if (count > 6)
								{
									item = arguments[6];
									if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
									{
										data.BlueLine = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
									}
									if (count > 7)
									{
										item = arguments[7];
										if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
										{
											data.YellowLine = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
										}
										if (count > 8)
										{
											// Unlike the other optional arguments, the color is
											// converted without a value-type check. A default
											// color makes the renderer fall back to DefaultColor.
											data.Color = SparklineFunction.ToSchemeColor(evaluationContext, arguments[8]);
											if (count > 9)
											{
												item = arguments[9];
												if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
												{
													data.HighlightPosition = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
												}
												if (count > 10)
												{
													item = arguments[10];
													if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
													{
														data.Vertical = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetLogical(evaluationContext, true);
													}
													if (count > 11)
													{
														item = arguments[11];
														if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
														{
															// Only an orientation of exactly 1 switches labels
															// to vertical text; 0, 2 or 1.5 all leave it
															// horizontal.
															data.TextVertical = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, false) == 1;
														}
														if (count > 12)
														{
															item = arguments[12];
															if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
															{
																data.TextSize = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
															}
															if (count > 13)
															{
																item = arguments[13];
																if (item.ValueType != (GrapeCity.CalcEngine.ValueType)0)
																{
																	data.Minimum = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)item).GetNumber(evaluationContext, true);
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
				}
			}
			// Sums only the positive points, the same rule the renderer uses when stacking, so
			// zero and negative values take no space. For example, points 3, -2 and 5 give a total
			// of 8.
			total = (double)0;
			for (int i = 0; i < values.Length; i++)
			{
				double value = values[i];
				if (value > (double)0)
				{
					total = total + value;
				}
			}
			// A supplied maximum can only widen the scale. With a total of 8, a maximum of 6
			// becomes 8 and a maximum of 10 stays 10, so Maximum is at least the stacked total.
			data.Maximum = double.IsNaN(data.Maximum) ? total : System.Math.Max(data.Maximum, total);
			// An omitted minimum puts the axis base at zero. A negative minimum moves the zero
			// point in from the edge, and a positive one crops the first part of the stack.
			if (double.IsNaN(data.Minimum))
			{
				data.Minimum = (double)0;
			}
			((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue((object)data, true);
		}

		/// <summary>
		/// Picks the text by reference comparison with the language package singletons. Any other
		/// package, null included, gets the English text.
		/// </summary>
		public override string GetDescription(GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage)
		{
			if (object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Japanese))
			{
				return "積み上げスパークラインを表示する為のデータセットを返します。";
			}
			if (object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Korean))
			{
				return "이 함수는 누적 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
			}
			if (!object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Chinese))
			{
				return "This function returns a data set used for representing a stacked sparkline.";
			}
			return "此函数返回一个用于描绘堆积迷你图的数据集。";
		}

		/// <summary>
		/// Returns the same text as GetDescription.
		/// </summary>
		public override string GetDescription2(GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage)
		{
			return this.GetDescription(languagePackage);
		}

		/// <summary>
		/// Argument names are the same for every language; an index outside 0 to 13 gives an empty
		/// string.
		/// </summary>
		public override string GetArgumentName(GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
		{
			switch (index)
			{
				case 0:
				{
					return "points";
				}
				case 1:
				{
					return "colorRange";
				}
				case 2:
				{
					return "labelRange";
				}
				case 3:
				{
					return "maximum";
				}
				case 4:
				{
					return "targetRed";
				}
				case 5:
				{
					return "targetGreen";
				}
				case 6:
				{
					return "targetBlue";
				}
				case 7:
				{
					return "tragetYellow";
				}
				case 8:
				{
					return "color";
				}
				case 9:
				{
					return "highlightPosition";
				}
				case 10:
				{
					return "vertical";
				}
				case 11:
				{
					return "textOrientation";
				}
				case 12:
				{
					return "textSize";
				}
				case 13:
				{
					return "minimum";
				}
				default:
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Each localized switch returns only for the indices it lists. Any other index drops out
		/// of the if chain into the English switch below, and an index outside 0 to 13 ends with an
		/// empty string.
		/// </summary>
		public override string GetArgumentDescription(GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage, int index)
		{
			if (object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Japanese))
			{
				switch (index)
				{
					case 0:
					{
						return "表示するすべての値を保持するセル範囲を表す参照。";
					}
					case 1:
					{
						return "すべての色を保持するセル範囲を表す参照。";
					}
					case 2:
					{
						return "すべてのラベルを保持するセル範囲を表す参照。";
					}
					case 3:
					{
						return "スパークラインの最大値を表す数値。";
					}
					case 4:
					{
						return "赤線の位置を表す数値。";
					}
					case 5:
					{
						return "緑色の線の位置を表す数値。";
					}
					case 6:
					{
						return "青色の線の位置を表す数値。";
					}
					case 7:
					{
						return "黄色の線の位置を表す数値。";
					}
					case 8:
					{
						return "colorRangeが省略されている場合の色を表す文字列。";
					}
					case 9:
					{
						return "強調表示領域のインデックスを表す数値。";
					}
					case 10:
					{
						return "スパークラインを垂直方向に表示するかどうかを示すブール値。";
					}
					case 11:
					{
						return "ラベルテキストの向きを表す数値。デフォルト値は0（水平）です";
					}
					case 12:
					{
						return "ラベルテキストのサイズを表す数値。";
					}
					case 13:
					{
						return "軸の最小値（底）。";
					}
				}
			}
			else if (object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Korean))
			{
				switch (index)
				{
					case 0:
					{
						return "모든 값을 포함하는 셀 범위를 나타내는 참조입니다.";
					}
					case 1:
					{
						return "모든 색을 포함하는 셀 범위를 나타내는 참조입니다.";
					}
					case 2:
					{
						return "모든 레이블을 포함하는 셀 범위를 나타내는 참조입니다.";
					}
					case 3:
					{
						return "스파크라인의 최대값을 나타내는 숫자입니다.";
					}
					case 4:
					{
						return "빨간색 선의 위치를 나타내는 숫자입니다.";
					}
					case 5:
					{
						return "녹색 선의 위치를 나타내는 숫자입니다.";
					}
					case 6:
					{
						return "파란색 선의 위치를 나타내는 숫자입니다.";
					}
					case 7:
					{
						return "노란색 선의 위치를 나타내는 숫자입니다.";
					}
					case 8:
					{
						return "colorRange가 생략된 경우 색을 생성하기 위한 색을 나타내는 문자열입니다.";
					}
					case 9:
					{
						return "하이라이트 영역의 인덱스를 나타내는 숫자입니다.";
					}
					case 10:
					{
						return "스파크라인을 세로로 표시할지 여부를 나타내는 부울입니다.";
					}
					case 11:
					{
						return "레이블 텍스트의 방향을 나타내는 숫자입니다.";
					}
					case 12:
					{
						return "레이블 텍스트의 크기(픽셀 단위)를 나타내는 숫자입니다.";
					}
					case 13:
					{
						return "최소 축 값 (최소값)";
					}
				}
			}
			else if (object.ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.Chinese))
			{
				switch (index)
				{
					case 0:
					{
						return "表示所描述的数据区域。";
					}
					case 1:
					{
						return "类型为引用，所引用的单元格中包含了所有的颜色。";
					}
					case 2:
					{
						return "类型为引用，所引用的单元格中包含了所有的标注。";
					}
					case 3:
					{
						return "类型为数字，表示迷你图的最大值。";
					}
					case 4:
					{
						return "类型为数字，表示红线的位置。";
					}
					case 5:
					{
						return "类型为数字，表示绿线的位置。";
					}
					case 6:
					{
						return "类型为数字，表示蓝线所在的位置。";
					}
					case 7:
					{
						return "类型为数字，表示黄线所在的位置。";
					}
					case 8:
					{
						return "类型为颜色字符串，用来生成所有颜色的颜色字符串，如果colorRange省略的话，才会起作用。";
					}
					case 9:
					{
						return "类型为数字，表示应该高亮的是哪个区域。";
					}
					case 10:
					{
						return "类型为布尔值，表示迷你图是垂直显示还是水平显示。";
					}
					case 11:
					{
						return "类型为数字，表示标注文本的显示方向。";
					}
					case 12:
					{
						return "类型为数字，表示标注文本的大小（以像素为单位）。";
					}
				}
			}
			switch (index)
			{
				case 0:
				{
					return "Range containing data values";
				}
				case 1:
				{
					return "Range containing colors for each data value.";
				}
				case 2:
				{
					return "Range containing labels for each data value in data source range.";
				}
				case 3:
				{
					return "Number or reference representing the maximum value of the sparkline.";
				}
				case 4:
				{
					return "Number or reference representing the location of the red line.";
				}
				case 5:
				{
					return "Number or reference representing the locationof the green line.";
				}
				case 6:
				{
					return "Number or reference representing the location of the blue line.";
				}
				case 7:
				{
					return "Number or reference representing the location of the yellow line.";
				}
				case 8:
				{
					return "String representing the color for generating colors if colorRange is omitted.";
				}
				case 9:
				{
					return "Number or reference representing the value of the highlight line.";
				}
				case 10:
				{
					return "True for vertical sparkline, false for horizontal.";
				}
				case 11:
				{
					return "Number representing the text orientation for labels.";
				}
				case 12:
				{
					return "Number representing the size of label text height in pixels.";
				}
				case 13:
				{
					return "Minimum axis value (bottom).";
				}
				default:
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Groups the arguments by kind: the three ranges, the options read as numbers, the color
		/// at index 8 and the logical vertical flag at index 10 each get their own value type.
		/// Unknown indices return type 0.
		/// </summary>
		public override GrapeCity.CalcEngine.ValueType GetArgumentType(GrapeCity.CalcEngine.Function function, int index, int argCount, int overload = 0)
		{
			switch (index)
			{
				case 0:
				case 1:
				case 2:
				{
					return (GrapeCity.CalcEngine.ValueType)18;
				}
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 9:
				case 11:
				case 12:
				case 13:
				{
					return (GrapeCity.CalcEngine.ValueType)4;
				}
				case 8:
				{
					return (GrapeCity.CalcEngine.ValueType)3;
				}
				case 10:
				{
					return (GrapeCity.CalcEngine.ValueType)2;
				}
			}
			return (GrapeCity.CalcEngine.ValueType)0;
		}

		/// <summary>
		/// Carries the points, through the base array, and every parsed option from
		/// EvaluateCellValue to the renderer. The setters are internal, so code outside the
		/// assembly can only read the values.
		/// </summary>
		internal sealed class StackedSparklineData : ArrayValue<double>
		{
			private GrapeCity.Drawing.Brush[] brushes;

			private string[] labels;

			private double maximum;

			private double minimum;

			private double redLine;

			private double greenLine;

			private double blueLine;

			private double yellowLine;

			private GrapeCity.Core.SchemeColor color;

			/// <summary>
			/// Not set to NaN in the constructor, so it starts at 0. The renderer's 1-based
			/// comparison never matches 0, so an omitted highlight highlights nothing.
			/// </summary>
			private double highlightPosition;

			private bool vertical;

			private bool textVertical;

			private double textSize;

			public GrapeCity.Drawing.Brush[] Brushes
			{
				get
				{
					return this.brushes;
				}
				internal set
				{
					this.brushes = value;
				}
			}

			public string[] Labels
			{
				get
				{
					return this.labels;
				}
				internal set
				{
					this.labels = value;
				}
			}

			public double Maximum
			{
				get
				{
					return this.maximum;
				}
				internal set
				{
					this.maximum = value;
				}
			}

			public double Minimum
			{
				get
				{
					return this.minimum;
				}
				internal set
				{
					this.minimum = value;
				}
			}

			public double RedLine
			{
				get
				{
					return this.redLine;
				}
				internal set
				{
					this.redLine = value;
				}
			}

			public double GreenLine
			{
				get
				{
					return this.greenLine;
				}
				internal set
				{
					this.greenLine = value;
				}
			}

			public double BlueLine
			{
				get
				{
					return this.blueLine;
				}
				internal set
				{
					this.blueLine = value;
				}
			}

			public double YellowLine
			{
				get
				{
					return this.yellowLine;
				}
				internal set
				{
					this.yellowLine = value;
				}
			}

			public GrapeCity.Core.SchemeColor Color
			{
				get
				{
					return this.color;
				}
				internal set
				{
					this.color = value;
				}
			}

			public double HighlightPosition
			{
				get
				{
					return this.highlightPosition;
				}
				internal set
				{
					this.highlightPosition = value;
				}
			}

			public bool Vertical
			{
				get
				{
					return this.vertical;
				}
				internal set
				{
					this.vertical = value;
				}
			}

			public bool TextVertical
			{
				get
				{
					return this.textVertical;
				}
				internal set
				{
					this.textVertical = value;
				}
			}

			public double TextSize
			{
				get
				{
					return this.textSize;
				}
				internal set
				{
					this.textSize = value;
				}
			}

			/// <summary>
			/// NaN marks the numeric options as not given. The renderer skips NaN target lines and
			/// uses DefaultTextSize for a NaN TextSize, while EvaluateCellValue replaces a NaN
			/// Maximum or Minimum before the object leaves it. Vertical, TextVertical and Color
			/// keep their default values.
			/// </summary>
			public StackedSparklineData(double[] values)
				: base(values)
			{
				this.BlueLine = double.NaN;
				this.YellowLine = double.NaN;
				this.GreenLine = double.NaN;
				this.RedLine = double.NaN;
				this.Minimum = double.NaN;
				this.Maximum = double.NaN;
				this.TextSize = double.NaN;
			}
		}

		internal sealed class StackedSparklineRenderer : SparklineFunction.SparklineImageExporter
		{
			/// <summary>
			/// Created once by the static constructor below, since the instance constructor is
			/// private, and passed to the function's base constructor.
			/// </summary>
			public static StackedSparklineFunction.StackedSparklineRenderer Instance;

			private const int CellPadding = 3;

			static StackedSparklineRenderer()
			{
				StackedSparklineFunction.StackedSparklineRenderer.Instance = new StackedSparklineFunction.StackedSparklineRenderer();
			}

			private StackedSparklineRenderer()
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
			/// Returns false for a plain double, and for visualization data of value type 15 whose
			/// object is a StackedSparklineData. Everything else, including other visualization
			/// results, returns true.
			/// </summary>
			public override bool IsShowCell(object a)
			{
				GrapeCity.CalcEngine.VisualizationData visualizationData = a as GrapeCity.CalcEngine.VisualizationData;
				if (visualizationData == null)
				{
					return !(a is double);
				}
				if (visualizationData.Value.ValueType != (GrapeCity.CalcEngine.ValueType)15)
				{
					return true;
				}
				return !(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)visualizationData.Value).GetObject(null, true) is StackedSparklineFunction.StackedSparklineData);
			}

			/// <summary>
			/// Bails out before touching the Graphics unless the value unwraps to data with values,
			/// a padded area of positive size and a positive range. After that it clips to the
			/// cell, stacks the segments, draws the labels inside them and then the target lines,
			/// and finally restores the original clip.
			/// </summary>
			protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle cellBounds, object cellValue, ref GrapeCity.Spreadsheet.StyleFormat style)
			{
				StackedSparklineFunction.StackedSparklineData data;
				double[] values;
				System.Drawing.Rectangle area;
				double minimum;
				double maximum;
				double range;
				int width;
				int height;
				int left;
				int top;
				System.Drawing.Graphics graphics;
				System.Drawing.Region clip;
				System.Drawing.Brush fillBrush;
				GrapeCity.Drawing.Brush[] brushes;
				int brushCount;
				string[] labels;
				int labelCount;
				bool vertical;
				double highlight;
				int highlightIndex;
				int segmentLeft;
				int segmentRight;
				int segmentTop;
				int segmentBottom;
				double total;
				int count;
				// The same unwrapping test IsShowCell applies; any other value draws nothing.
				GrapeCity.CalcEngine.VisualizationData visualizationData = cellValue as GrapeCity.CalcEngine.VisualizationData;
				if (visualizationData != null)
				{
					GrapeCity.CalcEngine.IValue value = visualizationData.Value;
					if (value.ValueType != (GrapeCity.CalcEngine.ValueType)15)
					{
						return;
					}
					data = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetObject(null, true) as StackedSparklineFunction.StackedSparklineData;
					if (data == null)
					{
						return;
					}
				}
				else
				{
					return;
				}
				values = data.Values;
				if (values == null)
				{
					return;
				}
				area = cellBounds;
				// Shrinks the area by 3 pixels on every side. A 100 by 20 cell at (0,0) leaves an
				// area of 94 by 14 at (3,3), which is the example used below.
				area.Inflate(-3, -3);
				if (area.Width <= 0 || area.Height <= 0)
				{
					return;
				}
				minimum = data.Minimum;
				maximum = data.Maximum;
				// A range of zero or less, meaning the minimum is at or above the maximum, draws
				// nothing. This check also guards the divisions by range below.
				range = maximum - minimum;
				if (range <= (double)0)
				{
					return;
				}
				width = area.Width;
				height = area.Height;
				left = area.X;
				top = area.Y;
				graphics = context.Graphics;
				// Keeps the caller's clip so it can be restored after drawing. Intersecting with
				// the cell bounds limits all drawing to this cell.
				clip = graphics.Clip;
				graphics.SetClip(cellBounds, System.Drawing.Drawing2D.CombineMode.Intersect);
				brushes = data.Brushes;
				brushCount = (brushes == null ? 0 : brushes.Length);
				labels = data.Labels;
				labelCount = (labels == null ? 0 : labels.Length);
				vertical = data.Vertical;
				highlight = data.HighlightPosition;
				// Values are 1-based segment numbers. NaN, negatives and anything above
				// int.MaxValue become -1, and fractions truncate, so 2.7 highlights the second
				// segment.
				highlightIndex = (double.IsNaN(highlight) || highlight < 0 || highlight > 2147483647 ? -1 : (int)highlight);
				if (!vertical)
				{
					// Horizontal bars start at the zero point. With a minimum of -2 and a range of
					// 10 across a width of 94, 2/10*94 = 18.8 rounds to 19, so the first segment
					// starts at x 22. A positive minimum makes the ratio negative, and Max clamps
					// it to the left edge.
					segmentLeft = left + System.Math.Max(0, (int)System.Math.Round(-minimum / range * width, System.MidpointRounding.AwayFromZero));
					segmentRight = 0;
					// Horizontal bars take the middle 70 percent of the height. For top 3 and
					// height 14, the top is round(5.1) = 5 and the bottom is round(17 - 2.1) = 15.
					segmentTop = (int)System.Math.Round(top + height * 0.15, System.MidpointRounding.AwayFromZero);
					segmentBottom = (int)System.Math.Round(area.Bottom - height * 0.15, System.MidpointRounding.AwayFromZero);
				}
				else
				{
					// Vertical bars take the middle 70 percent of the width. Their bottom starts
					// at the zero point, measured up from the area's bottom, mirroring the
					// horizontal case.
					segmentLeft = (int)System.Math.Round(left + width * 0.15, System.MidpointRounding.AwayFromZero);
					segmentRight = (int)System.Math.Round(area.Right - width * 0.15, System.MidpointRounding.AwayFromZero);
					segmentTop = 0;
					segmentBottom = area.Bottom - System.Math.Max(0, (int)System.Math.Round(-minimum / range * height, System.MidpointRounding.AwayFromZero));
				}
				total = (double)0;
				count = values.Length;
				for (int i = 0; i < count; i++)
				{
					double segment = values[i];
					// Only positive points add a segment, matching the total computed in
					// EvaluateCellValue. A zero or negative point is skipped without moving any
					// edge.
					if (segment > (double)0)
					{
						total = total + segment;
						if (!vertical)
						{
							// The far edge is the running total mapped onto the scale. With
							// minimum 0, range 8, width 94 and left 3, points 3 and 5 give edges
							// at 3 + round(35.25) = 38 and 3 + 94 = 97.
							segmentRight = left + (int)System.Math.Round((total - minimum) / range * width, System.MidpointRounding.AwayFromZero);
						}
						else
						{
							segmentTop = area.Bottom - (int)System.Math.Round((total - minimum) / range * height, System.MidpointRounding.AwayFromZero);
						}
						// Segments whose running total is still at or below a positive minimum are
						// not drawn. Their edge lies left of the area, and the clamp at the end of
						// the loop pulls the next start back to the edge. For example, with
						// minimum 4, range 4 and a first point of 3, the edge is 3 + round(-23.5)
						// = -21, which is clamped to 3.
						if (total > minimum)
						{
							System.Drawing.Color fillColor = System.Drawing.Color.Empty;
							System.Drawing.Rectangle segmentBounds = new System.Drawing.Rectangle(segmentLeft, segmentTop, segmentRight - segmentLeft, segmentBottom - segmentTop);
							// Zero-size rectangles are skipped with continue, which also skips the
							// edge update at the end of the loop body.
							if (segmentBounds.Width <= 0 || segmentBounds.Height <= 0)
							{
								continue;
							}
							// The highlighted segment is filled with a fixed color, ignoring both
							// the color range and the generated tints.
							if (i + 1 == highlightIndex)
							{
								fillColor = context.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(-3473408));
								fillBrush = new System.Drawing.SolidBrush(fillColor);
							}
							else
							{
								// A point beyond the brush array gets no brush here and falls
								// through to the generated tint below.
								if (i < brushCount)
								{
									GrapeCity.Drawing.SolidColorBrush solidColorBrush = brushes[i] as GrapeCity.Drawing.SolidColorBrush;
									if (solidColorBrush != null)
									{
										fillColor = context.ToGdiColor(solidColorBrush.Color);
										fillBrush = new System.Drawing.SolidBrush(fillColor);
									}
									else
									{
										// White stands in as the fill color for non-solid brushes.
										// It only feeds the automatic label color, while the fill
										// itself uses the converted brush.
										fillColor = System.Drawing.Color.White;
										fillBrush = context.ToGdiBrush(brushes[i], segmentBounds, null);
									}
								}
								else
								{
									fillBrush = null;
								}
								// Also reached when ToGdiBrush returns null for a non-solid brush,
								// in which case the tint replaces it.
								if (fillBrush == null)
								{
									GrapeCity.Core.SchemeColor schemeColor;
									if (data.Color.IsDefault())
									{
										schemeColor = GrapeCity.Core.SchemeColor.CreateArgbColor(StackedSparklineFunction.DefaultColor);
									}
									else
									{
										schemeColor = data.Color;
									}
									// Tint values fall across the stack from near 1 toward 0.5.
									// With four points they are 3.5/4 = 0.875, 0.75, 0.625 and 2/4
									// = 0.5. The count here includes non-positive points, even
									// though those draw no segment.
									double tint = ((double)count - (double)(i + 1) / 2) / (double)count;
									schemeColor.Apply(GrapeCity.Core.ColorTransform.Create((GrapeCity.Core.ColorTransformType)28, tint));
									fillColor = context.ToGdiColor(schemeColor);
									fillBrush = new System.Drawing.SolidBrush(fillColor);
								}
							}
							// Every path above creates a new brush, so it is disposed right after
							// the fill.
							graphics.FillRectangle(fillBrush, segmentBounds);
							fillBrush.Dispose();
							if (i < labelCount && !string.IsNullOrEmpty(labels[i]))
							{
								GrapeCity.Spreadsheet.Font font = style.Font;
								// TextSize is in pixels; the next line divides by 96 and
								// multiplies by 72 to get points, so the default 10 becomes 7.5.
								double textSize = (double.IsNaN(data.TextSize) ? StackedSparklineFunction.DefaultTextSize : data.TextSize);
								font.Size = textSize / 96d * 72d;
								System.Drawing.Font gdiFont = context.ToGdiFont(font, true);
								// The label color is chosen automatically against the segment's
								// fill color, or against white for a non-solid brush.
								System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(GrapeCity.Spreadsheet.Helpers.ColorHelper.GetAutoTextColor(fillColor.ToArgb()).ToArgb()));
								// Vertical labels combine the vertical and right-to-left direction
								// flags. Both alignments are centered, so the label sits in the
								// middle of its segment.
								System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat((data.TextVertical ? System.Drawing.StringFormatFlags.DirectionRightToLeft | System.Drawing.StringFormatFlags.DirectionVertical : (System.Drawing.StringFormatFlags)0));
								stringFormat.Alignment = System.Drawing.StringAlignment.Center;
								stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
								graphics.DrawString(labels[i], gdiFont, textBrush, segmentBounds, stringFormat);
								textBrush.Dispose();
								stringFormat.Dispose();
								gdiFont.Dispose();
							}
						}
						// The next segment starts where this one ended, clamped so it never begins
						// before the area's left edge, or below its bottom when vertical.
						if (!vertical)
						{
							segmentLeft = System.Math.Max(segmentRight, left);
						}
						else
						{
							segmentBottom = System.Math.Min(segmentTop, area.Bottom);
						}
					}
				}
				// Target lines are drawn after all segments, so they lie on top. Grayscale output
				// swaps each pen color for a fixed ARGB value.
				if (!double.IsNaN(data.RedLine))
				{
					System.Drawing.Color red = (context.IsGrayscale ? System.Drawing.Color.FromArgb(-11776948) : System.Drawing.Color.Red);
					System.Drawing.Pen pen = new System.Drawing.Pen(red);
					this.DrawTargetLine(area, data.RedLine, pen, minimum, range, width, height, left, graphics, vertical);
					pen.Dispose();
				}
				if (!double.IsNaN(data.GreenLine))
				{
					System.Drawing.Color green = (context.IsGrayscale ? System.Drawing.Color.FromArgb(-6974059) : System.Drawing.Color.Green);
					System.Drawing.Pen pen1 = new System.Drawing.Pen(green);
					this.DrawTargetLine(area, data.GreenLine, pen1, minimum, range, width, height, left, graphics, vertical);
					pen1.Dispose();
				}
				if (!double.IsNaN(data.BlueLine))
				{
					System.Drawing.Color blue = (context.IsGrayscale ? System.Drawing.Color.FromArgb(ExportTag) : System.Drawing.Color.Blue);
					System.Drawing.Pen pen2 = new System.Drawing.Pen(blue);
					this.DrawTargetLine(area, data.BlueLine, pen2, minimum, range, width, height, left, graphics, vertical);
					pen2.Dispose();
				}
				if (!double.IsNaN(data.YellowLine))
				{
					System.Drawing.Color yellow = (context.IsGrayscale ? System.Drawing.Color.FromArgb(-1907998) : System.Drawing.Color.Yellow);
					System.Drawing.Pen pen3 = new System.Drawing.Pen(yellow);
					this.DrawTargetLine(area, data.YellowLine, pen3, minimum, range, width, height, left, graphics, vertical);
					pen3.Dispose();
				}
				// Restores the clip saved before drawing. The early returns above all happen
				// before SetClip, so they need no restore.
				graphics.Clip = clip;
			}

			/// <summary>
			/// Maps a target value onto the area the same way the segments are mapped, but over
			/// width - 1 (or height - 1), so a value equal to the maximum lands on the last pixel.
			/// Only values above the top of the range are skipped.
			/// </summary>
			private void DrawTargetLine(System.Drawing.Rectangle area, double value, System.Drawing.Pen pen, double minimum, double range, int width, int height, int left, System.Drawing.Graphics graphics, bool vertical)
			{
				value = value - minimum;
				if (value > range)
				{
					return;
				}
				if (!vertical)
				{
					// For example, with left 3, width 94, minimum 0, range 8, value 4 and a
					// 1-pixel pen, 4/8*93 = 46.5 rounds to 47, giving x = 3 + 47 + 0.5 = 50.5. The
					// line spans the full padded height.
					float x = (float)(left + (int)System.Math.Round(value / range * (double)(width - 1), System.MidpointRounding.AwayFromZero) + pen.Width / 2f);
					graphics.DrawLine(pen, x, (float)area.Y, x, (float)(area.Bottom - 1));
					return;
				}
				// Vertical targets mirror this, counting up from the area's bottom and shifting up
				// by half the pen width.
				float y = (float)(area.Bottom - (int)System.Math.Round(value / range * (double)(height - 1), System.MidpointRounding.AwayFromZero)) - pen.Width / 2f;
				graphics.DrawLine(pen, (float)area.X, y, (float)(area.Right - 1), y);
			}
		}
	}
}
