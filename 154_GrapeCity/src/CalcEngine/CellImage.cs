using System;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A picture held as a cell value (<see cref="LocalImage"/>, <see cref="WebImage"/>). While it can be
    /// drawn it is an Image value; otherwise it is the error <see cref="GetError()"/> gives. Read as a
    /// number, logical, date or time it fails with that error (#VALUE! for a drawable picture).
    /// </summary>
    public abstract class CellImage : IReadonlyPrimitiveValue, IComparable
    {
        private protected CellImage(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The text the picture was made from: a web image's URL.
        /// </summary>
        public string Value { get; }

        public string AlternateText { get; set; }

        public SizingMode Sizing { get; set; }

        /// <summary>
        /// The size <see cref="SizingMode.Custom"/> gives the picture.
        /// </summary>
        public double Width { get; set; }

        public double Height { get; set; }

        internal abstract LanguagePackage.ObjectType LocalizedObjectType { get; }

        private protected abstract bool IsRenderable { get; }

        internal abstract CalcError GetError();

        private protected abstract int CompareTo(object value);

        internal PrimitiveValueType PrimitiveType => IsRenderable ? PrimitiveValueType.Image : PrimitiveValueType.Error;

        int IComparable.CompareTo(object obj) => CompareTo(obj);

        private T Fail<T>(IEvaluationContext context, bool catchError, T value)
        {
            if (catchError && context != null && context.Error == CalcError.None)
            {
                CalcError error = GetError();
                context.Error = error == CalcError.None ? CalcError.Value : error;
            }
            return value;
        }

        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => PrimitiveType;

        double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool catchError) => Fail(context, catchError, 0d);

        string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool catchError) => AlternateText ?? string.Empty;

        bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool catchError) => Fail(context, catchError, false);

        CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context) => GetError();

        DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool catchError) => Fail(context, catchError, default(DateTime));

        TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool catchError) => Fail(context, catchError, default(TimeSpan));

        object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool catchError) => this;
    }
}
