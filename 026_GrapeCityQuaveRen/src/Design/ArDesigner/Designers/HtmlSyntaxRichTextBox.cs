using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// The rich text control's in-place editor for HTML content: Highlight colours the markup of the
	/// text (tags, attribute names, attribute values and comments), leaving the text itself black.
	/// </summary>
	internal sealed class HtmlSyntaxRichTextBox : RichTextBox
	{
		private static readonly Regex Tag = new Regex(@"</?[A-Za-z][\w:.-]*|/?>", RegexOptions.Compiled);
		private static readonly Regex Attribute = new Regex(@"\s([A-Za-z_:][\w:.-]*)\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", RegexOptions.Compiled);
		private static readonly Regex Comment = new Regex(@"<!--.*?-->", RegexOptions.Compiled | RegexOptions.Singleline);
		private static readonly Regex Element = new Regex(@"<[^<>]*>", RegexOptions.Compiled);

		public void Highlight()
		{
			var selectionStart = SelectionStart;
			var selectionLength = SelectionLength;
			var text = Text;

			SelectAll();
			SelectionColor = Color.Black;
			foreach (Match element in Element.Matches(text))
			{
				foreach (Match tag in Tag.Matches(element.Value))
					Paint(element.Index + tag.Index, tag.Length, Color.Maroon);
				foreach (Match attribute in Attribute.Matches(element.Value))
				{
					var name = attribute.Groups[1];
					var value = attribute.Groups[2];
					Paint(element.Index + name.Index, name.Length, Color.Red);
					Paint(element.Index + value.Index, value.Length, Color.Blue);
				}
			}
			foreach (Match comment in Comment.Matches(text))
				Paint(comment.Index, comment.Length, Color.Green);

			Select(selectionStart, selectionLength);
		}

		private void Paint(int start, int length, Color color)
		{
			Select(start, length);
			SelectionColor = color;
		}
	}
}
