/*
 * Lays out an axis whose integer values name categories, each occupying one unit that starts at
 * its value. GetOffsets turns the truncated Minimum and Maximum into a first index and a count.
 * GetLabelBounds uses those offsets to give each label a span of one unit, whose pixel width
 * ExtraExtent caches. FormatLabel picks each label's text from RangeInfo, then from LabelSource,
 * then from the 1-based index.
 */
using System;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class AxisLabelLayout : AxisBase2
	{
		public AxisLabelLayout(IAxis axis, AxisDirection direction, IFormatProvider formatProvider)
			: base(axis, direction)
		{
			this.formatProvider = formatProvider;
		}

		#region fields and their accessors

		/// <summary>
		/// NaN marks the unit width as not yet computed; ExtraExtent fills it from PixelsPerUnit on
		/// first read.
		/// </summary>
		private float extraExtent = float.NaN;

		private readonly IFormatProvider formatProvider;

		private IValueProvider labelSource;

		public IValueProvider LabelSource
		{
			get { return this.labelSource; }
			set { this.labelSource = value; }
		}

		#endregion

		/// <summary>
		/// Values are truncated to int, so Minimum 0 and Maximum 5.7 give first 0 and count 5.
		/// </summary>
		public override void GetOffsets(out int first, out int count)
		{
			first = (int)this.Minimum;
			count = (int) this.Maximum - first;
		}

		public override float ExtraExtent
		{
			get
			{
				if (float.IsNaN(this.extraExtent))
				{
					this.extraExtent = (float) this.PixelsPerUnit;
				}
				return this.extraExtent;
			}
		}

		protected override void UpdateScale()
		{
			base.UpdateScale();
			// Clearing the cache makes the next ExtraExtent read recompute the width from the
			// updated scale.
			this.extraExtent = float.NaN;
		}

		public override void GetLabelBounds(int index, out float start, out float end)
		{
			int num, num2;
			GetOffsets(out num, out num2);
			// Only indexes in [first, first + count) get a span; any other index gets zero-width
			// bounds at 0.
			if (num <= index && index - num < num2)
			{
				start = ValueToPosition((double)index);
				end = start + ExtraExtent;
			}
			else
			{
				start = (end = 0f);
			}
		}

		protected override float GetLabelPosition(double value)
		{
			// Labels sit in the middle of their unit, so value 3 is placed at position 3.5.
			return ValueToPosition(value + 0.5);
		}

		protected override string FormatLabel(int index, double value)
		{
			string text = string.Empty;
			// A label closer than half a major interval to Maximum stays empty; with Maximum 5 and
			// interval 1, value 4.6 is skipped.
			if (this.Maximum - value > 0.5 * this.MajorTickSettings.Interval)
			{
				text = this.RangeInfo[index];
				if (text.Length == 0 && this.labelSource != null)
				{
					object obj = this.labelSource.GetValue((int)value);
					if (obj != null)
					{
						text = string.Format(this.formatProvider, this.DefaultLabelPattern, new object[]
						{
							obj
						});
					}
				}
				if (text.Length == 0)
				{
					// The last fallback numbers labels from 1, so value 0 is formatted as 1.
					text = string.Format(this.formatProvider, this.DefaultLabelPattern, new object[]
					{
						value + 1.0
					});
				}
			}
			// Text that is exactly "0" is returned as empty.
			if (!(text == "0"))
			{
				return text;
			}
			return string.Empty;
		}
	}
}
