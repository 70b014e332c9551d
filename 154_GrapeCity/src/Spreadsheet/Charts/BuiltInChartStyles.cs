namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the chart style.
    /// </summary>
    public enum BuiltInChartStyles
    {
        /// <summary>
        /// Specifies the unspecified style.
        /// </summary>
        Unspecified = -1,
        /// <summary>
        /// Specifies the style of area 1.
        /// </summary>
        Area = 276,
        /// <summary>
        /// Specifies the style of area 2.
        /// </summary>
        Area2 = 277,
        /// <summary>
        /// Specifies the style of area 3.
        /// </summary>
        Area3 = 278,
        /// <summary>
        /// Specifies the style of area 4.
        /// </summary>
        Area4 = 279,
        /// <summary>
        /// Specifies the style of area 5.
        /// </summary>
        Area5 = 280,
        /// <summary>
        /// Specifies the style of area 6.
        /// </summary>
        Area6 = 281,
        /// <summary>
        /// Specifies the style of area 7.
        /// </summary>
        Area7 = 282,
        /// <summary>
        /// Specifies the style of area 8.
        /// </summary>
        Area8 = 283,
        /// <summary>
        /// Specifies the style of area 9.
        /// </summary>
        Area9 = 284,
        /// <summary>
        /// Specifies the style of area single series 1.
        /// </summary>
        AreaSingleSeries1 = 285,
        /// <summary>
        /// Specifies the style of area 10.
        /// </summary>
        Area10 = 346,
        /// <summary>
        /// Specifies the style of area 3D 1.
        /// </summary>
        Area3D = 312,
        /// <summary>
        /// Specifies the style of area 3D 2.
        /// </summary>
        Area3D2 = 313,
        /// <summary>
        /// Specifies the style of area 3D 3.
        /// </summary>
        Area3D3 = 315,
        /// <summary>
        /// Specifies the style of area 3D single series 1.
        /// </summary>
        Area3DSingleSeries1 = 316,
        /// <summary>
        /// Specifies the style of area 3D 5.
        /// </summary>
        Area3D5 = 350,
        /// <summary>
        /// Specifies the style of line 1.
        /// </summary>
        Line = 227,
        /// <summary>
        /// Specifies the style of line 2.
        /// </summary>
        Line2 = 228,
        /// <summary>
        /// Specifies the style of line 3.
        /// </summary>
        Line3 = 230,
        /// <summary>
        /// Specifies the style of line 4.
        /// </summary>
        Line4 = 231,
        /// <summary>
        /// Specifies the style of line 5.
        /// </summary>
        Line5 = 232,
        /// <summary>
        /// Specifies the style of line 6.
        /// </summary>
        Line6 = 233,
        /// <summary>
        /// Specifies the style of line 7.
        /// </summary>
        Line7 = 234,
        /// <summary>
        /// Specifies the style of line 8.
        /// </summary>
        Line8 = 235,
        /// <summary>
        /// Specifies the style of line 9.
        /// </summary>
        Line9 = 236,
        /// <summary>
        /// Specifies the style of line 10.
        /// </summary>
        Line10 = 237,
        /// <summary>
        /// Specifies the style of line 11.
        /// </summary>
        Line11 = 239,
        /// <summary>
        /// Specifies the style of line 12.
        /// </summary>
        Line12 = 332,
        /// <summary>
        /// Specifies the style of line 13.
        /// </summary>
        Line13 = 342,
        /// <summary>
        /// Specifies the style of line single series 1.
        /// </summary>
        LineSingleSeries1 = 229,
        /// <summary>
        /// Specifies the style of line single series 2.
        /// </summary>
        LineSingleSeries2 = 238,
        /// <summary>
        /// Specifies the style of line 3D 1.
        /// </summary>
        Line3D = 307,
        /// <summary>
        /// Specifies the style of line 3D 2.
        /// </summary>
        Line3D2 = 308,
        /// <summary>
        /// Specifies the style of line 3D 3.
        /// </summary>
        Line3D3 = 309,
        /// <summary>
        /// Specifies the style of line 3D 4.
        /// </summary>
        Line3D4 = 311,
        /// <summary>
        /// Specifies the style of pie 1.
        /// </summary>
        Pie = 251,
        /// <summary>
        /// Specifies the style of pie 2.
        /// </summary>
        Pie2 = 252,
        /// <summary>
        /// Specifies the style of pie 3.
        /// </summary>
        Pie3 = 253,
        /// <summary>
        /// Specifies the style of pie 4.
        /// </summary>
        Pie4 = 254,
        /// <summary>
        /// Specifies the style of pie 5.
        /// </summary>
        Pie5 = 255,
        /// <summary>
        /// Specifies the style of pie 6.
        /// </summary>
        Pie6 = 256,
        /// <summary>
        /// Specifies the style of pie 7.
        /// </summary>
        Pie7 = 257,
        /// <summary>
        /// Specifies the style of pie 8.
        /// </summary>
        Pie8 = 258,
        /// <summary>
        /// Specifies the style of pie 9.
        /// </summary>
        Pie9 = 259,
        /// <summary>
        /// Specifies the style of pie 10.
        /// </summary>
        Pie10 = 260,
        /// <summary>
        /// Specifies the style of pie 11.
        /// </summary>
        Pie11 = 261,
        /// <summary>
        /// Specifies the style of pie 12.
        /// </summary>
        Pie12 = 262,
        /// <summary>
        /// Specifies the style of pie 13.
        /// </summary>
        Pie13 = 263,
        /// <summary>
        /// Specifies the style of pie 14.
        /// </summary>
        Pie14 = 264,
        /// <summary>
        /// Specifies the style of pie 15.
        /// </summary>
        Pie15 = 265,
        /// <summary>
        /// Specifies the style of pie 16.
        /// </summary>
        Pie16 = 266,
        /// <summary>
        /// Specifies the style of pie 17.
        /// </summary>
        Pie17 = 267,
        /// <summary>
        /// Specifies the style of pie 18.
        /// </summary>
        Pie18 = 268,
        /// <summary>
        /// Specifies the style of pie 19.
        /// </summary>
        Pie19 = 344,
        /// <summary>
        /// Specifies the style of pie 20.
        /// </summary>
        Pie20 = 345,
        /// <summary>
        /// Specifies the style of pie of pie 1.
        /// </summary>
        PieOfPie = 333,
        /// <summary>
        /// Specifies the style of pie of pie 2.
        /// </summary>
        PieOfPie2 = 334,
        /// <summary>
        /// Specifies the style of pie of pie 3.
        /// </summary>
        PieOfPie3 = 335,
        /// <summary>
        /// Specifies the style of pie of pie 4.
        /// </summary>
        PieOfPie4 = 336,
        /// <summary>
        /// Specifies the style of pie of pie 5.
        /// </summary>
        PieOfPie5 = 337,
        /// <summary>
        /// Specifies the style of pie of pie 6.
        /// </summary>
        PieOfPie6 = 338,
        /// <summary>
        /// Specifies the style of radar 1.
        /// </summary>
        Radar = 317,
        /// <summary>
        /// Specifies the style of radar 2.
        /// </summary>
        Radar2 = 318,
        /// <summary>
        /// Specifies the style of radar 3.
        /// </summary>
        Radar3 = 319,
        /// <summary>
        /// Specifies the style of radar 4.
        /// </summary>
        Radar4 = 320,
        /// <summary>
        /// Specifies the style of radar 5.
        /// </summary>
        Radar5 = 321,
        /// <summary>
        /// Specifies the style of radar 6.
        /// </summary>
        Radar6 = 351,
        /// <summary>
        /// Specifies the style of stock 1.
        /// </summary>
        Stock = 322,
        /// <summary>
        /// Specifies the style of stock 2.
        /// </summary>
        Stock2 = 323,
        /// <summary>
        /// Specifies the style of stock 3.
        /// </summary>
        Stock3 = 324,
        /// <summary>
        /// Specifies the style of stock 4.
        /// </summary>
        Stock4 = 325,
        /// <summary>
        /// Specifies the style of stock 5.
        /// </summary>
        Stock5 = 326,
        /// <summary>
        /// Specifies the style of stock 6.
        /// </summary>
        Stock6 = 327,
        /// <summary>
        /// Specifies the style of stock 7.
        /// </summary>
        Stock7 = 328,
        /// <summary>
        /// Specifies the style of stock 8.
        /// </summary>
        Stock8 = 329,
        /// <summary>
        /// Specifies the style of stock 9.
        /// </summary>
        Stock9 = 330,
        /// <summary>
        /// Specifies the style of stock 10.
        /// </summary>
        Stock10 = 331,
        /// <summary>
        /// Specifies the style of stock 11.
        /// </summary>
        Stock11 = 352,
        /// <summary>
        /// Specifies the style of XY scatter 1.
        /// </summary>
        XYScatter = 240,
        /// <summary>
        /// Specifies the style of XY scatter 2.
        /// </summary>
        XYScatter2 = 241,
        /// <summary>
        /// Specifies the style of XY scatter 3.
        /// </summary>
        XYScatter3 = 242,
        /// <summary>
        /// Specifies the style of XY scatter 4.
        /// </summary>
        XYScatter4 = 243,
        /// <summary>
        /// Specifies the style of XY scatter 5.
        /// </summary>
        XYScatter5 = 244,
        /// <summary>
        /// Specifies the style of XY scatter 6.
        /// </summary>
        XYScatter6 = 245,
        /// <summary>
        /// Specifies the style of XY scatter 7.
        /// </summary>
        XYScatter7 = 246,
        /// <summary>
        /// Specifies the style of XY scatter 8.
        /// </summary>
        XYScatter8 = 248,
        /// <summary>
        /// Specifies the style of XY scatter 9.
        /// </summary>
        XYScatter9 = 249,
        /// <summary>
        /// Specifies the style of XY scatter 10.
        /// </summary>
        XYScatter10 = 250,
        /// <summary>
        /// Specifies the style of XY scatter 11.
        /// </summary>
        XYScatter11 = 343,
        /// <summary>
        /// Specifies the style of XY scatter single series 1.
        /// </summary>
        XYScatterSingleSeries1 = 247,
        /// <summary>
        /// Specifies the style of bubble 1.
        /// </summary>
        Bubble = 269,
        /// <summary>
        /// Specifies the style of bubble 2.
        /// </summary>
        Bubble2 = 270,
        /// <summary>
        /// Specifies the style of bubble 3.
        /// </summary>
        Bubble3 = 271,
        /// <summary>
        /// Specifies the style of bubble 4.
        /// </summary>
        Bubble4 = 272,
        /// <summary>
        /// Specifies the style of bubble 5.
        /// </summary>
        Bubble5 = 273,
        /// <summary>
        /// Specifies the style of bubble 6.
        /// </summary>
        Bubble6 = 274,
        /// <summary>
        /// Specifies the style of bubble single series 1.
        /// </summary>
        BubbleSingleSeries1 = 275,
        /// <summary>
        /// Specifies the style of funnel 1.
        /// </summary>
        Funnel = 419,
        /// <summary>
        /// Specifies the style of funnel 2.
        /// </summary>
        Funnel2 = 423,
        /// <summary>
        /// Specifies the style of funnel 3.
        /// </summary>
        Funnel3 = 424,
        /// <summary>
        /// Specifies the style of funnel 4.
        /// </summary>
        Funnel4 = 425,
        /// <summary>
        /// Specifies the style of funnel 5.
        /// </summary>
        Funnel5 = 426,
        /// <summary>
        /// Specifies the style of funnel 6.
        /// </summary>
        Funnel6 = 427,
        /// <summary>
        /// Specifies the style of funnel 7.
        /// </summary>
        Funnel7 = 428,
        /// <summary>
        /// Specifies the style of funnel 8.
        /// </summary>
        Funnel8 = 429,
        /// <summary>
        /// Specifies the style of funnel 9.
        /// </summary>
        Funnel9 = 430,
        /// <summary>
        /// Specifies the style of histogram 1.
        /// </summary>
        Histogram = 366,
        /// <summary>
        /// Specifies the style of histogram 2.
        /// </summary>
        Histogram2 = 367,
        /// <summary>
        /// Specifies the style of histogram 3.
        /// </summary>
        Histogram3 = 368,
        /// <summary>
        /// Specifies the style of histogram 4.
        /// </summary>
        Histogram4 = 369,
        /// <summary>
        /// Specifies the style of histogram 5.
        /// </summary>
        Histogram5 = 370,
        /// <summary>
        /// Specifies the style of histogram 6.
        /// </summary>
        Histogram6 = 371,
        /// <summary>
        /// Specifies the style of sunburst 1.
        /// </summary>
        Sunburst = 381,
        /// <summary>
        /// Specifies the style of sunburst 2.
        /// </summary>
        Sunburst2 = 382,
        /// <summary>
        /// Specifies the style of sunburst 3.
        /// </summary>
        Sunburst3 = 383,
        /// <summary>
        /// Specifies the style of sunburst 4.
        /// </summary>
        Sunburst4 = 384,
        /// <summary>
        /// Specifies the style of sunburst 5.
        /// </summary>
        Sunburst5 = 385,
        /// <summary>
        /// Specifies the style of sunburst 6.
        /// </summary>
        Sunburst6 = 386,
        /// <summary>
        /// Specifies the style of sunburst 7.
        /// </summary>
        Sunburst7 = 387,
        /// <summary>
        /// Specifies the style of sunburst 8.
        /// </summary>
        Sunburst8 = 388,
        /// <summary>
        /// Specifies the style of treemap 1.
        /// </summary>
        Treemap = 410,
        /// <summary>
        /// Specifies the style of treemap 2.
        /// </summary>
        Treemap2 = 411,
        /// <summary>
        /// Specifies the style of treemap 3.
        /// </summary>
        Treemap3 = 412,
        /// <summary>
        /// Specifies the style of treemap 4.
        /// </summary>
        Treemap4 = 413,
        /// <summary>
        /// Specifies the style of treemap 5.
        /// </summary>
        Treemap5 = 414,
        /// <summary>
        /// Specifies the style of treemap 6.
        /// </summary>
        Treemap6 = 415,
        /// <summary>
        /// Specifies the style of treemap 7.
        /// </summary>
        Treemap7 = 416,
        /// <summary>
        /// Specifies the style of treemap 8.
        /// </summary>
        Treemap8 = 417,
        /// <summary>
        /// Specifies the style of treemap 9.
        /// </summary>
        Treemap9 = 418,
        /// <summary>
        /// Specifies the style of waterfall 1.
        /// </summary>
        Waterfall2 = 372,
        /// <summary>
        /// Specifies the style of waterfall 2.
        /// </summary>
        Waterfall3 = 389,
        /// <summary>
        /// Specifies the style of waterfall 3.
        /// </summary>
        Waterfall = 395,
        /// <summary>
        /// Specifies the style of waterfall 4.
        /// </summary>
        Waterfall4 = 396,
        /// <summary>
        /// Specifies the style of waterfall 5.
        /// </summary>
        Waterfall5 = 397,
        /// <summary>
        /// Specifies the style of waterfall 6.
        /// </summary>
        Waterfall6 = 398,
        /// <summary>
        /// Specifies the style of waterfall 7.
        /// </summary>
        Waterfall7 = 399,
        /// <summary>
        /// Specifies the style of waterfall 8.
        /// </summary>
        Waterfall8 = 400,
        /// <summary>
        /// Specifies the style of box whisker 1.
        /// </summary>
        BoxWhisker = 406,
        /// <summary>
        /// Specifies the style of box whisker 2.
        /// </summary>
        BoxWhisker2 = 407,
        /// <summary>
        /// Specifies the style of box whisker 3.
        /// </summary>
        BoxWhisker3 = 408,
        /// <summary>
        /// Specifies the style of box whisker 4.
        /// </summary>
        BoxWhisker4 = 409,
        /// <summary>
        /// Specifies the style of box whisker 5.
        /// </summary>
        BoxWhisker5 = 373,
        /// <summary>
        /// Specifies the style of box whisker 6.
        /// </summary>
        BoxWhisker6 = 374,
        /// <summary>
        /// Specifies the style of bar 3D clustered.
        /// </summary>
        Bar3DClustered = 349,
        /// <summary>
        /// Specifies the style of column 3D 1.
        /// </summary>
        Column3D = 286,
        /// <summary>
        /// Specifies the style of column 3D 2.
        /// </summary>
        Column3D2 = 287,
        /// <summary>
        /// Specifies the style of column 3D 3.
        /// </summary>
        Column3D3 = 288,
        /// <summary>
        /// Specifies the style of column 3D 4.
        /// </summary>
        Column3D4 = 289,
        /// <summary>
        /// Specifies the style of column 3D 5.
        /// </summary>
        Column3D5 = 290,
        /// <summary>
        /// Specifies the style of column 3D 6.
        /// </summary>
        Column3D6 = 291,
        /// <summary>
        /// Specifies the style of column 3D 7.
        /// </summary>
        Column3D7 = 292,
        /// <summary>
        /// Specifies the style of column 3D 8.
        /// </summary>
        Column3D8 = 293,
        /// <summary>
        /// Specifies the style of column 3D 9.
        /// </summary>
        Column3D9 = 294,
        /// <summary>
        /// Specifies the style of column 3D 10.
        /// </summary>
        Column3D10 = 296,
        /// <summary>
        /// Specifies the style of column 3D 11.
        /// </summary>
        Column3D11 = 347,
        /// <summary>
        /// Specifies the style of column 3D single series 1.
        /// </summary>
        Column3DSingleSeries1 = 295,
        /// <summary>
        /// Specifies the style of column 3D stacked 1.
        /// </summary>
        Column3DStacked = 310,
        /// <summary>
        /// Specifies the style of column stacked 1.
        /// </summary>
        ColumnStacked = 297,
        /// <summary>
        /// Specifies the style of column stacked 2.
        /// </summary>
        ColumnStacked2 = 298,
        /// <summary>
        /// Specifies the style of column stacked 3.
        /// </summary>
        ColumnStacked3 = 299,
        /// <summary>
        /// Specifies the style of column stacked 4.
        /// </summary>
        ColumnStacked4 = 300,
        /// <summary>
        /// Specifies the style of column stacked 5.
        /// </summary>
        ColumnStacked5 = 301,
        /// <summary>
        /// Specifies the style of column stacked 6.
        /// </summary>
        ColumnStacked6 = 302,
        /// <summary>
        /// Specifies the style of column stacked 7.
        /// </summary>
        ColumnStacked7 = 303,
        /// <summary>
        /// Specifies the style of column stacked 8.
        /// </summary>
        ColumnStacked8 = 304,
        /// <summary>
        /// Specifies the style of column stacked 9.
        /// </summary>
        ColumnStacked9 = 305,
        /// <summary>
        /// Specifies the style of column stacked 10.
        /// </summary>
        ColumnStacked10 = 306,
        /// <summary>
        /// Specifies the style of column stacked 11.
        /// </summary>
        ColumnStacked11 = 348,
        /// <summary>
        /// Specifies the style of column clustered 1.
        /// </summary>
        ColumnClustered = 201,
        /// <summary>
        /// Specifies the style of column clustered 2.
        /// </summary>
        ColumnClustered2 = 202,
        /// <summary>
        /// Specifies the style of column clustered 3.
        /// </summary>
        ColumnClustered3 = 203,
        /// <summary>
        /// Specifies the style of column clustered 4.
        /// </summary>
        ColumnClustered4 = 205,
        /// <summary>
        /// Specifies the style of column clustered 5.
        /// </summary>
        ColumnClustered5 = 206,
        /// <summary>
        /// Specifies the style of column clustered 6.
        /// </summary>
        ColumnClustered6 = 207,
        /// <summary>
        /// Specifies the style of column clustered 7.
        /// </summary>
        ColumnClustered7 = 208,
        /// <summary>
        /// Specifies the style of column clustered 8.
        /// </summary>
        ColumnClustered8 = 209,
        /// <summary>
        /// Specifies the style of column clustered 9.
        /// </summary>
        ColumnClustered9 = 210,
        /// <summary>
        /// Specifies the style of column clustered 10.
        /// </summary>
        ColumnClustered10 = 211,
        /// <summary>
        /// Specifies the style of column clustered 11.
        /// </summary>
        ColumnClustered11 = 212,
        /// <summary>
        /// Specifies the style of column clustered 12.
        /// </summary>
        ColumnClustered12 = 213,
        /// <summary>
        /// Specifies the style of column clustered 13.
        /// </summary>
        ColumnClustered13 = 215,
        /// <summary>
        /// Specifies the style of column clustered 14.
        /// </summary>
        ColumnClustered14 = 340,
        /// <summary>
        /// Specifies the style of column clustered single series 1.
        /// </summary>
        ColumnClusteredSingleSeries1 = 204,
        /// <summary>
        /// Specifies the style of column clustered single series 2.
        /// </summary>
        ColumnClusteredSingleSeries2 = 214,
        /// <summary>
        /// Specifies the style of bar clustered 1.
        /// </summary>
        BarClustered = 216,
        /// <summary>
        /// Specifies the style of bar clustered 2.
        /// </summary>
        BarClustered2 = 217,
        /// <summary>
        /// Specifies the style of bar clustered 3.
        /// </summary>
        BarClustered3 = 218,
        /// <summary>
        /// Specifies the style of bar clustered 4.
        /// </summary>
        BarClustered4 = 219,
        /// <summary>
        /// Specifies the style of bar clustered 5.
        /// </summary>
        BarClustered5 = 220,
        /// <summary>
        /// Specifies the style of bar clustered 6.
        /// </summary>
        BarClustered6 = 221,
        /// <summary>
        /// Specifies the style of bar clustered 7.
        /// </summary>
        BarClustered7 = 222,
        /// <summary>
        /// Specifies the style of bar clustered 8.
        /// </summary>
        BarClustered8 = 223,
        /// <summary>
        /// Specifies the style of bar clustered 9.
        /// </summary>
        BarClustered9 = 224,
        /// <summary>
        /// Specifies the style of bar clustered 10.
        /// </summary>
        BarClustered10 = 225,
        /// <summary>
        /// Specifies the style of bar clustered 11.
        /// </summary>
        BarClustered11 = 339,
        /// <summary>
        /// Specifies the style of bar clustered 12.
        /// </summary>
        BarClustered12 = 341,
        /// <summary>
        /// Specifies the style of bar clustered single series 1.
        /// </summary>
        BarClusteredSingleSeries1 = 226,
    }
}
