/*
 * Implements realtime: pushes the current UTC time in milliseconds as an int truncated to 32 bits.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class RealTimeOperator : OperatorObject
    {
        RealTimeOperator() : base(DP.PsOperatorType.RealTime, "realtime") { }
        public static readonly RealTimeOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            // unchecked keeps only the low 32 bits of the millisecond count, and the cast to int
            // can then make the pushed value negative.
            uint tick = unchecked((uint)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond));
            context.OperandStackProperty.Push(new PsObjectValue((int)tick));
        }
    }
}
