/*
 * Ties a worksheet to an optional data source name and context object, and caches the DataBinder
 * views resolved for it. GetView checks a lazily created dictionary first. On a miss it calls
 * ResolveView and stores the result, so later calls with the same name reuse the same binder. An
 * exception from ResolveView leaves nothing cached.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

internal class SheetBinding
{
  private readonly Worksheet4 worksheet;
  private readonly string dataSourceName;
  private readonly object context;
  private Dictionary<string, DataBinder> views;

  public SheetBinding(Worksheet4 worksheet) => this.worksheet = worksheet;

  public SheetBinding(Worksheet4 worksheet, string dataSourceName, object context)
    : this(worksheet)
  {
    this.dataSourceName = dataSourceName;
    this.context = context;
  }

  public Worksheet4 Worksheet => this.worksheet;

  public string DataSourceName => this.dataSourceName;

  public object Context => this.context;

  public string SheetName => this.Worksheet.Name;

  /// <summary>
  /// The requested name is used as the data source name, and this binding's DataSourceName is
  /// passed to ResolveView as the row-filter path.
  /// </summary>
  public DataBinder GetView(string name)
  {
    DataBinder view;
    if (this.views != null && this.views.TryGetValue(name, out view))
      return view;
    view = SheetBinding.ResolveView(this.Worksheet, name, this.DataSourceName, this.Context);
    if (this.views == null)
      this.views = new Dictionary<string, DataBinder>();
    this.views[name] = view;
    return view;
  }

  /// <summary>
  /// A data source missing from the workbook becomes an ArgumentException. A NotSupportedException
  /// from GetTemplateInfo is rethrown as an ArgumentException with the original as the inner
  /// exception.
  /// </summary>
  public static DataBinder ResolveView(Worksheet4 worksheet, string name, string path, object context)
  {
    TemplateSourceBase source = (TemplateSourceBase) worksheet.Workbook.DataSources.GetDataSource(name);
    if (source == null)
      throw new ArgumentException("Binding failure: Data source '" + name + "' was not found.");
    DataBinder binder;
    try
    {
      binder = source.GetTemplateInfo();
    }
    catch (NotSupportedException exception)
    {
      throw new ArgumentException("Binding failure: unable to get internal type descriptor for '" + name + "'. See inner exception for reasons. ", (Exception) exception);
    }
    // With a non-null path the binder is replaced by its FilterRows result, using the context;
    // with a null path the unfiltered binder is returned.
    if (path != null)
      binder = binder.FilterRows(path, context);
    return binder;
  }
}
