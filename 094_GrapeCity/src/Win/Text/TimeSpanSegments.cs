using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// The segments of a time span editor. The fields hold magnitudes only; the sign is the
    /// segments' SignState, shown by the sign literal segments (the sign fields) and limited by
    /// ValueSign: a negative-only or positive-only editor keeps its sign whatever is asked.
    /// </summary>
    internal class TimeSpanSegments : Segments
    {
        private SignState _signState = SignState.Positive;
        private ValueSignControl _valueSign = ValueSignControl.NoControl;

        public TimeSpanSegments()
        {
        }

        /// <summary>The current sign; pushed to every sign segment so they show the matching pattern.</summary>
        public SignState SignState
        {
            get { return this._signState; }
            private set
            {
                if (value != this._signState)
                {
                    this._signState = value;
                    this.PushSignState();
                }
            }
        }

        /// <summary>
        /// Which signs the value may take. The editor resets a value of the other sign before it
        /// changes this, so only the restriction is stored here.
        /// </summary>
        public ValueSignControl ValueSign
        {
            get { return this._valueSign; }
            set { this._valueSign = value; }
        }

        /// <summary>
        /// Sets the sign as the restriction allows: None is taken as it is; otherwise a
        /// negative-only or positive-only editor keeps its own sign.
        /// </summary>
        public void AssignSignState(SignState signState)
        {
            if (signState == SignState.None || this._valueSign == ValueSignControl.NoControl)
            {
                this.SignState = signState;
            }
            else if (this._valueSign == ValueSignControl.Negative)
            {
                this.SignState = SignState.Negative;
            }
            else
            {
                this.SignState = SignState.Positive;
            }
        }

        /// <summary>New sign segments take the current sign.</summary>
        protected override void SynchronizeSegmentProperties(ISegment segment)
        {
            base.SynchronizeSegmentProperties(segment);
            SignLiteralSegment sign = segment as SignLiteralSegment;
            if (sign != null)
            {
                sign.SignState = this._signState;
            }
        }

        private void PushSignState()
        {
            foreach (ISegment segment in this.Children)
            {
                SignLiteralSegment sign = segment as SignLiteralSegment;
                if (sign != null)
                {
                    sign.SignState = this._signState;
                }
            }
            this.NormalizeSelection();
        }

        /// <summary>Raised after text is typed or pasted into the segments, so the editor can check the value.</summary>
        public event EventHandler<BuildInValidateValueEventArgs> ValidateValue;

        /// <summary>Validation runs on every insert or replace, and its result is merged into the base result.</summary>
        protected override OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace, bool includePrompt)
        {
            OperationResult operationResult = base.InsertOrReplaceTextCore(ref text, isReplace, includePrompt);
            BuildInValidateValueEventArgs e = new BuildInValidateValueEventArgs();
            e.ValidateResult = OperationResult.Success;
            ValidateValue?.Invoke(this, e);
            return operationResult | e.ValidateResult;
        }

        public override object Snap()
        {
            return new TimeSpanSegmentsSnapPackage(this);
        }

        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            TimeSpanSegmentsSnapPackage package = snapPackage as TimeSpanSegmentsSnapPackage;
            if (package != null)
            {
                // The base restores each segment (the sign segments' state with them); only the
                // segments' own fields are put back here.
                this._signState = package._signState;
                this._valueSign = package._valueSign;
            }
        }

        protected internal class TimeSpanSegmentsSnapPackage : Segments.SegmentsSnapPackage
        {
            public SignState _signState;
            public ValueSignControl _valueSign;

            public TimeSpanSegmentsSnapPackage(TimeSpanSegments segments)
                : base(segments)
            {
                this._signState = segments._signState;
                this._valueSign = segments._valueSign;
            }
        }
    }
}
