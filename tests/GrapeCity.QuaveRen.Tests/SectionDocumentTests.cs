using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The section report document saved to its RDF stream and loaded back.
	/// </summary>
	public class SectionDocumentTests
	{
		[Fact]
		public void DocumentPagesRoundTripThroughRdf()
		{
			using (var stream = new MemoryStream())
			{
				using (var document = new SectionDocument("sales"))
				{
					foreach (var text in new[] { "North: 120", "South: 80" })
					{
						var page = new Page();
						page.Font = new Font(FontFamily.GenericSansSerif, 12f);
						page.DrawText(text, 1f, 1f, 3f, 0.5f);
						document.Pages.Add(page);
					}
					document.Save(stream);
				}
				stream.Position = 0;
				using (var loaded = new SectionDocument())
				{
					loaded.Load(stream);
					Assert.Equal(2, loaded.Pages.Count);
					var texts = Enumerable.Range(0, 2)
						.Select(i => loaded.Pages[i].CanvasItems.Cast<object>().Last().ToString())
						.ToArray();
					Assert.EndsWith("Text: North: 120", texts[0]);
					Assert.EndsWith("Text: South: 80", texts[1]);
				}
			}
		}

		[Fact]
		public void DocumentWithoutPagesLoadsFromItsAddress()
		{
			var file = Path.Combine(Path.GetTempPath(), "quaveren-empty-" + Guid.NewGuid().ToString("N") + ".rdf");
			try
			{
				using (var document = new SectionDocument("empty"))
					document.Save(file);
				using (var loaded = new SectionDocument())
				using (var completed = new System.Threading.ManualResetEventSlim())
				{
					loaded.LoadCompleted += (sender, e) => completed.Set();
					loaded.LoadUrl = new Uri(file).AbsoluteUri;
					Assert.True(completed.Wait(TimeSpan.FromSeconds(10)), "load completed");
					Assert.Equal(0, loaded.Pages.Count);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void StreamThatIsNoRdfIsRefused()
		{
			using (var stream = new MemoryStream(new byte[64]))
			using (var document = new SectionDocument())
			{
				var error = Assert.Throws<ApplicationException>(() => document.Load(stream));
				Assert.Equal("File format does not support reading report definition.", error.Message);
			}
		}

		[Fact]
		public void WholeWordFindPassesOverAMatchInsideALongerWord()
		{
			using (var document = new SectionDocument())
			{
				var page = new Page();
				page.Font = new Font(FontFamily.GenericSansSerif, 12f);
				page.DrawText("catalog cat", 1f, 1f, 3f, 0.5f);
				document.Pages.Add(page);
				int index = 0;
				float offset = 0;
				Assert.Equal(FindResult.Found, document.Find("cat", new FindOptions { MatchWholeWord = true }, ref index, ref offset));
			}
		}

		[Fact]
		public void PageRangeWithANumberTooLargeForInt32KeepsEveryPage()
		{
			using (var document = new SectionDocument())
			{
				document.Pages.Add(new Page());
				document.Pages.Add(new Page());
				Assert.Equal(2, document.ConvertToFilteredDocument().FilterByPageRange("1,99999999999").PagesCount);
			}
		}

		[Fact]
		public void LinkKeepsItsTitleThroughRdf()
		{
			using (var stream = new MemoryStream())
			{
				using (var document = new SectionDocument())
				{
					var page = new Page();
					page.Font = new Font(FontFamily.GenericSansSerif, 12f);
					page.DrawText("Orders", 1f, 1f, 3f, 0.5f, "http://example.com/orders");
					document.Pages.Add(page);
					document.Save(stream);
				}
				stream.Position = 0;
				using (var loaded = new SectionDocument())
				{
					loaded.Load(stream);
					var link = loaded.Pages[0].CanvasItems.OfType<DrawTextLink>().Single();
					Assert.Equal("Orders", link.Title);
				}
			}
		}

		[Fact]
		public void HashOfAStreamReadInSmallPiecesCoversAllOfIt()
		{
			var data = new byte[200];
			for (int i = 0; i < data.Length; i++)
				data[i] = (byte)i;
			using (var stream = new SmallReadStream(data))
			{
				Assert.Equal(GrapeCity.QuaveRen.Rendering.Tools.HashCalculator.ComputeMD5(data), GrapeCity.QuaveRen.Rendering.Tools.HashCalculator.ComputeMD5(stream));
			}
		}

		private sealed class SmallReadStream : MemoryStream
		{
			public SmallReadStream(byte[] data) : base(data) { }

			public override int Read(byte[] buffer, int offset, int count)
			{
				return base.Read(buffer, offset, Math.Min(count, 10));
			}
		}

		[Fact]
		public void ImageLeftToTheHostIsSavedAndLoadedBack()
		{
			using (var stream = new MemoryStream())
			using (var logo = new Bitmap(4, 3))
			{
				using (var document = new SectionDocument())
				{
					var page = new Page();
					document.Pages.Add(page);
					page.DrawImage(logo, false, 1f, 1f, 2f, 1.5f);
					document.Save(stream);
				}
				stream.Position = 0;
				using (var loaded = new SectionDocument())
				{
					loaded.Load(stream);
					using (var image = loaded.Pages[0].CanvasItems.OfType<PngImage>().Single().GetImage())
						Assert.Equal(new Size(4, 3), image.Image.Size);
				}
			}
		}
	}
}
