/*
 * Base for property validators whose error handling depends on strict mode: an instance
 * implementing IOptionStrictMode supplies its own setting, and only when it does not is the
 * constructor's value used. In non-strict mode _processError returns the value unchanged so
 * validation carries on; in strict mode it throws OptionError.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseValidator<T>
    {
        protected readonly bool _strictMode;

        public _BaseValidator(bool strictMode = true)
        {
            this._strictMode = strictMode;
        }

        public abstract T validate(T value, string propName, object instance);

        protected TValue _processError<TValue>(TValue value, string propName, object instance, ErrorCode errorCode, params object[] args)
        {
            bool? strictMode = this._getInstanceStrictMode(instance);
            if (strictMode == null)
            {
                strictMode = this._strictMode;
            }

            if (strictMode == false)
            {
                return value;
            }

            // The failing value goes first, then the extra arguments in order, so args (min, max)
            // give [value, min, max].
            List<object> errorArgs = new List<object>();
            errorArgs.push((object)value);
            foreach (object arg in args)
            {
                errorArgs.push(arg);
            }
            throw new OptionError(errorCode, errorArgs.toArray());
        }

        protected bool? _getInstanceStrictMode(object instance)
        {
            // A null instance, or one that does not implement the interface, yields null so the
            // caller falls back to the validator's own default.
            if (instance as IOptionStrictMode != null)
            {
                return (instance as IOptionStrictMode)._strictMode;
            }
            else
            {
                return null;
            }
        }

    }
}
