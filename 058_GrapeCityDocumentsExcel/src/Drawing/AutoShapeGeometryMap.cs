/*
 * Converts shape geometry values from the OOModels enum AutoShapeType2 into this library's
 * AutoShapeType, and answers whether a given AutoShapeType accepts an adjustment at a given index.
 * ToAutoShapeType is a plain switch with no shared state: each case writes one target value, and
 * any input without a case falls through to AutoShapeType.None. HasAdjustment reads only
 * AdjustmentIndexMap, a lookup from AutoShapeType to a list of integer adjustment indices, and
 * does not change it. The two methods are static and independent, so they can be called in any
 * order.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class AutoShapeGeometryMap
    {
        /// <summary>
        /// Returns true only when the shape type has an entry in AdjustmentIndexMap and that
        /// entry's list contains the requested index. A type with no entry yields false for every
        /// index, so callers can use this as a guard before reading or writing an adjustment value
        /// without first checking whether the type supports adjustments at all. A negative or very
        /// large index is not rejected up front; it simply gives false unless the list holds that
        /// exact number.
        /// </summary>
        public static bool HasAdjustment(AutoShapeType shapeType, int adjustmentIndex)
        {
            // The variable must be assigned before it is passed as an out argument in older C#
            // styles, so it starts as null. TryGetValue overwrites it in every case, and it is
            // only read after a successful lookup.
            List<int> indices = null;
            // The && short-circuits, so Contains runs only when TryGetValue found the key; a
            // missing shape type never dereferences the null list. Contains is a linear scan. For
            // example, if the map held the list [0, 1] for a type, index 1 returns true and index
            // 2 returns false.
            return AdjustmentIndexMap.TryGetValue(shapeType, out indices) && indices.Contains(adjustmentIndex);
        }

        /// <summary>
        /// Maps a geometry value read from the document model to the public AutoShapeType by a
        /// one-to-one switch. Each case sets result and breaks, so exactly one assignment happens
        /// for a listed value. Many target names differ from the source names, so the correct
        /// target cannot be derived by renaming the source; each pairing must be read from its own
        /// case.
        /// </summary>
        public static AutoShapeType ToAutoShapeType(OOModels.AutoShapeType2 geometry)
        {
            // AutoShapeType.None is the fallback. The switch has no default branch, so any
            // AutoShapeType2 value without a case, including one added to that enum later, leaves
            // result unchanged and the method returns None instead of throwing.
            AutoShapeType result = AutoShapeType.None;
            switch (geometry)
            {
                // The source value is named Rectangle2 while the target is plain Rectangle; the
                // suffix is not carried over.
                case OOModels.AutoShapeType2.Rectangle2:
                    result = AutoShapeType.Rectangle;
                    break;
                case OOModels.AutoShapeType2.parallelogram:
                    result = AutoShapeType.Parallelogram;
                    break;
                case OOModels.AutoShapeType2.trapezoid:
                    result = AutoShapeType.Trapezoid;
                    break;
                case OOModels.AutoShapeType2.diamond:
                    result = AutoShapeType.Diamond;
                    break;
                case OOModels.AutoShapeType2.roundRect:
                    result = AutoShapeType.RoundedRectangle;
                    break;
                case OOModels.AutoShapeType2.octagon:
                    result = AutoShapeType.Octagon;
                    break;
                // The source triangle becomes IsoscelesTriangle, while rtTriangle on the next case
                // becomes RightTriangle. The two triangle kinds stay distinct in the target enum.
                case OOModels.AutoShapeType2.triangle:
                    result = AutoShapeType.IsoscelesTriangle;
                    break;
                case OOModels.AutoShapeType2.rtTriangle:
                    result = AutoShapeType.RightTriangle;
                    break;
                // The source ellipse becomes Oval in the target naming. The later
                // wedgeEllipseCallout likewise becomes OvalCallout, so both names follow the same
                // renaming.
                case OOModels.AutoShapeType2.ellipse:
                    result = AutoShapeType.Oval;
                    break;
                case OOModels.AutoShapeType2.hexagon:
                    result = AutoShapeType.Hexagon;
                    break;
                // The source plus becomes Cross. The separate mathPlus further down becomes
                // MathPlus, so the two plus shapes stay apart.
                case OOModels.AutoShapeType2.plus:
                    result = AutoShapeType.Cross;
                    break;
                // The source pentagon becomes RegularPentagon. The plain Pentagon target is used
                // by homePlate further down, so the two pentagon names must not be swapped when
                // editing either case.
                case OOModels.AutoShapeType2.pentagon:
                    result = AutoShapeType.RegularPentagon;
                    break;
                case OOModels.AutoShapeType2.can:
                    result = AutoShapeType.Can;
                    break;
                case OOModels.AutoShapeType2.cube:
                    result = AutoShapeType.Cube;
                    break;
                case OOModels.AutoShapeType2.bevel:
                    result = AutoShapeType.Bevel;
                    break;
                case OOModels.AutoShapeType2.foldedCorner:
                    result = AutoShapeType.FoldedCorner;
                    break;
                case OOModels.AutoShapeType2.smileyFace:
                    result = AutoShapeType.SmileyFace;
                    break;
                case OOModels.AutoShapeType2.donut:
                    result = AutoShapeType.Donut;
                    break;
                // The source noSmoking becomes NoSymbol.
                case OOModels.AutoShapeType2.noSmoking:
                    result = AutoShapeType.NoSymbol;
                    break;
                case OOModels.AutoShapeType2.blockArc:
                    result = AutoShapeType.BlockArc;
                    break;
                case OOModels.AutoShapeType2.heart:
                    result = AutoShapeType.Heart;
                    break;
                case OOModels.AutoShapeType2.lightningBolt:
                    result = AutoShapeType.LightningBolt;
                    break;
                case OOModels.AutoShapeType2.sun:
                    result = AutoShapeType.Sun;
                    break;
                case OOModels.AutoShapeType2.moon:
                    result = AutoShapeType.Moon;
                    break;
                case OOModels.AutoShapeType2.arc:
                    result = AutoShapeType.Arc;
                    break;
                // Paired bracket and brace shapes are renamed: bracketPair becomes DoubleBracket
                // and bracePair becomes DoubleBrace. The single left and right forms keep their
                // own names.
                case OOModels.AutoShapeType2.bracketPair:
                    result = AutoShapeType.DoubleBracket;
                    break;
                case OOModels.AutoShapeType2.bracePair:
                    result = AutoShapeType.DoubleBrace;
                    break;
                case OOModels.AutoShapeType2.plaque:
                    result = AutoShapeType.Plaque;
                    break;
                case OOModels.AutoShapeType2.leftBracket:
                    result = AutoShapeType.LeftBracket;
                    break;
                case OOModels.AutoShapeType2.rightBracket:
                    result = AutoShapeType.RightBracket;
                    break;
                case OOModels.AutoShapeType2.leftBrace:
                    result = AutoShapeType.LeftBrace;
                    break;
                case OOModels.AutoShapeType2.rightBrace:
                    result = AutoShapeType.RightBrace;
                    break;
                case OOModels.AutoShapeType2.rightArrow:
                    result = AutoShapeType.RightArrow;
                    break;
                case OOModels.AutoShapeType2.leftArrow:
                    result = AutoShapeType.LeftArrow;
                    break;
                case OOModels.AutoShapeType2.upArrow:
                    result = AutoShapeType.UpArrow;
                    break;
                case OOModels.AutoShapeType2.downArrow:
                    result = AutoShapeType.DownArrow;
                    break;
                case OOModels.AutoShapeType2.leftRightArrow:
                    result = AutoShapeType.LeftRightArrow;
                    break;
                case OOModels.AutoShapeType2.upDownArrow:
                    result = AutoShapeType.UpDownArrow;
                    break;
                case OOModels.AutoShapeType2.quadArrow:
                    result = AutoShapeType.QuadArrow;
                    break;
                case OOModels.AutoShapeType2.leftRightUpArrow:
                    result = AutoShapeType.LeftRightUpArrow;
                    break;
                case OOModels.AutoShapeType2.bentArrow:
                    result = AutoShapeType.BentArrow;
                    break;
                case OOModels.AutoShapeType2.uturnArrow:
                    result = AutoShapeType.UTurnArrow;
                    break;
                case OOModels.AutoShapeType2.leftUpArrow:
                    result = AutoShapeType.LeftUpArrow;
                    break;
                case OOModels.AutoShapeType2.bentUpArrow:
                    result = AutoShapeType.BentUpArrow;
                    break;
                case OOModels.AutoShapeType2.curvedRightArrow:
                    result = AutoShapeType.CurvedRightArrow;
                    break;
                case OOModels.AutoShapeType2.curvedLeftArrow:
                    result = AutoShapeType.CurvedLeftArrow;
                    break;
                case OOModels.AutoShapeType2.curvedUpArrow:
                    result = AutoShapeType.CurvedUpArrow;
                    break;
                case OOModels.AutoShapeType2.curvedDownArrow:
                    result = AutoShapeType.CurvedDownArrow;
                    break;
                case OOModels.AutoShapeType2.stripedRightArrow:
                    result = AutoShapeType.StripedRightArrow;
                    break;
                case OOModels.AutoShapeType2.notchedRightArrow:
                    result = AutoShapeType.NotchedRightArrow;
                    break;
                // The source homePlate becomes Pentagon, not RegularPentagon. RegularPentagon is
                // reserved for the source pentagon case near the top of the switch.
                case OOModels.AutoShapeType2.homePlate:
                    result = AutoShapeType.Pentagon;
                    break;
                case OOModels.AutoShapeType2.chevron:
                    result = AutoShapeType.Chevron;
                    break;
                case OOModels.AutoShapeType2.rightArrowCallout:
                    result = AutoShapeType.RightArrowCallout;
                    break;
                case OOModels.AutoShapeType2.leftArrowCallout:
                    result = AutoShapeType.LeftArrowCallout;
                    break;
                case OOModels.AutoShapeType2.upArrowCallout:
                    result = AutoShapeType.UpArrowCallout;
                    break;
                case OOModels.AutoShapeType2.downArrowCallout:
                    result = AutoShapeType.DownArrowCallout;
                    break;
                case OOModels.AutoShapeType2.leftRightArrowCallout:
                    result = AutoShapeType.LeftRightArrowCallout;
                    break;
                case OOModels.AutoShapeType2.upDownArrowCallout:
                    result = AutoShapeType.UpDownArrowCallout;
                    break;
                case OOModels.AutoShapeType2.quadArrowCallout:
                    result = AutoShapeType.QuadArrowCallout;
                    break;
                case OOModels.AutoShapeType2.circularArrow:
                    result = AutoShapeType.CircularArrow;
                    break;
                case OOModels.AutoShapeType2.flowChartProcess:
                    result = AutoShapeType.FlowchartProcess;
                    break;
                case OOModels.AutoShapeType2.flowChartAlternateProcess:
                    result = AutoShapeType.FlowchartAlternateProcess;
                    break;
                case OOModels.AutoShapeType2.flowChartDecision:
                    result = AutoShapeType.FlowchartDecision;
                    break;
                // Several flowchart cases use different target names. Here flowChartInputOutput
                // becomes FlowchartData. Later, flowChartPunchedCard becomes FlowchartCard,
                // flowChartOnlineStorage becomes FlowchartStoredData, flowChartMagneticTape
                // becomes FlowchartSequentialAccessStorage and flowChartMagneticDrum becomes
                // FlowchartDirectAccessStorage.
                case OOModels.AutoShapeType2.flowChartInputOutput:
                    result = AutoShapeType.FlowchartData;
                    break;
                case OOModels.AutoShapeType2.flowChartPredefinedProcess:
                    result = AutoShapeType.FlowchartPredefinedProcess;
                    break;
                case OOModels.AutoShapeType2.flowChartInternalStorage:
                    result = AutoShapeType.FlowchartInternalStorage;
                    break;
                case OOModels.AutoShapeType2.flowChartDocument:
                    result = AutoShapeType.FlowchartDocument;
                    break;
                case OOModels.AutoShapeType2.flowChartMultidocument:
                    result = AutoShapeType.FlowchartMultidocument;
                    break;
                case OOModels.AutoShapeType2.flowChartTerminator:
                    result = AutoShapeType.FlowchartTerminator;
                    break;
                case OOModels.AutoShapeType2.flowChartPreparation:
                    result = AutoShapeType.FlowchartPreparation;
                    break;
                case OOModels.AutoShapeType2.flowChartManualInput:
                    result = AutoShapeType.FlowchartManualInput;
                    break;
                case OOModels.AutoShapeType2.flowChartManualOperation:
                    result = AutoShapeType.FlowchartManualOperation;
                    break;
                case OOModels.AutoShapeType2.flowChartConnector:
                    result = AutoShapeType.FlowchartConnector;
                    break;
                case OOModels.AutoShapeType2.flowChartOffpageConnector:
                    result = AutoShapeType.FlowchartOffpageConnector;
                    break;
                // The source flowChartPunchedCard becomes FlowchartCard. The neighbouring
                // flowChartPunchedTape keeps its own name as FlowchartPunchedTape.
                case OOModels.AutoShapeType2.flowChartPunchedCard:
                    result = AutoShapeType.FlowchartCard;
                    break;
                case OOModels.AutoShapeType2.flowChartPunchedTape:
                    result = AutoShapeType.FlowchartPunchedTape;
                    break;
                case OOModels.AutoShapeType2.flowChartSummingJunction:
                    result = AutoShapeType.FlowchartSummingJunction;
                    break;
                case OOModels.AutoShapeType2.flowChartOr:
                    result = AutoShapeType.FlowchartOr;
                    break;
                case OOModels.AutoShapeType2.flowChartCollate:
                    result = AutoShapeType.FlowchartCollate;
                    break;
                case OOModels.AutoShapeType2.flowChartSort:
                    result = AutoShapeType.FlowchartSort;
                    break;
                case OOModels.AutoShapeType2.flowChartExtract:
                    result = AutoShapeType.FlowchartExtract;
                    break;
                case OOModels.AutoShapeType2.flowChartMerge:
                    result = AutoShapeType.FlowchartMerge;
                    break;
                // The source flowChartOnlineStorage becomes FlowchartStoredData. The separate
                // flowChartOfflineStorage, handled much further down, becomes
                // FlowchartOfflineStorage.
                case OOModels.AutoShapeType2.flowChartOnlineStorage:
                    result = AutoShapeType.FlowchartStoredData;
                    break;
                case OOModels.AutoShapeType2.flowChartDelay:
                    result = AutoShapeType.FlowchartDelay;
                    break;
                // The two storage shapes are renamed by access style: magnetic tape becomes
                // sequential access storage here. Magnetic drum, two cases below, becomes direct
                // access storage. flowChartMagneticDisk between them keeps its name.
                case OOModels.AutoShapeType2.flowChartMagneticTape:
                    result = AutoShapeType.FlowchartSequentialAccessStorage;
                    break;
                case OOModels.AutoShapeType2.flowChartMagneticDisk:
                    result = AutoShapeType.FlowchartMagneticDisk;
                    break;
                case OOModels.AutoShapeType2.flowChartMagneticDrum:
                    result = AutoShapeType.FlowchartDirectAccessStorage;
                    break;
                case OOModels.AutoShapeType2.flowChartDisplay:
                    result = AutoShapeType.FlowchartDisplay;
                    break;
                // The source irregularSeal1 and irregularSeal2 become Explosion1 and Explosion2.
                // The trailing number is kept.
                case OOModels.AutoShapeType2.irregularSeal1:
                    result = AutoShapeType.Explosion1;
                    break;
                case OOModels.AutoShapeType2.irregularSeal2:
                    result = AutoShapeType.Explosion2;
                    break;
                // The star cases for 4, 5, 8, 16, 24 and 32 points use the Shape{n}pointStar form.
                // The star6, star7, star10 and star12 cases further down use the Star{n}Point form
                // instead, so the right naming form depends on the point count.
                case OOModels.AutoShapeType2.star4:
                    result = AutoShapeType.Shape4pointStar;
                    break;
                case OOModels.AutoShapeType2.star5:
                    result = AutoShapeType.Shape5pointStar;
                    break;
                case OOModels.AutoShapeType2.star8:
                    result = AutoShapeType.Shape8pointStar;
                    break;
                case OOModels.AutoShapeType2.star16:
                    result = AutoShapeType.Shape16pointStar;
                    break;
                case OOModels.AutoShapeType2.star24:
                    result = AutoShapeType.Shape24pointStar;
                    break;
                case OOModels.AutoShapeType2.star32:
                    result = AutoShapeType.Shape32pointStar;
                    break;
                // The ribbon numbering runs the other way round: ribbon2 becomes UpRibbon and
                // ribbon becomes DownRibbon. The ellipseRibbon pair just below follows the same
                // pattern, with ellipseRibbon2 becoming CurvedUpRibbon and ellipseRibbon becoming
                // CurvedDownRibbon.
                case OOModels.AutoShapeType2.ribbon2:
                    result = AutoShapeType.UpRibbon;
                    break;
                case OOModels.AutoShapeType2.ribbon:
                    result = AutoShapeType.DownRibbon;
                    break;
                // The source ellipseRibbon2 becomes CurvedUpRibbon, matching the plain ribbon2 to
                // UpRibbon pairing two cases above.
                case OOModels.AutoShapeType2.ellipseRibbon2:
                    result = AutoShapeType.CurvedUpRibbon;
                    break;
                case OOModels.AutoShapeType2.ellipseRibbon:
                    result = AutoShapeType.CurvedDownRibbon;
                    break;
                case OOModels.AutoShapeType2.verticalScroll:
                    result = AutoShapeType.VerticalScroll;
                    break;
                case OOModels.AutoShapeType2.horizontalScroll:
                    result = AutoShapeType.HorizontalScroll;
                    break;
                case OOModels.AutoShapeType2.wave:
                    result = AutoShapeType.Wave;
                    break;
                case OOModels.AutoShapeType2.doubleWave:
                    result = AutoShapeType.DoubleWave;
                    break;
                // The wedge callouts lose the "wedge" prefix. wedgeRectCallout becomes
                // RectangularCallout, wedgeRoundRectCallout becomes RoundedRectangularCallout and
                // wedgeEllipseCallout becomes OvalCallout.
                case OOModels.AutoShapeType2.wedgeRectCallout:
                    result = AutoShapeType.RectangularCallout;
                    break;
                case OOModels.AutoShapeType2.wedgeRoundRectCallout:
                    result = AutoShapeType.RoundedRectangularCallout;
                    break;
                case OOModels.AutoShapeType2.wedgeEllipseCallout:
                    result = AutoShapeType.OvalCallout;
                    break;
                case OOModels.AutoShapeType2.cloudCallout:
                    result = AutoShapeType.CloudCallout;
                    break;
                // From here on the numbered line callouts do not share numbers between the two
                // enums. borderCallout1 becomes LineCallout1, but borderCallout2 and
                // borderCallout3 become LineCallout3 and LineCallout4. The callout, accentCallout
                // and accentBorderCallout families below each have their own offsets, so every
                // case in this block must be read on its own.
                case OOModels.AutoShapeType2.borderCallout1:
                    result = AutoShapeType.LineCallout1;
                    break;
                // The source borderCallout2 yields LineCallout3.
                case OOModels.AutoShapeType2.borderCallout2:
                    result = AutoShapeType.LineCallout3;
                    break;
                case OOModels.AutoShapeType2.borderCallout3:
                    result = AutoShapeType.LineCallout4;
                    break;
                // The source callout1 yields LineCallout1AccentBar. The plain callout2 and
                // callout3 are handled further down and yield the NoBorder variants.
                case OOModels.AutoShapeType2.callout1:
                    result = AutoShapeType.LineCallout1AccentBar;
                    break;
                // The accentCallout values 1 through 3 yield LineCallout2AccentBar through
                // LineCallout4AccentBar, one number higher than the source.
                case OOModels.AutoShapeType2.accentCallout1:
                    result = AutoShapeType.LineCallout2AccentBar;
                    break;
                case OOModels.AutoShapeType2.accentCallout2:
                    result = AutoShapeType.LineCallout3AccentBar;
                    break;
                case OOModels.AutoShapeType2.accentCallout3:
                    result = AutoShapeType.LineCallout4AccentBar;
                    break;
                // The source callout2 and callout3 yield LineCallout3NoBorder and
                // LineCallout4NoBorder.
                case OOModels.AutoShapeType2.callout2:
                    result = AutoShapeType.LineCallout3NoBorder;
                    break;
                case OOModels.AutoShapeType2.callout3:
                    result = AutoShapeType.LineCallout4NoBorder;
                    break;
                // The accentBorderCallout values 1 through 3 yield LineCallout2BorderandAccentBar
                // through LineCallout4BorderandAccentBar. The target spelling has a lowercase
                // "and".
                case OOModels.AutoShapeType2.accentBorderCallout1:
                    result = AutoShapeType.LineCallout2BorderandAccentBar;
                    break;
                case OOModels.AutoShapeType2.accentBorderCallout2:
                    result = AutoShapeType.LineCallout3BorderandAccentBar;
                    break;
                case OOModels.AutoShapeType2.accentBorderCallout3:
                    result = AutoShapeType.LineCallout4BorderandAccentBar;
                    break;
                // The blank action button becomes ActionButtonCustom. The other action buttons
                // keep their names, except BackPrevious and ForwardNext, which gain an "or" in the
                // target as BackorPrevious and ForwardorNext.
                case OOModels.AutoShapeType2.actionButtonBlank:
                    result = AutoShapeType.ActionButtonCustom;
                    break;
                case OOModels.AutoShapeType2.actionButtonHome:
                    result = AutoShapeType.ActionButtonHome;
                    break;
                case OOModels.AutoShapeType2.actionButtonHelp:
                    result = AutoShapeType.ActionButtonHelp;
                    break;
                case OOModels.AutoShapeType2.actionButtonInformation:
                    result = AutoShapeType.ActionButtonInformation;
                    break;
                // The source BackPrevious gains an inner "or" in the target name, giving
                // ActionButtonBackorPrevious.
                case OOModels.AutoShapeType2.actionButtonBackPrevious:
                    result = AutoShapeType.ActionButtonBackorPrevious;
                    break;
                case OOModels.AutoShapeType2.actionButtonForwardNext:
                    result = AutoShapeType.ActionButtonForwardorNext;
                    break;
                case OOModels.AutoShapeType2.actionButtonBeginning:
                    result = AutoShapeType.ActionButtonBeginning;
                    break;
                case OOModels.AutoShapeType2.actionButtonEnd:
                    result = AutoShapeType.ActionButtonEnd;
                    break;
                case OOModels.AutoShapeType2.actionButtonReturn:
                    result = AutoShapeType.ActionButtonReturn;
                    break;
                case OOModels.AutoShapeType2.actionButtonDocument:
                    result = AutoShapeType.ActionButtonDocument;
                    break;
                case OOModels.AutoShapeType2.actionButtonSound:
                    result = AutoShapeType.ActionButtonSound;
                    break;
                case OOModels.AutoShapeType2.actionButtonMovie:
                    result = AutoShapeType.ActionButtonMovie;
                    break;
                case OOModels.AutoShapeType2.flowChartOfflineStorage:
                    result = AutoShapeType.FlowchartOfflineStorage;
                    break;
                case OOModels.AutoShapeType2.leftRightRibbon:
                    result = AutoShapeType.LeftRightRibbon;
                    break;
                // The source diagStripe is spelled out in full as DiagonalStripe.
                case OOModels.AutoShapeType2.diagStripe:
                    result = AutoShapeType.DiagonalStripe;
                    break;
                case OOModels.AutoShapeType2.pie:
                    result = AutoShapeType.Pie;
                    break;
                case OOModels.AutoShapeType2.nonIsoscelesTrapezoid:
                    result = AutoShapeType.NonIsoscelesTrapezoid;
                    break;
                case OOModels.AutoShapeType2.decagon:
                    result = AutoShapeType.Decagon;
                    break;
                case OOModels.AutoShapeType2.heptagon:
                    result = AutoShapeType.Heptagon;
                    break;
                case OOModels.AutoShapeType2.dodecagon:
                    result = AutoShapeType.Dodecagon;
                    break;
                case OOModels.AutoShapeType2.star6:
                    result = AutoShapeType.Star6Point;
                    break;
                case OOModels.AutoShapeType2.star7:
                    result = AutoShapeType.Star7Point;
                    break;
                case OOModels.AutoShapeType2.star10:
                    result = AutoShapeType.Star10Point;
                    break;
                case OOModels.AutoShapeType2.star12:
                    result = AutoShapeType.Star12Point;
                    break;
                // The rounded and snipped rectangle variants keep their structure and only expand
                // "Rect" to "Rectangle". For example, round2DiagRect becomes Round2DiagRectangle.
                case OOModels.AutoShapeType2.round1Rect:
                    result = AutoShapeType.Round1Rectangle;
                    break;
                case OOModels.AutoShapeType2.round2SameRect:
                    result = AutoShapeType.Round2SameRectangle;
                    break;
                case OOModels.AutoShapeType2.round2DiagRect:
                    result = AutoShapeType.Round2DiagRectangle;
                    break;
                case OOModels.AutoShapeType2.snipRoundRect:
                    result = AutoShapeType.SnipRoundRectangle;
                    break;
                case OOModels.AutoShapeType2.snip1Rect:
                    result = AutoShapeType.Snip1Rectangle;
                    break;
                case OOModels.AutoShapeType2.snip2SameRect:
                    result = AutoShapeType.Snip2SameRectangle;
                    break;
                case OOModels.AutoShapeType2.snip2DiagRect:
                    result = AutoShapeType.Snip2DiagRectangle;
                    break;
                case OOModels.AutoShapeType2.frame:
                    result = AutoShapeType.Frame;
                    break;
                case OOModels.AutoShapeType2.halfFrame:
                    result = AutoShapeType.HalfFrame;
                    break;
                // The source teardrop becomes Tear.
                case OOModels.AutoShapeType2.teardrop:
                    result = AutoShapeType.Tear;
                    break;
                case OOModels.AutoShapeType2.chord:
                    result = AutoShapeType.Chord;
                    break;
                case OOModels.AutoShapeType2.corner:
                    result = AutoShapeType.Corner;
                    break;
                case OOModels.AutoShapeType2.mathPlus:
                    result = AutoShapeType.MathPlus;
                    break;
                case OOModels.AutoShapeType2.mathMinus:
                    result = AutoShapeType.MathMinus;
                    break;
                case OOModels.AutoShapeType2.mathMultiply:
                    result = AutoShapeType.MathMultiply;
                    break;
                case OOModels.AutoShapeType2.mathDivide:
                    result = AutoShapeType.MathDivide;
                    break;
                case OOModels.AutoShapeType2.mathEqual:
                    result = AutoShapeType.MathEqual;
                    break;
                case OOModels.AutoShapeType2.mathNotEqual:
                    result = AutoShapeType.MathNotEqual;
                    break;
                case OOModels.AutoShapeType2.cornerTabs:
                    result = AutoShapeType.CornerTabs;
                    break;
                case OOModels.AutoShapeType2.squareTabs:
                    result = AutoShapeType.SquareTabs;
                    break;
                case OOModels.AutoShapeType2.plaqueTabs:
                    result = AutoShapeType.PlaqueTabs;
                    break;
                case OOModels.AutoShapeType2.gear6:
                    result = AutoShapeType.Gear6;
                    break;
                case OOModels.AutoShapeType2.gear9:
                    result = AutoShapeType.Gear9;
                    break;
                case OOModels.AutoShapeType2.funnel:
                    result = AutoShapeType.Funnel;
                    break;
                case OOModels.AutoShapeType2.pieWedge:
                    result = AutoShapeType.PieWedge;
                    break;
                case OOModels.AutoShapeType2.leftCircularArrow:
                    result = AutoShapeType.LeftCircularArrow;
                    break;
                case OOModels.AutoShapeType2.leftRightCircularArrow:
                    result = AutoShapeType.LeftRightCircularArrow;
                    break;
                case OOModels.AutoShapeType2.swooshArrow:
                    result = AutoShapeType.SwooshArrow;
                    break;
                case OOModels.AutoShapeType2.cloud:
                    result = AutoShapeType.Cloud;
                    break;
                // The chart marker shapes chartX, chartStar and chartPlus map directly to ChartX,
                // ChartStar and ChartPlus.
                case OOModels.AutoShapeType2.chartX:
                    result = AutoShapeType.ChartX;
                    break;
                case OOModels.AutoShapeType2.chartStar:
                    result = AutoShapeType.ChartStar;
                    break;
                case OOModels.AutoShapeType2.chartPlus:
                    result = AutoShapeType.ChartPlus;
                    break;
                // The source lineInv expands to LineInverse. This is the last listed case;
                // anything after it in AutoShapeType2 takes the None fallback.
                case OOModels.AutoShapeType2.lineInv:
                    result = AutoShapeType.LineInverse;
                    break;
            }

            // This single return serves every path, including the None result when no case
            // matched.
            return result;
        }
    }
}
