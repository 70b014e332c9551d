/*
 * Data carriers used while a chart is analyzed and rendered. They hold analysis results for
 * encodings and category dimensions, trellis structure, color context, coordinates, ranges,
 * rectangles and shared render flags. All are public auto-properties with no logic, so unset lists
 * stay null and numbers stay zero.
 */
using DataVisualization.core;
using DataVisualization.models;
using System.Collections.Generic;

namespace DataVisualization
{
    class tDateRange
    {
        /// <summary>
        /// Uses the project's core DateTime type, named in full so it is not System.DateTime.
        /// </summary>
        public DataVisualization.core.DateTime upper { get; set; }
        public DataVisualization.core.DateTime lower { get; set; }
    }

    /// <summary>
    /// 记录指定的一组数据中数据项在数据变量Viz.property.Scheme.fields中的索引
    /// </summary>
    class tColorContext
    {
        public List<_FieldDefinition> fields { get; set; }
        /// <summary>
        /// Stored as a double even though it indexes fields, so callers must convert it before
        /// using it as a list index.
        /// </summary>
        public double currentColorFieldIndex { get; set; }
    }

    /// <summary>
    /// tint的统一接口类型,包含两个参数
    /// </summary>
    class tTint
    {
        public double cur { get; set; }
        public double len { get; set; }
    }


    /// <summary>
    /// 编码通道解析结果
    /// </summary>
    class tEncodingsAnalysisResult
    {
        /// <summary>
        /// Color, shape and size each get at most one legend definition, while value, detail, text
        /// and tooltip can each have several.
        /// </summary>
        public DataVisualization.models._CategoriedDimensionDefinition categoryDefinition { get; set; }
        public List<IValueDefinition> valueDefinitions { get; set; }
        public List<_DetailDefinition> detailDefinitions { get; set; }
        public _LegendDefinition colorDefinition { get; set; }
        public _LegendDefinition shapeDefinition { get; set; }
        public _LegendDefinition sizeDefinition { get; set; }
        public List<_ContentDefinition> textDefinitions { get; set; }
        public List<_ContentDefinition> tooltipDefinitions { get; set; }
    }








    class tGeographicCoordinates
    {
        public double longitude { get; set; }
        public double latitude { get; set; }
    }




    /// <summary>
    /// 分类轴的结果
    /// </summary>
    class tCategoriedDimensionDefinitionAnalysisResult
    {
        public List<_CategoriedDimensionGroup> groups { get; set; }
        public List<_Dimension> dimensions { get; set; }
    }

    class tTrellisGroups
    {
        public List<_TrellisGroup> groups { get; set; }
        public List<_TrellisNode> nodes { get; set; }

    }

    class tColorStop
    {
        public string color { get; set; }
        public double stop { get; set; }
    }


    /// <summary>
    /// Edge form of a rectangle; tRectangle below holds origin and size instead, so left 10 and
    /// right 50 correspond to width 40. Nothing here converts between the two forms.
    /// </summary>
    class tRect
    {
        public double left { get; set; }
        public double top { get; set; }
        public double right { get; set; }
        public double bottom { get; set; }
    }

    class tRectangle
    {
        public double left { get; set; }
        public double top { get; set; }
        public double width { get; set; }
        public double height { get; set; }
    }


    /// <summary>
    /// 编码渲染时的通用参数
    /// </summary>
    class tRenderConext
    {
        /// <summary>
        /// 是否拥有任何选中项
        /// </summary>
        public bool hasSelectionInPlotArea { get; set; }

        /// <summary>
        /// 出于左右滚动条内容视图的ZIndex
        /// </summary>
        public double scrollableViewZIndex { get; set; }

    }
}
