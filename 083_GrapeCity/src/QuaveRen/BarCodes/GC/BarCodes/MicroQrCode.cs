/*
 * Encodes Value into a square module matrix with the zxing Micro QR writer, then sizes and draws
 * that matrix. OnConvertCode fills the shared matrix field from the version, error level,
 * character set and mask hints. CalculateAutoModuleSize, OnCalculateSize and OnRender all read
 * that field, so OnConvertCode must run first. OnRender draws each dark cell as InnerModuleSize
 * wide and m_yModule high.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.google.zxing;
using com.google.zxing.microqrcode;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC.BarCodes
{
	internal class MicroQrCode : InnerBarCodeBase
	{
		private const double MinModuleSize = 250;
		private zxing.microqrcode.common.ByteMatrix matrix;

		/// <summary>
		/// エラー訂正レベルです
		/// </summary>
		public Options.MicroQRCodeErrorLevel ErrorLevel = Options.MicroQRCodeErrorLevel.L;

		public Options.MicroQRCodeMask Mask = Options.MicroQRCodeMask.Auto;
		public Options.MicroQRVersion Version = Options.MicroQRVersion.Auto;

		public int EncodingCodePage;

		protected override void CalculateAutoModuleSize()
		{
			// The row count also serves as the column count, as in OnRender.
			double barSymCount = matrix.Array.Length;

			// The module width is never allowed below MinModuleSize.
			InnerModuleSize = Math.Max(InnerModuleSize, MinModuleSize);

			if (DpiX != -1)
				ConvertModuleSize();

			// With a clip width set, the module widens so the symbol fills it. For example, a
			// width of 4000 and 13 rows give about 307.7, which is used only if it is larger.
			if (ClipSize.Width > 0f)
				InnerModuleSize = Math.Max(ClipSize.Width / barSymCount, InnerModuleSize);
		}

		protected override System.Drawing.SizeF OnCalculateSize()
		{
			double barSymCount = matrix.Array.Length;

			this.m_yModule = this.InnerModuleSize;

			if (DpiX != -1)
				// Xに合わせて小数点に合わせます
				m_yModule = this.m_yModule * DpiY / DpiX;

			// x方向のサイズが 1 点より小さい時は 1 点とする
			// そうしないと矩形が表示されない
			if (m_yModule < 1)
				m_yModule = 1;

			m_DataWidth = barSymCount * InnerModuleSize;

			// Both sides are truncated to whole units before becoming floats.
			var size = new System.Drawing.SizeF((float)(int)m_DataWidth, (float)(int)(barSymCount * m_yModule));

			return size;
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			MicroQrCode instance = this;
			MicroQRCodeWriter qrCodeWriter = new MicroQRCodeWriter();
			string contents = this.Value;
			Hashtable hints = new Hashtable();
			hints.Add(EncodeHintType.MICROQRCODE_VERSION, Version);
			hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorLevel);
			// An unknown code page makes GetEncoding throw before any encoding happens.
			hints.Add(EncodeHintType.CHARACTER_SET, System.Text.Encoding.GetEncoding(EncodingCodePage).WebName);
			hints.Add(EncodeHintType.MASK, Mask);
			instance.matrix = qrCodeWriter.encode(contents, hints);
		}

		protected override void OnRender(IDrawingDevice dc)
		{
			int rows = matrix.Array.Length;
			double yp = 0;

			for (int row = 0; row < rows; ++row)
			{
				double xp = 0;

				for (int col = 0; col < rows; ++col, xp += InnerModuleSize)
				{
					// A cell value of 1 marks a dark module.
					if (matrix.Array[row][col] == 1)
						DrawBar(dc, xp, yp, xp + InnerModuleSize, yp + m_yModule);
				}

				yp += m_yModule;
			}
		}
	}
}
