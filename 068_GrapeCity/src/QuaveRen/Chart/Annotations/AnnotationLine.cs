using GrapeCity.QuaveRen.Chart.Annotations;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Annotations
{
  [TypeConverter(typeof(AnnotationLineConverter))]
  /// <summary>
  /// Represents the line of the <see cref="AnnotationLine"/> annotation.
  /// </summary>
  [Serializable]
  public sealed class AnnotationLine : Annotation
  {
    private const int MIN_CONNECTION_INDEX = 0;
    private const int MAX_CONNECTION_INDEX = 8;

    private Point2d _startPoint;
    private Point2d _endPoint;
    private Line _line;
    private AnnotationTextBar _startConnection;
    private AnnotationTextBar _endConnection;
    private int _startConnectionIndex;
    private int _endConnectionIndex;

    [NonSerialized]
    private TwoAnchorShape _tagAnnLine;
    [NonSerialized]
    private int _tagKey;

    /// <summary>
    /// Creates a copy of this <see cref="AnnotationLine"/>. 
    /// </summary>
    /// <returns>The cloned object instance.</returns>
    public override object Clone()
    {
      AnnotationLine al = (AnnotationLine) base.Clone();
      al.StartPoint = (Point2d) _startPoint.Clone();
      al.EndPoint = (Point2d) _endPoint.Clone();
      // Points and line are deep-copied so the clone does not share mutable style or position
      // objects with this line.
      al.Line = (Line) _line.Clone();

      // clear references
      al._tagAnnLine = null;
      al._tagKey = 0;

      return (al);
    }


    /// <summary>
    /// Gets or sets the starting <see cref="Point2d"/> for this annotation line. 
    /// </summary>
    [Category("Position")]
    public Point2d StartPoint
    {
      get { return (_startPoint); }
      set
      {
        _startPoint = value;
        ((IGraphItem) value).AttachParent(this);
      }
    }


    /// <summary>
    /// Gets or sets the ending <see cref="Point2d"/> for this annotation line.
    /// </summary>
    [Category("Position")]
    public Point2d EndPoint
    {
      get { return (_endPoint); }
      set
      {
        _endPoint = value;
        ((IGraphItem) value).AttachParent(this);
      }
    }


    /// <summary>
    /// Gets or sets the <see cref="Line"/> that establishes the properties of the line.
    /// </summary>
    [DefaultValue(typeof(Line), "(Default)")]
    [Category("Style")]
    public Line Line
    {
      get { return (_line); }
      set
      {
        // A null value is replaced by a new default Line, so Line never returns null after
        // construction.
        Line l = value ?? new Line();

        // Assigning the same instance again does nothing and registers no second change handler.
        if (_line == l)
          return;

        _line = l;

        // handle items changing
        NotifyOnAnyPropertyChange(l);
      }
    }


    /// <summary>
    /// Gets or sets the <see cref="AnnotationTextBar"/> that identifies a connection starting point 
    /// </summary>
    [Category("Connections")]
    [DefaultValue(null)]
    public AnnotationTextBar StartConnection
    {
      get { return (_startConnection); }
      set
      {
        _startConnection = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }


    /// <summary>
    /// Gets or sets the <see cref="AnnotationTextBar"/> that identifies a connection ending point 
    /// </summary>
    [Category("Connections")]
    [DefaultValue(null)]
    public AnnotationTextBar EndConnection
    {
      get { return (_endConnection); }
      set
      {
        _endConnection = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }

    /// <summary>
    /// Gets or sets the connection point on the start of the text bar 
    /// where the 'StartConnection' line connects.
    /// </summary>
    /// <remarks>
    /// Connection points are numbered as follows (except for point 0):
    /// <para>1     2     3</para>
    /// <para>8           4</para>
    /// <para>7     6     5</para>
    /// Point 0 is used to cause the connection to move to the closest spot on the text bar.
    /// </remarks>
    [DefaultValue(0)]
    [Category("Connections")]
    public int StartConnectionIndex
    {
      get { return (_startConnectionIndex); }
      set
      {
        // Only 0 to 8 are accepted: 0 means nearest point, 1 to 8 are the fixed points listed in
        // the remarks.
        if (value < MIN_CONNECTION_INDEX || value > MAX_CONNECTION_INDEX)
          throw new ArgumentException(
            string.Format(strings.LocalizedText331, value, "StartConnectionIndex",
              MIN_CONNECTION_INDEX, MAX_CONNECTION_INDEX), "StartConnectionIndex");

        _startConnectionIndex = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }


    /// <summary>
    /// Gets or sets the connection point on the end of the text bar 
    /// where the 'EndConnection' line connects.
    /// </summary>
    /// <remarks>
    /// Connection points are numbered as follows (except for point 0):
    /// <para>1     2     3</para>
    /// <para>8           4</para>
    /// <para>7     6     5</para>
    /// Point 0 is used to cause the connection to move to the closest spot on the text bar.
    /// </remarks>
    [DefaultValue(0)]
    [Category("Connections")]
    public int EndConnectionIndex
    {
      get { return (_endConnectionIndex); }
      set
      {
        // Same 0 to 8 range check as StartConnectionIndex.
        if (value < MIN_CONNECTION_INDEX || value > MAX_CONNECTION_INDEX)
          throw new ArgumentException(
            string.Format(strings.LocalizedText331, value, "EndConnectionIndex",
              MIN_CONNECTION_INDEX, MAX_CONNECTION_INDEX), "EndConnectionIndex");

        _endConnectionIndex = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }


    /// <summary>
    /// Gets the type name of the component.
    /// </summary>
    [GraphXmlNonSerializable]
    [Browsable(false)]
    public override string AnnotationClass
    {
      get { return ("AnnotationLine"); }
    }

    /// <summary>
    /// Gets or sets the name used in programmatic access to the element.
    /// </summary>
    /// <value>
    /// The default value is null. The property is hidden from the property browser.
    /// </value>
    [DefaultValue(null)]
    [Browsable(false)]
    public override string Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        base.Name = value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnnotationLine"/> class.
    /// </summary>
    public AnnotationLine()
    {
      StartPoint = new Point2d(0f, 0f);
      EndPoint = new Point2d(0f, 0f);
      Line = new Line();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnnotationLine"/> class from XML.
    /// </summary>
    /// <param name="xml">The XML representation of the annotation line.</param>
    public AnnotationLine(string xml)
      : this(xml, null)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnnotationLine"/> class from XML
    /// using the given serialization context.
    /// </summary>
    /// <param name="xml">The XML representation of the annotation line.</param>
    /// <param name="context">The serialization context, or null to create a new one.</param>
    public AnnotationLine(string xml, GraphXmlSerializationContext context)
      : this()
    {
      XmlDocument doc = new XmlDocument();
      // No resolver is set, so external entities and DTDs referenced by the XML are not fetched
      // while loading.
      doc.XmlResolver = null;
      doc.Load(new StringReader(xml));
      // The document element must be the annotation element; a leading declaration or
      // comment node is skipped.
      FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(
        GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
    }

    internal override ElementBase DrawCore(int key)
    {
      // The shape is rebuilt when dirty, when none is cached, or when a nonzero key differs from
      // the last one; anti-alias mode is applied on every call, even when the cached shape is
      // reused.
      if (((IGraphItem) this).IsDirty ||
        (_tagAnnLine == null) ||
        ((key != 0) && (key != _tagKey)))
      {
        _tagAnnLine = new TwoAnchorShape();
        _tagAnnLine.Outline = Line;
        // Anchors copy the current coordinates, so later changes to the points only show up after
        // a rebuild.
        _tagAnnLine.Start = new AnchorPoint(StartPoint.X, StartPoint.Y);
        _tagAnnLine.End = new AnchorPoint(EndPoint.X, EndPoint.Y);
        if (((IMouseEnabled) this).NeedMouseHandling())
          ((MouseAwareElement) _tagAnnLine).MouseHandler = this;

        ((IGraphItem) this).IsDirty = false;
        _tagKey = key;
      }

      ApplyAntiAliasMode(_tagAnnLine);
      return (_tagAnnLine);
    }

    /// <summary>
    /// Converts AnnotationLine object to a StringForm string.
    /// </summary>
    /// <returns>String representation of the AnnotationLine.</returns>
    public override string ToString()
    {
      return ("(AnnotationLine)");
    }
  }
}
