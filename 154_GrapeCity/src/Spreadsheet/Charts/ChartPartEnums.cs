namespace GrapeCity.Spreadsheet.Charts
{
    // The chart enums that Extensions.cs reads from the chart part; members in the order of their file values.
    /// <summary>A sunburst/treemap parent label layout (cx:parentLabelLayout): none, banner, overlapping.</summary>
    public enum ParentLabelLayout
    {
        None,
        Banner,
        Overlapping,
    }

    /// <summary>A region map label layout (cx:regionLabelLayout): none, bestFitOnly, showAll.</summary>
    public enum RegionLabelLayout
    {
        None,
        BestFitOnly,
        ShowAll,
    }

    /// <summary>The second plot of a pie-of-pie chart (c:ofPieType): pie or bar.</summary>
    public enum OfPieType
    {
        Pie,
        Bar,
    }

    /// <summary>How a pie-of-pie chart splits its points (c:splitType): auto position, custom, percent, value.</summary>
    public enum SplitType
    {
        Position,
        Custom,
        Percentage,
        Value,
    }

    /// <summary>An axis direction (c:orientation): maxMin (reversed) or minMax.</summary>
    public enum Orientation
    {
        MaxMin,
        MinMax,
    }

    /// <summary>Category label alignment (c:lblAlgn): ctr, l, r.</summary>
    public enum LabelAlignment
    {
        Center,
        Left,
        Right,
    }

    /// <summary>What a bubble size shows (c:sizeRepresents): area or width.</summary>
    public enum SizeRepresents
    {
        Area,
        Width,
    }

    /// <summary>How a picture fill repeats in a chart element (c:pictureFormat): stretch, stack, stackScale.</summary>
    public enum PictureFormat
    {
        Stretch,
        Stack,
        StackScale,
    }
}
