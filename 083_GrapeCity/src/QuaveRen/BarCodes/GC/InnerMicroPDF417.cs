/*
 * Wraps InnerMicroPDF417Core: OnConvertCode copies the segment and option settings and the
 * processed value into the core, then runs CodeConv. The core's element count, SymbolRow and
 * DrawBar matrix then drive sizing and rendering. The width is the element count plus one module
 * on each side. The height is two y-modules per symbol row plus four more. The Encoding override
 * keeps the core's encoding in step with the base.
 */
using System;
using System.Text;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	internal class InnerMicroPDF417 : InnerBarCodeBase
	{
		InnerMicroPDF417Core _microPDF417Encoder;
		double m_RowHeight;

		public string OptionInformation = string.Empty;
		public Options.MicroPDF417SymbolVersion SymbolVersion;
		public Options.MicroPDF417SymbolCompactionMode CompactionMode;
		public int SegmentIndex;
		public int SegmentCount;
		public int FileID;
		public InnerMicroPDF417Core.Linkage LinkageStatus;

		public InnerMicroPDF417()
		{
			// The constructor copies the current Encoding so the core matches it before any setter
			// runs.
			this._microPDF417Encoder = new InnerMicroPDF417Core();
			this._microPDF417Encoder.Encoding = this.Encoding;
		}

		double GetElementCount()
		{
			double cnt = this._microPDF417Encoder.GetElementCount();
			// Two extra modules allow one module of margin on each side, matching withEscClr in
			// OnCalculateSize and the one-module start in OnRender.
			cnt += 2;
			return cnt;
		}

		protected override void CalculateAutoModuleSize()
		{
			double withEscClr = GetElementCount();

			this.InnerModuleSize = 191.0;

			if (DpiX != -1)
				ConvertModuleSize();

			double temp;
			double clipWidth = ClipSize.Width;

			// A negative clip width is clamped to 0, so the result falls back to InnerModuleSize
			// below.
			if (clipWidth < 0.0)
				clipWidth = 0.0;

			// This equals clipWidth / withEscClr. For example, 2000 over 18 elements gives about
			// 111.1, and the next check raises it to InnerModuleSize if it is smaller.
			if (ClipSize.Width != -1f)
				temp = clipWidth * 10.0 / withEscClr / 10.0;
			else
				temp = InnerModuleSize;

			if (temp < InnerModuleSize)
				temp = InnerModuleSize;
			this.InnerModuleSize = temp;
		}

		protected override SizeF OnCalculateSize()
		{
			double withCell, withEscClr;
			double cnt = GetElementCount();

			this.m_DataWidth = (cnt - 2) * InnerModuleSize;
			withEscClr = this.m_DataWidth + this.InnerModuleSize * 2.0;
			this.m_yModule = InnerModuleSize;

			if (DpiX != -1)
				m_yModule = this.m_yModule * DpiY / DpiX;

			if (m_yModule < 1)
				m_yModule = 1;

			m_RowHeight = CalcBarRatio(m_yModule * 2);
			// For example, 10 rows with m_yModule 3 give 60 + 12 = 72. The extra four y-modules
			// are split above and below the rows.
			withCell = _microPDF417Encoder.SymbolRow * m_yModule * 2 + 4 * m_yModule;
			return new SizeF((float)(int)withEscClr, (float)(int)(withCell));
		}

		protected override void OnRender(IDrawingDevice dc)
		{
			double m_yModuleAdj;
			bool cel;

			double cutPoint = 0.0;
			// Drawing starts two y-modules down, the top space counted in OnCalculateSize.
			double yp = m_yModule * 2;
			bool[,] ary;

			ary = _microPDF417Encoder.DrawBar();

			m_yModuleAdj = CalcBarRatio(InnerModuleSize);

			for (int i = 0; i < _microPDF417Encoder.SymbolRow; i++)
			{
				double xp;
				// Each row starts one module in, leaving the left margin.
				xp = cutPoint + CalcBarRatio(InnerModuleSize) * 1;
				int cnt = _microPDF417Encoder.GetElementCount();
				for (int j = 0; j < cnt; j++)
				{
					cel = ary[i, j];
					if (cel == true)
						DrawBar(dc, xp, yp, xp + m_yModuleAdj, yp + m_RowHeight);
					xp = xp + CalcBarRatio(InnerModuleSize);
				}
				yp = yp + CalcBarRatio(m_RowHeight);
			}
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();

			_microPDF417Encoder.SegmentCount = SegmentCount;
			_microPDF417Encoder.SegmentIndex = SegmentIndex;
			_microPDF417Encoder.FileID = FileID;
			_microPDF417Encoder.OptionInformation = OptionInformation;
			_microPDF417Encoder.LinkageStatus = InnerMicroPDF417Core.Linkage.None;
			_microPDF417Encoder.SymbolVersion = SymbolVersion;
			_microPDF417Encoder.CompactionMode = CompactionMode;
			_microPDF417Encoder.Encoding = Encoding;

			// Line breaks are normalised by OnProcessValue before the core sees the value.
			_microPDF417Encoder.Value = OnProcessValue(Value);
			_microPDF417Encoder.CodeConv();
		}

		protected override string OnProcessValue(string value)
		{
			if (!string.IsNullOrEmpty(value))
				return value.Replace("\r", "").Replace('\n', '\u2000');
			return value;
		}

		public override bool HasFnc1Support => true;
		public override Encoding Encoding
		{
			get { return base.Encoding; }
			set
			{
				base.Encoding = value;
				// The core is updated too, so the encoder never uses a stale encoding.
				_microPDF417Encoder.Encoding = base.Encoding;
			}
		}
	}
}
