namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// Stored as ulong because the flags run past bit 31: StdDevSubtotal is 0x100000000 (bit 32)
    /// and Ignore is 0x20000000000 (bit 41). Narrowing to uint in an unchecked context keeps only
    /// DataField through CountSubtotal and drops the rest. Narrowing to int also turns
    /// CountSubtotal (0x80000000) negative. The subtotal bits, from DefaultSubtotal (bit 24) to
    /// VarPSubtotal (bit 35), may be set together.
    /// </summary>
    [Flags]
    enum PivotFieldOptions : ulong
    {

        /// <summary>
        /// 此字段是数据字段
        /// </summary>
        DataField = 0x0001,

        /// <summary>
        /// 是否显示下拉
        /// </summary>
        ShowDropDowns = 0x0002,

        /// <summary>
        /// 隐藏层次级别
        /// </summary>
        HiddenLevel = 0x0004,

        /// <summary>
        /// 紧凑模式
        /// </summary>
        Compact = 0x0008,

        /// <summary>
        /// 全部下钻
        /// </summary>
        AllDrilled = 0x0010,

        /// <summary>
        /// 大纲
        /// </summary>
        Outline = 0x0020,

        /// <summary>
        /// 小计在顶部显示
        /// </summary>
        SubtotalTop = 0x0040,

        /// <summary>
        /// 允许拖入行
        /// </summary>
        DragToRow = 0x0080,

        /// <summary>
        /// 允许拖入列
        /// </summary>
        DragToCol = 0x0100,

        /// <summary>
        /// 支持多项选择
        /// </summary>
        MultipleItemSelectionAllowed = 0x0200,

        /// <summary>
        /// 允许拖入页
        /// </summary>
        DragToPage = 0x0400,

        /// <summary>
        /// 允许拖入数据区
        /// </summary>
        DragToData = 0x0800,

        /// <summary>
        /// 允许拖入断开区
        /// </summary>
        DragOff = 0x1000,

        /// <summary>
        /// 一次显示所有项
        /// </summary>
        ShowAll = 0x2000,

        /// <summary>
        /// 插入空白行
        /// </summary>
        InsertBlankRow = 0x4000,

        /// <summary>
        /// 是否有服务器端数据
        /// </summary>
        ServerField = 0x8000,

        /// <summary>
        /// 分页符插入行
        /// </summary>
        InsertPageBreak = 0x00010000,

        /// <summary>
        /// 自动筛选
        /// </summary>
        AutoShow = 0x00020000,

        /// <summary>
        /// 顶部自动显示
        /// </summary>
        TopAutoShow = 0x00040000,
        /// <summary>
        /// 隐藏新项
        /// </summary>
        HideNewItems = 0x00080000,

        /// <summary>
        /// 支持测量筛选器
        /// </summary>
        MeasureFilter = 0x00100000,

        /// <summary>
        /// 在筛选中包括新项
        /// </summary>
        IncludeNewItemsInFilter = 0x00200000,

        /// <summary>
        /// 工作表排序
        /// </summary>
        DataSourceSort = 0x00400000,

        /// <summary>
        /// 默认不自动排序
        /// </summary>
        NonAutoSortDefault = 0x00800000,

        /// <summary>
        /// 默认小计
        /// </summary>
        DefaultSubtotal = 0x01000000,

        /// <summary>
        /// 显示总和小计
        /// </summary>
        SumSubtotal = 0x02000000,

        /// <summary>
        /// 是否显示 CountA 小计
        /// </summary>
        CountASubtotal = 0x04000000,

        /// <summary>
        /// 是否显示 Average 小计
        /// </summary>
        AvgSubtotal = 0x08000000,

        /// <summary>
        /// 是否显示 Max 小计
        /// </summary>
        MaxSubtotal = 0x10000000,

        /// <summary>
        /// 是否显示 Min 小计
        /// </summary>
        MinSubtotal = 0x20000000,

        /// <summary>
        /// 是否显示 Product 小计
        /// </summary>
        ProductSubtotal = 0x40000000,

        /// <summary>
        /// 是否显示 Count 小计
        /// </summary>
        CountSubtotal = 0x80000000,

        /// <summary>
        /// 是否显示 StdDev 小计
        /// </summary>
        StdDevSubtotal = 0x100000000,

        /// <summary>
        /// 是否显示 StdDevP 小计
        /// </summary>
        StdDevPSubtotal = 0x0200000000,

        /// <summary>
        /// 是否显示 Var 小计
        /// </summary>
        VarSubtotal = 0x0400000000,

        /// <summary>
        /// 是否显示 VarP 小计
        /// </summary>
        VarPSubtotal = 0x0800000000,

        /// <summary>
        /// 显示数据属性单元格
        /// </summary>
        ShowPropCell = 0x1000000000,

        /// <summary>
        /// 显示维度属性备注
        /// </summary>
        ShowPropTip = 0x2000000000,

        /// <summary>
        /// 显示维度属性标题
        /// </summary>
        ShowPropAsCaption = 0x4000000000,

        /// <summary>
        /// 默认属性显示状态
        /// </summary>
        DefaultAttributeDrillState = 0x8000000000,

        /// <summary>
        /// 向下填充标签
        /// </summary>
        FillDownLabels = 0x10000000000,

        /// <summary>
        /// 不应用布局双字段
        /// </summary>
        Ignore = 0x20000000000,

    }

}
