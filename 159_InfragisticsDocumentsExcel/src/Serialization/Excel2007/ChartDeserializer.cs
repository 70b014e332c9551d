/*
 * Builds a chart's DrawingML object model from XML, one element at a time, through static handlers
 * that each receive the shared part manager and cast it to ObjectModelChartPartManager. A handler
 * first looks up the object the element belongs to. Get<T> finds a CT_Shape3D, and
 * SerializationUtils.GetISupportSetPropertyImpl finds any object of a listed owner type. The
 * handler then reads the element into a new object and attaches it to that owner. Some handlers
 * Push the new object so that handlers for nested elements can find it as their owner. Color
 * handlers push the color, so the transform handlers below find it in their owner list.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007 {
    using System;
    using Infragistics.Documents.Excel.Serialization.XLSX;
    using Infragistics.Documents.Excel.Serialization.XLSX.DML;
    using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using XmlPartManagerBase = Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase;

    internal partial class ChartDeserializer {
        #region Load
        /// <summary>
        /// Reads a top-bevel element into a CT_Bevel and stores it on the enclosing CT_Shape3D. If
        /// no CT_Shape3D is found, the element is ignored and nothing is read.
        /// </summary>
        public static void LoadBevelT( Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager ) {
            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            // Bails out before reading, so an element outside a 3-D shape context leaves the model
            // untouched.
            CT_Shape3D shape3D = Get<CT_Shape3D>(objectModelManager, false);
            if (shape3D == null) return;

            long? W;
            long? H;
            ST_BevelPresetType? Prst;

            // The three values are nullable, and the object initializer below copies them
            // unchanged, so anything Read leaves null stays null on the bevel instead of being
            // replaced by a default.
            CT_Bevel.Read(partManager, out W, out H, out Prst);

            // The bevel is not pushed because no handler in this class looks for a CT_Bevel as an
            // owner; it is a leaf in the model.
            CT_Bevel bevel = new CT_Bevel() {
                W = W,
                H = H,
                Prst = Prst
            };

            // Assigning replaces any bevel already on the shape, so a repeated element keeps only
            // the last one read.
            shape3D.BevelT = bevel;
        }
        /// <summary>
        /// Works exactly like LoadBevelT, with the same read and the same early return, but fills
        /// the bottom bevel slot of the shape.
        /// </summary>
        public static void LoadBevelB(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager) {
            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            CT_Shape3D shape3D = Get<CT_Shape3D>(objectModelManager, false);
            if (shape3D == null) return;

            long? W;
            long? H;
            ST_BevelPresetType? Prst;

            CT_Bevel.Read(partManager, out W, out H, out Prst);

            CT_Bevel bevel = new CT_Bevel() {
                W = W,
                H = H,
                Prst = Prst
            };

            // Like BevelT, a second bottom-bevel element overwrites the first.
            shape3D.BevelB = bevel;
        }
        /// <summary>
        /// Creates an empty color container for the shape's extrusion color. Its actual color comes
        /// from a nested color element handled later.
        /// </summary>
        public static void LoadExtrusionClr(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager) {
            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            CT_Shape3D shape3D = Get<CT_Shape3D>(objectModelManager, false);
            if (shape3D == null) return;

            // The container is attached to the shape before anything fills it. The nested color
            // handlers then mutate this same instance through SetProperty.
            CT_Color_DML color_DML = new CT_Color_DML();
            shape3D.ExtrusionClr = color_DML;

            // Pushing is required. CT_Color_DML is in the owner list of LoadScrgbClr, LoadSrgbClr
            // and the other color handlers, and without the push they would find no owner and drop
            // the nested color.
            Push(objectModelManager, color_DML);
        }
        /// <summary>
        /// Same pattern as LoadExtrusionClr, for the contour color. The empty CT_Color_DML is
        /// attached first and then pushed so the nested color element can fill it.
        /// </summary>
        public static void LoadContourClr(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager) {
            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            CT_Shape3D shape3D = Get<CT_Shape3D>(objectModelManager, false);
            if (shape3D == null) return;

            CT_Color_DML color_DML = new CT_Color_DML();
            shape3D.ContourClr = color_DML;

            Push(objectModelManager, color_DML);
        }

        /// <summary>
        /// Handles a scRGB color element. Its owner may be any of the ten listed types: a plain
        /// color container, a solid fill, a gradient stop, or one of several effects.
        /// </summary>
        public static void LoadScrgbClr(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager) {
            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            // The same ten owner types appear in each of the six color handlers, so any change
            // here should be made in all six to keep color owners consistent.
            Type[] typeArray = new Type[] {
                typeof(CT_Color_DML),
                typeof(CT_AlphaInverseEffect),
                typeof(CT_SolidColorFillProperties),
                typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
            };

            // A null result means none of the accepted owners was found. The element is then
            // skipped and nothing is read or pushed.
            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            // CT_ScRgbColor.Read gets the manager rather than the raw element, so it takes its
            // attribute values from the manager's current position.
            CT_ScRgbColor scrgbColor = CT_ScRgbColor.Read(objectModelManager);

            // The owner decides what to do with the value through its ISupportSetProperty
            // implementation, keyed by the property id. The handler does not need to know the
            // owner's concrete type.
            setProp.SetProperty(ElementPropertyIds.ScRgbColor, scrgbColor);
            // The push comes after SetProperty, so the color is already attached when transform
            // handlers such as LoadTint or LoadAlpha find it as their owner.
            Push(objectModelManager, scrgbColor);
        }

        /// <summary>
        /// Handles an sRGB hex color element, using the same owner list as LoadScrgbClr.
        /// </summary>
        public static void LoadSrgbClr(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager) {
            var objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
				typeof(CT_Color_DML),
				typeof(CT_AlphaInverseEffect),
				typeof(CT_SolidColorFillProperties),
				typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
			};

            var setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            // The value is passed by ref, so Read updates this local in place. If Read assigns
            // nothing, the default ST_HexColorRGB remains.
            ST_HexColorRGB val = default(ST_HexColorRGB);
            CT_SRgbColor.Read(objectModelManager, ref val);
            // The value read through CT_SRgbColor is wrapped in CT_SRgbColor_DML. That wrapped
            // type is the one the transform handlers list as an owner.
            var srgbColor = new CT_SRgbColor_DML { Val = val };
            setProp.SetProperty(ElementPropertyIds.SRgbColor, srgbColor);

            // Pushed so that nested transforms can find this color as their owner.
            Push(objectModelManager, srgbColor);
        }

        /// <summary>
        /// Handles an HSL color element. It follows the same steps as LoadScrgbClr: find the owner,
        /// read, set the property, push.
        /// </summary>
        public static void LoadHslClr(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
				typeof(CT_Color_DML),
				typeof(CT_AlphaInverseEffect),
				typeof(CT_SolidColorFillProperties),
				typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            // Read takes the values from the manager's current element, and the result is attached
            // under the HslColor property id.
            CT_HslColor hslColor = CT_HslColor.Read(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.HslColor, hslColor);

            Push(objectModelManager, hslColor);
        }
        /// <summary>
        /// Handles a system color element, with the same owner list and the same find, read, set
        /// and push order as the other color handlers.
        /// </summary>
        public static void LoadSysClr(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
				typeof(CT_Color_DML),
				typeof(CT_AlphaInverseEffect),
				typeof(CT_SolidColorFillProperties),
				typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            CT_SystemColor systemColor = CT_SystemColor.Read(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.SystemColor, systemColor);
            Push(objectModelManager, systemColor);
        }
        /// <summary>
        /// Handles a scheme color element. The color is attached under the SchemeColor id and
        /// pushed so that transform children can modify it.
        /// </summary>
        public static void LoadSchemeClr(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
				typeof(CT_Color_DML),
				typeof(CT_AlphaInverseEffect),
				typeof(CT_SolidColorFillProperties),
				typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            CT_SchemeColor_DML schemeColor = CT_SchemeColor_DML.Read(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.SchemeColor, schemeColor);
            Push(objectModelManager, schemeColor);
        }

        /// <summary>
        /// Handles a preset color element. It finds an owner from the same ten types, reads the
        /// preset, and sets it under the PresetColor id.
        /// </summary>
        public static void LoadPrstClr(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
				typeof(CT_Color_DML),
				typeof(CT_AlphaInverseEffect),
				typeof(CT_SolidColorFillProperties),
				typeof(CT_GradientStop),
                typeof(CT_GlowEffect),
                typeof(CT_InnerShadowEffect),
                typeof(CT_OuterShadowEffect),
                typeof(CT_PresetShadowEffect),
                typeof(CT_ColorReplaceEffect),
                typeof(CT_DuotoneEffect),
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(objectModelManager, typeArray, false);
            if (setProp == null) return;

            // CT_PresetColor is one of the six types the transform handlers accept as owners.
            CT_PresetColor presetColor = CT_PresetColor.Read(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.PresetColor, presetColor);
        }

        #region Transforms

        /// <summary>
        /// Reads a tint transform and applies it to the nearest color object found. Accepted owners
        /// are the six color types pushed or listed by the color handlers above.
        /// </summary>
        public static void LoadTint(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            // This owner list is shared by the five handlers in this region that look up an owner
            // themselves, so a new color type must be added to every copy.
            Type[] typeArray = new Type[] {
                typeof(CT_ScRgbColor),
                typeof(CT_SRgbColor_DML),
                typeof(CT_HslColor),
                typeof(CT_SystemColor),
                typeof(CT_SchemeColor_DML),
                typeof(CT_PresetColor)
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(
                objectModelManager, typeArray, false); if (setProp == null) return;

            // The tint amount is read as a positive fixed percentage, and that object is stored as
            // the property value.
            CT_PositiveFixedPercentage val = DMLUtils.Read_CT_PositiveFixedPercentage(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.Tint, val);
        }

        /// <summary>
        /// Same as LoadTint, but the value is stored under the Shade id.
        /// </summary>
        public static void LoadShade(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
                typeof(CT_ScRgbColor),
                typeof(CT_SRgbColor_DML),
                typeof(CT_HslColor),
                typeof(CT_SystemColor),
                typeof(CT_SchemeColor_DML),
                typeof(CT_PresetColor)
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(
                objectModelManager, typeArray, false); if (setProp == null) return;

            CT_PositiveFixedPercentage val = DMLUtils.Read_CT_PositiveFixedPercentage(objectModelManager);
            setProp.SetProperty(ElementPropertyIds.Shade, val);
        }

        /// <summary>
        /// The complement transform carries no value. The element's presence is the whole
        /// information, so a fresh empty CT_ComplementTransform is set on the color.
        /// </summary>
        public static void LoadComp(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
                typeof(CT_ScRgbColor),
                typeof(CT_SRgbColor_DML),
                typeof(CT_HslColor),
                typeof(CT_SystemColor),
                typeof(CT_SchemeColor_DML),
                typeof(CT_PresetColor)
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(
                objectModelManager, typeArray, false); if (setProp == null) return;

            // A new instance is made on every call, so each comp element gives the owner its own
            // object.
            CT_ComplementTransform val = new CT_ComplementTransform();
            setProp.SetProperty(ElementPropertyIds.Comp, val);
        }

        /// <summary>
        /// Inverse transform, handled the same valueless way as LoadComp, with an empty object set
        /// under the Inv id.
        /// </summary>
        public static void LoadInv(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
                typeof(CT_ScRgbColor),
                typeof(CT_SRgbColor_DML),
                typeof(CT_HslColor),
                typeof(CT_SystemColor),
                typeof(CT_SchemeColor_DML),
                typeof(CT_PresetColor)
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(
                objectModelManager, typeArray, false); if (setProp == null) return;

            CT_InverseTransform val = new CT_InverseTransform();
            setProp.SetProperty(ElementPropertyIds.Inv, val);
        }

        /// <summary>
        /// Grayscale transform, again valueless. An empty CT_GrayscaleTransform marks the color as
        /// gray.
        /// </summary>
        public static void LoadGray(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as ObjectModelChartPartManager;

            Type[] typeArray = new Type[] {
                typeof(CT_ScRgbColor),
                typeof(CT_SRgbColor_DML),
                typeof(CT_HslColor),
                typeof(CT_SystemColor),
                typeof(CT_SchemeColor_DML),
                typeof(CT_PresetColor)
			};

            ISupportSetProperty setProp = SerializationUtils.GetISupportSetPropertyImpl(
                objectModelManager, typeArray, false); if (setProp == null) return;

            CT_GrayscaleTransform val = new CT_GrayscaleTransform();
            setProp.SetProperty(ElementPropertyIds.Gray, val);
        }

        /// <summary>
        /// Alpha and the transforms below do not look up an owner here. Each one passes the cast
        /// manager to the matching SerializationUtils method, which handles the lookup and the
        /// read.
        /// </summary>
        public static void LoadAlpha(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            // The same false flag is passed as in the owner lookups above, so all handlers in this
            // class call the shared helpers the same way.
            SerializationUtils.LoadAlpha(objectModelManager, false);
        }
        public static void LoadAlphaOff(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            SerializationUtils.LoadAlphaOff(objectModelManager, false);
        }
        public static void LoadAlphaMod(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadAlphaMod(objectModelManager, false);
        }

        /// <summary>
        /// Hue, hue offset and hue modulation follow the same delegation pattern as the alpha
        /// handlers.
        /// </summary>
        public static void LoadHue(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadHue(objectModelManager, false);
        }
        public static void LoadHueOff(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            SerializationUtils.LoadHueOff(objectModelManager, false);
        }
        public static void LoadHueMod(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadHueMod(objectModelManager, false);
        }

        /// <summary>
        /// Saturation, saturation offset and saturation modulation also delegate to
        /// SerializationUtils with the cast manager.
        /// </summary>
        public static void LoadSat(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadSat(objectModelManager, false);
        }

        public static void LoadSatOff(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadSatOff(objectModelManager, false);
        }
        public static void LoadSatMod(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            SerializationUtils.LoadSatMod(objectModelManager, false);
        }

        /// <summary>
        /// Luminance and its offset and modulation variants delegate in the same way; these are the
        /// transforms often paired on theme colors.
        /// </summary>
        public static void LoadLum(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            SerializationUtils.LoadLum(objectModelManager, false);
        }
        public static void LoadLumOff(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;

            SerializationUtils.LoadLumOff(objectModelManager, false);
        }

        public static void LoadLumMod(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadLumMod(objectModelManager, false);
        }

        /// <summary>
        /// The red channel transforms delegate to SerializationUtils in the same way.
        /// </summary>
        public static void LoadRed(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadRed(objectModelManager, false);
        }
        public static void LoadRedOff(XmlPartManagerBase partManager) {

            var objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadRedOff(objectModelManager, false);
        }
        public static void LoadRedMod(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadRedMod(objectModelManager, false);
        }

        /// <summary>
        /// The green channel handlers follow the same delegation as the red ones.
        /// </summary>
        public static void LoadGreen(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadGreen(objectModelManager, false);
        }

        /// <summary>
        /// Green offset is handed to SerializationUtils.LoadGreenOff, like every other delegating
        /// transform here.
        /// </summary>
        public static void LoadGreenOff(XmlPartManagerBase partManager) {

            Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager objectModelManager = partManager as Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers.ObjectModelChartPartManager;
            SerializationUtils.LoadGreenOff(objectModelManager, false);
        }

        #endregion // Transforms

        #endregion
    }
}
