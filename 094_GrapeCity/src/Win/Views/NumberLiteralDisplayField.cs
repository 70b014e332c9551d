/*
 * Shows fixed, non-empty literal text in a number field panel; changing it triggers a layout pass.
 */
namespace GrapeCity.Win.Views
{
    internal class NumberLiteralDisplayField : NumberDisplayField
    {
        private string _literalText;

        public NumberLiteralDisplayField()
            : this(" ")
        {
        }

        public NumberLiteralDisplayField(string literalText)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(literalText))
            {
                throw new System.ArgumentNullException("literalText");
            }
            _literalText = literalText;
        }

        public override string Text
        {
            get { return _literalText; }
        }

        public string LiteralText
        {
            get { return _literalText; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("value");
                }
                // Assigning the current text again does not trigger a layout pass.
                if (_literalText != value)
                {
                    _literalText = value;
                    PerformLayout();
                }
            }
        }

        internal override bool IsInputable
        {
            get { return false; }
        }
    }
}
