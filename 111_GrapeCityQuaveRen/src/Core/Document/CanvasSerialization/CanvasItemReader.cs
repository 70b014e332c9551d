/*
 * Turns a stream of serialized canvas records into CanvasItem objects for one page. ReadCanvasItem
 * reads a record's type tag and length through CanvasItem.ReadCanvasItemType. It sends Resource
 * records into the page's resource store and otherwise hands the stream to CreateCanvasItem. That
 * method's switch calls the matching type's static reader with the file version, so each type can
 * pick its own binary layout. Items that come back non-null are appended to the collection, and a
 * flag recording whether an evaluation marker has been met is threaded through successive calls by
 * the caller.
 */
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal static class CanvasItemReader
	{
		/// <summary>
		/// Maps one type tag to a reader that consumes that record's payload from the stream; the
		/// tag itself has already been read by the caller. Returns null only for an unrecognised
		/// tag whose bytes were skipped.
		/// </summary>
		private static CanvasItem CreateCanvasItem(Page page, CanvasType canvasType, BinaryReader pocReadStream, short nFileVersion, int nExtensionTypeLength, IImageConverterService scaleImageService)
		{
			switch (canvasType)
			{
				case CanvasType.SVG:
					return SVG.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.LineItem:
					return LineItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.Rect:
					return Rect.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.ForeColor:
					return ForeColor.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.BackColor:
					return BackColor.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.TextOut:
					return TextOut.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.DrawText:
					return DrawText.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.DrawText2:
					return DrawText2.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.InputFieldText:
					return InputFieldTextItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.InputFieldCheckBox:
					return InputFieldCheckBoxItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.InputFieldTabIndex:
					return InputFieldTabIndexItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SelectFont:
					return SelectFont.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.TextAngle:
					return TextAngle.CreateRead(pocReadStream, nFileVersion);

				// The nine alignment tags share one reader, which receives the tag itself to tell
				// the variants apart; the same pattern is used below for text direction, back
				// style, clip push and pop, and word wrap.
				case CanvasType.AlignLeft:
				case CanvasType.AlignRight:
				case CanvasType.AlignCenter:
				case CanvasType.AlignTop:
				case CanvasType.AlignMiddle:
				case CanvasType.AlignBottom:
				case CanvasType.AlignJustify:
				case CanvasType.JustifyDistribute:
				case CanvasType.JustifyDistributeAllLines:
					return Align.Read(pocReadStream, canvasType, nFileVersion);

				case CanvasType.LeftToRight:
				case CanvasType.RightToLeft:
					return RTL.Read(pocReadStream, canvasType, nFileVersion);

				case CanvasType.PenStyle:
					return PenStyle.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.Border:
					return BorderItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.PenWidth:
					return PenWidth.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.BackStyleTransparent:
				case CanvasType.BackStyleOpaque:
					return BackStyle.Read(pocReadStream, canvasType, nFileVersion);

				case CanvasType.Ellipse:
					return Ellipse.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.RoundRect:
					return RoundRect.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.FillRect:
					return FillRect.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.IntersectClip:
					return IntersectClip.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.PushClipRect:
				case CanvasType.PopClipRect:
					return ClipRect.Read(pocReadStream, canvasType, nFileVersion);

				case CanvasType.ResetContext:
					return ResetContext.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.Extension:
					return ExtensionItem.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.DrawTextLink:
					DrawTextLink item = DrawTextLink.CreateRead(pocReadStream, nFileVersion);
                    // If TextInfoItem.ReadSafe yields an item, that item replaces the link item; a
                    // null result falls back to the DrawTextLink just read.
                    return TextInfoItem.ReadSafe(item, nFileVersion) ?? item;

				// Image-bearing records get the page and the image converter service in addition
				// to the reader, unlike the plain drawing records.
				case CanvasType.EnhMeta:
					return EnhMeta.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);
				case CanvasType.EnhMetaLink:
					return EnhMetaLink.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);

				case CanvasType.WordWrapOn:
				case CanvasType.WordWrapOff:
					return WordWrap.Read(pocReadStream, canvasType, nFileVersion);

				case CanvasType.JPEG:
					return JPEGImage.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);

				case CanvasType.JPEGLink:
					return JPEGLink.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);

				case CanvasType.PING:
					return PngImage.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);

				case CanvasType.PINGLink:
					return PngLink.CreateRead(pocReadStream, nFileVersion, page, scaleImageService);

				case CanvasType.Table:
					return Table.CreateRead(pocReadStream, nFileVersion, scaleImageService);

				case CanvasType.ControlInfo:
					return ControlInfo.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.ControlInfoEnd:
					return ControlInfoEnd.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SectionInfo:
					return SectionInfo.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SectionInfoEnd:
					return SectionInfoEnd.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.VerticalText:
					return VerticalText.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.EvaluationStart:
					return EvaluationStart.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.EvaluationEnd:
					return EvaluationEnd.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SetCharacterSpacing:
					return SetCharacterSpacing.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SetScaleX:
					return SetScaleX.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SetLineSpacing:
					return SetLineSpacing.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.SetPadding:
					return SetPadding.CreateRead(pocReadStream, nFileVersion);

                case CanvasType.TextRenderHint:
                    // This reader and the WrapMode one take no file version, so their payload is
                    // read the same way for every version.
                    return TextRenderHintItem.ReadContents(pocReadStream);

                case CanvasType.TabStops:
                    return TabStopsItem.CreateRead(pocReadStream, nFileVersion);

                case CanvasType.WrapMode:
                    return WrapModeItem.ReadContents(pocReadStream);

                case CanvasType.TextInfo:
                    // TextInfo is the only known type that also receives the record length from
                    // the type header.
                    return TextInfoItem.CreateRead(pocReadStream, nFileVersion, nExtensionTypeLength);

				case CanvasType.RoundRectEx:
					return RoundRectEx.CreateRead(pocReadStream, nFileVersion);

				case CanvasType.TextBoundsRange:
					return TextBoundsRange.CreateRead(pocReadStream, nFileVersion);

				default:						// Unknown extension CanvasType

					// A non-negative length lets the payload be skipped so reading can continue at
					// the next record; a length of 0 skips nothing.
					if (nExtensionTypeLength < 0)        // We can't skip over the unknown type
					{
						throw new System.ApplicationException("Unknown canvas item with unknown length");
					}
					pocReadStream.ReadBytes(nExtensionTypeLength);
					// Null tells ReadCanvasItem to add nothing for this record.
					return null;
			}
		}

		/// <summary>
		/// Read a single CanvasItem and add it to the collection.
		/// </summary>
		/// <param name="pocReadStream">Input serial reader</param>
		/// <param name="nFileVersion">Version of file being read</param>
		internal static bool ReadCanvasItem(this CanvasItemCollection canvasItems, BinaryReader pocReadStream, short nFileVersion, bool evalPartDetected, IImageConverterService scaleImageService)
		{
			// These initial values are always overwritten by the out parameters of
			// ReadCanvasItemType.
			CanvasType canvasType = CanvasType.SVG;
			int nExtensionTypeLength = 0;

			// The flag only stays or becomes true in this method; once a caller passes true, this
			// call returns true.
			bool result = evalPartDetected;

			CanvasItem.ReadCanvasItemType(pocReadStream, out canvasType, out nExtensionTypeLength);

			// Resource records feed page.Resources and never become canvas items, so the
			// evaluation flag passes through unchanged.
			if (canvasType == CanvasType.Resource)
			{
				canvasItems.Page.Resources.ReadResourceData(pocReadStream);
				return result;
			}

			CanvasItem ci = CreateCanvasItem(canvasItems.Page, canvasType, pocReadStream, nFileVersion, nExtensionTypeLength, scaleImageService);

			if (ci != null)
				canvasItems.Add(ci);

			// Because && binds tighter than ||, this reads as EvaluationStart, or EvaluationEnd
			// while the flag is still false; combined with the starting value, the method returns
			// true whenever the flag was already set or the record is either evaluation marker.
			if (canvasType == CanvasType.EvaluationStart || canvasType == CanvasType.EvaluationEnd && !evalPartDetected)
			{
				result = true;
			}

			return result;
		}
    }
}
