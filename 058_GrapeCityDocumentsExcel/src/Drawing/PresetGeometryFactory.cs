/*
 * Maps each auto shape type and connector type to a geometry model by calling one builder method
 * per type, and supplies a shared list of named guide formulas. Callers reach the factory only
 * through Instance, which keeps one factory per thread. The geometry cache and the guide list
 * therefore belong to that thread's factory and are never shared with another thread.
 * GetAutoShapeGeometry looks in the cache, keyed by the enum member's name, before building, so
 * each shape type is built at most once per thread. GetConnectorGeometry has no cache and runs its
 * builder on every call, while Guides is built on first read and then reused.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Creates and caches preset geometry definitions for auto shapes and connectors.
    /// </summary>
    internal partial class PresetGeometryFactory 
    {
        /// <summary>
        /// Per-thread instance of the factory.
        /// </summary>
        [ThreadStatic]
        private static PresetGeometryFactory instance = null;

        /// <summary>
        /// Cache of auto shape geometries for this factory, and so for the current thread, keyed by
        /// AutoShapeType.ToString() rather than by the enum value. An entry is added on the first
        /// request for each distinct key and is never removed or replaced, so the dictionary holds
        /// at most one entry per distinct key ever requested. A value can be null, for a type the
        /// switch does not handle. Every later call returns the stored reference, so changing a
        /// returned model changes it for all later callers on the thread.
        /// </summary>
        private Dictionary<string, GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel>
            geometryCache = 
            new Dictionary<string, GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel>();

        /// <summary>
        /// Backing field for Guides. It stays null until the first read of that property, and from
        /// then on the same list instance is handed out for the life of this factory.
        /// </summary>
        private List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair> guideList = null;

        /// <summary>Initializes a new instance of the <see cref="PresetGeometryFactory"/>  class.</summary>
        private PresetGeometryFactory()
        {
        }

        /// <summary>
        /// Gets instance of type
        /// <see cref="GrapeCity.Documents.Excel.Drawing.PresetGeometryFactory"/>
        /// </summary>
        public static PresetGeometryFactory Instance
        {
            // The backing field is [ThreadStatic], so each thread sees its own copy, starting at
            // null. The first read on a thread builds a new factory, and later reads on that
            // thread return it. No lock is needed because no other thread can see the field. As a
            // result, two threads asking for the same shape receive different model objects, each
            // from its own cache. A pooled thread keeps its factory and caches alive across
            // unrelated work items.
            get
            {
                // The initializer of a [ThreadStatic] field runs only once, not once per thread.
                // It sets null, which is also the default, so every thread still starts with null
                // here and takes this branch on its first access.
                if (PresetGeometryFactory.instance == null)
                {
                    // The constructor is private, so this is the only place a factory is created.
                    // A new instance starts with an empty cache and no guide list.
                    PresetGeometryFactory.instance = new PresetGeometryFactory();
                }
                // Every later read on this thread returns this same factory object.
                return PresetGeometryFactory.instance;
            }
        }

        /// <summary>Create oOXML shape.</summary>
        /// <returns>OOXML shape of type custgeom</returns>
        public GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel GetAutoShapeGeometry(AutoShapeType shapeType)
        {
            // The method returns the geometry for shapeType, building it only on a cache miss. The
            // variable starts as null, so a shape type that matches none of the cases below stays
            // null, and that null is then cached and returned.
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = null;
            // The key is the enum member's name, so AutoShapeType.Rectangle is stored under
            // "Rectangle". A value not defined in the enum formats as its number and gets its own
            // entry under those digits. When TryGetValue finds a key, the method skips the switch
            // and returns the stored reference, even if that reference is null. This means an
            // unhandled type is remembered after its first miss rather than being checked again.
            if (!geometryCache.TryGetValue(shapeType.ToString(), out geometry))
            {
                // Each case calls exactly one builder and then breaks. There is no default branch,
                // so any member not listed leaves geometry null. Builder names do not follow shape
                // names: Rectangle goes to CreateGeometry7 and Oval goes to
                // CreateAngledShapeGeometry. To change a particular shape, find its builder
                // through this switch rather than by guessing from names.
                switch (shapeType)
                {
                    // On the first call for Rectangle on a thread, no "Rectangle" key is found.
                    // CreateGeometry7 runs here, its result is stored under "Rectangle", and that
                    // result is returned. A second call on the same thread finds the key and
                    // returns the stored object without running this case.
                    case AutoShapeType.Rectangle:
                        {
                            geometry = this.CreateGeometry7();
                            break;
                        }

                    case AutoShapeType.Parallelogram:
                        {
                            geometry = this.CreateRoundRectGeometry5();
                            break;
                        }

                    case AutoShapeType.Trapezoid:
                        {
                            geometry = this.CreateRoundRectGeometry8();
                            break;
                        }

                    case AutoShapeType.Diamond:
                        {
                            geometry = this.BuildInnerRectGeometry();
                            break;
                        }

                    case AutoShapeType.RoundedRectangle:
                        {
                            geometry = this.CreateSingleAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.Octagon:
                        {
                            geometry = this.CreateOneAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.IsoscelesTriangle:
                        {
                            geometry = this.CreateRoundCornerGeometry();
                            break;
                        }

                    case AutoShapeType.RightTriangle:
                        {
                            geometry = this.CreateHalfSizeGeometry();
                            break;
                        }

                    case AutoShapeType.Oval:
                        {
                            geometry = this.CreateAngledShapeGeometry();
                            break;
                        }

                    case AutoShapeType.Hexagon:
                        {
                            geometry = this.CreateAdjustableGeometry2();
                            break;
                        }

                    case AutoShapeType.Cross:
                        {
                            geometry = this.CreateAdjustableGeometry3();
                            break;
                        }

                    case AutoShapeType.RegularPentagon:
                        {
                            geometry = this.CreateEllipseGeometry2();
                            break;
                        }

                    case AutoShapeType.Can:
                        {
                            geometry = this.BuildRoundedCornerGeometry();
                            break;
                        }

                    case AutoShapeType.Cube:
                        {
                            geometry = this.BuildShadedGeometry();
                            break;
                        }

                    case AutoShapeType.Bevel:
                        {
                            geometry = this.BuildPresetGeometry();
                            break;
                        }

                    case AutoShapeType.FoldedCorner:
                        {
                            geometry = this.BuildRoundedRectGeometry();
                            break;
                        }

                    case AutoShapeType.SmileyFace:
                        {
                            geometry = this.CreateVariantOneGeometry();
                            break;
                        }

                    case AutoShapeType.Donut:
                        {
                            geometry = this.CreateRoundRectGeometry2();
                            break;
                        }

                    case AutoShapeType.NoSymbol:
                        {
                            geometry = this.CreateArcGeometry3();
                            break;
                        }

                    case AutoShapeType.BlockArc:
                        {
                            geometry = this.CreateDefinition();
                            break;
                        }

                    case AutoShapeType.Heart:
                        {
                            geometry = this.CreateFixedShape();
                            break;
                        }

                    case AutoShapeType.LightningBolt:
                        {
                            geometry = this.BuildFullGeometry();
                            break;
                        }

                    case AutoShapeType.Sun:
                        {
                            geometry = this.CreateAdjustableGeometry4();
                            break;
                        }

                    case AutoShapeType.Moon:
                        {
                            geometry = this.CreateArcShapeGeometry();
                            break;
                        }

                    case AutoShapeType.Arc:
                        {
                            geometry = BuildArcGeometry3();
                            break;
                        }

                    case AutoShapeType.DoubleBracket:
                        {
                            geometry = this.CreateRoundRectGeometry();
                            break;
                        }

                    case AutoShapeType.DoubleBrace:
                        {
                            geometry = this.CreateGeometry();
                            break;
                        }

                    case AutoShapeType.Plaque:
                        {
                            geometry = this.BuildDiagonalCornerGeometry();
                            break;
                        }

                    case AutoShapeType.LeftBracket:
                        {
                            geometry = this.CreateSingleAdjustDefinition();
                            break;
                        }

                    case AutoShapeType.RightBracket:
                        {
                            geometry = this.CreateSingleAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.LeftBrace:
                        {
                            geometry = this.CreateDoubleAdjustDefinition();
                            break;
                        }

                    case AutoShapeType.RightBrace:
                        {
                            geometry = this.CreateDoubleAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.RightArrow:
                        {
                            geometry = this.BuildTwoAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.LeftArrow:
                        {
                            geometry = this.CreateGeometryWithTwoAdjustments();
                            break;
                        }

                    case AutoShapeType.UpArrow:
                        {
                            geometry = this.BuildPresetGeometryVariant();
                            break;
                        }

                    case AutoShapeType.DownArrow:
                        {
                            geometry = this.BuildAlternateGeometry();
                            break;
                        }

                    case AutoShapeType.LeftRightArrow:
                        {
                            geometry = this.BuildPresetGeometry3();
                            break;
                        }

                    case AutoShapeType.UpDownArrow:
                        {
                            geometry = this.BuildPresetGeometry4();
                            break;
                        }

                    case AutoShapeType.QuadArrow:
                        {
                            geometry = this.BuildGeometryDefinition2();
                            break;
                        }

                    case AutoShapeType.LeftRightUpArrow:
                        {
                            geometry = this.BuildGeometry7();
                            break;
                        }

                    case AutoShapeType.BentArrow:
                        {
                            geometry = CreateGeometryWithFourAdjustments2();
                            break;
                        }

                    case AutoShapeType.UTurnArrow:
                        {
                            geometry = this.CreateGeometry8();
                            break;
                        }

                    case AutoShapeType.LeftUpArrow:
                        {
                            geometry = this.BuildRoundedCalloutGeometry();
                            break;
                        }

                    case AutoShapeType.BentUpArrow:
                        {
                            geometry = this.CreatePinnedHandleGeometry();
                            break;
                        }

                    case AutoShapeType.CurvedRightArrow:
                        {
                            geometry = this.BuildGeometry2();
                            break;
                        }

                    case AutoShapeType.CurvedLeftArrow:
                        {
                            geometry = this.CreateGeometry4();
                            break;
                        }

                    case AutoShapeType.CurvedUpArrow:
                        {
                            geometry = this.CreateGeometryDefinition();
                            break;
                        }

                    case AutoShapeType.CurvedDownArrow:
                        {
                            geometry = this.CreateShapeDefinition();
                            break;
                        }

                    case AutoShapeType.StripedRightArrow:
                        {
                            geometry = this.CreateShapeGeometry4();
                            break;
                        }

                    case AutoShapeType.NotchedRightArrow:
                        {
                            geometry = this.CreateTwoAdjustGeometry3();
                            break;
                        }

                    case AutoShapeType.Pentagon:
                        {
                            geometry = this.CreateRoundedRectangleGeometry();
                            break;
                        }

                    case AutoShapeType.Chevron:
                        {
                            geometry = this.BuildRoundRectGeometry();
                            break;
                        }

                    case AutoShapeType.RightArrowCallout:
                        {
                            geometry = this.BuildFourAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.LeftArrowCallout:
                        {
                            geometry = this.CreateGeometryWithFourAdjustments();
                            break;
                        }

                    case AutoShapeType.UpArrowCallout:
                        {
                            geometry = this.BuildGeometry13();
                            break;
                        }

                    case AutoShapeType.DownArrowCallout:
                        {
                            geometry = this.CreateAdjustableShapeGeometry();
                            break;
                        }

                    case AutoShapeType.LeftRightArrowCallout:
                        {
                            geometry = this.CreateShapeGeometry();
                            break;
                        }

                    case AutoShapeType.UpDownArrowCallout:
                        {
                            geometry = this.CreateRoundRectGeometry9();
                            break;
                        }

                    case AutoShapeType.QuadArrowCallout:
                        {
                            geometry = this.BuildGeometry8();
                            break;
                        }

                    case AutoShapeType.CircularArrow:
                        {
                            geometry = this.BuildGeometryDefinition();
                            break;
                        }

                    case AutoShapeType.FlowchartProcess:
                        {
                            geometry = this.CreateGeometryVariantB();
                            break;
                        }

                    case AutoShapeType.FlowchartAlternateProcess:
                        {
                            geometry = this.CreateGuideDrivenGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartDecision:
                        {
                            geometry = this.CreateFramedGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartData:
                        {
                            geometry = this.BuildFoldedCorner();
                            break;
                        }

                    case AutoShapeType.FlowchartPredefinedProcess:
                        {
                            geometry = this.BuildCornerGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartInternalStorage:
                        {
                            geometry = this.CreateBasicGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartDocument:
                        {
                            geometry = this.BuildCan();
                            break;
                        }

                    case AutoShapeType.FlowchartMultidocument:
                        {
                            geometry = this.BuildGeometry4();
                            break;
                        }

                    case AutoShapeType.FlowchartTerminator:
                        {
                            geometry = this.CreateRoundRectGeometry3();
                            break;
                        }

                    case AutoShapeType.FlowchartPreparation:
                        {
                            geometry = this.CreateGeometryVariantA();
                            break;
                        }

                    case AutoShapeType.FlowchartManualInput:
                        {
                            geometry = this.BuildQuadrilateralGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartManualOperation:
                        {
                            geometry = this.BuildPolygonGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartConnector:
                        {
                            geometry = this.CreateRotatedArcGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartOffpageConnector:
                        {
                            geometry = this.CreateArrowGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartCard:
                        {
                            geometry = this.CreateGeometryVariantC();
                            break;
                        }

                    case AutoShapeType.FlowchartPunchedTape:
                        {
                            geometry = this.CreateGeometryVariantD();
                            break;
                        }

                    case AutoShapeType.FlowchartSummingJunction:
                        {
                            geometry = this.CreateCircleGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartOr:
                        {
                            geometry = this.BuildEllipseGeometry2();
                            break;
                        }

                    case AutoShapeType.FlowchartCollate:
                        {
                            geometry = this.CreateCornerGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartSort:
                        {
                            geometry = this.CreateTriangleGeometry2();
                            break;
                        }

                    case AutoShapeType.FlowchartExtract:
                        {
                            geometry = this.BuildQuarterShape();
                            break;
                        }

                    case AutoShapeType.FlowchartMerge:
                        {
                            geometry = this.BuildTriangleGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartStoredData:
                        {
                            geometry = this.CreateArcGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartDelay:
                        {
                            geometry = this.BuildEllipse();
                            break;
                        }

                    case AutoShapeType.FlowchartSequentialAccessStorage:
                        {
                            geometry = this.BuildEllipseGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartMagneticDisk:
                        {
                            geometry = this.CreateFormulaGeometryA();
                            break;
                        }

                    case AutoShapeType.FlowchartDirectAccessStorage:
                        {
                            geometry = this.CreateFormulaGeometryB();
                            break;
                        }

                    case AutoShapeType.FlowchartDisplay:
                        {
                            geometry = this.BuildBevelShape();
                            break;
                        }

                    case AutoShapeType.Explosion1:
                        {
                            geometry = this.BuildGeometry5();
                            break;
                        }

                    case AutoShapeType.Explosion2:
                        {
                            geometry = this.BuildGeometry6();
                            break;
                        }

                    case AutoShapeType.Shape4pointStar:
                        {
                            geometry = this.CreateSingleAdjustShapeDefinition();
                            break;
                        }

                    case AutoShapeType.Shape5pointStar:
                        {
                            geometry = this.CreateTripleAdjustShapeDefinition();
                            break;
                        }

                    case AutoShapeType.Shape8pointStar:
                        {
                            geometry = this.CreateAdjustableShape2();
                            break;
                        }

                    case AutoShapeType.Shape16pointStar:
                        {
                            geometry = this.BuildGeometry11();
                            break;
                        }

                    case AutoShapeType.Shape24pointStar:
                        {
                            geometry = this.BuildShapeGeometry2();
                            break;
                        }

                    case AutoShapeType.Shape32pointStar:
                        {
                            geometry = this.BuildGeometry12();
                            break;
                        }

                    case AutoShapeType.UpRibbon:
                        {
                            geometry = this.BuildGeometry9();
                            break;
                        }

                    case AutoShapeType.DownRibbon:
                        {
                            geometry = this.BuildShapeGeometry();
                            break;
                        }

                    case AutoShapeType.CurvedUpRibbon:
                        {
                            geometry = this.BuildGeometry3();
                            break;
                        }

                    case AutoShapeType.CurvedDownRibbon:
                        {
                            geometry = this.BuildPresetGeometry2();
                            break;
                        }

                    case AutoShapeType.VerticalScroll:
                        {
                            geometry = this.BuildGeometry14();
                            break;
                        }

                    case AutoShapeType.HorizontalScroll:
                        {
                            geometry = this.BuildShapeDefinition();
                            break;
                        }

                    case AutoShapeType.Wave:
                        {
                            geometry = this.BuildAdjustableShapeGeometry();
                            break;
                        }

                    case AutoShapeType.DoubleWave:
                        {
                            geometry = this.BuildDefaultGeometry();
                            break;
                        }

                    case AutoShapeType.RectangularCallout:
                        {
                            geometry = this.CreateGeometry9();
                            break;
                        }

                    case AutoShapeType.RoundedRectangularCallout:
                        {
                            // RoundedRectangularCallout and Balloon both call BuildBevelGeometry.
                            // They are cached under different names, so the builder runs once for
                            // each of them on a thread, and a change to it affects both shapes.
                            geometry = this.BuildBevelGeometry();
                            break;
                        }

                    case AutoShapeType.OvalCallout:
                        {
                            geometry = this.BuildArcShapeGeometry();
                            break;
                        }

                    case AutoShapeType.CloudCallout:
                        {
                            geometry = this.CreateGeometry3();
                            break;
                        }

                    // LineCallout1, LineCallout2 and LineCallout1BorderandAccentBar all call
                    // CreateFourAdjustGeometry. The cache key is the enum name, so each of the
                    // three gets its own builder call on first request and its own cache entry. A
                    // change to this builder affects all three shape types.
                    case AutoShapeType.LineCallout1:
                        {
                            geometry = this.CreateFourAdjustGeometry();
                            break;
                        }

                    // LineCallout2 uses the same builder as LineCallout1 rather than one of its
                    // own.
                    case AutoShapeType.LineCallout2:
                        {
                            geometry = this.CreateFourAdjustGeometry();
                            break;
                        }

                    // The three-segment variants do not share a builder. LineCallout3 uses
                    // CreateSixAdjustGeometry, LineCallout3NoBorder uses CreateSixAdjustShape, and
                    // LineCallout3BorderandAccentBar uses CreateSixAdjustGeometry2.
                    case AutoShapeType.LineCallout3:
                        {
                            geometry = this.CreateSixAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.LineCallout4:
                        {
                            geometry = this.BuildGeometry();
                            break;
                        }

                    case AutoShapeType.LineCallout1AccentBar:
                        {
                            // CreateFourAdjustGeometry2 serves LineCallout1AccentBar here and also
                            // LineCallout1NoBorder and LineCallout2NoBorder further down. Like the
                            // other shared builders, it runs once per enum name per thread. This
                            // call, like several accent-bar and action-button cases, has no this
                            // qualifier, which makes no difference to the result.
                            geometry = CreateFourAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.LineCallout2AccentBar:
                        {
                            // LineCallout2AccentBar uses CreateFourAdjustGeometry4.
                            // LineCallout2NoBorder instead shares CreateFourAdjustGeometry2 with
                            // the one-segment variants.
                            geometry = CreateFourAdjustGeometry4();
                            break;
                        }

                    case AutoShapeType.LineCallout3AccentBar:
                        {
                            geometry = BuildSixHandleGeometry();
                            break;
                        }

                    case AutoShapeType.LineCallout4AccentBar:
                        {
                            geometry = BuildEightHandleGeometry();
                            break;
                        }

                    case AutoShapeType.LineCallout1NoBorder:
                        {
                            // This is the same builder as LineCallout1AccentBar, so changes to
                            // CreateFourAdjustGeometry2 reach all three shape types that route to
                            // it.
                            geometry = CreateFourAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.LineCallout2NoBorder:
                        {
                            geometry = CreateFourAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.LineCallout3NoBorder:
                        {
                            geometry = this.CreateSixAdjustShape();
                            break;
                        }

                    case AutoShapeType.LineCallout4NoBorder:
                        {
                            geometry = this.CreateEightAdjustShape();
                            break;
                        }

                    case AutoShapeType.LineCallout1BorderandAccentBar:
                        {
                            // This is the third shape type routed to CreateFourAdjustGeometry,
                            // after LineCallout1 and LineCallout2. LineCallout2BorderandAccentBar,
                            // just below, uses CreateFourAdjustGeometry3 instead.
                            geometry = this.CreateFourAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.LineCallout2BorderandAccentBar:
                        {
                            geometry = this.CreateFourAdjustGeometry3();
                            break;
                        }

                    case AutoShapeType.LineCallout3BorderandAccentBar:
                        {
                            geometry = this.CreateSixAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.LineCallout4BorderandAccentBar:
                        {
                            geometry = this.CreateEightAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.ActionButtonCustom:
                        {
                            geometry = BuildSimpleGeometry2();
                            break;
                        }

                    case AutoShapeType.ActionButtonHome:
                        {
                            geometry = BuildPresetGeometry6();
                            break;
                        }

                    case AutoShapeType.ActionButtonHelp:
                        {
                            geometry = BuildShapeDefinition3();
                            break;
                        }

                    case AutoShapeType.ActionButtonInformation:
                        {
                            geometry = BuildGeometry16();
                            break;
                        }

                    case AutoShapeType.ActionButtonBackorPrevious:
                        {
                            geometry = CreateGeometry10();
                            break;
                        }

                    case AutoShapeType.ActionButtonForwardorNext:
                        {
                            geometry = BuildPresetGeometry5();
                            break;
                        }

                    case AutoShapeType.ActionButtonBeginning:
                        {
                            geometry = BuildDefaultGeometry2();
                            break;
                        }

                    case AutoShapeType.ActionButtonEnd:
                        {
                            geometry = BuildGeometry15();
                            break;
                        }

                    case AutoShapeType.ActionButtonReturn:
                        {
                            geometry = CreateGeometry11();
                            break;
                        }

                    case AutoShapeType.ActionButtonDocument:
                        {
                            geometry = CreateCustomGeometry();
                            break;
                        }

                    case AutoShapeType.ActionButtonSound:
                        {
                            geometry = CreateGeometry12();
                            break;
                        }

                    case AutoShapeType.ActionButtonMovie:
                        {
                            geometry = BuildGeometry17();
                            break;
                        }

                    case AutoShapeType.Balloon:
                        {
                            // Balloon reuses the builder of RoundedRectangularCallout but is
                            // cached under its own key "Balloon".
                            geometry = this.BuildBevelGeometry();
                            break;
                        }

                    case AutoShapeType.FlowchartOfflineStorage:
                        {
                            geometry = this.CreateTriangleGeometry();
                            break;
                        }

                    case AutoShapeType.LeftRightRibbon:
                        {
                            geometry = this.CreateShapeGeometry2();
                            break;
                        }

                    case AutoShapeType.DiagonalStripe:
                        {
                            geometry = this.BuildRoundRectGeometry2();
                            break;
                        }

                    case AutoShapeType.Pie:
                        {
                            geometry = this.BuildArcGeometry2();
                            break;
                        }

                    case AutoShapeType.NonIsoscelesTrapezoid:
                        {
                            geometry = this.CreateTwoAdjustGeometry2();
                            break;
                        }

                    case AutoShapeType.Decagon:
                        {
                            geometry = BuildEllipseBasedGeometry();
                            break;
                        }

                    case AutoShapeType.Heptagon:
                        {
                            geometry = this.CreateFrameGeometry();
                            break;
                        }

                    case AutoShapeType.Dodecagon:
                        {
                            geometry = this.CreateEllipseGeometry();
                            break;
                        }

                    case AutoShapeType.Star6Point:
                        {
                            geometry = this.CreatePresetGeometry2();
                            break;
                        }

                    case AutoShapeType.Star7Point:
                        {
                            geometry = this.CreateShapeDefinition2();
                            break;
                        }

                    case AutoShapeType.Star10Point:
                        {
                            geometry = this.BuildGeometry10();
                            break;
                        }

                    case AutoShapeType.Star12Point:
                        {
                            geometry = this.CreateShapeGeometry3();
                            break;
                        }

                    case AutoShapeType.Round1Rectangle:
                        {
                            geometry = this.BuildSingleAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.Round2SameRectangle:
                        {
                            geometry = this.CreateRoundRectGeometry6();
                            break;
                        }

                    case AutoShapeType.Round2DiagRectangle:
                        {
                            geometry = this.BuildDualAdjustGeometry();
                            break;
                        }

                    case AutoShapeType.SnipRoundRectangle:
                        {
                            geometry = this.CreateRoundRectGeometry7();
                            break;
                        }

                    case AutoShapeType.Snip1Rectangle:
                        {
                            geometry = this.CreateVariantTwoGeometry();
                            break;
                        }

                    case AutoShapeType.Snip2SameRectangle:
                        {
                            geometry = this.CreateVariantTwoGeometry2();
                            break;
                        }

                    case AutoShapeType.Snip2DiagRectangle:
                        {
                            geometry = this.CreateVariantOneGeometry2();
                            break;
                        }

                    case AutoShapeType.Frame:
                        {
                            geometry = this.BuildSnippedRectGeometry();
                            break;
                        }

                    case AutoShapeType.HalfFrame:
                        {
                            geometry = this.CreateAdjustableShape();
                            break;
                        }

                    case AutoShapeType.Tear:
                        {
                            geometry = this.CreateSimpleGeometry();
                            break;
                        }

                    case AutoShapeType.Chord:
                        {
                            geometry = this.BuildArcGeometry();
                            break;
                        }

                    case AutoShapeType.Corner:
                        {
                            geometry = this.CreateAdjustableGeometry();
                            break;
                        }

                    case AutoShapeType.MathPlus:
                        {
                            geometry = this.CreateAdjustableShapeGeometry2();
                            break;
                        }

                    case AutoShapeType.MathMinus:
                        {
                            geometry = this.CreateRoundRectGeometry4();
                            break;
                        }

                    case AutoShapeType.MathMultiply:
                        {
                            geometry = this.CreateChordGeometry();
                            break;
                        }

                    case AutoShapeType.MathDivide:
                        {
                            geometry = this.BuildPrimaryShape();
                            break;
                        }

                    case AutoShapeType.MathEqual:
                        {
                            geometry = this.BuildAlternateShape();
                            break;
                        }

                    case AutoShapeType.MathNotEqual:
                        {
                            geometry = this.CreateGeometry6();
                            break;
                        }

                    case AutoShapeType.CornerTabs:
                        {
                            geometry = this.CreateInsetGeometry();
                            break;
                        }

                    case AutoShapeType.SquareTabs:
                        {
                            geometry = this.CreateArcGeometry4();
                            break;
                        }

                    case AutoShapeType.PlaqueTabs:
                        {
                            geometry = this.CreateBasicGeometry2();
                            break;
                        }

                    case AutoShapeType.Gear6:
                        {
                            geometry = this.CreatePresetGeometry();
                            break;
                        }

                    case AutoShapeType.Gear9:
                        {
                            geometry = this.CreateGeometry5();
                            break;
                        }

                    case AutoShapeType.Funnel:
                        {
                            geometry = this.CreateArcGeometry2();
                            break;
                        }

                    case AutoShapeType.PieWedge:
                        {
                            geometry = this.BuildEllipseArcGeometry();
                            break;
                        }

                    case AutoShapeType.LeftCircularArrow:
                        {
                            geometry = this.CreateBlockArcGeometry();
                            break;
                        }

                    case AutoShapeType.LeftRightCircularArrow:
                        {
                            geometry = this.BuildShapeDefinition2();
                            break;
                        }

                    case AutoShapeType.SwooshArrow:
                        {
                            geometry = this.CreateAdjustableGeometry5();
                            break;
                        }

                    case AutoShapeType.Cloud:
                        {
                            geometry = this.CreateGeometry2();
                            break;
                        }

                    case AutoShapeType.ChartX:
                        {
                            geometry = this.BuildSquareGeometry();
                            break;
                        }

                    case AutoShapeType.ChartStar:
                        {
                            geometry = this.BuildTenUnitMarkerGeometry();
                            break;
                        }

                    case AutoShapeType.ChartPlus:
                        {
                            geometry = this.BuildTenUnitFrameGeometry();
                            break;
                        }

                    // LineInverse is the last member handled. Any AutoShapeType member not named
                    // in this switch reaches the Add below with geometry still null.
                    case AutoShapeType.LineInverse:
                        {
                            geometry = this.BuildMirroredPath();
                            break;
                        }
                }
                // This line is reached only after a cache miss, so the key is not yet present on
                // this thread and Add does not hit a duplicate key. The stored value can be null
                // when no case matched, and later calls for that type get that null straight from
                // the cache.
                geometryCache.Add(shapeType.ToString(), geometry);
            }
            // Returns the cached reference itself, whether it was just built or found in the
            // cache, so all callers on the thread share one object per shape type.
            return geometry;
        }

        /// <summary>Create oOXML shape.</summary>
        /// <returns>OOXML shape of type custgeom</returns>
        public GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel GetConnectorGeometry(GrapeCity.Documents.Excel.Drawing.OOModels.AutoShapeType2 connectorType)
        {
            // Nothing is read from or written to a cache here, so each call runs the builder again
            // and returns whatever it produces. The variable starts as null, so a connector type
            // that is not listed returns null.
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = null;
            // The switch covers ten members: line, straightConnector1, bentConnector2 to
            // bentConnector5, and curvedConnector2 to curvedConnector5. There is no default, so
            // any other AutoShapeType2 member leaves geometry null.
            switch (connectorType)
            {
                // line and straightConnector1 share one case body, so both get the result of
                // CreateRectangleShape.
                case OOModels.AutoShapeType2.line:
                case OOModels.AutoShapeType2.straightConnector1:
                    {
                        geometry = this.CreateRectangleShape();
                        break;
                    }
                // Each bent connector from 2 to 5 calls a different builder, and so does each
                // curved connector from 2 to 5; none of the eight shares a builder with another.
                case OOModels.AutoShapeType2.bentConnector2:
                    {
                        geometry = this.CreateGeometryWithNoAdjustments();
                        break;
                    }
                case OOModels.AutoShapeType2.bentConnector3:
                    {
                        geometry = this.CreateGeometryWithOneAdjustment();
                        break;
                    }
                case OOModels.AutoShapeType2.bentConnector4:
                    {
                        geometry = this.CreateTwoHandleGeometry();
                        break;
                    }
                case OOModels.AutoShapeType2.bentConnector5:
                    {
                        geometry = this.CreateThreeHandleGeometry();
                        break;
                    }
                case OOModels.AutoShapeType2.curvedConnector2:
                    {
                        geometry = this.BuildSimpleGeometry();
                        break;
                    }
                case OOModels.AutoShapeType2.curvedConnector3:
                    {
                        geometry = this.BuildAdjustableGeometry();
                        break;
                    }
                case OOModels.AutoShapeType2.curvedConnector4:
                    {
                        geometry = this.CreateTwoAdjustGeometry();
                        break;
                    }
                case OOModels.AutoShapeType2.curvedConnector5:
                    {
                        geometry = this.CreateThreeAdjustGeometry();
                        break;
                    }
            }
            // An unhandled connector type yields null here rather than an exception.
            return geometry;
        }

        /// <summary>
        /// Gets the shared collection of gdLst elements.
        /// </summary>
        public List<Excel.Drawing.OOModels.NameValuePair> Guides
        {
            // Creates the list on the first read through this factory and returns the same
            // instance afterwards, so all callers on a thread share one list. Adding, removing or
            // editing entries through the returned list changes what every later caller on that
            // thread sees. Because the factory is per thread, each thread builds its own list on
            // first use.
            get
            {
                // After the first read guideList is set, so CreateGuides runs at most once per
                // factory.
                if (guideList == null)
                {
                    guideList = this.CreateGuides();
                }
                return guideList;
            }
        }

        /// <summary>
        /// Creates collection of gdLst elements.
        /// </summary>
        /// <returns>Collection of gdLst elements.</returns>
        private List<Excel.Drawing.OOModels.NameValuePair> CreateGuides()
        {
            List<Excel.Drawing.OOModels.NameValuePair> guides = new List<Excel.Drawing.OOModels.NameValuePair>();
            Excel.Drawing.OOModels.NameValuePair threeCd4 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // Angle guides are in 60000ths of a degree, the DrawingML angle unit. 3cd4 = 16200000
            // is 270 degrees, three quarters of the 21600000 full circle.
            threeCd4.Name = "3cd4";
            threeCd4.Value = "val 16200000";
            guides.Add(threeCd4);
            Excel.Drawing.OOModels.NameValuePair threeCd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // 3cd8 = 8100000 is 135 degrees, three eighths of a full circle. By the same rule,
            // 5cd8 = 13500000 is 225 degrees and 7cd8 = 18900000 is 315 degrees.
            threeCd8.Name = "3cd8";
            threeCd8.Value = "val 8100000";
            guides.Add(threeCd8);
            Excel.Drawing.OOModels.NameValuePair fiveCd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            fiveCd8.Name = "5cd8";
            fiveCd8.Value = "val 13500000";
            guides.Add(fiveCd8);
            Excel.Drawing.OOModels.NameValuePair sevenCd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            sevenCd8.Name = "7cd8";
            sevenCd8.Value = "val 18900000";
            guides.Add(sevenCd8);
            Excel.Drawing.OOModels.NameValuePair bottom = 
                new Excel.Drawing.OOModels.NameValuePair();
            // b is the bottom edge and equals the full height h, so with h = 600, b = 600.
            // Together with l and t (both 0) and r (w), it gives the edges of the shape's box in
            // its own coordinates.
            bottom.Name = "b";
            bottom.Value = "val h";
            guides.Add(bottom);
            Excel.Drawing.OOModels.NameValuePair cd2 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // cd2 = 10800000 is 180 degrees, cd4 = 5400000 is 90 and cd8 = 2700000 is 45. Each is
            // the full circle divided by the number in its name.
            cd2.Name = "cd2";
            cd2.Value = "val 10800000";
            guides.Add(cd2);
            Excel.Drawing.OOModels.NameValuePair cd4 = 
                new Excel.Drawing.OOModels.NameValuePair();
            cd4.Name = "cd4";
            cd4.Value = "val 5400000";
            guides.Add(cd4);
            Excel.Drawing.OOModels.NameValuePair cd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            cd8.Name = "cd8";
            cd8.Value = "val 2700000";
            guides.Add(cd8);
            Excel.Drawing.OOModels.NameValuePair horizontalCenter = 
                new Excel.Drawing.OOModels.NameValuePair();
            // hc is the horizontal center, half the width. Its formula is identical to wd2 below,
            // so hc and wd2 always evaluate equal, for example 500 when w = 1000.
            horizontalCenter.Name = "hc";
            horizontalCenter.Value = "*/ w 1.0 2.0";
            guides.Add(horizontalCenter);
            Excel.Drawing.OOModels.NameValuePair hd2 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // The hdN guides divide the height by N, since the 1.0 multiplier leaves h unchanged.
            // With h = 600: hd2 = 300, hd4 = 150, hd5 = 120, hd6 = 100 and hd8 = 75.
            hd2.Name = "hd2";
            hd2.Value = "*/ h 1.0 2.0";
            guides.Add(hd2);
            Excel.Drawing.OOModels.NameValuePair hd4 = 
                new Excel.Drawing.OOModels.NameValuePair();
            hd4.Name = "hd4";
            hd4.Value = "*/ h 1.0 4.0";
            guides.Add(hd4);
            Excel.Drawing.OOModels.NameValuePair hd5 = 
                new Excel.Drawing.OOModels.NameValuePair();
            hd5.Name = "hd5";
            hd5.Value = "*/ h 1.0 5.0";
            guides.Add(hd5);
            Excel.Drawing.OOModels.NameValuePair hd6 = 
                new Excel.Drawing.OOModels.NameValuePair();
            hd6.Name = "hd6";
            hd6.Value = "*/ h 1.0 6.0";
            guides.Add(hd6);
            Excel.Drawing.OOModels.NameValuePair hd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            hd8.Name = "hd8";
            hd8.Value = "*/ h 1.0 8.0";
            guides.Add(hd8);
            Excel.Drawing.OOModels.NameValuePair left = 
                new Excel.Drawing.OOModels.NameValuePair();
            // l and t are both 0 because shape coordinates are measured from the top-left corner.
            left.Name = "l";
            left.Value = "val 0";
            guides.Add(left);
            Excel.Drawing.OOModels.NameValuePair longSide = 
                new Excel.Drawing.OOModels.NameValuePair();
            // ls is the longer side and ss the shorter: with w = 1000 and h = 600, ls = 1000 and
            // ss = 600. A square shape gives the same value for both.
            longSide.Name = "ls";
            longSide.Value = "max w h";
            guides.Add(longSide);
            Excel.Drawing.OOModels.NameValuePair right = 
                new Excel.Drawing.OOModels.NameValuePair();
            right.Name = "r";
            right.Value = "val w";
            guides.Add(right);
            Excel.Drawing.OOModels.NameValuePair shortSide = 
                new Excel.Drawing.OOModels.NameValuePair();
            // ss must stay ahead of ssd2, ssd4 and the other ss-based guides, because a DrawingML
            // guide list is evaluated in order and a formula can only use guides defined before
            // it. With ss = 600: ssd2 = 300, ssd4 = 150, ssd6 = 100 and ssd8 = 75.
            shortSide.Name = "ss";
            shortSide.Value = "min w h";
            guides.Add(shortSide);
            Excel.Drawing.OOModels.NameValuePair ssd2 = 
                new Excel.Drawing.OOModels.NameValuePair();
            ssd2.Name = "ssd2";
            ssd2.Value = "*/ ss 1.0 2.0";
            guides.Add(ssd2);
            Excel.Drawing.OOModels.NameValuePair ssd4 = 
                new Excel.Drawing.OOModels.NameValuePair();
            ssd4.Name = "ssd4";
            ssd4.Value = "*/ ss 1.0 4.0";
            guides.Add(ssd4);
            Excel.Drawing.OOModels.NameValuePair ssd6 = 
                new Excel.Drawing.OOModels.NameValuePair();
            ssd6.Name = "ssd6";
            ssd6.Value = "*/ ss 1.0 6.0";
            guides.Add(ssd6);
            Excel.Drawing.OOModels.NameValuePair ssd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            ssd8.Name = "ssd8";
            ssd8.Value = "*/ ss 1.0 8.0";
            guides.Add(ssd8);
            Excel.Drawing.OOModels.NameValuePair top = 
                new Excel.Drawing.OOModels.NameValuePair();
            top.Name = "t";
            top.Value = "val 0";
            guides.Add(top);
            Excel.Drawing.OOModels.NameValuePair verticalCenter = 
                new Excel.Drawing.OOModels.NameValuePair();
            // vc is the vertical center. It has the same formula as hd2, so both are 300 when h =
            // 600.
            verticalCenter.Name = "vc";
            verticalCenter.Value = "*/ h 1.0 2.0";
            guides.Add(verticalCenter);
            Excel.Drawing.OOModels.NameValuePair wd2 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // The wdN guides divide the width by N. With w = 1000: wd2 = 500, wd4 = 250, wd5 =
            // 200, wd6 is about 166.67, wd8 = 125, wd10 = 100 and wd12 is about 83.33.
            wd2.Name = "wd2";
            wd2.Value = "*/ w 1.0 2.0";
            guides.Add(wd2);
            Excel.Drawing.OOModels.NameValuePair wd4 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd4.Name = "wd4";
            wd4.Value = "*/ w 1.0 4.0";
            guides.Add(wd4);
            Excel.Drawing.OOModels.NameValuePair wd5 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd5.Name = "wd5";
            wd5.Value = "*/ w 1.0 5.0";
            guides.Add(wd5);
            Excel.Drawing.OOModels.NameValuePair wd6 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd6.Name = "wd6";
            wd6.Value = "*/ w 1.0 6.0";
            guides.Add(wd6);
            Excel.Drawing.OOModels.NameValuePair wd8 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd8.Name = "wd8";
            wd8.Value = "*/ w 1.0 8.0";
            guides.Add(wd8);
            Excel.Drawing.OOModels.NameValuePair wd10 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd10.Name = "wd10";
            wd10.Value = "*/ w 1.0 10.0";
            guides.Add(wd10);
            Excel.Drawing.OOModels.NameValuePair wd12 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd12.Name = "wd12";
            wd12.Value = "*/ w 1.0 12.0";
            guides.Add(wd12);
            Excel.Drawing.OOModels.NameValuePair ssd32 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // The entries from ssd32 to wd3 are appended after the sorted run above. Each depends
            // only on w, h or the ss guide defined earlier, so adding them at the end keeps
            // in-order evaluation valid. With ss = 600, ssd32 = 18.75 and ssd16 = 37.5.
            ssd32.Name = "ssd32";
            ssd32.Value = "*/ ss 1.0 32.0";
            guides.Add(ssd32);
            Excel.Drawing.OOModels.NameValuePair ssd16 = 
                new Excel.Drawing.OOModels.NameValuePair();
            ssd16.Name = "ssd16";
            ssd16.Value = "*/ ss 1.0 16.0";
            guides.Add(ssd16);
            Excel.Drawing.OOModels.NameValuePair hd3 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // hd3 is a third of the height, 200 when h = 600.
            hd3.Name = "hd3";
            hd3.Value = "*/ h 1.0 3.0";
            guides.Add(hd3);
            Excel.Drawing.OOModels.NameValuePair wd32 = 
                new Excel.Drawing.OOModels.NameValuePair();
            // With w = 1000, wd32 = 31.25 and wd3, just below, is about 333.33.
            wd32.Name = "wd32";
            wd32.Value = "*/ w 1.0 32.0";
            guides.Add(wd32);
            Excel.Drawing.OOModels.NameValuePair wd3 = 
                new Excel.Drawing.OOModels.NameValuePair();
            wd3.Name = "wd3";
            wd3.Value = "*/ w 1.0 3.0";
            guides.Add(wd3);
            // Each call returns a newly built list. Guides stores the first one, so in practice
            // this method runs once per factory, which means once per thread.
            return guides;
        }
    }
}
