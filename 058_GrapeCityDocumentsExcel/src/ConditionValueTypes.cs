using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定色阶范围和数据条中的最低值和最高值。</summary>
	public enum ConditionValueTypes
	{
		/// <summary>
		/// 指定没有阈值。
		/// </summary>
		None = 0,
		/// <summary>
		/// 指定一个数字阈值。 如果数值数据类型为 Variant，应用程序将自动转换一个字符串，表示一个数字（例如“5”）或百分比（“60%”）。
		/// </summary>
		Number = 1,
		/// <summary>
		/// 指定最小值。设置时，
		/// </summary>
		/// <value>设置 <see cref="P:GrapeCity.Documents.Excel.IConditionValue.Value" /> 是不必要的，因为 Microsoft Excel 在优先级选择中，最低值取决于颜色的颜色渐变图表<see cref="P:GrapeCity.Documents.Excel.IConditionValue.Value" /> 属性将被忽略。</value>
		LowestValue = 2,
		/// <summary>
		/// 指定最大值。设置时，
		/// </summary>
		/// <value>设置 <see cref="P:GrapeCity.Documents.Excel.IConditionValue.Value" /> 是不必要的，因为 Microsoft Excel 在优先级选择中，最高值取决于颜色的颜色渐变图表<see cref="P:GrapeCity.Documents.Excel.IConditionValue.Value" /> 属性将被忽略。</value>
		HighestValue = 3,
		/// <summary>
		/// 指定一个百分比阈值。允许浮点值。 如果数值数据类型为 Variant，应用程序将自动转换一个字符串，表示一个数字（例如“5”）或百分比（“60%”）。
		/// </summary>
		Percent = 4,
		/// <summary>
		/// 指定一个公式阈值。
		/// </summary>
		Formula = 5,
		/// <summary>
		/// 指定一个百分位阈值。
		/// </summary>
		Percentile = 6,
		/// <summary>
		/// 自动最小值
		/// </summary>
		AutomaticMin = 7,
		/// <summary>
		/// 自动最大值
		/// </summary>
		AutomaticMax = 8
	}
}
