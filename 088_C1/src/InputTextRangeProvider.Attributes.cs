using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Text;

/// <summary>
/// The text attributes of a range: the editor's font, colors and read-only state, the same for the whole text.
/// Attributes the editor does not keep are reported as not supported.
/// </summary>
internal partial class InputTextRangeProvider
{
	public object GetAttributeValue(int attributeId)
	{
		Font font = control.Font;
		if (attributeId == TextPatternIdentifiers.FontNameAttribute.Id)
			return font.Name;
		if (attributeId == TextPatternIdentifiers.FontSizeAttribute.Id)
			return (double)font.SizeInPoints;
		if (attributeId == TextPatternIdentifiers.FontWeightAttribute.Id)
			return font.Bold ? 700 : 400;
		if (attributeId == TextPatternIdentifiers.IsItalicAttribute.Id)
			return font.Italic;
		if (attributeId == TextPatternIdentifiers.UnderlineStyleAttribute.Id)
			return font.Underline ? TextDecorationLineStyle.Single : TextDecorationLineStyle.None;
		if (attributeId == TextPatternIdentifiers.StrikethroughStyleAttribute.Id)
			return font.Strikeout ? TextDecorationLineStyle.Single : TextDecorationLineStyle.None;
		if (attributeId == TextPatternIdentifiers.ForegroundColorAttribute.Id)
			return ColorTranslator.ToWin32(control.ForeColor);
		if (attributeId == TextPatternIdentifiers.BackgroundColorAttribute.Id)
			return ColorTranslator.ToWin32(control.BackColor);
		if (attributeId == TextPatternIdentifiers.IsReadOnlyAttribute.Id)
			return control.ReadOnly;
		return AutomationElementIdentifiers.NotSupported;
	}
}
