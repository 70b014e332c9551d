/*
 * A scratch record of two running sums, a deviation, a count and spare int, double and long slots.
 * Auto layout lets the runtime reorder its fields.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    [StructLayout(LayoutKind.Auto)]
    struct SharedData
    {
        public double Sum;
        public double Sum2;
        public double Stdev;
        public int ContextData;
        public int Count;
        public double DblValue;
        public long LongValue;
    }
}
