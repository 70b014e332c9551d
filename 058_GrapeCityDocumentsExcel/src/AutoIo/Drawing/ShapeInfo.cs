/*
 * Gathers the data for one shape: four lazily created backing objects reached through public
 * wrapper properties, three LineStyle2 values, five IntegerValue references, six strings and a
 * nested ShapeDetails. The public properties from Transform to Effects store nothing themselves.
 * Each getter reads its backing object with a null-conditional and returns null while that object
 * is absent, and each setter creates the backing object on first write before assigning. The
 * remaining properties are plain stored references. Detail is not created on demand, so callers
 * must check it for null before reading through it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeInfo
  {
    /// <summary>
    /// Backs Transform and Format through ArrowStyle.Head and ArrowStyle.Detail, and stays null
    /// until one of those two setters runs.
    /// </summary>
    private ArrowStyle _DescriptionList;
    /// <summary>
    /// Backs StyleColor, StyleLine and StyleFill through ShadowSettings.Effect, Text and Offset.
    /// </summary>
    private ShadowSettings _HierarchyList;
    /// <summary>
    /// Backs TextBody and TextLabel through GlowSettings.Effect and GlowSettings.Data.
    /// </summary>
    private GlowSettings _RelationshipList;
    /// <summary>
    /// Backs Geometry, Line, Fill and Effects through the ShapeStyleSet2 members of the same names.
    /// </summary>
    private ShapeStyleSet2 _LayoutAtomList;
    private LineStyle2 _ItemA;
    private LineStyle2 _ItemB;
    private LineStyle2 _ItemC;

    /// <summary>
    /// RefA to RefE hold IntegerValue references as given. None has a default, so each reads null
    /// until it is set.
    /// </summary>
    private IntegerValue _RefA;
    private IntegerValue _RefB;
    private IntegerValue _RefC;
    private IntegerValue _RefD;
    private string _NameText;
    private IntegerValue _RefE;
    private string _IdText;
    private string _LabelText;
    private string _TitleText;
    private string _NoteText;
    private string _CodeText;
    private ShapeDetails _Detail;

    /// <summary>
    /// This private accessor exposes the whole backing object inside the class. Assigning through
    /// it replaces every value the wrappers read; for example, setting it to a fresh ArrowStyle
    /// makes Transform and Format both read null.
    /// </summary>
    private ArrowStyle DescriptionList
    {
      get
      {
        return _DescriptionList;
      }
      set
      {
        _DescriptionList = value;
      }
    }

    private ShadowSettings HierarchyList
    {
      get
      {
        return _HierarchyList;
      }
      set
      {
        _HierarchyList = value;
      }
    }

    private GlowSettings RelationshipList
    {
      get
      {
        return _RelationshipList;
      }
      set
      {
        _RelationshipList = value;
      }
    }

    private ShapeStyleSet2 LayoutAtomList
    {
      get
      {
        return _LayoutAtomList;
      }
      set
      {
        _LayoutAtomList = value;
      }
    }

    /// <summary>
    /// Maps to ArrowStyle.Head. The getter returns null until either Transform or Format has
    /// created _DescriptionList.
    /// </summary>
    public ArrowHead Transform
    {
      get
      {
        return _DescriptionList?.Head;
      }
      set
      {
        // The object is created only on the first write. A later write to Format reuses the same
        // ArrowStyle, so Transform and Format both land on one object.
        if (_DescriptionList == null)
        {
          _DescriptionList = new ArrowStyle();
        }
        _DescriptionList.Head = value;
      }
    }

    public PartFormats Format
    {
      get
      {
        return _DescriptionList?.Detail;
      }
      set
      {
        if (_DescriptionList == null)
        {
          _DescriptionList = new ArrowStyle();
        }
        _DescriptionList.Detail = value;
      }
    }

    /// <summary>
    /// Maps to ShadowSettings.Effect. StyleLine and StyleFill share this same ShadowSettings, so
    /// the first setter among the three creates it for all of them.
    /// </summary>
    public ShadowEffect StyleColor
    {
      get
      {
        return _HierarchyList?.Effect;
      }
      set
      {
        if (_HierarchyList == null)
        {
          _HierarchyList = new ShadowSettings();
        }
        _HierarchyList.Effect = value;
      }
    }

    public ShadowText StyleLine
    {
      get
      {
        return _HierarchyList?.Text;
      }
      set
      {
        if (_HierarchyList == null)
        {
          _HierarchyList = new ShadowSettings();
        }
        _HierarchyList.Text = value;
      }
    }

    public ShadowOffset StyleFill
    {
      get
      {
        return _HierarchyList?.Offset;
      }
      set
      {
        if (_HierarchyList == null)
        {
          _HierarchyList = new ShadowSettings();
        }
        _HierarchyList.Offset = value;
      }
    }

    /// <summary>
    /// Maps to GlowSettings.Effect, while TextLabel maps to GlowSettings.Data on the same object.
    /// </summary>
    public GlowEffect TextBody
    {
      get
      {
        return _RelationshipList?.Effect;
      }
      set
      {
        if (_RelationshipList == null)
        {
          _RelationshipList = new GlowSettings();
        }
        _RelationshipList.Effect = value;
      }
    }

    public LabelText2 TextLabel
    {
      get
      {
        return _RelationshipList?.Data;
      }
      set
      {
        if (_RelationshipList == null)
        {
          _RelationshipList = new GlowSettings();
        }
        _RelationshipList.Data = value;
      }
    }

    /// <summary>
    /// Geometry, Line, Fill and Effects share one ShapeStyleSet2. Their types follow that class
    /// rather than their names; for example, Geometry holds a ReflectionEffect and Fill holds a
    /// HyperlinkTarget.
    /// </summary>
    public ReflectionEffect Geometry
    {
      get
      {
        return _LayoutAtomList?.Geometry;
      }
      set
      {
        if (_LayoutAtomList == null)
        {
          _LayoutAtomList = new ShapeStyleSet2();
        }
        _LayoutAtomList.Geometry = value;
      }
    }

    public ReflectionSettings Line
    {
      get
      {
        return _LayoutAtomList?.Line;
      }
      set
      {
        if (_LayoutAtomList == null)
        {
          _LayoutAtomList = new ShapeStyleSet2();
        }
        _LayoutAtomList.Line = value;
      }
    }

    public HyperlinkTarget Fill
    {
      get
      {
        return _LayoutAtomList?.Fill;
      }
      set
      {
        if (_LayoutAtomList == null)
        {
          _LayoutAtomList = new ShapeStyleSet2();
        }
        _LayoutAtomList.Fill = value;
      }
    }

    public HyperlinkSettings Effects
    {
      get
      {
        return _LayoutAtomList?.Effects;
      }
      set
      {
        if (_LayoutAtomList == null)
        {
          _LayoutAtomList = new ShapeStyleSet2();
        }
        _LayoutAtomList.Effects = value;
      }
    }

    /// <summary>
    /// ItemA to ItemC are three independent LineStyle2 slots. They are stored as given and are not
    /// created on demand.
    /// </summary>
    public LineStyle2 ItemA
    {
      get
      {
        return _ItemA;
      }
      set
      {
        _ItemA = value;
      }
    }

    public LineStyle2 ItemB
    {
      get
      {
        return _ItemB;
      }
      set
      {
        _ItemB = value;
      }
    }

    public LineStyle2 ItemC
    {
      get
      {
        return _ItemC;
      }
      set
      {
        _ItemC = value;
      }
    }

    public IntegerValue RefA
    {
      get
      {
        return _RefA;
      }
      set
      {
        _RefA = value;
      }
    }

    public IntegerValue RefB
    {
      get
      {
        return _RefB;
      }
      set
      {
        _RefB = value;
      }
    }

    public IntegerValue RefC
    {
      get
      {
        return _RefC;
      }
      set
      {
        _RefC = value;
      }
    }

    public IntegerValue RefD
    {
      get
      {
        return _RefD;
      }
      set
      {
        _RefD = value;
      }
    }

    /// <summary>
    /// The six text properties store strings as given, with no trimming or checks.
    /// </summary>
    public string NameText
    {
      get
      {
        return _NameText;
      }
      set
      {
        _NameText = value;
      }
    }

    public IntegerValue RefE
    {
      get
      {
        return _RefE;
      }
      set
      {
        _RefE = value;
      }
    }

    public string IdText
    {
      get
      {
        return _IdText;
      }
      set
      {
        _IdText = value;
      }
    }

    public string LabelText
    {
      get
      {
        return _LabelText;
      }
      set
      {
        _LabelText = value;
      }
    }

    public string TitleText
    {
      get
      {
        return _TitleText;
      }
      set
      {
        _TitleText = value;
      }
    }

    public string NoteText
    {
      get
      {
        return _NoteText;
      }
      set
      {
        _NoteText = value;
      }
    }

    public string CodeText
    {
      get
      {
        return _CodeText;
      }
      set
      {
        _CodeText = value;
      }
    }

    /// <summary>
    /// Holds a ShapeDetails that is never created here. While Detail is null, reading Detail.Title
    /// throws NullReferenceException, so callers must check Detail first.
    /// </summary>
    public ShapeDetails Detail
    {
      get
      {
        return _Detail;
      }
      set
      {
        _Detail = value;
      }
    }
  }
}
