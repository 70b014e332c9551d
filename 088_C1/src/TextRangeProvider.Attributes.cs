using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Text;

/// <summary>
/// The text attributes of a range (as InputTextRangeProvider reports them): over a text box, its font, colors and
/// read-only state, the same for the whole text; over an IUiaEdit item, only its read-only state. Other attributes are
/// reported as not supported.
/// </summary>
internal partial class TextRangeProvider
{
	public object GetAttributeValue(int attributeId)
	{
		if (_textBox == null)
		{
			if (attributeId == TextPatternIdentifiers.IsReadOnlyAttribute.Id && _uiaEdit != null)
				return _uiaEdit.IsReadOnly;
			return AutomationElementIdentifiers.NotSupported;
		}
		Font font = _textBox.Font;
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
			return ColorTranslator.ToWin32(_textBox.ForeColor);
		if (attributeId == TextPatternIdentifiers.BackgroundColorAttribute.Id)
			return ColorTranslator.ToWin32(_textBox.BackColor);
		if (attributeId == TextPatternIdentifiers.IsReadOnlyAttribute.Id)
			return _textBox.ReadOnly;
		return AutomationElementIdentifiers.NotSupported;
	}
}
