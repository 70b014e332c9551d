using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A PDF function (PDF 7.10): sampled (type 0), exponential interpolation (type 2), stitching
    /// (type 3) or PostScript calculator (type 4). Used for transfer functions, tint transforms
    /// and shadings. Written from its callers.
    /// </summary>
    internal class TransferFunction : PdfDictWrapper
    {
        private readonly EldeRaDocument doc;

        internal TransferFunction(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            this.doc = doc;
        }

        internal static TransferFunction Create(EldeRaDocument doc, IPdfDict dict) => dict == null ? null : new TransferFunction(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new TransferFunction(null, new PdfDict());

        public int FunctionType => m_PdfObject.GetInt(PdfName.Std.FunctionType, -1);

        /// <summary>The evaluator giving outputCount outputs, or null when the function can't (unknown type or too few outputs).</summary>
        public Evaluator GetEvaluator(int outputCount)
        {
            Evaluator e = CreateEvaluator(m_PdfObject);
            if (e == null || (e.OutputCount > 0 && e.OutputCount < outputCount))
            {
                return null;
            }
            return e;
        }

        /// <summary>The program of a type 4 function, decoded.</summary>
        public static byte[] GetProgramBytes(IPdfDict dict) => IPdfDictExt.GetStreamData(dict);

        private static Evaluator CreateEvaluator(IPdfDict dict)
        {
            if (dict == null)
            {
                return null;
            }
            float[] domain = dict.GetFloatArray(PdfName.Std.Domain) ?? new float[] { 0, 1 };
            float[] range = dict.GetFloatArray(PdfName.Std.Range);
            switch (dict.GetInt(PdfName.Std.FunctionType, -1))
            {
                case 0:
                    return SampledEvaluator.Create(dict, domain, range);
                case 2:
                    return new ExponentialEvaluator(domain, range,
                        dict.GetFloatArray(PdfName.Std.C0) ?? new float[] { 0 },
                        dict.GetFloatArray(PdfName.Std.C1) ?? new float[] { 1 },
                        dict.GetFloat(PdfName.Std.N, 1));
                case 3:
                    {
                        var subs = new List<Evaluator>();
                        if (dict.TryGet(PdfName.Std.Functions, out IPdfArray functions, true))
                        {
                            for (int i = 0; i < functions.Count(); i++)
                            {
                                subs.Add(CreateEvaluator(functions.Get<IPdfDict>(i, true)));
                            }
                        }
                        if (subs.Count == 0 || subs.Contains(null))
                        {
                            return null;
                        }
                        return new StitchingEvaluator(domain, range, subs.ToArray(),
                            dict.GetFloatArray(PdfName.Std.Bounds) ?? new float[0],
                            dict.GetFloatArray(PdfName.Std.Encode) ?? new float[0]);
                    }
                case 4:
                    {
                        byte[] program = GetProgramBytes(dict);
                        return program == null || range == null ? null : new PostScriptEvaluator(domain, range, program);
                    }
                default:
                    return null;
            }
        }

        /// <summary>Evaluates a function: inputCount inputs from input[0..], outputCount outputs to output[outputOffset..].</summary>
        internal abstract class Evaluator
        {
            protected readonly float[] Domain;
            protected readonly float[] Range;

            protected Evaluator(float[] domain, float[] range)
            {
                Domain = domain;
                Range = range;
            }

            /// <summary>The number of outputs (0 when unknown).</summary>
            public virtual int OutputCount => Range != null ? Range.Length / 2 : 0;

            public void Evaluate(float[] input, int inputCount, float[] output, int outputOffset, int outputCount)
            {
                int n = Math.Min(inputCount, Domain.Length / 2);
                var x = new float[Math.Max(n, 1)];
                for (int i = 0; i < n; i++)
                {
                    x[i] = Clip(input[i], Domain[2 * i], Domain[2 * i + 1]);
                }
                var y = Compute(x);
                for (int j = 0; j < outputCount; j++)
                {
                    float v = j < y.Length ? y[j] : 0f;
                    if (Range != null && 2 * j + 1 < Range.Length)
                    {
                        v = Clip(v, Range[2 * j], Range[2 * j + 1]);
                    }
                    output[outputOffset + j] = v;
                }
            }

            protected abstract float[] Compute(float[] x);

            protected static float Clip(float v, float min, float max) => v < min ? min : v > max ? max : v;

            protected static float Interpolate(float x, float xmin, float xmax, float ymin, float ymax)
                => xmax == xmin ? ymin : ymin + (x - xmin) * (ymax - ymin) / (xmax - xmin);
        }

        private sealed class ExponentialEvaluator : Evaluator
        {
            private readonly float[] c0, c1;
            private readonly float n;

            public ExponentialEvaluator(float[] domain, float[] range, float[] c0, float[] c1, float n) : base(domain, range)
            {
                this.c0 = c0;
                this.c1 = c1;
                this.n = n;
            }

            public override int OutputCount => c0.Length;

            protected override float[] Compute(float[] x)
            {
                float p = n == 1 ? x[0] : (float)Math.Pow(x[0], n);
                var y = new float[c0.Length];
                for (int j = 0; j < y.Length; j++)
                {
                    y[j] = c0[j] + p * ((j < c1.Length ? c1[j] : 1f) - c0[j]);
                }
                return y;
            }
        }

        private sealed class StitchingEvaluator : Evaluator
        {
            private readonly Evaluator[] functions;
            private readonly float[] bounds, encode;

            public StitchingEvaluator(float[] domain, float[] range, Evaluator[] functions, float[] bounds, float[] encode) : base(domain, range)
            {
                this.functions = functions;
                this.bounds = bounds;
                this.encode = encode;
            }

            public override int OutputCount => Range != null ? Range.Length / 2 : functions[0].OutputCount;

            protected override float[] Compute(float[] x)
            {
                float v = x[0];
                int k = 0;
                while (k < bounds.Length && v >= bounds[k])
                {
                    k++;
                }
                k = Math.Min(k, functions.Length - 1);
                float low = k == 0 ? Domain[0] : bounds[k - 1];
                float high = k < bounds.Length ? bounds[k] : Domain[1];
                float e0 = 2 * k < encode.Length ? encode[2 * k] : 0f;
                float e1 = 2 * k + 1 < encode.Length ? encode[2 * k + 1] : 1f;
                var f = functions[k];
                int count = Math.Max(f.OutputCount, 1);
                var y = new float[count];
                f.Evaluate(new[] { Interpolate(v, low, high, e0, e1) }, 1, y, 0, count);
                return y;
            }
        }

        private sealed class SampledEvaluator : Evaluator
        {
            private readonly int[] size;
            private readonly float[] encode, decode;
            private readonly int bitsPerSample, outputs;
            private readonly byte[] data;

            private SampledEvaluator(float[] domain, float[] range, int[] size, int bitsPerSample, float[] encode, float[] decode, byte[] data) : base(domain, range)
            {
                this.size = size;
                this.bitsPerSample = bitsPerSample;
                this.encode = encode;
                this.decode = decode;
                this.data = data;
                outputs = range.Length / 2;
            }

            public static Evaluator Create(IPdfDict dict, float[] domain, float[] range)
            {
                int[] size = dict.GetIntArray(PdfName.Std.Size);
                byte[] data = IPdfDictExt.GetStreamData(dict);
                int bps = dict.GetInt(PdfName.Std.BitsPerSample, 8);
                if (size == null || range == null || data == null || bps <= 0)
                {
                    return null;
                }
                float[] encode = dict.GetFloatArray(PdfName.Std.Encode);
                if (encode == null)
                {
                    encode = new float[size.Length * 2];
                    for (int i = 0; i < size.Length; i++)
                    {
                        encode[2 * i + 1] = size[i] - 1;
                    }
                }
                float[] decode = dict.GetFloatArray(PdfName.Std.Decode) ?? range;
                return new SampledEvaluator(domain, range, size, bps, encode, decode, data);
            }

            private float Sample(int index, int output)
            {
                long bit = ((long)index * outputs + output) * bitsPerSample;
                uint v = 0;
                for (int b = 0; b < bitsPerSample; b++, bit++)
                {
                    int byteIndex = (int)(bit >> 3);
                    int value = byteIndex < data.Length ? (data[byteIndex] >> (7 - (int)(bit & 7))) & 1 : 0;
                    v = (v << 1) | (uint)value;
                }
                double max = Math.Pow(2, bitsPerSample) - 1;
                return Interpolate(v, 0, (float)max, decode[2 * output], decode[2 * output + 1]);
            }

            protected override float[] Compute(float[] x)
            {
                // Multilinear interpolation over the sample grid.
                int m = Math.Min(x.Length, size.Length);
                var e = new float[m];
                var lo = new int[m];
                var frac = new float[m];
                for (int i = 0; i < m; i++)
                {
                    e[i] = Clip(Interpolate(x[i], Domain[2 * i], Domain[2 * i + 1], encode[2 * i], encode[2 * i + 1]), 0, size[i] - 1);
                    lo[i] = Math.Min((int)Math.Floor(e[i]), Math.Max(size[i] - 2, 0));
                    frac[i] = size[i] > 1 ? e[i] - lo[i] : 0;
                }
                var y = new float[outputs];
                for (int corner = 0; corner < (1 << m); corner++)
                {
                    float w = 1;
                    int index = 0, stride = 1;
                    for (int i = 0; i < m; i++)
                    {
                        bool high = (corner & (1 << i)) != 0;
                        w *= high ? frac[i] : 1 - frac[i];
                        index += (lo[i] + (high && size[i] > 1 ? 1 : 0)) * stride;
                        stride *= size[i];
                    }
                    if (w == 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < outputs; j++)
                    {
                        y[j] += w * Sample(index, j);
                    }
                }
                return y;
            }
        }

        /// <summary>A type 4 function: a small stack machine over the PostScript calculator operators.</summary>
        internal sealed class PostScriptEvaluator : Evaluator
        {
            private readonly object[] program;

            public PostScriptEvaluator(float[] domain, float[] range, byte[] source) : base(domain, range)
            {
                int pos = 0;
                program = Parse(Encoding.ASCII.GetString(source), ref pos);
            }

            private static object[] Parse(string s, ref int pos)
            {
                var items = new List<object>();
                // The program is a procedure: { ... }; skip to its opening brace.
                while (pos < s.Length && s[pos] != '{') pos++;
                pos++;
                while (pos < s.Length)
                {
                    char c = s[pos];
                    if (char.IsWhiteSpace(c)) { pos++; continue; }
                    if (c == '{') { items.Add(Parse(s, ref pos)); continue; }
                    if (c == '}') { pos++; break; }
                    int start = pos;
                    while (pos < s.Length && !char.IsWhiteSpace(s[pos]) && s[pos] != '{' && s[pos] != '}') pos++;
                    string token = s.Substring(start, pos - start);
                    if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                        items.Add(d);
                    else
                        items.Add(token);
                }
                return items.ToArray();
            }

            protected override float[] Compute(float[] x)
            {
                var stack = new List<object>();
                foreach (var v in x) stack.Add((double)v);
                Run(program, stack);
                int n = Range.Length / 2;
                var y = new float[n];
                for (int j = 0; j < n; j++)
                {
                    int k = stack.Count - n + j;
                    y[j] = k >= 0 ? (float)Num(stack[k]) : 0f;
                }
                return y;
            }

            private static double Num(object o) => o is bool b ? (b ? 1 : 0) : (double)o;

            private static object Pop(List<object> st)
            {
                var v = st[st.Count - 1];
                st.RemoveAt(st.Count - 1);
                return v;
            }

            private static void Run(object[] proc, List<object> st)
            {
                for (int i = 0; i < proc.Length; i++)
                {
                    object item = proc[i];
                    if (item is double || item is object[])
                    {
                        st.Add(item);
                        continue;
                    }
                    string op = (string)item;
                    double a, b;
                    switch (op)
                    {
                        case "add": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a + b); break;
                        case "sub": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a - b); break;
                        case "mul": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a * b); break;
                        case "div": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(b == 0 ? 0 : a / b); break;
                        case "idiv": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(b == 0 ? 0 : (double)((long)a / (long)b)); break;
                        case "mod": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(b == 0 ? 0 : (double)((long)a % (long)b)); break;
                        case "neg": st.Add(-Num(Pop(st))); break;
                        case "abs": st.Add(Math.Abs(Num(Pop(st)))); break;
                        case "ceiling": st.Add(Math.Ceiling(Num(Pop(st)))); break;
                        case "floor": st.Add(Math.Floor(Num(Pop(st)))); break;
                        case "round": st.Add(Math.Floor(Num(Pop(st)) + 0.5)); break;
                        case "truncate": st.Add(Math.Truncate(Num(Pop(st)))); break;
                        case "sqrt": st.Add(Math.Sqrt(Num(Pop(st)))); break;
                        case "sin": st.Add(Math.Sin(Num(Pop(st)) * Math.PI / 180)); break;
                        case "cos": st.Add(Math.Cos(Num(Pop(st)) * Math.PI / 180)); break;
                        case "atan": b = Num(Pop(st)); a = Num(Pop(st)); { double t = Math.Atan2(a, b) * 180 / Math.PI; st.Add(t < 0 ? t + 360 : t); } break;
                        case "exp": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(Math.Pow(a, b)); break;
                        case "ln": st.Add(Math.Log(Num(Pop(st)))); break;
                        case "log": st.Add(Math.Log10(Num(Pop(st)))); break;
                        case "cvi": st.Add(Math.Truncate(Num(Pop(st)))); break;
                        case "cvr": st.Add(Num(Pop(st))); break;
                        case "eq": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a == b); break;
                        case "ne": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a != b); break;
                        case "gt": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a > b); break;
                        case "ge": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a >= b); break;
                        case "lt": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a < b); break;
                        case "le": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(a <= b); break;
                        case "and": { var y = Pop(st); var x = Pop(st); st.Add(x is bool xb && y is bool yb ? (object)(xb && yb) : (double)((long)Num(x) & (long)Num(y))); } break;
                        case "or": { var y = Pop(st); var x = Pop(st); st.Add(x is bool xb && y is bool yb ? (object)(xb || yb) : (double)((long)Num(x) | (long)Num(y))); } break;
                        case "xor": { var y = Pop(st); var x = Pop(st); st.Add(x is bool xb && y is bool yb ? (object)(xb ^ yb) : (double)((long)Num(x) ^ (long)Num(y))); } break;
                        case "not": { var x = Pop(st); st.Add(x is bool xb ? (object)!xb : (double)~(long)Num(x)); } break;
                        case "bitshift": b = Num(Pop(st)); a = Num(Pop(st)); st.Add(b >= 0 ? (double)((long)a << (int)b) : (double)((long)a >> (int)-b)); break;
                        case "true": st.Add(true); break;
                        case "false": st.Add(false); break;
                        case "pop": Pop(st); break;
                        case "exch": { var y = Pop(st); var x = Pop(st); st.Add(y); st.Add(x); } break;
                        case "dup": st.Add(st[st.Count - 1]); break;
                        case "copy": { int n = (int)Num(Pop(st)); int s0 = st.Count - n; for (int k = 0; k < n; k++) st.Add(st[s0 + k]); } break;
                        case "index": { int n = (int)Num(Pop(st)); st.Add(st[st.Count - 1 - n]); } break;
                        case "roll":
                            {
                                int j = (int)Num(Pop(st));
                                int n = (int)Num(Pop(st));
                                if (n > 0)
                                {
                                    var part = st.GetRange(st.Count - n, n);
                                    st.RemoveRange(st.Count - n, n);
                                    j = ((j % n) + n) % n;
                                    for (int k = 0; k < n; k++) st.Add(part[(k - j + n) % n]);
                                }
                            }
                            break;
                        case "if": { var p = (object[])Pop(st); if ((bool)Pop(st)) Run(p, st); } break;
                        case "ifelse": { var p2 = (object[])Pop(st); var p1 = (object[])Pop(st); Run((bool)Pop(st) ? p1 : p2, st); } break;
                    }
                }
            }
        }
    }
}
