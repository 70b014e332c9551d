/*
 * Edits a section's control collection in a modal collection dialog that offers thirteen control
 * types to add. GetEditStyle runs first and captures the section's designer host from its site.
 * CreateInstance and DestroyInstance then create and destroy items through that host, so added
 * controls become designer components; when no host was found they fall back to the base editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    /// <summary>
    /// The UITypeEditor for <see cref="GrapeCity.QuaveRen.SectionReportModel.ControlCollection"/> type. 
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ControlsCollectionTypeEditor : CollectionEditor
    {
        private Section _section;
        private IDesignerHost _host;
        /// <summary>
        /// These types fill the dialog's Add choices through CreateNewItemTypes; a control type
        /// missing here cannot be added from the dialog.
        /// </summary>
        private readonly Type[] _controlTypes = new[] 
        {
            typeof(Label),
            typeof(TextBox),
            typeof(CheckBox),
            typeof(Picture),
            typeof(RichTextBox),
            typeof(Shape),
            typeof(Barcode),
            typeof(ChartControl),
            typeof(CustomControl),
            typeof(Line),
            typeof(OleObject),
            typeof(PageBreak),
            typeof(ReportInfo),
        };

        public ControlsCollectionTypeEditor()
            : base(typeof(ControlCollection))
        {
            // Constructor
        }

        public ControlsCollectionTypeEditor(Type type)
            : base(type)
        {
            // Constructor
        }

        protected override Type[] CreateNewItemTypes()
        {
            return _controlTypes;
        }

        protected override object CreateInstance(Type type)
        {
            // With no host, the base editor builds the item and it is not registered with the
            // designer.
            if (_host == null)
                return base.CreateInstance(type);

            return _host.CreateComponent(type);
        }

        protected override void DestroyInstance(object instance)
        {
            if (_host == null)
                base.DestroyInstance(instance);
            else
                _host.DestroyComponent(instance as IComponent);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // _host is replaced only when a sited Section is found, so a later call without one
            // keeps the host from an earlier call.
            _section = context?.Instance as Section;
            if (_section != null)
            {
                var c = (IComponent)_section;
                if (c?.Site != null)
                    _host = c.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
