/*
 * Holds the segments of a date field and pushes two field-wide flags, fixed length and
 * right-to-left entry, down to the integer and key-enum child segments, both when the flags change
 * and when a segment is synchronized. In right-to-left mode it moves the caret after clearing and
 * after inserting text. Every insert or replace ends by raising ValidateValue so a handler can
 * change the returned result. Both flags are included in snapshots so Revert restores them.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType;
namespace GrapeCity.Win.Text
{
	internal class DateSegments : Segments
	{
		/// <summary>
		/// Defaults to true, so segments synchronized before any assignment get fixed length.
		/// </summary>
		private bool _fixLength = true;
		private bool _rightToLeft;
        public DateSegments()
        {
        }
        /// <summary>
        /// Only IntegerSegmentEx and KeyEnumSegment children receive the flag; other segment types
        /// keep their own setting. Assigning the current value does nothing, including skipping the
        /// selection normalization.
        /// </summary>
        public bool FixLength
        {
            get
            {
                return this._fixLength;
            }
            set
            {
                if (this._fixLength != value)
                {
                    this._fixLength = value;
                    foreach (ISegment segment in this.Children)
                    {
                        IntegerSegmentEx integerSegmentEx = segment as IntegerSegmentEx;
                        if (integerSegmentEx != null)
                        {
                            integerSegmentEx.FixLength = value;
                        }
                        else
                        {
                            KeyEnumSegment keyEnumSegment = segment as KeyEnumSegment;
                            if (keyEnumSegment != null)
                            {
                                keyEnumSegment.FixLength = value;
                            }
                        }
                    }
                    this.NormalizeSelection();
                }
            }
        }
		/// <summary>
		/// Unlike FixLength, this reaches any IntegerSegment, not only IntegerSegmentEx, and does
		/// not normalize the selection afterwards.
		/// </summary>
		public bool RightToLeft
		{
            get
            {
                return this._rightToLeft;
            }
			set
			{
                if (this._rightToLeft != value)
                {
                    this._rightToLeft = value;
                    foreach (ISegment segment in this.Children)
                    {
                        IntegerSegment integerSegment = segment as IntegerSegment;
                        if (integerSegment != null)
                        {
                            integerSegment.RightToLeft = value;
                        }
                        else
                        {
                            KeyEnumSegment keyEnumSegment = segment as KeyEnumSegment;
                            if (keyEnumSegment != null)
                            {
                                keyEnumSegment.RightToLeft = value;
                            }
                        }
                    }
                }
			}
		}
		/// <summary>
		/// After clearing, right-to-left non-simple mode puts the caret at the end of the first
		/// segment matching the default selector; if none matches, the caret stays where the base
		/// clear left it.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
            if (this.RightToLeft && !this.IsSimpleMode)
            {
                int index = this.Children.FindIndex(0, Segments.DefaultSelectorPredicate);
                if (index != -1)
                {
                    CharPosition p = new CharPosition(index, this.Children[index].Length);
                    this.Select(p, p);
                }
            }
		}
        /// <summary>
        /// In right-to-left mode the caret is kept no further left than the start of the entered
        /// digits: with a segment text length of 4 and a current length of 1, an offset of 2
        /// becomes 3. The validation result is OR-ed in even when the base insert failed.
        /// </summary>
        protected override OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace, bool includePrompt)
		{
			OperationResult operationResult = base.InsertOrReplaceTextCore(ref text, isReplace, includePrompt);
			if (this.RightToLeft)
			{
				if (this.SelectionEnd.SegmentIndex != -1)
				{
                    ISegment oS = this.Children[this.SelectionEnd.SegmentIndex];
					int offset = Math.Max(this.SelectionEnd.Offset, oS.Text.Length - oS.CurrentLength);
					CharPosition p = new CharPosition(this.SelectionEnd.SegmentIndex, offset);
					this.Select(p, p);
				}
			}
            operationResult |= this.ValidateAndUpdate();
			return operationResult;
		}
        /// <summary>
        /// Applies the same per-type flags as the property setters, so a segment passed here
        /// matches the current FixLength and RightToLeft.
        /// </summary>
        protected override void SynchronizeSegmentProperties(ISegment segment)
        {
            base.SynchronizeSegmentProperties(segment);
            IntegerSegment integerSegment = segment as IntegerSegment;
            if (integerSegment != null)
            {
                integerSegment.RightToLeft = this.RightToLeft;
                IntegerSegmentEx integerSegmentEx = integerSegment as IntegerSegmentEx;
                if (integerSegmentEx != null)
                {
                    integerSegmentEx.FixLength = this.FixLength;
                }
            }
            else
            {
                KeyEnumSegment keyEnumSegment = segment as KeyEnumSegment;
                if (keyEnumSegment != null)
                {
                    keyEnumSegment.RightToLeft = this.RightToLeft;
                    keyEnumSegment.FixLength = this.FixLength;
                }
            }
        }
        public override object Snap()
        {
            return new DateSegmentsSnapPackage(this);
        }
        /// <summary>
        /// The flags are written to the fields directly, bypassing the setters, so children are not
        /// updated and the selection is not normalized here.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            DateSegmentsSnapPackage dsSnapPackage = snapPackage as DateSegmentsSnapPackage;
            if (dsSnapPackage != null)
            {
                this._fixLength = dsSnapPackage._fixLength;
                this._rightToLeft = dsSnapPackage._rightToLeft;
            }
        }
        public event EventHandler<BuildInValidateValueEventArgs> ValidateValue;
        protected virtual void OnValidateValue(BuildInValidateValueEventArgs e)
        {
            if (this.ValidateValue != null)
            {
                this.ValidateValue(this, e);
            }
        }
        /// <summary>
        /// The result starts as Success; a ValidateValue handler can replace it, and with no
        /// handler the call always succeeds.
        /// </summary>
        internal OperationResult ValidateAndUpdate()
        {
            BuildInValidateValueEventArgs ervArgs = new BuildInValidateValueEventArgs();
            ervArgs.ValidateResult = OperationResult.Success;
            this.OnValidateValue(ervArgs);
            return ervArgs.ValidateResult;
        }

        protected internal class DateSegmentsSnapPackage : Segments.SegmentsSnapPackage
        {
            public bool _fixLength;
            public bool _rightToLeft;
            public DateSegmentsSnapPackage(DateSegments segments)
                : base(segments)
            {
                this._fixLength = segments._fixLength;
                this._rightToLeft = segments._rightToLeft;
            }
        }
	}
}
