/*
 * Builds a fresh model of one preset shape outline, drawn in a fixed 21600 by 21600 grid. The
 * model has four parts that refer to one another by name. Scaling formulas turn grid values into
 * sizes based on the shape's width w and height h. Four named points are built from those formula
 * names and edge names, a text rectangle is given by four formula names, and one path holds a move
 * plus twenty-three straight lines. Each formula reuses a coordinate of a path vertex, so the
 * named points and the text box stay on the outline at any size.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Takes no input and keeps no state, so every call returns a new, independent model that
        /// callers may change without affecting later calls. Every value here is a formula, a name
        /// or a number held as text, and nothing is checked while building.
        /// </summary>
        private OOModels.ChartModel BuildGeometry5()
        {
            // The whole tree is built in one initializer expression, and each collection is filled
            // in the order listed. Order matters for the path segments below. The TitleText
            // section uses x5, y3, x21 and y9 in Family, Size, Color, Style order. Read as left,
            // top, right and bottom, that spans 4627 to 16702 across and 6320 to 13937 down in
            // grid units.
            OOModels.ChartModel shapeParams = new()
            {
                SecondaryItems = new()
                {
                    Items = new()
                    {
                        new()
                        {
                            Name = "x5",
                            Value = "*/ w 4627 21600",
                        },
                        new()
                        {
                            Name = "x12",
                            Value = "*/ w 8485 21600",
                        },
                        new()
                        {
                            Name = "x21",
                            Value = "*/ w 16702 21600",
                        },
                        new()
                        {
                            Name = "x24",
                            Value = "*/ w 14522 21600",
                        },
                        new()
                        {
                            Name = "y3",
                            Value = "*/ h 6320 21600",
                        },
                        new()
                        {
                            Name = "y6",
                            Value = "*/ h 8615 21600",
                        },
                        new()
                        {
                            Name = "y9",
                            Value = "*/ h 13937 21600",
                        },
                        new()
                        {
                            Name = "y18",
                            Value = "*/ h 13290 21600",
                        },
                    },
                },
                LegendDetails = new()
                {
                    LinkedStyles = new()
                    {
                        new()
                        {
                            // Each of the four named points holds a horizontal value in Address
                            // and a vertical value in DisplayText, given as formula names or as l,
                            // t, r and b, which in DrawingML name the shape's left, top, right and
                            // bottom edges. They land on the four vertices that touch the grid's
                            // edges. (x24, t) is the top vertex (14522, 0), (l, y6) the left
                            // vertex (0, 8615), (x12, b) the bottom vertex (8485, 21600) and (r,
                            // y18) the right vertex (21600, 13290).
                            Name = "3cd4",
                            Link = new()
                            {
                                Address = "x24",
                                DisplayText = "t",
                            },
                        },
                        new()
                        {
                            Name = "cd2",
                            Link = new()
                            {
                                Address = "l",
                                DisplayText = "y6",
                            },
                        },
                        new()
                        {
                            Name = "cd4",
                            Link = new()
                            {
                                Address = "x12",
                                DisplayText = "b",
                            },
                        },
                        new()
                        {
                            Name = "0",
                            Link = new()
                            {
                                Address = "r",
                                DisplayText = "y18",
                            },
                        },
                    },
                },
                TitleText = new()
                {
                    Family = "x5",
                    Size = "y3",
                    Color = "x21",
                    Style = "y9",
                },
                Entries = new()
                {
                    new()
                    {
                        // Sets the path grid to 21600 by 21600, matching the divisor in every
                        // formula above, so a vertex value v maps to v * w / 21600 across. For
                        // example, the start point's 10800 lands at 100 on a 200-wide shape. Every
                        // vertex value below lies between 0 and 21600.
                        Offset = 21600,
                        Length = 21600,
                        Items = new()
                        {
                            new OOModels.DataSeries2()
                            {
                                // The first segment moves to the start point (10800, 5800),
                                // halfway across the grid, without drawing. Each later segment
                                // draws a line from the previous point to its own single point, so
                                // reordering the list changes the outline.
                                Range = OOModels.PathSegmentType.PathMove,
                                Values =
                                {
                                    new()
                                    {
                                        // Address holds x and DisplayText holds y, as decimal text
                                        // rather than formula names. These are fixed grid values
                                        // that scale only through the path grid.
                                        Address = "10800",
                                        DisplayText = "5800",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // The first line goes up to (14522, 0), the only vertex on
                                        // the top edge and the one the top named point reaches
                                        // through x24.
                                        Address = "14522",
                                        DisplayText = "0",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "14155",
                                        DisplayText = "5325",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "18380",
                                        DisplayText = "4457",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (16702, 7315) supplies x21, the right edge of the text
                                        // rectangle.
                                        Address = "16702",
                                        DisplayText = "7315",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "21097",
                                        DisplayText = "8137",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "17607",
                                        DisplayText = "10475",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (21600, 13290) is the only vertex on the right edge; y18
                                        // copies its height for the right-hand named point.
                                        Address = "21600",
                                        DisplayText = "13290",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "16837",
                                        DisplayText = "12942",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "18145",
                                        DisplayText = "18095",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "14020",
                                        DisplayText = "14457",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "13247",
                                        DisplayText = "19737",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "10532",
                                        DisplayText = "14935",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (8485, 21600) is the only vertex on the bottom edge,
                                        // matched by x12 and the bottom named point.
                                        Address = "8485",
                                        DisplayText = "21600",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "7715",
                                        DisplayText = "15627",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "4762",
                                        DisplayText = "17617",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (5667, 13937) supplies y9, the lower edge of the text
                                        // rectangle.
                                        Address = "5667",
                                        DisplayText = "13937",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "135",
                                        DisplayText = "14587",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "3722",
                                        DisplayText = "11775",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (0, 8615) is the only vertex on the left edge, matched
                                        // by y6 and the left named point.
                                        Address = "0",
                                        DisplayText = "8615",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (4627, 7617) supplies x5, the left edge of the text
                                        // rectangle.
                                        Address = "4627",
                                        DisplayText = "7617",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        Address = "370",
                                        DisplayText = "2295",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // (7312, 6320) supplies y3, the top edge of the text
                                        // rectangle.
                                        Address = "7312",
                                        DisplayText = "6320",
                                    },
                                },
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values =
                                {
                                    new()
                                    {
                                        // This is the last of the twenty-three line segments,
                                        // giving twenty-four points counting the start. The
                                        // OptionalExtension that follows is the only item in the
                                        // list that is not a DataSeries2, and it carries no point.
                                        Address = "8352",
                                        DisplayText = "2295",
                                    },
                                },
                            },
                            new OOModels.OptionalExtension()
                        },
                    },
                },
            };

            // Returns the newly built model. Nothing else keeps a reference to it, so the caller
            // alone holds it.
            return shapeParams;
        }
    }
}
