/*
 * Exposes a StringBuilder through ICharBuffer without copying it: the indexer, Length and CopyTo
 * read the wrapped builder directly, so later changes to the builder show through.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal struct StringBuilderBuffer : ICharBuffer, IDisposable
    {
        private readonly StringBuilder _builder;

        public StringBuilderBuffer(StringBuilder builder)
        {
            this._builder = builder;
        }

        char ICharBuffer.this[int index]
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this._builder[index];
        }

        public int Length => this._builder.Length;

        /// <summary>
        /// chars must hold at least Length characters, or StringBuilder.CopyTo throws.
        /// </summary>
        void ICharBuffer.CopyTo(char[] chars) => this._builder.CopyTo(0, chars, 0, this.Length);

        /// <summary>
        /// Nothing is released here; the builder stays with the caller.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
