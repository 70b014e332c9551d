/*
 * Turns an in-memory chart part model into a tree of ChartEx objects and serializes that tree to a
 * stream. WriteTo builds a ChartExDataHolder through CreateDataHolder and CreateDocument, and
 * those fill seven top-level slots from seven branches of the model; each branch is handed to a
 * converter that calls narrower converters down to single values. Every converter except
 * ConvertPropertyBags returns null for a null input, so a missing branch becomes a missing node
 * and the rest of the tree is still built. Collections are mapped with LINQ Select and ToList,
 * which keeps element count and order. A null source collection stays null rather than becoming an
 * empty list.
 */
namespace GrapeCity.Documents.SolvoVio {
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  /// <summary>
  /// Writes one chart part whose content is the ChartPartModel given at construction; all
  /// conversion state is local to each call, so the only state shared across calls is that model.
  /// </summary>
  internal class ChartExWriter : PartWriterBase {
    /// <summary>
    /// Assigned once in the constructor and read on every WriteTo call; nothing else in the class
    /// changes it.
    /// </summary>
    private GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel chartModel;

    /// <summary>
    /// Passes the part name to PartWriterBase and keeps the model for WriteTo to convert later.
    /// </summary>
    public ChartExWriter(string name, GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel model) : base(name) {
      chartModel = model;
    }

    /// <summary>
    /// Always true, so the package writes this part through WriteTo whatever the chart holds.
    /// </summary>
    public override bool IsBinary {
      get {
        return true;
      }
    }

    /// <summary>
    /// Converts the model as it stands at the moment of the call and writes the result at once, so
    /// each call builds a fresh tree. If chartModel is null, CreateDataHolder returns null and
    /// Write is given a null Root.
    /// </summary>
    public override void WriteTo(System.IO.Stream stream) {
      new GrapeCity.Documents.Excel.AutoIo.ChartExDocument() { Root = this.CreateDataHolder(chartModel) }.Write(stream);
    }

    /// <summary>
    /// Wraps the converted document in the holder that ChartExDocument expects in its Root property.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDataHolder CreateDataHolder(GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel model) {
      // A null model gives no holder at all, not a holder with a null Document.
      if (model == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDataHolder() { Document = this.CreateDocument(model) };
    }

    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDocument CreateDocument(GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel model) {
      if (model == null) {
        return (null);
      }
      // Object initializers run in the order written, but each slot reads a different model
      // property and no converter depends on another's result, so the order of these assignments
      // has no effect on the output. The Drawing and Chart slots go through DrawingRelsPart's
      // static converters, not through local methods.
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDocument() {
        Sheet = ConvertChartDataSource(model.DataLabels),
        Workbook = ConvertPackage(model.Background),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(model.Fill, null, false),
        Chart = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(model.Effects, null),
        Strings = ConvertStringSet(model.AxisSet),
        Styles = ConvertStyleSet(model.Theme),
        Metadata = ConvertExtensionList(model.Transform)
      };
    }

    /// <summary>
    /// Reads only the entry's Guid. A null entry gives null here, so the list built by
    /// ConvertExtensionList keeps a null item at that position instead of dropping it.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem ConvertTextItem(GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry entry) {
      if (entry == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem() {
        Text = entry.Guid
      };
    }

    /// <summary>
    /// The shared converter for extension lists, used by most other converters in this class. Many
    /// callers wrap a bare entry collection in a new ExtensionList before calling it; that wrapper
    /// is never null, so those callers always get a TextItemList back, whose Items is null when the
    /// wrapped collection was null. Example: entries [a, null, b] give Items [TextItem(a.Guid),
    /// null, TextItem(b.Guid)].
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItemList ConvertExtensionList(GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList list) {
      if (list == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItemList() {
        Items = list.Entries == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(list.Entries, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(this.ConvertTextItem)))
      };
    }

