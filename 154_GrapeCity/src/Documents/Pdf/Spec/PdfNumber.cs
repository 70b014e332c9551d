/*
 * Represents a PDF number as a double plus the count of decimal places to print. A count of -1
 * selects FloatFormat, and 0 means no decimal point. Integers registered by the nested Std class
 * are cached, and GetOrCreate reuses those instances. Text output formats the value with a
 * per-precision pattern and turns negative zero into plain zero. As a direct object it has no ID
 * and merges by sharing the same instance.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfNumber : IPdfNumber, IEquatable<PdfNumber>
  {
    public static IPdfObject Create(float? value)
    {
      // A missing value becomes the PdfNull singleton, which is why the result is typed
      // IPdfObject.
      return value.HasValue ? new PdfNumber(value.Value) : PdfNull.Instance;
    }

    private const int MaxDecimalPlaces = 32;

    /// <summary>
    /// Index i holds "0." followed by i '#' signs, and index 0 holds "0". With 2 places, 1.234
    /// prints "1.23" and 3.0 prints "3", because '#' drops trailing zeros.
    /// </summary>
    static readonly string[] s_toStringCache;
    internal readonly double Amount;
    internal readonly int DecimalPlaces;

    /// <summary>
    /// Filled only by Reg, which runs as the Std fields are initialized; until then GetOrCreate
    /// finds nothing and builds new instances.
    /// </summary>
    static readonly Dictionary<int, PdfNumber> s_dictIntToPN = new Dictionary<int, PdfNumber>();

    static PdfNumber()
    {
      s_toStringCache = new string[MaxDecimalPlaces];
      s_toStringCache[0] = "0";
      for (int i = 1; i < s_toStringCache.Length; i++)
        s_toStringCache[i] = "0." + new string('#', i);
    }

    public PdfNumber(double value)
    {
      Amount = value;
      DecimalPlaces = -1;
    }
    public PdfNumber(double value, int decimalPlaces)
    {
      Amount = value;
      this.DecimalPlaces = decimalPlaces;
    }
    public PdfNumber(uint value)
    {
      this.Amount = (double)value;

      // We initialize DecimalPlaces to 0 because we don't want to write decimal points here,
      // that would mean that the number is float and would brake xref, e.g. for Size entry 
      // in the Trailer dictionary.
      this.DecimalPlaces = 0;
    }
    public PdfNumber(int value)
    {
      this.Amount = (double)value;

      // We initialize DecimalPlaces to 0 because we don't want to write decimal points here,
      // that would mean that the number is float and would brake xref, e.g. for Size entry 
      // in the Trailer dictionary.
      this.DecimalPlaces = 0;
    }

    static PdfNumber Reg(int iValue)
    {
      PdfNumber res;
      if (!s_dictIntToPN.TryGetValue(iValue, out res))
      {
        res = new PdfNumber(iValue, 0);
        s_dictIntToPN.Add(iValue, res);
      }
      else
        throw new Exception($"The PdfNumber [{iValue}] already registered.");
      return res;
    }

    internal static bool TryParse(string s, int decimalsCount, out PdfNumber pn)
    {
      // A negative decimalsCount is parsed as an int, and if that fails the call returns false
      // without trying a double. Otherwise the places are taken from the text: "12.345" with
      // decimalsCount 2 gives 6 - 2 - 1 = 3.
      if (decimalsCount < 0)
      {
        if (PdfObjectParserBase.TryParseInt(s, out int li))
        {
          pn = GetOrCreate(li);
          return true;
        }
      }
      else
      {
        double ld;
        if (PdfObjectParserBase.TryParseDouble(s, out ld))
        {
          int cdp = decimalsCount < 0 ? 0 : s.Length - decimalsCount - 1;
          pn = new PdfNumber(ld, cdp);
          return true;
        }
      }
      pn = null;
      return false;
    }

    internal void WriteTo(PdfStreamWriterBase wr)
    {
      wr.WriteDouble(this.Amount, DecimalPlaces);
    }

    public static class Std
    {
      public static readonly PdfNumber V0 = Reg(0);
      public static readonly PdfNumber V1 = Reg(1);
      public static readonly PdfNumber V2 = Reg(2);
      public static readonly PdfNumber V3 = Reg(3);
      public static readonly PdfNumber V4 = Reg(4);
      public static readonly PdfNumber V5 = Reg(5);
      public static readonly PdfNumber V6 = Reg(6);
      public static readonly PdfNumber V8 = Reg(8);
      public static readonly PdfNumber V12 = Reg(12);
      public static readonly PdfNumber V16 = Reg(16);
      public static readonly PdfNumber V32 = Reg(32);
      public static readonly PdfNumber V90 = Reg(90);
      public static readonly PdfNumber V180 = Reg(180);
      public static readonly PdfNumber V270 = Reg(270);
      public static readonly PdfNumber V315 = Reg(315);
    }

    public static string ToString(double value, int decimalPlaces)
    {
      string s;
      // Counts that are negative, or 32 and above, fall back to FloatFormat.
      if (decimalPlaces < 0 || decimalPlaces >= MaxDecimalPlaces)
        s = value.ToString(EldeRaDocument.FloatFormat, System.Globalization.CultureInfo.InvariantCulture);
      else
        s = value.ToString(s_toStringCache[decimalPlaces], System.Globalization.CultureInfo.InvariantCulture);

      // A negative value that rounds to zero at the chosen precision can format as "-0", so it is
      // replaced with "0".
      if (s == "-0")
        s = "0";

      return s;
    }

    public static string ToString(float value, int decimalPlaces)
    {
      string s;
      if (decimalPlaces < 0 || decimalPlaces >= MaxDecimalPlaces)
        s = value.ToString(EldeRaDocument.FloatFormat, System.Globalization.CultureInfo.InvariantCulture);
      else
        s = value.ToString(s_toStringCache[decimalPlaces], System.Globalization.CultureInfo.InvariantCulture);

      if (s == "-0")
        s = "0";

      return s;
    }

    public override string ToString()
    {
      return ToString(this.Amount, this.DecimalPlaces);
    }

    /// <summary>
    /// Hash and equality both include DecimalPlaces, so new PdfNumber(1.0) and new PdfNumber(1)
    /// differ: their places are -1 and 0.
    /// </summary>
    public override int GetHashCode() => this.DecimalPlaces ^ this.Amount.GetHashCode();

    public override bool Equals(object obj) => obj is PdfNumber other && this.Amount == other.Amount && this.DecimalPlaces == other.DecimalPlaces;

    /// <summary>
    /// The is object pattern tests for null without going through the overloaded != operator.
    /// </summary>
    public bool Equals(PdfNumber other) => other is object && this.Amount == other.Amount && this.DecimalPlaces == other.DecimalPlaces;

    public int AsInt
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => (int)(long)this.Amount;
    }

    public float AsFloat
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => (float)this.Amount;
    }


    public double AsDouble
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => this.Amount;
    }

    public static PdfNumber GetOrCreate(int value)
    {
      // Returns the cached Std instance when one exists, otherwise a new one with 0 places; either
      // way an integer prints without a decimal point.
      return s_dictIntToPN.TryGetValue(value, out var pn) ? pn : new PdfNumber(value, 0);
    }

    public static implicit operator double(PdfNumber pn) => pn.Amount;
    public static explicit operator PdfNumber(double d) => new PdfNumber(d);

    /// <summary>
    /// object.Equals handles null on either side before calling Equals, so comparing with null does
    /// not throw.
    /// </summary>
    public static bool operator == (PdfNumber v1, PdfNumber v2) => object.Equals(v1, v2);
    public static bool operator != (PdfNumber v1, PdfNumber v2) => !object.Equals(v1, v2);

    /// <summary>
    /// As a direct object it reports no ID, ignores the ID and flag setters, never reports a
    /// change, and merges by returning itself rather than a copy.
    /// </summary>
    bool IPdfObject.Indirect => false;

    PdfObjID IPdfObject.ObjID
    {
      get
      {
        return PdfObjID.Empty;
      }
      set
      {
      }
    }

    bool IPdfObject.WasLoaded
    {
      get
      {
        return true;
      }
      set
      {
      }
    }

    bool IPdfObject.ObjIDGenerated
    {
      get
      {
        return true;
      }
      set
      {
      }
    }

    bool IPdfObject.Empty => false;

    int IPdfObject.DocID => int.MaxValue;

    bool IPdfObject.IsContentChanged(EldeRaDocument doc) => false;

    void IPdfObject.ResetContentChanged(EldeRaDocument doc)
    {
    }

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mdd) => this;

    void IPdfObject.Write(PdfStreamWriterBase wr) => WriteTo(wr);

    /// <summary>
    /// A direct number cannot be written as an indirect object; PdfNumberObject wraps it for that.
    /// </summary>
    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr) => throw new System.InvalidOperationException();

    PdfNumber IPdfNumber.Number => this;
  }
}
