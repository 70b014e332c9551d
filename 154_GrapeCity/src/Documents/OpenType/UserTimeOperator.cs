/*
 * Pushes the milliseconds elapsed since the context's start ticks. Dividing UtcNow.Ticks by 10000
 * turns 100-nanosecond ticks into milliseconds, and the uint then int casts let large values wrap
 * instead of throwing.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class UserTimeOperator : OperatorObject
    {
        private UserTimeOperator() : base(PsOperatorType.UserTime, "usertime") { }

        public override void Execute(PostScriptContext context)
        {
            uint t = (uint)(DateTime.UtcNow.Ticks / 10000L - context.StartTicksProperty);
            context.OperandStackProperty.Push(new PsObjectValue((int)t));
        }

        public static readonly UserTimeOperator Instance = new UserTimeOperator();
    }
}
