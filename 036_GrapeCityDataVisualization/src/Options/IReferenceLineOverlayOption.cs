namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    /// <summary>
    /// referenceLine overlay option interface
    /// </summary>
    public interface IReferenceLineOverlayOption
        : IOverlayOption, IOption
    {
        /// <summary>
        /// The axis type.
        /// </summary>
        AxisType axis { get; set; }

        /// <summary>
        /// The style of the referenceLine.
        /// </summary>
        IStyleOption style { get; set; }

        /// <summary>
        /// Optional aggregate for the line value.
        /// </summary>
        ReferenceLineAggregate? aggregate { get; set; }

        //该属性和field属性都未提供时默认显示原始数据中第一个数据
        object value { get; set; }
        /// <summary>
        /// Label and legend text for the reference line.
        /// </summary>
        IOverlayLabelOption label { get; set; }
        string legendText { get; set; }

        //备用轴是否可用;如进行维度缩倍且备用轴尺寸足够，默认启用;如备用轴被禁用，备用轴相关的参考线显示在实际尺寸处(退化为DetailLevel.Point)
        DetailLevel detailLevel { get; set; }
        
        //用于计算参考线的数据源名称
        List<string> field { get; set; }

        //指定详情数据的值;尺寸数据为分类数据，该属性值仅包含分类数据的值
        List<DataValueType> detailKey { get; set; }

        /// <summary>
        /// Arguments used with percentile calculations.
        /// </summary>
        IReferenceLineOverlayArgumentsOption arguments { get; set; }
    }
}
