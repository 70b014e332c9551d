using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;


namespace GrapeCity.QuaveRen.Viewer.Win
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    /// <summary>
    /// Represents the Parameters panel of the Sidebar.
    /// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<ParametersPanel>))]
    public sealed class ParametersPanel : SidebarPanel
    {
        internal ParametersPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The title is written through Text into ParamsViewModel, so the view model's Sidebar
            // must already exist when this panel is built.
            Text = Resources.ParametersPane_Title;
        }

        /// <inheritdoc />
        protected override bool VisibleRuntime 
        {
            // The panel holds no state of its own. Visibility and enabled state live on the shared
            // sidebar view model, so changes made there show here.
            get { return ViewerViewModel.Sidebar.ParamsPanelVisible; }
            set { ViewerViewModel.Sidebar.ParamsPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime
        {
            get { return ViewerViewModel.Sidebar.ParamsPanelEnabled; }
            set { ViewerViewModel.Sidebar.ParamsPanelEnabled = value; }
        }
        /// <summary>
        /// Refreshes the parameters.
        /// </summary>
        public override void Refresh()
        {
            // Refresh is delegated entirely to the parameters view model.
            ViewerViewModel.Sidebar.ParamsViewModel.Refresh();
        }

        /// <summary>
        /// Gets or sets the title of the parameters panel.
        /// </summary>
        [DescriptionRes("Desc_ParametersPaneTitle")]
        [DefaultValue("")]
        public override string Text
        {
            // There is no backing field. With DefaultValue(""), the resource title set in the
            // constructor counts as non-default in the designer.
            get { return ViewerViewModel.Sidebar.ParamsViewModel.Text; }
            set { ViewerViewModel.Sidebar.ParamsViewModel.Text = value; }
        }
    }

    /// <summary>
    /// Represents the report parameter which can be passed to the report via <see cref="GrapeCity.QuaveRen.Viewer.Win.Viewer.LocalReport"/>. 
    /// </summary>
    public sealed class ReportParameter : IParameter
    {
        private readonly string _name;
        /// <summary>
        /// The list is never null. A name-only parameter, or one built from a null or empty
        /// collection, yields an empty Values.
        /// </summary>
        private readonly List<object> _values = new List<object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Viewer.Win.ReportParameter"/> class with specified parameter name and value.
        /// </summary>
        /// <param name="name">Represents the parameter name.</param>
        /// <param name="value">Represents the parameter value.</param>
        public ReportParameter(string name, object value)
        {
            _name = name;
            // Exactly one entry is always added, even when value is null. Values then holds a
            // single null, unlike the name-only constructor.
            _values.Add(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Viewer.Win.ReportParameter"/> class with specified parameter name and values.
        /// </summary>
        /// <param name="name">Represents the parameter name.</param>
        /// <param name="values">Represents a NULL or empty set of parameter values.</param>
        public ReportParameter(string name, ICollection<object> values)
        {
            _name = name;
            if (values != null && values.Count > 0)
            {
                // The elements are copied at construction, so later additions to the caller's
                // collection do not appear in Values.
                _values.AddRange(values);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Viewer.Win.ReportParameter"/> class with its name specified.
        /// </summary>
        /// <param name="name">Represents the parameter name.</param>
        public ReportParameter(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the collection of parameter values.
        /// </summary>
        public IEnumerable<object> Values
        {
            get { return _values; }
        }
    }
}
