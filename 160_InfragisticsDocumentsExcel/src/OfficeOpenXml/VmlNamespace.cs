using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	/// <summary>The VML namespace of the legacy drawing parts (prefix v): the shapes, shape types and their path, stroke, shadow and picture elements. A read gives the attributes (null where absent); a write starts the element with the attributes that are not null, and the caller ends it.</summary>
	internal sealed class VmlNamespace : XmlNamespaceDefinitionBase
	{
		internal static readonly VmlNamespace Instance = new VmlNamespace();

		internal const string NamespaceUri = "urn:schemas-microsoft-com:vml";

		private VmlNamespace()
		{
		}

		internal override string Prefix { get { return "v"; } }

		internal override string StrictNamespaceName { get { return NamespaceUri; } }

		internal static void ReadImagedataElement(XmlPartManagerBase partManager, out string alt, out string blackLevel, out string chromaKeyText, out string cliptype, out string cliptowrap, out string croptext, out string cropBottomText, out string cropLeftText, out string cropRightText, out bool? grayscaleValue, out bool? bilevelValue, out string cropTopText, out string detectMouseClickText, out string gain, out string gamma, out string iconName, out string idText, out float? movieValue, out bool? lockedValue, out float? lockExtValue, out string src, out string opacityText, out string titleText, out string movieText)
		{
			alt = Text(partManager, "alt");
			blackLevel = Text(partManager, "blacklevel");
			chromaKeyText = Text(partManager, "chromakey");
			cliptype = Text(partManager, "cliptype");
			cliptowrap = Text(partManager, "cliptowrap");
			croptext = Text(partManager, "crop");
			cropBottomText = Text(partManager, "cropbottom");
			cropLeftText = Text(partManager, "cropleft");
			cropRightText = Text(partManager, "cropright");
			grayscaleValue = Bool(partManager, "grayscale");
			bilevelValue = Bool(partManager, "bilevel");
			cropTopText = Text(partManager, "croptop");
			detectMouseClickText = Text(partManager, "detectmouseclick");
			gain = Text(partManager, "gain");
			gamma = Text(partManager, "gamma");
			iconName = Text(partManager, "iconname");
			idText = Text(partManager, "id");
			movieValue = (float?)Number(partManager, "movie");
			lockedValue = Bool(partManager, "locked");
			lockExtValue = (float?)Number(partManager, "lockext");
			src = Text(partManager, "src");
			opacityText = Text(partManager, "opacity");
			titleText = Text(partManager, "title");
			movieText = Text(partManager, "movie");
		}

		internal static void ReadPathElement(XmlPartManagerBase partManager, out string altText, out string limoText, out string textboxrectText, out string v, out bool? fillokValue, out bool? strokeokValue, out bool? shadowokValue, out bool? textpathokValue, out bool? gradientshapeokValue, out bool? pathTextFlowValue, out bool? pathTextPathValue, out ST_ConnectType? connecttypeValue, out string gradientpointsText, out string textBoxText, out bool? extrusionValue)
		{
			altText = Text(partManager, "alt");
			limoText = Text(partManager, "limo");
			textboxrectText = Text(partManager, "textboxrect");
			v = Text(partManager, "v");
			fillokValue = Bool(partManager, "fillok");
			strokeokValue = Bool(partManager, "strokeok");
			shadowokValue = Bool(partManager, "shadowok");
			textpathokValue = Bool(partManager, "textpathok");
			gradientshapeokValue = Bool(partManager, "gradientshapeok");
			pathTextFlowValue = Bool(partManager, "pathtextflow");
			pathTextPathValue = Bool(partManager, "pathtextpath");
			connecttypeValue = Enum<ST_ConnectType>(partManager, "connecttype");
			gradientpointsText = Text(partManager, "gradientpoints");
			textBoxText = Text(partManager, "textbox");
			extrusionValue = Bool(partManager, "extrusionok");
		}

		internal static void WritePathElement(XmlPartManagerBase partManager, string altText, string limoText, string textboxrectText, string v, bool? fillokValue, bool? strokeokValue, bool? shadowokValue, bool? textpathokValue, bool? gradientshapeokValue, bool? pathTextFlowValue, bool? pathTextPathValue, ST_ConnectType? connecttypeValue, string gradientpointsText, string textBoxText, bool? extrusionValue)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/path", "v");
			Write(partManager, "alt", altText);
			Write(partManager, "limo", limoText);
			Write(partManager, "textboxrect", textboxrectText);
			Write(partManager, "v", v);
			Write(partManager, "fillok", fillokValue == null ? null : (fillokValue.Value ? "t" : "f"));
			Write(partManager, "strokeok", strokeokValue == null ? null : (strokeokValue.Value ? "t" : "f"));
			Write(partManager, "shadowok", shadowokValue == null ? null : (shadowokValue.Value ? "t" : "f"));
			Write(partManager, "textpathok", textpathokValue == null ? null : (textpathokValue.Value ? "t" : "f"));
			Write(partManager, "gradientshapeok", gradientshapeokValue == null ? null : (gradientshapeokValue.Value ? "t" : "f"));
			Write(partManager, "pathtextflow", pathTextFlowValue == null ? null : (pathTextFlowValue.Value ? "t" : "f"));
			Write(partManager, "pathtextpath", pathTextPathValue == null ? null : (pathTextPathValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/connecttype", connecttypeValue == null ? null : Lower(connecttypeValue.Value.ToString()));
			Write(partManager, "gradientpoints", gradientpointsText);
			Write(partManager, "textbox", textBoxText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/extrusionok", extrusionValue == null ? null : (extrusionValue.Value ? "t" : "f"));
		}

		internal static void ReadShadowElement(XmlPartManagerBase partManager, out string id, out bool? on, out ST_ShadowType? type, out bool? obscured, out string color, out string color2, out string offset, out string offset2, out string opacity, out string origin, out string matrix)
		{
			id = Text(partManager, "id");
			on = Bool(partManager, "on");
			type = Enum<ST_ShadowType>(partManager, "type");
			obscured = Bool(partManager, "obscured");
			color = Text(partManager, "color");
			color2 = Text(partManager, "color2");
			offset = Text(partManager, "offset");
			offset2 = Text(partManager, "offset2");
			opacity = Text(partManager, "opacity");
			origin = Text(partManager, "origin");
			matrix = Text(partManager, "matrix");
		}

		internal static void WriteShadowElement(XmlPartManagerBase partManager, string id, bool? on, ST_ShadowType? type, bool? obscured, string color, string color2, string offset, string offset2, string opacity, string origin, string matrix)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/shadow", "v");
			Write(partManager, "id", id);
			Write(partManager, "on", on == null ? null : (on.Value ? "t" : "f"));
			Write(partManager, "type", type == null ? null : Lower(type.Value.ToString()));
			Write(partManager, "obscured", obscured == null ? null : (obscured.Value ? "t" : "f"));
			Write(partManager, "color", color);
			Write(partManager, "color2", color2);
			Write(partManager, "offset", offset);
			Write(partManager, "offset2", offset2);
			Write(partManager, "opacity", opacity);
			Write(partManager, "origin", origin);
			Write(partManager, "matrix", matrix);
		}

		internal static void ReadShapeElement(XmlPartManagerBase partManager, out string idText, out string styleText, out string hrefText, out string targetText, out string classText, out string titleText, out string altText, out string coordsizeText, out string coordoriginText, out string wrapcoordsText, out bool? printValue, out string spidText, out bool? onedValue, out string regroupidText, out bool? doubleclicknotifyValue, out bool? buttonValue, out bool? userhiddenValue, out bool? bulletValue, out bool? hrValue, out bool? hrstdValue, out bool? hrnoshadeValue, out float? hrpctValue, out ST_HrAlign? hralignValue, out bool? allowincellValue, out bool? allowoverlapValue, out bool? userdrawnValue, out string bordertopcolorText, out string borderleftcolorText, out string borderbottomcolorText, out string borderrightcolorText, out string dgmlayoutText, out string dgmnodekindText, out string dgmlayoutmruText, out ST_InsetMode? insetmodeValue, out string chromakeyText, out bool? filledValue, out string fillcolorText, out string opacityText, out bool? strokedValue, out string strokecolorText, out string strokeweightText, out bool? insetpenValue, out float? sptValue, out ST_ConnectorType? connectortypeValue, out ST_BWMode? bwmodeValue, out ST_BWMode? bwpureValue, out ST_BWMode? bwnormalValue, out bool? forcedashValue, out bool? oleiconValue, out bool? oleValue, out bool? preferrelativeValue, out bool? cliptowrapValue, out bool? clipValue, out string typeText, out string pathText, out string adjText, out string equationxmlText, out string gfxdataText)
		{
			idText = Text(partManager, "id");
			styleText = Text(partManager, "style");
			hrefText = Text(partManager, "href");
			targetText = Text(partManager, "target");
			classText = Text(partManager, "class");
			titleText = Text(partManager, "title");
			altText = Text(partManager, "alt");
			coordsizeText = Text(partManager, "coordsize");
			coordoriginText = Text(partManager, "coordorigin");
			wrapcoordsText = Text(partManager, "wrapcoords");
			printValue = Bool(partManager, "print");
			spidText = Text(partManager, "spid");
			onedValue = Bool(partManager, "oned");
			regroupidText = Text(partManager, "regroupid");
			doubleclicknotifyValue = Bool(partManager, "doubleclicknotify");
			buttonValue = Bool(partManager, "button");
			userhiddenValue = Bool(partManager, "userhidden");
			bulletValue = Bool(partManager, "bullet");
			hrValue = Bool(partManager, "hr");
			hrstdValue = Bool(partManager, "hrstd");
			hrnoshadeValue = Bool(partManager, "hrnoshade");
			hrpctValue = (float?)Number(partManager, "hrpct");
			hralignValue = Enum<ST_HrAlign>(partManager, "hralign");
			allowincellValue = Bool(partManager, "allowincell");
			allowoverlapValue = Bool(partManager, "allowoverlap");
			userdrawnValue = Bool(partManager, "userdrawn");
			bordertopcolorText = Text(partManager, "bordertopcolor");
			borderleftcolorText = Text(partManager, "borderleftcolor");
			borderbottomcolorText = Text(partManager, "borderbottomcolor");
			borderrightcolorText = Text(partManager, "borderrightcolor");
			dgmlayoutText = Text(partManager, "dgmlayout");
			dgmnodekindText = Text(partManager, "dgmnodekind");
			dgmlayoutmruText = Text(partManager, "dgmlayoutmru");
			insetmodeValue = Enum<ST_InsetMode>(partManager, "insetmode");
			chromakeyText = Text(partManager, "chromakey");
			filledValue = Bool(partManager, "filled");
			fillcolorText = Text(partManager, "fillcolor");
			opacityText = Text(partManager, "opacity");
			strokedValue = Bool(partManager, "stroked");
			strokecolorText = Text(partManager, "strokecolor");
			strokeweightText = Text(partManager, "strokeweight");
			insetpenValue = Bool(partManager, "insetpen");
			sptValue = (float?)Number(partManager, "spt");
			connectortypeValue = Enum<ST_ConnectorType>(partManager, "connectortype");
			bwmodeValue = Enum<ST_BWMode>(partManager, "bwmode");
			bwpureValue = Enum<ST_BWMode>(partManager, "bwpure");
			bwnormalValue = Enum<ST_BWMode>(partManager, "bwnormal");
			forcedashValue = Bool(partManager, "forcedash");
			oleiconValue = Bool(partManager, "oleicon");
			oleValue = Bool(partManager, "ole");
			preferrelativeValue = Bool(partManager, "preferrelative");
			cliptowrapValue = Bool(partManager, "cliptowrap");
			clipValue = Bool(partManager, "clip");
			typeText = Text(partManager, "type");
			pathText = Text(partManager, "path");
			adjText = Text(partManager, "adj");
			equationxmlText = Text(partManager, "equationxml");
			gfxdataText = Text(partManager, "gfxdata");
		}

		internal static void WriteShapeElement(XmlPartManagerBase partManager, string idText, string styleText, string hrefText, string targetText, string classText, string titleText, string altText, string coordsizeText, string coordoriginText, string wrapcoordsText, bool? printValue, string spidText, bool? onedValue, string regroupidText, bool? doubleclicknotifyValue, bool? buttonValue, bool? userhiddenValue, bool? bulletValue, bool? hrValue, bool? hrstdValue, bool? hrnoshadeValue, float? hrpctValue, ST_HrAlign? hralignValue, bool? allowincellValue, bool? allowoverlapValue, bool? userdrawnValue, string bordertopcolorText, string borderleftcolorText, string borderbottomcolorText, string borderrightcolorText, string dgmlayoutText, string dgmnodekindText, string dgmlayoutmruText, ST_InsetMode? insetmodeValue, string chromakeyText, bool? filledValue, string fillcolorText, string opacityText, bool? strokedValue, string strokecolorText, string strokeweightText, bool? insetpenValue, float? sptValue, ST_ConnectorType? connectortypeValue, ST_BWMode? bwmodeValue, ST_BWMode? bwpureValue, ST_BWMode? bwnormalValue, bool? forcedashValue, bool? oleiconValue, bool? oleValue, bool? preferrelativeValue, bool? cliptowrapValue, bool? clipValue, string typeText, string pathText, string adjText, string equationxmlText, string gfxdataText)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/shape", "v");
			Write(partManager, "id", idText);
			Write(partManager, "style", styleText);
			Write(partManager, "href", hrefText);
			Write(partManager, "target", targetText);
			Write(partManager, "class", classText);
			Write(partManager, "title", titleText);
			Write(partManager, "alt", altText);
			Write(partManager, "coordsize", coordsizeText);
			Write(partManager, "coordorigin", coordoriginText);
			Write(partManager, "wrapcoords", wrapcoordsText);
			Write(partManager, "print", printValue == null ? null : (printValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/spid", spidText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/oned", onedValue == null ? null : (onedValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/regroupid", regroupidText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/doubleclicknotify", doubleclicknotifyValue == null ? null : (doubleclicknotifyValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/button", buttonValue == null ? null : (buttonValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/userhidden", userhiddenValue == null ? null : (userhiddenValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bullet", bulletValue == null ? null : (bulletValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hr", hrValue == null ? null : (hrValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrstd", hrstdValue == null ? null : (hrstdValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrnoshade", hrnoshadeValue == null ? null : (hrnoshadeValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrpct", hrpctValue == null ? null : hrpctValue.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hralign", hralignValue == null ? null : Lower(hralignValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/allowincell", allowincellValue == null ? null : (allowincellValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/allowoverlap", allowoverlapValue == null ? null : (allowoverlapValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/userdrawn", userdrawnValue == null ? null : (userdrawnValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bordertopcolor", bordertopcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderleftcolor", borderleftcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderbottomcolor", borderbottomcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderrightcolor", borderrightcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmlayout", dgmlayoutText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmnodekind", dgmnodekindText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmlayoutmru", dgmlayoutmruText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/insetmode", insetmodeValue == null ? null : Lower(insetmodeValue.Value.ToString()));
			Write(partManager, "chromakey", chromakeyText);
			Write(partManager, "filled", filledValue == null ? null : (filledValue.Value ? "t" : "f"));
			Write(partManager, "fillcolor", fillcolorText);
			Write(partManager, "opacity", opacityText);
			Write(partManager, "stroked", strokedValue == null ? null : (strokedValue.Value ? "t" : "f"));
			Write(partManager, "strokecolor", strokecolorText);
			Write(partManager, "strokeweight", strokeweightText);
			Write(partManager, "insetpen", insetpenValue == null ? null : (insetpenValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/spt", sptValue == null ? null : sptValue.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, OfficeNamespace.NamespaceUri + "/connectortype", connectortypeValue == null ? null : Lower(connectortypeValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwmode", bwmodeValue == null ? null : Lower(bwmodeValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwpure", bwpureValue == null ? null : Lower(bwpureValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwnormal", bwnormalValue == null ? null : Lower(bwnormalValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/forcedash", forcedashValue == null ? null : (forcedashValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/oleicon", oleiconValue == null ? null : (oleiconValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/ole", oleValue == null ? null : (oleValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/preferrelative", preferrelativeValue == null ? null : (preferrelativeValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/cliptowrap", cliptowrapValue == null ? null : (cliptowrapValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/clip", clipValue == null ? null : (clipValue.Value ? "t" : "f"));
			Write(partManager, "type", typeText);
			Write(partManager, "path", pathText);
			Write(partManager, "adj", adjText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/equationxml", equationxmlText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/gfxdata", gfxdataText);
		}

		internal static void ReadShapetypeElement(XmlPartManagerBase partManager, out string idText, out string styleText, out string hrefText, out string targetText, out string classText, out string titleText, out string altText, out string coordsizeText, out string coordoriginText, out string wrapcoordsText, out bool? printValue, out string spidText, out bool? onedValue, out string regroupidText, out bool? doubleclicknotifyValue, out bool? buttonValue, out bool? userhiddenValue, out bool? bulletValue, out bool? hrValue, out bool? hrstdValue, out bool? hrnoshadeValue, out float? hrpctValue, out ST_HrAlign? hralignValue, out bool? allowincellValue, out bool? allowoverlapValue, out bool? userdrawnValue, out string bordertopcolorText, out string borderleftcolorText, out string borderbottomcolorText, out string borderrightcolorText, out string dgmlayoutText, out string dgmnodekindText, out string dgmlayoutmruText, out ST_InsetMode? insetmodeValue, out string chromakeyText, out bool? filledValue, out string fillcolorText, out string opacityText, out bool? strokedValue, out string strokecolorText, out string strokeweightText, out bool? insetpenValue, out float? sptValue, out ST_ConnectorType? connectortypeValue, out ST_BWMode? bwmodeValue, out ST_BWMode? bwpureValue, out ST_BWMode? bwnormalValue, out bool? forcedashValue, out bool? oleiconValue, out bool? oleValue, out bool? preferrelativeValue, out bool? cliptowrapValue, out bool? clipValue, out string adjText, out string pathText, out string masterText)
		{
			idText = Text(partManager, "id");
			styleText = Text(partManager, "style");
			hrefText = Text(partManager, "href");
			targetText = Text(partManager, "target");
			classText = Text(partManager, "class");
			titleText = Text(partManager, "title");
			altText = Text(partManager, "alt");
			coordsizeText = Text(partManager, "coordsize");
			coordoriginText = Text(partManager, "coordorigin");
			wrapcoordsText = Text(partManager, "wrapcoords");
			printValue = Bool(partManager, "print");
			spidText = Text(partManager, "spid");
			onedValue = Bool(partManager, "oned");
			regroupidText = Text(partManager, "regroupid");
			doubleclicknotifyValue = Bool(partManager, "doubleclicknotify");
			buttonValue = Bool(partManager, "button");
			userhiddenValue = Bool(partManager, "userhidden");
			bulletValue = Bool(partManager, "bullet");
			hrValue = Bool(partManager, "hr");
			hrstdValue = Bool(partManager, "hrstd");
			hrnoshadeValue = Bool(partManager, "hrnoshade");
			hrpctValue = (float?)Number(partManager, "hrpct");
			hralignValue = Enum<ST_HrAlign>(partManager, "hralign");
			allowincellValue = Bool(partManager, "allowincell");
			allowoverlapValue = Bool(partManager, "allowoverlap");
			userdrawnValue = Bool(partManager, "userdrawn");
			bordertopcolorText = Text(partManager, "bordertopcolor");
			borderleftcolorText = Text(partManager, "borderleftcolor");
			borderbottomcolorText = Text(partManager, "borderbottomcolor");
			borderrightcolorText = Text(partManager, "borderrightcolor");
			dgmlayoutText = Text(partManager, "dgmlayout");
			dgmnodekindText = Text(partManager, "dgmnodekind");
			dgmlayoutmruText = Text(partManager, "dgmlayoutmru");
			insetmodeValue = Enum<ST_InsetMode>(partManager, "insetmode");
			chromakeyText = Text(partManager, "chromakey");
			filledValue = Bool(partManager, "filled");
			fillcolorText = Text(partManager, "fillcolor");
			opacityText = Text(partManager, "opacity");
			strokedValue = Bool(partManager, "stroked");
			strokecolorText = Text(partManager, "strokecolor");
			strokeweightText = Text(partManager, "strokeweight");
			insetpenValue = Bool(partManager, "insetpen");
			sptValue = (float?)Number(partManager, "spt");
			connectortypeValue = Enum<ST_ConnectorType>(partManager, "connectortype");
			bwmodeValue = Enum<ST_BWMode>(partManager, "bwmode");
			bwpureValue = Enum<ST_BWMode>(partManager, "bwpure");
			bwnormalValue = Enum<ST_BWMode>(partManager, "bwnormal");
			forcedashValue = Bool(partManager, "forcedash");
			oleiconValue = Bool(partManager, "oleicon");
			oleValue = Bool(partManager, "ole");
			preferrelativeValue = Bool(partManager, "preferrelative");
			cliptowrapValue = Bool(partManager, "cliptowrap");
			clipValue = Bool(partManager, "clip");
			adjText = Text(partManager, "adj");
			pathText = Text(partManager, "path");
			masterText = Text(partManager, "master");
		}

		internal static void WriteShapetypeElement(XmlPartManagerBase partManager, string idText, string styleText, string hrefText, string targetText, string classText, string titleText, string altText, string coordsizeText, string coordoriginText, string wrapcoordsText, bool? printValue, string spidText, bool? onedValue, string regroupidText, bool? doubleclicknotifyValue, bool? buttonValue, bool? userhiddenValue, bool? bulletValue, bool? hrValue, bool? hrstdValue, bool? hrnoshadeValue, float? hrpctValue, ST_HrAlign? hralignValue, bool? allowincellValue, bool? allowoverlapValue, bool? userdrawnValue, string bordertopcolorText, string borderleftcolorText, string borderbottomcolorText, string borderrightcolorText, string dgmlayoutText, string dgmnodekindText, string dgmlayoutmruText, ST_InsetMode? insetmodeValue, string chromakeyText, bool? filledValue, string fillcolorText, string opacityText, bool? strokedValue, string strokecolorText, string strokeweightText, bool? insetpenValue, float? sptValue, ST_ConnectorType? connectortypeValue, ST_BWMode? bwmodeValue, ST_BWMode? bwpureValue, ST_BWMode? bwnormalValue, bool? forcedashValue, bool? oleiconValue, bool? oleValue, bool? preferrelativeValue, bool? cliptowrapValue, bool? clipValue, string adjText, string pathText, string masterText)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/shapetype", "v");
			Write(partManager, "id", idText);
			Write(partManager, "style", styleText);
			Write(partManager, "href", hrefText);
			Write(partManager, "target", targetText);
			Write(partManager, "class", classText);
			Write(partManager, "title", titleText);
			Write(partManager, "alt", altText);
			Write(partManager, "coordsize", coordsizeText);
			Write(partManager, "coordorigin", coordoriginText);
			Write(partManager, "wrapcoords", wrapcoordsText);
			Write(partManager, "print", printValue == null ? null : (printValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/spid", spidText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/oned", onedValue == null ? null : (onedValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/regroupid", regroupidText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/doubleclicknotify", doubleclicknotifyValue == null ? null : (doubleclicknotifyValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/button", buttonValue == null ? null : (buttonValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/userhidden", userhiddenValue == null ? null : (userhiddenValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bullet", bulletValue == null ? null : (bulletValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hr", hrValue == null ? null : (hrValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrstd", hrstdValue == null ? null : (hrstdValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrnoshade", hrnoshadeValue == null ? null : (hrnoshadeValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hrpct", hrpctValue == null ? null : hrpctValue.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, OfficeNamespace.NamespaceUri + "/hralign", hralignValue == null ? null : Lower(hralignValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/allowincell", allowincellValue == null ? null : (allowincellValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/allowoverlap", allowoverlapValue == null ? null : (allowoverlapValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/userdrawn", userdrawnValue == null ? null : (userdrawnValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bordertopcolor", bordertopcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderleftcolor", borderleftcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderbottomcolor", borderbottomcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/borderrightcolor", borderrightcolorText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmlayout", dgmlayoutText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmnodekind", dgmnodekindText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/dgmlayoutmru", dgmlayoutmruText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/insetmode", insetmodeValue == null ? null : Lower(insetmodeValue.Value.ToString()));
			Write(partManager, "chromakey", chromakeyText);
			Write(partManager, "filled", filledValue == null ? null : (filledValue.Value ? "t" : "f"));
			Write(partManager, "fillcolor", fillcolorText);
			Write(partManager, "opacity", opacityText);
			Write(partManager, "stroked", strokedValue == null ? null : (strokedValue.Value ? "t" : "f"));
			Write(partManager, "strokecolor", strokecolorText);
			Write(partManager, "strokeweight", strokeweightText);
			Write(partManager, "insetpen", insetpenValue == null ? null : (insetpenValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/spt", sptValue == null ? null : sptValue.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, OfficeNamespace.NamespaceUri + "/connectortype", connectortypeValue == null ? null : Lower(connectortypeValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwmode", bwmodeValue == null ? null : Lower(bwmodeValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwpure", bwpureValue == null ? null : Lower(bwpureValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/bwnormal", bwnormalValue == null ? null : Lower(bwnormalValue.Value.ToString()));
			Write(partManager, OfficeNamespace.NamespaceUri + "/forcedash", forcedashValue == null ? null : (forcedashValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/oleicon", oleiconValue == null ? null : (oleiconValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/ole", oleValue == null ? null : (oleValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/preferrelative", preferrelativeValue == null ? null : (preferrelativeValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/cliptowrap", cliptowrapValue == null ? null : (cliptowrapValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/clip", clipValue == null ? null : (clipValue.Value ? "t" : "f"));
			Write(partManager, "adj", adjText);
			Write(partManager, "path", pathText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/master", masterText);
		}

		internal static void ReadStrokeElement(XmlPartManagerBase partManager, out string idText, out bool? forcedashValue, out string adjText, out string filltypeText, out string angleText, out ST_StrokeLineStyle? linestyleValue, out decimal? weightValue, out ST_StrokeJoinStyle? joinstyleValue, out ST_StrokeEndCap? endcapValue, out string colorText, out ST_FillType? fillType, out string opacityText, out ST_ImageAspect? imageAspectValue, out string srcText, out bool? oleTypeValue, out string relidText, out ST_StrokeArrowType? startArrowType, out ST_StrokeArrowWidth? startArrowWidth, out ST_StrokeArrowLength? startArrowLength, out ST_StrokeArrowType? endArrowType, out ST_StrokeArrowWidth? endArrowWidth, out ST_StrokeArrowLength? endArrowLength, out string idText2, out string linkText, out string colorText2, out bool? detectmouseclickValue, out string startArrowText, out bool? onValue, out string insetpen)
		{
			idText = Text(partManager, "id");
			forcedashValue = Bool(partManager, "forcedash");
			adjText = Text(partManager, "adj");
			filltypeText = Text(partManager, "filltype");
			angleText = Text(partManager, "angle");
			linestyleValue = Enum<ST_StrokeLineStyle>(partManager, "linestyle");
			weightValue = (decimal?)Number(partManager, "weight");
			joinstyleValue = Enum<ST_StrokeJoinStyle>(partManager, "joinstyle");
			endcapValue = Enum<ST_StrokeEndCap>(partManager, "endcap");
			colorText = Text(partManager, "color");
			fillType = Enum<ST_FillType>(partManager, "filltype");
			opacityText = Text(partManager, "opacity");
			imageAspectValue = Enum<ST_ImageAspect>(partManager, "imageaspect");
			srcText = Text(partManager, "src");
			oleTypeValue = Bool(partManager, "oletype");
			relidText = Text(partManager, "relid");
			startArrowType = Enum<ST_StrokeArrowType>(partManager, "startarrow");
			startArrowWidth = Enum<ST_StrokeArrowWidth>(partManager, "startarrowwidth");
			startArrowLength = Enum<ST_StrokeArrowLength>(partManager, "startarrowlength");
			endArrowType = Enum<ST_StrokeArrowType>(partManager, "endarrow");
			endArrowWidth = Enum<ST_StrokeArrowWidth>(partManager, "endarrowwidth");
			endArrowLength = Enum<ST_StrokeArrowLength>(partManager, "endarrowlength");
			idText2 = Text(partManager, "id");
			linkText = Text(partManager, "href");
			colorText2 = Text(partManager, "color2");
			detectmouseclickValue = Bool(partManager, "detectmouseclick");
			startArrowText = Text(partManager, "startarrowtext");
			onValue = Bool(partManager, "on");
			insetpen = Text(partManager, "insetpen");
		}

		internal static void WriteStrokeElement(XmlPartManagerBase partManager, string idText, bool? forcedashValue, string adjText, string filltypeText, string angleText, ST_StrokeLineStyle? linestyleValue, decimal? weightValue, ST_StrokeJoinStyle? joinstyleValue, ST_StrokeEndCap? endcapValue, string colorText, ST_FillType? fillType, string opacityText, ST_ImageAspect? imageAspectValue, string srcText, bool? oleTypeValue, string relidText, ST_StrokeArrowType? startArrowType, ST_StrokeArrowWidth? startArrowWidth, ST_StrokeArrowLength? startArrowLength, ST_StrokeArrowType? endArrowType, ST_StrokeArrowWidth? endArrowWidth, ST_StrokeArrowLength? endArrowLength, string idText2, string linkText, string colorText2, bool? detectmouseclickValue, string startArrowText, bool? onValue, string insetpen)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/stroke", "v");
			Write(partManager, "id", idText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/forcedash", forcedashValue == null ? null : (forcedashValue.Value ? "t" : "f"));
			Write(partManager, "adj", adjText);
			Write(partManager, "filltype", filltypeText);
			Write(partManager, "angle", angleText);
			Write(partManager, "linestyle", linestyleValue == null ? null : Lower(linestyleValue.Value.ToString()));
			Write(partManager, "weight", weightValue == null ? null : weightValue.Value.ToString(CultureInfo.InvariantCulture));
			Write(partManager, "joinstyle", joinstyleValue == null ? null : Lower(joinstyleValue.Value.ToString()));
			Write(partManager, "endcap", endcapValue == null ? null : Lower(endcapValue.Value.ToString()));
			Write(partManager, "color", colorText);
			Write(partManager, "opacity", opacityText);
			Write(partManager, "imageaspect", imageAspectValue == null ? null : Lower(imageAspectValue.Value.ToString()));
			Write(partManager, "src", srcText);
			Write(partManager, OfficeNamespace.NamespaceUri + "/oletype", oleTypeValue == null ? null : (oleTypeValue.Value ? "t" : "f"));
			Write(partManager, OfficeNamespace.NamespaceUri + "/relid", relidText);
			Write(partManager, "startarrow", startArrowType == null ? null : Lower(startArrowType.Value.ToString()));
			Write(partManager, "startarrowwidth", startArrowWidth == null ? null : Lower(startArrowWidth.Value.ToString()));
			Write(partManager, "startarrowlength", startArrowLength == null ? null : Lower(startArrowLength.Value.ToString()));
			Write(partManager, "endarrow", endArrowType == null ? null : Lower(endArrowType.Value.ToString()));
			Write(partManager, "endarrowwidth", endArrowWidth == null ? null : Lower(endArrowWidth.Value.ToString()));
			Write(partManager, "endarrowlength", endArrowLength == null ? null : Lower(endArrowLength.Value.ToString()));
			Write(partManager, "href", linkText);
			Write(partManager, "color2", colorText2);
			Write(partManager, OfficeNamespace.NamespaceUri + "/detectmouseclick", detectmouseclickValue == null ? null : (detectmouseclickValue.Value ? "t" : "f"));
			Write(partManager, "startarrowtext", startArrowText);
			Write(partManager, "on", onValue == null ? null : (onValue.Value ? "t" : "f"));
			Write(partManager, "insetpen", insetpen);
		}

		private static string Text(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.Attribute(partManager, localName);
		}

		private static bool? Bool(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.ParseBool(Text(partManager, localName));
		}

		private static double? Number(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.ParseNumber(Text(partManager, localName));
		}

		private static T? Enum<T>(XmlPartManagerBase partManager, string localName) where T : struct
		{
			string value = Text(partManager, localName);
			return value == null ? (T?)null : ParseAttributeEnumValue(value, default(T));
		}

		private static void Write(XmlPartManagerBase partManager, string qualifiedName, string value)
		{
			if (value != null)
				partManager.XmlWriteManager.WriteAttribute(qualifiedName, value);
		}

		private static string Lower(string value)
		{
			return char.ToLowerInvariant(value[0]) + value.Substring(1);
		}

		/// <summary>The attribute of that local name (VML readers take it from any namespace); null where the element has none.</summary>
		internal static string Attribute(XmlPartManagerBase partManager, string localName)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (string.Equals(attribute.AttributeName.LocalName, localName, StringComparison.OrdinalIgnoreCase))
					return attribute.Value;
			}
			return null;
		}

		/// <summary>A VML truth value: t, true (or on, 1) and f, false.</summary>
		internal static bool? ParseBool(string value)
		{
			if (value == null)
				return null;
			value = value.Trim();
			return value == "t" || value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "on", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The number a value starts with, its unit (such as pt) left off.</summary>
		internal static double? ParseNumber(string value)
		{
			if (value == null)
				return null;
			int length = 0;
			value = value.Trim();
			while (length < value.Length && (char.IsDigit(value[length]) || value[length] == '.' || value[length] == '-' || value[length] == '+'))
				length++;
			double number;
			return double.TryParse(value.Substring(0, length), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : (double?)null;
		}
	}

	/// <summary>The Office namespace of the legacy drawing parts (prefix o): the lock element of a shape or shape type.</summary>
	internal sealed class OfficeNamespace : XmlNamespaceDefinitionBase
	{
		internal static readonly OfficeNamespace Instance = new OfficeNamespace();

		internal const string NamespaceUri = "urn:schemas-microsoft-com:office:office";

		private OfficeNamespace()
		{
		}

		internal override string Prefix { get { return "o"; } }

		internal override string StrictNamespaceName { get { return NamespaceUri; } }

		internal static void ReadLockElement(XmlPartManagerBase partManager, out ST_Ext? ext, out bool? position, out bool? selection, out bool? grouping, out bool? ungrouping, out bool? rotation, out bool? cropping, out bool? verticies, out bool? adjusthandles, out bool? text, out bool? aspectratio, out bool? shapetype)
		{
			ext = Enum<ST_Ext>(partManager, "ext");
			position = Bool(partManager, "position");
			selection = Bool(partManager, "selection");
			grouping = Bool(partManager, "grouping");
			ungrouping = Bool(partManager, "ungrouping");
			rotation = Bool(partManager, "rotation");
			cropping = Bool(partManager, "cropping");
			verticies = Bool(partManager, "verticies");
			adjusthandles = Bool(partManager, "adjusthandles");
			text = Bool(partManager, "text");
			aspectratio = Bool(partManager, "aspectratio");
			shapetype = Bool(partManager, "shapetype");
		}

		internal static void WriteLockElement(XmlPartManagerBase partManager, ST_Ext? ext, bool? position, bool? selection, bool? grouping, bool? ungrouping, bool? rotation, bool? cropping, bool? verticies, bool? adjusthandles, bool? text, bool? aspectratio, bool? shapetype)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/lock", "o");
			Write(partManager, VmlNamespace.NamespaceUri + "/ext", ext == null ? null : Lower(ext.Value.ToString()));
			Write(partManager, "position", position == null ? null : (position.Value ? "t" : "f"));
			Write(partManager, "selection", selection == null ? null : (selection.Value ? "t" : "f"));
			Write(partManager, "grouping", grouping == null ? null : (grouping.Value ? "t" : "f"));
			Write(partManager, "ungrouping", ungrouping == null ? null : (ungrouping.Value ? "t" : "f"));
			Write(partManager, "rotation", rotation == null ? null : (rotation.Value ? "t" : "f"));
			Write(partManager, "cropping", cropping == null ? null : (cropping.Value ? "t" : "f"));
			Write(partManager, "verticies", verticies == null ? null : (verticies.Value ? "t" : "f"));
			Write(partManager, "adjusthandles", adjusthandles == null ? null : (adjusthandles.Value ? "t" : "f"));
			Write(partManager, "text", text == null ? null : (text.Value ? "t" : "f"));
			Write(partManager, "aspectratio", aspectratio == null ? null : (aspectratio.Value ? "t" : "f"));
			Write(partManager, "shapetype", shapetype == null ? null : (shapetype.Value ? "t" : "f"));
		}

		private static string Text(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.Attribute(partManager, localName);
		}

		private static bool? Bool(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.ParseBool(Text(partManager, localName));
		}

		private static double? Number(XmlPartManagerBase partManager, string localName)
		{
			return VmlNamespace.ParseNumber(Text(partManager, localName));
		}

		private static T? Enum<T>(XmlPartManagerBase partManager, string localName) where T : struct
		{
			string value = Text(partManager, localName);
			return value == null ? (T?)null : ParseAttributeEnumValue(value, default(T));
		}

		private static void Write(XmlPartManagerBase partManager, string qualifiedName, string value)
		{
			if (value != null)
				partManager.XmlWriteManager.WriteAttribute(qualifiedName, value);
		}

		private static string Lower(string value)
		{
			return char.ToLowerInvariant(value[0]) + value.Substring(1);
		}
	}

	/// <summary>The elements of no namespace: the root (xml) of a legacy drawing part.</summary>
	internal sealed class EmptyNamespace : XmlNamespaceDefinitionBase
	{
		internal static readonly EmptyNamespace Instance = new EmptyNamespace();

		private EmptyNamespace()
		{
		}

		internal override string Prefix { get { return null; } }

		internal override string StrictNamespaceName { get { return string.Empty; } }

		/// <summary>
		/// Starts the root of a legacy drawing and declares the VML and Office namespaces on it (those
		/// given, the standard ones where null); the caller ends it.
		/// </summary>
		internal static void WriteXmlElement(XmlPartManagerBase partManager, XmlNamespaceDefinitionBase vmlNamespace, XmlNamespaceDefinitionBase officeNamespace)
		{
			partManager.XmlWriteManager.WriteStartElement("xml", null);
			partManager.XmlWriteManager.WriteNamespaceDeclaration(vmlNamespace ?? VmlNamespace.Instance, false);
			partManager.XmlWriteManager.WriteNamespaceDeclaration(officeNamespace ?? OfficeNamespace.Instance, false);
		}
	}
}
