/*
 * Small helper objects for the equation builder carry captured state (an Open XML element, a part,
 * a document or the owning builder) into single-method matchers and callbacks used while reading
 * and writing Word content. Each matcher compares a relationship, range, bookmark or node against
 * an id or cached text taken from its captured element, or compares a node's written part by
 * reference, so it can act as a predicate over a collection. TextAppender and the two array
 * helpers call back into the owning builder: one collects every element it creates, the others
 * walk values in step with per-index callbacks. The rest of the file declares a 32-bit FNV-1a
 * string hash and the enums and interfaces shared across the core layer, including formatting
 * lookups that can report the level at which a value was found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
#nullable enable
  internal partial class BuiltInEquationBuilder
  {
    private sealed partial class DelegateCache
    {
      /// <summary>
      /// CloneNode(true) makes a deep copy with all descendants, and the copy has no parent, so it
      /// can be inserted anywhere without detaching the source.
      /// </summary>
      internal OpenXmlElement CloneElement(OpenXmlElement element)
      {
        return element.CloneNode(true);
      }

      /// <summary>
      /// Gives the same deep, parentless clone as CloneElement.
      /// </summary>
      internal OpenXmlElement CloneElementCopy(OpenXmlElement element)
      {
        return element.CloneNode(true);
      }

      /// <summary>
      /// Parsing uses the invariant culture, so the result does not depend on the thread's culture:
      /// "-12" gives -12. Non-numeric text throws FormatException, values outside Int32 throw
      /// OverflowException, and null throws ArgumentNullException.
      /// </summary>
      internal int ParseIntValue(string value)
      {
        return int.Parse(value, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Behaves exactly like ParseIntValue, including the exceptions it throws.
      /// </summary>
      internal int ParseIntText(string value)
      {
        return int.Parse(value, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Calls Clone on the entry's collection and returns that result's Element cast to
      /// OpenXmlElement. The string key plays no part.
      /// </summary>
      internal OpenXmlElement GetFirstElement(KeyValuePair<string, AdjustValueCollection> entry)
      {
        return (OpenXmlElement)entry.Value.Clone().Element;
      }

      internal OpenXmlElement GetSecondElement(KeyValuePair<string, AdjustValueCollection> entry)
      {
        return (OpenXmlElement)entry.Value.Clone().Element;
      }

      /// <summary>
      /// After this call, HasNoPartReference and HasNoPartLink both return true for the node.
      /// </summary>
      internal void ClearPartReference(DocumentNode node)
      {
        node.WrittenPart = null;
      }

      internal bool HasNoPartReference(DocumentNode node)
      {
        return node.WrittenPart == null;
      }

      internal bool HasNoPartLink(DocumentNode node)
      {
        return node.WrittenPart == null;
      }

      /// <summary>
      /// Unlike the two checks above, this tests the node's Id rather than its WrittenPart.
      /// </summary>
      internal bool HasNoLinkTarget(DocumentNode node)
      {
        return node.Id == null;
      }

      internal void ResetPartReference(DocumentNode node)
      {
        node.WrittenPart = null;
      }
    }

    [Serializable]
    private sealed class ElementFactoryCache<T> where T : OpenXmlElement, new()
    {
      /// <summary>
      /// Being static in a generic class, each closed type T has its own Combiner field, which
      /// stays null until something assigns it.
      /// </summary>
      public static Func<T, OpenXmlUnknownElement, T> Combiner;

      /// <summary>
      /// There is one shared instance per element type T, created once when the type is first used.
      /// </summary>
      public static readonly ElementFactoryCache<T> Instance = new ElementFactoryCache<T>();

      /// <summary>
      /// The InnerXml setter parses the string as children of element. Because OuterXml includes
      /// the unknown element's own tag, the element's previous children are replaced by that whole
      /// unknown element. The same instance is returned so the call can be chained.
      /// </summary>
      internal T SetInnerXml(T element, OpenXmlUnknownElement unknown)
      {
        element.InnerXml = unknown.OuterXml;
        return element;
      }
    }

    private sealed class AttributeNameMatcher
    {
      public string attributeName;

      /// <summary>
      /// Only the local name is compared, with ordinal case-sensitive equality, so attributes with
      /// the same name in different namespaces all match.
      /// </summary>
      internal bool Matches(OpenXmlAttribute attribute)
      {
        return attribute.LocalName == attributeName;
      }
    }

    private sealed class RelationshipErrorHandlerFinder
    {
      public BrabeVelDocument document;

      /// <summary>
      /// The package argument is ignored. Every package gets the handler held by the captured
      /// document.
      /// </summary>
      internal RelationshipErrorHandler GetErrorHandler(OpenXmlPackage package)
      {
        return document.UriRewriterAdapterProperty;
      }
    }

    private sealed class PermStartIdMatcher
    {
      public DocumentFormat.OpenXml.Wordprocessing.PermStart permStart;

      /// <summary>
      /// Finds the editable range whose ID equals the captured PermStart's Id value.
      /// </summary>
      internal bool Matches(EditableRange range)
      {
        return range.ID == permStart.Id.Value;
      }
    }

    private sealed class PermEndIdMatcher
    {
      public DocumentFormat.OpenXml.Wordprocessing.PermEnd permEnd;

      internal bool Matches(EditableRange range)
      {
        return range.ID == permEnd.Id.Value;
      }
    }

    private sealed class TextAppender
    {
      public List<OpenXmlElement> elements;

      public BuiltInEquationBuilder owner;

      public OpenXmlElement parent;

      public Text text;

      /// <summary>
      /// Each created element is added to elements in call order. Space preservation and math-text
      /// mode are both taken from the captured text.
      /// </summary>
      internal void AppendText(string value)
      {
        elements.Add(owner.AppendTextElement(parent, value, text.PreserveSpace, text.IsOMathText));
      }

      internal void AppendChar(char value)
      {
        elements.Add(owner.AppendCharacter(parent, value, text.IsOMathText));
      }

      /// <summary>
      /// Same as AppendChar('\r'), the paragraph-mark character.
      /// </summary>
      internal void AppendCarriageReturn()
      {
        elements.Add(owner.AppendCharacter(parent, '\r', text.IsOMathText));
      }
    }

    private sealed class HyperlinkIdMatcher
    {
      public DocumentFormat.OpenXml.Wordprocessing.Hyperlink hyperlink;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        return relationship.Id == hyperlink.Id.Value;
      }
    }

    private sealed class HyperlinkContext
    {
      public Hyperlink hyperlink;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        // The match uses the Hyperlink's CachedText, not an Id property.
        return relationship.Id == hyperlink.CachedText;
      }
    }

    private sealed class ArrayElementReader
    {
      public OpenXmlElement currentElement;

      public BuiltInEquationBuilder owner;

      /// <summary>
      /// The indices are ignored, and consecutive siblings are read in call order. Once the
      /// siblings run out, every remaining slot gets a new empty DocumentProperty. With two
      /// siblings and three slots, for example, the third call returns new DocumentProperty().
      /// </summary>
      internal DocumentProperty NextProperty(int[] indices)
      {
        if (currentElement == null)
        {
          return new DocumentProperty();
        }

        DocumentProperty property = owner.CreateDocumentProperty(currentElement, false);
        // The reader advances before returning, so the next call reads the following sibling.
        // NextSibling yields null after the last one, which triggers the empty-property branch.
        currentElement = currentElement.NextSibling();
        return property;
      }
    }

    private sealed class ArrayWriteState
    {
      public BuiltInEquationBuilder owner;

      public DocumentFormat.OpenXml.VariantTypes.VTArray vtArray;

      public Array values;

      /// <summary>
      /// Takes the value at the given indices, casts it to DocumentProperty and has the owner
      /// append it to vtArray. The appended element is returned to the caller.
      /// </summary>
      internal OpenXmlElement NextVariant(int[] indices)
      {
        return owner.AppendPropertyValue(vtArray, (DocumentProperty)values.GetValue(indices), true);
      }
    }

    private sealed class BookmarkEndContext
    {
      public DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd;

      internal bool Matches(Bookmark bookmark)
      {
        // Pairs a BookmarkEnd with the Bookmark whose XmlId equals the end's Id value.
        return bookmark.XmlId == bookmarkEnd.Id.Value;
      }
    }

    private sealed class ClickLinkContext
    {
      public DocumentFormat.OpenXml.Drawing.HyperlinkOnClick hyperlinkOnClick;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        return relationship.Id == hyperlinkOnClick.Id.Value;
      }
    }

    private sealed class ActionLinkContext
    {
      public HyperlinkOnAction hyperlinkOnAction;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        // Compares with the action's CachedText, exactly as HyperlinkContext2 does.
        return relationship.Id == hyperlinkOnAction.CachedText;
      }
    }

    private sealed class HoverLinkContext
    {
      public DocumentFormat.OpenXml.Drawing.HyperlinkOnHover hyperlinkOnHover;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        return relationship.Id == hyperlinkOnHover.Id.Value;
      }
    }

    private sealed class HyperlinkContext2
    {
      public HyperlinkOnAction hyperlinkOnAction;

      internal bool Matches(HyperlinkRelationship relationship)
      {
        return relationship.Id == hyperlinkOnAction.CachedText;
      }
    }

    private sealed class ParentPartMatch
    {
      public OpenXmlPart part;

      internal bool Matches(DocumentNode node)
      {
        // Casting to object forces reference comparison, so only the very same part instance
        // matches and any overloaded == on the part type is bypassed.
        return node.WrittenPart == (object)part;
      }
    }

    private sealed class OtherPartMatcher
    {
      public OpenXmlPart part;

      internal bool Matches(DocumentNode node)
      {
        // Performs the same reference comparison as ParentPartMatch.
        return node.WrittenPart == (object)part;
      }
    }
  }

  internal sealed class StringHasher
  {
    internal static uint ComputeFnvHash(string text)
    {
      // A null string hashes to 0. An empty string returns the offset basis 2166136261 unchanged.
      uint result = default;
      if (text != null)
      {
        result = 2166136261u;
        for (int i = 0; i < text.Length; i++)
        {
          // Each UTF-16 code unit is XORed in and then multiplied by the FNV prime, wrapping
          // modulo 2^32. For "a" (0x61): 0x811C9DC5 ^ 0x61 = 0x811C9DA4, and times 16777619 this
          // gives 0xE40C292C (3826002220).
          result = (text[i] ^ result) * 16777619u;
        }
      }

      return result;
    }
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IIndexMapper
  {
    void Build();

    uint Map(uint value);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum CursorState
  {
    BeforeRange,
    InsideRange,
    OutsideRange
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IFormattingHandler
  {
    void Initialize();

    string MapStyle(string styleId);

    void CopyFormatting(Paragraph paragraph);

    void CopyFormatting(Run run);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum BoundaryState
  {
    Block,
    Inline,
    Neutral,
    /// <summary>
    /// The alias b shares Block's value 0, so ToString on that value may return either name.
    /// </summary>
    b = Block
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum ContentCategory
  {
    None,
    Container,
    Block,
    Inline,
    Atomic,
    Trimmable,
    Partial,
    Cell,
    Contains,
    /// <summary>
    /// The alias c shares Container's value 1.
    /// </summary>
    c = Container
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  /// <summary>
  /// An enumerator that can also restart from either end; both restarts return whether an item
  /// was found.
  /// </summary>
  internal interface ContentSource<T> : IEnumerator<T>, IDisposable, IEnumerator
  {
    bool RestartForward();

    bool RestartBackward();
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IDateFormatter
  {
    string FormatDate(DateTime? date, string format, DateStorageFormat storageFormat, string language);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal enum ContentKind3
  {
    Unknown,
    Text,
    Image
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum AnchorKind
  {
    Inline,
    Floating,
    Absolute
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface NoteEntry
  {
    long ID
    {
      get;
    }

    Body Body
    {
      get;
    }
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum FieldKind2
  {
    Simple,
    Complex,
    Hyperlink,
    Bookmark
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IDrawingProperties
  {
    uint ID
    {
      get;
      set;
    }

    string Name
    {
      get;
      set;
    }

    string Title
    {
      get;
      set;
    }

    string AlternativeText
    {
      get;
      set;
    }

    bool Hidden
    {
      get;
      set;
    }

    HyperlinkOnAction HyperlinkOnClick
    {
      get;
    }

    bool HasHyperlinkOnClick
    {
      get;
    }

    HyperlinkOnAction HyperlinkOnHover
    {
      get;
    }

    bool HasHyperlinkOnHover
    {
      get;
    }

    AdjustValueCollection Parent
    {
      get;
      set;
    }
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal static class ControlChars
  {
    /// <summary>
    /// tab
    /// </summary>
    public const char Tab = '\t';

    /// <summary>
    /// pargraph mark
    /// </summary>
    public const char CarriageReturn = '\r';

    /// <summary>
    /// newline / break
    /// </summary>
    public const char LineFeed = '\n';

    /// <summary>
    /// non-breaking hyphen
    /// </summary>
    public const char NonBreakingHyphen = '‑';

    /// <summary>
    /// soft hyphen
    /// </summary>
    public const char SoftHyphen = '\u00AD';

    /// <summary>
    /// column break
    /// </summary>
    public const char VerticalTab = '\v';
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum BorderKind
  {
    None,
    Single,
    Double
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum ColorSource
  {
    Rectangle,
    Ellipse,
    Line,
    Arrow,
    Triangle,
    Diamond,
    Polygon,
    None,
    Automatic,
    /// <summary>
    /// RGB and Custom share Arrow's value 3, and a shares it too, so none of these can be told
    /// apart once stored.
    /// </summary>
    RGB = Arrow,
    Custom = Arrow,
    g = Rectangle,
    a = Arrow
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum ColorChannel
  {
    Default,
    First,
    Last,
    LuminanceModulation,
    LuminanceOffset,
    Saturation
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  /// <summary>
  /// Where a fill takes its values from: its own settings, the enclosing group's fill, or the
  /// theme (outline fills).
  /// </summary>
  internal enum ThemeDefaults
  {
    Portrait,
    Landscape,
    FillTransparency,
    // Other names of the same three levels used by callers.
    a = Portrait,
    b = Landscape,
    /// <summary>
    /// Direct, Inherit and Default are further aliases for the values 0, 1 and 2.
    /// </summary>
    Direct = Portrait,
    Inherit = Landscape,
    Default = FillTransparency
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  [Flags]
  internal enum ThemeColor2
  {
    None = 0,
    Bold = 1 << 0,
    Italic = 1 << 1,
    Underline = 1 << 2,
    Strike = 1 << 3,
    BoldItalic = Bold | Underline,
    BoldItalicUnderline = Bold | Italic | Underline,
    /// <summary>
    /// All is 15, the union of the four single flags. Default, Accent1, f and h are all equal to
    /// it.
    /// </summary>
    All = Bold | Italic | Underline | Strike,
    Default = All,
    Accent1 = All,
    f = All,
    h = All
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum MarkKind
  {
    Background,
    Foreground
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum FillKind
  {
    Normal,
    Background,
    Empty,
    Automatic
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface ISchemeIndexed
  {
    int Level
    {
      get;
      set;
    }
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IFormattingSource
  {
    /// <summary>
    /// When propertyName is omitted, the compiler supplies the calling member's name. A property
    /// getter calling GetFormatting(false) therefore looks up a value under its own name.
    /// </summary>
    bool GetFormatting(bool defaultValue, [CallerMemberName] string propertyName = "");

    bool GetFormatting(string propertyName, bool defaultValue);

    /// <summary>
    /// foundInLevel reports the level at which the returned value was found.
    /// </summary>
    bool GetFormatting(string propertyName, bool defaultValue, out int foundInLevel);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal enum LayoutKind
  {
    Flow,
    Fixed,
    Floating
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IFormattingSource2
  {
    /// <summary>
    /// 获取当前元素所属的文档。
    /// </summary>
    global::GrapeCity.Documents.Word.DocumentBase Document
    {
      get;
    }

    Dictionary<string, object> DirectFormatting
    {
      get;
    }

    bool HasDirectFormatting(string name);

    void CopyDirectFormattingTo(IFormattingSource2 target);

    T GetProperty<T>(string name, T defaultValue);

    T GetProperty<T>(string name, T defaultValue, out int foundInLevel);

    Dictionary<string, object>? GetProperties(string prefix);

    void SetDirectFormatting(string name, object value);

    void RemoveDirectFormatting(string name);

    int GetFormattingLevel(string name);

    IFormattingSource2 GetFormattingSource(string name);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IFlagFormattable
  {
    bool GetFlag(string name, bool defaultValue);

    Dictionary<string, object>? GetFlagsWithPrefix(string prefix);

    bool GetFlag(string name, bool defaultValue, out int foundInLevel);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IFormattingChain : IFormattingSource2
  {
    /// <summary>
    /// When omitted, processInfoSameLevel defaults to true and tableStyleOverride defaults to
    /// WholeTable.
    /// </summary>
    List<Dictionary<string, object>> GetInheritedFormattingLayers(bool avoidTableLook, bool processInfoSameLevel = true, TableStyleOverride tableStyleOverride = TableStyleOverride.WholeTable);

    /// <summary>
    /// relativePosition is passed by ref, so it serves as both input and output. The value and its
    /// owning source come back through the out parameters.
    /// </summary>
    bool TryGetPropertyValue<T>(string name, T queryValue, out T fetchedValue, out IFormattingSource2 owner, ref int relativePosition, bool avoidTableLook, bool processInfoSameLevel = true, TableStyleOverride tableStyleOverride = TableStyleOverride.WholeTable);
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IToggleFormatting : IFlagFormattable
  {
    bool TryGetToggleValue<T>(string name, T defaultValue, out T valueFound, out IFormattingSource2 source, ref int foundInLevel);

    FieldRecord BuildToggleCache();
  }
}

namespace GrapeCity.Documents.Core
{
#nullable enable
  internal interface IStyleFormatting
  {
    Font Font
    {
      get;
    }

    string StyleName
    {
      get;
      set;
    }

    bool HasOwnFont
    {
      get;
    }
  }
}
