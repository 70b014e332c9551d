/*
 * Holds an SVG element tree together with the document-wide state its elements share: an
 * id-to-element map, a class-to-elements map, a namespace prefix table, font and culture settings,
 * and per-name counters for generated ids. Static factories parse XML from a file, stream, string
 * or gzip-compressed svgz bytes through Load. Load builds the tree with a stack, gathers the text
 * of style elements into one stylesheet, and applies its rules once the tree is complete. Save
 * overloads and ToSvgz write the tree back out. Measure and the internal render methods build a
 * transform and viewport size from the root's intrinsic size and hand them to a bounding-box
 * calculator or a render context, all under a lock on the id map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Svg
{
  public class GcSvgDocument : IDisposable
  {
    /// <summary>
    /// Static font-name lists that serve as defaults for the five generic families; the public
    /// static properties return these same list objects.
    /// </summary>
    private static readonly List<string> defaultSerifFonts;

    private static readonly List<string> defaultSansSerifFonts;

    private static readonly List<string> defaultCursiveFonts;

    private static readonly List<string> defaultFantasyFonts;

    private static readonly List<string> defaultMonospaceFonts;

    /// <summary>
    /// Fallback viewport width and height, in pixels, used by Measure(PointF) and RenderToGraphics
    /// when the root has no usable intrinsic size.
    /// </summary>
    internal const float DefaultViewportSize = 384f;

    /// <summary>
    /// The root SVG element of the document.
    /// </summary>
    private SvgSvgElement rootSvg;

    /// <summary>
    /// Maps an id string to its element through RegisterId and UnregisterId. AssignId checks it so
    /// that generated ids don't collide, and it is also the lock object for measuring and
    /// rendering.
    /// </summary>
    private readonly Dictionary<string, SvgElement> idMap;

    /// <summary>
    /// Maps a class name to the elements registered under it; one element appears twice if it was
    /// registered twice.
    /// </summary>
    private readonly Dictionary<string, List<SvgElement>> classMap;

    private List<CultureInfo> cultures;

    /// <summary>
    /// Null means no explicit current color; the setter stores a currentColor value as null.
    /// </summary>
    private Nullable<SvgColor> currentColor;

    private FontCollection fontCollection;

    private FontFallbackScope fontFallbackScope;

    private bool restrictedFontLookup;

    /// <summary>
    /// Instance font lists start as null; the constructor does not copy the static defaults into
    /// them.
    /// </summary>
    private List<string> serifFonts;

    private List<string> sansSerifFonts;

    private List<string> cursiveFonts;

    private List<string> fantasyFonts;

    private List<string> monospaceFonts;

    /// <summary>
    /// Parallel arrays: prefixes[i] is bound to namespaceUris[i] for every i below prefixCount.
    /// Slots 0 to 2 hold the reserved svg, xlink and xml entries, and no method removes them.
    /// </summary>
    private string[] prefixes;

    private string[] namespaceUris;

    /// <summary>
    /// Number of live entries in the two namespace arrays, never below 3; slots at or past it are
    /// ignored even if still filled.
    /// </summary>
    private int prefixCount;

    /// <summary>
    /// Last number used for each element name by AssignId, so numbering resumes where it stopped
    /// instead of restarting at 1.
    /// </summary>
    private readonly Dictionary<string, int> elementIdCounters;

    private bool disposed;

    /// <summary>
    /// Text appended after the number in ids made by AssignId; null or empty adds nothing.
    /// </summary>
    internal string idSuffix;

    static GcSvgDocument()
    {
      defaultSerifFonts = new List<string>
      {
        "Times New Roman",
        "Times",
        "Cambria",
        "Georgia",
        "Big Caslon",
        "Bodoni MT",
        "Book Antiqua",
        "Bookman",
        "New Century Schoolbook",
        "Calisto MT",
        "Didot",
        "Garamond",
        "Goudy Old Style",
        "Hoefler Text",
        "Lucida Bright",
        "Palatino",
        "Perpetua",
        "Rockwell",
        "Baskerville",
        "Constantia",
        "MS PMincho",
        "Yu Mincho",
        "Batang",
        "Raanana",
      };
      defaultSansSerifFonts = new List<string>
      {
        "Arial",
        "Helvetica",
        "Helvetica CY",
        "Calibri",
        "Noto Sans",
        "Lucida Sans",
        "Gill Sans",
        "Century Gothic",
        "Candara",
        "Futura",
        "Franklin Gothic Medium",
        "Trebuchet MS",
        "Geneva",
        "Segoe UI",
        "Optima",
        "Avanta Garde",
        "Verdana",
        "Meiryo",
        "STHeiti",
        "Univers",
      };
      defaultCursiveFonts = new List<string>
      {
        "Corsiva",
        "Segoe Script",
        "Monotype Corsiva",
        "Freestyle Script",
        "Apple Chancery",
        "Zapf Chancery",
        "Zapfino",
        "Bradley Hand",
        "Brush Script MT",
        "Brush Script Std",
        "Snell Roundhan",
        "URW Chancery",
        "Coronet script",
        "Florence",
        "Parkavenue",
        "HGGyoshotai",
      };
      defaultFantasyFonts = new List<string>
      {
        "Impact",
        "Comic Sans",
        "Comic Sans MS",
        "Cracked",
        "HGPSoeiKakupoptai",
        "KufiStandardGK",
        "Curlz MT",
        "Brushstroke",
        "Luminari",
        "Chalkduster",
        "Jazz LET",
        "Blippo",
        "Stencil Std",
        "Marker Felt",
        "Trattatello",
        "Arnoldboecklin",
        "Oldtown",
        "Copperplate",
        "Papyrus",
      };
      defaultMonospaceFonts = new List<string>
      {
        "Consolas",
        "Courier New",
        "Andale Mono",
        "Ayuthaya",
        "Courier",
        "DejaVu Sans Mono",
        "Lucida Console",
        "Lucidatypewriter",
        "Lucida Sans Typewriter",
        "Monaco",
      };
    }

    /// <summary>
    /// Returns a list of default generic serif fonts.
    /// </summary>
    public static List<string> DefaultSerifFonts
    {
      // Returns the shared static list itself rather than a copy, so a change made through it is
      // seen by every later caller; the other four Default properties behave the same way.
      get
      {
        return defaultSerifFonts;
      }
    }

    /// <summary>
    /// Returns a list of default generic sans-serif fonts.
    /// </summary>
    public static List<string> DefaultSansSerifFonts
    {
      get
      {
        return defaultSansSerifFonts;
      }
    }

    /// <summary>
    /// Returns a list of default generic cursive fonts.
    /// </summary>
    public static List<string> DefaultCursiveFonts
    {
      get
      {
        return defaultCursiveFonts;
      }
    }

    /// <summary>
    /// Returns a list of default generic fantasy fonts.
    /// </summary>
    public static List<string> DefaultFantasyFonts
    {
      get
      {
        return defaultFantasyFonts;
      }
    }

    /// <summary>
    /// Returns a list of default generic monospace fonts.
    /// </summary>
    public static List<string> DefaultMonospaceFonts
    {
      get
      {
        return defaultMonospaceFonts;
      }
    }


    /// <summary>
    /// Creates new instance of SVGDocument.
    /// </summary>
    public GcSvgDocument() : this(true)
    {
    }

    /// <summary>
    /// Loaders pass false because Load only adopts a top-level svg element while rootSvg is still
    /// null; the public constructor passes true and gets an empty outermost root bound to this
    /// document.
    /// </summary>
    private GcSvgDocument(bool createRoot)
    {
      idMap = new Dictionary<string, SvgElement>();

      classMap = new Dictionary<string, List<SvgElement>>();

      elementIdCounters = new Dictionary<string, int>();

      // Both arrays start with room for eight entries; EnsureNamespaceCapacity grows them when
      // more are registered.
      string[] array = new string[8];

      namespaceUris = array;

      array[0] = ("http://www.w3.org/2000/svg");

      array[1] = ("http://www.w3.org/1999/xlink");

      array[2] = ("http://www.w3.org/XML/1998/namespace");

      array = new string[8];

      prefixes = array;

      array[0] = ("svg");

      array[1] = ("xlink");

      array[2] = ("xml");

      // Three reserved prefixes: svg, xlink, and xml.

      prefixCount = 3;

      if (createRoot)
      {
        SvgSvgElement root = new SvgSvgElement() { Outermost = true, Document = this };

        rootSvg = root;
      }
    }

    /// <summary>
    /// Releases the resources consumed by the SVGDocument.
    /// </summary>
    public void Dispose()
    {
      // A second call does nothing because disposed is already true; after the first call Measure
      // and the render methods throw ObjectDisposedException.
      if (!disposed)
      {
        disposed = true;

        rootSvg.br();

        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Indicates whether the object has been disposed.
    /// </summary>
    public bool IsDisposed
    {
      get
      {
        return disposed;
      }
    }


    /// <summary>
    /// The root SVG element of the document.
    /// </summary>
    public SvgSvgElement RootSvg
    {
      get
      {
        return rootSvg;
      }
    }


    public Nullable<SvgColor> CurrentColor
    {
      get
      {
        return currentColor;
      }

      set
      {
        // currentColor: inherit behaves same as the initial color specified
        // by the CSS color property at the start of the color computation

        if (value != null)
        {
          // Any value flagged IsCurrentColor is stored as null, so the getter never hands back a
          // currentColor value.
          if (value.Value.IsCurrentColor)
          {
            value = null;
          }
        }

        currentColor = value;
      }
    }


    /// <summary>
    /// Gets or sets a list of cultures used by the document.
    /// </summary>
    public List<CultureInfo> Cultures
    {
      get
      {
        return cultures;
      }

      set
      {
        cultures = value;
      }
    }


    /// <summary>
    /// Gets or sets a cached <see cref="FontCollection"/> object that is used as the primary
    /// font collection for the document.
    /// </summary>
    public FontCollection FontCollection
    {
      get
      {
        return fontCollection;
      }

      set
      {
        fontCollection = value;
      }
    }


    /// <summary>
    /// Gets or sets whether the font lookup is restricted.
    /// </summary>
    /// <seealso cref="FontCollection"/>
    public bool RestrictedFontLookup
    {
      get
      {
        return restrictedFontLookup;
      }

      set
      {
        restrictedFontLookup = value;
      }
    }


    /// <summary>
    /// Gets or sets the setting that defines which fonts the common text layout engine
    /// will use when a code point cannot be displayed using any available font.
    /// </summary>
    public FontFallbackScope FontFallbackScope
    {
      get
      {
        return fontFallbackScope;
      }

      set
      {
        fontFallbackScope = value;
      }
    }


    /// <summary>
    /// Gets or sets serif fonts. This value contains a list of serif fonts used by <see cref="CssFontFamilies.Serif"/> generic font family.
    /// </summary>
    /// <seealso cref="FontFallbackScope"/>
    /// <seealso cref="RestrictedFontLookup"/>
    /// <seealso cref="SansSerifFonts"/>
    /// <seealso cref="CursiveFonts"/>
    /// <seealso cref="FantasyFonts"/> 
    /// <seealso cref="MonospaceFonts"/>
    public List<string> SerifFonts
    {
      get
      {
        return serifFonts;
      }

      set
      {
        serifFonts = value;
      }
    }

    /// <summary>
    /// Gets or sets sans-serif fonts. This value contains a list of sans-serif fonts used by <see cref="CssFontFamilies.SansSerif"/> generic font family.
    /// </summary>
    /// <seealso cref="FontFallbackScope"/>
    /// <seealso cref="RestrictedFontLookup"/>
    /// <seealso cref="SerifFonts"/>
    /// <seealso cref="CursiveFonts"/>
    /// <seealso cref="FantasyFonts"/> 
    /// <seealso cref="MonospaceFonts"/>
    public List<string> SansSerifFonts
    {
      get
      {
        return sansSerifFonts;
      }

      set
      {
        sansSerifFonts = value;
      }
    }

    /// <summary>
    /// Gets or sets cursive fonts. This value contains a list of cursive fonts used by <see cref="CssFontFamilies.Cursive"/> generic font family.
    /// </summary>
    /// <seealso cref="FontFallbackScope"/>
    /// <seealso cref="RestrictedFontLookup"/>
    /// <seealso cref="SerifFonts"/>
    /// <seealso cref="SansSerifFonts"/>
    /// <seealso cref="FantasyFonts"/> 
    /// <seealso cref="MonospaceFonts"/>
    public List<string> CursiveFonts
    {
      get
      {
        return cursiveFonts;
      }

      set
      {
        cursiveFonts = value;
      }
    }

    /// <summary>
    /// Gets or sets fantasy fonts. This value contains a list of fantasy fonts used by <see cref="CssFontFamilies.Fantasy"/> generic font family.
    /// </summary>
    /// <seealso cref="FontFallbackScope"/>
    /// <seealso cref="RestrictedFontLookup"/>
    /// <seealso cref="SerifFonts"/>
    /// <seealso cref="SansSerifFonts"/>
    /// <seealso cref="CursiveFonts"/> 
    /// <seealso cref="MonospaceFonts"/>
    public List<string> FantasyFonts
    {
      get
      {
        return fantasyFonts;
      }

      set
      {
        fantasyFonts = value;
      }
    }

    /// <summary>
    /// Gets or sets monospace fonts. This value contains a list of monospace fonts used by <see cref="CssFontFamilies.Monospace"/> generic font family.
    /// </summary>
    /// <seealso cref="FontFallbackScope"/>
    /// <seealso cref="RestrictedFontLookup"/>
    /// <seealso cref="SerifFonts"/>
    /// <seealso cref="SansSerifFonts"/>
    /// <seealso cref="CursiveFonts"/> 
    /// <seealso cref="FantasyFonts"/>
    public List<string> MonospaceFonts
    {
      get
      {
        return monospaceFonts;
      }

      set
      {
        monospaceFonts = value;
      }
    }


    /// <summary>
    /// Opens the file read-only while letting other readers share it, and starts from a document
    /// without a root so that Load can take the svg element from the file.
    /// </summary>
    public static GcSvgDocument FromFile(string path)
    {
      GcSvgDocument document = new GcSvgDocument(false);

      using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        using (XmlTextReader reader = new XmlTextReader(fileStream))
        {
          // With no resolver nothing outside the input is fetched, while ExpandEntities still
          // replaces entity references with their text.
          reader.XmlResolver = null;
          reader.EntityHandling = EntityHandling.ExpandEntities;

          document.Load(reader);
        }
      }

      return document;
    }

    public static GcSvgDocument FromStream(Stream stream)
    {
      GcSvgDocument document = new GcSvgDocument(false);

      using (XmlTextReader reader = new XmlTextReader(stream))
      {
        reader.XmlResolver = null;
        reader.EntityHandling = EntityHandling.ExpandEntities;

        document.Load(reader);
      }

      return document;
    }

    public static GcSvgDocument FromStream(
      Stream stream,
      bool leaveOpen
    )
    {
      // With leaveOpen false this is the plain FromStream path. Otherwise a StreamReader that
      // leaves the stream open reads the whole stream into a string, detecting a byte order mark
      // and falling back to UTF-8, and FromString parses that string.
      if (!leaveOpen)
      {
        return FromStream(stream);
      }

      string text;

      using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
      {
        text = streamReader.ReadToEnd();
      }

      return FromString(text);
    }

    public static GcSvgDocument FromString(string svgData)
    {
      if (svgData == null)
      {
        throw new ArgumentNullException("svgData");
      }

      GcSvgDocument document = new GcSvgDocument(false);

      using (StringReader stringReader = new StringReader(svgData))
      {
        using (XmlTextReader reader = new XmlTextReader(stringReader))
        {
          reader.XmlResolver = null;
          reader.EntityHandling = EntityHandling.ExpandEntities;

          document.Load(reader);
        }
      }

      return document;
    }

    /// <summary>
    /// Unpacks gzip-wrapped SVG in memory. It checks the header, reads the uncompressed size from
    /// the trailer and skips optional header fields by their flag bits. It then inflates the
    /// deflate body into a buffer of exactly that size, strips a byte order mark and parses the
    /// text with FromString.
    /// </summary>
    public static unsafe GcSvgDocument FromSvgz(byte[] svgzData)
    {
      if (svgzData == null)
      {
        throw new ArgumentNullException("svgzData");
      }

      int end = svgzData.Length;

      // Bytes 31, 139 and 8 are the gzip magic number followed by the deflate method; input
      // shorter than 14 bytes is rejected before any other index is read.
      if (end < 14 ||
        svgzData[0] != 31 || svgzData[1] != 139 || svgzData[2] != 8)
      {
        throw SvgException.NotSvgzFormat("FromSvgz");
      }

      // The last four bytes hold the uncompressed size, little-endian; for example, trailing bytes
      // 0x10, 0x27, 0, 0 give 10000. A size of 2^31 or more turns negative after the shift by 24
      // and fails the check below, as does any size under 3, which the byte order mark test relies
      // on when it reads three bytes.
      end = end - 4;

      int length = svgzData[end];
      length |= svgzData[end + 1] << 8;
      length |= svgzData[end + 2] << 16;
      length |= svgzData[end + 3] << 24;

      if (length < 3)
      {
        throw SvgException.NoSvgContent();
      }

      // Steps end back over the four-byte checksum, so the compressed body lies between start and
      // end; start begins right after the fixed 10-byte header.
      end = end - 4;

      int flags = svgzData[3];
      int start = 10;

      // Optional header parts are skipped in gzip order. Bit 4 marks a length-prefixed extra
      // field, bit 8 a zero-terminated file name, bit 16 a zero-terminated comment and bit 2 a
      // two-byte header checksum. A huge extra length only pushes start past end, which the range
      // check below catches.
      if ((flags & 4) != 0)
      {
        if (start + 2 > end)
        {
          throw SvgException.NotSvgzFormat("FromSvgz");
        }

        int extraLength = svgzData[start];
        extraLength |= svgzData[start + 1] << 8;
        start = start + extraLength + 2;
      }
      if ((flags & 8) != 0)
      {
        // Scanning stops at end if no terminator is found; the increment that follows then puts
        // start past end, and the check below rejects it.
        for (; start < end && svgzData[start] != 0; start++)
        {
        }
        start++;
      }
      if ((flags & 16) != 0)
      {
        for (; start < end && svgzData[start] != 0; start++)
        {
        }
        start++;
      }
      if ((flags & 2) != 0)
      {
        start = start + 2;
      }

      // Deflate cannot expand data by more than a factor of 1032,
      // so a larger stated size does not describe the compressed data.
      if (start > end || length > (long)(end - start) * 1032)
      {
        throw SvgException.NotSvgzFormat("FromSvgz");
      }

      // The buffer is sized from the trailer value, so the stated size decides how many bytes are
      // inflated.
      byte[] inflated = new byte[length];

      // Pinning the array lets UnmanagedMemoryStream read just the compressed range without
      // copying it; with leaveOpen set, the DeflateStream leaves that stream to be disposed by its
      // own using block.
      fixed (byte* data = svgzData)
      {
        using (UnmanagedMemoryStream compressedStream = new UnmanagedMemoryStream(data + start, end - start))
        {
          using (DeflateStream deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress, true))
          {
            BitFlags.bj(deflateStream, inflated, 0, length);
          }
        }
      }

      int cookedStart = 0;
      int cookedLength = length;
      Encoding encoding = null;

      int b0 = inflated[0];
      int b1 = inflated[1];
      int b2 = inflated[2];

      // EF BB BF selects UTF-8, FE FF big-endian UTF-16 and FF FE little-endian UTF-16, and the
      // mark is left out of the decoded text; without a mark the bytes are decoded as UTF-8.
      if (b0 == 239 && b1 == 187 && b2 == 191)
      {
        encoding = Encoding.UTF8;
        cookedStart = 3;
        cookedLength = cookedLength - 3;
      }
      else if (b0 == 254 && b1 == 255)
      {
        encoding = Encoding.BigEndianUnicode;
        cookedStart = 2;
        cookedLength = cookedLength - 2;
      }
      else if (b0 == 255 && b1 == 254)
      {
        encoding = Encoding.Unicode;
        cookedStart = 2;
        cookedLength = cookedLength - 2;
      }
      else
      {
        encoding = Encoding.UTF8;
      }

      return FromString(encoding.GetString(inflated, cookedStart, cookedLength));
    }


    /// <summary>
    /// Every Save overload calls CreateAttributes on the root before writing and
    /// ClearNamespacePrefixes on it afterwards; only the output target and the optional writer
    /// settings differ, and null settings leave XmlWriter.Create at its defaults.
    /// </summary>
    public void Save(
      string path,
      XmlWriterSettings settings = null
    )
    {
      rootSvg.CreateAttributes();

      if (settings == null)
      {
        using (XmlWriter writer = XmlWriter.Create(path))
        {
          rootSvg.WriteElement(writer);
        }
      }
      else
      {
        using (XmlWriter writer = XmlWriter.Create(path, settings))
        {
          rootSvg.WriteElement(writer);
        }
      }

      rootSvg.ClearNamespacePrefixes();
    }


    public void Save(
      Stream stream,
      XmlWriterSettings settings = null
    )
    {
      rootSvg.CreateAttributes();

      if (settings == null)
      {
        using (XmlWriter writer = XmlWriter.Create(stream))
        {
          rootSvg.WriteElement(writer);

          // Flushes so that all buffered output has reached the caller's stream before the writer
          // is disposed.
          writer.Flush();
        }
      }
      else
      {
        using (XmlWriter writer = XmlWriter.Create(stream, settings))
        {
          rootSvg.WriteElement(writer);

          writer.Flush();
        }
      }

      rootSvg.ClearNamespacePrefixes();
    }


    public void Save(
      StringBuilder sb,
      XmlWriterSettings settings = null
    )
    {
      rootSvg.CreateAttributes();

      if (settings == null)
      {
        using (XmlWriter writer = XmlWriter.Create(sb))
        {
          rootSvg.WriteElement(writer);
          writer.Flush();
        }
      }
      else
      {
        using (XmlWriter writer = XmlWriter.Create(sb, settings))
        {
          rootSvg.WriteElement(writer);
          writer.Flush();
        }
      }
      rootSvg.ClearNamespacePrefixes();
    }


    public void Save(
      TextWriter tw,
      XmlWriterSettings settings = null
    )
    {
      rootSvg.CreateAttributes();

      if (settings == null)
      {
        using (XmlWriter writer = XmlWriter.Create(tw))
        {
          rootSvg.WriteElement(writer);
          writer.Flush();
        }
      }
      else
      {
        using (XmlWriter writer = XmlWriter.Create(tw, settings))
        {
          rootSvg.WriteElement(writer);
          writer.Flush();
        }
      }
      rootSvg.ClearNamespacePrefixes();
    }

    /// <summary>
    /// Produces the format FromSvgz reads. The document is saved as UTF-8 with no byte order mark
    /// and no XML declaration, then emitted as a 10-byte gzip header, a deflate body and an 8-byte
    /// trailer.
    /// </summary>
    public byte[] ToSvgz()
    {
      byte[] result = null;

      using (MemoryStream uncompressedStream = new MemoryStream())
      {
        // CloseOutput closes the MemoryStream when the writer is disposed; ToArray still works on
        // a closed MemoryStream, so the bytes are taken afterwards.
        Save(uncompressedStream, new XmlWriterSettings()
        {
          Encoding = new UTF8Encoding(false),
          OmitXmlDeclaration = true,
          CloseOutput = true
        });

        result = uncompressedStream.ToArray();
      }

      int length = result.Length;

      // The value held in crc becomes the first four trailer bytes, the field gzip reserves for a
      // CRC-32 of the uncompressed data.
      uint crc = PixelOps.gx(result, length);

      // Header bytes: magic 31 and 139, method 8 for deflate, flags and modification time left
      // zero, and byte 8 set to 2, the extra-flags value gzip uses for maximum compression; byte 9
      // stays 0.
      byte[] header = new byte[10];
      header[0] = 31;
      header[1] = 139;
      header[2] = 8;
      header[8] = 2;

      using (MemoryStream compressedStream = new MemoryStream())
      {
        compressedStream.Write(header, 0, 10);

        // leaveOpen keeps the MemoryStream usable after the DeflateStream is gone. The trailer is
        // written only after this using block ends, because disposing the DeflateStream finishes
        // the compressed data.
        using (DeflateStream deflateStream = new DeflateStream(compressedStream,
          CompressionLevel.Optimal, true))
        {
          deflateStream.Write(result, 0, length);

          deflateStream.Flush();
        }

        // The header array is reused for the trailer: four bytes of crc, then the uncompressed
        // length, both little-endian. For example, a length of 70000 (0x11170) is written as 0x70,
        // 0x11, 0x01, 0x00.
        header[0] = (byte)crc;
        header[1] = (byte)(crc >> 8);
        header[2] = (byte)(crc >> 16);
        header[3] = (byte)(crc >> 24);
        crc = (uint)length;

        header[4] = (byte)crc;
        header[5] = (byte)(crc >> 8);
        header[6] = (byte)(crc >> 16);
        header[7] = (byte)(crc >> 24);

        compressedStream.Write(header, 0, 8);
        compressedStream.Flush();

        result = compressedStream.ToArray();
      }

      return result;
    }


    /// <summary>
    /// A null or empty id returns null rather than throwing.
    /// </summary>
    public SvgElement GetElementByID(string id)
    {
      if (!string.IsNullOrEmpty(id) && idMap.TryGetValue(id, out SvgElement element))
      {
        return element;
      }

      return null;
    }

    /// <summary>
    /// Returns the list held in the class map itself, so later registrations and removals show up
    /// in it; an unknown, null or empty name gets a new empty list on every call.
    /// </summary>
    public IReadOnlyList<SvgElement> GetElementsByClass(string className)
    {
      if (!string.IsNullOrEmpty(className) && classMap.TryGetValue(className, out List<SvgElement> list))
      {
        return list;
      }

      return new List<SvgElement>();
    }


    public SizeF GetIntrinsicSize(SvgLengthUnits units)
    {
      // Passing -1 for both viewport sizes selects, for each length, the measure that takes no
      // viewport.
      return GetIntrinsicSize(units, -1, -1);
    }

    /// <summary>
    /// The root's width and height are resolved first. If either comes out negative, both are taken
    /// from the viewBox when one is present, and the pixel result is then converted at 96 pixels
    /// per inch.
    /// </summary>
    private SizeF GetIntrinsicSize(
      SvgLengthUnits units,
      float viewportWidth,
      float viewportHeight
    )
    {
      SvgSvgElement svg = rootSvg;
      SvgLength svgWidth = svg.GetWidth();
      SvgLength svgHeight = svg.GetHeight();

      float width = viewportWidth < 0 ? svgWidth.b() : svgWidth.c(viewportWidth);
      float height = viewportHeight < 0 ? svgHeight.b() : svgHeight.c(viewportHeight);

      if (width < 0 || height < 0)
      {
        SvgAttribute attribute = svg.bi(SvgAttributeType.ViewBox);

        SvgViewBoxAttribute viewBoxAttribute = attribute as SvgViewBoxAttribute;
        if (viewBoxAttribute != null)
        {
          width = viewBoxAttribute.ViewBox.Width;

          height = viewBoxAttribute.ViewBox.Height;
        }
      }

      // Width must be at least 0.0001 and height must be above it, or SizeF.Empty is returned. For
      // example, 192 by 96 pixels gives 2 by 1 inches, 5.08 by 2.54 centimeters, 144 by 72 points
      // or 12 by 6 picas.
      if (width >= 0.0001f && height > 0.0001f)
      {
        switch (units)
        {
          case SvgLengthUnits.Pixels:
            return new SizeF(width, height);

          case SvgLengthUnits.Centimeters:
            return new SizeF(width * 2.54f / 96f, height * 2.54f / 96f);

          case SvgLengthUnits.Millimeters:
            return new SizeF(width * 25.4f / 96f, height * 25.4f / 96f);

          case SvgLengthUnits.Inches:
            return new SizeF(width / 96, height / 96);

          case SvgLengthUnits.Points:
            return new SizeF(width * 72 / 96, height * 72 / 96);

          case SvgLengthUnits.Picas:
            return new SizeF(width * 6 / 96, height * 6 / 96);

          // Units with no fixed ratio to pixels, such as Percentage, throw.
          default:
            throw SvgException.LengthUnitNotAllowed(units, "GetIntrinsicSize");
        }
      }

      return SizeF.Empty;
    }

    /// <summary>
    /// Returns the decorated bounding box of the whole drawing as placed at viewportPosition on a
    /// surface of the given resolution.
    /// </summary>
    public RectangleF Measure(
      PointF viewportPosition,
      float graphicsResolution = 96
    )
    {
      if (disposed)
      {
        throw new ObjectDisposedException("GcSvgDocument");
      }

      RectangleF result;

      lock (idMap)
      {
        Matrix matrix = Matrix.Identity;

        if (viewportPosition.X != 0 || viewportPosition.Y != 0)
        {
          matrix = matrix.Translate(viewportPosition.X, viewportPosition.Y);
        }

        // Resolution is taken relative to 96 dpi; at 144 the drawing is scaled by 1.5.
        if (graphicsResolution != 96)
        {
          matrix = matrix.Scale(graphicsResolution / 96);
        }

        float width = -1, height = -1;

        // With no usable intrinsic size the viewport falls back to 384 by 384; otherwise -1 is
        // passed for both sizes.
        if (GetIntrinsicSize(SvgLengthUnits.Pixels, -1, -1).IsEmpty)
        {
          width = DefaultViewportSize;

          height = DefaultViewportSize;
        }

        rootSvg.ci();

        SvgBoundingBoxCalculator calculator = new SvgBoundingBoxCalculator(this, SvgBoundingBoxType.Decorated, true, matrix, width, height,
          SvgLengthUnits.Number, 16);

        rootSvg.Arrange(calculator, false);

        // If no bounds were found, a zero-size rectangle at viewportPosition is returned.
        if (calculator.HasBounds)
        {
          result = new RectangleF(calculator.BoundsLeft, calculator.BoundsTop, calculator.BoundsRight - calculator.BoundsLeft, calculator.BoundsBottom - calculator.BoundsTop);
        }
        else
        {
          result = new RectangleF(viewportPosition.X, viewportPosition.Y, 0, 0);
        }
      }

      return result;
    }


    /// <summary>
    /// Fits the drawing into viewportRect with the same rules as RenderToGraphicsRect and returns
    /// the resulting bounds. A rectangle narrower or shorter than 0.0001 gives an empty rectangle
    /// at its corner without measuring.
    /// </summary>
    public RectangleF Measure(RectangleF viewportRect)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("GcSvgDocument");
      }

      RectangleF result;

      lock (idMap)
      {
        Matrix matrix = Matrix.Identity;

        if (viewportRect.X != 0 || viewportRect.Y != 0)
        {
          matrix = matrix.Translate(viewportRect.X, viewportRect.Y);
        }

        if (viewportRect.Width < 0.0001f || viewportRect.Height < 0.0001f)
        {
          result = new RectangleF(viewportRect.X, viewportRect.Y, 0, 0);
        }
        else
        {
          SvgSvgElement svg = rootSvg;

          float width = -1, height = -1;
          // A percentage width or height resolves against the rectangle, so that side of the
          // rectangle is used both for the intrinsic size and as the viewport passed on.
          if (svg.GetWidth().Units == SvgLengthUnits.Percentage)
          {
            width = viewportRect.Width;
          }
          if (svg.GetHeight().Units == SvgLengthUnits.Percentage)
          {
            height = viewportRect.Height;
          }

          SizeF scaleBase = GetIntrinsicSize(SvgLengthUnits.Pixels, width, height);
          // Each axis is scaled separately to fill the rectangle. For example, a 200 by 100
          // drawing in a 400 by 100 rectangle gets a 2 by 1 scale, so the aspect ratio is not kept
          // here. With no intrinsic size, the rectangle size becomes the viewport and no scale is
          // applied.
          if (!scaleBase.IsEmpty)
          {
            matrix = matrix.Scale(viewportRect.Width / scaleBase.Width, viewportRect.Height / scaleBase.Height);
          }
          else
          {
            width = viewportRect.Width;
            height = viewportRect.Height;
          }

          svg.ci();

          SvgBoundingBoxCalculator calculator = new SvgBoundingBoxCalculator(this, SvgBoundingBoxType.Decorated, true, matrix, width, height,
            SvgLengthUnits.Number, 16);

          rootSvg.Arrange(calculator, false);
          if (calculator.HasBounds)
          {
            result = new RectangleF(calculator.BoundsLeft, calculator.BoundsTop, calculator.BoundsRight - calculator.BoundsLeft, calculator.BoundsBottom - calculator.BoundsTop);
          }
          else
          {
            result = new RectangleF(viewportRect.X, viewportRect.Y, 0, 0);
          }
        }
      }

      return result;
    }


    /// <summary>
    /// Binds a trimmed prefix to a namespace URI. Registering an existing pair again does nothing;
    /// a known prefix with another URI throws DuplicatePrefix, and a second prefix for a bound URI
    /// throws MultiplePrefixes. The reserved svg, xlink and xml entries take part in these checks.
    /// </summary>
    public void RegisterNamespacePrefix(string prefix,
        string ns)
    {
      if (prefix == null)
      {
        throw new ArgumentNullException("prefix");
      }

      prefix = prefix.Trim();
      // A prefix that is empty after trimming is rejected.
      if (prefix.Length == 0)
      {
        throw SvgException.DuplicatePrefix(prefix);
      }

      if (ns == null)
      {
        throw new ArgumentNullException("ns");
      }

      string[] prefixArray = prefixes;

      string[] uriArray = namespaceUris;

      int count = prefixCount;

      for (int index = 0; index < count; index++)
      {
        if (prefixArray[index] == prefix)
        {
          if (uriArray[index] == ns)
            // Prefix/Uri pair is already stored, all good
            return;

          throw SvgException.DuplicatePrefix(prefix);
        }
        else if (uriArray[index] == ns)
        {
          throw SvgException.MultiplePrefixes(prefixArray[index], prefix, prefix);
        }
      }

      // Ensure there is enough room to store a new entry, this will grow as needed
      EnsureNamespaceCapacity(count);

      // Store new Prefix/Uri pair
      namespaceUris[count] = ns;
      prefixes[count] = prefix;

      // Increment the number of stored entries
      prefixCount = count + 1;
    }

    /// <summary>
    /// Returns true only when the trimmed prefix was found and removed. The search starts at index
    /// 3, so the reserved prefixes can't be removed and asking for one returns false.
    /// </summary>
    public bool UnregisterNamespacePrefix(
      string prefix
    )
    {
      if (prefix == null)
      {
        throw new ArgumentNullException("prefix");
      }

      prefix = prefix.Trim();
      if (prefix.Length > 0)
      {
        string[] prefixArray = prefixes;

        int count = prefixCount;

        int last = count - 1;
        for (int index = 3; index < count; index++)
        {
          if (prefixArray[index] == prefix)
          {
            // The last entry moves into the freed slot, so removal changes the order. For example,
            // removing a from svg, xlink, xml, a, b, c leaves svg, xlink, xml, c, b.
            if (index < last)
            {
              prefixArray[index] = prefixArray[last];
              namespaceUris[index] = namespaceUris[last];
            }

            prefixCount = last;
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Drops every prefix except the three reserved ones; old entries stay in the arrays but lie
    /// past prefixCount and get overwritten by later registrations.
    /// </summary>
    public void ClearNamespacePrefixes()
    {
      prefixCount = 3;
    }

    /// <summary>
    /// Builds a new array of the live prefixes with the reserved ones first, so the caller can't
    /// change the table through it.
    /// </summary>
    public string[] GetNamespacePrefixes()
    {
      string[] prefixArray = prefixes;

      int count = prefixCount;

      string[] result = new string[count];

      result[0] = prefixArray[0];
      result[1] = prefixArray[1];
      result[2] = prefixArray[2];

      for (int index = 3; index < count; index++)
      {
        result[index] = prefixArray[index];
      }

      return result;
    }

    public string GetNamespaceByPrefix(
      string prefix
    )
    {
      if (prefix == null)
      {
        throw new ArgumentNullException("prefix");
      }

      // The prefix is trimmed, and an empty or unknown prefix returns null.
      prefix = prefix.Trim();
      if (prefix.Length > 0)
      {
        string[] prefixArray = prefixes;

        for (int count = prefixCount, index = 0; index < count; index++)
        {
          if (prefixArray[index] == prefix)
            return namespaceUris[index];
        }
      }
      return null;
    }

    public string GetPrefixByNamespace(
      string ns
    )
    {
      if (ns == null)
      {
        throw new ArgumentNullException("ns");
      }

      // The URI is compared exactly, without trimming, and the reserved entries are searched too;
      // an unknown URI returns null.
      string[] uriArray = namespaceUris;

      for (int count = prefixCount, index = 0; index < count; index++)
      {
        if (uriArray[index] == ns)
          return prefixes[index];
      }

      return null;
    }


    /// <summary>
    /// Unlike RegisterNamespacePrefix, a clash is not an error here: if either the prefix or the
    /// URI is already in the table, nothing is added.
    /// </summary>
    internal void AddNamespaceIfMissing(
      string prefix,
      string ns
    )
    {
      string[] prefixArray = prefixes;

      string[] uriArray = namespaceUris;

      int count = prefixCount;

      for (int index = 0; index < count; index++)
      {
        if (prefixArray[index] == prefix || uriArray[index] == ns)
        {
          return;
        }
      }

      EnsureNamespaceCapacity(count);

      namespaceUris[count] = ns;
      prefixes[count] = prefix;
      prefixCount = count + 1;
    }

    /// <summary>
    /// Returns the prefix already bound to ns, or makes up and registers the first free name of the
    /// form ns1, ns2 and so on. For example, with ns1 and ns2 taken the loop tries both and settles
    /// on ns3; only slots from index 3 are checked, since svg, xlink and xml can't match that form.
    /// </summary>
    internal string GetOrCreatePrefix(string ns)
    {
      string[] prefixArray = prefixes;

      string[] uriArray = namespaceUris;

      int count = prefixCount;

      for (int index = 0; index < count; index++)
      {
        if (uriArray[index] == ns)
        {
          return prefixArray[index];
        }
      }

      int number = 1;

      string prefix;
      bool found;
      do
      {
        prefix = "ns" + number;

        found = false;
        for (int index = 3; index < count; index++)
        {
          if (prefixArray[index] == prefix)
          {
            found = true;
            break;
          }
        }

        number++;
      } while (found);

      EnsureNamespaceCapacity(count);

      namespaceUris[count] = ns;
      prefixes[count] = prefix;
      prefixCount = count + 1;

      return prefix;
    }


    /// <summary>
    /// Called with the index about to be written. Capacity grows four slots at a time, from 8 to
    /// 12, 16 and so on up to 4096, and only the live entries are copied. Writing index 4096 would
    /// need 4100 slots, so it throws SuspiciousNamespaceCount with 4097.
    /// </summary>
    private void EnsureNamespaceCapacity(int index)
    {
      int capacity = prefixes.Length;

      if (index >= capacity)
      {
        int newCapacity = capacity + 4;
        if (newCapacity > 4096)
        {
          throw SvgException.SuspiciousNamespaceCount(index + 1);
        }

        string[] newPrefixes = new string[newCapacity];
        string[] newUris = new string[newCapacity];

        Array.Copy(prefixes, newPrefixes, prefixCount);
        Array.Copy(namespaceUris, newUris, prefixCount);
        prefixes = newPrefixes;
        namespaceUris = newUris;
      }
    }


    /// <summary>
    /// Draws the document at position, starting from the transform the graphics already has. The
    /// saved transform is put back in the finally block, so the caller's transform is restored even
    /// if rendering throws.
    /// </summary>
    internal void RenderToGraphics(GcGraphics graphics, PointF position)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("GcSvgDocument");
      }

      lock (idMap)
      {
        Matrix3x2 currentTransform = graphics.Transform;

        Matrix matrix = new Matrix(currentTransform);

        if (position.X != 0 || position.Y != 0)
        {
          matrix = matrix.Translate(position.X, position.Y);
        }

        if (graphics.Resolution != 96)
        {
          matrix = matrix.Scale(graphics.Resolution / 96);
        }

        float width = -1, height = -1;

        // Uses the same 384 by 384 fallback as Measure(PointF) when the root has no usable size.
        if (GetIntrinsicSize(SvgLengthUnits.Pixels).IsEmpty)
        {
          width = DefaultViewportSize;
          height = DefaultViewportSize;
        }

        rootSvg.ci();

        SvgRenderContext2 context = new SvgRenderContext2(this, graphics, matrix, width, height);

        try
        {
          rootSvg.Render(context);
        }
        finally
        {
          graphics.Transform = currentTransform;
        }
      }
    }
    /// <summary>
    /// Fits the drawing into targetRect with the same per-axis scaling as Measure(RectangleF); a
    /// rectangle narrower or shorter than 0.0001 draws nothing.
    /// </summary>
    internal void RenderToGraphicsRect(GcGraphics graphics, RectangleF targetRect)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("GcSvgDocument");
      }

      lock (idMap)
      {
        Matrix3x2 currentTransform = graphics.Transform;

        Matrix matrix = new Matrix(currentTransform);

        if (targetRect.X != 0 || targetRect.Y != 0)
        {
          matrix = matrix.Translate(targetRect.X, targetRect.Y);
        }

        if (targetRect.Width >= 0.0001f && targetRect.Height >= 0.0001f)
        {
          SvgSvgElement svg = rootSvg;

          float width = -1, height = -1;
          if (svg.GetWidth().Units == SvgLengthUnits.Percentage)
          {
            width = targetRect.Width;
          }
          if (svg.GetHeight().Units == SvgLengthUnits.Percentage)
          {
            height = targetRect.Height;
          }

          SizeF scaleBase = GetIntrinsicSize(SvgLengthUnits.Pixels, width, height);
          if (!scaleBase.IsEmpty)
          {
            matrix = matrix.Scale(targetRect.Width / scaleBase.Width, targetRect.Height / scaleBase.Height);
          }
          else
          {
            width = targetRect.Width;
            height = targetRect.Height;
          }

          svg.ci();

          SvgRenderContext2 context = new SvgRenderContext2(this, graphics, matrix, width, height);
          try
          {
            svg.Render(context);
          }
          finally
          {
            graphics.Transform = currentTransform;
          }
        }
      }
    }


    /// <summary>
    /// Prepares an existing calculator to measure the drawing fitted into rect. It starts from the
    /// calculator's transform, adds the rect offset and the same per-axis scale as
    /// Measure(RectangleF), passes the transform and viewport size on, and arranges the root. If
    /// rect is narrower or shorter than 0.0001, nothing is applied or arranged.
    /// </summary>
    internal void PrepareMeasureRect(SvgBoundingBoxCalculator calculator, RectangleF rect)
    {
      Matrix matrix = calculator.Transform;

      if (rect.X != 0 || rect.Y != 0)
      {
        matrix = matrix.Translate(rect.X, rect.Y);
      }

      if (rect.Width >= 0.0001f && rect.Height >= 0.0001f)
      {
        SvgSvgElement svg = rootSvg;

        svg.ci();

        float width = -1, height = -1;
        if (svg.GetWidth().Units == SvgLengthUnits.Percentage)
        {
          width = rect.Width;
        }
        if (svg.GetHeight().Units == SvgLengthUnits.Percentage)
        {
          height = rect.Height;
        }

        SizeF scaleBase = GetIntrinsicSize(SvgLengthUnits.Pixels, width, height);
        if (!scaleBase.IsEmpty)
        {
          matrix = matrix.Scale(rect.Width / scaleBase.Width, rect.Height / scaleBase.Height);
        }
        else
        {
          width = rect.Width;
          height = rect.Height;
        }

        calculator.ApplyTransform(matrix);

        calculator.Translate(width, height);

        svg.Arrange(calculator, false);
      }
    }


    /// <summary>
    /// Builds the tree from a forward-only reader; the element on top of the stack receives each
    /// new child. contentDepth starts at -1 and rises for each open element whose type is flagged
    /// in NumberFormatter.goa, and text nodes are kept only while it is 0 or more.
    /// </summary>
    private void Load(XmlReader reader)
    {
      StringBuilder css = null;

      Stack<SvgElement> stack = new Stack<SvgElement>();
      int contentDepth = -1;

      while (reader.Read())
      {
        XmlNodeType nodeType = reader.NodeType;

        if (nodeType == XmlNodeType.Element)
        {
          string localName = reader.LocalName;

          string nsUri = reader.NamespaceURI;

          SvgElement element;
          // Elements in the SVG namespace or in no namespace go through the element factory; any
          // other namespace gives an SvgCustomElement that keeps its local name and URI.
          if (nsUri == "http://www.w3.org/2000/svg" || string.IsNullOrEmpty(nsUri))
          {
            element = SvgElement.a(localName);
          }
          else
          {
            element = new SvgCustomElement(localName, nsUri);
          }

          SvgElementType elementType = element.ElementType;

          // With an empty stack, only an svg element can become the root, and only while rootSvg
          // is null; other elements at that level are skipped with their attributes unread.
          // Skipped elements are not pushed, so an svg nested inside one still sees an empty stack
          // and can become the root.
          if (stack.Count == 0)
          {
            if (rootSvg != null || elementType != SvgElementType.Svg)
            {
              continue;
            }

            rootSvg = (SvgSvgElement)element;

            rootSvg.Outermost = true;

            // Self-closing elements produce no EndElement node, so only elements with content are
            // pushed, which keeps pushes and pops paired.
            if (!reader.IsEmptyElement)
            {
              stack.Push(element);
            }
          }
          else if (reader.IsEmptyElement)
          {
            // An empty style element holds no CSS and is left out of the tree.
            if (elementType == SvgElementType.Style)
            {
              continue;
            }

            SvgElement parent = stack.Peek();

            parent.Children.AddUnchecked(element);
          }
          else
          {
            if (NumberFormatter.goa[(int)elementType])
            {
              contentDepth++;
            }

            SvgElement parent = stack.Peek();

            parent.Children.AddUnchecked(element);

            stack.Push(element);
          }

          // Runs for the root and for every other kept element, after it has been attached to its
          // parent.
          element.bv(reader, this);
          element.bt(this);
        }
        else if (stack.Count != 0)
        {
          if (nodeType == XmlNodeType.EndElement)
          {
            SvgElement closed = stack.Pop();

            SvgElementType closedType = closed.ElementType;

            // Pairs with the increment made when this element opened, since empty elements are
            // never counted.
            if (NumberFormatter.goa[(int)closedType])
            {
              contentDepth--;

              // The trimmed text children of the style element are joined with newlines into one
              // stylesheet. The style element is then removed as the last child of its parent,
              // because everything read since it opened went into the style element itself.
              if (closedType == SvgElementType.Style)
              {
                SvgElementCollection children = closed.bs();

                int count = children == null ? 0 : children.Count;
                for (int index = 0; index < count; index++)
                {
                  SvgContentElement content = children[index] as SvgContentElement;
                  if (content != null)
                  {
                    string text = content.Content.Trim();
                    if (text.Length > 0)
                    {
                      if (css == null)
                      {
                        css = new StringBuilder(text);
                      }
                      else
                      {
                        css.Append(Environment.NewLine);
                        css.Append(text);
                      }
                    }
                  }
                }

                SvgElementCollection siblings = stack.Peek().Children;

                siblings.RemoveAt(siblings.Count - 1);
              }
            }
          }
          else if (nodeType == XmlNodeType.Comment)
          {
            // Comments are kept wherever they occur inside the root, regardless of contentDepth.
            SvgCommentElement comment = new SvgCommentElement() { Comment = reader.Value };

            stack.Peek().Children.AddUnchecked(comment);

            comment.bg(false);

            comment.Document = this;
          }
          else if (contentDepth >= 0)
          {
            // Text, CDATA and significant whitespace are kept only inside a flagged element;
            // elsewhere, such as between shapes, they are dropped.
            if (nodeType == XmlNodeType.Text || nodeType == XmlNodeType.CDATA || nodeType == XmlNodeType.SignificantWhitespace)
            {
              SvgContentElement content = new SvgContentElement(nodeType) { Content = reader.Value };

              stack.Peek().Children.AddUnchecked(content);

              content.bg(false);

              content.Document = this;
            }
          }
        }
      }

      // No root means the input held no usable svg element; a non-empty stack means an element was
      // still open when the reader ran out.
      if (rootSvg == null)
      {
        throw SvgException.NoSvgContent();
      }

      if (stack.Count > 0)
      {
        throw SvgException.UnclosedTags();
      }

      rootSvg.ci();

      // Without CSS, attributes are initialised right away. With CSS, the rules are attached first
      // and InitAttributes runs last, so the declarations are already in place.
      if (css == null)
      {
        rootSvg.InitAttributes();

        rootSvg.bo();

        return;
      }

      rootSvg.bo();

      // A temporary parent sits above the root while selectors are matched, and ClearItems
      // detaches the root from it afterwards.
      SvgCustomElement holder = new SvgCustomElement("???", string.Empty);

      holder.Children.AddUnchecked(rootSvg);

      ExCSS.Stylesheet styleSheet = new ExCSS.StylesheetParser().Parse(css.ToString());

      foreach (ExCSS.IStyleRule rule in styleSheet.StyleRules)
      {
        // The selector's specificity packed in one number (ids, classes, tags), so a more specific
        // rule wins over a less specific one.
        int specificity = rule.Selector.Specificity.GetHashCode();

        SelectorParser selector = new SelectorParser(rule.SelectorText);

        // Every declaration of the rule is added to each matched element along with the rule's
        // specificity and its important flag.
        foreach (SvgElement target in selector.SelectFrom(rootSvg))
        {
          foreach (ExCSS.IProperty declaration in rule.Style)
          {
            target.bf().a(declaration.Name, declaration.Value, specificity, declaration.IsImportant);
          }
        }
      }

      holder.Children.ClearItems();

      rootSvg.InitAttributes();
    }


    /// <summary>
    /// Builds an id from the element name, the next number after the last one used for that name
    /// and the suffix if set, skipping any id already in idMap. For example, if the rect counter is
    /// 0 and rect1 is taken, rect2 is assigned and 2 is stored. The id is not added to idMap here.
    /// </summary>
    internal void AssignId(SvgElement element)
    {
      string elementName = element.ElementName;

      int counter;

      elementIdCounters.TryGetValue(elementName, out counter);

      string newId;

      bool hasSuffix = !string.IsNullOrEmpty(idSuffix);

      do
      {
        counter++;

        newId = elementName + counter;

        if (hasSuffix)
        {
          newId += idSuffix;
        }
      } while (idMap.ContainsKey(newId));

      elementIdCounters[elementName] = counter;

      element.ID = newId;
    }

    internal void RegisterId(string id, SvgElement element)
    {
      // An existing entry for the same id is replaced, so GetElementByID returns the element
      // registered last under that id.
      idMap[id] = element;
    }

    internal void UnregisterId(string id)
    {
      // Removes the entry whatever element it points to.
      idMap.Remove(id);
    }

    /// <summary>
    /// Has no duplicate check, so registering the same element twice lists it twice.
    /// </summary>
    internal void RegisterClass(string className, SvgElement element)
    {
      if (!classMap.TryGetValue(className, out List<SvgElement> list))
      {
        list = new List<SvgElement>();

        classMap.Add(className, list);
      }

      list.Add(element);
    }

    /// <summary>
    /// Searches from the end and removes only the last occurrence that matches by reference; a list
    /// emptied this way stays in the map.
    /// </summary>
    internal void UnregisterClass(string className, SvgElement element)
    {
      if (classMap.TryGetValue(className, out List<SvgElement> list))
      {
        for (int index = list.Count - 1; index >= 0; index--)
        {
          if ((object)element == list[index])
          {
            list.RemoveAt(index);
            return;
          }
        }
      }
    }
  }
}
