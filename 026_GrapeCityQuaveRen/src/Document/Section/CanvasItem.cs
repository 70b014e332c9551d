using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DataDynamics.QuaveRen;
using GrapeCity.QuaveRen.Drawing.Gdi;
using SafeGraphics = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// INTERNAL: <summary>
	///		Class for special Canvas items
	///		used for Drawing objects on the page
	/// </summary>
	public abstract class CanvasItem : IDisposable, ICloneable
	{
		#region Fields
		protected bool _disposed;
		protected int _searchOffset;
		protected int _selectionOffset = -1;
		protected int _selectionLength = -1;
		/// <summary>
		/// Null means no search has started; SearchText then calls SearchInit to load the text.
		/// </summary>
		protected string _searchText;
		#endregion

		#region Constructors
		internal CanvasItem(CanvasType ctType)
		{
			Type = ctType;
		}
		#endregion

		#region IDisposable Support

		/// <summary>
		/// Items holding resources override this; CanvasItemCollection disposes every item it
		/// holds.
		/// </summary>
		public virtual void Dispose()
		{
			// do nothing by default
		}

		#endregion

		#region internal properties
		/// INTERNAL:
		///	Returns the position of the selected text within 
		///	the whole text of the page
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal int SelectionOffset
		{
			get { return _selectionOffset; }
		}

		/// INTERNAL:
		///	Returns the length of the selected text 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal int SelectionLength
		{
			get{ return _selectionLength; }
		}
		#endregion

		#region public properties
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Page Page { get; internal set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public CanvasType Type { get; private set; }

		#endregion

		#region ICloneable Members
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract CanvasItem Clone();
		#endregion

		#region public methods
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual float PageOffset()
		{
			// override only for DrawText
			return 0.0f;
		}

		internal virtual void Offset(float x, float y)
		{
			// override only for objects with raw coordinates
		}
		#endregion

		#region Common
		/// <summary>
		///	Override for diagnostic printouts
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return string.Format("Type: {0}", Type);
		}
		#endregion

		#region Reading and Writing
		/// INTERNAL:
		///	Used to discern whether the object has searchable text.  Typically
		///	text-related objects will override this property to return true.
		///	Overridden defaults to FALSE for a CanvasItem.
		internal virtual bool IsTextSearchable
		{
			get { return false; }
		}

		internal void ClearTextSelection()
		{
			_searchOffset = 0;
			_selectionOffset = -1;
			_selectionLength = -1;
			_searchText = null;
		}

		internal virtual void SearchInit(bool reverse)
		{
			// Overridden on objects with searchable text
		}

		/// INTERNAL:
		///	Certain items are searchable for text (e.g. CanvasItems with strings or DataDynamics.QuaveRen.Textoutsearches
		///	observely for searchability.  Textual and DrawTExt items override this property and then act upon the search appropriately
		///	Defaults to FALSE (not found)  "CanvasItem.SearchOffset" and "CanvasItem.TextLength" properties are
		///	updated to correctly highlight any text found as a result of this search.
		/// </summary>
		/// <param name="searchString">A string to search for in this object's text</param>
		/// <param name="matchWholeWord">Whether to match at word boundaries</param>
		/// <param name="matchCase">Indicates whether to use case-sensitive comparison</param>
		/// <param name="reverse">When true, indicates that the search is to be conducted in reverse</param>
		/// <returns>True if the string is found, false otherwise.</returns>
		internal virtual bool SearchText(string searchString, bool matchWholeWord,
			bool matchCase, bool reverse)
		{
			int searchLength = 0;

			// A second null after SearchInit means the item has no searchable text, so the search
			// fails without touching offsets.
			if (_searchText == null)
			{
				SearchInit(reverse);
				if (_searchText == null)
				{
					return false;
				}
			}
			string str = _searchText;
			string regEx = searchString;

			// Case folding uses the invariant culture so results do not change with the user's
			// locale.
			if (!matchCase)
			{
				str = str.ToUpper(CultureInfo.InvariantCulture);
				regEx = searchString.ToUpper(CultureInfo.InvariantCulture);
			}

			if (reverse == false)
			{
				// A match that is not a whole word is passed over and the search goes on after it.
				while (StringSearch.ForwardSearch(regEx, str, ref searchLength, ref _searchOffset))
				{
					if (matchWholeWord == true)
					{
						if (StringSearch.ForwardMatchWholeWord(regEx, str, _searchOffset))
						{
							// On a forward hit the offset ends past the match; the length is the
							// gap to searchLength and the start is offset minus that length.
							_selectionLength = _searchOffset - searchLength;
							_selectionOffset = _searchOffset - _selectionLength;
							return true;
						}
						// An empty pattern does not move the offset, so it gets one try.
						if (regEx.Length == 0)
							break;
					}
					else
					{
						_selectionLength = _searchOffset - searchLength;
						_selectionOffset = _searchOffset - _selectionLength;
						return true;
					}
				}
			}
			else while (StringSearch.BackwardSearch(regEx, str, ref searchLength, ref _searchOffset))
			{
				// The backward selection starts one after the offset, so the offset points just
				// before the match.
				if (matchWholeWord == true)
				{
					if (StringSearch.BackwardMatchWholeWord(regEx, str, _searchOffset))
					{
						_selectionLength = regEx.Length;
						_selectionOffset = _searchOffset + 1;
						return true;
					}
					// An empty pattern does not move the offset, so it gets one try.
					if (regEx.Length == 0)
						break;
				}
				else
				{
					_selectionLength = searchLength - _searchOffset;
					_selectionOffset = _searchOffset + 1;
					return true;
				}
			}
			// On a miss all search state resets so the next call starts over with a fresh
			// SearchInit.
			_searchText = null;
			_searchOffset = 0;
			_selectionLength = -1;
			_selectionOffset = -1;
			return false;
		}

		/// INTERNAL:
		///	Read a canvas object from the binary reader derive
		///	specific properties from this base method.
		/// </summary>
		internal virtual void Read(BinaryReader reader, short fileVersion)
		{
			// Base Read takes the type from the stream, replacing the type set by the constructor.
			Type = (CanvasType)reader.ReadInt16();
		}

		/// INTERNAL: <summary>
		///		Write
		///	Write a canvas object from the binary reader derive
		///	specific properties from this base method.
		/// </summary>
		internal virtual void Write(BinaryWriter writer, short fileVersion)
		{
			writer.Write((short) Type);
		}
		#endregion

		#region Reading and writing images

		/// <summary>
		///	Converts an Image to a memory stream
		/// </summary>
		internal static MemoryStream ImageToStream(Image image)
		{
			var stream = new MemoryStream();

			// JPEG stays JPEG, metafiles stay metafiles, and any other format is stored as PNG.
			if (image.RawFormat.Guid.CompareTo(ImageFormat.Jpeg.Guid) == 0)
				image.Save(stream, ImageFormat.Jpeg);

			// metafiles can be saved only using graphic context,
			// so it is incapable to create the copy,
			// we specially get a private image and save it into
			// metafile, using the serialization to a buffer
			// for safe manipulation:
			else if (image.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0
			         || image.RawFormat.Guid.CompareTo(ImageFormat.Wmf.Guid) == 0)
			{
				MetafileToStream(image, stream);
			}

			else
				image.Save(stream, ImageFormat.Png);
			return stream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obfuscation(Feature = "renaming", Exclude = true)]
		private static void MetafileToStream(Image image, MemoryStream stream)
		{
			// Metafile creation runs under one shared lock so only one thread records a metafile
			// at a time.
			lock (SectionDocument.MetafileLockObject)
			{
				using (var g = SafeGraphics.CreateReferenceGraphics())
				{
					Metafile saveImg;
					if (image.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0)
					{
						// EMF uses its physical size as the frame bounds; WMF takes the bounds
						// from the reference device.
						var bounds = new RectangleF(PointF.Empty, image.PhysicalDimension);
						saveImg = new Metafile(stream, g.GetHdc(), bounds, MetafileFrameUnit.GdiCompatible,
							EmfType.EmfPlusDual);
					}
					else
						saveImg = new Metafile(stream, g.GetHdc(), EmfType.EmfPlusDual);
					using (saveImg)
					{
						// The device context is released before drawing, as Graphics.FromImage on
						// the metafile needs it free.
						g.ReleaseHdc();
						using (var context = Graphics.FromImage(saveImg))
						{
							context.DrawImageUnscaled(image, 0, 0);
						}
					}
				}
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		///		Creates an object from binary reader and adds it to the collection
		/// </summary>
		/// <returns>
		///		Returns whether evaluation should be turned on.
		/// </returns>
		internal static bool ReadAndCreateCanvasItem(BinaryReader reader, short fileVersion, CanvasItemCollection canvasItems,
			bool currentEvalMode, Page pageObj)
		{
			var bCurrentEvalMode = currentEvalMode;
			int recordLength;
			CanvasItem ci;
			CanvasType itemType;
			// Each record starts with a tagged type and length; the length lets unknown types be
			// skipped.
			ReadCanvasItemType(reader, out itemType, out recordLength);
			switch (itemType)
			{
				case CanvasType.LineItem:
					canvasItems.Add(LineItem.CreateRead(reader, fileVersion));
					break;
				case CanvasType.Rect:
					canvasItems.Add(Rect.CreateRead(reader, fileVersion));
					break;
				case CanvasType.ForeColor:
					canvasItems.Add(ForeColor.CreateRead(reader, fileVersion));
					break;
				case CanvasType.BackColor:
					canvasItems.Add(BackColor.CreateRead(reader, fileVersion));
					break;
				case CanvasType.TextOut:
					canvasItems.Add(TextOut.CreateRead(reader, fileVersion));
					break;
				case CanvasType.DrawText:
					canvasItems.Add(DrawText.CreateRead(reader, fileVersion));
					break;
				case CanvasType.DrawText2:
					canvasItems.Add(DrawText2.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SelectFont:
					canvasItems.Add(SelectFont.CreateRead(reader, fileVersion));
					break;
				case CanvasType.EnhMeta:
					ci = EnhMeta.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.TextAngle:
					canvasItems.Add(TextAngle.CreateRead(reader, fileVersion));
					break;
				case CanvasType.AlignLeft:
				case CanvasType.AlignRight:
				case CanvasType.AlignCenter:
				case CanvasType.AlignTop:
				case CanvasType.AlignMiddle:
				case CanvasType.AlignBottom:
				case CanvasType.AlignJustify:
				case CanvasType.JustifyDistribute:
				case CanvasType.JustifyDistributeAllLines:
					canvasItems.Add(Align.Read(reader, itemType, fileVersion));
					break;
				case CanvasType.LeftToRight:
				case CanvasType.RightToLeft:
					canvasItems.Add(RTL.Read(reader, itemType, fileVersion));
					break;
				case CanvasType.PenStyle:
					canvasItems.Add(PenStyle.CreateRead(reader, fileVersion));
					break;
				case CanvasType.Border:
					canvasItems.Add(BorderItem.CreateRead(reader, fileVersion));
					break;
				case CanvasType.PenWidth:
					canvasItems.Add(PenWidth.CreateRead(reader, fileVersion));
					break;
				case CanvasType.BackStyleTransparent:
				case CanvasType.BackStyleOpaque:
					canvasItems.Add(BackStyle.Read(reader, itemType, fileVersion));
					break;
				case CanvasType.Ellipse:
					canvasItems.Add(Ellipse.CreateRead(reader, fileVersion));
					break;
				case CanvasType.RoundRect:
					canvasItems.Add(RoundRect.CreateRead(reader, fileVersion));
					break;
				case CanvasType.FillRect:
					canvasItems.Add(FillRect.CreateRead(reader, fileVersion));
					break;
				case CanvasType.IntersectClip:
					canvasItems.Add(IntersectClip.CreateRead(reader, fileVersion));
					break;
				case CanvasType.PushClipRect:
				case CanvasType.PopClipRect:
					canvasItems.Add(ClipRect.Read(reader, itemType, fileVersion));
					break;
				case CanvasType.ResetContext:
					canvasItems.Add(ResetContext.CreateRead(reader, fileVersion));
					break;
				case CanvasType.Extension:
					canvasItems.Add(Extension.CreateRead(reader, fileVersion));
					break;
				case CanvasType.DrawTextLink:
					var link = DrawTextLink.CreateRead(reader, fileVersion);
					var info = TextInfoItem.ReadSafe(link, fileVersion);
					// A link that yields text info is stored as that text info in its place;
					// otherwise the link itself is kept.
					canvasItems.Add(info ?? (CanvasItem)link);
					break;
				case CanvasType.EnhMetaLink:
					ci = EnhMetaLink.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.WordWrapOn:
				case CanvasType.WordWrapOff:
					canvasItems.Add(WordWrap.Read(reader, itemType, fileVersion));
					break;
				case CanvasType.JPEG:
					ci = JPEGImage.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.JPEGLink:
					ci = JPEGLink.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.PING:
					ci = PngImage.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.PINGLink:
					ci = PngLink.CreateRead(reader, fileVersion, pageObj);
					canvasItems.Add(ci);
					break;
				case CanvasType.Resource:
					// Resource records go to the page resource store and add no canvas item.
					canvasItems.Page.Resources.ReadResourceData(reader, fileVersion);
					break;
				case CanvasType.Table:
					canvasItems.Add(Table.CreateRead(reader, fileVersion));
					break;
				case CanvasType.ControlInfo:
					canvasItems.Add(ControlInfo.CreateRead(reader, fileVersion));
					break;
				case CanvasType.ControlInfoEnd:
					canvasItems.Add(ControlInfoEnd.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SectionInfo:
					canvasItems.Add(SectionInfo.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SectionInfoEnd:
					canvasItems.Add(SectionInfoEnd.CreateRead(reader, fileVersion));
					break;
				case CanvasType.VerticalText:
					canvasItems.Add(VerticalText.CreateRead(reader, fileVersion));
					break;
				case CanvasType.EvaluationStart:
					canvasItems.Add(EvaluationStart.CreateRead(reader, fileVersion));
					// Both start and end markers turn evaluation mode on; the mode is never turned
					// off here.
					if (!bCurrentEvalMode)
					{
						bCurrentEvalMode = true;
					}
					break;
				case CanvasType.EvaluationEnd:
					canvasItems.Add(EvaluationEnd.CreateRead(reader, fileVersion));
					if (!bCurrentEvalMode)
					{
						bCurrentEvalMode = true;
					}
					break;
				case CanvasType.SetCharacterSpacing:
					canvasItems.Add(SetCharacterSpacing.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SetScaleX:
					canvasItems.Add(SetScaleX.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SetLineSpacing:
					canvasItems.Add(SetLineSpacing.CreateRead(reader, fileVersion));
					break;
				case CanvasType.SetPadding:
					canvasItems.Add(SetPadding.CreateRead(reader, fileVersion));
					break;
				case CanvasType.TextRenderHint:
					canvasItems.Add(TextRenderHintItem.ReadContents(reader));
					break;
				case CanvasType.TabStops:
					canvasItems.Add(TabStopsItem.CreateRead(reader, fileVersion));
					break;
				case CanvasType.WrapMode:
					canvasItems.Add(WrapModeItem.ReadContents(reader));
					break;
				case CanvasType.TextInfo:
					canvasItems.Add(TextInfoItem.CreateRead(reader, fileVersion, recordLength));
					break;
				case CanvasType.RoundRectEx:
					canvasItems.Add(RoundRectEx.CreateRead(reader, fileVersion));
					break;
				case CanvasType.TextBoundsRange:
					canvasItems.Add(TextBoundsRange.CreateRead(reader, fileVersion));
					break;
				default:
					// An unknown type without a length cannot be skipped, so reading stops rather
					// than misread the records after it.
					if (recordLength < 0)
						throw new ApplicationException("Unknown canvas item with unknown length");
					reader.ReadBytes(recordLength);
					break;
			}
			return bCurrentEvalMode;
		}

		/// <summary>
		///		Reads the canvas item type from the underlying stream.
		/// </summary>
		/// <param name="reader"><see cref="BinaryReader"/> used to read the stream.</param>
		/// <param name="canvasItemType">Canvas item type, read from the stream.</param>
		/// <param name="length">Length of the canvas item, read from the stream.</param>
		internal static void ReadCanvasItemType(BinaryReader reader, out CanvasType canvasItemType, out int length)
		{
			uint type;
			PersistImpl.ReadTaggedItemType(reader, out type, out length);
			canvasItemType = (CanvasType)type;
		}

		/// <summary>
		///		Writes the canvas item type to the underlying stream.
		/// </summary>
		/// <param name="writer"><see cref="BinaryWriter"/> used to write the stream.</param>
		/// <param name="canvasItemType">Canvas item type being touched.</param>
		/// <param name="recordLength">Length of the canvas item being touched.</param>
		protected static void WriteCanvasItemType(BinaryWriter writer, CanvasType canvasItemType, int recordLength)
		{
			PersistImpl.WriteTaggedItem(writer, (uint)canvasItemType, recordLength);
		}

		#endregion

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}
}
