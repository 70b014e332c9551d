using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using DataDynamics.GDI;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// One drawing operation of a page of the built-in PDF engine. It renders itself as content stream
	/// operators, and writes/reads its state so pages can be kept in a temporary file while the document grows.
	/// Coordinates are in inches from the page's top left; the content stream uses points from the bottom left.
	/// </summary>
	internal abstract class PdfElement
	{
		internal static readonly IFormatProvider __invFmt = CultureInfo.InvariantCulture;
		internal static readonly IFormatProvider InvSrc = CultureInfo.InvariantCulture;

		public abstract void Render(PdfRenderContext context, StringBuilder sb);

		/// <summary>Writes the element's state; an element without state writes nothing.</summary>
		internal virtual void Write(BinaryWriter writer)
		{
		}

		internal virtual void Read(BinaryReader reader)
		{
		}

		/// <summary>Whether the element may stay outside the structure tree of a tagged document.</summary>
		public virtual bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return false;
		}

		/// <summary>Whether the element may be wrapped as an artifact in PDF/UA (graphics state and marks can't be split so).</summary>
		public virtual bool AllowsArtifact
		{
			get { return true; }
		}
	}

	/// <summary>Writes a page's elements to a stream and reads them back (the type name, then the element's state).</summary>
	internal static class PdfElementsSerializer
	{
		public static void SerializeElements(Stream stream, IList<PdfElement> elements)
		{
			var writer = new BinaryWriter(stream, Encoding.Unicode);
			writer.Write(elements.Count);
			foreach (var element in elements)
			{
				writer.Write(element.GetType().FullName);
				element.Write(writer);
			}
			writer.Flush();
		}

		public static IList<PdfElement> DeSerializeElements(Stream stream, PsPage page)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			int count = reader.ReadInt32();
			var elements = new List<PdfElement>(count);
			for (int i = 0; i < count; i++)
			{
				var typeName = reader.ReadString();
				var type = typeof(PdfElement).Assembly.GetType(typeName, true);
				var element = (PdfElement)Activator.CreateInstance(type, true);
				element.Read(reader);
				elements.Add(element);
			}
			return elements;
		}
	}

	/// <summary>Saves the graphics state (q).</summary>
	internal sealed class PdfSaveState : PdfElement
	{
		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			context.SaveState();
			sb.Append("q\r\n");
		}

		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return true;
		}

		public override bool AllowsArtifact
		{
			get { return false; }
		}
	}

	/// <summary>Restores the graphics state saved last (Q).</summary>
	internal sealed class PdfRestoreState : PdfElement
	{
		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			context.RestoreState();
			sb.Append("Q\r\n");
		}

		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return true;
		}

		public override bool AllowsArtifact
		{
			get { return false; }
		}
	}

	/// <summary>Intersects the clipping area with a rectangle (in inches) or a path (W n).</summary>
	internal sealed class PdfSetClip : PdfElement
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;
		private float _userUnit = 1;
		private PdfPath _path;

		/// <summary>For serialization only.</summary>
		private PdfSetClip()
		{
		}

		public PdfSetClip(float x, float y, float width, float height, PsPage page)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
			_userUnit = page.UserUnit;
		}

		public PdfSetClip(PdfPath path)
		{
			_path = path;
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (_path != null)
			{
				sb.Append(_path.ToString());
			}
			else
			{
				sb.AppendFormat(__invFmt, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} re",
					_x * 72f / _userUnit, (context.PageHeight - _y - _height) * 72f / _userUnit, _width * 72f / _userUnit, _height * 72f / _userUnit);
			}
			sb.Append(" W n\r\n");
			context.ClipActive = true;
		}

		internal override void Write(BinaryWriter writer)
		{
			writer.Write(_path != null);
			if (_path != null)
			{
				_path.Write(writer);
				return;
			}
			writer.Write(_x);
			writer.Write(_y);
			writer.Write(_width);
			writer.Write(_height);
			writer.Write(_userUnit);
		}

		internal override void Read(BinaryReader reader)
		{
			if (reader.ReadBoolean())
			{
				_path = new PdfPath();
				_path.Read(reader);
				return;
			}
			_x = reader.ReadSingle();
			_y = reader.ReadSingle();
			_width = reader.ReadSingle();
			_height = reader.ReadSingle();
			_userUnit = reader.ReadSingle();
		}

		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return true;
		}

		public override bool AllowsArtifact
		{
			get { return false; }
		}
	}

	/// <summary>
	/// Fills and/or strokes a path: with a fill colour, or with a cached image pattern (a pattern index of
	/// -1 means none), by the even-odd (alternate) or non-zero (winding) rule.
	/// </summary>
	internal sealed class PdfPathPainting : PdfElement, IPdfElementWithStrokeColor, IPdfElementWithFillColor
	{
		private PdfPath _path;
		private Color _fillColor;
		private GdiPolyFillMode _fillMode;
		private Color _strokeColor;
		private DashStyle _strokeDashStyle;
		private float _strokeThickness;
		private int _patternIndex = -1;

		/// <summary>For serialization only.</summary>
		private PdfPathPainting()
		{
		}

		public PdfPathPainting(PdfPath path, Color fillColor, GdiPolyFillMode fillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
		{
			_path = path;
			_fillColor = fillColor;
			_fillMode = fillMode;
			_strokeColor = strokeColor;
			_strokeDashStyle = strokeDashStyle;
			_strokeThickness = strokeThickness;
		}

		/// <summary>A path filled with pattern <paramref name="patternIndex"/>; a monochrome pattern is painted in <paramref name="monoChromeFillColor"/>.</summary>
		public PdfPathPainting(PdfPath path, int patternIndex, GdiPolyFillMode fillMode, Color monoChromeFillColor)
		{
			_path = path;
			_patternIndex = patternIndex;
			_fillMode = fillMode;
			_fillColor = monoChromeFillColor;
			_strokeColor = Color.Empty;
		}

		public int PatternIndex
		{
			get { return _patternIndex; }
		}

		public string StrokeGState { get; set; }
		public string FillGState { get; set; }

		public Color StrokeColor
		{
			get { return _strokeColor; }
		}

		public Color FillColor
		{
			get { return _fillColor; }
		}

		private static bool IsVisible(Color color)
		{
			return color != Color.Empty && color.A != 0;
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			bool fill = _patternIndex != -1 || IsVisible(_fillColor);
			bool stroke = IsVisible(_strokeColor) && _strokeThickness >= 0;
			if (!fill && !stroke)
				return;

			if (_patternIndex != -1)
			{
				// Resource names are 1-based, e.g. pattern 0 is /P1; a monochrome pattern is uncoloured and takes the colour.
				if (context.PatternCache[_patternIndex].MonoChrome)
				{
					sb.AppendFormat(__invFmt, "\r\n/Cs{0} cs\r\n", _patternIndex + 1);
					if (!string.IsNullOrEmpty(FillGState))
						sb.AppendFormat("{0} gs\r\n", FillGState);
					sb.Append(PdfUtil.ColorToPS(_fillColor));
					sb.AppendFormat(__invFmt, " /P{0} scn\r\n", _patternIndex + 1);
				}
				else
				{
					sb.AppendFormat(__invFmt, " /Pattern cs /P{0} scn\r\n", _patternIndex + 1);
				}
				// The pattern colour space replaces the fill colour.
				context.FillColor = Color.Empty;
			}
			else if (fill && context.FillColor != _fillColor)
			{
				if (!string.IsNullOrEmpty(FillGState))
					sb.AppendFormat("{0} gs\r\n", FillGState);
				sb.Append(PdfUtil.FillColorToPS(_fillColor));
				context.FillColor = _fillColor;
			}

			if (stroke)
			{
				if (context.StrokeColor != _strokeColor)
				{
					if (!string.IsNullOrEmpty(StrokeGState))
						sb.AppendFormat("{0} gs\r\n", StrokeGState);
					sb.Append(PdfUtil.StrokeColorToPS(_strokeColor));
					context.StrokeColor = _strokeColor;
				}
				if (_strokeDashStyle != context.LineStyle || _strokeThickness != context.StrokeWidth || _strokeDashStyle != DashStyle.Solid)
				{
					sb.Append(PdfUtil.LineStyleToPS(_strokeDashStyle, _strokeThickness));
					sb.Append(" ");
					context.LineStyle = _strokeDashStyle;
				}
				sb.AppendFormat(__invFmt, "{0:0.#####} w\r\n", _strokeThickness * 72f);
				context.StrokeWidth = _strokeThickness;
			}

			sb.Append(_path.ToString());
			bool evenOdd = _fillMode == GdiPolyFillMode.Alternate;
			if (fill && stroke)
				sb.Append(evenOdd ? "\r\nB*\r\n" : "\r\nB\r\n");
			else if (fill)
				sb.Append(evenOdd ? "\r\nf*\r\n" : "\r\nf\r\n");
			else
				sb.Append("\r\nS\r\n");
		}

		internal override void Write(BinaryWriter writer)
		{
			_path.Write(writer);
			writer.Write(_fillColor.ToArgb());
			writer.Write((int)_fillMode);
			writer.Write(_strokeColor.ToArgb());
			writer.Write((int)_strokeDashStyle);
			writer.Write(_strokeThickness);
			writer.Write(_patternIndex);
			writer.Write(StrokeGState ?? string.Empty);
			writer.Write(FillGState ?? string.Empty);
		}

		internal override void Read(BinaryReader reader)
		{
			_path = new PdfPath();
			_path.Read(reader);
			_fillColor = Color.FromArgb(reader.ReadInt32());
			_fillMode = (GdiPolyFillMode)reader.ReadInt32();
			_strokeColor = Color.FromArgb(reader.ReadInt32());
			_strokeDashStyle = (DashStyle)reader.ReadInt32();
			_strokeThickness = reader.ReadSingle();
			_patternIndex = reader.ReadInt32();
			StrokeGState = reader.ReadString();
			FillGState = reader.ReadString();
		}

		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return !isPdfUa;
		}
	}

	/// <summary>Begins a marked-content sequence of a structure element (its type, with its MCID: BDC).</summary>
	internal sealed class PdfStructureMarkBegin : PdfElement
	{
		private PdfStructureMarkElement _element;

		/// <summary>For serialization only.</summary>
		private PdfStructureMarkBegin()
		{
		}

		public PdfStructureMarkBegin(PdfStructureMarkElement element)
		{
			_element = element ?? throw new ArgumentNullException(nameof(element));
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			// The structure tree refers to the content by page and MCID, known once the page is written.
			_element.PageId = context.CurrentPageId;
			_element.PageIndex = context.CurrentPageIndex;
			sb.AppendFormat(__invFmt, "/{0} <</MCID {1}", _element.ElemType, _element.Mcid);
			if (!string.IsNullOrEmpty(_element.ActualText))
				sb.Append(" /ActualText ").Append(GrapeCity.QuaveRen.Export.Pdf.Section.PdfDocumentOptions.ToPdfString(_element.ActualText));
			sb.Append(">> BDC\r\n");
		}

		internal override void Write(BinaryWriter writer)
		{
			writer.Write(_element.ElemType ?? string.Empty);
			writer.Write(_element.Mcid);
			writer.Write(_element.ActualText ?? string.Empty);
		}

		/// <summary>A mark read back from a temporary file no longer points at its node of the structure tree.</summary>
		internal override void Read(BinaryReader reader)
		{
			_element = new PdfStructureMarkElement { ElemType = reader.ReadString(), Mcid = reader.ReadInt32(), ActualText = reader.ReadString() };
		}

		public override bool AllowsArtifact
		{
			get { return false; }
		}
	}

	/// <summary>Ends the marked-content sequence begun last (EMC).</summary>
	internal sealed class PdfStructureMarkEnd : PdfElement
	{
		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			sb.Append("EMC\r\n");
		}

		public override bool AllowsArtifact
		{
			get { return false; }
		}
	}
}
