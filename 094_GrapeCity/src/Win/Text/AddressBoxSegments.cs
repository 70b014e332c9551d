/*
 * Exposes a mask segment collection whose text, in non-simple mode, is built only from visible
 * children, and which carries a zip code string alongside the segments. Code-driven text setting
 * walks forward past hidden segments and picks segments through the mask-value selector. The zip
 * code is captured and restored together with the base segment state through a snapshot package.
 */
using System;
using System.Text;
using GrapeCity.Framework.Spread.InputMan.CellType;
namespace GrapeCity.Win.Text
{
    internal class AddressBoxSegments : MaskSegments
    {
        private Views.AddressBoxEditor _owner;
        private string _zipCode = string.Empty;
        public AddressBoxSegments(Views.AddressBoxEditor owner)
        {
            this._owner = owner;
        }
        /// <summary>
        /// In simple mode the base text is used unchanged; otherwise hidden children contribute
        /// nothing, so visible "123", hidden "-" and visible "4567" give "1234567".
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.IsSimpleMode)
                {
                    return base.Text;
                }
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i].Visible)
                    {
                        sb.Append(this.Children[i].Text);
                    }
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Never returns null: a null assignment is stored as an empty string.
        /// </summary>
        public string ZipCode 
        {
            get 
            { 
                return this._zipCode; 
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this._zipCode = value;
            }
        }
        /// <summary>
        /// Starting at segmentIndex, which must already be in range, advances the ref index past
        /// every segment the visible selector rejects; returns Fail if it runs off the end,
        /// otherwise Success with segment set to the first visible one.
        /// </summary>
        protected override OperationResult GetNextSegmentBySetTextCore(ref int segmentIndex, out ISegment segment, bool includePrompt)
        {
            segment = this.Children[segmentIndex];
            ISelector selector = new VisibleSelector();
            while (!selector.Select(segment))
            {
                segmentIndex++;
                if (segmentIndex >= this.Children.Count)
                {
                    return OperationResult.Fail;
                }
                segment = this.Children[segmentIndex];
            }
            return OperationResult.Success;
        }
        protected override System.Predicate<ISegment> GetPredicateSelectorByCodeSetText()
        {
            return MaskValueSelectorPredicate;
        }
        protected override ISelector GetSelectorByCodeSetText()
        {
            return MaskValueSelector;
        }
        public override object Snap()
        {
            return new AddressBoxSegmentsSnapPackage(this);
        }
        /// <summary>
        /// The base state is restored first; the zip code is only restored when the package came
        /// from this class's Snap.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            AddressBoxSegmentsSnapPackage ASSnapPackage = snapPackage as AddressBoxSegmentsSnapPackage;
            if (ASSnapPackage != null)
            {
                this._zipCode = ASSnapPackage._zipCode;
            }
        }
        protected internal class AddressBoxSegmentsSnapPackage : Segments.SegmentsSnapPackage
        {
            public string _zipCode = string.Empty;     
            public AddressBoxSegmentsSnapPackage(AddressBoxSegments segments)
                : base(segments)
            {
                this._zipCode = segments.ZipCode;
            }
        }
    }
}
