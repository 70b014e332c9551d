/*
 * Writes workbook and worksheet XML parts: an extLst of slicer-cache references, pivot caches,
 * book views, sheets, calculation properties, defined names, external references, and a
 * worksheet's form controls wrapped in AlternateContent/Choice. Every writer derives from XmlPart.
 * Some fill Children in their constructor, while others stream elements directly in WriteChildren
 * through paired XmlWriterBase start/end calls. Writers that implement IPartWriter expose
 * NextRelId, a counter that produces "rId" relationship ids and advances once for each reference
 * written. The caller seeds it before writing, and the emission order decides which item gets
 * which id.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;
using System.Collections.Generic;
using System.Linq;
using ControlItem = GrapeCity.Documents.Excel.Drawing.ControlItem; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Writes one ext element for each shape in the workbook's drawing objects. Each ext nests
  /// x15:slicerCaches and x14:slicerCache, and the slicerCache carries the next relationship id.
  /// With no shapes, only the empty wrapper is written.
  /// </summary>
  internal class SlicerCacheExtensionWriter : XmlPart, IPartWriter
  {
    int _nextRelId;
    WorkbookDocument _wb;
    WriteContext _ctx;

    public SlicerCacheExtensionWriter(WorkbookDocument wb, WriteContext ctx)
      : base("extLst")
    {
      _wb = wb;
      _ctx = ctx;
    }

    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }

    public override void WriteChildren(XmlWriterBase s)
    {
      s.WriteStartPart(XmlNames.ColorPrefix);
      s.WriteStartChildren();
      // The start calls are closed in reverse order. For example, three shapes with NextRelId
      // seeded to 5 produce rId5, rId6 and rId7.
      foreach (ShapeItem slicerCache in _wb.DrawingObjects.Shapes)
      {
        s.WriteStartElement();
        s.WriteAttribute("n_", "ext");
        s.WriteStartPart("c_");
        s.WriteStartChildren();
        s.WriteStartElement();
        s.WriteAttribute("n_", "x15:slicerCaches");
        s.WriteStartPart("c_");
        s.WriteStartChildren();
        s.WriteStartElement();
        s.WriteAttribute("n_", "x14:slicerCache");
        // The postfix increment writes the current value and then advances the counter for the
        // next shape.
        s.WriteAttribute("r:id", "rId" + NextRelId++);
        s.WriteEndElement();
        s.WriteEndChildren();
        s.WriteEndElement();
        s.WriteEndChildren();
        s.WriteEndElement();
      }
      s.WriteEndChildren();
    }
  }

  /// <summary>
  /// Adds a pivotCache child only for loaded caches, and the ids count loaded caches alone. For
  /// example, caches [loaded, not loaded, loaded] get cacheId 0 and 1.
  /// </summary>
  internal class PivotCachesWriter : XmlPart, IPartWriter
  {
    public PivotCachesWriter(TableRangeTracker caches)
      : base("pivotCaches")
    {
      int i = 0;
      foreach (PivotCache2 cache in caches.TrackedRanges)
      {
        if (cache.isLoaded)
          Children.Add(new PivotCacheWriter(i++));
      }
    }

    int _nextRelId;
    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }
  }

  internal class PivotCacheWriter : XmlPart, IPartWriter
  {
    public PivotCacheWriter(int cacheID)
      : base("pivotCache")
    {
      _cacheID = cacheID;
    }

    readonly int _cacheID;
    int _nextRelId;
    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }

    /// <summary>
    /// Each PivotCacheWriter keeps its own counter, which starts at 0 unless the caller sets it. So
    /// every call writes the current id and then increments it.
    /// </summary>
    public override void WriteAttributes(XmlWriterBase s)
    {
      s.WriteAttribute("cacheId", _cacheID.ToString(InvariantFormats.Culture));
      s.WriteAttribute("r:id", "rId" + NextRelId++);
    }
  }

  /// <summary>
  /// Adds one workbookView child for each item in SheetViewLists. Each child is built from
  /// CurrentSheetView.
  /// </summary>
  internal class BookViewsWriter2 : XmlPart
  {
    public BookViewsWriter2(WorkbookDocument wi)
      : base("bookViews")
    {
      for (int i = 0; i < wi.SheetViewLists.Items.Count; i++)
      {
        Children.Add(new WorkbookViewWriter(wi.CurrentSheetView));
      }
    }
  }

  internal class WorkbookViewWriter : XmlPart
  {
    BookViewModel _wbView;
    public WorkbookViewWriter(BookViewModel wv)
      : base("workbookView")
    {
      _wbView = wv;
    }

    /// <summary>
    /// The flags, tabRatio, firstSheet and activeTab are written only when they differ from their
    /// defaults, while the window position and size are always written. For example, a TabRatio of
    /// 600 is omitted and 500 is written as "500".
    /// </summary>
    public override void WriteAttributes(XmlWriterBase s)
    {
      if (_wbView.Visibility != Visibility.Visible)
        s.WriteAttribute("visibility", StringHelper.ToCamelCase(_wbView.Visibility.ToString()));
      if (_wbView.Minimized)
        s.WriteAttribute("minimized", _wbView.Minimized ? "1" : "0");
      if (!_wbView.ShowHorizontalScroll)
        s.WriteAttribute("showHorizontalScroll", _wbView.ShowHorizontalScroll ? "1" : "0");
      if (!_wbView.ShowVerticalScroll)
        s.WriteAttribute("showVerticalScroll", _wbView.ShowVerticalScroll ? "1" : "0");
      if (!_wbView.ShowSheetTabs)
        s.WriteAttribute("showSheetTabs", _wbView.ShowSheetTabs ? "1" : "0");
      s.WriteAttribute("xWindow", _wbView.XWindow.ToString(InvariantFormats.Culture));
      s.WriteAttribute("yWindow", _wbView.YWindow.ToString(InvariantFormats.Culture));
      s.WriteAttribute("windowWidth", _wbView.WindowWidth.ToString(InvariantFormats.Culture));
      s.WriteAttribute("windowHeight", _wbView.WindowHeight.ToString(InvariantFormats.Culture));
      if (_wbView.TabRatio != 600)
        s.WriteAttribute("tabRatio", _wbView.TabRatio.ToString(InvariantFormats.Culture));
      if (_wbView.FirstSheet != 0)
        s.WriteAttribute("firstSheet", _wbView.FirstSheet.ToString(InvariantFormats.Culture));
      if (_wbView.ActiveTab != 0)
        s.WriteAttribute("activeTab", _wbView.ActiveTab.ToString(InvariantFormats.Culture));
      if (!_wbView.AutoFilterDateGrouping)
        s.WriteAttribute("autoFilterDateGrouping", _wbView.AutoFilterDateGrouping ? "1" : "0");
    }
  }

  internal class SheetsWriter : XmlPart, IPartWriter
  {
    WorkbookDocument _wb;
    int _nextRelId;

    public SheetsWriter(WorkbookDocument wb)
      : base("sheets")
    {
      _wb = wb;
    }

    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }

    public override void WriteChildren(XmlWriterBase s)
    {
      s.WriteStartPart(XmlNames.ColorPrefix);
      s.WriteStartChildren();
      // Sheets are written in the order EnumerateSheets(false) returns them, which also sets the
      // order in which relationship ids are consumed.
      foreach (Worksheet3 sheet in _wb.EnumerateSheets(false))
      {
        s.WriteStartElement();
        s.WriteAttribute(XmlNames.NumberPrefix, "sheet");
        // The name is escaped through XmlHelper.EncodeEscapes before it becomes an attribute
        // value.
        s.WriteAttribute("name", XmlHelper.EncodeEscapes(sheet.Name));
        s.WriteAttribute("sheetId", sheet.Scale.ToString(InvariantFormats.Culture));
        if (sheet.Visible != Visibility.Visible)
          s.WriteAttribute("state", StringHelper.ToCamelCase(sheet.Visible.ToString()));
        if (sheet.IsVisible)
          s.WriteAttribute("r:id", string.Empty);
        else
          s.WriteAttribute("r:id", "rId" + NextRelId++);
        // tabSelected="1" is written, in the lossless-mode part, only for sheets whose view is
        // selected.
        if (sheet.SheetView.IsSelected)
        {
          s.WriteStartPart(XmlNames.LosslessMode);
          s.WriteStartElement();
          s.WriteAttribute("tabSelected", "1");
          s.WriteEndElement();
        }
        s.WriteEndElement();
      }
      s.WriteEndChildren();
    }
  }

  internal class CalcPrWriter : XmlPart
  {
    WorkbookDocument _wb;
    public CalcPrWriter(WorkbookDocument wb)
      : base("calcPr")
    {
      _wb = wb;
    }

    public override void WriteAttributes(XmlWriterBase s)
    {
      // calcId is always "0". The iteration attributes appear only when their values differ from
      // 100 and 0.001. The delta check is an exact double comparison, so 0.0010000001 is written.
      s.WriteAttribute("calcId", "0");
      if (_wb.Styles.CalculationMode == CalculationMode.Manual)
        s.WriteAttribute("calcMode", "manual");
      if (_wb.IsCalculated)
        s.WriteAttribute("refMode", "R1C1");
      if (_wb.CalculationEngine.IterativeCalculations)
        s.WriteAttribute("iterate", "1");
      if (_wb.CalculationEngine.IterationLimit != 100)
        s.WriteAttribute("iterateCount", _wb.CalculationEngine.IterationLimit.ToString());
      if (_wb.CalculationEngine.IterationDelta != 0.001)
        s.WriteAttribute("iterateDelta", _wb.CalculationEngine.IterationDelta.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
  }

  internal class DefinedNamesWriter : XmlPart
  {
    readonly WorkbookDocument _wb;
    readonly WriteContext _context;
    public DefinedNamesWriter(WorkbookDocument wb, WriteContext context)
      : base("definedNames")
    {
      _wb = wb;
      _context = context;
    }

    /// <summary>
    /// When unused names are excluded, the set of used names is computed once and cached on the
    /// shared context. Later calls then reuse it instead of querying the engine again.
    /// </summary>
    public override void WriteChildren(XmlWriterBase s)
    {
      bool isClosure = !_context.SaveOptions2.IncludeUnusedNames;
      if (isClosure && _context.RecordFlags2 == null)
      {
        _context.RecordFlags2 = _wb.CalculationEngine.GetUsedNames();
      }
      // With no names, nothing is emitted, not even the definedNames wrapper.
      if (_wb.CalculationEngine.Workbook.Count > 0)
      {
        s.WriteStartPart(XmlNames.ColorPrefix);
        s.WriteStartChildren();
        foreach (ViewState2 dn in _wb.CalculationEngine.Workbook)
        {
          // ShouldSkipDefinedName decides exclusion from the cached used-name set. Locked names
          // are also skipped on the next line.
          bool isQueryTable = WorkbookXmlWriter.ShouldSkipDefinedName(_context.RecordFlags2, dn.Caption, null, isClosure);
          if (!dn.Locked && !isQueryTable)
          {
            s.WriteStartElement();
            s.WriteAttribute(XmlNames.NumberPrefix, "definedName");
            s.WriteAttribute("name", dn.Caption);
            if (!string.IsNullOrEmpty(dn.Description))
              s.WriteAttribute("comment", dn.Description.Substring(0, dn.Description.Length >= 255 ? 255 : dn.Description.Length));
            if (dn.Visible)
              s.WriteAttribute("hidden", "1");
            s.WriteProperty("isReadOnly", dn.Hidden);
            s.WriteStartPart(XmlNames.ColorPrefix);
            s.WriteStartChildren();
            // The name's formula text becomes the element's content, written between the child
            // start and end calls.
            s.WriteValue6(dn.Text);
            s.WriteEndChildren();
            s.WriteEndElement();
          }
        }
        s.WriteEndChildren();
      }
    }
  }

  internal class ExternalReferencesWriter : XmlPart, IPartWriter
  {
    readonly WorkbookDocument _wbi;
    int _nextRelId;

    public ExternalReferencesWriter(WorkbookDocument wi)
      : base("externalReferences")
    {
      _wbi = wi;
    }

    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }

    public override void WriteChildren(XmlWriterBase s)
    {
      s.WriteStartPart(XmlNames.ColorPrefix);
      s.WriteStartChildren();
      // Writes one externalReference for each external link, with consecutive ids. For example,
      // two links with the counter at 3 get rId3 and rId4, leaving the counter at 5.
      for (int i = 0; i < _wbi.ExternalLinks.Count; i++)
      {
        s.WriteStartElement();
        s.WriteAttribute(XmlNames.NumberPrefix, "externalReference");
        s.WriteAttribute("r:id", "rId" + NextRelId);
        NextRelId++;
        s.WriteEndElement();
      }
      s.WriteEndChildren();
    }
  }

  /// <summary>
  /// Serializes a worksheet's form controls into a nested model and hands it to
  /// WorksheetControlSerializer. Each control gets the next relationship id in enumeration order.
  /// </summary>
  internal class FormControlsWriter : XmlPart, IPartWriter
  {
    private int _nextRelId;
    private readonly Worksheet3 _worksheet;
    private readonly WriteContext _context;

    public int NextRelId
    {
      get { return _nextRelId; }
      set { _nextRelId = value; }
    }

    public FormControlsWriter(Worksheet3 worksheet, WriteContext context) : base("AlternateContent")
    {
      _worksheet = worksheet;
      _context = context;
    }

    public override void WriteChildren(XmlWriterBase s)
    {
      // Switches the writer out of inline mode before the nested control markup is produced.
      s.IsInline = false;

      var contents = new List<Frame2>();
      // Controls whose ClientAnchor is null produce no entry, so they consume no relationship id.
      foreach (ShapeBinding control in _worksheet.Events.ControlLinks)
      {
        var content = SerializeControl(control.ClientAnchor);
        if (content != null)
          contents.Add(content);
      }
      // When no control serializes, nothing beyond what was already opened is written.
      if (contents.Count == 0)
        return;

      // The nesting is AlternateContent > Choice > controls. Inside that, each control gets its
      // own AlternateContent > Choice wrapper holding its Frame2.
      var model = new OptionGroup() 
        {
          Name = "AlternateContent",
          Options = new[]
          {
            new ControlGroup() 
            {
              Name = "Choice",
              Controls = new []
              {
                new Panel()
                {
                  Description = "controls",
                  Shapes = contents.Select(x=> new Shape2()
                    {
                      Caption = "AlternateContent",
                      Items = new Cell2[]
                      {
                        new Cell2()
                        {
                          Label = "Choice",
                          Entries = new [] { x }
                        }
                      }
                    }).ToArray()
                }
              }
            }
          }
        };

      s.WriteStartPart("c_");
      WorksheetControlSerializer.WriteObjectControls(s, model.Options);
    }

    /// <summary>
    /// The control id is looked up in the DrawingState2 map, keyed first by the worksheet's Scale
    /// and then by ItemValue, and falls back to ItemValue when either lookup misses. For example, a
    /// map {7→1025} turns ItemValue 7 into 1025, while ItemValue 8 stays 8.
    /// </summary>
    private Frame2 SerializeControl(ControlItem obj)
    {
      if (obj == null)
        return null;

      int controlId;
      StyleRegistry cs = _context.DrawingState2;
      if (cs != null && cs.Entries.TryGetValue(_worksheet.Scale, out var ct) && ct.IdMap.TryGetValue(obj.ItemValue, out var val))
      {
        controlId = val;
      }
      else
      {
        controlId = obj.ItemValue;
      }

      var model = new Frame2
      {
        Tag = "control",
        Anchor = IntegerValue.FromInt(controlId),
        Caption = obj.Tooltip,
        Choices = SerializeControlPr(obj.Data),
      };
      // The id is assigned only after the rest of the model is built. Since controls with a null
      // anchor return earlier, only emitted controls advance the counter.
      model.Text = "rId" + NextRelId++;
      return model;
    }

    /// <summary>
    /// Builds a single controlPr entry whose position fields are converted with ToIntString and
    /// whose anchor comes from the data's Style. A null ShapeData yields null.
    /// </summary>
    private IReadOnlyList<Choice> SerializeControlPr(ShapeData obj)
    {
      if (obj == null)
        return null;

      var model = new Choice[]
      {
        new Choice()
        {
          Name = "controlPr",
          Value = ValueConversions.ToIntString(obj.StartRow, null),
          Format = ValueConversions.ToIntString(obj.StartRowOffset, null),
          Font = ValueConversions.ToIntString(obj.EndRowOffset, null),
          Color = ValueConversions.ToIntString(obj.StartColumnOffset, null),
          Style = ValueConversions.ToIntString(obj.StartColumn, null),
          Anchors = SerializeAnchor(obj.Style),
        },
      };
      return model;
    }

    /// <summary>
    /// Wraps the two-cell anchor in one "anchor" cell whose move and size flags go through
    /// ToIntString and whose entries are the from/to markers. A null anchor yields null.
    /// </summary>
    private IReadOnlyList<ClientAnchor> SerializeAnchor(TwoCellAnchor obj)
    {
      if (obj == null)
        return null;

      var model = new ClientAnchor[] {
        new ClientAnchor()
        {
          Cell = new Cell2()
          {
            Label = "anchor",
            Column = ValueConversions.ToIntString(obj.MoveWithCells, null),
            Size = ValueConversions.ToIntString(obj.SizeWithCells, null),
            Entries = SerializeMarkers(obj.From, obj.To),
          }
        }
      };

      return model;
    }

    /// <summary>
    /// "from" always precedes "to", and a null marker is left out. The result can therefore hold
    /// zero, one or two frames, but it is never null.
    /// </summary>
    private IReadOnlyList<Frame2> SerializeMarkers(CellMarker from, CellMarker to)
    {
      var result = new List<Frame2>();
      if (from != null)
        result.Add(SerializeMarker(from, "from"));
      if (to != null)
        result.Add(SerializeMarker(to, "to"));
      return result;
    }

    /// <summary>
    /// Produces exactly four children in the fixed order col, colOff, row, rowOff. A null value
    /// still creates its element.
    /// </summary>
    private static Frame2 SerializeMarker(CellMarker obj, string name)
    {
      var model = new Frame2
      {
        Tag = name,
        Choices = new[]
        {
          /* Col     */ Element("col",    obj.Column),
          /* ColOff  */ Element("colOff", obj.ColumnOffset),
          /* Row     */ Element("row",    obj.Row),
          /* RowOff  */ Element("rowOff", obj.RowOffset),
        },
      };
      return model;
    }

    /// <summary>
    /// Wraps the nullable long in a single ClientAnchor, so a missing value is carried as a null
    /// LongValue.
    /// </summary>
    private static Choice Element(string name, long? value)
    {
      return new Choice()
      {
        Name = name,
        Anchors = new[]
        {
          new ClientAnchor() { LongValue = value }
        }
      };
    }
  }
}
