/*
 * Connects a chart's series to data at design time. It tests whether a component can act as a data
 * source, creates a named component through the designer host, and fills field combo boxes from
 * BindingUtil's member lists. It also moves member names between a Series and an array of
 * SeriesRow: row 0 holds the X member and rows 1 onward hold the Y members. The number of rows in
 * use is RequiredSeriesCount, plus one when the chart type is not XY.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;

  internal class DataBindingHelper
  {
    private const string NoneText = "(none)";
    private const char MemberSeparator = ',';
    /// <summary>
    /// The pattern text comes from a resource. Each match it produces counts as one member in
    /// SplitValueMembers, so changing the pattern changes how a member list is split.
    /// </summary>
    private static Regex valueMemberPattern = new Regex(ResourceLookup.LookupValue(128858), RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

    /// <summary>
    /// The constructor is private and every member is static, so the class is never instantiated.
    /// </summary>
    private DataBindingHelper()
    {
    }

    /// <summary>
    /// Determines whether the specified component can serve as a data source.
    /// </summary>
    public static bool IsDataSourceComponent(IComponent value)
    {
      // The checks run in order and return true at the first type that matches. Any other
      // component returns false, and so does null, because `is` is false for null.
      if (value is IEnumerable)
      {
        return true;
      }

      if (value is System.Data.DataSet)
      {
        return true;
      }

      if (value is System.Data.DataView)
      {
        return true;
      }

      if (value is System.Data.DataTable)
      {
        return true;
      }

      if (value is System.Data.OleDb.OleDbCommand)
      {
        return true;
      }

      if (value is System.Data.Odbc.OdbcCommand)
      {
        return true;
      }

      if (value is System.Data.SqlClient.SqlCommand)
      {
        return true;
      }

      if (value is System.Data.OleDb.OleDbDataAdapter)
      {
        return true;
      }

      if (value is System.Data.Odbc.OdbcDataAdapter)
      {
        return true;
      }

      if (value is System.Data.SqlClient.SqlDataAdapter)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns null when there is no host or when the host cannot resolve typeName. Otherwise it
    /// returns the new component, created inside a designer transaction.
    /// </summary>
    public static IComponent CreateNamedComponent(string typeName, IDesignerHost host)
    {
      if (host == null)
      {
        return null;
      }

      IComponent component = null;
      Type componentType = host.GetType(typeName);
      if (componentType == null)
      {
        return null;
      }

      // If CreateComponent or SetValue throws, Commit is skipped and the finally block disposes
      // the uncommitted transaction, which cancels it.
      DesignerTransaction transaction = host.CreateTransaction(ResourceLookup.LookupValue(128899) + typeName);
      try
      {
        component = host.CreateComponent(componentType);
        // When the component has a string property under this resource name, it is set to the name
        // the designer gave the component's site.
        PropertyDescriptor nameProperty = TypeDescriptor.GetProperties(component)[ResourceLookup.LookupValue(128945)];
        if (nameProperty != null && nameProperty.PropertyType == typeof(string))
        {
          nameProperty.SetValue(component, component.Site.Name);
        }

        transaction.Commit();
      }
      finally
      {
        if (transaction != null)
        {
          ((IDisposable)transaction).Dispose();
        }
      }

      // The host is activated only after the transaction is committed and disposed.
      host.Activate();

      return component;
    }

    public static ArrayList GetDataMemberList(object dataSource, bool numericOnly)
    {
      return BindingUtil.GetDataMembers(dataSource, numericOnly);
    }

    /// <summary>
    /// A null or empty input returns an empty array, not null. Otherwise each regex match becomes
    /// one trimmed entry, in input order.
    /// </summary>
    public static string[] SplitValueMembers(string valueMembers)
    {
      string[] result;
      if (valueMembers != null && valueMembers != string.Empty)
      {
        MatchCollection matches = valueMemberPattern.Matches(valueMembers);
        result = new string[matches.Count];
        for (int index = 0; index < matches.Count; index++)
        {
          result[index] = matches[index].Value.Trim();
        }
      }
      else
      {
        result = new string[0];
      }

      return result;
    }

    /// <summary>
    /// Row titles and row text are copied from the series. Rows past visibleCount are hidden but
    /// still get a title and text. Example: RequiredSeriesCount 2 with IsXY false gives
    /// visibleCount 3, so row 0 shows ValueMemberX and rows 1 and 2 show the first two split Y
    /// members.
    /// </summary>
    public static void ConfigureSeriesLabels(ChartTypeConfig config, Series series, SeriesRow[] rows)
    {
      string[] valueMembersY = SplitValueMembers(series.ValueMembersY);
      int visibleCount = config.RequiredSeriesCount + (config.IsXY ? 0 : 1);

      int valueIndex = 0;
      for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
      {
        SeriesRow row = rows[rowIndex];

        row.RowPanel.Visible = rowIndex < visibleCount;

        string title = string.Empty;
        string member = string.Empty;

        if (rowIndex == 0)
        {
          title = string.Format(ResourceLookup.LookupValue(128950), config.IsXY ? string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bblb) : string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bblc));
          member = series.ValueMemberX;
        }
        else
        {
          // The first Y row gets no suffix. The second Y row gets a resource prefix followed by
          // "2", because valueIndex is 1 there.
          title = string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbld, valueIndex > 0 ? ResourceLookup.LookupValue(128955) + (valueIndex + 1) : string.Empty);
          title += ResourceLookup.LookupValue(128957);
          if (valueMembersY.Length > valueIndex)
          {
            member = valueMembersY[valueIndex];
          }

          valueIndex++;
        }

        // Any row without a member, including a Y row beyond the split list, shows this resource
        // text instead.
        if (member == null || member == string.Empty)
        {
          member = ResourceLookup.LookupValue(128959);
        }

        row.TitleLabel.Text = title;
        row.FieldSelector.Text = member;
      }
    }

    /// <summary>
    /// The reverse of ConfigureSeriesLabels. rows must have at least one element, because rows[0]
    /// is read without a check.
    /// </summary>
    public static void SaveValueMembers(Series series, ChartTypeConfig config, SeriesRow[] rows)
    {
      int requiredCount = config.RequiredSeriesCount + (config.IsXY ? 0 : 1);
      series.ValueMemberX = rows[0].FieldSelector.Text == ResourceLookup.LookupValue(128934) ? string.Empty : rows[0].FieldSelector.Text;

      string members = string.Empty;
      int count = requiredCount;
      bool isEmpty = true;
      // Each row adds a separator and then its text. The first row that is blank or equals the
      // resource text stops the loop and empties the whole Y list. Example: requiredCount 3 with
      // rows 1 and 2 holding A and B gives members = sep A sep B.
      for (int index = 1; index < count && index < rows.Length; index++)
      {
        members += ResourceLookup.LookupValue(128941);
        if (ResourceLookup.LookupValue(128934) != rows[index].FieldSelector.Text && !string.IsNullOrEmpty(rows[index].FieldSelector.Text))
        {
          isEmpty = false;
          members += rows[index].FieldSelector.Text;
        }
        else
        {
          isEmpty = true;
          break;
        }
      }

      // Substring(1) drops the first character of the joined string. When requiredCount is 1, the
      // loop never runs, so isEmpty stays true and the result is empty.
      series.ValueMembersY = isEmpty ? string.Empty : members.Substring(1);
    }

    /// <summary>
    /// When the type is not XY, row 0 lists every member and the other rows list numeric members
    /// only. In XY mode every row, row 0 included, gets the numeric list.
    /// </summary>
    public static void PopulateFieldComboBoxes(SharpGraph chart, ChartTypeConfig config, SeriesRow[] rows)
    {
      object dataSource = chart.DataSource;
      int firstIndex = 0;
      bool isXY = config.IsXY;

      if (!isXY)
      {
        ArrayList allMembers = null;
        // Any exception from GetDataMembers is swallowed, so the combo box still gets the entry
        // appended below.
        try
        {
          allMembers = BindingUtil.GetDataMembers(dataSource, false);
        }
        catch
        {
          allMembers = new ArrayList();
        }

        allMembers.Add(ResourceLookup.LookupValue(128943));
        string[] allItems = new string[allMembers.Count];
        for (int memberIndex = 0; memberIndex < allMembers.Count; memberIndex++)
        {
          // Each member is cast to string. A name containing a space is wrapped in a resource
          // prefix and suffix, in the same form the combo box will display.
          string item = (string)allMembers[memberIndex];
          if (item.IndexOf(' ') >= 0)
          {
            item = ResourceLookup.LookupValue(128854) + item + ResourceLookup.LookupValue(128856);
          }

          allItems[memberIndex] = item;
        }

        string selectedX = rows[0].FieldSelector.SelectedItem as string;
        rows[0].FieldSelector.Items.Clear();
        rows[0].FieldSelector.Items.AddRange((object[])allItems);
        if (!string.IsNullOrEmpty(selectedX))
        {
          int selectedIndex = rows[0].FieldSelector.Items.IndexOf(selectedX);
          // A previous selection that is no longer listed falls back to the last item, which is
          // the appended entry. With no previous selection nothing is selected after Clear.
          rows[0].FieldSelector.SelectedIndex = selectedIndex < 0 ? rows[0].FieldSelector.Items.Count - 1 : selectedIndex;
        }

        firstIndex = 1;
      }

      ArrayList valueMembers = null;
      try
      {
        valueMembers = BindingUtil.GetDataMembers(dataSource, true);
      }
      catch
      {
        valueMembers = new ArrayList();
      }

      valueMembers.Add(ResourceLookup.LookupValue(128943));
      string[] valueItems = new string[valueMembers.Count];
      for (int memberIndex = 0; memberIndex < valueMembers.Count; memberIndex++)
      {
        string item = (string)valueMembers[memberIndex];
        if (item.IndexOf(' ') >= 0)
        {
          item = ResourceLookup.LookupValue(128854) + item + ResourceLookup.LookupValue(128856);
        }

        valueItems[memberIndex] = item;
      }

      // Rows are refilled from firstIndex, so in non-XY mode row 0 keeps the full list it was
      // given above.
      for (int rowIndex = firstIndex; rowIndex < rows.Length; rowIndex++)
      {
        string selected = rows[rowIndex].FieldSelector.SelectedItem as string;
        rows[rowIndex].FieldSelector.Items.Clear();
        rows[rowIndex].FieldSelector.Items.AddRange((object[])valueItems);
        if (string.IsNullOrEmpty(selected))
        {
          continue;
        }

        int selectedIndex = rows[rowIndex].FieldSelector.Items.IndexOf(selected);
        rows[rowIndex].FieldSelector.SelectedIndex = selectedIndex < 0 ? rows[rowIndex].FieldSelector.Items.Count - 1 : selectedIndex;
      }
    }

    /// <summary>
    /// Holds the panel, title label and field combo box for one member row. The readonly fields are
    /// set only by the constructor.
    /// </summary>
    internal struct SeriesRow
    {
      public readonly Panel RowPanel;
      public readonly Label TitleLabel;
      public readonly ComboBox FieldSelector;

      public SeriesRow(Panel rowPanel, Label titleLabel, ComboBox fieldSelector)
      {
        RowPanel = rowPanel;
        TitleLabel = titleLabel;
        FieldSelector = fieldSelector;
      }
    }
  }
}
