/*
 * Fixed, non-editable text placed between time-span input fields. It is kept in a literal segment,
 * and null or empty text is rejected both in the constructor and in the setter.
 */
using System;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
	internal class TimeSpanLiteralField : TimeSpanField
	{
		private LiteralSegment _segment;

		public TimeSpanLiteralField()
			: this(" ")
		{
		}

		public TimeSpanLiteralField(string literalText)
		{
			if (string.IsNullOrEmpty(literalText)) throw new ArgumentNullException("literalText");

			_segment = new LiteralSegment(literalText);
		}

		internal override ISegment Segment
		{
			get
			{
				return _segment;
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return false;
			}
		}

		public string LiteralText
		{
			get
			{
				return _segment.LiteralText;
			}
			set
			{
				if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");

				if (LiteralText != value)
				{
					// When attached, the text change and the reset to the default selection happen
					// as one executor action; a detached field only updates the segment.
					if (SegmentsActionExecutor != null)
					{
						SegmentsActionExecutor.ExecuteAction(
							delegate(ISegments segments, OperationContext context)
							{
								_segment.LiteralText = value;
								((Segments)segments).ResetDefaultSelection();
							}, false, true, false);
					}
					else
					{
						_segment.LiteralText = value;
					}
				}
			}
		}
	}
}
