/*
 * Supplies geometry for built-in auto shape types. GetBuiltinShapeProperties picks the
 * builtinShapeProperties slot for a type and, when that slot has no paths, fills it through the
 * builder chosen for that type. It then copies the slot's guides, adjust values, handles,
 * connection sites, paths and text rectangle into the caller's ShapeProperties. Each builder, such
 * as DefineUpArrowPreset, appends entries to one guide storage and keeps the indices that Add
 * returns. Handles, connection sites, the text rectangle and path commands then refer to guides by
 * those indices. Adjust values the caller already holds are applied through OverridePreset onto a
 * clone of the preset storage, not onto the preset's own storage instance.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
    {
        /// <summary>
        /// The slot index is (short)shapeType minus one, so the enum member numbered 1 uses slot 0.
        /// connectable decides whether connection sites are copied. adjustHandles decides whether
        /// handles are copied, and when it is null it takes the value of connectable. Fields that a
        /// flag skips keep whatever shapeProperties already held.
        /// </summary>
        internal static void GetBuiltinShapeProperties(AutoShapeType shapeType, ShapeProperties shapeProperties, bool connectable = true, bool? adjustHandles = null)
        {
            // This is a ref local, so the assignment below and every builder call write into the
            // table slot itself rather than into a local copy.
            ref var preset = ref builtinShapeProperties[(short)shapeType - 1];
            preset = new ShapeProperties(false);
            // A builder is chosen only when the slot has no paths yet.
            if (preset._paths._size == 0)
            {
                // Each listed enum member maps to exactly one builder call, and that builder
                // appends to the slot passed in. To change a shape's geometry, find its builder
                // through the case label here.
                switch (shapeType)
                {
                    case AutoShapeType.Diamond: ConfigureInnerRectangleGeometry(preset); break;
                    case AutoShapeType.Dodecagon: ConfigureTwelveSiteGeometry(preset); break;
                    case AutoShapeType.Ellipse: BuildEllipseGeometry(preset); break;
                    case AutoShapeType.Line: BuildLinePreset(preset); break;
                    case AutoShapeType.LineInverse: SetupArcRingGeometry(preset); break;
                    case AutoShapeType.Triangle: PopulateSingleAdjustShape(preset); break;
                    case AutoShapeType.RightTriangle: DefineTriangleGeometry(preset); break;
                    case AutoShapeType.Rectangle: SetupRectanglePreset(preset); break;
                    case AutoShapeType.Parallelogram: PrepareParallelogramPresetGeometry(preset); break;
                    case AutoShapeType.Trapezoid: BuildLinePolygonPath(preset); break;
                    case AutoShapeType.NonIsoscelesTrapezoid: PrepareNonIsoscelesTrapezoidPresetGeometry(preset); break;
                    case AutoShapeType.Pentagon: PreparePentagonPresetGeometry(preset); break;
                    case AutoShapeType.Hexagon: SetupBlockArcPreset(preset); break;
                    case AutoShapeType.Heptagon: SetupFlipPreset(preset); break;
                    case AutoShapeType.Octagon: PrepareOctagonPresetGeometry(preset); break;
                    case AutoShapeType.Decagon: ConfigureFrameShapeGeometry(preset); break;
                    case AutoShapeType.FourPointedStar: BuildFramePresetGeometry(preset); break;
                    case AutoShapeType.FivePointedStar: ApplyArrowPresetA(preset); break;
                    case AutoShapeType.SixPointedStar: ApplyArrowPresetB(preset); break;
                    case AutoShapeType.SevenPointedStar: ApplyArrowPresetC(preset); break;
                    case AutoShapeType.EightPointedStar: ApplyOctagonPreset(preset); break;
                    case AutoShapeType.TenPointedStar: BuildVariantAGeometry(preset); break;
                    case AutoShapeType.TwelvePointedStar: BuildVariantBGeometry(preset); break;
                    case AutoShapeType.SixteenPointedStar: BuildVariantCGeometry(preset); break;
                    case AutoShapeType.TwentyFourPointedStar: ApplyBlockArcPreset(preset); break;
                    case AutoShapeType.ThirtyTwoPointedStar: BuildRingPresetGeometry(preset); break;
                    case AutoShapeType.RoundCornerRectangle: DefineSingleAdjustArcOutlineGeometry(preset); break;
                    case AutoShapeType.OneRoundCornerRectangle: DefineSingleAdjustLinePathGeometry(preset); break;
                    case AutoShapeType.TwoSameSideRoundCornerRectangle: DefineDualAdjustTextGeometry(preset); break;
                    case AutoShapeType.TwoDiagonalRoundCornerRectangle: DefineDualAdjustCurvedGeometry(preset); break;
                    case AutoShapeType.OneSnipOneRoundCornerRectangle: BuildCrossPresetGeometry(preset); break;
                    case AutoShapeType.OneSnipCornerRectangle: BuildPentagonPresetGeometry(preset); break;
                    case AutoShapeType.TwoSameSideSnipCornerRectangle: BuildTwoSidedPresetGeometry(preset); break;
                    case AutoShapeType.TwoDiagonalSnipCornerRectangle: BuildDoubleArrowPresetGeometry(preset); break;
                    case AutoShapeType.Plaque: SetupArcOutlinePreset(preset); break;
                    case AutoShapeType.Teardrop: BuildArcLoopPath(preset); break;
                    case AutoShapeType.HomePlate: SetupArrowPreset(preset); break;
                    case AutoShapeType.Chevron: PrepareChevronPresetGeometry(preset); break;
                    case AutoShapeType.PieWedge: PreparePieWedgePresetGeometry(preset); break;
                    case AutoShapeType.Pie: PreparePiePresetGeometry(preset); break;
                    case AutoShapeType.BlockArc: SetupBlockArcGeometry(preset); break;
                    case AutoShapeType.Donut: ConfigureDonutArcGeometry(preset); break;
                    case AutoShapeType.NoSymbol: PrepareNoSmokingPresetGeometry(preset); break;
                    case AutoShapeType.RightArrow: ApplySingleArcGeometry(preset); break;
                    case AutoShapeType.LeftArrow: PrepareLeftArrowPresetGeometry(preset); break;
                    case AutoShapeType.UpArrow: DefineUpArrowPreset(preset); break;
                    case AutoShapeType.DownArrow: ConfigureTwoHandleStepGeometry(preset); break;
                    case AutoShapeType.StripedRightArrow: BuildTwoAdjustRectPath(preset); break;
                    case AutoShapeType.NotchedRightArrow: PrepareNotchedRightArrowPresetGeometry(preset); break;
                    case AutoShapeType.BentUpArrow: SetupArrowGeometry(preset); break;
                    case AutoShapeType.LeftRightArrow: PrepareLeftRightArrowPresetGeometry(preset); break;
                    case AutoShapeType.UpDownArrow: PopulateTwoAdjustShape(preset); break;
                    case AutoShapeType.LeftUpArrow: PrepareLeftUpArrowPresetGeometry(preset); break;
                    case AutoShapeType.LeftRightUpArrow: PrepareLeftRightUpArrowPresetGeometry(preset); break;
                    case AutoShapeType.QuadArrow: SetupThreeAdjustArrowPreset(preset); break;
                    case AutoShapeType.LeftArrowCallout: PrepareLeftArrowCalloutPresetGeometry(preset); break;
                    case AutoShapeType.RightArrowCallout: ApplyFourHandleGeometry(preset); break;
                    case AutoShapeType.UpArrowCallout: PopulateFourAdjustArrowShape(preset); break;
                    case AutoShapeType.DownArrowCallout: BuildDownArrowCalloutGeometry(preset); break;
                    case AutoShapeType.LeftRightArrowCallout: PrepareLeftRightArrowCalloutPresetGeometry(preset); break;
                    case AutoShapeType.UpDownArrowCallout: PopulateFourAdjustRoundShape(preset); break;
                    case AutoShapeType.QuadArrowCallout: SetupFourAdjustArrowPreset(preset); break;
                    case AutoShapeType.BentArrow: BuildBlockArcGeometry(preset); break;
                    case AutoShapeType.UTurnArrow: PopulateFiveAdjustShape(preset); break;
                    case AutoShapeType.CircularArrow: DefinePresetGeometry(preset); break;
                    case AutoShapeType.LeftCircularArrow: BuildPresetGuides(preset); break;
                    case AutoShapeType.LeftRightCircularArrow: DefinePresetGuides(preset); break;
                    case AutoShapeType.CurvedRightArrow: InitBlockArcSwingGuides(preset); break;
                    case AutoShapeType.CurvedLeftArrow: InitBlockArcGuides(preset); break;
                    case AutoShapeType.CurvedUpArrow: InitBlockArcOffsetGuides(preset); break;
                    case AutoShapeType.CurvedDownArrow: PrepareCurvedDownArrowPresetGeometry(preset); break;
                    case AutoShapeType.SwooshArrow: BuildQuadraticCurvePath(preset); break;
                    case AutoShapeType.Cube: PrepareCubePresetGeometry(preset); break;
                    case AutoShapeType.Can: PrepareCanPresetGeometry(preset); break;
                    case AutoShapeType.LightningBolt: PrepareLightningPresetGeometry(preset); break;
                    case AutoShapeType.Heart: SetupWavePreset(preset); break;
                    case AutoShapeType.Sun: BuildArcSegmentPath(preset); break;
                    case AutoShapeType.Moon: PrepareMoonPresetGeometry(preset); break;
                    case AutoShapeType.SmileyFace: BuildArcPresetGeometry(preset); break;
                    case AutoShapeType.IrregularSeal1: SetupStar24Preset(preset); break;
                    case AutoShapeType.IrregularSeal2: PrepareIrregularSeal2PresetGeometry(preset); break;
                    case AutoShapeType.FoldedCorner: BuildAdjustableSlashPreset(preset); break;
                    case AutoShapeType.Bevel: SetupBevelGeometry(preset); break;
                    case AutoShapeType.Frame: BuildTwoSquarePreset(preset); break;
                    case AutoShapeType.HalfFrame: SetupCornerPreset(preset); break;
                    case AutoShapeType.Corner: PrepareCornerPresetGeometry(preset); break;
                    case AutoShapeType.DiagonalStripe: ConfigureBlockArcGeometry(preset); break;
                    case AutoShapeType.Chord: PrepareChordPresetGeometry(preset); break;
                    case AutoShapeType.CurvedArc: BuildPieGeometry(preset); break;
                    case AutoShapeType.LeftBracket: PrepareLeftBracketPresetGeometry(preset); break;
                    case AutoShapeType.RightBracket: DefineSingleAdjustArcGeometry(preset); break;
                    case AutoShapeType.LeftBrace: PrepareLeftBracePresetGeometry(preset); break;
                    case AutoShapeType.RightBrace: DefineDualAdjustArcGeometry(preset); break;
                    case AutoShapeType.BracketPair: BuildSingleAdjustExtrudedArcPaths(preset); break;
                    case AutoShapeType.BracePair: BuildSingleAdjustArcPaths(preset); break;
                    case AutoShapeType.StraightConnector1: ApplyLinePreset(preset); break;
                    case AutoShapeType.BentConnector2: BuildSimpleGeometry(preset); break;
                    case AutoShapeType.BentConnector3: BuildLineCalloutGeometry(preset); break;
                    case AutoShapeType.BentConnector4: SetupCornerGeometry(preset); break;
                    case AutoShapeType.BentConnector5: SetupStepGeometry(preset); break;
                    case AutoShapeType.CurvedConnector2: PrepareCurvedConnector2PresetGeometry(preset); break;
                    case AutoShapeType.CurvedConnector3: PrepareCurvedConnector3PresetGeometry(preset); break;
                    case AutoShapeType.CurvedConnector4: PrepareCurvedConnector4PresetGeometry(preset); break;
                    case AutoShapeType.CurvedConnector5: PrepareCurvedConnector5PresetGeometry(preset); break;
                    case AutoShapeType.Callout1: BuildFourAdjustStrokelessPaths(preset); break;
                    case AutoShapeType.Callout2: BuildSixAdjustStrokelessPaths(preset); break;
                    case AutoShapeType.Callout3: PrepareCallout3PresetGeometry(preset); break;
                    case AutoShapeType.Callout1Accent: InitTwoHandleNoStrokeShape(preset); break;
                    case AutoShapeType.Callout2Accent: InitThreeHandleNoStrokeShape(preset); break;
                    case AutoShapeType.Callout3Accent: InitFourHandleNoStrokeShape(preset); break;
                    case AutoShapeType.Callout1Border: BuildFourAdjustPaths(preset); break;
                    case AutoShapeType.Callout2Border: BuildSixAdjustPaths(preset); break;
                    case AutoShapeType.Callout3Border: BuildEightAdjustPaths(preset); break;
                    case AutoShapeType.Callout1BorderAccent: InitTwoHandleBracketShape(preset); break;
                    case AutoShapeType.Callout2BorderAccent: InitThreeHandleShape(preset); break;
                    case AutoShapeType.Callout3BorderAccent: InitFourHandleShape(preset); break;
                    case AutoShapeType.WedgeRectangleCallout: ApplyTextRectPresetGeometry(preset); break;
                    case AutoShapeType.WedgeRoundRectangleCallout: PrepareWedgeRoundRectCalloutPresetGeometry(preset); break;
                    case AutoShapeType.WedgeEllipseCallout: ApplyArcPresetGeometry(preset); break;
                    case AutoShapeType.CalloutCloud: InitializePresetGuides(preset); break;
                    case AutoShapeType.Cloud: InitializePresetGeometry2(preset); break;
                    case AutoShapeType.Ribbon: ApplyTwoArcGeometry(preset); break;
                    case AutoShapeType.Ribbon2: ApplyTwoArcMirroredGeometry(preset); break;
                    case AutoShapeType.EllipseRibbon: BuildEllipseRibbonGeometry(preset); break;
                    case AutoShapeType.EllipseRibbon2: InitializeTripleAdjustGeometry(preset); break;
                    case AutoShapeType.LeftRightRibbon: PrepareLeftRightRibbonPresetGeometry(preset); break;
                    case AutoShapeType.VerticalScroll: ApplyMultiPathPresetGeometry(preset); break;
                    case AutoShapeType.HorizontalScroll: SetupChordPreset(preset); break;
                    case AutoShapeType.Wave: ApplyCubicBezierPresetGeometry(preset); break;
                    case AutoShapeType.DoubleWave: ConfigureCubicBezierGeometry(preset); break;
                    case AutoShapeType.Plus: SetupCrossShapePreset(preset); break;
                    case AutoShapeType.ProcessFlow: BuildFilledSquareGeometry(preset); break;
                    case AutoShapeType.DecisionFlow: InitializeDiamondGeometry(preset); break;
                    case AutoShapeType.InputOutputFlow: InitializePentagonGeometry(preset); break;
                    case AutoShapeType.PredefinedProcessFlow: BuildGridSquareGeometry(preset); break;
                    case AutoShapeType.InternalStorageFlow: InitializeCrossGridGeometry(preset); break;
                    case AutoShapeType.DocumentFlow: InitializeWavyEdgeGeometry(preset); break;
                    case AutoShapeType.MultiDocumentFlow: BuildFoldedDocumentGeometry(preset); break;
                    case AutoShapeType.TerminatorFlow: BuildCutCornerPreset(preset); break;
                    case AutoShapeType.PreparationFlow: BuildHexagonGeometry(preset); break;
                    case AutoShapeType.ManualInputFlow: BuildSquareGeometry(preset); break;
                    case AutoShapeType.ManualOperationFlow: BuildTrapezoidGeometry(preset); break;
                    case AutoShapeType.ConnectorFlow: InitializeFourArcRingGeometry(preset); break;
                    case AutoShapeType.PunchedCardFlow: BuildPentagonGeometry(preset); break;
                    case AutoShapeType.PunchedTapeFlow: BuildRibbonGeometry(preset); break;
                    case AutoShapeType.SummingJunctionFlow: BuildArcedCrossPreset(preset); break;
                    case AutoShapeType.OrFlow: BuildDecoratedArcGeometry(preset); break;
                    case AutoShapeType.CollateFlow: InitializeNotchedChevronGeometry(preset); break;
                    case AutoShapeType.SortFlow: BuildDiamondStylePreset(preset); break;
                    case AutoShapeType.ExtractFlow: InitializeTriangleGeometry(preset); break;
                    case AutoShapeType.MergeFlow: BuildTriangleGeometry(preset); break;
                    case AutoShapeType.OfflineStorageFlow: BuildSmallTriangleOutlineGeometry(preset); break;
                    case AutoShapeType.OnlineStorageFlow: BuildChordArcGeometry(preset); break;
                    case AutoShapeType.MagneticTapeFlow: BuildQuarterArcFrameGeometry(preset); break;
                    case AutoShapeType.MagneticDiskFlow: BuildTwoArcLensGeometry(preset); break;
                    case AutoShapeType.MagneticDrumFlow: BuildArcCornerGeometry(preset); break;
                    case AutoShapeType.DisplayFlow: InitializeArrowHeadGeometry(preset); break;
                    case AutoShapeType.DelayFlow: InitializeArcTabGeometry(preset); break;
                    case AutoShapeType.AlternateProcessFlow: InitializeArcSegmentGeometry(preset); break;
                    case AutoShapeType.OffPageConnectorFlow: BuildShieldGeometry(preset); break;
                    case AutoShapeType.BlankButton: AddRectangleGeometry(preset); break;
                    case AutoShapeType.HomeButton: InitializeBevelShapeGeometry(preset); break;
                    case AutoShapeType.HelpButton: AddArcedGeometry(preset); break;
                    case AutoShapeType.InformationButton: InitializeArcShapeGeometry(preset); break;
                    case AutoShapeType.ForwardorNextButton: AddSimpleFrameGeometry(preset); break;
                    case AutoShapeType.BackorPreviousButton: InitDarkenFillPathShape(preset); break;
                    case AutoShapeType.EndButton: AddChamferGeometry(preset); break;
                    case AutoShapeType.BeginningButton: AddBevelPresetGeometry(preset); break;
                    case AutoShapeType.ReturnButton: BuildBevelGeometry(preset); break;
                    case AutoShapeType.DocumentButton: AddCubeGeometry(preset); break;
                    case AutoShapeType.SoundButton: BuildFrameGeometry(preset); break;
                    case AutoShapeType.MovieButton: InitializeScaledShapeGeometry(preset); break;
                    case AutoShapeType.Gear6: BuildPresetGeometry(preset); break;
                    case AutoShapeType.Gear9: InitializePresetGeometry(preset); break;
                    case AutoShapeType.Funnel: BuildArcSegmentPreset(preset); break;
                    case AutoShapeType.MathPlus: PrepareMathPlusPresetGeometry(preset); break;
                    case AutoShapeType.MathMinus: SetupFrameGeometry(preset); break;
                    case AutoShapeType.MathMultiply: SetupTrigGeometry(preset); break;
                    case AutoShapeType.MathDivide: SetupThreeAdjustGeometry(preset); break;
                    case AutoShapeType.MathEqual: SetupTwoAdjustGeometry(preset); break;
                    case AutoShapeType.MathNotEqual: PrepareMathNotEqualPresetGeometry(preset); break;
                    case AutoShapeType.CornerTabs: PrepareCornerTabsPresetGeometry(preset); break;
                    case AutoShapeType.SquareTabs: BuildQuadrantPresetGeometry(preset); break;
                    case AutoShapeType.PlaqueTabs: SetupSplitLinePreset(preset); break;
                    case AutoShapeType.ChartX: PrepareChartXPresetGeometry(preset); break;
                    case AutoShapeType.ChartStar: PrepareChartStarPresetGeometry(preset); break;
                    case AutoShapeType.ChartPlus: PrepareChartPlusPresetGeometry(preset); break;
                    default: // NonPrimitive 或者 Unspecified
                        // Types without a case get one four-point outline. Each point pairs one of
                        // two first arguments with one of two second arguments, and the points
                        // visit all four combinations in turn. No Close follows the last LineTo.
                        var path5 = Geometry.DefaultPreset;
                        path5.MoveTo(ushort.MaxValue - 3, ushort.MaxValue - 4);
                        path5.LineTo(ushort.MaxValue - 5, ushort.MaxValue - 4);
                        path5.LineTo(ushort.MaxValue - 5, ushort.MaxValue - 6);
                        path5.LineTo(ushort.MaxValue - 3, ushort.MaxValue - 6);
                        // path5 is passed by ref, so it has to be a local variable rather than the
                        // DefaultPreset expression itself.
                        preset._paths.Add(ref path5);
                        break;
                }
            }
            // The storage merge depends on whether the caller already carries adjust values.
            // Example: a shape with no adjust values, given a preset with none, receives the
            // preset's storage instance. The same shape given a preset holding adj1 and adj2, as
            // DefineUpArrowPreset builds, receives a Clone instead.
            if (shapeProperties._adjustValues._size == 0)
            {
                if (preset._adjustValues._size == 0)
                {
                    // This is the only branch that assigns the preset's storage without calling
                    // Clone.
                    shapeProperties._shapeGuideStorage = preset._shapeGuideStorage;
                }
                else
                {
                    // The preset has adjust values, so the shape gets its own clone to hold them
                    // rather than the preset's instance.
                    shapeProperties._shapeGuideStorage = preset._shapeGuideStorage.Clone();
                }
            }
            else
            {
                // The caller already has adjust values. The code starts from a clone of the preset
                // storage and lets the caller's current storage override it through
                // OverridePreset, passing the caller's adjust-value list. The merged clone then
                // becomes the shape's storage. OverridePreset has to run before the assignments
                // that follow, because they replace both the old storage and the old adjust-value
                // list.
                var storage = preset._shapeGuideStorage.Clone();
                shapeProperties._shapeGuideStorage.OverridePreset(ref storage, ref shapeProperties._adjustValues);
                shapeProperties._shapeGuideStorage = storage;
            }
            // This runs after the merge because it replaces the adjust-value list that
            // OverridePreset just read. From here on the shape holds the preset's adjust-value
            // indices, such as adj1 and adj2 for the up arrow.
            shapeProperties._adjustValues = preset._adjustValues;
            // When connectable is false, connection sites are left as the caller had them rather
            // than cleared.
            if (connectable)
                shapeProperties._connectionSites = preset._connectionSites;
            // Example: connectable false with adjustHandles null leaves handles untouched.
            // connectable false with adjustHandles true still copies handles. connectable true
            // with adjustHandles false copies sites but not handles.
            var anotherSet = adjustHandles == null ? connectable : adjustHandles.Value;
            if (anotherSet)
                shapeProperties._adjustHandles = preset._adjustHandles;
            // Guides, paths and the text rectangle are copied on every call, whatever the two
            // flags say.
            shapeProperties._shapeGuides = preset._shapeGuides;
            shapeProperties._paths = preset._paths;
            shapeProperties._textRect = preset._textRect;
        }

        /// <summary>
        /// Builds the preset used by the UpArrow case: two adjust values, the guides derived from
        /// them, two adjust handles, four connection sites, a text rectangle and one closed
        /// seven-point path. Values cast from ushort.MaxValue minus a small number are passed in
        /// the same argument positions as guide indices such as y1Idx. They are kept exactly as
        /// written here and must not be renumbered. Each guide refers only to constants, those
        /// values or guides created above it.
        /// </summary>
        private static void DefineUpArrowPreset(ShapeProperties preset)
        {
            // This is a short alias for the shared guide storage. Every Add below returns the
            // index that later arguments use to refer to the new guide.
            ref var _ = ref preset._shapeGuideStorage;

            ref var _adjustValues = ref preset._adjustValues;
            // adj1 and adj2 both start at BLOCK_ARC_SIZE_ADJUSTMENT and are registered in
            // _adjustValues. That list is copied to the shape at the end of
            // GetBuiltinShapeProperties and is what a later call passes to OverridePreset.
            var adj1Idx = (_.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT)));
            _adjustValues.Add(adj1Idx);
            var adj2Idx = (_.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT)));
            _adjustValues.Add(adj2Idx);

            ref var _shapeGuides = ref preset._shapeGuides;
            // maxAdj2 is built only from SHAPE_GUIDE_ADJUSTMENT and two ushort.MaxValue-based
            // values, so it does not change with either adjust value. It serves as the upper bound
            // for both a2 and the second handle.
            var maxAdj2Idx = _.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, (ushort)(ushort.MaxValue - 2), (ushort)(ushort.MaxValue - 18)));
            _shapeGuides.Add(maxAdj2Idx);
            // a1 and a2 apply the pin formula to the raw adjust values. Both use a lower bound of
            // 0; the upper bound is SHAPE_GUIDE_ADJUSTMENT for a1 and maxAdj2 for a2. Every later
            // guide reads a1 or a2, never adj1 or adj2 directly.
            var a1Idx = _.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1Idx, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(a1Idx);
            var a2Idx = _.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2Idx, maxAdj2Idx));
            _shapeGuides.Add(a2Idx);
            // dy1 scales a2 by a ushort.MaxValue-based value over SHAPE_GUIDE_ADJUSTMENT, and y1
            // offsets another such value by dy1. y1 is shared by four path points, the second
            // handle and two connection sites, so changing it moves all of them together.
            var dy1Idx = _.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)(ushort.MaxValue - 18), a2Idx, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(dy1Idx);
            var y1Idx = _.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)(ushort.MaxValue - 4), dy1Idx, 0d));
            _shapeGuides.Add(y1Idx);
            // dx1 uses twice SHAPE_GUIDE_ADJUSTMENT as its divisor, unlike dy1. x1 and x2 use the
            // same base and differ only in whether dx1 sits in the subtract slot or the add slot.
            // Reading AddSubtract as first plus second minus third, with a1 at
            // SHAPE_GUIDE_ADJUSTMENT, dx1 is half the scaled value and x1 and x2 sit that far
            // either side of the base.
            var dx1Idx = _.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)(ushort.MaxValue - 1), a1Idx, SHAPE_GUIDE_ADJUSTMENT * 2d));
            _shapeGuides.Add(dx1Idx);
            var x1Idx = _.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)(ushort.MaxValue - 8), 0d, dx1Idx));
            _shapeGuides.Add(x1Idx);
            var x2Idx = _.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)(ushort.MaxValue - 8), dx1Idx, 0d));
            _shapeGuides.Add(x2Idx);
            // dy2 combines x1, dy1 and another ushort.MaxValue-based value, and y2 is y1 minus
            // dy2. In this builder, y2 is read only as a coordinate of the text rectangle.
            var dy2Idx = _.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, x1Idx, dy1Idx, (ushort)(ushort.MaxValue - 25)));
            _shapeGuides.Add(dy2Idx);
            var y2Idx = (_.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y1Idx, 0d, dy2Idx)));

            ref var _adjustHandles = ref preset._adjustHandles;
            // The first handle moves adj1 between 0 and SHAPE_GUIDE_ADJUSTMENT and is placed at
            // x1. The second moves adj2 between 0 and maxAdj2 and is placed at y1. Each handle's
            // range equals the pin bounds of a1 or a2, so no handle position yields an adjust
            // value that the pin guides would cut back.
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1Idx, 0d, SHAPE_GUIDE_ADJUSTMENT, x1Idx, (ushort)(ushort.MaxValue - 6), true));
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2Idx, 0d, maxAdj2Idx, (ushort)(ushort.MaxValue - 3), y1Idx, false));

            ref var _connectionSites = ref preset._connectionSites;
            // There are four sites. The second and fourth share y1. The fourth uses 0 as its first
            // argument where the others pass ushort.MaxValue-based values. The first site's last
            // two arguments equal the coordinates of the path's final point.
            _connectionSites.Add(new ConnectionSite((ushort)(ushort.MaxValue - 9), (ushort)(ushort.MaxValue - 8), (ushort)(ushort.MaxValue - 4)));
            _connectionSites.Add(new ConnectionSite((ushort)(ushort.MaxValue - 13), (ushort)(ushort.MaxValue - 3), y1Idx));
            _connectionSites.Add(new ConnectionSite((ushort)(ushort.MaxValue - 15), (ushort)(ushort.MaxValue - 8), (ushort)(ushort.MaxValue - 6)));
            _connectionSites.Add(new ConnectionSite(0d, (ushort)(ushort.MaxValue - 5), y1Idx));

            // The text area runs from x1 to x2, the same pair that bounds the narrow stretch of
            // the path, so text width follows adj1 through a1 and dx1.
            preset._textRect = new AdjRect(x1Idx, y2Idx, x2Idx, (ushort)(ushort.MaxValue - 6));

            // The outline starts at a point on y1 and moves in to x1. It runs along x1 to the
            // coordinate also used by the first handle, crosses to x2, and returns to y1. It then
            // goes out to the opposite point on y1 and on to a point on the base that x1 and x2
            // are offset from. Close joins that last point back to the start.
            var p = Geometry.DefaultPreset;
            p.MoveTo((ushort)(ushort.MaxValue - 3), y1Idx);
            p.LineTo(x1Idx, y1Idx);
            p.LineTo(x1Idx, (ushort)(ushort.MaxValue - 6));
            p.LineTo(x2Idx, (ushort)(ushort.MaxValue - 6));
            p.LineTo(x2Idx, y1Idx);
            p.LineTo((ushort)(ushort.MaxValue - 5), y1Idx);
            p.LineTo((ushort)(ushort.MaxValue - 8), (ushort)(ushort.MaxValue - 4));
            p.Close();
            // This is the only path for this preset, and it is added after Close.
            preset._paths.Add(ref p);
        }
    }
}
