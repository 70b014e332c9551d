/*
 * Translates a shape's 3-D scene settings (camera preset, light rig, light direction, bevel and
 * material) between the lowercase model enums and the API enums. Each direction is one switch, and
 * any input the switch does not list gets a fixed fallback value. It also scales between a 0..1
 * fraction and a signed integer range, and turns an anchored shape into a drawing object. The
 * conversion methods keep no state of their own. CreateDrawingObject reads the shared validator
 * from GlobalStyleStore.Current, picks a shape type by the first check that holds, attaches an
 * optional chart, calls Apply on the result and may return null.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    // OOXml 型と API 型の互換変換のためのユーティリティクラス。

    internal partial class AutoShapeGeometryMap
    {
        #region PresetCamera
        /// <summary>
        /// Maps a model camera preset to the API preset, one to one by member name. Anything not
        /// listed, including an integer cast outside the enum, yields PresetCamera.None.
        /// </summary>
        public static PresetCamera ToPresetCamera(CameraPreset value)
        {
            switch (value)
            {
                case CameraPreset.legacyObliqueTopLeft: return PresetCamera.LegacyObliqueTopLeft;
                case CameraPreset.legacyObliqueTop: return PresetCamera.LegacyObliqueTop;
                case CameraPreset.legacyObliqueTopRight: return PresetCamera.LegacyObliqueTopRight;
                case CameraPreset.legacyObliqueLeft: return PresetCamera.LegacyObliqueLeft;
                case CameraPreset.legacyObliqueFront: return PresetCamera.LegacyObliqueFront;
                case CameraPreset.legacyObliqueRight: return PresetCamera.LegacyObliqueRight;
                case CameraPreset.legacyObliqueBottomLeft: return PresetCamera.LegacyObliqueBottomLeft;
                case CameraPreset.legacyObliqueBottom: return PresetCamera.LegacyObliqueBottom;
                case CameraPreset.legacyObliqueBottomRight: return PresetCamera.LegacyObliqueBottomRight;
                case CameraPreset.legacyPerspectiveTopLeft: return PresetCamera.LegacyPerspectiveTopLeft;
                case CameraPreset.legacyPerspectiveTop: return PresetCamera.LegacyPerspectiveTop;
                case CameraPreset.legacyPerspectiveTopRight: return PresetCamera.LegacyPerspectiveTopRight;
                case CameraPreset.legacyPerspectiveLeft: return PresetCamera.LegacyPerspectiveLeft;
                case CameraPreset.legacyPerspectiveFront: return PresetCamera.LegacyPerspectiveFront;
                case CameraPreset.legacyPerspectiveRight: return PresetCamera.LegacyPerspectiveRight;
                case CameraPreset.legacyPerspectiveBottomLeft: return PresetCamera.LegacyPerspectiveBottomLeft;
                case CameraPreset.legacyPerspectiveBottom: return PresetCamera.LegacyPerspectiveBottom;
                case CameraPreset.legacyPerspectiveBottomRight: return PresetCamera.LegacyPerspectiveBottomRight;
                case CameraPreset.orthographicFront: return PresetCamera.OrthographicFront;
                case CameraPreset.isometricTopUp: return PresetCamera.IsometricTopUp;
                case CameraPreset.isometricTopDown: return PresetCamera.IsometricTopDown;
                case CameraPreset.isometricBottomUp: return PresetCamera.IsometricBottomUp;
                case CameraPreset.isometricBottomDown: return PresetCamera.IsometricBottomDown;
                case CameraPreset.isometricLeftUp: return PresetCamera.IsometricLeftUp;
                case CameraPreset.isometricLeftDown: return PresetCamera.IsometricLeftDown;
                case CameraPreset.isometricRightUp: return PresetCamera.IsometricRightUp;
                case CameraPreset.isometricRightDown: return PresetCamera.IsometricRightDown;
                case CameraPreset.isometricOffAxis1Left: return PresetCamera.IsometricOffAxis1Left;
                case CameraPreset.isometricOffAxis1Right: return PresetCamera.IsometricOffAxis1Right;
                case CameraPreset.isometricOffAxis1Top: return PresetCamera.IsometricOffAxis1Top;
                case CameraPreset.isometricOffAxis2Left: return PresetCamera.IsometricOffAxis2Left;
                case CameraPreset.isometricOffAxis2Right: return PresetCamera.IsometricOffAxis2Right;
                case CameraPreset.isometricOffAxis2Top: return PresetCamera.IsometricOffAxis2Top;
                case CameraPreset.isometricOffAxis3Left: return PresetCamera.IsometricOffAxis3Left;
                case CameraPreset.isometricOffAxis3Right: return PresetCamera.IsometricOffAxis3Right;
                case CameraPreset.isometricOffAxis3Bottom: return PresetCamera.IsometricOffAxis3Bottom;
                case CameraPreset.isometricOffAxis4Left: return PresetCamera.IsometricOffAxis4Left;
                case CameraPreset.isometricOffAxis4Right: return PresetCamera.IsometricOffAxis4Right;
                case CameraPreset.isometricOffAxis4Bottom: return PresetCamera.IsometricOffAxis4Bottom;
                case CameraPreset.obliqueTopLeft: return PresetCamera.ObliqueTopLeft;
                // The API member for this case is named CameraObliqueTop, so it breaks the naming
                // pattern of its neighbours and a search for ObliqueTop alone will not reach it.
                case CameraPreset.obliqueTop: return PresetCamera.CameraObliqueTop;
                case CameraPreset.obliqueTopRight: return PresetCamera.ObliqueTopRight;
                case CameraPreset.obliqueLeft: return PresetCamera.ObliqueLeft;
                case CameraPreset.obliqueRight: return PresetCamera.ObliqueRight;
                case CameraPreset.obliqueBottomLeft: return PresetCamera.ObliqueBottomLeft;
                case CameraPreset.obliqueBottom: return PresetCamera.ObliqueBottom;
                case CameraPreset.obliqueBottomRight: return PresetCamera.ObliqueBottomRight;
                case CameraPreset.perspectiveFront: return PresetCamera.PerspectiveFront;
                case CameraPreset.perspectiveLeft: return PresetCamera.PerspectiveLeft;
                case CameraPreset.perspectiveRight: return PresetCamera.PerspectiveRight;
                case CameraPreset.perspectiveAbove: return PresetCamera.PerspectiveAbove;
                case CameraPreset.perspectiveBelow: return PresetCamera.PerspectiveBelow;
                case CameraPreset.perspectiveAboveLeftFacing: return PresetCamera.PerspectiveAboveLeftFacing;
                case CameraPreset.perspectiveAboveRightFacing: return PresetCamera.PerspectiveAboveRightFacing;
                case CameraPreset.perspectiveContrastingLeftFacing: return PresetCamera.PerspectiveContrastingLeftFacing;
                case CameraPreset.perspectiveContrastingRightFacing: return PresetCamera.PerspectiveContrastingRightFacing;
                case CameraPreset.perspectiveHeroicLeftFacing: return PresetCamera.PerspectiveHeroicLeftFacing;
                case CameraPreset.perspectiveHeroicRightFacing: return PresetCamera.PerspectiveHeroicRightFacing;
                case CameraPreset.perspectiveHeroicExtremeLeftFacing: return PresetCamera.PerspectiveHeroicExtremeLeftFacing;
                case CameraPreset.perspectiveHeroicExtremeRightFacing: return PresetCamera.PerspectiveHeroicExtremeRightFacing;
                case CameraPreset.perspectiveRelaxed: return PresetCamera.PerspectiveRelaxed;
                case CameraPreset.perspectiveRelaxedModerately: return PresetCamera.PerspectiveRelaxedModerately;
                // Because unlisted input also becomes None, the result alone does not show whether
                // the source preset was unmapped or absent.
                default: return PresetCamera.None;
            }
        }
        #endregion PresetCamera

        #region LightRigType
        /// <summary>
        /// Converts an API light rig to the model preset. The twenty-seven named cases map one to
        /// one and are exactly reversed by ToLightRigType, so any listed value survives a round
        /// trip unchanged.
        /// </summary>
        public static LightingPreset ToModelLightRig(LightRigType value)
        {
            switch (value)
            {
                case LightRigType.LightRigLegacyFlat1: return LightingPreset.legacyFlat1;
                case LightRigType.LightRigLegacyFlat2: return LightingPreset.legacyFlat2;
                case LightRigType.LightRigLegacyFlat3: return LightingPreset.legacyFlat3;
                case LightRigType.LightRigLegacyFlat4: return LightingPreset.legacyFlat4;
                case LightRigType.LightRigLegacyNormal1: return LightingPreset.legacyNormal1;
                case LightRigType.LightRigLegacyNormal2: return LightingPreset.legacyNormal2;
                case LightRigType.LightRigLegacyNormal3: return LightingPreset.legacyNormal3;
                case LightRigType.LightRigLegacyNormal4: return LightingPreset.legacyNormal4;
                case LightRigType.LightRigLegacyHarsh1: return LightingPreset.legacyHarsh1;
                case LightRigType.LightRigLegacyHarsh2: return LightingPreset.legacyHarsh2;
                case LightRigType.LightRigLegacyHarsh3: return LightingPreset.legacyHarsh3;
                case LightRigType.LightRigLegacyHarsh4: return LightingPreset.legacyHarsh4;
                case LightRigType.LightRigThreePoint: return LightingPreset.threePt;
                case LightRigType.LightRigBalanced: return LightingPreset.balanced;
                case LightRigType.LightRigSoft: return LightingPreset.soft;
                case LightRigType.LightRigHarsh: return LightingPreset.harsh;
                case LightRigType.LightRigFlood: return LightingPreset.flood;
                case LightRigType.LightRigContrasting: return LightingPreset.contrasting;
                case LightRigType.LightRigMorning: return LightingPreset.morning;
                case LightRigType.LightRigSunrise: return LightingPreset.sunrise;
                case LightRigType.LightRigSunset: return LightingPreset.sunset;
                case LightRigType.LightRigChilly: return LightingPreset.chilly;
                case LightRigType.LightRigFreezing: return LightingPreset.freezing;
                case LightRigType.LightRigFlat: return LightingPreset.flat;
                case LightRigType.LightRigTwoPoint: return LightingPreset.twoPt;
                case LightRigType.LightRigGlow: return LightingPreset.glow;
                case LightRigType.LightRigBrightRoom: return LightingPreset.brightRoom;
                // Any other value, such as an out-of-range cast integer, becomes legacyFlat1,
                // which reads back as LightRigLegacyFlat1.
                default: return LightingPreset.legacyFlat1;
            }
        }

        public static LightRigType ToLightRigType(LightingPreset value)
        {
            switch (value)
            {
                case LightingPreset.legacyFlat1: return LightRigType.LightRigLegacyFlat1;
                case LightingPreset.legacyFlat2: return LightRigType.LightRigLegacyFlat2;
                case LightingPreset.legacyFlat3: return LightRigType.LightRigLegacyFlat3;
                case LightingPreset.legacyFlat4: return LightRigType.LightRigLegacyFlat4;
                case LightingPreset.legacyNormal1: return LightRigType.LightRigLegacyNormal1;
                case LightingPreset.legacyNormal2: return LightRigType.LightRigLegacyNormal2;
                case LightingPreset.legacyNormal3: return LightRigType.LightRigLegacyNormal3;
                case LightingPreset.legacyNormal4: return LightRigType.LightRigLegacyNormal4;
                case LightingPreset.legacyHarsh1: return LightRigType.LightRigLegacyHarsh1;
                case LightingPreset.legacyHarsh2: return LightRigType.LightRigLegacyHarsh2;
                case LightingPreset.legacyHarsh3: return LightRigType.LightRigLegacyHarsh3;
                case LightingPreset.legacyHarsh4: return LightRigType.LightRigLegacyHarsh4;
                case LightingPreset.threePt: return LightRigType.LightRigThreePoint;
                case LightingPreset.balanced: return LightRigType.LightRigBalanced;
                case LightingPreset.soft: return LightRigType.LightRigSoft;
                case LightingPreset.harsh: return LightRigType.LightRigHarsh;
                case LightingPreset.flood: return LightRigType.LightRigFlood;
                case LightingPreset.contrasting: return LightRigType.LightRigContrasting;
                case LightingPreset.morning: return LightRigType.LightRigMorning;
                case LightingPreset.sunrise: return LightRigType.LightRigSunrise;
                case LightingPreset.sunset: return LightRigType.LightRigSunset;
                case LightingPreset.chilly: return LightRigType.LightRigChilly;
                case LightingPreset.freezing: return LightRigType.LightRigFreezing;
                case LightingPreset.flat: return LightRigType.LightRigFlat;
                case LightingPreset.twoPt: return LightRigType.LightRigTwoPoint;
                case LightingPreset.glow: return LightRigType.LightRigGlow;
                case LightingPreset.brightRoom: return LightRigType.LightRigBrightRoom;
                // Unknown model presets also fall back to LightRigLegacyFlat1, which matches the
                // default of ToModelLightRig.
                default: return LightRigType.LightRigLegacyFlat1;
            }
        }
        #endregion LightRigType

        #region LightRigDirection
        /// <summary>
        /// Collapses the nine listed API directions onto just two model values. TopLeft, Top, Left,
        /// None and BottomLeft go to t, while TopRight, Right, Bottom and BottomRight go to b. A
        /// direction therefore does not survive a round trip: LightingTop gives t, and
        /// ToLightingDirection turns t into LightingTopLeft.
        /// </summary>
        public static LightRigDirection ToModelLightDirection(LightingDirection value)
        {
            switch (value)
            {
                case LightingDirection.LightingTopLeft: return LightRigDirection.t;
                case LightingDirection.LightingTop: return LightRigDirection.t;
                case LightingDirection.LightingTopRight: return LightRigDirection.b;
                case LightingDirection.LightingLeft: return LightRigDirection.t;
                case LightingDirection.LightingNone: return LightRigDirection.t;
                case LightingDirection.LightingRight: return LightRigDirection.b;
                case LightingDirection.LightingBottomLeft: return LightRigDirection.t;
                case LightingDirection.LightingBottom: return LightRigDirection.b;
                case LightingDirection.LightingBottomRight: return LightRigDirection.b;
                // Only values outside the nine listed members reach this branch and get tl.
                // ToLightingDirection has no case for tl, so it reads back as LightingTopLeft.
                default: return LightRigDirection.tl;
            }
        }

        /// <summary>
        /// Maps the four values t, r, b and l to API directions; tl and every other model value
        /// fall to LightingTopLeft.
        /// </summary>
        public static LightingDirection ToLightingDirection(LightRigDirection value)
        {
            switch (value)
            {
                // t reads back as the corner LightingTopLeft rather than LightingTop, and b as
                // LightingBottomRight, while r and l keep their side. LightingRight therefore
                // becomes b and then LightingBottomRight.
                case LightRigDirection.t: return LightingDirection.LightingTopLeft;
                case LightRigDirection.r: return LightingDirection.LightingRight;
                case LightRigDirection.b: return LightingDirection.LightingBottomRight;
                case LightRigDirection.l: return LightingDirection.LightingLeft;
                default: return LightingDirection.LightingTopLeft;
            }
        }
        #endregion LightRigDirection

        #region BevelStyle
        /// <summary>
        /// Maps the twelve named API bevels to model presets one to one. BevelNone has no case
        /// here, so it and any other value become relaxedInset; a BevelNone therefore reads back as
        /// BevelRelaxedInset.
        /// </summary>
        public static BevelPreset ToModelBevel(BevelFormat value)
        {
            switch (value)
            {
                case BevelFormat.BevelRelaxedInset: return BevelPreset.relaxedInset;
                case BevelFormat.BevelCircle: return BevelPreset.circle;
                case BevelFormat.BevelSlope: return BevelPreset.slope;
                case BevelFormat.BevelCross: return BevelPreset.cross;
                case BevelFormat.BevelAngle: return BevelPreset.angle;
                case BevelFormat.BevelSoftRound: return BevelPreset.softRound;
                case BevelFormat.BevelConvex: return BevelPreset.convex;
                case BevelFormat.BevelCoolSlant: return BevelPreset.coolSlant;
                case BevelFormat.BevelDivot: return BevelPreset.divot;
                case BevelFormat.BevelRiblet: return BevelPreset.riblet;
                case BevelFormat.BevelHardEdge: return BevelPreset.hardEdge;
                case BevelFormat.BevelArtDeco: return BevelPreset.artDeco;
                default: return BevelPreset.relaxedInset;
            }
        }

        /// <summary>
        /// Reverses ToModelBevel for the twelve named presets. An unknown model value becomes
        /// BevelNone, unlike the relaxedInset fallback of the forward direction.
        /// </summary>
        public static BevelFormat ToBevelType(BevelPreset value)
        {
            switch (value)
            {
                case BevelPreset.relaxedInset: return BevelFormat.BevelRelaxedInset;
                case BevelPreset.circle: return BevelFormat.BevelCircle;
                case BevelPreset.slope: return BevelFormat.BevelSlope;
                case BevelPreset.cross: return BevelFormat.BevelCross;
                case BevelPreset.angle: return BevelFormat.BevelAngle;
                case BevelPreset.softRound: return BevelFormat.BevelSoftRound;
                case BevelPreset.convex: return BevelFormat.BevelConvex;
                case BevelPreset.coolSlant: return BevelFormat.BevelCoolSlant;
                case BevelPreset.divot: return BevelFormat.BevelDivot;
                case BevelPreset.riblet: return BevelFormat.BevelRiblet;
                case BevelPreset.hardEdge: return BevelFormat.BevelHardEdge;
                case BevelPreset.artDeco: return BevelFormat.BevelArtDeco;
                default: return BevelFormat.BevelNone;
            }
        }
        #endregion BevelStyle

        #region Material
        /// <summary>
        /// The plain names Matte, Plastic, Metal and WireFrame go to the legacy presets, while
        /// Matte2, Plastic2 and Metal2 go to the non-legacy matte, plastic and metal.
        /// ToMaterialType undoes each of the fifteen cases.
        /// </summary>
        public static MaterialPreset ToModelMaterial(MaterialType value)
        {
            switch (value)
            {
                case MaterialType.MaterialMatte: return MaterialPreset.legacyMatte;
                case MaterialType.MaterialPlastic: return MaterialPreset.legacyPlastic;
                case MaterialType.MaterialMetal: return MaterialPreset.legacyMetal;
                case MaterialType.MaterialWireFrame: return MaterialPreset.legacyWireframe;
                case MaterialType.MaterialMatte2: return MaterialPreset.matte;
                case MaterialType.MaterialPlastic2: return MaterialPreset.plastic;
                case MaterialType.MaterialMetal2: return MaterialPreset.metal;
                case MaterialType.MaterialWarmMatte: return MaterialPreset.warmMatte;
                case MaterialType.MaterialTranslucentPowder: return MaterialPreset.translucentPowder;
                case MaterialType.MaterialPowder: return MaterialPreset.powder;
                case MaterialType.MaterialDarkEdge: return MaterialPreset.dkEdge;
                case MaterialType.MaterialSoftEdge: return MaterialPreset.softEdge;
                case MaterialType.MaterialClear: return MaterialPreset.clear;
                case MaterialType.MaterialFlat: return MaterialPreset.flat;
                case MaterialType.MaterialSoftMetal: return MaterialPreset.softmetal;
                // Unlisted input becomes legacyMatte, the same preset MaterialMatte maps to, so
                // both read back as MaterialMatte.
                default: return MaterialPreset.legacyMatte;
            }
        }

        public static MaterialType ToMaterialType(MaterialPreset value)
        {
            switch (value)
            {
                case MaterialPreset.legacyMatte: return MaterialType.MaterialMatte;
                case MaterialPreset.legacyPlastic: return MaterialType.MaterialPlastic;
                case MaterialPreset.legacyMetal: return MaterialType.MaterialMetal;
                case MaterialPreset.legacyWireframe: return MaterialType.MaterialWireFrame;
                case MaterialPreset.matte: return MaterialType.MaterialMatte2;
                case MaterialPreset.plastic: return MaterialType.MaterialPlastic2;
                case MaterialPreset.metal: return MaterialType.MaterialMetal2;
                case MaterialPreset.warmMatte: return MaterialType.MaterialWarmMatte;
                case MaterialPreset.translucentPowder: return MaterialType.MaterialTranslucentPowder;
                case MaterialPreset.powder: return MaterialType.MaterialPowder;
                case MaterialPreset.dkEdge: return MaterialType.MaterialDarkEdge;
                case MaterialPreset.softEdge: return MaterialType.MaterialSoftEdge;
                case MaterialPreset.clear: return MaterialType.MaterialClear;
                case MaterialPreset.flat: return MaterialType.MaterialFlat;
                case MaterialPreset.softmetal: return MaterialType.MaterialSoftMetal;
                // Unknown model presets fall back to MaterialMatte, mirroring the forward default.
                default: return MaterialType.MaterialMatte;
            }
        }
        #endregion Material

        #region Int-Decimal Conversion
        /// <summary>
        /// Maps a fraction linearly onto a signed integer range: 1 gives 100000, 0.5 gives 0 and 0
        /// gives -100000. Inputs outside 0..1 continue the same line beyond those bounds. For 0.75,
        /// (1 - 0.75) * 200000 is 50000, so the result is 100000 - 50000 = 50000.
        /// </summary>
        public static int FractionToPercentage(double value)
        {
            // The int cast truncates the product toward zero before the subtraction. A fraction
            // that is not a multiple of 1/200000 loses its remainder, so PercentageToFraction
            // gives back a slightly different value.
            return 100000 - (int)((1 - value) * 200000);
        }
        /// <summary>
        /// Reverses FractionToPercentage: 50000 gives 1 - 50000 / 200000 = 0.75, 0 gives 0.5 and
        /// 100000 gives 1.
        /// </summary>
        public static double PercentageToFraction(int value)
        {
            // The d suffix makes the division floating point. With an integer divisor, (100000 -
            // value) / 200000 would truncate to 0 for every value from -99999 to 100000, and the
            // result would always be 1.
            return 1 - (100000 - value) / 200000d;
        }
        #endregion

        /// <summary>
        /// Builds the drawing object for an anchored shape. A non-null result from the validator's
        /// BuildModel wins. Otherwise the branches below are tried in order and the first one whose
        /// check holds picks the class, so reordering them changes what a shape becomes. When none
        /// holds, a GraphicFrameShape is used, the same class as the resize-or-move branch.
        /// </summary>
        public static ShapeBase CreateDrawingObject(DrawingContext drawing, AnchoredShape shape, ChartObject chart = null)
        {
            // Stays null when the glow branch finds no image; in that case no chart is attached
            // and Apply is not called.
            ShapeBase newShape = null;

            // The validator is read once from the shared GlobalStyleStore.Current and serves every
            // check in this call.
            IShapeValidator factory = GlobalStyleStore.Current;
            // A non-null model from the validator is used as is and skips all the checks below.
            var gcShape = factory.BuildModel(drawing, shape);
            if (gcShape != null)
            {
                newShape = gcShape;
            }
            else if (factory.CanResize(drawing, shape) || factory.CanMove(drawing, shape))
            {
                // Reached only when BuildModel returned null. Either CanResize or CanMove being
                // true is enough to make a GraphicFrameShape, before any of the Has checks run.
                newShape = new GraphicFrameShape(drawing);
            }
            else if (HasSeriesFill(shape))
            {
                // Series fill is the first of the Has checks, so a shape that also carries outline
                // or fill data still becomes a ChartShape.
                newShape = new ChartShape(drawing);
            }
            else if (HasOutlineData(shape))
            {
                // Outline data is checked before fill, effect, text and glow data, so a shape
                // carrying several of them becomes an AutoShape2.
                newShape = new AutoShape2(drawing);
            }
            else if (HasFillData(shape))
            {
                newShape = new GroupShape(drawing);
            }
            else if (HasEffectData(shape))
            {
                newShape = new ConnectorShape(drawing);
            }
            else if (HasTextData(shape))
            {
                // Unlike the other branches, this one goes through the static PictureShape.Create
                // rather than a constructor.
                newShape = PictureShape.Create(drawing);
            }
            else if (HasGlowData(shape))
            {
                // This branch depends on finding an image. When FindReferencedImage returns null,
                // newShape remains null and the chart and Apply steps below are skipped.
                var image = FindReferencedImage(drawing, shape);
                if (image != null)
                {
                    newShape = new GroupModel(drawing, image, 0, 0, 0, 0);
                }
            }
            else
            {
                // 未対応のシェイプ。
                newShape = new GraphicFrameShape(drawing);
            }

            // The chart is attached only when a shape exists, and before Apply is called, so it is
            // already in place when Apply runs.
            if (chart != null && newShape != null)
            {
                newShape.Extension = chart;
            }
            if (newShape != null)
            {
                // Apply receives the source shape and the drawing's workbook. It runs for every
                // non-null result, including a model returned by BuildModel, so that model goes
                // through the same step as a newly built one.
                newShape.Apply(shape, drawing.Workbook);
            }
            // Callers must allow for null here, which is what the glow branch leaves when no image
            // was found.
            return newShape;
        }

        /// <summary>
        /// Resolves the object behind the text stored in
        /// shape.Grouping.Reference.Geometry.Content.Series.Reference.Formula. Returns null if any
        /// link in that chain is null or if the text is null or empty.
        /// </summary>
        private static AutoShapeKind FindReferencedImage(DrawingContext drawing, AnchoredShape shape)
        {
            // The && chain short-circuits, so each property is read only after the one before it
            // was found non-null. A missing level therefore returns null instead of throwing.
            if (shape.Grouping != null &&
                shape.Grouping.Reference != null &&
                shape.Grouping.Reference.Geometry != null &&
                shape.Grouping.Reference.Geometry.Content != null &&
                shape.Grouping.Reference.Geometry.Content.Series != null &&
                shape.Grouping.Reference.Geometry.Content.Series.Reference != null)
            {
                // The Formula text itself, held in rId, is the lookup key.
                string rId = shape.Grouping.Reference.Geometry.Content.Series.Reference.Formula;
                // A null or empty key returns null here without reaching the workbook lookup.
                if (string.IsNullOrEmpty(rId))
                    return null;
                // The workbook's result is returned unchanged. If it is null, CreateDrawingObject
                // leaves newShape unset.
                return drawing.Workbook.aoy(rId);
            }
            return null;
        }
    }
}
