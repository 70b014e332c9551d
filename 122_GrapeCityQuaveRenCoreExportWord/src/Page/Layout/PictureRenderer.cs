/*
 * Converts picture layout items into Word drawing elements. Image bytes are stored as an image
 * part on the current main document, header or footer part, and each drawing refers to that part
 * by relationship id. Static pictures are cached by content hash so that identical images share
 * one part. Render is the entry point and hands pictures that have a front item to
 * RenderAsBackground, which places the image behind text inside the front item's first run. Sizing
 * modes become source-rectangle edges in thousandths of a percent (100000 is the full image),
 * where negative edges add empty space around the image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Pictures;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Office2010.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout;

	using Anchor = DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor;
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;
internal static partial class PictureRenderer
{
	public static List<OpenXmlElement> RenderAsBackground(PictureItem picture, PageContext context)
	{
		// The front item is rendered first so that its content can carry the drawing; if no image
		// reference can be produced, that content is returned on its own.
		List<OpenXmlElement> list = ItemRenderer.Render(picture.FrontItem, context);
		Stream stream;
		// The stream is null after a cache hit, and GetSourceRectangle then reads the size from
		// the picture's image instead.
		string text = GetImageReferenceId(context, picture, out stream);
		if (text == null)
		{
			return list;
		}
		Length width = picture.Width;
		Length height = picture.Height;
		// Without a sizing mode, an all-zero rectangle stretches the whole image over the frame.
		SourceRectangle computedRectangle = ((!picture.Sizing.HasValue) ? new SourceRectangle
		{
			Left = 0,
			Right = 0,
			Top = 0,
			Bottom = 0
		} : GetSourceRectangle(picture, stream));
		SourceRectangle sourceRectangle = computedRectangle;
		// Unlike Render, the full width is used with no border deduction, and Left and Top become
		// offsets from the column and paragraph, with the drawing placed behind the text.
		global::DocumentFormat.OpenXml.Wordprocessing.Drawing element = GenerateAnchorDrawing(picture.Style, text, picture.Left.ToDocxEmu(), picture.Top.ToDocxEmu(), width.ToDocxEmu(), height.ToDocxEmu(), isBackground: true, sourceRectangle);
		List<OpenXmlElement> result = new List<OpenXmlElement>();
		if (picture.FrontItem != null)
		{
			bool attached = false;
			// Putting the drawing in the first run of the first paragraph anchors it to the front
			// item's own paragraph, so it moves with that content.
			OpenXmlElement firstParagraph = list.Where((OpenXmlElement i) => i is Paragraph).FirstOrDefault();
			if (firstParagraph != null)
			{
				OpenXmlElement firstRun = firstParagraph.ChildElements.Where((OpenXmlElement i) => i is Run).FirstOrDefault();
				if (firstRun != null)
				{
					// Prepending places the drawing ahead of the run's existing text.
					firstRun.PrependChild(element);
					attached = true;
				}
			}
			if (!attached)
			{
				// When there is no paragraph with a run to attach to, the drawing gets its own
				// paragraph placed before the front item's elements.
				Paragraph drawingParagraph = new Paragraph(new Run(element));
				result.Add(drawingParagraph);
			}
			result.AddRange(list);
		}
		else
		{
			Paragraph drawingParagraph = new Paragraph(new Run(element));
			result.Add(drawingParagraph);
		}
		return result;
	}

	public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
	{
		PictureItem pictureItem = item as PictureItem;
		if (pictureItem == null)
		{
			throw new ArgumentException("ReportItem is not an PictureItem");
		}
		Stream stream;
		// This lookup runs before the front-item check, and RenderAsBackground performs its own
		// lookup.
		string text = GetImageReferenceId(context, pictureItem, out stream);
		if (pictureItem.FrontItem != null)
		{
			return RenderAsBackground(pictureItem, context);
		}
		if (text == null)
		{
			return new List<OpenXmlElement>();
		}
		// Only the width is reduced by the side border widths, and the height is used as given.
		Length width = pictureItem.Width - pictureItem.Style.GetActualSideBorderWidth();
		Length height = pictureItem.Height;
		SourceRectangle computedRectangle = ((!pictureItem.Sizing.HasValue) ? new SourceRectangle
		{
			Left = 0,
			Right = 0,
			Top = 0,
			Bottom = 0
		} : GetSourceRectangle(pictureItem, stream));
		SourceRectangle sourceRectangle = computedRectangle;
		// Inside a table cell the picture is anchored at offset 0,0 in front of the text, with
		// layout kept in the cell; anywhere else it is inline.
		global::DocumentFormat.OpenXml.Wordprocessing.Drawing element = ((!(pictureItem.Parent is TableCell2)) ? GenerateInlineDrawing(pictureItem.Style, text, width.ToDocxEmu(), height.ToDocxEmu(), sourceRectangle) : GenerateAnchorDrawing(pictureItem.Style, text, 0, 0, width.ToDocxEmu(), height.ToDocxEmu(), isBackground: false, sourceRectangle));
		Paragraph paragraph = new Paragraph(new Run(element));
		// A non-zero Left becomes a paragraph indent in twips, and border widths become the
		// paragraph's spacing, which is "0" where there is no border.
		paragraph.ParagraphProperties = new ParagraphProperties
		{
			Indentation = ((!pictureItem.Left.IsZero) ? new Indentation
			{
				Left = pictureItem.Left.ToDocxTwips()
			} : null),
			SpacingBetweenLines = new SpacingBetweenLines
			{
				After = (pictureItem.Style.HasTopBorder() ? pictureItem.Style.GetTopBorderWidth().ToDocxTwips() : "0"),
				Before = (pictureItem.Style.HasBottomBorder() ? pictureItem.Style.GetBottomBorderWidth().ToDocxTwips() : "0")
			}
		};
		Paragraph pictureParagraph = paragraph;
		// The bookmark goes on the paragraph, and a hyperlink action goes on the drawing's docPr
		// element.
		BookmarkWriter.InsertBookmark(pictureItem.Bookmark, pictureParagraph);
		UnderlineFactory.ApplyBookmarkLink(pictureParagraph, context);
		ApplyHyperlink(context, LayoutGeometry.GetAction(pictureItem), element);
		List<OpenXmlElement> list = new List<OpenXmlElement>();
		// Page breaks are emitted as separate paragraphs around the picture paragraph.
		if (pictureItem.PageBreakBefore)
		{
			list.Add(ParagraphFactory.PageBreakParagraph());
		}
		list.Add(pictureParagraph);
		if (pictureItem.PageBreakAfter)
		{
			list.Add(ParagraphFactory.PageBreakParagraph());
		}
		return list;
	}

	/// <summary>
	/// Returns the relationship id of the image part, or null when the picture has no bytes, and
	/// returns through stream the bytes that were just added so that their size can be read.
	/// </summary>
	private static string GetImageReferenceId(PageContext context, PictureItem picture, out Stream stream)
	{
		Stream pictureBytes = picture.PictureBytes(context);
		string hash = string.Empty;
		string referenceId = null;
		if (pictureBytes != null)
		{
			// Hashing reads the stream to its end, so it is rewound before the bytes are compared
			// against the cache or written to a part.
			hash = HashCalculator.ComputeSimpleStringHash(pictureBytes);
			pictureBytes.Position = 0L;
			if (context.PicturesCache.ContainsKey(hash))
			{
				stream = null;
				return context.PicturesCache[hash];
			}
			referenceId = AddImagePart(context.CurrentPart, pictureBytes);
		}
		// Only static pictures are cached, so a dynamic picture whose content is the same still
		// gets a new part on each render.
		if (picture.IsStatic)
		{
			context.PicturesCache[hash] = referenceId;
		}
		stream = ((referenceId != null) ? pictureBytes : null);
		return referenceId;
	}

	private static void ApplyHyperlink(PageContext context, IAction action, global::DocumentFormat.OpenXml.Wordprocessing.Drawing drawing)
	{
		// No action, None and DrillThrough produce no link on the drawing.
		if (action == null || action.ActionType == ActionType.None || action.ActionType == ActionType.DrillThrough)
		{
			return;
		}
		// Hyperlinks become external absolute URIs, and new Uri throws UriFormatException for a
		// relative string; any other action becomes an internal "#bookmark" reference.
		HyperlinkRelationship hyperlinkRelationship = ((action.ActionType == ActionType.HyperLink) ? context.CurrentPart.AddHyperlinkRelationship(new Uri(action.HyperLink, UriKind.Absolute), isExternal: true) : context.CurrentPart.AddHyperlinkRelationship(new Uri("#" + action.BookmarkLink, UriKind.Relative), isExternal: false));
		// FirstChild is the Inline or Anchor built by the Generate methods, and both of these
		// carry a DocProperties child.
		DocProperties firstChild = drawing.FirstChild.GetFirstChild<DocProperties>();
		HyperlinkOnClick newChild = new HyperlinkOnClick
		{
			Id = hyperlinkRelationship.Id
		};
		firstChild.AppendChild(newChild);
	}

	private static SourceRectangle GetSourceRectangle(PictureItem picture, Stream stream = null)
	{
		SourceRectangle sourceRectangle = new SourceRectangle
		{
			Left = 0,
			Right = 0,
			Top = 0,
			Bottom = 0
		};
		SizeF imageSize;
		try
		{
			// A NotSupportedException from reading the image size leaves the size empty, which
			// skips both fit calculations below.
			imageSize = ImageHelper.GetDimensions(stream ?? picture.GetImage().Stream);
		}
		catch (NotSupportedException)
		{
			imageSize = SizeF.Empty;
		}
		if (picture.Sizing == ImageSizing.Fit && imageSize != SizeF.Empty)
		{
			sourceRectangle = GetFitRectangle(picture.Width, picture.Height, imageSize, picture);
		}
		if (picture.Sizing == ImageSizing.FitProportional && imageSize != SizeF.Empty)
		{
			sourceRectangle = GetFitProportionalRectangle(picture.Width - picture.Style.PaddingLeft - picture.Style.PaddingRight, picture.Height - picture.Style.PaddingTop - picture.Style.PaddingBottom, imageSize, picture);
		}
		// For every mode except Fit, padding is taken off each edge as a share of the frame. For
		// example, 144 twips of left padding on a 1440-twip width gives 144/1440*100000 = 10000,
		// so Left drops by 10000, which is 10% of empty space.
		if (picture.Sizing != ImageSizing.Fit)
		{
			int paddingLeft = (int)(picture.Style.PaddingLeft.ToTwips() / picture.Width.ToTwips() * 1000f * 100f);
			int paddingRight = (int)(picture.Style.PaddingRight.ToTwips() / picture.Width.ToTwips() * 1000f * 100f);
			int paddingTop = (int)(picture.Style.PaddingTop.ToTwips() / picture.Height.ToTwips() * 1000f * 100f);
			int paddingBottom = (int)(picture.Style.PaddingBottom.ToTwips() / picture.Height.ToTwips() * 1000f * 100f);
			sourceRectangle.Left -= paddingLeft;
			sourceRectangle.Right -= paddingRight;
			sourceRectangle.Top -= paddingTop;
			sourceRectangle.Bottom -= paddingBottom;
		}
		return sourceRectangle;
	}

	/// <summary>
	/// Compares image size per twip on each axis and letterboxes the axis with the smaller ratio,
	/// leaving both edges at zero when the ratios are equal. For example, a heightRatio of 0.5 and
	/// a widthRatio of 1 give scale 0.5 and crop (1-0.5)/0.5*100000 = 100000; Middle then sets Top
	/// and Bottom to -50000 each, so the image fills half the height and is centred.
	/// </summary>
	private static SourceRectangle GetFitProportionalRectangle(Length width, Length height, SizeF imageSize, PictureItem picture)
	{
		int top = 0;
		int bottom = 0;
		int left = 0;
		int right = 0;
		float widthRatio = imageSize.Width / (float)width.ToTwips();
		float heightRatio = imageSize.Height / (float)height.ToTwips();
		if (heightRatio < widthRatio)
		{
			float scale = heightRatio / widthRatio;
			int crop = (int)((1f - scale) / scale * 1000f * 100f);
			// Top alignment places all the extra space at the bottom, Bottom alignment places it
			// at the top, and Middle splits it evenly using integer division.
			if (picture.VerticalAlignment == ContentAlignment.Top)
			{
				bottom = crop * -1;
			}
			if (picture.VerticalAlignment == ContentAlignment.Middle)
			{
				bottom = (top = crop / 2 * -1);
			}
			if (picture.VerticalAlignment == ContentAlignment.Bottom)
			{
				top = crop * -1;
			}
		}
		if (widthRatio < heightRatio)
		{
			float scale = widthRatio / heightRatio;
			int crop = (int)((1f - scale) / scale * 1000f * 100f);
			if (picture.HorizontalAlignment == ContentAlignment.Left)
			{
				right = crop * -1;
			}
			if (picture.HorizontalAlignment == ContentAlignment.Center)
			{
				left = (right = crop / 2 * -1);
			}
			if (picture.HorizontalAlignment == ContentAlignment.Right)
			{
				left = crop * -1;
			}
		}
		return new SourceRectangle
		{
			Top = top,
			Bottom = bottom,
			Left = left,
			Right = right
		};
	}

	/// <summary>
	/// Scales each axis on its own with crop = (1-ratio)/ratio*100000. A ratio below 1 gives
	/// negative edges that add space, and a ratio above 1 gives positive edges that cut the image.
	/// For example, ratio 2 gives crop -50000, so Top alignment sets Bottom to +50000 and half of
	/// the image's height is cut.
	/// </summary>
	private static SourceRectangle GetFitRectangle(Length width, Length height, SizeF imageSize, PictureItem picture)
	{
		int top = 0;
		int bottom = 0;
		int left = 0;
		int right = 0;
		float widthRatio = imageSize.Width / (float)width.ToTwips();
		float ratio = imageSize.Height / (float)height.ToTwips();
		int crop = (int)((1f - ratio) / ratio * 1000f * 100f);
		if (picture.VerticalAlignment == ContentAlignment.Top)
		{
			bottom = crop * -1;
		}
		if (picture.VerticalAlignment == ContentAlignment.Middle)
		{
			bottom = (top = crop / 2 * -1);
		}
		if (picture.VerticalAlignment == ContentAlignment.Bottom)
		{
			top = crop * -1;
		}
		// The ratio variable is reused for the horizontal pass.
		ratio = widthRatio;
		crop = (int)((1f - ratio) / ratio * 1000f * 100f);
		if (picture.HorizontalAlignment == ContentAlignment.Left)
		{
			right = crop * -1;
		}
		if (picture.HorizontalAlignment == ContentAlignment.Center)
		{
			left = (right = crop / 2 * -1);
		}
		if (picture.HorizontalAlignment == ContentAlignment.Right)
		{
			left = crop * -1;
		}
		return new SourceRectangle
		{
			Top = top,
			Bottom = bottom,
			Left = left,
			Right = right
		};
	}

	internal static string AddImagePart(OpenXmlPart part, Stream stream)
	{
		// The part must be a main document, header or footer part, and any other type fails the
		// FooterPart cast; the content type is always declared as JPEG, whatever the bytes are.
		ImagePart imagePart = ((part is MainDocumentPart mainPart) ? mainPart.AddImagePart(ImagePartType.Jpeg) : ((part is HeaderPart headerPart) ? headerPart.AddImagePart(ImagePartType.Jpeg) : ((FooterPart)part).AddImagePart(ImagePartType.Jpeg)));
		imagePart.FeedData(stream);
		// The stream is rewound so that the caller can read the image size from the same bytes.
		stream.Position = 0L;
		// The id comes from the image part's first parent, which is the part it was just added to.
		return imagePart.GetParentParts().First().GetIdOfPart(imagePart);
	}

	/// <summary>
	/// Returns the extent in EMU followed by a zero effect extent, the order in which both Inline
	/// and Anchor expect them.
	/// </summary>
	private static OpenXmlElement[] CreateExtent(int width, int height)
	{
		OpenXmlElement[] elements = new OpenXmlElement[2]
		{
			new Extent
			{
				Cx = width,
				Cy = height
			},
			null
		};
		EffectExtent effectExtent = new EffectExtent();
		effectExtent.LeftEdge = 0L;
		effectExtent.TopEdge = 0L;
		effectExtent.BottomEdge = 0L;
		effectExtent.RightEdge = 0L;
		elements[1] = effectExtent;
		return elements;
	}

	/// <summary>
	/// Returns simplePos, positionH and positionV in the order an anchor's schema requires.
	/// SimplePos is 0,0 and unused because the anchor sets SimplePos to false, while the offsets
	/// are in EMU relative to the column and the paragraph.
	/// </summary>
	private static OpenXmlElement[] CreatePosition(int columnOffset, int paragraphOffset)
	{
		OpenXmlElement[] elements = new OpenXmlElement[3]
		{
			new SimplePosition
			{
				X = 0L,
				Y = 0L
			},
			null,
			null
		};
		OpenXmlElement[] horizontalOffsets = new OpenXmlElement[1] { null };
		PositionOffset positionOffset = new PositionOffset();
		positionOffset.Text = columnOffset.ToString();
		horizontalOffsets[0] = positionOffset;
		elements[1] = new HorizontalPosition(horizontalOffsets)
		{
			RelativeFrom = HorizontalRelativePositionValues.Column
		};
		OpenXmlElement[] verticalOffsets = new OpenXmlElement[1] { null };
		PositionOffset positionOffset2 = new PositionOffset();
		positionOffset2.Text = paragraphOffset.ToString();
		verticalOffsets[0] = positionOffset2;
		elements[2] = new VerticalPosition(verticalOffsets)
		{
			RelativeFrom = VerticalRelativePositionValues.Paragraph
		};
		return elements;
	}

	public static global::DocumentFormat.OpenXml.Wordprocessing.Drawing GenerateInlineDrawing(IStyle style, string relationshipId, int width, int height, SourceRectangle sourceRectangle)
	{
		// The zero wrap distances keep surrounding text flush against the picture, and an inline
		// picture never goes behind text.
		OpenXmlElement[] elements = new OpenXmlElement[1]
		{
			new Inline(CreateExtent(width, height).Append(CreatePictureGraphic(style, relationshipId, width, height, sourceRectangle, false)))
			{
				DistanceFromTop = 0u,
				DistanceFromBottom = 0u,
				DistanceFromLeft = 0u,
				DistanceFromRight = 0u
			}
		};
		return new global::DocumentFormat.OpenXml.Wordprocessing.Drawing(elements);
	}

	public static global::DocumentFormat.OpenXml.Wordprocessing.Drawing GenerateAnchorDrawing(IStyle style, string relationshipId, int columnOffset, int paragraphOffset, int width, int height, bool isBackground, SourceRectangle sourceRectangle)
	{
		// The children are built in anchor schema order: position, extent, wrap, then graphic, and
		// changing that order can produce a document that Word rejects.
		IEnumerable<OpenXmlElement> positionAndExtent = CreatePosition(columnOffset, paragraphOffset).Append(CreateExtent(width, height));
		OpenXmlElement[] wrap = new OpenXmlElement[1] { new DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone() };
		OpenXmlElement[] elements = new OpenXmlElement[1]
		{
			new Anchor(positionAndExtent.Append(wrap).Append(CreatePictureGraphic(style, relationshipId, width, height, sourceRectangle, isBackground)))
			{
				// BehindDoc follows isBackground, and AllowOverlap with WrapNone lets the picture
				// sit over other content without pushing it aside.
				DistanceFromTop = 0u,
				DistanceFromBottom = 0u,
				DistanceFromLeft = 0u,
				DistanceFromRight = 0u,
				SimplePos = false,
				RelativeHeight = 0u,
				BehindDoc = isBackground,
				Locked = false,
				LayoutInCell = true,
				AllowOverlap = true
			}
		};
		return new global::DocumentFormat.OpenXml.Wordprocessing.Drawing(elements);
	}

	private static OpenXmlElement CreateGraphicFrameLocks()
	{
		// Locking the aspect ratio stops Word's UI from stretching the picture unevenly.
		DocumentFormat.OpenXml.Drawing.GraphicFrameLocks graphicFrameLocks = new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks
		{
			NoChangeAspect = true
		};
		graphicFrameLocks.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
		return graphicFrameLocks;
	}

	private static OpenXmlElement CreateGraphic(params OpenXmlElement[] values)
	{
		DocumentFormat.OpenXml.Drawing.Graphic graphic = new DocumentFormat.OpenXml.Drawing.Graphic(values);
		graphic.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
		return graphic;
	}

	private static OpenXmlElement CreatePicture(params OpenXmlElement[] values)
	{
		DocumentFormat.OpenXml.Drawing.Pictures.Picture picture = new DocumentFormat.OpenXml.Drawing.Pictures.Picture(values);
		picture.AddNamespaceDeclaration("pic", "http://schemas.openxmlformats.org/drawingml/2006/picture");
		return picture;
	}

	private static OpenXmlElement CreateUseLocalDpi(bool value)
	{
		UseLocalDpi useLocalDpi = new UseLocalDpi
		{
			Val = value
		};
		// The a14 namespace is declared on the element itself so it serializes correctly wherever
		// the element is inserted.
		useLocalDpi.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main");
		return useLocalDpi;
	}
}
