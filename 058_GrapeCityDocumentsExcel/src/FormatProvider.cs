/*
 * Wraps culture data for number formatting and for checking character width. NumberFormatProvider2
 * forwards IFormatProvider and the separator properties to a NumberFormatInfo, and GetCached hands
 * out one wrapper per info object. CultureTextInfo wraps a TextInfo for case mapping and
 * classifies each char as single or double width. For picks and caches one subclass per TextInfo:
 * SingleByteCulture for single-byte cultures, JapaneseCulture and SimplifiedChineseCulture backed
 * by an embedded bit table, or MultiByteCulture, which asks the ANSI code page encoding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
  internal class NumberFormatProvider2 : IFormatProvider
  {
    private NumberFormatInfo _nfi;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="nfi">A NumberFormatInfo to wrap</param>
    public NumberFormatProvider2(NumberFormatInfo nfi)
    {
      // The info is stored as given, so the setters below write straight into it, and a read-only
      // NumberFormatInfo throws InvalidOperationException when a property is set.
      _nfi = nfi;
    }

    /// <summary>
    /// Gets or sets the string that separates the integral and decimal digits of numeric values.
    /// </summary>
    public string DecimalSeparator
    {
      get { return _nfi.NumberDecimalSeparator; }
      set { _nfi.NumberDecimalSeparator = value; }
    }

    /// <summary>
    /// Gets or sets the currency symbol.
    /// </summary>
    public string CurrencySymbol
    {
      get { return _nfi.CurrencySymbol; }
      set { _nfi.CurrencySymbol = value; }
    }

    /// <summary>
    /// Gets or sets the number of decimal places used in currency values.
    /// </summary>
    public int CurrencyDigits
    {
      get { return _nfi.CurrencyDecimalDigits; }
      set { _nfi.CurrencyDecimalDigits = value; }
    }

    public string CurrencyDecimalSeparator
    {
      get { return _nfi.CurrencyDecimalSeparator; }
      set { _nfi.CurrencyDecimalSeparator = value; }
    }

    public string PercentGroupSeparator
    {
      get { return _nfi.PercentGroupSeparator; }
      set { _nfi.PercentGroupSeparator = value; }
    }

    public string PercentDecimalSeparator
    {
      get { return _nfi.PercentDecimalSeparator; }
      set { _nfi.PercentDecimalSeparator = value; }
    }

    public string GroupSeparator
    {
      get { return _nfi.NumberGroupSeparator; }
      set { _nfi.NumberGroupSeparator = value; }
    }

    public string CurrencyGroupSeparator
    {
      get { return _nfi.CurrencyGroupSeparator; }
      set { _nfi.CurrencyGroupSeparator = value; }
    }

    public NumberFormatInfo Info
    {
      get { return _nfi; }
      set { _nfi = value; }
    }

    public NumberFormatProvider2 Clone()
    {
      // Clones the wrapped info so the copy can change without affecting the original or any
      // cached wrapper.
      return new NumberFormatProvider2((NumberFormatInfo)_nfi.Clone());
    }

    private static readonly Dictionary<NumberFormatInfo, NumberFormatProvider2> s_table =
        new Dictionary<NumberFormatInfo, NumberFormatProvider2>();

    /// <summary>
    /// Synchronized serializes calls on the type, so a given info is added only once; later calls
    /// return the same wrapper, and changes made through it are seen by every holder.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static NumberFormatProvider2 GetCached(NumberFormatInfo nfi)
    {
      NumberFormatProvider2 n = null;
      if (!s_table.TryGetValue(nfi, out n))
      {
        n = new NumberFormatProvider2(nfi);
        s_table.Add(nfi, n);
      }

      return n;
    }

    public object GetFormat(Type formatType)
    {
      return _nfi.GetFormat(formatType);
    }
  }

  internal abstract class CultureTextInfo
  {
    private readonly TextInfo _textInfo;

    public string ListSeparator
    {
      get { return _textInfo.ListSeparator; }
      set { _textInfo.ListSeparator = value; }
    }

    /// <summary>
    /// Null until IsSingleByte first runs DetectSingleByte.
    /// </summary>
    private bool? _isSingleByteCache = null;

    protected CultureTextInfo(TextInfo textInfo)
    {
      _textInfo = textInfo;
    }

    public string ToLowerText(string value)
    {
      return _textInfo.ToLower(value);
    }

    public char ToLowerChar(char ch)
    {
      return _textInfo.ToLower(ch);
    }

    public string ToUpperText(string value)
    {
      return _textInfo.ToUpper(value);
    }

    public char ToUpperChar(char ch)
    {
      return _textInfo.ToUpper(ch);
    }

    /// <summary>
    /// Returns the shared cached instance for textInfo, so all callers with the same TextInfo get
    /// one object.
    /// </summary>
    public static CultureTextInfo For(TextInfo textInfo)
    {
      return CultureTextCache.GetOrCreate(textInfo);
    }

    internal enum CharWidth
    {
      Single,
      Double,
      None
    }

    public abstract CharWidth GetCharWidth(char ch);

    protected static readonly Microsoft.Extensions.Logging.ILogger Logger =
        LogHelper.GetLogger<CultureTextInfo>();

    public bool IsSingleByte
    {
      get
      {
        if (!_isSingleByteCache.HasValue)
        {
          _isSingleByteCache = DetectSingleByte(_textInfo);
        }

        return _isSingleByteCache.Value;
      }
    }

    public int AnsiCodePage => _textInfo.ANSICodePage;

    /// <summary>
    /// 指定されたカルチャが半角言語か(そのカルチャで単バイト文字が主か)どうかを返します。
    /// 多バイトを使用するアジア言語のカルチャの場合は False が返ります。
    /// </summary>
    public static bool DetectSingleByte(TextInfo textInfo)
    {
      // The LCID decides first: the listed East Asian cultures are multi-byte, the listed English
      // cultures and the invariant culture are single-byte, and any other culture is judged by
      // whether its ANSI code page encoding is single-byte.
      var languageCodeId = (InvariantFormats.LanguageCodeId)textInfo.LCID;

      // 多バイト圏と推測されるもの
      switch (languageCodeId)
      {
        // 特定: 中国語 (台湾), 日本語 (日本), 韓国語 (韓国), 中国語 (中国), 中国語 (香港 SAR), 中国語 (マカオ SAR)
        case InvariantFormats.LanguageCodeId.zh_TW:
        case InvariantFormats.LanguageCodeId.ja_JP:
        case InvariantFormats.LanguageCodeId.ko_KR:
        case InvariantFormats.LanguageCodeId.zh_CN:
        case InvariantFormats.LanguageCodeId.zh_HK:
        case InvariantFormats.LanguageCodeId.zh_MO:
          return false;

        // 特定: Invariant, 英語 (米国), 英語 (英国), 英語 (オーストラリア)
        case InvariantFormats.LanguageCodeId.Invariant:
        case InvariantFormats.LanguageCodeId.en_US:
        case InvariantFormats.LanguageCodeId.en_GB:
        case InvariantFormats.LanguageCodeId.en_AU:
          return true;

        // その他
        default:
          bool isSingle = false;
          try
          {
            isSingle = Encoding.GetEncoding(textInfo.ANSICodePage).IsSingleByte;
          }
          catch (Exception)
          {
            // If that encoding cannot be obtained, for example when the code pages provider is not
            // registered, a warning is logged and the culture is treated as single-byte.
            Logger.LogWarning("To make multi-byte functions more accurate, you need to register code page encoding for '" + textInfo.CultureName + "' before using this product. See https://docs.microsoft.com/en-us/dotnet/api/system.text.codepagesencodingprovider for instructions.");
            isSingle = true;
          }

          return isSingle;
      }
    }

    private static class CultureTextCache
    {
      private static readonly Dictionary<TextInfo, CultureTextInfo> s_table =
          new Dictionary<TextInfo, CultureTextInfo>();

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      public static CultureTextInfo GetOrCreate(TextInfo textInfo)
      {
        CultureTextInfo n = null;
        // On a cache miss, single-byte cultures get SingleByteCulture; among multi-byte cultures,
        // zh-CN and ja-JP use the embedded width tables and all others get MultiByteCulture.
        if (!s_table.TryGetValue(textInfo, out n))
        {
          if (DetectSingleByte(textInfo))
          {
            n = new SingleByteCulture(textInfo);
          }
          else
          {
            switch (textInfo.CultureName)
            {
              case "zh-CN":
                n = new SimplifiedChineseCulture(textInfo);
                break;
              case "ja-JP":
                n = new JapaneseCulture(textInfo);
                break;
              default:
                n = new MultiByteCulture(textInfo);
                break;
            }
          }

          // The entry is added only after construction succeeds, so a MultiByteCulture that throws
          // leaves nothing cached and the next call tries again.
          s_table.Add(textInfo, n);
        }

        return n;
      }
    }
  }

  internal class MultiByteCulture : CultureTextInfo
  {
    private readonly Encoding _encoding;

    public MultiByteCulture(TextInfo textInfo) :
        base(textInfo)
    {
      try
      {
        // If the code page encoding is unavailable, the failure is logged as an error and
        // rethrown, so the culture is not created.
        _encoding = Encoding.GetEncoding(textInfo.ANSICodePage);
      }
      catch (Exception)
      {
        Logger.LogError("To make multi-byte functions work, you need to register code page encoding for '" + textInfo.CultureName + "' before using this product. See https://docs.microsoft.com/en-us/dotnet/api/system.text.codepagesencodingprovider for instructions.");
        throw;
      }
    }

    public override CharWidth GetCharWidth(char ch)
    {
      int code = Convert.ToInt32(ch);
      // NUL, surrogate halves, the U+FDD0-U+FDEF noncharacters and U+FFFE and U+FFFF have no
      // width.
      if (code == 0 ||
          (code >= 0xD800 && code <= 0xDFFF) ||
          (code >= 0xFDD0 && code <= 0xFDEF) ||
          (code >= 0xFFFE && code <= 0xFFFF))
      {
        return CharWidth.None;
      }

      // Width is the char's byte count in the ANSI code page: 2 or more is Double, 1 is Single and
      // 0 is None.
      int n = _encoding.GetByteCount(Convert.ToString(ch));
      if (n > 1)
        return CharWidth.Double;
      if (n == 1)
        return CharWidth.Single;
      return CharWidth.None;
    }
  }

  internal class SingleByteCulture : CultureTextInfo
  {
    public SingleByteCulture(TextInfo textInfo) :
        base(textInfo)
    {
    }

    /// <summary>
    /// Every char counts as single width in these cultures, whatever its code.
    /// </summary>
    public override CharWidth GetCharWidth(char ch)
    {
      return CharWidth.Single;
    }
  }

  internal abstract class DoubleByteCulture : CultureTextInfo
  {
    private readonly System.Collections.BitArray _table;

    protected DoubleByteCulture(TextInfo textInfo) :
        base(textInfo)
    {
      // ResourceName is read inside the base constructor, before the subclass constructor body
      // runs, so an override must return a constant and not depend on instance fields.
      _table = InitializeTable(ResourceName);
    }

    protected abstract string ResourceName { get; }

    private static System.Collections.BitArray InitializeTable(string resourceName)
    {
      // 65536 >> 5 gives 2048 ints of 32 bits each, one bit per UTF-16 code unit, so the resource
      // must hold at least 8192 bytes or ReadInt32 throws EndOfStreamException.
      var tableBits = new Int32[65536 >> 5];

      using (var stream = global::GrapeCity.Documents.Excel.Resources.ResourceTable.OpenStream(resourceName))
      using (var br = new System.IO.BinaryReader(stream))
      {
        for (var i = 0; i < tableBits.Length; i++)
        {
          tableBits[i] = br.ReadInt32();
        }
      }

      // BitArray takes bit k from bit k % 32 of int k / 32, so the table is indexed directly by
      // the char code.
      return new System.Collections.BitArray(tableBits);
    }

    public override CharWidth GetCharWidth(char ch)
    {
      var code = Convert.ToInt32(ch);
      if (code == 0 ||
          (code >= 0xD800 && code <= 0xDFFF) ||
          (code >= 0xFDD0 && code <= 0xFDEF) ||
          (code >= 0xFFFE && code <= 0xFFFF))
      {
        return CharWidth.None;
      }

      return CheckTable(code, _table);
    }

    private static CharWidth CheckTable(int code, System.Collections.BitArray table)
    {
      var ret = CharWidth.None;
      if (code >= 0 && code < 65536)
      {
        // A set bit marks a double-width char, and codes outside 0-65535 give None.
        if (!table[code])
          ret = CharWidth.Single;
        else
          ret = CharWidth.Double;
      }

      return ret;
    }
  }

  internal class SimplifiedChineseCulture : DoubleByteCulture
  {
    public SimplifiedChineseCulture(TextInfo textInfo) :
        base(textInfo)
    {
    }

    protected override string ResourceName =>
        "GrapeCity.Documents.Excel.Resources.CultureData.DbcsData.zhCN.bin";
  }

  internal class JapaneseCulture : DoubleByteCulture
  {
    public JapaneseCulture(TextInfo textInfo) :
        base(textInfo)
    {
    }

    protected override string ResourceName =>
        "GrapeCity.Documents.Excel.Resources.CultureData.DbcsData.jaJP.bin";
  }
}
