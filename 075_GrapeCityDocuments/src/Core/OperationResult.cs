/*
 * Pairs a value with an optional exception. AddNode in TemplateReplacer treats a non-null Error as
 * a failure and throws it.
 */
using System;

namespace GrapeCity.Documents.Core
{
	internal class OperationResult<T>
    {
        private readonly T _value;
        private readonly Exception _error;

        public T Value
        {
            get { return _value; }
        }
        public Exception Error
        {
            get { return _error; }
        }

        public OperationResult(T value)
        {
            _value = value;
        }

        public OperationResult(T value,
            Exception error) : this(value)
        {
            _error = error;
        }
    }
}
