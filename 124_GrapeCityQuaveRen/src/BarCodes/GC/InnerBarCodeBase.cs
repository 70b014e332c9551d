/*
 * Holds the shared state and pipeline for one barcode symbol: text or raw bytes go in, are
 * validated and converted once, then sized and drawn by a derived symbology. Setting Value runs
 * OnProcessValue and packs the result into bytes, turning each character in U+2000..U+200F into a
 * single byte. ConvertCode caches the conversion until the value changes. CalculateSize should run
 * before Render, because Render copies the computed size and records the offset that every drawing
 * helper adds to its coordinates.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	internal abstract class InnerBarCodeBase
	{
		protected const char SpecialCharFrom = '\u2000';
		protected const char SpecialCharTo = '\u200F';
		protected const float TWIPS_PER_INCH = 1440f;

		/// <summary>
		/// Subtracted from a character in U+2000..U+200F to get its byte: U+2000 (8192) gives 240
		/// and U+200F gives 255.
		/// </summary>
		internal const short SpecialCharConv = 7952;

		private static readonly Encoding DEFAULT_ENCODING = BarCodeOptionsBase.DEFAULT_ENCODING;
		public bool CheckDigit = true;
		/// <summary>
		/// -1 means unset; ConvertModuleSize reads a set value as micrometres and replaces it with
		/// pixels.
		/// </summary>
		public double InnerModuleSize = -1;
		private double m_FixedMoudleSize = -1;
		private bool m_IsAutoModuleSize = true;
		/// <summary>
		/// -1 means no minimum; InnerCCA raises it to at least the computed bar height.
		/// </summary>
		public double MinHeight = -1;
		public int DpiX = 96;
		public int DpiY = 96;
		public int BarRatio = 100;

		public SizeF ClipSize = new SizeF(-1, -1);

		public int FixLength = -1;

		private string m_Value;
		protected bool m_IsBinary;
		private Encoding _encoding = DEFAULT_ENCODING;

		protected byte[] m_Symbol;
		protected byte[] bkf;

		protected double m_DataWidth;
		protected double m_yModule;

		public int BarAdjustX;

		public int BarAdjustY;

		public SizeF m_RealSize;

		public SizeF m_DrawSize;

		public SizeF m_AllSize;

		private PointF _offset;
		/// <summary>
		/// Set by ConvertCode and cleared whenever Value or BinaryValue is assigned, so conversion
		/// runs once per value.
		/// </summary>
		private bool _converted;
		internal string Data { get; private set; }

		protected InnerBarCodeBase()
		{
		}

		protected bool Linkage
		{
			get => m_linkage;
			set => m_linkage = value;
		}

		private bool m_linkage;
		public GS1CompositeType GS1CompositeType;

		public double FixedMoudleSize
		{
			get => m_FixedMoudleSize;
			set => m_FixedMoudleSize = value;
		}

		public bool IsAutoModuleSize
		{
			get => m_IsAutoModuleSize;
			set => m_IsAutoModuleSize = value;
		}

		public virtual Encoding Encoding
		{
			get => _encoding ?? DEFAULT_ENCODING;
			set => _encoding = value ?? DEFAULT_ENCODING;
		}

		public string Value
		{
			get => m_Value;
			// Data is recomputed even for null, but the bytes and the binary flag change only for
			// a non-null value, so assigning null keeps the earlier bytes.
			set
			{
				m_Value = value;
				_converted = false;
				Data = OnProcessValue(m_Value);
				if (m_Value != null)
				{
					m_IsBinary = false;
					m_Symbol = StringToByteArray(Data, Encoding);
				}
			}
		}

		public byte[] BinaryValue
		{
			get => m_Symbol;
			set
			{
				// Raw bytes bypass OnProcessValue and leave Value and Data unchanged.
				m_IsBinary = true;
				_converted = false;
				m_Symbol = value;
			}
		}

		internal static byte[] StringToByteArray(string str, Encoding encoding)
		{
			if (string.IsNullOrEmpty(str))
			{
				return new byte[0];
			}
			int index;
			int start;
			int count;
			// Sized from the whole string, which covers the packed length because each special
			// character takes one byte here and at least one when encoded; the result is trimmed
			// at the end.
			byte[] buffer = new byte[encoding.GetByteCount(str.ToCharArray())];
			start = (count = (index = 0));
			while (index < str.Length)
			{
				if (str[index] >= '\u2000' && str[index] <= '\u200f')
				{
					if (index != start)
					{
						byte[] chunk = encoding.GetBytes(str.Substring(start, index - start));
						Array.Copy(chunk, 0, buffer, count, chunk.Length);
						count += chunk.Length;
					}
					// The next ordinary run starts just after the special character.
					start = index + 1;
					buffer[count++] = (byte)(str[index] - 7952);
				}
				index++;
			}
			if (index != start)
			{
				byte[] tail = encoding.GetBytes(str.Substring(start, index - start));
				Array.Copy(tail, 0, buffer, count, tail.Length);
				count += tail.Length;
			}
			byte[] result = new byte[count];
			Array.Copy(buffer, 0, result, 0, count);
			return result;
		}

		public virtual string Label => m_Value;

		public virtual bool HasFnc1Support => false;

		public void ConvertCode()
		{
			if (_converted)
			{
				return;
			}
			OnConvertCode();
			_converted = true;
		}

		/// <summary>
		/// Conversion comes first so sizing sees the symbol, then the module size is settled, then
		/// the result is stored in both m_RealSize and m_AllSize.
		/// </summary>
		public SizeF CalculateSize()
		{
			ConvertCode();
			if (m_IsAutoModuleSize)
			{
				CalculateAutoModuleSize();
			}
			else
			{
				InnerModuleSize = FixedMoudleSize;
			}
			return m_AllSize = (m_RealSize = OnCalculateSize());
		}

		/// <summary>
		/// Uses m_RealSize from the last CalculateSize; the location becomes the offset added by
		/// FillRectangle, FillPolygon and DrawEllipse.
		/// </summary>
		public void Render(IDrawingDevice dc, PointF location)
		{
			_offset = location;
			m_DrawSize = m_RealSize;
			ConvertCode();
			OnRender(dc);
		}

		protected virtual string OnProcessValue(string value)
		{
			return value;
		}

		/// <summary>
		/// Rejects a missing text value with HaveNoValue and an empty byte result, such as an empty
		/// BinaryValue, with BadValue; any non-zero composite type turns on linkage.
		/// </summary>
		protected virtual void OnConvertCode()
		{
			if (string.IsNullOrEmpty(m_Value) && !m_IsBinary)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.HaveNoValue);
			}
			if (m_Symbol == null || m_Symbol.Length == 0)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}
			if (GS1CompositeType != 0)
			{
				Linkage = true;
			}
		}

		protected abstract void CalculateAutoModuleSize();

		protected abstract SizeF OnCalculateSize();

		protected abstract void OnRender(IDrawingDevice dc);

		/// <summary>
		/// Converts micrometres to pixels: 254 at 96 dpi gives 254*96/25400 = 0.96.
		/// </summary>
		protected double MicronMeterToPixel(int val, int dpi)
		{
			return val * dpi / 25400d;
		}

		/// <summary>
		/// Applies only to a size that has been set and clamps it to one pixel, so the 0.96 above
		/// becomes 1.
		/// </summary>
		protected virtual void ConvertModuleSize()
		{
			if (InnerModuleSize != -1)
			{
				InnerModuleSize = MicronMeterToPixel((int) InnerModuleSize, DpiX);
				if (InnerModuleSize < 1)
				{
					InnerModuleSize = 1;
				}
			}
		}

		/// <summary>
		/// Scales a length by BarRatio percent, so 3 at a ratio of 80 gives 2.4; a length of zero
		/// becomes 1.
		/// </summary>
		protected double CalcBarRatio(double val)
		{
			return val == 0 ? 1 : val * BarRatio / 100;
		}

		/// <summary>
		/// Draws a separator bar trimmed to the light range: a bar wholly outside the range is
		/// skipped, and a partial overlap is cut by whole modules on each side.
		/// </summary>
		protected void DrawCompositeSeperatorBar(IDrawingDevice dc, double x1, double y1, double x2, double y2,
			int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset)
		{
			int leftEraseCount;
			int rightEraseCount;
			if (IsForceLight(moduleCount, moduleIndex, module, leftOffset, rightOffset, out leftEraseCount,
				out rightEraseCount))
			{
				return;
			}
			if (leftEraseCount != 0)
			{
				x1 += InnerModuleSize * leftEraseCount;
			}
			if (rightEraseCount != 0)
			{
				x2 -= InnerModuleSize * rightEraseCount;
			}
			DrawBar(dc, x1, y1, x2, y2);
		}

		/// <summary>
		/// Takes corner coordinates and orders x so the width is positive. BarAdjustX/Y then widen
		/// or narrow the bar, with a floor of one pixel. Nothing is drawn when DpiX is -1.
		/// </summary>
		protected void DrawBar(IDrawingDevice dc, double x1, double y1, double x2, double y2)
		{
			if (x2 < x1)
			{
				double d = x1;
				x1 = x2;
				x2 = d;
			}
			x2 -= x1;
			y2 -= y1;
			if (DpiX != -1)
			{
				if (BarAdjustX != 0)
				{
					x2 += BarAdjustX;
					if (x2 < 1)
					{
						x2 = 1;
					}
				}
				if (BarAdjustY != 0)
				{
					y2 += BarAdjustY;
					if (y2 < 1)
					{
						y2 = 1;
					}
				}
				FillRectangle(dc, new RectangleF((float) x1, (float) y1, (float) x2, (float) y2));
				return;
			}
		}

		protected void FillPolygon(IDrawingDevice dc, PointF[] bounds)
		{
			PointF[] polygon = new PointF[bounds.Length];
			for (int i = 0; i < bounds.Length; i++)
			{
				var p = bounds[i];
				polygon[i] = new PointF(p.X + _offset.X, p.Y + _offset.Y);
			}

			dc.FillPolygon(polygon);
		}

		protected void DrawEllipse(IDrawingDevice dc, PointF center, float rx, float ry, float width)
		{
			dc.DrawEllipse(new PointF(center.X + _offset.X, center.Y + _offset.Y), rx, ry, width);
		}

		/// <summary>
		/// The range runs from leftOffset to moduleCount-rightOffset-1. With 10 modules and offsets
		/// 2 and 1 it is 2..8, so a 3-module element at index 1 (1..3) returns false with
		/// leftEraseCount 1, and one at index 9 returns true.
		/// </summary>
		protected static bool IsForceLight(int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset,
			out int leftEraseCount,
			out int rightEraseCount)
		{
			leftEraseCount = rightEraseCount = 0;
			int lightRangeStart = leftOffset;
			int lightRangeEnd = moduleCount - rightOffset - 1;
			int moduleStart = moduleIndex;
			int moduleEnd = moduleIndex + module - 1;
			if (moduleEnd < lightRangeStart || moduleStart > lightRangeEnd)
			{
				return true;
			}
			if (moduleStart < lightRangeStart && moduleEnd >= lightRangeStart)
			{
				leftEraseCount = lightRangeStart - moduleStart;
			}
			if (moduleStart <= lightRangeEnd && moduleEnd > lightRangeEnd)
			{
				rightEraseCount = moduleEnd - lightRangeEnd;
			}
			return false;
		}

		private void FillRectangle(IDrawingDevice dc, RectangleF bounds)
		{
			RectangleF targetBounds = new RectangleF(bounds.X + _offset.X, bounds.Y + _offset.Y, bounds.Width,
				bounds.Height);
			dc.FillRectangle(targetBounds);
		}
	}
}
