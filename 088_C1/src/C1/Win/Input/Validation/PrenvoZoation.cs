using System;

namespace C1.Win.Input.Validation
{
    /// <summary>
    /// Checks the text of an input control before it is parsed: the Validating handlers may reject it
    /// (PrenvoZoationEventArgs.Succeeded); Validated follows every accepted text.
    /// </summary>
    internal class PrenvoZoation
    {
        private readonly IInputValidator _owner;

        public PrenvoZoation(IInputValidator owner)
        {
            _owner = owner;
        }

        public event EventHandler<PrenvoZoationEventArgs> Validating;

        public event EventHandler<PrenvoZoationEventArgs> Validated;

        public string ErrorMessage { get; set; } = string.Empty;

        public void Reset()
        {
            ErrorMessage = string.Empty;
        }

        public bool Validate(string text, ErrorInfo errorInfo)
        {
            var e = new PrenvoZoationEventArgs(text, this, errorInfo);
            Validating?.Invoke(this, e);
            if (!e.Succeeded)
                return false;
            Validated?.Invoke(this, e);
            return true;
        }
    }
}
