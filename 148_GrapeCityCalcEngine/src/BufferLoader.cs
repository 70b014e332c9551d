/*
 * Declares an abstract loader with a fixed buffer size, a double buffer and its fetch count, a
 * fetch into a Value, an availability check and disposal.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    abstract class BufferLoader
    {
        internal const int BUFFER_SIZE = 0x2000;

        public abstract int FetchCount { get; }

        public abstract double[] NumberBufferArray { get; }

        public abstract void FetchValues(Value result, EvaluationContext context);

        public abstract bool IsAvailable();

        public abstract void Dispose();
    }
}
