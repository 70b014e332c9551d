/*
 * Sealed exception type adding nothing beyond the base Exception.
 */
using System;

namespace SelsaLor.Core.Actors
{
    public sealed class WorkersNotFoundException : Exception
    {
        public WorkersNotFoundException() { }
    }
}
