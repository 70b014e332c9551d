/*
 * Defines the paint-brush artistic effect on the threshold-and-transparency base. Its threshold is
 * brushSize, with a default of 2 and a maximum of 10. Watercolor sponge inherits it unchanged
 * apart from type and element name.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal class PictureEffectPaintBrush : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.PaintBrush; }
		}

		private protected override string EffectName => "artisticPaintBrush";

		private protected override string ThresholdName => "brushSize";

		private protected override int ThresholdDefaultValue => 2;

		private protected override int ThresholdMaxValue => 10;

		public int BrushSize
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is BrushSize, named "Brush Size", and any other index goes to the base
		/// class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Brush Size";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return BrushSize;
			}

			return base.GetParameterValue(index);
		}
	}
}
