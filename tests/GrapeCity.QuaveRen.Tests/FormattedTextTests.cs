using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The formatted-text (HTML) layout: markup read into styled boxes and measured with the GDI+
	/// text metrics, in twips.
	/// </summary>
	public class FormattedTextTests
	{
		private const float Width = 4 * 1440;

		private static SizeF Measure(string html)
		{
			using (var metrics = new TextMetricsProvider())
			{
				var block = ContainingBlockFactory.Create(html, null, metrics, null, () => new SizeF(Width, 100000));
				return block.Measure(new SizeF(Width, 100000));
			}
		}

		[Fact]
		public void HtmlParagraphsGrowWithTheText()
		{
			var one = Measure("<html><body><p><b>Quarterly</b> sales</p></body></html>");
			var three = Measure("<html><body>" + string.Concat(Enumerable.Repeat("<p><b>Quarterly</b> sales</p>", 3)) + "</body></html>");
			var wrapped = Measure("<html><body><p>" + string.Join(" ", Enumerable.Repeat("Quarterly sales", 40)) + "</p></body></html>");

			Assert.True(one.Height > 0);
			Assert.True(one.Width <= Width);
			Assert.True(three.Height > 2 * one.Height);
			Assert.True(wrapped.Height > one.Height);
		}

		[Fact]
		public void EmojiBeforeAnotherTextBoxLaysOut()
		{
			var size = Measure("<html><body><p>\U0001F600 sales <b>up</b></p></body></html>");

			Assert.True(size.Height > 0);
		}

		[Fact]
		public void BackslashFollowedByABreaksNoPreLineText()
		{
			var path = Measure("<html><body><p style=\"white-space:pre-line\">C:\\Apps</p></body></html>");
			var plain = Measure("<html><body><p style=\"white-space:pre-line\">C:/Apps</p></body></html>");

			Assert.Equal(plain.Height, path.Height);
		}

		// Justified text broken at a line break keeps one logical line for each paragraph.
		[Fact]
		public void JustifiedTextKeepsItsParagraphs()
		{
			using (var font = new Font("Arial", 10))
			{
				RTextExtensions.GetLines("Quarterly\r\nsales", font, 4f, new StringFormatEx { IsJustified = true }, out var lines, out _);
				Assert.Equal(new[] { "Quarterly", "sales" }, lines);
			}
		}

		// A right-to-left run whose brackets are mirrored keeps all its text after emoji.
		[Fact]
		public void MirroredRightToLeftTextAfterEmojiKeepsItsTail()
		{
			var emoji = string.Concat(Enumerable.Repeat("\U0001F600", 600));
			var tail = " (" + string.Concat(Enumerable.Repeat("\u05D1\u05D2 ", 200)) + ")";
			var both = Measure("<html><body><p>\u05D0" + emoji + tail + "\u05D0</p></body></html>");
			var emojiOnly = Measure("<html><body><p>\u05D0" + emoji + "\u05D0</p></body></html>");
			var tailOnly = Measure("<html><body><p>\u05D0" + tail + "\u05D0</p></body></html>");

			Assert.True(both.Height >= emojiOnly.Height + tailOnly.Height / 2);
		}

		// Text the body's :before rule adds is drawn with the rest of the body.
		[Fact]
		public void BodyBeforeTextIsDrawn()
		{
			using (var metrics = new TextMetricsProvider())
			using (var bitmap = new Bitmap(400, 200))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				var block = ContainingBlockFactory.Create("<html><head><style>body:before { content: 'Note' }</style></head><body>Quarterly sales</body></html>",
					null, metrics, null, () => new SizeF(Width, 100000));
				block.Measure(new SizeF(Width, 100000));
				graphics.Clear(Color.White);
				block.Draw(new GraphicsRenderContext(null, GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Inch), metrics, Rendering.Tools.RenderersFactory.Instance, null));
				Assert.Contains(Enumerable.Range(0, bitmap.Width), x => Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb()));
			}
		}

		// A table cell's left border takes its left colour and its right border its right colour.
		[Fact]
		public void CellBordersKeepTheirSideColours()
		{
			using (var metrics = new TextMetricsProvider())
			using (var bitmap = new Bitmap(400, 200))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				var block = ContainingBlockFactory.Create("<html><body><table><tr><td style=\"border-style:solid;border-width:4px;border-left-color:#ff0000;border-right-color:#0000ff\">Quarterly sales</td></tr></table></body></html>",
					null, metrics, null, () => new SizeF(Width, 100000));
				block.Measure(new SizeF(Width, 100000));
				graphics.Clear(Color.White);
				block.Draw(new GraphicsRenderContext(null, GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Inch), metrics, Rendering.Tools.RenderersFactory.Instance, null));
				var row = Enumerable.Range(0, bitmap.Width).Select(x => bitmap.GetPixel(x, 15)).Where(c => c.ToArgb() != Color.White.ToArgb()).ToList();
				Assert.Equal(Color.Red.ToArgb(), row.First().ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), row.Last().ToArgb());
			}
		}

		// A block's left border takes its left colour and its right border its right colour.
		[Fact]
		public void BlockBordersKeepTheirSideColours()
		{
			using (var metrics = new TextMetricsProvider())
			using (var bitmap = new Bitmap(400, 200))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				var block = ContainingBlockFactory.Create("<html><body><div style=\"border-style:solid;border-width:4px;border-top-color:#00ff00;border-bottom-color:#00ff00;border-left-color:#ff0000;border-right-color:#0000ff\">Quarterly sales</div></body></html>",
					null, metrics, null, () => new SizeF(Width, 100000));
				block.Measure(new SizeF(Width, 100000));
				graphics.Clear(Color.White);
				block.Draw(new GraphicsRenderContext(null, GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Inch), metrics, Rendering.Tools.RenderersFactory.Instance, null));
				var row = Enumerable.Range(0, bitmap.Width).Select(x => bitmap.GetPixel(x, 15)).Where(c => c.ToArgb() != Color.White.ToArgb()).ToList();
				Assert.Equal(Color.Red.ToArgb(), row.First().ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), row.Last().ToArgb());
			}
		}
	}
}
