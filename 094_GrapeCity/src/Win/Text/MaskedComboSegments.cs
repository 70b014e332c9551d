/*
 * Mask segment collection whose SetText, when AcceptPartiallyTextWhenSetText is on and child
 * segments exist, passes text to SetTextCore from index 0 with true as the last argument and then
 * resets the default selection; null or empty text clears the segments instead. In every other
 * case SetText defers to MaskSegments.
 */
namespace GrapeCity.Win.Text
{
    internal class MaskedComboSegments : MaskSegments
    {
        /// <summary>
        /// Off by default, so SetText starts out behaving as in the base class.
        /// </summary>
        private bool _acceptPartiallyTextWhenSetText = false;
        internal bool AcceptPartiallyTextWhenSetText
        {
            get
            {
                return _acceptPartiallyTextWhenSetText;
            }
            set
            {
                _acceptPartiallyTextWhenSetText = value;
            }
        }

        public override OperationResult SetText(ref string text)
        {
            if (_acceptPartiallyTextWhenSetText == false)
            {
                return base.SetText(ref text);
            }

            if (this.HasChildren == false)
            {
                return base.SetText(ref text);
            }

            return SetTextAcceptPartially(ref text);
        }

        private OperationResult SetTextAcceptPartially(ref string text)
        {
            if (text == null || text.Length == 0)
            {
                this.Clear();
                return OperationResult.Success;
            }

            OperationResult result = this.SetTextCore(0, ref text, true);
            ResetDefaultSelection();
            return result;
        }
    }
}
