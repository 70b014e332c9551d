
/*
 * Maps a numeric chart style id to a ChartStyle object, and answers per-style questions about that
 * object: which data label parts show by default, the automatic marker size, the marker shape for
 * a series, and the gap width and overlap. Create sends each recognised id to a private builder of
 * this partial class and falls back to the shared Default instance for anything else. The
 * visibility, marker-size and gap methods switch on the style's own Id, so they give id-specific
 * answers only for the listed values, and every other Id gets a fixed fallback. GetMakerLayout
 * does not look at Id; it combines the style's MarkerLayout with a series index.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {


        /// <summary>
        /// Returns the style for an id. An id equal to Default.Id skips the switch and returns
        /// Default itself. Every other id is matched against the case labels: a hit returns
        /// whatever that builder produces, and a miss falls through to the same Default instance.
        /// Example: 204 calls BuildStyles, while 360 lies in the unlisted run between 352 and 366
        /// and so returns Default.
        /// </summary>
        internal static ChartStyle Create(int id)
        {
            // Because this comparison runs first, if Default.Id equals one of the case labels
            // below, that builder is never reached for this id and Default is returned instead.
            if (id != Default.Id)
            {
                // The labels are not contiguous. 103 to 201, 353 to 365, 375 to 380, 390 to 394,
                // 401 to 405 and 420 to 422 have no entry, and neither does any id below 102 or
                // above 430, so all of these end at the final return.
                switch (id)
                {

                    // 102 is the only id below 202 with a builder of its own.
                    case 102: return CreateDefault();

                    // The builder for 202 returns Default, so queries on the result switch on
                    // Default.Id, not on 202.
                    case 202: return CreateDefaultStyle14();
                    case 203: return BuildDefaultStyles2();
                    case 204: return BuildStyles();
                    case 205: return CreateDefaultStyle15();
                    case 206: return BuildPresetStyle();
                    case 207: return CreateDefaultStyle16();
                    case 208: return CreateDefaultStyle17();
                    case 209: return BuildDefaultStyle3();
                    case 210: return CreateDefaultStyle18();
                    case 211: return CreateDefaultStyle19();
                    case 212: return CreateDefaultStyle20();
                    case 213: return BuildDefaultStyle4();
                    case 214: return CreateDefaultStyles12();
                    case 215: return CreateDefaultStyle21();
                    case 216: return CreateDefaultStyle88();
                    case 217: return CreateDefaultStyle89();
                    case 218: return CreateDefaultStyles49();
                    case 219: return CreateDefaultStyles50();
                    case 220: return CreateDefaultStyle90();
                    case 221: return BuildDefaultStyles19();
                    case 222: return BuildDefaultChartStyles();
                    case 223: return BuildDefaultStyles20();
                    case 224: return BuildDefaultStyles21();
                    case 225: return BuildDefaultStyles22();
                    case 226: return BuildDefaultStyles23();
                    case 227: return CreateDefaultStyle12();
                    case 228: return BuildDefaultStyle2();
                    case 229: return CreateDefaultStyles8();
                    case 230: return CreateDefaultStyles9();
                    case 231: return CreateDefaultStyles10();
                    case 232: return CreateDefaultStyle13();
                    case 233: return CreateDefaultStyles11();
                    case 234: return BuildDefaultStyles();
                    case 235: return CreateDefaultStyle23();
                    case 236: return BuildDefaultStyles3();
                    case 237: return BuildDefaultStyle5();
                    case 238: return CreateDefaultStyle24();
                    case 239: return BuildDefaultStyles5();
                    case 240: return CreateDefaults();
                    case 241: return CreateDefaultStyle66();
                    case 242: return BuildDefaultStyle6();
                    case 243: return CreateDefaultStyle67();
                    case 244: return CreateDefaultStyles34();
                    case 245: return CreateDefaultStyles35();
                    // Like 202, this id goes to a one-line builder that returns Default.
                    case 246: return CreateDefaultStyle25();
                    case 247: return CreateDefaultStyles36();
                    case 248: return BuildDefaultStyle7();
                    case 249: return CreateDefaultStyles37();
                    case 250: return CreateDefaultStyle68();
                    case 251: return BuildDefaultStyles8();
                    case 252: return BuildDefaultStyle13();
                    case 253: return BuildDefaultStyles9();
                    case 254: return CreateDefaultStyles26();
                    case 255: return CreateDefaultStyle57();
                    case 256: return CreateDefaultChartStyle4();
                    case 257: return CreateDefaultStyle58();
                    case 258: return CreateDefaultStyle59();
                    // A third id whose builder returns Default, with the same effect on later
                    // Id-based queries.
                    case 259: return CreateDefaultStyles22();
                    case 260: return BuildDefaultStyles10();
                    case 261: return CreateDefaultStyle33();
                    case 262: return CreateDefaultStyle34();
                    case 263: return CreateDefault4();
                    case 264: return CreateDefaultStyle35();
                    case 265: return BuildDefaultStyle9();
                    case 266: return CreateDefaultStyle36();
                    case 267: return CreateDefaultStyles17();
                    case 268: return CreateDefaultStyle37();
                    case 269: return CreateDefaultStyles13();
                    case 270: return CreateDefaultStyle26();
                    case 271: return CreateDefaultStyle27();
                    case 272: return CreateDefaultChartStyle();
                    case 273: return BuildDefaultStyles6();
                    case 274: return CreateDefaultChartStyle2();
                    case 275: return CreateDefaultStyles14();
                    case 276: return CreateDefaultStyle38();
                    case 277: return CreateDefaultStyle39();
                    case 278: return BuildDefaultStyle10();
                    case 279: return CreateDefaultStyle40();
                    case 280: return CreateDefaultStyles18();
                    case 281: return CreateDefaultStyle41();
                    case 282: return CreateDefaultStyle42();
                    case 283: return CreateDefaultStyles19();
                    case 284: return CreateDefaultStyles20();
                    case 285: return CreateDefaultStyles21();
                    case 286: return CreateDefaultStyles15();
                    case 287: return CreateDefaultStyles();
                    case 288: return CreateDefaultStyles7();
                    case 289: return CreateDefaultStyle30();
                    case 290: return CreateDefaultChartStyle3();
                    case 291: return BuildDefaultStyles4();
                    case 292: return CreateDefaultStyles16();
                    case 293: return BuildStyles2();
                    case 294: return CreateDefault3();
                    case 295: return CreateDefaultStyle62();
                    case 296: return CreateDefaultStyle31();
                    case 297: return CreateDefaultStyle45();
                    case 298: return CreateDefaultStyle46();
                    case 299: return BuildDefaultStyle8();
                    case 300: return CreateDefaultStyles23();
                    case 301: return CreateDefaultStyle47();
                    case 302: return CreateDefaultStyle48();
                    case 303: return CreateDefaultStyle49();
                    case 304: return CreateDefaultStyle50();
                    case 305: return CreateDefaultStyles24();
                    case 306: return CreateDefaultStyle51();
                    case 307: return CreateDefaultEntries();
                    case 308: return CreateDefaultStyle55();
                    case 309: return CreateDefaultStyle56();
                    case 310: return CreateDefaultStyle32();
                    case 311: return CreateDefault5();
                    case 312: return BuildDefaultStyles18();
                    case 313: return CreateDefaultStyle85();
                    case 314: return CreateDefaultStyles47();
                    case 315: return CreateDefaultStyle86();
                    case 316: return CreateDefaultStyles48();
                    case 317: return CreateDefaultStyles30();
                    case 318: return CreateDefaultStyle64();
                    case 319: return CreateDefaultStyle65();
                    case 320: return CreateDefaultStyles31();
                    case 321: return CreateDefaultStyles32();
                    case 322: return CreateDefaultStyle69();
                    case 323: return CreateDefaultStyle70();
                    case 324: return CreateDefaultStyles38();
                    case 325: return CreateDefaultStyle71();
                    case 326: return CreateDefaultStyle72();
                    case 327: return CreateDefault6();
                    case 328: return CreateDefaultStyle73();
                    case 329: return BuildDefaultStyles12();
                    case 330: return BuildDefaultStyles13();
                    case 331: return CreateDefaultStyle74();
                    case 332: return CreateDefaultStyle29();
                    case 333: return CreateDefaultStyle60();
                    case 334: return CreateDefaultStyle61();
                    case 335: return CreateDefaultStyles27();
                    case 336: return CreateDefaultStyles28();
                    case 337: return CreateDefaultStyle63();
                    case 338: return CreateDefaultStyles29();
                    case 339: return BuildDefaultStyles24();
                    case 340: return CreateDefaultStyle22();
                    case 341: return CreateDefaultStyle91();
                    case 342: return BuildDefaultStyles7();
                    case 343: return CreateDefaultStyle28();
                    case 344: return BuildDefaultStyles11();
                    case 345: return CreateDefaultStyle43();
                    case 346: return CreateDefaultStyle44();
                    case 347: return BuildDefaultStyle11();
                    case 348: return CreateDefaultStyle52();
                    case 349: return CreateDefaultStyles39();
                    case 350: return CreateDefaultStyle87();
                    case 351: return CreateDefaultStyles33();
                    case 352: return CreateDefaultStyle75();

                    // Ids 366 to 371 also share a gap width of 0 in GetGapWidthAndOverlap.
                    case 366: return CreateWithStyleIndex();
                    case 367: return CreateDefaultStyle2();
                    case 368: return CreateDefaultStyles2();
                    case 369: return CreateDefaultStyles3();
                    case 370: return CreateDefault2();
                    case 371: return CreateDefaultStyle3();
                    case 372: return CreateDefaultStyles44();
                    case 373: return CreateDefaultStyle53();
                    case 374: return CreateDefaultStyle374();

                    case 381: return CreateDefaultStyle4();
                    case 382: return BuildDefaultStyle14();
                    case 383: return CreateDefaultStyle76();
                    case 384: return CreateDefaultStyle77();
                    case 385: return CreateDefaultStyle78();
                    case 386: return BuildDefaultStyles14();
                    case 387: return CreateDefault7();
                    case 388: return CreateDefaultStyle79();
                    case 389: return CreateDefaultStyle82();

                    case 395: return CreateDefault8();
                    case 396: return CreateDefaultStyle83();
                    case 397: return CreateDefaultStyles45();
                    case 398: return BuildDefaultStyles17();
                    case 399: return CreateDefaultStyles46();
                    case 400: return CreateDefaultStyle84();

                    case 406: return CreateDefaultStyle5();
                    case 407: return CreateDefaultStyles25();
                    case 408: return CreateDefaultStyle54();
                    case 409: return BuildDefaultStyle12();

                    case 410: return CreateDefaultStyles4();
                    case 411: return BuildDefaultStyles15();
                    case 412: return CreateDefaultStyles40();
                    case 413: return CreateDefaultStyles41();
                    case 414: return BuildDefaultStyles16();
                    case 415: return CreateDefaultStyle80();
                    case 416: return CreateDefaultStyle81();
                    case 417: return CreateDefaultStyles42();
                    case 418: return CreateDefaultStyle418();
                    case 419: return CreateDefaultStyle6();

                    // Ids 423 to 430 each have a fixed small gap width with zero overlap in
                    // GetGapWidthAndOverlap.
                    case 423: return CreateDefaultStyles5();

                    case 424: return CreateDefaultStyle7();
                    case 425: return CreateDefaultStyles6();
                    case 426: return CreateDefaultStyle8();
                    case 427: return BuildDefaultStyle();
                    case 428: return CreateDefaultStyle9();
                    case 429: return CreateDefaultStyle10();
                    case 430: return CreateDefaultStyle11();

                }
            }
            // Reached for Default.Id and for every id without a case, so an unknown id gives the
            // shared Default object rather than an error.
            return Default;
        }

        // No file holds the tables of styles 202, 246 and 259: they give the default look, as the
        // ids without a builder do.
        private static ChartStyle CreateDefaultStyle14() => Default;
        private static ChartStyle CreateDefaultStyle25() => Default;
        private static ChartStyle CreateDefaultStyles22() => Default;

        /// <summary>
        /// Returns the data label parts a style turns on by default, as one flag combination. Ids
        /// are grouped by identical results. Any Id not listed, including every id below 202,
        /// returns None. Example: Id 260 gives CategoryName, Percentage and LeaderLines at once, so
        /// three bits are set in one value. Because the method is virtual, a subclass can replace
        /// the whole table.
        /// </summary>
        internal virtual DataLabelVisibilities GetDefaultVisibility()
        {
            switch (Id)
            {
                // value and leader lines
                case 202: case 204: case 205: case 228: case 234: case 238:
                case 284: case 285: case 316:
                    // Nine ids share this result. Several results combine two or three flags, so a
                    // caller checking one part needs a bit test, not equality.
                    return DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines;

                // percentage and leader lines
                case 253: case 258: case 261: case 264:
                    // Four ids use this combination, all in the 250s and 260s.
                    return DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines;

                // category name and leader lines
                case 259: case 263:
                    return DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines;

                // category name, percentage and leader lines
                case 260:
                    // 260 is the only id that sets three flags.
                    return DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines;

                // value
                case 291: case 368: case 372: case 395: case 396: case 397:
                case 398: case 419: case 424: case 425: case 427:
                    // Eleven ids return Value alone, with no leader lines, unlike the first group.
                    return DataLabelVisibilities.Value;

                // percentage
                case 334:
                    // 334 is the only id that returns a single Percentage flag.
                    return DataLabelVisibilities.Percentage;

                // category name
                case 381: case 386: case 388: case 414: case 415:
                case 416: case 418:
                    // Seven ids return CategoryName alone.
                    return DataLabelVisibilities.CategoryName;

                // category name and value
                case 382:
                    // 382 pairs CategoryName with Value but with no leader lines.
                    return DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value;
            }

            // Fallback for every unlisted Id: no label parts are shown.
            return DataLabelVisibilities.None;
        }

        /// <summary>
        /// Returns the marker size used when a style leaves size automatic. Only two ids differ
        /// from the fallback of 5: 102 gives 6, and 330 depends on the chart's runtime type.
        /// Example: for Id 330 a LineChart or RadarChart gets 8 and any other chart type gets 7.
        /// The chart argument is inspected only for Id 330.
        /// </summary>
        internal virtual int GetAutomaticMarkerSize(Chart chart)
        {
            switch (Id)
            {
                case 102: return 6;
                // Both is-tests are false for a null chart, so a null chart yields 7 here rather
                // than throwing.
                case 330: return chart is LineChart || chart is RadarChart ? 8 : 7;
            }
            return 5;
        }

        /// <summary>
        /// Returns the style's MarkerLayout, with an Automatic symbol replaced by the shape that
        /// Marker.GetMarkerStyle gives for seriesIndex. A symbol that is already set is returned as
        /// it stands, whatever seriesIndex is.
        /// </summary>
        internal MarkerLayout GetMakerLayout(int seriesIndex)
        {
            MarkerLayout layout = MarkerLayout;
            // Only the Automatic value is resolved. Any explicit symbol wins over the series-based
            // choice.
            if (layout._symbol == MarkerStyle.Automatic)
            {
                layout._symbol = Marker.GetMarkerStyle(seriesIndex);
            }
            return layout;
        }

        /// <summary>
        /// Reports gap width and overlap through two nullable outs. Every branch assigns both, as
        /// C# requires for out parameters. A null overlap means the style gives no overlap value. A
        /// null gap width occurs only in the default branch when initialize is false. For listed
        /// ids, initialize changes nothing. Example: Id 215 gives 80 and 25. An unlisted Id such as
        /// 250 gives DEFAULT_GAP_WIDTH and a null overlap when initialize is true, and two nulls
        /// when it is false.
        /// </summary>
        internal void GetGapWidthAndOverlap(bool initialize, out int? gapWidth, out int? overlap)
        {
            switch (Id)
            {
                // 201 and 332 share the pair 219 and -27.
                case 201:
                    gapWidth = 219;
                    overlap = -27;
                    break;
                case 202:
                    gapWidth = 444;
                    overlap = -90;
                    break;
                case 203:
                    gapWidth = 164;
                    overlap = -22;
                    break;
                case 204:
                    gapWidth = 41;
                    // 204 and 205 set overlap to an explicit 0, which is a different result from
                    // null.
                    overlap = 0;
                    break;
                case 205:
                    gapWidth = 65;
                    overlap = 0;
                    break;
                case 206:
                // Four ids share 100 and -24. 347 and 349 give the same overlap but with
                // DEFAULT_GAP_WIDTH.
                case 207:
                case 209:
                case 340:
                    gapWidth = 100;
                    overlap = -24;
                    break;
                case 208:
                    gapWidth = 267;
                    overlap = -43;
                    break;
                case 210:
                    gapWidth = 355;
                    overlap = -70;
                    break;
                case 211:
                    gapWidth = 164;
                    overlap = -35;
                    break;
                case 212:
                    gapWidth = 199;
                    overlap = 0;
                    break;
                case 213:
                    gapWidth = 315;
                    overlap = -40;
                    break;
                case 214:
                    gapWidth = 269;
                    overlap = -20;
                    break;
                case 215:
                    gapWidth = 80;
                    // 215 is the only id here with a positive overlap below 100.
                    overlap = 25;
                    break;
                case 216:
                    gapWidth = 182;
                    overlap = 0;
                    break;
                case 217:
                    gapWidth = 227;
                    overlap = -48;
                    break;
                case 218:
                    gapWidth = 65;
                    overlap = 0;
                    break;
                case 219:
                    gapWidth = 50;
                    // 219 sets a gap width but leaves overlap null, unlike its neighbours 218 and
                    // 220, which set 0. Callers see null and 0 as different results.
                    overlap = null;
                    break;
                case 220:
                    gapWidth = 100;
                    overlap = 0;
                    break;
                case 221:
                    gapWidth = 247;
                    overlap = null;
                    break;
                case 222:
                    gapWidth = 115;
                    overlap = -20;
                    break;
                case 223:
                    gapWidth = 326;
                    overlap = -58;
                    break;
                case 224:
                    gapWidth = 227;
                    overlap = -48;
                    break;
                case 225:
                    gapWidth = 269;
                    overlap = null;
                    break;
                case 226:
                    gapWidth = 269;
                    overlap = -20;
                    break;
                case 228:
                case 229:
                case 230:
                case 231:
                case 286:
                    // These ids return the same pair as the default branch with initialize true,
                    // but they do so unconditionally. So for them initialize false still yields
                    // DEFAULT_GAP_WIDTH, not null.
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 235:
                    gapWidth = 199;
                    overlap = null;
                    break;
                case 236:
                    gapWidth = 315;
                    overlap = -40;
                    break;
                case 287:
                    gapWidth = 160;
                    overlap = 0;
                    break;
                case 288:
                    gapWidth = 65;
                    overlap = null;
                    break;
                case 289:
                case 290:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 291:
                    gapWidth = 84;
                    overlap = null;
                    break;
                case 292:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 293:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 0;
                    break;
                case 294:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 295:
                    gapWidth = 154;
                    overlap = 0;
                    break;
                case 296:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 297:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    // Ids 297 through 306 all use overlap 100. Only 298 and 305 differ, with gap
                    // widths of 79 and 50.
                    overlap = 100;
                    break;
                case 298:
                    gapWidth = 79;
                    overlap = 100;
                    break;
                case 299:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 300:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 301:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 302:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 303:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 304:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 305:
                    gapWidth = 50;
                    overlap = 100;
                    break;
                case 306:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 310:
                    gapWidth = 79;
                    overlap = null;
                    break;
                case 339:
                    gapWidth = 182;
                    overlap = -50;
                    break;
                case 341:
                    gapWidth = 115;
                    overlap = -20;
                    break;
                case 347:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    // 347 and 349 both use DEFAULT_GAP_WIDTH with -24, the same overlap as the
                    // four-id group near the top.
                    overlap = -24;
                    break;
                case 348:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = 100;
                    break;
                case 349:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = -24;
                    break;
                case 366:
                case 367:
                case 368:
                case 369:
                case 370:
                case 371:
                    // Ids 366 to 371 set a gap width of 0 rather than null, so callers receive an
                    // explicit zero gap.
                    gapWidth = 0;
                    overlap = null;
                    break;
                case 374:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 407:
                    gapWidth = 110;
                    overlap = null;
                    break;
                case 408:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;
                case 409:
                    gapWidth = DEFAULT_GAP_WIDTH;
                    overlap = null;
                    break;

                // Returns the same pair as 201.
                case 332:
                    gapWidth = 219;
                    overlap = -27;
                    break;
                case 372:
                case 389:
                case 395:
                case 396:
                    // 372, 389, 395 and 396 share 50 with a null overlap. 398 and 400 below return
                    // the same pair in their own cases.
                    gapWidth = 50;
                    overlap = null;
                    break;
                case 397:
                    // 397 has the smallest gap among the null-overlap ids here.
                    gapWidth = 25;
                    overlap = null;
                    break;
                case 398:
                    gapWidth = 50;
                    overlap = null;
                    break;
                case 399:
                    gapWidth = 100;
                    overlap = null;
                    break;
                case 400:
                    gapWidth = 50;
                    overlap = null;
                    break;
                case 419:
                    // 419 and ids 423 to 430 all use overlap 0, with small gap widths ranging from
                    // 3 to 50.
                    gapWidth = 6;
                    overlap = 0;
                    break;

                case 423:
                    gapWidth = 20;
                    overlap = 0;
                    break;
                case 424:
                    gapWidth = 15;
                    overlap = 0;
                    break;
                case 425:
                    gapWidth = 50;
                    overlap = 0;
                    break;
                case 426:
                    gapWidth = 40;
                    overlap = 0;
                    break;
                case 427:
                    gapWidth = 50;
                    overlap = 0;
                    break;
                case 428:
                    // 428 has the smallest gap width of any listed id except the zero-gap run 366
                    // to 371.
                    gapWidth = 3;
                    overlap = 0;
                    break;
                case 429:
                    gapWidth = 50;
                    overlap = 0;
                    break;
                case 430:
                    gapWidth = 10;
                    overlap = 0;
                    break;

                default:
                    // initialize is read only here, for ids with no case of their own.
                    if (initialize)
                    {
                        // Same pair that ids 228 to 231 and 286 return explicitly.
                        gapWidth = DEFAULT_GAP_WIDTH;
                        overlap = null;
                    }
                    else
                    {
                        // Two nulls let a caller tell that this style supplies no values, as
                        // opposed to the explicit pairs above.
                        gapWidth = null;
                        overlap = null;
                    }
                    break;
            }
        }
    }
}
