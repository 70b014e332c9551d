/*
 * Common base class for the table smart panel pages. It binds each page to one TableDesigner and
 * its Table report item, builds a PropertyItemProvider over that table and registers a vertical
 * StackLayoutManager for the page. Subclasses change the table in one of two ways. They can go
 * through the designer's shadow properties with SetShadowProperty, or they can change the model
 * directly and then call RaiseComponentChanged so the change service is notified.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using SR = GrapeCity.QuaveRen.Design.Controls.StackLayoutManager;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TablePageBase : DesignerActionPage
    {
        #region Private fields

        private readonly TableDesigner _tableDesigner;
        private readonly GrapeCity.QuaveRen.PageReportModel.Table _table;
        private readonly PropertyItemProvider _properties;
        #endregion
        #region Constructor

        protected TablePageBase(TableDesigner tableDesigner, string panelName)
            : base(tableDesigner.Component.Site, panelName)
        {
            this._tableDesigner = tableDesigner;
            // The table is captured once at construction, and Table returns this same object for
            // the page's lifetime.
            this._table = tableDesigner.ReportItem;
            this._properties = PropertyItemProvider.Create(this._table);

            StackLayoutManager SR1 = new StackLayoutManager(this, ServiceProvider);
            SR1.Direction = StackLayoutDirection.Vertical;
            // Registered in ComponentsToDispose, the container that GetComponentsToDispose on the
            // groups pages hands out.
            this.ComponentsToDispose.Add(SR1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns current table
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.Table Table
        {
            get { return this._table; }
        }

        /// <summary>
        /// Returns current table designer
        /// </summary>
        protected TableDesigner TableDesigner
        {
            get { return this._tableDesigner; }
        }

        /// <summary>
        /// Returns PropertyItemProvider inside of this page
        /// </summary>
        protected PropertyItemProvider Properties
        {
            get { return this._properties; }
        }

        #endregion

        public void SetShadowProperty(string shadowPropertyName, object newValue)
        {
            PropertyDescriptor descriptor = this.TableDesigner.ShadowProperties[shadowPropertyName];
            // A name that is not among the designer's shadow properties is ignored silently rather
            // than raising an error.
            if (descriptor == null)
                return;
            // The value is written through the shadow descriptor against the designer's component,
            // not assigned to the table field directly.
            descriptor.SetValue(this.TableDesigner.Component, newValue);
        }

        #region Protected methods

        /// <summary>
        /// Call this method to notify designer that control got changed
        /// This method is to be used for nonintrusive smart panel editors
        /// </summary>

        protected void RaiseComponentChanged()
        {
            // Nothing happens for an unsited table or when the site offers no
            // IComponentChangeService.
            if (this._table != null && this._table.Site != null)
            {
                IComponentChangeService changeService = this._table.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService == null)
                    return;
                // A null member and null values report a change to the component as a whole rather
                // than to one property.
                changeService.OnComponentChanged(_table, null, null, null);
            }
        }
        #endregion

    }
}
