using System;

namespace GrapeCity.QuaveRen.Design
{
#pragma warning disable 1591
    /// <summary>
    /// Cancel starts false, so the visual action goes ahead unless a handler sets it.
    /// </summary>
    public class DataSourceIconClickEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the <see cref="DataSourceIconClickEventArgs"/> class.
        /// </summary>
        public DataSourceIconClickEventArgs() { }

        /// <summary>
        /// Gets or sets a value indicating whether the visual action for the selected item is to be canceled.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class DataSourceIconClickedEventArgs : EventArgs
    {
        private readonly System.Windows.Forms.DialogResult dialogResult;
        /// <summary>
        /// The dialog result is captured once here and only read after that.
        /// </summary>
        public DataSourceIconClickedEventArgs(System.Windows.Forms.DialogResult dialogResult)
        {
            this.dialogResult = dialogResult;
        }

        public System.Windows.Forms.DialogResult DialogResult { get { return this.dialogResult; } }
    }

    public class ContextMenuOpenArgs : EventArgs
    {
        private readonly object m_source;
        private readonly ContextMenuTypes m_type;

        /// <summary>
        /// The constructor is internal, so only this assembly creates these arguments. Source is
        /// stored untyped and is not checked against menuType.
        /// </summary>
        internal ContextMenuOpenArgs(object source, ContextMenuTypes menuType)
        {
            this.m_source = source;
            this.m_type = menuType;
        }

        public object Source
        {
            get
            {
                return this.m_source;
            }
        }

        public ContextMenuTypes MenuType
        {
            get
            {
                return this.m_type;
            }
        }

        /// <summary>
        /// This is a plain auto-property, so a later handler can set it back to false and undo an
        /// earlier handler's true.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class LayoutChangedArgs : EventArgs
    {
        private readonly LayoutChangeType _type;

        public LayoutChangedArgs(LayoutChangeType type)
        {
            this._type = type;
        }

        public LayoutChangeType Type { get { return this._type; } }
    }

    /// <summary>
    /// Contains data for the <see cref="ReportDesigner.DesignerTabChanged"/> event.
    /// </summary>
    public sealed class DesignerTabChangedEventArgs : EventArgs
    {
        private DesignerTab _activeTab;

        internal DesignerTabChangedEventArgs(DesignerTab activeTab)
        {
            _activeTab = activeTab;
        }

        /// <summary>
        ///  Gets an active designer tab.
        /// </summary>
        public DesignerTab ActiveTab
        {
            get { return _activeTab; }
        }
    }

    public sealed class EditModeEnteringEventArgs : EventArgs
    {
        private readonly object control;
        /// <summary>
        /// The flag starts false and is changed only through the setter below.
        /// </summary>
        private bool cancel;

        public EditModeEnteringEventArgs(object control)
        {
            this.control = control;
        }

        public object Control
        {
            get { return this.control; }
        }

        public bool Cancel
        {
            get { return this.cancel; }
            // Because the setter ORs, the flag is sticky. If handler A sets true and handler B
            // then sets false, Cancel stays true, so any single handler can veto entering edit
            // mode.
            set { this.cancel |= value; }
        }
    }

    public sealed class EditModeExitEventArgs : EventArgs
    {
        private readonly object control;
        private readonly ExitType type;

        /// <summary>
        /// Both the control and the exit type are fixed at construction, so every handler sees the
        /// same values.
        /// </summary>
        public EditModeExitEventArgs(object control, ExitType type)
        {
            this.control = control;
            this.type = type;
        }

        public object Control
        {
            get { return this.control; }
        }

        public ExitType Type
        {
            get { return this.type; }
        }
    }

    /// <summary>
    /// Contains data for the chart data source click event.
    /// </summary>
    public sealed class ChartDataSourceClickedEventArgs : EventArgs
    {
        private readonly SectionReportModel.ChartControl _control;
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartDataSourceClickedEventArgs"/> class.
        /// </summary>
        /// <param name="control"> The instance of the <see cref="SectionReportModel.ChartControl"/> class.</param>
        public ChartDataSourceClickedEventArgs(SectionReportModel.ChartControl control)
        {
            _control = control;
            // Setting false here gives the same result as the default, so the chart action
            // proceeds unless a handler cancels it.
            Cancel = false;
        }
        /// <summary>
        /// Gets the instance of the <see cref="SectionReportModel.ChartControl"/> class.
        /// </summary>
        public SectionReportModel.ChartControl Chart
        {
            get
            {
                return _control;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the visual action for the selected item is to be canceled.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class LayoutChangingArgs : EventArgs
    {
        private readonly LayoutChangeType _type;
        private readonly SelectionType _selectionType;
        private readonly string _name;
        private readonly string _oldSectionName;
        private readonly string _newSectionName;
        private readonly object _newValue;
        private readonly object _oldValue;

        /// <summary>
        /// newValue comes before oldValue, while the section names come old before new. Callers
        /// must pass them in exactly this order, because nothing here checks which value is which.
        /// </summary>
        public LayoutChangingArgs(LayoutChangeType type, SelectionType selectionType, string name, object newValue, object oldValue, string oldSectionName, string newSectionName)
        {
            // The change is allowed by default. A handler rejects it by setting false, and since
            // the setter is plain, the last handler to assign decides.
            AllowChange = true;
            this._type = type;
            this._selectionType = selectionType;
            this._name = name;
            this._newValue = newValue;
            this._oldValue = oldValue;
            this._oldSectionName = oldSectionName;
            this._newSectionName = newSectionName;
        }

        public LayoutChangeType Type { get { return this._type; } }
        /// <summary>
        /// This property is internal, so handlers outside the assembly cannot read the selection
        /// type.
        /// </summary>
        internal SelectionType SelectionType { get { return this._selectionType; } }
        public string Name { get { return this._name; } }
        public object NewValue { get { return this._newValue; } }
        public object OldValue { get { return this._oldValue; } }
        public string OldSectionName { get { return this._oldSectionName; } }
        public string NewSectionName { get { return this._newSectionName; } }
        public bool AllowChange { get; set; }
    }

    /// <summary>
    /// Provides data for script editor change events.
    /// </summary>
    public class ScripEditorEventArgs : EventArgs
    {
        private readonly string oldValue, newValue;

        /// <summary>
        /// This constructor leaves both OldValue and NewValue null.
        /// </summary>
        internal ScripEditorEventArgs() { }

        internal ScripEditorEventArgs(string oldValue, string newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public string NewValue
        {
            get { return newValue; }
        }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public string OldValue
        {
            get { return oldValue; }
        }
    }

    public class ServerConnectionChangedEventArgs : EventArgs
    {
        private readonly bool _connected;
        private readonly string _serverUrl;

        /// <summary>
        /// The connection state and URL are fixed here, and the read-only properties below only
        /// return them.
        /// </summary>
        public ServerConnectionChangedEventArgs(bool connected, string serverUrl)
        {
            _connected = connected;
            _serverUrl = serverUrl;
        }

        public bool Connected => _connected;

        public string ServerUrl => _serverUrl;
    }
#pragma warning restore 1591
}
