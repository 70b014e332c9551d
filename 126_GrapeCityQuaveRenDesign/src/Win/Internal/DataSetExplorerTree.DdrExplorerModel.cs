/*
 * Holds the small state-carrying helpers that DdrExplorerModel's explorer-tree code hands out as
 * callbacks, predicates and lazy sequences. Each helper holds copies of values such as a data
 * source, data set, field or tag, plus an Owner reference, and exposes one method that forwards to
 * the owner or tests an item against the stored value. DataSetPopulator runs field population
 * under cultures captured in advance and restores the thread's own cultures afterwards. Two
 * self-enumerating sequences build tree items lazily. FlattenedItemEnumerator hides protected
 * components by yielding their filtered children in their place. ReportItemWrapperEnumerator wraps
 * each report item of a container glyph.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  internal partial class DdrExplorerModel : ExplorerModelBase
  {
    /// <summary>
    /// Binds one data source so WrapItem can be passed as a one-argument data-set projection; each
    /// call forwards to Owner.WrapDataSet with that stored source.
    /// </summary>
    private sealed class DataSetWrapper
    {
      public DdrExplorerModel Owner;
      public DataSource dataSource;

      internal ExplorerItem WrapItem(IDataSet item)
      {
        return Owner.WrapDataSet(dataSource, item);
      }
    }

    /// <summary>
    /// Carries everything PopulateFields needs, including the cultures to apply, so population can
    /// run where the thread's cultures differ from the caller's.
    /// </summary>
    private sealed class DataSetPopulator
    {
      public DdrExplorerModel Owner;
      public ExplorerTreeNode dataSetItem;
      public DataSource dataSource;
      public IDataSet dataSet;
      public CultureInfo currentCulture;
      public CultureInfo currentUICulture;

      /// <summary>
      /// The object argument is ignored; it only gives the method the shape of a single-object
      /// callback.
      /// </summary>
      internal void PopulateWithCulture(object a)
      {
        // Saved first so the finally block can put the thread's cultures back whether population
        // succeeds, throws or is swallowed.
        CultureInfo cultureInfo1 = Thread.CurrentThread.CurrentCulture;
        CultureInfo cultureInfo2 = Thread.CurrentThread.CurrentUICulture;
        try
        {
          Thread.CurrentThread.CurrentCulture = this.currentCulture;
          Thread.CurrentThread.CurrentUICulture = this.currentUICulture;
          this.Owner.PopulateFields(this.dataSetItem, this.dataSource, this.dataSet);
        }
        catch (Exception)
        {
          // Failures after the owner has been disposed are dropped. Any other failure is rethrown
          // with its original stack trace.
          if (this.Owner._isDisposed)
            return;
          throw;
        }
        finally
        {
          Thread.CurrentThread.CurrentCulture = cultureInfo1;
          Thread.CurrentThread.CurrentUICulture = cultureInfo2;
        }
      }
    }

    /// <summary>
    /// Underlying values follow declaration order, Structure being 0 and CommonValues 8, so
    /// reordering members changes their numeric values.
    /// </summary>
    internal enum RootTag
    {
      Structure,
      Outline,
      DataSources,
      SharedDataSets,
      Parameters,
      Slicers,
      Images,
      StyleSheets,
      CommonValues
    }

    /// <summary>
    /// Shares one data set's context (source, schema, CSV flag, nested parent field names) among
    /// the predicates and factories used while building that data set's child items.
    /// </summary>
    private sealed class ItemFactory
    {
      public IDataSet dataSet;
      public DdrExplorerModel Owner;
      public DataSource dataSource;
      public string[] nestedItemsParentFields;
      public apd schema;
      public bool isCsv;

      internal bool IsChildOfDataSet(IDataSet ds)
      {
        // Parent names match ignoring case under the invariant culture: a parent "orders" matches
        // a data set "Orders" here, but not in IsChildOfDataSetByName, which uses case-sensitive
        // ==.
        return string.Equals(ds.GetParentDataSetName(), dataSet.Name, StringComparison.InvariantCultureIgnoreCase);
      }

      internal ExplorerItem CreateNested(IDataSet ds)
      {
        return this.Owner.CreateNestedItem(this.dataSource, ds);
      }

      internal bool IsChildOfDataSetByName(IDataSet x)
      {
        return x.GetParentDataSetName() == dataSet.Name;
      }

      internal bool IsNotNestedParentField(Field field)
      {
        // True when the field's name is absent from nestedItemsParentFields; Array.IndexOf
        // compares names case-sensitively.
        return Array.IndexOf<string>(this.nestedItemsParentFields, field.Name) < 0;
      }

      internal ExplorerItem CreateItemForField(Field field)
      {
        // Forwards the stored schema and CSV flag so each field item is built with the same
        // data-set context.
        return this.Owner.CreateItem(this.dataSet, field, this.schema, this.isCsv);
      }
    }

    /// <summary>
    /// compareWithDataField picks which field property is matched against the schema name. For Name
    /// "Total" and DataField "amount", the schema field "AMOUNT" matches only when the flag is
    /// true. A null schema field never matches.
    /// </summary>
    private sealed class SchemaFieldMatcher
    {
      public bool compareWithDataField;
      public Field field;

      internal bool MatchesSchemaField(DataFieldInfo schemaField)
      {
        if (schemaField != null)
          return string.Compare(schemaField.Name, this.compareWithDataField ? this.field.DataField : this.field.Name, true, CultureInfo.InvariantCulture) == 0;
        return false;
      }
    }

    private sealed class DvChartUpdateContext
    {
      public ExplorerTreeNode explItem;
      public DdrExplorerModel Owner;
      public DvChartDesigner dvCharDesigner;

      internal void UpdateDvChartDescendants()
      {
        // Every element of the chart subtree must be an ExplorerTreeNode, or Cast throws while
        // UpdateDescendants enumerates it.
        DdrExplorerModel.UpdateDescendants(this.explItem, this.Owner.CreateDvChartSubtree(this.dvCharDesigner).Cast<ExplorerTreeNode>());
      }
    }

    private sealed class TablixContentUpdater
    {
      public ExplorerTreeNode explItem;
      public DdrExplorerModel Owner;
      public Tablix tablix;

      internal void AssignTablixContent()
      {
        // Replaces the node's whole child list with freshly wrapped tablix content rather than
        // merging into it.
        this.explItem.Children = this.Owner.WrapTablixContent(this.tablix);
      }
    }

    private sealed class GridContentUpdater
    {
      public ExplorerTreeNode explItem;
      public DdrExplorerModel Owner;
      public ReportItem item;

      internal void AssignGridContent()
      {
        // When the item is not a DataRegion, the as-cast passes null to WrapGridContent.
        this.explItem.Children = this.Owner.WrapGridContent(this.item as DataRegion);
      }
    }

    private sealed class ItemMergeContext
    {
      public ExplorerTreeNode newItem;

      internal bool HasMatchingTag(ExplorerItem c)
      {
        return c.Tag == this.newItem.Tag;
      }
    }

    private sealed class DataSetSourceFilter
    {
      public DataSource dataSource;

      internal bool IsDataSetOfSource(IDataSet ds)
      {
        // Data source names are compared with case-sensitive string equality.
        return ds.Query.DataSourceName == this.dataSource.Name;
      }
    }

    private sealed class DataSetNameFilter
    {
      public string dataSetName;

      /// <summary>
      /// A data region whose name differs still falls through to the custom-item test. A custom
      /// item with no CustomData compares null, so it matches only when dataSetName is null.
      /// </summary>
      internal bool IsBoundToDataSetName(ReportItem r)
      {
        if (r is DataRegion dataRegion && dataRegion.DataSetName == this.dataSetName)
          return true;
        if (r is CustomReportItem customReportItem)
        {
          CustomData customData = customReportItem.CustomData;
          return (customData != null ? customData.DataSetName : null) == this.dataSetName;
        }
        return false;
      }
    }

    private sealed class StyleSheetNameMatcher
    {
      public amg styleSheetEditorForm;

      internal bool MatchesStyleSheetName(EmbeddedStyleSheet item)
      {
        // Style sheet names match the editor's Value ignoring case under the invariant culture.
        return string.Compare(item.Name, this.styleSheetEditorForm.Value, true, CultureInfo.InvariantCulture) == 0;
      }
    }

    private sealed class ParameterLabelMatcher
    {
      public ReportParameter parameter;

      internal bool MatchesParameterLabel(ExplorerItem x)
      {
        // Matches the item's label exactly and case-sensitively against the parameter name.
        return x.Label == this.parameter.Name;
      }
    }

    private sealed class SlicerTagMatcher
    {
      public object slicer;

      internal bool MatchesSlicerTag(ExplorerItem x)
      {
        return x.Tag == this.slicer;
      }
    }

    private sealed class ComponentMatcher
    {
      public ComponentChangedEventArgs changeArgs;

      internal bool MatchesComponent(ExplorerItem x)
      {
        return x.Tag == this.changeArgs.Component;
      }
    }

    private sealed class TagFilter
    {
      public object tag;
      public DdrExplorerModel Owner;

      internal bool IsInstanceOfTag(Type type)
      {
        // True when the tag is an instance of the type or of a derived type; a null tag gives
        // false.
        return type.IsInstanceOfType(this.tag);
      }

      internal bool MatchesPageTag(PageDescriptor descriptor)
      {
        // Reads Owner._selectedItem at call time, so a selection change between calls changes the
        // result.
        return descriptor.Page.Equals(this.Owner._selectedItem.Tag);
      }
    }

    /// <summary>
    /// Acts as both sequence and enumerator. state -2 means a fresh sequence and 0 ready to start.
    /// -3 means walking the items, and 2 that a top-level item was just yielded. -4 and 1 mean
    /// walking a protected item's children, and -1 finished.
    /// </summary>
    private sealed class FlattenedItemEnumerator : IEnumerable<ExplorerItem>, IEnumerable, IEnumerator<ExplorerItem>, IEnumerator, IDisposable
    {
      private int state;
      private ExplorerItem current;
      private int initialThreadId;
      private IEnumerable<ExplorerItem> items;
      public IEnumerable<ExplorerItem> ItemSource;
      public DdrExplorerModel Owner;
      private IEnumerator<ExplorerItem> itemsEnumerator;
      private IEnumerator<ExplorerItem> childEnumerator;

      [DebuggerHidden]
      public FlattenedItemEnumerator(int initialState)
      {
        this.state = initialState;
        this.initialThreadId = Environment.CurrentManagedThreadId;
      }

      /// <summary>
      /// Only states that hold open enumerators need cleanup. The child enumerator is disposed
      /// first, and the finally block guarantees the items enumerator is disposed even if that
      /// throws.
      /// </summary>
      [DebuggerHidden]
      void IDisposable.Dispose()
      {
        int num = this.state;
        if (num != -4 && num != -3 && num != 1 && num != 2)
          return;
        try
        {
          if (num == -4 || num == 1)
            this.DisposeChildEnumerator();
        }
        finally
        {
          this.DisposeItemsEnumerator();
        }
      }

      bool IEnumerator.MoveNext()
      {
        // flag stays false only when an exception escapes, so the finally block then disposes any
        // open enumerators.
        bool flag = false;
        try
        {
          switch (this.state)
          {
            // First call: opens the item source and falls into the scanning loop.
            case 0:
              this.state = -1;
              this.itemsEnumerator = this.items.GetEnumerator();
              this.state = -3;
              break;
            // Resumes the child enumerator of a protected item; if it is exhausted, scanning of
            // the remaining top-level items continues.
            case 1:
              this.state = -4;
              if (this.MoveNextChild())
              {
                flag = true;
                return true;
              }
              break;
            case 2:
              this.state = -3;
              break;
            default:
              flag = true;
              return false;
          }
          DdrExplorerModel owner = this.Owner;
          while (this.itemsEnumerator.MoveNext())
          {
            ExplorerItem c = this.itemsEnumerator.Current;
            IReportComponent reportComponent = c.Tag as IReportComponent;
            // Chart sub-items carry no component of their own, so they take their protection from
            // the parent chart.
            if (reportComponent == null && c.Tag is IReportItemChild tag1 && tag1.Parent is PageReportModel.DV.Chart)
              reportComponent = tag1.Parent;
            // Items that are not components, or are unprotected, are yielded unchanged.
            if (reportComponent == null || !owner.IsComponentProtected(reportComponent))
            {
              this.current = c;
              this.state = 2;
              flag = true;
              return true;
            }
            // A protected item is never yielded itself; its children, filtered again through
            // HideProtectedItems, take its place. A protected table with two visible cells yields
            // the two cells.
            this.childEnumerator = owner.HideProtectedItems(c.Children).GetEnumerator();
            this.state = -4;
            if (this.MoveNextChild())
            {
              flag = true;
              return true;
            }
          }
          // All items consumed: the enumerator is released and later MoveNext calls return false.
          this.DisposeItemsEnumerator();
          this.itemsEnumerator = null;
          flag = true;
          return false;
        }
        finally
        {
          if (!flag)
            ((IDisposable) this).Dispose();
        }
      }

      private bool MoveNextChild()
      {
        if (this.childEnumerator.MoveNext())
        {
          this.current = this.childEnumerator.Current;
          this.state = 1;
          return true;
        }
        this.DisposeChildEnumerator();
        this.childEnumerator = null;
        return false;
      }

      private void DisposeItemsEnumerator()
      {
        this.state = -1;
        if (this.itemsEnumerator != null)
          this.itemsEnumerator.Dispose();
      }

      private void DisposeChildEnumerator()
      {
        this.state = -3;
        if (this.childEnumerator != null)
          this.childEnumerator.Dispose();
      }

      ExplorerItem IEnumerator<ExplorerItem>.Current
      {
        [DebuggerHidden] get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      void IEnumerator.Reset()
      {
        throw new NotSupportedException();
      }

      object IEnumerator.Current
      {
        [DebuggerHidden] get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      IEnumerator<ExplorerItem> IEnumerable<ExplorerItem>.GetEnumerator()
      {
        DdrExplorerModel.FlattenedItemEnumerator enumerator;
        // The first enumeration on the creating thread reuses this instance; any other call gets a
        // fresh copy starting at state 0, so parallel enumerations do not share position.
        if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
        {
          this.state = 0;
          enumerator = this;
        }
        else
        {
          enumerator = new DdrExplorerModel.FlattenedItemEnumerator(0);
          enumerator.Owner = this.Owner;
        }
        enumerator.items = this.ItemSource;
        return enumerator;
      }

      [DebuggerHidden]
      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable<ExplorerItem>) this).GetEnumerator();
      }
    }

    /// <summary>
    /// Lazily yields one wrapped explorer item per report item of the container glyph, in the
    /// container's order; each element must cast to ReportItem.
    /// </summary>
    private sealed class ReportItemWrapperEnumerator : IEnumerable<ExplorerItem>, IEnumerable, IEnumerator<ExplorerItem>, IEnumerator, IDisposable
    {
      private int state;
      private ExplorerItem current;
      private int initialThreadId;
      private ContainerGlyph containerGlyph;
      public ContainerGlyph ContainerGlyphSource;
      public DdrExplorerModel Owner;
      private IEnumerator reportItemsEnumerator;

      [DebuggerHidden]
      public ReportItemWrapperEnumerator(int initialState)
      {
        this.state = initialState;
        this.initialThreadId = Environment.CurrentManagedThreadId;
      }

      [DebuggerHidden]
      void IDisposable.Dispose()
      {
        int num = this.state;
        // Only states -3 and 1 hold the open report-items enumerator that needs releasing.
        if (num == -3 || num == 1)
          this.DisposeReportItemsEnumerator();
      }

      bool IEnumerator.MoveNext()
      {
        bool flag = false;
        try
        {
          if (this.state == 0)
          {
            this.state = -1;
            this.reportItemsEnumerator = this.containerGlyph.Container.ReportItems.GetEnumerator();
            this.state = -3;
          }
          else
          {
            // Anything other than a fresh start or a resume after a yield means enumeration is
            // over.
            if (this.state != 1)
            {
              flag = true;
              return false;
            }
            this.state = -3;
          }
          if (this.reportItemsEnumerator.MoveNext())
          {
            ReportItem reportItem = (ReportItem) this.reportItemsEnumerator.Current;
            // Wrapping happens per MoveNext, so items are created only as the consumer advances.
            this.current = this.Owner.WrapComponent(reportItem);
            this.state = 1;
            flag = true;
            return true;
          }
          this.DisposeReportItemsEnumerator();
          this.reportItemsEnumerator = null;
          flag = true;
          return false;
        }
        finally
        {
          if (!flag)
            ((IDisposable) this).Dispose();
        }
      }

      private void DisposeReportItemsEnumerator()
      {
        this.state = -1;
        // A non-generic enumerator need not be disposable, so disposal happens only when it is.
        if (this.reportItemsEnumerator is IDisposable disposable)
          disposable.Dispose();
      }

      ExplorerItem IEnumerator<ExplorerItem>.Current
      {
        [DebuggerHidden] get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      void IEnumerator.Reset()
      {
        throw new NotSupportedException();
      }

      object IEnumerator.Current
      {
        [DebuggerHidden] get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      IEnumerator<ExplorerItem> IEnumerable<ExplorerItem>.GetEnumerator()
      {
        DdrExplorerModel.ReportItemWrapperEnumerator enumerator;
        if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
        {
          this.state = 0;
          enumerator = this;
        }
        else
        {
          enumerator = new DdrExplorerModel.ReportItemWrapperEnumerator(0);
          enumerator.Owner = this.Owner;
        }
        enumerator.containerGlyph = this.ContainerGlyphSource;
        return enumerator;
      }

      [DebuggerHidden]
      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable<ExplorerItem>) this).GetEnumerator();
      }
    }
  }
}