    /// <summary>
    /// Used for the Extent of a chart part and the Label of series info and series bodies. The flag
    /// goes through ToFlagString with null as its second argument; ConvertEffectStyles and
    /// ConvertPartSet pass "1" or "0" there instead.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesReference ConvertSeriesReference(GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText text) {
      if (text == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesReference() {
        Formula = text.Name,
        CachedText = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(text.Visible, null)
      };
    }

    /// <summary>
    /// Display is tri-state. It is null when Owner is missing or Owner.IsSet is false, even if
    /// Owner.Value holds something; otherwise it is Owner.Value. Example: an Owner with IsSet true
    /// and Value false passes false to ToBoolString, while an Owner with IsSet false passes null.
    /// ConvertSeriesEntry and ConvertChartSeriesInfo apply the same rule.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.FormatCode ConvertFormatCode(GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel label) {
      if (label == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.FormatCode() {
        Code = label.Text,
        Display = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToBoolString(label.Owner == null || ! label.Owner.IsSet ? (bool?)null : label.Owner?.Value, null)
      };
    }

    /// <summary>
    /// The null-conditional on Id means a pair with no Id yields a null Key instead of throwing.
    /// Value is copied without conversion. ConvertCategoryDataSet, ConvertValueSeriesSet and
    /// ConvertShapeBinding all use this method for their header or name pairs.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.TextPair ConvertTextPair(GrapeCity.Documents.Excel.Drawing.OOModels.IdValuePair pair) {
      if (pair == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextPair() {
        Key = pair.Id?.ToString(),
        Value = pair.Value
      };
    }

    /// <summary>
    /// Carries only the counter's Count, widened into an IntegerValue through FromLong;
    /// ConvertChart uses it for the Style slot.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.CellReference ConvertCellReference(GrapeCity.Documents.Excel.Drawing.OOModels.Counter counter) {
      if (counter == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.CellReference() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(counter.Count)
      };
    }

