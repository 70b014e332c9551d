/*
 * Axis whose labels are whole-number slots: each integer from ScaleMin up to ScaleMax gets one
 * label, placed half a unit in and as wide as the scale factor. Label text comes from layout text,
 * then the LabelProvider, then the 1-based slot number, each formatted with the given provider.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using System;

	internal sealed class FormattedAxis : AxisBase2
	{
		private readonly IFormatProvider formatProvider;
		private IValueProvider labelProvider;
		private float cachedPadding = float.NaN;

		public FormattedAxis(StyledElement style, Core.Objects.AxisDirection direction, IFormatProvider provider) : base(style, direction)
		{
			formatProvider = provider;
		}

		public IValueProvider LabelProvider
		{
			get
			{
				return labelProvider;
			}
			set
			{
				labelProvider = value;
			}
		}

		public override void GetLabelRange(out int first, out int count)
		{
			// ScaleMin 0.5 and ScaleMax 5.7 give first 0 and count 5.
			first = (int)ScaleMin;
			count = (int)ScaleMax - first;
		}

		public override float LabelPadding
		{
			get
			{
				// NaN marks the cache stale; ComputeScale resets it so the next read picks up the
				// new scaleFactor.
				if (float.IsNaN(cachedPadding))
					cachedPadding = (float)scaleFactor;
				return cachedPadding;
			}
		}

		protected override void ComputeScale()
		{
			base.ComputeScale();
			cachedPadding = float.NaN;
		}

		public override void GetLabelSize(int index, out float start, out float end)
		{
			int first, count;
			GetLabelRange(out first, out count);
			if (first <= index && index - first < count)
			{
				start = ValueToPosition(index);
				end = start + LabelPadding;
			}
			else
			{
				start = end = 0;
			}
		}

		protected override float GetLabelPosition(double value)
		{
			return ValueToPosition(value + 0.5);
		}

		protected override string FormatLabel(int index, double value)
		{
			var r = string.Empty;
			// The loop runs at most once, and yields an empty label when value is within half a
			// major-tick offset of ScaleMax.
			for (; ScaleMax - value > 0.5 * majorTicks.Offset; value += 1)
			{
				var label = layoutInfo[index];
				if ((label.Length == 0) && (labelProvider != null))
				{
					object obj = labelProvider.GetValue((int)value);
					if (obj != null)
						label = string.Format(formatProvider, labelFormat, obj);
				}
				if (label.Length == 0)
					label = string.Format(formatProvider, labelFormat, value + 1);
				if (label == StringTable.GetString(50376))
					return string.Empty;
				r = label;
				break;
			}
			return r;
		}
	}
}
