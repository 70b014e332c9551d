/*
 * Shows the sign of a time span as non-editable literal text: the positive or negative pattern,
 * picked by the owning editor's sign state. By default the positive pattern is empty and the
 * negative one is the current culture's negative sign. The pattern setters reject null and skip
 * unchanged values. When attached, they run inside the segment action executor, so the default
 * selection is reset after the text changes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Win.Text;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
	internal class TimeSpanSignField : TimeSpanField
	{
		private SignLiteralSegment _segment;

		public TimeSpanSignField()
			: this(string.Empty, Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign)
		{
		}

		public TimeSpanSignField(string positivePattern, string negativePattern)
		{
			if (positivePattern == null)
				throw new ArgumentNullException("positivePattern");
			if (negativePattern == null)
				throw new ArgumentNullException("negativePattern");

			// The initial state comes from SignState, which is Positive unless an owner is already
			// attached. OnOwnerAttach copies the owner's state later.
			_segment = new SignLiteralSegment(positivePattern, negativePattern, SignState);
		}

		internal TimeSpanEditor Owner
		{
			get
			{
				return base.Owner as TimeSpanEditor;
			}
			set
			{
				base.Owner = value;
			}
		}

		internal override ISegment Segment
		{
			get { return _segment; }
		}

		public string NegativePattern
		{
			get
			{
				return _segment.NegativePattern;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (value != NegativePattern)
				{
					if (SegmentsActionExecutor != null)
					{
						SegmentsActionExecutor.ExecuteAction(
							delegate(ISegments segments, OperationContext operationContext)
							{
								_segment.NegativePattern = value;
								((Segments)segments).ResetDefaultSelection();
							}, false, true, false);
					}
					else
					{
						_segment.NegativePattern = value;
					}
				}
			}
		}

		public string PositivePattern
		{
			get
			{
				return _segment.PositivePattern;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (value != PositivePattern)
				{
					if (SegmentsActionExecutor != null)
					{
						SegmentsActionExecutor.ExecuteAction(
							delegate(ISegments segments, OperationContext operationContext)
							{
								_segment.PositivePattern = value;
								((Segments)segments).ResetDefaultSelection();
							}, false, true, false);
					}
					else
					{
						_segment.PositivePattern = value;
					}
				}
			}
		}

		[Browsable(false)]
		public SignState SignState
		{
			get
			{
				// Reads the owner's sign state live, not the segment's copy.
				if (Owner != null)
					return Owner.SignState;
				return SignState.Positive;
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return false;
			}
		}

		protected override void OnOwnerAttach()
		{
			base.OnOwnerAttach();

			// Copies the owner's sign into the segment so the right pattern shows from the start.
			if (Owner != null)
			{
				// Initialize the sign state at the time of attach.
				_segment.SignState = Owner.SignState;
			}
		}
	}
}