    /// <summary>
    /// Innermost level of the category branch: one DataPoint per category item, carrying the item's
    /// Id as a long reference and its text unchanged.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint ConvertDataPoint(GrapeCity.Documents.Excel.Drawing.OOModels.CategoryItem item) {
      if (item == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(item.Id),
        Text = item.Text
      };
    }

    /// <summary>
    /// One level of categories: the level number becomes the reference, and its items become
    /// DataPoints in the same order and count.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel ConvertDataLevel(GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel level) {
      if (level == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(level.Level),
        Points = level.Items == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryItem, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint>(level.Items, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryItem, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint>(this.ConvertDataPoint)))
      };
    }

    /// <summary>
    /// Category branch of a data set, nested as range, then levels, then points. Settings is
    /// dereferenced directly for the name, unlike Start, which may be null and then gives a null
    /// Header.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet ConvertCategoryDataSet(GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange range) {
      if (range == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet() {
        Name = range.Settings.ToString(),
        Header = ConvertTextPair(range.Start),
        Levels = range.Levels == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel>(range.Levels, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel>(this.ConvertDataLevel)))
      };
    }

    /// <summary>
    /// Innermost level of the value branch. Only DoubleValue is set on the DoubleOrTextValue
    /// wrapper, so every value written from here is numeric.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem ConvertDataItem(GrapeCity.Documents.Excel.Drawing.OOModels.NumericPoint point) {
      if (point == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(point.Index),
        Value = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = point.Value
        }
      };
    }

    /// <summary>
    /// One numeric series: Count goes to the reference and Formula to Text, and the points become
    /// DataItems in order. Count is copied as given and not checked against the number of points.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData ConvertValueData(GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData data) {
      if (data == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(data.Count),
        Text = data.Formula,
        Items = data.Points == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.NumericPoint, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem>(data.Points, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.NumericPoint, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem>(this.ConvertDataItem)))
      };
    }

    /// <summary>
    /// Groups numeric series under one range. Example: a range with three series gives a
    /// ValueSeriesSet whose Items holds three ValueData, each holding its own list of DataItems.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet ConvertValueSeriesSet(GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange range) {
      if (range == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet() {
        Name = range.Options.ToString(),
        Header = ConvertTextPair(range.Start),
        Items = range.Series == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData>(range.Series, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData>(this.ConvertValueData)))
      };
    }

    /// <summary>
    /// Builds two independent lists from one data set: Ranges become the value series sets and Axes
    /// become the category sets. Either list is null when its source is null, and one being null
    /// does not affect the other.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet ConvertChartDataSet(GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet dataSet) {
      if (dataSet == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet() {
        Reference = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(dataSet.Order),
        Texts = ConvertExtensionList(dataSet.Transform),
        Series = dataSet.Ranges == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet>(dataSet.Ranges, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet>(this.ConvertValueSeriesSet))),
        Categories = dataSet.Axes == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange, GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet>(dataSet.Axes, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange, GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet>(ConvertCategoryDataSet)))
      };
    }

    /// <summary>
    /// Root of the data branch that fills the document's Sheet slot. The chain runs
    /// ChartDataSource, then ChartDataSet, then ValueSeriesSet or CategoryDataSet, then ValueData
    /// or DataLevel, then DataItem or DataPoint.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSource ConvertChartDataSource(GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataModel dataModel) {
      if (dataModel == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSource() {
        Format = ConvertFormatCode(dataModel.Layout),
        Data = dataModel.DataSets == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet>(dataModel.DataSets, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet>(this.ConvertChartDataSet))),
        Texts = ConvertExtensionList(dataModel.Transform)
      };
    }

    /// <summary>
    /// A non-null reference always yields a non-null Shape, because a TextRun2 is built from Name
    /// even when Name is null. Name is null only when the reference has no Id pair.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ShapeBinding ConvertShapeBinding(GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference reference) {
      if (reference == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ShapeBinding() {
        Name = ConvertTextPair(reference.Id),
        Shape = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(reference.Name)
      };
    }

    /// <summary>
    /// Shared by ConvertSeriesEntry, ConvertDataLabelSet, ConvertDataPointSet and ConvertChart. It
    /// pairs a shape binding with a text body converted by DrawingRelsPart.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataFormatPair ConvertDataFormatPair(GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension extension) {
      if (extension == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataFormatPair() {
        Data = ConvertShapeBinding(extension.Layout),
        Format = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(extension.Font, null)
      };
    }

    /// <summary>
    /// Fills the package Title from the drawing layout. Name and Caption call ToString on ArrowType
    /// and Alignment without a null check. Tag follows the same IsSet tri-state rule as
    /// ConvertFormatCode.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesEntry ConvertSeriesEntry(GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries series) {
      if (series == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesEntry() {
        Name = series.ArrowType.ToString(),
        Caption = series.Alignment.ToString(),
        Tag = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToBoolString(series.Geometry == null || ! series.Geometry.IsSet ? (bool?)null : series.Geometry?.Value, null),
        DataPair = ConvertDataFormatPair(series.Position),
        Layout = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(series.Transform, null, false),
        Format = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(series.Outline, null),
        Options = ConvertExtensionList(series.Format)
      };
    }

    /// <summary>
    /// The integer is divided by 100.0, a double literal, so the division is in floating point.
    /// Example: Value 150 gives a NumericValue of 1.5, not 1 as integer division would give.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.SizeHolder ConvertSizeHolder(GrapeCity.Documents.Excel.Drawing.OOModels.IntegerValue size) {
      if (size == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.SizeHolder() {
        Size = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericValueSource() {
          NumericValue = size.Value / 100.0
        }
      };
    }

    /// <summary>
    /// Each of the four strings becomes the TextValue of its own wrapper. No numeric part is set,
    /// and the wrappers exist even when the strings are null.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderSet ConvertBorderSet(GrapeCity.Documents.Excel.Drawing.OOModels.NamespaceDeclaration declaration) {
      if (declaration == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderSet() {
        LeftBorder = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue() {
          TextValue = declaration.Prefix
        },
        RightBorder = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue() {
          TextValue = declaration.Namespace
        },
        TopBorder = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericTextValue() {
          TextValue = declaration.SchemaUri
        },
        BottomBorder = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericTextValue() {
          TextValue = declaration.Alias
        }
      };
    }

    /// <summary>
    /// Reads the same four DataSeries members that ConvertSeriesEntry uses for DataPair, Layout,
    /// Format and Options, and leaves out the name, caption and tag fields.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLabelSet ConvertDataLabelSet(GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries series) {
      if (series == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLabelSet() {
        Data = ConvertDataFormatPair(series.Position),
        Position = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(series.Transform, null, false),
        Format = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(series.Outline, null),
        Options = ConvertExtensionList(series.Format)
      };
    }

    /// <summary>
    /// The entries are rewrapped in a new ExtensionList so they go through ConvertExtensionList.
    /// Options is therefore never null here, though its Items can be.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPointSet ConvertDataPointSet(GrapeCity.Documents.Excel.Drawing.OOModels.ChartEntryList entryList) {
      if (entryList == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPointSet() {
        Data = ConvertDataFormatPair(entryList.Marker),
        Position = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(entryList.Style, null, false),
        Format = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(entryList.Shadow, null),
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = entryList.Entries
        })
      };
    }

    /// <summary>
    /// Container is cast with as, so a container that is not a ChartEntryList gives null.
    /// ConvertDataPointSet then returns null, which leaves Points empty instead of throwing.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.CategorySet ConvertCategorySet(GrapeCity.Documents.Excel.Drawing.OOModels.ChartExtensionModel extension) {
      if (extension == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.CategorySet() {
        Name = extension.Options.ToString(),
        Points = ConvertDataPointSet(extension.Container as GrapeCity.Documents.Excel.Drawing.OOModels.ChartEntryList),
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = extension.Entries
        })
      };
    }

    /// <summary>
    /// ConvertChartPart calls this twice, once for the start position and once for the end
    /// position. Both results are shaped the same way and differ only in their source entry lists.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.PositionSet ConvertPositionSet(GrapeCity.Documents.Excel.Drawing.OOModels.EntryList entryList) {
      if (entryList == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.PositionSet() {
        Position = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(entryList.Settings, null, false),
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = entryList.Entries
        })
      };
    }

    /// <summary>
    /// ConvertChartPart calls this twice, for the top and bottom titles. Mark is dereferenced
    /// directly for the text, and the settings' Items go through ConvertExtensionList.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.TitleSet ConvertTitleSet(GrapeCity.Documents.Excel.Drawing.OOModels.AxisTickSettings settings) {
      if (settings == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.TitleSet() {
        Text = settings.Mark.ToString(),
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = settings.Items
        })
      };
    }

    /// <summary>
    /// Holds only an extension list built from the legend entries. A non-null input always gives a
    /// holder with a non-null Options.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 ConvertOptionsHolder(GrapeCity.Documents.Excel.Drawing.OOModels.LegendEntryList legendEntries) {
      if (legendEntries == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2() {
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = legendEntries.LegendEntries
        })
      };
    }

    /// <summary>
    /// Builds one link of the plot-area workbook. ConvertPropertyBags calls it for each link that
    /// is a ShapeModel. Each of its fourteen slots comes from a separate member of the shape, and
    /// any null member leaves only its own slot null. The two position sets and the two title sets
    /// come from separate shape members through the same converters.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade ConvertChartPart(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeModel shape) {
      if (shape == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade() {
        Source = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(shape.ZOrder),
        Name = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(shape.Visible, null),
        LabelSet = ConvertDataLabelSet(shape.Effect),
        CategorySet = ConvertCategorySet(shape.Shadow3),
        StartPosition = ConvertPositionSet(shape.Entries),
        EndPosition = ConvertPositionSet(shape.Options),
        TopTitle = ConvertTitleSet(shape.StartArrow),
        BottomTitle = ConvertTitleSet(shape.EndArrow),
        OptionsHolder = ConvertOptionsHolder(shape.TextBody),
        Extent = ConvertSeriesReference(shape.Fill),
        Position = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(shape.Style, null, false),
        Format = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(shape.Shadow, null),
        Options = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = shape.Items
        }),
        Sizes = ConvertSizeHolder(shape.Fill2),
        Borders = ConvertBorderSet(shape.Line)
      };
    }

    /// <summary>
    /// Wraps the text form of the container's Style, which is dereferenced without a null check.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder ConvertValueHolder(GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer container) {
      if (container == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder() {
        Value = container.Style.ToString()
      };
    }

    /// <summary>
    /// Five independent flags, each turned into text through ToFlagString with no fallback. A flag
    /// left unset is passed through as it is and does not fall back to another field.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet ConvertTextStyleSet(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags flags) {
      if (flags == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet() {
        Family = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Hidden, null),
        FontSize = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Selected, null),
        Color = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Printable, null),
        Weight = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Resizable, null),
        Alignment = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Editable, null)
      };
    }

    private GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel ConvertPlaceholder(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker marker) {
      if (marker == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel() { };
    }

    /// <summary>
    /// Name uses a null-conditional, so a null Alignment gives a null Name. Scale goes into a
    /// DoubleOrTextValue and Offset into an IntegerValue's LongValue, each inside its own holder
    /// object.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade ConvertLineStyle(GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics metrics) {
      if (metrics == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade() {
        Name = metrics.Alignment?.ToString(),
        Start = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue() {
          TextValue = metrics.Name
        },
        End = new GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue() {
          TextValue = metrics.Description
        },
        Context = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ContextHolder() {
          Context = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
            DoubleValue = metrics.Scale
          }
        },
        Source = new GrapeCity.Documents.Excel.AutoIo.ChartEx.SourceHolder() {
          Source = new GrapeCity.Documents.Excel.AutoIo.IntegerValue() {
            LongValue = metrics.Offset
          }
        }
      };
    }

    /// <summary>
    /// Carries only the text form of Target, which is dereferenced directly.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder ConvertLabelHolder(GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo connection) {
      if (connection == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder() {
        Label = connection.Target.ToString()
      };
    }

    /// <summary>
    /// Null Indices give a collection with null Items, and empty Indices give an empty list.
    /// Example: Indices [3, 7] give two ChartTextItems whose LongValue is 3 and 7, in that order.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection ConvertTextItemCollection(GrapeCity.Documents.Excel.Drawing.OOModels.IndexList indexList) {
      if (indexList == null) {
        return (null);
      }
      // Built by hand instead of with Select, because each index is a plain number that has to be
      // wrapped in an IntegerValue.
      System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem> list;
      if (indexList.Indices == null) {
        list = null;
      }
      else {
        list = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem>();
        if (indexList.Indices != null) {
          foreach (var item in indexList.Indices) {
            list.Add(new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem() {
              Text = new GrapeCity.Documents.Excel.AutoIo.IntegerValue() {
                LongValue = item
              }
            });
          }
        }
      }
      // The collection object is returned for any non-null index list, even when Items ends up
      // null.
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection() {
        Items = list
      };
    }

    /// <summary>
    /// Assembles a chart container from seven spec members. Spec.Items is rewrapped so that
    /// Extensions is always present, and the other slots are null whenever their spec member is
    /// null.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer ConvertChartContainer(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec spec) {
      if (spec == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer() {
        Format = ConvertValueHolder(spec.Style),
        Layout = ConvertTextStyleSet(spec.Flags),
        Data = ConvertLabelHolder(spec.Connection),
        Items = ConvertTextItemCollection(spec.Indices),
        Extensions = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = spec.Items
        }),
        Axis = ConvertPlaceholder(spec.Marker),
        Legend = ConvertLineStyle(spec.Metrics)
      };
    }

    /// <summary>
    /// Paragraph is read through a null-conditional, so a shape with no paragraph passes null to
    /// FromNullableLong instead of throwing.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer ConvertChartTextContainer(GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape shape) {
      if (shape == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer() {
        Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableLong(shape.Paragraph?.Index),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(shape.Transform, null, false),
        Extensions = ConvertExtensionList(shape.Format)
      };
    }

    /// <summary>
    /// Three flags converted one-to-one with no fallback: Wrapped, Vertical and Locked fill Name,
    /// Title and Description.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo ConvertNameInfo(GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags flags) {
      if (flags == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo() {
        Name = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Wrapped, null),
        Title = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Vertical, null),
        Description = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(flags.Locked, null)
      };
    }

    /// <summary>
    /// Converts one child of a series body. Extensions is always a new TextItemList; its Items is
    /// null when GlowPart or GlowPart.Series is missing, and otherwise holds one TextItem per
    /// series name, in order.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2 ConvertSeriesInfo(GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape shape) {
      if (shape == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2() {
        Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(shape.Paragraph.Index),
        Name = shape.Marker?.ToString(),
        Label = ConvertSeriesReference(shape.TextBody),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(shape.Transform, null, false),
        Line = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(shape.Outline, null),
        Info = ConvertNameInfo(shape.AltText),
        Effect = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = shape.Name
        },
        Extensions = new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItemList() {
          Items = shape.GlowPart == null || shape.GlowPart.Series == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.Series, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(shape.GlowPart.Series, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.Series, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(item => new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem() {
            Text = item.Name
          })))
        }
      };
    }

    /// <summary>
    /// Carries only the Id, widened to a long reference, for the Categories list of a series body.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem ConvertCategoryTextItem(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue idValue) {
      if (idValue == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem() {
        Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(idValue.Id)
      };
    }

    /// <summary>
    /// Children become SeriesInfo2 entries through ConvertSeriesInfo, and Comments become category
    /// text items. Extensions is always present, with Items null when Reflection or its Extensions
    /// is null, and otherwise one TextItem per extension Uri.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesBody ConvertSeriesBody(GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup group) {
      if (group == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesBody() {
        Name = group.Marker?.ToString(),
        Label = ConvertSeriesReference(group.TextBody),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(group.Transform, null, false),
        Line = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(group.Outline, null),
        Info = ConvertNameInfo(group.AltText),
        Effect = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = group.Name
        },
        Items = group.Children == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape, GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2>(group.Children, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape, GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2>(this.ConvertSeriesInfo))),
        Categories = group.Comments == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue, GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem>(group.Comments, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue, GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem>(this.ConvertCategoryTextItem))),
        Extensions = new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItemList() {
          Items = group.Reflection == null || group.Reflection.Extensions == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionItem, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(group.Reflection.Extensions, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionItem, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem>(item => new GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem() {
            Text = item.Uri
          })))
        }
      };
    }

    /// <summary>
    /// Converts one shape of a chart sheet into a ChartDocument; ConvertChartSheet calls it for
    /// each shape.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument ConvertChart(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData shapeData) {
      if (shapeData == null) {
        return (null);
      }
      // Stays null when Connections is null, so Values is omitted; an empty Connections gives an
      // empty list. Each connection contributes only its Index.
      System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem> list = null;
      if (shapeData.Connections != null) {
        list = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem>();
        foreach (var item in shapeData.Connections) {
          list.Add(new GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem() {
            Text = new GrapeCity.Documents.Excel.AutoIo.IntegerValue() {
              LongValue = item.Index
            }
          });
        }
      }
      // The Series slot casts shapeData to PlotAreaModel to read that type's Frame, which is
      // passed to ConvertSeriesBody as a ChartGroup. The Style slot reads shapeData.Frame as a
      // Counter, so the two Frame reads pick different members. The cast is explicit, so an
      // instance that is not a PlotAreaModel throws InvalidCastException.
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument() {
        Name = shapeData.Locks.ToString(),
        Title = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(shapeData.IsHidden, null),
        Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableLong(shapeData.Id),
        Description = shapeData.Drawings,
        Subtitle = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableLong(shapeData.Labels),
        Colors = ConvertDataFormatPair(shapeData.PrimaryAxis),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(shapeData.SecondaryAxis, null, false),
        Elements = shapeData.Layout == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer>(shapeData.Layout, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer>(this.ConvertChartTextContainer))),
        Series = ConvertSeriesBody(((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)shapeData).Frame),
        Style = ConvertCellReference(shapeData.Frame),
        Chart = ConvertChartContainer(shapeData.Picture),
        Values = list,
        Extensions = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = shapeData.Extensions
        })
      };
    }

    /// <summary>
    /// Name reads Size through a null-conditional and is null when Size is missing. Description
    /// follows the same IsSet tri-state rule as ConvertFormatCode. Mode is dereferenced directly.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesInfo ConvertChartSeriesInfo(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions options) {
      if (options == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesInfo() {
        Name = options.Size?.Value.ToString(),
        Title = options.Mode.ToString(),
        Description = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToBoolString(options.Owner == null || ! options.Owner.IsSet ? (bool?)null : options.Owner?.Value, null),
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(options.Frame, null, false),
        Line = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertTextBody(options.Style, null),
        Extensions = ConvertExtensionList(options.Fill)
      };
    }

    /// <summary>
    /// Shape properties come from the outline, and the extension entries are rewrapped so
    /// Extensions is never null for a non-null group.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.DrawingHolder ConvertDrawingHolder(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOutlineGroup outlineGroup) {
      if (outlineGroup == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.DrawingHolder() {
        Drawing = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(outlineGroup.Outline, null, false),
        Extensions = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = outlineGroup.Extensions
        })
      };
    }

    /// <summary>
    /// Each shape becomes a ChartDocument through ConvertChart, so every shape here must pass that
    /// method's PlotAreaModel cast. Extensions is always present.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSheet ConvertChartSheet(GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer2 container) {
      if (container == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSheet() {
        Drawing = ConvertDrawingHolder(container.OutlineGroup),
        Charts = container.Shapes == null ? null : System.Linq.Enumerable.ToList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument>(System.Linq.Enumerable.Select<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument>(container.Shapes, new System.Func<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument>(this.ConvertChart))),
        Extensions = ConvertExtensionList(new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList() {
          Entries = container.Extensions
        })
      };
    }

    /// <summary>
    /// The name is a fixed literal and does not come from the model. The null check above is the
    /// only one guarding ConvertPropertyBags, which dereferences the container directly.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartWorkbook ConvertChartWorkbook(GrapeCity.Documents.Excel.Drawing.OOModels.ObjectContainer container) {
      if (container == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartWorkbook() {
        Name = "plotArea",
        Tables = ConvertPropertyBags(container)
      };
    }

    /// <summary>
    /// Builds the bags in a fixed order: at most one for the palette, then one per link, then at
    /// most one for the theme, then at most one for the format. Each bag has exactly one slot set.
    /// Example: a palette, two links, no theme and a format give four bags with Axis, Text, Text
    /// and Meta set. With none of these present the result is an empty list, never null.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag> ConvertPropertyBags(GrapeCity.Documents.Excel.Drawing.OOModels.ObjectContainer container) {
      System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag> list = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag>();
      if (container.Palette != null) {
        GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag bag = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag();
        list.Add(bag);
        bag.Axis = ConvertChartSheet(container.Palette);
      }
      if (container.Links != null) {
        foreach (var item in container.Links) {
          GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag bag = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag();
          list.Add(bag);
          // A link that is not a ShapeModel turns into null through as, so its bag is still added
          // but its Text stays null; the bag count always equals the link count.
          bag.Text = ConvertChartPart(item as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeModel);
        }
      }
      if (container.Theme != null) {
        GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag bag = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag();
        list.Add(bag);
        bag.Layout = GrapeCity.Documents.Excel.DrawingRelsPart.ConvertShapeProperties(container.Theme, null, false);
      }
      if (container.Format != null) {
        GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag bag = new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag();
        list.Add(bag);
        bag.Meta = ConvertExtensionList(container.Format);
      }
      return list;
    }

    /// <summary>
    /// Fills the document's Workbook slot. Its four members come from separate parts of the drawing
    /// model, and each is null only when its own source member is null.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPackage ConvertPackage(GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModel drawing) {
      if (drawing == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPackage() {
        Title = ConvertSeriesEntry(drawing.Layout),
        Workbook = ConvertChartWorkbook(drawing.Container),
        Series = ConvertChartSeriesInfo(drawing.Options),
        Extensions = ConvertExtensionList(drawing.Effects)
      };
    }

    /// <summary>
    /// Unlike most flag conversions in this class, these three pass fallbacks: "1" for gridlines
    /// and "0" for headers and formulas. The six text fields are always wrapped in new TextRun2
    /// objects, even when the strings are null.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles ConvertEffectStyles(GrapeCity.Documents.Excel.Drawing.OOModels.PrintSettings settings) {
      if (settings == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles() {
        Name = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(settings.ShowGridlines, "1"),
        Title = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(settings.ShowHeaders, "0"),
        Description = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(settings.ShowFormulas, "0"),
        Shadow = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Header
        },
        Glow = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Footer
        },
        SoftEdge = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Prefix
        },
        Reflection = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Suffix
        },
        Bevel = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Label
        },
        Outline = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() {
          Text = settings.Caption
        }
      };
    }

    /// <summary>
    /// All six margins are set as numbers in their own wrappers. HeaderMargin and FooterMargin fill
    /// the two diagonal slots.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles ConvertBorderStyles(GrapeCity.Documents.Excel.Drawing.OOModels.Margins2 margins) {
      if (margins == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles() {
        Top = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.Top
        },
        Bottom = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.Bottom
        },
        Left = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.Left
        },
        Right = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.Right
        },
        DiagonalDown = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.HeaderMargin
        },
        DiagonalUp = new GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue() {
          DoubleValue = margins.FooterMargin
        }
      };
    }

    /// <summary>
    /// Scale, Zoom and PrintScale go through FromLong, while PageWidth and PageHeight go through
    /// FromInt. ViewMode becomes text, and the three display flags fall back to "0".
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet ConvertPartSet(GrapeCity.Documents.Excel.Drawing.OOModels.ViewSettings view) {
      if (view == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet() {
        MainSection = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(view.Scale),
        AltSection = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(view.Zoom),
        TitleText = view.ViewMode.ToString(),
        SubtitleText = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(view.ShowGrid, "0"),
        FormulaText = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(view.ShowRuler, "0"),
        FormatCode = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ToFlagString(view.ShowHeadings, "0"),
        LegendPart = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(view.PageWidth),
        PlotPart = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(view.PageHeight),
        AxisPart = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(view.PrintScale)
      };
    }

    /// <summary>
    /// Fills the document's Styles slot from three independent parts of the export options. A
    /// missing part gives a null slot without affecting the others.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet ConvertStyleSet(GrapeCity.Documents.Excel.Drawing.OOModels.ExportOptions options) {
      if (options == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet() {
        DataPart = ConvertEffectStyles(options.Print),
        ViewPart = ConvertBorderStyles(options.Margins),
        StylePart = ConvertPartSet(options.View)
      };
    }

    /// <summary>
    /// All twelve axis members are dereferenced with ToString and no null check. The result always
    /// has all twelve strings set once the AxisSet itself is non-null.
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet ConvertStringSet(GrapeCity.Documents.Excel.Drawing.OOModels.AxisSet axes) {
      if (axes == null) {
        return (null);
      }
      return new GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet() {
        Heading = axes.XAxis.ToString(),
        Subheading = axes.YAxis.ToString(),
        Footnote = axes.ZAxis.ToString(),
        Prefix = axes.SecondaryXAxis.ToString(),
        Suffix = axes.SecondaryYAxis.ToString(),
        Unit = axes.CategoryAxis.ToString(),
        Source = axes.ValueAxis.ToString(),
        Category = axes.SeriesAxis.ToString(),
        Series = axes.MajorGridlines.ToString(),
        Value = axes.MinorGridlines.ToString(),
        Note = axes.TitleAxis.ToString(),
        Tag = axes.DisplayUnits.ToString()
      };
    }
  }
}
