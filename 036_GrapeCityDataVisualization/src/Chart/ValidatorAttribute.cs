/*
 * Marks a property with the validator type to apply and the arguments to pass it; both are fixed
 * when the attribute is built and exposed read-only.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute(Type validatorType, params object[] validatorArguments)
        {
            ValidatorType = validatorType;
            // Passing a lone null, as in (typeof(X), null), makes C# bind null to the params array
            // itself; it is replaced with an empty array so ValidatorArguments is never null.
            ValidatorArguments = validatorArguments != null ? validatorArguments : new object[0];
        }

        Type _validatorType;
        public Type ValidatorType
        {
            get
            {
                return _validatorType;
            }
            private set
            {
                _validatorType = value;
            }
        }

        object[] _validatorArguments;
        public object[] ValidatorArguments
        {
            get
            {
                return _validatorArguments;
            }
            private set
            {
                _validatorArguments = value;
            }
        }
    }
}
