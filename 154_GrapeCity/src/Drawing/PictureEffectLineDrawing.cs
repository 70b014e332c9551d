/*
 * Defines the line-drawing artistic effect on the threshold-and-transparency base. Its threshold
 * is pencilSize, with a default of 4, a maximum of 100 and a transparency default of 0.25. Pencil
 * grayscale inherits this class and changes only the default size.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
	internal class PictureEffectLineDrawing : PictureEffectThresholdTransparencyBase
	{
		internal override PictureEffectType Type
		{
			get { return PictureEffectType.LineDrawing; }
		}

		private protected override string EffectName => "artisticLineDrawing";

		private protected override string ThresholdName => "pencilSize";

		private protected override int ThresholdDefaultValue => 4;

		private protected override int ThresholdMaxValue => 100;

		private protected override double TransparencyDefaultValue => 0.25d;

		public int PencilSize
		{
			get { return _threshold; }
			set { _threshold = value; }
		}

		/// <summary>
		/// Two slots: slot 1 is PencilSize, named "Pencil Size", and any other index goes to the
		/// base class.
		/// </summary>
		public override int Length => 2;

		internal override string GetParameterName(int index)
		{
			switch (index)
			{
				case 1:
					return "Pencil Size";
			}

			return base.GetParameterName(index);
		}

		internal override object GetParameterValue(int index)
		{
			switch (index)
			{
				case 1:
					return PencilSize;
			}

			return base.GetParameterValue(index);
		}
	}
}
