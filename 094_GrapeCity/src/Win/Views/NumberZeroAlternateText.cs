/*
 * Alternate text for a NumberEditor whose value is exactly zero. When the text parses to a
 * NumberNullFiller, DisplayText comes from it; otherwise base text is used. Typed text equal to
 * the shown text, or to a filler rendering, sets the value to zero.
 */
namespace GrapeCity.Win.Views
{
	using CellType = GrapeCity.Win.Spread.InputMan.CellType;

	internal class NumberZeroAlternateText : AlternateText
	{
		private NumberNullFiller _nullFiller;
		public NumberZeroAlternateText(NumberEditor owner)
			: base(owner)
		{ }

		internal NumberEditor Owner { get { return base.Owner as NumberEditor; } }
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
			// A null value never counts as zero.
			if (this.Owner.Value.HasValue)
				return this.Owner.Value.Value == 0;
			return false;
		}

		public sealed override bool TrySetText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			// Without a filler, text must match DisplayText exactly.
			if (_nullFiller == null)
			{
				if (text == this.DisplayText)
				{
					this.Owner.Segments.SetValue(0, false);
					return true;
				}
			}
			else
			{
				// The positive rendering is tried unless ValueSign forbids positive, and the
				// negative one unless it forbids negative; if both renderings are equal, positive
				// wins because it is tested first.
				if (this.Owner.ValueSign != CellType.ValueSignControl.Negative && text == _nullFiller.GetFillingText(this.Owner,CellType.SignState.Positive,this.Owner.Fields))
				{
					this.Owner.Segments.SetValue(0, false);
					this.Owner.Segments.AssignSignState(CellType.SignState.Positive);
					return true;
				}
				else if (this.Owner.ValueSign != CellType.ValueSignControl.Positive && text == _nullFiller.GetFillingText(this.Owner, CellType.SignState.Negative, this.Owner.Fields))
				{
					this.Owner.Segments.SetValue(0, false);
					this.Owner.Segments.AssignSignState(CellType.SignState.Negative);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the filler on every change so DisplayText and TrySetText follow Text; malformed
		/// text throws before base processing.
		/// </summary>
		protected override void ProcessTextChanged(string text)
		{
			if (string.IsNullOrEmpty(text))
				_nullFiller = null;
			else
				_nullFiller = NumberNullFiller.CreateNumberNullFiller(text);
			base.ProcessTextChanged(text);
		}
	}
}
