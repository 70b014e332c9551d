/*
 * Wraps a delegate so that a conversion reads as an indexer; indexing needs an instance built with
 * a converter.
 */
using System;

#nullable enable
namespace GrapeCity.Documents.Excel
{
    internal struct FuncInvoker<TInput, TResult>
    {
        private Func<TInput, TResult>? converter;

        public FuncInvoker(Func<TInput, TResult> converter)
        {
            this.converter = converter;
        }

        public Func<TInput, TResult>? Converter
        {
            get => this.converter;
            private set => this.converter = value;
        }

        public TResult this[TInput input] => this.Converter.Invoke(input);
    }
}
