using System;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX
{
	/// <summary>
	/// The loaders of the DrawingML elements of fills, lines, effects and colours that the parts
	/// share (a theme's format scheme, charts). Each keeps the element it reads in the object of
	/// its parent element, the innermost object on the context stack that takes child elements,
	/// and pushes it for the element's own children.
	/// </summary>
	internal static partial class SerializationUtils
	{
		private static readonly Type[] ColorTransformParentTypes = { typeof(CT_DMLColorBase), typeof(ISupportSetProperty) };

		/// <summary>The innermost object of the type on the context stack; the default where none is open.</summary>
		internal static T Get<T>(XmlPartManagerBase partManager, bool assert)
		{
			return partManager.ContextStack.Get<T>();
		}

		/// <summary>Reads a fill (solidFill, noFill, pattFill) into the fill list, line or overlay it is in.</summary>
		internal static void LoadFillHelper(XmlPartManagerBase partManager, CT_DMLElement fill, ElementPropertyIds propId)
		{
			fill.ReadElement(partManager);
			AddToParent(partManager, fill, propId, null);
		}

		/// <summary>
		/// A colour given by a SpreadsheetML color element (auto, indexed, theme and tint; the
		/// attributes of the element being read).
		/// </summary>
		internal static ColorInfo ReadColorInfo(XmlPartManagerBase partManager, string elementName)
		{
			ColorInfo colorInfo = new ColorInfo();
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				switch (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					case "auto":
						colorInfo.Auto = attribute.Value == "1" || attribute.Value == "true";
						break;
					case "indexed":
						colorInfo.Indexed = uint.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "theme":
						colorInfo.Theme = uint.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "tint":
						colorInfo.Tint = double.Parse(attribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
						break;
				}
			}
			return colorInfo;
		}

		private static void AddToParent(XmlPartManagerBase partManager, object element, ElementPropertyIds propId, ISupportSetProperty parent)
		{
			if (parent == null)
				parent = partManager.ContextStack.Get<ISupportSetProperty>();
			if (parent != null)
				parent.SetProperty(propId, element);
			partManager.ContextStack.Push(element);
		}

		/// <summary>An element read as it stands, kept by its parent.</summary>
		private static T LoadElement<T>(XmlPartManagerBase partManager, ISupportSetProperty parent) where T : CT_DMLElement, new()
		{
			T element = new T();
			element.ReadElement(partManager);
			AddToParent(partManager, element, ElementPropertyIds.DrawingMLElement, parent);
			return element;
		}

		/// <summary>
		/// An element that inside a colour is one of its transforms (tint, lumMod, alpha, ...) and
		/// elsewhere an effect of a picture (alphaMod, lum, tint).
		/// </summary>
		private static void LoadColorTransformOrEffect<TEffect>(XmlPartManagerBase partManager) where TEffect : CT_DMLElement, new()
		{
			CT_DMLColorBase color = partManager.ContextStack.Get(ColorTransformParentTypes) as CT_DMLColorBase;
			if (color == null)
			{
				LoadElement<TEffect>(partManager, null);
				return;
			}

			CT_DMLElement transform = new CT_DMLElement();
			transform.ReadElement(partManager);
			color.Group.SetProperty(ElementPropertyIds.DrawingMLElement, transform);
		}

		private static void LoadColor(XmlPartManagerBase partManager, CT_DMLColorBase color, ElementPropertyIds propId)
		{
			AddToParent(partManager, color, propId, null);
		}

		internal static void LoadAlphaMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_AlphaModulateEffect>(partManager);
		}

		internal static void LoadFillOverlay(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_FillOverlayEffect>(partManager, parent);
		}

		internal static void LoadScene3d(XmlPartManagerBase partManager)
		{
			LoadElement<CT_Scene3D>(partManager, null);
		}

		internal static void LoadSp3d(XmlPartManagerBase partManager)
		{
			LoadElement<CT_Shape3D>(partManager, null);
		}

		internal static void LoadPrstShdw(XmlPartManagerBase partManager)
		{
			ST_PresetShadowVal prst;
			long? dist;
			int? dir;
			CT_PresetShadowEffect.Read(partManager, out prst, out dist, out dir);
			AddToParent(partManager, new CT_PresetShadowEffect { Prst = prst, Dist = dist, Dir = dir }, ElementPropertyIds.DrawingMLElement, null);
		}

		internal static void LoadAlpha(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadAlphaOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadBlue(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadBlueMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadBlueOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadComp(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadGamma(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadGray(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadGreen(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadGreenMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadGreenOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadHue(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadHueMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadHueOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadInv(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadInvGamma(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadLum(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadLumMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadLumOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadRed(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadRedMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadRedOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadSat(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadSatMod(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadSatOff(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadShade(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadTint(XmlPartManagerBase partManager, bool assert)
		{
			LoadColorTransformOrEffect<CT_DMLElement>(partManager);
		}

		internal static void LoadAlphaBiLevel(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAlphaCeiling(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAlphaFloor(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAlphaInv(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAlphaModFix(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAlphaRepl(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadBiLevel(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadBlur(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadClrChange(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadClrRepl(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadDuotone(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadGrayscl(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadHsl(XmlPartManagerBase partManager, ISupportSetProperty parent)
		{
			LoadElement<CT_DMLElement>(partManager, parent);
		}

		internal static void LoadAnchor(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadBevel(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadBevelB(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadBevelT(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadBgClr(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadCamera(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadClrFrom(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadClrTo(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadContourClr(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadCustDash(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadDs(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadEffectDag(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadExtrusionClr(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadFgClr(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadFillRect(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadFillToRect(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadGlow(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadGs(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadGsLst(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadHeadEnd(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadInnerShdw(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadLightRig(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadLin(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadMiter(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadNorm(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadOuterShdw(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadPath(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadPrstDash(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadReflection(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadRot(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadRound(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadSoftEdge(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadTailEnd(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadTileRect(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadUp(XmlPartManagerBase partManager)
		{
			LoadElement<CT_DMLElement>(partManager, null);
		}

		internal static void LoadHslClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_HslColor.Read(partManager), ElementPropertyIds.HslColor);
		}

		internal static void LoadPrstClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_PresetColor.Read(partManager), ElementPropertyIds.PresetColor);
		}

		internal static void LoadSchemeClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_SchemeColor_DML.Read(partManager), ElementPropertyIds.SchemeColor);
		}

		internal static void LoadScrgbClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_ScRgbColor.Read(partManager), ElementPropertyIds.ScRgbColor);
		}

		internal static void LoadSrgbClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_SRgbColor_DML.Read(partManager), ElementPropertyIds.SRgbColor);
		}

		internal static void LoadSysClr(XmlPartManagerBase partManager)
		{
			LoadColor(partManager, CT_SystemColor.Read(partManager), ElementPropertyIds.SystemColor);
		}
	}
}
