/*
 * Runs the designer's text-formatting commands (font size, font family, bold, italic, underline,
 * horizontal and vertical alignment) against the current component, and supplies the status checks
 * that report each command's state. Each handler reads a property with GetComponentProperty,
 * evaluates its expression through Evaluator, builds a new value and writes it back with
 * SetComponentProperty. When several items are selected, bold, italic and underline share one
 * decision: designers that implement IFontStyleDesigner carry a FontStyleChanged flag and a
 * FontStyleResult. The result is computed once when every flag is set and is reused until each
 * designer raises its flag again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	// base class for all text oriented (plus color) menu with format actions TextBox/Lable/Line/Shape...
	internal abstract class FormatActionList : ColorActionList
	{
		protected FormatActionList(IComponent component) : base(component) { }

		/// <summary>
		/// Changes Font size.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 19, "GenericStatusCheck")]
		protected virtual CommandStatus OnFontSize(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			// Components without a Font property are skipped silently: NoError with paramsOut left
			// null, so nothing is reported or changed.
			if (!ContainsProperty("Font"))
				return CommandStatus.NoError;

			IFont fontStyle = (IFont)GetComponentProperty("Font");
			if (fontStyle == null)
				return CommandStatus.UnsupportedCommand;

			IFont inheritedFont = null;

			// inheritedFont holds font where all the inherited styles replaced by actual values, if any is available
			// used to retrieve characteristics of the selected report item which are to be changed by ToolBox UI styles/items
			if (fontStyle.FontSize.IsInheritedValue())
				inheritedFont = (IFont)System.ComponentModel.TypeDescriptor.GetProperties(Component)["Font"].GetComputedValue(Component);

			// A null paramsIn is a query: the current size is returned to the UI as a point count,
			// and an empty string is returned when no size is set.
			if (paramsIn == null)
			{
				var font = inheritedFont != null ? inheritedFont.FontSize : fontStyle.FontSize;
				// The stored size is a length expression. It is evaluated and converted to points,
				// so a size stored in another unit still shows as points.
				var arg = (font == null) ? string.Empty : Evaluator.EvaluateAsLength(font).ToPoints().ToString();
				paramsOut = CommandProcessorService.StringToOutputParams(arg);
			}
			else
			{
				string ns = CommandProcessorService.InputParamsToString(paramsIn);
				// A value that Fonts.ValidateSize turns into null or empty leaves the font
				// untouched, because no expression is built from it.
				string value = Fonts.ValidateSize(ns);

				ExpressionInfo exprFontSize = string.IsNullOrEmpty(value) ? null : ExpressionInfo.FromString(value);
				if (exprFontSize != null)
				{
					// Writing only when the size differs avoids setting the property to an equal
					// value.
					if (!exprFontSize.Equals(fontStyle.FontSize))
					{
						// The font is rebuilt with the new size while keeping the current style,
						// family and weight. CreateFont chooses the concrete font type from which
						// of these parts are null.
						fontStyle = CreateFont(fontStyle.FontStyle, fontStyle.FontFamily, exprFontSize, fontStyle.FontWeight);
						SetComponentProperty("Font", fontStyle);
					}
				}
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Changes Font family.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 18, "GenericStatusCheck")]
		protected virtual CommandStatus OnFontName(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			if (!ContainsProperty("Font"))
				return CommandStatus.NoError;

			IFont fontStyle = (IFont)GetComponentProperty("Font");
			if (fontStyle == null)
				return CommandStatus.UnsupportedCommand;

			IFont inheritedFont = null;
			// As in OnFontSize, the computed font is fetched only when the family is inherited, so
			// the query reports the family that actually applies.
			if (fontStyle.FontFamily.IsInheritedValue())
				inheritedFont = (IFont)System.ComponentModel.TypeDescriptor.GetProperties(Component)["Font"].GetComputedValue(Component);

			if (paramsIn == null)
			{
				ExpressionInfo eiFontFamily = inheritedFont != null ? inheritedFont.FontFamily : fontStyle.FontFamily;
				paramsOut = CommandProcessorService.StringToOutputParams(Evaluator.EvaluateAsString(eiFontFamily));
			}
			else
			{
				// The incoming text becomes the family expression unchanged; unlike the size, it
				// goes through no validation step.
				ExpressionInfo exprFontFamily = ExpressionInfo.FromString(CommandProcessorService.InputParamsToString(paramsIn));
				// A null family counts as different, so any input sets an explicit family on a
				// font that had none.
				if (fontStyle.FontFamily == null || !fontStyle.FontFamily.Equals(exprFontFamily))
				{
					fontStyle = CreateFont(fontStyle.FontStyle, exprFontFamily, fontStyle.FontSize, fontStyle.FontWeight);
					SetComponentProperty("Font", fontStyle);
				}
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Toggles the bold state.
		/// If all the selected text is bold, it makes it all non-bold
		/// If not all the selected text is bold, it makes it all bold
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 52, "BoldCommandStatusCheck")]
		protected virtual CommandStatus OnBold(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// This handler has no ContainsProperty guard, so a component whose Font is null
			// reports UnsupportedCommand.
			IFont fontStyle = (IFont)GetComponentProperty("Font");
			if (fontStyle == null)
				return CommandStatus.UnsupportedCommand;

			string newValue;
			string oldValue = Evaluator.EvaluateAsString(fontStyle.FontWeight);
			var elements = GetSelectedElements().ToList();
			// A single item flips its own state; only a multi-selection needs the shared decision,
			// as in OnItalic and OnUnderline.
			if (elements.Count > 1)
			{
				// IsBold returns true when any selected item's weight is not exactly "Bold". For
				// example, with three items where two are "Bold" and one is "Normal", all become
				// "Bold"; only when all three are "Bold" do they become "Normal".
				newValue = IsBold(elements, Evaluator, "Bold") ?
					"Bold" :
					"Normal";
			}
			else
			{
				// At most one text item is selected, so the toggle just flips this component's own
				// weight.
				newValue = Utils.IsBold(oldValue) ?
					"Normal" :
					"Bold";
			}

			// The font is rebuilt only when the weight text actually changes.
			if (oldValue != newValue)
			{
				fontStyle = CreateFont(fontStyle.FontStyle, fontStyle.FontFamily,
					fontStyle.FontSize, ExpressionInfo.FromString(newValue));
				SetComponentProperty("Font", fontStyle);
			}
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Gets/sets the font Italic state as in Word.
		/// If all text is Italic, it makes it all not italic
		/// If not all text is Italic, it makes it all Italic
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 70, "ItalicCommandStatusCheck")]
		protected virtual CommandStatus OnItalic(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			IFont thisFont = (IFont)GetComponentProperty("Font");
			if (thisFont == null)
				return CommandStatus.UnsupportedCommand;

			string newValue;
			// Italic lives in the font's FontStyle slot, so that slot is read and later replaced;
			// family, size and weight are kept.
			string oldValue = Evaluator.EvaluateAsString(thisFont.FontStyle);

			var selectedElements = GetSelectedElements().ToList();
			if (selectedElements != null && selectedElements.Count() > 1)
			{
				// Same rule as bold: any selected item whose style is not exactly "Italic" makes
				// the whole selection italic; otherwise it all goes back to "Normal".
				newValue = IsItalic(selectedElements, Evaluator, "Italic") ?
					"Italic" :
					"Normal";
			}
			else
			{
				// For a single item the check is case-insensitive, so "italic" and "ITALIC" both
				// count as italic and flip to "Normal".
				newValue = IsItalic(oldValue) ?
					"Normal" :
					"Italic";
			}

			if (oldValue != newValue)
			{
				thisFont = CreateFont(ExpressionInfo.FromString(newValue),
					thisFont.FontFamily, thisFont.FontSize, thisFont.FontWeight);
				SetComponentProperty("Font", thisFont);
			}
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Sets Font Underline style as in Word.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 77, "UnderlineCommandStatusCheck")]
		protected virtual CommandStatus OnUnderline(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			string newValue;

			var selectedElements = GetSelectedElements().ToList();
			// Underline is stored in the separate TextDecoration property rather than in the font.
			string oldValue = Evaluator.EvaluateAsString((ExpressionInfo)GetComponentProperty("TextDecoration"));

			if (selectedElements != null && selectedElements.Count() > 1)
			{
				// Any selected item whose computed decoration is not "Underline" makes the result
				// "Underline"; a selection that is all underlined gets "None".
				newValue = IsUnderline(selectedElements, Evaluator, "Underline") ? "Underline" : "None";
			}
			else
			{
				newValue = IsUnderline(oldValue) ?
					"None" :
					"Underline";
			}

			// Unlike bold and italic, the decoration is written even when it equals the old value.
			SetComponentProperty("TextDecoration", ExpressionInfo.FromString(newValue));
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Left justifies text.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 73, "JustifyCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyLeft(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// SetAlignment toggles, so invoking Left on text that is already left-aligned resets
			// it to General. The other horizontal commands behave the same way.
			SetAlignment(ComponentAlignment.Left);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Centers text.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 71, "JustifyCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyCenter(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SetAlignment(ComponentAlignment.Center);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Right justifies text.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 74, "JustifyCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyRight(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SetAlignment(ComponentAlignment.Right);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Set's the general justification of the text within the selected TextBox.
		/// </summary>
		[UICommand("C371F25A-AF52-4752-AB51-F4FF35755815", 30, "JustifyCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyGeneral(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SetAlignment(ComponentAlignment.Justify);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Aligns the field to the top of the layout container.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 2057, "JustifyVerticalCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyTop(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Vertical alignment does not toggle; the chosen value is always written.
			SetVerticalAlignment(ComponentVerticalAlignment.Top);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Aligns the field to the middle of the layout container.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 2058, "JustifyVerticalCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyMiddle(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SetVerticalAlignment(ComponentVerticalAlignment.Middle);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Aligns the field to the bottom of the layout container.
		/// </summary>
		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 2059, "JustifyVerticalCommandStatusCheck")]
		protected virtual CommandStatus OnJustifyBottom(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SetVerticalAlignment(ComponentVerticalAlignment.Bottom);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Cookies 18 and 19 are the command IDs of OnFontName and OnFontSize, which both depend on
		/// the Font property. For those cookies, a component that has Font gets a CommandState
		/// built from false; every other case falls through to the base check.
		/// </summary>
		protected virtual CommandState GenericStatusCheck(int cookie)
		{
			string prop = null;
			switch (cookie)
			{
				case 18:
				case 19:
					prop = "Font";
					break;
			}
			return ContainsProperty(prop) ? new CommandState(false) : base.GenericStatusCheck(cookie);
		}

		protected virtual CommandState BoldCommandStatusCheck(int cookie)
		{
			// When the component has no Font, the fixed three-argument state is returned.
			// Otherwise the state's flag is whether the current weight evaluates as bold according
			// to Utils.IsBold.
			if (!ContainsProperty("Font")) return new CommandState(true, false, false);

			IFont field = (IFont)GetComponentProperty("Font");
			return new CommandState(field != null && Utils.IsBold(Evaluator.EvaluateAsString(field.FontWeight)));
		}

		protected virtual CommandState ItalicCommandStatusCheck(int cookie)
		{
			if (!ContainsProperty("Font")) return new CommandState(true, false, false);

			IFont field = (IFont)GetComponentProperty("Font");
			return new CommandState(field != null && IsItalic(field));
		}

		protected virtual CommandState UnderlineCommandStatusCheck(int cookie)
		{
			// The flag reflects only the current component's decoration, not the shared
			// multi-selection result.
			if (!ContainsProperty("TextDecoration")) return new CommandState(true, false, false);
			return new CommandState(IsUnderline());
		}

		/// <summary>
		/// justifyCommandID is the command ID from the UICommand attributes above: 73 Left, 74
		/// Right, 71 Center and 30 Justify. Any other ID yields false.
		/// </summary>
		protected virtual CommandState JustifyCommandStatusCheck(int justifyCommandID)
		{
			if (!ContainsProperty("TextAlign")) return new CommandState(true, false, false);

			var align = GetAlignment();
			bool val = false;
			switch (justifyCommandID)
			{
				case 73:
					val = align == ComponentAlignment.Left;
					break;
				case 74:
					val = align == ComponentAlignment.Right;
					break;
				case 71:
					val = align == ComponentAlignment.Center;
					break;
				case 30:
					val = align == ComponentAlignment.Justify;
					break;
			}

			return new CommandState(val);
		}

		/// <summary>
		/// IDs 2057, 2058 and 2059 are the Top, Middle and Bottom commands. Because
		/// GetVerticalAlignment maps unknown values to Top, Top shows as set when no alignment is
		/// stored.
		/// </summary>
		protected virtual CommandState JustifyVerticalCommandStatusCheck(int justifyCommandID)
		{
			if (!ContainsProperty("VerticalAlign")) return new CommandState(true, false, false);

			var align = GetVerticalAlignment();
			bool val = false;
			switch (justifyCommandID)
			{
				case 2057:
					val = align == ComponentVerticalAlignment.Top;
					break;
				case 2058:
					val = align == ComponentVerticalAlignment.Middle;
					break;
				case 2059:
					val = align == ComponentVerticalAlignment.Bottom;
					break;
			}

			return new CommandState(val);
		}

		/// <summary>
		/// The first branch both tests and clears the shared flags, so on that call the result is
		/// computed and stored on every selected designer. Calls made before every designer has
		/// raised its flag again read the stored result instead.
		/// </summary>
		private bool IsBold(IList<ReportItem> selectedElements, ExpressionEvaluator evaluator, string fontWeightBold)
		{
			bool result;
			if (AllSelectedElementsChangedFontStyle(selectedElements))
			{
				// The exact, case-sensitive comparison means a weight such as "bold" or "700"
				// counts as not bold here.
				result = selectedElements.Any(el => evaluator.EvaluateAsString(el.Style.FontWeight) != fontWeightBold);
				SetFontStyleResult(selectedElements, result);
			}
			else
			{
				result = GetFontStyleResult();
			}
			SetFontStyleChangedState();
			return result;
		}

		/// <summary>
		/// The designer host is looked up again on every access; it is not cached.
		/// </summary>
		private IDesignerHost Host
		{
			get { return GetService(typeof(IDesignerHost)) as IDesignerHost; }
		}

		/// <summary>
		/// Flattens the selection into report items: a grid row or column contributes all of its
		/// report items, text items and custom report items are added as they are, and other
		/// components are ignored. Returns an empty list when no selection service is available.
		/// </summary>
		private IEnumerable<ReportItem> GetSelectedElements()
		{
			List<ReportItem> elements = new List<ReportItem>();
			ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService != null)
			{
				foreach (var component in selectionService.GetSelectedComponents())
				{
					var rowColumn = component as GridRowColumn;
					if (rowColumn != null)
					{
						elements.AddRange(rowColumn.GetReportItems());
						continue;
					}
					var textItem = component as TextItem;
					if (textItem != null)
					{
						elements.Add(textItem);
						continue;
					}
					var customItem = component as CustomReportItem;
					if (customItem != null)
						elements.Add(customItem);
				}
			}
			return elements;
		}

		/// <summary>
		/// Raises this component's flag after its turn, so the shared result is recomputed only
		/// once every selected designer has raised its flag again.
		/// </summary>
		protected virtual void SetFontStyleChangedState()
		{
			var designer = Host.GetDesigner(Component) as IFontStyleDesigner;
			if (designer != null)
			{
				designer.FontStyleChanged = true;
			}
		}

		/// <summary>
		/// Stores the shared decision on every selected item's designer that implements
		/// IFontStyleDesigner; other designers are skipped.
		/// </summary>
		private void SetFontStyleResult(IList<ReportItem> selectedElements, bool result)
		{
			selectedElements.Select(selectedItem => Host.GetDesigner(selectedItem)).OfType<IFontStyleDesigner>().ForEach(designer => designer.FontStyleResult = result);
		}

		/// <summary>
		/// Returns false when this component's designer does not implement IFontStyleDesigner,
		/// which means "not all set" and leads to switching the style on.
		/// </summary>
		protected virtual bool GetFontStyleResult()
		{
			var designer = Host.GetDesigner(Component) as IFontStyleDesigner;
			return designer != null && designer.FontStyleResult;
		}

		/// <summary>
		/// Tests and resets in one step: it returns false if any participating designer has not
		/// raised its flag, and otherwise clears all flags and returns true. Calling it twice in a
		/// row therefore gives different answers. Items without an IFontStyleDesigner are left out,
		/// and when none remain it returns true.
		/// </summary>
		private bool AllSelectedElementsChangedFontStyle(IList<ReportItem> selectedElements)
		{
			var selectedDesigners = selectedElements.Select(selectedElement =>
				Host.GetDesigner(selectedElement)).OfType<IFontStyleDesigner>().ToList();

			if (selectedDesigners.Any(designer => designer.FontStyleChanged == false))
				return false;

			selectedDesigners.ForEach(s => s.FontStyleChanged = false);
			return true;
		}


		private bool IsUnderline(string decoration)
		{
			// Case-insensitive and culture-invariant. A null decoration does not compare equal, so
			// it counts as not underlined.
			return string.Compare(decoration, "underline", true, CultureInfo.InvariantCulture) == 0;
		}

		protected virtual bool IsUnderline()
		{
			var decoration = GetComponentProperty("TextDecoration") as ExpressionInfo;
			return IsUnderline(Evaluator.EvaluateAsString(decoration));
		}

		/// <summary>
		/// Reads each item's computed TextDecoration, so inherited decorations count. It throws
		/// ArgumentException for an item that has no such property, and the Evaluator parameter
		/// shadows the inherited member.
		/// </summary>
		private bool IsUnderline(IList<ReportItem> selectedElements, ExpressionEvaluator Evaluator, string underlineStyle)
		{
			bool result = false;
			if (AllSelectedElementsChangedFontStyle(selectedElements))
			{
				Func<ReportItem, object> getValue = (reportItem) =>
				{
					PropertyDescriptor prop = TypeDescriptor.GetProperties(reportItem)["TextDecoration"];
					if (prop == null) throw new ArgumentException("TextDecoration");
					return prop.GetComputedValue(reportItem);
				};
				foreach (var el in selectedElements)
				{
					var decoration = getValue(el) as ExpressionInfo;
					// Unlike the bold and italic checks, this comparison ignores case.
					if (string.Compare(Evaluator.EvaluateAsString(decoration), underlineStyle, true, CultureInfo.InvariantCulture) != 0)
					{
						result = true;
						break;
					}
				}
				SetFontStyleResult(selectedElements, result);
			}
			else
			{
				result = GetFontStyleResult();
			}
			SetFontStyleChangedState();
			return result;
		}

		private bool IsItalic(string fontStyle)
		{
			return string.Compare(fontStyle, "italic", true, CultureInfo.InvariantCulture) == 0;
		}

		private bool IsItalic(IFont font)
		{
			// Checks the given font's FontStyle, case-insensitively, for "italic".
			return IsItalic(Evaluator.EvaluateAsString(font.FontStyle));
		}

		private bool IsItalic(IList<ReportItem> selectedElements, ExpressionEvaluator evaluator, string fontStyleItalic)
		{
			bool result;
			if (AllSelectedElementsChangedFontStyle(selectedElements))
			{
				// As with bold, an exact case-sensitive match is required, so "italic" written in
				// lower case counts as not italic in a multi-selection.
				result = selectedElements.Any(el => evaluator.EvaluateAsString(el.Style.FontStyle) != fontStyleItalic);
				SetFontStyleResult(selectedElements, result);
			}
			else
			{
				result = GetFontStyleResult();
			}
			SetFontStyleChangedState();
			return result;
		}

		private IFont CreateFont(ExpressionInfo style, ExpressionInfo family, ExpressionInfo size, ExpressionInfo weight)
		{
			// With all four parts present, a full FontDesigner is built. If any part is null, a
			// FontImpl is built instead, so the missing parts can later be filled in through
			// IMergeable.
			if (style != null && family != null && size != null && weight != null)
			{
				return new FontDesigner(style, family, size, weight);
			}
			return new FontImpl(style, family, size, weight);
		}

		protected virtual void SetAlignment(ComponentAlignment alignment)
		{
			// Example: if the text is already Center and Center is requested, General is written
			// instead, which clears the explicit alignment.
			if (GetAlignment() == alignment)
				alignment = ComponentAlignment.General;
			SetComponentProperty("TextAlign", ExpressionInfo.FromString(alignment.ToString()));
		}

		protected virtual void SetVerticalAlignment(ComponentVerticalAlignment alignment)
		{
			SetComponentProperty("VerticalAlign", ExpressionInfo.FromString(alignment.ToString()));
		}

		protected virtual ComponentAlignment GetAlignment()
		{
			// The value is compared in lower case with the invariant culture, so any spelling of
			// case maps to the same alignment. Unmatched values, including "General", return
			// General.
			switch (Evaluator.EvaluateAsString(GetComponentProperty("TextAlign") as ExpressionInfo).ToLower(CultureInfo.InvariantCulture))
			{
				case "left":
					return ComponentAlignment.Left;
				case "center":
					return ComponentAlignment.Center;
				case "right":
					return ComponentAlignment.Right;
				case "justify":
					return ComponentAlignment.Justify;
			}
			return ComponentAlignment.General;
		}

		protected virtual ComponentVerticalAlignment GetVerticalAlignment()
		{
			// Any value other than top, middle or bottom, including one that is not set, is
			// reported as Top.
			switch (Evaluator.EvaluateAsString(GetComponentProperty("VerticalAlign") as ExpressionInfo).ToLower(CultureInfo.InvariantCulture))
			{
				case "top":
					return ComponentVerticalAlignment.Top;
				case "middle":
					return ComponentVerticalAlignment.Middle;
				case "bottom":
					return ComponentVerticalAlignment.Bottom;
			}
			return ComponentVerticalAlignment.Top;
		}

		/// <summary>
		/// Lightweight font used when not all font parts are known.
		/// It merges with an existing font, taking the missing parts from it.
		/// </summary>
		private class FontImpl : IFont, IMergeable
		{
			/// <summary>
			/// Each part may be null, meaning "not specified"; the parts are set only by the
			/// constructor.
			/// </summary>
			public ExpressionInfo FontStyle { get; private set; }
			public ExpressionInfo FontFamily { get; private set; }
			public ExpressionInfo FontSize { get; private set; }
			public ExpressionInfo FontWeight { get; private set; }

			public FontImpl(ExpressionInfo style, ExpressionInfo family, ExpressionInfo size, ExpressionInfo weight)
			{
				FontStyle = style;
				FontFamily = family;
				FontSize = size;
				FontWeight = weight;
			}

			/// <summary>
			/// Each null part is taken from the other font, and the result is always a
			/// FontDesigner. The argument must be an IFont, or the cast throws.
			/// </summary>
			object IMergeable.Merge(object item)
			{
				IFont mergeWith = (IFont)item;
				return new FontDesigner(FontStyle ?? mergeWith.FontStyle, FontFamily ?? mergeWith.FontFamily, FontSize ?? mergeWith.FontSize, FontWeight ?? mergeWith.FontWeight);
			}
		}
	}
}
