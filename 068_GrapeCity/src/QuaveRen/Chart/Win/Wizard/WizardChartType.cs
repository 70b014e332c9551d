/*
 * Fifty chart type choices, implicitly numbered 0 to 49 in declaration order, so inserting or
 * reordering a member renumbers every member after it.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Wizard {
    internal enum WizardChartType {
        Bar,
        BarFlat,
        HorizontalBar2D,
        HorizontalBar3D,
        ClusteredBar,
        StackedBar,
        StackedBar100,
        StackedBarFlat,
        StackedBar100Flat,
        BarCylinder,
        BarPyramid,
        /// <summary>
        /// The area family starts at 11, after the eleven bar types.
        /// </summary>
        Area,
        AreaFlat,
        StackedArea,
        StackedArea100,
        StackedAreaFlat,
        StackedArea100Flat,
        Line,
        LineFlat,
        LineXY,
        Bezier,
        BezierXY,
        BezierFlat,
        BezierFlatXY,
        Bubble,
        BubbleXY,
        Scatter,
        PlotXY,
        Doughnut,
        DoughnutFlat,
        Pie,
        Ring,
        Pyramid,
        PyramidFlat,
        Funnel,
        FunnelFlat,
        /// <summary>
        /// CandleStick is 36, and the HiLo variants take 37 to 40.
        /// </summary>
        CandleStick,
        HiLo,
        HiLoOpenClose,
        HiLoOpen,
        HiLoClose,
        Gantt,
        GanttFlat,
        Renko,
        RenkoFlat,
        Kagi,
        KagiFlat,
        ThreeLineBreak,
        ThreeLineBreakFlat,
        /// <summary>
        /// Final member, value 49; a type appended after it would take 50.
        /// </summary>
        PointAndFigure
    }
}
