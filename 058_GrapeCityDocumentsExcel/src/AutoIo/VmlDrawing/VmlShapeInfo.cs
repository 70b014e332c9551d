/*
 * These internal, mutable holders carry VML drawing data as raw values. They include a shape
 * record, an anchor record, a cell reference, a comment record, two nesting types, and many pairs
 * of one string with a list of strings, IntegerValue items or a Newtonsoft JArray. Each property
 * only stores and returns its backing field, with no parsing, validation, defaulting or copying,
 * so every member is null until assigned. Setters keep the caller's references, so a holder and
 * whoever filled it can share the same list or JArray object. Nothing requires an order of calls,
 * and nothing guards concurrent writes.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    /// <summary>
    /// Each of the seven values is a string taken as is. A style or path string is not split into
    /// parts here, so a reader that needs a single style setting must parse Style itself.
    /// </summary>
    internal class VmlShapeInfo
    {
        /// <summary>
        /// A backing field starts as null and stays null until its setter runs, so readers should
        /// not assume a shape always has Fill, Stroke or Text.
        /// </summary>
        private string _ShapeId;
        private string _ShapeType;
        private string _Style;
        private string _Fill;
        private string _Stroke;
        private string _Path;
        private string _Text;

        /// <summary>
        /// Setting ShapeId does not check it against other shapes, so two instances can hold the
        /// same id.
        /// </summary>
        public string ShapeId
        {
            get => _ShapeId;
            set => _ShapeId = value;
        }

        public string ShapeType
        {
            get => _ShapeType;
            set => _ShapeType = value;
        }

        public string Style
        {
            get => _Style;
            set => _Style = value;
        }

        public string Fill
        {
            get => _Fill;
            set => _Fill = value;
        }

        public string Stroke
        {
            get => _Stroke;
            set => _Stroke = value;
        }

        public string Path
        {
            get => _Path;
            set => _Path = value;
        }

        public string Text
        {
            get => _Text;
            set => _Text = value;
        }
    }

    /// <summary>
    /// Anchor, Offset and Margin are kept as text with no numeric conversion. A malformed or empty
    /// value is stored unchanged and only fails, if at all, in the code that later reads it.
    /// </summary>
    internal class VmlAnchorInfo
    {
        private string _Anchor;
        private string _Offset;
        private string _Margin;

        public string Anchor
        {
            get => _Anchor;
            set => _Anchor = value;
        }

        public string Offset
        {
            get => _Offset;
            set => _Offset = value;
        }

        public string Margin
        {
            get => _Margin;
            set => _Margin = value;
        }
    }

    /// <summary>
    /// Row and Column are strings, not numbers, so a value such as "5" or "C" is stored exactly as
    /// given.
    /// </summary>
    internal class VmlCellReference
    {
        private string _Sheet;
        private string _Row;
        private string _Column;
        /// <summary>
        /// Address is independent of the other three fields: setting Row or Column does not rebuild
        /// it, and setting Address does not split it back. A caller that changes one must update
        /// the others to keep them consistent.
        /// </summary>
        private string _Address;

        public string Sheet
        {
            get => _Sheet;
            set => _Sheet = value;
        }

        public string Row
        {
            get => _Row;
            set => _Row = value;
        }

        public string Column
        {
            get => _Column;
            set => _Column = value;
        }

        public string Address
        {
            get => _Address;
            set => _Address = value;
        }
    }

    /// <summary>
    /// The group carries its own Name, Title and Description, plus a nested list of key/value
    /// entries.
    /// </summary>
    internal class VmlRowGroup
    {
        private string _Name;
        private string _Title;
        private string _Description;
        /// <summary>
        /// IReadOnlyList only stops writes through this property. If the caller passed a
        /// List&lt;VmlItemEntry&gt; and later adds to it, this group sees the new entry, because
        /// the setter stores the reference rather than a copy.
        /// </summary>
        private IReadOnlyList<VmlItemEntry> _Items;

        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        public string Title
        {
            get => _Title;
            set => _Title = value;
        }

        public string Description
        {
            get => _Description;
            set => _Description = value;
        }

        public IReadOnlyList<VmlItemEntry> Items
        {
            get => _Items;
            set => _Items = value;
        }
    }

    /// <summary>
    /// Nothing here or in VmlRowGroup enforces unique keys. A list may hold two entries with the
    /// same Key, so a lookup must decide which one wins.
    /// </summary>
    internal class VmlItemEntry
    {
        private string _Key;
        private string _Value;

        public string Key
        {
            get => _Key;
            set => _Key = value;
        }

        public string Value
        {
            get => _Value;
            set => _Value = value;
        }
    }

    /// <summary>
    /// Date is plain text; no date parsing or culture handling happens here, so sorting these
    /// records by Date compares strings, not times.
    /// </summary>
    internal class VmlCommentInfo
    {
        private string _Author;
        private string _Body;
        private string _Date;

        public string Author
        {
            get => _Author;
            set => _Author = value;
        }

        public string Body
        {
            get => _Body;
            set => _Body = value;
        }

        public string Date
        {
            get => _Date;
            set => _Date = value;
        }
    }

    /// <summary>
    /// Children holds VmlDrawingPart2 references in the order supplied.
    /// </summary>
    internal class VmlGroupInfo
    {
        private string _Name;
        private string _Caption;
        /// <summary>
        /// An unassigned Children is null rather than empty, so code walking a group must check for
        /// null before enumerating it.
        /// </summary>
        private IReadOnlyList<VmlDrawingPart2> _Children;

        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        public string Caption
        {
            get => _Caption;
            set => _Caption = value;
        }

        public IReadOnlyList<VmlDrawingPart2> Children
        {
            get => _Children;
            set => _Children = value;
        }
    }

    /// <summary>
    /// This and most of the classes that follow share one shape: a single string paired with a
    /// list. The pairing is only structural, and nothing ties the list's contents to the string.
    /// </summary>
    internal class VmlCellValues
    {
        private string _Label;
        /// <summary>
        /// Values keeps the caller's order and duplicates; an empty list and a null list are both
        /// stored as given.
        /// </summary>
        private IReadOnlyList<string> _Values;

        public string Label
        {
            get => _Label;
            set => _Label = value;
        }

        public IReadOnlyList<string> Values
        {
            get => _Values;
            set => _Values = value;
        }
    }

    /// <summary>
    /// Keywords are not deduplicated or normalised for case, so "A" and "a" remain two entries.
    /// </summary>
    internal class VmlCategoryKeywords
    {
        private string _Category;
        private IReadOnlyList<string> _Keywords;

        public string Category
        {
            get => _Category;
            set => _Category = value;
        }

        public IReadOnlyList<string> Keywords
        {
            get => _Keywords;
            set => _Keywords = value;
        }
    }

    /// <summary>
    /// The string in Header is not required to appear in Columns, and no count of columns is
    /// checked.
    /// </summary>
    internal class VmlHeaderColumns
    {
        private string _Header;
        private IReadOnlyList<string> _Columns;

        public string Header
        {
            get => _Header;
            set => _Header = value;
        }

        public IReadOnlyList<string> Columns
        {
            get => _Columns;
            set => _Columns = value;
        }
    }

    /// <summary>
    /// Rows is a list of strings, so row positions or numbers held here are not converted to
    /// integers.
    /// </summary>
    internal class VmlFooterRows
    {
        private string _Footer;
        private IReadOnlyList<string> _Rows;

        public string Footer
        {
            get => _Footer;
            set => _Footer = value;
        }

        public IReadOnlyList<string> Rows
        {
            get => _Rows;
            set => _Rows = value;
        }
    }

    /// <summary>
    /// No combining of Prefix with each suffix happens here; a caller that wants full strings must
    /// concatenate them itself.
    /// </summary>
    internal class VmlPrefixSuffixes
    {
        private string _Prefix;
        private IReadOnlyList<string> _Suffixes;

        public string Prefix
        {
            get => _Prefix;
            set => _Prefix = value;
        }

        public IReadOnlyList<string> Suffixes
        {
            get => _Suffixes;
            set => _Suffixes = value;
        }
    }

    /// <summary>
    /// Formula is stored as text and never evaluated, and Arguments are not counted against it. A
    /// formula that needs three arguments can hold a list of one.
    /// </summary>
    internal class VmlFormulaArguments
    {
        private string _Formula;
        private IReadOnlyList<string> _Arguments;

        public string Formula
        {
            get => _Formula;
            set => _Formula = value;
        }

        public IReadOnlyList<string> Arguments
        {
            get => _Arguments;
            set => _Arguments = value;
        }
    }

    /// <summary>
    /// Tags attach to the single Comment string; the class has no author or date, unlike
    /// VmlCommentInfo.
    /// </summary>
    internal class VmlCommentTags
    {
        private string _Comment;
        private IReadOnlyList<string> _Tags;

        public string Comment
        {
            get => _Comment;
            set => _Comment = value;
        }

        public IReadOnlyList<string> Tags
        {
            get => _Tags;
            set => _Tags = value;
        }
    }

    /// <summary>
    /// Attributes are strings only, so any name/value split inside an attribute must be done by the
    /// reader.
    /// </summary>
    internal class VmlSchemaAttributes
    {
        private string _Schema;
        private IReadOnlyList<string> _Attributes;

        public string Schema
        {
            get => _Schema;
            set => _Schema = value;
        }

        public IReadOnlyList<string> Attributes
        {
            get => _Attributes;
            set => _Attributes = value;
        }
    }

    /// <summary>
    /// Locale and each entry in Languages are kept verbatim, with no culture lookup, so an unknown
    /// tag is accepted.
    /// </summary>
    internal class VmlLocaleLanguages
    {
        private string _Locale;
        private IReadOnlyList<string> _Languages;

        public string Locale
        {
            get => _Locale;
            set => _Locale = value;
        }

        public IReadOnlyList<string> Languages
        {
            get => _Languages;
            set => _Languages = value;
        }
    }

    /// <summary>
    /// Palette entries are strings in the given order; colour values are not parsed or range
    /// checked.
    /// </summary>
    internal class VmlThemePalette
    {
        private string _Theme;
        private IReadOnlyList<string> _Palette;

        public string Theme
        {
            get => _Theme;
            set => _Theme = value;
        }

        public IReadOnlyList<string> Palette
        {
            get => _Palette;
            set => _Palette = value;
        }
    }

    /// <summary>
    /// Pattern is never run against anything here; Matches holds whatever results the caller
    /// supplied, even if they do not match.
    /// </summary>
    internal class VmlPatternMatches
    {
        private string _Pattern;
        private IReadOnlyList<string> _Matches;

        public string Pattern
        {
            get => _Pattern;
            set => _Pattern = value;
        }

        public IReadOnlyList<string> Matches
        {
            get => _Matches;
            set => _Matches = value;
        }
    }

    /// <summary>
    /// The entries are IntegerValue items rather than strings. The list reference is kept as given,
    /// with no copy and no null check.
    /// </summary>
    internal class VmlLabelEntries
    {
        private string _Label;
        private IReadOnlyList<IntegerValue> _Entries;

        public string Label
        {
            get => _Label;
            set => _Label = value;
        }

        public IReadOnlyList<IntegerValue> Entries
        {
            get => _Entries;
            set => _Entries = value;
        }
    }

    /// <summary>
    /// Targets uses IntegerValue items like VmlLabelEntries, and the same reference-sharing
    /// applies: the list is stored, not duplicated.
    /// </summary>
    internal class VmlSourceTargets
    {
        private string _Source;
        private IReadOnlyList<IntegerValue> _Targets;

        public string Source
        {
            get => _Source;
            set => _Source = value;
        }

        public IReadOnlyList<IntegerValue> Targets
        {
            get => _Targets;
            set => _Targets = value;
        }
    }

    /// <summary>
    /// Segments are not derived from Path by splitting, so the two can disagree if only one is
    /// updated.
    /// </summary>
    internal class VmlPathSegments
    {
        private string _Path;
        private IReadOnlyList<string> _Segments;

        public string Path
        {
            get => _Path;
            set => _Path = value;
        }

        public IReadOnlyList<string> Segments
        {
            get => _Segments;
            set => _Segments = value;
        }
    }

    internal class VmlTitleNotes
    {
        private string _Title;
        private IReadOnlyList<string> _Notes;

        public string Title
        {
            get => _Title;
            set => _Title = value;
        }

        public IReadOnlyList<string> Notes
        {
            get => _Notes;
            set => _Notes = value;
        }
    }

    /// <summary>
    /// Revisions are strings in caller order; nothing sorts them or compares them with Version.
    /// </summary>
    internal class VmlVersionRevisions
    {
        private string _Version;
        private IReadOnlyList<string> _Revisions;

        public string Version
        {
            get => _Version;
            set => _Version = value;
        }

        public IReadOnlyList<string> Revisions
        {
            get => _Revisions;
            set => _Revisions = value;
        }
    }

    /// <summary>
    /// Aliases may repeat or include Reference itself, since no check is made.
    /// </summary>
    internal class VmlReferenceAliases
    {
        private string _Reference;
        private IReadOnlyList<string> _Aliases;

        public string Reference
        {
            get => _Reference;
            set => _Reference = value;
        }

        public IReadOnlyList<string> Aliases
        {
            get => _Aliases;
            set => _Aliases = value;
        }
    }

    /// <summary>
    /// Elements are IntegerValue items kept in the order given.
    /// </summary>
    internal class VmlIdentifierElements
    {
        private string _Identifier;
        private IReadOnlyList<IntegerValue> _Elements;

        public string Identifier
        {
            get => _Identifier;
            set => _Identifier = value;
        }

        public IReadOnlyList<IntegerValue> Elements
        {
            get => _Elements;
            set => _Elements = value;
        }
    }

    /// <summary>
    /// Data is a Newtonsoft JArray, a mutable JSON container. Storing it shares the object, so
    /// tokens added or removed through another reference show up here. Format does not control how
    /// Data is read.
    /// </summary>
    internal class VmlFormatData
    {
        private string _Format;
        private JArray _Data;

        public string Format
        {
            get => _Format;
            set => _Format = value;
        }

        public JArray Data
        {
            get => _Data;
            set => _Data = value;
        }
    }

    /// <summary>
    /// Shades is an ordered string list with no link to how Color is written.
    /// </summary>
    internal class VmlColorShades
    {
        private string _Color;
        private IReadOnlyList<string> _Shades;

        public string Color
        {
            get => _Color;
            set => _Color = value;
        }

        public IReadOnlyList<string> Shades
        {
            get => _Shades;
            set => _Shades = value;
        }
    }

    /// <summary>
    /// Faces is not filtered against installed fonts; any string is kept.
    /// </summary>
    internal class VmlFontFaces
    {
        private string _Font;
        private IReadOnlyList<string> _Faces;

        public string Font
        {
            get => _Font;
            set => _Font = value;
        }

        public IReadOnlyList<string> Faces
        {
            get => _Faces;
            set => _Faces = value;
        }
    }

    /// <summary>
    /// Sides is free text, so the count and the names of sides are not limited to four.
    /// </summary>
    internal class VmlBorderSides
    {
        private string _Border;
        private IReadOnlyList<string> _Sides;

        public string Border
        {
            get => _Border;
            set => _Border = value;
        }

        public IReadOnlyList<string> Sides
        {
            get => _Sides;
            set => _Sides = value;
        }
    }

    /// <summary>
    /// Stops stays in the order given and is not sorted by position, so a reader that needs
    /// ascending stops must sort them.
    /// </summary>
    internal class VmlBrushStops
    {
        private string _Brush;
        private IReadOnlyList<string> _Stops;

        public string Brush
        {
            get => _Brush;
            set => _Brush = value;
        }

        public IReadOnlyList<string> Stops
        {
            get => _Stops;
            set => _Stops = value;
        }
    }

    /// <summary>
    /// Points stay as IntegerValue items in list order. No coordinate validation happens here.
    /// </summary>
    internal class VmlLocationPoints
    {
        private string _Location;
        private IReadOnlyList<IntegerValue> _Points;

        public string Location
        {
            get => _Location;
            set => _Location = value;
        }

        public IReadOnlyList<IntegerValue> Points
        {
            get => _Points;
            set => _Points = value;
        }
    }

    /// <summary>
    /// Steps holds IntegerValue items; their sign or size is not checked against Direction.
    /// </summary>
    internal class VmlDirectionSteps
    {
        private string _Direction;
        private IReadOnlyList<IntegerValue> _Steps;

        public string Direction
        {
            get => _Direction;
            set => _Direction = value;
        }

        public IReadOnlyList<IntegerValue> Steps
        {
            get => _Steps;
            set => _Steps = value;
        }
    }

    /// <summary>
    /// Factors are strings, so a numeric weight must be parsed by the reader; "0.5" and ".5" are
    /// different entries here.
    /// </summary>
    internal class VmlWeightFactors
    {
        private string _Weight;
        private IReadOnlyList<string> _Factors;

        public string Weight
        {
            get => _Weight;
            set => _Weight = value;
        }

        public IReadOnlyList<string> Factors
        {
            get => _Factors;
            set => _Factors = value;
        }
    }

    /// <summary>
    /// Encoding is a label only: Payload is not decoded or re-encoded when either property is set,
    /// and the JArray is shared with the caller just like Data in VmlFormatData.
    /// </summary>
    internal class VmlEncodingPayload
    {
        private string _Encoding;
        private JArray _Payload;

        public string Encoding
        {
            get => _Encoding;
            set => _Encoding = value;
        }

        public JArray Payload
        {
            get => _Payload;
            set => _Payload = value;
        }
    }

    /// <summary>
    /// Flags may repeat; nothing collapses duplicates or checks them against Mode.
    /// </summary>
    internal class VmlModeFlags
    {
        private string _Mode;
        private IReadOnlyList<string> _Flags;

        public string Mode
        {
            get => _Mode;
            set => _Mode = value;
        }

        public IReadOnlyList<string> Flags
        {
            get => _Flags;
            set => _Flags = value;
        }
    }

    /// <summary>
    /// Cells are IntegerValue items and are not checked to lie inside Range, which is only a
    /// string.
    /// </summary>
    internal class VmlRangeCells
    {
        private string _Range;
        private IReadOnlyList<IntegerValue> _Cells;

        public string Range
        {
            get => _Range;
            set => _Range = value;
        }

        public IReadOnlyList<IntegerValue> Cells
        {
            get => _Cells;
            set => _Cells = value;
        }
    }

    /// <summary>
    /// Frames keep caller order, so gaps or repeats in the sequence are stored unchanged.
    /// </summary>
    internal class VmlSequenceFrames
    {
        private string _Sequence;
        private IReadOnlyList<IntegerValue> _Frames;

        public string Sequence
        {
            get => _Sequence;
            set => _Sequence = value;
        }

        public IReadOnlyList<IntegerValue> Frames
        {
            get => _Frames;
            set => _Frames = value;
        }
    }

    /// <summary>
    /// Choices is an ordered IntegerValue list; no current selection is tracked here.
    /// </summary>
    internal class VmlOptionChoices
    {
        private string _Option;
        private IReadOnlyList<IntegerValue> _Choices;

        public string Option
        {
            get => _Option;
            set => _Option = value;
        }

        public IReadOnlyList<IntegerValue> Choices
        {
            get => _Choices;
            set => _Choices = value;
        }
    }

    /// <summary>
    /// Groups stores IntegerValue items for the Kind string, with the same no-copy, null-until-set
    /// rule as every other list in these holders.
    /// </summary>
    internal class VmlKindGroups
    {
        private string _Kind;
        private IReadOnlyList<IntegerValue> _Groups;

        public string Kind
        {
            get => _Kind;
            set => _Kind = value;
        }

        public IReadOnlyList<IntegerValue> Groups
        {
            get => _Groups;
            set => _Groups = value;
        }
    }
}
