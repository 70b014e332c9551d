/*
 * Edits a report's DataMember through a dropdown list of the tables in its DataSet data source.
 * EditValue opens a DataMemberEditorControl, waits for it to close, and turns the pick into a
 * table name, with an empty string standing for the none entry. In every other case the incoming
 * value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    /// <summary>
    /// The UITypeEditor for DataMember property type. 
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DataMemberUIEditor : UITypeEditor
    {
        private IWindowsFormsEditorService _edSvc;

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            _edSvc = service;
            if (_edSvc != null)
            {
                // Only a SectionReport whose DataSource is a DataSet gets the list. Its Site must
                // not be null, because GetService is called on it directly.
                if (context.Instance is SectionReport report)
                {
                    IComponent comp = context.Instance as IComponent;
                    if (comp == null)
                        return value;

                    IARDesignerService srv = comp.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
                    // When the designer service reports ShowDataSourceIcon as false, the dropdown
                    // is not shown and the value is kept.
                    if (srv != null && !srv.ShowDataSourceIcon)
                        return value;
                    object dataSource = report.DataSource;
                    if (dataSource is DataSet)
                    {
                        DataMemberEditorControl dataMemberEditorControl = new DataMemberEditorControl();
                        dataMemberEditorControl.Start(context, _edSvc, dataSource as DataSet, value as string);
                        if (dataMemberEditorControl.SelectedItem != null)
                        {
                            string noneString = CommonResources.DESIGNNONE;
                            // Example: picking Orders returns "Orders", while picking the none
                            // entry or closing with nothing selected returns an empty string,
                            // which clears the DataMember.
                            string table = dataMemberEditorControl.SelectedItem.ToString();
                            if (table.CompareTo(noneString) == 0)
                                return string.Empty;
                            return table;
                        }
                        else
                            return string.Empty;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

    }
}
