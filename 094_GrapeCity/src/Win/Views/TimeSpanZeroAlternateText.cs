/*
 * Alternate text for a TimeSpanEditor whose fetched value equals TimeSpan.Zero. A NullFiller
 * parsed from the text renders DisplayText; otherwise base text is used. Typed text equal to the
 * shown text, or to either sign's rendering, sets the value to zero with the matching sign.
 */
using System;

namespace GrapeCity.Win.Views
{
	using CellType = GrapeCity.Win.Spread.InputMan.CellType;

	internal class TimeSpanZeroAlternateText : AlternateText
	{
		private NullFiller _nullFiller;
		public TimeSpanZeroAlternateText(TimeSpanEditor owner)
			: base(owner)
		{ }

		internal TimeSpanEditor Owner { get { return base.Owner as TimeSpanEditor; } }
		public override string DisplayText
		{
			get
			{
				if (_nullFiller != null)
					return _nullFiller.GetFillingText(this.Owner, this.Owner.SignState, this.Owner.Fields);
				return base.DisplayText;
			}
		}

		public sealed override bool CheckCondition()
		{
			if (string.IsNullOrEmpty(this.Text))
				return false;
			// A null fetched value never satisfies the condition.
			TimeSpan? ret = Owner.FetchValue();
			return ret.HasValue && ret.Value == TimeSpan.Zero;
		}

		public sealed override bool TrySetText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			if (_nullFiller == null)
			{
				if (text == this.DisplayText)
				{
					this.Owner.AssignValue(TimeSpan.Zero);
					return true;
				}
			}
			else
			{
				// Unlike the number version, both sign renderings are always tried; positive is
				// tested first, so it wins when both are equal.
				if (text == _nullFiller.GetFillingText(this.Owner, CellType.SignState.Positive, this.Owner.Fields))
				{
					this.Owner.AssignValue(TimeSpan.Zero);
					this.Owner.Segments.AssignSignState(CellType.SignState.Positive);
					return true;
				}
				else if (text == _nullFiller.GetFillingText(this.Owner, CellType.SignState.Negative, this.Owner.Fields))
				{
					this.Owner.AssignValue(TimeSpan.Zero);
					this.Owner.Segments.AssignSignState(CellType.SignState.Negative);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the filler whenever Text changes; a format with two brace sections throws
		/// FormatException from CreateNullFiller.
		/// </summary>
		protected override void ProcessTextChanged(string text)
		{
			if (string.IsNullOrEmpty(text))
				_nullFiller = null;
			else
				_nullFiller = NullFiller.CreateNullFiller(text);
			base.ProcessTextChanged(text);
		}
	}
}
