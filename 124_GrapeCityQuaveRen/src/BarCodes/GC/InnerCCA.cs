/*
 * Draws a multi-row symbol whose encoding and bar pattern come from InnerCCACore. The value has CR
 * removed and LF turned into U+2000, which the base packs as byte 240, and conversion passes that
 * processed text to the core. Only fixed module sizes work, since automatic sizing throws.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	internal class InnerCCA : InnerBarCodeBase
	{
		private readonly InnerCCACore _innerCCABar;

		public InnerCCA(int column)
		{
			_innerCCABar = new InnerCCACore();
			_innerCCABar.Column = column;
			_innerCCABar.Encoding = base.Encoding;
		}

		/// <summary>
		/// Keeps the core's encoding in step with this one.
		/// </summary>
		public override Encoding Encoding
		{
			get => base.Encoding;
			set
			{
				base.Encoding = value;
				_innerCCABar.Encoding = base.Encoding;
			}
		}

		public override bool HasFnc1Support => true;

		protected override string OnProcessValue(string value)
		{
			return !string.IsNullOrEmpty(value) ? value.Replace("\r", "").Replace('\n', '\u2000') : value;
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			_innerCCABar.CCA_Value = Data;
			_innerCCABar.CodeConv();
		}

		protected override void CalculateAutoModuleSize()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Height is two modules per row, with the module scaled by DpiY/DpiX and floored at 1:
		/// module 2 at 96/192 dpi with 5 rows gives 40. Width is returned as -1.
		/// </summary>
		protected override SizeF OnCalculateSize()
		{
			int n = _innerCCABar.Row * 2;
			m_yModule = InnerModuleSize;
			if (DpiX != -1)
			{
				m_yModule = m_yModule * DpiY / DpiX;
			}
			if (m_yModule < 1)
			{
				m_yModule = 1;
			}
			double barHeight = m_yModule * n;
			if (MinHeight == -1)
			{
				MinHeight = barHeight;
			}
			if (MinHeight < barHeight)
			{
				MinHeight = barHeight;
			}
			return new SizeF(-1, (int)MinHeight);
		}

		/// <summary>
		/// Each row is drawn two modules tall and starts one module in, with one bar for each dark
		/// cell of the grid returned by DrawBar.
		/// </summary>
		protected override void OnRender(IDrawingDevice dc)
		{
			double ScaleX = 0;
			double ScaleY = 0;
			double Y2_line = CalcBarRatio(InnerModuleSize * 2);
			bool[,] bWalk = _innerCCABar.DrawBar();

			for (int j = 0; j < _innerCCABar.Row; j++)
			{
				double X = ScaleX + CalcBarRatio(InnerModuleSize);
				int MaxIndex = _innerCCABar.GetElementCount();
				for (int i = 0; i < MaxIndex; i++)
				{
					if (bWalk[j, i])
					{
						DrawBar(dc, X, ScaleY, X + CalcBarRatio(InnerModuleSize), ScaleY + Y2_line);
					}
					X = X + CalcBarRatio(InnerModuleSize);
				}
				ScaleY = ScaleY + Y2_line;
			}
		}
	}
}
