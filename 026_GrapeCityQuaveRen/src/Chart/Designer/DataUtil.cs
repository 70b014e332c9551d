/*
 * Static helpers for the chart designer that check whether a component can act as a data source,
 * create components inside a designer transaction, and move a series' data bindings between a
 * Series and rows of label and combo box panels. DisplayBindingData fills the rows from
 * ValueMemberX and the comma-separated ValueMembersY, ApplyBindingData writes the combo texts
 * back, and PopulateDataMembers fills the combos with member names from the chart's data source.
 * Panel 0 is the X binding and the following panels are Y bindings. The number of rows in use is
 * RequiredSeriesCount, plus one when the chart type is not XY, and the "(none)" entry stands for
 * an empty binding.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    internal class DataUtil
    {
        /// <summary>
        /// Shown in a combo box when a binding is empty; ApplyBindingData turns it back into an
        /// empty string.
        /// </summary>
        const string CDATAMEMBER_NONE = "(none)";
        const char CLIST_SEPARATOR = ',';

        private DataUtil()
        {
        }

        /// <summary>
        /// Verify that the control's DataSource is a valid datasource
        /// </summary>
        /// <param name="component">IComponent</param>
        /// <returns>True if the component is a valid datasource</returns>
        public static bool IsValidDataSource(IComponent component)
        {
            // Accepts any IEnumerable as well as the listed ADO.NET data sets, views, tables,
            // commands and adapters.
            if (
                    component is IEnumerable ||
                    component is DataSet ||
                    component is DataView ||
                    component is DataTable ||
                    component is OleDbCommand ||
                    component is OdbcCommand ||
                    component is SqlCommand ||
                    component is OleDbDataAdapter ||
                    component is OdbcDataAdapter ||
                    component is SqlDataAdapter
               )
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public static IComponent CreateComponent(string typeName, IDesignerHost designerHost)
        {
            if (designerHost == null)
                return null;

            IComponent result = null;
            // Returns null when the host cannot resolve the type name.
            Type type = designerHost.GetType(typeName);
            if (type != null)
            {
                // Creating the component inside a transaction makes the creation and the Text
                // assignment one designer operation.
                using (DesignerTransaction ts = designerHost.CreateTransaction("Creating new " + typeName))
                {
                    result = designerHost.CreateComponent(type);
                    PropertyDescriptor narrowProp = TypeDescriptor.GetProperties(result)["Text"];
                    // Components with a string Text property start out showing their site name.
                    if ((narrowProp != null) && (narrowProp.PropertyType == typeof(string)))
                    {
                        narrowProp.SetValue(result, result.Site.Name);
                    }
                    ts.Commit();
                }
                designerHost.Activate();
            }

            return result;

        }

        public static ArrayList GetDataMembers(object dataSource, bool forYValue)
        {
            return BindingUtil.GetDataMembers(dataSource, forYValue);
        }

        /// <summary>
        /// Matches each comma-separated member while treating commas inside balanced, possibly
        /// nested parentheses as part of the member. The pnths balancing group counts open
        /// parentheses and the conditional fails the match if any remain open. Example: "A,
        /// Sum(B,C), D" yields "A", " Sum(B,C)" and " D", which SplitMembersString trims.
        /// </summary>
        private static Regex regexSplitMembers = new Regex(@"
                (?<=(,|^))
                (?>
                    [^(),]+ |
                    \(
                    (?> [^()]+ | \( (?<pnths>) | \) (?<-pnths>) )* (?(pnths)(?!))
                    \)
                )*
            ",
            RegexOptions.Compiled | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        public static string[] SplitMembersString(string valueMembersList)
        {
            string[] result = null;
            // Null or empty input yields an empty array rather than null.
            if (valueMembersList != null && valueMembersList != String.Empty)
            {
                MatchCollection splitMembers = regexSplitMembers.Matches(valueMembersList);
                result = new string[splitMembers.Count];
                for (int i = 0; i < splitMembers.Count; i++)
                {
                    result[i] = splitMembers[i].Value.Trim();
                }
            }
            else
            {
                result = new string[0];
            }
            return result;
        }

        /// <summary>
        /// Groups the panel, label and combo box that make up one binding row.
        /// </summary>
        internal struct BindPanelData
        {
            public readonly Panel PanelCtl;
            public readonly ComboBox ComboCtl;
            public readonly Label LabelCtl;

            public BindPanelData(Panel panelCtl, Label labelCtl, ComboBox comboCtl)
            {
                this.PanelCtl = panelCtl;
                this.LabelCtl = labelCtl;
                this.ComboCtl = comboCtl;
            }
        }

        public static void DisplayBindingData(ChartTypeConfig config, Series series, BindPanelData[] panels)
        {
            string[] valueMembersYSplit = SplitMembersString(series.ValueMembersY);

            int i = 0;
            // Example: RequiredSeriesCount 2 on a non-XY chart gives 3 visible rows, one X row and
            // two Y rows; extra panels are hidden.
            int numberOfPanels = config.RequiredSeriesCount + (config.IsXY == true ? 0 : 1);
            for (int panelIdx = 0; panelIdx < panels.Length; panelIdx++)
            {
                BindPanelData panelData = panels[panelIdx];
                panelData.PanelCtl.Visible = panelIdx < numberOfPanels;

                string labelText = string.Empty;
                string comboText = string.Empty;

                if (panelIdx == 0)
                {
                    labelText = string.Format("{0}:", config.IsXY ?
                        Globalization.SR.GetString("String_ValueX") : Globalization.SR.GetString("String_ValueXName"));
                    comboText = series.ValueMemberX;
                }
                else
                {
                    // Y labels are numbered from the second Y row on: the first has no suffix, the
                    // second gets " 2".
                    string labelSuffix = i > 0 ? (" " + (i + 1).ToString()) : string.Empty;
                    labelText = Globalization.SR.GetString("String_ValueY", labelSuffix);
                    labelText += ":";
                    // Rows beyond the stored Y members stay empty and are shown as "(none)".
                    if (valueMembersYSplit.Length > i)
                    {
                        comboText = valueMembersYSplit[i];
                    }
                    i++;
                }

                if (comboText == null || comboText == string.Empty)
                {
                    comboText = CDATAMEMBER_NONE;
                }

                panelData.LabelCtl.Text = labelText;
                panelData.ComboCtl.Text = comboText;
            }
        }

        public static void ApplyBindingData(Series series, ChartTypeConfig config, BindPanelData[] panels)
        {
            int numberOfPanels = config.RequiredSeriesCount + (config.IsXY == true ? 0 : 1);
            series.ValueMemberX = panels[0].ComboCtl.Text == CDATAMEMBER_NONE ? string.Empty : panels[0].ComboCtl.Text;

            string valueMemberY = string.Empty;
            bool isYMemberEmpty = true;
            // Every Y value is prefixed with a comma and the leading one is cut off at the end.
            // Example: "Sales" and "Cost" build ",Sales,Cost", stored as "Sales,Cost".
            for (int panelIdx = 1; panelIdx < numberOfPanels && panelIdx < panels.Length; panelIdx++)
            {
                valueMemberY += CLIST_SEPARATOR;

                if ((panels[panelIdx].ComboCtl.Text != CDATAMEMBER_NONE) &&
                    (!string.IsNullOrEmpty(panels[panelIdx].ComboCtl.Text)))
                {
                    isYMemberEmpty = false;
                    valueMemberY += panels[panelIdx].ComboCtl.Text;
                }
                else
                {
                    // The first unset Y row stops the loop and clears all Y members, even ones
                    // chosen earlier; with no Y rows at all the result is also empty.
                    isYMemberEmpty = true;
                    break;
                }
            }

            series.ValueMembersY = isYMemberEmpty ? string.Empty : valueMemberY.Substring(1);
        }

        public static void PopulateDataMembers(SharpGraph control, ChartTypeConfig config, BindPanelData[] panels)
        {
            object dataSource = control.DataSource;

            int index = 0;
            if (!config.IsXY)
            {
                ArrayList c;
                try
                {
                    c = DataUtil.GetDataMembers(dataSource, false);
                }
                catch
                {
                    // A data source that cannot be read still leaves the combo with the "(none)"
                    // entry.
                    c = new ArrayList();
                }
                c.Add(CDATAMEMBER_NONE);
                string[] stringArray = new string[c.Count];

                for (int i = 0; i < c.Count; i++)
                {
                    var value = (string)c[i];
                    // Names containing a space are wrapped in braces.
                    if (value.IndexOf(' ') >= 0)
                        value = String.Concat("{", value, "}");
                    stringArray[i] = value;
                }
                string selName = panels[0].ComboCtl.SelectedItem as string;
                panels[0].ComboCtl.Items.Clear();
                panels[0].ComboCtl.Items.AddRange(stringArray);

                if (!string.IsNullOrEmpty(selName))
                {
                    var selIndex = panels[0].ComboCtl.Items.IndexOf(selName);
                    // The previous selection is kept when it is still listed; otherwise the last
                    // entry, "(none)", is selected.
                    panels[0].ComboCtl.SelectedIndex = selIndex < 0 ? panels[0].ComboCtl.Items.Count - 1 : selIndex;
                }
                index = 1;
            }

            ArrayList columnNames;
            try
            {
                columnNames = DataUtil.GetDataMembers(dataSource, true);
            }
            catch
            {
                columnNames = new ArrayList();
            }

            columnNames.Add(CDATAMEMBER_NONE);
            string[] columnNamesArray = new string[columnNames.Count];
            for (int i = 0; i < columnNames.Count; i++)
            {
                var value = (string)columnNames[i];
                if (value.IndexOf(' ') >= 0)
                    value = String.Concat("{", value, "}");
                columnNamesArray[i] = value;
            }

            // Starts at panel 1 when panel 0 already received the X member list, otherwise at
            // panel 0.
            for (int panelIdx = index; panelIdx < panels.Length; panelIdx++)
            {
                ComboBox combo = panels[panelIdx].ComboCtl;
                string selName = combo.SelectedItem as string;
                combo.Items.Clear();
                combo.Items.AddRange(columnNamesArray);

                if (!string.IsNullOrEmpty(selName))
                {
                    var selIndex = panels[panelIdx].ComboCtl.Items.IndexOf(selName);
                    panels[panelIdx].ComboCtl.SelectedIndex = selIndex < 0 ? panels[panelIdx].ComboCtl.Items.Count - 1 : selIndex;
                }
            }
        }
    }
}
