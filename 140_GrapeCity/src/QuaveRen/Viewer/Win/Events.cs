using System;
using WinTypes = System.Windows.Forms;
using System.Collections.Generic;



namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Provides information for HyperLinkClick event.
    /// </summary>
    public sealed class HyperLinkEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes new instance of HyperLinkEventArgs class for specified mouse button and hyperlink.
        /// </summary>
        /// <param name="button">Mouse button, caused by the event.</param>
        /// <param name="hyperLink">Destination of the hyperlink</param>
        public HyperLinkEventArgs(WinTypes.MouseButtons button, string hyperLink)
        {
            // Both flags start false so a handler that does nothing leaves the default behaviour
            // to the viewer; setting Handled to true is how a handler reports that it took care of
            // the click.
            CreateNewTab = false;
            Handled = false;
            Button = button;
            HyperLink = hyperLink;
        }

        /// <summary>
        /// Gets the mouse button, caused by the event.
        /// </summary>
        public WinTypes.MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets or sets the destination of the hyperlink.
        /// </summary>
        public string HyperLink { get; set; }

        /// <summary>
        /// Indicates whether the event has been handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Indicates whether to open hyperlink destination in a new window or not.
        /// </summary>
        public bool CreateNewTab { get;  set; }
    }

    /// <summary>
    /// Provides information for InteractiveActionClick event.
    /// </summary>
    public sealed class GenericActionEventArgs
    {
        /// <summary>
        /// Initializes new instance of GenericActionEventArgs class for specified mouse button and action.
        /// </summary>
        /// <param name="button">Mouse button, caused by the event.</param>
        /// <param name="action">Action.</param>
        public GenericActionEventArgs(WinTypes.MouseButtons button, GrapeCity.Viewer.Common.Model.Interactivity.IAction action)
        {
            // Handled is not set here and keeps the bool default of false, matching
            // HyperLinkEventArgs.
            Button = button;
            Action = action;
        }

        /// <summary>
        /// Gets the mouse button, caused by the event.
        /// </summary>
        public WinTypes.MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets the action, caused by the event.
        /// </summary>
        public GrapeCity.Viewer.Common.Model.Interactivity.IAction Action { get; private set; }

        /// <summary>
        /// Indicates whether the event has been handled.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Represents a viewer parameter.
    /// </summary>
    public sealed class ReportParameter : GrapeCity.Viewer.Common.IParameter
    {
        private readonly string _name;
        /// <summary>
        /// Values exposes this list directly, so it is never null and its count depends only on
        /// which constructor ran.
        /// </summary>
        private readonly List<object> _values = new List<object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class with specified name and value.
        /// </summary>
        public ReportParameter(string name, object value)
        {
            _name = name;
            // A single value is always stored, even null, so Values then yields one element;
            // compare the collection constructor, which adds nothing for null.
            _values.Add(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class with specified name and array of values.
        /// </summary>
        public ReportParameter(string name, ICollection<object> values)
        {
            _name = name;
            // A null or empty collection leaves Values empty rather than throwing; the elements
            // are copied, so later changes to the caller's collection do not show here.
            if (values != null && values.Count > 0)
                _values.AddRange(values);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class with specified name.
        /// </summary>
        /// <param name="name">Name of the report parameter.</param>
        public ReportParameter(string name)
        {
            // Values is empty for a parameter built with a name only.
            _name = name;
        }

        /// <summary>
        /// Gets the name of the report parameter.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets the values of the report parameter.
        /// </summary>
        public IEnumerable<object> Values => _values;
    }
}
