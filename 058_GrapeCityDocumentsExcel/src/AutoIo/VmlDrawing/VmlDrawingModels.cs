/*
 * Mutable data holders for VML drawing content, with no logic beyond lazy creation.
 * ShapeProperties, ShapeDefinition, ShapeOptions and ShapeEntry expose flat string properties that
 * forward into private inner objects. A getter reads through ?. and returns null when its object
 * is absent, and the first setter that needs the object creates it; later setters on the same
 * object reuse it. The types nest: ShapeOptions holds ShapeDefinition entries and a DocumentInfo
 * whose Pages are ShapeProperties. Both of those hold ShapeEntry lists, and ShapeEntry and
 * VmlDrawingPart2 hold JsonShapeItem values that carry raw JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
  /// <summary>
  /// A name paired with a list of IntegerValue shapes. Both start null, and the list reference is
  /// kept as assigned, so later changes to a mutable list passed in show through Shapes.
  /// </summary>
  internal class ShapeGroup
  {
    private string _name;
    private IReadOnlyList<IntegerValue> _shapes;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<IntegerValue> Shapes
    {
      get
      {
        return this._shapes;
      }
      set
      {
        this._shapes = value;
      }
    }
  }

  /// <summary>
  /// A name paired with a list of strings. Values may be null, empty or hold duplicates, since
  /// nothing here inspects it.
  /// </summary>
  internal class StringGroup
  {
    private string _name;
    private IReadOnlyList<string> _values;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<string> Values
    {
      get
      {
        return this._values;
      }
      set
      {
        this._values = value;
      }
    }
  }

  /// <summary>
  /// Has the same members as ShapeGroup but is a separate type. A list of one cannot be assigned
  /// where the other is expected without converting each element.
  /// </summary>
  internal class ShapeCollection
  {
    private string _name;
    private IReadOnlyList<IntegerValue> _shapes;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<IntegerValue> Shapes
    {
      get
      {
        return this._shapes;
      }
      set
      {
        this._shapes = value;
      }
    }
  }

  /// <summary>
  /// Has the same members as StringGroup but is kept as its own type; like it, both members start
  /// null.
  /// </summary>
  internal class StringCollection
  {
    private string _name;
    private IReadOnlyList<string> _values;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<string> Values
    {
      get
      {
        return this._values;
      }
      set
      {
        this._values = value;
      }
    }
  }

  /// <summary>
  /// Groups a list of JsonShapeItem values with a string Identifier. Each item is an IntegerValue
  /// that also carries a JSON token. Neither member has a default, so readers should treat both as
  /// possibly null.
  /// </summary>
  internal class VmlDrawingPart2
  {
    private IReadOnlyList<JsonShapeItem> _shapeItems;
    private string _identifier;

    public IReadOnlyList<JsonShapeItem> ShapeItems
    {
      get
      {
        return this._shapeItems;
      }
      set
      {
        this._shapeItems = value;
      }
    }

    public string Identifier
    {
      get
      {
        return this._identifier;
      }
      set
      {
        this._identifier = value;
      }
    }
  }

  /// <summary>
  /// Shape settings held partly in seven lazily created inner objects and partly in plain fields.
  /// Many outward names differ from the inner member they forward to, so to match a property to its
  /// stored slot, follow the accessor body rather than the name. For instance, Left writes
  /// VmlShapeProperties.Position and Fill writes VmlShapeInfo.ShapeType.
  /// </summary>
  internal class ShapeProperties
  {
    /// <summary>
    /// Null until the FontName or FontStyle setter runs; those two setters are the only places in
    /// this class that assign it.
    /// </summary>
    private VmlLock _lock;
    /// <summary>
    /// Shared by the ten properties from Left to AltText. Whichever of their setters runs first
    /// creates it, and the rest write into that same object.
    /// </summary>
    private VmlShapeProperties _shapeProperties;
    /// <summary>
    /// Backs Fill, Stroke, Shadow and Glow.
    /// </summary>
    private VmlShapeInfo _shapeInfo;
    /// <summary>
    /// Backs Anchor alone.
    /// </summary>
    private VmlAnchorInfo _anchorInfo;
    /// <summary>
    /// Backs Crop, Wrap and Scroll, which map to its Row, Column and Address.
    /// </summary>
    private VmlCellReference _cellReference;
    /// <summary>
    /// Backs Spin and Dropdown, which map to its Title and Description.
    /// </summary>
    private VmlRowGroup _rowGroup;
    /// <summary>
    /// Backs Placement, which maps to its Caption.
    /// </summary>
    private VmlGroupInfo _groupInfo;
    /// <summary>
    /// From here on the fields are plain and are stored directly, with no inner object.
    /// </summary>
    private string _text;
    private IReadOnlyList<ShapeEntry> _items;
    private string _color;
    private string _mode;
    private string _source;
    private string _tag;

    /// <summary>
    /// FontName reads and writes VmlLock.Enabled. Reading on a fresh instance returns null without
    /// creating the lock. Setting, even to null, creates the lock first, so after FontName = null
    /// the getter still returns null but _lock is no longer null.
    /// </summary>
    public string FontName
    {
      get
      {
        return this._lock?.Enabled;
      }
      set
      {
        if (this._lock == null)
        {
          this._lock = new VmlLock();
        }
        this._lock.Enabled = value;
      }
    }

    /// <summary>
    /// Stored in VmlLock.Mode on the same lock object as FontName, so setting FontStyle first also
    /// creates the object that FontName later writes into.
    /// </summary>
    public string FontStyle
    {
      get
      {
        return this._lock?.Mode;
      }
      set
      {
        if (this._lock == null)
        {
          this._lock = new VmlLock();
        }
        this._lock.Mode = value;
      }
    }

    /// <summary>
    /// Left is kept in VmlShapeProperties.Position. Trace: on a new instance, reading Left yields
    /// null. Setting Left = "10pt" creates the inner object and stores the text there, while Top
    /// still reads null because it uses the inner Left member.
    /// </summary>
    public string Left
    {
      get
      {
        return this._shapeProperties?.Position;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Position = value;
      }
    }

    /// <summary>
    /// Top is stored in the inner object's Left member, not in its Top member, which Width uses.
    /// </summary>
    public string Top
    {
      get
      {
        return this._shapeProperties?.Left;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Left = value;
      }
    }

    /// <summary>
    /// Width is stored in the inner Top member.
    /// </summary>
    public string Width
    {
      get
      {
        return this._shapeProperties?.Top;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Top = value;
      }
    }

    /// <summary>
    /// Height is stored in the inner Width member.
    /// </summary>
    public string Height
    {
      get
      {
        return this._shapeProperties?.Width;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Width = value;
      }
    }

    /// <summary>
    /// Rotation is a string, like every member of this class, and is stored in the inner Height
    /// member. No numeric conversion happens on get or set.
    /// </summary>
    public string Rotation
    {
      get
      {
        return this._shapeProperties?.Height;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Height = value;
      }
    }

    /// <summary>
    /// Visible maps to the inner Rotation member and is kept as text, so callers compare strings
    /// rather than booleans.
    /// </summary>
    public string Visible
    {
      get
      {
        return this._shapeProperties?.Rotation;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Rotation = value;
      }
    }

    /// <summary>
    /// Locked maps to the inner Flip member.
    /// </summary>
    public string Locked
    {
      get
      {
        return this._shapeProperties?.Flip;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Flip = value;
      }
    }

    /// <summary>
    /// Printable maps to the inner Visibility member.
    /// </summary>
    public string Printable
    {
      get
      {
        return this._shapeProperties?.Visibility;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Visibility = value;
      }
    }

    /// <summary>
    /// ZIndex maps to the inner Margin member and is kept as text.
    /// </summary>
    public string ZIndex
    {
      get
      {
        return this._shapeProperties?.Margin;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Margin = value;
      }
    }

    /// <summary>
    /// AltText maps to the inner Padding member; it is the last of the ten properties that share
    /// _shapeProperties.
    /// </summary>
    public string AltText
    {
      get
      {
        return this._shapeProperties?.Padding;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Padding = value;
      }
    }

    /// <summary>
    /// Fill, Stroke, Shadow and Glow share _shapeInfo and map, in that order, to its ShapeType,
    /// Stroke, Path and Text members. Whichever of them is set first creates the object.
    /// </summary>
    public string Fill
    {
      get
      {
        return this._shapeInfo?.ShapeType;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.ShapeType = value;
      }
    }

    public string Stroke
    {
      get
      {
        return this._shapeInfo?.Stroke;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Stroke = value;
      }
    }

    public string Shadow
    {
      get
      {
        return this._shapeInfo?.Path;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Path = value;
      }
    }

    public string Glow
    {
      get
      {
        return this._shapeInfo?.Text;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Text = value;
      }
    }

    /// <summary>
    /// Anchor maps to VmlAnchorInfo.Margin and is the only use of _anchorInfo in this class.
    /// </summary>
    public string Anchor
    {
      get
      {
        return this._anchorInfo?.Margin;
      }
      set
      {
        if (this._anchorInfo == null)
        {
          this._anchorInfo = new VmlAnchorInfo();
        }
        this._anchorInfo.Margin = value;
      }
    }

    /// <summary>
    /// Crop maps to the cell reference's Row; Wrap and Scroll reuse the same object for Column and
    /// Address.
    /// </summary>
    public string Crop
    {
      get
      {
        return this._cellReference?.Row;
      }
      set
      {
        if (this._cellReference == null)
        {
          this._cellReference = new VmlCellReference();
        }
        this._cellReference.Row = value;
      }
    }

    public string Wrap
    {
      get
      {
        return this._cellReference?.Column;
      }
      set
      {
        if (this._cellReference == null)
        {
          this._cellReference = new VmlCellReference();
        }
        this._cellReference.Column = value;
      }
    }

    public string Scroll
    {
      get
      {
        return this._cellReference?.Address;
      }
      set
      {
        if (this._cellReference == null)
        {
          this._cellReference = new VmlCellReference();
        }
        this._cellReference.Address = value;
      }
    }

    /// <summary>
    /// Spin maps to VmlRowGroup.Title; Dropdown writes Description on the same object.
    /// </summary>
    public string Spin
    {
      get
      {
        return this._rowGroup?.Title;
      }
      set
      {
        if (this._rowGroup == null)
        {
          this._rowGroup = new VmlRowGroup();
        }
        this._rowGroup.Title = value;
      }
    }

    public string Dropdown
    {
      get
      {
        return this._rowGroup?.Description;
      }
      set
      {
        if (this._rowGroup == null)
        {
          this._rowGroup = new VmlRowGroup();
        }
        this._rowGroup.Description = value;
      }
    }

    /// <summary>
    /// Placement maps to VmlGroupInfo.Caption and is the only use of _groupInfo in this class.
    /// </summary>
    public string Placement
    {
      get
      {
        return this._groupInfo?.Caption;
      }
      set
      {
        if (this._groupInfo == null)
        {
          this._groupInfo = new VmlGroupInfo();
        }
        this._groupInfo.Caption = value;
      }
    }

    /// <summary>
    /// Text is a plain field, separate from VmlShapeInfo.Text, which Glow uses.
    /// </summary>
    public string Text
    {
      get
      {
        return this._text;
      }
      set
      {
        this._text = value;
      }
    }

    /// <summary>
    /// Items holds ShapeEntry values, each with its own lazily created inner objects and
    /// JSON-bearing shape list.
    /// </summary>
    public IReadOnlyList<ShapeEntry> Items
    {
      get
      {
        return this._items;
      }
      set
      {
        this._items = value;
      }
    }

    /// <summary>
    /// Color, Mode, Source and Tag are plain fields with no defaults.
    /// </summary>
    public string Color
    {
      get
      {
        return this._color;
      }
      set
      {
        this._color = value;
      }
    }

    public string Mode
    {
      get
      {
        return this._mode;
      }
      set
      {
        this._mode = value;
      }
    }

    public string Source
    {
      get
      {
        return this._source;
      }
      set
      {
        this._source = value;
      }
    }

    public string Tag
    {
      get
      {
        return this._tag;
      }
      set
      {
        this._tag = value;
      }
    }
  }

  /// <summary>
  /// Document-level text fields plus a Pages list of ShapeProperties, all held as plain fields.
  /// Created, Modified and Revision are strings that are not parsed here, so their format is
  /// whatever the writer supplied.
  /// </summary>
  internal class DocumentInfo
  {
    private string _title;
    private string _subtitle;
    private string _author;
    private string _comments;
    private string _keywords;
    private string _category;
    private string _company;
    private string _manager;
    private string _created;
    private string _modified;
    private string _revision;
    private IReadOnlyList<ShapeProperties> _pages;

    public string Title
    {
      get
      {
        return this._title;
      }
      set
      {
        this._title = value;
      }
    }

    public string Subtitle
    {
      get
      {
        return this._subtitle;
      }
      set
      {
        this._subtitle = value;
      }
    }

    public string Author
    {
      get
      {
        return this._author;
      }
      set
      {
        this._author = value;
      }
    }

    public string Comments
    {
      get
      {
        return this._comments;
      }
      set
      {
        this._comments = value;
      }
    }

    public string Keywords
    {
      get
      {
        return this._keywords;
      }
      set
      {
        this._keywords = value;
      }
    }

    public string Category
    {
      get
      {
        return this._category;
      }
      set
      {
        this._category = value;
      }
    }

    public string Company
    {
      get
      {
        return this._company;
      }
      set
      {
        this._company = value;
      }
    }

    public string Manager
    {
      get
      {
        return this._manager;
      }
      set
      {
        this._manager = value;
      }
    }

    public string Created
    {
      get
      {
        return this._created;
      }
      set
      {
        this._created = value;
      }
    }

    public string Modified
    {
      get
      {
        return this._modified;
      }
      set
      {
        this._modified = value;
      }
    }

    public string Revision
    {
      get
      {
        return this._revision;
      }
      set
      {
        this._revision = value;
      }
    }

    /// <summary>
    /// Pages holds ShapeProperties objects, so each page carries the same lazily created inner
    /// objects described on that class.
    /// </summary>
    public IReadOnlyList<ShapeProperties> Pages
    {
      get
      {
        return this._pages;
      }
      set
      {
        this._pages = value;
      }
    }
  }

  /// <summary>
  /// An option set whose properties forward into three inner objects, a VmlPropertyGroup, a VmlFill
  /// and a DocumentInfo, each created by the first setter that needs it. The DocumentInfo is kept
  /// privately, and its members are reached through ShapeOptions properties whose names differ from
  /// the member they target.
  /// </summary>
  internal class ShapeOptions
  {
    /// <summary>
    /// Backs FillColor only.
    /// </summary>
    private VmlPropertyGroup _propertyGroup;
    /// <summary>
    /// Backs LineWeight, LineColor and LineStyle.
    /// </summary>
    private VmlFill _fill;
    /// <summary>
    /// Created by the first setter among Title through Created; no accessor returns the
    /// DocumentInfo itself.
    /// </summary>
    private DocumentInfo _documentInfo;
    private IReadOnlyList<ShapeDefinition> _shapeDefinitions;
    private string _alias;
    private string _description;

    /// <summary>
    /// FillColor maps to VmlPropertyGroup.Value.
    /// </summary>
    public string FillColor
    {
      get
      {
        return this._propertyGroup?.Value;
      }
      set
      {
        if (this._propertyGroup == null)
        {
          this._propertyGroup = new VmlPropertyGroup();
        }
        this._propertyGroup.Value = value;
      }
    }

    /// <summary>
    /// LineWeight maps to VmlFill.Style.
    /// </summary>
    public string LineWeight
    {
      get
      {
        return this._fill?.Style;
      }
      set
      {
        if (this._fill == null)
        {
          this._fill = new VmlFill();
        }
        this._fill.Style = value;
      }
    }

    /// <summary>
    /// LineColor maps to VmlFill.Weight, on the same fill object as LineWeight.
    /// </summary>
    public string LineColor
    {
      get
      {
        return this._fill?.Weight;
      }
      set
      {
        if (this._fill == null)
        {
          this._fill = new VmlFill();
        }
        this._fill.Weight = value;
      }
    }

    /// <summary>
    /// LineStyle maps to VmlFill.Dash.
    /// </summary>
    public string LineStyle
    {
      get
      {
        return this._fill?.Dash;
      }
      set
      {
        if (this._fill == null)
        {
          this._fill = new VmlFill();
        }
        this._fill.Dash = value;
      }
    }

    /// <summary>
    /// Title maps to DocumentInfo.Author, not DocumentInfo.Title. Example: after opts.Title = "Q",
    /// reading opts.Author returns DocumentInfo.Keywords, which is still null.
    /// </summary>
    public string Title
    {
      get
      {
        return this._documentInfo?.Author;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Author = value;
      }
    }

    /// <summary>
    /// Subtitle maps to DocumentInfo.Comments.
    /// </summary>
    public string Subtitle
    {
      get
      {
        return this._documentInfo?.Comments;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Comments = value;
      }
    }

    /// <summary>
    /// Author maps to DocumentInfo.Keywords.
    /// </summary>
    public string Author
    {
      get
      {
        return this._documentInfo?.Keywords;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Keywords = value;
      }
    }

    /// <summary>
    /// Comments maps to DocumentInfo.Category.
    /// </summary>
    public string Comments
    {
      get
      {
        return this._documentInfo?.Category;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Category = value;
      }
    }

    /// <summary>
    /// Keywords maps to DocumentInfo.Company.
    /// </summary>
    public string Keywords
    {
      get
      {
        return this._documentInfo?.Company;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Company = value;
      }
    }

    /// <summary>
    /// Category maps to DocumentInfo.Manager.
    /// </summary>
    public string Category
    {
      get
      {
        return this._documentInfo?.Manager;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Manager = value;
      }
    }

    /// <summary>
    /// Company maps to DocumentInfo.Created.
    /// </summary>
    public string Company
    {
      get
      {
        return this._documentInfo?.Created;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Created = value;
      }
    }

    /// <summary>
    /// Manager maps to DocumentInfo.Modified.
    /// </summary>
    public string Manager
    {
      get
      {
        return this._documentInfo?.Modified;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Modified = value;
      }
    }

    /// <summary>
    /// Created maps to DocumentInfo.Revision; it is the last of the nine properties that share
    /// _documentInfo.
    /// </summary>
    public string Created
    {
      get
      {
        return this._documentInfo?.Revision;
      }
      set
      {
        if (this._documentInfo == null)
        {
          this._documentInfo = new DocumentInfo();
        }
        this._documentInfo.Revision = value;
      }
    }

    /// <summary>
    /// A list of ShapeDefinition values, stored by reference and null until assigned.
    /// </summary>
    public IReadOnlyList<ShapeDefinition> ShapeDefinitions
    {
      get
      {
        return this._shapeDefinitions;
      }
      set
      {
        this._shapeDefinitions = value;
      }
    }

    /// <summary>
    /// Alias and Description are plain fields.
    /// </summary>
    public string Alias
    {
      get
      {
        return this._alias;
      }
      set
      {
        this._alias = value;
      }
    }

    public string Description
    {
      get
      {
        return this._description;
      }
      set
      {
        this._description = value;
      }
    }
  }

  /// <summary>
  /// An IntegerValue that also carries a Newtonsoft JToken, which may be an object, an array or a
  /// single value. Data is null until assigned, and nothing here checks its shape.
  /// </summary>
  internal class JsonShapeItem : IntegerValue
  {
    private JToken _data;

    public JToken Data
    {
      get
      {
        return this._data;
      }
      set
      {
        this._data = value;
      }
    }
  }

  /// <summary>
  /// Pairs two lazily created inner values with a list of JsonShapeItem shapes and a plain Label.
  /// </summary>
  internal class ShapeEntry
  {
    private VmlPathSegment _pathSegment;
    private VmlItemEntry _itemEntry;
    private IReadOnlyList<JsonShapeItem> _shapes;
    private string _label;

    /// <summary>
    /// Hue maps to VmlPathSegment.Data; reading it never creates the segment.
    /// </summary>
    public string Hue
    {
      get
      {
        return this._pathSegment?.Data;
      }
      set
      {
        if (this._pathSegment == null)
        {
          this._pathSegment = new VmlPathSegment();
        }
        this._pathSegment.Data = value;
      }
    }

    /// <summary>
    /// Saturation maps to VmlItemEntry.Value and is independent of Hue, since each uses its own
    /// inner object.
    /// </summary>
    public string Saturation
    {
      get
      {
        return this._itemEntry?.Value;
      }
      set
      {
        if (this._itemEntry == null)
        {
          this._itemEntry = new VmlItemEntry();
        }
        this._itemEntry.Value = value;
      }
    }

    /// <summary>
    /// Shapes holds JsonShapeItem values, each carrying both IntegerValue data and a JSON token.
    /// </summary>
    public IReadOnlyList<JsonShapeItem> Shapes
    {
      get
      {
        return this._shapes;
      }
      set
      {
        this._shapes = value;
      }
    }

    /// <summary>
    /// Label is a plain field.
    /// </summary>
    public string Label
    {
      get
      {
        return this._label;
      }
      set
      {
        this._label = value;
      }
    }
  }

  /// <summary>
  /// Uses the same inner types as ShapeProperties plus a VmlProperty, but under different outward
  /// names. The same inner slot is therefore reached by different properties on each class; for
  /// example, ShapeProperties.Left and ShapeDefinition.Opacity both store into
  /// VmlShapeProperties.Position.
  /// </summary>
  internal class ShapeDefinition
  {
    /// <summary>
    /// Backs Offset only.
    /// </summary>
    private VmlProperty _property;
    private VmlLock _lock;
    private VmlShapeProperties _shapeProperties;
    private VmlShapeInfo _shapeInfo;
    private VmlAnchorInfo _anchorInfo;
    private VmlCellReference _cellReference;
    private VmlRowGroup _rowGroup;
    private VmlGroupInfo _groupInfo;
    private string _text;
    private IReadOnlyList<ShapeEntry> _shapeEntries;
    private string _caption;
    private string _tooltip;
    private string _help;
    private string _note;
    private string _info;

    /// <summary>
    /// Offset maps to VmlProperty.Unit.
    /// </summary>
    public string Offset
    {
      get
      {
        return this._property?.Unit;
      }
      set
      {
        if (this._property == null)
        {
          this._property = new VmlProperty();
        }
        this._property.Unit = value;
      }
    }

    /// <summary>
    /// Horizontal and Vertical share _lock and map to its Enabled and Mode members.
    /// </summary>
    public string Horizontal
    {
      get
      {
        return this._lock?.Enabled;
      }
      set
      {
        if (this._lock == null)
        {
          this._lock = new VmlLock();
        }
        this._lock.Enabled = value;
      }
    }

    public string Vertical
    {
      get
      {
        return this._lock?.Mode;
      }
      set
      {
        if (this._lock == null)
        {
          this._lock = new VmlLock();
        }
        this._lock.Mode = value;
      }
    }

    /// <summary>
    /// Opacity through Shade share _shapeProperties and map, in order, to Position, Left, Top,
    /// Width, Height, Rotation, Flip, Visibility, Margin and Padding.
    /// </summary>
    public string Opacity
    {
      get
      {
        return this._shapeProperties?.Position;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Position = value;
      }
    }

    public string Spread
    {
      get
      {
        return this._shapeProperties?.Left;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Left = value;
      }
    }

    public string Radius
    {
      get
      {
        return this._shapeProperties?.Top;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Top = value;
      }
    }

    public string Distance
    {
      get
      {
        return this._shapeProperties?.Width;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Width = value;
      }
    }

    /// <summary>
    /// Angle is stored in the inner Height member, not Rotation; the inner Rotation member is
    /// reached through Size.
    /// </summary>
    public string Angle
    {
      get
      {
        return this._shapeProperties?.Height;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Height = value;
      }
    }

    public string Size
    {
      get
      {
        return this._shapeProperties?.Rotation;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Rotation = value;
      }
    }

    public string Scale
    {
      get
      {
        return this._shapeProperties?.Flip;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Flip = value;
      }
    }

    public string Skew
    {
      get
      {
        return this._shapeProperties?.Visibility;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Visibility = value;
      }
    }

    public string Tint
    {
      get
      {
        return this._shapeProperties?.Margin;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Margin = value;
      }
    }

    public string Shade
    {
      get
      {
        return this._shapeProperties?.Padding;
      }
      set
      {
        if (this._shapeProperties == null)
        {
          this._shapeProperties = new VmlShapeProperties();
        }
        this._shapeProperties.Padding = value;
      }
    }

    /// <summary>
    /// Rotation here maps to VmlShapeInfo.ShapeType, so it shares nothing with the inner Rotation
    /// member that Size writes.
    /// </summary>
    public string Rotation
    {
      get
      {
        return this._shapeInfo?.ShapeType;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.ShapeType = value;
      }
    }

    /// <summary>
    /// Alignment, Inset and Margin complete the _shapeInfo group, mapping to its Stroke, Path and
    /// Text members.
    /// </summary>
    public string Alignment
    {
      get
      {
        return this._shapeInfo?.Stroke;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Stroke = value;
      }
    }

    public string Inset
    {
      get
      {
        return this._shapeInfo?.Path;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Path = value;
      }
    }

    public string Margin
    {
      get
      {
        return this._shapeInfo?.Text;
      }
      set
      {
        if (this._shapeInfo == null)
        {
          this._shapeInfo = new VmlShapeInfo();
        }
        this._shapeInfo.Text = value;
      }
    }

    /// <summary>
    /// Padding maps to VmlAnchorInfo.Margin, while Margin above maps to VmlShapeInfo.Text.
    /// </summary>
    public string Padding
    {
      get
      {
        return this._anchorInfo?.Margin;
      }
      set
      {
        if (this._anchorInfo == null)
        {
          this._anchorInfo = new VmlAnchorInfo();
        }
        this._anchorInfo.Margin = value;
      }
    }

    /// <summary>
    /// Border maps to VmlCellReference.Column, and BorderRadius to its Address.
    /// </summary>
    public string Border
    {
      get
      {
        return this._cellReference?.Column;
      }
      set
      {
        if (this._cellReference == null)
        {
          this._cellReference = new VmlCellReference();
        }
        this._cellReference.Column = value;
      }
    }

    public string BorderRadius
    {
      get
      {
        return this._cellReference?.Address;
      }
      set
      {
        if (this._cellReference == null)
        {
          this._cellReference = new VmlCellReference();
        }
        this._cellReference.Address = value;
      }
    }

    /// <summary>
    /// Weight and Dash map to VmlRowGroup.Title and Description.
    /// </summary>
    public string Weight
    {
      get
      {
        return this._rowGroup?.Title;
      }
      set
      {
        if (this._rowGroup == null)
        {
          this._rowGroup = new VmlRowGroup();
        }
        this._rowGroup.Title = value;
      }
    }

    public string Dash
    {
      get
      {
        return this._rowGroup?.Description;
      }
      set
      {
        if (this._rowGroup == null)
        {
          this._rowGroup = new VmlRowGroup();
        }
        this._rowGroup.Description = value;
      }
    }

    /// <summary>
    /// Caps maps to VmlGroupInfo.Caption.
    /// </summary>
    public string Caps
    {
      get
      {
        return this._groupInfo?.Caption;
      }
      set
      {
        if (this._groupInfo == null)
        {
          this._groupInfo = new VmlGroupInfo();
        }
        this._groupInfo.Caption = value;
      }
    }

    /// <summary>
    /// Text is a plain field, separate from VmlShapeInfo.Text, which Margin uses.
    /// </summary>
    public string Text
    {
      get
      {
        return this._text;
      }
      set
      {
        this._text = value;
      }
    }

    /// <summary>
    /// ShapeEntries holds ShapeEntry values, each with its own JSON-bearing shape list.
    /// </summary>
    public IReadOnlyList<ShapeEntry> ShapeEntries
    {
      get
      {
        return this._shapeEntries;
      }
      set
      {
        this._shapeEntries = value;
      }
    }

    /// <summary>
    /// Caption is a plain field, separate from VmlGroupInfo.Caption, which is reached through Caps.
    /// </summary>
    public string Caption
    {
      get
      {
        return this._caption;
      }
      set
      {
        this._caption = value;
      }
    }

    /// <summary>
    /// Tooltip, Help, Note and Info are plain fields with no defaults.
    /// </summary>
    public string Tooltip
    {
      get
      {
        return this._tooltip;
      }
      set
      {
        this._tooltip = value;
      }
    }

    public string Help
    {
      get
      {
        return this._help;
      }
      set
      {
        this._help = value;
      }
    }

    public string Note
    {
      get
      {
        return this._note;
      }
      set
      {
        this._note = value;
      }
    }

    public string Info
    {
      get
      {
        return this._info;
      }
      set
      {
        this._info = value;
      }
    }
  }
}
