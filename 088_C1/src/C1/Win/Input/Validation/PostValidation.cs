using System;

namespace C1.Win.Input.Validation
{
    /// <summary>
    /// Checks a parsed value before the input control accepts it. With PostValidationType.PostValidatingEvent the
    /// Validating handlers decide (PostValidationEventArgs.Succeeded); Validated follows every accepted value.
    /// SetParser records the type the values are compared as (the control's data type, narrowed as InputTextEditor does).
    /// </summary>
    internal class PostValidation
    {
        private readonly IInputValidator _owner;

        public PostValidation(IInputValidator owner)
        {
            _owner = owner;
        }

        public event EventHandler<PostValidationEventArgs> Validating;

        public event EventHandler<PostValidationEventArgs> Validated;

        public PostValidationType Validation { get; set; } = PostValidationType.ValuesAndIntervals;

        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// The type the values are checked as.
        /// </summary>
        internal Type DataType { get; private set; } = typeof(string);

        internal void SetParser(Type dataType, bool initialization)
        {
            DataType = dataType ?? typeof(string);
        }

        public void Reset()
        {
            Validation = PostValidationType.ValuesAndIntervals;
            ErrorMessage = string.Empty;
        }

        public bool Validate(object value, ErrorInfo errorInfo)
        {
            var e = new PostValidationEventArgs(value, this, errorInfo);
            if (Validation == PostValidationType.PostValidatingEvent)
            {
                Validating?.Invoke(this, e);
                if (!e.Succeeded)
                    return false;
            }
            Validated?.Invoke(this, e);
            return true;
        }
    }
}
