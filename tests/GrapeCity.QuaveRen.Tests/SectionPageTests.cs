using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// Pages of the section document: drawn through the GDI+ back end (libgdiplus under Mono),
	/// saved and loaded in the document's binary form.
	/// </summary>
	public class SectionPageTests
	{
		private static Page MakePage()
		{
			var page = new Page();
			page.Font = new Font(FontFamily.GenericSansSerif, 28f, FontStyle.Bold);
			page.ForeColor = Color.Black;
			page.DrawText("Quarterly sales", 1f, 1f, 5f, 1f);
			page.PenWidth = 3;
			page.DrawLine(1f, 2.5f, 7.5f, 2.5f);
			return page;
		}

		private static int DarkPixels(Bitmap bitmap, Rectangle area)
		{
			int count = 0;
			for (int y = area.Top; y < area.Bottom; y++)
				for (int x = area.Left; x < area.Right; x++)
				{
					var c = bitmap.GetPixel(x, y);
					if (c.R + c.G + c.B < 300)
						count++;
				}
			return count;
		}

		private static Bitmap Render(Page page)
		{
			// Drawing reads the desktop's font smoothing from the registry. Windows always has the
			// key; Mono's own registry has it only once made.
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
			// The 8.5 x 11 inch page at 100 pixels per inch; Draw takes its bounds in inches.
			var bitmap = new Bitmap(850, 1100);
			bitmap.SetResolution(100, 100);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				page.Draw(g, new RectangleF(0, 0, 8.5f, 11f));
			}
			return bitmap;
		}

		[Fact]
		public void PageWithTextAndLineDrawsToImage()
		{
			using (var page = MakePage())
			using (var bitmap = Render(page))
			{
				Assert.True(DarkPixels(bitmap, new Rectangle(100, 100, 500, 100)) > 200, "text");
				Assert.True(DarkPixels(bitmap, new Rectangle(100, 245, 650, 10)) > 500, "line");
				Assert.Equal(0, DarkPixels(bitmap, new Rectangle(100, 400, 650, 500)));
			}
		}

		[Fact]
		public void PageSavedAndLoadedDrawsTheSame()
		{
			using (var page = MakePage())
			using (var stream = new MemoryStream())
			{
				Assert.True(page.Save(stream));
				stream.Position = 0;
				using (var loaded = new Page())
				{
					Assert.True(loaded.Load(stream));
					Assert.Equal(page.CanvasItems.Count, loaded.CanvasItems.Count);
					using (var a = Render(page))
					using (var b = Render(loaded))
						Assert.Equal(DarkPixels(a, new Rectangle(0, 0, 850, 400)), DarkPixels(b, new Rectangle(0, 0, 850, 400)));
				}
			}
		}

		[Fact]
		public void LineAnnotationDrawsItsLine()
		{
			using (var page = new Page())
			{
				page.Annotations.Add(new AnnotationLine { X = 1f, Y = 5f, Width = 4f, Height = 0.5f, LineWidth = 3f, LineLocation = AnnotationLine.LinePlacement.Middle });
				using (var bitmap = Render(page))
				{
					int red = 0;
					for (int x = 110; x < 490; x++)
						for (int y = 515; y < 535; y++)
						{
							var c = bitmap.GetPixel(x, y);
							if (c.R > 200 && c.G < 100 && c.B < 100)
								red++;
						}
					// The default red line, about 3 pixels thick, across the middle of the annotation.
					Assert.True(red > 700, red.ToString());
				}
			}
		}

		[Fact]
		public void PageBookmarkedBeforeItJoinsADocumentKeepsTheBookmark()
		{
			using (var stream = new MemoryStream())
			{
				using (var document = new SectionDocument())
				{
					var page = MakePage();
					page.AddBookmark("Quarterly sales", 1f);
					document.Pages.Add(page);
					document.Save(stream);
				}
				stream.Position = 0;
				using (var loaded = new SectionDocument())
				{
					loaded.Load(stream);
					Assert.Equal(1, loaded.Pages[0].Bookmarks.Count);
				}
			}
		}

		[Fact]
		public void PageOfAnotherFormatVersionIsRefused()
		{
			using (var stream = new MemoryStream(new byte[] { 99, 0, 0, 0 }))
			using (var page = new Page())
				Assert.False(page.Load(stream));
		}

		[Fact]
		public void RotatedPrc16KPaperIsWiderThanTall()
		{
			var settings = new GrapeCity.QuaveRen.PageSettings { PaperKind = System.Drawing.Printing.PaperKind.Prc16KRotated };
			Assert.True(settings.PaperWidth > settings.PaperHeight);
		}

		[Fact]
		public void PageSavedOverALongerFileLeavesNoOldBytes()
		{
			var file = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(file, new byte[100000]);
				using (var page = MakePage())
				using (var stream = new MemoryStream())
				{
					Assert.True(page.Save(stream));
					Assert.True(page.Save(file));
					Assert.Equal(stream.Length, new FileInfo(file).Length);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void LineAnnotationWithoutTextIsSaved()
		{
			using (var stream = new MemoryStream())
			{
				using (var document = new SectionDocument())
				{
					var page = MakePage();
					page.Annotations.Add(new AnnotationLine { X = 1f, Y = 5f, Width = 4f, Height = 0.5f, Text = null });
					document.Pages.Add(page);
					document.Save(stream);
				}
				stream.Position = 0;
				using (var loaded = new SectionDocument())
				{
					loaded.Load(stream);
					Assert.Equal(string.Empty, ((AnnotationLine)loaded.Pages[0].Annotations[0]).Text);
				}
			}
		}

		[Fact]
		public void SingleBorderLineHasAThickness()
		{
			Assert.Equal(Border.GetBorderThickness(BorderLineStyle.Solid), Border.GetBorderThickness(BorderLineStyle.Single));
		}

		[Fact]
		public void ClonedBorderKeepsItsSideWidths()
		{
			using (var page = new Page())
			{
				page.DrawBorder(new Border(), new RectangleF(1f, 1f, 2f, 1f), 0.1f, 0.2f, 0.3f, 0.4f);
				var clone = (BorderItem)((BorderItem)page.CanvasItems[page.CanvasItems.Count - 1]).Clone();
				Assert.Equal(0.3f, clone.BottomBorderWidth);
			}
		}

		[Fact]
		public void OverlaidTextStillDrawsAfterItsDocumentIsClosed()
		{
			using (var target = new SectionDocument())
			{
				target.Pages.Add(new Page());
				using (var source = new SectionDocument())
				{
					source.Pages.Add(MakePage());
					target.Pages[0].Overlay(source.Pages[0]);
				}
				using (var bitmap = Render(target.Pages[0]))
					Assert.True(DarkPixels(bitmap, new Rectangle(100, 100, 500, 100)) > 200, "text");
			}
		}
	}
}
