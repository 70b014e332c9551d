/*
 * Carries the result of a page-information lookup: a value, its status and whether a value was
 * supplied. The result counts as usable only when both a value is present and the status is Valid.
 */
namespace GrapeCity.QuaveRen.Layout
{
    public struct PageInfoResult
    {
        /// <summary>
        /// Stores Invalid instance of <see cref="PageInfoResult"/>.
        /// </summary>
        public static readonly PageInfoResult Invalid = new PageInfoResult(null, PageInfoStatus.Invalid, false);

        public PageInfoResult(object value, PageInfoStatus status, bool hasValue) : this()
        {
            Value = value;
            Status = status;
            HasValue = hasValue;
        }

        public object Value { get; private set; }
        public PageInfoStatus Status { get; private set; }
        public bool HasValue { get; private set; }

        /// <summary>
        /// True only when both hold. A result with a value but a status other than Valid still
        /// reports false here.
        /// </summary>
        public bool ValueIsValid
        {
            get { return HasValue && Status == PageInfoStatus.Valid; }
        }
    }
}
