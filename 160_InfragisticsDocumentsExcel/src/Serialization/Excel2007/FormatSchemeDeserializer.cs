/*
 * Builds a theme's format scheme (a CT_StyleMatrix holding background-fill, fill, line and effect
 * style lists) while a DrawingML fmtScheme element is read, one static callback per element.
 * RegisterElementCallbacks ties each element name to a handler, and the part manager invokes that
 * handler as the element is met. The handlers share state only through partManager.ContextStack:
 * each one asks Get<T> for the object it belongs to, attaches a new object to it, and usually
 * pushes that new object so nested elements can find their parent. LoadFmtScheme opens the scheme
 * by pushing a FormatSchemeDeserializer marker and the style matrix. LoadFmtScheme_End publishes
 * the matrix to ThemePartInfo and pops both, and IsDeserializing tests for the marker.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.Excel.Serialization.Drawing;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	#region FormatSchemeDeserializer Class

	/// <summary>
	/// Serves as the marker object on the context stack and carries the style matrix being built. A
	/// new instance is created for each fmtScheme element, and all the handlers are static.
	/// </summary>
	internal class FormatSchemeDeserializer
	{
		/// <summary>
		/// The matrix created by LoadFmtScheme. LoadFmtScheme_End hands it to
		/// ThemePartInfo.FormatScheme, so whatever the child handlers attached to it by then is
		/// what the theme keeps.
		/// </summary>
		public CT_StyleMatrix FormatScheme { get; set; }

		#region RegisterElementCallbacks
		/// <summary>
		/// Wires each element of the strict DrawingML namespace to its handler, and must run before
		/// the theme part is read. Trace for fmtScheme/fillStyleLst/solidFill: LoadFmtScheme leaves
		/// [marker, matrix] on the stack. LoadFillStyleLst finds the matrix, sets FillStyleLst and
		/// pushes the list. LoadSolidFill builds a CT_SolidColorFillProperties and passes it to
		/// LoadFillHelper. When fmtScheme's children are done, LoadFmtScheme_End stores the matrix.
		/// The same third argument, true, is passed for every registration.
		/// </summary>
		public static void RegisterElementCallbacks(ObjectModelThemePartManager pm)
		{
			// Opens the scheme. Every handler that looks up CT_StyleMatrix or the marker depends
			// on what this pushes.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fmtScheme", LoadFmtScheme, true);
			// Registered as the children-loaded callback of the same element, so the matrix is
			// stored and the two entries popped after the nested lists and styles have been
			// attached.
			pm.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fmtScheme", LoadFmtScheme_End, true);
			// The four style-list handlers below all hang their list directly off the
			// CT_StyleMatrix from the stack.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bgFillStyleLst", LoadBgFillStyleLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectStyleLst", LoadEffectStyleLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillStyleLst", LoadFillStyleLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lnStyleLst", LoadLnStyleLst, true);
			// The fill handlers look for a parent among the style lists, fill overlay effects and,
			// for some fills, line properties.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blipFill", LoadBlipFill, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gradFill", LoadGradFill, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/grpFill", LoadGrpFill, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/noFill", LoadNoFill, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pattFill", LoadPattFill, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/solidFill", LoadSolidFill, true);
			// blip, srcRect, stretch and tile attach to the enclosing CT_BlipFillProperties_DML
			// pushed by LoadBlipFill.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blip", LoadBlip, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/srcRect", LoadSrcRect, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/stretch", LoadStretch, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tile", LoadTile, true);
			// The effect elements from here through tint delegate to SerializationUtils methods of
			// the same name.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaBiLevel", LoadAlphaBiLevel, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaCeiling", LoadAlphaCeiling, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaFloor", LoadAlphaFloor, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaInv", LoadAlphaInv, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaMod", LoadAlphaMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaModFix", LoadAlphaModFix, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaRepl", LoadAlphaRepl, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/biLevel", LoadBiLevel, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blur", LoadBlur, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrChange", LoadClrChange, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrRepl", LoadClrRepl, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/duotone", LoadDuotone, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/extLst", LoadExtLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillOverlay", LoadFillOverlay, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/grayscl", LoadGrayscl, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hsl", LoadHsl, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lum", LoadLum, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tint", LoadTint, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hslClr", LoadHslClr, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstClr", LoadPrstClr, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/schemeClr", LoadSchemeClr, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/scrgbClr", LoadScrgbClr, true);
			// The color transforms from here through shade delegate to SerializationUtils with
			// false as the second argument.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alpha", LoadAlpha, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaOff", LoadAlphaOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blue", LoadBlue, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blueMod", LoadBlueMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blueOff", LoadBlueOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/comp", LoadComp, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gamma", LoadGamma, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gray", LoadGray, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/green", LoadGreen, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/greenMod", LoadGreenMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/greenOff", LoadGreenOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hue", LoadHue, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hueMod", LoadHueMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hueOff", LoadHueOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/inv", LoadInv, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/invGamma", LoadInvGamma, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lumMod", LoadLumMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lumOff", LoadLumOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/red", LoadRed, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/redMod", LoadRedMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/redOff", LoadRedOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sat", LoadSat, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/satMod", LoadSatMod, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/satOff", LoadSatOff, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/shade", LoadShade, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cont", LoadCont, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrFrom", LoadClrFrom, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrTo", LoadClrTo, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ext", LoadExt, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillRect", LoadFillRect, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gsLst", LoadGsLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lin", LoadLin, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/path", LoadPath, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tileRect", LoadTileRect, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gs", LoadGs, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillToRect", LoadFillToRect, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bgClr", LoadBgClr, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fgClr", LoadFgClr, true);
			// effectStyle entries are collected into the list created by LoadEffectStyleLst.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectStyle", LoadEffectStyle, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectDag", LoadEffectDag, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectLst", LoadEffectLst, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/scene3d", LoadScene3d, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sp3d", LoadSp3d, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/glow", LoadGlow, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/innerShdw", LoadInnerShdw, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/outerShdw", LoadOuterShdw, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstShdw", LoadPrstShdw, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/reflection", LoadReflection, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/softEdge", LoadSoftEdge, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/backdrop", LoadBackdrop, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/camera", LoadCamera, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lightRig", LoadLightRig, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/anchor", LoadAnchor, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/norm", LoadNorm, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/up", LoadUp, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/rot", LoadRot, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevelB", LoadBevelB, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevelT", LoadBevelT, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/contourClr", LoadContourClr, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/extrusionClr", LoadExtrusionClr, true);
			// Each ln element becomes one line style in the CT_LineStyleList pushed by
			// LoadLnStyleLst.
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ln", LoadLn, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevel", LoadBevel, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/custDash", LoadCustDash, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/headEnd", LoadHeadEnd, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/miter", LoadMiter, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstDash", LoadPrstDash, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/round", LoadRound, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tailEnd", LoadTailEnd, true);
			pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ds", LoadDs, true);
		}
		#endregion

		#region LoadFmtScheme
		/// <summary>
		/// Runs when a fmtScheme element starts. It reads the element's name attribute through
		/// CT_StyleMatrix.Read and creates the matrix that every later handler in this class builds
		/// on.
		/// </summary>
		public static void LoadFmtScheme(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			string name;
			// Only the name comes out of the read here. The lists inside are filled in by the
			// child callbacks.
			CT_StyleMatrix.Read(pm, out name);
			CT_StyleMatrix fmtScheme = new CT_StyleMatrix { Name = name };

			var context = Get<FormatSchemeDeserializer>(pm, false);
			// A fresh marker is built on each call and carries the new matrix, whatever the
			// preceding lookup returned.
			context = new FormatSchemeDeserializer() { FormatScheme = fmtScheme };
			// The marker goes on first and the matrix second. LoadFmtScheme_End pops in the
			// opposite order, so the stack must be back to this state when the end callback runs.
			pm.ContextStack.Push(context);
			pm.ContextStack.Push(fmtScheme);
		}
		#endregion //LoadFmtScheme

		#region LoadFmtScheme_End
		/// <summary>
		/// Finishes the scheme once its children are loaded. If no marker is found it returns
		/// before touching ThemePartInfo or the stack.
		/// </summary>
		public static void LoadFmtScheme_End(XmlPartManagerBase partManager)
		{
			// The default assert flag is true here, unlike the quiet lookups in IsDeserializing
			// and LoadFmtScheme.
			var context = Get<FormatSchemeDeserializer>(partManager);
			if (context == null)
				return;

			var pm = partManager as ObjectModelThemePartManager;

			// The stored matrix is the marker's FormatScheme, the same object pushed by
			// LoadFmtScheme, so it carries all the lists the children attached.
			pm.ExcelDocumentManager.ThemePartInfo.FormatScheme = context.FormatScheme;

			// Pops the matrix, then the marker, undoing LoadFmtScheme's two pushes in reverse. The
			// popped values are not used further.
			var fmtScheme = partManager.ContextStack.Pop() as CT_StyleMatrix;
			context = partManager.ContextStack.Pop() as FormatSchemeDeserializer;
		}
		#endregion //LoadFmtScheme_End

		#region LoadBgFillStyleLst
		/// <summary>
		/// Creates the background fill list on the current matrix. If no matrix is found, nothing
		/// is attached or pushed.
		/// </summary>
		public static void LoadBgFillStyleLst(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var fmtScheme = Get<CT_StyleMatrix>(pm, true);

			if (fmtScheme == null)
				return;

			var bgFillStyleLst = new CT_BackgroundFillStyleList();
			fmtScheme.BgFillStyleLst = bgFillStyleLst;
			// Pushed so that fill elements inside bgFillStyleLst find CT_BackgroundFillStyleList
			// as their parent.
			pm.ContextStack.Push(bgFillStyleLst);
		}
		#endregion //LoadBgFillStyleLst

		#region LoadEffectStyleLst
		/// <summary>
		/// Creates the effect style list. If no matrix is found it returns without pushing.
		/// </summary>
		public static void LoadEffectStyleLst(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var fmtScheme = Get<CT_StyleMatrix>(pm, true);

			if (fmtScheme == null)
				return;

			// EffectStyle is created empty here because LoadEffectStyle calls Add on it for every
			// effectStyle child. Without it, that Add would have no list to add to.
			var effectStyleList = new CT_EffectStyleList() { EffectStyle = new List<CT_EffectStyleItem>() };
			fmtScheme.EffectStyleLst = effectStyleList;
			pm.ContextStack.Push(effectStyleList);
		}
		#endregion //LoadEffectStyleLst

		#region LoadFillStyleLst
		/// <summary>
		/// Creates the fill style list on the matrix and pushes it, so the fill handlers can attach
		/// fills to CT_FillStyleList.
		/// </summary>
		public static void LoadFillStyleLst(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var fmtScheme = Get<CT_StyleMatrix>(pm, true);

			if (fmtScheme == null)
				return;

			var fillStyleLst = new CT_FillStyleList();
			fmtScheme.FillStyleLst = fillStyleLst;
			pm.ContextStack.Push(fillStyleLst);
		}
		#endregion //LoadFillStyleLst

		#region LoadLnStyleLst
		/// <summary>
		/// Creates the line style list. LoadLn adds one CT_LineProperties_DML to its Ln collection
		/// per ln element.
		/// </summary>
		public static void LoadLnStyleLst(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var fmtScheme = Get<CT_StyleMatrix>(pm, true);

			if (fmtScheme == null)
				return;

			var lnStyleLst = new CT_LineStyleList();
			fmtScheme.LnStyleLst = lnStyleLst;
			pm.ContextStack.Push(lnStyleLst);
		}
		#endregion //LoadLnStyleLst

		#region LoadBlipFill
		/// <summary>
		/// Reads a blipFill element's attributes and hands the result to whichever supported parent
		/// is found.
		/// </summary>
		public static void LoadBlipFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			// Attributes come from CT_BlipFillProperties_DML.Read, which returns the object
			// directly. The gradient and pattern handlers instead read into out values.
			var blipFill = CT_BlipFillProperties_DML.Read(pm);

			// Accepts only a background fill list, fill list or fill overlay as the owner. The
			// false argument lets the lookup come back null instead of asserting.
			var iSupportSetProperty = SerializationUtils.GetISupportSetPropertyImpl(pm, new Type[]
			{
				typeof(CT_BackgroundFillStyleList),
				typeof(CT_FillStyleList),
				typeof(CT_FillOverlayEffect)
			}, false);

			if (iSupportSetProperty != null)
			{
				iSupportSetProperty.SetProperty(ElementPropertyIds.BlipFill, blipFill);
			}

			// Pushed even when no owner was found, because blip, srcRect, stretch and tile all
			// look up this object by type.
			pm.ContextStack.Push(blipFill);
		}
		#endregion //LoadBlipFill

		#region LoadGradFill
		/// <summary>
		/// Reads a gradFill's flip and rotWithShape attributes, both of which may be absent and so
		/// stay null, then attaches the gradient to its owner.
		/// </summary>
		public static void LoadGradFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			ST_TileFlipMode? flip;
			bool? rotWithShape;

			CT_GradientFillProperties.Read(partManager, out flip, out rotWithShape);

			var gradFill = new CT_GradientFillProperties { Flip = flip, RotWithShape = rotWithShape };

			// Unlike the blip and group fills, CT_LineProperties_DML is accepted here too, so a
			// gradient inside a line style is attached to that line.
			var iSupportSetProperty = SerializationUtils.GetISupportSetPropertyImpl(pm, new Type[]
			{
				typeof(CT_BackgroundFillStyleList),
				typeof(CT_FillStyleList),
				typeof(CT_FillOverlayEffect),
				typeof(CT_LineProperties_DML)
			}, false);

			if (iSupportSetProperty != null)
			{
				iSupportSetProperty.SetProperty(ElementPropertyIds.GradFill, gradFill);
			}

			// Pushed so gsLst, lin, path and tileRect children can reach the gradient. This
			// happens whether or not an owner took it.
			pm.ContextStack.Push(gradFill);
		}
		#endregion //LoadGradFill

		#region LoadGrpFill
		/// <summary>
		/// Group fills carry no attributes, so an empty CT_GroupFillProperties is attached to the
		/// first matching owner and pushed.
		/// </summary>
		public static void LoadGrpFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			CT_GroupFillProperties grpFill = new CT_GroupFillProperties();
			var iSupportSetProperty = SerializationUtils.GetISupportSetPropertyImpl(pm, new Type[]
			{
				typeof (CT_BackgroundFillStyleList),
				typeof (CT_FillStyleList),
				typeof (CT_FillOverlayEffect)
			}, false);

			if (iSupportSetProperty != null)
			{
				iSupportSetProperty.SetProperty(ElementPropertyIds.GrpFill, grpFill);
			}

			pm.ContextStack.Push(grpFill);
		}
		#endregion //LoadGrpFill

		#region LoadNoFill
		/// <summary>
		/// noFill has no attributes. Finding the owner and attaching is left to LoadFillHelper with
		/// the NoFill property id.
		/// </summary>
		public static void LoadNoFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			CT_NoFillProperties noFill = new CT_NoFillProperties();
			SerializationUtils.LoadFillHelper(pm, noFill, ElementPropertyIds.NoFill);
		}
		#endregion //LoadNoFill

		#region LoadPattFill
		/// <summary>
		/// Reads the pattern's prst attribute, which is nullable, and lets LoadFillHelper attach
		/// the pattern fill under the PattFill id.
		/// </summary>
		public static void LoadPattFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			ST_PresetPatternVal? prst;
			CT_PatternFillProperties.Read(pm, out prst);
			CT_PatternFillProperties pattFill = new CT_PatternFillProperties { Prst = prst };

			// The raw partManager is passed here where LoadNoFill and LoadSolidFill pass the cast
			// pm. Both refer to the same object.
			SerializationUtils.LoadFillHelper(partManager, pattFill, ElementPropertyIds.PattFill);
		}
		#endregion //LoadPattFill

		#region LoadSolidFill
		/// <summary>
		/// Creates an empty solid fill. Its color arrives later through the color callbacks, and
		/// LoadFillHelper handles attachment.
		/// </summary>
		public static void LoadSolidFill(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;

			CT_SolidColorFillProperties solidFill = new CT_SolidColorFillProperties();
			SerializationUtils.LoadFillHelper(pm, solidFill, ElementPropertyIds.SolidFill);
		}
		#endregion //LoadSolidFill

		#region LoadBlip
		/// <summary>
		/// Attaches a blip to the enclosing blipFill. Outside a blipFill it returns without reading
		/// or pushing anything.
		/// </summary>
		public static void LoadBlip(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var blipFill = Get<CT_BlipFillProperties_DML>(pm, true);

			if (blipFill == null)
				return;

			var blip = CT_Blip_DML.Read(partManager);
			blipFill.Blip = blip;
			// Pushed so an extLst inside the blip can find CT_Blip_DML, which LoadExtLst lists as
			// a possible owner.
			pm.ContextStack.Push(blip);
		}
		#endregion //LoadBlip

		#region LoadSrcRect
		/// <summary>
		/// Reads the source rectangle through DMLUtils.Read_CT_RelativeRect and stores it as the
		/// blipFill's SrcRect.
		/// </summary>
		public static void LoadSrcRect(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var blipFill = Get<CT_BlipFillProperties_DML>(pm, true);

			if (blipFill == null)
				return;

			var rect = DMLUtils.Read_CT_RelativeRect(pm);
			blipFill.SrcRect = rect;
			pm.ContextStack.Push(rect);
		}
		#endregion //LoadSrcRect

		#region LoadStretch
		/// <summary>
		/// Stretch is written into blipFill.Group, which is not created here, so the blipFill
		/// object must already provide it. The pushed object is what LoadFillRect can attach to.
		/// </summary>
		public static void LoadStretch(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var blipFill = Get<CT_BlipFillProperties_DML>(pm, true);

			if (blipFill == null)
				return;

			var stretch = new CT_StretchInfoProperties();
			blipFill.Group.Stretch = stretch;
			pm.ContextStack.Push(stretch);
		}
		#endregion //LoadStretch

		#region LoadTile
		/// <summary>
		/// Tile settings are read by DMLUtils and, like stretch, placed in blipFill.Group. Setting
		/// both Stretch and Tile on the same group is not prevented here.
		/// </summary>
		public static void LoadTile(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var blipFill = Get<CT_BlipFillProperties_DML>(pm, true);

			if (blipFill == null)
				return;

			var tile = DMLUtils.Read_CT_TileInfoProperties(pm);
			blipFill.Group.Tile = tile;
			pm.ContextStack.Push(tile);
		}

		#endregion //LoadTile

		#region LoadAlphaBiLevel
		/// <summary>
		/// This handler and the effect handlers after it are thin forwarders. All reading, parent
		/// lookup and pushing for these elements happens in SerializationUtils.
		/// </summary>
		public static void LoadAlphaBiLevel(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaBiLevel(partManager, null);
		}
		#endregion //LoadAlphaBiLevel

		#region LoadAlphaCeiling
		public static void LoadAlphaCeiling(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaCeiling(partManager, null);
		}
		#endregion //LoadAlphaCeiling

		#region LoadAlphaFloor
		public static void LoadAlphaFloor(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaFloor(partManager, null);
		}
		#endregion //LoadAlphaFloor

		#region LoadAlphaInv
		public static void LoadAlphaInv(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaInv(partManager, null);
		}
		#endregion //LoadAlphaInv

		#region LoadAlphaMod
		/// <summary>
		/// Passes false rather than null as the second argument. LoadCont depends on the
		/// CT_AlphaModulateEffect this element produces being available on the stack.
		/// </summary>
		public static void LoadAlphaMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaMod(partManager, false);
		}
		#endregion //LoadAlphaMod

		#region LoadAlphaModFix
		public static void LoadAlphaModFix(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaModFix(partManager, null);
		}
		#endregion //LoadAlphaModFix

		#region LoadAlphaRepl
		public static void LoadAlphaRepl(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaRepl(partManager, null);
		}
		#endregion //LoadAlphaRepl

		#region LoadBiLevel
		public static void LoadBiLevel(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBiLevel(partManager, null);
		}
		#endregion //LoadBiLevel

		#region LoadBlur
		public static void LoadBlur(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBlur(partManager, null);
		}
		#endregion //LoadBlur

		#region LoadClrChange
		public static void LoadClrChange(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadClrChange(partManager, null);
		}
		#endregion //LoadClrChange

		#region LoadClrRepl
		public static void LoadClrRepl(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadClrRepl(partManager, null);
		}
		#endregion //LoadClrRepl

		#region LoadDuotone
		public static void LoadDuotone(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadDuotone(partManager, null);
		}
		#endregion //LoadDuotone

		#region LoadExtLst
		/// <summary>
		/// Handles extLst only while a format scheme is being read. The IsDeserializing guard makes
		/// it a no-op otherwise, so other registrations for the same element are unaffected.
		/// </summary>
		public static void LoadExtLst(XmlPartManagerBase partManager)
		{
			if (!IsDeserializing(partManager))
				return;

			var pm = partManager as ObjectModelThemePartManager;
			CT_OfficeArtExtensionList extLst = new CT_OfficeArtExtensionList();
			// The possible owners are blips, 3-D scenes, backdrops, 3-D shapes and line
			// properties. The first one SerializationUtils finds receives the list under
			// ElementPropertyIds.ExtLst.
			Type[] types = new Type[]
				{
					typeof(CT_Blip_DML),
					typeof(CT_Scene3D),
					typeof(CT_Backdrop),
					typeof(CT_Shape3D),
					typeof(CT_LineProperties_DML)
				};

			var iSupportSetProperty = SerializationUtils.GetISupportSetPropertyImpl(pm, types, false);

			if (iSupportSetProperty != null)
			{
				iSupportSetProperty.SetProperty(ElementPropertyIds.ExtLst, extLst);
			}

			// Pushed even without an owner, so LoadExt still has a list to add to.
			pm.ContextStack.Push(extLst);
		}
		#endregion //LoadExtLst

		#region LoadFillOverlay
		/// <summary>
		/// Forwards fillOverlay. Its CT_FillOverlayEffect is one of the owners the fill handlers
		/// above accept.
		/// </summary>
		public static void LoadFillOverlay(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadFillOverlay(partManager, null);
		}
		#endregion //LoadFillOverlay

		#region LoadGrayscl
		public static void LoadGrayscl(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGrayscl(partManager, null);
		}

		#endregion //LoadGrayscl

		#region LoadHsl
		public static void LoadHsl(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHsl(partManager, null);
		}
		#endregion //LoadHsl

		#region LoadLum
		public static void LoadLum(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadLum(partManager, false);
		}
		#endregion //LoadLum

		#region LoadTint
		public static void LoadTint(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadTint(partManager, false);
		}
		#endregion //LoadTint

		#region LoadHslClr
		/// <summary>
		/// The four color-model handlers here delegate fully to SerializationUtils. The matching
		/// srgbClr and sysClr handlers below differ in returning whether they acted.
		/// </summary>
		public static void LoadHslClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHslClr(partManager);
		}
		#endregion //LoadHslClr

		#region LoadPrstClr
		public static void LoadPrstClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadPrstClr(partManager);
		}
		#endregion //LoadPrstClr

		#region LoadSchemeClr
		public static void LoadSchemeClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSchemeClr(partManager);
		}
		#endregion //LoadSchemeClr

		#region LoadScrgbClr
		public static void LoadScrgbClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadScrgbClr(partManager);
		}
		#endregion //LoadScrgbClr

		#region LoadSrgbClr
		/// <summary>
		/// Not in the registration list above. It reports through its return value whether it
		/// handled the element: false when no CT_StyleMatrix is found, with nothing read.
		/// </summary>
		public static bool LoadSrgbClr(XmlPartManagerBase partManager)
		{
			// assert is false because being outside a format scheme is an expected outcome here,
			// not an error.
			var context = Get<CT_StyleMatrix>(partManager, false);
			if (context == null)
			{
				return false;
			}
			else
			{
				SerializationUtils.LoadSrgbClr(partManager);

				return true;
			}
		}
		#endregion //LoadSrgbClr

		#region LoadSysClr
		/// <summary>
		/// Same contract as LoadSrgbClr. It reads a sysClr only inside a style matrix and returns
		/// true after delegating.
		/// </summary>
		public static bool LoadSysClr(XmlPartManagerBase partManager)
		{
			var context = Get<CT_StyleMatrix>(partManager, false);
			if (context == null)
			{
				return false;
			}
			else
			{
				SerializationUtils.LoadSysClr(partManager);

				return true;
			}

		}
		#endregion //LoadSysClr

		#region LoadAlpha
		/// <summary>
		/// The color transform handlers from here through LoadShade forward to SerializationUtils
		/// with false as the second argument. Each applies to whatever color is current there.
		/// </summary>
		public static void LoadAlpha(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlpha(partManager, false);
		}
		#endregion //LoadAlpha

		#region LoadAlphaOff
		public static void LoadAlphaOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAlphaOff(partManager, false);
		}
		#endregion //LoadAlphaOff

		#region LoadBlue
		public static void LoadBlue(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBlue(partManager, false);
		}
		#endregion //LoadBlue

		#region LoadBlueMod
		public static void LoadBlueMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBlueMod(partManager, false);
		}
		#endregion //LoadBlueMod

		#region LoadBlueOff
		public static void LoadBlueOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBlueOff(partManager, false);
		}
		#endregion //LoadBlueOff

		#region LoadComp
		public static void LoadComp(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadComp(partManager, false);
		}
		#endregion //LoadComp

		#region LoadGamma
		public static void LoadGamma(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGamma(partManager, false);
		}
		#endregion //LoadGamma

		#region LoadGray
		public static void LoadGray(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGray(partManager, false);
		}
		#endregion //LoadGray

		#region LoadGreen
		public static void LoadGreen(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGreen(partManager, false);
		}
		#endregion //LoadGreen

		#region LoadGreenMod
		public static void LoadGreenMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGreenMod(partManager, false);
		}
		#endregion //LoadGreenMod

		#region LoadGreenOff
		public static void LoadGreenOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGreenOff(partManager, false);
		}
		#endregion //LoadGreenOff

		#region LoadHue
		public static void LoadHue(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHue(partManager, false);
		}
		#endregion //LoadHue

		#region LoadHueMod
		public static void LoadHueMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHueMod(partManager, false);
		}
		#endregion //LoadHueMod

		#region LoadHueOff
		public static void LoadHueOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHueOff(partManager, false);
		}
		#endregion //LoadHueOff

		#region LoadInv
		public static void LoadInv(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadInv(partManager, false);
		}
		#endregion //LoadInv

		#region LoadInvGamma
		public static void LoadInvGamma(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadInvGamma(partManager, false);
		}
		#endregion //LoadInvGamma

		#region LoadLumMod
		public static void LoadLumMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadLumMod(partManager, false);
		}
		#endregion //LoadLumMod

		#region LoadLumOff
		public static void LoadLumOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadLumOff(partManager, false);
		}
		#endregion //LoadLumOff

		#region LoadRed
		public static void LoadRed(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadRed(partManager, false);
		}
		#endregion //LoadRed

		#region LoadRedMod
		public static void LoadRedMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadRedMod(partManager, false);
		}
		#endregion //LoadRedMod

		#region LoadRedOff
		public static void LoadRedOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadRedOff(partManager, false);
		}
		#endregion //LoadRedOff

		#region LoadSat
		public static void LoadSat(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSat(partManager, false);
		}
		#endregion //LoadSat

		#region LoadSatMod
		public static void LoadSatMod(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSatMod(partManager, false);
		}
		#endregion //LoadSatMod

		#region LoadSatOff
		public static void LoadSatOff(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSatOff(partManager, false);
		}
		#endregion //LoadSatOff

		#region LoadShade
		public static void LoadShade(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadShade(partManager, false);
		}
		#endregion //LoadShade

		#region LoadCont
		/// <summary>
		/// Reads a cont element, which is accepted only inside an alpha modulate effect. The lookup
		/// asserts when none is found, and the handler then returns without reading.
		/// </summary>
		public static void LoadCont(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var alphaModulateEffect = Get<CT_AlphaModulateEffect>(pm, true);

			if (alphaModulateEffect == null)
				return;

			ST_EffectContainerType? type;
			string name;
			// The container's type and name are optional attributes and are stored as read,
			// possibly null.
			CT_EffectContainer.Read(partManager, out type, out name);
			var containerEffect = new CT_EffectContainer { Type = type, Name = name };
			alphaModulateEffect.Cont = containerEffect;
			// Pushed so the effects nested in the container can find it as their parent.
			pm.ContextStack.Push(containerEffect);
		}
		#endregion //LoadCont

		#region LoadClrFrom
		/// <summary>
		/// clrFrom and clrTo are forwarded. They are the two colors of a clrChange effect.
		/// </summary>
		public static void LoadClrFrom(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadClrFrom(partManager);
		}
		#endregion //LoadClrFrom

		#region LoadClrTo
		public static void LoadClrTo(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadClrTo(partManager);
		}
		#endregion //LoadClrTo

		#region LoadExt
		/// <summary>
		/// Adds one extension entry to the current extension list, but only while a format scheme
		/// is being read.
		/// </summary>
		public static void LoadExt(XmlPartManagerBase partManager)
		{
			if (!IsDeserializing(partManager))
				return;

			var pm = partManager as ObjectModelThemePartManager;
			var extLst = Get<CT_OfficeArtExtensionList>(pm, true);

			if (extLst == null)
				return;

			string uri;
			// Only the uri attribute is kept. The extension's content is not read here, and the
			// new entry is not pushed.
			CT_OfficeArtExtension.Read(pm, out uri);
			var ext = new CT_OfficeArtExtension { Uri = uri };
			// Assumes extLst.Group and its Ext collection already exist on a new
			// CT_OfficeArtExtensionList, since LoadExtLst creates neither.
			extLst.Group.Ext.Add(ext);
		}
		#endregion //LoadExt

		#region LoadFillRect
		/// <summary>
		/// The gradient and stretch sub-elements here are forwarded. Their parents are the objects
		/// pushed by LoadGradFill and LoadStretch.
		/// </summary>
		public static void LoadFillRect(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadFillRect(partManager);
		}
		#endregion //LoadFillRect

		#region LoadGsLst
		public static void LoadGsLst(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGsLst(partManager);
		}
		#endregion //LoadGsLst

		#region LoadLin
		public static void LoadLin(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadLin(partManager);
		}
		#endregion //LoadLin

		#region LoadPath
		public static void LoadPath(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadPath(partManager);
		}
		#endregion //LoadPath

		#region LoadTileRect
		public static void LoadTileRect(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadTileRect(partManager);
		}
		#endregion //LoadTileRect

		#region LoadGs
		public static void LoadGs(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGs(partManager);
		}
		#endregion //LoadGs

		#region LoadFillToRect
		public static void LoadFillToRect(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadFillToRect(partManager);
		}
		#endregion //LoadFillToRect

		#region LoadBgClr
		/// <summary>
		/// bgClr and fgClr are the two colors of a pattern fill. They are forwarded like the other
		/// color holders.
		/// </summary>
		public static void LoadBgClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBgClr(partManager);
		}
		#endregion //LoadBgClr

		#region LoadFgClr
		public static void LoadFgClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadFgClr(partManager);
		}
		#endregion //LoadFgClr

		#region LoadEffectStyle
		/// <summary>
		/// Appends a new effect style to the list from LoadEffectStyleLst, in document order. The
		/// first effectStyle becomes index 0.
		/// </summary>
		public static void LoadEffectStyle(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var effectStyleLst = Get<CT_EffectStyleList>(pm, true);

			if (effectStyleLst == null)
				return;

			var effectStyle = new CT_EffectStyleItem();
			effectStyleLst.EffectStyle.Add(effectStyle);
			// Pushed so the effectLst, scene3d or sp3d inside this style can attach to it.
			pm.ContextStack.Push(effectStyle);
		}
		#endregion //LoadEffectStyle

		#region LoadEffectDag
		public static void LoadEffectDag(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadEffectDag(partManager);
		}
		#endregion //LoadEffectDag

		#region LoadEffectLst
		/// <summary>
		/// Places an effect list in the current effect style's Group. It uses partManager directly,
		/// without the cast to the theme part manager.
		/// </summary>
		public static void LoadEffectLst(XmlPartManagerBase partManager)
		{
			var context = Get<CT_EffectStyleItem>(partManager, true);

			if (context == null)
				return;

			var effectLst = new CT_EffectList();
			// Overwrites any earlier EffectLst on the same style, so only the last effectLst child
			// is kept.
			context.Group.EffectLst = effectLst;
			partManager.ContextStack.Push(effectLst);
		}
		#endregion //LoadEffectLst

		#region LoadScene3d
		/// <summary>
		/// scene3d and sp3d are forwarded. LoadBackdrop below needs the CT_Scene3D that the scene3d
		/// handling provides.
		/// </summary>
		public static void LoadScene3d(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadScene3d(partManager);
		}
		#endregion //LoadScene3d

		#region LoadSp3d
		public static void LoadSp3d(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSp3d(partManager);
		}
		#endregion //LoadSp3d

		#region LoadGlow
		/// <summary>
		/// The individual effects forward to SerializationUtils, which attaches them to the effect
		/// container or list in context.
		/// </summary>
		public static void LoadGlow(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadGlow(partManager);
		}
		#endregion //LoadGlow

		#region LoadInnerShdw
		public static void LoadInnerShdw(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadInnerShdw(partManager);
		}
		#endregion //LoadInnerShdw

		#region LoadOuterShdw
		public static void LoadOuterShdw(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadOuterShdw(partManager);
		}
		#endregion //LoadOuterShdw

		#region LoadPrstShdw
		public static void LoadPrstShdw(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadPrstShdw(partManager);
		}
		#endregion //LoadPrstShdw

		#region LoadReflection
		public static void LoadReflection(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadReflection(partManager);
		}
		#endregion //LoadReflection

		#region LoadSoftEdge
		public static void LoadSoftEdge(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadSoftEdge(partManager);
		}
		#endregion //LoadSoftEdge

		#region LoadBackdrop
		/// <summary>
		/// Attaches a backdrop to the current 3-D scene and pushes it, so its anchor, norm, up and
		/// extLst children can reach it.
		/// </summary>
		public static void LoadBackdrop(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var scene3d = Get<CT_Scene3D>(pm, true);

			if (scene3d == null)
				return;

			var backdrop = new CT_Backdrop();
			scene3d.Backdrop = backdrop;
			pm.ContextStack.Push(backdrop);
		}
		#endregion //LoadBackdrop

		#region LoadCamera
		/// <summary>
		/// Camera, light rig and the backdrop's vector elements are forwarded without further
		/// checks here.
		/// </summary>
		public static void LoadCamera(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadCamera(partManager);
		}
		#endregion //LoadCamera

		#region LoadLightRig
		public static void LoadLightRig(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadLightRig(partManager);
		}
		#endregion //LoadLightRig

		#region LoadAnchor
		public static void LoadAnchor(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadAnchor(partManager);
		}
		#endregion //LoadAnchor

		#region LoadNorm
		public static void LoadNorm(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadNorm(partManager);
		}
		#endregion //LoadNorm

		#region LoadUp
		public static void LoadUp(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadUp(partManager);
		}
		#endregion //LoadUp

		#region LoadRot
		public static void LoadRot(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadRot(partManager);
		}
		#endregion //LoadRot

		#region LoadBevelB
		/// <summary>
		/// The bevel and 3-D color elements belong to sp3d and are forwarded.
		/// </summary>
		public static void LoadBevelB(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBevelB(partManager);
		}
		#endregion //LoadBevelB

		#region LoadBevelT
		public static void LoadBevelT(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBevelT(partManager);
		}
		#endregion //LoadBevelT

		#region LoadContourClr
		public static void LoadContourClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadContourClr(partManager);
		}
		#endregion //LoadContourClr

		#region LoadExtrusionClr
		public static void LoadExtrusionClr(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadExtrusionClr(partManager);
		}
		#endregion //LoadExtrusionClr

		#region LoadLn
		/// <summary>
		/// Adds a new line style to CT_LineStyleList.Ln and pushes it, so fills, dashes, joins,
		/// line ends and extLst inside the ln element attach to this line. Outside a line style
		/// list nothing is added.
		/// </summary>
		public static void LoadLn(XmlPartManagerBase partManager)
		{
			var pm = partManager as ObjectModelThemePartManager;
			var lnStyleLst = Get<CT_LineStyleList>(pm, true);

			if (lnStyleLst == null)
				return;

			var ln = new CT_LineProperties_DML();
			lnStyleLst.Ln.Add(ln);
			pm.ContextStack.Push(ln);
		}
		#endregion //LoadLn

		#region LoadBevel
		/// <summary>
		/// The line detail elements from here through LoadTailEnd are forwarded. They apply to the
		/// CT_LineProperties_DML pushed by LoadLn.
		/// </summary>
		public static void LoadBevel(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadBevel(partManager);
		}
		#endregion //LoadBevel

		#region LoadCustDash
		public static void LoadCustDash(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadCustDash(partManager);
		}
		#endregion //LoadCustDash

		#region LoadHeadEnd
		public static void LoadHeadEnd(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadHeadEnd(partManager);
		}
		#endregion //LoadHeadEnd

		#region LoadMiter
		public static void LoadMiter(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadMiter(partManager);
		}
		#endregion //LoadMiter

		#region LoadPrstDash
		public static void LoadPrstDash(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadPrstDash(partManager);
		}
		#endregion //LoadPrstDash

		#region LoadRound
		public static void LoadRound(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadRound(partManager);
		}
		#endregion //LoadRound

		#region LoadTailEnd
		public static void LoadTailEnd(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadTailEnd(partManager);
		}

		#endregion //LoadTailEnd

		#region LoadDs
		/// <summary>
		/// ds is a custom dash stop and is forwarded like its parent custDash.
		/// </summary>
		public static void LoadDs(XmlPartManagerBase partManager)
		{
			SerializationUtils.LoadDs(partManager);
		}

		#endregion //LoadDs

		/// <summary>
		/// True only while the marker pushed by LoadFmtScheme can be found. LoadExtLst and LoadExt
		/// use it to stay inactive outside a format scheme.
		/// </summary>
		public static bool IsDeserializing(XmlPartManagerBase partManager)
		{
			var context = Get<FormatSchemeDeserializer>(partManager, false);
			return context != null;
		}

		#region General Helper Methods

		/// <summary>
		/// Every stack lookup in this class goes through SerializationUtils.Get with the assert
		/// flag passed through. Callers pass false where a missing object is a normal case.
		/// </summary>
		private static T Get<T>(XmlPartManagerBase partManager, bool assert = true)
		{
			return SerializationUtils.Get<T>(partManager, assert);
		}

		#endregion //General Helper Methods

		#region ReadColorInfo

		/// <summary>
		/// Forwards to SerializationUtils.ReadColorInfo. It takes a chart-style part manager rather
		/// than the theme part manager used elsewhere in this class.
		/// </summary>
		private static ColorInfo ReadColorInfo(ObjectModelChartStylePartManager pm, string elementName)
		{
			return SerializationUtils.ReadColorInfo(pm, elementName);
		}
		#endregion //ReadColorInfo
	}
	#endregion // FormatSchemeDeserializer Class
}
