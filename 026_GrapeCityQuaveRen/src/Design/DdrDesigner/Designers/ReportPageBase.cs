/*
 * Base for report smart-panel pages. Each instance is bound to one ReportDesigner and keeps that
 * designer's component as a Report, along with a property provider built from it. Child controls
 * are stacked vertically, and the master content service is looked up when a service provider
 * exists. Derived pages write report settings through the designer's shadow properties, either by
 * one name or by a path of nested names.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using System.Runtime;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class ReportPageBase : DesignerActionPage
    {
        private readonly ReportDesigner _reportDesigner;
        private readonly Report _report;
        private readonly PropertyItemProvider _properties;
        private readonly IMasterContentService _masterContentService;

        /// <summary>
        /// The base page gets the component's site and an empty string. The component must be a
        /// Report, or the cast below throws InvalidCastException.
        /// </summary>
        protected ReportPageBase(ReportDesigner reportDesigner)
            : base(reportDesigner.Component.Site, string.Empty)
        {
            _reportDesigner = reportDesigner;
            _report = (Report)(object)reportDesigner.Component;
            _properties = PropertyItemProvider.Create(_report);

            var layoutManager = new StackLayoutManager(this, ServiceProvider);
            layoutManager.Direction = StackLayoutDirection.Vertical;

            ComponentsToDispose.Add(layoutManager);

            // Without a service provider the master content service stays null, so
            // MasterContentService can return null.
            if (ServiceProvider != null)
            {
                _masterContentService =
                    ServiceProvider.GetService(typeof(IMasterContentService)) as IMasterContentService;
            }
        }

        public Report Report
        {
            get { return _report; }
        }

        protected ReportDesigner ReportDesigner
        {
            get { return _reportDesigner; }
        }

        protected PropertyItemProvider Properties
        {
            get { return _properties; }
        }

        public ControlRendering ControlRendering
        {
            // A new ControlRendering is built on every read.
            get { return new ControlRendering(ServiceProvider, null); }
        }

        /// <summary>
        /// Method to set underline smart item (control or import item) property.
        /// </summary>
        /// <param name="shadowPropertyName">Shadow property name</param>
        /// <param name="newValue">Proposed new value</param>
        public void SetShadowProperty(string shadowPropertyName, object newValue)
        {
            // If the lookup yields null, the call returns without setting anything.
            var pd = _reportDesigner.ShadowProperties[shadowPropertyName];

            if (pd == null)
                return;

            pd.SetValue(_reportDesigner.Component, newValue);
        }

        /// <summary>
        /// Walks a path of names: the first is a designer shadow property, and each later one is a
        /// child property of the previous descriptor. For [A, B, C], comp becomes A read from the
        /// report, then B read from that value, and C is set on the B value. A null or empty array,
        /// an unknown name, missing child properties or a null value on the path each end the call
        /// with nothing changed.
        /// </summary>
        public void SetNestedShadowProperty(string[] shadowPropertyNames, object newValue)
        {
            if (shadowPropertyNames == null || shadowPropertyNames.Length == 0)
                return;

            var pd = _reportDesigner.ShadowProperties[shadowPropertyNames[0]];

            if (pd == null)
                return;

            // With one name the property is set on the report itself; with more, the first value
            // is read from the report.
            var comp = shadowPropertyNames.Length > 1 ? pd.GetValue(Report) : Report; // get component, property is applied to

            if (comp == null)
                return;

            for (var i = 1; i < shadowPropertyNames.Length; i++)
            {
                var pdChildren = pd.GetChildProperties();   // get child properties
                if (pdChildren == null)
                    return;

                pd = pdChildren[shadowPropertyNames[i]];    // parsing next property
                if (pd == null)
                    return;

                // The last descriptor is the one being set, so its value is not read and comp
                // stays the object that owns it.
                if (i < shadowPropertyNames.Length - 1)
                    comp = pd.GetValue(comp);   // the next component, property is applied to

                if (comp == null)
                    return;
            }

            pd.SetValue(comp, newValue);
        }

        public IMasterContentService MasterContentService
        {
            get { return _masterContentService; }
        }
    }
}
